/*
 * Builds the shared fixture for the UTDF, combined-file and HCS tests. It places eight nodes at
 * set points and joins them with two-way links. It then gives each signal four through phases,
 * after which LG and Phase look up objects by node number and neighbour number.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioTests.Utdf
{
    // Two signals, 1 (west) and 2 (east), 1000 ft apart on an east-west street, each with external nodes to the
    // north and south, and 3 west of 1, 4 east of 2. Phases 2 and 6 (east-west) and 4 and 8 (north-south).
    // With secondSignalized false, intersection 2 is unsignalized.
    public sealed class TwoSignalsNetwork
    {
        public readonly SynNetwork Net;

        // net: a project's network to build on (the property window undo tests); else a network of its own
        public TwoSignalsNetwork(bool secondSignalized = true, SynNetwork net = null)
        {
            Net = net ?? new SynNetwork(null, false);
            // Each row is node id, x, y: node 1 sits at the origin and node 2 at x = 1000.
            int[,] nodes = { { 1, 0, 0 }, { 2, 1000, 0 }, { 3, -1000, 0 }, { 4, 2000, 0 }, { 5, 0, 1000 }, { 6, 0, -1000 }, { 7, 1000, 1000 }, { 8, 1000, -1000 } };
            for (int k = 0; k < nodes.GetLength(0); k++)
            {
                int id = nodes[k, 0];
                // Node 1 is always a signal, node 2 is a signal or an unsignalized node depending
                // on secondSignalized, and every other node is a plain node.
                eObjType ot = id == 1 || (id == 2 && secondSignalized) ? eObjType.OT_SIGNAL : id == 2 ? eObjType.OT_UNSIG : eObjType.OT_NODE;
                CoreNode n = Net.BuildNode(ot, id);
                n.mCNodePoint = new PointInfo { x = nodes[k, 1], y = nodes[k, 2] };
            }
            // Each link adds an approach at both ends, so every approach exists before AddPhase
            // looks it up by neighbour.
            Link(1, 3);
            Link(1, 2);
            Link(1, 5);
            Link(1, 6);
            Link(2, 4);
            Link(2, 7);
            Link(2, 8);
            foreach (int s in secondSignalized ? new[] { 1, 2 } : new[] { 1 })
            {
                var sig = (SynSignal)Net.NetNode(s);
                var plan = (SynTimePlan)sig.mSignalTimePlan;
                // The approach from the west neighbour (3, or 1 for signal 2) gets phase 2 in ring
                // 1, and the one from the east gets phase 6 in ring 2, both in barrier 1. The
                // approaches from 6/8 and 5/7 get phases 4 and 8 in barrier 2.
                AddPhase(sig, plan, 2, 1, 1, sig.FindApproachIdFromNode(s == 1 ? 3 : 1));
                AddPhase(sig, plan, 6, 2, 1, sig.FindApproachIdFromNode(s == 1 ? 2 : 4));
                AddPhase(sig, plan, 4, 1, 2, sig.FindApproachIdFromNode(s == 1 ? 6 : 8));
                AddPhase(sig, plan, 8, 2, 2, sig.FindApproachIdFromNode(s == 1 ? 5 : 7));
                // Rings and barriers are updated, and then the cycle is set, only after all four
                // phases are in the plan.
                plan.UpdRingBarrs();
                plan.SetCYcle();
            }
        }

        private void Link(int a, int b)
        {
            Net.NetNode(a).AddApproachFromNode(b, 0, true);
            Net.NetNode(b).AddApproachFromNode(a, 0, true);
        }

        private void AddPhase(SynSignal sig, SynTimePlan plan, int id, int ring, int barrier, int app)
        {
            // Every phase gets the same max split, yellow, all-red and minimum green (300, 35, 10,
            // 40), which the combined-file test checks after reopening.
            var ph = (SynPhase)Net.Factory.CreatePhase(plan.timePlanScenario, Net, id);
            ph.fmaxSplit = 300;
            ph.mPhaseYellowTime = 35;
            ph.mPhaseAllRedtime = 10;
            ph.mPhaseMinGreen = 40;
            plan.timePlanScenario.SetPhase(id, ph);
            plan.timePlanScenario.mTimePlanRings[id] = ring;
            plan.timePlanScenario.mTimePlanBarriers[id] = barrier;
            // The phase serves only the through lane group of its approach.
            sig.GetLG(app, DirectionEnum.LN_THRU).SetPhases(new[] { id }, new int[0]);
        }

        public CoreLaneGroup LG(int node, int from, DirectionEnum d)
        {
            CoreNode n = Net.NetNode(node);
            return n.GetLG(n.FindApproachIdFromNode(from), d);
        }

        /// <summary>
        /// Casts to CoreSignal, so it is meant for signalized nodes only.
        /// </summary>
        public CorePhase Phase(int node, int id) => ((CoreSignal)Net.NetNode(node)).mSignalTimePlan.timePlanScenario.mTimePlanPhases[id];
    }
}
