/*
 * Exposes one pedestrian node's HCM 6th settings to a WPF view by forwarding each property to an
 * HCM6thPedNodePresenter, which the constructor creates along with the event handler that wraps
 * it. The view model keeps no values of its own. Only NodeId and Cycle add behavior: they ask or
 * tell the user through message boxes around the hand-off to the presenter. After an accepted ID
 * change, NodeId asks the main form to reopen the node's property form under the new ID.
 */
using SynchroStudio.Synchro.Views;
using System;
using System.Windows;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thPedNodeViewModel : NodeViewModelBase
    {
        private HCM6thPedNodePresenter Presenter => (HCM6thPedNodePresenter)_presenter;

        public HCM6thPedNodeEventHandler EventHandler => (HCM6thPedNodeEventHandler)_eventHandler;

        public HCM6thPedNodeViewModel()
        {
            // The presenter must be assigned first, because the Presenter property casts
            // _presenter and would hand the event handler null if this line came second.
            _presenter = new HCM6thPedNodePresenter(this);
            _eventHandler = new HCM6thPedNodeEventHandler(Presenter);
        }

        public SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_SignalPed HCM6thPed
        {
            get => Presenter.HCM6thPed;
            set => Presenter.HCM6thPed = value;
        }

        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        #region Synchro 11 properties

        public short NodeId
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // Setting an ID of zero or below, at or above MAX_NODE_ID, or equal to the current
                // ID does nothing; for example, setting exactly MAX_NODE_ID is ignored.
                if ((value > 0) && (value < GrapHelpUnitUnit.MAX_NODE_ID) && (value != NodeId))
                {
                    // If another node in the active network already has this ID, the user must
                    // answer Yes to exchange IDs; any other answer leaves the node unchanged.
                    if ((Project.ActiveNetwork.nodes[value] != null) && (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes))
                    {
                        return;
                    }

                    Presenter.NetworkNodeId = value;
                    // Reads the ID back from the presenter, so the property form is reopened only
                    // when the presenter actually took the new value.
                    if (value == Presenter.NetworkNodeId)
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM6thPedNodeForm, value);
                }
            }
        }

        public int Controller
        {
            get => Presenter.Controller;
            set => Presenter.Controller = value;
        }

        public System.Collections.ObjectModel.ObservableCollection<ComboBoxStringItem> ControllerComboValues => Presenter.ControllerComboValues;

        public string Cycle
        {
            get => Presenter.Cycle;
            set
            {
                // Only a Locked result is reported to the user; any other result shows nothing,
                // and the out message is discarded.
                if (Presenter.TrySetCycle(value, out string _) == HCM6thPedNodePresenter.SetCycleResult.Locked)
                {
                    MessageBox.Show(SynchroStudioCore.Common.Constants.CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        public int AnalysisTimePeriod
        {
            get { return Presenter.AnalysisTimePeriod; }
            set { Presenter.AnalysisTimePeriod = value; }
        }

        public int ElderlyPeds
        {
            get { return Presenter.ElderlyPeds; }
            set { Presenter.ElderlyPeds = value; }
        }

        public int UpgradeSlope
        {
            get { return Presenter.UpgradeSlope; }
            set { Presenter.UpgradeSlope = value; }
        }

        public Overridable PedSpeed
        {
            get { return Presenter.PedSpeed; }
            set { Presenter.PedSpeed = value; }
        }

        #endregion

        public void UpdateControllerValues() => Presenter.UpdateControllerValues();
    }
}
