using System;
using System.Linq;
using log4net;
using CommonEnumerations;
using GrapHelpUnit;
using CommonConstants;
using static CommonConstants.CommonConstantsUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using static AdditionalClasses.DelphiFunctions;
using AdditionalClasses;
using StatsUnit;
using SimCommonRecords;
using static SimProbUnit.SimProbUnitUnit;

namespace LinkUnit
{
	public class LinkUnitUnit
	{
		public static SIM_PedestrianRecord gPedestrianRecord = new SIM_PedestrianRecord
		{
			mLinkPedNodeTag = SIM_HistoryRecordType.SIM_PED_LINK_RECORD,
			pedPosns = new ushort[6]
		};

		public static int GetDoctoredVol(SynchroStudio.Models.V12.Core.TCLaneGroup lngrp, eFleet fl, ref TInterval itvl)
		{
			int result = default;
			result = lngrp.laneGroupScenario.mLaneGroupVolume;
			if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaGrowth))
			{
				result = MulDiv(result, (int)lngrp.laneGroupScenario.growthFactor, 100);
			}

			if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaPHF))
			{
				result = MulDiv(result, 100, (int)lngrp.laneGroupScenario.mPeakHourFactor);
			}
			else if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaAntiPHF))
			{
				result = (int)Math.Round(result * (1.0 - (100.0 / lngrp.laneGroupScenario.mPeakHourFactor - 1) / 3), MidpointRounding.ToEven);
			}

			if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaPercentile))
			{
				result = NormalAdjust(result, itvl.mIntervalPercentile, itvl.mIntvlDuration);
			}

			if (fl == eFleet.autos)
				result -= MulDiv(result, lngrp.laneGroupScenario.mHeavyVehicles, 100);
			else
				result = MulDiv(result, lngrp.laneGroupScenario.mHeavyVehicles, 100);

			return result;
		}

		public static int UpDoctoredVol(SynchroStudio.Models.V12.Core.TCNode @int, int d, eFleet fl, ref TInterval itvl)
		{
			int result = 0;
			DirectionEnum thrudir = default;
			int num = 0;
			int adjacentNodeId = @int.GetAdjacentNodeId(d);
			int apprch = 0;
			int baseRevApprch = 0;
			SynchroStudio.Models.V12.Core.TCNode thrunode = default;
			int j = 0;
			if (adjacentNodeId == 0)
				return result;
			thrunode = ((SynchroStudio.Models.V12.Core.TCNetwork)(object)gCurrentNet).nodes[adjacentNodeId];
			apprch = @int.GetReverseApproachId(d);
			j = 0;
			while (thrunode.IsBend())
			{
				if (apprch < 1 || apprch > 9)
					break;
				d = thrunode.FindClassicThruApproachId(apprch);
				adjacentNodeId = thrunode.GetAdjacentNodeId(d);
				apprch = thrunode.GetReverseApproachId(d);
				thrunode = ((SynchroStudio.Models.V12.Core.TCNetwork)(object)gCurrentNet).nodes[adjacentNodeId];
				j++;
				if (j == 8)
					return result;
			}

			if (thrunode.IsIntersection())
			{
				baseRevApprch = apprch;
				apprch = 1;
				while (apprch <= 9)
				{
					if (thrunode.GetAdjacentNodeId(apprch) != 0)
					{
						thrudir = thrunode.mApproachs[apprch].FindDirectionToApproach(baseRevApprch);
						if (thrudir != DirectionEnum.undef)
							num = num + GetDoctoredVol(thrunode.mApproachs[apprch].lngrps[(int)thrudir], fl, ref itvl);
					}

					apprch++;
				}
			}

			result = num;
			return result;
		}

		public static int GetNameWidth(string str, int ht)
		{
			int result = default;
			int cnt = str.Length;
			result = gNetManager.mNetTerrainItemsSizes[6] * (cnt + 4) / 2;
			return result;
		}
	}
}
