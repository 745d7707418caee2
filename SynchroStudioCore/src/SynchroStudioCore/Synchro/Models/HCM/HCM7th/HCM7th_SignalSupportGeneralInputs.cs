/*
 * Fills the general-input part of an HCM7th_SIGNAL_IN record for one signal node. It sets the area
 * type and the direction of the approach that carries phase 2. It also sets a sequence string for
 * phases 1 to 8, the left-turn mode of the left and through phase of each of the four local
 * approaches, and flags for right-turn overlap phases. GetGeneralInputs and
 * modelDoGetGeneralInputs run the same steps in the same order over shared private helpers,
 * reading nodeData's local approach and lane-group slots 1 to 4 and the node's time plan. They
 * differ only in how a right-turn overlap is mapped to a phase number. Left modes come from
 * SetCurrentApproachLeftMode, which classifies the three figures returned by
 * HCM7th_SignalSupportParseData.AssignPhases.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    /// <summary>
    /// Every member apart from the constructor and the nested delegate types is static, and the
    /// class declares no fields, so callers use it without creating an instance.
    /// </summary>
    public class HCM7th_SignalSupportGeneralInputs
    {
        public HCM7th_SignalSupportGeneralInputs ()
        {
        }

        /// <summary>
        /// Writes into parameters and always returns an empty string. Phase sequence and left-mode
        /// entries are written only when a non-empty value is found, so earlier contents of those
        /// slots survive otherwise. PhaseProtRightN slots 1 to 8 are always reset. The local
        /// delegates below exist only to decide the orientation of the node's approaches for the
        /// right-turn overlap mapping.
        /// </summary>
        public static string GetGeneralInputs (HCM7th_SignalNodeData nodeData, TSSignal currentNode,
            ref HCM7th_SIGNAL_IN parameters)
        {
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;
            string currentPhaseSequence = string.Empty;

            SIM_TurnTypeEnum currentRightLaneTurnType = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
            int currentPhaseIndex = 0;

            // The delegates are declared first and assigned afterwards so that later lambdas can
            // call earlier ones by name.
            GetGeneralInputs_DoGetParseData_AreApproachesEqual DoGetParseData_AreApproachesEqual = null;
            GetGeneralInputs_GetApproachIndex GetApproachIndex = null;
            GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex LookUpNextAntiClockwiseApproachIndex = null;
            GetGeneralInputs_GetNumberOfLanesOnCurrentApproach GetNumberOfLanesOnCurrentApproach = null;
            GetGeneralInputs_GetAntiClockWiseNeighbor GetAntiClockWiseNeighbor = null;
            GetGeneralInputs_AreApproachesAntiClockwise AreApproachesAntiClockwise = null;
            GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise AreCurrentNodeApproachesCounterClockwise = null;

            // Treats two null approaches as equal and one null as unequal; otherwise equality
            // needs matching source node id, destination node id and approach id.
            DoGetParseData_AreApproachesEqual = delegate (TCApproach currentNodeApproach, TCApproach localApproach)
            {
                if ((currentNodeApproach == null) && (localApproach == null))
                {
                    return true;
                }

                if (((currentNodeApproach == null) && (localApproach != null)) 
                    || ((currentNodeApproach != null) && (localApproach == null)))
                {
                    return false;
                }

                if ((currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId) 
                    && (currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId) 
                    && (currentNodeApproach.mApproachId == localApproach.mApproachId))
                {
                    return true;
                }

                return false;
            };

            // Maps a local slot to the approach id of the matching entry in the node's
            // mApproachs[1..9], or HCM_NOT_DEFINED when the slot is empty or no entry matches.
            GetApproachIndex = delegate (int localIndex, TSSignal GetApproachIndex_currentNode)
            {
                int approachIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;

                // Wraps any positive index into 1..4 so callers can pass runIndex + 3 freely; for
                // example 5 becomes 1, 7 becomes 3 and 8 becomes 4.
                localIndex %= 4;
                if (localIndex == 0)
                {
                    localIndex = 4;
                }

                if (nodeData.HCM7th_localApproaches[localIndex] == null)
                {
                    return approachIndex;
                }

                // Returns the id of the first matching entry in slot order 1 to 9.
                for (int initializationLoop = 1; initializationLoop <= 9; initializationLoop++)
                {
                    if ((GetApproachIndex_currentNode.mApproachs[initializationLoop] != null) 
                        && (DoGetParseData_AreApproachesEqual(GetApproachIndex_currentNode.mApproachs[initializationLoop], nodeData.HCM7th_localApproaches[localIndex])) == true)
                    {
                        approachIndex = GetApproachIndex_currentNode.mApproachs[initializationLoop].mApproachId;
                        return approachIndex;
                    }
                }

                return approachIndex;
            };

            // Successor table for the anticlockwise walk: the cycle is 1, 2, 3, 6, 9, 8, 7, 4 and
            // back to 1. Position 5 and any other value have no successor and yield
            // HCM_NOT_DEFINED.
            LookUpNextAntiClockwiseApproachIndex = (int currentApproachIndex) =>
                {
                    int nextApproachIndex;

                    if (currentApproachIndex == 1)
                    {
                        nextApproachIndex = 2;
                    }
                    else if (currentApproachIndex == 2)
                    {
                        nextApproachIndex = 3;
                    }
                    else if (currentApproachIndex == 3)
                    {
                        nextApproachIndex = 6;
                    }
                    else if (currentApproachIndex == 4)
                    {
                        nextApproachIndex = 1;
                    }
                    else if (currentApproachIndex == 6)
                    {
                        nextApproachIndex = 9;
                    }
                    else if (currentApproachIndex == 7)
                    {
                        nextApproachIndex = 4;
                    }
                    else if (currentApproachIndex == 8)
                    {
                        nextApproachIndex = 7;
                    }
                    else if (currentApproachIndex == 9)
                    {
                        nextApproachIndex = 8;
                    }
                    else
                    {
                        nextApproachIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
                    }

                    return nextApproachIndex;
                };

            // Counts lanes by summing mLaneGroupLanesNumber over every non-null lane group from
            // LN_LEFT_TURN_2 up to the direction whose byte value is 6. A null approach counts as
            // zero lanes.
            GetNumberOfLanesOnCurrentApproach = (TCApproach currentApproach) =>
                {
                    int numberOfLanes = 0;
                    DirectionEnum currentLaneGroupDirection = DirectionEnum.LN_NONE;

                    if (currentApproach == null)
                    {
                        return numberOfLanes;
                    }

                    currentLaneGroupDirection = DirectionEnum.LN_LEFT_TURN_2;
                    // The direction is stepped through its byte value, so this range depends on
                    // the numeric order of DirectionEnum.
                    while ((byte)currentLaneGroupDirection <= 6)
                    {
                        if (currentApproach.lngrps[(int)currentLaneGroupDirection] != null)
                        {
                            numberOfLanes += currentApproach.lngrps[(int)currentLaneGroupDirection].mLaneGroupLanesNumber;
                        }

                        currentLaneGroupDirection = (DirectionEnum)((byte)currentLaneGroupDirection + 1);
                    }

                    return numberOfLanes;
                };

            // Returns 0 when the start index is 0 or the start approach is missing. Otherwise it
            // follows the anticlockwise table from the start. Positions with no approach, or with
            // an approach of zero lanes, are skipped, and the first position holding an approach
            // with lanes is returned.
            GetAntiClockWiseNeighbor = (int currentApproachIndex, TSSignal GetAntiClockWiseNeighbor_currentNode) =>
                {
                    int nextApproachIndex = 0;

                    if (currentApproachIndex == 0)
                    {
                        return nextApproachIndex;
                    }

                    if (GetAntiClockWiseNeighbor_currentNode.mApproachs[currentApproachIndex] == null)
                    {
                        return nextApproachIndex;
                    }

                    // The loop ends only by returning. Each pass advances currentApproachIndex to
                    // the successor just examined, so the walk continues around the eight-position
                    // cycle.
                    for (;;)
                    {
                        nextApproachIndex = LookUpNextAntiClockwiseApproachIndex(currentApproachIndex);
                        if (nextApproachIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                        {
                            if ((GetAntiClockWiseNeighbor_currentNode.mApproachs[nextApproachIndex] != null) &&
                                (GetNumberOfLanesOnCurrentApproach (GetAntiClockWiseNeighbor_currentNode.mApproachs[nextApproachIndex]) > 0))
                            {
                                return nextApproachIndex;
                            }

                            currentApproachIndex = nextApproachIndex;
                        }
                    }
                };

            // Checks whether the approach in local slot runIndex has, as its next anticlockwise
            // neighbour with lanes, the approach in the first of the following three local slots
            // that is defined. For example, if slot runIndex + 1 is empty but runIndex + 2 is
            // defined, that second slot must equal the neighbour.
            AreApproachesAntiClockwise = (runIndex, AreApproachesAntiClockwise_currentNode) =>
                {
                    int currentApproachIndex = GetApproachIndex(runIndex, AreApproachesAntiClockwise_currentNode);
                    int nextApproachIndex = GetApproachIndex(runIndex + 1, AreApproachesAntiClockwise_currentNode);
                    int secondNextApproachIndex = GetApproachIndex(runIndex + 2, AreApproachesAntiClockwise_currentNode);
                    int thirdNextApproachIndex = GetApproachIndex(runIndex + 3, AreApproachesAntiClockwise_currentNode);
                    int nextNeighborIndex;

                    // An empty starting slot can never satisfy the check.
                    if (currentApproachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        return false;
                    }

                    nextNeighborIndex = GetAntiClockWiseNeighbor(currentApproachIndex, AreApproachesAntiClockwise_currentNode);

                    if (nextApproachIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        if (nextApproachIndex != nextNeighborIndex)
                        {
                            return false;
                        }
                    }
                    else if (secondNextApproachIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    {
                        if (secondNextApproachIndex != nextNeighborIndex)
                        {
                            return false;
                        }
                    }
                    else if ((thirdNextApproachIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED) &&
                             (thirdNextApproachIndex != nextNeighborIndex))
                    {
                        return false;
                    }

                    return true;
                };

            // True as soon as any of the four starting slots passes AreApproachesAntiClockwise;
            // false only when all four fail.
            AreCurrentNodeApproachesCounterClockwise = delegate(TSSignal AreCurrentNodeApproachesCounterClockwise_currentNode)
            {
                for (int runIndex = 1; runIndex <= 4; runIndex++)
                {
                    if (AreApproachesAntiClockwise(runIndex, AreCurrentNodeApproachesCounterClockwise_currentNode) == true)
                    {
                        return true;
                    }
                }

                return false;
            };

            // Both calls overwrite their outputs, so area type and phase 2 direction never keep
            // values from a previous run.
            GetAreaType (currentNode, ref parameters);
            GetPhase2Direction (nodeData, currentNode, ref parameters);

            // Phases 1 to 8 are read from the node's time plan. An empty result leaves
            // PhaseSequenceN unchanged for that phase.
            for (int initializationLoop = 1; initializationLoop <= 8; initializationLoop++)
            {
                currentPhaseSequence = GetCurrentPhaseSequence (nodeData, initializationLoop, currentNode);
                if (currentPhaseSequence != string.Empty)
                {
                    parameters.PhaseSequenceN[1, initializationLoop] = currentPhaseSequence;
                }
            }

            // Each local approach feeds two phase slots. For example, approach 1 writes its left
            // mode to phase 5 and its through mode to phase 2, and approach 3 writes to phases 1
            // and 6.
            for (int currentLoop = 1; currentLoop <= 4; currentLoop++)
            {
                GetCurrentMovementLeftMode(nodeData, currentLoop, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

                if (currentLeftMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentLoop)] = currentLeftMovementLeftMode;
                }

                if (currentThruMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentLoop)] = currentThruMovementLeftMode;
                }
            }

            // Cleared before the overlap loop so that only phases found there end up flagged with
            // 1.
            for (int initializationLoop = 1; initializationLoop <= 8; initializationLoop++)
            {
                parameters.PhaseProtRightN[1, initializationLoop] = 0;
            }

            for (int currentLoop = 1; currentLoop <= 4; currentLoop++)
            {
                // Only the three right-turn overlap turn types set a flag; other right-turn types
                // leave the phase at 0.
                if (nodeData.HCM7th_localRightLaneGroup[currentLoop] != null)
                {
                    currentRightLaneTurnType = currentNode.GetLaneGroupTurnType(nodeData.HCM7th_localRightLaneGroup[currentLoop].mLaneGroupApproachId,
                        nodeData.HCM7th_localRightLaneGroup[currentLoop].mLaneGroupDirection);

                    if ((currentRightLaneTurnType == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE) ||
                        (currentRightLaneTurnType == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE) ||
                        (currentRightLaneTurnType == SIM_TurnTypeEnum.R_OVER_TURN_TYPE))
                    {
                        // The orientation result does not depend on currentLoop, so every overlap
                        // in this call gets the same branch and the same flag value. The flag is
                        // set only when at least one overlap exists, so otherwise its previous
                        // value remains.
                        if (AreCurrentNodeApproachesCounterClockwise(currentNode) == true)
                        {
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 1;
                            // For local approaches 1, 2, 3 and 4 this gives phases 7, 1, 3 and 5;
                            // for example (2 * 2 + 5) % 8 = 1.
                            currentPhaseIndex = ((currentLoop * 2) + 5) % 8;
                        }
                        else
                        {
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 0;
                            // For local approaches 1, 2, 3 and 4 this gives phases 3, 5, 7 and 1;
                            // for example (4 * 2 + 1) % 8 = 1.
                            currentPhaseIndex = ((currentLoop * 2) + 1) % 8;
                        }
                        if (currentPhaseIndex == 0)
                        {
                            currentPhaseIndex = 8;
                        }

                        parameters.PhaseProtRightN[1, currentPhaseIndex] = 1;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs the same left-mode loop as GetGeneralInputs but writes into the given array rather
        /// than into a parameters record. It always returns an empty string, and slots whose mode
        /// is empty keep their earlier contents.
        /// </summary>
        public static string GetPhaseLeftModeN (HCM7th_SignalNodeData nodeData, ref string[,] aPhaseLeftModeN)
        {
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;

            for (int currentLoop = 1; currentLoop <= 4; currentLoop++)
            {
                GetCurrentMovementLeftMode(nodeData, currentLoop, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

                if (currentLeftMovementLeftMode.Length > 0)
                {
                    aPhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentLoop)] = currentLeftMovementLeftMode;
                }

                if (currentThruMovementLeftMode.Length > 0)
                {
                    aPhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentLoop)] = currentThruMovementLeftMode;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Performs the same steps as GetGeneralInputs without the orientation test and without
        /// touching IsIntersectionGeometryInClockwiseOrientation. Right-turn overlaps are always
        /// mapped with the (2L + 1) % 8 rule.
        /// </summary>
        public static string modelDoGetGeneralInputs (HCM7th_SignalNodeData nodeData, TSSignal currentNode,
            ref HCM7th_SIGNAL_IN parameters)
        {
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;
            string currentPhaseSequence = string.Empty;

            SIM_TurnTypeEnum currentRightLaneTurnType = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
            int currentPhaseIndex = 0;

            GetAreaType(currentNode, ref parameters);
            GetPhase2Direction(nodeData, currentNode, ref parameters);

            for (int initializationLoop = 1; initializationLoop <= 8; initializationLoop++)
            {
                currentPhaseSequence = GetCurrentPhaseSequence (nodeData, initializationLoop,
                    currentNode);

                if (currentPhaseSequence != string.Empty)
                {
                    parameters.PhaseSequenceN[1, initializationLoop] = currentPhaseSequence;
                }
            }

            for (int currentLoop = 1; currentLoop <= 4; currentLoop++)
            {
                GetCurrentMovementLeftMode(nodeData, currentLoop, ref currentLeftMovementLeftMode,
                    ref currentThruMovementLeftMode);

                if (currentLeftMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentLoop)] = currentLeftMovementLeftMode;
                }

                if (currentThruMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentLoop)] = currentThruMovementLeftMode;
                }
            }

            for (int initializationLoop = 1; initializationLoop <= 8; initializationLoop++)
            {
                parameters.PhaseProtRightN[1, initializationLoop] = 0;
            }

            for (int currentLoop = 1; currentLoop <= 4; currentLoop++)
            {
                if (nodeData.HCM7th_localRightLaneGroup[currentLoop] != null)
                {
                    currentRightLaneTurnType = currentNode.GetLaneGroupTurnType(nodeData.HCM7th_localRightLaneGroup[currentLoop].mLaneGroupApproachId,
                        nodeData.HCM7th_localRightLaneGroup[currentLoop].mLaneGroupDirection);

                    if ((currentRightLaneTurnType == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE) ||
                        (currentRightLaneTurnType == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE) ||
                        (currentRightLaneTurnType == SIM_TurnTypeEnum.R_OVER_TURN_TYPE))
                    {
                        // For local approaches 1 to 4 this gives phases 3, 5, 7 and 1.
                        currentPhaseIndex = ((currentLoop * 2) + 1) % 8;
                        if (currentPhaseIndex == 0)
                        {
                            currentPhaseIndex = 8;
                        }

                        parameters.PhaseProtRightN[1, currentPhaseIndex] = 1;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Both outputs are reset first, so a missing local approach yields two empty modes.
        /// </summary>
        public static void GetCurrentMovementLeftMode (HCM7th_SignalNodeData nodeData, int localApproachIndex,
            ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            currentLeftMovementLeftMode = string.Empty;
            currentThruMovementLeftMode = string.Empty;

            if (nodeData.HCM7th_localApproaches[localApproachIndex] == null)
            {
                return;
            }

            // At a three-legged node, an approach whose opposite slot is empty gets only a through
            // mode of "Split".
            if (IsCurrentNodeThreeLegged (nodeData) == true)
            {
                if (nodeData
                        .HCM7th_localApproaches[
                            GetComplementaryLocalApproachIndex (localApproachIndex)] ==
                    null)
                {
                    currentThruMovementLeftMode = "Split";
                    return;
                }

                SetCurrentApproachLeftMode (nodeData, localApproachIndex, ref currentLeftMovementLeftMode,
                    ref currentThruMovementLeftMode);

                // With an opposite approach present but no left lane group, the left mode is
                // cleared and only the through mode from the call above is kept.
                if (nodeData.HCM7th_localLeftLaneGroup[localApproachIndex] == null)
                {
                    currentLeftMovementLeftMode = string.Empty;
                    return;
                }
            }

            // Reached for four-legged nodes, and also for three-legged ones that have a left lane
            // group; in the latter case the classification runs a second time over the same
            // inputs.
            SetCurrentApproachLeftMode (nodeData, localApproachIndex, ref currentLeftMovementLeftMode,
                ref currentThruMovementLeftMode);
        }

        /// <summary>
        /// Counts non-null local approaches in slots 1 to 4 and is true only for exactly three;
        /// nodes with two or four approaches give false.
        /// </summary>
        public static bool IsCurrentNodeThreeLegged (HCM7th_SignalNodeData nodeData)
        {
            bool threeLegged = false;
            int cumulativeCount = 0;

            for (int currentLoop = 1; currentLoop <= 4; currentLoop++)
            {
                if (nodeData.HCM7th_localApproaches[currentLoop] != null)
                {
                    cumulativeCount++;
                }
            }

            if (cumulativeCount == 3)
            {
                threeLegged = true;
            }

            return threeLegged;
        }

        /// <summary>
        /// True when the local slot opposite the given index holds no approach. The argument is
        /// passed straight to GetComplementaryLocalApproachIndex.
        /// </summary>
        public static bool IsCurrentApproachTerminating (HCM7th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            bool isCurrentApproachTerminating = false;

            if (GetComplementaryLocalApproachIndex (currentPhaseIndex) == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return false;
            }

            if (nodeData
                    .HCM7th_localApproaches[
                        GetComplementaryLocalApproachIndex (currentPhaseIndex)] ==
                null)
            {
                isCurrentApproachTerminating = true;
            }

            return isCurrentApproachTerminating;
        }

        /// <summary>
        /// Always assigns one of two values: "CBD" when the node's bCBD flag is set, otherwise
        /// "Other".
        /// </summary>
        private static void GetAreaType(TSSignal currentNode, ref HCM7th_SIGNAL_IN parameters)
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
        /// Starts from an empty direction, so a missing phase 2 approach or an approach id outside
        /// 1 to 4 and 6 to 9 (for example 5) leaves Phase2Direction empty.
        /// </summary>
        private static void GetPhase2Direction(HCM7th_SignalNodeData nodeData, TSSignal currentNode, ref HCM7th_SIGNAL_IN parameters)
        {
            TCApproach currentApproach;

            currentApproach = nodeData.HCM7th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];

            parameters.Phase2Direction = string.Empty;

            if (currentApproach == null)
            {
                return;
            }

            if (currentApproach.mApproachId == 1)
            {
                parameters.Phase2Direction = "NE";
            }
            else if (currentApproach.mApproachId == 2)
            {
                parameters.Phase2Direction = "NB";
            }
            else if (currentApproach.mApproachId == 3)
            {
                parameters.Phase2Direction = "NW";
            }
            else if (currentApproach.mApproachId == 4)
            {
                parameters.Phase2Direction = "EB";
            }
            else if (currentApproach.mApproachId == 6)
            {
                parameters.Phase2Direction = "WB";
            }
            else if (currentApproach.mApproachId == 7)
            {
                parameters.Phase2Direction = "SE";
            }
            else if (currentApproach.mApproachId == 8)
            {
                parameters.Phase2Direction = "SB";
            }
            else if (currentApproach.mApproachId == 9)
            {
                parameters.Phase2Direction = "SW";
            }
        }

        /// <summary>
        /// Even phases get "--". For an odd phase the time plan's phase position decides: 1 gives
        /// "Lead", 2 gives "Lag", and any other value gives an empty string.
        /// </summary>
        private static string GetPhaseSequence(int currentPhaseIndex, TCTimePlan currentTimePlan)
        {
            string phaseSequence = string.Empty;

            switch (currentPhaseIndex)
            {
                case 2:
                case 4:
                case 6:
                case 8:
                    phaseSequence = "--";
                    break;
                default:
                    // Reads mTimePlanPhasePosn at the phase index; the only caller reaches this
                    // with odd phases 1, 3, 5 or 7.
                    if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 1)
                    {
                        phaseSequence = "Lead";
                    }
                    else if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 2)
                    {
                        phaseSequence = "Lag";
                    }
                    else
                    {
                        phaseSequence = string.Empty;
                    }
                    break;
            }

            return phaseSequence;
        }

        /// <summary>
        /// Returns empty when the phase is not in the node's time plan. Every existing even phase
        /// returns "--" straight away, so only odd phases reach the checks below. An odd phase gets
        /// a sequence only when the local approach linked to its paired phase exists: 5 is checked
        /// against phase 2, 7 against 4, 1 against 6 and 3 against 8. For example, phase 5 with the
        /// phase 2 approach present and position 1 gives "Lead".
        /// </summary>
        private static string GetCurrentPhaseSequence(HCM7th_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
        {
            string phaseSequence = string.Empty;

            if (DoesCurrentPhaseExist(currentPhaseIndex, currentNode) == false)
            {
                return phaseSequence;
            }

            if (currentPhaseIndex % 2 == 0)
            {
                phaseSequence = "--";
                return phaseSequence;
            }

            // The time plan is fetched again here, after DoesCurrentPhaseExist has already fetched
            // it once; a null result yields an empty sequence.
            TCTimePlan currentTimePlan = currentNode.GetTimePlan();

            if (currentTimePlan == null)
            {
                return phaseSequence;
            }

            if ((currentPhaseIndex == 2) || (currentPhaseIndex == 5))
            {
                if (nodeData.HCM7th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if ((currentPhaseIndex == 4) || (currentPhaseIndex == 7))
            {
                if (nodeData.HCM7th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if ((currentPhaseIndex == 6) || (currentPhaseIndex == 1))
            {
                if (nodeData.HCM7th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if ((currentPhaseIndex == 8) || (currentPhaseIndex == 3))
            {
                if (nodeData.HCM7th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }

            return phaseSequence;
        }

        /// <summary>
        /// Classifies the approach from three values written by AssignPhases, here called index
        /// (I), complementary green (G) and through green (T). The first matching rule wins. I = 0,
        /// G = 0, T ≠ 0 gives through "Perm.". I = 0 with G = T ≠ 0 gives through "Split". G = 0
        /// with I = T defers to the opposite approach. I = 0 with G ≠ T gives "Prot."/"--". I ≠ 0
        /// with G ≠ T gives "Pr/Pm"/"--". Any other combination, for example I = 3 with G = T = 10,
        /// leaves both outputs as they came in.
        /// </summary>
        private static void SetCurrentApproachLeftMode (HCM7th_SignalNodeData nodeData, int localApproachIndex,
            ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            int currentComplementaryLocalApproachIndex = 0;
            int currentComplementaryLocalApproachGreenPhaseLength = 0;
            int currentLocalApproachThroughGreenPhaseLength = 0;

            HCM7th_SignalSupportParseData.AssignPhases (nodeData, ref currentComplementaryLocalApproachIndex,
                ref currentComplementaryLocalApproachGreenPhaseLength, ref currentLocalApproachThroughGreenPhaseLength,
                localApproachIndex);

            // Example: I = 0, G = 0, T = 25 matches here and sets only the through mode, leaving
            // the left mode unchanged.
            if ((currentComplementaryLocalApproachIndex == 0) &&
                (currentComplementaryLocalApproachGreenPhaseLength == 0) &&
                (currentLocalApproachThroughGreenPhaseLength != 0))
            {
                currentThruMovementLeftMode = "Perm.";
            }
            else if ((currentComplementaryLocalApproachGreenPhaseLength ==
                      currentLocalApproachThroughGreenPhaseLength) &&
                     (currentComplementaryLocalApproachIndex == 0) &&
                     (currentComplementaryLocalApproachGreenPhaseLength != 0) &&
                     (currentLocalApproachThroughGreenPhaseLength != 0))
            {
                currentThruMovementLeftMode = "Split";
            }
            else if ((currentComplementaryLocalApproachGreenPhaseLength == 0) && (currentComplementaryLocalApproachIndex ==
                                                                                  currentLocalApproachThroughGreenPhaseLength))
            {
                if (IsComplimentaryApproachSplit (nodeData, localApproachIndex) == true)
                {
                    currentThruMovementLeftMode = "Split";
                }
                else
                {
                    currentLeftMovementLeftMode = string.Empty;
                    currentThruMovementLeftMode = "Perm.";
                }
            }
            else if ((currentComplementaryLocalApproachIndex == 0) &&
                     (currentComplementaryLocalApproachGreenPhaseLength != currentLocalApproachThroughGreenPhaseLength))
            {
                currentLeftMovementLeftMode = "Prot.";
                currentThruMovementLeftMode = "--";
            }
            else if ((currentComplementaryLocalApproachIndex != 0) &&
                     (currentComplementaryLocalApproachGreenPhaseLength != currentLocalApproachThroughGreenPhaseLength))
            {
                currentLeftMovementLeftMode = "Pr/Pm";
                currentThruMovementLeftMode = "--";
            }
        }

        /// <summary>
        /// False when the phase is outside 1 to 32, the node or its time plan is null, or the plan
        /// has no phase object at that index; true otherwise.
        /// </summary>
        private static bool DoesCurrentPhaseExist(int currentPhaseIndex, TSSignal currentNode)
        {
            bool phaseExist = false;

            if ((currentPhaseIndex < 1) || (currentPhaseIndex > 32))
            {
                return phaseExist;
            }

            if (currentNode == null)
            {
                return phaseExist;
            }

            TCTimePlan timePlan = currentNode.GetTimePlan();

            if (timePlan == null)
            {
                return phaseExist;
            }

            if (timePlan.timePlanScenario.mTimePlanPhases[currentPhaseIndex] != null)
            {
                phaseExist = true;
            }

            return phaseExist;
        }

        /// <summary>
        /// Left-turn phase for each local approach: 1 gives 5, 2 gives 7, 3 gives 1 and 4 gives 3.
        /// Any other value gives 0, which callers would write into slot 0.
        /// </summary>
        private static int GetCurrentLeftPhaseIndex(int currentApproachIndex)
        {
            int currentPhaseIndex;

            if (currentApproachIndex == 1)
            {
                currentPhaseIndex = 5;
            }
            else if (currentApproachIndex == 2)
            {
                currentPhaseIndex = 7;
            }
            else if (currentApproachIndex == 3)
            {
                currentPhaseIndex = 1;
            }
            else if (currentApproachIndex == 4)
            {
                currentPhaseIndex = 3;
            }
            else
            {
                currentPhaseIndex = 0;
            }

            return currentPhaseIndex;
        }

        /// <summary>
        /// Through phase for each local approach: 1 gives 2, 2 gives 4, 3 gives 6 and 4 gives 8.
        /// Any other value gives 0.
        /// </summary>
        private static int GetCurrentThruPhaseIndex(int currentApproachIndex)
        {
            int currentPhaseIndex;

            if (currentApproachIndex == 1)
            {
                currentPhaseIndex = 2;
            }
            else if (currentApproachIndex == 2)
            {
                currentPhaseIndex = 4;
            }
            else if (currentApproachIndex == 3)
            {
                currentPhaseIndex = 6;
            }
            else if (currentApproachIndex == 4)
            {
                currentPhaseIndex = 8;
            }
            else
            {
                currentPhaseIndex = 0;
            }

            return currentPhaseIndex;
        }

        /// <summary>
        /// Returns the opposite local slot: 1 maps to 3, 2 to 4, 3 to 1 and 4 to 2. For example (2
        /// + 2) % 4 = 0, which is mapped to 4.
        /// </summary>
        private static int GetComplementaryLocalApproachIndex(int currentPhaseIndex)
        {
            int complementaryApproachIndex = ((currentPhaseIndex + 2) % 4);

            if (complementaryApproachIndex == 0)
            {
                complementaryApproachIndex = 4;
            }

            return complementaryApproachIndex;
        }

        /// <summary>
        /// Runs AssignPhases for the opposite local approach and reports a split when that
        /// approach's index output is 0 and its two green values are equal. Two zero greens also
        /// count as equal here.
        /// </summary>
        private static bool IsComplimentaryApproachSplit (HCM7th_SignalNodeData nodeData, int currentApproachIndex)
        {
            bool isSplit = false;

            int currentComplementaryLocalApproachIndex = GetComplementaryLocalApproachIndex(currentApproachIndex);

            int currentComplementaryLocalApproachIndexCheck = 0;
            int complementaryApproachGreenPhaseLength = 0;
            int complementaryApproachLeftGreenPhaseLength = 0;

            if (currentComplementaryLocalApproachIndex == 0)
            {
                return false;
            }

            HCM7th_SignalSupportParseData.AssignPhases (nodeData, ref currentComplementaryLocalApproachIndexCheck,
                ref complementaryApproachGreenPhaseLength, ref complementaryApproachLeftGreenPhaseLength,
                currentComplementaryLocalApproachIndex);

            if ((complementaryApproachGreenPhaseLength ==
                 complementaryApproachLeftGreenPhaseLength) &&
                (currentComplementaryLocalApproachIndexCheck == 0))
            {
                isSplit = true;
            }

            return isSplit;
        }

        /// <summary>
        /// The private delegate types below give the local lambdas in GetGeneralInputs their
        /// signatures; nothing else in the class uses them.
        /// </summary>
        private delegate bool GetGeneralInputs_AreApproachesAntiClockwise(int runIndex, TSSignal AreApproachesAntiClockwise_currentNode);

        private delegate bool GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise(TSSignal AreCurrentNodeApproachesCounterClockwise_currentNode);

        private delegate bool GetGeneralInputs_DoGetParseData_AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach);

        private delegate int GetGeneralInputs_GetAntiClockWiseNeighbor(int currentApproachIndex, TSSignal GetAntiClockWiseNeighbor_currentNode);

        private delegate int GetGeneralInputs_GetApproachIndex(int localIndex, TSSignal GetApproachIndex_currentNode);

        private delegate int GetGeneralInputs_GetNumberOfLanesOnCurrentApproach(TCApproach currentApproach);

        private delegate int GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex(int currentApproachIndex);
    }
}
