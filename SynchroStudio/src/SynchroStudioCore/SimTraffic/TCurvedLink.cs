/*
 * Models a road link whose centreline is a cubic Bezier curve (Geometry.BezPts) and turns
 * station/offset positions on it into points, direction vectors and drawn shapes. Simulation
 * lookups convert a distance along the link into a curve station: they scale it when
 * InputLinkLength differs from LinkLength, then shift it by UpNodeToRTIDist minus NodeToLinkEntry
 * before sampling the curve. Drawing code adds surface triangles, curb and median lines, lane
 * lines, dashes and two-way-left-turn markings to a Scene, using the global net manager's layers
 * and sizes and the project's dash settings. Lane markings are built on straight exit lines offset
 * lane by lane, then mapped back into curve stations.
 */
using SynchroStudio;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.SimTraffic
{
    /// <summary>
    /// Link variant that replaces the straight-line geometry of TLink with Bezier-based
    /// calculations; every override samples Geometry.BezPts.
    /// </summary>
    public class TCurvedLink : TLink
    {
        /// <summary>
        /// Re-exposes the base geometry as CurvedLinkGeometry; the cast fails at runtime if the
        /// base link was given another geometry kind.
        /// </summary>
        public new CurvedLinkGeometry Geometry => (CurvedLinkGeometry)base.Geometry;
        public TCurvedLink(TNode node, int node_id, int app_id) : base(node, node_id, app_id) { }

        /// <summary>
        /// Returns the tangent line at parameter t: a point on the curve and that point plus the
        /// curve vector there, with derived fields filled by CalcLineInfo.
        /// </summary>
        public override LineInfo GetPointLineInfo(double t)
        {
            PointInfo pt1 = new PointInfo();
            LineInfo li = new LineInfo();
            PointInfo vec = new PointInfo();

            // t is clamped to the range 0 to 1 so the sample index stays within the curve's point
            // count.
            if (t < 0)
            {
                t = 0;
            }
            if (t > 1)
            {
                t = 1;
            }
            // n is the discrete length of the curve; the index n*t is rounded to even, e.g. n=50,
            // t=0.25 gives 12.5 and rounds to 12, while t=0.35 gives 17.5 and rounds to 18.
            int n = linecalc6Unit.BezierLength(Geometry.BezPts);
            linecalc6Unit.BezierPoint(System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(n * t), MidpointRounding.ToEven)), Geometry.BezPts, ref pt1);
            linecalc6Unit.BezierVector(System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(n * t), MidpointRounding.ToEven)), Geometry.BezPts, ref vec);
            li.p1 = pt1;
            // p2 is the point shifted by the curve vector, so the line's direction follows the
            // curve's tangent at that index.
            li.p2.x = pt1.x + vec.x;
            li.p2.y = pt1.y + vec.y;
            li.p2.z = pt1.z + vec.z;
            linecalc6Unit.CalcLineInfo(ref li);
            return li;

        }

        /// <summary>
        /// Finds the curve sample lying farthest to either side of the straight chord between the
        /// left curb at the down node and at the up node, and returns its station and offset
        /// relative to that chord.
        /// </summary>
        public override StationInfo maxCurveOffset()
        {

            StationInfo max_so;
            max_so = new StationInfo();

            int bez_len = 0;
            LineInfo li = new LineInfo();
            StationInfo minso = new StationInfo(),
                    maxso = new StationInfo();
            PointInfo pts1 = new PointInfo();
            StationInfo so = new StationInfo();
            int i = 0;

            // Both extremes start at offset 0, so a side the curve never crosses keeps offset 0,
            // and a curve lying on the chord returns a zero result.
            minso.offset = 0;
            maxso.offset = 0;
            minso.station = 0;
            maxso.station = 0;

            li.p1 = Geometry.LeftCurbAtDownNode;
            li.p2 = Geometry.LeftCurbAtUpNode;
            linecalc6Unit.CalcLineInfo(ref li);

            bez_len = linecalc6Unit.BezierLength(Geometry.BezPts);
            // Takes 20 samples; i starts at 1, so the point at index 0 is never tested, but the
            // last point (i=20) is.
            for (i = 1; i <= 20; i++)
            {
                // bez_len * i / 20 is integer division before the rounding, e.g. bez_len=50, i=3
                // gives 150/20 = 7.
                linecalc6Unit.BezierPoint(Convert.ToInt32(Math.Round(System.Convert.ToDouble(bez_len * i / 20), MidpointRounding.ToEven)),
                        Geometry.BezPts, ref pts1);
                linecalc6Unit.PointToStationOffset(li, pts1, ref so);
                if (so.offset < minso.offset)
                {
                    minso = so;
                }
                if (so.offset > maxso.offset)
                {
                    maxso = so;
                }
            }

            // Picks the side with the larger magnitude; on a tie, the negative-side sample wins.
            if (-minso.offset < maxso.offset)
            {
                max_so = maxso;
            }
            else
            {
                max_so = minso;
            }

            return max_so;
        }

        /// <summary>
        /// Draws this link into the scene, but only when z matches the link's elevation. bBack
        /// selects the filled surface pass; otherwise edge lines, the median or TWLTL, and lane
        /// lines are drawn.
        /// </summary>
        public override void AddLinkToScene(Scene scene, bool bBack, int z)
        {
            int bez_len = 0;
            CoreNode cn;
            int dist = 0;
            LineInfo li = new LineInfo();
            TLink Rlink;
            int first = 0;
            StationInfo si1 = new StationInfo(),
                    si2 = new StationInfo();
            int i = 0;
            PointInfo[] neo_pts = new PointInfo[801];
            int pnts_num = 0,
                outp_num = 0;
            PointInfo[] outline_pts = new PointInfo[CurvedLinkGeometry.OUTLINE_POINTS_MAX_COUNT];

            if (z == Geometry.LinkElevation)
            {
                {
                    // li starts as the draft exit line and is later offset lane by lane to follow
                    // each lane boundary.
                    cn = mOwnerTObject.mCoreNode;
                    Geometry.GetLinkDraftExitLine(ref li);
                    // Links with exit lanes draw everything and return here; the reverse-link
                    // check below runs only for links without exit lanes.
                    if (Geometry.LinkLanesNumberAtExit > 0)
                    {
                        if (bBack)
                        {
                            outp_num = 0;
                            pnts_num = 0;

                            // Walks the 12 outline stations as a closed ring; (i + 1) % 12 joins
                            // station 11 back to station 0. Each call appends matching outline and
                            // median points.
                            for (i = 0; i <= 11; i++)
                            {
                                AddSurfaceSegment(ref outline_pts, ref neo_pts,
                                     ref outp_num, ref pnts_num, Geometry.BezPts,
                                     Geometry.OutlineSIs[i], Geometry.OutlineSIs[(i + 1) % 12]);
                                // Once more than 300 outline points are collected, the remaining
                                // segments are not added, so the surface covers only the segments
                                // already gathered.
                                if (outp_num > 300)
                                {
                                    break;
                                }
                            }
                            // Triangulates the strip between the outline and the median points on
                            // layer 1.
                            MakeSurface(outline_pts, neo_pts,
                                 outp_num, scene, NetManagerHelper.gNetManager.mLayers[1]);
                        }
                        else
                        {
                            outp_num = 0;
                            // Fills outline_pts with the link's Bezier outline, drawn as one
                            // polyline on layer 3.
                            Geometry.AddLinkBezierOutline(ref outline_pts, ref outp_num);

                            scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[3], -2, outline_pts, outp_num, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], false);
                            // A positive TWLTL value draws two-way-left-turn markings along the
                            // left side. With left storage lanes, it draws two spans, 11 to 10 and
                            // 9 to 8, and leaves the 10 to 9 span unmarked.
                            if (mLinkApproach.TWLTL > 0)
                            {
                                if (Geometry.LeftStorageLanesNum > 0)
                                {
                                    addTWLTL(scene, Geometry.LeftSideSIs[9], Geometry.LeftSideSIs[8]);
                                    addTWLTL(scene, Geometry.LeftSideSIs[11], Geometry.LeftSideSIs[10]);
                                }
                                else
                                {
                                    addTWLTL(scene, Geometry.LeftSideSIs[11], Geometry.LeftSideSIs[8]);
                                }
                            }
                            else
                            {
                                // Without TWLTL, one polyline on layer 4 follows the left side
                                // through stations 11, 10, 9 and 8. outp_num is reset once, so the
                                // three segments are concatenated.
                                outp_num = 0;
                                if (Geometry.LeftStorageLanesNum > 0)
                                {
                                    Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts,
                                        Geometry.LeftSideSIs[11], Geometry.LeftSideSIs[10]);
                                    Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts,
                                        Geometry.LeftSideSIs[10], Geometry.LeftSideSIs[9]);
                                    Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts,
                                        Geometry.LeftSideSIs[9], Geometry.LeftSideSIs[8]);
                                }
                                else
                                {
                                    Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts,
                                        Geometry.LeftSideSIs[11], Geometry.LeftSideSIs[8]);
                                }
                                scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[4], -2, outline_pts, outp_num, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], false);
                            }

                            // first accumulates lane widths, giving the offset of each lane line
                            // from the left edge; the zero offset leaves li on the draft exit
                            // line.
                            first = 0;
                            linecalc6Unit.OffsetLine(ref li, first);

                            // First group: the boundary line to the right of each left storage
                            // lane, drawn solid from the lane-line station back to where the
                            // storage begins.
                            for (i = 0; i <= Geometry.LeftStorageLanesNum - 1; i++)
                            {
                                linecalc6Unit.OffsetLine(ref li, mLanes[i].Geometry.Width);
                                first = first + mLanes[i].Geometry.Width;
                                si2.station = GetLaneLineStation(i, ref dist);
                                // Moves a station measured on the straight exit line into the
                                // curve's station frame by aligning the line's end with the far
                                // end of the link. E.g. LinkLength 500, NodeToLinkEntry 20,
                                // LinkExitToNode 30, li.length 100: station 80 becomes 530.
                                si2.station = si2.station + Geometry.LinkLength + Geometry.NodeToLinkEntry + Geometry.LinkExitToNode - li.length;
                                si2.offset = first;
                                si1 = si2;
                                // The storage start falls back in stages. If the link is longer
                                // than storage plus taper, it is LaneStorageLength before the link
                                // end. Otherwise it is ten times mTaper[0] when the link is longer
                                // than that, and half the link length if not. E.g. LinkLength 400,
                                // storage 150, taper 50 places it at NodeToLinkEntry + 250.
                                if (Geometry.LinkLength > mLanes[i].Geometry.LaneStorageLength + mLanes[i].Geometry.Taper)
                                {
                                    si1.station = Geometry.NodeToLinkEntry + Geometry.LinkLength - mLanes[i].Geometry.LaneStorageLength;
                                }
                                else if (Geometry.LinkLength > mLinkApproach.mTaper[0] * 10)
                                {
                                    si1.station = mLinkApproach.mTaper[0] * 10;
                                }
                                else
                                {
                                    si1.station = Geometry.LinkLength / 2;
                                }
                                outp_num = 0;
                                Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts, si2, si1);
                                scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[2], -2, outline_pts, outp_num, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[2], false);

                            }

                            // Second group: the lines between adjacent main lanes,
                            // LinkMainLanesNumber - 1 of them. dist, returned through ref by
                            // GetLaneLineStation, is the lower station bound for their dashes.
                            for (i = Geometry.LeftStorageLanesNum; i <= Geometry.LeftStorageLanesNum + Geometry.LinkMainLanesNumber - 2; i++)
                            {
                                linecalc6Unit.OffsetLine(ref li, mLanes[i].Geometry.Width);
                                first = first + mLanes[i].Geometry.Width;
                                si2.station = GetLaneLineStation(i, ref dist);
                                si2.station = si2.station + Geometry.LinkLength + Geometry.NodeToLinkEntry + Geometry.LinkExitToNode - li.length;
                                si2.offset = first;
                                // At intersections, a solid line runs from the lane-line station
                                // back to endDist before the link end, or to dist when the link is
                                // not longer than endDist. si2 is left at that solid line's far
                                // end, so the dashes start beyond it.
                                if (cn is CoreIntersection)
                                {
                                    si1 = si2;
                                    if (Geometry.LinkLength > SynchroDesktopSession.ProjectModel.ProjectParameters.endDist)
                                    {
                                        si2.station = Geometry.NodeToLinkEntry + Geometry.LinkLength - SynchroDesktopSession.ProjectModel.ProjectParameters.endDist;
                                    }
                                    else
                                    {
                                        si2.station = dist;
                                    }
                                    outp_num = 0;
                                    Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts, si1, si2);
                                    scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[2], -2, outline_pts, outp_num, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[2], false);
                                }
                                // Dashes run upstream: each one covers mDashLength, and dash
                                // starts are mDashIntv apart. E.g. start 300, interval 30, length
                                // 10 draws 270 to 280, then 240 to 250, and so on while the start
                                // stays at or above dist.
                                si2.station = si2.station - SynchroDesktopSession.ProjectModel.ProjectParameters.mDashIntv;
                                while (si2.station >= dist)
                                {
                                    si1 = si2;
                                    si2.station = si2.station + SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength;
                                    outp_num = 0;
                                    Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts, si1, si2);
                                    scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[2], -2, outline_pts, outp_num, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[2], false);
                                    si2.station = si2.station - SynchroDesktopSession.ProjectModel.ProjectParameters.mDashIntv - SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength;
                                }
                            }

                            // Third group: the lines of the remaining lanes at exit up to the
                            // second-to-last lane; the rightmost lane has no line to its right.
                            for (i = Geometry.LeftStorageLanesNum + Geometry.LinkMainLanesNumber - 1; i <= Geometry.LinkLanesNumberAtExit - 2; i++)
                            {
                                linecalc6Unit.OffsetLine(ref li, mLanes[i].Geometry.Width);
                                first = first + mLanes[i].Geometry.Width;
                                si2.station = GetLaneLineStation(i, ref dist);
                                si2.station = si2.station + Geometry.LinkLength + Geometry.NodeToLinkEntry + Geometry.LinkExitToNode - li.length;
                                si2.offset = first;
                                si1 = si2;
                                // When the link is long enough, si1 moves upstream by a storage
                                // length. Otherwise si2 is set to dist plus ten times mTaper[1],
                                // or to dist plus half the link length, and the segment is drawn
                                // between si1 and si2.
                                if (Geometry.LinkLength > mLanes[i].Geometry.LaneStorageLength + mLinkApproach.mTaper[1] * 10)
                                {
                                    si1.station = Geometry.NodeToLinkEntry + Geometry.LinkLength - mLanes[i + 1].Geometry.LaneStorageLength;
                                }
                                else if (Geometry.LinkLength > mLinkApproach.mTaper[1] * 10)
                                {
                                    si2.station = dist + mLinkApproach.mTaper[1] * 10;
                                }
                                else
                                {
                                    si2.station = dist + Geometry.LinkLength / 2;
                                }
                                outp_num = 0;
                                Geometry.AddBezSegmentEx(ref outline_pts, ref outp_num, Geometry.BezPts, si1, si2);
                                scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[2], -2, outline_pts, outp_num, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[2], false);
                            }
                        }
                        return;
                    }

                    // Links with no exit lanes are drawn as a bare curve only when the reverse
                    // link also has no exit lanes and a larger node id, so only one of the pair
                    // draws it.
                    Rlink = GetReverseLink();
                    if (Rlink.Geometry.LinkLanesNumberAtExit == 0
                            && Rlink.mLinkNodeId > mLinkNodeId)
                    {
                        if (bBack)
                        {
                            scene.AddBezier(NetManagerHelper.gNetManager.mLayers[1], -2, NetManagerHelper.gNetManager.GetNet().DefWidth * 7, Geometry.BezPts);
                        }
                        else
                        {
                            scene.AddBezier(NetManagerHelper.gNetManager.mLayers[4], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], Geometry.BezPts);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the float position and direction of a vehicle at distance dist in lane, with
        /// offset as a fraction of the lane width. Positions far enough upstream on the given entry
        /// node path are handled by the base class.
        /// </summary>
        public override void FindPoint(double dist, int lane, double offset, int up_curve_id,
            ref PointInfoF pnt, ref PointInfoF vec)
        {
            StationInfoF si;
            si = new StationInfoF();
            PointInfo[] pnts = new PointInfo[4];
            // A negative up_curve_id skips the node-path check; otherwise distances before minus
            // NodePathExitToLaneEntry fall outside this curve.
            if (up_curve_id >= 0 && dist < -mLanes[lane].mLaneEntryNodePaths[up_curve_id].Geometry.NodePathExitToLaneEntry)
            {
                base.FindPoint(dist, lane, offset, up_curve_id, ref pnt, ref vec);
                return;
            }

            // The lateral offset is the fraction times the lane width plus the lane's own offset.
            si.offset = offset * mLanes[lane].Geometry.Width + mLanes[lane].Geometry.Offset;

            si.station = dist;
            // Rescales distance from input length to drawn length, e.g. dist 100 with LinkLength
            // 450 and InputLinkLength 500 gives 90. A non-positive input length skips the scaling.
            if (Geometry.InputLinkLength != Geometry.LinkLength && Geometry.InputLinkLength > 0)
            {
                si.station = dist
                    * Geometry.LinkLength / Geometry.InputLinkLength;
            }
            // Shifts into the curve's station frame, which starts UpNodeToRTIDist minus
            // NodeToLinkEntry earlier.
            si.station = si.station - (Geometry.UpNodeToRTIDist - Geometry.NodeToLinkEntry);
            LineCalcFloatUnitUnit.BezierStationOffsetToPointIF(Geometry.BezPts, si, ref pnt);

            // The vector routine takes a four-point control array, so each control coordinate is
            // copied with rounding to the nearest integer, ties to even (2.5 becomes 2).
            pnts[0].x = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[0].x), MidpointRounding.ToEven));
            pnts[0].y = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[0].y), MidpointRounding.ToEven));
            pnts[0].z = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[0].z), MidpointRounding.ToEven));
            pnts[1].x = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[1].x), MidpointRounding.ToEven));
            pnts[1].y = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[1].y), MidpointRounding.ToEven));
            pnts[1].z = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[1].z), MidpointRounding.ToEven));
            pnts[2].x = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[2].x), MidpointRounding.ToEven));
            pnts[2].y = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[2].y), MidpointRounding.ToEven));
            pnts[2].z = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[2].z), MidpointRounding.ToEven));
            pnts[3].x = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[3].x), MidpointRounding.ToEven));
            pnts[3].y = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[3].y), MidpointRounding.ToEven));
            pnts[3].z = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Geometry.BezPts[3].z), MidpointRounding.ToEven));
            LineCalcFloatUnitUnit.BezierVectorIF(si.station, pnts, ref vec);

        }

        /// <summary>
        /// Builds a short line along the curve from an outline station, used for diagrams.
        /// Downstream uses OutlineSIs[5] and steps 100 units toward lower stations; upstream uses
        /// OutlineSIs[2] and steps 100 units toward higher stations.
        /// </summary>
        public override void GetDiagramVector(ref LineInfo li, bool bUpstream)
        {
            StationInfo si;
            si = new StationInfo();
            if (!bUpstream)
            {
                si = Geometry.OutlineSIs[5];
                // Outline stations are stored in a frame offset by UpNodeToRTIDist, so it is
                // subtracted before sampling the Bezier.
                si.station -= Geometry.UpNodeToRTIDist;

                linecalc6Unit.BezierStationOffsetToPoint(Geometry.BezPts, si, ref li.p1);
                si.station -= 100;
                linecalc6Unit.BezierStationOffsetToPoint(Geometry.BezPts, si, ref li.p2);
            }
            else
            {
                si = Geometry.OutlineSIs[2];
                si.station -= Geometry.UpNodeToRTIDist;
                linecalc6Unit.BezierStationOffsetToPoint(Geometry.BezPts, si, ref li.p1);
                si.station += 100;
                linecalc6Unit.BezierStationOffsetToPoint(Geometry.BezPts, si, ref li.p2);
            }
            linecalc6Unit.CalcLineInfo(ref li);
        }

        /// <summary>
        /// Computes the integer point for lane_id at distance dist, with posn across the lane from
        /// 0 to 1; 0.5 is the lane's offset line. An out-of-range lane returns with pnt unchanged.
        /// </summary>
        protected override void GetLinkLanePoint(int lane_id, double dist, double posn, ref PointInfo pnt)
        {
            StationInfo si;
            si = new StationInfo();

            if (lane_id < 0 || lane_id >= Geometry.LinkLanesNumberAtExit)
            {
                return;
            }
            // E.g. width 12 and posn 0.25 give round(-3) = -3 added to the lane offset; rounding
            // is to even.
            si.offset = Convert.ToInt32(Math.Round(Convert.ToDouble(mLanes[lane_id].Geometry.Width * (posn - 0.5)),
                    MidpointRounding.ToEven))
                    + mLanes[lane_id].Geometry.Offset;
            si.station = Convert.ToInt32(Math.Round(dist, MidpointRounding.ToEven));
            if (Geometry.InputLinkLength != Geometry.LinkLength && Geometry.InputLinkLength > 0)
            {
                si.station = Convert.ToInt32(Math.Round(dist
                        * Geometry.LinkLength / Geometry.InputLinkLength, MidpointRounding.ToEven));
            }
            // Same rescale and shift as FindPoint, but the station is rounded to an integer first.
            si.station = si.station - (Geometry.UpNodeToRTIDist - Geometry.NodeToLinkEntry);
            linecalc6Unit.BezierStationOffsetToPoint(Geometry.BezPts, si, ref pnt);

            // Before the curve start, the height is taken from the lane entry point; past the
            // input length, from the lane exit point. The exit check runs second and wins if both
            // hold.
            if (si.station < 0)
            {
                pnt.z = mLanes[lane_id].Geometry.LaneEntryPoint.z;
            }
            if (dist > Geometry.InputLinkLength)
            {
                pnt.z = mLanes[lane_id].Geometry.LaneExitPoint.z;
            }

        }

        /// <summary>
        /// Builds a four-corner polygon for lane ln from its edges meeting the curb lines and, for
        /// storage lanes, the storage start. Each side is traced along the Bezier, and the polygon
        /// is sliced into triangles filled with clr.
        /// </summary>
        protected override void MakeLaneShape(Scene img, int ln, Color clr)
        {
            LineInfo li1 = new LineInfo(),
                liD = new LineInfo(),
                liS = new LineInfo(),
                liE = new LineInfo();

            PointInfo[] cuts = new PointInfo[300];
            StationInfo pt1 = new StationInfo();
            StationInfo[] si = new StationInfo[4];

            LineInfo curblineu = new LineInfo(),
                    curbline = new LineInfo();

            // Straight approximations of the lane: the exit line from the third control point to
            // the down-node curb, and the entry line from the up-node curb to the second control
            // point, each offset by the lane's offset.
            ExitLineFromNode(ln, ref li1);
            EntryLineFromNode(ln, ref liD);


            // curblineu joins outline points 8 and 7 and curbline joins 11 and 0; the lane edges
            // are intersected with these to find the polygon corners.
            curblineu.p1 = Geometry.OutlinePnts[8];
            curblineu.p2 = Geometry.OutlinePnts[7];
            linecalc6Unit.CalcLineInfo(ref curblineu);

            curbline.p1 = Geometry.OutlinePnts[11];
            curbline.p2 = Geometry.OutlinePnts[0];
            linecalc6Unit.CalcLineInfo(ref curbline);

            // Moves both lines half a lane width to one edge; the later shift by a full width
            // gives the opposite edge.
            linecalc6Unit.OffsetLine(ref li1, -mLanes[ln].Geometry.Width / 2);
            linecalc6Unit.OffsetLine(ref liD, -mLanes[ln].Geometry.Width / 2);
            linecalc6Unit.CrossLines(li1, curblineu, ref cuts[0]);

            Geometry.GetLinkDraftExitLine(ref liS);
            Geometry.GetLinkDraftEntryLine(ref liE);

            si[0].station = Geometry.LinkLength + Geometry.LinkExitToNode + Geometry.NodeToLinkEntry - liS.length;

            // Storage lanes end where the storage begins on the exit line, capped at the link
            // length. Other lanes end where their edges cross the curb line through outline points
            // 11 and 0.
            if (mLanes[ln].Geometry.LaneStorageLength > 0)
            {
                pt1.station = li1.length - Geometry.LinkExitToNode - Math.Min(mLanes[ln].Geometry.LaneStorageLength, Geometry.LinkLength);
                pt1.offset = 0;
                linecalc6Unit.StationOffsetToPoint(li1, pt1, ref cuts[1]);

                linecalc6Unit.OffsetLine(ref li1, mLanes[ln].Geometry.Width);
                linecalc6Unit.StationOffsetToPoint(li1, pt1, ref cuts[2]);

            }
            else
            {
                linecalc6Unit.CrossLines(liD, curbline, ref cuts[1]);

                linecalc6Unit.OffsetLine(ref li1, mLanes[ln].Geometry.Width);
                linecalc6Unit.OffsetLine(ref liD, mLanes[ln].Geometry.Width);
                linecalc6Unit.CrossLines(liD, curbline, ref cuts[2]);

            }

            linecalc6Unit.CrossLines(li1, curblineu, ref cuts[3]);

            // The corners are converted to station/offset relative to the draft exit line and then
            // mapped into the curve frame with the same shift used for lane lines.
            linecalc6Unit.PointToStationOffset(liS, cuts[0], ref si[0]);
            linecalc6Unit.PointToStationOffset(liS, cuts[3], ref si[3]);

            si[0].station = si[0].station + Geometry.LinkLength + Geometry.LinkExitToNode + Geometry.NodeToLinkEntry - liS.length;
            si[3].station = si[3].station + Geometry.LinkLength + Geometry.LinkExitToNode + Geometry.NodeToLinkEntry - liS.length;

            if (mLanes[ln].Geometry.LaneStorageLength > 0)
            {
                linecalc6Unit.PointToStationOffset(liS, cuts[1], ref si[1]);
                linecalc6Unit.PointToStationOffset(liS, cuts[2], ref si[2]);

                si[1].station = si[1].station + Geometry.LinkLength + Geometry.LinkExitToNode + Geometry.NodeToLinkEntry - liS.length;
                si[2].station = si[2].station + Geometry.LinkLength + Geometry.LinkExitToNode + Geometry.NodeToLinkEntry - liS.length;

            }
            else
            {
                // Without storage, corners 1 and 2 are measured on the draft entry line and used
                // without the shift.
                linecalc6Unit.PointToStationOffset(liE, cuts[1], ref si[1]);
                linecalc6Unit.PointToStationOffset(liE, cuts[2], ref si[2]);

            }
            // cuts is reused as the output buffer starting at index 0, overwriting the corner
            // points; this is why every corner is converted to si first. Four segments close the
            // ring back to si[0].
            int num = 0;
            Geometry.AddBezSegmentEx(ref cuts, ref num, Geometry.BezPts, si[0], si[1]);
            Geometry.AddBezSegmentEx(ref cuts, ref num, Geometry.BezPts, si[1], si[2]);
            Geometry.AddBezSegmentEx(ref cuts, ref num, Geometry.BezPts, si[2], si[3]);
            Geometry.AddBezSegmentEx(ref cuts, ref num, Geometry.BezPts, si[3], si[0]);
            TrianglesHelper.SlicePolygon(cuts, num, img, null, -1, -1, -1, string.Empty, clr.ColorToInt());

        }
        /// <summary>
        /// Appends one outline segment and a matching median segment over the same stations, both
        /// shifted by UpNodeToRTIDist. MakeSurface pairs the points by index, so the two arrays are
        /// meant to grow in step.
        /// </summary>
        void AddSurfaceSegment(ref PointInfo[] outline_pts, ref PointInfo[] median_pts,
                                            ref int outline_pts_number,
                                            ref int median_pts_number,
                                            IReadOnlyList<PointInfo> bezier_pnts,
                                            StationInfo si1,
                                            StationInfo si2)
        {

            si1.station -= Geometry.UpNodeToRTIDist;
            si2.station -= Geometry.UpNodeToRTIDist;
            linecalc6Unit.AddCurveBezSegment(ref outline_pts, ref outline_pts_number,
                bezier_pnts, si1, si2);

            // The median copy uses the offset of LeftSideSIs[11] at both ends, so it runs parallel
            // to the curve at a fixed offset.
            si1.offset = Geometry.LeftSideSIs[11].offset;
            si2.offset = Geometry.LeftSideSIs[11].offset;
            linecalc6Unit.AddCurveBezSegment(ref median_pts, ref median_pts_number,
                bezier_pnts, si1, si2);
        }

        /// <summary>
        /// Sends one triangle to the scene, skipping it when any two vertices are exactly equal in
        /// x, y and z, since such a triangle has no area.
        /// </summary>
        void AddSurfaceTriangle(PointInfo[] triangle_pts, Scene image, ListNode lay)
        {

            if ((triangle_pts[0].x == triangle_pts[1].x
                    && triangle_pts[0].y == triangle_pts[1].y && triangle_pts[0].z == triangle_pts[1].z)
                    || (triangle_pts[0].x == triangle_pts[2].x
                        && triangle_pts[0].y == triangle_pts[2].y && triangle_pts[0].z == triangle_pts[2].z)
                    || (triangle_pts[2].x == triangle_pts[1].x
                            && triangle_pts[2].y == triangle_pts[1].y && triangle_pts[2].z == triangle_pts[1].z))
            {
                return;
            }
            TrianglesHelper.DoTriangle(ref triangle_pts, 1, image, lay);

        }

        /// <summary>
        /// Draws a two-way-left-turn marking between si1 and si2. A solid line runs at +dash_width
        /// from the given offset, and dashes run at -dash_width from it; dash_width is 15 for
        /// metric nets and 5 otherwise.
        /// </summary>
        private void addTWLTL(Scene img, StationInfo si1, StationInfo si2)
        {
            int i = 0;
            int neo_pts_n = 0,
                    dash_width = 0;
            PointInfo[] neo_pts = new PointInfo[801];
            StationInfo si = new StationInfo(),
                    mm1 = new StationInfo();

            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                dash_width = 15;
            }
            else
            {
                dash_width = 5;
            }
            si1.offset = si1.offset + dash_width;
            si2.offset = si2.offset + dash_width;
            neo_pts_n = 0;
            Geometry.AddBezSegmentEx(ref neo_pts, ref neo_pts_n, Geometry.BezPts, si1, si2);

            img.AddPolyline(NetManagerHelper.gNetManager.mLayers[4], -2, neo_pts, neo_pts_n, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], false);
            // Subtracting twice dash_width moves the offset from the solid line's side to the
            // dashed side.
            si1.offset = si1.offset - 2 * dash_width;
            si2.offset = si2.offset - 2 * dash_width;

            // Dashes start every mDashIntv from si1.station and are drawn only while the start is
            // below si2.station minus half a dash length; if si1.station is not below that bound,
            // no dashes appear.
            for (i = si1.station; i < si2.station - SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength / 2; i = i + SynchroDesktopSession.ProjectModel.ProjectParameters.mDashIntv)
            {
                si.station = i;
                // Offsets are interpolated linearly between the ends, e.g. si1 (100, 40), si2
                // (300, 60), i=150 gives 40 + round(20*50/200) = 45.
                si.offset = (int)(si1.offset + Math.Round((double)((si2.offset - si1.offset) * (i - si1.station)) / (double)(si2.station - si1.station), MidpointRounding.ToEven));
                mm1.station = i + SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength;
                // A dash is clipped at si2 so it never runs past the span end.
                if (mm1.station > si2.station)
                {
                    mm1.station = si2.station;
                }
                mm1.offset = (int)(si1.offset + Math.Round((double)((si2.offset - si1.offset) * (mm1.station - si1.station)) / (double)(si2.station - si1.station), MidpointRounding.ToEven));
                neo_pts_n = 0;
                Geometry.AddBezSegmentEx(ref neo_pts, ref neo_pts_n, Geometry.BezPts, si, mm1);
                img.AddPolyline(NetManagerHelper.gNetManager.mLayers[4], -2, neo_pts, neo_pts_n, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], false);
            }

        }

        /// <summary>
        /// Fills liB with the entry tangent line for a lane; an out-of-range lane_id leaves liB
        /// unchanged.
        /// </summary>
        void EntryLineFromNode(int lane_id, ref LineInfo liB)
        {
            if (lane_id < 0 || lane_id >= Geometry.LinkLanesNumberAtExit)
            {
                return;
            }

            liB.p1 = Geometry.LeftCurbAtUpNode;
            liB.p2 = Geometry.BezPts[1];
            linecalc6Unit.CalcLineInfo(ref liB);
            linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].Geometry.Offset);

        }

        /// <summary>
        /// Fills liB with the exit tangent line for a lane; an out-of-range lane_id leaves liB
        /// unchanged.
        /// </summary>
        void ExitLineFromNode(int lane_id, ref LineInfo liB)
        {

            if (lane_id < 0 || lane_id >= Geometry.LinkLanesNumberAtExit)
            {
                return;
            }

            liB.p1 = Geometry.BezPts[2];
            liB.p2 = Geometry.LeftCurbAtDownNode;
            linecalc6Unit.CalcLineInfo(ref liB);
            linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].Geometry.Offset);

        }

        /// <summary>
        /// Turns the paired outline and median points into a triangle strip: each step adds two
        /// triangles covering the quad between points i and i+1 of both lines. Fewer than two
        /// points draws nothing.
        /// </summary>
        void MakeSurface(PointInfo[] outline_pts, PointInfo[] median_pts,
                                            int pts_number,
                                            Scene image,
                                            ListNode lay)
        {
            int i = 0;
            PointInfo[] triangle_pts = new PointInfo[3];

            if (pts_number < 2)
            {
                return;
            }

            for (i = 0; i <= pts_number - 2; i++)
            {
                triangle_pts[0] = outline_pts[i];
                triangle_pts[1] = outline_pts[i + 1];
                triangle_pts[2] = median_pts[i];
                AddSurfaceTriangle(triangle_pts, image, lay);

                triangle_pts[0] = outline_pts[i + 1];
                triangle_pts[1] = median_pts[i + 1];
                triangle_pts[2] = median_pts[i];
                AddSurfaceTriangle(triangle_pts, image, lay);

            }
        }

    }
}
