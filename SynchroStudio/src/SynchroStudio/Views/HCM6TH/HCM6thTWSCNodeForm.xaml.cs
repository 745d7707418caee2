/*
 * Shows and recalculates the HCM 6th Edition two-way stop-controlled results for the selected node
 * in a property grid. FormCreate builds a single view model, subscribes DataChanged to its
 * PropertyChanged event and inserts the unit-dependent rows. FormPrepare or SetNodeApproachProject
 * then pick the node from the main frame, and UpdateData rebinds the grid. DataChanged copies the
 * node into the shared HCMInPtrTWSC struct, runs the two-way stop computation and, unless that
 * fails, refreshes the network calculations. _bMetric and _codeCreatedRows let UpdateData rebuild
 * the code-made rows when the network's unit system changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM6th;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thTWSCNodeForm.xaml
    /// </summary>
    public partial class HCM6thTWSCNodeForm : PropertyForm
    {
        /// <summary>
        /// Positions in PropertyGrid.Rows where the code-made rows are inserted.
        /// SetHCM6thTWSCNodeRows inserts them in ascending order, so each index is the row's final
        /// position once all earlier inserts have happened.
        /// </summary>
        public const int HCM6thRowXCoordinateIndex = 2;
        public const int HCM6thRowYCoordinateIndex = 3;
        public const int HCM6thRowZCoordinateIndex = 4;
        public const int HCM6thRowHCMNodeCtrlTypeIndex = 8;
        public const int HCM6thRowHCMNodeDelayIndex = 9;
        public const int HCM6thRowHCMNodeLOSIndex = 10;
        public const int HCM6thRowAnalysisPeriodIndex = 11;
        public const int HCM6thRowPedWalkingSpdIndex = 12;
        public const int HCM6thRowIncludeUpstreamSignalInAnalysisIndex = 13;
        /// <summary>
        /// The unit system the current code-made rows were built for. UpdateData compares it with
        /// the network's setting to decide whether to rebuild them.
        /// </summary>
        private bool _bMetric;
        /// <summary>
        /// Holds only viewModel and is used as the grid's ItemsSource, so the grid binds to one
        /// column of data.
        /// </summary>
        protected ObservableCollection<HCM6thTWSCNodeViewModel> viewModelItems;
        protected HCM6thTWSCNodeViewModel viewModel;

        /// <summary>
        /// Return the project of the form
        /// </summary>
        public override SynProject PropFormProject
        {
            // viewModel is created in FormCreate, so reading this before then throws a
            // NullReferenceException.
            get
            {
                return viewModel.Project;
            }
            set
            {
                viewModel.Project = value;
            }
        }

        /// <summary>
        /// Return the NodeID represented by this form
        /// </summary>
        public override int PropFormNodeId
        {
            get
            {
                return viewModel.NodeId;
            }
            set
            {
                // Resolves the id through the project's active network, so Project must already be
                // set.
                viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
            }
        }
        /// <summary>
        /// Return the ApproachId represented by this form
        /// </summary>
        public override int PropFormApproachId
        {
            get
            {
                // Always 0, and the setter ignores its value, because this form works at node
                // level only.
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// HCM TWSC HCM_InStructPtr
        /// </summary>
        public ref HCM6th_InStructPtrTWSC HCMInPtrTWSC
        {
            get
            {
                // Returns a reference to the view model's field, so the initialization and
                // computation calls write into the view model's own struct instead of a copy.
                return ref viewModel.HCMInPtrTWSC;
            }
        }

        /// <summary>
        /// Result of the last DataChanged run, where 1 means the computation reported a failure. It
        /// starts at 1, so UpdateDataTWSC reports 1 if no DataChanged run has yet reset it.
        /// </summary>
        private int _computeResult = 1;
        /// <summary>
        /// Rows inserted by SetHCM6thTWSCNodeRows, kept so RemoveHCM6thRows can take out exactly
        /// these rows and no others.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        /// <summary>
        /// Constructor
        /// </summary>
        public HCM6thTWSCNodeForm()
        {
            InitializeComponent();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            // Also called by ComputationHCM6thTWSC with null arguments when the computation fails,
            // to return the user to the map.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Prep data before opening the window
        /// </summary>
        protected override void FormPrepare()
        {
            // Takes the main frame's current node, which the single-node path below reads back
            // through viewModel.NodeId.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            // Clears and then refills the selection from the main frame, so nodes left from an
            // earlier opening do not linger.
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            // A non-empty selection list switches the form to multi-node mode. Otherwise it binds
            // to the single current node and approach.
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }
            // When HCM6thTWSCForm owns this form, the main frame's current form type is left as it
            // is instead of being set to this form's type.
            if (!(OwnerForm is HCM6thTWSCForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        protected override void OnOwnerChanged()
        {
            // Runs on every owner change, so the title is reset even if something else changed it.
            PropertyGrid.Title = "HCM 6th Intersection";
        }

        /// <summary>
        /// After the window is loaded
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void FormCreate(object Sender, EventArgs e)
        {
            // The view model must exist before SetHCM6thTWSCNodeRows runs, because that method
            // reads the unit setting through viewModel.Project.
            base.FormCreate(Sender, e);
            viewModelItems = new ObservableCollection<HCM6thTWSCNodeViewModel>();
            viewModel = new HCM6thTWSCNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();
            // From here on, every property change on the view model sends it through DataChanged
            // and the HCM computation.
            viewModel.PropertyChanged += new PropertyChangedEventHandler(this.DataChanged);
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            SetupGrid(PropertyGrid, false);

            SetHCM6thTWSCNodeRows();
            Panel1.Visibility = Visibility.Collapsed;

            // The form starts with no node. DataChanged skips the computation until FormPrepare or
            // SetNodeApproachProject assigns one.
            viewModel.Node = null;
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int ApproachIndex;
            CoreNode CurrentNode;
            // Nothing can be opened without a current node.
            if (viewModel.NodeId == 0)
            {
                return;
            }
            // The approach index comes from the third character of the clicked control's name, so
            // a name shorter than three characters throws.
            ApproachIndex = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            CurrentNode = viewModel.Project.ActiveNetwork.NetNode((int)viewModel.NodeId);
            // A nonzero index is ignored when the node has no adjacent node in that direction.
            if (ApproachIndex > 0 && CurrentNode.GetAdjacentNodeId(ApproachIndex) == 0)
            {
                return;
            }
            // Index 0 opens the node-level view and indexes other than 5 open that approach, both
            // in the user's chosen form type. Index 5 opens nothing.
            if (ApproachIndex == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, ApproachIndex, true, TFormView.fvUseCurrent);
            }
            else if (ApproachIndex != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, ApproachIndex, true, TFormView.fvUseCurrent);
            }
        }

        /// <summary>
        /// This computation is done after InitializeData
        /// </summary>
        /// <param name="totalLaneCount"></param>
        /// <param name="bShowError"></param>
        /// <returns></returns>
        private int ComputationHCM6thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int ComputeResult = 0;

            // Zero lanes with bShowError set logs a "no movement info" error and returns 0 without
            // calling the computation. With bShowError cleared, the computation still runs on zero
            // lanes.
            if ((totalLaneCount == 0)
                && bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_TWSC_NO_MOVEMENT_INFO);
                return ComputeResult;
            }

            CoreNode Node = viewModel.Project.ActiveNetwork.NetNode((int)viewModel.NodeId);

            try
            {
                // The cast throws for a node that is not a CoreIntersection, and the catch below
                // reports that exception.
                ComputeResult = HCM6th_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)Node, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message
                                        , "HCM6thTWSCNodeForm.ComputationHCM6thTWSC", TExceptionLevel.elError, "Main");
            }

            // The failure text is read from the struct's errorMessage byte array, which the
            // computation fills in. Only a return of exactly 1 is treated as a failure.
            if ((ComputeResult == 1)
                && bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));
                CloseBoxClick(this, null);
                return ComputeResult;
            }

            return ComputeResult;
        }

        /// <summary>
        /// Copy data from node to HCM data object
        /// </summary>
        /// <param name="currentNode"></param>
        private int InitializeDataHCM6thTWSC(CoreNode currentNode)
        {
            int InitializeDataTotalLaneCount = 0;

            try
            {
                InitializeDataTotalLaneCount = HCM6th_TWSCSupport.InitializeIntersectionData((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message
                                        , "HCM6thTWSCNodeForm.InitializeDataHCM6thTWSC", TExceptionLevel.elError, "Main");
            }

            return InitializeDataTotalLaneCount;
        }

        /// <summary>
        /// Set up the grid for multiple nodes.
        /// </summary>
        /// <param name="a_net"></param>
        private void SetIMulti(SynNetwork a_net)
        {
            int ApproachId = 0;
            int NodeId = 0;
            int CurrentNodeIndex = 0;
            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            // Takes the main frame out of full-screen child mode before the grid is refreshed.
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref CurrentNodeIndex, ref NodeId, ref ApproachId);
            // UpdateData rebinds the grid, and UpdateToolBar then reflects the new state.
            UpdateData();
            UpdateToolBar();
        }

        /// <summary>
        /// Set up the grid depending on whether metric or U.S.
        /// </summary>
        private void SetHCM6thTWSCNodeRows()
        {
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow Row;

            // Metric coordinates show one decimal in meters and U.S. coordinates show whole feet.
            // Both use the same coordinate bounds.
            if (_bMetric)
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "X East (m):",
                    RowTooltip = "Editable: X Coordinate or East, meters"
                };
            }
            else
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet"
                };
            }
            // Every inserted row is added to _codeCreatedRows so a later unit change can remove it
            // again.
            PropertyGrid.Rows.Insert(HCM6thRowXCoordinateIndex, Row);
            _codeCreatedRows.Add(Row);

            if (_bMetric)
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Y North (m):",
                    RowTooltip = "Editable: Y Coordinate or North, meters"
                };
            }
            else
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowYCoordinateIndex, Row);
            _codeCreatedRows.Add(Row);

            if (_bMetric)
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Z Elevation (m):",
                    RowTooltip = "Editable: Z Coordinate or elevation, meters"
                };
            }
            else
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowZCoordinateIndex, Row);
            _codeCreatedRows.Add(Row);

            // Read-only result rows use the SynchroDataBlueColor resource. The as cast gives null
            // if that resource is missing or is not a Brush.
            Row = new TextSynchroGridRow
            {
                FieldName = "HCMNodeCtrlType",
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Control Type",
                RowTooltip = "Read-only: HCM Control Type",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(HCM6thRowHCMNodeCtrlTypeIndex, Row);
            _codeCreatedRows.Add(Row);

            // Delay is shown rounded to one decimal and limited to 0 to 1000 seconds per vehicle.
            Row = new DecimalSynchroGridRow
            {
                FieldName = "HCMNodeDelay",
                IsReadOnly = true,
                MinValue = 00000,
                MaxValue = 1000,
                DecimalPlaces = 1,
                RoundType = RoundType.Rounded,
                RowLabel = "HCM Intersection Delay (s/veh)",
                RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(HCM6thRowHCMNodeDelayIndex, Row);
            _codeCreatedRows.Add(Row);

            Row = new TextSynchroGridRow
            {
                FieldName = "HCMNodeLOS",
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Intersection LOS",
                RowTooltip = "Read-only: HCM Intersection LOS",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
            // Each cell-style refresh asks DisableIfNoControlDelay whether the LOS cell should be
            // enabled.
            Row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNoControlDelay);
            PropertyGrid.Rows.Insert(HCM6thRowHCMNodeLOSIndex, Row);
            _codeCreatedRows.Add(Row);

            Row = new DecimalSynchroGridRow
            {
                FieldName = "AnalysisPeriod",
                IsReadOnly = true,
                MinValue = 00000,
                MaxValue = 100,
                DecimalPlaces = 2,
                RoundType = RoundType.Rounded,
                RowLabel = "Analysis Period (h)",
                RowTooltip = "Read-only: Analysis Period (h)",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(HCM6thRowAnalysisPeriodIndex, Row);
            _codeCreatedRows.Add(Row);

            // Only the label and tooltip change with the unit system, while the 1 to 100 range and
            // one decimal are the same in both.
            if (_bMetric)
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "PedWalkingSpd",
                    IsReadOnly = true,
                    MinValue = 00001,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (m/s)",
                    RowTooltip = "Read-only: Ped Walking Speed (m/s)",
                    Foreground = Resources["SynchroDataBlueColor"] as Brush
                };
            }
            else
            {
                Row = new DecimalSynchroGridRow
                {
                    FieldName = "PedWalkingSpd",
                    IsReadOnly = true,
                    MinValue = 00001,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (ft/s)",
                    RowTooltip = "Read-only: Ped Walking Speed (ft/s)",
                    Foreground = Resources["SynchroDataBlueColor"] as Brush
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowPedWalkingSpdIndex, Row);
            _codeCreatedRows.Add(Row);

            // The only editable non-coordinate row here. Its choices come from the
            // YesNoComboValues resource, which shows Name and stores Value.
            Row = new ComboSynchroGridRow
            {
                FieldName = "IncludeUpstreamSignalInAnalysis",
                ItemsSource = Resources["YesNoComboValues"] as ArrayList,
                DisplayMember = "Name",
                ValueMember = "Value",
                RowLabel = "Include Upstream Signal?",
                RowTooltip = "Editable: Is upstream signal to be included in analysis"
            };
            PropertyGrid.Rows.Insert(HCM6thRowIncludeUpstreamSignalInAnalysisIndex, Row);
            _codeCreatedRows.Add(Row);
        }

        /// <summary>
        /// Remove the rows
        /// </summary>
        private void RemoveHCM6thRows()
        {
            // ClearEvents detaches handlers such as the LOS style handler, so removed rows stop
            // calling back into this form.
            foreach (SynchroGridRow Row in _codeCreatedRows)
            {
                Row.ClearEvents();
                PropertyGrid.Rows.Remove(Row);
            }
            // Emptying the list keeps a later rebuild from trying to remove rows that are already
            // gone.
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Return whether to be enabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // The as cast gives null if the cell's data is not this view model type, and the next
            // line would then throw.
            HCM6thTWSCNodeViewModel vmHCMTWSC = e.ColumnData as HCM6thTWSCNodeViewModel;
            // Enablement is decided by the view model's EventHandler, and this method only passes
            // the result to the grid.
            e.IsEnabled = vmHCMTWSC.EventHandler.DisableIfNoControlDelay();
        }

        /// <summary>
        /// Return the control forming the property sheet
        /// </summary>
        /// <returns></returns>
        public SynchroGrid GetPropSheet()
        {
            // Gives outside callers the grid that holds this form's rows.
            return PropertyGrid;
        }

        /// <summary>
        /// Get the type
        /// </summary>
        /// <returns></returns>
        protected override eChildWindow PropFormType()
        {
            // Identifies this form to the main frame, for example in FormPrepare.
            return eChildWindow.cwHCM6thTWSCForm;
        }

        /// <summary>
        /// Public HCM TWCS
        /// </summary>
        /// <returns></returns>
        public int UpdateDataTWSC()
        {
            UpdateData();
            return _computeResult;
        }

        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // A change of unit system since the rows were built rebuilds every code-made row
                // with the matching labels and precision.
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM6thRows();
                    SetHCM6thTWSCNodeRows();
                }

                viewModel.NotifyPropertyChanged("");

                // Bind to our datacontext
                PropertyGrid.ItemsSource = viewModelItems;
                // Re-evaluates cell styles, including the LOS enablement rule, after the data is
                // refreshed.
                PropertyGrid.RefreshCellStyles();

                // The active cell is restored only while the grid has focus, so the form does not
                // take focus away from elsewhere.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message
                                                            , "HCM6thTWSCNodeForm.UpdateData", TExceptionLevel.elError, "Main");
            }
        }
        /// <summary>
        /// Overriding the function to include specific computational routines that must be done for HCM TWSC.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode Node = null;
            int TotalLaneCount = 0;
            // Reset first so a run that skips the computation reports success.
            _computeResult = 0;
            // The computation runs only when a node is selected and its InitializeDataHCM6thTWSC
            // call finds lanes. A lane count of 0 skips it without logging an error.
            if (viewModel.NodeId > 0)
            {
                Node = viewModel.Node;
                if (Node != null)
                {
                    TotalLaneCount = InitializeDataHCM6thTWSC(Node);
                    if (TotalLaneCount != 0)
                    {
                        // On failure the method returns right away, skipping the network and
                        // controller updates below. For example, if the computation returns 1 for
                        // node 7, the error is logged, the map view opens and _computeResult stays
                        // 1.
                        if (1 == ComputationHCM6thTWSC(TotalLaneCount))
                        {
                            _computeResult = 1;
                            return;
                        }
                    }
                }
            }

            // Also false when Node is null, so the network calculations run only for an
            // intersection.
            if (Node is CoreIntersection)
            {
                // Natural cycles, network MOEs and ICU are recomputed for this node after each
                // successful or skipped HCM computation.
                viewModel.Project.ActiveNetwork.CalcNatCycs((int)viewModel.NodeId);
                viewModel.Project.ActiveNetwork.CalcNetMOEs((int)viewModel.NodeId);
                SynNodeSModel.PerformICUCalc((CoreIntersection)Node);
            }

            // These two steps run for every change that does not fail, including when no node is
            // selected.
            viewModel.UpdateControllerValues();
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Sets local node fields from given local variables
        /// </summary>
        /// <param name="i"></param>
        public void SetLocalI(int i)
        {
            // Resolves the node through the active network, so Project must already be set.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Set the node, approach and project shown by the form
        /// </summary>
        /// <param name="node_id"></param>
        /// <param name="approach_id"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string MessageReturned = string.Empty;
            int i = 0;
            int ApproachId = 0;
            int CurrentNodeIndex = 0;
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            // Any approach id above zero refreshes the selected cell, hides the form and returns,
            // because this form shows only nodes.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return MessageReturned;
            }
            // The project is set before the node, because the node is looked up through that
            // project's active network.
            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref CurrentNodeIndex, ref i, ref ApproachId);
            UpdateData();
            UpdateToolBar();
            // The returned message is always empty.
            return MessageReturned;
        }

        /// <summary>
        /// Performs no work, because the grid is built in FormCreate and filled by FormPrepare and
        /// UpdateData.
        /// </summary>
        protected override void Loaded()
        {
        }

    }
}
