using System;
using System.Linq;
using GrapHelpUnit;
using SimSchedulerUnit;
using LinkUnit;
using NodeSTUnit;
using LaneCurveUnit;
using CommonConstants;
using CommonEnumerations;
using SimSignalsBoxUnit;
using NetManagerUnit;
using log4net;
using SynchroStudio.Models.V12.Core;
using CommonClass;

namespace VehicleUnit
{
	public partial class TVehicle
	{
		
		public int mVehicleType;
		public int mDriverType;
		public int mCurLaneId;
		public int mCurLinkId;
		public int mCurNodeId;
		public double mVehLinkDistance;
		/// <summary>
		/// Offset added to the minimum destination lane for route step 1 when GetRouteLinkPosition
		/// projects the vehicle ahead.
		/// </summary>
		public int mDestLanesChoiceIndex;
		public short mVehicleId;
		public int mCurLaneDirIndStatus = 0;
		public eVehFlags mVehFlags;
		public int mVehCreateTime;
		public int mLastApproachId;
		public GrapHelpUnit.DirectionEnum mLastDir;
		public int mLastLaneId;
		public int mLastLinkId;
		public int mLastMaxDestLaneId;
		public int mLastMinDestLaneId;
		public int mLastNodeId;
		public SIM_SignalsBox mLastPCSignalBox;
		public double mMaxVehSpeed;
		/// <summary>
		/// Neighbours in the link's vehicle list, which MoveToNewPos keeps ordered by
		/// mVehLinkDistance: the next vehicle's distance is not below this one's, and the previous
		/// vehicle's is not above it.
		/// </summary>
		public TVehicle mNextVeh;
		internal int mPrevCurveId;
		public TVehicle mPrevVeh;
		internal GrapHelpUnit.DirectionEnum mPrevRouteDirection;
		public int mSneakWaitRedTimeCounter;
		public bool mStopped;
		public int mVehLength;
		public int mVehNodePathId;
		/// <summary>
		/// Route arrays are sized MAX_VEH_ROUTE_STEP + 1 so that steps 1..MAX_VEH_ROUTE_STEP index
		/// them directly; the shown loops never fill slot 0.
		/// </summary>
		public GrapHelpUnit.DirectionEnum[] mVehRouteDirections = new GrapHelpUnit.DirectionEnum[CommonConstantsUnit.MAX_VEH_ROUTE_STEP + 1];
		public object[] mVehRouteLinks = new object[CommonConstantsUnit.MAX_VEH_ROUTE_STEP + 1];
		public double[] mVehRouteLinksSpeed = new double[CommonConstantsUnit.MAX_VEH_ROUTE_STEP + 1];
		public double[] mVehRouteTurnSpeed = new double[CommonConstantsUnit.MAX_VEH_ROUTE_STEP + 1];
		/// <summary>
		/// Sized MAX_ROUTE_STEPS_TO_APROVE + 2, the same row count as mRouteNeighborVehs.
		/// </summary>
		public double[] mDistToStopBar = new double[VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1];
		public int[] mTimeToStopBar = new int[VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1];
		public bool mHas_Made_RT_Stop;
		public bool mRTI_Approve_No_Conflict;
		public bool mWait_RT_Stopbar;
		/// <summary>
		/// One entry per route step and lane id, indexed up to SIM_MAX_LANE_ID.
		/// </summary>
		public SIM_ChangeLaneDistances[,] mRouteChangeLaneDistances = new SIM_ChangeLaneDistances[CommonConstantsUnit.MAX_VEH_ROUTE_STEP + 1, CommonConstantsUnit.SIM_MAX_LANE_ID + 1];
		public double mVehSpeed;
		public double mVehLaneOffset;
		public double mLaneChangeTime10;
		public double mDistToZero;
		/// <summary>
		/// Staged values for the next tick; MoveToNewPos commits them when mNewLaneId is
		/// non-negative.
		/// </summary>
		internal double mNewVehSpeed;
		internal int mNewLaneId;
		public double mNewLinkDistance;
		internal eVehFlags mNewVehFlags;
		internal double mOrigTurnSpeed;
		internal double mPrevDistance10;
		internal double mPrevVehSpeed;
		/// <summary>
		/// Jagged array with one row per approvable route step and four slots per row, the same
		/// width as the neighbour array filled in TryToEnter.
		/// </summary>
		internal TVehicle[][] mRouteNeighborVehs;
		internal double mPrevLaneOffset;
		public int mMandDist;
		public int mMand2Dist;
		internal int mHWFactor;
		public int mOptionalLaneChangeTimer;
		internal bool mOLC_Requested;
		/// <summary>
		/// Network time from which TryToEnter measures the wait before it allows waiting for space;
		/// 0 means not yet set.
		/// </summary>
		internal int mGreenReact;
		public int mPosDist;
		public int mPos2Dist;
		internal int mPayment;
		public object mPrevLink;
		internal int mNewNodeId;
		internal int mNewLinkId;
		internal int mNewNodePathId;
		internal double mNewLaneOffset;
		internal int mPrevNodeId;
		internal int mPrevLinkId;
		internal int mPrevLaneId;
		internal int mPrevDestLanesChoiceIndex;


		/// <summary>
		/// Creates a vehicle already placed on a node, link, lane and distance. It registers with
		/// the network manager, draws a vehicle and driver type for the fleet, and fills every
		/// route step. A direction other than LN_NONE fixes only step 1, and later steps are diced.
		/// Route requirements and the lane choice are then computed in the same order MoveToNewPos
		/// uses after a node change.
		/// </summary>
		public TVehicle(int node, int link, int a_lane, double a_speed, double dist, GrapHelpUnit.DirectionEnum direction, CommonEnumerations.eFleet fl)
		{
			int i;
			mNextVeh = null;
			mPrevVeh = null;
			// Each row gets four neighbour slots up front, so later code can index them without
			// null checks on the row.
			mRouteNeighborVehs = new TVehicle[VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1][];
			for (int j = 0; j < mRouteNeighborVehs.Length; j++)
				mRouteNeighborVehs[j] = new TVehicle[4];
			mVehCreateTime = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetworkTime();
			mCurNodeId = node;
			mCurLinkId = link;
			mCurLaneId = a_lane;
			mVehLinkDistance = dist;
			mVehLaneOffset = 0;
			mLaneChangeTime10 = 0;
			NetManagerUnit.NetManagerUnitUnit.gNetManager.addVehicle(this);
			mVehicleType = VehicleUnitUnit.gVehTypes.GetNewVehType(ref mDriverType, fl);
			mPayment = VehicleUnitUnit.gVehTypes.GetNewPayment(mVehicleType);
			mVehLength = VehicleUnitUnit.gVehTypes.GetVehicleLength10(mVehicleType);
			i = 1;
			while (i <= CommonConstantsUnit.MAX_VEH_ROUTE_STEP)
			{
				AssignRouteStepLink(i);
				// The i <= 1 test limits the caller's direction to the first route step.
				if (direction != GrapHelpUnit.DirectionEnum.LN_NONE && i <= 1)
					mVehRouteDirections[1] = direction;
				else
					DiceRouteStepDirection(i);
				i = i + 1;
			}
			UpdateRouteRequirements();
			CalculateLaneChoice(false);
			// The driver's speed factor is a percentage. For example, a_speed 500 with factor 110
			// gives 500 * 110 / 100 = 550.
			mVehSpeed = a_speed * VehicleUnitUnit.gVehTypes.GetSpeedFactor(mDriverType) / 100;
			  //This will add some randomness to starting speed     
			mMaxVehSpeed = mVehSpeed;
			mVehFlags = VehicleUnitUnit.noFlags;
			mPrevNodeId = 0;
			mSneakWaitRedTimeCounter = 0;
			mGreenReact = 0;
			// -1 means no node path is selected; OnRTIPathLane, VehOnRTI and GetUpCurve all test
			// for >= 0 before indexing with it.
			mVehNodePathId = -1;
			mNewLaneId = mCurLaneId;
			mNewLinkId = mCurLinkId;
			mNewNodeId = mCurNodeId;
			mLastLinkId = link;
			mLastNodeId = node;
			mLastApproachId = 0;
			mLastDir = GrapHelpUnit.DirectionEnum.LN_NONE;
			// -1 marks "no previous lane"; MoveToNewPos fills these fields when the vehicle leaves
			// a node.
			mLastLaneId = -1;
			mLastMinDestLaneId = -1;
			mLastMaxDestLaneId = -1;
			mWait_RT_Stopbar = false;
			mHas_Made_RT_Stop = false;
			mRTI_Approve_No_Conflict = false;
			mOptionalLaneChangeTimer = GetOptionalLaneChangeTime();
		}

		/// <summary>
		/// Static factory that forwards to the id-only constructor.
		/// </summary>
		public static TVehicle create2(int a_id)
		{
			return new TVehicle(a_id);
		}

		/// <summary>
		/// Minimal constructor that sets only the id, the neighbour rows and zeroed state; it fills
		/// no route and sets no lane or link. The (short) cast keeps the low 16 bits, so ids
		/// outside the short range wrap.
		/// </summary>
		public TVehicle(int a_id)
		{
			mRouteNeighborVehs = new TVehicle[VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE + 1 + 1][];
			for (int j = 0; j < mRouteNeighborVehs.Length; j++)
				mRouteNeighborVehs[j] = new TVehicle[4];
			mNextVeh = null;
			mPrevVeh = null;
			mCurNodeId = 0;
			mVehicleId = (short)a_id;
			mPrevNodeId = 0;
			mVehFlags = VehicleUnitUnit.noFlags;
			mVehicleType = 0;
			mDriverType = 0;
			mGreenReact = 0;
			mSneakWaitRedTimeCounter = 0;
			mDistToZero = 0;
			
		}
		/// <summary>
		/// Projects the vehicle to the given route step with GetRouteLinkPosition and returns the
		/// lane-entry node path it would use there. It returns null when that step has no link or
		/// no path index is set (m &lt; 0). For step 0 or 1, the current lane and mVehNodePathId
		/// are used.
		/// </summary>
		public object GetUpCurve(int veh_route_step)
		{
			//Get the curve at the route step.
			double a = 0;
			int lane_id = 0; int m = 0; int dist_to_lane_entry = 0;
			LinkUnit.TLink a_link = (LinkUnit.TLink)GetRouteLinkPosition(ref lane_id, ref a, ref m, ref dist_to_lane_entry, veh_route_step);
			if (a_link != null)
			{
				if (m >= 0)
				{
					return a_link.mLanes[lane_id].mLaneEntryNodePaths[m];
				}
			}
			return null;
		}
		public bool InDirectionToRTI(int route_step)
		{
			// Step 0 means the vehicle's present position, so it is answered from the node path it
			// is currently on.
			if (route_step == 0)
				return OnRTIPathLane();
			LinkUnit.TLink a_link = (LinkUnit.TLink)mVehRouteLinks[route_step];
			// A later step counts only if its link has an outgoing right-turn island built and the
			// planned turn there is that approach's rightmost direction.
			if (a_link != null && a_link.mBuiltOutgoingRTIsland)
			{
				GrapHelpUnit.DirectionEnum right_dir = a_link.mLinkApproach.FindRightestDirection();
				if (mVehRouteDirections[route_step] == right_dir)
					return true;
			}
			return false;
		}
		/// <summary>
		/// True when the node path chosen on the current link (route step 1) for the current lane
		/// is a TNodeRTPathCurve; both the lane and path ids must be set.
		/// </summary>
		public bool OnRTIPathLane()
		{
			LinkUnit.TLink a_link;
			if (mCurLaneId >= 0 && mVehNodePathId >= 0)
			{
				a_link = (LinkUnit.TLink)mVehRouteLinks[1];
				if (a_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is LaneCurveUnit.TNodeRTPathCurve)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Same test as OnRTIPathLane, but also requires that dist lies before the curve's
		/// mRTLaneStopFromLaneEntry point, measured from the lane entry.
		/// </summary>
		public bool VehOnRTI(double dist)
		{
			if (mCurLaneId >= 0 && mVehNodePathId >= 0)
			{
				LinkUnit.TLink a_link = (LinkUnit.TLink)mVehRouteLinks[1];
				if (a_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is LaneCurveUnit.TNodeRTPathCurve)
				{
					LaneCurveUnit.TCurve up_curve = a_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId];

					if (dist < up_curve.mRTLaneStopFromLaneEntry)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Commits the staged mNew* state for this tick and keeps the link lists, lane lists and
		/// route window in step with it. A node change takes precedence: when the node differs,
		/// lane_has_changed stays false even if the lane also differs. A vehicle whose lane was
		/// unset (-1) and that moves in either way counts as having just entered the network.
		/// </summary>
		public void MoveToNewPos()
		{
			bool vehicle_entered_network = false;
			LinkUnit.TLink a_link;
			bool lane_has_changed = false;
			bool node_has_changed = false;
			bool lane_was_unset = mCurLaneId < 0;
			int i;

			if (mCurNodeId != mNewNodeId)
				node_has_changed = true;
			else if (mCurLaneId != mNewLaneId)
				lane_has_changed = true;
			if (lane_was_unset & (lane_has_changed | node_has_changed))
				vehicle_entered_network = true;
			//Remove vehicle from the current link
			if (node_has_changed | vehicle_entered_network)
				RemoveFromLink();
			//If changing lanes
			if (node_has_changed | lane_has_changed)
			{
				//Remove from link lane list
				NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].RemoveVehicleFromLaneAction(mCurLaneId, mVehicleId);
			}
			if (lane_has_changed)
			{
				// The node path is tied to the old lane, so a same-node lane change clears it; the
				// new one is picked later.
				mVehNodePathId = -1;
				mNewNodePathId = -1;
			}
			// The stopped flag is cleared on the staged flags because they are what gets copied
			// into mVehFlags further down.
			if (mNewVehSpeed >= CommonConstantsUnit.gStartMovingSpeed)
				mNewVehFlags &= ~eVehFlags.VF_STOPPED;
			//Removes Stopped flag it is no longer stopped
			if (SimSchedulerUnitUnit.gScheduler.bRecording)
				SaveVehTickStatInfo(SimSchedulerUnitUnit.gScheduler.mCurSimulationInterval, node_has_changed, lane_was_unset, vehicle_entered_network);
			// Speeds between gStopMovingSpeed and gStartMovingSpeed leave mStopped unchanged,
			// which gives hysteresis around stopping.
			if (mNewVehSpeed <= CommonConstantsUnit.gStopMovingSpeed)
				mStopped = true;
			if (mNewVehSpeed >= CommonConstantsUnit.gStartMovingSpeed)
				mStopped = false;
			// A negative staged lane commits nothing, so the current position fields keep their
			// old values.
			if (mNewLaneId >= 0)
			{
				// The position being left is recorded as the "last" node, link, approach,
				// direction and lane before the current fields are overwritten.
				if (mCurNodeId != mNewNodeId)
				{
					mLastLinkId = mCurLinkId;
					mLastNodeId = mCurNodeId;
					mLastApproachId = NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mLinkApproachId;
					mLastDir = mVehRouteDirections[1];
					mLastLaneId = mCurLaneId;
					a_link = (LinkUnit.TLink)mVehRouteLinks[1];
					//If could get a valid destination lane value
					if (mLastDir > GrapHelpUnit.DirectionEnum.LN_NONE & mLastDir <= GrapHelpUnit.DirectionEnum.LN_MAX)
					{
						mLastMinDestLaneId = a_link.mLanes[mCurLaneId].mMinDestLaneId[(int)mLastDir];
						mLastMaxDestLaneId = a_link.mLanes[mCurLaneId].mMaxDestLaneId[(int)mLastDir];
					}
					else
					{
						mLastMinDestLaneId = -1;
						mLastMaxDestLaneId = -1;
					}
				}
				mCurNodeId = mNewNodeId;
				mCurLinkId = mNewLinkId;
				mCurLaneId = mNewLaneId;
				mVehNodePathId = mNewNodePathId;
				mVehSpeed = mNewVehSpeed;
				mVehLinkDistance = mNewLinkDistance;
				mVehLaneOffset = mNewLaneOffset;
				mVehFlags = mNewVehFlags;
				if (((int)mVehFlags) > (int)eVehFlags.VF_IN_NETWORK)
					mNewVehFlags = mVehFlags;
			}
			// When the vehicle stays on the same link, it is re-inserted if it has passed the
			// vehicle ahead or fallen behind the one behind, which keeps the list sorted by
			// distance.
			if ((!(node_has_changed | vehicle_entered_network)))
			{
				//If there is a veh
				if (mNextVeh != null)
				{
					if (mVehLinkDistance > mNextVeh.mVehLinkDistance)
					{
						RemoveFromLink();
						AddToLink();
					}
				}
				if (mPrevVeh != null)
				{
					if (mVehLinkDistance < mPrevVeh.mVehLinkDistance)
					{
						RemoveFromLink();
						AddToLink();
					}
				}
			}
			// After crossing into a node with id above 0, the vehicle joins the new link's list
			// and the route window moves forward one step. For example, with four steps, steps 1–3
			// take the old steps 2–4, and step 4 gets a new link and a diced direction.
			// Requirements and lane choice are then recomputed for the new window.
			if (mCurNodeId > 0 & node_has_changed)
			{
				AddToLink();
				mVehLaneOffset = 0;
				i = 1;
				while (i <= CommonConstantsUnit.MAX_VEH_ROUTE_STEP - 1)
				{
					mVehRouteLinks[i] = mVehRouteLinks[i + 1];
					mVehRouteDirections[i] = mVehRouteDirections[i + 1];
					i = i + 1;
				}
				AssignRouteStepLink(CommonConstantsUnit.MAX_VEH_ROUTE_STEP);
				DiceRouteStepDirection(CommonConstantsUnit.MAX_VEH_ROUTE_STEP);
				UpdateRouteRequirements();
				CalculateLaneChoice(false);
			}
			else if (vehicle_entered_network)
			{ //If vehicle is a new situation just entered the network
				AddToLink();
				CalculateLaneChoice(false);
			}
			else if (lane_has_changed)
				CalculateLaneChoice(false);
		}
		/// <summary>
		/// Marks a route step as approved. Steps beyond MAX_ROUTE_STEPS_TO_APROVE are refused, and
		/// steps above 0 also need SpaceOnNextLink. The step's approved bit is set and its
		/// conditional-approval bit is cleared in one assignment. Gap times are updated only for
		/// steps above 0.
		/// </summary>
		public bool ApproveVeh(int veh_route_step)
		{
			if (veh_route_step > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
				return false;
			if (veh_route_step > 0 && !SpaceOnNextLink(veh_route_step))
				return false;
			mVehFlags =
			(eVehFlags)((int)(mVehFlags | VehicleUnitUnit.
			ROUTE_STEP_APPROVED[veh_route_step]) & ~((int)VehicleUnitUnit.
			ROUTE_STEP_COND_APPROVED[veh_route_step]));
			if (veh_route_step > 0)
				UpdateGapTimes(veh_route_step);
			return true;
		}

		/// <summary>
		/// Decides whether this vehicle may take the given lane without forcing anyone to brake
		/// harder than max_deceleration. In order it checks: IsSpace and its front/back safety; the
		/// vehicle ahead; vehicles in the two adjacent lanes flagged to merge or change into this
		/// lane; the vehicle behind; and vehicles upstream whose approved next move lands in this
		/// lane. Any failure returns false at once. Success also restarts a requested optional lane
		/// change timer.
		/// </summary>
		public bool CanEnterLink(int lane, double max_deceleration, bool on_RTI, bool AddingTraffic)
		{
			bool result;
			double trackStop10 = 0, curveStop = 0, deceleration, speed;
			TVehicle adfront = null, adback = null, ad;
			bool leadIsOnConflict = false;
			double adstopbar = 0;
			int turn, j;
			int destLane = 0, desttype = 0;
			LinkUnit.TLink link, to_link;
			NodeSTUnit.TNode a_node;
			double distromto;
			bool frontsafe = false, backsafe = false, riggedsafe = false, stopbarsafe = false;
			int queueindex = 0;

			result = IsSpace(mCurLaneId, lane, ref adfront, ref adback, ref frontsafe, ref backsafe, ref riggedsafe, ref stopbarsafe, ref on_RTI, ref trackStop10, ref curveStop);
			if ((!result || !frontsafe || !backsafe))
			{
				result = false;
				return result;
			}
			link = NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
			if (adfront != null)
			{
				// MaxSpeedToTarget returns a speed, so mNewVehSpeed minus it is the speed drop
				// needed to stop behind the front vehicle. When adding traffic this limit is
				// skipped and only the follow-speed test is applied.
				deceleration = MaxSpeedToTarget(mNewVehSpeed, trackStop10);
				if (!AddingTraffic && mNewVehSpeed - deceleration > CommonConstantsUnit.gVehNormalDeceleration
				)
				{
					result = false;
					return result;
				}
				else
				{
					speed = GetFollowSpeed(mVehLinkDistance, adfront, trackStop10);
					if (speed < mVehSpeed && ((speed - mVehSpeed < -max_deceleration
				)))
					{
						return false;
					}
				}
			}
			// Lane-1 vehicles count when flagged to merge right or to make a mandatory or
			// anticipated lane change. When riggedsafe is set, tracking runs on route step 2's
			// link at trackStop10 plus the front vehicle's length. That branch reads adfront, so
			// it expects IsSpace to report riggedsafe only with a front vehicle present.
			if (lane > 0)
			{
				speed = mVehSpeed;
				if (!riggedsafe)
				{
					findVehToTrack(lane - 1, eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, false, ref leadIsOnConflict, ref speed);
				}
				else
				{
					findVehToTrackNext(mVehRouteLinks[2], trackStop10 + adfront.mVehLength, lane - 1, eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, false, ref speed, ref leadIsOnConflict);
				}
				if ((speed - mVehSpeed) < -max_deceleration
			)
				{
					return false;
				}
			}
			// The mirror check for the lane to the right uses merge-left flags. It applies only
			// when a lane with a higher index exists at the link exit.
			if (lane < link.mLinkLanesNumberAtExit - 1)
			{
				speed = mVehSpeed;
				if (!riggedsafe)
				{
					findVehToTrack(lane + 1, eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, false, ref leadIsOnConflict, ref speed);
				}
				else
				{
					findVehToTrackNext(mVehRouteLinks[2], trackStop10 + adfront.mVehLength, lane + 1, eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC, false, ref speed, ref leadIsOnConflict);
				}
				if (((speed - mVehSpeed) < -max_deceleration
			))
				{
					return false;
				}
			}
			for (SIM_NeighborVehType i = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)i <= (int)SIM_NeighborVehType.SIM_VEH_ADFRONT; i = (SIM_NeighborVehType)((int)i + 1))
			{
				if (adback != null)
				{
					if (!backsafe)
					{
						result = false;
						return result;
					}
					// The vehicle behind must be able to follow this one to curveStop without
					// braking more than max_deceleration.
					speed = adback.GetFollowSpeed(adback.mVehLinkDistance, this, curveStop);
					if ((speed - adback.mVehSpeed) < -max_deceleration
				)
					{
						return false;
					}
				}
			}
			// Finds the node adjacent to this link through the current node and scans its link
			// slots 1 to 9, each from its last sorted vehicle backwards.
			turn = ((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).NetNode(mCurNodeId).GetAdjacentNodeId(mCurLinkId);
			a_node = NetManagerUnitUnit.gNetManager.mNodes[turn];
			for (j = 1; j <= 9; j++)
			{
				to_link = a_node.GetLink(j);
				if (to_link != null)
				{
					ad = to_link.LastSortedVeh();
					while (ad != null)
					{
						// Only vehicles that have route step 1 approved and whose projection to
						// step 2 lands on this link and lane can arrive behind this vehicle.
						// adstopbar is that projected distance on this link.
						if ((ad.RouteStepIsApproved(1))
					&& (ad.GetRouteLinkPosition(ref destLane, ref adstopbar, ref desttype, ref queueindex, 2) == link && destLane == lane))
						{
							// ad must be able to slow to this vehicle's speed within the distance
							// to it; a required drop above max_deceleration rejects the lane.
							distromto = mVehLinkDistance - adstopbar;
							deceleration = ad.MaxSpeedToTarget(mVehSpeed, distromto);
							if (ad.mVehSpeed - deceleration > max_deceleration
						)
							{
								return false;
							}
						}
						ad = ad.mPrevVeh;
					}
				}
			}
			if (mOLC_Requested == true)
			{
				mOptionalLaneChangeTimer = GetOptionalLaneChangeTime();
			}
			result = true;
			return result;
		}

		/// <summary>
		/// Projects the vehicle onto a route step and returns that step's link, or null when the
		/// step has no link. It also fills the lane, node path and a distance measured on that
		/// link. For each earlier step, it subtracts the source-to-destination lane-entry length,
		/// so the distance is negative until the link is reached. Steps 0 and 1 return the current
		/// lane, path and distance. d_lane shifts the starting lane, and use_new takes only the
		/// distance from the staged fields.
		/// </summary>
		public object GetRouteLinkPosition(ref int route_lane_id, ref double route_step_dist, ref int route_node_path, ref int s_d_lane_entry_dist, int route_step, bool use_new = false, int d_lane = 0)
		{
			int test_lane_id;
			GrapHelpUnit.DirectionEnum t_dir;
			int lnum, mndist, minml, maxml, mpath;
			LinkUnit.TLink a_lnk = (LinkUnit.TLink)mVehRouteLinks[route_step];
			object ret_lnk = a_lnk;
			if (a_lnk != null)
			{
				//if pased in as true, it is used for ChangeLaneCheck so the routestepdist and coming links will be from NEW
							  //data, but everything else will be current so actual value can be calculated
				if (use_new)
				{
					route_step_dist = mNewLinkDistance;
				}
				else
				{
					route_step_dist = mVehLinkDistance;
				}
				a_lnk = (LinkUnit.TLink)mVehRouteLinks[1];
				route_lane_id = mCurLaneId;
				route_node_path = mVehNodePathId;
				if (route_step > 1)	//if route_step 0 or 1, then just return initial values (current)
				{
					test_lane_id = mCurLaneId + d_lane; //because of polite lane change would be messed up otherwise
					for (lnum = 1; lnum <= route_step - 1; lnum++)
					{
						t_dir = RouteDirection(lnum);
						//find mandatory lane position because you can't select lane that is max or min
						//destlane to veh was in.
						//if you have a left turn as your first movement
						mndist = System.Math.Max(test_lane_id, MinMandatoryDistanceMinLaneId(lnum));
						mndist = System.Math.Min(mndist, MinMandatoryDistanceMaxLaneId(lnum));
						minml = a_lnk.mLanes[mndist].mMinDestLaneId[(int)t_dir];
						maxml = a_lnk.mLanes[mndist].mMaxDestLaneId[(int)t_dir];
						if (lnum == 1 && mndist == mCurLaneId)  //first lane of route, and if vehicle had mandatory lane change to that lane
						{
							//use the dest lanes can select choice when vehicle was created.
							test_lane_id = minml + mDestLanesChoiceIndex;
						}
						else
						{
							// Starts at the minimum destination lane and moves inward only as far
							// as the next turn needs, capped at maxml. For example, minml 0, maxml
							// 2 and mpath 1 give lane 1, while mpath 3 gives lane 2.
							test_lane_id = minml;
							if (minml < maxml)
							{
								//find the lane that would allow vehicle to approach second (next) turn at minimum mandatory distance
								mpath = MinLaneAllowingPositioningDist(lnum + 1);
								if (mpath > test_lane_id)
								{   //lane to get to first turn and make to second is more inside then min dest lane
									test_lane_id = System.Math.Min(maxml, mpath);
								}
							}
						}
						// No lane is allowed, so the error is logged, the scheduler is stopped and
						// the step's link is returned with partial outputs.
						if (test_lane_id < 0)
						{
							//A vehicle with no allowable lane stops the simulation and is reported
							ErrorLogFrm.ErrorLogFrmUnit.AddError("Vehicle", "ID:" + GrapHelpUnitUnit.dStr(mVehicleId) + " Has no allowable lane. Node:" + GrapHelpUnitUnit.dStr(a_lnk.mLinkNodeId) + " Dir:" + GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[a_lnk.mLinkApproachId - 1]);
							SimSchedulerUnitUnit.gScheduler.StopScheduler();
							return ret_lnk;
						}
						route_node_path = a_lnk.mLanes[mndist].mDestCurveIds[(int)t_dir, test_lane_id];
						a_lnk = (LinkUnit.TLink)mVehRouteLinks[lnum + 1];
						route_step_dist = route_step_dist - a_lnk.mLanes[test_lane_id].mLaneEntryNodePaths[route_node_path].mSourceLaneEntryToDestLaneEntry;
						try
						{
							// After the loop this holds the entry-to-entry length of the last step
							// crossed, or 0 if the lookup throws.
							s_d_lane_entry_dist = a_lnk.mLanes[test_lane_id].mLaneEntryNodePaths[route_node_path].mSourceLaneEntryToDestLaneEntry;
						}
						catch (Exception)
						{
							s_d_lane_entry_dist = 0;
						}
					}
					route_lane_id = test_lane_id;
				}
				ret_lnk = (LinkUnit.TLink)a_lnk;
			} return ret_lnk;
		}

		/// <summary>
		/// Braking distance v² / (20 * decel) at the driver's yellow deceleration rate, plus a
		/// tenth of the current speed. For example, spd 100, rate 5 and mVehSpeed 100 give 10000 /
		/// 100 + 10 = 110.
		/// </summary>
		public double getYellowStopDist10(double spd)
		{
			return spd * spd / (20 * VehicleUnitUnit.gVehTypes.GetYellowDecelRate(mDriverType)) + (mVehSpeed) / 10;
		}

		/// <summary>
		/// Returns next tick's speed for approaching a target at a given distance while able to
		/// match target_speed. Beyond the lookahead it allows full acceleration (3 * gAccelMin),
		/// and for a negative distance it applies full deceleration. The result is clamped to [-max
		/// decel, 3 * gAccelMin] around the current speed and never goes below 0.
		/// </summary>
		public double MaxSpeedToTarget(double target_speed, double dist_to_target)
		{
			double accel, follow_interval, gap;
			double priorgap;

			if (dist_to_target > LookAheadDistance())
			{
				return mVehSpeed + 3 * CommonConstantsUnit.gAccelMin;
			}
			if (dist_to_target < 0)
			{
				return mVehSpeed - CommonConstantsUnit.gVehMaxDeceleration;
			}

			//find the limit on accel by speed and distance to stop bar
			if (target_speed >= CommonConstantsUnit.gSlowSpeed)
			{
				//full range of driver follow interval values
				follow_interval = GetHeadway(mVehSpeed, mDriverType, mHWFactor);
				//enough interval from vehicle to target at current speed?
				gap = dist_to_target - mVehSpeed * follow_interval / 100;
				if (target_speed < mVehSpeed)
				{
					//calculate available stopping distance
					gap += (target_speed * target_speed - mVehSpeed * mVehSpeed) /
					(20 * CommonConstantsUnit.gVehNormalDeceleration);
				}
				//the gap and dist to target can get very large and cause problems
				priorgap = gap * 100000 / (System.Math.Max(1, mVehSpeed) * follow_interval);
				//how close relative to the follow_interval (gap is dist cells relative to speed)
				if (priorgap >= -300)
				{
					// Acceleration is linear in priorgap. At -300 both branches give -0.2 * max
					// deceleration, so the curve is continuous there, and below that the slope
					// steepens from 2/3000 to 8/7000. For example, priorgap 1500 gives one full
					// max deceleration of acceleration before the clamp.
					accel = priorgap * CommonConstantsUnit.gVehMaxDeceleration *
						2 / 3000;   //both vehicles moving at the same speed
				}
				else
				{
					accel = CommonConstantsUnit.gVehMaxDeceleration *
						(-.2 + (priorgap + 300) * 8 / 7000);
					//massive reaction if vehicles following very close (due to pff-ramp)
				}
			}
			else
			{
				//distance to target
				gap = dist_to_target - (2 * mVehSpeed / 10) - 10;
				accel = 0;
				//maximum acceleration found that still allows a normal stop at the target
				if (gap > 0)
				{
					if ((mVehSpeed + 2 * CommonConstantsUnit.gAccelMin) * (mVehSpeed + 2 * CommonConstantsUnit.gAccelMin) /
				(20 * gap) < CommonConstantsUnit.gVehNormalDeceleration)
					{
						if ((mVehSpeed + 3 * CommonConstantsUnit.gAccelMin) * (mVehSpeed + 3 * CommonConstantsUnit.gAccelMin) /
					(20 * gap) < CommonConstantsUnit.gVehNormalDeceleration)
						{
							accel = 3 * CommonConstantsUnit.gAccelMin;
						}
						else
						{
							accel = 2 * CommonConstantsUnit.gAccelMin;
						}
					}
					else if ((mVehSpeed + 1 * CommonConstantsUnit.gAccelMin) * (mVehSpeed + 1 * CommonConstantsUnit.gAccelMin) / (20 * gap) < CommonConstantsUnit.gVehNormalDeceleration)
					{
						accel = CommonConstantsUnit.gAccelMin;
					}
				}
				if (accel == 0)
				{
					// No acceleration fits, so it brakes by v² / (20 * gap) over a smaller margin,
					// or at full deceleration once that margin is used up.
					gap = dist_to_target - mVehSpeed / 10 - 10;
					if (gap <= 0)
					{
						accel = -CommonConstantsUnit.gVehMaxDeceleration;
					}
					else
					{
						accel = -(mVehSpeed * mVehSpeed) / (20 * gap);
					}
				}
			}

			//not too fast
			if (accel > 3 * CommonConstantsUnit.gAccelMin)
			{
				accel = 3 * CommonConstantsUnit.gAccelMin;
			}
			if (accel <= -CommonConstantsUnit.gVehMaxDeceleration)
			{
				accel = -CommonConstantsUnit.gVehMaxDeceleration;
			}

			return System.Math.Max(mVehSpeed + accel, 0);
		}


		public GrapHelpUnit.DirectionEnum RouteDirection(int turn)
		{
			GrapHelpUnit.DirectionEnum lnum = 0;
			lnum = mVehRouteDirections[turn];
			// Directions above LN_MAX are treated as through movements, so callers can index the
			// per-direction lane tables.
			if (lnum > GrapHelpUnit.DirectionEnum.LN_MAX)
				lnum = GrapHelpUnit.DirectionEnum.LN_THRU;
			return lnum;
		}
		public bool RouteStepIsApproved(int route_step)
		{
			if (route_step > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
				return false;
			// True only when every bit of the step's approval mask is set; steps beyond the
			// approvable range are never approved.
			return ((mVehFlags & VehicleUnitUnit.ROUTE_STEP_APPROVED[route_step]) ==
			VehicleUnitUnit.ROUTE_STEP_APPROVED[route_step]);
		}

		/// <summary>
		/// Tries to place a waiting vehicle into one lane of its entry link. The staged fields are
		/// first reset to the current ones, so a failed attempt leaves nothing pending. Lanes are
		/// tried from 0 upward, and the first that passes the spacing and CanEnterLink checks is
		/// written into the staged fields.
		/// </summary>
		public bool TryToEnter(bool traffic)
		{
			bool result, waitforspace, lane_clear;
			double goalstop10, mIntervalToTarget, newspeed;
			int j, numAllowedLanes, lastAllowedLane, firstAllowedLane, lane;
			LinkUnit.TLink vehlink;
			double SpeedTarget, dist;
			TVehicle[] route_ad = new TVehicle[4];

			result = false;
			vehlink = (LinkUnit.TLink)mVehRouteLinks[1];

			SpeedTarget = mVehSpeed;
			mNewLaneId = mCurLaneId;
			mNewVehSpeed = mVehSpeed;
			mNewNodeId = mCurNodeId;
			mNewLinkId = mCurLinkId;
			mNewLaneOffset = mVehLaneOffset;
			mNewLinkDistance = mVehLinkDistance;
			mNewVehFlags = mVehFlags;
			// The reaction clock starts on the first call, or when the stored time lies ahead of
			// network time. Without traffic, waiting for space is allowed only after more than 40
			// time units.
			if (mGreenReact > NetManagerUnit.NetManagerUnitUnit.gNetManager.NetworkTime() || mGreenReact == 0)
			{
				mGreenReact = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetworkTime();
			}
			if (traffic)
				waitforspace = true;
			else
				waitforspace = NetManagerUnitUnit.gNetManager.NetworkTime() - mGreenReact > 40;
			if (mCurLaneId == -1)
				dist = vehlink.mInputLinkLength;                       //start of link entrance (-1 = mid link)
			else
				dist = vehlink.mInputLinkLength / 2;
			// The first pass only counts the allowed lanes and finds the first and last, which the
			// truck spacing below needs.
			numAllowedLanes = 0;
			firstAllowedLane = -1;
			lastAllowedLane = 0;
			for (lane = 0; lane <= vehlink.mLinkLanesNumberAtExit - 1; lane++)
			{
				if (okToEnter(lane, dist, waitforspace))
				{
					numAllowedLanes++;
					if (firstAllowedLane < 0)
						firstAllowedLane = lane;
					lastAllowedLane = lane;
				}
			}
			for (lane = 0; lane <= vehlink.mLinkLanesNumberAtExit - 1; lane++)
			{
				if (okToEnter(lane, dist, waitforspace))
				{
					vehlink.GetLinkVehicleAhead(ref route_ad, lane, mVehLinkDistance, 2147483647, mVehicleId, null, false, -1, 0);
					newspeed = SpeedTarget;
					goalstop10 = vehlink.mInputLinkLength - GetAdjustedStopBarMandatoryDist(1, lane);
					if (goalstop10 < mVehLinkDistance)
						goalstop10 = mVehLinkDistance + 1;
					// Caps speed at the value from which a normal stop at the mandatory stop point
					// is possible. For example, decel 5 and 40 units to go give sqrt(4000) ≈ 63.2.
					newspeed = System.Math.Min(newspeed, System.Math.Sqrt(20 * CommonConstantsUnit.gVehNormalDeceleration * (goalstop10 - mVehLinkDistance)));
					//target Speed is just enough to stop normally at the stop bar
					newspeed = System.Math.Max(newspeed, CommonConstantsUnit.gStopMovingSpeed);
					//Is requested speed too low for stopped vehicles (<=0)?
					mIntervalToTarget = 1879048192;
					lane_clear = true;
					for (SIM_NeighborVehType i = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)i <= (int)SIM_NeighborVehType.SIM_VEH_ADFRONT; i = (SIM_NeighborVehType)((int)i + 1))
					{
						if (route_ad[(int)i] != null)
						{
							// The lane is unusable if any vehicle ahead has its rear, less the
							// minimum spacing, behind the entry point.
							if (route_ad[(int)i].mVehLinkDistance - route_ad[(int)i].mVehLength - CommonConstantsUnit.gIntervalBetweenVehs10 < mVehLinkDistance)
							{
								lane_clear = false;
								break;
							}
							newspeed = System.Math.Min(newspeed, route_ad[(int)i].mVehSpeed);
							newspeed = System.Math.Max(newspeed, CommonConstantsUnit.gStopMovingSpeed);
							mIntervalToTarget = System.Math.Min(mIntervalToTarget, route_ad[(int)i].mVehLinkDistance - route_ad[(int)i].mVehLength - CommonConstantsUnit.gIntervalBetweenVehs10);
						}
					}
					if (lane_clear)
					{
						if (mIntervalToTarget < 1879048192)
						{
							double gap = GetHeadway(newspeed, mDriverType, mHWFactor);
							//spacing in lanes for trucks avoid getting boxed in
							j = 0;  //outside lane
							if (numAllowedLanes > 1)
							{
								// The driver type picks one allowed lane with reduced spacing
								// (-2). For example, type 5 with lanes 0..2 gives Round(5 * 2 /
								// 10) + 0 = lane 1. Other lanes need 8 extra for types up to 3 and
								// 4 otherwise.
								if ((int)System.Math.Round((mDriverType) * (double)(lastAllowedLane - firstAllowedLane) / 10, MidpointRounding.ToEven) +
									firstAllowedLane == lane)  //first or third lane
								{
									j = -2;
								}
								else
								{ //for center and left more room is it OK
									if (mDriverType <= 3)
									{
										j = 8;
									}
									else//will be type 3 or type 4 truck or bus
									{
										j = 4;
									}
								}
							}
							// The gap to the leader must cover newspeed times the adjusted headway
							// / 100, or the next lane is tried.
							if (mIntervalToTarget - mVehLinkDistance < newspeed * (gap - 20 + j) / 100)
							{
								continue;
							}
						}
						// CanEnterLink reads mVehSpeed, so the candidate speed is stored before
						// the call; after a failed call it keeps the last lane's value.
						mVehSpeed = newspeed;
						result = CanEnterLink(lane, CommonConstantsUnit.gVehMaxDeceleration, false, true);
						if (result)
						{
							mNewVehSpeed = mVehSpeed;
							mNewLaneId = lane;
							mNewNodeId = mCurNodeId;
							mNewLinkId = mCurLinkId;
							mNewLaneOffset = mVehLaneOffset;
							mNewLinkDistance = mVehLinkDistance;
							mNewVehFlags = mVehFlags;
							return result;
						}
					}
				}
			}
			mMaxVehSpeed = mVehSpeed;
			return result;
		}

		/// <summary>
		/// Refreshes derived state without moving the vehicle. It re-syncs the staged ids,
		/// re-assigns every route step link while keeping the directions, and updates route
		/// requirements. When a node path is selected, it recomputes mOrigTurnSpeed from the link
		/// that the path's node holds under the path's source approach, using the curve direction
		/// and driver type.
		/// </summary>
		public void computeInternals()
		{
			int i;
			LinkUnit.TLink itsme, nxtlnk;

			mNewLaneId = mCurLaneId;
			mNewLinkId = mCurLinkId;
			mNewNodeId = mCurNodeId;
			i = 1;
			while (i <= CommonConstantsUnit.MAX_VEH_ROUTE_STEP)
			{
				AssignRouteStepLink(i);
				i = i + 1;
			}
			UpdateRouteRequirements();
			if (mVehNodePathId >= 0)
			{
				itsme = (LinkUnit.TLink)mVehRouteLinks[1];
				nxtlnk = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[itsme.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mPathNodeId].mNodeLinks[itsme.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mSourceApproachId];
				mOrigTurnSpeed = nxtlnk.GetTurnSpeed(itsme.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mCurveDirection, mDriverType);
			}
		}
	}
}
