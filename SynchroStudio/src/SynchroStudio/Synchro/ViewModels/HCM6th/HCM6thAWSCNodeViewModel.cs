/*
 * Backs the property form of an HCM6th AWSC node by forwarding almost every property to an
 * HCM6thAWSCNodePresenter, so the view model keeps no node data itself. The constructor builds the
 * presenter and then an HCM6thAWSCNodeEventHandler over it. NodeId alone adds logic: it screens
 * the new ID, may ask the user, passes the ID to the presenter and reopens the form. Members
 * marked new hide the NodeViewModelBase members of the same name, so a base-typed reference
 * reaches the base versions instead.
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
    public class HCM6thAWSCNodeViewModel : NodeViewModelBase
    {
        new private HCM6thAWSCNodePresenter Presenter => (HCM6thAWSCNodePresenter)_presenter;

        new public HCM6thAWSCNodeEventHandler EventHandler => (HCM6thAWSCNodeEventHandler)_eventHandler;

        public HCM6thAWSCNodeViewModel() :
            base()
        {
            // The presenter must exist first, since the handler is built from the Presenter
            // property, which casts _presenter.
            _presenter = new HCM6thAWSCNodePresenter(this as IInvokeNotifyPropertyChanged);
            _eventHandler = new HCM6thAWSCNodeEventHandler(Presenter);
        }

        /// <summary>
        /// Because this is a ref return, callers that take it by ref change the presenter's own
        /// input block rather than a copy.
        /// </summary>
        public ref HCM6th_InStructPtrAWSC HCMInPtrAWSC => ref Presenter.HCMInPtrAWSC;

        new public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        new public short NodeId 
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // Valid IDs run from 1 to MAX_NODE_ID minus 1, and setting the current ID does
                // nothing. This check also keeps the nodes[value] lookup below in range.
                if (value <= 0 ||
                (value >= GrapHelpUnitUnit.MAX_NODE_ID) || (value == NodeId))
                    return;

                // If the ID is already taken in the active network, any answer but Yes leaves the
                // node unchanged.
                if ((Project.ActiveNetwork.nodes[value] != null) &&
                    MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?",
                    "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                    return;

                Presenter.NetworkNodeId = value;
                // The AWSC form is reopened on the new ID only when the presenter reports the
                // requested ID afterwards.
                if (value == Presenter.NetworkNodeId)
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM6thAWSCForm, value);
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

        new public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }
    }
}
