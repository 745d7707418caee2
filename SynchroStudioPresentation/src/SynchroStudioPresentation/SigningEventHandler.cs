/*
 * Adds enable-state predicates for the signing property form, reading a SigningPresenter through
 * the inherited presenter reference. The first three combine the absence of a signal node with the
 * approach's prime direction, and two of them also test for the circle controller type. The rest
 * test the unsignalised node's type, compared by enum order against uAllWay, together with the
 * lane group's hourly flow rate, movement number or approach control. ErrorTextValueValid screens
 * a displayed value for an error marker.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation
{
    public class SigningEventHandler : PropFormEventHandler
    {
        /// <summary>
        /// Also satisfies the base handler's PropFormPresenter cast, since the constructor passes
        /// this presenter on as one.
        /// </summary>
        SigningPresenter Presenter => (SigningPresenter)_presenter;

        public SigningEventHandler(SigningPresenter presenter) : base(presenter)
        {
        }

        public bool DisableIfSignalOrNotPrimeDir()
        {
            // True only when there is no signal node, a lane group exists, and the current
            // direction is the approach's prime direction. Approach is non-null whenever LaneGroup
            // is.
            return Presenter != null && Presenter.SignalNode == null && Presenter.LaneGroup != null &&
                   (Presenter.Direction == Presenter.Approach.FindPrimeDirection());
        }

        public bool DisableIfSignalOrNotPrimeDirNotCircle()
        {
            // Same test as the previous method, plus a circle controller on the node.
            return Presenter != null && Presenter.SignalNode == null && Presenter.LaneGroup != null &&
                   (Presenter.Direction == Presenter.Approach.FindPrimeDirection() && Presenter.Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE);
        }

        public bool DisableIfSignalOrNotPrimeDirCircle()
        {
            // Opposite node-type test: true only when the node's unsignalised type is not the
            // circle controller.
            return Presenter != null && Presenter.SignalNode == null && Presenter.Node != null && Presenter.LaneGroup != null &&
                   (Presenter.Direction == Presenter.Approach.FindPrimeDirection() && Presenter.Node.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE);
        }

        public bool DisableVolCap()
        {
            // Types ordered at or below uAllWay pass only with a positive hourly flow rate. A
            // circle node passes only on the prime direction, and any other type returns false.
            if (Presenter != null && Presenter.UnsigNode != null && Presenter.LaneGroup != null)
            {
                eUnsigType type = Presenter.UnsigNode.UNS_IntType;
                //24.09.2018 added unsOutAll, unsOutPho -- all non-intersection nodes
                //04.10.2018 removed unsOutAll & unsDual
                if (type <= eUnsigType.uAllWay)
                {
                    if (((TSLaneGroup)Presenter.LaneGroup).UNSHourlyFlowRate > 0)
                    {
                        return true;
                    }
                }
                else if (type == eUnsigType.uCircle && Presenter.Direction == Presenter.Approach.FindPrimeDirection())
                {
                    return true;
                }
            }

            return false;
        }

        public bool DisableAppDelay()
        {
            // Passes only on the prime direction, and then only for types ordered up to uAllWay.
            if (Presenter != null && Presenter.UnsigNode != null && Presenter.LaneGroup != null && (Presenter.Direction == Presenter.Approach.FindPrimeDirection()))
            {
                eUnsigType type = Presenter.UnsigNode.UNS_IntType;
                //24.09.2018 added unsOutAll, unsOutPho -- all non-intersection nodes
                //04.10.2018 removed unsOutAll & unsDual
                if (type <= eUnsigType.uAllWay)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableAppLOS()
        {
            if (Presenter != null && Presenter.UnsigNode != null && Presenter.LaneGroup != null && (Presenter.Direction == Presenter.Approach.FindPrimeDirection()))
            {
                eUnsigType type = Presenter.UnsigNode.UNS_IntType;
                //24.09.2018 added unsOutPho -- for one way street w approach LOS is displayed similar as for all non-intersection nodes
                //04.10.2018 removed unsOutAll & unsDual & advanced twsc
                if (type <= eUnsigType.uAllWay)
                {
                    // All-way nodes always pass here; for other types, the lane group's own
                    // approach must not be stop-controlled.
                    if (Presenter.UnsigNode.UNS_IntType == eUnsigType.uAllWay ||
                        ((TCApproach)((TSLaneGroup)Presenter.LaneGroup).SLaneGroupSApproach()).approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_STOP)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool DisableTFTC()
        {
            if (Presenter != null && Presenter.UnsigNode != null && Presenter.LaneGroup != null)
            {
                eUnsigType type = Presenter.UnsigNode.UNS_IntType;
                //24.09.2018 removed unsOutall option -- for non-intersection nodes hourly flow rate doesn't work
                if ((type <= eUnsigType.uAllWay) && ((TSLaneGroup)Presenter.LaneGroup).UNSHourlyFlowRate > 0)
                {
                    int mov = ((TSLaneGroup)Presenter.LaneGroup).UNSMovementNumber;
                    // With a qualifying type and positive flow, movement numbers 2, 3, 5 and 6
                    // still return false.
                    if (mov != 2 && mov != 3 && mov != 5 && mov != 6)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool DisableQueue95()
        {
            // The test is identical to DisableDelayLOS: a type ordered up to uAllWay and a
            // positive hourly flow rate.
            if (Presenter != null && Presenter.UnsigNode != null && Presenter.LaneGroup != null)
            {
                eUnsigType type = Presenter.UnsigNode.UNS_IntType;
                //24.09.2018 removed unsOutall option -- for non-intersection nodes hourly flow rate doesn't work
                if ((type <= eUnsigType.uAllWay) && ((TSLaneGroup)Presenter.LaneGroup).UNSHourlyFlowRate > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableDelayLOS()
        {
            if (Presenter != null && Presenter.UnsigNode != null && Presenter.LaneGroup != null)
            {
                eUnsigType type = Presenter.UnsigNode.UNS_IntType;
                //24.09.2018 added unsOutPho -- for one way street only hourly flow rate works
                //04.10.2018 removed advanced TWSC
                if ((type <= eUnsigType.uAllWay) &&
                    ((TSLaneGroup)Presenter.LaneGroup).UNSHourlyFlowRate > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false only when the value's string form is exactly "Error" or "Err", compared
        /// case-sensitively. Null and any other text return true.
        /// </summary>
        public bool ErrorTextValueValid<T>(T value)
        {
            if (value != null)
            {
                string stringValue = value.ToString();
                if (stringValue == "Error" || stringValue == "Err")
                {
                    return false;
                }
            }
            return true;
        }
    }
}
