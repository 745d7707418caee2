using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioTests.HCM;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // SimTraffic's link geometry (LinkGeometry, which holds the LinkUnit-only members), as the links of the graphical
    // network compute it in steps: widths, the left curb between the node points, then the link's path and lanes.
    public class LinkGeometryTests
    {
        [Fact]
        public void OneLaneLink_WidthsCurbAndLaneLine()
        {
            var net = new CoreNetwork(null);
            CoreUnsig node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, FourLegNode.EB, 50, 200, 50);

            // one geometry per node and leg, kept between the steps
            LinkGeometry link = node.geometry.GetLink(FourLegNode.EB);
            // The geometry found again through the network's node is the same object, so what one
            // step sets the next step reads.
            Assert.Same(link, net.NetNode(1).geometry.GetLink(FourLegNode.EB));
            Assert.Equal(1, link.LinkLanesNumberAtExit);

            // The steps run in this order; the lane paths use the widths and curbs set before
            // them.
            link.SetMedian2();
            link.SetWidth();
            link.SetMedian3();
            link.MakeLinkLanePaths();

            // 12 ft lane (tenths of feet); the link runs the 1000 ft from node 2 (west) to node 1
            LaneGeometry lane = link.GetLane(0);
            Assert.Equal(120, lane.Width);
            Assert.Equal(120, link.TotalLanesWidth);
            // 1000 ft in tenths of feet.
            Assert.Equal(10000, link.LinkLength);
            Assert.Equal(link.LinkLength, lane.LaneLength);
            // the lane's line lies half a lane to the right of the left curb, at both ends of the link
            Assert.Equal(60, lane.Offset);
            Assert.Equal(60, Math.Round(Distance(lane.LaneExitPoint, link.LeftCurbAtDownNode)));
            Assert.Equal(60, Math.Round(Distance(lane.LaneEntryPoint, link.LeftCurbAtUpNode)));
        }

        private static double Distance(SynchroStudioCore.Common.SupportClasses.PointInfo a, SynchroStudioCore.Common.SupportClasses.PointInfo b)
        {
            // Straight-line distance, in the same tenths of feet as the points.
            return Math.Sqrt(Math.Pow(a.x - b.x, 2) + Math.Pow(a.y - b.y, 2));
        }
    }
}
