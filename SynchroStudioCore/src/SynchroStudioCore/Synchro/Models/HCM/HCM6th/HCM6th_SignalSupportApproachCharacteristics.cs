/*
 * Fills the per-movement approach inputs of an HCM6th_SIGNAL_IN for one signal node: received
 * lanes, bay length, parking, bus stops and detector length, stored in row 1 of its
 * two-dimensional arrays at column indices 1 to 18. GetApproachCharacteristics walks every index
 * and resolves a lane group through GetApproachCharacteristicsCurrentLaneGroup. It then asks a
 * small helper for each value. Indices that resolve to null are skipped and keep whatever the
 * struct already held. By the mapping in GetApproachCharacteristicsCurrentLaneGroup, odd indices 1
 * to 7 are left groups, even 2 to 8 are through groups and 12, 14, 16, 18 are right groups,
 * grouped per approach as 5/2/12, 7/4/14, 1/6/16 and 3/8/18. GetBayLength also updates the node's
 * local approach bay data before reading it, so it changes nodeData as a side effect.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_SignalSupportApproachCharacteristics
    {
        public HCM6th_SignalSupportApproachCharacteristics()
        { }
        /// <summary>
        /// Results go into parameters by reference; the returned string is always empty.
        /// </summary>
        public static string GetApproachCharacteristics(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
        {
            string temporaryParkingValue = string.Empty;
            TCLaneGroup currentLaneGroup;
            // Column 0 is never written. Indices with no lane-group mapping (9, 10, 11, 13, 15,
            // 17) always come back null from the lookup, so they are skipped.
            for (int index = 1; index <= 18; ++index) {
                currentLaneGroup = GetApproachCharacteristicsCurrentLaneGroup(nodeData, index, false);
                if (currentLaneGroup != null) {
                    // Only the even indices 2, 4, 6 and 8 can get a nonzero value;
                    // GetReceivedLanes returns 0 for the rest.
                    parameters.IntReceivedLanesN[1,index] = GetReceivedLanes(currentLaneGroup, index);
                    parameters.IntBayLengthN[1,index] = GetBayLength(nodeData, currentLaneGroup, index, SignalHCM6thSupportParseData.IsMetric(currentNode));
                    // An empty result, given for through groups, leaves the stored parking
                    // presence unchanged instead of overwriting it with an empty string.
                    temporaryParkingValue = GetCurrentLaneGroupParkingPresence(currentLaneGroup);
                    if (temporaryParkingValue.Length > 0)
                        parameters.IntParkingPresenceN[1,index] = temporaryParkingValue;
                    // Parking maneuvers and bus stops are copied straight from the group's
                    // scenario, for through groups as well as turning ones.
                    parameters.IntParkingManeuversN[1,index] = currentLaneGroup.laneGroupScenario.mParkingNumber;
                    parameters.IntBusStopRateN[1,index] = currentLaneGroup.laneGroupScenario.mBusStops;
                    // For a group with no lanes of its own, the detector length may come from a
                    // neighbouring group.
                    parameters.IntDetectorLengthN[1,index] = GetDetectorLength(nodeData, currentLaneGroup, index);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns "Yes" or "No" from the group's parking flag. A null group, or one whose
        /// direction is LN_THRU, gives an empty string instead.
        /// </summary>
        private static string GetCurrentLaneGroupParkingPresence(TCLaneGroup currentLaneGroup)
        {
            string currentValue = string.Empty;
            if (currentLaneGroup == null)
                return currentValue;
            // Through groups are excluded here, so the caller never writes a presence value for
            // them.
            if (currentLaneGroup.mLaneGroupDirection == Common.SupportClasses.DirectionEnum.LN_THRU)
                return currentValue;
            currentValue = currentLaneGroup.laneGroupScenario.mIsParking ? "Yes" : "No";
            return currentValue;
        }

        /// <summary>
        /// Returns the group's receiving lanes only for even indices 2 to 8. The odd check runs
        /// first, so right-turn indices 12 to 18 pass it and are then rejected by the range check.
        /// Example: index 4 returns mReceivingLanes, index 14 returns 0.
        /// </summary>
        private static int GetReceivedLanes(TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
                return 0;
            if (currentIndex % 2 != 0)
                return 0;
            if (currentIndex > 8 || currentIndex < 1)
                return 0;
            return currentLaneGroup.mReceivingLanes;
        }

        /// <summary>
        /// The index picks the bay segment to read: odd 1 to 7 use left storage and segment 1, even
        /// 2 to 8 use through storage and segment 2, and any other index uses right storage and
        /// segment 3. Each branch runs DoHCM6thUpdateBayLength for its storage type before reading
        /// mHCM6thBaySegmentLength, so the read always follows the update for the same storage
        /// type.
        /// </summary>
        private static float GetBayLength(HCM6th_SignalNodeData nodeData, TCLaneGroup currentLaneGroup, int currentIndex, bool isMetric)
        {
            float bayLengthValue = 0.0f;
            if (currentLaneGroup == null)
                return 0.0f;
            // A group with fewer than one lane reports a bay length of 0.
            if (currentLaneGroup.mLaneGroupLanesNumber < 1)
                return 0.0f;
            // An index the approach lookup cannot place gives 0 before any approach data is
            // touched.
            int currentApproach = SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentIndex);
            if (currentApproach == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                return 0.0f;
            if (currentIndex <= 8 && currentIndex > 0)
            {
                if (currentIndex % 2 != 0)
                {
                    nodeData.HCM6th_localApproaches[currentApproach].DoHCM6thUpdateBayLength(Common.SupportClasses.SIM_StorageType.STORAGE_LEFT);
                    // The segment value passes through OverridableToInt and is then stored as a
                    // float.
                    bayLengthValue = Common.SupportClasses.GrapHelpUnitUnit.OverridableToInt(nodeData.HCM6th_localApproaches[currentApproach].mHCM6thBaySegmentLength[1]);
                }
                else
                {
                    nodeData.HCM6th_localApproaches[currentApproach].DoHCM6thUpdateBayLength(Common.SupportClasses.SIM_StorageType.STORAGE_THRU);
                    // Through storage reads segment index 2; no branch reads segment index 0.
                    bayLengthValue = Common.SupportClasses.GrapHelpUnitUnit.OverridableToInt(nodeData.HCM6th_localApproaches[currentApproach].mHCM6thBaySegmentLength[2]);
                }
            }
            else
            {
                // From the caller's loop, only the right-turn indices 12, 14, 16 and 18 reach this
                // branch, because the other indices above 8 resolve to null groups.
                nodeData.HCM6th_localApproaches[currentApproach].DoHCM6thUpdateBayLength(Common.SupportClasses.SIM_StorageType.STORAGE_RIGHT);
                bayLengthValue = Common.SupportClasses.GrapHelpUnitUnit.OverridableToInt(nodeData.HCM6th_localApproaches[currentApproach].mHCM6thBaySegmentLength[3]);
            }
            return bayLengthValue;
        }

        private static float GetDetectorLength(HCM6th_SignalNodeData nodeData, TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
                return 0.0f;
            // A group with fewer than one lane is replaced by the group
            // GetNeighborCurrentLaneGroupIsSharedWith picks. That neighbour can itself be null,
            // hence the second null check.
            if (currentLaneGroup.mLaneGroupLanesNumber < 1)
                currentLaneGroup = GetNeighborCurrentLaneGroupIsSharedWith(nodeData, currentIndex);
            if (currentLaneGroup == null)
                return 0.0f;
            // A group with zero or fewer detectors gives 0 even if its detector position is set;
            // otherwise mLeadingDetectorPositionPlusSize is returned.
            if (currentLaneGroup.mDetectsNumber <= 0)
                return 0.0f;
            return currentLaneGroup.mLeadingDetectorPositionPlusSize;
        }

        /// <summary>
        /// Picks, by index arithmetic, the lane group whose detector data a lane-less left or right
        /// group uses instead. Any index outside the switch gives null.
        /// </summary>
        private static TCLaneGroup GetNeighborCurrentLaneGroupIsSharedWith(HCM6th_SignalNodeData nodeData, int currentIndex)
        {
            TCLaneGroup neighborLaneGroup = null;
            int indexOfCurrentNeighborLaneGroup = 0;
            // Through indices have no neighbour lookup; they return null here, and
            // GetDetectorLength then gives 0.
            if (currentIndex <= 8 && currentIndex % 2 == 0)
                return neighborLaneGroup;

            switch (currentIndex) {
            case 1: case 3: case 5: case 7:
                // Maps a left index to the through index that
                // GetApproachCharacteristicsCurrentLaneGroup groups with it: 1 gives 6, 3 gives 8,
                // 5 gives 10 % 8 = 2, and 7 gives 12 % 8 = 4.
                indexOfCurrentNeighborLaneGroup = (currentIndex + 5) % 8;
                if (indexOfCurrentNeighborLaneGroup == 0)
                    indexOfCurrentNeighborLaneGroup = 8;
                neighborLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, indexOfCurrentNeighborLaneGroup, false);
                if (neighborLaneGroup == null)
                {
                    // With no through group, adds 10 to reach that approach's right index: 6 gives
                    // 16, 8 gives 18, 2 gives 12, 4 gives 14. A through group that exists is taken
                    // even if it has no lanes.
                    indexOfCurrentNeighborLaneGroup += 10;
                    neighborLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, indexOfCurrentNeighborLaneGroup, false);
                }
                break;
            // A right index first tries its through index by subtracting 10; for example, 14 gives
            // 4.
            case 12: case 14: case 16: case 18:
                indexOfCurrentNeighborLaneGroup = currentIndex - 10;
                neighborLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, indexOfCurrentNeighborLaneGroup, false);
                // A through group that exists but has no lanes is passed over here, unlike in the
                // left case above.
                if (neighborLaneGroup != null && neighborLaneGroup.mLaneGroupLanesNumber > 0)
                    return neighborLaneGroup;
                // Otherwise moves to the left index of the same grouping: 2 gives 5, 4 gives 7, 6
                // gives 9 % 8 = 1, and 8 gives 11 % 8 = 3. This result is returned without a lane
                // check and may be null.
                indexOfCurrentNeighborLaneGroup = (indexOfCurrentNeighborLaneGroup + 3) % 8;
                if (indexOfCurrentNeighborLaneGroup == 0)
                    indexOfCurrentNeighborLaneGroup = 8;
                neighborLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, indexOfCurrentNeighborLaneGroup, false);
                break;
            }
            return neighborLaneGroup;
        }

        /// <summary>
        /// Maps a movement index to one of nodeData's left, through or right lane-group slots for
        /// the approaches with phases 2, 4, 6 and 8, as listed in the final switch. When the node
        /// is three-legged and the index's approach is terminating, the same mapping is used,
        /// except that a through index falls back to the left group when the through slot is null.
        /// Example: index 6 with no through group on the phase-6 approach returns that approach's
        /// left group in the three-legged case, while the final switch would return null.
        /// </summary>
        public static TCLaneGroup GetApproachCharacteristicsCurrentLaneGroup(HCM6th_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings)
        {
            TCLaneGroup currentLaneGroup = null;
            // Unless DoesCurrentLaneGroupExist accepts the index and flagPhaseSettings, the method
            // returns null before any slot is read.
            if (!SignalHCM6thSupportParseData.DoesCurrentLaneGroupExist(nodeData, currentPhaseIndex, flagPhaseSettings))
                return currentLaneGroup;
            // Both conditions must hold; otherwise control goes straight to the plain switch at
            // the end. The terminating check uses the approach that LookupLocalApproachIndex
            // returns for this index.
            if (HCM6th_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) && HCM6th_SignalSupportGeneralInputs.IsCurrentApproachTerminating(nodeData, SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)))
            {
                switch (currentPhaseIndex) {
                // Phase-6 approach: 1 is left, 6 is through or else left, 16 is right, and each
                // case returns at once.
                case 1: case 6: case 16:
                    if (currentPhaseIndex == 1)
                        currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    else if (currentPhaseIndex == 6)
                        if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        else
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    else if (currentPhaseIndex == 16)
                        currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];

                    return currentLaneGroup;

                // The same pattern applies to the phase-8 approach with indices 3, 8 and 18.
                case 3: case 8: case 18:
                    if (currentPhaseIndex == 3)
                        currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    else if (currentPhaseIndex == 8)
                        if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        else
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    else if (currentPhaseIndex == 18)
                        currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    return currentLaneGroup;

                default:
                    // Phase-2 approach, with indices 5, 2 and 12.
                    if (currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12)
                    {
                        if (currentPhaseIndex == 5)
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        else if (currentPhaseIndex == 2)
                            if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            else
                                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        else if (currentPhaseIndex == 12)
                            currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];

                        return currentLaneGroup;
                    }
                    // Phase-4 approach, with indices 7, 4 and 14.
                    if(currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14)
                    {
                        if (currentPhaseIndex == 7)
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        else if (currentPhaseIndex == 4)
                            if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        else
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        else if (currentPhaseIndex == 14)
                            currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];

                        return currentLaneGroup;
                    }

                    if (flagPhaseSettings)
                    {
                        if (currentPhaseIndex == 2)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else
                        {
                            switch (currentPhaseIndex) {
                            case 1: case 3: case 5: case 7:
                                currentLaneGroup = null;
                                break;
                            default:
                                if (currentPhaseIndex == 12)
                                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                                else if (currentPhaseIndex == 14)
                                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                                else if (currentPhaseIndex == 16)
                                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                                else if (currentPhaseIndex == 18)
                                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                                break;
                            }
                        }

                        return currentLaneGroup;
                    }

                    if (currentPhaseIndex == 5)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                        else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                    }
                    else if (currentPhaseIndex == 7)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                        else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }
                    else if (currentPhaseIndex == 1)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                        else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                    }
                    else if (currentPhaseIndex == 3)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                        else if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }
                    else
                    {
                        switch (currentPhaseIndex) {
                        case 2: case 4: case 6: case 8:
                            currentLaneGroup = null;
                            break;
                        default:
                            if (currentPhaseIndex == 12)
                                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                            else if (currentPhaseIndex == 14)
                                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                            else if (currentPhaseIndex == 16)
                                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                            else if (currentPhaseIndex == 18)
                                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                            break;
                        }
                    }
                    return currentLaneGroup;
                }
            }

            // This plain mapping is used when the three-legged terminating case does not apply.
            // Any index without a case, such as 9 to 11, 13, 15 and 17, stays null, and a null
            // slot in the node's arrays is returned as null.
            switch (currentPhaseIndex) {
            case 5:
                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                break;
            case 2:
                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                break;
            case 12:
                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                break;
            case 7:
                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                break;
            case 4:
                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                break;
            case 14:
                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                break;
            case 1:
                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                break;
            case 6:
                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                break;
            case 16:
                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                break;
            case 3:
                currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                break;
            case 8:
                currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                break;
            case 18:
                currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                break;
            }
            return currentLaneGroup;
        }
    }
}
