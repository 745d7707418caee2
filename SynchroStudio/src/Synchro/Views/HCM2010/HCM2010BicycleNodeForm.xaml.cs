/*
 * Shows the HCM 2010 bicycle parameters of one signalized node, or of a multi-node selection, in a
 * one-row property grid. FormCreate builds a single view model and subscribes DataChanged to its
 * property changes. FormPrepare reads the current node and selection list from the main frame,
 * then calls SetIMulti or SetNodeApproachProject, and both of these end with UpdateData and
 * UpdateToolBar. Edits raised by the view model trigger node recalculation and a network integrity
 * check.
 */
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    /// <summary>
    ///     Interaction logic for HCM2010BicycleNodeForm.xaml
    /// </summary>
    public partial class HCM2010BicycleNodeForm : PropertyForm
    {
        /// <summary>
        /// The project lives on the view model, so this getter and setter only work after
        /// FormCreate has created viewModel.
        /// </summary>
        public override SynProject PropFormProject
        {
            set
            {
                viewModel.Project = value;
            }
            get
            {
                return viewModel.Project;
            }
        }

        /// <summary>
        /// Holds exactly the one view model created in FormCreate and becomes the grid's
        /// ItemsSource, so the grid shows a single row.
        /// </summary>
        protected ObservableCollection<HCM2010BicycleNodeViewModel> viewModelItems;
        protected HCM2010BicycleNodeViewModel viewModel;

        /// <summary>
        /// The setter looks the node up in the view model project's active network, so Project must
        /// already be set.
        /// </summary>
        public override int PropFormNodeId
        {
            set
            {
                viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(value);
            }
            get { return viewModel.NodeId; }
        }

        /// <summary>
        /// The form tracks no approach: the getter always returns 0 and the setter discards its
        /// value.
        /// </summary>
        public override int PropFormApproachId
        {
            set
            {
            }
            get { return 0; }
        }

        public HCM2010_Signal_Bicycle HCM2010Bicycle
        {
            get { return viewModel.HCM2010Bicycle; }
        }

        public HCM2010BicycleNodeForm()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The view model must exist before DataChanged is subscribed and the project is assigned,
        /// and SetupGrid comes after both. Node is cleared at the end, so no node is bound until
        /// FormPrepare runs.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new ObservableCollection<HCM2010BicycleNodeViewModel>();
            viewModel = new HCM2010BicycleNodeViewModel();
            viewModelItems.Add(viewModel);

            // Starts with a fresh parameter holder, which SetNodeApproachProject fills from a
            // signal node.
            viewModel.HCM2010Bicycle = new HCM2010_Signal_Bicycle();

            // clear approach multiple
            viewModel.MultipleNodes.Clear();

            viewModel.PropertyChanged += DataChanged;
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            SetupGrid(PropertyGrid, false);


            Panel1.Visibility = Visibility.Collapsed;
            viewModel.Node = null;
        }
        protected override void FormPrepare()
        {
            // The node comes from the main frame's current index.
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());

            // check multiple nodes
            viewModel.MultipleNodes.Clear();
            // A non-empty copied list means several nodes are selected, and the form switches to
            // multi-node mode below.
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId,SynMainFrmModel.frmSynchroMain.GetCurrentD(),(SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // When hosted inside HCM2010BicycleForm, the form does not report its own type to the
            // main frame.
            if (!(OwnerForm is HCM2010BicycleForm))
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            if (viewModel.Node == null) return;

            // The button number comes from the third character of the sender's control name,
            // converted by dVal; for example, a control named "SB3" yields the character "3".
            int Btn = (SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString()));
            CoreNode fthisnet = viewModel.Node;
            // A direction button with no adjacent node in that direction does nothing.
            if ((Btn > 0) && (fthisnet.GetAdjacentNodeId(Btn) == 0))
                return;

            // Button 0 opens the user's form type for the node itself, and other buttons pass Btn
            // as the approach.
            if (Btn == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(
                    SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                    viewModel.NodeId, Btn, true,
                    TFormView.fvUseCurrent);
            }
            else
            {
                // Button 5 is ignored.
                if (Btn == 5)
                    return;

                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(
                    SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                    viewModel.NodeId, Btn, true,
                    TFormView.fvUseCurrent);
            }
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void PropEnter(object Sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Drops the single bound node and refills MultipleNodes from the main frame. The project
        /// is taken from the given network before the grid is refreshed.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int index = 0;
            int row = 0;
            int col = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            viewModel.Project = (SynProject)a_net.project;


            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref col, ref index, ref row);

            UpdateData();
            UpdateToolBar();
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010BicycleNodeForm;
        }

        /// <summary>
        /// Recalculation runs only for a positive node id that resolves to an intersection.
        /// UpdateControllerValues and the integrity check run on every change, including when no
        /// node is bound.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (viewModel.NodeId > 0)
            {
                // updates network after property updates
                CoreNode intersection = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(viewModel.NodeId);
                if (intersection is CoreIntersection)
                {
                    // Natural cycles, network MOEs and ICU are recomputed for this node in that
                    // order.
                    viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                    ((CoreNetwork)viewModel.Project.ActiveNetwork).CalcNetMOEs(viewModel.NodeId);
                    SynNodeSModel.PerformICUCalc((CoreIntersection)intersection);
                    // Unsignalized intersections also get the HCM calculation.
                    if (intersection as CoreUnsig != null)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)intersection);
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

        /// <summary>
        /// Returns an empty string on every path. If the form is owned by HCM2010BicycleForm,
        /// nothing happens.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string Result = string.Empty;
            int j = 0;
            int c = 0;
            int r = 0;

            if (OwnerForm is HCM2010BicycleForm) return Result;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            // A positive approach id only refreshes the selected cell and hides the form, because
            // it shows node-level data only.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return Result;
            }

            // The project is set first, because the node lookup on the next line uses its active
            // network.
            viewModel.Project = project;

            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(node_id);

            // get HCM2010 values
            if (viewModel.Node is CoreSignal)
            {
                CoreSignal n = (CoreSignal)viewModel.Node;
                // Parameters are read only for signal nodes; for other nodes, HCM2010Bicycle keeps
                // whatever it held before.
                viewModel.HCM2010Bicycle.ReadBikeParameters( n);
            }

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref c, ref j, ref r);

            UpdateData();

            UpdateToolBar();
            return Result;
        }

        /// <summary>
        /// Any exception here is passed on with the elLogOnly level rather than rethrown.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // An empty property name tells WPF bindings that every property changed, so all
                // grid cells reread their values.
                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;

                PropertyGrid.RefreshCellStyles();

                // The active cell is moved back to the current one only when the grid has keyboard
                // focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                    ex.Message, "HCM2010BicycleNodeForm.UpdateData",
                    TExceptionLevel.elLogOnly, "Main");
            }
        }

        /// <summary>
        /// The base Loaded hook is overridden with an empty body.
        /// </summary>
        protected override void Loaded()
        {
        }
    }
}
