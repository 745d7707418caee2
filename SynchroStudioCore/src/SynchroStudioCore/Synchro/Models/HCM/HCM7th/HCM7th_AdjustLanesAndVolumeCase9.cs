/*
 * Decides whether the single left lane of an approach works as a defacto right or a defacto left.
 * Either way the through movement ends with zero lanes and zero volume. execute fills local
 * doubles through InitializeVolumesAndLanes, logs them, and computes how much volume the left lane
 * would have to absorb to reach an even per-lane share of volL + volT. If that amount, weighted by
 * preferenceFactor and adjustmentFactor, exceeds volL, the lane joins the right side. Otherwise it
 * stays a left lane that takes part of volT. Rounded results return through the ref parameters and
 * are echoed to currentMessage.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_AdjustLanesAndVolumeCase9 : HCM7th_AdjustLanesAndVolume
    {
        public HCM7th_AdjustLanesAndVolumeCase9()
        { }

        public override void execute(HCM7th_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight,ref string currentMessage)
        {
            double volL = 0;
            double lanL = 0;
            double volT = 0;
            double lanT = 0;
            double volR = 0;
            double lanR = 0;
            double rightVolumeToConvert;


            InitializeVolumesAndLanes(nodeData, ref volL, ref lanL, ref volT, ref lanT, ref volR, ref lanR, currentApproachIndex);

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, volL, lanL, volT, lanT, volR, lanR, 8);

            // With volL 60, volT 420, lanT 1 and lanR 2, the share is 160, so 100 would move into
            // the left lane; negative values clamp to zero.
            rightVolumeToConvert = (volL + volT) / (lanT + lanR) - volL;
            if (rightVolumeToConvert < 0)
            {
                rightVolumeToConvert = 0;
            }
            if (rightVolumeToConvert*preferenceFactor*adjustmentFactor > volL)
            {
                currentMessage += "Shared lane is acting as a defacto Right." + Environment.NewLine;
                // The left lane count becomes HCM_DUMMY_LANE, and the right lanes gain one lane.
                // All of volL, scaled by equivalentLeftInRightLane, is added to volT on the right
                // side.
                lanesLeft = HCM_SignalSupport_ReadLanesAndVolumesUnitBase.HCM_DUMMY_LANE;
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(lanR + 1), MidpointRounding.AwayFromZero);
                volLeft = 0;
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(volL * equivalentLeftInRightLane + volT), MidpointRounding.AwayFromZero);
            }
            else
            {
                currentMessage += "Shared lane is acting as a defacto Left." + Environment.NewLine;
                lanesLeft = 1;
                lanesThru = 0;
                lanesRight = (int)Math.Round(lanR, MidpointRounding.AwayFromZero);
                // In the example, the left volume is 60 plus 100 scaled by
                // equivalentRightInLeftLane, and the right volume is 420 - 100 = 320 in 2 lanes.
                volLeft = (int)Math.Round(volL + rightVolumeToConvert * equivalentRightInLeftLane, MidpointRounding.AwayFromZero);
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(volT - rightVolumeToConvert), MidpointRounding.AwayFromZero);
            }

            currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;

        }
    }
}
