/*
 * Handles an approach where a shared lane may take some lefts beside the exclusive left lanes, and
 * decides whether that lane acts as a de facto left or as a through lane; lanesRight is 0 in both
 * outcomes. execute loads the approach data via the inherited InitializeVolumesAndLanes and
 * estimates the lefts in the shared lane. It then writes lane counts and volumes to its ref
 * outputs and appends a report. GetVolumeDistribution repeats the estimate with different
 * rounding.
 */
using System;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6th_AdjustLanesAndVolumeCase3 : THCM6th_AdjustLanesAndVolume
    {
        public HCM6th_AdjustLanesAndVolumeCase3()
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

            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, currentApproachIndex);
            HCM6thSignalSupport_ReadLanesAndVolumes.HCM6thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, lefts, thrus, rights, exLeftLaneCount, exThruLaneCount, exRightLaneCount, 3);

            //Left = lefts + LeftShared; LeftShared == exLeftLaneCount; so currentSharedLaneLeftVol =  lefts/exLeftLaneCount - (lefts + thrus + rights)/(exLeftLaneCount+exThruLaneCount+RightLaneCount)
          
            currentSharedLaneLeftVol = lefts / exLeftLaneCount - (lefts + thrus + rights) / (exLeftLaneCount + exThruLaneCount + exRightLaneCount);
            
            // Shared lefts are the excess of left flow per left lane over the approach-wide
            // average per lane, floored at zero; e.g. lefts 400 on 1 lane, thrus 150 on 1 lane and
            // rights 50 on 0 lanes give 400 − 600/2 = 100.
            if (currentSharedLaneLeftVol < 0)
            {
                currentSharedLaneLeftVol = 0;
            }

            //adjustmentFactor is used to avoid using oversaturation conditions
            //and the preferenceFactor incorporates user preferences 
            if (currentSharedLaneLeftVol * adjustmentFactor * preferenceFactor > thrus + rights)
            //shared lane is act as a defacto left 
            {
                // The threshold is thrus plus rights because both use the shared lane. When it is
                // exceeded, the left group absorbs all thrus and rights as left-lane equivalents,
                // and the through group becomes HCM6th_DUMMY_LANE with zero volume.
                currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
                lanesLeft = (int)Math.Round(Convert.ToDouble(exLeftLaneCount + 1), MidpointRounding.AwayFromZero);
                lanesThru = HCM6thSignalSupport_ReadLanesAndVolumesUnit.HCM6th_DUMMY_LANE;
                lanesRight = 0;
                volLeft = (int)Math.Round(lefts + thrus * equivalentThruInLeftLane + rights * equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = 0;
            }
            else
            {
                //shared lane is act as a thru
                currentMessage += "Shared lane is acting as a thru." + Environment.NewLine;
                lanesLeft = (int)Math.Round(exLeftLaneCount, MidpointRounding.AwayFromZero);
                // The shared lane alone is the through group. Rights remain in volRight with zero
                // right lanes, and only the shifted lefts are converted by
                // equivalentLeftInThruLane.
                lanesThru = 1;
                lanesRight = 0;
                volLeft = (int)Math.Round(Convert.ToDouble(lefts - currentSharedLaneLeftVol), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(thrus + currentSharedLaneLeftVol * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(rights), MidpointRounding.AwayFromZero);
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
          

            // The shared count below uses the same excess formula as execute but adds 0.5 before
            // rounding away from zero. That gives floor(x) + 1 for raw x of −0.5 or more, so 100.0
            // becomes 101.
            InitializeVolumesAndLanes(ref lefts, ref thrus, ref rights, ref exLeftLaneCount, ref exThruLaneCount, ref exRightLaneCount, i);

            //Left = lefts + LeftShared; LeftShared == exLeftLaneCount; so currentSharedLaneLeftVol =  lefts/exLeftLaneCount - (lefts + thrus + rights)/(exLeftLaneCount+exThruLaneCount+RightLaneCount)

            leftsInSharedLane = (int)Math.Round(0.5 + (lefts / exLeftLaneCount - (lefts + thrus + rights) / (exLeftLaneCount + exThruLaneCount + exRightLaneCount)), MidpointRounding.AwayFromZero);
            // A negative raw excess means no lefts are in the shared lane.
            if (leftsInSharedLane < 0)
            {
                leftsInSharedLane = 0;
            }

            // Subtracting the rounded shared count means that, for non-negative results, the two
            // left parts add up to the rounded lefts.
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(lefts - leftsInSharedLane), MidpointRounding.AwayFromZero);
            // All rights are counted as exclusive because no right volume is placed in the shared
            // lane here.
            rightsInSharedLane = 0;
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(rights), MidpointRounding.AwayFromZero);

        }
    }
}
