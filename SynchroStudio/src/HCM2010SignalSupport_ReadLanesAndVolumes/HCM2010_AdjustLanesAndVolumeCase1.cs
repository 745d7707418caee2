/*
 * Reassigns one approach's left, thru and right volumes and lane counts by deciding whether its
 * shared lane behaves as a left, right or thru lane, using the class's LTR configuration.
 * GetCurrentSharedLaneLeftsAndRightsInShared estimates how much left and right volume uses the
 * shared lane by comparing per-lane volumes. execute compares those estimates, weighted by
 * inherited adjustment and preference factors, against the thru volume, writes rounded counts and
 * appends a text log. GetVolumeDistribution exposes the shared and exclusive split. Every method
 * reloads the original values through InitializeVolumesAndLanes for the given approach index.
 */
using System;

namespace HCM2010SignalSupport_ReadLanesAndVolumes
{
	public class HCM2010_AdjustLanesAndVolumeCase1 : THCM2010_AdjustLanesAndVolume
	{
		//----------------------------------
		// LTR_config
		//__________________________________

		public HCM2010_AdjustLanesAndVolumeCase1()
		{
		}

		/// <summary>
		/// The incoming values of the ref volume and lane parameters are never read; all six are
		/// overwritten. currentMessage is added to both by the original-values writer and by the
		/// lines below.
		/// </summary>
		public override void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double tmpVolLeftOrig = 0.0;
			double tmpVolThruOrig = 0.0;
			double tmpVolRightOrig = 0.0;
			double tmpLanesLeftOrig = 0.0;
			double tmpLanesThruOrig = 0.0;
			double tmpLanesRightOrig = 0.0;
			double tmpVolLeftInSharedLaneOrig = 0.0;
			double tmpVolRightInSharedLaneOrig = 0.0;

			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, currentApproachIndex);

			// Both shares come back as zero when any of the three movements has fewer than one
			// lane.
			GetCurrentSharedLaneLeftsAndRightsInShared(currentApproachIndex, ref tmpVolLeftInSharedLaneOrig, ref tmpVolRightInSharedLaneOrig);
			HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, tmpVolLeftOrig, tmpVolThruOrig, tmpVolRightOrig, tmpLanesLeftOrig, tmpLanesThruOrig, tmpLanesRightOrig, 1.0);

			//Case 1: Ex-ShL-Ex
			if ((tmpVolLeftInSharedLaneOrig * adjustmentFactor * preferenceFactor) > tmpVolThruOrig)
			{
				// This is reached when the weighted shared-lane left volume exceeds the thru
				// volume. The shared lane then counts as a right lane only if its weighted right
				// share also beats the left share; otherwise it counts as a left lane.
				if ((tmpVolRightInSharedLaneOrig * adjustmentFactor * preferenceFactor) > tmpVolLeftInSharedLaneOrig)
				{
					//Case (1a): This case: the lane shared is acting like a defacto right
					currentMessage = currentMessage + "Shared lane is acting as a defacto Right" + Environment.NewLine;
					// The shared lane joins the right lanes and thru lanes drop to zero. Thru
					// volume and shared lefts fold into the right volume through the equivalence
					// factors. AwayFromZero rounding turns 12.5 into 13 rather than 12.
					lanesLeft = (int)System.Math.Round(tmpLanesLeftOrig, MidpointRounding.AwayFromZero);
					lanesThru = 0;
					lanesRight = (int)System.Math.Round(Convert.ToDouble(tmpLanesRightOrig + 1.0), MidpointRounding.AwayFromZero);
					volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - tmpVolLeftInSharedLaneOrig), MidpointRounding.AwayFromZero);
					volThru = 0;
					volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftInSharedLaneOrig * equivalentLeftInRightLane + tmpVolThruOrig * equivalentThruInRightLane + tmpVolRightOrig), MidpointRounding.AwayFromZero);
				}
				else
				{
					//Case (1b): This case: the lane shared is acting like a defacto left
					currentMessage = currentMessage + "Shared lane is acting as a defacto left" + Environment.NewLine;
					// The shared lane joins the left lanes, and thru plus shared rights fold into
					// the left volume through equivalence factors. The right volume keeps only its
					// exclusive part.
					lanesLeft = (int)System.Math.Round(Convert.ToDouble(tmpLanesLeftOrig + 1.0), MidpointRounding.AwayFromZero);
					lanesThru = 0;
					lanesRight = (int)System.Math.Round(tmpLanesRightOrig, MidpointRounding.AwayFromZero);
					volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig + tmpVolThruOrig * equivalentThruInLeftLane + tmpVolRightInSharedLaneOrig * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
					volThru = 0;
					volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolRightOrig - tmpVolRightInSharedLaneOrig), MidpointRounding.AwayFromZero);
				}
			}
			else
			{
				// This is reached when the left share does not beat thru, so only the right share
				// is tested against thru.
				if ((tmpVolRightInSharedLaneOrig * adjustmentFactor * preferenceFactor) > tmpVolThruOrig)
				{
					//Case (1a): This case: the lane shared is acting like a defacto right
					currentMessage = currentMessage + "Shared lane is acting as a defacto Right" + Environment.NewLine;
					lanesLeft = (int)System.Math.Round(tmpLanesLeftOrig, MidpointRounding.AwayFromZero);
					lanesThru = 0;
					lanesRight = (int)System.Math.Round(Convert.ToDouble(tmpLanesRightOrig + 1.0), MidpointRounding.AwayFromZero);
					volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - tmpVolLeftInSharedLaneOrig), MidpointRounding.AwayFromZero);
					volThru = 0;
					volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftInSharedLaneOrig * equivalentLeftInRightLane + tmpVolThruOrig * equivalentThruInRightLane + tmpVolRightOrig), MidpointRounding.AwayFromZero);
				}
				else
				{
					//Case Else: This case: the lane shared is acting like a thru
					currentMessage = currentMessage + "Shared lane is acting as a Thru" + Environment.NewLine;
					// Lane counts stay as they were. Shared-lane lefts and rights leave their turn
					// volumes and join the thru volume through the equivalence factors.
					lanesLeft = (int)System.Math.Round(tmpLanesLeftOrig, MidpointRounding.AwayFromZero);
					lanesThru = (int)System.Math.Round(tmpLanesThruOrig, MidpointRounding.AwayFromZero);
					lanesRight = (int)System.Math.Round(tmpLanesRightOrig, MidpointRounding.AwayFromZero);
					volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - tmpVolLeftInSharedLaneOrig), MidpointRounding.AwayFromZero);
					volThru = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftInSharedLaneOrig * equivalentLeftInThruLane + tmpVolThruOrig + tmpVolRightInSharedLaneOrig * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
					volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolRightOrig - tmpVolRightInSharedLaneOrig), MidpointRounding.AwayFromZero);
				}
			}

			//Generating currentMessage
			currentMessage = currentMessage + "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
			// The header before these lines reports currentApproachIndex times two as the phase,
			// so index 3 prints 6. Each following line gives the final integer volume and lane
			// count.
			currentMessage = currentMessage + "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
		}

		/// <summary>
		/// Each turn volume is split into its shared-lane estimate and the remainder. For example,
		/// a left of 300 with a shared estimate of 80.4 gives 80 shared and 219.6, rounded to 220,
		/// exclusive.
		/// </summary>
		public override void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
		{
			double tmpVolLeftOrig = 0.0;
			double tmpVolThruOrig = 0.0;
			double tmpVolRightOrig = 0.0;
			double tmpLanesLeftOrig = 0.0;
			double tmpLanesThruOrig = 0.0;
			double tmpLanesRightOrig = 0.0;
			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, i);

			double volLeftInSharedLane = 0.0;
			double volRightInSharedLane = 0.0;

			GetCurrentSharedLaneLeftsAndRightsInShared(i, ref volLeftInSharedLane, ref volRightInSharedLane);


			leftsInSharedLane = (int)System.Math.Round(volLeftInSharedLane, MidpointRounding.AwayFromZero);
			leftsInExclusiveLanes = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - volLeftInSharedLane), MidpointRounding.AwayFromZero);

			rightsInSharedLane = (int)System.Math.Round(volRightInSharedLane, MidpointRounding.AwayFromZero);
			rightsInExclusiveLanes = (int)System.Math.Round(Convert.ToDouble(tmpVolRightOrig - volRightInSharedLane), MidpointRounding.AwayFromZero);
		}
		/// <summary>
		/// The estimate compares volume per lane of each turn with thru. A turn carrying more per
		/// lane than thru is taken to use the shared lane, and its share is the amount by which it
		/// lifts the combined per-lane figure above thru alone.
		/// </summary>
		private void GetCurrentSharedLaneLeftsAndRightsInShared(int currentApproachIndex, ref double leftsInShared, ref double rightsInShared)
		{
			// Calculate Volumes and lanes distribution in the Left, Thru and Right (Shared and Exclus)
			double tmpVolLeftOrig = 0.0;
			double tmpVolThruOrig = 0.0;
			double tmpVolRightOrig = 0.0;
			double tmpLanesLeftOrig = 0.0;
			double tmpLanesThruOrig = 0.0;
			double tmpLanesRightOrig = 0.0;
			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, currentApproachIndex);

			double tmpVolLeftInSharedLane;
			double tmpVolRightInSharedLane;

			tmpVolLeftInSharedLane = 0.0;
			tmpVolRightInSharedLane = 0.0;

			double leftVolInSharedLane = 0.0;
			double rightVolInSharedLane = 0.0;

			leftsInShared = 0.0;
			rightsInShared = 0.0;

			// This guard keeps every per-lane ratio below from dividing by a lane count of zero.
			if (tmpLanesLeftOrig < 1 || tmpLanesThruOrig < 1 || tmpLanesRightOrig < 1)
			{
				leftsInShared = tmpVolLeftInSharedLane;
				rightsInShared = tmpVolRightInSharedLane;
				return;
			}

			// new step 1 check for lefts or rights being defacto thrus, first as we still need a basic vph value
			/* new methods, basically work in lane group units or volume will swamp out t/20 rule. only problem
			comes in counts where T and R have > L volume */

			if ((tmpVolLeftOrig / tmpLanesLeftOrig) < (tmpVolThruOrig / tmpLanesThruOrig)) {
				// Left is lighter per lane than thru here. When right is too, nothing is computed
				// and both outputs stay zero. Otherwise only the right share is computed: right
				// 500 in 1 lane with thru 100 in 1 lane gives 600 / 2 − 100 = 200.
				if (!((tmpVolRightOrig / tmpLanesRightOrig) < (tmpVolThruOrig / tmpLanesThruOrig)))
				{
					// left only case
					tmpVolRightInSharedLane = (tmpVolRightOrig + tmpVolThruOrig) / (tmpLanesRightOrig + tmpLanesThruOrig) - (tmpVolThruOrig / tmpLanesThruOrig);
					// A negative share returns early with both outputs still zero.
					if (tmpVolRightInSharedLane < 0.0)
					{
						tmpVolRightInSharedLane = 0.0;
						return;
					}
				}
			}
			else
			{
				// Left is at least as heavy per lane as thru here, and when right is lighter only
				// the left share is computed. For example, left 400 and thru 200, each in 1 lane,
				// give 600 / 2 − 200 = 100.
				if ((tmpVolRightOrig / tmpLanesRightOrig) < (tmpVolThruOrig / tmpLanesThruOrig))
				{
					// right only case
					tmpVolLeftInSharedLane = (tmpVolLeftOrig + tmpVolThruOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig) - (tmpVolThruOrig / tmpLanesThruOrig);
					if (tmpVolLeftInSharedLane < 0.0)
					{
						tmpVolLeftInSharedLane = 0.0;
						return;
					}
				}
				else
				{
					// tri-shared case
					// Solve for all three
					// Step 3 Use LSQ to Determine vph on each side Using unsharedvl,vt,vr,l and a guess for one side, left or right
					if ((tmpVolLeftOrig / tmpLanesLeftOrig) < (tmpVolRightOrig / tmpLanesRightOrig))
					{
						//assume left shared is smaller than right shared
						leftVolInSharedLane = (tmpVolLeftOrig - tmpVolThruOrig * tmpLanesLeftOrig) / (2.0 * tmpLanesLeftOrig + 1.0);

						// solve for the larger right share

						rightVolInSharedLane = (tmpVolRightOrig - tmpVolThruOrig * tmpLanesLeftOrig -
						   tmpLanesRightOrig * leftVolInSharedLane) / (1.0 + tmpLanesRightOrig) - leftVolInSharedLane;

						// In the tri-shared case with the lighter left, left 300, thru 100 and
						// right 500, each in 1 lane, give a left share of 200 / 3 ≈ 66.7. The
						// right term is (500 − 100 − 66.7) / 2 − 66.7 = 100, so the right output
						// is 66.7 + 100 = 166.7.
						tmpVolLeftInSharedLane = leftVolInSharedLane;
						tmpVolRightInSharedLane = leftVolInSharedLane + rightVolInSharedLane;
					}
					else
					{
						//assume right shared is smaller than left shared
						rightVolInSharedLane = (tmpVolRightOrig - tmpVolThruOrig * tmpLanesRightOrig) / (2.0 * tmpLanesRightOrig + 1.0);

						// solve for the larger left share

						leftVolInSharedLane = (tmpVolLeftOrig - tmpVolThruOrig * tmpLanesRightOrig -
						   tmpLanesLeftOrig * rightVolInSharedLane) / (1.0 + tmpLanesLeftOrig) - rightVolInSharedLane;

						// In the mirror case, the right output is the smaller share alone and the
						// left output is the sum of both terms.
						tmpVolLeftInSharedLane = leftVolInSharedLane + rightVolInSharedLane;
						tmpVolRightInSharedLane = rightVolInSharedLane;
					}

				}

			}
			// The early-exit paths skip this copy, which leaves both outputs at their initial
			// zero.
			leftsInShared = tmpVolLeftInSharedLane;
			rightsInShared = tmpVolRightInSharedLane;
		}

	}
}
