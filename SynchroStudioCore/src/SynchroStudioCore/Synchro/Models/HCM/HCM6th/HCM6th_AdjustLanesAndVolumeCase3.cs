/*
 * Mirrors the shared-right handling for lefts. The lefts in the shared lane are taken as the
 * excess of left per-lane flow over the approach's average per-lane flow, and they are kept in
 * rightsInSharedLaneD. execute makes the lane a de facto left or a thru. GetVolumeDistribution
 * counts every right as shared and splits the lefts.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	public class HCM6th_AdjustLanesAndVolumeCase3 : HCM6th_AdjustLanesAndVolume
	{
		public HCM6th_AdjustLanesAndVolumeCase3() {}

		public override void execute(HCM6th_SignalNodeData nodeData, int currentApproachIndex, 
			ref int volLeft, ref int lanesLeft, 
			ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double volLeftD = 0;
			double lanesLeftD = 0;
			double volThruD = 0;
			double lanesThruD = 0;
			double volRightD = 0;
			double lanesRightD = 0;
			double rightsInSharedLaneD = 0;
			InitializeVolumesAndLanes(nodeData, 
				ref volLeftD, ref volThruD, ref volRightD, ref lanesLeftD, ref lanesThruD, ref lanesRightD, 
				currentApproachIndex);
			HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
				volLeftD, volThruD, volRightD, lanesLeftD, lanesThruD, lanesRightD, 3);
			// Example: lefts 400, thru 200 and rights 50 with lanes 1, 1 and 0 give 400 − 650/2 =
			// 75 lefts in the shared lane.
			rightsInSharedLaneD = (volLeftD/lanesLeftD) - ((volLeftD + volThruD + volRightD) / (lanesLeftD + lanesThruD + lanesRightD));
			if (rightsInSharedLaneD < 0) {
				rightsInSharedLaneD = 0;
			}
			// The scaled excess competes with thru plus right volume. In the example, 45 is below
			// 250, so the lane stays a thru.
			if ((rightsInSharedLaneD*adjustmentFactor*preferenceFactor) > (volThruD + volRightD)) {
				currentMessage = currentMessage +  "Shared lane is acting as a defacto Left." + 
					Environment.NewLine;
				// De facto left: left lanes grow by one and thru lanes take the HCM_DUMMY_LANE
				// constant. All thru and right volume converts into left volume, leaving thru and
				// right at zero.
				lanesLeft = (int)Math.Round(Convert.ToDouble(lanesLeftD + 1), MidpointRounding.AwayFromZero);
				lanesThru = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
				lanesRight = 0;
				volLeft = (int)Math.Round(volLeftD + volThruD*equivalentThruInLeftLane + volRightD*equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
				volThru = 0;
				volRight = 0;
			}
			else {
				currentMessage = currentMessage +  "Shared lane is acting as a thru." + 
					Environment.NewLine;
				lanesLeft = (int)Math.Round(lanesLeftD, MidpointRounding.AwayFromZero);
				// Thru lanes become 1 and right lanes 0. The excess lefts leave left volume and
				// join thru at 1.4 times, while rights keep their volume.
				lanesThru = 1;
				lanesRight = 0;
				volLeft = (int)Math.Round(Convert.ToDouble(volLeftD - rightsInSharedLaneD), MidpointRounding.AwayFromZero);
				volThru = (int)Math.Round(volThruD + rightsInSharedLaneD*equivalentLeftInThruLane, MidpointRounding.AwayFromZero);
				volRight = (int)Math.Round(volRightD, MidpointRounding.AwayFromZero);
			}
			currentMessage = currentMessage +  "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex*2) + Environment.NewLine;
			currentMessage = currentMessage +  "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + 
				Environment.NewLine;
			currentMessage = currentMessage +  "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + 
				Environment.NewLine;
			currentMessage = currentMessage +  "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + 
				Environment.NewLine;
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
			InitializeVolumesAndLanes(nodeData, 
				ref volLeftD, ref volThruD, ref volRightD, ref lanesLeftD, ref lanesThruD, ref lanesRightD, 
				i);
			// The same upward 0.5 bias and after-rounding clamp as the shared-right case apply
			// here. Exclusive lefts are the total minus the rounded shared count.
			leftsInSharedLane = (int)Math.Round(0.5 + ((volLeftD/lanesLeftD) - ((volLeftD + volThruD + volRightD) / (lanesLeftD + lanesThruD + lanesRightD))), 
				MidpointRounding.AwayFromZero);
			if (leftsInSharedLane < 0)
			{
				leftsInSharedLane = 0;
			}
			leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(volLeftD - leftsInSharedLane), MidpointRounding.AwayFromZero);
			rightsInSharedLane = (int)Math.Round(volRightD, MidpointRounding.AwayFromZero);
			rightsInExclusiveLanes = 0;
		}
	}
}
