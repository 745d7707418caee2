/*
 * Re-splits one signal approach's left, through and right volumes and lanes when a shared lane
 * must be counted either as a left lane or as a right lane. In both outcomes the through movement
 * ends with zero lanes and zero volume. execute starts its six locals at zero and passes them by
 * ref to InitializeVolumesAndLanes, then logs them. It then measures how much left and through
 * volume exceeds an even per-lane share, and the larger weighted excess picks the side. Rounded
 * integers go back through the ref parameters, and the result is appended to currentMessage.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_AdjustLanesAndVolumeCase7 : HCM7th_AdjustLanesAndVolume
    {
        public HCM7th_AdjustLanesAndVolumeCase7()
        { }

        public override void execute(HCM7th_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight,ref string currentMessage)
        {
            double volL = 0;
            double lanL = 0;
            double volT = 0;
            double lanT = 0;
            double volR = 0;
            double lanR = 0;
            double leftVolToConvert;
            double rightVolToConvert;

            InitializeVolumesAndLanes(nodeData, ref volL, ref lanL, ref volT, ref lanT, ref volR, ref lanR, currentApproachIndex);

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, volL, lanL, volT, lanT, volR, lanR, 7);

            // The even share spreads volL + volT over lanT + lanR lanes, and the left excess is
            // what volL carries beyond lanT - 1 such lanes. With volL 300, volT 200, lanT 2 and
            // lanR 1, the share is about 166.67 and the excess about 133.33.
            leftVolToConvert = volL - (volL + volT) / (lanT + lanR) * (lanT - 1);
            if (leftVolToConvert < 0)
            {
                leftVolToConvert = 0;
            }
            // This is the through excess beyond lanR shares; the same example gives 200 - 166.67 =
            // 33.33. Negative excesses are clamped to zero so they cannot shrink the volume on the
            // other side.
            rightVolToConvert = volT - (volL + volT) / (lanT + lanR) * lanR;
            if (rightVolToConvert < 0)
            {
                rightVolToConvert = 0;
            }

            // Only the through excess is weighted by adjustmentFactor and preferenceFactor. If
            // their product is 1, the example compares 33.33 with 133.33 and takes the
            // defacto-left branch: 2 left lanes, 1 right lane, left volume 300 plus 33.33 scaled
            // by equivalentRightInLeftLane, and right volume 167.
            if (rightVolToConvert * adjustmentFactor * preferenceFactor > leftVolToConvert)
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                lanesLeft = (int)Math.Round(Convert.ToDouble(lanT - 1), MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(lanR + 1), MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(volL - leftVolToConvert), MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(volT + leftVolToConvert * equivalentLeftInRightLane, MidpointRounding.AwayFromZero);
            }
            else
            {
                currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
                lanesLeft = (int)Math.Round(lanT, MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(lanR, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(volL + rightVolToConvert * equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(volT - rightVolToConvert), MidpointRounding.AwayFromZero);
            }

            currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }
    }
}
