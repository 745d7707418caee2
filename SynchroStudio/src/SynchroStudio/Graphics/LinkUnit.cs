/*
 * Computes adjusted traffic volumes for lane groups and for the traffic arriving from upstream
 * nodes. GetDoctoredVol applies the interval's selected adjustments to a lane group volume, then
 * splits the result by fleet. UpDoctoredVol walks upstream through bend nodes to the next
 * intersection and sums the adjusted volumes that turn toward this node. GetNameWidth gives an
 * approximate label width from the character count.
 */
using System;
using System.Linq;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using static SynchroStudio.Graphics.NetManagerHelper;
using static SynchroStudioCore.Common.SupportClasses.DelphiFunctions;
using StatsUnit;
using static SynchroStudio.SimTraffic.Helpers.SimMainHelper;

namespace SynchroStudio.Graphics
{
	public class LinkDoctoredVol
	{
		/// <summary>
		/// A single shared record tagged as a pedestrian link record, with room for six pedestrian
		/// positions.
		/// </summary>
		public static SimPedestrianRecord gPedestrianRecord = new SimPedestrianRecord
		{
			mLinkPedNodeTag = SIM_HistoryRecordType.SIM_PED_LINK_RECORD,
			pedPosns = new ushort[6]
		};

		public static int GetDoctoredVol(CoreLaneGroup lngrp, eFleet fl, ref TInterval itvl)
		{
			int result = default;
			result = lngrp.laneGroupScenario.mLaneGroupVolume;
			if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaGrowth))
			{
				// Growth factor is a percentage, so 110 raises 1000 to 1100.
				result = MulDiv(result, lngrp.laneGroupScenario.growthFactor, 100);
			}

			if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaPHF))
			{
				// Divides by the PHF percentage: a volume of 1000 with PHF 80 becomes 1250.
				result = MulDiv(result, 100, lngrp.laneGroupScenario.mPeakHourFactor);
			}
			else if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaAntiPHF))
			{
				// Applies one third of the PHF uplift as a reduction: with PHF 80, (1.25 - 1) / 3
				// is about 0.083, so 1000 becomes 917.
				result = (int)Math.Round(result * (1.0 - (100.0 / lngrp.laneGroupScenario.mPeakHourFactor - 1) / 3), MidpointRounding.ToEven);
			}

			if (itvl.mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaPercentile))
			{
				result = NormalAdjust(result, itvl.mIntervalPercentile, itvl.mIntvlDuration);
			}

			// With 10% heavy vehicles and 1000 total, cars get 900 and any other fleet gets the
			// heavy share of 100.
			if (fl == eFleet.FL_CAR)
				result -= MulDiv(result, lngrp.laneGroupScenario.mHeavyVehicles, 100);
			else
				result = MulDiv(result, lngrp.laneGroupScenario.mHeavyVehicles, 100);

			return result;
		}

		public static int UpDoctoredVol(CoreNode @int, int d, eFleet fl, ref TInterval itvl)
		{
			int result = 0;
			DirectionEnum thrudir = default;
			int num = 0;
			int adjacentNodeId = @int.GetAdjacentNodeId(d);
			int apprch = 0;
			int baseRevApprch = 0;
			CoreNode thrunode = default;
			int j = 0;
			// No upstream node means zero volume.
			if (adjacentNodeId == 0)
				return result;
			thrunode = gNetManager.GetNet().nodes[adjacentNodeId];
			apprch = @int.GetReverseApproachId(d);
			j = 0;
			// Follows the through approach across bend nodes; it stops at an approach id outside
			// 1..9, and gives up with 0 after 8 hops.
			while (thrunode.IsBend())
			{
				if (apprch < 1 || apprch > 9)
					break;
				d = thrunode.FindClassicThruApproachId(apprch);
				adjacentNodeId = thrunode.GetAdjacentNodeId(d);
				apprch = thrunode.GetReverseApproachId(d);
				thrunode = gNetManager.GetNet().nodes[adjacentNodeId];
				j++;
				if (j == 8)
					return result;
			}

			if (thrunode.IsIntersection())
			{
				baseRevApprch = apprch;
				apprch = 1;
				// Adds, from every connected approach, the lane group whose movement leads to the
				// approach facing back toward the start node; any node that is not an intersection
				// yields 0.
				while (apprch <= 9)
				{
					if (thrunode.GetAdjacentNodeId(apprch) != 0)
					{
						thrudir = thrunode.mApproachs[apprch].FindDirectionToApproach(baseRevApprch);
						if (thrudir != DirectionEnum.LN_NONE)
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
			// The width is a terrain size times (length + 4) / 2, truncated; with size 10, "Main"
			// gives 40.
			result = (int)(gNetManager.mNetTerrainItemsSizes[6] * (cnt + 4) / 2);
			return result;
		}
	}
}
