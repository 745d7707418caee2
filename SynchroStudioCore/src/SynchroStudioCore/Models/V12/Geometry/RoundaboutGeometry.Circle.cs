using System;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

// The circle of a roundabout node as TCircle and TCircleNodePathCurve draw it and run vehicles round it, from the
// node's roundabout settings (inside/outside radius, circle lanes) and its legs. Distances in tenths of the network
// units, as the node and link geometry keep them. Angles: a point at angle a is NodePoint + r * (sin a, cos a);
// vehicles go round with the angle decreasing, so a driver entering from a leg joins the circle on the decreasing
// side of the leg's angle and leaves on the other side. Per-leg values are arrays indexed by approach id.
namespace SynchroStudioCore.Models.V12.Geometry
{
    public partial class RoundaboutGeometry
    {
        /// <summary>
        /// Legs are ids 1 to 9. Slot 0 of every per-leg array stays at its default.
        /// </summary>
        private const int APPROACHES = 10;

        public int InsideRadius => mNode.mCircleInsideRadius * 10;

        /// <summary>
        /// Never below the inside radius, so CircleLaneWidth is never negative.
        /// </summary>
        public int OutsideRadius => Math.Max(mNode.mCircleOutsideRadius, mNode.mCircleInsideRadius) * 10;

        /// <summary>
        /// At least one lane, so the lane width and lane centre divisions never divide by zero.
        /// </summary>
        public int CircleLanesNumber => Math.Max(1, mNode.mCircleLanesNumber);

        /// <summary>
        /// Integer division, e.g. radii 3000 and 6000 with 2 lanes give 1500.
        /// </summary>
        public int CircleLaneWidth => (OutsideRadius - InsideRadius) / CircleLanesNumber;

        // Radius of the middle of a circle lane, lane 0 the inside one (lanes past the last are the bypass lanes outside).
        public int CircleLaneCenterRadius(int lane)
        {
            // With radii 3000 to 6000 and 2 lanes, lane 0 is 3750 and lane 1 is 5250. Lane 2 is
            // 6750, which lies outside the circle.
            return (int)Math.Round(InsideRadius + (double)(OutsideRadius - InsideRadius) * (lane * 2 + 1) / (CircleLanesNumber * 2));
        }

        // Angle of each leg: the direction of the adjacent node seen from this node.
        public double[] AngleFromAdjacentNode
        {
            get
            {
                double[] angles = new double[APPROACHES];
                for (int a = 1; a < APPROACHES; a++)
                {
                    CoreNode far = mNode.GetApproach(a) != null ? (mNode.GetNodeNet() as CoreNetwork)?.NetNode(mNode.GetAdjacentNodeId(a)) : null;
                    if (far != null)
                        angles[a] = Math.Atan2(far.mCNodePoint.x - mNode.mCNodePoint.x, far.mCNodePoint.y - mNode.mCNodePoint.y);
                }
                return angles;
            }
        }

        // Where the entering lanes of each leg join the circle (middle of the entry, on the circle lanes' middle).
        public double[] EntryPointArcAngle => LegArcAngles(CircleLaneCenterRadius(CircleLanesNumber - 1), false, false);

        // Where the lanes leaving by each leg leave the circle.
        public double[] ExitPointArcAngle => LegArcAngles(CircleLaneCenterRadius(CircleLanesNumber - 1), true, false);

        public double CircleExitAngle(int approachId)
        {
            // Recomputes every leg's angle on each call.
            return ExitPointArcAngle[approachId];
        }

        // The outer curb meets the entry's right curb and the exit's left curb of each leg.
        public PointInfo[] RightCurbeArcPoint => ArcPoints(LegArcAngles(OutsideRadius, false, true), OutsideRadius);

        public PointInfo[] LeftCurbeArcPoint => ArcPoints(LegArcAngles(OutsideRadius, true, true), OutsideRadius);

        // Radius of the outer curb arc that runs from each leg to the next one.
        public int[] LinkOutRadius
        {
            get
            {
                int[] radii = new int[APPROACHES];
                for (int a = 1; a < APPROACHES; a++)
                    radii[a] = mNode.GetApproach(a) != null ? OutsideRadius : 0;
                return radii;
            }
        }

        // A free (not yielding) right-turn bypass: its lanes run straight to the next leg's exit.
        public bool[] IsRightDirect => ByLeg(app => app.mRightChannelType >= GrapHelpUnitUnit.RT_CHANNELIZED_FREE && RightTurnLanes(app) > 0);

        // A yielding right-turn bypass: its lanes share the next leg's exit with the circle's traffic.
        public bool[] BypassLaneIsShared => ByLeg(app => app.mRightChannelType == GrapHelpUnitUnit.RT_CHANNELIZED_YIELD && RightTurnLanes(app) > 0);

        // The first leg a vehicle entering from a leg passes (the next leg on its right that has a link leaving).
        public int[] RightDirectAppId
        {
            get
            {
                int[] ids = new int[APPROACHES];
                for (int a = 1; a < APPROACHES; a++)
                    ids[a] = mNode.GetApproach(a) != null ? FindNeighborLinkId(a, SIM_LeftRightTypeEnum.SIM_RIGHT) : 0;
                return ids;
            }
        }

        // The leg's axis towards the node: from the adjacent node to this node.
        public void GetApproachDraftExitLine(int approachId, ref LineInfo line)
        {
            line.p1 = AdjacentNodePoint(approachId);
            line.p2 = NodePoint;
            linecalc6Unit.CalcLineInfo(ref line);
        }

        // The leg's axis leaving the node: from this node to the adjacent node.
        public void GetReverceApproachDraftEntryBaseline(int approachId, ref LineInfo line)
        {
            line.p1 = NodePoint;
            line.p2 = AdjacentNodePoint(approachId);
            linecalc6Unit.CalcLineInfo(ref line);
        }

        // Where an entry lane (counted from 1, the inside one) joins the circle: line from the point in the direction of travel.
        public void GetEntryCurvePoint(int approachId, int lane, bool simulation, ref LineInfo line, ref TCirclePathPoint pathPoint)
        {
            // Entry lanes count from 1, circle lanes from 0.
            CurvePoint(EntryPointArcAngle[approachId], lane - 1, ref line, ref pathPoint);
        }

        // Where a circle lane (counted from 0, the inside one) leaves the circle for the leg: line from the point in the direction of travel.
        public void GetExitCurvePoint(int approachId, int lane, bool simulation, ref LineInfo line, ref TCirclePathPoint pathPoint)
        {
            CurvePoint(ExitPointArcAngle[approachId], lane, ref line, ref pathPoint);
        }

        // An entering vehicle waits at its entry point; a circling vehicle that gives way to it waits one lane width before.
        public double GetEntryWaitAngle(int approachId, int lane)
        {
            return EntryPointArcAngle[approachId];
        }

        public double GetCircleWaitAngle(int approachId, int lane)
        {
            // Adding to the angle moves against travel, so the point comes before the entry. For
            // example, lane width 1500 at radius 3750 is 0.4 rad. Max(1, ...) guards a zero
            // radius.
            return Modulate(EntryPointArcAngle[approachId] + (double)CircleLaneWidth / Math.Max(1, CircleLaneCenterRadius(lane)));
        }

        private void CurvePoint(double angle, int lane, ref LineInfo line, ref TCirclePathPoint pathPoint)
        {
            int radius = CircleLaneCenterRadius(lane);
            line.p1 = ArcPoint(angle, radius);
            line.p2 = line.p1;
            // (cos a, -sin a) is the direction of increasing angle, so travel is its negative. The
            // second point lies a quarter radius along it.
            line.x2 -= (int)Math.Round(Math.Cos(angle) * radius / 4);
            line.y2 += (int)Math.Round(Math.Sin(angle) * radius / 4);
            linecalc6Unit.CalcLineInfo(ref line);
            pathPoint.radius = radius;
            pathPoint.mArcAngle = angle;
            pathPoint.mCircleCurvePointLane = lane;
            pathPoint.mCurveStation = 0;
        }

        // Each leg's angle moved to the side of its entry (decreasing) or exit (increasing) by the half width of the lanes
        // (the whole width at the curb) seen at the radius.
        private double[] LegArcAngles(int radius, bool exit, bool curb)
        {
            // Read once because the property rebuilds its array on each access.
            double[] legs = AngleFromAdjacentNode;
            double[] angles = new double[APPROACHES];
            for (int a = 1; a < APPROACHES; a++)
            {
                if (mNode.GetApproach(a) == null)
                    continue;
                LinkGeometry link = exit ? GetReverseLink(a) : GetLink(a);
                // Stop-bar feet times 10 give tenths. Half the width is used to reach the middle
                // of the lanes; the full width is used at the curb.
                double offset = (link?.GetStopBarLength() ?? 0) * 10.0 / (curb ? 1 : 2);
                // asin(offset / r) is the angle at which a point at that offset from the leg axis
                // lies on the circle. Min(1) caps the result at π/2 when the offset exceeds the
                // radius.
                double side = Math.Asin(Math.Min(1.0, offset / Math.Max(1, radius)));
                angles[a] = Modulate(exit ? legs[a] + side : legs[a] - side);
            }
            return angles;
        }

        private PointInfo[] ArcPoints(double[] angles, int radius)
        {
            PointInfo[] pts = new PointInfo[APPROACHES];
            for (int a = 1; a < APPROACHES; a++)
                if (mNode.GetApproach(a) != null)
                    pts[a] = ArcPoint(angles[a], radius);
            return pts;
        }

        private PointInfo ArcPoint(double angle, int radius)
        {
            PointInfo pt = NodePoint;
            pt.x += (int)Math.Round(radius * Math.Sin(angle));
            pt.y += (int)Math.Round(radius * Math.Cos(angle));
            return pt;
        }

        private PointInfo AdjacentNodePoint(int approachId)
        {
            CoreNode far = (mNode.GetNodeNet() as CoreNetwork)?.NetNode(mNode.GetAdjacentNodeId(approachId));
            if (far == null)
                return ArcPoint(AngleFromAdjacentNode[approachId], OutsideRadius * 2);
            PointInfo pt;
            pt.x = far.mCNodePoint.x * 10;
            pt.y = far.mCNodePoint.y * 10;
            // Uses this node's elevation, not the far node's, so the axis stays level.
            pt.z = NodeElevation;
            return pt;
        }

        private bool[] ByLeg(Func<CoreApproach, bool> test)
        {
            bool[] values = new bool[APPROACHES];
            for (int a = 1; a < APPROACHES; a++)
                values[a] = mNode.GetApproach(a) is CoreApproach app && test(app);
            return values;
        }

        private static int RightTurnLanes(CoreApproach app)
        {
            return app.lngrps[(int)DirectionEnum.LN_RIGHT_TURN]?.mLaneGroupLanesNumber ?? 0;
        }

        private static double Modulate(double angle)
        {
            // Wraps the angle into (-π, π], e.g. 3.5 becomes about -2.78.
            while (angle > Math.PI)
                angle -= Math.PI * 2;
            while (angle <= -Math.PI)
                angle += Math.PI * 2;
            return angle;
        }
    }
}
