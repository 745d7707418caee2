/*
 * Computes an intersection's ICU and the two-way-stop capacities, delays and queues, writing every
 * result onto the lane groups, approaches and, for a signal, the SynSignal itself. PerformICUCalc
 * works in passes: LaneGroupICU fills each laned group's volume, saturated flow and protected
 * reference time; PermittedLeftICU and ApproachSplitICU then read those values, including the
 * opposing approach's, so the first pass has to finish at every approach before the second starts.
 * Each pair of opposing approaches then takes its shortest phasing time, and RightTurnCheck sets a
 * lower bound on their sum. RecalcUnsigFactors is separate: it totals the free approaches' flow
 * first, then works through each stopped lane group.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models
{
    // The intersection-wide Synchro calculations: the Intersection Capacity Utilization (ICU) and the
    // unsignalized (two-way stop) capacities and delays.
    public static class SynNodeSModel
    {
        /// <summary>
        /// Used as divisors in the turning factor: a group carrying only left turns gets 1 / (1 +
        /// 1/0.95 - 1) = 0.95, one carrying only right turns gets 0.85.
        /// </summary>
        public const double ICU_LEFT_TURN_FACTOR = 0.95;
        public const double ICU_RIGHT_TURN_FACTOR = 0.85;
        /// <summary>
        /// Both defaults are in tenths of a second, so 40 means 4 s.
        /// </summary>
        public const int DEFAULT_ICU_LOST_TIME10 = 40;
        public const int DEFAULT_ICU_MIN_GREEN10 = 40;

        // ICU level of service: A up to 55 %, then one letter per 9 % up to G (109 %), H beyond.
        public static string ICULos(double icu)
        {
            // Worked case: an ICU of 0.70 passes 0.55 and 0.64 and first fits 0.73 at i = 2,
            // giving "C". The 1e-9 margin lets a value such as 0.64 that rounds slightly high
            // still count as B.
            double[] limits = { 0.55, 0.64, 0.73, 0.82, 0.91, 1.00, 1.09 };
            for (int i = 0; i < limits.Length; i++)
            {
                if (icu <= limits[i] + 1e-9)
                {
                    return ((char)('A' + i)).ToString();
                }
            }
            return "H";
        }

        /// <summary>
        /// Relies on the enum order: every direction up to LN_LEFT_TURN counts as a left. Other
        /// tests here likewise treat values from LN_RIGHT_TURN upward as right turns.
        /// </summary>
        private static bool IsLeft(DirectionEnum d) => d <= DirectionEnum.LN_LEFT_TURN;

        /// <summary>
        /// Yields only SynLaneGroups that have at least one lane, and nothing for a null approach,
        /// so callers can pass a missing approach and get sums or maxima of 0.
        /// </summary>
        private static IEnumerable<SynLaneGroup> Laned(CoreApproach app)
        {
            if (app == null)
            {
                yield break;
            }
            foreach (CoreLaneGroup lg in app.lngrps)
            {
                if (lg is SynLaneGroup slg && slg.mLaneGroupLanesNumber > 0)
                {
                    yield return slg;
                }
            }
        }

        /// <summary>
        /// Takes the protected phase when the group has one (non-zero id), otherwise its permitted
        /// phase.
        /// </summary>
        private static CorePhase FirstPhase(SynLaneGroup lg, CoreTimePlan tp)
        {
            if (tp == null)
            {
                return null;
            }
            int p = lg.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED);
            return tp.GetCPhaseObject(p != 0 ? p : lg.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED));
        }

        // Lost time (s): the lane group's total lost time when set, else its phase's yellow and all red plus
        // the lost time adjustment, else the network's default lost time (4 s).
        private static double LostTime(SynLaneGroup lg, CorePhase ph, CoreNetwork net)
        {
            // lostTime10 is in tenths of a second; any positive value overrides the phase-based
            // lost time.
            if (lg.laneGroupScenario.lostTime10 > 0)
            {
                return lg.laneGroupScenario.lostTime10 / 10.0;
            }
            if (ph != null)
            {
                return (ph.PhaseYelPlusRedTime() + lg.laneGroupScenario.mLostTimeAdjust) / 10.0;
            }
            // A null network falls through to 0 and therefore to the 4 s default.
            int def = net?.networkScenario.DefLostTime10 ?? 0;
            return (def > 0 ? def : DEFAULT_ICU_LOST_TIME10) / 10.0;
        }

        // The ICU lane group values: combined volume, saturated flow s = 1900 N fLU fTurn (turning factor
        // 1 / (1 + pL (1/0.95 - 1) + pR (1/0.85 - 1))), and the protected reference time
        // V / s * CL + lost time, adjusted up to the minimum green plus lost time.
        private static void LaneGroupICU(SynLaneGroup lg, CoreTimePlan tp, CoreNetwork net, double cl)
        {
            // Only the growth adjustment is applied here; the unsignalized calculation also
            // applies the PHF.
            var growth = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH };
            lg.ICUVolAdjusted = lg.GetVolSpec(growth);
            lg.ICUVolCombined = lg.GetLGVolSpec(growth);
            lg.ICULaneUtFact = lg.GetLaneUtilFactor();
            SynLaneGroup turn = null;
            double pL = lg.AssignedLeftVolumeProportion(ref turn);
            double pR = lg.AssignedRightVolumeProportion(ref turn);
            // A left-turn group's own movement is all left, so pL is forced to 1; an exclusive
            // right group likewise gets pR = 1.
            if (IsLeft(lg.mLaneGroupDirection))
            {
                pL = 1;
            }
            else if (lg.mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN)
            {
                pR = 1;
            }
            // Example: pL = 0.2 and pR = 0.1 give 1 + 0.2 × 0.0526 + 0.1 × 0.1765 = 1.0282, so the
            // factor is 0.9726.
            lg.ICUTurnFactor = 1.0 / (1 + pL * (1 / ICU_LEFT_TURN_FACTOR - 1) + pR * (1 / ICU_RIGHT_TURN_FACTOR - 1));
            lg.ICUSatFlow = lg.IdealSatFlow() * lg.mLaneGroupLanesNumber * lg.ICULaneUtFact * lg.ICUTurnFactor;

            CorePhase ph = FirstPhase(lg, tp);
            double lost = LostTime(lg, ph, net);
            // mPhaseMinGreen is in tenths, like the default.
            double minGreen = (ph != null ? ph.mPhaseMinGreen : DEFAULT_ICU_MIN_GREEN10) / 10.0;
            SynApproach app = lg.SLaneGroupSApproach();

            // Right turns wait for the pedestrians crossing the leg they turn into when a call comes.
            lg.ICUPedIntf = 0;
            int peds = lg.laneGroupScenario.mLaneGroupConflictPeds;
            if (lg.mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN && peds > 0)
            {
                // The chance that at least one pedestrian arrives in a cycle, taking arrivals as
                // random: 100 peds/h with a 90 s cycle gives 1 - e^-2.5 = 0.918. Multiplied by
                // walk plus flashing don't walk, this adds seconds to the right turn's reference
                // time. The approach keeps the largest frequency of its right-turn groups;
                // PerformICUCalc resets it before this pass.
                double freq = 1 - Math.Exp(-peds * cl / 3600.0);
                double pedTiming = ph != null ? (ph.mWalkTime + ph.mFlashDontWalkTime) / 10.0 : 0;
                lg.ICUPedIntf = freq * pedTiming;
                if (app != null)
                {
                    app.ICUPedFreq = Math.Max(app.ICUPedFreq, freq);
                }
            }

            // n is vehicles per cycle; V90 adds 1.28 √n, the 90th percentile under random
            // arrivals. For 600 veh/h and a 90 s cycle, n = 15 and V90 = 15 + 1.28 × 3.873 ≈
            // 19.96.
            double n = lg.ICUVolCombined * cl / 3600.0;
            lg.ICUV90 = n + 1.28 * Math.Sqrt(n);
            // With no volume or no saturated flow, the reference times stay 0. This avoids a
            // division by zero, and such groups add nothing to the through or left times.
            if (lg.ICUVolCombined <= 0 || lg.ICUSatFlow <= 0)
            {
                lg.ICUProtRefTime = lg.ICUProtAdjRef = 0;
                return;
            }
            // Example: V = 400, s = 1800, CL = 90, lost time 4 s gives 20 + 4 = 24 s. That is
            // above the minimum green plus lost time of 8 s, so the adjusted reference stays 24.
            lg.ICUProtRefTime = lg.ICUVolCombined / lg.ICUSatFlow * cl + lost + lg.ICUPedIntf;
            lg.ICUProtAdjRef = Math.Max(lg.ICUProtRefTime, minGreen + lost);
        }

        // A permitted left turn moves in the part of the green the opposing through traffic leaves:
        // saturated flow sA = s (1 - Vopp / sopp), reference time Vopp / sopp * CL + V / sA * CL + lost time.
        private static void PermittedLeftICU(SynLaneGroup lg, CoreIntersection node, CoreTimePlan tp, CoreNetwork net, double cl)
        {
            // Everything is zeroed first, so each early return leaves zeros rather than results
            // from an earlier run.
            lg.ICUAdjSatA = lg.ICUPermRefTimeA = lg.ICUAdjSatB = lg.ICUPermRefTimeB = 0;
            lg.ICUPermRefTime = lg.ICUPermAdjRef = 0;
            if (lg.ICUVolCombined <= 0)
            {
                return;
            }
            SynApproach app = lg.SLaneGroupSApproach();
            // If the opposing approach is absent, Laned yields nothing and vOpp and sOpp stay 0,
            // giving the left turn its full saturated flow.
            CoreApproach opp = node.GetApproach(app?.OncomingFlowAppId() ?? 0);
            double vOpp = 0, sOpp = 0;
            foreach (SynLaneGroup o in Laned(opp))
            {
                if (!IsLeft(o.mLaneGroupDirection))
                {
                    vOpp += o.ICUVolCombined;
                    sOpp += o.ICUSatFlow;
                }
            }
            // Capped at 1. Example: 900 veh/h opposing against 3600 veh/h of opposing capacity
            // gives 0.25, leaving the left 75 % of its saturated flow.
            double oppShare = sOpp > 0 ? Math.Min(1, vOpp / sOpp) : 0;
            lg.ICUAdjSatA = lg.ICUSatFlow * (1 - oppShare);
            // A saturated opposing flow leaves no permitted capacity; the permitted times stay 0,
            // and PermittedPossible then rules out permitted phasing if this left has volume.
            if (lg.ICUAdjSatA <= 0)
            {
                return;
            }
            CorePhase ph = FirstPhase(lg, tp);
            double lost = LostTime(lg, ph, net);
            double minGreen = (ph != null ? ph.mPhaseMinGreen : DEFAULT_ICU_MIN_GREEN10) / 10.0;
            // Example: 0.25 × 90 = 22.5 s blocked, plus 100 / 1350 × 90 = 6.7 s, plus 4 s lost
            // time, gives about 33.2 s.
            lg.ICUPermRefTimeA = oppShare * cl + lg.ICUVolCombined / lg.ICUAdjSatA * cl + lost;
            lg.ICUPermRefTime = lg.ICUPermRefTimeA;
            lg.ICUPermAdjRef = Math.Max(lg.ICUPermRefTime, minGreen + lost);
        }

        /// <summary>
        /// The longest adjusted protected time among the approach's non-left groups; with
        /// withPermLeft, permitted left reference times also count.
        /// </summary>
        private static double ThruTime(CoreApproach app, bool withPermLeft)
        {
            double t = 0;
            foreach (SynLaneGroup lg in Laned(app))
            {
                if (!IsLeft(lg.mLaneGroupDirection))
                {
                    t = Math.Max(t, lg.ICUProtAdjRef);
                }
                else if (withPermLeft)
                {
                    t = Math.Max(t, lg.ICUPermAdjRef);
                }
            }
            return t;
        }

        /// <summary>
        /// The longest protected time among the left groups; 0 means no left turn with volume.
        /// </summary>
        private static double LeftTime(CoreApproach app)
        {
            double t = 0;
            foreach (SynLaneGroup lg in Laned(app))
            {
                if (IsLeft(lg.mLaneGroupDirection))
                {
                    t = Math.Max(t, lg.ICUProtAdjRef);
                }
            }
            return t;
        }

        /// <summary>
        /// False only when a left with volume has no permitted capacity left after the opposing
        /// flow; a null or empty approach counts as possible.
        /// </summary>
        private static bool PermittedPossible(CoreApproach app)
        {
            foreach (SynLaneGroup lg in Laned(app))
            {
                if (IsLeft(lg.mLaneGroupDirection) && lg.ICUVolCombined > 0 && lg.ICUAdjSatA <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        // Split phasing: the whole approach moves alone; its time serves its heaviest lane group and its
        // lanes taken together.
        private static void ApproachSplitICU(SynApproach app, CoreTimePlan tp, CoreNetwork net, double cl)
        {
            // Lost time and minimum time are the largest among groups with volume; separate is the
            // heaviest group's adjusted protected time.
            double v = 0, s = 0, separate = 0, lost = 0, min = 0;
            foreach (SynLaneGroup lg in Laned(app))
            {
                if (lg.ICUVolCombined <= 0)
                {
                    continue;
                }
                CorePhase ph = FirstPhase(lg, tp);
                double l = LostTime(lg, ph, net);
                lost = Math.Max(lost, l);
                min = Math.Max(min, (ph != null ? ph.mPhaseMinGreen : DEFAULT_ICU_MIN_GREEN10) / 10.0 + l);
                v += lg.ICUVolCombined;
                s += lg.ICUSatFlow;
                separate = Math.Max(separate, lg.ICUProtAdjRef);
            }
            // Example: 800 veh/h over 3600 veh/h of saturated flow with CL = 90 gives 20 s, plus 4
            // s lost time, for 24 s.
            double combined = s > 0 ? v / s * cl + lost : 0;
            foreach (SynLaneGroup lg in Laned(app))
            {
                lg.ICUSplitRefCombined = combined;
                lg.ICUSplitRefSeperate = lg.ICUProtAdjRef;
            }
            app.ICUSplitRefTime = Math.Max(combined, separate);
            // An approach with no volume gets 0, so it adds nothing to its pair's split time.
            app.ICUSplitAdjRef = v > 0 ? Math.Max(app.ICUSplitRefTime, min) : 0;
        }

        // The ICU of an intersection: for each pair of opposing approaches the shortest of the protected
        // left (NEMA: max(LTa + To, LTo + Ta)), permitted (max(Ta, To) with the permitted lefts) and split
        // (Sa + So) phasing times; the pairs' times summed (at least the right turn check) over the reference
        // cycle length. Returns the ICU (a ratio); a signal keeps the intersection results.
        public static double PerformICUCalc(CoreIntersection node)
        {
            if (node == null)
            {
                return 0;
            }
            var net = node.GetNodeNet() as CoreNetwork;
            // Uses the network's reference cycle when it is positive, otherwise the default.
            double cl = net != null && net.refCycle > 0 ? net.refCycle : SynNetwork.DEFAULT_ICU_REFERENCE_CYCLE;
            CoreTimePlan tp = node.GetTimePlan();
            // Approach ids run from 1 to 9. Pedestrian values are reset here because LaneGroupICU
            // only ever raises ICUPedFreq.
            for (int d = 1; d <= 9; d++)
            {
                if (node.GetApproach(d) is SynApproach app)
                {
                    app.ICUPedFreq = 0;
                    app.ICUPedButton = false;
                    foreach (SynLaneGroup lg in Laned(app))
                    {
                        LaneGroupICU(lg, tp, net, cl);
                    }
                }
            }
            for (int d = 1; d <= 9; d++)
            {
                if (node.GetApproach(d) is SynApproach app)
                {
                    foreach (SynLaneGroup lg in Laned(app))
                    {
                        if (IsLeft(lg.mLaneGroupDirection))
                        {
                            PermittedLeftICU(lg, node, tp, net, cl);
                        }
                    }
                    // Protected lefts are allowed only where some left group has a protected time.
                    app.ICUProtAllowed = LeftTime(app) > 0;
                    app.ICUPermAllowedB = false;
                    ApproachSplitICU(app, tp, net, cl);
                }
            }

            var sig = node as SynSignal;
            double combinedTime = 0;
            // Opposing approaches have ids that add up to 10 (2/8, 4/6, 1/9, 3/7), so each pair is
            // visited once, through its lower-listed id.
            int[] pairs = { 2, 4, 1, 3 };
            foreach (int a in pairs)
            {
                int o = 10 - a;
                var appA = node.GetApproach(a) as SynApproach;
                var appO = node.GetApproach(o) as SynApproach;
                // A pair with only one approach still counts; the missing side contributes 0 to
                // each time.
                if (appA == null && appO == null)
                {
                    continue;
                }
                double tA = ThruTime(appA, false), tO = ThruTime(appO, false);
                double ltA = LeftTime(appA), ltO = LeftTime(appO);
                double split = (appA?.ICUSplitAdjRef ?? 0) + (appO?.ICUSplitAdjRef ?? 0);
                // Split is always a candidate. Protected is one only if some left has a time, and
                // permitted only if both sides allow it. Example: tA = 30, tO = 25, ltA = 10, ltO
                // = 0 gives protected max(10 + 25, 0 + 30) = 35.
                double best = split;
                double prot = Math.Max(ltA + tO, ltO + tA);
                if (ltA > 0 || ltO > 0)
                {
                    best = Math.Min(best, prot);
                }
                double perm = Math.Max(ThruTime(appA, true), ThruTime(appO, true));
                bool permOk = PermittedPossible(appA) && PermittedPossible(appO);
                if (permOk)
                {
                    best = Math.Min(best, perm);
                }
                if (sig != null)
                {
                    // Both approaches of the pair store the same times.
                    sig.ICUProtTime[a] = sig.ICUProtTime[o] = prot;
                    sig.ICUPermTime[a] = sig.ICUPermTime[o] = permOk ? perm : 0;
                    sig.ICUSplitTime[a] = sig.ICUSplitTime[o] = split;
                    sig.ICUDirTime[a] = sig.ICUDirTime[o] = best;
                }
                combinedTime += best;
            }
            combinedTime = Math.Max(combinedTime, RightTurnCheck(node, sig));
            // Example: 81 s over a 90 s cycle gives 0.90, which ICULos rates E.
            double icu = combinedTime / cl;
            if (sig != null)
            {
                sig.ICUCombined = combinedTime;
                sig.ICUTotal = icu;
            }
            return icu;
        }

        // The movements into one leg take turns: a right turn, the cross street through from its left and the
        // opposing left turn together need the sum of their reference times. Returns the largest such sum.
        private static double RightTurnCheck(CoreIntersection node, SynSignal sig)
        {
            double max = 0;
            for (int a = 1; a <= 9; a++)
            {
                if (!(node.GetApproach(a) is SynApproach app))
                {
                    continue;
                }
                for (DirectionEnum dir = DirectionEnum.LN_RIGHT_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                {
                    if (sig != null)
                    {
                        // Every right-turn slot is cleared first, so the slots that are skipped
                        // below read 0.
                        sig.ICUCrossThruRef[a, (int)dir] = sig.ICUOnLeftRef[a, (int)dir] = sig.ICURightTimeSum[a, (int)dir] = 0;
                    }
                    // The approach's lane groups are indexed by direction value.
                    if (!(app.lngrps[(int)dir] is SynLaneGroup rt) || rt.mLaneGroupLanesNumber == 0 || rt.ICUProtAdjRef <= 0)
                    {
                        continue;
                    }
                    int exit = rt.mDestinationApproachId;
                    double crossThru = 0, onLeft = 0;
                    for (int c = 1; c <= 9; c++)
                    {
                        CoreApproach other = node.GetApproach(c);
                        // Every other approach is searched: the largest left and the largest
                        // through ending at the same exit leg are kept.
                        if (other == null || c == a)
                        {
                            continue;
                        }
                        foreach (SynLaneGroup lg in Laned(other))
                        {
                            if (lg.mDestinationApproachId != exit)
                            {
                                continue;
                            }
                            if (IsLeft(lg.mLaneGroupDirection))
                            {
                                onLeft = Math.Max(onLeft, lg.ICUProtAdjRef);
                            }
                            else if (lg.mLaneGroupDirection == DirectionEnum.LN_THRU)
                            {
                                crossThru = Math.Max(crossThru, lg.ICUProtAdjRef);
                            }
                        }
                    }
                    // Example: right 15 s + cross through 30 s + opposing left 12 s = 57 s.
                    double sum = rt.ICUProtAdjRef + crossThru + onLeft;
                    if (sig != null)
                    {
                        sig.ICUCrossThruRef[a, (int)dir] = crossThru;
                        sig.ICUOnLeftRef[a, (int)dir] = onLeft;
                        sig.ICURightTimeSum[a, (int)dir] = sum;
                    }
                    max = Math.Max(max, sum);
                }
            }
            return max;
        }

        // HCM two-way stop control for the stopped approaches of an unsignalized intersection: conflicting
        // flow vc (the volumes of the free approaches, all of them for a through or left movement, the
        // approach to the right's through and right volumes for a right turn), critical headway tc and
        // follow-up tf (right 6.2/3.3, through 6.5/4.0, left 7.1/3.5 s, plus 1 s per 100 % heavy vehicles),
        // potential capacity c = vc e^(-vc tc/3600) / (1 - e^(-vc tf/3600)), delay
        // 3600/c + 900 T [(x - 1) + sqrt((x - 1)^2 + (3600/c) x / (450 T))] + 5 and the 95th percentile queue.
        // All-way stops and roundabouts are left to their HCM methods.
        public static void RecalcUnsigFactors(CoreUnsig node)
        {
            // Any other intersection type returns with its fields unchanged.
            if (node == null || node.UNS_IntType != eUnsigType.u2WayNS && node.UNS_IntType != eUnsigType.u2WayEW)
            {
                return;
            }
            var growthPhf = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH, sVolAdjustsEnum.VOL_ADJ_PHF };
            // Sums every non-null lane group of the free approaches, without Laned's lane filter.
            double majorFlow = 0;
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = node.GetApproach(d);
                if (app != null && app.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                {
                    foreach (CoreLaneGroup lg in app.lngrps)
                    {
                        if (lg != null)
                        {
                            majorFlow += lg.GetVolSpec(growthPhf);
                        }
                    }
                }
            }
            // Analysis period of 0.25 h, used in the delay and queue terms.
            const double T = 0.25;
            for (int d = 1; d <= 9; d++)
            {
                if (!(node.GetApproach(d) is SynApproach app))
                {
                    continue;
                }
                bool stopped = app.approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_FREE;
                double delaySum = 0, volSum = 0;
                app.UNS_totLanes = app.ApproachLanesNumber();
                foreach (SynLaneGroup lg in Laned(app))
                {
                    double v = lg.GetLGVolSpec(growthPhf);
                    lg.UNSHourlyFlowRate = v;
                    // Example: approach 3 with direction value 2 gives movement 32.
                    lg.UNSMovementNumber = d * 10 + (int)lg.mLaneGroupDirection;
                    // Free approaches and groups without volume get no delay, and a queue-free
                    // probability of 1.
                    if (!stopped || v <= 0)
                    {
                        lg.UNS_Vc = lg.UNS_cM = lg.UNS_Delay = lg.UNS_Queue = lg.uns_volCap = 0;
                        lg.UNS_p0 = 1;
                        continue;
                    }
                    double vc = majorFlow;
                    double tc, tf;
                    if (lg.mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN)
                    {
                        // For a right turn, only the next approach clockwise conflicts, and only
                        // its groups from LN_THRU upward in the enum.
                        CoreApproach right = node.GetApproach(node.NextCwApproachId(d));
                        vc = 0;
                        if (right != null)
                        {
                            foreach (CoreLaneGroup r in right.lngrps)
                            {
                                if (r != null && r.mLaneGroupDirection >= DirectionEnum.LN_THRU)
                                {
                                    vc += r.GetVolSpec(growthPhf);
                                }
                            }
                        }
                        tc = 6.2; tf = 3.3;
                    }
                    else if (IsLeft(lg.mLaneGroupDirection))
                    {
                        tc = 7.1; tf = 3.5;
                    }
                    else
                    {
                        tc = 6.5; tf = 4.0;
                    }
                    double hv = lg.laneGroupScenario.mHeavyVehicles / 100.0;
                    // With 10 % heavy vehicles, tc rises by 0.1 s and tf by 0.09 s.
                    tc += hv;
                    tf += 0.9 * hv;
                    lg.UNS_Vc = vc;
                    lg.UNS_Vcu = vc;
                    lg.UNS_tC = tc;
                    // With no conflicting flow, capacity is 3600 / tf. Example: vc = 500, tc =
                    // 6.5, tf = 4.0 gives 500 × 0.4054 / 0.4262 ≈ 476 veh/h per lane, then
                    // multiplied by the lane count.
                    double cap = vc > 0 ? vc * Math.Exp(-vc * tc / 3600) / (1 - Math.Exp(-vc * tf / 3600)) : 3600 / tf;
                    cap *= lg.mLaneGroupLanesNumber;
                    double x = v / cap;
                    lg.UNS_cM = cap;
                    lg.uns_volCap = x;
                    // x can exceed 1; the probability is then held at 0.
                    lg.UNS_px = lg.UNS_p0 = Math.Max(0, 1 - x);
                    double root = Math.Sqrt((x - 1) * (x - 1) + 3600 / cap * x / (450 * T));
                    lg.UNS_Delay = 3600 / cap + 900 * T * (x - 1 + root) + 5;
                    lg.UNS_Queue = 900 * T * (x - 1 + Math.Sqrt((x - 1) * (x - 1) + 3600 / cap * x / (150 * T))) * cap / 3600;
                    // Approach delay is weighted by volume; it is 0 when no stopped group has
                    // volume.
                    delaySum += lg.UNS_Delay * v;
                    volSum += v;
                }
                app.UNS_VolTotal = volSum;
                app.mUnsigApproachDelay = volSum > 0 ? delaySum / volSum : 0;
                app.UNS_Vc = majorFlow;
            }
        }
    }
}
