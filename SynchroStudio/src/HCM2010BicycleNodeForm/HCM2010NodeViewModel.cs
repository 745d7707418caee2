/*
 * Backs a property form for either a single node or a multi-node selection, exposing node ID,
 * controller type, cycle length, analysis period and bicycle saturation flow rate for binding.
 * Getters read Node when it is set and otherwise scan the ids in MultipleNodes, folding differing
 * values into a "multiple" marker. Every setter routes its edit through DoForEachSelectedNode,
 * which wraps it in one project transaction and applies it to the single node or to each listed
 * node, then raises a property-change notification. UpdateControllerValues is called when the
 * edited node changes so the combo list matches it.
 */
using CommonConstants;
using GrapHelpUnit;
using HCM2010Bicycle;
using SynchroStudio.Models.V12.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static GrapHelpUnit.SIM_INI;
using static HCM2010BicycleNodeForm.HCM2010BicycleNodeFormUnit;
using SynchroStudio.Networks;
using SynchroStudio.Models.Core;
using SynchroStudio.Synchro;
using static Syrolio.Synchro.ObservableCollectionHelpers;
using System.Windows;
using static SyrolioDataAccessLibrary.Database.TableSupport.TableStorageHelpers;
using AdditionalClasses;
using SynchroStudio.Models.V12;
using System.Windows.Forms;
using static AdditionalClasses.DelphiFunctions;
using static CommonConstants;
using static CommonConstants.CalculationReports;
using static HCM2010Form.HCM2010FormUnit;
using static System.Math;
using static SynccUnit;
using SpeedDataUnit;
using SPESLib;
using static SynccUnit.SynccUnitUnit;

namespace HCM2010BicycleNodeForm
{
    public class HCM2010NodeViewModel : PropFormViewModelBase
    {
        /// <summary>
        /// Holds the bicycle data whose saturation flow rate BicycleSaturationFlowRate edits; the
        /// setter writes nothing while it is null.
        /// </summary>
        public HCM2010_SIM_Bicycle HCM2010Bicycle { get; set; }


        /// <summary>
        /// Returns 0 when no single node is set, and DoForEachSelectedNode treats that 0 as the
        /// multi-selection case.
        /// </summary>
        public short NodeId
        {
            get
            {
                if (Node != null)
                {
                    return (short)Node.mNodeId;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    int oldNodeId;
                    int newNodeId;
                    oldNodeId = NodeId;
                    newNodeId = value;
                    // Only a change to a different id strictly between 0 and MAX_NODE_ID is
                    // applied; entering the current id, 0 or a negative number does nothing.
                    if (node != null && newNodeId > 0 && newNodeId < MAX_NODE_ID && newNodeId != oldNodeId)
                    {
                        // If the target id is already taken, the user must agree to exchange ids;
                        // declining ends the transaction and leaves the id unchanged.
                        if (Project.ActiveNetwork.nodes[newNodeId] != null)
                        {
                            if (System.Windows.MessageBox.Show("A node with ID " + System.Convert.ToString(newNodeId) + " already exists. Would you like to exchange IDs?", "Synchro", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation) != System.Windows.MessageBoxResult.Yes)
                            {
                                Project.EndTrans(new SetOf<EFlagsEnum>());
                                return;
                            }
                        }

                        node.SetNodeData(newNodeId, SIM_DataTypeEnum.itNodeNumber);
                        // Node is fetched again under the new id so later getters read the
                        // renumbered node, and the property form is reopened for that id.
                        Node = Project.ActiveNetwork.NetNode(newNodeId);
                        SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwNodeEdit, newNodeId, 0, false, CommonConstants.TFormView.fvUseCurrent);
                    }
                });
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// active node's controller type
        /// </summary>
        public int Controller
        {
            get
            {
                // With a multi-selection, only intersections are compared: the first one's type is
                // kept, and any later different type turns the result into
                // MULTIPLE_CONTROLLER_TYPE. For example, types A, A, B give MULTIPLE. With no
                // intersection the result stays NONE, and it is mapped to a combo index at the
                // end.
                ControlTypeEnum controllerType;

                controllerType = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null)
                {
                    for (int nodeIndex = 0; nodeIndex <= MultipleNodes.Count - 1; nodeIndex++)
                    {
                        int nodeId = MultipleNodes.GetListIntegerValue(nodeIndex);
                        TCNode node = Project.ActiveNetwork.NetNode(nodeId);
                        if (node is TCIntersection)
                        {
                            if (controllerType == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                            {
                                controllerType = node.GetControlType();
                            }
                            else if (controllerType != node.GetControlType())
                            {
                                controllerType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                            }
                        }
                    }
                }
                else if (Node is TCIntersection)
                {
                    controllerType = Node.GetControlType();
                }
                return ControllerTypeToIndex(controllerType);
            }
        }

        public ObservableCollection<ComboBoxStringItem> ControllerComboValues
        {
            get
            {
                return _controllerComboValues;
            }
        }

        /// <summary>
        /// there can be several types of controllers, depending on model version
        /// so, we need we need to update this colection of controllers every time we are working with another node
        /// </summary>
        public void UpdateControllerValues()
        {
            int MaxControllerLevel;

            // Without a single node, the list holds one more entry than
            // CONTROLLER_TYPE_ROW_NUMBER.
            if (Node == null)
            {
                MaxControllerLevel = CONTROLLER_TYPE_ROW_NUMBER + 1;
            }
            else
            {
                MaxControllerLevel = CONTROLLER_TYPE_ROW_NUMBER;
            }

            // Entries are appended only beyond the current count, so existing items keep their
            // objects. Each entry's Value is its index i, and its Name comes from the short string
            // of the type at INDEX_TO_CONTROLLER_TYPE[i].
            for (var i = _controllerComboValues.Count; i <= (MaxControllerLevel) - 1; i++)
            {
                var currentControllerType = INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new SynchroStudio.Synchro.ComboBoxStringItem()
                {
                    Name = CONTROLLER_TYPE_SHORT_STRINGS[(byte)currentControllerType],
                    Value = i
                });
            }

            // while hierarchical level of active node is less then those controllers that are present in present in combobox
            // we need to remove last controller in the list
            while (MaxControllerLevel < _controllerComboValues.Count)
            {
                // For example, going from a multi-selection back to one node removes exactly one
                // entry here.
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }
        }

        public string Cycle
        {
            get
            {
                // The stored cycle is ten times the displayed value. Here 0 means no signal was
                // found, and -1 means the selected signals have differing cycles; once -1 is set,
                // it stays -1 for the rest of the scan.
                int cycleLength = 0;
                if (Node == null)
                {
                    for (int nodeIndex = 0; nodeIndex <= MultipleNodes.Count - 1; nodeIndex++)
                    {
                        int nodeId = MultipleNodes.GetListIntegerValue(nodeIndex);
                        TCNode node = Project.ActiveNetwork.NetNode(nodeId);
                        if (node is TCSignal)
                        {
                            if (cycleLength == 0)
                            {
                                cycleLength = node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                            }
                            else if (cycleLength != node.GetTimePlan().timePlanScenario.mTimePlanCycle)
                            {
                                cycleLength = -1;
                            }
                        }
                    }
                }
                else if (Node is TCSignal)
                {
                    cycleLength = Node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                }

                if (cycleLength > 0)
                {
                    // For example, a stored 905 is displayed as "90.5".
                    return Math.Round((cycleLength / 10m), 1, MidpointRounding.AwayFromZero).ToString("F1");
                }
                if (cycleLength == 0)
                {
                    return "0";
                }
                return "multiple";
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    int currentCycle;
                    decimal enteredCycle;
                    currentCycle = 0;
                    if (node != null)
                    {
                        // The text is parsed and scaled by ten with away-from-zero rounding, and
                        // only results above 3 are applied. For example, "0.3" gives 3 and is
                        // ignored, while "90.45" gives 905 because 904.5 rounds up.
                        if (decimal.TryParse(value, out enteredCycle) && (currentCycle = (int)Math.Round(enteredCycle * 10m, 0, MidpointRounding.AwayFromZero)) > 3)
                        {
                            // Nodes without a time plan and unchanged cycles are skipped. A locked
                            // plan shows a message and skips only this node, because the return
                            // leaves the lambda and not the loop.
                            if (timePlan != null)
                            {
                                if (currentCycle != timePlan.timePlanScenario.mTimePlanCycle)
                                {
                                    if (timePlan.timePlanScenario.mTimePlanIsLocked)
                                    {
                                        System.Windows.MessageBox.Show("Timings locked, value can't be changed", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        return;
                                    }
                                    node.SetNodeData(currentCycle, SIM_DataTypeEnum.itCycle);
                                }
                            }
                        }
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public int AnalysisTimePeriod
        {
            get
            {
                // Shows the analysis minutes scaled by 10/6, so 15 minutes displays as 25.
                return (int)Math.Round((Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins * 10.0 / 6.0), 0, MidpointRounding.AwayFromZero);
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    int newAnalysisTimePeriod;
                    // MulDiv reverses the scaling as value*60/100, so an entry of 25 is stored as
                    // 15 minutes.
                    newAnalysisTimePeriod = AdditionalClasses.DelphiFunctions.MulDiv(value, 60, 100);
                    if (newAnalysisTimePeriod != Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins)
                    {
                        // Undo state is saved before the network-wide value changes, and the
                        // change flag marks the network settings as edited. Because the value is
                        // shared, only the first node of a selection finds a difference, and later
                        // iterations do nothing.
                        Project.SaveForUndo(Project.ActiveNetwork);
                        Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins = newAnalysisTimePeriod;
                        Project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<CommonConstants.NetworkChangeEnumsSetEnum> { CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged();
            }
        }

        public SIM_Overridable BicycleSaturationFlowRate
        {
            get
            {
                return HCM2010Bicycle.mBicyclesSaturationFlowRate;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (HCM2010Bicycle != null)
                    {
                        // A zero or negative entry resets the rate to
                        // DEFAULT_BICYCLE_SATURATION_FLOW_RATE; any other entry goes through
                        // OverrideIfChanged as an integer.
                        if (value.mDataAndFlag <= 0)
                        {
                            HCM2010Bicycle.mBicyclesSaturationFlowRate = IntToOverridable(HCM2010BicycleUnit.DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
                        }
                        else
                        {
                            OverrideIfChanged(ref HCM2010Bicycle.mBicyclesSaturationFlowRate, OverridableToInt(value));
                        }
                    }

                });
                NotifyPropertyChanged();
            }
        }
        #region new properties

        /// <summary>
        /// Backing list for ControllerComboValues; UpdateControllerValues grows and trims it in
        /// place, and being observable, it notifies bound views of each change.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _controllerComboValues = new ObservableCollection<ComboBoxStringItem>();



        /// <summary>
        /// Ids of the selected nodes, read by getters and DoForEachSelectedNode whenever no single
        /// Node is set.
        /// </summary>
        public TIntegerValuesList MultipleNodes { get; } = new TIntegerValuesList();


        #endregion

        #region MVVM
        /// <summary>
        /// Returns without opening a transaction when NotAllowedForLightStatus is true. Otherwise
        /// it begins one transaction, passes each target node and its time plan (cast to
        /// TSTimePlan) to the action, and ends the transaction after the loop, so a multi-node edit
        /// forms a single unit.
        /// </summary>
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
        {

            int n;
            int nodeIndex;

            int nodeId;
            TCNode node;

            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }

            Project.BeginTrans(true);

            n = MultipleNodes.Len();

            // A positive NodeId limits the run to that node; for example, NodeId 12 with three
            // listed ids runs the action once, on node 12.
            if (NodeId > 0)
                n = 1;

            for (nodeIndex = 0; nodeIndex <= n - 1; nodeIndex++)
            {
                if (NodeId > 0)
                    nodeId = NodeId;
                else
                    nodeId = MultipleNodes.GetListIntegerValue(nodeIndex);

                node = Project.ActiveNetwork.NetNode(nodeId);
                action(Project.ActiveNetwork.NetNode(nodeId), (TSTimePlan)node.GetTimePlan());
            }
            Project.EndTrans(new SetOf<EFlagsEnum>());
        }
        #endregion
    }

    
}
