/*
 * Backs the property form of a two-way stop pedestrian node in an HCM 7th analysis by forwarding
 * bound properties to an HCM7thTWSCPedNodePresenter. The constructor creates that presenter with
 * this view model and then passes it to a new event handler. The typed accessors cast both back
 * from base-class fields. Node ID changes are range-checked, confirmed when the ID is taken, and
 * followed by reopening the pedestrian property form. The other properties, including walking
 * speed and clearance time as floats, pass through without checks.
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
    /// ViewModel for HCM 7th Edition Two-Way Stop Control Pedestrian Node properties.
    /// Exposes presentation layer properties to WPF views via data binding.
    /// </summary>
    public class HCM7thTWSCPedNodeViewModel : NodeViewModelBase
    {
        #region Private Properties

        /// <summary>
        /// Recast from the base-class field on every access, so it depends on the constructor
        /// having assigned _presenter.
        /// </summary>
        private HCM7thTWSCPedNodePresenter Presenter => (HCM7thTWSCPedNodePresenter)_presenter;

        public HCM7thTWSCPedNodeEventHandler EventHandler => (HCM7thTWSCPedNodeEventHandler)_eventHandler;

        #endregion

        #region Constructor

        public HCM7thTWSCPedNodeViewModel()
        {
            // Must precede the event handler creation, which reads the presenter through the
            // Presenter accessor.
            _presenter = new HCM7thTWSCPedNodePresenter(this);
            _eventHandler = new HCM7thTWSCPedNodeEventHandler(Presenter);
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
                // Filters the new ID to the range 1 to MAX_NODE_ID minus one and skips it when it
                // equals the current ID; rejected values produce no message.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                {
                    // Example: the node is 8 and the user enters 2 while node 2 exists; a Yes/No
                    // prompt offers to exchange IDs, and No leaves the node at 8.
                    if (Project.ActiveNetwork.nodes[value] != null)
                    {
                        if (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    Presenter.NetworkNodeId = value;
                    // The presenter's ID is read back so the pedestrian form is reopened only
                    // after the change shows up there.
                    if (value == Presenter.NetworkNodeId)
                    {
                        // Reopens the pedestrian property form keyed by the new ID, keeping the
                        // current form view.
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM7thTWSCPedForm, value, 0, false, TFormView.fvUseCurrent);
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
            // Reads and writes the control type through the HCM7thTWSCNodePresenter type, so the
            // explicit cast must succeed on the presenter held here.
            get => ((HCM7thTWSCNodePresenter)Presenter).HCMNodeCtrlType;
            set => ((HCM7thTWSCNodePresenter)Presenter).HCMNodeCtrlType = value;
        }

        /// <summary>
        /// Stored as a float here, while the two-way stop node view model exposes its walking speed
        /// as a double.
        /// </summary>
        public float PedWalkingSpeed
        {
            get => Presenter.PedWalkingSpeed;
            set => Presenter.PedWalkingSpeed = value;
        }

        /// <summary>
        /// Clearance time passes through as a float, with no check in this class.
        /// </summary>
        public float PedClearanceTime
        {
            get => Presenter.PedClearanceTime;
            set => Presenter.PedClearanceTime = value;
        }

        #endregion

        #region Public Methods

        public void UpdateControllerValues()
        {
            // Refreshes the controller list behind ControllerComboValues by delegating to the
            // presenter.
            Presenter.UpdateControllerValues();
        }

        #endregion
    }
}
