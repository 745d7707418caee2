using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Geometry
{
    #region Our Notes
    // 0. inbound lane is also named entry lane,is the lane before the entering the intersection.
    // the lane after leaving the intersection is outbound lane or exit lane
    // 1 . the last node path in called NodePath 1, the one before it is called node path 2, etc .
    // 2. CPStarts, EP, ArcStarts and CCCenters of a curve is either in x or y direction, each pay is perpendicular to the previous pair
    // 3. The x or y direction of CPStarts, EP, ArcStarts and CCCenters of a curve are the same across all lanes
    // 4. CP and CMP are perpendicular to the lane lines
    // 5. The lane lines have the same slope across all the lanes.
    // 6. ArcStarts are used for drawing the restriction arc, The last arc start of a node path is CMP
    // 7. BP is only the contact point of node path curve because the lane line calculation is accurate enough
    // 8. The form of CMP before considering cross conflict(final CMP) is like this:
    // XXXX R1--R3
    // Y     /     X: x direction width
    // Y    /      Y: y direction width
    // YY  R2 
    #endregion

    /// <summary>
    /// Geometry of a single lane, owned by a LinkGeometry.
    /// </summary>
    public class LaneGeometry
    {
        /// <summary>
        /// Per-direction arrays are sized by this, so a direction index must lie in 0..6. The
        /// copies from LaneInfo take exactly this many entries.
        /// </summary>
        private const int DirectionCount = 7;

        #region Migrated properties
        /// <summary>
        /// The directions of vehicles can reach from current lane
        /// </summary>
        public SetOf<DirectionEnum> LaneDirectionsSet { get; set; }
        /// <summary>
        /// number that built from entry and exit coincident lines straight line
        /// </summary>
        public int LaneEntryCurvesNumber { get; set; }
        /// <summary>
        /// lane width, 1/10 ft
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// lane offset between An exact lane and it's lane groups
        /// </summary>
        public int Offset { get; set; }
        /// <summary>
        /// the entry distance of  the lane path between cp and cps curve
        /// </summary>
        public int LaneExitToCurveEntryNegativeDist { get; set; }
        /// <summary>
        /// lane length of this lane
        /// </summary>
        public int LaneLength { get; set; }
        /// <summary>
        /// the exit distance of  the lane path between cmp and cpf curve
        /// </summary>
        public int LaneExitToRTICurveEntryDist { get; set; }
        /// <summary>
        /// exit lane storage lanes queue length
        /// </summary>
        public int LaneStorageLength { get; set; }
        /// <summary>
        /// exit lane taper
        /// </summary>
        public int Taper { get; set; }

        private PointInfo _laneEntryPoint;
        private PointInfo _laneExitPoint;

        /// <summary>
        /// lane entry point in the link space before calculation adjustment
        /// </summary>
        public PointInfo LaneEntryPoint { get => _laneEntryPoint; set => _laneEntryPoint = value; }
        /// <summary>
        /// lane  exit point in the link space before calculation adjustment
        /// </summary>
        public PointInfo LaneExitPoint { get => _laneExitPoint; set => _laneExitPoint = value; }

        /// <summary>
        /// down lane refers to the lane in the link side.It has lane entry line and lane line while an up lane only has two lane lines of its link because lane lines will be assigned to down lane of its lower linked link
        /// </summary>
        public bool LaneIsDown { get; set; }
        /// <summary>
        /// up lane refers to the lane in the node side. Its lane lines are under the up lane's lower linked node path
        /// </summary>
        public bool LaneIsUp { get; set; }

        /// <summary>
        /// lane id in the same link,0 based,from most right to most left
        /// </summary>
        public int LaneId { get; set; }
        /// <summary>
        /// the minimum destination lane of down lane in the next connected node or link
        /// </summary>
        public IReadOnlyList<int> MinDestLaneId => _minDestLaneId;
        /// <summary>
        /// The maxmum destination lane of down lane in the next connected node or link.
        /// As a entry lane,the value of y may *not* equal to the id of the destination lane in the next connected node path or link
        /// It is actully the max convexcircle id needed for that lane
        /// As a exit lane.,the value of y may equal to the id of the destination lane's entry lane in the next connected node path or link
        /// </summary>
        public IReadOnlyList<int> MaxDestLaneId => _maxDestLaneId;
        /// <summary>
        /// the index of destination appid of this lane , order by LINK_WAY_BACKWARD_THRU
        /// </summary>
        public IReadOnlyList<int> DestAppId => _destAppId;
        /// <summary>
        /// the index of destination node of this lane , order by LINK_WAY_BACKWARD_THRU
        /// </summary>
        public IReadOnlyList<int> DestNodeId => _destNodeId;

        /// <summary>
        /// The owning link geometry.
        /// </summary>
        public LinkGeometry Owner { get; private set; }
        #endregion

        #region Private fields
        private int[] _minDestLaneId = new int[DirectionCount];
        private int[] _maxDestLaneId = new int[DirectionCount];
        /// <summary>index of destination node id for this lane in this link, indexed by direction</summary>
        public int[] _destNodeId = new int[DirectionCount];
        /// <summary>index of destination appid for this lane in this link, indexed by direction</summary>
        public int[] _destAppId = new int[DirectionCount];

        /// <summary>
        /// An up lane's lower node path since one exit lane can only connect one node path but not in the opposite direction.Node path's lane polylines will determine the draw of end makrings
        /// </summary>
        private NodePathCurveGeometry[] _laneEntryNodePaths = new NodePathCurveGeometry[CommonConstants.gMaxLaneCurveId + 1];
        /// <summary>
        /// The second index is the destination lane 0..SIM_MAX_LANE_ID inclusive, hence the +1.
        /// </summary>
        private int[,] _destCurveIds = new int[DirectionCount, CommonConstants.SIM_MAX_LANE_ID + 1];
        #endregion

        /// <summary>
        /// When a new lane is created, the created lane is the maximum lane of the left side of it or the minimum lane of the right side of it
        /// </summary>
        public LaneGeometry(LinkGeometry owner, LaneInfo laneInfo, int laneId)
        {
            LaneId = laneId;
            LaneDirectionsSet = laneInfo.DirectionSet;
            Owner = owner;

            Offset = 0;
            LaneStorageLength = 0;
            Taper = 0;

            CoreNode node = Owner.Owner.Node;

            // Only intersection approaches with a positive approach id get pocket lengths, tapers,
            // destinations and a lane-group width. Other nodes use the network default width.
            if (node is CoreIntersection && Owner.Approach.mApproachId > 0)
            {
                // Left pockets take the lowest lane ids. Taper grows with the lane id: with two
                // left pockets and mTaper[0] of 10, lane 0 gets 1*10*10/2 = 50 and lane 1 gets 100
                // (tenths).
                if (laneId < Owner.LeftStorageLanesNum)
                {
                    LaneStorageLength = Owner.Approach.mStorageLength[0] * 10;
                    Taper = (int)Math.Round((laneId + 1) * Owner.Approach.mTaper[0] * 10.0 / Owner.LeftStorageLanesNum, MidpointRounding.ToEven);
                }
                // the lane exit lane ids that need to create exit storage lanes, =LinkLanesNumberAtExit - RightStorageLanesNum and above
                if (laneId >= (Owner.LinkLanesNumberAtExit - Owner.RightStorageLanesNum))
                {
                    // This is checked after the left pockets, so a lane in both ranges keeps the
                    // right pocket's values. Taper shrinks toward the outermost lane: with five
                    // lanes, two right pockets and mTaper[1] of 10, lane 3 gets 2*10*10/2 = 100
                    // and lane 4 gets 50.
                    LaneStorageLength = Owner.Approach.mStorageLength[1] * 10;
                    Taper = (int)Math.Round((Owner.LinkLanesNumberAtExit - laneId) * Owner.Approach.mTaper[1] * 10.0 / Owner.RightStorageLanesNum, MidpointRounding.ToEven);
                }
                DirectionEnum mainDirectionRoute = Owner.Approach.FindPrimeDirection();
                // Array.Copy takes DirectionCount entries, so shorter LaneInfo arrays throw here.
                Array.Copy(laneInfo.DestNodeId, _destNodeId, _destNodeId.Length);
                Array.Copy(laneInfo.DestAppId, _destAppId, _destAppId.Length);
                LaneDirectionsSet = laneInfo.DirectionSet;
                // Every lane takes the width of the approach's prime-direction lane group, in
                // tenths, whatever its own movements.
                Width = Owner.Approach.lngrps[(int)mainDirectionRoute].mLaneWidth * 10;
            }
            else
            {
                LaneDirectionsSet = laneInfo.DirectionSet;
                if (node.IsBend())
                {
                    int id = node.FindClassicThruApproachId(Owner.Approach.mApproachId);
                    // Returning here leaves Width at 0, LaneIsDown and LaneIsUp false and the
                    // destination lane ids at 0. The pedestrian-time loops then skip this lane.
                    if (node.GetReverseApproachId(id) == 0)
                        return; // reverse approach id is 0
                }
                Width = ((CoreNetwork)Owner.Approach.mApproachNet).DefWidth * 10;
            }
            LaneEntryCurvesNumber = 0;
            LaneExitToCurveEntryNegativeDist = 0;
            LaneExitToRTICurveEntryDist = 0;
            for (var j = DirectionEnum.LN_U_TURN; (byte)j <= DirectionCount - 1; j++)
            {
                _minDestLaneId[(int)j] = CommonConstants.NO_DESTINATION_LANE_ID;
                _maxDestLaneId[(int)j] = CommonConstants.NO_DESTINATION_LANE_ID;
                _destCurveIds[(int)j, 0] = CommonConstants.NO_DESTINATION_CURVE_ID;
            }
            LaneIsDown = true;
            // A lane with a storage pocket is only a down lane; every other lane is both down and
            // up.
            LaneIsUp = LaneStorageLength == 0;
        }

        public void GetVector(ref LineInfo li)
        {
            li.p1 = LaneEntryPoint;
            li.p2 = LaneExitPoint;
            // The line runs from the lane entry to the lane exit.
            linecalc6Unit.CalcLineInfo(ref li);
        }

        public void GetSBPoint(ref PointInfo pi)
        {
            LineInfo l1 = new LineInfo();
            LineInfo l2 = new LineInfo();

            // work out where the lane center crosses the stop bar by calling crosslines
            GetVector(ref l1);
            // The stop bar runs from StopR to StopL, so the owner's SetCrosswalk must have set
            // them first.
            l2.p1 = Owner.StopR;
            l2.p2 = Owner.StopL;
            linecalc6Unit.CalcLineInfo(ref l2);
            linecalc6Unit.CrossLines(l1, l2, ref pi);
        }

        public void SetMinDestLaneId(int direction, int value)
        {
            if (direction < 0 || direction > _minDestLaneId.Length - 1)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.SetMinDestLaneId", $"Direction out of range {direction}");
                // An out-of-range direction is logged and the stored value stays unchanged.
                return;
            }
            _minDestLaneId[direction] = value;
        }
        public void SetMaxDestLaneId(int direction, int value)
        {
            if (direction < 0 || direction > _maxDestLaneId.Length - 1)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.SetMaxDestLaneId", $"Direction out of range {direction}");
                return;
            }
            _maxDestLaneId[direction] = value;
        }


        public int GetDestCurveId(DirectionEnum direction, int lane)
        {
            if ((byte)direction < 0 || (byte)direction > DirectionCount - 1)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.GetDestCurveId", $"Direction out of range {direction}");
                // A bad argument returns 0, which cannot be told apart from a stored curve id of
                // 0.
                return 0;
            }
            if (lane < 0 || lane > CommonConstants.SIM_MAX_LANE_ID)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.GetDestCurveId", $"Lane out of range {lane}");
                return 0;
            }
            return _destCurveIds[(int)direction, lane];
        }
        public void SetDestCurveId(DirectionEnum direction, int lane, int value)
        {
            if ((byte)direction < 0 || (byte)direction > DirectionCount - 1)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.SetDestCurveId", $"Direction out of range {direction}");
                return;
            }
            if (lane < 0 || lane > CommonConstants.SIM_MAX_LANE_ID)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.SetDestCurveId", $"Lane out of range {lane}");
                return;
            }
            _destCurveIds[(int)direction, lane] = value;
        }

        /// <summary>
        /// preparing to re calculate lane line points
        /// </summary>
        public void ClearCurves()
        {
            int index = 0;
            // Only slots below LaneEntryCurvesNumber are cleared, so that count must cover every
            // slot filled through SetNodePath.
            while (index <= LaneEntryCurvesNumber - 1)
                _laneEntryNodePaths[index++] = null;
            LaneEntryCurvesNumber = 0;
        }

        public NodePathCurveGeometry GetNodePath(int index)
        {
            // Valid indexes are 0..gMaxLaneCurveId inclusive; the array has one more slot than the
            // constant.
            if (index < 0 || index > CommonConstants.gMaxLaneCurveId)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.GetNodePath", $"Index out of range {index}");
                return null;
            }
            return _laneEntryNodePaths[index];
        }
        public void SetNodePath(int index, NodePathCurveGeometry value)
        {
            if (index < 0 || index > CommonConstants.gMaxLaneCurveId)
            {
                ((CoreNetwork)Owner.Approach.mApproachNet).project.ProjectModel.ErrorLog.AddError("LaneGeometry.SetNodePath", $"Index out of range {index}");
                return;
            }
            _laneEntryNodePaths[index] = value;
        }
    }
}
