/*
 * Decides whether a lane that may carry left, thru and possibly right traffic acts as a de facto
 * left lane or stays a thru lane. GetCurrentSharedLaneLeftsThrusAndRights estimates that lane's
 * left, thru and right volumes. Its formula depends on whether the thru group is shared with its
 * right neighbour and on how many thru lanes there are. execute weighs the lane's left share
 * against its other traffic, moves the lane and its volumes to match, and substitutes the dummy
 * lane count when only left lanes would remain. GetVolumeDistribution reuses the same estimate to
 * split lefts and rights into shared and exclusive parts.
 */
using System;

namespace HCM2010SignalSupport_ReadLanesAndVolumes
{
	public class HCM2010_AdjustLanesAndVolumeCase5 : THCM2010_AdjustLanesAndVolume
	{
		//----------------------------------
		// RLT_config
		//__________________________________

		public HCM2010_AdjustLanesAndVolumeCase5()
		{
		}

		public override void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double tmpVolLeftOrig = 0.0;
			double tmpVolThruOrig = 0.0;
			double tmpVolRightOrig = 0.0;
			double tmpLanesLeftOrig = 0.0;
			double tmpLanesThruOrig = 0.0;
			double tmpLanesRightOrig = 0.0;
			double tmpVolLeftInSharedLaneOrig = 0.0;
			double tmpVolThruInSharedLaneOrig = 0.0;
			double tmpVolRightInSharedLaneOrig = 0.0;


			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, currentApproachIndex);

			// Logs the unadjusted inputs, tagged with case number 5.
			HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, tmpVolLeftOrig, tmpVolThruOrig, tmpVolRightOrig, tmpLanesLeftOrig, tmpLanesThruOrig, tmpLanesRightOrig, 5.0);

			// Fetches the lane's estimated left, thru and right shares; the helper reads the
			// approach's original values again on its own.
			GetCurrentSharedLaneLeftsThrusAndRights(currentApproachIndex, ref tmpVolLeftInSharedLaneOrig, ref tmpVolThruInSharedLaneOrig, ref tmpVolRightInSharedLaneOrig);

			// Case 5, in LTR config, shared Lane volume, considering shared lane left, shared left thru, shared left right that each phase is experiencing
			if ((tmpVolLeftInSharedLaneOrig * adjustmentFactor * preferenceFactor) > (tmpVolThruInSharedLaneOrig + tmpVolRightInSharedLaneOrig))
			{
				// In the de facto left branch, the lane moves from the thru group to the left
				// group. Its thru and right shares are removed from those movements and added to
				// the left volume through their equivalence factors.
				currentMessage = currentMessage + "Shared lane is acting as a defacto Left" + Environment.NewLine;
				lanesLeft = (int)System.Math.Round(Convert.ToDouble(tmpLanesLeftOrig + 1), MidpointRounding.AwayFromZero);
				lanesThru = (int)System.Math.Round(Convert.ToDouble(tmpLanesThruOrig - 1), MidpointRounding.AwayFromZero);
				lanesRight = (int)System.Math.Round(tmpLanesRightOrig, MidpointRounding.AwayFromZero);
				volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig + tmpVolThruInSharedLaneOrig * equivalentThruInLeftLane + tmpVolRightInSharedLaneOrig * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
				volThru = (int)System.Math.Round(Convert.ToDouble(tmpVolThruOrig - tmpVolThruInSharedLaneOrig), MidpointRounding.AwayFromZero);
				volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolRightOrig - tmpVolRightInSharedLaneOrig), MidpointRounding.AwayFromZero);
			}
			else
			{
				// Otherwise lane counts stay as they were, and only the left share moves into the
				// thru volume through equivalentLeftInThruLane.
				currentMessage = currentMessage + "Shared lane is acting as a Thru" + Environment.NewLine;
				lanesLeft = (int)System.Math.Round(tmpLanesLeftOrig, MidpointRounding.AwayFromZero);
				lanesThru = (int)System.Math.Round(tmpLanesThruOrig, MidpointRounding.AwayFromZero);
				lanesRight = (int)System.Math.Round(tmpLanesRightOrig, MidpointRounding.AwayFromZero);
				volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - tmpVolLeftInSharedLaneOrig), MidpointRounding.AwayFromZero);
				volThru = (int)System.Math.Round(tmpVolThruOrig + tmpVolLeftInSharedLaneOrig * equivalentLeftInThruLane, MidpointRounding.AwayFromZero);
				volRight = (int)System.Math.Round(tmpVolRightOrig, MidpointRounding.AwayFromZero);
			}

			// This can happen, for instance, when the de facto left branch takes the only thru
			// lane and the approach has no right lanes.
			if (lanesLeft > 0 && lanesThru == 0 && lanesRight == 0)
			{
				//If exclusive left only, nothing but lanes Thru = 0 will lead to crash
				lanesThru = HCM2010SignalSupport_ReadLanesAndVolumesUnit.HCM2010_DUMMY_LANE;
			}

			//Generating currentMessage
			currentMessage = currentMessage + "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
			// Each line reports the final integer volume and lane count of one movement.
			currentMessage = currentMessage + "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;

		}

		//Calculate lefts,thrus and rights volumes in the Shared lane in LTR configuration
		public void GetCurrentSharedLaneLeftsThrusAndRights(int currentApproachIndex, ref double leftVolInSharedLane, ref double thruVolInSharedLane, ref double rightVolInSharedLane)
		{
			double tmpVolLeftOrig = 0.0;
			double tmpVolThruOrig = 0.0;
			double tmpVolRightOrig = 0.0;
			double tmpLanesLeftOrig = 0.0;
			double tmpLanesThruOrig = 0.0;
			double tmpLanesRightOrig = 0.0;
			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, currentApproachIndex);

			// Outputs are reset here and clamped at zero at the end, so every path returns
			// non-negative shares.
			leftVolInSharedLane = 0.0;
			thruVolInSharedLane = 0.0;
			rightVolInSharedLane = 0.0;

			// When the thru group is reported shared with its right neighbour, rights may also use
			// the shared lane.
			if (IsCurrentLaneGroupSharedWithRightNeighbor(HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localApproaches[currentApproachIndex],
																  HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[currentApproachIndex]) == true) // shared with right neighbor
			{
				// With a single thru lane, that lane holds every thru and right. The left share is
				// the left per-lane excess over the average across all lanes.
				if (tmpLanesThruOrig == 1)
				{
					rightVolInSharedLane = tmpVolRightOrig;
					thruVolInSharedLane = tmpVolThruOrig;
					leftVolInSharedLane = tmpVolLeftOrig / tmpLanesLeftOrig - (tmpVolLeftOrig + tmpVolThruOrig + tmpVolRightOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig + tmpLanesRightOrig);
					if (leftVolInSharedLane < 0.0)
					{
						leftVolInSharedLane = 0.0;
					}
				}
				else
				{
					// With more thru lanes, no rights are placed in the shared lane. All three
					// volumes are averaged over left plus thru lanes, and the thru share is the
					// thru-plus-right volume per thru lane minus the left share.
					rightVolInSharedLane = 0.0;
					leftVolInSharedLane = tmpVolLeftOrig / tmpLanesLeftOrig - (tmpVolLeftOrig + tmpVolThruOrig + tmpVolRightOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig);
					thruVolInSharedLane = (tmpVolThruOrig + tmpVolRightOrig) / tmpLanesThruOrig - leftVolInSharedLane;
				}
			}
			else
			{
				rightVolInSharedLane = 0.0;
				// Without right sharing, only lefts and thrus are averaged. Example: vL 300 on 1
				// lane and vT 300 on 2 lanes give 300 − 600/3 = 100 lefts, and then 150 − 100 = 50
				// thrus.
				leftVolInSharedLane = tmpVolLeftOrig / tmpLanesLeftOrig - (tmpVolLeftOrig + tmpVolThruOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig);
				if (tmpLanesThruOrig == 1)
				{
					// A single thru lane is itself the shared lane, so it takes every thru.
					thruVolInSharedLane = tmpVolThruOrig;
				}
				else
				{
					thruVolInSharedLane = tmpVolThruOrig / tmpLanesThruOrig - leftVolInSharedLane;
				}
			}

			// Shares can come out negative before these clamps. For example, vL 100 on 1 lane
			// against vT 400 on 1 lane gives 100 − 500/2 = −150.
			if (leftVolInSharedLane < 0.0)
			{
				leftVolInSharedLane = 0.0;
			}

			if (thruVolInSharedLane < 0.0)
			{
				thruVolInSharedLane = 0.0;
			}

			if (rightVolInSharedLane < 0.0)
			{
				rightVolInSharedLane = 0.0;
			}
		}


		/// <summary>
		/// Unlike the other cases, the helper's left and right shares are rounded without adding
		/// 0.5, and the rest of each movement is reported as exclusive. In the non-shared example,
		/// 100 of 300 lefts are shared, 200 are exclusive, and no rights are shared.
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
			double volThruInSharedLane = 0.0;
			double volRightInSharedLane = 0.0;
			GetCurrentSharedLaneLeftsThrusAndRights(i, ref volLeftInSharedLane, ref volThruInSharedLane, ref volRightInSharedLane);


			leftsInSharedLane = (int)System.Math.Round(volLeftInSharedLane, MidpointRounding.AwayFromZero);
			leftsInExclusiveLanes = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - leftsInSharedLane), MidpointRounding.AwayFromZero);

			rightsInSharedLane = (int)System.Math.Round(volRightInSharedLane, MidpointRounding.AwayFromZero);
			rightsInExclusiveLanes = (int)System.Math.Round(Convert.ToDouble(tmpVolRightOrig - rightsInSharedLane), MidpointRounding.AwayFromZero);
		}

	}
}
