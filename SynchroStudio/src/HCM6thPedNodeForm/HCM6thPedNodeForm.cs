/*
 * Backs a node property form for pedestrian analysis settings, exposing node ID, cycle, controller
 * type, analysis period, elderly pedestrian share, upgrade slope and pedestrian speed as bindable
 * properties. Each setter funnels its change through DoForEachSelectedNode, which runs inside a
 * project transaction and applies the change either to the single active Node or to every ID in
 * MultipleNodes. When several nodes are selected, the getters merge the nodes' values into one, or
 * into a "multiple" marker where they differ. Pedestrian values live in the shared HCM6thPed
 * object, which is written back to a node only when a single Node is active.
 */
using System;
using System.Collections.ObjectModel;
using AdditionalClasses;
using HCM6thPed;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using GrapHelpUnit;
using SynNetworkSUnit;
using SynTimePlansUnit;

namespace HCM6thPedNodeForm {
    using static AdditionalClasses.DelphiFunctions;
    using static GrapHelpUnit.GrapHelpUnitUnit;

    public class HCM6thNodeViewModel : PropFormViewModelBase {
        #region Properties

        /// <summary>
        /// Must be assigned before the elderly, slope and speed getters are read, since those
        /// getters dereference it directly.
        /// </summary>
        public SIM_HCM6thPed HCM6thPed {
            get;
            set;
        }

        /// <summary>
        /// Node ID of the active Node. Pushing a new ID will move to that node.
        /// </summary>
        public short NodeId {
            // A result of 0 means no single node is active, and DoForEachSelectedNode then
            // switches to the MultipleNodes list.
            get {
                if (Node != null) {
                    return Node.mNodeId;
                }
                return 0;
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    // Only IDs strictly between 0 and MAX_NODE_ID that differ from the current ID
                    // are applied; anything else is ignored silently.
                    if (node != null && value > 0 && value < MAX_NODE_ID && value != NodeId) {
                        // If another node already owns the ID, the user must confirm an exchange;
                        // declining leaves the ID unchanged.
                        if (Project.ActiveNetwork.nodes[value] != null)
                            if (System.Windows.MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation) != System.Windows.MessageBoxResult.Yes) {
                                Project.EndTrans();
                                return;
                            }
                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);
                        // Node is re-fetched by its new ID and the property form is reopened, so
                        // the form follows the renumbered node.
                        Node = Project.ActiveNetwork.NetNode(value);
                        SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwNodeEdit, value, 0, false, CommonConstants.TFormView.fvUseCurrent);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();

        
        /// <summary>
        /// Cycle length of the selected signals.
        /// </summary>
        public string Cycle {
            get {
                var cycle = 0;
                if (Node == null) {
                    // Only signal nodes count: the first signal's cycle is kept, and any later
                    // mismatch sets -1, which stays -1 because no real cycle equals it. For
                    // example, cycles 90, 90 and 120 give 90, then 90, then -1, which shows as
                    // "multiple".
                    for (var i = 0; i < MultipleNodes.Count; i++) {
                        var nodeId = MultipleNodes.GetListIntegerValue(i);
                        var node = Project.ActiveNetwork.NetNode(nodeId);
                        if (node is TCSignal) {
                            if (cycle == 0)
                                cycle = node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                            else if (cycle != node.GetTimePlan().timePlanScenario.mTimePlanCycle) {
                                cycle = -1;
                            }
                        }
                    }
                }
                else if (Node is TCSignal) {
                    cycle = Node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                }

                if (cycle > 0) {
                    return cycle.ToString();
                }

                // Zero means no signal was found among the selection.
                if (cycle == 0) return "0";
                return "multiple";
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    if (node != null && int.TryParse(value, out var cycleVal))
                    {
                        // Text that is not a number, or a cycle of 3 or less, is ignored with no
                        // message.
                        if (cycleVal > 3)
                        {
                            if (timePlan != null)
                            {
                                if (cycleVal != timePlan.timePlanScenario.mTimePlanCycle)
                                {
                                    // A locked plan skips only this node after the message; the
                                    // remaining selected nodes are still processed.
                                    if (timePlan.timePlanScenario.mTimePlanIsLocked)
                                    {
                                        System.Windows.MessageBox.Show("Timings locked, value can't be changed", "Information",
                                            System.Windows.MessageBoxButton.OK,
                                            System.Windows.MessageBoxImage.Asterisk);
                                        return;
                                    }

                                    node.SetNodeData(cycleVal, SIM_DataTypeEnum.itCycle);
                                }
                            }
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Controller type for combobox.
        /// </summary>
        public int Controller {
            get {
                // Uses the same merge as Cycle: NONE when no intersection is found, and MULTIPLE
                // as soon as two intersections differ.
                ControlTypeEnum controllers = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    for (var i = 0; i < MultipleNodes.Count; i++)
                    {
                        var nodeId = MultipleNodes.GetListIntegerValue(i);
                        var node = Project.ActiveNetwork.NetNode(nodeId);
                        if (node is TCIntersection)
                        {
                            if (controllers == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                                controllers = node.GetControlType();
                            else if (controllers != node.GetControlType())
                            {
                                controllers = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                            }
                        }
                    }
                }
                else if (Node is TCIntersection)
                    controllers = Node.GetControlType();

                // Converts the merged type into a position in ControllerComboValues.
                return GrapHelpUnitUnit.ControllerTypeToIndex(controllers);
            }
        }

        /// <summary>
        /// ComboBox items to show for controller type.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues => _controllerComboValues;

        public int AnalysisTimePeriod {
            get {
                // Minutes are shown as hundredths of an hour (mins*100/60): 15 min gives 25 and 60
                // min gives 100.
                return (int) Math.Round(Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins*10/6d, 0, MidpointRounding.AwayFromZero);
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    // Converts back with value*60/100, so 25 gives 15 minutes.
                    var AnalysisTimePeriodInMins = MulDiv(value, 60, 100);
                    // The period is network-wide but the action runs once per selected node; this
                    // check means only the first pass saves undo data and records a change.
                    if (AnalysisTimePeriodInMins != Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins)
                    {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins = AnalysisTimePeriodInMins;
                        var changes = default(SetOf<CommonConstants.NetworkChangeEnumsSetEnum>);
                        changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Project.ActiveNetwork.AddToNetworkCurChanges(changes);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int ElderlyPeds {
            get {
                return HCM6thPed.mElderlyPedPercent;
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    if (HCM6thPed != null) {
                        HCM6thPed.mElderlyPedPercent = value;
                        // An explicitly overridden speed is kept; otherwise the default speed is
                        // recomputed from the new inputs.
                        if (!DataIsOverridden(HCM6thPed.mHCM6thPedSpeed)) HCM6thPed.SetDefaultAdjustedPedSpeed();
                    }
                });
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// Upgrade slope in percent.
        /// </summary>
        public int UpgradeSlope {
            get {
                return HCM6thPed.mUpgradeSlopePercent;
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    if (HCM6thPed != null) {
                        HCM6thPed.mUpgradeSlopePercent = value;
                        if (!DataIsOverridden(HCM6thPed.mHCM6thPedSpeed)) HCM6thPed.SetDefaultAdjustedPedSpeed();
                    }
                });
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Pedestrian speed.
        /// </summary>
        public SIM_Overridable PedSpeed {
            get {
                return HCM6thPed.mHCM6thPedSpeed;
            }
            set {
                DoForEachSelectedNode((node, timePlan) => {
                    // A non-positive value resets the speed to its computed default; a positive
                    // value is stored as an override only if it differs.
                    if (HCM6thPed != null)
                        if (value.mDataAndFlag <= 0)
                            HCM6thPed.SetDefaultAdjustedPedSpeed();
                        else
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM6thPed.mHCM6thPedSpeed, OverridableToInt(value));
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// IDs of the selected nodes, used only when no single Node is active.
        /// </summary>
        public TIntegerValuesList MultipleNodes {
            get;
        } = new TIntegerValuesList();
        #endregion

        public void UpdateControllerValues() {
            // With no single node there is one extra entry.
            var NumUsedControllerTypeStrings = CONTROLLER_TYPE_ROW_NUMBER;
            if (Node == null)
            {
                NumUsedControllerTypeStrings = CONTROLLER_TYPE_ROW_NUMBER + 1;
            }

            var controlTypeStrings = this._controllerComboValues;
            // Existing items are kept and only the missing tail is appended, so each item's Value
            // stays equal to its index.
            for (var index = controlTypeStrings.Count; index < NumUsedControllerTypeStrings; index++)
            {
                var i = INDEX_TO_CONTROLLER_TYPE[index];
                controlTypeStrings.Add(new ComboBoxStringItem
                {
                    Name = CONTROLLER_TYPE_SHORT_STRINGS[(byte) i],
                    Value = index
                });
            }

            // Trims surplus items from the end when switching back to a single node.
            while (NumUsedControllerTypeStrings < controlTypeStrings.Count)
            {
                controlTypeStrings.RemoveAt(controlTypeStrings.Count-1);
            }
        }

        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action) {
            // Nothing is changed, and no transaction is opened, when the light status disallows
            // edits.
            if (NetworkUnitUnit.NotAllowedForLightStatus()) {
                return;
            }

            var timePlansToCopyTo = MultipleNodes;

            // Begin and end a transaction so changes persist.
            Project.BeginTrans(true);

            var numTimePlans = timePlansToCopyTo.Len();

            // In single-node mode only the active node is processed, and MultipleNodes is ignored.
            if (NodeId > 0) {
                numTimePlans = 1;
            }
            for (var i = 0; i < numTimePlans; i++)
            {
                int id;
                if (NodeId > 0) {
                    id = NodeId;
                } else {
                    id = timePlansToCopyTo.GetListIntegerValue(i);
                }
                var node = Project.ActiveNetwork.NetNode(id);
                action(Project.ActiveNetwork.NetNode(id), (TSTimePlan) node.GetTimePlan());
            }
            // The pedestrian parameters are copied onto a node only in single-node mode.
            if (Node != null)
                HCM6thPed.WritePedParameters(Node);
            Project.EndTrans();
        }
    }
}
