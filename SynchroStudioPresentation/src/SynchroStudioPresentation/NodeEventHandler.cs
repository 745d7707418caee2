/*
 * Supplies the true/false checks and click handlers behind a node property form, reading all state
 * from the NodePresenter handed to the constructor. Each method works either on the single node
 * the presenter holds or, when there is none, on the node ids in MultipleNodes, which it resolves
 * through the network's NetNode. The checks only read that state. The two optimisation handlers
 * change each signal's time plan inside its own network transaction, and they log an error instead
 * of changing a plan that is locked.
 */
namespace SynchroStudioPresentation
{
    using SynchroStudioCore.Common.Constants;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Models.Interfaces;
    using SynchroStudioCore.Models.V12.Core;
    using SynchroStudioCore.Synchro;
    using System;

    public class NodeEventHandler : PropFormEventHandlerBase
    {
        /// <summary>
        /// Hard cast of the base class's stored presenter: a presenter of another type would throw
        /// here, while a null one yields null, which every method below tests before use.
        /// </summary>
        private NodePresenter Presenter
        {
            get { return (NodePresenter)_presenter; }
        }

        public NodeEventHandler(NodePresenter presenter) : base(presenter)
        {

        }

        #region Visible EnableIf Event Handlers

        /// <summary>
        /// Disable node tab if node is null
        /// </summary>
        public bool DisableIfNodeIsNull()
        {
            return Presenter != null && Presenter.Node != null;
        }

        /// <summary>
        /// Disable node if node isnt signal
        /// </summary>
        public bool DisableIfNodeNotTSSignal()
        {
            return Presenter != null && Presenter.Node != null && Presenter.Node is TSSignal;
        }

        /// <summary>
        /// Disable node if node isnt signal
        /// </summary>
        public bool DisableIfNodeNotTCSignal()
        {
            return Presenter != null && Presenter.Node != null && Presenter.Node is TCSignal;
        }

        /// <summary>
        /// Disable node if node isnt intersection
        /// </summary>
        public bool DisableIfNodeNotIntersection()
        {
            return Presenter != null && Presenter.Node != null && Presenter.Node is TCIntersection;
        }

        /// <summary>
        /// The value counts as invalid only when its string form is exactly "Error", and the match
        /// is case-sensitive, so "error" passes. A null value always counts as valid.
        /// </summary>
        public bool NodeValueValid<T>(T value)
        {
            if (value != null && value.ToString() == "Error") { return false; }
            return true;
        }

        public bool DisableCycle()
        {
            // This is a plain string comparison, so a null Cycle, or any text other than the
            // lowercase "disabled", returns true.
            if (Presenter != null && Presenter.Cycle != "disabled")
            {
                return true;
            }
            return false;
        }

        public bool DisableDelayAndLos()
        {
            // True whenever a time plan exists. Without one, it is true only for an unsignalised
            // node whose type is two-way NS, two-way EW or all-way; every other node or
            // unsignalised type gives false.
            if (Presenter != null &&
                ((Presenter.TimePlan != null)
                || (Presenter.Node is TCUnsig
                && ((((TCUnsig)Presenter.Node).UNS_IntType == eUnsigType.u2WayNS)
                || (((TCUnsig)Presenter.Node).UNS_IntType == eUnsigType.u2WayEW)
                || (((TCUnsig)Presenter.Node).UNS_IntType == eUnsigType.uAllWay)))
                ))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disable node if no coordination mode
        /// </summary>
        public bool DisableIfNoCoordinationMode()
        {
            if (Presenter != null && Presenter.Node != null && Presenter.TimePlan != null)
            {
                // The time plan is cast to TCTimePlan, so a plan of another type would throw. Only
                // the CycleRelative, TimeOfDay and SETC modes give true.
                eCoordinationMode coordinationMode = ((TCTimePlan)Presenter.TimePlan).GetCoordinationMode();
                if (coordinationMode == eCoordinationMode.CycleRelative || coordinationMode == eCoordinationMode.TimeOfDay || coordinationMode == eCoordinationMode.SETC)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disable node if time plan control type is actuated
        /// </summary>
        public bool DisableIfActuatedControl()
        {
            // True only when a node and a time plan are present and the plan's control type is not
            // actuated.
            if (Presenter != null && Presenter.Node != null && Presenter.TimePlan != null && !((TCTimePlan)Presenter.TimePlan).TimePlanControlTypeIsActuated())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determine if the controller for a single node is dependent
        /// </summary>
        public bool DisableController()
        {
            if (Presenter != null)
            {
                // NONE means no intersection has been seen yet. The first intersection found sets
                // the value, and any later intersection with a different control type turns it
                // into MULTIPLE, which then stays. For example, types A, A, B give A, then A, then
                // MULTIPLE.
                ControlTypeEnum retValue = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Presenter.Node == null)
                {
                    for (int i = 0; i <= Presenter.MultipleNodes.Count - 1; i++)
                    {
                        int iLoop = Presenter.MultipleNodes.GetListIntegerValue(i);
                        TCNode node = ((TCNetwork)Presenter.Network).NetNode(iLoop);
                        if (node is TCIntersection)
                        {
                            // If an intersection itself reports NONE, the next intersection starts
                            // the comparison over as if it were the first.
                            if (retValue == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                            {
                                retValue = node.GetControlType();
                            }
                            else
                            {
                                if (retValue != node.GetControlType())
                                {
                                    retValue = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (Presenter.Node is TCIntersection)
                    {
                        retValue = Presenter.Node.GetControlType();
                    }
                }
                // True when at least one intersection with a control type other than NONE was
                // found, whether the types agree or are mixed.
                if (retValue != ControlTypeEnum.NONE_CONTROLLER_TYPE)
                { 
                    return true;
                }
            }
            return false;
        }

        public bool DisableTimings()
        {
            if (Presenter != null)
            {
                // Encoding: 0 means no signal seen, 1 means unlocked, 2 means locked, and 3 means
                // the selection mixes locked and unlocked plans. Convert.ToInt32 maps false/true
                // to 0/1, and the +1 keeps both states above 0.
                int timingsLocked = 0;
                if (Presenter.Node == null)
                {
                    for (int i = 0; i <= Presenter.MultipleNodes.Count - 1; i++)
                    {
                        int iLoop = Presenter.MultipleNodes.GetListIntegerValue(i);
                        TCNode node = ((TCNetwork)Presenter.Network).NetNode(iLoop);
                        if (node is TCSignal)
                        {
                            if (timingsLocked == 0)
                            {
                                timingsLocked = Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                            }
                            else
                            {
                                if (timingsLocked != Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1)
                                {
                                    timingsLocked = 3;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (Presenter.Node is TCSignal)
                    {
                        timingsLocked = Convert.ToInt32(Presenter.Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                    }
                }
                // Any signal in the selection makes this true, whatever its lock state; the lock
                // value only decides which of 1, 2 or 3 is stored.
                if (timingsLocked > 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Optimise cycle event handler
        /// </summary>
        public bool OptCyclesClick()
        {
            if (Presenter != null)
            {
                bool lockMessage = false;
                // A positive NodeId restricts the loop to one pass on that node. Otherwise it
                // walks every id in MultipleNodes, and an empty list means nothing happens.
                int iMax = Presenter.MultipleNodes.Len();
                if (Presenter.NodeId > 0)
                {
                    iMax = 1;
                }
                for (int i = 0; i < iMax; i++)
                {
                    int iLoop = 0;
                    if (Presenter.NodeId > 0)
                    {
                        iLoop = Presenter.NodeId;
                    }
                    else
                    {
                        iLoop = Presenter.MultipleNodes.GetListIntegerValue(i);
                    }
                    // Each node gets its own transaction, opened before the type and lock checks
                    // and closed after logging. Even a node that is not a signal gets an empty
                    // begin/end pair.
                    TCNode node = ((TCNetwork)Presenter.Network).NetNode(iLoop);
                    ((TCNetwork)Presenter.Network).BeginTrans(true);
                    lockMessage = false;
                    if (node is TCSignal)
                    {
                        // "Optimise cycles" is done by optimising the splits for the scenario's
                        // natural cycle (cast to int). The plan is cast to TSTimePlan, so a signal
                        // with another plan type would throw.
                        if (!node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                        {
                            ((TSTimePlan)node.GetTimePlan()).OptimizeSplits((int)node.GetTimePlan().timePlanScenario.mNaturalCycle);
                        }
                        else
                        {
                            lockMessage = true;
                        }
                    }
                    // One error entry is written for each locked signal, inside that node's
                    // transaction.
                    if (lockMessage)
                    {
                        ((TCNetwork)Presenter.Network).project.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
                    }
                    ((TCNetwork)Presenter.Network).EndTrans();
                }
            }
            // Always returns true, whether or not anything was optimised or the presenter was
            // null.
            return true;
        }

        /// <summary>
        /// Optimise the splits event handler
        /// </summary>
        public bool OptSplitsClick()
        {
            if (Presenter != null)
            {
                bool lockMessage = false;
                int iMax = Presenter.MultipleNodes.Len();
                if (Presenter.NodeId > 0)
                {
                    iMax = 1;
                }
                for (int i = 0; i <= iMax - 1; i++)
                {
                    int iLoop = 0;
                    if (Presenter.NodeId > 0)
                    {
                        iLoop = Presenter.NodeId;
                    }
                    else
                    {
                        iLoop = Presenter.MultipleNodes.GetListIntegerValue(i);
                    }
                    TCNode node = ((TCNetwork)Presenter.Network).NetNode(iLoop);
                    ((TCNetwork)Presenter.Network).BeginTrans(true);
                    lockMessage = false;
                    if (node is TCSignal)
                    {
                        if (node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                        {
                            lockMessage = true;
                        }
                        // Same flow as OptCyclesClick, but the splits are optimised for the plan's
                        // current cycle (mTimePlanCycle), so the cycle length stays as it is.
                        if (!lockMessage) ((TSTimePlan)node.GetTimePlan()).OptimizeSplits(node.GetTimePlan().timePlanScenario.mTimePlanCycle);
                    }
                    if (lockMessage)
                    {
                        ((TCNetwork)Presenter.Network).project.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
                    }
                    ((TCNetwork)Presenter.Network).EndTrans();
                }
            }
            // Always returns true, including when every selected plan was locked.
            return true;
        }
        #endregion
    }
}
