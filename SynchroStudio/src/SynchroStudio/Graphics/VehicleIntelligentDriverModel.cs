/*
 * Computes how fast a vehicle may go on each step of its route, and manages its lane-change flags
 * and its choice of destination lane. SpeedForLink starts from the stored link speed and lowers it
 * in turn for vehicles ahead (via SpeedForVehsAhead), unapproved stops, lane ends, turn speeds,
 * neighbours in adjacent lanes and lane-change limits. When braking would reach the end of the
 * link, it calls itself for the next route step. CalcLaneChangeDirection writes the
 * ATTEMPT_LEFT/RIGHT, POS_CHANGE and RESUMING bits of mNewVehFlags that SpeedForLink later reads.
 * AssignRouteStepLink fills mVehRouteLinks, which the other methods index by step, with step 1 as
 * the current link.
 */
namespace SynchroStudio.Graphics
{
    using System;
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudio.Graphics;
    using SynchroStudioCore.Common;
    using SynchroStudioCore.Common.Constants;
    using SynchroStudioCore.Common.SupportClasses;

    public partial class TVehicle
    {
        /// <summary>
        /// Returns the speed allowed on route step route_step, never above max_speed from the
        /// initial cap and never below num16. Every return path is wrapped in Math.Max(num16, …),
        /// so a chain of limits can slow the vehicle by at most gVehMaxDeceleration per call. Each
        /// limiting block ends with an early return once the speed has already dropped to the
        /// floor, because further checks could not change the clamped result.
        /// </summary>
        private double SpeedForLink(int route_step, double max_speed)
        {
            TLink veh_link;
            TLane veh_lane;
            TNodePathCurve veh_node_path;
            int speedSource = 0;
            int nextLaneSource = 0;
            int nextNodePathSource = 0;
            bool flag;
            int num5 = 0;
            double num6 = 0.0;
            int num7 = 0;
            TLink link2;
            double max_distance = 0.0;
            double dist_to_rti = 0.0;
            double dist_to_next_node = 0.0;
            double next_link_distance = 0.0;
            double num14;
            double num16;
            double num18;
            double next_step_speed;
            double num23;
            int down_link_cnt = 0;
            bool flag5 = false;
            int dest_lane_cnt = 0;

            // GetRouteLinkPosition fills num5 with the lane index on the step's link, num6 with
            // the position along it and num7 with the node-path index; the code below uses them
            // only that way.
            veh_link = (TLink)this.GetRouteLinkPosition(ref num5, ref num6, ref num7, ref dest_lane_cnt, route_step, false, 0);
            // A negative lane index leaves veh_lane null, and that in turn forces veh_node_path to
            // null, so later node-path blocks are skipped.
            if (num5 >= 0)
            {
                veh_lane = veh_link.mLanes[num5];
            }
            else
            {
                veh_lane = null;
            }
            if ((veh_lane != null) && (num7 >= 0))
            {
                veh_node_path = veh_lane.mLaneEntryNodePaths[num7];
            }
            else
            {
                veh_node_path = null;
            }
            // flag5 both shortens dist_to_rti below and disables the stop-for-approval check,
            // which only applies when it is false.
            flag5 = this.InDirectionToRTI(route_step);
            // num23 is the look-ahead distance used throughout: max_speed plus
            // max_speed²/(20·gVehNormalDeceleration). For example, max_speed 50 and deceleration
            // 10 give 50 + 2500/200 = 62.5.
            num23 = max_speed + ((max_speed * max_speed) / (20.0 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration));
            // num16 is the floor for every result: the current speed minus gVehMaxDeceleration,
            // not below zero. A speed of 30 with a maximum deceleration of 12 gives 18; a speed of
            // 5 gives 0.
            num16 = Math.Max(0.0, this.mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration);
            next_step_speed = this.mVehRouteLinksSpeed[route_step];
            // While the vehicle is still upstream of the node-path exit, the link speed may be
            // exceeded. The speed becomes the one from which normal deceleration over the
            // remaining distance reaches the link speed: sqrt(d·20·decel + v²). With d = 10, decel
            // = 10 and v = 20, that is sqrt(2000 + 400) ≈ 49.
            if ((veh_node_path != null) && (num6 < -veh_node_path.Geometry.NodePathExitToLaneEntry))
            {
                next_step_speed = Math.Sqrt((-(num6 + veh_node_path.Geometry.NodePathExitToLaneEntry) * 20.0 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration) + (next_step_speed * next_step_speed));
            }
            // The relaxed speed from the previous step can exceed the caller's cap, so it is
            // clipped back here.
            if (next_step_speed > max_speed)
            {
                next_step_speed = max_speed;
            }
            // num18 marks the far edge of the search: neighbours whose mVehLinkDistance lies
            // beyond it are ignored by SpeedForVehsAhead, and the same bound is passed to
            // CheckRemoveVehNewApproval.
            num18 = (num6 + num23) + SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10;
            next_step_speed = Math.Min(next_step_speed, this.SpeedForVehsAhead(route_step, max_speed, num18));
            this.CheckRemoveVehNewApproval(route_step, num18);
            // When the speed is already at or below the floor, none of the further limits can
            // matter, and control drops straight to the final clamp.
            if (next_step_speed > num16)
            {
                dist_to_rti = veh_link.DistanceToPathCurveEntry(num6, num5, flag5);
                if (flag5)
                {
                    // For a step in direction to the RTI, the distance is shortened by
                    // DownRTIToNodeDist − LinkExitToNode, so the target point moves to the RTI
                    // rather than the path-curve entry.
                    dist_to_rti -= veh_link.Geometry.DownRTIToNodeDist - veh_link.Geometry.LinkExitToNode;
                }
                // Stop-for-approval rule. It applies only when all of these hold: the vehicle is
                // not heading to the RTI, is inside the look-ahead, has a direction code of 6 or
                // less, has less than MAX_GAP_TIME_TO_APPROVE to the stop bar, and the step is not
                // approved. A conditionally approved step gets the harsh-stop speed; an unapproved
                // one gets MaxSpeedToTarget with 0.0 over dist_to_rti.
                if (!flag5 && (dist_to_rti < num23) && ((byte)this.mVehRouteDirections[route_step] <= 6) && (this.mTimeToStopBar[route_step] < GraphicsConstants.MAX_GAP_TIME_TO_APPROVE) && !this.RouteStepIsApproved(route_step))
                {
                    if (this.RouteStepIsCondApproved(route_step))
                    {
                        next_step_speed = Math.Min(next_step_speed, this.GetHarshStopSpeed(dist_to_rti));
                    }
                    else
                    {
                        next_step_speed = Math.Min(next_step_speed, this.MaxSpeedToTarget(0.0, dist_to_rti));
                    }
                }
                // Only on the current link (step 1), only with no vehicle directly ahead, and only
                // within an extended look-ahead. The current lane's downstream list then gives
                // max_distance and dist_to_next_node.
                if ((dist_to_rti < num23 + SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10 + (veh_link.Geometry.DownRTIToNodeDist - veh_link.Geometry.LinkExitToNode)) && (this.mRouteNeighborVehs[route_step][(int)SIM_NeighborVehType.SIM_VEH_AHEAD] == null) && (route_step == 1))
                {
                    veh_link.mLanes[this.mCurLaneId].GetDownLaneList(this.mVehLinkDistance, ref max_distance, ref dist_to_next_node, ref speedSource, ref down_link_cnt);
                    if (max_distance > 0.0)
                    {
                        link2 = (TLink)this.GetRouteLinkPosition(ref nextLaneSource, ref next_link_distance, ref nextNodePathSource, ref dest_lane_cnt, route_step + 1, false, 0);
                        // The limit applies only if the next step's node path still exceeds
                        // max_distance by more than half of its SourceLaneExitToDestLaneEntry. A
                        // missing next link or a negative node-path index skips it.
                        if ((link2 != null) && (nextNodePathSource >= 0) && ((link2.mLanes[nextLaneSource].mLaneEntryNodePaths[nextNodePathSource].Geometry.SourceLaneEntryToDestLaneEntry - max_distance) > (link2.mLanes[nextLaneSource].mLaneEntryNodePaths[nextNodePathSource].Geometry.SourceLaneExitToDestLaneEntry / 2)))
                        {
                            next_step_speed = Math.Min(next_step_speed, this.MaxSpeedToTarget(dist_to_next_node, max_distance - this.mVehLinkDistance));
                            if (next_step_speed <= num16)
                            {
                                return Math.Max(num16, next_step_speed);
                            }
                        }
                    }
                }
                // A negative mVehLinkDistance on step 1 with a known node path means the position
                // is measured from the node path. num13 re-expresses it along the source lane by
                // adding SourceLaneEntryToDestLaneEntry: −5 with a span of 120 gives 115.
                if ((route_step == 1) && (veh_node_path != null) && (this.mVehLinkDistance < 0.0))
                {
                    TLink num12 = NetManagerHelper.gNetManager.mNodes[veh_node_path.Geometry.PathNodeId].mNodeLinks[veh_node_path.Geometry.SourceApproachId];
                    double num13 = this.mVehLinkDistance + veh_node_path.Geometry.SourceLaneEntryToDestLaneEntry;
                    num12.mLanes[veh_node_path.Geometry.SourceLaneId].GetDownLaneList(num13, ref max_distance, ref dist_to_next_node, ref speedSource, ref down_link_cnt);
                    // The limit is used only when the end found by GetDownLaneList lies within
                    // half of SourceLaneExitToDestLaneEntry beyond the source link length plus
                    // LaneExitToNodePathEntry.
                    if ((max_distance > 0.0) && ((max_distance - (num12.Geometry.InputLinkLength + veh_node_path.Geometry.LaneExitToNodePathEntry)) < (veh_node_path.Geometry.SourceLaneExitToDestLaneEntry / 2)))
                    {
                        next_step_speed = Math.Min(next_step_speed, this.MaxSpeedToTarget(dist_to_next_node, max_distance - num13));
                        if (next_step_speed <= num16)
                        {
                            // A full stop here also drops VEHFLAG_PLAN_TO_CHANGE_LANES from
                            // mNewVehFlags.
                            if (next_step_speed == 0.0)
                            {
                                this.mNewVehFlags &= ~eVehFlags.VEHFLAG_PLAN_TO_CHANGE_LANES;
                            }
                            return Math.Max(num16, next_step_speed);
                        }
                    }
                }
                // While the vehicle has not passed the node-path exit, the path speed from the
                // node path and the turn speed both cap the result.
                if ((veh_node_path != null) && (num6 <= -veh_node_path.Geometry.NodePathExitToLaneEntry))
                {
                    num14 = veh_link.mLanes[num5].mLaneEntryNodePaths[num7].GetVehPathSpeed(this, route_step, num6, num16);
                    next_step_speed = Math.Min(next_step_speed, num14);
                    if (route_step > 1)
                    {
                        // The turn speed comes from the previous step's entry in
                        // mVehRouteTurnSpeed, and from mOrigTurnSpeed on step 1, where there is no
                        // previous step.
                        num14 = this.mVehRouteTurnSpeed[route_step - 1];
                    }
                    else
                    {
                        num14 = this.mOrigTurnSpeed;
                    }
                    // A turn speed below the current speed is passed to FindSlowingSpeed together
                    // with num15, the distance still left to the curve entry; that result replaces
                    // the turn speed as the cap.
                    if (num14 < next_step_speed)
                    {
                        double num15 = veh_node_path.Geometry.SourceLaneEntryToCurveEntry - (num6 + veh_node_path.Geometry.SourceLaneEntryToDestLaneEntry);
                        num14 = this.FindSlowingSpeed(num14, num15);
                    }
                    next_step_speed = Math.Min(next_step_speed, num14);
                    if (next_step_speed <= num16)
                    {
                        return Math.Max(num16, next_step_speed);
                    }
                    // On a TNodeRTPathCurve whose previous step is not approved, the vehicle is
                    // limited to reach its stop point at RTLaneStopFromLaneEntry. Once num6 has
                    // passed that point, num18 is not positive and no limit is added.
                    if ((veh_node_path is TNodeRTPathCurve) && !this.RouteStepIsApproved(route_step - 1))
                    {
                        num18 = veh_node_path.Geometry.RTLaneStopFromLaneEntry - num6;
                        if (num18 > 0.0)
                        {
                            next_step_speed = Math.Min(next_step_speed, this.MaxSpeedToTarget(0.0, num18));
                        }
                    }
                    if (next_step_speed <= num16)
                    {
                        return Math.Max(num16, next_step_speed);
                    }
                }
                // flag is set by the findVehToTrack calls below. num4 keeps the speed from before
                // those calls, so the tracking limits can be undone at the return further down.
                flag = false;
                double num4 = next_step_speed;
                if (route_step == 1)
                {
                    bool flag6 = false;
                    bool flag7 = false;
                    bool flag8 = false;
                    // num8 is the target lane of a lane change already being attempted. A right
                    // change uses the lane index minus one and a left change plus one; num8 stays
                    // −1 when neither flag is set, and so does any right change from lane 0.
                    int num8 = -1;
                    if ((this.mNewVehFlags & eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE) == eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE)
                    {
                        num8 = this.mCurLaneId - 1;
                    }
                    else if ((this.mNewVehFlags & eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE) == eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE)
                    {
                        flag7 = true;
                        num8 = this.mCurLaneId + 1;
                    }
                    if (num8 >= 0)
                    {
                        // num3 is the lowest speed at which the target-lane vehicle is tracked. It
                        // stays num16 for a POS_CHANGE; it is 2·gMinSpeedForLaneChange when
                        // resuming a change, and otherwise two-thirds of the step-1 link speed (60
                        // gives 40).
                        double num3 = num16;
                        if ((this.mNewVehFlags & eVehFlags.VEHFLAG_POS_CHANGE) != eVehFlags.VEHFLAG_POS_CHANGE)
                        {
                            if ((this.mNewVehFlags & eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE) == eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE)
                            {
                                num3 = 2.0 * SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange;
                            }
                            else
                            {
                                num3 = (2.0 * this.mVehRouteLinksSpeed[1]) / 3.0;
                            }
                        }
                        if (next_step_speed >= num3)
                        {
                            // flag6 or flag8 records which side has already been tracked, so the
                            // adjacent-lane scans below do not repeat that lane.
                            this.findVehToTrack(num8, GraphicsConstants.noFlags, flag7, ref flag, ref next_step_speed);
                            if (flag7)
                            {
                                flag8 = true;
                            }
                            else
                            {
                                flag6 = true;
                            }
                        }
                    }
                    // The adjacent-lane scan centres on the current lane, or on the lane to its
                    // left while mLaneChangeTime10 is positive. Higher mDriverType values pass
                    // wider sets of flags to findVehToTrack.
                    num8 = this.mCurLaneId;
                    if (this.mLaneChangeTime10 > 0.0)
                    {
                        num8 = this.mCurLaneId + 1;
                    }
                    // The right-hand lane num8 − 1 exists only when num8 > 0, and is skipped if
                    // the target-lane search already covered the right side.
                    if ((num8 > 0) && !flag6)
                    {
                        if (this.mDriverType >= GraphicsConstants.AGGRESSIVE_DRIVER_TYPE)
                        {
                            this.findVehToTrack(num8 - 1, eVehFlags.VEHFLAG_POS_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE, false, ref flag, ref next_step_speed);
                        }
                        else if (this.mDriverType >= 1)
                        {
                            this.findVehToTrack(num8 - 1, eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE, false, ref flag, ref next_step_speed);
                        }
                        else
                        {
                            this.findVehToTrack(num8 - 1, eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE, false, ref flag, ref next_step_speed);
                        }
                    }
                    // The left-hand lane num8 + 1 exists only below LinkLanesNumberAtExit − 1, and
                    // is skipped if the left side was already tracked.
                    if (num8 < (veh_link.Geometry.LinkLanesNumberAtExit - 1))
                    {
                        if (!flag8)
                        {
                            if (this.mDriverType >= GraphicsConstants.AGGRESSIVE_DRIVER_TYPE)
                            {
                                this.findVehToTrack(num8 + 1, eVehFlags.VEHFLAG_POS_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE, true, ref flag, ref next_step_speed);
                            }
                            else if (this.mDriverType >= 1)
                            {
                                this.findVehToTrack(num8 + 1, eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE, true, ref flag, ref next_step_speed);
                            }
                            else
                            {
                                this.findVehToTrack(num8 + 1, eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE, true, ref flag, ref next_step_speed);
                            }
                        }
                    }
                    // A tracked neighbour is ignored in one case: the current lane already serves
                    // this step's direction and the vehicle is farther than endDist +
                    // LinkExitToNode from the RTI. The speed then returns to its pre-tracking
                    // value, and mNewLaneOffset and mLaneChangeTime10 are reset to zero.
                    if (((flag && (veh_link.mLanes[this.mCurLaneId] != null)) && (dist_to_rti > (SynchroDesktopSession.ProjectModel.ProjectParameters.endDist + veh_link.Geometry.LinkExitToNode))) && veh_link.mLanes[this.mCurLaneId].Geometry.LaneDirectionsSet.Contains(this.RouteDirection(route_step)))
                    {
                        next_step_speed = num4;
                        this.mNewLaneOffset = 0.0;
                        this.mLaneChangeTime10 = 0.0;
                        return Math.Max(num16, next_step_speed);
                    }
                    if (next_step_speed <= num16)
                    {
                        return Math.Max(num16, next_step_speed);
                    }
                }
                else
                {
                    // For later steps, neighbours are searched with findVehToTrackNext from num5
                    // and num6 on that step's link, on each existing side lane.
                    if (num5 > 0)
                    {
                        if (this.mDriverType > GraphicsConstants.AGGRESSIVE_DRIVER_TYPE)
                        {
                            this.findVehToTrackNext(veh_link, num6, num5 - 1, eVehFlags.VEHFLAG_POS_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE, false, ref next_step_speed, ref flag);
                        }
                        else if (this.mDriverType > 1)
                        {
                            this.findVehToTrackNext(veh_link, num6, num5 - 1, eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE, false, ref next_step_speed, ref flag);
                        }
                        else
                        {
                            this.findVehToTrackNext(veh_link, num6, num5 - 1, eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE, false, ref next_step_speed, ref flag);
                        }
                    }
                    if (num5 < (veh_link.Geometry.LinkLanesNumberAtExit - 1))
                    {
                        if (this.mDriverType > GraphicsConstants.AGGRESSIVE_DRIVER_TYPE)
                        {
                            this.findVehToTrackNext(veh_link, num6, num5 + 1, eVehFlags.VEHFLAG_POS_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE, false, ref next_step_speed, ref flag);
                        }
                        else if (this.mDriverType > 1)
                        {
                            this.findVehToTrackNext(veh_link, num6, num5 + 1, eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE, false, ref next_step_speed, ref flag);
                        }
                        else
                        {
                            this.findVehToTrackNext(veh_link, num6, num5 + 1, eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE, false, ref next_step_speed, ref flag);
                        }
                    }
                }
                // A tracked neighbour above gMinSpeedForLaneChange limits speed only once the
                // look-ahead reaches the mandatory distance before the stop bar. The limit is the
                // current speed minus hard deceleration, but never below gMinSpeedForLaneChange.
                if ((next_step_speed > SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange) & flag)
                {
                    double next_step_speed_limit;
                    int dest_step_lane;
                    dest_step_lane = num5; // this is destination lane id
                    // During a change in progress (positive offset and positive
                    // mLaneChangeTime10), the stop-bar distance is taken for the lane to the left.
                    if ((this.mVehLaneOffset > 0.0) && (route_step == 1) &&
                        (this.mLaneChangeTime10 > 0.0))
                    {
                        dest_step_lane = dest_step_lane + 1;
                    }

                    next_step_speed_limit = GetAdjustedStopBarMandatoryDist(route_step, dest_step_lane);
                    // A non-positive mandatory distance disables this limit. Otherwise it applies
                    // once InputLinkLength − distance ≤ num6 + num23; for example, 300 − 40 = 260
                    // against a look-ahead of 270.
                    if ((next_step_speed_limit > 0) && (((veh_link.Geometry.InputLinkLength - next_step_speed_limit) <= num6 + num23)))
                    {
                        next_step_speed_limit = Math.Max(
                                                        this.mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration,
                                                        SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange
                                                    );
                        next_step_speed = Math.Min(next_step_speed, next_step_speed_limit);

                        if ((next_step_speed <= num16))
                        {
                            return Math.Max(num16, next_step_speed);
                        }
                    }
                }

                if ((this.mVehLaneOffset > 0.0) && (route_step == 1))
                {
                    // supports a vehicle that is already offset out of its lane but still has to turn at the end of the link
                    double next_step_speed_limit_left_turn;
                    double dist_to_stopline;
                    double dist_to_vehicle;
                    // A negative mLaneChangeTime10 takes the mandatory distance for the current
                    // lane; otherwise it is taken for the lane to its left.
                    if (this.mLaneChangeTime10 < 0)
                    {
                        next_step_speed_limit_left_turn = this.GetAdjustedStopBarMandatoryDist(route_step, this.mCurLaneId);
                    }
                    else
                    {
                        next_step_speed_limit_left_turn = this.GetAdjustedStopBarMandatoryDist(route_step, this.mCurLaneId + 1);
                    }
                    // A point already passed is clamped to 1 rather than left negative, so the
                    // positive-distance test below still applies the slow-down.
                    dist_to_stopline = dist_to_rti - next_step_speed_limit_left_turn;
                    if (dist_to_stopline < 0)
                    {
                        dist_to_stopline = 1;
                    }


                    // The gap ahead starts at the full link length and shrinks to the smallest
                    // space behind any step-1 neighbour, measured at the look-ahead point.
                    dist_to_vehicle = veh_link.Geometry.InputLinkLength;
                    for (SIM_NeighborVehType i = SIM_NeighborVehType.SIM_VEH_AHEAD; i <= SIM_NeighborVehType.SIM_VEH_LEFT; i += 1)
                    {
                        if (this.mRouteNeighborVehs[1][(int)i] != null)
                        {
                            dist_to_vehicle = Math.Min(dist_to_vehicle, this.mRouteNeighborVehs[1][(int)i].AvailableDistBehindVehicle(num6 + num23 + 1, 1));
                        }
                    }

                    // Only a positive gap in front of the vehicle can replace the stop-line
                    // distance.
                    if ((dist_to_vehicle - this.mVehLinkDistance) > 0)
                    { dist_to_stopline = Math.Min(dist_to_stopline, (dist_to_vehicle - this.mVehLinkDistance)); }
                    if ((dist_to_stopline <= num23) && (dist_to_stopline > 0))
                    {
                        // Slows the vehicle when the change time still left, converted to
                        // distance, exceeds the room available. For example, gMinLaneChangeTime
                        // 30, mLaneChangeTime10 −10 and speed 15 give (30 − 10)/10·15 = 30; room
                        // of 25 triggers the limit of max(gMinSpeedForLaneChange, speed − hard
                        // deceleration).
                        if ((((SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime - (-this.mLaneChangeTime10)) / 10) * this.mVehSpeed) > dist_to_stopline)
                        {
                            next_step_speed = Math.Min(next_step_speed, Math.Max(SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange, (this.mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration)));
                        }

                        if ((next_step_speed <= num16))
                        {
                            return Math.Max(num16, next_step_speed);
                        }
                    }

                }

                // Near the link end, and for steps up to MAX_ROUTE_STEPS_TO_APROVE, the next
                // step's limits are checked as well, but only when this step is new-approved or in
                // direction to the RTI.
                if ((dist_to_rti < (num23 + SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10)) && (route_step <= GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE))
                {
                    if (this.RouteStepIsNewApproved(route_step) || this.InDirectionToRTI(route_step))
                    {
                        if (((byte)this.mVehRouteDirections[route_step] <= 6) &&
                            (route_step < CommonConstants.MAX_VEH_ROUTE_STEP))
                        {
                            max_distance = dist_to_rti - SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10;
                            // Recursion happens only if braking from the current speed,
                            // v²/(20·decel), would reach max_distance. Speed 40 with decel 10
                            // gives 1600/200 = 8, which reaches a max_distance of 5. The current
                            // speed is passed as the next step's cap, so the recursion can only
                            // lower it; route_step < MAX_VEH_ROUTE_STEP bounds the depth.
                            if (((next_step_speed * next_step_speed) / (20.0 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)) >= max_distance)
                            {
                                next_step_speed = Math.Min(next_step_speed, this.SpeedForLink(route_step + 1, next_step_speed));
                            }
                        }
                    }
                }
            }
            // The final clamp covers the path where no early return fired, including the skip when
            // the speed was already at or below the floor.
            next_step_speed = Math.Max(num16, next_step_speed);
            return next_step_speed;
        }

        /// <summary>
        /// Returns the lowest of maxSpd and the follow speed for each neighbour on the step that
        /// lies within maxDist. With no such neighbour, maxSpd is returned unchanged.
        /// </summary>
        private double SpeedForVehsAhead(int veh_route_step, double maxSpd, double maxDist)
        {
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            double num4 = 0.0;
            bool vehCommitedToStop = false;
            // Only num2 (the lane) and num4 (the position) from the route position are used below.
            this.GetRouteLinkPosition(ref num2, ref num4, ref num, ref num3, veh_route_step, false, 0);
            // A vehicle in mid lane change (mLaneChangeTime10 nonzero) that has slowed to
            // gStopMovingSpeed or less is treated as committed to stop.
            if (((this.mLaneChangeTime10 != 0.0) && (this.mVehSpeed <= SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed)))
            {
                vehCommitedToStop = true;
            }
            double ret = maxSpd;
            for (SIM_NeighborVehType neighbor = SIM_NeighborVehType.SIM_VEH_AHEAD; neighbor <= SIM_NeighborVehType.SIM_VEH_LEFT; neighbor += 1)
            {
                double spd;
                if ((this.mRouteNeighborVehs[veh_route_step][(int)neighbor] != null) && (this.mRouteNeighborVehs[veh_route_step][(int)neighbor].mVehLinkDistance <= maxDist))
                {
                    spd = this.GetFollowSpeed(num4, this.mRouteNeighborVehs[veh_route_step][(int)neighbor], 0.0);
                    if (vehCommitedToStop)
                    {
                        // For such a vehicle, a neighbour without lane offset that is outside the
                        // lanes the change involves has its follow speed raised to at least
                        // gStopMovingSpeed. With positive mLaneChangeTime10 that covers lanes at
                        // or right of num2; otherwise lanes from num2 + 1 leftward.
                        if (this.mLaneChangeTime10 > 0.0)
                        {
                            if (((this.mRouteNeighborVehs[veh_route_step][(int)neighbor].mCurLaneId <= num2) && (this.mRouteNeighborVehs[veh_route_step][(int)neighbor].mVehLaneOffset == 0.0)))
                            {
                                spd = Math.Max(spd, SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed);
                            }
                        }
                        else if ((this.mRouteNeighborVehs[veh_route_step][(int)neighbor].mCurLaneId >= (num2 + 1)) && (this.mRouteNeighborVehs[veh_route_step][(int)neighbor].mVehLaneOffset == 0.0))
                        {
                            spd = Math.Max(spd, SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed);
                        }
                    }
                    ret = Math.Min(ret, spd);
                }
            }
            return ret;
        }
        /// <summary>
        /// True only while the step-1 node path is a TNodeRTPathCurve and the vehicle is still
        /// short of RTLaneStopFromLaneEntry minus gYieldApproveDist10. A negative lane or node-path
        /// id gives false.
        /// </summary>
        private bool VehNotExitingRTI()
        {
            if ((this.mCurLaneId >= 0) && (this.mVehNodePathId >= 0))
            {
                TLink link = (TLink)this.mVehRouteLinks[1];
                if (((link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId] is TNodeRTPathCurve) && (this.mVehLinkDistance < (link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.RTLaneStopFromLaneEntry - SynchroDesktopSession.ProjectModel.ProjectParameters.gYieldApproveDist10))))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets mVehRouteLinks[step], clearing it first so every early exit leaves null. Step 1
        /// comes from the current node and link. A later step follows the previous step's link by
        /// the previous direction, which is why steps must be assigned in increasing order. A step
        /// of 0 or less is only cleared.
        /// </summary>
        private void AssignRouteStepLink(int step)
        {
            mVehRouteLinks[step] = null;
            if (step == 1)
            {
                this.mVehRouteLinks[1] = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId];
            }
            else if (step > 1)
            {
                // If any earlier step's direction code is above 6, the route is not followed
                // further and this step stays null.
                for (int i = 1; i <= (step - 1); i++)
                {
                    if ((byte)mVehRouteDirections[i] > 6)
                        return;
                }
                this.mVehRouteLinks[step] = ((TLink)this.mVehRouteLinks[step - 1]).NextLinkByDirection(this.mVehRouteDirections[step - 1]);
            }
        }

        /// <summary>
        /// Chooses a mandatory or optional lane-change direction for step 1 and records it in
        /// mNewVehFlags. It then hands speed adjustment to AdjustMandPosDistSpeeds or
        /// AdjustPosDist_OptionalLC_Speeds. It does nothing while a change is in progress
        /// (mLaneChangeTime10 nonzero).
        /// </summary>
        private void CalcLaneChangeDirection()
        {
            int next_step_lane;
            SIM_ChangeLaneDirection changeDir;
            SIM_NeighborVehType neighbor;
            int avail_op_lanes;
            double maxLookahead;
            TLink veh_link;
            double distToLinkEnd;
            int i;
            TVehicle availOpVeh = null;
            TVehicle blockOpLaneVeh = null;
            bool rightOpOccupied = false;
            bool leftOpOccupied = false;
            bool rightCenterOpOccupied = false;
            bool leftCenterOpOccupied = false;
            bool blockOpLaneBehind;
            double distAvailOpVeh = 0;
            double distBlockOpVeh = 0;
            i = 0;
            if (this.mLaneChangeTime10 != 0.0)
            {
                return;
            }
            veh_link = (TLink)this.mVehRouteLinks[1];
            blockOpLaneBehind = false;
            distToLinkEnd = veh_link.DistanceToPathCurveEntry(this.mVehLinkDistance, this.mCurLaneId, this.InDirectionToRTI(1));
            // Throttle: with VEHFLAG_NOT_ENOUGH_SPACE set, a moving vehicle re-evaluates only when
            // NetworkTime() is a multiple of 5, and a stopped one when it is a multiple of 10. At
            // time 25 a moving vehicle proceeds; at 27 it returns.
            if ((this.mNewVehFlags & eVehFlags.VEHFLAG_NOT_ENOUGH_SPACE) == eVehFlags.VEHFLAG_NOT_ENOUGH_SPACE)
            {
                if (this.mVehSpeed > SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed)
                {
                    if ((NetManagerHelper.gNetManager.NetworkTime() % 5) != 0)
                    {
                        return;
                    }
                }
                else if ((NetManagerHelper.gNetManager.NetworkTime() % 10) != 0)
                {
                    return;
                }
            }
            // Each evaluation starts from cleared attempt and yield bits. VEHFLAG_NOT_ENOUGH_SPACE
            // is then set, so later calls are throttled for as long as that flag stays set.
            this.mNewVehFlags &= ~(eVehFlags.VEHFLAG_YIELD_POS_CHECK | eVehFlags.VEHFLAG_YIELD_VALID_CHECK | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE | eVehFlags.VEHFLAG_POS_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE);
            this.mNewVehFlags |= eVehFlags.VEHFLAG_NOT_ENOUGH_SPACE;
            this.mOLC_Requested = false;
            // A mandatory direction sets the attempt, yield, POS_CHANGE and RESUMING bits. i
            // becomes the lane one to the left (+1) or right (−1), which is passed on for the
            // mandatory speed adjustment.
            changeDir = this.MandatoryChangeLaneDirection((int)Math.Round(distToLinkEnd));
            if (changeDir != SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE)
            {
                if (changeDir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT)
                {
                    this.mNewVehFlags |= eVehFlags.VEHFLAG_YIELD_VALID_CHECK | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_POS_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE;
                    i = this.mCurLaneId + 1;
                }
                else if (changeDir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT)
                {
                    this.mNewVehFlags |= eVehFlags.VEHFLAG_YIELD_POS_CHECK | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE | eVehFlags.VEHFLAG_POS_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE;
                    i = this.mCurLaneId - 1;
                }
                if ((this.mNewVehFlags & eVehFlags.VEHFLAG_POS_CHANGE) == eVehFlags.VEHFLAG_POS_CHANGE)
                {
                    this.AdjustMandPosDistSpeeds(changeDir, i);
                }
            }
            // The anticipatory check runs only when no mandatory change was set.
            if ((this.mNewVehFlags & eVehFlags.VEHFLAG_POS_CHANGE) != eVehFlags.VEHFLAG_POS_CHANGE)
            {
                this.StartAnticipitoryLaneChange(distToLinkEnd);
            }
            // Within gMinLaneChangeDist·10 of the link end, the yield-check bit depends on the
            // turn. Left, second-left and U turns keep POS_CHECK and drop VALID_CHECK; through
            // movement does the opposite; other directions leave both as they are.
            if (distToLinkEnd < (SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDist * 10))
            {
                switch (this.mVehRouteDirections[1])
                {
                    case DirectionEnum.LN_LEFT_TURN:
                    case DirectionEnum.LN_LEFT_TURN_2:
                    case DirectionEnum.LN_U_TURN:
                        this.mNewVehFlags = (this.mNewVehFlags | eVehFlags.VEHFLAG_YIELD_POS_CHECK) & ~eVehFlags.VEHFLAG_YIELD_VALID_CHECK;
                        break;

                    case DirectionEnum.LN_THRU:
                        this.mNewVehFlags = (this.mNewVehFlags | eVehFlags.VEHFLAG_YIELD_VALID_CHECK) & ~eVehFlags.VEHFLAG_YIELD_POS_CHECK;
                        break;
                }
            }
            // With neither attempt bit set, there is no change to pursue and nothing else is
            // adjusted.
            if ((this.mNewVehFlags & eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE) == eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE)
            {
                changeDir = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
            }
            else if ((this.mNewVehFlags & eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE) == eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE)
            {
                changeDir = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
            }
            else
            {
                return;
            }
            if ((this.mVehLinkDistance < 0.0) && (veh_link.Geometry.MergeRightAddedLanesNumber > 0))
            {
                // avail_op_lanes is the last lane index before the right storage and merge-right
                // added lanes. With 5 exit lanes, 1 storage lane and 1 merge lane it is 5 − 1 − 1
                // − 1 = 2. A left change from lane 2, or a right change from lane 3, is cancelled,
                // so no change crosses that boundary while mVehLinkDistance is negative.
                avail_op_lanes = veh_link.Geometry.LinkLanesNumberAtExit - veh_link.Geometry.RightStorageLanesNum - veh_link.Geometry.MergeRightAddedLanesNumber - 1;
                if ((changeDir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT) && (this.mCurLaneId == avail_op_lanes))
                {
                    this.mNewVehFlags &= ~(eVehFlags.VEHFLAG_YIELD_POS_CHECK | eVehFlags.VEHFLAG_YIELD_VALID_CHECK | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE);
                    return;
                }
                else if ((changeDir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT) && (this.mCurLaneId == (avail_op_lanes + 1)))
                {
                    this.mNewVehFlags &= ~(eVehFlags.VEHFLAG_YIELD_POS_CHECK | eVehFlags.VEHFLAG_YIELD_VALID_CHECK | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE);
                    return;
                }
            }
            // A mandatory change is fully handled above; only optional changes continue to the gap
            // checks below.
            if ((this.mNewVehFlags & eVehFlags.VEHFLAG_POS_CHANGE) == eVehFlags.VEHFLAG_POS_CHANGE)
            {
                return;
            }
            // A stopped vehicle within gMaxLength10 of the stop bar gives up an optional change.
            if ((this.mVehSpeed == 0) && (this.mDistToStopBar[1] <= SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10))
            {
                this.mNewVehFlags &= ~(eVehFlags.VEHFLAG_YIELD_POS_CHECK | eVehFlags.VEHFLAG_YIELD_VALID_CHECK | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE);
                return;
            }
            next_step_lane = this.mCurLaneId;
            if ((this.mNewVehFlags & eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE) == eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE)
            {
                next_step_lane = this.mCurLaneId - 1;
            }
            else if ((this.mNewVehFlags & eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE) == eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE)
            {
                next_step_lane = this.mCurLaneId + 1;
            }
            // maxLookahead is the distance the change needs, in three speed bands. At or below
            // gMinSpeedForLaneChange it is gMinLaneChangeDist. With min speed 10, change time 20
            // and hard decel 1, a speed of 50 (above 30) gives (50 + 30)·20/20 = 80. A speed of 20
            // gives laneChangeTime 10 and (15·10 + 10·10)/10 = 25.
            if (this.mVehSpeed > SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed)
            {
                double decel_time;
                double laneChangeTime;

                if (this.mVehSpeed <= SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange)
                {
                    maxLookahead = SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDist;
                }
                else if (this.mVehSpeed > (SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange + (SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration)))
                {
                    decel_time = this.mVehSpeed - (SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration);
                    maxLookahead = ((this.mVehSpeed + decel_time) * SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime) / 20.0;
                }
                else
                {
                    laneChangeTime = (int)Math.Round((this.mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange) / SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration);
                    maxLookahead = (((((this.mVehSpeed + SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange) / 2.0) * laneChangeTime) + ((SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime - laneChangeTime) * SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange)) / 10.0);
                }
                for (neighbor = SIM_NeighborVehType.SIM_VEH_AHEAD; neighbor <= SIM_NeighborVehType.SIM_VEH_LEFT; neighbor += 1)
                {
                    // A neighbour within the look-ahead whose free space behind ends before the
                    // look-ahead point cancels the optional change.
                    if ((this.mRouteNeighborVehs[1][(int)neighbor] != null) && (this.mRouteNeighborVehs[1][(int)neighbor].mVehLinkDistance <= (this.mVehLinkDistance + maxLookahead + SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10)))
                    {
                        if ((this.mVehLinkDistance + maxLookahead) > this.mRouteNeighborVehs[1][(int)neighbor].AvailableDistBehindVehicle(this.mVehLinkDistance + maxLookahead + 1, 1))
                        {
                            this.mNewVehFlags &= ~(eVehFlags.VEHFLAG_YIELD_POS_CHECK | eVehFlags.VEHFLAG_YIELD_VALID_CHECK | eVehFlags.VEHFLAG_ATTEMPT_LEFT_CHANGE | eVehFlags.VEHFLAG_ATTEMPT_RIGHT_CHANGE | eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE);
                            return;
                        }
                    }
                }
            }

            // IsSpace decides which deceleration the optional-change adjustment uses. Without
            // space, hard deceleration is used when the positioning distance is set and lies
            // before the link end, when it is zero and a lane change is attempted, or when the
            // change is resuming; otherwise normal deceleration.
            if (!IsSpace(this.mCurLaneId, next_step_lane, ref availOpVeh, ref blockOpLaneVeh, ref rightOpOccupied, ref leftOpOccupied, ref leftCenterOpOccupied, ref rightCenterOpOccupied, ref blockOpLaneBehind, ref distAvailOpVeh, ref distBlockOpVeh))
            {
                if (
                    (
                        (this.mRouteChangeLaneDistances[1, this.mCurLaneId].mPositioningDist > 0) &&
                        (this.mRouteChangeLaneDistances[1, this.mCurLaneId].mPositioningDist < distToLinkEnd)
                    )
                    ||
                    (
                        (this.mRouteChangeLaneDistances[1, this.mCurLaneId].mPositioningDist == 0) &&
                        (next_step_lane != this.mCurLaneId)
                    )
                    ||
                    ((this.mNewVehFlags & eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE) == eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE)
                )
                {
                    this.AdjustPosDist_OptionalLC_Speeds(SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration,
                                                                         availOpVeh, blockOpLaneVeh,
                                                                         rightOpOccupied, leftOpOccupied,
                                                                         distAvailOpVeh, distBlockOpVeh,
                                                                         leftCenterOpOccupied, rightCenterOpOccupied);
                }
                else if ((this.mNewVehFlags & eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE) != eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE)
                {
                    this.AdjustPosDist_OptionalLC_Speeds(SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration,
                                                                        availOpVeh, blockOpLaneVeh,
                                                                        rightOpOccupied, leftOpOccupied,
                                                                        distAvailOpVeh, distBlockOpVeh,
                                                                        leftCenterOpOccupied, rightCenterOpOccupied);
                }
            }
            else
            {
                // With space available, only a resuming change uses hard deceleration.
                if ((this.mNewVehFlags & eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE) == eVehFlags.VEHFLAG_RESUMING_LANE_CHANGE)
                {
                    this.AdjustPosDist_OptionalLC_Speeds(SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration,
                                                        availOpVeh, blockOpLaneVeh,
                                                        rightOpOccupied, leftOpOccupied,
                                                        distAvailOpVeh, distBlockOpVeh,
                                                        leftCenterOpOccupied, rightCenterOpOccupied);
                }
                else
                {
                    this.AdjustPosDist_OptionalLC_Speeds(SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration,
                                                                    availOpVeh, blockOpLaneVeh,
                                                                    rightOpOccupied, leftOpOccupied,
                                                                    distAvailOpVeh, distBlockOpVeh,
                                                                    leftCenterOpOccupied, rightCenterOpOccupied);
                }
            }
        }

        /// <summary>
        /// Sets mDestLanesChoiceIndex to the chosen destination lane minus the lowest destination
        /// lane the current lane allows for the step-1 direction. A direction code above 6 returns
        /// before any reset, and a negative current lane sets the index to 0. Without
        /// check_space_on_next_link the index is reset to 0 first, so any later early return leaves
        /// 0.
        /// </summary>
        private void CalculateLaneChoice(bool check_space_on_next_link)
        {
            int last_entry_lane;
            DirectionEnum direction;
            int next_lane;
            int max_lane;
            int next_pos_lane;
            int max_pos_lane;
            int first_mand_lane;
            int last_mand_lane;
            int min_dest_lane;
            if ((byte)this.mVehRouteDirections[1] > 6)
                return;
            if (this.mCurLaneId < 0)
            {
                this.mDestLanesChoiceIndex = 0;
                return;
            }
            if (!check_space_on_next_link)
            {
                this.mDestLanesChoiceIndex = 0;
            }
            TLink veh_link_1 = (TLink)this.mVehRouteLinks[1];
            direction = this.RouteDirection(1);
            // The allowed range [next_lane, max_lane] comes from the current lane's MinDestLaneId
            // and MaxDestLaneId for that direction. A single-lane range skips all narrowing and
            // yields index 0.
            min_dest_lane = next_lane = veh_link_1.mLanes[this.mCurLaneId].Geometry.MinDestLaneId[(int)(byte)direction];
            max_lane = veh_link_1.mLanes[this.mCurLaneId].Geometry.MaxDestLaneId[(int)(byte)direction];
            last_entry_lane = next_lane;
            if (next_lane < max_lane)
            {
                // The mandatory lane range is used when step 2's link has merge-right added lanes
                // or the step-1 movement is through. A null step-2 link always falls back to the
                // positioning-distance range.
                TLink veh_link_2 = (TLink)this.mVehRouteLinks[2];
                bool addedLaneMand = false;
                if (veh_link_2 != null)
                {
                    if (veh_link_2.Geometry.MergeRightAddedLanesNumber > 0)
                    {
                        addedLaneMand = true;
                    }
                    switch (this.mVehRouteDirections[1])
                    {
                        case DirectionEnum.LN_THRU:
                            addedLaneMand = true;
                            break;
                    }
                }
                if (addedLaneMand)
                {
                    first_mand_lane = this.FirstEntryLaneMandAllowed(2);
                    // Math.Min and Math.Max keep next_lane ≤ max_lane while narrowing, so the
                    // range never inverts. For example, min 1, max 3 and mandatory lanes 2..2
                    // narrow to 2..2, giving index 1.
                    if (first_mand_lane > next_lane)
                    {
                        next_lane = Math.Min(max_lane, first_mand_lane);
                    }
                    last_mand_lane = this.LastEntryLaneMandAllowed(2);
                    if (last_mand_lane < max_lane)
                    {
                        max_lane = Math.Max(next_lane, last_mand_lane);
                    }
                }
                else
                {
                    next_pos_lane = this.MinLaneAllowingPositioningDist(2);
                    if (next_pos_lane > next_lane)
                    {
                        next_lane = Math.Min(max_lane, next_pos_lane);
                    }
                    max_pos_lane = this.MaxLaneAllowingPositioningDist(2);
                    if (max_pos_lane < max_lane)
                    {
                        max_lane = Math.Max(next_lane, max_pos_lane);
                    }
                }
                last_entry_lane = next_lane;
                if (next_lane < max_lane)
                {
                    // A through movement picks the highest remaining lane; other directions keep
                    // the lowest.
                    switch (this.mVehRouteDirections[1])
                    {
                        case DirectionEnum.LN_THRU:
                            last_entry_lane = max_lane;
                            break;
                    }
                    if (check_space_on_next_link && !addedLaneMand)
                    {
                        // When space is checked and the range is not mandatory, vehicle counts on
                        // the next link pick the lane. A negative result returns without writing,
                        // so the previous index is kept.
                        last_entry_lane = this.NextLinkLaneChoiceByVehCount(min_dest_lane, next_lane, max_lane);
                        if (last_entry_lane < 0)
                        {
                            return;
                        }
                    }
                }
            }
            this.mDestLanesChoiceIndex = last_entry_lane - min_dest_lane;
        }
    }
}
