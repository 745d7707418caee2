/*
 * Builds and queries one link's geometry, and holds its vehicle-neighbour searches, pedestrian
 * timing and drawing, detector setup and statistics loading. SetMedian3 places the left-curb
 * points at both nodes, and the draft line between them is the station axis MakeLinkPath uses to
 * place the link entry and exit points. MakeLinkLanePaths reads mLinkExitToNode and
 * mDownRTIToNodeDist from the reverse link at the adjacent node, which that link's SetCrosswalk
 * sets, so those values must be in place before lane paths are built. Pedestrian state lives in
 * mPedestrianRemainLife, indexed by type and direction; it is filled from history records and read
 * for timing, readiness and drawing. The vehicle searches walk the sorted mNextVeh/mPrevVeh chain
 * and stop at the first vehicle that SetVehAsNeighbor accepts.
 */
using AdditionalClasses;
using CommonConstants;
using DXFUnit;
using GrapHelpUnit;
using LineCalcFloatUnit;
using linecalc6;
using LinkLaneUnit;
using NetManagerUnit;
using NodeSTUnit;
using SimCommonRecords;
using SimVehLinkedListUnit;
using SimVehShapesUnit;
using System;
using System.IO;
using SynchroStudio.Models.V12.Core;
using VehicleUnit;

namespace LinkUnit
{
  public partial class TLink : TVehSortedList, IDisposable
  {
    /// <summary>
    /// Builds a line from the lane's entry point to its exit point, so it runs downstream along the
    /// lane, and CalcLineInfo fills in its derived fields. For a lane_id outside
    /// 0..mLinkLanesNumberAtExit-1, liB is returned unchanged.
    /// </summary>
    public virtual void GetLaneExitLine(int lane_id, ref LineInfo liB)
    {
      if (lane_id < 0 || lane_id >= this.mLinkLanesNumberAtExit)
        return;
      liB.p1 = this.mLanes[lane_id].mLaneEntryPoint;
      liB.p2 = this.mLanes[lane_id].mLaneExitPoint;
      linecalc6Unit.CalcLineInfo(ref liB);
    }

    /// <summary>
    /// The entry and exit draft lines are the same line: the left curb from the upstream node to
    /// this link's node.
    /// </summary>
    public virtual void GetLinkDraftEntryLine(ref LineInfo li) => this.GetLinkDraftExitLine(ref li);

    public virtual void GetLinkDraftExitLine(ref LineInfo li)
    {
      // These curb points are set by SetMedian3, so this line is only meaningful after that has
      // run.
      li.p1 = this.mLeftCurbAtUpNode;
      li.p2 = this.mLeftCurbAtDownNode;
      linecalc6Unit.CalcLineInfo(ref li);
    }

    /// <summary>
    /// Entry and exit lines are the same here; both run from mLinkEntryPoint to mLinkExitPoint,
    /// which MakeLinkPath places.
    /// </summary>
    public virtual void GetLinkEntryLine(ref LineInfo li) => this.GetLinkExitLine(ref li);

    public virtual void GetLinkExitLine(ref LineInfo li)
    {
      li.p1 = this.mLinkEntryPoint;
      li.p2 = this.mLinkExitPoint;
      linecalc6Unit.CalcLineInfo(ref li);
    }

    /// <summary>
    /// Scans vehicles forward from first_veh, or from the first sorted vehicle, and offers each one
    /// in the distance window to SetVehAsNeighbor, which fills slots of neighbor_vehs. The scan
    /// stops at the first vehicle that SetVehAsNeighbor accepts. Slots 1 to 3 are cleared first and
    /// slot 0 is left as passed in.
    /// </summary>
    public void GetLinkVehicleAhead(
      ref VehicleUnit.TVehicle[] neighbor_vehs,
      int lane_id,
      double min_link_dist,
      double max_link_dist,
      int id_ignore,
      VehicleUnit.TVehicle first_veh = null,
      bool in_direction_to_RTI = false,
      int path_id = -1,
      double link_length = 0.0)
    {
      VehicleUnit.TVehicle madeNextVehNull;
      if (first_veh != null)
        madeNextVehNull = first_veh;
      else
        madeNextVehNull = (VehicleUnit.TVehicle) this.FirstSortedVeh();
      bool flag = false;
      neighbor_vehs[1] = (VehicleUnit.TVehicle) null;
      neighbor_vehs[3] = (VehicleUnit.TVehicle) null;
      neighbor_vehs[2] = (VehicleUnit.TVehicle) null;
      // On an exiting circle the lower bound is raised to at least 0, so vehicles with negative
      // link distance are skipped too.
      if (this.mExitingCircle)
        min_link_dist = Math.Max(min_link_dist, 0.0);
      // Skips vehicles short of min_link_dist and the ignored id. When link_length is positive, a
      // vehicle with negative distance ends the skip. Example: with min 100 and link_length 500, a
      // vehicle at 50 is skipped but one at -20 stops the loop there.
      while (madeNextVehNull != null && (madeNextVehNull.mVehLinkDistance < min_link_dist && (link_length <= 0.0 || madeNextVehNull.mVehLinkDistance >= 0.0) || madeNextVehNull.mVehicleId == id_ignore))
        madeNextVehNull = (VehicleUnit.TVehicle) madeNextVehNull.mNextVeh;
      while (madeNextVehNull != null && madeNextVehNull.mVehLinkDistance <= max_link_dist)
      {
        flag = false;
        // When the queried lane and path are not on the RTI at min_link_dist, vehicles that are on
        // the RTI at their own distance are excluded.
        if (!this.OnRTI(lane_id, path_id, min_link_dist) && madeNextVehNull.VehOnRTI(madeNextVehNull.mVehLinkDistance))
          flag = true;
        // When only vehicles heading to the RTI are wanted, a vehicle that is not heading there is
        // excluded once its rear (distance minus length) is at or past the lane's curve point less
        // RTSplitDist.
        if (in_direction_to_RTI && !madeNextVehNull.InDirectionToRTI(1) && madeNextVehNull.mVehLinkDistance - madeNextVehNull.mVehLength >= this.mInputLinkLength - (double) this.mLanes[madeNextVehNull.mCurLaneId].mLaneExitToCurveEntryNegativeDist - RTSplitDist)
          flag = true;
        // Checked again here because the skip loop only drops ignored vehicles that come before
        // the window.
        if (madeNextVehNull.mVehicleId == id_ignore)
          flag = true;
        if (!flag && madeNextVehNull.SetVehAsNeighbor(ref neighbor_vehs, lane_id, 0.0, 0.0, true, false))
          break;
        madeNextVehNull = (VehicleUnit.TVehicle) madeNextVehNull.mNextVeh;
      }
    }

    /// <summary>
    /// Gives the remaining-life values at which pedestrians of type n walking in direction j enter
    /// and leave lane lane_id, or -1 for both when that group has no remaining life. On a normal
    /// link walking right-to-left, with remaining life 30, walk duration 20, lane enter time 5 and
    /// lane exit time 8: entry = 30-(20-5) = 15 and exit = 30-(20-8) = 18. Walking left-to-right
    /// gives entry = 30-8 = 22 and exit = 30-5 = 25.
    /// </summary>
    public void GetPedEnterExitLaneTime(
      SIM_PedestrianDirection j,
      SIM_PedestrianType n,
      int lane_id,
      bool is_reverse_link,
      bool check_start,
      ref int clear_entry_time,
      ref int clear_exit_time)
    {
      clear_entry_time = -1;
      clear_exit_time = -1;
      if (this.mPedestrianRemainLife[(int) n, (int) j] == 0)
        return;
      int num = this.mPedestrianRemainLife[(int) n, (int) j];
      // A reverse link uses its own enter and exit tables, with the direction roles swapped
      // relative to the normal case below.
      if (is_reverse_link)
      {
        if (j == SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT)
        {
          clear_entry_time = num - (this.mPedestrianWalkDuration - this.mPedEnterReverceLaneTime[lane_id]);
          clear_exit_time = num - (this.mPedestrianWalkDuration - this.mPedExitReverceLaneTime[lane_id]);
        }
        else
        {
          clear_entry_time = num - this.mPedExitReverceLaneTime[lane_id];
          clear_exit_time = num - this.mPedEnterReverceLaneTime[lane_id];
        }
      }
      else if (j == SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT)
      {
        clear_entry_time = num - this.mPedExitLaneTime[lane_id];
        clear_exit_time = num - this.mPedEnterLaneTime[lane_id];
      }
      else
      {
        clear_entry_time = num - (this.mPedestrianWalkDuration - this.mPedEnterLaneTime[lane_id]);
        clear_exit_time = num - (this.mPedestrianWalkDuration - this.mPedExitLaneTime[lane_id]);
      }
      // Ready pedestrians get extra handling only when check_start is false: if they are waiting
      // in that direction, the exit time is pushed back by 100; otherwise both times are reset to
      // -1.
      if (check_start || n != SIM_PedestrianType.SIM_READY_PED)
        return;
      if (this.mPedestrianIsWaiting[(int) j])
        clear_exit_time += 100;
      else
        clear_exit_time = clear_entry_time = -1;
    }

    public void GetPedestrianEndPoints(
      ref PointInfo FirstPedestrianPnts,
      ref PointInfo SecondPedestrianPnts)
    {
      // These are the two crosswalk end points that SetCrosswalk computes; both stay at the
      // juncture points when no crosswalk is built.
      FirstPedestrianPnts = this.mPedestrianPnts[0];
      SecondPedestrianPnts = this.mPedestrianPnts[1];
    }

    /// <summary>
    /// Gives a line perpendicular to the porkchop cross line through the centre of the lane. The
    /// station counts lanes from the far end of the cross line and treats every lane as having this
    /// lane's width. Example: with 3 exit lanes and lane 0 of width 120, the station is 60 + 2*120
    /// = 300; lane 2 gives 60.
    /// </summary>
    public void GetPorkchopLaneExitLine(int lane_id, ref LineInfo lane_li)
    {
      LineInfo li = new LineInfo();
      StationInfo si = new StationInfo();
      this.FindPorkchopCrossLine(ref li);
      si.station = this.mLanes[lane_id].mWidth / 2 + (this.mLinkLanesNumberAtExit - 1 - lane_id) * this.mLanes[lane_id].mWidth;
      si.offset = 0;
      linecalc6Unit.StationOffsetToPoint(li, si, ref lane_li.p1);
      // The second point is 100 off the cross line at the same station, which sets the direction
      // of the result.
      si.offset = 100;
      linecalc6Unit.StationOffsetToPoint(li, si, ref lane_li.p2);
      linecalc6Unit.CalcLineInfo(ref lane_li);
    }

    /// <summary>
    /// Finds where the reversed lane entry line meets the reverse link at the adjacent node, and
    /// how far that point lies past the line's end. If there is no reverse link, every output is
    /// left untouched.
    /// </summary>
    public virtual void GetSourceCurveExitPoint(
      int lane_id,
      bool is_inside,
      ref LineInfo reversed_lane_entry_line,
      ref PointInfo curve_exit_point,
      ref int curve_to_lane_entry_dist,
      object pork_link)
    {
      LineInfo li = new LineInfo();
      PointInfo op2;
      StationInfo si = new StationInfo();
      TCNode tcNode = ((NodeSTUnit.TNode) this.mOwnerTObject).mTCNode;
      int adjacentNodeId = tcNode.GetAdjacentNodeId(this.mLinkApproachId);
      int reverseApproachId = tcNode.GetReverseApproachId(this.mLinkApproachId);
      TLink link = NetManagerUnitUnit.gNetManager.mNodes[adjacentNodeId].GetLink(reverseApproachId);
      if (link == null)
        return;
      this.GetLaneEntryLine(lane_id, ref reversed_lane_entry_line);
      // Inside curves shift the lane line by half the lane width, from its centre toward one edge.
      if (is_inside)
        linecalc6Unit.OffsetLine(ref reversed_lane_entry_line, -this.mLanes[lane_id].mWidth / 2);
      // The swap makes the line run opposite to the lane's entry direction. Its height comes from
      // the reverse link's downstream curb point.
      op2 = reversed_lane_entry_line.p1;
      reversed_lane_entry_line.p1 = reversed_lane_entry_line.p2;
      reversed_lane_entry_line.p2 = op2;
      reversed_lane_entry_line.z1 = link.mLeftCurbAtDownNode.z;
      reversed_lane_entry_line.z2 = link.mLeftCurbAtDownNode.z;
      linecalc6Unit.CalcLineInfo(ref reversed_lane_entry_line);
      if (pork_link != null)
      {
        // With a porkchop link, the exit point is the foot of that link's RT-out finish point on
        // the line. The distance is not clamped, so it can be negative.
        linecalc6Unit.PointToStationOffset(reversed_lane_entry_line, ((TLink) pork_link).mRTOutFinishRightPoint, ref si);
        si.offset = 0;
        linecalc6Unit.StationOffsetToPoint(reversed_lane_entry_line, si, ref curve_exit_point);
        curve_to_lane_entry_dist = si.station - reversed_lane_entry_line.length;
      }
      else
      {
        // Otherwise the exit point is where the line crosses the reverse link's stop line, and a
        // negative distance is clamped to 0. Example: line length 400 and station 450 give 50,
        // while station 350 gives -50, which becomes 0.
        li.p1 = link.mStopL;
        li.p2 = link.mStopR;
        linecalc6Unit.CalcLineInfo(ref li);
        linecalc6Unit.CrossLines(reversed_lane_entry_line, li, ref curve_exit_point);
        linecalc6Unit.PointToStationOffset(reversed_lane_entry_line, curve_exit_point, ref si);
        curve_to_lane_entry_dist = si.station - reversed_lane_entry_line.length;
        if (curve_to_lane_entry_dist >= 0)
          return;
        curve_to_lane_entry_dist = 0;
      }
    }

    /// <summary>
    /// Walks backward from vehStart, or from the last sorted vehicle, past every vehicle at or
    /// beyond dist. It then offers each earlier vehicle to SetVehAsNeighbor and stops at the first
    /// one accepted. Slots 1 to 3 of vehs are cleared first.
    /// </summary>
    public void GetVehicleBehind(
      double dist,
      int lane,
      int id_ignore,
      VehicleUnit.TVehicle vehStart,
      ref VehicleUnit.TVehicle[] vehs,
      bool on_RTI,
      bool use_detail = true,
      bool veh_behind = false)
    {
      vehs[1] = (VehicleUnit.TVehicle) null;
      vehs[2] = (VehicleUnit.TVehicle) null;
      vehs[3] = (VehicleUnit.TVehicle) null;
      VehicleUnit.TVehicle madeNextVehNull = vehStart == null ? (VehicleUnit.TVehicle) this.LastSortedVeh() : vehStart;
      while (madeNextVehNull != null && madeNextVehNull.mVehLinkDistance >= dist)
        madeNextVehNull = (VehicleUnit.TVehicle) madeNextVehNull.mPrevVeh;
      while (madeNextVehNull != null)
      {
        bool flag = false;
        if (madeNextVehNull.mVehicleId == id_ignore)
          flag = true;
        // When on_RTI is set, vehicles on an RTI path lane are excluded as neighbours behind.
        if (on_RTI && madeNextVehNull.OnRTIPathLane())
          flag = true;
        if (!flag && madeNextVehNull.SetVehAsNeighbor(ref vehs, lane, 0.0, 0.0, use_detail, veh_behind))
          break;
        madeNextVehNull = (VehicleUnit.TVehicle) madeNextVehNull.mPrevVeh;
      }
    }

    /// <summary>
    /// Only ever raises mLinkPedestrianNumber, so it keeps the largest count seen.
    /// </summary>
    public void InreaseLinkPedestrianNumber(int ped_number)
    {
      if (this.mLinkPedestrianNumber >= ped_number)
        return;
      this.mLinkPedestrianNumber = ped_number;
    }

    /// <summary>
    /// Draws each pedestrian group (type by direction) that has remaining life. GetPedPosn sets the
    /// position and the frame, and the frame picks the shape. One TPedInfo and its two-point array
    /// are reused for every group. Nothing is drawn when vehColors is 4.
    /// </summary>
    public void LinkPaintDynamic(SIM_Scene img, int interplt, SIM_PaintingPrinting prn)
    {
      TPedInfo Ped = new TPedInfo()
      {
        pts = new PointInfoF[2]
      };
      if (NetManagerUnitUnit.gNetManager.vehColors == 4)
        return;
      for (SIM_PedestrianType n = SIM_PedestrianType.SIM_FIRST_PED; n <= SIM_PedestrianType.SIM_END_PED; ++n)
      {
        for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
        {
          if (this.mPedestrianRemainLife[(int) n, (int) j] > 0)
          {
            this.GetPedPosn(n, j, interplt, ref Ped);
            VehicleUnitUnit.gVehTypes.pedShapes[(int) Ped.frame].DrawPed(img, ref Ped, prn);
          }
        }
      }
    }

    /// <summary>
    /// Same as the SIM_Scene overload, but draws on a canvas through DrawPedDynamic.
    /// </summary>
    public void LinkPaintDynamic(CanvasUnit.SIM_Canvas img, int interplt, SIM_PaintingPrinting prn)
    {
      TPedInfo Ped = new TPedInfo()
      {
        pts = new PointInfoF[2]
      };
      if (NetManagerUnitUnit.gNetManager.vehColors == 4)
        return;
      for (SIM_PedestrianType n = SIM_PedestrianType.SIM_FIRST_PED; n <= SIM_PedestrianType.SIM_END_PED; ++n)
      {
        for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
        {
          if (this.mPedestrianRemainLife[(int) n, (int) j] > 0)
          {
            this.GetPedPosn(n, j, interplt, ref Ped);
            VehicleUnitUnit.gVehTypes.pedShapes[(int) Ped.frame].DrawPedDynamic(img, ref Ped, prn);
          }
        }
      }
    }

    /// <summary>
    /// The order matters. Pedestrian times come first, then the link takes its entry distance from
    /// the reverse link at the adjacent node, then internal distances, then the link path, which
    /// needs mNodeToLinkEntry, and finally each lane. dist_from_entry_to_stop is passed by ref, so
    /// each MakeLane call sees the value left by the previous lane.
    /// </summary>
    public void MakeLinkLanePaths()
    {
      int dist_from_entry_to_stop = 0;
      TCNode tcNode = ((NodeSTUnit.TNode) this.mOwnerTObject).mTCNode;
      TNode node = NetManagerUnitUnit.gNetManager.mNodes[tcNode.GetAdjacentNodeId(this.mLinkApproachId)];
      TLink link = node.GetLink(tcNode.GetReverseApproachId(this.mLinkApproachId));
      this.CalculatePedTimes();
      if (link != null)
      {
        // The upstream link's mLinkExitToNode, set by its SetCrosswalk, becomes this link's offset
        // from the node to its entry. Without a reverse link, both distances are 0.
        this.mNodeToLinkEntry = link.mLinkExitToNode;
        this.mUpNodeToRTIDist = link.mDownRTIToNodeDist;
      }
      else
      {
        this.mNodeToLinkEntry = 0;
        this.mUpNodeToRTIDist = 0;
      }
      this.CalcInternalDist();
      this.MakeLinkPath();
      for (int lane_id = 0; lane_id <= this.mLinkLanesNumberAtExit - 1; ++lane_id)
        this.MakeLane(lane_id, ref dist_from_entry_to_stop);
      this.calcNumMerge();
    }

    /// <summary>
    /// Places the entry and exit points on the left-curb draft line, at stations mNodeToLinkEntry
    /// and mNodeToLinkEntry + mLinkLength. Example: with an entry distance of 150 and a length of
    /// 3000, the exit point is at station 3150. Heights are copied from the line ends, not
    /// interpolated.
    /// </summary>
    public virtual void MakeLinkPath()
    {
      LineInfo li = new LineInfo();
      StationInfo si = new StationInfo();
      this.GetLinkDraftExitLine(ref li);
      si.offset = 0;
      si.station = this.mNodeToLinkEntry;
      linecalc6Unit.StationOffsetToPoint(li, si, ref this.mLinkEntryPoint);
      this.mLinkEntryPoint.z = li.p1.z;
      si.station = this.mNodeToLinkEntry + this.mLinkLength;
      linecalc6Unit.StationOffsetToPoint(li, si, ref this.mLinkExitPoint);
      this.mLinkExitPoint.z = li.p2.z;
    }

    public void QuickSeed()
    {
    }

    public void ReadLinkHistoryRecord(SIM_PedestrianRecord vPed)
    {
      for (SIM_PedestrianType n = SIM_PedestrianType.SIM_FIRST_PED; n <= SIM_PedestrianType.SIM_END_PED; ++n)
      {
        for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
        {
          // pedPosns is a flat array holding two directions per type, so type 1 in direction 1
          // reads index 3.
          this.mPedestrianRemainLife[(int) n, (int) j] = vPed.pedPosns[(int) n * 2 + (int) j];
          if (this.mPedestrianRemainLife[0, 0] != 0 || this.mPedestrianRemainLife[0, 1] != 0)
            this.mPedestrianRemainLife[(int) n, (int) j] = vPed.pedPosns[(int) n * 2 + (int) j];
        }
      }
    }

    /// <summary>
    /// Reads records in a fixed order: for each direction, its own statistics and then each
    /// change-direction entry; after that, each exit lane. Null entries are skipped, so the stream
    /// must hold records in this order and only for the non-null entries.
    /// </summary>
    public void ReadStats(FileStream bf, int run)
    {
      for (DirectionEnum index1 = DirectionEnum.LN_U_TURN; index1 <= DirectionEnum.LN_CURVE_AND_THROUGH; ++index1)
      {
        if (this.mDirectionsStatInfo[(int) index1] != null)
          this.mDirectionsStatInfo[(int) index1].ReadStatInfo(bf, run);
        for (DirectionEnum index2 = DirectionEnum.LN_LEFT_TURN; index2 <= DirectionEnum.LN_CURVE_AND_RIGHT; ++index2)
        {
          if (this.mChangeDirectionsStatInfo[(int) index2, (int) index1] != null)
            this.mChangeDirectionsStatInfo[(int) index2, (int) index1].ReadStatInfo(bf, run);
        }
      }
      for (int index = 0; index <= this.mLinkLanesNumberAtExit - 1; ++index)
      {
        if (this.mLanesStatInfo[index] != null)
          this.mLanesStatInfo[index].ReadStatInfo(bf, run);
      }
    }

    /// <summary>
    /// A lane of 0 or more means the vehicle is in this sorted list. -1 selects the top waiting
    /// list, and any other negative value selects the middle waiting list.
    /// </summary>
    public void RemoveVehicle(int lane, VehicleUnit.TVehicle veh)
    {
      if (lane >= 0)
        this.Remove(veh);
      else if (lane == -1)
        this.mWaitingTopVehicles.Remove(veh);
      else
        this.mWaitingMidVehicles.Remove(veh);
    }

    public void RemoveVehicleFromLaneAction(int lane, int id)
    {
    }

    /// <summary>
    /// Computes the stop points, the crosswalk end points and the crosswalk length, plus the
    /// distances from the stop line and the RTI back to the node. The right-side line is the
    /// approach exit line shifted by the exit curb offset. The left-side line is the reverse
    /// approach entry baseline shifted the other way by the entry curb offset.
    /// </summary>
    public virtual void SetCrosswalk()
    {
      LineInfo liA1 = new LineInfo();
      LineInfo approachDraftExitLine = new LineInfo();
      LineInfo li1 = new LineInfo();
      LineInfo liB = new LineInfo();
      StationInfo si1 = new StationInfo();
      StationInfo si2 = new StationInfo();
      StationInfo si3 = new StationInfo();
      TNode mNode = NetManagerUnitUnit.gNetManager.mNodes[this.mLinkNodeId];
      mNode.GetApproachDraftExitLine(this.mLinkApproachId, ref approachDraftExitLine);
      linecalc6Unit.OffsetLine(ref approachDraftExitLine, this.mLinkExitRightCurbeOffset);
      mNode.GetReverceApproachDraftEntryBaseline(this.mLinkApproachId, ref li1);
      linecalc6Unit.OffsetLine(ref li1, -this.mLinkEntryRightCurbeOffset);
      // With no curb offset on either side there is no crosswalk. The stop and pedestrian points
      // collapse to the juncture points, and every distance is 0.
      if (this.mLinkEntryRightCurbeOffset + this.mLinkExitRightCurbeOffset == 0)
      {
        this.mStopR = this.mRightJuncturePoint;
        this.mStopL = this.mLeftJuncturePoint;
        this.mLinkExitToNode = 0;
        this.mDownRTIToNodeDist = 0;
        this.mPedestrianPnts[0] = this.mLeftJuncturePoint;
        this.mPedestrianPnts[1] = this.mRightJuncturePoint;
        this.mPedestrianPathLength = 0;
      }
      else
      {
        // When only one side is connected, the unconnected juncture point is moved to the same
        // station on its own line, so both points sit abreast.
        if (this.mIsRightConnection && !this.mIsLeftConnection)
        {
          linecalc6Unit.PointToStationOffset(li1, this.mLeftJuncturePoint, ref si1);
          si1.offset = 0;
          linecalc6Unit.StationOffsetToPoint(approachDraftExitLine, si1, ref this.mRightJuncturePoint);
        }
        if (!this.mIsRightConnection && this.mIsLeftConnection)
        {
          linecalc6Unit.PointToStationOffset(approachDraftExitLine, this.mRightJuncturePoint, ref si1);
          si1.offset = 0;
          linecalc6Unit.StationOffsetToPoint(li1, si1, ref this.mLeftJuncturePoint);
        }
        // The RTI cases shift the line so that it passes through its juncture point. The shifted
        // lines are then used for every step below.
        if (this.mBuiltOutgoingRTIsland)
        {
          linecalc6Unit.PointToStationOffset(approachDraftExitLine, this.mRightJuncturePoint, ref si1);
          linecalc6Unit.OffsetLine(ref approachDraftExitLine, si1.offset);
        }
        if (this.mReverseLinkHasIncomingRTI)
        {
          linecalc6Unit.PointToStationOffset(li1, this.mLeftJuncturePoint, ref si1);
          linecalc6Unit.OffsetLine(ref li1, si1.offset);
        }
        linecalc6Unit.PointToStationOffset(li1, this.mRightJuncturePoint, ref si1);
        // If the road between the two lines is narrower than half of gMinCurveRad, no crosswalk is
        // built and the juncture points are used directly.
        if (si1.offset < CommonConstantsUnit.gMinCurveRad / 2)
        {
          this.mPedestrianPnts[0] = this.mLeftJuncturePoint;
          this.mPedestrianPnts[1] = this.mRightJuncturePoint;
          this.mPedestrianPathLength = 0;
          this.mStopR = this.mRightJuncturePoint;
          this.mStopL = this.mLeftJuncturePoint;
        }
        else
        {
          if (this.LinkIsHorizontal())
          {
            liB.p1 = this.mLeftJuncturePoint;
            liB.p2 = this.mRightJuncturePoint;
          }
          else
          {
            // For non-horizontal links, both points take the smaller of their two stations on the
            // left line and keep their own offsets. This makes the crosswalk line square to that
            // line at the point closer to its start.
            linecalc6Unit.PointToStationOffset(li1, this.mLeftJuncturePoint, ref si3);
            linecalc6Unit.PointToStationOffset(li1, this.mRightJuncturePoint, ref si2);
            int num = Math.Min(si2.station, si3.station);
            si3.station = num;
            si2.station = num;
            linecalc6Unit.StationOffsetToPoint(li1, si3, ref liB.p1);
            linecalc6Unit.StationOffsetToPoint(li1, si2, ref liB.p2);
          }
          linecalc6Unit.CalcLineInfo(ref liB);
          // For intersections and bends, the stop line is moved by the crosswalk width (times 10)
          // before it is crossed with both curb lines.
          if (mNode.mTCNode is TCIntersection || mNode.mTCNode is TCBend)
            linecalc6Unit.OffsetLine(ref liB, this.mLinkApproach.CWWidth * 10);
          linecalc6Unit.CrossLines(liB, approachDraftExitLine, ref this.mStopR);
          this.mStopR.z = mNode.mNodePoint.z;
          linecalc6Unit.CrossLines(liB, li1, ref this.mStopL);
          this.mStopL.z = mNode.mNodePoint.z;
          // At intersections, the pedestrian path is pulled back by a third of that shift.
          if (mNode.mTCNode is TCIntersection)
            linecalc6Unit.OffsetLine(ref liB, -this.mLinkApproach.CWWidth * 10 / 3);
          // Each curb line is shifted by a quarter of gMinCurveRad only to find a pedestrian end
          // point, then shifted back. The distance steps below need the lines at their curb
          // positions.
          linecalc6Unit.OffsetLine(ref li1, -(CommonConstantsUnit.gMinCurveRad / 4));
          linecalc6Unit.CrossLines(liB, li1, ref this.mPedestrianPnts[0]);
          linecalc6Unit.OffsetLine(ref li1, CommonConstantsUnit.gMinCurveRad / 4);
          linecalc6Unit.OffsetLine(ref approachDraftExitLine, CommonConstantsUnit.gMinCurveRad / 4);
          linecalc6Unit.CrossLines(liB, approachDraftExitLine, ref this.mPedestrianPnts[1]);
          linecalc6Unit.OffsetLine(ref approachDraftExitLine, -(CommonConstantsUnit.gMinCurveRad / 4));
          // A zero curb height is kept; otherwise the pedestrian points are raised by 1 above the
          // curb.
          if (this.mLeftCurbAtDownNode.z == 0)
          {
            this.mPedestrianPnts[0].z = this.mLeftCurbAtDownNode.z;
            this.mPedestrianPnts[1].z = this.mLeftCurbAtDownNode.z;
          }
          else
          {
            this.mPedestrianPnts[0].z = this.mLeftCurbAtDownNode.z + 1;
            this.mPedestrianPnts[1].z = this.mLeftCurbAtDownNode.z + 1;
          }
          liA1.p2 = this.mPedestrianPnts[1];
          liA1.p1 = this.mPedestrianPnts[0];
          linecalc6Unit.CalcLineInfo(ref liA1);
          this.mPedestrianPathLength = liA1.length;
        }
        // The exit-to-node distance is the larger of the two curb distances from a stop point to
        // the line's end. Example: a line of length 2000 with the stop point at station 1800 gives
        // 200.
        this.mLinkExitToNode = 0;
        linecalc6Unit.PointToStationOffset(li1, this.mStopL, ref si1);
        this.mLinkExitToNode = Math.Max(this.mLinkExitToNode, li1.length - si1.station);
        linecalc6Unit.PointToStationOffset(approachDraftExitLine, this.mStopR, ref si1);
        this.mLinkExitToNode = Math.Max(this.mLinkExitToNode, approachDraftExitLine.length - si1.station);
        this.mDownRTIToNodeDist = this.mLinkExitToNode;
        // The RTI distance starts from the stop distance and grows if an RTI point lies farther
        // from the node.
        if (this.mBuiltOutgoingRTIsland)
        {
          linecalc6Unit.PointToStationOffset(approachDraftExitLine, this.mRTOutStartRightPoint, ref si1);
          this.mDownRTIToNodeDist = Math.Max(this.mDownRTIToNodeDist, approachDraftExitLine.length - si1.station);
        }
        if (!this.mReverseLinkHasIncomingRTI)
          return;
        linecalc6Unit.PointToStationOffset(approachDraftExitLine, this.mRTInRightPoint, ref si1);
        this.mDownRTIToNodeDist = Math.Max(this.mDownRTIToNodeDist, approachDraftExitLine.length - si1.station);
      }
    }

    /// <summary>
    /// Copies each lane group's detector setup onto its lanes. Lane groups 0 to 6 are taken in
    /// order, and their lanes are numbered one after another, with num1 as the first lane of the
    /// current group. Lane positions are adjusted first, and each lane gets its own clone of the
    /// extend-phase array.
    /// </summary>
    public void SetLinkDetectors()
    {
      int num1 = 0;
      this.clearDetectorInfo();
      for (int index1 = 0; index1 <= 6; ++index1)
      {
        TCLaneGroup lngrp = this.mLinkApproach.lngrps[index1];
        if (lngrp != null && lngrp.mLaneGroupLanesNumber != 0)
        {
          lngrp.AdjustLeadTrailDetectPositions();
          int num2 = num1 + lngrp.mLaneGroupLanesNumber - 1;
          for (int index2 = num1; index2 <= num2; ++index2)
          {
            this.mLanes[index2].mLDI.mDetectorExtendPhases = (int[]) lngrp.laneGroupScenario.mExtendPhaseIdsBlock.Clone();
            this.mLanes[index2].mLDI.mDetectorSwitchPhase = lngrp.laneGroupScenario.mLGSwitchPhase;
            this.mLanes[index2].mLDI.mDetectorsNumber = lngrp.mDetectsNumber;
            int num3 = lngrp.mDetectsNumber - 1;
            for (int index3 = 0; index3 <= num3; ++index3)
            {
              this.mLanes[index2].mLDI.mDetectors[index3] = lngrp.mLaneGroupDetects[index3];
              // Size and position are multiplied by 10, the same factor used for the widths
              // elsewhere in this file.
              this.mLanes[index2].mLDI.mDetectors[index3].mDetectorSize *= (short) 10;
              this.mLanes[index2].mLDI.mDetectors[index3].mDetectorPosition *= (short) 10;
              // Channel 0 takes the channel for the lane's position within its group, capped at
              // index 3. Example: the fifth lane of a group uses channels[3].
              this.mLanes[index2].mLDI.mDetectors[index3].channels[0] = lngrp.mLaneGroupDetects[index3].channels[Math.Min(3, index2 - num1)];
            }
          }
          num1 += lngrp.mLaneGroupLanesNumber;
        }
      }
    }

    /// <summary>
    /// Sums lane widths (group width times 10 times lane count) at intersections. Example: groups
    /// of 2 lanes at width 12 and 1 lane at width 11 give 240 + 110 = 350. Other node types use the
    /// exit lane count times the network default width.
    /// </summary>
    public void SetMedian2()
    {
      TCNode tcNode = ((NodeSTUnit.TNode) this.mOwnerTObject).mTCNode;
      this.mLeftLanesWidth = 0;
      if (tcNode is TCIntersection)
      {
        for (DirectionEnum index = DirectionEnum.LN_U_TURN; index <= DirectionEnum.LN_RIGHT_TURN; ++index)
        {
          if (this.mLinkApproach.lngrps[(int) index] != null)
            this.mLeftLanesWidth += this.mLinkApproach.lngrps[(int) index].mLaneWidth * 10 * (int) this.mLinkApproach.lngrps[(int) index].mLaneGroupLanesNumber;
        }
      }
      this.mTotalLanesWidth = 0;
      if (tcNode is TCIntersection)
      {
        for (DirectionEnum index = DirectionEnum.LN_U_TURN; index <= DirectionEnum.LN_CURVE_AND_THROUGH; ++index)
        {
          if (this.mLinkApproach.lngrps[(int) index] != null)
            this.mTotalLanesWidth += this.mLinkApproach.lngrps[(int) index].mLaneWidth * 10 * (int) this.mLinkApproach.lngrps[(int) index].mLaneGroupLanesNumber;
        }
      }
      else
        this.mTotalLanesWidth = (int) this.mLinkLanesNumberAtExit * ((TCNetwork) NetManagerUnitUnit.gNetManager.GetNet()).DefWidth * 10;
      this.mLeftPocketWidth = this.GetLinkStoreWidth(SIM_LeftRightTypeEnum.SIM_LEFT);
      this.mRightPocketWidth = this.GetLinkStoreWidth(SIM_LeftRightTypeEnum.SIM_RIGHT);
      // An overridden median width wins over the calculated one. The median and the offset are
      // also copied to the reverse link as its upstream values.
      if (GrapHelpUnitUnit.DataIsOverridden(this.mLinkApproach.FMedianWidth))
        this.mMedianWidth = GrapHelpUnitUnit.OverridableToInt(this.mLinkApproach.FMedianWidth) * 10;
      else
        this.mMedianWidth = (int) this.mLinkApproach.CalcMedianWidth() * 10;
      this.mLinkOffset = this.mLinkApproach.mInputLinkOffset * 10;
      TLink reverseLink = this.GetReverseLink();
      if (reverseLink == null)
        return;
      reverseLink.mMedianWidthUp = this.mMedianWidth;
      reverseLink.mLinkOffsetUp = this.mLinkApproach.mInputLinkOffset * 10;
    }

    /// <summary>
    /// Places the left-curb points on the line from the source node to this node. The downstream
    /// point sits at the line's end and the upstream point at its start, each with its own curb
    /// offset and its node's height. A missing source node leaves both points unset.
    /// </summary>
    public virtual void SetMedian3()
    {
      LineInfo liB = new LineInfo();
      StationInfo si = new StationInfo();
      int mAppSourceNodeId = this.mLinkApproach.mAppSourceNodeId;
      if (NetManagerUnitUnit.gNetManager.mNodes[mAppSourceNodeId] == null)
        return;
      liB.p1 = NetManagerUnitUnit.gNetManager.mNodes[mAppSourceNodeId].mNodePoint;
      liB.p2 = ((NodeSTUnit.TNode) this.mOwnerTObject).mNodePoint;
      linecalc6Unit.CalcLineInfo(ref liB);
      si.station = liB.length;
      si.offset = this.LeftCurbOffset(ApproachUnitUnit.SIM_DOWN_STREAM);
      linecalc6Unit.StationOffsetToPoint(liB, si, ref this.mLeftCurbAtDownNode);
      this.mLeftCurbAtDownNode.z = ((NodeSTUnit.TNode) this.mOwnerTObject).mNodePoint.z;
      si.station = 0;
      si.offset = this.LeftCurbOffset(ApproachUnitUnit.SIM_UP_STREAM);
      linecalc6Unit.StationOffsetToPoint(liB, si, ref this.mLeftCurbAtUpNode);
      this.mLeftCurbAtUpNode.z = NetManagerUnitUnit.gNetManager.mNodes[mAppSourceNodeId].mNodePoint.z;
      TCNode tcNode = ((NodeSTUnit.TNode) this.mOwnerTObject).mTCNode;
      // Only bends go on to set lane directions.
      if (!(tcNode is TCBend))
        return;
      int classicThruApproachId = tcNode.FindClassicThruApproachId(this.mLinkApproachId);
      int adjacentNodeId = tcNode.GetAdjacentNodeId(classicThruApproachId);
      int reverseApproachId = tcNode.GetReverseApproachId(classicThruApproachId);
      TLink link = NetManagerUnitUnit.gNetManager.mNodes[adjacentNodeId].GetLink(reverseApproachId);
      // Every lane is marked through. When the link across the bend has fewer main lanes, the
      // extra lanes get an empty direction set: the leftmost ones if bDropLeft is set, otherwise
      // the highest indices. Example: with 3 lanes and num 2, lane 0 or lane 2 is emptied. With no
      // link, num is 0 and every lane is emptied.
      int num = link != null ? (int) link.mLinkMainLanesNumber : 0;
      for (int index = 0; index <= (int) this.mLinkLanesNumberAtExit - 1; ++index)
      {
        TLane mLane = this.mLanes[index];
        SetOf<DirectionEnum> laneDirections = new SetOf<DirectionEnum>();
        laneDirections.Add(DirectionEnum.LN_THROUGH);
        mLane.mLaneDirectionsSet = laneDirections;
        if (num < (int) this.mLinkLanesNumberAtExit)
        {
          if (this.mLinkApproach.approachScenario.bDropLeft)
          {
            if ((long) index < (long) this.mLinkLanesNumberAtExit - (long) num)
              mLane.mLaneDirectionsSet = new SetOf<DirectionEnum>();
          }
          else if (index >= num)
            mLane.mLaneDirectionsSet = new SetOf<DirectionEnum>();
        }
      }
    }

    /// <summary>
    /// A direction is ready when the ready pedestrian group in that direction still has remaining
    /// life.
    /// </summary>
    public void SetPedestrianReadiness()
    {
      for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
        this.mPedestrianIsReady[(int) j] = this.mPedestrianRemainLife[(int) SIM_PedestrianType.SIM_READY_PED, (int) j] > 0;
    }
  }
}
