/*
 * Steps one simulated vehicle through time and saves or restores its state as traffic history
 * records. Simulate and TryToEnter start by copying the current m* fields into the mNew* fields
 * and then build next-step values there. UpdateGapTimes refreshes per-route-step stop-bar times,
 * neighbor vehicles and list entries, and it reads the per-step approval bits in mVehFlags that
 * CondApproveVeh and UnApprove change. SaveCurVehPositionToPrevious snapshots the current state
 * into mPrev* fields, which the acceleration and history code then compare against.
 * WriteVehHistoryRecord and ReadVehHistoryRecord use the same link and position record layout, and
 * the initial-state pair does the same for the previous link and neighbor vehicles.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.Constants;

using SynchroStudio.SimTraffic.Models;
using SynchroStudio.Common.SupportClasses;

using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    public partial class TVehicle
    {
        #region TryToEnter(bool traffic) -- Transfer V12 prng to .NET

        /// <summary>
        /// Tries to move the vehicle onto a lane at the exit end of the route-step-1 link. The lane
        /// tried is the first one, from lane 0 upward, that passes okToEnter, leaves room behind
        /// any neighbor, clears the headway test and is accepted by CanEnterLink. Returns true and
        /// commits the mNew* fields for that lane, or returns false after storing the current speed
        /// in mMaxVehSpeed.
        /// </summary>
        public bool TryToEnter(bool traffic)
        {
            bool res;
            TLink link;
            bool RequiredStopTime;
            TVehicle[] neighborVehs = new TVehicle[4];
            TVehicle neighborVeh;
            double stop_dist = 0;
            int laneID;
            int num_enter_lanes;
            int first_enter_lane_id;
            int last_enter_lane_id;
            double stop_speed;
            double neighborVehDist;
            double headway;
            int adjustment;
            bool dc_okay;
            double OrigTurnSpeed;
            res = false;
            link = (TLink)mVehRouteLinks[1];
            // The original speed is kept because mVehSpeed is overwritten with each candidate
            // lane's stop_speed before CanEnterLink is called.
            OrigTurnSpeed = mVehSpeed;
            // Seeds all next-step fields with the current values, so a false result still leaves a
            // complete next state behind.
            mNewLaneId = mCurLaneId;
            mNewVehSpeed = mVehSpeed;
            mNewNodeId = mCurNodeId;
            mNewLinkId = mCurLinkId;
            mNewLaneOffset = mVehLaneOffset;
            mNewLinkDistance = mVehLinkDistance;
            mNewVehFlags = mVehFlags;

            // A green-react time that is zero or lies in the future is reset to now, so the
            // elapsed-time test below starts counting from this call.
            if (mGreenReact > NetManagerHelper.gNetManager.NetworkTime() || mGreenReact == 0)
            {
                mGreenReact = NetManagerHelper.gNetManager.NetworkTime();
            }
            if (traffic)
            {
                RequiredStopTime = true;
            }
            else
            {
                // Without traffic, a stop is only required once more than 40 time units have
                // passed since mGreenReact. For example, a mGreenReact of 100 at network time 141
                // gives true.
                RequiredStopTime = (NetManagerHelper.gNetManager.NetworkTime() - mGreenReact) > 40;
            }

            // A vehicle with no lane yet (-1) checks against the whole input link length, and one
            // already on a lane checks against half of it.
            if (mCurLaneId == -1)
            {
                stop_dist = link.Geometry.InputLinkLength;
            }
            else
            {
                stop_dist = link.Geometry.InputLinkLength / 2.0;
            }

            num_enter_lanes = 0;
            first_enter_lane_id = -1;
            last_enter_lane_id = 0;
            laneID = 0;

            // The first pass counts the lanes that pass okToEnter and records the lowest and
            // highest of them, so the lane preference below can be computed before any lane is
            // tried.
            while (laneID <= link.Geometry.LinkLanesNumberAtExit - 1)
            {
                if (okToEnter(laneID, stop_dist, RequiredStopTime))
                {
                    num_enter_lanes = num_enter_lanes + 1;
                    if (first_enter_lane_id < 0) first_enter_lane_id = laneID;
                    last_enter_lane_id = laneID;
                }
                laneID = laneID + 1;
            }

            for (laneID = 0; laneID <= link.Geometry.LinkLanesNumberAtExit - 1; laneID++)
            {
                if (okToEnter(laneID, stop_dist, RequiredStopTime))
                {
                    // Fills neighborVehs with the vehicles around this one in the candidate lane,
                    // starting from its current link distance.
                    link.GetLinkVehicleAhead(ref neighborVehs,
                        laneID, mVehLinkDistance,
                        2147483647.0,
                        mVehicleId,
                        null, false, -1, 0.0);

                    stop_speed = OrigTurnSpeed;

                    // Distance to the stop point of this lane, measured as link length minus the
                    // mandatory stop-bar distance for route step 1.
                    stop_dist = link.Geometry.InputLinkLength - GetAdjustedStopBarMandatoryDist(1, laneID);

                    if (stop_dist < mVehLinkDistance)
                    {
                        stop_dist = mVehLinkDistance + 1; // make sure our speed comes
                                                          //  out positive
                    }

                    // The speed from which the vehicle can still stop in the remaining distance at
                    // normal deceleration, v = sqrt(20·decel·d). For example, a deceleration of 5
                    // with 10 units left gives sqrt(1000) ≈ 31.6.
                    neighborVehDist = Math.Sqrt(20.0 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration * (stop_dist - mVehLinkDistance));

                    stop_speed = Math.Min(stop_speed, neighborVehDist);

                    // The lane speed is held between the stopping speed above and the minimum
                    // moving speed, so a vehicle never enters the lane at a crawl.
                    stop_speed = Math.Max(stop_speed, SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed);

                    // This sentinel is compared against the same value at the test below. It shows
                    // whether any neighbor lowered the free distance.
                    neighborVehDist = 1879048192.0;
                    dc_okay = true;

                    for (SIM_NeighborVehType neighborVehIdx = SIM_NeighborVehType.SIM_VEH_AHEAD; neighborVehIdx <= SIM_NeighborVehType.SIM_VEH_LEFT; neighborVehIdx++)
                    {
                        if (neighborVehs[(int)neighborVehIdx] != null)
                        {
                            neighborVeh = neighborVehs[(int)neighborVehIdx];
                            // If a neighbor's rear, less the required interval between vehicles,
                            // lies behind this vehicle, the lane is rejected outright and no speed
                            // is tried.
                            if (neighborVeh.mVehLinkDistance - neighborVeh.mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 < mVehLinkDistance)
                            {
                                dc_okay = false;
                                break;
                            }

                            // Each neighbor caps the entry speed at its own speed, still no lower
                            // than the minimum moving speed. The free distance becomes the nearest
                            // neighbor rear less the interval.
                            stop_speed = Math.Min(stop_speed, neighborVeh.mVehSpeed);
                            stop_speed = Math.Max(stop_speed, SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed);
                            neighborVehDist = Math.Min(neighborVehDist, neighborVeh.mVehLinkDistance - neighborVeh.mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10);
                        }
                    }

                    if (dc_okay)
                    {
                        // The headway check runs only when a neighbor was found. An empty lane
                        // goes straight to CanEnterLink.
                        if (neighborVehDist < 1879048192.0)
                        {
                            headway = GetHeadway(stop_speed, mDriverType, mHWFactor);

                            adjustment = 0;
                            // penalize non closest lane choices.

                            if (num_enter_lanes > 1)
                            {
                                // The preferred lane is first + round(driverType·(last−first)/10),
                                // with ties rounded to even. For example, driver type 7 with lanes
                                // 0..3 gives round(2.1) = 2, so lane 2 gets −2. The other lanes
                                // get +8 when the driver type is at most 3 and +4 otherwise.
                                if ((int)Math.Round(mDriverType * (last_enter_lane_id - first_enter_lane_id) / 10.0, MidpointRounding.ToEven) + first_enter_lane_id == laneID)
                                {
                                    adjustment = -2; // try to prefer closest lane option
                                }
                                else if (mDriverType <= 3)
                                {
                                    adjustment = 8;
                                }
                                else
                                {
                                    adjustment = 4;
                                }
                            }

                            // The lane is skipped when the free gap is shorter than
                            // speed·(headway−20+adjustment)/100. For example, a speed of 30, a
                            // headway of 25 and an adjustment of 4 need a gap of at least 2.7.
                            if (neighborVehDist - mVehLinkDistance < stop_speed * ((headway - 20) + adjustment) / 100.0)
                            {
                                continue;
                            }
                        }

                        mVehSpeed = stop_speed;

                        // CanEnterLink is judged at the candidate speed, because mVehSpeed was
                        // just set to it, and is allowed maximum deceleration.
                        res = CanEnterLink(laneID, SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration, false, true);

                        if (res)
                        {
                            // On success the chosen lane and candidate speed become the next
                            // state. Node, link, offset, distance and flags keep their current
                            // values.
                            mNewVehSpeed = mVehSpeed;
                            mNewLaneId = laneID;
                            mNewNodeId = mCurNodeId;
                            mNewLinkId = mCurLinkId;
                            mNewLaneOffset = mVehLaneOffset;
                            mNewLinkDistance = mVehLinkDistance;
                            mNewVehFlags = mVehFlags;

                            // kinematic condition is met if we got this far

                            return res;
                        }
                    }
                }
            }

            // At this point mVehSpeed may hold the stop_speed of the last lane passed to
            // CanEnterLink rather than the original speed.
            mMaxVehSpeed = mVehSpeed;
            return res;
        }

        #endregion

        #region computeInternals() -- Transfer V12 prng to .NET

        /// <summary>
        /// Rebuilds the cached route-step links for every step from 1 to MAX_VEH_ROUTE_STEP and
        /// then the route requirements. When the vehicle sits on an entry node path, it also
        /// recomputes mOrigTurnSpeed for that path.
        /// </summary>
        public void computeInternals()
        {
            TLink link;
            TLink fromLink;
            int laneID = 0;
            // Only lane, link and node are reset to the current values here. The other next-step
            // fields are left as they were.
            mNewLaneId = mCurLaneId;
            mNewLinkId = mCurLinkId;
            mNewNodeId = mCurNodeId;

            laneID = 1;
            while (laneID <= CommonConstants.MAX_VEH_ROUTE_STEP)
            {
                AssignRouteStepLink(laneID);
                laneID = laneID + 1;
            }

            UpdateRouteRequirements();

            if (mVehNodePathId >= 0)
            {
                link = (TLink)mVehRouteLinks[1];

                // The node path's node id and source approach id pick out the upstream link the
                // path comes from. That link then supplies the turn speed for the path's curve
                // direction and this driver type.
                fromLink = NetManagerHelper.gNetManager.mNodes[link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.PathNodeId].mNodeLinks[link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.SourceApproachId];


                mOrigTurnSpeed = fromLink.GetTurnSpeed(link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.CurveDirection, mDriverType);
            }
        }

        #endregion

        #region CondApproveVeh(Int32 veh_route_step)

        /// <summary>
        /// Marks one route step as conditionally approved instead of fully approved, and clears
        /// both approval bits for every later step up to MAX_ROUTE_STEPS_TO_APROVE. A step above
        /// that limit changes nothing.
        /// </summary>
        public void CondApproveVeh(int veh_route_step)
        {
            if (veh_route_step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return;
            }

            // The full-approval bit is cleared first so that the step carries only the conditional
            // bit.
            mVehFlags &= ~GraphicsConstants.ROUTE_STEP_APPROVED[veh_route_step];
            mVehFlags |= GraphicsConstants.ROUTE_STEP_COND_APPROVED[veh_route_step];
            if (veh_route_step < GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
            {
                // Approvals for later steps depend on this one, so they are all cleared. For
                // example, with step 1 and a limit of 3, steps 2 and 3 lose both bits.
                for (int i = veh_route_step + 1; i <= GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE; i++)
                {
                    mVehFlags &= ~GraphicsConstants.ROUTE_STEP_APPROVED[i];
                    mVehFlags &= ~GraphicsConstants.ROUTE_STEP_COND_APPROVED[i];
                }
            }
        }

        #endregion

        #region SaveCurVehPositionToPrevious() -- Transfer V12 prng to .NET

        /// <summary>
        /// Copies the current position, route choice and speed into the mPrev* fields.
        /// GetUnitVehAccel and GetVehicle3DRecord derive acceleration from mPrevVehSpeed, and
        /// WriteVehHistoryRecord compares mPrevNodeId with mCurNodeId to detect start and removal.
        /// </summary>
        public void SaveCurVehPositionToPrevious()
        {
            mPrevNodeId = mCurNodeId;
            mPrevLinkId = mCurLinkId;
            mPrevLaneId = mCurLaneId;

            mPrevDestLanesChoiceIndex = mDestLanesChoiceIndex;
            mPrevCurveId = mVehNodePathId;
            mPrevDistance10 = mVehLinkDistance;
            mPrevRouteDirection = mVehRouteDirections[1];
            mPrevLaneOffset = mVehLaneOffset;

            mPrevVehSpeed = mVehSpeed;
        }

        #endregion

        #region Simulate() -- Transfer V12 prng to .NET

        /// <summary>
        /// Advances the vehicle one time step. It changes lane, accelerates within the link speed,
        /// moves along the link, updates the brake, queue and approval flags, and hands off to
        /// MoveToNewLink once the vehicle passes the path curve entry. A vehicle with node 0 or a
        /// negative lane is not simulated.
        /// </summary>
        public void Simulate()
        {
            double accel;
            double newVehSpeed;

            TLink link;

            if (mCurNodeId == 0)
            {
                return;
            }

            if (mCurLaneId < 0)
            {
                return;
            }

            // Initialize new values based on old values.
            mNewNodeId = mCurNodeId;
            mNewLinkId = mCurLinkId;
            mNewLaneId = mCurLaneId;
            mNewVehSpeed = mVehSpeed;
            mNewLaneOffset = mVehLaneOffset;
            mNewLinkDistance = mVehLinkDistance;
            mNewVehFlags = mVehFlags;

            // Direction values above 6 are handled the same way as the "no route" case in the
            // comment below.
            if ((byte)mVehRouteDirections[1] > 6)
            {
                // by setting in a vehicle with no route, it is treated/approximated as movement approved to
                // look like a thru vehicle on the downstream link.
                mNewVehFlags |= GraphicsConstants.ROUTE_STEP_APPROVED[1];
            }

            // we need to save this here incase the lane change changes the link
            link = (TLink)mVehRouteLinks[1];

            MakeLaneChange();

            if (mVehSpeed < 0.0)
            {
                mVehSpeed = 0.0;
            }

            // The acceleration comes from the vehicle type's maximum acceleration at the current
            // speed, and SpeedForLink then limits the result for route step 1.
            accel = GraphicsConstants.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed);

            newVehSpeed = mVehSpeed + accel;
            mNewVehSpeed = SpeedForLink(1, newVehSpeed);

            // Speeds under 0.1 are snapped to zero, both for the new and the current speed, so the
            // stop tests below see exact zeros.
            if (mNewVehSpeed < 0.1)
            {
                mNewVehSpeed = 0.0;
            }

            if (mVehSpeed < 0.1)
            {
                mVehSpeed = 0.0;
            }

            if (!mWait_RT_Stopbar)
            {
                // The distance grows by the average of the old and new speeds, divided by 10. For
                // example, speeds of 10 and 12 add 1.1. A vehicle waiting at the stop bar for a
                // right turn does not move.
                mNewLinkDistance = mVehLinkDistance + ((mVehSpeed + mNewVehSpeed) / 20.0);

                // if we get pushed off of the RTI_Path, clear our minimal dist penalteis to behave normally now that we're back on the link
                if (mRTI_Approve_No_Conflict && !VehOnRTI(mVehLinkDistance))
                {
                    mRTI_Approve_No_Conflict = false;
                }
            }

            // remove the conditional approval if the vehicle has stopped
            if (RouteStepIsNewCondApproved(1) && mNewVehSpeed == 0.0)
            {
                mNewVehFlags &= ~GraphicsConstants.ROUTE_STEP_COND_APPROVED[1];
            }

            // The brake flag is set when speed drops by more than half the normal deceleration in
            // one step, or falls below the minimum moving speed. Otherwise it is cleared.
            if (mNewVehSpeed < mVehSpeed - (SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration / 2) ||
                mNewVehSpeed < SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed)
            {
                mNewVehFlags |= eVehFlags.VF_BREAK;
            }
            else
            {
                mNewVehFlags &= ~eVehFlags.VF_BREAK;
            }

            if (SimSchedulerModel.gScheduler.bRecording)
            {
                // Maximum speed and the queue flag are only tracked while the scheduler is
                // recording. The queue flag is set once and never cleared here.
                mMaxVehSpeed = CalcMaxVehSpeed();

                if ((mVehFlags & eVehFlags.VF_LN_QUEUE) != eVehFlags.VF_LN_QUEUE)
                {
                    if (VehInQueue())
                    {
                        mNewVehFlags |= eVehFlags.VF_LN_QUEUE;
                    }
                }
            }

            // An exit-bound vehicle past half the link length gets next node 0. Simulate skips
            // node-0 vehicles, and WriteVehHistoryRecord writes a remove record once mPrevNodeId
            // is positive and mCurNodeId is 0.
            if (mVehRouteDirections[1] == DirectionEnum.LN_EXIT && mNewLinkDistance > (link.Geometry.InputLinkLength / 2.0))
            {
                mNewNodeId = 0;
            }

            mNewNodePathId = mVehNodePathId;

            // A negative distance to the path curve entry means the new position has passed the
            // end of this link's lane, so the vehicle is moved on to the next link.
            if (link.DistanceToPathCurveEntry(mNewLinkDistance, mCurLaneId, InDirectionToRTI(1)) < 0)
            {
                MoveToNewLink();
            }
        }

        #endregion

        #region UnApprove(Int32 veh_route_step) -- Transfer V12 prng to .NET

        /// <summary>
        /// Withdraws the approval of route steps after the given step. It then walks the earlier
        /// steps from 1 and, at the first one with no space on the next link, withdraws the
        /// approval after that step too and stops. Steps above MAX_ROUTE_STEPS_TO_APROVE are
        /// clamped to it.
        /// </summary>
        public void UnApprove(int veh_route_step)
        {
            if (veh_route_step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
            {
                veh_route_step = GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE;
            }

            // if space is not available downstream, unapprove all vehs fwd of origin
            mVehFlags &= ~GraphicsConstants.ROUTE_STEP_APPROVED_AFTER[veh_route_step];

            if (veh_route_step > 1)
            {
                // Only the first step without space is handled, because the return ends the scan.
                for (int i = 1; i <= (veh_route_step - 1); i++)
                {
                    if (!SpaceOnNextLink(i))
                    {
                        mVehFlags &= ~GraphicsConstants.ROUTE_STEP_APPROVED_AFTER[i];
                        return;
                    }
                }
            }
        }

        #endregion

        #region UpdateGapTimes(Int32 route_step)

        /// <summary>
        /// Refreshes, for each route step from route_step onward, the stop-bar time and distance
        /// and the neighbor vehicles. It then adds the vehicle to the approved, pending or conflict
        /// lists of the step's link. Nothing happens unless the vehicle has a lane and a non-zero
        /// node.
        /// </summary>
        public void UpdateGapTimes(int route_step)
        {
            bool OnRTI;
            bool neighborRTI;
            bool loopExitCond;
            DirectionEnum currLaneNewDir;
            int select_path_id = 0;

            int bestLane = 0;
            double bestLaneGreenTime = 0.0;
            int rightNode = 0;
            TLink link;
            int curveLinkId = 0;
            int rightApproach = 0;
            bool do_rti;
            SIM_NeighborVehType neighborVehIdx;
            TVehicle nbr;
            int RTI_path_lane = 0;
            double RTI_dist = 0.0;
            int nextCurveID = 0;

            if (mCurLaneId >= 0 && mCurNodeId != 0)
            {
                // do_rti starts true when the vehicle heads toward the RTI path. It stays true
                // only if there is no vehicle ahead and route step 2 yields a valid curve.
                do_rti = InDirectionToRTI(1);

                if (do_rti)
                {
                    GetVehicleAhead(ref mRouteNeighborVehs[1], SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE, 134217727.0, do_rti, (short)mCurLaneId);

                    if (mRouteNeighborVehs[1][1] == null)
                    {
                        rightNode = 0;
                        // RTI_dist is the distance from the vehicle's front to the curve entry.
                        // After GetRouteLinkPosition it is the distance used below to find a
                        // priority vehicle behind on later steps.
                        RTI_dist = ((TLink)mVehRouteLinks[1]).DistanceToPathCurveEntry(mNewLinkDistance + mVehLength, // new
                                mCurLaneId, InDirectionToRTI(1));
                        GetRouteLinkPosition(ref RTI_path_lane, ref RTI_dist, ref nextCurveID, ref rightNode, 2, true, 0);
                        if (nextCurveID < 0)
                        {
                            do_rti = false;
                        }
                    }
                    else
                    {
                        do_rti = false;
                    }
                }

                // An unapproved vehicle already on an RTI path lane adds itself, with priority 0,
                // to the pending list of the link its node path comes from.
                if (!do_rti && route_step == 1 && OnRTIPathLane())
                {
                    // if not approved, add our self to the pending list so we can
                    //  potentially be in the conflict exception list.

                    if (!RouteStepIsApproved(0))
                    {
                        TNodePathCurve nodePath = ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId];

                        curveLinkId = nodePath.Geometry.PathNodeId;
                        rightApproach = nodePath.Geometry.SourceApproachId;
                        currLaneNewDir = nodePath.Geometry.CurveDirection;

                        NetManagerHelper.gNetManager.mNodes[curveLinkId].mNodeLinks[rightApproach].mPendingVehList.AddListVehInfo(mVehicleId, 0, currLaneNewDir);  // 0=RTI Priority Veh
                    }
                }

                // The neighbor slots are cleared for every step that will be scanned, so steps
                // left unvisited after an early break hold no stale vehicles.
                for (int step = route_step; step <= GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE + 1; step++)
                {
                    for (neighborVehIdx = SIM_NeighborVehType.SIM_VEH_AHEAD; neighborVehIdx <= SIM_NeighborVehType.SIM_VEH_LEFT; neighborVehIdx++)
                    {
                        mRouteNeighborVehs[step][(int)neighborVehIdx] = null;
                    }
                }

                for (int step = route_step; step <= GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE + 1; step++)
                {
                    // Returns the step's link and fills in the best lane, that lane's green time
                    // and the selected node path id, all of which feed the stop-bar update and the
                    // neighbor search.
                    link = (TLink)GetRouteLinkPosition(ref bestLane, ref bestLaneGreenTime, ref select_path_id, ref rightNode, step, false, 0);
                    UpdateTimeDistToStopBar(step, bestLaneGreenTime, bestLane);

                    if (do_rti)
                    {
                        OnRTI = do_rti;
                    }
                    else
                    {
                        OnRTI = InDirectionToRTI(step);
                    }

                    if (step == 1)
                    {
                        GetVehicleAhead(ref mRouteNeighborVehs[1], SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE, 134217727.0, OnRTI, (short)bestLane);
                    }

                    else if (do_rti)
                    {
                        // we have already determined there are no vehicles ahead,
                        // so we just need to see if we have a priority veh behind us

                        mRouteNeighborVehs[step][1] = null;
                        mRouteNeighborVehs[step][3] = null;
                        mRouteNeighborVehs[step][2] = null;
                        // In the RTI case, only slot 1 is filled. It holds the first vehicle in
                        // the best lane, other than this one, that lies beyond RTI_dist or at a
                        // negative distance and, when OnRTI, is on the RTI.
                        nbr = link.FirstSortedVeh();

                        // This skips the sorted list up to the first other vehicle that is beyond
                        // RTI_dist or has a negative distance.
                        while (nbr != null && !((nbr.mVehLinkDistance > RTI_dist || nbr.mVehLinkDistance < 0.0) && nbr.mVehicleId != mVehicleId))
                        {
                            nbr = nbr.mNextVeh;
                        }

                        while (nbr != null)
                        {
                            // The scan stops at vehicles beyond the same distance bound used in
                            // the other neighbor searches.
                            if (nbr.mVehLinkDistance > 134217727.0)
                            {
                                break;
                            }

                            loopExitCond = false;
                            if (OnRTI && !nbr.VehOnRTI(nbr.mVehLinkDistance))
                            {
                                loopExitCond = true;
                            }

                            if (nbr.mVehicleId == mVehicleId || nbr.mCurLaneId != bestLane)
                            {
                                loopExitCond = true;
                            }

                            if (!loopExitCond)
                            {
                                mRouteNeighborVehs[step][1] = nbr;
                                break; // found it - don't need to look for more than 1 priority veh
                            }

                            nbr = nbr.mNextVeh;
                        }
                    }

                    else
                    {
                        link.GetLinkVehicleAhead(ref mRouteNeighborVehs[step],
                                                bestLane, -134217727.0, 134217727.0,
                                                mVehicleId, null, OnRTI, (short)select_path_id, 0.0);
                    }

                    // in dir to RTI means we are on the rti path link already or need to get to it (based on movement selection)

                    if (step > 1 && !RouteStepIsApproved(step - 1) || step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
                    {
                        break;
                    }

                    // An approved step that is at least 100 time units from the stop bar has its
                    // later approvals withdrawn through UnApprove.
                    if (RouteStepIsApproved(step) && mTimeToStopBar[step] >= 100)
                    {
                        UnApprove(step);
                    }

                    // RTI rework determine if we should be added to the low/high speed conflict
                    if (step == 1 && VehOnRTI(mVehLinkDistance) && !mRTI_Approve_No_Conflict)
                    {
                        // Vehicles on the RTI path at step 1 without a no-conflict approval join
                        // the link's conflict list under the curve direction of their current
                        // path.
                        link.mPorkChopVehList.AddListVehInfo(mVehicleId, step, link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.CurveDirection);
                    }

                    // Approved steps register on the link's approved list and add their gap time
                    // and pedestrian data at that link's node.
                    if (RouteStepIsApproved(step))
                    {
                        link.mApprovedVehList.AddListVehInfo(mVehicleId, step, mVehRouteDirections[step]);
                        // add the veh intervals to the nodepath responsible gap vehicles
                        UpdateNodePathGapTime(step, link.mLinkNodeId);

                        VehRouteStepUpdatePeds(step, link.mLinkNodeId);
                    }
                    else if (mTimeToStopBar[step] < GraphicsConstants.MAX_GAP_TIME_TO_APPROVE)
                    {
                        // An unapproved step within the gap-time limit becomes pending only if it
                        // is near the stop bar or already moving. Off the RTI, every neighbor
                        // found must also carry VF_APPROVED_0.
                        if (mDistToStopBar[step] < SynchroDesktopSession.ProjectModel.ProjectParameters.gYieldApproveDist10 || mVehSpeed > SynchroDesktopSession.ProjectModel.ProjectParameters.gStartMovingSpeed)
                        {
                            bool AllHaveRight = true;
                            if (!OnRTI)
                            {
                                neighborVehIdx = SIM_NeighborVehType.SIM_VEH_AHEAD;
                                while (neighborVehIdx <= SIM_NeighborVehType.SIM_VEH_LEFT)
                                {
                                    if (mRouteNeighborVehs[step][(int)neighborVehIdx] != null)
                                    {
                                        if ((mRouteNeighborVehs[step][(int)neighborVehIdx].mVehFlags & eVehFlags.VF_APPROVED_0) != eVehFlags.VF_APPROVED_0)
                                        {
                                            AllHaveRight = false;
                                        }
                                    }
                                    neighborVehIdx++;
                                }
                            }
                            if (AllHaveRight)
                            {
                                link.mPendingVehList.AddListVehInfo(mVehicleId, step, mVehRouteDirections[step]);
                            }
                        }
                    }
                    neighborRTI = !(InDirectionToRTI(step));
                    // Scanning ends at a step that is 100 or more from the stop bar, or is
                    // unapproved, while not heading to the RTI, or whose direction value is above
                    // 6.
                    if (mTimeToStopBar[step] >= 100 & neighborRTI || !RouteStepIsApproved(step) & neighborRTI || (byte)mVehRouteDirections[step] > (byte)6)
                    {
                        break;
                    }
                }
                if (route_step == 1)
                {
                    // Path clearance and pedestrian updates are done once per full refresh, which
                    // is when the scan starts at step 1.
                    VehUpdatePathPercCleared();
                    VehUpdatePeds();
                }
            }
        }

        #endregion

        #region GetVehicle3DRecord(ref TVehicle3D vs) -- No V12 changes & changed return to bool

        /// <summary>
        /// Fills a 3D record from the current draw position and the previous one. Returns false,
        /// leaving vs untouched, when the vehicle is not visible at the current position.
        /// </summary>
        public bool GetVehicle3DRecord(ref TVehicle3D vs)
        {
            bool res = false;
            TDrawInfo dinfo = new TDrawInfo() { pts = new PointInfoF[4] };

            res = false;
            // The first argument selects the draw position: 100 gives the current position here
            // and 0 gives the previous one below.
            GetDrawInfo(100, SIM_PaintingPrinting.SIM_PAINTING, ref dinfo);
            if (dinfo.bVisible)
            {
                char tag = 'V';
                vs.mVehicle3DTag = (byte)tag;
                // The stored size excludes 4 bytes of the struct's own marshalled size.
                vs.size = (short)(Marshal.SizeOf(vs) - 4);
                vs.id = mVehicleId;
                // Vehicle and driver types are stored one higher than their in-memory values.
                vs.vehType = (byte)(mVehicleType + 1);
                vs.driverType = (byte)(mDriverType + 1);
                vs.payment = Convert.ToByte(mPayment);
                vs.node = (short)mCurNodeId;
                vs.upNode = (short)NetManagerHelper.gNetManager.mNodes[mCurNodeId].mCoreNode.GetAdjacentNodeId(mCurLinkId);
                vs.speed3d = (short)Math.Round(mVehSpeed, MidpointRounding.ToEven);
                vs.flags = (Int32)mVehFlags;

                if (mPrevNodeId != 0)
                {
                    // Acceleration is twice the speed change, rounded to even. For example, a
                    // speed of 30 after 25 gives 10. It is zero when there is no previous node.
                    vs.accel10 = (short)Math.Round(Convert.ToDouble(2.0 * (mVehSpeed - mPrevVehSpeed)), MidpointRounding.ToEven);
                }
                else
                {
                    vs.accel10 = 0;
                }

                vs.lane = Convert.ToByte(mCurLaneId);
                vs.destLane = Convert.ToByte(mCurLaneId);

                // A positive lane offset counts as being partly in the next lane. A negative lane
                // change time adds one to the current lane, and any other value adds one to the
                // destination lane.
                if (mVehLaneOffset > 0.0)
                {
                    if (mLaneChangeTime10 < 0.0)
                    {
                        vs.lane += 1;
                    }
                    else
                    {
                        vs.destLane += 1;
                    }
                }
                vs.mVehFrontRearAxles = new PointInfoF[2];
                vs.mPrevFrontRearAxles = new PointInfoF[2];
                vs.mVehFrontRearAxles[0] = dinfo.li.p2;
                vs.mVehFrontRearAxles[1] = dinfo.li.p1;
                vs.width = (short)GraphicsConstants.gVehTypes.GetWidth(mVehicleType);
                vs.length = (short)GraphicsConstants.gVehTypes.GetVehicleLength10(mVehicleType);
                vs.color = dinfo.color;

                GetDrawInfo(0, SIM_PaintingPrinting.SIM_PAINTING, ref dinfo);
                if (dinfo.bVisible)
                {
                    vs.mPrevFrontRearAxles[0] = dinfo.li.p2;
                    vs.mPrevFrontRearAxles[1] = dinfo.li.p1;
                }
                else
                {
                    // When the previous position is not visible, the current axle points are used
                    // for both, which yields a record with no movement.
                    vs.mPrevFrontRearAxles[0] = vs.mVehFrontRearAxles[0];
                    vs.mPrevFrontRearAxles[1] = vs.mVehFrontRearAxles[1];
                }
                res = true;
            }
            return res;
        }

        #endregion

        #region ReadVehHistoryRecord(SIM_HistoryRecordType tag, array of byte rawData, Int32 ptr) -- Transfer V12 prng to .NET

        /// <summary>
        /// Decodes one history record into this vehicle. A link record sets identity, route and
        /// type. A position record sets distance, speed, lane and flags, and it looks up the last
        /// link through mLastNodeId and mLastLinkId, so the link record must be read first.
        /// </summary>
        public void ReadVehHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            TLink tempLink;
            int i = 0;
            TVehicleBeginLink valL;
            valL = new TVehicleBeginLink();
            TVehiclePositionNode val;
            val = new TVehiclePositionNode();
            if (tag == SIM_HistoryRecordType.SIM_VEH_LINK_RECORD)
            {
                valL = MarshalHelper.BytesToStruct<TVehicleBeginLink>(rawData, ptr);

                mCurNodeId = valL.nodeId;
                mCurLinkId = valL.linkId;
                mLastLinkId = valL.lastLinkId;
                // The last node is not stored. It is taken as the node adjacent to the current
                // node across the current link.
                mLastNodeId = NetManagerHelper.gNetManager.mNodes[mCurNodeId].mCoreNode.GetAdjacentNodeId(mCurLinkId);

                mVehCreateTime = valL.createTime;

                // Set Vehicle Last Links
                i = 1;
                while (i <= CommonConstants.MAX_VEH_ROUTE_STEP)
                {
                    // Route directions are stored zero-based in dest and kept from index 1 in
                    // memory.
                    mVehRouteDirections[i] = (DirectionEnum)valL.dest[i - 1];
                    if (i == 1)
                    {
                        mLastDir = mVehRouteDirections[1];
                    }
                    i = i + 1;
                }

                // vehType packs vehicleType·10 + driverType, the reverse of WriteVehHistoryRecord.
                // For example, 37 gives vehicle type 3 and driver type 7.
                mDriverType = valL.vehType % 10;
                mVehicleType = valL.vehType / 10;

                mPayment = valL.payment;
                mVehLength = GraphicsConstants.gVehTypes.GetVehicleLength10(mVehicleType);
            }
            else if (tag == SIM_HistoryRecordType.SIM_VEH_POSITION_RECORD)
            {
                val = MarshalHelper.BytesToStruct<TVehiclePositionNode>(rawData, ptr);

                mVehLinkDistance = val.dist;
                mVehSpeed = val.speed;
                mMaxVehSpeed = mVehSpeed;

                // Retrieve laneID from lane offset

                mCurLaneId = (int)Math.Truncate(val.laneOffset);

                // Set last lane id
                mLastLaneId = mCurLaneId;

                // The current lane is taken as the last lane, and its min and max destination
                // lanes for the last direction are kept only for direction values 1 to 6. In every
                // other case both are set to -1.
                tempLink = NetManagerHelper.gNetManager.mNodes[mLastNodeId].GetLink(mLastLinkId);

                if (tempLink != null && mLastLaneId > -1 && tempLink.mLanes[mLastLaneId] != null &&
                    (byte)mLastDir > 0 && (byte)mLastDir < 7)
                {
                    mLastMinDestLaneId = tempLink.mLanes[mLastLaneId].Geometry.MinDestLaneId[(int)mLastDir];
                    mLastMaxDestLaneId = tempLink.mLanes[mLastLaneId].Geometry.MaxDestLaneId[(int)mLastDir];
                }
                else
                {
                    mLastMinDestLaneId = -1;
                    mLastMaxDestLaneId = -1;
                }

                // The stored offset combines lane and fraction. For example, 2.4 gives lane 2 and
                // an offset of 0.4.
                mVehLaneOffset = val.laneOffset - mCurLaneId;
                mVehNodePathId = val.mHistCurveId;
                mDestLanesChoiceIndex = val.laneChoice;
                mGreenReact = val.greenReact;
                mSneakWaitRedTimeCounter = val.waitTime;
                mLaneChangeTime10 = val.laneChangeTime;
                mVehFlags = (eVehFlags)val.flags;
                // The next-step flags are only overwritten when the flags value exceeds 16777216.
                // Otherwise mNewVehFlags keeps what it held before.
                if ((int)mVehFlags > 16777216)
                {
                    mNewVehFlags = mVehFlags;
                }
            }
        }

        #endregion

        #region WriteVehHistoryRecord(TTrafHistoryManager hist) -- Transfer V12 prng to .NET && change add-vs-write

        /// <summary>
        /// Appends this step's records to the history. A start record is written on entering the
        /// network (previous node 0, current node positive) and a remove record on leaving it.
        /// While on the network, a link record and a position record follow.
        /// </summary>
        public void WriteVehHistoryRecord(TTrafHistoryManager hist)
        {
            int i = 0;
            byte[] val;
            if (mPrevNodeId == 0 && mCurNodeId > 0)
            {
                // The records are built in shared static structs in GraphicsConstants. Each call
                // overwrites their fields before converting them to bytes.
                GraphicsConstants.vstart.vehID = mVehicleId;
                val = MarshalHelper.StructToBytes(GraphicsConstants.vstart);
                hist.AddRecord(val, SIM_HistoryRecordType.SIM_VEH_START_RECORD);
            }
            if (mPrevNodeId > 0 && mCurNodeId == 0)
            {
                GraphicsConstants.vRemove.vehID = mVehicleId;
                val = MarshalHelper.StructToBytes(GraphicsConstants.vRemove);
                hist.AddRecord(val, SIM_HistoryRecordType.SIM_VEH_REMOVE_RECORD);
            }
            if (mCurNodeId == 0)
            {
                return;
            }
            GraphicsConstants.vLink.vehID = mVehicleId;
            GraphicsConstants.vLink.linkId = Convert.ToByte(mCurLinkId);
            GraphicsConstants.vLink.lastLinkId = Convert.ToByte(mLastLinkId);
            GraphicsConstants.vLink.nodeId = (short)mCurNodeId;
            // A fresh dest array is created on each call. Each route step i goes into slot i-1,
            // matching the decoding in ReadVehHistoryRecord.
            GraphicsConstants.vLink.dest = new byte[CommonConstants.MAX_VEH_ROUTE_STEP];
            i = 1;
            while (i <= CommonConstants.MAX_VEH_ROUTE_STEP)
            {
                GraphicsConstants.vLink.dest[i - 1] = Convert.ToByte(mVehRouteDirections[i]);
                i = i + 1;
            }
            // Packs both types into one value. The decoding splits it back correctly only while
            // driver type is 0 to 9.
            GraphicsConstants.vLink.vehType = (short)((mVehicleType * 10) + mDriverType);
            GraphicsConstants.vLink.payment = Convert.ToByte(mPayment);
            GraphicsConstants.vLink.createTime = mVehCreateTime;

            val = MarshalHelper.StructToBytes(GraphicsConstants.vLink);
            hist.AddRecord(val, SIM_HistoryRecordType.SIM_VEH_LINK_RECORD);

            GraphicsConstants.vPos.vehID = mVehicleId;
            GraphicsConstants.vPos.dist = mVehLinkDistance;
            GraphicsConstants.vPos.speed = mVehSpeed;
            // Lane and fractional offset are stored as one number, which ReadVehHistoryRecord
            // splits again by truncation.
            GraphicsConstants.vPos.laneOffset = mCurLaneId + mVehLaneOffset;
            GraphicsConstants.vPos.greenReact = mGreenReact;
            GraphicsConstants.vPos.waitTime = (sbyte)mSneakWaitRedTimeCounter;
            GraphicsConstants.vPos.laneChangeTime = mLaneChangeTime10;
            GraphicsConstants.vPos.flags = (int)mVehFlags;
            GraphicsConstants.vPos.laneChoice = Convert.ToByte(mDestLanesChoiceIndex);
            GraphicsConstants.vPos.mHistCurveId = (sbyte)mVehNodePathId;

            val = MarshalHelper.StructToBytes(GraphicsConstants.vPos);
            hist.AddRecord(val, SIM_HistoryRecordType.SIM_VEH_POSITION_RECORD);
        }

        #endregion

        #region ReadVehInitialHistoryRecord(array of byte rawData, Int32 ptr) -- Transfer V12 prng to .NET

        /// <summary>
        /// Restores the state written by WriteVehInitialHistoryRecord. The previous link is looked
        /// up by node and approach index, and the previous and next vehicles by id in the network
        /// vehicle array.
        /// </summary>
        public void ReadVehInitialHistoryRecord(byte[] rawData, int ptr)
        {
            VehInitialStateRecord val;

            val = MarshalHelper.BytesToStruct<VehInitialStateRecord>(rawData, ptr);

            mMaxVehSpeed = val.maxSpeed;
            mStopped = val.isStopped;
            mOptionalLaneChangeTimer = val.optionalLaneChangeTimer;
            mPrevLinkId = val.prevLinkId;
            mPrevNodeId = val.prevNodeId;
            mPrevVehSpeed = val.prevVehSpeed;
            mPrevLink = NetManagerHelper.gNetManager.mNodes[val.prevNodeId]?.mNodeLinks[val.prevLinkId];
            mPrevVeh = NetManagerHelper.gNetManager.mNetworkVehArray[(int)val.prevVehId];
            mNextVeh = NetManagerHelper.gNetManager.mNetworkVehArray[(int)val.nextVehId];
        }

        #endregion

        #region WriteVehInitialHistoryRecord(TTrafHistoryManager hist) -- Transfer V12 prng to .NET

        /// <summary>
        /// Records the state that the position records do not carry: maximum speed, stopped state,
        /// the lane-change timer, the previous link and the neighboring vehicles. A missing link or
        /// vehicle is written as 0.
        /// </summary>
        public void WriteVehInitialHistoryRecord(TTrafHistoryManager hist)
        {
            byte[] val = MarshalHelper.StructToBytes(
                new VehInitialStateRecord()
                {
                    vehInitialStateRecordTag = SIM_HistoryRecordType.SIM_VEH_INIT_STATE_RECORD,
                    vehicleId = mVehicleId,
                    maxSpeed = mMaxVehSpeed,
                    isStopped = mStopped,
                    optionalLaneChangeTimer = mOptionalLaneChangeTimer,
                    prevLinkId = mPrevLink == null ? (byte)0 : ((TLink)mPrevLink).mLinkApproachId,
                    prevNodeId = mPrevLink == null ? (short)0 : ((TLink)mPrevLink).mLinkNodeId,
                    prevVehSpeed = mPrevVehSpeed,
                    nextVehId = mNextVeh == null ? (short)0 : mNextVeh.mVehicleId,
                    prevVehId = mPrevVeh == null ? (short)0 : mPrevVeh.mVehicleId
                }
                );
            hist.AddRecord(val, SIM_HistoryRecordType.SIM_VEH_INIT_STATE_RECORD);
        }

        #endregion

        #region CurNodePathSourceAppId() -- No V12 changes since shims over 'Is Control Delay Noted'

        /// <summary>
        /// Returns the source approach of the node path the vehicle is on. This needs a valid
        /// current lane and node path id on the route-step-1 link.
        /// </summary>
        public int CurNodePathSourceAppId()
        {
            return ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.SourceApproachId;
        }

        #endregion

        #region GetDownCurveDist() -- Transfer V12 prng to .NET

        /// <summary>
        /// Returns the curve length of the node path selected at route step 2. It returns 0 when
        /// the step-1 direction value is above 6 or no link is found for step 2.
        /// </summary>
        public double GetDownCurveDist()
        {
            double res = 0.0;
            double trash = 0.0;
            int bestLane = 0;
            int select_path_id = 0;
            TLink link;
            int trashpath_id = 0;
            if ((byte)mVehRouteDirections[1] > 6)
            {
                res = 0.0;
            }
            else
            {
                link = (TLink)GetRouteLinkPosition(ref bestLane, ref trash, ref select_path_id, ref trashpath_id, 2, true, 0);
                if (link != null)
                {
                    res = link.mLanes[bestLane].mLaneEntryNodePaths[select_path_id].Geometry.CurveLength;
                }
                else
                {
                    res = 0.0;
                }
            }
            return res;
        }

        #endregion

        #region GetUnitVehAccel() -- No V12 changes, only testing or nuance not noted as needing change

        /// <summary>
        /// Acceleration per time slice from the change since the previous speed. In metric networks
        /// it is scaled by 0.1. For example, a change of 5 over one slice gives 0.5.
        /// </summary>
        public float GetUnitVehAccel()
        {
            float res = 0.0f;
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                res = (float)((mVehSpeed - mPrevVehSpeed) * 0.1 / CommonConstants.DECSECONDS_PER_SLICE);
            }
            else
            {
                res = (float)((mVehSpeed - mPrevVehSpeed) / CommonConstants.DECSECONDS_PER_SLICE);
            }
            return res;
        }

        #endregion
    }
}
