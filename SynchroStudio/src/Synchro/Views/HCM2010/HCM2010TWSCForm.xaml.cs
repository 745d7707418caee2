/*
 * Drives a property grid for HCM 2010 two-way stop-controlled intersections, plus two child forms
 * (node and lane) hosted in separate containers. FormCreate builds the view model, the child forms
 * and the channelized-turn combo list, then inserts two unit-dependent rows into the grid.
 * UpdateData rebuilds those rows when the network's metric setting changes, loads columns for the
 * selected node, passes the node form's HCMInPtrTWSC to every row view model and calls
 * DataChanged. DataChanged updates the node form, then the lane form, then runs the network
 * calculations and the integrity check. A PropFormNodeId of 0 makes UpdateData, DataChanged and
 * SaveData return at once.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioPresentation;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public partial class HCM2010TWSCForm
    {
        #region members

        /// <summary>
        /// Position in PropertyGrid.Rows where the storage row is inserted. It is inserted before
        /// the curb-radius row, so RowTurnRadiusIndex counts the storage row as already present.
        /// </summary>
        public const int RowStorageIndex = 5;

        /// <summary>
        /// Insert position for the curb-radius row, measured after the storage row has been
        /// inserted at RowStorageIndex and has shifted the later rows down by one.
        /// </summary>
        public const int RowTurnRadiusIndex = 13;

        /// <summary>
        /// Records which unit system the code-created rows were built for. UpdateData compares it
        /// with the network's mIsMetric to decide whether the rows must be rebuilt.
        /// </summary>
        internal bool FMetric = false;
        /// <summary>
        /// Holds the rows inserted at runtime, so RemoveHCM2010TWSCRows can detach their handlers
        /// and remove exactly these rows.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        //15-Aug-2022 changes to give node/link editor their own *separate* children controls, so we don't run into weird scenario
        //where a child control is added to the layout panel when it's already there (new scenario that became visible with ComboEditStyleSettings default protection)
        internal HCM2010TWSCNodeForm mHCM2010TWSCNodeForm;

        /// <summary>
        /// Hosted in ChildFormContainer2. DataChanged gives it the node id together with the node
        /// form's HCMInPtrTWSC, so it depends on the node form being updated first.
        /// </summary>
        internal HCM2010TWSCLaneForm mHCM2010TWSCLaneForm;

        #endregion

        #region constructors

        /// <summary>
        /// default constructor
        /// </summary>
        public HCM2010TWSCForm()
        {
            InitializeComponent();
        }

        #endregion

        #region public methods
        /// <summary>
        /// call to close the propeties window and display the map again
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Order matters here: PropFormProject must be assigned before SetHCM2010TWSCRows reads its
        /// ActiveNetwork, and the grid is set up before rows are inserted at fixed indices.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            
            // The view model is given this form and DataChanged as its callback.
            PropertyFormViewModel = new SynchroGridPropViewModel<HCM2010TWSCViewModel, PropFormGroupViewModel>(this, DataChanged);
            
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.STSC;
            
            mHCM2010TWSCNodeForm = new HCM2010TWSCNodeForm();
            mHCM2010TWSCNodeForm.SetOwnerForm(this, ChildFormContainer1);
            mHCM2010TWSCNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM2010TWSCNodeForm.Focus();

            mHCM2010TWSCLaneForm = new HCM2010TWSCLaneForm();
            mHCM2010TWSCLaneForm.SetOwnerForm(this, ChildFormContainer2);
            mHCM2010TWSCLaneForm.VerticalAlignment = VerticalAlignment.Bottom;
            // Sets the left and top margins to zero and keeps the lane form's existing right and
            // bottom margins.
            mHCM2010TWSCLaneForm.Margin = new Thickness(0, 0, mHCM2010TWSCLaneForm.Margin.Right, mHCM2010TWSCLaneForm.Margin.Bottom);
            mHCM2010TWSCLaneForm.Focus();

            // By default have it look at the first item in the dropdown
            this.PropFormNodeId = 0;
            // While the node id is 0, UpdateData, DataChanged and SaveData do nothing until a
            // nonzero node id is assigned.
            this.PropFormApproachId = 0;

            //Intializing ArrayList for ChannelizedCombo Box
            System.Collections.ArrayList ChannelizedComboArrayList =
                this.Resources["ChannelizedComboValues"] as System.Collections.ArrayList;
            // Five entries are added in dropdown order: none, yield, free, stop, signal. Each name
            // is looked up in RT_CHANNELIZED_NAMES using the same constant as its value.
            ChannelizedComboArrayList.Add(new ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE]
            });
            ChannelizedComboArrayList.Add(new ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD]
            });
            ChannelizedComboArrayList.Add(new ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]
            });
            ChannelizedComboArrayList.Add(new ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_STOP,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_STOP]
            });
            ChannelizedComboArrayList.Add(new ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL]
            });
            
            this.SetupGrid(this.PropertyGrid, true);

            // Inserts the storage and curb-radius rows for the network's current unit system and
            // records that system in FMetric.
            SetHCM2010TWSCRows();
        }

        public void PropEnterGrid(object Sender)
        {
            // Entering the grid saves pending edits. SaveData skips the save when no node is
            // selected.
            this.SaveData();
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int dirI = 0;
            // Uses the third character of the sender's Name, so the sender must be a Control whose
            // name has at least three characters. For a control named "SB4", the character passed
            // to dVal is "4".
            dirI = GrapHelpUnitUnit.dVal(((Control) Sender).Name[2].ToString());
            this.GotoD(dirI);
        }
        #endregion

        #region settings
        /// <summary>
        /// Acts only for the pedestrian tab. It checks the node currently framed in the main form,
        /// and opens the pedestrian form only if IsCurrentNodeCompliant returns an empty message.
        /// </summary>
        public void HCM2010ModeTabControlChange(object sender, RoutedEventArgs e)
        {
            CoreNode nodeSelected;
            string message = String.Empty;

            HCM_TWSCPedNodeComplianceBase complianceInstance = new HCM_TWSCPedNodeComplianceBase();

            if (sender == this.PedestrianModeTab)
            {
                // The network is marked changed before the compliance check, so it stays marked
                // even when the check fails.
                nodeSelected = PropFormProject.ActiveNetwork.nodes[SynMainFrmModel.frmSynchroMain.FrameNodeId];
                PropFormProject.ActiveNetwork.mNetworkIsChanged = true;
                if (nodeSelected != null)
                {
                    message = complianceInstance.IsCurrentNodeCompliant(nodeSelected);
                    if (message != String.Empty)
                    {
                        System.Windows.MessageBox.Show(message, "Error", System.Windows.MessageBoxButton.OKCancel,
                            System.Windows.MessageBoxImage.Error);
                        // Returning here also skips the uncheck below, so the pedestrian tab keeps
                        // its checked state after a compliance error.
                        return;
                    }
                }
                else
                {
                    // A null node shows this message, but execution still continues and opens the
                    // pedestrian form.
                    System.Windows.MessageBox.Show("Debug message: Not a valid intersection.", "Error",
                        System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Error);
                }

                SynMainFrmModel.frmSynchroMain.DoShowPropForm(SynchroStudioCore.Common.SupportClasses.eChildWindow
                    .cwHCM2010TWSCPedForm);
            }

            // Unchecks the tab after the pedestrian form opens, so it behaves like a button
            // instead of a toggle that stays on.
            if (this.PedestrianModeTab != null)
                this.PedestrianModeTab.IsChecked = false;
        }

        #endregion

        #region protected methods

        void SetHCM2010TWSCRows()
        {
            FMetric = PropFormProject.ActiveNetwork.mIsMetric;
            SynchroGridRow addedRow;

            // Metric storage uses a decimal row (0 to 3000, one decimal place). Imperial storage
            // uses a whole-number row (0 to 1000). Both are read-only and drawn in the
            // SynchroDataBlueColor brush.
            if (PropFormProject.ActiveNetwork.mIsMetric)
                addedRow = new DecimalSynchroGridRow()
                {
                    FieldName = "Storage",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 3000,
                    DecimalPlaces = 1,
                    RowLabel = "Storage Length (m)",
                    RowTooltip = "Read-only: Storage length for turning bay, in meters",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            else
                addedRow = new NumberSynchroGridRow()
                {
                    FieldName = "Storage",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 1000,
                    RowLabel = "Storage Length (ft)",
                    RowTooltip = "Read-only: Storage length for turning bay, in feet",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };

            // DisableStorage decides, cell by cell, whether the storage cell is enabled.
            addedRow.CellUpdateStyle += DisableStorage;
            PropertyGrid.Rows.Insert(RowStorageIndex, addedRow);
            // Tracked so the row can be unhooked and removed when the unit system changes.
            _codeCreatedRows.Add(addedRow);

            // Curb-radius limits depend on units: 45 to 750 with one decimal place in metric, 14
            // to 250 with no decimals in imperial.
            if (PropFormProject.ActiveNetwork.mIsMetric)
                addedRow = new DecimalSynchroGridRow()
                {
                    FieldName = "TurnRadius",
                    MinValue = 45,
                    MaxValue = 750,
                    DecimalPlaces = 1,
                    RowLabel = "Curb Radius (m)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
                };
            else
                addedRow = new DecimalSynchroGridRow()
                {
                    FieldName = "TurnRadius",
                    MinValue = 14,
                    MaxValue = 250,
                    DecimalPlaces = 0,
                    RowLabel = "Curb Radius (ft)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
            };

            // The curb-radius cell's enabled state comes from DisableIfNotRightestAndNoChannel on
            // each row's view model.
            addedRow.CellUpdateStyle += DisableIfNotRightestAndNoChannel;
            PropertyGrid.Rows.Insert(RowTurnRadiusIndex, addedRow);
            _codeCreatedRows.Add(addedRow);
        }

        void RemoveHCM2010TWSCRows()
        {
            // ClearEvents runs before each removal, so this form's style handlers are detached
            // from the discarded rows.
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }

            // Emptying the list keeps a later removal from acting on rows that are already gone.
            // SetHCM2010TWSCRows then refills it.
            _codeCreatedRows.Clear();
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010TWSCForm;
        }
        #endregion
        #region public override methods
        /// <summary>
        /// occurs when data changes in the property form, we do not have to rebuild the node/link forms in this case
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Nothing is updated or recalculated while no node is selected.
            if (PropFormNodeId == 0)
            {
                return;
            }

            mHCM2010TWSCNodeForm.SetLocalI(PropFormNodeId);
            // A result of 1 stops before the lane form update and the network recalculation, and
            // PropFormError keeps its previous value.
            if (mHCM2010TWSCNodeForm.UpdateDataTWSC() == 1)
            {
                return;
            }
            
            // The lane form needs the node form's HCMInPtrTWSC, so this has to follow the node
            // form update above.
            mHCM2010TWSCLaneForm.SetLocalI(
                this.PropFormNodeId, 
                mHCM2010TWSCNodeForm.HCMInPtrTWSC
            );
            mHCM2010TWSCLaneForm.UpdateData();
            PropFormError = false;
            // Recalculation is limited to the selected node, but the integrity check that follows
            // runs over the whole active network.
            PropFormProject.ActiveNetwork.CalcNatCycs(
                this.PropFormNodeId
            );
            PropFormProject.ActiveNetwork.CalcNetMOEs(
                this.PropFormNodeId
            );
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public override void UpdateData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }

            // Looked up before the try block. SetupColumns below receives whatever NetNode returns
            // for this id.
            CoreNode nodeSelected = PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId);
            
            try
            {
                // Rows built for the other unit system are replaced, so labels, ranges and decimal
                // places match the network's current mIsMetric.
                if (FMetric != PropFormProject.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM2010TWSCRows();
                    SetHCM2010TWSCRows();
                }
                
                PropertyFormViewModel.SetupColumns(nodeSelected);

                // Every row view model receives the node form's current HCMInPtrTWSC.
                foreach (HCM2010TWSCViewModel row in PropertyFormViewModel.ItemsSource)
                {
                    row.HCMInPtrTWSC = this.mHCM2010TWSCNodeForm.HCMInPtrTWSC;
                }
                
                // DataChanged does not read its event argument, so passing null is accepted here.
                DataChanged(this, null);

                // The grid is rebound only after DataChanged has run the node and network updates.
                PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;


                PropertyFormViewModel.Refresh();

                PropertyGrid.RefreshCellStyles();
            }
            catch (Exception ex)
            {
                // Any failure during the refresh is reported through PrepareAndRaiseException at
                // error level, tagged with this method's name, and is not rethrown here.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "HCM2010TWSCForm.UpdateData", TExceptionLevel.elError, "Main");
            }
        }

        /// <summary>
        /// An empty override: key-down events take no action here, and the base implementation is
        /// not called.
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
        }

        #endregion
        #region event handlers
        /// <summary>
        /// Each Disable handler casts ColumnData to HCM2010TWSCViewModel and sets IsEnabled from
        /// the EventHandler method of the same name. A true result enables the cell. ColumnData
        /// must be that view model type, or the call fails on a null reference.
        /// </summary>
        protected void DisableConfFlowRate(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableConfFlowRate();
        }
        /// <summary>
        /// Hooked to the storage row in SetHCM2010TWSCRows.
        /// </summary>
        protected void DisableStorage(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableStorage();
        }
        protected void DisableCriticalHeadway(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableCriticalHeadway();
        }
        protected void DisableCriticalHeadwayStage1(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableCriticalHeadwayStage1();
        }
        protected void DisableCriticalHeadwayStage2(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableCriticalHeadwayStage2();
        }
        protected void DisableFollowUpHW(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableFollowUpHW();
        }
        protected void DisablePotCapacity(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisablePotCapacity();
        }
        protected void DisableTimeBlocked(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableTimeBlocked();
        }
        protected void DisableMoveCapacity(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableMoveCapacity();
        }
        protected void DisableMoveCapacityTwoStage(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableMoveCapacityTwoStage();
        }
        protected void DisableIfNotPrimeAndStop(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableIfNotPrimeAndStop();
        }
        /// <summary>
        /// Hooked to the curb-radius row in SetHCM2010TWSCRows.
        /// </summary>
        protected void DisableIfNotRightestAndNoChannel(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableIfNotRightestAndNoChannel();
        }
        protected void DisableIfReceivingOnlyLane(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            var dataContext = e.ColumnData as HCM2010TWSCViewModel;
            e.IsEnabled = dataContext.EventHandler.DisableIfReceivingOnlyLane();
        }

        /// <summary>
        /// Clears the lane group scenario's user-changed flag, then runs UpdateData so the grid is
        /// recalculated and rebound. If the view model or its LaneGroup is null, no flag is
        /// cleared, but UpdateData still runs.
        /// </summary>
        private void GetDefaultTimeBlockedByPlatoon(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM2010TWSCViewModel viewModel = e.ColumnData as HCM2010TWSCViewModel;
            if (viewModel != null && viewModel.LaneGroup != null)
            {
                viewModel.LaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue = false;
            }
            UpdateData();
            e.Handled = true;
        }
        
        /// <summary>
        /// Same pattern as the handler above, for the critical headway flag.
        /// </summary>
        private void GetDefaultCriticalHeadway(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM2010TWSCViewModel viewModel = e.ColumnData as HCM2010TWSCViewModel;
            if (viewModel != null && viewModel.LaneGroup != null)
            {
                viewModel.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway = false;
            }
            UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same pattern, for the stage 1 critical headway flag.
        /// </summary>
        private void GetDefaultCriticalHeadwayStage1(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM2010TWSCViewModel viewModel = e.ColumnData as HCM2010TWSCViewModel;
            if (viewModel != null && viewModel.LaneGroup != null)
            {
                viewModel.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1 = false;
            }
            UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same pattern, for the stage 2 critical headway flag.
        /// </summary>
        private void GetDefaultCriticalHeadwayStage2(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM2010TWSCViewModel viewModel = e.ColumnData as HCM2010TWSCViewModel;
            if (viewModel != null && viewModel.LaneGroup != null)
            {
                viewModel.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2 = false;
            }
            UpdateData();
            e.Handled = true;
        }
        /// <summary>
        /// Same pattern, for the follow-up headway flag.
        /// </summary>
        private void GetDefaultFollowUpHW(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM2010TWSCViewModel viewModel = e.ColumnData as HCM2010TWSCViewModel;
            if (viewModel != null && viewModel.LaneGroup != null)
            {
                viewModel.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway = false;
            }
            UpdateData();
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// With no node selected, neither the base form nor the node form is saved.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            
            base.SaveData();
            
            // If right form is visible, save that form too
            if (mHCM2010TWSCNodeForm.Visibility == Visibility.Visible)
            {
                // The node form is collapsed whenever SetNodeApproachProject gets an approach id
                // above 0, so in that case only the base data is saved. The lane form is not saved
                // here.
                mHCM2010TWSCNodeForm.SaveData();
            }
        }

        /// <summary>
        /// The body is empty and currentNode is not read.
        /// </summary>
        public void SetData(CoreNode currentNode)
        {
        }
        /// <summary>
        /// sets the global storage and node id and then builds the list box with the intersection names
        /// </summary>
        /// <param name="node_id"></param>
        /// <param name="approach_id"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            // Returned unchanged, so this method returns String.Empty whatever the base call does.
            string errormsg = String.Empty;

            // Sets visibility based on approach ID.
            // Hides Node and Lane details, if approach form is selected.
            if (approach_id > 0)
            {
                // For example, an approach id of 3 collapses both child forms, while 0 or any
                // negative id shows them. This is done before the base call runs.
                this.mHCM2010TWSCNodeForm.Visibility = Visibility.Collapsed;
                this.mHCM2010TWSCLaneForm.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.mHCM2010TWSCNodeForm.Visibility = Visibility.Visible;
                this.mHCM2010TWSCLaneForm.Visibility = Visibility.Visible;
            }

            base.SetNodeApproachProject(node_id, approach_id, project);

            return errormsg;
        }

    }
}
