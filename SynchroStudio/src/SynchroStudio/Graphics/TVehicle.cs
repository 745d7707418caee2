/*
 * Car-following and gap logic for a simulated vehicle: it measures the room left behind queued
 * vehicles, picks a vehicle to fall in behind when entering a lane, and turns gaps into speeds
 * through deceleration formulas. SpaceOnNextLink adds up the space claimed by vehicles already
 * approved into the same target lane, then calls AvailableDistBehindVehicle, which recurses
 * through neighbouring vehicles with a depth counter. findVehToTrack pages through a window of a
 * lane with GetLinkVehicleAhead and passes its pick to GetVehTrackParameters. That method, like
 * findVehToTrackNext, only lowers the caller's minSpd and may set bWait. All of this reads the
 * shared project parameters and this vehicle's position, length, speed and flags on the link at
 * route index 1.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Graphics
{
    public partial class TVehicle
    {
        /// <summary>
        /// Returns how much distance is free behind this vehicle, recursing into the vehicles ahead
        /// of and beside it so that a whole queue is measured. Each hop adds this vehicle's length
        /// plus the standard spacing to max_needed_dist. vehs_ahead_number counts the hops and
        /// bounds the recursion: at 4 the speed check below returns without recursing.
        /// </summary>
        private double AvailableDistBehindVehicle(double max_needed_dist, int vehs_ahead_number)
        {
            double available_dist;
            double result_dist;
            TVehicle[] veh_to_track = new TVehicle[4];   // Incoming veh neighbors from link to track for lane changeing
            SIM_NeighborVehType n;
            // Route index 1 is the link that mVehLinkDistance, mCurLaneId and
            // mRouteNeighborVehs[1] refer to.
            TLink lnk = (TLink)mVehRouteLinks[1];

            // When the room behind the rear already covers the request, exactly the requested
            // amount is reported. E.g. distance 500, length 50 and request 300 give 450 ≥ 300, so
            // 300 is returned.
            if (mVehLinkDistance - mVehLength >= max_needed_dist)
            {
                return (max_needed_dist);
            }

            // A stopped vehicle, or a chain four hops deep, ends the recursion. The room is its
            // rear position plus the braking term v²/(20·gVehHardDeceleration), so a slow vehicle
            // adds little beyond its rear.
            if (mVehSpeed < SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed || vehs_ahead_number >= 4)
            {
                return (mVehLinkDistance - mVehLength + mVehSpeed * mVehSpeed / (20 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration));
            }

            // On a link longer than the threshold, with route step 1 approved and not exiting, the
            // whole input link length counts as available and no neighbours are examined.
            if (lnk.Geometry.InputLinkLength > SynchroDesktopSession.ProjectModel.ProjectParameters.availableDistBehindMinLinkLength && RouteStepIsApproved(1) &&
                mVehRouteDirections[1] != DirectionEnum.LN_EXIT)
            {
                return (lnk.Geometry.InputLinkLength);
            }

            // Starts from the link length and keeps the smallest value reported by any neighbour.
            available_dist = lnk.Geometry.InputLinkLength;
            for (n = SIM_NeighborVehType.SIM_VEH_AHEAD; n <= SIM_NeighborVehType.SIM_VEH_LEFT; n++)
            {
                if (mRouteNeighborVehs[1][(int)n] != null)
                {
                    available_dist = Math.Min(available_dist,
                        mRouteNeighborVehs[1][(int)n].AvailableDistBehindVehicle(max_needed_dist + mVehLength +
                            SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10, vehs_ahead_number + 1));
                }
            }

            // The remaining distance to the link end, rounded, decides whether a mandatory lane
            // change is pending. If one is pending and mVehLaneOffset is 0, the vehicle in the
            // target lane is measured too, because it can also limit the queue.
            SIM_ChangeLaneDirection changeLaneDirection = MandatoryChangeLaneDirection((int)Math.Round(lnk.Geometry.InputLinkLength - mVehLinkDistance, MidpointRounding.ToEven));
            if (changeLaneDirection == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT && mVehLaneOffset == 0)
            {
                // GetVehicleAhead fills veh_to_track. After a right change only the right-hand
                // slot is read, and after a left change only the left-hand slot.
                GetVehicleAhead(ref veh_to_track, SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT, available_dist, InDirectionToRTI(1), (short)mCurLaneId);

                if (veh_to_track[(int)SIM_NeighborVehType.SIM_VEH_RIGHT] != null)
                {
                    available_dist = Math.Min(available_dist,
                        veh_to_track[(int)SIM_NeighborVehType.SIM_VEH_RIGHT].AvailableDistBehindVehicle(max_needed_dist + mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10, vehs_ahead_number + 1));
                }
            }

            if (changeLaneDirection == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT && mVehLaneOffset == 0)
            {
                GetVehicleAhead(ref veh_to_track, SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT, available_dist, InDirectionToRTI(1), (short)mCurLaneId);

                if (veh_to_track[(int)SIM_NeighborVehType.SIM_VEH_LEFT] != null)
                {
                    available_dist = Math.Min(available_dist, veh_to_track[(int)SIM_NeighborVehType.SIM_VEH_LEFT].
                        AvailableDistBehindVehicle(max_needed_dist + mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10, vehs_ahead_number + 1));
                }
            }

            // Takes this vehicle's own length and spacing off what remains, so the result is the
            // room behind its rear. E.g. available 800, spacing 30 and length 50 give 720.
            result_dist = available_dist - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 - mVehLength;

            // When the next route step exits the network and more than half the link is free, the
            // deduction is skipped.
            if (mVehRouteDirections[1] == DirectionEnum.LN_EXIT && available_dist > lnk.Geometry.InputLinkLength / 2.0)
                result_dist = available_dist;

            return (result_dist);
        }

        /// <summary>
        /// Gives the curve direction of the node path the vehicle is on. Unlike GetVehCurPathNodeId
        /// it does not test for a negative mVehNodePathId, so callers must hold a valid path index.
        /// </summary>
        private DirectionEnum CurPathDirection()
        {
            return (((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry
                .CurveDirection);
        }

        /// <summary>
        /// Gives the highest speed from which the vehicle can still slow to u within distance s at
        /// normal deceleration, using v² = u² + 20·decel·s. E.g. u 0, s 100 and decel 5 give 100.
        /// The result is floored at the current speed less gVehNormalDecelPlus, so with speed 150
        /// and that value 20 it returns 130.
        /// </summary>
        private double FindSlowingSpeed(double u, double s)
        {
            double av_spd;
            // With no distance left, the target speed itself is returned.
            if (s <= 0)
            {
                av_spd = u;
            }
            else
            {
                av_spd = Math.Sqrt(20 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration * s + u * u);
            }

            return (Math.Max(av_spd, mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDecelPlus));
        }

        /// <summary>
        /// Searches lane lne of the current link for the vehicle this one should fall in behind. A
        /// candidate must carry every bit of flgs, and must sit in lne when flgs is not empty. Both
        /// vehicles are then projected over a reaction period; the candidate is picked when this
        /// vehicle stays at or behind its rear limit. The pick goes to GetVehTrackParameters, which
        /// can lower minSpd and set bWait.
        /// </summary>
        private TVehicle findVehToTrack(int lne, eVehFlags flgs, bool bToRight, ref bool bWait, ref double minSpd)
        {
            bool loop_stop, dont_loop;
            double flw_pos, gap;
            int reaction_time_steps;
            TVehicle[] neighbor_vehs = new TVehicle[4];
            SIM_NeighborVehType al;
            TVehicle found_veh = null;
            TVehicle tempLastProcessedVeh = null;
            TVehicle ret = null;

            TLink lnk = (TLink)mVehRouteLinks[1];

            // The search window runs from twice the link speed behind the vehicle to its
            // look-ahead distance in front.
            double rear_distance = mVehLinkDistance - lnk.GetLinkSpeed() * 2;
            double front_distance = mVehLinkDistance + LookAheadDistance();

            // Each call returns one batch of neighbours; tempLastProcessedVeh and the advancing
            // rear_distance page through the lane. The loop ends when a call returns no other
            // vehicle, when the window is used up, or when a vehicle beyond the current pick
            // appears.
            do
            {
                loop_stop = true;
                dont_loop = false;
                lnk.GetLinkVehicleAhead(ref neighbor_vehs, lne, rear_distance, front_distance, mVehicleId, tempLastProcessedVeh, false, -1, 0);

                for (al = SIM_NeighborVehType.SIM_VEH_AHEAD; al <= SIM_NeighborVehType.SIM_VEH_LEFT; al++)
                {
                    if (neighbor_vehs[(int)al] != null && neighbor_vehs[(int)al] != this)
                    {
                        loop_stop = false;

                        if (neighbor_vehs[(int)al].mVehLinkDistance >= rear_distance)
                        {
                            // Moving the rear bound 1 past the vehicle just seen keeps the next
                            // call from returning it again.
                            rear_distance = neighbor_vehs[(int)al].mVehLinkDistance + 1.0;
                            tempLastProcessedVeh = neighbor_vehs[(int)al];
                        }

                        if (rear_distance >= front_distance)
                        {
                            dont_loop = true;
                        }

                        // A vehicle beyond the current pick ends the scan instead of replacing it.
                        // A nearer qualifying vehicle in the same batch can still replace the
                        // pick.
                        if (found_veh != null && neighbor_vehs[(int)al].mVehLinkDistance > found_veh.mVehLinkDistance)
                        {
                            dont_loop = true;
                        }
                        else if ((neighbor_vehs[(int)al].mVehFlags & flgs) == flgs)	// it is an approved vehicle
                        {
                            if (flgs == GraphicsConstants.noFlags || neighbor_vehs[(int)al].mCurLaneId == lne)
                            {
                                // When the neighbour is faster, the reaction steps are the speed
                                // difference over gVehNormalDecelPlus, rounded, with a minimum of
                                // 1. The neighbour moves at the mean of both speeds, this vehicle
                                // at its own. E.g. speeds 300 and 200 with value 20 give 5 steps:
                                // the neighbour advances 500·5/20 = 125, this vehicle 200·5/10 =
                                // 100.
                                if (neighbor_vehs[(int)al].mVehSpeed > mVehSpeed)   // collide in future
                                {
                                    reaction_time_steps = (int)Math.Round((neighbor_vehs[(int)al].mVehSpeed - mVehSpeed) / SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDecelPlus, MidpointRounding.ToEven);

                                    if (reaction_time_steps == 0)
                                    {
                                        reaction_time_steps = 1;
                                    }

                                    flw_pos = neighbor_vehs[(int)al].mVehLinkDistance + (neighbor_vehs[(int)al].mVehSpeed + mVehSpeed) * reaction_time_steps / 20;
                                    gap = mVehLinkDistance + mVehSpeed * reaction_time_steps / 10;
                                }
                                else if (neighbor_vehs[(int)al].mVehSpeed < mVehSpeed)   // recede
                                {
                                    if (flgs == GraphicsConstants.noFlags && (mNewVehFlags & eVehFlags.VEH_APPROVED_CAV) == eVehFlags.VEH_APPROVED_CAV)
                                    {
                                        reaction_time_steps = (int)Math.Round((mVehSpeed - neighbor_vehs[(int)al].mVehSpeed) / SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration, MidpointRounding.ToEven);
                                    }
                                    else
                                    {
                                        reaction_time_steps = (int)Math.Round((mVehSpeed - neighbor_vehs[(int)al].mVehSpeed) / SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDecelPlus, MidpointRounding.ToEven);
                                    }


                                    if (reaction_time_steps == 0)
                                    {
                                        reaction_time_steps = 1;
                                    }

                                    flw_pos = neighbor_vehs[(int)al].mVehLinkDistance + neighbor_vehs[(int)al].mVehSpeed * reaction_time_steps / 10;
                                    gap = mVehLinkDistance + (neighbor_vehs[(int)al].mVehSpeed + mVehSpeed) * reaction_time_steps / 20;
                                }
                                else
                                {
                                    // At equal speeds the current positions are compared.
                                    flw_pos = neighbor_vehs[(int)al].mVehLinkDistance;
                                    gap = mVehLinkDistance;
                                }

                                // If either vehicle counts as CAV, the positions are aligned by
                                // half the length difference and no spacing is taken off.
                                // Otherwise the neighbour's length and the spacing are subtracted,
                                // which gives its rear limit.
                                bool bCAV = false;

                                if (flgs == GraphicsConstants.noFlags && (mVehFlags & eVehFlags.VEH_APPROVED_CAV) == eVehFlags.VEH_APPROVED_CAV)
                                    bCAV = true;

                                if ((neighbor_vehs[(int)al].mVehFlags & eVehFlags.VEH_APPROVED_CAV) == eVehFlags.VEH_APPROVED_CAV)
                                    bCAV = true;

                                if (bCAV)
                                {
                                    flw_pos += (-neighbor_vehs[(int)al].mVehLength + mVehLength) / 2;

                                    // On an exact tie, a move to the right raises gap by 1, so the
                                    // neighbour fails the gap <= flw_pos test below.
                                    if (flw_pos == gap)
                                    {
                                        if (bToRight)
                                        {
                                            gap++;	// for putting to a vehicle behind
                                        }
                                    }
                                }
                                else
                                {
                                    flw_pos = flw_pos - neighbor_vehs[(int)al].mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10;
                                }

                                if (gap <= flw_pos)
                                {
                                    found_veh = neighbor_vehs[(int)al];
                                }
                            }
                        }
                    }
                }
            } while (!(loop_stop || dont_loop));

            if (found_veh != null)
            {
                ret = found_veh;
                GetVehTrackParameters(found_veh, ref bWait, ref minSpd);
            }

            return (ret);
        }

        /// <summary>
        /// Turns the tracked vehicle into a speed cap and a wait decision. minSpd can only fall
        /// here. When the vehicle is fully ahead and the follow speed is within one normal
        /// deceleration of the current speed, bWait keeps the caller's value.
        /// </summary>
        private void GetVehTrackParameters(TVehicle vehicle, ref bool bWait, ref double minSpd)
        {
            // The tracked vehicle's rear, less the spacing, is behind this vehicle's position, so
            // the two overlap along the link.
            if (vehicle.mVehLinkDistance - vehicle.mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 < mVehLinkDistance)
            {
                // If it sits in lane mCurLaneId+1 with VEH_RIGHT_WAIT, or in lane mCurLaneId-1
                // with VEH_LEFT_WAIT, and is not faster, bWait is cleared.
                if (((vehicle.mCurLaneId == mCurLaneId + 1 && (vehicle.mVehFlags & eVehFlags.VEH_RIGHT_WAIT) == eVehFlags.VEH_RIGHT_WAIT) || (vehicle.mCurLaneId == mCurLaneId - 1 && (vehicle.mVehFlags & eVehFlags.VEH_LEFT_WAIT) == eVehFlags.VEH_LEFT_WAIT)) && vehicle.mVehSpeed <= mVehSpeed)
                {
                    bWait = false;
                }
                else
                {
                    // Otherwise the speed drops by at most one hard deceleration, but not below
                    // the neighbour's speed less twelve hard decelerations. E.g. own 300,
                    // neighbour 100 and hard decel 20 give max(280, −140) = 280.
                    double av_spd = Math.Max(mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration, vehicle.mVehSpeed - 12 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration);
                    minSpd = Math.Min(minSpd, av_spd);
                    bWait = true;
                }
            }
            else
            {
                // When the vehicle is fully ahead, the follow speed for the gap decides: a needed
                // drop larger than gVehNormalDeceleration sets bWait.
                double av_spd = GetFollowSpeed(mVehLinkDistance, vehicle, 0);
                minSpd = Math.Min(av_spd, minSpd);

                if (av_spd < mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
                {
                    bWait = true;
                }
            }
        }

        /// <summary>
        /// Runs the same paging search as findVehToTrack, but on link lnkx starting from position
        /// dist. Vehicles qualify on flags and lane alone, with no projection, and bToRight is not
        /// read. The speed and wait results are computed inline as in GetVehTrackParameters, with
        /// dist in place of this vehicle's position and without the exception for waiting
        /// neighbours.
        /// </summary>
        private TVehicle findVehToTrackNext(object lnkx, double dist, int lne,
            eVehFlags flgs, bool bToRight, ref double minSpd, ref bool bWait)
        {
            bool loop_stop, dont_loop;
            double av_spd;
            TVehicle[] neighbor_vehs = new TVehicle[4];
            SIM_NeighborVehType al;
            TVehicle found_veh = null;
            TVehicle tempLastProcessedVeh = null;
            TVehicle ret = null;

            TLink lnk = (TLink)lnkx;

            double rear_distance = dist - lnk.GetLinkSpeed() * 2;
            double front_distance = dist + LookAheadDistance();

            do
            {
                loop_stop = true;
                dont_loop = false;
                lnk.GetLinkVehicleAhead(ref neighbor_vehs, lne, rear_distance, front_distance, 0, tempLastProcessedVeh, false, -1, 0);

                for (al = SIM_NeighborVehType.SIM_VEH_AHEAD; al <= SIM_NeighborVehType.SIM_VEH_LEFT; al++)
                {
                    if (neighbor_vehs[(int)al] != null)
                    {
                        loop_stop = false;

                        if (neighbor_vehs[(int)al].mVehLinkDistance >= rear_distance)
                        {
                            rear_distance = neighbor_vehs[(int)al].mVehLinkDistance + 1.0;
                            tempLastProcessedVeh = neighbor_vehs[(int)al];
                        }

                        if (rear_distance >= front_distance)
                        {
                            dont_loop = true;
                        }

                        if (found_veh != null && neighbor_vehs[(int)al].mVehLinkDistance > found_veh.mVehLinkDistance)
                        {
                            dont_loop = true;
                        }
                        else if ((neighbor_vehs[(int)al].mVehFlags & flgs) == flgs)	// it is an approved vehicle
                        {
                            // Skips a stopped vehicle whose rear is still below 0 on this link.
                            if (!(neighbor_vehs[(int)al].mVehLinkDistance - neighbor_vehs[(int)al].mVehLength < 0.0 && neighbor_vehs[(int)al].mVehSpeed == 0.0))
                            {
                                if (flgs == GraphicsConstants.noFlags || neighbor_vehs[(int)al].mCurLaneId == lne)
                                {
                                    found_veh = neighbor_vehs[(int)al];
                                }
                            }
                        }
                    }
                }
            } while (!(loop_stop || dont_loop));

            if (found_veh != null)
            {
                ret = found_veh;

                // When the found vehicle overlaps the point dist, the speed gets the same
                // hard-deceleration cap and bWait is set.
                if (found_veh.mVehLinkDistance - found_veh.mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 < dist)
                {
                    av_spd = Math.Max(mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration, found_veh.mVehSpeed - 12 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration);
                    minSpd = Math.Min(minSpd, av_spd);
                    bWait = true;
                }
                else
                {
                    av_spd = GetFollowSpeed(dist, found_veh, 0);
                    minSpd = Math.Min(av_spd, minSpd);

                    if (av_spd < mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
                    {
                        bWait = true;
                    }
                }
            }

            return (ret);
        }

        /// <summary>
        /// Measures the free gap from the point dist, less ABDist, to vehAhead's rear less the
        /// standard spacing. MaxSpeedToTarget turns that gap into a speed, with the leader's speed
        /// as the target. E.g. leader at 1000, length 50, spacing 30, dist 700 and ABDist 0 give a
        /// gap of 220. The gap can be negative and is passed on unchanged.
        /// </summary>
        public double GetFollowSpeed(double dist, TVehicle vehAhead, double ABDist)
        {
            double av_spd;
            double tempVehAheadSpeed = vehAhead.mVehSpeed;
            double d = vehAhead.mVehLinkDistance - vehAhead.mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 - dist - ABDist;

            av_spd = MaxSpeedToTarget(tempVehAheadSpeed, d);

            return (av_spd);
        }

        /// <summary>
        /// Gives the speed that still allows a stop within s under hard deceleration after one more
        /// step at the accelerated speed. That step's travel, (v + gAccelMax)/10, comes off s
        /// first. The result is capped at v + gAccelMax and floored at v − gVehMaxDeceleration.
        /// E.g. hard decel 10, s 500, v 100 and gAccelMax 20 give 500 − 12 = 488 and √(200·488) ≈
        /// 312, which is capped to 120.
        /// </summary>
        private double GetHarshStopSpeed(double s)
        {
            double av_spd;

            // With no distance given, the result is full acceleration.
            if (s <= 0.0)
            {
                av_spd = mVehSpeed + SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMax;
            }
            else
            {
                // Math.Max(0, …) keeps the square root real when s is shorter than the next step's
                // travel.
                av_spd = Math.Sqrt(Math.Max(0, 20 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration * (s - (mVehSpeed + SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMax) / 10)));

                if (av_spd > mVehSpeed + SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMax)
                {
                    av_spd = mVehSpeed + SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMax;
                }
            }

            return (Math.Max(av_spd, mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration));
        }

        /// <summary>
        /// Gives the headway for driver type dt at speed spd, interpolated linearly between the
        /// type's headway0, headway20, headway50 and headway80 values. Metric and non-metric
        /// networks use different speed breakpoints, and above the last breakpoint headway80
        /// applies. E.g. metric, spd 416.5, headway0 20 and headway20 10 give 20 + (−10)·416.5/833
        /// = 15.
        /// </summary>
        private double GetHeadway(double spd, int dt, int hwFact)
        {
            double av_spd;
            int idiff1, idiff2;
            bool isMetric = NetManagerHelper.gNetManager.GetNet().mIsMetric;
            if (isMetric)
            {
                if (spd <= 833)
                {
                    idiff1 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway0;
                    idiff2 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway20;
                    // spd is a double, so the interpolation is not truncated even though the
                    // headway values are ints.
                    av_spd = idiff1 + (idiff2 - idiff1) * spd / 833;
                }
                else if (spd <= 2222)
                {
                    idiff1 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway20;
                    idiff2 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway50;
                    av_spd = idiff1 + (idiff2 - idiff1) * (spd - 833) / 1389;
                }
                else if (spd <= 3611)
                {
                    idiff1 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway50;
                    idiff2 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway80;
                    av_spd = idiff1 + (idiff2 - idiff1) * (spd - 2222) / 1389;
                }
                else
                {
                    av_spd = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway80;
                }
            }
            else
            {
                if (spd <= 294)
                {
                    idiff1 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway0;
                    idiff2 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway20;
                    av_spd = idiff1 + (idiff2 - idiff1) * spd / 294;
                }
                else if (spd <= 735)
                {
                    idiff1 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway20;
                    idiff2 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway50;
                    av_spd = idiff1 + (idiff2 - idiff1) * (spd - 294) / 441;
                }
                else if (spd <= 1176)
                {
                    idiff1 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway50;
                    idiff2 = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway80;
                    av_spd = idiff1 + (idiff2 - idiff1) * (spd - 735) / 441;
                }
                else
                {
                    av_spd = GraphicsConstants.gVehTypes.mDriverTypes[dt].headway80;
                }
            }

            // hwFact is a percentage; 0, negative values and 100 leave the headway unscaled. E.g.
            // 15 with hwFact 150 becomes 22.5.
            if (hwFact > 0 && hwFact != 100)
            {
                av_spd = av_spd * hwFact / 100;
            }

            return (av_spd);
        }

        /// <summary>
        /// Returns the percent of the node path curve already covered, from 0 to 100. Two standard
        /// crosswalk widths come off the curve length. The covered part is the path geometry
        /// offsets, less one crosswalk width, plus the vehicle's rear position and half its speed.
        /// </summary>
        private int GetUpCurveComplete()
        {
            TNodePathCurve node_path = ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId];

            double full_dist = node_path.Geometry.CurveLength - 2 * SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth;
            double cur_dist = node_path.Geometry.SourceLaneExitToDestLaneEntry -
                Math.Max(0, node_path.Geometry.LaneExitToNodePathEntry) - SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth + mVehLinkDistance - mVehLength + mVehSpeed / 2.0;

            // Clamping first means the division runs only when 0 < cur_dist < full_dist, so
            // full_dist is positive there. A non-positive full_dist with a positive cur_dist
            // returns 100. E.g. cur_dist 250 and full_dist 1000 give 25.
            if (cur_dist <= 0)
            {
                return (0);
            }

            if (cur_dist >= full_dist)
            {
                return (100);
            }

            return ((int)Math.Round(cur_dist * 100 / full_dist, MidpointRounding.ToEven));
        }

        private int GetVehCurPathNodeId()
        {
            // Returns 0 instead of indexing the path table when mVehNodePathId is negative.
            if (mVehNodePathId < 0)
            {
                return 0;	// external link
            }

            return ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.PathNodeId;
        }

        /// <summary>
        /// Estimates how many time steps it takes to cover dist while rising toward speed_limit,
        /// using dist·10/speed as the step count. At or above the limit this is plain travel at the
        /// limit. Below it, a mean speed is guessed and refined twice from the acceleration over
        /// the estimated time. E.g. limit 200, v 100, dist 300 and acceleration 10 give mean 150
        /// and 20 steps; the refined speed 100 + 5·20/2 = 150, so 20 is returned.
        /// </summary>
        private int MaxPassDistanceTime(double speed_limit, double dist)
        {
            if (mVehSpeed >= speed_limit)
            {
                return ((int)Math.Round(dist * 10 / speed_limit, MidpointRounding.ToEven));
            }

            double tmp_spd = (speed_limit + mVehSpeed) / 2;

            double tim = Math.Round((dist * 10) / tmp_spd, MidpointRounding.ToEven);
            double vacc = GraphicsConstants.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed) / 2;

            tmp_spd = mVehSpeed + vacc * tim / 2;

            // A refined speed that overshoots the limit or is 0 is replaced by (2·limit + v)/3,
            // which also keeps the next division off zero while speed_limit is positive.
            if (tmp_spd > speed_limit || tmp_spd == 0)
            {
                tmp_spd = (speed_limit * 2 + mVehSpeed) / 3;
            }

            tim = (dist * 10) / tmp_spd;
            tmp_spd = mVehSpeed + vacc * tim / 2;

            if (tmp_spd > speed_limit || tmp_spd == 0)
            {
                tmp_spd = (speed_limit * 2 + mVehSpeed) / 3;
            }

            return ((int)Math.Round((dist * 10) / tmp_spd, MidpointRounding.ToEven));
        }

        /// <summary>
        /// Tests that every bit of the step's conditional-approval mask is set in mVehFlags. Steps
        /// above MAX_ROUTE_STEPS_TO_APROVE are never approved, while a step equal to it still
        /// indexes the mask table.
        /// </summary>
        private bool RouteStepIsCondApproved(int route_step)
        {
            if (route_step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return false;
            }

            return (((mVehFlags & GraphicsConstants.ROUTE_STEP_COND_APPROVED[route_step]) ==
                GraphicsConstants.ROUTE_STEP_COND_APPROVED[route_step]));
        }

        /// <summary>
        /// Applies the same test to mNewVehFlags with the full approval mask.
        /// </summary>
        private bool RouteStepIsNewApproved(int route_step)
        {
            if (route_step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return false;
            }

            return (((mNewVehFlags & GraphicsConstants.ROUTE_STEP_APPROVED[route_step]) ==
                GraphicsConstants.ROUTE_STEP_APPROVED[route_step]));
        }

        /// <summary>
        /// Applies the conditional-approval mask to mNewVehFlags.
        /// </summary>
        private bool RouteStepIsNewCondApproved(int route_step)
        {
            if (route_step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return false;
            }

            return (((mNewVehFlags & GraphicsConstants.ROUTE_STEP_COND_APPROVED[route_step]) ==
                GraphicsConstants.ROUTE_STEP_COND_APPROVED[route_step]));
        }

        /// <summary>
        /// Decides whether the vehicle may enter the link after route step turn, returning false
        /// when the target lane cannot hold it. Direction codes above 6, a TCircle-owned link, a
        /// missing lane group and mEnterBlockedIntersection 1 all return true unchecked. The needed
        /// room grows with each approved vehicle at the node bound for the same lane, and four such
        /// vehicles deny entry. The lane itself, and adjacent lanes when storage restrictions
        /// apply, are then measured through AvailableDistBehindVehicle.
        /// </summary>
        private bool SpaceOnNextLink(int turn)
        {
            bool available;
            TVehicle tempTVeh;
            double dist = 0;
            double nest_link_available_dist;
            double behind_dist;
            int pv_lane = 0;
            int exit_nodepath_id = 0;
            int exit_link_lane_id = 0;
            int l_dist_lane_id = 0;
            double l_lane_dist = 0;
            double blocking_node_gap_cm, lane_turn_dist;
            bool is_left_restricted = false, is_right_restricted = false;
            bool max_left_restricted = false;
            bool min_right_restricted = false;
            int l_create_lane;
            int dist_lane;
            int bi;
            double test_dist;
            SIM_NeighborVehType al;
            TVehicle[] veh_to_track = new TVehicle[4];

            // This runs before every early return, so the lane choice is recalculated even when
            // true comes back without checks.
            CalculateLaneChoice(true);

            available = true;

            if ((byte)mVehRouteDirections[turn] > 6)
            {
                return (available);
            }

            TLink link = (TLink)mVehRouteLinks[turn];

            if (link.mOwnerTObject is TCircle)
            {
                return (available);
            }

            CoreLaneGroup lngrp = link.mLinkApproach.lngrps[(byte)mVehRouteDirections[turn]];
            // pv_lane, dist and exit_nodepath_id receive this vehicle's lane and position on the
            // next link. The call runs before the lane-group null check.
            TLink ret_link = (TLink)GetRouteLinkPosition(ref pv_lane, ref dist, ref exit_nodepath_id, ref exit_link_lane_id, turn + 1, false, 0);	// vehicle position on the next link

            if (lngrp == null)
            {
                return (available);
            }

            if (Convert.ToInt32(lngrp.mEnterBlockedIntersection) == 1)
            {
                return (available);
            }

            // The room needed in the target lane starts with this vehicle's own length plus
            // spacing.
            blocking_node_gap_cm = mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10;

            lane_turn_dist = ret_link.mLanes[pv_lane].mLaneEntryNodePaths[exit_nodepath_id].Geometry.NodePathExitToLaneEntry;

            // Modes 2 and 3 add one or two of those gaps to the usable turn distance.
            if (Convert.ToInt32(lngrp.mEnterBlockedIntersection) == 2)
            {
                lane_turn_dist += blocking_node_gap_cm;
            }

            if (Convert.ToInt32(lngrp.mEnterBlockedIntersection) == 3)
            {
                lane_turn_dist += blocking_node_gap_cm * 2;
            }
            // pv_lane is flagged restricted when it is the first lane after the left storage lanes
            // or the last lane before the right storage lanes.
            if (pv_lane == ret_link.Geometry.LeftStorageLanesNum &&
                ret_link.Geometry.LeftStorageLanesNum > 0)
            {
                is_left_restricted = true;
            }

            if (pv_lane == ret_link.Geometry.LinkLanesNumberAtExit -
                ret_link.Geometry.RightStorageLanesNum - 1 &&
                ret_link.Geometry.RightStorageLanesNum > 0)
            {
                is_right_restricted = true;
            }

            TNode node;

            node = NetManagerHelper.gNetManager.mNodes[ret_link.mLanes[pv_lane].mLaneEntryNodePaths[exit_nodepath_id].Geometry.PathNodeId];

            int vehicleInRouteLinksCount = 0;

            // Checks node link slots 1 to 9 for approved vehicles whose next position is in lane
            // pv_lane of ret_link.
            for (bi = 1; bi <= 9; bi++)
            {
                link = node.GetLink(bi);

                if (link != null)
                {
                    // These calls overwrite exit_nodepath_id and exit_link_lane_id;
                    // exit_nodepath_id is not read again after the node lookup above.
                    for (int l = link.mApprovedVehList.Count - 1; l >= 0; l--)
                    {
                        TVehInfo l_veh = link.mApprovedVehList.GetListVehInfo(l);

                        tempTVeh = NetManagerHelper.gNetManager.GetNetworkVehicle(l_veh.vehID);

                        if (tempTVeh.GetRouteLinkPosition(ref l_dist_lane_id, ref l_lane_dist, ref exit_nodepath_id, ref exit_link_lane_id, l_veh.mVehRouteStep + 1, false, 0) == ret_link
                            && l_dist_lane_id == pv_lane)
                        {		// both vehicles on the same link of course
                            // Each such vehicle adds its length plus spacing. E.g. own 50 + 30 and
                            // two cars of 45 give 80 + 75 + 75 = 230.
                            blocking_node_gap_cm = blocking_node_gap_cm + tempTVeh.mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10;
                            vehicleInRouteLinksCount++;

                            if (vehicleInRouteLinksCount >= 4)
                            {
                                available = false;
                                return (available);
                            }
                            // Another entering vehicle that needs a lane above pv_lane makes
                            // pv_lane+1 worth checking too. One that needs a lane below makes
                            // pv_lane-1 worth checking.
                            if (is_right_restricted && !max_left_restricted &&
                                tempTVeh.MinMandatoryDistanceMinLaneId(l_veh.mVehRouteStep + 1) > pv_lane)
                            {
                                max_left_restricted = true;
                            }

                            if (is_left_restricted && !min_right_restricted &&
                                tempTVeh.MinMandatoryDistanceMaxLaneId(l_veh.mVehRouteStep + 1) < pv_lane)
                            {
                                min_right_restricted = true;
                            }
                        }
                    }
                }
            }


            // The usable length is the link length plus the turn distance, never less than one
            // vehicle length plus spacing.
            nest_link_available_dist = Math.Max(ret_link.Geometry.InputLinkLength + lane_turn_dist, mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10);

            if (nest_link_available_dist < blocking_node_gap_cm)
            {
                available = false;
                return (available);
            }

            test_dist = blocking_node_gap_cm + SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10;

            // Pass 0 checks pv_lane. Passes 1 and 2 check pv_lane+1 and pv_lane-1 only when
            // flagged; continue inside the switch moves on to the next pass.
            for (l_create_lane = 0; l_create_lane <= 2; l_create_lane++)
            {
                dist_lane = pv_lane;

                switch (l_create_lane)
                {
                    case 1:
                        if (!max_left_restricted)
                        {
                            continue;
                        }

                        dist_lane = pv_lane + 1;
                        break;
                    case 2:
                        if (!min_right_restricted)
                        {
                            continue;
                        }

                        dist_lane = pv_lane - 1;
                        break;
                }

                ret_link.GetLinkVehicleAhead(ref veh_to_track, dist_lane, -134217727.0000, test_dist, mVehicleId, null, false, -1, 0);

                for (al = SIM_NeighborVehType.SIM_VEH_AHEAD; al <= SIM_NeighborVehType.SIM_VEH_LEFT; al++)
                {
                    if (veh_to_track[(int)al] != null)
                    {
                        // Each vehicle is asked for the needed room less the turn distance, plus
                        // 1. The depth starts at the number of entering vehicles plus 1, so with
                        // three of them it is 4 and AvailableDistBehindVehicle returns without
                        // recursing.
                        behind_dist = veh_to_track[(int)al].AvailableDistBehindVehicle(blocking_node_gap_cm + 1.0 - lane_turn_dist, vehicleInRouteLinksCount + 1);

                        // A result of at least the link length leaves the estimate unchanged.
                        if (behind_dist < ret_link.Geometry.InputLinkLength)
                        {
                            nest_link_available_dist = Math.Min(nest_link_available_dist, behind_dist + lane_turn_dist);
                        }

                        if (nest_link_available_dist < blocking_node_gap_cm)
                        {
                            // While recording, a stopped approved vehicle that leaves at most one
                            // vehicle gap logs a queue statistic for pv_lane at the link length
                            // less typLength.
                            if (SimSchedulerModel.gScheduler.bRecording && veh_to_track[(int)al].mVehSpeed < SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed && (veh_to_track[(int)al].mVehFlags & eVehFlags.VEH_APPROVED) == eVehFlags.VEH_APPROVED && nest_link_available_dist <= mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10)
                            {
                                ret_link.mLanesStatInfo[pv_lane].AddStatInfoQueue(SimSchedulerModel.gScheduler.mCurSimulationInterval, ret_link.Geometry.InputLinkLength - SynchroDesktopSession.ProjectModel.ProjectParameters.typLength, SynchroDesktopSession.ProjectModel.ProjectParameters.typLength);
                            }

                            available = false;
                            return (available);
                        }
                    }
                }
            }
            return (available);
        }
    }
}
