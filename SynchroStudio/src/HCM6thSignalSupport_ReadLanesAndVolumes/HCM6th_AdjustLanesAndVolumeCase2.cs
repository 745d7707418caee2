/*
 * Handles an approach whose lefts are all counted in a shared lane, lanesLeft being 0 in both
 * outcomes, and decides whether that lane acts as a through lane or as a de facto right. execute
 * loads the approach data via the inherited InitializeVolumesAndLanes and estimates the rights in
 * the shared lane. It then writes lane counts and volumes to its ref outputs and appends a report.
 * GetVolumeDistribution repeats the estimate with different rounding and returns the
 * turning-volume split.
 */
using System;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6th_AdjustLanesAndVolumeCase2 : THCM6th_AdjustLanesAndVolume
    {
        //exclusive left turn pocket is not exist and the shared lane counts as a through
        public HCM6th_AdjustLanesAndVolumeCase2()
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
            double currentSharedLaneRightVol = 0;

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, currentApproachIndex);
            HCM6thSignalSupport_ReadLanesAndVolumes.HCM6thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, lefts, thrus, rights, exLeftLaneCount, exThruLaneCount, exRightLaneCount, 2);

            //Right = lr + RightShared; RightShared == exRightLaneCount; so gRight =  rights/exRightLaneCount - (lefts + thrus + Rights)/(exleftlanecount+exThruLaneCount+RightShared

            currentSharedLaneRightVol = rights / exRightLaneCount - (lefts + thrus + rights) / (exLeftLaneCount + exThruLaneCount + exRightLaneCount);
            
            // Shared rights are the excess of right flow per right lane over the approach-wide
            // average per lane; e.g. rights 400 on 1 lane, with lefts 50 and thrus 150 on 0 left
            // and 1 through lane, give 400 − 600/2 = 100. A negative excess shifts no rights.
            if (currentSharedLaneRightVol < 0)
            {
                currentSharedLaneRightVol = 0;
            }
           
            // The threshold is lefts plus thrus, since both use the shared lane here.
            if (currentSharedLaneRightVol * adjustmentFactor * preferenceFactor > lefts + thrus)
            //shared lane is act as a defacto right .
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                lanesLeft = 0;
                // The through group gets the HCM6th_DUMMY_LANE count with zero volume, while all
                // lefts and thrus are converted into right-lane equivalents and added to every
                // right.
                lanesThru = HCM6thSignalSupport_ReadLanesAndVolumesUnit.HCM6th_DUMMY_LANE;
                lanesRight = (int)Math.Round(Convert.ToDouble(exRightLaneCount + 1), MidpointRounding.AwayFromZero);
                volLeft = 0;
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(lefts * equivalentLeftInRightLane + thrus * equivalentThruInRightLane + rights), MidpointRounding.AwayFromZero);
            }
            else
            {
                //shared lane is act as a thru
                currentMessage += "Shared lane is acting as a thru." + Environment.NewLine;
                lanesLeft = 0;
                // The shared lane alone forms the through group. Lefts stay in volLeft with zero
                // left lanes, and only the shifted rights are converted by
                // equivalentRightInThruLane.
                lanesThru = 1;
                lanesRight = (int)Math.Round(exRightLaneCount, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(lefts, MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(thrus + currentSharedLaneRightVol * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(rights - currentSharedLaneRightVol), MidpointRounding.AwayFromZero);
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

            //Right = lr + RightShared; RightShared == exRightLaneCount; so gRight =  rights/exRightLaneCount - (lefts + thrus + Rights)/(exleftlanecount+exThruLaneCount+RightShared
            leftsInSharedLane = (int)Math.Round(lefts, MidpointRounding.AwayFromZero);
            // Every left is counted in the shared lane just above, so none are exclusive.
            leftsInExclusiveLanes = 0;
            // Adding 0.5 before rounding away from zero gives floor(x) + 1 for any raw x of −0.5
            // or more. For example, 33.3 becomes 34 and 0 becomes 1, so this count can be one
            // above a plain rounding of the same excess; negatives are clamped next.
            rightsInSharedLane = (int)Math.Round(0.5 + (rights / exRightLaneCount - (lefts + thrus + rights) / (exLeftLaneCount + exThruLaneCount + exRightLaneCount)), MidpointRounding.AwayFromZero);
            if (rightsInSharedLane < 0)
            {
                rightsInSharedLane = 0;
            }
            // Exclusive rights are what remains after subtracting the rounded shared count.
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(rights - rightsInSharedLane), MidpointRounding.AwayFromZero);
        }
    }
}
