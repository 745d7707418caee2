/*
 * Models one approach link of a simulation node, holding its lanes, per-direction statistics,
 * vehicle queues, pedestrian state and traffic volumes, and drawing its on-road details. The
 * constructor takes the approach and link geometry from the owning node, sets up statistics, lanes
 * and vehicle lists, reads destination ids, and maps turns from the adjacent node's reverse
 * approach into mOrigDirections. Runtime methods then use that state. DiceLinkLaneEnum picks a
 * direction from the volume tables. The geometry and speed helpers work on the straight
 * entry-to-exit line. AddLinkDetailsToScene draws only the parts whose elevation matches the z it
 * is given.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using System;
using System.Runtime.InteropServices;

namespace SynchroStudio.Graphics
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public partial class TLink : TVehSortedList, IDisposable
    {
        public bool[] bIsFree = new bool[7];

        public int endMark;

        public TVehInfoList mApprovedVehList;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6 * 3)]
        public TStatInfo[,] mChangeDirectionsStatInfo = new TStatInfo[6, 6 + 1];

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I4)]
        public int[] mDestinationApproachIds = new int[6 + 1];

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I4)]
        public int[] mDestinationNodeIds = new int[6 + 1];

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I4)]
        public TStatInfo[] mDirectionsStatInfo = new TStatInfo[6 + 1];

        /// <summary>
        /// Indexed by approach id 1..9: for each destination approach at the adjacent node, the
        /// turn that leads there from the reverse approach, defaulting to LN_THRU.
        /// </summary>
        internal DirectionEnum[] mOrigDirections = new DirectionEnum[9 + 1];

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public TLane[] mLanes = new TLane[CommonConstants.SIM_MAX_LANE_ID + 1];

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public TStatInfo[] mLanesStatInfo = new TStatInfo[CommonConstants.SIM_MAX_LANE_ID + 1];

        public CoreApproach mLinkApproach;

        public int mLinkApproachId;

        public int mLinkNodeId;

        /// <summary>
        /// Indexed [pedestrian type, crossing direction]; the constructor sets it to -1 only for
        /// types below SIM_READY_PED, and only when a reverse approach exists.
        /// </summary>
        public int[,] mLinkPedestrianIndex = new int[1 + 1, 1 + 1];

        public int mLinkPedestrianNumber;

        public int mLinkPedestrianPhase;

        public TNode mOwnerTObject;

        public bool[] mPedestrianIsReady = new bool[1 + 1];

        public bool[] mPedestrianIsWaiting = new bool[1 + 1];

        /// <summary>
        /// Indexed [pedestrian type, crossing direction]; newPedApproved compares the SIM_FIRST_PED
        /// entries against the walk duration.
        /// </summary>
        public int[,] mPedestrianRemainLife = new int[2 + 1, 1 + 1];

        public TVehInfoList mPendingVehList;

        public TVehInfoList mPorkChopVehList;

        public TVehSortedList mWaitingMidVehicles;

        public TVehSortedList mWaitingTopVehicles;

        /// <summary>
        /// Selects which volume tables DiceLinkLaneEnum uses: the origin-aware mVolTotOD/mVolDestOD
        /// when true, otherwise mVolTot/mVolDest.
        /// </summary>
        internal bool mUseOD;

        internal int[] mVolAdd = new int[1 + 1];

        internal int[] mVolAddTop = new int[1 + 1];

        /// <summary>
        /// Indexed [fleet, direction]; for DiceLinkLaneEnum to always return a direction, the
        /// entries of a fleet must add up to that fleet's mVolTot.
        /// </summary>
        internal int[,] mVolDest = new int[1 + 1, 9 + 1];

        /// <summary>
        /// Indexed [fleet, direction, origin]; its sum over directions plays the same role against
        /// mVolTotOD[fleet, origin].
        /// </summary>
        internal int[,,] mVolDestOD = new int[1 + 1, 9 + 1, 9 + 1];

        internal int[] mVolDown = new int[1 + 1];

        internal int[] mVolTot = new int[1 + 1];

        internal int[,] mVolTotOD = new int[1 + 1, 9 + 1];

        internal int[] mVolUp = new int[1 + 1];
        private LinkGeometry mGeometry;
        private TVolDiagram mVolDiagram;

        private bool disposedValue;

        public LinkGeometry Geometry
        {
            get
            {
                return mGeometry;
            }

            set
            {
                mGeometry = value;
            }
        }

        public TVolDiagram VolDiagram
        {
            get
            {
                return mVolDiagram;
            }

            private set
            {
                mVolDiagram = value;
            }
        }

        /// <summary>
        /// Builds the link for approach app_id of node. Statistics, pedestrian counters and lanes
        /// are set first, then the vehicle lists, then destination ids. Turn mapping and pedestrian
        /// indexes come last and depend on the adjacent node having a reverse approach.
        /// </summary>
        public TLink(TNode node, int node_id, int app_id)
        {
            DirectionEnum i;
            int j;
            int dir_app_id;
            CoreNode coreNode;
            mOwnerTObject = node;
            coreNode = node.mCoreNode;
            mLinkApproach = coreNode.GetApproach(app_id);

            // The link geometry comes from the owning node's geometry, so the node geometry must
            // already hold this approach's link.
            Geometry = mOwnerTObject.Geometry.GetLink(app_id);

            for (i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_RIGHT_TURN_2; i++)
            {
                mDirectionsStatInfo[(int)i] = null;
                // U-turn through second right turn: a statistics slot is made for each direction
                // that has a lane group on this approach, and always for through traffic even if
                // the approach is null.
                if (mLinkApproach != null && mLinkApproach.lngrps[(int)i] != null || i == DirectionEnum.LN_THRU)
                {
                    mDirectionsStatInfo[(int)i] = new TStatInfo();
                    for (j = (int)DirectionEnum.LN_LEFT_TURN; j <= (int)DirectionEnum.LN_RIGHT_TURN; j++)
                        mChangeDirectionsStatInfo[j, (int)i] = new TStatInfo();
                }
            }

            mLinkNodeId = node_id;
            mLinkApproachId = app_id;
            mLinkPedestrianNumber = 0;
            mLinkPedestrianPhase = 0;
            SIM_PedestrianType k;
            SIM_PedestrianDirection l;
            for (k = SIM_PedestrianType.SIM_FIRST_PED; k <= SIM_PedestrianType.SIM_READY_PED; k++)
            {
                for (l = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; l <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; l++)
                    mPedestrianRemainLife[(int)k, (int)l] = 0;
            }

            for (j = 0; j <= CommonConstants.SIM_MAX_LANE_ID; j++)
                mLanes[j] = null;
            // Lanes are cleared first so that any slot CreateLanes does not fill stays null.
            CreateLanes();
            mWaitingTopVehicles = new TVehSortedList();
            mWaitingMidVehicles = new TVehSortedList();
            mPendingVehList = new TVehInfoList();
            mApprovedVehList = new TVehInfoList();
            mPorkChopVehList = new TVehInfoList();
            // Approach id zero has no core approach to ask, so only the through destination is
            // reset to zero.
            if (mLinkApproachId == 0)
            {
                mDestinationApproachIds[(int)DirectionEnum.LN_THRU] = 0;
                mDestinationNodeIds[(int)DirectionEnum.LN_THRU] = 0;
            }
            else
            {
                (int[] destNodes, int[] destApprs) = mLinkApproach.GetDestinationNodes();
                mDestinationApproachIds = destApprs;
                mDestinationNodeIds = destNodes;
            }

            int adj_node_id;
            CoreNode adj_node;
            int rev_app_id;
            adj_node_id = coreNode.GetAdjacentNodeId(mLinkApproachId);
            adj_node = NetManagerHelper.gNetManager.GetNet().NetNode(adj_node_id);
            rev_app_id = coreNode.GetReverseApproachId(mLinkApproachId);
            // Without a reverse approach the constructor ends here. mOrigDirections then keeps its
            // enum default values, and mLinkPedestrianIndex stays at zero rather than -1.
            if (rev_app_id == 0)
                return;
            for (dir_app_id = 1; dir_app_id <= 9; dir_app_id++)
                mOrigDirections[dir_app_id] = DirectionEnum.LN_THRU;
            // The left and right turn lane groups of the adjacent node's reverse approach
            // overwrite the LN_THRU default for the approach they lead to; a right turn written
            // last wins if both share a destination.
            if (adj_node.mApproachs[rev_app_id].lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null)
                mOrigDirections[adj_node.mApproachs[rev_app_id].lngrps[(int)DirectionEnum.LN_LEFT_TURN].mDestinationApproachId] = DirectionEnum.LN_LEFT_TURN;
            if (adj_node.mApproachs[rev_app_id].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null)
                mOrigDirections[adj_node.mApproachs[rev_app_id].lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mDestinationApproachId] = DirectionEnum.LN_RIGHT_TURN;

            SIM_PedestrianType pedType;
            SIM_PedestrianDirection pedDir;
            for (pedType = SIM_PedestrianType.SIM_FIRST_PED; pedType <= SIM_PedestrianType.SIM_READY_PED; pedType++)
            {
                for (pedDir = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; pedDir <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; pedDir++)
                    mPedestrianRemainLife[(int)pedType, (int)pedDir] = 0;
            }

            for (pedType = SIM_PedestrianType.SIM_FIRST_PED; pedType < SIM_PedestrianType.SIM_READY_PED; pedType++)
            {
                for (pedDir = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; pedDir <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; pedDir++)
                    mLinkPedestrianIndex[(int)pedType, (int)pedDir] = -1;
            }
        }

        /// <summary>
        /// Runs the disposing overload with true, then tells the garbage collector not to run a
        /// finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reports whether any pedestrian's occupancy of the lane overlaps the vehicle window. The
        /// test is strict on both ends, so touching intervals do not conflict. Example: vehicle
        /// window 10..20 and pedestrian enter 18, clear 25 gives 25 &gt; 10 and 18 &lt; 20, a
        /// conflict; pedestrian clear 10 gives no conflict. Ready pedestrians are included only
        /// when bCheckNew is set.
        /// </summary>
        public bool ConflictingWithPedestrian(int tVehMin, int tVehMax, int lane, bool bReceive, bool bCheckNew)
        {
            int enter_time = 0, clear_time = 0;
            for (var i = SIM_PedestrianType.SIM_FIRST_PED; i <= SIM_PedestrianType.SIM_READY_PED; i++)
            {
                if (i == SIM_PedestrianType.SIM_READY_PED && !bCheckNew)
                    continue;
                for (var j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; j++)
                {
                    GetPedEnterExitLaneTime(j, i, lane, bReceive, false, ref enter_time, ref clear_time);
                    if (clear_time > tVehMin && enter_time < tVehMax)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks a direction in proportion to volume. random_value in 0..random_interval is scaled
        /// with MulDiv onto 0..total-1 and clamped, then the direction volumes are subtracted in
        /// enum order until the remainder falls below one. Example: volumes 100, 300, 100 (total
        /// 500), random_value 3000 of 10000 scales to 150. That is not below 100 and leaves 50,
        /// which is below 300, so the second direction wins. A zero total, or volumes adding up to
        /// less than the total, yields LN_NA.
        /// </summary>
        public DirectionEnum DiceLinkLaneEnum(eFleet fleet_enum, int origin, int random_value, int random_interval)
        {
            int random_value2;
            if (mUseOD)
            {
                if (mVolTotOD[(int)fleet_enum, origin] > 0)
                {
                    random_value2 = DelphiFunctions.MulDiv(random_value, mVolTotOD[(int)fleet_enum, origin], random_interval);
                    if (random_value2 >= mVolTotOD[(int)fleet_enum, origin])
                        random_value2 = mVolTotOD[(int)fleet_enum, origin] - 1;
                    if (random_value2 < 0)
                        random_value2 = 0;
                    for (var i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_SINK; i++)
                    {
                        if (random_value2 < mVolDestOD[(int)fleet_enum, (int)i, origin])
                            return i;
                        random_value2 -= mVolDestOD[(int)fleet_enum, (int)i, origin];
                    }
                }
            }
            else if (mVolTot[(int)fleet_enum] > 0)
            {
                random_value2 = DelphiFunctions.MulDiv(random_value, mVolTot[(int)fleet_enum], random_interval);
                if (random_value2 >= mVolTot[(int)fleet_enum])
                    random_value2 = mVolTot[(int)fleet_enum] - 1;
                if (random_value2 < 0)
                    random_value2 = 0;
                for (var i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_SINK; i++)
                {
                    if (random_value2 < mVolDest[(int)fleet_enum, (int)i])
                        return i;
                    random_value2 -= mVolDest[(int)fleet_enum, (int)i];
                }
            }

            return DirectionEnum.LN_NA;
        }

        /// <summary>
        /// Asks the link geometry for the lane count of the direction; any positive count counts as
        /// existing.
        /// </summary>
        public bool DirectionLanesExist(DirectionEnum direction)
        {
            bool r;
            r = Geometry.DirectionsLanesNumber[(int)direction] > 0;
            return r;
        }

        /// <summary>
        /// Distance still to go from dist to where the lane's path curve starts, measured against
        /// the input link length. use_RT_exit selects the right-turn island curve entry instead of
        /// the normal one.
        /// </summary>
        public double DistanceToPathCurveEntry(double dist, int lane_id, bool use_RT_exit)
        {
            if (use_RT_exit)
                return Geometry.InputLinkLength - mLanes[lane_id].Geometry.LaneExitToRTICurveEntryDist - dist;
            return Geometry.InputLinkLength - mLanes[lane_id].Geometry.LaneExitToCurveEntryNegativeDist - dist;
        }

        /// <summary>
        /// Scales the approach speed by 10, then divides by 0.36 for metric networks or multiplies
        /// by 1.46667 otherwise. Example: 50 metric gives 500 / 0.36 ≈ 1388.9, and 30 non-metric
        /// gives 300 × 1.46667 = 440.
        /// </summary>
        public double GetLinkSpeed()
        {
            double speed = mLinkApproach.approachScenario.mApproachSpeed * 10;
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
                speed /= 0.36d;
            else
                speed *= 1.46667d;
            return speed;
        }

        /// <summary>
        /// Returns a line starting at fraction t of the straight entry-to-exit line and ending one
        /// full link length past the exit point. Example: entry (0,0), exit (100,0), t 0.5 gives
        /// station 50, start (50,0) and end (200,0). With ToEven rounding, 25 × 0.5 = 12.5 becomes
        /// station 12.
        /// </summary>
        public virtual LineInfo GetPointLineInfo(double t)
        {
            PointInfo p1 = new PointInfo();
            LineInfo draft = new LineInfo();
            StationInfo so = new StationInfo();
            LineInfo line = new LineInfo();
            int station;

            // If expanded link(t will be out of [0, 1])
            if (t < 0d)
                t = 0d;
            if (t > 1d)
                t = 1d;

            // Draft line
            draft.p1 = Geometry.LinkEntryPoint;
            draft.p2 = Geometry.LinkExitPoint;
            linecalc6Unit.CalcLineInfo(ref draft);

            // Get station on real line(t) as p1
            station = draft.length;
            so.station = (int)Math.Round(System.Convert.ToDouble(station * t), MidpointRounding.ToEven);   // to emulate the behaviour of C++ program here!
            so.offset = 0;
            linecalc6Unit.StationOffsetToPoint(draft, so, ref p1);

            // Transform to get line pathlet4 from p1
            line.p1 = p1;
            // Each end coordinate is the exit point plus the entry-to-exit vector, which puts it
            // twice the link vector away from the entry point.
            line.x2 = Geometry.LinkExitPoint.x + (Geometry.LinkExitPoint.x - Geometry.LinkEntryPoint.x);
            line.y2 = Geometry.LinkExitPoint.y + (Geometry.LinkExitPoint.y - Geometry.LinkEntryPoint.y);
            line.z2 = Geometry.LinkExitPoint.z + (Geometry.LinkExitPoint.z - Geometry.LinkEntryPoint.z);
            linecalc6Unit.CalcLineInfo(ref line);

            return line;
        }

        /// <summary>
        /// Only reverse approach ids 1..9 are looked up, in the link table of the approach's source
        /// node; any other id gives null.
        /// </summary>
        public TLink GetReverseLink()
        {
            TLink result;
            if (1 <= mLinkApproach.mReverseApproachId && mLinkApproach.mReverseApproachId <= 9)
                result = NetManagerHelper.gNetManager.mNodes[mLinkApproach.mAppSourceNodeId].mNodeLinks[mLinkApproach.mReverseApproachId];
            else
                result = null;
            return result;
        }

        /// <summary>
        /// Projects coor onto the straight entry-to-exit line and returns only the station; the
        /// offset from the line is dropped.
        /// </summary>
        public int GetStraightLinkStation(PointInfo coor)
        {
            LineInfo line = new LineInfo();
            StationInfo so = new StationInfo();
            line.p1 = Geometry.LinkEntryPoint;
            line.p2 = Geometry.LinkExitPoint;
            linecalc6Unit.CalcLineInfo(ref line);
            linecalc6Unit.PointToStationOffset(line, coor, ref so);
            return so.station;
        }

        public int GetStraightLinkLength()
        {
            LineInfo line = new LineInfo();
            line.p1 = Geometry.LinkEntryPoint;
            line.p2 = Geometry.LinkExitPoint;
            linecalc6Unit.CalcLineInfo(ref line);
            return line.length;
        }

        /// <summary>
        /// A TCircle owner uses its speedLimit as is, with no driver factor. Turning directions use
        /// the lane group turn speed, or network default speed index 3 when that is zero, with the
        /// same scaling as GetLinkSpeed. All other directions use GetLinkSpeed. Both paths then
        /// apply the driver type's percentage factor, for example 440 at factor 90 becomes 396.
        /// </summary>
        public double GetTurnSpeed(DirectionEnum direction, int driver_type)
        {
            double speed;
            if (mOwnerTObject is TCircle)
                speed = ((TCircle)mOwnerTObject).speedLimit;
            else if (direction == DirectionEnum.LN_U_TURN || direction == DirectionEnum.LN_LEFT_TURN_2 || direction == DirectionEnum.LN_LEFT_TURN || direction == DirectionEnum.LN_RIGHT_TURN || direction == DirectionEnum.LN_RIGHT_TURN_2)
            {
                // A lane group must exist for the turning direction, since lngrps is indexed
                // without a null check.
                speed = mLinkApproach.lngrps[(int)direction].laneGroupScenario.mTurnSpeed * 10;
                if (speed == 0)
                    speed = NetManagerHelper.gNetManager.GetNet().networkScenario.defSpeed[3] * 10;
                if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
                    speed /= 0.36d;
                else
                    speed *= 1.46667d;
                speed = speed * GraphicsConstants.gVehTypes.GetSpeedFactor(driver_type) / 100d;
            }
            else
                speed = GetLinkSpeed() * GraphicsConstants.gVehTypes.GetSpeedFactor(driver_type) / 100d;
            return speed;
        }

        /// <summary>
        /// The last RTIslandLanesNumber lanes at the exit are the island lanes; with 4 exit lanes
        /// and 1 island lane only lane 3 returns true.
        /// </summary>
        public bool LaneIsPorkchop(int lane_id)
        {
            if (lane_id >= Geometry.LinkLanesNumberAtExit - Geometry.RTIslandLanesNumber)
                return true;

            return false;
        }

        public virtual StationInfo maxCurveOffset()
        {
            StationInfo result = default;
            result.station = 0;
            result.offset = 0;
            return result; // TLink is not curve
        }

        /// <summary>
        /// Only the first pedestrian type is checked; either crossing direction with remaining life
        /// at least the walk duration approves a new pedestrian.
        /// </summary>
        public bool newPedApproved()
        {
            if (mPedestrianRemainLife[(int)SIM_PedestrianType.SIM_FIRST_PED, (int)SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT] >= Geometry.PedestrianWalkDuration)
            {
                return true;
            }

            if (mPedestrianRemainLife[(int)SIM_PedestrianType.SIM_FIRST_PED, (int)SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT] >= Geometry.PedestrianWalkDuration)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the destination node and approach for dir, takes that approach's reverse id
        /// from this link's own node, and returns the destination node's link for it.
        /// </summary>
        public TLink NextLinkByDirection(DirectionEnum dir)
        {
            int app_id;
            int node_id;
            int adj_app_id;
            node_id = mDestinationNodeIds[(int)dir];
            app_id = mDestinationApproachIds[(int)dir];
            adj_app_id = NetManagerHelper.gNetManager.GetNet().NetNode(mLinkNodeId).mApproachs[app_id].mReverseApproachId;
            return NetManagerHelper.gNetManager.mNodes[node_id].GetLink(adj_app_id);
        }

        // Searching for detector on entire link by point
        public bool PointOnDetector(PointInfo pt, ref DirectionEnum lg, ref int lnOut, ref int dtc)
        {
            StationInfo so = new StationInfo();
            LaneDetectInfo ldi = default;
            LineInfo detLine = new LineInfo();
            int i, j;

            for (i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                // If link specifies at least one detector
                ldi = mLanes[i].mLDI;
                if (ldi.mDetectorsNumber != 0)
                {
                    // Check whether coordinates of point are inside one of link detectors' geometry
                    for (j = 0; j <= ldi.mDetectorsNumber - 1; j++)
                    {
                        if (DetectorLocation(i, ldi.mDetectors[j].mDetectorPosition, ldi.mDetectors[j].mDetectorSize, ref detLine))
                        {
                            linecalc6Unit.PointToStationOffset(detLine, pt, ref so);
                            // Inside means the projection lies between the detector line's ends
                            // and within half the lane width on either side. Example: width 12 and
                            // offset -5 give 10 ≤ 12, so the point is inside.
                            if (so.station >= 0 && so.station <= detLine.length
                                && Math.Abs(so.offset * 2) <= mLanes[i].Geometry.Width)
                            {
                                lg = LGForLane(i);
                                lnOut = i;
                                dtc = j;

                                // Success
                                return true;
                            }
                        }
                    }
                }
            }

            // Failure
            return false;
        }

        /// <summary>
        /// Always reports no hit and leaves every ref argument unchanged.
        /// </summary>
        public bool PtOnSomething(ref PointInfo pi, ref eObType obType, ref int id)
        {
            return false;
        }

        /// <summary>
        /// Adds the link's details to the scene for one elevation z; each group below is drawn only
        /// when its elevation equals z. A missing adjacent node or reverse link stops all drawing.
        /// A back pass (bBack) draws only the right-turn islands.
        /// </summary>
        public void AddLinkDetailsToScene(Common.SupportClasses.Scene scene, bool bBack, int z)
        {
            LaneDetectInfo ldi;
            int laneOutNum;
            PointInfo pt = new PointInfo();
            int i, j;
            int adj_node, rev_app;
            int medianLine;
            TLink pLink, revLink;
            LineInfo medLine = default, adjLine = default;
            int type;
            int nodeId, appId;
            StationInfo so = new StationInfo();
            PointInfo[] stopPoints = new PointInfo[3 + 1];
            LineInfo detLine = new LineInfo();
            PointInfo[] medPoints = new PointInfo[3 + 1];
            LineInfo medDraftL = new LineInfo();
            var pNode = mOwnerTObject.mCoreNode;

            adj_node = pNode.GetAdjacentNodeId(mLinkApproachId);
            rev_app = pNode.GetReverseApproachId(mLinkApproachId);
            if (NetManagerHelper.gNetManager.mNodes[adj_node] == null)
                return;

            revLink = NetManagerHelper.gNetManager.mNodes[adj_node].GetLink(rev_app);
            if (revLink == null)
                return;

            bool not_RT_only;
            type = pNode.GetIntType(pNode);
            nodeId = pNode.mNodeId;
            appId = mLinkApproachId;
            if (z == Geometry.LinkElevation)
            {
                AddRTIslandToScene(scene, bBack);
                // When the reverse link has an incoming right-turn island, that island belongs to
                // the link of the approach left of the reverse approach at the adjacent node, so
                // it is drawn from that link.
                if (revLink.Geometry.ReverseLinkHasIncomingRTI)
                {
                    rev_app = NetManagerHelper.gNetManager.mNodes[adj_node].mCoreNode.FindNeighborApproachId(rev_app, SIM_LeftRightTypeEnum.SIM_LEFT);
                    NetManagerHelper.gNetManager.mNodes[adj_node].GetLink(rev_app).AddRTIslandToScene(scene, bBack);
                }
            }

            if (bBack)
                return;

            // Draw median on link because median may be omitted due to rigid corners
            if (z == mOwnerTObject.Geometry.NodeElevation && Geometry.LinkLanesNumberAtExit > 0 && !(mOwnerTObject is TCircle))
            {
                // MedianLine yields the approach whose link the median connects to; a positive
                // value starts a Bezier from this link's outline point 8 to that link's outline
                // point 11.
                medianLine = MedianLine();
                if (medianLine > 0)
                {
                    Geometry.GetLinkDraftExitLine(ref medLine);
                    linecalc6Unit.PointToStationOffset(medLine, Geometry.OutlinePnts[8], ref so);
                    linecalc6Unit.OffsetLine(ref medLine, so.offset);
                    medPoints[0] = Geometry.OutlinePnts[8];
                    adj_node = pNode.GetAdjacentNodeId(medianLine);
                    rev_app = pNode.GetReverseApproachId(medianLine);
                    pLink = NetManagerHelper.gNetManager.mNodes[adj_node].GetLink(rev_app);
                    // Returning here also skips the detectors, stop bars, arrows, curves and
                    // pedestrian line below.
                    if (pLink == null)
                        return;

                    // The entry draft line is reversed so both tangent lines run toward the curve.
                    // Each tangent is offset to pass through its end point before CalcBezPoints
                    // fills the two inner control points, using one third of the minimum curve
                    // radius.
                    pLink.Geometry.GetLinkDraftEntryLine(ref medDraftL);
                    pt = medDraftL.p1;
                    medDraftL.p1 = medDraftL.p2;
                    medDraftL.p2 = pt;
                    linecalc6Unit.CalcLineInfo(ref medDraftL);
                    linecalc6Unit.PointToStationOffset(medDraftL, pLink.Geometry.OutlinePnts[11], ref so);
                    linecalc6Unit.OffsetLine(ref medDraftL, so.offset);
                    medPoints[3] = pLink.Geometry.OutlinePnts[11];
                    linecalc6Unit.CalcBezPoints(ref medPoints, medLine, medDraftL, SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 3);
                    scene.AddBezier(NetManagerHelper.gNetManager.mLayers[(int)NetLayers.Median], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTerrainItems.LaneMarking], medPoints);
                }
            }

            // Draw graphic features on link
            if (z == Geometry.LinkElevation)
            {
                if (NetManagerHelper.gNetManager.mNetTerrainItemsVisible[(int)NetTerrainItems.LoopDetector])
                {
                    for (i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
                    {
                        ldi = mLanes[i].mLDI;
                        if (ldi.mDetectorsNumber != 0)
                        {
                            for (j = 0; j <= ldi.mDetectorsNumber - 1; j++)
                            {
                                if (DetectorLocation(i, ldi.mDetectors[j].mDetectorPosition, ldi.mDetectors[j].mDetectorSize, ref adjLine))
                                {
                                    PaintDetector(scene, mLanes[i].Geometry.Width, adjLine);
                                }
                            }
                        }
                    }
                }

                if (NetManagerHelper.gNetManager.mNetTerrainItemsVisible[(int)NetTerrainItems.StreetName])
                {
                    if (!mLinkApproach.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_STREET_NAME))
                        DrawStreetName(scene);
                }

                MakeDiagram(scene);

                // A straight median line joins this link to the reverse link when the approach has
                // no TWLTL, the node is an intersection or bend, and both links have exit lanes.
                if (mLinkApproach.TWLTL == (byte)0 && pNode.IsIntersectionOrBend() && revLink.Geometry.LinkLanesNumberAtExit > 0 && Geometry.LinkLanesNumberAtExit > 0)
                {
                    scene.AddLine(NetManagerHelper.gNetManager.mLayers[(int)NetLayers.Median], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTerrainItems.LaneMarking], Geometry.OutlinePnts[8], revLink.Geometry.OutlinePnts[11]);
                }

                if (pNode is CoreIntersection && NetManagerHelper.gNetManager.mNetTerrainItemsVisible[(int)NetTerrainItems.Stopbar])
                {
                    // Stop bars are drawn only at signals or at approaches with a nonzero
                    // unsignalized control type.
                    if (pNode is CoreSignal || mLinkApproach.approachScenario.mApproachUnsigType != 0)
                    {
                        // A horizontal link gets one stop bar across the whole link, from outline
                        // point 7 to left-side point 8, stepped back by the stop bar size along
                        // the exit line and always raised by 2.
                        if (Geometry.LinkIsHorizontal())
                        {
                            Geometry.GetLinkDraftExitLine(ref detLine);
                            stopPoints[0] = Geometry.OutlinePnts[7];
                            stopPoints[3] = Geometry.LeftSidePnts[8];
                            linecalc6Unit.PointToStationOffset(detLine, stopPoints[0], ref so);
                            so.station -= (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTerrainItems.Stopbar];
                            linecalc6Unit.StationOffsetToPoint(detLine, so, ref stopPoints[1]);
                            linecalc6Unit.PointToStationOffset(detLine, stopPoints[3], ref so);
                            so.station -= (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTerrainItems.Stopbar];
                            linecalc6Unit.StationOffsetToPoint(detLine, so, ref stopPoints[2]);
                            stopPoints[0].z += 2;
                            stopPoints[1].z += 2;
                            stopPoints[2].z += 2;
                            stopPoints[3].z += 2;
                            TrianglesHelper.SlicePolygon(stopPoints, 4, scene, NetManagerHelper.gNetManager.mLayers[(int)NetLayers.Stopbar], nodeId, appId, type, "Horizontal Stopbar Points", -2);
                        }
                        else
                        {
                            for (i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
                            {
                                not_RT_only = false;
                                // With a built right-turn island, island lanes are flagged. Lanes
                                // past the non-right-turn-only count are skipped unless the right
                                // channel is yield controlled, in which case they are flagged too.
                                if (Geometry.BuiltOutgoingRTIsland)
                                {
                                    // Link had rigid corner
                                    if (i >= Geometry.LinkLanesNumberAtExit - Geometry.RTIslandLanesNumber)
                                        not_RT_only = true;
                                    // Link has not exclusive RT lanes or does not have dedicated RT lane
                                    if (i >= Geometry.NotRTOnlyLanesNumber)
                                    {
                                        if (mLinkApproach.mRightChannelType != Convert.ToByte(SIM_ChannelTypeEnum.cYieldControl))
                                            continue;
                                        not_RT_only = true;
                                    }
                                }

                                // A lane gets its stop bar when it is not flagged, when its island
                                // curve entry does not start beyond its normal curve entry, or
                                // when the right channel is not yield controlled.
                                if (!not_RT_only || 0 >= -mLanes[i].Geometry.LaneExitToCurveEntryNegativeDist + mLanes[i].Geometry.LaneExitToRTICurveEntryDist
                                    || mLinkApproach.mRightChannelType != Convert.ToByte(SIM_ChannelTypeEnum.cYieldControl))
                                {
                                    GetLanePoint(i, 0, 1d, ref stopPoints[0]);
                                    GetLanePoint(i, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTerrainItems.Stopbar], 1d, ref stopPoints[1]);
                                    GetLanePoint(i, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTerrainItems.Stopbar], 0d, ref stopPoints[2]);
                                    GetLanePoint(i, 0, 0d, ref stopPoints[3]);
                                    // Per-lane bars are raised by 2 only when some corner is off
                                    // zero elevation, unlike the horizontal bar.
                                    if (stopPoints[0].z != 0 || stopPoints[1].z != 0 || stopPoints[2].z != 0 || stopPoints[3].z != 0)
                                    {
                                        stopPoints[0].z += 2;
                                        stopPoints[1].z += 2;
                                        stopPoints[2].z += 2;
                                        stopPoints[3].z += 2;
                                    }

                                    TrianglesHelper.SlicePolygon(stopPoints, 4, scene, NetManagerHelper.gNetManager.mLayers[(int)NetLayers.Stopbar], nodeId, appId, type, "Stopbar Points", -2);
                                }
                            }
                        }
                    }
                }
                // Work for all intersection and bends
                if (pNode.IsIntersectionOrBend() && NetManagerHelper.gNetManager.mNetTerrainItemsVisible[(int)NetTerrainItems.LaneArrow])
                {
                    for (int loop = 0; loop <= Geometry.LinkLanesNumberAtExit; loop++)
                    {
                        DrawLaneArrow(loop, NetManagerHelper.gNetManager.mLayers[(int)NetLayers.LaneArrow], scene);
                    }
                }
            }

            // Link details at entry to node
            // But not include RT channel
            if (z == NetManagerHelper.gNetManager.mNodes[adj_node].Geometry.NodeElevation && NetManagerHelper.gNetManager.mNetTerrainItemsVisible[(int)NetTerrainItems.Curve])
            {
                // Lane curve
                for (i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
                {
                    for (laneOutNum = 0; laneOutNum <= mLanes[i].Geometry.LaneEntryCurvesNumber - 1; laneOutNum++)
                        mLanes[i].mLaneEntryNodePaths[laneOutNum].AddLaneCurveToScene(scene, z);
                }
            }

            // The pedestrian crossing line is drawn at this link's own node elevation, whatever
            // other layers are visible.
            if (z == NetManagerHelper.gNetManager.mNodes[mLinkNodeId].Geometry.NodeElevation)
            {
                // Draw pedestrian line at the same elevation as node
                scene.AddLine(NetManagerHelper.gNetManager.mLayers[(int)NetLayers.PedRec], -2, 0, Geometry.PedestrianPnts[0], Geometry.PedestrianPnts[1]);
            }
        }
    }
}
