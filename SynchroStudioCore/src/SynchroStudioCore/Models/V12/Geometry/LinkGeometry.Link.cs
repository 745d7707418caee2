using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Geometry
{
    // The names of the twelve points of a link's outline (OutlinePnts/OutlineSIs) that the link's drawing reads
    // by name; the outline runs up the right curb (2..5: entry, right pocket taper, pocket start, stop bar) and back
    // down the left curb (8..11: stop bar, left pocket start, taper, entry).
    public enum OutlinePointsEnum
    {
        SIM_OP_ENTRY = 1,
        SIM_OP_R_RESV_LN_ENTRY = 4,
        SIM_OP_R_RESV_LN_EXIT = 5,
        SIM_OP_EXIT = 6,
        SIM_OP_L_RESV_LN_EXIT = 8,
        SIM_OP_L_RESV_LN_ENTRY = 9,
    }

    // The simulation and drawing geometry of a link, the values the LinkUnit version of TLink kept in its own fields
    // (mLinkLanesNumberAtExit, mLinkLength, mStopR...) and the program's TLink, TCurvedLink, CurvedLinkGeometry and
    // LaneGeometry read through `Geometry`. The computing members are the LinkUnit-only members of TLink, one copy
    // each (GetLinkStoreWidth, SetMedian2, SetWidth, LeftCurbOffset, SetMedian3, SetCrosswalk, CalcInternalDist,
    // MakeLinkPath, MakeLane, Get*Line, GetDestinCurveEntryPoint, GetSourceCurveExitPoint, CalculatePedTimes,
    // calcNumMerge, LinkIsHorizontal); CalcNumlanes is the approach's (CoreApproach.CalcNumlanes). Points and
    // distances in tenths of the network units.
    public partial class LinkGeometry
    {
        public const int OUTLINE_POINTS_NUMBER = 12;

        protected readonly LaneGeometry[] _lanes = new LaneGeometry[CommonConstants.SIM_MAX_LANE_ID + 1];
        protected PointInfo _linkEntryPoint;
        protected PointInfo _linkExitPoint;
        private readonly int[] _directionsLanesNumber = new int[10];

        public LinkGeometry(NodeGeometry owner, CoreApproach approach) : this(approach)
        {
            Owner = owner;
            ApproachCheckSum = approach.CheckSum();
            LanesNumberInfo info = approach.CalcNumlanes();
            // Capped so that lane ids fit _lanes and the per-lane pedestrian arrays, both
            // SIM_MAX_LANE_ID + 1 long.
            LinkLanesNumberAtExit = Math.Min(info.linkLanesNumberAtExit, CommonConstants.SIM_MAX_LANE_ID + 1);
            LeftStorageLanesNum = info.leftStorageLanesNum;
            RightStorageLanesNum = info.rightStorageLanesNum;
            // Stops at the shorter of the ten slots and the approach's lane groups; a missing
            // group counts as 0 lanes.
            for (int d = 0; d < _directionsLanesNumber.Length && d < approach.lngrps.Length; d++)
                _directionsLanesNumber[d] = approach.lngrps[d]?.mLaneGroupLanesNumber ?? 0;
            // The entered distance in tenths. LinkLength starts at it until CalcInternalDist
            // subtracts the setbacks at both ends.
            InputLinkLength = approach.InputApproachLinkDistance() * 10;
            LinkLength = (int)InputLinkLength;
            LinkElevation = owner?.NodeElevation ?? 0;
        }

        // The node the link ends at.
        public NodeGeometry Owner { get; }

        // The approach's check sum when the geometry was made (lanes, volumes, length): a changed approach gets a new one.
        public int ApproachCheckSum { get; }

        #region Lanes
        public int LinkLanesNumberAtExit { get; protected set; }
        public int LeftStorageLanesNum { get; protected set; }
        public int RightStorageLanesNum { get; protected set; }
        // Lanes of each movement's lane group, by DirectionEnum.
        public int[] DirectionsLanesNumber => _directionsLanesNumber;
        // Right lanes that turn off through an outgoing right-turn island.
        public int RTIslandLanesNumber { get; set; }
        public int TotalLanesWidth { get; private set; }
        public int LeftLanesWidth { get; private set; }
        public int LeftPocketWidth { get; private set; }
        public int RightPocketWidth { get; private set; }
        public int MedianWidth { get; private set; }
        public int LinkOffset { get; private set; }
        // Median and offset of the link that leaves the node on this leg, set by its SetMedian2.
        public int MedianWidthUp { get; set; }
        public int LinkOffsetUp { get; set; }
        // Where the lanes join the next links: the rightmost approach that feeds this link and its lanes.
        public int RightestSourceApproachId { get; private set; }
        public int RightestSourceLanesNumber { get; private set; }

        // The lane at the exit that an entry lane (a main lane, counted from the left at the link's entry) runs into:
        // the left pockets take the first lane ids at the exit.
        public int LaneIdFromEntryId(int entryId)
        {
            // Example: with two left pockets, entry lane 0 is lane 2 at the exit.
            return entryId + LeftStorageLanesNum;
        }

        // The lane geometry, made on first use (the lanes need the lane groups' movements and widths).
        public LaneGeometry GetLane(int laneId)
        {
            // Returns null outside 0..LinkLanesNumberAtExit-1.
            if (laneId < 0 || laneId >= LinkLanesNumberAtExit)
                return null;
            if (_lanes[laneId] == null)
            {
                // The first miss builds every lane at once. A lane beyond the returned LaneInfo
                // list gets a default LaneInfo.
                var infos = Approach.GetLaneInfos(LinkLanesNumberAtExit);
                for (int i = 0; i < LinkLanesNumberAtExit; i++)
                    _lanes[i] ??= new LaneGeometry(this, i < infos.Count ? infos[i] : new LaneInfo(), i);
            }
            return _lanes[laneId];
        }
        #endregion

        #region Lengths and points
        public int LinkLength { get; protected set; }
        // The length entered for the link (what the volumes and the vehicles' distances scale to).
        public double InputLinkLength { get; protected set; }
        public int NodeToLinkEntry { get; set; }
        public int LinkExitToNode { get; set; }
        public int UpNodeToRTIDist { get; set; }
        public int DownRTIToNodeDist { get; set; }
        public int RTSplitDist { get; set; }
        public int LinkElevation { get; set; }
        public bool ExitingCircle { get; set; }
        public PointInfo LinkEntryPoint { get => _linkEntryPoint; set => _linkEntryPoint = value; }
        public PointInfo LinkExitPoint { get => _linkExitPoint; set => _linkExitPoint = value; }
        public PointInfo LeftCurbAtUpNode { get; set; }
        public PointInfo LeftCurbAtDownNode { get; set; }
        public int LinkExitRightCurbeOffset { get; set; }
        public int LinkEntryRightCurbeOffset { get; set; }
        // Stop bar ends and the corners of the node on each side of the leg (the node's corners set the juncture points).
        public PointInfo StopR { get; set; }
        public PointInfo StopL { get; set; }
        public PointInfo RightJuncturePoint { get; set; }
        public PointInfo LeftJuncturePoint { get; set; }
        public bool IsRightConnection { get; set; }
        public bool IsLeftConnection { get; set; }
        public PointInfo[] OutlinePnts { get; } = new PointInfo[OUTLINE_POINTS_NUMBER];
        public StationInfo[] OutlineSIs { get; } = new StationInfo[OUTLINE_POINTS_NUMBER];
        public PointInfo[] LeftSidePnts { get; } = new PointInfo[OUTLINE_POINTS_NUMBER];
        public StationInfo[] LeftSideSIs { get; } = new StationInfo[OUTLINE_POINTS_NUMBER];
        #endregion

        #region Right-turn island (porkchop)
        public bool BuiltOutgoingRTIsland { get; set; }
        public bool ReverseLinkHasIncomingRTI { get; set; }
        public PointInfo RTRadiusCenterPoint { get; set; }
        public int RTOutRightCurbRadius { get; set; }
        public int RTOutLeftCurbRadius { get; set; }
        public PointInfo RTOutStartRightPoint { get; set; }
        public PointInfo RTOutStartLeftPoint { get; set; }
        public PointInfo RTOutFinishRightPoint { get; set; }
        public PointInfo RTOutFinishLeftPoint { get; set; }
        public PointInfo RTOutRoadJuncturePoint { get; set; }
        public PointInfo RTInRightPoint { get; set; }
        public double PorkchopStartAngle { get; set; }
        public double PorkchopMiddleStartAngle { get; set; }
        public double PorkchopEndAngle { get; set; }
        public double PorkchopAngleStretch { get; set; }
        public double PorkchopZcoef { get; set; }
        public int PorkchopStartZ { get; set; }
        // The node path through the outgoing island that the vehicles take (set from the lane's node path when a
        // vehicle turns onto it): where it leads, its length and its ends.
        public int RTIDestNodeId { get; set; }
        public int RTIDestApproachId { get; set; }
        public int RTICurveLength { get; set; }
        public int RTINodePathExitToLaneEntry { get; set; }
        public int RTIRTLaneStopFromLaneEntry { get; set; }
        #endregion

        #region Pedestrians
        public PointInfo[] PedestrianPnts { get; } = new PointInfo[2];
        public int PedestrianPathLength { get; set; }
        public int PedestrianWalkDuration { get; private set; }
        public int[] PedEnterLaneTime { get; } = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
        public int[] PedExitLaneTime { get; } = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
        public int[] PedEnterReverceLaneTime { get; } = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
        public int[] PedExitReverceLaneTime { get; } = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
        #endregion

        private CoreNetwork Net => Approach.mApproachNet as CoreNetwork;

        private ProjectParameters Parameters => Net?.project.ProjectModel?.ProjectParameters;

        // The link that leaves the node on this leg (it ends at the adjacent node), from that node's geometry.
        public LinkGeometry GetReverseLinkGeometry()
        {
            CoreNode node = Owner?.Node;
            CoreNode far = node == null ? null : Net?.NetNode(node.GetAdjacentNodeId(Approach.mApproachId));
            int rev = node?.GetReverseApproachId(Approach.mApproachId) ?? 0;
            // Null when the owner node, the adjacent node or the reverse approach (id 0) is
            // missing.
            return far == null || rev == 0 ? null : far.geometry?.GetLink(rev);
        }

        // Width of the storage pocket on one side: the lane widths of the outer lane groups over the pocket's lanes.
        public int GetLinkStoreWidth(SIM_LeftRightTypeEnum left_right)
        {
            int result = 0;
            // No pocket length means no pocket width, whatever the pocket lane count.
            if (Approach.mStorageLength[(int)left_right] <= 0)
                return 0;
            bool left = left_right == SIM_LeftRightTypeEnum.SIM_LEFT;
            int newsn = left ? LeftStorageLanesNum : RightStorageLanesNum;
            int first = (int)DirectionEnum.LN_U_TURN, last = (int)DirectionEnum.LN_RIGHT_TURN_2;
            for (int k = first; k <= last; k++)
            {
                // The left pocket walks the groups from LN_U_TURN up and the right one from
                // LN_RIGHT_TURN_2 down (first + last - k mirrors the index). Example: one right
                // pocket lane beside a two-lane right-turn group 12 wide gives 12*10*min(2,1) =
                // 120.
                CoreLaneGroup lg = Approach.lngrps[left ? k : first + last - k];
                if (lg != null && lg.mLaneGroupLanesNumber != 0)
                {
                    result += lg.mLaneWidth * 10 * Math.Min(lg.mLaneGroupLanesNumber, newsn);
                    newsn -= lg.mLaneGroupLanesNumber;
                    if (newsn <= 0)
                        break;
                }
            }
            return result;
        }

        // Widths across the link: its lanes, the left-hand lanes, the pockets, the median and the offset.
        public void SetMedian2()
        {
            bool intersection = Owner?.Node is CoreIntersection;
            LeftLanesWidth = 0;
            TotalLanesWidth = 0;
            if (intersection)
            {
                for (DirectionEnum i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_RIGHT_TURN_2; i++)
                {
                    CoreLaneGroup lg = Approach.lngrps[(int)i];
                    if (lg == null)
                        continue;
                    // LeftLanesWidth counts only the groups through LN_RIGHT_TURN, while
                    // TotalLanesWidth counts all of them.
                    if (i <= DirectionEnum.LN_RIGHT_TURN)
                        LeftLanesWidth += lg.mLaneWidth * 10 * lg.mLaneGroupLanesNumber;
                    TotalLanesWidth += lg.mLaneWidth * 10 * lg.mLaneGroupLanesNumber;
                }
            }
            else
                TotalLanesWidth = LinkLanesNumberAtExit * (Net?.DefWidth ?? 12) * 10;
            LeftPocketWidth = GetLinkStoreWidth(SIM_LeftRightTypeEnum.SIM_LEFT);
            RightPocketWidth = GetLinkStoreWidth(SIM_LeftRightTypeEnum.SIM_RIGHT);
            if (GrapHelpUnitUnit.DataIsOverridden(Approach.FMedianWidth))
                MedianWidth = GrapHelpUnitUnit.OverridableToInt(Approach.FMedianWidth) * 10;
            else
                MedianWidth = Approach.CalcMedianWidth() * 10;
            LinkOffset = Approach.mInputLinkOffset * 10;
            LinkGeometry reverse = GetReverseLinkGeometry();
            if (reverse == null)
                return;
            // The reverse link's upstream curb offset reads these values. So SetMedian2 must run
            // here before LeftCurbOffset(SIM_UP_STREAM) or SetMedian3 runs on the reverse link.
            reverse.MedianWidthUp = MedianWidth;
            reverse.LinkOffsetUp = LinkOffset;
        }

        // The right curb offsets at the exit and at the entry (the entry's from the link leaving on the leg).
        public virtual void SetWidth()
        {
            LinkGeometry reverse = GetReverseLinkGeometry();
            // Reads the reverse link's widths, so SetMedian2 must have run on both links first.
            // With no lanes here, the exit curb sits on the far side of the reverse link's left
            // pocket.
            LinkExitRightCurbeOffset = TotalLanesWidth;
            if (TotalLanesWidth == 0 && reverse != null)
                LinkExitRightCurbeOffset = -reverse.LeftPocketWidth;
            LinkEntryRightCurbeOffset = reverse != null ? reverse.TotalLanesWidth - reverse.RightPocketWidth : 0;
        }

        // Offset of the left curb from the node-to-node line at the downstream or the upstream end.
        public virtual int LeftCurbOffset(int down_or_up)
        {
            if (down_or_up == ApproachUnitUnit.SIM_DOWN_STREAM)
                return MedianWidth / 2 + LinkOffset - LeftLanesWidth;
            // The +1 rounds the upstream half up, so the two halves of an odd median add back to
            // it: a median of 35 gives 17 downstream and 18 upstream.
            return (MedianWidthUp + 1) / 2 - LinkOffsetUp - LeftPocketWidth;
        }

        // The left curb's ends: from the upstream node's point to this node's point, offset by the curb offsets.
        public virtual void SetMedian3()
        {
            CoreNode src = Net?.NetNode(Approach.mAppSourceNodeId);
            if (src == null || Owner == null)
                return;
            LineInfo liB = default;
            StationInfo si = default;
            PointInfo pt = default;
            liB.p1 = src.geometry.NodePoint;
            liB.p2 = Owner.NodePoint;
            linecalc6Unit.CalcLineInfo(ref liB);
            // Station 0 is the upstream node and station length is this node; each end takes its
            // own node's z.
            si.station = liB.length;
            si.offset = LeftCurbOffset(ApproachUnitUnit.SIM_DOWN_STREAM);
            linecalc6Unit.StationOffsetToPoint(liB, si, ref pt);
            pt.z = Owner.NodePoint.z;
            LeftCurbAtDownNode = pt;
            si.station = 0;
            si.offset = LeftCurbOffset(ApproachUnitUnit.SIM_UP_STREAM);
            linecalc6Unit.StationOffsetToPoint(liB, si, ref pt);
            pt.z = liB.p1.z;
            LeftCurbAtUpNode = pt;
        }

        public bool LinkIsHorizontal()
        {
            // Only exact z equality counts; any difference makes SetCrosswalk square the stop bar
            // to the curb instead.
            return LeftCurbAtUpNode.z == LeftCurbAtDownNode.z;
        }

        public virtual void GetLinkDraftExitLine(ref LineInfo li)
        {
            li.p1 = LeftCurbAtUpNode;
            li.p2 = LeftCurbAtDownNode;
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public virtual void GetLinkDraftEntryLine(ref LineInfo li) => GetLinkDraftExitLine(ref li);

        public virtual void GetLinkExitLine(ref LineInfo li)
        {
            li.p1 = LinkEntryPoint;
            li.p2 = LinkExitPoint;
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public virtual void GetLinkEntryLine(ref LineInfo li) => GetLinkExitLine(ref li);

        public virtual void GetLaneExitLine(int lane_id, ref LineInfo liB)
        {
            LaneGeometry lane = GetLane(lane_id);
            if (lane == null)
                return;
            liB.p1 = lane.LaneEntryPoint;
            liB.p2 = lane.LaneExitPoint;
            linecalc6Unit.CalcLineInfo(ref liB);
        }

        public virtual void GetLaneEntryLine(int lane_id, ref LineInfo liB) => GetLaneExitLine(lane_id, ref liB);

        // The stop bar, the crosswalk and the distance from the stop bar to the node, from the curbs at the node.
        public virtual void SetCrosswalk()
        {
            LineInfo liA1 = default, exitLine = default, li1 = default, liB = default;
            StationInfo si1 = default, si2 = default, si3 = default;
            PointInfo pt = default;
            int minCurveRad = Parameters?.gMinCurveRad ?? 0;
            CoreNode node = Owner?.Node;
            PointInfo nodePoint = Owner?.NodePoint ?? default;
            // the right curb of this link and the left curb of the link that leaves on the leg, towards the node
            GetLinkDraftExitLine(ref exitLine);
            // The left-curb draft line moved to this link's right curb; li1 below is moved to the
            // reverse link's right curb, on the far side of the road.
            linecalc6Unit.OffsetLine(ref exitLine, LinkExitRightCurbeOffset);
            GetLinkDraftExitLine(ref li1);
            linecalc6Unit.OffsetLine(ref li1, -LinkEntryRightCurbeOffset);
            // With zero road width, the stop bar and the crosswalk collapse onto the juncture
            // points and the link reaches the node.
            if (LinkEntryRightCurbeOffset + LinkExitRightCurbeOffset == 0)
            {
                StopR = RightJuncturePoint;
                StopL = LeftJuncturePoint;
                LinkExitToNode = 0;
                DownRTIToNodeDist = 0;
                PedestrianPnts[0] = LeftJuncturePoint;
                PedestrianPnts[1] = RightJuncturePoint;
                PedestrianPathLength = 0;
                return;
            }
            if (IsRightConnection && !IsLeftConnection)
            {
                // When only the right side connects, the right juncture is placed on this curb
                // level with the left one, so the stop bar stays square to the road.
                linecalc6Unit.PointToStationOffset(li1, LeftJuncturePoint, ref si1);
                si1.offset = 0;
                linecalc6Unit.StationOffsetToPoint(exitLine, si1, ref pt);
                RightJuncturePoint = pt;
            }
            if (!IsRightConnection && IsLeftConnection)
            {
                linecalc6Unit.PointToStationOffset(exitLine, RightJuncturePoint, ref si1);
                si1.offset = 0;
                linecalc6Unit.StationOffsetToPoint(li1, si1, ref pt);
                LeftJuncturePoint = pt;
            }
            if (BuiltOutgoingRTIsland)
            {
                // The curb line is moved to pass through the right juncture point, so the island's
                // corner decides where the curb meets the node.
                linecalc6Unit.PointToStationOffset(exitLine, RightJuncturePoint, ref si1);
                linecalc6Unit.OffsetLine(ref exitLine, si1.offset);
            }
            if (ReverseLinkHasIncomingRTI)
            {
                linecalc6Unit.PointToStationOffset(li1, LeftJuncturePoint, ref si1);
                linecalc6Unit.OffsetLine(ref li1, si1.offset);
            }
            linecalc6Unit.PointToStationOffset(li1, RightJuncturePoint, ref si1);
            // A road narrower than half the minimum curve radius gets no crosswalk, and the stop
            // bar is the juncture line.
            if (si1.offset < minCurveRad / 2)
            {
                PedestrianPnts[0] = LeftJuncturePoint;
                PedestrianPnts[1] = RightJuncturePoint;
                PedestrianPathLength = 0;
                StopR = RightJuncturePoint;
                StopL = LeftJuncturePoint;
            }
            else
            {
                if (LinkIsHorizontal())
                {
                    liB.p1 = LeftJuncturePoint;
                    liB.p2 = RightJuncturePoint;
                }
                else
                {
                    linecalc6Unit.PointToStationOffset(li1, LeftJuncturePoint, ref si3);
                    linecalc6Unit.PointToStationOffset(li1, RightJuncturePoint, ref si2);
                    // Both ends take the smaller station, so the stop bar is square to the curb
                    // and clears both corners.
                    si2.station = si3.station = Math.Min(si2.station, si3.station);
                    linecalc6Unit.StationOffsetToPoint(li1, si3, ref liB.p1);
                    linecalc6Unit.StationOffsetToPoint(li1, si2, ref liB.p2);
                }
                linecalc6Unit.CalcLineInfo(ref liB);
                if (node is CoreIntersection || node is CoreBend)
                    linecalc6Unit.OffsetLine(ref liB, Approach.CWWidth * 10);
                linecalc6Unit.CrossLines(liB, exitLine, ref pt);
                pt.z = nodePoint.z;
                StopR = pt;
                linecalc6Unit.CrossLines(liB, li1, ref pt);
                pt.z = nodePoint.z;
                StopL = pt;
                if (node is CoreIntersection)
                    linecalc6Unit.OffsetLine(ref liB, -Approach.CWWidth * 10 / 3);
                // Pedestrians sit one unit above the curb, except on a curb at z 0.
                int pedZ = LeftCurbAtDownNode.z == 0 ? 0 : LeftCurbAtDownNode.z + 1;
                // The crosswalk ends are inset a quarter of the minimum curve radius from each
                // curb. Each shift is undone right after, because li1 and exitLine are reused for
                // LinkExitToNode below.
                linecalc6Unit.OffsetLine(ref li1, -(minCurveRad / 4));
                linecalc6Unit.CrossLines(liB, li1, ref pt);
                pt.z = pedZ;
                PedestrianPnts[0] = pt;
                linecalc6Unit.OffsetLine(ref li1, minCurveRad / 4);
                linecalc6Unit.OffsetLine(ref exitLine, minCurveRad / 4);
                linecalc6Unit.CrossLines(liB, exitLine, ref pt);
                pt.z = pedZ;
                PedestrianPnts[1] = pt;
                linecalc6Unit.OffsetLine(ref exitLine, -(minCurveRad / 4));
                liA1.p1 = PedestrianPnts[0];
                liA1.p2 = PedestrianPnts[1];
                linecalc6Unit.CalcLineInfo(ref liA1);
                PedestrianPathLength = liA1.length;
            }
            linecalc6Unit.PointToStationOffset(li1, StopL, ref si1);
            // The larger of the two curbs' stop-bar-to-node distances, never negative, so a skewed
            // stop bar clears the node on both sides.
            LinkExitToNode = Math.Max(0, li1.length - si1.station);
            linecalc6Unit.PointToStationOffset(exitLine, StopR, ref si1);
            LinkExitToNode = Math.Max(LinkExitToNode, exitLine.length - si1.station);
            DownRTIToNodeDist = LinkExitToNode;
            // The outgoing island's start and the incoming island's point can lie farther back
            // than the stop bar; DownRTIToNodeDist takes the farthest.
            if (BuiltOutgoingRTIsland)
            {
                linecalc6Unit.PointToStationOffset(exitLine, RTOutStartRightPoint, ref si1);
                DownRTIToNodeDist = Math.Max(DownRTIToNodeDist, exitLine.length - si1.station);
            }
            if (ReverseLinkHasIncomingRTI)
            {
                linecalc6Unit.PointToStationOffset(exitLine, RTInRightPoint, ref si1);
                DownRTIToNodeDist = Math.Max(DownRTIToNodeDist, exitLine.length - si1.station);
            }
        }

        // The link's length between its entry and its exit, and the length entered for it.
        public virtual void CalcInternalDist()
        {
            LineInfo li = default;
            GetLinkDraftExitLine(ref li);
            // Example: a 5000 draft line with setbacks of 300 and 200 gives 4500. This needs
            // NodeToLinkEntry and LinkExitToNode to be set already.
            LinkLength = Math.Max(0, li.length - NodeToLinkEntry - LinkExitToNode);
            // Not clamped, so InputLinkLength goes negative when the setbacks exceed the entered
            // distance.
            InputLinkLength = Approach.InputApproachLinkDistance() * 10 - LinkExitToNode - NodeToLinkEntry;
        }

        public virtual void MakeLinkPath()
        {
            LineInfo li = default;
            StationInfo si = default;
            GetLinkDraftExitLine(ref li);
            si.offset = 0;
            si.station = NodeToLinkEntry;
            linecalc6Unit.StationOffsetToPoint(li, si, ref _linkEntryPoint);
            // Each end keeps the z of its curb end, so the link can climb between nodes.
            _linkEntryPoint.z = li.p1.z;
            si.station = NodeToLinkEntry + LinkLength;
            linecalc6Unit.StationOffsetToPoint(li, si, ref _linkExitPoint);
            _linkExitPoint.z = li.p2.z;
        }

        // One lane's line: offset from the left curb by the lanes to its left and half its own width.
        public void MakeLane(int lane_id, ref int off)
        {
            LaneGeometry lane = GetLane(lane_id);
            if (lane == null)
                return;
            LineInfo liOff = default;
            lane.LaneLength = LinkLength;
            // Lanes are laid from lane 0 outward, each centered half its width past the lanes
            // before it. Widths of 120 and 120 give offsets 60 and 180 and leave off at 240.
            lane.Offset = off + lane.Width / 2;
            GetLinkEntryLine(ref liOff);
            linecalc6Unit.OffsetLine(ref liOff, lane.Offset);
            lane.LaneEntryPoint = liOff.p1;
            GetLinkExitLine(ref liOff);
            linecalc6Unit.OffsetLine(ref liOff, lane.Offset);
            // The entry comes from the start of the shifted entry line and the exit from the end
            // of the shifted exit line.
            lane.LaneExitPoint = liOff.p2;
            off += lane.Width;
        }

        // The link's path and lanes once the curbs and the crosswalks of both ends are known.
        public void MakeLinkLanePaths()
        {
            int off = 0;
            LinkGeometry reverse = GetReverseLinkGeometry();
            // Uses PedestrianPathLength and the juncture points from SetCrosswalk, plus the lane
            // widths, so SetCrosswalk must have run on this link and on the reverse one.
            CalculatePedTimes();
            // This link begins where the reverse link's stop-bar setback ends, so the reverse
            // link's SetCrosswalk must have run first.
            NodeToLinkEntry = reverse?.LinkExitToNode ?? 0;
            UpNodeToRTIDist = reverse?.DownRTIToNodeDist ?? 0;
            CalcInternalDist();
            MakeLinkPath();
            for (int lane_id = 0; lane_id < LinkLanesNumberAtExit; lane_id++)
                MakeLane(lane_id, ref off);
            calcNumMerge();
        }

        // Where a lane meets the start of the node path that leaves it (the stop bar, or the island's start).
        public virtual void GetDestinCurveEntryPoint(int lane_id, bool is_inside, ref LineInfo lane_exit_line,
            ref PointInfo curve_entry_point, ref int lane_exit_to_curve_dist, ref int lane_enter_to_curve_dist, bool is_porkchop)
        {
            StationInfo st = default;
            LineInfo curve_entry_line = default;
            LaneGeometry lane = GetLane(lane_id);
            if (lane == null)
                return;
            GetLaneExitLine(lane_id, ref lane_exit_line);
            lane_exit_line.z1 = LeftCurbAtDownNode.z;
            lane_exit_line.z2 = LeftCurbAtDownNode.z;
            linecalc6Unit.CalcLineInfo(ref lane_exit_line);
            if (is_inside)
                linecalc6Unit.OffsetLine(ref lane_exit_line, -(lane.Width / 2));
            if (is_porkchop)
            {
                linecalc6Unit.PointToStationOffset(lane_exit_line, RTOutStartRightPoint, ref st);
                st.offset = 0;
                linecalc6Unit.StationOffsetToPoint(lane_exit_line, st, ref curve_entry_point);
                // Positive when the curve starts past the lane's exit. Unlike the stop-bar case
                // below, this distance is not clamped and can be negative.
                lane_exit_to_curve_dist = st.station - lane_exit_line.length;
                // Rounded to even: an input length of 4500.5 gives 4500, and a curve starting 80
                // past the exit gives 4580.
                lane_enter_to_curve_dist = (int)Math.Round(InputLinkLength, MidpointRounding.ToEven) + lane_exit_to_curve_dist;
                return;
            }
            // Here the stop bar runs from StopL to StopR.
            curve_entry_line.p1 = StopL;
            curve_entry_line.p2 = StopR;
            linecalc6Unit.CalcLineInfo(ref curve_entry_line);
            linecalc6Unit.CrossLines(lane_exit_line, curve_entry_line, ref curve_entry_point);
            linecalc6Unit.PointToStationOffset(lane_exit_line, curve_entry_point, ref st);
            lane_exit_to_curve_dist = st.station - lane_exit_line.length;
            lane_enter_to_curve_dist = (int)Math.Round(InputLinkLength, MidpointRounding.ToEven) + lane_exit_to_curve_dist;
            // Clamped after lane_enter_to_curve_dist is computed, so that value keeps any negative
            // part.
            if (lane_exit_to_curve_dist < 0)
                lane_exit_to_curve_dist = 0;
        }

        // Where a node path ends on a lane of this link (reversed: from the lane's entry back to the node).
        public virtual void GetSourceCurveExitPoint(int lane_id, bool is_inside, ref LineInfo reversed_lane_entry_line,
            ref PointInfo curve_exit_point, ref int curve_to_lane_entry_dist, LinkGeometry pork_link)
        {
            LineInfo li = default;
            StationInfo si = default;
            LinkGeometry link = GetReverseLinkGeometry();
            LaneGeometry lane = GetLane(lane_id);
            if (link == null || lane == null)
                return;
            GetLaneEntryLine(lane_id, ref reversed_lane_entry_line);
            if (is_inside)
                linecalc6Unit.OffsetLine(ref reversed_lane_entry_line, -lane.Width / 2);
            (reversed_lane_entry_line.p1, reversed_lane_entry_line.p2) = (reversed_lane_entry_line.p2, reversed_lane_entry_line.p1);
            reversed_lane_entry_line.z1 = link.LeftCurbAtDownNode.z;
            reversed_lane_entry_line.z2 = link.LeftCurbAtDownNode.z;
            linecalc6Unit.CalcLineInfo(ref reversed_lane_entry_line);
            if (pork_link != null)
            {
                linecalc6Unit.PointToStationOffset(reversed_lane_entry_line, pork_link.RTOutFinishRightPoint, ref si);
                si.offset = 0;
                linecalc6Unit.StationOffsetToPoint(reversed_lane_entry_line, si, ref curve_exit_point);
                // Not clamped on the island path; the stop-bar path below floors it at 0.
                curve_to_lane_entry_dist = si.station - reversed_lane_entry_line.length;
                return;
            }
            li.p1 = link.StopL;
            li.p2 = link.StopR;
            linecalc6Unit.CalcLineInfo(ref li);
            linecalc6Unit.CrossLines(reversed_lane_entry_line, li, ref curve_exit_point);
            linecalc6Unit.PointToStationOffset(reversed_lane_entry_line, curve_exit_point, ref si);
            curve_to_lane_entry_dist = Math.Max(0, si.station - reversed_lane_entry_line.length);
        }

        // When a pedestrian crossing the leg enters and leaves each lane of this link and of the link leaving on the
        // leg (tenths of a second from the start of the walk).
        public void CalculatePedTimes()
        {
            ProjectParameters p = Parameters;
            // A missing or non-positive speed falls back to 1, so the divisions below are always
            // defined.
            double pedSpeed = p != null && p.gPedSpeed > 0 ? p.gPedSpeed : 1;
            int cwWidth = p?.gCrosswalkStandardWidth ?? 0;
            LinkGeometry on = GetReverseLinkGeometry();
            LineInfo oo = default;
            // At least 1 tenth of a second, even for a zero-length path.
            PedestrianWalkDuration = Math.Max(1, (int)Math.Round(PedestrianPathLength / pedSpeed * 10d, MidpointRounding.ToEven));
            oo.p1 = RightJuncturePoint;
            oo.p2 = LeftJuncturePoint;
            linecalc6Unit.CalcLineInfo(ref oo);
            int ll = oo.length + cwWidth / 2;
            // A zero-length juncture line falls back to 100, so MulDiv never divides by zero.
            if (ll == 0)
                ll = 100;
            // Distance across, scaled from the juncture line to the path and turned into tenths of
            // seconds. With a path of 400, ll of 400, a speed of 4 and 130 across, this gives
            // 130*10/4 = 325.
            int TimeAt(int across) => (int)Math.Round(DelphiFunctions.MulDiv(across, PedestrianPathLength, ll) * 10 / pedSpeed, MidpointRounding.ToEven);
            // The walk starts a quarter of the crosswalk width in.
            int id = cwWidth / 4;
            // Runs from the highest lane id down; the first lane is entered at 0, and each window
            // widens by 10 on both sides. Skipped lanes keep their earlier times and add no width.
            for (int lm = LinkLanesNumberAtExit - 1; lm >= 0; lm--)
            {
                LaneGeometry lane = GetLane(lm);
                if (!lane.LaneIsDown)
                    continue;
                PedEnterLaneTime[lm] = lm == LinkLanesNumberAtExit - 1 ? 0 : TimeAt(id) - 10;
                id += lane.Width;
                PedExitLaneTime[lm] = TimeAt(id) + 10;
            }
            if (on == null)
                return;
            id = cwWidth / 4;
            for (int lm = on.LinkLanesNumberAtExit - 1; lm >= 0; lm--)
            {
                LaneGeometry lane = on.GetLane(lm);
                if (!lane.LaneIsUp)
                    continue;
                // On the reverse link the walk starts at the highest lane below its right pockets.
                PedEnterReverceLaneTime[lm] = lm == on.LinkLanesNumberAtExit - on.RightStorageLanesNum - 1 ? 0 : TimeAt(id) - 10;
                id += lane.Width;
                PedExitReverceLaneTime[lm] = TimeAt(id) + 10;
            }
        }

        // The lanes added on the right of the link by the right turns of the upstream node that merge into it in a
        // lane of their own (the rightmost source approach and its lanes).
        public void calcNumMerge()
        {
            // Reset on each call, so an early return leaves no source and one source lane.
            mMergeRightAdded = 0;
            RightestSourceApproachId = 0;
            RightestSourceLanesNumber = 1;
            CoreNode na = Owner?.Node;
            if (LinkMainLanesNumber <= 1 || na == null)
                return;
            CoreNode n2 = Net?.NetNode(na.GetAdjacentNodeId(Approach.mApproachId));
            int id2 = na.GetReverseApproachId(Approach.mApproachId);
            if (n2 == null || id2 == 0)
                return;
            int rln = 0, naid = 0;
            // Checks approaches LeftApproachByEights(id2, 1..7) of the upstream node for movements
            // into this leg.
            for (int i = 1; i <= 7; i++)
            {
                int id = GrapHelpUnitUnit.LeftApproachByEights(id2, i);
                CoreApproach app = n2.GetApproach(id);
                if (app == null)
                    continue;
                DirectionEnum j = app.FindDirectionToApproach(id2);
                if (j == DirectionEnum.LN_NONE)
                    continue;
                int nums = app.lngrps[(int)j]?.mLaneGroupLanesNumber ?? 0;
                if (nums == 0)
                    continue;
                // Only the first right-turn feeder found becomes the rightest source; every other
                // feeding movement counts toward rln.
                if (j >= DirectionEnum.LN_RIGHT_TURN && j <= DirectionEnum.LN_RIGHT_TURN_2 && naid == 0)
                {
                    naid = id;
                    RightestSourceLanesNumber = nums;
                }
                else
                    rln = Math.Max(rln, nums);
            }
            // With no other movement feeding the link, no rightest source is reported.
            if (rln == 0)
                naid = 0;
            RightestSourceApproachId = naid;
            if (naid == 0)
                return;
            CoreApproach src = n2.GetApproach(naid);
            if (src.LaneGroupIsRightChannel(src.FindDirectionToApproach(id2)))
                mMergeRightAdded = Math.Min(Math.Max(0, src.mRightTurnAddedLanesNumber), RightestSourceLanesNumber);
        }
    }
}
