/*
 * Adjusts one approach's lanes and volumes when a single lane may carry either left or thru
 * traffic. It mirrors the thru/right handling on the left side. execute reads and logs the
 * original volumes and lanes, then estimates the left per-lane excess over the approach average.
 * It decides from that whether the shared lane acts as a de facto left lane or as a thru lane, and
 * writes the rounded results and a summary back through the ref parameters. GetVolumeDistribution
 * reuses the same excess to split lefts between shared and exclusive lanes, and places all rights
 * in the shared lane.
 */
using System;

namespace HCM2010SignalSupport_ReadLanesAndVolumes
{

	public class HCM2010_AdjustLanesAndVolumeCase3 : THCM2010_AdjustLanesAndVolume
	{
		//----------------------------------
		// TLR_config
		//__________________________________

		public HCM2010_AdjustLanesAndVolumeCase3()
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
			double tmpVolLeftInSharedLaneOrig;

			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, currentApproachIndex);

			// Logs the unadjusted inputs, tagged with case number 3.
			HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, tmpVolLeftOrig, tmpVolThruOrig, tmpVolRightOrig, tmpLanesLeftOrig, tmpLanesThruOrig, tmpLanesRightOrig, 3.0);

			//Case 3a: TLR-config with defacto left-sharing at left
			// IF vL > vT or vR
			tmpVolLeftInSharedLaneOrig = tmpVolLeftOrig / tmpLanesLeftOrig - (tmpVolLeftOrig + tmpVolThruOrig + tmpVolRightOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig + tmpLanesRightOrig);
			// The left excess is left volume per left lane minus the approach-wide average per
			// lane, clamped at zero. Example: vL 300, vT 100, vR 50 on lanes 1, 1, 0 gives 300 −
			// 450/2 = 75.
			if (tmpVolLeftInSharedLaneOrig < 0.0)
			{
				tmpVolLeftInSharedLaneOrig = 0.0;
			}

			//Case 3a: This case: the lane shared is acting like a defacto Left
			if ((tmpVolLeftInSharedLaneOrig * adjustmentFactor * preferenceFactor) > (tmpVolThruOrig + tmpVolRightOrig))
			{
				// This branch runs when the weighted excess beats the combined thru and right
				// volume. The shared lane joins the left group, thru and right volumes are
				// converted into left equivalents, and the thru and right groups are emptied.
				currentMessage = currentMessage + "Shared lane is acting as a defacto Left." + Environment.NewLine;
				lanesLeft = (int)System.Math.Round(Convert.ToDouble(tmpLanesLeftOrig + 1.0), MidpointRounding.AwayFromZero);
				// Thru gets the dummy lane count while holding no volume.
				lanesThru = HCM2010SignalSupport_ReadLanesAndVolumesUnit.HCM2010_DUMMY_LANE;
				lanesRight = 0;
				volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig + tmpVolThruOrig * equivalentThruInLeftLane + tmpVolRightOrig * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
				volThru = 0;
				volRight = 0;
			}
			// Else Standard Case 3 configuration
			else
			{
				// Otherwise the excess leaves the left volume and enters the thru volume through
				// equivalentLeftInThruLane. In the example, volLeft becomes 225 and volThru
				// becomes 100 plus 75 times the factor.
				currentMessage = currentMessage + "Shared lane is acting as a thru." + Environment.NewLine;
				lanesLeft = (int)System.Math.Round(tmpLanesLeftOrig, MidpointRounding.AwayFromZero);
				lanesThru = 1;
				// Right lanes are zero in both branches, yet here the right volume is passed on
				// unchanged.
				lanesRight = 0;
				volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - tmpVolLeftInSharedLaneOrig), MidpointRounding.AwayFromZero);
				volThru = (int)System.Math.Round(tmpVolThruOrig + tmpVolLeftInSharedLaneOrig * equivalentLeftInThruLane, MidpointRounding.AwayFromZero);
				volRight = (int)System.Math.Round(tmpVolRightOrig, MidpointRounding.AwayFromZero);
			}
			//Generating currentMessage
			currentMessage = currentMessage + "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
			// Each line reports the final integer volume and lane count of one movement.
			currentMessage = currentMessage + "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
		}


		/// <summary>
		/// Reports the split of left and right volumes without changing lanes.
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

			// The left excess is rounded after adding 0.5, so non-negative values go up: 75.2
			// gives 76, and exactly 75 also gives 76.
			leftsInSharedLane = (int)System.Math.Round(0.5 + (tmpVolLeftOrig / tmpLanesLeftOrig - (tmpVolLeftOrig + tmpVolThruOrig + tmpVolRightOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig + tmpLanesRightOrig)), MidpointRounding.AwayFromZero);
			// Rounding can leave a negative count when the excess is well below zero, so the count
			// is clamped to zero.
			if (leftsInSharedLane < 0)
			{
				leftsInSharedLane = 0;
			}
			// Whatever left volume is not in the shared lane is reported as exclusive; for
			// example, 300 with 76 shared gives 224.
			leftsInExclusiveLanes = (int)System.Math.Round(tmpVolLeftOrig - leftsInSharedLane, MidpointRounding.AwayFromZero);

			// Every right is placed in the shared lane.
			rightsInSharedLane = (int)System.Math.Round(tmpVolRightOrig, MidpointRounding.AwayFromZero);
			rightsInExclusiveLanes = 0;
		}


	}
}
