/*
 * Holds one simulated vehicle's state and the code that commits its computed step, checks whether
 * it may enter a lane, and derives speeds and positions along its route. Each tick fills the mNew
 * fields, and MoveToNewPos copies them into the current fields. MoveToNewPos also keeps the
 * vehicle in its link's list, chained through mNextVeh and mPrevVeh in order of mVehLinkDistance.
 * On a node change it shifts the route arrays down one step and fills a fresh last step. The route
 * arrays are indexed from 1, and step 1 is treated as the link being driven. Speeds, thresholds
 * and decelerations come from shared project parameters, the global network manager and the
 * scheduler.
 */
namespace SynchroStudio.Graphics
{
	public partial class TVehicle
	{
		public int mCurLaneDirIndStatus;
		public int mCurLaneId;
		public int mCurLinkId;
		public int mCurNodeId;
		public int mDestLanesChoiceIndex;
		public double mDistToZero;
		/// <summary>
		/// Sized MAX_ROUTE_STEPS_TO_APROVE + 2, so indices 0 through MAX_ROUTE_STEPS_TO_APROVE + 1
		/// are valid; mTimeToStopBar and the rows of mRouteNeighborVehs use the same size.
		/// </summary>
		public double[] mDistToStopBar = new double[GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1];
		public int mDriverType;
		public double mLaneChangeTime10;
		public int mLastApproachId;
		public SynchroStudioCore.Common.SupportClasses.DirectionEnum mLastDir;
		public int mLastLaneId;
		public int mLastLinkId;
		public int mLastMaxDestLaneId;
		public int mLastMinDestLaneId;
		public int mLastNodeId;
		public SynchroStudio.Common.SupportClasses.SignalsBox mLastPCSignalBox;
		public double mMaxVehSpeed;
		public int mMand2Dist;
		public int mMandDist;
		public double mNewLinkDistance;
		/// <summary>
		/// Neighbour in the link's vehicle list with the larger mVehLinkDistance; MoveToNewPos
		/// re-inserts this vehicle when its new distance passes this one's.
		/// </summary>
		public TVehicle mNextVeh;
		public int mOptionalLaneChangeTimer;
		public int mPos2Dist;
		public int mPosDist;
		/// <summary>
		/// Neighbour with the smaller mVehLinkDistance; CanEnterLink walks a link's vehicles
		/// backwards from LastSortedVeh through this field.
		/// </summary>
		public TVehicle mPrevVeh;
		public object mPrevLink;
		public int mSneakWaitRedTimeCounter;
		public int[] mTimeToStopBar = new int[GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1];
		public bool mRTI_Approve_No_Conflict;
		/// <summary>
		/// Jagged array with one row per approvable route step, each row holding four vehicle
		/// slots; both constructors allocate it.
		/// </summary>
		internal TVehicle[][] mRouteNeighborVehs;
		/// <summary>
		/// Indexed by route step and lane id, each dimension sized one past its maximum so the
		/// largest step and lane ids can be used directly.
		/// </summary>
		public SimChangeLaneDistances[,] mRouteChangeLaneDistances = new SimChangeLaneDistances[SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP + 1, SynchroStudioCore.Common.Constants.CommonConstants.SIM_MAX_LANE_ID + 1];
		/// <summary>
		/// The route arrays have MAX_VEH_ROUTE_STEP + 1 entries so steps 1 to MAX_VEH_ROUTE_STEP
		/// index directly; the shown code only fills those steps, never index 0.
		/// </summary>
		public SynchroStudioCore.Common.SupportClasses.DirectionEnum[] mVehRouteDirections = new SynchroStudioCore.Common.SupportClasses.DirectionEnum[SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP + 1];
		public object[] mVehRouteLinks = new object[SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP + 1];
		public double[] mVehRouteLinksSpeed = new double[SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP + 1];
		public double[] mVehRouteTurnSpeed = new double[SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP + 1];
		public int mVehCreateTime;
		public SynchroStudioCore.Common.SupportClasses.eVehFlags mVehFlags;
		/// <summary>
		/// Stored as short, so the int id passed to the id constructor is narrowed by the cast
		/// there.
		/// </summary>
		public short mVehicleId;
		public int mVehicleType;
		public double mVehLaneOffset;
		public int mVehLength;
		public double mVehLinkDistance;
		public int mVehNodePathId;
		public double mVehSpeed;
		public bool mWait_RT_Stopbar;
		public bool mHas_Made_RT_Stop;
		internal int mPrevNodeId;
		internal int mPrevLinkId;
		internal int mPrevLaneId;
		internal int mPrevDestLanesChoiceIndex;
		internal int mPrevCurveId;
		internal SynchroStudioCore.Common.SupportClasses.DirectionEnum mPrevRouteDirection;
		internal double mPrevDistance10;
		internal double mPrevLaneOffset;
		internal double mPrevVehSpeed;
		internal int mGreenReact;
		internal int mPayment;
		public bool mStopped;
		internal bool mOLC_Requested;
		internal double mOrigTurnSpeed;
		internal int mHWFactor;
		/// <summary>
		/// The mNew fields hold the position computed for the coming tick; MoveToNewPos commits
		/// them only when mNewLaneId is not negative.
		/// </summary>
		internal int mNewNodeId;
		internal int mNewLinkId;
		internal int mNewLaneId;
		internal int mNewNodePathId;
		internal SynchroStudioCore.Common.SupportClasses.eVehFlags mNewVehFlags;
		internal double mNewLaneOffset;
		internal double mNewVehSpeed;

		/// <summary>
		/// Places a vehicle on the given node, link and lane, registers it with the network
		/// manager, draws its type, then fills every route step before route requirements and lane
		/// choice are computed.
		/// </summary>
		public TVehicle(int node, int link, int a_lane, double a_speed, double dist, SynchroStudioCore.Common.SupportClasses.DirectionEnum direction, SynchroStudioCore.Common.SupportClasses.eFleet fl)
		{
			int i = 0;
			mNextVeh = null;
			mPrevVeh = null;
			mRouteNeighborVehs = new TVehicle[GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1][];
			for (int ilAux = 0; ilAux < mRouteNeighborVehs.Length; ilAux++)
				mRouteNeighborVehs[ilAux] = new TVehicle[4];
			mVehCreateTime = NetManagerHelper.gNetManager.NetworkTime();
			mCurNodeId = node;
			mCurLinkId = link;
			mCurLaneId = a_lane;
			mVehLinkDistance = dist;
			mVehLaneOffset = 0.0;
			mLaneChangeTime10 = 0.0;
			NetManagerHelper.gNetManager.addVehicle(this);
			// mDriverType is filled through the ref argument here, so this call must come before
			// the speed-factor lookup below.
			mVehicleType = GraphicsConstants.gVehTypes.GetNewVehType(ref mDriverType, fl);
			mPayment = GraphicsConstants.gVehTypes.GetNewPayment(mVehicleType);
			mVehLength = GraphicsConstants.gVehTypes.GetVehicleLength10(mVehicleType);
			for (i = 1; i <= SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP; i++)
			{
				AssignRouteStepLink(i);
				// Step 1 takes the given direction unless it is LN_NONE; every later step, and
				// step 1 when LN_NONE is given, is drawn by DiceRouteStepDirection.
				if (direction == SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_NONE || i > 1)
					DiceRouteStepDirection(i);
				else
					mVehRouteDirections[1] = direction;
			}
			UpdateRouteRequirements();
			CalculateLaneChoice(false);
			// The speed factor acts as a percentage: a_speed 500 with a factor of 90 gives 500 *
			// 90 / 100 = 450.
			mVehSpeed = a_speed * GraphicsConstants.gVehTypes.GetSpeedFactor(mDriverType) / 100.0;
			mMaxVehSpeed = mVehSpeed;
			mVehFlags = GraphicsConstants.noFlags;
			mPrevNodeId = 0;
			mSneakWaitRedTimeCounter = 0;
			mGreenReact = 0;
			// -1 means no node path; OnRTIPathLane and VehOnRTI return false while it is negative.
			mVehNodePathId = -1;
			mNewLaneId = mCurLaneId;
			mNewLinkId = mCurLinkId;
			mNewNodeId = mCurNodeId;
			mLastLinkId = link;
			mLastNodeId = node;
			mLastApproachId = 0;
			mLastDir = SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_NONE;
			// -1 marks that no previous lane or destination range has been recorded yet;
			// MoveToNewPos fills them on the first node change.
			mLastLaneId = -1;
			mLastMinDestLaneId = -1;
			mLastMaxDestLaneId = -1;
			mWait_RT_Stopbar = false;
			mHas_Made_RT_Stop = false;
			mRTI_Approve_No_Conflict = false;
			mOptionalLaneChangeTimer = GetOptionalLaneChangeTime();
		}
		public static TVehicle create2(int a_id)
		{
			return new TVehicle(a_id);
		}
		/// <summary>
		/// Lightweight constructor that only sets the id, neighbour arrays and zeroed state; unlike
		/// the full constructor it neither registers with the network manager nor builds a route.
		/// With mCurNodeId 0, MoveToNewPos will not call AddToLink on a node change.
		/// </summary>
		public TVehicle(int a_id)
		{
			mRouteNeighborVehs = new TVehicle[GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1][];
			for (int i = 0; i < mRouteNeighborVehs.Length; i++)
				mRouteNeighborVehs[i] = new TVehicle[4];
			mNextVeh = null;
			mPrevVeh = null;
			mCurNodeId = 0;
			mVehicleId = (short)a_id;
			mPrevNodeId = 0;
			mVehFlags = GraphicsConstants.noFlags;
			mVehicleType = 0;
			mDriverType = 0;
			mGreenReact = 0;
			mSneakWaitRedTimeCounter = 0;
			mDistToZero = 0.0;
		}
		/// <summary>
		/// Projects the committed position to the given route step and returns that lane's
		/// lane-entry node path; returns null when the step has no link or the projected node path
		/// is negative.
		/// </summary>
		public object GetUpCurve(int veh_route_step)
		{
			double dist = 0.0;
			int lane_id = 0;
			int node_path = 0;
			int lane_entry_dist = 0;
			object up_link = GetRouteLinkPosition(ref lane_id, ref dist, ref node_path, ref lane_entry_dist, veh_route_step, false, 0);
			if (up_link != null && node_path >= 0)
				return ((TLink)up_link).mLanes[lane_id].mLaneEntryNodePaths[node_path];
			else
				return null;
		}
		/// <summary>
		/// Step 0 asks about the current lane. For a later step, it returns true only when that
		/// step's link has a built outgoing RT island and the route turns in the rightmost
		/// direction of that link's approach.
		/// </summary>
		public bool InDirectionToRTI(int route_step)
		{
			TLink next_link;
			SynchroStudioCore.Common.SupportClasses.DirectionEnum right_direction;
			if (route_step == 0)
				return OnRTIPathLane();
			next_link = (TLink)mVehRouteLinks[route_step];
			if (next_link != null && next_link.Geometry.BuiltOutgoingRTIsland)
			{
				right_direction = next_link.mLinkApproach.FindRightestDirection();
				if (mVehRouteDirections[route_step] == right_direction)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Needs a valid lane and node path, then checks whether the lane-entry node path on route
		/// link 1 is a TNodeRTPathCurve.
		/// </summary>
		public bool OnRTIPathLane()
		{
			TLink next_link;
			if (mCurLaneId >= 0 && mVehNodePathId >= 0)
			{
				next_link = (TLink)mVehRouteLinks[1];
				if (next_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is TNodeRTPathCurve)
					return true;
			}
			return false;
		}
		public bool VehOnRTI(double dist)
		{
			TLink next_link;

			if (mCurLaneId >= 0 && mVehNodePathId >= 0)
			{
				next_link = (TLink)mVehRouteLinks[1];
				if (next_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is TNodeRTPathCurve)
				{
					// The comparison is strict: with RTLaneStopFromLaneEntry 300, a dist of 250
					// returns true but exactly 300 returns false.
					if (dist < next_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].Geometry.RTLaneStopFromLaneEntry)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Commits the pending position computed for this tick and keeps the link list, route
		/// arrays and lane choice consistent with it. Removal uses the old ids, so it must happen
		/// before they are overwritten.
		/// </summary>
		public void MoveToNewPos()
		{
			bool new_lane;
			TLink next_link;
			bool new_link;
			int i;
			bool added_from_empty;
			// Captured before any update, because mCurLaneId is overwritten later in this method.
			bool no_lane = mCurLaneId < 0;
			new_link = false;
			new_lane = false;
			added_from_empty = false;
			// A node change counts as a new link even when the lane id stays the same; new_lane is
			// set only within the same node, so the two flags are never both true.
			if (mCurNodeId != mNewNodeId)
				new_link = true;
			else if (mCurLaneId != mNewLaneId)
				new_lane = true;
			// remove from list
			if (no_lane && (new_lane | new_link))
				added_from_empty = true;
			// Leaving the link list is needed only when changing node or arriving from no lane; a
			// lane change on the same link keeps the list entry.
			if (new_link | added_from_empty)
				RemoveFromLink();
			// Uses the current ids, which is why this runs before they are replaced by the pending
			// ones.
			if (new_link | new_lane)
				NetManagerHelper.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].RemoveVehicleFromLaneAction(mCurLaneId, mVehicleId);
			// change position
			if (new_lane)
			{
				// Clearing mNewNodePathId too means the commit below also leaves mVehNodePathId at
				// -1.
				mVehNodePathId = -1;
				mNewNodePathId = -1;
			}
			// update vehicle state
			if (mNewVehSpeed >= SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gStartMovingSpeed)
			{
				// Clears the stopped bit in the pending flags once speed reaches the start
				// threshold, before they are copied into mVehFlags.
				mNewVehFlags &= ~SynchroStudioCore.Common.SupportClasses.eVehFlags.vfStopped;
			}
			// calc simulation stat information
			if (SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.bRecording)
				SaveVehTickStatInfo(SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mCurSimulationInterval, new_link, no_lane, added_from_empty);
			// calc sim state
			if (mNewVehSpeed <= SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed)
				mStopped = true;
			// Hysteresis: mStopped is set at or below the stop speed and cleared at or above the
			// start speed; between the two it keeps its previous value.
			if (mNewVehSpeed >= SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gStartMovingSpeed)
				mStopped = false;
			// update position if in a lane
			if (mNewLaneId >= 0)
			{
				// update old state
				if (mCurNodeId != mNewNodeId)
				{
					// Remembers where the vehicle came from only on a node change, while the
					// current ids still describe the old link.
					mLastLinkId = mCurLinkId;
					mLastNodeId = mCurNodeId;
					mLastApproachId = NetManagerHelper.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mLinkApproachId;
					mLastDir = mVehRouteDirections[1];
					mLastLaneId = mCurLaneId;
					next_link = (TLink)mVehRouteLinks[1];
					// Only directions strictly between LN_NONE and LN_MID index the destination
					// lane tables; any other direction records -1 for both bounds.
					if (mLastDir > SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_NONE && mLastDir < SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_MID)
					{
						mLastMinDestLaneId = next_link.mLanes[mCurLaneId].Geometry.MinDestLaneId[(int)mLastDir];
						mLastMaxDestLaneId = next_link.mLanes[mCurLaneId].Geometry.MaxDestLaneId[(int)mLastDir];
					}
					else
					{
						mLastMinDestLaneId = -1;
						mLastMaxDestLaneId = -1;
					}
				}
				// set new state
				mCurNodeId = mNewNodeId;
				// These copies happen only when the pending lane is not negative; otherwise the
				// committed position and speed stay as they were.
				mCurLinkId = mNewLinkId;
				mCurLaneId = mNewLaneId;
				mVehNodePathId = mNewNodePathId;
				mVehSpeed = mNewVehSpeed;
				mVehLinkDistance = mNewLinkDistance;
				mVehLaneOffset = mNewLaneOffset;
				mVehFlags = mNewVehFlags;
				// When the flag value as an int exceeds 16777216, the pending flags are reset to
				// the committed ones.
				if ((int)mVehFlags > 16777216)
					mNewVehFlags = mVehFlags;
			}
			// manage links in list
			if (!new_link & !added_from_empty)
			{
				// check to see if new position passes
				if (mNextVeh != null && mVehLinkDistance > mNextVeh.mVehLinkDistance)
				{
					// Re-sorts when the move overtakes a neighbour, e.g. next vehicle at 400 and
					// this one moving from 380 to 420.
					RemoveFromLink();
					AddToLink();
				}
				if (mPrevVeh != null && mVehLinkDistance < mPrevVeh.mVehLinkDistance)
				{
					RemoveFromLink();
					AddToLink();
				}
			}
			// check to see if end of link or no longer in a lane
			if (mCurNodeId > 0 & new_link)
			{
				// On a node change, each route step i takes step i + 1; with MAX_VEH_ROUTE_STEP 5,
				// steps 2 to 5 become 1 to 4 and step 5 gets a new link and direction.
				AddToLink();
				mVehLaneOffset = 0.0;
				for (i = 1; i <= SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP - 1; i++)
				{
					mVehRouteLinks[i] = mVehRouteLinks[i + 1];
					mVehRouteDirections[i] = mVehRouteDirections[i + 1];
				}
				AssignRouteStepLink(SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP);
				DiceRouteStepDirection(SynchroStudioCore.Common.Constants.CommonConstants.MAX_VEH_ROUTE_STEP);
				UpdateRouteRequirements();
				CalculateLaneChoice(false);
			}
			else if (added_from_empty)
			{
				// Coming from no lane re-adds the vehicle and recomputes lane choice, but the
				// route is not shifted.
				AddToLink();
				CalculateLaneChoice(false);
			}
			else if (new_lane)
				CalculateLaneChoice(false);
			// manage movement info
			if (SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.bRecording && mCurNodeId > 0 && mCurLinkId > 0)
				if (NetManagerHelper.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId] != null && mCurLaneId > -1)
				{
					string str_movement = "Vehicle ";
					switch (mVehicleType)
					{
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtPassCar:
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtLightTruck:
							str_movement += "Car";
							break;
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtLightTruck2:
							str_movement += "Truck";
							break;
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtHvyTruck:
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtMedTruck:
							str_movement += "SemiTruck";
							break;
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtDblU:
							str_movement += "Truck DB";
							break;
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtBus:
							str_movement += "Bus";
							break;
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtLightCarPool:
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtHeavyCarPool:
							str_movement += "Carpool";
							break;
						case (int)SynchroStudioCore.Common.SupportClasses.eVehType.vtUffVehStart:
							str_movement += "User Defined";
							break;
					}
				}
		}
		/// <summary>
		/// Steps above MAX_ROUTE_STEPS_TO_APROVE are refused, and any step above 0 also needs space
		/// on its next link. Approval sets that step's approved bits and clears its conditional
		/// bits in one assignment. Gap times are updated only for steps above 0.
		/// </summary>
		public bool ApproveVeh(int veh_route_step)
		{
			if (veh_route_step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
				return false;
			if (veh_route_step > 0 && !SpaceOnNextLink(veh_route_step))
				return false;
			mVehFlags = (mVehFlags | GraphicsConstants.ROUTE_STEP_APPROVED[veh_route_step]) & ~GraphicsConstants.ROUTE_STEP_COND_APPROVED[veh_route_step];
			if (veh_route_step > 0)
				UpdateGapTimes(veh_route_step);
			return true;
		}
		/// <summary>
		/// Each check below can veto entry into the given lane; the method returns true only if
		/// none does. Tolerated speed drops are measured against max_deceleration, and against
		/// normal deceleration for the vehicle ahead unless AddingTraffic.
		/// </summary>
		public bool CanEnterLink(int lane, double max_deceleration, bool on_RTI, bool AddingTraffic)
		{
			bool result;
			double ahead_dist = 0.0;
			double behind_dist = 0.0;
			double dummy_dist;
			TVehicle ahead_veh = null;
			TVehicle behind_veh = null;
			int route_lane = 0;
			int node_path = 0;
			int dlane_entry_dist = 0;
			TLink mylink, other_link;
			TNode other_node;
			double dist = 0.0;
			bool first_space_ok = false;
			bool second_space_ok = false;
			bool non_con_ahead_space = false;
			bool Dummy = false;

			bool ghost = false;

			double spd;

			spd = 0;

			result = IsSpace(mCurLaneId, lane, ref ahead_veh, ref behind_veh, ref first_space_ok, ref second_space_ok, ref non_con_ahead_space, ref Dummy, ref on_RTI, ref ahead_dist, ref behind_dist);

			// IsSpace must succeed and report both spaces as free before any speed check is made.
			if (!result || !first_space_ok || !second_space_ok)
			{
				result = false;
				return result;
			}

			mylink = NetManagerHelper.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];

			if (ahead_veh != null)
			{
				// Rejects entry when the speed reachable behind the vehicle ahead is lower than
				// mNewVehSpeed by more than normal deceleration; AddingTraffic skips this test.
				dummy_dist = MaxSpeedToTarget(mNewVehSpeed, ahead_dist);
				if ((!AddingTraffic) && mNewVehSpeed - dummy_dist > SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
				{
					result = false;
					return result;
				}

				// A second test with the follow speed rejects any drop larger than
				// max_deceleration.
				spd = GetFollowSpeed(mVehLinkDistance, ahead_veh, ahead_dist);

				if (spd < mVehSpeed && spd - mVehSpeed < -max_deceleration)
				{
					return false;
				}
			}


			// Checks lane - 1 only when it exists. If non_con_ahead_space is set, the search
			// starts on route link 2 just beyond the vehicle ahead, at ahead_dist plus its length.
			if (lane > 0)
			{
				spd = mVehSpeed;
				if (!non_con_ahead_space)
					findVehToTrack(lane - 1, GraphicsConstants.noStopVehRelation, false, ref ghost, ref spd);
				else
					findVehToTrackNext(mVehRouteLinks[2], ahead_dist + ahead_veh.mVehLength, lane - 1, GraphicsConstants.noStopVehRelation, false, ref spd, ref ghost); // use next links entry to check for vehs

				if (spd - mVehSpeed < -max_deceleration)
				{
					return false;
				}

			}

			// Checks lane + 1 only below the last exit lane: with three exit lanes, lanes 0 and 1
			// check it and lane 2 does not.
			if (lane < mylink.Geometry.LinkLanesNumberAtExit - 1)
			{
				spd = mVehSpeed;
				if (!non_con_ahead_space)
					findVehToTrack(lane + 1, GraphicsConstants.vfInLL, false, ref ghost, ref spd);
				else
					findVehToTrackNext(mVehRouteLinks[2], ahead_dist + ahead_veh.mVehLength, lane + 1, GraphicsConstants.vfInLL, false, ref spd, ref ghost); // use next links entry to check for vehs

				if (spd - mVehSpeed < -max_deceleration)
				{
					return false;
				}
			}



			for (SynchroStudioCore.Common.SupportClasses.SIM_NeighborVehType nT = SynchroStudioCore.Common.SupportClasses.SIM_NeighborVehType.SIM_VEH_AHEAD; nT <= SynchroStudioCore.Common.SupportClasses.SIM_NeighborVehType.SIM_VEH_LEFT; nT++)
			{
				if (behind_veh != null)
				{
					if (!second_space_ok)
					{
						result = false;
						return result;
					}
					// The vehicle behind must be able to follow this one without braking harder
					// than max_deceleration.
					spd = behind_veh.GetFollowSpeed(behind_veh.mVehLinkDistance, this, behind_dist);
					if (spd - behind_veh.mVehSpeed < -max_deceleration)
					{
						return false;
					}
				}
			}
			// node_path is reused here to hold the adjacent node id, not a path index.
			node_path = ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(object)NetManagerHelper.gNetManager.GetNet()).NetNode(mCurNodeId).GetAdjacentNodeId(mCurLinkId);
			other_node = NetManagerHelper.gNetManager.mNodes[node_path];
			// Scans link ids 1 to 9 of the adjacent node for vehicles approved through step 1
			// whose projected step-2 position is this link and this lane.
			for (int lid = 1; lid <= 9; lid++)
			{
				other_link = other_node.GetLink(lid);
				if (other_link != null)
				{
					for (TVehicle otherveh = other_link.LastSortedVeh(); otherveh != null; otherveh = otherveh.mPrevVeh)
					{
						if (otherveh.RouteStepIsApproved(1) && otherveh.GetRouteLinkPosition(ref route_lane, ref dist, ref node_path, ref dlane_entry_dist, 2) == (object)mylink && route_lane == lane)
						{
							// Gap between this vehicle and the other's projected position; entry
							// fails if that vehicle would have to slow by more than
							// max_deceleration.
							dummy_dist = mVehLinkDistance - dist;
							dist = otherveh.MaxSpeedToTarget(mVehSpeed, dummy_dist);
							if (otherveh.mVehSpeed - dist > max_deceleration)
							{
								return false;
							}
						}
					}
				}
			}
			// A successful check re-arms the optional lane change timer when a request is pending.
			if (mOLC_Requested)
				mOptionalLaneChangeTimer = GetOptionalLaneChangeTime();

			result = true;
			return result;
		}
		/// <summary>
		/// Returns the link at route_step and, through the refs, the lane, node path and distance
		/// projected onto it. It walks steps 1 to route_step - 1, choosing a lane at each crossing
		/// and subtracting each crossing's lane-entry-to-lane-entry length. For example, 150 on
		/// step 1 minus a 400 crossing gives -250 at step 2.
		/// </summary>
		public object GetRouteLinkPosition(ref int route_lane_id, ref double route_step_dist, ref int route_node_path, ref int s_d_lane_entry_dist, int route_step, bool use_new = false, int d_lane = 0)
		{
			int lane;
			SynchroStudioCore.Common.SupportClasses.DirectionEnum right;
			int minl, maxl;
			int minind, maxind;
			int n;
			TLink next_link = (TLink)mVehRouteLinks[route_step];
			object return_link = next_link;
			// A null link at route_step returns null and leaves every ref output untouched.
			if (next_link != null)
			{
				if (use_new)
					route_step_dist = mNewLinkDistance;
				else
					route_step_dist = mVehLinkDistance;
				// we assume here that the 1st route step is the current link
				next_link = (TLink)mVehRouteLinks[1];
				route_lane_id = mCurLaneId;
				route_node_path = mVehNodePathId;
				// For step 1 or less, the outputs are simply the current lane, node path and
				// distance.
				if (route_step > 1)
				{
					lane = mCurLaneId + d_lane;
					for (n = 1; n <= route_step - 1; n++)
					{
						// get lane and lane entry location
						right = RouteDirection(n);
						// Clamps the lane into the mandatory range: lane 0 with range 1 to 3
						// becomes 1, lane 4 becomes 3.
						minl = System.Math.Max(lane, MinMandatoryDistanceMinLaneId(n));
						minl = System.Math.Min(minl, MinMandatoryDistanceMaxLaneId(n));
						minind = next_link.mLanes[minl].Geometry.MinDestLaneId[(int)right];
						maxind = next_link.mLanes[minl].Geometry.MaxDestLaneId[(int)right];
						// From the current lane at the first crossing, the lane is the lowest
						// destination plus mDestLanesChoiceIndex. Otherwise it starts at the
						// lowest destination and is raised toward the next step's positioning
						// lane, capped at the highest: with 2 to 4, 3 gives 3, 6 gives 4 and 1
						// stays 2.
						if (n == 1 && minl == mCurLaneId)
							lane = minind + mDestLanesChoiceIndex;
						else
						{
							lane = minind;
							if (minind < maxind)
							{
								maxl = MinLaneAllowingPositioningDist(n + 1);
								if (maxl > lane)
									lane = System.Math.Min(maxind, maxl);
							}
						}
						// A negative lane logs an error, stops the scheduler and returns the
						// route_step link with the outputs only partly updated.
						if (lane < 0)
						{
							SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Vehicle", "ID:" + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(mVehicleId) + " Has no allowable lane. Node:" + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(next_link.mLinkNodeId) + " Dir:" + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[next_link.mLinkApproachId-1]);
							SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.StopScheduler();
							return return_link;
						}
						// set node path
						route_node_path = next_link.mLanes[minl].Geometry.GetDestCurveId(right, lane);

						// update lane entry offset
						next_link = (TLink)mVehRouteLinks[n + 1];
						route_step_dist = route_step_dist - next_link.mLanes[lane].mLaneEntryNodePaths[route_node_path].Geometry.SourceLaneEntryToDestLaneEntry;
						try
						{
							// Holds only the last crossing's length, not the sum that is
							// subtracted from route_step_dist.
							s_d_lane_entry_dist = next_link.mLanes[lane].mLaneEntryNodePaths[route_node_path].Geometry.SourceLaneEntryToDestLaneEntry;
						}
						catch (System.Exception)
						{
							s_d_lane_entry_dist = 0;
						}
					}

					route_lane_id = lane;
				}

				return_link = next_link;
			}

			return return_link;
		}
		public double getYellowStopDist10(double spd)
		{
			// Braking distance v squared over 20 times the yellow deceleration, plus a term from
			// the current speed rather than the argument: spd 200 with rate 10 gives 200 +
			// mVehSpeed / 10.
			return spd * spd / (20.0 * GraphicsConstants.gVehTypes.GetYellowDecelRate(mDriverType)) + mVehSpeed / 10.0;
		}
		/// <summary>
		/// Speed for the next tick when heading for target_speed at dist_to_target. The two early
		/// returns skip the final clamp at zero.
		/// </summary>
		public double MaxSpeedToTarget(double target_speed, double dist_to_target)
		{
			double accel = 0.0;
			double H_total;
			double D_Req;
			double ratio;
			double D_stop;
			if (dist_to_target > LookAheadDistance())
				return mVehSpeed + 3 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin;
			else if (dist_to_target < 0)
				return mVehSpeed - SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
			else
			{
				// At or above slow speed, the distance beyond the headway gap, less any braking
				// distance needed to slow to the target, is turned into a ratio; Math.Max(1, ...)
				// keeps a stopped vehicle from dividing by zero speed.
				if (target_speed >= SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gSlowSpeed)
				{
					H_total = GetHeadway(mVehSpeed, mDriverType, mHWFactor);
					D_Req = dist_to_target - mVehSpeed * H_total / 100.0;
					if (target_speed < mVehSpeed)
						D_Req = D_Req + (target_speed * target_speed - mVehSpeed * mVehSpeed) / (20.0 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration);
					ratio = D_Req * 100000.0 / (System.Math.Max(1, mVehSpeed) * H_total);

					// The two pieces meet at ratio -300, both giving -0.2 times max deceleration.
					// Ratio -1175 gives -0.2 - 1.0 = -1.2 times, later clamped to -1 times.
					if (ratio >= -300)
						accel = ratio * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration * 2.0 / 3000.0;
					else
						accel = SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration * (-0.2 + (ratio + 300.0) * 8.0 / 7000.0);
				}
				else
				{
					// Below slow speed, it picks the largest of 3, 2 or 1 times gAccelMin whose
					// resulting speed can still stop within D_stop at normal deceleration.
					D_stop = dist_to_target - (2 * mVehSpeed / 10.0) - 10;
					accel = 0.0;
					if (D_stop > 0.0)
					{
						if ((mVehSpeed + 2 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin) * (mVehSpeed + 2 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin) / (20.0 * D_stop) < SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
						{
							if ((mVehSpeed + 3 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin) * (mVehSpeed + 3 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin) / (20.0 * D_stop) < SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
								accel = 3 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin;
							else
								accel = 2 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin;
						}
						else if ((mVehSpeed + 1 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin) * (mVehSpeed + 1 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin) / (20.0 * D_stop) < SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
							accel = SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin;
					}
					// If no acceleration qualifies, it brakes with the deceleration needed to stop
					// within a smaller margin, or at maximum when no room is left.
					if (accel == 0.0)
					{
						D_stop = dist_to_target - (mVehSpeed / 10.0) - 10;
						if (D_stop <= 0.0)
							accel = -SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
						else
							accel = -(mVehSpeed * mVehSpeed) / (20.0 * D_stop);
					}
				}
				// Clamps acceleration to the range from -gVehMaxDeceleration to 3 * gAccelMin, and
				// the resulting speed to no less than zero.
				if (accel > 3 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin)
					accel = 3 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMin;
				if (accel <= -SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration)
					accel = -SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
				return System.Math.Max(mVehSpeed + accel, 0.0);
			}
		}
		/// <summary>
		/// Directions above LN_RIGHT_TURN_2 are reported as LN_THRU; lower values are returned
		/// unchanged.
		/// </summary>
		public SynchroStudioCore.Common.SupportClasses.DirectionEnum RouteDirection(int turn)
		{
			SynchroStudioCore.Common.SupportClasses.DirectionEnum direction = mVehRouteDirections[turn];
			if (direction > SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN_2)
				direction = SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU;
			return direction;
		}
		/// <summary>
		/// Requires every bit of the step's approved mask to be set; steps above
		/// MAX_ROUTE_STEPS_TO_APROVE are never approved.
		/// </summary>
		public bool RouteStepIsApproved(int route_step)
		{
			if (route_step > GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE)
				return false;
			return (mVehFlags & GraphicsConstants.ROUTE_STEP_APPROVED[route_step]) == GraphicsConstants.ROUTE_STEP_APPROVED[route_step];
		}
	}
}
