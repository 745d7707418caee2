using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro
{
    // A Synchro timing plan: split optimization, cycle and offset setting, the plan's v/c and the actuated
    // cycles by percentile. Times are in tenths of a second.
    public partial class SynTimePlan : CoreTimePlan
    {
        // Actuated cycle length and the time the controller rests (dwells) in the coordinated phases, by
        // SIM_ActuatedPercentile (10th..90th = 1..5).
        public int[] actCycles = new int[7];
        /// <summary>
        /// Indexed by percentile 1..5; CalcActuated writes no other slot.
        /// </summary>
        public int[] DwellTime10 = new int[7];

        public SynTimePlan(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SynTimePlan(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public SynPhase GetPhaseObject(int phaseId)
        {
            return GetCPhaseObject(phaseId) as SynPhase;
        }

        // The single reference phase of the older files: the first reference phase of the rings.
        public int GetRefPhaseOld()
        {
            return GetOffsetRefPhase();
        }

        public int GetMaxSplit(int phaseId)
        {
            CorePhase ph = GetCPhaseObject(phaseId);
            return ph == null ? 0 : ph.fmaxSplit;
        }

        // The split a lane group gets from its phases (protected and permitted, each phase once).
        public int GetMaxSplit(int[,] phaseIds)
        {
            // A phase in both rows counts once: protected 3 and permitted 3 add phase 3's split
            // one time.
            var seen = new List<int>();
            int sum = 0;
            foreach (int p in phaseIds)
            {
                if (p > 0 && !seen.Contains(p))
                {
                    seen.Add(p);
                    sum += GetMaxSplit(p);
                }
            }
            return sum;
        }

        // The lane groups of the plan's signals.
        public IEnumerable<SynLaneGroup> PlanLaneGroups()
        {
            for (int i = 0; i < FNodeCount; i++)
            {
                // Node ids missing from the network are skipped.
                CoreNode node = Net?.NetNode(FNodeIDs[i]);
                if (node == null)
                {
                    continue;
                }
                for (int d = 1; d <= 9; d++)
                {
                    for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                    {
                        if (node.GetLG(d, lg) is SynLaneGroup slg && slg.mLaneGroupLanesNumber > 0)
                        {
                            yield return slg;
                        }
                    }
                }
            }
        }

        // The largest v/c ratio of the plan's lane groups.
        public double findMaxVC()
        {
            double max = 0;
            var di = new DelayInfo();
            foreach (SynLaneGroup lg in PlanLaneGroups())
            {
                lg.CalcVCRatioAct(ref di);
                // x is read after each call as that group's v/c.
                max = Math.Max(max, di.x);
            }
            return max;
        }

        // The critical flow ratio of a phase: the largest v/s of the lane groups it serves, with the
        // permitted saturated flow where the phase serves a lane group only as permitted.
        public double PhaseFlowRatio(int phaseId)
        {
            double y = 0;
            foreach (SynLaneGroup lg in PlanLaneGroups())
            {
                bool prot = lg.HasPhase(phaseId, SIM_ProtPermPhaseType.SIM_PROTECTED);
                bool perm = lg.HasPhase(phaseId, SIM_ProtPermPhaseType.SIM_PERMITTED);
                if (!prot && !perm)
                {
                    continue;
                }
                lg.CalcSatFlows();
                // A pm+pt movement is served mostly by its protected phase; its permitted phase is not critical.
                if (perm && !prot && lg.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) != 0)
                {
                    continue;
                }
                // Slot 0 is protected and 1 is permitted; protected wins when the phase serves
                // both.
                y = Math.Max(y, lg.vsRatios[prot ? 0 : 1]);
            }
            return y;
        }

        // Shares 'total' between the items in proportion to their weights (equally when no weight), each
        // at least its minimum: the items pushed under their minimum get it and the rest is shared again.
        private static double[] ShareWithMinimums(double total, double[] fixedPart, double[] weight, double[] minimum)
        {
            int n = weight.Length;
            var result = new double[n];
            var pinned = new bool[n];
            // Each pass that changes anything pins at least one more item, so n + 1 passes are
            // enough for it to settle.
            for (int pass = 0; pass <= n; pass++)
            {
                double rest = total;
                double w = 0;
                int free = 0;
                for (int i = 0; i < n; i++)
                {
                    if (pinned[i])
                    {
                        // Pinned items take exactly their minimum, and their fixed part and weight
                        // drop out of the sharing.
                        rest -= minimum[i];
                    }
                    else
                    {
                        rest -= fixedPart[i];
                        w += weight[i];
                        free++;
                    }
                }
                bool changed = false;
                for (int i = 0; i < n; i++)
                {
                    if (pinned[i])
                    {
                        result[i] = minimum[i];
                        continue;
                    }
                    // Example: total 1000, fixed 100 and 100, weights 0.3 and 0.1: the rest of 800
                    // splits 600 and 200, giving 700 and 300.
                    double share = w > 0 ? rest * weight[i] / w : rest / Math.Max(1, free);
                    result[i] = fixedPart[i] + share;
                    if (result[i] < minimum[i])
                    {
                        // A pinned item gets its minimum on the next pass, and the others share
                        // what is left.
                        pinned[i] = true;
                        changed = true;
                    }
                }
                if (!changed)
                {
                    break;
                }
            }
            return result;
        }

        // Rounds the parts to whole seconds keeping their sum: the last part takes the remainder.
        private static int[] RoundToSeconds(double[] parts, int total)
        {
            var r = new int[parts.Length];
            int used = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                // Example: parts 333.3, 333.3 and 333.4 of 1000 give 330, 330 and 340.
                r[i] = i == parts.Length - 1 ? total - used : (int)Math.Round(parts[i] / 10.0, MidpointRounding.AwayFromZero) * 10;
                used += r[i];
            }
            return r;
        }

        // Optimizes the splits for a cycle: each barrier gets its lost time plus a share of the rest of the
        // cycle in proportion to its critical flow ratio (the largest ring sum of phase v/s), and within the
        // barrier each ring's phases share it the same way; no phase gets less than its minimum split.
        // Splits are whole seconds; the cycle becomes 'cycle' (at least the minimum cycle).
        public void OptimizeSplits(int cycle)
        {
            if (cycle <= 0)
            {
                return;
            }
            // never shorter than the minimum splits allow, in whole seconds
            int minCycle = (MinimumCycle() + 9) / 10 * 10;
            cycle = Math.Max(cycle, minCycle);
            int[,,] seq = timePlanScenario.mTimePlaneBarRingPosPhases;
            var bars = new List<int>();
            for (int bar = 1; bar <= 4; bar++)
            {
                // A barrier is listed once, when any of its rings has a phase.
                for (int r = 1; r <= 4 && !bars.Contains(bar); r++)
                {
                    for (int pos = 1; pos <= 4; pos++)
                    {
                        if (GetCPhaseObject(seq[bar, r, pos]) != null)
                        {
                            bars.Add(bar);
                            break;
                        }
                    }
                }
            }
            if (bars.Count == 0)
            {
                return;
            }

            var barLost = new double[bars.Count];
            var barY = new double[bars.Count];
            var barMin = new double[bars.Count];
            for (int b = 0; b < bars.Count; b++)
            {
                for (int r = 1; r <= 4; r++)
                {
                    double y = 0, lost = 0, min = 0;
                    for (int pos = 1; pos <= 4; pos++)
                    {
                        CorePhase ph = GetCPhaseObject(seq[bars[b], r, pos]);
                        if (ph != null)
                        {
                            y += PhaseFlowRatio(ph.mPhaseId);
                            lost += ph.PhaseYelPlusRedTime();
                            min += ph.fminSplit;
                        }
                    }
                    // A tie in flow ratio goes to the ring with more lost time.
                    if (y > barY[b] || y == barY[b] && lost > barLost[b])
                    {
                        barY[b] = y;
                        barLost[b] = lost;
                    }
                    // The barrier minimum is the largest ring total of minimum splits over all
                    // rings, not only the critical ring.
                    barMin[b] = Math.Max(barMin[b], min);
                }
            }
            // Barrier times are whole seconds and sum exactly to the cycle.
            int[] barTime = RoundToSeconds(ShareWithMinimums(cycle, barLost, barY, barMin), cycle);

            for (int b = 0; b < bars.Count; b++)
            {
                for (int r = 1; r <= 4; r++)
                {
                    var phases = new List<CorePhase>();
                    for (int pos = 1; pos <= 4; pos++)
                    {
                        CorePhase ph = GetCPhaseObject(seq[bars[b], r, pos]);
                        if (ph != null)
                        {
                            phases.Add(ph);
                        }
                    }
                    if (phases.Count == 0)
                    {
                        continue;
                    }
                    var lost = new double[phases.Count];
                    var y = new double[phases.Count];
                    var min = new double[phases.Count];
                    for (int i = 0; i < phases.Count; i++)
                    {
                        lost[i] = phases[i].PhaseYelPlusRedTime();
                        y[i] = PhaseFlowRatio(phases[i].mPhaseId);
                        min[i] = phases[i].fminSplit;
                    }
                    // Each ring's splits sum exactly to its barrier's time.
                    int[] splits = RoundToSeconds(ShareWithMinimums(barTime[b], lost, y, min), barTime[b]);
                    for (int i = 0; i < phases.Count; i++)
                    {
                        phases[i].fmaxSplit = (short)splits[i];
                    }
                }
            }
            // The phases are laid out again from the new splits.
            SetCYcle();
        }

        // Lays the phases out from their splits and makes the cycle their total.
        public void SetCYcle()
        {
            int cyc = CalcPhaseStarts();
            // A total of zero or less leaves the cycle as it was.
            if (cyc > 0)
            {
                timePlanScenario.mTimePlanCycle = (short)cyc;
            }
            AddToTimePlanChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
        }

        // The phase at a barrier, ring and position of the sequence, 0 when none.
        public int DynamicPhaseId(int barrier, int ring, int position)
        {
            // Indices out of range give 0 rather than throwing.
            if (barrier < 1 || barrier > 4 || ring < 1 || ring > 4 || position < 1 || position > 4)
            {
                return 0;
            }
            return timePlanScenario.mTimePlaneBarRingPosPhases[barrier, ring, position];
        }

        // Rebuilds the barrier/ring/position sequence from the phases' rings, barriers and positions (after
        // phasing data were read), and drops the phases the plan no longer has from its lane groups.
        public void setDynPhases()
        {
            UpdRingBarrs();
            for (int i = 0; i < FNodeCount; i++)
            {
                (Net?.NetNode(FNodeIDs[i]) as CoreSignal)?.RemoveInactivePhases();
            }
        }

        public void SetOffsetForInt(int offset)
        {
            SetNodeData(offset, SIM_DataTypeEnum.itOffset);
        }

        // The node takes this plan: it joins the plan's nodes and its signal runs it.
        public void Adopt(int nodeId)
        {
            // The node is added to this plan even when it is not a signal.
            AddRef(nodeId);
            if (Net?.NetNode(nodeId) is CoreSignal sig && sig.mSignalTimePlan != this)
            {
                // The node is dropped from its previous plan before the signal switches over.
                sig.mSignalTimePlan?.RemoveRef(nodeId);
                sig.mSignalTimePlan = this;
            }
            AddToTimePlanChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
        }

        // The actuated greens and cycles by percentile. Each phase needs the time to clear the vehicles that
        // arrive in a cycle at that percentile (their volume over the saturated flow) plus one vehicle
        // extension to gap out, between its minimum green and its maximum (a phase on max recall, or a
        // pretimed plan, keeps its maximum). A phase with no arrivals and no recall is skipped. The cycle
        // is the sum of the barriers' longest rings; a coordinated plan keeps its cycle and the time left
        // over is the dwell in the coordinated phases.
        public void CalcActuated()
        {
            bool actuated = TimePlanControlTypeIsActuated();
            bool coordinated = timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE;
            int cycle = timePlanScenario.mTimePlanCycle;
            foreach (SynLaneGroup lg in PlanLaneGroups())
            {
                // Computed from the current cycle, once, before the percentile loop.
                lg.PercentileVolumes(cycle);
            }
            for (int pct = 1; pct <= 5; pct++)
            {
                for (int p = 1; p <= MAX_PHASE_ID; p++)
                {
                    SynPhase ph = GetPhaseObject(p);
                    if (ph == null)
                    {
                        continue;
                    }
                    int maxGreen = Math.Max(0, ph.GetGreen());
                    int green = maxGreen;
                    // A pretimed plan ends every phase at max; on an actuated plan this stays only
                    // for max or coordinated recall.
                    eTermCode term = actuated ? eTermCode.tcMaxRecall : eTermCode.tcMax;
                    // Phases on max or coordinated recall keep their maximum green.
                    if (actuated && ph.mPhaseRecall != SIM_RecallTypeEnum.MAX_RECALL && ph.mPhaseRecall != SIM_RecallTypeEnum.COORD_RECALL
                        && ph.mPhaseRecall != SIM_RecallTypeEnum.COORD_MIN_RECALL)
                    {
                        double need10 = 0;
                        bool arrivals = false;
                        foreach (SynLaneGroup lg in PlanLaneGroups())
                        {
                            if (!lg.HasPhase(p, SIM_ProtPermPhaseType.SIM_PROTECTED) && !lg.HasPhase(p, SIM_ProtPermPhaseType.SIM_PERMITTED))
                            {
                                continue;
                            }
                            lg.CalcSatFlows();
                            // Uses the protected saturated flow when the phase serves the group as
                            // protected, else the permitted one.
                            double s = lg.HCM_SatFlow[lg.HasPhase(p, SIM_ProtPermPhaseType.SIM_PROTECTED) ? 0 : 1];
                            double n = lg.mPercentileVolumes[pct];
                            if (n > 0 && s > 0)
                            {
                                arrivals = true;
                                // Vehicles per cycle over a veh/h flow, in tenths: 10 veh at 1800
                                // veh/h needs 10 * 36000 / 1800 = 200 (20 s).
                                need10 = Math.Max(need10, n * 36000.0 / s);
                            }
                        }
                        // Only a phase with no recall is skipped; any other recall still runs it.
                        if (!arrivals && ph.mPhaseRecall == SIM_RecallTypeEnum.NO_RECALL)
                        {
                            green = 0;
                            term = eTermCode.tcSkip;
                        }
                        else
                        {
                            double g = need10 + ph.mVehicleExtension10;
                            // Clamped between min and max green; max wins when the minimum exceeds
                            // it.
                            green = (int)Math.Round(Math.Min(maxGreen, Math.Max(ph.mPhaseMinGreen, g)));
                            // Max is tested first, so a green at both limits reports tcMax.
                            term = green >= maxGreen ? eTermCode.tcMax : green <= ph.mPhaseMinGreen ? eTermCode.tcMin : eTermCode.tcGap;
                        }
                    }
                    ph.SetActInfo((SIM_ActuatedPercentile)pct, green, ph.mPhaseOffset, term);
                }
                int actCycle = 0;
                for (int bar = 1; bar <= 4; bar++)
                {
                    int barMax = 0;
                    for (int r = 1; r <= 4; r++)
                    {
                        int sum = 0;
                        for (int pos = 1; pos <= 4; pos++)
                        {
                            SynPhase ph = GetPhaseObject(timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos]);
                            if (ph != null)
                            {
                                sum += ph.GetActSplit((SIM_ActuatedPercentile)pct);
                            }
                        }
                        barMax = Math.Max(barMax, sum);
                    }
                    actCycle += barMax;
                }
                if (coordinated && cycle > 0)
                {
                    // A coordinated plan keeps its cycle; the leftover is dwell, never negative.
                    DwellTime10[pct] = Math.Max(0, cycle - actCycle);
                    actCycles[pct] = cycle;
                }
                else
                {
                    DwellTime10[pct] = 0;
                    // A plan that is not actuated reports its programmed cycle.
                    actCycles[pct] = actuated ? actCycle : cycle;
                }
            }
        }

        // The average actuated cycle: the mean of the 10th, 30th, 50th, 70th and 90th percentile cycles of
        // CalcActuated (the five percentile scenarios weigh the same).
        public int GetAvarageActCycle()
        {
            int sum = 0;
            for (int pct = (int)SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; pct <= (int)SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; pct++)
            {
                sum += actCycles[pct];
            }
            // Example: 800, 900, 1000, 1100 and 1200 average to 1000; halves round up.
            return (int)Math.Round(sum / 5.0, MidpointRounding.AwayFromZero);
        }
    }
}
