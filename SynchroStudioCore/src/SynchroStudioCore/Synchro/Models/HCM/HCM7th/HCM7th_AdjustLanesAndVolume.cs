/*
 * Rebalances an approach's left, thru and right volumes and lane counts for the HCM 7th signal
 * computation, giving integer results and a text log. The base class reads each movement's volume
 * and lanes from the node's local lane-group arrays, with absent groups counting as zero, and
 * tests whether a lane group shares with a neighbor. Case1 estimates the left and right volume
 * held in a shared lane, then treats that lane as a de facto left, de facto right or thru lane and
 * moves volume with the equivalence factors. Case10 instead rewrites the node data, swapping a
 * shared left-right approach for a one-lane thru group.
 */
using System;
using System.Linq;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SynchroStudioCore.Common.MappedFields;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    // This class wires Case1...Case10 classes to the algorithm before it.
    // Use an instance of  a derived class.
    public class HCM7th_AdjustLanesAndVolume : HCM7th_AdjustLanesAndVolumeBase
    {
        /// <summary>
        /// Multiplied together (0.9 × 0.67 = 0.603) to scale a shared-lane left or right volume
        /// before Case1 compares it with the thru volume or with the other turn's share.
        /// </summary>
        public double adjustmentFactor;
        public double preferenceFactor;

        /// <summary>
        /// Multipliers Case1 applies when shared-lane volume is reassigned: the two left-lane
        /// factors feed the de facto left result, the two right-lane factors the de facto right
        /// result, and the two thru-lane factors the thru result. They are public and set only in
        /// the constructor, so a caller may change them before execute.
        /// </summary>
        public double equivalentThruInLeftLane;
        public double equivalentRightInLeftLane;
        public double equivalentLeftInThruLane;
        public double equivalentRightInThruLane;
        public double equivalentLeftInRightLane;
        public double equivalentThruInRightLane;

        /// <summary>
        /// Sets the defaults; 50 / 70.0 is about 0.714 and 2 / 3.0 about 0.667.
        /// </summary>
        public HCM7th_AdjustLanesAndVolume()
        {
            adjustmentFactor = 0.9;
            preferenceFactor = 0.67;

            equivalentThruInLeftLane = 50 / 70.0;
            equivalentRightInLeftLane = 0.9333333333333332;
            equivalentLeftInThruLane = 1.4;
            equivalentRightInThruLane = 1.5;
            equivalentLeftInRightLane = 1.0714285714285714;
            equivalentThruInRightLane = 2 / 3.0;
        }

        // Helper function called from all derived classes.
        public void InitializeVolumesAndLanes(HCM7th_SignalNodeData nodeData, ref double volLeft, ref double volThru, ref double volRight,
                                      ref double lanesLeft, ref double lanesThru, ref double lanesRight, int currentApproachIndex)
        {
            // Reads volume and lane count for each movement of the approach at
            // currentApproachIndex from the node's local left, thru and right lane-group arrays.
            // Each pair is zeroed first, so a null lane group yields 0 volume in 0 lanes rather
            // than leaving the caller's earlier value in place.
            volLeft = 0;
            lanesLeft = 0;
            if (nodeData.HCM7th_localLeftLaneGroup[currentApproachIndex] != null)
            {
                // Volume comes from the support helper's current-volume reading; lanes come
                // straight from the group's lane count.
                volLeft = HCM7th_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM7th_localLeftLaneGroup[currentApproachIndex]);
                lanesLeft = nodeData.HCM7th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            volThru = 0;
            lanesThru = 0;
            if (nodeData.HCM7th_localThruLaneGroup[currentApproachIndex] != null)
            {
                volThru = HCM7th_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM7th_localThruLaneGroup[currentApproachIndex]);
                lanesThru = nodeData.HCM7th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            volRight = 0;
            lanesRight = 0;
            if (nodeData.HCM7th_localRightLaneGroup[currentApproachIndex] != null)
            {
                volRight = HCM7th_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM7th_localRightLaneGroup[currentApproachIndex]);
                lanesRight = nodeData.HCM7th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }
        }



        /// <summary>
        /// Returns true only when the approach and lane group are non-null, a right neighbor exists
        /// for the group's direction, and the compliance helper reports the movement as shared with
        /// it; every other case returns false.
        /// </summary>
        public bool IsCurrentLaneGroupSharedWithRightNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            bool flagResult = false;

            flagResult = false;

            if (currentApproach == null) return flagResult;

            if (currentLaneGroup == null) return flagResult;


            TCLaneGroup rightNeighbor = HCM7th_SignalSupportNodeCompliance.GetRightNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);

            if (rightNeighbor == null) return flagResult;

            if (HCM7th_SignalSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, rightNeighbor))
            {
                flagResult = true;  // Right neighbor is shared by volume
            }

            return flagResult;

        }

        /// <summary>
        /// Mirror of the right-neighbor test, using the left neighbor found from the group's
        /// direction.
        /// </summary>
        public bool IsCurrentLaneGroupSharedWithLeftNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            bool flagResult = false;

            flagResult = false;

            if (currentApproach == null) return flagResult;

            if (currentLaneGroup == null) return flagResult;

            TCLaneGroup leftNeighbor = HCM7th_SignalSupportNodeCompliance.GetLeftNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);

            if (leftNeighbor == null) return flagResult;

                    if (HCM7th_SignalSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, leftNeighbor))
                    {
                        flagResult = true; // Left neighbor is shared by volume
                    }

            return flagResult;
        }

    }


    // Collapses LR into R or L for getting the lane scheme to not violate signal compliance.
    public class HCM7th_AdjustLanesAndVolumeCase1 : HCM7th_AdjustLanesAndVolume
    {
        // Introduces LeftsInShared and RightsInShared.
        public override void execute(HCM7th_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft,
                              ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
        {
            // Reads the approach's volumes and lanes, estimates the left and right volume in the
            // shared lane, then picks one of four outcomes. A de facto turn lane adds one lane to
            // that movement, sets thru lanes to 0 and folds the thru volume in with an equivalence
            // factor; otherwise lane counts are kept and the shared lefts and rights move into
            // thru. Each result is rounded half away from zero into the ref ints, and both
            // original and adjusted values are appended to currentMessage.
            double doubleVolLeft = 0.0;
            double doubleVolThru = 0.0;
            double doubleVolRight = 0.0;

            double doubleLanesLeft = 0.0;
            double doubleLanesThru = 0.0;
            double doubleLanesRight = 0.0;

            double LeftsInShared = 0.0;   // in the shared lane.
            double RightsInShared = 0.0;          // in the shared lane.

            // lane groups could be null. 
            InitializeVolumesAndLanes(nodeData, ref doubleVolLeft, ref doubleVolThru, ref doubleVolRight,
                                      ref doubleLanesLeft, ref doubleLanesThru, ref doubleLanesRight, currentApproachIndex);

            // The helper reads the node data again itself; both shares stay 0 unless left, thru
            // and right each have at least one lane.
            GetCurrentSharedLaneLeftsAndRightsInShared(nodeData, currentApproachIndex, ref LeftsInShared, ref RightsInShared);

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, doubleVolLeft, doubleVolThru, doubleVolRight, doubleLanesLeft,
                                                                                doubleLanesThru, doubleLanesRight, 1);

            // The scaled left share must exceed the whole thru volume: with thru 50, a share of
            // 100 gives 100 × 0.603 = 60.3 > 50, so the lane is a de facto turn lane. The nested
            // test then picks right only when the scaled right share also beats the left share;
            // with RightsInShared 0 the lane becomes a de facto left.
            if (LeftsInShared * adjustmentFactor * preferenceFactor > doubleVolThru)
            {
                // Defacto right turn lane
                if (RightsInShared * adjustmentFactor * preferenceFactor > LeftsInShared) // RightsInShared=0 ==> In this case: The lane group does not have significant left volume => make the group Right
                {
                    currentMessage += "Shared lane is acting as a defacto Right" + System.Environment.NewLine;
                    lanesLeft = (int)Math.Round(doubleLanesLeft, MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    // The shared lane joins the right lanes and the thru volume is converted into
                    // right-lane terms, while the left share is taken out of the left volume.
                    lanesRight = (int)Math.Round(Convert.ToDouble(doubleLanesRight + 1), MidpointRounding.AwayFromZero); // +1 for old left.
                    volLeft = (int)Math.Round(Convert.ToDouble(doubleVolLeft - LeftsInShared), MidpointRounding.AwayFromZero); // Old left distribution
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(LeftsInShared * equivalentLeftInRightLane + (doubleVolThru * equivalentThruInRightLane)
                                                                + doubleVolRight), MidpointRounding.AwayFromZero);
                }

                else
                {  // Defacto left turn lane
                    currentMessage += "Shared lane is acting as a defacto left" + System.Environment.NewLine;
                    // The shared lane joins the left lanes; thru and the right share are converted
                    // into left-lane terms and the right share is removed from the right volume.
                    lanesLeft = (int)Math.Round(Convert.ToDouble(doubleLanesLeft + 1), MidpointRounding.AwayFromZero);
                    lanesThru = 0;
                    lanesRight = (int)Math.Round(doubleLanesRight, MidpointRounding.AwayFromZero);
                    volLeft = (int)Math.Round(Convert.ToDouble(doubleVolLeft + (doubleVolThru * equivalentThruInLeftLane)
                                                                + RightsInShared * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                    volThru = 0;
                    volRight = (int)Math.Round(Convert.ToDouble(doubleVolRight - RightsInShared), MidpointRounding.AwayFromZero);

                }
            }

            else if (RightsInShared * adjustmentFactor * preferenceFactor > doubleVolThru)
            {
                // Reached only when the left test failed; gives the same de facto right layout as
                // the nested branch above.
                currentMessage += "Shared lane is acting as a defacto Right" + System.Environment.NewLine;
                lanesLeft = (int)Math.Round(doubleLanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = 0;
                lanesRight = (int)Math.Round(Convert.ToDouble(doubleLanesRight + 1), MidpointRounding.AwayFromZero);  // +1 for shared lane as right.
                volLeft = (int)Math.Round(Convert.ToDouble(doubleVolLeft - LeftsInShared), MidpointRounding.AwayFromZero); // Old left distribution
                volThru = 0;
                volRight = (int)Math.Round(Convert.ToDouble(LeftsInShared * equivalentLeftInRightLane + (doubleVolThru * equivalentThruInRightLane)
                                                            + doubleVolRight), MidpointRounding.AwayFromZero);
            }

            else
            {
                // Neither share dominates thru. With left 100 in 1 lane, thru 400 in 2 and right
                // 300 in 1, the shares are 0 and 33.33, so thru becomes 400 + 33.33 × 1.5 = 450,
                // right 300 − 33.33 = 266.67, rounded to 267, and left stays 100.
                currentMessage += "Shared lane is acting as a Thru" + System.Environment.NewLine;
                lanesLeft = (int)Math.Round(doubleLanesLeft, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(doubleLanesThru, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(doubleLanesRight, MidpointRounding.AwayFromZero);
                volLeft = (int)Math.Round(Convert.ToDouble(doubleVolLeft - LeftsInShared), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(LeftsInShared * equivalentLeftInThruLane + doubleVolThru
                                                            + RightsInShared * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(doubleVolRight - RightsInShared), MidpointRounding.AwayFromZero);

            }
            // The phase shown is the approach index times two.
            currentMessage += "Approach with phase " + GrapHelpUnitUnit.dStr(currentApproachIndex * 2) + Environment.NewLine + "Left: " +
                            GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;

        }

        /// <summary>
        /// Splits the approach's left and right volumes into the part in the shared lane and the
        /// rest in exclusive lanes. With right 300 and a share of 33.33, rightsInSharedLane is 33
        /// and rightsInExclusiveLanes is round(266.67) = 267; each part is rounded on its own, so
        /// the parts need not add back to the volume exactly.
        /// </summary>
        public override void GetVolumeDistribution(HCM7th_SignalNodeData nodeData,ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            double doubleVolLeft = 0.0;
            double doubleVolThru = 0.0;
            double doubleVolRight = 0.0;

            double doubleLanesLeft = 0.0;
            double doubleLanesThru = 0.0;
            double doubleLanesRight = 0.0;

            double doubleLeftsInSharedLane = 0.0;
            double doubleRightsInSharedLane = 0.0;


            InitializeVolumesAndLanes(nodeData, ref doubleVolLeft, ref doubleVolThru, ref doubleVolRight,
                                      ref doubleLanesLeft, ref doubleLanesThru, ref doubleLanesRight, i);

            GetCurrentSharedLaneLeftsAndRightsInShared(nodeData, i, ref doubleLeftsInSharedLane, ref doubleRightsInSharedLane);

            leftsInSharedLane = (int)Math.Round(doubleLeftsInSharedLane, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(doubleVolLeft - doubleLeftsInSharedLane), MidpointRounding.AwayFromZero);

            rightsInSharedLane = (int)Math.Round(doubleRightsInSharedLane, MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(doubleVolRight - doubleRightsInSharedLane), MidpointRounding.AwayFromZero);
        }

        // (LeftsInShared, RightsInShared) pair in the shared lane computed.
        private void GetCurrentSharedLaneLeftsAndRightsInShared(HCM7th_SignalNodeData nodeData,int currentApproachIndex, ref double leftsInShared, ref double rightsInShared)
        {
            // Estimates the lefts and rights in the shared lane from per-lane volumes (volume
            // divided by lanes). If left per-lane volume is below thru's, only a right share is
            // computed, and only when right per-lane volume is at least thru's. If left is at or
            // above thru and right is below, only a left share is computed. If both are at or
            // above thru, both shares come from the closed-form expressions at the end.
            double doubleVolLeft = 0.0;
            double doubleVolThru = 0.0;
            double doubleVolRight = 0.0;

            double doubleLanesLeft = 0.0;
            double doubleLanesThru = 0.0;
            double doubleLanesRight = 0.0;

            double tempLeftsInShared = 0.0;
            double tempRightsInShared = 0.0;

            // lane groups could be null. 
            InitializeVolumesAndLanes(nodeData, ref doubleVolLeft, ref doubleVolThru, ref doubleVolRight,
                                      ref doubleLanesLeft, ref doubleLanesThru, ref doubleLanesRight, currentApproachIndex);
            // Outputs are reset before any early return, so a share that is not computed comes
            // back as 0.
            leftsInShared = 0;
            rightsInShared = 0;

            // This guard keeps every per-lane division below from dividing by zero.
            if (doubleLanesRight < 1 || doubleLanesThru < 1 || doubleLanesLeft < 1)
            {
                return;
            }

            
            if (doubleVolLeft / doubleLanesLeft < doubleVolThru / doubleLanesThru) // Case the left lane is non  defacto Left , some of thru goes to prefer left lane
            {
                if (doubleVolRight / doubleLanesRight >= doubleVolThru / doubleLanesThru) 
                // Case the right lane is not  defacto right, some of thru goes to prefer right lane too , Put all in shared lane no compliance issue
                {
                    // The right share is how far the combined right-plus-thru per-lane volume
                    // exceeds the thru per-lane volume. Left 100/1, thru 400/2, right 300/1 gives
                    // (300 + 400) / 3 − 200 = 33.33; a negative result is clamped to 0.
                    rightsInShared = (doubleVolRight + doubleVolThru) / (doubleLanesRight + doubleLanesThru) - doubleVolThru / doubleLanesThru;
                    if (rightsInShared < 0)
                    {
                        rightsInShared = 0;
                        return;
                    }

                }
            }
            else
            {
                if (doubleVolRight / doubleLanesRight < doubleVolThru / doubleLanesThru) // Case the right lane is defacto Right (non preffered thru)
                {
                    // Same construction on the left side: left 300/1, thru 400/2, right 100/1
                    // gives (300 + 400) / 3 − 200 = 33.33, clamped to 0 if negative.
                    leftsInShared = (doubleVolLeft + doubleVolThru) / (doubleLanesLeft + doubleLanesThru) - doubleVolThru / doubleLanesThru;

                    if (leftsInShared < 0)
                    {
                        leftsInShared = 0;
                        return;
                    }
                }
                else
                {
                    if (doubleVolLeft / doubleLanesLeft < doubleVolRight / doubleLanesRight) // Case the left lane is non defacto Left, share some thru with right lane
                                                 // this lead to left lane being non preferred thru and there is incompliance.
                    {
                        // Here left has the lower per-lane volume of the two turns. Left 300/1,
                        // thru 200/2, right 400/1: tempLeftsInShared = (300 − 200) / 3 = 33.33 and
                        // tempRightsInShared = (400 − 200 − 33.33) / 2 − 33.33 = 50, so
                        // leftsInShared is 33.33 and rightsInShared is 83.33.
                        tempLeftsInShared = (doubleVolLeft - doubleVolThru * doubleLanesLeft) / (2 * doubleLanesLeft + 1);
                        tempRightsInShared = (doubleVolRight - doubleVolThru * doubleLanesLeft - doubleLanesRight * tempLeftsInShared) / (1 + doubleLanesRight) - tempLeftsInShared;

                        leftsInShared = tempLeftsInShared;
                        rightsInShared = tempLeftsInShared + tempRightsInShared;
                    }
                    else
                    {
                        // Same form with left and right swapped: the right share is computed first
                        // and added into the left share.
                        tempRightsInShared = (doubleVolRight - doubleVolThru * doubleLanesRight) / (2 * doubleLanesRight + 1);
                        tempLeftsInShared = (doubleVolLeft - doubleVolThru * doubleLanesRight - doubleLanesLeft * tempRightsInShared) / (1 + doubleLanesLeft) - tempRightsInShared;

                        leftsInShared = tempRightsInShared + tempLeftsInShared;
                        rightsInShared = tempRightsInShared;
                    }
                }
            }
        }



    }   // End of Case1.

    /// <summary>
    /// Shared left-right lane on the terminating leg of a three-legged intersection.
    /// </summary>
    public class HCM7th_AdjustLanesAndVolumeCase10 : HCM7th_AdjustLanesAndVolume
    {
        /// <summary>
        /// Turns a shared left-right approach into a single fake thru lane. The left lane group is
        /// deep-copied into the thru slot, which is created if it was null, and the node is flagged
        /// as modified with this approach recorded. The copy becomes a thru group with one lane and
        /// a PHF-adjusted volume of 1. Left and right keep their volumes but report 0 lanes, and
        /// thru reports volume 1 in 1 lane.
        /// </summary>
        public override void execute(HCM7th_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft,
                                        ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
        {
            double doubleVolLeft = 0.0;
            double doubleVolThru = 0.0;
            double doubleVolRight = 0.0;

            double doubleLanesLeft = 0.0;
            double doubleLanesThru = 0.0;
            double doubleLanesRight = 0.0;
            // lane groups could be null. 
            InitializeVolumesAndLanes(nodeData, ref doubleVolLeft, ref doubleVolThru, ref doubleVolRight,
                                      ref doubleLanesLeft, ref doubleLanesThru, ref doubleLanesRight, currentApproachIndex);

            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, doubleVolLeft, doubleVolThru, doubleVolRight, doubleLanesLeft,
                                                                            doubleLanesThru, doubleLanesRight, 7);

            // Copy all lane group information.
            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.DeepCopyLaneGroup(ref nodeData.HCM7th_localThruLaneGroup[currentApproachIndex], ref nodeData.HCM7th_localLeftLaneGroup[currentApproachIndex]);

            // Both markers live on the shared node data, so later code reading it can find which
            // approach holds the substituted thru group.
            nodeData.HCM7th_flagLanesModified = true;
            nodeData.HCM7th_approachIndexWithFakeThru = currentApproachIndex;


            // After the deep copy the group still has the left group's direction, so it is reset
            // to thru here.
            nodeData.HCM7th_localThruLaneGroup[currentApproachIndex].mLaneGroupDirection = DirectionEnum.LN_THRU;

            // The lane counts are written onto the node's groups, so later reads of this node data
            // see the collapsed layout rather than the original lanes.
            nodeData.HCM7th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 1; // Only one lane toward the thru movement
            nodeData.HCM7th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;
            nodeData.HCM7th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber = 0;

            nodeData.HCM7th_localLeftLaneGroup[currentApproachIndex].mIsSharedBySettings = true; // Just make it shared. This is a property of laneGroup of no importance. Just makes code readable maybe only.

            // Only the thru group's adjusted volume is forced to 1; the volThru output below
            // repeats that value.
            nodeData.HCM7th_localThruLaneGroup[currentApproachIndex].laneGroupScenario.mPHFAdjustedVol = 1;

            volLeft = (int)Math.Round(doubleVolLeft, MidpointRounding.AwayFromZero);
            lanesLeft = 0;
            volThru = 1;
            lanesThru = 1;
            volRight = (int)Math.Round(doubleVolRight, MidpointRounding.AwayFromZero);
            lanesRight = 0;


            currentMessage += "Case10 : Shared LR on terminating leg of 3 legged intersection. " + System.Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thru: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + Environment.NewLine;
        }

    } // End of Case10.
}
//End of namespace.*
