/*
 * Adjusts one approach's lanes and volumes when a single lane may carry either thru or right
 * traffic. execute reads the approach's original volumes and lanes and logs them. It then measures
 * how far the right movement's per-lane volume exceeds the approach average. That decides whether
 * the shared lane counts as a de facto right lane or as a thru lane. The adjusted integers go back
 * through the ref parameters, and a summary is appended to the message. GetVolumeDistribution
 * repeats the same excess estimate to split lefts and rights into shared and exclusive parts.
 */
using System;

namespace HCM2010SignalSupport_ReadLanesAndVolumes
{
	public class HCM2010_AdjustLanesAndVolumeCase2 : THCM2010_AdjustLanesAndVolume
	{
		//----------------------------------
		// LRT_config
		//__________________________________

		public HCM2010_AdjustLanesAndVolumeCase2()
		{
		}

		public override void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			// These zeroed temporaries are filled by InitializeVolumesAndLanes for the given
			// approach. All later arithmetic stays in double and rounds half away from zero only
			// when storing integer results.
			double tmpVolLeftOrig = 0.0;
			double tmpVolThruOrig = 0.0;
			double tmpVolRightOrig = 0.0;
			double tmpLanesLeftOrig = 0.0;
			double tmpLanesThruOrig = 0.0;
			double tmpLanesRightOrig = 0.0;
			double tmpVolThruInSharedLaneOrig;

			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, currentApproachIndex);

			// Logs the unadjusted inputs, tagged with case number 2, before anything is changed.
			HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, tmpVolLeftOrig, tmpVolThruOrig, tmpVolRightOrig, tmpLanesLeftOrig, tmpLanesThruOrig, tmpLanesRightOrig, 2.0);

			// The excess is right volume per right lane minus the average per lane over the whole
			// approach, clamped below at zero. Example: vL 50, vT 150, vR 400 on lanes 0, 1, 1
			// gives 400 − 600/2 = 100.
			tmpVolThruInSharedLaneOrig = tmpVolRightOrig / tmpLanesRightOrig - (tmpVolLeftOrig + tmpVolThruOrig + tmpVolRightOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig + tmpLanesRightOrig);
			if (tmpVolThruInSharedLaneOrig < 0.0)
			{
				tmpVolThruInSharedLaneOrig = 0.0;
			}

			//Case 2 This case: the lane shared is acting like a defacto Right
			if ((tmpVolThruInSharedLaneOrig * adjustmentFactor * preferenceFactor) > (tmpVolLeftOrig + tmpVolThruOrig))
			{
				// This branch runs when the weighted excess beats the combined left and thru
				// volume. Every movement is folded into the right group with its equivalence
				// factor, so the shared lane becomes one more right lane, and left and thru drop
				// to zero.
				currentMessage = currentMessage + "Shared lane is acting as a defacto Right." + Environment.NewLine;
				lanesLeft = 0;
				// The thru group gets the unit's dummy lane count rather than zero lanes, while
				// carrying no volume.
				lanesThru = HCM2010SignalSupport_ReadLanesAndVolumesUnit.HCM2010_DUMMY_LANE;
				lanesRight = (int)System.Math.Round(Convert.ToDouble(tmpLanesRightOrig + 1.0), MidpointRounding.AwayFromZero);
				volLeft = 0;
				volThru = 0;
				volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig * equivalentLeftInRightLane + tmpVolThruOrig * equivalentThruInRightLane + tmpVolRightOrig), MidpointRounding.AwayFromZero);
			}
			// Else Standard Case 2 configuration
			else
			{
				// Otherwise the shared lane is one thru lane. The excess moves out of the right
				// volume and into the thru volume, scaled by equivalentRightInThruLane. In the
				// example, volRight becomes 300 and volThru becomes 150 plus 100 times the factor.
				currentMessage = currentMessage + "Shared lane is acting as a thru." + Environment.NewLine;
				lanesLeft = 0;
				lanesThru = 1;
				lanesRight = (int)System.Math.Round(tmpLanesRightOrig, MidpointRounding.AwayFromZero);
				volLeft = (int)System.Math.Round(tmpVolLeftOrig, MidpointRounding.AwayFromZero);
				volThru = (int)System.Math.Round(tmpVolThruOrig + tmpVolThruInSharedLaneOrig * equivalentRightInThruLane, MidpointRounding.AwayFromZero);
				volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolRightOrig - tmpVolThruInSharedLaneOrig), MidpointRounding.AwayFromZero);
			}
			//Generating currentMessage
			currentMessage = currentMessage + "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
			// Each line reports the final integer volume and lane count of one movement.
			currentMessage = currentMessage + "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
		}

		/// <summary>
		/// Reports the split without changing any lanes. Every left is placed in the shared lane
		/// and none in exclusive lanes.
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

			leftsInSharedLane = (int)System.Math.Round(tmpVolLeftOrig, MidpointRounding.AwayFromZero);
			leftsInExclusiveLanes = 0;

			// This is the same excess as in execute, but 0.5 is added before rounding, which
			// pushes non-negative values up: 100.2 gives 101, and exactly 100 also gives 101.
			rightsInSharedLane = (int)System.Math.Round(0.5 + (tmpVolRightOrig / tmpLanesRightOrig - (tmpVolLeftOrig + tmpVolThruOrig + tmpVolRightOrig) / (tmpLanesLeftOrig + tmpLanesThruOrig + tmpLanesRightOrig)), MidpointRounding.AwayFromZero);
			// A negative excess can round to a negative count (−2 becomes −1.5, then −2), so the
			// count is clamped to zero.
			if (rightsInSharedLane < 0)
			{
				rightsInSharedLane = 0;
			}
			// The remaining right volume goes to exclusive lanes; for example, vR 400 with 101
			// shared gives 299.
			rightsInExclusiveLanes = (int)System.Math.Round(tmpVolRightOrig - rightsInSharedLane, MidpointRounding.AwayFromZero);
		}

	}
}
