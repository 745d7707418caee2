/*
 * Models a road link whose travelled path is a cubic Bezier curve, and derives its geometry, lane
 * positions and drawing from that curve. SetMedian3 builds the straight draft tangents
 * (mDraftBaseBezier) and the left-curb end points from the node points and the approach's two
 * stored Bezier points. SetCrosswalk reads those draft points to place this link's downstream
 * control points and the reverse curved link's upstream ones. MakeLinkPath and CalcInternalDist
 * then derive the entry and exit points and the lengths. Lookups such as FindPoint and
 * GetLinkLanePoint turn a lane distance into a Bezier station by rescaling with
 * mLinkLength/mInputLinkLength and shifting by mUpNodeToRTIDist - mNodeToLinkEntry. AddLinkToScene
 * draws the road surface, curbs, two-way left-turn markings and lane lines, using private helpers
 * that append Bezier segments into shared point buffers.
 */
using System;
using System.Linq;
using LineCalcFloatUnit;
using linecalc6;
using GeometryModel;
using DXFUnit;
using System.Windows.Media.Effects;
using System.Windows.Media;
using IntersectionModel;
using LinkModel;
using MapUnit;
using NetManagerUnit;
using NetModel;
using NetworkModel;
using PlanModel;
using SimTrianglesUnit;
using NodeSTUnit;
using ErrorLogFrm;
using CommonConstants;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.Lookups;
using SynchroStudio.Models.V12.Inventory;
using SynchroStudio.Models.V12.Network;
using SynchroStudio.Models.V12.DxfImage;
using SynchroStudio.Models.V12.SimCurveUnit;
using SimCurveUnit;
using GrapHelpUnit;

namespace SimCurveUnit
{
    /// <summary>
    /// Link variant that stores its geometry as four Bezier control points. The TLink geometry
    /// overrides read mBezPts for the travelled path and mDraftBaseBezier for the straight tangents
    /// at each end.
    /// </summary>
    public class TCurvedLink : LinkUnit.TLink
    {
        #region CurveBezier

        /// <summary>
        /// Length of mBezPts as returned by BezierLength, cached by SetMedian3.
        /// </summary>
        internal int mBezLength = 0;

        /// <summary>
        /// Four control points of the link's curve: [0] and [1] belong to the upstream end and [2]
        /// and [3] to the downstream end. SetCrosswalk writes [2] and [3] here and [0] and [1] on
        /// the reverse link, and MakeLinkPath rebuilds all four against the entry-to-exit line.
        /// </summary>
        public linecalc6.PointInfo[] mBezPts = new linecalc6.PointInfo[4];

        // no lane positioning needed, used for drafting link;
        internal linecalc6.PointInfo[] mDraftBaseBezier = new linecalc6.PointInfo[4];
        #endregion

        public TCurvedLink(object node, int i, int d) : base(node, i, d)
        {
            LinkUnit.TLink mynode = new LinkUnit.TLink(node, i, d);
        }

        /// <summary>
        /// Returns a short line at fraction t along the curve. p1 is the curve point and p2 is that
        /// point plus the curve's direction vector, so the line's heading follows the tangent. t is
        /// clamped to 0..1 and turned into a whole distance along the Bezier; for example, length
        /// 1000 and t 0.25 give distance 250 for both the point and the vector.
        /// </summary>
        public override linecalc6.LineInfo GetPointLineInfo(double t)
        {
            PointInfo p1 = new PointInfo();
            linecalc6.LineInfo li = new LineInfo();
            PointInfo p2 = new PointInfo();

            if (t < 0) t = 0;
            if (t > 1) t = 1;

            int length = linecalc6.linecalc6Unit.BezierLength(this.mBezPts);

            linecalc6.linecalc6Unit.BezierPoint((int)Math.Round(
                        Convert.ToDouble(length * t), MidpointRounding.ToEven),
                    this.mBezPts, ref p1);

            linecalc6.linecalc6Unit.BezierVector((int)Math.Round(
                    Convert.ToDouble(length * t), MidpointRounding.ToEven),
                this.mBezPts, ref p2);

            li.p1 = p1;
            li.p2.x = p1.x + p2.x;
            li.p2.y = p1.y + p2.y;
            li.p2.z = p1.z + p2.z;

            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

            return li;
        }   // GetPointLineInfo()

        /// <summary>
        /// Measures how far the curve bulges from the straight chord between the two left-curb
        /// ends. Twenty samples are taken at length*i/20 for i from 1 to 20, so the start point
        /// itself is not sampled. Each sample is converted to a station and offset against the
        /// chord, and the one with the largest offset magnitude is returned with its sign kept. If
        /// no sample lies off the chord on either side, the default station 0, offset 0 is
        /// returned.
        /// </summary>
        public StationInfo MaxCurveOffset()
        {
            StationInfo rslt = new StationInfo();

            int length = 0;
            LineInfo li = new LineInfo();
            StationInfo si = new StationInfo();
            StationInfo maxOffSi = new StationInfo();
            StationInfo leftmostSi = new StationInfo();
            PointInfo pnt = new PointInfo();
            StationInfo oSi = new StationInfo();
            int i = 0;

            leftmostSi.offset = 0;
            maxOffSi.offset = 0;

            leftmostSi.station = 0;
            maxOffSi.station = 0;

            // The chord runs from the downstream curb point to the upstream one, so offset signs
            // are relative to that direction.
            li.p1 = this.mLeftCurbAtDownNode;
            li.p2 = this.mLeftCurbAtUpNode;

            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

            length = linecalc6.linecalc6Unit.BezierLength(this.mBezPts);

            for (i = 1; i <= 20; i++)
            {
                // length * i / 20 is integer arithmetic, so the distance is truncated before the
                // rounding call; for example, length 1005 and i 1 give 50.
                linecalc6.linecalc6Unit.BezierPoint(
                        (int)Math.Round(Convert.ToDouble(length * i / 20),
                            MidpointRounding.ToEven),
                        this.mBezPts, ref pnt);
                linecalc6.linecalc6Unit.PointToStationOffset(li, pnt, ref oSi);

                if (oSi.offset < leftmostSi.offset)
                {
                    leftmostSi = oSi;
                }

                if (oSi.offset > maxOffSi.offset)
                {
                    maxOffSi = oSi;
                }

            }   //for (i = 1; i <= 20; i++), sample the bez curve 20 times

            // Compares the leftward magnitude with the rightward one. On a tie the leftmost sample
            // wins: offsets -40 and +40 return the -40 sample, while -30 and +45 return the +45
            // sample.
            if (-leftmostSi.offset < maxOffSi.offset)
            {
                rslt = maxOffSi;
            }
            else
            {
                rslt = leftmostSi;
            }


            return rslt;
        }   // MaxCurveOffset()


        /// <summary>
        /// Draws the link into the scene for one elevation level only; a call with any other z
        /// returns at once. With bBack it fills the base road surface; otherwise it draws curbs,
        /// TWLTL markings and lane lines. A link with no exit lanes draws only a plain Bezier. It
        /// does so only when its reverse link also has no exit lanes and a higher node id, so that
        /// of such a pair just one link draws.
        /// </summary>
        public override void AddLinkToScene(SIM_Scene scene, bool bBack, int z)
        {
            TCNode tcNode = null;
            LineInfo li = new LineInfo();
            LinkUnit.TLink rLink = null;
            int offset = 0;
            StationInfo startSi = new StationInfo();
            StationInfo endSi = new StationInfo();
            int lCounter = 0;
            // Scratch buffers shared by every polyline below; each drawing step resets nPts to 0
            // before appending.
            PointInfo[] pts = new PointInfo[801];
            int nPts = 0;
            int nMedianPts = 0;
            int n = 0;
            PointInfo[] outlinePts = new PointInfo[801];

            if (z != this.mLinkElevation)
            {
                return;
            }

            // tcNode decides below whether the main lane lines end in a solid intersection-style
            // section.
            tcNode = ((NodeSTUnit.TNode)this.mOwnerTObject).mTCNode;

            // draw base road;
            this.GetLinkDraftExitLine(ref li);
            if (this.mLinkLanesNumberAtExit > 0)
            {
                if (bBack)
                {
                    nPts = 0;
                    nMedianPts = 0;
                    lCounter = 0;

                    // Walks the twelve outline stations as a closed ring, where (lCounter + 1) %
                    // 12 joins index 11 back to 0. Each step adds outline points and matching
                    // median points, and the walk stops early once more than 300 outline points
                    // are collected.
                    for (lCounter = 0; lCounter <= 11; lCounter++)
                    {
                        AddSurfaceSegment(ref pts, ref outlinePts, ref nPts, ref nMedianPts,
                            this.mBezPts,
                            this.mOutlineSIs[lCounter], this.mOutlineSIs[(lCounter + 1) % 12]);
                        if (nPts > 300)
                        {
                            break;
                        }
                    }

                    // Triangulates the strip between the outline points and the median points onto
                    // the background layer.
                    MakeSurface(pts, outlinePts, nPts, scene,
                        NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.BaseRoadBackground]);
                }
                else
                {
                    // Front pass: curbs first, then lane lines. pts is reused, so each polyline is
                    // drawn before nPts is reset.
                    nPts = 0;
                    // curb line right;

                    if (this.mRightStorageLanesNum > 0)
                    {
                        // With right storage lanes, the right curb is built from three pieces that
                        // also pass through outline stations 3 and 4. Without them, one piece runs
                        // from outline station 2 to 5.
                        AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                            this.mOutlineSIs[2],
                            this.mOutlineSIs[3]);
                        AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                            this.mOutlineSIs[3],
                            this.mOutlineSIs[4]);
                        AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                            this.mOutlineSIs[4],
                            this.mOutlineSIs[5]);
                    }
                    else
                    {
                        AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                            this.mOutlineSIs[2],
                            this.mOutlineSIs[5]);
                    }
                    scene.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.RightCurbLine],
                        -2, //-2: continue
                        pts, nPts,
                        NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.RightCurbLine],
                        false
                    );

                    // left (curb or twltl);
                    if (mLinkApproach.TWLTL > 0)
                    {
                        // With left storage lanes, the marking is split into two runs, side
                        // stations 9 to 8 and 11 to 10, leaving the span between 10 and 9
                        // unmarked. Otherwise one run covers 11 to 8.
                        if (mLeftStorageLanesNum > 0)
                        {
                            addTWLTL(scene, mLeftSideSIs[9], mLeftSideSIs[8]);
                            addTWLTL(scene, mLeftSideSIs[11], mLeftSideSIs[10]);
                        }
                        else
                        {
                            addTWLTL(scene, mLeftSideSIs[11], mLeftSideSIs[8]);
                        }
                    }   // if TWLTL
                    else
                    {
                        // The left curb follows the same index order as the TWLTL runs, from side
                        // station 11 toward 8, and passes through 10 and 9 when storage lanes
                        // exist.
                        nPts = 0;
                        // curb line left;
                        if (this.mLeftStorageLanesNum > 0)
                        {
                            AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                                    this.mLeftSideSIs[11],
                                    this.mLeftSideSIs[10]
                                    );
                            AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                                    this.mLeftSideSIs[10],
                                    this.mLeftSideSIs[9]
                                    );
                            AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                                    this.mLeftSideSIs[9],
                                    this.mLeftSideSIs[8]
                                    );
                        }
                        else
                        {
                            AddBezSegmentEx(ref pts, ref nPts, this.mBezPts,
                                    this.mLeftSideSIs[11],
                                    this.mLeftSideSIs[8]
                                    );
                        }
                        scene.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LeftCurbLine],
                            -2, //-2: continue
                            pts, nPts,
                            NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LeftCurbLine],
                            false
                        );
                    }   //not TWLTL



                    // offset adds up lane widths from the left curb, giving the lateral position
                    // of each lane boundary as the loops advance. li is shifted in step with it.
                    offset = 0;
                    linecalc6.linecalc6Unit.OffsetLine(ref li, offset);

                    // left storage lines
                    for (lCounter = 0; lCounter <= this.mLeftStorageLanesNum - 1; lCounter++)
                    {
                        linecalc6.linecalc6Unit.OffsetLine(ref li, mLanes[lCounter].mWidth);
                        offset += mLanes[lCounter].mWidth;
                        // GetLaneLineStation gives the boundary's station on the exit tangent and
                        // fills n, which later bounds the dashed lines. Adding mLinkLength +
                        // mNodeToLinkEntry + mLinkExitToNode - li.length moves that station into
                        // the whole link's frame.
                        startSi.station = GetLaneLineStation(lCounter, ref n);

                        startSi.station += mLinkLength + mNodeToLinkEntry + mLinkExitToNode - li.length;

                        startSi.offset = offset;

                        endSi = startSi;

                        // Sets where a storage line ends. If the link fits the storage plus the
                        // taper, the line ends where the storage begins, measured back from the
                        // link end. Otherwise, if the link exceeds ten times the approach's first
                        // taper, it ends at that station; if not, at half the link. For example,
                        // link 3000, storage 1000 and taper 200 give mNodeToLinkEntry + 2000.
                        if (this.mLinkLength > (mLanes[lCounter].mLaneStorageLength + mLanes[lCounter].mTaper))
                        {
                            endSi.station = mNodeToLinkEntry + mLinkLength - mLanes[lCounter].mLaneStorageLength;
                        }
                        else if (mLinkLength > (mLinkApproach.mTaper[0] * 10))
                        {
                            endSi.station = mLinkApproach.mTaper[0] * 10;

                        }
                        else
                        {
                            endSi.station = mLinkLength / 2;
                        }

                        nPts = 0;
                        AddBezSegmentEx(ref pts, ref nPts, this.mBezPts, startSi, endSi);

                        scene.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LaneLine],
                            -2, //-2: continue
                            pts, nPts,
                            NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LaneLine],
                            false
                        );
                    }

                    // main lines
                    for (lCounter = this.mLeftStorageLanesNum; lCounter <= mLeftStorageLanesNum + mLinkMainLanesNumber - 2; lCounter++)
                    {
                        // Main-lane boundaries are the mLinkMainLanesNumber - 1 lines between the
                        // left storage lanes and the right lanes near the exit.
                        linecalc6.linecalc6Unit.OffsetLine(ref li, this.mLanes[lCounter].mWidth);
                        offset += this.mLanes[lCounter].mWidth;
                        startSi.station = this.GetLaneLineStation(lCounter, ref n);


                        startSi.station += mLinkLength + mNodeToLinkEntry + mLinkExitToNode - li.length;

                        startSi.offset = offset;

                        // At an intersection, the part before the exit is drawn solid. It runs
                        // from the boundary station back to mNodeToLinkEntry + mLinkLength -
                        // endDist, or back to n when the link is not longer than endDist. startSi
                        // then holds the far end of that solid part, and the dashes continue from
                        // there.
                        if (tcNode is TCIntersection)
                        {
                            endSi = startSi;

                            if (this.mLinkLength > CommonConstantsUnit.endDist)
                            {
                                startSi.station = mNodeToLinkEntry + mLinkLength - CommonConstantsUnit.endDist;
                            }
                            else
                            {
                                startSi.station = n;
                            }

                            nPts = 0;
                            AddBezSegmentEx(ref pts, ref nPts, this.mBezPts, endSi, startSi);

                            scene.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LaneLine],
                                -2, //-2: continue
                                pts, nPts,
                                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LaneLine],
                                false
                            );
                        }


                        // dash lines from end to start;
                        startSi.station -= CommonConstantsUnit.mDashIntv;

                        // Dashes are laid from the exit end back toward n. Each starts mDashIntv
                        // before the previous start and is mDashLength long: adding mDashLength
                        // and then subtracting mDashIntv + mDashLength gives a net step of
                        // mDashIntv. For example, start 1000, interval 400, length 100 and n 0
                        // give dashes 600-700 and 200-300.
                        while (startSi.station >= n)
                        {
                            endSi = startSi;
                            startSi.station += CommonConstantsUnit.mDashLength;

                            nPts = 0;
                            AddBezSegmentEx(ref pts, ref nPts, this.mBezPts, endSi, startSi);

                            scene.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LaneLine],
                                -2, //-2: continue
                                pts, nPts,
                                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LaneLine],
                                false
                            );

                            startSi.station -= CommonConstantsUnit.mDashIntv + CommonConstantsUnit.mDashLength;
                        }
                    }   // for main lanes;

                    // button lane lines are near exit;
                    for (lCounter = mLeftStorageLanesNum + mLinkMainLanesNumber - 1; lCounter <= mLinkLanesNumberAtExit - 2; lCounter++)
                    {
                        // Right lanes near the exit. Each line separates lane lCounter from lane
                        // lCounter + 1, and the storage length of lCounter + 1 sets where it
                        // begins on a long link.
                        linecalc6.linecalc6Unit.OffsetLine(ref li, this.mLanes[lCounter].mWidth);
                        offset += this.mLanes[lCounter].mWidth;
                        startSi.station = this.GetLaneLineStation(lCounter, ref n);
                        startSi.station += mLinkLength + mNodeToLinkEntry + mLinkExitToNode - li.length;

                        startSi.offset = offset;

                        endSi = startSi;

                        // On a long link, endSi moves back to that storage start. On shorter
                        // links, endSi stays at the boundary station and startSi is moved instead,
                        // to n plus ten times the approach's second taper, or to n plus half the
                        // link. The segment is then drawn from endSi to startSi.
                        if (this.mLinkLength > (mLanes[lCounter].mLaneStorageLength + mLinkApproach.mTaper[1] * 10))
                        {
                            endSi.station = mNodeToLinkEntry + mLinkLength - mLanes[lCounter + 1].mLaneStorageLength;
                        }
                        else if (mLinkLength > (mLinkApproach.mTaper[1] * 10))
                        {
                            startSi.station = n + mLinkApproach.mTaper[1] * 10;
                        }
                        else
                        {
                            startSi.station = n + mLinkLength / 2;
                        }

                        nPts = 0;

                        AddBezSegmentEx(ref pts, ref nPts, this.mBezPts, endSi, startSi);

                        scene.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LaneLine],
                            -2, //-2: continue
                            pts, nPts,
                            NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LaneLine],
                            false
                        );
                    }   // for lanes near exit;
                }   // if not bBack

            }   // if there are lanes at link exit;
            else
            {
                rLink = this.GetReverseLink();
                if (((rLink.mLinkLanesNumberAtExit == 0) && (rLink.mLinkNodeId > this.mLinkNodeId)))
                {
                    if (bBack)
                    {

                        scene.AddBezier(
                            NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.BaseRoadBackground],
                            -2, //-2: continue
                            ((TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).DefWidth * 7,
                            ref this.mBezPts
                        );

                        // Returns after the background so the curb Bezier below is drawn only in
                        // the front pass.
                        return;
                    }   // if bBack;

                    scene.AddBezier(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LeftCurbLine],
                        -2, //-2: continue
                        NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LeftCurbLine],
                        ref this.mBezPts
                    );
                }   // if reverse link has no lanes;
            }   // if no lanes at link exit;
        }   // AddLinkToScene;


        /// <summary>
        /// mLinkLength is the Bezier length extended by the upstream and downstream RTI-to-node
        /// distances and reduced by the node-to-entry and exit-to-node set-backs; for example,
        /// Bezier 4000, RTI distances 300 and 200, and set-backs 150 and 100 give 4250.
        /// mInputLinkLength is the approach's input distance times 10 minus the same set-backs.
        /// FindPoint and GetLinkLanePoint rescale distances by the ratio of the two.
        /// </summary>
        public override void CalcInternalDist()
        {
            this.mLinkLength = linecalc6.linecalc6Unit.BezierLength(this.mBezPts)
                         + mUpNodeToRTIDist - mNodeToLinkEntry + mDownRTIToNodeDist
                         - mLinkExitToNode;
            this.mInputLinkLength = this.mLinkApproach.InputApproachLinkDistance() * 10
                                        - mLinkExitToNode - mNodeToLinkEntry;

        }   // CalcInternalDist();


        /// <summary>
        /// Maps a lane distance and a fractional lateral offset to a floating-point position and
        /// direction. When an upstream curve id is given and dist lies further back than that node
        /// path's exit-to-lane-entry length, the base class handles the point. Otherwise the
        /// lateral offset is offset * lane width + lane offset, and the distance is rescaled and
        /// shifted into Bezier stations.
        /// </summary>
        public override void FindPoint(double dist, int lane, double offset, int up_curve_id,
                             ref PointInfoF pnt,
                             ref PointInfoF vec)
        {

            StationInfoF si = new StationInfoF();
            linecalc6.PointInfo[] Pts = new linecalc6.PointInfo[4];

            if ((up_curve_id >= 0) &&
                    (dist < -mLanes[lane].mLaneEntryNodePaths[up_curve_id].mNodePathExitToLaneEntry))
            {
                base.FindPoint(dist, lane, offset, up_curve_id, ref pnt, ref vec);
            }
            else
            {
                si.offset = offset * mLanes[lane].mWidth + mLanes[lane].mOffset;
                si.station = dist;
                // Rescales only when the lengths differ and the input length is positive, which
                // also avoids dividing by zero. For example, dist 1000 with input length 5000 and
                // actual length 5500 gives 1100.
                if (mInputLinkLength != mLinkLength && mInputLinkLength > 0)
                {
                    si.station = dist * mLinkLength / mInputLinkLength;
                }
                // Moves from the link's distance frame to the Bezier's by subtracting
                // mUpNodeToRTIDist - mNodeToLinkEntry; with 300 and 150, a distance of 1100
                // becomes station 950.
                si.station -= (mUpNodeToRTIDist - mNodeToLinkEntry);

                LineCalcFloatUnit.LineCalcFloatUnitUnit.BezierStationOffsetToPointIF(this.mBezPts, si, ref pnt);

                // The direction comes from a copy of the control points with every coordinate
                // rounded to a whole number, while the position above used mBezPts as they are.
                Pts[0].x = (int)Math.Round(Convert.ToDouble(this.mBezPts[0].x),
                    MidpointRounding.ToEven);
                Pts[0].y = (int)Math.Round(Convert.ToDouble(this.mBezPts[0].y),
                    MidpointRounding.ToEven);
                Pts[0].z = (int)Math.Round(Convert.ToDouble(this.mBezPts[0].z),
                    MidpointRounding.ToEven);

                Pts[1].x = (int)Math.Round(Convert.ToDouble(this.mBezPts[1].x),
                    MidpointRounding.ToEven);
                Pts[1].y = (int)Math.Round(Convert.ToDouble(this.mBezPts[1].y),
                    MidpointRounding.ToEven);
                Pts[1].z = (int)Math.Round(Convert.ToDouble(this.mBezPts[1].z),
                    MidpointRounding.ToEven);

                Pts[2].x = (int)Math.Round(Convert.ToDouble(this.mBezPts[2].x),
                    MidpointRounding.ToEven);
                Pts[2].y = (int)Math.Round(Convert.ToDouble(this.mBezPts[2].y),
                    MidpointRounding.ToEven);
                Pts[2].z = (int)Math.Round(Convert.ToDouble(this.mBezPts[2].z),
                    MidpointRounding.ToEven);

                Pts[3].x = (int)Math.Round(Convert.ToDouble(this.mBezPts[3].x),
                    MidpointRounding.ToEven);
                Pts[3].y = (int)Math.Round(Convert.ToDouble(this.mBezPts[3].y),
                    MidpointRounding.ToEven);
                Pts[3].z = (int)Math.Round(Convert.ToDouble(this.mBezPts[3].z),
                    MidpointRounding.ToEven);

                LineCalcFloatUnit.LineCalcFloatUnitUnit.BezierVectorIF(si.station, Pts, ref vec);
            }
        }   // FindPoint()


        /// <summary>
        /// Returns a chord 100 stations long along the curve at one end. Downstream it starts at
        /// outline station 5 and points back upstream; upstream it starts at outline station 2 and
        /// points downstream. Each station is first shifted by mUpNodeToRTIDist into the Bezier
        /// frame and keeps its outline offset.
        /// </summary>
        public override void GetDiagramVector(ref LineInfo li, bool bUpstream)
        {
            StationInfo s1 = new StationInfo();

            if (!bUpstream)
            {
                s1 = this.mOutlineSIs[5];
                s1.station = s1.station - this.mUpNodeToRTIDist;
                linecalc6.linecalc6Unit.BezierStationOffsetToPoint(this.mBezPts, s1, ref li.p1);
                s1.station = s1.station - 100;
                linecalc6.linecalc6Unit.BezierStationOffsetToPoint(this.mBezPts, s1, ref li.p2);

            }
            else
            {
                s1 = this.mOutlineSIs[2];
                s1.station = s1.station - this.mUpNodeToRTIDist;
                linecalc6.linecalc6Unit.BezierStationOffsetToPoint(this.mBezPts, s1, ref li.p1);
                s1.station = s1.station + 100;
                linecalc6.linecalc6Unit.BezierStationOffsetToPoint(this.mBezPts, s1, ref li.p2);

            }
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

        }   // GetDiagramVector()


        /// <summary>
        /// Builds a lane's entry tangent. The line from the link entry point toward control point
        /// [1] is shifted sideways by the lane's offset; its start is then replaced by the lane's
        /// stored entry point and the line recomputed. An out-of-range lane id leaves liB as passed
        /// in.
        /// </summary>
        public override void GetLaneEntryLine(int lane_id, ref linecalc6.LineInfo liB)
        {
            if ((lane_id < 0) || (lane_id >= mLinkLanesNumberAtExit)) return;
            liB.p1 = this.mLinkEntryPoint;
            liB.p2 = this.mBezPts[1];
            linecalc6.linecalc6Unit.CalcLineInfo(ref liB);

            linecalc6.linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);

            liB.p1 = mLanes[lane_id].mLaneEntryPoint;

            linecalc6.linecalc6Unit.CalcLineInfo(ref liB);

        }   // GetLaneEntryLine();


        /// <summary>
        /// Mirrors GetLaneEntryLine at the downstream end. The tangent runs from control point [2]
        /// to the downstream left-curb point and is shifted by the lane offset; its end then
        /// becomes the lane's stored exit point. Out-of-range ids leave liB unchanged.
        /// </summary>
        public override void GetLaneExitLine(int lane_id, ref linecalc6.LineInfo liB)
        {
            if ((lane_id < 0) || (lane_id >= mLinkLanesNumberAtExit)) return;

            liB.p1 = this.mBezPts[2];

            liB.p2 = this.mLeftCurbAtDownNode;

            linecalc6.linecalc6Unit.CalcLineInfo(ref liB);

            linecalc6.linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);

            liB.p2 = mLanes[lane_id].mLaneExitPoint;

            linecalc6.linecalc6Unit.CalcLineInfo(ref liB);

        }

        /// <summary>
        /// Straight upstream tangent from the left curb at the up node to draft point [1];
        /// MakeLinkPath and MakeLaneShape measure stations along it.
        /// </summary>
        public override void GetLinkDraftEntryLine(ref linecalc6.LineInfo li)
        {
            li.p1 = this.mLeftCurbAtUpNode;
            li.p2 = this.mDraftBaseBezier[1];
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

        }   // GetLinkDraftEntryLine();


        /// <summary>
        /// Straight downstream tangent from draft point [2] to the left curb at the down node.
        /// Stations on it become link stations by adding mLinkLength + mLinkExitToNode +
        /// mNodeToLinkEntry minus its length.
        /// </summary>
        public override void GetLinkDraftExitLine(ref linecalc6.LineInfo li)
        {
            li.p1 = this.mDraftBaseBezier[2];
            li.p2 = this.mLeftCurbAtDownNode;
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

        }   // GetLinkDraftExitLine();


        /// <summary>
        /// Entry tangent from the entry point set by MakeLinkPath toward control point [1].
        /// </summary>
        public override void GetLinkEntryLine(ref linecalc6.LineInfo li)
        {
            li.p1 = this.mLinkEntryPoint;
            li.p2 = this.mBezPts[1];

            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

        }   // GetLinkEntryLine();


        /// <summary>
        /// Exit tangent from control point [2] to the exit point set by MakeLinkPath.
        /// </summary>
        public override void GetLinkExitLine(ref linecalc6.LineInfo li)
        {
            li.p1 = this.mBezPts[2];
            li.p2 = this.mLinkExitPoint;
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

        }   // GetLinkExitLine();


        /// <summary>
        /// Integer counterpart of FindPoint's position step. posn runs across the lane, so the
        /// lateral offset is the lane offset + width*(posn - 0.5); for example, width 120 and posn
        /// 0.25 give the lane offset - 30. The distance is rescaled and shifted into the Bezier
        /// frame as in FindPoint. Out-of-range lane ids leave pnt unchanged.
        /// </summary>
        protected override void GetLinkLanePoint(int lane_id, double dist, double posn, ref PointInfo pnt)
        {
            StationInfo si = new StationInfo();

            if ((lane_id < 0) || (lane_id >= mLinkLanesNumberAtExit)) return;

            si.offset = (int)Math.Round(Convert.ToDouble(mLanes[lane_id].mWidth * (posn - 0.5)),
                    MidpointRounding.ToEven) + mLanes[lane_id].mOffset;

            si.station = (int)Math.Round(dist, MidpointRounding.ToEven);

            if (mInputLinkLength != mLinkLength && mInputLinkLength > 0)
            {
                si.station = (int)Math.Round(dist * mLinkLength / mInputLinkLength, MidpointRounding.ToEven);
            }

            si.station -= (mUpNodeToRTIDist - mNodeToLinkEntry);

            linecalc6.linecalc6Unit.BezierStationOffsetToPoint(this.mBezPts, si, ref pnt);
            // Before the curve start, and past the input length, the elevation comes from the
            // lane's entry or exit point instead of the curve.
            if (si.station < 0)
            {
                pnt.z = mLanes[lane_id].mLaneEntryPoint.z;
            }

            if (dist > mInputLinkLength)
            {
                pnt.z = mLanes[lane_id].mLaneExitPoint.z;
            }

        }   // GetLinkLanePoint()


        /// <summary>
        /// Fills one lane's footprint with colour clr. It finds four corners on the node-side
        /// tangents, turns them into stations along the link and joins them with four Bezier
        /// segments into a closed ring, which SlicePolygon triangulates into img. With storage, the
        /// upstream corners sit where the storage begins on the exit tangent; without storage, they
        /// are where the entry tangent meets the outline edge from point 11 to 0.
        /// </summary>
        public void MakeLaneShape(SIM_Scene img, int ln, int clr)
        {
            LineInfo li1 = new LineInfo();
            LineInfo li2 = new LineInfo();
            LineInfo li3 = new LineInfo();
            LineInfo li4 = new LineInfo();
            int m = 0;
            PointInfo[] pnts = new PointInfo[300];
            StationInfo s1 = new StationInfo();
            StationInfo[] s = new StationInfo[4];
            LineInfo outline1 = new LineInfo();
            LineInfo outline2 = new LineInfo();

            this.ExitLineFromNode(ln, ref li1);
            this.EntryLineFromNode(ln, ref li4);

            outline1.p1 = mOutlinePnts[8]; outline1.p2 = mOutlinePnts[7];
            linecalc6.linecalc6Unit.CalcLineInfo(ref outline1);
            outline2.p1 = mOutlinePnts[11]; outline2.p2 = mOutlinePnts[0];
            linecalc6.linecalc6Unit.CalcLineInfo(ref outline2);

            // Both tangents move by minus half the lane width. The later shift by a full width
            // puts them half a width on the other side, so the corners lie on two lines one lane
            // width apart.
            linecalc6.linecalc6Unit.OffsetLine(ref li1, -mLanes[ln].mWidth / 2);
            linecalc6.linecalc6Unit.OffsetLine(ref li4, -mLanes[ln].mWidth / 2);
            // The downstream corners come from where these lines cross the outline edge from point
            // 8 to point 7.
            linecalc6.linecalc6Unit.CrossLines(li1, outline1, ref pnts[0]);

            this.GetLinkDraftExitLine(ref li2);
            this.GetLinkDraftEntryLine(ref li3);

            s[0].station = mLinkLength + mLinkExitToNode + mNodeToLinkEntry - li2.length;

            if (mLanes[ln].mLaneStorageLength > 0)
            {
                // The storage start on the exit tangent is its length minus mLinkExitToNode minus
                // the storage length, with the storage capped at the link length.
                s1.station = (li1.length - mLinkExitToNode
                              - Math.Min(mLanes[ln].mLaneStorageLength, mLinkLength));
                s1.offset = 0;

                linecalc6.linecalc6Unit.StationOffsetToPoint(li1, s1, ref pnts[1]);

                linecalc6.linecalc6Unit.OffsetLine(ref li1, mLanes[ln].mWidth);
                linecalc6.linecalc6Unit.StationOffsetToPoint(li1, s1, ref pnts[2]);

            }
            else
            {
                linecalc6.linecalc6Unit.CrossLines(li4, outline2, ref pnts[1]);

                linecalc6.linecalc6Unit.OffsetLine(ref li1, mLanes[ln].mWidth);
                linecalc6.linecalc6Unit.OffsetLine(ref li4, mLanes[ln].mWidth);

                linecalc6.linecalc6Unit.CrossLines(li4, outline2, ref pnts[2]);
            }

            linecalc6.linecalc6Unit.CrossLines(li1, outline1, ref pnts[3]);

            // Downstream corners, and storage corners, are measured on the draft exit line and
            // moved into link stations. Non-storage entry corners are measured on the draft entry
            // line and used without a shift.
            linecalc6.linecalc6Unit.PointToStationOffset(li2, pnts[0], ref s[0]);
            linecalc6.linecalc6Unit.PointToStationOffset(li2, pnts[3], ref s[3]);

            s[0].station = s[0].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - li2.length;
            s[3].station = s[3].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - li2.length;

            if (mLanes[ln].mLaneStorageLength > 0)
            {
                linecalc6.linecalc6Unit.PointToStationOffset(li2, pnts[1], ref s[1]);
                linecalc6.linecalc6Unit.PointToStationOffset(li2, pnts[2], ref s[2]);

                s[1].station = s[1].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - li2.length;
                s[2].station = s[2].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - li2.length;
            }
            else
            {
                linecalc6.linecalc6Unit.PointToStationOffset(li3, pnts[1], ref s[1]);
                linecalc6.linecalc6Unit.PointToStationOffset(li3, pnts[2], ref s[2]);
            }

            m = 0;
            // The four segments run s0 to s1 to s2 to s3 and back to s0, closing the ring in pnts,
            // which is reused as the 300-point output buffer.
            AddBezSegmentEx(ref pnts, ref m, this.mBezPts, s[0], s[1]);
            AddBezSegmentEx(ref pnts, ref m, this.mBezPts, s[1], s[2]);
            AddBezSegmentEx(ref pnts, ref m, this.mBezPts, s[2], s[3]);
            AddBezSegmentEx(ref pnts, ref m, this.mBezPts, s[3], s[0]);


            SimTrianglesUnitUnit.SlicePolygon(pnts, m, img, null, -1, -1, -1, string.Empty, clr);

        }   // MakeLaneShape()


        /// <summary>
        /// Sets the link entry point mNodeToLinkEntry along the draft entry tangent and the exit
        /// point mLinkExitToNode before the end of the draft exit tangent. Each point takes the z
        /// of that tangent's node end. Each control point is then converted to a station and offset
        /// against the entry-to-exit line and rebuilt from those values on the same line.
        /// </summary>
        public override void MakeLinkPath()
        {
            LineInfo li = new LineInfo();
            StationInfo s1 = new StationInfo();

            s1.offset = 0;
            this.GetLinkDraftEntryLine(ref li);
            s1.station = mNodeToLinkEntry;
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mLinkEntryPoint);
            this.mLinkEntryPoint.z = li.p1.z;


            this.GetLinkDraftExitLine(ref li);
            s1.station = li.length - mLinkExitToNode;
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mLinkExitPoint);
            this.mLinkExitPoint.z = li.p2.z;

            this.GetInclineLine(ref li);


            linecalc6.linecalc6Unit.PointToStationOffset(li, this.mBezPts[0], ref s1);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mBezPts[0]);
            linecalc6.linecalc6Unit.PointToStationOffset(li, this.mBezPts[1], ref s1);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mBezPts[1]);
            linecalc6.linecalc6Unit.PointToStationOffset(li, this.mBezPts[2], ref s1);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mBezPts[2]);
            linecalc6.linecalc6Unit.PointToStationOffset(li, this.mBezPts[3], ref s1);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mBezPts[3]);
        }   // MakeLinkPath()


        /// <summary>
        /// After the base step, places the downstream control points on the draft tangent from
        /// draft point [3] toward [2]. [3] goes at mDownRTIToNodeDist from the tangent's start, and
        /// [2] at the larger of the tangent length and mDownRTIToNodeDist + 2*gMinCurveRad. The
        /// reverse link is then found through the adjacent node, and its upstream control points
        /// [0] and [1] are placed the same way on its draft tangent. A missing or non-curved
        /// reverse link is logged, and its points are left as they were.
        /// </summary>
        public override void SetCrosswalk()
        {
            int tNodeId = 0;
            int tApprId = 0;
            LineInfo li = new LineInfo();
            LinkUnit.TLink link = null;
            TCurvedLink curvedLink = null;
            StationInfo si = new StationInfo();

            base.SetCrosswalk();

            li.p1 = this.mDraftBaseBezier[3];
            li.p2 = this.mDraftBaseBezier[2];
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);
            si.station = mLinkExitToNode;

            si.offset = 0;
            si.station = mDownRTIToNodeDist;
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, si, ref this.mBezPts[3]);

            // For example, mDownRTIToNodeDist 200, gMinCurveRad 500 and a tangent of 900 give
            // station 1200 on that 900-long tangent.
            si.station = Math.Max(mDownRTIToNodeDist + CommonConstantsUnit.gMinCurveRad * 2, li.length);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, si, ref this.mBezPts[2]);

            // The adjacent node and the reverse approach are looked up through this node's TCNode
            // by approach id.
            tNodeId = ((NodeSTUnit.TNode)mOwnerTObject).mTCNode.GetAdjacentNodeId(mLinkApproachId);
            tApprId = ((NodeSTUnit.TNode)mOwnerTObject).mTCNode.GetReverseApproachId(mLinkApproachId);
            link = NetManagerUnitUnit.gNetManager.mNodes[tNodeId].GetLink(tApprId);

            if (link == null)
            {
                ErrorLogFrmUnit.AddError("Set Geometry", "Approach " + GrapHelpUnitUnit.dStr(mLinkApproachId)
                + " of node " + GrapHelpUnitUnit.dStr(mLinkNodeId) + " has no reverse link");
                return;
            }
            else if (link is TCurvedLink)
            {
                // Writes directly into the reverse link's mBezPts, using this link's
                // mDownRTIToNodeDist for the distances. [0] also takes the z of that tangent's
                // start.
                curvedLink = ((TCurvedLink)(NetManagerUnitUnit.gNetManager.mNodes[tNodeId].mNodeLinks[tApprId]));
                li.p1 = (curvedLink).mDraftBaseBezier[0];
                li.p2 = (curvedLink).mDraftBaseBezier[1];
                linecalc6.linecalc6Unit.CalcLineInfo(ref li);

                si.station = mLinkExitToNode;

                si.offset = 0;
                si.station = mDownRTIToNodeDist;
                linecalc6.linecalc6Unit.StationOffsetToPoint(li, si, ref (curvedLink).mBezPts[0]);
                (curvedLink).mBezPts[0].z = li.p1.z;

                si.station = Math.Max(mDownRTIToNodeDist + CommonConstantsUnit.gMinCurveRad * 2, li.length);
                linecalc6.linecalc6Unit.StationOffsetToPoint(li, si, ref (curvedLink).mBezPts[1]);
            }
            else
            {
                ErrorLogFrmUnit.AddError("Set Geometry", "Approach " + GrapHelpUnitUnit.dStr(tApprId) + " of node " + GrapHelpUnitUnit.dStr(tNodeId)
                + " is not a curved link");
                return;
            }
        }   // SetCrosswalk()


        /// <summary>
        /// Builds the four draft points and the curb end points from the node positions and the
        /// approach's two stored Bezier points, which are scaled by 10. The downstream tangent runs
        /// from Bezier point 1 to the down node, and the upstream one from the up node to Bezier
        /// point 2. Both are shifted sideways to the left-curb offset for their direction. The
        /// inner tangent ends get an elevation two thirds of the way toward their own node: down z
        /// 30 and up z 0 give 20 downstream and 10 upstream.
        /// </summary>
        public override void SetMedian3()
        {
            int upNodeId = 0;
            PointInfo upNodePnt = new PointInfo();
            PointInfo downNodePnt = new PointInfo();
            LineInfo li = new LineInfo();
            StationInfo s1 = new StationInfo();


            base.SetMedian3();

            downNodePnt = ((NodeSTUnit.TNode)this.mOwnerTObject).mNodePoint;
            upNodeId = this.mLinkApproach.mAppSourceNodeId;
            upNodePnt = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[upNodeId].mNodePoint;

            // down approach;
            li.p1.x = this.mLinkApproach.mBezierPoint1.x * 10;
            li.p1.y = this.mLinkApproach.mBezierPoint1.y * 10;
            li.p1.z = (downNodePnt.z * 2 + upNodePnt.z) / 3;
            li.p2 = downNodePnt;
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

            s1.station = li.length;
            s1.offset = this.LeftCurbOffset(SynchroStudio.Models.V12.Core.ApproachUnitUnit.SIM_DOWN_STREAM);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mDraftBaseBezier[3]);
            s1.station = 0;
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mDraftBaseBezier[2]);

            li.p1 = upNodePnt;
            li.p2.x = this.mLinkApproach.mBezierPoint2.x * 10;
            li.p2.y = this.mLinkApproach.mBezierPoint2.y * 10;
            li.p2.z = (downNodePnt.z + upNodePnt.z * 2) / 3;
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

            s1.station = 0;
            s1.offset = this.LeftCurbOffset(SynchroStudio.Models.V12.Core.ApproachUnitUnit.SIM_UP_STREAM);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mDraftBaseBezier[0]);

            s1.station = li.length;
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s1, ref this.mDraftBaseBezier[1]);

            // mBezLength is computed from mBezPts as they stand at this call, not from the draft
            // points just set.
            this.mBezLength = linecalc6.linecalc6Unit.BezierLength(this.mBezPts);

            this.mLeftCurbAtUpNode = this.mDraftBaseBezier[0];
            this.mLeftCurbAtDownNode = this.mDraftBaseBezier[3];

        }   // SetMedian3()

        #region PrivateMethods

        /// <summary>
        /// Appends the curve points between two link stations to pts and advances nPts. Stations
        /// are shifted into the Bezier frame by subtracting mUpNodeToRTIDist and rounded to whole
        /// numbers. The StationInfo arguments are value copies, so the callers' stations are
        /// unchanged.
        /// </summary>
        private void AddBezSegmentEx(ref linecalc6.PointInfo[] pts, ref int nPts,
                                linecalc6.PointInfo[] ptsB,
                                linecalc6.StationInfo si1, linecalc6.StationInfo si2)
        {
            si1.station = (int)Math.Round(Convert.ToDouble(si1.station - mUpNodeToRTIDist), MidpointRounding.ToEven);
            si2.station = (int)Math.Round(Convert.ToDouble(si2.station - mUpNodeToRTIDist), MidpointRounding.ToEven);
            LineCalcFloatUnit.LineCalcFloatUnitUnit.AddCurveBezSegment(ref pts, ref nPts,
                                                      ptsB, si1, si2);
        }   // AddBezSegmentEx()

        /// <summary>
        /// Adds one outline piece and a parallel median piece over the same stations. The outline
        /// keeps the given offsets, while the median uses the offset of left side station 11 at
        /// both ends. MakeSurface pairs the two arrays index by index.
        /// </summary>
        private void AddSurfaceSegment(ref linecalc6.PointInfo[] outline_pts, ref linecalc6.PointInfo[] median_pts,
                                  ref int outline_pts_number, ref int median_pts_number,
                                  linecalc6.PointInfo[] bezier_pnts,
                                  linecalc6.StationInfo si1, linecalc6.StationInfo si2)
        {
            si1.station = (int)Math.Round(Convert.ToDouble(si1.station - mUpNodeToRTIDist), MidpointRounding.ToEven);
            si2.station = (int)Math.Round(Convert.ToDouble(si2.station - mUpNodeToRTIDist), MidpointRounding.ToEven);
            LineCalcFloatUnit.LineCalcFloatUnitUnit.AddCurveBezSegment(ref outline_pts, ref outline_pts_number,
                                         bezier_pnts, si1, si2);
            si1.offset = mLeftSideSIs[11].offset;
            si2.offset = mLeftSideSIs[11].offset;
            LineCalcFloatUnit.LineCalcFloatUnitUnit.AddCurveBezSegment(ref median_pts, ref median_pts_number,
                                         bezier_pnts, si1, si2);

        }   // AddSurfaceSegment()

        /// <summary>
        /// Skips a triangle when any two of its corners match in x, y and z, so zero-area pieces
        /// from repeated points never reach DoTriangle.
        /// </summary>
        private void AddSurfaceTriangle(linecalc6.PointInfo[] triangle_pts,
                                           SIM_Scene image,
                                           SIM_ListItem lay)
        {
            if (((triangle_pts[0].x == triangle_pts[1].x) && (triangle_pts[0].y == triangle_pts[1].y)
                && (triangle_pts[0].z == triangle_pts[1].z))
                ||
                ((triangle_pts[0].x == triangle_pts[2].x) && (triangle_pts[0].y == triangle_pts[2].y)
                && (triangle_pts[0].z == triangle_pts[2].z))
                ||
                ((triangle_pts[2].x == triangle_pts[1].x) && (triangle_pts[2].y == triangle_pts[1].y)
                && (triangle_pts[2].z == triangle_pts[1].z)))
            {
                return;
            }
            SimTrianglesUnitUnit.DoTriangle(ref triangle_pts, (int)(TriaType.TRIA_SURFACE), image, lay, 0);

        }   // AddSurfaceTriangle()

        /// <summary>
        /// Draws a two-way left-turn marking between two side stations: a solid line barSz to one
        /// side of the given offset and a dashed line barSz to the other side. barSz is 15 in
        /// metric networks and 5 otherwise. For example, offset 100 in a non-metric network puts
        /// the solid line at 105 and the dashes at 95.
        /// </summary>
        private void addTWLTL(SIM_Scene img, StationInfo si1, StationInfo si2)
        {
            int nPts = 0;
            int barSz = 0;
            PointInfo[] pts = new PointInfo[801];
            StationInfo steadySi = new StationInfo();
            StationInfo moveSi = new StationInfo();
            int i = 0;

            if (((TCNetwork)(NetManagerUnitUnit.gNetManager.GetNet())).mIsMetric)
            {
                barSz = 15;
            }
            else
            {
                barSz = 5;
            }

            si1.offset = (int)si1.offset + barSz;
            si2.offset = (int)si2.offset + barSz;


            nPts = 0;
            AddBezSegmentEx(ref pts, ref nPts, this.mBezPts, si1, si2);

            img.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LeftCurbLine],
                -2, //-2: continue
                pts, nPts,
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LeftCurbLine],
                false
            );

            // Subtracting 2 * barSz moves from +barSz to -barSz relative to the original offset.
            si1.offset = (int)si1.offset - 2 * barSz;
            si2.offset = (int)si2.offset - 2 * barSz;

            i = si1.station;
            // A dash starts every mDashIntv, is mDashLength long and is clipped at si2's station;
            // dash starts within half a dash length of si2 are skipped. The offset at each dash
            // end is interpolated linearly between the two stations' offsets, so offsets 95 and
            // 135 over stations 0 to 1000 give 115 at station 500.
            while (i < (si2.station - (int)(CommonConstantsUnit.mDashLength / 2)))
            {
                moveSi.station = i;
                moveSi.offset = (int)si1.offset + (int)Math.Round(Convert.ToDouble((double)((si2.offset - si1.offset) * (i - si1.station))
                    / (double)(si2.station - si1.station)), MidpointRounding.ToEven);
                steadySi.station = i + CommonConstantsUnit.mDashLength;

                if (steadySi.station > si2.station)
                {
                    steadySi.station = (int)si2.station;
                }

                steadySi.offset = (int)si1.offset + (int)Math.Round(Convert.ToDouble((double)((si2.offset - si1.offset) * (steadySi.station - si1.station))
                    / (double)(si2.station - si1.station)), MidpointRounding.ToEven);


                nPts = 0;
                AddBezSegmentEx(ref pts, ref nPts, this.mBezPts, moveSi, steadySi);
                img.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[(int)DXFOutputItem.LeftCurbLine],
                -2, //-2: continue
                pts, nPts,
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)DXFOutputItem.LeftCurbLine],
                false
            );

                i += CommonConstantsUnit.mDashIntv;
            }   // for the dash line

        }   // addTWLTL()

        /// <summary>
        /// Lane tangent at the upstream end, from the left curb at the up node toward control point
        /// [1], shifted by the lane offset. Unlike GetLaneEntryLine, its start is not replaced by
        /// the lane entry point.
        /// </summary>
        private void EntryLineFromNode(int lane_id, ref linecalc6.LineInfo liB)
        {
            if ((lane_id < 0) || (lane_id >= mLinkLanesNumberAtExit)) return;
            liB.p1 = this.mLeftCurbAtUpNode;
            liB.p2 = this.mBezPts[1];
            linecalc6.linecalc6Unit.CalcLineInfo(ref liB);

            linecalc6.linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);
        }   // EntryLineFromNode();

        /// <summary>
        /// Downstream counterpart of EntryLineFromNode, from control point [2] to the left curb at
        /// the down node, shifted by the lane offset with both ends kept.
        /// </summary>
        private void ExitLineFromNode(int lane_id, ref linecalc6.LineInfo liB)
        {
            if ((lane_id < 0) || (lane_id >= mLinkLanesNumberAtExit)) return;

            liB.p1 = this.mBezPts[2];

            liB.p2 = this.mLeftCurbAtDownNode;

            linecalc6.linecalc6Unit.CalcLineInfo(ref liB);

            linecalc6.linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);

        }   // ExitLineFromNode();

        /// <summary>
        /// Straight line from the entry point to the exit point; MakeLinkPath measures the control
        /// points against it.
        /// </summary>
        private void GetInclineLine(ref LineInfo li)
        {
            li.p1 = this.mLinkEntryPoint;
            li.p2 = this.mLinkExitPoint;
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

        }   // GetInclineLine();

        /// <summary>
        /// Triangulates the band between outline_pts and median_pts as a strip. For each
        /// neighbouring pair of indices it adds the triangles (outline i, outline i+1, median i)
        /// and (outline i+1, median i+1, median i). pts_number counts outline points and is used
        /// for the median array too; with fewer than two points nothing is drawn.
        /// </summary>
        private void MakeSurface(linecalc6.PointInfo[] outline_pts, linecalc6.PointInfo[] median_pts,
                               int pts_number, SIM_Scene image, SIM_ListItem lay)
        {
            int i = 0;
            PointInfo[] triangle_pts = new PointInfo[3];

            if (pts_number < 2) return;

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

            }   // for i

        }   // MakeSurface()

        #endregion

    }   // TCurvedLink:TLink class
}   // namespace
