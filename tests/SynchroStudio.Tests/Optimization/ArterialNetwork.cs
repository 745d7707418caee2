using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioTests.Optimization
{
    // Three signals (nodes 1, 2, 3) along an east-west arterial at the given x (feet), external nodes at the
    // ends (11 west, 12 east) and on the cross streets (21.. north, 31.. south), built by SynNetwork's
    // SynchroNetworkFactory. At every signal phase 2 serves eastbound, 6 westbound (barrier 1), 4 northbound
    // and 8 southbound (barrier 2); 3.5 s yellow, 0.5 s all red; offsets 0, referenced to phases 2 and 6.
    // Built into `net` when given (e.g. a project's active network), else into a network of its own.
    internal sealed class ArterialNetwork
    {
        public readonly SynNetwork Net;

        public ArterialNetwork(int[] xs, short ewSplit = 600, short nsSplit = 300, SynNetwork net = null)
        {
            // Every node and link below is added to the given network, so it should not already
            // hold nodes with these ids.
            Net = net ?? new SynNetwork(null, false);
            for (int k = 0; k < 3; k++)
            {
                // Each cross-street end sits 1000 ft north (y 1000) or south (y -1000) of its
                // signal.
                Node(eObjType.OT_SIGNAL, k + 1, xs[k], 0);
                Node(eObjType.OT_NODE, 21 + k, xs[k], 1000);
                Node(eObjType.OT_NODE, 31 + k, xs[k], -1000);
            }
            // The arterial ends are 1000 ft beyond the outer signals, so the first and last links
            // are 1000 ft long like the ones between signals when xs are 1000 apart.
            Node(eObjType.OT_NODE, 11, xs[0] - 1000, 0);
            Node(eObjType.OT_NODE, 12, xs[2] + 1000, 0);
            Link(11, 1);
            // Every link is added from both ends, so each signal gets an approach from each
            // neighbour and each neighbour one from the signal.
            Link(1, 2);
            Link(2, 3);
            Link(3, 12);
            for (int k = 0; k < 3; k++)
            {
                Link(k + 1, 21 + k);
                Link(k + 1, 31 + k);
            }
            // Ids 4 to 10, 13 to 20 and 24 to 30 are never built, so NetNode gives null for them.
            for (int i = 1; i <= Net.mMaxNodeId; i++)
            {
                Net.NetNode(i)?.UpdatetoVer7();
            }
            for (int k = 1; k <= 3; k++)
            {
                var sig = Sig(k);
                // Approach ids 1 to 9 and every lane direction from U-turn to second right turn;
                // the pattern skips those where GetLG finds no CoreLaneGroup.
                for (int d = 1; d <= 9; d++)
                {
                    for (DirectionEnum g = DirectionEnum.LN_U_TURN; g <= DirectionEnum.LN_RIGHT_TURN_2; g++)
                    {
                        if (sig.GetLG(d, g) is CoreLaneGroup lg)
                        {
                            lg.laneGroupScenario.growthFactor = 100;
                            lg.laneGroupScenario.mPeakHourFactor = 100;
                            lg.laneGroupScenario.mHeavyVehicles = 0;
                        }
                    }
                }
                // The arterial neighbours of signal k, external at the ends: k 1 gives 11 and 2, k
                // 2 gives 1 and 3, k 3 gives 2 and 12.
                int west = k == 1 ? 11 : k - 1, east = k == 3 ? 12 : k + 1;
                // Ring 1 runs 2 then 4 and ring 2 runs 6 then 8, so with the defaults each ring
                // totals 600 + 300 = 900, the cycle SetCYcle gives.
                AddPhase(sig, 2, 1, 1, ewSplit, sig.FindApproachIdFromNode(west));
                AddPhase(sig, 6, 2, 1, ewSplit, sig.FindApproachIdFromNode(east));
                AddPhase(sig, 4, 1, 2, nsSplit, sig.FindApproachIdFromNode(30 + k));
                AddPhase(sig, 8, 2, 2, nsSplit, sig.FindApproachIdFromNode(20 + k));
                // Reference phases go in before UpdRingBarrs and SetCYcle rebuild the plan from
                // its phases.
                Plan(k).timePlanScenario.mRingsRefPhaseIds[1] = 2;
                Plan(k).timePlanScenario.mRingsRefPhaseIds[2] = 6;
                Plan(k).UpdRingBarrs();
                Plan(k).SetCYcle();
                // Eastbound 900 vph against westbound 300 makes eastbound the critical arterial
                // movement; each cross street carries 150.
                Thru(k, west).laneGroupScenario.mLaneGroupVolume = 900;
                Thru(k, east).laneGroupScenario.mLaneGroupVolume = 300;
                Thru(k, 30 + k).laneGroupScenario.mLaneGroupVolume = 150;
                Thru(k, 20 + k).laneGroupScenario.mLaneGroupVolume = 150;
            }
        }

        private void Node(eObjType ot, int id, int x, int y)
        {
            Net.BuildNode(ot, id).mCNodePoint = new PointInfo { x = x, y = y };
        }

        private void Link(int a, int b)
        {
            Net.NetNode(a).AddApproachFromNode(b, 0, true);
            Net.NetNode(b).AddApproachFromNode(a, 0, true);
        }

        // A left-turn phase of signal k for the leg entered from node `from`, before the through phases of its
        // ring in barrier 1 (shortening them by its split); lead/lag may be swapped.
        public void AddLeftPhase(int k, int id, int ring, short split, int from, int volume)
        {
            var plan = Plan(k);
            // All four base phases become swappable with the left, so lead/lag optimization may
            // reorder them.
            foreach (int p in new[] { 2, 6, 4, 8 })
            {
                plan.GetPhaseObject(p).fSwappable = true;
            }
            // The through phase of the same ring gives up the left's split, so the ring and the
            // cycle keep their length: 600 - 120 = 480 through plus 120 left.
            plan.GetPhaseObject(ring == 1 ? 2 : 6).fmaxSplit -= split;
            int app = Sig(k).FindApproachIdFromNode(from);
            AddPhase(Sig(k), id, ring, 1, split, app, DirectionEnum.LN_LEFT_TURN);
            plan.GetPhaseObject(id).fSwappable = true;
                Sig(k).GetLG(app, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mLaneGroupVolume = volume;
            // Rings, barriers and cycle are rebuilt after the new phase, as in the constructor.
            plan.UpdRingBarrs();
            plan.SetCYcle();
        }

        private void AddPhase(SynSignal sig, int id, int ring, int barrier, short split, int app, DirectionEnum served = DirectionEnum.LN_THRU)
        {
            var plan = (SynTimePlan)sig.mSignalTimePlan;
            var ph = (SynPhase)Net.Factory.CreatePhase(plan.timePlanScenario, Net, id);
            ph.fmaxSplit = split;
            plan.timePlanScenario.SetPhase(id, ph);
            plan.timePlanScenario.mTimePlanRings[id] = ring;
            plan.timePlanScenario.mTimePlanBarriers[id] = barrier;
            // Through and right turn of the approach are protected in this phase only, with no
            // permitted phase.
            sig.GetLG(app, DirectionEnum.LN_THRU).SetPhases(new[] { id }, new int[0]);
            sig.GetLG(app, DirectionEnum.LN_RIGHT_TURN).SetPhases(new[] { id }, new int[0]);
        }

        public SynSignal Sig(int k) => (SynSignal)Net.NetNode(k);

        public SynTimePlan Plan(int k) => (SynTimePlan)Sig(k).mSignalTimePlan;

        // The through lane group of signal k entered from node `from`.
        public CoreLaneGroup Thru(int k, int from) => Sig(k).GetLG(Sig(k).FindApproachIdFromNode(from), DirectionEnum.LN_THRU);
    }
}
