using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Structs;

// The flow patterns the time-space diagram draws (used by TPathList and SynTimeSpaceFrm): a lane group's departures
// over its greens (MakeGreenArrayAct), the arrivals at a link from the movements that enter it upstream (TInpFlow) and
// the green band through a link or an arterial (CalcBandwidth). Times are in tenths of a second, flow rates in vehicles
// per hour.
namespace SynchroStudioCore.Synchro.Models
{
    public partial class TFlowPattern
    {
        // the pattern of one cycle from a flow rate per tenth of a second: one interval per run of equal rates
        public void SetFromRates(double[] rates)
        {
            // one interval opens at tenth 0 and at each tenth whose rounded rate differs from the
            // one before; e.g. {0, 0, 5, 5, 5, 0} gives intervals at 0 (0), 2 (5) and 5 (0)
            mFlowCycle = rates.Length;
            mFlowIntervalsNumber = 0;
            for (int t = 0; t < rates.Length; t++)
            {
                int rate = (int)Math.Round(rates[t]);
                if (t > 0 && mFlowIntervals[mFlowIntervalsNumber - 1].mIntervalVehFlowRate == rate)
                    continue;
                if (mFlowIntervalsNumber == mFlowIntervals.Length)
                    Array.Resize(ref mFlowIntervals, mFlowIntervals.Length * 2);
                mFlowIntervals[mFlowIntervalsNumber++] = new TFlowInterval { mIntervalStartTime = t, mIntervalVehFlowRate = rate };
            }
            // no rates: an empty pattern with cycle 0
            if (mFlowIntervalsNumber == 0)
                ClearFlowPattern(0);
        }
    }

    public partial class SynGreenFlowPattern
    {
        // the flow rate of a band: a band of n tenths holds n vehicles, so FindFlowPatternTotalVolume() / 10 is its
        // width in seconds
        public const int BAND_RATE = 36000;

        /// <summary>
        /// The green band at the stop bar of node nodeId's approach approachId, for the vehicles that come down the
        /// link from the upstream intersection: the times of the cycle (1/10 s) when the through movement there is
        /// green and a vehicle that left the upstream intersection (travel time earlier) had a green there too. With
        /// bArterial the band goes on upstream through every signal of the arterial (artlist, built here by street
        /// name artName within zone zne). The pattern is empty (cycle 0) when the node is not a signal.
        /// </summary>
        public void CalcBandwidth(TArtList artlist, int nodeId, int approachId, SIM_ActuatedPercentile pct, bool bArterial, string artName, string zne)
        {
            CoreNetwork net = artlist.net;
            CoreNode node = net?.NetNode(nodeId);
            // null when the node is not a signal, has no lane group or cycle for the movement
            bool[] band = node == null ? null : FlowPatternTimes.ThruGreens(node, approachId, pct);
            if (band == null)
            {
                ClearFlowPattern(0);
                return;
            }
            int cycle = band.Length;
            // built before the walk upstream, since ArterialEnterApproach reads the list
            artlist.BuildArterialList(nodeId, approachId, artName, zne);

            int travel10 = 0;
            int d = approachId;
            // bounds the walk to the rows one diagram can show
            for (int links = 0; links < Constants.SynConstants.MAX_TIME_SPACE_ROWS; links++)
            {
                // the next node upstream and the approach there that leads down the link
                CoreApproach app = node.GetApproach(d);
                CoreNode up = net.NetNode(node.GetAdjacentNodeId(d));
                int e = node.GetReverseApproachId(d);
                if (app == null || up == null || e == 0)
                    break;
                // summed over every link, bends included, so the next signal is shifted by the
                // whole travel time from the stop bar
                travel10 += FlowPatternTimes.TravelTime10(app);
                int upEnter = FlowPatternTimes.ArterialEnterApproach(artlist, up, e);
                if (upEnter == 0)
                    break;
                // a bend has no greens: the walk goes on through it even without bArterial
                if (!(up is CoreBend))
                {
                    bool[] greens = FlowPatternTimes.ThruGreens(up, upEnter, pct, e);
                    if (greens == null)
                        break;
                    // a signal on another cycle length (not the same, nor half or double) has no common band
                    if (greens.Length != cycle && greens.Length * 2 != cycle && greens.Length != cycle * 2)
                        break;
                    for (int t = 0; t < cycle; t++)
                        band[t] = band[t] && greens[FlowPatternTimes.Modulo(t - travel10, greens.Length)];
                    // without bArterial only the first signal upstream is taken
                    if (!bArterial)
                        break;
                }
                node = up;
                d = upEnter;
            }

            var rates = new double[cycle];
            for (int t = 0; t < cycle; t++)
                rates[t] = band[t] ? BAND_RATE : 0;
            SetFromRates(rates);
        }
    }

    /// <summary>
    /// The arrivals at a link: the movements of the upstream intersection (through bends) that enter it, each with
    /// its departures over its greens, carried down to the link's upstream end.
    /// </summary>
    public partial class TInpFlow
    {
        /// <summary>
        /// one movement that feeds the link; Uniform inputs count as a steady flow with no platoon
        /// </summary>
        private sealed class TInput
        {
            public SynLaneGroup LaneGroup;
            public CoreNode Node;
            public int Volume;
            public int Travel10;
            public bool Uniform;
        }

        private readonly CoreNetwork mInpNet;
        private readonly List<TInput> mInputs = new List<TInput>();

        public TInpFlow(CoreNetwork a_net)
        {
            mInpNet = a_net;
        }

        /// <summary>
        /// Finds the movements that enter the link of approach app (lane group lg of its node takes its share of
        /// them; GetArrivalFlow scales to it): at the upstream node, through bends (whose links add their travel
        /// times), the lane groups heading for the link. depth counts the links followed; bClear starts a new
        /// list; finiteq tells that a signal upstream meters the arrivals.
        /// </summary>
        public void FindInputs(CoreNetwork net, int depth, SynApproach app, DirectionEnum lg, bool bClear, ref bool finiteq)
        {
            // without bClear the inputs found are added to those already listed
            if (bClear)
                mInputs.Clear();
            net ??= mInpNet;
            if (net == null || app == null || depth >= Constants.SynConstants.SIM_MAX_ITER)
                return;
            CoreNode up = net.NetNode(app.mAppSourceNodeId);
            int e = app.mReverseApproachId;
            int travel10 = 0;
            // depth also counts the links behind bends, so SIM_MAX_ITER limits the whole walk
            while (up is CoreBend && depth < Constants.SynConstants.SIM_MAX_ITER)
            {
                // a bend passes its through flow on: go on up the link before it
                int enter = 0;
                // the lowest-numbered approach whose through movement leads to e
                for (int d = 1; d <= 9 && enter == 0; d++)
                {
                    if (d != e && up.GetApproach(d) != null && up.FindClassicThruApproachId(d) == e)
                        enter = d;
                }
                CoreApproach before = up.GetApproach(enter);
                // a bend with no approach leading into it adds no inputs
                if (before == null)
                    return;
                travel10 += FlowPatternTimes.TravelTime10(before);
                e = before.mReverseApproachId;
                up = net.NetNode(before.mAppSourceNodeId);
                depth++;
            }
            if (up == null)
                return;
            for (int d = 1; d <= 9; d++)
            {
                for (DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                {
                    if (up.GetLG(d, dir) is SynLaneGroup input && input.mDestinationApproachId == e && input.laneGroupScenario.mLGTotalVolume > 0)
                    {
                        // a free lane group, or any lane group of a node that is not a signal,
                        // arrives as a steady flow
                        bool signal = up is CoreSignal && !input.IsFree();
                        // only ever set, never cleared here: the caller starts it false
                        finiteq |= signal;
                        mInputs.Add(new TInput { LaneGroup = input, Node = up, Volume = input.laneGroupScenario.mLGTotalVolume, Travel10 = travel10, Uniform = !signal });
                    }
                }
            }
        }

        /// <summary>
        /// The signal upstream that sends the most vehicles into the link (null when none does); upActuated tells
        /// whether its plan is actuated.
        /// </summary>
        public CoreNode FindMax(CoreNetwork net, ref bool upActuated)
        {
            TInput max = null;
            foreach (TInput input in mInputs)
            {
                // only platooned inputs; on equal volumes the first listed wins
                if (!input.Uniform && (max == null || input.Volume > max.Volume))
                    max = input;
            }
            if (max == null)
                return null;
            // set only when there is such a signal; otherwise upActuated keeps the caller's value
            upActuated = max.Node.GetTimePlan()?.TimePlanControlTypeIsActuated() ?? false;
            return max.Node;
        }

        /// <summary>
        /// Whether the arrivals repeat over twice cycle10: a signal among the first maxIter inputs runs on a cycle
        /// twice as long.
        /// </summary>
        public bool IsDouble(int cycle10, SIM_ActuatedPercentile pct, int maxIter)
        {
            if (cycle10 <= 0)
                return false;
            for (int i = 0; i < mInputs.Count && i < maxIter; i++)
            {
                // e.g. cycle10 600: an input signal whose plan runs 1200 makes the arrivals repeat
                // over 1200
                if (!mInputs[i].Uniform && FlowPatternTimes.PlanCycle10(mInputs[i].Node, pct) == cycle10 * 2)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Takes as uniform flow the inputs that cannot make a platoon over cycle10: signals on another cycle length
        /// (not the same nor half) and, when the main one is actuated (not coordinated to the others), all signals
        /// but those of its plan.
        /// </summary>
        public void FilterInputs(CoreNetwork net, int cycle10, bool upActuated, SIM_ActuatedPercentile pct)
        {
            // chosen before any input is marked uniform here, and it replaces the upActuated
            // passed in when there is a main signal
            CoreNode main = FindMax(net, ref upActuated);
            foreach (TInput input in mInputs)
            {
                if (input.Uniform)
                    continue;
                int c = FlowPatternTimes.PlanCycle10(input.Node, pct);
                // e.g. cycle10 900: inputs on 900 or 450 keep their platoons, 1800 or 1200 become
                // uniform. A Uniform mark stays until FindInputs starts a new list
                if (cycle10 <= 0 || (c != cycle10 && c * 2 != cycle10))
                    input.Uniform = true;
                else if (upActuated && input.Node != main && input.Node.GetTimePlan() != main?.GetTimePlan())
                    input.Uniform = true;
            }
        }

        /// <summary>
        /// The arrival pattern at the link's upstream end over cycle10 (into arr): each signal's departures over its
        /// greens moved by the travel time from it, the other inputs as a steady flow. With bScale the pattern
        /// carries arrVol (veh/h), the inputs' shares; else their own volumes. With bDisperse the platoons spread
        /// as they travel (maxIter passes of a three-tenths moving average per 10 s of travel).
        /// </summary>
        public void GetArrivalFlow(int arrVol, SIM_ActuatedPercentile pct, int cycle10, TFlowPattern arr, bool bDisperse, bool bScale, int maxIter)
        {
            // a cycle of 0 or less gives a pattern of one tenth
            var rates = new double[Math.Max(cycle10, 1)];
            int total = 0;
            foreach (TInput input in mInputs)
                total += input.Volume;
            // e.g. inputs of 400 and 200 with arrVol 900: scale 1.5, so they carry 600 and 300
            double scale = bScale && total > 0 ? (double)arrVol / total : 1.0;
            // no inputs: a steady arrVol over the whole cycle
            if (total == 0)
            {
                for (int t = 0; t < rates.Length; t++)
                    rates[t] = arrVol;
                arr.SetFromRates(rates);
                return;
            }
            foreach (TInput input in mInputs)
            {
                double vol = input.Volume * scale;
                var dep = new SynGreenFlowPattern(null);
                if (!input.Uniform)
                    input.LaneGroup.MakeGreenArrayAct(dep, pct, SIM_RecallTypeEnum.MIN_RECALL);
                // a signal that sends nothing over its greens still counts as a steady flow of its
                // volume
                if (input.Uniform || dep.FindAverageFlowRate() == 0)
                {
                    for (int t = 0; t < rates.Length; t++)
                        rates[t] += vol;
                    continue;
                }
                // scales the departures so their average is the input's volume; e.g. average 300,
                // vol 600: k = 2
                double k = vol / dep.FindAverageFlowRate();
                for (int t = 0; t < rates.Length; t++)
                {
                    // what arrives at t left the signal Travel10 tenths earlier
                    double r = dep.GetFlowRateAtTime(t - input.Travel10) * k;
                    rates[t] += r;
                }
            }
            if (bDisperse)
            {
                // each pass is a circular three-tenths average, so the total volume is kept; e.g.
                // a lone 300 becomes 100 over three tenths
                for (int pass = 0; pass < maxIter; pass++)
                {
                    var spread = new double[rates.Length];
                    for (int t = 0; t < rates.Length; t++)
                        spread[t] = (rates[FlowPatternTimes.Modulo(t - 1, rates.Length)] + rates[t] + rates[(t + 1) % rates.Length]) / 3;
                    rates = spread;
                }
            }
            arr.SetFromRates(rates);
        }
    }

    // the signal times the flow patterns are made of
    public static class FlowPatternTimes
    {
        /// <summary>
        /// C#'s % keeps the sign of t, so negative times are folded back; e.g. Modulo(-30, 900) =
        /// 870. A cycle of 0 or less returns t as is
        /// </summary>
        public static int Modulo(int t, int cycle) => cycle <= 0 ? t : ((t % cycle) + cycle) % cycle;

        // the link's travel time (the approach's, in seconds) in tenths
        public static int TravelTime10(CoreApproach app) => Math.Max(0, CoreApproach.OverridableToInt(app.approachScenario.FTravelTime)) * 10;

        // the cycle of a node's plan at a percentile: the actuated cycle once the actuated model has run
        public static int PlanCycle10(CoreNode node, SIM_ActuatedPercentile pct)
        {
            CoreTimePlan tp = node?.GetTimePlan();
            if (tp == null)
                return 0;
            // actCycles is indexed by the percentile's value; out of range or not above 0 falls
            // back to the plan's cycle
            int p = (int)pct;
            if (tp is SynTimePlan stp && p >= 0 && p < stp.actCycles.Length && stp.actCycles[p] > 0)
                return stp.actCycles[p];
            return tp.timePlanScenario.mTimePlanCycle;
        }

        // the approach by which the arterial enters node up when it leaves it by approach exit: the arterial list's
        // other approach of the node, else the through approach
        public static int ArterialEnterApproach(TArtList artlist, CoreNode up, int exit)
        {
            // the first entry of the list for this node that holds exit decides
            foreach (TArtNode a in artlist)
            {
                if (a.nde != up.mNodeId)
                    continue;
                if (a.mNodeArterialForwardAppId == exit)
                    return a.mNodeArterialBackwardAppId;
                if (a.mNodeArterialBackwardAppId == exit)
                    return a.mNodeArterialForwardAppId;
            }
            return up.FindClassicThruApproachId(exit);
        }

        // for each tenth of the cycle whether the movement from approach enter (to approach exit, or straight through)
        // is green; null when the node has no signal timing
        public static bool[] ThruGreens(CoreNode node, int enter, SIM_ActuatedPercentile pct, int exit = 0)
        {
            if (!(node is CoreSignal))
                return null;
            CoreApproach app = node.GetApproach(enter);
            if (app == null)
                return null;
            // with no exit given, the movement is the through one
            if (exit == 0)
                exit = node.FindClassicThruApproachId(enter);
            DirectionEnum dir = app.FindDirectionToApproach(exit);
            if (dir == DirectionEnum.LN_NONE)
                dir = DirectionEnum.LN_THRU;
            SynLaneGroup lg = node.GetLG(enter, dir) as SynLaneGroup;
            // a lane group with no lanes of its own shares into another direction: its greens are
            // those of that lane group
            if (lg != null && lg.mLaneGroupLanesNumber == 0 && app.SharedInto(dir) != DirectionEnum.LN_NONE)
                lg = node.GetLG(enter, app.SharedInto(dir)) as SynLaneGroup ?? lg;
            int cycle = PlanCycle10(node, pct);
            if (lg == null || cycle <= 0)
                return null;
            var green = new bool[cycle];
            foreach (var (start, length) in lg.GreenTimes(pct, SIM_RecallTypeEnum.MIN_RECALL))
            {
                // greens run on past the end of the cycle into its start; e.g. cycle 900, start
                // 850, length 100: tenths 850-899 and 0-49
                for (int t = 0; t < length; t++)
                    green[Modulo(start + t, cycle)] = true;
            }
            return green;
        }
    }
}

namespace SynchroStudioCore.Synchro
{
    public partial class SynLaneGroup
    {
        // the greens of the lane group at a percentile: (start, length) in tenths for each serving phase; a phase the
        // actuated model skips shows its minimum green when it has a recall of at least recall
        internal List<(int start, int length)> GreenTimes(SIM_ActuatedPercentile pct, SIM_RecallTypeEnum recall)
        {
            var greens = new List<(int, int)>();
            CoreTimePlan tp = LaneGroupTimePlan();
            if (tp == null)
                return greens;
            foreach (int p in ServingPhases(out _))
            {
                CorePhase ph = tp.GetCPhaseObject(p);
                if (ph == null)
                    continue;
                int green = ph is SynPhase sp ? sp.GetActGreen(pct) : Math.Max(0, ph.GetGreen());
                int start = ph is SynPhase sp2 && sp2.mActInfoValid ? sp2.actinfo[(int)pct].mActInfoPhaseOffset : ph.mPhaseOffset;
                // NO_RECALL never shows a skipped phase; otherwise the phase's recall must be at
                // least recall in the enum's order
                if (green <= 0 && ph.mPhaseRecall >= recall && recall != SIM_RecallTypeEnum.NO_RECALL)
                    green = ph.mPhaseMinGreen;
                // a phase with no green adds no entry
                if (green > 0)
                    greens.Add((start, green));
            }
            return greens;
        }

        /// <summary>
        /// The lane group's departures over a cycle at a percentile (into dep): in each green, the queue that built up
        /// over the red leaves at the saturated flow rate, then the vehicles leave as they arrive; nothing leaves in
        /// red. recall: see GreenTimes.
        /// </summary>
        public void MakeGreenArrayAct(Models.SynGreenFlowPattern dep, SIM_ActuatedPercentile pct, SIM_RecallTypeEnum recall)
        {
            int cycle = Models.FlowPatternTimes.PlanCycle10(LaneGroupNode(), pct);
            List<(int start, int length)> greens = GreenTimes(pct, recall);
            if (cycle <= 0 || greens.Count == 0)
            {
                // no cycle or no green: an empty pattern of the cycle (0 when the cycle is
                // negative)
                dep.ClearFlowPattern(Math.Max(cycle, 0));
                return;
            }
            double v = laneGroupScenario.mLGTotalVolume;
            // at least 1; when that is all there is, the ideal rate per lane over at least one
            // lane
            double s = Math.Max(GetSatFlowRateProt(), 1);
            if (s <= 1)
                s = IdealSatFlow() * Math.Max(mLaneGroupLanesNumber, 1);
            int greenTotal = 0;
            foreach (var g in greens)
                greenTotal += g.length;
            // greens adding up to more than the cycle are capped so the red is never negative
            greenTotal = Math.Min(greenTotal, cycle);
            var rates = new double[cycle];
            foreach (var (start, length) in greens)
            {
                // the queue of the red before this green (each green serves its share of the cycle's arrivals)
                double red = cycle - greenTotal;
                // e.g. cycle 900, one green of 300, red 600, v 300, s 1800: queue 180000, clear
                // 180000 / 1500 = 120 tenths at 1800, then 300
                double queue = v * red * length / Math.Max(greenTotal, 1);
                // when s is not above v the queue never clears: the whole green runs at s
                double clear = s > v ? queue / (s - v) : length;
                for (int t = 0; t < length && t < cycle; t++)
                    rates[Models.FlowPatternTimes.Modulo(start + t, cycle)] = t < clear ? s : v;
            }
            // departures carry no more than the arrivals: scale the pattern to the lane group's volume
            double total = 0;
            foreach (double r in rates)
                total += r;
            if (total > 0 && v > 0)
            {
                // k below 1 brings the average rate down to v; a pattern below v is never scaled
                // up
                double k = v * cycle / total;
                if (k < 1)
                    for (int t = 0; t < cycle; t++)
                        rates[t] *= k;
            }
            dep.SetFromRates(rates);
        }
    }
}
