/*
 * Backs the node-level HCM 7th bicycle property form, working on either one Node or, when Node is
 * null, the node ids held in MultipleNodes. Controller and Cycle scan that selection: matching
 * values show as one value, and differing ones show as a multiple marker. Every setter runs its
 * change through DoForEachSelectedNode, which checks light status, opens a project transaction,
 * calls the change for each target node with its time plan, and closes the transaction. Each
 * setter then raises NotifyPropertyChanged. UpdateControllerValues sizes the controller combo list
 * to match a single or mixed selection.
 */
using GrapHelpUnit;
using HCM7thBicycle;
using NetManagerUnit;
using System;
using LocaleUnit;
using LocaleFormUnit;
using SynchroStudio.Synchro;
using static SynchroStudio.Synchro.PropFormViewModelBase;
using System.Collections.ObjectModel;
using CommonConstants;
using AdditionalClasses;
using static NetManagerUnit.NetManagerUnitUnit;
using static PlanningGeneralUnit.PlanningGeneralUnitUnit;
using System.Windows;
using SynchroStudio.Synchro.Network;
using SynChildFormUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using SynMainFrmUnit;
using static SynMainFrm.SynMainFrmUnit;
using static SynchroStudio.Models.V12.Core.NetworkUnitUnit;
using NetOptionsFormUnit;
using Synchro.Models;
using SynchroStudio.SpecialFormViewModels;
using SynchroStudio.Views;
using static RecentFilesUnit.RecentFilesUnitUnit;
using SynSimGeneralUnit;
using static SynSimGeneralUnit.SynSimGeneralUnitUnit;
using static LocaleStringResUnit.LocaleStringsResUnitUnit;
using SynchroStudio.Models.V12.Core;
using SynTimePlansUnit;

namespace HCM7thBicycleNodeForm
{
    public class HCM7thNodeViewModel : PropFormViewModelBase
    {
        public HCM7thBicycle.SIM_HCM7thBicycle HCM7thBicycle { get; set; }         //node to work with
        /// <summary>
        /// Returns 0 when no single Node is set; DoForEachSelectedNode takes that as the signal to
        /// walk MultipleNodes instead.
        /// </summary>
        public short NodeId
        {
            get {
                if (Node != null) {
                    return Node.mNodeId;
                }
                return 0;
            }
            set
            {
                // A new id is applied only if it lies between 1 and MAX_NODE_ID - 1 and differs
                // from the current id. If the id is taken and the user does not answer Yes to
                // exchanging, the transaction is ended and the change is skipped.
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) => 
                {
                    // 只有当节点对象不为null且值有效（>0且小于上限）时才执行
                    if (node != null && value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                    {
                        // check if the new NodeId is free
                        if (Project.ActiveNetwork.nodes[value] != null && MessageBox.Show(
                            "A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro",
                            MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                        {
                            // cancel the transaction
                            Project.EndTrans(new SetOf<EFlagsEnum>());
                            return;
                        }

                        // change NodeId
                        node.SetNodeData(value, SIM_DataTypeEnum.itNodeNumber);

                        // in order to visualize changes, update Node pointer and relaunch node edit window with new node id
                        Node = Project.ActiveNetwork.NetNode(value);
                        frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, value);
                    }
                });
                NotifyPropertyChanged();    // update edit value and tooltip, if NodeId is unchanged
            }
        }     // logical ID
        
        /// <summary>
        /// Ids of the selected nodes, read only while Node is null.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new TIntegerValuesList();

        #region Controller
        /// <summary>
        /// For a mixed selection, only TCIntersection nodes count. The first one sets the type, and
        /// any later one with a different type gives MULTIPLE_CONTROLLER_TYPE. For example, two
        /// intersections with different controllers show as multiple. The chosen type is mapped to
        /// a combo index by ControllerTypeToIndex.
        /// </summary>
        public int Controller
        {
            get {
                ControlTypeEnum ctrlType = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null) {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++) {
                        int id = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(id);
                        if (node is TCIntersection) {
                            if (ctrlType == ControlTypeEnum.NONE_CONTROLLER_TYPE) {
                                ctrlType = node.GetControlType();
                            }
                            else if (ctrlType != node.GetControlType()) {
                                ctrlType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                            }
                        }
                    }
                }
                else if (Node is TCIntersection) {
                    ctrlType = Node.GetControlType();
                }
                return ControllerTypeToIndex(ctrlType);
            }
        }
        private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues 
        { 
            get
            {
                return _controllerComboValues;
            }
        }
        #endregion

        #region Cycle
        /// <summary>
        /// Only TCSignal nodes are read. A stored mTimePlanCycle is ten times the displayed number:
        /// 905 shows as "90.5". A result of 0 means no signal was found and shows "0". The value -1
        /// marks differing cycles and shows "multiple".
        /// </summary>
        public string Cycle
        {
            get {
                int valInt = 0;
                if (Node == null) {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++) {
                        int id = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(id);
                        if (node is TCSignal) {
                            if (valInt == 0) {
                                valInt = node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                            }
                            else if (valInt != node.GetTimePlan().timePlanScenario.mTimePlanCycle) {
                                valInt = -1;
                            }
                        }
                    }
                }
                else if (Node is TCSignal) {
                    valInt = Node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                }

                if (valInt > 0) {
                    return (Math.Round((double)valInt / (10), 1, MidpointRounding.AwayFromZero)).ToString("F1");
                }
                else if (valInt == 0) {
                    return "0";
                }
                else {
                    return "multiple";
                }
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    // The entered text is scaled by ten and rounded away from zero, so "90.5"
                    // becomes 905. Unparsable text gives 0, which fails the greater-than-3 test,
                    // so nothing is written.
                    int intVal = double.TryParse(value, out double dblVal) ? (int)Math.Round(dblVal * 10, MidpointRounding.AwayFromZero) : 0;
                    if (intVal > 3
                        && node != null && timePlan != null
                        && intVal != timePlan.timePlanScenario.mTimePlanCycle) {
                        // A locked time plan leaves the cycle unchanged and only shows a message
                        // for that node.
                        if (timePlan.timePlanScenario.mTimePlanIsLocked) {
                            // "Node timings are locked, value can't be changed"
                            // Can only change the Cycle Length if timing isn't locked
                            MessageBox.Show("Timings locked, value can't be changed", "Information",
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        } else {
                            node.SetNodeData(intVal, SIM_DataTypeEnum.itCycle);
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region AnalysisTimePeriod
        public int AnalysisTimePeriod
        {
            get {
                // Converts minutes to the displayed unit by multiplying by 10/6 and rounding away
                // from zero, so 15 minutes shows as 25.
                return (int)Math.Round(Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins * 10d / 6d, 0, MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    // MulDiv reverses the getter's scaling: 25 * 60 / 100 gives 15 minutes.
                    int valInt = DelphiFunctions.MulDiv(value, 60, 100);

                    // The period belongs to the whole network, so only the first selected node
                    // finds a difference. Later iterations see the value already stored and skip.
                    // The undo snapshot is taken before the write, and the network is flagged with
                    // NET_CHANGED_NET_SETTINGS.
                    if (valInt != Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins) {
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins = valInt;
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>() { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Bicycle

        /// <summary>
        /// One node-level value shared by the form; it is not read per selected node.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable BicycleSaturationFlowRate
        {
            get {
                return HCM7thBicycle.mBicyclesSaturationFlowRate;
            }
            set
            {
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (HCM7thBicycle != null) {
                        // A non-positive mDataAndFlag resets the rate to
                        // HCM7th_DEFAULT_BICYCLE_SATURATION_FLOW_RATE. A positive one is stored as
                        // an override through OverrideIfChanged. The same HCM7thBicycle object is
                        // updated on every iteration.
                        if (value.mDataAndFlag <= 0) {
                            HCM7thBicycle.mBicyclesSaturationFlowRate = IntToOverridable(global::HCM7thBicycle.HCM7thBicycleUnit.HCM7th_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
                        }
                        else {
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM7thBicycle.mBicyclesSaturationFlowRate, GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// A mixed selection gets one more row than a single node, CONTROLLER_TYPE_ROW_NUMBER + 1,
        /// presumably for the multiple-type entry. The collection is grown and trimmed in place
        /// rather than replaced, so existing items stay put.
        /// </summary>
        public void UpdateControllerValues()
        {
            int ctrlCount;
            if (Node == null) {
                // mixed selection
                ctrlCount = CONTROLLER_TYPE_ROW_NUMBER + 1;
            }
            else {
                ctrlCount = CONTROLLER_TYPE_ROW_NUMBER;
            }
            // Appends only the missing rows. Each is named from CONTROLLER_TYPE_SHORT_STRINGS
            // through INDEX_TO_CONTROLLER_TYPE and uses its row index as its value.
            for (int i = _controllerComboValues.Count; i <= ctrlCount - 1; i++) {
                ControlTypeEnum controlType = INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new ComboBoxStringItem() {
                    Name = CONTROLLER_TYPE_SHORT_STRINGS[(int)controlType],
                    Value = i
                });
            }
            // Removes surplus rows from the end, for example when switching from a mixed selection
            // back to a single node.
            for (; ctrlCount < _controllerComboValues.Count; ) {
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }
        }

        #region Delegates
        /// <summary>
        /// Returns before opening a transaction when the light status forbids edits, so the action
        /// never runs.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
        {
            if (NotAllowedForLightStatus()){
                return;
            }

            Project.BeginTrans(true);
            int count = MultipleNodes.Len();
            // A single selected node takes priority: the action runs once for NodeId even if
            // MultipleNodes holds entries.
            if (NodeId > 0) {
                count = 1;
            }
            for (int i = 0; i <= count - 1; i++) {
                int id;
                if (NodeId > 0) {
                    id = NodeId;
                }
                else {
                    id = MultipleNodes.GetListIntegerValue(i);
                }
                TCNode node = Project.ActiveNetwork.NetNode(id);
                // The node's time plan is cast to TSTimePlan and passed alongside it, so Cycle can
                // check locking and compare the current cycle.
                action(Project.ActiveNetwork.NetNode(id), (TSTimePlan)node.GetTimePlan());
            }
            // Closes the transaction opened above with an empty flag set once every target node
            // has been processed.
            Project.EndTrans(new SetOf<EFlagsEnum>());
        }
        #endregion
    }

}
