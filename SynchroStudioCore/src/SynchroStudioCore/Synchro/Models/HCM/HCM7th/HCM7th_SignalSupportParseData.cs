/*
 * Maps a signalized node's approaches and lane groups onto four local approach slots, each with a
 * left, thru and right lane-group slot, and translates between those slots and phase indices so
 * the HCM 7th Edition signal inputs can be gathered.
 * IdentifyApproachesAndLaneGroupsAtCurrentIntersection fills the slots in nodeData from thru
 * phases 2, 4, 6 and 8, or from their paired left phases. Most lookups here read those slots, so
 * it has to run first for the same node. Phase indices 1 to 8 name signal phases, while 12, 14, 16
 * and 18 name the right-turn group on the approach carrying phase 2, 4, 6 or 8. ReadSynchroInput
 * runs the section readers in a fixed order and stops at the first error text. An empty string
 * means success throughout.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    /// <summary>
    /// Every method is static. The data they share lives in the HCM7th_SignalNodeData passed in,
    /// chiefly its four-slot arrays of local approaches and of left, thru and right lane groups,
    /// which are indexed 1 to 4.
    /// </summary>
    public class HCM7th_SignalSupportParseData
    {
        #region constructor

        /// <summary>
        /// Has nothing to set up, since the class holds no instance fields.
        /// </summary>
        public HCM7th_SignalSupportParseData()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fills parameters from the node by running the section readers in this order: lanes and
        /// volumes, general inputs, phase settings, traffic characteristics, approach
        /// characteristics, calibration, and then actuated-coordination values. Each reader returns
        /// an error text. The first non-empty one is returned at once, so later sections are left
        /// unread. bShowErr is forwarded only to the phase-settings reader. Returns an empty string
        /// when every step succeeds.
        /// </summary>
        public static string ReadSynchroInput(HCM7th_SignalNodeData nodeData, TSSignal currentNode,
            HCM7th_SIGNAL_IN parameters, bool bShowErr = true)
        {
            string errorMsg = string.Empty;

            // Lanes and volumes are read first. The same parameters value is then passed by
            // reference through each reader in turn, so each reader works on what the earlier ones
            // stored.
            errorMsg = HCM7th_SignalSupportLanesAndVolumes.GetLanesAndVolumes(nodeData, currentNode, ref parameters);
            if (errorMsg != string.Empty)
            {
                return errorMsg;
            }

            errorMsg = HCM7th_SignalSupportGeneralInputs.GetGeneralInputs(nodeData, currentNode, ref parameters);
            if (errorMsg != string.Empty)
            {
                return errorMsg;
            }

            errorMsg = HCM7th_SignalSupportPhaseSettings.GetPhaseSettings(nodeData, currentNode, ref parameters, bShowErr);
            if (errorMsg != string.Empty)
            {
                return errorMsg;
            }

            errorMsg = HCM7th_SignalSupportTrafficCharacteristics.GetTrafficCharacteristics(nodeData, currentNode, ref parameters);
            if (errorMsg != string.Empty)
            {
                return errorMsg;
            }

            errorMsg = HCM7th_SignalSupportApproachCharacteristics.GetApproachCharacteristics(nodeData, currentNode, ref parameters);
            if (errorMsg != string.Empty)
            {
                return errorMsg;
            }

            errorMsg = HCM7th_SignalSupportCalibrationParameters.GetCalibrationParameters(currentNode, ref parameters);
            if (errorMsg != string.Empty)
            {
                return errorMsg;
            }

            // The last step's result is returned as it is. That step only resets and fills the
            // coordination fields, and its error text is always empty.
            errorMsg = GetActCoordParameters(currentNode, parameters);

            return errorMsg;
        }

        /// <summary>
        /// Builds the local view of the node. Local slot i is the approach that carries thru phase
        /// i*2, or the approach carrying the paired left phase when no approach carries that thru
        /// phase. Returns the Non-NEMA error if a phase sits on more than one approach, or if the
        /// number of filled slots differs from the number of approaches with lanes. It then sorts
        /// each slotted approach's active lane groups into left, thru and right slots. An empty
        /// result means the slots are ready for the lookup methods below.
        /// </summary>
        public static string IdentifyApproachesAndLaneGroupsAtCurrentIntersection(HCM7th_SignalNodeData nodeData, TSSignal currentNode)
        {
            string errorMsg = string.Empty;
            // First holds the number of approaches carrying one phase. It is reused later to count
            // filled local slots, and then to count active lane groups on each approach.
            long howManyApproachesDoesThisPhaseOccurOn = 0;
            long howManyApproachesExistOnThisIntersection = 0;
            DirectionEnum dir = DirectionEnum.LN_NONE;

            // Clears slots left over from an earlier node, so a phase with no approach leaves its
            // slot null.
            for (int i = 1; i <= 4; i++)
            {
                nodeData.HCM7th_localApproaches[i] = null;
            }

            for (int i = 1; i <= 4; i++)
            {
                // Thru phase for slot i: i=1 gives 2, i=2 gives 4, i=3 gives 6 and i=4 gives 8.
                howManyApproachesDoesThisPhaseOccurOn = HowManyApproachesDoesCurrentPhaseOccurOn((i * 2), currentNode);
                // A thru phase found on two or more approaches can't be mapped to a single slot,
                // so the whole node is rejected.
                if (howManyApproachesDoesThisPhaseOccurOn > 1)
                {
                    errorMsg = "HCM 7th Edition methodology does not support Non-NEMA phasing.";
                    return errorMsg;
                }
                else if (howManyApproachesDoesThisPhaseOccurOn == 1)
                {
                    // Exactly one approach carries this thru phase, so that approach fills slot i.
                    nodeData.HCM7th_localApproaches[i] = GetApproachWithCurrentPhase((i * 2), currentNode);
                }
                else
                {
                    // No approach carries the thru phase, so the paired left phase is tried
                    // instead: 2 pairs with 5, 4 with 7, 6 with 1 and 8 with 3. If no approach
                    // carries either phase, the slot stays null.
                    howManyApproachesDoesThisPhaseOccurOn = HowManyApproachesDoesCurrentPhaseOccurOn(GetCorrespondingLeft(i * 2), currentNode);
                    if (howManyApproachesDoesThisPhaseOccurOn != 0)
                    {
                        if (howManyApproachesDoesThisPhaseOccurOn == 1)
                        {
                            nodeData.HCM7th_localApproaches[i] = GetApproachWithCurrentPhase(GetCorrespondingLeft(i * 2), currentNode);
                        }
                        else if (howManyApproachesDoesThisPhaseOccurOn >= 2)
                        {
                            // A left phase found on two or more approaches is rejected with the
                            // same message.
                            errorMsg = "HCM 7th Edition methodology does not support Non-NEMA phasing.";
                            return errorMsg;
                        }
                    }
                }
            }

            // Counts how many of the four local slots were filled.
            howManyApproachesDoesThisPhaseOccurOn = 0;
            for (int i = 1; i <= 4; i++)
            {
                if (nodeData.HCM7th_localApproaches[i] != null)
                {
                    howManyApproachesDoesThisPhaseOccurOn += 1;
                }
            }

            howManyApproachesExistOnThisIntersection = 0;
            // Counts node approaches in positions 1 to 9 that have at least one lane. Approaches
            // without lanes are ignored.
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (currentNode.mApproachs[i].GetNumberOfLanes() > 0)
                    {
                        howManyApproachesExistOnThisIntersection += 1;
                    }
                }

            }

            // Every approach with lanes must end up in a slot. For example, a node with four
            // approaches that have lanes but only three filled slots returns the error here.
            if (howManyApproachesDoesThisPhaseOccurOn != howManyApproachesExistOnThisIntersection)
            {
                errorMsg = "HCM 7th Edition methodology does not support Non-NEMA phasing.";
                return errorMsg;
            }

            // Second pass: each slotted approach's lane groups are sorted into the left, thru and
            // right slots, which are cleared first for every slot index.
            for (int i = 1; i <= 4; i++)
            {
                nodeData.HCM7th_localLeftLaneGroup[i] = null;
                nodeData.HCM7th_localThruLaneGroup[i] = null;
                nodeData.HCM7th_localRightLaneGroup[i] = null;
                if (nodeData.HCM7th_localApproaches[i] != null)
                {
                    // Now counts the active lane groups on this approach. A lane group is active
                    // when it has volume, has lanes, or is marked as shared by settings. The same
                    // three-part test is repeated in every branch below.
                    howManyApproachesDoesThisPhaseOccurOn = 0;

                    // Walks the directions from LN_LEFT_TURN_2 through LN_RIGHT_TURN_2 in enum
                    // order.
                    for (dir = DirectionEnum.LN_LEFT_TURN_2; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                    {
                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)dir] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)dir].laneGroupScenario.mLaneGroupVolume > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)dir].mLaneGroupLanesNumber > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)dir].mIsSharedBySettings == true)
                            {
                                howManyApproachesDoesThisPhaseOccurOn += 1;
                            }
                        }

                    }

                    // With three active groups, placement follows enum order. The first active
                    // group goes to the left slot, the second to thru and the third to right.
                    if (howManyApproachesDoesThisPhaseOccurOn == 3)
                    {

                        for (dir = DirectionEnum.LN_LEFT_TURN_2; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)dir] != null &&
                                (nodeData.HCM7th_localApproaches[i].lngrps[(int)dir].laneGroupScenario.mLaneGroupVolume > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)dir].mLaneGroupLanesNumber > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)dir].mIsSharedBySettings == true))
                            {
                                if (nodeData.HCM7th_localLeftLaneGroup[i] == null)
                                {
                                    nodeData.HCM7th_localLeftLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)dir];
                                }
                                else if (nodeData.HCM7th_localThruLaneGroup[i] == null)
                                {
                                    nodeData.HCM7th_localThruLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)dir];
                                }
                                else
                                {
                                    nodeData.HCM7th_localRightLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)dir];
                                }
                            }

                        }
                    }
                    else if (howManyApproachesDoesThisPhaseOccurOn == 2)
                    {
                        // With two active groups, each one is placed by its own turn, and thru
                        // goes to the thru slot. An outer left or right group takes the thru slot
                        // when its side's slot is already taken. For example, active
                        // LN_LEFT_TURN_2 and LN_LEFT_TURN with no thru give left = LN_LEFT_TURN_2
                        // and thru = LN_LEFT_TURN.
                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localThruLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU];
                            }
                        }

                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localLeftLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];
                            }
                        }

                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings == true)
                            {
                                // Checked after LN_LEFT_TURN_2. This group therefore moves to the
                                // thru slot when LN_LEFT_TURN_2 already holds the left slot.
                                if (nodeData.HCM7th_localLeftLaneGroup[i] == null)
                                {
                                    nodeData.HCM7th_localLeftLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                                }
                                else
                                {
                                    nodeData.HCM7th_localThruLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                                }
                            }

                        }


                        // LN_RIGHT_TURN_2 is checked before LN_RIGHT_TURN, so it gets the first
                        // claim on the right slot.
                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localRightLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];
                            }
                        }

                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0 ||
                                nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings == true)
                            {
                                // When LN_RIGHT_TURN_2 already holds the right slot, this group
                                // goes to thru instead.
                                if (nodeData.HCM7th_localRightLaneGroup[i] == null)
                                {
                                    nodeData.HCM7th_localRightLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                                }
                                else
                                {
                                    nodeData.HCM7th_localThruLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                                }
                            }

                        }
                    }
                    else if (howManyApproachesDoesThisPhaseOccurOn == 1)
                    {
                        // With one active group, its direction decides its slot. Only one active
                        // group exists, so at most one of these assignments happens.
                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localLeftLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];
                            }
                        }

                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localLeftLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                            }
                        }

                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localThruLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU];
                            }
                        }

                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localRightLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                            }
                        }

                        if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if (nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0 ||
                               nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings == true)
                            {
                                nodeData.HCM7th_localRightLaneGroup[i] = nodeData.HCM7th_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];
                            }
                        }
                    }
                    else
                    {
                        // Zero active groups leave all three slots null and set no error. The text
                        // for an out-of-range count is set, but the loop continues. Later
                        // approaches are still classified, and the text is returned at the end.
                        if (howManyApproachesDoesThisPhaseOccurOn < 0 || howManyApproachesDoesThisPhaseOccurOn > 3)
                        {
                            errorMsg = "HCM 7th Edition methodology does not support the number of movements on approach.";
                        }

                    }
                }
            }

            return errorMsg;

        }

        /// <summary>
        /// Reverse lookup that returns the phase index for a lane group by finding the local slot
        /// that holds it. Slots are compared by value through AreLaneGroupsEqual and searched in
        /// slot order 1 to 4, with left before thru before right. A left slot on approach i gives
        /// the left phase paired with i*2, a thru slot gives i*2, and a right slot gives i*2+10.
        /// Returns HCM_NOT_DEFINED for a null node or when no slot matches.
        /// </summary>
        public static int GetCurrentLocalIndex(HCM7th_SignalNodeData nodeData, TSSignal currentNode, TCLaneGroup currentLaneGroup)
        {
            int currentLocalIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;

            if (currentNode == null)
            {
                return currentLocalIndex;
            }

            for (int i = 1; i <= 4; i++)
            {
                if (AreLaneGroupsEqual(nodeData.HCM7th_localLeftLaneGroup[i], currentLaneGroup))
                {
                    // On a three-legged node whose opposite slot is empty, the index is computed
                    // directly as (i*2+3) mod 8, with 0 mapped to 8. For example, i=3 gives 9 mod
                    // 8 = 1.
                    if (HCM7th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) && nodeData.HCM7th_localApproaches[GetCorrespondingOppositeLocalApproachIndex(i)] == null)
                    {
                        currentLocalIndex = ((i * 2 + 3) % 8);
                        if (currentLocalIndex == 0)
                        {
                            currentLocalIndex = 8;
                        }
                        return currentLocalIndex;
                    }
                    else
                    {
                        // Otherwise the left phase comes from GetCorrespondingLeft. For example,
                        // i=2 gives thru 4 and left 7.
                        currentLocalIndex = GetCorrespondingLeft(i * 2);
                        return currentLocalIndex;
                    }

                }
                else if (AreLaneGroupsEqual(nodeData.HCM7th_localThruLaneGroup[i], currentLaneGroup))
                {
                    // Thru groups map straight to the thru phase. For example, i=1 gives 2.
                    currentLocalIndex = (i * 2);
                    return currentLocalIndex;
                }
                else if (AreLaneGroupsEqual(nodeData.HCM7th_localRightLaneGroup[i], currentLaneGroup))
                {
                    // Right-turn groups use index i*2+10. For example, i=4 gives 18 and i=1 gives
                    // 12.
                    currentLocalIndex = (i * 2 + 10);
                    return currentLocalIndex;
                }



            }

            return currentLocalIndex;
        }

        /// <summary>
        /// Returns the left phase paired with a thru phase as (thru+3) mod 8. So 2 gives 5, 4 gives
        /// 7, 6 gives 9 mod 8 = 1, and 8 gives 11 mod 8 = 3.
        /// </summary>
        public static int GetCorrespondingLeft(int thruPhaseIndex)
        {
            int retLeftPhaseIndex = ((thruPhaseIndex + 3) % 8);

            // A remainder of 0, as from an input of 5, becomes 8 so results stay in the range 1 to
            // 8.
            if (retLeftPhaseIndex == 0)
            {
                retLeftPhaseIndex = 8;
            }

            return retLeftPhaseIndex;
        }

        /// <summary>
        /// Compares approaches by source node id, destination node id and approach id, not by
        /// reference. Two nulls count as equal. A null against a non-null does not.
        /// </summary>
        public static bool AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach)
        {

            if (currentNodeApproach == null && localApproach == null)
            {
                return true;
            }
            else if (currentNodeApproach == null && localApproach != null)
            {
                return false;
            }
            else if (currentNodeApproach != null && localApproach == null)
            {
                return false;
            }

            // All three ids must match. Two distinct objects describing the same link and approach
            // are treated as equal.
            if (currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId &&
            currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId &&
            currentNodeApproach.mApproachId == localApproach.mApproachId)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Treats two lane groups as the same when these all match: node, approach, direction,
        /// destination node, destination approach, volume and lane count. Distinct objects with
        /// equal values therefore match. Unlike AreApproachesEqual, a null on either side gives
        /// false, even when both are null, so an empty slot never matches. Because volume and lane
        /// count are compared, a copy whose volume or lane count differs from the slotted group
        /// won't be found.
        /// </summary>
        public static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
        {
            if (firstLaneGroup == null || secondLaneGroup == null)
            {
                return false;
            }

            // Fields are checked one at a time, and the first difference returns false.
            if (firstLaneGroup.mLaneGroupNodeId != secondLaneGroup.mLaneGroupNodeId)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupApproachId != secondLaneGroup.mLaneGroupApproachId)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupDirection != secondLaneGroup.mLaneGroupDirection)
            {
                return false;
            }

            if (firstLaneGroup.mDestinationNodeId != secondLaneGroup.mDestinationNodeId)
            {
                return false;
            }

            if (firstLaneGroup.mDestinationApproachId != secondLaneGroup.mDestinationApproachId)
            {
                return false;
            }

            if (firstLaneGroup.laneGroupScenario.mLaneGroupVolume != secondLaneGroup.laneGroupScenario.mLaneGroupVolume)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupLanesNumber != secondLaneGroup.mLaneGroupLanesNumber)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Says whether a phase index maps to a filled lane-group slot. At a normal leg, left
        /// phases 1, 3, 5 and 7 need the left slot of their approach. Thru phases 2, 4, 6 and 8
        /// need the thru slot, and 12 to 18 ask CheckIfRightLaneGroupExist. Any other index gives
        /// false. The terminating leg of a three-legged node follows different rules, shown in the
        /// first branch.
        /// </summary>
        public static bool DoesCurrentLaneGroupExist(HCM7th_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings)
        {
            bool retVal = false;

            // This branch handles the terminating leg of a three-legged node. The leg is found
            // from the phase through LookupLocalApproachIndex; for example, phase 7 maps to the
            // approach with phase 4.
            if (HCM7th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) &&
                HCM7th_SignalSupportGeneralInputs.IsCurrentApproachTerminating(nodeData, LookupLocalApproachIndex(currentPhaseIndex)))
            {
                // When the leg is found to terminate with a thru movement, the lane group counts
                // as present for any phase index.
                if (HCM7th_SignalSupport_ParseDataUnit.CurrentApproachIsTerminatingWithThru(nodeData, currentPhaseIndex))
                {
                    return true;
                }

                // With flagPhaseSettings set, the leg's movements belong to its thru phase. Phases
                // 2, 4, 6 and 8 exist when the approach has a left or thru group. Left phases give
                // false. Right indices also give false, because retVal keeps its default.
                if (flagPhaseSettings)
                {
                    if (currentPhaseIndex == 2)
                    {
                        // HCM_INDEX_OF_APPROACH_WITH_PHASE_2 is the slot that
                        // LookupLocalApproachIndex returns for phases 5, 2 and 12. This therefore
                        // reads the same approach that the terminating test used.
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null ||
                            nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            retVal = true;
                        }

                    }
                    else if (currentPhaseIndex == 4)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null ||
                            nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            retVal = true;
                        }
                    }
                    else if (currentPhaseIndex == 6)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null ||
                            nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            retVal = true;
                        }
                    }
                    else if (currentPhaseIndex == 8)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null ||
                           nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            retVal = true;

                        }
                    }
                    else if (currentPhaseIndex == 5 || currentPhaseIndex == 7 || currentPhaseIndex == 1 || currentPhaseIndex == 3)
                    {
                        retVal = false;
                    }

                    return retVal;
                }

                // Without the flag, the same movements belong to the left phase instead. Thru
                // phases give false. Phases 5, 7, 1 and 3 exist when the left or thru slot of the
                // approach with phase 2, 4, 6 or 8 is filled. Right indices still use
                // CheckIfRightLaneGroupExist.
                if (currentPhaseIndex == 2 || currentPhaseIndex == 4 || currentPhaseIndex == 6 || currentPhaseIndex == 8)
                {
                    retVal = false;
                }
                else if (currentPhaseIndex == 5)
                {
                    if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null ||
                        nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        retVal = true;
                    }
                }
                else if (currentPhaseIndex == 7)
                {
                    if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null ||
                         nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        retVal = true;
                    }
                }
                else if (currentPhaseIndex == 1)
                {
                    if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null ||
                        nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        retVal = true;
                    }
                }
                else if (currentPhaseIndex == 3)
                {
                    if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null ||
                        nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        retVal = true;
                    }
                }
                else if (currentPhaseIndex == 12 || currentPhaseIndex == 14 || currentPhaseIndex == 16 || currentPhaseIndex == 18)
                {
                    retVal = HCM7th_SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(nodeData, currentPhaseIndex);
                }
                return retVal;
            }

            // At a normal leg, each phase checks exactly one slot: the left slot for odd phases
            // and the thru slot for even ones.
            if (currentPhaseIndex == 1)
            {
                // Phase 1 is the left turn on the approach carrying phase 6, which matches
                // GetCorrespondingLeft(6) = 1.
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)  
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 2)
            {
                if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 3)
            {
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 4)
            {
                if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 5)
            {
                // Phase 5 reads the left slot of the approach with phase 2, its paired thru phase.
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 6)
            {
                if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 7)
            {
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 8)
            {
                if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    retVal = true;
                }
            }
            else if (currentPhaseIndex == 12 || currentPhaseIndex == 14 || currentPhaseIndex == 16 || currentPhaseIndex == 18)
            {
                retVal = HCM7th_SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(nodeData, currentPhaseIndex);
            }

            return retVal;
        }

        /// <summary>
        /// Returns the lane-group slot for a phase index. Returns null when
        /// DoesCurrentLaneGroupExist, called with the same flagPhaseSettings, reports none. At a
        /// normal leg, odd phases give the left slot, even phases the thru slot, and 12 to 18 the
        /// right slot of the approach chosen by LookupLocalApproachIndex.
        /// </summary>
        public static TCLaneGroup GetCurrentLaneGroup(HCM7th_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings)
        {
            TCLaneGroup retLaneGroup = null;



            if (DoesCurrentLaneGroupExist(nodeData, currentPhaseIndex, flagPhaseSettings))
            {
                // At the terminating leg of a three-legged node, the three indices of each
                // approach are handled together and return directly. For the approach with phase 6
                // these are left 1, thru 6 and right 16.
                if (HCM7th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) &&
               HCM7th_SignalSupportGeneralInputs.IsCurrentApproachTerminating(nodeData, LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    if (currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16)
                    {
                        if (currentPhaseIndex == 1)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            // The thru phase reads the left slot first. It falls back to the thru
                            // slot only when the left slot is null and flagPhaseSettings is set.
                            // Without the flag, a leg that has only a thru group gives null here.
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] ?? (flagPhaseSettings ? nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] : null);
                        }
                        else if (currentPhaseIndex == 16)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }

                        return retLaneGroup;

                    }

                    // The same pattern for the approach with phase 8, using left 3, thru 8 and
                    // right 18.
                    if (currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18)
                    {
                        if (currentPhaseIndex == 3)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] ?? (flagPhaseSettings ? nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] : null);
                        }
                        else if (currentPhaseIndex == 18)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }

                        return retLaneGroup;

                    }

                    // The same pattern for the approach with phase 2, using left 5, thru 2 and
                    // right 12.
                    if (currentPhaseIndex == 2 || currentPhaseIndex == 5 || currentPhaseIndex == 12)
                    {
                        if (currentPhaseIndex == 5)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 2)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] ?? (flagPhaseSettings ? nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] : null);
                        }
                        else if (currentPhaseIndex == 12)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        return retLaneGroup;

                    }

                    // The same pattern for the approach with phase 4, using left 7, thru 4 and
                    // right 14.
                    if (currentPhaseIndex == 4 || currentPhaseIndex == 7 || currentPhaseIndex == 14)
                    {
                        if (currentPhaseIndex == 7)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] ?? (flagPhaseSettings ? nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] : null);
                        }
                        else if (currentPhaseIndex == 14)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }

                        return retLaneGroup;

                    }

                    if (flagPhaseSettings)
                    {
                        if (currentPhaseIndex == 2)
                        {
                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else if (currentPhaseIndex == 5 || currentPhaseIndex == 7 || currentPhaseIndex == 1 || currentPhaseIndex == 3)
                        {
                            retLaneGroup = null;

                        }
                        else if (currentPhaseIndex == 12)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 14)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 16)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 18)
                        {
                            retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }

                        return retLaneGroup;
                    }

                    if (currentPhaseIndex == 5)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                    }
                    else if (currentPhaseIndex == 7)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                    }
                    else if (currentPhaseIndex == 1)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                    }
                    else if (currentPhaseIndex == 3)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }
                    else if (currentPhaseIndex == 2 || currentPhaseIndex == 4 || currentPhaseIndex == 6 || currentPhaseIndex == 8)
                    {
                        retLaneGroup = null;

                    }
                    else if (currentPhaseIndex == 12)
                    {
                        retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                    }
                    else if (currentPhaseIndex == 14)
                    {
                        retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }
                    else if (currentPhaseIndex == 16)
                    {
                        retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    }
                    else if (currentPhaseIndex == 18)
                    {
                        retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }

                    return retLaneGroup;

                }

                // At a normal leg this is a direct lookup: the left slot for 5, 7, 1 and 3, the
                // thru slot for 2, 4, 6 and 8, and the right slot for 12, 14, 16 and 18.
                if (currentPhaseIndex == 5)
                {
                    retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                }
                else if (currentPhaseIndex == 2)
                {
                    retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                }
                else if (currentPhaseIndex == 12)
                {
                    retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                }
                else if (currentPhaseIndex == 7)
                {
                    retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                }
                else if (currentPhaseIndex == 4)
                {
                    retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                }
                else if (currentPhaseIndex == 14)
                {
                    retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                }
                else if (currentPhaseIndex == 1)
                {
                    retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                }
                else if (currentPhaseIndex == 6)
                {
                    retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                }
                else if (currentPhaseIndex == 16)
                {
                    retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                }
                else if (currentPhaseIndex == 3)
                {
                    retLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
                else if (currentPhaseIndex == 8)
                {
                    retLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
                else if (currentPhaseIndex == 18)
                {
                    retLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
            }

            return retLaneGroup;


        }

        /// <summary>
        /// Reports whether the node's network uses metric units. A null node, or a node without a
        /// network, gives false. The network is cast directly to TCNetwork, so a network object of
        /// another type throws InvalidCastException instead of returning false.
        /// </summary>
        public static bool IsMetric(TSSignal currentNode)
        {
            bool retval = false;

            if (currentNode == null)
            {
                return false;
            }

            if (currentNode.GetNodeNet() == null)
            {
                return false;
            }

            if (((TCNetwork)currentNode.GetNodeNet()).mIsMetric == true)
            {
                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Maps a phase index to the local approach slot it belongs to. Each approach owns its thru
        /// phase, the paired left phase and its right index; for example, 5, 2 and 12 all map to
        /// the approach with phase 2. Any other value, including 0 and 9, gives HCM_NOT_DEFINED.
        /// </summary>
        public static int LookupLocalApproachIndex(int currentIndex)
        {
            int localIndex = 0;

            if (currentIndex == 5 || currentIndex == 2 || currentIndex == 12)
            {
                localIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2;
            }
            else if (currentIndex == 7 || currentIndex == 4 || currentIndex == 14)
            {
                localIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4;
            }
            else if (currentIndex == 1 || currentIndex == 6 || currentIndex == 16)
            {
                localIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6;
            }
            else if (currentIndex == 3 || currentIndex == 8 || currentIndex == 18)
            {
                localIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8;
            }
            else
            {
                localIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }

            return localIndex;
        }

        /// <summary>
        /// Finds the position, 1 to 9, in currentNode.mApproachs of the node approach that matches
        /// the local approach for a phase, using AreApproachesEqual. Returns HCM_NOT_DEFINED for a
        /// null node, an empty local slot, or no match.
        /// </summary>
        public static int LookupCurrentNodeApproachID(HCM7th_SignalNodeData nodeData, TSSignal currentNode, int currentPhaseIndex)
        {
            int returnVal = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            int localApproachIndex = 0;


            if (currentNode == null)
            {
                return returnVal;
            }


            localApproachIndex = LookupLocalApproachIndex(currentPhaseIndex);
            // An unfilled local slot means there is nothing to match against the node's
            // approaches.
            if (nodeData.HCM7th_localApproaches[localApproachIndex] == null)
            {
                return returnVal;
            }


            // Positions are scanned from 1 upward, and the first match is returned.
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (AreApproachesEqual(currentNode.mApproachs[i], nodeData.HCM7th_localApproaches[localApproachIndex]))
                    {
                        returnVal = i;
                        return returnVal;
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Copies control phase ids from the slots into the ref arguments. Row 0, column 0 of the
        /// left slot's mControlPhaseIds becomes LeftProt, and row 1, column 0 becomes LeftPerm. Row
        /// 0, column 0 of the thru slot becomes ThruProt. An empty slot leaves its arguments
        /// unchanged, so callers must preset them, for example to 0.
        /// </summary>
        public static void AssignPhases(HCM7th_SignalNodeData nodeData, ref int LeftPerm, ref int LeftProt, ref int ThruProt, int localApproachIndex)
        {
            if (nodeData.HCM7th_localLeftLaneGroup[localApproachIndex] != null)
            {
                LeftProt = nodeData.HCM7th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
                LeftPerm = nodeData.HCM7th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[1, 0];

            }
            if (nodeData.HCM7th_localThruLaneGroup[localApproachIndex] != null)
            {
                ThruProt = nodeData.HCM7th_localThruLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
            }
        }

        /// <summary>
        /// An approach counts as split phased when its own phases make it split, when it has no
        /// opposing approach, or when the opposing approach is split. An empty slot gives false.
        /// For example, on a three-legged node, the leg whose opposite slot is empty counts as
        /// split even if its left and thru phases differ.
        /// </summary>
        public static bool IsLocalApproachSplit(HCM7th_SignalNodeData nodeData, int localApproachIndex)
        {
            if (nodeData.HCM7th_localApproaches[localApproachIndex] == null)
            {
                return false;
            }

            if (IsLocalApproachSplitByDefinition(nodeData, localApproachIndex) == true)
            {
                return true;
            }

            // The opposing slot is checked only after the approach's own test has failed.
            int oppositeSideLocalIndex = GetCorrespondingOppositeLocalApproachIndex(localApproachIndex);
            // A missing opposing approach, as on a three-legged node, is enough to treat this
            // approach as split.
            if (nodeData.HCM7th_localApproaches[oppositeSideLocalIndex] == null)
            {
                return true;
            }

            if (IsLocalApproachSplitByDefinition(nodeData, oppositeSideLocalIndex) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Local slots 1 and 3 face each other, as do 2 and 4. (i+2) mod 4 gives 1 to 3, 3 to 1, 4
        /// to 2, and 2 to 0, which becomes 4.
        /// </summary>
        public static int GetCorrespondingOppositeLocalApproachIndex(int localApproachIndex)
        {
            int thatApproachLocalIndex = ((localApproachIndex + 2) % 4);
            if (thatApproachLocalIndex == 0)
            {
                thatApproachLocalIndex = 4;
            }

            return thatApproachLocalIndex;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Split by definition means the left turn is protected in the same phase as the thru and
        /// has no permitted phase. So LeftProt equals ThruProt, LeftPerm is 0, and both protected
        /// phases are nonzero. For example, left protected 4, thru 4 and permitted 0 give true.
        /// Adding permitted phase 8, or an empty left slot that leaves LeftProt at 0, gives false.
        /// </summary>
        private static bool IsLocalApproachSplitByDefinition(HCM7th_SignalNodeData nodeData, int localAppraochIndex)
        {
            bool retVal = false;
            int LeftPerm = 0;
            int LeftProt = 0;
            int ThruProt = 0;

            // The zero starting values stand for no phase, so an empty slot can't pass the nonzero
            // test below.
            AssignPhases(nodeData, ref LeftPerm, ref LeftProt, ref ThruProt, localAppraochIndex);

            if ((LeftProt == ThruProt) && (LeftPerm == 0))
            {
                if ((LeftProt != 0) && (ThruProt != 0))
                {
                    retVal = true;
                }
            }

            return retVal;

        }

        /// <summary>
        /// Says whether any lane group on the approach carries the phase among its row-0 phase ids.
        /// Groups whose node turn type is one of the three right-turn overlap types are skipped.
        /// Such groups never count toward a phase's approach count or decide which approach fills a
        /// slot. Returns false for a null approach.
        /// </summary>
        private static bool DoesPhaseLookingForExistOnThisApproach(TSSignal currentNode, TCApproach currentApproach, int phaseLookingFor)
        {
            DirectionEnum dir = DirectionEnum.LN_NONE;
            if (currentApproach == null)
            {
                return false;
            }

            // Directions are tried from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2, and the first
            // qualifying group ends the search.
            for (dir = DirectionEnum.LN_LEFT_TURN_2; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
            {

                if (currentApproach.lngrps[(int)dir] != null)
                {
                    if (DoesPhaseExistOnCurrentLaneGroup(phaseLookingFor, currentApproach.lngrps[(int)dir]))
                    {
                        // The turn type is read from the node by approach id and direction, not
                        // from the lane group itself.
                        if ((currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, dir) != SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE) &&
                        (currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, dir) != SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE) &&
                        (currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, dir) != SIM_TurnTypeEnum.R_OVER_TURN_TYPE))
                        {
                            return true;
                        }
                    }
                }

            }
            return false;

        }

        /// <summary>
        /// Returns the first approach in positions 1 to 9 that carries the phase. Returns null for
        /// a null node or when there is no match. In this file it is called only after the count
        /// came out as exactly one, so the first match is the only one.
        /// </summary>
        private static TCApproach GetApproachWithCurrentPhase(int phaseLookingFor, TSSignal currentNode)
        {
            TCApproach returnApproach = null;
            if (currentNode == null)
            {
                return returnApproach;
            }

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[i], phaseLookingFor))
                    {
                        returnApproach = currentNode.mApproachs[i];
                        return returnApproach;
                    }
                }
            }

            return returnApproach;
        }

        /// <summary>
        /// Checks only row 0 of mControlPhaseIds, so a phase that appears only in another row is
        /// not found. A null lane group gives false.
        /// </summary>
        private static bool DoesPhaseExistOnCurrentLaneGroup(int phaseLookingFor, TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup == null)
            {
                return false;
            }

            // Columns 0 to 3 are checked, so up to four row-0 phases per lane group are seen.
            for (int i = 0; i <= 3; i++)
            {
                if (currentLaneGroup.laneGroupScenario.mControlPhaseIds[0, i] == phaseLookingFor)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts the approaches in positions 1 to 9 that carry the phase, using
        /// DoesPhaseLookingForExistOnThisApproach. currentNode must not be null here, since it is
        /// dereferenced without a check.
        /// </summary>
        private static int HowManyApproachesDoesCurrentPhaseOccurOn(int phaseLookedFor, TSSignal currentNode)
        {
            int returnVal = 0;

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[i], phaseLookedFor))
                    {
                        returnVal += 1;
                    }
                }
            }


            return returnVal;
        }

        /// <summary>
        /// Resets the actuated-coordination fields to their defaults, then fills them only for an
        /// actuated-coordinated controller. The returned error text is always empty.
        /// </summary>
        private static string GetActCoordParameters(TSSignal currentNode,
            HCM7th_SIGNAL_IN parameters)
        {
            string errorMsg = string.Empty;

            // The defaults mean not coordinated: flag 0, cycle 0 and both reference phases -1.
            parameters.IsActCoord = 0;
            parameters.ActCoordCycleLength = 0;
            parameters.RefPhase[0] = -1;
            parameters.RefPhase[1] = -1;


            // Only the actuated-coordinated controller type fills the fields. Every other control
            // type keeps the defaults set above.
            if (currentNode.GetControlType() == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                parameters.IsActCoord = 1;
                // The time plan cycle is divided by ten and rounded half away from zero. For
                // example, 905 becomes 90.5 and then 91, while 904 gives 90.4 and then 90.
                parameters.ActCoordCycleLength = (int)(Math.Round((currentNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10d),
                MidpointRounding.AwayFromZero));

                // Reference phases are read from positions 1 and 2 of mRingsRefPhaseIds into
                // RefPhase[0] and RefPhase[1].
                parameters.RefPhase[0] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[1];
                parameters.RefPhase[1] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[2];
            }

            return errorMsg;
        }

        #endregion
    }
}
