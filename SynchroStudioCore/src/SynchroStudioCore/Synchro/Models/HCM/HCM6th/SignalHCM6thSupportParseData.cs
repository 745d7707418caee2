/*
 * Turns a signalized node's approaches and lane groups into the per-approach slots used by an HCM
 * 6th Edition signal analysis, and fills its input record.
 * IdentifyApproachesAndLaneGroupsAtCurrentIntersection finds the approach that carries thru phase
 * 2, 4, 6 or 8 (or else the paired left phase) for local approaches 1 to 4, then sorts each
 * approach's active lane groups into left, thru and right slots on nodeData. The lookup helpers
 * (GetCurrentLocalIndex, DoesCurrentLaneGroupExist, GetCurrentLaneGroup, IsLocalApproachSplit and
 * others) read those slots, so their answers reflect the last time the slots were filled.
 * ReadSynchroInput runs the input readers in a fixed order; each returns an error message, and the
 * first non-empty one stops the chain. Errors travel as strings rather than exceptions, and an
 * empty string means success.
 */
using System;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    /// <summary>
    /// Static helpers whose only shared state is the HCM6th_SignalNodeData passed in; its local
    /// approach and lane group arrays are used from index 1 up to HCM_MAX_LOCAL_APPROACHES.
    /// </summary>
    public class SignalHCM6thSupportParseData
    {
        /// <summary>
        /// Carries no state, since every member is static; callers use the class name directly.
        /// </summary>
        public SignalHCM6thSupportParseData()
        {
        }

        /// <summary>
        /// Fills parameters from nodeData and currentNode in a fixed order: lanes and volumes,
        /// general inputs, phase settings, traffic characteristics, approach characteristics,
        /// calibration, then actuated-coordinated settings. Each reader returns an empty string on
        /// success or a message; the first message is returned at once and the later readers are
        /// skipped, so parameters may be only partly filled when a message comes back. bShowErr is
        /// forwarded only to the phase settings reader.
        /// </summary>
        public static string ReadSynchroInput( HCM6th_SignalNodeData nodeData, TSSignal currentNode, HCM6th_SIGNAL_IN parameters, bool bShowErr = true )
        {
            // Stays empty unless a reader reports a problem; the caller tests it against
            // string.Empty.
            string strResult = string.Empty;

            // Each reader receives parameters by ref, so a reader that replaces the object hands
            // the new one to every later reader in this method.
            strResult = HCM6th_SignalSupportLanesAndVolumes.GetLanesAndVolumes( nodeData, currentNode, ref parameters );
            if (strResult != string.Empty) return strResult;

            strResult = HCM6th_SignalSupportGeneralInputs.GetGeneralInputs( nodeData, currentNode, ref parameters );
            if (strResult != string.Empty) return strResult;

            // Only this reader gets bShowErr, letting callers turn its error reporting on or off
            // without affecting the other steps.
            strResult = HCM6th_SignalSupportPhaseSettings.GetPhaseSettings( nodeData, currentNode, ref parameters, bShowErr );
            if (strResult != string.Empty) return strResult;

            strResult = HCM6th_SignalSupportTrafficCharacteristics.GetTrafficCharacteristics( nodeData, currentNode, ref parameters );
            if (strResult != string.Empty) return strResult;

            strResult = HCM6th_SignalSupportApproachCharacteristics.GetApproachCharacteristics( nodeData, currentNode, ref parameters );
            if (strResult != string.Empty) return strResult;

            // The calibration reader takes only the node, not nodeData.
            strResult = HCM6th_SignalSupportCalibrationParameters.GetCalibrationParameters( currentNode, ref parameters );
            if (strResult != string.Empty) return strResult;

            // Last step; it resets and then possibly sets the actuated-coordinated fields, and it
            // always returns an empty string, so any message the caller sees comes from an earlier
            // reader.
            strResult = GetActCoordParameters( currentNode, parameters );
            if (strResult != string.Empty) return strResult;

            // Reached only when every step returned an empty string, so the result here is always
            // empty.
            return strResult;
        } 

        /// <summary>
        /// Builds the local view of the node: slots 1 to 4 of HCM6th_localApproaches get the
        /// approach carrying thru phase 2, 4, 6 or 8, falling back to the paired left phase 5, 7, 1
        /// or 3, and each found approach then has its active lane groups sorted into left, thru and
        /// right slots. Returns a message when a phase sits on more than one approach, when the
        /// found approaches do not match the node's laned approaches, or when an approach has more
        /// than three active lane groups; otherwise an empty string.
        /// </summary>
        public static string IdentifyApproachesAndLaneGroupsAtCurrentIntersection( HCM6th_SignalNodeData nodeData, TSSignal currentNode )
        { 
            string strResult = string.Empty;
            // Reused for three different counts: approaches carrying a phase, filled local slots,
            // and active lane groups on one approach.
            int Count = 0;
            int CounterNonNULL = 0;
            DirectionEnum eDir = DirectionEnum.LN_NONE;

            // Clears the approach slots so an approach found on an earlier call cannot survive
            // into this one; the lane group slots are reset only in the last loop, so an early
            // return below leaves them as an earlier call set them.
            for (int localIndex = 1; localIndex <= 4; localIndex++)
                nodeData.HCM6th_localApproaches[localIndex] = null;

            for (int localApproachIndex = 1; localApproachIndex <= HCM_CommonConstantsBase.HCM_MAX_LOCAL_APPROACHES; localApproachIndex++)
            { 
                // The thru phase for a slot is twice its index: slot 1 looks for phase 2, slot 4
                // for phase 8. A count above one means that phase is served on several approaches,
                // which is rejected.
                Count = HowManyApproachesDoesCurrentPhaseOccurOn( localApproachIndex * 2, currentNode );
                if (Count > 1)
                {
                    strResult = "HCM 6th Edition methodology does not support Non-NEMA phasing.";
                    return strResult;
                }
                else if (Count == 1)
                {
                    // Exactly one approach carries the thru phase, so it becomes this slot;
                    // GetApproachWithCurrentPhase returns that same single match.
                    nodeData.HCM6th_localApproaches[localApproachIndex] = GetApproachWithCurrentPhase( localApproachIndex * 2, currentNode );
                }
                else
                {
                    // No approach carries the thru phase, so the slot is filled from the paired
                    // left phase instead; for slot 3, GetCorrespondingLeft(6) gives (6 + 3) % 8 =
                    // 1. A count of zero here leaves the slot null.
                    Count = HowManyApproachesDoesCurrentPhaseOccurOn( GetCorrespondingLeft( localApproachIndex * 2 ), currentNode );
                    if (Count != 0)
                    {
                        if (Count == 1)
                        { 
                            nodeData.HCM6th_localApproaches[localApproachIndex] = GetApproachWithCurrentPhase( GetCorrespondingLeft( localApproachIndex * 2 ), currentNode );
                        }
                        else if (Count >= 2)
                        {
                            strResult = "HCM 6th Edition methodology does not support Non-NEMA phasing.";
                            return strResult;
                        }
                    }
                }
            }

            // Counts how many local slots ended up filled.
            Count = 0;
            for (int localIndex = 1; localIndex <= HCM_CommonConstantsBase.HCM_MAX_LOCAL_APPROACHES; localIndex++)
            {
                if (nodeData.HCM6th_localApproaches[localIndex] != null)
                    Count++;
            }

            CounterNonNULL = 0;
            // Counts node approaches in slots 1 to 9 that exist and have at least one lane, to
            // compare with the filled local slots.
            for (int index = 1; index <= 9; index++)
            {
                if ((currentNode.mApproachs[index] != null) && (currentNode.mApproachs[index].GetNumberOfLanes() > 0))
                    CounterNonNULL++;
            }

            // The counts must match; a laned node approach that carries none of the looked-for
            // thru or left phases makes them differ. Example: three laned approaches but only two
            // filled slots fails here.
            if (Count != CounterNonNULL)
            {
                strResult = "HCM 6th Edition methodology does not support Non-NEMA phasing.";
                return strResult;
            }

            // Second pass over the slots: the three lane group slots are reset for every index,
            // including empty ones, and then filled only when the approach slot is set.
            for (int localApproachIndex = 1; localApproachIndex <= HCM_CommonConstantsBase.HCM_MAX_LOCAL_APPROACHES; localApproachIndex++)
            {
                nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] = null;
                nodeData.HCM6th_localThruLaneGroup[localApproachIndex] = null;
                nodeData.HCM6th_localRightLaneGroup[localApproachIndex] = null;

                if (nodeData.HCM6th_localApproaches[localApproachIndex] != null)
                {
                    Count = 0;
                    // A lane group counts as active when it has volume, has lanes, or is marked
                    // shared by settings; inactive ones take no slot. The loop steps through every
                    // direction value from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2 in enum order.
                    for (eDir = DirectionEnum.LN_LEFT_TURN_2; eDir <= DirectionEnum.LN_RIGHT_TURN_2; (eDir)++)
                    {
                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir].mIsSharedBySettings == true ))
                                Count++;
                        }
                    }

                    // With three active groups they are placed by position, not by direction: the
                    // first active one in enum order goes to left, the second to thru, the third
                    // to right.
                    if (Count == 3)
                    { 
                        for (eDir = DirectionEnum.LN_LEFT_TURN_2; eDir <= DirectionEnum.LN_RIGHT_TURN_2; (eDir)++)
                        {
                            // Repeats the activity test from the counting loop so that exactly the
                            // counted groups are placed.
                            if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir] != null &&
                                ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir].mIsSharedBySettings == true )))
                            {
                                if (nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] == null)
                                    nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir];
                                else if (nodeData.HCM6th_localThruLaneGroup[localApproachIndex] == null)
                                    nodeData.HCM6th_localThruLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir];
                                else
                                    nodeData.HCM6th_localRightLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)eDir];
                            }
                        }
                    }
                    else if (Count == 2)
                    {
                        // With two active groups each direction goes to its own slot, and
                        // LN_LEFT_TURN or LN_RIGHT_TURN spills into thru when left or right is
                        // already taken. Example: LN_LEFT_TURN_2 and LN_LEFT_TURN active gives
                        // left = LN_LEFT_TURN_2 and thru = LN_LEFT_TURN, with right left null.
                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localThruLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU];
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings == true ))
                            {
                                // LN_LEFT_TURN_2 was checked first, so if it already took the left
                                // slot this group is placed in thru instead.
                                if (nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] == null)
                                    nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                                else
                                    nodeData.HCM6th_localThruLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                            }
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localRightLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings == true ))
                            {
                                // LN_RIGHT_TURN_2 was checked first, so if it already took the
                                // right slot this group is placed in thru instead.
                                if (nodeData.HCM6th_localRightLaneGroup[localApproachIndex] == null)
                                    nodeData.HCM6th_localRightLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                                else
                                    nodeData.HCM6th_localThruLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                            }
                        }
                    }
                    else if (Count == 1)
                    {
                        // With one active group it lands in the slot of its own direction: either
                        // left direction fills left, LN_THRU fills thru, either right direction
                        // fills right.
                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_LEFT_TURN];
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localThruLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_THRU];
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localRightLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                        }

                        if (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if ((nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0) ||
                                ( nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings == true ))
                                nodeData.HCM6th_localRightLaneGroup[localApproachIndex] = nodeData.HCM6th_localApproaches[localApproachIndex].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];
                        }
                    }
                    else if (Count != 0)
                    {
                        // More than three active groups sets the message but does not stop the
                        // loop; later slots are still filled and the message is returned at the
                        // end. A count of zero leaves all three lane group slots of the approach
                        // null.
                        if ((Count < 0) || (Count > 3))
                        {
                            strResult = "HCM 6th Edition methodology does not support the number of movements on approach.";
                        }
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// Maps a lane group back to its phase-style index by finding the local slot holding an
        /// equal lane group (compared by value through AreLaneGroupsEqual): a left slot gives the
        /// paired left phase, a thru slot gives 2 × slot, a right slot gives 2 × slot + 10. Slots
        /// are searched from 1 upward, left before thru before right, and the first match wins.
        /// Returns HCM_NOT_DEFINED when currentNode is null or nothing matches.
        /// </summary>
        public static int GetCurrentLocalIndex( HCM6th_SignalNodeData nodeData, TSSignal currentNode, TCLaneGroup currentLaneGroup )
        {
            int currentLocalIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            if (currentNode == null)
                return currentLocalIndex;

            for (int localApproachIndex = 1; localApproachIndex <= HCM_CommonConstantsBase.HCM_MAX_LOCAL_APPROACHES; localApproachIndex++)
            {
                // A null slot never matches, because AreLaneGroupsEqual returns false on null.
                if (AreLaneGroupsEqual(nodeData.HCM6th_localLeftLaneGroup[localApproachIndex], currentLaneGroup))
                {
                    // Three-legged node with no opposite approach: the index is computed directly
                    // as (2 × slot + 3) % 8, e.g. slot 3 gives 9 % 8 = 1.
                    if ((HCM6th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) == true) && (nodeData.HCM6th_localApproaches[GetCorrespondingOppositeLocalApproachIndex( localApproachIndex )] == null))
                    {
                        currentLocalIndex = ((localApproachIndex * 2) + 3) % 8;
                        if (currentLocalIndex == 0)
                            currentLocalIndex = 8;
                        return currentLocalIndex;
                    }

                    // Otherwise the left index comes from GetCorrespondingLeft, e.g. slot 1 → thru
                    // 2 → left 5.
                    currentLocalIndex = GetCorrespondingLeft( localApproachIndex * 2 );
                    return currentLocalIndex;
                }
                else if (AreLaneGroupsEqual(nodeData.HCM6th_localThruLaneGroup[localApproachIndex], currentLaneGroup))
                {
                    // Thru lane groups take the slot's own thru phase, e.g. slot 2 gives 4.
                    currentLocalIndex = localApproachIndex * 2;
                    return currentLocalIndex;
                }
                else if (AreLaneGroupsEqual(nodeData.HCM6th_localRightLaneGroup[localApproachIndex], currentLaneGroup))
                {
                    // Right lane groups are numbered 10 above the thru phase: slot 1 gives 12,
                    // slot 4 gives 18.
                    currentLocalIndex = (localApproachIndex * 2) + 10;
                    return currentLocalIndex;
                }                
            }
            return currentLocalIndex;
        }

        /// <summary>
        /// Pairs a thru phase with its left phase by adding 3 modulo 8: 2 → 5, 4 → 7, 6 → 1, 8 → 3.
        /// A result of 0 is mapped to 8 so outputs stay in 1 to 8.
        /// </summary>
        public static int GetCorrespondingLeft( int thruPhaseIndex )
        {
            int leftPhaseIndex = (thruPhaseIndex + 3) % 8;
            if (leftPhaseIndex == 0)
                leftPhaseIndex = 8;

            return leftPhaseIndex;
        }
        
        /// <summary>
        /// Two nulls count as equal and a single null as unequal; otherwise approaches match on
        /// source node id, destination node id and approach id, so two separate objects with the
        /// same ids are equal.
        /// </summary>
        public static bool AreApproachesEqual( TCApproach currentNodeApproach, TCApproach localApproach )
        {
            if ((currentNodeApproach == null) && (localApproach == null))
                return true;
            else if ((currentNodeApproach == null) && (localApproach != null))
                return false;
            else if ((currentNodeApproach != null) && (localApproach == null))
                return false;
            else
            {
                if ((currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId) &&
                    (currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId) &&
                    (currentNodeApproach.mApproachId == localApproach.mApproachId))
                    return true;
            }
            return false;
        }

        public static bool AreLaneGroupsEqual( TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup )
        {
            // Unlike AreApproachesEqual, a null on either side, including both, gives false, so an
            // empty slot never matches anything.
            if ((firstLaneGroup == null) || (secondLaneGroup == null))
                return false;

            // Node, approach, direction, destination node and destination approach must all agree
            // before the scenario values are compared.
            if (firstLaneGroup.mLaneGroupNodeId != secondLaneGroup.mLaneGroupNodeId)
                return false;
            if (firstLaneGroup.mLaneGroupApproachId != secondLaneGroup.mLaneGroupApproachId)
                return false;
            if (firstLaneGroup.mLaneGroupDirection != secondLaneGroup.mLaneGroupDirection)
                return false;
            if (firstLaneGroup.mDestinationNodeId != secondLaneGroup.mDestinationNodeId)
                return false;
            if (firstLaneGroup.mDestinationApproachId != secondLaneGroup.mDestinationApproachId)
                return false;
            // Volume and lane count are compared too, so two lane groups with the same ids but
            // different volume or lanes are treated as different.
            if (firstLaneGroup.laneGroupScenario.mLaneGroupVolume != secondLaneGroup.laneGroupScenario.mLaneGroupVolume)
                return false;
            if (firstLaneGroup.mLaneGroupLanesNumber != secondLaneGroup.mLaneGroupLanesNumber)
                return false;

            return true;
        }

        /// <summary>
        /// Tells whether a lane group exists for a phase-style index (left 1/3/5/7, thru 2/4/6/8,
        /// right 12/14/16/18) by checking the slots filled by
        /// IdentifyApproachesAndLaneGroupsAtCurrentIntersection. On a three-legged node whose
        /// approach for this index is terminating, the approach's lane group is reported under the
        /// thru index when flagPhaseSettings is true and under the left index otherwise. An index
        /// outside these sets gives false.
        /// </summary>
        public static bool DoesCurrentLaneGroupExist( HCM6th_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings )
        {
            bool bExists = false;
            // The approach is found from the index's group through LookupLocalApproachIndex, so
            // left, thru and right indexes of one group all test the same approach.
            if( (HCM6th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged( nodeData ) == true ) &&
                (HCM6th_SignalSupportGeneralInputs.IsCurrentApproachTerminating( nodeData, LookupLocalApproachIndex( currentPhaseIndex ) ) == true ) )
            {
                // When the helper reports a terminating approach with thru for this index, the
                // answer is true regardless of flagPhaseSettings.
                if (HCM6th_SignalSupport_ParseDataUnit.CurrentApproachIsTerminatingWithThru( nodeData, currentPhaseIndex )  == true) return true;

                if (flagPhaseSettings == true)
                {
                    // Phase settings view: a thru index exists when its approach has either a left
                    // or a thru lane group; left indexes report false, and right indexes match no
                    // branch and also report false.
                    if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
                            bExists = true;
                    }
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
                            bExists = true;
                    }
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
                            bExists = true;
                    }
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
                            bExists = true;
                    }
                    else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3 ) ||
                             (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7 ))
                        bExists = false;
                    
                    return bExists;
                }
                else
                {
                    // Other view: thru indexes report false and the paired left index stands for
                    // the approach instead, e.g. index 5 checks the left or thru slot of the
                    // approach with phase 2; right indexes defer to CheckIfRightLaneGroupExist.
                    if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4) ||
                            (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8))
                        bExists = false;

                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
                            bExists = true;
                    }
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
                            bExists = true;
                    }
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
                            bExists = true;
                    }
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3)
                    {
                        if ((nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null) ||
                            ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
                            bExists = true;
                    }
                    else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14) ||
                             (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18))
                        bExists = HCM6th_SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist( nodeData, currentPhaseIndex );

                    return bExists;
                }
            }
            else
            {
                // Regular approach: left indexes check the left slot of the paired approach (1 →
                // phase 6 approach, 3 → phase 8, 5 → phase 2, 7 → phase 4) and thru indexes check
                // the thru slot of their own approach.
                if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1)
                {
                    if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        bExists = true;
                }
                else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2)
                {
                    if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        bExists = true;
                }
                else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3)
                {
                    if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        bExists = true;
                }
                else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4)
                {
                    if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        bExists = true;
                }
                else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5)
                {
                    if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        bExists = true;
                }
                else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6)
                {
                    if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        bExists = true;
                }
                else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7)
                {
                    if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        bExists = true;
                }
                else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8)
                {
                    if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        bExists = true;
                }
                else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14) ||
                         (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18))
                    bExists = HCM6th_SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist( nodeData, currentPhaseIndex );
            }

            // Stays false for any index that no branch above handled.
            return bExists;
        }

        /// <summary>
        /// Returns the lane group for a phase-style index, picking the approach through the
        /// HCM_INDEX_OF_APPROACH_WITH_PHASE_* constants and then the left, thru or right slot. It
        /// first asks DoesCurrentLaneGroupExist, so any index that method rejects yields null.
        /// </summary>
        public static TCLaneGroup GetCurrentLaneGroup( HCM6th_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings )
        {
            TCLaneGroup resultLaneGroup = null;

            if (DoesCurrentLaneGroupExist( nodeData, currentPhaseIndex, flagPhaseSettings ) == true)
            { 
                // Same terminating-approach test as DoesCurrentLaneGroupExist, so both methods
                // choose the same branch for a given index.
                if ((HCM6th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged( nodeData ) == true) && (HCM6th_SignalSupportGeneralInputs.IsCurrentApproachTerminating( nodeData, LookupLocalApproachIndex( currentPhaseIndex ) ) == true))
                { 
                    // On a terminating approach the left slot is preferred for both the left and
                    // the thru index; the thru slot is used only for the thru index, only when the
                    // left slot is empty and only with flagPhaseSettings. Example: index 6 with no
                    // left group and the flag set returns the thru slot of the phase 6 approach.
                    if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16 ))
                    {
                        if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] ?? (flagPhaseSettings ? nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] : null);
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    }
                    else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18 ))
                    {
                        if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] ?? (flagPhaseSettings ? nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] : null);
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }                    
                    else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12 ))
                    {
                        if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] ?? (flagPhaseSettings ? nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] : null);
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                    }
                    else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14 ))
                    {
                        if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4)
                            resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] ?? (flagPhaseSettings ? nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] : null);
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }
                    else if (flagPhaseSettings == true)
                    {
                        // With flagPhaseSettings a thru index takes the left slot or, failing
                        // that, the thru slot; left indexes give null and right indexes give the
                        // right slot of their approach.
                        if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2)
                        {
                            if ( nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null )
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            else if ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null )
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4)
                        {
                            if ( nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null )
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            else if ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null )
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6)
                        {
                            if ( nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null )
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            else if ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null )
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8)
                        {
                            if ( nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null )
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            else if ( nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null )
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3 ) ||
                                 (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5 ) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7 ))
                            resultLaneGroup = null;

                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12 )
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }
                    else
                    {
                        // Without the flag the roles flip: a left index takes the left or thru
                        // slot of its paired approach, thru indexes give null, and right indexes
                        // give the right slot.
                        if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if ((currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4) ||
                                 (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6) || (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8))
                            resultLaneGroup = null;

                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18)
                            resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }
                }
                else
                {
                    // Regular approach: a plain lookup where each left index reads the left slot,
                    // each thru index the thru slot and each right index the right slot of the
                    // approach owning that group; any other index leaves the result null.
                    if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5)
                        resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2)
                        resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12)
                        resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7)
                        resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4)
                        resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14)
                        resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1)
                        resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6)
                        resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16)
                        resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3)
                        resultLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8)
                        resultLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    else if (currentPhaseIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18)
                        resultLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
            }
            return resultLaneGroup;
        }

        /// <summary>
        /// True only when the node has a network whose mIsMetric flag is set; a null node or a null
        /// network gives false.
        /// </summary>
        public static bool IsMetric( TSSignal currentNode )
        {
            bool nodeIsMetric = false;
            if (currentNode == null)
                return false;

            if (currentNode.GetNodeNet() == null)
                return false;

            if ((currentNode.GetNodeNet() as TCNetwork).mIsMetric == true)
                nodeIsMetric = true;

            return nodeIsMetric;
        }
                
        /// <summary>
        /// Maps a phase-style index to the local approach constant of its group: {5, 2, 12}, {7, 4,
        /// 14}, {1, 6, 16} and {3, 8, 18}. Any other index gives HCM_NOT_DEFINED.
        /// </summary>
        public static int LookupLocalApproachIndex( int currentIndex )
        {
            int localApproachIndex = 0;

            if ((currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_5 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_2 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_12 ))
                localApproachIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2;
            else if ((currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_7 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_4 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_14 ))
                localApproachIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4;
            else if ((currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_1 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_6 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_16 ))
                localApproachIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6;
            else if ((currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_3 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_8 ) || (currentIndex == HCM_CommonConstantsBase.HCM_PHASE_INDEX_18 ))
                localApproachIndex = HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8;
            else
                localApproachIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            
            return localApproachIndex;
        }

        /// <summary>
        /// Finds the node's own approach number (slot 1 to 9 of mApproachs) for the local approach
        /// owning a phase-style index, comparing ids through AreApproachesEqual; the first matching
        /// slot wins. Returns HCM_NOT_DEFINED when the node is null, the local slot is empty or
        /// nothing matches.
        /// </summary>
        public static int LookupCurrentNodeApproachID( HCM6th_SignalNodeData nodeData, TSSignal currentNode, int currentPhaseIndex )
        {
            int currentNodeApproachId = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            int localApproachIndex = 0;

            if (currentNode == null)
                return currentNodeApproachId;
            
            localApproachIndex = LookupLocalApproachIndex( currentPhaseIndex );
            // An empty local slot means IdentifyApproachesAndLaneGroupsAtCurrentIntersection found
            // no approach for this group.
            if (nodeData.HCM6th_localApproaches[localApproachIndex] == null)
                return currentNodeApproachId;

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (AreApproachesEqual( currentNode.mApproachs[i], nodeData.HCM6th_localApproaches[ localApproachIndex ] ) == true)
                    {
                        currentNodeApproachId = i;
                        return currentNodeApproachId;
                    }
                }
            }

            return currentNodeApproachId;
        }
        
        /// <summary>
        /// Copies entry [0, 0] of the left lane group's mControlPhaseIds into LeftProt and entry
        /// [1, 0] into LeftPerm, and entry [0, 0] of the thru lane group into ThruProt. A missing
        /// lane group leaves its ref values untouched, so callers seed them first.
        /// </summary>
        public static void AssignPhases( HCM6th_SignalNodeData nodeData, ref int LeftPerm, ref int LeftProt, ref int ThruProt, int localApproachIndex )
        {
            if (nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] != null)
            {
                LeftProt = nodeData.HCM6th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
                LeftPerm = nodeData.HCM6th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[1, 0];
            }

            if (nodeData.HCM6th_localThruLaneGroup[localApproachIndex] != null)
                ThruProt = nodeData.HCM6th_localThruLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
        }

        /// <summary>
        /// An approach is treated as split when it is split by definition, when its opposite local
        /// slot is empty, or when the opposite approach is split by definition. An empty slot for
        /// localApproachIndex itself gives false. Example: slot 1 filled with slot 3 empty is
        /// split.
        /// </summary>
        public static bool IsLocalApproachSplit( HCM6th_SignalNodeData nodeData, int localApproachIndex )
        {
            int oppApproachIndex = 0;

            if (nodeData.HCM6th_localApproaches[localApproachIndex] == null)
                return false;
            
            if (IsLocalApproachSplitByDefinition( nodeData, localApproachIndex ) == true)
                return true;
            
            // The opposite slot is checked after the approach's own test, so an approach facing
            // nothing counts as split even when its own phases would not.
            oppApproachIndex = GetCorrespondingOppositeLocalApproachIndex( localApproachIndex );
            if (nodeData.HCM6th_localApproaches[oppApproachIndex] == null)
                return true;
            
            if (IsLocalApproachSplitByDefinition( nodeData, oppApproachIndex ) == true)
                 return true;

            return false;
        }

        /// <summary>
        /// (i + 2) % 4 with 0 mapped to 4 pairs slots 1 ↔ 3 and 2 ↔ 4; e.g. 2 gives 4 % 4 = 0,
        /// returned as 4.
        /// </summary>
        public static int GetCorrespondingOppositeLocalApproachIndex( int localApproachIndex )
        {
            int oppApproachIndex = ((localApproachIndex + 2) % 4);
            if (oppApproachIndex == 0)
                oppApproachIndex = 4;
            
            return oppApproachIndex;
        }

        /// <summary>
        /// Split means the left and thru lane groups share the same nonzero entry [0, 0] and the
        /// left has no entry at [1, 0]. Example: left 4 and 0, thru 4 gives true; a left [1, 0] of
        /// 3 gives false. With no left lane group the zero seeds remain, so the result is false.
        /// </summary>
        private static bool IsLocalApproachSplitByDefinition( HCM6th_SignalNodeData nodeData, int localAppraochIndex )
        {
            bool returnValue = false;
            int leftPermPhase = 0;
            int leftProtPhase = 0;
            int thruProtPhase = 0;

            AssignPhases( nodeData, ref leftPermPhase, ref leftProtPhase, ref thruProtPhase, localAppraochIndex );

            if ((leftProtPhase == thruProtPhase) && (leftPermPhase == 0) && (leftProtPhase != 0) && (thruProtPhase != 0))
                returnValue = true;
            
            return returnValue;
        }        
        
        /// <summary>
        /// True when any lane group on the approach lists the phase among the first four entries of
        /// row 0 of its control phases and its turn type is none of R_PERM_OVER_TURN_TYPE,
        /// R_PROT_OVER_TURN_TYPE or R_OVER_TURN_TYPE; a lane group with one of those turn types
        /// does not tie the approach to the phase even when it lists it.
        /// </summary>
        private static bool DoesPhaseLookingForExistOnThisApproach( TSSignal currentNode, TCApproach currentApproach, int phaseLookingFor )
        {
            DirectionEnum eDir = DirectionEnum.LN_NONE;
            if (currentApproach == null)
                return false;
            
            // Covers every direction value from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2, the same range
            // used when slotting lane groups.
            for (eDir = DirectionEnum.LN_LEFT_TURN_2; eDir <= DirectionEnum.LN_RIGHT_TURN_2; (eDir)++)
            {
                if (currentApproach.lngrps[(int)eDir] != null)
                {
                    if ((DoesPhaseExistOnCurrentLaneGroup( phaseLookingFor, currentApproach.lngrps[(int)eDir] ) == true) &&
                        (currentNode.GetLaneGroupTurnType( currentApproach.mApproachId, eDir ) != SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE) &&
                        (currentNode.GetLaneGroupTurnType( currentApproach.mApproachId, eDir ) != SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE) &&
                        (currentNode.GetLaneGroupTurnType( currentApproach.mApproachId, eDir ) != SIM_TurnTypeEnum.R_OVER_TURN_TYPE))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first node approach, scanning slots 1 to 9, that carries the phase under
        /// DoesPhaseLookingForExistOnThisApproach; null when none does or the node is null. Within
        /// this class it is called only after a count of exactly one, so the first match is the
        /// only one.
        /// </summary>
        private static TCApproach GetApproachWithCurrentPhase( int phaseLookingFor, TSSignal currentNode )
        {
            TCApproach returnApproach = null;   
            if (currentNode == null)
                return returnApproach;
            
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null) 
                { 
                    if (DoesPhaseLookingForExistOnThisApproach( currentNode, currentNode.mApproachs[i], phaseLookingFor ) == true)
                    {
                        returnApproach = currentNode.mApproachs[i];
                        return returnApproach;
                    }
                }
            }
            return returnApproach;
        }
        
        /// <summary>
        /// Checks only row 0 of mControlPhaseIds, entries 0 to 3; a phase listed only in row 1 is
        /// not found.
        /// </summary>
        private static bool DoesPhaseExistOnCurrentLaneGroup( int phaseLookingFor, TCLaneGroup currentLaneGroup )
        {
            if (currentLaneGroup == null)
                return false;
            
            for (int i = 0; i < 4; i++)
                if (currentLaneGroup.laneGroupScenario.mControlPhaseIds[0, i] == phaseLookingFor)
                    return true;

            return false;
        }
        
        /// <summary>
        /// Counts node approaches in slots 1 to 9 carrying the phase; unlike the sibling lookups it
        /// has no null check, so currentNode must not be null.
        /// </summary>
        private static int HowManyApproachesDoesCurrentPhaseOccurOn( int phaseLookedFor, TSSignal currentNode )
        {
            int Result = 0;
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (DoesPhaseLookingForExistOnThisApproach( currentNode, currentNode.mApproachs[i], phaseLookedFor ) == true)
                        Result++;
                }
            }
            return Result;
        }

        /// <summary>
        /// Resets the actuated-coordinated fields to 0 and -1 defaults, then fills them only for
        /// ACT_COORDINATED_CONTROLLER_TYPE, so any other control type leaves the defaults. Always
        /// returns an empty string.
        /// </summary>
        private static string GetActCoordParameters( TSSignal currentNode, HCM6th_SIGNAL_IN parameters )
        {
            string strResult = string.Empty;
            parameters.IsActCoord = 0;
            parameters.ActCoordCycleLength = 0;
            parameters.RefPhase[0] = -1;
            parameters.RefPhase[1] = -1;
            if (currentNode.GetControlType() == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                parameters.IsActCoord = 1;
                // mTimePlanCycle is divided by 10 and rounded half away from zero: 905 gives 90.5,
                // stored as 91; 904 gives 90.4, stored as 90.
                parameters.ActCoordCycleLength = ( (int) System.Math.Round(currentNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10.0, System.MidpointRounding.AwayFromZero) );

                // Reference phases are read from ring entries 1 and 2 of mRingsRefPhaseIds into
                // positions 0 and 1 of RefPhase.
                parameters.RefPhase[0] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[1];
                parameters.RefPhase[1] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[2];
            }
            
            return strResult;
        }
    }
}
