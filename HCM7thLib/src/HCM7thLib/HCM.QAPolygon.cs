/*
 * For one intersection, walks timers 1 through 8, works out a service time for each of the timer's
 * three movement slots from the timer's duration, and sends each slot to a QAP_ handler. The
 * handler is chosen by the left-turn mode string of the timer's vehicle phase, by lane counts and
 * by volumes. ComputePhaseAndTimerSettings must run first for each timer, because the po and pr it
 * returns feed some branches. After dispatch, negative IntCapacityN entries of the three slots are
 * set to zero. The Run* wrappers only box their typed arguments, because every QAP_ method takes
 * its arguments as ref object.
 */
using System.Collections.Concurrent;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace HCM7thLib
{
	public partial class HCM : GlobalConstants
	{
		/// <summary>
		/// intNo becomes the intersection index i, the first subscript of every array read here.
		/// CalcMOEs is only passed on to the handlers and is never reassigned in this method.
		/// </summary>
		public void ComputeQAPolygon(ref object CalcMOEs, ref object intNo)
		{
			int i = Conversions.ToInteger(intNo);
			int timer = 1;
			do
			{
				// Slot 0 is the phase whose left-turn mode picks the branch below. Slots 1 to 3
				// are passed where the handlers take a left, through and right phase.
				int vehPhase = TimerPhaseAssign[i, timer, 0];
				int thisPhase = TimerPhaseAssign[i, timer, 1];
				int opposingPhase1 = TimerPhaseAssign[i, timer, 2];
				int opposingPhase2 = TimerPhaseAssign[i, timer, 3];
				// Total lanes of the three slots. A timer with no lanes is skipped entirely,
				// including the capacity floor below. checked makes an overflow throw instead of
				// wrapping.
				int vehLaneNo = checked(IntLanesN[i, thisPhase] + IntLanesN[i, opposingPhase1] + IntLanesN[i, opposingPhase2]);
				int g = 0;
				int y = 0;
				int r = 0;
				float po = 0f;
				float qe = 0f;
				int pr = 0;
				int pl = 0;
				int tl = 0;
				int te = 0;
				if (vehLaneNo > 0)
				{
					// The callee takes every argument as ref object, so each value is boxed here
					// and unboxed afterwards. vehPhase and thisPhase are read back and may change.
					// Of the other outputs, only po and pr are read later in this method.
					object oI = i;
					object oTimer = timer;
					object oVehPhase = vehPhase;
					object oThisPhase = thisPhase;
					object oG = g;
					object oY = y;
					object oR = r;
					object oPr = pr;
					object oPl = pl;
					object oTl = tl;
					object oTe = te;
					object oPo = po;
					object oQe = qe;
					ComputePhaseAndTimerSettings(ref oI, ref oTimer, ref oVehPhase, ref oThisPhase, ref oG, ref oY, ref oR, ref oPr, ref oPl, ref oTl, ref oTe, ref oPo, ref oQe);
					qe = Conversions.ToSingle(oQe);
					po = Conversions.ToSingle(oPo);
					te = Conversions.ToInteger(oTe);
					tl = Conversions.ToInteger(oTl);
					pl = Conversions.ToInteger(oPl);
					pr = Conversions.ToInteger(oPr);
					r = Conversions.ToInteger(oR);
					y = Conversions.ToInteger(oY);
					g = Conversions.ToInteger(oG);
					thisPhase = Conversions.ToInteger(oThisPhase);
					vehPhase = Conversions.ToInteger(oVehPhase);
					// Effective green passed to the permissive handlers.
					float pc = TimerPermEffGreen[i, timer];
					// Left-slot service time is duration minus intergreen minus the phase's
					// start-up lost time plus its end use, e.g. 30 - 5 - 2 + 2 = 25. A result
					// below 0.1, such as 6 - 5 - 2 + 0 = -1, is raised to 0.1 so it stays
					// positive.
					float tsl = TimerDuration[i, timer] - TimerIntergreen[i, timer] - IntStartUpLostTimeN[i, thisPhase] + IntEndUseN[i, thisPhase];
					if ((double)tsl < 0.1)
					{
						tsl = 0.1f;
					}
					// Same formula using the through slot's lost time and end use.
					float tsp = TimerDuration[i, timer] - TimerIntergreen[i, timer] - IntStartUpLostTimeN[i, opposingPhase1] + IntEndUseN[i, opposingPhase1];
					if ((double)tsp < 0.1)
					{
						tsp = 0.1f;
					}
					// Same formula using the right slot's lost time and end use.
					float tsr = TimerDuration[i, timer] - TimerIntergreen[i, timer] - IntStartUpLostTimeN[i, opposingPhase2] + IntEndUseN[i, opposingPhase2];
					if ((double)tsr < 0.1)
					{
						tsr = 0.1f;
					}
					// The match is exact and case-sensitive. A mode that equals none of the
					// strings runs no handler for this timer. Pr/Pm and Prot. handle only the left
					// slot.
					if (Operators.CompareString(PhaseLeftModeN[i, vehPhase], "Pr/Pm", TextCompare: false) == 0)
					{
						RunProtPermExclLane(CalcMOEs, i, timer, vehPhase, thisPhase, pc, tsl);
					}
					else if (Operators.CompareString(PhaseLeftModeN[i, vehPhase], "Prot.", TextCompare: false) == 0)
					{
						RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, thisPhase, tsl, "Left");
					}
					else if (Operators.CompareString(PhaseLeftModeN[i, vehPhase], "--", TextCompare: false) == 0 && TimerProtPermWithShared[i, timer] == 0)
					{
						// If the right slot has lanes of its own, through and right each run as
						// exclusive lanes.
						if (IntLanesN[i, opposingPhase2] > 0)
						{
							RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							RunRightTurnExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase2, tsr);
						}
						else if (IntLanesN[i, opposingPhase2] == 0)
						{
							// If the right slot has no lanes but does have volume, the right
							// traffic is served in the through lanes as shared case 4.
							if ((double)IntVolumeN[i, opposingPhase2] > 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 4);
							}
							else
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
						}
					}
					else if (Operators.CompareString(PhaseLeftModeN[i, vehPhase], "Perm.", TextCompare: false) == 0)
					{
						// Permissive left. The first two layouts give the left its own lanes,
						// served with pc. The last two have no left lanes, so any left volume goes
						// through RunPermSharedLane in the through lanes.
						if (IntLanesN[i, thisPhase] > 0 && IntLanesN[i, opposingPhase2] > 0)
						{
							RunPermLeftExclLane(CalcMOEs, i, timer, vehPhase, thisPhase, pc);
							RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							RunRightTurnExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase2, tsr);
						}
						else if (IntLanesN[i, thisPhase] > 0 && IntLanesN[i, opposingPhase2] == 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							RunPermLeftExclLane(CalcMOEs, i, timer, vehPhase, thisPhase, pc);
							if ((double)IntVolumeN[i, opposingPhase2] > 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 6);
							}
							else
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
						}
						else if (IntLanesN[i, thisPhase] == 0 && IntLanesN[i, opposingPhase2] > 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							if ((double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunPermSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, pc, tsp, po, 7);
							}
							else
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
							RunRightTurnExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase2, tsr);
						}
						else if (IntLanesN[i, thisPhase] == 0 && IntLanesN[i, opposingPhase2] == 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							// With neither left nor right lanes, the volumes choose the case: left
							// only gives 7, right only gives protected shared 6, both give 8, and
							// neither gives a plain through lane.
							if ((double)IntVolumeN[i, opposingPhase2] == 0.0 && (double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunPermSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, pc, tsp, po, 7);
							}
							else if ((double)IntVolumeN[i, opposingPhase2] > 0.0 && (double)IntVolumeN[i, thisPhase] == 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 6);
							}
							else if ((double)IntVolumeN[i, opposingPhase2] == 0.0 && (double)IntVolumeN[i, thisPhase] == 0.0)
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
							else if ((double)IntVolumeN[i, opposingPhase2] > 0.0 && (double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunPermSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, pc, tsp, po, 8);
							}
						}
					}
					else if (Operators.CompareString(PhaseLeftModeN[i, vehPhase], "Split", TextCompare: false) == 0)
					{
						// Mirrors the Perm. layouts but treats the left as protected. An exclusive
						// left uses tsl. Shared lanes use RunProtSharedLane with case 10 when
						// right shares, 11 when left shares and 12 when both share.
						if (IntLanesN[i, thisPhase] > 0 && IntLanesN[i, opposingPhase2] > 0)
						{
							RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, thisPhase, tsl, "Left");
							RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							RunRightTurnExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase2, tsr);
						}
						else if (IntLanesN[i, thisPhase] > 0 && IntLanesN[i, opposingPhase2] == 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, thisPhase, tsl, "Left");
							if ((double)IntVolumeN[i, opposingPhase2] > 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 10);
							}
							else
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
						}
						else if (IntLanesN[i, thisPhase] == 0 && IntLanesN[i, opposingPhase2] > 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							if ((double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 11);
							}
							else
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
							RunRightTurnExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase2, tsr);
						}
						else if (IntLanesN[i, thisPhase] == 0 && IntLanesN[i, opposingPhase2] == 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							if ((double)IntVolumeN[i, opposingPhase2] == 0.0 && (double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 11);
							}
							else if ((double)IntVolumeN[i, opposingPhase2] > 0.0 && (double)IntVolumeN[i, thisPhase] == 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 10);
							}
							else if ((double)IntVolumeN[i, opposingPhase2] == 0.0 && (double)IntVolumeN[i, thisPhase] == 0.0)
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
							else if ((double)IntVolumeN[i, opposingPhase2] > 0.0 && (double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunProtSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp, 12);
							}
						}
					}
					else if (Operators.CompareString(PhaseLeftModeN[i, vehPhase], "--", TextCompare: false) == 0 && TimerProtPermWithShared[i, timer] > 0)
					{
						// Here pr from ComputePhaseAndTimerSettings is used as a timer index, and
						// vehPhase becomes slot 0 of that timer.
						vehPhase = TimerPhaseAssign[i, pr, 0];
						if (IntLanesN[i, thisPhase] == 0 && IntLanesN[i, opposingPhase2] > 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							// tsl is recomputed from timer pr's duration and intergreen, while tsp
							// still comes from the current timer. The handler gets tsp - tsl as
							// its effective green and tsl as its service time, e.g. 25 and 10 give
							// 15 and 10.
							tsl = TimerDuration[i, pr] - TimerIntergreen[i, pr] - IntStartUpLostTimeN[i, thisPhase] + IntEndUseN[i, thisPhase];
							if ((double)tsl < 0.1)
							{
								tsl = 0.1f;
							}
							if ((double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunPermSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp - tsl, tsl, po, 13);
							}
							else
							{
								RunProtMvmtExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase1, tsp, "Thru");
							}
							RunRightTurnExclLane(CalcMOEs, i, timer, vehPhase, opposingPhase2, tsr);
						}
						else if (IntLanesN[i, thisPhase] == 0 && IntLanesN[i, opposingPhase2] == 0 && IntLanesN[i, opposingPhase1] > 0)
						{
							tsl = TimerDuration[i, pr] - TimerIntergreen[i, pr] - IntStartUpLostTimeN[i, thisPhase] + IntEndUseN[i, thisPhase];
							if ((double)tsl < 0.1)
							{
								tsl = 0.1f;
							}
							// Case 13 when only the left has volume, 14 when left and right both
							// do. Any other volume pattern runs no handler here.
							if ((double)IntVolumeN[i, opposingPhase2] == 0.0 && (double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunPermSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp - tsl, tsl, po, 13);
							}
							else if ((double)IntVolumeN[i, opposingPhase2] > 0.0 && (double)IntVolumeN[i, thisPhase] > 0.0)
							{
								RunPermSharedLane(CalcMOEs, i, timer, vehPhase, thisPhase, opposingPhase1, opposingPhase2, tsp - tsl, tsl, po, 14);
							}
						}
					}
					// Any negative capacity left for the three slots of this timer is floored at
					// zero.
					if ((double)IntCapacityN[i, thisPhase] < 0.0)
					{
						IntCapacityN[i, thisPhase] = 0f;
					}
					if ((double)IntCapacityN[i, opposingPhase1] < 0.0)
					{
						IntCapacityN[i, opposingPhase1] = 0f;
					}
					if ((double)IntCapacityN[i, opposingPhase2] < 0.0)
					{
						IntCapacityN[i, opposingPhase2] = 0f;
					}
				}
				// Timer index 0 is never visited, since the loop starts at 1 and ends after 8.
				timer = checked(timer + 1);
			}
			while (timer <= 8);
		}

		/// <summary>
		/// Boxes the typed arguments for QAP_ProtPermExclLane. Anything the callee writes back
		/// through the refs stays in these locals and never reaches ComputeQAPolygon.
		/// </summary>
		private void RunProtPermExclLane(object calcMOEs, int i, int timer, int vehPhase, int phase, float effGreen, float serviceTime)
		{
			// GetObjectValue copies a boxed value type, so a value-type calcMOEs reaches the
			// handler as a separate box. A reference-type calcMOEs is passed as the same object.
			object moes = RuntimeHelpers.GetObjectValue(calcMOEs);
			object oI = i;
			object oTimer = timer;
			object oVehPhase = vehPhase;
			object oPhase = phase;
			object oEffGreen = effGreen;
			object oServiceTime = serviceTime;
			QAP_ProtPermExclLane(ref moes, ref oI, ref oTimer, ref oVehPhase, ref oPhase, ref oEffGreen, ref oServiceTime);
		}

		/// <summary>
		/// movement is the label "Left" or "Thru", used together with the service time of the
		/// matching slot.
		/// </summary>
		private void RunProtMvmtExclLane(object calcMOEs, int i, int timer, int vehPhase, int phase, float serviceTime, string movement)
		{
			object moes = RuntimeHelpers.GetObjectValue(calcMOEs);
			object oI = i;
			object oTimer = timer;
			object oVehPhase = vehPhase;
			object oPhase = phase;
			object oServiceTime = serviceTime;
			object oMovement = movement;
			QAP_ProtMvmtExclLane(ref moes, ref oI, ref oTimer, ref oVehPhase, ref oPhase, ref oServiceTime, ref oMovement);
		}

		/// <summary>
		/// Used only for the right slot, with service time tsr.
		/// </summary>
		private void RunRightTurnExclLane(object calcMOEs, int i, int timer, int vehPhase, int phase, float serviceTime)
		{
			object moes = RuntimeHelpers.GetObjectValue(calcMOEs);
			object oI = i;
			object oTimer = timer;
			object oVehPhase = vehPhase;
			object oPhase = phase;
			object oServiceTime = serviceTime;
			QAP_RightTurnExclLane(ref moes, ref oI, ref oTimer, ref oVehPhase, ref oPhase, ref oServiceTime);
		}

		/// <summary>
		/// Receives pc as its effective green rather than a service time.
		/// </summary>
		private void RunPermLeftExclLane(object calcMOEs, int i, int timer, int vehPhase, int phase, float effGreen)
		{
			object moes = RuntimeHelpers.GetObjectValue(calcMOEs);
			object oI = i;
			object oTimer = timer;
			object oVehPhase = vehPhase;
			object oPhase = phase;
			object oEffGreen = effGreen;
			QAP_PermLeftExclLane(ref moes, ref oI, ref oTimer, ref oVehPhase, ref oPhase, ref oEffGreen);
		}

		/// <summary>
		/// caseNo tells the handler which layout was chosen: 4, 6, 10, 11 or 12 in
		/// ComputeQAPolygon.
		/// </summary>
		private void RunProtSharedLane(object calcMOEs, int i, int timer, int vehPhase, int leftPhase, int thruPhase, int rightPhase, float serviceTime, int caseNo)
		{
			object moes = RuntimeHelpers.GetObjectValue(calcMOEs);
			object oI = i;
			object oTimer = timer;
			object oVehPhase = vehPhase;
			object oLeftPhase = leftPhase;
			object oThruPhase = thruPhase;
			object oRightPhase = rightPhase;
			object oServiceTime = serviceTime;
			object oCaseNo = caseNo;
			QAP_ProtSharedLane(ref moes, ref oI, ref oTimer, ref oVehPhase, ref oLeftPhase, ref oThruPhase, ref oRightPhase, ref oServiceTime, ref oCaseNo);
		}

		/// <summary>
		/// caseNo is 7, 8, 13 or 14. effGreen is pc, or tsp - tsl in the shared protected-permitted
		/// branch, and po comes from ComputePhaseAndTimerSettings.
		/// </summary>
		private void RunPermSharedLane(object calcMOEs, int i, int timer, int vehPhase, int leftPhase, int thruPhase, int rightPhase, float effGreen, float serviceTime, float po, int caseNo)
		{
			object moes = RuntimeHelpers.GetObjectValue(calcMOEs);
			object oI = i;
			object oTimer = timer;
			object oVehPhase = vehPhase;
			object oLeftPhase = leftPhase;
			object oThruPhase = thruPhase;
			object oRightPhase = rightPhase;
			object oEffGreen = effGreen;
			object oServiceTime = serviceTime;
			object oPo = po;
			object oCaseNo = caseNo;
			QAP_PermSharedLane(ref moes, ref oI, ref oTimer, ref oVehPhase, ref oLeftPhase, ref oThruPhase, ref oRightPhase, ref oEffGreen, ref oServiceTime, ref oPo, ref oCaseNo);
		}
	}
}
