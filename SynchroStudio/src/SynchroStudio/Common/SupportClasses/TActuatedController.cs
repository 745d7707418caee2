/*
 * Runs an actuated signal controller, coordinated or free, on top of TSignalController, with up to
 * 32 TActPhase objects arranged by barrier, ring and position in mPhaseSeq. Each simulation tick
 * IncrementControllerTime advances the cycle clock, refreshes detector calls, lets each ring's
 * active phase time itself, hands rings over to their next phase, and picks the next barrier
 * through GetNextBarr, TimeToBarrSwitch and SetNextBarrPhases; when coordinated, CanStartNow
 * limits starts to yield windows. SetStaticInfo must run before any timing, because it builds
 * mPhaseSeq, maxBarr, maxRing, barrCoord and cycleStart from the time plan; SetControllerTime then
 * places the active phases by their offsets. After a time plan change, a transition shortens or
 * lengthens max splits until the controller is close to its offset again. Controller state is
 * saved to and restored from history records, and per-interval statistics are collected while the
 * scheduler records.
 */
using System;
using SimHistoryUnit;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Structs;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.SimTraffic;
using SynchroStudio.SimTraffic.Helpers;
using System.IO;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// TActuatedController class definition
    /// </summary>
    public class TActuatedController : TSignalController, IDisposable
    {
        /// <summary>
        /// Barrier that holds a reference phase; SetStaticInfo sets it only when the controller is
        /// coordinated. CanStartNow reads its yield windows from this barrier, and the transition
        /// logic compares mCurrentBarrier with it.
        /// </summary>
        internal int barrCoord;
        /// <summary>
        /// Cycle time at which a coordinated cycle begins, or -1 when not coordinated. cycleMax
        /// measures times relative to it, and IncrementControllerTime records one cycle statistic
        /// each time the clock reaches it.
        /// </summary>
        internal int cycleStart;
        /// <summary>
        /// Highest barrier index and highest ring index that hold a configured phase. SetStaticInfo
        /// computes both and never sets either below 1, and most scans stop at them.
        /// </summary>
        internal int maxBarr;
        internal int maxRing;
        /// <summary>
        /// Set by StartTransition when the transition shortens splits rather than lengthening them.
        /// FinishTransition uses it to choose its end thresholds.
        /// </summary>
        internal bool bTransShort;
        /// <summary>
        /// mNextBarrier &gt; 0 is a barrier the controller is heading to. -1 means it stays in the
        /// current barrier, and rings may start their next phase within that barrier. 0 means
        /// nothing is calling. GetNextBarr can also return -2, which is never treated as a target.
        /// </summary>
        internal int mCurrentBarrier;
        internal int mNextBarrier;
        /// <summary>
        /// Bit mask of phases, with bit p-1 for phase p. A set bit lets NextPhaseIn serve the
        /// phase's swapped-position partner again before moving on. BeginInterval fills it at the
        /// start of a transition.
        /// </summary>
        internal int reserviceLeading;
        /// <summary>
        /// Cycle-statistics bookkeeping: whether a cycle start has been stamped, the network time
        /// of that start, and the number of ticks since then in which every ring was ready to hand
        /// over.
        /// </summary>
        internal bool bInCycle;
        internal int timeCStart;
        internal int timeDwell;
        /// <summary>
        /// Set from the control type in SetStaticInfo. It selects the coordinated branch of
        /// IncrementControllerTime together with bTransitioning and OnMainStreet.
        /// </summary>
        public bool bCoordinated;
        public bool bTransitioning;

        public SetOf<SIM_DynamicPhaseStateEnum>[] priorityCalls = new SetOf<SIM_DynamicPhaseStateEnum>[CommonConstants.maxPriorityCall + 1];

        /// <summary>
        /// Filled only while the scheduler records. The constructor replaces this instance, and
        /// Dispose frees it.
        /// </summary>
        public TActStatistics stats = new TActStatistics();


        /// <summary>
        /// Returns how far the active phase's own clock is ahead of the controller clock, wrapped
        /// by the cycle length. The clock comes from the first ring (1..4) that has an active
        /// phase; if none has one, clock equals mControllerCycleTime and the difference is 0. For
        /// example, with a cycle of 1000, a phase clock of 100 and a controller time of 800, the
        /// raw difference is -700, which wraps to 300 if ModulateToBottom wraps into 0..cycle-1.
        /// </summary>
        private int AmountBehind()
        {
            int result;
            int p2;
            {
                int clock = mControllerCycleTime;
                for (int nr = 1; nr <= 4; nr++)
                {
                    p2 = mActivePhase[nr];
                    if (p2 > 0)
                    {
                        clock = mActPhases[p2].GetCurrentClock();
                        break;
                    }
                }
                result = GrapHelpUnitUnit.ModulateToBottom(clock - mControllerCycleTime, mSignalControllerCycle);
            }
            return result;
        }

        /// <summary>
        /// Decides whether phase p may start at the current cycle time under coordination by
        /// testing the clock against a yield window through TimeInRange. The window depends on
        /// where p sits relative to the reference phases of barrCoord and on the plan's yield
        /// point. Every window is shifted earlier by the longest yellow plus all-red of those
        /// reference phases (mx_red), so that the clearance is covered.
        /// </summary>
        private bool CanStartNow(int p)
        {
            int n;
            int[] start_order = new int[5];
            int[] ryt = new int[5];
            bool had_ref_ph;
            int tcy_red;
            int tcy_yel;
            int ph;
            int rg;
            int pos;
            int mx_red;
            int start;
            int[] barrtcy_start = new int[5];
            int[] red_starts = new int[5];

            // barrtcy_start[b] is the offset of the phase in position 1 of the first ring that has
            // one in barrier b, or -1 when barrier b is empty. It is used below as the start time
            // of each barrier.
            for (n = 1; n <= maxBarr; n++)
            {
                barrtcy_start[n] = -1;
                for (rg = 1; rg <= 4; rg++)
                {
                    if (mPhaseSeq[n, rg, 1] > 0)
                    {
                        barrtcy_start[n] = mActPhases[mPhaseSeq[n, rg, 1]].offset10;
                        break;
                    }
                }
            }

            mx_red = 0;
            // Here n walks the rings of the coordinated barrier and rg walks positions within a
            // ring. For each reference phase, ryt is its clearance, start_order is the end of its
            // extended split, and red_starts is the point where it may yield. For
            // coordinated-recall phases with a yield point other than single, that point is offset
            // plus min green plus clearance; otherwise it is the split end.
            for (n = 1; n <= 4; n++)
            {
                red_starts[n] = -1;
                start_order[n] = -1;
                ryt[n] = 0;
                for (rg = 1; rg <= 4; rg++)
                {
                    ph = mPhaseSeq[barrCoord, n, rg];
                    if (mControllerTimePlan.timePlanScenario.IsRefPhase(ph))
                    {
                        ryt[n] = yelRed(ph);
                        start_order[n] = GrapHelpUnitUnit.ModulateToBottom(mActPhases[ph].offset10 + mControllerTimePlan.GetCPhaseObject(ph).mExtendedSplit, mSignalControllerCycle);

                        if (mActPhases[ph].mRecallType == SIM_RecallTypeEnum.COORD_RECALL && mControllerTimePlan.timePlanScenario.YieldPoint != eYieldPoint.ypSingle)
                            red_starts[n] = GrapHelpUnitUnit.ModulateToBottom(mActPhases[ph].offset10 + mActPhases[ph].minGreen10 + yelRed(ph), mSignalControllerCycle);
                        else
                            red_starts[n] = start_order[n];
                    }
                }
                mx_red = Math.Max(mx_red, ryt[n]);
            }
            // Steps forward from barrCoord to the next barrier that has a start time, wrapping
            // from maxBarr to 1. If no other barrier has one, the loop stops back at barrCoord.
            rg = barrCoord;
            do
            {
                rg++;
                if (rg > maxBarr) { rg = 1; }
            } while (barrtcy_start[rg] < 0 && rg != barrCoord);
            had_ref_ph = false;
            start = barrtcy_start[rg];
            // start becomes the latest yield point among the rings' reference phases, compared
            // with cycleMax so that "latest" is judged within the coordinated cycle. If no ring
            // has a reference phase, it stays at the next barrier's start.
            for (n = 1; n <= 4; n++)
            {
                if (red_starts[n] >= 0)
                {
                    if (had_ref_ph)
                    {
                        start = cycleMax(start, red_starts[n]);
                    }
                    else
                    {
                        start = red_starts[n];
                    }
                    had_ref_ph = true;
                }
            }
            // When p is in the coordinated barrier and a reference phase comes before it in its
            // own ring, p may start only between that ring's yield point and the end of the
            // reference split. Both ends are moved back by that ring's clearance.
            if (mControllerTimePlan.timePlanScenario.mTimePlanBarriers[p] == barrCoord)
            {
                n = mControllerTimePlan.timePlanScenario.mTimePlanRings[p];
                had_ref_ph = false;
                for (pos = 1; pos <= 4; pos++)
                {
                    if (mPhaseSeq[barrCoord, n, pos] == p) { break; }
                    ph = mPhaseSeq[barrCoord, n, pos];
                    if (mControllerTimePlan.timePlanScenario.IsRefPhase(ph))
                    {
                        had_ref_ph = true;
                    }
                }
                if (had_ref_ph)
                {
                    return TimeInRange(red_starts[n] - ryt[n], start_order[n] - ryt[n]);
                }
            }
            // Flexible yield allows starts from the latest yield point until the next barrier's
            // start. Late yield allows them until the start of p's barrier. Any other yield point
            // gives a window that starts and ends at p's barrier start, so only one clock value
            // passes.
            switch (mControllerTimePlan.timePlanScenario.YieldPoint)
            {
                case eYieldPoint.ypFlexible:
                    tcy_yel = start;
                    tcy_red = barrtcy_start[rg];
                    break;
                case eYieldPoint.ypLate:
                    tcy_yel = start;
                    tcy_red = barrtcy_start[mControllerTimePlan.timePlanScenario.mTimePlanBarriers[p]];
                    break;
                default:
                    tcy_yel = barrtcy_start[mControllerTimePlan.timePlanScenario.mTimePlanBarriers[p]];
                    tcy_red = barrtcy_start[mControllerTimePlan.timePlanScenario.mTimePlanBarriers[p]];
                    break;
            }

            return TimeInRange(tcy_yel - mx_red, tcy_red - mx_red);
        }

        /// <summary>
        /// Returns whichever of t1 and t2 comes later in the cycle that begins at cycleStart,
        /// expressed again as an absolute cycle time. For example, with a cycle of 1000 and
        /// cycleStart 900, t1=950 and t2=50 become 50 and 150 after the shift, so 50 is returned
        /// even though it is numerically smaller, assuming the helpers wrap into the cycle.
        /// </summary>
        private int cycleMax(int t1, int t2)
        {
            int x1 = GrapHelpUnitUnit.ModulateToTop(t1 - cycleStart, mSignalControllerCycle);
            int x2 = GrapHelpUnitUnit.ModulateToTop(t2 - cycleStart, mSignalControllerCycle);
            return GrapHelpUnitUnit.ModulateToBottom(Math.Max(x1, x2) + cycleStart, mSignalControllerCycle);
        }

        /// <summary>
        /// Rewrites maxSplit10 of every active phase for a transition and returns the cycle length
        /// those splits give. Each barrier contributes the largest ring sum of its splits, and the
        /// four barriers are added together. The green part (fmaxSplit minus yellow and all-red) is
        /// scaled by 0.83 to shorten or by 1.17 to lengthen. For example, with fmaxSplit 300 and a
        /// clearance of 40, the green of 260 becomes 216 (split 256) when short and 304 (split 344)
        /// when long.
        /// </summary>
        private int FindTransMaxTimes(bool bGoShort)
        {
            int result;
            int fcy_len;
            int bg2;
            int rg2;
            int p;
            int p2;
            int ph;
            int yLen;
            int bShort;
            {
                var scenario = mControllerTimePlan.timePlanScenario;
                result = 0;
                for (bg2 = 1; bg2 <= 4; bg2++)
                {
                    fcy_len = 0;
                    for (rg2 = 1; rg2 <= 4; rg2++)
                    {
                        p2 = 0;
                        for (p = 1; p <= 4; p++)
                        {
                            ph = scenario.mTimePlaneBarRingPosPhases[bg2, rg2, p];
                            if (ph != 0 && mActPhases[ph].mActPhaseIsActive)
                            {
                                yLen = yelRed(ph);
                                if (bGoShort)
                                {
                                    // A shortened green is never below min green. It is raised to
                                    // walk plus flashing don't walk when that pedestrian time does
                                    // not fit the shortened green but fits the plan's full green.
                                    bShort = (int)Math.Round(Convert.ToDouble((scenario.mTimePlanPhases[ph].fmaxSplit - yLen) * 0.83));
                                    if (bShort < mActPhases[ph].minGreen10)
                                    {
                                        bShort = mActPhases[ph].minGreen10;
                                    }
                                    if (((mActPhases[ph].DontWalkTime10 + mActPhases[ph].WalkTime10) > bShort) &&
                                        ((mActPhases[ph].DontWalkTime10 + mActPhases[ph].WalkTime10) <= (scenario.mTimePlanPhases[ph].fmaxSplit - yLen)))
                                    {
                                        bShort = mActPhases[ph].DontWalkTime10 + mActPhases[ph].WalkTime10;
                                    }
                                    mActPhases[ph].maxSplit10 = bShort + yLen;
                                }
                                else
                                {
                                    mActPhases[ph].maxSplit10 = (int)(Math.Round(Convert.ToDouble((scenario.mTimePlanPhases[ph].fmaxSplit - yLen) * 1.17)) + yLen);
                                }
                                p2 = p2 + mActPhases[ph].maxSplit10;
                            }
                        }
                        if (p2 > fcy_len) { fcy_len = p2; }
                    }
                    result = result + fcy_len;
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses the barrier to serve next. Unless bIgnoreThis is set, it first returns the
        /// pending mNextBarrier (or -1) when any ring still has a next phase, or a calling phase
        /// later in the current barrier, so the current barrier is finished first. Otherwise it
        /// returns the first barrier after the current one, wrapping around, that has a calling
        /// phase. It returns -2 when the only caller is a green active phase, and 0 when nothing
        /// calls. With bChkYield, candidates must also pass CanStartNow.
        /// </summary>
        private int GetNextBarr(bool bIgnoreThis, bool bChkYield)
        {
            int result;
            int bg;
            int rg;
            int p;
            int ph;
            bool hdd;
            {
                if (!bIgnoreThis)
                {
                    result = -1;
                    if (mNextBarrier > 0)
                    {
                        result = mNextBarrier;
                    }

                    // In this loop bg is used as a ring index: it reads mNextPhase and passes bg
                    // as the ring to NextPhaseIn.
                    for (bg = 1; bg <= 4; bg++)
                    {
                        if (mNextPhase[bg] > 0)
                        {
                            return result;
                        }

                        if (NextPhaseIn(bg, false, false, bChkYield) > 0)
                        {
                            return result;
                        }
                    }
                }

                result = 0;
                for (bg = mCurrentBarrier + 1; bg <= maxBarr; bg++)
                {
                    if (result > 0)
                    {
                        break;
                    }

                    for (rg = 1; rg <= maxRing; rg++)
                    {
                        for (p = 1; p <= 4; p++)
                        {
                            ph = mPhaseSeq[bg, rg, p];
                            if (ph == 0)
                            {
                                break;
                            }

                            if (!bChkYield || CanStartNow(ph))
                            {
                                if (IsPhaseCalling(ph))
                                {
                                    result = bg;
                                    break;
                                }
                            }
                        }
                    }
                }

                // The wrap-around pass covers barriers up to and including the current one. In a
                // ring, phases before the active phase count as callers; phases after it (hdd set)
                // count only if they were skipped with dpSkipLag. An active phase already past
                // green that is still calling makes its own barrier the answer.
                for (bg = 1; bg <= mCurrentBarrier; bg++)
                {
                    if (result > 0)
                    {
                        break;
                    }

                    for (rg = 1; rg <= maxRing; rg++)
                    {
                        hdd = false;
                        for (p = 1; p <= 4; p++)
                        {
                            ph = mPhaseSeq[bg, rg, p];
                            if (ph == 0)
                            {
                                break;
                            }

                            if (ph == mActivePhase[rg])
                            {
                                if (mActPhases[ph].dynamicInfo.mSignalIndication > SIM_SignalIndicationEnum.INDICATION_GREEN && IsPhaseCalling(ph))
                                {
                                    result = bg;
                                    break;
                                }
                                hdd = true;
                                if (result == 0 && IsPhaseCalling(ph))
                                {
                                    result = -2;
                                }
                            }
                            else
                            {
                                if (IsPhaseCalling(ph))
                                {
                                    if (!hdd || mActPhases[ph].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpSkipLag))
                                    {
                                        if (!bChkYield || CanStartNow(ph))
                                        {
                                            result = bg;
                                            break;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when p is marked in overlapArray against any ring's active phase. SetNextBarrPhases
        /// uses this to let a phase of another barrier be committed as a next phase.
        /// </summary>
        private bool IsOverLap(int p)
        {
            int rg;

            for (rg = 1; rg <= 4; rg++)
            {
                if (mActivePhase[rg] != 0 && this.overlapArray[p, mActivePhase[rg]])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Slots become null after Dispose, and slot 0 is never allocated, so a null phase is
        /// treated as not calling.
        /// </summary>
        private bool IsPhaseCalling(int p)
        {
            bool result = false;
            if (mActPhases[p] != null)
                result = mActPhases[p].IsPhaseCalling();
            return result;
        }

        /// <summary>
        /// Tests bit p-1 of reserviceLeading. For p=32 this is the sign bit, which the != 0 test
        /// still handles.
        /// </summary>
        private bool IsReserviceLeading(int p)
        {
            return (this.reserviceLeading & (1 << (p - 1))) != 0 ? true : false;
        }

        /// <summary>
        /// Returns the phase that ring rg should serve next inside the current barrier, or 0. When
        /// the ring has an active phase and bStartFirst is false, it first returns the
        /// swapped-position partner of a phase marked for reservice if that partner is calling;
        /// then it scans the positions after the active phase, skipping a partner that is itself
        /// marked. With bStartFirst it scans from position 1 and falls back to the last non-calling
        /// dual-entry phase it met. With bSetSkip, the scan also clears the reservice bit and marks
        /// passed non-calling phases with dpSkipLag.
        /// </summary>
        private int NextPhaseIn(int rg, bool bSetSkip, bool bStartFirst, bool bChkYield)
        {
            int result;
            int dual;
            int p2;
            int n;
            int p;
            {
                dual = 0;
                p = mActivePhase[rg];

                if ((p > 0) && !bStartFirst)
                {
                    if (IsReserviceLeading(p))
                    {
                        p2 = mControllerTimePlan.SwappedPositionPhaseId(p);
                        if (IsPhaseCalling(p2))
                        {
                            return p2;
                        }
                        if (bSetSkip)
                        {
                            ClearReserviceLeading(p);
                        }
                    }

                    p2 = mControllerTimePlan.SwappedPositionPhaseId(p);
                    if (!IsReserviceLeading(p2))
                    {
                        p2 = 0;
                    }

                    // Only the positions after the active phase are considered, and an empty slot
                    // ends the scan. If the active phase is not in the current barrier's ring,
                    // nothing is found and 0 is returned.
                    for (n = 1; n <= 4; n++)
                    {
                        if (mPhaseSeq[mCurrentBarrier, rg, n] == p)
                        {
                            for (int i = n + 1; i <= 4; i++)
                            {
                                result = mPhaseSeq[mCurrentBarrier, rg, i];
                                if (result == 0)
                                {
                                    return dual;
                                }
                                if (p2 != result)
                                {
                                    if (!bChkYield || CanStartNow(result))
                                    {
                                        if (IsPhaseCalling(result))
                                        {
                                            if (!mActPhases[result].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpSkipLag))
                                            {
                                                return result;
                                            }
                                        }
                                        else if (bSetSkip)
                                            mActPhases[result].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpSkipLag;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                else if ((mCurrentBarrier > 0) & bStartFirst)
                {
                    for (n = 1; n <= 4; n++)
                    {
                        result = mPhaseSeq[mCurrentBarrier, rg, n];
                        if (result == 0) { break; }
                        if (!bChkYield || CanStartNow(result))
                        {
                            if (IsPhaseCalling(result))
                            {
                                if (!mActPhases[result].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpSkipLag))
                                {
                                    return result;
                                }
                            }
                            else if (mActPhases[result].dualEntry)
                            {
                                dual = result;
                            }
                        }
                    }
                }
            }
            result = dual;
            return result;
        }

        /// <summary>
        /// True only when at least one ring has an active phase, every active phase has a recall
        /// type at or above COORD_RECALL, and all of those phases are green. An active phase with a
        /// lower recall type returns false at once, even if an earlier ring had set true.
        /// </summary>
        private bool OnMainStreet()
        {
            bool result = false;
            for (int rg = 1; rg <= maxRing; rg++)
            {
                if (mActivePhase[rg] > 0)
                {
                    result = true;
                    if (mActPhases[mActivePhase[rg]].mRecallType < SIM_RecallTypeEnum.COORD_RECALL)
                    {
                        return false;
                    }

                    if (mActPhases[mActivePhase[rg]].dynamicInfo.mSignalIndication != SIM_SignalIndicationEnum.INDICATION_GREEN)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Tests whether the controller clock lies in the forward window from t1 to t2, measuring
        /// both the window length and the clock position from t1. For example, with a cycle of
        /// 1000, t1=900 and t2=100 give a length of 200: a clock of 950 sits at 50 and passes,
        /// while 500 sits at 600 and fails. When t1 equals t2, only a clock equal to t1 passes.
        /// </summary>
        private bool TimeInRange(int t1, int t2)
        {
            bool result;
            int g;
            g = GrapHelpUnitUnit.ModulateToBottom(t2 - t1, mSignalControllerCycle);
            result = GrapHelpUnitUnit.ModulateToBottom((mControllerCycleTime - t1), mSignalControllerCycle) <= g;
            return result;
        }

        /// <summary>
        /// Estimates the time left before every ring can cross the barrier. If any ring still has
        /// another phase to serve in the current barrier, it returns maxBarrierClear, which means
        /// not soon. Otherwise it takes the largest remaining time among active phases that will
        /// not simply continue as their own next phase in the same barrier. A value larger than the
        /// longest yellow plus all-red also becomes maxBarrierClear, so any other result is within
        /// clearance reach.
        /// </summary>
        private int TimeToBarrSwitch()
        {
            int result;
            int w, rg, p;
            int maxylen;

            for (rg = 1; rg <= maxRing; rg++)
            {
                p = mActivePhase[rg];
                if (p != 0)
                {
                    if (NextPhaseIn(rg, false, false, false) > 0)
                    {
                        return CommonConstants.maxBarrierClear;
                    }
                }
            }

            maxylen = 0;
            result = 0;
            for (rg = 1; rg <= maxRing; rg++)
            {
                p = mActivePhase[rg];
                if (p != 0)
                {
                    maxylen = Math.Max(maxylen, yelRed(p));

                    if ((mActPhases[p].dynamicInfo.mSignalIndication != SIM_SignalIndicationEnum.INDICATION_GREEN) || (mNextBarrier != mCurrentBarrier) || (p != mNextPhase[rg]))
                    {
                        w = mActPhases[p].RemainingTime();
                        result = Math.Max(result, w);
                    }
                }
            }
            if (result > maxylen)
            {
                result = CommonConstants.maxBarrierClear;
            }
            return result;
        }

        /// <summary>
        /// Clearance interval of phase p: yellow plus all-red, in the same units as the splits.
        /// </summary>
        private int yelRed(int p)
        {
            return mActPhases[p].yellow10 + mActPhases[p].allred10;
        }

        /// <summary>
        /// Needs all 32 slots allocated, which the constructor does before calling it.
        /// </summary>
        private void ClearDynInfo()
        {
            for (int p = 1; p <= 32; p++)
            {
                mActPhases[p].ClearDynInfo();
            }
        }

        private void ClearReserviceLeading(int p)
        {
            this.reserviceLeading &= ~(1 << (p - 1));
        }

        /// <summary>
        /// Ends an active transition once AmountBehind is small enough: with a short transition,
        /// under 30% of the cycle, or under 50% while serving the coordinated barrier; with a long
        /// one, under 20%, or under 30% in that barrier. For example, with a cycle of 1000 and a
        /// short transition, a lag of 400 ends it only in barrCoord. When it ends, each active
        /// phase's maxSplit10 returns to the plan's fmaxSplit.
        /// </summary>
        private void FinishTransition()
        {
            int t;
            int tcyLen;
            if (!this.bTransitioning)
            {
                return;
            }
            t = AmountBehind();
            if (bTransShort)
            {
                if (t < mSignalControllerCycle * 0.3)
                {
                    this.bTransitioning = false;
                }

                if (mCurrentBarrier == barrCoord && t < mSignalControllerCycle * 0.5)
                {
                    bTransitioning = false;
                }
            }
            else
            {
                if (t < mSignalControllerCycle * 0.2)
                {
                    bTransitioning = false;
                }
                if (mCurrentBarrier == barrCoord && t < mSignalControllerCycle * 0.30)
                {
                    bTransitioning = false;
                }
            }
            {
                if (!bTransitioning)
                {
                    for (tcyLen = 1; tcyLen <= 32; tcyLen++)
                    {
                        if (mActPhases[tcyLen].mActPhaseIsActive)
                        {
                            mActPhases[tcyLen].maxSplit10 = mControllerTimePlan.GetCPhaseObject(tcyLen).fmaxSplit;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called just before a phase is terminated. While the scheduler records, it counts a hit.
        /// If StartActControllerPhase opened a record for the phase, it measures the phase's
        /// duration in network time, restarts the record's clock, adds tcMax for coordinated-recall
        /// phases and tcMin when the duration equals min green, and stores the result.
        /// </summary>
        private void RecordPhase(int p)
        {
            int cycLen;
            {
                if (!SimSchedulerModel.gScheduler.bRecording)
                {
                    return;
                }
                stats.HitPhase(p);
                if (!recordPhases[p].bInRecord)
                {
                    return;
                }
                cycLen = NetManagerHelper.gNetManager.NetworkTime() - recordPhases[p].stTime;
                recordPhases[p].stTime = NetManagerHelper.gNetManager.NetworkTime();
                if (mActPhases[p].mRecallType >= SIM_RecallTypeEnum.COORD_RECALL)
                {
                    recordPhases[p].tc = recordPhases[p].tc | sActTermCodeEnum.tcMax;
                }
                if (cycLen == mActPhases[p].minGreen10)
                {
                    recordPhases[p].tc = recordPhases[p].tc | sActTermCodeEnum.tcMin;
                }
                stats.AddPhase(p, cycLen, recordPhases[p].tc);
            }
        }

        /// <summary>
        /// Run at every barrier switch, so skip marks left from the previous barrier do not hide
        /// phases in the new one.
        /// </summary>
        private void ResetSkipLag()
        {
            for (int p = 1; p <= 32; p++)
            {
                mActPhases[p].ResetSkipLag();
            }
        }

        /// <summary>
        /// Commits a next phase for each ring that has none, for the barrier in mNextBarrier. The
        /// ring is first marked with PHASE_COMMITED_TO_AMBIGUOUS, so it is handled only once. It
        /// then looks for the first calling phase, or failing that the first dual-entry phase, in
        /// the target barrier. That phase is assigned only if it overlaps an active phase or the
        /// target barrier is the current one; otherwise the marker stays. Rings whose active phase
        /// is already past green are left with the marker.
        /// </summary>
        private void SetNextBarrPhases()
        {
            if (mNextBarrier > 0)
            {
                bool found;
                int p;
                for (int bg = mNextBarrier, rg = 1; rg <= maxRing; rg++)
                {
                    if (mNextPhase[rg] == 0)
                    {
                        mNextPhase[rg] = CommonConstants.PHASE_COMMITED_TO_AMBIGUOUS;
                        if ((mActivePhase[rg] <= 0) || (mActPhases[mActivePhase[rg]].dynamicInfo.mSignalIndication <= SIM_SignalIndicationEnum.INDICATION_GREEN))
                        {
                            found = false;
                            for (int ps = 1; ps <= 4; ps++)
                            {
                                p = mPhaseSeq[bg, rg, ps];
                                if (p == 0)
                                {
                                    break;
                                }

                                if (IsPhaseCalling(p))
                                {
                                    if (IsOverLap(p) || (mNextBarrier == mCurrentBarrier))
                                    {
                                        mNextPhase[rg] = p;
                                    }
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                for (int ps1 = 1; ps1 <= 4; ps1++)
                                {
                                    p = mPhaseSeq[bg, rg, ps1];
                                    if (p == 0)
                                    {
                                        break;
                                    }

                                    if (mActPhases[p].dualEntry)
                                    {
                                        if (!IsOverLap(p) && (mNextBarrier != mCurrentBarrier))
                                        {
                                            break;
                                        }

                                        mNextPhase[rg] = p;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SetReserviceLeading(int p)
        {
            reserviceLeading = this.reserviceLeading | (1 << (p - 1));
        }

        /// <summary>
        /// Moves ring r to phase p. The old phase is blanked to BLANK_RED, p is started, and a
        /// statistics record is opened when recording. Nothing happens if p is already the green
        /// active phase. The p &lt;= 0 test must come before the indication check, because slot 0
        /// of mActPhases is never allocated. Passing 0 leaves the ring idle.
        /// </summary>
        private void StartActControllerPhase(int r, int p)
        {
            mNextPhase[r] = 0;
            if ((mActivePhase[r] != p) || (p <= 0) || (mActPhases[mActivePhase[r]].dynamicInfo.mSignalIndication != SIM_SignalIndicationEnum.INDICATION_GREEN))
            {
                if (mActivePhase[r] > 0)
                {
                    mActPhases[mActivePhase[r]].dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
                }

                mActivePhase[r] = p;
                if (p > 0)
                {
                    mActPhases[p].StartActPhase();
                    if (SimSchedulerModel.gScheduler.bRecording)
                    {
                        recordPhases[p].bInRecord = true;
                        recordPhases[p].stTime = NetManagerHelper.gNetManager.NetworkTime();
                        recordPhases[p].tc = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a plan-change transition, but only when coordinated. FinishTransition runs first,
        /// so a controller that is already close to its offset ends the transition at once. If it
        /// is more than half a cycle behind and the shortened splits give a cycle no longer than
        /// 90% of the cycle length, the short splits that FindTransMaxTimes(true) just wrote stay
        /// in place. Otherwise they are overwritten with lengthened splits. For example, with a
        /// cycle of 1000, a lag of 600 and a short total of 850, short mode is chosen.
        /// </summary>
        private void StartTransition()
        {
            if (!this.bCoordinated)
            {
                this.bTransitioning = false;
                return;
            }
            this.bTransShort = false;
            FinishTransition();
            if (!this.bTransitioning)
            {
                return;
            }
            if ((AmountBehind() > mSignalControllerCycle / 2) && (FindTransMaxTimes(true) <= mSignalControllerCycle * 0.9))
            {
                this.bTransShort = true;
                return;
            }
            FindTransMaxTimes(false);
        }

        /// <summary>
        /// Per-phase arrays are sized 33 so they can be indexed by phase number 1..32; slot 0 is
        /// not used. dynPosn holds each phase's compacted position in its ring.
        /// </summary>
        internal int [] dynPosn = new int [33];
        public TActPhase [] mActPhases = new TActPhase[33];

        /* Declaration of response array to traditional barrier ring pase structures.
         * array[barrier] of array[ring] of array[index] of Phase number.
         */
        internal int[,,] mPhaseSeq = new int[5, 5, 5];
        /// <summary>
        /// Symmetric phase-pair table, filled by SetOverlap and read by IsOverLap.
        /// </summary>
        internal bool[,] overlapArray = new bool[33, 33];

        /// <summary>
        /// Per-phase recording state: whether a phase interval is open, its start network time and
        /// the termination codes gathered so far.
        /// </summary>
        internal tRecordPhase[] recordPhases = new tRecordPhase[33];

        /// <summary>
        /// Order matters: all 32 phases are created before ClearDynInfo and SetStaticInfo use them,
        /// and SetStaticInfo reads mControllerTimePlan here. The stats field is replaced with a new
        /// instance at the end.
        /// </summary>
        public TActuatedController(CoreNode @int)
            : base(@int)
        {
            int p;

            for (p = 1; p <= 32; p++) 
                mActPhases[p] = new TActPhase(this);

            for (int p1 = 1; p1 <= 32; p1++)
            {
                for (int p2 = 1; p2 <= 32; p2++)
                {
                    this.overlapArray[p1, p2] = false;
                }
            }
            ClearDynInfo();
            SetStaticInfo();
            stats = new TActStatistics();
        }

        /// <summary>
        /// Frees the statistics and drops the phase references once. After this the phase slots are
        /// null; IsPhaseCalling tolerates that, but other methods index mActPhases directly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    DelphiFunctions.FreeAndNil<TActStatistics>(ref stats);
                    for (int p = 1; p <= 32; p++)
                    {
                        mActPhases[p] = null;
                    }
                }
                base.Dispose(disposing);
                disposedValue = true;
            }
        }

        /// <summary>
        /// Reports whether every extend phase of a lane detector group is satisfied. cyc is the
        /// longest extend time among the group's detectors. A phase is satisfied when, with cyc 0,
        /// it has a vehicle call or extend ticks left, or, with cyc above 0, its extend ticks reach
        /// cyc. A non-green phase is also satisfied while the switch phase is green. For example,
        /// detectors extending 3 and 5 give cyc 5, and a green phase with 4 ticks left fails.
        /// </summary>
        public virtual bool CallsPlaced(LaneDetectInfo ldi)
        {
            bool result;
            int rg2;
            bool cans;
            bool res;
            int p;
            int flg;
            int cyc = 0;

            for (int dt = 0; dt <= ldi.mDetectorsNumber - 1; dt++)
            {
                cyc = Math.Max(cyc, (int)ldi.mDetectors[dt].mDetectorExtendTicks);
            }
            flg = ldi.mDetectorSwitchPhase;
            // A switch phase number without a phase object is treated as no switch phase.
            if ((flg > 0) && (mActPhases[flg] == null))
            {
                flg = 0;
            }

            res = false;
            for (rg2 = 0; rg2 <= 3; rg2++)
            {
                cans = false;
                p = ldi.mDetectorExtendPhases[rg2];
                if (p <= 0) { break; }

                if (mActPhases[p] != null)
                {
                    if (mActPhases[p].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN)
                    {
                        res = true;
                        if (cyc == 0)
                        {
                            if (mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpVehCall) || mActPhases[p].dynamicInfo.mPhaseExtendTicks > 0)
                            {
                                cans = true;
                            }
                        }
                        else
                        {
                            if (mActPhases[p].dynamicInfo.mPhaseExtendTicks >= cyc)
                            {
                                cans = true;
                            }
                        }
                    }
                    else
                    {
                        if ((flg > 0) && (mActPhases[flg].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN))
                        {
                            cans = true;
                        }

                        if (cyc == 0)
                        {
                            if (mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpVehCall) || mActPhases[p].dynamicInfo.mPhaseExtendTicks > 0)
                            {
                                cans = true;
                            }
                        }
                        else
                        {
                            if (mActPhases[p].dynamicInfo.mPhaseExtendTicks >= cyc)
                            {
                                cans = true;
                            }
                        }
                    }

                    if (!cans) { return false; }
                }
            }

            // When none of the extend phases is green but the switch phase is, the answer comes
            // from the switch phase's own call and extend state alone.
            if (!res && (flg > 0) && (mActPhases[flg].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN))
            {
                if (cyc == 0)
                {
                    if (mActPhases[flg].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpVehCall) || mActPhases[flg].dynamicInfo.mPhaseExtendTicks > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (mActPhases[flg].dynamicInfo.mPhaseExtendTicks >= cyc)
                    {
                        return true;
                    }
                }
                return false;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// True while p is the active phase of some ring, green, and its pedestrian timer is still
        /// within the walk time.
        /// </summary>
        public override bool ControllerPedestrianWalkSignal(int p)
        {
            if (p > 0)
            {
                for (int rg = 1; rg <= maxRing; rg++)
                {
                    if (mActivePhase[rg] == p)
                    {
                        if ((mActPhases[p].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN) && (mActPhases[p].dynamicInfo.nPedTimer10 <= mActPhases[p].WalkTime10))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The ring is looked up from mTimePlanRings, although the variable is called phase. An
        /// inactive phase reports BLANK_RED with a duration of 0. is_next is only ever set to true
        /// here, so otherwise the caller's value stands.
        /// </summary>
        public override SIM_SignalIndicationEnum GetIndicationForLights(int phase_id, ref int duration, ref bool is_next)
        {
            SIM_SignalIndicationEnum result = SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
            duration = 0;
            var phase = this.mControllerTimePlan.timePlanScenario.mTimePlanRings[phase_id];
            if (phase > 0)
            {
                if (mActivePhase[phase] == phase_id)
                {
                    result = this.mActPhases[phase_id].dynamicInfo.mSignalIndication;
                    duration = this.mActPhases[phase_id].dynamicInfo.nGreenTime10;
                }

                if (mNextPhase[phase]  == phase_id)
                {
                    is_next = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns a hit on detector dt into calls for the group's extend phases. A green phase takes
        /// the call only from call-type detectors. Detector 0 with a queue setting stops calling
        /// once green time reaches that value. The call is set and the extend ticks are raised to
        /// the detector's value. It returns the CallsPlaced result of the last call placed, or
        /// false.
        /// </summary>
        public virtual bool PlaceDetectorCall(LaneDetectInfo ldi, int dt)
        {
            bool result = false;
            bool res;
            int rg2;
            int p;
            int Flg;
            res = false;
            Flg = ldi.mDetectorSwitchPhase;

            if ((Flg > 0) && (mActPhases[Flg] == null))
            {
                Flg = 0;
            }
            for (rg2 = 0; rg2 <= 3; rg2++)
            {
                p = ldi.mDetectorExtendPhases[rg2];
                if (p == 0)
                {
                    break;
                }
                if (mActPhases[p] != null)
                {
                    if (mActPhases[p].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN)
                    {
                        res = true;
                        // For a green phase and a detector that is not a call type, the method
                        // returns at once, so later extend phases and the switch-phase check are
                        // skipped.
                        if (!ldi.mDetectors[dt].mDetectorType.Contains(sDetcTypeEnum.dtCall))
                        {
                            return result;
                        }
                        if ((dt == 0) && (ldi.mDetectors[dt].queue > 0) && (mActPhases[p].dynamicInfo.nGreenTime10 >= ldi.mDetectors[dt].queue))
                        {
                            return result;
                        }
                        mActPhases[p].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpVehCall;
                        mActPhases[p].dynamicInfo.mPhaseExtendTicks = Math.Max(mActPhases[p].dynamicInfo.mPhaseExtendTicks, ldi.mDetectors[dt].mDetectorExtendTicks);
                        result = CallsPlaced(ldi);
                    }
                    else if (ldi.mDetectors[dt].mDetectorType.Contains(sDetcTypeEnum.dtExtend))
                    {
                        if ((Flg <= 0) || (mActPhases[Flg].dynamicInfo.mSignalIndication != SIM_SignalIndicationEnum.INDICATION_GREEN))
                        {
                            if ((dt == 0) && (ldi.mDetectors[dt].Delay > 0))
                            {
                                mActPhases[p].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpDelayCall;
                                if (mActPhases[p].dynamicInfo.mPhaseDelayTicks < ldi.mDetectors[dt].Delay)
                                {
                                    continue;
                                }
                            }
                            mActPhases[p].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpVehCall;
                            mActPhases[p].dynamicInfo.mPhaseExtendTicks = Math.Max(mActPhases[p].dynamicInfo.mPhaseExtendTicks, ldi.mDetectors[dt].mDetectorExtendTicks);
                            result = CallsPlaced(ldi);
                        }
                    }
                }
            }

            // The switch phase receives the call only when no extend phase was green, using the
            // same call-type and queue rules as a green extend phase.
            if (!res && (Flg > 0) && (mActPhases[Flg].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN))
            {
                if (!ldi.mDetectors[dt].mDetectorType.Contains(sDetcTypeEnum.dtCall))
                {
                    return result;
                }

                if ((dt == 0) && (ldi.mDetectors[dt].queue > 0) && (mActPhases[Flg].dynamicInfo.nGreenTime10 >= ldi.mDetectors[dt].queue))
                {
                    return result;
                }
                mActPhases[Flg].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpVehCall;
                mActPhases[Flg].dynamicInfo.mPhaseExtendTicks = Math.Max(mActPhases[Flg].dynamicInfo.mPhaseExtendTicks, ldi.mDetectors[dt].mDetectorExtendTicks);
                result = CallsPlaced(ldi);
            }
            return result;
        }

        public override void AverageRuns(int run)
        {
            base.AverageRuns(run);
            this.stats.AverageRuns(run);
        }

        /// <summary>
        /// At an interval start with time data, a clearing interval reloads the plan and restarts
        /// the clock from network time. A non-clearing interval starts a transition only if the
        /// next time plan changed. Statistics are then cleared and reopened while recording.
        /// </summary>
        public override void BeginInterval(bool bClear)
        {
            this.bTransitioning = false;
            int p, p2;

            if (SimSchedulerModel.gScheduler.bTimeData)
            {
                if (bClear)
                {
                    this.bTransitioning = false;
                    SetStaticInfo();
                    SetControllerTime(NetManagerHelper.gNetManager.NetworkTime());
                }
                else
                {
                    this.bTransitioning = ((SimTimePlan)this.mControllerTimePlan).NextTimePlanChanged();
                    if (this.bTransitioning)
                    {
                        this.reserviceLeading = 0;
                        // For each ring, an active or next phase that the plan reports as lagging,
                        // while its stored bLagging from the last SetStaticInfo is false, gets its
                        // swapped-position partner lined up. The phase is marked for reservice, so
                        // the partner can be served again before the ring moves on.
                        for (int rg = 1; rg <= 4; rg++)
                        {
                            p = mActivePhase[rg];
                            if (p > 0)
                            {
                                p2 = this.mControllerTimePlan.SwappedPositionPhaseId(p);
                                if ((p2 > 0) && this.mControllerTimePlan.GetLagging(p) && !(this.mActPhases[p].bLagging))
                                {
                                    if (mNextPhase[rg] == 0 && IsPhaseCalling(p2))
                                    {
                                        this.mNextPhase[rg] = p2;
                                    }
                                    if (mNextPhase[rg] == p2)
                                    {
                                        this.SetReserviceLeading(p);
                                    }

                                }
                            }
                            p = mNextPhase[rg];
                            if (p > 0)
                            {
                                p2 = this.mControllerTimePlan.SwappedPositionPhaseId(p);
                                if ((p2 > 0) && this.mControllerTimePlan.GetLagging(p) && !(this.mActPhases[p].bLagging) && this.IsPhaseCalling(p2))
                                {
                                    this.SetReserviceLeading(p);
                                }
                            }
                        }
                        // SetStaticInfo resets the cycle clock to 0, so the clock is set again
                        // from network time afterwards. SetControllerTime is not used here, so the
                        // rings keep their running phases through the transition.
                        this.SetStaticInfo();
                        this.mControllerCycleTime = NetManagerHelper.gNetManager.NetworkTime() % this.mSignalControllerCycle;
                        this.StartTransition();
                    }
                }
            }
            if (bClear)
            {
                this.stats.Clear();
            }
            if (!SimSchedulerModel.gScheduler.bRecording)
            {
                return;
            }
            this.stats.BeginInterval();
            this.bInCycle = false;
            this.timeDwell = 0;
            // Records of phases that are running at the interval boundary are closed without being
            // stored, so partial phases are not counted. Every active phase is then registered
            // with its max green, min green and recall.
            for (int rg = 1; rg <= maxRing; rg++)
            {
                p = mActivePhase[rg];
                if (p != 0)
                {
                    this.recordPhases[p].bInRecord = false;
                }
            }

            for (p = 1; p <= 32; p++)
            {
                if (this.mActPhases[p].mActPhaseIsActive)
                {
                    this.stats.AddPhaseInfo(p, this.mActPhases[p].maxSplit10 - this.yelRed(p), this.mActPhases[p].minGreen10, this.mActPhases[p].mRecallType);
                }
            }
        }

        public override void EndInterval()
        {
            if (!SimSchedulerModel.gScheduler.bRecording)
            {
                return;
            }
            this.stats.EndInterval();
        }

        /// <summary>
        /// Fills a status snapshot for display. ind is 0 for green, 1 for yellow, 2 for red and 3
        /// for blank red or an idle ring. gap is -1 while max is open. pedItvl is 1 during walk and
        /// 2 during flashing don't walk, each with its remaining time. The call masks use bit p-1,
        /// so calls on phases 2 and 6 give 0x22.
        /// </summary>
        public override void GetSigStat(ref TActStat ss, int nde)
        {
            int result;
            ss.cycle = mSignalControllerCycle;
            ss.clk10 = mControllerCycleTime;

            ss.bActuated = true;
            ss.bCoordinated = bCoordinated;
            for (int rg = 1; rg <= 4; rg++)
            {
                result = mActivePhase[rg];
                ss.activePhases[rg] = result;
                ss.ind[rg] = 3;
                if (result > 0)
                {
                    nde = 0;
                    // nde is reset to 0 before each PhaseStr call because it is passed by
                    // reference.
                    ss.dirs[rg] = mControllerTimePlan.PhaseStr(result, ref nde);
                    ss.nElapsedTime10[rg] = mActPhases[result].dynamicInfo.nGreenTime10;
                    ss.minGreens[rg] = mActPhases[result].minGreen10;
                    ss.maxGreens[rg] = mActPhases[result].maxSplit10 - yelRed(result);

                    ss.recalls[rg] = mActPhases[result].mRecallType;
                    ss.forceOffs[rg] = mActPhases[result].forceOff10;
                    ss.gap10s[rg] = mActPhases[result].dynamicInfo.GapTimer10;
                    if (mActPhases[result].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.psPhaseMaxOpen))
                    {
                        ss.gap10s[rg] = -1;
                    }
                    ss.pedItvl[rg] = 0;

                    if (mActPhases[result].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpDoingPed))
                    {
                        ss.pedItvl[rg] = 1;
                        if (mActPhases[result].dynamicInfo.nPedTimer10 <= mActPhases[result].WalkTime10)
                        {
                            ss.pedTime10[rg] = mActPhases[result].WalkTime10 - mActPhases[result].dynamicInfo.nPedTimer10;
                        }
                        else
                        {
                            ss.pedItvl[rg] = 2;
                            ss.pedTime10[rg] = mActPhases[result].WalkTime10 + mActPhases[result].DontWalkTime10 - mActPhases[result].dynamicInfo.nPedTimer10;
                        }
                    }
                    switch (mActPhases[result].dynamicInfo.mSignalIndication)
                    {
                        case SIM_SignalIndicationEnum.INDICATION_GREEN: ss.ind[rg] = 0; break;
                        case SIM_SignalIndicationEnum.INDICATION_YELLOW: ss.ind[rg] = 1; break;
                        case SIM_SignalIndicationEnum.INDICATION_RED: ss.ind[rg] = 2; break;
                        case SIM_SignalIndicationEnum.INDICATION_BLANK_RED: ss.ind[rg] = 3; break;
                    }
                }
            }
            ss.calls = 0;
            ss.pedCalls = 0;
            for (result = 1; result <= 32; result++)
            {
                if (mActPhases[result].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpVehCall))
                {
                    ss.calls = ss.calls | 1 << (result - 1);
                }
                if (mActPhases[result].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpPedCall))
                {
                    ss.pedCalls = ss.pedCalls | 1 << (result - 1);
                }
            }
            ss.bTrans = this.bTransitioning;
        }

        /// <summary>
        /// One controller tick. The clock advances and detectors update before the phases time, so
        /// calls placed on this tick count. Each ring's phase then times, and rings that are ready
        /// hand over within the barrier. Next, a barrier switch runs if one is pending and every
        /// ring is ready. Last comes the coordinated or free decision logic and the cycle
        /// statistics.
        /// </summary>
        public override void IncrementControllerTime()
        {
            int p;
            int next;
            bool allPhasesActive;
            bool[] rgActive = new bool[5];

            allPhasesActive = true;

            this.mControllerCycleTime = GrapHelpUnitUnit.ModulateToBottom(this.mControllerCycleTime + 1, this.mSignalControllerCycle);
            this.UpdateControlDetectors();

            int fcy_rel;

            for (int rg = 1; rg <= maxRing; rg++)
            {
                rgActive[rg] = false;
                p = mActivePhase[rg];
                if (p > 0)
                {
                    // IncrementActPhase may replace mActivePhase[rg] through the reference and
                    // sets rgActive[rg]. As used here, true means the ring's phase is ready to
                    // hand over.
                    this.mActPhases[p].IncrementActPhase(this.mNextBarrier, ref rgActive[rg], ref this.mActivePhase[rg], ref this.recordPhases[p].tc);
                }

                // A running phase that is also its ring's next phase does not block a barrier
                // switch. A ready ring starts its next phase right away only when the controller
                // stays in the current barrier (mNextBarrier == -1).
                if (mActivePhase[rg] > 0 && !rgActive[rg])
                {
                    if (mNextPhase[rg] != mActivePhase[rg])
                    {
                        allPhasesActive = false;
                    }
                }
                else
                {
                    if (mNextPhase[rg] > 0 && mNextBarrier == -1)
                    {
                        this.StartActControllerPhase(rg, mNextPhase[rg]);
                        rgActive[rg] = false;
                    }
                }
            }

            // Barrier switch. When recording, and when not in steady coordination, a cycle is
            // logged each time barriers wrap around or start from barrier 0, with a length of -1
            // for the first cycle. Steady coordinated cycles are logged at cycleStart instead.
            if (mNextBarrier > 0 && allPhasesActive)
            {
                if (SimSchedulerModel.gScheduler.bRecording)
                {
                    if ((mNextBarrier <= mCurrentBarrier) || mCurrentBarrier == 0)
                    {
                        if (bTransitioning || !this.bCoordinated)
                        {
                            if (bInCycle)
                            {
                                fcy_rel = NetManagerHelper.gNetManager.NetworkTime() - this.timeCStart;
                            }
                            else
                            {
                                fcy_rel = -1;
                            }
                            stats.AddCycle(this, fcy_rel, this.timeDwell);
                            bInCycle = true;
                            timeCStart = NetManagerHelper.gNetManager.NetworkTime();
                            timeDwell = 0;
                        }
                    }
                }
                mCurrentBarrier = mNextBarrier;
                ResetSkipLag();
                // Each ring starts its committed next phase, or the first calling phase of the new
                // barrier. Rings that now have a phase are marked not ready, so the same tick
                // cannot treat them as finished.
                for (int rg = 1; rg <= maxRing; rg++)
                {
                    if (mNextPhase[rg] > 0)
                    {
                        StartActControllerPhase(rg, mNextPhase[rg]);
                    }
                    else
                    {
                        StartActControllerPhase(rg, NextPhaseIn(rg, false, true, false));
                    }

                    if (mActivePhase[rg] > 0)
                    {
                        rgActive[rg] = false;
                    }
                    mNextPhase[rg] = 0;
                }
                if (bTransitioning)
                {
                    FinishTransition();
                }
                mNextBarrier = -1;
            }

            // With nothing calling anywhere, the controller rests in barrier 0 and clears every
            // ring's next phase.
            if ((mNextBarrier == 0) & allPhasesActive)
            {
                mCurrentBarrier = mNextBarrier;
                mNextBarrier = -1;
                for (int rg = 1; rg <= maxRing; rg++)
                {
                    mNextPhase[rg] = 0;
                }
            }
            int fcy_2;
            // In steady coordination, coordinated-recall phases restart their counters exactly at
            // their offset, which ties them to the cycle.
            if (bCoordinated && !bTransitioning)
            {
                for (int rg = 1; rg <= maxRing; rg++)
                {
                    p = mActivePhase[rg];
                    if (p != 0)
                    {
                        if ((mActPhases[p].mRecallType >= SIM_RecallTypeEnum.COORD_RECALL) && (mActPhases[p].offset10 == mControllerCycleTime))
                        {
                            mActPhases[p].ResetCounters();
                        }
                    }
                }
            }

            // Coordinated logic while all active phases are coordinated and green. A green phase
            // with psLockedInCycleDC gives way to a calling phase later in its ring, but only if
            // CanStartNow allows that phase now.
            if (bCoordinated && !bTransitioning && OnMainStreet())
            {
                for (int rg = 1; rg <= maxRing; rg++)
                {
                    p = mActivePhase[rg];
                    if (p != 0 &&
                        ((mActPhases[p].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN) && (mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.psLockedInCycleDC))))
                    {
                        //switch the active phase to the other phase in the ring,  when
                        //an out of coordination mode phase is green and is on recall,  only if
                        //the other phase is calling, and
                        //we are on the main street
                        next = NextPhaseIn(rg, true, false, true);
                        if (next > 0)
                        {
                            mNextPhase[rg] = next;
                            mNextBarrier = -1;
                            RecordPhase(p);
                            mActPhases[p].TerminateActPhase();
                        }
                    }
                }
                // A barrier target is chosen when none is pending. It is chosen again when
                // TimeToBarrSwitch reports that the rings are not yet within clearance of the
                // pending switch.
                if (mNextBarrier <= 0)
                {
                    mNextBarrier = GetNextBarr(false, true);
                }
                else
                {
                    fcy_2 = TimeToBarrSwitch();
                    if (fcy_2 == CommonConstants.maxBarrierClear)
                    {
                        mNextBarrier = GetNextBarr(false, true);
                    }
                }
                // Once the switch is within clearance reach, next phases are committed. Each
                // locked green phase whose yellow plus all-red covers the remaining time is ended,
                // so all rings clear together; a phase that continues as its ring's next phase is
                // left running.
                if (mNextBarrier >= 0)
                {
                    fcy_2 = TimeToBarrSwitch();
                    if (fcy_2 < CommonConstants.maxBarrierClear)
                    {
                        SetNextBarrPhases();
                        for (int rg = 1; rg <= maxRing; rg++)
                        {
                            p = mActivePhase[rg];
                            if (p != 0 &&
                                (mActPhases[p].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN) &&
                                (mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.psLockedInCycleDC)) &&
                                (yelRed(p) >= fcy_2) && (p != mNextPhase[rg]))
                            {
                                RecordPhase(p);
                                mActPhases[p].TerminateActPhase();
                            }
                        }
                    }
                }

                // Ready-ness is checked again after the terminations above; timeDwell counts only
                // ticks in which every ring is ready.
                allPhasesActive = true;
                for (int rg = 1; rg <= 4; rg++)
                {
                    if ((mActivePhase[rg] > 0 && !rgActive[rg]))
                    {
                        allPhasesActive = false;
                        break;
                    }
                }
            }
            else
            {
                // Free operation, or coordination during a transition or off the main street: the
                // same steps as the coordinated branch, without yield-window checks.
                for (int rg = 1; rg <= maxRing; rg++)
                {
                    p = mActivePhase[rg];
                    if (p != 0 && mActPhases[p].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN)
                    {
                        if (mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.psLockedInCycleDC))
                        {
                            next = NextPhaseIn(rg, true, false, false);
                            if (next > 0)
                            {
                                mNextPhase[rg] = next;
                                mNextBarrier = -1;
                                RecordPhase(p);
                                mActPhases[p].TerminateActPhase();
                            }
                        }
                        /* start the conflicting phase not calling in this ring
                         * but recall from the last phase */
                        if ((GetNextBarr(true, false) == -1) && (NextPhaseIn(rg, false, true, false) == p) && (NextPhaseIn(rg, false, false, false) == 0))
                        {
                            mActPhases[p].ResetCounters();
                        }
                    }
                }
                if (mNextBarrier <= 0)
                {
                    mNextBarrier = GetNextBarr(false, false);
                }
                else
                {
                    fcy_2 = TimeToBarrSwitch();
                    if (fcy_2 == CommonConstants.maxBarrierClear)
                    {
                        mNextBarrier = GetNextBarr(false, false);
                    }
                }
                if (mNextBarrier >= 0)
                {
                    fcy_2 = TimeToBarrSwitch();
                    if (fcy_2 < CommonConstants.maxBarrierClear)
                    {
                        SetNextBarrPhases();
                        for (int rg = 1; rg <= maxRing; rg++)
                        {
                            p = mActivePhase[rg];
                            if (p  != 0 && 
                                (mActPhases[p].dynamicInfo.mSignalIndication == SIM_SignalIndicationEnum.INDICATION_GREEN) &&
                                (mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.psLockedInCycleDC)) &&
                                yelRed(p) >= fcy_2 && p != mNextPhase [rg])
                            {
                                RecordPhase(p);
                                mActPhases[p].TerminateActPhase();
                            }
                        }
                    }
                }

                allPhasesActive = true;
                for (int rg = 1; rg <= 4; rg++)
                {
                    if ((mActivePhase[rg] > 0 && !rgActive[rg]))
                    {
                        allPhasesActive = false;
                        break;
                    }
                }
            }

            if (allPhasesActive)
            {
                timeDwell++;
            }

            // In steady coordination, one cycle statistic is logged each time the clock passes
            // cycleStart, with a dwell of 0.
            if ((bCoordinated && !bTransitioning) && (mControllerCycleTime == cycleStart))
            {
                if (SimSchedulerModel.gScheduler.bRecording)
                {
                    if (bInCycle)
                    {
                        fcy_2 = NetManagerHelper.gNetManager.NetworkTime() - timeCStart;
                    }
                    else
                    {
                        fcy_2 = -1;
                    }
                    stats.AddCycle(this, fcy_2, 0);
                    bInCycle = true;
                    timeCStart = NetManagerHelper.gNetManager.NetworkTime();
                    timeDwell = 0;
                }
            }
        }

        public virtual void PedCall(int p)
        {
            this.mActPhases[p].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpPedCall;
        }

        /// <summary>
        /// Restores the state written by WriteControllerHistoryRecord; other record tags are
        /// ignored. Each phase's flags are cleared first and then rebuilt from the bit p-1 masks,
        /// so flags not in the record are lost. The record's arrays are 0-based, while rings and
        /// phases are 1-based. Dynamic timing is restored only for the rings' active phases.
        /// </summary>
        public override void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            if (tag == SIM_HistoryRecordType.SIM_ACTUATED_NODE_RECORD)
            {
                var hist = MarshalHelper.BytesToStruct<TActuatedHist>(rawData, ptr);
                {
                    this.mControllerCycleTime = hist.cycleClock10;
                    this.mSignalControllerCycle = hist.cycle;
                    this.mCurrentBarrier = hist.BarrCurrent;
                    this.mNextBarrier = hist.BarrNext;
                    for (int p = 1; p <= 32; p++)
                    {
                        this.mActPhases[p].dynamicInfo.mPhaseState = 0;
                        if ((hist.calls & 1 << (p - 1)) != 0)
                        {
                            this.mActPhases[p].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpVehCall;
                        }
                        if (((1 << (p - 1)) & hist.pedCalls) != 0)
                        {
                            this.mActPhases[p].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpPedCall;
                        }
                        if ((hist.skipLag & 1 << (p - 1)) != 0)
                        {
                            this.mActPhases[p].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpSkipLag;
                        }
                    }
                    for (int rg = 1; rg <= 4; rg++)
                    {
                        this.mActivePhase[rg] = hist.ActivePhase[rg - 1];
                        this.mNextPhase[rg] = hist.NextPhase[rg - 1];
                        if (this.mActivePhase[rg] > 0)
                        {
                            this.mActPhases[this.mActivePhase[rg]].dynamicInfo = (TDynamicPhase)hist.dynPhases[rg - 1];
                        }
                    }

                    for (int p = 1; p <= 32; p++)
                    {
                        this.mActPhases[p].maxSplit10 = hist.maxSplits[p - 1];
                        this.mActPhases[p].forceOff10 = hist.forceOffs[p - 1];
                        this.mActPhases[p].mRecallType = (SIM_RecallTypeEnum)hist.recall[p - 1];
                    }

                    this.bCoordinated = hist.bCoord;
                    this.bTransitioning = hist.bTrans;
                    this.bTransShort = hist.bShort;
                    this.reserviceLeading = hist.reserviceLeading;
                }
            }
        }

        public override void ReadStats(FileStream bf, int run)
        {
            base.ReadStats(bf, run);
            this.stats.Read(bf, run);
        }

        /// <summary>
        /// Places the controller at time t as if every phase ran exactly to plan. All rings and
        /// barriers are reset first. Each configured phase whose split covers the clock becomes its
        /// ring's active phase, and the last such phase sets the barrier.
        /// </summary>
        public override void SetControllerTime(int t)
        {
            this.mControllerCycleTime = t % mSignalControllerCycle;
            this.mActivePhase[1] = 0;
            this.mActivePhase[2] = 0;
            this.mActivePhase[3] = 0;
            this.mActivePhase[4] = 0;
            this.mNextPhase[1] = 0;
            this.mNextPhase[2] = 0;
            this.mNextPhase[3] = 0;
            this.mNextPhase[4] = 0;
            this.mCurrentBarrier = 0;
            this.mNextBarrier = 0;
            {
                int a, p, rg;
                {
                    for (int ph = 1; ph <= 32; ph++)
                    {
                        if (mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph] != null)
                        {
                            // a is the time since the phase's offset. The phase is green unless it
                            // is in the last yellow plus all-red of its extended split. For
                            // example, with offset 100, split 300, yellow 30 and all-red 20, clock
                            // 370 gives a=270, which is yellow with 20 elapsed, and clock 390
                            // gives red with 10 elapsed.
                            a = GrapHelpUnitUnit.ModulateToBottom(mControllerCycleTime - mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mPhaseOffset, mSignalControllerCycle);
                            if (a < this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mExtendedSplit)
                            {
                                this.mCurrentBarrier = this.mControllerTimePlan.timePlanScenario.mTimePlanBarriers[ph];
                                rg = this.mControllerTimePlan.timePlanScenario.mTimePlanRings[ph];
                                this.mActivePhase[rg] = ph;
                                this.mActPhases[ph].dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_GREEN;
                                this.mActPhases[ph].dynamicInfo.nGreenTime10 = (short)a;
                                if (a >= this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mExtendedSplit - this.mActPhases[ph].allred10)
                                {
                                    this.mActPhases[ph].dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_RED;
                                    this.mActPhases[ph].dynamicInfo.nGreenTime10 = (short)(a - (this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mExtendedSplit - this.mActPhases[ph].allred10));
                                }
                                else if (a >= (this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mExtendedSplit - this.yelRed(ph)))
                                {
                                    this.mActPhases[ph].dynamicInfo.mSignalIndication = SIM_SignalIndicationEnum.INDICATION_YELLOW;
                                    this.mActPhases[ph].dynamicInfo.nGreenTime10 = (short)(a - (this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mExtendedSplit - this.yelRed(ph)));
                                }
                                if (this.mActPhases[ph].dynamicInfo.mSignalIndication > SIM_SignalIndicationEnum.INDICATION_GREEN)
                                {
                                    // A phase in clearance gets as next phase the phase in its
                                    // ring whose offset equals the end of this split, with later
                                    // phase numbers overwriting earlier ones. The next barrier
                                    // becomes -1 if that phase is in the same barrier, or its
                                    // barrier if not.
                                    p = GrapHelpUnitUnit.ModulateToBottom(this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mPhaseOffset + this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[ph].mExtendedSplit,
                                            mSignalControllerCycle);
                                    for (int ph2 = 1; ph2 <= 32; ph2++)
                                    {
                                        if ((this.mActPhases[ph2].mActPhaseIsActive) && (this.mControllerTimePlan.timePlanScenario.mTimePlanRings[ph2] == rg) && (this.mActPhases[ph2].offset10 == p))
                                        {
                                            this.mNextPhase[rg] = ph2;
                                            if (this.mControllerTimePlan.timePlanScenario.mTimePlanBarriers[ph2] == this.mControllerTimePlan.timePlanScenario.mTimePlanBarriers[ph])
                                            {
                                                this.mNextBarrier = -1;
                                            }
                                            else
                                            {
                                                this.mNextBarrier = this.mControllerTimePlan.timePlanScenario.mTimePlanBarriers[ph2];
                                            }
                                        }
                                    }
                                }
                                this.mActPhases[ph].dynamicInfo.GapTimer10 = (short)this.mActPhases[ph].maxGap10;
                                this.mActPhases[ph].dynamicInfo.mPhaseExtendTicks = 0;
                                this.mActPhases[ph].dynamicInfo.mPhaseState = this.mActPhases[ph].dynamicInfo.mPhaseState & ~(
                                    SIM_DynamicPhaseStateEnum.dpSkipLag | SIM_DynamicPhaseStateEnum.psLockedInCycleDC |
                                    SIM_DynamicPhaseStateEnum.dpDoingPed | SIM_DynamicPhaseStateEnum.psPhaseMaxOpen);
                                this.mActPhases[ph].dynamicInfo.nMaxTimer10 = this.mActPhases[ph].dynamicInfo.nGreenTime10;
                                this.mActPhases[ph].dynamicInfo.nPedTimer10 = this.mActPhases[ph].dynamicInfo.nGreenTime10;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the pair in both directions, so IsOverLap does not depend on order.
        /// </summary>
        public override void SetOverlap(int p, int p2)
        {
            this.overlapArray[p, p2] = true;
            this.overlapArray[p2, p] = true;
        }

        /// <summary>
        /// Loads the static plan data into the controller: coordination from the control type
        /// (other types leave bCoordinated unchanged), the cycle, the compacted phase sequence and
        /// every phase's timing. It also resets the clock to 0. It must run before timing starts,
        /// and again whenever the plan changes.
        /// </summary>
        public virtual void SetStaticInfo()
        {
            int p, tmn;
            int p2;
            CorePhase cpo;
            switch (this.mControllerTimePlan.timePlanScenario.mTimePlanControlType)
            {
                case ControlTypeEnum.ACTUATED_CONTROLLER_TYPE:
                case ControlTypeEnum.SEMI_CONTROLLER_TYPE:
                    this.bCoordinated = false;
                    break;
                case ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE:
                    this.bCoordinated = true;
                    break;
            }
            this.mSignalControllerCycle = this.mControllerTimePlan.timePlanScenario.mTimePlanCycle;
            this.mControllerCycleTime = 0x0;

            for (p = 1; p <= 32; p++)
            {
                this.mActPhases[p].minInterval10 = 0;
            }

            this.maxBarr = 1;
            this.maxRing = 1;

            for (int bg = 1; bg <= 4; bg++)
            {
                for (int rg = 1; rg <= 4; rg++)
                {
                    tmn = 1;
                    // Configured phases are packed into consecutive positions from 1, and the rest
                    // are zeroed, so scans can stop at the first 0. For example, plan positions
                    // [0,5,0,6] become [5,6,0,0], with dynPosn[5]=1 and dynPosn[6]=2.
                    for (p2 = 1; p2 <= 4; p2++)
                    {
                        p = this.mControllerTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[bg, rg, p2];
                        if (p > 0 && this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[p] != null)
                        {
                            this.mPhaseSeq[bg, rg, tmn] = p;
                            this.dynPosn[p] = tmn;
                            this.maxBarr = Math.Max(this.maxBarr, bg);
                            this.maxRing = Math.Max(this.maxRing, rg);

                            tmn = tmn + 1;
                        }
                    }

                    for (p2 = tmn; p2 <= 4; p2++)
                    {
                        this.mPhaseSeq[bg, rg, p2] = 0;
                    }
                }
            }

            for (p = 1; p <= 32; p++)
            {
                this.mActPhases[p].nemaPhase = p;
                this.mActPhases[p].mActPhaseIsActive = false;
                this.mActPhases[p].mRecallType = SIM_RecallTypeEnum.NO_RECALL;
                if (this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[p] != null)
                {
                    cpo = this.mControllerTimePlan.timePlanScenario.mTimePlanPhases[p];
                    this.mActPhases[p].mActPhaseIsActive = true;
                    this.mActPhases[p].mRecallType = this.mControllerTimePlan.GetRecall(p);
                    // When several reference phases exist, the barrier of the highest-numbered one
                    // becomes barrCoord.
                    if (this.bCoordinated && this.mControllerTimePlan.timePlanScenario.IsRefPhase(p))
                    {
                        this.barrCoord = this.mControllerTimePlan.timePlanScenario.mTimePlanBarriers[p];
                    }
                    this.mActPhases[p].offset10 = cpo.mPhaseOffset;
                    // Force-off is the end of the extended split minus yellow plus red, wrapped by
                    // the cycle length.
                    this.mActPhases[p].forceOff10 = GrapHelpUnitUnit.ModulateToBottom(cpo.GetExtendedSplitFinishTime() - cpo.PhaseYelPlusRedTime(), this.mSignalControllerCycle);
                    this.mActPhases[p].minGreen10 = cpo.mPhaseMinGreen;
                    this.mActPhases[p].maxSplit10 = cpo.fmaxSplit;
                    this.mActPhases[p].yellow10 = cpo.mPhaseYellowTime;
                    this.mActPhases[p].allred10 = cpo.mPhaseAllRedtime;
                    this.mActPhases[p].maxGap10 = cpo.mVehicleExtension10;
                    this.mActPhases[p].minGap10 = cpo.mMinimumGap10;
                    this.mActPhases[p].TimeBefore10 = cpo.mTimeBeforeReduce;
                    this.mActPhases[p].TimeTo10 = cpo.mTimeToReduce;
                    this.mActPhases[p].bPedPhase = cpo.mIsPedestrianPhase;
                    this.mActPhases[p].WalkTime10 = cpo.mWalkTime;
                    this.mActPhases[p].DontWalkTime10 = cpo.mFlashDontWalkTime;
                    this.mActPhases[p].bLagging = this.mControllerTimePlan.GetLagging(p);
                    this.mActPhases[p].dualEntry = cpo.mPhaseDualEntry;
                    this.mActPhases[p].inhibitMax = cpo.mPhaseInhibitMax;
                }
            }
            // cycleStart is the earliest coordinated-recall offset measured from the first phase
            // offset tmn, shifted back by tmn. For example, with a cycle of 1000, tmn 200 and
            // offsets 150 and 700, the distances are 950 and 500, so cycleStart is 700. With no
            // such phase it comes out as tmn, assuming wrapping.
            cycleStart = -1;
            if (bCoordinated)
            {
                tmn = this.mControllerTimePlan.GetFirstPhaseOffset();
                this.cycleStart = this.mSignalControllerCycle;
                for (p = 1; p <= 32; p++)
                {
                    if (this.mActPhases[p].mActPhaseIsActive && (this.mActPhases[p].mRecallType >= SIM_RecallTypeEnum.COORD_RECALL))
                    {
                        this.cycleStart = Math.Min(this.cycleStart, GrapHelpUnitUnit.ModulateToBottom(this.mActPhases[p].offset10 - tmn, this.mSignalControllerCycle));
                    }
                }
                this.cycleStart = GrapHelpUnitUnit.ModulateToBottom(this.cycleStart + tmn, this.mSignalControllerCycle);
            }

        }

        /// <summary>
        /// Runs once per tick before the phases time. Phase states update first, then each node of
        /// the controller refreshes its detectors. After that, each active phase's extend ticks
        /// count down while keeping its vehicle call set, and its delay ticks count up while
        /// dpDelayCall is set or reset to 0 otherwise.
        /// </summary>
        public virtual void UpdateControlDetectors()
        {
            for (int n = 1; n <= 32; n++)
            {
                mActPhases[n].UpdatePhaseState();
            }

            for (int n = 0; n <= mControllerNodeNumber - 1; n++)
            {
                ((SynchroStudio.Graphics.TSignalized)NetManagerHelper.gNetManager.mNodes[mSignalControllerNodeIds[n]]).UpdateNodeDetectors();
            }

            for (int n = 1; n <= 32; n++)
            {
                if (mActPhases[n].mActPhaseIsActive)
                {
                    if (mActPhases[n].dynamicInfo.mPhaseExtendTicks > 0)
                    {
                        mActPhases[n].dynamicInfo.mPhaseExtendTicks--;
                        mActPhases[n].dynamicInfo.mPhaseState |= SIM_DynamicPhaseStateEnum.dpVehCall;
                    }

                    if (mActPhases[n].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpDelayCall))
                        mActPhases[n].dynamicInfo.mPhaseDelayTicks++;
                    else
                        mActPhases[n].dynamicInfo.mPhaseDelayTicks = 0;
                }
            }
        }

        /// <summary>
        /// Writes the controller's state into the shared actuatedSigHist struct and stores it as
        /// one history record; 3D history is skipped. Arrays are rebuilt on every call. Phase
        /// numbers are narrowed to byte or sbyte, times to short and recall to char, and call,
        /// pedestrian and skip-lag flags are packed with bit p-1.
        /// </summary>
        public override void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            if (b3d)
            {
                return;
            }

            SimMainHelper.actuatedSigHist.node = (short)this.mSignalControllerNodeIds[0];
            SimMainHelper.actuatedSigHist.cycleClock10 = (short)this.mControllerCycleTime;
            SimMainHelper.actuatedSigHist.cycle = this.mSignalControllerCycle;
            SimMainHelper.actuatedSigHist.ActivePhase = new byte[4];
            SimMainHelper.actuatedSigHist.NextPhase = new sbyte[4];
            SimMainHelper.actuatedSigHist.dynPhases = new TMarshalDynamicPhase[4];
            for (int rg = 1; rg <= 4; rg++)
            {
                SimMainHelper.actuatedSigHist.ActivePhase[rg - 1] = (byte)this.mActivePhase[rg];
                SimMainHelper.actuatedSigHist.NextPhase[rg - 1] = (sbyte)this.mNextPhase[rg];
                if (this.mActivePhase[rg] > 0)
                {
                    SimMainHelper.actuatedSigHist.dynPhases[rg - 1] = (TMarshalDynamicPhase)this.mActPhases[this.mActivePhase[rg]].dynamicInfo;
                }
            }
            SimMainHelper.actuatedSigHist.BarrCurrent = Convert.ToByte(this.mCurrentBarrier);
            SimMainHelper.actuatedSigHist.BarrNext = (sbyte)this.mNextBarrier;
            
            SimMainHelper.actuatedSigHist.calls = 0;
            SimMainHelper.actuatedSigHist.pedCalls = 0;
            SimMainHelper.actuatedSigHist.skipLag = 0;

            for (int p = 1; p <= 32; p++)
            {
                if (this.mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpVehCall))
                {
                    SimMainHelper.actuatedSigHist.calls = SimMainHelper.actuatedSigHist.calls | 1 << (p - 1);
                }

                if (this.mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpPedCall))
                {
                    SimMainHelper.actuatedSigHist.pedCalls = SimMainHelper.actuatedSigHist.pedCalls | 1 << (p - 1);
                }

                if (this.mActPhases[p].dynamicInfo.mPhaseState.HasFlag(SIM_DynamicPhaseStateEnum.dpSkipLag))
                {
                    SimMainHelper.actuatedSigHist.skipLag = SimMainHelper.actuatedSigHist.skipLag | 1 << (p - 1);
                }
            }

            SimMainHelper.actuatedSigHist.maxSplits = new short[32];
            SimMainHelper.actuatedSigHist.forceOffs = new short[32];
            SimMainHelper.actuatedSigHist.recall = new char[32];
            for (int p = 1; p <= 32; p++)
            {
                SimMainHelper.actuatedSigHist.maxSplits[p - 1] = (short)this.mActPhases[p].maxSplit10;
                SimMainHelper.actuatedSigHist.forceOffs[p - 1] = (short)this.mActPhases[p].forceOff10;
                SimMainHelper.actuatedSigHist.recall[p - 1] = (char)this.mActPhases[p].mRecallType;
            }
            SimMainHelper.actuatedSigHist.bCoord = this.bCoordinated;
            SimMainHelper.actuatedSigHist.bTrans = this.bTransitioning;
            SimMainHelper.actuatedSigHist.bShort = this.bTransShort;
            SimMainHelper.actuatedSigHist.reserviceLeading = this.reserviceLeading;
            var w_dat = MarshalHelper.StructToBytes<TActuatedHist>(SimMainHelper.actuatedSigHist);
            hist.AddRecord(w_dat, SIM_HistoryRecordType.SIM_ACTUATED_NODE_RECORD);
        }

        /// <summary>
        /// Writes the interval count as 4 bytes, then entries 0 through nIntervals inclusive,
        /// creating empty entries where slots are null, then the totals.
        /// </summary>
        public override void WriteStats(FileStream bf)
        {
            base.WriteStats(bf);
            bf.Write(BitConverter.GetBytes(this.stats.nIntervals), 0, 4);
            for (int i = 0; i <= this.stats.nIntervals; i++)
            {
                if (this.stats.stats[i] == null)
                {
                    this.stats.stats[i] = new SIM_ActStatisticsIntvl();
                }

                this.stats.stats[i].Write(bf);
            }
            this.stats.mActStatTot.Write(bf);
        }
    }
}
