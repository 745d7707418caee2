/*
 * Declares the operations of a lane group within a CoreApproach: volumes with chosen adjustments,
 * saturation flow rates, lost and travel times, lane utilization, phase assignment by
 * SIM_ProtPermPhaseType, detector setup from templates, unit conversion and copying. Copying takes
 * the owning CoreApproach, and LaneGroupApproach, GetNode and LaneGroupNetwork return related
 * objects.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreLaneGroup
    {
        void Accept(NetworkVisitorBase netVisitor);

        void AdjustLeadTrailDetectPositions();

        bool AllowQuick(CoreLaneGroup lg2);
        /// <summary>
        /// Owner comes first and source second, matching ICoreApproach.Assign.
        /// </summary>
        void Assign(CoreApproach own, CoreLaneGroup src);

        int CalcLaneUtilFactor();

        void ChangeLaneGroupDirection(DirectionEnum direction);

        int CheckSum();

        void clear();

        void clearDetectors(int @new);

        void ConvertUnits(double fact, double speedFact);

        int CrossTravelTIme();

        CoreLaneGroup Duplicate(CoreApproach own);

        string EndMarker();

        int GetExtEffGreenTimes();
        double GetLaneUtilFactor();

        /// <summary>
        /// Both volume getters take a SetOf&lt;sVolAdjustsEnum&gt;, so the caller names which
        /// adjustments apply on each call.
        /// </summary>
        int GetLGVolSpec(SetOf<sVolAdjustsEnum> adjs);

        int GetLostTime10();

        IBaseClass GetNode();

        int GetPeakHourFactor();

        int GetSatFlowRatePerm();

        int GetSatFlowRateProt();

        int GetSatFlowRateRTOR();

        int GetVolSpec(SetOf<sVolAdjustsEnum> adjs);

        int GetYelRed();

        bool HasPhase(int phase_id, SIM_ProtPermPhaseType prot_perm);

        /// <summary>
        /// Compares the total lane group volume against the number of right lane volume of the current lane group and returns false only if the whole volume is in the right lanes
        /// </summary>
        bool IsExtendDefault();

        bool IsFree();

        bool IsUnsigVolumeApplicable();

        CoreApproach LaneGroupApproach();

        IBaseClass LaneGroupNetwork();
        /// <summary>
        /// The lane group is passed by ref, so the method may replace the caller's reference as
        /// well as read it; laneGrpVolR has the same shape.
        /// </summary>
        int laneGrpVolL(ref CoreLaneGroup lngrp);

        int laneGrpVolR(ref CoreLaneGroup lngrp);

        int MaxTravelTIme();

        eObjType objectType();

        /// <summary>
        /// pos defaults to 0, and SetPhaseId takes the same prot_perm and pos, so a read and a
        /// write address the same entry only when both pass equal values.
        /// </summary>
        int PhaseId(SIM_ProtPermPhaseType prot_perm, int pos = 0);

        bool PossibleTurnOnRed();

        /// <summary>
        /// The argument is typed object, so any value compiles and its expected type is known only
        /// to the implementation.
        /// </summary>
        void RemoveInactivePhases(object tp);

        void SetData(int dat, eLGItem itm);
        void SetDataDetectType(int n, int ldata);

        void setDetectFromOld();
        
        void SetDetectsFromTemplate(CoreDetectTemplate tmp);

        void SetExtendPhases();
        void SetPhaseId(int phase_id, SIM_ProtPermPhaseType prot_perm, int pos = 0);

        /// <summary>
        /// Takes two phase arrays plus a flag that defaults to false, so two-argument calls leave
        /// is_flashing_yellow_arrow false.
        /// </summary>
        void SetPhases(int[] temp_phase_block, int[] perm_phase_block, bool is_flashing_yellow_arrow = false);

        /// <summary>
        /// Unlike SetDetectsFromTemplate, which takes the template by value, this takes it by ref,
        /// so the method may replace the caller's template variable.
        /// </summary>
        void SetTemplateDetects(ref CoreDetectTemplate tmp);

        int TotalAssignedLGVolume();

        void UpdateLaneUtilFactor();

        void UpdateToVer7();
    }
}
