/*
 * Edits a node's HCM 7th Edition vehicle settings in a property grid bound to a one-item
 * collection holding a single view model. FormCreate builds that view model, subscribes
 * DataChanged to its property changes and inserts six decimal rows in code, with unit labels and
 * ranges chosen by the network's metric flag. FormPrepare reads the current node and any
 * multi-selection from the main frame, then goes through SetIMulti or SetNodeApproachProject, and
 * both end in UpdateData. UpdateData rebuilds the inserted rows when the unit system has changed,
 * rebinds the grid and refreshes cell styles. Each edit runs DataChanged, which recalculates
 * intersection results and starts an integrity check.
 */
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public partial class HCM7thVehicleNodeForm : PropertyForm
    {
        /// <summary>
        /// Holds only viewModel; the grid's ItemsSource is set to this collection in UpdateData.
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<HCM7thVehicleNodeViewModel> viewModelItems;
        protected HCM7thVehicleNodeViewModel viewModel;
        /// <summary>
        /// Unit system the code-created rows were last built for; UpdateData compares it with the
        /// network to decide whether to rebuild them.
        /// </summary>
        private bool _bMetric;

        #region Indexes of inserted rows
        /// <summary>
        /// Rows are inserted in ascending order of these indexes, so each index is a position
        /// counted after the earlier insertions. Passenger car length lands at 14, heavy vehicle at
        /// 15, and then one XAML row at 16 sits before deceleration at 17. Changing the insertion
        /// order or one index moves the other rows.
        /// </summary>
        private const int HCM7thRowStoredPassengerCarLengthIndex = 14;
        private const int HCM7thRowStoredHeavyVehicleLengthIndex = 15;
        private const int HCM7thRowDecelerationRateIndex = 17;
        private const int HCM7thRowAccelerationRateIndex = 18;
        private const int HCM7thRowDistBetweenStoredVehIndex = 19;
        private const int HCM7thRowStopThresholdSpeedIndex = 27;
        #endregion Indexes of inserted rows

        public override SynProject PropFormProject
        {
            get => viewModel.Project;
            set => viewModel.Project = value;
        }
        public override int PropFormNodeId
        {
            get => viewModel.NodeId;
            // The getter returns the view model's id, and the setter resolves the id to a node in
            // the active network.
            set => viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
        }
        /// <summary>
        /// The form works per node, so the approach id always reads 0 and assignments are ignored.
        /// </summary>
        public override int PropFormApproachId { get => 0; set { } }
        #region Hcm7th rows not generated xaml
        /// <summary>
        /// Tracks the rows inserted by SetHCM7thVehicleNodeRows so RemoveHCM7thVehicleNodeRows can
        /// take out exactly those rows.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        #endregion Hcm7th rows not generated xaml

        #region Construction and destruction
        public HCM7thVehicleNodeForm()
        {
            InitializeComponent();
        }
        #endregion Construction and destruction

        #region Public methods
        /// <summary>
        /// Builds the view model and grid once; viewModel.Node stays null until FormPrepare or
        /// SetNodeApproachProject picks a node.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new System.Collections.ObjectModel.ObservableCollection<HCM7thVehicleNodeViewModel>();
            viewModel = new HCM7thVehicleNodeViewModel();
            viewModelItems.Add(viewModel);
            viewModel.MultipleNodes.Clear();
            // DataChanged is subscribed before Project is assigned and before the grid is filled.
            viewModel.PropertyChanged += DataChanged;
            // Project must be set here, because SetHCM7thVehicleNodeRows reads the active
            // network's metric flag from it.
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            #region Hcm7th rows not generated xaml
            SetupGrid(PropertyGrid, false);
            // Runs after SetupGrid so the inserted rows go into the configured PropertyGrid.
            SetHCM7thVehicleNodeRows();
            #endregion

            Panel1.Visibility = Visibility.Collapsed;
            viewModel.Node = null;
        }

        protected override void FormPrepare()
        {
            // Takes the node from the main frame's current index; the selection list is then
            // reloaded from the main frame and its coordinates cleared.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            // A non-empty selection goes to multi-node mode. Otherwise the form shows the single
            // node, with the main frame's current approach passed as approach_id.
            if (viewModel.MultipleNodes.Count > 0)
            {
                this.SetIMulti((SynchroStudioCore.Synchro.SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // The form type is reported to the main frame only when the form is not hosted inside
            // an HCM7thVehicleForm.
            if (OwnerForm as HCM7thVehicleForm == null)
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(this.PropFormType());
            }
        }

        /// <summary>
        /// The third character of the sender's control name is parsed as the approach number m; for
        /// a control named "SB3…", m is 3.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int m = 0;

            if (viewModel.Node == null)
            {
                return;
            }
            m = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            CoreNode node = viewModel.Node;
            // For m above 0 with no adjacent node, no form opens.
            if (m > 0 && node.GetAdjacentNodeId(m) == 0)
            {
                return;
            }
            // m of 0 opens the user's form type for the node itself.
            if (m == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, m, true, TFormView.fvUseCurrent);
                return;
            }
            // Any other m except 5 opens the form for that approach; m of 5 ends with no action.
            if (m != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, m, true, TFormView.fvUseCurrent);
            }
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void PropEnter(object Sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }
        #endregion Public methods

        #region Multi Select
        /// <summary>
        /// Switches to multi-node mode. Node is cleared, the selection is refilled from the main
        /// frame, the project comes from the given network, and the display is refreshed through
        /// UpdateData and UpdateToolBar.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref num, ref num2, ref num3);
            UpdateData();
            UpdateToolBar();
        }
        #endregion Multi Select

        #region Hcm7th rows not generated xaml
        /// <summary>
        /// Reads the metric flag into _bMetric first, then inserts six rows at their index
        /// constants and records each in _codeCreatedRows. Metric rows use metres, m/s/s and km/h,
        /// and imperial rows use feet, ft/s/s and mph. Stored passenger car length accepts 3–122
        /// with one decimal in metric and 1–40 with no decimals in imperial. Deceleration,
        /// acceleration and distance accept 0–10000 with two decimals, and stop threshold speed
        /// accepts 0–1000 with one decimal, in both systems.
        /// </summary>
        private void SetHCM7thVehicleNodeRows()
        {
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow rowToInsert;
            if (_bMetric)
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredPassengerCarLength",
                    MinValue = 3,
                    MaxValue = 122,
                    DecimalPlaces = 1,
                    RowLabel = "Stored Passenger Car Length (m)",
                    RowTooltip = "Editable: Stored passenger car lane length, m/veh"
                };
            }
            else
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredPassengerCarLength",
                    MinValue = 1,
                    MaxValue = 40,
                    DecimalPlaces = 0,
                    RowLabel = "Stored Passenger Car Length (ft)",
                    RowTooltip = "Editable: Stored passenger car lane length, ft/veh"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowStoredPassengerCarLengthIndex, rowToInsert);
            _codeCreatedRows.Add(rowToInsert);

            if (_bMetric)
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredHeavyVehicleLength",
                    MinValue = 46,
                    MaxValue = 244,
                    DecimalPlaces = 1,
                    RowLabel = "Stored Heavy Vehicle Length (m)",
                    RowTooltip = "Editable: Stored heavy vehicle lane length, m/veh"
                };
            }
            else
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredHeavyVehicleLength",
                    MinValue = 15,
                    MaxValue = 80,
                    DecimalPlaces = 0,
                    RowLabel = "Stored Heavy Vehicle Length (ft)",
                    RowTooltip = "Editable: Stored heavy vehicle lane length, ft/veh"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowStoredHeavyVehicleLengthIndex, rowToInsert);
            _codeCreatedRows.Add(rowToInsert);

            if (_bMetric)
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "DecelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Deceleration Rate (m/s/s)",
                    RowTooltip = "Editable: HCM 7th Edition vehicle deceleration rate, m/s/s"
                };
            }
            else
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "DecelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Deceleration Rate (ft/s/s)",
                    RowTooltip = "Editable: HCM 7th Edition vehicle deceleration rate, ft/s/s"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowDecelerationRateIndex, rowToInsert);
            _codeCreatedRows.Add(rowToInsert);

            if (_bMetric)
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "AccelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Acceleration Rate (m/s/s)",
                    RowTooltip = "Editable: HCM 7th Edition vehicle acceleration rate, m/s/s"
                };
            }
            else
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "AccelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Acceleration Rate (ft/s/s)",
                    RowTooltip = "Editable: HCM 7th Edition vehicle acceleration rate, ft/s/s"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowAccelerationRateIndex, rowToInsert);
            _codeCreatedRows.Add(rowToInsert);

            if (_bMetric)
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "DistBetweenStoredVeh",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Distance Between Stored Cars (m)",
                    RowTooltip = "Editable: HCM 7th Edition distance between stored vehicles, m"
                };
            }
            else
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "DistBetweenStoredVeh",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Distance Between Stored Cars (ft)",
                    RowTooltip = "Editable: HCM 7th Edition distance between stored vehicles, ft"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowDistBetweenStoredVehIndex, rowToInsert);
            _codeCreatedRows.Add(rowToInsert);

            if (_bMetric)
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "StopThresholdSpeed",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RowLabel = "Stop Threshold Speed (km/h)",
                    RowTooltip = "Editable: HCM 7th Edition stop threshold speed, km/h"
                };
            }
            else
            {
                rowToInsert = new DecimalSynchroGridRow()
                {
                    FieldName = "StopThresholdSpeed",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RowLabel = "Stop Threshold Speed (mph)",
                    RowTooltip = "Editable: HCM 7th Edition stop threshold speed, mph"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowStopThresholdSpeedIndex, rowToInsert);
            _codeCreatedRows.Add(rowToInsert);
        }

        /// <summary>
        /// Each row's events are cleared before it leaves the grid; clearing the list afterwards
        /// keeps a later rebuild from removing the same rows twice.
        /// </summary>
        private void RemoveHCM7thVehicleNodeRows()
        {
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }
        #endregion Hcm7th rows not generated xaml

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thVehicleNodeForm;
        }

        /// <summary>
        /// Recalculation runs only when a single node is set. An intersection gets its natural
        /// cycles, network MOEs and ICU values recomputed, and an unsignalized node also gets the
        /// HCM calculation.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode node = null;

            if (viewModel.Node != null)
            {
                node = viewModel.Node;
                if (node as CoreIntersection != null)
                {
                    viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                    viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
                    SynNodeSModel.PerformICUCalc(node as CoreIntersection);
                    if (node as CoreUnsig != null)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc(node as CoreUnsig);
                    }
                }
            }
            // Controller values and the integrity check run in every case, including multi-select,
            // where Node is null.
            viewModel.UpdateControllerValues();
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Always returns an empty string. When hosted in an HCM7thVehicleForm it does nothing.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result = string.Empty;
            int col = 0;
            int row = 0;
            int pane = 0;

            if (OwnerForm as HCM7thVehicleForm != null)
            {
                return result;
            }
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            // With an approach selected, the form only refreshes the selected cell and hides;
            // node-level editing needs approach_id 0.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                this.Hide();
                return result;
            }
            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            // The queried cell position goes into local variables that nothing here reads.
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref col, ref row, ref pane);
            UpdateData();
            UpdateToolBar();
            return result;
        }
        #region CommandEvent app code
        /// <summary>
        /// The local viewModel shadows the field; it is taken from the row data the grid passes in
        /// e.ColumnData.
        /// </summary>
        protected void DisableIfNoHCM7th(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleNodeViewModel viewModel = e.ColumnData as HCM7thVehicleNodeViewModel;
            // The cell is enabled or disabled by the view model's event handler.
            e.IsEnabled = viewModel.EventHandler.DisableIfNoHCM7th();
        }
        protected void DisableIfNoUseBaseSatFlowRate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleNodeViewModel viewModel = e.ColumnData as HCM7thVehicleNodeViewModel;
            e.IsEnabled = viewModel.EventHandler.DisableIfNoUseBaseSatFlowRate();
        }
        #endregion

        #region Update methods
        /// <summary>
        /// Any exception is reported through CommonExceptions at error level rather than passed to
        /// the caller.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // Example: the network switches from imperial to metric while _bMetric is false.
                // The flags differ, so the six rows are removed and rebuilt with metric labels and
                // ranges, and _bMetric becomes true.
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM7thVehicleNodeRows();
                    SetHCM7thVehicleNodeRows();
                }

                // Raises a change notification on the view model so bound cells reread its values
                // before the grid is rebound.
                viewModel.NotifyPropertyChanged("");

                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                // The active cell is moved back to the current position only when the grid already
                // has focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }

            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(
                    SynchroDesktopSession.ProjectModel, ex.Message, $"{nameof(HCM7thVehicleNodeForm)}.UpdateData", TExceptionLevel.elError, "Main");
            }
        }
        public override void UpdateUI()
        {
            base.UpdateUI();
        }
        protected override void Loaded()
        {
        }
        #endregion Update methods
    }
}
