/*
 * Shows pedestrian settings for a two-way-stop node in a one-record property grid: coordinates, a
 * read-only control type, walking speed and clearance time. FormCreate builds the view model,
 * wraps it in a one-item collection and inserts code-built rows at fixed indexes. FormPrepare,
 * SetNodeApproachProject or SetIMulti then bind the view model to the current node and call
 * UpdateData, which rebuilds those rows if the network's unit system changed and refreshes the
 * grid. Each view-model property change runs DataChanged. DataChanged fills the two-way-stop input
 * structure, runs the computation and then either stops on a result of 1 or recalculates cycles,
 * MOEs and ICU for the node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;

using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.Views;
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
    public partial class HCM6thTWSCPedNodeForm : PropertyForm
    {
        /// <summary>
        /// Positions in PropertyGrid.Rows where SetHCM6thTWSCPedNodeRows inserts rows. The inserts
        /// run in ascending order, so each index counts the rows already inserted: X goes in at 2,
        /// which puts Y at 3 and Z at 4.
        /// </summary>
        public const int HCM6thRowXCoordinateIndex = 2;
        public const int HCM6thRowYCoordinateIndex = 3;
        public const int HCM6thRowZCoordinateIndex = 4;

        public const int HCM6thRowHCMNodeCtrlTypeIndex = 8;

        public const int HCM6thRowPedWalkingSpeedIndex = 9;
        public const int HCM6thRowPedClearanceTimeIndex = 10;

        /// <summary>
        /// Unit system the current code-built rows were made for. UpdateData compares it with the
        /// network's flag to decide whether the rows must be rebuilt.
        /// </summary>
        private bool _bMetric;

        /// <summary>
        /// FormCreate puts exactly one view model in this collection, and UpdateData assigns the
        /// collection as the grid's ItemsSource.
        /// </summary>
        protected ObservableCollection<HCM6thTWSCPedNodeViewModel> viewModelItems;
        protected HCM6thTWSCPedNodeViewModel viewModel;

        public override SynProject PropFormProject
        {
            get => viewModel.Project;
            set => viewModel.Project = value;
        }

        /// <summary>
        /// The setter resolves the id through viewModel.Project, so Project must be assigned before
        /// a node id is set.
        /// </summary>
        public override int PropFormNodeId
        {
            get => viewModel.NodeId;
            set => viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
        }

        /// <summary>
        /// This form works per node, not per approach: the getter always returns 0 and the setter
        /// ignores its value.
        /// </summary>
        public override int PropFormApproachId
        {
            get => 0;
            set { return; }
        }

        /// <summary>
        /// Returned by reference, so callers read and assign the view model's own field rather than
        /// a copy. The computation methods below fill the same field.
        /// </summary>
        public ref HCM6th_InStructPtrTWSC HCMInPtrTWSC
        {
            get { return ref viewModel.HCMInPtrTWSC; }
        }

        /// <summary>
        /// DataChanged resets this to 0 and sets it to 1 only when the two-way-stop computation
        /// returns 1. UpdateDataTWSCPed reports whatever value is left here.
        /// </summary>
        private int _computeResult = 1;

        /// <summary>
        /// Holds every row inserted by SetHCM6thTWSCPedNodeRows, so RemoveHCM6thRows can take out
        /// exactly those rows before a rebuild.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public HCM6thTWSCPedNodeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Also called by ComputationHCM6thTWSC when the computation returns 1, passing this form
        /// and null event arguments.
        /// </summary>
        public void CloseBoxClick(Object Sender, RoutedEventArgs e) 
        {   
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// With any nodes in the main form's multi-selection list, the form takes the multi-node
        /// path. Otherwise it loads the current node with the current approach, and a current
        /// approach above 0 makes SetNodeApproachProject hide the form instead of loading.
        /// </summary>
        protected override void FormPrepare()
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // If this wasn't opened from the parent form, attempt to register the form type.
            if (!(OwnerForm is HCM6thTWSCPedForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        protected override void OnOwnerChanged()
        {
            PropertyGrid.Title = "HCM 6th Pedestrians";
        }

        /// <summary>
        /// Order matters here: the view model must exist and have its Project set before
        /// SetHCM6thTWSCPedNodeRows, which reads the active network's metric flag.
        /// </summary>
        public void FormCreate(Object Sender, System.EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new ObservableCollection<HCM6thTWSCPedNodeViewModel>();
            viewModel = new HCM6thTWSCPedNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();
            viewModel.PropertyChanged += DataChanged;

            // Set the project from the current session.
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            SetupGrid(PropertyGrid, false);
            SetHCM6thTWSCPedNodeRows(); 

            Panel1.Visibility = Visibility.Collapsed;

            // Leaves no node bound until FormPrepare or SetNodeApproachProject picks one, so
            // DataChanged's NodeId check fails until then.
            viewModel.Node = null;
        }

        /// <summary>
        /// The phase number is read from the third character of the sender control's name, so a
        /// name whose third character is 3 gives phase 3. A phase above 0 with no adjacent node in
        /// that position does nothing. Phase 5 also does nothing, and phase 0 and every other phase
        /// open the user's form type at that phase.
        /// </summary>
        public void SB4Click(Object Sender, RoutedEventArgs e) 
        {
            if (viewModel.NodeId == 0)
            {
                return;
            }

            CoreNode currentNode;
            var phaseNumber = GrapHelpUnitUnit.dVal((Sender as Control).Name[2].ToString());

            currentNode = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

            if (phaseNumber > 0)
            {
                if (currentNode.GetAdjacentNodeId(phaseNumber) == 0)
                {
                    return;
                }
            }

            if (phaseNumber == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, phaseNumber, true, TFormView.fvUseCurrent);
            }
            else if (phaseNumber != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, phaseNumber, true, TFormView.fvUseCurrent);
            }
        }

        /// <summary>
        /// Returns the computation's result code. With errors shown, a lane count of 0 logs a
        /// missing-movement error and returns 0 without calling the computation. A thrown exception
        /// is reported and leaves the result at 0. A result of 1 logs the message from the input
        /// structure's errorMessage buffer and switches to the map view.
        /// </summary>
        private int ComputationHCM6thTWSC(int totalLaneCount, bool bShowError=true)
        {
            int result = 0;

            // The non-short-circuit & evaluates both operands, but the outcome is the same as with
            // &&: when bShowError is false, a zero lane count goes on to the computation call.
            if ((totalLaneCount == 0) & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_TWSC_NO_MOVEMENT_INFO);
                return result;
            }

            CoreNode currentNode = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

            try
            {
                result = HCM6th_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thTWSCPedNodeForm.ComputationHCM6thTWSC");
            }

            if ((result == 1) & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));
                CloseBoxClick(this, null);
                return result;
            }

            return result;
        }

        /// <summary>
        /// DataChanged uses the returned value as the total lane count. A node that is not a
        /// CoreIntersection fails the cast, the exception is reported and 0 is returned, which
        /// makes DataChanged skip the computation.
        /// </summary>
        private int InitializeDataHCM6thTWSC(CoreNode currentNode)
        {
            int result = 0;

            try
            {
                result = HCM6th_TWSCSupport.InitializeIntersectionData((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thTWSCPedNodeForm.InitializeDataHCM6thTWSC");
            }

            return result;
        }

        /// <summary>
        /// Used when several nodes are selected. It drops the single bound node, recopies the
        /// selection list and takes the project from the given network before refreshing.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int iCell = 0;
            int dCell = 0;
            int fCell = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)a_net.project;

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref fCell, ref iCell, ref dCell);

            UpdateData();
            UpdateToolBar();
        }

        /// <summary>
        /// Metric rows show coordinates to one decimal and imperial rows to none. Walking speed
        /// keeps the 1–100 range and one decimal in both unit systems, and only its label changes.
        /// The control-type row is read-only and uses the form's blue data brush.
        /// </summary>
        private void SetHCM6thTWSCPedNodeRows()
        {
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow synchroRow;

            // X Coordinate/East
            if (_bMetric)
            {
                synchroRow = new DecimalSynchroGridRow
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
                synchroRow = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowXCoordinateIndex, synchroRow);
            _codeCreatedRows.Add(synchroRow);

            // Y Coordinate/North

            if (_bMetric)
            {
                synchroRow = new DecimalSynchroGridRow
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
                synchroRow = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowYCoordinateIndex, synchroRow);
            _codeCreatedRows.Add(synchroRow);

            // Z Coordinate/Elevation

            if (_bMetric)
            {
                synchroRow = new DecimalSynchroGridRow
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
                synchroRow = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM6thRowZCoordinateIndex, synchroRow);
            _codeCreatedRows.Add(synchroRow);

            // HCM Node Control Type

            synchroRow = new TextSynchroGridRow
            {
                FieldName = "HCMNodeCtrlType",
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Control Type",
                RowTooltip = "Read-only: HCM Control Type",
                Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };
            PropertyGrid.Rows.Insert(HCM6thRowHCMNodeCtrlTypeIndex, synchroRow);
            _codeCreatedRows.Add(synchroRow);


            // HCM Node Walking Speed

            if (_bMetric)
            {
                synchroRow = new DecimalSynchroGridRow
                {
                    FieldName = "PedWalkingSpeed",
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (m/s)",
                    RowTooltip = "Editable: Ped Walking Speed (m/s)"
                };
            }
            else
            {
                synchroRow = new DecimalSynchroGridRow
                {
                    FieldName = "PedWalkingSpeed",
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (ft/s)",
                    RowTooltip = "Editable: Ped Walking Speed (ft/s)"
                };
            }

            PropertyGrid.Rows.Insert(HCM6thRowPedWalkingSpeedIndex, synchroRow);
            _codeCreatedRows.Add(synchroRow);

            // HCM Node Clearance Time

            synchroRow = new DecimalSynchroGridRow
            {
                FieldName = "PedClearanceTime",
                MinValue = 1,
                MaxValue = 100,
                DecimalPlaces = 1,
                RoundType = RoundType.Rounded,
                RowLabel = "Ped Clearance Time (s)",
                RowTooltip = "Editable: Ped Clearance Time (s)"
            };

            PropertyGrid.Rows.Insert(HCM6thRowPedClearanceTimeIndex, synchroRow);
            _codeCreatedRows.Add(synchroRow);
        }

        /// <summary>
        /// Each row's events are cleared before it leaves the grid. The list is then emptied, so
        /// the next SetHCM6thTWSCPedNodeRows call starts tracking from scratch.
        /// </summary>
        private void RemoveHCM6thRows()
        {
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thTWSCPedForm;
        }

        /// <summary>
        /// Refreshes the form, then returns the status left by the last DataChanged run: 1 after a
        /// computation result of 1, 0 after any other path through DataChanged, or the initial 1 if
        /// DataChanged has never run.
        /// </summary>
        public int UpdateDataTWSCPed()
        {
            UpdateData();
            return _computeResult;
        }

        /// <summary>
        /// Any exception during the refresh is passed to the common exception handler with this
        /// method's name instead of being thrown to the caller.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                // Assign a new project from the parent in case any properties have been updated.
                viewModel.Project = PropFormProject;

                // Example: rows built while the network was in feet (_bMetric false), and the
                // network is now metric. The rows are removed and reinserted with meter labels and
                // one decimal, and _bMetric becomes true.
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM6thRows();
                    SetHCM6thTWSCPedNodeRows();
                }
                viewModel.NotifyPropertyChanged("");

                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();

                // The active cell is moved back to the current cell only while the grid has focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thTWSCPedNodeForm.UpdateData");
            }
        }

        /// <summary>
        /// Runs on every view-model PropertyChanged event. The computation is attempted only for a
        /// positive node id with a resolved node and a nonzero lane count.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            _computeResult = 0;
 
            CoreNode currentNode = null;

            if (viewModel.NodeId > 0)
            {
                currentNode = viewModel.Node;
                if (currentNode != null)
                {
                    var totalLaneCount = InitializeDataHCM6thTWSC(currentNode);
                    // A computation result of 1 ends the handler early and skips the
                    // recalculations, controller update and integrity check below.
                    if (totalLaneCount != 0 && 1 == ComputationHCM6thTWSC(totalLaneCount))
                    {
                        _computeResult = 1;
                        return;
                    }
                }
            }

            // Reached when the node id is 0, the node is unresolved, the lane count is 0 or the
            // computation returned something other than 1. A null node fails this type test, so in
            // that case only the controller update and integrity check run.
            if (currentNode is CoreIntersection)
            {
                viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);

                viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
                SynNodeSModel.PerformICUCalc((CoreIntersection)currentNode);

            }

            viewModel.UpdateControllerValues();

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Every path returns an empty string. A positive approach id only refreshes the selected
        /// cell and hides the form, leaving the bound project and node unchanged.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result = string.Empty;
            int cCell = 0;
            int iCell = 0;
            int dCell = 0;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                this.Hide();
                return result;
            }

            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref dCell, ref cCell, ref iCell);

            UpdateData();
            UpdateToolBar();

            return result;
        }

        /// <summary>
        /// Does nothing; the grid is built in FormCreate and bound in UpdateData.
        /// </summary>
        protected override void Loaded()
        {
        }
    }
}
