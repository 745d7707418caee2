/*
 * Backs the property form of a two-way stop node in an HCM 7th analysis by forwarding each bound
 * property to an HCM7thTWSCNodePresenter. The constructor creates that presenter with this view
 * model and then hands it to a new event handler. The base-class fields that hold them are cast
 * back by the typed accessors. Apart from NodeId, every setter passes its value through unchanged.
 * NodeId range-checks the new ID, asks before taking one already used by another node, and reopens
 * the property form under the accepted ID. Beyond the all-way stop fields, it exposes a pedestrian
 * walking speed and an upstream-signal setting.
 */
using SynchroStudio.Synchro.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    /// <summary>
    /// ViewModel for HCM 7th Edition Two-Way Stop Control node properties.
    /// Exposes presentation layer properties to WPF views via data binding.
    /// </summary>
    public class HCM7thTWSCNodeViewModel : NodeViewModelBase
    {
        #region Private Properties

        /// <summary>
        /// Casts the base-class field on each access; it is only meaningful after the constructor
        /// has set _presenter.
        /// </summary>
        private HCM7thTWSCNodePresenter Presenter => (HCM7thTWSCNodePresenter)_presenter;

        public HCM7thTWSCNodeEventHandler EventHandler => (HCM7thTWSCNodeEventHandler)_eventHandler;

        #endregion

        #region Constructor

        public HCM7thTWSCNodeViewModel()
        {
            // Order matters here: the event handler is built from Presenter, which reads the field
            // assigned on this line.
            _presenter = new HCM7thTWSCNodePresenter(this);
            _eventHandler = new HCM7thTWSCNodeEventHandler(Presenter);
        }

        #endregion

        #region HCMInPtrTWSC

        /// <summary>
        /// Input pointer struct for HCM 7th TWSC calculations.
        /// </summary>
        public ref HCM7th_InStructPtrTWSC HCMInPtrTWSC => ref Presenter.HCMInPtrTWSC;

        #endregion

        #region NodeBase Data

        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        public short NodeId
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // Only IDs greater than 0, below MAX_NODE_ID and different from the current ID get
                // through; any other value is ignored silently and the node keeps its ID.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                {
                    // Example: the node is 3 and the user types 7 while node 7 exists; the prompt
                    // offers an exchange, and choosing No returns before anything is written.
                    if (Project.ActiveNetwork.nodes[value] != null)
                    {
                        if (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    Presenter.NetworkNodeId = value;
                    // Checks that the presenter now reports the requested ID before reopening the
                    // form, so nothing is reopened if the presenter kept another value.
                    if (value == Presenter.NetworkNodeId)
                    {
                        // Reopens the two-way stop property form for the node under its new ID,
                        // keeping the current form view.
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM7thTWSCForm, value, 0, false, TFormView.fvUseCurrent);
                    }
                }
            }
        }

        public string Zone
        {
            get => Presenter.Zone;
            set => Presenter.Zone = value;
        }

        public int XCoordinate
        {
            get => Presenter.XCoordinate;
            set => Presenter.XCoordinate = value;
        }

        public int YCoordinate
        {
            get => Presenter.YCoordinate;
            set => Presenter.YCoordinate = value;
        }

        public int ZCoordinate
        {
            get => Presenter.ZCoordinate;
            set => Presenter.ZCoordinate = value;
        }

        public string Description
        {
            get => Presenter.Description;
            set => Presenter.Description = value;
        }

        public int Controller
        {
            get => Presenter.Controller;
            set => Presenter.Controller = value;
        }

        public System.Collections.ObjectModel.ObservableCollection<ComboBoxStringItem> ControllerComboValues
            => Presenter.ControllerComboValues;

        #endregion

        #region HCM 7th Data

        public string HCMNodeCtrlType
        {
            get => Presenter.HCMNodeCtrlType;
            set => Presenter.HCMNodeCtrlType = value;
        }

        public double HCMNodeDelay
        {
            get => Presenter.HCMNodeDelay;
            set => Presenter.HCMNodeDelay = value;
        }

        public string HCMNodeLOS
        {
            get => Presenter.HCMNodeLOS;
            set => Presenter.HCMNodeLOS = value;
        }

        public double AnalysisPeriod
        {
            get => Presenter.AnalysisPeriod;
            set => Presenter.AnalysisPeriod = value;
        }

        /// <summary>
        /// Walking speed is a double and passes to the presenter without range checks in this
        /// class.
        /// </summary>
        public double PedWalkingSpd
        {
            get => Presenter.PedWalkingSpd;
            set => Presenter.PedWalkingSpd = value;
        }

        /// <summary>
        /// An int rather than a bool, forwarded unchanged, so any meaning given to its values is
        /// defined by the presenter.
        /// </summary>
        public int IncludeUpstreamSignalInAnalysis
        {
            get => Presenter.IncludeUpstreamSignalInAnalysis;
            set => Presenter.IncludeUpstreamSignalInAnalysis = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Delegates the rebuild of the controller choices exposed through ControllerComboValues to
        /// the presenter.
        /// </summary>
        public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }

        #endregion
    }
}
