/*
 * Adjusts one approach where lefts and rights may share a lane with thru. A private estimate
 * compares per-lane left and right flows with per-lane thru flow to find the lefts and rights
 * carried in the shared lanes. execute uses that estimate to decide whether the shared lane acts
 * as a de facto right, a de facto left or a thru. It then reassigns lane counts, converts volumes
 * with the inherited factors and appends a trace to currentMessage. GetVolumeDistribution splits
 * each turn into shared and exclusive parts from the same estimate.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	public class HCM6th_AdjustLanesAndVolumeCase1 : HCM6th_AdjustLanesAndVolume
	{
		public HCM6th_AdjustLanesAndVolumeCase1() {}

		public override void execute(HCM6th_SignalNodeData nodeData, int currentApproachIndex, 
			ref int volLeft, ref int lanesLeft, 
			ref int volThru, ref int lanesThru,
			ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double volLeftD = 0;
			double lanesLeftD = 0;
			double volThruD = 0;
			double lanesThruD = 0;
			double volRightD = 0;
			double lanesRightD = 0;
			double leftsInSharedLane = 0;
			double rightsInSharedLane = 0;
			InitializeVolumesAndLanes(nodeData, ref volLeftD, ref volThruD, ref volRightD, ref lanesLeftD, ref lanesThruD, 
				ref lanesRightD, currentApproachIndex);
			// When any of the three lane counts is below 1, both estimates stay zero. Neither turn
			// test can then exceed a non-negative thru volume, so the thru branch keeps the
			// volumes as read.
			GetCurrentSharedLaneLeftsAndRightsInShared(nodeData, currentApproachIndex, ref leftsInSharedLane, ref rightsInSharedLane);
			HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
				volLeftD, volThruD, volRightD, lanesLeftD, lanesThruD, lanesRightD, 1);
			// Lefts are tested first, and rights are compared only when scaled lefts beat thru;
			// the rights are then compared against lefts, not thru. Example: lefts 300, rights 100
			// and thru 150 give 181 > 150 but 60 < 300, so the lane becomes a de facto left.
			if ((leftsInSharedLane * adjustmentFactor * preferenceFactor) > volThruD)
			{
				if ((rightsInSharedLane * adjustmentFactor * preferenceFactor) > leftsInSharedLane)
				{
					currentMessage = currentMessage + "Shared lane is acting as a defacto Right" + Environment.NewLine;
					// De facto right: the shared lane joins the right count and thru lanes go to
					// zero. All thru volume and the shared-lane lefts move into right volume at
					// their right-lane equivalents.
					lanesLeft = (int)Math.Round(lanesLeftD, MidpointRounding.AwayFromZero);
					lanesThru = 0;
					lanesRight = (int)Math.Round(lanesRightD + 1, MidpointRounding.AwayFromZero);
					volLeft = (int)Math.Round(Convert.ToDouble(volLeftD - leftsInSharedLane), MidpointRounding.AwayFromZero);
					volThru = 0;
					volRight = (int)Math.Round(Convert.ToDouble(leftsInSharedLane * equivalentLeftInRightLane + volThruD * equivalentThruInRightLane + volRightD), MidpointRounding.AwayFromZero);
				}
				else
				{
					currentMessage = currentMessage + "Shared lane is acting as a defacto left" + Environment.NewLine;
					// De facto left mirrors the right case, folding thru volume and the
					// shared-lane rights into left volume.
					lanesLeft = (int)Math.Round(Convert.ToDouble(lanesLeftD + 1), MidpointRounding.AwayFromZero);
					lanesThru = 0;
					lanesRight = (int)Math.Round(lanesRightD, MidpointRounding.AwayFromZero);
					volLeft = (int)Math.Round(volLeftD + volThruD * equivalentThruInLeftLane + rightsInSharedLane * equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
					volThru = 0;
					volRight = (int)Math.Round(Convert.ToDouble(volRightD - rightsInSharedLane), MidpointRounding.AwayFromZero);
				}
			}
			else if ((rightsInSharedLane * adjustmentFactor * preferenceFactor) > volThruD)
			{
				currentMessage = currentMessage + "Shared lane is acting as a defacto Right" + Environment.NewLine;
				lanesLeft = (int)Math.Round(lanesLeftD, MidpointRounding.AwayFromZero);
				lanesThru = 0;
				lanesRight = (int)Math.Round(Convert.ToDouble(lanesRightD + 1), MidpointRounding.AwayFromZero);
				volLeft = (int)Math.Round(Convert.ToDouble(volLeftD - leftsInSharedLane), MidpointRounding.AwayFromZero);
				volThru = 0;
				volRight = (int)Math.Round(Convert.ToDouble(leftsInSharedLane * equivalentLeftInRightLane + volThruD * equivalentThruInRightLane + volRightD), MidpointRounding.AwayFromZero);
			}
			else
			{
				// Lane counts are kept as read. The shared-lane lefts and rights leave their own
				// movements and join thru at 1.4 and 1.5 times their volume.
				currentMessage = currentMessage + "Shared lane is acting as a Thru" + Environment.NewLine;
				lanesLeft = (int)Math.Round(lanesLeftD, MidpointRounding.AwayFromZero);
				lanesThru = (int)Math.Round(lanesThruD, MidpointRounding.AwayFromZero);
				lanesRight = (int)Math.Round(lanesRightD, MidpointRounding.AwayFromZero);
				volLeft = (int)Math.Round(Convert.ToDouble(volLeftD - leftsInSharedLane), MidpointRounding.AwayFromZero);
				volThru = (int)Math.Round(Convert.ToDouble(leftsInSharedLane * equivalentLeftInThruLane + volThruD + rightsInSharedLane * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
				volRight = (int)Math.Round(Convert.ToDouble(volRightD - rightsInSharedLane), MidpointRounding.AwayFromZero);
			}
			// The phase shown in the trace is the approach index times two, and all outputs were
			// rounded half away from zero.
			currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
			currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
		}

		/// <summary>
		/// i is the approach index. Shared and exclusive parts are rounded separately, so they can
		/// sum to one more than the total: 2.5 of 10 rounds to 3 and 8.
		/// </summary>
		public override void GetVolumeDistribution(HCM6th_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
		{
			double volLeft = 0;
			double lanesLeft = 0;
			double volThru = 0;
			double lanesThru = 0;
			double volRight = 0;
			double lanesRight = 0;
			double leftsInSharedLaneD = 0;
			double rightsInSharedLaneD = 0;
			InitializeVolumesAndLanes(nodeData, ref volLeft, ref volThru, ref volRight, ref lanesLeft, ref lanesThru,
				ref lanesRight, i);
			GetCurrentSharedLaneLeftsAndRightsInShared(nodeData, i, ref leftsInSharedLaneD, ref rightsInSharedLaneD);
			leftsInSharedLane = (int)Math.Round(leftsInSharedLaneD, MidpointRounding.AwayFromZero);
			leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(volLeft - leftsInSharedLaneD), MidpointRounding.AwayFromZero);
			rightsInSharedLane = (int)Math.Round(rightsInSharedLaneD, MidpointRounding.AwayFromZero);
			rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(volRight - rightsInSharedLaneD), MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// If neither turn's per-lane flow reaches thru's, nothing is shared. If only one does, its
		/// shared part is how far the per-lane average of that turn and thru together exceeds
		/// thru's per-lane flow, clamped at zero. Example: rights 300 in 1 lane and thru 400 in 2
		/// lanes give 700/3 − 200 ≈ 33 rights in the shared lane.
		/// </summary>
		private void GetCurrentSharedLaneLeftsAndRightsInShared(HCM6th_SignalNodeData nodeData, int currentApproachIndex, 
			ref double leftsInShared, ref double rightsInShared)
		{
			double volLeft = 0;
			double lanesLeft = 0;
			double volThru = 0;
			double lanesThru = 0;
			double volRight = 0;
			double lanesRight = 0;
			double averageCaseLeftFlow = 0;
			double averageCaseRightFlow = 0;
			InitializeVolumesAndLanes(nodeData, ref volLeft, ref volThru, ref volRight, ref lanesLeft, ref lanesThru,
				ref lanesRight, currentApproachIndex);
			leftsInShared = 0;
			rightsInShared = 0;
			if ((lanesLeft < 1) || (lanesThru < 1) || (lanesRight < 1)) 
			{
				return;
			}
			if ((volLeft / lanesLeft) < (volThru / lanesThru))
			{
				if ((volRight / lanesRight) < (volThru / lanesThru))
				{
					return;
				}
				else
				{
					rightsInShared = ((volRight + volThru) / (lanesRight + lanesThru)) - (volThru / lanesThru);
					if (rightsInShared < 0)
					{
						rightsInShared = 0;
					}
					return;
				}
			}
			else
			{
				if ((volRight / lanesRight) < (volThru / lanesThru))
				{
					leftsInShared = (((volLeft + volThru) / (lanesLeft + lanesThru)) - (volThru / lanesThru));
					if (leftsInShared < 0)
					{
						leftsInShared = 0;
					}
					return;
				}
				else
				{
					if ((volLeft / lanesLeft) < (volRight / lanesRight))
					{
						// When both turns are heavier than thru, the lighter turn per lane sets a
						// base flow and the heavier turn gets that base plus an extra. These
						// results are not clamped, so they can be negative. Example: lefts 100 in
						// 1 lane, rights 150 in 1 lane and thru 100 give a base of (100 − 100)/3 =
						// 0 and rights of (150 − 100 − 0)/2 = 25.
						averageCaseLeftFlow = (volLeft - (volThru * lanesLeft)) / ((2 * lanesLeft) + 1);
						averageCaseRightFlow = (volRight - (volThru * lanesLeft) - (lanesRight * averageCaseLeftFlow)) / (1 + lanesRight) - averageCaseLeftFlow;
						leftsInShared = averageCaseLeftFlow;
						rightsInShared = averageCaseLeftFlow + averageCaseRightFlow;
					}
					else
					{
						// The same formulas apply with the roles swapped when lefts per lane are
						// at least rights per lane.
						averageCaseLeftFlow = (volRight - (volThru * lanesRight)) / ((2 * lanesRight) + 1);
						averageCaseRightFlow = (volLeft - (volThru * lanesRight) - (lanesLeft * averageCaseLeftFlow)) / (1 + lanesLeft) - averageCaseLeftFlow;
						leftsInShared = averageCaseLeftFlow + averageCaseRightFlow;
						rightsInShared = averageCaseLeftFlow;
					}
				}
			}
		}
	}
}
