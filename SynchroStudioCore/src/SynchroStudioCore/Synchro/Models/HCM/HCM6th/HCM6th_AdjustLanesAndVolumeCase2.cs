/*
 * Handles an approach where rights may share a lane with thru and lefts have no lane of their own.
 * The rights in the shared lane are taken as the excess of right per-lane flow over the approach's
 * average per-lane flow. execute then makes that lane a de facto right or a thru.
 * GetVolumeDistribution counts every left as shared and splits the rights.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	public class HCM6th_AdjustLanesAndVolumeCase2 : HCM6th_AdjustLanesAndVolume
	{
		public HCM6th_AdjustLanesAndVolumeCase2() {}

		public override void execute(HCM6th_SignalNodeData nodeData, int currentApproachIndex, 
			ref int volLeft, ref int lanesLeft, 
			ref int volThru, ref int lanesThru, ref int volRight, 
			ref int lanesRight, ref string currentMessage)
		{
			double volLeftD = 0;
			double lanesLeftD = 0;
			double volThruD = 0;
			double lanesThruD = 0;
			double volRightD = 0;
			double lanesRightD = 0;
			double lanesLeftE = 0;
			InitializeVolumesAndLanes(nodeData, 
				ref volLeftD, 
				ref volThruD, 
				ref volRightD, 
				ref lanesLeftD, 
				ref lanesThruD, 
				ref lanesRightD, 
				currentApproachIndex);
			HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
				volLeftD, volThruD, volRightD, lanesLeftD, lanesThruD, lanesRightD, 2);
			// lanesLeftE holds a volume, not a lane count. Example: lefts 50, thru 200 and rights
			// 400 with lanes 0, 1 and 1 give 400 − 650/2 = 75.
			lanesLeftE = (volRightD/lanesRightD) - ((volLeftD + volThruD + volRightD)/(lanesLeftD + lanesThruD + lanesRightD));
			if (lanesLeftE < 0) 
			{
				lanesLeftE = 0;
			}
			// With that example, 75 × 0.603 ≈ 45 does not exceed 250, so the lane stays a thru.
			if ((lanesLeftE*adjustmentFactor*preferenceFactor) > (volLeftD + volThruD)) 
			{
				currentMessage = currentMessage +  "Shared lane is acting as a defacto Right." + Environment.NewLine;
				lanesLeft = 0;
				// Thru lanes take the HCM_DUMMY_LANE constant rather than zero. Every left and
				// thru vehicle is folded into right volume at its right-lane equivalent.
				lanesThru = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
				lanesRight = (int)Math.Round(Convert.ToDouble(lanesRightD + 1), MidpointRounding.AwayFromZero);
				volLeft = 0;
				volThru = 0;
				volRight = (int)Math.Round(Convert.ToDouble(volLeftD*equivalentLeftInRightLane + 
					volThruD*equivalentThruInRightLane + 
					volRightD), MidpointRounding.AwayFromZero);
			} 
			else 
			{
				currentMessage = currentMessage +  "Shared lane is acting as a thru." + Environment.NewLine;
				lanesLeft = 0;
				// Thru lanes are set to 1 whatever was read. Lefts keep their volume with zero
				// lanes, and the excess rights move to thru at 1.5 times.
				lanesThru = 1;
				lanesRight = (int)Math.Round(lanesRightD, MidpointRounding.AwayFromZero);
				volLeft = (int)Math.Round(volLeftD, MidpointRounding.AwayFromZero);
				volThru = (int)Math.Round(volThruD + lanesLeftE*equivalentRightInThruLane, MidpointRounding.AwayFromZero);
				volRight = (int)Math.Round(Convert.ToDouble(volRightD - lanesLeftE), MidpointRounding.AwayFromZero);
			}
			currentMessage = currentMessage +  "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex*2) + Environment.NewLine;
			currentMessage = currentMessage +  "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage +  "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage +  "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
		}

		public override void GetVolumeDistribution(HCM6th_SignalNodeData nodeData, ref int leftsInSharedLane, 
			ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
		{
			double volLeftD = 0;
			double lanesLeftD = 0;
			double volThruD = 0;
			double lanesThruD = 0;
			double volRightD = 0;
			double lanesRightD = 0;
			double lanesLeftE = 0;
			InitializeVolumesAndLanes(nodeData, 
				ref volLeftD, 
				ref volThruD, 
				ref volRightD, 
				ref lanesLeftD, 
				ref lanesThruD, 
				ref lanesRightD, 
				i);
			lanesLeftE = (volRightD/lanesRightD) - ((volLeftD + volThruD + volRightD)/(lanesLeftD + lanesThruD + lanesRightD));
			leftsInSharedLane = (int)Math.Round(volLeftD, MidpointRounding.AwayFromZero);
			leftsInExclusiveLanes = 0;
			// Adding 0.5 before rounding pushes the count up, so 75 becomes 76. The zero clamp
			// comes after rounding, so an excess of −3 rounds to −3 and then becomes 0.
			rightsInSharedLane = (int)Math.Round(0.5 + lanesLeftE, MidpointRounding.AwayFromZero);
			if (rightsInSharedLane < 0)
			{
				rightsInSharedLane = 0;
			}
			rightsInExclusiveLanes = (int)Math.Round(volRightD - rightsInSharedLane, MidpointRounding.AwayFromZero);
		}

	}
}
