/*
 * Reads phase timing from a signal node's current time plan into row 1 of an HCM 7th signal input
 * structure, one column per phase index 1 to 8, with even indices treated as through phases and
 * odd ones as left turns. GetPhaseSettings fills the timing, pedestrian, recall and Dallas values,
 * stops at the first min-green error, and then builds the timer-to-movement table.
 * viewmodelDoGetPhaseSettings runs the same green checks, writes no parameters, and reports
 * failure through a message. Both locate each phase through the static lane-group and approach
 * tables in HCM7thSignalSupportUnit and SignalHCM7thSupportParseData. The pedestrian-green
 * approval flag is kept on the node's scenario, so an approval carries over to later phases and
 * later calls.
 */
using System;
using System.Windows;
using HCM7th;
using GrapHelpUnit;
using SynPhasesUnit;
using SynNodeSUnit;
using SynTimePlansUnit;
using HCM7thSignalSupport_ReadGeneralInputs;
using HCM7thSignalSupport;
using SynApproachsUnit;
using SynchroStudio.Models.V12.Core;
using HCM7thSignalSupport_NodeCompliance;
using HCM7thSignalSupport_ParseData;
using HCM7thSignalSupport_ReadPhaseSettings;

namespace HCM7thSignalSupport_ReadPhaseSettings
{
    public class SignalHCM7thSupportPhaseSettings
    {
        public SignalHCM7thSupportPhaseSettings()
        {
        }

        /// <summary>
        /// Returns an empty string on success, and also when the node has no time plan. Otherwise
        /// it returns an error text for the first phase whose min green is under 2 or above its max
        /// green; columns for earlier phases are already written by then. parameters.PhaseLeftModeN
        /// must already hold the left-turn modes, because phases with an empty mode are skipped and
        /// the shared-lane pass below reads those modes. Pedestrian intervals longer than max green
        /// are capped without a prompt.
        /// </summary>
        public static string GetPhaseSettings(TSSignal currentNode, ref T_HCM7th_SIGNAL_IN parameters, bool bShowErr = true)
        {
            string returnMsg = string.Empty;
            int i;
            int j = 0;
            int k;
            TSTimePlan currentTimePlan;
            TSPhase currentPhase;
            float currentPedGreen = 0;
            int PhaseNo;
            int timerNo;
            int Mvmt;
            int upOrDown;
            currentTimePlan = (TSTimePlan)currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                return returnMsg;
            }


            {
                TCLaneGroup currentLaneGroup;

                // k is both the phase index and the array column. A phase is filled only if its
                // lane group exists, GetCurrentPhase finds a phase object for it, and it has a
                // left mode.
                for (k = 1; k <= 8; k++)
                {
                    if (SignalHCM7thSupportParseData.DoesCurrentLaneGroupExist(k, true))
                    {
                        currentLaneGroup = SignalHCM7thSupportParseData.GetCurrentLaneGroup(k, true);
                        if (currentLaneGroup == null) continue;
                        // The lane group's local approach slot gives the node approach id, and
                        // that id together with the lane-group direction selects the phase. A null
                        // result skips the phase and leaves its column as it was.
                        currentPhase = GetCurrentPhase(HCM7thSignalSupportUnit.HCM7th_localApproaches[SignalHCM7thSupportParseData.LookupLocalApproachIndex(k)].mApproachId, currentLaneGroup.mLaneGroupDirection, currentTimePlan, currentNode);
                        if (currentPhase == null) continue;
                        if (parameters.PhaseLeftModeN[1, k] == string.Empty) continue;
                        parameters.PhasePassTimeN[1, k] = GetCurrentPhasePassTime(currentPhase);
                        parameters.PhaseMaxGreenN[1, k] = GetCurrentPhaseMaxGreen(currentPhase);
                        parameters.PhaseMinGreenN[1, k] = GetCurrentPhaseMinGreen(currentPhase);

                        // The checks run in this order, so a phase with min green 1.5 and max
                        // green 1 reports the 2-second message rather than the min-over-max one.
                        if (parameters.PhaseMinGreenN[1, k] < 2)
                        {
                            returnMsg = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(k) + ").";
                            return returnMsg;
                        }
                        else if (parameters.PhaseMinGreenN[1, k] > parameters.PhaseMaxGreenN[1, k])
                        {
                            returnMsg = "Min green cannot be greater than Max Green.";
                            return returnMsg;
                        }
                        parameters.PhaseYellowN[1, k] = GetCurrentPhaseYellow(currentPhase);
                        // Intergreen is yellow plus red clear; for example, 4 and 2 give 6.
                        parameters.PhaseIntergreenN[1, k] = GetCurrentPhaseYellow(currentPhase) + GetCurrentPhaseRedClear(currentPhase);
                        parameters.PhaseRedClearN[1, k] = GetCurrentPhaseRedClear(currentPhase);

                        // The node-level flag is passed by ref and stored back. Once one phase's
                        // pedestrian interval is capped, the flag stays true for later phases and
                        // later runs.
                        bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                        currentPedGreen = modelDoGetCurrentPhasePedGreen(k, currentPhase, parameters.PhaseMaxGreenN[1, k], ref flagUserApprovedReducingPedGreenToBeLessThanMaxGreen);
                        currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                        parameters.PhasePedGreenN[1, k] = currentPedGreen;
                        j = 0;
                        parameters.PhaseRecall2MaxN[1, k] = GetCurrentPhaseRecall2Max(k, j, currentPhase, currentTimePlan, currentNode);
                        parameters.PhaseRecall2PedN[1, k] = GetCurrentPhaseRecall2Ped(k, currentPhase);
                        parameters.PhaseRecallOnN[1, k] = GetCurrentPhaseRecallOn(k, currentPhase);
                        parameters.PhaseDualEntryN[1, k] = GetCurrentPhaseDualEntry(currentPhase);
                        parameters.PhaseGapOutN[1, k] = 0;
                        parameters.PhaseDallasN[1, k] = GetCurrentPhaseDallas(k, currentNode);
                        parameters.TimerProtPermWithShared[1, k] = GetCurrentTimerProtPermWithShared(k, currentNode, parameters);
                    }
                }
            }
            // Must run after the per-phase loop and before the shared-lane pass, because that pass
            // moves entries this call places.
            GetCurrentTimerPhaseAssign(currentNode, ref parameters);
            for (i = 1; i <= 4; i++)
            {
                PhaseNo = (i * 2 - 1);
                // PhaseNo takes the odd, left-turn indices 1, 3, 5 and 7. Only a Pr/Pm left whose
                // IntLanesN value is below 1 qualifies. Its movement is moved off its own timer
                // onto the timer carrying the adjacent through movement. The same ordering test
                // that placed the left picks whether to read timer PhaseNo or PhaseNo + 1.
                if (IsCurrentTimerServingProtPermFromSharedLane(PhaseNo, parameters))
                {
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(PhaseNo, PhaseNo + 1, currentNode))
                    {
                        // Example: timer 1 holds left movement 1, and getAdjacentMvmt gives 6.
                        // getTimerNo finds the timer whose movement slots hold 6, movement 1 is
                        // copied into that timer's left slot, timer 1's phase and left slots are
                        // zeroed, and that timer is marked as sharing with 1.
                        Mvmt = parameters.TimerPhaseAssign[1, PhaseNo, 1];
                        upOrDown = HCM7thSignalSupport_ReadPhaseSettingsUnit.getAdjacentMvmt(Mvmt);
                        timerNo = getTimerNo(1, upOrDown, parameters);
                        parameters.TimerPhaseAssign[1, timerNo, 1] = Mvmt;
                        parameters.TimerPhaseAssign[1, PhaseNo, 0] = 0;
                        parameters.TimerPhaseAssign[1, PhaseNo, 1] = 0;
                        parameters.TimerProtPermWithShared[1, timerNo] = PhaseNo;
                    }
                    else
                    {
                        // Same move for a left that was placed on the even timer. The shared mark
                        // records PhaseNo + 1, the timer it was taken from.
                        Mvmt = parameters.TimerPhaseAssign[1, PhaseNo + 1, 1];
                        upOrDown = HCM7thSignalSupport_ReadPhaseSettingsUnit.getAdjacentMvmt(Mvmt);
                        timerNo = getTimerNo(1, upOrDown, parameters);
                        parameters.TimerPhaseAssign[1, timerNo, 1] = Mvmt;
                        parameters.TimerPhaseAssign[1, PhaseNo + 1, 0] = 0;
                        parameters.TimerPhaseAssign[1, PhaseNo + 1, 1] = 0;
                        parameters.TimerProtPermWithShared[1, timerNo] = PhaseNo + 1;
                    }
                }
            }

            return returnMsg;
        }

        /// <summary>
        /// Check-only pass that returns false with aDlgMsg set for a missing time plan, a min green
        /// under 2 or above max green, or a pedestrian interval over max green whose capping the
        /// node has not approved. It returns true otherwise. Left modes are fetched into a local
        /// array, so parameters are never touched.
        /// </summary>
        public static bool viewmodelDoGetPhaseSettings(TSSignal currentNode, out string aDlgMsg, bool bShowErr = true)
        {
            TSPhase currentPhase;
            float currentPedGreen = 0;
            TCLaneGroup currentLaneGroup;
            // Sized like the input structure's array so that GetPhaseLeftModeN can fill it. Only
            // rows 0 and 1, columns 0 to 8, are pre-cleared, and only row 1 is read.
            string[,] PhaseLeftModeN = new string[T_HCM7th_SIGNAL_IN.rMaxNumberOfIntersections + 1, T_HCM7th_SIGNAL_IN.r8 + 1];
            float aPedGreen = 0;

            bool returnresult = true;
            aDlgMsg = string.Empty;

            TSTimePlan currentTimePlan = (TSTimePlan)currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                aDlgMsg = "Time Plan not provided";
                return false;
            }

            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 8; j++)
                {
                    PhaseLeftModeN[i, j] = string.Empty;
                }
            }
            SignalHCM7thSupportGeneralInputs.GetPhaseLeftModeN(ref PhaseLeftModeN);

            for (int k = 1; k <= 8; k++)
            {
                if (SignalHCM7thSupportParseData.DoesCurrentLaneGroupExist(k, true))
                {
                    currentLaneGroup = SignalHCM7thSupportParseData.GetCurrentLaneGroup(k, true);
                    if (currentLaneGroup == null) continue;
                    currentPhase = GetCurrentPhase(HCM7thSignalSupportUnit.HCM7th_localApproaches[SignalHCM7thSupportParseData.LookupLocalApproachIndex(k)].mApproachId, currentLaneGroup.mLaneGroupDirection, currentTimePlan, currentNode);
                    if (currentPhase == null) continue;
                    if (PhaseLeftModeN[1, k] == string.Empty) continue;
                    if (GetCurrentPhaseMinGreen(currentPhase) < 2)
                    {
                        aDlgMsg = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(k) + ").";
                        return false;
                    }
                    else if (GetCurrentPhaseMinGreen(currentPhase) > GetCurrentPhaseMaxGreen(currentPhase))
                    {
                        aDlgMsg = "Min green cannot be greater than Max Green.";
                        return false;
                    }

                    // viewmodelDoGetCurrentPhasePedGreen1 never changes the flag, so this
                    // write-back stores the value just read.
                    bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    bool b = viewmodelDoGetCurrentPhasePedGreen1(k, currentPhase, GetCurrentPhaseMaxGreen(currentPhase), ref flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, ref aDlgMsg, ref aPedGreen);
                    currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    if (!b)
                    {
                        aDlgMsg = "Pedestrian Green has to be less than Phase Max Green.";
                        return false;
                    }
                }
            }
            return returnresult;
        }

        /// <summary>
        /// Returns HCM7th_NOT_DEFINED when the node is missing, the phase's approach id is outside
        /// 1 to 9, or its lane-group direction value is outside 2 to 6. Otherwise it asks the node
        /// for the prime phase id of that approach and direction and discards the other outputs.
        /// </summary>
        private static int GetPrimePhaseIndex(int currentPhaseIndex, TSSignal currentNode)
        {
            int primePhaseId = HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED;
            bool flagInternalRingBarrier = false;
            int approachId = 0;
            TSLaneGroup realLaneg = null;
            DirectionEnum currentDirection = DirectionEnum.LN_NONE;
            int[,] aMovements = new int[2, 4];
            SIM_ProtPermPhaseType aPermType = SIM_ProtPermPhaseType.SIM_PROTECTED;
            if (currentNode == null)
            {
                return primePhaseId;
            }

            approachId = HCM7thSignalSupportUnit.HCM7th_localApproaches[SignalHCM7thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId;
            if (approachId < 1 || approachId > 9)
            {
                return primePhaseId;
            }

            currentDirection = SignalHCM7thSupportParseData.GetCurrentLaneGroup(currentPhaseIndex, true).mLaneGroupDirection;
            if (((int) currentDirection) < 2 || ((int) currentDirection) > 6)
            {
                return primePhaseId;
            }

            primePhaseId = currentNode.GetPrimePhaseId(approachId, currentDirection, ref realLaneg, ref aMovements, ref aPermType, ref flagInternalRingBarrier);
            return primePhaseId;
        }

        /// <summary>
        /// Pass time is mVehicleExtension10 scaled by SIM_TIME_STEP, the same scaling the other
        /// timing getters use; a null phase gives 0.
        /// </summary>
        private static float GetCurrentPhasePassTime(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }

            return (float)(currentPhase.mVehicleExtension10 * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Max green is the max split minus yellow and all-red, scaled by SIM_TIME_STEP and floored
        /// at 0. For example, a split of 30, yellow of 4 and all-red of 2 stored units give 24 ×
        /// SIM_TIME_STEP. If yellow plus all-red exceed the split the result is 0, and the caller's
        /// min-over-max check then fails for any min green of 2 or more.
        /// </summary>
        private static float GetCurrentPhaseMaxGreen(TSPhase currentPhase)
        {
            float returnresult = 0;
            if (currentPhase == null)
            {
                return returnresult;
            }

            returnresult = (float)((currentPhase.fmaxSplit - currentPhase.mPhaseYellowTime - currentPhase.mPhaseAllRedtime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            if (returnresult < 0)
            {
                returnresult = 0;
            }
            return returnresult;
        }


        private static float GetCurrentPhaseMinGreen(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }

            return (float)(currentPhase.mPhaseMinGreen * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseYellow(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }

            return (float)(currentPhase.mPhaseYellowTime * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseRedClear(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }

            return (float)(currentPhase.mPhaseAllRedtime * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Interactive variant that returns 0 for odd indices. For a pedestrian phase the interval
        /// is walk plus flashing don't-walk, scaled by SIM_TIME_STEP; a non-pedestrian phase gives
        /// 0. An interval over max green is capped if the flag is already set; otherwise the user
        /// is asked, and bShowErr false counts as Cancel. Cancel returns HCM7th_NOT_DEFINED. OK
        /// sets the flag, marks the phase's network as changed, and caps the interval.
        /// </summary>
        private static float GetCurrentPhasePedGreen(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, bool bShowErr = true)
        {
            float pedCrossTime = 0;
            MessageBoxResult x;

            if (!IsThruMovement(currentPhaseIndex))
            {
                return 0;
            }

            if (currentPhase.mIsPedestrianPhase)
            {
                pedCrossTime = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            }

            if (pedCrossTime > currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    if (bShowErr)
                    {
                        x = MessageBox.Show("Pedestrian interval has to be less than phase max green. Press OK to reduce pedestrian interval to phase max green, Cancel to review.",
                            "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    }
                    else
                    {
                        x = MessageBoxResult.Cancel;
                    }

                    if (x == MessageBoxResult.Cancel)
                    {
                        pedCrossTime = HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED;
                        return pedCrossTime;
                    }
                    else
                    {
                        flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                        ((TCNetwork)currentPhase.mPhaseNet).mNetworkIsChanged = true;
                        pedCrossTime = currentPhaseMaxGreenN;
                    }
                }
                else
                {
                    pedCrossTime = currentPhaseMaxGreenN;
                }
            }

            return pedCrossTime;
        }

        /// <summary>
        /// Non-interactive variant used by GetPhaseSettings that uses the same interval rule but
        /// always caps an interval over max green; for example, 30 against a max green of 24
        /// returns 24. Only a capping made while the flag is false sets the flag and marks the
        /// network as changed; later cappings do neither.
        /// </summary>
        private static float modelDoGetCurrentPhasePedGreen(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
        {
            float pedCrossTime = 0;

            if (!IsThruMovement(currentPhaseIndex))
            {
                return 0;
            }

            if (currentPhase.mIsPedestrianPhase)
            {
                pedCrossTime = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            }

            if (pedCrossTime > currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                    ((TCNetwork)currentPhase.mPhaseNet).mNetworkIsChanged = true;
                    pedCrossTime = currentPhaseMaxGreenN;
                }
                else
                {
                    pedCrossTime = currentPhaseMaxGreenN;
                }
            }
            return pedCrossTime;
        }

        /// <summary>
        /// Returns true with aResult 0 for odd indices; otherwise aResult is the pedestrian
        /// interval. If that interval exceeds max green while the flag is unset, the method returns
        /// false with the prompt text and leaves aResult uncapped. With the flag set it caps
        /// aResult and returns true.
        /// </summary>
        private static bool viewmodelDoGetCurrentPhasePedGreen1(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, ref string aMsgDlg, ref float aResult)
        {
            aMsgDlg = string.Empty;
            aResult = 0f;

            if (!IsThruMovement(currentPhaseIndex))
            {
                return true;
            }

            if (currentPhase.mIsPedestrianPhase)
            {
                aResult = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            }

            if (aResult > currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    aMsgDlg = "Pedestrian interval has to be less than phase max green. Press OK to reduce pedestrian interval to phase max green, Cancel to review.";
                    return false;
                }
                else
                {
                    aResult = currentPhaseMaxGreenN;
                }
            }

            return true;
        }

        /// <summary>
        /// The recall is read from the time plan for the prime phase that GetPrimePhaseIndex finds,
        /// not from currentPhase, and the currentPrimePhaseIndex argument is overwritten by that
        /// lookup. Max recall gives 1, and no, min or pedestrian recall gives 0. Any other recall
        /// value gives 1 for even indices and 0 for odd ones.
        /// </summary>
        private static int GetCurrentPhaseRecall2Max(int currentPhaseIndex, int currentPrimePhaseIndex, TSPhase currentPhase, TSTimePlan currentTimePlan, TSSignal currentNode)
        {
            int returnresult = 0;
            SIM_RecallTypeEnum actualPhaseRecall = SIM_RecallTypeEnum.NO_RECALL;

            if (currentPhase == null)
            {
                return 0;
            }

            if (currentTimePlan == null)
            {
                return 0;
            }

            currentPrimePhaseIndex = GetPrimePhaseIndex(currentPhaseIndex, currentNode);
            actualPhaseRecall = currentTimePlan.GetRecall(currentPrimePhaseIndex);

            if (actualPhaseRecall == SIM_RecallTypeEnum.NO_RECALL)
            {
                returnresult = 0;
            }
            else if (actualPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
            {
                returnresult = 0;
            }
            else if (actualPhaseRecall == SIM_RecallTypeEnum.MAX_RECALL)
            {
                returnresult = 1;
            }
            else if (actualPhaseRecall == SIM_RecallTypeEnum.PED_RECALL)
            {
                returnresult = 0;
            }
            else if (IsThruMovement(currentPhaseIndex))
            {
                returnresult = 1;
            }
            else
            {
                returnresult = 0;
            }

            return returnresult;
        }

        private static int GetCurrentPhaseRecall2Ped(int currentPhaseIndex, TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }

            if (IsThruMovement(currentPhaseIndex))
            {
                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Reads the phase's own recall setting, unlike GetCurrentPhaseRecall2Max. It gives 1 only
        /// for min recall and 0 for any other value or a null phase.
        /// </summary>
        private static int GetCurrentPhaseRecallOn(int currentPhaseIndex, TSPhase currentPhase)
        {
            int returnresult = 0;

            if (currentPhase == null)
            {
                return 0;
            }

            if (currentPhase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
            {
                returnresult = 1;
            }

            return returnresult;
        }

        private static int GetCurrentPhaseDualEntry(TSPhase currentPhase)
        {
            int returnresult = 0;
            if (currentPhase.mPhaseDualEntry)
            {
                returnresult = 1;
            }
            return returnresult;
        }

        /// <summary>
        /// Each through phase is paired with a left phase looked up on the same approach: 2 and 5
        /// use the approach with phase 2, 4 and 7 phase 4, 6 and 1 phase 6, and 8 and 3 phase 8.
        /// Any other index gives 0.
        /// </summary>
        private static int GetCurrentPhaseDallas(int currentPhaseIndex, TSSignal currentNode)
        {
            int returnresult = 0;

            if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
            {
                returnresult = GetDallasPhasing(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
            {
                returnresult = GetDallasPhasing(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
            {
                returnresult = GetDallasPhasing(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
            {
                returnresult = GetDallasPhasing(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8, currentPhaseIndex, currentNode);
            }

            return returnresult;
        }

        /// <summary>
        /// Returns 1 when the approach's left lane group has a permitted or
        /// permitted-plus-protected turn type. It returns 0 when there is no left lane group, when
        /// the approach index is HCM7th_NOT_DEFINED, or for any other turn type. The result depends
        /// only on the approach, so both phases of a pair get the same value.
        /// </summary>
        private static int GetDallasPhasing(int currentIndexOfMajor, int currentPhaseIndex, TSSignal currentNode)
        {
            int returnresult = 0;
            int approachIndex = 0;
            DirectionEnum currentDirection = DirectionEnum.LN_NONE;

            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentIndexOfMajor] == null)
            {
                return 0;
            }

            approachIndex = (int)(HCM7thSignalSupport_NodeCompliance.SignalHCM7thSupportNodeCompliance.GetApproachIndex(currentIndexOfMajor, currentNode));
            if (approachIndex == HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED)
            {
                return 0;
            }

            currentDirection = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentIndexOfMajor].mLaneGroupDirection;
            if (currentNode.GetLaneGroupTurnType(approachIndex, currentDirection) == SIM_TurnTypeEnum.D_PERM_TURN_TYPE ||
                currentNode.GetLaneGroupTurnType(approachIndex, currentDirection) == SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE)
            {
                returnresult = 1;
            }

            return returnresult;
        }

        private static int GetCurrentTimerProtPermWithShared(int currentPhaseIndex, TSSignal currentNode, T_HCM7th_SIGNAL_IN parameters)
        {
            return 0;
        }

        /// <summary>
        /// Clears timers 0 to 8, slots 0 to 3, of intersection 1, then assigns each approach as
        /// (left, through, right) = (5, 2, 12), (7, 4, 14), (1, 6, 16) and (3, 8, 18), where right
        /// turns are numbered through + 10. In each timer, slot 0 holds the phase it runs, and
        /// slots 1 to 3 hold the left, through and right movements it carries.
        /// </summary>
        private static void GetCurrentTimerPhaseAssign(TSSignal currentNode, ref T_HCM7th_SIGNAL_IN parameters)
        {
            for (int i = 0; i <= 8; i++) for (int j = 0; j <= 3; j++) parameters.TimerPhaseAssign[1, i, j] = 0;
            //1
            SetTimerPhaseAssignForCurrentApproach(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2, 5, 2, 12, currentNode, ref parameters);
            //2
            SetTimerPhaseAssignForCurrentApproach(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4, 7, 4, 14, currentNode, ref parameters);
            //3
            SetTimerPhaseAssignForCurrentApproach(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6, 1, 6, 16, currentNode, ref parameters);
            //4
            SetTimerPhaseAssignForCurrentApproach(HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8, 3, 8, 18, currentNode, ref parameters);
        }

        private static bool IsThruMovement(int currentPhaseIndex)
        {
            if (currentPhaseIndex % 2 == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing or split approach puts all three movements on timer min(left, through) with
        /// slot 0 set to the through phase; for example, (1, 6, 16) lands on timer 1. An approach
        /// whose mode matches none of the handled cases stays unassigned.
        /// </summary>
        private static void SetTimerPhaseAssignForCurrentApproach(int localApproachIndex, int leftPhase, int thruPhase, int rightPhase, TSSignal currentNode, ref T_HCM7th_SIGNAL_IN parameters)
        {
            string currentMovement = string.Empty;
            string currentMoveType = string.Empty;
            int phaseId = thruPhase;
            if (leftPhase < thruPhase)
            {
                phaseId = leftPhase;
            }

            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex] == null || SignalHCM7thSupportParseData.IsLocalApproachSplit(localApproachIndex))
            {
                parameters.TimerPhaseAssign[1, phaseId, 0] = thruPhase;
                parameters.TimerPhaseAssign[1, phaseId, 1] = leftPhase;
                parameters.TimerPhaseAssign[1, phaseId, 2] = thruPhase;
                parameters.TimerPhaseAssign[1, phaseId, 3] = rightPhase;
                return;
            }

            SignalHCM7thSupportGeneralInputs.GetCurrentMovementLeftMode(localApproachIndex, ref currentMovement, ref currentMoveType);
            // Permitted is tested on the move type, and the other modes on the movement string.
            // All three movements go on one timer: the through phase if thru − 1 comes first in
            // the ring-barrier table, else thru − 1. For example, through 4 uses timer 4 when
            // phase 3 precedes 4, and timer 3 otherwise.
            if (currentMoveType == "Perm.")
            {
                if (ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode))
                {
                    parameters.TimerPhaseAssign[1, thruPhase, 0] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase, 1] = leftPhase;
                    parameters.TimerPhaseAssign[1, thruPhase, 2] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase, 3] = rightPhase;
                }
                else
                {
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 0] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 1] = leftPhase;
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 2] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 3] = rightPhase;
                }
            }
            else if (currentMovement == "Pr/Pm")
            {
                // Pr/Pm and Prot. are assigned in the same way. Through and right share a timer
                // chosen as in the permitted case. The left gets its own timer, leftPhase if it
                // precedes leftPhase + 1 and leftPhase + 1 otherwise, with slot 0 set to the left
                // phase.
                if (ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode))
                {
                    parameters.TimerPhaseAssign[1, thruPhase, 0] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase, 2] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase, 3] = rightPhase;
                }
                else
                {
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 0] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 2] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 3] = rightPhase;
                }

                if (ArePhasesInAscendingOrderInRIngBarrierStructure(leftPhase, leftPhase + 1, currentNode))
                {
                    parameters.TimerPhaseAssign[1, leftPhase, 0] = leftPhase;
                    parameters.TimerPhaseAssign[1, leftPhase, 1] = leftPhase;
                }
                else
                {
                    parameters.TimerPhaseAssign[1, leftPhase + 1, 0] = leftPhase;
                    parameters.TimerPhaseAssign[1, leftPhase + 1, 1] = leftPhase;
                }
            }
            else if (currentMovement == "Prot.")
            {
                if (ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode))
                {
                    parameters.TimerPhaseAssign[1, thruPhase, 0] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase, 2] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase, 3] = rightPhase;
                }
                else
                {
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 0] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 2] = thruPhase;
                    parameters.TimerPhaseAssign[1, thruPhase - 1, 3] = rightPhase;
                }

                if (ArePhasesInAscendingOrderInRIngBarrierStructure(leftPhase, leftPhase + 1, currentNode))
                {
                    parameters.TimerPhaseAssign[1, leftPhase, 0] = leftPhase;
                    parameters.TimerPhaseAssign[1, leftPhase, 1] = leftPhase;
                }
                else
                {
                    parameters.TimerPhaseAssign[1, leftPhase + 1, 0] = leftPhase;
                    parameters.TimerPhaseAssign[1, leftPhase + 1, 1] = leftPhase;
                }
            }
        }

        /// <summary>
        /// Returns true when firstPhaseIndex appears before secondPhaseIndex in the bar-ring
        /// position table, scanned by i, then j, then rb, each from 1 to 4. It returns false when
        /// secondPhaseIndex is met first. It also returns true when the node, the time plan or
        /// either phase object is missing, or when neither index appears.
        /// </summary>
        private static bool ArePhasesInAscendingOrderInRIngBarrierStructure(int firstPhaseIndex, int secondPhaseIndex, TSSignal currentNode)
        {
            if (currentNode == null) return true;
            if (currentNode.mSignalTimePlan == null) return true;
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[firstPhaseIndex] == null) return true;
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[secondPhaseIndex] == null) return true;

            for (int i = 1; i <= 4; i++)
            {
                for (int j = 1; j <= 4; j++)
                {
                    for (int rb = 1; rb <= 4; rb++)
                    {
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[i, j, rb] == firstPhaseIndex)
                            return true;
                        else if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[i, j, rb] == secondPhaseIndex)
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null if the approach or its lane group for this direction is missing. It also
        /// returns null unless the node sets the internal ring-barrier flag and reports a positive
        /// prime phase id. Otherwise it returns that prime phase's object from the time plan.
        /// </summary>
        private static TSPhase GetCurrentPhase(int currentApproachIndex, DirectionEnum currentPhaseDirection, TSTimePlan currentTimePlan, TSSignal currentNode)
        {
            TSPhase returnresult = null;
            bool flagInternalRingBarrier_IgnoredHere = false;
            int primePhaseId = 0;
            TSLaneGroup realLaneg = null;
            int[,] aMovements = new int[2, 4];
            SIM_ProtPermPhaseType aPermType = SIM_ProtPermPhaseType.SIM_PROTECTED;

            if (currentNode.mApproachs[currentApproachIndex] == null)
            {
                return returnresult;
            }
            else if (currentNode.mApproachs[currentApproachIndex].lngrps[(int)currentPhaseDirection] == null)
            {
                return returnresult;
            }

            primePhaseId = currentNode.GetPrimePhaseId(currentApproachIndex, currentPhaseDirection,
                ref realLaneg, ref aMovements, ref aPermType, ref
                flagInternalRingBarrier_IgnoredHere);

            if (flagInternalRingBarrier_IgnoredHere && primePhaseId > 0)
            {
                returnresult = (TSPhase)currentTimePlan.GetCPhaseObject(primePhaseId);
            }

            return returnresult;
        }

        /// <summary>
        /// Scans timers 1 to 8 but only movement slots 1 to 3, since slot 0 holds a phase. It
        /// returns the highest-numbered timer carrying Mvmt, or 0 if none does.
        /// </summary>
        private static int getTimerNo(int intNo, int Mvmt, T_HCM7th_SIGNAL_IN parameters)
        {
            int returnvalue = 0;
            for (int i = 1; i <= 8; i++)
            {
                for (int j = 1; j <= 3; j++)
                {
                    if (parameters.TimerPhaseAssign[intNo, i, j] == Mvmt)
                    {
                        returnvalue = i;
                    }
                }
            }
            return returnvalue;
        }

        private static bool IsCurrentTimerServingProtPermFromSharedLane(int J, T_HCM7th_SIGNAL_IN parameters)
        {
            bool returnvalue = false;
            if ((string.Compare(parameters.PhaseLeftModeN[1, J], "Pr/Pm") == 0) && (parameters.IntLanesN[1, J] < 1))
            {
                returnvalue = true;
            }

            return returnvalue;
        }
    }
}
