/*
 * Backs the property form of an HCM6th TWSC pedestrian node by forwarding its properties to an
 * HCM6thTWSCPedNodePresenter, which the constructor creates along with an
 * HCM6thTWSCPedNodeEventHandler. NodeId checks the requested ID, asks before taking one already in
 * use, sets it on the presenter and reopens the pedestrian form. The control type is the one
 * property reached through a cast to HCM6thTWSCNodePresenter. Walking speed and clearance time are
 * float values read and written directly.
 */
using Microsoft.Extensions.DependencyInjection;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.ViewModels.HCM6th
{
    public class HCM6thTWSCPedNodeViewModel : NodeViewModelBase
    {
        new private HCM6thTWSCPedNodePresenter Presenter => (HCM6thTWSCPedNodePresenter)_presenter;

        new public HCM6thTWSCPedNodeEventHandler EventHandler => (HCM6thTWSCPedNodeEventHandler)_eventHandler;

        public HCM6thTWSCPedNodeViewModel() :
            base()
        {
            // The presenter is stored before the event handler is built, because the handler is
            // given the Presenter property, which reads _presenter.
            _presenter = new HCM6thTWSCPedNodePresenter(this as IInvokeNotifyPropertyChanged);
            _eventHandler = new HCM6thTWSCPedNodeEventHandler(Presenter);
        }

        /// <summary>
        /// This is a ref return, so callers holding it by ref edit the presenter's input block
        /// itself.
        /// </summary>
        public ref HCM6th_InStructPtrTWSC HCMInPtrTWSC => ref Presenter.HCMInPtrTWSC;

        new public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        new public short NodeId 
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // IDs below 1, at or above MAX_NODE_ID, or equal to the current ID are ignored.
                // This also keeps the nodes[value] index in range.
                if (value <= 0 ||
                (value >= GrapHelpUnitUnit.MAX_NODE_ID) || (value == NodeId))
                    return;

                if ((Project.ActiveNetwork.nodes[value] != null) &&
                    MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?",
                    "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                    return;

                Presenter.NetworkNodeId = value;
                // The pedestrian form is reopened only when the presenter reports the requested ID
                // after the assignment.
                if (value == Presenter.NetworkNodeId)
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM6thTWSCPedForm, value);
            } 
        }

        new public string Zone
        {
            get => Presenter.Zone;
            set => Presenter.Zone = value;
        }

        new public int XCoordinate
        {
            get => Presenter.XCoordinate;
            set => Presenter.XCoordinate = value;
        }

        new public int YCoordinate
        {
            get => Presenter.YCoordinate;
            set => Presenter.YCoordinate = value;
        }

        new public int ZCoordinate
        {
            get => Presenter.ZCoordinate;
            set => Presenter.ZCoordinate = value;
        }

        new public string Description
        {
            get => Presenter.Description;
            set => Presenter.Description = value;
        }

        new public int Controller
        {
            get => Presenter.Controller;
            set => Presenter.Controller = value;
        }

        new public ObservableCollection<ComboBoxStringItem> ControllerComboValues => Presenter.ControllerComboValues;

        public string HCMNodeCtrlType
        {
            // This goes through HCM6thTWSCNodePresenter, so it uses that type's HCMNodeCtrlType
            // member and requires the presenter object to be an HCM6thTWSCNodePresenter at run
            // time.
            get => ((HCM6thTWSCNodePresenter)Presenter).HCMNodeCtrlType;
            set => ((HCM6thTWSCNodePresenter)Presenter).HCMNodeCtrlType = value;
        }

        public float PedWalkingSpeed 
        {
            get => Presenter.PedWalkingSpeed;
            set => Presenter.PedWalkingSpeed = value;
        }

        public float PedClearanceTime 
        {
            get => Presenter.PedClearanceTime;
            set => Presenter.PedClearanceTime = value;
        }

        new public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }
    }
}
