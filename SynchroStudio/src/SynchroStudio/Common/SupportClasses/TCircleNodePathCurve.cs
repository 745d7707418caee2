/*
 * Draws a roundabout vehicle path, finds points on it and sets vehicle speeds along it; the path
 * runs from an entry Bezier, through a chain of circle points, to a lane curve Bezier. Each circle
 * point holds a curve station, an arc angle, a radius and a circle lane. Angle and radius are
 * interpolated linearly against station, and an angle f maps to NodePoint plus (r sin f, r cos f).
 * GetVehPathSpeed first fills the shared CircleVehInfo.gTempVehInfo through GetCirclePathVehInfo,
 * then reads it against every other vehicle on the circle node, so that call must come first.
 */
using SynchroStudio.Graphics;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Enums.V12;
using SynchroStudioCore.Models.V12.Geometry;

using System;

namespace SynchroStudio.Common.SupportClasses
{
    public class TCircleNodePathCurve : TNodePathCurve
    {
        /// <summary>
        /// Casts the base geometry, so it throws InvalidCastException if the base holds any other
        /// geometry type; every member below reads through this property.
        /// </summary>
        public new RoundaboutPathCurveGeometry Geometry => (RoundaboutPathCurveGeometry)base.Geometry;

        public TCircleNodePathCurve(TLane lane, int curveId) : base(lane, curveId)
        {
        }

        /// <summary>
        /// Emits nothing unless z equals the path elevation, so a caller drawing several levels
        /// gets each path only at its own level. Otherwise it adds the entry Bezier when that has
        /// length, then the circle part as short straight lines, and always the lane curve Bezier,
        /// all on the curves layer.
        /// </summary>
        public override void AddLaneCurveToScene(Scene scene, int z)
        {
            double ha = 0, f = 0;
            int len = 0;
            var p1 = new PointInfo();
            var pt = new PointInfo();
            double r = 0;
            if (z != Geometry.Elevation)
            {
                return;
            }

            if (Geometry.CircleEntryCurveDistance > 0)
            {
                scene.AddBezier(NetManagerHelper.gNetManager.mLayers[(int)TRuntimeLayer.rlCurves], -2, 0,
                    Geometry.EntryBezPts);
            }

            // With no circle distance only the two Bezier curves are drawn.
            if (Geometry.CircleDistance > 0)
            {
                // Segments run from point i to point i+1 for i up to LaneChanges*2, so
                // LaneChanges*2+2 circle points are read.
                for (var i = 0; i <= Geometry.LaneChanges * 2; i++)
                {
                    // len is the integer station length of the segment and ha its angle sweep; the
                    // angle falls as the station grows, hence point i minus point i+1 before
                    // Modulate_0_2Pi.
                    len = Geometry.CirclePathPoints[i + 1].mCurveStation - Geometry.CirclePathPoints[i].mCurveStation;
                    ha = Geometry.CirclePathPoints[i].mArcAngle - Geometry.CirclePathPoints[i + 1].mArcAngle;
                    GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref ha);
                    if (len > 0)
                    {
                        // Samples every 10 station units; with len 35, j runs 0 to 3 at stations
                        // 0, 10, 20 and 30, and the last 5 units are closed by the line to the
                        // exact end point below.
                        for (var j = 0; j <= len / 10; j++)
                        {
                            // Angle and radius are both interpolated linearly over the segment, so
                            // a lane change between two points is drawn as a spiral from one
                            // radius to the other.
                            f = Geometry.CirclePathPoints[i].mArcAngle - ha * j * 10.0 / len;
                            r = Geometry.CirclePathPoints[i].radius + ((Geometry.CirclePathPoints[i + 1].radius - Geometry.CirclePathPoints[i].radius) * j * 10.0) / len;
                            // The first sample only sets a starting point; lines are drawn from
                            // the second sample on, each joining the previous sample to the
                            // current one.
                            if (j > 0)
                            {
                                p1 = pt;
                            }

                            // Sine gives x and cosine gives y about the node centre; coordinates
                            // are rounded to integers, with halves going to the nearest even
                            // value.
                            pt.x = (int)Math.Round(Convert.ToDouble(((NodeGeometry)Geometry.Owner).NodePoint.x + r * Math.Sin(f)),
                                MidpointRounding.ToEven);
                            pt.y = (int)Math.Round(Convert.ToDouble(((NodeGeometry)Geometry.Owner).NodePoint.y + r * Math.Cos(f)),
                                MidpointRounding.ToEven);
                            if (j > 0)
                            {
                                scene.AddLine(NetManagerHelper.gNetManager.mLayers[(int)TRuntimeLayer.rlCurves], -2, 0, p1, pt);
                            }
                        }

                        // After the samples, the last sample becomes the start and the exact end
                        // point, computed from point i+1 itself, becomes the end, so the segment
                        // reaches its join without a gap left by the 10-unit stepping.
                        p1 = pt;
                        pt.x = (int)Math.Round(Convert.ToDouble(((NodeGeometry)Geometry.Owner).NodePoint.x + Geometry.CirclePathPoints[i + 1].radius * Math.Sin(Geometry.CirclePathPoints[i + 1].mArcAngle)), MidpointRounding.ToEven);
                        pt.y = (int)Math.Round(Convert.ToDouble(((NodeGeometry)Geometry.Owner).NodePoint.y + Geometry.CirclePathPoints[i + 1].radius * Math.Cos(Geometry.CirclePathPoints[i + 1].mArcAngle)), MidpointRounding.ToEven);
                    }

                    // This closing line runs from the last sample to the segment end found above.
                    scene.AddLine(NetManagerHelper.gNetManager.mLayers[(int)TRuntimeLayer.rlCurves], -2, 0, p1, pt);
                }
            }

            scene.AddBezier(NetManagerHelper.gNetManager.mLayers[(int)TRuntimeLayer.rlCurves], -2, 0, Geometry.LaneCurveBezPts);
        }

        /// <summary>
        /// Returns the position and direction at distance dst, choosing the piece by dst1, measured
        /// so that 0 is the start of the lane curve Bezier and negative values lie before it. With
        /// CircleDistance 100 and CircleEntryCurveDistance 30: dst1 5 falls on the lane curve, -5
        /// on the circle, -110 on the entry Bezier at 20, and -140 on the entry straight at -10.
        /// </summary>
        public override void GetCurveUpPoint(double dst, ref PointInfoF pt, ref PointInfoF vec)
        {
            double ha = 0, f = 0, dst1 = 0, r = 0;
            int len = 0;
            var line = new LineInfo();
            StationInfoF se;
            se = new StationInfoF();
            int i = 0;
            dst1 = dst + Geometry.NodePathExitToLaneEntry + Geometry.CurveLength;
            // A path with no circle part always uses the lane curve, so negative dst1 values are
            // passed to the Bezier helpers unchanged.
            if (dst1 > 0 || Geometry.CircleDistance == 0)
            {
                LineCalcFloatUnitUnit.BezierPointIF(dst1, Geometry.LaneCurveBezPts, ref pt);
                LineCalcFloatUnitUnit.BezierVectorIF(dst1, Geometry.LaneCurveBezPts, ref vec);
                return;
            }

            // This test must precede the one below, since every dst1 under -(CircleDistance +
            // CircleEntryCurveDistance) is also under -CircleDistance.
            if (dst1 < -(Geometry.CircleDistance + Geometry.CircleEntryCurveDistance))
            {
                line.p1 = Geometry.EntryBezPts[0];
                line.p2 = Geometry.EntryBezPts[1];
                linecalc6Unit.CalcLineInfo(ref line);
                // The station is negative here, so the point is found at a negative station on the
                // line through the first two entry control points; vec is that line's direction,
                // not normalised.
                se.station = dst1 + Geometry.CircleDistance + Geometry.CircleEntryCurveDistance;
                se.offset = 0;
                LineCalcFloatUnitUnit.StationOffsetToPointIF(line, se, ref pt);
                vec.x = line.p2.x - line.p1.x;
                vec.y = line.p2.y - line.p1.y;
                vec.z = line.p2.z - line.p1.z;
                return;
            }

            if (dst1 < -Geometry.CircleDistance)
            {
                // Adding both distances makes the station 0 at the entry Bezier start; dst1 of
                // -110 with the numbers above gives 20.
                LineCalcFloatUnitUnit.BezierPointIF(dst1 + Geometry.CircleDistance + Geometry.CircleEntryCurveDistance,
                    Geometry.EntryBezPts, ref pt);
                LineCalcFloatUnitUnit.BezierVectorIF(dst1 + Geometry.CircleDistance + Geometry.CircleEntryCurveDistance,
                    Geometry.EntryBezPts, ref vec);
                return;
            }

            // The circle part uses the original dst shifted into circle-point stations, not dst1.
            dst += Geometry.SourceLaneEntryToDestLaneEntry;
            for (i = 0; i <= Geometry.LaneChanges * 2; i++)
            {
                // Takes the first segment whose end station reaches dst; the last segment also
                // takes any dst beyond its end, which is then extrapolated along that segment.
                if (dst <= Geometry.CirclePathPoints[i + 1].mCurveStation || i == Geometry.LaneChanges * 2)
                {
                    len = Geometry.CirclePathPoints[i + 1].mCurveStation - Geometry.CirclePathPoints[i].mCurveStation;
                    ha = Geometry.CirclePathPoints[i].mArcAngle - Geometry.CirclePathPoints[i + 1].mArcAngle;
                    GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref ha);
                    f = Geometry.CirclePathPoints[i].mArcAngle;
                    r = Geometry.CirclePathPoints[i].radius;
                    // A zero-length segment keeps point i's angle and radius, avoiding a division
                    // by len.
                    if (len > 0)
                    {
                        f = f - ha * (dst - Geometry.CirclePathPoints[i].mCurveStation) / len;
                        r = r + (Geometry.CirclePathPoints[i + 1].radius -
                             Geometry.CirclePathPoints[i].radius) *
                            (dst - Geometry.CirclePathPoints[i].mCurveStation) / len;
                    }

                    pt.x = Math.Round(Convert.ToDouble(((NodeGeometry)Geometry.Owner).NodePoint.x + r * Math.Sin(f)), MidpointRounding.ToEven);
                    pt.y = Math.Round(Convert.ToDouble(((NodeGeometry)Geometry.Owner).NodePoint.y + r * Math.Cos(f)), MidpointRounding.ToEven);
                    pt.z = ((NodeGeometry)Geometry.Owner).NodePoint.z;
                    // (-cos f, sin f) is the unit tangent of (sin f, cos f) with f falling, which
                    // matches the travel direction on the circle.
                    vec.x = -Math.Cos(f);
                    vec.y = Math.Sin(f);
                    vec.z = 0;
                    return;
                }
            }
        }

        /// <summary>
        /// Fills vn for a vehicle whose head is at path station sta: entry and exit flags for head
        /// and tail, its angle, its circle lane, and whether it is about to move to a higher lane.
        /// Segment 0 is everything up to point 0, segment k for k from 1 to LaneChanges*2 runs from
        /// point k-1 exclusive to point k inclusive, and the last segment covers everything past
        /// point LaneChanges*2, including the exit.
        /// </summary>
        public void GetCirclePathVehInfo(double sta, double speed, int length, TVehInfo vn)
        {
            // Shifts into circle-point stations; every flag, the lane change and the angle are
            // reset first so that values from an earlier use of vn cannot survive.
            sta += Geometry.SourceLaneEntryToDestLaneEntry;
            vn.bInExit = false;
            vn.bTailInExit = false;
            vn.bInEntry = false;
            vn.bTailInEntry = false;
            vn.mVehLaneChange = 0;
            vn.angle = Geometry.CirclePathPoints[0].mArcAngle;
            vn.mCircleEntryApproachId = Geometry.SourceApproachId;
            vn.mCircleExitApproachId = Geometry.ExitApproachId;
            if (sta <= Geometry.CirclePathPoints[0].mCurveStation)
            {
                vn.bInEntry = true;
            }

            // The tail is length behind the head, so a vehicle 40 long with its head 30 past point
            // 0 still has its tail in the entry.
            if (sta - length <= Geometry.CirclePathPoints[0].mCurveStation)
            {
                vn.bTailInEntry = true;
            }

            for (var i = 0; i <= Geometry.LaneChanges * 2 + 1; i++)
            {
                bool onSegment;
                if (i == 0)
                {
                    onSegment = sta <= Geometry.CirclePathPoints[0].mCurveStation;
                }
                else if (i == Geometry.LaneChanges * 2 + 1)
                {
                    onSegment = sta > Geometry.CirclePathPoints[i - 1].mCurveStation;
                    // Past the last point the head is in the exit; the tail counts as in the exit
                    // once the head is a full length beyond that point.
                    if (onSegment && sta >= Geometry.CirclePathPoints[i].mCurveStation)
                    {
                        vn.bInExit = true;
                        if (sta >= Geometry.CirclePathPoints[i].mCurveStation + length)
                        {
                            vn.bTailInExit = true;
                        }
                    }
                }
                else
                {
                    onSegment = sta > Geometry.CirclePathPoints[i - 1].mCurveStation && sta <= Geometry.CirclePathPoints[i].mCurveStation;
                }

                if (!onSegment)
                {
                    continue;
                }

                // The angle is extrapolated back from point i by arc length over radius, and it
                // grows as the station falls; a head 20 short of point i at radius 40 sits 0.5
                // radians above point i's angle.
                vn.angle = Geometry.CirclePathPoints[i].mArcAngle + (Geometry.CirclePathPoints[i].mCurveStation - sta)
                                  / Geometry.CirclePathPoints[i].radius;
                GrapHelpUnitUnit.Modulate_Pi_Pi(SynchroDesktopSession.ProjectModel, ref vn.angle);
                // A head exactly on point i takes that point's lane, while one short of it is
                // still in point i-1's lane, and a higher lane at point i then marks a lane
                // change. In segment 0 there is no earlier point, so the lane stays that of point
                // 0.
                vn.mVehListItemLane = Geometry.CirclePathPoints[i].mCircleCurvePointLane;
                if (i <= 0)
                {
                    break;
                }

                if (sta < Geometry.CirclePathPoints[i].mCurveStation)
                {
                    vn.mVehListItemLane = Geometry.CirclePathPoints[i - 1].mCircleCurvePointLane;
                }

                if (Geometry.CirclePathPoints[i].mCircleCurvePointLane > vn.mVehListItemLane)
                {
                    vn.mVehLaneChange = 1;
                }

                break;
            }

            // Looks ahead by speed times three, rounded half to even, and flags a lane change if
            // the segment reached there is on a higher lane than the current one; this pass can
            // set mVehLaneChange but never clears it.
            sta += Math.Round(speed * 3.0, MidpointRounding.ToEven);
            for (var i = 0; i <= Geometry.LaneChanges * 2 + 1; i++)
            {
                bool onSegment;
                if (i == 0)
                {
                    onSegment = sta <= Geometry.CirclePathPoints[0].mCurveStation;
                }
                else if (i == Geometry.LaneChanges * 2 + 1)
                {
                    onSegment = sta > Geometry.CirclePathPoints[i - 1].mCurveStation;
                }
                else
                {
                    onSegment = sta > Geometry.CirclePathPoints[i - 1].mCurveStation && sta <= Geometry.CirclePathPoints[i].mCurveStation;
                }

                if (!onSegment)
                {
                    continue;
                }

                if (Geometry.CirclePathPoints[i].mCircleCurvePointLane <= vn.mVehListItemLane)
                {
                    break;
                }

                vn.mVehLaneChange = 1;
                return;
            }
        }

        /// <summary>
        /// Returns the highest speed allowed for veh at path distance dist. It starts from the node
        /// speed limit and lowers it for circle vehicles ahead and for a crosswalk before the exit,
        /// returning early once the limit is at or below minSpeed, since no later check can raise
        /// it.
        /// </summary>
        public override double GetVehPathSpeed(TVehicle veh, int tn, double dist, double minSpeed)
        {
            double MasterMaxSpeed, tempDistance, PosAngle, BeginTime;
            int GapTime = 0, PedBlock = 0, AllowPed = 0;
            int AppConflictId;
            TVehInfo someveh;
            // The node is looked up by the owner's node id and cast to TCircle, which fails for
            // any other node type.
            var Node = (TCircle)NetManagerHelper.gNetManager.mNodes[Geometry.Owner.Node.mNodeId];
            MasterMaxSpeed = Node.speedLimit;
            // Fills the shared gTempVehInfo, which every comparison below reads as this vehicle's
            // state; tn is only passed on to the pedestrian check.
            GetCirclePathVehInfo(dist, veh.mVehSpeed, veh.mVehLength, CircleVehInfo.gTempVehInfo);
            // The scan window is an angle at the inside radius covering the distance of speed
            // times three plus gMaxLength10.
            var mMaxAngle = (veh.mVehSpeed * 3.0 + SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10) /
                            Geometry.Owner.InsideRadius;
            // PosAngle here is the angle still to go before this path's exit, plus a margin of
            // gMaxLength10 at the inside radius. It is floored at pi while entering and capped at
            // 1.8 pi on the circle, then bounds the scan window.
            PosAngle = CircleVehInfo.gTempVehInfo.angle - Geometry.Owner.CircleExitAngle(Geometry.ExitApproachId);
            GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref PosAngle);
            PosAngle += (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10 /
                        Geometry.Owner.InsideRadius;
            if (CircleVehInfo.gTempVehInfo.bInEntry)
            {
                PosAngle = Math.Max(PosAngle, Math.PI);
            }
            else
            {
                PosAngle = Math.Min(PosAngle, Math.PI * 1.8);
            }

            mMaxAngle = Math.Min(mMaxAngle, PosAngle);
            // Leader gaps are measured at the centre radius of this vehicle's current circle lane.
            var mLaneCenterRadius =
                Geometry.Owner.CircleLaneCenterRadius(CircleVehInfo.gTempVehInfo.mVehListItemLane);
            for (var i = 0; i <= Node.mCircleVehList.Count - 1; i++)
            {
                someveh = Node.mCircleVehList.GetListVehInfo(i);
                if (someveh.vehID != veh.mVehicleId)
                {
                    // Positive PosAngle means the other vehicle is ahead, since angles fall in the
                    // travel direction. Vehicles behind or outside the window are ignored, and one
                    // at exactly the same angle counts only if its lane is no lower than this one.
                    PosAngle = CircleVehInfo.gTempVehInfo.angle - someveh.angle;
                    GrapHelpUnitUnit.Modulate_Pi_Pi(SynchroDesktopSession.ProjectModel, ref PosAngle);
                    if (PosAngle != 0 || CircleVehInfo.gTempVehInfo.mVehListItemLane <= someveh.mVehListItemLane)
                    {
                        if (!(PosAngle < 0) && !(PosAngle > mMaxAngle))
                        {
                            // Vehicles still entering from the approach that this path exits to
                            // are ignored.
                            if (someveh.mCircleEntryApproachId != Geometry.ExitApproachId || !someveh.bTailInEntry)
                            {
                                var flag2 = false;

                                // A vehicle heading to the same exit and already on this path's
                                // destination lane is kept as a leader without the lane and
                                // approach filters below.
                                if (CircleVehInfo.gTempVehInfo.mCircleExitApproachId ==
                                    someveh.mCircleExitApproachId &&
                                    Geometry.DestinLaneId ==
                                    NetManagerHelper.gNetManager.GetNetworkVehicle(someveh.vehID).mCurLaneId)
                                {
                                    flag2 = true;
                                }

                                if (!flag2)
                                {
                                    // For a vehicle still partly in its entry: if both enter from
                                    // one approach, only the same lane counts; from different
                                    // approaches, only a lane above this lane plus its pending
                                    // change counts. If this vehicle is on the circle, the other
                                    // counts when its lane is that high, or when this path exits
                                    // at the approach after the other's entry, unless that
                                    // approach is the other's own exit.
                                    if (someveh.bTailInEntry)
                                    {
                                        if (CircleVehInfo.gTempVehInfo.bInEntry)
                                        {
                                            if (someveh.mCircleEntryApproachId ==
                                                CircleVehInfo.gTempVehInfo.mCircleEntryApproachId)
                                            {
                                                if (someveh.mVehListItemLane !=
                                                    CircleVehInfo.gTempVehInfo.mVehListItemLane)
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (CircleVehInfo.gTempVehInfo.mVehListItemLane +
                                                    CircleVehInfo.gTempVehInfo.mVehLaneChange >=
                                                    someveh.mVehListItemLane)
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            AppConflictId =
                                                Node.NextDirectApproachId(someveh.mCircleEntryApproachId);
                                            if (AppConflictId == someveh.mCircleExitApproachId)
                                            {
                                                AppConflictId = 0;
                                            }

                                            if (CircleVehInfo.gTempVehInfo.mCircleExitApproachId != AppConflictId &&
                                                CircleVehInfo.gTempVehInfo.mVehListItemLane +
                                                CircleVehInfo.gTempVehInfo.mVehLaneChange >=
                                                someveh.mVehListItemLane)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // For a vehicle on the circle while this one is entering,
                                        // it is ignored if it leaves at the approach after this
                                        // entry, unless that is this path's exit. It is also
                                        // ignored if this lane exceeds its lane plus its pending
                                        // change. It is kept only if its lane is above this one
                                        // and at least CircleLanesNumber.
                                        if (CircleVehInfo.gTempVehInfo.bInEntry)
                                        {
                                            AppConflictId = Node.NextDirectApproachId(CircleVehInfo.gTempVehInfo
                                                .mCircleEntryApproachId);
                                            if (AppConflictId == CircleVehInfo.gTempVehInfo.mCircleExitApproachId)
                                            {
                                                AppConflictId = 0;
                                            }

                                            if (someveh.mCircleExitApproachId == AppConflictId)
                                            {
                                                continue;
                                            }

                                            if (CircleVehInfo.gTempVehInfo.mVehListItemLane >
                                                someveh.mVehListItemLane + someveh.mVehLaneChange)
                                            {
                                                continue;
                                            }

                                            if (CircleVehInfo.gTempVehInfo.mVehListItemLane >=
                                                someveh.mVehListItemLane ||
                                                someveh.mVehListItemLane <
                                                Geometry.Owner.CircleLanesNumber)
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // With both on the circle, the other counts only if
                                            // this lane plus its pending change equals the other's
                                            // lane, or this lane equals the other's lane plus its
                                            // pending change; with no changes pending, that means
                                            // the same lane.
                                            if (CircleVehInfo.gTempVehInfo.mVehListItemLane +
                                                CircleVehInfo.gTempVehInfo.mVehLaneChange !=
                                                someveh.mVehListItemLane &&
                                                CircleVehInfo.gTempVehInfo.mVehListItemLane !=
                                                someveh.mVehListItemLane + someveh.mVehLaneChange)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }

                                // && binds tighter than ||, so once this path is in its exit, only
                                // a vehicle bound for the same exit counts, and only while this
                                // vehicle is not also entering; below, a vehicle whose tail has
                                // left into a different exit is dropped.
                                if (!CircleVehInfo.gTempVehInfo.bInExit || CircleVehInfo.gTempVehInfo.mCircleExitApproachId ==
                                    someveh.mCircleExitApproachId && !CircleVehInfo.gTempVehInfo.bInEntry)
                                {
                                    if (!someveh.bTailInExit ||
                                        CircleVehInfo.gTempVehInfo.mCircleExitApproachId ==
                                        someveh.mCircleExitApproachId)
                                    {
                                        // An entering vehicle facing one that is leaving at this
                                        // entry approach gets 2 pi added to a short angle, so the
                                        // gap is measured a full turn further.
                                        if (CircleVehInfo.gTempVehInfo.bInEntry && someveh.bInExit &&
                                            CircleVehInfo.gTempVehInfo.mCircleEntryApproachId ==
                                            someveh.mCircleExitApproachId && PosAngle < Math.PI)
                                        {
                                            PosAngle += Math.PI * 2;
                                        }

                                        var targetspeed1 = someveh.speed;
                                        // The gap is arc length at this lane's centre radius, less
                                        // the leader's length and gIntervalBetweenVehs10, rounded
                                        // half to even; angle 0.5 at radius 40, length 5 and
                                        // spacing 3 gives 12.
                                        tempDistance = Math.Round(
                                            PosAngle * mLaneCenterRadius - someveh.length -
                                            SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10,
                                            MidpointRounding.ToEven);
                                        // Two vehicles entering from the same approach with no
                                        // positive gap are skipped.
                                        if (!CircleVehInfo.gTempVehInfo.bInEntry || !someveh.bInEntry ||
                                            someveh.mCircleEntryApproachId !=
                                            CircleVehInfo.gTempVehInfo.mCircleEntryApproachId ||
                                            !(tempDistance <= 0))
                                        {
                                            double key;
                                            // A negative gap allows speed 0; otherwise
                                            // MaxSpeedToTarget is asked with the leader's speed
                                            // and the gap.
                                            if (tempDistance < 0)
                                            {
                                                key = 0;
                                            }
                                            else
                                            {
                                                key = veh.MaxSpeedToTarget(targetspeed1, tempDistance);
                                            }

                                            // When exactly one of the two is entering, or both
                                            // enter from different approaches, a limit below the
                                            // current one may be raised to the MaxSpeedToTarget
                                            // value for stopping at a wait point ahead, as long as
                                            // that point has not been passed.
                                            if (someveh.bInEntry ^ CircleVehInfo.gTempVehInfo.bInEntry ||
                                                someveh.bInEntry && someveh.mCircleEntryApproachId !=
                                                CircleVehInfo.gTempVehInfo.mCircleEntryApproachId)
                                            {
                                                if (key < MasterMaxSpeed)
                                                {
                                                    if (CircleVehInfo.gTempVehInfo.bInEntry)
                                                    {
                                                        PosAngle = CircleVehInfo.gTempVehInfo.angle -
                                                                   Node.Geometry.GetEntryWaitAngle(CircleVehInfo
                                                                       .gTempVehInfo.mCircleEntryApproachId, CircleVehInfo
                                                                       .gTempVehInfo.mVehListItemLane);
                                                        GrapHelpUnitUnit.Modulate_Pi_Pi(SynchroDesktopSession.ProjectModel,
                                                            ref PosAngle);
                                                        if (someveh.bTailInEntry)
                                                        {
                                                            // BeginTime holds an angle: the gap to the circle
                                                            // wait angle of the other's entry approach. The
                                                            // larger of the two gaps is used, and if both wait
                                                            // points are already behind, a quarter turn is
                                                            // assumed.
                                                            BeginTime = CircleVehInfo.gTempVehInfo.angle -
                                                                        Node.Geometry.GetCircleWaitAngle(someveh
                                                                            .mCircleEntryApproachId, CircleVehInfo
                                                                            .gTempVehInfo.mVehListItemLane);
                                                            GrapHelpUnitUnit.Modulate_Pi_Pi(
                                                                SynchroDesktopSession.ProjectModel, ref BeginTime);
                                                            PosAngle = Math.Max(PosAngle, BeginTime);
                                                            if (PosAngle < 0)
                                                            {
                                                                PosAngle = Math.PI / 2;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PosAngle = CircleVehInfo.gTempVehInfo.angle -
                                                                   Node.Geometry.GetCircleWaitAngle(someveh
                                                                       .mCircleEntryApproachId, CircleVehInfo
                                                                       .gTempVehInfo.mVehListItemLane);
                                                    }

                                                    GrapHelpUnitUnit.Modulate_Pi_Pi(SynchroDesktopSession.ProjectModel,
                                                        ref PosAngle);
                                                    if (PosAngle >= 0)
                                                    {
                                                        // Distance to the wait point uses the centre radius
                                                        // of circle lane 0, not this vehicle's lane.
                                                        tempDistance = Math.Round(PosAngle *
                                                                                  Geometry.Owner
                                                                                      .CircleLaneCenterRadius(0),
                                                            MidpointRounding.ToEven);
                                                        key = Math.Max(key,
                                                            veh.MaxSpeedToTarget(0, tempDistance));
                                                    }
                                                }
                                            }

                                            // Each leader that counts can only lower the limit.
                                            MasterMaxSpeed = Math.Min(MasterMaxSpeed, key);
                                            if (MasterMaxSpeed <= minSpeed)
                                            {
                                                return MasterMaxSpeed;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Distance left to a point one crosswalk width before the lane entry; a vehicle
            // already past that point skips the pedestrian check.
            tempDistance = Geometry.NodePathExitToLaneEntry - SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth - dist;
            if (tempDistance >= 0)
            {
                veh.GetPassPedCrossingTimes(true, true, tn, ref GapTime, ref AllowPed, ref PedBlock);
                // With a pedestrian gap time under 50 and the exit link reporting a conflict, the
                // limit is cut to the MaxSpeedToTarget value for stopping within that distance.
                if (GapTime < 50 && Node.mNodeLinks[Geometry.ExitApproachId]
                                        .ConflictingWithPedestrian(GapTime, AllowPed, PedBlock, true, false))
                {
                    MasterMaxSpeed = Math.Min(MasterMaxSpeed, veh.MaxSpeedToTarget(0, tempDistance));
                }
            }

            return MasterMaxSpeed;
        }
    }
}
