/*
 * Fills the general-input part of an HCM2010_SIGNAL_IN record for one signalized node by copying
 * short ASCII labels and integer flags into fixed slots of its arrays. GetGeneralInputs is the
 * entry point: it writes the area type and the phase-2 direction, then a Lead/Lag/-- label per
 * phase, a left-turn mode per approach, and protected-right overlap flags, in that order. The
 * helpers read the node's time plan and the 1-to-4 local approach and lane-group tables in
 * nodeData. Per-phase labels start at offset 900 + phase × 100, so phase 1 writes from 1000 and
 * phase 8 from 1700.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using System;
using System.Linq;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// Stateless holder of static helpers; every result goes either into the ref parameters record
    /// or into ref strings supplied by the caller.
    /// </summary>
    public class HCM2010_SignalSupportGeneralInputs
    {
        /// <summary>
        /// Always returns string.Empty; the real output is what it writes into parameters, which is
        /// passed by ref so the struct changes reach the caller.
        /// </summary>
        public static string GetGeneralInputs(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            //Static Information Start
            GetAreaType(currentNode, ref parameters);          //Provide Area type information
            // Phase-2 direction comes from whichever approach sits in the phase-2 slot of
            // nodeData, not from the phase numbering of the time plan.
            GetPhase2Direction(nodeData, currentNode, ref parameters);      //Provide direction of phase 2

            //Static Information End 


            //InputInformation
            string currentPhaseSequence = string.Empty;
            // These two ref outputs are reset inside GetCurrentMovementLeftMode on every approach,
            // so nothing carries over from one approach to the next.
            string currentLeftMovementLeftMode = string.Empty;
            string currentThruMovementLeftMode = string.Empty;
            SIM_TurnTypeEnum rightLaneGroupTurnType = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
            // Holds a Synchro thru phase number from 1 to 8 once an overlapping right turn is
            // found.
            int RightOverlapPhaseIndex = 0;


            //General Input Start

            //Get Phase Sequence - Each phase may have a "Lead", "Lag" or "--"
            for (int currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
            {
                // Empty when the phase is missing from the time plan, when there is no time plan,
                // or when the approach tied to an odd phase is absent; those phases are skipped
                // and their slot keeps its earlier contents.
                currentPhaseSequence = GetCurrentPhaseSequence(nodeData, currentPhaseIndex, currentNode);
                if (currentPhaseSequence != string.Empty)
                {
                    // Each char is cast to sbyte and only the label's characters are copied; no
                    // terminating zero is written after them.
                    Array.Copy(currentPhaseSequence.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.PhaseSequenceN, 900 + currentPhaseIndex * 100, currentPhaseSequence.Length);
                }
            }

            //Get Left Mode - Each phase may have one of "Prot.", "Perm.", "Pr/Pm", or "Split"
            for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
            {
                // Approach n gets its left label at left phase 5, 7, 1 or 3 and its thru label at
                // phase 2n, as mapped by GetCurrentLeftPhaseIndex and GetCurrentThruPhaseIndex.
                GetCurrentMovementLeftMode(nodeData, currentApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
                if (currentLeftMovementLeftMode.Length > 0)
                {
                    // For approach 1 the left phase is 5, so "Prot." starts at index 900 + 500 =
                    // 1400 of PhaseLeftModeN.
                    Array.Copy(currentLeftMovementLeftMode.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.PhaseLeftModeN, 900 + GetCurrentLeftPhaseIndex(currentApproachIndex) * 100, currentLeftMovementLeftMode.Length);
                }
                if (currentThruMovementLeftMode.Length > 0)
                {
                    // For approach 1 the thru phase is 2, so its label starts at index 1100.
                    Array.Copy(currentThruMovementLeftMode.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.PhaseLeftModeN, 900 + GetCurrentThruPhaseIndex(currentApproachIndex) * 100, currentThruMovementLeftMode.Length);
                }
            }

            //Get Type of Overlap for Right Turn Phases
            //NB - A synchro thru phase turns into an HCM right turn phase only under certain circumstances so first set all under consideration to None
            for (int currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
            {
                // Phase slots 10 to 17 are zeroed first because the loop below only ever writes 1;
                // without this, flags already present would survive.
                parameters.PhaseProtRightN[9 + currentPhaseIndex] = 0;
            }

            //Find Right Turns With Overlapping Phases
            for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
            {
                // Only approaches that have a right-turn lane group can produce an overlap flag.
                if (nodeData.HCM2010_localRightLaneGroup[currentApproachIndex] != null)
                {
                    // The turn type is looked up by the lane group's own approach id and direction
                    // rather than by the local index.
                    rightLaneGroupTurnType = currentNode.GetLaneGroupTurnType(nodeData.HCM2010_localRightLaneGroup[currentApproachIndex].mLaneGroupApproachId, nodeData.HCM2010_localRightLaneGroup[currentApproachIndex].mLaneGroupDirection);
                    // Only the three right-turn overlap types count; any other turn type leaves
                    // the slot at 0.
                    if (rightLaneGroupTurnType == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE || rightLaneGroupTurnType == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE || rightLaneGroupTurnType == SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                    {
                        // The orientation flag is set to 1 when the approaches are found
                        // counter-clockwise and to 0 otherwise; it is written only when an
                        // overlapping right turn exists.
                        if (HCM2010_SignalSupportNodeCompliance.AreCurrentNodeApproachesCounterClockwise(nodeData, currentNode))
                        {
                            //Thru Phase Index in Synchro Coordinates
                            RightOverlapPhaseIndex = (currentApproachIndex * 2 + 5) % 8;
                            // Counter-clockwise case: approaches 1 to 4 map to (2n + 5) mod 8,
                            // giving phases 7, 1, 3 and 5.
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 1;
                        }
                        else
                        {
                            //Thru Phase Index in Synchro Coordinates
                            RightOverlapPhaseIndex = (currentApproachIndex * 2 + 1) % 8;
                            // Other case: approaches 1 to 4 map to (2n + 1) mod 8, giving phases
                            // 3, 5, 7 and 1.
                            parameters.IsIntersectionGeometryInClockwiseOrientation = 0;
                        }

                        // A remainder of 0 stands for phase 8, keeping the result in the 1 to 8
                        // range used for the slot index.
                        if ((RightOverlapPhaseIndex) == 0)
                            RightOverlapPhaseIndex = 8;

                        // Same 9 + phase layout as the clearing loop, so approach 1
                        // counter-clockwise sets slot 16.
                        parameters.PhaseProtRightN[9 + RightOverlapPhaseIndex] = 1;
                    }
                }
            }
            //General Input End

            return string.Empty;
        }

        /// <summary>
        /// Produces the left-turn label and the thru label for one local approach; either may stay
        /// empty, meaning nothing is written for that phase.
        /// </summary>
        public static void GetCurrentMovementLeftMode(
            HCM2010_SignalNodeData nodeData,
            int localApproachIndex,
            ref string currentLeftMovementLeftMode,
            ref string currentThruMovementLeftMode)
        {
            // Both outputs are cleared up front because SetCurrentApproachLeftMode only assigns in
            // some branches and would otherwise leave caller values in place.
            currentLeftMovementLeftMode = string.Empty;
            currentThruMovementLeftMode = string.Empty;
            // A missing approach yields two empty labels.
            if (nodeData.HCM2010_localApproaches[localApproachIndex] == null) return;
            // Three-legged nodes get extra handling for the approach facing the missing leg and
            // for approaches without a left lane group.
            if (IsCurrentNodeThreeLegged(nodeData))
            {
                // The approach opposite the missing leg is forced to "Split" on its thru phase,
                // with no left label.
                if (nodeData.HCM2010_localApproaches[GetComplementaryLocalApproachIndex(localApproachIndex)] == null)
                {
                    currentThruMovementLeftMode = "Split";
                    return;
                }
                // Computes the modes so the left label can then be discarded when there is no left
                // lane group.
                SetCurrentApproachLeftMode(nodeData, localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
                // With a left lane group present, control falls through and the modes are computed
                // again below with the same inputs.
                if (nodeData.HCM2010_localLeftLaneGroup[localApproachIndex] == null)
                {
                    currentLeftMovementLeftMode = string.Empty;
                    return;
                }
            }
            // Four-legged nodes, and three-legged approaches that have a left lane group, end
            // here.
            SetCurrentApproachLeftMode(nodeData, localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
        }

        /// <summary>
        /// True only when exactly three of the four local approach slots are filled; two or four
        /// legs give false.
        /// </summary>
        public static bool IsCurrentNodeThreeLegged(HCM2010_SignalNodeData nodeData)
        {
            bool isCurrentNodeThreeLegged = false; int numLegs = 0;
            for (int i = 1; i <= 4; i++)
            {
                if (nodeData.HCM2010_localApproaches[i] != null)
                {
                    numLegs += 1;
                }
            }
            if (numLegs == 3)
            {
                isCurrentNodeThreeLegged = true;
            }
            return isCurrentNodeThreeLegged;
        }

        /// <summary>
        /// The index is passed through GetComplementaryLocalApproachIndex, so the result is true
        /// when the opposite approach slot is empty.
        /// </summary>
        public static bool IsCurrentApproachTerminating(HCM2010_SignalNodeData nodeData, int currentPhaseIndex)
        {
            bool isCurrentApproachTerminating = false;
            if (GetComplementaryLocalApproachIndex(currentPhaseIndex) == HCM_CommonConstantsBase.HCM_NOT_DEFINED) return false;
            if (nodeData.HCM2010_localApproaches[GetComplementaryLocalApproachIndex(currentPhaseIndex)] == null)
            {
                isCurrentApproachTerminating = true;
            }
            return isCurrentApproachTerminating;
        }

        //This function extracts the area type information from current node        
        private static void GetAreaType(TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            // The two branches differ only in the label copied; both write from index 100 of
            // AreaType.
            if(currentNode.bCBD)    //bCBD is true if the area type is central Business District (CBD)
            {
                string areaType = "CBD";    //NB not "Area type: CBD"
                Array.Copy(areaType.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.AreaType, 100, areaType.Length);
            }
            else
            {                
                string areaType = "Other";    //NB not "Area type: Other"
                Array.Copy(areaType.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.AreaType, 100, areaType.Length);
            }
        }

        //This function extracts the 2nd phase directional information from current node
        private static void GetPhase2Direction(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            // A null entry leaves Phase2Direction as the zeros written just below.
            TCApproach tcApproachWithPhase2 = nodeData.HCM2010_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
            //Initializing to null;
            Array.Copy(new sbyte[100], 0, parameters.Phase2Direction, 100, 100);
            if (tcApproachWithPhase2 != null)
            {
                // North, east, south and west approaches get a travel-direction label such as "NB"
                // or "EB"; the diagonal ones get the bare compass pair such as "NE".
                if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.NORTHEAST))
                {
                    string phase2Direction = "NE";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
                else if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.NORTH))
                {
                    string phase2Direction = "NB";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
                else if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.NORTHWEST))
                {
                    string phase2Direction = "NW";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
                else if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.EAST))
                {
                    string phase2Direction = "EB";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
                else if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.WEST))
                {
                    string phase2Direction = "WB";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
                else if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.SOUTHEAST))
                {
                    string phase2Direction = "SE";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
                else if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.SOUTH))
                {
                    string phase2Direction = "SB";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
                else if (tcApproachWithPhase2.mApproachId == (int)(TSDef.eApproachPosition.SOUTHWEST))
                {
                    string phase2Direction = "SW";
                    Array.Copy(phase2Direction.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, parameters.Phase2Direction, 100, phase2Direction.Length);
                }
            }
        }

        //This function extracts the phase sequence information from current node
        private static string GetPhaseSequence(int currentPhaseIndex, TCTimePlan currentTimePlan)
        {
            string currentPhaseSequence = string.Empty;
            switch(currentPhaseIndex)
            {
                case 2:
                case 4:
                case 6:
                case 8:
                    {
                        currentPhaseSequence = "--";
                        break;
                    }
                default:    //Odd Case
                    {
                        if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == (int)SIM_PhaseSequenceEnum.PHASE_LEAD)
                        {
                            currentPhaseSequence = "Lead";
                        }
                        else if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == (int)SIM_PhaseSequenceEnum.PHASE_LAG)
                        {
                            currentPhaseSequence = "Lag";
                        } 
                        else
                        {
                            currentPhaseSequence = string.Empty;  
                        }
                        break;
                    }
            }
            return currentPhaseSequence;
        }

        /// <summary>
        /// Reads the phase sequence for one phase number, returning empty whenever the phase, its
        /// time plan or its paired approach is missing.
        /// </summary>
        private static string GetCurrentPhaseSequence(HCM2010_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
        {
            string phaseSequence = string.Empty;
            // A phase absent from the time plan yields empty, so its slot is left untouched by the
            // caller.
            if (!DoesCurrentPhaseExist(currentPhaseIndex, currentNode)) return phaseSequence;

            //Even numbered phases are always coordination phases
            if (currentPhaseIndex % 2 == 0)
            {
                phaseSequence = "--";
                return phaseSequence;
            }

            //Phase Sequence is represented in terms of TimePlan
            TCTimePlan currentTimePlan = currentNode.GetTimePlan();
            if (currentTimePlan == null) return phaseSequence;

            // Odd phases are tied to approach slots: 5 to the phase-2 approach, 7 to phase 4, 1 to
            // phase 6 and 3 to phase 8; a missing approach yields empty.
            if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
            {
                if (nodeData.HCM2010_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
            {
                if (nodeData.HCM2010_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
            {
                if (nodeData.HCM2010_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
            {
                if (nodeData.HCM2010_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
                }
            }
            return phaseSequence;
        }
        #region Parsing LocalApproaches

        /// <summary>
        /// Classifies the left turn of one approach from three phase numbers filled by
        /// AssignPhases, where 0 means no phase; the branches are tested in order and the first
        /// match wins.
        /// </summary>
        private static void SetCurrentApproachLeftMode(HCM2010_SignalNodeData nodeData, int localApproachIndex, ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
        {
            //Assign Base Phase Values
            int permLeftPhase = 0;
            int protectedLeftPhase = 0;
            int thruPhase = 0;
            // AssignPhases fills the permitted-left, protected-left and thru phase numbers in that
            // argument order.
            HCM2010_SignalSupportParseData.AssignPhases(nodeData, ref permLeftPhase, ref protectedLeftPhase, ref thruPhase, localApproachIndex);

            //Figure out whether protected left or permitted left or both

            //Perm.
            if (permLeftPhase == 0 && protectedLeftPhase == 0 && thruPhase != 0)
            {
                currentThruMovementLeftMode = "Perm.";
            }

            //Special Case - This is where one phase has been assigned to both left and through turns by a user or program in Synchro
            else if (protectedLeftPhase == thruPhase && permLeftPhase == 0 && protectedLeftPhase != 0 && thruPhase != 0)
            {
                currentThruMovementLeftMode = "Split";
            }

            //Special Case - Permitted left shares the through phase
            else if ((protectedLeftPhase == 0 && permLeftPhase == thruPhase))
            {
                // Shared perm/thru phase becomes split only when the opposite approach is split
                // too.
                if (IsComplimentaryApproachSplit(nodeData, localApproachIndex))
                {
                    currentThruMovementLeftMode = "Split";
                }
                else
                {
                    currentLeftMovementLeftMode = string.Empty;
                    currentThruMovementLeftMode = "Perm.";
                }
            }

            //Protected
            else if (permLeftPhase == 0 && protectedLeftPhase != thruPhase)
            {
                currentLeftMovementLeftMode = "Prot.";
                currentThruMovementLeftMode = "--";
            }

            //Protected plus Permitted
            else if (permLeftPhase != 0 && protectedLeftPhase != thruPhase)
            {
                currentLeftMovementLeftMode = "Pr/Pm";
                currentThruMovementLeftMode = "--";
            }
        }

        /// <summary>
        /// False when the index is outside 1 to 32, the node is null, the node has no time plan, or
        /// the plan has no entry for that phase.
        /// </summary>
        private static bool DoesCurrentPhaseExist(int currentPhaseIndex, TSSignal currentNode)
        {
            bool DoesPhaseExist = false;
            if (currentPhaseIndex < 1 || currentPhaseIndex > 32)
            {
                return DoesPhaseExist;
            }
            else if(currentNode == null)
            {
                return DoesPhaseExist;
            }

            TCTimePlan timePlan = currentNode.GetTimePlan();
            if (timePlan == null)
            {
                return DoesPhaseExist;
            }

            if (timePlan.timePlanScenario.mTimePlanPhases[currentPhaseIndex] != null)
            {
                DoesPhaseExist = true;
            }
            return DoesPhaseExist;
        }

        /// <summary>
        /// Maps approaches 1 to 4 to left phases 5, 7, 1 and 3; any other index gives 0.
        /// </summary>
        private static int GetCurrentLeftPhaseIndex(int currentApproachIndex)
        {
            int currentLeftPhaseIndex;
            if (currentApproachIndex == 1)
            {
                currentLeftPhaseIndex = 5;
            }
            else if (currentApproachIndex == 2)
            {
                currentLeftPhaseIndex = 7;
            }
            else if (currentApproachIndex == 3)
            {
                currentLeftPhaseIndex = 1;
            }
            else if (currentApproachIndex == 4)
            {
                currentLeftPhaseIndex = 3;
            }
            else
            {
                currentLeftPhaseIndex = 0;
            }
            return currentLeftPhaseIndex;
        }

        /// <summary>
        /// Maps approach n in 1 to 4 to thru phase 2n; any other index gives 0.
        /// </summary>
        private static int GetCurrentThruPhaseIndex(int currentApproachIndex)
        {
            int currentThruPhaseIndex;
            if (currentApproachIndex == 1)
            {
                currentThruPhaseIndex = 2;
            }
            else if (currentApproachIndex == 2)
            {
                currentThruPhaseIndex = 4;
            }
            else if (currentApproachIndex == 3)
            {
                currentThruPhaseIndex = 6;
            }
            else if (currentApproachIndex == 4)
            {
                currentThruPhaseIndex = 8;
            }
            else
            {
                currentThruPhaseIndex = 0;
            }
            return currentThruPhaseIndex;
        }

        /// <summary>
        /// Maps each local approach to the one across from it by adding 2 in a 1-to-4 ring: 1→3,
        /// 2→4, 3→1, and 4→2 since 6 mod 4 is 2.
        /// </summary>
        private static int GetComplementaryLocalApproachIndex(int currentPhaseIndex)
        {
            // For inputs 1 to 4 the remainder is 0 only for input 2, which the next step turns
            // into 4.
            int localComplementaryApproachIndex = (currentPhaseIndex + 2) % 4;
            if (localComplementaryApproachIndex == 0)
            {
                localComplementaryApproachIndex = 4;
            }
            return localComplementaryApproachIndex;
        }

        /// <summary>
        /// AssignPhases fills its three slots in argument order with ppPhase, permPhase and
        /// protPhase here; the opposite approach counts as split when the second and third slots
        /// match and the first is 0.
        /// </summary>
        private static bool IsComplimentaryApproachSplit(HCM2010_SignalNodeData nodeData, int currentApproachIndex)
        {
            bool isComplimentaryApproachSplit = false;
            int complimentaryApproachLocalIndex = GetComplementaryLocalApproachIndex(currentApproachIndex);
            int ppPhase = 0, protPhase = 0, permPhase = 0;
            // GetComplementaryLocalApproachIndex maps a 0 remainder to 4, so for inputs 1 to 4
            // this check never returns early.
            if (complimentaryApproachLocalIndex == 0) return false;
            HCM2010_SignalSupportParseData.AssignPhases(nodeData, ref ppPhase, ref permPhase, ref protPhase, complimentaryApproachLocalIndex);
            if (permPhase == protPhase && ppPhase == 0)
            {
                isComplimentaryApproachSplit = true;
            }
            return isComplimentaryApproachSplit;
        }
        #endregion
    }
}
