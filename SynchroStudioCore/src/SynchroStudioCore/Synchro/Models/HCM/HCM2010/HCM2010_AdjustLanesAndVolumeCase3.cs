/*
 * Mirror of the right-turn case for left turns. movCoeff estimates the lefts in a shared lane as
 * left volume per left lane minus the approach's average volume per lane, floored at zero. execute
 * treats that lane either as an extra left lane absorbing all thru and right volume, or as a
 * single thru lane that takes the estimated lefts. GetVolumeDistribution reports all rights as
 * shared and splits the lefts with the same estimate.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_AdjustLanesAndVolumeCase3 : HCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase3() : base()
        {
        }

        public override void execute(HCM2010_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref String currentMessage)
        {
            Double fadVolLeft = 0;
            Double fadVolThru = 0;
            Double fadVolRight = 0;
            Double fadLanesLeft = 0;
            Double fadLanesThru = 0;
            Double fadLanesRight = 0;
            Double movCoeff;
            InitializeVolumesAndLanes(nodeData, ref fadVolLeft, ref fadVolThru, ref fadVolRight, ref fadLanesLeft, ref fadLanesThru, ref fadLanesRight, currentApproachIndex);

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, fadVolLeft, fadVolThru, fadVolRight, fadLanesLeft, fadLanesThru, fadLanesRight, 3);

            // Worked case: left 400, thru 150 and right 50 with lanes 1, 1 and 0 give an average
            // of 600 / 2 = 300, so movCoeff = 400 - 300 = 100. Left lanes must be nonzero for a
            // finite result.
            movCoeff = fadVolLeft / fadLanesLeft - (fadVolLeft + fadVolThru + fadVolRight) / (fadLanesLeft + fadLanesThru + fadLanesRight);
            if (movCoeff < 0)
            {
                movCoeff = 0;
            }

            // Here 100 * 0.603 = 60.3 does not exceed 150 + 50 = 200, so the thru branch gives
            // left 300 and thru 150 + 100 * 1.4 = 290.
            if (movCoeff * adjustmentFactor * preferenceFactor > fadVolThru + fadVolRight)
            {
                currentMessage = currentMessage + "Shared lane is acting as a defacto Left." + Environment.NewLine;
                lanesLeft = (int)Math.Round(Convert.ToDouble(fadLanesLeft + 1.0), System.MidpointRounding.AwayFromZero);
                // Thru takes the HCM_DUMMY_LANE constant with zero volume, while thru and right
                // volume, scaled by 0.714 and 0.933, join the left group, which gains one lane.
                lanesThru = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
                lanesRight = 0;
                volLeft = (int)Math.Round(fadVolLeft + fadVolThru * equivalentThruInLeftLane + fadVolRight * equivalentRightInLeftLane, System.MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = 0;
            }
            else
            {
                currentMessage = currentMessage + "Shared lane is acting as a thru." + Environment.NewLine;
                lanesLeft = (int)Math.Round(fadLanesLeft, System.MidpointRounding.AwayFromZero);
                // Right lanes are reported as zero while the right volume passes through
                // unchanged.
                lanesThru = 1;
                lanesRight = 0;
                volLeft = (int)Math.Round(Convert.ToDouble(fadVolLeft - movCoeff), System.MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(fadVolThru + movCoeff * equivalentLeftInThruLane, System.MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(fadVolRight, System.MidpointRounding.AwayFromZero);
            }

            currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        public override void GetVolumeDistribution(HCM2010_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            Double fadVolLeft = 0;
            Double fadVolThru = 0;
            Double fadVolRight = 0;
            Double fadLanesLeft = 0;
            Double fadLanesThru = 0;
            Double fadLanesRight = 0;
            InitializeVolumesAndLanes(nodeData, ref fadVolLeft, ref fadVolThru, ref fadVolRight, ref fadLanesLeft, ref fadLanesThru, ref fadLanesRight, i);
            // Recomputes the estimate inline, adds 0.5 and rounds away from zero, so 100 becomes
            // 101; negative results are clamped to 0 just after.
            leftsInSharedLane = (int)Math.Round(0.5 + (fadVolLeft / fadLanesLeft - (fadVolLeft + fadVolThru + fadVolRight) / (fadLanesLeft + fadLanesThru + fadLanesRight)), System.MidpointRounding.AwayFromZero);
            if (leftsInSharedLane < 0)
            {
                leftsInSharedLane = 0;
            }
            // Exclusive lefts are the total minus the rounded shared count, and they go negative
            // when that count exceeds the total.
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(fadVolLeft - leftsInSharedLane), System.MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(fadVolRight, System.MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = 0;
        }
    }
}
