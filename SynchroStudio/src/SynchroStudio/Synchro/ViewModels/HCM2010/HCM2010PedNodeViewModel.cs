/*
 * Backs the HCM 2010 pedestrian node form by forwarding node settings (controller, cycle, analysis
 * period, elderly pedestrians, upgrade slope and pedestrian speed) to an HCM2010PedNodePresenter.
 * The constructor creates that presenter and builds the event handler around the same instance.
 * Most properties pass through unchanged. NodeId asks the user before taking an ID that is already
 * in use and reopens the pedestrian node form when the change takes effect. Cycle shows a message
 * when the presenter reports that timings are locked.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using System;
using System.Collections.ObjectModel;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010PedNodeViewModel : NodeViewModelBase
    {
        #region Presenter
        /// <summary>
        /// Typed view of the inherited _presenter field; it is null until the constructor assigns
        /// it, and the cast throws if the field holds a different presenter type.
        /// </summary>
        private new HCM2010PedNodePresenter Presenter => (HCM2010PedNodePresenter)_presenter;
        #endregion Presenter


        public HCM2010PedNodeEventHandler EventHandler => (HCM2010PedNodeEventHandler)_eventHandler;
        public HCM2010PedNodeViewModel()
            : base()
        {
            // Assigned before the event handler is created, because the handler receives the
            // presenter through the Presenter property.
            _presenter = new HCM2010PedNodePresenter(this);
            _eventHandler = new HCM2010PedNodeEventHandler(Presenter);
        }

        #region Proxies
        public HCM2010_SignalPed HCM2010Ped
        {
            get => Presenter.HCM2010Ped;
            set => Presenter.HCM2010Ped = value;
        }

        /// <summary>
        /// Read-only here; the presenter supplies the list.
        /// </summary>
        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        public short NodeId
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // Rejects an ID of zero or below, one at or above MAX_NODE_ID, or the current ID,
                // with no message. Because this check comes first, the nodes lookup below only
                // sees IDs from 1 to MAX_NODE_ID - 1.
                if (value <= 0 || value >= GrapHelpUnitUnit.MAX_NODE_ID || value == NodeId)
                {
                    return;
                }

                // An ID held by another node is taken only if the user chooses Yes to exchange
                // IDs. Any other answer keeps the current ID.
                if (Project.ActiveNetwork.nodes[value] != null
                    && System.Windows.MessageBox.Show($"A node with ID {value} already exists. Would you like to exchange IDs?", "Synchro", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Error) != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }

                Presenter.NetworkNodeId = value;

                // The presenter may refuse the ID, so it is read back. Only a successful change
                // reopens the pedestrian node form for that ID in the current view.
                if (value == Presenter.NetworkNodeId)
                {
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM2010PedNodeForm, value, 0, false, TFormView.fvUseCurrent);
                }
            }
        }

        public int Controller
        {
            get => Presenter.Controller;
            set => Presenter.Controller = value;
        }

        public ObservableCollection<ComboBoxStringItem> ControllerComboValues => Presenter.ControllerComboValues;

        public string Cycle
        {
            get => Presenter.Cycle;
            set
            {
                // A Locked result is the only case that shows a dialog. Other results return
                // silently, whatever error text the presenter returns.
                var result = Presenter.TrySetCycle(value, out string error);

                if (result == NodePresenter.SetCycleResult.Locked)
                {
                    System.Windows.MessageBox.Show(CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }
        }

        public int AnalysisTimePeriod
        {
            get => Presenter.AnalysisTimePeriod;
            set => Presenter.AnalysisTimePeriod = value;
        }

        public int ElderlyPeds
        {
            get => Presenter.ElderlyPeds;
            set => Presenter.ElderlyPeds = value;
        }

        public int UpgradeSlope
        {
            get => Presenter.UpgradeSlope;
            set => Presenter.UpgradeSlope = value;
        }

        /// <summary>
        /// Passes the presenter's Overridable object through as it is.
        /// </summary>
        public Overridable PedSpeed
        {
            get => Presenter.PedSpeed; 
            set => Presenter.PedSpeed = value; 
        }

        public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }
        #endregion Proxies
    }
}
