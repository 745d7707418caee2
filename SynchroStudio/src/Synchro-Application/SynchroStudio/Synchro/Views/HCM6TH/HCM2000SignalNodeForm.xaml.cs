/*
 * Shows and edits HCM 6th Edition vehicle settings for one node or a multi-node selection, in a
 * PropertyGrid bound to a one-item collection holding a single view model. FormCreate must run
 * first: it builds the view model, hooks its PropertyChanged to DataChanged, loads the current
 * project and inserts unit-dependent grid rows. FormPrepare then takes the current node and
 * selection list from the main frame and goes to SetIMulti or SetNodeApproachProject, and both end
 * in UpdateData and UpdateToolBar. UpdateData rebuilds the code-created rows when the network's
 * metric flag no longer matches, then rebinds and restyles the grid. Each view model change runs
 * DataChanged, which recalculates the node's results and the network integrity check.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Mvvm.UI;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thVehicleNodeForm.xaml
    /// </summary>
    public partial class HCM6thVehicleNodeForm : PropertyForm
    {
        #region Members
        /// <summary>
        /// Records the unit system the code-created rows were built for, so UpdateData can detect a
        /// switch between metric and English and rebuild them.
        /// </summary>
        bool _bMetric = false;
        /// <summary>
        /// Positions in PropertyGrid.Rows where the code-created rows are inserted. They are
        /// inserted in ascending order, so each index counts the rows added before it; for example,
        /// the heavy vehicle row at 14 lands right after the passenger car row just put at 13.
        /// </summary>
        const int HCM6thRowStoredPassengerCarLengthIndex = 13;
        const int HCM6thRowStoredHeavyVehicleLengthIndex = 14;
        const int HCM6thRowDecelerationRateIndex = 16;
        const int HCM6thRowAccelerationRateIndex = 17;
        const int HCM6thRowDistBetweenStoredVehIndex = 18;
        const int HCM6thRowStopThresholdSpeedIndex = 26;
        /// <summary>
        /// A one-item collection used as the grid's ItemsSource, so the grid binds to the single
        /// view model below.
        /// </summary>
        protected ObservableCollection<HCM6thVehicleNodeViewModel> viewModelItems;
        protected HCM6thVehicleNodeViewModel viewModel;
        #endregion Members

        #region Constructors
        public HCM6thVehicleNodeForm()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region FormEvents
        /// <summary>
        /// Reads and writes through the view model, so it can only be used after FormCreate has
        /// created viewModel.
        /// </summary>
        public override SynProject PropFormProject
        {
            get { return this.viewModel.Project; }
            set { this.viewModel.Project = value; }
        }

        /// <summary>
        /// The setter turns the id into a node of the project's active network, so Project must
        /// already be set.
        /// </summary>
        public override int PropFormNodeId
        {
            get { return this.viewModel.NodeId; }
            set
            {
                this.viewModel.Node = this.viewModel.Project.ActiveNetwork.NetNode(value);
            }
        }

        /// <summary>
        /// This form is node-level: the getter always returns 0 and the setter ignores its value.
        /// </summary>
        public override int PropFormApproachId
        {
            get { return 0; }
            set
            {
            }
        }

        /// <summary>
        /// Holds exactly the rows inserted by SetHCM6thVehicleNodeRows, so
        /// RemoveHCM6thVehicleNodeRows can take out those rows and leave the rows defined in XAML.
        /// </summary>
        List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        #endregion FormEvents

        #region UserandFormControlEvents

        #region UserandSupportEvents
        /// <summary>
        /// Runs once to set up the form; FormPrepare and UpdateData rely on the view model, the
        /// event hook and the rows created here.
        /// </summary>
        public void FormCreate(object Sender, System.EventArgs e)
        {
            base.FormCreate(Sender, e);

            this.viewModelItems = new ObservableCollection<HCM6thVehicleNodeViewModel>();
            this.viewModel = new HCM6thVehicleNodeViewModel();
            this.viewModelItems.Add(viewModel);
            this.viewModel.MultipleNodes.Clear();

            // From here on, every PropertyChanged raised by the view model triggers recalculation
            // in DataChanged.
            this.viewModel.PropertyChanged +=
                              new PropertyChangedEventHandler(
                              this.DataChanged);

            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            // The rows are inserted after the project is loaded, because SetHCM6thVehicleNodeRows
            // reads its network's metric flag to pick labels and ranges.
            SetupGrid(PropertyGrid, false);

            SetHCM6thVehicleNodeRows();
            // The panel stays hidden and no node is selected until FormPrepare picks one.
            Panel1.Visibility = Visibility.Collapsed;
            this.viewModel.Node = null;
        }

        protected override void FormPrepare()
        {
            // Takes the main frame's current node, then replaces the multi-selection list with the
            // frame's current list and clears the frame's stored coordinates.
            this.viewModel.Node = this.viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            //Get the new multi-list
            this.viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(this.viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            // A non-empty selection list switches to multi-node mode; otherwise the single node
            // and the frame's current approach go to SetNodeApproachProject.
            if (this.viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(this.viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // When hosted inside HCM6thVehicleForm, the main frame's current form type is left
            // unchanged.
            if (!(this.OwnerForm is HCM6thVehicleForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        /// <summary>
        /// Reads a direction digit from the third character of the clicked control's name; a name
        /// such as "SB3" gives i = 3. A direction with no adjacent node (id 0) does nothing, 0
        /// opens the form for the node itself, and 5 is ignored.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int i = 0;
            if (this.viewModel.Node == null)
                return;

            // dVal turns the character into the number used as the approach index below.
            i = GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString());
            CoreNode TempNode = this.viewModel.Node;
            if (i > 0 && TempNode.GetAdjacentNodeId(i) == 0)
            {
                return;
            }

            if (i == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                    this.viewModel.NodeId, i, true, TFormView.fvUseCurrent);
                return;
            }
            else if (i != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                    this.viewModel.NodeId, i, true, TFormView.fvUseCurrent);

            }
        }

        /// <summary>
        /// Closing the form returns the main frame to the map view.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void PropEnter(object Sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Multi-node mode: the single node is cleared so edits are not tied to one node, the
        /// selection list is copied again from the main frame, and the project comes from the given
        /// network before the grid is refreshed.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int iP = 0;
            int iT = 0;
            int iApproach = 0;
            this.viewModel.Node = null;

            this.viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(this.viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            this.viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref iP, ref iT, ref iApproach);
            UpdateData();
            UpdateToolBar();

        }

        /// <summary>
        /// Sets the rows to be used by the viewModel.
        /// Currently only used in this class because of ViewModel sharing structures
        /// </summary>
        void SetHCM6thVehicleNodeRows()
        {
            // Builds six decimal rows whose label, unit, precision and range follow the network's
            // unit system. For example, stored passenger car length allows 3 to 122 with one
            // decimal in metric, but 1 to 40 in whole feet in English.
            SynchroGridRow RowDef;

            // Cached so UpdateData can compare it with the network's flag later.
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;
            // Localize the distance to metric or English values
            if (_bMetric)
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredPassengerCarLength",
                    MinValue = 3,
                    MaxValue = 122,
                    DecimalPlaces = 1,
                    RowLabel = "Stored Passenger Car Length (m)",
                    RowTooltip = "Editable: Stored passenger car lane length, m/veh",
                };
            }
            else
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredPassengerCarLength",
                    MinValue = 1,
                    MaxValue = 40,
                    DecimalPlaces = 0,
                    RowLabel = "Stored Passenger Car Length (ft)",
                    RowTooltip = "Editable: Stored passenger car lane length, ft/veh",
                };
            }
            // Every inserted row is also recorded so it can be removed before a rebuild; without
            // this, a unit switch would leave duplicate rows.
            PropertyGrid.Rows.Insert(HCM6thRowStoredPassengerCarLengthIndex, RowDef);
            _codeCreatedRows.Add(RowDef);

            // Localize the distance to metric or English values
            if (_bMetric)
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredHeavyVehicleLength",
                    MinValue = 46,
                    MaxValue = 244,
                    DecimalPlaces = 1,
                    RowLabel = "Stored Heavy Vehicle Length (m)",
                    RowTooltip = "Editable: Stored heavy vehicle lane length, m/veh",
                };
            }
            else
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "StoredHeavyVehicleLength",
                    MinValue = 15,
                    MaxValue = 80,
                    DecimalPlaces = 0,
                    RowLabel = "Stored Heavy Vehicle Length (ft)",
                    RowTooltip = "Editable: Stored heavy vehicle lane length, ft/veh",
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowStoredHeavyVehicleLengthIndex, RowDef);
            _codeCreatedRows.Add(RowDef);

            if (_bMetric)
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "DecelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Deceleration Rate (m/s/s)",
                    RowTooltip = "Editable: HCM 6th Edition vehicle deceleration rate, m/s/s",
                };
            }
            else
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "DecelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Deceleration Rate (ft/s/s)",
                    RowTooltip = "Editable: HCM 6th Edition vehicle deceleration rate, ft/s/s",
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowDecelerationRateIndex, RowDef);
            _codeCreatedRows.Add(RowDef);

            if (_bMetric)
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "AccelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Acceleration Rate (m/s/s)",
                    RowTooltip = "Editable: HCM 6th Edition vehicle acceleration rate, m/s/s",
                };
            }
            else
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "AccelerationRate",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Acceleration Rate (ft/s/s)",
                    RowTooltip = "Editable: HCM 6th Edition vehicle acceleration rate, ft/s/s",
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowAccelerationRateIndex, RowDef);
            _codeCreatedRows.Add(RowDef);

            if (_bMetric)
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "DistBetweenStoredVeh",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Distance Between Stored Cars (m)",
                    RowTooltip = "Editable: HCM 6th Edition distance between stored vehicles, m",
                };
            }
            else
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "DistBetweenStoredVeh",
                    MinValue = 0,
                    MaxValue = 10000,
                    DecimalPlaces = 2,
                    RowLabel = "Distance Between Stored Cars (ft)",
                    RowTooltip = "Editable: HCM 6th Edition distance between stored vehicles, ft",
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowDistBetweenStoredVehIndex, RowDef);
            _codeCreatedRows.Add(RowDef);

            if (_bMetric)
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "StopThresholdSpeed",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RowLabel = "Stop Threshold Speed (km/h)",
                    RowTooltip = "Editable: HCM 6th Edition stop threshold speed, km/h",
                };
            }
            else
            {
                RowDef = new DecimalSynchroGridRow()
                {
                    FieldName = "StopThresholdSpeed",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RowLabel = "Stop Threshold Speed (mph)",
                    RowTooltip = "Editable: HCM 6th Edition stop threshold speed, mph",
                };
            }
            // The last insert uses the highest index, 26, after the five earlier rows have shifted
            // the rows below them.
            PropertyGrid.Rows.Insert(HCM6thRowStopThresholdSpeedIndex, RowDef);
            _codeCreatedRows.Add(RowDef);
        }

        /// <summary>
        /// This method removes any HCM6thVehicleNodeRows defined previously
        /// </summary>
        void RemoveHCM6thVehicleNodeRows()
        {
            // Each row's events are cleared before it leaves the grid, and the list is emptied
            // afterwards so the next SetHCM6thVehicleNodeRows starts with no entries.
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        /// <summary>
        /// Identifies this form to the main frame, as FormPrepare does through DoSetCurFormType.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thVehicleNodeForm;
        }

        /// <summary>
        /// Called on each view model property change. For an intersection it recalculates the
        /// node's natural cycles, then network MOEs, then ICU; unsignalized intersections also get
        /// the HCM calculation. Other node types and the null node of multi-node mode skip these
        /// steps, but the controller values and the integrity check always run.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode TempNode = null;
            if (this.viewModel.Node != null)
            {
                TempNode = this.viewModel.Node;
                if (TempNode is CoreIntersection)
                {
                    viewModel.Project.ActiveNetwork.CalcNatCycs((int)viewModel.NodeId);
                    viewModel.Project.ActiveNetwork.CalcNetMOEs((int)this.viewModel.NodeId);
                    SynNodeSModel.PerformICUCalc((CoreIntersection)TempNode);
                    if (TempNode is CoreUnsig)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)TempNode);
                    }
                }
            }
            viewModel.UpdateControllerValues();
            // The integrity check runs on the active network of the form's project.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Selects a node by id in the active network without refreshing the grid.
        /// </summary>
        public void SetLocalI(int i)
        {
            this.viewModel.Node = this.viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Always returns an empty string. When the form is hosted in HCM6thVehicleForm it does
        /// nothing. A positive approach id only refreshes the selected cell and hides this
        /// node-level form; otherwise it sets the project and node and refreshes the grid and
        /// toolbar.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string Result = string.Empty;
            int iP = 0;
            int iT = 0;
            int iApproach = 0;

            if (this.OwnerForm is HCM6thVehicleForm)
                return Result;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            if (approach_id > 0)
            {
                // The selected cell's value is refreshed before hiding, so the grid shows the
                // current value when it is shown again.
                PropertyGrid.SelectedCell.RefreshValue();
                this.Hide();
                return Result;
            }
            else
            {
                this.viewModel.Project = project;
                this.viewModel.Node = this.viewModel.Project.ActiveNetwork.NetNode(node_id);
            }
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref iP, ref iT, ref iApproach);
            UpdateData();
            UpdateToolBar();

            return Result;
        }


        /// <summary>
        /// Style callback for grid rows: the row's enabled state comes from the view model's event
        /// handler.
        /// </summary>
        protected void DisableIfNoHCM6th(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleNodeViewModel rowData = e.ColumnData as HCM6thVehicleNodeViewModel;
            e.IsEnabled = rowData.EventHandler.DisableIfNoHCM6th();
        }

        /// <summary>
        /// Same pattern as DisableIfNoHCM6th, using the base saturation flow rate check.
        /// </summary>
        protected void DisableIfNoUseBaseSatFlowRate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleNodeViewModel rowData = e.ColumnData as HCM6thVehicleNodeViewModel;
            e.IsEnabled = rowData.EventHandler.DisableIfNoUseBaseSatFlowRate();
        }

        /// <summary>
        /// Refreshes the grid from the current project, rebuilding the unit-dependent rows first if
        /// the metric flag changed since they were made.
        /// </summary>
        public override void UpdateData()
        {
        
            try
            {
                viewModel.Project = this.PropFormProject;

                // Localize the distance to metric or English values
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM6thVehicleNodeRows();
                    SetHCM6thVehicleNodeRows();
                }

                // Notifies listeners before the grid is rebound to the collection and its cell
                // styles are reapplied, so enabled states are evaluated again.
                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();

                // The active cell is only moved back to the current one when the grid already has
                // focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions are caught and passed to PrepareAndRaiseException at the log-only
                // level, tagged with this method's name.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "HCM6thVehicleNodeForm.UpdateData", TExceptionLevel.elLogOnly, "Main");

            }
        }

        #endregion UserandSupportEvents

        /// <summary>
        /// Adds nothing to the base UI update.
        /// </summary>
        public override void UpdateUI()
        {
            base.UpdateUI();
        }

        /// <summary>
        /// Load setup is done in FormCreate and FormPrepare, so this override is empty.
        /// </summary>
        protected override void Loaded()
        {
        }
        #endregion UserandFormControlEvents
    }
}
