using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    // The TIA window's route map and routes (TfrmTIA.DoBuildRouteMap, DoCreateRoute): the network's possible movements
    // (PossMove) and the quickest or shortest path over them from an origin to a driveway or back. The older window
    // called a routing unit (SynRoutingUnit.FindRoute2) that no file holds; written here over PossMove.
    public partial class TdmTIA
    {
        /// <summary>
        /// The possible movements of the network: at each intersection or bend, every lane group of every approach
        /// leads from the approach's upstream node through the node to the node of its destination approach, with the
        /// approach's travel time (seconds) and length, and the lane group's volume.
        /// </summary>
        public void BuildPossibleMovements(CoreNetwork aNet)
        {
            var moves = new List<PossibleMovements>();
            // One movement is kept per (from, through, to) triple. Because directions run in enum
            // order, the first lane group reaching a destination supplies Appr, Move and PHFVol,
            // and later lane groups to the same exit are dropped.
            var seen = new HashSet<(long, long, long)>();
            // Node slot 0 is skipped. The loop stops at mMaxNodeId or at the end of the array,
            // whichever comes first.
            for (int index = 1; index <= aNet.mMaxNodeId && index < aNet.nodes.Length; index++)
            {
                CoreNode node = aNet.nodes[index];
                if (node == null || !node.IsIntersectionOrBend())
                    continue;
                for (int app = 1; app < node.mApproachs.Length; app++)
                {
                    CoreApproach appr = node.mApproachs[app];
                    // An approach with no upstream node (source id 0) has no link to drive, so it
                    // yields no movements.
                    if (appr == null || appr.mAppSourceNodeId == 0)
                        continue;
                    for (DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                    {
                        CoreLaneGroup lg = appr.lngrps[(int)dir];
                        // A missing lane group or a destination of 0 means no movement. An id
                        // outside the approach array is also treated as none.
                        int dest = lg?.mDestinationApproachId ?? 0;
                        CoreApproach exit = dest >= 1 && dest < node.mApproachs.Length ? node.mApproachs[dest] : null;
                        if (exit == null || exit.mAppSourceNodeId == 0 || !seen.Add((appr.mAppSourceNodeId, node.mNodeId, exit.mAppSourceNodeId)))
                            continue;
                        moves.Add(new PossibleMovements
                        {
                            FromNode = appr.mAppSourceNodeId,
                            ThruNode = node.mNodeId,
                            ToNode = exit.mAppSourceNodeId,
                            Appr = appr.mApproachId,
                            Move = dir,
                            Time = appr.CalcTravelTime() / 10.0,
                            Dist = appr.FindLinkDistanceBetweenNodes(),
                            PHFVol = lg.laneGroupScenario?.mLaneGroupVolume ?? 0,
                            IsBend = node.IsBend()
                        });
                    }
                }
            }
            // Replaced as a whole. It is an empty array when the network has no intersections or
            // bends.
            PossMove = moves.ToArray();
        }

        /// <summary>
        /// The path (node ids, first to last) from aFromNode to aToNode over the possible movements, the quickest
        /// (travel time and delay) or the shortest (length); a U-turn costs MovementPenalty more. Empty when there is none.
        /// </summary>
        public long[] FindRoute(long aFromNode, long aToNode, bool aByTime)
        {
            // Each route state is a link, and the link's own cost is charged when the search
            // enters it.
            Func<PossibleMovements, double> linkCost = m => aByTime ? m.Time + m.delay : m.Dist;
            // the cost of the link from a to b: any movement entering b from a carries it
            Func<long, long, double> lastLink = (a, b) =>
            {
                // The first matching movement decides. If no movement enters b from a, the link
                // costs 0. By time this charges Time only, without delay.
                for (int i = 0; i <= (PossMove?.Length ?? 0) - 1; i++)
                    if (PossMove[i].FromNode == a && PossMove[i].ThruNode == b)
                        return aByTime ? PossMove[i].Time : PossMove[i].Dist;
                return 0;
            };

            // states are links (from, to); the cost of reaching a link includes the link itself
            var cost = new Dictionary<(long, long), double>();
            var prev = new Dictionary<(long, long), (long, long)>();
            // Entries are ordered by cost, then by link, so links of equal cost stay distinct.
            // Removing an entry needs the exact cost it was queued with.
            var queue = new SortedSet<(double Cost, long From, long To)>();
            for (int i = 0; i <= (PossMove?.Length ?? 0) - 1; i++)
            {
                if (PossMove[i].FromNode != aFromNode)
                    continue;
                var link = (PossMove[i].FromNode, PossMove[i].ThruNode);
                double c = linkCost(PossMove[i]);
                if (!cost.TryGetValue(link, out double old) || c < old)
                {
                    // If the link is not yet queued, nothing matches and nothing is removed.
                    queue.Remove((old, link.Item1, link.Item2));
                    cost[link] = c;
                    queue.Add((c, link.Item1, link.Item2));
                }
            }

            (long, long)? best = null;
            double bestCost = double.MaxValue;
            while (queue.Count > 0)
            {
                var cur = queue.Min;
                queue.Remove(cur);
                // With non-negative costs, nothing left in the queue can beat the best complete
                // route found so far.
                if (cur.Cost >= bestCost)
                    break;
                // The queue only holds entries when PossMove is set, so no null check is needed
                // here.
                for (int i = 0; i <= PossMove.Length - 1; i++)
                {
                    PossibleMovements m = PossMove[i];
                    if (m.FromNode != cur.From || m.ThruNode != cur.To)
                        continue;
                    var next = (m.ThruNode, m.ToNode);
                    // A movement that returns to the node it came from is a U-turn and pays
                    // MovementPenalty.
                    double c = cur.Cost + (m.ToNode == m.FromNode ? MovementPenalty : 0);
                    // A link into aToNode ends a route. It is never queued, and its predecessor is
                    // only recorded when the route improves on the best.
                    if (m.ToNode == aToNode)
                    {
                        c += lastLink(m.ThruNode, m.ToNode);
                        if (c < bestCost)
                        {
                            bestCost = c;
                            best = next;
                            prev[next] = (cur.From, cur.To);
                        }
                        continue;
                    }
                    double nextCost = c + NextLinkCost(m.ThruNode, m.ToNode, aByTime);
                    // Only a strictly cheaper way into a link replaces the one already held.
                    if (cost.TryGetValue(next, out double old) && old <= nextCost)
                        continue;
                    if (cost.ContainsKey(next))
                        queue.Remove((old, next.Item1, next.Item2));
                    cost[next] = nextCost;
                    prev[next] = (cur.From, cur.To);
                    queue.Add((nextCost, next.Item1, next.Item2));
                }
            }
            if (best == null)
                return new long[0];

            // The walk back starts at aToNode and adds each link's from-node. It ends at a seed
            // link, which has no predecessor. For links (A,B), (B,C), (C,D) it gives D, C, B, A,
            // which is then reversed.
            var path = new List<long> { best.Value.Item2 };
            var step = best.Value;
            while (true)
            {
                path.Add(step.Item1);
                if (!prev.TryGetValue(step, out var before))
                    break;
                step = before;
            }
            path.Reverse();
            return path.ToArray();
        }

        // The cost of driving the link from a into b (the movements through b carry it).
        private double NextLinkCost(long a, long b, bool aByTime)
        {
            // The first movement out of the link decides. By time it includes delay. If b has no
            // movements out, the cost is 0.
            for (int i = 0; i <= (PossMove?.Length ?? 0) - 1; i++)
                if (PossMove[i].FromNode == a && PossMove[i].ThruNode == b)
                    return aByTime ? PossMove[i].Time + PossMove[i].delay : PossMove[i].Dist;
            return 0;
        }
    }
}
