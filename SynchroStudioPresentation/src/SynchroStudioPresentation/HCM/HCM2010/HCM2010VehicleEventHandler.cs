/*
 * Provides yes/no checks that a property form uses for the HCM 2010 vehicle settings of the lane
 * group currently chosen in an HCM2010VehiclePresenter. Each check reads the presenter's signal
 * node, approach, direction and lane group, and returns false whenever the presenter or lane group
 * is missing. Despite the "DisableIf" names, each returns true when the named blocking condition
 * is absent. For example, DisableIfProhibTurnType returns true for a turn type that is not
 * prohibited. PhaseValueValid separately tests a candidate protected/permitted type against the
 * prime phase's block conflicts.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010VehicleEventHandler : PropFormEventHandler
    {
        /// <summary>
        /// Hides the base Presenter with a typed view of the same _presenter object. The
        /// constructor only accepts an HCM2010VehiclePresenter, so the cast matches what was passed
        /// in.
        /// </summary>
        private new HCM2010VehiclePresenter Presenter => (HCM2010VehiclePresenter)_presenter;

        public HCM2010VehicleEventHandler(HCM2010VehiclePresenter presenter)
            : base(presenter)
        {
        }


        /// <summary>
        /// Disables if prohib turn type.
        /// </summary>
        public bool DisableIfProhibTurnType()
        {
            // Returns true whenever the lane group's turn type for this approach and direction is
            // anything other than PROHIB_TURN_TYPE.
            if (Presenter != null &&
                Presenter.SignalNode.GetLaneGroupTurnType(Presenter.ApproachId, Presenter.Direction) !=
                 SIM_TurnTypeEnum.PROHIB_TURN_TYPE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disables if not left.
        /// </summary>
        public bool DisableIfNotLeft()
        {
            // All four conditions must hold: the direction comes before LN_THRU in the enum, the
            // turn type has a non-empty display string, and the lane group maps to a movement
            // index in the HCM 2010 signal data.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Direction < DirectionEnum.LN_THRU &&
                GrapHelpUnitUnit.TURN_TYPE_STRINGS[Presenter.TurnType] !=
                 string.Empty && HCM2010_SignalSupportParseData.GetCurrentLocalIndex(((CoreNetwork)Presenter.Network).project.ProjectModel.HCM2010SignalNodeData, Presenter.SignalNode, Presenter.LaneGroup) !=
                 HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disables if zero lanes number or no index.
        /// </summary>
        public bool DisableIfZeroLanesNumberOrNoIndex()
        {
            // Requires at least one lane in the group as well as a defined movement index. A group
            // with 0 lanes returns false even when it has an index.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.LaneGroup.mLaneGroupLanesNumber > 0 &&
                HCM2010_SignalSupportParseData.GetCurrentLocalIndex(((CoreNetwork)Presenter.Network).project.ProjectModel.HCM2010SignalNodeData, Presenter.SignalNode, Presenter.LaneGroup) !=
                 HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disables if not phaseable.
        /// </summary>
        public bool DisableIfNotPhaseable()
        {
            // True only when the approach reports the current direction as phaseable.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Approach.IsPhaseable(Presenter.Direction))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disables if no prime phase.
        /// </summary>
        public bool DisableIfNoPrimePhase()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                SynLaneGroup laneGroup = null;
                // These buffers exist only to satisfy the ref parameters of GetPrimePhaseId. Only
                // the returned phase id and the primePhase flag are used below.
                int[,] phaseBlkConflicts = new int[HCM_CommonConstantsBase.MAX_QUEUEING_GROUP, HCM_CommonConstantsBase.MAX_PHASE_BLOCKS];
                SIM_ProtPermPhaseType protPermPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool primePhase = false;

                int phaseid = Presenter.SignalNode.GetPrimePhaseId(Presenter.ApproachId, Presenter.Direction, ref laneGroup, ref phaseBlkConflicts, ref protPermPhaseType, ref primePhase);

                CorePhase cPhase = null;

                // A phase object is looked up only for a real prime phase with an id above
                // HCM_NOT_DEFINED. Otherwise cPhase stays null and the method returns false.
                if (primePhase && phaseid > HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                {
                    cPhase = ((CoreTimePlan)((SynTimePlan)Presenter.Node.GetTimePlan())).GetCPhaseObject(phaseid);
                }

                // Besides the phase object, the approach must not be LN_NONE, and the time plan
                // scenario must hold a phase entry at index ApproachId + 1.
                if (cPhase != null && Presenter.ApproachId !=
                     (int)DirectionEnum.LN_NONE && ((CoreTimePlan)((SynTimePlan)Presenter.Node.GetTimePlan())).timePlanScenario.mTimePlanPhases[Presenter.ApproachId + 1] != null)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Disables if no phase.
        /// </summary>
        public bool DisableIfNoPhase()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.GetPhaseObject() != null)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Disables if not pedestrian phase.
        /// </summary>
        public bool DisableIfNotPedestrianPhase()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                CorePhase phase = Presenter.GetPhaseObject();

                if (phase != null && phase.mIsPedestrianPhase)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Disables if no movement index.
        /// </summary>
        public bool DisableIfNoMovementIndex()
        {
            if (Presenter != null && Presenter.LaneGroup != null &&
                HCM2010_SignalSupportParseData.GetCurrentLocalIndex(((CoreNetwork)Presenter.Network).project.ProjectModel.HCM2010SignalNodeData, Presenter.SignalNode, Presenter.LaneGroup) !=
                 HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Disables if no movement index and no bay.
        /// </summary>
        public bool DisableIfNoMovementIndexAndNoBay()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                int midx = HCM2010_SignalSupportParseData.GetCurrentLocalIndex(((CoreNetwork)Presenter.Network).project.ProjectModel.HCM2010SignalNodeData, Presenter.SignalNode, Presenter.LaneGroup);

                // Needs a defined movement index and a value of at least 1 in row 1 of
                // IntBayLengthN at that index. The index is checked first so that HCM_NOT_DEFINED
                // is never used as an array index.
                if (midx != HCM_CommonConstantsBase.HCM_NOT_DEFINED && Presenter.SignalNode.mHCM2010.IntBayLengthN[1, midx] >= 1)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Disables if not pedestrian phase and movement index.
        /// </summary>
        public bool DisableIfNotPedestrianPhaseAndMovementIndex()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                CorePhase phase = Presenter.GetPhaseObject();
                // Uses the presenter's prime movement index, not the current local index used by
                // DisableIfNoMovementIndex.
                int midx = Presenter.GetLocalPrimeMovementIndex(Presenter.LaneGroup);

                if (phase != null && phase.mIsPedestrianPhase && midx != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Disables if zero lanes or u turn.
        /// </summary>
        public bool DisableIfZeroLanesOrUTurn()
        {
            // U-turn lane groups always return false, as do groups with no lanes.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Direction != DirectionEnum.LN_U_TURN &&
                Presenter.LaneGroup.mLaneGroupLanesNumber > 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Disables if zero or one lanes.
        /// </summary>
        public bool DisableIfZeroOrOneLanes()
        {
            // Requires at least two lanes. Groups with 0 or 1 lane return false.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.LaneGroup.mLaneGroupLanesNumber > 1)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Disables if not rightmost direction.
        /// </summary>
        public bool DisableIfNotRightmostDirection()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.IsCurrentLaneGroupRightMost(Presenter.Approach, (SynLaneGroup)Presenter.LaneGroup))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Disables if not prime and no movement index.
        /// </summary>
        public bool DisableIfNotPrimeAndNoMovementIndex()
        {
            // True only when the current direction is the approach's prime direction and that lane
            // group has a prime movement index.
            if (Presenter != null && Presenter.LaneGroup != null &&
                Presenter.Approach.FindPrimeDirection() == Presenter.Direction &&
                Presenter.GetLocalPrimeMovementIndex(Presenter.LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Disables if use base sat flow.
        /// </summary>
        public bool DisableIfUseBaseSatFlow()
        {
            // True only when the network scenario does not use the base saturation flow rate and a
            // prime movement index exists.
            if (Presenter != null && Presenter.LaneGroup != null &&
                !Presenter.Network.networkScenario.mUseBaseSatFlowRate &&
                Presenter.GetLocalPrimeMovementIndex(Presenter.LaneGroup) != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Checks whether the phase type does not conflict with the prime phase blocks.
        /// </summary>
        /// <returns><c>true</c>, if there is no conflict, <c>false</c> otherwise.</returns>
        /// <param name="phaseType">Phase type.</param>
        public bool PhaseValueValid(SIM_ProtPermPhaseType phaseType)
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.SignalNode != null)
            {
                SynLaneGroup laneGroup = null;
                int[,] phaseBlkConflicts = new int[HCM_CommonConstantsBase.MAX_QUEUEING_GROUP, HCM_CommonConstantsBase.MAX_PHASE_BLOCKS];
                SIM_ProtPermPhaseType protPermPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool primePhase = false;

                // The prime phase lookup uses the lane group's own approach and direction. The
                // conflict check below uses the presenter's ApproachId and Direction.
                Presenter.SignalNode.GetPrimePhaseId(Presenter.LaneGroup.mLaneGroupApproachId,
                                            Presenter.LaneGroup.mLaneGroupDirection, ref laneGroup,
                                            ref phaseBlkConflicts, ref protPermPhaseType, ref primePhase);

                // Picks the conflict row for the protected/permitted type that GetPrimePhaseId
                // returned. The candidate phaseType is valid when PhaseBlockConflicts reports no
                // conflict against that row.
                return !Presenter.SignalNode.PhaseBlockConflicts(phaseBlkConflicts.GetRow((int)protPermPhaseType), phaseType,
                                                                Presenter.ApproachId, Presenter.Direction);
            }
            
            // With no presenter, lane group or signal node there is nothing to check against, so
            // any phase type is accepted.
            return true;
        }
    }
}
