/*
 * Handles an approach with left, thru and right lane groups where each outer thru lane may be
 * shared with the turn beside it. It estimates each turn's flow in its shared lane and divides
 * thru volume between the two shared lanes and any inner thru lanes. Each side is then decided on
 * its own: if its scaled turn flow beats its shared thru flow, that lane becomes a turn lane and
 * thru loses one lane.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	public class HCM6th_AdjustLanesAndVolumeCase4 : HCM6th_AdjustLanesAndVolume
	{
		public HCM6th_AdjustLanesAndVolumeCase4() {}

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
			double lanesLeftE = 0;
			double lanesRightE = 0;
			double flowForThruLanesD = 0;
			double leftSharedThruFlow = 0;
			double rightSharedThruFlow = 0;
			double computedLanesLeftETot = 0;

			InitializeVolumesAndLanes(nodeData, ref volLeftD, ref volThruD, ref volRightD, ref lanesLeftD, ref lanesThruD, 
				ref lanesRightD, currentApproachIndex);

			HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
				volLeftD, volThruD, volRightD, lanesLeftD, lanesThruD, lanesRightD, 4);
			// lanesLeftE and lanesRightE hold volumes, and a turn gets a shared estimate only when
			// its per-lane flow exceeds thru's. Example: lefts 300 in 1 lane and thru 600 in 3
			// lanes give 300 > 200 and an estimate of 300/3 = 100.
			lanesLeftE = 0;
			if ((volLeftD/lanesLeftD) > (volThruD/lanesThruD))
			{
				lanesLeftE = volLeftD/(1 + (2*lanesLeftD));
			}

			lanesRightE = 0;
			if ((volRightD/lanesRightD) > (volThruD/lanesThruD))
			{
				lanesRightE = volRightD/(1 + (2*lanesRightD));
			}

			// computedLanesLeftETot counts the inner thru lanes, which is thru lanes minus the two
			// shared ones. Continuing the example with no right estimate: the 1 inner lane takes
			// 700 × 1/3 ≈ 233, the left shared lane takes 233 − 100 ≈ 133 and the right shared
			// lane takes 233. These values are not clamped.
			computedLanesLeftETot = lanesThruD - 2;
			if (computedLanesLeftETot > 0)
			{
				flowForThruLanesD = (volThruD + lanesLeftE + lanesRightE)*computedLanesLeftETot/
					(2 + computedLanesLeftETot);
				leftSharedThruFlow = flowForThruLanesD/computedLanesLeftETot - lanesLeftE;
				rightSharedThruFlow = flowForThruLanesD/computedLanesLeftETot - lanesRightE;
			}
			else
			{
				flowForThruLanesD = 0;
				// With two or fewer thru lanes there is no inner flow, and thru is split across
				// the two shared lanes, each clamped at zero. Thru 400 with a left estimate of 100
				// gives 150 to the left lane and 250 to the right lane.
				leftSharedThruFlow = (volThruD + lanesRightE - lanesLeftE)/2;
				if (leftSharedThruFlow < 0)
				{
					leftSharedThruFlow = 0;
				}
				rightSharedThruFlow = volThruD - leftSharedThruFlow;
				if (rightSharedThruFlow < 0) {
					rightSharedThruFlow = 0;
				}

			}
			lanesLeft = (int)Math.Round(lanesLeftD, MidpointRounding.AwayFromZero);
			lanesThru = (int)Math.Round(lanesThruD, MidpointRounding.AwayFromZero);
			lanesRight = (int)Math.Round(lanesRightD, MidpointRounding.AwayFromZero);
			volThru = (int)Math.Round(Convert.ToDouble(flowForThruLanesD), MidpointRounding.AwayFromZero);
			// In the example, 100 × 0.603 ≈ 60 is below 133, so left volume drops to 200 and thru
			// gains 133 + 140. volThru was already rounded once, so it is rounded again here.
			if ((lanesLeftE*adjustmentFactor*preferenceFactor) > leftSharedThruFlow) 
			{
				lanesLeft = lanesLeft + 1;
				lanesThru = lanesThru - 1;
				volLeft = (int)Math.Round(volLeftD + leftSharedThruFlow*equivalentThruInLeftLane, MidpointRounding.AwayFromZero);
			}
			else
			{
				volLeft = (int)Math.Round(Convert.ToDouble(volLeftD - lanesLeftE), MidpointRounding.AwayFromZero);
				volThru = (int)Math.Round(Convert.ToDouble(volThru + leftSharedThruFlow + (lanesLeftE*equivalentLeftInThruLane)), MidpointRounding.AwayFromZero);
			}
			// The right side repeats the test independently, so if both sides convert, thru loses
			// two lanes.
			if ((lanesRightE*adjustmentFactor*preferenceFactor) > rightSharedThruFlow) 
			{
				lanesThru = lanesThru - 1;
				lanesRight = lanesRight + 1;
				volRight = (int)Math.Round(volRightD + rightSharedThruFlow*equivalentThruInRightLane, MidpointRounding.AwayFromZero);
			}
			else 
			{
				volRight = (int)Math.Round(Convert.ToDouble(volRightD - lanesRightE), MidpointRounding.AwayFromZero);
				volThru = (int)Math.Round(Convert.ToDouble(volThru + rightSharedThruFlow + lanesRightE*equivalentRightInThruLane), MidpointRounding.AwayFromZero);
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

			InitializeVolumesAndLanes(nodeData, ref volLeftD, ref volThruD, ref volRightD, ref lanesLeftD, ref lanesThruD,
				ref lanesRightD, i);
			leftsInSharedLane = 0;
			if ((volLeftD/lanesLeftD) > (volThruD/lanesThruD))
			{
				// Uses the same estimate as execute, with 0.5 added before rounding. Each
				// exclusive part is the total minus its rounded shared count.
				leftsInSharedLane = (int)Math.Round(0.5 + volLeftD/(1 + (2*lanesLeftD)), MidpointRounding.AwayFromZero);
			}
			leftsInExclusiveLanes = (int)Math.Round(volLeftD - leftsInSharedLane, MidpointRounding.AwayFromZero);
			rightsInSharedLane = 0;
			if ((volRightD/lanesRightD) > (volThruD/lanesThruD))
			{
				rightsInSharedLane = (int)Math.Round(0.5 + volRightD/(1 + (2*lanesRightD)), MidpointRounding.AwayFromZero);
			}
			rightsInExclusiveLanes = (int)Math.Round(volRightD - rightsInSharedLane, MidpointRounding.AwayFromZero);
		}
	}
}
