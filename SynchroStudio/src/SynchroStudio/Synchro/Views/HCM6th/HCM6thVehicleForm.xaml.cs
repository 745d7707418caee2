/*
 * Drives the vehicle-mode property grid for a signalized node's HCM6th analysis. It builds rows
 * whose units depend on the network, answers the grid's enable and default-value callbacks, and
 * reruns the node's computations whenever data changes. FormCreate sets up the view model, the
 * child node form, the channelized combo values and the split picture. It must run before the
 * mouse, key and DataChanged handlers, since they all use mHCM6thSplitPic. UpdateData rebuilds the
 * columns for the current node, swapping the unit rows if the network's metric flag changed, then
 * calls DataChanged, which recomputes cycles, MOEs and HCM6th results before repainting the split
 * picture and captions. Several default handlers write into the model and call UpdateData instead
 * of supplying a value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.ComponentModel;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Views;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.Views.HCM6TH;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudio.Synchro.Models;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
	public partial class HCM6thVehicleForm : PropertyForm
	{
        /// <summary>
        /// Unit system that the lane-width and approach-width rows were last built for; UpdateData
        /// compares it with the network's mIsMetric to decide whether those rows must be rebuilt.
        /// </summary>
        internal bool bMetric;

        /// <summary>
        /// Split picture drawn into SplitPicImg; it is created at the end of FormCreate, so the
        /// mouse, key and DataChanged handlers assume FormCreate has already run.
        /// </summary>
        internal TSplitPic mHCM6thSplitPic;

        /// <summary>
        /// Row positions that must match the grid layout: HCM6thRowIdealIndex locates the parent
        /// row that receives the lane-width row at HCM6thRowLaneWidthInnerIndex among its inner
        /// rows, and HCM6thRowApproachWidthIndex is where the approach-width row goes on the first
        /// build.
        /// </summary>
        public const int HCM6thRowIdealIndex = 15;
        public const int HCM6thRowLaneWidthInnerIndex = 2;
        public const int HCM6thRowApproachWidthIndex = 17;
        public const int VC_RATIO_ROW_INDEX = 26;
        public const int DELAY_ROW_INDEX = 27;
        public const int LOS_ROW_INDEX = 28;

        /// <summary>
        /// Rows this form inserts itself, kept so they can be found again for removal; _idealRow is
        /// fetched once and reused, while _approachWidthRow is replaced on every rebuild.
        /// </summary>
        private SynchroGridRow _approachWidthRow;
        private SynchroGridRow _idealRow;

        /// <summary>
        /// Child form for node-level data, hosted in ChildFormContainer and made visible only when
        /// the form is on a whole node rather than one approach.
        /// </summary>
        public HCM6thVehicleNodeForm mHCM6thVehicleNodeForm;

        public HCM6thVehicleForm()
        {
            InitializeComponent();
        }

        // Create the form
        public void FormCreate(System.Object Sender, System.EventArgs e)
        {
            // Base setup runs first so that PropertyGrid, ChildFormContainer and the project
            // session are ready for the steps below.
            base.FormCreate(Sender, e);


            // The view model routes each property change to DataChanged, so every edit triggers a
            // full recomputation of the node.
            this.PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thVehicleViewModel, PropFormGroupViewModel>(this, new PropertyChangedEventHandler(DataChanged));
            this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            this.PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwTiming;


            // The node form is created once per form and reused for every node shown; SetOwnerForm
            // places it inside this form's child container.
            mHCM6thVehicleNodeForm = new HCM6thVehicleNodeForm();

            mHCM6thVehicleNodeForm.SetOwnerForm(this, this.ChildFormContainer);

            mHCM6thVehicleNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM6thVehicleNodeForm.Focus();

            SplitPicBox.VerticalAlignment = VerticalAlignment.Bottom;

            try
            {
                SetupGrid(this.PropertyGrid, true);
                // ChannelizedValues is an ArrayList resource that backs the channelized combo box.
                // Five entries are appended in the order none, yield, free, stop, signal, each
                // named by indexing RT_CHANNELIZED_NAMES with its own code. Because the entries
                // are appended, the list only holds them once as long as FormCreate runs once per
                // form.
                System.Collections.ArrayList sourceArray = (this.Resources["ChannelizedValues"] as System.Collections.ArrayList);

                sourceArray.Add(new SynchroStudioPresentation.ComboBoxStringItem()
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE]
                });
                sourceArray.Add(new SynchroStudioPresentation.ComboBoxStringItem()
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD]
                });
                sourceArray.Add(new SynchroStudioPresentation.ComboBoxStringItem()
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]
                });
                sourceArray.Add(new SynchroStudioPresentation.ComboBoxStringItem()
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_STOP,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_STOP]
                });
                sourceArray.Add(new SynchroStudioPresentation.ComboBoxStringItem()
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL]
                });
                // Inserts the unit-dependent rows at their default positions; this must follow
                // SetupGrid because it reads and inserts into PropertyGrid.Rows.
                SetHCM6thFormRows(HCM6thRowApproachWidthIndex);
            }
            catch (Exception ex)
            {
                // A failure in grid setup is reported as a critical exception instead of escaping,
                // so the node id reset and split picture creation below still run.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thForm.FormCreate", TExceptionLevel.elCritical, "Main");
            }

            // No node is selected yet; DataChanged and SaveData return early while this is 0.
            PropFormNodeId = 0;

            // The split picture is bound to the active network at creation and draws into
            // SplitPicImg; its timing plan is set later by DataChanged.
            mHCM6thSplitPic = new TSplitPic(this.PropFormProject.ActiveNetwork, SplitPicImg);
        }

        public void SplitPicImgMouseDown(System.Object Sender, MouseButtonEventArgs e)
        {
            // Mouse input reaches the split picture only when the current node has a timing plan;
            // capturing the mouse keeps move and up events coming to the image even after the
            // pointer leaves it.
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                SplitPicImg.CaptureMouse();

                // Positions are taken relative to the sending element and truncated to whole
                // pixels, e.g. 120.8 becomes 120.
                mHCM6thSplitPic.MouseDown(e.ChangedButton, (int)e.GetPosition(((IInputElement)Sender)).X, (int)e.GetPosition(((IInputElement)Sender)).Y);
            }
        }

        public void SplitPicImgMouseMove(System.Object Sender, MouseEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                mHCM6thSplitPic.MouseMove((int)e.GetPosition(((IInputElement)Sender)).X, (int)e.GetPosition(((IInputElement)Sender)).Y);
            }
        }

        public void SplitPicImgMouseUp(System.Object Sender, MouseButtonEventArgs e)
        {
            if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
            {
                mHCM6thSplitPic.MouseUp(e.ChangedButton, (int)e.GetPosition(((IInputElement)Sender)).X, (int)e.GetPosition(((IInputElement)Sender)).Y);
            }

            // Capture is released unconditionally, so a capture taken on mouse down is not left
            // held even if the timing plan disappeared in between.
            SplitPicImg.ReleaseMouseCapture();
        }

        private void SplitPicImgMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mHCM6thSplitPic.MouseLeave();
        }

        public void SplitPicBoxResize(System.Object Sender, System.Windows.SizeChangedEventArgs e)
        {
            mHCM6thSplitPic.resize();
        }

        // enter cell
        public void PropEnterGrid(object Sender)
        {
            // Entering a grid cell commits pending edits first through SaveData.
            SaveData();
        }


        

        /// <summary>
        /// Inserts the lane-width inner row and the total-approach-width row in the active
        /// network's units, records that choice in bMetric, and attaches their enable and default
        /// handlers. Each call inserts new rows, so when rebuilding, RemoveHCM6thFormRows must run
        /// first at the same index, as UpdateData does.
        /// </summary>
        public void SetHCM6thFormRows(int approachWidthRowIndex)
        {
            bMetric = this.PropFormProject.ActiveNetwork.mIsMetric;

            if (_idealRow == null)
            {
                // Cached on the first call; rebuilds reuse this reference, so insertion and
                // removal target the same parent row even when outer rows have shifted.
                _idealRow = this.PropertyGrid.Rows[HCM6thRowIdealIndex];
            }
           
            // The metric and imperial variants differ only in label, bounds, decimal places and
            // tooltip; FieldName stays LaneWidth so both bind to the same view model property.
            if (bMetric)
            {
                _idealRow.InnerRows.Insert(HCM6thRowLaneWidthInnerIndex, new DecimalSynchroGridRow
                {
                    FieldName = "LaneWidth",
                    MinValue = 24,
                    MaxValue = 48,
                    DecimalPlaces = (ushort)1,
                    RowLabel = "Lane Width (m)",
                    RowTooltip = "Editable: Average lane width (2.4 m to 4.8 m)",
                });
            }
            else
            {
                _idealRow.InnerRows.Insert(HCM6thRowLaneWidthInnerIndex, new DecimalSynchroGridRow
                {
                    FieldName = "LaneWidth",
                    MinValue = 8,
                    MaxValue = 16,
                    DecimalPlaces = (ushort)0,
                    RowLabel = "Lane Width (ft)",
                    RowTooltip = "Editable: Average lane width (8 ft to 16 ft)",
                });
            }
     

            // Handlers attach to whatever row now sits at the inner index, which is the one just
            // inserted; the lane-width cell is enabled according to DisableIfLaneGroupIsNull and
            // resets through GetDefaultLaneWidth.
            _idealRow.InnerRows[HCM6thRowLaneWidthInnerIndex].CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfLaneGroupIsNull);
           
            _idealRow.InnerRows[HCM6thRowLaneWidthInnerIndex].CellGetDefaultValue += new SynchroGridGetDefaultEventHandler(GetDefaultLaneWidth);
           
            // The approach-width row keeps bounds of 0 to 1000 in both unit systems; only the
            // label and the decimal places (1 for metric, 0 for feet) change.
            if (bMetric)
            {
                this.PropertyGrid.Rows.Insert(approachWidthRowIndex, new OverridableSynchroGridRow
                {
                    FieldName = "TotalApproachLaneWidth",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = (ushort)1,
                    RowLabel = "Total Approach Width (m)",
                    RowTooltip = "Editable: Total Approach Width",
                    Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                });
            }
            else
            {
                this.PropertyGrid.Rows.Insert(approachWidthRowIndex, new OverridableSynchroGridRow
                {
                    FieldName = "TotalApproachLaneWidth",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = (ushort)0,
                    RowLabel = "Total Approach Width (ft)",
                    RowTooltip = "Editable: Total Approach Width",
                    Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                });
            }

            // Kept so UpdateData can look up this row's current index for removal even if other
            // rows were inserted before it.
            _approachWidthRow = this.PropertyGrid.Rows[approachWidthRowIndex];
            // The cell is enabled according to DisableIfNotPrimeAndNoWorkzone, and resetting it
            // recomputes the work-zone width from the approach's lanes.
            _approachWidthRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNotPrimeAndNoWorkzone);
            _approachWidthRow.CellGetDefaultValue += new SynchroGridGetDefaultEventHandler(GetDefaultTotalApproachLaneWidthWorkZone);
        }

        private void RemoveHCM6thFormRows(int approachWidthRowIndex)
        {
            // Events are cleared before removal so the discarded rows stop calling this form's
            // handlers; removing the outer row first does not shift the inner index used next.
            this.PropertyGrid.Rows[approachWidthRowIndex].ClearEvents();
            this.PropertyGrid.Rows.RemoveAt(approachWidthRowIndex);

            _idealRow.InnerRows[HCM6thRowLaneWidthInnerIndex].ClearEvents();
            _idealRow.InnerRows.RemoveAt(HCM6thRowLaneWidthInnerIndex);
        }

        // events for disabling the propGrid, etc
        protected void DisableIfProhibTurnType(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // These handlers cast ColumnData to HCM6thVehicleViewModel and use its EventHandler's
            // answer directly as IsEnabled, so they require that cast to succeed.
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfProhibTurnType();
        }

        protected void DisableIfProtOrSplitTurnTypeAndNotLeft(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfProtOrSplitTurnTypeAndNotLeft();
        }

        protected void DisableIfNotPhaseable(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPhaseable();
        }

        protected void DisableIfNoPrimePhase(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoPrimePhase();
        }

        protected void DisableIfNoPhase(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoPhase();
        }

        protected void DisableIfNotPedestrianPhase(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPedestrianPhase();
        }

        protected void DisableIfNoMovementIndex(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNoMovementIndex();
        }

        protected void DisableIfNotPedestrianPhaseAndMovementIndex(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPedestrianPhaseAndMovementIndex();
        }

        protected void DisableIfZeroLanesOrUTurn(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfZeroLanesOrUTurn();
        }

        protected void DisableIfZeroOrOneLanes(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfZeroOrOneLanes();
        }

        protected void DisableIfNotRightmostDirection(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotRightmostDirection();
        }

        protected void DisableIfNotPrimeAndNoWorkzone(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            // This is the handler attached to the approach-width row in SetHCM6thFormRows.
            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPrimeAndNoWorkzone();
        }

        protected void DisableIfNotRightDirectionAndWorkzone(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotRightDirectionAndWorkzone();
        }

        protected void DisableIfNotUnsigVolumeApplicable(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            // Starts disabled and enables the cell only when a view model and lane group exist and
            // the lane group reports unsignalized volume as applicable, so a missing view model or
            // lane group leaves the cell disabled.
            e.IsEnabled = false;

            if (columnViewModel != null && columnViewModel.LaneGroup != null)
            {                               
                if (columnViewModel.LaneGroup.IsUnsigVolumeApplicable())
                {
                    e.IsEnabled = true;
                }
            }
        }

        protected void DisableIfNotUnsigVolumeApplicableAndChooseToInclude(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotUnsigVolumeApplicableAndChooseToInclude();
        }

        protected void DisableIfUnsigVolumeApplicableAndNoMovementIndex(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfUnsigVolumeApplicableAndNoMovementIndex();
        }

        protected void DisableIfNotUnsigAndMovementIndexAndChooseToInclude(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotUnsigAndMovementIndexAndChooseToInclude();
        }

        protected void DisableIfNotPrimeAndNoMovementIndex(System.Object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            e.IsEnabled = columnViewModel.EventHandler.DisableIfNotPrimeAndNoMovementIndex();
        }

        // mouse down selects the text of the edit controls

        public void EditsMouseDown(System.Object Sender, MouseButtonEventArgs e)
        {
            ((TextBox)Sender).SelectionStart = 0;
            ((TextBox)Sender).SelectionLength = ((TextBox)Sender).Text.Length;
        }


        public override void FormKeyUp(System.Object Sender, KeyEventArgs e)
        {
            Key key = e.Key;
            switch (key)
            {
                // Releasing F7 or F8 calls SwapDown(false), the counterpart to FormKeyDown calling
                // SwapDown(true) on press.
                case Key.F7:
                case Key.F8:
                    mHCM6thSplitPic.SwapDown(false);
                    break;
            }

        }

        public void SB4Click(System.Object Sender, RoutedEventArgs e)
        {
            int TabIndex = 0;

            // The tab index is parsed by dVal from the third character of the sender's name; for a
            // control named SB4, Name[2] is '4', so GotoD receives 4. A name shorter than three
            // characters throws an out-of-range exception.
            TabIndex = GrapHelpUnitUnit.dVal((Sender as System.Windows.Controls.Control).Name[2].ToString());

            GotoD(TabIndex);
        }

        public void CloseBoxClick(System.Object Sender, RoutedEventArgs e)
        {
            // Closing the form hands the main window back to the map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public void PedsSpeedButtonClick(System.Object Sender)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thPedForm);
        }

        public void mBicycleModeSpeedButtonClick(System.Object Sender)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thBicycleForm);
        }

        public void HCM6thModeTabControlChange(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Checking the pedestrian or bicycle tab opens that mode's form; FormShow unchecks
            // both tabs so either can be chosen again the next time the form appears.
            if (sender == PedestrianModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thPedForm);
            }
            else if (sender == BicycleModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thBicycleForm);
            }
         }


        public void FormShow(System.Object Sender, DependencyPropertyChangedEventArgs e)
        {
            BicycleModeTab.IsChecked = false;
            PedestrianModeTab.IsChecked = false;
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string responseString = string.Empty;

            // A positive approach id means a single approach is shown, so the node form and split
            // picture are hidden; an id of 0 or less shows both.
            if (approach_id > 0)
            {
                mHCM6thVehicleNodeForm.Visibility = Visibility.Hidden;
                SplitPicBox.Visibility = Visibility.Hidden;
            }
            else
            {
                SplitPicBox.Visibility = Visibility.Visible;
                mHCM6thVehicleNodeForm.Visibility = Visibility.Visible;
            }

            // The base call runs after visibility is set; the string returned here is always
            // empty.
            base.SetNodeApproachProject(node_id, approach_id, project);
            return responseString;
        }

        // Data Changed
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            SynTimePlan tp;

            int phaseId = 0;
            string warningString = string.Empty;


            // Holds each approach's mHCM6thFlagUserApprovedThruOnSharedLR for approaches 1 to 9
            // (slot 0 stays false). The values are saved before CalcNatCycs and CalcNetMOEs and
            // written back after them, so whatever those calls do to the flag, the user's setting
            // survives the recomputation.
            bool[] flagOrigApproach = new bool[10];

            // Nothing is computed until a node is selected, and only signal nodes carry the HCM6th
            // data used below.
            if (PropFormNodeId == 0)
            {
                return;
            }

            CoreNode aNode = this.PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            if (!(aNode is SynSignal))
            {
                return;
            }

            // The timing plan is read before recomputation; the same object is passed to the split
            // picture after the HCM6th computation succeeds.
            tp = ((SynTimePlan)(aNode.GetTimePlan()));

            // Cleared here so that errors from earlier runs do not stick to this recomputation.
            PropFormError = false;

            phaseId = 1;
            while (phaseId <= 9)
            {
                if (aNode.mApproachs[phaseId] != null)
                {
                    flagOrigApproach[phaseId] = (aNode.mApproachs[phaseId]).approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR;
                }
                phaseId += 1;
            }

            this.PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            this.PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);

            phaseId = 1;
            while (phaseId <= 9)
            {
                if (aNode.mApproachs[phaseId] != null)
                {
                    aNode.mApproachs[phaseId].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR = flagOrigApproach[phaseId];
                }
                phaseId += 1;
            }

            try
            {
                SynSignal signalNode = (SynSignal)aNode;
                // Runs the HCM6th computation on the signal. A non-empty returned string is a
                // warning: it switches the main window to the map view and is thrown, so the catch
                // logs it under HCM6TH_TYP and the split picture is not repainted.
                warningString = HCMSignalizedComputation.PerformHCM6thComputation(ref signalNode, true);
                // The ref parameter lets the computation hand back a different object, so aNode is
                // refreshed from it before being used below.
                aNode = signalNode;
                if (warningString != string.Empty)
                {
                    
                    SynMainFrmModel.frmSynchroMain.OpenMapView();
                    
                    throw new Exception(warningString);
                }

                mHCM6thSplitPic.SetTimePlan(tp);
                mHCM6thSplitPic.PaintSplitPic(tp, true, false, false);
            }
            catch (Exception e2)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, e2.Message);
            }


            // The node form is refreshed only while visible, that is, when the form shows a whole
            // node.
            if (mHCM6thVehicleNodeForm.Visibility == Visibility.Visible)
            {
                
                mHCM6thVehicleNodeForm.SetLocalI(PropFormNodeId);
                mHCM6thVehicleNodeForm.UpdateData();
                
            }

            // Recomputes the capacity, short-phase and conflict warnings from the freshly computed
            // results.
            this.UpdateShowCaptions(aNode as SynSignal);

            // The integrity check runs on the whole active network after every change, not only on
            // this node.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);

            // force update
            foreach (var item in PropertyFormViewModel.ItemsSource)
            {
                ((HCM6thVehicleViewModel)item).UpdateLanesOpenDuringWorkzoneComboValues();
            }
            
        }

        // update the data on the form
        public override void UpdateData()
        {
            // Rebuilds the form for the current node; non-signal nodes leave it unchanged.
            CoreNode aNode = this.PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            if (!(aNode is SynSignal))
            {
                return;
            }
            try
            {
                // If the network's units changed since the rows were built, the two unit rows are
                // removed and reinserted at the approach-width row's current index. For example, a
                // switch from feet to metres replaces the 0-decimal rows with 1-decimal metric
                // ones.
                if (bMetric != this.PropFormProject.ActiveNetwork.mIsMetric)
                {
                    int approachWidthRowIndex = 0;
                    approachWidthRowIndex = this.PropertyGrid.Rows.IndexOf(_approachWidthRow);
                    RemoveHCM6thFormRows(approachWidthRowIndex);
                    SetHCM6thFormRows(approachWidthRowIndex);
                }

                // Columns are rebuilt from the signal before DataChanged runs, so the
                // recomputation sees the current node's lane groups.
                this.PropertyFormViewModel.SetupColumns(aNode as SynSignal);

                // The mode tabs for pedestrian and bicycle forms are offered only when the whole
                // node is shown.
                if (PropFormApproachId == 0)
                {
                    HCM6thModeTabControl.Visibility = Visibility.Visible;
                }
                else
                {
                    HCM6thModeTabControl.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // A setup failure is reported as critical, but execution continues, so DataChanged
                // and the grid refresh below still run.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thVehicleForm.UpdateData", TExceptionLevel.elCritical, "Main");
            }

            // force an update for use of the HCM calculations
            this.DataChanged(this, null);

            // DataChanged has already run with a null event, recomputing the results, so rebinding
            // and refreshing the grid here shows values and cell styles that match the new
            // computation.
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();

            // The active cell is moved to the current one only when the grid has focus, so a
            // refresh does not pull focus from other controls.
            if (this.PropertyGrid.IsFocused == true)
            {
                SetActiveCellToCurrent(false);
            }
        }            

        /// <summary>
        /// Computes three warning flags for the node and passes them to DoShowcapMin: capacity
        /// exceeded, a phase too short, and a phase conflict. GetCapExceeded and GetTooShort scan
        /// their full ranges even after a flag is set, while GetIsConflict stops testing lane
        /// groups once a conflict has been found.
        /// </summary>
        public void UpdateShowCaptions(SynSignal aNode)
        {
            bool GetCapExceeded(SynSignal GetCapExceeded_aNode)
            {
                bool returnFunc = false;
                int phaseId = 0;

                returnFunc = false;
                phaseId = 1;
                while (phaseId <= 18)
                {
                    // Row 1 of IntVolumeN is compared with IntCapacityN at indexes 1 to 18; any
                    // volume above its capacity sets the flag, e.g. a volume of 950 against a
                    // capacity of 900.
                    if (GetCapExceeded_aNode.mHCM6th.IntVolumeN[1, phaseId] > GetCapExceeded_aNode.mHCM6th.IntCapacityN[1, phaseId])
                    {
                        returnFunc = true;
                    }
                    phaseId += 1;
                }

                return returnFunc;
            }

            bool GetTooShort(SynSignal GetTooShort_aNode)
            {
                bool returnFunc = false;
                int phaseId = 0;
                CorePhase ph = default(CorePhase);


                returnFunc = false;
                phaseId = 1;
                // Phases 1 to 32 are checked, and missing phases are skipped. A phase counts as
                // too short when its min split exceeds its max split, when min green plus yellow
                // plus all-red exceeds the min split, or, for a pedestrian phase, when walk plus
                // flashing don't walk plus yellow plus all-red exceeds it. For example, 6 + 3 + 2
                // = 11 against a min split of 10 sets the flag.
                while (phaseId <= 32)
                {
                    ph = GetTooShort_aNode.GetTimePlan().GetCPhaseObject(phaseId);
                    if (ph != null)
                    {
                        if (ph.fminSplit > ph.fmaxSplit)
                        {
                            returnFunc = true;
                        }
                        if (ph.mPhaseMinGreen + ph.mPhaseYellowTime + ph.mPhaseAllRedtime > ph.fminSplit)
                        {
                            returnFunc = true;
                        }
                        if (ph.mIsPedestrianPhase && ph.mWalkTime + ph.mFlashDontWalkTime + ph.mPhaseYellowTime + ph.mPhaseAllRedtime > ph.fminSplit)
                        {
                            returnFunc = true;
                        }
                    }
                    phaseId += 1;
                }
                return returnFunc;
            }

            bool GetIsConflict(SynSignal GetIsConflict_aNode)
            {
                bool returnFunc = false;
                int approachId = 0;
                DirectionEnum directionId = default(DirectionEnum);
                SynLaneGroup aLG = null;
                SIM_ProtPermPhaseType protPermId = default(SIM_ProtPermPhaseType);
                int controllerIndexId = 0;


                returnFunc = false;
                approachId = 1;
                while (approachId <= 9)
                {
                    if (GetIsConflict_aNode.mApproachs[approachId] != null)
                    {
                        directionId = DirectionEnum.LN_LEFT_TURN_2;
                        // For each approach 1 to 9 and each direction from LN_LEFT_TURN_2 to
                        // LN_U_TURN, a phaseable lane group's control phase ids are checked for
                        // each ProtPerm value from SIM_PROTECTED to SIM_PERMITTED across
                        // controller slots 0 to 3. Ids of 0 or less are skipped, and each
                        // remaining id is tested with PhaseConflicts.
                        while (directionId <= DirectionEnum.LN_U_TURN)
                        {
                            aLG = (SynLaneGroup)(GetIsConflict_aNode.GetLG(approachId, directionId));

                            if (aLG != null && !returnFunc)
                            {
                                if (GetIsConflict_aNode.mApproachs[approachId].IsPhaseable(directionId))
                                {
                                    protPermId = SIM_ProtPermPhaseType.SIM_PROTECTED;

                                    while (protPermId <= SIM_ProtPermPhaseType.SIM_PERMITTED)
                                    {
                                        controllerIndexId = 0;
                                        while (controllerIndexId <= 3)
                                        {
                                            if (aLG.laneGroupScenario.mControlPhaseIds[(int)protPermId, controllerIndexId] > 0)
                                            {
                                                returnFunc = returnFunc || GetIsConflict_aNode.PhaseConflicts(aLG.laneGroupScenario.mControlPhaseIds[(int)protPermId,
                                                    controllerIndexId], protPermId, approachId, directionId);
                                            }
                                            controllerIndexId += 1;
                                        }
                                        protPermId += 1;
                                    }
                                }
                            }
                            directionId += 1;
                        }
                    }

                    approachId++;
                }

                return returnFunc;
            }
            // The three checks run in argument order and read only the node, so their order does
            // not affect the flags.
            SynMainFrmModel.frmSynchroMain.DoShowcapMin(GetCapExceeded(aNode), GetTooShort(aNode), GetIsConflict(aNode));

        }

        #region Grid events and methods


        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thVehicleForm;
        }

        /// <summary>
        /// Returns the shortest split the lane group's prime phase allows. It is the largest of min
        /// green plus yellow-plus-red, the truncated min split, and, for pedestrian phases, walk
        /// plus flashing don't walk plus yellow-plus-red. For example, min green 5, yellow-plus-red
        /// 4, fminSplit 10.7, walk 7 and flash 12 give max(9, 10, 23) = 23. A null view model gives
        /// 0, and a missing prime phase gives int.MaxValue.
        /// </summary>
        private int GetMinMax(HCM6thVehicleViewModel columnViewModel)
        {
            int minMax = 0;

            if (columnViewModel != null)
            {
                CorePhase Ph;
                bool DidFocusOnLaneGroup = false;
                SIM_ProtPermPhaseType ProtPerm = default;
                int[,] MoveType = new int[2, 4];
                int MyPhaseId = 0;
                SynLaneGroup PhaseFocusLG = null;
                
                minMax = int.MaxValue;
                
                // The lane group's node is assumed to be a SynSignal with a timing plan;
                // GetPrimePhaseId fills the ref arguments, of which only DidFocusOnLaneGroup is
                // used here.
                SynTimePlan tp = (SynTimePlan)((SynSignal)columnViewModel.LaneGroup.GetNode()).GetTimePlan();
                MyPhaseId = ((SynSignal)columnViewModel.LaneGroup.GetNode()).GetPrimePhaseId(columnViewModel.LaneGroup.mLaneGroupApproachId
                                          , columnViewModel.LaneGroup.mLaneGroupDirection, ref PhaseFocusLG
                                          , ref MoveType, ref ProtPerm, ref DidFocusOnLaneGroup);
                Ph = null;
                // The phase is used only when GetPrimePhaseId focused on this lane group and
                // returned a positive id; otherwise the int.MaxValue sentinel is returned.
                if ((DidFocusOnLaneGroup == true) && (MyPhaseId > 0))
                {
                    Ph = tp.GetCPhaseObject(MyPhaseId);
                }

                if (Ph == null)
                {
                    return minMax;
                }
                
                minMax = Ph.mPhaseMinGreen + Ph.PhaseYelPlusRedTime();
                // The cast truncates, so a min split of 10.7 counts as 10.
                minMax = Math.Max(minMax, (int)Ph.fminSplit); // fminSplit is a float
                if (Ph.mIsPedestrianPhase == true)
                {
                    minMax = Math.Max(minMax, Ph.mWalkTime + Ph.mFlashDontWalkTime + Ph.PhaseYelPlusRedTime());
                }

            }

            return minMax;
        }

        /// <summary>
        /// Matches the lane group against the session's local left, thru and right lane groups for
        /// indexes 1 to 4, testing left, then thru, then right at each index. It returns twice the
        /// first matching index, so a match at index 3 gives 6; with no match it returns
        /// HCM_NOT_DEFINED.
        /// </summary>
        private int GetLocalPrimeMovementIndex(SynLaneGroup currentLaneGroup)
        {
            int MyPrimeMovementIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;

            SignalHCM6thSupportParseData mParameterHCM6th = new SignalHCM6thSupportParseData();

            try
            {
                SignalHCM6thSupportParseData ltp = new SignalHCM6thSupportParseData();
                int myPhaseId = 0;

                for (myPhaseId = 1; myPhaseId <= 4; myPhaseId++)
                {
                    if (SignalHCM6thSupportParseData.AreLaneGroupsEqual(currentLaneGroup, SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData.HCM6th_localLeftLaneGroup[myPhaseId]))
                    {
                        MyPrimeMovementIndex = myPhaseId * 2;
                        if (MyPrimeMovementIndex == 0)
                            MyPrimeMovementIndex = (int)SIM_MoveIndex.eEx_Left8P;
                        return MyPrimeMovementIndex;
                    }
                    else if (SignalHCM6thSupportParseData.AreLaneGroupsEqual(currentLaneGroup, SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData.HCM6th_localThruLaneGroup[myPhaseId]))
                    {
                        MyPrimeMovementIndex = myPhaseId * 2;
                        return MyPrimeMovementIndex;
                    }
                    else if (SignalHCM6thSupportParseData.AreLaneGroupsEqual(currentLaneGroup, SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData.HCM6th_localRightLaneGroup[myPhaseId]))
                    {
                        MyPrimeMovementIndex = myPhaseId * 2;
                        return MyPrimeMovementIndex;
                    }
                }

            }
            finally
            {

            }
            return MyPrimeMovementIndex;

        }

        /// <summary>
        /// Sums mLaneWidth over the approach's lane groups from LN_LEFT_TURN through LN_U_TURN,
        /// skipping empty slots. For example, widths of 12, 11 and 12 give 35, and a null approach
        /// gives 0.
        /// </summary>
        private int GetTotalApproachLaneWidth(SynApproach currentLocalApproach)
        {
            int returnFunc = 0;
            DirectionEnum directionId = default(DirectionEnum);

            returnFunc = 0;
            if (currentLocalApproach != null)
            {
                directionId = DirectionEnum.LN_LEFT_TURN;
                while (directionId <= DirectionEnum.LN_U_TURN)
                {
                    if (currentLocalApproach.lngrps[(int)directionId] != null)
                    {
                        returnFunc = returnFunc + currentLocalApproach.lngrps[(int)directionId].mLaneWidth;
                    }

                    directionId += 1;
                }
            }


            return returnFunc;
        }

        #endregion

        #region Grid Defaults





        private void GetDefaultSplit(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {


            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;


            if (columnViewModel != null)
            {
                // The split default is the minimum that GetMinMax derives from the prime phase's
                // timings.
                e.DefaultValue = GetMinMax(columnViewModel);
            }
        }

        /// <summary>
        /// Instead of supplying a value, this clears the user-changed flag and writes the stored
        /// mHCM6thBlockageTimeOrPlatoonRatio back into the platoon-ratio item, then refreshes the
        /// form and marks the event handled without setting DefaultValue.
        /// </summary>
        private void GetDefaultPlatoonRatio(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {

            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;
            CoreNode aNode = this.PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);


            if (aNode == null || columnViewModel == null)
            {
                return;
            }

            int approachId = columnViewModel.ApproachId;

            // Approach ids outside 1 to 9 and directions outside LN_LEFT_TURN to LN_U_TURN leave
            // the event unhandled and the model untouched.
            if (approachId < 1 || approachId > 9)
            {
                return;
            }

            if (aNode.mApproachs[approachId] == null)
            {
                return;
            }

            DirectionEnum directionId = columnViewModel.Direction;

            if (directionId < DirectionEnum.LN_LEFT_TURN || directionId > DirectionEnum.LN_U_TURN)
            {
                return;
            }

            CoreLaneGroup aLaneGroup = columnViewModel.LaneGroup;
            if (aLaneGroup == null)
            {
                return;
            }

            if (aLaneGroup != null)
            {
                aLaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue = false;
                Overridable newValue = aLaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio;
                ((CoreNetwork)aNode.GetNodeNet()).BeginTrans(true);
                aNode.SaveForUndo();
                aLaneGroup.SetData(newValue.mDataAndFlag, eLGItem.itHCM6thPlatoonRatio);
                aNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming });
                ((CoreNetwork)aNode.GetNodeNet()).EndTrans(default);
                // UpdateData reruns DataChanged, so the reset value is reflected in the recomputed
                // results at once.
                UpdateData();

                e.Handled = true;
            }

        }


        /// <summary>
        /// Resets the approach's work-zone total width to the width computed by the view model and
        /// clears the user-changed flag, so the stored width follows the lane geometry again until
        /// the user edits it.
        /// </summary>
        private void GetDefaultTotalApproachLaneWidthWorkZone(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {

            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;
            CoreNode aNode = this.PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);


            if (aNode == null || columnViewModel == null)
            {
                return;
            }

            
            int approachId = columnViewModel.ApproachId;

            if (approachId < 1 || approachId > 9)
            {
                return;
            }

            if (aNode.mApproachs[approachId] == null)
            {
                return;
            }

            aNode.mApproachs[approachId].approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet = columnViewModel.GetApproachWidth();
            aNode.mApproachs[approachId].approachScenario.mHCM6thWorkZoneTotalApproachWidthChangedByUser = false;
            UpdateData();

            e.Handled = true;
            
        }


        private void GetDefaultWorkZoneLanesOpen(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {

            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;
            CoreNode aNode = this.PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);


            if (aNode == null || columnViewModel == null)
            {
                return;
            }


            int approachId = columnViewModel.ApproachId;

            if (approachId < 1 || approachId > 9)
            {
                return;
            }

            if (aNode.mApproachs[approachId] == null)
            {
                return;
            }

            DirectionEnum directionId = columnViewModel.Direction;

            if (directionId < DirectionEnum.LN_LEFT_TURN || directionId > DirectionEnum.LN_U_TURN)
            {
                return;
            }

            CoreLaneGroup aLaneGroup = columnViewModel.LaneGroup;
            if (aLaneGroup == null)
            {
                return;
            }

            if (aLaneGroup != null)
            {

                // The default number of lanes open during the work zone is the lane group's full
                // lane count, so a 3-lane group gets 3 open lanes.
                aLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone.mDataAndFlag = aLaneGroup.mLaneGroupLanesNumber;
            }

            UpdateData();
            e.Handled = true;
        }

        private void GetDefaultZero(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 0;
        }

        private void GetDefaultPassage(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 2;
        }

        private void GetDefaultMinimumGreeen(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 20;
        }

        private void GetDefaultPeakHour(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 25;
        }

        private void GetDefaultGrowth(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 50;
        }

        private void GetDefaultYellowTime(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 30;
        }

        private void GetDefaultUnsigDelayChooseToInclude(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = false;
        }

        private void GetDefaultLaneWidth(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            HCM6thVehicleViewModel columnViewModel = e.ColumnData as HCM6thVehicleViewModel;

            if (columnViewModel != null)
            {
                bool bMetric;
                // This local bMetric reads the lane group's own network and shadows the field of
                // the same name.
                bMetric = ((SynSignal)columnViewModel.LaneGroup.GetNode()).GetNodeNet().mIsMetric;

                if (bMetric)
                {
                    // Metric networks get 8 divided by METER_TO_FEET as a float, while imperial
                    // networks get 8.
                    e.DefaultValue = (float)(8.0 / GrapHelpUnitUnit.METER_TO_FEET);
                }
                else
                {
                    e.DefaultValue = 8;
                }
            }
        }

        private void GetDefaultPhases(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = string.Empty;
        }

        private void DontSetDefault(System.Object sender, SynchroGridGetDefaultEventArgs e)
        {
            // Marks the event handled without a DefaultValue, so resetting a cell that uses this
            // handler leaves its value as it is.
            e.Handled = true;
        }

        #endregion

        #region Data Load/Save



        public override void SaveData()
        {
            // With no node selected there is nothing to save, and neither the grid nor the node
            // form is touched.
            if (PropFormNodeId == 0)
            {
                return;
            }

            base.SaveData();
                                    
            // The node form holds its own edits and is saved only while visible, which matches
            // when DataChanged refreshes it.
            if (this.mHCM6thVehicleNodeForm.Visibility == Visibility.Visible)
            {
                mHCM6thVehicleNodeForm.SaveData();
            }
        }

        #endregion

        // FormKeyDown
        public override void FormKeyDown(System.Object Sender, KeyEventArgs e)
        {
            Key key = e.Key;

            switch (key)
            {
                case Key.F9:
                    // F9 moves focus from the grid to the node form's property sheet when that
                    // form is visible; otherwise it moves focus back to the grid.
                    if (PropertyGrid.IsFocused)
                    {
                        if (mHCM6thVehicleNodeForm.Visibility == Visibility.Visible)
                        {
                            mHCM6thVehicleNodeForm.GetPropSheet().Focus();
                        }
                    }
                    else
                    {
                        PropertyGrid.Focus();
                    }
                    break;
                case Key.F7:
                case Key.F8:
                    // Pressing F7 or F8 calls SwapDown(true), and FormKeyUp calls SwapDown(false)
                    // on release.
                    mHCM6thSplitPic.SwapDown(true);
                    break;
                case Key.Enter:
                    // Ctrl+Enter saves and stops here without reaching the base handler; a plain
                    // Enter is turned into Tab, so the base handler moves to the next cell.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        SaveData();
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        key = Key.Tab;
                    }
                    break;
            }

            // KeyEventArgs.Key is read-only, so new arguments carrying the possibly substituted
            // key are built from the original device, source and timestamp.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
        }
    }
}
