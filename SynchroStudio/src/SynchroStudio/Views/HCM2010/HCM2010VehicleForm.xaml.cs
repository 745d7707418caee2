/*
 * Hosts the vehicle property grid for a signalized node. The grid holds one column per lane group,
 * plus four unit-dependent rows that are built in code, and a split picture beside the grid.
 * FormCreate wires the view model so that every data change calls DataChanged. DataChanged reruns
 * the network and signal computations, repaints the split picture and refreshes the capacity,
 * timing and conflict flags. UpdateData rebuilds the code-created rows when the network's unit
 * system has changed, sets up the columns and then calls DataChanged before rebinding the grid.
 * PropFormNodeId 0 means no node is assigned, and the handlers that check it return early.
 * Handlers that use mHCM2010SplitPic assume FormCreate has already created it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using System.Windows.Media;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudio.Synchro.Views.HCM2010
{

    /// <summary>
    /// PropHCM2010VehicleForm
    /// </summary>
    public partial class HCM2010VehicleForm : PropertyForm
    {
        /// <summary>
        /// Records the unit system the code-created rows were built for. UpdateData compares it
        /// with the network's current mIsMetric flag to decide whether the rows must be rebuilt.
        /// </summary>
        internal bool bMetric;
        /// <summary>
        /// Created at the end of FormCreate. The mouse, resize and Ctrl-key handlers call it
        /// without a null check, so they rely on FormCreate having run first.
        /// </summary>
        internal TSplitPic mHCM2010SplitPic;
        /// <summary>
        /// These are the insertion positions in PropertyGrid.Rows. The rows are inserted in
        /// ascending order (35, 36, 38, 42), and an insertion never shifts rows at lower indices,
        /// so each row ends up at its own constant.
        /// </summary>
        public const int HCM2010RowSpeedIndex = 35;
        public const int HCM2010RowLaneWidthIndex = 36;
        public const int HCM2010RowBayIndex = 38;
        public const int HCM2010RowLeadingDetectorSizeIndex = 42;
        public const int VC_RATIO_ROW_INDEX = 44;
        public const int DELAY_ROW_INDEX = 45;
        public const int LOS_ROW_INDEX = 46;

        /// <summary>
        /// Tracks exactly the rows this form inserted, so RemoveHCM2010FormRows can detach and
        /// remove those rows and no others.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        /// <summary>
        /// FormCreate replaces this initial instance with a new one before using it.
        /// </summary>
        public HCM2010VehicleNodeForm mHCM2010VehicleNodeForm = new HCM2010VehicleNodeForm();

        public HCM2010VehicleForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: the view model, project and node sub-form are set up before the grid
        /// and rows, and the split picture is built last from the project's active network.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // Passing DataChanged as the callback means every edit made through the grid triggers
            // the full recomputation in DataChanged.
            PropertyFormViewModel = new SynchroGridPropViewModel<HCM2010VehicleViewModel, PropFormGroupViewModel>(this,
                                                                                                                   DataChanged);
            PropFormProject = (SynProject) SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwHCM2010VehicleForm;

            mHCM2010VehicleNodeForm = new HCM2010VehicleNodeForm();
            // The node sub-form is hosted in ChildFormContainer with this form as its owner.
            // SetNodeApproachProject later shows or hides it.
            mHCM2010VehicleNodeForm.SetOwnerForm(this, this.ChildFormContainer);
            this.mHCM2010VehicleNodeForm.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.SplitPicBox.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

            // A failure while setting up the grid or inserting rows is only logged (elLogOnly).
            // Creation therefore continues and the split picture is still built.
            try {
                SetupGrid(PropertyGrid, true);
                SetHCM2010VehicleFormRows();
            } catch (Exception ex) {
                CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message,
                                                               "HCM2010Form.FormCreate",
                                                               TExceptionLevel.elLogOnly, "Main");
            }

            // 0 stands for no node. DataChanged and SaveData return at once while it holds.
            PropFormNodeId = 0;

            mHCM2010SplitPic = new TSplitPic(PropFormProject.ActiveNetwork,
                                             SplitPicImg);
        }

        /// <summary>
        /// All three mouse handlers do nothing when the current node has no time plan. Capturing
        /// the mouse keeps move and up events coming to the image while a drag leaves its bounds.
        /// </summary>
        public void SplitPicImgMouseDown(object Sender, MouseButtonEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() == null) {
                return;
            }
            SplitPicImg.CaptureMouse();
            mHCM2010SplitPic.MouseDown(e.ChangedButton,
                                       (int) e.GetPosition((IInputElement) Sender).X,
                                       (int) e.GetPosition((IInputElement) Sender).Y);
        }


        public void SplitPicImgMouseMove(object Sender, MouseEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() == null) {
                return;
            }
            mHCM2010SplitPic.MouseMove((int) e.GetPosition((IInputElement) Sender).X,
                                       (int) e.GetPosition((IInputElement) Sender).Y);
        }


        /// <summary>
        /// Capture is released whether or not a time plan exists. A drag that began before the plan
        /// was cleared therefore still ends its capture.
        /// </summary>
        public void SplitPicImgMouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null) {
                mHCM2010SplitPic.MouseUp(e.ChangedButton,
                                         (int) e.GetPosition((IInputElement) Sender).X,
                                         (int) e.GetPosition((IInputElement) Sender).Y);
            }
            SplitPicImg.ReleaseMouseCapture();
        }

        /// <summary>
        /// Forwarded without the time-plan check that the other mouse handlers make.
        /// </summary>
        private void SplitPicImgMouseLeave(object sender, MouseEventArgs e)
        {
            mHCM2010SplitPic.MouseLeave();
        }


        public void SplitPicBoxResize(object Sender, SizeChangedEventArgs e)
        {
            mHCM2010SplitPic.resize();
        }

        /// <summary>
        /// Entering the grid commits pending edits. SaveData also saves the node sub-form when it
        /// is visible.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        /// <summary>
        /// Builds the speed, lane width, bay and leading-detector rows. Their limits, decimal
        /// places and labels depend on mIsMetric. Each row gets a CellUpdateStyle handler that
        /// decides per column whether its cell is enabled. Calling this twice without
        /// RemoveHCM2010FormRows in between would insert the rows twice, which is why UpdateData
        /// removes them first.
        /// </summary>
        public void SetHCM2010VehicleFormRows()
        {
            // Stored before the rows are built, so a later UpdateData rebuilds only when the flag
            // changes again.
            bMetric = PropFormProject.ActiveNetwork.mIsMetric;

            SynchroGridRow newRow;

            // The metric speed range is 20 to 120 km/h and the imperial range is 10 to 75 mph.
            // Both are whole numbers.
            if (PropFormProject.ActiveNetwork.mIsMetric) {
                newRow = new DecimalSynchroGridRow {
                    FieldName = "Speed",
                    MinValue = 20,
                    MaxValue = 120,
                    DecimalPlaces = 0,
                    RowLabel = "Speed limit (km/h)",
                    RowTooltip = "Editable: Free flow travel speed for link."
                };
            } else {
                newRow = new DecimalSynchroGridRow {
                    FieldName = "Speed",
                    MinValue = 10,
                    MaxValue = 75,
                    DecimalPlaces = 0,
                    RowLabel = "Speed limit (mph)",
                    RowTooltip = "Editable: Free flow travel speed for link."
                };
            }
            // The speed row uses a different enable rule from the other three rows.
            newRow.CellUpdateStyle += DisableIfNotPrimeDirection;
            PropertyGrid.Rows.Insert(HCM2010RowSpeedIndex, newRow);
            _codeCreatedRows.Add(newRow);

            // The metric row is a one-decimal DecimalSynchroGridRow with limits 24 to 48. The
            // imperial row is a whole-number NumberSynchroGridRow with limits 8 to 16.
            if (PropFormProject.ActiveNetwork.mIsMetric) {
                newRow = new DecimalSynchroGridRow {
                    FieldName = "LaneWidth",
                    MinValue = 24,
                    MaxValue = 48,
                    DecimalPlaces = 1,
                    RowLabel = "Lane Width (m)",
                    RowTooltip = "Editable: Average lane width (2.4 m to 4.8 m)"
                };
            } else {
                newRow = new NumberSynchroGridRow {
                    FieldName = "LaneWidth",
                    MinValue = 8,
                    MaxValue = 16,
                    RowLabel = "Lane Width (ft)",
                    RowTooltip = "Editable: Average lane width (8 ft to 16 ft)"
                };
            }
            // Lane width is enabled only for columns whose handler reports a movement index.
            newRow.CellUpdateStyle += DisableIfNoMovementIndex;
            PropertyGrid.Rows.Insert(HCM2010RowLaneWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);

            // The bay row is read-only and drawn with the SynchroDataBlueColor brush from this
            // form's resources. Its maximum is 3000 in metric with one decimal, and 1000 in
            // imperial with the row's default decimal places.
            if (PropFormProject.ActiveNetwork.mIsMetric) {
                newRow = new DecimalSynchroGridRow {
                        FieldName = "Bay",
                        IsReadOnly = true,
                        MinValue = 0,
                        MaxValue = 3000,
                        DecimalPlaces = 1,
                        RowLabel = "Turn Bay or Segment Length (m)",
                        RowTooltip = "Read-only: Storage length for turning bay or segment length for through lane, in meters",
                        Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                    };
            } else {
                newRow = new DecimalSynchroGridRow {
                        FieldName = "Bay",
                        IsReadOnly = true,
                        MinValue = 0,
                        MaxValue = 1000,
                        RowLabel = "Turn Bay or Segment Length (ft)",
                        RowTooltip = "Read-only: Storage length for turning bay or segment length for through lane, in feet",
                        Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                    };
            }
            // The bay cell needs both a movement index and a bay to be enabled.
            newRow.CellUpdateStyle += DisableIfNoMovementIndexAndNoBay;
            PropertyGrid.Rows.Insert(HCM2010RowBayIndex, newRow);
            _codeCreatedRows.Add(newRow);

            // The maximum comes from the NetworkUnitUnit detector-size constant for the active
            // units. Metric shows one decimal and imperial shows none.
            if (PropFormProject.ActiveNetwork.mIsMetric) {
                newRow = new DecimalSynchroGridRow {
                    FieldName = "LeadingDetectorSize",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = (NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_DM),
                    DecimalPlaces = 1,
                    RowLabel = "Stop Line Detector Length (m)",
                    RowTooltip =
                        "Read-only: Size of leading detector or 'Pulse' for Extended detector type, in meters",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            } else {
                newRow = new DecimalSynchroGridRow {
                    FieldName = "LeadingDetectorSize",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = (NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_FT),
                    DecimalPlaces = 0,
                    RowLabel = "Stop Line Detector Length (ft)",
                    RowTooltip = "Read-only: Size of leading detector or 'Pulse' for Extended detector type, in feet",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            }

            newRow.CellUpdateStyle += DisableIfNoMovementIndex;
            PropertyGrid.Rows.Insert(HCM2010RowLeadingDetectorSizeIndex, newRow);
            _codeCreatedRows.Add(newRow);
        }

        /// <summary>
        /// Events are cleared before each row is removed, so a detached row no longer calls back
        /// into this form. Clearing the list lets the next SetHCM2010VehicleFormRows start fresh.
        /// </summary>
        public void RemoveHCM2010FormRows()
        {
            foreach (SynchroGridRow row in _codeCreatedRows) {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Supplies GetMinMax as the default value. A column that is not an HCM2010VehicleViewModel
        /// leaves the request untouched.
        /// </summary>
        private void GetDefaultSplit(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM2010VehicleViewModel viewModel = e.ColumnData as HCM2010VehicleViewModel;
            if (viewModel != null) {
                e.DefaultValue = GetMinMax(viewModel);
            }
        }
        
        /// <summary>
        /// Computes a platoon ratio with HCM2010_Signal.PlatoonRate and stores 100 times that
        /// ratio, rounded away from zero, as an overridable integer on the lane group scenario.
        /// Example: a ratio of 0.125 gives 12.5, which is stored as 13; banker's rounding would
        /// give 12. Any failed guard returns with e.Handled still false.
        /// </summary>
        private void GetDefaultPlatoonRatio(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM2010VehicleViewModel viewModel = e.ColumnData as HCM2010VehicleViewModel;
            CoreNode aNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            if (aNode == null || viewModel == null) {
                return;
            }
            int approachId = viewModel.ApproachId;
            // Approaches are indexed 1 to 9, the same range DataChanged and GetIsConflict loop
            // over.
            if (approachId < 1 || approachId > 9) {
                return;
            }
            if (aNode.mApproachs[approachId] == null) {
                return;
            }
            DirectionEnum iDirection = viewModel.Direction;
            // The comparison is less than or equal, so a U-turn column and anything ordered before
            // it are excluded. Directions up to and including LN_RIGHT_TURN_2 pass.
            if (iDirection <= DirectionEnum.LN_U_TURN || iDirection > DirectionEnum.LN_RIGHT_TURN_2) {
                return;
            }
            CoreLaneGroup aLaneGroup = viewModel.LaneGroup;
            if (aLaneGroup == null) {
                return;
            }
            if (aLaneGroup != null) {
                float fPlatoon_Ratio_HCM6 = new HCM2010_Signal().PlatoonRate(aNode, approachId, iDirection);
                aLaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio =
                    GrapHelpUnitUnit.IntToOverridable((int)Math.Round(100 * fPlatoon_Ratio_HCM6, 0, MidpointRounding.AwayFromZero));
                // UpdateData reruns the computation and rebinds the grid so the new value appears.
                // Setting Handled tells the grid that a default was supplied.
                UpdateData();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Marks the request handled without setting DefaultValue.
        /// </summary>
        private void DontSetDefault(object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.Handled = true;
        }
        
        /// <summary>
        /// Asks the column's EventHandler whether the permitted phase value is valid. Unlike
        /// ProtPhaseValueValid, it assumes the column data is an HCM2010VehicleViewModel.
        /// </summary>
        private void PermPhaseValueValid(object sender, SynchroGridValueValidEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsValueValid = columnViewModel.EventHandler.PhaseValueValid(SIM_ProtPermPhaseType.SIM_PERMITTED);
        }

        /// <summary>
        /// Each Disable handler below follows one pattern. It forwards to the EventHandler method
        /// of the same name on the column's view model and uses the result as IsEnabled. Each
        /// assumes the column data is an HCM2010VehicleViewModel.
        /// </summary>
        protected void DisableIfProhibTurnType(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfProhibTurnType();
        }

        protected void DisableIfNotLeft(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotLeft();
        }

        protected void DisableIfZeroLanesNumberOrNoIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfZeroLanesNumberOrNoIndex();
        }

        protected void DisableIfNotPhaseable(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPhaseable();
        }

        protected void DisableIfNoPrimePhase(object sender, SynchroGridUpdateStyleEventArgs e)
        {            
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoPrimePhase();
        }

        protected void DisableIfNoPhase(object sender, SynchroGridUpdateStyleEventArgs e)
        {            
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoPhase();
        }

        protected void DisableIfNotPedestrianPhase(object sender, SynchroGridUpdateStyleEventArgs e)
        {            
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPedestrianPhase();
        }

        /// <summary>
        /// Used by the lane width and leading-detector rows.
        /// </summary>
        protected void DisableIfNoMovementIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoMovementIndex();
        }
        
        /// <summary>
        /// Used by the bay row.
        /// </summary>
        protected void DisableIfNoMovementIndexAndNoBay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoMovementIndexAndNoBay();
        }

        protected void DisableIfNotPedestrianPhaseAndMovementIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {           
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPedestrianPhaseAndMovementIndex();
        }

        protected void DisableIfZeroLanesOrUTurn(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfZeroLanesOrUTurn();
        }

        protected void DisableIfZeroOrOneLanes(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfZeroOrOneLanes();
        }

        protected void DisableIfNotRightmostDirection(object sender, SynchroGridUpdateStyleEventArgs e)
        {            
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotRightmostDirection();
        }

        protected void DisableIfNotPrimeAndNoMovementIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {            
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPrimeAndNoMovementIndex();
        }

        protected void DisableIfUseBaseSatFlow(object sender, SynchroGridUpdateStyleEventArgs e)
        {            
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfUseBaseSatFlow();
        }

        /// <summary>
        /// Selects the whole text on mouse down. The sender must be a TextBox or the cast throws.
        /// </summary>
        public void EditsMouseDown(object Sender, MouseButtonEventArgs e)
        {
            ((TextBox)Sender).SelectionStart = 0;
            ((TextBox)Sender).SelectionLength = ((TextBox)Sender).Text.Length;
        }

        /// <summary>
        /// Releasing either Ctrl key ends the swap mode that FormKeyDown starts when Ctrl is
        /// pressed.
        /// </summary>
        public override void FormKeyUp(object Sender, KeyEventArgs e)
        {
            switch (e.Key) {
                case Key.LeftCtrl:
                    mHCM2010SplitPic.SwapDown(false);
                    break;
                case Key.RightCtrl:
                    mHCM2010SplitPic.SwapDown(false);
                    break;
            }
        }

        /// <summary>
        /// The target index is the third character of the sender's Name, converted by
        /// GrapHelpUnitUnit.dVal and passed to GotoD. A name shorter than three characters throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)

        {
            int GotoIndex = 0;
            GotoIndex = GrapHelpUnitUnit.dVal(((Control) Sender).Name[2].ToString());
            GotoD(GotoIndex);
        }

        /// <summary>
        /// Closing the form returns the main window to the map view.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public void PedsSpeedButtonClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM2010PedForm);
        }

        public void mBicycleModeSpeedButtonClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM2010BicycleForm);
        }

        /// <summary>
        /// Switches to the pedestrian or bicycle form depending on which tab raised the event. Any
        /// other sender is ignored.
        /// </summary>
        public void HCM2010ModeTabControlChange(object sender, RoutedEventArgs e)
        {
            if (sender == PedestrianModeTab) {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM2010PedForm);
            } else if (sender == BicycleModeTab) {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM2010BicycleForm);
            }
        }

        /// <summary>
        /// Both mode tabs are unchecked so neither appears selected when the vehicle form is shown.
        /// </summary>
        public void FormShow(object Sender, DependencyPropertyChangedEventArgs e)

        {
            this.BicycleModeTab.IsChecked = false;
            this.PedestrianModeTab.IsChecked = false;
        }

        /// <summary>
        /// A positive approach_id hides the node sub-form and the split picture, and any other
        /// value shows them. Visibility is set before the base call. The returned string is always
        /// empty.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string functionReturnValue = string.Empty;
            if (approach_id > 0) {
                this.mHCM2010VehicleNodeForm.Visibility = Visibility.Collapsed;
                this.SplitPicBox.Visibility = Visibility.Collapsed;
            } else {
                this.SplitPicBox.Visibility = System.Windows.Visibility.Visible;
                this.mHCM2010VehicleNodeForm.Visibility = System.Windows.Visibility.Visible;
            }
            base.SetNodeApproachProject(node_id, approach_id, project);

            return functionReturnValue;
        }
        /// <summary>
        /// Runs after every view-model change and at the end of UpdateData, which passes null
        /// arguments. Nodes that are missing or are not a SynSignal are skipped. Otherwise it
        /// recomputes the network, runs the signal computation, refreshes the node sub-form and
        /// split picture, updates the status flags and starts the integrity check.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SynchroStudioCore.Models.V12.Core.CoreNode aNode;
            SynchroStudioCore.Synchro.SynTimePlan tPlan;
            int i = 0;
            string strError = string.Empty;
            // Sized 10 so approach ids 1 to 9 index it directly; slot 0 is unused.
            bool[] skipDirDLT_A = new bool[10];
            if (PropFormNodeId == 0) {
                return;
            }

            aNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            if (!(aNode is SynchroStudioCore.Synchro.SynSignal)) {
                return;
            }

            tPlan = (SynchroStudioCore.Synchro.SynTimePlan)aNode.GetTimePlan();
            PropFormError = false;
            // Each approach's mHCM2010FlagUserApprovedThruOnSharedLR is saved before CalcNatCycs
            // and CalcNetMOEs and restored afterwards. Whatever those calculations write to it,
            // the user's value is kept.
            for (i = 1; i <= 9; i++) {
                if (aNode.mApproachs[i] != null) {
                    skipDirDLT_A[i] = aNode.mApproachs[i].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR;
                }
            }
            PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);
            for (i = 1; i <= 9; i++) {
                if (aNode.mApproachs[i] != null) {
                    aNode.mApproachs[i].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR = skipDirDLT_A[i];
                }
            }
            try {
                SynchroStudioCore.Synchro.SynSignal aSignal = (SynchroStudioCore.Synchro.SynSignal)aNode;
                // aSignal is passed by ref, and aNode is reassigned in case the computation hands
                // back a different object.
                strError = HCMSignalizedComputation.PerformHCM2010Computation(ref aSignal, true);
                aNode = aSignal;
                // A non-empty error string opens the map view and is thrown into the catch, which
                // logs it under HCM2010_TYP. The painting inside the try is skipped, but the
                // painting after the catch still runs.
                if (strError != string.Empty) {
                    SynMainFrmModel.frmSynchroMain.OpenMapView();
                    throw new Exception(strError);
                }
                mHCM2010SplitPic.SetTimePlan(tPlan);
                mHCM2010SplitPic.PaintSplitPic(tPlan, true, false, false);
            } catch (Exception ex) {
                SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, ex.Message);
            }

            // The node sub-form is refreshed only while visible, which SetNodeApproachProject
            // allows only when the approach id is not positive.
            if (this.mHCM2010VehicleNodeForm.Visibility == Visibility.Visible) {
                mHCM2010VehicleNodeForm.SetLocalI(PropFormNodeId);
                mHCM2010VehicleNodeForm.UpdateData();
            }

            mHCM2010SplitPic.SetTimePlan(tPlan);
            mHCM2010SplitPic.PaintSplitPic(tPlan, true, false, false);
            // The cast cannot give null here, because the node was checked to be a SynSignal
            // above.
            UpdateShowCaptions(aNode as SynchroStudioCore.Synchro.SynSignal);
            SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Returns without touching the grid when the node is not a SynSignal. Setup errors are
        /// logged only. DataChanged then recomputes before the grid is rebound and refreshed, so
        /// the cells show fresh results. The mode tabs are shown only when no approach is selected.
        /// </summary>
        public override void UpdateData()
        {
            CoreNode aNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            if (!(aNode is SynchroStudioCore.Synchro.SynSignal)) {
                return;
            }
            try {
                // A unit change since the rows were built means their limits and labels are stale,
                // so they are removed and rebuilt.
                if (this.bMetric != PropFormProject.ActiveNetwork.mIsMetric) {
                    this.RemoveHCM2010FormRows();
                    this.SetHCM2010VehicleFormRows();
                }
                PropertyFormViewModel.SetupColumns(aNode);
                if (PropFormApproachId == 0) {
                    this.HCM2010ModeTabControl.Visibility = Visibility.Visible;
                } else {
                    this.HCM2010ModeTabControl.Visibility = Visibility.Collapsed;
                }
            } catch (Exception ex1) {
                CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex1.Message,
                                                               "HCM2010VehicleForm.UpdateData",
                                                               TExceptionLevel.elLogOnly, "Main");
            }
            DataChanged(this, null);
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();

            // The active cell is restored only when the grid already has focus, so focus is not
            // taken from other controls.
            if (PropertyGrid.IsFocused) {
                SetActiveCellToCurrent(false);
            }
        }

        /// <summary>
        /// Computes three flags for the node and passes them to DoShowcapMin: capacity exceeded,
        /// phase timings too short, and phase conflicts.
        /// </summary>
        public void UpdateShowCaptions(SynchroStudioCore.Synchro.SynSignal aNode)
        {
            // True if any of the 18 entries in row 1 of IntVolumeN exceeds the matching
            // IntCapacityN entry. Example: a volume of 900 against a capacity of 850 sets it.
            bool GetCapExceeded(SynchroStudioCore.Synchro.SynSignal GetCapExceeded_aNode)
            {
                bool functionReturnValue = false;
                int i = 0;
                functionReturnValue = false;
                for (i = 1; i <= 18; i++) {
                    if (((HCM_SignalBase)GetCapExceeded_aNode.mHCM2010).IntVolumeN[1, i] >
                        ((HCM_SignalBase)GetCapExceeded_aNode.mHCM2010).IntCapacityN[1, i])
                        functionReturnValue = true;
                }
                return functionReturnValue;
            }
            // Checks phases 1 to 32. A phase counts as too short when its minimum split exceeds
            // its maximum split, or when min green plus yellow plus all-red exceeds the minimum
            // split. For a pedestrian phase, walk plus flashing don't-walk plus yellow plus
            // all-red exceeding the minimum split also counts. Example: 7 + 4 + 1 = 12 against a
            // minimum split of 10 gives true.
            bool GetTooShort(SynchroStudioCore.Synchro.SynSignal GetTooShort_aNode)
            {
                bool functionReturnValue = false;
                int i = 0;
                functionReturnValue = false;
                for (i = 1; i <= 32; i++) {
                        SynchroStudioCore.Models.V12.Core.CorePhase aPhase = GetTooShort_aNode.GetTimePlan().GetCPhaseObject(i);
                    if (aPhase != null) {
                        if (aPhase.fminSplit > aPhase.fmaxSplit)
                            functionReturnValue = true;

                        if (aPhase.mPhaseMinGreen + aPhase.mPhaseYellowTime + aPhase.mPhaseAllRedtime > aPhase.fminSplit)
                            functionReturnValue = true;

                        if (aPhase.mIsPedestrianPhase) {
                            if ((aPhase.mWalkTime + aPhase.mFlashDontWalkTime + aPhase.mPhaseYellowTime +
                                 aPhase.mPhaseAllRedtime > aPhase.fminSplit))
                                functionReturnValue = true;
                        }
                    }
                }
                return functionReturnValue;
            }
            // Once a conflict is found, the !functionReturnValue test skips the remaining lane
            // groups. Within one lane group, the short-circuit OR stops further PhaseConflicts
            // calls.
            bool GetIsConflict(SynchroStudioCore.Synchro.SynSignal GetIsConflict_aNode)
            {
                bool functionReturnValue = false;
                int i = 0;
                DirectionEnum j = DirectionEnum.LN_NONE;
                SynchroStudioCore.Synchro.SynLaneGroup aLaneGroup;
                SIM_ProtPermPhaseType k = SIM_ProtPermPhaseType.SIM_PROTECTED;
                int p = 0;
                functionReturnValue = false;
                for (i = 1; i <= 9; i++) {
                    if (GetIsConflict_aNode.mApproachs[i] != null) {
                        // The loop relies on the enum ordering from LN_U_TURN through
                        // LN_RIGHT_TURN_2, both included.
                        for (j = DirectionEnum.LN_U_TURN; j <= DirectionEnum.LN_RIGHT_TURN_2; j++) {
                            aLaneGroup = (SynchroStudioCore.Synchro.SynLaneGroup)GetIsConflict_aNode.GetLG(i, j);
                            if (aLaneGroup != null) {
                                if (!functionReturnValue) {
                                    if (GetIsConflict_aNode.mApproachs[i].IsPhaseable(j)) {
                                        // Covers the enum range from protected to permitted. Each
                                        // value, cast to int, selects the first index of
                                        // mControlPhaseIds; the second index runs over four slots,
                                        // and 0 means the slot is empty.
                                        for (k = SIM_ProtPermPhaseType.SIM_PROTECTED;
                                             k <= SIM_ProtPermPhaseType.SIM_PERMITTED;
                                             k++) {
                                            for (p = 0; p <= 3; p++) {
                                                if (aLaneGroup.laneGroupScenario.mControlPhaseIds[(int)k, p] > 0) {
                                                    functionReturnValue = functionReturnValue ||
                                                                          GetIsConflict_aNode.PhaseConflicts(
                                                                              aLaneGroup.laneGroupScenario.mControlPhaseIds[(int)
                                                                                  k, p], k, i, j);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return functionReturnValue;
            }

            SynMainFrmModel.frmSynchroMain.DoShowcapMin(GetCapExceeded(aNode), GetTooShort(aNode),
                                                        GetIsConflict(aNode));
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010VehicleForm;
        }

        /// <summary>
        /// Returns 0 for a null column, and Int32.MaxValue when no lagging prime phase is found.
        /// Otherwise it returns the largest of three times: min green plus yellow and red, the
        /// truncated minimum split, and, for a pedestrian phase, walk plus flashing don't-walk plus
        /// yellow and red. Example: 5 + 4 = 9, a minimum split of 12.7 truncates to 12, and
        /// pedestrian time 7 + 11 + 4 = 22, so the result is 22.
        /// </summary>
        int GetMinMax(HCM2010VehicleViewModel columnViewModel)
        {
            int functionReturnValue = 0;
            if (columnViewModel != null) {
                SynchroStudioCore.Models.V12.Core.CorePhase aPhase;
                bool bHasLaggingPhaseCode = false;
                SIM_ProtPermPhaseType iProtPermIt = SIM_ProtPermPhaseType.SIM_PROTECTED;
                int[,] iRingPhaseA = new int[2,4];
                int phaseId = 0;
                SynchroStudioCore.Synchro.SynLaneGroup pLaneGroup = null;
                functionReturnValue = Int32.MaxValue;
                // Assumes the lane group's node is a SynSignal; the cast throws otherwise.
                SynchroStudioCore.Synchro.SynTimePlan tPlan = (SynchroStudioCore.Synchro.SynTimePlan)((SynchroStudioCore.Synchro.SynSignal)columnViewModel.LaneGroup.GetNode()).GetTimePlan();
                phaseId =
                    ((SynchroStudioCore.Synchro.SynSignal)columnViewModel.LaneGroup.GetNode()).GetPrimePhaseId(
                        columnViewModel.LaneGroup.mLaneGroupApproachId, columnViewModel.LaneGroup.mLaneGroupDirection,
                        ref pLaneGroup, ref iRingPhaseA, ref iProtPermIt, ref bHasLaggingPhaseCode);
                aPhase = null;
                // The phase is looked up only when GetPrimePhaseId reports a lagging phase code
                // and a positive id. In every other case Int32.MaxValue is returned.
                if ((bHasLaggingPhaseCode) && (phaseId > 0)) {
                    aPhase = ((SynchroStudioCore.Models.V12.Core.CoreTimePlan)tPlan).GetCPhaseObject(phaseId);
                }
                if (aPhase == null) {
                    return functionReturnValue;
                }

                functionReturnValue = aPhase.mPhaseMinGreen + aPhase.PhaseYelPlusRedTime();
                functionReturnValue = Math.Max(functionReturnValue, (int) aPhase.fminSplit);
                if (aPhase.mIsPedestrianPhase) {
                    functionReturnValue = Math.Max(functionReturnValue,
                                                   aPhase.mWalkTime + aPhase.mFlashDontWalkTime +
                                                   aPhase.PhaseYelPlusRedTime());
                }
            }
            return functionReturnValue;
        }

        public int FindCurrentOption()
        {
            return 0;
        }

        
        /// <summary>
        /// Nothing is saved for node 0. Otherwise the base save runs first, then the node
        /// sub-form's save when it is visible.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0)
                return;
            base.SaveData();
            if (mHCM2010VehicleNodeForm.Visibility == Visibility.Visible) {
                mHCM2010VehicleNodeForm.SaveData();
            }
        }

        /// <summary>
        /// F9 moves focus from the grid to the node sub-form's property sheet when that sheet is
        /// visible, and from anywhere else back to the grid. Pressing either Ctrl key starts swap
        /// mode.
        /// </summary>
        public void FormKeyDown(object Sender, KeyEventArgs e)
        {
            // detect hot keys outside property grid
            Key iNewKey = e.Key;
            switch (e.Key) {
                case Key.F9:
                    if (PropertyGrid.IsFocused) {
                        if (mHCM2010VehicleNodeForm.Visibility == Visibility.Visible) {
                            mHCM2010VehicleNodeForm.GetPropSheet().Focus();
                        }
                    } else {
                        PropertyGrid.Focus();
                    }
                    break;
                case Key.LeftCtrl:
                    // Swap Pressed
                    mHCM2010SplitPic.SwapDown(true);
                    break;
                case Key.RightCtrl:
                    // Swap Pressed
                    mHCM2010SplitPic.SwapDown(true);
                    break;
                // Ctrl+Enter saves and returns without reaching the base handler. A plain Enter is
                // passed on as Tab, so it moves between cells.
                case Key.Return:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) {
                        SaveData();
                        e.Handled = true;
                        return;
                    } else {
                        iNewKey = Key.Tab;
                    }
                    break;
            }
            // The base handler receives new event args carrying iNewKey, which differs from e.Key
            // only in the plain-Enter case.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, iNewKey));
        }

        /// <summary>
        /// Valid by default, including for columns with no lane group. Otherwise the ring phase
        /// block for the lane group's prime phase comes from GetPrimePhaseId. The row of
        /// iRingPhaseA selected by iProtPermIt is then tested with PhaseBlockConflicts as
        /// protected, and a conflict makes the value invalid.
        /// </summary>
        void ProtPhaseValueValid(object sender, SynchroGridValueValidEventArgs e)
        {
            HCM2010VehicleViewModel columnViewModel = e.ColumnData as HCM2010VehicleViewModel;
            e.IsValueValid = true;
            if (columnViewModel != null && columnViewModel.LaneGroup != null) {
                SynchroStudioCore.Synchro.SynLaneGroup pPrimeLaneGroup = null;
                int[,] iRingPhaseA = new int[2,4];
                SIM_ProtPermPhaseType iProtPermIt = SIM_ProtPermPhaseType.SIM_PROTECTED;
                bool bHasLeadLag = false;
                columnViewModel.SignalNode.GetPrimePhaseId(columnViewModel.LaneGroup.mLaneGroupApproachId,
                                                           columnViewModel.LaneGroup.mLaneGroupDirection,
                                                           ref pPrimeLaneGroup, ref iRingPhaseA, ref iProtPermIt,
                                                           ref bHasLeadLag);
                e.IsValueValid = !columnViewModel.SignalNode.PhaseBlockConflicts(iRingPhaseA.GetRow((int)iProtPermIt), SIM_ProtPermPhaseType.SIM_PROTECTED,
                                                            columnViewModel.ApproachId, columnViewModel.Direction);
            }
        }
    }
}
