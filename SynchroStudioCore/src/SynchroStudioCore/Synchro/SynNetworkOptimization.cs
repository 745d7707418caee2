using System;
using System.Collections.Generic;
using System.ComponentModel;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.Optimization;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro
{
    // The network tools of the Optimize menu: the natural cycle of a signal (CalcNatCycs, for the intersection
    // cycle length optimization and the reports), the delay of the signals under their offsets, the offset
    // optimization of one signal, of all signals and of clusters of signals (SynOptOffsetFrm, IntOpt1Click,
    // the offset passes of SynOptCyclesFrm), the coordinatability factor of a link (coordination report) and
    // the partition of the network into zones by that factor (SynPartitionFrm).
    //
    // Delays are worked out over one cycle, second by second: a lane group receives the platoon that the
    // upstream signal sends during its green (shifted by the travel time of the link) and the rest of its
    // volume evenly; it discharges at its saturated flow during its green. The queue that remains at each
    // second is its delay; a vehicle that arrives on red or behind a queue stops.
    public partial class SynNetwork
    {
        // The natural cycle search: from the shortest cycle the minimum splits allow (at least 40 s) up to
        // 150 s in 5 s steps (tenths of a second), and the v/c every critical movement should keep to.
        public const int NATURAL_CYCLE_MIN10 = 400;
        public const int NATURAL_CYCLE_MAX10 = 1500;
        public const int NATURAL_CYCLE_STEP10 = 50;
        public const double NATURAL_CYCLE_TARGET_VC = 0.9;

        // The natural cycle (timePlanScenario.mNaturalCycle) of a signal's plan, or of every signal with
        // CommonConstants.ALL_NODES: the shortest cycle of the search whose optimized splits keep every lane
        // group at or below the target v/c, else the cycle with the lowest v/c. The timing is left as it was.
        public void CalcNatCycs(int nodeId)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                // Only signals, and with a single id only that node.
                if ((nodeId != CommonConstants.ALL_NODES && i != nodeId) || !(nodes[i] is SynSignal sig))
                {
                    continue;
                }
                SynTimePlan tp = sig.GetSTimePlan();
                // With ALL_NODES a plan shared by several signals is searched once, from its first
                // node.
                if (tp == null || (nodeId == CommonConstants.ALL_NODES && tp.FNodeIDs[0] != i))
                {
                    continue;
                }
                // OptimizeSplits rewrites the phases, so their splits, offsets and extended splits
                // are kept here and put back after the search.
                var saved = new List<(CorePhase ph, short split, short offset, int ext)>();
                for (int p = 1; p <= CoreTimePlan.MAX_PHASE_ID; p++)
                {
                    if (tp.GetCPhaseObject(p) is CorePhase ph)
                    {
                        saved.Add((ph, ph.fmaxSplit, ph.mPhaseOffset, ph.mExtendedSplit));
                    }
                }
                short cycle = tp.timePlanScenario.mTimePlanCycle;
                // The minimum cycle is rounded up to the 5 s step, e.g. 437 gives (437 + 49) / 50
                // * 50 = 450; never below 400.
                int start = Math.Max(NATURAL_CYCLE_MIN10, (tp.MinimumCycle() + NATURAL_CYCLE_STEP10 - 1) / NATURAL_CYCLE_STEP10 * NATURAL_CYCLE_STEP10);
                int natural = 0, best = 0;
                double bestVC = double.MaxValue;
                // Math.Max keeps at least one try when the minimum cycle is over 150 s, e.g. a
                // start of 1550 is tried alone.
                for (int c = start; c <= Math.Max(start, NATURAL_CYCLE_MAX10); c += NATURAL_CYCLE_STEP10)
                {
                    tp.OptimizeSplits(c);
                    double vc = tp.findMaxVC();
                    if (vc <= NATURAL_CYCLE_TARGET_VC)
                    {
                        natural = c;
                        break;
                    }
                    // Only a clearly lower v/c replaces the best, so a tie keeps the shorter
                    // cycle.
                    if (vc < bestVC - 1e-9)
                    {
                        bestVC = vc;
                        best = c;
                    }
                }
                foreach (var (ph, split, offset, ext) in saved)
                {
                    ph.fmaxSplit = split;
                    ph.mPhaseOffset = offset;
                    ph.mExtendedSplit = ext;
                }
                // The cycle is put back with the phases.
                tp.timePlanScenario.mTimePlanCycle = cycle;
                tp.timePlanScenario.mNaturalCycle = (short)(natural > 0 ? natural : best);
            }
        }

        // The delay (vehicle-hours per hour) and stops (per hour) of one lane group under the current offsets.
        public double LaneGroupOffsetDelay(SynLaneGroup lg, out double stops)
        {
            stops = 0;
            CoreTimePlan tp = lg.LaneGroupTimePlan();
            var di = new DelayInfo();
            lg.CalcVCRatio(ref di);
            // cyc10 is in tenths; Math.Round rounds halves to even, so 905 gives 90 s, not 91.
            int cycle = (int)Math.Round(di.cyc10 / 10.0);
            double volume = lg.HCM_Volume;
            // Without a plan, a cycle or volume there is no delay and no stops.
            if (tp == null || cycle <= 0 || volume <= 0)
            {
                return 0;
            }
            bool[] green = GreenSeconds(lg, tp, cycle);
            // Saturated flow per hour to vehicles per second; only HCM_SatFlow[0] is used.
            double sat = lg.HCM_SatFlow[0] / 3600.0;
            double[] arrivals = ArrivalProfile(lg, cycle, volume);

            // Two cycles: the first brings the queue to its steady state, the second is measured.
            double queue = 0, vehSec = 0, stopped = 0;
            for (int pass = 0; pass < 2; pass++)
            {
                for (int t = 0; t < cycle; t++)
                {
                    double arr = arrivals[t];
                    // A vehicle stops when it arrives on red or while a queue is left from the
                    // second before; its own arrival is not counted in that test.
                    if (pass == 1 && (!green[t] || queue > 0))
                    {
                        stopped += arr;
                    }
                    queue += arr;
                    if (green[t])
                    {
                        queue = Math.Max(0, queue - sat);
                    }
                    if (pass == 1)
                    {
                        // The queue after discharge summed over the second cycle gives
                        // vehicle-seconds.
                        vehSec += queue;
                    }
                }
            }
            double cyclesPerHour = 3600.0 / cycle;
            stops = stopped * cyclesPerHour;
            // E.g. a 90 s cycle runs 40 times an hour; 1800 vehicle-seconds a cycle is 1800 * 40 /
            // 3600 = 20 vehicle-hours per hour.
            return vehSec * cyclesPerHour / 3600.0;
        }

        // Seconds of the cycle in which one of the lane group's phases shows green.
        private static bool[] GreenSeconds(SynLaneGroup lg, CoreTimePlan tp, int cycle)
        {
            var green = new bool[cycle];
            foreach (int p in lg.ServingPhases(out int _))
            {
                CorePhase ph = tp.GetCPhaseObject(p);
                if (ph == null)
                {
                    continue;
                }
                // Offset and green are in tenths, rounded to seconds; a green running past the end
                // of the cycle wraps to its start, and one longer than the cycle marks each second
                // once.
                int start = (int)Math.Round(ph.mPhaseOffset / 10.0);
                int len = (int)Math.Round(ph.GetGreen() / 10.0);
                for (int k = 0; k < len && k < cycle; k++)
                {
                    green[CorePhase.Modulate(start + k, cycle)] = true;
                }
            }
            return green;
        }

        // Arrivals per second over the cycle: the platoons the upstream signal sends into the link (the lane
        // groups there whose destination is this link, spread over their green and shifted by the travel
        // time), at most this lane group's volume, and the rest evenly.
        private double[] ArrivalProfile(SynLaneGroup lg, int cycle, double volume)
        {
            var arrivals = new double[cycle];
            double platoon = 0;
            CoreNode node = NetNode(lg.mLaneGroupNodeId);
            CoreApproach app = lg.LaneGroupApproach();
            int rev = 0;
            // rev is set to the upstream node's leg of this link; feeding lane groups are matched
            // on it.
            int upId = node?.FindNextIntersection(lg.mLaneGroupApproachId, ref rev, false) ?? 0;
            // Platoons are used only when the upstream signal runs the same cycle; otherwise every
            // arrival is spread evenly.
            if (NetNode(upId) is SynSignal up && up.GetTimePlan() is CoreTimePlan upPlan
                && upPlan.timePlanScenario.mTimePlanCycle == lg.LaneGroupTimePlan().timePlanScenario.mTimePlanCycle)
            {
                int dist = 0;
                // Travel time in tenths to seconds; when the link gives none, the approach's own
                // travel time is used.
                int travel = (int)Math.Round(node.GetTimeDistEx(lg.mLaneGroupApproachId, ref dist, false) / 10.0);
                if (travel == 0 && app != null)
                {
                    travel = (int)Math.Round(app.CalcTravelTime() / 10.0);
                }
                var departures = new double[cycle];
                double sent = 0;
                for (int d = 1; d <= 9; d++)
                {
                    for (DirectionEnum g = DirectionEnum.LN_U_TURN; g <= DirectionEnum.LN_RIGHT_TURN_2; g++)
                    {
                        if (!(up.GetLG(d, g) is SynLaneGroup feed) || feed.mDestinationApproachId != rev)
                        {
                            continue;
                        }
                        var fdi = new DelayInfo();
                        feed.CalcVCRatio(ref fdi);
                        bool[] fg = GreenSeconds(feed, upPlan, cycle);
                        int n = 0;
                        foreach (bool b in fg)
                        {
                            n += b ? 1 : 0;
                        }
                        // A feed's vehicles per cycle spread over its green seconds, e.g. 600
                        // veh/h in a 90 s cycle is 15 vehicles; over 30 green seconds 0.5 a
                        // second.
                        double perCycle = feed.HCM_Volume * cycle / 3600.0;
                        if (n == 0 || perCycle <= 0)
                        {
                            continue;
                        }
                        for (int t = 0; t < cycle; t++)
                        {
                            if (fg[t])
                            {
                                departures[CorePhase.Modulate(t + travel, cycle)] += perCycle / n;
                            }
                        }
                        sent += feed.HCM_Volume;
                    }
                }
                if (sent > 0)
                {
                    // When the feeds send more than this lane group takes, the platoon is scaled
                    // down, e.g. 400 of 800 veh/h gives 0.5; when they send less it is taken
                    // whole.
                    double share = Math.Min(1, volume / sent);
                    for (int t = 0; t < cycle; t++)
                    {
                        arrivals[t] = departures[t] * share;
                    }
                    platoon = Math.Min(volume, sent);
                }
            }
            // The volume not in the platoon arrives evenly, e.g. 600 veh/h with a 400 veh/h
            // platoon adds 200 / 3600 vehicles a second.
            double even = (volume - platoon) / 3600.0;
            for (int t = 0; t < cycle; t++)
            {
                arrivals[t] += even;
            }
            return arrivals;
        }

        // The delay (vehicle-hours per hour) of the lane groups of a signal; stops per hour.
        public double NodeOffsetDelay(int nodeId, out double stops)
        {
            stops = 0;
            double delay = 0;
            // A node that is not a signal has no delay and no stops.
            if (!(NetNode(nodeId) is SynSignal sig))
            {
                return 0;
            }
            for (int d = 1; d <= 9; d++)
            {
                for (DirectionEnum g = DirectionEnum.LN_U_TURN; g <= DirectionEnum.LN_RIGHT_TURN_2; g++)
                {
                    if (sig.GetLG(d, g) is SynLaneGroup lg)
                    {
                        delay += LaneGroupOffsetDelay(lg, out double s);
                        stops += s;
                    }
                }
            }
            return delay;
        }

        // The delay of all signals of the network (vehicle-hours per hour).
        public double SumOfNetworkNodesDelay()
        {
            return SumOfNetworkNodesDelay(string.Empty, out double _);
        }

        public double SumOfNetworkNodesDelay(string zone, out double stops)
        {
            stops = 0;
            double delay = 0;
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (nodes[i] is SynSignal && NodeInZone(i, zone))
                {
                    delay += NodeOffsetDelay(i, out double s);
                    stops += s;
                }
            }
            return delay;
        }

        // The signals next to a node along its links (through bends).
        private List<int> NeighbourSignals(int nodeId)
        {
            var list = new List<int>();
            CoreNode node = NetNode(nodeId);
            for (int d = 1; d <= 9 && node != null; d++)
            {
                int rev = 0;
                int id = node.FindNextIntersection(d, ref rev, false);
                // The node itself and repeats are left out; the ids found are not checked to be
                // signals.
                if (id > 0 && id != nodeId && !list.Contains(id))
                {
                    list.Add(id);
                }
            }
            return list;
        }

        // The delay a change of offset at these nodes can change: theirs and their neighbours'.
        private double ScopeDelay(IEnumerable<int> nodeIds)
        {
            // A set, so a neighbour shared by several nodes is counted once.
            var scope = new HashSet<int>();
            foreach (int id in nodeIds)
            {
                scope.Add(id);
                scope.UnionWith(NeighbourSignals(id));
            }
            double delay = 0;
            foreach (int id in scope)
            {
                delay += NodeOffsetDelay(id, out double _);
            }
            return delay;
        }

        private bool CanOptimize(int nodeId, string zone)
        {
            return NetNode(nodeId) is SynSignal sig && NodeInZone(nodeId, zone)
                && !sig.GetTimePlan().timePlanScenario.mTimePlanIsLocked && sig.GetTimePlan().timePlanScenario.mTimePlanCycle > 0;
        }

        // Moves the offsets of a group of signals together by step (tenths of a second) around the cycle and
        // keeps the offsets with the least delay; the current offsets are kept unless another is better.
        private bool OptimizeGroupOffset(List<int> group, int step)
        {
            // The group moves at the first signal's cycle; members with another cycle or a locked
            // plan stay where they are, but their delay still counts.
            CoreTimePlan first = NetNode(group[0]).GetTimePlan();
            int cycle = first.timePlanScenario.mTimePlanCycle;
            if (step <= 0 || cycle <= 0)
            {
                return false;
            }
            var plans = new List<SynTimePlan>();
            foreach (int id in group)
            {
                // A plan shared by several signals of the group is moved once.
                if (NetNode(id).GetTimePlan() is SynTimePlan tp && !plans.Contains(tp) && tp.timePlanScenario.mTimePlanCycle == cycle
                    && !tp.timePlanScenario.mTimePlanIsLocked)
                {
                    plans.Add(tp);
                }
            }
            // SetOffsetForInt moves every phase by the difference to the plan's current offset.
            int applied = 0;
            // applied is the shift already made, so each call moves by the difference, e.g. from
            // 850 back to 200 is -650; ShiftTo(0) restores the offsets.
            void ShiftTo(int shift)
            {
                foreach (SynTimePlan tp in plans)
                {
                    tp.SetOffsetForInt(tp.GetTimePlanOffset() + shift - applied);
                }
                applied = shift;
            }
            // The current offsets are the baseline; a shift must be clearly better, so ties keep
            // the earlier shift.
            double best = ScopeDelay(group);
            int bestShift = 0;
            for (int shift = step; shift < cycle; shift += step)
            {
                ShiftTo(shift);
                double delay = ScopeDelay(group);
                if (delay < best - 1e-9)
                {
                    best = delay;
                    bestShift = shift;
                }
            }
            // Always called: it either sets the best shift or puts the offsets back.
            ShiftTo(bestShift);
            return bestShift != 0;
        }

        // Optimizes the offset of one signal (Optimize > Intersection Offset).
        public bool OptIntOffset(int nodeId, int step)
        {
            return OptimizeGroupOffset(new List<int> { nodeId }, step);
        }

        // Tries the other order of each swappable lead/lag pair of a signal's plan (the partner phases of a
        // ring and barrier) and keeps it when the delay of the signal and its neighbours falls; the other
        // phases keep their times (the changed barrier's start stays where it was).
        public bool OptLeadLag(int nodeId)
        {
            CoreTimePlan tp = NetNode(nodeId).GetTimePlan();
            bool changed = false;
            for (int p = 1; p <= CoreTimePlan.MAX_PHASE_ID; p++)
            {
                int q = tp.SwappedPositionPhaseId(p);
                CorePhase ph = tp.GetCPhaseObject(p), partner = tp.GetCPhaseObject(q);
                // Each pair is tried once, from its lower phase id.
                if (q < p || ph == null || partner == null || !ph.fSwappable || !partner.fSwappable)
                {
                    continue;
                }
                var group = new List<int> { nodeId };
                double before = ScopeDelay(group);
                SwapLeadLag(tp, p);
                if (ScopeDelay(group) < before - 1e-9)
                {
                    changed = true;
                }
                else
                {
                    // A second swap puts the pair back in its old order and place.
                    SwapLeadLag(tp, p);
                }
            }
            return changed;
        }

        private static void SwapLeadLag(CoreTimePlan tp, int p)
        {
            int q = tp.SwappedPositionPhaseId(p);
            // The lead phase before the swap; its start is where the pair must start again.
            int lead = tp.GetLagging(p) ? q : p;
            int start = tp.GetCPhaseObject(lead).mPhaseOffset;
            tp.SwapPhasePosition(p);
            tp.CalcPhaseStarts();
            // the pair starts where the lead phase started: every phase moves by the same amount
            int moved = tp.GetCPhaseObject(tp.GetLagging(p) ? q : p).mPhaseOffset;
            // E.g. a lead that started at 200 and a new lead computed to start at 150 move the
            // whole plan by +50.
            tp.SetNodeData(tp.GetTimePlanOffset() + start - moved, SIM_DataTypeEnum.itOffset);
        }

        // Optimizes the offsets of all signals of the zone one at a time (with the lead/lag order when
        // sequence is set), repeated while one improves.
        public void OptAllOffsets(BackgroundWorker abort, bool sequence, string zone, int step)
        {
            // At most five rounds; a round that changes nothing or a cancellation ends it early.
            for (int round = 0; round < 5; round++)
            {
                bool changed = false;
                for (int i = 1; i <= mMaxNodeId; i++)
                {
                    if (abort?.CancellationPending == true)
                    {
                        return;
                    }
                    // A shared plan is optimized once, from its first node.
                    if (CanOptimize(i, zone) && NetNode(i).GetTimePlan().FNodeIDs[0] == i)
                    {
                        changed |= OptIntOffset(i, step);
                        if (sequence)
                        {
                            // The lead/lag order is tried after the offset, with that offset in
                            // place.
                            changed |= OptLeadLag(i);
                        }
                    }
                }
                if (!changed)
                {
                    return;
                }
            }
        }

        // Optimizes the offsets of clusters: signals joined by links whose coordinatability factor is at least
        // cf move together.
        public void ClusterOptimize(BackgroundWorker abort, int cf, string zone, int step)
        {
            foreach (List<int> cluster in Clusters(cf, zone))
            {
                if (abort?.CancellationPending == true)
                {
                    return;
                }
                // A lone signal is not moved here; it is left to the one-at-a-time passes.
                if (cluster.Count > 1)
                {
                    OptimizeGroupOffset(cluster, step);
                }
            }
        }

        // The network offset optimization (Optimize > Network Offsets): the passes of the settings; signals
        // with locked timings are reported to the error check. True when it has messages to show.
        public bool OptimizeOffsets(BackgroundWorker worker, AppValidationHandler errorCheck, OptimizeOffsetsSettings settings)
        {
            bool memo = false;
            string zone = settings.Zone ?? string.Empty;
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                // Every locked signal of the zone is reported, one by one, even where its plan is
                // shared.
                if (nodes[i] is SynSignal sig && NodeInZone(i, zone) && sig.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                {
                    errorCheck?.AddError(CommonConstants.TIMINGS_LOG_TYPE, 0, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE, i);
                    memo = true;
                }
            }
            if (settings.OptimizeSplits)
            {
                for (int i = 1; i <= mMaxNodeId; i++)
                {
                    if (CanOptimize(i, zone) && NetNode(i).GetTimePlan() is SynTimePlan tp && tp.FNodeIDs[0] == i)
                    {
                        // The splits are set before the offsets, since the delays depend on the
                        // greens.
                        tp.OptimizeSplits(tp.timePlanScenario.mTimePlanCycle);
                    }
                }
            }
            if (settings.Pass1Step > 0)
            {
                OptAllOffsets(worker, settings.Pass1LdLg && settings.IsLdLg, zone, settings.Pass1Step);
            }
            if (settings.Pass2CF > 0 && worker?.CancellationPending != true)
            {
                // The cluster passes move by the step of the pass before them; with that step at
                // zero OptimizeGroupOffset moves nothing.
                ClusterOptimize(worker, settings.Pass2CF, zone, settings.Pass1Step);
            }
            if (settings.Pass3Step > 0 && worker?.CancellationPending != true)
            {
                OptAllOffsets(worker, settings.Pass3LdLg && settings.IsLdLg, zone, settings.Pass3Step);
            }
            if (settings.Pass4CF > 0 && worker?.CancellationPending != true)
            {
                ClusterOptimize(worker, settings.Pass4CF, zone, settings.Pass3Step);
            }
            if (settings.Pass5Step > 0 && worker?.CancellationPending != true)
            {
                OptAllOffsets(worker, settings.Pass5LdLg && settings.IsLdLg, zone, settings.Pass5Step);
            }
            // True only when locked signals were reported; a cancellation does not change it.
            return memo;
        }

        // The coordinatability factor of the link out of leg approachId of a node to the next signal (the
        // coordination report's rows): CF1 from the travel time (100 up to 4 s, none beyond 80 s), CF2 from the
        // traffic per cycle against the storage of the link (100 from 80 %), the larger of them adjusted for
        // platooning (Ap), main street volume (Av) and the cycle increase that coordinating would need (Ac). With
        // SIM_USE_NEXT_NODE the link is also taken the other way and the larger factor kept. With
        // SIM_USE_THIS_NODE as well (the natural CFs of the map and the report) both signals are taken at their
        // natural cycle lengths (CalcNatCycs) where one is computed.
        public CoordFactorInfo UpdateApproachCoordFactor(int nodeId, int approachId, SetOf<sHereOrThereEnum> thisAndNext)
        {
            bool natural = thisAndNext.Contains(sHereOrThereEnum.SIM_USE_THIS_NODE);
            var info = CoordFactorFor(nodeId, approachId, natural);
            if (!info.noCoordination && thisAndNext.Contains(sHereOrThereEnum.SIM_USE_NEXT_NODE))
            {
                int rev = 0;
                // Reached only for an existing signal, since CoordFactorFor reports no
                // coordination otherwise; rev is the next signal's leg back toward this node.
                int next = NetNode(nodeId).FindNextIntersection(approachId, ref rev, false);
                CoordFactorInfo back = CoordFactorFor(next, rev, natural);
                // The reverse is kept only when it is coordinated and strictly larger.
                if (!back.noCoordination && back.coordinatabilityFactor > info.coordinatabilityFactor)
                {
                    info = back;
                }
            }
            // The approach keeps the factor for the map's link information
            if (NetNode(nodeId)?.GetApproach(approachId) is SynApproach kept)
            {
                kept.mApproachCoordFactor = info.noCoordination ? 0 : info.coordinatabilityFactor;
            }
            return info;
        }

        private CoordFactorInfo CoordFactorFor(int nodeId, int approachId, bool natural)
        {
            var info = new CoordFactorInfo { noCoordination = true };
            CoreNode node = NetNode(nodeId);
            CoreApproach app = node?.GetApproach(approachId);
            int rev = 0;
            int next = node?.FindNextIntersection(approachId, ref rev, false) ?? 0;
            // Both ends must be signals; otherwise there is no coordination.
            if (!(node is SynSignal) || !(NetNode(next) is SynSignal other) || app == null)
            {
                return info;
            }
            info.noCoordination = false;
            int dist = 0;
            info.travelTime = node.GetTimeDistEx(approachId, ref dist, false);
            if (info.travelTime == 0)
            {
                info.travelTime = app.CalcTravelTime();
                // The distance is taken from the approach too, so storage is worked out when the
                // link gives no time.
                dist = app.InputApproachLinkDistance();
            }
            // Tenths: 4 s gives 100, 80 s gives 0, linear between, e.g. 42 s gives round(100 * 380
            // / 760) = 50.
            info.coordFactor1 = info.travelTime <= 40 ? 100 : info.travelTime >= 800 ? 0 : (int)Math.Round(100.0 * (800 - info.travelTime) / 760);

            info.cycleLength1 = CoordCycle(node, natural);
            info.cycleLength2 = CoordCycle(other, natural);
            info.combinedCycleLength = Math.Max(info.cycleLength1, info.cycleLength2);
            info.cycleLengthIncrease = Math.Abs(info.cycleLength1 - info.cycleLength2);

            int lanes = Math.Max(1, app.ApproachLanesNumber());
            info.mainStreetVolume = app.ApproachEntryVolume(true);
            double vehLength = mIsMetric ? 10.0 * (mVehLength > 0 ? mVehLength : 7) : (mVehLength > 0 ? mVehLength : 25);
            // Vehicles per cycle per lane: volume times cycle in tenths / 36000, e.g. 900 veh/h at
            // 100 s over 2 lanes is 12.5.
            double perCycle = info.mainStreetVolume * info.combinedCycleLength / 36000.0 / lanes;
            // Length of a cycle's queue against the link, e.g. 12.5 * 25 / 500 = 0.625, which
            // gives a CF2 of 78; without a distance it is 0.
            info.storageSpace = dist > 0 ? perCycle * vehLength / dist : 0;
            info.coordFactor2 = info.storageSpace >= 0.8 ? 100 : (int)Math.Round(100 * info.storageSpace / 0.8);

            // Platooning: the share of the link's traffic that the upstream signal sends in its through green.
            int throughFed = 0;
            for (int d = 1; d <= 9; d++)
            {
                if (other.GetLG(d, DirectionEnum.LN_THRU) is CoreLaneGroup feed && feed.mDestinationApproachId == rev)
                {
                    throughFed += feed.laneGroupScenario.mLaneGroupVolume;
                }
            }
            int entering = app.ApproachEntryVolume(true);
            // Integer division truncates, e.g. 700 of 900 gives 77.
            info.platoonProportion = entering > 0 ? Math.Min(100, throughFed * 100 / entering) : 0;
            info.platoonAdjustment = info.platoonProportion < 55 ? -10 : info.platoonProportion >= 80 ? 10 : 0;
            info.volumeAdjustment = info.mainStreetVolume < 500 ? -10 : info.mainStreetVolume >= 1000 ? 10 : 0;
            // Cycle increase in tenths: 40 s or more costs 20, 20 s or more costs 10.
            info.cycleAdjustment = info.cycleLengthIncrease >= 400 ? -20 : info.cycleLengthIncrease >= 200 ? -10 : 0;
            int cf = Math.Max(info.coordFactor1, info.coordFactor2) + info.platoonAdjustment + info.volumeAdjustment + info.cycleAdjustment;
            info.coordinatabilityFactor = Math.Max(0, Math.Min(100, cf));
            return info;
        }

        // The cycle length (tenths) a signal is taken at for its coordinatability: its natural cycle when asked for
        // and computed, else its current cycle.
        private static int CoordCycle(CoreNode node, bool natural)
        {
            var scenario = node.GetTimePlan().timePlanScenario;
            return natural && scenario.mNaturalCycle > 0 ? scenario.mNaturalCycle : scenario.mTimePlanCycle;
        }

        // The groups of signals of a zone joined by links with a coordinatability factor of at least cf.
        private List<List<int>> Clusters(int cf, string zone)
        {
            // A union-find over the zone's signals; Find halves the path it walks.
            var parent = new Dictionary<int, int>();
            int Find(int x)
            {
                while (parent[x] != x)
                {
                    x = parent[x] = parent[parent[x]];
                }
                return x;
            }
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (nodes[i] is SynSignal && NodeInZone(i, zone))
                {
                    parent[i] = i;
                }
            }
            // The keys are copied since parent is written while they are walked.
            foreach (int i in new List<int>(parent.Keys))
            {
                for (int d = 1; d <= 9; d++)
                {
                    int rev = 0;
                    int next = nodes[i].FindNextIntersection(d, ref rev, false);
                    // Only links to signals of the same zone can join.
                    if (next == 0 || !parent.ContainsKey(next))
                    {
                        continue;
                    }
                    var sides = new SetOf<sHereOrThereEnum> { sHereOrThereEnum.SIM_USE_NEXT_NODE };
                    // This also stores the factor on the approach, at the current cycles.
                    if (UpdateApproachCoordFactor(i, d, sides).coordinatabilityFactor >= cf)
                    {
                        parent[Find(next)] = Find(i);
                    }
                }
            }
            // Groups ordered by their lowest node, each sorted ascending, which sets the zone
            // numbers; a lone signal forms a group of its own.
            var groups = new SortedDictionary<int, List<int>>();
            foreach (int i in parent.Keys)
            {
                int root = Find(i);
                if (!groups.TryGetValue(root, out List<int> g))
                {
                    groups[root] = g = new List<int>();
                }
                g.Add(i);
            }
            var result = new List<List<int>>();
            foreach (List<int> g in groups.Values)
            {
                g.Sort();
                result.Add(g);
            }
            result.Sort((a, b) => a[0].CompareTo(b[0]));
            return result;
        }

        // Partitions the network into zones (Optimize > Partition Network): signals joined by links whose
        // coordinatability factor is at least cf_option share a zone, named by number in the order of their
        // lowest node ("1", "2", ...); other intersections join the zone of a neighbouring signal.
        public void PartitionNet(BackgroundWorker worker, int cf_option)
        {
            // One transaction, so the whole partition undoes as one step; finally closes it even
            // on cancel.
            BeginTrans(true);
            try
            {
                int zx = 0;
                foreach (List<int> cluster in Clusters(cf_option, string.Empty))
                {
                    if (worker?.CancellationPending == true)
                    {
                        // A cancellation keeps the zones set so far.
                        return;
                    }
                    zx++;
                    foreach (int id in cluster)
                    {
                        SaveForUndo(id);
                        nodes[id].mNodeZone = zx.ToString();
                    }
                }
                for (int i = 1; i <= mMaxNodeId; i++)
                {
                    // A plain intersection takes the zone of its first neighbouring signal in leg
                    // order; one with none keeps its zone.
                    if (nodes[i] is CoreIntersection && !(nodes[i] is SynSignal))
                    {
                        foreach (int id in NeighbourSignals(i))
                        {
                            if (nodes[id] is SynSignal)
                            {
                                SaveForUndo(i);
                                nodes[i].mNodeZone = nodes[id].mNodeZone;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                EndTrans(new SetOf<EFlagsEnum>());
            }
        }
    }
}
