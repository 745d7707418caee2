/*
 * Models a road link whose centerline is a cubic Bezier curve given by four control points, and
 * supplies the geometry that the base link type asks for. SetMedian3 builds a draft base curve and
 * the curb points at both nodes from the approach's two Bezier points, and SetCrosswalk places the
 * end control points from that draft. MakeLinkPath then fixes the entry and exit points and
 * re-expresses the control points along the incline line. Other methods map link stations and lane
 * offsets onto the curve, with the mUpNodeToRTIDist shift and the input-to-model length scaling.
 * The drawing methods send curbs, lane lines, two-way left-turn markings and a triangulated
 * surface to a scene.
 */
using CommonConstants;
using DXFUnit;
using ErrorLogFrm;
using Ispirer.Additional;
using Ispirer.Additional.Classes;
using linecalc6;
using LineCalcFloatUnit;
using LinkUnit;
using GrapHelpUnit;
using NetManagerUnit;
using NodeSTUnit;
using SynchroStudio.Models.V12.Core;
using System;
using System.Linq;
using static CommonConstants.CommonConstantsUnit;

namespace SynCurveUnit
{
  public class TCurvedLink : TLink
  {
    /// <summary>
    /// Curve length cached by SetMedian3 from the current mBezPts.
    /// </summary>
    internal int mBezLength;
    /// <summary>
    /// Working control points of the link curve; every geometry and drawing method here evaluates
    /// this curve.
    /// </summary>
    public PointInfo[] mBezPts = new PointInfo[4];
    /// <summary>
    /// Draft control points from SetMedian3. Index 0 and 3 lie on the left curb at the up and down
    /// nodes, and 1 and 2 sit at the approach's Bezier points; the draft entry and exit lines run
    /// along them.
    /// </summary>
    internal PointInfo[] mDraftBaseBezier = new PointInfo[4];


    public TCurvedLink(object node, int node_id, int app_id) :
        base(node, node_id, app_id)
    {
    }
    //virtual function
    public override LineInfo GetPointLineInfo(double t)
    {
      PointInfo p = new PointInfo();
      LineInfo li = new LineInfo();
      PointInfo put_vec = new PointInfo();
      // Clamp t to the range 0 to 1 so that the station stays on the curve.
      if (t < 0.0)
      {
        t = 0.0;
      }
      if (t > 1.0)
      {
        t = 1.0;
      }
      // t is a fraction of the whole curve length, rounded to a whole station: with l = 500 and t
      // = 0.3, the curve is sampled at 150.
      int l = linecalc6Unit.BezierLength(mBezPts);
      linecalc6Unit.BezierPoint((int)Math.Round(Convert.ToDouble(l * t)), mBezPts, ref p);
      linecalc6Unit.BezierVector((int)Math.Round(Convert.ToDouble(l * t)), mBezPts, ref put_vec);
      // The line runs from the point to the point plus the tangent vector, so its direction
      // follows the curve there.
      li.p1 = p;
      li.p2.x = p.x + put_vec.x;
      li.p2.y = p.y + put_vec.y;
      li.p2.z = p.z + put_vec.z;
      linecalc6Unit.CalcLineInfo(ref li);
      return li;
    }
    //virtual function
    public override StationInfo maxCurveOffset()
    {
      StationInfo result = new StationInfo();
      int l = 0;
      LineInfo li = new LineInfo();
      StationInfo o_min = new StationInfo();
      StationInfo o_max = new StationInfo();
      PointInfo p = new PointInfo();
      StationInfo si = new StationInfo();
      int i = 0;
      // Both extremes start at offset 0 and station 0. If the curve never goes to one side, that
      // side keeps a zero result.
      o_min.offset = 0;
      o_max.offset = 0;
      o_min.station = 0;
      o_max.station = 0;
      // Offsets are measured from the straight chord between the curb points at the down and up
      // nodes.
      li.p1 = mLeftCurbAtDownNode;
      li.p2 = mLeftCurbAtUpNode;
      linecalc6Unit.CalcLineInfo(ref li);
      l = linecalc6Unit.BezierLength(mBezPts);
      // Twenty samples, from l/20 up to the curve end; the start point itself is not sampled. l *
      // i / 20 is integer division before rounding.
      for (i = 1; i <= 20; i++)
      {
        linecalc6Unit.BezierPoint((int)(Math.Round(Convert.ToDouble(l * i / 20))), mBezPts, ref p);
        linecalc6Unit.PointToStationOffset(li, p, ref si);
        if (si.offset < o_min.offset)
        {
          o_min = si;
        }
        if (si.offset > o_max.offset)
        {
          o_max = si;
        }
      }
      // Returns the extreme farther from the chord. With min -40 and max 30, 40 < 30 is false, so
      // o_min is returned, and a tie also returns o_min.
      if (-o_min.offset < o_max.offset)
      {
        result = o_max;
      }
      else
      {
        result = o_min;
      }
      return result;
    }
    //virtual function
    public override void AddLinkToScene(SIM_Scene scene, bool bBack, int z)
    {
      int lanes_number = 0;
      SynchroStudio.Models.V12.Core.TCNode tc_node;
      int i = 0;
      LineInfo dli = new LineInfo();
      TLink rl;
      int di = 0;
      StationInfo tmp_si = new StationInfo();
      StationInfo si = new StationInfo();
      int li = 0;
      // Point buffers of 801 entries are shared by every polyline drawn below.
      PointInfo[] outline = new PointInfo[801];
      int outline_number = 0;
      int pnt_number = 0;
      PointInfo[] median = new PointInfo[801];
      // Only the pass for this link's elevation draws anything.
      if (z != mLinkElevation)
      {

        return;
      }
      TNode onode = (TNode)mOwnerTObject;
      tc_node = onode.mTCNode;
      GetLinkDraftExitLine(ref dli);
      // Links with lanes at the exit draw a surface or curbs and lane lines. Links without lanes
      // go to the reverse-link branch below.
      if (mLinkLanesNumberAtExit > 0)
      {  // draw backgroung surface
        // In the background pass, twelve outline segments (index li to li + 1, wrapping 11 to 0)
        // are gathered into a triangle strip. The loop stops once more than 300 points have been
        // collected.
        if (bBack)
        {
          pnt_number = 0;
          outline_number = 0;
          for (li = 0; li <= 11; li++)
          {
            // The argument order swaps the parameter names of AddSurfaceSegment. The array called
            // median receives the points at the outline offsets, and outline receives the points
            // at the left-side offset; MakeSurface is called with the same order.
            AddSurfaceSegment(ref median, ref outline, ref pnt_number, ref outline_number,
                    mBezPts, mOutlineSIs[li], mOutlineSIs[(li + 1) % 12]);
            if (pnt_number > 300)
            {
              break;
            }
          }
          MakeSurface(median, outline, pnt_number, scene, NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_BACKURBS]);
          return;
        }
        pnt_number = 0;
        //draw outer curb -blue
        if (mRightStorageLanesNum > 0)
        {
          // With right storage lanes the outer curb is built from three pieces that meet at
          // outline points 3 and 4. Otherwise one piece runs from point 2 to point 5.
          AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mOutlineSIs[2], mOutlineSIs[3]);
          AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mOutlineSIs[3], mOutlineSIs[4]);
          AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mOutlineSIs[4], mOutlineSIs[5]);
        }
        else
        {
          AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mOutlineSIs[2], mOutlineSIs[5]);
        }
        scene.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_CURBS], -2, median,
                pnt_number, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_CURBS], false);
        // With a two-way left-turn lane the left edge is drawn as TWLTL markings. Otherwise it is
        // a plain back-curb polyline from left-side point 11 to point 8, split at 10 and 9 when
        // left storage lanes exist.
        if (mLinkApproach.TWLTL > 0)
        {
          if (mLeftStorageLanesNum > 0)
          {
            addTWLTL(scene, mLeftSideSIs[9], mLeftSideSIs[8]);
            addTWLTL(scene, mLeftSideSIs[11], mLeftSideSIs[10]);
          }
          else
          {
            addTWLTL(scene, mLeftSideSIs[11], mLeftSideSIs[8]);
          }
        }
        else
        {  // outer curb in gray
          pnt_number = 0;
          if (mLeftStorageLanesNum > 0)
          {
            AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mLeftSideSIs[11], mLeftSideSIs[10]);
            AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mLeftSideSIs[10], mLeftSideSIs[9]);
            AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mLeftSideSIs[9], mLeftSideSIs[8]);
          }
          else
          {
            AddBezSegmentEx(ref median, ref pnt_number, mBezPts, mLeftSideSIs[11], mLeftSideSIs[8]);
          }
          scene.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_BACKCURBS], -2, median,
                  pnt_number, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_BACKCURBS], false);
        }

        di = 0;


        // di is still 0 here, so this call leaves dli unchanged. di then accumulates lane widths
        // as the offset of each lane border.
        linecalc6Unit.OffsetLine(ref dli, di);
        // Left storage lanes: a solid line from the lane-line station down to where the storage
        // begins.
        for (i = 0; i <= mLeftStorageLanesNum - 1; i++)
        {
          linecalc6Unit.OffsetLine(ref dli, mLanes[i].mWidth);  //shifting the exit line to the broder between the current lane and the mext one
          di = di + mLanes[i].mWidth;
          tmp_si.station = GetLaneLineStation(i, ref lanes_number);
          // Converts the lane-line station into link stations by adding the link length and both
          // end distances and subtracting the shifted exit line's length.
          tmp_si.station = tmp_si.station + mLinkLength + mNodeToLinkEntry +
              mLinkExitToNode - dli.length;
          tmp_si.offset = di;
          si = tmp_si;
          // Storage start: the storage length before the link end if storage plus taper fits.
          // Otherwise it is ten times the first approach taper when the link is longer than that,
          // and half the link otherwise.
          if (mLinkLength > mLanes[i].mLaneStorageLength + mLanes[i].mTaper)
          {
            si.station = mNodeToLinkEntry + mLinkLength - mLanes[i].mLaneStorageLength;
          }
          else if (mLinkLength > mLinkApproach.mTaper[0] * 10)
          {
            si.station = mLinkApproach.mTaper[0] * 10;
          }
          else
          {
            si.station = mLinkLength / 2;
          }

          pnt_number = 0;
          AddBezSegmentEx(ref median, ref pnt_number, mBezPts, tmp_si, si);
          scene.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_LANELINES], -2,
                  median,
                  pnt_number,
                  NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_LANELINES],
                  false);

        }

        // Borders between main lanes are dashed, one border fewer than the main lane count. At an
        // intersection a solid segment also runs from the lane-line station back to endDist before
        // the link end, or to lanes_number when the link is shorter.
        for (i = mLeftStorageLanesNum; i <= mLeftStorageLanesNum + mLinkMainLanesNumber - 2; i++)
        {
          linecalc6Unit.OffsetLine(ref dli, mLanes[i].mWidth);  //shifting the exit line to the broder between the current lane and the mext one
          di = di + mLanes[i].mWidth;
          tmp_si.station = GetLaneLineStation(i, ref lanes_number);
          tmp_si.station = tmp_si.station + mLinkLength + mNodeToLinkEntry + mLinkExitToNode - dli.length;
          tmp_si.offset = di;
          if (tc_node is TCIntersection)
          {
            si = tmp_si;
            if (mLinkLength > endDist)
            {
              tmp_si.station = mNodeToLinkEntry + mLinkLength - endDist;
            }
            else
            {
              tmp_si.station = lanes_number;
            }
            pnt_number = 0;
            AddBezSegmentEx(ref median, ref pnt_number, mBezPts, si, tmp_si);
            scene.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_LANELINES], -2,
                    median,
                    pnt_number,
                    NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_LANELINES],
                    false);
          }
          // Dashes march upstream. With start 1000, interval 30 and length 10, the dashes cover
          // 970–980 and then 940–950, stopping once the start falls below lanes_number.
          tmp_si.station = tmp_si.station - mDashIntv;
          while (tmp_si.station >= lanes_number)
          {
            si = tmp_si;
            tmp_si.station = tmp_si.station + mDashLength;
            pnt_number = 0;
            AddBezSegmentEx(ref median, ref pnt_number, mBezPts, si, tmp_si);
            scene.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_LANELINES], -2,
                    median,
                    pnt_number,
                    NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_LANELINES],
                    false);
            tmp_si.station = tmp_si.station - mDashIntv - mDashLength;

          }



        }
        // Borders of the remaining lanes up to the last one, each bounded by the storage length of
        // the next lane (i + 1) or by a taper-based station.
        for (i = mLeftStorageLanesNum + mLinkMainLanesNumber - 1; i <= mLinkLanesNumberAtExit - 2; i++)
        {
          linecalc6Unit.OffsetLine(ref dli, mLanes[i].mWidth);  //shifting the exit line to the broder between the current lane and the mext one
          di = di + mLanes[i].mWidth;
          tmp_si.station = GetLaneLineStation(i, ref lanes_number);
          tmp_si.station = tmp_si.station + mLinkLength + mNodeToLinkEntry +
              mLinkExitToNode - dli.length;
          tmp_si.offset = di;
          si = tmp_si;
          if (mLinkLength > mLanes[i].mLaneStorageLength + mLinkApproach.mTaper[1] * 10)
          {
            si.station = mNodeToLinkEntry + mLinkLength - mLanes[i + 1].mLaneStorageLength;
          }
          else if (mLinkLength > mLinkApproach.mTaper[1] * 10)
          {
            tmp_si.station = lanes_number + mLinkApproach.mTaper[1] * 10;
          }
          else
          {
            tmp_si.station = lanes_number + mLinkLength / 2;
          }

          pnt_number = 0;
          AddBezSegmentEx(ref median, ref pnt_number, mBezPts, si, tmp_si);
          scene.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_LANELINES], -2,
                  median,
                  pnt_number,
                  NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_LANELINES],
                  false);
        }
        return;
      }
      // Links without exit lanes draw only a bare curve. The link and its reverse link both come
      // here, and only the one whose reverse has the higher node id draws, so the pair is drawn
      // once.
      rl = GetReverseLink();
      if (rl.mLinkLanesNumberAtExit == 0 && rl.mLinkNodeId > mLinkNodeId)
      {
        if (bBack)
        {  // draw backgroung surface
          // The background uses seven times the network default width as the line size.
          scene.AddBezier(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_BACKURBS], -2,
                  (((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).DefWidth) * 7,
                  ref mBezPts);
          return;
        }
        scene.AddBezier(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_BACKCURBS], -2,
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_BACKCURBS], ref mBezPts);
      }

    }
    //virtual function
    public override void CalcInternalDist()
    {
      // Model link length: Bezier length plus the upstream RTI distance and the downstream
      // RTI-to-node distance, minus both node-to-link end distances.
      mLinkLength = linecalc6Unit.BezierLength(mBezPts) +
          mUpNodeToRTIDist - mNodeToLinkEntry + mDownRTIToNodeDist - mLinkExitToNode;
      // Input length comes from the approach distance times 10, minus the same two end distances.
      // FindPoint and GetLinkLanePoint scale stations by the ratio of the two lengths.
      mInputLinkLength =
          mLinkApproach.InputApproachLinkDistance() * 10 - mLinkExitToNode - mNodeToLinkEntry;
    }
    //
    public void EntryLineFromNode(int lane_id, ref LineInfo liB)
    {
      // An out-of-range lane leaves liB unchanged.
      if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
      {
        return;
      }
      // The direction runs from the up-node curb point toward the second control point, shifted
      // sideways by the lane's offset.
      liB.p1 = mLeftCurbAtUpNode;
      liB.p2 = mBezPts[1];
      linecalc6Unit.CalcLineInfo(ref liB);
      linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);
    }
    //
    // virtual function
    public override void FindPoint(double dist, int lane, double offset, int up_curve_id,
        ref PointInfoF pnt, ref PointInfoF vec)
    {
      PointInfo[] bez_p = new PointInfo[4];
      StationInfoF new_si = new StationInfoF();
      // Positions before the lane entry on an upstream curve (dist below the negated exit-to-entry
      // distance of that node path) are handled by the base class.
      if (up_curve_id >= 0 &&
          dist < -mLanes[lane].mLaneEntryNodePaths[up_curve_id].mNodePathExitToLaneEntry)
      {
        base.FindPoint(dist, lane, offset, up_curve_id, ref pnt, ref vec);
        return;
      }
      // offset is a fraction of the lane width added to the lane's own offset.
      new_si.offset = offset * mLanes[lane].mWidth + mLanes[lane].mOffset;
      new_si.station = dist;
      // Rescale from input length to model length: dist 300 with model 600 and input 500 gives
      // 360.
      if (mInputLinkLength != mLinkLength && mInputLinkLength > 0)
      {
        new_si.station = dist * mLinkLength / mInputLinkLength;
      }
      // Moves from link stations to curve stations, which start at the RTI point.
      new_si.station = new_si.station - (mUpNodeToRTIDist - mNodeToLinkEntry);
      LineCalcFloatUnit.LineCalcFloatUnitUnit.BezierStationOffsetToPointIF(mBezPts, new_si, ref pnt);
      // The tangent is taken on a copy of the control points with each coordinate rounded to a
      // whole number.
      bez_p[0].x = (int)Math.Round(Convert.ToDouble(mBezPts[0].x));
      bez_p[0].y = (int)Math.Round(Convert.ToDouble(mBezPts[0].y));
      bez_p[0].z = (int)Math.Round(Convert.ToDouble(mBezPts[0].z));
      bez_p[1].x = (int)Math.Round(Convert.ToDouble(mBezPts[1].x));
      bez_p[1].y = (int)Math.Round(Convert.ToDouble(mBezPts[1].y));
      bez_p[1].z = (int)Math.Round(Convert.ToDouble(mBezPts[1].z));
      bez_p[2].x = (int)Math.Round(Convert.ToDouble(mBezPts[2].x));
      bez_p[2].y = (int)Math.Round(Convert.ToDouble(mBezPts[2].y));
      bez_p[2].z = (int)Math.Round(Convert.ToDouble(mBezPts[2].z));
      bez_p[3].x = (int)Math.Round(Convert.ToDouble(mBezPts[3].x));
      bez_p[3].y = (int)Math.Round(Convert.ToDouble(mBezPts[3].y));
      bez_p[3].z = (int)Math.Round(Convert.ToDouble(mBezPts[3].z));
      LineCalcFloatUnit.LineCalcFloatUnitUnit.BezierVectorIF(new_si.station, bez_p, ref vec);
    }
    //virtual procedure
    public override void GetDiagramVector(ref LineInfo li, bool bUpstream)
    {
      StationInfo si = new StationInfo();
      // Downstream: from the down lane edge, a second point 100 units back up the curve. Upstream:
      // from the up lane edge, 100 units down the curve. Either way the vector points into the
      // link.
      if (!bUpstream)
      {
        // Outline stations are shifted by mUpNodeToRTIDist before being evaluated on the curve, as
        // in AddBezSegmentEx.
        si = mOutlineSIs[Convert.ToInt32(Sides.ksidDnLaneEdge)];
        si.station = si.station - mUpNodeToRTIDist;
        linecalc6Unit.BezierStationOffsetToPoint(mBezPts, si, ref li.p1);
        si.station = si.station - 100;
        linecalc6Unit.BezierStationOffsetToPoint(mBezPts, si, ref li.p2);

      }
      else
      {
        si = mOutlineSIs[Convert.ToInt32(Sides.ksidUpLaneEdge)];
        si.station = si.station - mUpNodeToRTIDist;
        linecalc6Unit.BezierStationOffsetToPoint(mBezPts, si, ref li.p1);
        si.station = si.station + 100;
        linecalc6Unit.BezierStationOffsetToPoint(mBezPts, si, ref li.p2);

      }
      linecalc6Unit.CalcLineInfo(ref li);
    }
    //virtual function
    public override void GetLaneEntryLine(int lane_id, ref LineInfo liB)
    {
      // An out-of-range lane leaves liB unchanged.
      if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
      {
        return;
      }
      // The direction from the link entry point to the second control point is shifted to the
      // lane. Its start is then replaced by the lane's entry point and the line is recomputed.
      liB.p1 = mLinkEntryPoint;
      liB.p2 = mBezPts[1];
      linecalc6Unit.CalcLineInfo(ref liB);
      linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);
      liB.p1 = mLanes[lane_id].mLaneEntryPoint;
      linecalc6Unit.CalcLineInfo(ref liB);
    }
    //virtual function
    public override void GetLaneExitLine(int lane_id, ref LineInfo liB)
    {
      // An out-of-range lane leaves liB unchanged.
      if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
      {
        return;
      }
      // The line from the third control point toward the down-node curb is shifted to the lane,
      // and its end is then moved to the lane's exit point.
      liB.p1 = mBezPts[2];
      liB.p2 = mLeftCurbAtDownNode;
      linecalc6Unit.CalcLineInfo(ref liB);
      linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);
      liB.p2 = mLanes[lane_id].mLaneExitPoint;
      linecalc6Unit.CalcLineInfo(ref liB);
    }
    //virtual function
    public override void GetLinkDraftEntryLine(ref LineInfo li)
    {
      // Straight draft line from the up-node curb to draft control point 1. MakeLinkPath places
      // the link entry point along it.
      li.p1 = mLeftCurbAtUpNode;
      li.p2 = mDraftBaseBezier[1];
      linecalc6Unit.CalcLineInfo(ref li);
    }
    //virtual function
    public override void GetLinkDraftExitLine(ref LineInfo li)
    {
      // Straight draft line from draft control point 2 to the down-node curb. MakeLinkPath places
      // the link exit point along it, and AddLinkToScene steps it across the lanes.
      li.p1 = mDraftBaseBezier[2];
      li.p2 = mLeftCurbAtDownNode;
      linecalc6Unit.CalcLineInfo(ref li);
    }
    //virtual function
    public override void GetLinkEntryLine(ref LineInfo li)
    {
      // Entry tangent of the working curve, from the link entry point to control point 1.
      li.p1 = mLinkEntryPoint;
      li.p2 = mBezPts[1];
      linecalc6Unit.CalcLineInfo(ref li);
    }
    //virtual function
    public override void GetLinkExitLine(ref LineInfo li)
    {
      // Exit tangent of the working curve, from control point 2 to the link exit point.
      li.p1 = mBezPts[2];
      li.p2 = mLinkExitPoint;
      linecalc6Unit.CalcLineInfo(ref li);
    }
    //virtual function
    protected override void GetLinkLanePoint(int lane_id, double dist, double posn, ref PointInfo pnt)
    {
      StationInfo tmp_si = new StationInfo();
      if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
      {
        return;
      }
      // posn 0.5 gives the lane's own offset. With width 120 and posn 0.25, the shift is
      // round(-30) = -30.
      tmp_si.offset = (int)Math.Round(Convert.ToDouble(mLanes[lane_id].mWidth * (posn - 0.5))) +
          mLanes[lane_id].mOffset;
      tmp_si.station = (int)Math.Round(Convert.ToDouble(dist));
      // Same input-to-model scaling and RTI shift as FindPoint, but rounded to whole stations.
      if (mInputLinkLength != mLinkLength && mInputLinkLength > 0)
      {
        tmp_si.station = (int)Math.Round(Convert.ToDouble(dist * mLinkLength / mInputLinkLength));
      }
      tmp_si.station = tmp_si.station -
          (mUpNodeToRTIDist - mNodeToLinkEntry);
      linecalc6Unit.BezierStationOffsetToPoint(mBezPts, tmp_si, ref pnt);
      // Before the curve start the height is taken from the lane entry point, and beyond the input
      // length from the lane exit point.
      if (tmp_si.station < 0)
      {
        pnt.z = mLanes[lane_id].mLaneEntryPoint.z;
      }
      if (dist > mInputLinkLength)
      {
        pnt.z = mLanes[lane_id].mLaneExitPoint.z;
      }
    }
    //virtual function
    protected override void MakeLaneShape(SIM_Scene img, int ln, System.Windows.Media.Color clr)
    {
      LineInfo l = new LineInfo();
      LineInfo l0 = new LineInfo();
      LineInfo l1 = new LineInfo();
      LineInfo l2 = new LineInfo();
      int pnt_number = 0;
      PointInfo[] pnt = new PointInfo[300];
      StationInfo tmp_si = new StationInfo();
      StationInfo[] si = new StationInfo[3 + 1];
      LineInfo l_lane_right = new LineInfo();
      LineInfo l_curve_left = new LineInfo();
      // Both lane lines are moved half a lane width toward one edge. After the later shift by a
      // full width they trace the other edge.
      ExitLineFromNode(ln, ref l);
      EntryLineFromNode(ln, ref l1);
      // The border lines are outline edge 11 to 0 and outline edge 8 to 7.
      l_lane_right.p1 = mOutlinePnts[11];
      l_lane_right.p2 = mOutlinePnts[0];
      linecalc6Unit.CalcLineInfo(ref l_lane_right);

      l_curve_left.p1 = mOutlinePnts[8];
      l_curve_left.p2 = mOutlinePnts[7];
      linecalc6Unit.CalcLineInfo(ref l_curve_left);

      linecalc6Unit.OffsetLine(ref l, -mLanes[ln].mWidth / 2);
      linecalc6Unit.OffsetLine(ref l1, -mLanes[ln].mWidth / 2);

      // Corner 0 lies on the first lane edge where it crosses border 8–7, and corner 3 on the
      // second edge.
      linecalc6Unit.CrossLines(l, l_curve_left, ref pnt[0]);

      GetLinkDraftExitLine(ref l0);
      GetLinkDraftEntryLine(ref l2);

      si[0].station = mLinkLength + mLinkExitToNode + mNodeToLinkEntry - l0.length;
      // A lane with storage has corners 1 and 2 at the storage start measured back from the exit,
      // capped at the link length. Otherwise they lie where the entry edges cross border 11–0.
      if (mLanes[ln].mLaneStorageLength > 0)
      {
        tmp_si.station = l.length - mLinkExitToNode - Math.Min(mLanes[ln].mLaneStorageLength, mLinkLength);
        tmp_si.offset = 0;
        linecalc6Unit.StationOffsetToPoint(l, tmp_si, ref pnt[1]);
        linecalc6Unit.OffsetLine(ref l, mLanes[ln].mWidth);
        linecalc6Unit.StationOffsetToPoint(l, tmp_si, ref pnt[2]);
      }
      else
      {
        linecalc6Unit.CrossLines(l1, l_lane_right, ref pnt[1]);
        linecalc6Unit.OffsetLine(ref l, mLanes[ln].mWidth);   //shifting the exit line to the broder between the current lane and the mext one
        linecalc6Unit.OffsetLine(ref l1, mLanes[ln].mWidth);   //shifting the exit line to the broder between the current lane and the mext one
        linecalc6Unit.CrossLines(l1, l_lane_right, ref pnt[2]);
      }
      linecalc6Unit.CrossLines(l, l_curve_left, ref pnt[3]);

      // Corners are converted to curve stations on the draft exit line with the same shift
      // AddLinkToScene uses. Corners 1 and 2 of a lane without storage are measured on the draft
      // entry line, unshifted.
      linecalc6Unit.PointToStationOffset(l0, pnt[0], ref si[0]);
      linecalc6Unit.PointToStationOffset(l0, pnt[3], ref si[3]);
      si[0].station = si[0].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - l0.length;
      si[3].station = si[3].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - l0.length;

      if (mLanes[ln].mLaneStorageLength > 0)
      {
        linecalc6Unit.PointToStationOffset(l0, pnt[1], ref si[1]);
        linecalc6Unit.PointToStationOffset(l0, pnt[2], ref si[2]);
        si[1].station = si[1].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - l0.length;
        si[2].station = si[2].station + mLinkLength + mLinkExitToNode + mNodeToLinkEntry - l0.length;
      }
      else
      {
        linecalc6Unit.PointToStationOffset(l2, pnt[1], ref si[1]);
        linecalc6Unit.PointToStationOffset(l2, pnt[2], ref si[2]);
      }
      pnt_number = 0;
      // Four curve pieces close the polygon 0–1–2–3–0 in a 300-point buffer, which is then filled
      // with the given color.
      AddBezSegmentEx(ref pnt, ref pnt_number, mBezPts, si[0], si[1]);
      AddBezSegmentEx(ref pnt, ref pnt_number, mBezPts, si[1], si[2]);
      AddBezSegmentEx(ref pnt, ref pnt_number, mBezPts, si[2], si[3]);
      AddBezSegmentEx(ref pnt, ref pnt_number, mBezPts, si[3], si[0]);
      SynTrianglesUnit.SynTrianglesUnitUnit.SlicePolygon(pnt, pnt_number, img, null, -1, -1, -1,
               "",
              AdditionalClasses.DelphiFunctions.ColorToInt(clr));
    }
    //virtual function
    public override void MakeLinkPath()
    {
      LineInfo tmp_dli = new LineInfo();
      StationInfo tmp_si = new StationInfo();
      tmp_si.offset = 0;
      // The entry point lies mNodeToLinkEntry along the draft entry line and keeps that line's
      // start height.
      GetLinkDraftEntryLine(ref tmp_dli);
      tmp_si.station = mNodeToLinkEntry;
      linecalc6Unit.StationOffsetToPoint(tmp_dli, tmp_si, ref mLinkEntryPoint);
      mLinkEntryPoint.z = tmp_dli.p1.z;
      GetLinkDraftExitLine(ref tmp_dli);
      // The exit point lies mLinkExitToNode before the end of the draft exit line and keeps that
      // line's end height.
      tmp_si.station = tmp_dli.length - mLinkExitToNode;
      linecalc6Unit.StationOffsetToPoint(tmp_dli, tmp_si, ref mLinkExitPoint);
      mLinkExitPoint.z = tmp_dli.p2.z;
      // Each control point is rebuilt from its station and offset on the straight line from entry
      // point to exit point.
      GetInclineLine(ref tmp_dli);
      linecalc6Unit.PointToStationOffset(tmp_dli, mBezPts[0], ref tmp_si);
      linecalc6Unit.StationOffsetToPoint(tmp_dli, tmp_si, ref mBezPts[0]);
      linecalc6Unit.PointToStationOffset(tmp_dli, mBezPts[1], ref tmp_si);
      linecalc6Unit.StationOffsetToPoint(tmp_dli, tmp_si, ref mBezPts[1]);
      linecalc6Unit.PointToStationOffset(tmp_dli, mBezPts[2], ref tmp_si);
      linecalc6Unit.StationOffsetToPoint(tmp_dli, tmp_si, ref mBezPts[2]);
      linecalc6Unit.PointToStationOffset(tmp_dli, mBezPts[3], ref tmp_si);
      linecalc6Unit.StationOffsetToPoint(tmp_dli, tmp_si, ref mBezPts[3]);
    }
    //virtual procedure
    public override void SetCrosswalk()
    {
      TLink rl;
      int upstream_node_id = 0;
      int rapp_id = 0;
      LineInfo dli = new LineInfo();
      TCurvedLink aln;
      StationInfo tmp_si = new StationInfo();
      base.SetCrosswalk();
      // The line runs from draft point 3 back toward draft point 2. The last control point lies
      // mDownRTIToNodeDist along it.
      dli.p1 = mDraftBaseBezier[3];
      dli.p2 = mDraftBaseBezier[2];
      linecalc6Unit.CalcLineInfo(ref dli);
      tmp_si.station = mLinkExitToNode;
      tmp_si.offset = 0;
      tmp_si.station = mDownRTIToNodeDist;
      linecalc6Unit.StationOffsetToPoint(dli, tmp_si, ref mBezPts[3]);
      // The third control point lies at least twice the minimum curve radius beyond that. With
      // length 300, RTI distance 50 and radius 100, max(250, 300) puts it on draft point 2.
      tmp_si.station =
          Math.Max(mDownRTIToNodeDist + gMinCurveRad * 2, dli.length);
      linecalc6Unit.StationOffsetToPoint(dli, tmp_si, ref mBezPts[2]);
      TNode onode = (TNode)mOwnerTObject;
      // The reverse link is found in the adjacent node under the reverse approach id. Its first
      // two control points are placed here from its own draft points 0 and 1.
      upstream_node_id = onode.mTCNode.GetAdjacentNodeId(mLinkApproachId);
      rapp_id = onode.mTCNode.GetReverseApproachId(mLinkApproachId);
      rl = NetManagerUnitUnit.gNetManager.mNodes[upstream_node_id].GetLink(rapp_id);
      // A missing reverse link is logged and leaves the reverse curve untouched.
      if (rl == null)
      {
        ErrorLogFrm.ErrorLogFrmUnit.AddError("Set Geometry", "Approach " + GrapHelpUnit.GrapHelpUnitUnit.dStr(mLinkApproachId) +
            " of node " + GrapHelpUnit.GrapHelpUnitUnit.dStr(mLinkNodeId) + " has no reverse link");
        return;
      }
      if (rl is TCurvedLink)
      {
        aln = (TCurvedLink)NetManagerUnitUnit.gNetManager.mNodes[upstream_node_id].mNodeLinks[rapp_id];
        dli.p1 = aln.mDraftBaseBezier[0];
        dli.p2 = aln.mDraftBaseBezier[1];
        linecalc6Unit.CalcLineInfo(ref dli);
        tmp_si.station = mLinkExitToNode;
        tmp_si.offset = 0;
        tmp_si.station = mDownRTIToNodeDist;
        linecalc6Unit.StationOffsetToPoint(dli, tmp_si, ref aln.mBezPts[0]);
        // Height of the first control point comes from the reverse link's draft start.
        aln.mBezPts[0].z = dli.p1.z;
        tmp_si.station =
            Math.Max(mDownRTIToNodeDist + gMinCurveRad * 2, dli.length);
        linecalc6Unit.StationOffsetToPoint(dli, tmp_si, ref aln.mBezPts[1]);

      }
      else
      {
        // A straight reverse link is only logged; its geometry is not changed.
        ErrorLogFrm.ErrorLogFrmUnit.AddError("Set Geometry", "Approach " + GrapHelpUnit.GrapHelpUnitUnit.dStr(rapp_id) +
            " of node " + GrapHelpUnit.GrapHelpUnitUnit.dStr(upstream_node_id) + " is not a curved link");
      }
    }
    //virtual procedure
    public override void SetMedian3()
    {
      int upstream_node_id = 0;
      PointInfo up_pnt = new PointInfo();
      LineInfo li = new LineInfo();
      PointInfo down_pnt = new PointInfo();
      StationInfo tmp_si = new StationInfo();
      base.SetMedian3();
      TNode onode = (TNode)mOwnerTObject;
      down_pnt = onode.mNodePoint;
      upstream_node_id = mLinkApproach.mAppSourceNodeId;
      up_pnt = NetManagerUnitUnit.gNetManager.mNodes[upstream_node_id].mNodePoint;
      // Approach Bezier points are scaled by 10. Heights split the node heights 2:1 toward the
      // nearer node: with down 30 and up 0, point 1 gets 20 and point 2 gets 10.
      li.p1.x = mLinkApproach.mBezierPoint1.x * 10;
      li.p1.y = mLinkApproach.mBezierPoint1.y * 10;
      li.p1.z = (down_pnt.z * 2 + up_pnt.z) / 3;
      li.p2 = down_pnt;
      linecalc6Unit.CalcLineInfo(ref li);
      // Draft points 3 and 2 lie at both ends of this line, each shifted by the downstream
      // left-curb offset.
      tmp_si.station = li.length;
      tmp_si.offset = LeftCurbOffset(ApproachUnitUnit.SIM_DOWN_STREAM);
      linecalc6Unit.StationOffsetToPoint(li, tmp_si, ref mDraftBaseBezier[3]);
      tmp_si.station = 0;
      linecalc6Unit.StationOffsetToPoint(li, tmp_si, ref mDraftBaseBezier[2]);

      // Draft points 0 and 1 lie on the line from the up node to approach point 2, shifted by the
      // upstream left-curb offset.
      li.p1 = up_pnt;
      li.p2.x = mLinkApproach.mBezierPoint2.x * 10;
      li.p2.y = mLinkApproach.mBezierPoint2.y * 10;
      li.p2.z = (down_pnt.z + up_pnt.z * 2) / 3;
      linecalc6Unit.CalcLineInfo(ref li);
      tmp_si.station = 0;
      tmp_si.offset = LeftCurbOffset(ApproachUnitUnit.SIM_UP_STREAM);
      linecalc6Unit.StationOffsetToPoint(li, tmp_si, ref mDraftBaseBezier[0]);
      tmp_si.station = li.length;
      linecalc6Unit.StationOffsetToPoint(li, tmp_si, ref mDraftBaseBezier[1]);
      // Measured on mBezPts as they stand now, not on the new draft.
      mBezLength = linecalc6Unit.BezierLength(mBezPts);
      // The curb points at both nodes are taken from the draft ends. maxCurveOffset and the node
      // entry and exit lines use them.
      mLeftCurbAtUpNode = mDraftBaseBezier[0];
      mLeftCurbAtDownNode = mDraftBaseBezier[3];
    }
    // private routine
    private
    void AddBezSegmentEx(ref PointInfo[] pts, ref int nPts, PointInfo[] ptsB,
        StationInfo si1, StationInfo si2)
    {
      // StationInfo is a value type here (array elements are written without allocation), so this
      // shift to curve stations stays local.
      si1.station = si1.station - mUpNodeToRTIDist;
      si2.station = si2.station - mUpNodeToRTIDist;
      LineCalcFloatUnit.LineCalcFloatUnitUnit.AddCurveBezSegment(ref pts, ref nPts, ptsB, si1, si2);
    }
    //
    private void AddSurfaceSegment(ref PointInfo[] outline_pts, ref PointInfo[] median_pts,
        ref int outline_pts_number, ref int median_pts_number, PointInfo[] bezier_pnts,
        StationInfo si1, StationInfo si2)
    {
      // Appends points at the given offsets, then appends the same stations at the offset of
      // left-side point 11. This gives the two rows of the surface strip.
      si1.station = si1.station - mUpNodeToRTIDist;
      si2.station = si2.station - mUpNodeToRTIDist;
      LineCalcFloatUnit.LineCalcFloatUnitUnit.AddCurveBezSegment(ref outline_pts, ref outline_pts_number, bezier_pnts, si1, si2);
      si1.offset = mLeftSideSIs[11].offset;
      si2.offset = mLeftSideSIs[11].offset;
      LineCalcFloatUnit.LineCalcFloatUnitUnit.AddCurveBezSegment(ref median_pts, ref median_pts_number, bezier_pnts, si1, si2);
    }
    //
    private
    void AddSurfaceTriangle(PointInfo[] triangle_pts, SIM_Scene image, SIM_ListItem lay)
    {
      // Triangles with any two identical vertices are skipped.
      if (triangle_pts[0].x == triangle_pts[1].x && triangle_pts[0].y == triangle_pts[1].y && triangle_pts[0].z == triangle_pts[1].z ||
          triangle_pts[0].x == triangle_pts[2].x && triangle_pts[0].y == triangle_pts[2].y && triangle_pts[0].z == triangle_pts[2].z ||
          triangle_pts[2].x == triangle_pts[1].x && triangle_pts[2].y == triangle_pts[1].y && triangle_pts[2].z == triangle_pts[1].z)
      {
        return;
      }
      SynTrianglesUnit.SynTrianglesUnitUnit.DoTriangle(ref triangle_pts, 1, image, lay, -2);
    }
    //
    private
    void addTWLTL(SIM_Scene img, StationInfo si1, StationInfo si2)
    {
      int npts = 0;
      int h = 0;
      PointInfo[] pts = new PointInfo[801];
      StationInfo ssi1 = new StationInfo();
      StationInfo si_tmp = new StationInfo();
      // Half spacing of the marking lines: 15 for metric networks and 5 otherwise.
      if (((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
      {
        h = 15;
      }
      else
      {
        h = 5;
      }
      // A solid line is drawn h to one side, then a dashed line h to the other side.
      si1.offset = si1.offset + h;
      si2.offset = si2.offset + h;
      // draw left,inner curb
      npts = 0;
      AddBezSegmentEx(ref pts, ref npts, mBezPts, si1, si2);
      img.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_BACKCURBS], -2, pts,
          npts, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_BACKCURBS], false);
      si1.offset = si1.offset - 2 * h;
      si2.offset = si2.offset - 2 * h;
      // Dashes of mDashLength start every mDashIntv. The last dash is clipped to si2, and no dash
      // starts within half a dash length of si2.
      for (var i = si1.station; i < si2.station - mDashLength / 2; i += mDashIntv)
      {
        ssi1.station = i;
        // The offset is interpolated along the station range. With si1 at 100/40 and si2 at
        // 400/100, station 250 gets 40 + round(60·150/300) = 70.
        ssi1.offset = (int)(si1.offset + (Math.Round(Convert.ToDouble((si2.offset - si1.offset) * (i - si1.station)) / (si2.station - si1.station))));
        si_tmp.station = i + mDashLength;
        if (si_tmp.station > si2.station)
        {
          si_tmp.station = si2.station;
        }
        si_tmp.offset = (int)(si1.offset + (Math.Round(Convert.ToDouble((si2.offset - si1.offset) * (si_tmp.station - si1.station)) / (si2.station - si1.station))));
        npts = 0;
        AddBezSegmentEx(ref pts, ref npts, mBezPts, ssi1, si_tmp);
        img.AddPolyline(NetManagerUnitUnit.gNetManager.mLayers[(int)ObjLayers.LAY_BACKCURBS], -2, pts,
            npts, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)ObjLayers.LAY_BACKCURBS], false);
      }
    }
    //
    private void ExitLineFromNode(int lane_id, ref LineInfo liB)
    {
      if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
      {
        return;
      }
      // Same line as GetLaneExitLine before the end is moved to the lane exit point.
      liB.p1 = mBezPts[2];
      liB.p2 = mLeftCurbAtDownNode;
      linecalc6Unit.CalcLineInfo(ref liB);
      linecalc6Unit.OffsetLine(ref liB, mLanes[lane_id].mOffset);
    }
    //
    private void GetInclineLine(ref LineInfo li)
    {
      // Straight line from link entry point to link exit point.
      li.p1 = mLinkEntryPoint;
      li.p2 = mLinkExitPoint;
      linecalc6Unit.CalcLineInfo(ref li);
    }
    //
    private
    void MakeSurface(PointInfo[] outline_pts, PointInfo[] median_pts, int pts_number,
        SIM_Scene image, SIM_ListItem lay)
    {
      int i = 0;
      PointInfo[] tpar = new PointInfo[3];
      // Fewer than two points cannot form a strip.
      if (pts_number < 2)
      {
        return;
      }
      // Each step adds two triangles between rows i and i + 1. The point count of the first array
      // is used for both rows.
      for (i = 0; i <= pts_number - 2; i++)
      {
        tpar[0] = outline_pts[i];
        tpar[1] = outline_pts[i + 1];
        tpar[2] = median_pts[i];
        AddSurfaceTriangle(tpar, image, lay);
        tpar[0] = outline_pts[i + 1];
        tpar[1] = median_pts[i + 1];
        tpar[2] = median_pts[i];
        AddSurfaceTriangle(tpar, image, lay);
      }
    }
  }
}
