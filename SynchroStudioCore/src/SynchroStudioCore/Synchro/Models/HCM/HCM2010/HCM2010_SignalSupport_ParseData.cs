/*
 * Maps a signalized node's approaches and lane groups onto fixed local slots keyed by NEMA-style
 * phase numbers, and answers lookups against those slots for building HCM 2010 signal inputs.
 * IdentifyApproachesAndLaneGroupsAtCurrentIntersection fills nodeData's slot arrays, which hold
 * one approach plus a left, thru and right lane group per slot. It finds each slot's approach by
 * searching the node for thru phase i·2, or failing that for its paired left phase. The lookup
 * methods only read those arrays, so they reflect whichever node was last identified into that
 * nodeData. Phase indices follow one scheme throughout: even 2–8 are thrus, odd 1–7 are lefts, and
 * 12, 14, 16 and 18 are rights. ReadSynchroInput separately runs the input-gathering helpers in a
 * fixed order, and every error comes back as a non-empty string rather than an exception.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// A collection of static helpers with no state of its own. All state lives in the
    /// HCM2010_SignalNodeData passed in. Its slot arrays are indexed from 1, and within this class
    /// only IdentifyApproachesAndLaneGroupsAtCurrentIntersection writes to them.
    /// </summary>
    public class HCM2010_SignalSupportParseData
    {
        public HCM2010_SignalSupportParseData()
        {
        }

        

        /// <summary>
        /// Fills parameters by running seven gatherers in a fixed order: lanes and volumes, general
        /// inputs, phase settings, traffic characteristics, approach characteristics, calibration,
        /// then actuated-coordinated settings. Each gatherer returns an empty string on success.
        /// The first non-empty string is returned at once and the remaining gatherers are skipped,
        /// so on failure parameters is only partly filled. An empty string comes back only when
        /// every step succeeds.
        /// </summary>
        public static string ReadSynchroInput(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            string retString = string.Empty;
            retString = HCM2010_SignalSupportLanesAndVolumes.GetLanesAndVolumes(nodeData ,currentNode, ref parameters);

            // Only an exactly empty string counts as success here, so a null returned by a
            // gatherer would also stop the chain and be passed back to the caller.
            if (retString != string.Empty)
            {
                return retString;
            }

            retString = HCM2010_SignalSupportGeneralInputs.GetGeneralInputs(nodeData , currentNode, ref parameters);

            if (retString != string.Empty)
            {
                return retString;
            }

            retString = HCM2010_SignalSupportPhaseSettings.GetPhaseSettings(nodeData, currentNode, ref parameters);

            if (retString != string.Empty)
            {
                return retString;
            }

            retString = HCM2010_SignalSupportTrafficCharacteristics.GetTrafficCharacteristics(nodeData, currentNode, ref parameters);

            if (retString != string.Empty)
            {
                return retString;
            }

            retString = HCM2010_SIgnalSupportApproachCharacteristics.GetApproachCharacteristics(nodeData, currentNode, ref parameters);

            if (retString != string.Empty)
            {
                return retString;
            }

            // The calibration step receives only the node and parameters; it is the one gatherer
            // not given nodeData.
            retString = HCM2010_SignalSupportCalibrationParameters.GetCalibrationParameters(currentNode, ref parameters);

            if (retString != string.Empty)
            {
                return retString;
            }

            // GetActCoordParameters always returns an empty string, so its result is passed
            // straight through as the overall success value.
            retString = GetActCoordParameters(currentNode, ref parameters);

            return retString;

        }

        /// <summary>
        /// Assigns each local slot i an approach of the node, then sorts that approach's active
        /// lane groups into left, thru and right. Slot i is keyed to thru phase i·2 (slot 1 → phase
        /// 2, slot 4 → phase 8). When no approach carries that phase, the paired left phase from
        /// GetCorrespondingLeft is tried. It returns the non-NEMA message when a phase sits on two
        /// or more approaches, or when the filled slots don't match the node's laned approaches.
        /// Lane-group slots are cleared only in the final loop, so an early error return leaves the
        /// previous run's lane groups in place.
        /// </summary>
        public static string IdentifyApproachesAndLaneGroupsAtCurrentIntersection(HCM2010_SignalNodeData nodeData, TSSignal currentNode)
        {
            string retString = string.Empty;

            // numberOfApproaches is reused. It first counts the approaches that carry a phase, and
            // later counts the active lane groups on a single approach.
            int numberOfApproaches = 0;
            int numberOfPresentApproachesAtCurrentNode = 0;
            DirectionEnum apprLaneGroupIndex = DirectionEnum.LN_NONE;


            //We assume that for current intersection, we have 4 local approaches

            for (int i = 1; i <= HCM_CommonConstantsBase.NUMBER_OF_LOCAL_APPROACHES_IN_ANY_INTERSECTION; i++)
            {
                // Cleared so that a slot left unmatched below stays null. Both the slot count and
                // the lane-group pass later read null as "no approach in this slot".
                nodeData.HCM2010_localApproaches[i] = null;
            }


            for (int i = 1; i <= HCM_CommonConstantsBase.NUMBER_OF_LOCAL_APPROACHES_IN_ANY_INTERSECTION; i++)
            {
                // i*2 is the thru phase for slot i. An approach counts if any of its non-overlap
                // lane groups lists the phase in its control phases.
                numberOfApproaches = HowManyApproachesDoesCurrentPhaseOccurOn(i * 2, currentNode);

                //the current phase used on more than one approach
                if (numberOfApproaches > HCM_CommonConstantsBase.HCM_ONE)
                {
                    // Returned immediately, so this slot and every later slot remain null from the
                    // clearing loop.
                    retString = "HCM 2010 Research does not support Non-NEMA phasing.";
                    return retString;
                }
                //approach is found which uses the current phase as through
                if (numberOfApproaches == HCM_CommonConstantsBase.HCM_ONE)
                {
                    // Exactly one approach carries the thru phase, so it owns this slot.
                    // GetApproachWithCurrentPhase returns the first carrier in mApproachs order,
                    // which must be that same approach.
                    nodeData.HCM2010_localApproaches[i] = GetApproachWithCurrentPhase(i * 2, currentNode);
                }
                //Approach is not found which uses the current phase as through, 
                //so try to find an appraoch that uses current left (current thru +3)
                else
                {
                    // Fallback when no approach lists the thru phase. For example, slot 1 searches
                    // for phase 5 when phase 2 is found nowhere, and slot 3 searches for phase 1
                    // in place of phase 6.
                    numberOfApproaches = HowManyApproachesDoesCurrentPhaseOccurOn(GetCorrespondingLeft(i * 2), currentNode);

                    //when no approach is found, the current phase is not present at the intersection
                    if (numberOfApproaches != 0)
                    {

                        switch (numberOfApproaches)
                        {
                            //approach is found where the current phase is present as a left
                            case HCM_CommonConstantsBase.HCM_ONE:
                                // The same selection as in the thru case, but done by the left
                                // phase, so an approach with only a protected left can still claim
                                // the slot.
                                nodeData.HCM2010_localApproaches[i] = GetApproachWithCurrentPhase(GetCorrespondingLeft(i * 2), currentNode);
                                break;
                            //found more then one approach with desired phase present
                            default:
                                if (numberOfApproaches >= HCM_CommonConstantsBase.HCM_TWO)
                                {
                                    retString = "HCM 2010 Research does not support Non-NEMA phasing.";
                                    return retString;
                                }

                                break;
                        }
                    }
                }
            }


            for (int i = 1; i <= HCM_CommonConstantsBase.NUMBER_OF_LOCAL_APPROACHES_IN_ANY_INTERSECTION; i++)
            {
                if (nodeData.HCM2010_localApproaches[i] != null)
                {
                    numberOfPresentApproachesAtCurrentNode++;
                }
            }

            int numberOfApproachesAtCurrentIntersection = 0;

            // Counts the node's approaches at indices 1 through 9 that have at least one lane.
            // mApproachs is read at these indices here and in every other scan in this file, so
            // the array must hold at least ten entries.
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null && currentNode.mApproachs[i].GetNumberOfLanes() > 0)
                {
                    numberOfApproachesAtCurrentIntersection++;
                }
            }

            // Every laned approach must have landed in some slot, and the totals must agree. For
            // example, a node with three laned approaches where only phases 2, 4 and 6 are found
            // passes (3 = 3). Adding a fourth laned approach that carries neither phase 8 nor
            // phase 3 gives 3 ≠ 4 and the non-NEMA message.
            if (numberOfPresentApproachesAtCurrentNode != numberOfApproachesAtCurrentIntersection)
            {
                retString = "HCM 2010 Research does not support Non-NEMA phasing.";
                return retString;
            }



            //once we have found the desired approach, loop through its lane groups and find out which one belong to the current left thru or right lane groups
            for (int i = 1; i <= HCM_CommonConstantsBase.NUMBER_OF_LOCAL_APPROACHES_IN_ANY_INTERSECTION; i++)
            {
                // Reset before each slot's pass, so a slot with no approach, or with no active
                // groups, ends with all three lane groups null.
                nodeData.HCM2010_localLeftLaneGroup[i] = null;
                nodeData.HCM2010_localThruLaneGroup[i] = null;
                nodeData.HCM2010_localRightLaneGroup[i] = null;

                if (nodeData.HCM2010_localApproaches[i] != null)
                {
                    // Counts the active lane groups on this approach. A group is active if it has
                    // volume, has lanes, or is marked shared by settings. Groups that fail all
                    // three tests are ignored in every branch below.
                    numberOfApproaches = 0;

                    for (apprLaneGroupIndex = DirectionEnum.LN_LEFT_TURN_2; apprLaneGroupIndex <= DirectionEnum.LN_RIGHT_TURN_2; apprLaneGroupIndex++)
                    {
                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                            nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                            nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex].mIsSharedBySettings)
                            {
                                numberOfApproaches++;
                            }
                        }
                    }

                    //we know we have left , thru , right
                    if (numberOfApproaches == 3)
                    {
                        //our enum is set for LEFT_TURN_2 to start

                        for (apprLaneGroupIndex = DirectionEnum.LN_LEFT_TURN_2; apprLaneGroupIndex <= DirectionEnum.LN_RIGHT_TURN_2; apprLaneGroupIndex++)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex] != null &&
                                (nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex].mIsSharedBySettings))
                            {
                                //if left lane group is null assume its left first
                                if (nodeData.HCM2010_localLeftLaneGroup[i] == null)
                                {
                                    // With three active groups, positions are assigned purely by
                                    // enum order from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2. The first
                                    // active group becomes left, the second thru and the third
                                    // right, whichever enum positions they actually hold.
                                    nodeData.HCM2010_localLeftLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[i] == null)
                                {
                                    nodeData.HCM2010_localThruLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex];
                                }
                                else
                                {
                                    nodeData.HCM2010_localRightLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)apprLaneGroupIndex];
                                }
                            }
                        }
                    }
                    //we know we have first lane group thru then right
                    else if (numberOfApproaches == 2)
                    {
                        // Two active groups: each enum position is checked in a fixed order and
                        // normally fills its own movement. A second left-type or right-type group
                        // is pushed into the thru slot instead. For example, active LN_LEFT_TURN_2
                        // and LN_LEFT_TURN give left = LN_LEFT_TURN_2, thru = LN_LEFT_TURN and
                        // right = null.
                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mIsSharedBySettings)
                            {
                                nodeData.HCM2010_localThruLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU];
                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings)
                            {
                                nodeData.HCM2010_localLeftLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];                        
                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings)
                            {
                                // LN_LEFT_TURN_2 is checked first, so when both left positions are
                                // active, LN_LEFT_TURN finds the left slot taken and is stored as
                                // thru.
                                if (nodeData.HCM2010_localLeftLaneGroup[i] == null)
                                {
                                    nodeData.HCM2010_localLeftLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                                }
                                else
                                {
                                    nodeData.HCM2010_localThruLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                                }

                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings)
                            {
                                nodeData.HCM2010_localRightLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];                                
                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings)
                            {
                                // Mirrors the left case. LN_RIGHT_TURN_2 is checked before
                                // LN_RIGHT_TURN, so when both are active, RIGHT_TURN_2 becomes
                                // right and RIGHT_TURN becomes thru.
                                if (nodeData.HCM2010_localRightLaneGroup[i] == null)
                                {
                                    nodeData.HCM2010_localRightLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                                }
                                else
                                {
                                    nodeData.HCM2010_localThruLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                                }

                            }
                        }

                    }
                    //we know we have first lane group is left and second lane group is right
                    else if (numberOfApproaches == 1)
                    {
                        // One active group: each position writes straight to its own movement
                        // without yielding. For example, only LN_RIGHT_TURN active gives right
                        // set, with left and thru null.
                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings)
                            {
                                nodeData.HCM2010_localLeftLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];
                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings)
                            {
                                nodeData.HCM2010_localLeftLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU] != null)
                        {            
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU].mIsSharedBySettings )                
                            {
                                nodeData.HCM2010_localThruLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_THRU];
                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings)
                            {
                                nodeData.HCM2010_localRightLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                            }
                        }

                        if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if (nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > HCM_CommonConstantsBase.HCM_ZERO ||
                                nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings)
                            {
                                nodeData.HCM2010_localRightLaneGroup[i] = nodeData.HCM2010_localApproaches[i].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];
                            }
                        }

                    }
                    else if (numberOfApproaches != 0)
                    {
                        // A count of zero leaves all three groups null and adds no message. A
                        // count above three sets the movement-count message, but the loop still
                        // continues through the remaining slots, and the message is returned at
                        // the end.
                        if (numberOfApproaches < 0 || numberOfApproaches > 3)
                        {
                            retString = "HCM 2010 Research does not support the number of movements on current approach.";
                        }
                    }
                }
            }

            // Empty unless the movement-count message was set during the lane-group pass.
            return retString;
        }


        /// <summary>
        /// Reverse lookup: finds which slot and movement holds currentLaneGroup and returns its
        /// phase index. A left gives (i*2+3) mod 8, with 0 read as 8. A thru gives i*2, and a right
        /// gives i*2+10. For example, slot 3 yields left 1, thru 6 and right 16. Slots are scanned
        /// from 1 upward, checking left before thru before right, and the first field-equal match
        /// wins. It returns HCM_NOT_DEFINED for a null node or when nothing matches.
        /// </summary>
        public static int GetCurrentLocalIndex(HCM2010_SignalNodeData nodeData, TSSignal currentNode,
            TCLaneGroup currentLaneGroup)
        {
            int retIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;

            if (currentNode == null)
            {
                return retIndex;
            }

            //loop through local lane groups to find the input lane group, then determine the coresponding phase index
            for (int i = 1; i <= HCM_CommonConstantsBase.NUMBER_OF_LOCAL_APPROACHES_IN_ANY_INTERSECTION; i++)
            {

                // An empty left slot never matches, because AreLaneGroupsEqual returns false
                // whenever either side is null.
                if (AreLaneGroupsEqual(nodeData.HCM2010_localLeftLaneGroup[i], currentLaneGroup))
                {
                    if (HCM2010_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) && nodeData.HCM2010_localApproaches[GetCorrespondingOppositeLocalApproachIndex(i)] == null)
                    {
                        // Computed inline as (i*2+3) mod 8 with 0 mapped to 8. For example, slot 2
                        // gives 7 and slot 4 gives 11 mod 8 = 3.
                        retIndex = (i * 2 + 3) % 8;

                        if (retIndex == 0)
                        {
                            retIndex = 8;
                        }

                        return retIndex;
                    }
                    else
                    {
                        retIndex = GetCorrespondingLeft(i * 2);
                        return retIndex;
                    }

                }
                else if (AreLaneGroupsEqual(nodeData.HCM2010_localThruLaneGroup[i], currentLaneGroup))
                {
                    retIndex = i * 2;
                    return retIndex;
                }
                else if (AreLaneGroupsEqual(nodeData.HCM2010_localRightLaneGroup[i], currentLaneGroup))
                {
                    // Right phases sit 10 above the thru phase: slot 1 → 12 and slot 4 → 18.
                    retIndex = i * 2 + 10;
                    return retIndex;
                }
            }

            return retIndex;
        }

        //returns a corresponding left turn phase index, based on the thru phase index
        public static int GetCorrespondingLeft(int thruPhaseIndex)
        {
            //thru 2 -> left 5, thru 4 -> left 7, thru 6 -> left 1, thru 8 -> left 3
            int correspondingLeftPhaseIndex = (thruPhaseIndex + 3) % 8;

            // (thru+3) mod 8 is 0 only when thru+3 is a multiple of 8, as with an input of 5.
            // Phase numbers start at 1, so 0 is mapped to 8.
            if (correspondingLeftPhaseIndex == 0)
            {
                correspondingLeftPhaseIndex = 8;
            }

            return correspondingLeftPhaseIndex;
        }
        /// <summary>
        /// Compares by value, using source node, destination node and approach id, so separate
        /// objects describing the same approach compare equal. Two nulls count as equal; one null
        /// counts as unequal.
        /// </summary>
        public static bool AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach)
        {
            if (currentNodeApproach == null && localApproach == null)
            {
                return true;
            }
            if (currentNodeApproach == null && localApproach != null)
            {
                return false;
            }

            if (currentNodeApproach != null && localApproach == null)
            {
                return false;
            }

            // All three ids must match; matching source and destination nodes alone is not enough.
            if (currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId &&
                currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId &&
                currentNodeApproach.mApproachId == localApproach.mApproachId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares field by field: node, approach, direction, destination node and approach,
        /// volume, and lane count. Unlike AreApproachesEqual, a null on either side, or on both,
        /// returns false. This lets GetCurrentLocalIndex probe empty slots without producing a
        /// match. Because volume and lane count take part, a group whose volume differs from the
        /// slot's copy does not match it.
        /// </summary>
        public static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
        {
            if (firstLaneGroup == null || secondLaneGroup == null)
            {
                return false;
            }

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
        //in synchro, if left is permissive and thru protected, and a 3-leg intersection, and we are turning left/right, node left on opposite side of the octagon is not there.
        //the logic in the code however expects the right lane group still has to be there
        //because of that we need to check if we have thru present, if we dont skip the check for left or right where appropriate
        public static bool DoesCurrentLaneGroupExist(HCM2010_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings)
        {
            bool retBoolean = false;

            // LookupLocalApproachIndex turns the phase into its slot, so the terminating test
            // examines the approach that owns this phase.
            if (HCM2010_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) && HCM2010_SignalSupportGeneralInputs.IsCurrentApproachTerminating(nodeData, LookupLocalApproachIndex(currentPhaseIndex)))
            {

                if (HCM2010_SignalSupport_ParseDataUnit.CurrentApproachIsTerminatingWithThru(nodeData, currentPhaseIndex))
                {
                    return true;
                }

                if (flagPhaseSettings == true)
                {

                    // In this mode, either a left or a thru group on the phase's slot satisfies a
                    // thru phase.
                    if (currentPhaseIndex == 2)
                    {
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 4)
                    {
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 6)
                    {
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 8)
                    {
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 5 || currentPhaseIndex == 7 || currentPhaseIndex == 1 || currentPhaseIndex == 3)
                    {
                        retBoolean = false;
                    }
                }
                else
                {
                    if (currentPhaseIndex == 2 || currentPhaseIndex == 4 || currentPhaseIndex == 6 || currentPhaseIndex == 8)
                    {
                        retBoolean = false;
                    }
                    else if (currentPhaseIndex == 5)
                    {
                        // Each left phase reads the same slot LookupLocalApproachIndex gives it: 5
                        // the phase-2 slot, 7 the phase-4 slot, 1 the phase-6 slot and 3 the
                        // phase-8 slot.
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 7)
                    {
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 1)
                    {
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 3)
                    {
                        if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null || nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            retBoolean = true;
                        }
                    }
                    else if (currentPhaseIndex == 12 || currentPhaseIndex == 14 || currentPhaseIndex == 16 || currentPhaseIndex == 18)
                    {
                        // Right phases are handed to CheckIfRightLaneGroupExist, both here and in
                        // the ordinary branch below.
                        retBoolean = HCM2010_SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(nodeData, currentPhaseIndex);
                    }

                }
            }
            else
            {
                // Ordinary case: odd phases need a left group on their slot and even phases a thru
                // group, while right phases are delegated. Any other index returns false.
                if (currentPhaseIndex == 1)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 2)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 3)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 4)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 5)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 6)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 7)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 8)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        retBoolean = true;
                    }
                }
                else if (currentPhaseIndex == 12 || currentPhaseIndex == 14 || currentPhaseIndex == 16 || currentPhaseIndex == 18)
                {
                    retBoolean = HCM2010_SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(nodeData, currentPhaseIndex);
                }

            }

            return retBoolean;
        }

        /// <summary>
        /// Returns the slot lane group that a phase index stands for. It returns null when
        /// DoesCurrentLaneGroupExist reports none, so the two methods must agree on which phases
        /// count. On a terminating leg of a three-legged node, a left phase returns the slot's left
        /// group and a right phase returns the right group. A thru phase there prefers the left
        /// group and falls back to the thru group only when flagPhaseSettings is true. Otherwise a
        /// switch maps each of the twelve indices to one slot and movement.
        /// </summary>
        public static TCLaneGroup GetCurrentLaneGroup(HCM2010_SignalNodeData nodeData ,int currentPhaseIndex, bool flagPhaseSettings)
        {
            TCLaneGroup currentLaneGroup = null;
            

            // When the existence test fails, the lookup is skipped entirely and null is returned.
            if (DoesCurrentLaneGroupExist(nodeData, currentPhaseIndex, flagPhaseSettings))
            {
                if (HCM2010_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) && HCM2010_SignalSupportGeneralInputs.IsCurrentApproachTerminating(nodeData, LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    // Each of these four index groups belongs to one slot, matching the grouping
                    // in LookupLocalApproachIndex.
                    if (currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16)
                    {
                        if (currentPhaseIndex == 1)
                        {
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            // The left group is returned when present. With flagPhaseSettings
                            // false, a missing left yields null even if the slot has a thru group.
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] ?? (flagPhaseSettings ? nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] : null);
                        }
                        else if (currentPhaseIndex == 16)
                        {
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                    }
                    else if (currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18)
                    {
                        if (currentPhaseIndex == 3)
                        {
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] ?? (flagPhaseSettings ? nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] : null);
                        }
                        else if (currentPhaseIndex == 18)
                        {
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }
                    else if (currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12)
                    {
                        if (currentPhaseIndex == 5)
                        {
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 2)
                        {
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] ?? (flagPhaseSettings ? nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] : null);
                        }
                        else if (currentPhaseIndex == 12)
                        {
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                    }
                    else if (currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14)
                    {
                        if (currentPhaseIndex == 7)
                        {
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] ?? (flagPhaseSettings ? nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] : null);
                        }
                        else if (currentPhaseIndex == 14)
                        {
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                    }
                    else
                    {
                        if (flagPhaseSettings == true)
                        {
                            if (currentPhaseIndex == 2)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                            }
                            else if (currentPhaseIndex == 4)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                            }
                            else if (currentPhaseIndex == 6)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }

                            }
                            else if (currentPhaseIndex == 8)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                            else if (currentPhaseIndex == 5 || currentPhaseIndex == 7 || currentPhaseIndex == 1 || currentPhaseIndex == 3)
                            {
                                currentLaneGroup = null;
                            }
                            else
                            {
                                if (currentPhaseIndex == 12)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (currentPhaseIndex == 14)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (currentPhaseIndex == 16)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (currentPhaseIndex == 18)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                        }
                        else
                        {
                            if (currentPhaseIndex == 5)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                            }
                            else if (currentPhaseIndex == 7)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                            }
                            else if (currentPhaseIndex == 1)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                            }
                            else if (currentPhaseIndex == 3)
                            {
                                if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                            else if (currentPhaseIndex == 2 || currentPhaseIndex == 4 || currentPhaseIndex == 6 || currentPhaseIndex == 8)
                            {
                                currentLaneGroup = null;
                            }
                            else
                            {
                                if (currentPhaseIndex == 12)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (currentPhaseIndex == 14)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (currentPhaseIndex == 16)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (currentPhaseIndex == 18)
                                {
                                    currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                        }
                    }
                }
                else
                {

                    // Same pairing as LookupLocalApproachIndex: left 5, thru 2 and right 12 share
                    // the phase-2 slot, and likewise for the slots of phases 4, 6 and 8.
                    switch (currentPhaseIndex)
                    {
                        case 5:
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            break;
                        case 2:
                            currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            break;
                        case 12:
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            break;
                        case 7:
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            break;
                        case 4:
                            currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            break;
                        case 14:
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            break;
                        case 1:
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            break;
                        case 6:
                            currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            break;
                        case 16:
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            break;
                        case 3:
                            currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            break;
                        case 8:
                            currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            break;
                        case 18:
                            currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            break;
                        default:
                            break;
                    }
                }
            }

            return currentLaneGroup;

        }

        /// <summary>
        /// Returns false for a null node or a node without a network; otherwise it returns the
        /// network's mIsMetric flag.
        /// </summary>
        public static bool IsMetric(TSSignal currentNode)
        {
            bool isMetric = false;

            if(currentNode == null)
            {
                return false;
            }

            if (currentNode.GetNodeNet() == null)
            {
                return false;
            }


            if (currentNode.GetNodeNet().mIsMetric)
            {
                isMetric = true;
            }

            return isMetric;
        }

        /// <summary>
        /// Maps a phase index to its slot: {5, 2, 12} to the phase-2 slot, {7, 4, 14} to phase 4,
        /// {1, 6, 16} to phase 6 and {3, 8, 18} to phase 8. Anything else gives HCM_NOT_DEFINED.
        /// The left in each set is GetCorrespondingLeft of its thru, for example 2+3 = 5, which
        /// matches the fallback search during identification.
        /// </summary>
        public static int LookupLocalApproachIndex(int currentIndex)
        {
            int retIndex = 0;

            if (currentIndex == 5 || currentIndex == 2 || currentIndex == 12)
            {
                retIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2;
            }
            else if (currentIndex == 7 || currentIndex == 4 || currentIndex == 14)
            {
                retIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4;
            }
            else if (currentIndex == 1 || currentIndex == 6 || currentIndex == 16)
            {
                retIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6;
            }
            else if (currentIndex == 3 || currentIndex == 8 || currentIndex == 18)
            {
                retIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8;
            }
            else
            {
                retIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }


            return retIndex;
        }

        

        /// <summary>
        /// Returns the position (1 to 9) in currentNode.mApproachs of the approach stored in this
        /// phase's slot, matched by AreApproachesEqual. The result is an array index, not the
        /// approach's mApproachId. It returns HCM_NOT_DEFINED for a null node, an empty slot, or no
        /// match.
        /// </summary>
        public static int LookupCurrentNodeApproachID(HCM2010_SignalNodeData nodeData, TSSignal currentNode, int currentPhaseIndex)
        {
            int retApproachID = HCM_CommonConstantsBase.HCM_NOT_DEFINED;

            if (currentNode == null)
            {
                return retApproachID;
            }

            int localApproachIndex = LookupLocalApproachIndex(currentPhaseIndex);

            if (nodeData.HCM2010_localApproaches[localApproachIndex] == null)
            {
                return retApproachID;
            }

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    // The first match by ids wins; no reference comparison is made.
                    if (AreApproachesEqual(currentNode.mApproachs[i], nodeData.HCM2010_localApproaches[localApproachIndex]))
                    {
                        retApproachID = i;
                        return retApproachID;
                    }
                }
            }

            return retApproachID;

            
        }



        /// <summary>
        /// From the slot's left group, reads the protected left phase from
        /// mControlPhaseIds[INT_ARRAY_INDEX_0, INT_ARRAY_INDEX_0] and the permitted left from
        /// [INT_ARRAY_INDEX_1, INT_ARRAY_INDEX_0]. From its thru group, reads the protected thru
        /// phase at [INT_ARRAY_INDEX_0, INT_ARRAY_INDEX_0]. A missing group leaves the matching ref
        /// values exactly as the caller passed them in.
        /// </summary>
        public static void AssignPhases(HCM2010_SignalNodeData nodeData, ref int LeftPerm, ref int LeftProt, ref int ThruProt , int localApproachIndex)
        { 
            if(nodeData.HCM2010_localLeftLaneGroup[localApproachIndex] != null)
            {
                LeftProt = nodeData.HCM2010_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[HCM_CommonConstantsBase.INT_ARRAY_INDEX_0_SIGNAL_CALCS , HCM_CommonConstantsBase.INT_ARRAY_INDEX_0_SIGNAL_CALCS];
                LeftPerm = nodeData.HCM2010_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[HCM_CommonConstantsBase.INT_ARRAY_INDEX_1_SIGNAL_CALCS , HCM_CommonConstantsBase.INT_ARRAY_INDEX_0_SIGNAL_CALCS];
            }

            if (nodeData.HCM2010_localThruLaneGroup[localApproachIndex] != null)
            {
                ThruProt = nodeData.HCM2010_localThruLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[HCM_CommonConstantsBase.INT_ARRAY_INDEX_0_SIGNAL_CALCS, HCM_CommonConstantsBase.INT_ARRAY_INDEX_0_SIGNAL_CALCS];
            }

        }

        /// <summary>
        /// An approach counts as split if it, or its opposite slot, is split by definition, or if
        /// the opposite slot is empty. An empty slot itself returns false. For example, slot 1 with
        /// left and thru both protected on phase 2 and no permitted left is split.
        /// </summary>
        public static bool IsLocalApproachSplit(HCM2010_SignalNodeData nodeData, int localApproachIndex)
        {
            if(nodeData.HCM2010_localApproaches[localApproachIndex] == null)
            {
                return false;
            }

            if(IsLocalApproachSplitByDefinition(nodeData , localApproachIndex))
            {
                return true;
            }

            int oppApproachLocalIndex = GetCorrespondingOppositeLocalApproachIndex(localApproachIndex);

            // A missing opposite approach counts as split, for example a leg whose opposite slot
            // stayed null during identification.
            if(nodeData.HCM2010_localApproaches[oppApproachLocalIndex] == null)
            {
                return true;
            }

            if(IsLocalApproachSplitByDefinition(nodeData , oppApproachLocalIndex))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Finds the opposite slot by adding HCM_FOUR − HCM_TWO, wrapping modulo HCM_FOUR, and
        /// turning 0 into HCM_FOUR. With those constants at 4 and 2, this pairs slots 1↔3 and 2↔4,
        /// which are the slots of thru phases 2↔6 and 4↔8.
        /// </summary>
        public static int GetCorrespondingOppositeLocalApproachIndex(int localApproachIndex)
        {
            int oppApproachLocalIndex = (localApproachIndex + HCM_CommonConstantsBase.HCM_FOUR - HCM_CommonConstantsBase.HCM_TWO) % HCM_CommonConstantsBase.HCM_FOUR;

            if (oppApproachLocalIndex == 0)
            {
                oppApproachLocalIndex = HCM_CommonConstantsBase.HCM_FOUR;
            }

            return oppApproachLocalIndex;
        }

        #region Private Methods

        /// <summary>
        /// Split-phasing test: the left is protected on the same phase as the thru and has no
        /// permitted phase. Both phases must be non-zero, and the locals start at 0, so a slot
        /// lacking a left or thru group is never split. For example, LeftProt 4, LeftPerm 0 and
        /// ThruProt 4 gives true, while LeftPerm 8 gives false.
        /// </summary>
        private static bool IsLocalApproachSplitByDefinition(HCM2010_SignalNodeData nodeData , int localAppraochIndex)
        {
            bool retBoolean = false;
            int LeftPerm = 0;
            int LeftProt = 0;
            int ThruProt = 0;

            AssignPhases(nodeData , ref LeftPerm , ref LeftProt , ref ThruProt , localAppraochIndex);

            if(LeftProt == ThruProt && LeftPerm == 0 && LeftProt != 0 && ThruProt != 0)
            {
                retBoolean = true;
            }

            return retBoolean;
        }

        /// <summary>
        /// Returns true when some lane group of the approach lists the phase and is not one of the
        /// three overlap right-turn types. Groups are scanned in enum order from LN_LEFT_TURN_2 to
        /// LN_RIGHT_TURN_2. A group that holds the phase only as an overlap therefore does not tie
        /// that phase to this approach.
        /// </summary>
        private static bool DoesPhaseLookingForExistOnThisApproach(TSSignal currentNode, TCApproach currentApproach, int phaseLookingFor)
        {

            DirectionEnum apprLaneGroupIndex = DirectionEnum.LN_NONE;

            if (currentApproach == null)
            {
                return false;
            }

            for (apprLaneGroupIndex = DirectionEnum.LN_LEFT_TURN_2; apprLaneGroupIndex <= DirectionEnum.LN_RIGHT_TURN_2; apprLaneGroupIndex++)
            {
                //once we determine that the approach has the correct phase present, and if its not an over-lap, we can return true
                if (currentApproach.lngrps[(int)apprLaneGroupIndex] != null)
                {
                    if (DoesPhaseExistOnCurrentLaneGroup(phaseLookingFor, currentApproach.lngrps[(int)apprLaneGroupIndex]))
                    {
                        // The turn type is looked up on the node by approach id and lane-group
                        // position, once for each overlap type compared.
                        if (currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, apprLaneGroupIndex) != SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE &&
                        currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, apprLaneGroupIndex) != SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE &&
                        currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, apprLaneGroupIndex) != SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first approach in mApproachs[1..9] that carries the phase, or null for a
        /// null node or no match. Identification calls it only after the count came out as exactly
        /// one, so the first carrier is also the only one.
        /// </summary>
        private static TCApproach GetApproachWithCurrentPhase(int phaseLookingFor, TSSignal currentNode)
        {
            TCApproach retApproach = null;

            if (currentNode == null) { return retApproach; }

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[i], phaseLookingFor))
                    {
                        retApproach = currentNode.mApproachs[i];
                        return retApproach;
                    }
                }

            }

            return retApproach;
        }

        /// <summary>
        /// Checks the four entries of row 0 of mControlPhaseIds (columns 0 to 3); entries in other
        /// rows are not consulted.
        /// </summary>
        private static bool DoesPhaseExistOnCurrentLaneGroup(int phaseLookingFor, TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup == null)
            {
                return false;
            }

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
        /// Counts approaches, not lane groups, so an approach with several groups on the phase adds
        /// only one. Identification treats any count above one as non-NEMA phasing.
        /// </summary>
        private static int HowManyApproachesDoesCurrentPhaseOccurOn(int phaseLookedFor, TSSignal currentNode)
        {
            int retNumberOfApproaches = 0;

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {

                    if (DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[i], phaseLookedFor))
                    {
                        retNumberOfApproaches++;
                    }
                }
            }

            return retNumberOfApproaches;
        }

        /// <summary>
        /// Resets the coordination fields to not-coordinated defaults, then fills them only for an
        /// actuated-coordinated controller. The time-plan cycle is divided by 10 and rounded half
        /// away from zero, so 905 → 91 and 904 → 90. Reference phases come from the time plan's
        /// mRingsRefPhaseIds at UNIVERSAL_ARRAY_INDEX_1 and UNIVERSAL_ARRAY_INDEX_2. The method
        /// always returns an empty string.
        /// </summary>
        private static string GetActCoordParameters(TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            string retString = string.Empty;

            // Defaults are written first, so a node that isn't actuated-coordinated never keeps
            // values left from an earlier fill of the same parameters.
            parameters.IsActCoord = 0;
            parameters.ActCoordCycleLength = 0;
            parameters.RefPhase[0] = -1;
            parameters.RefPhase[1] = -1;

            if (currentNode.GetControlType() == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                parameters.IsActCoord = 1;
                // Rounding happens in double before the cast, so the int cast sees an
                // already-rounded value and drops nothing further.
                parameters.ActCoordCycleLength = (int)Math.Round(((double)currentNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10d), MidpointRounding.AwayFromZero);
                parameters.RefPhase[0] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[HCM_CommonConstantsBase.UNIVERSAL_ARRAY_INDEX_1];
                parameters.RefPhase[1] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[HCM_CommonConstantsBase.UNIVERSAL_ARRAY_INDEX_2];
            }

            return retString;
        }

        #endregion
    }
}
