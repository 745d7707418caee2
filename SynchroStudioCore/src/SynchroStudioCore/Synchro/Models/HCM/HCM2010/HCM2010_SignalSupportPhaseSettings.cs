using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using System;
using System.Linq;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// Class HCM_SignalSupportPhaseSettings.
    /// From: ReadPhaseSettingsUnitBase.pas
    /// </summary>
    public class HCM2010_SignalSupportPhaseSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HCM2010_SignalSupportPhaseSettings()
        { }

        /// <summary>
        /// Gets the phase settings.
        /// From: ReadPhaseSettingsUnit.pas And ReadPhaseSettingsUnitOriginal.pas
        /// ReadPhaseSettingsUnitOriginal.GetPhaseSettings
        /// Procedure Get_Phase_Settings();
        /// Get PhaseLeftModeN, PhaseLeftModeP, PhasePedGreenN, PhasePedGreenP, PhasePassTimeN, PhasePassTimeP
        /// </summary>
        /// <param name="nodeData">The node data.</param>
        /// <param name="currentNode">The current node.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>string.</returns>
        public static string GetPhaseSettings(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            // An empty string means success. Every failure returns at once with a message, so the
            // phases after the failing one stay unfilled.
            string errorMessage = string.Empty;
            int timerNo = 0;
            int currentPrimePhaseIndex = 0;

            TSTimePlan currentTimePlan;
            TSPhase currentPhase;
            float currentPedGreen = 0;

            int currentSharedTimerNo = 0;
            int currentSharedMvmt = 0;
            int currentTimerNoForSharedMvmt = 0;

            // Input Data from Synchro (Optional)
            // { Get the Timing Plan data }
            currentTimePlan = (TSTimePlan)currentNode.GetTimePlan();
            // Without a time plan, nothing in parameters is written and no error is reported.
            if (currentTimePlan == null)
            {
                return errorMessage;
            }

            // { Get the Left Minor Phase (1..8) Phase data }
            for (int approachLocalIndex = 1; approachLocalIndex <= 8; approachLocalIndex++)
            {
                // Phases 1..8 are stored at slot 9 + phase in the per-phase arrays. Their
                // left-mode text sits at 900 + phase * 100 and is 100 bytes long. Phase 3, for
                // example, uses slot 12 and text starting at 1200. Odd phases are treated as lefts
                // and even phases as thrus.
                if (HCM2010_SignalSupportParseData.DoesCurrentLaneGroupExist(nodeData, approachLocalIndex, true))
                {
                    TCLaneGroup currentLaneGroup;
                    currentLaneGroup = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(nodeData, approachLocalIndex, true);
                    if (currentLaneGroup != null)
                    {
                        currentPhase = HCM2010_SignalSupportPhaseSettings.GetCurrentPhase(
                            currentApproachIndex: nodeData.HCM2010_localApproaches[HCM2010_SignalSupportParseData.LookupLocalApproachIndex(approachLocalIndex)].mApproachId,
                            currentPhaseDirection: currentLaneGroup.mLaneGroupDirection,
                            currentTimePlan: currentTimePlan,
                            currentNode: currentNode);
                        // Only phases with a concurrent prime phase object and a non-empty
                        // left-mode entry are filled. All others keep whatever the arrays held on
                        // entry.
                        if (currentPhase != null)
                        {
                            // { Read Left Mode (Protected, Permitted, or Protected/Permitted) }
                            if (string.Equals(
                                DelphiFunctions.SbyteArrayToString(parameters.PhaseLeftModeN,
                                900 + approachLocalIndex * 100, 100), string.Empty) == false)
                            {
                                // { Read Minimum Pass Time }
                                parameters.PhasePassTimeN[9 + approachLocalIndex] =
                                    HCM2010_SignalSupportPhaseSettings.GetCurrentPhasePassTime(currentPhase);

                                // { Calculate Max Green }
                                parameters.PhaseMaxGreenN[9 + approachLocalIndex] =
                                    HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseMaxGreen(currentPhase);

                                // { Read Min Green }
                                parameters.PhaseMinGreenN[9 + approachLocalIndex] =
                                    HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseMinGreen(currentPhase);
                                // Values are in seconds after scaling by SIM_TIME_STEP, so the
                                // limit is two seconds and exactly 2 passes.
                                if (parameters.PhaseMinGreenN[9 + approachLocalIndex] < 2)
                                {
                                    errorMessage = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(approachLocalIndex) + ").";
                                    return errorMessage;
                                }

                                // Relies on max green already being stored for this phase. A min
                                // green equal to max green passes.
                                if (parameters.PhaseMinGreenN[9 + approachLocalIndex] > (parameters.PhaseMaxGreenN[9 + approachLocalIndex]))
                                {
                                    errorMessage = "Min green cannot be greater than Max Green.";
                                    return errorMessage;
                                }

                                // Read Yellow Change
                                parameters.PhaseYellowN[9 + approachLocalIndex] =
                                    HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseYellow(currentPhase);

                                // Read Red Clearance
                                parameters.PhaseRedClearN[9 + approachLocalIndex] =
                                    HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseRedClear(currentPhase);

                                // { Read Ped Green, walk + flashing don't walk time }
                                bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen =
                                    currentNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                                // The approval flag lives on the node scenario. It is passed by
                                // ref and written back, so a cap accepted for one phase stays
                                // recorded for the node.
                                currentPedGreen = GetCurrentPhasePedGreen(
                                                        currentPhaseIndex : approachLocalIndex,
                                                        currentPhase : currentPhase,
                                                        currentPhaseMaxGreenN: parameters.PhaseMaxGreenN[9 + approachLocalIndex],
                                                        ref flagUserApprovedReducingPedGreenToBeLessThanMaxGreen);
                                currentNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen =
                                                        flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                                // HCM_NOT_DEFINED marks a ped green above max green without
                                // approval. It must be caught here before it reaches
                                // PhasePedGreenN.
                                if (currentPedGreen == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                                {
                                    errorMessage = "Pedestrian Green has to be less than Phase Max Green.";
                                    return errorMessage;
                                }
                                parameters.PhasePedGreenN[9 + approachLocalIndex] = currentPedGreen;

                                // { Read Max on Recall }
                                currentPrimePhaseIndex = 0;
                                // currentPrimePhaseIndex is passed by value and recomputed inside,
                                // so the value set here does not change the result.
                                parameters.PhaseRecall2MaxN[9 + approachLocalIndex] =
                                    HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseRecall2Max(
                                                     nodeData: nodeData,
                                                     currentPhaseIndex: approachLocalIndex,
                                                     currentPrimePhaseIndex: currentPrimePhaseIndex,
                                                     currentPhase: currentPhase,
                                                     currentTimePlan: currentTimePlan,
                                                     currentNode: currentNode);

                                // { Read Ped on Recall (not used in Synchro) }
                                parameters.PhaseRecall2PedN[9 + approachLocalIndex]
                                    = HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseRecall2Ped(approachLocalIndex, currentPhase);

                                // { Read Min Recall }
                                parameters.PhaseRecallOnN[9 + approachLocalIndex]
                                    = HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseRecallOn(approachLocalIndex, currentPhase);

                                // { Read Dual Entry }
                                parameters.PhaseDualEntryN[9 + approachLocalIndex]
                                    = HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseDualEntry(currentPhase);

                                // { Normally, gap-out is used for all phases }
                                parameters.PhaseGapOutN[9 + approachLocalIndex] = 0;

                                // { Read Dallas Phasing }
                                parameters.PhaseDallasN[9 + approachLocalIndex]
                                    = HCM2010_SignalSupportPhaseSettings.GetCurrentPhaseDallas(
                                                                              nodeData,
                                                                              currentPhaseIndex: approachLocalIndex,
                                                                              currentNode);

                                // { Read Left Turn Phasing as Permitted or as part of Left and Shared }
                                parameters.TimerProtPermWithShared[9 + approachLocalIndex]
                                    = HCM2010_SignalSupportPhaseSettings.GetCurrentTimerProtPermWithShared(approachLocalIndex, currentNode, ref parameters);
                            }
                        }
                    }
                }
            }

            // { Get the Timer Data }
            HCM2010_SignalSupportPhaseSettings.GetCurrentTimerPhaseAssign(nodeData, currentNode, ref parameters);

            // This loop must run after the per-phase loop and after GetCurrentTimerPhaseAssign. It
            // reads the finished timer assignment and overwrites the zero TimerProtPermWithShared
            // entries written above. Timer blocks start at 36 + timer * 4: slot 0 holds the
            // timer's own phase, 1 the left, 2 the thru and 3 the right, so timer 3 occupies
            // 48..51.
            for (int arrayIndex = 1; arrayIndex <= 4; arrayIndex++)
            {
                timerNo = arrayIndex * 2 - 1; // Odd Phases, such as 1, 3, 5, 7
                // Only odd timers are tested, each paired with the next even one: 1-2, 3-4, 5-6,
                // 7-8.
                if (HCM2010_SignalSupportPhaseSettings.IsCurrentTimerServingProtPermFromSharedLane(timerNo, ref parameters))
                {
                    // Whichever timer of the pair comes first in the ring-barrier scan gives up
                    // its left movement. The else branch does the same for the even timer.
                    if (HCM2010_SignalSupportPhaseSettings.ArePhasesInAscendingOrderInRIngBarrierStructure(
                        firstPhaseIndex: timerNo, secondPhaseIndex: (timerNo + 1), currentNode: currentNode))
                    {
                        // The left movement moves to the timer that getTimerNo finds for the
                        // getAdjacentMvmt result. The source timer's phase and left slots are
                        // cleared, and the source timer number is recorded against the receiving
                        // timer. If no timer holds that movement, getTimerNo gives 0, and the
                        // writes land in timer 0's block at 36..39 and in slot 9.
                        currentSharedMvmt = parameters.TimerPhaseAssign[36 + timerNo * 4 + 1];
                        currentSharedTimerNo = HCM_SignalSupport_ReadPhaseSettingsUnitBase.getAdjacentMvmt(currentSharedMvmt);
                        currentTimerNoForSharedMvmt = HCM2010_SignalSupportPhaseSettings.getTimerNo(1, currentSharedTimerNo, ref parameters);
                        parameters.TimerPhaseAssign[36 + currentTimerNoForSharedMvmt * 4 + 1]
                            = currentSharedMvmt;
                        parameters.TimerPhaseAssign[36 + timerNo * 4]
                            = 0;
                        parameters.TimerPhaseAssign[36 + timerNo * 4 + 1]
                            = 0;
                        parameters.TimerProtPermWithShared[9 + currentTimerNoForSharedMvmt] = timerNo;
                    }
                    else
                    {
                        // Mirror of the branch above, with the even timer as the source.
                        currentSharedMvmt = parameters.TimerPhaseAssign[36 + (timerNo + 1) * 4 + 1];
                        currentSharedTimerNo = HCM_SignalSupport_ReadPhaseSettingsUnitBase.getAdjacentMvmt(currentSharedMvmt);
                        currentTimerNoForSharedMvmt = HCM2010_SignalSupportPhaseSettings.getTimerNo(1, currentSharedTimerNo, ref parameters);
                        parameters.TimerPhaseAssign[36 + currentTimerNoForSharedMvmt * 4 + 1]
                            = currentSharedMvmt;
                        parameters.TimerPhaseAssign[36 + (timerNo + 1) * 4]
                            = 0;
                        parameters.TimerPhaseAssign[36 + (timerNo + 1) * 4 + 1]
                            = 0;
                        parameters.TimerProtPermWithShared[9 + currentTimerNoForSharedMvmt] = timerNo + 1;
                    }
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Gets the index of the prime phase.
        /// </summary>
        /// <param name="nodeData">The node data.</param>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentNode">The current node.</param>
        /// <returns>System.Int32.</returns>
        private static int GetPrimePhaseIndex(HCM2010_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
        {
            // Returns HCM_NOT_DEFINED for a missing node, for an approach id outside 1..9, or for
            // a lane-group direction outside LN_LEFT_TURN_2..LN_RIGHT_TURN_2. The concurrency
            // outputs of GetPrimePhaseId are discarded.
            int result = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            bool isConcurrentPhase = false;
            int currentApproachIndex = 0;
            TSLaneGroup primeLG = null;
            DirectionEnum currentPhaseDirection = DirectionEnum.LN_NONE;
            int[,] concurrencyPhase = new int[2, 4];
            SIM_ProtPermPhaseType rightOverlapPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;

            if (currentNode == null)
            {
                return result;
            }
            // Get the Approach Index
            currentApproachIndex = nodeData.HCM2010_localApproaches[HCM2010_SignalSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)]
                .mApproachId;
            if (currentApproachIndex < 1 || currentApproachIndex > 9)
            {
                return result;
            }
            // Get the Current Phase Lane group
            currentPhaseDirection = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(nodeData, currentPhaseIndex,
                true).mLaneGroupDirection;
            if (currentPhaseDirection < DirectionEnum.LN_LEFT_TURN_2 || currentPhaseDirection > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return result;
            }
            result = currentNode.GetPrimePhaseId(currentApproachIndex, currentPhaseDirection,
                ref primeLG, ref concurrencyPhase, ref rightOverlapPhaseType, ref isConcurrentPhase);
            return result;
        }

        /// <summary>
        /// Gets the current phase pass time.
        /// </summary>
        /// <param name="currentPhase">The current phase.</param>
        /// <returns>System.Single.</returns>
        private static float GetCurrentPhasePassTime(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }
            // Phase timings are stored in simulation time steps, and multiplying by SIM_TIME_STEP
            // converts them to seconds. A null phase yields 0.
            return (float)(currentPhase.mVehicleExtension10 * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Gets the current phase maximum green.
        /// </summary>
        /// <param name="currentPhase">The current phase.</param>
        /// <returns>System.Single.</returns>
        private static float GetCurrentPhaseMaxGreen(TSPhase currentPhase)
        {
            float result = 0;

            if (currentPhase == null)
            {
                return result;
            }
            // Max green is split minus yellow minus all-red. A split of 30 steps with 4 yellow and
            // 1 all-red gives 25 steps before scaling.
            result = (float)((currentPhase.fmaxSplit - currentPhase.mPhaseYellowTime - currentPhase.mPhaseAllRedtime)
                * GrapHelpUnitUnit.SIM_TIME_STEP);
            // A split shorter than its clearance would go negative. Clamping to 0 means the caller
            // then reports a min green error.
            if (result < 0)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Gets the current phase minimum green.
        /// </summary>
        /// <param name="currentPhase">Index of the current phase.</param>
        /// <returns>System.Single.</returns>
        private static float GetCurrentPhaseMinGreen(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }
            return (float)(currentPhase.mPhaseMinGreen * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Gets the current phase yellow.
        /// </summary>
        /// <param name="currentPhase">The current phase.</param>
        /// <returns>System.Single.</returns>
        private static float GetCurrentPhaseYellow(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }
            return (float)(currentPhase.mPhaseYellowTime * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Gets the current phase red clear.
        /// </summary>
        /// <param name="currentPhase">The current phase.</param>
        /// <returns>System.Single.</returns>
        private static float GetCurrentPhaseRedClear(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }
            return (float)(currentPhase.mPhaseAllRedtime * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Gets the current phase pedestrian green.
        /// </summary>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentPhase">The current phase.</param>
        /// <param name="currentPhaseMaxGreenN">The current phase maximum green n.</param>
        /// <param name="flagUserApprovedReducingPedGreenToBeLessThanMaxGreen">The flag user approved reducing ped green to be less than maximum green.</param>
        /// <returns>System.Single.</returns>
        private static float GetCurrentPhasePedGreen(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
        {
            // Odd (left) phases always get 0, and so do phases without a pedestrian movement.
            float result = 0;
            // Read Ped Green, walk + flashing don't walk time, for thru movements only
            if (IsThruMovement(currentPhaseIndex) == false)
            {
                return 0;
            }

            // currentPhase is not null-checked here; the caller only passes non-null phases.
            if (currentPhase.mIsPedestrianPhase)
            {
                result = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            }

            // A ped green above max green is either refused with HCM_NOT_DEFINED, which makes the
            // caller abort, or, once the user has approved it, capped at max green with the
            // network marked changed. A value equal to max green is accepted unchanged.
            if (result > currentPhaseMaxGreenN)
            {
                if (flagUserApprovedReducingPedGreenToBeLessThanMaxGreen == false)
                {
                    result = HCM_CommonConstantsBase.HCM_NOT_DEFINED; // We should not change the value.
                    return result;
                }
                else
                {
                    flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                    ((TCNetwork)currentPhase.mPhaseNet).mNetworkIsChanged = true;
                    result = currentPhaseMaxGreenN;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the current phase recall2 maximum.
        /// </summary>
        /// <param name="nodeData">The node data.</param>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentPrimePhaseIndex">Index of the current prime phase.</param>
        /// <param name="currentPhase">The current phase.</param>
        /// <param name="currentTimePlan">The current time plan.</param>
        /// <param name="currentNode">The current node.</param>
        /// <returns>System.Int32.</returns>
        private static int GetCurrentPhaseRecall2Max(HCM2010_SignalNodeData nodeData, int currentPhaseIndex, int currentPrimePhaseIndex, TSPhase currentPhase, TSTimePlan currentTimePlan, TSSignal currentNode)
        {
            int result = 0;
            SIM_RecallTypeEnum currentPhaseRecall = SIM_RecallTypeEnum.NO_RECALL;

            if (currentPhase == null)
            {
                return 0;
            }
            if (currentTimePlan == null)
            {
                return 0;
            }

            // The incoming currentPrimePhaseIndex is replaced here. The recall comes from the time
            // plan's prime phase, not from currentPhase.
            currentPrimePhaseIndex = HCM2010_SignalSupportPhaseSettings.GetPrimePhaseIndex(nodeData, currentPhaseIndex, currentNode);

            currentPhaseRecall = currentTimePlan.GetRecall(currentPrimePhaseIndex);
            // MAX_RECALL gives 1, while no, min and ped recall give 0. Any other recall type gives
            // 1 for thru (even) phases only.
            if (currentPhaseRecall == SIM_RecallTypeEnum.NO_RECALL)
            {
                result = 0;
            }
            else if (currentPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
            {
                result = 0;
            }
            else if (currentPhaseRecall == SIM_RecallTypeEnum.MAX_RECALL)
            {
                result = 1;
            }
            else if (currentPhaseRecall == SIM_RecallTypeEnum.PED_RECALL)
            {
                result = 0;
            }
            else
            {
                if (HCM2010_SignalSupportPhaseSettings.IsThruMovement(currentPhaseIndex))
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the current phase recall2 ped.
        /// </summary>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentPhase">The current phase.</param>
        /// <returns>System.Int32.</returns>
        private static int GetCurrentPhaseRecall2Ped(int currentPhaseIndex, TSPhase currentPhase)
        {
            // Returns 0 for every input.
            int result = 0;

            if (currentPhase == null)
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Gets the current phase recall2 on.
        /// </summary>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentPhase">The current phase.</param>
        /// <returns>System.Int32.</returns>
        private static int GetCurrentPhaseRecallOn(int currentPhaseIndex, TSPhase currentPhase)
        {
            int result = 0;

            if (currentPhase == null)
            {
                return 0;
            }

            // Reads the recall on the phase itself, unlike Recall2Max, which reads the time plan's
            // prime phase. Only MIN_RECALL gives 1.
            if (currentPhase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Gets the current phase Dual Entry.
        /// </summary>
        /// <param name="currentPhase">The current phase.</param>
        /// <returns>System.Int32.</returns>
        private static int GetCurrentPhaseDualEntry(TSPhase currentPhase)
        {
            int result = 0;

            // No null check; the caller only passes non-null phases.
            if (currentPhase.mPhaseDualEntry == true)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Gets the current phase dallas.
        /// </summary>
        /// <param name="nodeData">The node data.</param>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentNode">The current node.</param>
        /// <returns>System.Int32.</returns>
        private static int GetCurrentPhaseDallas(HCM2010_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
        {
            int result = 0;

            // Each phase maps to the approach whose left or thru it is, matching the pairs in
            // GetCurrentTimerPhaseAssign: 2 and 5, 4 and 7, 6 and 1, 8 and 3. Phases outside 1..8
            // give 0.
            if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
            {
                result = GetDallasPhasing(nodeData,
                    currentIndexOfMajor: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2,
                    currentPhaseIndex: currentPhaseIndex, currentNode: currentNode);
            }
            else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
            {
                result = GetDallasPhasing(nodeData,
                    currentIndexOfMajor: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4,
                    currentPhaseIndex: currentPhaseIndex, currentNode: currentNode);
            }
            else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
            {
                result = GetDallasPhasing(nodeData,
                    currentIndexOfMajor: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6,
                    currentPhaseIndex: currentPhaseIndex, currentNode: currentNode);
            }
            else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
            {
                result = GetDallasPhasing(nodeData,
                    currentIndexOfMajor: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8,
                    currentPhaseIndex: currentPhaseIndex, currentNode: currentNode);
            }

            return result;
        }

        /// <summary>
        /// Gets the dallas phasing.
        /// </summary>
        /// <param name="nodeData">The node data.</param>
        /// <param name="currentIndexOfMajor">The current index of major.</param>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentNode">The current node.</param>
        /// <returns>System.Int32.</returns>
        private static int GetDallasPhasing(HCM2010_SignalNodeData nodeData, int currentIndexOfMajor, int currentPhaseIndex, TSSignal currentNode)
        {
            int result = 0;
            int currentApproachIndex = 0;
            DirectionEnum currentPhaseDirection = DirectionEnum.LN_NONE;

            // A missing left lane group on that approach, or an approach that cannot be resolved,
            // gives 0.
            if (nodeData.HCM2010_localLeftLaneGroup[currentIndexOfMajor] == null)
            {
                return 0;
            }
            // Get the Approach Index
            currentApproachIndex = HCM2010_SignalSupportNodeCompliance.GetApproachIndex(nodeData, currentIndexOfMajor, currentNode);
            if (currentApproachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return 0;
            }
            // Get the Lane Group Direction
            currentPhaseDirection = nodeData.HCM2010_localLeftLaneGroup[currentIndexOfMajor].mLaneGroupDirection;
            // Returns 1 only when the left lane group's turn type is D_PERM_TURN_TYPE or
            // D_PERM_PROT_TURN_TYPE.
            if (currentNode.GetLaneGroupTurnType(currentApproachIndex, currentPhaseDirection) == SIM_TurnTypeEnum.D_PERM_TURN_TYPE
                || currentNode.GetLaneGroupTurnType(currentApproachIndex, currentPhaseDirection) == SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE)
            {
                result = 1;
            }

            return result;
        }

        /// <summary>
        /// Gets the current timer prot perm with shared.
        /// </summary>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <param name="currentNode">The current node.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>System.Int32.</returns>
        private static int GetCurrentTimerProtPermWithShared(int currentPhaseIndex, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            // Always 0. For shared-lane Pr/Pm pairs, GetPhaseSettings later writes the source
            // timer over this value.
            return 0;
        }

        /// <summary>
        /// Gets the current timer phase assign.
        /// </summary>
        /// <param name="nodeData">The node data.</param>
        /// <param name="currentNode">The current node.</param>
        /// <param name="parameters">The parameters.</param>
        private static void GetCurrentTimerPhaseAssign(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            // Clears timers 0..8, indices 36..71, before filling. The per-approach calls write
            // only some slots and rely on the rest being 0, and stale entries from an earlier call
            // would otherwise survive. Right phases below are 10 + the thru phase.
            for (int i = 0; i <= 8; i++)
            {
                for (int j = 0; j <= 3; j++)
                {
                    parameters.TimerPhaseAssign[36 + i * 4 + j] = 0;
                }
            }
            // Timer 2 (i=1)
            HCM2010_SignalSupportPhaseSettings.SetTimerPhaseAssignForCurrentApproach(
                nodeData,
                localApproachIndex: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2,
                leftPhase: 5,
                thruPhase: 2,
                rightPhase: 12,
                currentNode,
                ref parameters);
            // Timer 4 (i=2)
            HCM2010_SignalSupportPhaseSettings.SetTimerPhaseAssignForCurrentApproach(
                nodeData,
                localApproachIndex: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4,
                leftPhase: 7,
                thruPhase: 4,
                rightPhase: 14,
                currentNode,
                ref parameters);
            // Timer 6 (i=3)
            HCM2010_SignalSupportPhaseSettings.SetTimerPhaseAssignForCurrentApproach(
                nodeData,
                localApproachIndex: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6,
                leftPhase: 1,
                thruPhase: 6,
                rightPhase: 16,
                currentNode,
                ref parameters);
            // Timer 8 (i=4)
            HCM2010_SignalSupportPhaseSettings.SetTimerPhaseAssignForCurrentApproach(
                nodeData,
                localApproachIndex: HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8,
                leftPhase: 3,
                thruPhase: 8,
                rightPhase: 18,
                currentNode,
                ref parameters);
        }

        /// <summary>
        /// Determines whether [is thru movement] [the specified current phase index].
        /// </summary>
        /// <param name="currentPhaseIndex">Index of the current phase.</param>
        /// <returns><c>true</c> if [is thru movement] [the specified current phase index]; otherwise, <c>false</c>.</returns>
        private static bool IsThruMovement(int currentPhaseIndex)
        {
            // Even phase numbers are thru movements and odd ones are lefts; 0 counts as even.
            if (currentPhaseIndex % 2 == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the timer phase assign for current approach.
        /// </summary>
        /// <param name="nodeData">The node data.</param>
        /// <param name="localApproachIndex">Index of the local approach.</param>
        /// <param name="leftPhase">The left phase.</param>
        /// <param name="thruPhase">The thru phase.</param>
        /// <param name="rightPhase">The right phase.</param>
        /// <param name="currentNode">The current node.</param>
        /// <param name="parameters">The parameters.</param>
        private static void SetTimerPhaseAssignForCurrentApproach(HCM2010_SignalNodeData nodeData, int localApproachIndex,
            int leftPhase, int thruPhase, int rightPhase, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            string leftTurnMovementType = string.Empty;
            string leftTurnTypeForSplitPhase = string.Empty;
            // The combined timer is the lower of the left and thru phase numbers: 2 for left 5 /
            // thru 2, and 1 for left 1 / thru 6.
            int timerIndex = thruPhase;

            if (leftPhase < thruPhase)
            {
                timerIndex = leftPhase;
            }

            // A missing or split approach puts left, thru and right all on that one timer.
            if (nodeData.HCM2010_localApproaches[localApproachIndex] == null ||
                HCM2010_SignalSupportParseData.IsLocalApproachSplit(nodeData, localApproachIndex))
            {
                // Overlapping Phase or nbsTCSplitPhase, assume permitted on the major street phase
                parameters.TimerPhaseAssign[36 + timerIndex * 4] = thruPhase;
                parameters.TimerPhaseAssign[36 + timerIndex * 4 + 1] = leftPhase;
                parameters.TimerPhaseAssign[36 + timerIndex * 4 + 2] = thruPhase;
                parameters.TimerPhaseAssign[36 + timerIndex * 4 + 3] = rightPhase;
            }
            else
            {
                // Permitted is detected from leftTurnTypeForSplitPhase, while Pr/Pm and Prot. use
                // leftTurnMovementType. Any other mode writes nothing and leaves the cleared
                // zeros.
                HCM2010_SignalSupportGeneralInputs.GetCurrentMovementLeftMode(
                    nodeData, localApproachIndex, ref leftTurnMovementType, ref leftTurnTypeForSplitPhase);
                // Perm.
                if (string.Equals(leftTurnTypeForSplitPhase, "Perm.") == true)
                {
                    // The thru timer is thruPhase when thruPhase - 1 comes first in the
                    // ring-barrier scan, otherwise thruPhase - 1. The branches below make the same
                    // choice. Permitted lefts share that thru timer.
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(
                        firstPhaseIndex: thruPhase - 1, secondPhaseIndex: thruPhase, currentNode: currentNode))
                    {
                        parameters.TimerPhaseAssign[36 + thruPhase * 4] = thruPhase;
                        parameters.TimerPhaseAssign[36 + thruPhase * 4 + 1] = leftPhase;
                        parameters.TimerPhaseAssign[36 + thruPhase * 4 + 2] = thruPhase;
                        parameters.TimerPhaseAssign[36 + thruPhase * 4 + 3] = rightPhase;
                    }
                    else
                    {
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4] = thruPhase;
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4 + 1] = leftPhase;
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4 + 2] = thruPhase;
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4 + 3] = rightPhase;
                    }
                }
                // Pr/Pm.
                else if (string.Equals(leftTurnMovementType, "Pr/Pm") == true)
                {
                    // The thru timer gets slots 0, 2 and 3, and its left slot stays 0. A separate
                    // left timer carries leftPhase in slots 0 and 1. For thru 4 and left 7, with 3
                    // ahead of 4 and 7 ahead of 8, this writes 4, 4, 14 to 52, 54, 55 and 7, 7 to
                    // 64, 65.
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(
                        firstPhaseIndex: thruPhase - 1, secondPhaseIndex: thruPhase, currentNode: currentNode))
                    {
                        parameters.TimerPhaseAssign[36 + thruPhase * 4] = thruPhase;
                        // set up the typical thru/right to avg with protected left
                        parameters.TimerPhaseAssign[36 + thruPhase * 4 + 2] = thruPhase;
                        parameters.TimerPhaseAssign[36 + thruPhase * 4 + 3] = rightPhase;
                    }
                    else
                    {
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4] = thruPhase;
                        // set up the typical thru/right to avg with protected left
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4 + 2] = thruPhase;
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4 + 3] = rightPhase;
                    }
                    // The left timer is leftPhase when it precedes leftPhase + 1 in the scan,
                    // otherwise leftPhase + 1.
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(
                        firstPhaseIndex: leftPhase, secondPhaseIndex: (leftPhase + 1), currentNode: currentNode))
                    {
                        parameters.TimerPhaseAssign[36 + leftPhase * 4] = leftPhase;
                        parameters.TimerPhaseAssign[36 + leftPhase * 4 + 1] = leftPhase;
                    }
                    else
                    {
                        parameters.TimerPhaseAssign[36 + (leftPhase + 1) * 4] = leftPhase;
                        parameters.TimerPhaseAssign[36 + (leftPhase + 1) * 4 + 1] = leftPhase;
                    }
                }
                // Prot.
                else if (string.Equals(leftTurnMovementType, "Prot.") == true)
                {
                    // Same assignment as Pr/Pm.
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(
                        firstPhaseIndex: thruPhase - 1, secondPhaseIndex: thruPhase, currentNode: currentNode))
                    {
                        parameters.TimerPhaseAssign[36 + thruPhase * 4] = thruPhase;
                        parameters.TimerPhaseAssign[36 + thruPhase * 4 + 2] = thruPhase;
                        parameters.TimerPhaseAssign[36 + thruPhase * 4 + 3] = rightPhase;
                    }
                    else
                    {
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4] = thruPhase;
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4 + 2] = thruPhase;
                        parameters.TimerPhaseAssign[36 + (thruPhase - 1) * 4 + 3] = rightPhase;
                    }
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(
                        firstPhaseIndex: leftPhase, secondPhaseIndex: (leftPhase + 1), currentNode: currentNode))
                    {
                        parameters.TimerPhaseAssign[36 + leftPhase * 4] = leftPhase;
                        parameters.TimerPhaseAssign[36 + leftPhase * 4 + 1] = leftPhase;
                    }
                    else
                    {
                        parameters.TimerPhaseAssign[36 + (leftPhase + 1) * 4] = leftPhase;
                        parameters.TimerPhaseAssign[36 + (leftPhase + 1) * 4 + 1] = leftPhase;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [are phases in ascending order in RIng barrier structure] [the specified first phase index].
        /// </summary>
        /// <param name="firstPhaseIndex">First index of the phase.</param>
        /// <param name="secondPhaseIndex">Second index of the phase.</param>
        /// <param name="currentNode">The current node.</param>
        /// <returns><c>true</c> if [are phases in ascending order in RIng barrier structure] [the specified first phase index]; otherwise, <c>false</c>.</returns>
        private static bool ArePhasesInAscendingOrderInRIngBarrierStructure(int firstPhaseIndex, int secondPhaseIndex, TSSignal currentNode)
        {
            // A missing node, time plan or phase object counts as ascending, and so does finding
            // neither phase in the scan.
            if (currentNode == null)
            {
                return true;
            }
            if (currentNode.mSignalTimePlan == null)
            {
                return true;
            }
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[firstPhaseIndex] == null)
            {
                return true;
            }
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[secondPhaseIndex] == null)
            {
                return true;
            }

            // Scans ring, then position, then barrier, with barrier varying fastest. The result is
            // decided by whichever of the two phases is met first, so ascending means first in
            // this scan order, not numeric order.
            for (int ringIndex = 1; ringIndex <= 4; ringIndex++)
            {
                for (int ringPosition = 1; ringPosition <= 4; ringPosition++)
                {
                    for (int barrierIndex = 1; barrierIndex <= 4; barrierIndex++)
                    {
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[ringIndex, ringPosition, barrierIndex]
                            == firstPhaseIndex)
                        {
                            return true;
                        }
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[ringIndex, ringPosition, barrierIndex]
                            == secondPhaseIndex)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the current phase.
        /// </summary>
        /// <param name="currentApproachIndex">Index of the current approach.</param>
        /// <param name="currentPhaseDirection">The current phase direction.</param>
        /// <param name="currentTimePlan">The current time plan.</param>
        /// <param name="currentNode">The current node.</param>
        /// <returns>TSPhase.</returns>
        private static TSPhase GetCurrentPhase(int currentApproachIndex, DirectionEnum currentPhaseDirection, TSTimePlan currentTimePlan, TSSignal currentNode)
        {
            TSPhase result = null;
            bool isConcurrentPhase = false;
            int primePhaseIndex = 0;
            TSLaneGroup primeLG = null;
            int[,] concurrencyPhase = new int[2, 4];
            SIM_ProtPermPhaseType rightOverlapPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;

            // The lane group array is indexed by the direction's enum value. Returns null unless
            // the approach and lane group exist and GetPrimePhaseId reports a concurrent phase
            // with a positive id.
            if (currentNode.mApproachs[currentApproachIndex] == null)
            {
                return result;
            }
            if (currentNode.mApproachs[currentApproachIndex].lngrps[(int)currentPhaseDirection] == null)
            {
                return result;
            }
            // Get the Prime Phase ID
            primePhaseIndex = currentNode.GetPrimePhaseId(currentApproachIndex, currentPhaseDirection, ref primeLG,
                ref concurrencyPhase, ref rightOverlapPhaseType, ref isConcurrentPhase);
            if (isConcurrentPhase == true && primePhaseIndex > 0)
            {
                result = (TSPhase)currentTimePlan.GetCPhaseObject(primePhaseIndex);
            }
            return result;
        }

        /// <summary>
        /// Gets the index of the timer.
        /// </summary>
        /// <param name="intNo">The int no.</param>
        /// <param name="Mvmt">The MVMT.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>System.Int32.</returns>
        private static int getTimerNo(int intNo, int Mvmt, ref HCM2010_SIGNAL_IN parameters)
        {
            // Searches timers 1..8 in the block starting at intNo * 36, and only movement slots
            // 1..3. The last match wins, so the highest matching timer is returned, and 0 when
            // nothing matches. With intNo 1, timer 3 slot 1 is index 49.
            int getTimerNoResult = 0;
            // { Go thru 8 phases and test for a match }
            for (int phase = 1; phase <= 8; phase++)
            {
                // { For this phase go thru movements 1..3 }
                for (int i = 1; i <= 3; i++)
                {
                    if (parameters.TimerPhaseAssign[(intNo * 9 * 4) + (phase * 4) + i] == Mvmt)
                    {
                        getTimerNoResult = phase;
                    }
                }
            }
            return getTimerNoResult;
        }

        /// <summary>
        /// Determines whether [is current timer serving prot perm from shared lane] [the specified j].
        /// </summary>
        /// <param name="J">The j.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns><c>true</c> if [is current timer serving prot perm from shared lane] [the specified j]; otherwise, <c>false</c>.</returns>
        private static bool IsCurrentTimerServingProtPermFromSharedLane(int J, ref HCM2010_SIGNAL_IN parameters)
        {
            bool result = false;

            // True only when phase J's left-mode text is exactly "Pr/Pm" and IntLanesN[19 + J] is
            // below 1.
            if (string.Compare(DelphiFunctions.SbyteArrayToString(parameters.PhaseLeftModeN, 900 + J * 100, 100),
                "Pr/Pm") == 0 && parameters.IntLanesN[19 + J] < 1)
            {
                result = true;
            }

            return result;
        }
    }
}
