/*
 * Shows and edits the HCM 2010 vehicle settings of a network node through a property grid bound to
 * one view model. FormCreate builds the view model, subscribes DataChanged to its property
 * changes, sets up the grid and inserts six unit-dependent decimal rows at fixed positions.
 * FormPrepare reads the single or multiple node selection from the main frame and routes to
 * SetIMulti or SetNodeApproachProject, which, unless they return early, call UpdateData.
 * UpdateData rebuilds the inserted rows when the network's metric setting no longer matches the
 * one they were built for, then rebinds and refreshes the grid. Edits come back through
 * DataChanged, which reruns node calculations and an integrity check.
 */
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using DevExpress.Xpf.Grid;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public partial class HCM2010VehicleNodeForm : PropertyForm
    {
        #region Variables

        /// <summary>
        /// Unit mode the inserted rows were last built for; UpdateData compares it with the
        /// network's mIsMetric to decide whether to rebuild them.
        /// </summary>
        bool _bMetric;

        // Cached indices to make sure we always insert the rows in the right positions
        private const int HCM2010RowStoredPassengerCarLengthIndex = 13;
        /// <summary>
        /// Each index is a position in the grid's row list at the moment of insertion, and the rows
        /// are inserted in ascending order. For example, the passenger car row goes in at 13 and
        /// the heavy vehicle row then lands right after it at 14, while position 15 is left to a
        /// row already in the grid. The grid must already hold enough rows for every index to exist
        /// when its insert runs.
        /// </summary>
        private const int HCM2010RowStoredHeavyVehicleLengthIndex = 14;
        private const int HCM2010RowDecelerationRateIndex = 16;
        private const int HCM2010RowAccelerationRateIndex = 17;
        private const int HCM2010RowDistBetweenStoredVehIndex = 18;
        private const int HCM2010RowStopThresholdSpeedIndex = 26;

        // Differentiator from the data-bound rows: They rely on a special ViewModel object to manage data.
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        #endregion

        #region ViewModel Variables

        /// <summary>
        /// One-item collection used as the grid's ItemsSource, so the grid shows the single view
        /// model below.
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<HCM2010VehicleNodeViewModel> viewModelItems = null;
        /// <summary>
        /// Shared by every member and null until FormCreate runs, so the property accessors and
        /// handlers assume FormCreate has already run.
        /// </summary>
        protected HCM2010VehicleNodeViewModel viewModel = null;

        #endregion

        /// <summary>
        /// Forwards to the view model's project.
        /// </summary>
        public override SynchroStudioCore.Synchro.SynProject PropFormProject
        {
            get => viewModel.Project;
            set => viewModel.Project = value;
        }

        public override int PropFormNodeId
        {
            get
            {
                return viewModel.NodeId;
            }
            set
            {

                // Resolves the id to a node object through the project's active network rather
                // than storing the id itself.
                viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
            }
        } // Node to get attributes

        /// <summary>
        /// This form works at node level only, so it always reports approach 0 and ignores any
        /// value set.
        /// </summary>
        public override int PropFormApproachId
        {
            get => 0;
            set { }
        }

        #region Constructors

        public HCM2010VehicleNodeForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The order matters here: the project must be on the view model before
        /// SetHCM2010VehicleNodeRows runs, because that method reads the active network's metric
        /// flag.
        /// </summary>
        public void FormCreate(System.Object Sender, System.EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new System.Collections.ObjectModel.ObservableCollection<HCM2010VehicleNodeViewModel>();
            viewModel = new HCM2010VehicleNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();
            // Every view model property change runs DataChanged, which recalculates the node.
            viewModel.PropertyChanged += new PropertyChangedEventHandler(DataChanged);
                
            {
                var withBlock = PropertyGrid;
                viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
                SetupGrid(withBlock, false);
            }            

            // Rows are inserted only after SetupGrid has prepared the grid, because their
            // positions are counted among the rows the grid already holds.
            SetHCM2010VehicleNodeRows();

            Panel1.Visibility = Visibility.Collapsed;
            // No node is shown until FormPrepare or SetNodeApproachProject assigns one.
            viewModel.Node = null;
        }

        protected override void FormPrepare()
        {
            // Takes the main frame's current node, then copies the main frame's multi-selection
            // into MultipleNodes; a non-empty list sends the form down the multi-node path instead
            // of the single-node one.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            if (viewModel.MultipleNodes.Count > 0)
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            else
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);

            // When this form is hosted inside HCM2010VehicleForm, the main frame's current form
            // type is left to the host.
            if (!(this.OwnerForm is HCM2010VehicleForm))
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
        }

        /// <summary>
        /// The direction is read from the third character of the clicked control's name and
        /// converted by GrapHelpUnitUnit.dVal. Nothing happens when no node is loaded. For a
        /// positive direction with no adjacent node, for example GetAdjacentNodeId(3) returning 0,
        /// the click is also ignored. Direction 5 never opens a form.
        /// </summary>
        public void SB4Click(System.Object Sender, RoutedEventArgs e)
        {
            int dir = 0;
            if (viewModel.Node == null)
                return;
            dir = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            var nodeToOpen = viewModel.Node;

            if ((dir > 0) && (nodeToOpen.GetAdjacentNodeId(dir) == 0))
                return;
            // Directions 0 and every other value except 5 open the same form type for this node,
            // passing the direction along.
            if (dir == 0)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, dir, true, TFormView.fvUseCurrent);
            else if (dir != 5)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, dir, true, TFormView.fvUseCurrent);
        }

        public void CloseBoxClick(System.Object Sender, RoutedEventArgs e)
        {
            // Closing the form returns the main frame to the map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        void PropEnter(System.Object Sender, KeyboardFocusChangedEventArgs e)
        {
        }

        #region Process Multiple Node Properties

        /// <summary>
        /// Clears the single node so the form works on the multi-selection, refills MultipleNodes
        /// from the main frame and takes the project from the given network before refreshing the
        /// data and toolbar.
        /// </summary>
        void SetIMulti(SynNetwork a_net)
        {
            // Process in the context of HCM 2010 Volume Form
            int row = 0, col = 0, b = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref row, ref col, ref b);

            UpdateData();
            UpdateToolBar();
        }

        #endregion

        #region DataBind

        /// <summary>
        /// Builds the six code-created rows in either metric or imperial form, based on the flag
        /// stored in _bMetric. Each one is inserted at its cached index in ascending order and
        /// recorded in _codeCreatedRows, so that RemoveHCM2010VehicleNodeRows can later undo
        /// exactly these rows.
        /// </summary>
        private void SetHCM2010VehicleNodeRows()
        {
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow row;
            if (_bMetric)
            {
                // The metric variant allows one decimal place, while the imperial variant below
                // rounds to whole feet.
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.StoredPassengerCarLength),
                    MinValue = 3, // 10 feet
                    MaxValue = 122, // 400 feet
                    DecimalPlaces = 1,
                    RowLabel = "Stored Passenger Car Length (m)",
                    RowTooltip = "Editable: Stored passenger car lane length, m/veh"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.StoredPassengerCarLength),
                    MinValue = 1,
                    MaxValue = 40,
                    DecimalPlaces = 0,
                    RowLabel = "Stored Passenger Car Length (ft)",
                    RowTooltip = "Editable: Stored passenger car lane length, ft/veh"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowStoredPassengerCarLengthIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.StoredHeavyVehicleLength),
                    MinValue = 46, // 150 feet
                    MaxValue = 244, // 800 feet
                    DecimalPlaces = 1,
                    RowLabel = "Stored Heavy Vehicle Length (m)",
                    RowTooltip = "Editable: Stored heavy vehicle lane length, m/veh"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.StoredHeavyVehicleLength),
                    MinValue = 15,
                    MaxValue = 80,
                    DecimalPlaces = 0,
                    RowLabel = "Stored Heavy Vehicle Length (ft)",
                    RowTooltip = "Editable: Stored heavy vehicle lane length, ft/veh"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowStoredHeavyVehicleLengthIndex, row);
            _codeCreatedRows.Add(row);

            // The deceleration, acceleration and distance rows use the same bounds and decimal
            // places in both unit modes; only the labels and tooltips change.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.DecelerationRate),
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Deceleration Rate (m/s/s)",
                    RowTooltip = "Editable: HCM 2010 Edition vehicle deceleration rate, m/s/s"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.DecelerationRate),
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Deceleration Rate (ft/s/s)",
                    RowTooltip = "Editable: HCM 2010 Edition vehicle deceleration rate, ft/s/s"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowDecelerationRateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.AccelerationRate),
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Acceleration Rate (m/s/s)",
                    RowTooltip = "Editable: HCM 2010 Edition vehicle acceleration rate, m/s/s"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.AccelerationRate),
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Acceleration Rate (ft/s/s)",
                    RowTooltip = "Editable: HCM 2010 Edition vehicle acceleration rate, ft/s/s"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowAccelerationRateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.DistBetweenStoredVeh),
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Distance Between Stored Cars (m)",
                    RowTooltip = "Editable: HCM 2010 Edition distance between stored vehicles, m"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.DistBetweenStoredVeh),
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Distance Between Stored Cars (ft)",
                    RowTooltip = "Editable: HCM 2010 Edition distance between stored vehicles, ft"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowDistBetweenStoredVehIndex, row);
            _codeCreatedRows.Add(row);

            // Stop threshold speed is inserted last, at the highest index, after all earlier rows
            // have shifted the list.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.StopThresholdSpeed),
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RowLabel = "Stop Threshold Speed (km/h)",
                    RowTooltip = "Editable: HCM 2010 Edition stop threshold speed, km/h"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010VehicleNodeViewModel.StopThresholdSpeed),
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RowLabel = "Stop Threshold Speed (mph)",
                    RowTooltip = "Editable: HCM 2010 Edition stop threshold speed, mph"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowStopThresholdSpeedIndex, row);
            _codeCreatedRows.Add(row);
        }

        /// <summary>
        /// Removes all the code-created Rows from the node list.
        /// </summary>
        private void RemoveHCM2010VehicleNodeRows()
        {
            // Row events are cleared before removal so that a detached row no longer reacts. The
            // list is then emptied so a rebuild starts fresh and nothing is removed twice.
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Gets the SynchroGrid.
        /// </summary>
        /// <returns>The SynchroGrid.</returns>
        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        #endregion

        protected override SynchroStudioCore.Common.SupportClasses.eChildWindow PropFormType()
        {
            return SynchroStudioCore.Common.SupportClasses.eChildWindow.cwHCM2010VehicleNodeForm;
        }

        /// <summary>
        /// For a loaded intersection node, reruns the cycle, MOE and ICU calculations for that
        /// node, and the HCM calculation when the node is also a CoreUnsig. Controller values are
        /// updated and the integrity check runs on the active network on every change, even when no
        /// single node is loaded, as in multi-node mode.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            {
                CoreNode node = null;
                if (viewModel.Node != null)
                {
                    node = viewModel.Node;
                    if (node is CoreIntersection)
                    {
                        viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                        viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
                        SynNodeSModel.PerformICUCalc(node as CoreIntersection);
                        if (node is CoreUnsig)
                        {
                            SynUnsignalCalcHelper.PerformHCMCalc(node as CoreUnsig);
                        }
                    }
                }
                viewModel.UpdateControllerValues();
                SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
            }
        }

        /// <summary>
        /// Loads the node with the given id from the active network, without refreshing the grid.
        /// </summary>
        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Returns an empty string on every path. A form hosted in HCM2010VehicleForm leaves all of
        /// this to its host. Any approach id above 0 only refreshes the selected cell and hides the
        /// form. Otherwise the project and node are bound and the data and toolbar are refreshed.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            string result = string.Empty;

            int row = 0, col = 0, b = 0;

            if (this.OwnerForm is HCM2010VehicleForm)
                return result;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return result;
            }

            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref row, ref col, ref b);


            UpdateData();
            UpdateToolBar();
            return result;

        }

        /// <summary>
        /// Grid style callback: casts the row's data to the view model and lets its EventHandler
        /// decide whether the cell is enabled.
        /// </summary>
        protected void DisableIfNoHCM2010(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var rowData = e.ColumnData as HCM2010VehicleNodeViewModel;
            e.IsEnabled = rowData.EventHandler.DisableIfNoHCM2010();
        }

        /// <summary>
        /// Same pattern as above, with the enabled state taken from the base saturation flow rate
        /// check.
        /// </summary>
        protected void DisableIfNoUseBaseSatFlowRate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var rowData = e.ColumnData as HCM2010VehicleNodeViewModel;
            e.IsEnabled = rowData.EventHandler.DisableIfNoUseBaseSatFlowRate();
        }

        #region Update Methods

        /// <summary>
        /// Reassigning the project comes first, because the metric comparison below reads its
        /// active network.
        /// </summary>
        public override void UpdateData() 
        {
            try
            {
                viewModel.Project = PropFormProject; //Added so HCM 2000 can get access to node data

                // A unit change since the rows were built swaps every code-created row for its
                // other-unit variant, with new labels, bounds and decimal places.
                if (this._bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM2010VehicleNodeRows();
                    SetHCM2010VehicleNodeRows();
                }

                // An empty property name tells listeners that every property of the view model may
                // have changed.
                viewModel.NotifyPropertyChanged(string.Empty);

                var grd = PropertyGrid;
                // The same collection is reassigned as the source, so the grid rebinds to the
                // current view model state before cell styles, and with them the enable callbacks,
                // are reapplied.
                grd.ItemsSource = viewModelItems;
                grd.RefreshCellStyles();

                if (grd.IsFocused) // Hack to get around weird column selection bug.
                    SetActiveCellToCurrent(false);

            }
            catch (Exception ex)
            {
                // A failure here is logged at the log-only level instead of propagating out of the
                // refresh.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010VehicleNodeForm.UpdateData", 
                    TExceptionLevel.elLogOnly, "Main");
            }
        }
        /// <summary>
        /// Adds nothing beyond the base form's UI update.
        /// </summary>
        public override void UpdateUI()
        {
            base.UpdateUI();
        }
        protected override void Loaded()
        {

        }

        #endregion
        #endregion
    }
}
