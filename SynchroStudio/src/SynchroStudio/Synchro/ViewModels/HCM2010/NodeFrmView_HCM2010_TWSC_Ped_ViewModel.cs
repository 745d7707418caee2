/*
 * Backs the HCM 2010 TWSC pedestrian node property form, forwarding node identity, position,
 * controller choice and the pedestrian walking-speed and clearance values to a presenter. The
 * constructor sets up the presenter and then the event handler that wraps it. NodeId alone carries
 * logic: it filters the id range, confirms before reusing an id already in the active network, and
 * opens the phase property form once the presenter holds the new id. HCMInPtrTWSC is handed out by
 * reference, so edits through it land in the presenter.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM;
using SynchroStudioPresentation.HCM.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using System.Runtime.CompilerServices;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Common.Constants;
using System.Windows;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    /// <summary>
    /// The ViewModel for the NodeFrmView form. Follows MVVM pattern
    /// Calls Presenter functions
    /// Updates View
    /// </summary>
    public class HCM2010TWSCPedNodeViewModel : NodeViewModelBase
    {
        #region properties
        // only want to call Presenter functions
        private new HCM2010TWSCPedNodePresenter Presenter => (HCM2010TWSCPedNodePresenter)_presenter;
        /// <summary>
        /// Typed replacement for the base EventHandler. The cast gives null while the base field is
        /// unset.
        /// </summary>
        public new HCM2010TWSCPedNodeEventHandler EventHandler => (HCM2010TWSCPedNodeEventHandler)_eventHandler;
        #endregion

        #region constructor
        /// <summary>
        /// The presenter is assigned before the handler because the Presenter getter passed to the
        /// handler casts _presenter.
        /// </summary>
        public HCM2010TWSCPedNodeViewModel()
        {
            _presenter = new HCM2010TWSCPedNodePresenter(this);
            _eventHandler = new HCM2010TWSCPedNodeEventHandler(Presenter);
        }
        #endregion
        #region Properties

        #region HCMInPtrTWSC
        /// <summary>
        /// This is a ref return of the presenter's storage, so writes through it change the
        /// presenter's value directly rather than a copy.
        /// </summary>
        public ref HCM2010_InStructPtrTWSC HCMInPtrTWSC => ref Presenter.HCMInPtrTWSC;
        #endregion

        #region MultipleNodes
        /// <summary>
        /// MultipleNodes is read-only here and comes unchanged from the presenter.
        /// </summary>
        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;
        #endregion

        #region NodeId
        public short NodeId
        {
            // The getter reads the presenter's network node id, and the setter uses it for its
            // "same id" test.
            get => Presenter.NetworkNodeId;
            set
            {
                // Values of 0 or below, values at or above GrapHelpUnitUnit.MAX_NODE_ID, and the
                // current id all leave the setter without a message.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                {
                    // An existing node at the new id triggers a Yes/No prompt. Any answer but Yes
                    // leaves the id unchanged.
                    if (Project.ActiveNetwork.nodes[value] != null)
                    {
                        string message = "A node with ID " + Convert.ToString(value) +
                                " already exists. Would you like to exchange IDs?";
                        if (System.Windows.MessageBox.Show(message, "Synchro",
                                System.Windows.MessageBoxButton.YesNo,
                                System.Windows.MessageBoxImage.Hand) != System.Windows.MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    // The id is read back after the write; only when the presenter reports the
                    // requested id does the phase form open. Example: request 7 on a free id,
                    // read-back 7, so the form for node 7 opens.
                    Presenter.NetworkNodeId = value;
                    if (value == Presenter.NetworkNodeId)
                    {
                        // This step depends on the static SynMainFrmModel.frmSynchroMain being
                        // set.
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwPhase, value, 0);
                    }
                }
            }
        }
        #endregion

        #region Zone
        public string Zone
        {
            get => Presenter.Zone;
            set => Presenter.Zone = value;
        }
        #endregion

        #region XCoordinate
        public int XCoordinate
        {
            get => Presenter.XCoordinate;
            set => Presenter.XCoordinate = value;
        }
        #endregion

        #region YCoordinate
        public int YCoordinate
        {
            get => Presenter.YCoordinate;
            set => Presenter.YCoordinate = value;
        }
        #endregion

        #region ZCoordinate
        public int ZCoordinate
        {
            get => Presenter.ZCoordinate;
            set => Presenter.ZCoordinate = value;
        }
        #endregion

        #region Description
        public string Description
        {
            get => Presenter.Description;
            set => Presenter.Description = value;
        }
        #endregion

        #region Controller
        /// <summary>
        /// Controller is an int whose choices come from ControllerComboValues; the view model does
        /// no mapping between them.
        /// </summary>
        public int Controller
        {
            get => Presenter.Controller;
            set => Presenter.Controller = value;
        }
        #endregion


        #region ControllerComboValues
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues
        { get => Presenter.ControllerComboValues; }
        #endregion

        #region HCMNodeCtrlType
        public string HCMNodeCtrlType
        {
            get => Presenter.HCMNodeCtrlType;
            set => Presenter.HCMNodeCtrlType = value;
        }
        #endregion

        #region PedWalkingSpeed
        /// <summary>
        /// PedWalkingSpeed and PedClearanceTime are floats on this form, while the TWSC node form
        /// uses a double PedWalkingSpd.
        /// </summary>
        public float PedWalkingSpeed
        {
            get => Presenter.PedWalkingSpeed;
            set => Presenter.PedWalkingSpeed = value;
        }
        #endregion


        #region PedClearanceTime
        public float PedClearanceTime
        {
            get => Presenter.PedClearanceTime;
            set => Presenter.PedClearanceTime = value;
        }
        #endregion




        #endregion

        /// <summary>
        /// This is a plain method, not an override; it only delegates to the presenter and must be
        /// called directly.
        /// </summary>
        public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }
    }
}
