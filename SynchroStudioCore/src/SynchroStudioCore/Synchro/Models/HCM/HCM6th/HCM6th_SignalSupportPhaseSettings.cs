/*
 * Copies a signal node's time-plan phase timing into the HCM 6th edition signal input structure
 * and checks that timing along the way. GetPhaseSettings walks phase slots 1 to 8 and resolves
 * each one to a TSPhase through its approach's prime phase. It scales the raw phase fields by
 * SIM_TIME_STEP into green, clearance, pedestrian, recall and Dallas values. It then builds
 * TimerPhaseAssign from each approach's left-turn mode and ring-barrier order, and finally moves
 * shared-lane protected-permitted left turns onto the adjacent through timer.
 * viewmodelDoGetPhaseSettings runs the same min, max and pedestrian checks without writing the
 * structure and returns a message for the dialog. Both read the scenario's flag approving
 * pedestrian green reduction and write it back.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    /// <summary>
    /// Stateless holder of static routines; the instance constructor creates nothing that any
    /// method uses, and every method receives the node, node data and parameter structure it needs.
    /// </summary>
    public class HCM6th_SignalSupportPhaseSettings
    {
        #region Constructors
        public HCM6th_SignalSupportPhaseSettings() { }
        #endregion

        #region Public methods
        /// <summary>
        /// Fills row 1 of the parameter arrays for each phase slot that has a lane group, a
        /// resolvable phase and a non-empty left mode, then rebuilds TimerPhaseAssign. Returns an
        /// empty string on success, or the first validation message. On an error the phases before
        /// the failing one are already written and the timer assignment step is skipped.
        /// PhaseLeftModeN must already be filled in parameters by the caller, because slots whose
        /// left mode is empty are skipped.
        /// </summary>
        public static string GetPhaseSettings(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters, bool bShowErr = true)
        {
            string DlgMsg = string.Empty;
            // J holds the phase slot in the first loop and is reused as a timer number in the
            // shared-lane loop.
            int J = 0;
            int io_iSplit = 0;
            TSTimePlan currentTimePlan;
            TSPhase currentPhase = null;
            float io_fPedGreen = 0;
            int io_iLaneGrpGapOut = 0;
            int i = 0;
            int intMvmt = 0;
            int intA = 0;
            int intPh = 0;

            // With no time plan there is nothing to read, so an empty message is returned and
            // parameters are left unchanged, which looks the same as success to the caller.
            currentTimePlan = (TSTimePlan)currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                return DlgMsg;
            }

            for (J = 1; J <= 8; J++)
            {
                if (SignalHCM6thSupportParseData.DoesCurrentLaneGroupExist(nodeData, J, true))
                {
                    var CurrentLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, J, true);
                    if (CurrentLaneGroup == null)
                    {
                        continue;
                    }
                    // The approach for slot J comes from the local approach lookup, and the lane
                    // group direction picks which prime phase of that approach supplies the
                    // timing.
                    currentPhase = GetCurrentPhase(nodeData.HCM6th_localApproaches[SignalHCM6thSupportParseData.LookupLocalApproachIndex(J)].mApproachId, CurrentLaneGroup.mLaneGroupDirection, currentTimePlan, currentNode);
                    if (currentPhase == null)
                    {
                        continue;
                    }
                    // Slots with no left mode are skipped without writing any value, so their
                    // entries keep whatever the caller put there.
                    if (parameters.PhaseLeftModeN[1, J] == string.Empty)
                    {
                        continue;
                    }
                    parameters.PhasePassTimeN[1, J] = GetCurrentPhasePassTime(currentPhase);
                    parameters.PhaseMaxGreenN[1, J] = GetCurrentPhaseMaxGreen(currentPhase);
                    parameters.PhaseMinGreenN[1, J] = GetCurrentPhaseMinGreen(currentPhase);
                    // Min green is checked before max green is compared, so a phase with a min of
                    // 1 s and a max of 0 s reports the two-second message rather than the ordering
                    // message.
                    if (parameters.PhaseMinGreenN[1, J] < 2)
                    {
                        DlgMsg = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(J) + ").";
                        return DlgMsg;
                    }
                    if (parameters.PhaseMinGreenN[1, J] > parameters.PhaseMaxGreenN[1, J])
                    {
                        DlgMsg = "Min green cannot be greater than Max Green.";
                        return DlgMsg;
                    }
                    parameters.PhaseYellowN[1, J] = GetCurrentPhaseYellow(currentPhase);
                    // Intergreen is yellow plus red clear, for example 4 s yellow and 1 s all-red
                    // give 5 s.
                    parameters.PhaseIntergreenN[1, J] = GetCurrentPhaseYellow(currentPhase) + GetCurrentPhaseRedClear(currentPhase);
                    parameters.PhaseRedClearN[1, J] = GetCurrentPhaseRedClear(currentPhase);
                    // The scenario flag is copied to a local, passed by ref so the clamping
                    // routine can set it, and then written back so any approval persists on the
                    // scenario.
                    bool bDummy = currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    io_fPedGreen = modelDoGetCurrentPhasePedGreen(J, currentPhase, parameters.PhaseMaxGreenN[1, J], ref bDummy); currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = bDummy;
                    parameters.PhasePedGreenN[1, J] = io_fPedGreen;
                    // The value passed here is replaced inside GetCurrentPhaseRecall2Max by the
                    // prime phase index it looks up itself.
                    io_iSplit = 0;
                    parameters.PhaseRecall2MaxN[1, J] = GetCurrentPhaseRecall2Max(nodeData, J, io_iSplit, currentPhase, currentTimePlan, currentNode);
                    parameters.PhaseRecall2PedN[1, J] = GetCurrentPhaseRecall2Ped(J, currentPhase);
                    parameters.PhaseRecallOnN[1, J] = GetCurrentPhaseRecallOn(J, currentPhase);
                    parameters.PhaseDualEntryN[1, J] = GetCurrentPhaseDualEntry(currentPhase);
                    // io_iLaneGrpGapOut is not assigned anywhere in this method, so PhaseGapOutN
                    // receives its initial value of 0.
                    parameters.PhaseGapOutN[1, J] = io_iLaneGrpGapOut;
                    parameters.PhaseDallasN[1, J] = GetCurrentPhaseDallas(nodeData, J, currentNode);
                    parameters.TimerProtPermWithShared[1, J] = GetCurrentTimerProtPermWithShared(J, currentNode, parameters);
                }
            }

            //------------------------------------------------------------
            // Fill in CTimerPhaseAssign
            //------------------------------------------------------------
            GetCurrentTimerPhaseAssign(nodeData, currentNode, ref parameters);

            // to reflect change with shared lane on which phase will be the same as adjacent 
            for (intA = 1; intA <= 4; intA++)
            {
                // intPh takes the odd slots 1, 3, 5 and 7, which IsThruMovement treats as the
                // left-turn phases.
                intPh = intA * 2 - 1;
                // This requires TimerPhaseAssign to be built already, because the left movement is
                // read from slot 1 of the timer that SetTimerPhaseAssignForCurrentApproach chose
                // for it.
                if (IsCurrentTimerServingProtPermFromSharedLane(intPh, parameters))
                {
                    // The branch mirrors the placement rule for Pr/Pm left turns: the left
                    // movement sits on timer intPh when intPh comes first in the ring-barrier
                    // order, and on timer intPh + 1 otherwise.
                    if (ArePhasesInAscendingOrderInRIngBarrierStructure(intPh, intPh + 1, currentNode))
                    {
                        i = parameters.TimerPhaseAssign[1, intPh, 1];
                        intMvmt = HCM_SignalSupport_ReadPhaseSettingsUnitBase.getAdjacentMvmt(i);
                        // getTimerNo returns 0 when no timer carries the adjacent movement, and
                        // then the left movement is written into timer row 0.
                        J = getTimerNo(1, intMvmt, parameters);
                        parameters.TimerPhaseAssign[1, J, 1] = i;
                        // get rid of left turn on opposite ring
                        parameters.TimerPhaseAssign[1, intPh, 0] = 0;
                        parameters.TimerPhaseAssign[1, intPh, 1] = 0;
                        parameters.TimerProtPermWithShared[1, J] = intPh;
                    }
                    else
                    {
                        i = parameters.TimerPhaseAssign[1, intPh + 1, 1];
                        intMvmt = HCM_SignalSupport_ReadPhaseSettingsUnitBase.getAdjacentMvmt(i);
                        J = getTimerNo(1, intMvmt, parameters);
                        parameters.TimerPhaseAssign[1, J, 1] = i;
                        // get rid of left turn on opposite ring
                        parameters.TimerPhaseAssign[1, intPh + 1, 0] = 0;
                        parameters.TimerPhaseAssign[1, intPh + 1, 1] = 0;
                        parameters.TimerProtPermWithShared[1, J] = intPh + 1;
                    }
                }
            }

            return DlgMsg;
        }

        #region Function for viewmodel phase settings save button click
        /// <summary>
        /// Runs when the phase settings dialog is saved and checks min green, max green and
        /// pedestrian green for each active phase without changing the parameter structure. Returns
        /// false at the first failing phase, with aDlgMsg holding the message to show. Unlike
        /// GetPhaseSettings, it builds its own left-mode table from node data instead of relying on
        /// the caller.
        /// </summary>
        public static bool viewmodelDoGetPhaseSettings(HCM6th_SignalNodeData nodeData, TSSignal currentNode, out string aDlgMsg, bool bShowErr = true)
        {
            int J;
            TSPhase currentPhase;
            float io_iPedGreen = 0;
            float currentPhasePedGreen = 0;

            // Pedestrian Settings
            string[,] strPhaseLeftModeN = new string[HCM6th_SIGNAL_IN.rMaxNumberOfIntersections + 1, HCM6th_SIGNAL_IN.r8 + 1];
            float currentPhaseMaxGreenN;
            bool success = true;

            aDlgMsg = string.Empty;
            //Get the current time plan
            TSTimePlan currentTimePlan = (TSTimePlan)currentNode.GetTimePlan();
            if (currentTimePlan == null)
            {
                aDlgMsg = "Time Plan not provided";
                return false;
            }
            // Clears rows 0 and 1 and columns 0 to 8 before GetPhaseLeftModeN fills them, so a
            // slot the lookup does not set stays empty and is skipped below. This relies on the
            // array having at least two rows and nine columns.
            for (int intLeadLag = 0; intLeadLag <= 1; intLeadLag++)
            {
                for (J = 0; J <= 8; J++)
                {
                    strPhaseLeftModeN[intLeadLag, J] = string.Empty;
                }
            }

            HCM6th_SignalSupportGeneralInputs.GetPhaseLeftModeN(nodeData, ref strPhaseLeftModeN);

            for (J = 1; J <= 8; J++)
            {
                if (SignalHCM6thSupportParseData.DoesCurrentLaneGroupExist(nodeData, J, true))
                {
                    var CurrentLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, J, true);
                    if (CurrentLaneGroup == null)
                        continue;
                    currentPhase = GetCurrentPhase(nodeData.HCM6th_localApproaches[SignalHCM6thSupportParseData.LookupLocalApproachIndex(J)].mApproachId, CurrentLaneGroup.mLaneGroupDirection, currentTimePlan, currentNode);
                    if (currentPhase == null)
                    {
                        continue;
                    }
                    if (strPhaseLeftModeN[1, J] == string.Empty)
                    {
                        continue;
                    }
                    // The limits are read straight from the phase each time, so they match what
                    // GetPhaseSettings would store: min green is the raw min times the time step,
                    // and max green is the split minus yellow and all-red.
                    if (GetCurrentPhaseMinGreen(currentPhase) < 2)
                    {
                        aDlgMsg = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(J) + ").";
                        return false;
                    }
                    if (GetCurrentPhaseMinGreen(currentPhase) > GetCurrentPhaseMaxGreen(currentPhase))
                    {
                        aDlgMsg = "Min green cannot be greater than Max Green.";
                        return false;
                    }

                    bool bDummy = currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    currentPhaseMaxGreenN = GetCurrentPhaseMaxGreen(currentPhase);
                    // viewmodelDoGetCurrentPhasePedGreen1 only reads the approval flag, so writing
                    // it back leaves the scenario value unchanged.
                    bool pedGreenOk = viewmodelDoGetCurrentPhasePedGreen1(J, currentPhase, currentPhaseMaxGreenN, ref bDummy, ref aDlgMsg, ref currentPhasePedGreen);
                    currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = bDummy;

                    if (!pedGreenOk)
                    {
                        // This overwrites the OK/Cancel prompt returned by the pedestrian check
                        // with a shorter message.
                        aDlgMsg = "Pedestrian Green has to be less than Phase Max Green.";
                        return false;
                    }

                }
            }
            return success;
        }
        #endregion Function for viewmodel phase settings save button click        
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Looks up the prime phase id for the lane group at a phase slot through the node. It
        /// returns HCM_NOT_DEFINED when the node is missing, when the approach id is outside 1 to
        /// 9, or when the direction falls outside LN_LEFT_TURN_2 to LN_RIGHT_TURN_2. Whatever
        /// GetPrimePhaseId returns is passed on, whether or not it reports the phase as found.
        /// </summary>
        private static int GetPrimePhaseIndex(HCM6th_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
        {
            int primePhaseIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            bool phaseFound = false;
            //------------------------------------------
            int intApproachId = 0;
            TSLaneGroup currentLaneGroup = null;
            DirectionEnum myDirection = DirectionEnum.LN_NONE;
            int[,] phases = new int[2, 4]; // [IL_Phases_Design + 1, IR_Phases_Design + 1];
            SIM_ProtPermPhaseType myProtPermType = SIM_ProtPermPhaseType.SIM_PROTECTED;
            //------------------------------------------

            if (currentNode == null)
            {
                return primePhaseIndex;
            }

            intApproachId = nodeData.HCM6th_localApproaches[SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId;
            if (intApproachId < 1 || intApproachId > 9)
            {
                return primePhaseIndex;
            }

            // Dereferences the lane group without a null check; the only shown caller reaches here
            // after GetPhaseSettings has confirmed that the lane group for this slot exists.
            myDirection = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, currentPhaseIndex, true).mLaneGroupDirection;
            if (myDirection < DirectionEnum.LN_LEFT_TURN_2 || myDirection > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return primePhaseIndex;
            }

            primePhaseIndex = currentNode.GetPrimePhaseId(intApproachId, myDirection, ref currentLaneGroup, ref phases, ref myProtPermType, ref phaseFound);

            return primePhaseIndex;
        }

        private static float GetCurrentPhasePassTime(TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }
            // Raw extension units scaled by the time step give passage time in seconds.
            return (float)(currentPhase.mVehicleExtension10 * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseMaxGreen(TSPhase currentPhase)
        {
            float RetVal = 0;
            if (currentPhase == null)
            {
                return RetVal;
            }

            // Max green is the maximum split less yellow and all-red, scaled to seconds. For
            // example, a raw split of 300 with 40 yellow and 20 all-red gives 240 times
            // SIM_TIME_STEP. A negative result is clamped to 0.
            RetVal = (float)((currentPhase.fmaxSplit - currentPhase.mPhaseYellowTime - currentPhase.mPhaseAllRedtime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            if (RetVal < 0)
            {
                RetVal = 0;
            }
            return RetVal;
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
        /// Pedestrian green is walk plus flashing don't walk, only for even (through) slots and
        /// only when the phase is a pedestrian phase; otherwise it is 0. When it exceeds max green
        /// and the reduction has not been approved, this variant returns HCM_NOT_DEFINED. When it
        /// has been approved, it marks the network changed and returns max green.
        /// </summary>
        private static float GetCurrentPhasePedGreen(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
        {
            float RetVal = 0;
            if (!IsThruMovement(currentPhaseIndex))
            {
                return 0;
            }
            if (currentPhase.mIsPedestrianPhase)
            {
                RetVal = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            }
            if (RetVal > currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    RetVal = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
                    return RetVal;
                }
                {
                    var withBlock = (TCNetwork)currentPhase.mPhaseNet;
                    flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                    withBlock.mNetworkIsChanged = true;
                    RetVal = currentPhaseMaxGreenN;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Same pedestrian green calculation, but a value over max green is always clamped to max
        /// green. If the reduction was not yet approved, the flag is set to true and the owning
        /// network is marked changed, so the scenario records the reduction. For example, with 25 s
        /// of pedestrian time and a 20 s max green, the result is 20 either way.
        /// </summary>
        private static float modelDoGetCurrentPhasePedGreen(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
        {
            float RetVal = 0;
            if (!IsThruMovement(currentPhaseIndex))
            {
                return 0;
            }
            if (currentPhase.mIsPedestrianPhase)
            {
                RetVal = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            }
            if (RetVal > currentPhaseMaxGreenN)
            {
                if (!flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                {
                    {
                        // mPhaseNet is cast to TCNetwork, so the phase must belong to a network of
                        // that type for the change mark to be set.
                        var withBlock = (TCNetwork)currentPhase.mPhaseNet;
                        flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                        withBlock.mNetworkIsChanged = true;
                        RetVal = currentPhaseMaxGreenN;
                    }
                }
                else
                {
                    RetVal = currentPhaseMaxGreenN;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Validation-only pedestrian check. It returns true with aResult set to the clamped
        /// pedestrian green, or false with an OK/Cancel prompt when the value exceeds max green and
        /// reduction is not approved. It changes no model state and leaves the flag untouched.
        /// </summary>
        private static bool viewmodelDoGetCurrentPhasePedGreen1(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, ref string aMsgDlg, ref float aResult)
        {
            aMsgDlg = string.Empty;
            aResult = 0;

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

                aResult = currentPhaseMaxGreenN;
            }

            return true;
        }

        /// <summary>
        /// Returns 1 when the prime phase's recall in the time plan is MAX_RECALL, and 0 for no,
        /// min or pedestrian recall. The incoming currentPrimePhaseIndex is ignored and recomputed,
        /// so recall follows the prime phase even when the slot maps to a different phase object.
        /// </summary>
        private static int GetCurrentPhaseRecall2Max(HCM6th_SignalNodeData nodeData, int currentPhaseIndex, int currentPrimePhaseIndex, TSPhase currentPhase, TSTimePlan currentTimePlan, TSSignal currentNode)
        {
            int RetVal = 0;
            SIM_RecallTypeEnum recallType = SIM_RecallTypeEnum.NO_RECALL;
            if (currentPhase == null)
            {
                return 0;
            }

            //Get the current time plan
            if (currentTimePlan == null)
            {
                return 0;
            }

            //Get the prime phases
            currentPrimePhaseIndex = GetPrimePhaseIndex(nodeData, currentPhaseIndex, currentNode);
            recallType = currentTimePlan.GetRecall(currentPrimePhaseIndex); //Recall phase index will use prime phase

            if (recallType == SIM_RecallTypeEnum.NO_RECALL)
            {
                RetVal = 0;
            }
            else if (recallType == SIM_RecallTypeEnum.MIN_RECALL)
            {
                RetVal = 0;
            }
            else if (recallType == SIM_RecallTypeEnum.MAX_RECALL)
            {
                RetVal = 1;
            }
            else if (recallType == SIM_RecallTypeEnum.PED_RECALL)
            {
                RetVal = 0;
            }
            else
            {
                // Presently the Trip generation only gets max recall or no recall as 0 (Default is off). 
                // However we don't want to turn off recall on through phases if they are still being used as prime phases.
                if (IsThruMovement(currentPhaseIndex))
                {
                    RetVal = 1;
                }
                else
                {
                    RetVal = 0;
                }

            }
            return RetVal;
        }

        /// <summary>
        /// Always yields 0; the result of the through-movement test is not used.
        /// </summary>
        private static int GetCurrentPhaseRecall2Ped(int currentPhaseIndex, TSPhase currentPhase)
        {
            if (currentPhase == null)
            {
                return 0;
            }
            IsThruMovement(currentPhaseIndex);
            return 0;
        }

        /// <summary>
        /// Reads the phase's own recall field, not the time plan entry used by
        /// GetCurrentPhaseRecall2Max, and reports 1 only for MIN_RECALL.
        /// </summary>
        private static int GetCurrentPhaseRecallOn(int currentPhaseIndex, TSPhase currentPhase)
        {
            int RetVal = 0;
            if (currentPhase == null)
            {
                return 0;
            }
            if (currentPhase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
            {
                RetVal = 1;
            }
            return RetVal;
        }

        /// <summary>
        /// No null check; the only shown caller passes a phase already checked for null.
        /// </summary>
        private static int GetCurrentPhaseDualEntry(TSPhase currentPhase)
        {
            int RetVal = 0;
            if (currentPhase.mPhaseDualEntry == true)
            {
                RetVal = 1;
            }
            return RetVal;
        }

        /// <summary>
        /// Pairs each slot with the approach it belongs to, matching the left/through pairing in
        /// GetCurrentTimerPhaseAssign: 2 and 5 with the phase-2 approach, 4 and 7 with phase 4, 6
        /// and 1 with phase 6, 8 and 3 with phase 8. Any other index gives 0.
        /// </summary>
        private static int GetCurrentPhaseDallas(HCM6th_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
        {
            int RetVal = 0;
            if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
            {
                RetVal = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
            {
                RetVal = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
            {
                RetVal = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6, currentPhaseIndex, currentNode);
            }
            else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
            {
                RetVal = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8, currentPhaseIndex, currentNode);

            }

            return RetVal;
        }

        /// <summary>
        /// Returns 1 when the approach has a left lane group, its approach index resolves, and that
        /// lane group's turn type is D_PERM or D_PERM_PROT; otherwise 0.
        /// </summary>
        private static int GetDallasPhasing(HCM6th_SignalNodeData nodeData, int currentIndexOfMajor, int currentPhaseIndex, TSSignal currentNode)
        {
            int RetVal = 0;
            int approachIndex = 0;
            DirectionEnum io_iDirection = DirectionEnum.LN_NONE;
            if (nodeData.HCM6th_localLeftLaneGroup[currentIndexOfMajor] == null)
            {
                return 0;
            }

            approachIndex = HCM6th_SignalSupportNodeCompliance.GetApproachIndex(nodeData, currentIndexOfMajor, currentNode);
            if (approachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return 0;
            }

            io_iDirection = nodeData.HCM6th_localLeftLaneGroup[currentIndexOfMajor].mLaneGroupDirection;
            if (currentNode.GetLaneGroupTurnType(approachIndex, io_iDirection) == SIM_TurnTypeEnum.D_PERM_TURN_TYPE || currentNode.GetLaneGroupTurnType(approachIndex, io_iDirection) == SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE)
            {
                RetVal = 1;
            }
            return RetVal;
        }

        private static int GetCurrentTimerProtPermWithShared(int currentPhaseIndex, TSSignal currentNode, HCM6th_SIGNAL_IN parameters)
        {
            // for now always return 0.
            return 0;
        }

        /// <summary>
        /// Zeroes timers 0 to 8 and all four slots, then fills them approach by approach. Per
        /// timer, slot 0 holds the phase served, slot 1 the left movement, slot 2 the through
        /// movement and slot 3 the right movement. Right movements are coded as the through phase
        /// plus 10 (12, 14, 16, 18).
        /// </summary>
        private static void GetCurrentTimerPhaseAssign(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
        {
            //------------------------------------------------------------
            // Fill in CTimerPhaseAssign
            //------------------------------------------------------------
            for (int ndx1 = 0; ndx1 <= 8; ndx1++)
            {
                for (int ndx2 = 0; ndx2 <= 3; ndx2++)
                {
                    parameters.TimerPhaseAssign[1, ndx1, ndx2] = 0;
                }
            }

            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2, 5, 2, 12, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4, 7, 4, 14, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6, 1, 6, 16, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8, 3, 8, 18, currentNode, ref parameters);
        }

        /// <summary>
        /// Even slots are through movements and odd slots are left turns; for example, 6 gives true
        /// and 1 gives false.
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
        /// Writes one approach's movements into the timer rows. Missing or split approaches use
        /// fixed phasing. Otherwise the left mode decides whether the left turn shares the through
        /// timer (Perm.) or gets its own timer (Pr/Pm, Prot.). For any other mode the approach's
        /// rows stay zero. Ring-barrier order picks which of the paired timers receives the entry.
        /// </summary>
        private static void SetTimerPhaseAssignForCurrentApproach(HCM6th_SignalNodeData nodeData, int localApproachIndex, int leftPhase, int thruPhase, int rightPhase, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
        {
            string MvmtMode = string.Empty;
            string Mode = string.Empty;
            int ndx = thruPhase;


            //Leading mvmt rule - use the lower phase index to store based on assigned phase and modes.
            if (leftPhase < thruPhase)
            {
                // Under fixed phasing the lower of the two phase numbers is the timer. For
                // example, the phase-2 approach (left 5, thru 2) uses timer 2, and the phase-6
                // approach (left 1, thru 6) uses timer 1.
                ndx = leftPhase;
            }

            if (nodeData.HCM6th_localApproaches[localApproachIndex] == null || SignalHCM6thSupportParseData.IsLocalApproachSplit(nodeData, localApproachIndex))
            {
                // no approach or split approach? -> static phasing
                parameters.TimerPhaseAssign[1, ndx, 0] = thruPhase;
                parameters.TimerPhaseAssign[1, ndx, 1] = leftPhase;
                parameters.TimerPhaseAssign[1, ndx, 2] = thruPhase;
                parameters.TimerPhaseAssign[1, ndx, 3] = rightPhase;
                return;
            }

            HCM6th_SignalSupportGeneralInputs.GetCurrentMovementLeftMode(nodeData, localApproachIndex, ref MvmtMode, ref Mode);
            // Perm. is tested on Mode, while the protected cases below are tested on MvmtMode;
            // both come from the same lookup.
            if (Mode == "Perm.")
            {
                // additional check on ring barrier structure added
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
            else if (MvmtMode == "Pr/Pm")
            {
                // additional check on ring barrier structure added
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

                // additional check on ring barrier structure added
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
            else if (MvmtMode == "Prot.")
            {
                // additional check on ring barrier structure added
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

                // additional check on ring barrier structure added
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
        /// Scans barriers, then rings, then positions (1 to 4 each) and returns true if the first
        /// phase is met before the second, false if the second is met first, and true if neither
        /// appears. For example, if ring 2 of barrier 1 lists 6 and then 5, checking (5, 6) returns
        /// false. A missing node, time plan or phase also returns true.
        /// </summary>
        private static bool ArePhasesInAscendingOrderInRIngBarrierStructure(int firstPhaseIndex, int secondPhaseIndex, TSSignal currentNode)
        {
            if (currentNode == null)
            {
                return true;
            }

            if (currentNode.mSignalTimePlan == null)
            {
                return true;
            }

            // Phase presence is checked on the plan from GetTimePlan(), while the order is read
            // from mSignalTimePlan.
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[firstPhaseIndex] == null)
            {
                return true;
            }

            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[secondPhaseIndex] == null)
            {
                return true;
            }

            for (int barrierNo = 1; barrierNo <= 4; barrierNo++)
            {
                for (int ringNo = 1; ringNo <= 4; ringNo++)
                {
                    for (int posNo = 1; posNo <= 4; posNo++)
                    {
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[barrierNo, ringNo, posNo] == firstPhaseIndex)
                        {
                            return true;
                        }
                        else if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[barrierNo, ringNo, posNo] == secondPhaseIndex)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves the TSPhase for an approach and lane group direction. It returns null when the
        /// approach or its lane group at that direction index is missing, or when no prime phase id
        /// above 0 is found. Otherwise the phase object comes from the given time plan.
        /// </summary>
        private static TSPhase GetCurrentPhase(int currentApproachIndex, DirectionEnum currentPhaseDirection, TSTimePlan currentTimePlan, TSSignal currentNode)
        {
            TSPhase currentPhase = null;
            bool phaseFound = false;
            int primePhaseId = 0;
            //------------------------------------------
            TSLaneGroup currentLaneGroup = null;
            int[,] phases = new int[2, 4];
            SIM_ProtPermPhaseType protPermType = SIM_ProtPermPhaseType.SIM_PROTECTED;
            //------------------------------------------

            if (currentNode.mApproachs[currentApproachIndex] == null)
            {
                return currentPhase;
            }
            if (currentNode.mApproachs[currentApproachIndex].lngrps[(int)currentPhaseDirection] == null)
            {
                return currentPhase;
            }

            primePhaseId = currentNode.GetPrimePhaseId(currentApproachIndex, currentPhaseDirection, ref currentLaneGroup, ref phases, ref protPermType, ref phaseFound);
            if (phaseFound && primePhaseId > 0)
            {
                currentPhase = (TSPhase)currentTimePlan.GetCPhaseObject(primePhaseId);
            }

            return currentPhase;
        }

        /// <summary>
        /// Returns the timer (1 to 8) whose left, through or right slot holds Mvmt, ignoring slot
        /// 0. If several timers match, the last one scanned wins, and 0 means no match.
        /// </summary>
        private static int getTimerNo(int intNo, int Mvmt, HCM6th_SIGNAL_IN parameters)
        {
            int RetVal = 0;

            for (int I = 1; I <= 8; I++)
            {
                for (int J = 1; J <= 3; J++)
                {
                    if (parameters.TimerPhaseAssign[intNo, I, J] == Mvmt)
                    {
                        RetVal = I;
                    }
                }
            }
            return RetVal;
        }

        /// <summary>
        /// True only when slot J's left mode equals "Pr/Pm" and fewer than one lane is recorded for
        /// it in IntLanesN, which the shared-lane loop in GetPhaseSettings uses to reassign the
        /// left movement.
        /// </summary>
        private static bool IsCurrentTimerServingProtPermFromSharedLane(int J, HCM6th_SIGNAL_IN parameters)
        {
            bool success = false;
            // if shared lane has prot and phase, change the assign phase as prot only

            if (string.Compare(parameters.PhaseLeftModeN[1, J], "Pr/Pm") == 0)
            {
                if (parameters.IntLanesN[1, J] < 1)
                {
                    success = true;
                }
            }
            return success;
        }
        #endregion Private methods

    }
}
