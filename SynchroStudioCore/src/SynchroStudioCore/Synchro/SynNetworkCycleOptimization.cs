using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.ProgressInfo;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.Optimization;

namespace SynchroStudioCore.Synchro
{
    // The network cycle length optimization (Optimize > Network Cycle Lengths, SynOptCyclesFrm; the dialog's
    // older copy still holds the loop that the program has in SynNetwork.OptimizeCycles): for each cycle length
    // of the range every signal of the scope gets its cycle (the cycle, half of it, or its natural cycle when it
    // may run uncoordinated), its splits for that cycle and new offsets; the MOEs of each zone and the timing
    // plans are kept. findCycle2 then picks the cycle with the lowest delay score (delay plus 10 s a stop) for
    // each zone and UpdatePlans puts those plans back in the network.
    public partial class SynNetwork
    {
        /// <summary>
        /// UpdatePlans treats an empty scope as "no zone filter". ScopeZone turns both ANY_ZONE and
        /// null into that empty scope.
        /// </summary>
        public const string ANY_ZONE = "%any%";

        private static string ScopeZone(string zone) => zone == ANY_ZONE ? string.Empty : zone ?? string.Empty;

        // The signals of the scope, by the first node of each plan.
        private IEnumerable<SynSignal> PlanSignals(string zone)
        {
            // A plan can be shared by several nodes (FNodeIDs). Its signal is yielded only at the
            // first of them, so each plan is handled once. A signal without a plan fails the
            // comparison and is skipped.
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (nodes[i] is SynSignal sig && NodeInZone(i, zone) && sig.GetTimePlan()?.FNodeIDs[0] == i)
                {
                    yield return sig;
                }
            }
        }

        public void SaveNetNodesTimePlans(TNetNodesTimePlans plans)
        {
            // Cleared first so that a container filled earlier holds only the plans saved now.
            plans.Plans.Clear();
            foreach (SynSignal sig in PlanSignals(string.Empty))
            {
                plans.Plans[sig.mNodeId] = sig.GetTimePlan().Duplicate(this);
            }
        }

        public void RestoreNetNodesTimePlans(TNetNodesTimePlans plans)
        {
            RestoreNetNodesTimePlans(plans, string.Empty);
        }

        // Puts the saved plans of the zone's signals back (in place: the nodes keep their plan objects).
        private bool RestoreNetNodesTimePlans(TNetNodesTimePlans plans, string zone)
        {
            // The value is false when no saved plan falls on a signal of the zone. UpdatePlans ORs
            // it into its own result.
            bool any = false;
            foreach (var entry in plans.Plans)
            {
                if (NetNode(entry.Key) is SynSignal sig && NodeInZone(entry.Key, zone))
                {
                    sig.GetTimePlan().Assign(this, entry.Value);
                    sig.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirSetPhases });
                    any = true;
                }
            }
            return any;
        }

        // Whether a signal of the scope needs a longer cycle than the shortest one to be tried (its minimum
        // splits do not fit in it): the dialog warns that such signals may be left uncoordinated.
        public bool CheckMinCycleOptimizationRequirement(int minCycle, string zone)
        {
            // MinimumCycle is in tenths of a second and minCycle in seconds: minCycle 60 compares
            // against 600. Locked plans keep their timing, so they never count.
            return PlanSignals(ScopeZone(zone)).Any(sig => !sig.GetTimePlan().timePlanScenario.mTimePlanIsLocked
                && sig.GetTimePlan().MinimumCycle() > minCycle * 10);
        }

        // The largest coordinatability factor of the links of a signal to its neighbouring signals.
        private int MaxCoordFactor(int nodeId)
        {
            int best = 0;
            var sides = new SetOf<sHereOrThereEnum> { sHereOrThereEnum.SIM_USE_NEXT_NODE };
            // d covers the nine approach directions. Only directions with an approach and a next
            // intersection count. With none, the value is 0.
            for (int d = 1; d <= 9; d++)
            {
                if (NetNode(nodeId)?.GetApproach(d) != null && NeighbourSignals(nodeId).Count > 0)
                {
                    int rev = 0;
                    if (NetNode(nodeId).FindNextIntersection(d, ref rev, false) > 0)
                    {
                        best = Math.Max(best, UpdateApproachCoordFactor(nodeId, d, sides).coordinatabilityFactor);
                    }
                }
            }
            return best;
        }

        // How a signal runs at the cycle tried (tenths): locked plans stay; a signal whose links coordinate
        // less than the allowed factor runs its natural cycle; with half cycles, a signal whose natural cycle
        // fits in half the cycle runs half.
        private SIM_NodeMOEType NodeMoeType(SynSignal sig, int cycle10, OptimizeCyclesData data)
        {
            TTimePlanScenario plan = sig.GetTimePlan().timePlanScenario;
            if (plan.mTimePlanIsLocked)
            {
                return SIM_NodeMOEType.isLockedOther;
            }
            // An AllowUnCoordFactor of 0 turns this off. Otherwise a signal with no coordinated
            // link (factor 0) always runs its natural cycle.
            if (data.AllowUnCoordFactor > 0 && MaxCoordFactor(sig.mNodeId) < data.AllowUnCoordFactor)
            {
                return SIM_NodeMOEType.isUncoord;
            }
            // The half cycle must be whole seconds. 90 s is 900 tenths, 900 % 20 == 0, and the
            // half is 450 (45 s). 75 s is 750, 750 % 20 == 10, so it is never halved. A natural
            // cycle of 0 never runs half.
            if (data.IsHalfChk && plan.mNaturalCycle > 0 && plan.mNaturalCycle <= cycle10 / 2 && cycle10 % 20 == 0)
            {
                return SIM_NodeMOEType.isHalf;
            }
            return SIM_NodeMOEType.isNormal;
        }

        private static void Report(BackgroundWorker worker, int percent, params object[] arguments)
        {
            // With no worker, or one that does not report progress, nothing is sent.
            if (worker?.WorkerReportsProgress == true)
            {
                worker.ReportProgress(percent, new ProgressInfo(arguments.Append(new PercentInfo(0, percent)).ToArray()));
            }
        }

        // The cycle lengths of the range (seconds); with half cycles, odd lengths are raised to the next even one.
        private static List<int> CycleRange(OptimizeCyclesData data)
        {
            var cycles = new List<int>();
            // A zero or negative increment is taken as 1, so the loop always ends.
            int step = Math.Max(1, data.OptCycleWndIncrCyc);
            for (int cur = data.OptCycleWndMinCyc; cur <= data.OptCycleWndMaxCyc; cur += step)
            {
                int cycle = cur;
                // Min 75, step 1 gives 76, 78, 80…, because cur skips the odd length. Min 60, step
                // 5 gives 60, 66, 70, 76… An odd maximum can give a last length one above it.
                if (data.IsHalfChk && (cycle & 1) == 1)
                {
                    cycle++;
                    if (step == 1)
                    {
                        cur++;
                    }
                }
                cycles.Add(cycle);
            }
            return cycles;
        }

        public void OptimizeCycles(BackgroundWorker worker, OptimizeCyclesData data)
        {
            string zone = ScopeZone(data.OptCycleWndCurZone);
            List<int> cycles = CycleRange(data);
            data.MaxIterations = cycles.Count;
            // Entries past the number of cycles finished stay null. findCycle2 scores them as
            // double.MaxValue. NodesMoeType is indexed by node id.
            data.CyclesOptInfos = new TCicleOptimizationMOEInfo[cycles.Count + 1];
            data.OptimizedNetTimePlans = new TNetNodesTimePlans[cycles.Count + 1];
            data.NodesMoeType = new SIM_NodeMOEType[MAX_NODE_ID + 1];
            data.Iteration = 0;

            // NodeMoeType reads mNaturalCycle, so natural cycles are needed before the first cycle
            // is tried.
            CalcNatCycs(CommonConstants.ALL_NODES);
            // Every cycle starts from these plans (restored at the top of the loop), not from the
            // plans of the cycle tried before.
            SaveNetNodesTimePlans(data.TimePlansBackup);
            // The order of this list sets the zone indices of each MOE info, which findCycle2 and
            // UpdatePlans use. A signal with no zone counts under the empty name.
            List<string> zones = PlanSignals(zone).Select(s => s.mNodeZone ?? string.Empty).Distinct().OrderBy(z => z).ToList();

            foreach (int cycle in cycles)
            {
                // Data.Iteration holds the number of cycles finished. The network keeps the plans
                // of the last cycle tried.
                if (worker?.CancellationPending == true)
                {
                    return;
                }
                // The 3rd of 10 cycles (Iteration 2) reports 20 %.
                int percent = data.Iteration * 100 / cycles.Count;
                Report(worker, percent, new TitleInfo("Optimizing cycle lengths"), new LabelInfo(0, "Setting Splits"), new LabelInfo(3, "Cycle Length = " + cycle));

                // All splits change in one transaction and are recalculated at its end, before the
                // offsets are optimized against them.
                BeginTrans(false);
                RestoreNetNodesTimePlans(data.TimePlansBackup);
                foreach (SynSignal sig in PlanSignals(zone))
                {
                    SIM_NodeMOEType type = NodeMoeType(sig, cycle * 10, data);
                    data.NodesMoeType[sig.mNodeId] = type;
                    SynTimePlan tp = sig.GetSTimePlan();
                    // Locked signals (isLockedOther) get no new splits. isHalf splits for half the
                    // cycle: 90 s gives 450 tenths.
                    switch (type)
                    {
                        case SIM_NodeMOEType.isNormal:
                            tp.OptimizeSplits(cycle * 10);
                            break;
                        case SIM_NodeMOEType.isHalf:
                            tp.OptimizeSplits(cycle * 5);
                            break;
                        case SIM_NodeMOEType.isUncoord:
                            tp.OptimizeSplits(tp.timePlanScenario.mNaturalCycle);
                            break;
                    }
                }
                EndTrans(new SetOf<EFlagsEnum> { EFlagsEnum.efRecalc });

                Report(worker, percent, new LabelInfo(0, "Optimizing Offsets"));
                OptAllOffsets(worker, data.OptCycleWndOptSequence, zone, 40);
                // Offset detail 0 runs one offset pass, 1 adds a cluster pass, and 2 adds a second
                // offset pass.
                if (data.OptCycleWndOffsetDetail >= 1)
                {
                    ClusterOptimize(worker, 90, zone, 20);
                }
                if (data.OptCycleWndOffsetDetail >= 2)
                {
                    OptAllOffsets(worker, data.OptCycleWndOptSequence, zone, 10);
                }
                // A cycle cancelled during its offsets is not recorded.
                if (worker?.CancellationPending == true)
                {
                    return;
                }

                if (data.IsPreserveChk && project is CoreProject owner)
                {
                    // Each cycle tried is kept as a scenario named "<scenario name>-090" for 90 s.
                    owner.ScenarioManagerModel.NewScenarioFrom(NetworkID, new ScenarioMetadataModel
                    {
                        Name = networkScenario.ScenarioName + "-" + cycle.ToString("000"),
                        Description = "Created from optimize cycles.",
                        DataDateTime = DateTime.Now,
                        Analyst = networkScenario.analyst
                    });
                }

                Report(worker, percent, new LabelInfo(0, "Calculating MOEs"));
                var plans = new TNetNodesTimePlans();
                // Saved after the offsets, so the chosen cycle brings back its optimized offsets
                // as well as its splits.
                SaveNetNodesTimePlans(plans);
                data.OptimizedNetTimePlans[data.Iteration] = plans;
                data.CyclesOptInfos[data.Iteration] = CycleMOEInfo(zones, cycle, data.NodesMoeType);
                Report(worker, percent, new DelayInfo(DelayInfoType.OptimizationsMinDelayScore, (int)data.CyclesOptInfos[data.Iteration].mBaseZoneInfo.MOEDelayScore()));
                data.Iteration++;
            }
        }

        // The MOEs of each zone at the cycle tried: delay (vehicle-seconds in the hour), stops and how its
        // signals run; the base info adds the zones up.
        private TCicleOptimizationMOEInfo CycleMOEInfo(List<string> zones, int cycle, SIM_NodeMOEType[] types)
        {
            var info = new TCicleOptimizationMOEInfo();
            info.mBaseZoneInfo.mMOECycleLength = cycle;
            foreach (string z in zones)
            {
                SynMOECalcUnit.TZoneMOEInfo zoneInfo = info.GetZoneMOEInfo(info.AddZoneMOEInfo(z, cycle));
                double zoneStops = 0;
                for (int i = 1; i <= mMaxNodeId; i++)
                {
                    if (nodes[i] is SynSignal sig && string.Equals(sig.mNodeZone ?? string.Empty, z, StringComparison.OrdinalIgnoreCase))
                    {
                        // Every signal of the zone adds its delay and stops, but the signal-type
                        // count is taken once per plan, at its first node.
                        zoneInfo.delayPerc += NodeOffsetDelay(i, out double stops) * 3600.0;
                        zoneStops += stops;
                        if (sig.GetTimePlan().FNodeIDs[0] == i)
                        {
                            zoneInfo.AddType(types[i]);
                        }
                    }
                }
                zoneInfo.mMOEStops = (int)Math.Round(zoneStops);
                info.mBaseZoneInfo.AddZ(zoneInfo);
            }
            return info;
        }

        // For each zone, the cycle tried with the lowest delay score: its index in the list.
        public void findCycle2(TCicleOptimizationMOEInfo[] cyclesOptInfos, int[] optData, string zone)
        {
            // Needs at least one cycle tried. Every entry holds the same zones, in the same order.
            int zoneCount = cyclesOptInfos[0].mCicleOptimizeZonesNumber;
            for (int z = 0; z < zoneCount; z++)
            {
                double best = double.MaxValue;
                for (int it = 0; it < cyclesOptInfos.Length; it++)
                {
                    double score = cyclesOptInfos[it]?.GetZoneMOEInfo(z)?.MOEDelayScore() ?? double.MaxValue;
                    // Strictly lower wins, so on a tie the earlier, shorter cycle stays. A zone
                    // with no scores leaves optData[z] unchanged.
                    if (score < best - 1e-9)
                    {
                        best = score;
                        optData[z] = it;
                    }
                }
            }
        }

        // Puts the plans of the chosen cycle of each zone in the network; true when any zone got its plans.
        public bool UpdatePlans(int[] optData, TCicleOptimizationMOEInfo[] cyclesOptInfos, TNetNodesTimePlans[] plans, string zone)
        {
            bool any = false;
            string scope = ScopeZone(zone);
            BeginTrans(true);
            for (int z = 0; z < optData.Length; z++)
            {
                string zoneName = cyclesOptInfos[0].GetZoneMOEInfo(z).mMOEZoneName;
                // Zones outside the scope keep their current plans.
                if (scope != string.Empty && !string.Equals(zoneName, scope, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                var zonePlans = new TNetNodesTimePlans();
                // Only the chosen plans of this zone's nodes are kept. The restore below then runs
                // unfiltered (empty zone), since the zone has already been applied here.
                foreach (var entry in plans[optData[z]].Plans)
                {
                    if (string.Equals(NetNode(entry.Key)?.mNodeZone ?? string.Empty, zoneName, StringComparison.OrdinalIgnoreCase))
                    {
                        zonePlans.Plans[entry.Key] = entry.Value;
                    }
                }
                any |= RestoreNetNodesTimePlans(zonePlans, string.Empty);
            }
            EndTrans(new SetOf<EFlagsEnum> { EFlagsEnum.efRecalc });
            return any;
        }

        // The phase order improvements after the cycles are chosen: each signal of the scope tries the other
        // order of its lead/lag pairs (with ldlg); locked timings are reported. True when there are messages.
        public bool ImprovementOpt(BackgroundWorker worker, AppValidationHandler errorCheck, string zone, bool ldlg)
        {
            bool memo = false;
            string scope = ScopeZone(zone);
            // The signals are listed before any change, so changes made by OptLeadLag do not alter
            // which signals are visited. Cancelling leaves the signals already done changed.
            foreach (SynSignal sig in PlanSignals(scope).ToList())
            {
                if (worker?.CancellationPending == true)
                {
                    break;
                }
                if (sig.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                {
                    errorCheck?.AddError(CommonConstants.TIMINGS_LOG_TYPE, 0, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE, sig.mNodeId);
                    memo = true;
                }
                else if (ldlg)
                {
                    OptLeadLag(sig.mNodeId);
                }
            }
            return memo;
        }
    }
}
