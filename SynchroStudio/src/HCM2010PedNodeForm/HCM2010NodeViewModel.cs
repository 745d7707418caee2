/*
 * Backs a property form that edits pedestrian settings for either one bound node (Node) or a
 * multi-node selection (the IDs in MultipleNodes). Getters read from Node, from the selected
 * nodes, from the active network or from the shared HCM2010Ped object. The Cycle and Controller
 * getters collapse differing values across a selection into a "multiple" result. Every setter goes
 * through DoForEachSelectedNode, which runs the edit inside one project transaction per
 * assignment, and then raises change notification. UpdateControllerValues resizes the controller
 * choices depending on whether Node is set.
 */
using AdditionalClasses;
using GrapHelpUnit;
using HCM2010Ped;
using SynchroStudio.Models.V12.Core;
using SynMainFrm;
using SynTimePlansUnit;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace HCM2010PedNodeForm {
    public class HCM2010NodeViewModel : SynchroStudio.Synchro.PropFormViewModelBase {
        public SIM_HCM2010Ped HCM2010Ped { get; set; }
        /// <summary>
        /// Reads 0 when no single node is bound, and DoForEachSelectedNode treats 0 as the signal
        /// to work on the multi-node selection instead.
        /// </summary>
        public short NodeId {
            get {
                if (Node != null) {
                    return Node.mNodeId;
                }
                return 0;
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    // IDs outside 1 to MAX_NODE_ID - 1 are ignored, and so is the node's current
                    // ID.
                    if (node != null && (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID) && value != NodeId) {
                        // When the new ID is already taken, the user is asked whether to exchange
                        // IDs, and any answer other than Yes leaves the node unchanged.
                        if (Project.ActiveNetwork.nodes[value] != null &&
                            MessageBox.Show(
                                "A node with ID " + Convert.ToString(value) +
                                " already exists. Would you like to exchange IDs?", "Synchro",
                                MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes) {
                            return;
                        }
                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
                        // Rebinds Node under its new ID and reopens the node edit form for it, so
                        // later getters read the renumbered node.
                        Node = Project.ActiveNetwork.NetNode(value);
                        SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwNodeEdit, value, 0, false,
                            CommonConstants.TFormView.fvUseCurrent);
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public string Cycle {
            get {
                {
                    // cycle uses 0 to mean no signal was found and -1 to mean the signals
                    // disagree; for example, cycles 60 and 60 give "60", while 60 and 90 give
                    // "multiple".
                    int cycle = 0;
                    if (Node == null) {
                        for (int index = 0; index <= MultipleNodes.Count - 1; index++) {
                            int node1 = MultipleNodes.GetListIntegerValue(index);
                            TCNode node2 = Project.ActiveNetwork.NetNode(node1);
                            if (node2 is TCSignal) {
                                if (cycle == 0) {
                                    cycle = ((TCSignal)node2).GetTimePlan().timePlanScenario.mTimePlanCycle;
                                } else if (cycle != ((TCSignal)node2).GetTimePlan().timePlanScenario.mTimePlanCycle) {
                                    cycle = -1;
                                }
                            }
                        }
                    } else if (Node is TCSignal) {
                        cycle = ((TCSignal)Node).GetTimePlan().timePlanScenario.mTimePlanCycle;
                    }

                    if (cycle > 0) {
                        return cycle.ToString();
                    } else if (cycle == 0) {
                        return "0";
                    } else {
                        return "multiple";
                    }
                }
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    int newCycle;
                    // The edit is skipped for non-numeric text, for cycles of 3 or less, for nodes
                    // without a time plan and for a cycle equal to the current one.
                    if (node != null && int.TryParse(value, out newCycle) && newCycle > 3 && timePlan != null &&
                        newCycle != timePlan.timePlanScenario.mTimePlanCycle) {
                        // A locked time plan rejects the change with a message, and the node keeps
                        // its cycle.
                        if (timePlan.timePlanScenario.mTimePlanIsLocked) {
                            MessageBox.Show("Timings locked, value can't be changed", "Information", MessageBoxButton.OK,
                                MessageBoxImage.Information);
                            return;
                        }
                        node.SetNodeData(newCycle, SIM_DataTypeEnum.itCycle);
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int Controller {
            get {
                // Uses the same aggregation as Cycle but over intersections: NONE until the first
                // intersection is found, then MULTIPLE once two control types differ; the result
                // is mapped to a combo index.
                ControlTypeEnum cntrlType = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null) {
                    for (int index = 0; index <= MultipleNodes.Count - 1; index++) {
                        int node1 = MultipleNodes.GetListIntegerValue(index);
                        TCNode node2 = Project.ActiveNetwork.NetNode(node1);
                        if (node2 is TCIntersection) {
                            if (cntrlType == ControlTypeEnum.NONE_CONTROLLER_TYPE) {
                                cntrlType = node2.GetControlType();
                            } else if (cntrlType != node2.GetControlType()) {
                                cntrlType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                            }
                        }
                    }
                } else if (Node is TCIntersection) {
                    cntrlType = Node.GetControlType();
                }
                return GrapHelpUnitUnit.ControllerTypeToIndex(cntrlType);
            }
        }
        public ObservableCollection<SynchroStudio.Synchro.ComboBoxStringItem> ControllerComboValues => _controllerComboValues;
        public int AnalysisTimePeriod {
            get {
                // Shows the network-wide analysis period in minutes scaled by 10/6 and rounded
                // half away from zero, so 15 minutes gives 150 / 6 = 25.
                return (int)Math.Round((Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins * 10) / 6.0, 0, MidpointRounding.AwayFromZero);
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    // Scales back by 6/10, so 25 becomes 15 minutes; because the value is
                    // network-wide, only the first node changes it, and later nodes find it
                    // already equal.
                    int newValue = DelphiFunctions.MulDiv(value, 6, 10);
                    if (newValue != Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins) {
                        // The network is saved for undo before the write, then flagged as having
                        // changed settings.
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins = newValue;
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<CommonConstants.NetworkChangeEnumsSetEnum> {
                            CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS
                        });
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int ElderlyPeds {
            get { return HCM2010Ped.mElderlyPedPercent; }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    if (HCM2010Ped != null) {
                        HCM2010Ped.mElderlyPedPercent = value;
                        // A changed elderly share recomputes the default pedestrian speed unless
                        // the user has overridden that speed.
                        if (!GrapHelpUnitUnit.DataIsOverridden(HCM2010Ped.mHCM2010PedSpeed)) {
                            HCM2010Ped.SetDefaultAdjustedPedSpeed();
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public int UpgradeSlope {
            get { return HCM2010Ped.mUpgradeSlopePercent; }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    if (HCM2010Ped != null) {
                        HCM2010Ped.mUpgradeSlopePercent = value;
                        // Follows the same rule as ElderlyPeds: the slope only feeds the default
                        // speed while that speed is not overridden.
                        if (!GrapHelpUnitUnit.DataIsOverridden(HCM2010Ped.mHCM2010PedSpeed)) {
                            HCM2010Ped.SetDefaultAdjustedPedSpeed();
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        public SIM_Overridable PedSpeed {
            get { return HCM2010Ped.mHCM2010PedSpeed; }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    if (HCM2010Ped != null) {
                        // A zero or negative entry drops the override and restores the computed
                        // default speed.
                        if (value.mDataAndFlag <= 0) {
                            HCM2010Ped.SetDefaultAdjustedPedSpeed();
                            return;
                        }
                        // A positive entry is stored as an override through OverrideIfChanged.
                        GrapHelpUnitUnit.OverrideIfChanged(ref HCM2010Ped.mHCM2010PedSpeed, GrapHelpUnitUnit.OverridableToInt(value));
                    }
                });
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Node IDs of the multi-node selection, read whenever Node is null.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new TIntegerValuesList();
        private ObservableCollection<SynchroStudio.Synchro.ComboBoxStringItem> _controllerComboValues = new ObservableCollection<SynchroStudio.Synchro.ComboBoxStringItem>();
        public void UpdateControllerValues() {
            // A multi-node selection gets one more entry than the single-node list.
            int index = Node == null
                ? GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER + 1
                : GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;
            // add missing values
            for (int n = _controllerComboValues.Count; n <= index - 1; n++) {
                // Only the missing tail entries are added, each with a Value equal to its position
                // n, so existing items stay in place.
                ControlTypeEnum Type = GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[n];
                _controllerComboValues.Add(new SynchroStudio.Synchro.ComboBoxStringItem() {
                    Name = GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(byte)Type],
                    Value = n
                });
            }
            // remove unactual values
            while (index < _controllerComboValues.Count) {
                // Surplus entries are removed from the end until exactly index items remain.
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }
        }
        /// <summary>
        /// Runs action once for the bound node if NodeId is positive, otherwise once for each ID in
        /// MultipleNodes, passing each node with its time plan.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action) {
            // When the light status does not allow edits, nothing runs and no transaction is
            // opened.
            if (NetworkUnitUnit.NotAllowedForLightStatus()) {
                return;
            }
            // All changes from one assignment happen between BeginTrans and EndTrans.
            Project.BeginTrans(true);
            int allSelectedNodeCount = MultipleNodes.Len();
            if (NodeId > 0) {
                allSelectedNodeCount = 1;
            }
            for (int n = 0; n <= allSelectedNodeCount - 1; n++) {
                int nodeNumber;
                if (NodeId > 0) {
                    nodeNumber = NodeId;
                } else {
                    nodeNumber = MultipleNodes.GetListIntegerValue(n);
                }
                TCNode node = Project.ActiveNetwork.NetNode(nodeNumber);
                // The node is looked up again for the action, while the time plan comes from the
                // first lookup, cast to TSTimePlan.
                action(Project.ActiveNetwork.NetNode(nodeNumber), (TSTimePlan)node.GetTimePlan());
            }
            // Edits to the shared HCM2010Ped object are written back to a node only when a single
            // Node is bound.
            if (Node != null) {
                HCM2010Ped.WritePedParameters(Node);
            }
            Project.EndTrans(new SetOf<EFlagsEnum>());
        }
    }
}
