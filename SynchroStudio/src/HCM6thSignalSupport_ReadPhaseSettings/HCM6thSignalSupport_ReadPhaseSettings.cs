/*
 * Reads the phase timing of one signal's current time plan into the HCM 6th-edition signal input,
 * or only validates it. GetPhaseSettings walks movement indices 1 to 8 and finds each movement's
 * phase through its local approach and lane group. It converts step-based timings into the input
 * arrays, then builds the timer-to-movement table and moves left turns from shared Pr/Pm lanes
 * onto the timer of their adjacent movement. viewmodelDoGetPhaseSettings runs the same min-green
 * and pedestrian checks without filling the input. Lane groups and approaches come from static
 * HCM6th parse state keyed only by movement index, while the pedestrian approval flag is read from
 * and written back to the node scenario.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows;

namespace HCM6thSignalSupport_ReadPhaseSettings
{
    public class SignalHCM6thSupportPhaseSettings
    {
        public SignalHCM6thSupportPhaseSettings()
        {
        }

        /// <summary>
        /// Fills intersection row 1 of the phase arrays in parameters and returns an empty string
        /// on success, or when the node has no time plan, in which case parameters are untouched.
        /// On a min-green error it returns the message at once: movements processed so far stay
        /// filled and the timer table is not built. Movements without a lane group, without a
        /// phase, or with an empty PhaseLeftModeN entry are skipped, so PhaseLeftModeN must be
        /// filled before the call.
        /// </summary>
        public static string
        GetPhaseSettings(
          SynNodeSUnit.TSSignal currentNode,
          ref HCM6th.T_HCM6th_SIGNAL_IN parameters,
          bool bShowErr = true)
        {
            string getPhaseSettings = string.Empty;

            // num2 is passed as the prime-phase argument of GetCurrentPhaseRecall2Max, which
            // overwrites it with its own lookup.
            int num2 = 0;
            int curProtPermWithShared = 0;

            SynTimePlansUnit.TSTimePlan tsTimePlan = (SynTimePlansUnit.TSTimePlan)currentNode.GetTimePlan();

            if (tsTimePlan == null)
            {
                return getPhaseSettings;
            }

            // index is both the movement number and the column in every N array; odd indices are
            // left movements and even ones through movements, as IsThruMovement assumes.
            for (int index = 1; index <= 8; ++index)
            {
                if (HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.DoesCurrentLaneGroupExist(index, true))
                {
                    SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(index, true);

                    if (currentLaneGroup != null)
                    {
                        // The local approach for this movement supplies the approach id and the
                        // lane group supplies the direction; GetCurrentPhase returns null unless
                        // the node reports a usable prime phase for that pair.
                        SynPhasesUnit.TSPhase currentPhase = GetCurrentPhase(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupLocalApproachIndex(index)].mApproachId, currentLaneGroup.mLaneGroupDirection, tsTimePlan, currentNode);

                        if (currentPhase != null && parameters.PhaseLeftModeN[1, index] != string.Empty)
                        {
                            parameters.PhasePassTimeN[1, index] = GetCurrentPhasePassTime(currentPhase);

                            parameters.PhaseMaxGreenN[1, index] = GetCurrentPhaseMaxGreen(currentPhase);

                            parameters.PhaseMinGreenN[1, index] = GetCurrentPhaseMinGreen(currentPhase);

                            // Compared in seconds after scaling by SIM_TIME_STEP, so 1.5 fails and
                            // 2.0 passes; the message names the movement index.
                            if (parameters.PhaseMinGreenN[1, index] < 2f)
                            {
                                getPhaseSettings = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(index) + ").";

                                return getPhaseSettings;
                            }

                            // Max green is the split minus yellow and all-red, clamped at zero, so
                            // a split too short to hold its clearance makes any min green of 2 or
                            // more fail here.
                            if (parameters.PhaseMinGreenN[1, index] > (double)parameters.PhaseMaxGreenN[1, index])
                            {
                                getPhaseSettings = "Min green cannot be greater than Max Green.";

                                return getPhaseSettings;
                            }

                            parameters.PhaseYellowN[1, index] = GetCurrentPhaseYellow(currentPhase);

                            // Intergreen is yellow plus red clear in seconds, e.g. 4 s yellow and
                            // 1 s red clear give 5 s.
                            parameters.PhaseIntergreenN[1, index] = GetCurrentPhaseYellow(currentPhase) + GetCurrentPhaseRedClear(currentPhase);

                            parameters.PhaseRedClearN[1, index] = GetCurrentPhaseRedClear(currentPhase);

                            // The approval flag lives on the node scenario so that one clamp of
                            // pedestrian green to max green is remembered across movements and
                            // calls; it is copied into a local, passed by ref and written back.
                            bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                            // This non-interactive variant clamps pedestrian green to max green
                            // whenever it is longer and sets the flag, so this path never prompts
                            // and never yields the not-defined value.
                            float currentPhasePedGreen = modelDoGetCurrentPhasePedGreen(index, currentPhase, parameters.PhaseMaxGreenN[1, index], ref flagUserApprovedReducingPedGreenToBeLessThanMaxGreen);
                            currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                            parameters.PhasePedGreenN[1, index] = currentPhasePedGreen;

                            num2 = 0;

                            // Recall-to-max comes from the time-plan recall of the prime phase,
                            // while PhaseRecallOnN below reads the phase's own recall setting.
                            parameters.PhaseRecall2MaxN[1, index] = GetCurrentPhaseRecall2Max(index, num2, currentPhase, tsTimePlan, currentNode);

                            parameters.PhaseRecall2PedN[1, index] = GetCurrentPhaseRecall2Ped(index, currentPhase);

                            parameters.PhaseRecallOnN[1, index] = GetCurrentPhaseRecallOn(index, currentPhase);

                            parameters.PhaseDualEntryN[1, index] = GetCurrentPhaseDualEntry(currentPhase);

                            parameters.PhaseGapOutN[1, index] = 0;

                            parameters.PhaseDallasN[1, index] = GetCurrentPhaseDallas(index, currentNode);

                            // GetCurrentTimerProtPermWithShared yields 0, so this entry starts at
                            // 0 and becomes non-zero only in the shared-lane pass after the timer
                            // table is built.
                            parameters.TimerProtPermWithShared[1, index] = GetCurrentTimerProtPermWithShared(index, currentNode, parameters);
                        }
                    }
                }
            }

            // The timer table is rebuilt from scratch for every approach after the movement loop,
            // because the shared-lane pass below reads it and must see all assignments.
            GetCurrentTimerPhaseAssign(currentNode, ref parameters);

            // Timers are taken in pairs (1,2), (3,4), (5,6), (7,8); num is the odd member, e.g. i
            // = 3 gives timers 5 and 6.
            for (int i = 1; i <= 4; i++)
            {
                int num = i * 2 - 1;

                // A pair is rewritten only when the odd movement's left mode is "Pr/Pm" and its
                // IntLanesN entry is below 1.
                if (IsCurrentTimerServingProtPermFromSharedLane(num, parameters))
                {
                    // Which timer of the pair holds the left movement in slot 1 depends on ring
                    // order, matching SetTimerPhaseAssignForCurrentApproach: timer num when num is
                    // met first in the ring-barrier scan, otherwise num + 1.
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(num, num + 1, currentNode))
                    {
                        // Worked case: num = 1 with timer 1 holding left movement 1;
                        // getAdjacentMvmt gives 6, getTimerNo finds the timer whose slots 1 to 3
                        // hold 6, that timer's slot 1 becomes 1, timer 1 loses slots 0 and 1, and
                        // TimerProtPermWithShared for that timer records 1.
                        curProtPermWithShared = parameters.TimerPhaseAssign[1, num, 1];

                        int adjacentMvmt = HCM6thSignalSupport_ReadPhaseSettingsUnit.getAdjacentMvmt(curProtPermWithShared);

                        // getTimerNo returns 0 when no timer holds the adjacent movement, and the
                        // writes below then land in row 0 of the table.
                        int timerNo = getTimerNo(1, adjacentMvmt, parameters);

                        parameters.TimerPhaseAssign[1, timerNo, 1] = curProtPermWithShared;

                        // Only slots 0 and 1 of the source timer are cleared; its slots 2 and 3
                        // keep whatever they held.
                        parameters.TimerPhaseAssign[1, num, 0] = 0;

                        parameters.TimerPhaseAssign[1, num, 1] = 0;

                        parameters.TimerProtPermWithShared[1, timerNo] = num;
                    }
                    else
                    {
                        // Mirror of the branch above for the case where timer num + 1 holds the
                        // left movement, so num + 1 is what gets recorded in
                        // TimerProtPermWithShared.
                        curProtPermWithShared = parameters.TimerPhaseAssign[1, num + 1, 1];

                        int adjacentMvmt = HCM6thSignalSupport_ReadPhaseSettingsUnit.getAdjacentMvmt(curProtPermWithShared);

                        int timerNo = getTimerNo(1, adjacentMvmt, parameters);

                        parameters.TimerPhaseAssign[1, timerNo, 1] = curProtPermWithShared;

                        parameters.TimerPhaseAssign[1, num + 1, 0] = 0;

                        parameters.TimerPhaseAssign[1, num + 1, 1] = 0;

                        parameters.TimerProtPermWithShared[1, timerNo] = num + 1;
                    }
                }
            }

            // Reached with an empty string when every checked movement passed both min-green
            // rules.
            return getPhaseSettings;
        }

        /// <summary>
        /// Check-only pass: returns false with aDlgMsg set on the first failure and true otherwise,
        /// without filling any HCM input array. Its one write is the pedestrian approval flag
        /// copied back to the node scenario, which the helper it calls leaves unchanged.
        /// </summary>
        public static bool viewmodelDoGetPhaseSettings(SynNodeSUnit.TSSignal currentNode, out string aDlgMsg, bool bShowErr = true)
        {
            SynPhasesUnit.TSPhase currentPhase;

            float num3 = 0f;

            float result = 0f;

            // Sized like the HCM input arrays; only rows 0 and 1, columns 0 to 8, are initialised
            // before GetPhaseLeftModeN fills it, and only row 1 is read below.
            string[,] strArray = new string[HCM6th.T_HCM6th_SIGNAL_IN.rMaxNumberOfIntersections + 1, HCM6th.T_HCM6th_SIGNAL_IN.r8 + 1];

            bool flag = true;

            aDlgMsg = string.Empty;

            SynTimePlansUnit.TSTimePlan timePlan = (SynTimePlansUnit.TSTimePlan)currentNode.GetTimePlan();

            if (timePlan == null)
            {
                aDlgMsg = "Time Plan not provided";

                return false;
            }

            for (int index1 = 0; index1 <= 1; ++index1)
            {
                for (int index2 = 0; index2 <= 8; ++index2)
                {
                    strArray[index1, index2] = string.Empty;
                }
            }

            HCM6thSignalSupport_ReadGeneralInputs.SignalHCM6thSupportGeneralInputs.GetPhaseLeftModeN(ref strArray);

            for (int index = 1; index <= 8; ++index)
            {
                if (HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.DoesCurrentLaneGroupExist(index, true))
                {
                    SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(index, true);

                    if (currentLaneGroup != null)
                    {
                        currentPhase = GetCurrentPhase(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupLocalApproachIndex(index)].mApproachId, currentLaneGroup.mLaneGroupDirection, timePlan, currentNode);

                        // Same skip rule as GetPhaseSettings: a movement is checked only if it has
                        // a phase and a non-empty left mode.
                        if (currentPhase != null && !(strArray[1, index] == string.Empty))
                        {
                            // Same min-green rules as GetPhaseSettings, but the values are
                            // computed straight from the phase rather than read from parameters.
                            if (GetCurrentPhaseMinGreen(currentPhase) < 2f)
                            {
                                aDlgMsg = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(index) + ").";
                                return false;
                            }

                            if (GetCurrentPhaseMinGreen(currentPhase) > GetCurrentPhaseMaxGreen(currentPhase))
                            {
                                aDlgMsg = "Min green cannot be greater than Max Green.";
                                return false;
                            }

                            bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;

                            // Unlike the model path, this helper does not clamp when the flag is
                            // unset: it returns false and leaves the flag as it was, so the caller
                            // can ask the user first.
                            bool flag2 = viewmodelDoGetCurrentPhasePedGreen1(index, currentPhase, GetCurrentPhaseMaxGreen(currentPhase), ref flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, ref aDlgMsg, ref result);
                            
                            currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;

                            if (!flag2)
                            {
                                // The helper's longer OK/Cancel text is replaced here by this
                                // shorter message before returning.
                                aDlgMsg = "Pedestrian Green has to be less than Phase Max Green.";
                                return false;
                            }
                        }
                    }
                }
            }

            // flag is never changed, so reaching here yields true.
            return flag;
        }

        /// <summary>
        /// Maps a movement index to the node's prime phase id for its approach and lane-group
        /// direction. It returns HCM6th_NOT_DEFINED when the node is null, the approach id is
        /// outside 1 to 9, or the direction's byte value is outside 2 to 6.
        /// </summary>
        private static int GetPrimePhaseIndex(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            int pPrimePhaseIndex = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED;

            bool aSetBackSimultaneousPhaseRequired = false;

            int intApproachId = 0;

            SynApproachsUnit.TSLaneGroup pLaneGroup = null;

            GrapHelpUnit.DirectionEnum pLaneGroupDirection = GrapHelpUnit.DirectionEnum.LN_NONE;

            int[,] lPhaseMask = new int[2, 4];

            GrapHelpUnit.SIM_ProtPermPhaseType lProtPermPhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;

            if (currentNode == null)
            {
                return pPrimePhaseIndex;
            }
            
            intApproachId = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId;

            if (intApproachId < 1 || intApproachId > 9)
            {
                return pPrimePhaseIndex;
            }
            
            pLaneGroupDirection = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(currentPhaseIndex, true).mLaneGroupDirection;

            if ((byte)pLaneGroupDirection < 2 || (byte)pLaneGroupDirection > 6)
            {
                return pPrimePhaseIndex;
            }

            // GetPrimePhaseId also fills lane group, phase mask, protected/permitted type and the
            // simultaneous-phase flag, none of which are used here.
            pPrimePhaseIndex = currentNode.GetPrimePhaseId(intApproachId, pLaneGroupDirection, ref pLaneGroup, ref lPhaseMask, ref lProtPermPhaseType, ref aSetBackSimultaneousPhaseRequired);

            return pPrimePhaseIndex;
        }

        /// <summary>
        /// Each timing getter reads a phase field counted in simulation steps and multiplies it by
        /// SIM_TIME_STEP; a null phase gives 0.
        /// </summary>
        private static float GetCurrentPhasePassTime(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0f;
            }

            return (float)(currentPhase.mVehicleExtension10 * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseMaxGreen(SynPhasesUnit.TSPhase currentPhase)
        {
            float pMaxGreen = 0f;

            if (currentPhase == null)
            {
                return pMaxGreen;
            }

            // E.g. a max split of 300 steps with 40 steps of yellow and 20 of all-red leaves 240
            // steps, times SIM_TIME_STEP; a negative result is clamped to 0.
            pMaxGreen = (float)((currentPhase.fmaxSplit - currentPhase.mPhaseYellowTime - currentPhase.mPhaseAllRedtime) * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);

            if (pMaxGreen < 0.0)
            {
                pMaxGreen = 0.0f;
            }
            return pMaxGreen;
        }

        private static float GetCurrentPhaseMinGreen(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0f;
            }

            return (float)(currentPhase.mPhaseMinGreen * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseYellow(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0f;
            }

            return (float)(currentPhase.mPhaseYellowTime * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseRedClear(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0f;
            }

            return (float)(currentPhase.mPhaseAllRedtime * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Interactive pedestrian-green getter. Only even (through) movements get a value: walk
        /// plus flashing don't-walk in steps when the phase is a pedestrian phase, otherwise 0. A
        /// value above max green is clamped at once if the flag is already set; if not, the user is
        /// asked, or Cancel is assumed when bShowErr is false.
        /// </summary>
        private static float GetCurrentPhasePedGreen(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, bool bShowErr = true)
        {
            float pCurrentPhasePedGreen = 0f;

            if (!IsThruMovement(currentPhaseIndex))
            {
                return 0f;
            }
            
            if (currentPhase.mIsPedestrianPhase)
            {
                pCurrentPhasePedGreen = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);
            }

            if (pCurrentPhasePedGreen > (double)currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    MessageBoxResult result2;
                    
                    if (bShowErr)
                    {
                        result2 = System.Windows.MessageBox.Show("Pedestrian interval has to be less than phase max green. Press OK to reduce pedestrian interval to phase max green, Cancel to review.", "Warning", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation);
                    }
                    else
                    {
                        result2 = MessageBoxResult.Cancel;
                    }
                        
                    // Cancel returns HCM6th_NOT_DEFINED instead of a time and leaves the flag
                    // unset, so the next over-long movement asks again.
                    if (result2 == MessageBoxResult.Cancel)
                    {
                        pCurrentPhasePedGreen = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED;
                        return pCurrentPhasePedGreen;
                    }
                    // OK records the approval so later movements clamp without asking, and marks
                    // the phase's network as changed.
                    flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                    ((SynchroStudio.Models.V12.Core.TCNetwork)currentPhase.mPhaseNet).mNetworkIsChanged = true;
                    pCurrentPhasePedGreen = currentPhaseMaxGreenN;
                }
                else
                {
                    pCurrentPhasePedGreen = currentPhaseMaxGreenN;
                }
            }
            return pCurrentPhasePedGreen;
        }

        /// <summary>
        /// Same rules as GetCurrentPhasePedGreen without the prompt: a pedestrian green longer than
        /// max green is always clamped, and a clamp while the flag is unset sets it and marks the
        /// network changed. E.g. 30 s of walk plus flashing don't-walk against 25 s max green
        /// returns 25.
        /// </summary>
        private static float modelDoGetCurrentPhasePedGreen(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
        {
            float pCurrentPhasePedGreen = 0f;

            if (!IsThruMovement(currentPhaseIndex))
            {
                return 0f;
            }

            if (currentPhase.mIsPedestrianPhase)
            {
                pCurrentPhasePedGreen = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);
            }
                        
            if (pCurrentPhasePedGreen > (double)currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                    ((SynchroStudio.Models.V12.Core.TCNetwork)currentPhase.mPhaseNet).mNetworkIsChanged = true;
                    pCurrentPhasePedGreen = currentPhaseMaxGreenN;
                }
                else
                {
                    pCurrentPhasePedGreen = currentPhaseMaxGreenN;
                }
            }
            return pCurrentPhasePedGreen;
        }

        /// <summary>
        /// aResult receives the pedestrian green in seconds, 0 for odd movements or non-pedestrian
        /// phases. The method returns false with the prompt text only when that value exceeds max
        /// green and the flag is unset; with the flag set it clamps aResult and returns true. The
        /// flag itself is never written.
        /// </summary>
        private static bool viewmodelDoGetCurrentPhasePedGreen1(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, ref string aMsgDlg, ref float aResult)
        {
            aMsgDlg = string.Empty;

            aResult = 0f;

            if (!IsThruMovement(currentPhaseIndex))
            {
                return true;
            }

            if (currentPhase.mIsPedestrianPhase)
            {
                aResult = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnit.GrapHelpUnitUnit.SIM_TIME_STEP);
            }

            if (aResult > (double)currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    aMsgDlg = "Pedestrian interval has to be less than phase max green. Press OK to reduce pedestrian interval to phase max green, Cancel to review.";
                    return false;
                }
                aResult = currentPhaseMaxGreenN;
            }
            return true;
        }

        /// <summary>
        /// Turns the time-plan recall of the movement's prime phase into 1 or 0: 1 for MAX_RECALL;
        /// 0 for value 0, MIN_RECALL and PED_RECALL; for any other recall value, 1 for even
        /// (through) movements and 0 for odd ones.
        /// </summary>
        private static int GetCurrentPhaseRecall2Max(int currentPhaseIndex, int currentPrimePhaseIndex, SynPhasesUnit.TSPhase currentPhase, SynTimePlansUnit.TSTimePlan currentTimePlan, SynNodeSUnit.TSSignal currentNode)
        {
            int num = 0;

            SynchroStudio.Models.V12.Core.SIM_RecallTypeEnum sIM_RecallTypeEnum = SynchroStudio.Models.V12.Core.SIM_RecallTypeEnum.NO_RECALL;

            if (currentPhase == null)
            {
                return 0;
            }

            if (currentTimePlan == null)
            {
                return 0;
            }

            // The caller's currentPrimePhaseIndex argument is replaced here before use.
            currentPrimePhaseIndex = GetPrimePhaseIndex(currentPhaseIndex, currentNode);

            sIM_RecallTypeEnum = currentTimePlan.GetRecall(currentPrimePhaseIndex);

            if ((byte)sIM_RecallTypeEnum == 0)
            {
                num = 0;
            }
            else if (sIM_RecallTypeEnum == SynchroStudio.Models.V12.Core.SIM_RecallTypeEnum.MIN_RECALL)
            {
                num = 0;
            }
            else if (sIM_RecallTypeEnum == SynchroStudio.Models.V12.Core.SIM_RecallTypeEnum.MAX_RECALL)
            {
                num = 1;
            }
            else if (sIM_RecallTypeEnum == SynchroStudio.Models.V12.Core.SIM_RecallTypeEnum.PED_RECALL)
            {
                num = 0;
            }
            else if (IsThruMovement(currentPhaseIndex))
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            return num;
        }

        /// <summary>
        /// Yields 0 for every input.
        /// </summary>
        private static int GetCurrentPhaseRecall2Ped(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }
            IsThruMovement(currentPhaseIndex);
            return 0;
        }

        /// <summary>
        /// Reads the phase's own recall rather than the time plan's: 1 only for MIN_RECALL.
        /// </summary>
        private static int GetCurrentPhaseRecallOn(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase)
        {
            int num = 0;
            if (currentPhase == null)
            {
                return 0;
            }
            if (currentPhase.mPhaseRecall == SynchroStudio.Models.V12.Core.SIM_RecallTypeEnum.MIN_RECALL)
            {
                num = 1;
            }
            return num;
        }

        /// <summary>
        /// 1 when the phase allows dual entry, else 0; the phase must not be null.
        /// </summary>
        private static int GetCurrentPhaseDualEntry(SynPhasesUnit.TSPhase currentPhase)
        {
            int num = 0;
            if (currentPhase.mPhaseDualEntry)
            {
                num = 1;
            }
            return num;
        }

        /// <summary>
        /// Each movement is tied to one local approach: 2 and 5 to the approach with phase 2, 4 and
        /// 7 to phase 4, 6 and 1 to phase 6, 8 and 3 to phase 8; any other index gives 0.
        /// </summary>
        private static int GetCurrentPhaseDallas(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            int pDallas = 0;

            if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
            {
                pDallas = GetDallasPhasing(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
            {
                pDallas = GetDallasPhasing(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
            {
                pDallas = GetDallasPhasing(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
            {
                pDallas = GetDallasPhasing(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8, currentPhaseIndex, currentNode);
            }
            return pDallas;
        }

        /// <summary>
        /// Returns 1 when the given local approach has a left lane group, maps to a defined
        /// approach index on the node, and that lane group's turn type there is permitted or
        /// permitted-plus-protected; otherwise 0.
        /// </summary>
        private static int GetDallasPhasing(int currentIndexOfMajor, int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            int num = 0;
            int num2 = 0;
            GrapHelpUnit.DirectionEnum directionEnum = GrapHelpUnit.DirectionEnum.LN_NONE;

            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[currentIndexOfMajor] == null)
            {
                return 0;
            }

            num2 = HCM6thSignalSupport_NodeCompliance.SignalHCM6thSupportNodeCompliance.GetApproachIndex(currentIndexOfMajor, currentNode);
            
            if (num2 == HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED)
            {
                return 0;
            }

            directionEnum = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[currentIndexOfMajor].mLaneGroupDirection;
            
            if (currentNode.GetLaneGroupTurnType(num2, directionEnum) == GrapHelpUnit.SIM_TurnTypeEnum.D_PERM_TURN_TYPE || currentNode.GetLaneGroupTurnType(num2, directionEnum) == GrapHelpUnit.SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE)
            {
                num = 1;
            }
            return num;
        }

        /// <summary>
        /// Yields 0 for every input; TimerProtPermWithShared entries become non-zero only in the
        /// shared-lane pass of GetPhaseSettings.
        /// </summary>
        private static int GetCurrentTimerProtPermWithShared(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode, HCM6th.T_HCM6th_SIGNAL_IN parameters)
        {
            int num = 0;

            return num;
        }

        /// <summary>
        /// Clears timers 0 to 8, slots 0 to 3, for intersection row 1, then gives each approach its
        /// left, through and right codes; right turns are coded as the through number plus 10 (12,
        /// 14, 16, 18), which getAdjacentMvmt maps back by subtracting 10.
        /// </summary>
        private static void GetCurrentTimerPhaseAssign(SynNodeSUnit.TSSignal currentNode, ref HCM6th.T_HCM6th_SIGNAL_IN parameters)
        {
            for (int i = 0; i <= 8; i++)
            {
                for (int j = 0; j <= 3; j++)
                {
                    parameters.TimerPhaseAssign[1, i, j] = 0;
                }
            }

            SetTimerPhaseAssignForCurrentApproach(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2, 5, 2, 12, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4, 7, 4, 14, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6, 1, 6, 16, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8, 3, 8, 18, currentNode, ref parameters);
        }

        /// <summary>
        /// Any even number counts as through, including 0 or 12; odd numbers count as left
        /// movements.
        /// </summary>
        private static bool IsThruMovement(int currentPhaseIndex)
        {
            if (currentPhaseIndex % 2 == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one approach's movements into the timer table, where slot 0 is the phase the
        /// timer serves and slots 1, 2 and 3 hold the left, through and right codes. Which timer of
        /// each pair is used follows the ring-barrier order from
        /// ArePhasesInAscendingOrderInRIngBarrierStructure. Mode strings other than the three
        /// tested leave this approach's rows untouched.
        /// </summary>
        private static void SetTimerPhaseAssignForCurrentApproach(int localApproachIndex, int leftPhase, int thruPhase, int rightPhase, SynNodeSUnit.TSSignal currentNode, ref HCM6th.T_HCM6th_SIGNAL_IN parameters)
        {
            string empty = string.Empty;

            string empty2 = string.Empty;

            // num is the lower of the left and through numbers, e.g. 5 and 2 give timer 2, 1 and 6
            // give timer 1.
            int num = thruPhase;

            if (leftPhase < thruPhase)
            {
                num = leftPhase;
            }

            // A missing or split approach puts all three movements on that single timer with the
            // through phase in slot 0.
            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[localApproachIndex] == null || HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.IsLocalApproachSplit(localApproachIndex))
            {
                parameters.TimerPhaseAssign[1, num, 0] = thruPhase;

                parameters.TimerPhaseAssign[1, num, 1] = leftPhase;

                parameters.TimerPhaseAssign[1, num, 2] = thruPhase;

                parameters.TimerPhaseAssign[1, num, 3] = rightPhase;

                return;
            }

            // The two strings returned for this approach are compared against "Perm.", "Pr/Pm" and
            // "Prot."; the "Perm." test on the second string is made first.
            HCM6thSignalSupport_ReadGeneralInputs.SignalHCM6thSupportGeneralInputs.GetCurrentMovementLeftMode(localApproachIndex, ref empty, ref empty2);

            if (empty2 == "Perm.")
            {
                // All three movements share one timer: timer thruPhase when thruPhase - 1 is met
                // first in the ring-barrier scan, else timer thruPhase - 1. E.g. for the phase 2
                // approach with 1 scanned before 2, timer 2 gets 2, 5, 2, 12.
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
            else if (empty == "Pr/Pm")
            {
                // Through and right go on one timer of the (thruPhase - 1, thruPhase) pair, with
                // slot 1 of that timer left unset; the left goes on its own timer below.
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

                // E.g. for the phase 2 approach, left movement 5 goes to timer 5 when 5 is scanned
                // before 6, otherwise to timer 6.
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
            else if (empty == "Prot.")
            {
                // Placement here is the same as in the Pr/Pm branch; only the shared-lane pass in
                // GetPhaseSettings treats Pr/Pm differently.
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
        /// Returns whether firstPhaseIndex is met before secondPhaseIndex when the ring-barrier
        /// position table is scanned with the first index outermost: [1,1,1], [1,1,2], then on to
        /// [1,2,1]. A null node, null time plan, or a missing phase object for either index gives
        /// true, as does a table that holds neither phase.
        /// </summary>
        private static bool ArePhasesInAscendingOrderInRIngBarrierStructure(int firstPhaseIndex, int secondPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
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

            // The first match of either phase decides, so a phase listed twice counts only at its
            // first position.
            for (int index1 = 1; index1 <= 4; ++index1)
            {
                for (int index2 = 1; index2 <= 4; ++index2)
                {
                    for (int index3 = 1; index3 <= 4; ++index3)
                    {
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[index1, index2, index3] == firstPhaseIndex)
                        {
                            return true;
                        }
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[index1, index2, index3] == secondPhaseIndex)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the time-plan phase object for an approach and lane-group direction, or null
        /// when the approach or its lane group (indexed by the direction's byte value) is missing,
        /// the prime phase id is not positive, or GetPrimePhaseId leaves its simultaneous-phase
        /// flag false.
        /// </summary>
        private static SynPhasesUnit.TSPhase GetCurrentPhase(int currentApproachIndex, GrapHelpUnit.DirectionEnum currentPhaseDirection, SynTimePlansUnit.TSTimePlan currentTimePlan, SynNodeSUnit.TSSignal currentNode)
        {
            SynPhasesUnit.TSPhase pPhase = null;

            bool pSetBackSimultaneousPhaseRequired = false;

            int pPrimeIndex = 0;

            SynApproachsUnit.TSLaneGroup pLaneGroup = null;

            int[,] lPhaseMask = new int[2, 4];

            GrapHelpUnit.SIM_ProtPermPhaseType lProtPermPhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;

            if (currentNode.mApproachs[currentApproachIndex] == null)
            {
                return pPhase;
            }

            if (currentNode.mApproachs[currentApproachIndex].lngrps[(int)(byte)currentPhaseDirection] == null)
            {
                return pPhase;
            }

            pPrimeIndex = currentNode.GetPrimePhaseId(currentApproachIndex, currentPhaseDirection, ref pLaneGroup, ref lPhaseMask, ref lProtPermPhaseType, ref pSetBackSimultaneousPhaseRequired);

            if (pSetBackSimultaneousPhaseRequired && pPrimeIndex > 0)
            {
                pPhase = (SynPhasesUnit.TSPhase)currentTimePlan.GetCPhaseObject(pPrimeIndex);
            }

            return pPhase;
        }

        /// <summary>
        /// Searches slots 1 to 3 of timers 1 to 8 for Mvmt; slot 0 is not searched. The loop keeps
        /// going after a match, so the highest matching timer wins, and 0 means no match.
        /// </summary>
        private static int getTimerNo(int intNo, int Mvmt, HCM6th.T_HCM6th_SIGNAL_IN parameters)
        {
            int num = 0;

            for (int i = 1; i <= 8; i++)
            {
                for (int j = 1; j <= 3; j++)
                {
                    if (parameters.TimerPhaseAssign[intNo, i, j] == Mvmt)
                    {
                        num = i;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// True when string.Compare finds movement J's left mode equal to "Pr/Pm" and its IntLanesN
        /// value is below 1.
        /// </summary>
        private static bool IsCurrentTimerServingProtPermFromSharedLane(int J, HCM6th.T_HCM6th_SIGNAL_IN parameters)
        {
            bool flag = false;

            if (string.Compare(parameters.PhaseLeftModeN[1, J], "Pr/Pm") == 0 && parameters.IntLanesN[1, J] < 1)
            {
                flag = true;
            }
            return flag;
        }
    }
}
