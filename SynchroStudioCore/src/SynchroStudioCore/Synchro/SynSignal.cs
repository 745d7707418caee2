using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro
{
    // A signalized intersection as Synchro computes it: HCM delay and level of service, critical lane
    // groups, phase conflicts, and the intersection results of the ICU method.
    public partial class SynSignal : CoreSignal, ITSIntersection
    {
        // HCM signal results: cycle (s), volume-weighted control delay (s/veh), sum of critical v/s, and the
        // lost time of the critical path (s).
        public double mSignal_HCM_Cycle;
        public double mSignal_HCM_Delay;
        public double mSignal_HCM_SumVS;
        public double mSignal_HCM_Lost;


        public SynSignal(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SynSignal(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public SynTimePlan GetSTimePlan()
        {
            return mSignalTimePlan as SynTimePlan;
        }

        public SynLaneGroup GetSSignalLaneGroup(int d, DirectionEnum lg)
        {
            return GetLG(d, lg) as SynLaneGroup;
        }

        /// <summary>
        /// Lane groups of legs 1..9 in direction order, only those with at least one lane.
        /// </summary>
        private IEnumerable<SynLaneGroup> LanedGroups()
        {
            for (int d = 1; d <= 9; d++)
            {
                for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                {
                    if (GetLG(d, lg) is SynLaneGroup slg && slg.mLaneGroupLanesNumber > 0)
                    {
                        yield return slg;
                    }
                }
            }
        }

        // The HCM delays of every lane group and the volume-weighted intersection delay.
        public void CalcHCMDelay()
        {
            double sum = 0;
            double vol = 0;
            var di = new DelayInfo();
            foreach (SynLaneGroup lg in LanedGroups())
            {
                lg.CalcLGDelays(ref di);
                // Example: 20 s on 300 veh and 40 s on 100 veh give (6000 + 4000) / 400 = 25
                // s/veh.
                sum += lg.HCM_Delay * lg.HCM_Volume;
                vol += lg.HCM_Volume;
            }
            // With no volume the delay is 0 rather than a division by zero.
            mSignal_HCM_Delay = vol > 0 ? sum / vol : 0;
            // The plan cycle is in tenths of a second, so 900 becomes 90 s.
            mSignal_HCM_Cycle = mSignalTimePlan.timePlanScenario.mTimePlanCycle / 10.0;
        }

        // The intersection's control delay, whole seconds per vehicle.
        public int CalcSignalNodeDelay()
        {
            CalcHCMDelay();
            // Math.Round defaults to half to even: 12.5 gives 12 and 13.5 gives 14.
            return (int)Math.Round(mSignal_HCM_Delay);
        }

        // HCM level of service of a signal from its control delay (s/veh).
        public static string SignalLOS(double delay)
        {
            // Upper bounds are inclusive: exactly 10 s/veh is still A, and 10.01 is B.
            if (delay <= 10) return "A";
            if (delay <= 20) return "B";
            if (delay <= 35) return "C";
            if (delay <= 55) return "D";
            if (delay <= 80) return "E";
            return "F";
        }

        /// <summary>
        /// Recomputes every lane group's delay on each call, and passes the intersection delay back
        /// through the ref.
        /// </summary>
        public string GetIntLOS(ref double delay)
        {
            CalcHCMDelay();
            delay = mSignal_HCM_Delay;
            return SignalLOS(delay);
        }

        // Marks the critical lane groups: for each phase the lane group with the largest v/s; along the
        // barriers the ring with the largest sum of those is critical. Sums the critical v/s and lost time.
        public void HCMfindCritVCs()
        {
            CoreTimePlan tp = mSignalTimePlan;
            // Per phase id: the lane group with the largest v/s served by it, its slot (0
            // protected, 1 permitted) and that v/s.
            var best = new Dictionary<int, (SynLaneGroup lg, int pp, double vs)>();
            foreach (SynLaneGroup lg in LanedGroups())
            {
                // Run before vsRatios is read below.
                lg.CalcSatFlows();
                // Cleared first so that only the groups of the rings chosen below stay marked.
                lg.critLG[0] = lg.critLG[1] = false;
                for (int pp = 0; pp <= 1; pp++)
                {
                    for (int pos = 0; pos < lg.laneGroupScenario.mControlPhaseIds.GetLength(1); pos++)
                    {
                        int p = lg.laneGroupScenario.mControlPhaseIds[pp, pos];
                        // Strict >: when v/s ties, the group met first keeps the phase.
                        if (p > 0 && (!best.ContainsKey(p) || lg.vsRatios[pp] > best[p].vs))
                        {
                            best[p] = (lg, pp, lg.vsRatios[pp]);
                        }
                    }
                }
            }
            mSignal_HCM_SumVS = 0;
            mSignal_HCM_Lost = 0;
            for (int bar = 1; bar <= 4; bar++)
            {
                // Starts below zero so a ring whose v/s sums to 0 can still be critical, as long
                // as it has a phase.
                double barVS = -1;
                double barLost = 0;
                int critRing = 0;
                for (int r = 1; r <= 4; r++)
                {
                    double vs = 0;
                    double lost = 0;
                    bool any = false;
                    for (int pos = 1; pos <= 4; pos++)
                    {
                        int p = tp.timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos];
                        CorePhase ph = tp.GetCPhaseObject(p);
                        if (ph == null)
                        {
                            continue;
                        }
                        any = true;
                        // Yellow plus all-red, tenths to seconds: 45 gives 4.5 s.
                        lost += ph.PhaseYelPlusRedTime() / 10.0;
                        if (best.TryGetValue(p, out var b))
                        {
                            vs += b.vs;
                        }
                    }
                    // Strict >: on equal sums the lower-numbered ring stays critical, and so does
                    // its lost time.
                    if (any && vs > barVS)
                    {
                        barVS = vs;
                        barLost = lost;
                        critRing = r;
                    }
                }
                // A barrier with no phase in any ring adds nothing.
                if (critRing == 0)
                {
                    continue;
                }
                mSignal_HCM_SumVS += barVS;
                mSignal_HCM_Lost += barLost;
                for (int pos = 1; pos <= 4; pos++)
                {
                    int p = tp.timePlanScenario.mTimePlaneBarRingPosPhases[bar, critRing, pos];
                    if (best.TryGetValue(p, out var b))
                    {
                        // Marks only the slot (protected or permitted) in which the group had the
                        // phase's largest v/s.
                        b.lg.critLG[b.pp] = true;
                    }
                }
            }
        }

        // Adds phase j to the plan in its NEMA ring (phases 1-4 ring 1, 5-8 ring 2) and barrier (1, 2, 5, 6 barrier 1).
        public static void AddNemaPhase(CoreTimePlan tp, CoreNetwork net, int j)
        {
            // Example: phase 3 goes to ring 1, barrier 2; phase 6 goes to ring 2, barrier 1 (6 % 4
            // = 2); phase 8 goes to barrier 2 (8 % 4 = 0).
            tp.timePlanScenario.SetPhase(j, NetworkObjectFactory.Of(net).CreatePhase(tp.timePlanScenario, net, j));
            tp.timePlanScenario.mTimePlanRings[j] = j <= 4 ? 1 : 2;
            tp.timePlanScenario.mTimePlanBarriers[j] = j % 4 == 1 || j % 4 == 2 ? 1 : 2;
        }

        // Phases the movements by the network's phase template (NEMA: throughs and rights protected in 2, 4,
        // 6, 8, lefts permitted with their through; ring 1 phases 1-4, ring 2 phases 5-8, barrier 1 phases
        // 1, 2, 5, 6), adding the phases the plan lacks, and lays the plan out again.
        public void SetTemplatePhases()
        {
            CoreTimePlan tp = mSignalTimePlan;
            var net = mNodeNet as CoreNetwork;
            SIM_MainStreetOrientationEnum orientation = tp.timePlanScenario.mTimePlanMainStreetOrientation;
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = GetApproach(d);
                // Leg 5 is never phased here.
                if (app == null || d == 5)
                {
                    continue;
                }
                int thru = GetTemplateMovementPhaseId(orientation, d, SIM_MovementEnum.SIM_THRU_MOVEMENT);
                // With no template phase, the NEMA numbering is used.
                if (thru <= 0)
                {
                    thru = NemaPhaseId(orientation, d, SIM_MovementEnum.SIM_THRU_MOVEMENT);
                }
                // A phase is created only when missing, so the settings of existing phases remain.
                if (tp.GetCPhaseObject(thru) == null)
                {
                    AddNemaPhase(tp, net, thru);
                }
                for (DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                {
                    CoreLaneGroup lg = app.lngrps[(int)dir];
                    if (lg == null)
                    {
                        continue;
                    }
                    // Enum order matters: every direction up to LN_LEFT_TURN is phased as a left,
                    // and the rest as through or right.
                    if (dir <= DirectionEnum.LN_LEFT_TURN)
                    {
                        lg.SetPhases(new int[0], new[] { thru });
                    }
                    else
                    {
                        lg.SetPhases(new[] { thru }, new int[0]);
                    }
                }
            }
            // Rings and barriers are rebuilt before the cycle is laid out from the phases.
            tp.UpdRingBarrs();
            (tp as SynTimePlan)?.SetCYcle();
        }

        // Makes the other street the main one and phases the movements by the template again.
        public void SwitchMainStreetOrientation(SIM_MainStreetOrientationEnum orientation)
        {
            // Set before re-phasing, because SetTemplatePhases reads it.
            mSignalTimePlan.timePlanScenario.mTimePlanMainStreetOrientation = orientation;
            SetTemplatePhases();
        }

        // The plan as single-ring intervals: a new interval at every phase start (in either ring); its green
        // phases are those running then, its clearance that of the phases ending with it. For the HCS the
        // times are whole seconds.
        public void CalcSigIntervals(ref TSigIntervals sigs, bool bHCS)
        {
            if (sigs == null)
            {
                sigs = new TSigIntervals();
            }
            // A set passed in is emptied and refilled, not appended to.
            sigs.mSigIntervals.Clear();
            CoreTimePlan tp = mSignalTimePlan;
            int cycle = tp.timePlanScenario.mTimePlanCycle;
            if (cycle <= 0)
            {
                // Without a cycle the set is left empty.
                return;
            }
            var phases = new List<CorePhase>();
            var starts = new SortedSet<int>();
            for (int p = 1; p <= CoreTimePlan.MAX_PHASE_ID; p++)
            {
                CorePhase ph = tp.GetCPhaseObject(p);
                // Phases with no split start no interval and run in none.
                if (ph != null && ph.fmaxSplit > 0)
                {
                    phases.Add(ph);
                    // Starts are a set, so phases starting together give one boundary.
                    starts.Add(CorePhase.Modulate(ph.mPhaseOffset, cycle));
                }
            }
            var bounds = new List<int>(starts);
            for (int k = 0; k < bounds.Count; k++)
            {
                int from = bounds[k];
                // The last interval wraps to the first boundary of the next cycle: boundaries 0
                // and 400 in a 1000 cycle give 0-400 and 400-1000.
                int to = k + 1 < bounds.Count ? bounds[k + 1] : bounds[0] + cycle;
                var running = new List<int>();
                int clearance = 0;
                foreach (CorePhase ph in phases)
                {
                    int s = CorePhase.Modulate(ph.mPhaseOffset, cycle);
                    int since = CorePhase.Modulate(from - s, cycle);
                    // The phase runs at the interval start when fewer than its split have passed
                    // since its own start, counted across the cycle wrap.
                    if (since < ph.fmaxSplit)
                    {
                        running.Add(ph.mPhaseId);
                        // The phase ends exactly at this interval's end, so its yellow plus red
                        // closes the interval.
                        if (CorePhase.Modulate(s + ph.fmaxSplit - to, cycle) == 0)
                        {
                            // When several phases end together, the longest clearance is taken.
                            clearance = Math.Max(clearance, ph.PhaseYelPlusRedTime());
                        }
                    }
                }
                int length = to - from;
                if (bHCS)
                {
                    // Rounds tenths to whole seconds, halves away from zero: 125 becomes 130 and
                    // 124 becomes 120.
                    length = (int)Math.Round(length / 10.0, MidpointRounding.AwayFromZero) * 10;
                    clearance = (int)Math.Round(clearance / 10.0, MidpointRounding.AwayFromZero) * 10;
                }
                // The green part is the length less the clearance.
                sigs.AddSigInterval(from, length - clearance, clearance, running);
            }
        }

        // The lane group a movement is carried in (its own when laned, else the one it shares), its phases,
        // and whether they are protected. A laneless right turn with no phases of its own runs with the
        // phases of the group it shares. flipped returns whether a phase was found. Returns the prime phase: the first
        // protected phase, else the first permitted one.
        public int GetPrimePhaseId(int approach_id, DirectionEnum direction, ref SynLaneGroup lg, ref int[,] phase_ids, ref SIM_ProtPermPhaseType prot_perm, ref bool flipped)
        {
            flipped = false;
            CoreApproach app = GetApproach(approach_id);
            lg = null;
            if (app == null)
            {
                return 0;
            }
            // LN_NONE means the movement is not shared into another group.
            DirectionEnum carried = app.SharedInto(direction);
            lg = GetLG(approach_id, carried == DirectionEnum.LN_NONE ? direction : carried) as SynLaneGroup;
            if (lg == null)
            {
                return 0;
            }
            if (phase_ids == null)
            {
                // Allocated only when the caller passes null; an array that is passed in is
                // reused.
                phase_ids = new int[2, 4];
            }
            // Copies at most the smaller length, by flat row-major index, so an array of another
            // shape gets cells in that order.
            Array.Copy(lg.laneGroupScenario.mControlPhaseIds, phase_ids, Math.Min(phase_ids.Length, lg.laneGroupScenario.mControlPhaseIds.Length));
            int prot = lg.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED);
            // Protected wins when the group has both kinds.
            prot_perm = prot != 0 ? SIM_ProtPermPhaseType.SIM_PROTECTED : SIM_ProtPermPhaseType.SIM_PERMITTED;
            int prime = prot != 0 ? prot : lg.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED);
            // the HCM phase-settings readers take the last flag as "a phase was found" (phaseFound / flagBit)
            flipped = prime != 0;
            return prime;
        }

        // The position of a leg on the circle of legs (0..7), -1 for the pedestrian leg or none.
        private static int CirclePos(int approach_id)
        {
            // Also -1 for any id not in APPROACH_BY_CIRCLE_ORDER.
            return Array.IndexOf(CoreApproach.APPROACH_BY_CIRCLE_ORDER, approach_id);
        }

        // Two movements conflict when their paths cross (their entry and exit legs interleave on the circle
        // of legs) or they end in the same leg.
        public bool MovementsConflict(int app1, DirectionEnum dir1, int app2, DirectionEnum dir2)
        {
            // Movements from the same leg never conflict here.
            if (app1 == app2)
            {
                return false;
            }
            CoreLaneGroup lg1 = GetLG(app1, dir1);
            CoreLaneGroup lg2 = GetLG(app2, dir2);
            if (lg1 == null || lg2 == null)
            {
                return false;
            }
            int e1 = CirclePos(app1), x1 = CirclePos(lg1.mDestinationApproachId);
            int e2 = CirclePos(app2), x2 = CirclePos(lg2.mDestinationApproachId);
            // If any leg is not on the circle, no conflict is reported.
            if (e1 < 0 || x1 < 0 || e2 < 0 || x2 < 0)
            {
                return false;
            }
            // Merging into the same exit leg counts as a conflict.
            if (x1 == x2)
            {
                return true;
            }
            bool Between(int a, int b, int p)
            {
                // p strictly inside the arc from a clockwise to b
                int len = (b - a + 8) % 8;
                // Adding 8 keeps the offset in 0..7 for any two positions in 0..7.
                int off = (p - a + 8) % 8;
                return off > 0 && off < len;
            }
            // The paths cross when exactly one end of the second lies strictly inside the first's
            // arc, and neither starts where the other ends. Example: e1=0, x1=4, e2=2, x2=6: 2 is
            // inside and 6 is outside, so they conflict.
            return Between(e1, x1, e2) != Between(e1, x1, x2) && e2 != x1 && x2 != e1;
        }

        // Whether the phase, serving the movement (approach_id, direction) as prot_perm, also serves a
        // protected movement whose path it conflicts with. A permitted movement yields to the traffic
        // opposing it, so only the crossing movements count then.
        public bool PhaseConflicts(int phase_id, SIM_ProtPermPhaseType prot_perm, int approach_id, DirectionEnum direction)
        {
            if (phase_id <= 0)
            {
                return false;
            }
            // The opposing through leg, skipped below when the movement is permitted.
            int opposing = FindClassicThruApproachId(approach_id);
            for (int d = 1; d <= 9; d++)
            {
                for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                {
                    CoreLaneGroup other = GetLG(d, lg);
                    // Only protected movements of other legs served by this phase can conflict.
                    if (other == null || d == approach_id || !other.HasPhase(phase_id, SIM_ProtPermPhaseType.SIM_PROTECTED))
                    {
                        continue;
                    }
                    if (prot_perm == SIM_ProtPermPhaseType.SIM_PERMITTED && d == opposing)
                    {
                        continue;
                    }
                    if (MovementsConflict(approach_id, direction, d, lg))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as any one phase conflicts; null and non-positive ids give false.
        /// </summary>
        public bool PhaseBlockConflicts(int[] phase_ids, SIM_ProtPermPhaseType prot_perm, int approach_id, DirectionEnum direction)
        {
            if (phase_ids == null)
            {
                return false;
            }
            foreach (int p in phase_ids)
            {
                if (PhaseConflicts(p, prot_perm, approach_id, direction))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
