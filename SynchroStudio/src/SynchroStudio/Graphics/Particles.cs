/*
 * Records per-tick vehicle statistics and updates intersection state for a TVehicle.
 * SaveVehTickStatInfo reports the vehicle's movement on the link in route slot 1 and, on a node
 * transition, adds direction and lane counts to the link in slot 2. The other methods update
 * intersection path timing and cleared percentages, or clear pedestrian ready flags whose crossing
 * windows the vehicle overlaps. All of them read shared vehicle fields (route links and
 * directions, link distance, speeds, lane ids) and look up nodes through
 * NetManagerHelper.gNetManager.
 */
using SynchroStudioCore.Common.SupportClasses; using StatsUnit;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// All of the entities in the simulation can be put onto the same basic structure
    /// of use as particles. Location coordinates, velocity, and maybe some additional
    /// data variables are used but must be dealt with at a higher level
    /// </summary>
    public partial class TVehicle
    {
        /// <summary>
        /// Link statistics are built only while mCurNodeId is positive, but the node-transition
        /// counts at the end depend only on move_to_new_node and mNewNodeId, so they can still run
        /// when mCurNodeId is zero.
        /// </summary>
        private void SaveVehTickStatInfo(int interval, 
                                         bool move_to_new_node,
                                         bool wait_to_enter, 
                                         bool just_entered)
        {
            DirectionEnum direction;

            int lane_index_in_link = 0;
            TLink link;
            double moved_distance;
            DirectionEnum new_direction;
            TVehStatInfo stat_info = new TVehStatInfo();

            if (mCurNodeId > 0)
            {
                if (wait_to_enter)
                {
                    moved_distance = 0;
                }
                else
                {
                    // Normally the distance moved is the growth in link distance, e.g. 100 to 112
                    // gives 12. A smaller new distance falls back to the two speeds' average times
                    // one tenth, e.g. speeds 10 and 14 give 1.2.
                    if (mNewLinkDistance >= mVehLinkDistance)
                    {
                        moved_distance = mNewLinkDistance - mVehLinkDistance;
                    }
                    else
                    {
                        // If we passed the stop bar threshold, just use the average
                        // speed times length of interval
                        moved_distance = (mVehSpeed + mNewVehSpeed) / 20;
                    }
                }
                stat_info.tickVehCurSpeed = mVehSpeed;
                stat_info.tickVehMaxSpeed = mMaxVehSpeed;
                stat_info.tickMovedDistance = moved_distance;
                // Acceleration is stored as the raw speed change over the tick, not divided by any
                // time.
                stat_info.tickVehAccel = mNewVehSpeed - mVehSpeed;
                stat_info.tickVehType = mVehicleType;

                stat_info.tickWaitToEnter = wait_to_enter;
                // A vehicle waiting to enter reports zero speed and acceleration, but its maximum
                // speed is still recorded.
                if (wait_to_enter)
                {
                    stat_info.tickVehAccel = 0;
                    stat_info.tickVehCurSpeed = 0;
                }

                // EXIT_LINK
                if (move_to_new_node)
                {
                    stat_info.tickExitLink = true;
                }
                else
                    stat_info.tickExitLink = false;

                // EXIT_NET
                if (move_to_new_node && mVehRouteDirections[1]
                                        > DirectionEnum.LN_RIGHT_TURN_2)
                {
                    // Only a step into a new node whose next route direction is ordered after
                    // LN_RIGHT_TURN_2 counts as leaving the network.
                    stat_info.tickExitNet = true;
                }
                else
                    stat_info.tickExitNet = false;

                stat_info.tickJustEntered = just_entered;

                // ADD_STOP (IF SLOW BUT NOT STOPPED).
                if (mNewVehSpeed < SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed
                                   && !mStopped)
                {
                    // Uses the new speed and the mStopped flag, so a vehicle already marked
                    // stopped adds no further stop.
                    stat_info.tickAddStop = true;
                }
                else
                    stat_info.tickAddStop = false;

                link = (TLink)mVehRouteLinks[1];
                direction = RouteDirection(1);

                // A vehicle that has just entered is recorded under mNewLaneId; otherwise
                // mCurLaneId is used.
                if (just_entered)
                {
                    link.AddLinkVehicleStat(interval, ref stat_info, direction,
                                             mLastLinkId, mNewLaneId);
                }
                else
                {
	                link.AddLinkVehicleStat(interval, ref stat_info, direction,
                                                mLastLinkId, mCurLaneId);
                }
                // NOW CHECK FOR ADD_QUEUE (IF STOPPED)
                if (mVehSpeed < SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed
                    && mCurLaneId >= 0)
                {
                    // this is necessary now to get lane_index right
	                lane_index_in_link = mCurLaneId;
	                // The queue check uses the speed at the start of the tick, unlike the stop
	                // check above. While a lane change timer is running, the lane index is moved
	                // up by one, e.g. lane 2 becomes 3. This index must stay within
	                // mLanesStatInfo.
	                if (mLaneChangeTime10 > 0)
                    {
		                lane_index_in_link++;
                    }

                    if ((mNewVehFlags & eVehFlags.ignores_queue) != eVehFlags.ignores_queue)
                    {
		                // The queue position is measured back from the link end, e.g. link length
		                // 300 and distance 250 give 50. Vehicles flagged ignores_queue are
		                // skipped.
		                link.mLanesStatInfo[lane_index_in_link].AddStatInfoQueue(interval, link.Geometry.InputLinkLength - mVehLinkDistance, mVehLength);
	                }
                }
            }

            // SAVE VEH LINK NUMBERS TO NODE
            if (move_to_new_node && mNewNodeId > 0)
            {
                // The next link in slot 2 gets the counts. The direction on the current link is
                // reduced to left, through or right for the change-direction table.
                link = (TLink)mVehRouteLinks[2];
                new_direction = RouteDirection(2);
                direction = RouteDirection(1);

                // Directions ordered before LN_THRU become LN_LEFT_TURN, and LN_RIGHT_TURN stays
                // as it is. All other directions, including LN_RIGHT_TURN_2, count as LN_THRU.
                if (direction < DirectionEnum.LN_THRU)
                {
	                direction = DirectionEnum.LN_LEFT_TURN;
                }
                else if (direction == DirectionEnum.LN_RIGHT_TURN)
                {
	                direction = DirectionEnum.LN_RIGHT_TURN;
                }
                else
	                direction = DirectionEnum.LN_THRU;

                // Each transition adds one to three counters on the new link: its outgoing
                // direction, the from/to direction pair, and the new lane.
                link.mDirectionsStatInfo[(int)new_direction].IncrementVehicleNumber(interval, false);
                link.mChangeDirectionsStatInfo[(int)direction, (int)new_direction].IncrementVehicleNumber(interval, false);

                link.mLanesStatInfo[mNewLaneId].IncrementVehicleNumber(interval, false);
            }
        }

        /// <summary>
        /// Returns early for route directions ordered after LN_RIGHT_TURN_2 and for nodes that are
        /// not intersections. Otherwise, unless the step heads to an RTI, it passes this step's
        /// stop-bar time to the intersection's path time for the current link and direction.
        /// </summary>
        private void UpdateNodePathGapTime(int veh_route_step, int node_id)
        {
            TNode node;
            TIntersection thisIntersection;

            if (mVehRouteDirections[veh_route_step] > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return;
            }

            node = NetManagerHelper.gNetManager.mNodes[node_id];
            if (!(node is TIntersection))
            {
                return;
            }
            thisIntersection = (TIntersection)node;

            DirectionEnum thisDirection = mVehRouteDirections[veh_route_step];
            if (!InDirectionToRTI(veh_route_step))
            {
                thisIntersection.UpdateNodePathTime(mCurLinkId, thisDirection, mTimeToStopBar[veh_route_step]);
            }
        }

        /// <summary>
        /// Clears pedestrian ready flags at one route step's intersection. Pass 0 checks the step's
        /// own link. Pass 1 checks the crosswalk link, which is the destination approach of that
        /// link's lane group for the step's direction.
        /// </summary>
        private void VehRouteStepUpdatePeds(int veh_route_step, int node_id)
        {
            bool isCrosswalk;
            int adjustedApproach;

            SynchroStudioCore.Common.SupportClasses.SIM_PedestrianDirection ped_direction;

            int end_t10 = 0;
            int start_t10 = 0;
            int fromLink_t10 = 0;

            TNode node;

            TLink workingLink;
            DirectionEnum workingDirection;

            int CurrentPedExitTime10 = 0;
            int CurrentPedEnterTime10 = 0;

            if (mVehRouteDirections[veh_route_step] > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return;
            }
            node = NetManagerHelper.gNetManager.mNodes[node_id];

            if (!(node is TIntersection)) 
            {
                return;
            }

            workingDirection = mVehRouteDirections[veh_route_step];

            if (!InDirectionToRTI(veh_route_step))
            {
	            for (int counter = 0; counter <= 1; counter++)
                {
		            isCrosswalk = (counter == 1);

		            if (counter == 0)
                    {
			            workingLink = (TLink)mVehRouteLinks[veh_route_step];
                    }
		            else
                    {
                        adjustedApproach = ((TLink)mVehRouteLinks[veh_route_step]).mLinkApproach.lngrps[(int)workingDirection].mDestinationApproachId;
			            workingLink = node.mNodeLinks[adjustedApproach];
		            }

		            // A link with neither ready flag set needs no crossing times, so it is
		            // skipped.
		            if (!(workingLink.mPedestrianIsReady[0] ||
			            workingLink.mPedestrianIsReady[1]))
			            continue;

		            // The call fills three times: fromLink_t10, start_t10 and end_t10. The
		            // pedestrian's enter and exit times are looked up at end_t10.
		            GetPassPedCrossingTimes(isCrosswalk, false, veh_route_step, ref fromLink_t10, ref start_t10, ref end_t10);

		            for (ped_direction = 0; (ped_direction <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT); ped_direction++)
                    {
			            if (!workingLink.mPedestrianIsReady[(int)ped_direction])
                        {
				            continue;
                        }
			            workingLink.GetPedEnterExitLaneTime(
				            ped_direction,
				            SynchroStudioCore.Common.SupportClasses.SIM_PedestrianType.SIM_READY_PED,
				            end_t10,
				            isCrosswalk, true,
				            ref CurrentPedEnterTime10,
				            ref CurrentPedExitTime10
				            );

			            // A flag is cleared when the pedestrian enters no later than start_t10 and
			            // exits no earlier than fromLink_t10. For example, start 40 and fromLink
			            // 25 with enter 35 and exit 30 clears it, while enter 45 does not.
			            if (CurrentPedEnterTime10 <= start_t10 &&
				            CurrentPedExitTime10 >= fromLink_t10)
                        {
				           workingLink.mPedestrianIsReady[(int)ped_direction] = false;
                        }
		            }
	            }
            }
        }

        /// <summary>
        /// Works only while the vehicle has a node path and mVehLinkDistance is below mVehLength,
        /// e.g. distance 3 with length 5 continues and 6 with 5 returns. It also returns when the
        /// vehicle is on an RTI path lane or no intersection is found.
        /// </summary>
        private void VehUpdatePathPercCleared()
        {
            TIntersection thisNode;
            TNode node;
            int thisApproach;
            DirectionEnum pathDirection;

            if (mVehNodePathId < 0)
            {
                return;
            }

            if (mVehLinkDistance - mVehLength >= 0)
            {
                return;
            }
	    
            if (OnRTIPathLane())
            {
                return;
            }

            int curNodeId = GetVehCurPathNodeId();
            if (curNodeId == 0)
            {
                return;
            }

	        node = NetManagerHelper.gNetManager.mNodes[curNodeId];
            if (!(node is TIntersection))
            {
                return;
            }
	        thisNode = (TIntersection)node;
	
	        thisApproach = CurNodePathSourceAppId();
	        pathDirection = CurPathDirection();

	        // Only a path that already shows a positive cleared percentage is updated, using the
	        // curve completion, and not when route step 1 leads to an RTI.
	        if (thisNode.GetPathPercCleared(thisApproach, pathDirection) > 0 && !InDirectionToRTI(1))
            {
		        thisNode.UpdatePathPercCleared(thisApproach, pathDirection, GetUpCurveComplete());
            }
        }

        /// <summary>
        /// Uses the same guards as VehUpdatePathPercCleared, then applies the pedestrian clearing
        /// of VehRouteStepUpdatePeds at the current path node. Here the times come from the
        /// path-based call for step 1, and the exit bound is desiredPedExitTime_t10.
        /// </summary>
        private void VehUpdatePeds()
        {
            bool isCrosswalk;
            TIntersection thisNode;
            int adjustedApproach;
            int sourceApproach;
            SynchroStudioCore.Common.SupportClasses.SIM_PedestrianDirection ped_direction;

            int endTime_t10 = 0;
            int startTime_t10 = 0;
            int desiredPedExitTime_t10 = 0;
            int currentPedExitTime_t10 = 0;
            int currentPedEnterTime_t10 = 0;

            int node_id;
            DirectionEnum pathDirection;
            TNode node;
            TLink link;

            if (mVehNodePathId < 0)
            {
                return;
            }

            if (mVehLinkDistance - mVehLength >= 0)
            {
                return;
            }

            if (!OnRTIPathLane())
            {
                node_id = GetVehCurPathNodeId();
                if (node_id == 0)
                {
                    return;
                }
                
                node = NetManagerHelper.gNetManager.mNodes[node_id];

                if (!(node is TIntersection))
	            {
                    return;
		        }
                thisNode = (TIntersection)node;

                sourceApproach = CurNodePathSourceAppId();
                pathDirection = CurPathDirection();

                for (int counter2 = 0; counter2 <= 1; counter2++)
                {
	                isCrosswalk = counter2 == 1;

	                if (counter2 == 0)
                    {
		                link = node.mNodeLinks[sourceApproach];
                    }
                    else
                    {
		                // The crosswalk link is found through the source approach's lane group for
		                // the current path direction.
		                adjustedApproach = node.mNodeLinks[sourceApproach].mLinkApproach.lngrps[(int)pathDirection].mDestinationApproachId;
		                link = node.mNodeLinks[adjustedApproach];
                    }

		            if (!(link.mPedestrianIsReady[0] ||
			            link.mPedestrianIsReady[1]))
			            continue;

		            GetPassPedCrossingTimes(isCrosswalk, true, 1, ref desiredPedExitTime_t10, ref startTime_t10, ref endTime_t10);

		            for (ped_direction = 0; ped_direction <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ped_direction++)
                    {
			            if (!link.mPedestrianIsReady[(int)ped_direction])
				            continue;
			
			            // Because && binds tighter than ||, non-TCircle nodes always pass. At a
			            // TCircle the desired exit time must be at most 50, and either at most 30
			            // or the speed must be at least twice gStartMovingSpeed. For example, 40
			            // passes only when fast, and 60 never passes.
			            if (!(thisNode is TCircle) || (desiredPedExitTime_t10 <= 30 || mVehSpeed >= SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gStartMovingSpeed * 2) && desiredPedExitTime_t10 <= 50)
                        {
				            link.GetPedEnterExitLaneTime(
					            ped_direction,
					            SIM_PedestrianType.SIM_READY_PED,
					            endTime_t10,
					            isCrosswalk, true,
					            ref currentPedEnterTime_t10,
					            ref currentPedExitTime_t10);
				
				            if (currentPedEnterTime_t10 <= startTime_t10 &&
					          currentPedExitTime_t10 >= desiredPedExitTime_t10)
                            {
					            link.mPedestrianIsReady[(int)ped_direction] = false;
                            }
                        }
		            }
	            }
            }
        }

        private delegate void CalculateVehCoordinates_AdjDist(int shift_back);
    }
}
