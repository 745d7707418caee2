/*
 * Fills the general signal inputs of the HCM input structure: area type, phase 2 direction,
 * per-phase lead or lag sequence, per-approach left-turn mode and right-turn overlap flags.
 * GetGeneralInputs runs these steps in order and writes text as sbyte characters at offsets 100
 * apart per phase. All steps except area type read the shared static tables in
 * HCM2010SignalSupportUnit, so those tables must already hold the current node's data. Local
 * approaches are numbered 1 to 4, and approaches two apart count as opposite:
 * GetComplementaryLocalApproachIndex maps 1 to 3 and 2 to 4.
 */
using HCM2010;
using GrapHelpUnit;
using SynNodeSUnit;
using System;
using System.Linq;
using SynchroStudio.Models.V12.Core;
using HCM2010SignalSupport;
using HCM2010SignalSupport_NodeCompliance;
using HCM2010SignalSupport_ParseData;

namespace HCM2010SignalSupport_ReadGeneralInputs
{
    public class SignalHCM2010SupportGeneralInputs
    {
        public SignalHCM2010SupportGeneralInputs()
        {

        }

        public static string GetGeneralInputs(SynNodeSUnit.TSSignal currentNode, ref T_HCM_SIGNAL_IN parameters)
        {
            //Area Type
            //Phase 2 Direction
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;
            string currentPhaseSequence = string.Empty;

            SIM_TurnTypeEnum currentTurnType = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
            int s = 0;

            GetAreaType(currentNode, ref parameters);
            GetPhase2Direction(currentNode, ref parameters);

            // Phase k's sequence text starts at 900 + k * 100, so phase 1 starts at 1000 and phase
            // 8 at 1700. An empty result copies nothing and leaves that slot as it was.
            for (int k = 1; k <= 8; ++k)
            {
                currentPhaseSequence = GetCurrentPhaseSequence(k, currentNode);
                if (currentPhaseSequence != string.Empty)
                    Array.Copy(currentPhaseSequence.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.PhaseSequenceN, 900 + (k * 100), currentPhaseSequence.Length);
            }

            for (int p = 1; p <= 4; ++p)
            {
                // The call resets both mode strings on every pass, so no value carries over from
                // the previous approach. The left mode goes to the slot of the approach's left
                // phase and the through mode to its through phase, each at 900 + phase index *
                // 100.
                GetCurrentMovementLeftMode(p, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

                if (currentLeftMovementLeftMode.Length > 0)
                    Array.Copy(currentLeftMovementLeftMode.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.PhaseLeftModeN, 900 + (GetCurrentLeftPhaseIndex(p) * 100), currentLeftMovementLeftMode.Length);
                if (currentThruMovementLeftMode.Length > 0)
                    Array.Copy(currentThruMovementLeftMode.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.PhaseLeftModeN, 900 + (GetCurrentThruPhaseIndex(p) * 100), currentThruMovementLeftMode.Length);
            }

            // Overlap flags for phases 1 to 8 (elements 10 to 17) are cleared before the scan, so
            // only phases found in this call end up set.
            for (int j = 1; j <= 8; ++j)
                parameters.PhaseProtRightN[9 + j] = 0;

            for (int f = 1; f <= 4; ++f)
            {
                if (HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[f] != null)
                {
                    currentTurnType = currentNode.GetLaneGroupTurnType(HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[f].mLaneGroupApproachId, HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[f].mLaneGroupDirection);
                    if (currentTurnType == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE || currentTurnType == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE || currentTurnType == SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                    {
                        // With AreCurrentNodeApproachesCounterClockwise true, s = (2f + 5) % 8
                        // gives 7, 1, 3, 5 for f = 1 to 4, and the orientation field is set to 1.
                        // Otherwise s = (2f + 1) % 8 gives 3, 5, 7, 1, and the field is set to 0.
                        // Element 9 + s is flagged. The orientation field is written only when an
                        // overlap right turn is found, and the last such approach decides it.
                        if (SignalHCM2010SupportNodeCompliance.AreCurrentNodeApproachesCounterClockwise(currentNode))
                        {
                            s = (f * 2 + 5) % 8;
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 1;
                        }
                        else
                        {
                            s = (f * 2 + 1) % 8;
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 0;
                        }
                        if (s == 0)
                            s = 8;
                        parameters.PhaseProtRightN[9 + s] = 1;

                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// At a node with any leg count other than three, only the final call runs. At a three-leg
        /// node, an approach with no opposite approach gets through mode "Split" and no left mode.
        /// Otherwise the modes are set, and the left mode is cleared before returning when there is
        /// no left lane group. When there is a left lane group, execution falls through and the
        /// final call sets the modes again.
        /// </summary>
        public static void GetCurrentMovementLeftMode(int localApproachIndex, ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            currentLeftMovementLeftMode = string.Empty;
            currentThruMovementLeftMode = string.Empty;

            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[localApproachIndex] == null)
                return;

            if (IsCurrentNodeThreeLegged())
            {
                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[GetComplementaryLocalApproachIndex(localApproachIndex)] == null)
                {
                    currentThruMovementLeftMode = "Split";
                    return;
                }
                else
                {
                    SetCurrentApproachLeftMode(localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
                    if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[localApproachIndex] == null)
                    {
                        currentLeftMovementLeftMode = string.Empty;
                        return;
                    }
                }
            }
            SetCurrentApproachLeftMode(localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

        }

        /// <summary>
        /// True only when exactly three of local approaches 1 to 4 are present.
        /// </summary>
        public static bool IsCurrentNodeThreeLegged()
        {
            bool retVal = false;
            int approachCount = 0;

            for (int j = 1; j <= 4; ++j)
                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[j] != null)
                    ++approachCount;
            if (approachCount == 3)
                retVal = true;
            return retVal;
        }

        /// <summary>
        /// True when the approach opposite the given index is absent.
        /// </summary>
        public static bool IsCurrentApproachTerminating(int currentPhaseIndex)
        {
            bool retVal = false;
            if (GetComplementaryLocalApproachIndex(currentPhaseIndex) == HCM2010SignalSupportUnit.NOT_DEFINED)
                return false;

            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[GetComplementaryLocalApproachIndex(currentPhaseIndex)] == null)
                retVal = true;
            return retVal;
        }

        /// <summary>
        /// Writes "CBD" (3 characters) or "Other" (5 characters) starting at element 100 of
        /// AreaType, with no terminator added.
        /// </summary>
        private static void GetAreaType(SynNodeSUnit.TSSignal currentNode, ref T_HCM_SIGNAL_IN parameters)
        {
            if (currentNode.bCBD)
                Array.Copy("CBD".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.AreaType, 100, 3);
            else
                Array.Copy("Other".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.AreaType, 100, 5);
        }

        private static void GetPhase2Direction(SynNodeSUnit.TSSignal currentNode, ref T_HCM_SIGNAL_IN parameters)
        {
            SynchroStudio.Models.V12.Core.TCApproach currentApproach = HCM2010SignalSupportUnit.HCM2010_localApproaches[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];

            // The 100 elements from offset 100 are zeroed first. A missing approach, or an ID with
            // no code below, therefore leaves the field empty instead of keeping what was there.
            Array.Copy(new sbyte[100], 0, parameters.Phase2Direction, 100, 100); 

            if (currentApproach != null)
            {
                // Each approach ID maps to a two-letter direction code. ID 5 and any ID outside 1
                // to 9 write nothing.
                if (currentApproach.mApproachId == 1)
                    Array.Copy("NE".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2); 
                else if (currentApproach.mApproachId == 2)
                    Array.Copy("NB".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2); 
                else if (currentApproach.mApproachId == 3)
                    Array.Copy("NW".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2); 
                else if (currentApproach.mApproachId == 4)
                    Array.Copy("EB".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2);
                else if (currentApproach.mApproachId == 6)
                    Array.Copy("WB".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2);
                else if (currentApproach.mApproachId == 7)
                    Array.Copy("SE".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2);
                else if (currentApproach.mApproachId == 8)
                    Array.Copy("SB".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2);
                else if (currentApproach.mApproachId == 9)
                    Array.Copy("SW".ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, 2);
            }
        }

        /// <summary>
        /// Even phases always get "--". For odd phases, mTimePlanPhasePosn 1 gives "Lead", 2 gives
        /// "Lag", and any other value gives an empty string.
        /// </summary>
        private static string GetPhaseSequence(int currentPhaseIndex, SynchroStudio.Models.V12.Core.TCTimePlan currentTimePlan)
        {
            string currentPhaseSequence = string.Empty;

            switch (currentPhaseIndex)
            {
                case 2:
                case 4:
                case 6:
                case 8:
                    currentPhaseSequence = "--";
                    break;
                default:
                    if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 1)
                        currentPhaseSequence = "Lead";
                    else if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 2)
                        currentPhaseSequence = "Lag";
                    else
                        currentPhaseSequence = string.Empty;
                    break;
            }

            return currentPhaseSequence;
        }

        /// <summary>
        /// Returns empty when the phase is absent from the time plan, and "--" for even phases.
        /// Otherwise a lead or lag text is produced only when the approach tied to the phase's pair
        /// is present; a phase matching no pair stays empty.
        /// </summary>
        private static string GetCurrentPhaseSequence(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            string currentPhaseSequence = string.Empty;

            if (!DoesCurrentPhaseExist(currentPhaseIndex, currentNode))
                return currentPhaseSequence;

            if (currentPhaseIndex % 2 == 0)
            {
                currentPhaseSequence = "--";
                return currentPhaseSequence;
            }

            SynchroStudio.Models.V12.Core.TCTimePlan currentTimePlan = currentNode.GetTimePlan();
            if (currentTimePlan == null)
                return currentPhaseSequence;
            else if (currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_2 || currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_5)
            {
                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
            }
            else if (currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_4 || currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_7)
            {
                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
            }
            else if (currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_6 || currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_1)
            {
                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
            }
            else if (currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_8 || currentPhaseIndex == HCM2010SignalSupportUnit.INDEX_OF_PHASE_3)
            {
                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    currentPhaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
            }

            return currentPhaseSequence;
        }

        /// <summary>
        /// Tests AssignPhases' protected, permitted and through phases in order. No protected or
        /// permitted phase but a through phase gives through "Perm.". Permitted equal to a nonzero
        /// through with no protected gives "Split". No permitted and protected equal to through
        /// gives "Split" if the opposite approach is split, else through "Perm." with no left mode.
        /// No protected and permitted unlike through gives "Prot." and "--". A protected phase with
        /// permitted unlike through gives "Pr/Pm" and "--". Other combinations, such as prot 2,
        /// perm 6, thru 6, leave both strings unchanged.
        /// </summary>
        private static void SetCurrentApproachLeftMode(int localApproachIndex, ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            int protPhaseIndex = 0, permPhaseIndex = 0, thruPhaseIndex = 0;

            SignalHCM2010SupportParseData.AssignPhases(ref protPhaseIndex, ref permPhaseIndex, ref thruPhaseIndex, localApproachIndex);

            if (protPhaseIndex == 0 && permPhaseIndex == 0 && thruPhaseIndex != 0)
                currentThruMovementLeftMode = "Perm.";
            else if (permPhaseIndex == thruPhaseIndex && protPhaseIndex == 0 && permPhaseIndex != 0 && thruPhaseIndex != 0)
                currentThruMovementLeftMode = "Split";
            else if (permPhaseIndex == 0 && protPhaseIndex == thruPhaseIndex)
            {
                if (IsComplimentaryApproachSplit(localApproachIndex))
                    currentThruMovementLeftMode = "Split";
                else
                {
                    currentLeftMovementLeftMode = string.Empty;
                    currentThruMovementLeftMode = "Perm.";
                }
            }
            else if (protPhaseIndex == 0 && permPhaseIndex != thruPhaseIndex)
            {
                currentLeftMovementLeftMode = "Prot.";
                currentThruMovementLeftMode = "--";
            }
            else if (protPhaseIndex != 0 && permPhaseIndex != thruPhaseIndex)
            {
                currentLeftMovementLeftMode = "Pr/Pm";
                currentThruMovementLeftMode = "--";
            }
        }

        /// <summary>
        /// The phase index must be 1 to 32 and the node must have a time plan; the phase exists
        /// when its mTimePlanPhases entry is non-null.
        /// </summary>
        private static bool DoesCurrentPhaseExist(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            bool retVal = false;
            if (currentPhaseIndex < 1 || currentPhaseIndex > 32)
                return retVal;

            if (currentNode == null)
                return retVal;
            SynchroStudio.Models.V12.Core.TCTimePlan currentTimePlan = currentNode.GetTimePlan();
            if (currentTimePlan == null)
                return retVal;

            if (currentTimePlan.timePlanScenario.mTimePlanPhases[currentPhaseIndex] != null)
                retVal = true;
            return retVal;
        }

        /// <summary>
        /// Maps local approaches 1 to 4 to INDEX_OF_PHASE_5, _7, _1 and _3. Any other index yields
        /// 0, which the caller turns into offset 900.
        /// </summary>
        private static int GetCurrentLeftPhaseIndex(int currentApproachIndex)
        {
            int processedIndex;
            if (currentApproachIndex == 1)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_5;
            else if (currentApproachIndex == 2)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_7;
            else if (currentApproachIndex == 3)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_1;
            else if (currentApproachIndex == 4)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_3;
            else
                processedIndex = 0;
            return processedIndex;
        }

        /// <summary>
        /// Maps approaches 1 to 4 to INDEX_OF_PHASE_2, _4, _6 and _8; other indices yield 0.
        /// </summary>
        private static int GetCurrentThruPhaseIndex(int currentApproachIndex)
        {
            int processedIndex;
            if (currentApproachIndex == 1)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_2;
            else if (currentApproachIndex == 2)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_4;
            else if (currentApproachIndex == 3)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_6;
            else if (currentApproachIndex == 4)
                processedIndex = HCM2010SignalSupportUnit.INDEX_OF_PHASE_8;
            else
                processedIndex = 0;
            return processedIndex;
        }

        /// <summary>
        /// (index + 2) % 4, with 0 read as 4, pairs opposite approaches: 1 gives 3, 2 gives 4, 3
        /// gives 1 and 4 gives 2.
        /// </summary>
        private static int GetComplementaryLocalApproachIndex(int currentPhaseIndex)
        {
            int complementaryIndex = (currentPhaseIndex + 2) % 4;
            if (complementaryIndex == 0)
                complementaryIndex = 4;
            return complementaryIndex;
        }

        /// <summary>
        /// The opposite approach counts as split when its permitted phase equals its through phase
        /// and it has no protected phase. This is like the split case in SetCurrentApproachLeftMode
        /// but does not require nonzero phases, so all three being 0 also counts.
        /// </summary>
        private static bool IsComplimentaryApproachSplit(int currentApproachIndex)
        {
            bool retVal = false;
            int complementaryApproachIndex = GetComplementaryLocalApproachIndex(currentApproachIndex);
            int protPhaseIndex = 0, permPhaseIndex = 0, thruPhaseIndex = 0;
            if (complementaryApproachIndex == 0)
                return false;

            SignalHCM2010SupportParseData.AssignPhases(ref protPhaseIndex, ref permPhaseIndex, ref thruPhaseIndex, complementaryApproachIndex);

            if (permPhaseIndex == thruPhaseIndex && protPhaseIndex == 0)
                retVal = true;

            return retVal;
        }
    }
}
