using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Event handler for the presenter associated with the HCM7th vehicle
    /// </summary>
    public partial class HCM7thVehicleEventHandler : PropFormEventHandler
    {
        /// <summary>
        /// The associated <see cref="HCM7thVehiclePresenter"/>
        /// </summary>
        private HCM7thVehiclePresenter Presenter => (HCM7thVehiclePresenter)_presenter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="presenter">The presenter for which this object is a delegate</param>
        public HCM7thVehicleEventHandler(HCM7thVehiclePresenter presenter) : base(presenter) { }

        /// <summary>
        /// Disables the associated element if a prohibited turn type is selected
        /// </summary>
        /// <returns>False if a prohibited turn is selected, true otherwise</returns>
        public bool DisableIfProhibTurnType()
        {
            // Compares the turn type for the presenter's approach id and direction. A null
            // presenter also returns false, so the element stays disabled.
            if (Presenter != null && Presenter.SignalNode.GetLaneGroupTurnType(
                    Presenter.ApproachId, Presenter.Direction) != SIM_TurnTypeEnum.PROHIB_TURN_TYPE) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either no <see cref="TCSignalNode"/> exists, no
        /// <see cref="TCLaneGroup"/> exists, or the approach id lies beyond the
        /// Pedestrian Approach <see cref="ApproachEnum.PED"/>
        /// </summary>
        /// <returns>False if either no <see cref="TCSignalNode"/> exists, no
        /// <see cref="TCLaneGroup"/> exists, or the approach id lies beyond the
        /// Pedestrian Approach <see cref="ApproachEnum.PED"/></returns>
        public bool DisableIfNotPhasableOrPedApp()
        {
            // Approach ids up to and including PED pass. Any larger id disables, as does a missing
            // signal node or lane group.
            if (Presenter != null
                && Presenter.SignalNode != null
                && Presenter.ApproachId <= (int)ApproachEnum.PED
                && Presenter.LaneGroup != null
                )
            {
                return true;
            }
            return false;
        }

        public bool DisableIfProtOrSplitTurnTypeAndNotLeft()
        {
            // Only directions ordered before LN_LEFT_TURN in DirectionEnum can be enabled. The
            // comparison uses the enum's integer order, not the direction's meaning.
            if (Presenter != null
                && Presenter.LaneGroup != null
                && (int)Presenter.Direction < (int)DirectionEnum.LN_LEFT_TURN)
            {
                // Presenter.TurnType indexes TURN_TYPE_STRINGS directly, so it must be a valid
                // index into that table.
                string turnType = GrapHelpUnitUnit.TURN_TYPE_STRINGS[Presenter.TurnType];
                // An empty label disables, as do Prot and Split. Every other labelled turn type
                // enables.
                if (turnType != string.Empty && turnType != "Prot" && turnType != "Split")
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfCAVInUse()
        {       
            // Enabled only while the network CAV proportion is exactly zero. Any other value
            // disables.
            if (Presenter.Network.mCAVProportion == 0 && Presenter != null)
            {
                return true;
            }
            return false;
        }

        public bool DisableIdealIfCAVInUse()
        {
            if (Presenter != null
                && Presenter.LaneGroup != null)
            {
                // Enabled with no CAVs (proportion zero or below), or with CAVs when the lane
                // group is a protected or permitted left turn. With CAVs, every other lane group
                // disables.
                if (Presenter.Network.mCAVProportion <= 0 ||
                    Presenter.Network.mCAVProportion > 0 &&
                    (HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(
                        Presenter.LaneGroup) ||
                     HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(
                     Presenter.LaneGroup))) return true;
            }
            return false;
        }

        public bool EnableBaseSatIfCAVInUse()
        {
            // With a presenter and lane group, this is true exactly when DisableIdealIfCAVInUse is
            // false. It enables only under CAV use for a group that is neither a protected nor a
            // permitted left turn.
            if (Presenter != null
                && Presenter.Network.mCAVProportion > 0 
                && !HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(
                    Presenter.LaneGroup) &&
                     !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(
                     Presenter.LaneGroup)) return true;
            return false;
        }

        public bool EnableIfCAVProtectedLeft()
        {
            // This enables only a protected-only left. A group that also tests as permitted left
            // is enabled by EnableIfCAVPermittedLeft instead, so at most one of the two returns
            // true.
            if (Presenter.Network.mCAVProportion > 0
                 && Presenter != null
                 && Presenter.LaneGroup != null
                 && HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(
                     Presenter.LaneGroup)
                 && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(
                     Presenter.LaneGroup)) return true;
            return false;
        }

        public bool EnableIfCAVPermittedLeft()
        {
            // Permitted left wins over protected. A group that tests as both enables here and not
            // in EnableIfCAVProtectedLeft.
            if (Presenter.Network.mCAVProportion > 0
                 && Presenter != null
                 && Presenter.LaneGroup != null
                 && HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(
                     Presenter.LaneGroup)) return true;
            return false;
        }


        /// <summary>
        /// Disables the associated element if either there is no <see cref="TCLaneGroup"/>
        /// object or the <see cref="TCSignalApproach"/> object cannot handle the
        /// associated <see cref="DirectionEnum"/> value
        /// </summary>
        /// <returns>False if either there is no <see cref="TCLaneGroup"/>
        /// object or the <see cref="TCSignalApproach"/> object cannot handle the
        /// associated <see cref="DirectionEnum"/> value</returns>
        public bool DisableIfNotPhaseable()
        {
            // Phaseability is asked for the presenter's direction. The lane-group check only
            // guards against a missing group.
            if (Presenter != null 
                && Presenter.LaneGroup != null
                && Presenter.Approach.IsPhaseable(Presenter.Direction)) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no <see cref="TCPhase"/> associated with the Prime
        /// <see cref="DirectionEnum"/> value
        /// </summary>
        /// <returns>False if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no <see cref="TCPhase"/> associated with the Prime
        /// <see cref="DirectionEnum"/> value</returns>
        public bool DisableIfNoPrimePhase()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // These are filled through ref by GetPrimePhaseId. Only findProtected and the
                // returned id are read afterward; the 2-by-4 array must exist before the call.
                TSLaneGroup tSLaneGroup = null;
                int[,] array = new int[2, 4];
                SIM_ProtPermPhaseType sIM_ProtPermPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool findProtected = false;
                int primePhaseId = Presenter.SignalNode.GetPrimePhaseId(
                    Presenter.ApproachId, 
                    Presenter.Direction, ref tSLaneGroup, 
                    ref array, 
                    ref sIM_ProtPermPhaseType, 
                    ref findProtected);
                TCPhase tCPhase = null;
                // A prime phase is looked up only when a protected phase was found and the id is
                // positive. Zero or negative ids leave tCPhase null and disable.
                if (findProtected && primePhaseId > 0)
                {
                    tCPhase = Presenter.Node.GetTimePlan().GetCPhaseObject(primePhaseId);
                }
                // ApproachId 0 disables even when a phase exists. ApproachId also indexes
                // mTimePlanPhases directly, so it must be in range, and that entry must be
                // non-null.
                if (tCPhase != null &&
                    Presenter.ApproachId != 0 &&
                    Presenter.Node.GetTimePlan().timePlanScenario.mTimePlanPhases[Presenter.ApproachId] != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNoPhase()
        {
            // Enabled whenever the presenter resolves a phase object for its lane group.
            if (Presenter != null
                && Presenter.LaneGroup != null
                && Presenter.GetPhaseObject() != null) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no <see cref="TCPhase"/> associated with the approach of the
        /// associated <see cref="DirectionEnum"/> value or the phase <see cref="TCPhase.mIsPedestrianPhase"/>
        /// value is false
        /// </summary>
        /// <returns>False if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no <see cref="TCPhase"/> associated with the approach of the
        /// associated <see cref="DirectionEnum"/> value or the phase <see cref="TCPhase.mIsPedestrianPhase"/>
        /// value is false</returns>
        public bool DisableIfNotPedestrianPhase()
        {
            if (Presenter != null
                && Presenter.LaneGroup != null)
            {
                TCPhase curPhase = Presenter.GetPhaseObject();
                if (curPhase != null && curPhase.mIsPedestrianPhase) return true;
            }
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no MovementIndex associated with the <see cref="TCLaneGroup"/>
        /// object associated with this <see cref="HCM7thVehicleEventHandler"/> object's
        /// Presenter object
        /// </summary>
        /// <returns>False if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no MovementIndex associated with the <see cref="TCLaneGroup"/>
        /// object associated with this <see cref="HCM7thVehicleEventHandler"/> object's
        /// Presenter object</returns>
        public bool DisableIfNoMovementIndex()
        {
            if (Presenter != null 
                && Presenter.LaneGroup != null
                && HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM7thSignalNodeData, 
                    Presenter.LaneGroup) != CommonConstants.NOT_DEFINED) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no <see cref="TCPhase"/> associated with the approach of the
        /// associated <see cref="DirectionEnum"/> value or the phase <see cref="TCPhase.mIsPedestrianPhase"/>
        /// value is false or if there is no MovementIndex associated with the
        /// <see cref="TCLaneGroup"/> object associated with this <see cref="HCM7thVehicleEventHandler"/>
        /// object's Presenter object
        /// </summary>
        /// <returns>False if either there is no <see cref="TCLaneGroup"/>
        /// object or there is no <see cref="TCPhase"/> associated with the approach of the
        /// associated <see cref="DirectionEnum"/> value or the phase <see cref="TCPhase.mIsPedestrianPhase"/>
        /// value is false or if there is no MovementIndex associated with the
        /// <see cref="TCLaneGroup"/> object associated with this <see cref="HCM7thVehicleEventHandler"/>
        /// object's Presenter object</returns>
        public bool DisableIfNotPedestrianPhaseAndMovementIndex()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                TCPhase curPhase = Presenter.GetPhaseObject();
                // The movement index is read even when there is no phase. Both a pedestrian phase
                // and a defined index are needed to enable.
                int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM7thSignalNodeData,
                    Presenter.LaneGroup);
                if (curPhase != null &&
                    curPhase.mIsPedestrianPhase &&
                    movementIndex != CommonConstants.NOT_DEFINED) return true;
            }
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no 
        /// <see cref="TCLaneGroup"/> object or the direction is an UTurn or
        /// no <see cref="TCLaneGroup.mLaneGroupLanesNumber"/> is greater than 0
        /// </summary>
        /// <returns>False if either there is no 
        /// <see cref="TCLaneGroup"/> object or the direction is an UTurn or
        /// no <see cref="TCLaneGroup.mLaneGroupLanesNumber"/> is greater than 0
        /// </returns>
        public bool DisableIfZeroLanesOrUTurn()
        {
            if (Presenter != null
                && Presenter.LaneGroup != null
                && Presenter.Direction != DirectionEnum.LN_U_TURN 
                && Presenter.LaneGroup.mLaneGroupLanesNumber > 0) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no 
        /// <see cref="TCLaneGroup"/> object or the <see cref="TCLaneGroup.mLaneGroupLanesNumber"/>
        /// of the <see cref="TCLaneGroup"/> pointed to by the associated
        /// <see cref="HCM7thVehiclePresenter"/> is not greater than 1
        /// </summary>
        /// <returns>False if either there is no 
        /// <see cref="TCLaneGroup"/> object or the <see cref="TCLaneGroup.mLaneGroupLanesNumber"/>
        /// of the <see cref="TCLaneGroup"/> pointed to by the associated
        /// <see cref="HCM7thVehiclePresenter"/> is not greater than 1
        /// </returns>
        public bool DisableIfZeroOrOneLanes()
        {
            if (Presenter != null &&
                Presenter.LaneGroup != null &&
                Presenter.LaneGroup.mLaneGroupLanesNumber > 1) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no 
        /// <see cref="TCLaneGroup"/> object or the lane group is not
        /// the rightmost one of its approach.
        /// </summary>
        /// <returns>False if either there is no 
        /// <see cref="TCLaneGroup"/> object or the lane group is not
        /// the rightmost one of its approach.</returns>
        public bool DisableIfNotRightmostDirection()
        {
            if (Presenter != null &&
                Presenter.LaneGroup != null &&
                Presenter.IsLaneGroupRightMost()) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no 
        /// <see cref="TCLaneGroup"/> object, the direction is not the prime direction of
        /// the approach or the approach's mHCM7thWorkZonePresentOnIntersectionApproach
        /// boolean value is false
        /// </summary>
        /// <returns>False if either there is no 
        /// <see cref="TCLaneGroup"/> object, the direction is not the prime direction of
        /// the approach or the approach's mHCM7thWorkZonePresentOnIntersectionApproach
        /// boolean value is false</returns>
        public bool DisableIfNotPrimeAndNoWorkzone()
        {
            if (Presenter != null
                && Presenter.LaneGroup != null
                && Presenter.Approach.FindPrimeDirection() == Presenter.Direction 
                && Presenter.Approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no 
        /// <see cref="TCLaneGroup"/> object or the unsignalized volume is not
        /// applicable to it.
        /// </summary>
        /// <returns>False if either there is no 
        /// <see cref="TCLaneGroup"/> object or the unsignalized volume is not
        /// applicable to it.</returns>
        public bool DisableIfNotUnsigVolumeApplicable()
        {
            if (Presenter != null 
                && Presenter.LaneGroup != null
                && Presenter.LaneGroup.IsUnsigVolumeApplicable()) return true;
            return false;
        }

        /// <summary>
        /// The applicability test is combined with the lane group scenario's choose-to-include
        /// flag. Both must be true to enable.
        /// </summary>
        public bool DisableIfNotUnsigVolumeApplicableAndChooseToInclude()
        {
            if (Presenter != null
                && Presenter.LaneGroup != null
                && Presenter.LaneGroup.IsUnsigVolumeApplicable() &&
                Presenter.LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude) return true;
            return false;
        }

        public bool DisableIfUnsigVolumeApplicableAndNoMovementIndex()
        {
            if (Presenter != null
                && Presenter.LaneGroup != null)
            {
                int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM7thSignalNodeData,
                    Presenter.LaneGroup);
                // Enabled only when the unsignalized volume does not apply to the lane group and a
                // movement index exists. Applicable groups always disable here.
                if (!Presenter.LaneGroup.IsUnsigVolumeApplicable() &&
                    movementIndex != CommonConstants.NOT_DEFINED) return true;
            }
            return false;
        }


        public bool DisableIfNotUnsigAndMovementIndexAndChooseToInclude()
        {
            if (Presenter != null
                && Presenter.LaneGroup != null)
            {
                // An applicable group the user chose not to include disables before the movement
                // index is read. Every other group, applicable or not, enables whenever a movement
                // index exists.
                if (Presenter.LaneGroup.IsUnsigVolumeApplicable() &&
                    !Presenter.LaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude) return false;
                int movementIndex = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM7thSignalNodeData,
                    Presenter.LaneGroup);
                if (movementIndex != CommonConstants.NOT_DEFINED) return true;
            }
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no 
        /// <see cref="TCLaneGroup"/> object, the direction is not the prime direction of
        /// the approach, or no movement index exists for the associated <see cref="TCLaneGroup"/>.
        /// </summary>
        /// <returns>False if either there is no 
        /// <see cref="TCLaneGroup"/>, the direction is not the prime direction of
        /// the approach, or no movement index exists for the associated <see cref="TCLaneGroup"/>.</returns>
        public bool DisableIfNotPrimeAndNoMovementIndex()
        {
            if (Presenter != null 
                && Presenter.LaneGroup != null
                && Presenter.Approach.FindPrimeDirection() == Presenter.Direction &&
                HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.GetMovementIndex(
                    Presenter.Network.project.ProjectModel.HCM7thSignalNodeData, 
                    Presenter.LaneGroup) != CommonConstants.NOT_DEFINED) return true;
            return false;
        }  
        
        /// <summary>
        /// Disables if the <see cref="TSSignal"/> node is not defined, the associated
        /// approach id lies beyond the pedestrian approach or the turn type is
        /// <see cref="SIM_TurnTypeEnum.PROHIB_TURN_TYPE"/>.
        /// </summary>
        /// <returns>False if the <see cref="TSSignal"/> node is not defined, the associated
        /// approach id lies beyond the pedestrian approach or the turn type is
        /// <see cref="SIM_TurnTypeEnum.PROHIB_TURN_TYPE"/>.</returns>
        public bool DisableIfNotSignalOrProhibTurn()
        {
            // The turn type is read with the lane group's own approach id and direction, not the
            // presenter's ApproachId and Direction as in DisableIfProhibTurnType.
            if (Presenter != null
                && Presenter.SignalNode != null
                && Presenter.ApproachId <= (int)ApproachEnum.PED
                && Presenter.LaneGroup != null
                && Presenter.SignalNode.GetLaneGroupTurnType(
                    Presenter.LaneGroup.mLaneGroupApproachId, 
                    Presenter.LaneGroup.mLaneGroupDirection) != SIM_TurnTypeEnum.PROHIB_TURN_TYPE) return true;
            return false;
        }

        /// <summary>
        /// Disables the associated element if either there is no <see cref="TSSignalNode"/> or
        /// the approach id does not lie beyond <see cref="ApproachEnum.PED"/> and
        /// the associated <see cref="DirectionEnum"/> value cannot be phased by the
        /// <see cref="TCSignalApproach"/> pointed to by the associated <see cref="TCLaneGroup"/>.
        /// </summary>
        /// <returns>False if either there is no <see cref="TSSignalNode"/> or
        /// the approach id does not lie beyond <see cref="ApproachEnum.PED"/> and
        /// the associated <see cref="DirectionEnum"/> value cannot be phased by the
        /// <see cref="TCSignalApproach"/> pointed to by the associated <see cref="TCLaneGroup"/>
        /// </returns>
        public bool DisableIfNotPhasableAndNotPedApp()
        {
            if (Presenter != null
                && Presenter.SignalNode != null)
            {
                bool phasable = false;
                // Only approaches up to PED are checked for phaseability, and they also need a
                // lane group. Larger ids skip the check and enable below.
                if (Presenter.ApproachId <= (int)ApproachEnum.PED)
                {
                    phasable = Presenter.LaneGroup != null && Presenter.Approach.IsPhaseable(
                        Presenter.LaneGroup.mLaneGroupDirection);
                }
                // Both operands are plain bools already computed, so the non-short-circuit | gives
                // the same result as ||.
                if (Presenter.ApproachId > (int)ApproachEnum.PED | phasable) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false only when the phase block chosen by GetPrimePhaseId conflicts with
        /// phaseType. A missing presenter, lane group or signal node counts as valid.
        /// </summary>
        public bool PhaseValueValid(SIM_ProtPermPhaseType phaseType)
        {
            if (Presenter != null 
                && Presenter.LaneGroup != null
                && Presenter.SignalNode != null)
            {
                TSLaneGroup tSLaneGroup = null;
                // GetPrimePhaseId fills this 2-by-4 array and reports the protected or permitted
                // kind through sIM_ProtPermPhaseType. That kind's int value selects the row passed
                // to the conflict check, so it must be a row index of this array.
                int[,] array = new int[2, 4];
                SIM_ProtPermPhaseType sIM_ProtPermPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool findProtected = false;
                Presenter.SignalNode.GetPrimePhaseId(
                    Presenter.LaneGroup.mLaneGroupApproachId, 
                    Presenter.LaneGroup.mLaneGroupDirection, ref tSLaneGroup, 
                    ref array, 
                    ref sIM_ProtPermPhaseType, 
                    ref findProtected);
                // The lookup above uses the lane group's approach id and direction, but the
                // conflict test uses the presenter's ApproachId and Direction.
                if (Presenter.SignalNode.PhaseBlockConflicts(
                    array.GetRow((int)sIM_ProtPermPhaseType), 
                    phaseType, 
                    Presenter.ApproachId, 
                    Presenter.Direction)) return false;
            }
            return true;
        }
    }
}
