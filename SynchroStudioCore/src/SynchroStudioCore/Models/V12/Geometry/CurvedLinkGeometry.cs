/*
 * Builds and maintains a cubic Bezier centreline for a curved link between two nodes. SetMedian3
 * derives draft control points from the approach's two stored Bezier points and the node
 * positions. SetCrosswalk turns the draft into working control points: it sets this link's
 * downstream pair, and the upstream pair of the reverse link on the adjacent node. MakeLinkPath
 * then places the entry and exit points and re-fits all four control points to the line between
 * them. The entry, exit and lane lines are straight tangents from those points to the inner
 * control points, and the outline and length code samples the same curve.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Models.V12.Geometry
{
    public class CurvedLinkGeometry : LinkGeometry
    {
        public const int OUTLINE_POINTS_MAX_COUNT = 801;

        /// <summary>
        /// Taken from _bezPts when SetMedian3 runs, so it reflects whatever control points are held
        /// at that moment.
        /// </summary>
        public int BezLength { get; private set; }
        public IReadOnlyList<PointInfo> BezPts => _bezPts;

        /// <summary>
        /// Working control points of the cubic curve. Entries 2 and 3 are written by this link's
        /// SetCrosswalk. Entries 0 and 1 are written by the SetCrosswalk of another curved link
        /// that finds this one as its reverse link.
        /// </summary>
        private PointInfo[] _bezPts = new PointInfo[4];
        /// <summary>
        /// Draft control points filled by SetMedian3, all offset to the left curb. Entries 0 and 1
        /// lie on the line from the source node toward mBezierPoint2, and entries 2 and 3 on the
        /// line from mBezierPoint1 to this node.
        /// </summary>
        private PointInfo[] _draftBaseBezier = new PointInfo[4];

        public CurvedLinkGeometry(NodeGeometry owner, CoreApproach approach) : base(owner, approach)
        {

        }

        /// <summary>
        /// Appends the outline between stored stations 2 and 5. With right storage lanes the same
        /// span is split at stations 3 and 4 into three segments.
        /// </summary>
        public void AddLinkBezierOutline(ref PointInfo[] points, ref int pointsCount)
        {
            if (RightStorageLanesNum > 0)
            {
                AddBezSegmentEx(ref points, ref pointsCount, BezPts, OutlineSIs[2], OutlineSIs[3]);
                AddBezSegmentEx(ref points, ref pointsCount, BezPts, OutlineSIs[3], OutlineSIs[4]);
                AddBezSegmentEx(ref points, ref pointsCount, BezPts, OutlineSIs[4], OutlineSIs[5]);
            }
            else
                AddBezSegmentEx(ref points, ref pointsCount, BezPts, OutlineSIs[2], OutlineSIs[5]);
        }

        /// <summary>
        /// Stations arrive measured along the whole link, so UpNodeToRTIDist is subtracted to
        /// measure them along the curve. StationInfo is a struct (it is built from default and set
        /// field by field), so only these copies change, not the caller's values.
        /// </summary>
        public void AddBezSegmentEx(ref PointInfo[] points, ref int pointsCount, IReadOnlyList<PointInfo> bezierPoints, StationInfo station1, StationInfo station2)
        {
            station1.station -= UpNodeToRTIDist;
            station2.station -= UpNodeToRTIDist;
            linecalc6Unit.AddCurveBezSegment(ref points, ref pointsCount, bezierPoints, station1, station2);
        }

        public override void CalcInternalDist()
        {
            // Curve length plus the straight pieces at both ends, less the entry and exit
            // setbacks; e.g. curve 1000, UpNodeToRTIDist 50, NodeToLinkEntry 20, DownRTIToNodeDist
            // 60, LinkExitToNode 30 gives 1060.
            LinkLength = linecalc6Unit.BezierLength(_bezPts) + UpNodeToRTIDist - NodeToLinkEntry + DownRTIToNodeDist - LinkExitToNode;
            // The approach distance is scaled by 10, the same factor SetMedian3 applies to the
            // Bezier points; e.g. 100 gives 1000 − 30 − 20 = 950 with the setbacks above.
            InputLinkLength = Approach.InputApproachLinkDistance() * 10 - LinkExitToNode - NodeToLinkEntry;
        }

        public override void GetLinkDraftEntryLine(ref LineInfo li)
        {
            // MakeLinkPath measures the link entry point along this draft tangent.
            li.p1 = LeftCurbAtUpNode;
            li.p2 = _draftBaseBezier[1];
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public override void GetLinkDraftExitLine(ref LineInfo li)
        {
            // MakeLinkPath measures the link exit point back from this line's far end.
            li.p1 = _draftBaseBezier[2];
            li.p2 = LeftCurbAtDownNode;
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public override void GetLinkEntryLine(ref LineInfo li)
        {
            // Same tangent as the draft version, but built from the final entry point and working
            // control point 1.
            li.p1 = LinkEntryPoint;
            li.p2 = _bezPts[1];
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public override void GetLinkExitLine(ref LineInfo li)
        {
            li.p1 = _bezPts[2];
            li.p2 = LinkExitPoint;
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public override void MakeLinkPath()
        {
            LineInfo li = default;
            StationInfo sti = default;

            sti.offset = 0;

            // The entry point lies NodeToLinkEntry along the draft entry line and takes that
            // line's start height.
            GetLinkDraftEntryLine(ref li);
            sti.station = NodeToLinkEntry;
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _linkEntryPoint);
            _linkEntryPoint.z = li.p1.z;

            GetLinkDraftExitLine(ref li);
            // The station counts back from the far end; e.g. a line of length 500 with
            // LinkExitToNode 40 gives station 460.
            sti.station = li.length - LinkExitToNode;
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _linkExitPoint);
            _linkExitPoint.z = li.p2.z;

            // Entry and exit points must be set first, because the incline line runs between them.
            // Each control point is converted to station and offset on that line and rebuilt from
            // them.
            GetInclineLine(ref li);
            linecalc6Unit.PointToStationOffset(li, _bezPts[0], ref sti);
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _bezPts[0]);
            linecalc6Unit.PointToStationOffset(li, _bezPts[1], ref sti);
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _bezPts[1]);

            linecalc6Unit.PointToStationOffset(li, _bezPts[2], ref sti);
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _bezPts[2]);
            linecalc6Unit.PointToStationOffset(li, _bezPts[3], ref sti);
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _bezPts[3]);

        }

        public override void SetCrosswalk()
        {
            int rev_appr = 0,
                down_node = 0;
            LinkGeometry li_far;
            LineInfo depL = default;
            CurvedLinkGeometry a_geom;
            StationInfo sti = default;

            // The base crosswalk setup runs before any control point here is placed.
            base.SetCrosswalk();

            // This line runs from draft point 3 back toward draft point 2, so stations count from
            // the downstream end.
            depL.p1 = _draftBaseBezier[3];
            depL.p2 = _draftBaseBezier[2];
            linecalc6Unit.CalcLineInfo(ref depL);
            sti.station = LinkExitToNode;
            sti.offset = 0;
            sti.station = DownRTIToNodeDist;
            linecalc6Unit.StationOffsetToPoint(depL, sti, ref _bezPts[3]);

            // Point 2 goes at the larger of the draft segment length and DownRTIToNodeDist plus
            // two minimum curve radii; e.g. distance 50, radius 100 and length 300 gives 300, and
            // length 200 gives 250.
            sti.station = Math.Max(DownRTIToNodeDist + ((CoreNetwork)Approach.mApproachNet).project.ProjectModel.ProjectParameters.gMinCurveRad * 2, depL.length);
            linecalc6Unit.StationOffsetToPoint(depL, sti, ref _bezPts[2]);

            // The reverse link is the one on the adjacent node that points back along this
            // approach.
            down_node = Owner.Node.GetAdjacentNodeId(Approach.mApproachId);
            rev_appr = Owner.Node.GetReverseApproachId(Approach.mApproachId);

            li_far = ((CoreNetwork)Approach.mApproachNet).nodes[down_node].geometry.GetLink(rev_appr);
            // With no reverse link, the error is logged and that link's points 0 and 1 are left as
            // they were.
            if (li_far is null)
            {
                ((CoreNetwork)Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("Set Geometry",
                    "Approach " + GrapHelpUnitUnit.dStr(Approach.mApproachId) + " of node " + GrapHelpUnitUnit.dStr(Owner.Node.mNodeId) +
                    " has no reverse link");
                return;
            }

            // The far link's points 0 and 1 are placed along its own draft entry line, from its
            // draft point 0. The same distances are used as for this link's points 3 and 2.
            if (li_far is CurvedLinkGeometry)
            {
                a_geom = (li_far as CurvedLinkGeometry);
                depL.p1 = a_geom._draftBaseBezier[0];
                depL.p2 = a_geom._draftBaseBezier[1];
                linecalc6Unit.CalcLineInfo(ref depL);
                sti.station = LinkExitToNode;
                sti.offset = 0;
                sti.station = DownRTIToNodeDist;
                linecalc6Unit.StationOffsetToPoint(depL, sti, ref a_geom._bezPts[0]);
                // Point 0 is given the height of the far link's draft point 0.
                a_geom._bezPts[0].z = depL.p1.z;

                sti.station = Math.Max(DownRTIToNodeDist + ((CoreNetwork)Approach.mApproachNet).project.ProjectModel.ProjectParameters.gMinCurveRad * 2, depL.length);
                linecalc6Unit.StationOffsetToPoint(depL, sti, ref a_geom._bezPts[1]);
                return;
            }

            ((CoreNetwork)Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("Set Geometry",
                "Approach " + GrapHelpUnitUnit.dStr(rev_appr) + " of node " + GrapHelpUnitUnit.dStr(down_node) +
                " is not a curved link");
        }

        /// <summary>
        /// Builds the draft control points and the left-curb end points used by the draft entry and
        /// exit lines.
        /// </summary>
        public override void SetMedian3()
        {
            int i;
            PointInfo p_from;
            LineInfo li = default;
            PointInfo np = default;
            StationInfo sti = default;

            base.SetMedian3();

            np = Owner.NodePoint;
            i = Approach.mAppSourceNodeId;
            p_from = ((CoreNetwork)Approach.mApproachNet).nodes[i].geometry.NodePoint;

            // Stored Bezier points are scaled by 10. The height is weighted two thirds toward this
            // node; e.g. node z 30 and source z 0 give 20 here and 10 for the second point.
            li.p1.x = Approach.mBezierPoint1.x * 10;
            li.p1.y = Approach.mBezierPoint1.y * 10;
            li.p1.z = (np.z * 2 + p_from.z) / 3;

            li.p2 = np;
            linecalc6Unit.CalcLineInfo(ref li);

            // Draft point 3 sits at this node and draft point 2 at mBezierPoint1, both offset to
            // the downstream left curb.
            sti.station = li.length;
            sti.offset = LeftCurbOffset(ApproachUnitUnit.SIM_DOWN_STREAM);
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _draftBaseBezier[3]);

            sti.station = 0;
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _draftBaseBezier[2]);

            li.p1 = p_from;
            li.p2.x = Approach.mBezierPoint2.x * 10;
            li.p2.y = Approach.mBezierPoint2.y * 10;
            li.p2.z = (np.z + p_from.z * 2) / 3;

            linecalc6Unit.CalcLineInfo(ref li);

            // Draft point 0 sits at the source node and draft point 1 at mBezierPoint2, both
            // offset to the upstream left curb.
            sti.station = 0;
            sti.offset = LeftCurbOffset(ApproachUnitUnit.SIM_UP_STREAM);
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _draftBaseBezier[0]);
            sti.station = li.length;
            linecalc6Unit.StationOffsetToPoint(li, sti, ref _draftBaseBezier[1]);

            BezLength = linecalc6Unit.BezierLength(_bezPts);

            // These curb ends anchor the draft entry and exit lines and the lane exit line.
            LeftCurbAtUpNode = _draftBaseBezier[0];
            LeftCurbAtDownNode = _draftBaseBezier[3];

        }
        private void GetInclineLine(ref LineInfo li)
        {
            li.p1 = LinkEntryPoint;
            li.p2 = LinkExitPoint;
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public override void GetLaneEntryLine(int lane_id, ref LineInfo liB)
        {
            // For an out-of-range lane, liB is left unchanged.
            if (lane_id < 0 || lane_id >= LinkLanesNumberAtExit)
                return;
            liB.p1 = LinkEntryPoint;
            liB.p2 = _bezPts[1];
            linecalc6Unit.CalcLineInfo(ref liB);
            // The tangent is shifted by the lane offset, then restarted at the lane's own entry
            // point, so it ends on the offset line.
            linecalc6Unit.OffsetLine(ref liB, _lanes[lane_id].Offset);
            liB.p1 = _lanes[lane_id].LaneEntryPoint;
            linecalc6Unit.CalcLineInfo(ref liB);
        }

        public override void GetLaneExitLine(int lane_id, ref LineInfo liB)
        {
            if (lane_id < 0 || lane_id >= LinkLanesNumberAtExit)
                return;

            // Built like the lane entry line, but from control point 2 to the downstream curb,
            // then ended at the lane's exit point.
            liB.p1 = _bezPts[2];
            liB.p2 = LeftCurbAtDownNode;
            linecalc6Unit.CalcLineInfo(ref liB);
            linecalc6Unit.OffsetLine(ref liB, _lanes[lane_id].Offset);
            liB.p2 = _lanes[lane_id].LaneExitPoint;
            linecalc6Unit.CalcLineInfo(ref liB);
        }

    }

}
