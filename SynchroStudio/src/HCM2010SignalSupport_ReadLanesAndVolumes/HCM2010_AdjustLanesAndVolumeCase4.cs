/*
 * Balances an approach in which both the leftmost and rightmost thru lanes may be shared with
 * turns. Each shared lane then either stays a thru lane or becomes a de facto turn lane. execute
 * first estimates a turn volume per side, only when that side's per-lane volume exceeds the thru
 * per-lane volume. It then spreads thru volume over the shared lanes and any middle thru lanes,
 * and tests each side independently, so neither, one or both shared lanes may leave the thru
 * group. GetVolumeDistribution reuses the per-side estimate to split lefts and rights into shared
 * and exclusive parts.
 */
using System;

namespace HCM2010SignalSupport_ReadLanesAndVolumes
{
	public class HCM2010_AdjustLanesAndVolumeCase4 : THCM2010_AdjustLanesAndVolume
	{
		//----------------------------------
		// LRR_config
		//__________________________________

		public HCM2010_AdjustLanesAndVolumeCase4()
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
			double result; // step 1 left sharing test
			double tmpResult2; //right sharing test
			double tmpVolLeftInSharedLaneOrig; // left pos shared volume
			double tmpVolThruInSharedLaneOrig;// common thru volume, or left neg share
			double tmpVolRightInSharedLaneOrig; // right neg volume

			//Initialize Volumes and lanes.
			InitializeVolumesAndLanes(ref tmpVolLeftOrig, ref tmpVolThruOrig, ref tmpVolRightOrig, ref tmpLanesLeftOrig, ref tmpLanesThruOrig, ref tmpLanesRightOrig, currentApproachIndex);

			// Logs the unadjusted inputs, tagged with case number 4.
			HCM2010SignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, tmpVolLeftOrig, tmpVolThruOrig, tmpVolRightOrig, tmpLanesLeftOrig, tmpLanesThruOrig, tmpLanesRightOrig, 4.0);

			result = 0.0;
			// The left turn estimate is vL/(1 + 2·nL), taken only when lefts per left lane exceed
			// thrus per thru lane. Example: vL 120 on 1 lane against vT 300 on 3 lanes passes,
			// since 120 > 100, and gives 120/3 = 40.
			if ((tmpVolLeftOrig / tmpLanesLeftOrig) > (tmpVolThruOrig / tmpLanesThruOrig))
			{
				result = tmpVolLeftOrig / (1.0 + 2.0 * tmpLanesLeftOrig);
			}

			tmpResult2 = 0.0;
			// The same estimate is made for rights against the thru per-lane volume.
			if ((tmpVolRightOrig / tmpLanesRightOrig) > (tmpVolThruOrig / tmpLanesThruOrig))
			{
				tmpResult2 = tmpVolRightOrig / (1.0 + 2.0 * tmpLanesRightOrig);
			}

			// This is the number of thru lanes besides the two shared ones; zero or below means
			// there are no middle lanes.
			double tmvLanesThruCalc = tmpLanesThruOrig - 2.0; // default case use average of right and left negs for defacto defacto thru lanes

			// With middle lanes, each shared lane carries thruShared/k in turns plus thrus.
			// Example: k 1, vT 300, turn estimates 40 and 10 give thruShared 350/3 ≈ 116.7, so
			// leftShared ≈ 76.7 and rightShared ≈ 106.7.
			if (tmvLanesThruCalc > 0.0)
			{
				//Consider the case where their is more than a left and a right lane in the T
				tmpVolThruInSharedLaneOrig = (tmpVolThruOrig + result + tmpResult2) * tmvLanesThruCalc / (2.0 + tmvLanesThruCalc * tmvLanesThruCalc);
				// The thru volume in each shared lane is that lane's total less its side's turn
				// estimate.
				tmpVolLeftInSharedLaneOrig = tmpVolThruInSharedLaneOrig / tmvLanesThruCalc - result;
				tmpVolRightInSharedLaneOrig = tmpVolThruInSharedLaneOrig / tmvLanesThruCalc - tmpResult2;

			}
			else
			{
				//In the case where the thru has 2 lanes, or one lane and two LTR rights and a LTR left
				tmpVolThruInSharedLaneOrig = 0.0;
				// Without middle lanes, thrus are split so both shared lanes carry equal totals
				// before clamping. Example: vT 200 with turn estimates 30 and 10 gives 90 thrus on
				// the left and 110 on the right, each lane totalling 120.
				tmpVolLeftInSharedLaneOrig = (tmpVolThruOrig + tmpResult2 - result) / 2.0;
				if (tmpVolLeftInSharedLaneOrig < 0.0)
				{
					tmpVolLeftInSharedLaneOrig = 0.0;
				}
				tmpVolRightInSharedLaneOrig = tmpVolThruOrig - tmpVolLeftInSharedLaneOrig;
				if (tmpVolRightInSharedLaneOrig < 0.0)
				{
					tmpVolRightInSharedLaneOrig = 0.0;
				}
				//cannot have 2 lefts and 1 right without having 3 thrus
			}

			//Consider a left or right being acting as a defacto Thru lane instead of a shared lane
			lanesLeft = (int)System.Math.Round(tmpLanesLeftOrig, MidpointRounding.AwayFromZero);
			lanesThru = (int)System.Math.Round(tmpLanesThruOrig, MidpointRounding.AwayFromZero);
			lanesRight = (int)System.Math.Round(tmpLanesRightOrig, MidpointRounding.AwayFromZero);
			// Only middle-lane thrus are counted here. In the two-lane branch thruShared is zero,
			// so volThru starts at zero and the shared-lane thrus are added below.
			volThru = (int)System.Math.Round(Convert.ToDouble(tmpVolThruInSharedLaneOrig * tmvLanesThruCalc), MidpointRounding.AwayFromZero);
			if (result * adjustmentFactor * preferenceFactor > tmpVolLeftInSharedLaneOrig)
			{
				// The left shared lane becomes a de facto left when its weighted turn estimate
				// exceeds its thru share. It moves from the thru group to the left group, and its
				// thrus join the left volume through equivalentThruInLeftLane.
				lanesLeft = lanesLeft + 1;
				lanesThru = lanesThru - 1;
				volLeft = (int)System.Math.Round(tmpVolLeftOrig + tmpVolLeftInSharedLaneOrig * equivalentThruInLeftLane, MidpointRounding.AwayFromZero);
			}
			else
			{
				// Otherwise the lane stays thru. Its turn estimate leaves the left volume and,
				// scaled by equivalentLeftInThruLane, joins volThru along with the lane's thrus.
				volLeft = (int)System.Math.Round(Convert.ToDouble(tmpVolLeftOrig - result), MidpointRounding.AwayFromZero);
				volThru = (int)System.Math.Round(Convert.ToDouble(volThru + tmpVolLeftInSharedLaneOrig + result * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
			}

			if (tmpResult2 * adjustmentFactor * preferenceFactor > tmpVolRightInSharedLaneOrig)
			{
				// The right side is tested separately, so when both sides convert, lanesThru drops
				// by two.
				lanesThru = lanesThru - 1;
				lanesRight = lanesRight + 1;
				volRight = (int)System.Math.Round(tmpVolRightOrig + tmpVolRightInSharedLaneOrig * equivalentThruInRightLane, MidpointRounding.AwayFromZero);
			}
			else
			{
				// Otherwise the right shared lane stays thru. Its turn estimate leaves the right
				// volume and, weighted by equivalentRightInThruLane, joins volThru along with the
				// lane's thrus.
				volRight = (int)System.Math.Round(Convert.ToDouble(tmpVolRightOrig - tmpResult2), MidpointRounding.AwayFromZero);
				volThru = (int)System.Math.Round(Convert.ToDouble(volThru + tmpVolRightInSharedLaneOrig + tmpResult2 * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
			}
			//Generating currentMessage
			currentMessage = currentMessage + "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
			// Each line reports the final integer volume and lane count of one movement.
			currentMessage = currentMessage + "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
			currentMessage = currentMessage + "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
		}


		/// <summary>
		/// Repeats execute's per-side turn estimate, without the thru balancing or the de facto
		/// tests, and reports the rest of each side's volume as exclusive.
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

			leftsInSharedLane = 0;
			if ((tmpVolLeftOrig / tmpLanesLeftOrig) > (tmpVolThruOrig / tmpLanesThruOrig))
			{
				// Adding 0.5 before rounding pushes the estimate up: 40 becomes 41, and 40.3 also
				// becomes 41.
				leftsInSharedLane = (int)System.Math.Round(0.5 + (tmpVolLeftOrig / (1.0 + 2.0 * tmpLanesLeftOrig)), MidpointRounding.AwayFromZero);
			}

			leftsInExclusiveLanes = (int)System.Math.Round(tmpVolLeftOrig - leftsInSharedLane, MidpointRounding.AwayFromZero);

			rightsInSharedLane = 0;
			// Rights get the same test and upward rounding as lefts.
			if ((tmpVolRightOrig / tmpLanesRightOrig) > (tmpVolThruOrig / tmpLanesThruOrig))
			{
				rightsInSharedLane = (int)System.Math.Round(0.5 + (tmpVolRightOrig / (1.0 + 2.0 * tmpLanesRightOrig)), MidpointRounding.AwayFromZero);
			}

			rightsInExclusiveLanes = (int)System.Math.Round(tmpVolRightOrig - rightsInSharedLane, MidpointRounding.AwayFromZero);
		}

	}
}
