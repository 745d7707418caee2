/*
 * Private helpers of the partial TLink class that draw road furniture for a link and compute
 * per-lane geometry and traffic figures. The drawing helpers build polygons, lines, paths and text
 * in world coordinates and hand them to a Scene, taking layers and item sizes from the global net
 * manager and scale values from the project parameters. The geometry helpers turn a lane index and
 * a station measured back from the lane exit into link points, using this link's Geometry and
 * mLanes. CalcVolFlows fills the mVolDestOD and mVolTotOD tables from mVolDest, mVolTot and the
 * adjacent intersection's volumes. EnterTraffic lets the first waiting vehicle of each waiting
 * list try to enter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using Colors = System.Windows.Media.Colors;
using GrapHelpUnitUnit = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;
using PathGeometry = System.Windows.Media.PathGeometry;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using StatsUnit;

namespace SynchroStudio.Graphics
{
    public partial class TLink : TVehSortedList, IDisposable
    {
        /// <summary>
        /// Inclusive upper bound for the direction loops in CalcVolFlows. Directions above
        /// LN_RIGHT_TURN_2 up to this value take their weight from the approach's sink weight
        /// factors instead of a lane group.
        /// </summary>
        private const DirectionEnum MaxVolumeDirection = (DirectionEnum)9;

        /// <summary>
        /// Draws a stop sign (bStop true) or a yield sign at pt, oriented by the direction of li. A
        /// SimSceneFile gets an upright 3D sign on a pole; any other scene gets a flat sign in the
        /// road plane, scaled by gMinCurveRad and adj.
        /// </summary>
        protected void MakeSign(PointInfo pt, double adj, LineInfo li, bool bStop, Scene img)
        {
            var stopYieldSignSize = default(int);
            LineInfo lineInfo2 ;
            lineInfo2 = default(LineInfo);

            int i;
            int size;
            double angle;
            var corners = new PointInfo[8];
            var pointArray2 = new PointInfo[8];
            // Every corner formula divides by li.length, so a zero-length line draws nothing at
            // all.
            if (li.length == 0)
            {
                return;
            }

            ListNode mainStopLayer = NetManagerHelper.gNetManager.mLayers[(int)TerrainItems.Background];
            // A SimSceneFile gets a 3D sign: a pole from pt upward, with the sign face placed
            // around the pole top in lineInfo2.p2.
            bool flag3 = img is SimSceneFile;
            if (flag3)
            {
                lineInfo2.p1 = pt;
                lineInfo2.p2 = lineInfo2.p1;
                // The pole's height is half of gSignHeight scaled by the manager's adjust factor.
                lineInfo2.p2.z += (int)(CommonConstants.gSignHeight * NetManagerHelper.gNetManager.adjust / 2);
                img.AddLine(NetManagerHelper.gNetManager.mLayers[(int)TerrainItems.MainStopPole], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)TerrainItems.MainStopPole] / 2, lineInfo2.p1, lineInfo2.p2);
            }

            if (bStop)
            {
                if (flag3)
                {
                    stopYieldSignSize = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)TerrainItems.StopYieldSign];
                    var stopSignPoleThickness = NetManagerHelper.gNetManager
                                                .mNetTerrainItemsSizes[(int)TerrainItems.MainStopPole] / 2;
                    // Eight octagon corners at 22°, 67°, 112° and so on, stepping 45°. The cosine
                    // gives the height and the sine gives the sideways spread across the direction
                    // of li. The pole-thickness term shifts the face away from the pole.
                    for (i = 0; i <= 7; i++)
                    {
                        angle = ((45 * i) + 22) * 3.141592653589793 / 180d;

                        corners[i].z = lineInfo2.p2.z - (int)Math.Round(Math.Cos(angle) * stopYieldSignSize, MidpointRounding.ToEven);
                        corners[i].x = lineInfo2.p2.x + (int)Math.Round(
                            (-stopSignPoleThickness * li.delX + (Math.Sin(angle) * li.delY *
                             stopYieldSignSize)) / li.length, MidpointRounding.ToEven);
                        corners[i].y = lineInfo2.p2.y + (int)Math.Round(
                            (stopSignPoleThickness * li.delY - (Math.Sin(angle) * li.delX *
                             stopYieldSignSize)) / li.length, MidpointRounding.ToEven);
                    }

                    // Lists the corners in reverse order, so the same octagon is added with the
                    // opposite winding.
                    pointArray2[0] = corners[0];
                    pointArray2[1] = corners[7];
                    pointArray2[2] = corners[6];
                    pointArray2[3] = corners[5];
                    pointArray2[4] = corners[4];
                    pointArray2[5] = corners[3];
                    pointArray2[6] = corners[2];
                    pointArray2[7] = corners[1];
                    // The octagon is added twice, once in the sign color with reversed winding and
                    // once in white with the original winding, so each winding carries its own
                    // color.
                    img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, pointArray2, 8);
                    img.AddPolygon(mainStopLayer,
                                   Colors.White.ColorToInt(),
                                   corners, 8);
                    return;
                }

                // A flat stop sign's radius is 0.7 of gMinCurveRad times adj. For example, a
                // radius of 20 and adj 1 gives 14.
                stopYieldSignSize =
                    (int)Math.Round(
                        Convert.ToDouble(SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad * 0.7 *
                                         adj), MidpointRounding.ToEven);
                for (i = 0; i <= 7; i++)
                {
                    angle = ((45 * i) + 22) * 3.141592653589793 / 180d;
                    // Rotates the unit octagon corner by the direction of li, using delX/length
                    // and delY/length as cosine and sine, then scales it by the radius. Every
                    // corner stays at pt's height.
                    corners[i].x = pt.x +
                                   (int)Math.Round(
                                       ((Math.Cos(angle) * li.delX) + (Math.Sin(angle) * li.delY)) / li.length *
                                       stopYieldSignSize, MidpointRounding.ToEven);
                    corners[i].y = pt.y +
                                   (int)Math.Round(
                                       ((-Math.Sin(angle) * li.delX) + (Math.Cos(angle) * li.delY)) /
                                       li.length *
                                       stopYieldSignSize, MidpointRounding.ToEven);
                    corners[i].z = pt.z;
                }

                img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, corners, 8);
                return;
            }

            // A 3D yield sign is built from two triangles around the pole top. Corners 0 to 2 form
            // the outer triangle and corners 3 to 5 form an inner one at three quarters of the
            // size.
            if (flag3)
            {
                stopYieldSignSize = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)TerrainItems.StopYieldSign];
                size = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)TerrainItems.MainStopPole] / 2;
                for (i = 0; i <= 1; i++)
                {
                    if (i == 1)
                    {
                        // On the second pass the radius is reduced to 75%. For example, 40 becomes
                        // 30.
                        stopYieldSignSize = (int)Math.Round(Convert.ToDouble(stopYieldSignSize * 0.75),
                                                        MidpointRounding.ToEven);
                    }

                    for (var k = 0; k <= 2; k++)
                    {
                        // The triangle corners sit at 60°, 180° and 300°. Cosine gives the
                        // vertical offset, so the 180° corner is the lowest point and the triangle
                        // points down.
                        angle = ((k * 120) + 60) * 3.141592653589793 / 180d;
                        corners[k + (3 * i)].x = lineInfo2.p2.x +
                                                 (int)Math.Round(
                                                     ((Math.Sin(angle) * li.delY * stopYieldSignSize) -
                                                      (size * li.delX)) / li.length, MidpointRounding.ToEven);
                        corners[k + (3 * i)].y = lineInfo2.p2.y -
                                                 (int)Math.Round(
                                                     ((Math.Sin(angle) * li.delX * stopYieldSignSize) +
                                                      (size * li.delY)) / li.length, MidpointRounding.ToEven);
                        corners[k + (3 * i)].z = lineInfo2.p2.z +
                                                 (int)Math.Round(Math.Cos(angle) * stopYieldSignSize, MidpointRounding.ToEven);
                    }
                }

                // Inner triangle in white.
                pointArray2[0] = corners[3];
                pointArray2[1] = corners[4];
                pointArray2[2] = corners[5];
                img.AddPolygon(mainStopLayer, Colors.White.ColorToInt(), pointArray2, 3);
                // Six triangles fill the band between the outer and inner triangles in the sign
                // color. The pairs run (0,1), (1,2) and (2,0) on the outer corners against (3,4),
                // (4,5) and (5,3) on the inner ones.
                pointArray2[0] = corners[0];
                pointArray2[1] = corners[1];
                pointArray2[2] = corners[3];
                img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, pointArray2, 3);
                pointArray2[0] = corners[3];
                pointArray2[1] = corners[1];
                pointArray2[2] = corners[4];
                img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, pointArray2, 3);
                pointArray2[0] = corners[1];
                pointArray2[1] = corners[2];
                pointArray2[2] = corners[4];
                img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, pointArray2, 3);
                pointArray2[0] = corners[4];
                pointArray2[1] = corners[2];
                pointArray2[2] = corners[5];
                img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, pointArray2, 3);
                pointArray2[0] = corners[2];
                pointArray2[1] = corners[0];
                pointArray2[2] = corners[5];
                img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, pointArray2, 3);
                pointArray2[0] = corners[5];
                pointArray2[1] = corners[0];
                pointArray2[2] = corners[3];
                img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, pointArray2, 3);
                // The outer triangle is added again in white with reversed vertex order (0,2,1).
                pointArray2[0] = corners[0];
                pointArray2[1] = corners[2];
                pointArray2[2] = corners[1];
                img.AddPolygon(mainStopLayer, Colors.White.ColorToInt(), pointArray2, 3);
                return;
            }

            // Flat yield sign: an outer triangle at 0.8 of gMinCurveRad·adj in the sign color,
            // then an inner one at 0.6 in white. The corners array is reused, so the second pass
            // overwrites the first three entries after they have been added.
            for (i = 0; i <= 1; i++)
            {
                stopYieldSignSize =
                    (int)Math.Round(
                                SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad * 0.8 * adj,
                                MidpointRounding.ToEven);
                if (i == 1)
                {
                    stopYieldSignSize =
                        (int)Math.Round(
                                    SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad * 0.6 * adj,
                                    MidpointRounding.ToEven);
                }

                for (var j = 0; j <= 2; j++)
                {
                    angle = ((j * 120) + 60) * 3.141592653589793 / 180d;
                    corners[j].x = pt.x + (int)Math.Round(
                                       ((Math.Cos(angle) * li.delX) + (Math.Sin(angle) * li.delY)) / li.length *
                                       stopYieldSignSize, MidpointRounding.ToEven);
                    corners[j].y = pt.y + (int)Math.Round(
                                       ((-Math.Sin(angle) * li.delX) + (Math.Cos(angle) * li.delY)) / li.length *
                                       stopYieldSignSize, MidpointRounding.ToEven);
                    // Flat yield corners take their height from li.z1, while the flat stop sign
                    // uses pt.z.
                    corners[j].z = li.z1;
                }

                if (i == 0)
                {
                    img.AddPolygon(mainStopLayer, CommonConstants.STOP_YIELD_SIGN_COLOR, corners, 3);
                }
                else
                {
                    img.AddPolygon(mainStopLayer, Colors.White.ColorToInt(), corners, 3);
                }
            }
        }
        /// <summary>
        /// Computes a detector line li for lane ln, starting st units back from the lane exit and
        /// spanning size units upstream. It returns false when no detector can be placed. Lanes on
        /// a right-turn island may be handed to RTDetectorLocation instead.
        /// </summary>
        private bool DetectorLocation(int ln, int st, int size, ref LineInfo li)
        {
            bool flag = false;
            double num;
            double num2;
            // Offset added to InputLinkLength when the lane's exit is pulled back from the curve
            // entry. It is the negated LaneExitToCurveEntryNegativeDist.
            int num3 = -mLanes[ln].Geometry.LaneExitToCurveEntryNegativeDist;
            if (Geometry.BuiltOutgoingRTIsland)
            {
                // Marks lanes counted among the last RTIslandLanesNumber lanes at the exit, that
                // is, the island lanes.
                if (ln >= Geometry.LinkLanesNumberAtExit - Geometry.RTIslandLanesNumber)
                {
                    flag = true;
                }

                // With an outgoing island, lanes at or beyond NotRTOnlyLanesNumber get no detector
                // unless mRightChannelType is 4. With type 4 they are treated as island lanes.
                if ((ln >= Geometry.NotRTOnlyLanesNumber) &&
                    (mLinkApproach.mRightChannelType != Convert.ToByte(4)))
                {
                    return false;
                }

                if ((ln >= Geometry.NotRTOnlyLanesNumber) &&
                    (mLinkApproach.mRightChannelType == Convert.ToByte(4)))
                {
                    flag = true;
                }
            }

            // An island lane whose detector starts before the island curve entry (measured from
            // the lane exit) is placed on the right-turn path curve instead. This check comes
            // before the size test, so a zero size still reaches RTDetectorLocation.
            if (flag &&
                (st < ((-mLanes[ln].Geometry.LaneExitToCurveEntryNegativeDist) +
                       mLanes[ln].Geometry.LaneExitToRTICurveEntryDist)) &&
                (mLinkApproach.mRightChannelType == Convert.ToByte(4)))
            {
                return RTDetectorLocation(ln, st, size, ref li);
            }

            if (size == 0)
            {
                return false;
            }

            // Distance along the link of the detector's downstream end. A storage lane clamps it
            // to its start at NodeToLinkEntry + LinkLength − LaneStorageLength, so the detector
            // cannot fall upstream of the bay.
            num2 = (Geometry.InputLinkLength + num3) - st;
            if ((mLanes[ln].Geometry.LaneStorageLength > 0) &&
                (num2 < ((Geometry.NodeToLinkEntry + Geometry.LinkLength) -
                                       mLanes[ln].Geometry.LaneStorageLength)))
            {
                num2 = (Geometry.NodeToLinkEntry + Geometry.LinkLength) -
                       mLanes[ln].Geometry.LaneStorageLength;
            }

            // li.p1 is written here even when a later check returns false.
            GetLinkLanePoint(ln, num2, 0.5, ref li.p1);
            // Distance of the upstream end, with the same storage-bay clamp. Example: with
            // InputLinkLength 500, offset 0, st 20 and size 30, the ends are at 480 and 450. A bay
            // starting at 475 clamps the upstream end to 475, leaving 5.
            num = Geometry.InputLinkLength + num3 - (st + size);
            if (mLanes[ln].Geometry.LaneStorageLength > 0)
            {
                num = Math.Max(num,
                               ((Geometry.NodeToLinkEntry + Geometry.LinkLength) -
                                mLanes[ln].Geometry.LaneStorageLength));
            }

            // Detectors shorter than 10 units after clamping are rejected. In the bay example
            // above, 480 − 475 = 5 returns false.
            if ((num2 - num) < 10d)
            {
                return false;
            }

            GetLinkLanePoint(ln, num, 0.5, ref li.p2);
            linecalc6Unit.CalcLineInfo(ref li);
            return true;
        }
        /// <summary>
        /// Writes into pnt the point of lane ln lying station units back from the lane exit, at the
        /// given lateral offset, using the same storage-bay clamp as DetectorLocation.
        /// </summary>
        private bool GetLanePoint(int ln, int station, double offset, ref PointInfo pnt)
        {
            double num = 0d;
            // Any exception from the lane lookup or the point calculation is swallowed, leaving
            // pnt as the callee left it.
            try
            {
                num = (Geometry.InputLinkLength - mLanes[ln].Geometry.LaneExitToCurveEntryNegativeDist) -
                      station;
                if ((mLanes[ln].Geometry.LaneStorageLength > 0) &&
                    (num < ((Geometry.NodeToLinkEntry + Geometry.LinkLength) -
                                           mLanes[ln].Geometry.LaneStorageLength)))
                {
                    num = (Geometry.NodeToLinkEntry + Geometry.LinkLength) -
                          mLanes[ln].Geometry.LaneStorageLength;
                }

                GetLinkLanePoint(ln, num, offset, ref pnt);
            }
            catch (Exception)
            {
            }

            // The return value is false on every path; the point is delivered only through pnt.
            return false;
        }
        /// <summary>
        /// Picks one direction the lane serves. It first scans from just below LN_RIGHT_TURN down
        /// to LN_U_TURN, then LN_RIGHT_TURN up to LN_RIGHT_TURN_2. It returns the first direction
        /// found, or 0 when the lane has none of them.
        /// </summary>
        private DirectionEnum LGForLane(int ln)
        {
            DirectionEnum num = 0;
            num = 0;
            for (DirectionEnum num2 = DirectionEnum.LN_RIGHT_TURN - 1; num2 >= DirectionEnum.LN_U_TURN; num2 -= 1)
            {
                if (mLanes[ln].Geometry.LaneDirectionsSet.Contains(num2))
                {
                    num = num2;
                    return num;
                }
            }

            for (DirectionEnum num3 = DirectionEnum.LN_RIGHT_TURN; num3 <= DirectionEnum.LN_RIGHT_TURN_2; num3 += 1)
            {
                if (mLanes[ln].Geometry.LaneDirectionsSet.Contains(num3))
                {
                    num = num3;
                    return num;
                }
            }

            return num;
        }
        /// <summary>
        /// Returns the destination approach id of this link's first movement (in enum order from
        /// LN_U_TURN) when no movement from a link lying leftward before it crosses that movement.
        /// It returns 0 otherwise, and also when there are no exit lanes or the first movement is a
        /// U-turn.
        /// </summary>
        private int MedianLine()
        {
            int num3 = 0;
            if (Geometry.LinkLanesNumberAtExit > 0)
            {
                num3 = 0;
                int num;
                int num2;
                TNode mOwnerTObject = this.mOwnerTObject;

                for (DirectionEnum num4 = DirectionEnum.LN_U_TURN; num4 <= DirectionEnum.LN_RIGHT_TURN_2; num4 += 1)
                {
                    if (DirectionLanesExist(num4))
                    {
                        // At an intersection the destination comes from the lane group; other node
                        // types use the node's classic through approach.
                        if (mOwnerTObject.mCoreNode is CoreIntersection)
                        {
                            num3 = mLinkApproach.lngrps[(int)num4].mDestinationApproachId;
                        }
                        else
                        {
                            num3 = mOwnerTObject.mCoreNode.FindClassicThruApproachId(mLinkApproachId);
                        }

                        if (num4 == DirectionEnum.LN_U_TURN)
                        {
                            num3 = 0;
                        }

                        // Only the first direction that has lanes is used.
                        break;
                    }
                }

                if (num3 == 0)
                {
                    return num3;
                }
                else
                {
                    // num2 counts how many eighths to the left of this approach the destination
                    // lies. The loop then visits every approach 1 to 7 eighths to the left.
                    num2 = GrapHelpUnitUnit.LeftEightsBetweenApproaches(mLinkApproachId, num3);
                    for (int i = 1; i <= 7; i++)
                    {
                        num = GrapHelpUnitUnit.LeftApproachByEights(mLinkApproachId, i);


                        // Slots without a TLink, or with a different link type, are skipped.
                        var mNodeLink = mOwnerTObject.mNodeLinks[num] as TLink;

                        if (mNodeLink != null)
                        {
                            for (var direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2;
                                 direction += 1)
                            {
                                if (!mNodeLink.DirectionLanesExist(direction) ||
                                    mNodeLink.mLinkApproach.lngrps[(int)direction] == null)
                                    continue;

                                int approachEightsToLeft =
                                    GrapHelpUnitUnit.LeftEightsBetweenApproaches(
                                        mLinkApproachId,
                                        mNodeLink.mLinkApproach.lngrps[(int)direction].mDestinationApproachId);
                                // A movement from a link at or before the destination (i ≤ num2)
                                // that ends at or beyond it crosses this movement. So does one
                                // from a link beyond it (i > num2) that ends before it. Example:
                                // with num2 = 3, a link at i = 2 turning into the approach 5
                                // eighths left sets the result to 0.
                                if ((i <= num2) && (approachEightsToLeft >= num2))
                                {
                                    num3 = 0;
                                }

                                if ((i > num2) && (approachEightsToLeft < num2))
                                {
                                    num3 = 0;
                                }
                            }
                        }
                    }
                }
            }

            return num3;
        }
        /// <summary>
        /// True only when lane_id and path_id index an existing entry path, that path is a
        /// right-turn path curve, and distance is still short of that curve's right-turn stop. The
        /// &amp;&amp; chain checks the bounds before any indexing.
        /// </summary>
        private bool OnRTI(int lane_id, int path_id, double distance)
        {
            if (((lane_id >= 0) && (lane_id < Geometry.LinkLanesNumberAtExit)) &&
                ((path_id >= 0) && (path_id < mLanes[lane_id].Geometry.LaneEntryCurvesNumber)) &&
                ((mLanes[lane_id].mLaneEntryNodePaths[path_id] is TNodeRTPathCurve) &&
                 (distance < mLanes[lane_id].mLaneEntryNodePaths[path_id].Geometry.RTLaneStopFromLaneEntry)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Places a detector on the right-turn path curve used by lane ln. The curve is found in
        /// the lane entry paths of the next link in the approach's rightmost direction, at the
        /// lowest destination lane of ln.
        /// </summary>
        private bool RTDetectorLocation(int ln, int st, int size, ref LineInfo li)
        {
            PointInfoF pointInfoF;
            PointInfoF pointInfoF2;
            pointInfoF = default(PointInfoF);
            pointInfoF2 = default(PointInfoF);

            var num3 = default(double);
            TLink tlink2;
            DirectionEnum rtThroughDirection = DirectionEnum.LN_NONE;
            rtThroughDirection = mLinkApproach.FindRightestDirection();

            tlink2 = NextLinkByDirection(rtThroughDirection);
            // Returns false when ln has no destination lane, or no connecting curve, in that
            // direction.
            int num = mLanes[ln].Geometry.MinDestLaneId[(int)rtThroughDirection];
            if (num == CommonConstants.NO_DESTINATION_LANE_ID)
            {
                return false;
            }

            int num2 = mLanes[ln].Geometry.GetDestCurveId(rtThroughDirection, num);
            if (num2 == CommonConstants.NO_DESTINATION_CURVE_ID)
            {
                return false;
            }

            var pathCurve = tlink2.mLanes[num].mLaneEntryNodePaths[num2];
            // Distances are measured back from the curve's right-turn stop. Example: stop at 100,
            // st 10 and size 20 place p1 at 90 and p2 at 70 along the curve.
            num3 = pathCurve.Geometry.RTLaneStopFromLaneEntry - st;
            pathCurve.GetCurveUpPoint(num3, ref pointInfoF, ref pointInfoF2);
            LineCalcFloatUnitUnit.IntPoint(pointInfoF, ref li.p1);
            num3 -= size;
            pathCurve.GetCurveUpPoint(num3, ref pointInfoF, ref pointInfoF2);
            LineCalcFloatUnitUnit.IntPoint(pointInfoF, ref li.p2);
            // Both ends are lifted by one unit in z.
            li.p1.z++;
            li.p2.z++;
            linecalc6Unit.CalcLineInfo(ref li);
            return true;
        }
        /// <summary>
        /// Draws a lane marking between pt1 and pt2 as two parallel lines. A solid line sits on one
        /// side of the pt1–pt2 line and a dashed line the same distance on the other side.
        /// </summary>
        private void addTWLTL(Scene img, PointInfo pt1, PointInfo pt2)
        {
            int lineWidth, maxLineLengthToDrawDash;
            LineInfo lineInfo2;
            StationInfo stationInfo;
            PointInfo point1;
            PointInfo point2;
            lineInfo2 = default(LineInfo);
            stationInfo = default(StationInfo);
            point1 = default(PointInfo);
            point2 = default(PointInfo);


            lineInfo2.p1 = pt1;
            lineInfo2.p2 = pt2;
            linecalc6Unit.CalcLineInfo(ref lineInfo2);
            // The half-spacing of the pair is 15 on metric networks and 5 otherwise, and it also
            // applies when no CoreNetwork is available.
            if (((NetManagerHelper.gNetManager.GetNet() as CoreNetwork)?.mIsMetric)
                .GetValueOrDefault())
            {
                maxLineLengthToDrawDash = 15;
            }
            else
            {
                maxLineLengthToDrawDash = 5;
            }

            linecalc6Unit.OffsetLine(ref lineInfo2, maxLineLengthToDrawDash);
            img.AddLine(NetManagerHelper.gNetManager.mLayers[(int)TerrainItems.LaneInternalLines], -2,
                        (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)TerrainItems.LaneInternalLines],
                        lineInfo2.p1, lineInfo2.p2);
            // Shifting back by twice the first offset moves the line to the mirrored position for
            // the dashes.
            linecalc6Unit.OffsetLine(ref lineInfo2, (-maxLineLengthToDrawDash) * 2);

            lineWidth = 0;
            stationInfo.offset = 0;
            // Dashes start every mDashIntv from station 0 while the start is more than half a dash
            // before the end. Example: length 100, dash 10 and interval 30 give dashes 0–10,
            // 30–40, 60–70 and 90–100.
            for (; lineWidth < (lineInfo2.length -
                                SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength / 2);
                 lineWidth += SynchroDesktopSession.ProjectModel.ProjectParameters.mDashIntv)
            {
                stationInfo.station = lineWidth;
                linecalc6Unit.StationOffsetToPoint(lineInfo2, stationInfo, ref point1);
                stationInfo.station = lineWidth +
                                      SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength;
                // The last dash is clipped to the line's end.
                if (stationInfo.station > lineInfo2.length)
                {
                    stationInfo.station = lineInfo2.length;
                }

                linecalc6Unit.StationOffsetToPoint(lineInfo2, stationInfo, ref point2);
                img.AddLine(NetManagerHelper.gNetManager.mLayers[(int)TerrainItems.LaneInternalLines], -2,
                            (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)TerrainItems.LaneInternalLines],
                            point1, point2);
            }
        }
        /// <summary>
        /// Splits this link's destination volumes for fleet fl among the approaches of the adjacent
        /// intersection feeding the link. It fills mVolDestOD[fl, direction, slot] and
        /// mVolTotOD[fl, slot] and sets mUseOD. Slots 1 to 9 index the adjacent node's approaches;
        /// slot 5 carries mVolAdd.
        /// </summary>
        private void CalcVolFlows(eFleet fl, TInterval itvl)
        {
            var approachVolumes = new int[10];

            int lnApproachId = 0, scen, lgIncomingFlow, mTotalMovVol, mThruIncomingFlow;
            DirectionEnum approachDirection;

            var approachNode = (CoreNode)mLinkApproach.mApproachNode;
            
            // Finds the neighbouring intersection along this approach and, through lnApproachId,
            // its approach id for this link. If there is none, or the node is not a
            // CoreIntersection, it returns early and leaves mUseOD and the OD tables untouched.
            var adjacentNodeId = approachNode.FindNextIntersection(mLinkApproachId, ref lnApproachId, true);
            if (adjacentNodeId == 0)
            {
                return;
            }
            var adjacentNode = NetManagerHelper.gNetManager.GetNet().NetNode(adjacentNodeId);

            if (!(adjacentNode is CoreIntersection))
            {
                return;
            }

            mUseOD = true;
            // approachVolumes[s] is the doctored volume of the lane group at approach s that turns
            // into this link, or 0 when the slot is empty or has no such direction. Slot 5 takes
            // mVolAdd for the fleet.
            for (scen = 1; scen <= 9; scen++)
            {
                if (scen == 5)
                {
                    approachVolumes[scen] = mVolAdd[(int)fl];
                }
                else
                {
                    approachVolumes[scen] = 0;
                    
                    if (adjacentNode.GetAdjacentNodeId(scen) == 0)
                        continue;

                    approachDirection = adjacentNode.mApproachs[scen].FindDirectionToApproach(lnApproachId);
                    if (approachDirection == DirectionEnum.LN_NONE)
                        continue;

                    approachVolumes[scen] = LinkDoctoredVol.GetDoctoredVol(adjacentNode.GetLG(scen, approachDirection),
                                                                           fl, ref itvl);
                }
            }

            // A zero total becomes 1 so the first estimate below cannot divide by zero.
            mTotalMovVol = mVolTot[(int)fl];
            if (mTotalMovVol == 0)
            {
                mTotalMovVol = 1;
            }

            // First estimate for each direction and slot: weight × direction volume × slot inflow
            // ÷ (total × 100). Example: weight 50, direction 200, inflow 300 and total 600 give
            // 50·200·300 / 60000 = 50.
            for (scen = 1; scen <= 9; scen++)
            {
                mThruIncomingFlow = approachVolumes[scen];
                for (var direction = DirectionEnum.LN_U_TURN;
                     direction <= MaxVolumeDirection; direction += 1)
                {
                    int num8 = mVolDest[(int)fl, (int)direction];
                    if (direction <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        if (mLinkApproach.lngrps[(int)direction] == null)
                        {
                            lgIncomingFlow = 0;
                        }
                        else
                        {
                            lgIncomingFlow =
                                mLinkApproach.lngrps[(int) direction].laneGroupScenario.wtFact[scen];
                        }
                    }
                    else
                    {
                        // Directions beyond LN_RIGHT_TURN_2 use the approach's sink weight factor
                        // for the slot.
                        lgIncomingFlow = mLinkApproach.approachScenario.sinkWtFact[scen];
                    }

                    mVolDestOD[(int) fl, (int) direction, scen] = DelphiFunctions.MulDiv(
                        lgIncomingFlow*num8, mThruIncomingFlow, mTotalMovVol*100);
                }
            }


            // Up to five rounds of alternating row and column scaling (iterative proportional
            // fitting). Rows are scaled so each direction's slots sum to mVolDest, then columns so
            // each slot's directions sum to its inflow. It stops early once the largest mismatch
            // is at most 2.
            for (int i = 1; i <= 5; i++)
            {
                var num4 = 0;
                for (var direction = DirectionEnum.LN_U_TURN; direction <= MaxVolumeDirection; direction += 1)
                {
                    var tempCheckSum = 0;
                    var volumeInDirection = mVolDest[(int)fl, (int)direction];
                    // Directions with zero volume are neither measured nor rescaled.
                    if (volumeInDirection == 0)
                    {
                        continue;
                    }

                    for (scen = 1; scen <= 9; scen++)
                    {
                        tempCheckSum += mVolDestOD[(int)fl, (int)direction, scen];
                    }

                    num4 = Math.Max(num4, Math.Abs(volumeInDirection - tempCheckSum));
                    if (Math.Abs(volumeInDirection - tempCheckSum) <= 2)
                    {
                        continue;
                    }

                    // A zero row sum is replaced by 1 only to avoid division; scaling zeros by
                    // volume/1 still leaves them zero.
                    if (tempCheckSum == 0)
                    {
                        tempCheckSum = 1;
                    }

                    for (scen = 1; scen <= 9; scen++)
                    {
                        mVolDestOD[(int)fl, (int)direction, scen] = DelphiFunctions.MulDiv(
                            mVolDestOD[(int)fl, (int)direction, scen], volumeInDirection, tempCheckSum);
                    }
                }

                if (num4 <= 2)
                {
                    break;
                }

                // The second half of the round balances each slot's column against
                // approachVolumes, skipping slots with no inflow.
                num4 = 0;
                for (scen = 1; scen <= 9; scen++)
                {
                    int num8 = approachVolumes[scen];
                    if (num8 == 0)
                    {
                        continue;

                    }

                    var num5 = 0;
                    for (var direction = DirectionEnum.LN_U_TURN;
                        direction <= MaxVolumeDirection;
                        direction += 1)
                    {
                        num5 += mVolDestOD[(int) fl, (int) direction, scen];
                    }

                    num4 = Math.Max(num4, Math.Abs(num8 - num5));
                    if (Math.Abs(num8 - num5) <= 2)
                    {
                        continue;
                    }

                    if (num5 == 0)
                    {
                        num5 = 1;
                    }

                    for (DirectionEnum direction = DirectionEnum.LN_U_TURN;
                         direction <= MaxVolumeDirection;
                         direction += 1)
                    {
                        mVolDestOD[(int) fl, (int) direction, scen] = DelphiFunctions.MulDiv(
                            mVolDestOD[(int) fl, (int) direction, scen], num8, num5);
                    }
                }

                if (num4 <= 2)
                {
                    break;
                }
            }

            // The OD totals are the balanced column sums, stored only for slots with inflow. Other
            // slots keep whatever mVolTotOD held before.
            for (scen = 1; scen <= 9; scen++)
            {
                int num8 = approachVolumes[scen];
                if (num8 != 0)
                {
                    var num5 = 0;
                    for (var direction = DirectionEnum.LN_U_TURN;
                         direction <= MaxVolumeDirection;
                         direction += 1)
                    {
                        num5 += mVolDestOD[(int) fl, (int) direction, scen];
                    }

                    mVolTotOD[(int) fl, scen] = num5;
                }
            }

            // When slot 5 carries fewer than 10 vehicles, it is overwritten with the full
            // destination volumes and total of the fleet.
            if (approachVolumes[5] < 10)
            {
                for (var direction = DirectionEnum.LN_U_TURN;
                     direction <= MaxVolumeDirection;
                     direction += 1)
                {
                    mVolDestOD[(int) fl, (int) direction, 5] = mVolDest[(int) fl, (int) direction];
                }

                mVolTotOD[(int) fl, 5] = mVolTot[(int) fl];
            }
        }
        /// <summary>
        /// Draws the turn-arrow icons of lane lane_id on layer lay. There is one icon per direction
        /// value 1 to 6 that the lane serves, each placed by combine offsets from the base point
        /// found by GetArrowPosition.
        /// </summary>
        private void DrawLaneArrow(int lane_id, ListNode lay, Scene img)
        {
            var dist = 0;
            var size = 0;
            PointInfo point1;
            PointInfo point2;
            LineInfo line;
            StationInfo station;
            point1 = default(PointInfo);
            point2 = default(PointInfo);
            line = default(LineInfo);
            station = default(StationInfo);
            if ((lane_id < 0) || (lane_id >= Geometry.LinkLanesNumberAtExit))
            {
                return;
            }

            bool onRTIsland = false;
            // The island flag is passed to GetArrowPosition, which places the arrow.
            if (lane_id >= Geometry.LinkLanesNumberAtExit - Geometry.RTIslandLanesNumber)
            {
                onRTIsland = true;
            }

            // Icon scale is 11, converted with METER_TO_FEET on metric networks.
            var adjustment = ((NetManagerHelper.gNetManager.GetNet() as CoreNetwork)?.mIsMetric)
                .GetValueOrDefault() ? 11d * GrapHelpUnitUnit.METER_TO_FEET : 11d;
            GetArrowPosition(lane_id, false, ref line, ref point1, ref size, ref dist, onRTIsland);

            for (int i = 1; i <= 6; i++)
            {
                // Direction 1 is not drawn when the lane also has direction 2.
                if (!mLanes[lane_id].Geometry.LaneDirectionsSet.Contains((DirectionEnum) i)
                    || i == 1 && mLanes[lane_id].Geometry.LaneDirectionsSet.Contains((DirectionEnum) 2)) 
                    continue;

                int num4 = i - 1;
                PathGeometry mapLaneIcon = LaneGroupDrawHelper.MapLaneIcons[num4];
                int num5 = linecalc6Unit.LineAngle(line);
                linecalc6Unit.PointToStationOffset(line, point1, ref station);
                // Each icon index has its own X and Y combine offsets, scaled like the icon. This
                // lets several icons drawn for one lane sit next to each other.
                station.offset =-(int) (GrapHelpUnitUnit.MapLaneIconCombineOffsetsX[num4] * adjustment);
                // The station is pulled back by two thirds of the lane width, then moved by the
                // icon's Y offset.
                station.station = station.station +
                                  (int) (-mLanes[lane_id].Geometry.Width/ 1.5 +
                                         GrapHelpUnitUnit.MapLaneIconCombineOffsetsY[num4]*adjustment);
                linecalc6Unit.StationOffsetToPoint(line, station, ref point2);
                // The path is rotated to the angle of the lane line taken from LineAngle.
                img.AddPath(lay, -2, mapLaneIcon, adjustment, num5, point2);
            }
        }
        /// <summary>
        /// Draws the link's street name when FindNameCoords finds a place for it. An optional
        /// four-corner background polygon is drawn behind the text.
        /// </summary>
        private void DrawStreetName(Scene img)
        {
            string text = string.Empty;
            PointInfo pSt;
            pSt = default(PointInfo);
            int num = 0;
            var points = new PointInfo[4];
            var drawAngle = false;
            if (!FindNameCoords(ref text, ref pSt, ref num, ref points, ref drawAngle, -1d))
            {
                return;
            }

            // The background polygon is drawn only while terrain item 0 is visible.
            if (NetManagerHelper.gNetManager.mNetTerrainItemsVisible[0])
            {
                img.AddBackgroundPolygon(
                    NetManagerHelper.gNetManager.mLayers[(int)TerrainItems.Background], -2, points,
                    4);
            }

            int num2 = 33;
            img.AddText(NetManagerHelper.gNetManager.mLayers[(int)TerrainItems.LinkName],
                        NetManagerHelper.gNetManager.mStreetNameTextStyle, -2, pSt, num, text,
                        (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)TerrainItems.LinkName], num2,
                        SynchroColor.Transparent);
        }
        /// <summary>
        /// Lets the first vehicle in each waiting list try to enter, the middle list first and then
        /// the top list, at most one vehicle from each per call.
        /// </summary>
        private void EnterTraffic()
        {
            var tvehicle = mWaitingMidVehicles.FirstSortedVeh();
            if (tvehicle != null)
            {
                // TryToEnter is told whether more vehicles wait behind in the same list.
                if (mWaitingMidVehicles.SortedListSize() > 1)
                {
                    tvehicle.TryToEnter(true);
                }
                else
                {
                    tvehicle.TryToEnter(false);
                }
            }

            tvehicle = mWaitingTopVehicles.FirstSortedVeh();
            if (tvehicle == null)
            {
                return;
            }

            if (mWaitingTopVehicles.SortedListSize() > 1)
            {
                tvehicle.TryToEnter(true);
            }
            else
            {
                tvehicle.TryToEnter(false);
            }
        }
    }
}
