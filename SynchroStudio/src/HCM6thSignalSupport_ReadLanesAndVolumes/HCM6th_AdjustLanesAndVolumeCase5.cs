/*
 * Handles an approach with a lane shared by lefts and through traffic, possibly also by rights,
 * and decides whether that lane acts as a de facto left or as a through lane.
 * GetCurrentSharedLaneLeftsThrusAndRights loads the approach data by index via the inherited
 * InitializeVolumesAndLanes and checks whether the through lane group also shares with its right
 * neighbor. From that it estimates the left, through and right volume in the shared lane. execute
 * uses those three values to set lane counts and volumes in its ref outputs and appends a report.
 * GetVolumeDistribution rounds the same estimate into shared and exclusive turning parts.
 */
using System;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6th_AdjustLanesAndVolumeCase5 : THCM6th_AdjustLanesAndVolume
    {

        public HCM6th_AdjustLanesAndVolumeCase5()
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
            double currentSharedLaneLeftVol = 0;
            double currentSharedLaneThruVol = 0;
            double currentSharedLaneRightVol = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, currentApproachIndex);
            HCM6thSignalSupport_ReadLanesAndVolumes.HCM6thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, lefts, thrus, rights, exLeftLaneCount, exThruLaneCount, exRightLaneCount, 5);

            GetCurrentSharedLaneLeftsThrusAndRights(currentApproachIndex, ref currentSharedLaneLeftVol, ref currentSharedLaneThruVol, ref currentSharedLaneRightVol);

            // The scaled shared lefts are compared only with the thrus and rights estimated to be
            // in the shared lane, not with the approach totals.
            if (currentSharedLaneLeftVol * adjustmentFactor * preferenceFactor > currentSharedLaneThruVol + currentSharedLaneRightVol)
            //left shared
            {
                //shared lane is act as defacto left
                currentMessage += "Shared lane is acting as a defacto Left" + Environment.NewLine;
                // The shared lane moves from the through group to the left group. The shared-lane
                // thrus and rights are converted into left equivalents and removed from volThru
                // and volRight, while all lefts stay in volLeft. Example: 33.3 shared lefts
                // against 216.7 shared thrus need a factor product above 6.5 to get here.
                lanesLeft = (int)Math.Round(Convert.ToDouble(exLeftLaneCount + 1), MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(Convert.ToDouble(exThruLaneCount - 1), MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(exRightLaneCount, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(lefts + currentSharedLaneThruVol * equivalentThruInLeftLane + currentSharedLaneRightVol * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(thrus - currentSharedLaneThruVol), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(rights - currentSharedLaneRightVol), MidpointRounding.AwayFromZero);
            }
            else
            //shared lane is act as a thru
            {
                currentMessage += "Shared lane is acting as a Thru" + Environment.NewLine;
                // Lanes stay at the exclusive counts. Only the shared lefts move into the through
                // volume, converted by equivalentLeftInThruLane, and every right stays in
                // volRight.
                lanesLeft = (int)Math.Round(exLeftLaneCount, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(exThruLaneCount, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(exRightLaneCount, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(lefts - currentSharedLaneLeftVol), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(thrus + currentSharedLaneLeftVol * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(rights), MidpointRounding.AwayFromZero);
            }
            // If only left lanes remain, e.g. after a single through lane with no right lanes
            // became a de facto left, the through group is given the HCM6th_DUMMY_LANE count.
            if (lanesLeft > 0 && lanesThru == 0 && lanesRight == 0)
            {
                lanesThru = HCM6thSignalSupport_ReadLanesAndVolumesUnit.HCM6th_DUMMY_LANE;
            }
            currentMessage += "Approach with phase " + GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        //calculate ShardLaneTurnVol
        public void GetCurrentSharedLaneLeftsThrusAndRights(int currentApproachIndex, ref double leftVolInSharedLane, ref double thruVolInSharedLane, ref double rightVolInSharedLane)
        {
            double lefts = 0;
            double thrus = 0;
            double rights = 0;
            double exLeftLaneCount = 0;
            double exThruLaneCount = 0;
            double exRightLaneCount = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, currentApproachIndex);

            // All three outputs start at zero and are floored at zero at the end, so every path
            // returns non-negative volumes.
            leftVolInSharedLane = 0;
            thruVolInSharedLane = 0;
            rightVolInSharedLane = 0;

            // The right-sharing test takes this approach's entries of HCM6th_localApproaches and
            // HCM6th_localThruLaneGroup, both indexed by the approach index.
            if (IsCurrentLaneGroupSharedWithRightNeighbor(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[currentApproachIndex],
                    HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[currentApproachIndex]))
            {
                // A single through lane shared on the right holds every through and right vehicle.
                // Lefts enter it by their excess per-lane flow over the approach-wide average;
                // e.g. lefts 400, thrus 200 and rights 100, one lane each, give 400 − 700/3 ≈
                // 166.7.
                if (exThruLaneCount == 1)
                {
                    rightVolInSharedLane = rights;
                    thruVolInSharedLane = thrus;
                    leftVolInSharedLane = lefts / exLeftLaneCount - (lefts + thrus + rights) / (exLeftLaneCount + exThruLaneCount + exRightLaneCount);
                    if (leftVolInSharedLane < 0)
                    {
                        leftVolInSharedLane = 0;
                    }
                }
                else
                {
                    // With several through lanes, no rights are placed in this shared lane, and
                    // through and right volume are pooled over the through lanes. Example: lefts
                    // 300 on 1 lane, with thrus 400 and rights 100 on 2 through lanes, give 300 −
                    // 800/3 ≈ 33.3 lefts and 250 − 33.3 ≈ 216.7 thrus.
                    rightVolInSharedLane = 0;
                    leftVolInSharedLane = lefts / exLeftLaneCount - (lefts + thrus + rights) / (exLeftLaneCount + exThruLaneCount);
                    thruVolInSharedLane = (thrus + rights) / exThruLaneCount - leftVolInSharedLane;
                }
            }
            else
            //no lane sharing on the right
            {
                // Without right sharing, rights are left out of the averages. Example: lefts 300
                // on 1 lane and thrus 500 on 2 lanes give 300 − 800/3 ≈ 33.3 lefts and 250 − 33.3
                // ≈ 216.7 thrus.
                rightVolInSharedLane = 0;
                leftVolInSharedLane = lefts / exLeftLaneCount - (lefts + thrus) / (exLeftLaneCount + exThruLaneCount);
                if (exThruLaneCount == 1)
                {
                    // A sole through lane is the shared lane, so it holds every through vehicle.
                    thruVolInSharedLane = thrus;
                }
                else
                {
                    thruVolInSharedLane = thrus / exThruLaneCount - leftVolInSharedLane;
                }
            }

            if (leftVolInSharedLane < 0)
            {
                leftVolInSharedLane = 0;
            }

            if (thruVolInSharedLane < 0)
            {
                thruVolInSharedLane = 0;
            }

            if (rightVolInSharedLane < 0)
            {
                rightVolInSharedLane = 0;
            }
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

            double sharedLanesLeftVol = 0;
            double sharedLanesThruVol = 0;
            double sharedLanesRightVol = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, i);
            GetCurrentSharedLaneLeftsThrusAndRights(i, ref sharedLanesLeftVol, ref sharedLanesThruVol, ref sharedLanesRightVol);

            // The shared parts are rounded from the same estimate execute uses, and the exclusive
            // parts subtract those rounded counts, so 33.3 shared lefts out of 300 give 33 shared
            // and 267 exclusive.
            leftsInSharedLane = (int)Math.Round(sharedLanesLeftVol, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(lefts - leftsInSharedLane), MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(sharedLanesRightVol, MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(rights - rightsInSharedLane), MidpointRounding.AwayFromZero);
        }
    }
}
