using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioTests.HCM;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // The roundabout circle as SimTraffic's TCircle draws it and runs vehicles round it: lane radii from the node's
    // inside/outside radius, the legs' angles, and the entry/exit points on either side of a leg.
    public class RoundaboutGeometryTests
    {
        [Fact]
        public void TwoLaneCircle_LaneRadiiAndEntryExitSidesOfTheLeg()
        {
            var net = new CoreNetwork(null);
            CoreUnsig node = FourLegNode.Build(net);
            node.mCircleInsideRadius = 40;
            node.mCircleOutsideRadius = 70;
            node.mCircleLanesNumber = 2;
            FourLegNode.Volumes(node, FourLegNode.SB, 50, 200, 50);
            node.GetLG(FourLegNode.SB, DirectionEnum.LN_THRU).mLaneWidth = 12;
            var circle = new RoundaboutGeometry(node);

            // tenths of feet: two 15 ft lanes, the inside lane's middle 7.5 ft out from the inside radius
            Assert.Equal(150, circle.CircleLaneWidth);
            Assert.Equal(475, circle.CircleLaneCenterRadius(0));
            // the south-bound leg comes from node 5 to the north (angle 0), the west-bound one from the east
            Assert.Equal(0, circle.AngleFromAdjacentNode[FourLegNode.SB], 6);
            Assert.Equal(Math.PI / 2, circle.AngleFromAdjacentNode[FourLegNode.WB], 6);
            // vehicles go round with the angle decreasing: they join on the decreasing side of the leg, leave on the other
            Assert.True(circle.EntryPointArcAngle[FourLegNode.SB] < 0);
            Assert.True(circle.ExitPointArcAngle[FourLegNode.SB] > circle.EntryPointArcAngle[FourLegNode.SB]);

            // the outside lane's entry point lies on that lane's middle, at the entry angle
            LineInfo line = default;
            TCirclePathPoint point = default;
            circle.GetEntryCurvePoint(FourLegNode.SB, 2, true, ref line, ref point);
            Assert.Equal(circle.CircleLaneCenterRadius(1), point.radius);
            Assert.Equal(point.radius, Math.Sqrt((double)line.x1 * line.x1 + (double)line.y1 * line.y1), 0);
            Assert.Equal(circle.EntryPointArcAngle[FourLegNode.SB], point.mArcAngle, 6);
        }

        // The vehicle record of a vehicle on the circle is taken from the heap of its instance size, which holds its fields.
        [Fact]
        public void CircleVehicleRecordIsAllocatedAtItsInstanceSize()
        {
            var block = (ArraySegment<byte>)new TVehInfo().NewInstance();
            Assert.True(block.Count >= 9 * 4 + 4 * 1 + 2 * 8, block.Count.ToString());
        }
    }
}
