/*
 * Decides, on each simulation tick of an intersection without signals, which pending vehicles may
 * enter. IncrementNodeTime first clears conditional approvals and handles the other passes, then
 * approves vehicles on free-flow approaches by descending priority. It then tries stop and yield
 * approaches starting from mCurApproachToApprove and advances that pointer when that approach has
 * nothing left blocked. UpdateNode refreshes each approach's control type from the core node. The
 * pointer is written to and restored from history records, and SetNodeTime resets it.
 */
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.Structs;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12;
using System;

namespace SynchroStudio.Graphics
{
    public class TUnsig : TIntersection, IDisposable
    {
        /// <summary>
        /// mCurApproachToApprove is in eights, not numbers
        /// </summary>
        public int mCurApproachToApprove;

        /// <summary>
        /// Control type per approach, indexed 1..9, with slot 0 unused.
        /// </summary>
        public SIM_UnsigAproachType[] mUnsigApproachType = new SIM_UnsigAproachType[10];

        /// <summary>
        /// class method, may not have illegal calls
        /// </summary>
        public static TUnsig CreateNode(int i)
        {
            return new TUnsig(i);
        }

        public TUnsig(int i)
            : base(i)
        {
            // Approach rotation starts at 1, as it does again in SetNodeTime.
            mCurApproachToApprove = 1;
        }

        public override void IncrementNodeTime()
        {
            // Conditional approvals from the last tick are dropped, so this tick's passes start
            // fresh.
            mIntersectionCondApproveDirections.ClearCondApproveDirections();

            ApproveVehsOnPorkchops();

            ManageVehiclesOnRTI();

            // Free-flow approaches are handled before side streets so the side-street pass runs
            // after them within the same tick.
            bool approved1 = ApproveFreeApproaches();

            bool approved2 = UnsigPedApproved();

            // The rotation moves on only when the side-street pass reports that the first approach
            // it scanned has no vehicle held by a conflict.
            if (ApproveCompatibleSideStreetMovements(approved1, approved2))
            {
                FindNextApproachToApprove();
            }
        }

        public override void ReadNodeHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            TUnsigHist h;

            // Only this node's own record type restores the rotation pointer. Every record is
            // still passed to the base class.
            if (SIM_HistoryRecordType.SIM_UNSIG_NODE_RECORD == tag)
            {
                h = SynchroStudioCore.Common.SupportClasses.MarshalHelper.BytesToStruct<TUnsigHist>(rawData, ptr);
                mCurApproachToApprove = h.mUnsigHistCurApproachToApprove;
            }
            base.ReadNodeHistoryRecord(tag, rawData, ptr);
        }

        public override void SetNodeTime(int t)
        {
            // The time argument is ignored, and any jump in time restarts the rotation at approach
            // 1.
            mCurApproachToApprove = 1;
        }

        public override void UpdateNode()
        {
            int i;

            base.UpdateNode();

            // Assumes an all-way stop until a free-flow approach is found.
            mAllWaysStop = true;
            for (i = 1; i <= 9; i++)
            {
                mUnsigApproachType[i] = SIM_UnsigAproachType.UNSIGNAL_STOP;
                // Approaches with no adjacent node keep the STOP default and never clear
                // mAllWaysStop.
                if (mCoreNode.GetAdjacentNodeId(i) <= 0)
                {
                    continue;
                }
                mUnsigApproachType[i] = mCoreNode.GetApproach(i).approachScenario.mApproachUnsigType;
                if (SIM_UnsigAproachType.UNSIGNAL_FREE == mUnsigApproachType[i])
                {
                    mAllWaysStop = false;
                }
            }
        }

        public override void WriteNodeHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            if (!b3d)
            {
                GraphicsConstants.sigHist.node = (short)mNodeId;
                // Convert.ToByte throws OverflowException if the pointer is outside 0..255.
                GraphicsConstants.sigHist.mUnsigHistCurApproachToApprove = Convert.ToByte(mCurApproachToApprove);
                byte[] ba = SynchroStudioCore.Common.SupportClasses.MarshalHelper.StructToBytes(GraphicsConstants.sigHist);
                // Pads or cuts the bytes to the fixed size listed for this record type in
                // SIM_HIST_RECORD_SIZES.
                Array.Resize<byte>(ref ba, SimConstants.SIM_HIST_RECORD_SIZES[(int)SIM_HistoryRecordType.SIM_UNSIG_NODE_RECORD]);
                hist.AddRecord(ba, SIM_HistoryRecordType.SIM_UNSIG_NODE_RECORD);
            }
            // Runs in both 2D and 3D modes. Only the node record above is limited to 2D.
            AddToHistory2(hist, b3d);
        }

        #region protected methods

        /// <summary>
        /// tries to approve cross-street movements on unsig that can go with what has already been
        /// approved on the unsig
        /// </summary>
        protected bool ApproveCompatibleSideStreetMovements(bool bApproved, bool bPedApproved)
        {
            bool Result = false;
            int i1;
            int i2;
            int i3;
            TLink link;
            int m;
            int n;
            TVehInfo p;
            TVehicle v;
            double approachDist;
            int mTimeToStopBar;
            eGapType gapType;
            bool b = true;

            // If free approaches or peds were already approved, the scan covers offsets 0..7 from
            // the current approach. Otherwise only offset 0 is scanned unless a vehicle is
            // approved below.
            if ((bApproved == true) || (bPedApproved == true))
            {
                i1 = 7;
            }
            else
            {
                i1 = 0;
            }
            for (i2 = 0; i2 <= i1; i2++)
            {
                m = 0;
                // i2 is an offset passed with the current approach to LeftApproachByEights. The
                // approach it returns is skipped if absent or free-flow.
                i3 = GrapHelpUnitUnit.LeftApproachByEights(mCurApproachToApprove, i2);
                //  mCurApproachToApprove is in eights
                if (mNodeLinks[i3] != null && mUnsigApproachType[i3] != SIM_UnsigAproachType.UNSIGNAL_FREE)
                {
                    link = GetLink(i3);
                    for (n = 0; n <= link.mPendingVehList.Count - 1; n++)
                    {
                        p = link.mPendingVehList.GetListVehInfo(n);
                        v = NetManagerHelper.gNetManager.GetNetworkVehicle(p.vehID);
                        if (v.InDirectionToRTI(p.mVehRouteStep))
                        {
                            continue;
                        }
                        // The stop-bar distance is reduced by a speed term. For example, 150 with
                        // speed 123 gives 150 - round(12.3) = 138. That value is then checked
                        // against the yield or stop approve distance.
                        approachDist = v.mDistToStopBar[p.mVehRouteStep] - Math.Round(v.mVehSpeed / 10.0, MidpointRounding.ToEven);
                        if (mUnsigApproachType[i3] == SIM_UnsigAproachType.UNSIGNAL_YIELD)
                        {
                            if (approachDist > SynchroDesktopSession.ProjectModel.ProjectParameters.gYieldApproveDist10)
                            {
                                continue;
                            }
                        }
                        else if (approachDist > SynchroDesktopSession.ProjectModel.ProjectParameters.gStopApproveDist10)
                        {
                            continue;
                        }
                        // recall that unsig moves to gone are represented by left/thru/right turn with feet of 0
                        switch (v.mVehRouteDirections[1])
                        {
                            // The gap type comes from the vehicle's route direction at index 1:
                            // left, second left and U-turn use the left gap, right uses the right
                            // gap, and all others use the thru gap.
                            case DirectionEnum.LN_LEFT_TURN:
                            case DirectionEnum.LN_LEFT_TURN_2:
                            case DirectionEnum.LN_U_TURN:
                                gapType = eGapType.LEFT_GAP_TYPE;
                                break;
                            case DirectionEnum.LN_RIGHT_TURN:
                                gapType = eGapType.RIGHT_GAP_TYPE;
                                break;
                            default:
                                // off/gone/thru all use the same gap type
                                gapType = eGapType.THRU_GAP_TYPE;
                                break;
                        }
                        // The conflict window is the vehicle's time to the stop bar plus the gap
                        // for its movement.
                        mTimeToStopBar = v.mTimeToStopBar[p.mVehRouteStep];
                        // the priority will already have been set to fixed if gone or off prev called from OperationPriority
                        // pretty sure it doesn't hurt to set it here also
                        p.priority = SIM_PriorityEnum.MINOR_PRIORITY;
                        // m ends as the number of in-range vehicles on this approach that were
                        // held back by a conflict.
                        m++;
                        if (VehHasConflict(v, p.mVehRouteStep, mTimeToStopBar + GetGap(v, gapType), SIM_PriorityEnum.MINOR_PRIORITY, bPedApproved, true, ref b))
                        {
                            continue;
                        }
                        m--;
                        // If the vehicle refuses approval its priority is reset to NONE, but a
                        // conflicted vehicle keeps MINOR_PRIORITY.
                        if (v.ApproveVeh(p.mVehRouteStep))
                        {
                            CondApprove();
                        }
                        else
                        {
                            p.priority = SIM_PriorityEnum.NONE_PRIORITY;
                        }
                        // Once any side-street vehicle is approved, the loop bound widens to 7, so
                        // compatible movements on the other approaches are tried too.
                        i1 = 7;
                    }
                }
                // True only for offset 0 with nothing blocked, which includes an approach that is
                // absent or had no vehicles in range.
                if ((i2 == 0) && (m == 0))
                {
                    Result = true;
                }
            }  /*for 7 - 8 - 9 - 1 - 2 - 3 - 4 - 5 - 6 */
            return Result;
        }

        /// <summary>
        /// based (mostly) on TTrafSim.OperationPriority
        /// </summary>
        protected bool ApproveFreeApproaches()
        {
            TLink link;
            int i1;
            int approachId;
            SIM_PriorityEnum wallPri;
            bool Result = false;
            int i3;
            TVehInfo p;
            TVehicle v;
            int mTimeToStopBar;
            double approachDist;
            bool b = true;

            // Walks each priority level from MAIN_PRIORITY down to MAIN_LEFT_PRIORITY, visiting
            // every free-flow approach at each level.
            for (wallPri = SIM_PriorityEnum.MAIN_PRIORITY; wallPri >= SIM_PriorityEnum.MAIN_LEFT_PRIORITY; wallPri--)
            {
                for (i1 = 1; i1 <= 9; i1++)
                {
                    link = mNodeLinks[i1];
                    if ((link == null) || (mUnsigApproachType[i1] != SIM_UnsigAproachType.UNSIGNAL_FREE))
                    {
                        continue;
                    }
                    for (i3 = 0; i3 <= link.mPendingVehList.Count - 1; i3++)
                    {
                        p = link.mPendingVehList.GetListVehInfo(i3);
                        v = NetManagerHelper.gNetManager.GetNetworkVehicle(p.vehID);
                        if (v.InDirectionToRTI(p.mVehRouteStep))
                        {
                            continue;
                        }
                        // Directions at or above LN_RIGHT_TURN in the enum are tried at every
                        // level except MAIN_LEFT_PRIORITY, so the first level that succeeds gives
                        // them the highest priority.
                        if ((byte)p.mVehDirection >= (byte)DirectionEnum.LN_RIGHT_TURN)
                        {
                            if (wallPri != SIM_PriorityEnum.MAIN_LEFT_PRIORITY)
                            {
                                // approve these with the highest pri possible
                                p.priority = wallPri;
                                // These use a fixed conflict window of 30 rather than a time to
                                // the stop bar plus a gap.
                                if (VehHasConflict(v, p.mVehRouteStep, 30, wallPri, false, true, ref b))
                                {
                                    continue;
                                }
                                if (v.ApproveVeh(p.mVehRouteStep))
                                {
                                    CondApprove();
                                    Result = true;
                                    continue;
                                }
                                p.priority = SIM_PriorityEnum.NONE_PRIORITY;
                            }
                            continue;
                        }
                        // in a free flowing stream, ie forward motion, which we want to let keep going
                        if (wallPri != SIM_PriorityEnum.MAIN_PRIORITY)
                        {
                            // Directions below LN_RIGHT_TURN are tried only at levels below
                            // MAIN_PRIORITY. A priority set here stays in place if a conflict
                            // skips the vehicle.
                            p.priority = wallPri;
                            mTimeToStopBar = v.mTimeToStopBar[p.mVehRouteStep];
                            approachDist = v.mDistToStopBar[p.mVehRouteStep];
                            // The vehicle is held back while it is still beyond the yield approve
                            // distance, when the approach from FindClassicThruApproachId exists
                            // and is also free-flow.
                            approachId = mCoreNode.FindClassicThruApproachId(i1);
                            if (approachId > 0 && mUnsigApproachType[approachId] == SIM_UnsigAproachType.UNSIGNAL_FREE && approachDist > SynchroDesktopSession.ProjectModel.ProjectParameters.gYieldApproveDist10)
                            {
                                continue;
                            }
                            if (VehHasConflict(v, p.mVehRouteStep, mTimeToStopBar + GetGap(v, eGapType.LEFT_MAIN_GAP_TYPE), wallPri, false, true, ref b))
                            {
                                continue;
                            }
                            if (v.ApproveVeh(p.mVehRouteStep))
                            {
                                CondApprove();
                                Result = true;
                                continue;
                            }
                            // Approval refused, so the tentative priority is withdrawn.
                            p.priority = SIM_PriorityEnum.NONE_PRIORITY;
                        }
                    }
                }  /*approach*/
            }

            return Result;
        }

        /// <summary>
        /// isn't just peds on the unsig, but any link crossing in the middle of the intersection other than highlighted lane lines
        /// </summary>
        protected bool UnsigPedApproved()
        {
            int j;
            bool Result = false;

            // Every link is queried with no early exit. The result is true if any link reports a
            // new ped approval.
            for (j = 1; j <= 9; j++)
            {
                if (mNodeLinks[j] != null)
                {
                    if (mNodeLinks[j].newPedApproved())
                    {
                        Result = true;
                        continue;
                    }
                }
            }  /*approach*/
            return Result;
        }

        /// <summary>
        /// algorithm which finds next unsig approach given some vehs still on unsig.
        /// on to next approach only if all vehs on approach are gone or off or approved
        /// Does no harm to call if don't need to find next unsig approach
        /// </summary>
        protected void FindNextApproachToApprove()
        {
            int i1;
            int app;
            TLink link;
            int n;
            int i3;
            TVehInfo p;
            TVehicle v;
            double approachDist;

            // Scans offsets 1..7 from the current approach. The first non-free approach with at
            // least one vehicle in approve range becomes current, and if none qualifies the
            // pointer is unchanged.
            for (i1 = 1; i1 <= 7; i1++)
            {
                app = GrapHelpUnitUnit.LeftApproachByEights(mCurApproachToApprove, i1);
                //  mCurApproachToApprove is in eights
                if (mNodeLinks[app] != null)
                {
                    if (mUnsigApproachType[app] != SIM_UnsigAproachType.UNSIGNAL_FREE)
                    {
                        link = GetLink(app);
                        n = 0;
                        for (i3 = 0; i3 <= link.mPendingVehList.Count - 1; i3++)
                        {
                            p = link.mPendingVehList.GetListVehInfo(i3);
                            v = NetManagerHelper.gNetManager.GetNetworkVehicle(p.vehID);
                            if (v.InDirectionToRTI(p.mVehRouteStep))
                            {
                                continue;
                            }
                            // Uses the same speed-reduced distance and yield or stop limits as the
                            // side-street approval pass.
                            approachDist = v.mDistToStopBar[p.mVehRouteStep] - Math.Round(v.mVehSpeed / 10.0, MidpointRounding.ToEven);
                            if (mUnsigApproachType[app] == SIM_UnsigAproachType.UNSIGNAL_YIELD)
                            {
                                if (approachDist > SynchroDesktopSession.ProjectModel.ProjectParameters.gYieldApproveDist10)
                                {
                                    continue;
                                }
                            }
                            else if (approachDist > SynchroDesktopSession.ProjectModel.ProjectParameters.gStopApproveDist10)
                            {
                                continue;
                            }
                            // One qualifying vehicle is enough, so n is only ever 0 or 1.
                            n++;
                            break;
                        }
                        if (n > 0)
                        {
                            mCurApproachToApprove = app;
                            break;
                        }
                    }
                }
            }  /*For i1 = 1 to 7, recall that app is in eights*/
        }

        #endregion
    }
}
