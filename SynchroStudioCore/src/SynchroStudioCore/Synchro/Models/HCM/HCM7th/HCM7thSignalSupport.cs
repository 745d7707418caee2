/*
 * Fills the approach and calibration inputs of an HCM7th_SIGNAL_IN parameter block for one
 * signalized node. For each phase index from 1 to 18, a lane group is resolved from the node
 * data's left, thru and right lane-group arrays. A three-legged node whose approach terminates
 * uses its own mapping. The group's receiving lanes, bay length, parking, bus-stop and detector
 * values are then written into row 1 of the matching arrays, at the column equal to the index. Bay
 * length refreshes the approach's bay segments before reading them, and detector length can borrow
 * from a neighbouring lane group that shares lanes. Calibration values come from the node's
 * network and scenario, with the iteration count clamped, and an empty returned string marks that
 * they were all copied.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_SignalSupport
    {
        public HCM7th_SignalSupport()
        {
        }
    }

    /// <summary>
    /// Every method here is static, so the class holds no state and its empty constructor is never
    /// needed to call them.
    /// </summary>
    public class HCM7th_SignalSupportApproachCharacteristics
    {
        public HCM7th_SignalSupportApproachCharacteristics()
        {
        }

        /// <summary>
        /// Walks every phase index from 1 to 18 and writes column localIndex of row 1 in several
        /// arrays for each index whose lane group resolves; indices with no lane group leave their
        /// columns untouched. The arrays are reached through the ref parameter, so the writes land
        /// in the caller's block. The returned string is always empty.
        /// </summary>
        public static string GetApproachCharacteristics(HCM7th_SignalNodeData nodeData, TSSignal currentNode, ref HCM7th_SIGNAL_IN parameters)
        {
            // Reused for every index; an empty value means the lane group gave no parking answer
            // for that index.
            string parkingPresent = String.Empty;

            // The loop counter is both the phase index handed to every lookup and the column
            // written in each output array.
            for (int localIndex = 1; localIndex <= 18; localIndex++)
            {
             // false is passed on to DoesCurrentLaneGroupExist and to the lookup's phase-settings
             // branch, which picks groups differently when the flag is set.
             TCLaneGroup currentLaneGroup = GetApproachCharacteristicsCurrentLaneGroup(nodeData, localIndex, false);
             if (currentLaneGroup != null)
             {
                // Only even indices from 2 to 8 get a non-zero count; every other index writes 0,
                // as GetReceivedLanes shows.
                parameters.IntReceivedLanesN[1, localIndex] = GetReceivedLanes(currentLaneGroup, localIndex);
                // Writes 0 for a group with no lanes or an index with no local approach; otherwise
                // it reads the refreshed bay segment for the storage type the index implies.
                parameters.IntBayLengthN[1, localIndex] = GetBayLength(nodeData, currentLaneGroup, localIndex, HCM7th_SignalSupportParseData.IsMetric(currentNode));
                // Empty for thru lane groups, so those never overwrite the parking presence
                // column.
                parkingPresent = GetCurrentLaneGroupParkingPresence(currentLaneGroup);
                // The length test keeps an earlier value in the array when the group gives no
                // answer, so only non-thru groups write Yes or No.
                if (parkingPresent.Length > 0)
                {
                    parameters.IntParkingPresenceN[1, localIndex] = parkingPresent;
                }
                // Parking maneuvers and bus-stop rate are taken from the lane group scenario as
                // they are, with no range checks.
                parameters.IntParkingManeuversN[1, localIndex] = currentLaneGroup.laneGroupScenario.mParkingNumber;
                parameters.IntBusStopRateN[1, localIndex] = currentLaneGroup.laneGroupScenario.mBusStops;
                // When this group has no lanes, the detector length can come from the neighbouring
                // group it shares lanes with.
                parameters.IntDetectorLengthN[1, localIndex] = GetDetectorLength(nodeData, currentLaneGroup, localIndex);
             }
            }

            return "";
        }


        /// <summary>
        /// Gives an empty string for a null group or one whose direction is LN_THRU, and otherwise
        /// "Yes" or "No" from the scenario's parking flag. The caller treats the empty string as
        /// "leave unchanged".
        /// </summary>
        private static string GetCurrentLaneGroupParkingPresence(TCLaneGroup currentLaneGroup)
        {
            string parkingPresent = string.Empty;

            if (currentLaneGroup == null)
            {
                return parkingPresent;
            }

            if (currentLaneGroup.mLaneGroupDirection == DirectionEnum.LN_THRU)
            {
                return parkingPresent;
            }

            if (currentLaneGroup.laneGroupScenario.mIsParking)
            {
                parkingPresent = "Yes";
            }
            else
            {
                parkingPresent = "No";
            }

            return parkingPresent;
        }

        /// <summary>
        /// Returns the group's receiving lane count only for even indices from 2 to 8. For example,
        /// index 4 returns mReceivingLanes, while index 3 (odd) and index 12 (above 8) both return
        /// 0.
        /// </summary>
        private static int GetReceivedLanes(TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
            {
                return 0;
            }

            // Odd indices are rejected first, so the range check below only ever sees even values.
            if (currentIndex % 2 != 0)
            {
                return 0;
            }

            if ((currentIndex > 8) || (currentIndex < 1))
            {
                return 0;
            }

            return currentLaneGroup.mReceivingLanes;
        }

        /// <summary>
        /// Refreshes the local approach's bay segments for the storage type the index implies, then
        /// reads that slot. Odd indices 1 to 7 use left storage and slot 1, even indices 2 to 8 use
        /// thru storage and slot 2, and any index above 8 uses right storage and slot 3. For
        /// example, index 3 reads slot 1 and index 14 reads slot 3.
        /// </summary>
        private static float GetBayLength(HCM7th_SignalNodeData nodeData, TCLaneGroup currentLaneGroup, int currentIndex, bool isMetric)
        {
            float bayLength = 0;

            if (currentLaneGroup == null)
            {
                return 0;
            }

            // A group with no lanes of its own has no bay to measure, so no approach update is run
            // for it.
            if (currentLaneGroup.mLaneGroupLanesNumber < 1)
            {
                return 0;
            }

            // Turns the phase index into a slot of HCM7th_localApproaches; HCM_NOT_DEFINED means
            // there is no such slot, and indexing with it is avoided.
            int localApproachIndex = HCM7th_SignalSupportParseData.LookupLocalApproachIndex(currentIndex);
            if (localApproachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return 0;
            }


            // Indices outside 1 to 8 fall through to the right-storage branch.
            if ((currentIndex <= 8) && (currentIndex > 0))
            {
                if (currentIndex % 2 != 0)
                {
                    // The update for a storage type always runs just before its slot of
                    // mHCM7thBaySegmentLength is read, and this update-then-read order is kept in
                    // all three branches.
                    nodeData.HCM7th_localApproaches[localApproachIndex].DoHCM7thUpdateBayLength(SIM_StorageType.STORAGE_LEFT);
                    bayLength = GrapHelpUnitUnit.OverridableToInt(nodeData.HCM7th_localApproaches[localApproachIndex].mHCM7thBaySegmentLength[1]);
                }
                else
                {
                    nodeData.HCM7th_localApproaches[localApproachIndex].DoHCM7thUpdateBayLength(SIM_StorageType.STORAGE_THRU);
                    bayLength = GrapHelpUnitUnit.OverridableToInt(nodeData.HCM7th_localApproaches[localApproachIndex].mHCM7thBaySegmentLength[2]);
                }
            }
            else
            {
                // Indices above 8 take the right storage type and read slot 3 after the same
                // update step.
                nodeData.HCM7th_localApproaches[localApproachIndex].DoHCM7thUpdateBayLength(SIM_StorageType.STORAGE_RIGHT);
                bayLength = GrapHelpUnitUnit.OverridableToInt(nodeData.HCM7th_localApproaches[localApproachIndex].mHCM7thBaySegmentLength[3]);
            }
            return bayLength;
        }


        /// <summary>
        /// Returns the leading detector position-plus-size of the group, or of the neighbour it
        /// shares lanes with when it has no lanes itself. Returns 0 when no group is found or when
        /// the chosen group has no detectors.
        /// </summary>
        private static float GetDetectorLength(HCM7th_SignalNodeData nodeData, TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
            {
                return 0;
            }

            //a left turn is sharing the lane groups with a right turn or thru movement
            if (currentLaneGroup.mLaneGroupLanesNumber < 1)
            {
                // The neighbour replaces the group only for this lookup. Even indices up to 8 get
                // null back, so a lane-less thru entry reports 0.
                currentLaneGroup = GetNeightborCurrentLaneGroupIsSharedWith(nodeData, currentIndex);
            }

            if (currentLaneGroup == null)
            {
                return 0;
            }

            // A zero or negative detector count means there is no detector length to report, even
            // when a group was found.
            if (currentLaneGroup.mDetectsNumber <= 0)
            {
                return 0;
            }
            
            return currentLaneGroup.mLeadingDetectorPositionPlusSize;
        }


        /// <summary>
        /// Finds the lane group that a lane-less group shares lanes with, using
        /// HCM7th_SignalSupportParseData.GetCurrentLaneGroup. Even indices up to 8 return null at
        /// once. Left-turn cases look first at a derived index from 1 to 8 and then at that index
        /// plus 10. The PHASE_12 to PHASE_18 cases look at index minus 10 if it has lanes, then at
        /// a second derived index. Any other index returns null.
        /// </summary>
        private static TCLaneGroup GetNeightborCurrentLaneGroupIsSharedWith(HCM7th_SignalNodeData nodeData, int currentIndex)
        {
            TCLaneGroup currentLaneGroup = null;
            int compareIndex = 0;

            if (currentIndex <= 8 && currentIndex % 2 == 0)
            {
                return currentLaneGroup;
            }

            //get left lane group for thru + right / left + right/ right lane groups
            switch (currentIndex)
            {
                case (int)PhaseIndexOffsetEnum.PHASE_1:
                case (int)PhaseIndexOffsetEnum.PHASE_3:
                case (int)PhaseIndexOffsetEnum.PHASE_5:
                case (int)PhaseIndexOffsetEnum.PHASE_7:
                    {
                        // Index 1 gives (1+5)%8 = 6, index 5 gives 2, index 7 gives 4, and index 3
                        // gives 0, which the next check turns into 8.
                        compareIndex = (currentIndex + 5) % 8;
                        if (compareIndex == 0)
                        {
                            compareIndex = 8;
                        }

                        //check for left-lane group
                        currentLaneGroup = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, compareIndex, false);
                        if (currentLaneGroup != null)
                        {
                            // Any non-null group is accepted here, even one with zero lanes,
                            // unlike the minus-10 branch below, which also checks the lane count.
                            return currentLaneGroup;
                        }

                        //check for pemissive lane group possibility
                        compareIndex = compareIndex + 10;
                        // Adding 10 turns, for example, 6 into 16; whatever this returns, null
                        // included, becomes the result.
                        currentLaneGroup = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, compareIndex, false);
                        break;
                    }
                case (int)PhaseIndexOffsetEnum.PHASE_12:
                case (int)PhaseIndexOffsetEnum.PHASE_14:
                case (int)PhaseIndexOffsetEnum.PHASE_16:
                case (int)PhaseIndexOffsetEnum.PHASE_18:
                    {
                        // Index 14 gives 4, for example; that group is used only when it has at
                        // least one lane.
                        compareIndex = currentIndex - 10;
                        currentLaneGroup = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, compareIndex, false);
                        if (currentLaneGroup != null)
                        {
                            if (currentLaneGroup.mLaneGroupLanesNumber > 0)
                            {
                                return currentLaneGroup;
                            }
                        }

                        // Otherwise a second index is derived from the minus-10 value: 2 gives 5,
                        // 4 gives 7, 6 gives 9%8 = 1 and 8 gives 11%8 = 3.
                        compareIndex = (compareIndex + 3) % 8;
                        if (compareIndex == 0)
                        {
                            compareIndex = 8;
                        }
                        currentLaneGroup = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, compareIndex, false);
                        break;
                    }

                // An index in neither case group leaves the group null, and null is returned.
                default:
            		break;
            }
            
            //no need to check for other lane groups...

            return currentLaneGroup;
        }

        /// <summary>
        /// Resolves the lane group for a phase index from the node's left, thru and right
        /// lane-group arrays, each indexed by the approach that carries phase 2, 4, 6 or 8. Nothing
        /// is looked up unless DoesCurrentLaneGroupExist agrees. A three-legged node whose approach
        /// for this index terminates gets its own mapping, and every other node uses the direct
        /// table at the end. An unmatched index gives null.
        /// </summary>
        public static TCLaneGroup GetApproachCharacteristicsCurrentLaneGroup(HCM7th_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings)
        {
            TCLaneGroup currentLaneGroup = null;

            // Both the existence test and the branches below receive flagPhaseSettings, so the
            // same index can resolve to a different group when the flag is set.
            if (HCM7th_SignalSupportParseData.DoesCurrentLaneGroupExist(nodeData, currentPhaseIndex, flagPhaseSettings))
            {
                // LookupLocalApproachIndex turns the phase index into the approach whose
                // termination is checked; only that approach's status decides which mapping is
                // used.
                if (HCM7th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) && HCM7th_SignalSupportGeneralInputs.IsCurrentApproachTerminating(nodeData, HCM7th_SignalSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    // Each case group serves one approach and returns at once: the left index
                    // gives its left group, the thru index its thru group, and the right index its
                    // right group.
                    switch (currentPhaseIndex)
                    {
                        case (int)PhaseIndexOffsetEnum.PHASE_1:
                        case (int)PhaseIndexOffsetEnum.PHASE_6:
                        case (int)PhaseIndexOffsetEnum.PHASE_16:
                            {
                                if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_1)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_6)
                                {
                                    // When the terminating approach has no thru group, its left
                                    // group stands in for the thru index, so the left and thru
                                    // indices can return the same group.
                                    if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                    }
                                    else
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                    }
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_16)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                return currentLaneGroup;
                            }
                        case (int)PhaseIndexOffsetEnum.PHASE_3:
                        case (int)PhaseIndexOffsetEnum.PHASE_8:
                        case (int)PhaseIndexOffsetEnum.PHASE_18:
                            {
                                if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_3)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_8)
                                {
                                    if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                    }
                                    else
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                    }
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_18)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                return currentLaneGroup;
                            }
                        case (int)PhaseIndexOffsetEnum.PHASE_5:
                        case (int)PhaseIndexOffsetEnum.PHASE_2:
                        case (int)PhaseIndexOffsetEnum.PHASE_12:
                            {
                                if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_5)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_2)
                                {
                                    if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                    }
                                    else
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                    }
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_12)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                return currentLaneGroup;
                            }
                        case (int)PhaseIndexOffsetEnum.PHASE_7:
                        case (int)PhaseIndexOffsetEnum.PHASE_4:
                        case (int)PhaseIndexOffsetEnum.PHASE_14:
                            {
                                if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_7)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_4)
                                {
                                    if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                    }
                                    else
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                    }
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_14)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                return currentLaneGroup;
                            }
                        default:
                    		break;
                    } //end switch phase index

                    //flagPhaseSettings
                    if (flagPhaseSettings)
                    {
                        if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_2)
                        {
                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }

                        }
                        else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_4)
                        {
                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_6)
                        {

                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_8)
                        {
                            if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else
                        {
                            // Left indices are cleared to null here; any other index not handled
                            // above reaches the default and is checked against the four right-turn
                            // indices.
                            switch (currentPhaseIndex)
                            {
                                case (int)PhaseIndexOffsetEnum.PHASE_1:
                                case (int)PhaseIndexOffsetEnum.PHASE_3:
                                case (int)PhaseIndexOffsetEnum.PHASE_5:
                                case (int)PhaseIndexOffsetEnum.PHASE_7:
                                    currentLaneGroup = null;
                                    break;
                                default:
                                    if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_12)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                    }
                                    else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_14)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                    }
                                    else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_16)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                    }
                                    else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_18)
                                    {
                                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                    }
                            		break;
                            }
                        }
                        return currentLaneGroup;
                    } //end flagPhaseSettings

                    // Without the flag the roles swap: left indices take the left group and fall
                    // back to the thru group, while thru indices give null below.
                    if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_5)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                    }
                    else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_7)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                    }
                    else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_1)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                    }
                    else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_3)
                    {

                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }
                    else
                    {
                        switch (currentPhaseIndex)
                        {
                            case (int)PhaseIndexOffsetEnum.PHASE_2:
                            case (int)PhaseIndexOffsetEnum.PHASE_4:
                            case (int)PhaseIndexOffsetEnum.PHASE_6:
                            case (int)PhaseIndexOffsetEnum.PHASE_8:
                                currentLaneGroup = null;
                                break;
                            default:
                                if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_12)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_14)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_16)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (currentPhaseIndex == (int)PhaseIndexOffsetEnum.PHASE_18)
                                {
                                    currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                        		break;
                        }
                    }
                    // Whatever was chosen is returned here, so the direct table below is never
                    // used for a terminating approach of a three-legged node.
                    return currentLaneGroup;
                } //end three-legged node

                // Direct table for all other nodes. Left, thru and right indices map one-to-one
                // onto the left, thru and right groups of their approach, with no fallback, so a
                // null slot gives null. For example, PHASE_5 reads the left group of the approach
                // that carries phase 2.
                switch (currentPhaseIndex)
                {
                    case (int)PhaseIndexOffsetEnum.PHASE_5:
                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_2:
                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_12:
                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_7:
                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_4:
                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_14:
                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_1:
                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_6:
                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_16:
                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_3:
                        currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_8:
                        currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        break;
                    case (int)PhaseIndexOffsetEnum.PHASE_18:
                        currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        break;
                    default:
                		break;
                }
            }
            // Also null when DoesCurrentLaneGroupExist reported no group for the index.
            return currentLaneGroup;
            
        }

    }

    public class HCM7th_SignalSupportCalibrationParameters
    {
        public HCM7th_SignalSupportCalibrationParameters()
        {
        }

        /// <summary>
        /// Copies network-wide and node-level calibration values into the parameter block. The
        /// returned string is an error text when the node has no network, and the block is then
        /// left as it was. It is empty once every value has been copied.
        /// </summary>
        public static string GetCalibrationParameters(TSSignal currentNode, ref HCM7th_SIGNAL_IN parameters)
        {
            string calibrationDataString = "Error occurred in reading calibration parameter data before performing HCM 7th Edition analysis.";

            //get calibration data
            TSNetwork currentNet = (TSNetwork)currentNode.GetNodeNet();
            // The explicit cast throws when the node returns a non-null network of another type; a
            // null network skips all copying and keeps the error text.
            if (currentNet != null)
            {
                parameters.iChapt = 18;
                // Minutes are turned into hours. Dividing by 60f gives a float result even for
                // whole minutes; for example, 15 gives 0.25.
                parameters.AnalysisTime = currentNet.networkScenario.mAnalysisPeriodMins / 60f;
                parameters.SatFlowRate = currentNet.networkScenario.mBaseSaturationFlowRate;                
                // The node stores sneakers as a difference from
                // NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE, so the default is added back; a
                // difference of 0 gives exactly the default.
                parameters.Sneakers = currentNode.nodeScenario.mSneakersPerCycleDiff + NodeUnitUnit.DEFAULT_SNEAKERS_PER_CYCLE;

                parameters.maxIterations = currentNet.GetHCM7thIterationNumber();
                // Clamps the iteration count to 1 through 100. Values below 1 become 35 and values
                // above 100 become 100; for example, 0 gives 35, 150 gives 100 and 40 stays 40.
                if (parameters.maxIterations < 1)
                {
                    parameters.maxIterations = 35;
                }
                if (parameters.maxIterations > 100)
                {
                    parameters.maxIterations = 100;
                }

                // These network values are copied unchanged, with no clamping like the iteration
                // count above.
                parameters.DistBetweenStoredVeh = currentNet.GetHCM7thDistBetweenStoredVeh();
                parameters.QueLengthPercent = currentNet.GetQueueLengthPercentile();
                parameters.LeftTurnEquivalency = currentNet.GetLeftTurnEquivalencyFactor();
                parameters.RightTurnEquivalency = currentNet.GetRightTurnEquivalencyFactor();
                parameters.HeavyVehEquivalency = currentNet.GetPassengerCarEquivalent();
                parameters.CriticalLeftTurnGap = currentNet.GetCriticalGap();
                parameters.FollowUpLeftTurnGap_excl = currentNet.GetFollowUpTime();
                parameters.StoredCarLength = currentNet.mVehLength;
                parameters.StoredTruckLength = currentNet.GetStoredHeavyVehicleLength();
                // Like sneakers, the button-pushing portion is stored on the node as a difference
                // from its default, so the default is added back before the result is cast to
                // float.
                parameters.PortionPushingButton = (float)(currentNode.nodeScenario.mPortionPedsPushingButtonDiff + NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON);
                parameters.DecelRate = currentNet.GetHCM7thDecelerationRate();
                parameters.AccelRate = currentNet.GetHCM7thAccelerationRate();
                parameters.StopSpeed = currentNet.GetStopThresholdSpeed();
                parameters.CriticalMergeGap = currentNet.GetCriticalMergeGap();

                // Cleared only after every assignment above has run, so an empty string tells the
                // caller the block was filled completely.
                calibrationDataString = "";                
            }

            return calibrationDataString;
        }


    }
}
