/*
 * Drives the node-level page of a signalized bicycle analysis form, forwarding most properties to
 * a bicycle node presenter created in the constructor. Two setters add user interaction. Changing
 * the node ID checks its range, prompts before exchanging with an existing node and reopens the
 * form under the new ID. Changing the cycle reports when timings are locked. A private helper
 * wraps a per-node action in one project transaction, applied either to the current node alone or
 * to every node in the multiple-selection list.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thBicycleNodeViewModel : NodeViewModelBase
    {
        private HCM6thBicycleNodePresenter Presenter { get => (HCM6thBicycleNodePresenter)_presenter; }
        public HCM6thBicycleNodeEventHandler EventHandler { get => (HCM6thBicycleNodeEventHandler)_eventHandler; }

        public HCM6thBicycleNodeViewModel()
        {
            _presenter = new HCM6thBicycleNodePresenter(this);
            _eventHandler = new HCM6thBicycleNodeEventHandler(Presenter);
        }

        public HCM6th_Signal_Bicycle HCM6thBicycle { get => Presenter.HCM6thBicycle; set => Presenter.HCM6thBicycle = value; }
        public TIntegerValuesList MultipleNodes { get => Presenter.MultipleNodes; }
        public short NodeId
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // A new ID must be above zero, below the node ID limit and different from the
                // current one; any other value, such as 0 or the current ID, is ignored without a
                // message.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                {
                    // Entering the ID of a node that already exists asks whether to exchange IDs,
                    // and any answer other than Yes leaves the ID unchanged.
                    if (((CoreNetwork)Project.ActiveNetwork).nodes[value] != null && MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    Presenter.NetworkNodeId = value;
                    // Reading the ID back confirms the presenter accepted it before the property
                    // form is reopened for the node that now carries that ID.
                    if (value == Presenter.NetworkNodeId)
                    {
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM6thBicycleNodeForm, value, 0);
                    }
                }
            }
        }
        public int Controller { get => Presenter.Controller; set => Presenter.Controller = value; }
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues { get => Presenter.ControllerComboValues; }

        public string Cycle
        {
            get => Presenter.Cycle;
            set
            {
                string message;
                // Only a Locked result produces a message box here; other results and the returned
                // message are not acted on.
                if (Presenter.TrySetCycle(value, out message) == NodePresenter.SetCycleResult.Locked)
                {
                    MessageBox.Show(CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        #region BicycleNodeDetailPage

        public int AnalysisTimePeriod { get => Presenter.AnalysisTimePeriod; set => Presenter.AnalysisTimePeriod = value; }
        public Overridable BicycleSaturationFlowRate { get => Presenter.BicycleSaturationFlowRate; set => Presenter.BicycleSaturationFlowRate = value; }
        #endregion

        public void UpdateControllerValues() => Presenter.UpdateControllerValues();

        private void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
        {
            // When the light-status check disallows the change, nothing runs and no transaction is
            // opened.
            if (NetworkUnitUnit.NotAllowedForLightStatus()) return;

            Project.BeginTrans(true);

            var count = MultipleNodes.Len();
            // A positive NodeId means a single node is shown, so the loop runs once for it.
            // Otherwise the selection list is walked: NodeId 0 with list 3, 7 runs the action for
            // node 3, then node 7.
            if (NodeId > 0)
            {
                count = 1;
            }
            for (var i = 0; i < count; i++)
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

                var node = ((CoreNetwork)Project.ActiveNetwork).NetNode(nodeId);
                // The node's time plan is cast to SynTimePlan and passed to the action along with
                // the node.
                var timingPlan = (SynTimePlan)node.GetTimePlan();
                action(((CoreNetwork)Project.ActiveNetwork).NetNode(nodeId), timingPlan);
            }
            // Closes the transaction opened above, so all actions in the loop are grouped into
            // one.
            Project.EndTrans(default);
        }
    }
}
