/*
 * Drives a property grid of lane-group values for one intersection, with a node child form and a
 * lane child form docked beside it. FormCreate builds the grid view model, both child forms and
 * the channelized-turn choices, then inserts two rows whose type and range depend on the network's
 * unit system. PropFormNodeId stays 0 until a node is set, and the data methods do nothing until
 * then. UpdateData rebuilds those rows if the units changed and rebinds the columns. It then calls
 * DataChanged, which updates the node form, then the lane form, then recalculates the network.
 * Cell-style and default-value handlers pass per-column decisions to each column's view model.
 */
using DevExpress.Xpf.Docking;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    public partial class HCM6thTWSCForm : PropertyForm
    {
        /// <summary>
        /// Holds only the rows this class inserts, so they can be detached and removed without
        /// touching rows defined elsewhere in the grid.
        /// </summary>
        private readonly List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        /// <summary>
        /// The unit system the inserted rows were built for; UpdateData compares it with the
        /// network's current mIsMetric to decide whether to rebuild them.
        /// </summary>
        internal bool FMetric;

        /// <summary>
        /// Insert positions are applied in order, storage first, so the turn-radius index already
        /// counts the storage row inserted before it.
        /// </summary>
        public const int RowStorageIndex = 5;
        public const int RowTurnRadiusIndex = 13;

        /// <summary>
        /// Created in FormCreate; DataChanged updates it first because the lane form needs its
        /// HCMInPtrTWSC.
        /// </summary>
        internal HCM6thTWSCNodeForm mHCM6thTWSCNodeForm;

        internal HCM6thTWSCLaneForm mHCM6thTWSCLaneForm;

        public HCM6thTWSCForm()
        {
            InitializeComponent();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Order matters: the view model and both child forms must exist before any data method
        /// runs. SetupGrid must run before the two rows are inserted, so their indices refer to the
        /// grid's defined rows.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // DataChanged is handed to the view model as its change callback, so grid edits
            // trigger the full recalculation chain.
            PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thTWSCViewModel, PropFormGroupViewModel>(this, DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.HCM6thTwoWaySTOPType;
            
            mHCM6thTWSCNodeForm = new HCM6thTWSCNodeForm();
            mHCM6thTWSCNodeForm.SetOwnerForm(this, ChildFormContainer1);
            mHCM6thTWSCNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM6thTWSCNodeForm.Focus();
            
            mHCM6thTWSCLaneForm = new HCM6thTWSCLaneForm();
            mHCM6thTWSCLaneForm.SetOwnerForm(this, ChildFormContainer2);
            mHCM6thTWSCLaneForm.VerticalAlignment = VerticalAlignment.Bottom;
            // Zeroes the left and top margins while keeping the right and bottom margins the
            // control already had.
            mHCM6thTWSCLaneForm.Margin = new Thickness(0, 0, mHCM6thTWSCLaneForm.Margin.Right,
                mHCM6thTWSCLaneForm.Margin.Bottom);
            mHCM6thTWSCLaneForm.Focus();
            
            // Zero ids mark "no node selected"; DataChanged, UpdateData and SaveData all return at
            // once until SetNodeApproachProject supplies real ids.
            PropFormNodeId = 0;
            PropFormApproachId = 0;
            
            // Fills the resource list with five channelized-turn choices (none, yield, free, stop,
            // signal); each display name is looked up in RT_CHANNELIZED_NAMES using that choice's
            // own value as the index.
            var comboBox = Resources["ChannelizedComboValues"] as System.Collections.ArrayList;
            comboBox.Add(new SynchroStudioPresentation.ComboBoxStringItem
                { Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE] });
            comboBox.Add(new SynchroStudioPresentation.ComboBoxStringItem
                { Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD] });
            comboBox.Add(new SynchroStudioPresentation.ComboBoxStringItem
                { Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE] });
            comboBox.Add(new SynchroStudioPresentation.ComboBoxStringItem
                { Value = GrapHelpUnitUnit.RT_CHANNELIZED_STOP, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_STOP] });
            comboBox.Add(new SynchroStudioPresentation.ComboBoxStringItem
                { Value = GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL] });
            
            SetupGrid(PropertyGrid, true);
            SetHCM6thTWSCRows();
        }

        /// <summary>
        /// Entering the grid saves pending edits first, through SaveData's node-id and visibility
        /// checks.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            var key = 0;
            // The key comes from the third character of the clicked control's name, so a control
            // named like "SB4..." passes "4" to dVal. Names must be at least three characters
            // long.
            key = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            GotoD(key);
        }

        /// <summary>
        /// Only a change of the pedestrian tab does anything beyond clearing that tab. The node
        /// comes from the main frame's current node id, not from PropFormNodeId.
        /// </summary>
        public void HCM6thModeTabControlChange(object sender, RoutedEventArgs e)
        {
            CoreNode node;
            string errorMessage = string.Empty;
            var complianceClass = new HCM_TWSCPedNodeComplianceBase();

            if (sender == PedestrianModeTab)
            {
                node = PropFormProject.ActiveNetwork.nodes[SynMainFrmModel.frmSynchroMain.FrameNodeId];
                // The network is flagged as changed before the compliance check, so the flag stays
                // set even when the check fails and the method returns.
                PropFormProject.ActiveNetwork.mNetworkIsChanged = true;

                if (node != null)
                {
                    // A non-empty message means the node fails the compliance check; the user sees
                    // it and the pedestrian form is not opened.
                    errorMessage = complianceClass.IsCurrentNodeCompliant(node);
                    if (errorMessage != string.Empty)
                    {
                        MessageBox.Show(errorMessage, "Error", MessageBoxButton.OKCancel, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Debug message: Not a valid intersection.", "Error", MessageBoxButton.OKCancel, MessageBoxImage.Error);
                }
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thTWSCPedForm);
            }
            // Clearing the check after the switch means the pedestrian tab does not stay checked
            // once the pedestrian form has been opened.
            if (PedestrianModeTab != null)
            {
                PedestrianModeTab.IsChecked = false;
            }
        }

        /// <summary>
        /// Builds the two rows that depend on units and records which system they match. Metric
        /// storage is a one-decimal value from 0 to 3000 m. Imperial storage is a whole number from
        /// 0 to 1000 ft. Curb radius is 45 to 750 m with one decimal, or 14 to 250 ft with none.
        /// </summary>
        private void SetHCM6thTWSCRows()
        {
            FMetric = PropFormProject.ActiveNetwork.mIsMetric;
            SynchroGridRow row;
            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                row = new DecimalSynchroGridRow
                    {
                        FieldName = "Storage", IsReadOnly = true, MinValue = 0, MaxValue = 3000, DecimalPlaces = 1,
                        RowLabel = "Storage Length (m)", Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
                        RowTooltip = "Read-only: Storage length for turning bay, in meters"
                    };
            }
            else
            {
                row = new NumberSynchroGridRow
                    {
                        FieldName = "Storage", IsReadOnly = true, MinValue = 0, MaxValue = 1000,
                        RowLabel = "Storage Length (ft)", Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
                        RowTooltip = "Read-only: Storage length for turning bay, in feet"
                    };
            }
            // Storage is read-only, and each column's view model can also disable it.
            row.CellUpdateStyle += DisableStorage;
            PropertyGrid.Rows.Insert(RowStorageIndex, row);
            _codeCreatedRows.Add(row);

            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = "TurnRadius", MinValue = 45, MaxValue = 750, DecimalPlaces = 1,
                    RowLabel = "Curb Radius (m)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
                };
            }
            else
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = "TurnRadius", MinValue = 14, MaxValue = 250, DecimalPlaces = 0,
                    RowLabel = "Curb Radius (ft)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
                };
            }
            // Curb radius is enabled per column by the view model's rule on rightmost lanes and
            // channelization.
            row.CellUpdateStyle += DisableIfNotRightestAndNoChannel;
            PropertyGrid.Rows.Insert(RowTurnRadiusIndex, row);
            _codeCreatedRows.Add(row);
        }

        /// <summary>
        /// ClearEvents detaches the style handlers before each row leaves the grid, and clearing
        /// the list lets SetHCM6thTWSCRows start fresh without duplicates.
        /// </summary>
        private void RemoveHCM6thTWSCRows()
        {
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thTWSCForm;
        }

        /// <summary>
        /// Recalculates in a fixed order: the node form first, then the lane form with the node
        /// form's HCMInPtrTWSC, then cycle and MOE results for the node, then a network-wide
        /// integrity check. A result of 1 from UpdateDataTWSC stops the chain and leaves
        /// PropFormError as it was.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropFormNodeId == 0) { return; }

            mHCM6thTWSCNodeForm.SetLocalI(PropFormNodeId);
            if (1 == mHCM6thTWSCNodeForm.UpdateDataTWSC()) { return; }

            mHCM6thTWSCLaneForm.SetLocalI(PropFormNodeId, mHCM6thTWSCNodeForm.HCMInPtrTWSC);
            mHCM6thTWSCLaneForm.UpdateData();
            PropFormError = false;
            PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Rebinds the grid to the current node. For example, if FMetric is false and the network
        /// is now metric, the feet rows are removed and metre rows are inserted before the columns
        /// are set up.
        /// </summary>
        public override void UpdateData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            CoreNode currentNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            try
            {
                if (FMetric != PropFormProject.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM6thTWSCRows();
                    SetHCM6thTWSCRows();
                }
                PropertyFormViewModel.SetupColumns(currentNode);
                // Each column model gets the node form's current HCMInPtrTWSC, so all columns
                // share the same input reference.
                foreach(HCM6thTWSCViewModel model in PropertyFormViewModel.ItemsSource)
                {
                    model.HCMInPtrTWSC = mHCM6thTWSCNodeForm.HCMInPtrTWSC;
                }
                // Recalculation runs before the grid's sources are assigned and refreshed, so the
                // grid shows the recalculated values.
                DataChanged(this, null);
                PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
                PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();
            }
            catch (Exception localException1)
            {
                // Any failure during rebinding goes to the project's exception handling, tagged
                // with this method's name at error level.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                    localException1.Message,
                    "HCM6thTWSCForm.UpdateData",
                    TExceptionLevel.elError,"Main");
            }
        }

        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Each Disable handler follows the same pattern. It reads the column's view model from the
        /// event and sets IsEnabled from the matching EventHandler rule. The column data must be an
        /// HCM6thTWSCViewModel for the call to work.
        /// </summary>
        protected void DisableConfFlowRate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableConfFlowRate();
        }

        protected void DisableStorage(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableStorage();
        }

        protected void DisableCriticalHeadway(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableCriticalHeadway();
        }
        protected void DisableCriticalHeadwayStage1(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableCriticalHeadwayStage1();
        }
        protected void DisableCriticalHeadwayStage2(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableCriticalHeadwayStage2();
        }
        protected void DisableFollowUpHW(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableFollowUpHW();
        }
        protected void DisablePotCapacity(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisablePotCapacity();
        }
        protected void DisableTimeBlocked(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableTimeBlocked();
        }
        protected void DisableMoveCapacity(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableMoveCapacity();
        }
        protected void DisableMoveCapacityTwoStage(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableMoveCapacityTwoStage();
        }
        protected void DisableIfNotPrimeAndStop(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableIfNotPrimeAndStop();
        }
        protected void DisableIfNotRightestAndNoChannel(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableIfNotRightestAndNoChannel();
        }
        protected void DisableIfReceivingOnlyLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            e.IsEnabled = model.EventHandler.DisableIfReceivingOnlyLane();
        }
        
        /// <summary>
        /// Default handlers clear a user-changed flag so recalculation uses the computed value
        /// again, then rebuild the whole form. If the model or lane group is null, the flag is
        /// skipped but the refresh still runs. Setting Handled marks the request as served.
        /// </summary>
        private void GetDefaultTimeBlockedByPlatoon(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            if (model != null && model.LaneGroup != null)
            {
                model.LaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue = false;
            }
            UpdateData();
            e.Handled = true;
        }

        /// <summary>
        /// Restores the computed critical headway by clearing its user-changed flag before the full
        /// refresh.
        /// </summary>
        private void GetDefaultCriticalHeadway(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            if (model != null && model.LaneGroup != null)
            {
                model.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway = false;
            }
            UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same reset as above, for the stage-1 critical headway flag.
        /// </summary>
        private void GetDefaultCriticalHeadwayStage1(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            if (model != null && model.LaneGroup != null)
            {
                model.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1 = false;
            }
            UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same reset as above, for the stage-2 critical headway flag.
        /// </summary>
        private void GetDefaultCriticalHeadwayStage2(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            if (model != null && model.LaneGroup != null)
            {
                model.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2 = false;
            }
            UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Resets the follow-up headway to its computed value by clearing its user-changed flag.
        /// </summary>
        private void GetDefaultFollowUpHW(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var model = e.ColumnData as HCM6thTWSCViewModel;
            if (model != null && model.LaneGroup != null)
            {
                model.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway = false;
            }
            UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// The base form saves first; the node form saves only while it is visible, so in
        /// single-approach mode its values are not written.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0) { return; }

            base.SaveData();
            if (mHCM6thTWSCNodeForm.Visibility == Visibility.Visible)
            {
                mHCM6thTWSCNodeForm.SaveData();
            }
        }

        public void SetData(CoreNode currentNode)
        {

        }
        /// <summary>
        /// A positive approach id hides both child forms, and zero or below shows them. Visibility
        /// is set before the base call, and SaveData later checks it. The returned string is never
        /// assigned, so it is always empty.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            string outputString = string.Empty;
            if (approach_id > 0)
            {
                mHCM6thTWSCNodeForm.Visibility = Visibility.Collapsed;
                mHCM6thTWSCLaneForm.Visibility = Visibility.Collapsed;
                //single approach mode
            }
            else
            {
                mHCM6thTWSCNodeForm.Visibility = Visibility.Visible;
                mHCM6thTWSCLaneForm.Visibility = Visibility.Visible;
            }
            base.SetNodeApproachProject(node_id, approach_id, project);
            return outputString;
        }
    }
}
