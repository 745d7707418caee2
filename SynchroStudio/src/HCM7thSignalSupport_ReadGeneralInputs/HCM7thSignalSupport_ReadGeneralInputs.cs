/*
 * Builds the phasing part of the HCM 7th Edition signal input record for one node: area type,
 * phase-2 direction, per-phase lead/lag sequence, left-turn mode and protected right-turn flags.
 * Most lookups read static tables in HCM7thSignalSupportUnit, indexed 1..4 by local approach, so
 * those tables must already describe the current node before these methods run. Lane-group phase
 * masks come from SignalHCM7thSupportParseData.AssignPhases. GetGeneralInputs and
 * modelDoGetGeneralInputs run the same steps, except that only the former tests approach
 * orientation through local lambdas to choose the protected-right phase numbering. The three
 * string-returning methods always return an empty string.
 */
using HCM7thSignalSupport_ParseData;
using HCM7thSignalSupport;
using SynchroStudio.Models.V12.Core;


// The purpose of this unit is to read actual general signal input data to be supplied to HCM 7th Edition signal analysis algorithm.

namespace HCM7thSignalSupport_ReadGeneralInputs
{
    /// <summary>
    /// Holds only static methods; the constructor does nothing.
    /// </summary>
    public class SignalHCM7thSupportGeneralInputs
    {
        public SignalHCM7thSupportGeneralInputs()
        {
        }

        /// <summary>
        /// Writes only row 1 of the record's two-dimensional phase arrays. The lambdas declared
        /// first serve only the protected right-turn step at the end. Entries of PhaseSequenceN and
        /// PhaseLeftModeN whose computed value is empty keep whatever the record already held.
        /// </summary>
        public static string GetGeneralInputs(SynNodeSUnit.TSSignal currentNode, ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;
            string PhaseSequenceN2 = string.Empty;
            GrapHelpUnit.SIM_TurnTypeEnum turnType;
            int localApproachIndex = 0;

            GetGeneralInputs_DoGetParseData_AreApproachesEqual DoGetParseData_AreApproachesEqual = null; // Forward declarations
            // Two approaches match when both are null, or when source node id, destination node id
            // and approach id all agree; one null and one non-null never match.
            DoGetParseData_AreApproachesEqual = (TCApproach currentNodeApproach, TCApproach localApproach) =>
            {
                if (currentNodeApproach == null && localApproach == null)
                {
                    return true;
                }
                if (currentNodeApproach == null && localApproach != null || currentNodeApproach != null && localApproach == null)
                {
                    return false;
                }
                if (currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId && currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId &&
                     currentNodeApproach.mApproachId == localApproach.mApproachId)
                {
                    return true;
                }
                return false;
            };

            GetGeneralInputs_GetApproachIndex GetApproachIndex = null; // Forward declarations
            // Wraps the running index into 1..4 (6 gives 2, 8 gives 4), then looks for that local
            // entry in the node's approach slots. It returns the matching approach's id, or
            // NOT_DEFINED when the local entry is empty or nothing matches.
            GetApproachIndex = (int localIndex, SynNodeSUnit.TSSignal GetApproachIndex_currentNode) =>
            {
                int result = HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED;
                int i = 0;
                localIndex %= 4;
                if (localIndex == 0) // localIndex = 5, but not intended, it has to be 1, hence we do following remedy
                {
                    localIndex = 4; // setting localIndex to 4 to get the correct approach
                }
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localIndex] == null)
                {
                    return result;
                }
                // Slots 1..9 are scanned and the first matching slot wins.
                for (i = 1; i <= 9; i++)
                {
                    if (GetApproachIndex_currentNode.mApproachs[i] != null && DoGetParseData_AreApproachesEqual(GetApproachIndex_currentNode.mApproachs[i], HCM7thSignalSupportUnit.HCM7th_localApproaches[localIndex]))
                    {
                        result = GetApproachIndex_currentNode.mApproachs[i].mApproachId;
                        return result;
                    }
                }
                return result;
            };

            GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex LookUpNextAntiClockwiseApproachIndex = null; // Forward declarations
            // This is a fixed successor table over the node's approach slots, 1→2→3→6→9→8→7→4→1.
            // It is one cycle through the eight slots other than 5; slot 5 and any other value
            // give NOT_DEFINED.
            LookUpNextAntiClockwiseApproachIndex = (int currentApproachIndex) =>
            {
                int result;
                if (currentApproachIndex == 1)
                {
                    result = 2;
                }
                else if (currentApproachIndex == 2)
                {
                    result = 3;
                }
                else if (currentApproachIndex == 3)
                {
                    result = 6;
                }
                else if (currentApproachIndex == 4)
                {
                    result = 1;
                }
                else if (currentApproachIndex == 6)
                {
                    result = 9;
                }
                else if (currentApproachIndex == 7)
                {
                    result = 4;
                }
                else if (currentApproachIndex == 8)
                {
                    result = 7;
                }
                else if (currentApproachIndex == 9)
                {
                    result = 8;
                }
                else
                {
                    result = HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED;
                }
                return result;
            };

            GetGeneralInputs_GetNumberOfLanesOnCurrentApproach GetNumberOfLanesOnCurrentApproach = null; // Forward declarations
            // A null approach, or one with no lane groups in the range, gives 0.
            GetNumberOfLanesOnCurrentApproach = (TCApproach currentApproach) =>
            {
                int sumLaneGroupsLanesNumber = 0;
                GrapHelpUnit.DirectionEnum laneGroupDirection = GrapHelpUnit.DirectionEnum.LN_NONE;
                if (currentApproach == null)
                {
                    return sumLaneGroupsLanesNumber;
                }
                // Directions from LN_LEFT_TURN_2 up to enum value 6 are summed, and empty
                // lane-group entries are skipped.
                for (laneGroupDirection = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; (byte)laneGroupDirection <= 6; laneGroupDirection++) // Basic loop
                {
                    if (currentApproach.lngrps[(int)laneGroupDirection] != null)
                    {
                        sumLaneGroupsLanesNumber = sumLaneGroupsLanesNumber + currentApproach.lngrps[(int)laneGroupDirection].mLaneGroupLanesNumber;
                    }
                }
                return sumLaneGroupsLanesNumber;
            };

            GetGeneralInputs_GetAntiClockWiseNeighbor GetAntiClockWiseNeighbor = null; // Forward declarations
            // Walks the successor table from the given slot and returns the first slot holding an
            // approach with at least one lane. It returns 0 when the index is 0 or the starting
            // slot is empty.
            GetAntiClockWiseNeighbor = (int currentApproachIndex, SynNodeSUnit.TSSignal GetAntiClockWiseNeighbor_currentNode) =>
            {
                int result = 0;
                if (currentApproachIndex == 0)
                {
                    return result;
                }
                if (GetAntiClockWiseNeighbor_currentNode.mApproachs[currentApproachIndex] == null)
                {
                    return result;
                }
                while (true)
                {
                    result = LookUpNextAntiClockwiseApproachIndex(currentApproachIndex);
                    if (result != HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED)
                    {
                        // Empty or laneless slots are stepped over. For example, starting at 1
                        // with slot 2 empty and slot 3 laned, the walk goes 1→2→3 and returns 3.
                        // If every other slot is skipped, the walk comes round to the start slot,
                        // which is returned when it has lanes.
                        if (GetAntiClockWiseNeighbor_currentNode.mApproachs[result] != null && GetNumberOfLanesOnCurrentApproach(GetAntiClockWiseNeighbor_currentNode.mApproachs[result]) > 0)
                        {
                            return result;
                        }
                        else
                        {
                            currentApproachIndex = result;
                        }
                    }
                }
            };

            GetGeneralInputs_AreApproachesAntiClockwise AreApproachesAntiClockwise = null; // Forward declarations
            // Resolves four consecutive local entries to approach ids and checks that the first
            // later entry that resolves is the first entry's anticlockwise neighbour. It returns
            // false when the first entry does not resolve, and true when none of the later three
            // resolve.
            AreApproachesAntiClockwise = (int runIndex, SynNodeSUnit.TSSignal AreApproachesAntiClockwise_currentNode) =>
            {
                // With runIndex 3 the four lookups use local entries 3, 4, 1 (5 wraps to 1) and 2.
                int clockWiseApproachIndex1 = GetApproachIndex(runIndex, AreApproachesAntiClockwise_currentNode);
                int clockWiseApproachIndex2 = GetApproachIndex(runIndex + 1, AreApproachesAntiClockwise_currentNode);
                int clockWiseApproachIndex3 = GetApproachIndex(runIndex + 2, AreApproachesAntiClockwise_currentNode);
                int clockWiseApproachIndex4 = GetApproachIndex(runIndex + 3, AreApproachesAntiClockwise_currentNode);

                if (clockWiseApproachIndex1 == HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED)
                {
                    return false;
                }

                int antiClockWiseApproachIndex1 = GetAntiClockWiseNeighbor(clockWiseApproachIndex1, AreApproachesAntiClockwise_currentNode);
                // Only the first resolved later entry is compared. For example, if entry
                // runIndex+1 is NOT_DEFINED, entry runIndex+2 must equal the neighbour.
                if (clockWiseApproachIndex2 != HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED)
                {
                    if (clockWiseApproachIndex2 != antiClockWiseApproachIndex1)
                    {
                        return false;
                    }
                }
                else if (clockWiseApproachIndex3 != HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED)
                {
                    if (clockWiseApproachIndex3 != antiClockWiseApproachIndex1)
                    {
                        return false;
                    }
                }
                else if (clockWiseApproachIndex4 != HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED && (clockWiseApproachIndex4 != antiClockWiseApproachIndex1))
                {
                    return false;
                }
                return true;
            };

            GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise AreCurrentNodeApproachesCounterClockwise = null; // Forward declarations
            // Tries each local entry 1..4 as the starting point and returns true as soon as one
            // run passes; it returns false only when all four runs fail.
            AreCurrentNodeApproachesCounterClockwise = (SynNodeSUnit.TSSignal AreCurrentNodeApproachesCounterClockwise_currentNode) =>
            {
                int v = 0;
                for (v = 1; v <= 4; v++) // Basic loop
                {
                    if (AreApproachesAntiClockwise(v, AreCurrentNodeApproachesCounterClockwise_currentNode))
                    {
                        return true;
                    }
                }
                return false;
            };

            GetAreaType(currentNode, ref parameters);
            GetPhase2Direction(currentNode, ref parameters);

            // C2.7 Phase Sequence 
            // The phase sequence for the subject intersection (e.g., lead, lag, lead-lag, or lag-lead) for cycle 1 shall be coded with respect to for each phase shown in Figure 2.19, starting at phase 1 (e.g., cycle1_PhaseSequence(1), ..., cycle1_PhaseSequence(8)).
            for (int i = 1; i <= 8; i++)
            {
                // Phases the time plan lacks, and odd phases whose paired approach is empty, give
                // an empty string, so their array entries are not overwritten.
                PhaseSequenceN2 = GetCurrentPhaseSequence(i, currentNode);

                if (PhaseSequenceN2 != string.Empty)
                {
                    parameters.PhaseSequenceN[1, i] = PhaseSequenceN2;
                }
            }

            // C2.10 Left-turn Lane Mode
            for (int i = 1; i <= 4; i++)
            {
                // Local approach i feeds two phases: its left mode goes to phase 5, 7, 1 or 3 and
                // its through mode to phase 2, 4, 6 or 8, for i = 1..4.
                GetCurrentMovementLeftMode(i, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

                if (currentLeftMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(i)] = currentLeftMovementLeftMode;
                }

                if (currentThruMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(i)] = currentThruMovementLeftMode;
                }
            }

            // C2.13 Protected Right-turn Phase Indicator 
            for (int i = 1; i <= 8; i++)
            {
                // Reset all eight flags first, so only phases found by the loop below end up as 1.
                parameters.PhaseProtRightN[1, i] = 0;
            }
            for (int i = 1; i <= 4; i++)
            {
                // Empty right lane-group slots are skipped. Only turn types R_PERM_OVER_TURN_TYPE,
                // R_PROT_OVER_TURN_TYPE or R_OVER_TURN_TYPE mark a phase.
                if (HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[i] != null)
                {
                    turnType = currentNode.GetLaneGroupTurnType(HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[i].mLaneGroupApproachId,
                            HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[i].mLaneGroupDirection);
                    if (turnType == GrapHelpUnit.SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE || turnType == GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE || turnType == GrapHelpUnit.SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                    {
                        // The orientation test picks the numbering. On true, the flag is 1 and (2i
                        // + 5) mod 8 maps i = 1..4 to 7, 1, 3, 5; on false, the flag is 0 and (2i
                        // + 1) mod 8 gives 3, 5, 7, 1. The flag is written only when such a lane
                        // group exists; otherwise the record keeps its prior value.
                        if (AreCurrentNodeApproachesCounterClockwise(currentNode))
                        {
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 1;
                            localApproachIndex = (i * 2 + 5) % 8;
                        }
                        else
                        {
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 0;
                            localApproachIndex = (i * 2 + 1) % 8;
                        }
                        if (localApproachIndex == 0)
                        {
                            localApproachIndex = 8;
                        }
                        parameters.PhaseProtRightN[1, localApproachIndex] = 1;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Repeats the left-turn mode step of GetGeneralInputs into a caller-supplied array,
        /// writing row 1 at phase columns up to 8. The array must allow those indices, and entries
        /// whose mode is empty are left as they were.
        /// </summary>
        public static string GetPhaseLeftModeN(ref string[,] aPhaseLeftModeN)
        {
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;

            for (int i = 1; i <= 4; i++)
            {
                GetCurrentMovementLeftMode(i, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

                if (currentLeftMovementLeftMode.Length > 0)
                {
                    aPhaseLeftModeN[1, GetCurrentLeftPhaseIndex(i)] = currentLeftMovementLeftMode;
                }

                if (currentThruMovementLeftMode.Length > 0)
                {
                    aPhaseLeftModeN[1, GetCurrentThruPhaseIndex(i)] = currentThruMovementLeftMode;
                }
            }
            return string.Empty; 
        }

        /// <summary>
        /// Runs the same steps as GetGeneralInputs, but the protected right-turn step has no
        /// orientation test. It leaves IsIntersectionGeometryInClockwiseOrientation untouched.
        /// </summary>
        public static string modelDoGetGeneralInputs(SynNodeSUnit.TSSignal currentNode, ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;
            string PhaseSequenceN2 = string.Empty;
            GrapHelpUnit.SIM_TurnTypeEnum turnType;
            int localApproachIndex = 0;

            GetAreaType(currentNode, ref parameters);
            GetPhase2Direction(currentNode, ref parameters);

            // C2.7 Phase Sequence 
            // The phase sequence for the subject intersection (e.g., lead, lag, lead-lag, or lag-lead) for cycle 1 shall be coded with respect to for each phase shown in Figure 2.19, starting at phase 1 (e.g., cycle1_PhaseSequence(1), ..., cycle1_PhaseSequence(8)).
            for (int i = 1; i <= 8; i++)
            {
                PhaseSequenceN2 = GetCurrentPhaseSequence(i, currentNode);

                if (PhaseSequenceN2 != string.Empty)
                {
                    parameters.PhaseSequenceN[1, i] = PhaseSequenceN2;
                }
            }

            // C2.10 Left-turn Lane Mode
            for (int i = 1; i <= 4; i++)
            {
                GetCurrentMovementLeftMode(i, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

                if (currentLeftMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(i)] = currentLeftMovementLeftMode;
                }

                if (currentThruMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(i)] = currentThruMovementLeftMode;
                }
            }

            // C2.13 Protected Right-turn Phase Indicator 
            for (int i = 1; i <= 8; i++)
            {
                parameters.PhaseProtRightN[1, i] = 0;
            }
            for (int i = 1; i <= 4; i++)
            {
                if (HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[i] != null)
                {
                    turnType = currentNode.GetLaneGroupTurnType(HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[i].mLaneGroupApproachId, HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[i].mLaneGroupDirection);
                    if (turnType == GrapHelpUnit.SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE || turnType == GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE || turnType == GrapHelpUnit.SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                    {
                        // Only the (2i + 1) mod 8 numbering is used, so local approaches 1..4 map
                        // to phases 3, 5, 7 and 1.
                        localApproachIndex = (i * 2 + 1) % 8;
                        if (localApproachIndex == 0)
                        {
                            localApproachIndex = 8;
                        }
                        parameters.PhaseProtRightN[1, localApproachIndex] = 1;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Both outputs are reset to empty first. An empty local approach, or a case
        /// SetCurrentApproachLeftMode does not classify, therefore returns no mode at all.
        /// </summary>
        public static void GetCurrentMovementLeftMode(int localApproachIndex,
        ref string currentLeftMovementLeftMode,
        ref string currentThruMovementLeftMode)
        {
            currentLeftMovementLeftMode = string.Empty; // "" 
            currentThruMovementLeftMode = string.Empty; // ""

            // C2.10(b)

            if (HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex] == null)
            {
                return;
            }

            // On a three-legged node the opposite leg must be checked before the normal
            // classification applies.
            if (IsCurrentNodeThreeLegged())
            {
                // if complementary approach does not exist
                if (HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localApproaches[GetComplementaryLocalApproachIndex(localApproachIndex)] == null)
                {
                    // The approach faces the missing leg, so only its through phase gets "Split"
                    // and its left phase gets nothing.
                    currentThruMovementLeftMode = "Split";                    
                    return;
                }

                SetCurrentApproachLeftMode(localApproachIndex,
                  ref currentLeftMovementLeftMode,
                  ref currentThruMovementLeftMode);

                // Without a left lane group the through mode from the call above is kept and the
                // left mode is dropped. With one, control falls through to the call below.
                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] == null)
                {
                    currentLeftMovementLeftMode = string.Empty;
                    return;
                }
            }

            SetCurrentApproachLeftMode(localApproachIndex,
              ref currentLeftMovementLeftMode,
              ref currentThruMovementLeftMode);
        }

        /// <summary>
        /// Counts non-null local approaches 1..4 and returns true only for exactly three; two or
        /// four legs give false.
        /// </summary>
        public static bool IsCurrentNodeThreeLegged()
        {
            bool giveBackValue = false;

            int exitLocalLeg = 0;

            for (int i = 1; i <= 4; i++)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[i] != null)
                {
                    exitLocalLeg++;
                }
            }
            if (exitLocalLeg == 3)
            {
                // Host intersection is T intersection
                giveBackValue = true;
            }
            return giveBackValue;
        }

        /// <summary>
        /// Returns true when the local approach opposite the given index is empty. For example,
        /// index 1 checks entry 3.
        /// </summary>
        public static bool IsCurrentApproachTerminating(int currentPhaseIndex)
        {
            bool giveBackValue = false;

            if (GetComplementaryLocalApproachIndex(currentPhaseIndex) == HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED)
            {
                return false;
            }
            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[GetComplementaryLocalApproachIndex(currentPhaseIndex)] == null)
            {
                giveBackValue = true;
            }

            return giveBackValue;
        }

        /// <summary>
        /// A set bCBD flag gives "CBD"; otherwise the area type is "Other".
        /// </summary>
        private static void GetAreaType(SynNodeSUnit.TSSignal currentNode, ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            if (currentNode.bCBD)
            {
                parameters.AreaType = "CBD";
            }
            else
            {
                parameters.AreaType = "Other";
            }
        }

        /// <summary>
        /// Finds the local approach that carries phase 2 and names its direction from its approach
        /// id: 1 NE, 2 NB, 3 NW, 4 EB, 6 WB, 7 SE, 8 SB, 9 SW. The field is cleared first, so a
        /// missing approach or any other id leaves it empty.
        /// </summary>
        private static void GetPhase2Direction(SynNodeSUnit.TSSignal currentNode, ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            TCApproach host_eb = HCM7thSignalSupportUnit.HCM7th_localApproaches[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
            parameters.Phase2Direction = string.Empty; // ""

            if (host_eb != null)
            {
                switch (host_eb.mApproachId)
                {
                    case 1:
                        {
                            parameters.Phase2Direction = "NE";
                        }
                        break;

                    case 2:
                        {
                            parameters.Phase2Direction = "NB";
                        }
                        break;

                    case 3:
                        {
                            parameters.Phase2Direction = "NW";
                        }
                        break;

                    case 4:
                        {
                            parameters.Phase2Direction = "EB";
                        }
                        break;

                    case 6:
                        {
                            parameters.Phase2Direction = "WB";
                        }
                        break;

                    case 7:
                        {
                            parameters.Phase2Direction = "SE";
                        }
                        break;
                    case 8:
                        {
                            parameters.Phase2Direction = "SB";
                        }
                        break;
                    case 9:
                        {
                            parameters.Phase2Direction = "SW";
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Even phases give "--". For the rest, the time plan's phase position decides: 1 gives
        /// "Lead", 2 gives "Lag", and any other position gives an empty string.
        /// </summary>
        private static string GetPhaseSequence(int currentPhaseIndex, TCTimePlan currentTimePlan)
        {
            string strReturn = string.Empty;
            //Only lead phases exist for 2, 4, 6, 8
            switch (currentPhaseIndex)
            {
                case 2:
                case 4:
                case 6:
                case 8:
                    {
                        strReturn = "--";
                    }
                    break;
                default:
                    {
                        if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 1)
                        {
                            strReturn = "Lead";
                        }
                        else if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 2)
                        {
                            strReturn = "Lag";
                        }
                        else
                        {
                            strReturn = string.Empty;
                        }
                    }
                    break;
            }

            return strReturn;
        }

        /// <summary>
        /// Returns empty for phases the time plan lacks and "--" for even phases. Odd phases are
        /// asked of GetPhaseSequence only when their paired local approach exists: phase 5 with the
        /// phase-2 approach, 7 with phase 4, 1 with phase 6 and 3 with phase 8.
        /// </summary>
        private static string GetCurrentPhaseSequence(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            string currentPhaseSequence = string.Empty;

            // No need charting if current phase is not defined
            if (!DoesCurrentPhaseExist(currentPhaseIndex, currentNode))
            {
                return currentPhaseSequence;
            }

            if (currentPhaseIndex % 2 == 0)
            {
                // Phase 2, 4, 6, 8 always lead
                currentPhaseSequence = "--";
                return currentPhaseSequence;
            }

            TCTimePlan currentTimePlan = currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                return currentPhaseSequence;
            }

            if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            return currentPhaseSequence;
        }

        /// <summary>
        /// Classifies the approach from the phase masks of its left, through and right lane groups,
        /// filled by AssignPhases. The branches are tested in order and the first match wins. When
        /// none matches, the outputs keep the values they came in with; for example, left 1,
        /// through 2, right 2 matches no branch.
        /// </summary>
        private static void SetCurrentApproachLeftMode(int localApproachIndex,
          ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            int leftLaneGroupDaMaskBits = 0;
            int thruLaneGroupDaMaskBits = 0;
            int rightLaneGroupDaMaskBits = 0;

            SignalHCM7thSupportParseData.AssignPhases(ref leftLaneGroupDaMaskBits, ref thruLaneGroupDaMaskBits,
            ref rightLaneGroupDaMaskBits, localApproachIndex);

            // Only the right group has a mask, so the through phase gets "Perm." and the left
            // phase gets nothing.
            if (leftLaneGroupDaMaskBits == 0 &&
                thruLaneGroupDaMaskBits == 0 &&
                rightLaneGroupDaMaskBits != 0)
            {
                currentThruMovementLeftMode = "Perm.";
            }
            else if (thruLaneGroupDaMaskBits == rightLaneGroupDaMaskBits &&
                   leftLaneGroupDaMaskBits == 0 &&
                   thruLaneGroupDaMaskBits != 0 &&
                   rightLaneGroupDaMaskBits != 0)
            {
                currentThruMovementLeftMode = "Split";
            }
            else if (thruLaneGroupDaMaskBits == 0 && leftLaneGroupDaMaskBits == rightLaneGroupDaMaskBits)
            {
                if (IsComplimentaryApproachSplit(localApproachIndex))
                {
                    currentThruMovementLeftMode = "Split";
                }
                else
                {
                    currentLeftMovementLeftMode = string.Empty;
                    currentThruMovementLeftMode = "Perm.";
                }
            }
            else if (leftLaneGroupDaMaskBits == 0 &&
                    thruLaneGroupDaMaskBits != rightLaneGroupDaMaskBits)
            {
                currentLeftMovementLeftMode = "Prot.";
                currentThruMovementLeftMode = "--";
            }
            else if (leftLaneGroupDaMaskBits != 0 && thruLaneGroupDaMaskBits != rightLaneGroupDaMaskBits)
            {
                currentLeftMovementLeftMode = "Pr/Pm";
                currentThruMovementLeftMode = "--";
            }
        }

        /// <summary>
        /// Returns true only for an index in 1..32 whose entry in the node's time-plan phase table
        /// is non-null. A null node or a missing time plan gives false.
        /// </summary>
        private static bool DoesCurrentPhaseExist(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            bool result = false;

            if (currentPhaseIndex < 1 || currentPhaseIndex > 32)
            {
                return result;
            }

            if (currentNode == null)
            {
                return result;
            }

            TCTimePlan currentTimePlan = currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                return result;
            }

            if (currentTimePlan.timePlanScenario.mTimePlanPhases[currentPhaseIndex] != null)
            {
                // Current phase is defined here
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Maps local approach 1..4 to phases 5, 7, 1, 3 and anything else to 0. Each value is one
        /// less than the through phase of the opposite approach; for example, approach 1 gets 5 and
        /// its opposite, 3, has through phase 6.
        /// </summary>
        private static int GetCurrentLeftPhaseIndex(int currentApproachIndex)
        {
            int result = 0;

            if (currentApproachIndex == 1)
            {
                result = 5;
            }
            else if (currentApproachIndex == 2)
            {
                result = 7;
            }
            else if (currentApproachIndex == 3)
            {
                result = 1;
            }
            else if (currentApproachIndex == 4)
            {
                result = 3;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Maps local approach 1..4 to phases 2, 4, 6, 8 and anything else to 0.
        /// </summary>
        private static int GetCurrentThruPhaseIndex(int currentApproachIndex)
        {
            int result = 0;

            if (currentApproachIndex == 1)
            {
                result = 2;
            }
            else if (currentApproachIndex == 2)
            {
                result = 4;
            }
            else if (currentApproachIndex == 3)
            {
                result = 6;
            }
            else if (currentApproachIndex == 4)
            {
                result = 8;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Adds 2 and wraps into 1..4, so 1 gives 3, 2 gives 4, 3 gives 1 and 4 gives 6 % 4 = 2.
        /// </summary>
        private static int GetComplementaryLocalApproachIndex(int currentPhaseIndex)
        {
            // Assuming that current local approach exist
            int result = (currentPhaseIndex + 2) % 4;
            if (result == 0)
            {
                result = 4;
            }
            return result;
        }

        /// <summary>
        /// Reads the opposite approach's masks and reports a split when its through and right masks
        /// are equal and it has no left mask. That test also passes when all three masks are zero.
        /// </summary>
        private static bool IsComplimentaryApproachSplit(int currentApproachIndex)
        {
            bool result = false;
            int complementaryApproachIndex = GetComplementaryLocalApproachIndex(currentApproachIndex);
            int leftLaneGroupDaMaskBits = 0;
            int thruLaneGroupDaMaskBits = 0;
            int rightLaneGroupDaMaskBits = 0;

            if (complementaryApproachIndex == 0)
            {
                return false;
            }
            // Split on the other side
            SignalHCM7thSupportParseData.AssignPhases(ref leftLaneGroupDaMaskBits, ref thruLaneGroupDaMaskBits,
            ref rightLaneGroupDaMaskBits, complementaryApproachIndex);

            if (thruLaneGroupDaMaskBits == rightLaneGroupDaMaskBits && leftLaneGroupDaMaskBits == 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// These delegate types give the signatures of the local lambdas declared in
        /// GetGeneralInputs.
        /// </summary>
        private delegate bool GetGeneralInputs_AreApproachesAntiClockwise(int runIndex, SynNodeSUnit.TSSignal AreApproachesAntiClockwise_currentNode);

        private delegate bool GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise(SynNodeSUnit.TSSignal AreCurrentNodeApproachesCounterClockwise_currentNode);

        private delegate bool GetGeneralInputs_DoGetParseData_AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach);

        private delegate int GetGeneralInputs_GetAntiClockWiseNeighbor(int currentApproachIndex, SynNodeSUnit.TSSignal GetAntiClockWiseNeighbor_currentNode);

        private delegate int GetGeneralInputs_GetApproachIndex(int localIndex, SynNodeSUnit.TSSignal GetApproachIndex_currentNode);

        private delegate int GetGeneralInputs_GetNumberOfLanesOnCurrentApproach(TCApproach currentApproach);

        private delegate int GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex(int currentApproachIndex);
    }
}
