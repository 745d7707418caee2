/*
 * Copies per-phase signal timing from a node's time plan into an HCM7th_SIGNAL_IN and checks it.
 * GetPhaseSettings walks phases 1 to r8 and finds each phase's local approach, lane group and
 * TSPhase. It converts step counts to seconds with SIM_TIME_STEP and writes them into the [1, J]
 * slots. It then rebuilds TimerPhaseAssign from each approach's left-turn mode and ring-barrier
 * order, and moves shared-lane Pr/Pm lefts to the timer of the adjacent movement.
 * viewmodelDoGetPhaseSettings repeats the per-phase checks without touching the parameters,
 * reporting through a dialog message. Both methods read and write the scenario flag that records
 * approval to cut the pedestrian interval down to max green.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    /// <summary>
    /// Every member is static and the class holds no state, so the constructor has nothing to set
    /// up.
    /// </summary>
    public class HCM7th_SignalSupportPhaseSettings
    {
        public HCM7th_SignalSupportPhaseSettings()
		{

		}

		/// <summary>
		/// Returns an empty string on success, and also when the node has no time plan. Returns
		/// error text at the first phase whose min green is under 2 s or above its max green.
		/// PhaseLeftModeN must already be filled in parameters, because phases with an empty left
		/// mode are skipped.
		/// </summary>
		public static string GetPhaseSettings(HCM7th_SignalNodeData nodeData, TSSignal currentNode, ref HCM7th_SIGNAL_IN parameters,bool bShowErr = true)
		{
			string ret = string.Empty;
			int J = 0;//phase
			int K = 0;//timer
			TSTimePlan currentTimePlan;
			TSPhase currentPhase;
			float currentPhasePedGreen = 0.0f;
			int timerNo = 0;
			int Lane = 0;
			int Mvmt = 0;
			int i;

			// With no time plan, nothing in parameters is written, and the caller gets the same
			// empty string as on success.
			currentTimePlan = (TSTimePlan)(currentNode.GetTimePlan());
			if (currentTimePlan == null)
			{
				return ret;
			}

			TCLaneGroup currentLaneGroup;
			// Only row 1 of each array is used, and phase slots start at 1, so column 0 stays
			// untouched.
			for (J = 1; J <= HCM7th_SIGNAL_IN.r8; J++)
			{
				if (HCM7th_SignalSupportParseData.DoesCurrentLaneGroupExist(nodeData, J, true) == false)
				{
					continue;
				}
				
				currentLaneGroup = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, J, true);
				if (currentLaneGroup == null)
				{
					continue;
				}

				// The approach is found from the phase number through LookupLocalApproachIndex.
				// GetCurrentPhase yields null unless the node reports a positive prime phase for
				// that approach and direction.
				currentPhase = GetCurrentPhase(nodeData.HCM7th_localApproaches[HCM7th_SignalSupportParseData.LookupLocalApproachIndex(J)].mApproachId, currentLaneGroup.mLaneGroupDirection, currentTimePlan, currentNode);
				if (currentPhase == null)
				{
					continue;
				}

				// An empty left mode means the phase is not in use, so its slots keep whatever
				// values they held before this call.
				if (parameters.PhaseLeftModeN[1, J] == string.Empty)
				{
					continue;
				}

				// These values are written before the checks below, so on an early return phase
				// J's pass time and max and min green (and every earlier phase's settings) are
				// already stored.
				parameters.PhasePassTimeN[1, J] = GetCurrentPhasePassTime(currentPhase);
				parameters.PhaseMaxGreenN[1, J] = GetCurrentPhaseMaxGreen(currentPhase);
				parameters.PhaseMinGreenN[1, J] = GetCurrentPhaseMinGreen(currentPhase);
				if (parameters.PhaseMinGreenN[1, J] < 2.0f)
				{
					ret = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(J) + ").";
					return ret;
				}
				// For example, a min green of 10 s against a max green of 8 s stops here with this
				// message.
				if (parameters.PhaseMinGreenN[1, J] > parameters.PhaseMaxGreenN[1, J])
				{
					ret = "Min green cannot be greater than Max Green.";
					return ret;
				}

				parameters.PhaseYellowN[1, J] = GetCurrentPhaseYellow(currentPhase);
				// Intergreen is yellow plus red clear; a 4 s yellow and a 2 s all-red give 6 s.
				parameters.PhaseIntergreenN[1, J] = GetCurrentPhaseYellow(currentPhase) + GetCurrentPhaseRedClear(currentPhase);
				parameters.PhaseRedClearN[1, J] = GetCurrentPhaseRedClear(currentPhase);

				// The flag goes in and out through the scenario so that an approval given for one
				// phase also holds for later phases and later calls.
				bool currentFlagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
				currentPhasePedGreen = modelDoGetCurrentPhasePedGreen(J, currentPhase, parameters.PhaseMaxGreenN[1, J], ref currentFlagUserApprovedReducingPedGreenToBeLessThanMaxGreen);
				currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentFlagUserApprovedReducingPedGreenToBeLessThanMaxGreen;

				parameters.PhasePedGreenN[1, J] = currentPhasePedGreen;

				// The value passed as currentPrimePhaseIndex is replaced inside
				// GetCurrentPhaseRecall2Max, so the reset to 0 does not change the result.
				timerNo = 0;
				parameters.PhaseRecall2MaxN[1, J] = GetCurrentPhaseRecall2Max(nodeData, J, timerNo, currentPhase, currentTimePlan, currentNode);  
				parameters.PhaseRecall2PedN[1, J] = GetCurrentPhaseRecall2Ped(J, currentPhase);
				parameters.PhaseRecallOnN[1, J] = GetCurrentPhaseRecallOn(J, currentPhase);
				parameters.PhaseDualEntryN[1, J] = GetCurrentPhaseDualEntry(currentPhase);
				parameters.PhaseGapOutN[1, J] = 0;
				parameters.PhaseDallasN[1, J] = GetCurrentPhaseDallas(nodeData, J, currentNode);
				parameters.TimerProtPermWithShared[1, J] = GetCurrentTimerProtPermWithShared(J, currentNode, parameters);
			}//J

			// TimerPhaseAssign is rebuilt from scratch after the phase loop, and the loop below
			// reads that fresh table.
			GetCurrentTimerPhaseAssign(nodeData, currentNode, ref parameters);
			// K = 1..4 gives odd timers 1, 3, 5 and 7; each is paired with the even timer after
			// it, for example 3 with 4.
			for (K = 1; K <= 4; K++)
			{
				timerNo = K * 2 - 1;
				// The test reads PhaseLeftModeN and IntLanesN at the odd index, that is, at the
				// left-turn phase of the pair.
				if (IsCurrentTimerServingProtPermFromSharedLane(timerNo, parameters) == true)
				{
					// The pair's entry sits on the timer that comes first in the ring-barrier
					// scan; slot 1 of that timer holds the left movement.
					if (ArePhasesInAscendingOrderInRIngBarrierStructure(timerNo, timerNo + 1, currentNode) == true)
					{
						Lane = parameters.TimerPhaseAssign[1, timerNo, 1];
						Mvmt = HCM_SignalSupport_ReadPhaseSettingsUnitBase.getAdjacentMvmt(Lane);
						// getTimerNo returns the last timer holding Mvmt in slots 1 to 3, or 0
						// when no timer holds it.
						i = getTimerNo(1, Mvmt, parameters);
						// The left movement moves into slot 1 of the adjacent movement's timer.
						// The source timer's primary and left slots are cleared, and
						// TimerProtPermWithShared on the destination records which timer the left
						// came from.
						parameters.TimerPhaseAssign[1, i, 1] = Lane;
						parameters.TimerPhaseAssign[1, timerNo, 0] = 0;
						parameters.TimerPhaseAssign[1, timerNo, 1] = 0;
						parameters.TimerProtPermWithShared[1, i] = timerNo;
					}
					else
					{
						// Same move as above, but starting from the even timer because it comes
						// first in the ring-barrier order.
						Lane = parameters.TimerPhaseAssign[1, timerNo + 1, 1];
						Mvmt = HCM_SignalSupport_ReadPhaseSettingsUnitBase.getAdjacentMvmt(Lane);
						i = getTimerNo(1, Mvmt, parameters);
						parameters.TimerPhaseAssign[1, i, 1] = Lane;
						parameters.TimerPhaseAssign[1, timerNo + 1, 0] = 0;
						parameters.TimerPhaseAssign[1, timerNo + 1, 1] = 0;
						parameters.TimerProtPermWithShared[1, i] = timerNo + 1;
					}
				}
			}//K

			return ret;
		}

		/// <summary>
		/// Returns true when every checked phase passes. Returns false with aDlgMsg set when the
		/// time plan is missing, min green is under 2 s, min exceeds max, or the pedestrian
		/// interval exceeds max green without approval. It builds its own left-mode table, so it
		/// needs no prior setup and writes nothing into any HCM7th_SIGNAL_IN.
		/// </summary>
		public static bool viewmodelDoGetPhaseSettings(HCM7th_SignalNodeData nodeData, TSSignal currentNode, out string aDlgMsg, bool bShowErr = true)
		{
			int J = 0;//phase
			TSTimePlan currentTimePlan;
			TSPhase currentPhase;
			float phasePedGreen = 0.0f;
			string[,] PhaseLeftModeN = new string[HCM7th_SIGNAL_IN.rMaxNumberOfIntersections + 1, HCM7th_SIGNAL_IN.r8 + 1];
			float currentPhasePedGreen = 0.0f;
			bool results = true;

			aDlgMsg = string.Empty;
			currentTimePlan = (TSTimePlan)(currentNode.GetTimePlan());
			if (currentTimePlan == null)
			{
				aDlgMsg = "Time Plan not provided";
				return false;
			}

			// New string array cells are null, and null does not equal string.Empty, so without
			// this fill a phase with no left mode would not be skipped below.
			for (int i = 0; i <= 1; i++)
			{
				for (int j = 0; j <= 8; j++)
				{
					PhaseLeftModeN[i, j] = string.Empty;
				}
			}

			HCM7th_SignalSupportGeneralInputs.GetPhaseLeftModeN(nodeData, ref PhaseLeftModeN);

			TCLaneGroup currentLaneGroup;
			for (J = 1; J <= HCM7th_SIGNAL_IN.r8; J++)
			{
				if (HCM7th_SignalSupportParseData.DoesCurrentLaneGroupExist(nodeData, J, true) == false)
				{
					continue;
				}

				currentLaneGroup = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, J, true);
				if (currentLaneGroup == null)
				{
					continue;
				}

				currentPhase = GetCurrentPhase(nodeData.HCM7th_localApproaches[HCM7th_SignalSupportParseData.LookupLocalApproachIndex(J)].mApproachId, currentLaneGroup.mLaneGroupDirection, currentTimePlan, currentNode);
				if (currentPhase == null)
				{
					continue;
				}

				if (PhaseLeftModeN[1, J] == string.Empty)
				{
					continue;
				}

				// Min and max green are computed straight from the TSPhase here rather than read
				// from parameters.
				if (GetCurrentPhaseMinGreen(currentPhase) < 2.0f)
				{
					aDlgMsg = "Min green cannot be less than 2 seconds, (Phase " + Convert.ToString(J) + ").";
					return false;
				}

				if (GetCurrentPhaseMinGreen(currentPhase) > GetCurrentPhaseMaxGreen(currentPhase))
				{
					aDlgMsg = "Min green cannot be greater than Max Green.";
					return false;
				}

				bool currentFlagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
				// The helper returns false only when the pedestrian interval exceeds max green and
				// approval has not been given. It reads the flag but never changes it, so the
				// write-back below leaves it as it was.
				bool isPhasePedGreenLessThanPhaseMaxGreen = viewmodelDoGetCurrentPhasePedGreen1(J, currentPhase, GetCurrentPhaseMaxGreen(currentPhase), ref currentFlagUserApprovedReducingPedGreenToBeLessThanMaxGreen, ref aDlgMsg, ref currentPhasePedGreen);  
				currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = currentFlagUserApprovedReducingPedGreenToBeLessThanMaxGreen;

				if (!isPhasePedGreenLessThanPhaseMaxGreen)
				{
					// This replaces any longer prompt text the helper put in aDlgMsg.
					aDlgMsg = "Pedestrian Green has to be less than Phase Max Green.";
					return false;
				}
			}//J

			return results;
		}


		/// <summary>
		/// Returns HCM_NOT_DEFINED when the node is null, the approach id is outside 1 to 9, or the
		/// lane group direction value is outside 2 to 6. Otherwise it returns the node's prime
		/// phase id. It expects a lane group to exist for the phase, which callers check before
		/// reaching here.
		/// </summary>
		private static int GetPrimePhaseIndex(HCM7th_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
        {
            int results = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            bool flagBit = false; // for APIs

            int approachIndex = 0;
            TSLaneGroup L2 = null;
            DirectionEnum direction = DirectionEnum.LN_NONE;
            int[,] splitPhases = new int[2, 4];
            SIM_ProtPermPhaseType splitPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;

			if (currentNode == null)
			{
				return results;
			}

            approachIndex = nodeData.HCM7th_localApproaches[HCM7th_SignalSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId;
            if (approachIndex < 1 || approachIndex > 9)
            {
                return results;
            }

            direction = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, currentPhaseIndex, true).mLaneGroupDirection;
            if ((int)direction < 2 || (int)direction > 6)
            {
                return results;
            }

            // Only the returned id is used; the lane group, split phases, split type and flag
            // filled through the ref arguments are dropped.
            results = currentNode.GetPrimePhaseId(approachIndex, direction, ref L2, ref splitPhases, ref splitPhaseType, ref flagBit);
			return results;
        }

		/// <summary>
		/// Pass time is the phase's vehicle extension in simulation steps, scaled to seconds by
		/// SIM_TIME_STEP; a null phase gives 0.
		/// </summary>
		private static float GetCurrentPhasePassTime(TSPhase currentPhase)
		{
			if (currentPhase == null)
			{
				return 0.0f;
			}

			return (float)(currentPhase.mVehicleExtension10 * GrapHelpUnitUnit.SIM_TIME_STEP);
		}

		private static float GetCurrentPhaseMaxGreen(TSPhase currentPhase)
		{
			float results = 0.0f;
			if (currentPhase == null)
			{
				return results;
			}

			// Max green is the max split less yellow and all-red. A split of 30 steps with 4
			// yellow and 1 all-red gives 25 steps before scaling. Negative results are clamped to
			// 0.
			results = (float)((currentPhase.fmaxSplit - currentPhase.mPhaseYellowTime - currentPhase.mPhaseAllRedtime) * GrapHelpUnitUnit.SIM_TIME_STEP);
			if (results < 0.0f)
			{
				results = 0.0f;
			}

			return results;
		}

		private static float GetCurrentPhaseMinGreen(TSPhase currentPhase)
		{
			if (currentPhase == null)
			{
				return 0.0f;
			}

			return (float)(currentPhase.mPhaseMinGreen * GrapHelpUnitUnit.SIM_TIME_STEP);
		}

		private static float GetCurrentPhaseYellow(TSPhase currentPhase)
		{
			if (currentPhase == null)
			{
				return 0.0f;
			}

			return (float)(currentPhase.mPhaseYellowTime * GrapHelpUnitUnit.SIM_TIME_STEP);
		}

		private static float GetCurrentPhaseRedClear(TSPhase currentPhase)
		{
			if (currentPhase == null)
			{
				return 0.0f;
			}

			return (float)(currentPhase.mPhaseAllRedtime * GrapHelpUnitUnit.SIM_TIME_STEP);
		}

		/// <summary>
		/// Non-through (odd) phases get 0. For a pedestrian phase the interval is walk plus
		/// flashing don't walk. If that exceeds max green without approval, HCM_NOT_DEFINED is
		/// returned. With approval, the network is marked changed and the value is clamped to max
		/// green.
		/// </summary>
		private static float GetCurrentPhasePedGreen(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
		{
			float results = 0.0f;
			if (IsThruMovement(currentPhaseIndex) == false)
			{
				return 0.0f;
			}

			if (currentPhase.mIsPedestrianPhase == true)
			{
				results = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
			}

			if (results > currentPhaseMaxGreenN)
			{
				if (flagUserApprovedReducingPedGreenToBeLessThanMaxGreen == false)
				{
					results = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
					return results;
				}

				flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
				((TCNetwork)currentPhase.mPhaseNet).mNetworkIsChanged = true;
				results = currentPhaseMaxGreenN;
			}

			return results;
		}

		/// <summary>
		/// Non-through (odd) phases get 0, and non-pedestrian phases get 0 as well. Any interval
		/// above max green is clamped, so a 22 s interval against a 20 s max green gives 20. The
		/// first clamp while the flag is false sets the flag and marks the network changed; later
		/// clamps with the flag already true only clamp.
		/// </summary>
		private static float modelDoGetCurrentPhasePedGreen(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
		{
			float results = 0.0f;
			if (IsThruMovement(currentPhaseIndex) == false)
			{
				return 0.0f;
			}

			if (currentPhase.mIsPedestrianPhase == true)
			{
				results = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
			}

			if (results > currentPhaseMaxGreenN)
			{
				if (flagUserApprovedReducingPedGreenToBeLessThanMaxGreen == false)
				{
					flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = true;
					((TCNetwork)currentPhase.mPhaseNet).mNetworkIsChanged = true;
					results = currentPhaseMaxGreenN;
				}
				else
				{
					results = currentPhaseMaxGreenN;
				}
			}

			return results;
		}

		/// <summary>
		/// Returns true with aResult 0 for odd phases. It reports through aResult and aMsgDlg
		/// instead of a return value, and leaves both the flag and the network unchanged. It
		/// returns false with a prompt only when the interval exceeds max green and approval is
		/// still false; with approval, aResult is clamped to max green.
		/// </summary>
		private static bool viewmodelDoGetCurrentPhasePedGreen1(int currentPhaseIndex, TSPhase currentPhase, float currentPhaseMaxGreenN, ref bool flagUserApprovedReducingPedGreenToBeLessThanMaxGreen, ref string aMsgDlg, ref float aResult)
		{
			aMsgDlg = string.Empty;
			aResult = 0.0f;

			if (IsThruMovement(currentPhaseIndex) == false)
			{
				return true;
			}

			if (currentPhase.mIsPedestrianPhase == true)
			{
				aResult = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
			}

			if (aResult > currentPhaseMaxGreenN)
			{
				if (flagUserApprovedReducingPedGreenToBeLessThanMaxGreen == false)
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
		/// Recall is read from the time plan for the approach's prime phase, not from the TSPhase.
		/// MAX_RECALL gives 1, and NO, MIN and PED recall give 0. Any other recall value gives 1
		/// for through (even) phases and 0 for left phases.
		/// </summary>
		private static int GetCurrentPhaseRecall2Max(HCM7th_SignalNodeData nodeData, int currentPhaseIndex, int currentPrimePhaseIndex, TSPhase currentPhase, TSTimePlan currentTimePlan, TSSignal currentNode)
        {
			int results = 0;
            SIM_RecallTypeEnum recall = SIM_RecallTypeEnum.NO_RECALL;
            
            if (currentPhase == null)
            {
                return 0;
            }

            if (currentTimePlan == null)
            {
                return 0;
            }

            // The incoming currentPrimePhaseIndex is replaced here, so whatever the caller passed
            // has no effect.
            currentPrimePhaseIndex = GetPrimePhaseIndex(nodeData, currentPhaseIndex, currentNode);
            recall = currentTimePlan.GetRecall(currentPrimePhaseIndex);

            if (recall == SIM_RecallTypeEnum.NO_RECALL)
            {
                results = 0;
            }
            else if (recall == SIM_RecallTypeEnum.MIN_RECALL)
            {
                results = 0;
            }
            else if (recall == SIM_RecallTypeEnum.MAX_RECALL)
            {
                results = 1;
            }
            else if (recall == SIM_RecallTypeEnum.PED_RECALL)
            {
                results = 0;
            }
            else if (IsThruMovement(currentPhaseIndex))
            {
                results = 1;
            }
            else
            {
                results = 0;
            }

            return results;
        }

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
		/// Unlike the max-recall flag, this reads the phase's own mPhaseRecall; the result is 1
		/// only for MIN_RECALL and 0 for every other recall type.
		/// </summary>
		private static int GetCurrentPhaseRecallOn(int currentPhaseIndex, TSPhase currentPhase)
		{
			int results = 0;
			if (currentPhase == null)
			{
				return 0;
			}

			if (currentPhase.mPhaseRecall == SIM_RecallTypeEnum.MIN_RECALL)
			{
				results = 1;
			}

			return results;
		}

		/// <summary>
		/// There is no null check; GetPhaseSettings only calls it after skipping null phases.
		/// </summary>
		private static int GetCurrentPhaseDualEntry(TSPhase currentPhase)
		{
			int results = 0;
			if (currentPhase.mPhaseDualEntry == true)
			{
				results = 1;
			}

			return results;
		}

		/// <summary>
		/// Each phase is checked against one approach: 2 and 5 use the approach with phase 2, 4 and
		/// 7 use the approach with phase 4, 6 and 1 the approach with phase 6, and 8 and 3 the
		/// approach with phase 8. Any other index gives 0.
		/// </summary>
		private static int GetCurrentPhaseDallas(HCM7th_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
		{
			int results = 0;
			if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
			{
				results = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2, currentPhaseIndex, currentNode);
			}
			else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
			{
				results = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4, currentPhaseIndex, currentNode);
			}
			else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
			{
				results = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6, currentPhaseIndex, currentNode);
			}
			else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
			{
				results = GetDallasPhasing(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8, currentPhaseIndex, currentNode);
			}

			return results;
		}

		/// <summary>
		/// Returns 1 when the approach's left lane group has turn type D_PERM or D_PERM_PROT.
		/// Returns 0 when the approach has no left lane group, its index is HCM_NOT_DEFINED, or the
		/// turn type is anything else.
		/// </summary>
		private static int GetDallasPhasing(HCM7th_SignalNodeData nodeData, int currentIndexOfMajor, int currentPhaseIndex, TSSignal currentNode)
		{
			int results = 0;
			int currentApproachIndex = 0;
			DirectionEnum currentLaneGroupDirection = DirectionEnum.LN_NONE;
			
			if (nodeData.HCM7th_localLeftLaneGroup[currentIndexOfMajor] == null)
			{
				return 0;
			}

			currentApproachIndex = HCM7th_SignalSupportNodeCompliance.GetApproachIndex(nodeData, currentIndexOfMajor, currentNode);
			if (currentApproachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
			{
				return 0;
			}

			currentLaneGroupDirection = nodeData.HCM7th_localLeftLaneGroup[currentIndexOfMajor].mLaneGroupDirection;
			if (currentNode.GetLaneGroupTurnType(currentApproachIndex, currentLaneGroupDirection) == SIM_TurnTypeEnum.D_PERM_TURN_TYPE ||
			    currentNode.GetLaneGroupTurnType(currentApproachIndex, currentLaneGroupDirection) == SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE)
			{
				results = 1;
			}

			return results;
		}

		private static int GetCurrentTimerProtPermWithShared(int currentPhaseIndex, TSSignal currentNode, HCM7th_SIGNAL_IN parameters)
		{
			return 0;
		}


        /// <summary>
        /// Every timer 0 to 8 is cleared in slots 0 to 3 before the four approaches are laid out,
        /// so an approach that assigns nothing leaves its timers at zero.
        /// </summary>
        private static void GetCurrentTimerPhaseAssign(HCM7th_SignalNodeData nodeData, TSSignal currentNode, ref HCM7th_SIGNAL_IN parameters)
        {
            int timerNo = 0;
            int phaseSettingIndex = 0;
            for (timerNo = 0; timerNo <= 8; timerNo++)
            {
                for (phaseSettingIndex = 0; phaseSettingIndex <= 3; phaseSettingIndex++)
                {
                    parameters.TimerPhaseAssign[1, timerNo, phaseSettingIndex] = 0;
                }
            }

            // Arguments are (approach, left, through, right) movement numbers; right turns are
            // numbered through plus 10, so through 2 pairs with right 12.
            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2, 5, 2, 12, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4, 7, 4, 14, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6, 1, 6, 16, currentNode, ref parameters);
            SetTimerPhaseAssignForCurrentApproach(nodeData, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8, 3, 8, 18, currentNode, ref parameters);
        }

		/// <summary>
		/// Even phase numbers (2, 4, 6, 8) are treated as through movements and odd ones (1, 3, 5,
		/// 7) as left turns.
		/// </summary>
		private static bool IsThruMovement(int currentPhaseIndex)
		{
			if ((currentPhaseIndex % 2) == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


        /// <summary>
        /// Slot layout per timer: 0 is the phase the timer serves, 1 the left, 2 the through and 3
        /// the right movement. indexOfPhase is the lower of the left and through numbers: left 5
        /// with through 2 gives 2, and left 1 with through 6 gives 1.
        /// </summary>
        private static void SetTimerPhaseAssignForCurrentApproach(HCM7th_SignalNodeData nodeData, int localApproachIndex, int leftPhase, int thruPhase, int rightPhase, TSSignal currentNode, ref HCM7th_SIGNAL_IN parameters)
        {
            string leftMode = string.Empty;
            string protPerm = string.Empty;
            int indexOfPhase = thruPhase;
            if (leftPhase < thruPhase)
            {
                indexOfPhase = leftPhase;
            }

            // A missing or split approach puts all four movements on a single timer at
            // indexOfPhase.
            if (nodeData.HCM7th_localApproaches[localApproachIndex] == null || HCM7th_SignalSupportParseData.IsLocalApproachSplit(nodeData, localApproachIndex) == true)
            {
                parameters.TimerPhaseAssign[1, indexOfPhase, 0] = thruPhase;
                parameters.TimerPhaseAssign[1, indexOfPhase, 1] = leftPhase;
                parameters.TimerPhaseAssign[1, indexOfPhase, 2] = thruPhase;
                parameters.TimerPhaseAssign[1, indexOfPhase, 3] = rightPhase;
                return;
            }

            HCM7th_SignalSupportGeneralInputs.GetCurrentMovementLeftMode(nodeData, localApproachIndex, ref leftMode, ref protPerm);
            // With a permitted left, all movements share one timer. The test for through 2
            // compares phases 1 and 2: if 1 is met first in the ring-barrier scan, timer 2 is
            // used, otherwise timer 1.
            if (protPerm == "Perm.")
            {
                if (true == ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode))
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
            else if (leftMode == "Pr/Pm")
            {
                if (true == ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode))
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

                if (true == ArePhasesInAscendingOrderInRIngBarrierStructure(leftPhase, leftPhase + 1, currentNode))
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
            else if (leftMode == "Prot.")
            {
                if (true == ArePhasesInAscendingOrderInRIngBarrierStructure(thruPhase - 1, thruPhase, currentNode))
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

                if (true == ArePhasesInAscendingOrderInRIngBarrierStructure(leftPhase, leftPhase + 1, currentNode))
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
        /// Scans barriers, rings and positions 1 to 4 each, in that nesting order. Returns true if
        /// the first phase is met before the second and false if the second comes first. Returns
        /// true when neither phase appears, or when the node, its time plan or either phase object
        /// is null.
        /// </summary>
        private static bool ArePhasesInAscendingOrderInRIngBarrierStructure(int firstPhaseIndex, int secondPhaseIndex, TSSignal currentNode)
        {
            int BarrierIndex = 0;
            int RIngIndex = 0;
            int PosIndex = 0;

            if (currentNode == null)
            {
                return true;
            }

            if (currentNode.mSignalTimePlan == null)
            {
                return true;
            }

            // Phase presence is checked through GetTimePlan(), while the grid below is read from
            // mSignalTimePlan.
            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[firstPhaseIndex] == null)
            {
                return true;
            }

            if (currentNode.GetTimePlan().timePlanScenario.mTimePlanPhases[secondPhaseIndex] == null)
            {
                return true;
            }

            for (BarrierIndex = 1; BarrierIndex <= 4; BarrierIndex++)
            {
                for (RIngIndex = 1; RIngIndex <= 4; RIngIndex++)
                {
                    for (PosIndex = 1; PosIndex <= 4; PosIndex++)
                    {
                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[BarrierIndex, RIngIndex, PosIndex] == firstPhaseIndex)
                        {
                            return true;
                        }

                        if (currentNode.mSignalTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[BarrierIndex, RIngIndex, PosIndex] == secondPhaseIndex)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when the approach or its lane group in that direction is missing. Returns
        /// null too when the prime phase lookup leaves flagBit false or gives an id of 0 or less.
        /// Otherwise it returns the time plan's phase object for that id.
        /// </summary>
        private static TSPhase GetCurrentPhase(int currentApproachIndex, DirectionEnum currentPhaseDirection, TSTimePlan currentTimePlan, TSSignal currentNode)
		{
			TSPhase results = null;
			bool flagBit = false;
			int i = 0;
			TSLaneGroup L2 = null;
			int[,] splitPhases = new int[2, 4];
			SIM_ProtPermPhaseType splitPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
			
			if (currentNode.mApproachs[currentApproachIndex] == null)
			{
				return results;
			}

			if (currentNode.mApproachs[currentApproachIndex].lngrps[(int)currentPhaseDirection] == null)
			{
				return results;
			}

			i = currentNode.GetPrimePhaseId(currentApproachIndex, currentPhaseDirection, ref L2, ref splitPhases, ref splitPhaseType, ref flagBit);
			if (flagBit == true  && i > 0)
			{
				results = (TSPhase)currentTimePlan.GetCPhaseObject(i);
			}

			return results;
		}

        /// <summary>
        /// Slot 0 (the served phase) is not searched, and the scan does not stop at a match. If
        /// movement 6 sits in slot 2 of timers 2 and 6, the result is 6.
        /// </summary>
        private static int getTimerNo(int intNo, int Mvmt, HCM7th_SIGNAL_IN parameters)
        {
            int results = 0;
            int J = 0;
            int K = 0;

            for (J = 1; J <= 8; J++)
            {
                for (K = 1; K <= 3; K++)
                {
                    if (parameters.TimerPhaseAssign[intNo, J, K] == Mvmt)
                    {
                        results = J;
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// True only when the left mode at index J compares equal to "Pr/Pm" and IntLanesN at that
        /// index is below 1.
        /// </summary>
        private static bool IsCurrentTimerServingProtPermFromSharedLane(int J, HCM7th_SIGNAL_IN parameters)
        {
            bool results = false;
            if (string.Compare(parameters.PhaseLeftModeN[1, J], "Pr/Pm") == 0 && parameters.IntLanesN[1, J] < 1)
            {
                results = true;
            }

            return results;
        }
	}
}
