/*
 * Shows the HCM 7th two-way stop-controlled property grid for one node, with a node child form and
 * a lane child form hosted in the two child containers. FormCreate builds the grid view model,
 * both child forms, the channelized combo values and the unit-dependent rows. UpdateData rebuilds
 * those rows if the unit system changed, sets up the columns and hands every column view model the
 * node form's HCMInPtrTWSC. It then runs DataChanged, which pushes the node form, then the lane
 * form, then recalculates the network. The Disable* handlers set cell enablement from each
 * column's view model, and the GetDefault* handlers clear a user-changed flag and rerun
 * UpdateData.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioPresentation;

using DevExpress.Xpf.Docking;
using System;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    /// <summary>
    /// Interaction logic for HCM7thTWSCForm.xaml
    /// </summary>
    public partial class HCM7thTWSCForm : PropertyForm
    {
        /// <summary>
        /// Storage is inserted before curb radius, so index 13 counts the storage row already
        /// sitting at index 5.
        /// </summary>
        public const int RowStorageIndex = 5;
        public const int RowTurnRadiusIndex = 13;
        /// <summary>
        /// Unit system the code-created rows were last built for; UpdateData compares it with the
        /// network's mIsMetric to decide whether to rebuild them.
        /// </summary>
        internal Boolean FMetric;
        internal HCM7thTWSCNodeForm mHCM7thTWSCNodeForm;
        internal HCM7thTWSCLaneForm mHCM7thTWSCLaneForm;
        /// <summary>
        /// Holds exactly the rows SetHCM7thTWSCRows inserted, so RemoveHCM7thTWSCRows removes those
        /// and leaves the other grid rows alone.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public HCM7thTWSCForm()
        {
            InitializeComponent();
        }
        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }
        public void FormCreate(System.Object Sender, System.EventArgs e)
        {
            base.FormCreate(Sender, e);
            // DataChanged is passed as the view model's change callback, so grid edits run the
            // node and lane update chain.
            PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thTWSCViewModel, PropFormGroupViewModel>(this, DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.HCMTwoWayStopVehOpen;

            mHCM7thTWSCNodeForm = new HCM7thTWSCNodeForm();
            // Each child form is attached to its own container, node form in ChildFormContainer1
            // and lane form in ChildFormContainer2.
            mHCM7thTWSCNodeForm.SetOwnerForm(this, ChildFormContainer1);
            mHCM7thTWSCNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM7thTWSCNodeForm.Focus();

            mHCM7thTWSCLaneForm = new HCM7thTWSCLaneForm();
            mHCM7thTWSCLaneForm.SetOwnerForm(this, ChildFormContainer2);
            mHCM7thTWSCLaneForm.VerticalAlignment = VerticalAlignment.Bottom;
            // Only the left and top margins are zeroed; the lane form keeps its existing right and
            // bottom margins.
            mHCM7thTWSCLaneForm.Margin = new Thickness(0, 0, mHCM7thTWSCLaneForm.Margin.Right, mHCM7thTWSCLaneForm.Margin.Bottom);
            mHCM7thTWSCLaneForm.Focus();

            // While PropFormNodeId is 0, DataChanged, UpdateData and SaveData all return at once,
            // so nothing is computed until a node id is assigned.
            PropFormNodeId = 0;
            PropFormApproachId = 0;

            // Fills the XAML resource list with five channelization choices; each item's display
            // name is looked up in RT_CHANNELIZED_NAMES using the same constant as its value.
            ArrayList lChannelComboValues = Resources["ChannelizedComboValues"] as ArrayList;
            lChannelComboValues.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE] });
            lChannelComboValues.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD] });
            lChannelComboValues.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE] });
            lChannelComboValues.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_STOP, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_STOP] });
            lChannelComboValues.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL] });

            // The grid is set up first, and SetHCM7thTWSCRows then inserts its unit-dependent rows
            // into PropertyGrid.Rows.
            SetupGrid(PropertyGrid, true);
            SetHCM7thTWSCRows();
        }
        public void PropEnterGrid(object Sender)
        {
            // Entering the grid saves pending values, which SaveData skips while no node is set.
            SaveData();
        }
        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            int lLaneGroupDisplayKey = 0;
            // The key comes from the third character of the clicked control's name: a control
            // named "SB4" yields "4", which dVal converts before GotoD is called.
            lLaneGroupDisplayKey = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            GotoD(lLaneGroupDisplayKey);
        }

        /// <summary>
        /// Only a click on PedestrianModeTab opens anything; the tab is then unchecked so it acts
        /// like a button.
        /// </summary>
        public void HCM7thModeTabControlChange(object sender, RoutedEventArgs e)
        {
            String lMessage = String.Empty;
            HCM_TWSCPedNodeComplianceBase currentNode = new HCM_TWSCPedNodeComplianceBase();
            if (sender == PedestrianModeTab)
            {
                // The node is looked up by the main frame's FrameNodeId, not by PropFormNodeId.
                SynchroStudioCore.Models.V12.Core.CoreNode currentSynNode = PropFormProject.ActiveNetwork.nodes[SynMainFrmModel.frmSynchroMain.FrameNodeId];
                // The network is flagged as changed before the compliance check, so it stays
                // flagged even when the pedestrian form is not opened.
                PropFormProject.ActiveNetwork.mNetworkIsChanged = true;
                if (currentSynNode != null)
                {
                    lMessage = currentNode.IsCurrentNodeCompliant(currentSynNode);
                    // A non-empty message means the node failed the check; returning here skips
                    // opening the pedestrian form and also skips the uncheck below, so the tab
                    // stays checked.
                    if (lMessage != String.Empty)
                    {
                        MessageBox.Show(lMessage, "Error", MessageBoxButton.OKCancel, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    // Without a node the message is shown but execution continues, so the
                    // pedestrian form still opens.
                    MessageBox.Show("Debug message: Not a valid intersection.", "Error", MessageBoxButton.OKCancel, MessageBoxImage.Error);
                }

                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thTWSCPedForm);
            }
            if (PedestrianModeTab != null)
            {
                PedestrianModeTab.IsChecked = false;
            }
        }

        private void SetHCM7thTWSCRows()
        {
            // Records the unit system these rows are being built for, which UpdateData later
            // compares.
            FMetric = PropFormProject.ActiveNetwork.mIsMetric;
            SynchroGridRow lRow;
            // Metric storage is a decimal row from 0 to 3000 with one decimal place; imperial
            // storage is a whole-number row from 0 to 1000.
            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                lRow = new DecimalSynchroGridRow
                {
                    FieldName = "Storage",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 3000,
                    DecimalPlaces = 1,
                    RowLabel = "Storage Length (m)",
                    RowTooltip = "Read-only: Storage length for turning bay, in meters",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };
            }
            else
            {
                lRow = new NumberSynchroGridRow
                {
                    FieldName = "Storage",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 1000,
                    RowLabel = "Storage Length (ft)",
                    RowTooltip = "Read-only: Storage length for turning bay, in feet",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };                
            }
            // DisableStorage decides per column whether the storage cell is enabled.
            lRow.CellUpdateStyle += DisableStorage;
            PropertyGrid.Rows.Insert(RowStorageIndex, lRow);
            _codeCreatedRows.Add(lRow);
            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                // Metric curb radius allows 45 to 750 with one decimal place; imperial allows 14
                // to 250 with none.
                lRow = new DecimalSynchroGridRow
                {
                    FieldName = "TurnRadius",
                    MinValue = 45,
                    MaxValue = 750,
                    DecimalPlaces = 1,
                    RowLabel = "Curb Radius (m)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
                };            
            }
            else
            {
                lRow = new DecimalSynchroGridRow
                {
                    FieldName = "TurnRadius",
                    MinValue = 14,
                    MaxValue = 250,
                    DecimalPlaces = 0,
                    RowLabel = "Curb Radius (ft)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
                };                
            }
            // The curb radius cell's enablement comes from DisableIfNotRightestAndNoChannel for
            // each column.
            lRow.CellUpdateStyle += DisableIfNotRightestAndNoChannel;
            PropertyGrid.Rows.Insert(RowTurnRadiusIndex, lRow);
            _codeCreatedRows.Add(lRow);
        }
        private void RemoveHCM7thTWSCRows()
        {
            foreach (var currRow in _codeCreatedRows)
            {
                // ClearEvents is called on each row before it is removed from the grid.
                currRow.ClearEvents();
                PropertyGrid.Rows.Remove(currRow);
            }
            // Emptying the list lets the next SetHCM7thTWSCRows start fresh, so a later removal
            // never targets rows already taken out.
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Identifies this form's window kind to the base PropertyForm.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thTWSCForm;
        }

        /// <summary>
        /// Order matters: the node form is updated first, a return of 1 from UpdateDataTWSC stops
        /// the chain, and the lane form is then given the node form's HCMInPtrTWSC. PropFormError
        /// is cleared and CalcNatCycs and CalcNetMOEs run for this node only after both child forms
        /// have been updated, followed by the integrity check on the whole network.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropFormNodeId == 0)
                return;
            mHCM7thTWSCNodeForm.SetLocalI(PropFormNodeId);

            if (1 == mHCM7thTWSCNodeForm.UpdateDataTWSC())
                return;

            mHCM7thTWSCLaneForm.SetLocalI(PropFormNodeId, mHCM7thTWSCNodeForm.HCMInPtrTWSC);
            mHCM7thTWSCLaneForm.UpdateData();

            PropFormError = false;

            PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public override void UpdateData()
        {
            if (PropFormNodeId == 0)
                return;
            CoreNode activeNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            try
            {
                // Rows are rebuilt before SetupColumns, so columns are laid out against the rows
                // that match the current units.
                if (FMetric != PropFormProject.ActiveNetwork.mIsMetric)
                    {
                    RemoveHCM7thTWSCRows();
                    SetHCM7thTWSCRows();
                    }
                PropertyFormViewModel.SetupColumns(activeNode);

                // Every column view model shares the node form's HCMInPtrTWSC, set before
                // DataChanged runs.
                foreach (var vm in PropertyFormViewModel.ItemsSource)
                {
                    ((HCM7thTWSCViewModel)vm).HCMInPtrTWSC = mHCM7thTWSCNodeForm.HCMInPtrTWSC;
                }
                // The sender is this form and the event args are null.
                DataChanged(this, null);

                // The grid is rebound only after DataChanged has recalculated, then the view model
                // and cell styles are refreshed.
                PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;

                PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();
            }
            catch (Exception ex)
            {
                // Any exception in the rebuild is reported as an error-level exception tagged with
                // this method's name, not rethrown here.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSCForm.UpdateData", TExceptionLevel.elError);
            }
        }
        
        /// <summary>
        /// Overrides with an empty body, so this form does nothing with key presses.
        /// </summary>
        public override void FormKeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Each Disable* handler below casts ColumnData to HCM7thTWSCViewModel and assigns the
        /// matching EventHandler method's result straight to IsEnabled, so a true result leaves the
        /// cell enabled.
        /// </summary>
        protected void DisableConfFlowRate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableConfFlowRate();
        }
        /// <summary>
        /// Attached in SetHCM7thTWSCRows to the storage row.
        /// </summary>
        protected void DisableStorage(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableStorage();
        }
        protected void DisableCriticalHeadway(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableCriticalHeadway();
        }
        protected void DisableCriticalHeadwayStage1(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableCriticalHeadwayStage1();
        }
        protected void DisableCriticalHeadwayStage2(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableCriticalHeadwayStage2();
        }
        protected void DisableFollowUpHW(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableFollowUpHW();
        }
        protected void DisablePotCapacity(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisablePotCapacity();
        }
        protected void DisableTimeBlocked(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableTimeBlocked();
        }
        protected void DisableMoveCapacity(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableMoveCapacity();
        }
        protected void DisableMoveCapacityTwoStage(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableMoveCapacityTwoStage();
        }
        protected void DisableIfNotPrimeAndStop(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableIfNotPrimeAndStop();
        }
        /// <summary>
        /// Attached in SetHCM7thTWSCRows to the curb radius row.
        /// </summary>
        protected void DisableIfNotRightestAndNoChannel(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableIfNotRightestAndNoChannel();
        }
        protected void DisableIfReceivingOnlyLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thTWSCViewModel vm = e.ColumnData as HCM7thTWSCViewModel;
            e.IsEnabled = vm.EventHandler.DisableIfReceivingOnlyLane();
        }

        /// <summary>
        /// Each GetDefault* handler clears one user-changed flag on the lane group's scenario. It
        /// then reruns UpdateData so the node and lane updates, recalculation and rebinding happen
        /// again, and marks the event handled. If the view model or its lane group is null, no flag
        /// is cleared but UpdateData still runs.
        /// </summary>
        private void GetDefaultTimeBlockedByPlatoon(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var vm = e.ColumnData as HCM7thTWSCViewModel;
            if (vm != null)
            {
                if (vm.LaneGroup != null)
                {
                    vm.LaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue = false;
                }
            }
            this.UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same pattern, clearing mHCM7thTWSC_UserChangedCriticalHeadway.
        /// </summary>
        private void GetDefaultCriticalHeadway(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var vm = e.ColumnData as HCM7thTWSCViewModel;
            if (vm != null)
            {
                if (vm.LaneGroup != null)
                {
                    vm.LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadway = false;
                }
            }
            this.UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same pattern, clearing the stage 1 critical headway flag.
        /// </summary>
        private void GetDefaultCriticalHeadwayStage1(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var vm = e.ColumnData as HCM7thTWSCViewModel;
            if (vm != null)
            {
                if (vm.LaneGroup != null)
                {
                    vm.LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage1 = false;
                }
            }
            this.UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same pattern, clearing the stage 2 critical headway flag.
        /// </summary>
        private void GetDefaultCriticalHeadwayStage2(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var vm = e.ColumnData as HCM7thTWSCViewModel;
            if (vm != null)
            {
                if (vm.LaneGroup != null)
                {
                    vm.LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage2 = false;
                }
            }
            this.UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same pattern, clearing mHCM7thTWSC_UserChangedFollowUpHeadway.
        /// </summary>
        private void GetDefaultFollowUpHW(object sender, SynchroGridGetDefaultEventArgs e)
        {
            var vm = e.ColumnData as HCM7thTWSCViewModel;
            if (vm != null)
            {
                if (vm.LaneGroup != null)
                {
                    vm.LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedFollowUpHeadway = false;
                }
            }
            this.UpdateData();
            e.Handled = true;
        }

        public override void SaveData()
        {
            if (PropFormNodeId == 0)
                return;
            // The base save runs first; the node form is saved only while visible, which
            // SetNodeApproachProject allows only when approach_id is not positive.
            base.SaveData();
            if (mHCM7thTWSCNodeForm.Visibility == Visibility.Visible)
            {
                mHCM7thTWSCNodeForm.SaveData();
            }
        }

        /// <summary>
        /// Has an empty body, so calling it changes nothing.
        /// </summary>
        public void SetData(SynchroStudioCore.Models.V12.Core.CoreNode currentNode)
        {
        }

        public override String SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            String errMsg = String.Empty;

            // A positive approach id hides both child forms, and any other value shows them; this
            // is set before the base call runs.
            if (approach_id > 0)
            {
                mHCM7thTWSCNodeForm.Visibility = Visibility.Collapsed;
                mHCM7thTWSCLaneForm.Visibility = Visibility.Collapsed;
            }
            else
            {
                mHCM7thTWSCNodeForm.Visibility = Visibility.Visible;
                mHCM7thTWSCLaneForm.Visibility = Visibility.Visible;
            }

            base.SetNodeApproachProject(node_id, approach_id, project);

            // errMsg is never changed here, so this override always returns an empty string.
            return errMsg;
        }
    }
}
