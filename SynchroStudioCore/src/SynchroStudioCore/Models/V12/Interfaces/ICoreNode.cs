/*
 * Declares what a network node exposes: approach and lane-group lookups keyed by an integer
 * approach id (often named d), with a DirectionEnum picking the lane group; edits to neighbouring
 * node ids; staged recalculation; and pedestrian timing for three HCM editions (2010, 6th, 7th),
 * each with a Get, Set and Perform member. Several members take or return the concrete CoreNode,
 * CoreApproach, CoreLaneGroup and CoreTimePlan classes rather than interfaces, so implementers are
 * tied to those types. ICoreSignal and ICoreUnsig repeat some of these signatures without
 * inheriting this interface.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreNode
    {
        /// <summary>
        /// Both arrays have public setters, so a caller can replace the whole array, including with
        /// null; nothing here fixes their length.
        /// </summary>
        int[] CircleExitLanesNumber { get; set; }
        int[] IdleExitRightLanes { get; set; }

        void Accept(NetworkVisitorBase netVisitor);
        /// <summary>
        /// Only from_node_id is required; a one-argument call passes to_node_id as 0 and set_lanes
        /// as false.
        /// </summary>
        void AddApproachFromNode(int from_node_id, int to_node_id = 0, bool set_lanes = false);
        void AddToNodeCurrentChanges(SetOf<ChangeEnumsSetEnum> dir);
        bool AllowQuick(CoreNode @int);
        void Assign(IBaseClass own, IBaseClass src);
        string BeginMarker();
        void CalcRoundaboutExitLanes();
        void ChangeAdjacentNode(int old_node_id, int new_node_id);
        /// <summary>
        /// The argument order is new then old, the reverse of ChangeAdjacentNode just above; both
        /// are int, so a swapped call still compiles.
        /// </summary>
        void ChangeNodeId(int new_id, int old_id);
        void CheckLinks();
        int CheckSum();
        void clear();
        void Convert(IBaseClass own, IBaseClass src);
        void ConvertUnits(bool bToMetric);
        CoreNode Duplicate(IBaseClass own);
        string EndMarker();
        void ExchangeApproachesByAzimuth();
        int FindApproachIdFromNode(int node_id);
        int FindClassicThruApproachId(int enter_approach_id);
        int FindNeighborApproachId(int approach_id, SIM_LeftRightTypeEnum to_left_right);
        /// <summary>
        /// Besides the int result, reverse_approach_id is written back through ref, so C# requires
        /// the caller's variable to be assigned before the call.
        /// </summary>
        int FindNextIntersection(int approach_id, ref int reverse_approach_id, bool bUnsigOK);
        int GetAdjacentNodeId(int approach_id);
        CoreApproach GetApproach(int d);
        string GetApproachName(int d);
        DirectionEnum GetArterialDirection(int d, string arterial_name);
        DirectionEnum GetArterialDirectionWithVolume(int d, string arterial_name);
        int GetArterialThruNodeAppId(int app_id, string name);
        ControlTypeEnum GetControlType();
        float GetHCM2010TWSCPedClearanceTime();
        float GetHCM2010TWSCPedWalkSpeed();
        float GetHCM6thTWSCPedClearanceTime();
        float GetHCM6thTWSCPedWalkSpeed();
        float GetHCM7thTWSCPedClearanceTime();
        float GetHCM7thTWSCPedWalkSpeed();
        string GetIntName(bool bDisp);
        string GetIntNameEx(bool bNodeNumber);
        int GetIntType(CoreNode Nd);
        int GetLanes(int d, DirectionEnum lg);
        CoreLaneGroup GetLG(int d, DirectionEnum lg);
        int GetLinkMainLanesNumber(int d, bool bRaw = false);
        int GetMovementPhaseId(SIM_MainStreetOrientationEnum orientation, int approach_id, SIM_MovementEnum movement);
        IBaseClass GetNodeNet();
        int GetReverseApproachId(int d);
        int GetSpeedEx(int d, bool bUnsigOK);
        int GetTemplateMovementPhaseId(SIM_MainStreetOrientationEnum orientation, int approach_id, SIM_MovementEnum movement);
        /// <summary>
        /// dist is a ref parameter that can carry a second value back next to the int result, and
        /// it must be definitely assigned before the call.
        /// </summary>
        int GetTimeDistEx(int d, ref int dist, bool bUnsigOK);
        CoreTimePlan GetTimePlan();
        /// <summary>
        /// Four ref parameters can return a node, an approach id, a lane-group direction and an
        /// integer besides the int result, and each must be assigned before calling.
        /// </summary>
        int GetUpstreamLanesEx(int d, ref CoreNode intMax, ref int dMax, ref DirectionEnum lgMax, ref int lnAdj);
        bool IsBend();
        bool IsIntersection();
        bool IsIntersectionOrBend();
        /// <summary>
        /// dirs is passed by ref, so the implementation may replace the caller's array reference,
        /// not only its elements.
        /// </summary>
        void MapDataDirs(ref int[] dirs);
        /// <summary>
        /// mergeMessages is a caller-supplied list passed alongside the bool result, the options
        /// set and the chosen approach id.
        /// </summary>
        bool mergeInt(CoreNode int2, SetOf<sMergeOptionsEnum> opts, System.Collections.Generic.List<SynchroStudioCore.Synchro.Models.NetworkMergeMessageModel> mergeMessages, int selectedApproachId);
        void MoveBy(PointInfo pi1, PointInfo pi2);
        int NextCcwApproachId(int app_id);
        int NextCwApproachId(int app_id);
        string NodeZoneName();
        int NumberOfNotNilApproaches();
        eObjType objectType();
        void PerformHCM2010_TWSC_PedestrianAnalysis();
        void PerformHCM6th_TWSC_PedestrianAnalysis();
        void PerformHCM7th_TWSC_PedestrianAnalysis();
        void RecalcStage1(int stage);
        void RecalcStage2(int stage);
        void RecalcUnsig();
        void RemoveApproachFromNode(int old_node_id);
        CoreLaneGroup ReverseLaneGroup(int d, DirectionEnum lg);
        void SaveForUndo();
        void SetApprch(int d, CoreApproach apprch);
        /// <summary>
        /// aUserChanged defaults to true on all six HCM pedestrian setters, so a caller must pass
        /// false explicitly to turn that flag off.
        /// </summary>
        void SetHCM2010TWSCPedClearanceTime(float aPedClearanceTime, bool aUserChanged = true);
        void SetHCM2010TWSCPedWalkSpeed(float aPedWalkSpeed, bool aUserChanged = true);
        void SetHCM6thTWSCPedClearanceTime(float aPedClearanceTime, bool aUserChanged = true);
        void SetHCM6thTWSCPedWalkSpeed(float aPedWalkSpeed, bool aUserChanged = true);
        void SetHCM7thTWSCPedClearanceTime(float aPedClearanceTime, bool aUserChanged = true);
        void SetHCM7thTWSCPedWalkSpeed(float aPedWalkSpeed, bool aUserChanged = true);
        void SetNodeData(int dat, SIM_DataTypeEnum itm);
        void SetNodeId(int new_id);
        void SetReverseApproachFromNode(int node_id, int reverse_approach_id);
        int StringSizeOf();
        void UpdatetoVer7();
    }
}
