/*
 * Shows and edits one node's HCM 7th two-way stop-controlled analysis in a property grid.
 * FormCreate builds a single view model, puts it in a one-item collection that becomes the grid's
 * ItemsSource, hooks DataChanged to its PropertyChanged, and inserts the unit-dependent and result
 * rows in code. FormPrepare, SetNodeApproachProject and SetIMulti choose the node or selection and
 * then call UpdateData, which rebuilds the rows if the network's units changed and refreshes the
 * grid. DataChanged fills the shared HCMInPtrTWSC input struct from the intersection and passes
 * the same struct by reference to the two-way stop computation.
 */
using DevExpress.Xpf.Grid;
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
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Exception = System.Exception;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public partial class HCM7thTWSCNodeForm : PropertyForm
    {
        public override SynProject PropFormProject
        {
            get => viewModel.Project;
            set => viewModel.Project = value;
        }

        public override int PropFormNodeId
        {
            get => (int)viewModel.NodeId;
            // The setter resolves the id through the active network, so Project must already be
            // set on the view model.
            set => viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(value);
        }

        public override int PropFormApproachId
        {
            // This form works per node, so the approach id always reads as 0 and assignments to it
            // are ignored.
            get => 0;
            set { }
        }

        /// <summary>
        /// Returns a reference to the view model's field, so the computation call writes its
        /// results into the view model's struct and not into a copy.
        /// </summary>
        public ref HCM7th_InStructPtrTWSC HCMInPtrTWSC => ref viewModel.HCMInPtrTWSC;

        /// <summary>
        /// Rows are inserted in ascending order of these indices, so each index is also the row's
        /// final position once all rows are in; inserting at 2 needs at least two rows already in
        /// the grid.
        /// </summary>
        public const int HCM7thRowXCoordinateIndex = 2;
        public const int HCM7thRowYCoordinateIndex = 3;
        public const int HCM7thRowZCoordinateIndex = 4;
        public const int HCM7thRowHCMNodeCtrlTypeIndex = 8;
        public const int HCM7thRowHCMNodeDelayIndex = 9;
        public const int HCM7thRowHCMNodeLOSIndex = 10;
        public const int HCM7thRowAnalysisPeriodIndex = 11;
        public const int HCM7thRowPedWalkingSpdIndex = 12;
        public const int HCM7thRowIncludeUpstreamSignalInAnalysisIndex = 13;

        /// <summary>
        /// Unit system the code-created rows were built for; UpdateData compares it with the
        /// network to decide whether the rows must be rebuilt.
        /// </summary>
        private bool _bMetric;
        /// <summary>
        /// Starts at 1; DataChanged resets it to 0 and sets it back to 1 only when initialization
        /// finds lanes and the computation returns 1.
        /// </summary>
        private int _computeResult = 1;

        // Keep track of the rows created in code to make sure they all get removed
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        /// <summary>
        /// Holds only viewModel; the grid binds to this collection, so each row reads its field
        /// from that one item.
        /// </summary>
        protected ObservableCollection<HCM7thTWSCNodeViewModel> viewModelItems;
        protected HCM7thTWSCNodeViewModel viewModel;

        public HCM7thTWSCNodeForm()
        {
            InitializeComponent();
        }

        #region - Form functions -

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {

            // Closing returns to the map view; ComputationHCM7thTWSC also calls this after a
            // reported failure.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        protected override void FormPrepare()
        {
            // Starts from the main form's current node; the selection list copied next decides
            // whether the multi-node path replaces this.
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            // With a selection, SetIMulti clears Node; otherwise the single node and the main
            // form's current direction go through SetNodeApproachProject.
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject((int)viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // When hosted inside HCM7thTWSCForm the form does not register its own type with the
            // main form.
            if (!(OwnerForm is HCM7thTWSCForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(this.PropFormType());
            }
        }

        protected override void OnOwnerChanged()
        {
            PropertyGrid.Title = "HCM 7th Intersection";
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            //Inherited
            base.FormCreate(Sender, e);

            // The order matters: DataChanged is subscribed before anything else, and Project is
            // set before SetHCM7thTWSCNodeRows reads the active network's unit flag.
            viewModelItems = new ObservableCollection<HCM7thTWSCNodeViewModel>();
            viewModel = new HCM7thTWSCNodeViewModel();
            viewModelItems.Add(viewModel);
            viewModel.MultipleNodes.Clear();
            viewModel.PropertyChanged += this.DataChanged;
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            SetupGrid(PropertyGrid, false);
            SetHCM7thTWSCNodeRows();
            Panel1.Visibility = Visibility.Collapsed;
            // Starts with no node; FormPrepare or SetNodeApproachProject assigns one later.
            viewModel.Node = null;
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            if (viewModel.NodeId == 0)
            {
                return;
            }
            //                {get info}
            int sbDir = GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString());
            CoreNode node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
            // A positive direction with no adjacent node in that direction does nothing.
            if ((sbDir > 0) && (node.GetAdjacentNodeId(sbDir) == 0))
            {
                return;
            }

            if (sbDir == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), (int)viewModel.NodeId, sbDir, true, TFormView.fvUseCurrent);
            }
            else if (sbDir != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), (int)viewModel.NodeId, sbDir, true, TFormView.fvUseCurrent);
            }
        }

        private int ComputationHCM7thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int iRes = SynchroStudioCore.Synchro.Constants.SynConstants.SUCCESSFUL;

            // With bShowError false a zero lane count does not return here and goes on to the
            // computation; with it true the error is logged and SUCCESSFUL is still returned.
            if (totalLaneCount == 0 & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(SynchroStudioCore.Common.Constants.CommonConstants.HCM7TH_TYP, SynchroStudioCore.Common.Constants.CommonConstants.HCM7TH_TWSC_NO_MOVEMENT_INFO);
                return iRes;
            }

            CoreNode currentNode = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
            try
            {
                // The input struct is passed by reference, so the computation reads the data
                // InitializeDataHCM7thTWSC put in it and writes its results into the same struct.
                iRes = HCM7th_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)currentNode, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception ex)
            {
                // If the call throws and execution continues, iRes keeps its initial SUCCESSFUL
                // value.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSCNodeForm.ComputationHCM7thTWSC", TExceptionLevel.elCritical, "Main");
            }

            if (iRes == SynchroStudioCore.Synchro.Constants.SynConstants.FAILED)
            {
                if (bShowError)
                {
                    // On failure the message is read from the struct's errorMessage byte array,
                    // logged, and the form closes back to the map view.
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(SynchroStudioCore.Common.Constants.CommonConstants.HCM7TH_TYP, DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));
                    CloseBoxClick(this, null);
                }
            }

            return iRes;
        }

        private int InitializeDataHCM7thTWSC(CoreNode currentNode)
        {
            int totalLaneCount = 0;
            try
            {
                // Fills the shared input struct from the intersection and returns the lane count;
                // this stays 0 if the call throws, which makes DataChanged skip the computation.
                totalLaneCount = HCM7th_TWSCSupport.InitializeIntersectionData((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSCNodeForm.InitializeDataHCM7thTWSC", TExceptionLevel.elCritical, "Main");
            }
            return totalLaneCount;
        }

        private void SetIMulti(SynNetwork a_net)
        {
            int i = 0;
            int j = 0;
            int itemp = 0;

            // Node is left null for a multi-node selection, so DataChanged skips the per-node
            // computation.
            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)((CoreNetwork)a_net).project;
            // The cell position is fetched into locals, which are not read afterwards.
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref itemp, ref i, ref j);
            UpdateData();
            UpdateToolBar();

        }

        private void SetHCM7thTWSCNodeRows()
        {
            // Remembered so UpdateData can detect a later change of units; metric rows show one
            // decimal place and imperial rows show whole numbers.
            _bMetric = ((CoreNetwork)viewModel.Project.ActiveNetwork).mIsMetric;
            SynchroGridRow row;
            if (_bMetric)
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "X East (m):",
                    RowTooltip = "Editable: X Coordinate or East, meters"
                };
            else
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet"
                };

            PropertyGrid.Rows.Insert(HCM7thRowXCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Y North (m):",
                    RowTooltip = "Editable: Y Coordinate or North, meters"
                };
            else
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet"
                };

            PropertyGrid.Rows.Insert(HCM7thRowYCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Z Elevation (m):",
                    RowTooltip = "Editable: Z Coordinate or elevation, meters"
                };
            else
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet"
                };

            PropertyGrid.Rows.Insert(HCM7thRowZCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            // The result rows are read-only and drawn in the data blue colour from the form's
            // resources.
            row = new TextSynchroGridRow()
            {
                FieldName = "HCMNodeCtrlType",
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Control Type",
                RowTooltip = "Read-only: HCM Control Type",
                Foreground = this.Resources["SynchroDataBlueColor"] as Brush
            };

            PropertyGrid.Rows.Insert(HCM7thRowHCMNodeCtrlTypeIndex, row);
            _codeCreatedRows.Add(row);

            row = new DecimalSynchroGridRow()
            {
                FieldName = "HCMNodeDelay",
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = 1,
                RoundType = RoundType.Rounded,
                RowLabel = "HCM Intersection Delay (s/veh)",
                RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
                Foreground = this.Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(HCM7thRowHCMNodeDelayIndex, row);
            _codeCreatedRows.Add(row);

            row = new TextSynchroGridRow()
            {
                FieldName = "HCMNodeLOS",
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Intersection LOS",
                RowTooltip = "Read-only: HCM Intersection LOS",
                Foreground = this.Resources["SynchroDataBlueColor"] as Brush
            };
            // The LOS row's enabled state is decided again on each style refresh by
            // DisableIfNoControlDelay.
            row.CellUpdateStyle += DisableIfNoControlDelay;

            PropertyGrid.Rows.Insert(HCM7thRowHCMNodeLOSIndex, row);
            _codeCreatedRows.Add(row);

            row = new DecimalSynchroGridRow()
            {
                FieldName = "AnalysisPeriod",
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 100,
                DecimalPlaces = 2,
                RoundType = RoundType.Rounded,
                RowLabel = "Analysis Period (h)",
                RowTooltip = "Read-only: Analysis Period (h)",
                Foreground = this.Resources["SynchroDataBlueColor"] as Brush
            };

            PropertyGrid.Rows.Insert(HCM7thRowAnalysisPeriodIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "PedWalkingSpd",
                    IsReadOnly = true,
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (m/s)",
                    RowTooltip = "Read-only: Ped Walking Speed (m/s)",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            else
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "PedWalkingSpd",
                    IsReadOnly = true,
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (ft/s)",
                    RowTooltip = "Read-only: Ped Walking Speed (ft/s)",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };

            PropertyGrid.Rows.Insert(HCM7thRowPedWalkingSpdIndex, row);
            _codeCreatedRows.Add(row);

            // Yes/No choice taken from the form's resources; its Value member is what gets written
            // back to the view model.
            row = new ComboSynchroGridRow()
            {
                FieldName = "IncludeUpstreamSignalInAnalysis",
                ItemsSource = this.Resources["YesNoComboValues"] as System.Collections.ArrayList,
                DisplayMember = "Name",
                ValueMember = "Value",
                RowLabel = "Include Upstream Signal?",
                RowTooltip = "Editable: Is upstream signal to be included in analysis"
            };

            PropertyGrid.Rows.Insert(HCM7thRowIncludeUpstreamSignalInAnalysisIndex, row);
            _codeCreatedRows.Add(row);
        }

        private void RemoveHCM7thRows()
        {
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                // Each row's events are cleared before removal, and the list is emptied afterwards
                // so the next SetHCM7thTWSCNodeRows starts tracking from nothing.
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // The row's single data item is the view model, and its event handler decides whether
            // the LOS cell is enabled.
            HCM7thTWSCNodeViewModel data = e.ColumnData as HCM7thTWSCNodeViewModel;
            e.IsEnabled = data.EventHandler.DisableIfNoControlDelay();
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            // Identifies the form to the main window, e.g. for DoSetCurFormType in FormPrepare.
            return eChildWindow.cwHCM7thTWSCForm;
        }

        public int UpdateDataTWSC()
        {
            // Returns the result left by the most recent DataChanged run, which the notification
            // inside UpdateData can trigger.
            UpdateData();
            return _computeResult;
        }

        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // A project whose units differ from the ones the rows were built for gets its
                // code-created rows removed and rebuilt with matching labels and decimal places.
                if (_bMetric != ((CoreNetwork)viewModel.Project.ActiveNetwork).mIsMetric)
                {
                    // If the data is in different units than the grid was set up for,
                    // remove the appropriate rows in the grid and recreate them
                    RemoveHCM7thRows();
                    SetHCM7thTWSCNodeRows();
                }

                // An empty property name is the INotifyPropertyChanged convention for all
                // properties changed, and it also reaches DataChanged through the subscription
                // made in FormCreate.
                viewModel.NotifyPropertyChanged("");
                // Setting ItemsSource again and refreshing cell styles makes the grid reread the
                // values and re-evaluate handlers such as DisableIfNoControlDelay.
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                if (PropertyGrid.IsFocused)
                    SetActiveCellToCurrent(false);
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM7thTWSCNodeForm.UpdateData", TExceptionLevel.elCritical, "Main");
            }
        }

        #endregion

        #region - Data Events -

        public override void DataChanged(Object sender, PropertyChangedEventArgs e)
        {
            CoreNode currentNode = null;
            int totalLaneCount = 0;

            // Assumes failure until a computation succeeds; every path that does not return early
            // leaves 0.
            _computeResult = 0;

            if (viewModel.NodeId > 0)
            {
                currentNode = viewModel.Node;
                if (currentNode != null)
                {
                    totalLaneCount = InitializeDataHCM7thTWSC(currentNode);
                    // A nonzero lane count and a computation result of exactly 1 end the method
                    // here, skipping the recalculation and integrity check below.
                    if (totalLaneCount != 0 && 1 == ComputationHCM7thTWSC(totalLaneCount, true))
                    {
                        _computeResult = 1;
                        return;
                    }
                }
            }

            // Reached when there is no node, no lanes, or a failed computation; an intersection
            // node then gets its cycles, network MOEs and ICU recalculated instead.
            if (currentNode is CoreIntersection intersection)
            {
                viewModel.Project.ActiveNetwork.CalcNatCycs((int)viewModel.NodeId);
                ((CoreNetwork)viewModel.Project.ActiveNetwork).CalcNetMOEs((int)viewModel.NodeId);
                SynNodeSModel.PerformICUCalc(intersection);
            }
            // Runs even when no node is set, e.g. on the multi-node path.
            viewModel.UpdateControllerValues();

            // The integrity check runs on the form project's active network after each change that
            // does not end in a successful computation.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        #endregion

        public void SetLocalI(int i)
        {
            // Sets the node without refreshing the grid; a later UpdateData shows the new node.
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(i);
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string errMsg = string.Empty;
            int i = 0, j = 0, itemp = 0;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            // A positive approach id refreshes the selected cell and hides this node form instead
            // of loading the node.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return errMsg;
            }

            viewModel.Project = project;
            // The node is looked up in the given project's active network, then the grid and
            // toolbar are refreshed for it.
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(node_id);
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref itemp, ref i, ref j);

            UpdateData();
            UpdateToolBar();
            // Both paths return an empty message.
            return errMsg;
        }

        /// <summary>
        /// The base Loaded behaviour is replaced by nothing; setup happens in FormCreate and
        /// FormPrepare.
        /// </summary>
        protected override void Loaded() { }
    }
}
