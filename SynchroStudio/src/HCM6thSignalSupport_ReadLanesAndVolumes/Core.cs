/*
 * Estimates how much left and right traffic uses a shared lane on one approach, then decides
 * whether that lane behaves as a de facto left lane, a de facto right lane or a through lane.
 * execute and GetVolumeDistribution each load the approach's volumes and exclusive lane counts
 * through the inherited InitializeVolumesAndLanes. Each then calls
 * GetCurrentSharedLaneLeftsAndRightsInShared, which loads the same data again from the approach
 * index alone. execute writes lane counts and rounded volumes back through its ref parameters and
 * appends a report to currentMessage. GetVolumeDistribution returns only the shared/exclusive
 * split of the turning volumes.
 */
using System;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6th_AdjustLanesAndVolumeCase1 : THCM6th_AdjustLanesAndVolume
    {
        //adjust lanes
        public HCM6th_AdjustLanesAndVolumeCase1()
        {
        }

        /// <summary>
        /// Every branch assigns all six ref outputs, so their incoming values are ignored. The
        /// report gets the original inputs tagged with case number 1, then the branch label, then
        /// the final values.
        /// </summary>
        public override void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
        {
            double lefts = 0;
            double thrus = 0;
            double rights = 0;
            double exLeftLaneCount = 0;
            double exThruLaneCount = 0;
            double exRightLaneCount = 0;
            double currentSharedLaneLeftVol = 0;
            double currentSharedLaneRightVol = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, currentApproachIndex);
            // The helper reloads the approach data from the index alone, so it must be given the
            // same index as the load above for the two to agree.
            GetCurrentSharedLaneLeftsAndRightsInShared(currentApproachIndex, ref currentSharedLaneLeftVol, ref currentSharedLaneRightVol);
            HCM6thSignalSupport_ReadLanesAndVolumes.HCM6thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, lefts, thrus, rights, exLeftLaneCount, exThruLaneCount, exRightLaneCount, 1);

            // Shared lefts, scaled by adjustmentFactor times preferenceFactor, are compared with
            // the whole through volume. Example: with a factor product of 1.2, 100 shared lefts
            // count as 120, which beats 110 thrus and enters this branch.
            if (currentSharedLaneLeftVol * adjustmentFactor * preferenceFactor > thrus)//left shared
            {

                // Inside the left-dominated branch, the shared rights win only if their scaled
                // value also exceeds the unscaled shared lefts; a tie goes to the de facto left.
                if (currentSharedLaneRightVol * adjustmentFactor * preferenceFactor > currentSharedLaneLeftVol)
                {
                    currentMessage += "Shared lane is acting as a defacto Right" + Environment.NewLine;
                    lanesLeft = (int)Math.Round(exLeftLaneCount, MidpointRounding.AwayFromZero);
                    // The shared lane leaves the through group for the right group, so the through
                    // group is emptied to zero lanes and zero volume.
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(Convert.ToDouble(exRightLaneCount + 1), MidpointRounding.AwayFromZero);
                    volLeft = (int)Math.Round(Convert.ToDouble(lefts - currentSharedLaneLeftVol), MidpointRounding.AwayFromZero);
                    volThru = 0;
                    // volRight takes every through vehicle, converted by
                    // equivalentThruInRightLane, plus the shared lefts converted by
                    // equivalentLeftInRightLane, plus all rights; volLeft keeps only the lefts
                    // outside the shared lane.
                    volRight = (int)Math.Round(Convert.ToDouble(currentSharedLaneLeftVol * equivalentLeftInRightLane + thrus * equivalentThruInRightLane + rights), MidpointRounding.AwayFromZero);
                }
                else
                {
                    currentMessage += "Shared lane is acting as a defacto left" + Environment.NewLine;
                    // Mirror of the de facto right case: the left group gains the shared lane and
                    // takes all lefts plus converted thrus and converted shared rights, while
                    // volRight keeps only the rights outside the shared lane.
                    lanesLeft = (int)Math.Round(Convert.ToDouble(exLeftLaneCount + 1), MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(exRightLaneCount, MidpointRounding.AwayFromZero);
                    volLeft = (int)Math.Round(lefts + thrus * equivalentThruInLeftLane + currentSharedLaneRightVol * equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(rights - currentSharedLaneRightVol), MidpointRounding.AwayFromZero);
                }
            }
            else if (currentSharedLaneRightVol * adjustmentFactor * preferenceFactor > thrus)
            {
                currentMessage += "Shared lane is acting as a defacto Right" + Environment.NewLine;
                lanesLeft = (int)Math.Round(exLeftLaneCount, MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(exRightLaneCount + 1), MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(lefts - currentSharedLaneLeftVol), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(currentSharedLaneLeftVol * equivalentLeftInRightLane + thrus * equivalentThruInRightLane + rights), MidpointRounding.AwayFromZero);
            }
            else
            //shared lane is acting as a thru
            {
                // Lane counts stay at the exclusive counts, and the shared turning volumes move
                // into the through volume as through-equivalents. Example: lefts 300 with 40
                // shared, thrus 500, rights 80 with 20 shared, and both equivalents 1.0 give
                // volLeft 260, volThru 560 and volRight 60.
                currentMessage += "Shared lane is acting as a Thru" + Environment.NewLine;
                lanesLeft = (int)Math.Round(exLeftLaneCount, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(exThruLaneCount, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(exRightLaneCount, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(lefts - currentSharedLaneLeftVol), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(currentSharedLaneLeftVol * equivalentLeftInThruLane + thrus + currentSharedLaneRightVol * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(rights - currentSharedLaneRightVol), MidpointRounding.AwayFromZero);
            }

            // The phase number reported is twice the approach index, so approach index 3 is
            // reported as phase 6.
            currentMessage += "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        //calculate volume distribution
        public override void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            // Reuses execute's shared-lane estimate without the lane decision. Each part is
            // rounded away from zero on its own, so lefts 300 with 40.5 shared gives 41 shared and
            // 260 exclusive.
            double lefts = 0;
            double thrus = 0;
            double rights = 0;
            double exLeftLaneCount = 0;
            double exThruLaneCount = 0;
            double exRightLaneCount = 0;
            double currentSharedLaneLeftVol = 0;
            double currentSharedLaneRightVol = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, i);
            GetCurrentSharedLaneLeftsAndRightsInShared(i, ref currentSharedLaneLeftVol, ref currentSharedLaneRightVol);

            leftsInSharedLane = (int)Math.Round(currentSharedLaneLeftVol, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(lefts - currentSharedLaneLeftVol), MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(Convert.ToDouble(currentSharedLaneRightVol), MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(rights - currentSharedLaneRightVol), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Estimates left and right volume in the shared lane by comparing average flow per
        /// exclusive lane of each movement. Both outputs start at zero and keep that value unless a
        /// branch sets them.
        /// </summary>
        private void GetCurrentSharedLaneLeftsAndRightsInShared(int currentApproachIndex, ref double leftsInShared, ref double rightsInShared)
        {
            double lefts = 0;
            double thrus = 0;
            double rights = 0;
            double exLeftLaneCount = 0;
            double exThruLaneCount = 0;
            double exRightLaneCount = 0;
            double sharedTurnVol = 0;
            double sharedExtraVol = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, currentApproachIndex);

            leftsInShared = 0;
            rightsInShared = 0;

            // Without at least one lane of each kind no balancing is done, and this guard also
            // keeps every division below away from a zero lane count.
            if (exLeftLaneCount < 1 || exThruLaneCount < 1 || exRightLaneCount < 1)
            {
                return;
            }

            // When lefts per left lane are below thrus per through lane, no lefts are put in the
            // shared lane. Rights are put there only if their per-lane flow is at least the
            // through flow.
            if (lefts / exLeftLaneCount < thrus / exThruLaneCount)
            {
                //left in shared lane

                if (rights / exRightLaneCount >= thrus / exThruLaneCount)
                {
                    // Rights enter the shared lane until right and through lanes carry equal
                    // average flow: the pooled average minus the through average. Example: rights
                    // 300 on 1 lane and thrus 400 on 2 lanes give 700/3 − 200 ≈ 33.3.
                    rightsInShared = (rights + thrus) / (exRightLaneCount + exThruLaneCount) - thrus / exThruLaneCount;
                    if (rightsInShared < 0)
                    {
                        rightsInShared = 0;
                        return;
                    }
                }
            }
            else
            {
                //left in exclusive lane

                if (rights / exRightLaneCount < thrus / exThruLaneCount)
                {
                    // Mirror for lefts when rights per lane fall below the through flow. Example:
                    // lefts 400 on 1 lane and thrus 400 on 2 lanes give 800/3 − 200 ≈ 66.7.
                    leftsInShared = (lefts + thrus) / (exLeftLaneCount + exThruLaneCount) - thrus / exThruLaneCount;
                    if (leftsInShared < 0)
                    {
                        leftsInShared = 0;
                        return;
                    }
                }
                else
                {
                    //right in shared lane

                    if (lefts / exLeftLaneCount < rights / exRightLaneCount)
                    {
                        // Example: lefts 200 on 1 lane, rights 400 on 1 lane and thrus 100 give
                        // sharedTurnVol = (200 − 100)/3 ≈ 33.3 and sharedExtraVol = (400 − 100 −
                        // 33.3)/2 − 33.3 = 100, so 33.3 lefts and 133.3 rights go in the shared
                        // lane.
                        sharedTurnVol = ((lefts - thrus * exLeftLaneCount) / (2 * exLeftLaneCount + 1));
                        sharedExtraVol = (rights - thrus * exLeftLaneCount - exRightLaneCount * sharedTurnVol) / (1 + exRightLaneCount) - sharedTurnVol;
                        leftsInShared = sharedTurnVol;
                        rightsInShared = sharedTurnVol + sharedExtraVol;
                    }
                    else
                    {
                        // Same formulas with left and right swapped; equal per-lane ratios also
                        // land here.
                        sharedTurnVol = ((rights - thrus * exRightLaneCount) / (2 * exRightLaneCount + 1));
                        sharedExtraVol = (lefts - thrus * exRightLaneCount - exLeftLaneCount * sharedTurnVol) / (1 + exLeftLaneCount) - sharedTurnVol;
                        leftsInShared = sharedTurnVol + sharedExtraVol;
                        rightsInShared = sharedTurnVol;
                    }
                }
            }
        }
    }
}
