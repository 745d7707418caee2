/*
 * View model for the node-level bicycle form at a signal. Data goes through an
 * HCM7thBicycleNodePresenter created in the constructor, and its NodePresenter members supply the
 * node ID, controller, cycle and multi-selection list. Setting NodeId checks the range, can ask
 * the user before exchanging IDs, and reopens the form for the new ID. DoForEachSelectedNode runs
 * an action on the current node, or on each selected node, inside one project transaction.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thBicycleNodeViewModel : NodeViewModelBase
    {
        private HCM7thBicycleNodePresenter Presenter => (HCM7thBicycleNodePresenter)_presenter;

        public HCM7thBicycleNodeEventHandler EventHandler => (HCM7thBicycleNodeEventHandler)_eventHandler;

        public HCM7thBicycleNodeViewModel() : base()
        {
            // The presenter comes first so that the event handler receives a non-null Presenter.
            _presenter = new HCM7thBicycleNodePresenter(this);
            _eventHandler = new HCM7thBicycleNodeEventHandler(Presenter);
        }



        public HCM7th_Signal_Bicycle HCM7thBicycle
        {
            get => Presenter.HCM7thBicycle;
            set => Presenter.HCM7thBicycle = value;
        }

        /// <summary>
        /// The IDs of the nodes being edited together. They are used only when NodeId is not
        /// positive.
        /// </summary>
        public TIntegerValuesList MultipleNodes => ((NodePresenter)Presenter).MultipleNodes;



        #region NodeViewModel
        public short NodeId
        {
            get => ((NodePresenter)Presenter).NetworkNodeId;
            set
            {
                // Values at or below zero, at or above MAX_NODE_ID, or equal to the current ID are
                // ignored without any message. For example, setting 0 or the node's own ID does
                // nothing.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                {
                    // If another node already uses the ID, answering No leaves everything
                    // unchanged. Answering Yes lets the presenter's NetworkNodeId setter carry out
                    // the change.
                    if (Project.ActiveNetwork.nodes[value] != null)
                        if (MessageBox.Show(@"A node with ID " + Convert.ToString(value) + @" already exists. Would you like to exchange IDs?", @"Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                            return;

                    ((NodePresenter)Presenter).NetworkNodeId = value;

                    // NodeId is read back from the presenter, so the form reopens only if the
                    // presenter actually took the new ID.
                    if (value == NodeId)
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM7thBicycleNodeForm, value, 0, false, TFormView.fvUseCurrent);
                }
            }
        }

        public int Controller
        {
            get => ((NodePresenter)Presenter).Controller;
            set
            {
                ((NodePresenter)Presenter).Controller = value;
            }
        }
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues => ((NodePresenter)Presenter).ControllerComboValues;


        public string Cycle
        {
            get => ((NodePresenter)Presenter).Cycle;
            set {
                // Only a Locked result shows a message. Any other result, and the out value, are
                // discarded.
                if (((NodePresenter)Presenter).TrySetCycle(value, out _) == NodePresenter.SetCycleResult.Locked)
                    MessageBox.Show(CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        #endregion

        #region Model Fields
        public int AnalysisTimePeriod { get => Presenter.AnalysisTimePeriod; set => Presenter.AnalysisTimePeriod = value; }
        /// <summary>
        /// Overridable wraps the saturation flow rate, unlike the plain integer analysis period.
        /// </summary>
        public Overridable BicycleSaturationFlowRate { get => Presenter.BicycleSaturationFlowRate; set => Presenter.BicycleSaturationFlowRate = value; }
        #endregion

        #region Extra Methods
        public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }

        public void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
        {
            // Exits before the transaction starts, so a blocked call leaves no open transaction.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
                return;

            Project.BeginTrans(true);
            // One pass when NodeId is positive; otherwise one per selected ID. For example, with
            // NodeId 0 and three IDs in MultipleNodes, the action runs three times.
            int i = MultipleNodes.Len();
            if (NodeId > 0)
                i = 1;
            for (int j = 0; j < i; j++)
            {
                int nodeId;
                if (NodeId > 0)
                    nodeId = NodeId;
                else
                    nodeId = MultipleNodes.GetListIntegerValue(j);
                CoreNode node = Project.ActiveNetwork.NetNode(nodeId);
                // The node's time plan must be a SynTimePlan, or this cast throws
                // InvalidCastException.
                action(Project.ActiveNetwork.NetNode(nodeId), (SynTimePlan)node.GetTimePlan());
            }
            // Closes the transaction opened above, so all the changes made by the action fall
            // within one transaction.
            Project.EndTrans(default);
        }
        #endregion
    }
}
