/*
 * Supplies boolean predicates for the HCM6th vehicle property form, each reading the approach,
 * direction, lane group, turn type, phase or signal node exposed by the presenter given to the
 * constructor. The handler keeps no state of its own, so each call re-reads the presenter and
 * reflects the current model. Each name states a disabling case, and the method returns true in
 * the opposite case. Most return false when the presenter or its lane group is missing;
 * PhaseValueValid returns true instead. Several share the movement-index lookup against the
 * project's HCM6th signal node data, tested against HCM_NOT_DEFINED.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using System;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    /// <summary>
    /// Summary description for HCM6thVehicleEventHandler.
    /// </summary>
    public partial class HCM6thVehicleEventHandler : PropFormEventHandler
    {
        // ************************************************************
        // **** Properties ********************************************
        // ************************************************************
        /// <summary>
        /// Gets the Presenter.
        /// </summary>
        /// <value>The Presenter.</value>
        private HCM6thVehiclePresenter Presenter
        {
            get
            {
                // Casts the base-class presenter; a null presenter gives null, which every method
                // checks before use.
                return (HCM6thVehiclePresenter)_presenter;
            }
        }


        // ************************************************************
        // **** Constructors ******************************************
        // ************************************************************
        /// <summary>
        /// Initializes a new instance of the HCM6thVehicleEventHandler class.
        /// </summary>
        public HCM6thVehicleEventHandler(HCM6thVehiclePresenter presenter)
            : base(presenter)
        {
        }


        public bool DisableIfProhibTurnType()
        {
            // Only the presenter is checked here, not its lane group or signal node.
            if (Presenter != null)
            {
                // PROHIB? 
                if (this.Presenter.SignalNode.GetLaneGroupTurnType(this.Presenter.ApproachId, this.Presenter.Direction) != SIM_TurnTypeEnum.PROHIB_TURN_TYPE)
                {
                    // True means the lane group's turn type is anything other than prohibited.
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfProtOrSplitTurnTypeAndNotLeft()
        {
            // The comparison relies on the declared order of DirectionEnum, so only directions
            // declared up to LN_LEFT_TURN are examined; later directions fall through to false.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Direction <= DirectionEnum.LN_LEFT_TURN)
            {

                //if not empty string and not protected string and not split string
                string text = GrapHelpUnitUnit.TURN_TYPE_STRINGS[Presenter.TurnType];
                // A turn type whose label is empty, "Prot" or "Split" gives false; any other label
                // gives true.
                if (text != string.Empty && text != "Prot" && text != "Split")
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNotPhaseable()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // PHASABLE? 
                if (Presenter.Approach.IsPhaseable(Presenter.Direction))
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNoPrimePhase()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // Get Prime Phase[Main]:
                SynLaneGroup primeLaneGroupRef = null;
                // These locals only receive the ref outputs of GetPrimePhaseId; their starting
                // values are overwritten or ignored.
                int[,] primePhase = new int[2, 4];
                SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool tPhaseValid = false;
                int main_PhaseId = this.Presenter.SignalNode.GetPrimePhaseId(
                    this.Presenter.ApproachId, this.Presenter.Direction, ref primeLaneGroupRef, ref primePhase,
                    ref primePhaseType, ref tPhaseValid);
                CorePhase main_Phase = null;
                // The phase object is looked up only when the prime phase is reported valid and
                // its id is positive, so an id of 0 leaves main_Phase null.
                if (tPhaseValid && main_PhaseId > 0)
                {
                    main_Phase = this.Presenter.Node.GetTimePlan().GetCPhaseObject(main_PhaseId);
                }

                // If There is NO Prime Phase, disable the field...
                if ((main_Phase != null) &&
                    (Presenter.ApproachId != 0) &&
                    (this.Presenter.Node.GetTimePlan().timePlanScenario.mTimePlanPhases[Presenter.ApproachId] != null))
                {
                    // True needs all three: a prime phase found, a nonzero approach id, and a
                    // time-plan phase entry indexed by that approach id.
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNoPhase()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // PHASE NOT NULL?
                CorePhase phaseObject = Presenter.GetPhaseObject();
                // True whenever the presenter resolves a phase for this lane group, whatever kind
                // of phase it is.
                if (phaseObject != null)
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNotPedestrianPhase()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                CorePhase phaseObject = Presenter.GetPhaseObject();
                // Unlike DisableIfNoPhase, the phase must also be flagged as pedestrian.
                if (phaseObject != null && phaseObject.mIsPedestrianPhase)
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNoMovementIndex()
        {
            if (Presenter != null && Presenter.LaneGroup != null &&
                HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex
                (Presenter.Network.project.ProjectModel.HCM6thSignalNodeData, Presenter.LaneGroup).CompareTo(HCM_CommonConstantsBase.HCM_NOT_DEFINED) != 0)
            {
                // True means a movement index is defined for the lane group; an undefined index
                // gives false.
                return true;
            }
            return false;
        }
        public bool DisableIfNotPedestrianPhaseAndMovementIndex()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                CorePhase phaseObject = Presenter.GetPhaseObject();
                int movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM6thSignalNodeData, Presenter.LaneGroup);
                // Both tests from DisableIfNotPedestrianPhase and DisableIfNoMovementIndex must
                // pass; the movement index is looked up even when there is no phase.
                if (phaseObject != null && phaseObject.mIsPedestrianPhase &&
                    movementIndex.CompareTo(HCM_CommonConstantsBase.HCM_NOT_DEFINED) != 0)
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfZeroLanesOrUTurn()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // A U-turn lane group gives false even when it has lanes, and zero lanes gives
                // false for any direction.
                if (Presenter.Direction != DirectionEnum.LN_U_TURN && Presenter.LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfZeroOrOneLanes()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // A single-lane group gives false; two or more lanes give true.
                if (Presenter.LaneGroup.mLaneGroupLanesNumber > 1)
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNotRightmostDirection()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.IsLaneGroupRightMost())
            {
                return true;
            }
            return false;
        }
        public bool DisableIfNotPrimeAndNoWorkzone()
        {
            if (Presenter != null && Presenter.LaneGroup != null
                && Presenter.Approach.FindPrimeDirection() == Presenter.Direction
                && Presenter.Approach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
            {
                return true;
            }
            return false;
        }
        public bool DisableIfNotUnsigVolumeApplicable()
        {
            // True only when the lane group reports unsignalized volume as applicable.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.LaneGroup.IsUnsigVolumeApplicable())
            {
                return true;
            }
            return false;
        }
        public bool DisableIfUnsigVolumeApplicableAndNoMovementIndex()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                int movementIndex = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex
                    (Presenter.Network.project.ProjectModel.HCM6thSignalNodeData, Presenter.LaneGroup);
                // The reverse of the next method's first test: true needs unsignalized volume not
                // applicable plus a defined movement index.
                if (!Presenter.LaneGroup.IsUnsigVolumeApplicable() && movementIndex.CompareTo
                    (HCM_CommonConstantsBase.HCM_NOT_DEFINED) != 0)
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNotUnsigVolumeApplicableAndChooseToInclude()
        {
            // Both the applicability test and the user's include choice must hold for true.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.LaneGroup.IsUnsigVolumeApplicable()
                && Presenter.LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
            {
                return true;
            }
            return false;
        }
        public bool DisableIfNotUnsigAndMovementIndexAndChooseToInclude()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                /* 1. If Unsignalized volume applies to the lane group and the user HAS NOT 
                 * selected to include unsignalized volumes, the default state is disabled.
                 */
                if (Presenter.LaneGroup.IsUnsigVolumeApplicable()
                    && !Presenter.LaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                {
                    // Returning here skips the movement-index lookup entirely.
                    return false;
                }

                // 2) Once ALL THE ABOVE condition are satisfied => 
                if (HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM6thSignalNodeData, Presenter.LaneGroup)
                    .CompareTo(HCM_CommonConstantsBase.HCM_NOT_DEFINED) != 0)
                {
                    // Reached when unsignalized volume is not applicable, or it is applicable and
                    // included; the result then depends only on the movement index.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This function is used to disable controls IF the lane group is NOT the prime phase 
        /// and the movement index has NOT been defined.
        /// </summary>
        public bool DisableIfNotPrimeAndNoMovementIndex()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // True needs this lane group's direction to be the approach's prime direction and
                // a defined movement index; a non-prime direction gives false without the lookup.
                if (Presenter.Approach.FindPrimeDirection() == Presenter.Direction
                    && (HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM6thSignalNodeData, Presenter.LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED))
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNotSignalOrProhibTurn()
        {
            // Approach ids above 9 give false here; the turn type is read with the lane group's
            // own approach id and direction rather than the presenter's.
            if (Presenter != null && Presenter.SignalNode != null && Presenter.ApproachId <= 9 && Presenter.LaneGroup != null &&
                Presenter.SignalNode.GetLaneGroupTurnType(Presenter.LaneGroup.mLaneGroupApproachId, Presenter.LaneGroup.mLaneGroupDirection) != SIM_TurnTypeEnum.PROHIB_TURN_TYPE)
            {
                return true;
            }
            return false;
        }
        public bool DisableIfNotPhasableAndNotPedApp()
        {
            if (Presenter != null && Presenter.SignalNode != null)
            {
                /*
                    1. Disable if the intersection approach phasable and the lane group direction is NOT phasable
                    2. Disable if NOT the intersection approach.
                    a. If the laneGroup is not phasable.
                    b. If the Intersection is NOT applicable.
                    c. For Pedestrian And Bicycle that operation doesn't apply:  
                        A lane group is not phasable if:
                            1) There are not any values in the phase field.
                 */
                bool phaseableFlag = false;
                // For approach ids 0 to 9, phaseability needs a lane group and is tested on the
                // lane group's own direction.
                if (Presenter.ApproachId <= 9)
                    phaseableFlag = Presenter.LaneGroup != null && Presenter.Approach.IsPhaseable(Presenter.LaneGroup.mLaneGroupDirection);

                // Approach ids above 9 skip the phasing check and give true even without a lane
                // group.
                if (Presenter.ApproachId > 9 ||
                    phaseableFlag)
                {
                    return true;
                }
            }
            return false;
        }
        public bool PhaseValueValid(SIM_ProtPermPhaseType phaseType)
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.SignalNode != null)
            {
                // Get Protect Prime Phase:
                SynLaneGroup primeLaneGroupRef = null;
                // Only the filled phase matrix and phase type are used below; the returned prime
                // phase id and validity flag are ignored.
                int[,] primePhase = new int[2, 4];
                SIM_ProtPermPhaseType primePhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool tPhaseValid = false;
                Presenter.SignalNode.GetPrimePhaseId(Presenter.LaneGroup.mLaneGroupApproachId,
                    Presenter.LaneGroup.mLaneGroupDirection, ref primeLaneGroupRef,
                    ref primePhase, ref primePhaseType, ref tPhaseValid);
                // The row of the prime phase matrix is picked by casting the returned phase type
                // to int, and that row is tested for conflicts with the requested phase type on
                // this approach and direction; no conflict gives true.
                return  !(this.Presenter.SignalNode.PhaseBlockConflicts(
                    primePhase.GetRow<int>((int)primePhaseType), phaseType, this.Presenter.ApproachId,
                    Presenter.Direction)) ? true : false;
            }
            // With no presenter, lane group or signal node the phase value is treated as valid.
            return true;
        }
    }

}
