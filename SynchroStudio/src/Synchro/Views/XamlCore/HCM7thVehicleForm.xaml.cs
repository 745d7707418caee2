/*
 * Drives the HCM 7th vehicle property grid for a signalized node or one of its approaches. It
 * hosts a node-level sub-form and a split picture, and after each edit it recomputes the node and
 * refreshes both. FormCreate must run first: it builds the grid, inserts the unit-dependent lane
 * width and total approach width rows, and creates the split picture that later handlers use. Each
 * edit reaches DataChanged, which reruns the network cycle and MOE calculations and the HCM 7th
 * computation, then repaints the split picture and the status captions. UpdateData rebuilds the
 * unit rows when the network's metric setting has changed, then calls DataChanged and rebinds the
 * grid. The default-value handlers either supply a value or write a recomputed value into the
 * model and refresh the form.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudio.Synchro.Views.HCM2010;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V11.Core;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioCore.Common.SupportClasses;
using System.Xml.Linq;
using DevExpress.XtraPrinting;
using SynchroStudio.Common.UI;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public partial class HCM7thVehicleForm : PropertyForm
    {
        public HCM7thVehicleForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unit setting captured the last time the unit rows were built; UpdateData compares it
        /// with the network's mIsMetric to decide whether those rows must be rebuilt.
        /// </summary>
        internal bool bMetric;
        /// <summary>
        /// Created at the end of FormCreate; the mouse, resize and Ctrl key handlers all call into
        /// it, so they depend on FormCreate having run.
        /// </summary>
        internal TSplitPic mHCM7thSplitPic;
        /// <summary>
        /// Top-level grid row whose InnerRows receive the lane width row at
        /// HCM7thRowLaneWidthInnerIndex.
        /// </summary>
        public const int HCM7thRowIdealIndex = 15;
        public const int HCM7thRowLaneWidthInnerIndex = 3;
        /// <summary>
        /// Index used only for the first insertion of the total approach width row; later rebuilds
        /// find the row's current position with IndexOf on _approachWidthRow instead.
        /// </summary>
        public const int HCM7thRowApproachWidthIndex = 17;
        public const int VC_RATIO_ROW_INDEX = 26;
        public const int DELAY_ROW_INDEX = 27;
        public const int LOS_ROW_INDEX = 28;
        /// <summary>
        /// Reference to the inserted approach width row, kept so UpdateData can locate and replace
        /// it when the units change.
        /// </summary>
        private SynchroGridRow _approachWidthRow;
        /// <summary>
        /// Cached on the first SetHCM7thFormRows call and reused afterwards, so the lane width row
        /// is always added to and removed from the same parent row.
        /// </summary>
        private SynchroGridRow _idealRow;
        /// <summary>
        /// Node-level sub-form placed in ChildFormContainer. DataChanged, SaveData and the F9 key
        /// handling all act on it only while it is visible.
        /// </summary>
        public HCM7thVehicleNodeForm mHCM7thVehicleNodeForm;

        /// <summary>
        /// Builds the view model, the node sub-form and the grid rows, then resets the node id and
        /// creates the split picture bound to the active network.
        /// </summary>
        public void FormCreate(Object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            // DataChanged is passed in as the change callback, so every edit made through this
            // view model triggers the full recomputation.
            PropertyFormViewModel =
                new SynchroGridPropViewModel<HCM7thVehicleViewModel, PropFormGroupViewModel>(this, DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // Sets the view model's SetupColumnsFormType to eChildWindow.cwLane.
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwLane;

            mHCM7thVehicleNodeForm = new HCM7thVehicleNodeForm();
            mHCM7thVehicleNodeForm.SetOwnerForm(this, ChildFormContainer);
            mHCM7thVehicleNodeForm.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            mHCM7thVehicleNodeForm.Focus();

            SplitPicBox.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

            try
            {
                // SetupGrid must run before SetHCM7thFormRows, which indexes into
                // PropertyGrid.Rows. The statements in between append the five RT_CHANNELIZED
                // codes, in the order none, yield, free, stop, signal, with their names to the
                // ChannelizedValues resource list used by the combo cells.
                SetupGrid(PropertyGrid, true);

                ((ArrayList) Resources["ChannelizedValues"]).Add(new ComboBoxStringItem
                {
                    Value = RT_CHANNELIZED_NONE,
                    Name = RT_CHANNELIZED_NAMES[RT_CHANNELIZED_NONE]
                });
                ((ArrayList) Resources["ChannelizedValues"]).Add(new ComboBoxStringItem
                {
                    Value = RT_CHANNELIZED_YIELD,
                    Name = RT_CHANNELIZED_NAMES[RT_CHANNELIZED_YIELD]
                });
                ((ArrayList) Resources["ChannelizedValues"]).Add(new ComboBoxStringItem
                {
                    Value = RT_CHANNELIZED_FREE,
                    Name = RT_CHANNELIZED_NAMES[RT_CHANNELIZED_FREE]
                });
                ((ArrayList) Resources["ChannelizedValues"]).Add(new ComboBoxStringItem
                {
                    Value = RT_CHANNELIZED_STOP,
                    Name = RT_CHANNELIZED_NAMES[RT_CHANNELIZED_STOP]
                });
                ((ArrayList) Resources["ChannelizedValues"]).Add(new ComboBoxStringItem
                {
                    Value = RT_CHANNELIZED_SIGNAL,
                    Name = RT_CHANNELIZED_NAMES[RT_CHANNELIZED_SIGNAL]
                });
                // Inserts the lane width and total approach width rows, which depend on the
                // network's units, into the grid just built.
                SetHCM7thFormRows(HCM7thRowApproachWidthIndex);
            }
            catch (Exception ex)
            {
                // Any failure while building the grid is reported through CommonExceptions at
                // error level. Execution then continues with the node id reset and the split
                // picture creation.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "HCM7thForm.FormCreate", TExceptionLevel.elError, "Main");
            }

            // With node id 0, DataChanged and SaveData return at once until a real node is
            // assigned.
            PropFormNodeId = 0;
            mHCM7thSplitPic = new TSplitPic(PropFormProject.ActiveNetwork, SplitPicImg);
        }

        /// <summary>
        /// Mouse presses are forwarded only when the node has a time plan. The capture makes later
        /// move and up events reach the image even when the pointer leaves it.
        /// </summary>
        public void SplitPicImgMouseDown(Object Sender, MouseButtonEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                SplitPicImg.CaptureMouse();
                // Coordinates are taken relative to the sender and truncated to whole pixels
                // before being passed on.
                mHCM7thSplitPic.MouseDown(e.ChangedButton, (int) e.GetPosition((IInputElement) Sender).X,
                    (int) e.GetPosition((IInputElement) Sender).Y);
            }
        }

        public void SplitPicImgMouseMove(Object Sender, MouseEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                mHCM7thSplitPic.MouseMove((int) e.GetPosition((IInputElement) Sender).X,
                    (int) e.GetPosition((IInputElement) Sender).Y);
            }
        }

        public void SplitPicImgMouseUp(Object Sender, MouseButtonEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                mHCM7thSplitPic.MouseUp(e.ChangedButton, (int) e.GetPosition((IInputElement) Sender).X,
                    (int) e.GetPosition((IInputElement) Sender).Y);
            }

            // Release runs whether or not a time plan exists, so a capture taken in
            // SplitPicImgMouseDown is always released.
            SplitPicImg.ReleaseMouseCapture();
        }

        /// <summary>
        /// Forwarded without the time plan check that the other mouse handlers apply.
        /// </summary>
        private void SplitPicImgMouseLeave(object sender, MouseEventArgs e)
        {
            mHCM7thSplitPic
                .MouseLeave();
        }

        /// <summary>
        /// Lets the split picture recompute its layout for the new size.
        /// </summary>
        public void SplitPicBoxResize(Object Sender, SizeChangedEventArgs e)
        {
            mHCM7thSplitPic.resize();
        }

        /// <summary>
        /// Entering the grid commits any pending edits through SaveData.
        /// </summary>
        public void PropEnterGrid(Object Sender)
        {
            SaveData();
        }

        /// <summary>
        /// Inserts one lane width row into the ideal row's InnerRows and one total approach width
        /// row into the top-level rows, then wires their style and default handlers.
        /// RemoveHCM7thFormRows undoes exactly these two insertions, so UpdateData calls Remove
        /// then Set with the same index.
        /// </summary>
        public void SetHCM7thFormRows(int approachWidthRowIndex)
        {
            // Recorded here so UpdateData can detect a later unit change.
            bMetric = ((CoreNetwork) PropFormProject.ActiveNetwork).mIsMetric;

            // The ideal row sits at index 15 and the approach width row is inserted at 17, so
            // index 15 still points at the same row on later calls; caching keeps the reference
            // fixed regardless.
            if (_idealRow == null)
            {
                _idealRow = PropertyGrid.Rows[HCM7thRowIdealIndex];
            }

            if (bMetric)
            {
                // Metric variant: one decimal place, so the stored range 24 to 48 shows as 2.4 to
                // 4.8 m, matching the tooltip.
                _idealRow.InnerRows.Insert(HCM7thRowLaneWidthInnerIndex, new DecimalSynchroGridRow
                {
                    FieldName = "LaneWidth",
                    MinValue = 24, // These are x10 (real value is mult by 10, B/C of a x10 multiplier)
                    MaxValue = 48, // These are x10 (real value is mult by 10, B/C of a x10 multiplier)
                    DecimalPlaces = 1,
                    RowLabel = "Lane Width (m)",
                    RowTooltip = "Editable: Average lane width (2.4 m to 4.8 m)"
                });
            }
            else
            {
                // Imperial variant: whole feet from 8 to 16, with no decimal places.
                _idealRow.InnerRows.Insert(HCM7thRowLaneWidthInnerIndex, new DecimalSynchroGridRow()
                {
                    FieldName = "LaneWidth",
                    MinValue = 8,
                    MaxValue = 16,
                    DecimalPlaces = 0,
                    RowLabel = "Lane Width (ft)",
                    RowTooltip = "Editable: Average lane width (8 ft to 16 ft)"
                });
            }

            // The cell is enabled according to DisableIfLaneGroupIsNull, and resetting it to
            // default uses GetDefaultLaneWidth.
            _idealRow.InnerRows[HCM7thRowLaneWidthInnerIndex].CellUpdateStyle += DisableIfLaneGroupIsNull;
            _idealRow.InnerRows[HCM7thRowLaneWidthInnerIndex].CellGetDefaultValue += GetDefaultLaneWidth;

            if (bMetric)
            {
                // Metric range is 0 to 3000 with one decimal place; the imperial row below uses 0
                // to 1000 with none. Both take their text colour from the SynchroDataBlueColor
                // resource.
                PropertyGrid.Rows.Insert(approachWidthRowIndex, new OverridableSynchroGridRow
                {
                    FieldName = "TotalApproachLaneWidth",
                    MinValue = 0,
                    MaxValue = 3000,
                    DecimalPlaces = 1,
                    RowLabel = "Total Approach Width (m)",
                    RowTooltip = "Editable: Total Approach Width",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                });
            }
            else
            {
                PropertyGrid.Rows.Insert(approachWidthRowIndex, new OverridableSynchroGridRow
                {
                    FieldName = "TotalApproachLaneWidth",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 0,
                    RowLabel = "Total Approach Width (ft)",
                    RowTooltip = "Editable: Total Approach Width",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                });
            }

            // Stored so the row can be located by reference after other rows move.
            _approachWidthRow = PropertyGrid.Rows[approachWidthRowIndex];
            // Editability comes from the view model's DisableIfNotPrimeAndNoWorkzone, and
            // resetting to default writes a recomputed width into the approach.
            _approachWidthRow.CellUpdateStyle += DisableIfNotPrimeAndNoWorkzone;
            _approachWidthRow.CellGetDefaultValue += GetDefaultTotalApproachLaneWidthWorkZone;
        }

        /// <summary>
        /// Handlers are cleared before each row is removed, so the detached rows no longer call
        /// into this form. The approach width row goes first, then the inner lane width row.
        /// </summary>
        private void RemoveHCM7thFormRows(int approachWidthRowIndex)
        {
            PropertyGrid.Rows[approachWidthRowIndex].ClearEvents();
            PropertyGrid.Rows.RemoveAt(approachWidthRowIndex);

            _idealRow.InnerRows[HCM7thRowLaneWidthInnerIndex].ClearEvents();
            _idealRow.InnerRows.RemoveAt(HCM7thRowLaneWidthInnerIndex);
        }

        /// <summary>
        /// Each style handler in this group casts the column data to HCM7thVehicleViewModel and
        /// assigns the EventHandler method of the same name straight to IsEnabled. A true result
        /// therefore makes the cell editable, whatever the method name says.
        /// </summary>
        protected void DisableIfProhibTurnType(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfProhibTurnType();
        }

        protected void DisableIfProtOrSplitTurnTypeAndNotLeft(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfProtOrSplitTurnTypeAndNotLeft();
        }

        protected void DisableIfCAVInUse(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfCAVInUse();
        }

        protected void DisableIdealIfCAVInUse(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIdealIfCAVInUse();
        }

        protected void EnableBaseSatIfCAVInUse(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.EnableBaseSatIfCAVInUse();
        }

        protected void EnableIfCAVProtectedLeft(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.EnableIfCAVProtectedLeft();
        }

        protected void EnableIfCAVPermittedLeft(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.EnableIfCAVPermittedLeft();
        }

        protected void DisableIfNotPhaseable(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPhaseable();
        }

        protected void DisableIfNoPrimePhase(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoPrimePhase();
        }

        protected void DisableIfNoPhase(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoPhase();
        }

        protected void DisableIfNotPedestrianPhase(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPedestrianPhase();
        }

        protected void DisableIfNoMovementIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoMovementIndex();
        }

        protected void DisableIfNotPedestrianPhaseAndMovementIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPedestrianPhaseAndMovementIndex();
        }

        protected void DisableIfZeroLanesOrUTurn(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfZeroLanesOrUTurn();
        }

        protected void DisableIfZeroOrOneLanes(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfZeroOrOneLanes();
        }

        protected void DisableIfNotRightmostDirection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotRightmostDirection();
        }

        /// <summary>
        /// Attached to the total approach width row in SetHCM7thFormRows.
        /// </summary>
        protected void DisableIfNotPrimeAndNoWorkzone(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPrimeAndNoWorkzone();
        }

        protected void DisableIfNotRightDirectionAndWorkzone(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotRightDirectionAndWorkzone();
        }

        protected void DisableIfNotUnsigVolumeApplicable(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotUnsigVolumeApplicable();
        }

        protected void DisableIfNotUnsigVolumeApplicableAndChooseToInclude(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotUnsigVolumeApplicableAndChooseToInclude();
        }

        protected void DisableIfUnsigVolumeApplicableAndNoMovementIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfUnsigVolumeApplicableAndNoMovementIndex();
        }

        protected void DisableIfNotUnsigAndMovementIndexAndChooseToInclude(object sender,
            SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotUnsigAndMovementIndexAndChooseToInclude();
        }

        protected void DisableIfNotPrimeAndNoMovementIndex(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPrimeAndNoMovementIndex();
        }

        /// <summary>
        /// Selects the whole text of the clicked TextBox, so typing replaces the old value.
        /// </summary>
        public void EditsMouseDown(Object Sender, MouseButtonEventArgs e)
        {
            ((TextBox)Sender).SelectionStart = 0;
            ((TextBox)Sender).SelectionLength = ((TextBox)Sender).Text.Length;
        }

        /// <summary>
        /// Releasing either Ctrl key calls SwapDown(false), the counterpart of SwapDown(true) in
        /// FormKeyDown.
        /// </summary>
        public override void FormKeyUp(object Sender, KeyEventArgs e)
        {
            Key key = e.Key;
            switch (key)
            {
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    mHCM7thSplitPic.SwapDown(false);
                    break;
            }
        }

        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            int Index = 0;
            // Takes the third character of the sender's Name, passes it through dVal and goes to
            // the resulting index with GotoD. The Name must therefore have at least three
            // characters.
            Index = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            GotoD(Index);
        }

        /// <summary>
        /// Closing the form switches the main window back to the map view.
        /// </summary>
        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Opens the HCM 7th pedestrian form in the main window.
        /// </summary>
        public void PedsSpeedButtonClick(Object Sender)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thPedForm);
        }

        /// <summary>
        /// Opens the HCM 7th bicycle form in the main window.
        /// </summary>
        public void mBicycleModeSpeedButtonClick(Object Sender)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thBicycleForm);
        }

        /// <summary>
        /// Routes a tab change to the pedestrian or bicycle form according to which tab raised it;
        /// any other sender does nothing.
        /// </summary>
        public void HCM7thModeTabControlChange(Object sender, RoutedEventArgs e)
        {
            if (sender == PedestrianModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thPedForm);
            }
            else if (sender == BicycleModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thBicycleForm);
            }
        }

        /// <summary>
        /// Both mode tabs are unchecked each time this handler fires, so neither shows as selected
        /// on this vehicle form.
        /// </summary>
        public void FormShow(Object Sender, DependencyPropertyChangedEventArgs e)
        {
            BicycleModeTab.IsChecked = false;
            PedestrianModeTab.IsChecked = false;
        }


        /// <summary>
        /// An approach id above 0 hides the node sub-form and the split picture; otherwise both are
        /// shown. The method always returns an empty string, whatever the base returns.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result = string.Empty;

            if (approach_id > 0) // this is now an approach form
            {
                mHCM7thVehicleNodeForm.Visibility = Visibility.Collapsed;
                SplitPicBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                SplitPicBox.Visibility =
                    Visibility.Visible;
                mHCM7thVehicleNodeForm.Visibility = Visibility.Visible;
            }

            // Visibility is set before the base call. DataChanged and SaveData read the sub-form's
            // Visibility to decide whether to refresh or save it.
            base.SetNodeApproachProject(node_id, approach_id, project);

            return result;
        }

        /// <summary>
        /// Recomputes the whole node after any edit. It preserves each approach's shared-lane
        /// approval flag across the network recalculation, runs the HCM 7th computation, repaints
        /// the split picture, then refreshes captions, the integrity check and the work zone
        /// combos.
        /// </summary>
        public override void DataChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CoreNode vNode;
            SynTimePlan vTP;
            int vLoop;
            String warnmsg;
            // Sized 10 so approach ids 1 to 9 index it directly; slot 0 is unused.
            bool[] f_app_override_flag = new bool[10];

            // Nothing to compute before a node is assigned.
            if (PropFormNodeId == 0)
            {
                return;
            }

            vNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);

            // Only signalized nodes are handled; other node types return unchanged.
            if (!(vNode is SynSignal))
            {
                return;
            }

            // The time plan is captured before the recalculations and is later passed to the split
            // picture.
            vTP = (SynTimePlan)vNode.GetTimePlan();

            PropFormError = false;

            // Saves mHCM7thFlagUserApprovedThruOnSharedLR for each existing approach, so the loop
            // after the two Calc calls can restore it to its earlier value.
            for (vLoop = 1; vLoop <= 9; ++vLoop)
            {
                if (vNode.mApproachs[vLoop] != null)
                {
                    f_app_override_flag[vLoop] =
                        vNode.mApproachs[vLoop].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR;
                }
            }

            // Natural cycles are calculated before MOEs for this node.
            PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);

            // RESET OVERRIDES
            for (vLoop = 1; vLoop <= 9; ++vLoop)
            {
                if (vNode.mApproachs[vLoop] != null)
                {
                    vNode.mApproachs[vLoop].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR =
                        f_app_override_flag[vLoop];
                }
            }

            try
            {
                // Copied into a local because PerformHCM7thComputation takes it by ref; vNode is
                // reassigned afterwards in case the call replaced the object.
                SynSignal node = (SynSignal)vNode;
                warnmsg = SynchroStudio.Synchro.Models.HCMSignalizedComputation.PerformHCM7thComputation(ref node, true);
                vNode = node;
                // A non-empty warning switches to the map view and throws. The catch below logs
                // it, and the split picture repaint is skipped.
                if (warnmsg != string.Empty)
                {
                    SynMainFrmModel.frmSynchroMain.OpenMapView();
                    throw new Exception(warnmsg);
                }

                // Repaints the split picture from the time plan captured at the start.
                mHCM7thSplitPic.SetTimePlan(vTP);
                mHCM7thSplitPic.PaintSplitPic(vTP, true, false, false);
            }
            catch (Exception ex)
            {
                // Errors are logged under HCM7TH_TYP and not rethrown, so the caption and
                // integrity updates below still run.
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, ex.Message);
            }

            // The node sub-form is refreshed only while it is visible, that is, on the node form
            // rather than an approach form.
            if (mHCM7thVehicleNodeForm.Visibility == Visibility.Visible)
            {
                mHCM7thVehicleNodeForm.SetLocalI(PropFormNodeId);
                mHCM7thVehicleNodeForm.UpdateData();
            }

            // Recomputes the capacity, split-length and conflict flags shown in the main window.
            UpdateShowCaptions(vNode as SynSignal);

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);

            // Each column refreshes its work zone lane combo values after the recomputation.
            foreach (HCM7thVehicleViewModel item in PropertyFormViewModel.ItemsSource)
            {
                item.UpdateLanesOpenDuringWorkzoneComboValues();
            }
        }

        /// <summary>
        /// Refreshes the grid for the current node. It rebuilds the unit rows if the units changed,
        /// rebuilds the columns, runs DataChanged, rebinds the sources and reapplies cell styles.
        /// </summary>
        public override void UpdateData()
        {
            CoreNode vNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);

            if (!(vNode is SynSignal))
            {
                return;
            }

            try
            {
                // When the units have changed since the rows were built, both unit rows are
                // replaced at the approach width row's current position, so the new rows get the
                // matching range, label and decimal places.
                if (bMetric != ((CoreNetwork)PropFormProject.ActiveNetwork)
                        .mIsMetric) //important update if method is changed
                {
                    int row_idx = PropertyGrid.Rows.IndexOf(_approachWidthRow);
                    RemoveHCM7thFormRows(row_idx);
                    SetHCM7thFormRows(row_idx);
                }

                // Columns are rebuilt from the node.
                PropertyFormViewModel.SetupColumns(vNode);

                // The mode tabs are shown only on the node form, that is, when the approach id is
                // 0.
                if (this.PropFormApproachId == 0) //Only show tabs when on node form.
                {
                    HCM7thModeTabControl.Visibility = Visibility.Visible;
                }
                else
                {
                    HCM7thModeTabControl.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "HCM7thVehicleForm.UpdateData", TExceptionLevel.elError, "Main");
            }

            // Runs even when the block above failed. Passing null event arguments runs the full
            // recomputation before the grid is rebound.
            DataChanged(this, null);

            // Rebinding after the recomputation shows the new results. RefreshCellStyles reruns
            // the enable handlers, which depend on the recomputed state.
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();
            // The active cell is reset only when the grid has focus.
            if (PropertyGrid.IsFocused)
            {
                SetActiveCellToCurrent(false);
            }
        }

        /// <summary>
        /// Computes three status flags for the signal and passes them to DoShowcapMin in the order:
        /// capacity exceeded, split too short, phase conflict.
        /// </summary>
        public void UpdateShowCaptions(SynSignal aNode)
        {
            // Compares IntVolumeN with IntCapacityN at first index 1 for entries 1 to 18. A single
            // volume above its capacity makes the result true; there is no early exit.
            bool GetCapExceeded(SynSignal GetCapExceeded_aNode)
            {
                bool result = false;
                int vLoop;
                for (vLoop = 1; vLoop <= 18; ++vLoop)
                {
                    if (GetCapExceeded_aNode.mHCM7th.IntVolumeN[1, vLoop] >
                        GetCapExceeded_aNode.mHCM7th.IntCapacityN[1, vLoop])
                    {
                        result = true;
                    }
                }

                return result;
            }


            // Checks phases 1 to 32 of the time plan, skipping null ones. A phase flags too short
            // when its min split exceeds its max split, when min green plus yellow plus all-red
            // exceeds the min split (for example 5 + 4 + 1 = 10 > 9), or when it is a pedestrian
            // phase and walk plus flashing don't walk plus yellow plus all-red exceeds the min
            // split.
            bool GetTooShort(SynSignal GetTooShort_aNode)
            {
                bool result = false;
                CorePhase vPtr;
                int vLoop;

                for (vLoop = 1; vLoop <= 32; ++vLoop)
                {
                    vPtr = GetTooShort_aNode.GetTimePlan().GetCPhaseObject(vLoop);
                    if (vPtr != null)
                    {
                        if (vPtr.fminSplit > vPtr.fmaxSplit)
                        {
                            result = true;
                        }

                        if (vPtr.mPhaseMinGreen + vPtr.mPhaseYellowTime + vPtr.mPhaseAllRedtime > vPtr.fminSplit)
                        {
                            result = true;
                        }

                        if (vPtr.mIsPedestrianPhase && vPtr.mWalkTime + vPtr.mFlashDontWalkTime + vPtr.mPhaseYellowTime +
                            vPtr.mPhaseAllRedtime > vPtr.fminSplit)
                        {
                            result = true;
                        }
                    }
                }

                return result;
            }

            // For every existing lane group on approaches 1 to 9, from U-turn through right turn,
            // on a phaseable direction, it tests each nonzero protected and permitted control
            // phase id (up to 4 per type) with PhaseConflicts. Once a conflict is found, the
            // !result test skips all remaining lane groups.
            bool GetIsConflict(SynSignal GetIsConflict_aNode)
            {
                bool result = false;
                SynLaneGroup vtpLG;
                DirectionEnum vIDir = default;
                SIM_ProtPermPhaseType vIP = default;
                int iphs = 0;

                result = false;

                for (int vLoop = 1; vLoop <= 9; ++vLoop)
                {
                    if (GetIsConflict_aNode.mApproachs[vLoop] != null)
                    {
                        for (vIDir = DirectionEnum.LN_U_TURN; (byte)vIDir <= (byte)DirectionEnum.LN_RIGHT_TURN; ++vIDir)
                        {
                            vtpLG = (SynLaneGroup)GetIsConflict_aNode.GetLG(vLoop, vIDir);

                            if (vtpLG != null)
                            {
                                if (!result && GetIsConflict_aNode.mApproachs[vLoop].IsPhaseable(vIDir))
                                {
                                    for (vIP = SIM_ProtPermPhaseType.SIM_PROTECTED; vIP <= SIM_ProtPermPhaseType.SIM_PERMITTED;
                                        ++vIP)
                                    {
                                        for (iphs = 0; iphs <= 3; ++iphs)
                                        {
                                            if (vtpLG.laneGroupScenario.mControlPhaseIds[(byte)vIP, iphs] > 0)
                                            {
                                                result = result || GetIsConflict_aNode.PhaseConflicts(
                                                             vtpLG.laneGroupScenario.mControlPhaseIds[(byte)vIP, iphs],
                                                             vIP, vLoop, vIDir);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return result;
            }

            SynMainFrmModel.frmSynchroMain.DoShowcapMin(GetCapExceeded(aNode), GetTooShort(aNode), GetIsConflict(aNode));
        }

        /// <summary>
        /// Identifies this form to the main window as cwHCM7thVehicleForm.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thVehicleForm;
        }

        /// <summary>
        /// Returns the smallest split the column's prime phase allows. This is the largest of min
        /// green plus yellow and red, the min split truncated to int, and, for a pedestrian phase,
        /// walk plus flashing don't walk plus yellow and red. Example: 7 + 5 = 12, min split 10.9
        /// becomes 10, pedestrian 7 + 11 + 5 = 23, so 23. A null column gives 0; no usable prime
        /// phase gives int.MaxValue.
        /// </summary>
        private int GetMinMax(HCM7thVehicleViewModel columnViewModel)
        {
            int result = 0;

            if (columnViewModel != null)
            {
                CorePhase vptrP;
                bool vVal = false;
                SIM_ProtPermPhaseType INType = default;
                int[,] vPhs = new int[2, 4];
                int vPID = 0;
                SynLaneGroup vtpLG = null;

                result = int.MaxValue;
                SynTimePlan vTP;
                vTP = (SynTimePlan)((CoreNode)columnViewModel.LaneGroup.GetNode()).GetTimePlan();

                // Fills vtpLG, vPhs, INType and vVal by ref; only vVal and the returned id decide
                // whether a phase is looked up.
                vPID = ((SynSignal)columnViewModel.LaneGroup.GetNode()).GetPrimePhaseId(
                    columnViewModel.LaneGroup.mLaneGroupApproachId,
                    columnViewModel.LaneGroup.mLaneGroupDirection, ref vtpLG, ref vPhs,
                    ref INType, ref vVal);

                vptrP = null;
                if (vVal && vPID > 0)
                {
                    vptrP = vTP.GetCPhaseObject(vPID);
                }

                if (vptrP == null)
                {
                    return result;
                }

                result = vptrP.mPhaseMinGreen + vptrP.PhaseYelPlusRedTime();
                result = Math.Max(result, (int)vptrP.fminSplit);
                if (vptrP.mIsPedestrianPhase)
                {
                    result = Math.Max(result, vptrP.mWalkTime + vptrP.mFlashDontWalkTime + vptrP.PhaseYelPlusRedTime());
                }
            }

            return result;
        }

        /// <summary>
        /// The split default is GetMinMax's value, which is int.MaxValue when the column has no
        /// prime phase. A null column leaves the default unset.
        /// </summary>
        private void GetDefaultSplit(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            if (columnViewModel != null)
            {
                e.DefaultValue = GetMinMax(columnViewModel);
            }
        }

        /// <summary>
        /// After checking for an approach 1 to 9, a left-to-right-turn direction and a lane group,
        /// this handler rewrites the platoon ratio rather than supplying a default value. It then
        /// refreshes the form and marks the event handled.
        /// </summary>
        private void GetDefaultPlatoonRatio(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;

            CoreNode vNode;
            vNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);

            if (vNode == null || columnViewModel == null)
            {
                return;
            }

            int ari = columnViewModel.ApproachId;

            if (ari < 1 || ari > 9)
            {
                return;
            }

            if (vNode.mApproachs[ari] == null)
            {
                return;
            }

            DirectionEnum vDIR = columnViewModel.Direction;

            // The comparison is on byte values; directions outside LN_LEFT_TURN..LN_RIGHT_TURN
            // return without changing anything.
            if ((byte)vDIR < (byte)DirectionEnum.LN_LEFT_TURN || (byte)vDIR > (byte)DirectionEnum.LN_RIGHT_TURN)
            {
                return;
            }

            CoreLaneGroup vLG = columnViewModel.LaneGroup;

            if (vLG == null)
            {
                return;
            }

            if (vLG != null)
            {
                // Clears the user-changed flag, then writes the stored
                // mHCM2010BlockageTimeOrPlatoonRatio data into the platoon ratio item. This
                // happens between BeginTrans and EndTrans after SaveForUndo, and the node is
                // marked with a timing change.
                vLG.laneGroupScenario.mHCM7thFlagDidUserChangeValue = false;
                Overridable lv = vLG.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio;
                ((CoreNetwork)vNode.GetNodeNet()).BeginTrans(true);
                vNode.SaveForUndo();
                vLG.SetData(lv.mDataAndFlag, eLGItem.itHCM2010PlatoonRatio);
                vNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                ((CoreNetwork)vNode.GetNodeNet()).EndTrans(default);

                // UpdateData recomputes the node and redraws the grid with the written value.
                UpdateData();

                // Handled is set without a DefaultValue, since the value was written directly into
                // the lane group.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Resets the work zone total approach width to the column's GetApproachWidth value and
        /// clears the changed-by-user flag. It then runs UpdateData and marks the event handled.
        /// The width field is written directly, with no transaction or undo save.
        /// </summary>
        private void GetDefaultTotalApproachLaneWidthWorkZone(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;

            CoreNode vNode;
            vNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);

            if (vNode == null || columnViewModel == null)
            {
                return;
            }

            int ari = columnViewModel.ApproachId;

            if (ari < 1 || ari > 9)
            {
                return;
            }

            if (vNode.mApproachs[ari] == null)
            {
                return;
            }

            vNode.mApproachs[ari].approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet = columnViewModel.GetApproachWidth();
            vNode.mApproachs[ari].approachScenario.mHCM7thWorkZoneTotalApproachWidthChangedByUser = false;

            UpdateData();

            e.Handled = true;
        }

        /// <summary>
        /// Resets lanes open during the work zone to the lane group's full lane count; a 3-lane
        /// group gets 3. It then refreshes and marks the event handled. Approach, direction and
        /// lane group are validated as in GetDefaultPlatoonRatio.
        /// </summary>
        private void GetDefaultWorkZoneLanesOpen(object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;

            CoreNode vNode;
            vNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);

            if (vNode == null || columnViewModel == null)
            {
                return;
            }

            int ari = columnViewModel.ApproachId;

            if (ari < 1 || ari > 9)
            {
                return;
            }

            if (vNode.mApproachs[ari] == null)
            {
                return;
            }

            DirectionEnum vDIR = columnViewModel.Direction;

            if ((byte)vDIR < (byte)DirectionEnum.LN_LEFT_TURN || (byte)vDIR > (byte)DirectionEnum.LN_RIGHT_TURN)
            {
                return;
            }

            CoreLaneGroup vLG = columnViewModel.LaneGroup;

            if (vLG == null)
            {
                return;
            }

            if (vLG != null)
            {
                vLG.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone.mDataAndFlag = vLG.mLaneGroupLanesNumber;
            }

            UpdateData();

            e.Handled = true;
        }


        /// <summary>
        /// The handlers from here to GetDefaultYellowTime return fixed defaults and read no node
        /// data.
        /// </summary>
        private void GetDefaultZero(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 0;
        }

        private void GetDefaultPassage(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 2;
        }

        private void GetDefaultMinimumGreeen(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 20;
        }

        private void GetDefaultPeakHour(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 25;
        }

        private void GetDefaultGrowth(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 50;
        }

        private void GetDefaultYellowTime(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 30;
        }

        private void GetDefaultUnsigDelayChooseToInclude(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = false;
        }

        /// <summary>
        /// The imperial default is 8. The metric default is 8 divided by METER_TO_FEET, as a float.
        /// A null column leaves the default unset.
        /// </summary>
        private void GetDefaultLaneWidth(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM7thVehicleViewModel columnViewModel = e.ColumnData as HCM7thVehicleViewModel;
            if (columnViewModel != null)
            {
                if (((CoreNetwork)((CoreNode)columnViewModel.LaneGroup.GetNode()).GetNodeNet()).mIsMetric)
                {
                    e.DefaultValue = (float)(8d / METER_TO_FEET);
                    return;
                }

                e.DefaultValue = 8;
            }
        }

        /// <summary>
        /// The phases default is an empty string.
        /// </summary>
        private void GetDefaultPhases(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = String.Empty;
        }

        /// <summary>
        /// Marks the request handled without a value, so the cell has no default to reset to.
        /// </summary>
        void DontSetDefault(Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.Handled = true;
        }

        #region methods

        #region menu

        /// <summary>
        /// Nothing is saved before a node is assigned. The base save runs first, then the node
        /// sub-form saves only while it is visible.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }

            base.SaveData();

            if (mHCM7thVehicleNodeForm.Visibility == Visibility.Visible) mHCM7thVehicleNodeForm.SaveData();
        }

        /// <summary>
        /// F9 moves focus from the grid to the sub-form's property sheet when that form is visible,
        /// and otherwise to the grid. Ctrl+Enter saves and stops there. Plain Enter is passed on as
        /// Tab. Pressing Ctrl calls SwapDown(true).
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
            Key key = e.Key;
            switch (key)
            {
                case Key.F9:
                    if (PropertyGrid.IsFocused)
                    {
                        if (mHCM7thVehicleNodeForm.Visibility == Visibility.Visible)
                        {
                            mHCM7thVehicleNodeForm.GetPropSheet().Focus();
                        }
                    }
                    else
                    {
                        PropertyGrid.Focus();
                    }

                    break;

                case Key.Enter:
                    // With Control held, the key is consumed here and the base handler never sees
                    // it.
                    if (((Enum)Keyboard.Modifiers).HasFlag(ModifierKeys.Control))
                    {
                        SaveData();
                        e.Handled = true;
                        return;
                    }

                    // Only the key forwarded to the base changes; e itself still reports Enter.
                    key = Key.Tab;
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    mHCM7thSplitPic.SwapDown(true);
                    break;
            }

            // The base receives a new KeyEventArgs carrying the possibly replaced key, so marking
            // that copy handled does not mark e.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
        }

        #endregion

        #endregion
    }
}
