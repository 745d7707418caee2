/*
 * Fills the general-input part of the HCM 6th Edition signal parameter structure for one signal:
 * area type, the direction of phase 2, a lead/lag sequence per phase, left and through modes per
 * phase, and flags for phases that carry an overlapping right turn. Most decisions read the
 * statically imported local approach and lane group arrays, indexed 1 to 4, so those must already
 * hold the current node's data before any method here is called. GetGeneralInputs and
 * modelDoGetGeneralInputs run the same steps in the same order; only the former tests the approach
 * ring orientation, which changes the phase chosen for each overlap right turn. Left and through
 * modes come from AssignPhases through SetCurrentApproachLeftMode, with three-legged nodes handled
 * first in GetCurrentMovementLeftMode. The string-returning methods here always return an empty
 * string.
 */
using HCM6th;
using HCM6th7th;
using HelpUnit;
using GrapHelpUnit;
using SynLaneInfoSUnit;
using SynNodeSUnit;
using SynNodeInfoSUnit;
using SynApproachInfoSUnit;
using SynSignalSUnit;
using SynTimePlanSUnit;
using SynchroStudio.Models.V12.Core;
using static HCM6thSignalSupport.HCM6thSignalSupportUnit;
using static HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData;

/*
    Purpose: Primarily used for storing HCM 6th general input data.
*/

namespace HCM6thSignalSupport_ReadGeneralInputs
{
    /// <summary>
    /// Contains a series of C# methods used by SynchroStudio to store HCM 6th Edition general input parameters.
    /// </summary>
    public class SignalHCM6thSupportGeneralInputs
    {
        #region Public methods

        /// <summary>
        /// Gets the general input parameters to perform HCM 6th Edition analysis.
        /// </summary>
        /// <param name="currentNode">The current traffic signal.</param>
        /// <param name="parameters">A structure that contains the input parameters for intersection analysis of HCM 6th Edition.</param>     
        /// <returns>The error message.</returns>
        public static string GetGeneralInputs(TSSignal currentNode, ref T_HCM6th_SIGNAL_IN parameters)
        {
            /* local params data */

            string currentMovementLeftMode = string.Empty;
            string currentMovementThruMode = string.Empty;
            string currentPhaseSequence;

            // Walks the local right lane group slots 1 to 4 in the overlap right-turn step.
            int index;

            int currentProtectedPhaseIndex;

            // Holds the node's turn type for one right lane group; only the three overlap types
            // set a flag.
            SIM_TurnTypeEnum turnType;

            /* nested methods declaration */

            #region Declaration::GetGeneralInputs_DoGetParseData_AreApproachesEqual

            GetGeneralInputs_DoGetParseData_AreApproachesEqual DoGetParseData_AreApproachesEqual = null;

            // Two approaches match when both are null, or when source node, destination node and
            // approach id all agree; exactly one null never matches. Reference identity is not
            // used, so two distinct objects with equal keys count as the same approach.
            DoGetParseData_AreApproachesEqual = (currentNodeApproach, localApproach) =>
            {
                /* Check for nullity */

                if (currentNodeApproach == null && localApproach == null)
                {
                    return true;
                }

                if ((currentNodeApproach == null && localApproach != null) ||
                    (currentNodeApproach != null && localApproach == null))
                {
                    return false;
                }

                if (currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId &&
                    currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId &&
                    currentNodeApproach.mApproachId == localApproach.mApproachId)
                {
                    return true;
                }

                return false;
            };

            #endregion

            #region Declaration::GetGeneralInputs_GetApproachIndex

            GetGeneralInputs_GetApproachIndex GetApproachIndex = null;

            // Maps a local position to the node's own approach id by scanning the node's approach
            // slots for the one equal to that local approach. Returns HCM6th_NOT_DEFINED when the
            // local slot is empty or nothing matches, which lets AreApproachesAntiClockwise pass
            // positions above 4 without bounds checks.
            GetApproachIndex = (localIndex, GetApproachIndex_currentNode) =>
            {
                int returnedApproachIndex = HCM6th_NOT_DEFINED;

                int i;

                // Wraps the position into 1 to 4: 5 gives 1, 7 gives 3, and 4 or 8 give 0, which
                // the next step turns into 4.
                localIndex %= 4;

                if (localIndex == 0)
                {
                    localIndex = 4;
                }

                if (HCM6th_localApproaches[localIndex] == null)
                {
                    return returnedApproachIndex;
                }

                // Slots 1 through APPROACH_MAX_RANGE are scanned and the first match wins; slot 0
                // is not looked at.
                for (i = 1; i <= (int)ApproachEnums.APPROACH_MAX_RANGE; i++)
                {
                    if (GetApproachIndex_currentNode.mApproachs[i] != null)
                    {
                        if (DoGetParseData_AreApproachesEqual(GetApproachIndex_currentNode.mApproachs[i], HCM6th_localApproaches[localIndex]))
                        {
                            returnedApproachIndex = GetApproachIndex_currentNode.mApproachs[i].mApproachId;
                            return returnedApproachIndex;
                        }
                    }
                }

                return returnedApproachIndex;
            };

            #endregion

            #region Declaration::GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex

            GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex LookUpNextAntiClockwiseApproachIndex = null;

            // Steps one place round a closed ring of approach ids: 1, 2, 3, 6, 9, 8, 7, 4 and back
            // to 1. Any id outside the ring, such as 5 or 0, gives HCM6th_NOT_DEFINED.
            LookUpNextAntiClockwiseApproachIndex = currentApproachIndex =>
            {
                int neighborApproachIndex;

                if (currentApproachIndex == 1)
                {
                    neighborApproachIndex = 2;
                }
                else if (currentApproachIndex == 2)
                {
                    neighborApproachIndex = 3;
                }
                else if (currentApproachIndex == 3)
                {
                    neighborApproachIndex = 6;
                }
                else if (currentApproachIndex == 4)
                {
                    neighborApproachIndex = 1;
                }
                else if (currentApproachIndex == 6)
                {
                    neighborApproachIndex = 9;
                }
                else if (currentApproachIndex == 7)
                {
                    neighborApproachIndex = 4;
                }
                else if (currentApproachIndex == 8)
                {
                    neighborApproachIndex = 7;
                }
                else if (currentApproachIndex == 9)
                {
                    neighborApproachIndex = 8;
                }
                else
                {
                    neighborApproachIndex = HCM6th_NOT_DEFINED;
                }

                return neighborApproachIndex;
            };

            #endregion

            #region Declaration::GetGeneralInputs_GetNumberOfLanesOnCurrentApproach

            GetGeneralInputs_GetNumberOfLanesOnCurrentApproach GetNumberOfLanesOnCurrentApproach = null;

            // Counts the lanes on an approach by adding the lane counts of its lane group slots
            // from LN_LEFT_TURN_2 up to slot 6. A null approach, or one whose groups are all null,
            // gives 0, which GetAntiClockWiseNeighbor treats as an empty leg.
            GetNumberOfLanesOnCurrentApproach = currentApproach =>
            {
                int laneGroupLanesNumber = 0;

                DirectionEnum directionIndex;

                if (currentApproach == null)
                {
                    return laneGroupLanesNumber;
                }

                for (directionIndex = DirectionEnum.LN_LEFT_TURN_2;
                     (int)directionIndex <= 6;
                     directionIndex++)
                {
                    if (currentApproach.lngrps[(int)directionIndex] != null)
                    {
                        laneGroupLanesNumber += currentApproach.lngrps[(int)directionIndex].mLaneGroupLanesNumber;
                    }
                }

                return laneGroupLanesNumber;
            };

            #endregion

            #region Declaration::GetGeneralInputs_GetAntiClockWiseNeighbor

            GetGeneralInputs_GetAntiClockWiseNeighbor GetAntiClockWiseNeighbor = null;

            // Finds the next approach round the ring that exists and has lanes. Returns 0 when the
            // start id is 0 or the node has no approach in that slot, so the ring is only walked
            // from a real approach.
            GetAntiClockWiseNeighbor = (currentApproachIndex, GetAntiClockWiseNeighbor_currentNode) =>
            {
                int returnedApproachIndex = 0;

                if (currentApproachIndex == 0)
                {
                    return returnedApproachIndex;
                }

                if (GetAntiClockWiseNeighbor_currentNode.mApproachs[currentApproachIndex] == null)
                {
                    return returnedApproachIndex;
                }

                // Each skipped id becomes the new start. With approach 2 missing and approach 3
                // carrying lanes, a start at 1 returns 3; because the ring is closed, the start
                // approach itself comes back when it is the only one with lanes.
                for (;;)
                {
                    returnedApproachIndex = LookUpNextAntiClockwiseApproachIndex(currentApproachIndex);

                    if (returnedApproachIndex != HCM6th_NOT_DEFINED)
                    {
                        if (GetAntiClockWiseNeighbor_currentNode.mApproachs[returnedApproachIndex] != null &&
                            GetNumberOfLanesOnCurrentApproach(GetAntiClockWiseNeighbor_currentNode.mApproachs[returnedApproachIndex]) > 0)
                        {
                            return returnedApproachIndex;
                        }
                        else
                        {
                            currentApproachIndex = returnedApproachIndex;
                        }
                    }
                }
            };

            #endregion

            #region Declaration::GetGeneralInputs_AreApproachesAntiClockwise

            GetGeneralInputs_AreApproachesAntiClockwise AreApproachesAntiClockwise = null;

            // Checks one rotation of the four local positions: finds the node approach ids for
            // positions runIndex to runIndex+3 and tests whether the first defined one after the
            // starting position is the ring neighbor of the starting one.
            AreApproachesAntiClockwise = (runIndex, AreApproachesAntiClockwise_currentNode) =>
            {
                int firstLegIndex;
                int secondLegIndex;
                int thirdLegIndex;
                int fourthLegIndex;

                int neighborIndex;

                firstLegIndex = GetApproachIndex(runIndex, AreApproachesAntiClockwise_currentNode);
                secondLegIndex = GetApproachIndex(runIndex + 1, AreApproachesAntiClockwise_currentNode);
                thirdLegIndex = GetApproachIndex(runIndex + 2, AreApproachesAntiClockwise_currentNode);
                fourthLegIndex = GetApproachIndex(runIndex + 3, AreApproachesAntiClockwise_currentNode);

                // Without an approach at the starting position this rotation cannot be tested and
                // counts as not anticlockwise.
                if (firstLegIndex == HCM6th_NOT_DEFINED)
                {
                    return false;
                }

                neighborIndex = GetAntiClockWiseNeighbor(firstLegIndex, AreApproachesAntiClockwise_currentNode);

                // Only the first defined position after the starting one is compared; later
                // positions are not checked. When none of the three is defined the rotation
                // passes, so a single leg counts as anticlockwise.
                if (secondLegIndex != HCM6th_NOT_DEFINED)
                {
                    if (secondLegIndex != neighborIndex)
                    {
                        return false;
                    }
                }
                else if (thirdLegIndex != HCM6th_NOT_DEFINED)
                {
                    if (thirdLegIndex != neighborIndex)
                    {
                        return false;
                    }
                }
                else if (fourthLegIndex != HCM6th_NOT_DEFINED)
                {
                    if (fourthLegIndex != neighborIndex)
                    {
                        return false;
                    }
                }

                return true;
            };

            #endregion

            #region Declaration::GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise

            GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise AreCurrentNodeApproachesCounterClockwise = null;

            // Tries starting positions 1 to 4 and stops at the first rotation that passes, so one
            // passing rotation is enough for true.
            AreCurrentNodeApproachesCounterClockwise = AreCurrentNodeApproachesCounterClockwise_currentNode =>
            {
                int runIndex;
                for (runIndex = 1; runIndex <= 4; runIndex++)
                {
                    if (AreApproachesAntiClockwise(runIndex, AreCurrentNodeApproachesCounterClockwise_currentNode))
                    {
                        return true;
                    }
                }

                return false;
            };

            #endregion
            /* */

            GetAreaType(currentNode, ref parameters);

            // The phase 2 direction is read from the local approach slot assigned to phase 2; an
            // empty slot leaves it empty.
            GetPhase2Direction(currentNode, ref parameters);

            // Only non-empty sequences are written, so entries for phases that do not exist keep
            // whatever the caller put there. Only row 1 of PhaseSequenceN is filled.
            for (currentProtectedPhaseIndex = 1;
                 currentProtectedPhaseIndex <= (int)TimePlanPhaseEnums.TP_PHASE_MAX_RANGE;
                 currentProtectedPhaseIndex++)
            {
                currentPhaseSequence = GetCurrentPhaseSequence(currentProtectedPhaseIndex, currentNode);
                if (currentPhaseSequence != string.Empty)
                {
                    parameters.PhaseSequenceN[1, currentProtectedPhaseIndex] = currentPhaseSequence;
                }
            }

            // Each local approach writes its left mode to its left phase and its through mode to
            // its through phase: approach 1 goes to phases 5 and 2, approach 3 to phases 1 and 6.
            // Both values land in PhaseLeftModeN, and empty modes leave their slots untouched.
            for (currentProtectedPhaseIndex = 1;
                 currentProtectedPhaseIndex <= 4;
                 currentProtectedPhaseIndex++)
            {
                GetCurrentMovementLeftMode(currentProtectedPhaseIndex, ref currentMovementLeftMode, ref currentMovementThruMode);

                if (currentMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentProtectedPhaseIndex)] = currentMovementLeftMode;
                }

                if (currentMovementThruMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentProtectedPhaseIndex)] = currentMovementThruMode;
                }
            }

            // All overlap flags are cleared first so that only right lane groups checked in the
            // next loop can set one; flags already in the structure do not survive.
            for (currentProtectedPhaseIndex = 1;
                 currentProtectedPhaseIndex <= (int)TimePlanPhaseEnums.TP_PHASE_MAX_RANGE;
                 currentProtectedPhaseIndex++)
            {
                parameters.PhaseProtRightN[1, currentProtectedPhaseIndex] = 0;
            }

            for (index = 1;
                 index <= 4;
                 index++)
            {
                // An empty right lane group slot for a local approach sets no flag.
                if (HCM6th_localRightLaneGroup[index] != null)
                {
                    turnType = currentNode.GetLaneGroupTurnType(HCM6th_localRightLaneGroup[index].mLaneGroupApproachId, HCM6th_localRightLaneGroup[index].mLaneGroupDirection);
                    
                    // Only the three overlap right turn types mark a phase; any other right turn
                    // type leaves the phase at 0.
                    if (turnType == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE ||
                        turnType == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE ||
                        turnType == SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                    {
                        // The orientation test runs again for each qualifying lane group, and the
                        // orientation field is only written when at least one overlap right turn
                        // exists.
                        if (AreCurrentNodeApproachesCounterClockwise(currentNode))
                        {
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 1;
                            // Worked values: local slot 1 gives (2+5)%8 = 7, slot 2 gives 9%8 = 1,
                            // slot 3 gives 3 and slot 4 gives 5.
                            currentProtectedPhaseIndex = (((int)index * 2) + 5) % 8;
                        }
                        else
                        {
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 0;
                            // Worked values: local slot 1 gives 3, slot 2 gives 5, slot 3 gives 7
                            // and slot 4 gives 9%8 = 1.
                            currentProtectedPhaseIndex = (((int)index * 2) + 1) % 8;
                        }

                        // A remainder of zero stands for phase 8, since phases are numbered from
                        // 1.
                        if (currentProtectedPhaseIndex == 0)
                        {
                            currentProtectedPhaseIndex = 8;
                        }

                        parameters.PhaseProtRightN[1, currentProtectedPhaseIndex] = 1;
                    }
                }
            }

            // Always succeeds; none of the steps above reports an error.
            return string.Empty;
        }

        /// <summary>
        /// Gets the traffic signal phase left mode parameter inputs to perform HCM 6th Edition analysis.
        /// </summary>
        /// <returns>The error message.</returns>
        public static string GetPhaseLeftModeN(ref string[,] aPhaseLeftModeN)
        {
            /* local params data */

            string currentMovementLeftMode = string.Empty;
            string currentMovementThruMode = string.Empty;

            int currentProtectedPhaseIndex;

            // Same per-approach mapping as in GetGeneralInputs, but written into the caller's
            // array; approaches with empty modes leave their slots unchanged.
            for (currentProtectedPhaseIndex = 1;
                 currentProtectedPhaseIndex <= 4;
                 currentProtectedPhaseIndex++)
            {
                GetCurrentMovementLeftMode(currentProtectedPhaseIndex, ref currentMovementLeftMode, ref currentMovementThruMode);

                if (currentMovementLeftMode.Length > 0)
                {
                    aPhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentProtectedPhaseIndex)] = currentMovementLeftMode;
                }

                if (currentMovementThruMode.Length > 0)
                {
                    aPhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentProtectedPhaseIndex)] = currentMovementThruMode;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the general input parameters, defined by the model, to perform HCM 6th Edition analysis.
        /// </summary>
        /// <param name="currentNode">The current traffic signal.</param>
        /// <param name="parameters">A structure that contains the input parameters for intersection analysis of HCM 6th Edition.</param>     
        /// <returns>The error message.</returns>
        public static string modelDoGetGeneralInputs(TSSignal currentNode, ref T_HCM6th_SIGNAL_IN parameters)
        {
            /* local params data */

            string currentMovementLeftMode = string.Empty;
            string currentMovementThruMode = string.Empty;
            string currentPhaseSequence;

            int index;

            int currentProtectedPhaseIndex;

            SIM_TurnTypeEnum turnType;

            /* */

            GetAreaType(currentNode, ref parameters);

            GetPhase2Direction(currentNode, ref parameters);

            // Same phase sequence step as GetGeneralInputs; empty sequences are not written.
            for (currentProtectedPhaseIndex = 1;
                 currentProtectedPhaseIndex <= (int)TimePlanPhaseEnums.TP_PHASE_MAX_RANGE;
                 currentProtectedPhaseIndex++)
            {
                currentPhaseSequence = GetCurrentPhaseSequence(currentProtectedPhaseIndex, currentNode);
                if (currentPhaseSequence != string.Empty)
                {
                    parameters.PhaseSequenceN[1, currentProtectedPhaseIndex] = currentPhaseSequence;
                }
            }

            for (currentProtectedPhaseIndex = 1;
                 currentProtectedPhaseIndex <= 4;
                 currentProtectedPhaseIndex++)
            {
                GetCurrentMovementLeftMode(currentProtectedPhaseIndex, ref currentMovementLeftMode, ref currentMovementThruMode);

                if (currentMovementLeftMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentProtectedPhaseIndex)] = currentMovementLeftMode;
                }

                if (currentMovementThruMode.Length > 0)
                {
                    parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentProtectedPhaseIndex)] = currentMovementThruMode;
                }
            }

            // Cleared before the loop below so that only overlap right turns found now are
            // flagged.
            for (currentProtectedPhaseIndex = 1;
                 currentProtectedPhaseIndex <= (int)TimePlanPhaseEnums.TP_PHASE_MAX_RANGE;
                 currentProtectedPhaseIndex++)
            {
                parameters.PhaseProtRightN[1, currentProtectedPhaseIndex] = 0;
            }

            for (index = 1;
                 index <= 4;
                 index++)
            {
                if (HCM6th_localRightLaneGroup[index] != null)
                {
                    turnType = currentNode.GetLaneGroupTurnType(HCM6th_localRightLaneGroup[index].mLaneGroupApproachId, HCM6th_localRightLaneGroup[index].mLaneGroupDirection);
                    
                    if (turnType == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE ||
                        turnType == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE ||
                        turnType == SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                    {
                        // Unlike GetGeneralInputs, no orientation test is made and
                        // IsIntersectionGeometryInClockwiseOrientation is not written: local slot
                        // 1 always sets phase 3, slot 2 phase 5, slot 3 phase 7 and slot 4 phase
                        // 9%8 = 1.
                        currentProtectedPhaseIndex = (((int)index * 2) + 1) % 8;
                        if (currentProtectedPhaseIndex == 0)
                        {
                            currentProtectedPhaseIndex = 8;
                        }

                        parameters.PhaseProtRightN[1, currentProtectedPhaseIndex] = 1;
                    }
                }
            }

            return string.Empty;
        }

        #endregion

        #region Private local methods

        /// <summary>
        /// Works out the left and through modes of one local approach. Both outputs are cleared
        /// first, so the caller gets empty strings whenever no mode is set.
        /// </summary>
        public static void GetCurrentMovementLeftMode(int localApproachIndex, ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            currentLeftMovementLeftMode = string.Empty;
            currentThruMovementLeftMode = string.Empty;

            // An empty local slot yields no modes at all.
            if (HCM6th_localApproaches[localApproachIndex] == null)
            {
                return;
            }

            // Three-legged nodes are handled here before the general case at the end of the
            // method.
            if (IsCurrentNodeThreeLegged())
            {
                if (HCM6th_localApproaches[GetComplementaryLocalApproachIndex(localApproachIndex)] == null)
                {
                    // With the opposite leg missing, only the through mode is set, to Split, and
                    // the left mode stays empty.
                    currentThruMovementLeftMode = "Split";
                    return;
                }
                else
                {
                    SetCurrentApproachLeftMode(localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

                    // With the opposite leg present but no left lane group on this approach, any
                    // left mode just set is dropped and only the through mode is kept.
                    if (HCM6th_localLeftLaneGroup[localApproachIndex] == null)
                    {
                        /* WARNING: This is done to clear left phase that was incorrectly filled in above */
                        currentLeftMovementLeftMode = string.Empty;
                        return;
                    }
                }
            }

            // Four-legged nodes, nodes with other leg counts and three-legged nodes with a left
            // lane group all end here.
            SetCurrentApproachLeftMode(localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
        }

        /// <summary>
        /// Identifies whether current node is three legged.
        /// </summary>
        /// <returns>
        /// true:  Is three legged.
        /// false: Is not three legged.
        /// </returns>
        public static bool IsCurrentNodeThreeLegged()
        {
            // Counts filled local slots 1 to 4; only exactly three gives true, so two or four legs
            // both give false.
            bool returnValue = false;

            int approachesCount = 0;
            int localApproachIndex;

            for (localApproachIndex = 1;
                 localApproachIndex <= 4;
                 localApproachIndex++)
            {
                if (HCM6th_localApproaches[localApproachIndex] != null)
                {
                    approachesCount++;
                }
            }

            if (approachesCount == 3)
            {
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// The argument is used as a local approach index: the result is true when the opposite
        /// local slot is empty, for example index 2 checks slot 4.
        /// </summary>
        public static bool IsCurrentApproachTerminating(int currentPhaseIndex)
        {
            /* local params data */

            bool returnValue = false;

            if (GetComplementaryLocalApproachIndex(currentPhaseIndex) == HCM6th_NOT_DEFINED)
            {
                return false;
            }

            if (HCM6th_localApproaches[GetComplementaryLocalApproachIndex(currentPhaseIndex)] == null)
            {
                returnValue = true;
            }

            return returnValue;
        }

        private static void GetAreaType(TSSignal currentNode, ref T_HCM6th_SIGNAL_IN parameters)
        {
            // The area type is one of two strings, chosen only by the node's CBD flag.
            if (currentNode.bCBD)
            {
                parameters.AreaType = "CBD";
            }
            else
            {
                parameters.AreaType = "Other";
            }
        }

        private static void GetPhase2Direction(TSSignal currentNode, ref T_HCM6th_SIGNAL_IN parameters)
        {
            // Reads the local slot assigned to phase 2 and turns its approach id into a direction
            // string. An empty slot, or an id not in the list below, leaves Phase2Direction empty.
            TCApproach currentApproach = HCM6th_localApproaches[HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];

            parameters.Phase2Direction = string.Empty;

            if (currentApproach != null)
            {
                if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_NE_ID)
                {
                    parameters.Phase2Direction = "NE";
                }
                else if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_N_ID)
                {
                    parameters.Phase2Direction = "NB";
                }
                else if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_NW_ID)
                {
                    parameters.Phase2Direction = "NW";
                }
                else if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_E_ID)
                {
                    parameters.Phase2Direction = "EB";
                }
                else if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_W_ID)
                {
                    parameters.Phase2Direction = "WB";
                }
                else if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_SE_ID)
                {
                    parameters.Phase2Direction = "SE";
                }
                else if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_S_ID)
                {
                    parameters.Phase2Direction = "SB";
                }
                else if (currentApproach.mApproachId == (int)GrapHelpUnit.ApproachEnums.APPROACH_SW_ID)
                {
                    parameters.Phase2Direction = "SW";
                }
            }
        }

        /// <summary>
        /// Phases 2, 4, 6 and 8 always get "--". Other phases take Lead or Lag from the time plan's
        /// position for that phase, and any other position gives an empty string.
        /// </summary>
        private static string GetPhaseSequence(int currentPhaseIndex, TCTimePlan currentTimePlan)
        {
            string phaseSequence = string.Empty;

            if (currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_2_ID ||
                currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_4_ID ||
                currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_6_ID ||
                currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_8_ID)
            {
                phaseSequence = "--";
            }
            else
            {
                if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == (int)TimePlanPosnEnums.TP_POSN_LEAD_ID)
                {
                    phaseSequence = "Lead";
                }
                else if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == (int)TimePlanPosnEnums.TP_POSN_LAG_ID)
                {
                    phaseSequence = "Lag";
                }
                else
                {
                    phaseSequence = string.Empty;
                }
            }

            return phaseSequence;
        }

        /// <summary>
        /// Returns the sequence text for one phase, or an empty string when the phase does not
        /// exist, the node has no time plan, or the approach slot tied to the phase is empty.
        /// </summary>
        private static string GetCurrentPhaseSequence(int currentPhaseIndex, TSSignal currentNode)
        {
            string returnedPhaseSequence = string.Empty;

            TCTimePlan currentTimePlan;

            if (!DoesCurrentPhaseExist(currentPhaseIndex, currentNode))
            {
                return returnedPhaseSequence;
            }

            // Any even phase that exists gets "--" without looking at the time plan or approaches.
            if (currentPhaseIndex % 2 == 0)
            {
                returnedPhaseSequence = "--";
                return returnedPhaseSequence;
            }

            currentTimePlan = currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                return returnedPhaseSequence;
            }

            // Phases are paired with an approach slot: 2 and 5 with the phase 2 slot, 4 and 7 with
            // the phase 4 slot, 6 and 1 with the phase 6 slot, 8 and 3 with the phase 8 slot,
            // matching GetCurrentLeftPhaseIndex and GetCurrentThruPhaseIndex. Odd phases above 8
            // match no pair and return an empty string.
            if (currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_2_ID ||
                currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_5_ID)
            {
                if (HCM6th_localApproaches[HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    returnedPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_4_ID ||
                     currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_7_ID)
            {
                if (HCM6th_localApproaches[HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    returnedPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_6_ID ||
                     currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_1_ID)
            {
                if (HCM6th_localApproaches[HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    returnedPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_8_ID ||
                     currentPhaseIndex == (int)TimePlanPhaseEnums.TP_PHASE_3_ID)
            {
                if (HCM6th_localApproaches[HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    returnedPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }

            return returnedPhaseSequence;
        }

        /// <summary>
        /// Decides the modes from three phase indices given by AssignPhases, where 0 means no such
        /// phase. When no branch matches, for example a left phase with equal non-zero through
        /// phases, the outputs keep the values they came in with.
        /// </summary>
        private static void SetCurrentApproachLeftMode(int localApproachIndex, ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            int currentLeftPhaseIndex = 0;
            int currentThruProtectedPhaseIndex = 0;
            int currentThruPermittedPhaseIndex = 0;

            AssignPhases(ref currentLeftPhaseIndex, ref currentThruProtectedPhaseIndex, ref currentThruPermittedPhaseIndex, localApproachIndex);

            // No left phase and no protected through phase but a permitted one: only the through
            // mode is set, to Perm.
            if (currentLeftPhaseIndex == 0 &&
                currentThruProtectedPhaseIndex == 0 &&
                currentThruPermittedPhaseIndex != 0)
            {
                currentThruMovementLeftMode = "Perm.";
                return;
            }
            else if (currentThruProtectedPhaseIndex == currentThruPermittedPhaseIndex &&
                     currentLeftPhaseIndex == 0 &&
                     currentThruProtectedPhaseIndex != 0 &&
                     currentThruPermittedPhaseIndex != 0)
            {
                // No left phase and the same non-zero phase serves as protected and permitted
                // through: the through mode is Split.
                currentThruMovementLeftMode = "Split";
                return;
            }
            else if (currentThruProtectedPhaseIndex == 0 &&
                     currentLeftPhaseIndex == currentThruPermittedPhaseIndex)
            {
                // No protected through phase and the left phase equals the permitted one; this
                // also covers all three being 0. The result is Split when the opposite approach is
                // split, otherwise Perm. with the left mode cleared.
                if (IsComplimentaryApproachSplit(localApproachIndex))
                {
                    currentThruMovementLeftMode = "Split";
                    return;
                }

                currentLeftMovementLeftMode = string.Empty;
                currentThruMovementLeftMode = "Perm.";
                return;
            }
            else if (currentLeftPhaseIndex == 0 &&
                     currentThruProtectedPhaseIndex != currentThruPermittedPhaseIndex)
            {
                // No left phase and different protected and permitted through phases: the left
                // mode is Prot. and the through mode is "--".
                currentLeftMovementLeftMode = "Prot.";
                currentThruMovementLeftMode = "--";
                return;
            }
            else if (currentLeftPhaseIndex != 0 &&
                     currentThruProtectedPhaseIndex != currentThruPermittedPhaseIndex)
            {
                // A left phase and different protected and permitted through phases: the left mode
                // is Pr/Pm and the through mode is "--".
                currentLeftMovementLeftMode = "Pr/Pm";
                currentThruMovementLeftMode = "--";
                return;
            }
        }

        /// <summary>
        /// A phase exists when its index is in 1 to 32, the node and its time plan are present, and
        /// the plan holds an entry for that index; any failed check gives false.
        /// </summary>
        private static bool DoesCurrentPhaseExist(int currentPhaseIndex, TSSignal currentNode)
        {
            bool currentPhaseExists = false;

            TCTimePlan currentTimePlan;

            if (currentPhaseIndex < 1 ||
                currentPhaseIndex > 32)
            {
                return currentPhaseExists;
            }

            if (currentNode == null)
            {
                return currentPhaseExists;
            }

            currentTimePlan = currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                return currentPhaseExists;
            }

            if (currentTimePlan.timePlanScenario.mTimePlanPhases[currentPhaseIndex] != null)
            {
                currentPhaseExists = true;
            }

            return currentPhaseExists;
        }

        /// <summary>
        /// Gets current phase index for the parameter <c>PhaseLeftModeN</c>. 
        /// </summary>
        /// <param name="currentApproachIndex">The current approach index.</param>
        /// <returns>The current phase index.</returns>
        /// <remarks>
        /// This is a WORKAROUND. WARNING: This is a hardcoded value!
        /// </remarks>
        private static int GetCurrentLeftPhaseIndex(int currentApproachIndex)
        {
            // Local approach 1 maps to phase 5, 2 to 7, 3 to 1 and 4 to 3. Any other index gives
            // 0, which callers then use directly as a column of PhaseLeftModeN.
            int returnPhase;

            if (currentApproachIndex == 1)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_5_ID;
            }
            else if (currentApproachIndex == 2)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_7_ID;
            }
            else if (currentApproachIndex == 3)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_1_ID;
            }
            else if (currentApproachIndex == 4)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_3_ID;
            }
            else
            {
                returnPhase = 0;
            }

            return returnPhase;
        }

        /// <summary>
        /// Gets current phase index for the parameter <c>PhaseLeftModeN</c>. 
        /// </summary>
        /// <param name="currentApproachIndex">The current approach index.</param>
        /// <returns>The current phase index.</returns>
        /// <remarks>
        /// This is a WORKAROUND. WARNING: This is a hardcoded value!
        /// </remarks>
        private static int GetCurrentThruPhaseIndex(int currentApproachIndex)
        {
            // Local approach 1 maps to phase 2, 2 to 4, 3 to 6 and 4 to 8. Any other index gives
            // 0.
            int returnPhase;

            if (currentApproachIndex == 1)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_2_ID;
            }
            else if (currentApproachIndex == 2)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_4_ID;
            }
            else if (currentApproachIndex == 3)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_6_ID;
            }
            else if (currentApproachIndex == 4)
            {
                returnPhase = (int)TimePlanPhaseEnums.TP_PHASE_8_ID;
            }
            else
            {
                returnPhase = 0;
            }

            return returnPhase;
        }

        /// <summary>
        /// Gets the complementary approach of a specific approach identified by the parameter <c>currentPhaseIndex</c>.
        /// </summary>
        /// <param name="currentPhaseIndex">The current phase index.</param>
        /// <returns>The complementary approach index.</returns>
        private static int GetComplementaryLocalApproachIndex(int currentPhaseIndex)
        {
            // Returns the opposite local slot: 1 gives 3, 3 gives 1, 2 gives 4%4 = 0, which
            // becomes 4, and 4 gives 2.
            int complementaryPhaseIndex = (currentPhaseIndex + 2) % 4;

            if (complementaryPhaseIndex == 0)
            {
                complementaryPhaseIndex = 4;
            }

            return complementaryPhaseIndex;
        }

        /// <summary>
        /// Determines whether the complementary approach is split phasing.
        /// </summary>
        /// <param name="currentApproachIndex">The current approach.</param>
        /// <returns>
        /// true:  Is split.
        /// false: Is not split.
        /// </returns>
        private static bool IsComplimentaryApproachSplit(int currentApproachIndex)
        {
            /* local params data */

            bool returnValue = false;

            // The opposite approach counts as split when its protected and permitted through
            // phases are equal and it has no left phase. Unlike the Split branch in
            // SetCurrentApproachLeftMode, both through phases may be 0 here.
            int complementaryApproachIndex = GetComplementaryLocalApproachIndex(currentApproachIndex);
            int complementaryLeftPhaseIndex = 0;
            int complementaryThruProtectedPhaseIndex = 0;
            int complementaryThruPermittedPhaseIndex = 0;

            if (complementaryApproachIndex == 0)
            {
                return false;
            }

            AssignPhases(ref complementaryLeftPhaseIndex, ref complementaryThruProtectedPhaseIndex, ref complementaryThruPermittedPhaseIndex, complementaryApproachIndex);

            if (complementaryThruProtectedPhaseIndex == complementaryThruPermittedPhaseIndex &&
                complementaryLeftPhaseIndex == 0)
            {
                returnValue = true;
            }

            return returnValue;
        }

        #endregion

        #region Nested method delegates

        /// <summary>
        /// Signatures for the local lambdas in GetGeneralInputs; each lambda is assigned once to a
        /// variable of one of these types and called through it.
        /// </summary>
        private delegate bool GetGeneralInputs_AreApproachesAntiClockwise(int runIndex, TSSignal AreApproachesAntiClockwise_currentNode);

        private delegate bool GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise(TSSignal AreCurrentNodeApproachesCounterClockwise_currentNode);

        private delegate bool GetGeneralInputs_DoGetParseData_AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach);

        private delegate int GetGeneralInputs_GetAntiClockWiseNeighbor(int currentApproachIndex, TSSignal GetAntiClockWiseNeighbor_currentNode);

        private delegate int GetGeneralInputs_GetApproachIndex(int localIndex, TSSignal GetApproachIndex_currentNode);

        private delegate int GetGeneralInputs_GetNumberOfLanesOnCurrentApproach(TCApproach currentApproach);

        private delegate int GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex(int currentApproachIndex);

        #endregion
    }
}
