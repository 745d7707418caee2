/*
 * Edits bicycle settings for one signal node. A single view model sits in a one-item collection
 * that feeds the property grid. FormCreate builds that view model with an empty bicycle model and
 * hooks its property changes to DataChanged. FormPrepare then takes the current node or
 * multi-selection from the main frame and hands off to SetIMulti or SetNodeApproachProject, and
 * both of those end by calling UpdateData to rebind the grid. Each property change raises
 * DataChanged, which reruns the node's intersection calculations and the integrity check.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using System.Windows;
using System;
using System.Windows.Input;
using SynchroStudioCore;
using SynchroStudioCore.Synchro.Models.HCM;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Grid;
using SynchroStudioCore.Models.V12.Core;
using System.Windows.Controls;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Views.HCM6TH;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    /// <summary>
    /// Interaction logic for HCM7thBicycleNodeForm.xaml
    /// </summary>
    public partial class HCM7thBicycleNodeForm : PropertyForm
    {
        /// <summary>
        /// The grid binds to a collection, so the single view model is wrapped in this list.
        /// FormCreate creates both, and every member below dereferences viewModel, so FormCreate
        /// must run before any of them.
        /// </summary>
        protected ObservableCollection<HCM7thBicycleNodeViewModel> viewModelItems;
        protected HCM7thBicycleNodeViewModel viewModel;


        public override SynProject PropFormProject
        {
            get { return viewModel.Project; }
            set { viewModel.Project = value; }
        }

        public override int PropFormNodeId
        {
            get { return viewModel.NodeId; }
            // The id is resolved against the project's active network, so Project must already be
            // set or this setter fails.
            set { viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(value); }
        }

        public override int PropFormApproachId
        {
            // This form has no approach level, so it always reports approach 0 and ignores writes.
            get { return 0; }
            set { }
        }

        public SynchroStudioCore.Synchro.Models.HCM.HCM7th.HCM7th_Signal_Bicycle HCM7thBicycle
        {
            get { return viewModel.HCM7thBicycle; }
        }

        public HCM7thBicycleNodeForm()
        {
            InitializeComponent();
        }

        public void FormCreate(Object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            viewModelItems = new ObservableCollection<HCM7thBicycleNodeViewModel>();
            viewModel = new HCM7thBicycleNodeViewModel();
            viewModelItems.Add(viewModel);
            // The bicycle model starts empty and is filled only when SetNodeApproachProject loads
            // a signal node.
            viewModel.HCM7thBicycle = new HCM7th_Signal_Bicycle();
            viewModel.MultipleNodes.Clear();
            // From here on, every view-model property change recalculates the node and runs the
            // integrity check.
            viewModel.PropertyChanged += DataChanged;
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            SetupGrid(this.PropertyGrid, false);
            this.Panel1.Visibility = Visibility.Collapsed;
            // The form starts with no node, and FormPrepare selects one.
            viewModel.Node = null;
        }


        protected override void FormPrepare()
        {
            // The node comes from GetCurrentI. If the main frame's copied multi-selection list is
            // non-empty, the multi-node path is taken; otherwise the single node is loaded with
            // GetCurrentD as the approach id.
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }

            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }
            // The form registers its own type with the main frame only when it stands alone. When
            // HCM7thBicycleForm owns it, this step is skipped.
            if (!(OwnerForm is HCM7thBicycleForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        #region//events
        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            CoreNode Node;
            double Val;
            if (viewModel.Node == null) return;
            // The third character of the clicked control's name is converted by
            // GrapHelpUnitUnit.dVal and used as an approach number, with 0 meaning the node
            // itself.
            Val = GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString());
            Node = viewModel.Node;
            // For a positive number with no adjacent node in that direction, nothing opens.
            if (Val > 0 && Node.GetAdjacentNodeId((int)Val) == 0)
            { return;}
            // Both branches open the user's chosen form for this node with the same arguments.
            // Value 0 and every value except 5 open it, while 5 does nothing.
            if (Val == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, (int)Val, true, TFormView.fvUseCurrent);
            }
            else
                if (Val != 5)
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, (int)Val, true, TFormView.fvUseCurrent);
        }

        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void PropEnter(object Sender, KeyboardFocusChangedEventArgs e)
        {
        }
        #endregion events

        #region//local methods
        /// <summary>
        /// In the multi-selection path, Node is cleared so no single node is edited. The selection
        /// list is recopied, and the project is taken from the given network before the grid
        /// refresh.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int NodeCount = 0, DownCount = 0, UpCount = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)((CoreNetwork)a_net).project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref NodeCount, ref DownCount, ref UpCount);
            UpdateData();
            UpdateToolBar();
        }

        public SynchroStudio.Common.UI.Controls.SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override SynchroStudioCore.Common.SupportClasses.eChildWindow PropFormType()
        {
            return SynchroStudioCore.Common.SupportClasses.eChildWindow.cwHCM7thBicycleNodeForm;
        }
        #endregion local methods

        #region//HHInterface
        /// <summary>
        /// Recalculation runs only for a positive node id that resolves to a CoreIntersection. It
        /// computes natural cycles, network MOEs and ICU, and adds the HCM unsignalized calculation
        /// for CoreUnsig nodes. Controller values and the integrity check are refreshed in every
        /// case, even with no node.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CoreNode InterNode = null;
            if (viewModel.NodeId > 0)
            {
                InterNode = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(viewModel.NodeId);
                if (InterNode is CoreIntersection)
                {

                    viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                    ((CoreNetwork)viewModel.Project.ActiveNetwork).CalcNetMOEs(viewModel.NodeId);

                    SynchroStudioCore.Synchro.Models.SynNodeSModel.PerformICUCalc((CoreIntersection)InterNode);
                    if (InterNode is CoreUnsig)
                    {
                        SynchroStudioCore.Synchro.Helpers.SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)InterNode);
                    }                    
                }
            }
            viewModel.UpdateControllerValues();
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }


        public void SetLocalI(int i)
        {
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(i);
        }


        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string tRetStr = string.Empty; int NodeCount = 0; int DownCount = 0; int UpCount = 0;

            // When HCM7thBicycleForm owns this form, nothing is loaded and the empty string is
            // returned.
            if (OwnerForm is HCM7thBicycleForm)
                return tRetStr;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            // A positive approach id refreshes the selected cell and hides the form instead of
            // loading a node, since this form shows only node-level data.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return tRetStr;
            }
            viewModel.Project = project as SynProject;
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(node_id);
            // Bike parameters are read only from signal nodes. For other nodes the bicycle model
            // keeps whatever values it already held.
            if(viewModel.Node is CoreSignal node)
            { viewModel.HCM7thBicycle.ReadBikeParameters( node);}
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref NodeCount, ref DownCount, ref UpCount);

            UpdateData();
            UpdateToolBar();
            // The result is always the empty string.
            return tRetStr;
        }

        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;
                // An empty property name tells the bindings that all properties changed, so the
                // grid rereads every value.
                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                // The active cell is resynced only while the grid has keyboard focus.
                if (PropertyGrid.IsFocused)
                    SetActiveCellToCurrent(false);
            }
            catch (Exception ex)
            {
                // Failures are only logged at elLogOnly level and are not rethrown, so the grid
                // may keep showing stale values.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thBicycleNodeForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }
        }
        protected override void Loaded()
        {
        }

        #endregion //HHInterface
    }
}
