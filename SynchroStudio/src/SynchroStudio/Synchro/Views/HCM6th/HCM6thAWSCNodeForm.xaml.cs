/*
 * Shows an all-way-stop intersection's coordinates and HCM 6th results in a SynchroGrid bound to a
 * one-item collection that holds a single view model. FormCreate builds that view model,
 * subscribes DataChanged to its PropertyChanged event and inserts the unit-dependent and read-only
 * rows. FormPrepare, SetNodeApproachProject and SetIMulti choose the node, then call UpdateData to
 * rebind the grid. Each view-model change reruns the HCM all-way-stop calculation, recalculates
 * network values for intersections and starts an integrity check.
 */
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM6th;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.Models;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thAWSCNodeForm.xaml
    /// </summary>
    public partial class HCM6thAWSCNodeForm : PropertyForm
    {
        /// <summary>
        /// Insert positions in PropertyGrid.Rows, applied in ascending order so each index counts
        /// rows already inserted. For example, after X, Y and Z go in at 2, 3 and 4, the grid's
        /// earlier rows at 2 to 4 sit at 5 to 7, and the control type row lands at 8 after them.
        /// </summary>
        public const int HCM6thRowXCoordinateIndex = 2;
        public const int HCM6thRowYCoordinateIndex = 3;
        public const int HCM6thRowZCoordinateIndex = 4;
        public const int HCM6thRowHCMNodeCtrlTypeIndex = 8;
        public const int HCM6thRowHCMNodeDelayIndex = 9;
        public const int HCM6thRowHCMNodeLOSIndex = 10;
        public const int HCM6thRowAnalysisPeriodIndex = 11;

        /// <summary>
        /// Unit system the current coordinate rows were built for; UpdateData compares it with the
        /// network to decide whether to rebuild them.
        /// </summary>
        private bool _bMetric;

        protected ObservableCollection<HCM6thAWSCNodeViewModel> viewModelItems;
        protected HCM6thAWSCNodeViewModel viewModel;

        /// <summary>
        /// Only the rows this class inserted, so RemoveHCM6thRows can take them out without
        /// touching rows defined elsewhere.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public override SynProject PropFormProject
        {
            get { return viewModel.Project; }
            set { viewModel.Project = value; }
        }
        /// <summary>
        /// The setter resolves the id against the active network, so Project must already be set.
        /// </summary>
        public override int PropFormNodeId
        {
            get { return viewModel.NodeId; }
            set { viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value); }
        }
        /// <summary>
        /// This form has no approach: the getter is always 0 and assignments are ignored.
        /// </summary>
        public override int PropFormApproachId
        {
            get { return 0; }
            set {; }
        }

        /// <summary>
        /// Returned by reference, so callers change the view model's input structure in place
        /// rather than a copy.
        /// </summary>
        public ref HCM6th_InStructPtrAWSC HCMInPtrAWSC { get { return ref viewModel.HCMInPtrAWSC; } }

        public HCM6thAWSCNodeForm()
        {
            InitializeComponent();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// With a multi-node selection it goes through SetIMulti; otherwise it binds the single
        /// current node, passing GetCurrentD as the approach. The main window's form type is set
        /// only when this form is not hosted inside HCM6thAWSCForm.
        /// </summary>
        protected override void FormPrepare()
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());

            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            if (viewModel.MultipleNodes.Count > 0)
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            else
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);

            if (!(OwnerForm is HCM6thAWSCForm))
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
        }

        protected override void OnOwnerChanged()
        {
            PropertyGrid.Title = "HCM 6th Intersection";
        }

        /// <summary>
        /// Order matters: Project must be set before SetHCM6thAWSCNodeRows, which reads the
        /// network's metric flag. The node is cleared at the end, so nothing is bound until
        /// FormPrepare or SetNodeApproachProject runs.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new ObservableCollection<HCM6thAWSCNodeViewModel>();
            viewModel = new HCM6thAWSCNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();

            viewModel.PropertyChanged += new PropertyChangedEventHandler(DataChanged);
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            SetupGrid(PropertyGrid, false);
            SetHCM6thAWSCNodeRows();

            Panel1.Visibility = Visibility.Collapsed;
            viewModel.Node = null;
        }

        /// <summary>
        /// The third character of the sender's name is parsed as a direction index; a name whose
        /// third character is "3" gives i = 3. Nothing happens without a bound node, or when that
        /// direction has no adjacent node.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            if (viewModel.NodeId == 0)
                return;

            CoreNode node;
            int i = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

            if (i > 0 && node.GetAdjacentNodeId(i) == 0)
                return;

            // Index 0 and every index other than 5 open the user's form type for that index; index
            // 5 opens nothing.
            if (i == 0)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, i, true, TFormView.fvUseCurrent);
            else if (i != 5)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, i, true, TFormView.fvUseCurrent);
        }

        /// <summary>
        /// Fills the AWSC input from the node, runs HCM_AllWayStopControl on the view model's
        /// structure by reference and returns its error code. It returns 0 without calculating when
        /// the node id does not resolve.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
            int error = 0;

            string msg = string.Empty;

            CoreNode node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
            if (node == null)
                return error;

            int format = InitHCMDataAWSC(node);
            // Assigned after initialization, so the scenario's analysis period in minutes replaces
            // anything InitHCMDataAWSC wrote to this field.
            viewModel.HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = viewModel.Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins;

            error = HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref viewModel.HCMInPtrAWSC.Value);

            // A format of 0 from initialization is logged as having no movement information. The
            // compliance flag is then forced to 4, overriding the calculation's value.
            if(format == 0)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_AWSC_NO_MOVEMENT_INFO);
                viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else if (viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
            {
                msg = DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrAWSC.Value.errorMessage);
                // Only flag value 2 is logged with the calculation's message and sends the user
                // back to the map view; other positive values only read the message.
                if(viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, msg);
                    CloseBoxClick(this, null);
                }
            }

            return error;
        }

        /// <summary>
        /// The explicit cast to CoreIntersection throws InvalidCastException for any other node
        /// type. The returned format value comes straight from InitializeIntersectionData.
        /// </summary>
        private int InitHCMDataAWSC(CoreNode @int)
        {
            int format = 0;
            HCM6th_AWSCSupport support = new HCM6th_AWSCSupport();
            try
            {
                format = support.InitializeIntersectionData((SynchroStudioCore.Models.V12.Core.CoreIntersection)@int, ref viewModel.HCMInPtrAWSC);
            }
            finally
            {
                support = null;
            }

            return format;
        }

        /// <summary>
        /// Clears the single node, reloads the selected node list, turns off full-screen child mode
        /// and takes the project from the given network before refreshing the grid and toolbar.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int j = 0;
            int i = 0;
            int OldCol = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref OldCol, ref j, ref i);

            UpdateData();
            UpdateToolBar();
        }

        /// <summary>
        /// Records the unit system, then inserts the rows at the fixed indices. Metric coordinates
        /// show one decimal in meters; feet show none. The result rows are read-only and drawn with
        /// the SynchroDataBlueColor resource brush.
        /// </summary>
        private void SetHCM6thAWSCNodeRows()
        {
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow row;
            if (_bMetric)
                row = new DecimalSynchroGridRow { FieldName = "XCoordinate", MinValue = GrapHelpUnitUnit.MIN_COORDINATE, MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 1, RowLabel = "X East (m):", RowTooltip = "Editable: X Coordinate or East, meters" };
            else
                row = new DecimalSynchroGridRow { FieldName = "XCoordinate", MinValue = GrapHelpUnitUnit.MIN_COORDINATE, MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 0, RowLabel = "X East (ft):", RowTooltip = "Editable: X Coordinate or East, feet" };
            PropertyGrid.Rows.Insert(HCM6thRowXCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
                row = new DecimalSynchroGridRow { FieldName = "YCoordinate", MinValue = GrapHelpUnitUnit.MIN_COORDINATE, MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 1, RowLabel = "Y North (m):", RowTooltip = "Editable: Y Coordinate or North, meters" };
            else
                row = new DecimalSynchroGridRow { FieldName = "YCoordinate", MinValue = GrapHelpUnitUnit.MIN_COORDINATE, MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 0, RowLabel = "Y North (ft):", RowTooltip = "Editable: Y Coordinate or North, feet" };
            PropertyGrid.Rows.Insert(HCM6thRowYCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
                row = new DecimalSynchroGridRow { FieldName = "ZCoordinate", MinValue = GrapHelpUnitUnit.MIN_COORDINATE, MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 1, RowLabel = "Z Elevation (m):", RowTooltip = "Editable: Z Coordinate or elevation, meters" };
            else
                row = new DecimalSynchroGridRow { FieldName = "ZCoordinate", MinValue = GrapHelpUnitUnit.MIN_COORDINATE, MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 0, RowLabel = "Z Elevation (ft):", RowTooltip = "Editable: Z Coordinate or elevation, feet" };
            PropertyGrid.Rows.Insert(HCM6thRowZCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            // HCM Node Control Type

            row = new TextSynchroGridRow { FieldName = "HCMNodeCtrlType", IsReadOnly = true, MaxLength = 4095, RowLabel = "HCM Control Type", RowTooltip = "Read-only: HCM Control Type", Foreground = Resources["SynchroDataBlueColor"] as Brush };
            PropertyGrid.Rows.Insert(HCM6thRowHCMNodeCtrlTypeIndex, row);
            _codeCreatedRows.Add(row);

            row = new DecimalSynchroGridRow { FieldName = "HCMNodeDelay", IsReadOnly = true, MinValue = 0, MaxValue = 1000, DecimalPlaces = 1, RoundType = RoundType.Rounded, RowLabel = "HCM Intersection Delay (s/veh)", RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle", Foreground = Resources["SynchroDataBlueColor"] as Brush };
            PropertyGrid.Rows.Insert(HCM6thRowHCMNodeDelayIndex, row);
            _codeCreatedRows.Add(row);

            row = new TextSynchroGridRow { FieldName = "HCMNodeLOS", IsReadOnly = true, MaxLength = 4095, RowLabel = "HCM Intersection LOS", RowTooltip = "Read-only: HCM Intersection LOS", Foreground = Resources["SynchroDataBlueColor"] as Brush };
            // The LOS cell's enabled state is recomputed by DisableIfNoControlDelay whenever the
            // grid updates cell styles.
            row.CellUpdateStyle += (DisableIfNoControlDelay);
            PropertyGrid.Rows.Insert(HCM6thRowHCMNodeLOSIndex, row);
            _codeCreatedRows.Add(row);

            row = new DecimalSynchroGridRow { FieldName = "AnalysisPeriod", IsReadOnly = true, MinValue = 0, MaxValue = 100, DecimalPlaces = 2, RoundType = RoundType.Rounded, RowLabel = "Analysis Period (h)", RowTooltip = "Read-only: Analysis Period (h)", Foreground = Resources["SynchroDataBlueColor"] as Brush };
            PropertyGrid.Rows.Insert(HCM6thRowAnalysisPeriodIndex, row);
            _codeCreatedRows.Add(row);
        }

        /// <summary>
        /// Handlers such as CellUpdateStyle are cleared before each row is removed. The list is
        /// emptied so a later SetHCM6thAWSCNodeRows starts fresh.
        /// </summary>
        private void RemoveHCM6thRows()
        {
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }
        /// <summary>
        /// The column data is expected to be this form's view model; its event handler decides
        /// whether the cell is enabled.
        /// </summary>
        protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thAWSCNodeViewModel item = e.ColumnData as HCM6thAWSCNodeViewModel;
            e.IsEnabled = item.EventHandler.DisableIfNoControlDelay();
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thAWSCForm;
        }

        /// <summary>
        /// Always reports 1, whatever UpdateData does.
        /// </summary>
        public int UpdateDataAWSC()
        {
            UpdateData();
            return 1;
        }

        /// <summary>
        /// Re-reads the project and rebuilds the inserted rows only when the network's unit system
        /// differs from the one they were built with. It then rebinds the single-item source and
        /// refreshes cell styles. Any exception is logged only, so the form stays open.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                viewModel.Project = this.PropFormProject;
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM6thRows();
                    SetHCM6thAWSCNodeRows();
                }

                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();

                if (PropertyGrid.IsFocused)
                    SetActiveCellToCurrent(false);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thAWSCNodeForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }
        }

        /// <summary>
        /// The HCM calculation always runs first. Cycle, MOE and ICU recalculation follow only when
        /// a positive node id resolves to an intersection. Controller values and the integrity
        /// check run in every case.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        { 
            CoreNode node = null;

            ComputeAWSCHCMData();
                
            if (viewModel.NodeId > 0)
                node = viewModel.Node;
                
            if (node is SynchroStudioCore.Models.V12.Core.CoreIntersection)
            {
                viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
                SynNodeSModel.PerformICUCalc((SynchroStudioCore.Models.V12.Core.CoreIntersection)node);
            }
            viewModel.UpdateControllerValues();

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Returns an empty string on every path. Hosted inside HCM6thAWSCForm it does nothing. A
        /// positive approach id refreshes the selected cell and hides the form. Otherwise it binds
        /// the given project and node and refreshes.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string part = String.Empty;
            int i = 0;
            int j = 0;
            int OldCol = 0;

            if (OwnerForm is HCM6thAWSCForm)
                return part;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return part;
            }


            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref OldCol, ref i, ref j);

            UpdateData();
            UpdateToolBar();

            return part;
        }

        /// <summary>
        /// No load-time work; setup happens in FormCreate and FormPrepare.
        /// </summary>
        protected override void Loaded()
        {

        }
    }
}
