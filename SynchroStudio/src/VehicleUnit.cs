/*
 * These TVehicle members carry out one vehicle's work in each time slice of the traffic
 * simulation. They keep per-route-step approval bits in mVehFlags, work out the next slice's
 * position, speed and flags into the mNew fields, and publish the vehicle to link lists that other
 * code reads: the approved, pending, pork-chop and down-lane lists. They also read and write
 * history records through static structs that all vehicles share, build 3D display records,
 * convert units and sort nearby vehicles into neighbor slots. SaveCurVehPositionToPrevious fills
 * the mPrev fields that JustEntered, PtOnVehicle, the history writer, the 3D record and the
 * acceleration getter compare against. A link history record must be read before its position
 * record.
 */
using System;
using System.Runtime.InteropServices;
using AdditionalClasses;
using CommonConstants;
using DirEnum;
using ExceptionsUnit;
using GlobalData;
using GrapHelpUnit;
using HistGuideUnit;
using approachunit;
using ISectionUnit;
using LaneCurveUnit;
using LaneUnit;
using LinkUnit;
using LMNodeUnit;
using LogManagerUnit;
using MapDefaultsUnit;
using NetManagerUnit;
using ParkSpotUnit;
using PedLightUnit;
using PhaseUnit;
using PhaseVI;
using PhaseVIUnit;
using PhSignalUnit;
using SignalCalcUnit;
using SignalNodeUnit;
using SimCommonRecords;
using SimDetectorUnit;
using SimHistoryUnit;
using SimMessageHandlerUnit;
using SimMovementUnit;
using SimMovementVolUnit;
using SimPedestrianUnit;
using SimQUEMap;
using SimRandomUnit;
using SimSchedulerUnit;
using SynchroConstants;
using ThruNodeUnit;
using UnitSignal;
using UnsignalUnit;
using VehListUnit;
using NetLink = SynchroStudio.Models.V12.Core.TCNetworkLink;
using TCNetwork = SynchroStudio.Models.V12.Core.TCNetwork;

namespace VehicleUnit
{
    public partial class TVehicle
    {
        #region vehicle procedures

        /// <summary>
        /// Marks one route step as conditionally approved and withdraws every approval for the
        /// steps after it up to MAX_ROUTE_STEPS_TO_APROVE. Steps beyond that maximum are ignored.
        /// </summary>
        public void CondApproveVeh(int veh_route_step)
        {
            if (veh_route_step > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
            {
                return;
            }

            // & binds tighter than |, so the approved bit is cleared first and the conditional bit
            // is then set. For step 2 this leaves ROUTE_STEP_COND_APPROVED[2] on and
            // ROUTE_STEP_APPROVED[2] off.
            mVehFlags = mVehFlags & ~VehicleUnitUnit.ROUTE_STEP_APPROVED[veh_route_step] |
                         VehicleUnitUnit.ROUTE_STEP_COND_APPROVED[veh_route_step];

            if (veh_route_step < VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
            {
                // Approval of later steps depends on this one, so the approval and
                // conditional-approval bits of each later step are cleared.
                for (int i = veh_route_step + 1; i <= VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE; i++)
                {
                    mVehFlags &= ~VehicleUnitUnit.ROUTE_STEP_APPROVED[i];
                    mVehFlags &= ~VehicleUnitUnit.ROUTE_STEP_COND_APPROVED[i];
                }
            }
        }

        /// <summary>
        /// Snapshots the current node, link, lane, path curve, distance, first route direction,
        /// lane offset and speed into the mPrev fields, which later code compares with the current
        /// values.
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

        /// <summary>
        /// Works out one slice for this vehicle. It seeds the mNew fields from the current state,
        /// applies any lane change, picks the new speed, advances distance along the link and sets
        /// the approval, braking and queue flags. If the vehicle has passed the path curve entry,
        /// it hands control to MoveToNewLink.
        /// </summary>
        public void Simulate()
        {
            double maxContAccel, maxNextAccel;

            if (mCurNodeId == 0)
            {
                return; // This vehicle is in query waiting to enter.
            }
            if (mCurLaneId < 0)
            {
                return; // This vehicle is in query waiting to move to a new link.
            }
                       
            // Until a branch below overrides them, the next-slice values equal the current ones.
            mNewNodeId = mCurNodeId;
            mNewLinkId = mCurLinkId;
            mNewLaneId = mCurLaneId;
            mNewVehSpeed = mVehSpeed;
            mNewLaneOffset = mVehLaneOffset;

            mNewLinkDistance = mVehLinkDistance;
            mNewVehFlags = mVehFlags;



            // Directions numbered above LN_TH_LEFT are not turning movements, so step 1 is
            // approved at once.
            if ((byte)mVehRouteDirections[1] >(byte)DirectionEnum.LN_TH_LEFT)
            {
                mNewVehFlags |= VehicleUnitUnit.ROUTE_STEP_APPROVED[1];
            }

            LinkUnit.TLink thisLink = (LinkUnit.TLink)mVehRouteLinks[1];

            MakeLaneChange();
            if (mVehSpeed < 0)
            {
                mVehSpeed = 0.0;
            }

            // The type's acceleration at the current speed is added to the speed to give the
            // fastest speed reachable this slice, which caps what SpeedForLink may return.
            maxContAccel = VehicleUnitUnit.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed);
            maxNextAccel = mVehSpeed + maxContAccel;
            mNewVehSpeed = SpeedForLink(1, maxNextAccel);
            // Speeds under 0.1 are snapped to zero so that near-stopped vehicles count as stopped
            // in the equality tests further down.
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
                // Distance grows by the average of the old and new speed divided by
                // DECSECONDS_PER_SEC. This is a trapezoidal step, so a vehicle speeding up from 0
                // is credited with half of its new speed's travel.
                mNewLinkDistance = mVehLinkDistance + (mVehSpeed + mNewVehSpeed)/(2.0*CommonConstantsUnit.DECSECONDS_PER_SEC);

                // The no-conflict RTI approval lasts only while the vehicle is still on the RTI at
                // its current distance.
                if (mRTI_Approve_No_Conflict)
                {
                    if (!VehOnRTI(mVehLinkDistance))
                    {
                        mRTI_Approve_No_Conflict = false;
                    }
                }
            }
            // A conditional approval for step 1 is kept only while the vehicle keeps moving. It is
            // dropped once the new speed reaches zero.
            if (RouteStepIsNewCondApproved(1))
            {
                if (mNewVehSpeed == 0.0)
                {
                    mNewVehFlags &= ~VehicleUnitUnit.ROUTE_STEP_COND_APPROVED[1];
                }
            }

            // The braking flag is set when speed falls by more than half the normal deceleration
            // in one slice, or when it falls below the stop-moving speed.
            if (mNewVehSpeed < mVehSpeed - CommonConstantsUnit.gVehNormalDeceleration/2 ||
                mNewVehSpeed < CommonConstantsUnit.gStopMovingSpeed)
            {
                mNewVehFlags |= eVehFlags.VF_BREAK; // TK - braking manoevre
            }
            else
            {
                mNewVehFlags &= (eVehFlags)~131072; // off TK - braking manoevre
            }
            // Maximum speed and the queue flag are tracked only while the scheduler records. The
            // queue flag is added once and then stays set.
            if (SimSchedulerUnitUnit.gScheduler.bRecording)
            {
                mMaxVehSpeed = CalcMaxVehSpeed();
                    //max speed the vehicle has been so far or current speed
                if (((mVehFlags & eVehFlags.VF_LN_QUEUE) != eVehFlags.VF_LN_QUEUE) && VehInQueue())
                {
                    mNewVehFlags |= eVehFlags.VF_LN_QUEUE;
                }
            }

            // A vehicle routed to a sink is marked for removal with node 0 once it passes the
            // middle of the input link.
            if (mVehRouteDirections[1] == DirectionEnum.LN_SINK &&
                mNewLinkDistance > thisLink.mInputLinkLength/2.0)
            {
                mNewNodeId = 0;
            }
            mNewNodePathId = mVehNodePathId;

            // A negative distance to the path curve entry means the vehicle has run past the end
            // of its lane onto the next path, so it is moved to the new link.
            if (thisLink.DistanceToPathCurveEntry(mNewLinkDistance, mCurLaneId, InDirectionToRTI(1)) < 0)
            {
                MoveToNewLink();
            }
        }

        /// <summary>
        /// Withdraws approval from the given step onward, with the step clamped to
        /// MAX_ROUTE_STEPS_TO_APROVE. It then cuts further back at the first earlier step whose
        /// next link has no room.
        /// </summary>
        public void UnApprove(int veh_route_step)
        {
            if (veh_route_step > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
            {
                veh_route_step = VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE;
            }

            mVehFlags &= ~VehicleUnitUnit.ROUTE_STEP_APPROVED_AFTER[veh_route_step];

            // Only the first step found without space matters: its APPROVED_AFTER mask clears
            // every step after it, so the loop stops there.
            for (int i = 1; i <= veh_route_step - 1; i++)
            {
                if (!SpaceOnNextLink(i))
                {
                    mVehFlags &= ~VehicleUnitUnit.ROUTE_STEP_APPROVED_AFTER[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes the stop-bar times, the neighbor vehicles and the list membership for each
        /// route step from route_step onward. Each step is put on its link's approved, pending or
        /// pork-chop list, and the loop stops at the first step that is not approved, lies too far
        /// away, or is not a turning movement. Vehicles still waiting in a queue are skipped.
        /// </summary>
        public void UpdateGapTimes(int route_step)
        {
          
            bool inRecessedLane;
            DirectionEnum inRecessDir;
            int inRecessNodeId, inRecessAppId;
            double stopBarDist10 = 0.0;
            int stopLaneId = 0;
            LinkUnit.TLink thisRouteLink;
            int routeStepInRecessed = 0;
            int stopNodePathId = 0;
            int recessStopLaneId = 0;
            double recessStopBarDist10 = 0.0;
            int recessNodePathId = 0;

            SIM_NeighborVehType neighType;
            bool processVeh;
            TVehicle pVeh;

            if (mCurLaneId < 0 || mCurNodeId == 0) // vehicle is in query
            {
                return;
            }

      
            // Record gap times to stop bar
            inRecessedLane = InDirectionToRTI(1);
            // The vehicle counts as in a recessed lane only if it heads to an RTI, nothing is
            // ahead of it in its lane, and a step-2 path is found. Otherwise the flag is reset.
            if (inRecessedLane)
            {
                GetVehicleAhead(ref mRouteNeighborVehs[1], SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE, 134217727.0, inRecessedLane, (short)mCurLaneId);
                if (mRouteNeighborVehs[1][(int)SIM_NeighborVehType.SIM_VEH_AHEAD] == null)
                {
                    // Save RTI stop bar distance            

                    routeStepInRecessed = 0;
                  
                    // The recessed stop-bar distance is measured from the vehicle's front, which
                    // is its new distance plus its length, and is then passed by ref to
                    // GetRouteLinkPosition to be adjusted for step 2.
                    recessStopBarDist10 = ((LinkUnit.TLink)mVehRouteLinks[1]).DistanceToPathCurveEntry(mNewLinkDistance + mVehLength, mCurLaneId, InDirectionToRTI(1));

                    this.GetRouteLinkPosition (ref recessStopLaneId, ref recessStopBarDist10, ref recessNodePathId,ref routeStepInRecessed,2,true,0);

                    if (recessNodePathId < 0)
                    {
                        inRecessedLane = false;
                    }        
                }
                else
                {
                    inRecessedLane = false;
                }
            }


            // A vehicle waiting on an RTI path lane with step 0 unapproved is placed with step 0
            // on the pending list of the approach link that feeds its path curve.
            if (!inRecessedLane && route_step == 1 && OnRTIPathLane() && !RouteStepIsApproved(0))
            {
                LaneCurveUnit.TNodePathCurve natCurve = ((LinkUnit.TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId];
                inRecessNodeId = natCurve.mPathNodeId;
                inRecessAppId = natCurve.mSourceApproachId;
                inRecessDir = natCurve.mCurveDirection;
                NetManagerUnitUnit.gNetManager.mNodes[inRecessNodeId].mNodeLinks[inRecessAppId].mPendingVehList.AddListVehInfo(mVehicleId, 0,inRecessDir);
            }

            // Neighbor slots are cleared for every step from route_step through one past the
            // approval maximum, so no stale neighbor from an earlier slice survives.
            for (int i = route_step; i <= VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE + 1; i++)
            {
                for (neighType = SIM_NeighborVehType.SIM_VEH_AHEAD; neighType <= SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT; neighType++)
                {
                    mRouteNeighborVehs[i][(int)neighType] = null;
                }
            }

            // Steps run up to MAX_ROUTE_STEPS_TO_APROVE + 1. The last of these only gets its
            // stop-bar time and neighbors, because the break further down fires before any
            // approval work.
            for (int i = route_step; i <= VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE + 1; i++)
            {
                thisRouteLink = (LinkUnit.TLink)
                                GetRouteLinkPosition(ref stopLaneId, ref stopBarDist10, ref stopNodePathId, ref routeStepInRecessed, i, false, 0);

                UpdateTimeDistToStopBar(i, stopBarDist10, stopLaneId);

                bool inRecessedStoppedLane;
                // While the vehicle is in a recessed lane, every later step is searched as
                // recessed as well.
                if (inRecessedLane)
                {
                    inRecessedStoppedLane = inRecessedLane;
                }
                else
                {
                    inRecessedStoppedLane = InDirectionToRTI(i);
                }

                if (i == 1)
                {
                    GetVehicleAhead(ref mRouteNeighborVehs[1], SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE, 134217727.0,
                                    inRecessedStoppedLane, (short)stopLaneId);
                }

                else if (inRecessedLane)
                {
                    mRouteNeighborVehs[i][(int)SIM_NeighborVehType.SIM_VEH_AHEAD] = null;
                    mRouteNeighborVehs[i][(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT] = null;
                    mRouteNeighborVehs[i][(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT] = null;

                    // The first walk skips the link's sorted vehicles up to the recessed stop bar.
                    // It stops at the first other vehicle lying beyond that distance or at a
                    // negative distance.
                    pVeh = thisRouteLink.FirstSortedVeh();
                    while (pVeh != null)
                    {
                        if ((pVeh.mVehLinkDistance > recessStopBarDist10 || pVeh.mVehLinkDistance < 0) &&
                            pVeh.mVehicleId != mVehicleId)
                        {
                            break;
                        }
                        pVeh = pVeh.mNextVeh;
                    }                 
                                      

                    // From there the nearest candidate in the stop lane becomes the vehicle ahead.
                    // Self, vehicles in other lanes and, for recessed searches, vehicles not on
                    // the RTI are passed over.
                    while (pVeh != null)
                    {
                        if (pVeh.mVehLinkDistance > 134217727.0)
                        {
                            break;
                        }

                        processVeh = false;

                        if (inRecessedStoppedLane && !pVeh.VehOnRTI(pVeh.mVehLinkDistance))
                        {
                            processVeh = true;
                        }

                        if (pVeh.mVehicleId == mVehicleId ||
                            pVeh.mCurLaneId != stopLaneId) // found self while searching behind or awaitng to be repositioned in RTI case
                        {
                            processVeh = true;
                        }

                        if (!processVeh)
                        {
                            mRouteNeighborVehs[i][(int)SIM_NeighborVehType.SIM_VEH_AHEAD] = pVeh;
                            break;
                        }

                        pVeh = pVeh.mNextVeh;
                    }
                }
                else
                {
                    thisRouteLink.GetLinkVehicleAhead(ref mRouteNeighborVehs[i], stopLaneId, -134217727.0, 134217727.0, mVehicleId,null,
                                                      inRecessedStoppedLane, (short)stopNodePathId);
                }
                // A step is worked on only if the step before it is approved. Steps past the
                // approval maximum never reach the approval logic.
                if (i > 1 && !RouteStepIsApproved(i - 1) || i > VehicleUnitUnit.MAX_ROUTE_STEPS_TO_APROVE)
                {
                    break;
                }
                // An approval whose stop-bar time has reached 100 or more is withdrawn from this
                // step onward.
                if (RouteStepIsApproved(i) && mTimeToStopBar[i] >= 100)
                {
                    UnApprove(i);
                }

                // A vehicle on the RTI at step 1 that lacks the no-conflict approval goes on the
                // link's pork-chop list, tagged with the direction of its current path curve.
                if (i == 1 && VehOnRTI(mVehLinkDistance) && !mRTI_Approve_No_Conflict)
                {
                    //Add to porkChopList
                    thisRouteLink.mPorkChopVehList.AddListVehInfo(mVehicleId, i,thisRouteLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mCurveDirection);
                }
                // Approved steps are listed as approved and then update the node path gap times
                // and pedestrian state at the link's node.
                if (RouteStepIsApproved(i))
                {
                    thisRouteLink.mApprovedVehList.AddListVehInfo(mVehicleId, i,mVehRouteDirections[i]);

                    UpdateNodePathGapTime(i, thisRouteLink.mLinkNodeId);

                    VehRouteStepUpdatePeds(i, thisRouteLink.mLinkNodeId);
                }
                else
                {
                    // An unapproved step becomes pending only if it is close in time, and also
                    // either inside the yield approval distance or moving faster than the start
                    // speed.
                    if (mTimeToStopBar[i] < UnsignalUnitUnit.MAX_GAP_TIME_TO_APPROVE)
                    {
                        //Add to pendingList
                        if (mDistToStopBar[i] < CommonConstantsUnit.gYieldApproveDist10 ||
                            mVehSpeed > CommonConstantsUnit.gStartMovingSpeed)
                        {
                            bool canAddToPending = true;

                            //check all veh ahead of this veh approved
                            if (!inRecessedStoppedLane)
                            {
                                // Outside recessed lanes, each non-null neighbor must carry
                                // VF_APPROVED_1, so that a vehicle never becomes pending ahead of
                                // an unapproved neighbor.
                                for (neighType = SIM_NeighborVehType.SIM_VEH_AHEAD;
                                     neighType <= SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT;
                                     neighType++)
                                {
                                    if (mRouteNeighborVehs[i][(int)neighType] != null &&
                                        (mRouteNeighborVehs[i][(int)neighType].mVehFlags &
                                         eVehFlags.VF_APPROVED_1) !=
                                        eVehFlags.VF_APPROVED_1)
                                    {
                                        canAddToPending = false;
                                    }
                                }
                            }
                            if (canAddToPending)
                            {
                                thisRouteLink.mPendingVehList.AddListVehInfo(mVehicleId, i,mVehRouteDirections[i]);
                            }
                        }
                    }
                }

                // The walk stops after this step if the stop bar is 100 or more away in time, if
                // the step is unapproved and not an RTI direction, or if its direction is not a
                // turning movement.
                if (mTimeToStopBar[i] >= 100 || (!RouteStepIsApproved(i) && !InDirectionToRTI(i)) ||
                    (byte)mVehRouteDirections[i] > (byte)DirectionEnum.LN_TH_LEFT)
                {
                    break;
                }
            }

            // Path clearance and pedestrian updates for the vehicle as a whole run only when the
            // refresh starts at step 1.
            if (route_step == 1)
            {
                VehUpdatePathPercCleared();
                VehUpdatePeds();
            }
        }

        /// <summary>
        /// Fills a 3D record from the vehicle's drawing at interpolation 100, its current pose, and
        /// at interpolation 0, its previous pose. It returns true only when the current pose is
        /// visible. When it returns false, vs is left untouched.
        /// </summary>
        public bool GetVehicle3DRecord(ref TVehicle3D vs)
        {          

            bool result = false;

            SimVehShapesUnit.TDrawInfo draw = new SimVehShapesUnit.TDrawInfo() { pts = new LineCalcFloatUnit.PointInfoF[4] };

            result = false;

            GetDrawInfo(interplt: 100, operation: SIM_PaintingPrinting.SIM_PAINTING, ref draw);

            if (draw.bVisible)
            {
                char tag = 'V';
                vs.mVehicle3DTag = (byte)tag;
                // The size field holds the struct's marshalled size less four bytes.
                vs.size = (short)(Marshal.SizeOf(vs) - 4);
                vs.id = mVehicleId;
                vs.vehType = (byte)(mVehicleType + 1); // port externally as record num
                vs.driverType = (byte)(mDriverType + 1);
                vs.payment = Convert.ToByte(mPayment);
                vs.node = (short)mCurNodeId;
                vs.upNode = (short)NetManagerUnitUnit.gNetManager
                                                    .mNodes[mCurNodeId].mTCNode.GetAdjacentNodeId(mCurLinkId);
                // Speed is rounded half to even, so 12.5 becomes 12 and 13.5 becomes 14.
                vs.speed3d = (short)Math.Round(mVehSpeed, MidpointRounding.ToEven);
                vs.flags = (int)mVehFlags;
                if (mPrevNodeId != 0)
                {
                    // Acceleration is twice the speed change since the previous slice, so a change
                    // from 100 to 103 gives 6. A vehicle with no previous node reports 0.
                    vs.accel10 = (short)Math.Round((mVehSpeed - mPrevVehSpeed) * 2, MidpointRounding.ToEven);
                }
                else
                {
                    vs.accel10 = 0;
                }

                // Convert.ToByte throws outside 0 to 255, so the lane must be non-negative here.
                vs.lane = Convert.ToByte(mCurLaneId);
                vs.destLane = Convert.ToByte(mCurLaneId);
                // With a positive lane offset the vehicle straddles two lanes. A negative
                // lane-change time bumps the reported lane, and any other value bumps the
                // destination lane.
                if (mVehLaneOffset > 0)
                {
                    if (mLaneChangeTime10 < 0)
                    {
                        vs.lane++;
                    }
                    else
                    {
                        vs.destLane++;
                    }
                }

                vs.mVehFrontRearAxles = new LineCalcFloatUnit.PointInfoF[2];
                vs.mPrevFrontRearAxles = new LineCalcFloatUnit.PointInfoF[2];
                // Element 0 takes the drawn line's p2 and element 1 its p1.
                vs.mVehFrontRearAxles[0] = draw.li.p2;
                vs.mVehFrontRearAxles[1] = draw.li.p1;

                vs.width = (short)VehicleUnitUnit.gVehTypes.GetWidth(mVehicleType);
                vs.length = (short)VehicleUnitUnit.gVehTypes.GetVehicleLength10(mVehicleType);
                vs.color = draw.color;

               

                // draw is reused. Its visibility is recomputed for the previous pose, and if that
                // pose is hidden the previous axles copy the current ones.
                GetDrawInfo(0, SIM_PaintingPrinting.SIM_PAINTING, ref draw);

                if (draw.bVisible)
                {
                    vs.mPrevFrontRearAxles[0] = draw.li.p2;
                    vs.mPrevFrontRearAxles[1] = draw.li.p1;
                }
                else
                {
                    vs.mPrevFrontRearAxles[0] = vs.mVehFrontRearAxles[0];
                    vs.mPrevFrontRearAxles[1] = vs.mVehFrontRearAxles[1];
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Restores the vehicle from one history record at offset ptr in rawData. A link record
        /// sets identity, route and type, and a position record sets motion state. The position
        /// branch depends on mLastNodeId, mLastLinkId and mLastDir from the link branch, so the
        /// link record has to be read first.
        /// </summary>
        public void ReadVehHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            LinkUnit.TLink lastLink;
            int i = 0;
            SimHistoryUnit.TVehicleBeginLink Link_Rec = new SimHistoryUnit.TVehicleBeginLink();
            SimHistoryUnit.TVehiclePositionNode Position_Rec = new SimHistoryUnit.TVehiclePositionNode();
            if (tag == SIM_HistoryRecordType.SIM_VEH_LINK_RECORD)
            {

                Link_Rec = AdditionalClasses.MarshalHelper.BytesToStruct<SimHistoryUnit.TVehicleBeginLink>(rawData, ptr);

                mCurNodeId = Link_Rec.nodeId;
                mCurLinkId = Link_Rec.linkId;
                mLastLinkId = Link_Rec.lastLinkId;
                // The last node is found from the current node's adjacent node across the current
                // link, not from the record.
                mLastNodeId = NetManagerUnitUnit.gNetManager
                                                .mNodes[mCurNodeId].mTCNode.GetAdjacentNodeId(mCurLinkId);
                mVehCreateTime = Link_Rec.createTime;
                for (i = 1; i <= CommonConstantsUnit.MAX_VEH_ROUTE_STEP; i++)
                {
                    // dest is zero-based while route steps start at 1, so dest[0] fills step 1.
                    mVehRouteDirections[i] = (DirectionEnum)Link_Rec.dest[i - 1];

                    if (i == 1)
                    {
                        mLastDir = mVehRouteDirections[1];
                    }
                }
       
                // vehType packs vehicle type times ten plus driver type, the reverse of the
                // writer. A stored 23 gives vehicle type 2 and driver type 3.
                mDriverType = Link_Rec.vehType % 10;
                mVehicleType = Link_Rec.vehType / 10;

                mPayment = Link_Rec.payment;

                mVehLength = VehicleUnitUnit.gVehTypes.GetVehicleLength10(mVehicleType);
            }
            else if (tag == SIM_HistoryRecordType.SIM_VEH_POSITION_RECORD)
            {
                Position_Rec = AdditionalClasses.MarshalHelper.BytesToStruct<SimHistoryUnit.TVehiclePositionNode>(rawData, ptr);
                mVehLinkDistance = Position_Rec.dist;
                mVehSpeed = Position_Rec.speed;
                mMaxVehSpeed = mVehSpeed;
                // laneOffset stores lane plus fractional offset. A stored 2.4 gives lane 2 here
                // and offset 0.4 further down.
                mCurLaneId = (int)Math.Truncate(Position_Rec.laneOffset);

                mLastLaneId = mCurLaneId;
                lastLink = NetManagerUnitUnit.gNetManager.mNodes[mLastNodeId].GetLink(mLastLinkId);
                // Destination lane bounds are looked up only for a found link, a valid lane and a
                // turning direction numbered 1 through LN_TH_LEFT.
                if (lastLink != null && mLastLaneId > -1 && lastLink.mLanes[mLastLaneId] != null && (byte)mLastDir > 0 &&
                    (byte)mLastDir <= (byte)DirectionEnum.LN_TH_LEFT)
                {
                    mLastMinDestLaneId = lastLink.mLanes[mLastLaneId].mMinDestLaneId[(int)mLastDir];
                    mLastMaxDestLaneId = lastLink.mLanes[mLastLaneId].mMaxDestLaneId[(int)mLastDir];
                }
                else
                {
                    // -1 marks both bounds as unknown.
                    mLastMinDestLaneId = -1;
                    mLastMaxDestLaneId = -1;
                }

                mVehLaneOffset = Position_Rec.laneOffset - mCurLaneId;
                mVehNodePathId = Position_Rec.mHistCurveId;

                mDestLanesChoiceIndex = Position_Rec.laneChoice;
                mGreenReact = Position_Rec.greenReact;

                mSneakWaitRedTimeCounter = Position_Rec.waitTime;
                mLaneChangeTime10 = Position_Rec.laneChangeTime;

                mVehFlags = (eVehFlags)Position_Rec.flags;
                // The restored flags are copied to mNewVehFlags only when their integer value
                // exceeds 16777216.
                if ((int)mVehFlags > 16777216)
                {
                    mNewVehFlags = mVehFlags;
                }
            }
        }

        /// <summary>
        /// Appends this vehicle's history for the slice: a start or remove record when it enters or
        /// leaves the network, then a link record and a position record while it is on a node.
        /// Every vehicle fills the same static vLink and vPos structs, so each struct's fields are
        /// set just before it is serialized.
        /// </summary>
        public void WriteVehHistoryRecord(TTrafHistoryManager hist)
        {
            int i = 0;
            byte[] dbRecord;
            // Previous node 0 with a current node means the vehicle entered during this slice.
            if (mPrevNodeId == 0 && mCurNodeId > 0)
            {
                VehicleUnitUnit.vstart.vehID = mVehicleId;
                dbRecord = MarshalHelper.StructToBytes(VehicleUnitUnit.vstart);
                hist.AddRecord(dbRecord, SIM_HistoryRecordType.SIM_VEH_START_RECORD);
            }
            if (mPrevNodeId > 0 && mCurNodeId == 0)
            {
                VehicleUnitUnit.vRemove.vehID = mVehicleId;
                dbRecord = MarshalHelper.StructToBytes(VehicleUnitUnit.vRemove);
                hist.AddRecord(dbRecord, SIM_HistoryRecordType.SIM_VEH_REMOVE_RECORD);
            }
            // A removed vehicle writes nothing past its remove record.
            if (mCurNodeId == 0)
            {
                return;
            }

            VehicleUnitUnit.vLink.vehID = mVehicleId;
            // Link ids go through Convert.ToByte, which throws outside 0 to 255.
            VehicleUnitUnit.vLink.linkId = Convert.ToByte(mCurLinkId);
            VehicleUnitUnit.vLink.lastLinkId = Convert.ToByte(mLastLinkId);
            VehicleUnitUnit.vLink.nodeId = (short)mCurNodeId;
            // A fresh dest array is made on each call, and step i is written to index i - 1 to
            // match the reader.
            VehicleUnitUnit.vLink.dest = new byte[CommonConstantsUnit.MAX_VEH_ROUTE_STEP];
            for (i = 1; i <= CommonConstantsUnit.MAX_VEH_ROUTE_STEP; i++)
            {
                VehicleUnitUnit.vLink.dest[i - 1] = Convert.ToByte(mVehRouteDirections[i]);
            }

            // Packs type and driver type as type * 10 + driver type. This is decoded correctly
            // only while the driver type stays below 10.
            VehicleUnitUnit.vLink.vehType = (short)(mVehicleType * 10 + mDriverType);
            VehicleUnitUnit.vLink.payment = Convert.ToByte(mPayment);
         
            VehicleUnitUnit.vLink.createTime = mVehCreateTime;
            dbRecord = MarshalHelper.StructToBytes(VehicleUnitUnit.vLink);
            hist.AddRecord(dbRecord, SIM_HistoryRecordType.SIM_VEH_LINK_RECORD);
       

            VehicleUnitUnit.vPos.vehID = mVehicleId;
            VehicleUnitUnit.vPos.dist = mVehLinkDistance;
            VehicleUnitUnit.vPos.speed = mVehSpeed;
            // Lane and fractional offset are stored as one number, which the reader splits again
            // by truncation.
            VehicleUnitUnit.vPos.laneOffset = mCurLaneId + mVehLaneOffset;
            VehicleUnitUnit.vPos.greenReact = mGreenReact;
            VehicleUnitUnit.vPos.waitTime = (sbyte)mSneakWaitRedTimeCounter;
            VehicleUnitUnit.vPos.laneChangeTime = mLaneChangeTime10;
            VehicleUnitUnit.vPos.flags = (int)mVehFlags;
            VehicleUnitUnit.vPos.laneChoice = Convert.ToByte(mDestLanesChoiceIndex);
            VehicleUnitUnit.vPos.mHistCurveId = (sbyte)mVehNodePathId;
            dbRecord = MarshalHelper.StructToBytes(VehicleUnitUnit.vPos);
            hist.AddRecord(dbRecord, SIM_HistoryRecordType.SIM_VEH_POSITION_RECORD);
        }

        /// <summary>
        /// Returns the source approach id of the path curve the vehicle follows from its current
        /// lane on the step-1 link. mVehNodePathId must be a valid, non-negative index.
        /// </summary>
        public int CurNodePathSourceAppId()
        {            
            return ((LinkUnit.TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mSourceApproachId;
        }

        /// <summary>
        /// Returns the length of the step-2 entry path curve. The result is 0 when step 1 is not a
        /// turning movement or when no step-2 link is found.
        /// </summary>
        public double GetDownCurveDist()
        {
  
            double thisCurveDist;
            double distToDown = 0.0;
            int downLaneId = 0, nodePathId = 0;
            LinkUnit.TLink downLink;
            int downRouteStep = 0;


            if ((byte)mVehRouteDirections[1] > (byte)DirectionEnum.LN_TH_LEFT)
            {
                thisCurveDist = 0.0;
            }
            else
            {
                downLink = (LinkUnit.TLink)GetRouteLinkPosition(ref downLaneId, ref distToDown, ref nodePathId, ref downRouteStep, 2, true, 0);
                if (downLink != null)
                {
                    thisCurveDist = downLink.mLanes[downLaneId].mLaneEntryNodePaths[nodePathId].mCurveLength;
                }
                else
                {
                    thisCurveDist = 0.0;
                }
            }
            return thisCurveDist;
        }

        /// <summary>
        /// Turns the speed change over one slice into display units. It divides by
        /// DECSECONDS_PER_SLICE, with an extra factor of 0.1 on metric networks.
        /// </summary>
        public float GetUnitVehAccel()
        {
            float result;
            if (((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
            {
                result = (float)((mVehSpeed - mPrevVehSpeed) * 0.1 / CommonConstantsUnit.DECSECONDS_PER_SLICE);
            }
            else
            {
                result = (float)((mVehSpeed - mPrevVehSpeed) / CommonConstantsUnit.DECSECONDS_PER_SLICE);
            }
            return result;
        }

        /// <summary>
        /// Divides the type's stored length by 100 on metric networks and by 10 otherwise, so a
        /// stored 150 gives 1.5 or 15.
        /// </summary>
        public float GetUnitVehLength()
        {
            float result;
            if (((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
            {
                result = VehicleUnitUnit.gVehTypes.GetVehicleLength10(mVehicleType) / 100f;
            }
            else
            {
                result = VehicleUnitUnit.gVehTypes.GetVehicleLength10(mVehicleType) / 10f;
            }
            return result;
        }

        /// <summary>
        /// Uses the same divisors as the length getter: 100 on metric networks and 10 otherwise.
        /// </summary>
        public float GetUnitVehSpeed()
        {
            float result;
            if (((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
            {
                result = (float)(mVehSpeed / 100.0);
            }
            else
            {
                result = (float)(mVehSpeed / 10.0);
            }
            return result;
        }

        /// <summary>
        /// Scales the type's width by the same divisors as length and speed.
        /// </summary>
        public float GetUnitVehWidth()
        {
            float result;
            if (((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
            {
                result = VehicleUnitUnit.gVehTypes.GetWidth(mVehicleType) / 100f;
            }
            else
            {
                result = VehicleUnitUnit.gVehTypes.GetWidth(mVehicleType) / 10f;
            }
            return result;
        }

        /// <summary>
        /// True when the previous slice had the vehicle off the network, with node 0, or still
        /// queued with a negative lane.
        /// </summary>
        public bool JustEntered()
        {
            bool result = false;
            result = false;
            if (mPrevNodeId == 0 || mPrevLaneId < 0)
                result = true;
            return result;
        }

        /// <summary>
        /// Computes v squared over twice the maximum deceleration, scaled by DECSECONDS_PER_SEC.
        /// Doubling spd makes the distance four times as long.
        /// </summary>
        public double MinStopDist10(double spd)
        {
            double result;
            result = (spd*spd)/(2.0*CommonConstantsUnit.DECSECONDS_PER_SEC*CommonConstantsUnit.gVehMaxDeceleration);
            return result;
        }

        /// <summary>
        /// Chooses the destination lane with the fewest vehicles counted ahead on the step-2 link
        /// and stores it as an index relative to first_dest_lane_id. If a change of choice would
        /// cause a conflict at an intersection, or need harder braking than allowed while step 1 is
        /// approved, the old index is restored and -1 is returned.
        /// </summary>
        public int NextLinkLaneChoiceByVehCount(int first_dest_lane_id, int min_dest_lane_id, int max_dest_lane_id)
        {
            int[] thisLaneVehCount = new int[CommonConstantsUnit.SIM_MAX_LANE_ID + 1];
            int result = 0;
            bool bConflict = true;
            int minCount = System.Int32.MaxValue, oldDestLanesChoiceIndex;

            // Vehicles are counted from -10000 up to five times the step-2 link speed.
            CountVehsAhead(ref thisLaneVehCount, min_dest_lane_id, max_dest_lane_id, -10000.0, mVehRouteLinksSpeed[2]*5.0, 2);
            // The strict < means ties go to the lowest lane id. If min_dest_lane_id is greater
            // than max_dest_lane_id, the result stays 0.
            for (int i = min_dest_lane_id; i <= max_dest_lane_id; i++)
            {
                if (thisLaneVehCount[i] < minCount)
                {
                    result = i;
                    minCount = thisLaneVehCount[i];
                }
            }

            // veh can fit in any lane
            oldDestLanesChoiceIndex = mDestLanesChoiceIndex;
            // With first_dest_lane_id 3 and a chosen lane 4, the stored index is 1.
            mDestLanesChoiceIndex = result - first_dest_lane_id;
            if (mDestLanesChoiceIndex != oldDestLanesChoiceIndex)
            {
                // The new choice is kept on an intersection node only when VehHasConflict reports
                // no conflict for step 1. Other node types skip this test.
                if (NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId] is TIntersection && ((TIntersection)(NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId])).VehHasConflict(this, 1, 60, VehListUnit.SIM_PriorityEnum.MAIN_PRIORITY, false, false, ref bConflict))
                {
                    mDestLanesChoiceIndex = oldDestLanesChoiceIndex; // too much conflict
                    return -1;
                }
                // An approved vehicle rejects the change if slowing to the step-2 speed takes more
                // than gVehNormalDecelPlus.
                if (RouteStepIsApproved(1) && mVehSpeed - SpeedForLink(2, mVehSpeed) > CommonConstantsUnit.gVehNormalDecelPlus)
                {
                    mDestLanesChoiceIndex = oldDestLanesChoiceIndex; // too much conflict
                    return -1;
                }
            }


            return result;
        }

        /// <summary>
        /// Tests whether a map point falls on the vehicle's body at the given interpolation. It
        /// projects the point onto the vehicle's line and accepts a quarter vehicle length of slack
        /// at each end and one unit beyond half the width at the sides.
        /// </summary>
        public bool PtOnVehicle(int interplt, ref linecalc6.PointInfo pt)
        {
            bool result = false;
            LineCalcFloatUnit.PointInfoF f_pt = new LineCalcFloatUnit.PointInfoF();
            LineCalcFloatUnit.LineInfoF li = new LineCalcFloatUnit.LineInfoF();
            LineCalcFloatUnit.StationInfoF stationInfo = new LineCalcFloatUnit.StationInfoF();
            GrapHelpUnit.DirectionEnum dir = DirectionEnum.LN_NONE;


            result = false;
            // Unplaced vehicles never match. Below interpolation 100 the previous position must
            // also be placed.
            if (mCurNodeId == 0 || (interplt < 100 && mPrevNodeId == 0))
            {
                return result;
            }
            if (mCurLaneId < 0 || (interplt < 100 && mPrevLaneId < 0))
            {
                return result;
            }


            CalculateVehCoordinates(interplt, ref li, ref dir);

            LineCalcFloatUnit.LineCalcFloatUnitUnit.FloatPoint(pt, ref f_pt);

            LineCalcFloatUnit.LineCalcFloatUnitUnit.PointToStationOffsetF(li, f_pt, ref stationInfo);

            if (stationInfo.station >= (-mVehLength / 4) && stationInfo.station <= (li.length + mVehLength / 4) &&
                System.Math.Abs(stationInfo.offset) <= VehicleUnitUnit.gVehTypes.GetWidth(mVehicleType) / 2 + 1)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Decides whether this vehicle, as a candidate, fills a behind-left, behind-right or
        /// behind-center slot relative to the given lane position. Slots are filled only while
        /// empty. It returns true only when the center slot is taken, even if detail checks then
        /// clear it again.
        /// </summary>
        public bool SetVehAsNeighbor(ref TVehicle[] neighbor_vehs, int lane, double lane_offset = 0.0,
                                     double lane_change_time = 0.0, bool use_detail = true, bool veh_behind = false)
        {
            bool result = false;
            // Lane position is the lane id plus its fractional offset, so lane 2 at offset 0.5 is
            // 2.5. Against lane 2 this gives a diff of 0.5, which falls in the behind-left band.
            double thisLaneId = mCurLaneId + mVehLaneOffset;
            double diff = thisLaneId - (lane + lane_offset);
            LinkUnit.TLink link = NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId].GetLink(mCurLinkId);

            // In these cases diff is forced to 0.3, which lands in the center band. One case is a
            // coarse search where the vehicle is exactly on the lane or one lane off. The other is
            // a behind search where the vehicle's lowest destination lane is at or above the
            // target lane.
            if ((!use_detail && (Math.Abs(diff) == 0 || Math.Abs(diff) == 1))
                || (veh_behind && (byte)mVehRouteDirections[1] <=
                                  (byte)DirectionEnum.LN_TH_LEFT && link.mLanes[mCurLaneId] != null && link.mLanes[mCurLaneId].mMinDestLaneId[(int)mVehRouteDirections[1]] >= lane))
            {
                diff = 0.3; // to distinguish from case above
            }


            // Vehicles a whole lane or more away never become neighbors.
            if (System.Math.Abs(diff) < 1)
            {
                // Near a full lane away, a vehicle counts only if its lane change and the caller's
                // point in opposite directions.
                if (diff >= 0.75)
                {
                    if ((mLaneChangeTime10 < 0) && (lane_change_time >= 0.0))
                    {
                        if (neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT] == null)
                        {
                            neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT] = this;
                        }
                    }
                }
                else if (diff <= -0.75)
                {
                    if ((mLaneChangeTime10 > 0) && (lane_change_time <= 0.0))
                    {
                        if (neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT] == null)
                        {
                            neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT] = this;
                        }
                    }
                }
                else if (diff >= 0.375)
                {
                    if (neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT] == null)
                    {
                        neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT] = this;
                    }
                }
                else if (diff <= -0.375)
                {
                    if (neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT] == null)
                    {
                        neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT] = this;
                    }
                }
                else if (neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_CENTER] == null)
                {
                    neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_CENTER] = this;
                    // With detail on, the center slot is emptied again if the side neighbor
                    // already set sits within 0.75 lanes of this vehicle.
                    if (use_detail)
                    {
                        if (neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT] != null &&
                            System.Math.Abs(neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT].mCurLaneId +
                                     neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_RIGHT].mVehLaneOffset - thisLaneId) < 0.75)
                            neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_CENTER] = null;
                        if (neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT] != null &&
                            System.Math.Abs(neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT].mCurLaneId +
                                     neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_LEFT].mVehLaneOffset - thisLaneId) < 0.75)
                            neighbor_vehs[(int)SIM_NeighborVehType.SIM_VEH_BEHIND_CENTER] = null;
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Records this vehicle on a down-lane list that traffic on an upstream lane can check.
        /// Vehicles on a path curve go on the source lane of their curve. Vehicles on the link
        /// proper are listed only when a built RT island lies ahead and they are not heading to it.
        /// </summary>
        public void AddToDownLaneList()
        {
            LaneCurveUnit.TNodePathCurve nodePath;
            double laneEntranceDist = 0.0;
            int isRtoPath;

            if (mCurLaneId < 0 || mCurNodeId == 0) // before reposition
            {
                return;
            }

            if (mVehNodePathId >= 0)
            {
                LinkUnit.TLink veh_link;
                veh_link = (LinkUnit.TLink)mVehRouteLinks[1];
                nodePath = veh_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId];
                // Only a vehicle whose rear, its distance minus its length, is at or behind the
                // curve exit point is listed. Past that point it returns.
                if (mVehLinkDistance - mVehLength > -nodePath.mNodePathExitToLaneEntry)
                {
                    return;
                }
                LinkUnit.TLink recessLink = NetManagerUnitUnit.gNetManager.
                                            mNodes[nodePath.mPathNodeId].mNodeLinks[
                                                nodePath.mSourceApproachId];

                // The RTO marker passed to the list is 1 for right-turn path curves and 0
                // otherwise.
                if (veh_link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is LaneCurveUnit.TNodeRTPathCurve)
                {
                    isRtoPath = 1;
                }
                else
                {
                    isRtoPath = 0;
                }

                // The position is moved into source-lane terms by adding the entry-to-entry
                // offset, then reduced by the vehicle length and the standard gap between
                // vehicles.
                recessLink.mLanes[nodePath.mSourceLaneId].AddDownLaneList(mVehLinkDistance +
                                                                          nodePath.mSourceLaneEntryToDestLaneEntry -
                                                                          mVehLength-CommonConstantsUnit.gIntervalBetweenVehs10, mVehSpeed, isRtoPath, mVehicleId);
            }
            else
            {
                LinkUnit.TLink thisLink;
                thisLink = (LinkUnit.TLink)mVehRouteLinks[1];
                if (thisLink.mBuiltOutgoingRTIsland && !InDirectionToRTI(1))
                {
                    // Measures from the lane's entrance end to the vehicle's rear.
                    laneEntranceDist = thisLink.mInputLinkLength -
                                       thisLink.mLanes[mCurLaneId].mLaneExitToCurveEntryNegativeDist
                                       - mVehLinkDistance + mVehLength;
                    // The vehicle is listed only between the RT split distance (excluded) and the
                    // RTI-to-node distance less the link exit to node (included).
                    if (laneEntranceDist > thisLink.RTSplitDist &&
                        laneEntranceDist <= thisLink.mDownRTIToNodeDist - thisLink.mLinkExitToNode)
                    {
                        thisLink.mLanes[mCurLaneId].AddDownLaneList(
                            mVehLinkDistance - mVehLength-CommonConstantsUnit.gIntervalBetweenVehs10,
                            mVehSpeed, 1, mVehicleId);
                    }
                }
            }
        }


        /// <summary>
        /// Registers the vehicle in its current lane on the link found under its current node and
        /// link id.
        /// </summary>
        public void AddToLink()
        {
            NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].AddVehicleToLInk(mCurLaneId, this);
        }

        #endregion //vehicle procedures

    }
}
