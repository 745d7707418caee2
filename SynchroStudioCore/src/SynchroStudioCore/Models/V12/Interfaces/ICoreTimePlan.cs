/*
 * Declares the timing-plan contract: phases looked up by integer id, per-phase lagging and recall,
 * flashing-yellow-arrow settings per approach and lane-group direction, ring and barrier updates,
 * coordination mode, and a list of referencing nodes kept through AddRef and RemoveRef.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System.Collections.Generic;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreTimePlan
    {
        void Accept(NetworkVisitorBase netVisitor);
        void AddRef(int node);
        void AddToTimePlanChanges(SetOf<ChangeEnumsSetEnum> changes_set);
        bool AllowQuick(CoreTimePlan tp2);
        void Assign(IBaseClass own, IBaseClass src);
        void ChangeNodeNumber(int @new, int old);
        void clear();
        CoreTimePlan Duplicate(IBaseClass own);
        string EndMarker();
        bool FlashingYellowArrowAllowed(DirectionEnum direction);
        eCoordinationMode GetCoordinationMode();
        CorePhase GetCPhaseObject(int phaseId);
        int GetFirstPhase();
        int GetFirstPhaseOffset();
        bool GetFlashingYellowArrow(int approach_id, DirectionEnum direction);
        bool GetLagging(int p);
        /// <summary>
        /// lst is created by the caller; the method returns void, so any lane groups can come back
        /// only through that list.
        /// </summary>
        void GetLGList(int p, List<CoreLaneGroup> lst, SetOf<sPhaseTypeEnum> typ);
        int GetMaxRing();
        int GetOffsetRefPhase();
        SIM_RecallTypeEnum GetRecall(int phase_id);
        IBaseClass GetTimePlanNet();
        int GetTimePlanOffset();
        bool IsIntCompatCycle(int c);
        bool iSNodePart(int id);
        /// <summary>
        /// Returns a CoreTimePlan for the given node id, and callers should keep the returned
        /// reference because the signature does not say whether it is this instance.
        /// </summary>
        CoreTimePlan MakeUnique(int nodeId);
        eObjType objectType();
        bool PedPhaseConflict(int phase_id, int nde, int link_id, bool bRightConf);
        /// <summary>
        /// nd is a ref parameter that can be written alongside the returned string, so it must be
        /// assigned before the call.
        /// </summary>
        string PhaseStr(int p, ref int nd);
        void RemoveRef(int node);
        void saveForUndo();
        ControlTypeEnum ScanControlType();
        void SetCoordinationmode(eCoordinationMode CoordMode);
        /// <summary>
        /// new_flashing_arrow is a ref integer that can be written alongside the bool value being
        /// set.
        /// </summary>
        void SetFlashingYellowArrow(int approach_id, DirectionEnum direction, bool value, ref int new_flashing_arrow);
        void SetLagging(int p, bool bLag);
        /// <summary>
        /// A single pedestrian-hold mode is paired with a whole array of phase ids.
        /// </summary>
        void SetPedHoldPhases(SIM_PedHoldEnum ped_hold, int[] phs);
        void SetPhaseControls(bool is_soft);
        void SetRefPhases(int[] phases);
        void SetTimePlan(TimePlanInput tpi);
        int SwappedPositionPhaseId(int phase_id);
        void SwapPhasePosition(int p);
        bool TimePlanControlTypeIsActuated();
        void UpdatetoVer6();
        void UpdRingBarrs();
    }
}
