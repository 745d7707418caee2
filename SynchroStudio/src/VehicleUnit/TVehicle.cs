/*
 * Computes per-step speed limits and helper values for a simulated vehicle moving along a chain of
 * route links. SpeedForLink is the hub for one route step. It combines the lane speed limit, the
 * following speed behind vehicles ahead, stopping at unapproved stop bars, turn and path speeds,
 * and courtesy or mandatory lane-change tracking. When the next step is close, it recurses into
 * that step. The helpers share the vehicle's route arrays (mVehRouteLinks, mVehRouteDirections,
 * mRouteNeighborVehs) and the flag sets mVehFlags and mNewVehFlags. AssignRouteStepLink fills the
 * route-link slots that the others read. Braking distances throughout use speed squared over 20
 * times a deceleration, and SpeedForLink never returns less than the current speed minus
 * gVehMaxDeceleration.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using CircleUnit;
using CommonConstants;
using CurveBasicUnit;
using GrapHelpUnit;
using LaneCurveUnit;
using LinkLaneUnit;
using LinkUnit;
using MessageBoxUnit;
using NetManagerUnit;
using NetSimListUnit;
using NodeSTUnit;
using NumConversion;
using SharedSettings;
using SimAuxiliaryUnit;
using SimDataUnit;
using SimSchedulerUnit;
using StatInfoAuxiliaryUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.Structures.Enums;
using UnsignalUnit;
using VehListUnit;
using VehTypesUnit;

namespace VehicleUnit
{
    public partial class TVehicle
    {
        /// <summary>
        /// Searches lane lne of lnkx around position dist for the nearest vehicle carrying all of
        /// flgs. If one is found, lowers minSpd to a speed that keeps a gap behind it and sets
        /// bWait when that means slowing. Returns the tracked vehicle or null; bToRight is not
        /// read.
        /// </summary>
        private TVehicle findVehToTrackNext(object lnkx, double dist, int lne, eVehFlags flgs, bool bToRight, ref double minSpd, ref bool bWait)
        {
            //  Look ahead for other vehicles in travel direction, trying
            // to find firs one not exiting the link
            SIM_NeighborVehType i;
            // Four neighbour slots, filled by GetLinkVehicleAhead on each pass and indexed through
            // SIM_NeighborVehType.
            var vAhead = new TVehicle[4];
            var link = (TLink)lnkx;
            // The search window starts two link-speeds behind dist, so vehicles slightly behind
            // the tracking point are still considered.
            double maxStopDist = dist - (link.GetLinkSpeed() * 2d);
            // The far end of the window, one look-ahead distance beyond dist; reaching it ends the
            // scan.
            double maxPathDist = dist + LookAheadDistance();
            TVehicle firstVeh = null;
            TVehicle maxVeh = null;
            TVehicle resVeh;
            bool bCont;
            bool bExit;
            double spd;
            // Each pass asks the link for the next batch of vehicles beyond maxVeh. The loop stops
            // when a pass returns no vehicle (bCont stays true) or when bExit is set.
            do
            {
                bCont = true;
                bExit = false;
                // maxVeh and maxStopDist carry the furthest vehicle seen so far, so the next call
                // continues beyond it.
                link.GetLinkVehicleAhead(ref vAhead, lne, maxStopDist, maxPathDist, 0, maxVeh);
                for (i = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)i <= 3; i += 1)
                {
                    if (vAhead[(int)i] != null)
                    {
                        bCont = false;
                        // Advancing the window start to 1 past the furthest vehicle makes the next
                        // pass return vehicles further down the lane.
                        if (vAhead[(int)i].mVehLinkDistance >= maxStopDist)
                        {
                            maxStopDist = vAhead[(int)i].mVehLinkDistance + 1d;
                            maxVeh = vAhead[(int)i];
                        }
                        // The window has closed, so this is the last pass.
                        if (maxStopDist >= maxPathDist)
                        {
                            bExit = true;
                        }
                        // Vehicles are only useful up to the first match; once a returned vehicle
                        // lies beyond it, no closer match can follow.
                        if (firstVeh != null && vAhead[(int)i].mVehLinkDistance > firstVeh.mVehLinkDistance)
                        {
                            bExit = true;
                        }
                        else if ((vAhead[(int)i].mVehFlags & flgs) == flgs)
                        {
                            // First (shortest path to lane) veh found with specified flag
                            if (vAhead[(int)i].mVehLinkDistance - vAhead[(int)i].mVehLength >= 0 ||
                                vAhead[(int)i].mVehSpeed != 0)
                            {
                                // A candidate also needs its rear to be at or past the link start
                                // (distance minus length not negative) or a nonzero speed. With
                                // noFlags, any lane qualifies; otherwise it must already be on
                                // lane lne.
                                if (flgs == VehicleUnitUnit.noFlags || vAhead[(int)i].mCurLaneId == lne)
                                {
                                    firstVeh = vAhead[(int)i];
                                }
                            }
                        }
                    }
                }
            } while (!(bCont || bExit));

            // Check if follow speed less than current
            if (firstVeh != null)
            {
                resVeh = firstVeh;
                // The leader's rear minus the standard gap is already behind dist, so the normal
                // follow formula would give a negative room.
                if (firstVeh.mVehLinkDistance - firstVeh.mVehLength -
                    CommonConstantsUnit.gIntervalBetweenVehs10 < dist)
                {
                    // Too close follow
                    spd = Math.Max(mVehSpeed - CommonConstantsUnit.gVehHardDeceleration,
                        firstVeh.mVehSpeed - 12 * CommonConstantsUnit.gVehHardDeceleration);
                    // Brakes hard from the current speed, but not below the leader's speed less
                    // twelve hard-deceleration steps.
                    minSpd = Math.Min(minSpd, spd);
                    bWait = true;
                }
                else
                {
                    // With positive room, uses the regular following speed, and bWait only when
                    // that is below the current speed.
                    spd = GetFollowSpeed(dist, firstVeh, 0.0);
                    minSpd = Math.Min(spd, minSpd);
                    if (spd < mVehSpeed)
                    {
                        bWait = true;
                    }
                }
            }
            else
            {
                // No qualifying vehicle: minSpd and bWait stay as passed in.
                resVeh = null;
            }

            return resVeh;
        }

        /// <summary>
        ///     ' Cal the follow speed behind specified vehocle
        /// </summary>
        /// <param name="dist">
        ///     Distance from location to be followed from
        /// </param>
        /// <param name="vehAhead">
        ///     Vehicle to be followed
        /// </param>
        /// <returns>
        ///     Calculated follow speed vehicle can go from vehAhead
        /// </returns>
        public double GetFollowSpeed(double dist, TVehicle vehAhead, double ABDist)
        {
            // The leader's speed is the target, so the follower may close to the gap but should
            // then match the leader.
            double maxSpd = vehAhead.mVehSpeed;
            // Room left before the gap behind the leader's rear. With the leader at 1000, length
            // 150, dist 600 and ABDist 0, this is 250 minus gIntervalBetweenVehs10.
            double distAhead =
                vehAhead.mVehLinkDistance - vehAhead.mVehLength -
                CommonConstantsUnit.gIntervalBetweenVehs10 - dist - ABDist;
            return MaxSpeedToTarget(maxSpd, distAhead);
        }

        /// <summary>
        /// Speed that still allows stopping within s using hard deceleration, clamped to this
        /// step's reachable range: at most current speed plus gAccelMax, at least current speed
        /// minus gVehMaxDeceleration.
        /// </summary>
        private double GetHarshStopSpeed(double s)
        {
            //  Return max speed to stop on distance s using harsh deceleration
            double speed;
            // No distance left: the stop target is at or behind the vehicle, so no limit applies
            // and full acceleration is returned.
            if (s <= 0)
            {
                speed = mVehSpeed + CommonConstantsUnit.gAccelMax;
            }
            else
            {
                // Inverts the braking-distance relation d = v²/(20·decel) after reserving one
                // tenth of the accelerated speed as travel before braking begins. If s equals that
                // reserve, the root is 0 and the floor on the return decides.
                speed = Math.Sqrt(Math.Max(0,
                    20 * CommonConstantsUnit.gVehHardDeceleration *
                    (s - (mVehSpeed + CommonConstantsUnit.gAccelMax) / 10)));
                // Caps the result at full acceleration.
                if (speed > mVehSpeed + CommonConstantsUnit.gAccelMax)
                {
                    speed = mVehSpeed + CommonConstantsUnit.gAccelMax;
                }
            }

            // Never asks for more than the maximal one-step deceleration.
            return Math.Max(speed, mVehSpeed - CommonConstantsUnit.gVehMaxDeceleration);
        }

        /// <summary>
        /// Headway for driver type dt at speed spd, linearly interpolated between the type's
        /// headway0, headway20, headway50 and headway80 values over fixed speed breakpoints. The
        /// metric and non-metric networks use different breakpoints. hwFact then scales it as a
        /// percentage.
        /// </summary>
        private double GetHeadway(double spd, int dt, int hwFact)
        {
            //  Calculate the headway for a given speed
            double headway;
            int h0;
            int h20;
            int h50;
            int h80;

            // Metric breakpoints are 833, 2222 and 3611, with each upper band 1389 wide. At spd
            // 1527.5, halfway through the second band, the result is (headway20 + headway50) / 2.
            if (NetManagerUnitUnit.gNetManager.GetNet().mIsMetric)
            {
                if (spd <= 833)
                {
                    h0 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway0;
                    h20 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway20;
                    headway = h0 + (h20 - h0) * spd / 833;
                }
                else if (spd <= 2222)
                {
                    h20 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway20;
                    h50 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway50;
                    headway = h20 + (h50 - h20) * (spd - 833) / 1389;
                }
                else if (spd <= 3611)
                {
                    h50 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway50;
                    h80 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway80;
                    headway = h50 + (h80 - h50) * (spd - 2222) / 1389;
                }
                else
                {
                    // Above the last breakpoint, the headway stays flat at headway80.
                    headway = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway80;
                }
            }
            else
            {
                // Non-metric breakpoints are 294, 735 and 1176, with each upper band 441 wide.
                if (spd <= 294)
                {
                    h0 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway0;
                    h20 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway20;
                    headway = h0 + (h20 - h0) * spd / 294;
                }
                else if (spd <= 735)
                {
                    h20 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway20;
                    h50 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway50;
                    headway = h20 + (h50 - h20) * (spd - 294) / 441;
                }
                else if (spd <= 1176)
                {
                    h50 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway50;
                    h80 = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway80;
                    headway = h50 + (h80 - h50) * (spd - 735) / 441;
                }
                else
                {
                    headway = VehicleUnitUnit.gVehTypes.mDriverTypes[dt].headway80;
                }
            }

            // A non-positive hwFact, or exactly 100, leaves the headway unchanged. 150 makes it
            // one and a half times longer.
            if (hwFact > 0 && hwFact != 100)
            {
                headway = headway * hwFact / 100;
            }
            return headway;
        }

        /// <summary>
        /// Percent, from 0 to 100, of the current node-path curve that the vehicle has covered. The
        /// vehicle is on route link 1 with mCurLaneId and mVehNodePathId both valid.
        /// </summary>
        private int GetUpCurveComplete()
        {
            TNodePathCurve path =
                ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].
                    mLaneEntryNodePaths[mVehNodePathId];
            // Crosswalk widths at both ends are excluded from the usable path length.
            double pathLen = path.mCurveLength - 2 * CommonConstantsUnit.gCrosswalkStandardWidth;
            // Position along the path, measured from the rear of the vehicle plus half its speed
            // as a short look-ahead, with one crosswalk width removed at the start.
            double curPos = path.mSourceLaneExitToDestLaneEntry - Math.Max(0, path.mLaneExitToNodePathEntry) -
                            CommonConstantsUnit.gCrosswalkStandardWidth +
                            mVehLinkDistance - mVehLength + mVehSpeed / 2;
            // Clamps to 0 and 100. The division below is reached only when 0 < curPos < pathLen,
            // so pathLen is positive there.
            if (curPos <= 0)
            {
                return 0;
            }

            if (curPos >= pathLen)
            {
                return 100;
            }

            // Banker's rounding, so curPos 250 of pathLen 1000 gives 25.
            return (int)Math.Round(curPos * 100 / pathLen, MidpointRounding.ToEven);
        }

        /// <summary>
        /// Node that the current node path crosses on route link 1, or 0 when no node path is set
        /// (negative mVehNodePathId).
        /// </summary>
        private int GetVehCurPathNodeId()
        {
            //  Return node id where vehicle is going to pass by.
            if (mVehNodePathId < 0)
            {
                return 0;
            }

            return
                ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId]
                    .mPathNodeId;
        }

        /// <summary>
        /// Time in tenths to cover dist when accelerating toward speed_limit. It is estimated from
        /// an average speed refined twice with half of the vehicle type's maximal acceleration at
        /// the current speed.
        /// </summary>
        private int MaxPassDistanceTime(double speed_limit, double dist)
        {
            // Return time in 10th sec to spend tro pass by specified distance with max possible acceleration
            // Distance is meters or feet

            if (mVehSpeed >= speed_limit)
            {
                // Already at or above the limit: dist travelled at the limit, times 10.
                return (int)Math.Round(dist * 10 / speed_limit, MidpointRounding.ToEven);
            }

            // The first estimate uses the plain average of the current speed and the limit.
            double avgSpeed = (speed_limit + mVehSpeed) / 2;
            double passTime = Math.Round(dist * 10 / avgSpeed, MidpointRounding.ToEven);
            // Half of the type's maximal acceleration is used, so the estimate is conservative.
            double accel = VehicleUnitUnit.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed) / 2;
            avgSpeed = mVehSpeed + accel * passTime / 2;
            // If acceleration over that time would exceed the limit, or the average came out zero,
            // a two-thirds weighting toward the limit is used instead. For limit 1000 and current
            // 500, that average is 833.3, giving round(3000·10/833.3) = 36 for dist 3000.
            if (avgSpeed > speed_limit || avgSpeed == 0)
            {
                avgSpeed = (speed_limit * 2 + mVehSpeed) / 3;
            }

            // Second refinement, with the unrounded time from the revised average.
            passTime = dist * 10 / avgSpeed;
            avgSpeed = mVehSpeed + accel * passTime / 2;
            if (avgSpeed > speed_limit || avgSpeed == 0)
            {
                avgSpeed = (speed_limit * 2 + mVehSpeed) / 3;
            }

            return (int)Math.Round(dist * 10 / avgSpeed, MidpointRounding.ToEven);
        }


        /// <summary>
        /// True when every bit of the step's conditional-approval mask is set in mVehFlags. Steps
        /// beyond MAX_ROUTE_STEPS_TO_APROVE are never conditionally approved.
        /// </summary>
        private bool RouteStepIsCondApproved(int route_step)
        {
            if (route_step > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return false;
            }

            return (mVehFlags & VehicleUnitUnit.ROUTE_STEP_COND_APPROVED[route_step]) ==
                   VehicleUnitUnit.ROUTE_STEP_COND_APPROVED[route_step];
        }

        /// <summary>
        /// Same test against the pending mNewVehFlags with the full-approval mask for the step.
        /// </summary>
        private bool RouteStepIsNewApproved(int route_step)
        {
            if (route_step > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return false;
            }

            return (mNewVehFlags & VehicleUnitUnit.ROUTE_STEP_APPROVED[route_step]) ==
                   VehicleUnitUnit.ROUTE_STEP_APPROVED[route_step];
        }

        /// <summary>
        /// Same test against the pending mNewVehFlags with the conditional-approval mask.
        /// </summary>
        private bool RouteStepIsNewCondApproved(int route_step)
        {
            if (route_step > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return false;
            }

            return (mNewVehFlags & VehicleUnitUnit.ROUTE_STEP_COND_APPROVED[route_step]) ==
                   VehicleUnitUnit.ROUTE_STEP_COND_APPROVED[route_step];
        }

        /// <summary>
        /// Decides whether the next link after route step turn has room for this vehicle. It counts
        /// space already promised to approved vehicles from every link of the same node, then
        /// checks the lanes the vehicle could end up in. Returns true whenever the check does not
        /// apply.
        /// </summary>
        private bool SpaceOnNextLink(int turn)
        {
            bool res = true;

            // Lane choice is refreshed first, so the route positions queried below reflect it.
            CalculateLaneChoice(true);

            // Direction codes above 6 are treated as not yet routed (see comment), so no space
            // check is possible.
            if ((byte)mVehRouteDirections[turn] > 6)
            {
                //Not loaded vehicle yet
                return res;
            }

            TLink clnk = (TLink)mVehRouteLinks[turn];
            // Links owned by a TCircle are not checked.
            if (clnk.mOwnerTObject is TCircle)
            {
                return res;
            }

            SynchroStudio.Models.V12.Core.TCLaneGroup lng = clnk.mLinkApproach.lngrps[(int)(byte)mVehRouteDirections[turn]];
            if (lng == null)
            {
                return res;
            }

            // A lane-group setting of 1 skips the check. Settings 2 and 3 below widen the required
            // entry space by one or two vehicle lengths plus gaps.
            if (lng.mEnterBlockedIntersection == 1)
            {
                //No exiting
                return res;
            }

            //Here is next link
            double entryToPathEntry = mVehLength + CommonConstantsUnit.gIntervalBetweenVehs10;
            int ln = 0;
            double ToEntry = 0d;
            int pn = 0;
            double limit;
            int upTurnFlag = 0;
            // Position on the link after this one (step turn + 1): lane ln and node path pn.
            TLink lnkNext =
                (TLink)GetRouteLinkPosition(ref ln, ref ToEntry, ref pn, ref upTurnFlag, turn + 1,
                    false);
            // Distance from the node-path exit to the lane entry, added to the space a vehicle
            // needs before it is clear of the intersection.
            double nodeExitToEntry = lnkNext.mLanes[ln].mLaneEntryNodePaths[pn].mNodePathExitToLaneEntry;

            if (lng != null)
            {
                if (lng.mEnterBlockedIntersection == 2)
                {
                    nodeExitToEntry += entryToPathEntry;
                }

                if (lng.mEnterBlockedIntersection == 3)
                {
                    nodeExitToEntry += entryToPathEntry * 2;
                }
            }

            // First determine if there are any possibles for us to
            // change lanes
            bool bMerge;
            bool bMergeLeft;
            bMerge = false;
            bMergeLeft = false;
            // The target lane is the first lane past the left storage lanes, so vehicles aiming
            // further right may be merging into it.
            if (ln == lnkNext.mLeftStorageLanesNum && lnkNext.mLeftStorageLanesNum > 0)
            {
                bMerge = true;
            }

            // The target lane is the last lane before the right storage lanes, so vehicles aiming
            // further left may be merging into it.
            if (ln == lnkNext.mLinkLanesNumberAtExit - lnkNext.mRightStorageLanesNum - 1 &&
                lnkNext.mRightStorageLanesNum > 0)
            {
                bMergeLeft = true;
            }

            // It can be multiple vehs already approved, and close together, because signal phase changed
            bool bAheadLeft;
            bool bAheadRight;
            bAheadLeft = false;
            bAheadRight = false;
            // Node that the next path crosses; its links hold the approved-vehicle lists scanned
            // below.
            TNode nod = NetManagerUnitUnit.gNetManager.mNodes[lnkNext.mLanes[ln].mLaneEntryNodePaths[pn]
                .mPathNodeId];


            // Find aproved vehicles which has no validated move to next link yet
            int vehNum = 0; // Look vehs+space should be less than 4 vehs
            // Node links are probed at indices 1 to 9; empty positions return null.
            for (int i = 1; i <= 9; i++)
            {
                TLink link = nod.GetLink(i);
                if (link != null)
                {
                    // Walks each link's approved list from last to first.
                    for (int v = link.mApprovedVehList.Count - 1; v >= 0; v--)
                    {
                        TVehInfo vi = link.mApprovedVehList.GetListVehInfo(v);
                        TVehicle unSIMVeh = NetManagerUnitUnit.gNetManager.GetNetworkVehicle(vi.vehID);
                        int vehLn = 0;
                        double vehToEntry = 0d;
                        object unSIMLnk =
                            unSIMVeh.GetRouteLinkPosition(ref vehLn, ref vehToEntry, ref pn,
                                ref upTurnFlag,
                                vi.mVehRouteStep + 1, false);
                        // Counts only vehicles heading for the same next link and lane whose move
                        // onto it is not yet approved. Each one claims its length plus gap ahead
                        // of this vehicle.
                        if (unSIMLnk == lnkNext &&
                            vehLn == ln &&
                            !unSIMVeh.RouteStepIsApproved(vi.mVehRouteStep + 1))
                        {
                            entryToPathEntry += unSIMVeh.mVehLength + CommonConstantsUnit.gIntervalBetweenVehs10;
                            vehNum++;
                            // Notes whether any such vehicle may sit in the neighbouring lane, so
                            // that lane is checked too.
                            if (bMergeLeft && !bAheadLeft)
                            {
                                if (unSIMVeh.MinMandatoryDistanceMinLaneId(vi.mVehRouteStep + 1) > ln)
                                {
                                    bAheadLeft = true;
                                }
                            }

                            if (bMerge && !bAheadRight)
                            {
                                if (unSIMVeh.MinMandatoryDistanceMaxLaneId(vi.mVehRouteStep + 1) < ln)
                                {
                                    bAheadRight = true;
                                }
                            }
                        }
                    }
                }
            }


            // Four or more vehicles already waiting for the same entry mean no room.
            if (vehNum >= 4)
            {
                res = false;
                return res;
            }

            // The usable stopping length on the next link, but never less than one vehicle plus
            // gap.
            double maxStopDist =
                Math.Max(lnkNext.mInputLinkLength + nodeExitToEntry, mVehLength + CommonConstantsUnit.gIntervalBetweenVehs10);
            if (maxStopDist < entryToPathEntry)
            {
                res = false;
                return res;
            }

            // Vehicles are searched up to the claimed entry space plus gMaxLength10.
            limit = entryToPathEntry + CommonConstantsUnit.gMaxLength10;
            TVehicle[] vehS = new TVehicle[4];
            int i2;
            int merge_ln;
            SIM_NeighborVehType vehInd;
            double dis;

            // Pass 0 checks the target lane; pass 1 checks ln + 1 and pass 2 checks ln - 1, each
            // only when the earlier scan found a vehicle that may be there.
            for (i2 = 0; i2 <= 2; i2++)
            {
                merge_ln = ln;
                if (i2 == 1)
                {
                    //  Look to left
                    if (bAheadLeft == false)
                    {
                        continue;
                    }
                    merge_ln = ln + 1;
                }
                // Look to right
                else if (i2 == 2)
                {
                    if (bAheadRight == false)
                    {
                        continue;
                    }
                    merge_ln = ln - 1;
                }

                lnkNext.GetLinkVehicleAhead(ref vehS, merge_ln, -134217727d, limit, mVehicleId, null, false);
                for (vehInd = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)vehInd <= 3; vehInd += 1)
                {
                    if (vehS[(int)vehInd] != null)
                    {
                        // Space left behind each found vehicle, counting this vehicle and those
                        // already queued (vehNum + 1), shrinks maxStopDist when it falls inside
                        // the link.
                        dis = vehS[(int)vehInd]
                            .AvailableDistBehindVehicle(entryToPathEntry + 1 - nodeExitToEntry, vehNum + 1);
                        if (dis < lnkNext.mInputLinkLength)
                        {
                            // Dont change speed for enter between aproved vehs
                            maxStopDist = Math.Min(maxStopDist, dis + nodeExitToEntry);
                        }

                        // Not enough room. While recording, a stopped queued vehicle filling the
                        // entry adds a queue sample on lane ln before returning false.
                        if (maxStopDist < entryToPathEntry)
                        {
                            //  No enough space. Record queuinng
                            if (SimSchedulerUnitUnit.gScheduler.bRecording &&
                                vehS[(int)vehInd].mVehSpeed < CommonConstantsUnit.gStopMovingSpeed &&
                                (vehS[(int)vehInd].mVehFlags & eVehFlags.VF_LN_QUEUE) ==
                                eVehFlags.VF_LN_QUEUE && maxStopDist <= mVehLength + CommonConstantsUnit.gIntervalBetweenVehs10)
                            {
                                lnkNext.mLanesStatInfo[ln].AddStatInfoQueue(
                                    SimSchedulerUnitUnit.gScheduler.mCurSimulationInterval, lnkNext.mInputLinkLength - CommonConstantsUnit.typLength,
                                    CommonConstantsUnit.typLength);
                            }

                            res = false;
                            return res;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Slowest speed the vehicle may drive at route step route_step, capped by max_speed.
        /// Checks are applied in order of lead vehicles, stop bar, downstream lane list, turn path,
        /// lane-change tracking, mandatory-change distance and next step. Each check may only lower
        /// the speed, and every return is at least dec.
        /// </summary>
        private double SpeedForLink(int route_step, double max_speed)
        {
            // Return slowest speed for link at the step
            TLink curLnk;
            LinkLaneUnit.TLane curLn;
            TNodePathCurve path;
            int dt = 0;
            int nextLn = 0;
            int nextPn = 0;
            double nextDist = 0d;

            bool IsEnteringRndA;

            int ln;
            double dist = 0d;
            int pn = 0;
            SIM_NeighborVehType i;
            TLink nextLnk;
            TLink upLnk;
            int storageLanesNum = 0;
            double dec;
            double StopDist;
            double distToCurve;
            double trnspd;
            double maxHardDecelDist;
            double maxNormDecelDist;
            double downLnkDist = 0d;
            double upLnkDist = 0d;
            double upLnkPos;
            int upTurnFlag = 0;

            ln = 0;
            int upLanesLog = 0;

            // Distance needed to stop from max_speed with normal deceleration, plus one step of
            // travel. For max_speed 1000 and normal deceleration 100, this is 1000 + 1000000/2000
            // = 1500.
            maxNormDecelDist = max_speed + (max_speed * max_speed / (20 * CommonConstantsUnit.gVehNormalDeceleration));
            // Lowest speed reachable in one step. Once speed falls to it, further checks cannot
            // lower the result.
            dec = Math.Max(0, mVehSpeed - CommonConstantsUnit.gVehMaxDeceleration);

            // dist is the vehicle position measured on this step's link; ln and pn are the lane
            // and node path there, either may be negative.
            curLnk =
                (TLink)GetRouteLinkPosition(ref ln, ref dist, ref pn, ref upTurnFlag, route_step,
                    false);

            if (ln >= 0)
            {
                curLn = curLnk.mLanes[ln];
            }
            else
            {
                curLn = null;
            }

            if (curLn != null && pn >= 0)
            {
                path = curLn.mLaneEntryNodePaths[pn];
            }
            else
            {
                path = null;
            }

            IsEnteringRndA = InDirectionToRTI(route_step);

            double speed = mVehRouteLinksSpeed[route_step]; // link according to its lane speed limit
            // Still upstream of where the path meets its lane, so the lane limit may be exceeded
            // by what normal braking over the remaining distance can shed.
            if (path != null && dist < -path.mNodePathExitToLaneEntry)
            {
                speed = Math.Sqrt(-(dist + path.mNodePathExitToLaneEntry) * 20 * CommonConstantsUnit.gVehNormalDeceleration + (speed * speed));
            }
            if (speed > max_speed)
            {
                speed = max_speed;
            }

            // How far ahead lead vehicles matter: the stopping distance plus one maximal vehicle
            // length past the current position.
            double leadLookAHG = dist + maxNormDecelDist + CommonConstantsUnit.gMaxLength10;
            speed = Math.Min(speed, SpeedForVehsAhead(route_step, max_speed, leadLookAHG));
            // Called with the same look-ahead; its effect is not shown here.
            CheckRemoveVehNewApproval(route_step, leadLookAHG);
            if (speed <= dec)
            {
                // Already pulling as best as can with current lane assignment
            }
            else
            {
                // Caculate speed to safely stop on stop bar
                distToCurve = curLnk.DistanceToPathCurveEntry(dist, ln, IsEnteringRndA);
                // For approaches into a TNodeRTPathCurve node, the distance is re-measured from
                // mDownRTIToNodeDist instead of the curve entry.
                if (IsEnteringRndA)
                {
                    // Entering RTI
                    distToCurve = distToCurve - curLnk.mDownRTIToNodeDist + curLnk.mLinkExitToNode;
                }

                // Requires a stop at the curve when it is inside braking range, the direction is a
                // routed one, the time to the stop bar is below MAX_GAP_TIME_TO_APPROVE and the
                // step is not approved.
                if (!IsEnteringRndA && distToCurve < maxNormDecelDist &&
                    (byte)mVehRouteDirections[route_step] <= 6 && mTimeToStopBar[route_step] < UnsignalUnitUnit.MAX_GAP_TIME_TO_APPROVE && !RouteStepIsApproved(route_step)
                    /* if is next approach and not approved*/)
                {
                    // A conditional approval allows the harsh-braking profile, so the vehicle
                    // keeps moving longer before committing.
                    if (RouteStepIsCondApproved(route_step))
                    {
                        // Note there is no check for WaitingQueueveh for IMS with queque
                        speed = Math.Min(speed, GetHarshStopSpeed(distToCurve));
                    }
                    else
                    {
                        speed = Math.Min(speed, MaxSpeedToTarget(0, distToCurve));
                    }
                }

                // Only for the first step with no vehicle in the behind slot (index 3), near the
                // curve.
                if (distToCurve < maxNormDecelDist + CommonConstantsUnit.gMaxLength10 + (curLnk.mDownRTIToNodeDist - curLnk.mLinkExitToNode) &&
                    mRouteNeighborVehs[route_step][3] == null /* vehicle behind*/ && route_step == 1)
                {
                    // Fills downLnkDist and upLnkDist for the current lane at the vehicle's own
                    // position.
                    curLnk.mLanes[mCurLaneId].GetDownLaneList(mVehLinkDistance, ref downLnkDist, ref upLnkDist, ref dt, ref storageLanesNum);
                    if (downLnkDist > 0)
                    {
                        nextLnk =
                            (TLink)GetRouteLinkPosition(ref nextLn, ref nextDist, ref nextPn,
                                ref upTurnFlag, route_step + 1, false);
                        // Applies only when the next path leaves more than half its exit-to-entry
                        // length beyond downLnkDist.
                        if (nextLnk != null && nextPn >= 0 &&
                            nextLnk.mLanes[nextLn].mLaneEntryNodePaths[nextPn].mSourceLaneEntryToDestLaneEntry - downLnkDist >
                            nextLnk.mLanes[nextLn].mLaneEntryNodePaths[nextPn].mSourceLaneExitToDestLaneEntry / 2)
                        {
                            speed = Math.Min(speed, MaxSpeedToTarget(upLnkDist, downLnkDist - mVehLinkDistance));
                            if (speed <= dec)
                            {
                                return Math.Max(dec, speed);
                            }
                        }
                    }
                }

                // A negative mVehLinkDistance on step 1 means the vehicle is still on the node
                // path into this link. The upstream source link and lane are then checked as well.
                if (route_step == 1 && path != null && mVehLinkDistance < 0)
                {
                    upLnk = NetManagerUnitUnit.gNetManager.mNodes[path.mPathNodeId]
                        .mNodeLinks[path.mSourceApproachId];
                    // Converts the position to the upstream lane's coordinates.
                    upLnkPos = mVehLinkDistance + path.mSourceLaneEntryToDestLaneEntry;
                    upLnk.mLanes[path.mSourceLaneId].GetDownLaneList(upLnkPos, ref downLnkDist, ref upLnkDist, ref dt,
                        ref upLanesLog);
                    if (downLnkDist > 0 && downLnkDist - (upLnk.mInputLinkLength + path.mLaneExitToNodePathEntry) <
                        path.mSourceLaneExitToDestLaneEntry / 2)
                    {
                        // Do not stop on destination intersection minipath
                        if (speed <= dec)
                        {
                            return Math.Max(dec, speed);
                        }

                        speed = Math.Min(speed, MaxSpeedToTarget(upLnkDist, downLnkDist - upLnkPos));
                        if (speed <= dec)
                        {
                            // A full stop on the minipath withdraws the pending approval
                            // (VF_APPROVED) before returning.
                            if (speed != 0)
                            {
                                return Math.Max(dec, speed);
                            }

                            mNewVehFlags &= ~eVehFlags.VF_APPROVED;
                            return Math.Max(dec, speed);
                        }
                    }
                }

                // Still before the lane entry, so the turn along the path limits speed.
                if (path != null && dist <= -path.mNodePathExitToLaneEntry)
                {
                    // Check that speed allows to do turn correctly
                    speed = Math.Min(speed, curLnk.mLanes[ln].mLaneEntryNodePaths[pn].GetVehPathSpeed(this, route_step, dist, dec));

                    // The turn speed comes from the previous step, or mOrigTurnSpeed on the first
                    // step.
                    if (route_step > 1)
                    {
                        trnspd = mVehRouteTurnSpeed[route_step - 1];
                    }
                    else
                    {
                        trnspd = mOrigTurnSpeed;
                    }

                    // If the turn speed is lower, the speed is limited to what normal slowing can
                    // reach by the curve entry, rather than to the turn speed itself.
                    if (trnspd < speed)
                    {
                        // Calulate limit speed by possible deceleration if current speed already too high
                        StopDist = path.mSourceLaneEntryToCurveEntry - (dist + path.mSourceLaneEntryToDestLaneEntry);
                        trnspd = FindSlowingSpeed(trnspd, StopDist);
                    }

                    speed = Math.Min(speed, trnspd);
                    if (speed <= dec)
                    {
                        return Math.Max(dec, speed);
                    }

                    // If have not rti and stopping point then reduce speed to allow to stop
                    if (path is TNodeRTPathCurve &&
                        RouteStepIsApproved(route_step - 1) == false)
                    {
                        // On a TNodeRTPathCurve whose previous step is not approved, the vehicle
                        // must be able to stop at mRTLaneStopFromLaneEntry.
                        StopDist = path.mRTLaneStopFromLaneEntry - dist;
                        if (StopDist > 0)
                        {
                            speed = Math.Min(speed, MaxSpeedToTarget(0, StopDist));
                        }
                    }

                    if (speed <= dec)
                    {
                        return Math.Max(dec, speed);
                    }
                }


                // Done with all calculations which should applu for not overpass nex link

                // Next step is one
                // Will we change lane?
                bool bAheadsSet = false;
                // On the current link, tracks vehicles involved in lane changes next to this one.
                // Mandatory merges come first, then courtesy toward vehicles flagged as merging
                // into this lane.
                if (route_step == 1)
                {
                    //  Set variables for lane checks. This is for courtesy or mandatory LC for directional lanes.
                    //  Not forced
                    bool bMergeAheadRight = false;
                    bool bMergeAheadLeft = false;
                    bool bMandToRight = false;
                    int mandLnNum;
                    double minForMand;

                    // Target lane of this vehicle's own merge: left is mCurLaneId - 1 and right is
                    // mCurLaneId + 1; -1 means none.
                    if ((mNewVehFlags & eVehFlags.VF_MERGE_LEFT) == eVehFlags.VF_MERGE_LEFT)
                    {
                        mandLnNum = mCurLaneId - 1;
                    }
                    else if ((mNewVehFlags & eVehFlags.VF_MERGE_RIGHT) == eVehFlags.VF_MERGE_RIGHT)
                    {
                        bMandToRight = true;
                        mandLnNum = mCurLaneId + 1;
                    }
                    else
                    {
                        mandLnNum = -1;
                    }

                    if (mandLnNum >= 0)
                    {
                        // Already mandatory: any speed down to dec is acceptable. Anticipated: at
                        // least twice gMinSpeedForLaneChange. Otherwise: at least two thirds of
                        // the step-1 link speed.
                        minForMand = dec;
                        // Not set for mandatory yet- will be close lc
                        if ((mNewVehFlags & eVehFlags.VF_LC_MAND) != eVehFlags.VF_LC_MAND)
                        {
                            if ((mNewVehFlags & eVehFlags.VF_LC_ANTIC) == eVehFlags.VF_LC_ANTIC)
                            {
                                // Anticipate LC but nt forced
                                minForMand = 2 * CommonConstantsUnit.gMinSpeedForLaneChange;
                            }
                            else
                            {
                                minForMand = 2 * mVehRouteLinksSpeed[1] / 3;
                            }
                        }

                        if (speed >= minForMand)
                        {
                            findVehToTrack(mandLnNum, VehicleUnitUnit.noFlags, bMandToRight, ref bAheadsSet, ref speed);
                            if (bMandToRight)
                            {
                                bMergeAheadRight = true;
                            }
                            else
                            {
                                bMergeAheadLeft = true;
                            }
                        }
                    }

                    // While mLaneChangeTime10 is positive, the vehicle is counted as in lane
                    // mCurLaneId + 1 for the courtesy checks.
                    mandLnNum = mCurLaneId;
                    if (mLaneChangeTime10 > 0)
                    {
                        mandLnNum = mCurLaneId + 1;
                    }

                    // Vehicles in the lane to the left that want to merge right are tracked.
                    // Higher driver types also respond to anticipated and mandatory lane changes.
                    if (mandLnNum > 0 && bMergeAheadLeft == false)
                    {
                        if (mDriverType >= VehicleUnitUnit.AGGRESSIVE_DRIVER_TYPE)
                        {
                            // Find veh for close discretionary lc
                            findVehToTrack(mandLnNum - 1,
                                eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, false,
                                ref bAheadsSet, ref speed);
                        }
                        else if (mDriverType >= 1)
                        {
                            findVehToTrack(mandLnNum - 1, eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_ANTIC, false,
                                ref bAheadsSet, ref speed);
                        }
                        else
                        {
                            findVehToTrack(mandLnNum - 1, eVehFlags.VF_MERGE_RIGHT, false, ref bAheadsSet, ref speed);
                        }
                    }

                    // Mirror check for the lane to the right, tracking vehicles that want to merge
                    // left.
                    if (mandLnNum < curLnk.mLinkLanesNumberAtExit - 1 && bMergeAheadRight == false)
                    {
                        if (mDriverType >= VehicleUnitUnit.AGGRESSIVE_DRIVER_TYPE)
                        {
                            // Find veh for close discretionary lc
                            findVehToTrack(mandLnNum + 1,
                                eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, true,
                                ref bAheadsSet, ref speed);
                        }
                        else if (mDriverType >= 1)
                        {
                            findVehToTrack(mandLnNum + 1, eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_ANTIC, true,
                                ref bAheadsSet, ref speed);
                        }
                        else
                        {
                            findVehToTrack(mandLnNum + 1, eVehFlags.VF_MERGE_LEFT, true, ref bAheadsSet, ref speed);
                        }
                    }

                    if (speed <= dec)
                    {
                        return Math.Max(dec, speed);
                    }
                }
                else
                {
                    //2-nd and following route steps
                    if (ln > 0)
                    {
                        // Later steps use findVehToTrackNext on the step's link at dist. The
                        // driver-type thresholds here are strict comparisons.
                        if (mDriverType > VehicleUnitUnit.AGGRESSIVE_DRIVER_TYPE)
                        {
                            // Discretionary lanecange for aggressive only
                            findVehToTrackNext(curLnk, dist, ln - 1,
                                eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, false,
                                ref speed, ref bAheadsSet);
                        }
                        else if (mDriverType > 1)
                        {
                            findVehToTrackNext(curLnk, dist, ln - 1, eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_ANTIC,
                                false, ref speed, ref bAheadsSet);
                        }
                        else
                        {
                            findVehToTrackNext(curLnk, dist, ln - 1, eVehFlags.VF_MERGE_RIGHT, false, ref speed,
                                ref bAheadsSet);
                        }
                    }

                    if (ln < curLnk.mLinkLanesNumberAtExit - 1)
                    {
                        // Find veh for close discretionary lc
                        if (mDriverType > VehicleUnitUnit.AGGRESSIVE_DRIVER_TYPE)
                        {
                            findVehToTrackNext(curLnk, dist, ln + 1,
                                eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, false,
                                ref speed, ref bAheadsSet);
                        }
                        else if (mDriverType > 1)
                        {
                            findVehToTrackNext(curLnk, dist, ln + 1, eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_ANTIC,
                                false, ref speed, ref bAheadsSet);
                        }
                        else
                        {
                            findVehToTrackNext(curLnk, dist, ln + 1, eVehFlags.VF_MERGE_LEFT, false, ref speed,
                                ref bAheadsSet);
                        }
                    }
                }

                // Check what if we are blocked by vehs at destination link
                // Changes are not determined yet, we have to use fake startLane
                double startStopDist;
                // A tracked merge vehicle was set and the speed still allows a lane change, so the
                // distance to the mandatory lane-change point is checked.
                if (speed > CommonConstantsUnit.gMinSpeedForLaneChange & bAheadsSet)
                {
                    // Lead vehicle behind at destination link with possible lane change
                    int startLane = ln;
                    // A lane change in progress to the right counts as already in the next lane.
                    if (mVehLaneOffset > 0 && route_step == 1 && mLaneChangeTime10 > 0)
                    {
                        startLane = startLane + 1; // Count as started lane cahnge
                    }

                    startStopDist = GetAdjustedStopBarMandatoryDist(route_step, startLane);
                    // The mandatory point lies within braking range, so the vehicle slows hard,
                    // but not below gMinSpeedForLaneChange.
                    if (startStopDist > 0 &&
                        curLnk.mInputLinkLength - startStopDist <= dist + maxNormDecelDist)
                    {
                        // Hard deceleration to lane for cahnge
                        double hardSpd = Math.Max(mVehSpeed - CommonConstantsUnit.gVehHardDeceleration,
                            CommonConstantsUnit.gMinSpeedForLaneChange);
                        speed = Math.Min(speed, hardSpd);
                        if (speed <= dec)
                        {
                            return Math.Max(dec, speed);
                        }
                    }
                }

                // The vehicle is between lanes on its first step, so the lane change must finish
                // before the mandatory point and before vehicles in the step-1 neighbour slots.
                if (mVehLaneOffset > 0 && route_step == 1)
                {
                    // On checking link
                    if (mLaneChangeTime10 < 0)
                    {
                        startStopDist = GetAdjustedStopBarMandatoryDist(route_step, mCurLaneId);
                    }
                    else
                    {
                        startStopDist = GetAdjustedStopBarMandatoryDist(route_step, mCurLaneId + 1);
                    }

                    // A point already passed is treated as 1 so the following checks still apply.
                    StopDist = distToCurve - startStopDist;
                    if (StopDist < 0)
                    {
                        StopDist = 1;
                    }

                    // The tightest space behind any step-1 neighbour, capped by the link length.
                    maxHardDecelDist = curLnk.mInputLinkLength;
                    for (i = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)i <= 3; i += 1)
                    {
                        if (mRouteNeighborVehs[1][(int)i] != null)
                        {
                            maxHardDecelDist = Math.Min(maxHardDecelDist,
                                mRouteNeighborVehs[1][(int)i].AvailableDistBehindVehicle(dist + maxNormDecelDist + 1, 1));
                        }
                    }

                    if ((maxHardDecelDist - mVehLinkDistance) > 0)
                    {
                        // dst from cur position to certainity point 
                        StopDist = Math.Min(StopDist, ((maxHardDecelDist - mVehLinkDistance))); // FindSpeedForSpace (lane) on destination link
                    }

                    // Just slow down enough to allow change and big dont braking mode start if on stop path
                    if (StopDist <= maxNormDecelDist && StopDist > 0)
                    {
                        // Distance the remaining lane-change time would cover at the current speed
                        // (gMinLaneChangeTime plus mLaneChangeTime10, in tenths). If that is
                        // longer than the room, the vehicle slows.
                        if (((CommonConstantsUnit.gMinLaneChangeTime - (-mLaneChangeTime10)) / 10) * mVehSpeed > StopDist)
                        {
                            speed = Math.Min(speed,
                                Math.Max(CommonConstantsUnit.gMinSpeedForLaneChange,
                                    mVehSpeed - CommonConstantsUnit.gVehHardDeceleration));
                        }

                        if (speed <= dec)
                        {
                            return Math.Max(dec, speed);
                        }
                    }
                }


                // The curve is close and the next step is approved or leads into a
                // TNodeRTPathCurve node, so the next link's limits also matter.
                if (distToCurve < maxNormDecelDist + CommonConstantsUnit.gMaxLength10 &&
                    route_step <= VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
                {
                    if (RouteStepIsNewApproved(route_step) ||
                        // Additional check what vehicle already has approval for next step
                        (InDirectionToRTI(route_step))) // With new appr or next is RTI leading vehicle
                    {
                        if ((byte)mVehRouteDirections[route_step] <= 6 &&
                            route_step < CommonConstantsUnit.MAX_VEH_ROUTE_STEP)
                        {
                            // If the braking distance reaches past the curve (less one maximal
                            // length), the next step's speed applies, with this speed as its cap.
                            // Recursion ends at MAX_VEH_ROUTE_STEP.
                            distToCurve = distToCurve - CommonConstantsUnit.gMaxLength10;
                            if ((speed * speed / (20 * CommonConstantsUnit.gVehNormalDeceleration)) >= distToCurve)
                            {
                                speed = Math.Min(speed, SpeedForLink(route_step + 1, speed));
                            }
                        }
                    }
                }
            }

            // Guarantees the one-step deceleration limit on every path through the method.
            speed = Math.Max(dec, speed);
            return speed;
        }

        /// <summary>
        /// Lowest following speed behind the neighbour slots of route step veh_route_step that lie
        /// within maxDist, starting from maxSpd.
        /// </summary>
        private double SpeedForVehsAhead(int veh_route_step, double maxSpd, double maxDist)
        {
            //  Checks vehicle ahead on route step veh_route_step
            // and adjust speed not to pass the other vehicle closer then following distance

            int ln = 0;
            int pn = 0;
            int up_flag = 0;
            double dist = 0d;
            GetRouteLinkPosition(ref ln, ref dist, ref pn, ref up_flag, veh_route_step, false);
            double limSpeed;
            SIM_NeighborVehType i;
            bool vehChangesLane = false;
            // A nearly stopped vehicle with a lane change under way is not held back by vehicles
            // only on the side it is leaving.
            if (mLaneChangeTime10 != 0 && mVehSpeed <= CommonConstantsUnit.gStopMovingSpeed)
            {
                vehChangesLane = true;
            }

            double res = maxSpd;
            for (i = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)i <= 3; i += 1)
            {
                // Ihe vehicles has to get max distance as well
                if (mRouteNeighborVehs[veh_route_step][(int)i] != null &&
                    mRouteNeighborVehs[veh_route_step][(int)i].mVehLinkDistance <= maxDist)
                {
                    // Following speed from this vehicle's position on the step's link.
                    limSpeed = GetFollowSpeed(dist, mRouteNeighborVehs[veh_route_step][(int)i], 0.0);
                    // A positive mLaneChangeTime10 lets neighbours in lanes up to ln with no
                    // offset be followed at gStopMovingSpeed or more. A negative one does the same
                    // for lanes from ln + 1 up.
                    if (vehChangesLane)
                    {
                        // This vehicle has started lane changing already: speed way depends on lane num ahead to
                        if (mLaneChangeTime10 > 0)
                        {
                            // Shifted to right
                            if (mRouteNeighborVehs[veh_route_step][(int)i].mCurLaneId <= ln &&
                                mRouteNeighborVehs[veh_route_step][(int)i].mVehLaneOffset == 0)
                            {
                                limSpeed = Math.Max(limSpeed, CommonConstantsUnit.gStopMovingSpeed);
                            }
                        }
                        else if (mRouteNeighborVehs[veh_route_step][(int)i].mCurLaneId >= ln + 1 &&
                                 mRouteNeighborVehs[veh_route_step][(int)i].mVehLaneOffset == 0)
                        {
                            limSpeed = Math.Max(limSpeed, CommonConstantsUnit.gStopMovingSpeed);
                        }
                    }

                    res = Math.Min(res, limSpeed);
                }
            }

            return res;
        }

        /// <summary>
        /// True while the vehicle is on a TNodeRTPathCurve path of route link 1 and still short of
        /// its stop point by more than gYieldApproveDist10.
        /// </summary>
        private bool VehNotExitingRTI()
        {
            if (mCurLaneId >= 0 && mVehNodePathId >= 0)
            {
                TLink link = (TLink)mVehRouteLinks[1];
                if (link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is LaneCurveUnit.TNodeRTPathCurve &&
                    mVehLinkDistance <
                    link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mRTLaneStopFromLaneEntry -
                    CommonConstantsUnit.gYieldApproveDist10)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Sets mVehRouteLinks[step]. Step 1 comes from the current node and link ids. Later steps
        /// follow the previous link by its direction, but only after all earlier directions are
        /// routed. Otherwise, and for steps below 1, the slot stays null.
        /// </summary>
        private void AssignRouteStepLink(int step)
        {
            mVehRouteLinks[step] = null;

            if (step == 1)
            {
                mVehRouteLinks[1] = NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
            }
            else if (step > 1)
            {
                // Any earlier direction above 6 means routing is incomplete, so the slot is left
                // null.
                for (int i = 1; i <= step - 1; i++)
                {
                    if ((byte)mVehRouteDirections[i] > 6)
                    {
                        //Not done with routing
                        return;
                    }
                }

                mVehRouteLinks[step] =
                    ((TLink)mVehRouteLinks[step - 1]).NextLinkByDirection(mVehRouteDirections[step - 1]);
            }
        }
    }
}
