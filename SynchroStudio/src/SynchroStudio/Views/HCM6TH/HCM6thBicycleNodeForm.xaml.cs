/*
 * Shows HCM 6th edition bicycle parameters for a signalized node in a property grid, along with a
 * small window that collects comp engine sequence and left-turn settings. FormCreate builds the
 * single view model and subscribes DataChanged to its changes. FormPrepare then takes either the
 * main frame's multi-node selection or its current node. SetNodeApproachProject loads bike
 * parameters from a signal node and refreshes the grid through UpdateData. Each view model change
 * reruns the network calculations and the integrity check.
 */
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels.HCM6TH;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thBicycleNodeForm.xaml
    /// </summary>
    public partial class HCM6thBicycleNodeForm : PropertyForm
    {
        public override SynProject PropFormProject { get => viewModel.Project; set => viewModel.Project = value; }
        /// <summary>
        /// The getter reads the view model's NodeId, but the setter looks the id up in the active
        /// network and stores the resulting node, so an id with no node leaves whatever NetNode
        /// returns.
        /// </summary>
        public override int PropFormNodeId { get => viewModel.NodeId; set => viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value); }
        /// <summary>
        /// This form works at node level only: the approach id always reads 0 and writes are
        /// ignored.
        /// </summary>
        public override int PropFormApproachId { get => 0; set { } }
        public HCM6th_Signal_Bicycle HCM6thBicycle => viewModel.HCM6thBicycle;
        /// <summary>
        /// The grid needs a collection as its ItemsSource, so this holds exactly the one view model
        /// created in FormCreate.
        /// </summary>
        protected ObservableCollection<HCM6thBicycleNodeViewModel> viewModelItems;
        protected HCM6thBicycleNodeViewModel viewModel;

        public HCM6thBicycleNodeForm()
        {
            InitializeComponent();
            
        }
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            viewModelItems = new ObservableCollection<HCM6thBicycleNodeViewModel>();
            viewModel = new HCM6thBicycleNodeViewModel();
            viewModelItems.Add(viewModel);
            viewModel.HCM6thBicycle = new HCM6th_Signal_Bicycle();            
            viewModel.MultipleNodes.Clear();
            // Every later property change on the view model, including edits made in the grid,
            // goes through DataChanged.
            viewModel.PropertyChanged += DataChanged;
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            SetupGrid(PropertyGrid, false);


            this.Panel1.Visibility = Visibility.Collapsed;
            // No node is selected until FormPrepare or SetNodeApproachProject picks one.
            viewModel.Node = null;
        }
        protected override void FormPrepare()
        {
            // The main frame's multi-node selection list is copied before its coordinates are
            // cleared.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            // A multi-node selection takes precedence; otherwise the current approach id from the
            // main frame is passed on, and a value above 0 makes SetNodeApproachProject hide the
            // form.
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                string x = SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }
            // The form registers itself as the current form type only when it is not hosted inside
            // HCM6thBicycleForm.
            if (!(this.OwnerForm is HCM6thBicycleForm))
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(this.PropFormType());
        }


        public  void SB4Click(object Sender, RoutedEventArgs e)
        {
            if (viewModel.Node == null)
                return;
            int Temp;
            CoreNode N;
            // The direction is taken from the character at index 2 of the sender's name, for
            // example '3' in a name such as SB3.
            Temp = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            N = viewModel.Node;
            // A direction with no adjacent node is ignored.
            if (Temp > 0 && N.GetAdjacentNodeId(Temp) == 0)
                return;
            // Direction 0 and every direction except 5 open the user's form type for this node
            // through the same call, so a button numbered 5 does nothing.
            if (Temp == 0)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, Temp, true, TFormView.fvUseCurrent);
            else if (Temp != 5)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, Temp, true, TFormView.fvUseCurrent);
        }
        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            // Closing the form returns the main window to the map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }
        private void PropEnter(object Sender, KeyboardFocusChangedEventArgs e)
        { 
                        
        }
        private void SetIMulti(SynNetwork a_net)
        {
            int Column = 0;
            int Row = 0;
            int co = 0;
            // The single node is cleared before the selection list is copied again, so the form is
            // left in multi-node mode.
            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref co, ref Column, ref Row); 
            UpdateData();
            UpdateToolBar();
        }
        public SynchroGrid GetPropSheet() => PropertyGrid;     
        protected override eChildWindow PropFormType() => eChildWindow.cwHCM6thBicycleNodeForm;
        /// <summary>
        /// The recalculations run only for a positive node id that resolves to an intersection:
        /// natural cycles, network MOEs, ICU, and the HCM unsignalized calculation for CoreUnsig
        /// nodes.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode TempNode = null;
            if (viewModel.NodeId > 0)
            {
                TempNode = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
                if (TempNode is CoreIntersection)
                {
                    viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                    viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
                    SynNodeSModel.PerformICUCalc((CoreIntersection)TempNode);
                    if (TempNode is CoreUnsig)
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)TempNode);
                }

            }
            // The controller values and the integrity check of the active network run on every
            // change, even when no node is set.
            viewModel.UpdateControllerValues();

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }
        public void SetLocalI(int i) => viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        /// <summary>
        /// Always returns an empty string. When the owner is HCM6thBicycleForm, nothing else
        /// happens.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string SetNodeApproachProject = string.Empty;
            int row = 0;
            int column = 0;
            int cell = 0;
            if (OwnerForm is HCM6thBicycleForm)
                return SetNodeApproachProject;
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            // A positive approach id refreshes the selected cell and hides the form without
            // loading a node.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return SetNodeApproachProject;
            }           
            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            // Bike parameters are re-read only for signal nodes; for other nodes, the view model
            // keeps the HCM6thBicycle values it already holds.
            if (viewModel.Node is CoreSignal)
            {
                var bike_signal = (CoreSignal)viewModel.Node;
                viewModel.HCM6thBicycle.ReadBikeParameters(bike_signal);
            }
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref cell, ref column, ref row);
            UpdateData();
            UpdateToolBar();
            return SetNodeApproachProject;
        }
        public override void UpdateData()
        {
            try
            {
                viewModel.Project= PropFormProject;
                // An empty property name tells WPF bindings that all properties changed, so every
                // grid cell re-reads its value.
                viewModel.NotifyPropertyChanged("");
                this.PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                // The active cell is re-synced only while the grid has focus.
                if (PropertyGrid.IsFocused)
                    SetActiveCellToCurrent(false);

            }
            catch (Exception e)
            {
                // Failures are only logged and are not rethrown, so the grid may stay showing
                // stale data.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM6thBicycleNodeForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }
        }
        protected override void Loaded()
        {
        }
    }


    /// <summary>
    /// Interaction logic for HCM6thCompEngineForm.xaml
    /// </summary>
    public partial class HCM6thCompEngineForm : System.Windows.Window
    {
        public HCM6thCompEngineForm()
        {
            InitializeComponent();
        }
        public void btnLoadCompEngineClick(Object Sender, RoutedEventArgs e)
        {
            // The engine object is created twice and then receives the entered values.
            HCM6th_CompEngine CompEngine = new HCM6th_CompEngine();
            CompEngine = new HCM6th_CompEngine();
            try
            {
                CompEngine.HCMCompFileName = edtCompPath.Text;
                CompEngine.NodeID = 0;
                // Convert.ToInt32 throws on non-numeric text. In that case Close is skipped and
                // the exception propagates after the finally block.
                CompEngine.Sequence1_2 = Convert.ToInt32(btnSequence1_2.Text);
                CompEngine.Sequence3_8 = Convert.ToInt32(btnSequence3_8.Text);
                CompEngine.Sequence4_7 = Convert.ToInt32(btnSequence4_7.Text);
                CompEngine.Sequence5_6 = Convert.ToInt32(btnSequence5_6.Text);
                CompEngine.Left1_2 = Convert.ToInt32(btnLeft1_2.Text);
                CompEngine.Left3_8 = Convert.ToInt32(btnLeft3_8.Text);
                CompEngine.Left4_7 = Convert.ToInt32(btnLeft4_7.Text);
                CompEngine.Left5_6 = Convert.ToInt32(btnLeft5_6.Text);
                this.Close();

            }
            finally
            {
                CompEngine = null;
            }
        }
        public void btnLeftPropertiesValidate(object Sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            int val;
            // TryParse keeps bad text from throwing. Only 2 or 3 is valid, and ErrorContent is
            // assigned on every call, including for valid input.
            e.IsValid = int.TryParse(Convert.ToString(e.Value), out val) && (val == 2 || val == 3);
            e.ErrorContent = "Value entered must be either a 2 or 3";
        }
        public void btnSequencePropertiesValidate(object Sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            int val;
            // Sequence fields accept only 1, 2 or 3.
            e.IsValid = int.TryParse(Convert.ToString(e.Value), out val) && (val == 1 || val == 2 || val == 3);
            e.ErrorContent = "Value entered must be either a 1, 2, or 3";
        }
        public void FormShow(object Sender, RoutedEventArgs e)
        {
            // On show, the first sequence field gets focus with its text selected, so typing
            // replaces it.
            btnSequence1_2.Focus();
            btnSequence1_2.SelectAll();           
        }
        /// <summary>
        /// As the event args type shows, this runs on each edit value change and reselects the
        /// whole text each time.
        /// </summary>
        public void btnTextEditEnter(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            ((DevExpress.Xpf.Editors.TextEdit)Sender).SelectAll();
        }
    }
}
