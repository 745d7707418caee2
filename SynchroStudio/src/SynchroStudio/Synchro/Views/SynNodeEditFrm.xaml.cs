/*
 * Shows and edits one network node, or a selection of several nodes, in a property grid whose rows
 * depend on the kind of node. FormCreate builds a single NodeViewModel, subscribes DataChanged to
 * its PropertyChanged event and sets up the grid. FormPrepare, SetNodeApproachProject or SetIMulti
 * then point that view model at a node or a selection and call UpdateData. UpdateData picks a row
 * set with GetRowSetByNodeType, rebuilds the rows through SetNodeRows only when the set or the
 * unit system changes, and keeps focus on the same kind of row. Each row's style handler enables
 * or disables its cell from the view model's node, time plan and selection, and the button rows
 * start ATMS import or export, or cycle and split optimization inside project transactions.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.Helpers;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System.ComponentModel;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynNodeEditFrm.xaml
    /// </summary>
    public partial class SynNodeEditFrm : PropertyForm
    {
        /// <summary>
        /// Records the unit system the current grid rows were built for. SetNodeRows sets it from
        /// the active network, and UpdateData compares it with the network again to decide whether
        /// the metric or imperial labels, decimal places and ranges must be rebuilt.
        /// </summary>
        private bool _bMetric;
        /// <summary>
        /// Holds the one NodeViewModel created in FormCreate. It becomes the grid's ItemsSource,
        /// and the cell handlers receive that same object back as e.ColumnData.
        /// </summary>
        protected ObservableCollection<NodeViewModel> viewModelItems;
        /// <summary>
        /// State shared by almost every member: the node being shown (null while several nodes are
        /// selected), the selected ids in MultipleNodes, and the project. Most members dereference
        /// it, so FormCreate must have run before they are called.
        /// </summary>
        protected NodeViewModel NodeFormViewModel;
        /// <summary>
        /// Row set the grid rows were last built from. Both row-set fields start as Array.Empty,
        /// which returns one cached instance, so they compare equal until UpdateData first assigns
        /// a real row set. UpdateData compares them by reference.
        /// </summary>
        internal eNodeRow[] LastRowSet = Array.Empty<eNodeRow>();
        /// <summary>
        /// Row set chosen for the node now shown. SetNodeRows builds grid rows from it in order,
        /// and CarryOverFocusedRow maps the previously selected row into it.
        /// </summary>
        internal eNodeRow[] CurrentRowSet = Array.Empty<eNodeRow>();

        public override SynProject PropFormProject
        {
            get => NodeFormViewModel.Project;
            set => NodeFormViewModel.Project = value;
        }
        public override int PropFormNodeId
        {
            get => NodeFormViewModel.NodeId;
            // The setter takes an id and resolves it to a node of the project's active network, so
            // Project must already be set. The getter reads the id back from the view model.
            set => NodeFormViewModel.Node = NodeFormViewModel.Project.ActiveNetwork.NetNode(value); 
        }
        /// <summary>
        /// This form works on nodes only. The approach id always reads as 0, and assignments to it
        /// are ignored.
        /// </summary>
        public override int PropFormApproachId
        {
            get => 0;
            set {;}
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SynNodeEditFrm()
        {
            // Grid setup and view model creation happen later, in FormCreate. Members that touch
            // NodeFormViewModel must not run before that.
            InitializeComponent();
        }

        /// <summary>
        /// Runs when OwnerForm changes. Panel1 is visible only while the form has no owner, so a
        /// docked form shows no panel of its own.
        /// </summary>
        protected override void OnOwnerChanged()
        {            
            //move close button from floating form to docked form
            if (OwnerForm != null)
            {
                Panel1.Visibility = Visibility.Collapsed;
            }
            else
            {
                Panel1.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Called after constructor, sets up grid
        /// </summary>
        /// <remarks>
        /// Only called once, to set up grid.
        /// Rows must be set after connection to project.
        /// </remarks>
        /// <param name="Sender">Event sender object</param>
        /// <param name="e">Event arguments</param>
        public new void FormCreate(Object Sender, EventArgs e)
        {
            // Base setup runs first. The view model, the combo list and the grid are created only
            // after it.
            base.FormCreate(Sender, e);
            // The grid takes a collection as its ItemsSource. This form has one view model, which
            // serves both single nodes and selections, so the collection holds exactly one item.
            viewModelItems = new ObservableCollection<NodeViewModel>();
            NodeFormViewModel = new NodeViewModel();
            viewModelItems.Add(NodeFormViewModel);
            // The selection starts empty. FormPrepare or SetIMulti fill it later from the main
            // form.
            NodeFormViewModel.MultipleNodes.Clear();
            // Every property change on the view model runs DataChanged. That handler recalculates
            // the node's results and reloads the combos, so an edit in the grid refreshes the
            // derived values straight away.
            NodeFormViewModel.PropertyChanged += DataChanged;
            // The project must be set before any node id is resolved, because PropFormNodeId,
            // SetLocalI and FormPrepare all look nodes up through Project.ActiveNetwork.
            NodeFormViewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            //set combo box values
            var refToComboValues = Resources["RefToComboValues"] as ArrayList;
            // Fills the shared RefToComboValues resource with five entries. Each entry's Value is
            // its index 0 to 4, and its Name comes from GrapHelpUnitUnit.refToType. The list is
            // appended to and never cleared, so this loop must run only once, as the remarks above
            // require.
            for (var i = 0; i <= 4; i++)
            {
                refToComboValues.Add(new ComboBoxStringItem { Name = GrapHelpUnitUnit.refToType[i], Value = i });
            }

            // The node rows themselves come later, from UpdateData through SetNodeRows, once a
            // node or selection and the network's units are known.
            SetupGrid(PropertyGrid, false);
            // The form starts with no node shown until FormPrepare or SetNodeApproachProject
            // assign one.
            NodeFormViewModel.Node = null; 
        }

        protected override void FormPrepare()
        {
            // Shows the map's current node first. If the main form has a multi-node selection, the
            // SetIMulti branch below replaces this node with null.
            NodeFormViewModel.Node = NodeFormViewModel.Project.ActiveNetwork
                .NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            NodeFormViewModel.MultipleNodes.Clear();
            // Copies the main form's list of selected node ids into the view model. The list is
            // cleared first so that ids from an earlier selection do not remain.
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(NodeFormViewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            // A non-empty selection takes priority over the current node. SetIMulti shows the
            // selection; otherwise the single node and the main form's current approach go to
            // SetNodeApproachProject.
            if (NodeFormViewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(NodeFormViewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }
            // The main form's current form type is left unchanged when this form is owned by
            // SynTimingFrm, SynSigningFrm or TPhaseWnd. These are the same owners for which
            // SetNodeApproachProject returns without changes.
            if (!(OwnerForm is SynTimingFrm || OwnerForm is SynSigningFrm || OwnerForm is TPhaseWnd))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        /// <summary>
        /// Clicking on a node navigation button opens the property form for this node or its adjacent node
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// Edit Notes:
        /// The digit at the end of the button name selects the direction of the adjacent node
        /// </remarks>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int nNodeType;
            CoreNode pNode;

            nNodeType = 0;
            // With no single node shown, which includes a multi-node selection, the navigation
            // buttons do nothing.
            if (NodeFormViewModel.NodeId == 0) { return; }
            // The third character of the button's name, converted by GrapHelpUnitUnit.dVal,
            // selects the direction. For a button named SB4 that character is '4'. A result of 0
            // means this node itself.
            nNodeType = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            pNode = NodeFormViewModel.Project.ActiveNetwork.NetNode(NodeFormViewModel.NodeId);
            // A direction with no adjacent node, where GetAdjacentNodeId returns 0, makes the
            // click a no-op.
            if (nNodeType > 0 && pNode.GetAdjacentNodeId(nNodeType) == 0) { return; }
            // Both branches open the user's chosen form type for the current node id and pass the
            // direction along as the approach argument. Direction 5 opens nothing.
            if (nNodeType == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), NodeFormViewModel.NodeId, nNodeType, true, TFormView.fvUseCurrent);
            }
            else if (nNodeType != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), NodeFormViewModel.NodeId, nNodeType, true, TFormView.fvUseCurrent);
            }
        }

        /// <summary>
        /// Clicking on the Close button shuts this form
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// Edit Notes:
        /// This is the handler for what happens when the Close Box is clicked
        /// </remarks>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            // Closing switches the main window back to the map view; this form is not closed
            // directly here.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }


        /// <summary>
        /// Handle click of ATMS import button on Node form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ATMSImportClick(object sender, SynchroGridCellEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain._log.Info("ATMS Import from Node Settings");
            NodeViewModel viewModel = e.ColumnData as NodeViewModel;
            // Import applies only to a SynSignal that has a time plan. For any other view model,
            // node or missing time plan, the click does nothing beyond the log entry.
            if (viewModel != null && viewModel.Node != null && viewModel.Node is SynSignal && viewModel.TimePlan != null)
            {
                // Locked timings block the import. The message goes to the project error log under
                // the timings log type, and no import form opens.
                if (((CoreTimePlan)viewModel.TimePlan).timePlanScenario.mTimePlanIsLocked)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE,
                        CommonConstants.TIMINGS_LOCKED_ATMS_IMPORT_MESSAGE);
                }
                else
                {
                    SynMainFrmModel.frmSynchroMain.SetupATMSForms("Node Settings", eViewId.vATMSImport, null);
                }
            }
        }

        /// <summary>
        /// Handle click of ATMS export button on Node form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ATMSExportClick(object sender, SynchroGridCellEventArgs e)
        {
            // Export opens its form without the signal and lock checks that guard the import.
            SynMainFrmModel.frmSynchroMain.SetupATMSForms("Node Settings", eViewId.vATMSExport, null);
        }


        /// <summary>
        /// Handle click of cycle optimization for node.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptCyclesClick(object sender, SynchroGridCellEventArgs e)
        {
            // When CommonLicensingUnit.NotAllowedForLightMessage returns true, the handler exits
            // before any work, including the final ClearStatus.
            if (CommonLicensingUnit.NotAllowedForLightMessage()) return;
            NodeViewModel viewModel = e.ColumnData as NodeViewModel;
            if (viewModel != null)
            {
                bool timingLocked = false;
                // Sets how many nodes to process. By default this is the selection length, but a
                // shown single node (NodeId > 0) replaces it with 1, and the selection list is
                // then ignored. For example, three selected ids with NodeId 0 give three passes,
                // while NodeId 12 gives one pass over node 12.
                int numberSelectedNodes = viewModel.MultipleNodes.Len();
                if (viewModel.NodeId > 0)
                {
                    numberSelectedNodes = 1;
                }
                for (int j = 0; j <= numberSelectedNodes - 1; j++)
                {
                    int nodeId;
                    if (viewModel.NodeId > 0)
                    {
                        nodeId = viewModel.NodeId;
                    }
                    else
                    {
                        nodeId = viewModel.MultipleNodes.GetListIntegerValue(j);
                    }
                    // Each pass resolves its id through the active network before its transaction
                    // begins.
                    CoreNode selectedNode = viewModel.Project.ActiveNetwork.NetNode(nodeId);
                    // Each node gets its own transaction and wait cursor. If a calculation throws,
                    // the finally block still ends the transaction and restores the cursor before
                    // the exception propagates, and the remaining nodes are not processed.
                    viewModel.Project.BeginTrans(true);
                    Mouse.OverrideCursor = Cursors.Wait;
                    try
                    {
                        // Reset for each node, so a lock on an earlier node does not produce a
                        // message for a later unlocked one.
                        timingLocked = false;
                        // Nodes that are not CoreSignal pass through their transaction with no
                        // change.
                        if (selectedNode is CoreSignal)
                        {
                            if (!selectedNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                            {
                                // The natural cycle is recalculated first and then passed as the
                                // cycle length to OptimizeSplits. Cycle optimization here
                                // therefore means re-splitting the node's phases at its freshly
                                // calculated natural cycle.
                                viewModel.Project.ActiveNetwork.CalcNatCycs(nodeId);   // the natural cycle as it is now
                                ((SynTimePlan)selectedNode.GetTimePlan()).OptimizeSplits((int)selectedNode.GetTimePlan().timePlanScenario.mNaturalCycle);
                            }
                            else
                            {
                                timingLocked = true;
                            }
                        }
                    }
                    finally
                    {
                        viewModel.Project.EndTrans(default);
                        Mouse.OverrideCursor = null;
                    }
                    // The lock message is logged after the transaction has ended, once for each
                    // locked signal. With two locked signals selected, it appears twice.
                    if (timingLocked)
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE,
                            CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
                    }
                }
            }
            // Runs on every path past the licence check, including when ColumnData is not a
            // NodeViewModel.
            SynMainFrmModel.frmSynchroMain.ClearStatus();
        }


        /// <summary>
        /// Handle click of phase split optimization for node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptSplitsClick(object sender, SynchroGridCellEventArgs e)
        {
            // Same licence gate as the cycle handler: when it reports a restriction, nothing runs,
            // not even ClearStatus.
            if (CommonLicensingUnit.NotAllowedForLightMessage()) return;
            NodeViewModel viewModel = e.ColumnData as NodeViewModel;
            if (viewModel != null)
            {
                bool TimingLocked = false;
                // Same node-count rule as OptCyclesClick: one pass for a shown node, otherwise one
                // pass for each selected id.
                int numberSelectedNodes = viewModel.MultipleNodes.Len();
                if (viewModel.NodeId > 0)
                {
                    numberSelectedNodes = 1;
                }
                for (int j = 0; j <= numberSelectedNodes - 1; j++)
                {
                    int nodeId;
                    if (viewModel.NodeId > 0)
                    {
                        nodeId = viewModel.NodeId;
                    }
                    else
                    {
                        nodeId = viewModel.MultipleNodes.GetListIntegerValue(j);
                    }
                    CoreNode selectedNode = viewModel.Project.ActiveNetwork.NetNode(nodeId);
                    // As in the cycle handler, each node has its own transaction, and the finally
                    // block ends it and restores the cursor even when optimization throws.
                    viewModel.Project.BeginTrans(true);
                    Mouse.OverrideCursor = Cursors.Wait;
                    try
                    {
                        // Cleared for each node so the lock message reflects only the node in this
                        // pass.
                        TimingLocked = false;
                        if (selectedNode is CoreSignal)
                        {
                            // Unlike the cycle handler, splits are optimized at the time plan's
                            // existing cycle length (mTimePlanCycle), and no natural cycle is
                            // calculated.
                            if (selectedNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                            {
                                TimingLocked = true;
                            }
                            else ((SynTimePlan)selectedNode.GetTimePlan()).OptimizeSplits(selectedNode.GetTimePlan().timePlanScenario.mTimePlanCycle);
                        }
                        // Here the lock message is logged inside the try, before EndTrans runs,
                        // once for each locked signal.
                        if (TimingLocked)
                        {
                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE,
                                CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
                        }
                    }
                    finally
                    {
                        viewModel.Project.EndTrans(default);
                        Mouse.OverrideCursor = null;
                    }
                }
            }
            SynMainFrmModel.frmSynchroMain.ClearStatus();
        }


        /// <summary>
        /// Requires Project to be attached.
        /// </summary>
        private void SetNodeRows()
        {
            var r = new SynchroGridRow();
            var rowType = eNodeRow.rowLabel;

            // Records the unit system these rows use, so the next UpdateData can tell whether the
            // network's units changed.
            _bMetric = ((CoreNetwork)NodeFormViewModel.Project.ActiveNetwork).mIsMetric;
            // ClearEvents runs on each old row before the rows are removed, because every rebuild
            // creates new rows with freshly attached handlers.
            foreach (var row in PropertyGrid.Rows)
            {
                row.ClearEvents();
            }

            PropertyGrid.Rows.Clear();

            // Rows are added in CurrentRowSet order. Only rowLabel entries are skipped.
            foreach (var eNodeRow in CurrentRowSet)
            {
                rowType = eNodeRow;
                switch (rowType)
                {
                    // A rowLabel entry adds no grid row at all, because continue skips the Add at
                    // the end of the loop.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowLabel:
                        //Row 0 border, not used
                        continue;

                    // The node id row accepts whole numbers from 0 up to
                    // GrapHelpUnitUnit.MAX_NODE_ID.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowNode:
                        //Row 1 Node Id
                        r = new NumberSynchroGridRow()
                        {
                            FieldName = "NodeId",
                            MinValue = 0,
                            MaxValue = GrapHelpUnitUnit.MAX_NODE_ID,
                            RowLabel = "Node #",
                            RowTooltip = "Editable: Intersection Node ID number",
                        };
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    // The controller id is display-only. Every read-only row in this switch uses
                    // the SynchroDataBlueColor resource as its foreground.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowATMSControllerID:
                        // Controller ID of signal
                        r = new NumberSynchroGridRow()
                        {
                            FieldName = "ATMSControllerID",
                            IsReadOnly = true,
                            MinValue = 0,
                            MaxValue = 99999,
                            RowLabel = "ATMS.now Controller ID",
                            RowTooltip = "Read-only: ATMS.now Controller ID number",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotSynSignal;
                        break;

                    // The import and export rows are buttons. Their clicks go to ATMSImportClick
                    // and ATMSExportClick, which read the view model from the click's ColumnData.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowATMSImport:
                        //Row 3 ATMS Import
                        r = new ButtonSynchroGridRow()
                        {
                            FieldName = "ATMSImport",
                            RowLabel = "Import from ATMS.now",
                            RowTooltip = "Editable: Import from ATMS.now",
                        };
                        r.CellUpdateStyle += DisableIfSupportNotValid;
                        ((ButtonSynchroGridRow)r).Click += ATMSImportClick;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowATMSExport:
                        //Row 4 ATMS Export
                        r = new ButtonSynchroGridRow()
                        {
                            FieldName = "ATMSExport",
                            RowLabel = "Export to ATMS.now",
                            RowTooltip = "Editable: Export to ATMS.now",
                        };
                        r.CellUpdateStyle += DisableIfSupportNotValid;
                        ((ButtonSynchroGridRow)r).Click += ATMSExportClick;
                        break;

                    // The zone text is limited to 8 characters.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowZone:
                        //Row 5 Zone Type
                        r = new TextSynchroGridRow
                        {
                            FieldName = "Zone",
                            MaxLength = 8,
                            RowLabel = "Zone",
                            RowTooltip = "Editable: Intersection Zone"
                        };
                        break;

                    // The X, Y and Z rows each come in two variants chosen by _bMetric: meters
                    // with one decimal place, or feet with none. Both share the MIN_COORDINATE to
                    // MAX_COORDINATE range. Because of these variants, a change in the network's
                    // units forces SetNodeRows to run again.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowX:
                        //Row 6 X Coordinate
                        if (_bMetric)
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "XCoordinate",
                                MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                                MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                                DecimalPlaces = 1,
                                RowLabel = "X East (m)",
                                RowTooltip = "Editable: X Coordinate or East, meters"
                            };
                        }
                        else
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "XCoordinate",
                                MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                                MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                                DecimalPlaces = 0,
                                RowLabel = "X East (ft)",
                                RowTooltip = "Editable: X Coordinate or East, feet"
                            };
                        }
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowY:
                        //Row 7 Y Coordinate
                        if (_bMetric)
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "YCoordinate",
                                MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                                MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                                DecimalPlaces = 1,
                                RowLabel = "Y North (m)",
                                RowTooltip = "Editable: Y Coordinate or North, meters"
                            };
                        }
                        else
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "YCoordinate",
                                MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                                MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                                DecimalPlaces = 0,
                                RowLabel = "Y North (ft)",
                                RowTooltip = "Editable: Y Coordinate or North, feet"
                            };
                        }
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowZ:
                        //Row 8 Z Coordinate
                        if (_bMetric)
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "ZCoordinate",
                                MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                                MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                                DecimalPlaces = 1,
                                RowLabel = "Z Elevation (m)",
                                RowTooltip = "Editable: Z Coordinate or elevation, meters"
                            };
                        }
                        else
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "ZCoordinate",
                                MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                                MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                                DecimalPlaces = 0,
                                RowLabel = "Z Elevation (ft)",
                                RowTooltip = "Editable: Z Coordinate or elevation, feet"
                            };
                        }
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    // The control type combo reads its items from the view model's
                    // ControllerComboValues field through ItemsSourceField. RefTo and Yield, by
                    // contrast, bind directly to form resources. DisableController decides whether
                    // this row is editable.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowController:
                        //Row 9 Control Type
                        r = new ComboSynchroGridRow
                        {
                            FieldName = "Controller",
                            ValueMember = "Value",
                            DisplayMember = "Name",
                            ItemsSourceField = "ControllerComboValues",
                            RowLabel = "Control Type",
                            RowTooltip = "Editable: Type of signal control, roundabout, or unsignalized."
                        };
                        r.CellUpdateStyle += DisableController;
                        break;

                    // The description row accepts up to 4095 characters.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowMemo:
                        // Row 10 Description
                        r = new MultilineSynchroGridRow()
                        {
                            FieldName = "Description",
                            MaxLength = 4095,
                            RowLabel = "Description",
                            RowTooltip = "Editable: Notes for intersection"
                        };
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    // Cycle is a text row. DisableCycle enables it unless the view model's Cycle
                    // text is exactly "disabled".
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowCycle:
                        //Row 12 Cycle Length
                        r = new TextSynchroGridRow
                        {
                            FieldName = "Cycle",
                            RowLabel = "Cycle Length (s)",
                            RowTooltip = "Editable: Intersection Cycle Length (s)"
                        };
                        r.CellUpdateStyle += DisableCycle;
                        break;

                    // The Lock Timings row is styled by DisableTimings. Besides enabling the row,
                    // that handler closes ATMS views while a shown signal is locked.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowLock:
                        //Row 13, Lock the timings
                        r = new CheckSynchroGridRow
                        {
                            FieldName = "LockTimings",
                            RowLabel = "Lock Timings",
                            RowTooltip = "Editable: Lock timings, prevents edits",
                        };
                        r.CellUpdateStyle += DisableTimings;
                        break;

                    // The two optimization buttons attach only a Click handler. Their handlers
                    // skip nodes that are not signals, and they log a message for locked ones.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowOptCycle:
                        //Row 14 Cycle Optimization
                        r = new ButtonSynchroGridRow
                        {
                            FieldName = "OptCycle",
                            RowLabel = "Optimize Cycle Length",
                            RowTooltip = "Editable: Click to optimize cycle length of selected intersection(s)",
                        };
                        ((ButtonSynchroGridRow)r).Click += OptCyclesClick;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowOptSplits:
                        //Row 15 Split Optimization
                        r = new ButtonSynchroGridRow
                        {
                            FieldName = "OptSplits",
                            RowLabel = "Optimize Splits",
                            RowTooltip = "Editable: Click to optimize splits of selected intersection(s)",
                        };
                        ((ButtonSynchroGridRow)r).Click += OptSplitsClick;
                        break;

                    // The actuated and natural cycle rows are read-only, show one decimal place,
                    // and are styled by DisableIfNodeNotCoreSignal.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowActCycle:
                        //Row 16 Actuated Cycle
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "ActCycle",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 9000,
                            DecimalPlaces = 1,
                            RowLabel = "Actuated Cycle(s)",
                            RowTooltip = "Read-only: Actuated Cycle Length (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowNatCycle:
                        //Row 17 Natural Cycle
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "NatCycle",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 32767,
                            DecimalPlaces = 1,
                            RowLabel = "Natural Cycle(s)",
                            RowTooltip = "Read-only: Natural Cycle Length (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    // MaxVC, IntDelay and ICU attach NodeValueValid, which marks a cell invalid
                    // when its value text is exactly "Error".
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowMaxVC:
                        //Row 18 V/C Ratio
                        r = new TextSynchroGridRow()
                        {
                            FieldName = "MaxVC",
                            IsReadOnly = true,
                            RowLabel = "Max v/c Ratio",
                            RowTooltip = "Read-only: Maximum volume to capacity ratio",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellValueValid += NodeValueValid;
                        break;

                    // The delay and LOS rows use DisableDelayAndLos. That handler enables them for
                    // nodes with a time plan and for the listed unsignalized intersection types.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.RowIntDelay:
                        //Row 19 Delay
                        r = new TextSynchroGridRow()
                        {
                            FieldName = "IntDelay",
                            IsReadOnly = true,
                            RowLabel = "Intersection Delay (s)",
                            RowTooltip = "Read-only: Average delay per vehicle for intersection (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableDelayAndLos;
                        r.CellValueValid += NodeValueValid;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowIntLOS:
                        //Row 20 Level Of Service
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "IntLOS",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 9000,
                            DecimalPlaces = 0,
                            RowLabel = "Intersection LOS",
                            RowTooltip = "Read-only: Level of service for intersection",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableDelayAndLos;
                        break;

                    // The two ICU rows share DisableIfNodeNotIntersection.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.RowICU:
                        r = new TextSynchroGridRow()
                        {
                            FieldName = "ICU",
                            IsReadOnly = true,
                            RowLabel = "ICU",
                            RowTooltip = "Read-only: Intersection Capacity Utilization",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotIntersection;
                        r.CellValueValid += NodeValueValid;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.RowICULOS:
                        //Row 22 ICU LOS
                        r = new TextSynchroGridRow()
                        {
                            FieldName = "ICULOS",
                            IsReadOnly = true,
                            RowLabel = "ICU LOS",
                            RowTooltip = "Read-only: Intersection Capacity Utilization, Level of Service",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotIntersection;
                        break;

                    // Offset, RefTo, RefPhase, Master and Yield all use DisableIfActuatedControl.
                    // They are editable only for a single shown node whose time plan is not
                    // actuated.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowOffset:
                        //Row 23 Intersection Offset
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "Offset",
                            MinValue = 0,
                            MaxValue = 9000,
                            DecimalPlaces = 1,
                            RowLabel = "Offset (s)",
                            RowTooltip = "Editable: Intersection Offset (s)"
                        };
                        r.CellUpdateStyle += DisableIfActuatedControl;
                        break;

                    // RefTo binds to the resource list that FormCreate fills with five entries,
                    // values 0 to 4.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowRefTo:
                        //Row 24 Referenced to
                        r = new ComboSynchroGridRow
                        {
                            FieldName = "RefTo",
                            ValueMember = "Value",
                            DisplayMember = "Name",
                            ItemsSource = Resources["RefToComboValues"] as ArrayList,
                            RowLabel = "Referenced to",
                            RowTooltip = "Editable: Intersection Offset Referenced to "
                        };
                        r.CellUpdateStyle += DisableIfActuatedControl;
                        break;

                    // RefPhase and CoordinationMode take their items from view model fields. After
                    // each view model change, DataChanged calls LoadRefCombo and
                    // LoadCoordModeCombo.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowRefPhase:
                        //Row 25 Reference phase
                        r = new ComboSynchroGridRow
                        {
                            FieldName = "RefPhase",
                            ValueMember = "Value",
                            DisplayMember = "Name",
                            ItemsSourceField = "RefPhaseComboValues",
                            RowLabel = "Reference Phase",
                            RowTooltip = "Editable: The phase or phases that the offset is referenced to."
                        };
                        r.CellUpdateStyle += DisableIfActuatedControl;
                        break;

                    // Coordination mode is editable only when the time plan's mode is TimeOfDay,
                    // CycleRelative or SETC, as decided by DisableIfNoCoordinationMode.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowCoordinationmode:
                        //Row 26 Coordination Mode
                        r = new ComboSynchroGridRow
                        {
                            FieldName = "CoordinationMode",
                            ValueMember = "Value",
                            DisplayMember = "Name",
                            ItemsSourceField = "CoordModeComboValues",
                            RowLabel = "Coordination Mode",
                            RowTooltip = "Editable: The coordination mode of the intersection."
                        };
                        r.CellUpdateStyle += DisableIfNoCoordinationMode;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowMaster:
                        //Row 27 Master Intersection
                        r = new CheckSynchroGridRow
                        {
                            FieldName = "Master",
                            RowLabel = "Master Intersection",
                            RowTooltip = "Editable: Master Intersection keeps offset at zero"
                        };
                        r.CellUpdateStyle += DisableIfActuatedControl;
                        break;

                    // Yield binds directly to the YieldComboValues resource as it is found. Unlike
                    // RefTo, nothing in this form adds to that list.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowYield:
                        //Row 28 Yield
                        r = new ComboSynchroGridRow
                        {
                            FieldName = "Yield",
                            ValueMember = "Value",
                            DisplayMember = "Name",
                            ItemsSource = Resources["YieldComboValues"] as ArrayList,
                            RowLabel = "Yield Point",
                            RowTooltip = "Editable: How many yield points from coordinated phases."
                        };
                        r.CellUpdateStyle += DisableIfActuatedControl;
                        break;

                    // The pedestrian and yellow-reaction checkboxes, like the percentile actuated
                    // cycle rows below, are styled by DisableIfNodeNotCoreSignal.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowFlashDontWalk:
                        //Row 29 Flashing Don't Walk
                        r = new CheckSynchroGridRow
                        {
                            FieldName = "FlashDontWalk",
                            RowLabel = "Flashing Don't Walk",
                            RowTooltip = "Editable: Flashing Don't Walk"
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowStopInWalk:
                        //Row 30 Stop In Walk
                        r = new CheckSynchroGridRow
                        {
                            FieldName = "StopInWalk",
                            RowLabel = "Stop In Walk",
                            RowTooltip = "Editable: Stop In Walk"
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowNoReactionDelayOnYellow:
                        //Row 31 Mandatory Stop
                        r = new CheckSynchroGridRow
                        {
                            FieldName = "NoReactionDelayOnYellow",
                            RowLabel = "Mandatory Stop On Yellow",
                            RowTooltip = "Editable: Vehicles Have No Reaction Delay On Yellow"
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    // The four percentile actuated cycle rows (90th, 70th, 50th, 10th) differ only
                    // in field name and label; all are read-only with one decimal place.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowActCycle90:
                        //Row 32 Actuated 90th Cycle
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "ActCycle90",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 32767,
                            DecimalPlaces = 1,
                            RowLabel = "Actuated Cycle 90th (s)",
                            RowTooltip = "Read-only: 90th Percentile Actuated Cycle Length (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowActCycle70:
                        //Row 33 Actuated 70th Cycle
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "ActCycle70",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 32767,
                            DecimalPlaces = 1,
                            RowLabel = "Actuated Cycle 70th (s)",
                            RowTooltip = "Read-only: 70th Percentile Actuated Cycle Length (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowActCycle50:
                        //Row 34 Actuated 50th Cycle
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "ActCycle50",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 32767,
                            DecimalPlaces = 1,
                            RowLabel = "Actuated Cycle 50th (s)",
                            RowTooltip = "Read-only: 50th Percentile Actuated Cycle Length (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowActCycle30:
                        //Row 35 Actuated 30th Cycle
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "ActCycle30",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 32767,
                            DecimalPlaces = 1,
                            RowLabel = "Actuated Cycle 30th (s)",
                            RowTooltip = "Read-only: 30th Percentile Actuated Cycle Length (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowActCycle10:
                        //Row 36 Actuated 10th Cycle
                        r = new DecimalSynchroGridRow
                        {
                            FieldName = "ActCycle10",
                            IsReadOnly = true,
                            MinValue = 3,
                            MaxValue = 32767,
                            DecimalPlaces = 1,
                            RowLabel = "Actuated Cycle 10th (s)",
                            RowTooltip = "Read-only: 10th Percentile Actuated Cycle Length (s)",
                            Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                        };
                        r.CellUpdateStyle += DisableIfNodeNotCoreSignal;
                        break;

                    // The roundabout radius rows follow the unit switch: 20 to 900 m with one
                    // decimal place, or 6 to 300 ft in whole numbers.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowInRadius:
                        //Row 37 Inside Radius
                        if (_bMetric)
                        {
                            r = new DecimalSynchroGridRow()
                            {
                                FieldName = "InRadius",
                                MinValue = 20,
                                MaxValue = 900,
                                DecimalPlaces = 1,
                                RowLabel = "Inside Radius (m)",
                                RowTooltip = "Editable: Inside Radius of roundabout, meters",
                            };
                        }
                        else
                        {
                            r = new DecimalSynchroGridRow()
                            {
                                FieldName = "InRadius",
                                MinValue = 6,
                                MaxValue = 300,
                                DecimalPlaces = 0,
                                RowLabel = "Inside Radius (ft)",
                                RowTooltip = "Editable: Inside Radius of roundabout, feet",
                            };
                        }
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowOutRadius:
                        //Row 38 Outside Radius
                        if (_bMetric)
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "OutRadius",
                                MinValue = 20,
                                MaxValue = 900,
                                DecimalPlaces = 1,
                                RowLabel = "Outside Radius (m)",
                                RowTooltip = "Editable: Outside Radius of roundabout, meters"
                            };
                        }
                        else
                        {
                            r = new DecimalSynchroGridRow
                            {
                                FieldName = "OutRadius",
                                MinValue = 6,
                                MaxValue = 300,
                                DecimalPlaces = 0,
                                RowLabel = "Outside Radius (ft)",
                                RowTooltip = "Editable: Outside Radius of roundabout, feet"
                            };
                        }
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    // A roundabout has 1 to 3 lanes.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowCircLanes:
                        //Row 39 Circle Lanes
                        r = new NumberSynchroGridRow
                        {
                            FieldName = "CircLanes",
                            MinValue = 1,
                            MaxValue = 3,
                            RowLabel = "Roundabout Lanes (#)",
                            RowTooltip = "Editable: Number of lanes in Roundabout"
                        };
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    // The circle speed row is 10 to 90 km/h or 5 to 50 mph, in whole numbers
                    // either way.
                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowSpeed:
                        //Row 40 Circle Speed
                        if (_bMetric)
                        {
                            r = new DecimalSynchroGridRow()
                            {
                                FieldName = "Speed",
                                MinValue = 10,
                                MaxValue = 90,
                                DecimalPlaces = 0,
                                RowLabel = "Circle Speed (km/h)",
                                RowTooltip = "Editable: Traffic Speed in Circle (km/h)"
                            };
                        }
                        else
                        {
                            r = new DecimalSynchroGridRow()
                            {
                                FieldName = "Speed",
                                MinValue = 5,
                                MaxValue = 50,
                                DecimalPlaces = 0,
                                RowLabel = "Circle Speed (mph)",
                                RowTooltip = "Editable: Traffic Speed in Circle (mph)"
                            };
                        }
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowColor:
                        //Row 41 Circle Color
                        r = new ColorSynchroGridRow()
                        {
                            FieldName = "InColor",
                            RowLabel = "Inside Color",
                            RowTooltip = "Editable: Color for inside of roundabout"
                        };
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    case SynchroStudioCore.Common.SupportClasses.eNodeRow.rowTransparent:
                        //Row 42 Transparent
                        r = new CheckSynchroGridRow
                        {
                            FieldName = "Transparent",
                            RowLabel = "Transparent Circle",
                            RowTooltip = "Editable: Dont draw center of circle"
                        };
                        r.CellUpdateStyle += DisableIfNodeIsNull;
                        break;

                    default:
                        r = null;
                        break;

                }
                // Every case that reaches break adds r here; only rowLabel bypasses this line.
                PropertyGrid.Rows.Add(r);
            }
        }

        /// <summary>
        /// Only ever sets IsValueValid to false. Any value other than the exact text "Error",
        /// including null, keeps whatever validity the grid passed in.
        /// </summary>
        private void NodeValueValid(object sender, SynchroGridValueValidEventArgs e)
        {
            if (e.Value != null && e.Value.ToString() == "Error")
            {
                e.IsValueValid = false;
            }
        }

        /// <summary>
        /// Handles enabling of the cycle length box for SynSignal nodes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void DisableCycle(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // ColumnData that is not a NodeViewModel, including null, disables the cell. Any Cycle
            // text other than "disabled" enables it.
            if (e.ColumnData is NodeViewModel viewModel && viewModel.Cycle != "disabled")
            {
                e.IsEnabled = true;
            }
            else
            {
                e.IsEnabled = false;
            }
        }

        /// <summary>
        /// Enables delay and LOS for any node whose view model has a time plan. Otherwise the node
        /// is read as CoreUnsig and enabled for the two-way NS or EW, all-way and circle types.
        /// Because evaluation stops at the first true test, a node with a time plan never reaches
        /// the casts.
        /// </summary>
        protected void DisableDelayAndLos(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is NodeViewModel viewModel)
            {
                if (viewModel.TimePlan != null
                    || ((CoreUnsig)viewModel.Node).UNS_IntType is eUnsigType.u2WayNS or eUnsigType.u2WayEW
                    || ((CoreUnsig)viewModel.Node).UNS_IntType == eUnsigType.uAllWay
                    || ((CoreUnsig)viewModel.Node).UNS_IntType == eUnsigType.uCircle)
                {
                    e.IsEnabled = true;
                }
                else
                {
                    e.IsEnabled = false;
                }
            }
            else
            {
                e.IsEnabled = false;
            }
        }

        /// <summary>
        /// Needs a shown node and a time plan. A multi-node selection, where Node is null, always
        /// disables this row.
        /// </summary>
        protected void DisableIfNoCoordinationMode(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is NodeViewModel viewModel && viewModel.Node != null && viewModel.TimePlan != null)
            {
                var mode = ((CoreTimePlan)viewModel.TimePlan).GetCoordinationMode();
                if (mode == eCoordinationMode.TimeOfDay || mode == eCoordinationMode.CycleRelative || mode == eCoordinationMode.SETC)
                {
                    e.IsEnabled = true;
                }
                else
                {
                    e.IsEnabled = false;
                }
            }
            else
            {
                e.IsEnabled = false;
            }
        }

        protected void DisableIfActuatedControl(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // All of these conditions must hold to enable the row: a NodeViewModel, a shown node,
            // a time plan, and TimePlanControlTypeIsActuated returning false. A time plan that
            // reports actuated control disables the offset, reference, master and yield rows.
            if (e.ColumnData is NodeViewModel viewModel && viewModel.Node != null && viewModel.TimePlan != null && !((CoreTimePlan)viewModel.TimePlan).TimePlanControlTypeIsActuated())
            {
                e.IsEnabled = true;
            }
            else
            {
                e.IsEnabled = false;
            }
        }

        protected void DisableController(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // Starts disabled, so column data that is not a NodeViewModel leaves the row disabled.
            e.IsEnabled = false;
            if (e.ColumnData is NodeViewModel viewModel)
            {
                // Tracks the shared control type of a selection. The value stays NONE until the
                // first intersection, then takes that node's type, and becomes MULTIPLE once a
                // later intersection differs. For example, types A, A, B give A, A, then MULTIPLE.
                // Once it is MULTIPLE, every later intersection differs from it and it stays
                // MULTIPLE. Nodes that are not intersections are ignored.
                ControlTypeEnum nodeType = ControlTypeEnum.NONE_CONTROLLER_TYPE;
                if (viewModel.Node == null)
                {
                    for (var i = 0; i <= viewModel.MultipleNodes.Count - 1; i++)
                    {
                        int nodeId = viewModel.MultipleNodes.GetListIntegerValue(i);
                        var node = viewModel.Project.ActiveNetwork.NetNode(nodeId);
                        if (node is CoreIntersection)
                        {
                            if (nodeType == ControlTypeEnum.NONE_CONTROLLER_TYPE)
                            {
                                nodeType = node.GetControlType();
                            }
                            else if (nodeType != node.GetControlType())
                            {
                                nodeType = ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE;
                            }
                        }
                    }
                }
                else if (viewModel.Node is CoreIntersection)
                {
                    nodeType = viewModel.Node.GetControlType();
                }

                // Any result other than NONE, including MULTIPLE, enables the combo. A selection
                // with no intersections leaves it disabled.
                if (nodeType != ControlTypeEnum.NONE_CONTROLLER_TYPE)
                {
                    e.IsEnabled = true;
                }

                // This runs on every style refresh while an unsignalized node is shown, not only
                // at the moment its type changes.
                if (viewModel.Node is CoreUnsig)
                {
                    //if controller type was changed from signal to a unsig or roundabout, close timing view
                    MVVMDefinitionsHelper.CloseATMSViews("Control Type");
                }
            }
        }

        protected void DisableTimings(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // Starts disabled. Only a signal in the shown node or in the selection can enable the
            // checkbox.
            e.IsEnabled = false;
            if(e.ColumnData is NodeViewModel viewModel)
            {
                // Encodes the lock state: 0 means no signal seen, 1 unlocked, 2 locked (the bool
                // converts to 0 or 1, plus 1), and 3 when selected signals disagree. For example,
                // an unlocked signal followed by a locked one gives 1, then 2 differs from 1, so
                // the value becomes 3. Any non-zero value enables the checkbox.
                int locked = 0;
                if (viewModel.Node == null)
                {
                    for (var i = 0; i <= viewModel.MultipleNodes.Count - 1; i++)
                    {
                        int nodeId = viewModel.MultipleNodes.GetListIntegerValue(i);
                        var node = viewModel.Project.ActiveNetwork.NetNode(nodeId);
                        if (node is CoreSignal)
                        {
                            if (locked == 0)
                            {
                                locked = Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                            }
                            else if (locked != Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1)
                            {
                                locked = 3;
                            }
                        }
                    }
                }
                else if (viewModel.Node is CoreSignal)
                {
                    locked = Convert.ToInt32(viewModel.Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
                }
                
                if (locked > 0)
                {
                    e.IsEnabled = true;
                }

                // Only a single shown, locked signal triggers the close; selections never do. It
                // runs again on each style refresh for as long as the signal stays locked.
                if (viewModel.Node is CoreSignal && viewModel.Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                {
                    //if timings was changed from unlocked to locked, close timing views (if open)
                    MVVMDefinitionsHelper.CloseATMSViews("Node screen", SynMainFrmModel.frmSynchroMain.MVVMOverlayController);
                }
            }
        }

        /// <summary>
        /// Determine enums for set of nodes being shown in property sheet.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="project"></param>
        /// <param name="isPhaseGridShown"></param>
        /// <returns>array of row enums</returns>
        public static eNodeRow[] GetRowSetByNodeType(int nodeId, SynProject project, bool isPhaseGridShown)
        {
            // Node kinds that are neither CoreSignal nor CoreUnsig keep the external row set
            // assigned below.
            CoreNode node;
            //default row set is external
            var rowSet = SynNodeEditGridDefinitions.ExternalRowSet;
            // if user closed or didn't set node selection.
            if (nodeId == 0)
            {
                // Id 0 means no single node, which is also how a multi-node selection is
                // represented, so it gets the multiple-node rows.
                rowSet = SynNodeEditGridDefinitions.MultipleRowSet;
            }
            // single node selected
            else
            {
                // get type of node
                node = project.ActiveNetwork.NetNode(nodeId);
                if (node is CoreSignal)
                {
                    rowSet = SynNodeEditGridDefinitions.SignalRowSet;
                    // The phase-window variant is used when the caller reports the phase grid as
                    // shown or the user's form type is the phase window. UpdateData passes true
                    // for the first condition when the owner is TPhaseWnd.
                    if (isPhaseGridShown || SynMainFrmModel.frmSynchroMain.DoGetUserFormType() == eChildWindow.cwPhase)
                    {
                        rowSet = SynNodeEditGridDefinitions.SignalPhaseWindowRowSet;
                    }
                }
                else if (node is CoreUnsig)
                {
                    // Unsignalized nodes split on mUnsigNodeType. Circle control gives the
                    // roundabout rows, and any other type gives the unsignalized rows.
                    if (node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                    {
                        rowSet = SynNodeEditGridDefinitions.RoundaboutRowSet;
                    }
                    else
                    {
                        rowSet = SynNodeEditGridDefinitions.UnsignalizedRowSet;
                    }
                }
            }
            return rowSet;
        }

        /// <summary>
        /// Linear search for the first index of aNodeRow. On a miss it returns false and sets the
        /// index to -1. For example, searching for rowCycle in {rowNode, rowZone, rowCycle} returns
        /// true with index 2.
        /// </summary>
        public static bool GetIndexOfRowSet(eNodeRow[] aRowSet, eNodeRow aNodeRow, out int aFoundIndex)
        {
            bool retVal = false;
            aFoundIndex = -1;
            for (var i = 0; i <= aRowSet.Length - 1; i++)
            {
                if (aRowSet[i] == aNodeRow)
                {
                    retVal = true;
                    aFoundIndex = i;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Bounds-checked lookup. Any index outside the array, including -1, returns false and sets
        /// the out value to rowLabel.
        /// </summary>
        bool GetNodeRowByIndex(eNodeRow[] aRowSet, int aNodeRowIndex, out eNodeRow aFoundNodeRow)
        {
            aFoundNodeRow = eNodeRow.rowLabel;
            if (aNodeRowIndex >= 0 && aNodeRowIndex < aRowSet.Length)
            {
                aFoundNodeRow = aRowSet[aNodeRowIndex];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects same row that used to be selected in last rowset.
        /// </summary>
        void CarryOverFocusedRow()
        {
            int aFoundIndex;
            bool success = false;
            eNodeRow foundRow;

            // Tries a mapping only when a different row set instance is current and a cell is
            // selected. The selected grid row index is read as a position in LastRowSet, converted
            // to its eNodeRow, and then looked up in CurrentRowSet. For example, Cycle at position
            // 4 of the old set and position 2 of the new one selects row 2.
            if ((LastRowSet != CurrentRowSet)
                && PropertyGrid.SelectedCell != null
                && GetNodeRowByIndex(LastRowSet, PropertyGrid.SelectedCell.RowIndex, out foundRow)
                && GetIndexOfRowSet(CurrentRowSet, foundRow, out aFoundIndex))
            {
                PropertyGrid.TrySelectCell(aFoundIndex, 0, false);
                success = true;
            }

            // If any step fails, the first row is selected. Failures include an unchanged row set
            // (as after a units-only change), no selection, or a row kind absent from the new set.
            if (success == false)
            {
                PropertyGrid.TrySelectCell(0, 0, false);
            }
        }

        /// <summary>
        /// Display the node with id=i.
        /// </summary>
        /// <param name="i"></param>
        public void SetLocalI(int i)
        {
            // Only swaps the node. It neither clears MultipleNodes nor rebuilds rows, so the grid
            // follows only on a later UpdateData.
            NodeFormViewModel.Node = NodeFormViewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Show the nodes currently selected in the network.
        /// </summary>
        /// <param name="a_net"></param>
        public void SetIMulti(SynNetwork a_net)
        {
            // The node is cleared first, so everything keyed on NodeId (row choice, the
            // optimization loops, navigation) treats the form as showing a selection.
            NodeFormViewModel.Node = null;
            NodeFormViewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(NodeFormViewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            // The project is taken from the given network. Then the data, the toolbar and the
            // active cell refresh in that order; UpdateData reads PropFormProject, which is this
            // same view model project.
            NodeFormViewModel.Project = (SynProject)a_net.project;
            UpdateData();
            UpdateToolBar();
            SetActiveCellToCurrent();
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result = string.Empty;
            // Every path returns an empty string. When owned by these windows, the method returns
            // before touching the view model.
            if (OwnerForm is SynTimingFrm || OwnerForm is SynSigningFrm || OwnerForm is TPhaseWnd)
            {
                //these forms already have set their values leave alone
                return result;
            }
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            // A positive approach id only refreshes the selected cell's value and hides this form.
            // The shown node is not changed.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return result;
            }
            // The project is assigned before the node, because the node is resolved through
            // Project.ActiveNetwork.
            NodeFormViewModel.Project = project;
            NodeFormViewModel.Node = NodeFormViewModel.Project.ActiveNetwork.NetNode(node_id);
            UpdateData();
            UpdateToolBar();
            SetActiveCellToCurrent();
            return result;
        }

        /// <summary>
        /// Updates data in Node fields and does calculations.
        /// </summary>
        /// <param name="sender"> viewmodel that was changed.</param>
        /// <param name="e"> arguments for property changed event.</param>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode theNode = null;
            // Recalculation runs only for a single shown intersection. Every intersection gets
            // natural cycles, network MOEs and ICU, and unsignalized ones also get the HCM
            // calculation. Selections and nodes that are not intersections skip these steps but
            // still run the refreshes below.
            if (NodeFormViewModel.NodeId > 0)
            {
                theNode = NodeFormViewModel.Project.ActiveNetwork.NetNode(NodeFormViewModel.NodeId);
                if (theNode is CoreIntersection)
                {
                    NodeFormViewModel.Project.ActiveNetwork.CalcNatCycs(NodeFormViewModel.NodeId);
                    NodeFormViewModel.Project.ActiveNetwork.CalcNetMOEs(NodeFormViewModel.NodeId);
                    SynNodeSModel.PerformICUCalc((CoreIntersection)theNode);
                    if (theNode is CoreUnsig)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)theNode);
                    }
                }
            }
            // These refreshes run for every change of any view model property, so controller
            // values and the coordination and reference combos stay in step with the edit just
            // made.
            NodeFormViewModel.UpdateControllerValues();
            NodeFormViewModel.LoadCoordModeCombo();
            NodeFormViewModel.LoadRefCombo();
            // The integrity check runs over the whole active network after each change, not just
            // the edited node.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Gets the property grid of this form.
        /// </summary>
        /// <returns></returns>
        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override void Loaded()
        {
            
        }

        /// <summary>
        ///  Refresh info under selected node(s).
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                // Reassigns the project through PropFormProject, which reads this same view model
                // property.
                NodeFormViewModel.Project = PropFormProject;
                // The phase-window flag is true when the owner is TPhaseWnd.
                CurrentRowSet = GetRowSetByNodeType(NodeFormViewModel.NodeId,
                    NodeFormViewModel.Project,
                    OwnerForm is TPhaseWnd);
                // Rows are rebuilt when the network's units differ from those the rows were built
                // with, or when a different row set instance is chosen, since arrays compare by
                // reference. Switching from a signal to a roundabout changes the set and rebuilds
                // the rows. When GetRowSetByNodeType returns the same array instance, the rows are
                // kept and only the values refresh.
                if (_bMetric !=
                    ((CoreNetwork)(NodeFormViewModel.Project.ActiveNetwork)).mIsMetric ||
                    LastRowSet != CurrentRowSet)
                {
                    SetNodeRows();
                    CarryOverFocusedRow();
                    // Recorded only after the rebuild and the focus carry-over, because
                    // CarryOverFocusedRow still needs the previous set.
                    LastRowSet = CurrentRowSet;
                }

                NodeFormViewModel.NotifyPropertyChanged("");

                // ItemsSource is set again and the cell styles are refreshed, so every style
                // handler re-evaluates for the node or selection now shown.
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                // The active cell moves only when the grid already has focus, so a background
                // refresh does not take focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent();
                }
            }
            catch (Exception ex)
            {
                // Any exception here is reported as an error-level exception under this method's
                // name, through the project's shared exception handling.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                                                                            "SynNodeEditFrm.UpdateData",
                                                                            TExceptionLevel.elError, "Main");
            }
        }

        protected override eChildWindow PropFormType()
        {
            // FormPrepare hands this value to the main form as the current form type, unless the
            // owner is one of the timing, signing or phase windows.
            return eChildWindow.cwNodeEdit;
        }
    }
}
