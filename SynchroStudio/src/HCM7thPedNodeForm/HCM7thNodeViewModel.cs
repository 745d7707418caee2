/*
 * View model behind a property form that edits pedestrian settings (elderly share, upgrade slope,
 * walking speed) and node settings (ID, cycle, analysis period) for either one node in `Node` or a
 * multi-selection listed in `MultipleNodes`. Getters read from the single node, or walk the listed
 * nodes and fold their values into one result or a mixed marker. Every setter sends its change
 * through `DoForEachSelectedNode`. That method opens a project transaction and applies the change
 * to one node or to each listed node. It then writes `HCM7thPed` back to a single `Node` and
 * closes the transaction. `UpdateControllerValues` resizes the controller combo list to match the
 * kind of selection.
 */
using AdditionalClasses;
using CommonConstants;
using GrapHelpUnit;
using SynChildFormUnit;
using SynMainFrm;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynTimePlansUnit;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace HCM7thPedNodeForm
{
    public class HCM7thNodeViewModel : PropFormViewModelBase
    {
        /// <summary>
        /// Backing list for the controller combo. `UpdateControllerValues` grows and shrinks it in
        /// place, so bound views keep the same collection instance.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();
        public HCM7thPed.SIM_HCM7thPed HCM7thPed { get; set; }
        /// <summary>
        /// Reads 0 when there is no single `Node`, so a multi-selection reports ID 0 and
        /// `DoForEachSelectedNode` then uses the list.
        /// </summary>
        public short NodeId
        {
            get => (Node == null ? (short)0 : Node.mNodeId);
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Accepts only IDs strictly between 0 and `MAX_NODE_ID` that differ from the
                    // current one; anything else is ignored silently.
                    if (node != null && value > 0 && value < GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                    {
                        if (Project.ActiveNetwork.nodes[value] != null)
                        {
                            // The target ID is already taken, so the user must agree to swap;
                            // answering No ends the transaction and skips the renumbering.
                            if (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                            {
                                Project.EndTrans(default(SetOf<EFlagsEnum>));
                                return;
                            }
                        }

                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
                        // Re-fetches `Node` under its new ID so later reads and the write-back in
                        // `DoForEachSelectedNode` use the renumbered node.
                        Node = Project.ActiveNetwork.NetNode(value);
                        SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, value, 0, false, TFormView.fvUseCurrent);
                    }
                });
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// For a multi-selection, only signal nodes count. Cycles of 90 and 90 give "90", while 90
        /// and 100 set -1 and give "multiple". With no signals the result stays 0 and shows "0".
        /// </summary>
        public string Cycle
        {
            get
            {
                int cycle = 0;
                if (Node == null)
                {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int nodeId = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(nodeId);
                        if (node is TCSignal)
                        {
                            if (cycle == 0)
                            {
                                cycle = node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                            }
                            else if (cycle != node.GetTimePlan().timePlanScenario.mTimePlanCycle)
                            {
                                cycle = -1;
                            }
                        }
                    }
                }
                else
                {
                    if (Node is TCSignal signal)
                    {
                        cycle = signal.GetTimePlan().timePlanScenario.mTimePlanCycle;
                    }
                }

                if (cycle > 0)
                {
                    return cycle.ToString();
                }
                else if (cycle == 0)
                {
                    return "0";
                }
                else
                {
                    return "multiple";
                }
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Ignores text that is not an integer, values of 3 or less, nodes without a
                    // time plan and unchanged cycles.
                    if (node != null && Int32.TryParse(value, out int intVal) && intVal > 3 && timePlan != null && intVal != timePlan.timePlanScenario.mTimePlanCycle)
                    {
                        // Locked timings are reported to the user and left unchanged for that
                        // node, while other selected nodes are still updated.
                        if (timePlan.timePlanScenario.mTimePlanIsLocked)
                        {
                            MessageBox.Show("Timings locked, value can't be changed", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        else
                        {
                            node.SetNodeData(intVal, SIM_DataTypeEnum.itCycle);
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Folds intersection control types the same way as `Cycle`. Differing types become
        /// `MULTIPLE_CONTROLLER_TYPE`, and the result is mapped to a combo row index.
        /// </summary>
        public int Controller
        {
            get
            {
                GrapHelpUnit.ControlTypeEnum controlType = GrapHelpUnit.ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++)
                    {
                        int nodeId = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(nodeId);
                        if (node is TCIntersection)
                        {
                            if (controlType == GrapHelpUnit.ControlTypeEnum.NONE_CONTROLLER_TYPE)
                            {
                                controlType = node.GetControlType();
                            }
                            else if (controlType != node.GetControlType())
                            {
                                controlType = GrapHelpUnit.ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                            }
                        }
                    }
                }
                else
                {
                    if (Node is TCIntersection)
                    {
                        controlType = Node.GetControlType();
                    }
                }

                return GrapHelpUnit.GrapHelpUnitUnit.ControllerTypeToIndex(controlType);
            }
        }
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues
        {
            get => _controllerComboValues;
        }
        public int AnalysisTimePeriod
        {
            // Shows the network analysis period in hundredths of an hour: 15 minutes gives 150/6 =
            // 25.
            get => Convert.ToInt32(Math.Round(Convert.ToDouble(Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins * 10) / 6, 0, MidpointRounding.AwayFromZero));
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Converts back to minutes with `MulDiv`, so 25 gives 15. The period is
                    // network-wide: after the first node stores it, later iterations see no
                    // difference and skip the write.
                    int intensity = AdditionalClasses.DelphiFunctions.MulDiv(value, 60, 100);
                    if (intensity != Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins)
                    {
                        // The network is saved for undo before it is changed, and the
                        // `NET_CHANGED_NET_SETTINGS` flag is raised afterward.
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins = intensity;
                        SetOf<CommonConstants.NetworkChangeEnumsSetEnum> changes = default(SetOf<CommonConstants.NetworkChangeEnumsSetEnum>);
                        changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Project.ActiveNetwork.AddToNetworkCurChanges(changes);
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int ElderlyPeds
        {
            get => HCM7thPed.mElderlyPedPercent;
            set
            {
                // The lambda ignores its node and writes the one shared `HCM7thPed` object, so the
                // same value is set once per selected node.
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (HCM7thPed != null)
                    {
                        HCM7thPed.mElderlyPedPercent = value;
                        // A speed the user has not overridden is recalculated from the new
                        // percentage. An overridden speed is kept.
                        if (!GrapHelpUnitUnit.DataIsOverridden(HCM7thPed.mHCM7thPedSpeed))
                        {
                            HCM7thPed.SetDefaultAdjustedPedSpeed();
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int UpgradeSlope
        {
            get => HCM7thPed.mUpgradeSlopePercent;
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (HCM7thPed != null)
                    {
                        HCM7thPed.mUpgradeSlopePercent = value;
                        if (!GrapHelpUnitUnit.DataIsOverridden(HCM7thPed.mHCM7thPedSpeed))
                        {
                            HCM7thPed.SetDefaultAdjustedPedSpeed();
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public GrapHelpUnit.SIM_Overridable PedSpeed
        {
            get => HCM7thPed.mHCM7thPedSpeed;
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (HCM7thPed != null)
                    {
                        // Zero or a negative value drops back to the default adjusted speed. A
                        // positive value goes to `OverrideIfChanged` as an integer.
                        if (value.mDataAndFlag <= 0)
                        {
                            HCM7thPed.SetDefaultAdjustedPedSpeed();
                        }
                        else
                        {
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM7thPed.mHCM7thPedSpeed, GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Node IDs of the current multi-selection, used when there is no single `Node`.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new GrapHelpUnit.TIntegerValuesList();
        public void UpdateControllerValues()
        {
            //Update values
            int rowsCount;
            // A multi-selection gets one more row than a single node, taken from the next entry of
            // `INDEX_TO_CONTROLLER_TYPE`.
            if (Node == null)
            {
                rowsCount = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1;
            }
            else
            {
                rowsCount = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;
            }

            // Appends only the rows beyond the current count and drops trailing surplus rows, so
            // existing items survive. For example, switching from a single node to a
            // multi-selection adds exactly one row, and switching back removes it.
            for (int i = (_controllerComboValues.Count); i <= rowsCount - 1; i++)
            {
                GrapHelpUnit.ControlTypeEnum controlType = GrapHelpUnit.GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new ComboBoxStringItem
                {
                    Name = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(byte)controlType],
                    Value = i
                });
            }

            while (rowsCount < _controllerComboValues.Count)
            {
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }
        }
        /// <summary>
        /// Does nothing at all when `NotAllowedForLightStatus` is true. Otherwise it runs the
        /// action for `NodeId` alone when that ID is positive, or for each ID in `MultipleNodes`,
        /// passing each node's time plan.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
        {
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }

            // Paired with the `EndTrans` at the end so that all per-node edits form one
            // transaction.
            Project.BeginTrans(true);
            int range = MultipleNodes.Len();
            if (NodeId > 0)
            {
                range = 1;
            }

            for (int i = 0; i <= (range - 1); i++)
            {
                int nodeId;
                if (NodeId > 0)
                {
                    nodeId = NodeId;
                }
                else
                {
                    nodeId = MultipleNodes.GetListIntegerValue(i);
                }

                TCNode node = Project.ActiveNetwork.NetNode(nodeId);
                action.Invoke(Project.ActiveNetwork.NetNode(nodeId), (TSTimePlan)(object)node.GetTimePlan());
            }

            // Only a single node receives the edited pedestrian parameters. For a multi-selection
            // they stay in `HCM7thPed`.
            if (Node != null)
            {
                HCM7thPed.WritePedParameters(Node);
            }

            Project.EndTrans(default(SetOf<EFlagsEnum>));
        }
    }
}
