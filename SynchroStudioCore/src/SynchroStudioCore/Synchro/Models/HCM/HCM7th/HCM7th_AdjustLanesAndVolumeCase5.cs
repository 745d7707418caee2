/*
 * Decides whether the shared lane beside an approach's left turns acts as a defacto left lane or
 * as a thru lane, and rewrites lane counts and volumes to match.
 * GetCurrentSharedLaneLeftsThrusAndRights estimates how much left, thru and right volume sits in
 * that lane. Its formula changes when the inherited IsCurrentLaneGroupSharedWithRightNeighbor
 * reports the thru group shared with the rights as well. execute and GetVolumeDistribution each
 * load the approach through InitializeVolumesAndLanes and then call that estimate. execute fills
 * the ref outputs and appends a trace to currentMessage.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_AdjustLanesAndVolumeCase5 : HCM7th_AdjustLanesAndVolume
    {
        // Constructor Methods
        #region Constructor Methods
        public HCM7th_AdjustLanesAndVolumeCase5() : base()
        { }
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
            double leftVolInSharedLane = 0;
            double thruVolInSharedLane = 0;
            double rightVolInSharedLane = 0;

            // Write the values read in the lanes and volumes to the text file.
            InitializeVolumesAndLanes(nodeData, ref leftVol, ref thruVol, ref rightVol, ref leftLane, ref thruLane, ref rightLane, currentApproachIndex);
            WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, leftVol, thruVol, rightVol, leftLane, thruLane, rightLane, 5d);

            GetCurrentSharedLaneLeftsThrusAndRights(nodeData, currentApproachIndex, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);

            // The scaled left share is tested against the other traffic in the lane; e.g. 33.3
            // lefts against 216.7 thrus keeps the lane as thru when the factors multiply to 1.
            if (((leftVolInSharedLane * adjustmentFactor) * preferenceFactor) > (thruVolInSharedLane + rightVolInSharedLane))
            {
                // Shared Lane will be Left!
                currentMessage = currentMessage + "Shared lane is acting as a defacto Left" + Environment.NewLine;

                // Defacto left: the shared lane moves from the thru count to the left count. Its
                // thrus and rights are removed from their own volumes and added to the left volume
                // as left-lane equivalents.
                lanesLeft = (int)Math.Round(Convert.ToDouble(leftLane + 1), MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(Convert.ToDouble(thruLane - 1), MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(rightLane, MidpointRounding.AwayFromZero);

                volLeft = (int)Math.Round(leftVol + (thruVolInSharedLane * equivalentThruInLeftLane) + (rightVolInSharedLane * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(thruVol - thruVolInSharedLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(rightVol - rightVolInSharedLane), MidpointRounding.AwayFromZero);
            }
            else
            {
                // Shared lane mill be thru!
                currentMessage = currentMessage + "Shared lane is acting as a Thru" + Environment.NewLine;
                lanesLeft = (int)Math.Round(leftLane, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(thruLane, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(rightLane, MidpointRounding.AwayFromZero);

                // The left share leaves the left volume (300 - 33.3 rounds to 267 in the example)
                // and joins the thru volume via equivalentLeftInThruLane.
                volLeft = (int)Math.Round(Convert.ToDouble(leftVol - leftVolInSharedLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(thruVol + (leftVolInSharedLane * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(rightVol, MidpointRounding.AwayFromZero);
            }

            // If the defacto left took the only thru lane and there are no right lanes, the thru
            // group gets the inherited HCM_DUMMY_LANE value instead of zero lanes.
            if ((lanesLeft > 0) && (lanesThru == 0) && (lanesRight == 0))
            {
                lanesThru = HCM_DUMMY_LANE;
            }

            // The phase label is twice the approach index.
            currentMessage = currentMessage + "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine;
            currentMessage = currentMessage + "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage = currentMessage + "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

        /// <summary>
        /// Fills the three shares for the approach; each starts at zero and is clamped at zero
        /// before returning, so none is ever negative.
        /// </summary>
        public void GetCurrentSharedLaneLeftsThrusAndRights(HCM7th_SignalNodeData nodeData, int currentApproachIndex, ref double leftVolInSharedLane, ref double thruVolInSharedLane, ref double rightVolInSharedLane)
        {
            double leftVol = 0;
            double thruVol = 0;
            double rightVol = 0;
            double leftLane = 0;
            double thruLane = 0;
            double rightLane = 0;

            InitializeVolumesAndLanes(nodeData, ref leftVol, ref thruVol, ref rightVol, ref leftLane, ref thruLane, ref rightLane, currentApproachIndex);

            leftVolInSharedLane = 0;
            thruVolInSharedLane = 0;
            rightVolInSharedLane = 0;

            if (IsCurrentLaneGroupSharedWithRightNeighbor(nodeData.HCM7th_localApproaches[currentApproachIndex], nodeData.HCM7th_localThruLaneGroup[currentApproachIndex]))
            {
                // With one thru lane, every thru and right is in the shared lane, and lefts add
                // their excess per left lane over the average across all lanes.
                if (thruLane == 1)
                {
                    // Got to treat this thru lane as the right lane!
                    rightVolInSharedLane = rightVol;
                    thruVolInSharedLane = thruVol;
                    leftVolInSharedLane = (leftVol / leftLane) - ((leftVol + thruVol + rightVol) / (leftLane + thruLane + rightLane));
                    if (leftVolInSharedLane < 0)
                        leftVolInSharedLane = 0;
                }
                else
                {
                    rightVolInSharedLane = 0;
                    // With several thru lanes, the average spreads all three volumes over the left
                    // plus thru lanes. The thru share then brings the lane's left plus thru up to
                    // (thru + right) per thru lane.
                    leftVolInSharedLane = (leftVol / leftLane) - ((leftVol + thruVol + rightVol) / (leftLane + thruLane));
                    thruVolInSharedLane = (thruVol + rightVol) / thruLane - leftVolInSharedLane;
                }
            }
            else
            {
                rightVolInSharedLane = 0;
                // Not shared with the rights: the excess uses the average over the left and thru
                // lanes only; e.g. left 300 on 1 lane and thru 500 on 2 lanes gives 300 - 800/3 ≈
                // 33.3.
                leftVolInSharedLane = (leftVol / leftLane) - ((leftVol + thruVol) / (leftLane + thruLane));
                if (thruLane == 1)
                {
                    thruVolInSharedLane = thruVol;
                }
                else
                {
                    // Need to split thruVol among thruLanes to find how much actually got into the thru lane!
                    thruVolInSharedLane = (thruVol / thruLane) - leftVolInSharedLane;
                }
            }

            // This final clamp also covers the branches that have no check of their own.
            if (leftVolInSharedLane < 0)
                leftVolInSharedLane = 0;
            if (thruVolInSharedLane < 0)
                thruVolInSharedLane = 0;
            if (rightVolInSharedLane < 0)
                rightVolInSharedLane = 0;
        }

        /// <summary>
        /// Splits lefts and rights between shared and exclusive lanes using the shares, with plain
        /// rounding and no 0.5 offset.
        /// </summary>
        public override void GetVolumeDistribution(HCM7th_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            double leftVol = 0;
            double thruVol = 0;
            double rightVol = 0;
            double leftLane = 0;
            double thruLane = 0;
            double rightLane = 0;
            double leftVolInSharedLane = 0;
            double thruVolInSharedLane = 0;
            double rightVolInSharedLane = 0;

            InitializeVolumesAndLanes(nodeData, ref leftVol, ref thruVol, ref rightVol, ref leftLane, ref thruLane, ref rightLane, i);
            GetCurrentSharedLaneLeftsThrusAndRights(nodeData, i, ref leftVolInSharedLane, ref thruVolInSharedLane, ref rightVolInSharedLane);

            leftsInSharedLane = (int)Math.Round(leftVolInSharedLane, MidpointRounding.AwayFromZero);
            // Exclusive lefts are what the rounded share leaves, e.g. 300 - 33 = 267.
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(leftVol - leftsInSharedLane), MidpointRounding.AwayFromZero);

            rightsInSharedLane = (int)Math.Round(rightVolInSharedLane, MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(rightVol - rightsInSharedLane), MidpointRounding.AwayFromZero);
        }

        #endregion
    }
}
