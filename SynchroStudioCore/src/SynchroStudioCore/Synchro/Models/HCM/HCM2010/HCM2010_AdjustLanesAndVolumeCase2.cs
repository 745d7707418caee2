/*
 * Judges the right turns against a shared lane. movCoeff estimates the rights in that lane as
 * right volume per right lane minus the approach's average volume per lane, floored at zero.
 * execute then treats the lane either as a right lane, folding left and thru volume into the right
 * group, or as a thru lane that takes in the estimated rights. GetVolumeDistribution reports all
 * lefts as shared and splits the rights using the same estimate.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_AdjustLanesAndVolumeCase2 : HCM2010_AdjustLanesAndVolume
    {
        public HCM2010_AdjustLanesAndVolumeCase2() : base()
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
            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, fadVolLeft, fadVolThru, fadVolRight, fadLanesLeft, fadLanesThru, fadLanesRight, 2);
            // Worked case: left 50, thru 150 and right 400 with lanes 0, 1 and 1 give an average
            // of 600 / 2 = 300, so movCoeff = 400 - 300 = 100. Right lanes must be nonzero for a
            // finite result.
            movCoeff = fadVolRight / fadLanesRight - (fadVolLeft + fadVolThru + fadVolRight) / (fadLanesLeft + fadLanesThru + fadLanesRight);
            if (movCoeff < 0)
            {
                movCoeff = 0.0;
            }

            // In that example 100 * 0.603 = 60.3 does not exceed 200, so the thru branch gives
            // thru 150 + 100 * 1.5 = 300 and right 400 - 100 = 300.
            if (movCoeff * adjustmentFactor * preferenceFactor > fadVolLeft + fadVolThru)
            {
                currentMessage = currentMessage + "Shared lane is acting as a defacto Right." + Environment.NewLine;
                lanesLeft = 0;
                // Thru gets the HCM_DUMMY_LANE constant rather than zero, with zero thru volume;
                // every left and thru vehicle is converted into the right group, which gains one
                // lane.
                lanesThru = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
                lanesRight = (int)Math.Round(Convert.ToDouble(fadLanesRight + 1.0), System.MidpointRounding.AwayFromZero);
                volLeft = 0;
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(fadVolLeft * equivalentLeftInRightLane + fadVolThru * equivalentThruInRightLane + fadVolRight), System.MidpointRounding.AwayFromZero);
            }
            else
            {
                currentMessage = currentMessage + "Shared lane is acting as a thru." + Environment.NewLine;
                lanesLeft = 0;
                // The shared lane is reported as one thru lane, and the lefts keep their volume
                // but are reported with zero lanes.
                lanesThru = 1;
                lanesRight = (int)Math.Round(fadLanesRight, System.MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(fadVolLeft, System.MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(fadVolThru + movCoeff * equivalentRightInThruLane, System.MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(fadVolRight - movCoeff), System.MidpointRounding.AwayFromZero);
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
            Double movCoeff;
            InitializeVolumesAndLanes(nodeData, ref fadVolLeft, ref fadVolThru, ref fadVolRight, ref fadLanesLeft, ref fadLanesThru, ref fadLanesRight, i);
            leftsInSharedLane = (int)Math.Round(fadVolLeft, System.MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = 0;
            movCoeff = fadVolRight / fadLanesRight - (fadVolLeft + fadVolThru + fadVolRight) / (fadLanesLeft + fadLanesThru + fadLanesRight);
           
            // Adds 0.5 before rounding away from zero, so movCoeff 100 gives 101. A value of -1
            // gives -1, which the clamp below raises to 0.
            rightsInSharedLane = (int)Math.Round(0.5 + movCoeff, System.MidpointRounding.AwayFromZero);
            if (rightsInSharedLane < 0)
            {
                rightsInSharedLane = 0;
            }
            // Exclusive rights are the total minus the rounded shared count, and they go negative
            // when that count exceeds the total.
            rightsInExclusiveLanes = (int)Math.Round(fadVolRight - rightsInSharedLane, System.MidpointRounding.AwayFromZero);
        }
    }
}
