/*
 * Shows HCM 6th edition two-way stop-control pedestrian crossing data in a horizontal grid, with a
 * node-level subform hosted in the child container. SetNodeApproachProject runs the node's
 * pedestrian analysis and builds three columns for each free approach. It then passes the ids to
 * the base class, refreshes the subform and calls UpdateData. UpdateData rebuilds the crosswalk
 * length row when the network's unit system has changed, reruns DataChanged and rebinds the grid.
 * That row is inserted in code and tracked so it can be removed together with its handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM6TH;

using SynchroStudioCore;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;

using CheckBox = System.Windows.Controls.CheckBox;
using FrameworkElement = System.Windows.FrameworkElement;
using RoutedEventArgs = System.Windows.RoutedEventArgs;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thTWSCPedForm.xaml
    /// </summary>
    public partial class HCM6thTWSCPedForm : PropertyForm
    {
        /// <summary>
        /// Index in the grid's row collection at which the crosswalk length row is inserted.
        /// </summary>
        private const int RowCWLengthIndex = 2;
        /// <summary>
        /// Node-level subform shown next to the grid; its visibility decides whether SaveData also
        /// saves it.
        /// </summary>
        protected HCM6thTWSCPedNodeForm mHCM6thTWSCPedNodeForm;
        /// <summary>
        /// Rows created in code rather than XAML, kept so RemoveHCM6thTWSCPedRows removes exactly
        /// these.
        /// </summary>
        List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        /// <summary>
        /// Unit system the current rows were built for; UpdateData compares it with the network to
        /// decide on a rebuild.
        /// </summary>
        internal bool bMetric;

        public HCM6thTWSCPedForm()
        {
            this.InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            
            this.PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thTWSCPedViewModel, PropFormGroupViewModel>(this, this.DataChanged);
            this.PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            // The subform is created here and attached to ChildFormContainer through SetOwnerForm.
            this.mHCM6thTWSCPedNodeForm = new HCM6thTWSCPedNodeForm();
            this.mHCM6thTWSCPedNodeForm.SetOwnerForm(this, this.ChildFormContainer);
            this.mHCM6thTWSCPedNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            this.mHCM6thTWSCPedNodeForm.Focus();
            
            // Setup Variables
            this.SetupGrid(this.PropertyGrid, isVertical: false);
            // Needs PropFormProject, set above, because building the row reads the network's unit
            // system and records it in bMetric.
            this.SetHCM6thTWSCPedRows();
            this.PropFormNodeId = 0;
            this.PropFormApproachId = 0;
        }

        /// <summary>
        /// Called if Grid is modified and we'd like to apply the changes
        /// WARNING: slow.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            // Goes through SaveData, so nothing is written while no node is loaded.
            this.SaveData();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            // Takes the third character of the sender's name, converts it with dVal and navigates
            // with GotoD; a name shorter than three characters throws.
            this.GotoD(GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString()));
        }

        /// <summary>
        /// Clicking the vehicle mode tab opens the vehicle TWSC form; the tab's checked state is
        /// cleared afterwards whichever control raised the event.
        /// </summary>
        public void HCM6thModeTabControlChange(object sender, RoutedEventArgs e)
        {
            if (sender == this.VehicleModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thTWSCForm);
            }

            if (this.VehicleModeTab != null)
            {
                this.VehicleModeTab.IsChecked = false;
            }
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string errMessage = string.Empty;
            var ColumnCount = 0;

            // The subform gets the node id before any of its data is refreshed below.
            this.mHCM6thTWSCPedNodeForm.SetPropFormNodeId(node_id);
            // An approach-level request (approach_id > 0) hides the node subform; a node-level
            // request shows it.
            if (approach_id > 0)
            {
                this.mHCM6thTWSCPedNodeForm.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.mHCM6thTWSCPedNodeForm.Visibility = Visibility.Visible;
            }

            // The node is looked up by the main frame's current node id rather than node_id, and
            // its analysis runs before the columns are built.
            var node = ((CoreNetwork)this.PropFormProject.ActiveNetwork).nodes[SynMainFrmModel.frmSynchroMain.FrameNodeId];
            node.PerformHCM6th_TWSC_PedestrianAnalysis();

            bool onApproach2 = false;
            for (int approachNum = 1; approachNum <= 9; approachNum++)//9 is the max num of approaches per node
            {
                if (node.mApproachs[approachNum] != null && node.mApproachs[approachNum].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                {
                    //there can only be 2 approaches at each Node for HCM6 TWSC Ped, A and B
                    for (int i = 0; i <= 2; i++)
                    {
                        // onApproach2 selects approach 1 for the first free approach and 2 for
                        // every later one; i (0 to 2) is passed to GetApproachDirection and stored
                        // as the lane id. Example: two free approaches fill columns 0–2 and 3–5.
                        this.PropertyFormViewModel.SetupColumn(ColumnCount, node, node.mApproachs[approachNum].mApproachId, DirectionEnum.LN_NONE, TWSCCommon.GetApproachDirection(onApproach2 ? 2 : 1, i, node), -1);
                        (this.PropertyFormViewModel.ItemsSource[ColumnCount] as HCM6thTWSCPedViewModel).IntersectionLaneId = i;
                        ColumnCount++;
                    }
                    onApproach2 = true;
                }
            }

            // Drops columns left over from a node that had more free approaches.
            this.PropertyFormViewModel.RemoveUnusedColumns(ColumnCount, 0);

            // The base call comes after the columns exist, followed by the subform refresh and
            // UpdateData, which recalculates and rebinds.
            base.SetNodeApproachProject(node_id, approach_id, project);
            this.mHCM6thTWSCPedNodeForm.UpdateDataTWSCPed();
            this.UpdateData();
            return errMessage;
        }

        public override void SaveData()
        {
            // With no node loaded there is nothing to save.
            if (this.PropFormNodeId == 0) return;  // no data loaded

            base.SaveData();
            // The subform is saved only when visible, which is the node-level view.
            if (this.mHCM6thTWSCPedNodeForm.Visibility == Visibility.Visible)
            {
                this.mHCM6thTWSCPedNodeForm.SaveData();
            }
        }

        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropFormNodeId == 0) return;  // no data loaded

            // The subform must get the current node id before its update, whose result decides
            // whether the analysis runs.
            this.mHCM6thTWSCPedNodeForm.SetLocalI(this.PropFormNodeId);
            // if below returns 1, then it is not a CrossRoads or a TWSC intersection and no data to compute, hence return
            if (1 == this.mHCM6thTWSCPedNodeForm.UpdateDataTWSCPed())
                return;

            (((CoreNetwork)this.PropFormProject.ActiveNetwork).nodes[this.PropFormNodeId] as CoreNode).PerformHCM6th_TWSC_PedestrianAnalysis();

            // The integrity check runs after the pedestrian analysis so it sees the new results.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
        }

        public override void UpdateData()
        {
            try
            {
                // Switching between metric and imperial units rebuilds the crosswalk length row
                // with the matching label, range and precision.
                if (this.bMetric != ((CoreNetwork)this.PropFormProject.ActiveNetwork).mIsMetric)
                {
                    //Remove and recreate based on type of measurement
                    this.RemoveHCM6thTWSCPedRows();
                    this.SetHCM6thTWSCPedRows();
                }
                this.DataChanged(this, null);
            }
            catch (Exception ex)
            {
                // Failures are reported as errors through the project's exception channel and not
                // rethrown.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thPedForm.UpdateData", TExceptionLevel.elError, "Main");
            }

            //Needs to be done after last datachange so we get enabled/disabled correct.
            this.PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
            // Grid binding sits after the try/catch, so the grid is rebound and restyled even when
            // the recalculation threw.
            this.PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
            this.PropertyFormViewModel.Refresh();
            this.PropertyGrid.RefreshCellStyles();
        }

        private void SetHCM6thTWSCPedRows()
        {
            // The unit system is recorded here so UpdateData can detect a change later.
            this.bMetric = ((CoreNetwork)this.PropFormProject.ActiveNetwork).mIsMetric;

            //CWLength
            SynchroGridRow row;
            
            // The metric row allows 0 to 3048 with one decimal place; the imperial row below
            // allows 0 to 1000 with none.
            if (this.bMetric)
            {
                row = new CustomOverridableSynchroGridRow
                {
                    FieldName = nameof(HCM6thTWSCPedViewModel.CWLength),
                    MinValue = 0,
                    MaxValue = (int)(1000 * 3.048),
                    DecimalPlaces = 1,
                    RowLabel = "Crosswalk Length (m)",
                    RowTooltip = "Editable: Crosswalk Length in meters",
                    Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
                    FlagFieldName = nameof(HCM6thTWSCPedViewModel.CrosswalkLength_Flag),
                };
            }
            else
            {
                row = new CustomOverridableSynchroGridRow
                {
                    FieldName = nameof(HCM6thTWSCPedViewModel.CWLength),
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 0,
                    RowLabel = "Crosswalk Length (ft)",
                    RowTooltip = "Editable: Crosswalk Length in feet",
                    Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
                    FlagFieldName = nameof(HCM6thTWSCPedViewModel.CrosswalkLength_Flag),
                };
            }
            
            // Each cell's enabled state comes from DisableIfThruLaneId, which defers to the
            // column's view model.
            row.CellUpdateStyle += this.DisableIfThruLaneId;
            // Inserted at a fixed index among the XAML-defined rows, and recorded so
            // RemoveHCM6thTWSCPedRows can undo it.
            this.PropertyGrid.Rows.Insert(RowCWLengthIndex, row);
            this._codeCreatedRows.Add(row);
        }

        /// <summary>
        /// Removes rows added via code and their handlers
        /// </summary>
        private void RemoveHCM6thTWSCPedRows()
        {
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                // Handlers such as CellUpdateStyle are detached before the row leaves the grid.
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            // Clearing the list means a later SetHCM6thTWSCPedRows call starts fresh and the same
            // row is never removed twice.
            _codeCreatedRows.Clear();
        }

        protected SynchroGrid GetPropSheet()
        {
            return this.PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thTWSCPedForm;
        }

        /// <summary>
        /// Casts the column data to the pedestrian view model and lets its event handler decide
        /// whether the cell is enabled; a column of another type would leave hcmVM null and throw.
        /// </summary>
        protected void EnableIfThruLaneId(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thTWSCPedViewModel hcmVM = e.ColumnData as HCM6thTWSCPedViewModel;
            e.IsEnabled = hcmVM.EventHandler.EnableIfThruLaneId();
        }
        /// <summary>
        /// Used for the crosswalk length row; the decision comes from the view model's
        /// DisableIfThruLaneId for that column.
        /// </summary>
        protected void DisableIfThruLaneId(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thTWSCPedViewModel hcmVM = e.ColumnData as HCM6thTWSCPedViewModel;
            e.IsEnabled = hcmVM.EventHandler.DisableIfThruLaneId();
        }
    }
}
