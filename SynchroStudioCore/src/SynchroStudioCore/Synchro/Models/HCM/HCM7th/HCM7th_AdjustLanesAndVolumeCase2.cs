/*
 * Decides whether an approach's shared lane acts as an extra right lane or as a thru lane, and
 * rewrites its lane counts and volumes to match. Both execute and GetVolumeDistribution load data
 * through the inherited InitializeVolumesAndLanes. Each then measures how far the right volume per
 * right lane exceeds the average volume per lane. execute returns its results through the ref
 * parameters and appends a trace to currentMessage.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_AdjustLanesAndVolumeCase2 : HCM7th_AdjustLanesAndVolume
    {
        // Constructor Methods
        #region Constructor Methods
        public HCM7th_AdjustLanesAndVolumeCase2() : base()
        {}
        #endregion

        #region Overrides
        public override void execute(HCM7th_SignalNodeData nodeData, int currentApproachIndex,
            ref int volLeft, ref int lanesLeft,
            ref int volThru, ref int lanesThru,
            ref int volRight, ref int lanesRight,
            ref string currentMessage)
        {
            double leftVol = 0;
            double thruVol = 0;
            double rightVol = 0;
            double leftLane = 0;
            double thruLane = 0;
            double rightLane = 0;
            double sum = 0;

            // Write the values read in the lanes and volumes to the text file.
            InitializeVolumesAndLanes(nodeData, ref leftVol, ref thruVol, ref rightVol, ref leftLane, ref thruLane, ref rightLane, currentApproachIndex);
            WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, leftVol, thruVol, rightVol, leftLane, thruLane, rightLane, 2d);
            
            // E.g. left 50, thru 100 and right 300 on 0, 1 and 1 lanes gives 300/1 - 450/2 = 75
            // rights counted in the shared lane.
            sum = (rightVol / rightLane) - ((leftVol + thruVol + rightVol) / (leftLane + thruLane + rightLane));
            // A below-average right volume puts nothing in the shared lane.
            if (sum < 0)
            {
                sum = 0;
            }

            // With adjustment and preference factors whose product is 1, the example's 75 is not
            // above 50 + 100, so the thru branch runs; a product above 2 would pick the right
            // branch.
            if (((sum * adjustmentFactor) * preferenceFactor) > (leftVol + thruVol))
            {
                currentMessage = currentMessage + "Shared lane is acting as a defacto Right." + Environment.NewLine;
                lanesLeft = 0;
                // All movements are folded into the right group, with the shared lane counted as
                // one more right lane.
                lanesThru = HCM_DUMMY_LANE;
                lanesRight = (int)Math.Round(Convert.ToDouble(rightLane + 1), MidpointRounding.AwayFromZero);
                volLeft = 0;
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble((leftVol * equivalentLeftInRightLane) + (thruVol * equivalentThruInRightLane) + rightVol), MidpointRounding.AwayFromZero);
            }
            else
            {
                currentMessage = currentMessage + "Shared lane is acting as a thru." + Environment.NewLine;
                lanesLeft = 0;
                lanesThru = 1;
                lanesRight = (int)Math.Round(rightLane, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(leftVol, MidpointRounding.AwayFromZero);
                // The spilled rights move from the right volume to the thru volume, converted by
                // equivalentRightInThruLane; the example leaves 300 - 75 = 225 rights.
                volThru = (int)Math.Round(thruVol + (sum * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(rightVol - sum), MidpointRounding.AwayFromZero);
            }
            // The phase label is twice the approach index, so index 2 prints phase 4.
            currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        public override void GetVolumeDistribution(HCM7th_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            double leftVol = 0;
            double thruVol = 0;
            double rightVol = 0;
            double leftLane = 0;
            double thruLane = 0;
            double rightLane = 0;

            InitializeVolumesAndLanes(nodeData, ref leftVol, ref thruVol, ref rightVol, ref leftLane, ref thruLane, ref rightLane, i);
            
            // Unlike in execute, this excess is not clamped before rounding.
            double sum = (rightVol / rightLane) - ((leftVol + thruVol + rightVol) / (leftLane + thruLane + rightLane));
            leftsInSharedLane = (int)Math.Round(leftVol, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = 0;
            // Adding 0.5 and rounding away from zero pushes fractions up, so 75 becomes 76; a
            // negative excess such as -3 can still round below zero, hence the clamp.
            rightsInSharedLane = (int)Math.Round((0.5 + sum), MidpointRounding.AwayFromZero);
            if (rightsInSharedLane < 0)
                rightsInSharedLane = 0;
            // The remaining rights, 300 - 76 = 224 in the example, use exclusive lanes, while
            // every left is reported in the shared lane.
            rightsInExclusiveLanes = (int)Math.Round(rightVol - rightsInSharedLane, MidpointRounding.AwayFromZero);
        }

        #endregion
    }
}
