using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;
using static System.Math;

namespace SynchroStudio.Graphics
{
    public partial class TVehicle
    {
        #region Methods
        /// <summary>
        /// Builds li as the vehicle's body axis, with p2 toward the front and p1 toward the back,
        /// placed interplt percent of the way from the previous to the current simulation step; 100
        /// uses only the current state. It also returns the drawn movement direction in
        /// route_direction. On an early return li and route_direction are left as the caller passed
        /// them.
        /// </summary>
        private void CalculateVehCoordinates(int interplt, ref LineInfoF li, ref DirectionEnum route_direction)
        {
            // stem_li.p2 and arrow_li.p2 receive FindPoint's second output at the front and back
            // positions; they are only used when the vehicle is redrawn as an arrow below.
            var stem_li = new LineInfoF();
            var veh_direction = (DirectionEnum)0;
            double drawLane = 0;
            var arrow_li = new LineInfoF();
            double back_end;
            int lane_distance = 0;
            TLink lnk = null;
            TLink prev_lnk;
            int diff;
            var ctrlPt = new PointInfoF();
            double arrow_head_x;
            double arrow_head_y;
            // Index of the lane-entry node path curve the vehicle is on; -1 means it is positioned
            // on the link itself and no curve hand-off is checked.
            int veh_curve_id = 0;

            // Moves lane_distance back by shift_back and, when that lands upstream of the entry
            // curve, re-bases lnk, drawLane and veh_curve_id onto the source lane of the upstream
            // link. It is called twice with cumulative shifts, so after a hand-off in the first
            // call veh_curve_id is -1 and the second call only subtracts.
            void CalculateVehCoordinates_AdjDist(int shift_back)
            {
                lane_distance -= shift_back;
                if (veh_curve_id >= 0)
                {
                    int curve_entry_pos = Max(0, -lnk.mLanes[(int)Truncate(drawLane)].mLaneEntryNodePaths[veh_curve_id].Geometry.NodePathExitToLaneEntry);
                    int curve_length = lnk.mLanes[(int)Truncate(drawLane)].GetExtendedCurveLength(veh_curve_id);
                    // Hand-off happens only when lane_distance is below both curve_entry_pos and
                    // curve_entry_pos - curve_length; with curve_entry_pos 0 and curve_length 40,
                    // -30 stays on the curve while -50 moves to the source lane.
                    if (lane_distance < curve_entry_pos & lane_distance < curve_entry_pos - curve_length)
                    {
                        // Checks the curve index against the lane's curve count before it is used
                        // to index mLaneEntryNodePaths.
                        GrapHelpUnitUnit.Assert(SynchroDesktopSession.ProjectModel, veh_curve_id < lnk.mLanes[(int)Truncate(drawLane)].Geometry.LaneEntryCurvesNumber, "origCurveProblem");
                        TNodePathCurve curPathCurve = lnk.mLanes[(int)Truncate(drawLane)].mLaneEntryNodePaths[veh_curve_id];
                        lnk = NetManagerHelper.gNetManager.mNodes[curPathCurve.Geometry.PathNodeId].mNodeLinks[curPathCurve.Geometry.SourceApproachId];
                        drawLane = curPathCurve.Geometry.SourceLaneId;
                        veh_curve_id = -1;
                        // Adding SourceLaneEntryToDestLaneEntry converts the negative distance
                        // into the source link's own distance measure, and curve id -1 stops any
                        // further curve lookup.
                        lane_distance += curPathCurve.Geometry.SourceLaneEntryToDestLaneEntry;
                    }
                }
            }

            // First, calculate line between veh locations at previous and current node
            if (mCurNodeId == 0)
                return;
            // Interpolating needs a previous position; with interplt 100 only the current node
            // matters.
            if (interplt < 100 && mPrevNodeId == 0)
                return;
            lnk = NetManagerHelper.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
            if (interplt < 100)
            {
                prev_lnk = NetManagerHelper.gNetManager.mNodes[mPrevNodeId].mNodeLinks[mPrevLinkId];
                // drawLane keeps the lane offset as a fraction: its integer part selects the lane
                // and the fraction is passed to FindPoint as a lateral position.
                drawLane = mPrevLaneId + mPrevLaneOffset;
                veh_curve_id = mPrevCurveId;
                veh_direction = mPrevRouteDirection;
                if (mCurNodeId == mPrevNodeId)      // veh is traveling down the same link
                {
                    // Linear interpolation along the link: previous 100, current 160 and interplt
                    // 25 give 100 + 60 * 25 / 100 = 115.
                    lane_distance = (int)Round(mPrevDistance10 + ((mVehLinkDistance - mPrevDistance10) * interplt / 100), MidpointRounding.ToEven);
                    if (mCurLaneId + mVehLaneOffset != mPrevLaneId + mPrevLaneOffset)     // veh is changing lanes
                    {
                        // The lane is interpolated too, so a lane change is drawn as a gradual
                        // sideways move; curve id -1 keeps the point on the straight link.
                        drawLane = mPrevLaneId + mPrevLaneOffset + ((mCurLaneId + mVehLaneOffset - (mPrevLaneId + mPrevLaneOffset)) * interplt / 100);
                        veh_curve_id = -1;
                    }
                }
                else if (mVehNodePathId < 0)     // veh crossed node line in svel of new link (new link is too short), still in previous node
                {
                    // No node path is known yet, so the vehicle is kept on the previous link and
                    // advanced from its previous distance by the two speeds: 40 and 40 with
                    // interplt 50 add 80 * 50 / 400 = 10.
                    lane_distance = (int)Round(mPrevDistance10 + ((mVehSpeed + mPrevVehSpeed) * interplt / 400), MidpointRounding.ToEven);
                    lnk = prev_lnk;
                }
                else
                {
                    // diff shifts the current distance into the previous link's measure,
                    // interpolation is done there, and diff is subtracted again. Previous 300,
                    // current 20, diff 310: interplt 50 gives 300 + (330 - 300) / 2 = 315, minus
                    // 310 is 5; interplt 0 gives -10, a point before the lane entry that the curve
                    // id resolves.
                    diff = lnk.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.SourceLaneEntryToDestLaneEntry;
                    lane_distance = (int)Round(mPrevDistance10 + ((mVehLinkDistance + diff - mPrevDistance10) * interplt / 100), MidpointRounding.ToEven);
                    lane_distance -= diff;
                    drawLane = mCurLaneId + mVehLaneOffset;
                    // Once on the new link, direction and curve come from the current state rather
                    // than the previous values.
                    veh_direction = mVehRouteDirections[1];
                    veh_curve_id = mVehNodePathId;
                }
            }
            else
            {
                // interplt of 100 or more uses the current state only, so no previous node is
                // needed.
                lane_distance = (int)Round(mVehLinkDistance, MidpointRounding.ToEven);
                drawLane = mCurLaneId + mVehLaneOffset;
                veh_curve_id = mVehNodePathId;
                veh_direction = mVehRouteDirections[1];
            }

            route_direction = veh_direction;
            // Normal vehicle, but set coordinates take back distance
            CalculateVehCoordinates_AdjDist(mVehLength / 5);
            // The front point lies mVehLength / 5 behind lane_distance; the next shift of
            // mVehLength - 2 * mVehLength / 5 puts the back point further back. For length 20 the
            // shifts are 4 and 12, so the front is at d - 4 and the back at d - 16, a 12-long axis
            // that GetDrawInfo extends by 4 at each end.
            lnk.FindPoint(lane_distance, (int)Truncate(drawLane), drawLane - Truncate(drawLane), veh_curve_id, ref li.p2, ref stem_li.p2);
            CalculateVehCoordinates_AdjDist(mVehLength - ((mVehLength * 2) / 5));
            lnk.FindPoint(lane_distance, (int)Truncate(drawLane), drawLane - Truncate(drawLane), veh_curve_id, ref li.p1, ref arrow_li.p2);
            LineCalcFloatUnitUnit.CalcLineInfoF(ref li);
            // Adjust vehicle if it will be displayed as arrow for pedestrian
            back_end = mVehLength * 3 / 10 * 1.0d;
            // back_end is 3/10 of the length, 6 for length 20 (integer division before the
            // conversion); an axis shorter than twice that, 12 here, is redrawn as an arrow.
            if (li.length < 2 * back_end)      // Will be painted as arraow
            {
                // p1 of both helper lines is set to the origin, so each line spans from the origin
                // to its FindPoint output and CalcLineInfoF then gives that point's delX, delY and
                // length.
                stem_li.p1.x = 0;
                stem_li.p1.y = 0;
                stem_li.p1.z = 0;
                arrow_li.p1.x = 0;
                arrow_li.p1.y = 0;
                arrow_li.p1.z = 0;
                LineCalcFloatUnitUnit.CalcLineInfoF(ref stem_li);
                LineCalcFloatUnitUnit.CalcLineInfoF(ref arrow_li);
                // A zero length would divide by zero below; returning keeps li as already
                // computed.
                if (stem_li.length == 0 || arrow_li.length == 0)
                    return;
                // The new half-axis is back_end times the average of the two unit vectors, so it
                // equals back_end when they point the same way and is shorter when they diverge.
                arrow_head_x = back_end * (stem_li.delX / stem_li.length + arrow_li.delX / arrow_li.length) / 2;
                arrow_head_y = back_end * (stem_li.delY / stem_li.length + arrow_li.delY / arrow_li.length) / 2;
                // The arrow is centred on the midpoint of the original axis; only x and y of the
                // ends move, and z keeps the values FindPoint gave.
                ctrlPt.x = (li.p2.x + li.p1.x) / 2;
                ctrlPt.y = (li.p2.y + li.p1.y) / 2;
                ctrlPt.z = (li.p2.z + li.p1.z) / 2;
                li.p1.x = ctrlPt.x - arrow_head_x;
                li.p1.y = ctrlPt.y - arrow_head_y;
                li.p2.x = ctrlPt.x + arrow_head_x;
                li.p2.y = ctrlPt.y + arrow_head_y;
                LineCalcFloatUnitUnit.CalcLineInfoF(ref li);
            }
        }
        /// <summary>
        /// Counts, per exit lane of route step veh_route_step, the vehicles whose distance lies in
        /// (min_dist, max_dist], then weights each count in lane_min..lane_max by how much slower
        /// that lane's slowest counted vehicle is than the driver's step speed. lane_veh_counts
        /// must hold at least LinkLanesNumberAtExit entries; all of them are reset, not only the
        /// requested range.
        /// </summary>
        private void CountVehsAhead(ref int[] lane_veh_counts, int lane_min, int lane_max, double min_dist, double max_dist, int veh_route_step)
        {
            int i;
            var lane_veh_sp = new double[CommonConstants.SIM_MAX_LANE_ID + 1];
            int prev_lane_id = 0;
            double dist_to_next;
            int prev_step_path_id;
            double next_step_start_dist = 0;
            TLink prev_lnk;
            int prev_path_id = 0;
            int prev_step_lane_id = 0;
            int next_step_path_id = 0;
            bool to_next_link;
            TVehicle veh;
            // With no link at this route step, lane_veh_counts is left untouched.
            var to_down_link = (TLink)mVehRouteLinks[veh_route_step];
            if (to_down_link == null)
                return;
            double speed_to_driver = mVehRouteLinksSpeed[veh_route_step];
            // Clamps the requested range to existing exit lanes so the weighting loop stays in
            // bounds.
            if (lane_min < 0)
                lane_min = 0;
            if (lane_max > to_down_link.Geometry.LinkLanesNumberAtExit - 1)
                lane_max = to_down_link.Geometry.LinkLanesNumberAtExit - 1;
            for (i = 0; i <= to_down_link.Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                lane_veh_counts[i] = 0;
                // Each lane starts at the driver's step speed, so a lane with no vehicles never
                // gets weighted.
                lane_veh_sp[i] = speed_to_driver;
            }
            // The list is walked from LastSortedVeh through mPrevVeh toward smaller distances:
            // first past every vehicle beyond max_dist, then counting until one at or below
            // min_dist.
            veh = to_down_link.LastSortedVeh();
            while (veh != null)
            {
                if (veh.mVehLinkDistance <= max_dist)
                    break;
                veh = veh.mPrevVeh;
            }
            while (veh != null)
            {
                if (veh.mVehLinkDistance <= min_dist)
                    break;
                i = veh.mCurLaneId;
                // A vehicle with a positive mLaneChangeTime10 is counted in lane mCurLaneId + 1;
                // StartLaneChange sets a positive value only for a change to mCurLaneId + 1, so it
                // is counted in its target lane.
                if (veh.mLaneChangeTime10 > 0)
                    i++;
                lane_veh_counts[i]++;
                lane_veh_sp[i] = Min(veh.mVehSpeed, lane_veh_sp[i]);
                veh = veh.mPrevVeh;
            }

            // If this approach continues on for more than one link, look upstream to count vehicles
            if (max_dist > to_down_link.Geometry.InputLinkLength)
            {
                // Up to two further route steps are scanned; a step reached through a direction
                // above LN_RIGHT_TURN_2 stops the scan.
                for (prev_step_path_id = veh_route_step + 1; prev_step_path_id <= veh_route_step + 2; prev_step_path_id++)
                {
                    to_next_link = false;
                    if (mVehRouteDirections[prev_step_path_id - 1] > DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        break;
                    }
                    // The loop variable next_step_path_id runs over lanes lane_min..lane_max;
                    // GetRouteLinkPosition gets the lane offset from mCurLaneId and returns that
                    // step's link, filling prev_lane_id and next_step_start_dist.
                    for (next_step_path_id = lane_min; next_step_path_id <= lane_max; next_step_path_id++)
                    {
                        prev_lnk = (TLink)GetRouteLinkPosition(ref prev_lane_id, ref next_step_start_dist, ref prev_path_id, ref prev_step_lane_id, prev_step_path_id, false, next_step_path_id - mCurLaneId);
                        if (prev_lnk == null)
                            break;
                        // Remaining window on that link: max_dist 500, mVehLinkDistance 300 and
                        // next_step_start_dist 50 give 250, so vehicles there with distance in
                        // (50, 250] are counted.
                        dist_to_next = max_dist - (mVehLinkDistance - next_step_start_dist);
                        veh = prev_lnk.FirstSortedVeh();
                        while (veh != null)
                        {
                            if (veh.mVehLinkDistance > next_step_start_dist)
                                break;
                            veh = veh.mNextVeh;
                        }
                        while (veh != null)
                        {
                            if (veh.mVehLinkDistance > dist_to_next)
                                break;
                            i = veh.mCurLaneId;
                            if (veh.mLaneChangeTime10 > 0)
                                i++;
                            // Only vehicles in the lane the route lane maps to on that link count,
                            // and they are credited to the route lane index.
                            if (i == prev_lane_id)
                            {
                                lane_veh_counts[next_step_path_id]++;
                                lane_veh_sp[next_step_path_id] = Min(lane_veh_sp[next_step_path_id], veh.mVehSpeed);
                            }
                            veh = veh.mNextVeh;
                        }
                        // A further step is scanned only if some lane's window reaches past this
                        // link's length.
                        if (dist_to_next > prev_lnk.Geometry.InputLinkLength)
                        {
                            to_next_link = true;
                        }
                    }
                    if (!to_next_link)
                        break;
                }
            }

            // Account for slower speed with extra vehicles
            for (i = lane_min; i <= lane_max; i++)
            {
                // The count is multiplied by round(10 * (S - s) / S), at least 1: S 50 and s 30
                // give 4, so 3 vehicles count as 12; s 48 gives 0.4, rounded to 0, and the Max
                // keeps the count at 3.
                if (lane_veh_counts[i] > 0 && lane_veh_sp[i] < speed_to_driver)       // account for slower speed
                    lane_veh_counts[i] = lane_veh_counts[i] * Max(1, (int)Round(10 * (speed_to_driver - lane_veh_sp[i]) / speed_to_driver, MidpointRounding.ToEven));
            }
        }
        /// <summary>
        /// Picks a random direction for route step step. It defaults to LN_THRU and stays there if
        /// an earlier step ends the route; otherwise the step's link draws it from the fleet type
        /// and the approach id of the last intersection link among earlier steps, 5 when there is
        /// none. Earlier steps must already have links and directions, so steps are diced in
        /// ascending order.
        /// </summary>
        private void DiceRouteStepDirection(int step)
        {
            // Determines direction for a specific step.
            int approach_id = 5;
            mVehRouteDirections[step] = DirectionEnum.LN_THRU;
            for (int i = 1; i <= step - 1; i++)
            {
                if (mVehRouteDirections[i] > DirectionEnum.LN_RIGHT_TURN_2)
                    return;
                var lnk = (TLink)mVehRouteLinks[i];
                if (lnk.mOwnerTObject is TIntersection)
                {
                    approach_id = lnk.mLinkApproachId;
                }
            }
            TLink dest_link = (TLink)mVehRouteLinks[step];
            eFleet fleetType = GraphicsConstants.gVehTypes.GetFleetEnum(mVehicleType);
            mVehRouteDirections[step] = dest_link.DiceLinkLaneEnum(fleetType, approach_id, NetManagerHelper.gNetManager.random3600(), 3600);
        }
        /// <summary>
        /// Fills di with the vehicle's rectangle, colour, signal lamps and id for step fraction
        /// interplt. di.bVisible stays false when the vehicle has no node or lane, or no previous
        /// one while interpolating, and the rest of di is then not touched.
        /// </summary>
        private void GetDrawInfo(int interplt, SIM_PaintingPrinting prn, ref SynchroStudioCore.Common.Structs.TDrawInfo di)
        {
            var sta_off = new StationInfoF();
            var direction = (DirectionEnum)0;
            di.bVisible = false;
            if (mCurNodeId == 0)
                return;
            if (interplt < 100 && mPrevNodeId == 0)
                return;
            // A negative lane id means the vehicle has no drawable lane.
            if (mCurLaneId < 0)
                return;
            if (interplt < 100 && mPrevLaneId < 0)
                return;
            di.bVisible = true;
            CalculateVehCoordinates(interplt, ref di.li, ref direction);
            // The rectangle extends mVehLength / 5 beyond each end of the axis: length 20 with a
            // 12-long axis gives stations -4 to 16, a 20-long body.
            di.bkSta = -mVehLength / 5;
            di.frntSta = (int)Round(Convert.ToDouble(di.li.length - di.bkSta), MidpointRounding.ToEven);
            // Front/left
            sta_off.offset = -GraphicsConstants.gVehTypes.GetWidth(mVehicleType) / 2.0;
            // The offset is half the vehicle width on the negative side, -3 for width 6; front
            // corners use frntSta and back corners bkSta.
            sta_off.station = di.frntSta;
            LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, sta_off, ref di.pts[0]);
            // Back/left
            sta_off.station = di.bkSta;
            LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, sta_off, ref di.pts[1]);
            // Flips to the other side while station is still the back station, so the right
            // corners are computed back first.
            sta_off.offset = -sta_off.offset;
            // Back/right
            LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, sta_off, ref di.pts[3]);
            // Front/right
            sta_off.station = di.frntSta;
            LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, sta_off, ref di.pts[2]);
            // Determine color
            switch (NetManagerHelper.gNetManager.vehColors)
            {
                // vehColors selects the column of msVehColors and prn the row; only the movement
                // mode depends on the direction returned by CalculateVehCoordinates.
                case 0: // By single type
                    di.color = NetManagerHelper.gNetManager.msVehColors[(int)prn, (int)eVehColors.VC_USER];
                    break;
                case 1: // By movement
                    di.color = NetManagerHelper.gNetManager.msVehColors[(int)prn, (int)direction];
                    break;
                case 2: // By driver type
                    di.color = NetManagerHelper.gNetManager.msVehColors[(int)prn, mDriverType + 1];
                    break;
                case 3: // By vehicle type
                    di.color = NetManagerHelper.gNetManager.msVehColors[(int)prn, mVehicleType + 1];
                    break;
                default: // By route number
                    di.color = NetManagerHelper.gNetManager.msVehColors[(int)prn, mPayment];
                    break;
            }
            // Determine vehicle signals
            di.bLeft = NetManagerHelper.gNetManager.bVehSignal != 0 && ((int)mVehFlags & (int)eVehFlags.VF_LEFT_SIG) == (int)eVehFlags.VF_LEFT_SIG;
            // Each lamp, like bLeft above, is on only when vehicle signals are enabled and its bit
            // is set in mVehFlags.
            di.bRight = NetManagerHelper.gNetManager.bVehSignal != 0 && ((int)mVehFlags & (int)eVehFlags.VF_RIGHT_SIG) == (int)eVehFlags.VF_RIGHT_SIG;
            di.bBreak = NetManagerHelper.gNetManager.bVehSignal != 0 && ((int)mVehFlags & (int)eVehFlags.VF_BREAK) == (int)eVehFlags.VF_BREAK;
            di.id = mVehicleId;
        }
        /// <summary>
        /// Finds the nearest qualifying vehicle ahead in the same link list and hands it to
        /// SetVehAsNeighbor for lane lane shifted by the change direction. Slots 1 to 3 of
        /// neighbor_vehs are cleared first, slot 0 is left as passed, and the walk stops at the
        /// first vehicle beyond max_dist or once SetVehAsNeighbor returns true.
        /// </summary>
        private void GetVehicleAhead(ref TVehicle[] neighbor_vehs, SIM_ChangeLaneDirection lane_change_dir, double max_dist, bool in_direction_to_RTI, short lane)
        {
            int j;
            bool to_skip;
            var to_down_link = (TLink)mVehRouteLinks[1];
            neighbor_vehs[1] = null;
            neighbor_vehs[2] = null;
            neighbor_vehs[3] = null;
            // The mNextVeh chain leads to larger distances, so the first vehicle past max_dist
            // ends the search.
            for (TVehicle veh = mNextVeh; veh != null; veh = veh.mNextVeh)
            {
                if (veh.mVehLinkDistance > max_dist)
                {
                    return;      // no longer veh in this lane to look to
                }
                to_skip = false;
                if (!VehOnRTI(mVehLinkDistance))
                {
                    if (veh.VehOnRTI(veh.mVehLinkDistance))      // only consider veh on RTI if req vehs is also on RTI
                        to_skip = true;
                }
                else if (VehNotExitingRTI() && !veh.VehOnRTI(veh.mVehLinkDistance))        // don't consider veh off RTI if this veh exit maneuver is done
                {
                    to_skip = true;
                }
                // When searching toward the RTI, a vehicle not headed there is ignored once its
                // back is at or past the link length minus the lane's exit-to-curve distance and
                // RTSplitDist.
                if (in_direction_to_RTI && !veh.InDirectionToRTI(1) && veh.mVehLinkDistance - veh.mVehLength >= to_down_link.Geometry.InputLinkLength - to_down_link.mLanes[(int)lane].Geometry.LaneExitToCurveEntryNegativeDist - to_down_link.Geometry.RTSplitDist)
                {
                    to_skip = true;
                }
                // Treat vehiclesintersecting exit line of circle as if they are further downstream    
                if (to_down_link.Geometry.ExitingCircle && veh.mVehLinkDistance <= 0)
                {
                    to_skip = true;
                }
                if (!to_skip)
                {
                    // Right maps to lane - 1 and left to lane + 1 in this method.
                    if (lane_change_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT)
                        j = -1;
                    else if (lane_change_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT)
                        j = 1;
                    else
                        j = 0;
                    if (veh.SetVehAsNeighbor(ref neighbor_vehs, lane + j, mVehLaneOffset, mLaneChangeTime10, true, false))
                    {
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Starts a lane change when CalcLaneChangeDirection asks for one and every check passes:
        /// the vehicle is fully inside the link, a storage-lane target is close enough, a vehicle
        /// beside merge or storage lanes near the RTI may not move right, and CanEnterLink allows
        /// braking. On success mLaneChangeTime10 holds the direction and the request flags are
        /// cleared.
        /// </summary>
        private void StartLaneChange()
        {
            bool to_start_change;
            double MaxDeceleration_10;
            int ChangeDirection;
            var curr_link = (TLink)mVehRouteLinks[1];
            // On an RTI path lane the link starts at the negative NodePathExitToLaneEntry, so the
            // vehicle needs mVehLength beyond that point rather than beyond 0.
            if (OnRTIPathLane())
            {
                if (mVehLinkDistance < -curr_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.NodePathExitToLaneEntry + mVehLength)
                    return;
            }
            else if (mVehLinkDistance < mVehLength)
                return;
            int new_lane_id;
            double dist_remain = curr_link.Geometry.InputLinkLength - mVehLinkDistance;
            CalcLaneChangeDirection();
            // Left means lane id - 1 and right lane id + 1 here; without either flag nothing
            // starts.
            if ((mNewVehFlags & eVehFlags.VF_CHANGE_LEFT) == eVehFlags.VF_CHANGE_LEFT)
                ChangeDirection = -1;
            else if ((mNewVehFlags & eVehFlags.VF_CHANGE_RIGHT) == eVehFlags.VF_CHANGE_RIGHT)
                ChangeDirection = 1;
            else
                return;
            new_lane_id = mCurLaneId + ChangeDirection;
            // Make sure vehicle has enough distance to get into receiving lane (if receiving lane is storage lane)
            if (curr_link.mLanes[new_lane_id] != null && curr_link.mLanes[new_lane_id].Geometry.LaneStorageLength > 0 && curr_link.mLanes[new_lane_id].Geometry.LaneStorageLength + curr_link.mLanes[new_lane_id].Geometry.Taper - mVehLength < dist_remain)
            {
                to_start_change = false;
                // Change lanes no matter what distance remains
                if (dist_remain < SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDist)
                    to_start_change = true;
                // Change if vehicle travels for more than MinLaneChangeTime in remaining distance on link 
                if (dist_remain < mVehSpeed * SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime / 10)
                    to_start_change = true;
                if (!to_start_change)
                    return;
            }
            // Keep vehicle in RT curves from switching to Through lanes
            if ((mNewVehFlags & eVehFlags.VF_CHANGE_RIGHT) == eVehFlags.VF_CHANGE_RIGHT && curr_link.Geometry.MergeRightAddedLanesNumber > 0 && mCurLaneId == curr_link.Geometry.LinkLanesNumberAtExit - curr_link.Geometry.RightStorageLanesNum - curr_link.Geometry.MergeRightAddedLanesNumber - 1 && mVehLinkDistance < curr_link.Geometry.UpNodeToRTIDist - curr_link.Geometry.NodeToLinkEntry + mVehLength)
            {
                return;
            }
            // Check to see if veh can brake, if necessary, into next link
            MaxDeceleration_10 = SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
            if (!CanEnterLink(new_lane_id, MaxDeceleration_10, false, false))
            {
                return;
            }
            // A positive value is what CountVehsAhead and UpdateTimeDistToStopBar read as already
            // being in lane mCurLaneId + 1; clearing the request and abort flags keeps the same
            // request from starting another change.
            mLaneChangeTime10 = ChangeDirection;
            mNewVehFlags &= ~(eVehFlags.VF_CHANGE_LEFT | eVehFlags.VF_ABORT_CHANGE_LEFT | eVehFlags.VF_CHANGE_RIGHT | eVehFlags.VF_ABORT_CHANGE_RIGHT);
        }
        /// <summary>
        /// Sets mHWFactor for the movement at the end of step 1, fills per-step link and turn
        /// speeds for this driver, then refreshes the lane-change distances. A missing step-1 link
        /// leaves everything unchanged.
        /// </summary>
        private void UpdateRouteRequirements()
        {
            // Find Headway factor at next intersection
            DirectionEnum turn_dir;
            int step;
            var dest_link = (TLink)mVehRouteLinks[1];
            if (dest_link == null)
                return;
            TNode dest_node = NetManagerHelper.gNetManager.mNodes[dest_link.mLinkNodeId];
            turn_dir = RouteDirection(1);
            if (dest_node is TIntersection)
            {
                // An intersection without a lane group for this movement uses the default factor
                // 100.
                if (dest_link.mLinkApproach.lngrps[(int)turn_dir] == null)
                {
                    mHWFactor = 100;
                }
                else
                {
                    mHWFactor = dest_link.mLinkApproach.lngrps[(int)turn_dir].mFheadwayFact;
                }
            }
            else
            {
                mHWFactor = dest_link.mLinkApproach.approachScenario.appHeadway;
            }
            // A non-positive factor from either source also falls back to 100.
            if (mHWFactor <= 0)
                mHWFactor = 100;
            // Calculate full route path, links, movements, speeds, etc.
            for (step = 1; step <= CommonConstants.MAX_VEH_ROUTE_STEP; step++)
            {
                // The loop stops at the first missing link, or after MAX_VEH_ROUTE_STEP steps.
                dest_link = (TLink)mVehRouteLinks[step];
                if (dest_link == null)
                    break;
                // Link speed is scaled by the driver's speed factor in percent: 50 * 90 / 100 =
                // 45.
                turn_dir = mVehRouteDirections[step];
                // Account for driver speed factor
                mVehRouteLinksSpeed[step] = dest_link.GetLinkSpeed() * GraphicsConstants.gVehTypes.GetSpeedFactor(mDriverType) / 100;
                // Account for driver turning speed factor
                mVehRouteTurnSpeed[step] = dest_link.GetTurnSpeed(turn_dir, mDriverType);
                // A step whose direction ends the route still gets its speeds before the loop
                // stops.
                if (turn_dir > DirectionEnum.LN_RIGHT_TURN_2)
                    break;
            }
            UpdateRouteChangeLaneDistances();
        }
        /// <summary>
        /// Stores the distance from the vehicle to the stop bar of step veh_route_step and the time
        /// to reach it. Both are cumulative: for later steps the leg is this step's distance minus
        /// the previous step's, started at the previous turn speed and added to the previous step's
        /// time, so steps must be processed in ascending order.
        /// </summary>
        private void UpdateTimeDistToStopBar(int veh_route_step, double route_step_dist, int route_step_lane)
        {
            bool route_step_in_direction_to_RTI = false;
            bool route_step_on_RTI = false;
            int lane_id = 0;
            double start_dist = 0;
            int path_id = 0;
            int lane_id2 = 0;
            TLink down_lnk;
            var up_lnk = (TLink)mVehRouteLinks[veh_route_step];
            // During a lane change on step 1 the target lane mCurLaneId + 1 is measured.
            if (veh_route_step == 1 && mLaneChangeTime10 > 0)
                route_step_lane++;
            route_step_in_direction_to_RTI = InDirectionToRTI(veh_route_step);
            route_step_on_RTI = VehOnRTI(route_step_dist);
            if (veh_route_step == 1 && (route_step_in_direction_to_RTI | route_step_on_RTI))
            {
                if (route_step_in_direction_to_RTI)
                {
                    // Heading into the RTI, the distance runs to the curve entry on this link plus
                    // the step-2 curve length less the size of its exit-to-lane-entry distance;
                    // the curve values are also stored on the step-2 link's geometry, where they
                    // remain after this call.
                    down_lnk = (TLink)GetRouteLinkPosition(ref lane_id, ref start_dist, ref path_id, ref lane_id2, 2, true, 0);
                    mDistToStopBar[veh_route_step] = up_lnk.DistanceToPathCurveEntry(route_step_dist, route_step_lane, InDirectionToRTI(veh_route_step)) + down_lnk.mLanes[lane_id].mLaneEntryNodePaths[path_id].Geometry.CurveLength - Abs(down_lnk.mLanes[lane_id].mLaneEntryNodePaths[path_id].Geometry.NodePathExitToLaneEntry);
                    down_lnk.Geometry.RTICurveLength = down_lnk.mLanes[lane_id].mLaneEntryNodePaths[path_id].Geometry.CurveLength;
                    down_lnk.Geometry.RTINodePathExitToLaneEntry = down_lnk.mLanes[lane_id].mLaneEntryNodePaths[path_id].Geometry.NodePathExitToLaneEntry;
                    down_lnk.Geometry.RTIRTLaneStopFromLaneEntry = down_lnk.mLanes[lane_id].mLaneEntryNodePaths[path_id].Geometry.RTLaneStopFromLaneEntry;
                }
                else  // veh on RTI
                {
                    if (mVehNodePathId < 0)
                        mVehNodePathId = 0;
                    // On the RTI curve a negative distance lies before the lane entry: -20 with
                    // RTLaneStopFromLaneEntry 60 gives 80, while 30 gives 30.
                    if (route_step_dist < 0)
                        mDistToStopBar[veh_route_step] = Abs(route_step_dist) + up_lnk.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.RTLaneStopFromLaneEntry;
                    else
                        mDistToStopBar[veh_route_step] = up_lnk.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.RTLaneStopFromLaneEntry - route_step_dist;
                }
            }
            else
            {
                mDistToStopBar[veh_route_step] = up_lnk.DistanceToPathCurveEntry(route_step_dist, route_step_lane, InDirectionToRTI(veh_route_step));
            }
            mTimeToStopBar[veh_route_step] = 0;
            double start_speed = mVehSpeed;
            double end_speed = mVehRouteTurnSpeed[veh_route_step];
            double hdwy_speed = mVehRouteLinksSpeed[veh_route_step];
            end_speed = Min(end_speed, hdwy_speed); // it's possible to have crossing node slow a vehicle below allowable turning speed.
            double dist = mDistToStopBar[veh_route_step];
            if (veh_route_step > 1)
            {
                dist -= mDistToStopBar[veh_route_step - 1];
                start_speed = mVehRouteTurnSpeed[veh_route_step - 1];
                mTimeToStopBar[veh_route_step] = mTimeToStopBar[veh_route_step - 1];
            }
            // A negative leg leaves the time as carried over from the previous step, or 0 on step
            // 1.
            if (dist < 0)
                return;
            // Integrate kinematic equations => Position = Position0 + Velocity * Time + Acceleration * Time^2
            // Split time into time to accelerate from hdwy_speed to end_speed + time to travel at hdwy_speed + 
            // time to deceleratrate from start_speed to hdwy_speed
            //    S = ( Vel_max^2 - Vel_end^2 ) / (2*MaxAccel)
            int deceleration_dist = (int)Round((hdwy_speed * hdwy_speed - end_speed * end_speed) / (20d * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration), MidpointRounding.ToEven);
            // Worked example for the distance above: hdwy 50, end 20 and deceleration 10 give
            // (2500 - 400) / 200 = 10.5, rounded to even 10.
            double MaxAccel = GraphicsConstants.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed);
            // acceleration cannot be negative so treat the condition as constatn speed
            if (MaxAccel < SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin)
                MaxAccel = SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin;
            // With start 30 and MaxAccel 8 this gives (2500 - 900) / 160 = 10.
            int acceleration_dist = (int)Round((hdwy_speed * hdwy_speed - start_speed * start_speed) / (20d * MaxAccel), MidpointRounding.ToEven);
            // A long enough leg is split into accelerate, cruise and decelerate. Leg 100 with the
            // distances above: cruise (100 - 20) * 10 / 50 = 16, plus 10 * 20 / 80 = 2.5 and 10 *
            // 20 / 70 about 2.86, rounded together to 5, so 21 is added.
            if (dist >= deceleration_dist + acceleration_dist)
            {
                // Get time to decelerate from save speed + time to accelerate to safe speed + tiem to travel rest at safe speed
                // Units: dist/(ft/sec) => time => sec*10
                int constantspeed_time = (int)Round((dist - deceleration_dist - acceleration_dist) * 10 / hdwy_speed, MidpointRounding.ToEven);
                constantspeed_time += (int)Round(((acceleration_dist * 20) / (hdwy_speed + start_speed)) + (deceleration_dist * 20) / (hdwy_speed + end_speed), MidpointRounding.ToEven);
                mTimeToStopBar[veh_route_step] += constantspeed_time;
            }
            else if (start_speed > end_speed)  // This will accelerate it at the end if acceleration is negative.
            {
                // A short leg that slows down takes the leg over the average speed, 20 * dist /
                // (start + end); leg 15 at 40 and 20 gives 5.
                double triangle_time = 20 * dist / (start_speed + end_speed);
                mTimeToStopBar[veh_route_step] += (int)Round(triangle_time);
            }
            else
            {
                // Start speed < end speed.  Maximum speed of the vehicle in this case is the end_speed.
                acceleration_dist = (int)Round((end_speed * end_speed - start_speed * start_speed) / (20d * MaxAccel), MidpointRounding.ToEven);
                // For a short pure acceleration the time is first estimated from start and end
                // speed, then the peak speed start + time * MaxAccel (not below MaxAccel) is
                // computed and the time re-estimated from start and peak, twice.
                if ((start_speed < end_speed) && (dist <= acceleration_dist))
                {
                    // Triangle is a pure acceleration one.
                    double triangle_time = Round(dist * 20 / (start_speed + end_speed), MidpointRounding.ToEven);
                    double max_speed = start_speed + triangle_time * MaxAccel;
                    if (max_speed < MaxAccel)
                        max_speed = MaxAccel;
                    triangle_time = Round(dist * 20 / (start_speed + max_speed), MidpointRounding.ToEven);
                    max_speed = start_speed + triangle_time * MaxAccel;
                    if (max_speed < MaxAccel)
                        max_speed = MaxAccel;
                    triangle_time = Round(dist * 20 / (start_speed + max_speed), MidpointRounding.ToEven);
                    mTimeToStopBar[veh_route_step] += (int)triangle_time;
                }
                else
                {
                    // Otherwise the time is that of reaching end_speed at MaxAccel plus the rest
                    // of the leg, beyond the acceleration distance, at end_speed.
                    double time = Round((end_speed - start_speed) / MaxAccel + 10 * (dist - (end_speed * end_speed - start_speed * start_speed) / (20d * MaxAccel)) / end_speed, MidpointRounding.ToEven);
                    mTimeToStopBar[veh_route_step] += (int)time;
                }
            }
        }
        /// <summary>
        /// Returns the speed to aim for next: the step-1 link speed, capped for turns by the
        /// slowing speed toward the turn speed over the distance to the link end, capped on an RTI
        /// node path by the source link's turn speed, and limited to mMaxVehSpeed plus one step of
        /// acceleration. mMaxVehSpeed 30, acceleration 3 and link speed 45 give 33.
        /// </summary>
        private double CalcMaxVehSpeed()
        {
            TLink lnk, Next_lnk;
            double max_speed = 0.0;
            TNodePathCurve node_path;
            double dist_to;
            Next_lnk = (TLink)mVehRouteLinks[1];
            dist_to = Next_lnk.Geometry.InputLinkLength - mVehLinkDistance;
            max_speed = mVehRouteLinksSpeed[1];
            DirectionEnum turn_dir = mVehRouteDirections[1];

            // && binds tighter than ||, so this tests two ranges, LN_LEFT_TURN..LN_RIGHT_TURN_2
            // and LN_U_TURN..LN_LEFT_TURN_2.
            if (turn_dir >= DirectionEnum.LN_LEFT_TURN && turn_dir <= DirectionEnum.LN_RIGHT_TURN_2 || turn_dir >= DirectionEnum.LN_U_TURN && turn_dir <= DirectionEnum.LN_LEFT_TURN_2)
            {
                // fit sharp curve into intersections
                max_speed = Min(max_speed, FindSlowingSpeed(mVehRouteTurnSpeed[1], dist_to));
            }
            // Case of a veh on RTI - need to adjust its speed for allowed curve speed (for through movements as well)
            if ((mVehLinkDistance < 0) && (mVehNodePathId >= 0))
            {
                node_path = Next_lnk.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId];
                // The curve speed applies only while the vehicle is still before the node path's
                // exit point on the curve.
                if (mVehLinkDistance < -node_path.Geometry.NodePathExitToLaneEntry)//this veh dictates the section speed on the node path of this link
                {
                    lnk = NetManagerHelper.gNetManager.mNodes[node_path.Geometry.PathNodeId].mNodeLinks[node_path.Geometry.SourceApproachId];
                    max_speed = Min(max_speed, lnk.GetTurnSpeed(node_path.Geometry.CurveDirection, mDriverType));
                }
            }
            // Get max acceleration that can be done if approaching a big speed difference	
            double max_accel = GraphicsConstants.gVehTypes.GetMaxSpeedAccel(mVehicleType, mMaxVehSpeed);
            return Min(mMaxVehSpeed + max_accel, max_speed);
        }
        /// <summary>
        /// When the current lane's positioning distance exceeds dist, returns the direction toward
        /// a lane with a smaller one, otherwise none; lower lane ids count as right here.
        /// Positioning distances 0, 500, 500, 0 in lanes 0 to 3, current lane 1 and dist 300 give a
        /// change to the right, into lane 0.
        /// </summary>
        private SIM_ChangeLaneDirection DesiredChangeLaneDirection(int dist)
        {
            SIM_ChangeLaneDirection direction = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
            TLink Next_lnk = (TLink)mVehRouteLinks[1];
            if (Next_lnk == null)
                return direction;
            if (mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist > dist)
            {
                // Determine direction to change based on positioning distance.  The direction should be towards closest non-required lane.
                if (mCurLaneId > 0 && mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositioningDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist)
                    direction = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                else if (mCurLaneId < Next_lnk.Geometry.LinkLanesNumberAtExit - 1 && mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositioningDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist)
                    direction = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
                else
                {
                    // No lane has a small positioning distance, so look to the edge lanes to find dremed stop bar mandatory distance.
                    for (int i = 0; i <= Next_lnk.Geometry.LinkLanesNumberAtExit - 1; i++)
                    {
                        // When no neighbour is better, the last lane in the scan with positioning
                        // distance 0 decides the side.
                        if (mRouteChangeLaneDistances[1, i].mPositioningDist == 0)
                        {
                            if (i < mCurLaneId)
                                direction = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                            else
                                direction = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
                        }
                    }
                    // Vehicle may not be able to stay between storage lanes while it is forced to exit due to laneusetable.
                    if (direction == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT)
                    {
                        // The chosen side is dropped if the neighbouring lane on that side has a
                        // larger stop bar mandatory distance than the current lane.
                        if (mRouteChangeLaneDistances[1, mCurLaneId + 1].mStopBarMandatoryDist > mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist)
                            direction = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
                    }
                    else if (direction == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT)
                    {
                        if (mRouteChangeLaneDistances[1, mCurLaneId - 1].mStopBarMandatoryDist > mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist)
                            direction = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
                    }
                }
            }
            return direction;
        }
        /// <summary>
        /// Scans lanes from 0 upward for the first whose stop bar mandatory distance is
        /// non-positive or below the link length minus gMinLaneChangeDist, then clamps it between
        /// LeftStorageLanesNum and the last lane before the right storage lanes. An out-of-range
        /// step or missing link returns 0; with no match lane 0 is clamped. Length 600,
        /// gMinLaneChangeDist 100 and distances 550, 400, 0 give lane 1.
        /// </summary>
        private int FirstEntryLaneMandAllowed(int route_step)
        {
            // Returns the number of the first through lane that the vehicle is mandated or allowed to take.
            if (route_step < 1 || route_step > CommonConstants.MAX_VEH_ROUTE_STEP)
                return 0;
            var link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return 0;
            int lane_id = 0;
            for (int i = 0; i <= link.Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                if (mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist <= 0 || mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist < link.Geometry.InputLinkLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDist)
                {
                    lane_id = i;
                    break;
                }
            }
            if (lane_id < link.Geometry.LeftStorageLanesNum)
                lane_id = link.Geometry.LeftStorageLanesNum;
            if (lane_id > link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1)
                lane_id = link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1;
            return lane_id;
        }
        /// <summary>
        /// Adds 5 to a positive stop bar mandatory distance for even lane ids and returns it
        /// unchanged otherwise: lane 2 with 300 gives 305, lane 3 gives 300, and 0 stays 0.
        /// </summary>
        private int GetAdjustedStopBarMandatoryDist(int route_step, int lane_id)
        {
            // If this is an adjacent lane (as to determine stop bar mandatory distances)
            // adjust the mandatory change lane distance, so vehicles change lanes at an earlier location
            // so there is room for them to change lanes before traveling to the query link for the functoid distribution.
            int stop_bar_mandatory_dist_temp = mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist;
            if (stop_bar_mandatory_dist_temp > 0 && (lane_id & 1) == 0)
            {
                stop_bar_mandatory_dist_temp += 5;
            }
            return stop_bar_mandatory_dist_temp;
        }
        /// <summary>
        /// Mirrors FirstEntryLaneMandAllowed, scanning from the highest lane down and keeping the
        /// highest lane when none matches, with the same clamping and the same 0 for a bad step or
        /// missing link. Distances 550, 400, 0 give lane 2 before clamping.
        /// </summary>
        private int LastEntryLaneMandAllowed(int route_step)
        {
            // Returns the number of the last through lane that the vehicle is mandated or allowed to take.
            if (route_step < 1 || route_step > CommonConstants.MAX_VEH_ROUTE_STEP)
                return 0;
            var link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return 0;
            int lane_id = link.Geometry.LinkLanesNumberAtExit - 1;
            for (int i = link.Geometry.LinkLanesNumberAtExit - 1; i >= 0; i--)
            {
                if (mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist <= 0 || mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist < link.Geometry.InputLinkLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDist)
                {
                    lane_id = i;
                    break;
                }
            }
            if (lane_id < link.Geometry.LeftStorageLanesNum)
                lane_id = link.Geometry.LeftStorageLanesNum;
            if (lane_id > link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1)
                lane_id = link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1;
            return lane_id;
        }
        #endregion
    }

}
