/*
 * Builds a three-signal east-west street and checks the node order and approach ids that
 * TArtList.BuildArterialList produces from the middle signal, and that a change of zone ends the
 * list.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using Xunit;

namespace SynchroStudioTests.TimeSpace
{
    // TArtList.BuildArterialList, the intersections of the time-space diagram's arterial: three signals on an
    // east-west street (1 west, 2 middle, 3 east), the list follows it both ways from node 2 and stops at the zone.
    public class ArterialListTests
    {
        private static TArtList Build(string zone, string zoneOfNode1)
        {
            var net = new SynNetwork(null, false);
            for (int i = 1; i <= 3; i++)
            {
                // Signals sit 1000 apart at x 0, 1000 and 2000; only node 1 may get a different
                // zone.
                net.BuildNode(eObjType.OT_SIGNAL, i).mCNodePoint = new PointInfo { x = (i - 1) * 1000, y = 0 };
            }
            net.NetNode(1).mNodeZone = zoneOfNode1;
            net.NetNode(2).mNodeZone = zone;
            net.NetNode(3).mNodeZone = zone;
            for (int i = 1; i <= 2; i++)
            {
                net.NetNode(i).AddApproachFromNode(i + 1, 0, true);
                net.NetNode(i + 1).AddApproachFromNode(i, 0, true);
            }
            var list = new TArtList(net);
            // The search starts at node 2 on its approach from node 3, with the zone as the last
            // argument.
            list.BuildArterialList(2, net.NetNode(2).FindApproachIdFromNode(3), string.Empty, zone);
            return list;
        }

        [Fact]
        public void FollowsTheStreetBothWaysWithinTheZone()
        {
            TArtList list = Build(string.Empty, string.Empty);
            // Index 0 is the east end, so the list runs 3, 2, 1; at node 2 the backward approach
            // is the one from node 1 and the forward one is from node 3.
            Assert.Equal(new[] { 3, 2, 1 }, new[] { list.GetArterialNode(0).mNodeId, list.GetArterialNode(1).mNodeId, list.GetArterialNode(2).mNodeId });
            Assert.Equal(list.GetArterialNode(1).FindApproachIdFromNode(1), list.GetNodeArterialBackwardAppId(1));
            Assert.Equal(list.GetArterialNode(1).FindApproachIdFromNode(3), list.GetNodeArterialForwardAppId(1));

            // With zone A and node 1 in B, node 1 is left out and two nodes remain.
            Assert.Equal(2, Build("A", "B").Count);
        }
    }
}
