/*
 * Declares the network-wide model: calculation parameters such as gaps, follow-up times and heavy
 * vehicle factors, per-edition HCM settings with a getter and an Update method for each, node
 * lookup and id changes, transactions and undo, scenarios, detector templates, file loading, and
 * writing of reserved and TIA files. Nodes are addressed by int id through NetNode, setNode,
 * GetApprch and the node change methods.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreNetwork
    {
        /// <summary>
        /// Apart from DetTemp, a bool, these properties are floats with getters and setters;
        /// InfluenceCircle alone is read-only and an int.
        /// </summary>
        float CritGapDiff { get; set; }

        float CritMergeDiff { get; set; }

        bool DetTemp { get; set; }

        float FUTimeDiff { get; set; }

        float FUTimeDiffShared { get; set; }

        float HV_Coeff { get; set; }

        float HVEqFact { get; set; }

        int InfluenceCircle { get; }

        float StThreshDiff { get; set; }

        void Accept(NetworkVisitorBase netVisitor);

        void AddedNode(int nde);

        CoreDetectTemplate AddTemplate(string str, CoreLaneGroup lnGrp);

        void AddToNetworkCurChanges(SetOf<NetworkChangeEnumsSetEnum> change_flags);

        bool AreMOEsValid();

        /// <summary>
        /// Source comes first and owner second here, the reverse of ICoreApproach.Assign and
        /// ICoreLaneGroup.Assign.
        /// </summary>
        void Assign(IBaseClass src, IBaseClass own);

        /// <summary>
        /// BeginTrans takes whether to record undo, while EndTrans takes a set of EFlagsEnum
        /// values, so the start and end options of a transaction are chosen separately.
        /// </summary>
        void BeginTrans(bool bRecordUndo);

        string BitmapFilename();
        CoreNode BuildNode(eObjType ot, int id);
        void CalcNetMOEs(int i);

        /// <summary>
        /// New id comes first and old id second, while SaveNodeIdChangeForUndo takes old then new;
        /// swapping the two ints still compiles, so check the order at each call.
        /// </summary>
        void ChangeNetNodeId(int new_id, int old_id, bool saveForUndo = true);

        void clear();
        void CopyFrom(CoreNetwork src);

        /// <summary>
        /// Creates the default network object and initialize its values with the ini default values. This object will be used as the 
        /// default object for newly created networks
        /// </summary>
        ISimSettings CreateDefaultIniFileObject();

        /// <summary>
        /// Creates a fcd file
        /// </summary>
        void CreateReservedFIle(string filepath);

        void CreateTIAFIle(string filepath);

        void DeletingNode(int nde);

        void DisableTimeTracker(bool do_disable);

        CoreNetwork Duplicate(IBaseClass own);

        string EndMarker();

        void EndTrans(SetOf<EFlagsEnum> endFlags);

        /// <summary>
        /// approach_id is ref, so the caller must pass an assigned int and may find it changed
        /// after the call.
        /// </summary>
        CoreNode FindBendFirstIntersection(int node_id, ref int approach_id);

        void FindExts();

        int FindMaster(int cycle);

        int FindTemplate(string str);

        /// <summary>
        /// FormatDist turns an int distance into a string, and GetDist maps a string back to an
        /// int.
        /// </summary>
        string FormatDist(int dis);

        CoreApproach GetApprch(int nde, int d);

        /// <summary>
        /// Calculates the average length for a vehicle (in meter) in the simulation as per the combination of pax cars and heavy vehicles volumes
        /// </summary>
        /// <param name="pctHV">Percentage of heavy vehicles</param>
        /// <returns>Average length of all vehicles [Meter]</returns>
        float GetAvgVehicleLength(float pctHV);

        float GetCriticalGap();

        /// <summary>
        /// Gets the CriticalMergeGap for the HCM2010 calculations
        /// </summary>
        float GetCriticalMergeGap();

        string GetCurrentFileName(string filepath);

        string GetCurrentReservedFileName(string filepath);

        int GetDist(string dis);

        int GetFirstUnusedNodeID();

        float GetFollowUpTime();

        float GetFollowUpTime_Shared();

        float GetHCM2010AccelerationRate();

        float GetHCM2010DecelerationRate();

        float GetHCM2010DistBetweenStoredVeh();

        /// <summary>
        /// Iteration counts are short in every edition, while the acceleration, deceleration and
        /// stored vehicle distance values are float.
        /// </summary>
        short GetHCM2010IterationNumber();

        float GetHCM6thAccelerationRate();

        float GetHCM6thDecelerationRate();

        float GetHCM6thDistBetweenStoredVeh();

        short GetHCM6thIterationNumber();

        float GetHCM7thAccelerationRate();

        float GetHCM7thDecelerationRate();

        float GetHCM7thDistBetweenStoredVeh();

        short GetHCM7thIterationNumber();

        float GetLeftTurnEquivalencyFactor();

        float GetPassengerCarEquivalent();

        int GetQueueLengthPercentile();

        float GetRightTurnEquivalencyFactor();

        float GetStopThresholdSpeed();

        int GetStoredHeavyVehicleLength();

        /// <summary>
        /// The overloads differ by argument type: an int argument such as 5 binds to the
        /// float-returning overload, while a float such as 5f binds to the double one, since float
        /// widens to double but not to int.
        /// </summary>
        double HeavyVehAdjustmentFactor(double hv_percent);

        float HeavyVehAdjustmentFactor(int hv_percent);

        bool IsIntInScope(int i, string curZone, int curI);

        bool IsSimTraffic();

        void ListArterials(TStrings lst);

        int LoadFile(string fname);

        int MetDec();

        int MetricAdjust(int dis);

        int MetricCoeff();

        CoreNode NetNode(int node_id);

        void NextScenario();

        bool NodeInZone(int node_id, string curZone);

        eObjType objectType();

        void PreviousScenario();

        void SaveCommonSettings();

        void SaveForUndo(int nde);

        /// <summary>
        /// Old id comes first and new id second, the reverse of ChangeNetNodeId.
        /// </summary>
        void SaveNodeIdChangeForUndo(int oldId, int newId);

        void setNode(int nde, CoreNode node);

        /// <summary>
        /// Copies the passed template to the network detector template object
        /// </summary>
        /// <param name="temp">Template to be copied as the network detector template</param>
        void SetTemplate(CoreDetectTemplate temp);

        bool TooManyIntersectionsForLight();

        void UndoAddInt(int nde, bool bAdd);

        void UpdateCriticalGap(float critical_gap);

        /// <summary>
        /// Takes a double while GetCriticalMergeGap returns float, so a value read and written back
        /// widens without a cast.
        /// </summary>
        void UpdateCriticalMergeGap(double merge_gap);

        void UpdateFollowUpTime(float follow_up_time);

        void UpdateFollowUpTime_Shared(float follow_up_time_shared);

        void UpdateGeometry(bool errorCheck);

        void UpdateGeometryPartial();

        void UpdateHCM2010AccelerationRate(float accel);

        void UpdateHCM2010DecelerationRate(float decel);

        void UpdateHCM2010DistBetweenStoredVeh(float dist);

        void UpdateHCM2010IterationNumber(short iterations);

        void UpdateHCM6thAccelerationRate(float accel);

        void UpdateHCM6thDecelerationRate(float decel);

        void UpdateHCM6thDistBetweenStoredVeh(float dist);

        void UpdateHCM6thIterationNumber(short iterations);

        void UpdateHCM7thAccelerationRate(float accel);

        void UpdateHCM7thDecelerationRate(float decel);

        void UpdateHCM7thDistBetweenStoredVeh(float dist);

        void UpdateHCM7thIterationNumber(short iterations);

        void UpdateLeftTurnEquivalencyFactor(float left_turn_factor);

        void UpdatePassengerCarEquivalent(float heavy_veh_factor);

        void UpdateQueueLengthPercentile(int queue_length_percentile);

        void UpdateRightTurnEquivalencyFactor(float right_turn_factor);

        void UpdateStopThresholdSpeed(float stop_threshold_speed);

        void UpdateStoredHeavyVehicleLength(int heavy_veh_length);

        /// <summary>
        /// WriteToReservedFile takes one line per call, while WriteToTIAFile takes a list of lines;
        /// both take the target path last.
        /// </summary>
        void WriteToReservedFile(string nextLine, string filepath);

        void WriteToTIAFile(System.Collections.Generic.List<string> aLinesToBeWritten, string filepath);
    }
}
