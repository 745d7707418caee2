/*
 * Fills the HCM 2010 signal input record from a signal node's active time plan. For each phase 1
 * to 8 that has a lane group and a non-empty left-mode entry, it finds the time-plan phase through
 * the node's prime phase lookup. It converts that phase's timings from simulation steps to seconds
 * into slot 9+J of the per-phase arrays and checks min, max and pedestrian green. It then rebuilds
 * the timer-to-movement table from the plan's ring-barrier order. Last, it moves the left movement
 * of each "Pr/Pm" timer with no lanes onto the timer carrying the movement that getAdjacentMvmt
 * pairs with it.
 */
using System;
using SynchroStudio.Models.V12.Core;
using System.Windows;
using AdditionalClasses;

using GrapHelpUnit; 
using SynNodeSUnit;
using SynApproachsUnit;
using SynPhasesUnit; 
using SynTimePlansUnit;  
using HCM2010SignalSupport;
using HCM2010SignalSupport_ParseData;
using HCM2010SignalSupport_ReadGeneralInputs;
using HCM2010SignalSupport_NodeCompliance; 


namespace HCM2010SignalSupport_ReadPhaseSettings
{
    public class SignalHCM2010SupportPhaseSettings
    {
        /// <summary>
        /// Returns an empty string when the node has no time plan or every phase passes; otherwise
        /// it returns the first validation message at once, leaving later phases and the whole
        /// timer table unwritten.
        /// </summary>
        public static string GetPhaseSettings(SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters, bool bShowErr = true)
        {
		    string errStr=""; 
            int thruPhase = 0, index = 0;
            SynTimePlansUnit.TSTimePlan currentTimePlan;
            float pedGreen; 

          errStr = "";
          thruPhase = 0;
          index = 0;

          currentTimePlan = (SynTimePlansUnit.TSTimePlan)currentNode.GetTimePlan();
          if (currentTimePlan == null)
            return errStr;

          // J is the phase number 1 to 8; each per-phase array is indexed at 9+J, so phase 1 lands
          // in slot 10 and phase 8 in slot 17.
          for (int J = 1; J <= 8; J++)
          {
            if (SignalHCM2010SupportParseData .DoesCurrentLaneGroupExist (J, true))
            {
              if (SignalHCM2010SupportParseData.GetCurrentLaneGroup (J, true) != null)
              {
                // The phase is resolved from the local approach owning phase J and the lane
                // group's direction via the node's prime phase id; a null result means no valid
                // phase, and J is skipped.
                var currentPhase = GetCurrentPhase(
                  HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localApproaches[SignalHCM2010SupportParseData.LookupLocalApproachIndex(J)].mApproachId,
                  SignalHCM2010SupportParseData.GetCurrentLaneGroup (J, true).mLaneGroupDirection,
                  currentTimePlan,  currentNode);
                if (currentPhase != null)
                {
                  // Phase J's left-mode text is a 100-byte block starting at 900+J*100 (phase 2
                  // starts at 1100); a phase whose block is empty gets no settings at all.
                  if (DelphiFunctions.SbyteArrayToString(parameters.PhaseLeftModeN,900+J*100,100) != string.Empty)
                  {
                    parameters.PhasePassTimeN[9+J] = GetCurrentPhasePassTime(currentPhase);
                    parameters.PhaseMaxGreenN[9+J] = GetCurrentPhaseMaxGreen(currentPhase);
                    parameters.PhaseMinGreenN[9+J] = GetCurrentPhaseMinGreen(currentPhase);
                    // Checks run in this order, so a min green under 2 seconds is reported before
                    // a min green above max green.
                    if (parameters.PhaseMinGreenN[9+J] < 2.0)
                    {
                      errStr = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(J) + ").";
                      return errStr;
                    }
                    if (parameters.PhaseMinGreenN[9+J] > parameters.PhaseMaxGreenN[9+J])
                    {
                      errStr = "Min green cannot be greater than Max Green.";
                      return errStr;
                    }
                    parameters.PhaseYellowN[9+J] = GetCurrentPhaseYellow(currentPhase);
                    parameters.PhaseRedClearN[9+J] = GetCurrentPhaseRedClear(currentPhase);
                    // The approval flag is copied out, passed by reference and written back to the
                    // node scenario, so once the user accepts clamping, later phases and later
                    // calls for this node do not ask again.
                    var flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    pedGreen = GetCurrentPhasePedGreen(J, currentPhase, parameters.PhaseMaxGreenN[9+J], ref flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, bShowErr);
                    currentNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    // NOT_DEFINED here is the sentinel for a declined clamp, not a time.
                    if (pedGreen == HCM2010SignalSupportUnit.NOT_DEFINED)
                    {
                      errStr = "Pedestrian Green has to be less than Phase Max Green.";
                      return errStr;
                    }
                    parameters.PhasePedGreenN[9+J] = pedGreen;
                    thruPhase = 0;
                    parameters.PhaseRecall2MaxN[9+J] = GetCurrentPhaseRecall2Max(J, thruPhase, currentPhase, currentTimePlan, currentNode);
                    parameters.PhaseRecall2PedN[9+J] = GetCurrentPhaseRecall2Ped(J, currentPhase);
                    parameters.PhaseRecallOnN[9+J] = GetCurrentPhaseRecallOn(J, currentPhase);
                    parameters.PhaseDualEntryN[9+J] = GetCurrentPhaseDualEntry(currentPhase);
                    parameters.PhaseGapOutN[9+J] = 0;
                    parameters.PhaseDallasN[9+J] = GetCurrentPhaseDallas(J, currentNode);
                    parameters.TimerProtPermWithShared[9+J] = GetCurrentTimerProtPermWithShared(J, currentNode, ref parameters);
                  }
                }
              }
            }
          }
          // Timer assignment runs only after every phase has passed validation, and it reads the
          // left modes and lane counts of the record together with the plan's ring-barrier order.
          GetCurrentTimerPhaseAssign(currentNode, ref parameters);
	      // index takes the odd timers 1, 3, 5 and 7; each is paired with the even timer index+1
	      // for the ring-order test.
	      for(int J=1;J<=4;J++)
          {
            index = J * 2 - 1;
            if (IsCurrentTimerServingProtPermFromSharedLane(index, ref parameters))
            {
              int toPhaseNo; 
              int toTimer; 
              // When the odd timer comes first in the ring-barrier order, its own left slot (slot
              // 1) is moved; otherwise the left slot of the even timer index+1 is moved.
              if (ArePhasesInAscendingOrderInRIngBarrierStructure(index, index + 1, currentNode))
              {
                thruPhase = parameters.TimerPhaseAssign[36+index*4+1];
                // Example: a left movement 1 maps to 6, so toTimer is the timer whose slots 1 to 3
                // hold 6, and movement 1 is written into that timer's left slot.
                var adjMvmt = HCM2010SignalSupport_ReadPhaseSettingsUnit.getAdjacentMvmt(thruPhase);
                toTimer = getTimerNo(1, adjMvmt, ref parameters);
                parameters.TimerPhaseAssign[36+toTimer*4+1] = thruPhase;
                // Clearing slots 0 and 1 of the source timer keeps its through and right slots;
                // TimerProtPermWithShared then records which timer the left movement came from.
                parameters.TimerPhaseAssign[36+index*4] = 0;
                parameters.TimerPhaseAssign[36+index*4+1] = 0;
                parameters.TimerProtPermWithShared[9+toTimer] = index;
              } else {
                toPhaseNo = parameters.TimerPhaseAssign[36 + (index+1) * 4 + 1];
                var adjMvmt = HCM2010SignalSupport_ReadPhaseSettingsUnit.getAdjacentMvmt(toPhaseNo);
                toTimer = getTimerNo(1, adjMvmt, ref parameters);
                parameters.TimerPhaseAssign[36+toTimer*4+1] = toPhaseNo;
                parameters.TimerPhaseAssign[36+(index+1)*4] = 0;
                parameters.TimerPhaseAssign[36+(index+1)*4+1] = 0;
                parameters.TimerProtPermWithShared[9+toTimer] = index + 1;
              }
            }
          }
          return errStr;
        }

        /// <summary>
        /// Returns NOT_DEFINED when the node is null, the approach id of the phase is outside 1 to
        /// 9, or the lane group direction value is outside 2 to 6; otherwise it returns the node's
        /// prime phase id for that approach and direction, discarding the overlap outputs.
        /// </summary>
        private static int GetPrimePhaseIndex(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            var mPrimePhaseIdLeft = HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED;
            bool flagIsValid = false;
            SynApproachsUnit.TSLaneGroup prOverlapLaneGroup = null;
            GrapHelpUnit.DirectionEnum currentPhaseDirection = GrapHelpUnit.DirectionEnum.LN_NONE;
            int[,] prOverlapWiring = new Int32[2,4];
            GrapHelpUnit.SIM_ProtPermPhaseType prOverlapPhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
            if (currentNode == null)
            {
                return mPrimePhaseIdLeft;
            }

            var currentApproachIndex = HCM2010SignalSupportUnit.HCM2010_localApproaches[SignalHCM2010SupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId;
            if (currentApproachIndex < 1 || currentApproachIndex > 9)
            {
                return mPrimePhaseIdLeft;
            }
            currentPhaseDirection = SignalHCM2010SupportParseData.GetCurrentLaneGroup(currentPhaseIndex, true).mLaneGroupDirection;
            if ((byte)currentPhaseDirection < 2 || (byte)currentPhaseDirection > 6)
            {
                return mPrimePhaseIdLeft;
            }
            mPrimePhaseIdLeft = currentNode.GetPrimePhaseId(currentApproachIndex,
                currentPhaseDirection,
                ref prOverlapLaneGroup, ref prOverlapWiring,
                ref prOverlapPhaseType, ref flagIsValid);

            return mPrimePhaseIdLeft;
        }

        /// <summary>
        /// The vehicle extension is held in simulation steps and returned in seconds by multiplying
        /// by SIM_TIME_STEP; a null phase gives 0.
        /// </summary>
        private static float GetCurrentPhasePassTime(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
              return 0.0F; 
            else return (float)(currentPhase.mVehicleExtension10*GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Max green is the split minus yellow and all-red, converted to seconds and floored at 0;
        /// for example a split of 300 steps with yellow 40 and all-red 20 leaves 240 steps times
        /// SIM_TIME_STEP.
        /// </summary>
        private static float GetCurrentPhaseMaxGreen(SynPhasesUnit.TSPhase currentPhase)
        {
            float temp=0; 
            temp = 0.0F; 
            if (currentPhase == null)
            {
              return temp; 
            } else {
                temp = (float)((currentPhase.fmaxSplit - currentPhase.mPhaseYellowTime - currentPhase.mPhaseAllRedtime)*GrapHelpUnitUnit.SIM_TIME_STEP);
                if (temp < 0.0)
                  temp = 0.0F;
                return temp;
              }
        }

        /// <summary>
        /// Like the yellow and red-clear getters below, converts a stored step count to seconds and
        /// returns 0 for a null phase.
        /// </summary>
        private static float GetCurrentPhaseMinGreen(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
                return 0.0F;
            else
                return (float)(currentPhase.mPhaseMinGreen * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseYellow(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
                return 0.0F;
            else
                return (float)(currentPhase.mPhaseYellowTime * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        private static float GetCurrentPhaseRedClear(SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
                return 0.0F;
            else
                return (float)(currentPhase.mPhaseAllRedtime * GrapHelpUnitUnit.SIM_TIME_STEP);
        }

        /// <summary>
        /// Only even phase indices get pedestrian green, which is walk plus flashing don't-walk
        /// when the phase is a pedestrian phase, else 0. A value above max green is clamped to max
        /// green when the flag is already set or the user presses OK, and becomes NOT_DEFINED on
        /// Cancel.
        /// </summary>
        private static float GetCurrentPhasePedGreen(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase,
            float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, bool bShowErr = true)
        {
            float pedGreen = 0;
            pedGreen = 0.0F;
            if (IsThruMovement(currentPhaseIndex) == false)
                return (0.0F);
            if (currentPhase.mIsPedestrianPhase == true)
            {
                pedGreen = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime)*GrapHelpUnitUnit.SIM_TIME_STEP);
            }
            if (pedGreen > currentPhaseMaxGreenN)
            // Warning B
            { int userInput;
               if (flagUserApprovedReducingPedGreenToBeLessThanMaxGreen == false)
               {
                    // With bShowErr false no dialog appears and the answer counts as Cancel, so an
                    // over-long pedestrian interval fails instead of being clamped unless the flag
                    // was already set.
                    if (bShowErr)
                        userInput = MessageBox.Show("Pedestrian interval has to be less than phase max green. Press OK to reduce pedestrian interval to phase max green, Cancel to review.", 
                            "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning).GetHashCode();
                    else
                        userInput = (int)MessageBoxResult.Cancel;
                    if (userInput == (int)MessageBoxResult.Cancel)
                    {
                      pedGreen = HCM2010SignalSupportUnit.NOT_DEFINED;
                      return pedGreen;
                    }
                    // Setting the flag and marking the phase's network as changed records the
                    // approval; the caller writes the flag back to the node scenario.
                    flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
                    ((TCNetwork)(currentPhase.mPhaseNet)).mNetworkIsChanged = true;
                    pedGreen = currentPhaseMaxGreenN;
                } else
                  pedGreen = currentPhaseMaxGreenN;
                
            }
            return pedGreen;
        }

        /// <summary>
        /// Reads the time plan's recall for the prime phase of currentPhaseIndex: MAX_RECALL gives
        /// 1, no, min or pedestrian recall give 0, and any other recall type gives 1 only for an
        /// even phase index. A null phase or plan gives 0.
        /// </summary>
        private static int GetCurrentPhaseRecall2Max(int currentPhaseIndex, int currentPrimePhaseIndex, SynPhasesUnit.TSPhase currentPhase,
            SynTimePlansUnit.TSTimePlan currentTimePlan,  SynNodeSUnit.TSSignal currentNode)
        {
            int result = 0;
            SIM_RecallTypeEnum recallType = SIM_RecallTypeEnum.NO_RECALL;
            if (currentPhase == null)
            {
              return result; 
            }
            if (currentTimePlan == null)
            {
              return result; 
            }
            currentPrimePhaseIndex = GetPrimePhaseIndex(currentPhaseIndex, currentNode);
            recallType = currentTimePlan.GetRecall(currentPrimePhaseIndex);
            if (recallType == SIM_RecallTypeEnum.NO_RECALL)
              result = 0;
            else if (recallType == SIM_RecallTypeEnum.MIN_RECALL)
              result = 0;
            else if (recallType ==SIM_RecallTypeEnum.MAX_RECALL)
              result = 1;
            else if (recallType == SIM_RecallTypeEnum.PED_RECALL)
              result = 0;
            else if (IsThruMovement(currentPhaseIndex))
              result = 1;
            else result = 0;
            return result;
        }

        private static int GetCurrentPhaseRecall2Ped(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase)
        {
            if (currentPhase == null)
                return 0;
            return 0;
        }

        /// <summary>
        /// Unlike the max-recall flag, this reads the phase's own recall setting and gives 1 only
        /// for MIN_RECALL.
        /// </summary>
        private static int GetCurrentPhaseRecallOn(int currentPhaseIndex, SynPhasesUnit.TSPhase currentPhase)
        {
            int result = 0;
            if (currentPhase == null)
            {
              return result; 
            }
            if (currentPhase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
              result = 1;
            return result;
        }

        /// <summary>
        /// Callers pass a phase already checked for null; returns 1 when dual entry is set, else 0.
        /// </summary>
        private static int GetCurrentPhaseDualEntry(SynPhasesUnit.TSPhase currentPhase)
        {
            bool index = false;
            if (currentPhase.mPhaseDualEntry)
                index = true;
            return Convert.ToInt32(index);
        }

        /// <summary>
        /// Each phase is tied to one approach constant: 2 and 5 to INDEX_OF_APPROACH_WITH_PHASE_2,
        /// 4 and 7 to the phase 4 one, 6 and 1 to the phase 6 one, 8 and 3 to the phase 8 one; any
        /// other index gives 0.
        /// </summary>
        private static int GetCurrentPhaseDallas(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            int result = 0;
            if ((currentPhaseIndex == 2) || (currentPhaseIndex == 5))
              result = GetDallasPhasing(HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2, currentPhaseIndex, currentNode);
            else if ((currentPhaseIndex == 4) || (currentPhaseIndex == 7))
              result = GetDallasPhasing(HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4, currentPhaseIndex, currentNode);
            else if ((currentPhaseIndex == 6) || (currentPhaseIndex == 1))
              result = GetDallasPhasing(HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6, currentPhaseIndex, currentNode);
            else if ((currentPhaseIndex == 8) || (currentPhaseIndex == 3))
              result = GetDallasPhasing(HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8, currentPhaseIndex, currentNode);
            return result;
        }

        /// <summary>
        /// Returns 1 only when the approach has a left lane group, its node approach index
        /// resolves, and that lane group's turn type is D_PERM_TURN_TYPE or D_PERM_PROT_TURN_TYPE;
        /// any missing piece gives 0.
        /// </summary>
        private static int GetDallasPhasing(int currentIndexOfMajor, int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode)
        {
            int result = 0;
            int currentApproachIndex = 0;
            GrapHelpUnit.DirectionEnum currentDir = DirectionEnum.LN_NONE; 
            if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[currentIndexOfMajor] == null)
              return 0;
            currentApproachIndex = HCM2010SignalSupport_NodeCompliance.SignalHCM2010SupportNodeCompliance.GetApproachIndex(currentIndexOfMajor, currentNode);
            if (currentApproachIndex == HCM2010SignalSupportUnit.NOT_DEFINED)
              return 0;
            currentDir = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[currentIndexOfMajor].mLaneGroupDirection;
            if ((currentNode.GetLaneGroupTurnType(currentApproachIndex, currentDir) == SIM_TurnTypeEnum.D_PERM_TURN_TYPE) ||
              (currentNode.GetLaneGroupTurnType(currentApproachIndex, currentDir) ==SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE))
              result = 1;
            return result;
        }

        private static int GetCurrentTimerProtPermWithShared(int currentPhaseIndex, SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            return 0;
        }

        /// <summary>
        /// Clears timers 0 to 8 (array indices 36 to 71), then fills them per approach; each call
        /// passes left, through and right movement numbers, the right being the through phase plus
        /// 10 (2 with 12), which getAdjacentMvmt maps back by subtracting 10.
        /// </summary>
        private static void GetCurrentTimerPhaseAssign(SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            for (var J=0;J<=8;J++)
            {
                for (var index=0;index<=3;index++)
                  parameters.TimerPhaseAssign[36+J*4+index] = 0;
            }
            SetTimerPhaseAssignForCurrentApproach
                 (HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2, 5, 2, 12, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach
                  (HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4, 7, 4,14, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach
                  (HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6, 1, 6, 16, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach
                  (HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8, 3, 8, 18, currentNode, ref parameters);
        }

        /// <summary>
        /// Even phase numbers are treated as through movements and odd ones as left movements.
        /// </summary>
        private static bool IsThruMovement(int currentPhaseIndex)
        {
            if (currentPhaseIndex % 2 == 0)
                return true;
            return false; 
        }

        /// <summary>
        /// Slot 0 of a timer holds the phase it serves, slot 1 the left, slot 2 the through and
        /// slot 3 the right movement; the offset of timer T is 36+T*4.
        /// </summary>
        private static void SetTimerPhaseAssignForCurrentApproach(int localApproachIndex, int leftPhase, int thruPhase, int rightPhase, 
                    SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            string approachOrDadLeftMode = string.Empty;
            string approachOrDadThruMode = string.Empty;
            // A missing or split approach puts every movement on one timer numbered by the lower
            // of left and through phase: 5 and 2 give timer 2, 1 and 6 give timer 1.
            int indexToBeUsed = thruPhase;
            if (leftPhase < thruPhase)
              indexToBeUsed = leftPhase;
            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[localApproachIndex] == null || (SignalHCM2010SupportParseData
              .IsLocalApproachSplit(localApproachIndex)) == true)
            {
              parameters.TimerPhaseAssign[36+indexToBeUsed*4] = thruPhase;
              parameters.TimerPhaseAssign[36+indexToBeUsed*4+1] = leftPhase;
              parameters.TimerPhaseAssign[36+indexToBeUsed*4+2] = thruPhase;
              parameters.TimerPhaseAssign[36+indexToBeUsed*4+3] = rightPhase;
              return;
            }
            SignalHCM2010SupportGeneralInputs.GetCurrentMovementLeftMode(localApproachIndex, ref approachOrDadLeftMode, ref approachOrDadThruMode);
            // A "Perm." through mode keeps left, through and right together on timer thruPhase
            // when thruPhase-1 comes first in the ring order, else on timer thruPhase-1; for
            // through 2 that is timer 2 or timer 1.
            if (approachOrDadThruMode == "Perm.")
            {
              if (SignalHCM2010SupportPhaseSettings.ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode) == true)
              {
                parameters.TimerPhaseAssign[36+thruPhase*4] = thruPhase;
                parameters.TimerPhaseAssign[36+thruPhase*4+1] = leftPhase;
                parameters.TimerPhaseAssign[36+thruPhase*4+2] = thruPhase;
                parameters.TimerPhaseAssign[36+thruPhase*4+3] = rightPhase;
              }
              else
              {
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4] = thruPhase;
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4+1] = leftPhase;
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4+2] = thruPhase;
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4+3] = rightPhase;
              }
            }
            else if (approachOrDadLeftMode == "Pr/Pm")
            {
              if (ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode) == true)
              {
                parameters.TimerPhaseAssign[36+thruPhase*4] = thruPhase;
                parameters.TimerPhaseAssign[36+thruPhase*4+2] = thruPhase;
                parameters.TimerPhaseAssign[36+thruPhase*4+3] = rightPhase;
              }
              else
              {
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4] = thruPhase;
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4+2] = thruPhase;
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4+3] = rightPhase;
              }
              if (ArePhasesInAscendingOrderInRIngBarrierStructure(leftPhase, leftPhase + 1, currentNode) == true)
              {
                parameters.TimerPhaseAssign[36+leftPhase*4] = leftPhase;
                parameters.TimerPhaseAssign[36+leftPhase*4+1] = leftPhase;
              }
              else
              {
                parameters.TimerPhaseAssign[36+(leftPhase+1)*4] = leftPhase;
                parameters.TimerPhaseAssign[36+(leftPhase+1)*4+1] = leftPhase;
              }
            }
            else if (approachOrDadLeftMode == "Prot.")
            {
              if (ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode) == true)
              {
                parameters.TimerPhaseAssign[36+thruPhase*4] = thruPhase;
                parameters.TimerPhaseAssign[36+thruPhase*4+2] = thruPhase;
                parameters.TimerPhaseAssign[36+thruPhase*4+3] = rightPhase;
              }
              else
              {
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4] = thruPhase;
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4+2] = thruPhase;
                parameters.TimerPhaseAssign[36+(thruPhase-1)*4+3] = rightPhase;
              }
              if (ArePhasesInAscendingOrderInRIngBarrierStructure(leftPhase, leftPhase + 1, currentNode) == true)
              {
                parameters.TimerPhaseAssign[36+leftPhase*4] = leftPhase;
                parameters.TimerPhaseAssign[36+leftPhase*4+1] = leftPhase;
              }
              else
              {
                parameters.TimerPhaseAssign[36+(leftPhase+1)*4] = leftPhase;
                parameters.TimerPhaseAssign[36+(leftPhase+1)*4+1] = leftPhase;
              }
            }
        }

        /// <summary>
        /// Scans the plan's grid ring by ring, then barrier, then position, returning true if
        /// firstPhaseIndex appears first and false if secondPhaseIndex does. A null node or plan,
        /// either phase absent from the plan, or neither phase found all give true.
        /// </summary>
        private static bool ArePhasesInAscendingOrderInRIngBarrierStructure(int firstPhaseIndex, int secondPhaseIndex, 
            SynNodeSUnit.TSSignal currentNode)
        {
            if (currentNode == null)
                    return true;
            if (currentNode.mSignalTimePlan == null)
                    return true;
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[firstPhaseIndex] == null)
                   return true;
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[secondPhaseIndex] == null)
                return true;
            for (var ring = 1; ring <= 4; ring++)
            {
                for (var barrier = 1; barrier <= 4; barrier++)
                {
                    for (var pos = 1; pos <= 4; pos++)
                    {
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[ring, barrier, pos] == firstPhaseIndex)
                            return true;
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[ring, barrier, pos] == secondPhaseIndex)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when the node has no approach at that index or no lane group in that
        /// direction, or when the prime phase lookup is invalid or not positive; otherwise it
        /// returns the time plan's phase object for the prime phase id.
        /// </summary>
        private static SynPhasesUnit.TSPhase GetCurrentPhase(int currentApproachIndex, GrapHelpUnit.DirectionEnum currentPhaseDirection,
                SynTimePlansUnit.TSTimePlan currentTimePlan,  SynNodeSUnit.TSSignal currentNode)
        {
            var result = default(SynPhasesUnit.TSPhase);
            if (currentNode.mApproachs[currentApproachIndex] == null)
               return result; 
            if (currentNode.mApproachs[currentApproachIndex].lngrps[(int)currentPhaseDirection] == null)
                return result;
            bool flagIsValid = false;
            SynApproachsUnit.TSLaneGroup overlapLaneGroup=null;
            int[,] perOverlapWiring = new Int32[2,4];
            GrapHelpUnit.SIM_ProtPermPhaseType perOverlapPhaseType = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED;
            var primePhaseId = currentNode.GetPrimePhaseId(currentApproachIndex,
                currentPhaseDirection,
                ref overlapLaneGroup, ref perOverlapWiring,
                ref perOverlapPhaseType, ref flagIsValid);
            if (flagIsValid && primePhaseId > 0) // Valid phase found.
            {
                result = (SynPhasesUnit.TSPhase)currentTimePlan.GetCPhaseObject(primePhaseId);
            }
            return result;
        }

        /// <summary>
        /// Searches timers 1 to 8 in slots 1 to 3 (never slot 0) for the movement; with intNo 1 the
        /// base intNo*9*4 equals 36, matching the other offsets. The last matching timer wins, and
        /// 0 means none carries it.
        /// </summary>
        private static int getTimerNo(int intNo, int Mvmt, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            int result = 0;
            for (var J = 1; J <= 8; J++)
            {
              for (var W = 1; W <= 3; W++)
              {
                  var index = J;
                  if (parameters.TimerPhaseAssign[intNo*9*4+index*4+W] == Mvmt)
                      result = J;   
              }
            }
            return result; 
        }
 
        /// <summary>
        /// True when timer J's left-mode block reads "Pr/Pm" and its IntLanesN entry at 19+J is
        /// below 1.
        /// </summary>
        private static bool IsCurrentTimerServingProtPermFromSharedLane(int J, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            bool result = false;
            if (string.Compare(DelphiFunctions.SbyteArrayToString(parameters.PhaseLeftModeN,900+J*100,100), "Pr/Pm") == 0 && parameters.IntLanesN[19 + J] < 1)
                result = true;
            return result;
        }


    }


}
