using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// A node where movements cross (the base of TSignalized, TUnsig and TCircle; used by TVehicle). It keeps, per
    /// movement (leg 1..9, direction), when the last vehicle approved into the node reaches the stop bar and how much
    /// of the node path is still occupied; from them it answers whether a vehicle may go without conflict
    /// (VehHasConflict) and gives the gap a driver accepts (GetGap). The control (signals, stop or yield signs,
    /// roundabout) is in the subclasses' IncrementNodeTime.
    /// </summary>
    public class TIntersection : TNode
    {
        /// <summary>
        /// The arrays below are sized MAX_DIRECTION_ID + 1 so that a DirectionEnum value indexes
        /// them directly.
        /// </summary>
        public const int MAX_DIRECTION_ID = 6;

        // Time needed to cross the node after reaching the stop bar (tenths of a second) with no gap data.
        protected const int NODE_CLEAR_TIME10 = 20;

        public SimIntersectionCondApproveDirections mIntersectionCondApproveDirections = new SimIntersectionCondApproveDirections();

        /// <summary>Every approach of the node has a stop or yield sign (no free approach).</summary>
        public bool mAllWaysStop;

        /// <summary>Network time (tenths) at which the last vehicle approved on a movement reaches the stop bar.</summary>
        protected int[,] mNodePathTime = new int[MAX_LINK_ID + 1, MAX_DIRECTION_ID + 1];

        /// <summary>Per cent of a movement's node path that is still occupied by the vehicles on it (0: clear).</summary>
        protected int[,] mPathPercCleared = new int[MAX_LINK_ID + 1, MAX_DIRECTION_ID + 1];

        /// <summary>Vehicles were approved (conditionally) during the current tick.</summary>
        protected bool mCondApproved;

        public TIntersection(int i) : base(i)
        {
            mAllWaysStop = false;
            ResetPathTimes();
        }

        protected static int CurNetworkTime()
        {
            // Gives 0 when the net manager is not a TScheduler.
            return (NetManagerHelper.gNetManager as TScheduler)?.NetworkTime() ?? 0;
        }

        private void ResetPathTimes()
        {
            for (int a = 0; a <= MAX_LINK_ID; a++)
            {
                for (int d = 0; d <= MAX_DIRECTION_ID; d++)
                {
                    // Sentinel far in the past. Adding a clear time to it cannot overflow, and t2
                    // + clear stays below now in VehHasConflict, so an unused movement never
                    // conflicts.
                    mNodePathTime[a, d] = int.MinValue / 2;
                    mPathPercCleared[a, d] = 0;
                }
            }
        }

        public override void ClearGapTimes()
        {
            base.ClearGapTimes();
            ResetPathTimes();
            mIntersectionCondApproveDirections.ClearCondApproveDirections();
        }

        /// <summary>A vehicle approved on the movement reaches the stop bar in time_to_stop_bar (tenths).</summary>
        public void UpdateNodePathTime(int link_id, DirectionEnum direction, int time_to_stop_bar)
        {
            if (link_id < 1 || link_id > MAX_LINK_ID || (int)direction > MAX_DIRECTION_ID)
            {
                return;
            }
            int t = CurNetworkTime() + time_to_stop_bar;
            // Keeps the latest arrival on the movement; an earlier arrival never pulls it back.
            if (t > mNodePathTime[link_id, (int)direction])
            {
                mNodePathTime[link_id, (int)direction] = t;
            }
            // Marks the whole path occupied. UpdatePathPercCleared then only lowers the value as
            // vehicles progress, until the next approval sets it to 100 again.
            mPathPercCleared[link_id, (int)direction] = 100;
        }

        public int GetPathPercCleared(int approach_id, DirectionEnum direction)
        {
            if (approach_id < 1 || approach_id > MAX_LINK_ID || (int)direction > MAX_DIRECTION_ID)
            {
                return 0;
            }
            return mPathPercCleared[approach_id, (int)direction];
        }

        /// <summary>A vehicle on the movement's node path has completed curve_complete per cent of it.</summary>
        public void UpdatePathPercCleared(int approach_id, DirectionEnum direction, int curve_complete)
        {
            if (approach_id < 1 || approach_id > MAX_LINK_ID || (int)direction > MAX_DIRECTION_ID)
            {
                return;
            }
            // For example, curve_complete 70 leaves 30; anything at or past 100 gives 0, which
            // means cleared.
            int remaining = Math.Max(0, 100 - curve_complete);
            if (remaining < mPathPercCleared[approach_id, (int)direction])
            {
                mPathPercCleared[approach_id, (int)direction] = remaining;
            }
        }

        /// <summary>Records that a vehicle was approved during this tick (the approvals of a tick are conditional on each other).</summary>
        protected void CondApprove()
        {
            mCondApproved = true;
            mIntersectionCondApproveDirections.mNoApprovedDirections = false;
        }

        /// <summary>
        /// The gap (tenths of a second) the vehicle's driver accepts: the network's critical gap (a merge gap for
        /// right turns and after priority vehicles into the box), longer for lefts and crossings from a stop,
        /// scaled by the driver type's gap factor (per cent).
        /// </summary>
        protected int GetGap(TVehicle veh, eGapType gap_type, TVehicle other = null)
        {
            CoreNetwork net = NetManagerHelper.gNetManager.GetNet();
            double gap = net.GetCriticalGap();
            switch (gap_type)
            {
                case eGapType.LEFT_MAIN_GAP_TYPE:
                    // These factors scale the network's critical gap relative to the default: at
                    // the default gap, LEFT_MAIN, LEFT and THRU get 4.1, 7.1 and 6.5 seconds.
                    gap = gap * 4.1 / CoreNetwork.DEFAULT_CRITICAL_GAP;
                    break;
                case eGapType.LEFT_GAP_TYPE:
                    gap = gap * 7.1 / CoreNetwork.DEFAULT_CRITICAL_GAP;
                    break;
                case eGapType.THRU_GAP_TYPE:
                    gap = gap * 6.5 / CoreNetwork.DEFAULT_CRITICAL_GAP;
                    break;
                default:
                    gap = net.GetCriticalMergeGap();
                    break;
            }
            int factor = GraphicsConstants.gVehTypes.mDriverTypes[veh.mDriverType].gapFactor;
            // A zero or negative factor counts as 100 per cent.
            if (factor <= 0)
            {
                factor = 100;
            }
            // Worked example: a 4.1 s gap with factor 120 gives 41 * 1.2 = 49.2, which rounds to
            // 49 tenths.
            int gap10 = (int)Math.Round(gap * 10 * factor / 100.0, MidpointRounding.ToEven);
            if (other != null && other.mVehSpeed <= 0)
            {
                // the other vehicle is stopped: it needs its start-up time too
                gap10 -= 10;
            }
            // Never less than one second (10 tenths), even after the reduction for a stopped
            // vehicle.
            return Math.Max(gap10, 10);
        }

        /// <summary>Leg the movement goes to (0 if it has none).</summary>
        protected int DestinationApproachId(int approach_id, DirectionEnum direction)
        {
            TLink link = GetLink(approach_id);
            if (link == null || link.mLinkApproach == null || (int)direction > MAX_DIRECTION_ID)
            {
                return 0;
            }
            CoreLaneGroup lg = link.mLinkApproach.lngrps[(int)direction];
            return lg == null ? 0 : lg.mDestinationApproachId;
        }

        /// <summary>
        /// Two movements through the node conflict when they go to the same leg (merge) or when their paths cross:
        /// the legs lie on a circle (eighths from the north west), the chords cross when their ends interleave.
        /// Movements from the same leg don't conflict (they queue in their lanes).
        /// </summary>
        protected bool MovementsConflict(int a1, DirectionEnum d1, int a2, DirectionEnum d2)
        {
            if (a1 == a2)
            {
                return false;
            }
            int b1 = DestinationApproachId(a1, d1);
            int b2 = DestinationApproachId(a2, d2);
            // A movement with no known destination leg is treated as not conflicting.
            if (b1 == 0 || b2 == 0)
            {
                return false;
            }
            if (b1 == b2)
            {
                return true;
            }
            int p1 = GrapHelpUnitUnit.ApproachEightsFromNW(a1), q1 = GrapHelpUnitUnit.ApproachEightsFromNW(b1);
            int p2 = GrapHelpUnitUnit.ApproachEightsFromNW(a2), q2 = GrapHelpUnitUnit.ApproachEightsFromNW(b2);
            if (p2 == q1 || q2 == p1)
            {
                // one leaves into the leg the other enters from: they share no part of the node
                return false;
            }
            // The paths cross when exactly one end of the second chord lies inside the first
            // chord's arc. For example, p1 0, q1 4, p2 2, q2 6 give true and false, which is a
            // conflict.
            bool in1 = Between(p1, q1, p2);
            bool in2 = Between(p1, q1, q2);
            return in1 != in2;
        }

        // x lies strictly on the arc from a to b going round in increasing eighths
        private static bool Between(int a, int b, int x)
        {
            // C# % keeps the sign of a negative difference, so adding 8 normalizes to 0..7; for
            // example, a 6, b 2 gives span 4. The tests off > 0 and off < span exclude both
            // endpoints.
            int span = ((b - a) % 8 + 8) % 8;
            int off = ((x - a) % 8 + 8) % 8;
            return off > 0 && off < span;
        }

        /// <summary>
        /// Whether vehicle veh may not go now on its route step: it reaches the stop bar within time (tenths).
        /// A conflict is a conflicting movement still occupying the node or with a vehicle approved to arrive
        /// before veh has crossed, a waiting vehicle of higher priority arriving sooner, or (bCheckPeds, when the
        /// pedestrians were not approved with it) pedestrians on the crosswalk veh leaves through.
        /// no_vehs_approved is false when the conflict is an approved vehicle.
        /// </summary>
        public bool VehHasConflict(TVehicle veh, int veh_route_step, int time, SIM_PriorityEnum priority, bool bPedApproved, bool bCheckPeds, ref bool no_vehs_approved)
        {
            no_vehs_approved = true;
            TLink src = veh.mVehRouteLinks[veh_route_step] as TLink;
            if (src == null || src.mLinkNodeId != mNodeId)
            {
                return false;
            }
            int a1 = src.mLinkApproachId;
            DirectionEnum d1 = veh.mVehRouteDirections[veh_route_step];
            int now = CurNetworkTime();
            int arrive = now + Math.Max(0, veh.mTimeToStopBar[veh_route_step]);
            // The right-turn gap serves as the time the vehicle needs to cross once it is at the
            // stop bar.
            int clear = GetGap(veh, eGapType.RIGHT_GAP_TYPE);

            // The vehicle's own leg is skipped, matching MovementsConflict, which never reports a
            // conflict within one leg.
            for (int a2 = 1; a2 <= MAX_LINK_ID; a2++)
            {
                TLink other = mNodeLinks[a2];
                if (other == null || a2 == a1)
                {
                    continue;
                }
                for (DirectionEnum d2 = DirectionEnum.LN_U_TURN; (int)d2 <= MAX_DIRECTION_ID; d2++)
                {
                    if (!MovementsConflict(a1, d1, a2, d2))
                    {
                        continue;
                    }
                    // approved vehicles of the other movement still in the node or arriving before veh is through
                    int t2 = mNodePathTime[a2, (int)d2];
                    // Worked example: with now 1000, clear 20 and time 50, any t2 from 980 to 1050
                    // conflicts. The ResetPathTimes sentinel never falls in that range.
                    if (mPathPercCleared[a2, (int)d2] > 0 || (t2 + clear >= now && t2 <= now + time))
                    {
                        no_vehs_approved = false;
                        return true;
                    }
                }
                // waiting vehicles of higher priority on conflicting movements that arrive sooner
                for (int j = 0; j <= other.mPendingVehList.Count - 1; j++)
                {
                    TVehInfo vi = other.mPendingVehList.GetListVehInfo(j);
                    // Only strictly higher priority counts; a waiting vehicle of equal or lower
                    // priority never blocks here.
                    if (vi.priority <= priority || !MovementsConflict(a1, d1, a2, vi.mVehDirection))
                    {
                        continue;
                    }
                    TVehicle v2 = NetManagerHelper.gNetManager.GetNetworkVehicle(vi.vehID);
                    // v2's time to the stop bar is relative, so both arrivals are compared as
                    // network times. A tie still blocks veh, and no_vehs_approved stays true
                    // because the blocker is waiting, not approved.
                    if (v2 != null && now + v2.mTimeToStopBar[vi.mVehRouteStep] <= arrive)
                    {
                        return true;
                    }
                }
            }

            // The crosswalk at the destination leg is checked first, then the one on the source
            // link.
            if (bCheckPeds && !bPedApproved)
            {
                int dest = DestinationApproachId(a1, d1);
                TLink destLink = GetLink(dest);
                if (destLink != null && destLink.ConflictingWithPedestrian(time, time + clear, veh.mCurLaneId, true, true))
                {
                    return true;
                }
                if (src.ConflictingWithPedestrian(time, time + clear, veh.mCurLaneId, false, true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Approves the vehicles on the right-turn islands (porkchops): they yield to every conflict.</summary>
        protected void ApproveVehsOnPorkchops()
        {
            bool b = true;
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                TLink link = mNodeLinks[i];
                if (link == null)
                {
                    continue;
                }
                for (int j = 0; j <= link.mPorkChopVehList.Count - 1; j++)
                {
                    TVehInfo p = link.mPorkChopVehList.GetListVehInfo(j);
                    TVehicle v = NetManagerHelper.gNetManager.GetNetworkVehicle(p.vehID);
                    if (v == null)
                    {
                        continue;
                    }
                    // The test window runs one right-turn gap past the vehicle's arrival.
                    // Pedestrians are always checked because bPedApproved is passed as false.
                    int t = v.mTimeToStopBar[p.mVehRouteStep] + GetGap(v, eGapType.RIGHT_GAP_TYPE);
                    if (VehHasConflict(v, p.mVehRouteStep, t, p.priority, false, true, ref b))
                    {
                        continue;
                    }
                    // CondApprove runs only when ApproveVeh reports success, so mCondApproved
                    // means at least one approval happened this tick.
                    if (v.ApproveVeh(p.mVehRouteStep))
                    {
                        CondApprove();
                    }
                }
            }
        }

        /// <summary>
        /// The waiting vehicles heading for a right-turn island lane: they leave the main flow at the island and
        /// yield there, so they are approved into the island when nothing conflicts.
        /// </summary>
        protected void ManageVehiclesOnRTI()
        {
            bool b = true;
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                TLink link = mNodeLinks[i];
                if (link == null)
                {
                    continue;
                }
                for (int j = 0; j <= link.mPendingVehList.Count - 1; j++)
                {
                    TVehInfo p = link.mPendingVehList.GetListVehInfo(j);
                    TVehicle v = NetManagerHelper.gNetManager.GetNetworkVehicle(p.vehID);
                    // Only vehicles whose step leads to a right-turn island lane are considered
                    // here.
                    if (v == null || !v.InDirectionToRTI(p.mVehRouteStep))
                    {
                        continue;
                    }
                    int t = v.mTimeToStopBar[p.mVehRouteStep] + GetGap(v, eGapType.RIGHT_GAP_TYPE);
                    if (VehHasConflict(v, p.mVehRouteStep, t, p.priority, false, true, ref b))
                    {
                        continue;
                    }
                    if (v.ApproveVeh(p.mVehRouteStep))
                    {
                        CondApprove();
                    }
                }
            }
        }

        /// <summary>The intersection's part of a history slice: its links' pedestrians.</summary>
        protected void AddToHistory2(TTrafHistoryManager hist, bool b3d)
        {
            WriteLinksPedestrianRecords(hist);
        }
    }
}
