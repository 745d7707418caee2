/*
 * Handles an approach with a shared lane on each side of the through group. It estimates turning
 * and through volume in each shared lane and decides separately whether each acts as a turn lane
 * or stays a through lane. execute loads the approach data via the inherited
 * InitializeVolumesAndLanes and splits the thrus between the two shared lanes and any further
 * through lanes. It then adjusts lane counts and volumes one side at a time. exThruLaneCount
 * counts both shared lanes, since one is taken from it for each side that turns de facto.
 * GetVolumeDistribution repeats only the turning estimate, with its own rounding.
 */
using System;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6th_AdjustLanesAndVolumeCase4 : THCM6th_AdjustLanesAndVolume
    {
        public HCM6th_AdjustLanesAndVolumeCase4()
        {
        }
        public override void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
        {
            double lefts = 0;
            double thrus = 0;
            double rights = 0;
            double exLeftLaneCount = 0;
            double exThruLaneCount = 0;
            double exRightLaneCount = 0;
            double leftsInShared = 0;
            double rightsInShared = 0;
            double totalVol = 0;
            double thrusInLeftShared = 0;
            double thrusInRightShared = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, currentApproachIndex);
            HCM6thSignalSupport_ReadLanesAndVolumes.HCM6thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, lefts, thrus, rights, exLeftLaneCount, exThruLaneCount, exRightLaneCount, 4);

            leftsInShared = 0;
            // A turn is put in its shared lane only if its per-lane flow exceeds the through flow
            // per lane, with a share of lefts / (1 + 2·exLeftLaneCount). Example: lefts 300 on 1
            // lane against thrus 400 on 3 lanes (300 > 133.3) gives 100.
            if (lefts / exLeftLaneCount > thrus / exThruLaneCount)
            {
                leftsInShared = lefts / (1 + 2 * exLeftLaneCount);
            }

            rightsInShared = 0;
            // Same rule for rights; e.g. rights 100 on 1 lane do not exceed 133.3 thrus per lane,
            // so the right share stays 0.
            if (rights / exRightLaneCount > thrus / exThruLaneCount)
            {
                rightsInShared = rights / (1 + 2 * exRightLaneCount);
            }
            double subLaneCounts = 0;
            // Counts the through lanes other than the two shared ones; the result is zero or
            // negative when exThruLaneCount is 2 or less.
            subLaneCounts = exThruLaneCount - 2;

            if (subLaneCounts > 0)
            {
                // With one extra lane, each of the three lanes gets a third of thrus plus both
                // shared turn volumes. Continuing the example, (400 + 100 + 0)/3 ≈ 166.7, so the
                // left shared lane takes 66.7 thrus, the right one 166.7, and volThru starts at
                // 167.
                totalVol = (thrus + leftsInShared + rightsInShared) * subLaneCounts / (2 + subLaneCounts * subLaneCounts);
                thrusInLeftShared = totalVol / subLaneCounts - leftsInShared;
                thrusInRightShared = totalVol / subLaneCounts - rightsInShared;
            } else
            {
                totalVol = 0;
                // With no extra lane, the thrus are split so both shared lanes carry the same
                // total of (thrus + leftsInShared + rightsInShared)/2 before the zero floors. For
                // example, thrus 400 with 100 shared lefts and 0 shared rights gives 150 thrus on
                // the left and 250 on the right.
                thrusInLeftShared = (thrus + rightsInShared - leftsInShared) / 2;
                if (thrusInLeftShared < 0)
                {
                    thrusInLeftShared = 0;
                }
                thrusInRightShared = thrus - thrusInLeftShared;
                if (thrusInRightShared < 0)
                {
                    thrusInRightShared = 0;
                }
            }


            lanesLeft = (int)Math.Round(exLeftLaneCount, MidpointRounding.AwayFromZero);
            lanesThru = (int)Math.Round(exThruLaneCount, MidpointRounding.AwayFromZero);
            lanesRight = (int)Math.Round(exRightLaneCount, MidpointRounding.AwayFromZero);
            // volThru starts as the volume of the extra through lanes only, 0 when there are none.
            // Each side below adds its shared-lane thrus if that lane stays a through lane.
            volThru = (int)Math.Round(Convert.ToDouble(totalVol * subLaneCounts), MidpointRounding.AwayFromZero);

            // A de facto left moves its shared lane from the through group to the left group and
            // carries that lane's thrus in volLeft as left equivalents, with lefts kept whole. In
            // the example, 100 shared lefts beat 66.7 thrus at a factor product of 1.
            if (leftsInShared * adjustmentFactor * preferenceFactor > thrusInLeftShared)
            {
                lanesLeft = lanesLeft + 1;
                lanesThru = lanesThru - 1;
                volLeft = (int)Math.Round(lefts + thrusInLeftShared * equivalentThruInLeftLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Otherwise only the exclusive-lane lefts stay in volLeft, and the shared lane's
                // thrus and converted lefts are added to volThru.
                volLeft = (int)Math.Round(Convert.ToDouble(lefts - leftsInShared), MidpointRounding.AwayFromZero);               
                volThru = (int)Math.Round(Convert.ToDouble(volThru + thrusInLeftShared + leftsInShared * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
            }

            // The right side is decided independently by the same rule, so both shared lanes can
            // leave the through group, dropping lanesThru by two.
            if (rightsInShared * adjustmentFactor * preferenceFactor > thrusInRightShared)
            {
                lanesThru = lanesThru - 1;
                lanesRight = lanesRight + 1;
                volRight = (int)Math.Round(rights + thrusInRightShared * equivalentThruInRightLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                // In the example, 0 shared rights do not beat 166.7 thrus, so volRight is 100 and
                // volThru becomes 167 + 166.7 ≈ 334.
                volRight = (int)Math.Round(Convert.ToDouble(rights - rightsInShared), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(volThru + thrusInRightShared + rightsInShared * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
            }



            currentMessage += "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        //calculate volume distribution
        public override void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            double lefts = 0;
            double thrus = 0;
            double rights = 0;
            double exLeftLaneCount = 0;
            double exThruLaneCount = 0;
            double exRightLaneCount = 0;
         
            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, i);

            leftsInSharedLane = 0;
            if (lefts / exLeftLaneCount > thrus / exThruLaneCount)
            {
                // Same test and formula as execute, but adding 0.5 before rounding away from zero
                // gives floor(x) + 1, so a share of 100 becomes 101. The exclusive parts below
                // subtract these rounded counts.
                leftsInSharedLane = (int)Math.Round(0.5 + lefts / (1 + 2 * exLeftLaneCount), MidpointRounding.AwayFromZero);
            }

            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(lefts - leftsInSharedLane), MidpointRounding.AwayFromZero);
            rightsInSharedLane = 0;
            if (rights / exRightLaneCount > thrus / exThruLaneCount)
            {
                rightsInSharedLane = (int)Math.Round(0.5 + rights / (1 + 2 * exRightLaneCount), MidpointRounding.AwayFromZero);
            }
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(rights - rightsInSharedLane), MidpointRounding.AwayFromZero);            
        }
    }
}
