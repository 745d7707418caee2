using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using Xunit;

namespace SynchroStudioTests.Maps
{
    // The map window's edits on the network (SynNetwork.AddLine, IsPointOnLink, DeleteLink, DeleteNode), as its
    // Add Link tool, a click on a link and the Delete buttons run them.
    public class MapEditTests
    {
        private static PointInfo Pt(int x, int y) => new PointInfo { x = x, y = y };

        [Fact]
        public void LinksDrawnOnTheMapAreFoundClickedAndDeleted()
        {
            var net = new SynNetwork(null, false);
            net.AddLine(new LineInfo { x1 = 0, y1 = 0, x2 = 1000, y2 = 0 }, false);
            net.AddLine(new LineInfo { x1 = 1000, y1 = 0, x2 = 1000, y2 = 1000 }, false);

            // the second line starts on the first one's end node: three nodes, the middle one with two legs
            Assert.Equal(3, net.mMaxNodeId);
            // NodeInPoint gives the id of the node at a point, or 0 where there is none.
            int mid = net.NodeInPoint(Pt(1000, 0));
            Assert.Equal(2, net.NetNode(mid).NumberOfNotNilApproaches());
            Assert.Equal(0, net.GetTimesIn());

            int node = 0, appr = 0;
            PointInfo sel = default;
            // A click 10 units off the link still hits it. sel is the point on the link, (500, 0).
            Assert.True(net.IsPointOnLink(Pt(500, 10), ref node, ref appr, ref sel));
            Assert.Equal(500, sel.x);
            Assert.Equal(0, sel.y);
            // 500 units off is too far to hit the link.
            Assert.False(net.IsPointOnLink(Pt(500, 500), ref node, ref appr, ref sel));

            int west = net.NodeInPoint(Pt(0, 0));
            // A link is named by its node and that node's approach index toward the other end.
            // Deleting it removes the leg at both ends.
            net.DeleteLink(west, net.NetNode(west).FindApproachIdFromNode(mid));
            Assert.Equal(0, net.NetNode(west).NumberOfNotNilApproaches());
            Assert.Equal(1, net.NetNode(mid).NumberOfNotNilApproaches());

            int north = net.NodeInPoint(Pt(1000, 1000));
            // Deleting a node also removes its link, so mid is left with no legs.
            net.DeleteNode(north, false);
            Assert.Null(net.NetNode(north));
            Assert.Equal(0, net.NetNode(mid).NumberOfNotNilApproaches());
        }
    
        // Transform Map: the clicked point goes to the coordinates entered, the whole network with it.
        [Fact]
        public void TransformMovesTheNetworkSoTheClickedPointLandsOnTheEnteredOne()
        {
            var net = new SynNetwork(null, false);
            net.AddLine(new LineInfo { x1 = 0, y1 = 0, x2 = 1000, y2 = 0 }, false);

            // The offset is (+4000, +3000), so the node at (0, 0) goes to (4000, 3000).
            net.TransformNetwork(Pt(1000, 0), Pt(5000, 3000));

            Assert.True(net.NodeInPoint(Pt(4000, 3000)) > 0);
            Assert.True(net.NodeInPoint(Pt(5000, 3000)) > 0);
            Assert.Equal(0, net.NodeInPoint(Pt(0, 0)));
        }
    }
}
