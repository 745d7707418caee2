/*
 * Supplies enable and validation predicates for the timing property form, each reading the
 * TimingPresenter cast from _presenter. The Disable… methods return true when their conditions
 * hold, built from a few checks: signal node present or absent, ApproachId at most 9, lane group
 * selected, row direction equal to the approach's prime direction, nonzero volume or approach
 * delay, and phase lookups through GetPhaseObject. The …ValueValid methods return false to reject
 * an entered value. Most of them return true when no signalized lane group is selected to check
 * against. Conditions chain with &&, so later members are only read once earlier checks pass.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation
{
    public class TimingEventHandler : PropFormEventHandler
    {
        private TimingPresenter Presenter
        {
            get { return (TimingPresenter)_presenter; }
        }
        public TimingEventHandler(TimingPresenter presenter) : base(presenter)
        {
        }

        public bool DisableIfSignalOrNotPrimeDir()
        {
            // True for the prime-direction row of an unsignalized node that has a lane group.
            if (Presenter != null && 
                Presenter.SignalNode == null && 
                Presenter.LaneGroup != null &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection())
            {
                return true;
            }
            return false;
        }

        public bool DisableIfSignalOrNotPrimeDirNotCircle()
        {
            // Same as DisableIfSignalOrNotPrimeDir, but only for circle-controller nodes.
            if (Presenter != null &&
                Presenter.SignalNode == null && 
                Presenter.LaneGroup != null &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection() &&
                Presenter.Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                return true;
            }
            return false;
        }

        public bool DisableIfSignalOrNotPrimeDirCircle()
        {
            // The complement on node type: unsignalized prime-direction rows of non-circle nodes.
            // This variant also checks Node for null before reading nodeScenario.
            if (Presenter != null &&
                Presenter.SignalNode == null &&
                Presenter.Node != null && 
                Presenter.LaneGroup != null &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection() &&
                Presenter.Node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                return true;
            }
            return false;
        }

        public bool DisableIfNotSignalOrProhibTurn()
        {
            // Signalized approaches numbered up to 9 whose turn type is not PROHIB_TURN_TYPE. The
            // turn type is looked up by the lane group's own approach id and direction.
            if (Presenter != null &&
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                ((TCSignal)Presenter.SignalNode).GetLaneGroupTurnType(Presenter.LaneGroup.mLaneGroupApproachId, Presenter.LaneGroup.mLaneGroupDirection) != SIM_TurnTypeEnum.PROHIB_TURN_TYPE)
            {
                return true;
            }
            return false;
        }

        public bool DisableIfNotPhasableOrPedApp()
        {
            // Needs a signal, an approach id of at most 9 and a lane group; no phase test is made
            // here.
            if (Presenter != null && 
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                Presenter.LaneGroup != null)
            {
                return true;
            }
            return false;
        }

        public bool DisableActVolCap()
        {
            // Signalized row with nonzero mLGTotalVolume; DisableQueue95 and DisablePDelayPLos
            // apply the same test.
            if (Presenter != null &&
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                Presenter.LaneGroup != null &&
                Presenter.LaneGroup.laneGroupScenario.mLGTotalVolume != 0)
            {
                return true;
            }
            return false;
        }

        public bool DisableAppDelay()
        {
            // Prime-direction row of a signalized approach whose AppDelay() is nonzero. The
            // approach is hard-cast to TSApproach.
            if (Presenter != null &&
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                Presenter.LaneGroup != null &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection() &&
                ((TSApproach)Presenter.Approach).AppDelay() != 0.0)
            {
                return true;
            }
            return false;
        }

        public bool DisableAppLos()
        {
            if (Presenter != null &&
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                Presenter.LaneGroup != null &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection())
            {
                // AppDelay is computed once and tested against both 0.0 and 9999.0; either value
                // gives false.
                double appDelay = ((TSApproach)Presenter.Approach).AppDelay();
                if (appDelay != 0.0 && appDelay != 9999.0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableQueue95()
        {
            if (Presenter != null &&
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                Presenter.LaneGroup != null &&
                Presenter.LaneGroup.laneGroupScenario.mLGTotalVolume != 0)
            {
                return true;
            }
            return false;
        }

        public bool DisablePDelayPLos()
        {
            if (Presenter != null &&
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                Presenter.LaneGroup != null &&
                Presenter.LaneGroup.laneGroupScenario.mLGTotalVolume != 0)
            {
                return true;
            }

            return false;
        }

        public bool DisableIfNotPhasableOrPedAppOrNoLanes()
        {
            if (Presenter != null &&
                Presenter.SignalNode != null)
            {
                // phaseable stays false for approach ids above 9, because IsPhaseable is only
                // called for ids up to 9.
                bool phaseable = false;

                if (Presenter.ApproachId <= 9)
                {
                    phaseable = Presenter.Approach.IsPhaseable(Presenter.LaneGroup.mLaneGroupDirection);
                }
                // Also needs at least one lane, so a phaseable group with mLaneGroupLanesNumber 0
                // gives false.
                if (Presenter.ApproachId <= 9 && phaseable && Presenter.LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNotPhasableAndNotPedApp()
        {
            if (Presenter != null &&
                Presenter.SignalNode != null)
            {
                bool phaseable = false;

                if (Presenter.ApproachId <= 9)
                {
                    phaseable = Presenter.Approach.IsPhaseable(Presenter.LaneGroup.mLaneGroupDirection);
                }
                // Approach ids above 9 pass without a phase test. For example, id 10 gives true,
                // and id 3 gives true only if IsPhaseable agrees.
                if (Presenter.ApproachId > 9 || phaseable)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNoPrimePhase()
        {
            if (Presenter != null && Presenter.SignalNode != null)
            {
                int approachId = 0;
                int direction = 0;

                // GetPhaseObject writes approachId and direction through ref; only a non-null
                // result matters here.
                if (Presenter.GetPhaseObject(ref approachId, ref direction) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNoPrimeId()
        {
            if (Presenter != null && Presenter.SignalNode != null)
            {
                int approachId = 0;
                int direction = 0;

                // The returned object is ignored; only a positive direction written back counts.
                Presenter.GetPhaseObject(ref approachId, ref direction);
                if (direction > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNoSwap()
        {
            if (Presenter != null && Presenter.SignalNode != null)
            {
                int approachId = 0;
                int direction = 0;

                // approachId != 0 is tested before it indexes mTimePlanPhases, so slot 0 is never
                // read, and the indexed slot must hold a phase.
                if (Presenter.GetPhaseObject(ref approachId, ref direction) != null && approachId != 0 &&
                    ((TCTimePlan)Presenter.TimePlan).timePlanScenario.mTimePlanPhases[approachId] != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNotPrimeDirOrNotWayUnsig()
        {
            // Signalized prime-direction row with a lane group and an approach id of at most 9.
            if (Presenter != null &&
                Presenter.SignalNode != null &&
                Presenter.LaneGroup != null &&
                Presenter.SignalNode != null &&
                Presenter.ApproachId <= 9 &&
                Presenter.LaneGroup != null &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection())
            {
                return true;
            }
            return false;
        }

        public bool PhaseValueValid (SIM_ProtPermPhaseType phaseType)
        {
            if (Presenter != null && 
                Presenter.LaneGroup != null && 
                Presenter.SignalNode != null)
            {
                TSLaneGroup prime_lane_group = null;
                int[,] phase_index = new int[2, 4];
                SIM_ProtPermPhaseType phase_type = 0;

                bool override_return = false;
                // GetPrimePhaseId fills the 2×4 phase_index table and phase_type. The row at index
                // phase_type is then checked against the proposed phaseType, and any block
                // conflict makes the value invalid.
                Presenter.SignalNode.GetPrimePhaseId(Presenter.LaneGroup.mLaneGroupApproachId, Presenter.LaneGroup.mLaneGroupDirection, 
                        ref prime_lane_group, ref phase_index, ref phase_type, ref override_return);
                return !Presenter.SignalNode.PhaseBlockConflicts(phase_index.GetRow((int)phase_type), phaseType, Presenter.ApproachId, Presenter.Direction);
            }
            // Otherwise, do not check for valid phases
            return true;
        }

        public bool ExtendSwitchPhaseValueValid()
        {
            if (Presenter != null &&
                Presenter.LaneGroup != null &&
                Presenter.SignalNode != null)
            {
                // Rejects only when the lane group's extend setting is not the default.
                if (!Presenter.LaneGroup.IsExtendDefault())
                {
                    return false;
                }
            }
            return true;
        }

        public bool MinSplitValueValid<T>(T value)
        {
            // isMinSplit is passed to GetMin, which picks the lower bound.
            return SplitValueValid(value, isMinSplit: true);
        }

        public bool MaxSplitValueValid<T>(T value)
        {
            return SplitValueValid(value, isMinSplit: false);
        }

        private bool SplitValueValid<T>(T value, bool isMinSplit)
        {
            if (Presenter != null &&
                Presenter.LaneGroup != null &&
                Presenter.SignalNode != null &&
                value != null)
            {
                int minSplitValid = 0;
                int maxSplitValid = int.MaxValue;

                minSplitValid = Presenter.GetMin(isMinSplit);
                int valueToTest;
                // The dot is removed before parsing, so "12.5" is tested as 125 and "20" as 20.
                // Text that still fails to parse, such as "abc", is accepted.
                if (int.TryParse(value.ToString().Replace(".", string.Empty), out valueToTest))
                {
                    if (valueToTest < minSplitValid || valueToTest > maxSplitValid)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // The flashing yellow arrow row is open for a left turn with protected and permitted phases
        public bool DisableFlashYellow()
        {
            // Needs a time plan that allows a flashing yellow arrow for the row's direction, and
            // nonempty ProtectedPhase and PermittedPhase strings.
            return Presenter != null && Presenter.SignalNode != null && Presenter.LaneGroup != null && Presenter.TimePlan != null &&
                   Presenter.TimePlan.FlashingYellowArrowAllowed(Presenter.Direction) &&
                   Presenter.ProtectedPhase != string.Empty && Presenter.PermittedPhase != string.Empty;
        }

        public bool ErrorTextValueValid<T>(T value)
        {
            if (value != null)
            {
                string strValue = value.ToString();
                // Rejects the exact texts "Error" and "Err", the marker SigningPresenter's result
                // columns return. The match is case-sensitive, and a null value passes.
                if (strValue.Equals("Error") || strValue.Equals("Err"))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
