/*
 * Models one actuated signal phase as a per-tick state machine over the shared dynamicInfo.
 * StartActPhase begins green, IncrementActPhase is called once per tick to advance timers and set
 * termination flags, TerminateActPhase starts yellow, and later increments carry the phase through
 * red to blank red. UpdatePhaseState re-derives recall flags, and ResetCounters restarts max and
 * ped timing. RemainingTime and GetCurrentClock only read the timers, and coordination data comes
 * from the owner held in controller.
 */
using System;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
	public class TActPhase
	{
		// inputs

		public int minInterval10;
		public bool mActPhaseIsActive;
		public SIM_RecallTypeEnum mRecallType;
		/// <summary>
		/// Shared timing state: nGreenTime10 counts ticks in the current indication and restarts at
		/// green, yellow and red; nMaxTimer10 and nPedTimer10 count green ticks since the last
		/// start or reset; GapTimer10 counts down.
		/// </summary>
		public TDynamicPhase dynamicInfo;
		public int nemaPhase;
		public bool bLagging;

		// parameter constants
		public int minGreen10;
		public int minGap10;
		public int yellow10;
		public int allred10;
		public int forceOff10;
		public int maxGap10;
		public int offset10;
		public int maxSplit10;
		public int WalkTime10;
		public int DontWalkTime10;
		public bool dualEntry;
		public int TimeBefore10;
		public int TimeTo10;
		public bool inhibitMax;
		public bool bPedPhase;
		/// <summary>
		/// Replaced by the owner in the second constructor; the private helpers at the end cast it
		/// to TActuatedController, so coordinated code paths need that owner.
		/// </summary>
		public object controller = new object();

		/// <summary>
		/// Returns a cycle position: in green offset10 plus green ticks so far, in yellow
		/// forceOff10 plus yellow ticks, in red also adding yellow10 because nGreenTime10 restarts
		/// at red; any other indication gives 0.
		/// </summary>
		public int GetCurrentClock()
		{
			int ret = 0;
			switch (dynamicInfo.mSignalIndication)
			{
				case SIM_SignalIndicationEnum.INDICATION_GREEN:
				{
					ret = offset10 + dynamicInfo.nMaxTimer10;
				}
				break;
				case SIM_SignalIndicationEnum.INDICATION_YELLOW:
				{
					ret = forceOff10 + dynamicInfo.nGreenTime10;
				}
				break;
				case SIM_SignalIndicationEnum.INDICATION_RED:
				{
					ret = forceOff10 + yellow10 + dynamicInfo.nGreenTime10;
				}
				break;
			}
			return ret;
		}

		public bool IsPhaseCalling()
		{
			// Any recall type above zero counts as a call, as do the ped-recall or min-recall
			// flags set by UpdatePhaseState.
			if (mRecallType > 0) return true;
			if ((dynamicInfo.mPhaseState & (SIM_DynamicPhaseStateEnum.psPedRecall | SIM_DynamicPhaseStateEnum.psApplyMinRecall)) != 0) return true;
			return false;
		}

		/// <summary>
		/// Ticks left until clearance ends. In green without psTerminate, maxSplit10 - nMaxTimer10
		/// already includes yellow and all-red, since max-out fires at maxSplit10 - yellow10 -
		/// allred10: with maxSplit10 300, yellow10 40, allred10 20 and nMaxTimer10 120 it returns
		/// 180, that is 120 green plus 60 clearance.
		/// </summary>
		public int RemainingTime()
		{
			int aux = 0, res = 0;
			if (dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN)
			{
				res = yellow10 + allred10;
				if ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psTerminate) != SIM_DynamicPhaseStateEnum.psTerminate)
				{
					res = maxSplit10 - dynamicInfo.nMaxTimer10;
					// With coordinated max inhibited and no force-off yet, green can run on to the
					// force-off point, so the larger estimate wins.
					if (bCoordinated() && !bTransitioning() && inhibitMax && ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psForceOff) != SIM_DynamicPhaseStateEnum.psForceOff))
					{
						aux = GrapHelpUnitUnit.ModulateToBottom(forceOff10 - cycleClock(), cycle());
						res = System.Math.Max(res, aux + yellow10 + allred10);
					}
					if ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psPedConfl) == SIM_DynamicPhaseStateEnum.psPedConfl)
					{
						res = System.Math.Max(res, WalkTime10 + DontWalkTime10 - dynamicInfo.nPedTimer10 + yellow10 + allred10);
					}
				}
			}
			else if (dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_YELLOW)
			{
				res = yellow10 + allred10 - dynamicInfo.nGreenTime10;
			}
			else if (dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_RED)
			{
				// nGreenTime10 restarted at red, so only all-red ticks remain.
				res = allred10 - dynamicInfo.nGreenTime10;
			}
			return res;
		}

		public void ClearDynInfo()
		{
			dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
			dynamicInfo.mPhaseState = SIM_DynamicPhaseStateEnum.psNone;
			dynamicInfo.GapTimer10 = 0;
			dynamicInfo.mPhaseExtendTicks = 0;
			dynamicInfo.nGreenTime10 = 0;
			dynamicInfo.nMaxTimer10 = 0;
			dynamicInfo.nPedTimer10 = 0;
		}

		/// <summary>
		/// Advances the phase by one tick; timers saturate at 30000. phsReady and activePhs report
		/// back to the caller, and termCode accumulates tcMin or tcMax bits.
		/// </summary>
		public void IncrementActPhase(int next_barrier, ref bool phsReady, ref int activePhs, ref sActTermCodeEnum termCode)
		{
			bool pedAdv = false;
			int aux = 0;
			dynamicInfo.nGreenTime10++;
			if (dynamicInfo.nGreenTime10 > 30000)
			{
				dynamicInfo.nGreenTime10 = 30000;
			}
			// The yellow and red checks run in order in one call, so with allred10 of 0 a phase
			// leaving yellow also reaches the red-done check on the same tick.
			if (dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_YELLOW && dynamicInfo.nGreenTime10 >= yellow10)
			{
				dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_RED;
				dynamicInfo.nGreenTime10 = 0;
			}
			if (dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_RED && dynamicInfo.nGreenTime10 >= allred10)
			{
				phsReady = true;
				// phsReady is set once all-red is served, but the phase blanks and releases
				// activePhs at once only when next_barrier is 0; otherwise it waits 30 more ticks.
				if (next_barrier == 0 || dynamicInfo.nGreenTime10 >= allred10 + 30)
				{
					dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
					activePhs = 0;
				}
			}
			if (dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN)
			{
				dynamicInfo.nMaxTimer10++;
				if (dynamicInfo.nMaxTimer10 > 30000)
				{
					dynamicInfo.nMaxTimer10 = 30000;
				}
				dynamicInfo.nPedTimer10++;
				if (dynamicInfo.nPedTimer10 > 30000)
				{
					dynamicInfo.nPedTimer10 = 30000;
				}
				if (dynamicInfo.GapTimer10 > 0)
				{
					dynamicInfo.GapTimer10--;
				}
				// While min recall applies and no gap-out is marked, the gap timer is held up so
				// the phase cannot gap out; between TimeBefore10 and TimeBefore10 + TimeTo10 the
				// floor falls linearly from maxGap10 to minGap10.
				if (((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psApplyMinRecall) == SIM_DynamicPhaseStateEnum.psApplyMinRecall) && ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.dpSkipLag) != SIM_DynamicPhaseStateEnum.dpSkipLag))
				{
					if (TimeBefore10 + TimeTo10 == 0)
					{
						dynamicInfo.GapTimer10 = (short)System.Math.Max(dynamicInfo.GapTimer10, maxGap10);
					}
					else if (dynamicInfo.nMaxTimer10 < TimeBefore10)
					{
						dynamicInfo.GapTimer10 = (short)System.Math.Max(dynamicInfo.GapTimer10, maxGap10);
					}
					else if (dynamicInfo.nMaxTimer10 > TimeBefore10 + TimeTo10)
					{
						dynamicInfo.GapTimer10 = (short)System.Math.Max(dynamicInfo.GapTimer10, minGap10);
					}
					else
					{
						// For example maxGap10 30, minGap10 10, TimeBefore10 100, TimeTo10 50,
						// nMaxTimer10 125 gives 30 - MulDiv(20, 25, 50) = 30 - 10 = 20.
						dynamicInfo.GapTimer10 = (short)System.Math.Max(dynamicInfo.GapTimer10, maxGap10 - DelphiFunctions.MulDiv(maxGap10 - minGap10, dynamicInfo.nMaxTimer10 - TimeBefore10, TimeTo10));
					}
				}
				// Gap-out is marked with dpSkipLag only after the gap timer expires and min green
				// and minInterval10 are both served.
				if (dynamicInfo.GapTimer10 == 0 && dynamicInfo.nGreenTime10 >= minGreen10 && dynamicInfo.nMaxTimer10 >= minGreen10 && dynamicInfo.nGreenTime10 >= minInterval10)
				{
					dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpSkipLag;
				}
				// While a ped interval times, psPedRecall is dropped during walk, psPedConfl ends
				// after walk plus don't-walk, and tcMin is reported on each tick the flag is set.
				if ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psPedConfl) == SIM_DynamicPhaseStateEnum.psPedConfl)
				{
					if (dynamicInfo.nPedTimer10 < WalkTime10)
					{
						dynamicInfo.mPhaseState &= ~SIM_DynamicPhaseStateEnum.psPedRecall;
					}
					if (dynamicInfo.nPedTimer10 >= WalkTime10 + DontWalkTime10)
					{
						dynamicInfo.mPhaseState &= ~SIM_DynamicPhaseStateEnum.psPedConfl;
					}
					termCode |= sActTermCodeEnum.tcMin;
				}
				if (bCoordinated())
				{
					if (inhibitMax)
					{
						// aux of 0 means the cycle clock has reached forceOff10 this tick; on the
						// first green tick, an aux of at least cycle minus half of maxSplit10 also
						// forces off.
						aux = GrapHelpUnitUnit.ModulateToBottom(cycleClock() - forceOff10, cycle());
						if (aux == 0)
						{
							dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psForceOff;
						}
						if (dynamicInfo.nGreenTime10 <= 1 && aux >= cycle() - maxSplit10 / 2)
						{
							dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psForceOff;
						}
					}
					else if (dynamicInfo.nMaxTimer10 >= maxSplit10 - yellow10 - allred10)
					{
						dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psForceOff;
					}
				}
				if (dynamicInfo.nGreenTime10 >= minGreen10 && ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psPedConfl) != SIM_DynamicPhaseStateEnum.psPedConfl))
				{
					if (dynamicInfo.nMaxTimer10 >= maxSplit10 - yellow10 - allred10)
					{
						pedAdv = true;
						// Under coordination outside transition, max-out waits until force-off has
						// been set.
						if (bCoordinated() && !bTransitioning() && ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psForceOff) != SIM_DynamicPhaseStateEnum.psForceOff))
						{
							pedAdv = false;
						}
						if (pedAdv)
						{
							dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psTerminate;
							termCode |= sActTermCodeEnum.tcMax;
						}
					}
					// Gap-out terminates only for recall types below MIN_RECALL and for
					// COORD_MIN_RECALL.
					if (mRecallType < SIM_RecallTypeEnum.MIN_RECALL || mRecallType == SIM_RecallTypeEnum.COORD_MIN_RECALL)
					{
						if ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.dpSkipLag) == SIM_DynamicPhaseStateEnum.dpSkipLag)
						{
							dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psTerminate;
						}
					}
				}
			}
		}

		/// <summary>
		/// Restarts timing without changing the indication: a pending ped recall on a ped phase
		/// with no ped interval running starts one and returns early; otherwise recall types up to
		/// COORD_RECALL, and COORD_MIN_RECALL, clear gap-out, termination and the max timer.
		/// </summary>
		public void ResetCounters()
		{
			if (mRecallType == SIM_RecallTypeEnum.PED_RECALL || (dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psPedRecall) == SIM_DynamicPhaseStateEnum.psPedRecall)
			{
				if (bPedPhase && ((dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psPedConfl) != SIM_DynamicPhaseStateEnum.psPedConfl))
				{
					dynamicInfo.nPedTimer10 = 0;
					dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psPedConfl;
					dynamicInfo.mPhaseState &= ~SIM_DynamicPhaseStateEnum.dpSkipLag;
					dynamicInfo.mPhaseState &= ~SIM_DynamicPhaseStateEnum.psTerminate;
					dynamicInfo.nMaxTimer10 = 0;
					return;
				}
			}
			if (mRecallType <= SIM_RecallTypeEnum.COORD_RECALL || mRecallType == SIM_RecallTypeEnum.COORD_MIN_RECALL)
			{
				dynamicInfo.mPhaseState &= ~SIM_DynamicPhaseStateEnum.dpSkipLag;
				dynamicInfo.mPhaseState &= ~SIM_DynamicPhaseStateEnum.psTerminate;
				dynamicInfo.nMaxTimer10 = 0;
			}
		}

		public void ResetSkipLag()
		{
			dynamicInfo.mPhaseState &= ~SIM_DynamicPhaseStateEnum.dpSkipLag;
		}

		/// <summary>
		/// Begins green, keeping only psApplyMinRecall from the old state plus psPedConfl for a ped
		/// recall on a ped phase, loading the gap timer with maxGap10 and zeroing all timers.
		/// </summary>
		public void StartActPhase()
		{
			if ((mRecallType == SIM_RecallTypeEnum.PED_RECALL || (dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psPedRecall) == SIM_DynamicPhaseStateEnum.psPedRecall) && bPedPhase)
			{
				dynamicInfo.mPhaseState = dynamicInfo.mPhaseState & SIM_DynamicPhaseStateEnum.psApplyMinRecall | SIM_DynamicPhaseStateEnum.psPedConfl;
			}
			else
			{
				dynamicInfo.mPhaseState &= SIM_DynamicPhaseStateEnum.psApplyMinRecall;
			}
			dynamicInfo.GapTimer10 = (short)maxGap10;
			dynamicInfo.nGreenTime10 = 0;
			dynamicInfo.nMaxTimer10 = 0;
			dynamicInfo.nPedTimer10 = 0;
			dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_GREEN;
		}

		public void TerminateActPhase()
		{
			dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_YELLOW;
			dynamicInfo.nGreenTime10 = 0;
		}

		public void UpdatePhaseState()
		{
			// dpDone and psApplyMinRecall are cleared on every call and re-derived, whereas
			// psPedRecall is only set here and is cleared by IncrementActPhase during walk.
			dynamicInfo.mPhaseState &= ~(SIM_DynamicPhaseStateEnum.dpDone | SIM_DynamicPhaseStateEnum.psApplyMinRecall);
			if (mActPhaseIsActive)
			{
				if (mRecallType > 0)
				{
					if (dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_BLANK_RED || mRecallType == SIM_RecallTypeEnum.MIN_RECALL || mRecallType == SIM_RecallTypeEnum.MAX_RECALL)
					{
						dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psApplyMinRecall;
					}

					if (mRecallType == SIM_RecallTypeEnum.PED_RECALL)
					{
						dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.psPedRecall;
					}
				}
			}
		}

		public TActPhase()
		{
		}

		public TActPhase(object a_owner)
		{
			controller = a_owner;
		}

		/// <summary>
		/// These helpers cast controller to TActuatedController, so they throw InvalidCastException
		/// while the parameterless constructor's placeholder object is still held.
		/// </summary>
		private bool bCoordinated()
		{
			return ((TActuatedController)controller).bCoordinated;
		}

		private bool bTransitioning()
		{
			return ((TActuatedController)controller).bTransitioning;
		}

		private int cycle()
		{
			return ((TActuatedController)controller).mSignalControllerCycle;
		}

		private int cycleClock()
		{
			return ((TActuatedController)controller).mControllerCycleTime;
		}
	}
}
