using System;
using System.Windows;
using AdditionalClasses;
using CommonConstants;
using GrapHelpUnit;
using HCM6thBicycle;
using SynTimePlansUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;

namespace HCM6thBicycleNodeForm {
    partial class HCM6thNodeViewModel {
        public HCM6thBicycle.SIM_HCM6thBicycle HCM6thBicycle { get; set; }

        #region parameters
        public short NodeId {
            get {
                return Node != null ? Node.mNodeId : (short)0;
            }
            set {
                DoForEachSelectedNode(
                    (node, timePlan) => {
                        if (node != null && value > 0 && value < GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId) {
                            if (Project.ActiveNetwork.nodes[value] != null) {
                                MessageBoxResult result = MessageBox.Show("A node with ID " + Convert.ToString(value) +
                                    " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                                if (result != MessageBoxResult.Yes) {
                                    return;
                                }
                            }
                            node.SetNodeData(value, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itNodeNumber);
                            Node = Project.ActiveNetwork.NetNode(value);
                            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwNodeEdit, value, 0,
                                false, CommonConstants.TFormView.fvUseCurrent);
                        }
                    }
                );
                NotifyPropertyChanged();
            }
        }

        public int Controller {
            get {
                ControlTypeEnum control = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (Node == null) {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++) {
                        int num = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(num);
                        if (node is TCIntersection) {
                            if (control == ControlTypeEnum.NONE_CONTROLLER_TYPE) control = node.GetControlType();
                            else if (control != node.GetControlType()) control = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                        }
                    }
                }
                else if (Node is TCIntersection) {
                    control = Node.GetControlType();
                }

                return GrapHelpUnit.GrapHelpUnitUnit.ControllerTypeToIndex(control);
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<SynchroStudio.Synchro.ComboBoxStringItem> _controllerComboValues = new System.Collections.ObjectModel.ObservableCollection<SynchroStudio.Synchro.ComboBoxStringItem>();
        public System.Collections.ObjectModel.ObservableCollection<SynchroStudio.Synchro.ComboBoxStringItem> ControllerComboValues {
            get { return _controllerComboValues; }
        }

        public string Cycle {
            get {
                int cycle = 0;
                if (Node == null) {
                    for (int i = 0; i <= MultipleNodes.Count - 1; i++) {
                        int num = MultipleNodes.GetListIntegerValue(i);
                        TCNode node = Project.ActiveNetwork.NetNode(num);
                        if (node is TCSignal) {
                            if (cycle == 0) cycle = node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                            else if (cycle != node.GetTimePlan().timePlanScenario.mTimePlanCycle) cycle = -1;
                        }
                    }
                }
                else if (Node is TCSignal) {
                    cycle = Node.GetTimePlan().timePlanScenario.mTimePlanCycle;
                }

                if (cycle > 0) return cycle.ToString(); //NOTE: 0 is valid and -1 is multiple types
                else if (cycle == 0) return "0";
                else return "multiple";
            }
            set {
                DoForEachSelectedNode(
                    (node, timePlan) => {
                        int cycle;
                        if (node != null && int.TryParse(value, out cycle) && cycle > 3 &&
                            timePlan != null && cycle != timePlan.timePlanScenario.mTimePlanCycle) {
                            if (timePlan.timePlanScenario.mTimePlanIsLocked) {
                                MessageBox.Show("Timings locked, value can't be changed", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            node.SetNodeData(cycle, SynchroStudio.Models.V12.Core.SIM_DataTypeEnum.itCycle);
                        }
                    }
                );
                NotifyPropertyChanged();
            }
        }

        public int AnalysisTimePeriod {
            get { return (int)Math.Round(Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins * 10.0 / 6.0, 0, MidpointRounding.AwayFromZero); }
            set {
                DoForEachSelectedNode(
                    (node, timePlan) => {
                        int sec = AdditionalClasses.DelphiFunctions.MulDiv(value, 60, 100);
                        if (sec != Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins) {
                            Project.SaveForUndo(Project.ActiveNetwork);
                            Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins = sec;
                            SetOf<CommonConstants.NetworkChangeEnumsSetEnum> changes = default(SetOf<CommonConstants.NetworkChangeEnumsSetEnum>);
                            changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                            Project.ActiveNetwork.AddToNetworkCurChanges(changes);
                        }
                    }
                );
                NotifyPropertyChanged();
            }
        }

        public GrapHelpUnit.SIM_Overridable BicycleSaturationFlowRate {
            get { return HCM6thBicycle.mBicyclesSaturationFlowRate; }
            set {
                DoForEachSelectedNode(
                    (node, timePlan) => {
                        if (HCM6thBicycle != null) {
                            if (value.mDataAndFlag <= 0) {
                                HCM6thBicycle.mBicyclesSaturationFlowRate = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable((int)HCM6thBicycleUnit.HCM6th_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
                            }
                            else {
                                GrapHelpUnit.GrapHelpUnitUnit.OverrideIfChanged(ref HCM6thBicycle.mBicyclesSaturationFlowRate, GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value));
                            }
                        }
                    }
                );
                NotifyPropertyChanged();
            }
        }

        public void UpdateControllerValues() {
            int num = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER;
            if (Node == null) num += 1;
            for (int i = _controllerComboValues.Count; i <= num - 1; i++) {
                ControlTypeEnum eType = GrapHelpUnit.GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                _controllerComboValues.Add(new SynchroStudio.Synchro.ComboBoxStringItem() { Name = GrapHelpUnit.GrapHelpUnitUnit.CONTROLLER_TYPE_SHORT_STRINGS[(int)eType], Value = i });
            }
            while (num < _controllerComboValues.Count) {
                _controllerComboValues.RemoveAt(_controllerComboValues.Count - 1);
            }
        }

        //Node or multiple nodes selected (stored in MultipleNodes)
        private void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action) {
            if (SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightStatus()) return;

            Project.BeginTrans(true);

            int count = MultipleNodes.Len();
            if (NodeId > 0) count = 1;

            for (int i = 0; i <= count - 1; i++) {
                int num;
                if (NodeId > 0) {
                    num = NodeId;
                }
                else {
                    num = MultipleNodes.GetListIntegerValue(i);
                }
                TCNode node = Project.ActiveNetwork.NetNode(num);

                action.Invoke(Project.ActiveNetwork.NetNode(num), (TSTimePlan)node.GetTimePlan());
            }

            Project.EndTrans();
        }
        #endregion
    }
}
