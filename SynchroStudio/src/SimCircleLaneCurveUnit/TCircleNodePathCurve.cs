/*
 * Models a vehicle's route through a roundabout node as three stretches measured along one
 * distance: an entry Bezier from the source approach, a run of arcs around the circle between path
 * points that may step between circle lanes, and the inherited lane curve Bezier into the
 * destination lane. SetCircleCurvePoint fills each path point's radius, lane and angle, while
 * curve stations are read as already set. AddLaneCurveToScene and GetCurveUpPoint both place a
 * circle station by interpolating angle and radius linearly between neighbouring path points, with
 * x taken from sine, y from cosine, and angles decreasing in the travel direction. GetVehPathSpeed
 * has GetCirclePathVehInfo describe this vehicle in the shared gTempVehInfo, then caps its speed
 * against each other vehicle in the circle's list and against pedestrians at the exit.
 */
using System;
using System.Linq;

using LineCalcFloatUnit;
using CommonConstants;
using DXFUnit;
using GrapHelpUnit;
using LaneUnit;
using LaneCurveUnit;
using NetManagerUnit;
using VehicleUnit;
using VehListUnit;
using CircleUnit;
using System.Windows.Media;
using linecalc6;
using static CircleUnit.CircleUnitUnit;
using static CommonConstants.CommonConstantsUnit;
using static NetManagerUnit.NetManagerUnitUnit;

namespace SimCircleLaneCurveUnit
{
    public class TCircleNodePathCurve : LaneCurveUnit.TNodePathCurve
    {
        /// <summary>
        /// Length of the entry Bezier stretch; GetCurveUpPoint uses it as the span of mEntryBezPts,
        /// and at zero no entry curve is drawn.
        /// </summary>
        public int mCircleEntryCurveDistance;
        /// <summary>
        /// Length of the stretch around the circle; at zero GetCurveUpPoint treats the whole path
        /// as the lane curve Bezier and no arcs are drawn.
        /// </summary>
        public int mCircleDistance;
        /// <summary>
        /// The circle stretch has nLaneChanges * 2 + 1 segments over nLaneChanges * 2 + 2 path
        /// points, so the six-slot mCirclePathPoints holds at most two lane changes.
        /// </summary>
        public int nLaneChanges;
        /// <summary>
        /// Approach the path leaves the circle through; it selects the exit angle and, in
        /// GetVehPathSpeed, the node link checked for pedestrians.
        /// </summary>
        public int mExitApproachId;

        /// <summary>
        /// Four control points of the entry Bezier, also reused as a straight line from point 0 to
        /// point 1 for stations before that curve.
        /// </summary>
        public linecalc6.PointInfo[] mEntryBezPts = new linecalc6.PointInfo[4];
        /// <summary>
        /// Path points in travel order with nondecreasing mCurveStation; each holds a radius, a
        /// circle lane and an arc angle in (-PI, PI].
        /// </summary>
        public TCirclePathPoint[] mCirclePathPoints = new TCirclePathPoint[6];

        /// <summary>
        /// Every method casts this to TCircle, so it must be set to the roundabout before any of
        /// them runs.
        /// </summary>
        public object theCircle = new object();

        public TCircleNodePathCurve() : base()
        {

        }

        public override void AddLaneCurveToScene(SIM_Scene scene, int z)
        {
            double arcAngle, refAngle;
            int pathOutside;
            int i, j;
            PointInfo pt2 = default(PointInfo);
            double r;
            Color[] colors = new Color[]{Colors.Red, Colors.Fuchsia, Colors.Blue, Colors.Yellow, Colors.Green, Colors.Lime, Colors.Aqua, Colors.Silver, Colors.Teal };
            PointInfo tempPt = default(PointInfo);
            TCircle circle = (TCircle)theCircle;

            // Only the layer at this path's elevation draws it, so a call for any other z adds
            // nothing.
            if (z != mElevation)
                return;

            // add circle approaches
            if (mCircleEntryCurveDistance > 0)
                scene.AddBezier(gNetManager.mLayers[9], -2, 0, ref mEntryBezPts);

            // add circle
            if (mCircleDistance > 0)
            {
                // One pass per segment between path point i and i + 1.
                for (i = 0; i <= nLaneChanges * 2; ++i)
                {
                    // Station length of the segment; zero or less skips the sampling below and
                    // draws only a single line.
                    pathOutside = mCirclePathPoints[i+1].mCurveStation - mCirclePathPoints[i].mCurveStation;

                    // Sweep of the segment, taken as start angle minus end angle and wrapped to
                    // [0, 2PI), so travel always turns toward smaller angles even across the PI
                    // boundary.
                    arcAngle = mCirclePathPoints[i].mArcAngle - mCirclePathPoints[i + 1].mArcAngle;
                    GrapHelpUnitUnit.Modulate_0_2Pi(ref arcAngle);

                    if (pathOutside > 0)
                    {
                        // Samples every 10 station units; for pathOutside 35 this takes j = 0..3
                        // at stations 0, 10, 20 and 30, and the remaining 5 is closed by the line
                        // to the exact end point below.
                        for (j = 0; j <= pathOutside / (10); ++j)
                        {
                            // Angle and radius move linearly with station, so a segment joining
                            // two lanes is drawn as a spiral rather than a jump.
                            refAngle = mCirclePathPoints[i].mArcAngle - arcAngle * j * (10) / pathOutside;
                            r = mCirclePathPoints[i].radius + (double)((mCirclePathPoints[i + 1].radius - mCirclePathPoints[i].radius) * j * (10)) / (double)pathOutside;

                            // Keeps the previous sample so each line joins consecutive points; at
                            // j = 0 no line is drawn, because the first sample only starts the
                            // chain.
                            if (j > 0) tempPt = pt2;

                            pt2.x = Convert.ToInt32(Math.Round(Convert.ToDouble(circle.mNodePoint.x + r * Math.Sin(refAngle))));
                            pt2.y = Convert.ToInt32(Math.Round(Convert.ToDouble(circle.mNodePoint.y + r * Math.Cos(refAngle))));

                            if (j > 0) scene.AddLine(gNetManager.mLayers[9], -2, 0, ref tempPt, ref pt2);
                        }

                        tempPt = pt2;
                        // The exact end point of the segment is computed so rounding in the
                        // sampled steps does not leave a gap to the next segment.
                        pt2.x = Convert.ToInt32(Math.Round(Convert.ToDouble(circle.mNodePoint.x + mCirclePathPoints[i + 1].radius * Math.Sin(Convert.ToDouble(mCirclePathPoints[i + 1].mArcAngle)))));
                        pt2.y = Convert.ToInt32(Math.Round(Convert.ToDouble(circle.mNodePoint.y + mCirclePathPoints[i + 1].radius * Math.Cos(Convert.ToDouble(mCirclePathPoints[i + 1].mArcAngle)))));
                    }

                    scene.AddLine(gNetManager.mLayers[9], -2, 0, ref tempPt, ref pt2);
                }
            }

            // add lane curve
            scene.AddBezier(gNetManager.mLayers[9], -2, 0, ref mLaneCurveBezPts);
        }

        /// <summary>
        /// Maps a distance along the path to a position and direction; the whole path is laid out
        /// at negative offsets before the lane curve, so bezierDst is positive on the lane curve
        /// and negative before it.
        /// </summary>
        public override void GetCurveUpPoint(double dst, ref PointInfoF pt, ref PointInfoF vec)
        {
            double arcAngle, refAngle;
            double bezierDst, r;
            int pathOutside;
            LineInfo line = default(LineInfo);
            StationInfoF delta = default(StationInfoF);
            TCircle circle = (TCircle)theCircle;

            // For example, with mCircleDistance 100 and mCircleEntryCurveDistance 30, bezierDst
            // -120 falls on the entry Bezier at 10, -140 on the line before it at station -10, and
            // -50 on the circle.
            bezierDst = dst + mNodePathExitToLaneEntry + mCurveLength;

            // With no circle stretch, every distance is evaluated on the lane curve Bezier, even
            // before its start.
            if (bezierDst > 0 || mCircleDistance == 0)
            {
                LineCalcFloatUnitUnit.BezierPointIF(bezierDst, mLaneCurveBezPts, ref pt);
                LineCalcFloatUnitUnit.BezierVectorIF(bezierDst, mLaneCurveBezPts, ref vec);
                return;
            }
            else if (bezierDst < -(mCircleDistance + mCircleEntryCurveDistance))
            {
                line.p1 = mEntryBezPts[0];
                line.p2 = mEntryBezPts[1];

                linecalc6.linecalc6Unit.CalcLineInfo(ref line);

                delta.station = bezierDst + mCircleDistance + mCircleEntryCurveDistance;
                delta.offset = 0;

                LineCalcFloatUnitUnit.StationOffsetToPointIF(line, delta, ref pt);

                // Direction is the unnormalised control-point chord, not a unit vector.
                vec.x = line.p2.x - line.p1.x;
                vec.y = line.p2.y - line.p1.y;
                vec.z = line.p2.z - line.p1.z;
                return;
            }
            else if (bezierDst < -mCircleDistance)
            {
                // Here the offset runs from 0 to mCircleEntryCurveDistance along the entry Bezier.
                LineCalcFloatUnitUnit.BezierPointIF(bezierDst + mCircleDistance + mCircleEntryCurveDistance, mEntryBezPts, ref pt);
                LineCalcFloatUnitUnit.BezierVectorIF(bezierDst + mCircleDistance + mCircleEntryCurveDistance, mEntryBezPts, ref vec);
                return;
            }
            else
            {
                // Converts to the curve-station scale that mCirclePathPoints uses.
                dst = dst + mSourceLaneEntryToDestLaneEntry;
                for (int i = 0; i <= nLaneChanges * 2; ++i)
                {
                    // Takes the first segment whose end is at or beyond dst, and the last segment
                    // for anything past the final point, so the result stays on the circle.
                    if ((dst <= mCirclePathPoints[i + 1].mCurveStation) || (i == nLaneChanges * 2))
                    {
                        pathOutside = mCirclePathPoints[i + 1].mCurveStation - mCirclePathPoints[i].mCurveStation;

                        arcAngle = mCirclePathPoints[i].mArcAngle - mCirclePathPoints[i + 1].mArcAngle;
                        GrapHelpUnitUnit.Modulate_0_2Pi(ref arcAngle);

                        refAngle = mCirclePathPoints[i].mArcAngle;
                        r = mCirclePathPoints[i].radius;
                        // A zero-length segment returns its start point instead of dividing by
                        // zero.
                        if (pathOutside > 0)
                        {
                            refAngle -= arcAngle * (dst - mCirclePathPoints[i].mCurveStation) / pathOutside;
                            r += (mCirclePathPoints[i + 1].radius - mCirclePathPoints[i].radius) * (dst - mCirclePathPoints[i].mCurveStation) / pathOutside;
                        }

                        pt.x = Math.Round(Convert.ToDouble(circle.mNodePoint.x + r * Math.Sin(refAngle)));
                        pt.y = Math.Round(Convert.ToDouble(circle.mNodePoint.y + r * Math.Cos(refAngle)));
                        pt.z = circle.mNodePoint.z;

                        // Unit tangent for decreasing angle, the derivative of (sin a, cos a)
                        // negated; it ignores the radial drift of a lane-changing segment.
                        vec.x = -Math.Cos(refAngle);
                        vec.y = Math.Sin(refAngle);
                        vec.z = 0;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Places path point pt in circle lane lane, dist along the arc from refAngle.
        /// </summary>
        public void SetCircleCurvePoint(int pt, int lane, double refAngle, double dist)
        {
            TCircle circle = (TCircle)theCircle;

            // Centre radius of lane counted from the inside; with inside 1000, outside 1600 and 3
            // lanes, lane 1 gives 1000 + 600 * 3 / 6 = 1300.
            mCirclePathPoints[pt].radius = (int)Math.Round(circle.GetInsideRadius() + (double)((circle.GetOutsideRadius() - circle.GetInsideRadius()) * (lane * 2 + 1)) / (double)(circle.CircleLanesNumber() * 2));
            mCirclePathPoints[pt].mCircleCurvePointLane = lane;

            // Arc length divided by radius gives radians, so dist 130 at radius 1300 adds 0.1 to
            // refAngle.
            mCirclePathPoints[pt].mArcAngle = refAngle + dist / mCirclePathPoints[pt].radius;
            // A single wrap into (-PI, PI], which holds only if the sum lies within one extra
            // turn.
            if (mCirclePathPoints[pt].mArcAngle > Math.PI)
            {
                mCirclePathPoints[pt].mArcAngle = mCirclePathPoints[pt].mArcAngle - (Math.PI * 2);
            }
            else if (mCirclePathPoints[pt].mArcAngle <= -Math.PI)
            {
                mCirclePathPoints[pt].mArcAngle = mCirclePathPoints[pt].mArcAngle + (Math.PI * 2);
            }
        }

        /// <summary>
        /// Fills vn with this vehicle's angle, lane, lane-change intent and entry or exit state for
        /// the given station; length is the vehicle length, used to locate its tail.
        /// </summary>
        public void GetCirclePathVehInfo(double sta, double speed, int length, TVehInfo vn)
        {
            int i;

            sta = sta + mSourceLaneEntryToDestLaneEntry;

            vn.bInExit = false;
            vn.bTailInExit = false;
            vn.bInEntry = false;
            vn.bTailInEntry = false;
            vn.mVehLaneChange = 0;
            // Default angle for a vehicle not yet located on the circle.
            vn.angle = mCirclePathPoints[0].mArcAngle;
            vn.mCircleEntryApproachId = mSourceApproachId;
            vn.mCircleExitApproachId = mExitApproachId;

            // Front at or before the first path point means the vehicle is still on the entry
            // approach; the tail test below uses sta - length.
            if (sta <= mCirclePathPoints[0].mCurveStation)
            {
                vn.bInEntry = true;
            }

            if (sta - length <= mCirclePathPoints[0].mCurveStation)
            {
                vn.bTailInEntry = true;
            }

            // Finds which span of path points holds sta: i = 0 for before the circle, i for
            // (station i-1, station i], and the last index for anything past the second-last
            // point.
            for (i = 0; i <= nLaneChanges * 2 + 1; ++i)
            {
                if (i == 0)
                {
                    if (sta > mCirclePathPoints[0].mCurveStation)
                    {
                        continue;
                    }
                }
                else if (i == nLaneChanges * 2 + 1)
                {
                    if (sta > mCirclePathPoints[i - 1].mCurveStation)
                    {
                        if (sta >= mCirclePathPoints[i].mCurveStation)
                        {
                            vn.bInExit = true;
                            // The tail has left the circle only once the front is a full vehicle
                            // length past the final point.
                            if (sta >= mCirclePathPoints[i].mCurveStation + length)
                            {
                                vn.bTailInExit = true;
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (sta > mCirclePathPoints[i - 1].mCurveStation && sta <= mCirclePathPoints[i].mCurveStation)
                {
                    ; // OK
                }
                else
                {
                    continue;
                }

                // Angle is projected back from point i by the remaining arc over point i's radius;
                // before the circle this gives an angle ahead of the entry point.
                vn.angle = mCirclePathPoints[i].mArcAngle + (mCirclePathPoints[i].mCurveStation - sta) / mCirclePathPoints[i].radius;
                GrapHelpUnitUnit.Modulate_Pi_Pi(ref vn.angle);

                vn.mVehListItemLane = mCirclePathPoints[i].mCircleCurvePointLane;
                // Inside a segment the vehicle keeps the lane of the segment's start, and a larger
                // lane at the segment's end marks an outward change.
                if (i > 0)
                {
                    if (sta < mCirclePathPoints[i].mCurveStation)
                    {
                        vn.mVehListItemLane = mCirclePathPoints[i - 1].mCircleCurvePointLane;
                    }
                    // For stations [0, 200, 300, 500], sta 250 lies in span 2, takes the lane of
                    // point 1 and flags a change if point 2 lies farther out.
                    if (mCirclePathPoints[i].mCircleCurvePointLane > vn.mVehListItemLane)
                    {
                        vn.mVehLaneChange = 1;
                    }
                }

                break;
            }

            // Repeats the span search at a look-ahead station of speed * 3, so a lane change
            // coming up there also sets mVehLaneChange.
            sta = sta + Math.Round(speed * 3);
            for (i = 0; i <= nLaneChanges * 2 + 1; ++i)
            {
                if (i == 0)
                {
                    if (sta > mCirclePathPoints[0].mCurveStation)
                    {
                        continue;
                    }
                }
                else if (i == nLaneChanges * 2 + 1)
                {
                    if (sta <= mCirclePathPoints[i - 1].mCurveStation)
                    {
                        continue;
                    }
                }
                else if (sta > mCirclePathPoints[i - 1].mCurveStation && sta <= mCirclePathPoints[i].mCurveStation)
                {
                    ; // OK
                }
                else
                {
                    continue;
                }

                if (mCirclePathPoints[i].mCircleCurvePointLane > vn.mVehListItemLane)
                {
                    vn.mVehLaneChange = 1;
                }

                break;
            }
        }

        /// <summary>
        /// Returns the highest speed allowed for veh at distance dist on this path, starting from
        /// the circle speed limit and lowered for each conflicting circle vehicle and for
        /// pedestrians at the exit; it returns early once the cap reaches minSpeed.
        /// </summary>
        public override double GetVehPathSpeed(TVehicle veh, int tn, double dist, double minSpeed)
        {
            bool found;
            double maxSpd, waitAngle;
            int wantApproachId;
            double tempDist, temp1;
            int pedStart = 0, pedDuration = 0, pedEnd = 0;
            double angle;
            int laneCenterRadius;
            int i;
            TVehInfo otherVeh;
            double otherSpeed;
            double maxSpeedToExitApproach;
            TCircle circle = (TCircle)theCircle;

            maxSpd = circle.speedLimit;
            // gTempVehInfo is shared scratch state, so this call must precede every read of it
            // below.
            GetCirclePathVehInfo(dist, veh.mVehSpeed, veh.mVehLength, gTempVehInfo);

            // Angular look-ahead window: distance for speed * 3 plus gMaxLength10, over the inside
            // radius.
            angle = (veh.mVehSpeed * 3 + gMaxLength10) / circle.GetInsideRadius();
            // maxSpeedToExitApproach holds angles here and below, first the turn left to the exit,
            // extended by gMaxLength10 of arc.
            maxSpeedToExitApproach = gTempVehInfo.angle - circle.CircleExitAngle(mExitApproachId);
            GrapHelpUnitUnit.Modulate_0_2Pi(ref maxSpeedToExitApproach);

            maxSpeedToExitApproach += Convert.ToDouble(gMaxLength10) / Convert.ToDouble(circle.GetInsideRadius());

            // An entering vehicle always looks at least half a turn ahead; a circulating one never
            // beyond 1.8PI.
            if (gTempVehInfo.bInEntry)
            {
                maxSpeedToExitApproach = Math.Max(maxSpeedToExitApproach, Math.PI);
            }
            else
            {
                maxSpeedToExitApproach = Math.Min(maxSpeedToExitApproach, Math.PI * 2 - Math.PI / 5);
            }
            angle = Math.Min(angle, maxSpeedToExitApproach);

            // Converts angular gaps to distances along this vehicle's lane.
            laneCenterRadius = circle.CircleLaneCenterRadius(gTempVehInfo.mVehListItemLane);

            for (i = 0; i <= circle.mCircleVehList.Count - 1; ++i)
            {
                otherVeh = circle.mCircleVehList.GetListVehInfo(i);
                if (otherVeh.vehID == veh.mVehicleId) continue;

                // Gap to the other vehicle in (-PI, PI]; positive means it is ahead, since travel
                // decreases the angle.
                maxSpeedToExitApproach = gTempVehInfo.angle - otherVeh.angle;
                GrapHelpUnitUnit.Modulate_Pi_Pi(ref maxSpeedToExitApproach);
                // At exactly equal angle, a vehicle in an outer lane ignores one in an inner lane.
                if (maxSpeedToExitApproach == 0 && gTempVehInfo.mVehListItemLane > otherVeh.mVehListItemLane)
                    continue;

                if (maxSpeedToExitApproach < 0 || maxSpeedToExitApproach > angle)
                    continue;

                // A vehicle still entering from this path's exit approach is ignored.
                if (otherVeh.mCircleEntryApproachId == mExitApproachId && otherVeh.bTailInEntry)
                    continue;

                // found marks the other vehicle as one this vehicle must respect, decided by
                // lanes, lane changes and approaches.
                found = false;
                if (gTempVehInfo.mCircleExitApproachId == otherVeh.mCircleExitApproachId && mDestinLaneId == gNetManager.GetNetworkVehicle(otherVeh.vehID).mCurLaneId)
                {
                    found = true;
                }
                else if (otherVeh.bTailInEntry)
                {
                    if (gTempVehInfo.bInEntry)
                    {
                        if (otherVeh.mCircleEntryApproachId == gTempVehInfo.mCircleEntryApproachId)
                        {
                            if (otherVeh.mVehListItemLane == gTempVehInfo.mVehListItemLane)
                            {
                                found = true;
                            }
                        }
                        else
                        {
                            if (gTempVehInfo.mVehListItemLane + gTempVehInfo.mVehLaneChange >= otherVeh.mVehListItemLane)
                            {
                                found = true;
                            }
                        }
                    }
                    else
                    {
                        // The approach after the other's entry, or 0 when that is also its exit; a
                        // circulating vehicle headed there yields to it.
                        wantApproachId = circle.NextDirectApproachId(otherVeh.mCircleEntryApproachId);
                        if (wantApproachId == otherVeh.mCircleExitApproachId)
                        {
                            wantApproachId = 0;
                        }
                        if (gTempVehInfo.mCircleExitApproachId == wantApproachId)
                        {
                            found = true;
                        }
                        else
                        {
                            if (gTempVehInfo.mVehListItemLane + gTempVehInfo.mVehLaneChange >= otherVeh.mVehListItemLane)
                            {
                                found = true;
                            }
                        }
                    }
                }
                else
                {
                    if (gTempVehInfo.bInEntry)
                    {
                        wantApproachId = circle.NextDirectApproachId(gTempVehInfo.mCircleEntryApproachId);
                        if (wantApproachId == gTempVehInfo.mCircleExitApproachId)
                        {
                            wantApproachId = 0;
                        }
                        if (otherVeh.mCircleExitApproachId == wantApproachId)
                        {
                            found = true;
                        }
                        else if (gTempVehInfo.mVehListItemLane > otherVeh.mVehListItemLane + otherVeh.mVehLaneChange)
                        {
                            ;
                        }
                        else if (gTempVehInfo.mVehListItemLane < otherVeh.mVehListItemLane)
                        {
                            // An outer vehicle conflicts only while its lane index is below the
                            // circle's lane count.
                            if (otherVeh.mVehListItemLane < circle.CircleLanesNumber())
                            {
                                found = true;
                            }
                        }
                        else
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        // Circulating vehicles conflict when they share a lane now or after either
                        // one's lane change.
                        if (gTempVehInfo.mVehListItemLane == otherVeh.mVehListItemLane ||
                            gTempVehInfo.mVehListItemLane + gTempVehInfo.mVehLaneChange == otherVeh.mVehListItemLane ||
                            gTempVehInfo.mVehListItemLane == otherVeh.mVehListItemLane + otherVeh.mVehLaneChange)
                        {
                            found = true;
                        }
                    }
                }

                if (!found)
                {
                    continue;
                }
                else if (gTempVehInfo.bInExit && (gTempVehInfo.mCircleExitApproachId != otherVeh.mCircleExitApproachId || gTempVehInfo.bInEntry))
                {
                    ;
                }
                else if (otherVeh.bTailInExit && gTempVehInfo.mCircleExitApproachId != otherVeh.mCircleExitApproachId)
                {
                    ;
                }
                else
                {
                    // A vehicle leaving where this one enters counts as nearly a full turn ahead,
                    // so its small gap does not stop the entry.
                    if (gTempVehInfo.bInEntry && otherVeh.bInExit && gTempVehInfo.mCircleEntryApproachId == otherVeh.mCircleExitApproachId)
                    {
                        if (maxSpeedToExitApproach < Math.PI)
                        {
                            maxSpeedToExitApproach = maxSpeedToExitApproach + Math.PI * 2;
                        }
                    }
                    
                    otherSpeed = otherVeh.speed;

                    // Free distance to the other's tail minus the standard gap; a negative result
                    // sets the speed below to 0.
                    tempDist = Math.Round(maxSpeedToExitApproach * laneCenterRadius - otherVeh.length - gIntervalBetweenVehs10);

                    if (gTempVehInfo.bInEntry && otherVeh.bInEntry && otherVeh.mCircleEntryApproachId == gTempVehInfo.mCircleEntryApproachId && tempDist <= 0)
                    {
                        ; //OK from same entry, don't worry which lane
                    }
                    else
                    {
                        if (tempDist < 0) temp1 = 0.0;
                        else temp1 = veh.MaxSpeedToTarget(otherSpeed, tempDist);

                        // Following in the same stream, both circulating or both on one entry,
                        // keeps the follow speed as it is.
                        if (otherVeh.bInEntry == gTempVehInfo.bInEntry && (!otherVeh.bInEntry || otherVeh.mCircleEntryApproachId == gTempVehInfo.mCircleEntryApproachId))
                        {
                            ;
                        }
                        else if (temp1 >= maxSpd)
                        {
                            ;
                        }
                        else
                        {
                            // Otherwise, when following is slower than the current cap, the
                            // vehicle may still go fast enough to stop at the wait angle: its
                            // entry wait point, or the other's circle wait point, the farther of
                            // the two while that vehicle is still entering.
                            if (gTempVehInfo.bInEntry)
                            {
                                maxSpeedToExitApproach = gTempVehInfo.angle - circle.EntryWaitAngle(gTempVehInfo.mCircleEntryApproachId, gTempVehInfo.mVehListItemLane);
                                GrapHelpUnitUnit.Modulate_Pi_Pi(ref maxSpeedToExitApproach);
                                if (otherVeh.bTailInEntry)
                                {
                                    waitAngle = gTempVehInfo.angle - circle.CircleWaitAngle(otherVeh.mCircleEntryApproachId, gTempVehInfo.mVehListItemLane);
                                    GrapHelpUnitUnit.Modulate_Pi_Pi(ref waitAngle);
                                    maxSpeedToExitApproach = Math.Max(maxSpeedToExitApproach, waitAngle);

                                    // A vehicle already past both wait points is given a
                                    // quarter-turn stopping room.
                                    if (maxSpeedToExitApproach < 0)
                                    {
                                        maxSpeedToExitApproach = Math.PI / 2;
                                    }
                                }
                            }
                            else
                            {
                                maxSpeedToExitApproach = gTempVehInfo.angle - circle.CircleWaitAngle(otherVeh.mCircleEntryApproachId, gTempVehInfo.mVehListItemLane);
                            }
                            GrapHelpUnitUnit.Modulate_Pi_Pi(ref maxSpeedToExitApproach);

                            if (maxSpeedToExitApproach >= 0)
                            {
                                // Stopping room is measured on the radius of lane 0.
                                tempDist = Math.Round(maxSpeedToExitApproach * circle.CircleLaneCenterRadius(0));
                                temp1 = Math.Max(temp1, veh.MaxSpeedToTarget(0, tempDist));
                            }
                        }

                        maxSpd = Math.Min(maxSpd, temp1);
                        if (maxSpd <= minSpeed) return maxSpd;
                    }
                }
            }

            // Distance left before the exit crosswalk; a negative value means the vehicle has
            // reached it and pedestrians are not checked.
            tempDist = 0 - mNodePathExitToLaneEntry - gCrosswalkStandardWidth - dist;
            if (tempDist >= 0)
            {
                veh.GetPassPedCrossingTimes(true, true, tn, ref pedStart, ref pedDuration, ref pedEnd);
                // Only pedestrian conflicts whose passing start is below 50 make the vehicle slow
                // to stop before the crosswalk.
                if (pedStart < 50 && circle.mNodeLinks[mExitApproachId].ConflictingWithPedestrian(pedStart, pedDuration, pedEnd, true, false))
                {
                    maxSpd = Math.Min(maxSpd, veh.MaxSpeedToTarget(0, tempDist));
                }
            }
            return maxSpd;
        }
    }
}
