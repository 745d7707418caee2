/*
 * Lane-change decisions and stop-bar timing for a simulated vehicle, as part of the vehicle class.
 * Route step 1 is the link the vehicle is on. mRouteChangeLaneDistances[step, lane] holds three
 * per-lane distances: positioning, positioning-mandatory (mPositMandDist) and stop-bar mandatory.
 * Most helpers pick lanes or a direction by comparing these against each other or against a
 * distance. UpdateTimeDistToStopBar fills mDistToStopBar and mTimeToStopBar per step and reads the
 * previous step's entries, so steps must be computed in ascending order.
 * StartAnticipitoryLaneChange combines the direction and permission helpers with queue counts and
 * sets signal and merge bits in mNewVehFlags.
 */
using System;
using System.Linq;
using CommonConstants;
using VehicleUnit;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using static CommonConstants.CommonConstantsUnit;


namespace VehicleUnit
{
    public partial class TVehicle
    {
        /// <summary>
        /// Computes the distance from the vehicle to the stop bar of this route step's link and an
        /// estimated travel time to it. For a step above 1, it takes the distance difference from
        /// the previous step as the segment length and the previous step's turn speed as the entry
        /// speed. It also starts from the previous step's time, so step-1 entries must already hold
        /// current values.
        /// </summary>
        private void UpdateTimeDistToStopBar(int veh_route_step, double route_step_dist, int route_step_lane)
        {
            bool mc_link;
            bool mc_within_mc_link;
            double dist_to_mc_node = 0;
            int link_lane_id = 0, nodepath_id = 0, link_id = 0;
            LinkUnit.TLink link0, prev_link;
            double time_to_stopbar, speed_for_node, speed_cur, veh_speed;
            double veh_max_speed_accel, link_max_speed;
            int normal_deceleration_dist, normal_deceleration_turntraveltime;
            int max_speed_dist;

            link0 = (LinkUnit.TLink)(mVehRouteLinks[veh_route_step]);

            // On the first step, while a lane change is in progress (mLaneChangeTime10 > 0),
            // distances are measured from the next higher lane index instead of the one passed in.
            if ((veh_route_step == 1) && (mLaneChangeTime10 > 0))
                ++route_step_lane;

            mc_link = InDirectionToRTI(veh_route_step);
            mc_within_mc_link = VehOnRTI(route_step_dist);

            // The special node-path handling applies only to the first step, and only when the
            // step heads toward RTI or the vehicle is already on it.
            if ((veh_route_step == 1) && (mc_link || mc_within_mc_link))
            {
                if (mc_link)
                {
                    // GetRouteLinkPosition fills link_lane_id, dist_to_mc_node, nodepath_id and
                    // link_id through its ref arguments. The node path at
                    // [link_lane_id][nodepath_id] on the returned link supplies a curve length,
                    // which is added to the distance to the path curve entry. The absolute value
                    // of its exit-to-lane-entry offset is then subtracted.
                    prev_link = (LinkUnit.TLink)(GetRouteLinkPosition(ref link_lane_id, ref dist_to_mc_node, ref nodepath_id, ref link_id, 2, true, 0));
                    mDistToStopBar[veh_route_step] = link0.DistanceToPathCurveEntry(route_step_dist, route_step_lane, InDirectionToRTI(veh_route_step))
                        + prev_link.mLanes[link_lane_id].mLaneEntryNodePaths[nodepath_id].mCurveLength - Math.Abs(prev_link.mLanes[link_lane_id].mLaneEntryNodePaths[nodepath_id].mNodePathExitToLaneEntry);

                    // Copies the chosen node path's curve length and offsets onto prev_link's mRTI
                    // fields, so later readers of that link see the same path used here.
                    prev_link.mRTICurveLength = prev_link.mLanes[link_lane_id].mLaneEntryNodePaths[nodepath_id].mCurveLength;
                    prev_link.mRTINodePathExitToLaneEntry = prev_link.mLanes[link_lane_id].mLaneEntryNodePaths[nodepath_id].mNodePathExitToLaneEntry;
                    prev_link.mRTIRTLaneStopFromLaneEntry = prev_link.mLanes[link_lane_id].mLaneEntryNodePaths[nodepath_id].mRTLaneStopFromLaneEntry;
                }
                else
                {
                    // A negative node path id is clamped to 0 so the lane-entry path index below
                    // stays valid.
                    if (mVehNodePathId < 0)
                        mVehNodePathId = 0;
                    // A negative route_step_dist places the vehicle before the lane entry, so its
                    // magnitude is added to the stop offset. For example, -12 with a stop offset
                    // of 30 gives 42. A positive 10 with the same offset gives 30 - 10 = 20.
                    if (route_step_dist < 0)
                        mDistToStopBar[veh_route_step] = Math.Abs(route_step_dist) + link0.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mRTLaneStopFromLaneEntry;
                    else
                        mDistToStopBar[veh_route_step] = link0.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mRTLaneStopFromLaneEntry - route_step_dist;
                }
            }
            else
                mDistToStopBar[veh_route_step] = link0.DistanceToPathCurveEntry(route_step_dist, route_step_lane, InDirectionToRTI(veh_route_step));

            // The time is reset here. For steps above 1 it is replaced below by the previous
            // step's time, so times accumulate along the route.
            mTimeToStopBar[veh_route_step] = 0;
            veh_speed = mVehSpeed;
            speed_cur = mVehRouteTurnSpeed[veh_route_step];
            link_max_speed = mVehRouteLinksSpeed[veh_route_step];
            // speed_for_node is the speed the vehicle aims for at the node: the lower of the turn
            // speed and the link speed.
            speed_for_node = Math.Min(speed_cur, link_max_speed);

            // Despite its name, time_to_stopbar holds a distance (the segment length) throughout
            // the rest of the method.
            time_to_stopbar = mDistToStopBar[veh_route_step];
            if (veh_route_step > 1)
            {
                time_to_stopbar -= mDistToStopBar[veh_route_step - 1];
                veh_speed = (double)mVehRouteTurnSpeed[veh_route_step - 1];
                mTimeToStopBar[veh_route_step] = mTimeToStopBar[veh_route_step - 1];
            }

            // A negative segment leaves this step's time equal to the previous step's time (or 0
            // on step 1).
            if (time_to_stopbar < 0)
                return;

            // Distance needed to slow from link speed to node speed at normal deceleration, as
            // (v1² − v2²) / (20·a) rounded half-to-even. With a link speed of 50, a node speed of
            // 30 and a deceleration of 4, this gives (2500 − 900) / 80 = 20.
            normal_deceleration_dist = (int)Math.Round((link_max_speed * link_max_speed - speed_for_node * speed_for_node) / (10 * 2 * gVehNormalDeceleration), MidpointRounding.ToEven);
            // The acceleration for this vehicle type at its current speed is floored at gAccelMin,
            // so the divisions below never use a smaller value.
            veh_max_speed_accel = VehicleUnit.VehicleUnitUnit.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed);
            if (veh_max_speed_accel < gAccelMin)
                veh_max_speed_accel = gAccelMin;
            // Distance needed to accelerate from the entry speed to link speed. It is negative
            // when the entry speed is already above link speed.
            max_speed_dist = (int)Math.Round((link_max_speed * link_max_speed - veh_speed * veh_speed) / (10 * 2 * veh_max_speed_accel), MidpointRounding.ToEven);

            // The segment is long enough to accelerate, cruise at link speed and decelerate. The
            // cruise time is its remaining length × 10 / link speed. The acceleration and
            // deceleration times are each 20·d / (sum of end speeds). Example: a length of 100,
            // deceleration distance 20, acceleration distance 16, entry speed 30, link speed 50
            // and node speed 30 give 64×10/50 = 12.8 → 13, plus 320/80 + 400/80 = 9, for a total
            // of 22.
            if (time_to_stopbar >= normal_deceleration_dist + max_speed_dist)
            {
                normal_deceleration_turntraveltime = (int)Math.Round((time_to_stopbar - normal_deceleration_dist - max_speed_dist) * 10 / link_max_speed, MidpointRounding.ToEven);
                normal_deceleration_turntraveltime += (int)Math.Round((max_speed_dist * 2 * 10) / (link_max_speed + veh_speed) + (normal_deceleration_dist * 2 * 10) / (link_max_speed + speed_for_node), MidpointRounding.ToEven);
                mTimeToStopBar[veh_route_step] += normal_deceleration_turntraveltime;
                return;
            }

            // The segment is too short for the full profile and the entry is faster than the node
            // speed. It is timed as one linear slowdown at the average of the entry and node
            // speeds: 20·d / (v + vnode).
            if (veh_speed > speed_for_node)
            {
                normal_deceleration_turntraveltime = (int)Math.Round(10 * 2 * time_to_stopbar / (veh_speed + speed_for_node));
                mTimeToStopBar[veh_route_step] += normal_deceleration_turntraveltime;
                return;
            }

            // max_speed_dist is reused for the distance needed to accelerate only up to node
            // speed.
            max_speed_dist = (int)Math.Round((speed_for_node * speed_for_node - veh_speed * veh_speed) / (2 * 10 * veh_max_speed_accel), MidpointRounding.ToEven);

            // The vehicle cannot reach node speed within the segment. link_max_speed is reused as
            // the estimated peak speed. A first time comes from the average of the entry and node
            // speeds, and the peak becomes entry speed + time × acceleration, floored at the
            // acceleration value. The time is then recomputed twice from the average of the entry
            // speed and the refined peak.
            if (veh_speed < speed_for_node && time_to_stopbar <= max_speed_dist)
            {
                normal_deceleration_turntraveltime = (int)Math.Round(time_to_stopbar * 10 * 2 / (veh_speed + speed_for_node), MidpointRounding.ToEven);
                link_max_speed = veh_speed + normal_deceleration_turntraveltime * veh_max_speed_accel;
                if (link_max_speed < veh_max_speed_accel)
                    link_max_speed = veh_max_speed_accel;

                normal_deceleration_turntraveltime = (int)Math.Round(time_to_stopbar * 10 * 2 / (veh_speed + link_max_speed), MidpointRounding.ToEven);
                link_max_speed = veh_speed + normal_deceleration_turntraveltime * veh_max_speed_accel;
                if (link_max_speed < veh_max_speed_accel)
                    link_max_speed = veh_max_speed_accel;

                normal_deceleration_turntraveltime = (int)Math.Round(time_to_stopbar * 10 * 2 / (veh_speed + link_max_speed), MidpointRounding.ToEven);

                mTimeToStopBar[veh_route_step] += normal_deceleration_turntraveltime;
                return;
            }

            // In the remaining case the vehicle reaches node speed within the segment. The time
            // adds an acceleration term (vnode − v) / a to the time spent covering the rest of the
            // segment at node speed, which is 10 × (d − acceleration distance) / vnode.
            normal_deceleration_turntraveltime = (int)Math.Round((speed_for_node - veh_speed) / veh_max_speed_accel + (10 * ((time_to_stopbar) - (speed_for_node * speed_for_node - veh_speed * veh_speed) / (2 * 10 * veh_max_speed_accel))) / speed_for_node, MidpointRounding.ToEven);
            mTimeToStopBar[veh_route_step] += normal_deceleration_turntraveltime;
            return;
        }// UpdateTimeDistToStopBar

        /// <summary>
        /// Returns a speed cap for the next update. It is the lower of the previous maximum speed
        /// plus one acceleration increment and the limiting speed on the step-1 link. That link
        /// limit may be reduced further by the approach slowdown or by a node-path turn speed.
        /// </summary>
        private double CalcMaxVehSpeed()
        {
            LinkUnit.TLink link, next_link;
            double veh_max_speed_accel, link_speed;
            double dist_to_node;
            LaneCurveUnit.TNodePathCurve nodepath;

            next_link = (LinkUnit.TLink)(mVehRouteLinks[1]);
            // Remaining distance to the node at the end of the step-1 link. It exceeds the link
            // length while the vehicle is still on a node path, because mVehLinkDistance is
            // negative there.
            dist_to_node = next_link.mInputLinkLength - mVehLinkDistance;

            link_speed = mVehRouteLinksSpeed[1];
            // Only these five directions apply FindSlowingSpeed. Every other direction keeps the
            // plain link speed at this point.
            switch (mVehRouteDirections[1])
            {
                case DirectionEnum.NBL:
                case DirectionEnum.NBT:
                case DirectionEnum.NBR:
                case DirectionEnum.WBL:
                case DirectionEnum.WBR:
                    link_speed = Math.Min(link_speed, FindSlowingSpeed(mVehRouteTurnSpeed[1], dist_to_node));
                    break;
                default:
                    break;
            }

            // A negative link distance with a valid node path id means the vehicle is still on a
            // node path curve leading into this link's lane.
            if (mVehLinkDistance < 0 && mVehNodePathId >= 0)
            {
                nodepath = next_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId];
                // Only past the point where mVehLinkDistance is more negative than minus the
                // exit-to-lane-entry offset is the turn speed of the path's source approach link
                // applied. That link is looked up through the global net manager by node id and
                // approach slot.
                if (mVehLinkDistance < -nodepath.mNodePathExitToLaneEntry)
                {
                    link = (LinkUnit.TLink)(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[nodepath.mPathNodeId].mNodeLinks[nodepath.mSourceApproachId]);
                    link_speed = Math.Min(link_speed, link.GetTurnSpeed(nodepath.mCurveDirection, mDriverType));
                }
            }

            // The acceleration is looked up at the stored maximum speed, not the current speed,
            // and added to it before the cap is taken.
            veh_max_speed_accel = VehicleUnit.VehicleUnitUnit.gVehTypes.GetMaxSpeedAccel(mVehicleType, mMaxVehSpeed);
            return Math.Min(mMaxVehSpeed + veh_max_speed_accel, link_speed);
        }// CalcMaxVehSpeed
        
        // What this function does do is given a distance along the link in the simulation, should we switch lanes or not.  It's another influence on all of the functions
        // that we have to worry about and is in parallel with MandatoryChangeLaneDirection.
        private SIM_ChangeLaneDirection DesiredChangeLaneDirection(int dist)
        {
            // Returns NONE when there is no step-1 link, or when the current lane's positioning
            // distance is at most dist. For example, a positioning distance of 300 with dist 350
            // returns NONE. Otherwise a left neighbour with a smaller positioning distance wins
            // first, then a right neighbour with a smaller one. Failing both, lanes with zero
            // positioning distance set a direction, which a neighbour's larger stop-bar mandatory
            // distance can veto.
            SIM_ChangeLaneDirection ret_val;
            LinkUnit.TLink link;

            link = (LinkUnit.TLink)(mVehRouteLinks[1]);

            ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
            if (link == null || mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist <= dist)
                return ret_val;

            if (mCurLaneId > 0
                && ((mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositioningDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist)))
                ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
            else if (mCurLaneId < link.mLinkLanesNumberAtExit - 1
                && (mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositioningDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist))
                ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
            else
            {
                // The loop overwrites ret_val on every match, so the highest-index lane with zero
                // positioning distance decides. A lane lower than the current one gives LEFT; any
                // other gives RIGHT.
                for (int l = 0; l <= link.mLinkLanesNumberAtExit - 1; l++)
                {
                    if (mRouteChangeLaneDistances[1, l].mPositioningDist == 0)
                    {
                        if (l < mCurLaneId)
                            ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
                        else
                            ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                    }
                }

                // The chosen move is cancelled when the adjacent lane in that direction has a
                // larger stop-bar mandatory distance than the current lane.
                if (ret_val == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT)
                {
                    if ((mRouteChangeLaneDistances[1, mCurLaneId + 1].mStopBarMandatoryDist) > (mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist))
                        ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
                }
                else if (ret_val == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT
                         && mRouteChangeLaneDistances[1, mCurLaneId - 1].mStopBarMandatoryDist > mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist)
                    ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
            }

            return ret_val;
        }// DesiredChangeLaneDirection

        /// <summary>
        /// Returns the lowest-index lane whose stop-bar mandatory distance qualifies, clamped
        /// between the left storage lanes and the last non-right-storage lane. An out-of-range step
        /// or a missing link returns 0. When no lane qualifies, the result starts at 0 and is then
        /// clamped. Example: with 4 lanes, 1 left storage lane and 1 right storage lane, the result
        /// always lies in 1..2.
        /// </summary>
        private int FirstEntryLaneMandAllowed(int route_step)
        {
            int mand_allowed_first_entry_lane_id;
            LinkUnit.TLink link;
            int ln;

            if (route_step < 1 || route_step > MAX_VEH_ROUTE_STEP)
                return 0;

            link = (LinkUnit.TLink)mVehRouteLinks[route_step];
            if (link == null)
                return 0;

            mand_allowed_first_entry_lane_id = 0;
            // Returns the first lane (from the left) in the entry link that has a stop bar mandatory distance 
            // less than a specified distance.
            for (ln = 0; ln <= link.mLinkLanesNumberAtExit - 1; ln++)
            {
                // A lane qualifies if its distance is at most 0, or below the link length minus
                // gMinLaneChangeDist. For example, with a link length of 500 and
                // gMinLaneChangeDist of 100, a value of 350 qualifies but 450 does not.
                if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= 0 ||
                    mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist < link.mInputLinkLength - gMinLaneChangeDist)
                {
                    mand_allowed_first_entry_lane_id = ln;
                    break;
                }
            }
            // The lower clamp runs first and the upper clamp last, so the upper bound wins if the
            // storage lanes leave no valid range.
            if (mand_allowed_first_entry_lane_id < link.mLeftStorageLanesNum)
                mand_allowed_first_entry_lane_id = link.mLeftStorageLanesNum;
            if (mand_allowed_first_entry_lane_id > link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1)
                mand_allowed_first_entry_lane_id = link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1;
            return mand_allowed_first_entry_lane_id;
        }

        /// <summary>
        /// Lanes with zero or negative distances pass through unchanged. Positive distances on even
        /// lane indexes are raised by 5. For example, lane 2 with 120 returns 125, while lane 1
        /// with 120 returns 120.
        /// </summary>
        private int GetAdjustedStopBarMandatoryDist(int route_step, int lane_id)
        {
            int mand_dist = mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist;
            // mand_dist > 0 -mand_dist=0 is an indication that this lane directions is same as next link , no need to change lanes on this link
            if (mand_dist > 0 && lane_id % 2 == 0)
                mand_dist += 5;
            return mand_dist;
        }

        /// <summary>
        /// Mirror of FirstEntryLaneMandAllowed that scans from the highest lane index down. It
        /// defaults to the last lane when none qualifies and applies the same storage-lane clamps.
        /// </summary>
        private int LastEntryLaneMandAllowed(int route_step)
        {
            int mand_allowed_last_entry_lane_id;
            LinkUnit.TLink link;
            int ln;

            if (route_step < 1 || route_step > MAX_VEH_ROUTE_STEP)
                return 0;
            link = (LinkUnit.TLink)(mVehRouteLinks[route_step]);
            if (link == null)
                return 0;

            mand_allowed_last_entry_lane_id = link.mLinkLanesNumberAtExit - 1;
            // Returns the first lane (from the right) in the entry link that has a stop bar mandatory distance 
            // less than specified distance.
            for (ln = link.mLinkLanesNumberAtExit - 1; ln >= 0; ln--)
            {
                if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= 0 ||
                    mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist < link.mInputLinkLength - gMinLaneChangeDist)
                {
                    mand_allowed_last_entry_lane_id = ln;
                    break;
                }
            }
            if (mand_allowed_last_entry_lane_id < link.mLeftStorageLanesNum)
                mand_allowed_last_entry_lane_id = link.mLeftStorageLanesNum;
            if (mand_allowed_last_entry_lane_id > link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1)
                mand_allowed_last_entry_lane_id = link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1;

            return mand_allowed_last_entry_lane_id;
        }

        // What this function does do is given a distance along the link in the simulation, should we switch lanes or not.  
        // It's another influence on all of the functions that we have to worry about and is in parallel with DesiredChangeLaneDirection.
        private SIM_ChangeLaneDirection MandatoryChangeLaneDirection(int dist)
        {
            // Returns NONE when there is no step-1 link, or when dist is at least the current
            // lane's mPositMandDist. A lane with zero stop-bar mandatory distance needs no change.
            // From such a lane the vehicle moves only toward a neighbour that also needs none and
            // has a smaller mPositMandDist. Otherwise it moves toward a neighbour whose stop-bar
            // mandatory distance is at most the current one. In both cases left is tested before
            // right.
            SIM_ChangeLaneDirection ret_val;
            LinkUnit.TLink link;

            link = (LinkUnit.TLink)(mVehRouteLinks[1]);
            ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
            if (link == null || dist >= mRouteChangeLaneDistances[1, mCurLaneId].mPositMandDist)
                return ret_val;

            if (RouteLaneNeedsNoLaneChange(1, mCurLaneId))
            {
                if (mCurLaneId > 0 && RouteLaneNeedsNoLaneChange(1, mCurLaneId - 1)
                    && mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositMandDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositMandDist)
                {
                    ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
                    // Once left is chosen, right still overrides it when the right lane's
                    // mPositMandDist is smaller than the left lane's. In this override, the right
                    // lane is not tested for needing no lane change.
                    if (mCurLaneId < link.mLinkLanesNumberAtExit - 1 && mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositMandDist < mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositMandDist)
                        ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                }
                else if (mCurLaneId < link.mLinkLanesNumberAtExit - 1 && RouteLaneNeedsNoLaneChange(1, mCurLaneId + 1)
                    && mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositMandDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositMandDist)
                    ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
            }
            else      // this lane needs a lane change
            {
                if (mCurLaneId > 0 && mRouteChangeLaneDistances[1, mCurLaneId - 1].mStopBarMandatoryDist <= mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist)
                {
                    ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
                    // Right overrides left only when its stop-bar mandatory distance is strictly
                    // smaller than the left lane's. For example, current 200, left 150 and right
                    // 100 gives RIGHT.
                    if (mCurLaneId < link.mLinkLanesNumberAtExit - 1 && mRouteChangeLaneDistances[1, mCurLaneId + 1].mStopBarMandatoryDist < mRouteChangeLaneDistances[1, mCurLaneId - 1].mStopBarMandatoryDist)
                        ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                }
                else if (mCurLaneId < link.mLinkLanesNumberAtExit - 1 && mRouteChangeLaneDistances[1, mCurLaneId + 1].mStopBarMandatoryDist <= mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist)
                {
                    ret_val = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                }
            }

            return ret_val;
        }// MandatoryChangeLaneDirection

        /// <summary>
        /// Returns the highest-index lane whose positioning distance is below the link length. It
        /// falls back to the last lane when none is, and to 0 for an out-of-range step or a missing
        /// link.
        /// </summary>
        private int MaxLaneAllowingPositioningDist(int route_step)
        {
            double dist_to_source_node;
            int max_allowed_lane_id;
            LinkUnit.TLink link;
            int ln;

            if (route_step < 1 || route_step > MAX_VEH_ROUTE_STEP)
                return 0;

            link = (LinkUnit.TLink)(mVehRouteLinks[route_step]);
            if (link == null)
                return 0;

            dist_to_source_node = link.mInputLinkLength;
            // The length is floored at 1, so on a very short link a lane with zero positioning
            // distance (0 < 1) still qualifies.
            if (dist_to_source_node < 1)
                dist_to_source_node = 1;

            max_allowed_lane_id = link.mLinkLanesNumberAtExit - 1;
            // Returns the first lane (from the right) in the entry link that has a positioning dist
            // less than the link length.
            for (ln = link.mLinkLanesNumberAtExit - 1; ln >= 0; ln--)
            {
                if (mRouteChangeLaneDistances[route_step, ln].mPositioningDist < dist_to_source_node)
                    return ln;
            }
            return max_allowed_lane_id;
        }

        /// <summary>
        /// Lowest-index counterpart of MaxLaneAllowingPositioningDist. It falls back to lane 0 when
        /// no lane's positioning distance is below the link length.
        /// </summary>
        private int MinLaneAllowingPositioningDist(int route_step)
        {
            double dist_to_source_node;
            int min_allowed_lane_id;
            LinkUnit.TLink link;
            int ln;

            if (route_step < 1 || route_step > MAX_VEH_ROUTE_STEP)
                return 0;

            link = (LinkUnit.TLink)(mVehRouteLinks[route_step]);
            if (link == null)
                return 0;

            dist_to_source_node = link.mInputLinkLength;
            if (dist_to_source_node < 1)
                dist_to_source_node = 1;

            min_allowed_lane_id = 0;
            // Returns the first lane (from the left) in the entry link that has a positioning dist
            // less than the link length.
            for (ln = 0; ln <= link.mLinkLanesNumberAtExit - 1; ln++)
            {
                if (mRouteChangeLaneDistances[route_step, ln].mPositioningDist < dist_to_source_node)
                    return ln;
            }
            return min_allowed_lane_id;
        }

        /// <summary>
        /// Scans from the highest lane index down and returns at once the first lane with a
        /// stop-bar mandatory distance of at most 1. Otherwise it returns the lane with the
        /// smallest distance, and because of the &lt;= test, ties go to the lower index. For
        /// example, values [30,20,20,40] return lane 1. No range check is made on route_step.
        /// </summary>
        public int MinMandatoryDistanceMaxLaneId(int route_step)
        {
            int d, d1, ln;
            int max_mand_d_lane_id;
            LinkUnit.TLink link;

            max_mand_d_lane_id = 0;
            link = (LinkUnit.TLink)(mVehRouteLinks[route_step]);
            if (link != null)
            {
                d = 1;
                d1 = mRouteChangeLaneDistances[route_step, 0].mStopBarMandatoryDist;
                for (ln = link.mLinkLanesNumberAtExit - 1; ln >= 0; ln--)
                {
                    if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= d)
                    {
                        max_mand_d_lane_id = ln;
                        break;
                    }
                    else if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= d1)
                    {
                        d1 = mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist;
                        max_mand_d_lane_id = ln;
                    }
                }
            }
            return max_mand_d_lane_id;
        }// MinMandatoryDistanceMaxLaneId

        /// <summary>
        /// Scans upward and returns the first lane with a stop-bar mandatory distance of at most 1.
        /// Otherwise the &lt;= test keeps the last lane matching the running minimum, so ties go to
        /// the higher index. For example, values [30,20,20,40] return lane 2 here, where
        /// MinMandatoryDistanceMaxLaneId returns lane 1.
        /// </summary>
        public int MinMandatoryDistanceMinLaneId(int route_step)
        {
            int d, d1, ln;
            int min_mand_d_lane_id;
            LinkUnit.TLink link;

            min_mand_d_lane_id = 0;
            link = (LinkUnit.TLink)(mVehRouteLinks[route_step]);
            if (link != null)
            {
                d = 1;
                d1 = mRouteChangeLaneDistances[route_step, 0].mStopBarMandatoryDist;
                for (ln = 0; ln <= link.mLinkLanesNumberAtExit - 1; ln++)
                {
                    if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= d)
                    {
                        min_mand_d_lane_id = ln;
                        break;
                    }
                    else if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= d1)
                    {
                        d1 = mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist;
                        min_mand_d_lane_id = ln;
                    }
                }
            }
            return min_mand_d_lane_id;
        }// MinMandatoryDistanceMinLaneId


        //argument : ln - lane we want to enter ,  
        //         - dist - distance in traffic simulation instant 
        //         - bMand - indicate this is Mandatory check or Desired check
        private bool okToEnter(int ln, double dist, bool bMand)
        {
            // Returns false when there is no step-1 link, or when the lane has a storage length
            // and dist lies beyond it (storage 80, dist 100 gives false). It also returns false
            // when the lane's mandatory or positioning distance, chosen by bMand, exceeds dist.
            // Equal values are allowed.
            LinkUnit.TLink link = (LinkUnit.TLink)mVehRouteLinks[1];
            if (link == null)
                return false;

            if (link.mLanes[ln].mLaneStorageLength > 0 && dist > link.mLanes[ln].mLaneStorageLength)
                return false;

            if (bMand)
            {
                if (mRouteChangeLaneDistances[1, ln].mStopBarMandatoryDist > dist)
                    return false;
            }
            else
            {
                if (mRouteChangeLaneDistances[1, ln].mPositioningDist > dist)
                    return false;
            }

            return true;
        }// okToEnter


        /// <summary>
        /// A negative dir tests only the left neighbour and a positive dir only the right. A dir of
        /// 0 tests both and returns true if either passes. bDesire selects the positioning distance
        /// over mPositMandDist, and the comparison with dist is strict.
        /// </summary>
        private bool OptionalLaneChangeIsAllowed(int dir, double dist, bool bDesire)
        {
            bool ret_value;
            LinkUnit.TLink link;

            ret_value = false;
            link = (LinkUnit.TLink)(mVehRouteLinks[1]);
            if (link == null)
                return ret_value;

            if (dir <= 0 && mCurLaneId > 0)
            {
                if (bDesire)
                {
                    if (mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositioningDist < dist)
                        ret_value = true;
                }
                else
                {
                    if (mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositMandDist < dist)
                        ret_value = true;
                }
            }

            if (dir >= 0 && mCurLaneId < link.mLinkLanesNumberAtExit - 1)
            {
                if (bDesire)
                {
                    if (mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositioningDist < dist)
                        ret_value = true;
                }
                else
                {
                    if (mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositMandDist < dist)
                        ret_value = true;
                }
            }

            return ret_value;
        }// OptionalLaneChangeIsAllowed

        /// <summary>
        /// Only an exact zero counts, so negative stop-bar mandatory distances report that a change
        /// is needed.
        /// </summary>
        private bool RouteLaneNeedsNoLaneChange(int route_step, int ln)
        {
            return mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist == 0;
        }


        // This sets the vehicle flags for an anticipatory or optional lane change to get a vehicle into the proper lane.
        private bool StartAnticipitoryLaneChange(double s)
        {
            // Returns false on every path. Its effect comes from the bits set in mNewVehFlags and
            // from mOLC_Requested. s is the distance given to the direction and permission
            // helpers. A desired direction from DesiredChangeLaneDirection takes precedence. Only
            // without one is an optional change based on queue lengths considered.
            bool ret_value;
            SIM_ChangeLaneDirection desired_lane_chg;
            double look_ahead_dist;
            int yield_on;
            // Indexed by lane id and filled by CountVehsAhead for the current lane and its two
            // neighbours.
            int[] veh_ahead = new int[SIM_MAX_LANE_ID + 1];
            LinkUnit.TLink link;

            ret_value = false;
            if (s < gMinLaneChangeDistAllow)
                return ret_value;

            // The method stops early only when s is below both the distance covered in
            // gMinLaneChangeTime at the new speed and the hard-braking distance v² / (20 ×
            // gVehHardDeceleration).
            if (s < gMinLaneChangeTime * mNewVehSpeed / 10 && s < mNewVehSpeed * mNewVehSpeed / (20 * gVehHardDeceleration))
                return ret_value;

            yield_on = VehicleUnit.VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].mQueueDiffForMandatLaneChange;
            link = (LinkUnit.TLink)(mVehRouteLinks[1]);
            // The look-ahead window runs from the vehicle's position to 5 × the step-1 link speed
            // beyond it.
            look_ahead_dist = mVehLinkDistance + mVehRouteLinksSpeed[1] * (5);    // current dist ahead to look ahead dist
            CountVehsAhead(ref veh_ahead, mCurLaneId - 1, mCurLaneId + 1, mVehLinkDistance, look_ahead_dist, 1);

            desired_lane_chg = DesiredChangeLaneDirection((int)Math.Round(s, MidpointRounding.ToEven));
            if (desired_lane_chg != SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE)
            {
                if (desired_lane_chg == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT)
                {
                    // Merge left unless the left queue exceeds the current one by more than
                    // yield_on. For example, left 6, yield 2 and current 4 gives 4 ≤ 4, so the
                    // merge can proceed.
                    if (veh_ahead[mCurLaneId - 1] - yield_on <= veh_ahead[mCurLaneId])
                    {
                        int position_dist = mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist;
                        // Flags are set only once the vehicle has passed link length minus the
                        // current lane's positioning distance. For example, with a link length of
                        // 400 and a positioning distance of 150, this means beyond 250.
                        if (mVehLinkDistance > link.mInputLinkLength - position_dist)
                        {
                            // The opposite signal and merge bits are cleared before setting this
                            // side, so both directions are never flagged together by this branch.
                            mNewVehFlags &= (eVehFlags)~(eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_MERGE_RIGHT);
                            mNewVehFlags |= eVehFlags.VF_LEFT_SIG | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_ANTIC;
                        }
                    }
                }
                else if (veh_ahead[mCurLaneId + 1] - yield_on <= veh_ahead[mCurLaneId])
                {
                    int position_dist = mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist;
                    if (mVehLinkDistance > link.mInputLinkLength - position_dist)
                    {
                        mNewVehFlags &= (eVehFlags)~(eVehFlags.VF_LEFT_SIG | eVehFlags.VF_MERGE_LEFT);
                        mNewVehFlags |= eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_ANTIC;
                    }
                }
            }
            else if (OptionalLaneChangeIsAllowed(0, s, false)
              && mOptionalLaneChangeTimer <= 0)
            {
                DirectionEnum curr_dir = mVehRouteDirections[1];
                int default_yield_on = VehicleUnitUnit.gVehTypes.mDriverTypes[mDriverType].mQueueDiffForDesiredLaneChange;
                // The next node is found through the network as the node adjacent to the current
                // node along the current link.
                int next_Id = ((TCNetwork)(object)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).NetNode(mCurNodeId).GetAdjacentNodeId(mCurLinkId);
                // The test reduces to: the next node is an intersection or bend, or s exceeds the
                // hard-braking distance at gEfficientSpeed.
                if ((((TCNetwork)(object)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).NetNode(next_Id).IsIntersectionOrBend()) ||
                    !((TCNetwork)(object)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).NetNode(next_Id).IsIntersectionOrBend() &&
                    s > gEfficientSpeed * gEfficientSpeed / (20 * gVehHardDeceleration))
                {
                    if (OptionalLaneChangeIsAllowed(-1, s, true))
                    {
                        // Merge left only if the current queue is longer than the left queue by
                        // more than default_yield_on, and the left lane serves the route's
                        // direction. For example, current 5, left 2 and yield 2 gives 5 > 4.
                        if ((veh_ahead[mCurLaneId] > veh_ahead[mCurLaneId - 1] + default_yield_on)
                            && link.mLanes[mCurLaneId - 1].mLaneDirectionsSet.Contains(curr_dir))
                        {
                            mNewVehFlags |= eVehFlags.VF_LEFT_SIG | eVehFlags.VF_MERGE_LEFT;
                        }
                    }
                    else if (OptionalLaneChangeIsAllowed(-1, s, false))
                    {
                        if ((veh_ahead[mCurLaneId] > veh_ahead[mCurLaneId - 1] + default_yield_on)
                            && link.mLanes[mCurLaneId - 1].mLaneDirectionsSet.Contains(curr_dir))
                        {
                            mNewVehFlags |= eVehFlags.VF_LEFT_SIG | eVehFlags.VF_MERGE_LEFT;
                        }
                    }

                    // The right side is tried only when no left merge bit is set, including a bit
                    // already present in mNewVehFlags before this call.
                    if ((mNewVehFlags & eVehFlags.VF_MERGE_LEFT) != eVehFlags.VF_MERGE_LEFT)
                    {
                        if (OptionalLaneChangeIsAllowed(1, s, true))
                        {
                            if ((veh_ahead[mCurLaneId] > veh_ahead[mCurLaneId + 1] + default_yield_on)
                                && (link.mLanes[mCurLaneId + 1].mLaneDirectionsSet.Contains(curr_dir)))
                            {
                                mNewVehFlags |= eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_MERGE_RIGHT;
                            }
                            else // Aggressive drivers switch into the whichever queue is the shortest.
                              if (mDriverType <= VehicleUnitUnit.AGGRESSIVE_DRIVER_TYPE
                                && veh_ahead[mCurLaneId] > veh_ahead[mCurLaneId + 1]
                                && (link.mLanes[mCurLaneId + 1].mLaneDirectionsSet.Contains(curr_dir)))
                            {
                                mNewVehFlags |= eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_MERGE_RIGHT;
                            }
                        }
                        else if (OptionalLaneChangeIsAllowed(1, s, false))
                        {
                            if ((veh_ahead[mCurLaneId] > veh_ahead[mCurLaneId + 1] + default_yield_on)
                                && (link.mLanes[mCurLaneId + 1].mLaneDirectionsSet.Contains(curr_dir)))
                            {
                                mNewVehFlags |= eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_MERGE_RIGHT;
                            }
                        }
                    }
                    // The optional request is raised whenever either merge bit is on, including
                    // bits already set before the call.
                    if (((mNewVehFlags & eVehFlags.VF_MERGE_RIGHT) == eVehFlags.VF_MERGE_RIGHT) ||
                        ((mNewVehFlags & eVehFlags.VF_MERGE_LEFT) == eVehFlags.VF_MERGE_LEFT))
                    {
                        mOLC_Requested = true;
                    }
                }
            }
            return ret_value;
        }//StartAnticipitoryLaneChange


        /// <summary>
        /// True only for a vehicle slower than gStopMovingSpeed with a valid lane. It is then true
        /// if it is within gYieldApproveDist10 of the link end. Otherwise a queued or stopped
        /// neighbour must sit close ahead of it.
        /// </summary>
        private bool VehInQueue()
        {
            SIM_NeighborVehType veh_type;
            bool ret_value;
            LinkUnit.TLink link;

            ret_value = false;
            link = (LinkUnit.TLink)(mVehRouteLinks[1]);
            if (mNewVehSpeed < gStopMovingSpeed && mCurLaneId >= 0)
            {
                if (link.mInputLinkLength - mVehLinkDistance < gYieldApproveDist10)
                    ret_value = true;
                else
                {
                    // Visits every enum value from SIM_VEH_AHEAD through SIM_VEH_AT_LANE_END2, so
                    // this relies on the enum's declared order.
                    for (veh_type = SIM_NeighborVehType.SIM_VEH_AHEAD; veh_type <= SIM_NeighborVehType.SIM_VEH_AT_LANE_END2; veh_type++)
                    {
                        if (mRouteNeighborVehs[1][(int)veh_type] != null
                            && ((((TVehicle)(mRouteNeighborVehs[1][(int)veh_type])).mVehFlags & eVehFlags.VF_LN_QUEUE) == eVehFlags.VF_LN_QUEUE
                                || (((TVehicle)(mRouteNeighborVehs[1][(int)veh_type])).mVehSpeed == 0)))
                        {
                            // A neighbour that is only stopped, not queue-flagged, counts only
                            // when the vehicle is not on a TNodeRTPathCurve node path.
                            if ((((TVehicle)(mRouteNeighborVehs[1][(int)veh_type])).mVehFlags & eVehFlags.VF_LN_QUEUE) == eVehFlags.VF_LN_QUEUE ||
                                 mVehNodePathId < 0 || !(link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is LaneCurveUnit.TNodeRTPathCurve))
                            {
                                // Gap test: the neighbour's distance minus its length minus
                                // typLength must not exceed the vehicle's own distance. For
                                // example, 120 − 15 − 7 = 98 ≤ 100 gives true.
                                if (((TVehicle)(mRouteNeighborVehs[1][(int)veh_type])).mVehLinkDistance -
                                    ((TVehicle)(mRouteNeighborVehs[1][(int)veh_type])).mVehLength - typLength <= mVehLinkDistance)
                                {
                                    ret_value = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return ret_value;

        }// VehInQueue
    }// TVehicle
}  // VehiceUnit
