/*
 * Drives the timing window: a property grid of per-movement timing settings and results, a
 * split-picture diagram drawn by TSplitPic, and an embedded node editor (nodewnd). FormCreate
 * builds the view model, node editor, grid rows and split picture; SetTimingFormRows turns the
 * RowLineups table into grid rows and attaches handlers that pass enable and validation decisions
 * to each column's TimingViewModel.EventHandler. UpdateData loads the columns for PropFormNodeId
 * and then calls DataChanged, which recalculates the network, repaints the split picture,
 * refreshes captions and delays, and runs the integrity check. Mouse and Ctrl-key events go to
 * splitpic, and SaveData writes the grid and, when shown, the node editor.
 */
#region Name Space

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using DevExpress.Xpf.Docking;

using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;

using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Constants;
using TimingViewModel = SynchroStudio.Synchro.ViewModels.TimingViewModel;

#endregion

namespace SynchroStudio.Synchro.Views
{
    public partial class SynTimingFrm
    {
        #region Private Field Declarations

        /// <summary>
        /// Unit system the current rows were built for, set by SetTimingFormRows; UpdateData
        /// rebuilds the rows only when the network's mIsMetric no longer matches this value.
        /// </summary>
        internal bool bMetric;
        /// <summary>
        /// Time plan of the current node, set in DataChanged only when PropFormNodeId is above 0;
        /// otherwise it keeps whatever plan was stored last.
        /// </summary>
        internal SynTimePlan mTimingWndSTimePlan;
        /// <summary>
        /// Draws the split diagram into SplitPicImg and receives its mouse and Ctrl-key input; it
        /// is created once in FormCreate for the network that is active at that moment.
        /// </summary>
        internal TSplitPic splitpic;
        /// <summary>
        /// Embedded node editor hosted in ChildFormContainer; it is visible in the node-level view
        /// and collapsed in the approach view (see SetNodeApproachProject), and several methods act
        /// on it only while it is visible.
        /// </summary>
        public SynNodeEditFrm nodewnd;

        /// <summary>
        /// Fixed grid row positions published for other code; they are literals rather than values
        /// derived from RowLineups, so reordering that table does not update them.
        /// </summary>
        public const int PROTECTED_PHASE_ROW_INDEX = 4;
        public const int VC_RATIO_ROW_INDEX = 23;
        public const int TOTAL_DELAY_ROW_INDEX = 26;
        public const int LOS_ROW_INDEX = 27;
        #endregion


        #region Constructors

        /// <summary>
        /// Only loads the XAML; the view model, node editor, rows and split picture are created
        /// later in FormCreate.
        /// </summary>
        public SynTimingFrm()
        {
            InitializeComponent();
        }



        #endregion

        #region Public Methods

        /// <summary>
        /// Closing the timing window switches the main frame back to its map view.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// The order matters: the base form is set up first, then the view model (which calls
        /// DataChanged back on edits), the project, the node editor, and the grid rows; splitpic
        /// comes last because it needs both the active network and the SplitPicImg element.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            
            // Runs the inherited form setup before anything on this form is created.
            base.FormCreate(Sender, e);

            // Binds this form to the view model and registers DataChanged as the callback for
            // property changes, so every grid edit triggers a recalculation.
            PropertyFormViewModel = new SynchroGridPropViewModel<TimingViewModel, PropFormGroupViewModel>(
                                                    this, DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // Tells the view model to build its columns in timing-window form, the same value
            // PropFormType returns.
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwTiming;
            nodewnd = new SynNodeEditFrm();
            // Makes this form the owner of the node editor and places it in ChildFormContainer.
            nodewnd.SetOwnerForm(this,ChildFormContainer);
            nodewnd.HorizontalAlignment = HorizontalAlignment.Left;

            // Starts with no node selected; SaveData does nothing while the id is 0.
            PropFormNodeId = 0;

            // SetTimingFormRows calls SetupGrid again after clearing the rows, so the grid is set
            // up twice during creation.
            SetupGrid(PropertyGrid, true);
            SetTimingFormRows();
            
            splitpic = new TSplitPic(PropFormProject.ActiveNetwork, SplitPicImg);

        }
        
        /// <summary>
        /// Releasing either Ctrl key calls SwapDown(false), the counterpart of SwapDown(true) in
        /// FormKeyDown; other keys are not passed to the base handler here.
        /// </summary>
        public override void FormKeyUp(object Sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
            case Key.LeftCtrl:
                splitpic.SwapDown(false);
                break;
            case Key.RightCtrl:
                splitpic.SwapDown(false);
                break;
            }
        }

        /// <summary>
        /// Chooses the target from the sender's name: the third character (index 2) goes through
        /// GrapHelpUnitUnit.dVal and the integer goes to GotoD. For a control named "SB4" that
        /// character is "4". Names shorter than three characters would throw on the index.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int I=0;
            I = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            GotoD(I);
        }

        /// <summary>
        /// Lets the split picture recompute its layout whenever its container changes size.
        /// </summary>
        public void SplitPicBoxResize(object Sender, SizeChangedEventArgs e)
        {
            splitpic.resize();
        }

        /// <summary>
        /// Mouse input on the diagram is ignored unless the current node has a time plan. Capturing
        /// the mouse makes the move and up events arrive even if the pointer leaves the image while
        /// a button is held.
        /// </summary>
        public void SplitPicImgMouseDown(object Sender, MouseButtonEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                SplitPicImg.CaptureMouse();
                // Positions are taken relative to the sender and cut to whole pixels; for example
                // 120.7, 45.2 becomes 120, 45.
                splitpic.MouseDown(e.ChangedButton,(int)e.GetPosition((IInputElement)Sender).X, (int)e.GetPosition((IInputElement)Sender).Y );
            }
        }

        /// <summary>
        /// Same time-plan guard as mouse down, so moves over an empty diagram are not forwarded.
        /// </summary>
        public void SplitPicImgMouseMove(object Sender, MouseEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                splitpic.MouseMove((int)e.GetPosition((IInputElement)Sender).X, (int)e.GetPosition((IInputElement)Sender).Y );
            }
        }

        /// <summary>
        /// Forwarded without the time-plan check, so splitpic is told about every leave.
        /// </summary>
        private void SplitPicImgMouseLeave(object sender, MouseEventArgs e)
        {
            splitpic.MouseLeave();
        }

        /// <summary>
        /// The button and position go to splitpic only when a time plan exists, but capture is
        /// released in every case so the image never stays captured.
        /// </summary>
        public void SplitPicImgMouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                splitpic.MouseUp(e.ChangedButton, (int)e.GetPosition((IInputElement)Sender).X, (int)e.GetPosition((IInputElement)Sender).Y);
            }
            SplitPicImg.ReleaseMouseCapture();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared by the Total Split and Minimum Split rows: the MinSplit row is checked with
        /// MinSplitValueValid and any other row with MaxSplitValueValid. The column data is
        /// expected to be a TimingViewModel.
        /// </summary>
        private void SplitValueValid(object sender,SynchroGridValueValidEventArgs e)
        {
            TimingViewModel TimingModel = e.ColumnData as TimingViewModel;
            
            if (e.RowData.FieldName == "MinSplit")
            {
                e.IsValueValid = TimingModel.EventHandler.MinSplitValueValid(e.Value);
            }
            else
            {
                e.IsValueValid = TimingModel.EventHandler.MaxSplitValueValid(e.Value);
            }

            return;
        }

        /// <summary>
        /// Supplies the default for the two split rows by asking the column's view model:
        /// GetMin(true) for MinSplit and GetMin(false) for the other row. If the column is not a
        /// TimingViewModel, DefaultValue is left untouched.
        /// </summary>
        private void GetDefaultSplit(object sender,
                                      SynchroGridGetDefaultEventArgs e)
        {
            TimingViewModel TimingModel = e.ColumnData as TimingViewModel;
           
            if (TimingModel != null)
            {
                e.DefaultValue = TimingModel.GetMin(e.RowData.FieldName == "MinSplit");
            }
        }

        /// <summary>
        /// Used by the read-only result rows (volume-to-capacity, control delay, queue 95th, queue
        /// delay, total delay, stops, approach delay); validity of the shown value is decided by
        /// the view model's ErrorTextValueValid.
        /// </summary>
        private void ErrorTextValueValid(object sender,SynchroGridValueValidEventArgs e)
        {
            TimingViewModel TimingModel = e.ColumnData as TimingViewModel;
            e.IsValueValid = TimingModel.EventHandler.ErrorTextValueValid(e.Value);
        }

        /// <summary>
        /// The entered value is not passed on; validity depends on the view model's check for the
        /// protected phase type alone.
        /// </summary>
        private void ProtPhaseValueValid(object sender,SynchroGridValueValidEventArgs e)
        {
            TimingViewModel TimingModel = e.ColumnData as TimingViewModel;
            e.IsValueValid = TimingModel.EventHandler.PhaseValueValid(SIM_ProtPermPhaseType.SIM_PROTECTED);
        }

        /// <summary>
        /// Same as the protected-phase check but asks about the permitted phase type; e.Value is
        /// likewise not used.
        /// </summary>
        private void PermPhaseValueValid(object sender, SynchroGridValueValidEventArgs e)
        {
            TimingViewModel TimingModel = e.ColumnData as TimingViewModel;
            e.IsValueValid = TimingModel.EventHandler.PhaseValueValid(SIM_ProtPermPhaseType.SIM_PERMITTED);
        }
        
        /// <summary>
        /// Shared by the Detector Phases and Switch Phase rows; the check takes no arguments and
        /// reads its state from the view model.
        /// </summary>
        private void ExtendSwitchPhaseValueValid(object sender,SynchroGridValueValidEventArgs e)
        {
            TimingViewModel TimingModel = e.ColumnData as TimingViewModel;
            e.IsValueValid = TimingModel.EventHandler.ExtendSwitchPhaseValueValid();
        }
        
        /// <summary>
        /// Writes pending grid data when the grid is entered.
        /// </summary>
        private void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        /// <summary>
        /// Rebuilds the grid rows from scratch for the current unit system. Each row gets a field
        /// name, limits and labels, plus a CellUpdateStyle handler that sets whether the cell is
        /// enabled and, for some rows, validation or default-value handlers.
        /// </summary>
        private void SetTimingFormRows()
        {
            SynchroGridRow
                Row;

            string DistanceLabel = string.Empty;
            string FuelUnitsLabel = string.Empty;
            string FuelMovementLabel = string.Empty;

            int RowIndex = 0;

            // Recorded so UpdateData can tell later whether the unit system changed and the rows
            // must be rebuilt.
            bMetric = PropFormProject.ActiveNetwork.mIsMetric;

            // Unit labels are fixed here and baked into the row captions below, so a unit change
            // needs a full row rebuild rather than a refresh.
            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                FuelMovementLabel = "(liters/hour)";
                FuelUnitsLabel = "(l/hr)";
                DistanceLabel = "(m)";
            }
            else
            {
                FuelMovementLabel = "(gallons/hour)";
                FuelUnitsLabel = "(g/hr)";
                DistanceLabel = "(ft)";
            }

            PropertyGrid.Title = "Timing Settings";
            PropertyGrid.Tag = 0;

            // Handlers are detached from the old rows before the collection is emptied, so
            // discarded rows keep no hooks into this form.
            foreach(SynchroGridRow pGridRow in PropertyGrid.Rows)
            {
                pGridRow.ClearEvents();
            }

            PropertyGrid.Rows.Clear();
                        
            SetupGrid(PropertyGrid, true);
            
            // Walks RowLineups from slot 3 to RowCounts[0] - 1; slots 0 to 2 are not turned into
            // rows here. For each slot exactly one entry is added to Rows, including a null when
            // the lineup value has no case below.
            for (RowIndex = 3; RowIndex <= SynConstants.RowCounts[0] - 1; RowIndex++)
            {
                switch (SynConstants.RowLineups[RowIndex])
                {
                    // Read-only value shown in the data colour; the range 0 to 20000 limits the
                    // display.
                    case eTimingRow.rowFutureVol:
                        Row = new NumberSynchroGridRow
                        {
                            FieldName = "FutureVolume",
                            IsReadOnly = true,
                            MinValue = 0,
                            MaxValue = 20000,
                            RowLabel = "Future Volume (vph)",
                            RowTooltip = "Read-only: Combined volume projected for future year",
                            Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                        };

                        Row.CellUpdateStyle += DisableIfLaneGroupIsNull;    
                        break;
                    // The combo takes its choices from the view model's TurnTypeComboValues,
                    // storing Value and showing Name.
                    case eTimingRow.rowTurnType:
                        Row = new ComboSynchroGridRow
                        {
                            FieldName = "TurnType",
                            ValueMember = "Value",
                            DisplayMember = "Name",
                            ItemsSourceField = "TurnTypeComboValues",
                            RowLabel = "Turn Type",
                            RowTooltip = "Editable: Left or Right Turn Treatment",
                        };

                        Row.CellUpdateStyle += DisableIfNotSignalOrProhibTurn;
                        break;
                    // Free text up to 15 characters, so several phase numbers can be entered.
                    // Enablement uses the "And" variant, while Permitted Phases below uses the
                    // "Or" variant.
                    case eTimingRow.rowPhase:
                        Row = new TextSynchroGridRow
                        {
                            FieldName = "ProtectedPhase",
                            MaxLength = 15,
                            RowLabel = "Protected Phases",
                            RowTooltip = "Editable: Enter Protected Phase Number(s) for movement",
                        };

                        Row.CellUpdateStyle += DisableIfNotPhasableAndNotPedApp;
                        
                        Row.CellValueValid += ProtPhaseValueValid;
                        
                        break;
                    case eTimingRow.rowPermPhase:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "PermittedPhase",
                                      MaxLength = 15,
                                      RowLabel = "Permitted Phases",
                                      RowTooltip = "Editable: Enter Permitted Phase Number(s) for movement",
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedApp;

                        Row.CellValueValid += PermPhaseValueValid;
                        
                        break;
                    // Check box whose enablement has its own rule (DisableFlashYellow) instead of
                    // the shared phase rules.
                    case eTimingRow.rowAllowFlashYel:
                        Row = new CheckSynchroGridRow
                                  {
                                      FieldName = "AllowFlashYel",
                                      RowLabel = "Permitted Flashing Yellow",
                                      RowTooltip = "Editable: Check to allow Permitted Flashing Yellow",
                                  };

                        Row.CellUpdateStyle += DisableFlashYellow;

                        break;
                    case eTimingRow.rowExtendPhase:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "ExtendPhase",
                                      MaxLength = 15,
                                      RowLabel = "Detector Phases",
                                      RowTooltip = "Editable: Detector calls and extends these phase(s).",
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedApp;

                        Row.CellValueValid += ExtendSwitchPhaseValueValid;
                        break;
                    // Whole numbers from 0 to 32, using an overridable row; it shares the
                    // extend/switch validator with the Detector Phases row.
                    case eTimingRow.rowSwitchPhase:
                        Row = new OverridableSynchroGridRow
                                  {
                                      FieldName = "SwitchPhase",
                                      MinValue = 0,
                                      MaxValue = 32,
                                      DecimalPlaces = 0,
                                      RowLabel = "Switch Phase",
                                      RowTooltip = "Editable: Alternate phase number to extend.",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedApp;

                        Row.CellValueValid += ExtendSwitchPhaseValueValid;
                        break;
                    // Metric and imperial use different row types: metres get a decimal row with
                    // one place capped by SIM_MAX_DETECTOR_DIST_DM, feet get a whole-number row
                    // capped by SIM_MAX_DETECTOR_DIST_FT.
                    case eTimingRow.rowLeading:
                        if (PropFormProject.ActiveNetwork.mIsMetric)
                        {
                            Row = new DecimalSynchroGridRow
                                      {
                                          FieldName = "Leading",
                                          MinValue = 0,
                                          MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                                          DecimalPlaces = 1,
                                          RowLabel = "Leading Detector (m)",
                                          RowTooltip = "Editable: Leading Advanced Extension Detector to stop bar, in meters",
                                      };
                        }
                        else
                        {
                            Row = new NumberSynchroGridRow
                                      {
                                          FieldName = "Leading",
                                          MinValue = 0,
                                          MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                                          RowLabel = "Leading Detector (ft)",
                                          RowTooltip = "Editable: Leading Advanced Extension Detector to stop bar, in feet",
                                      };
                        }
                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        break;
                    // Trailing is the only detector row that accepts negative values: down to -2
                    // in the metric row and -10 in the feet row.
                    case eTimingRow.rowTrailing:
                        if (PropFormProject.ActiveNetwork.mIsMetric)
                        {
                            Row = new DecimalSynchroGridRow
                                      {
                                          FieldName = "Trailing",
                                          MinValue = -2,
                                          MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                                          DecimalPlaces = 1,
                                          RowLabel = "Trailing Detector (m)",
                                          RowTooltip = "Editable: Trailing of final detector to stop bar (m), queue detectors excluded",
                                      };
                        }
                        else
                        {
                            Row = new NumberSynchroGridRow
                                      {
                                          FieldName = "Trailing",
                                          MinValue = -10,
                                          MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                                          RowLabel = "Trailing Detector (ft)",
                                          RowTooltip = "Editable: Distance of final detector to stop bar (ft), queue detectors excluded",
                                      };
                        }
                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        break;
                    // The only row gated by DisableIfNoPrimeId; it shares validation and default
                    // handling with Minimum Split through the FieldName test in those handlers.
                    case eTimingRow.rowTotSplit:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "TotSplit",
                                      MinValue = 30,
                                      MaxValue = 30000,
                                      DecimalPlaces = 1,
                                      RowLabel = "Total Split (s)",
                                      RowTooltip = "Editable: Sum of Maximum Splits for movement, includes Y+AR (3 to 840 s)",
                                  };

                        Row.CellUpdateStyle += DisableIfNoPrimeId;

                        Row.CellValueValid += SplitValueValid;

                        Row.CellGetDefaultValue += GetDefaultSplit;
                        break;
                    // Gated by the prime-phase rule like the other phase timing rows, but without
                    // its own validator.
                    case eTimingRow.rowMinGreen:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "MinGreen",
                                      MinValue = 10,
                                      MaxValue = 8400,
                                      DecimalPlaces = 1,
                                      RowLabel = "Minimum Initial (s)",
                                      RowTooltip = "Editable: Minimum Initial Green Time, also called Minimum Green Time",
                                  };

                        Row.CellUpdateStyle += DisableIfNoPrimePhase;
                        break;
                    // The MinSplit field name is what makes SplitValueValid use the minimum check
                    // and GetDefaultSplit call GetMin(true).
                    case eTimingRow.rowMinSplit:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "MinSplit",
                                      MinValue = 30,
                                      MaxValue = 8400,
                                      DecimalPlaces = 1,
                                      RowLabel = "Minimum Split (s)",
                                      RowTooltip = "Editable: Minimum Split (min green + Y + AR, or W + FDW + Y + AR) (3 to 840 s)",
                                  };

                        Row.CellUpdateStyle += DisableIfNoPrimePhase;

                        Row.CellValueValid += SplitValueValid;

                        Row.CellGetDefaultValue += GetDefaultSplit;

                        break;
                    // MinValue and MaxValue are ten times the seconds range in the tooltip: 20 and
                    // 100 against 2 to 10 s.
                    case eTimingRow.rowYellow:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "Yellow",
                                      MinValue = 20,
                                      MaxValue = 100,
                                      DecimalPlaces = 1,
                                      RowLabel = "Yellow Time (s)",
                                      RowTooltip = "Editable: Yellow time for phase(s). (2 to 10 s)",
                                  };

                        Row.CellUpdateStyle += DisableIfNoPrimePhase;
                        break;
                    // As with yellow, the limits 0 and 1200 are ten times the 0 to 120 s in the
                    // tooltip.
                    case eTimingRow.rowAllRed:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "AllRed",
                                      MinValue = 0,
                                      MaxValue = 1200,
                                      DecimalPlaces = 1,
                                      RowLabel = "All-Red Time (s)",
                                      RowTooltip = "Editable: All-Red time for phase(s). (0 to 120 s)",
                                  };

                        Row.CellUpdateStyle += DisableIfNoPrimePhase;
                        break;
                    // Limits of -50 and 30 match the tooltip's -5 to +3 s at ten times scale;
                    // negative values are allowed.
                    case eTimingRow.rowLostAdjust:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "LostAdjust",
                                      MinValue = -50,
                                      MaxValue = 30,
                                      DecimalPlaces = 1,
                                      RowLabel = "Lost Time Adjust (s)",
                                      RowTooltip = "Editable: Sum of Startup Lost time less Extension into Yellow time (s). (-5 to +3 s)",
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        break;
                    // The lead/lag rows are enabled or disabled together by DisableIfNoSwap.
                    case eTimingRow.rowLeadLag:
                        Row = new CheckSynchroGridRow
                                  {
                                      FieldName = "LeadLag",
                                      RowLabel = "Lagging Phase?",
                                      RowTooltip = "Editable: Check On to have this phase come after its phase partner.",
                                  };

                        Row.CellUpdateStyle += DisableIfNoSwap;
                        break;

                    case eTimingRow.rowAllowLeadLag:
                        Row = new CheckSynchroGridRow
                                  {
                                      FieldName = "AllowLeadLag",
                                      RowLabel = "Allow Lead/Lag Optimize?",
                                      RowTooltip = "Editable: Check on to allow Synchro to optimize phase order.",
                                  };

                        Row.CellUpdateStyle += DisableIfNoSwap;

                        break;
                    // Choices come from the view model's RecallModeComboValues, using the same
                    // Value/Name binding as Turn Type.
                    case eTimingRow.rowRecall:
                        Row = new ComboSynchroGridRow
                                  {
                                      FieldName = "RecallMode",
                                      ValueMember = "Value",
                                      DisplayMember = "Name",
                                      ItemsSourceField = "RecallModeComboValues",
                                      RowLabel = "Recall Mode",
                                      RowTooltip = "Editable: Determines if the phase will appear every cycle and for how long.",
                                  };

                        Row.CellUpdateStyle += DisableIfNoPrimePhase;
                        break;
                    // Limits depend on units: 20 to 120 for km/h and 10 to 75 for mph, both whole
                    // numbers.
                    case eTimingRow.rowSpeed:
                        if (PropFormProject.ActiveNetwork.mIsMetric)
                        {
                            Row = new DecimalSynchroGridRow
                                      {
                                          FieldName = "Speed",
                                          MinValue = 20,
                                          MaxValue = 120,
                                          DecimalPlaces = 0,
                                          RowLabel = "Link Speed (km/h)",
                                          RowTooltip = "Editable: Free flow travel speed for link.",
                                      };
                        }
                        else
                        {
                            Row = new DecimalSynchroGridRow
                                      {
                                          FieldName = "Speed",
                                          MinValue = 10,
                                          MaxValue = 75,
                                          DecimalPlaces = 0,
                                          RowLabel = "Link Speed (mph)",
                                          RowTooltip = "Editable: Free flow travel speed for link.",
                                      };
                        }

                        Row.CellUpdateStyle += DisableIfNotPrimeDirOrNotWayUnsig;
                        break;
                    // Read-only result in the data colour; the min and max only bound the
                    // displayed value.
                    case eTimingRow.rowActGr:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "ActGr",
                                      IsReadOnly = true,
                                      MinValue = 20,
                                      MaxValue = 90,
                                      DecimalPlaces = 1,
                                      RowLabel = "Actuated Effct. Green (s)",
                                      RowTooltip = "Read-only: Actuated Effective Green (adjusted for lost time)",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        break;
                    // Two decimal places because the ratio is shown as a fraction of the cycle.
                    case eTimingRow.rowActGrCyc:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "ActGrCyc",
                                      IsReadOnly = true,
                                      MinValue = 20,
                                      MaxValue = 90,
                                      DecimalPlaces = 2,
                                      RowLabel = "Actuated g/C Ratio",
                                      RowTooltip = "Read-only: Green to Cycle Ratio, using actuated green times",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        
                        break;
                    // A text row rather than a number row so the view model can show text values,
                    // which ErrorTextValueValid then checks.
                    case eTimingRow.rowActVolCap:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "ActVolCap",
                                      IsReadOnly = true,
                                      RowLabel = "Volume to Capacity Ratio",
                                      RowTooltip = "Read-only: Volume to Capacity Ratio, using actuated green times",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableActVolCap;

                        Row.CellValueValid += ErrorTextValueValid;
                        break;
                    // Control delay and level of service share one enable rule, DisablePDelayPLos.
                    case eTimingRow.rowPDelay:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "PDelay",
                                      IsReadOnly = true,
                                      RowLabel = "Control Delay (s)",
                                      RowTooltip = "Read-only: Control or Signal Delay calculated using Percentile Delay Method",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisablePDelayPLos;

                        Row.CellValueValid += ErrorTextValueValid;
                        break;
                    case eTimingRow.rowPLOS:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "PLOS",
                                      IsReadOnly = true,
                                      RowLabel = "Level of Service",
                                      RowTooltip = "Read-only: Level of Service for Lane Group (A to F)",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisablePDelayPLos;
                        break;
                    // The caption and tooltip carry the unit label chosen above, for example "Fuel
                    // Used (l/hr)" on a metric network.
                    case eTimingRow.rowFuel:
                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "Fuel",
                                      IsReadOnly = true,
                                      MinValue = 0,
                                      MaxValue = 300,
                                      DecimalPlaces = 0,
                                      RowLabel = "Fuel Used " + FuelUnitsLabel,
                                      RowTooltip = "Read-only: Fuel Used " + FuelMovementLabel,
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        break;
                    // Caption and tooltip take the distance label, "(m)" or "(ft)".
                    case eTimingRow.rowQueue50:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "Queue50",
                                      IsReadOnly = true,
                                      RowLabel = "Queue Length 50th " + DistanceLabel,
                                      RowTooltip = "Read-only: Queue Length 50th Percentile " + DistanceLabel,
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        break;
                    // Unlike the 50th percentile row it has its own enable rule and the error-text
                    // validator.
                    case eTimingRow.rowQueue95:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "Queue95",
                                      IsReadOnly = true,
                                      RowLabel = "Queue Length 95th " + DistanceLabel,
                                      RowTooltip = "Read-only: Queue Length 95th Percentile " + DistanceLabel,
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableQueue95;

                        Row.CellValueValid += ErrorTextValueValid;
                        break;
                    case eTimingRow.rowBlockDelay:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "BlockDelay",
                                      IsReadOnly = true,
                                      RowLabel = "Queue Delay (s)",
                                      RowTooltip = "Read-only: Queue Delay, additional delay in sec/vehicles caused by queue interactions",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;

                        Row.CellValueValid += ErrorTextValueValid;
                        break;
                    case eTimingRow.rowTotalDelay:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "TotalDelay",
                                      IsReadOnly = true,
                                      RowLabel = "Total Delay (s)",
                                      RowTooltip = "Read-only: Total of Control and Queue Delay.",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;

                        Row.CellValueValid += ErrorTextValueValid;
                        break;
                    case eTimingRow.rowStop:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "Stop",
                                      IsReadOnly = true,
                                      RowLabel = "Stops (vph)",
                                      RowTooltip = "Read-only: Number of stops in vehicle/hour",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;

                        Row.CellValueValid += ErrorTextValueValid;
                        break;
                    // Read-only count shown as a whole number, limited to 0 to 300.
                    case eTimingRow.rowDilemma:

                        Row = new DecimalSynchroGridRow
                                  {
                                      FieldName = "Dilemma",
                                      IsReadOnly = true,
                                      MinValue = 0,
                                      MaxValue = 300,
                                      DecimalPlaces = 0,
                                      RowLabel = "Dilemma Vehicles (#/hr)",
                                      RowTooltip = "Read-only: Number of vehicles per hour in yellow dilemma zone.",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableIfNotPhasableOrPedAppOrNoLanes;
                        break;
                    case eTimingRow.rowAppDelay:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "AppDelay",
                                      IsReadOnly = true,
                                      RowLabel = "Approach Delay (s)",
                                      RowTooltip = "Read-only: Average delay per vehicle for approach.",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableAppDelay;

                        Row.CellValueValid += ErrorTextValueValid;
                        break;
                    // Text limited to 5 characters, with its own enable rule separate from
                    // approach delay.
                    case eTimingRow.rowAppLOS:
                        Row = new TextSynchroGridRow
                                  {
                                      FieldName = "AppLOS",
                                      IsReadOnly = true,
                                      MaxLength = 5,
                                      RowLabel = "Approach LOS",
                                      RowTooltip = "Read-only: Level of Service for approach.",
                                      Foreground = (Resources["SynchroDataBlueColor"] as Brush),
                                  };

                        Row.CellUpdateStyle += DisableAppLos;
                        break;
                    // Slots with no matching case add a null entry.
                    default:
                        Row = null;
                        break;
                }

                PropertyGrid.Rows.Add(Row);
            }
        }
        
        /// <summary>
        /// Like every handler below, this takes the column's TimingViewModel and stores its
        /// EventHandler result in e.IsEnabled, so a true result enables the cell despite the
        /// "Disable" in the name.
        /// </summary>
        protected void DisableIfSignalOrNotPrimeDir(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfSignalOrNotPrimeDir();
        }

        protected void DisableIfSignalOrNotPrimeDirNotCircle(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfSignalOrNotPrimeDirNotCircle();
        }

        protected void DisableIfSignalOrNotPrimeDirCircle(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfSignalOrNotPrimeDirCircle();
        }

        /// <summary>
        /// Decides whether the Turn Type cell is enabled.
        /// </summary>
        protected void DisableIfNotSignalOrProhibTurn(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNotSignalOrProhibTurn();
        }

        /// <summary>
        /// Enable rule for the Permitted Phases, Detector Phases and Switch Phase rows.
        /// </summary>
        protected void DisableIfNotPhasableOrPedApp(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNotPhasableOrPedApp();
        }

        /// <summary>
        /// Enable rule for the volume-to-capacity row alone.
        /// </summary>
        protected void DisableActVolCap(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableActVolCap();
        }

        /// <summary>
        /// Enable rule for the approach delay row.
        /// </summary>
        protected void DisableAppDelay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableAppDelay();
        }

        /// <summary>
        /// Enable rule for the approach level-of-service row.
        /// </summary>
        protected void DisableAppLos(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableAppLos();
        }

        /// <summary>
        /// Enable rule for the 95th percentile queue row.
        /// </summary>
        protected void DisableQueue95(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableQueue95();
        }

        /// <summary>
        /// Shared by the control delay and level-of-service rows.
        /// </summary>
        protected void DisablePDelayPLos(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisablePDelayPLos();
        }

        /// <summary>
        /// The most widely used rule: leading and trailing detector, lost time adjust, actuated
        /// green and g/C, fuel, 50th queue, queue delay, total delay, stops and dilemma vehicles.
        /// </summary>
        protected void DisableIfNotPhasableOrPedAppOrNoLanes(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNotPhasableOrPedAppOrNoLanes();
        }

        /// <summary>
        /// Used only by the Protected Phases row.
        /// </summary>
        protected void DisableIfNotPhasableAndNotPedApp(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNotPhasableAndNotPedApp();
        }

        /// <summary>
        /// Enable rule for the permitted flashing yellow check box.
        /// </summary>
        protected void DisableFlashYellow(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableFlashYellow();
        }

        /// <summary>
        /// Shared by minimum initial, minimum split, yellow, all-red and recall mode.
        /// </summary>
        protected void DisableIfNoPrimePhase(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNoPrimePhase();
        }

        /// <summary>
        /// Used only by the Total Split row.
        /// </summary>
        protected void DisableIfNoPrimeId(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNoPrimeId();
        }

        /// <summary>
        /// Shared by the two lead/lag check boxes.
        /// </summary>
        protected void DisableIfNoSwap(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNoSwap();
        }

        /// <summary>
        /// Enable rule for the link speed row.
        /// </summary>
        protected void DisableIfNotPrimeDirOrNotWayUnsig(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            TimingViewModel timingData = e.ColumnData as TimingViewModel;
            e.IsEnabled = timingData.EventHandler.DisableIfNotPrimeDirOrNotWayUnsig();
        }

        /// <summary>
        /// Marks this as the timing child window, the same value FormCreate gives
        /// SetupColumnsFormType.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwTiming;
        }

        /// <summary>
        /// Called by the view model after each edit and by UpdateData with null arguments. It
        /// recalculates natural cycles and then the network measures for this node, redraws or
        /// clears the split picture depending on whether the node is a signal, refreshes the node
        /// editor and each column's delays, and finally runs the integrity check for the whole
        /// active network.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            // The node is fetched before the id is checked; the time plan is read only for ids
            // above 0.
            CoreNode tmpNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            // Clears the form's error flag before this round of recalculation.
            PropFormError = false;

            if (PropFormNodeId > 0)
            {
                mTimingWndSTimePlan = (SynTimePlan)tmpNode.GetTimePlan();
            }

            // Both calculations run before any repainting, so the diagram, captions and delays
            // drawn below use the updated results.
            PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);

            // Signals get their plan drawn and the warning captions updated; painting errors are
            // passed to CommonExceptions with this method as the source instead of leaving the
            // handler.
            if (tmpNode is SynSignal)
            {
                try
                {
                    splitpic.SetTimePlan(mTimingWndSTimePlan);
                    splitpic.PaintSplitPic(mTimingWndSTimePlan, true, false, false);
                    UpdateShowCaptions(tmpNode as SynSignal);
                }
                catch (Exception e1)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e1.Message, "SynTimingFrm.DataChanged", TExceptionLevel.elError, "Main");
                }
            }
            else
            {
                // Non-signal nodes get an empty diagram, and the main frame's coordinate display
                // is cleared.
                try
                {
                    splitpic.SetTimePlan(null);
                    splitpic.PaintSplitPic(null, true, false, false);
                    SynMainFrmModel.frmSynchroMain.DoClearCoords();
                }
                catch (Exception E)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "SynTimingFrm.DataChanged", TExceptionLevel.elError, "Main");
                }
            }
             
            // The node editor is refreshed only in the node-level view, where it is visible.
            if (nodewnd.Visibility == Visibility.Visible)
            {
                nodewnd.SetLocalI(PropFormNodeId);
                nodewnd.UpdateData();
            }

            // Each column's delay values are refreshed after the network calculation so the grid
            // shows current results.
            foreach (PropFormViewModel _item in PropertyFormViewModel.ItemsSource)
            {
                ((TimingViewModel)_item).UpdateDelays();
            }

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }


        /// <summary>
        /// Reloads the form for PropFormNodeId: columns are rebuilt for that node, rows only if the
        /// unit system changed, and then DataChanged recalculates before the grid is rebound and
        /// refreshed.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                PropertyFormViewModel.SetupColumns(PropFormProject.ActiveNetwork.NetNode(PropFormNodeId));

                // Rows carry unit-specific labels and limits, so switching between metric and
                // imperial needs SetTimingFormRows again; otherwise the existing rows are kept.
                if (bMetric != PropFormProject.ActiveNetwork.mIsMetric)
                {
                    SetTimingFormRows();
                }
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "SynTimingFrm.UpdateData", TExceptionLevel.elError, "Main");
            }
           
            DataChanged(this, null);

            // The grid is bound again after DataChanged so it shows the freshly built columns and
            // groups.
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;

            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();

            // Restores the active cell only when the grid has focus, so a refresh does not move
            // the cell the user is not working in.
            if (PropertyGrid.IsFocused)
            {
                SetActiveCellToCurrent(false);
            }
        }

        /// <summary>
        /// Gathers three warning flags for the signal and hands them to the main frame: invalid de
        /// facto lane counts, phase splits that are too short, and phase conflicts. Lane group
        /// checks read the node at PropFormNodeId, while the too-short check uses the aNode
        /// argument.
        /// </summary>
        public void UpdateShowCaptions(SynSignal aNode)
        {
            bool phaseConflicts = false;
            bool invalidPhasingDefactoLanes = false;
            bool phasingSolutionLost = false;
            bool tooShort;

            // Returns true if any phase from 1 to MAX_PHASE breaks a split rule: minimum split
            // above maximum split, minimum green plus yellow plus all-red above minimum split, or,
            // for a pedestrian phase, walk plus flashing don't walk plus yellow plus all-red above
            // minimum split. For example, green 4, yellow 3.5 and all-red 1 add to 8.5, which
            // exceeds a minimum split of 8.
            bool GetTooShort(SynSignal aNode)
            {
                bool result = false;
                int j;

                result = false;
                for (j = 1; j <= SynConstants.MAX_PHASE; j++)
                {
                    CorePhase aPhs = aNode.GetTimePlan().GetCPhaseObject(j);
                    // Phase slots with no phase object are skipped.
                    if (aPhs != null)
                    {
                        if (aPhs.fminSplit > aPhs.fmaxSplit)
                            result = true;
                        if ((aPhs.mPhaseMinGreen + aPhs.mPhaseYellowTime + aPhs.mPhaseAllRedtime) > aPhs.fminSplit)
                            result = true;
                        if (aPhs.mIsPedestrianPhase)
                        {
                            if ((aPhs.mWalkTime + aPhs.mFlashDontWalkTime + aPhs.mPhaseYellowTime + aPhs.mPhaseAllRedtime) > aPhs.fminSplit)
                                result = true;
                        }
                    }
                }
                return result;
            }

            // Approaches are numbered from 1 to MAX_APPR; empty slots are skipped.
            for (int i = 1; i <= SynConstants.MAX_APPR; i++)
            {
                CoreNode aNode1 = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
                if (aNode1.mApproachs[i] != null)
                {
                    // Steps through each movement from U-turn to the second right turn, relying on
                    // the enum values being in that order.
                    for (DirectionEnum D = DirectionEnum.LN_U_TURN; D <= DirectionEnum.LN_RIGHT_TURN_2; D++)
                    {
                        SynLaneGroup aLaneGroup = aNode1.GetLG(i, D) as SynLaneGroup;
                        if (aLaneGroup != null)
                        {
                            // Once a conflict is found the check is not repeated, and it runs only
                            // for movements the approach reports as phaseable.
                            if ((!phaseConflicts) && (aNode1.mApproachs[i].IsPhaseable(D)))
                            {
                                // Checks both the protected and permitted rows of
                                // mControlPhaseIds, four phase slots each; only positive ids count
                                // as assigned.
                                for (SIM_ProtPermPhaseType j = SIM_ProtPermPhaseType.SIM_PROTECTED; j <= SIM_ProtPermPhaseType.SIM_PERMITTED; j++)
                                {
                                    for (int k = 0; k <= 3; k++)
                                    {
                                        // The || short-circuit stops further PhaseConflicts calls
                                        // once a conflict is found within this lane group.
                                        if (aLaneGroup.laneGroupScenario.mControlPhaseIds[(int)j, k] > 0)
                                            phaseConflicts = phaseConflicts ||
                                                              (aNode1 as SynSignal).PhaseConflicts(aLaneGroup.laneGroupScenario.mControlPhaseIds[(int)j, k], j, i, D);
                                    }
                                }
                            }
                            // The de facto lane check runs only for lane groups carrying volume,
                            // and it may also set phasingSolutionLost and phaseConflicts through
                            // its ref parameters.
                            if (aLaneGroup.laneGroupScenario.mLGTotalVolume > 0)
                            {
                                int laneGroupLaneCount = aLaneGroup.CheckForDefactoLane(ref phasingSolutionLost, ref phaseConflicts);

                                // A count below 0 or at 100 and above is treated as an invalid de
                                // facto lane result; for example -1 or 100 set the flag, while 0
                                // to 99 do not.
                                if (laneGroupLaneCount < 0 || laneGroupLaneCount >= 100)
                                {
                                    invalidPhasingDefactoLanes = true;
                                }
                            }
                        }
                    }

                }
            }

            SynMainFrmModel.frmSynchroMain.DoShowcapMin(invalidPhasingDefactoLanes, GetTooShort(aNode), phaseConflicts);
        }

        /// <summary>
        /// Ctrl press starts the split picture swap mode, F9 moves focus between the grid and the
        /// node editor, and Enter either saves (with Ctrl) or is forwarded as Tab. Other keys are
        /// forwarded unchanged.
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
           
            Key NewKey = e.Key;

            switch (e.Key)
            {
                case Key.LeftCtrl:
                    splitpic.SwapDown(true);
                    break;
                case Key.RightCtrl:
                    splitpic.SwapDown(true);
                    break;
                // From the grid, F9 moves to the node editor's property sheet only if the editor
                // is visible; from anywhere else it focuses the grid.
                case Key.F9:
                    if (PropertyGrid.IsFocused)
                    {
                        if (nodewnd.Visibility == Visibility.Visible)
                        {
                            nodewnd.GetPropSheet().Focus();
                        }
                    }
                    else
                    {
                        PropertyGrid.Focus();
                    }
                    break;
                case Key.Return:
                    // Ctrl+Enter saves and marks the event handled, returning before the base
                    // handler sees it.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        SaveData();
                        e.Handled = true;
                        return;
                    }
                    // A plain Enter reaches the base handler as Tab, so it moves to the next cell
                    // instead of confirming.
                    NewKey = Key.Tab;
                    break;
            }

            // A new event is built with the original device, source and timestamp but the possibly
            // replaced key.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, NewKey));
        }

        public void FormResize(object Sender)
        {
        }

        /// <summary>
        /// Nothing is saved while no node is selected (id 0, as FormCreate sets it). The grid is
        /// saved first, then the node editor if it is showing.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0)
                return;

            base.SaveData();

            if (nodewnd.Visibility == Visibility.Visible)
            {
                nodewnd.SaveData();
            }
        }
        
        /// <summary>
        /// Switches between the approach view and the node-level view before passing the selection
        /// to the base form. The left margin is 10 in the approach view and 0 in the node view, and
        /// the other margins are kept.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string Result = string.Empty;
            
            if (approach_id > 0)
            {
                // Hide the node section because we are going to the approach section.
                nodewnd.Visibility = Visibility.Collapsed;
                SplitPicBox.Visibility = Visibility.Collapsed;
                PropertyGrid.Margin = new Thickness(10, PropertyGrid.Margin.Top, PropertyGrid.Margin.Right, PropertyGrid.Margin.Bottom);
            }
            else
            {
                // In the node-level view the split picture and node editor are shown again and the
                // grid sits flush left.
                SplitPicBox.Visibility = Visibility.Visible;
                nodewnd.Visibility = Visibility.Visible;
                PropertyGrid.Margin = new Thickness(0, PropertyGrid.Margin.Top, PropertyGrid.Margin.Right, PropertyGrid.Margin.Bottom);
            }
            // The base form receives the ids after visibility is set, so later saves and refreshes
            // see the right editor state.
            base.SetNodeApproachProject(node_id, approach_id, project);

            // Result is never changed, so callers always get an empty string.
            return Result;
        }
        #endregion        
    }
}
