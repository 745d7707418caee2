/*
 * Shows HCM 7th two-way-stop pedestrian inputs for one node in a property grid bound to a single
 * view model, and reruns the two-way-stop analysis whenever a bound value changes. FormCreate must
 * run first: it creates the view model, subscribes DataChanged to its PropertyChanged event, sets
 * the project and inserts the coordinate, control type and pedestrian rows. FormPrepare, SetIMulti
 * or SetNodeApproachProject then choose the node and call UpdateData, which rebuilds the rows if
 * the network's metric setting has changed and rebinds the grid. DataChanged fills the
 * two-way-stop input struct from the node, runs the computation when the lane count is nonzero,
 * then recalculates network values and stores the outcome in _computeResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;
using HCM7thTWSC = SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public partial class HCM7thTWSCPedNodeForm : PropertyForm
    {
        //row indexes are basically row number of the row in PropertyGrid (updated based on code created rows)        
        public const int HCM7thRowXCoordinateIndex = 2;
        /// <summary>
        /// Y and Z sit straight after X, so the three coordinate rows are inserted in ascending
        /// order and no insert shifts the one before it.
        /// </summary>
        public const int HCM7thRowYCoordinateIndex = 3;
        public const int HCM7thRowZCoordinateIndex = 4;

        /// <summary>
        /// Positions 5 to 7 are not filled here, so inserting at 8 relies on the grid already
        /// holding enough rows by that point.
        /// </summary>
        public const int HCM7thRowHCMNodeCtrlTypeIndex = 8;
        public const int HCM7thRowPedWalkingSpeedIndex = 9;
        public const int HCM7thRowPedClearanceTimeIndex = 10;

        /// <summary>
        /// Records the unit system the rows were built for; UpdateData compares it with the
        /// network's current setting to decide whether to rebuild them.
        /// </summary>
        private bool _bMetric;

        /// <summary>
        /// Holds only the single view model and serves as the grid's ItemsSource.
        /// </summary>
        protected ObservableCollection<HCM7thTWSCPedNodeViewModel> viewModelItems;
        protected HCM7thTWSCPedNodeViewModel viewModel;

        #region Properties
        public override SynProject PropFormProject
        {
            set => viewModel.Project = value;
            get => viewModel.Project;
        }
        public override int PropFormNodeId
        {
            get => viewModel.NodeId;
            // Looks the id up in the project's active network, so Project must be set before this
            // setter is used.
            set => viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(value);
        }
        public override int PropFormApproachId
        {
            // Always returns 0 and the setter discards its value, because this form works on a
            // whole node rather than on one approach.
            get => 0;
            set { }
        }

        /// <summary>
        /// Returned by ref so that callers modify the view model's input struct in place rather
        /// than working on a copy.
        /// </summary>
        public ref HCM7thTWSC.HCM7th_InStructPtrTWSC HCMInPtrTWSC => ref viewModel.HCMInPtrTWSC;

        #endregion

        /// <summary>
        /// Starts as an error until a DataChanged run sets OK or error; UpdateDataTWSCPed hands
        /// this value back to callers.
        /// </summary>
        private int _computeResult = (int)ResultKind.ResultError;

        public HCM7thTWSCPedNodeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists only the rows this form inserted, so RemoveHCM7thRows can take them out without
        /// touching the other grid rows.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();


        #region Methods

        /// <summary>
        /// Switches the main frame back to the map view; ComputationHCM7thTWSC also calls this to
        /// leave the form after a failed computation.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }
        /// <summary>
        /// Picks the main frame's current node, then refreshes the form either as a multi-node
        /// selection or through SetNodeApproachProject with the current approach from GetCurrentD.
        /// </summary>
        protected override void FormPrepare()
        {
            // Get current node
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());

            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            // A non-empty multi-node list copied from the main frame sends the form down the
            // multi-node path instead of the single-node one.
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // don't record the form for back tracking if it was opened from the HCM7thTWSCPedForm
            // so a callback is unnecessary
            if (!(OwnerForm is HCM7thTWSCPedForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        protected override void OnOwnerChanged()
        {
            // The grid title is fixed text and does not depend on the owner.
            PropertyGrid.Title = "HCM 7th Pedestrians";
        }

        /// <summary>
        /// Order matters: the view model and its Project must exist before SetHCM7thTWSCPedNodeRows
        /// reads the active network's metric flag. Node is cleared at the end, so no node is shown
        /// until FormPrepare or SetNodeApproachProject picks one.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new ObservableCollection<HCM7thTWSCPedNodeViewModel>();
            viewModel = new HCM7thTWSCPedNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();
            viewModel.PropertyChanged += DataChanged;

            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            SetupGrid(PropertyGrid, false);

            SetHCM7thTWSCPedNodeRows();

            Panel1.Visibility = Visibility.Collapsed;

            viewModel.Node = null;
        }

        /// <summary>
        /// The third character of the sender's name is read as the approach index; a control named
        /// "SB3" yields 3. Index 0 opens the user form type for the node itself. Other indexes open
        /// it only when the node has an adjacent node in that direction. Index 5 passes the
        /// adjacency check but falls through both branches, so it opens nothing.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            if (viewModel.NodeId == 0)
            {
                return;
            }

            CoreNode currentNode;
            int nIndex = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            currentNode = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
            if (nIndex > 0 && currentNode.GetAdjacentNodeId(nIndex) == 0)
            {
                return;
            }

            if (nIndex == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, nIndex, true, TFormView.fvUseCurrent);
            }
            else if (nIndex != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, nIndex, true, TFormView.fvUseCurrent);
            }
        }
        /// <summary>
        /// Returns 0 without calling the analysis when there are no lanes and errors are to be
        /// shown; with bShowError false it calls the analysis even for zero lanes.
        /// </summary>
        private int ComputationHCM7thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int sbytReturn = 0;

            if ((totalLaneCount == 0) & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_TWSC_NO_MOVEMENT_INFO);
                return sbytReturn;
            }

            CoreNode currentNode = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);

            // An exception is reported through the project model and leaves the return value at 0.
            try
            {
                sbytReturn = HCM7th_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                    ex.Message,
                    nameof(HCM7thTWSCPedNodeForm) + "." + Utility.GetMethodName(), TExceptionLevel.elError, "Main");
            }

            // On an analysis error the message text is read from the input struct's errorMessage
            // bytes, logged, and the form is closed back to the map view.
            if ((sbytReturn == (int)ResultKind.ResultError) & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));
                CloseBoxClick(this, null);
                return sbytReturn;
            }

            return sbytReturn;
        }
        /// <summary>
        /// Fills the two-way-stop input struct from the intersection and returns the support
        /// routine's result, which DataChanged treats as the total lane count. An exception is
        /// reported and leaves the result at 0, so DataChanged then skips the computation.
        /// </summary>
        private int InitializeDataHCM7thTWSC(CoreNode currentNode)
        {
            int sbytReturn = 0;

            try
            {
                // Populate HCM_In data
                sbytReturn = HCM7th_TWSCSupport.InitializeIntersectionData((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                    ex.Message,
                    nameof(HCM7thTWSCPedNodeForm) + "." + Utility.GetMethodName(), TExceptionLevel.elError, "Main");
            }
            return sbytReturn;
        }
        /// <summary>
        /// Clears the single node, reloads the multi-node list from the main frame, takes the
        /// project from the given network, then refreshes the grid and toolbar.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int idx = 0;
            int lnDir = 0;
            int lnEArr = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)((CoreNetwork)a_net).project;

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref idx, ref lnDir, ref lnEArr);

            UpdateData();
            UpdateToolBar();
        }
        /// <summary>
        /// Metric networks get one decimal place and meter labels, while imperial networks get
        /// whole numbers and feet. Walking speed keeps one decimal either way, and clearance time
        /// is the same row in both cases. Each inserted row is recorded in _codeCreatedRows.
        /// </summary>
        private void SetHCM7thTWSCPedNodeRows()
        {
            _bMetric = ((CoreNetwork)viewModel.Project.ActiveNetwork).mIsMetric;

            SynchroGridRow row;

            // X Coordinate is a textbox.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.XCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "X East (m):",
                    RowTooltip = "Editable: X Coordinate or East, meters"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.XCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowXCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            // Y Coordinate is a textbox.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.YCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Y North (m):",
                    RowTooltip = "Editable: Y Coordinate or North, meters"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.YCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowYCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            // Z Coordinate is a textbox.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.ZCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Z Elevation (m):",
                    RowTooltip = "Editable: Z Coordinate or elevation, meters"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.ZCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowZCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            // A read-only text row; "as Brush" leaves Foreground null if the resource is missing
            // or is not a Brush.
            row = new TextSynchroGridRow
            {
                FieldName = nameof(HCM7thTWSCPedNodeViewModel.HCMNodeCtrlType),
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Control Type",
                RowTooltip = "Read-only: HCM Control Type",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(HCM7thRowHCMNodeCtrlTypeIndex, row);
            _codeCreatedRows.Add(row);

            // Only the label and tooltip units differ between the two walking-speed rows; the
            // range 1 to 100 is shared.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.PedWalkingSpeed),
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.None,
                    RowLabel = "Ped Walking Speed (m/s)",
                    RowTooltip = "Editable: Ped Walking Speed (m/s)"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = nameof(HCM7thTWSCPedNodeViewModel.PedWalkingSpeed),
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.None,
                    RowLabel = "Ped Walking Speed (ft/s)",
                    RowTooltip = "Editable: Ped Walking Speed (ft/s)"
                };
            }
            PropertyGrid.Rows.Insert(HCM7thRowPedWalkingSpeedIndex, row);
            _codeCreatedRows.Add(row);

            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM7thTWSCPedNodeViewModel.PedClearanceTime),
                MinValue = 1,
                MaxValue = 100,
                DecimalPlaces = 1,
                RoundType = RoundType.None,
                RowLabel = "Ped Clearance Time (s)",
                RowTooltip = "Editable: Ped Clearance Time (s)"
            };
            PropertyGrid.Rows.Insert(HCM7thRowPedClearanceTimeIndex, row);
            _codeCreatedRows.Add(row);
        }
        /// <summary>
        /// Detaches each row's events before removing it, then empties the list so that the next
        /// SetHCM7thTWSCPedNodeRows starts from a clean record.
        /// </summary>
        private void RemoveHCM7thRows()
        {
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }

            _codeCreatedRows.Clear();
        }

        public SynchroGrid GetPropSheet() => PropertyGrid;

        #endregion

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thTWSCPedForm;
        }

        /// <summary>
        /// Runs UpdateData, then returns whatever the most recent DataChanged run left in
        /// _computeResult.
        /// </summary>
        public int UpdateDataTWSCPed()
        {
            UpdateData();
            return _computeResult;
        }

        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // For example, a form built for feet on a network that has since become metric has
                // its rows removed and reinserted with meter labels and one decimal place.
                if (_bMetric != ((CoreNetwork)viewModel.Project.ActiveNetwork).mIsMetric)
                {
                    RemoveHCM7thRows();
                    SetHCM7thTWSCPedNodeRows();
                }

                // By the usual INotifyPropertyChanged convention, an empty property name marks
                // every property as changed before the grid is rebound.
                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();

                // The active cell is moved only when the grid has focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                    ex.Message,
                    nameof(HCM7thTWSCPedNodeForm) + "." + Utility.GetMethodName(), TExceptionLevel.elError, "Main");
            }
        }

        /// <summary>
        /// Resets the result to OK, then for a node with a positive id fills and computes the
        /// two-way-stop data. A computation error sets the result to error and returns before any
        /// network recalculation. A lane count of 0 skips the computation but still continues to
        /// the recalculations below.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CoreNode currentNode = null;

            _computeResult = (int)ResultKind.ResultOK;

            if (viewModel.NodeId > 0)
            {
                currentNode = viewModel.Node;
                if (currentNode != null)
                {
                    int totalLaneCount = InitializeDataHCM7thTWSC(currentNode);
                    if (totalLaneCount != 0)
                    {
                        if ((int)ResultKind.ResultError == ComputationHCM7thTWSC(totalLaneCount))
                        {
                            _computeResult = (int)ResultKind.ResultError;
                            return;
                        }
                    }
                }
            }

            // False both for a null node (no node id) and for a node that is not an intersection,
            // in which case only the controller values and the integrity check run.
            if (currentNode is CoreIntersection)
            {
                viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                ((CoreNetwork)viewModel.Project.ActiveNetwork).CalcNetMOEs(viewModel.NodeId);
                SynNodeSModel.PerformICUCalc((CoreIntersection)currentNode);
            }

            viewModel.UpdateControllerValues();

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }



        #region Methods

        /// <summary>
        /// Needs Project to be set, since the id is resolved through its active network.
        /// </summary>
        public void SetLocalI(int i)
        {
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(i);
        }

        #region PropertyForm Methods

        /// <summary>
        /// An approach id above 0 only refreshes the selected cell and hides the form, leaving
        /// project and node unchanged. Otherwise the project is set before the node, because the
        /// node lookup goes through that project's active network, and then the grid and toolbar
        /// are refreshed. The returned string is always empty.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result = string.Empty;
            int idx = 0;
            int lnDir = 0;
            int lnEArr = 0;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return result;
            }

            viewModel.Project = project;
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(node_id);

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref idx, ref lnDir, ref lnEArr);
            UpdateData();
            UpdateToolBar();

            return result;
        }
        protected override void Loaded()
        {
            // Does nothing
        }

        #endregion

        #endregion
    }
}
