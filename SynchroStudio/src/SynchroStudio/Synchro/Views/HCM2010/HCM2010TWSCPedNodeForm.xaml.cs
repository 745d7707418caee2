/*
 * Shows and edits the HCM 2010 two-way-stop pedestrian settings of a network node in a property
 * grid bound to a single view model. FormCreate builds the view model, hooks DataChanged to its
 * PropertyChanged event and inserts code-built rows at fixed grid indexes. FormPrepare picks
 * either the current node or a multi-node selection, and both paths end in UpdateData, which
 * rebinds the grid and rebuilds the unit-dependent rows when the network's metric flag has
 * changed. DataChanged reinitializes the TWSC input structure, runs the computation and, for
 * intersections, recalculates cycles, MOEs and ICU before an integrity check.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    /// <summary>
    /// Interaction logic for HCM2010TWSCPedNodeForm.xaml
    /// </summary>
    public partial class HCM2010TWSCPedNodeForm : PropertyForm
    {
        /// <summary>
        /// Unit system the code-built rows were last made for. UpdateData compares it with the
        /// network's flag to decide whether the rows must be rebuilt.
        /// </summary>
        private bool _bMetric = false;
        /// <summary>
        /// Outcome of the latest DataChanged run, returned by UpdateDataTWSCPed. It starts as an
        /// error until DataChanged has set it.
        /// </summary>
        private int _computeResult = (int) ResultKind.ResultError;
        /// <summary>
        /// Returned by reference, so callers read and change the view model's own structure rather
        /// than a local copy.
        /// </summary>
        public ref HCM2010_InStructPtrTWSC HCMInPtrTWSC => ref viewModel.HCMInPtrTWSC;

        public override SynProject PropFormProject
        {
            get => viewModel.Project;
            set => viewModel.Project = value;
        }

        /// <summary>
        /// Final grid positions of the code-built rows. Rows are inserted in ascending index order,
        /// so each index already counts the rows inserted before it. Inserting them in another
        /// order would shift the earlier rows.
        /// </summary>
        public const int HCM2010RowXCoordinateIndex = 2;
        public const int HCM2010RowYCoordinateIndex = 3;
        public const int HCM2010RowZCoordinateIndex = 4;

        public const int HCM2010RowHCMNodeCtrlTypeIndex = 8;
        public const int HCM2010RowPedWalkingSpeedIndex = 9;
        public const int HCM2010RowPedClearanceTimeIndex = 10;

        public override int PropFormNodeId
        {
            get => viewModel.NodeId;
            // Resolves the id through the active network, so Project must already be set.
            set => viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
        }

        public override int PropFormApproachId
        {
            // This form works only at node level, so the approach id always reads 0 and assigned
            // values are ignored.
            get => 0;
            set { }
        }

        protected ObservableCollection<HCM2010TWSCPedNodeViewModel> viewModelItems;
        protected HCM2010TWSCPedNodeViewModel viewModel;

        /// <summary>
        /// Holds only the rows this class inserted, so RemoveHCM2010Rows can take them out without
        /// touching the rows declared in markup.
        /// </summary>
        private readonly System.Collections.Generic.List<SynchroGridRow> _codeCreatedRows = new System.Collections.Generic.List<SynchroGridRow>();

        public HCM2010TWSCPedNodeForm()
        {
            InitializeComponent();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        protected override void FormPrepare()
        {
            // Takes the node from the main frame's current index, then reloads the multi-selection
            // list. A non-empty list switches to multi-node mode; otherwise the single node is
            // bound together with the main frame's current approach.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);

            // The form type is registered with the main frame only when this form is not hosted by
            // an HCM2010TWSCPedForm.
            if (!(OwnerForm is HCM2010TWSCPedForm))
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
        }

        protected override void OnOwnerChanged()
        {
            PropertyGrid.Title = "HCM 2010 Pedestrians";
        }
        
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            // The grid binds to a one-item collection holding this view model.
            viewModelItems = new ObservableCollection<HCM2010TWSCPedNodeViewModel>();
            viewModel = new HCM2010TWSCPedNodeViewModel();
            viewModelItems.Add(viewModel);
            viewModel.MultipleNodes.Clear();
            // Subscribed before Project is assigned, so every later property change of the view
            // model runs DataChanged.
            viewModel.PropertyChanged += DataChanged;
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            this.SetupGrid(this.PropertyGrid, false);
            // Needs Project set first, because the rows read the network's metric flag.
            SetHCM2010TWSCPedNodeRows();
            Panel1.Visibility = Visibility.Collapsed;
            viewModel.Node = null;
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            if (viewModel.NodeId == 0)
            {
                return;
            }
            
            // Index is the digit in the third character of the sender's control name. For example,
            // a button named "SB3" gives 3.
            int ind = GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString());
            
            CoreNode currentNode = viewModel.Project.ActiveNetwork.NetNode((int)viewModel.NodeId);
            // A non-zero index must name an existing adjacent node; an index of 0 stands for this
            // node itself.
            if (ind > 0 && currentNode.GetAdjacentNodeId(ind) == 0)
            {
                return;
            }

            // Index 0 and every index except 5 open the user's property form for that node and
            // index; index 5 does nothing.
            if (ind == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, ind, true, TFormView.fvUseCurrent);
            }
            else if(ind != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, ind, true, TFormView.fvUseCurrent);
            }
        }
        
        /// <summary>
        /// Returns the computation status. It returns 0 early with a logged error when there are no
        /// lanes and errors are shown. With bShowError false the computation runs even for zero
        /// lanes. If the call throws, the exception is reported and the result stays 0.
        /// </summary>
        private int ComputationHCM2010TWSC(int totalLaneCount, bool bShowError = true)
        {
            int result = 0;
            if (totalLaneCount == 0 & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_TWSC_NO_MOVEMENT_INFO);
                return result;
            }
            
            CoreNode coreNode = viewModel.Project.ActiveNetwork.NetNode((int)viewModel.NodeId);

            try
            {
                result = HCM2010_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)coreNode, ref viewModel.HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSCPedNodeForm.ComputationHCM2010TWSC");
            }

            // A status of 1 with errors shown logs the message returned in the input structure and
            // switches the main frame to the map view.
            if (result == 1 & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));
                CloseBoxClick(this, null);
                return result;
            }
            return result;
        }
        
        /// <summary>
        /// Fills the TWSC input structure for the intersection and returns the count that
        /// DataChanged then passes on as the lane count. If the call throws, the exception is
        /// reported and 0 is returned.
        /// </summary>
        private int InitializeDataHCM2010TWSC(CoreNode currentNode)
        {
            var result = 0;
            try
            {
                result = HCM2010_TWSCSupport.InitializeIntersectionData((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSCPedNodeForm.InitializeDataHCM2010TWSC");
            }

            return result;
        }

        /// <summary>
        /// Multi-node mode: no single node is bound, the selection list is reloaded, and the
        /// project is taken from the given network. The cell position returned by DoGetCurrentCell
        /// is not used afterwards.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int row = 0;
            int col = 0;
            int index = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref index, ref row, ref col);
            UpdateData();
            UpdateToolBar();
        }

        private void SetHCM2010TWSCPedNodeRows()
        {
            // Recorded here so UpdateData can detect a later unit change.
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;
            SynchroGridRow insertedRow;

            if (_bMetric)
            {
                // Metric coordinates show one decimal place; the feet rows further down show none.
                // Both share the same coordinate limits.
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate", 
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE, 
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, 
                    DecimalPlaces = 1, 
                    RowLabel = "X East (m):", RowTooltip="Editable: X Coordinate or East, meters"
                };
            }
            else
            {
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate", 
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE, 
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, 
                    DecimalPlaces = 0, 
                    RowLabel = "X East (ft):", 
                    RowTooltip="Editable: X Coordinate or East, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowXCoordinateIndex, insertedRow);
            this._codeCreatedRows.Add(insertedRow);

            if (_bMetric)
            {
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate", 
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE, 
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, 
                    DecimalPlaces = 1, 
                    RowLabel = "Y North (m):", 
                    RowTooltip="Editable: Y Coordinate or North, meters"
                };
            }
            else
            {
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate", 
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE, 
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, 
                    DecimalPlaces = 0, 
                    RowLabel = "Y North (ft):", 
                    RowTooltip="Editable: Y Coordinate or North, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowYCoordinateIndex, insertedRow);
            this._codeCreatedRows.Add(insertedRow);

            if (_bMetric)
            {
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate", 
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE, 
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, 
                    DecimalPlaces = 1, 
                    RowLabel = "Z Elevation (m):", 
                    RowTooltip="Editable: Z Coordinate or elevation, meters"
                };
            }
            else
            {
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate", 
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE, 
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, 
                    DecimalPlaces = 0, 
                    RowLabel = "Z Elevation (ft):", 
                    RowTooltip="Editable: Z Coordinate or elevation, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowZCoordinateIndex, insertedRow);
            this._codeCreatedRows.Add(insertedRow);

            // Read-only text row, coloured with the SynchroDataBlueColor brush from the form's
            // resources.
            insertedRow = new TextSynchroGridRow
            {
                FieldName = "HCMNodeCtrlType", 
                IsReadOnly = true, 
                MaxLength = 4095, 
                RowLabel = "HCM Control Type", 
                RowTooltip="Read-only: HCM Control Type", 
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };

            PropertyGrid.Rows.Insert(HCM2010RowHCMNodeCtrlTypeIndex, insertedRow);
            this._codeCreatedRows.Add(insertedRow);

            if (_bMetric)
            {
                // Walking speed keeps the same 1 to 100 range and one decimal in both unit
                // systems; only the label changes.
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "PedWalkingSpeed", 
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1, 
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (m/s)", 
                    RowTooltip="Editable: Ped Walking Speed (m/s)"
                };
            }
            else
            {
                insertedRow = new DecimalSynchroGridRow
                {
                    FieldName = "PedWalkingSpeed", 
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1, 
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Walking Speed (ft/s)", 
                    RowTooltip="Editable: Ped Walking Speed (ft/s)"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowPedWalkingSpeedIndex, insertedRow);
            this._codeCreatedRows.Add(insertedRow);
            
            // Clearance time is in seconds in both unit systems, so this row is built only once.
            insertedRow = new DecimalSynchroGridRow
            {
                FieldName = "PedClearanceTime", 
                MinValue = 1,
                MaxValue = 100,
                DecimalPlaces = 1, 
                RoundType = RoundType.Rounded,
                RowLabel = "Ped Clearance Time (s)", 
                RowTooltip="Editable: Ped Clearance Time (s)"
            };

            PropertyGrid.Rows.Insert(HCM2010RowPedClearanceTimeIndex, insertedRow);
            this._codeCreatedRows.Add(insertedRow);
        }
        
        private void RemoveHCM2010Rows()
        {
            foreach (var row in this._codeCreatedRows)
            {
                // Events are cleared before removal so the discarded rows keep no handlers
                // attached.
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }

            // Emptying the list lets the next SetHCM2010TWSCPedNodeRows call start tracking
            // afresh.
            this._codeCreatedRows.Clear();
        }

        public SynchroGrid GetPropSheet() => PropertyGrid;

        protected override eChildWindow PropFormType() => eChildWindow.cwHCM2010TWSCPedForm;

        /// <summary>
        /// Refreshes the form and returns the result of the latest DataChanged run.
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

                // unit system of the network has changed - rebuild the unit-dependent rows
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    // Old rows are removed before new ones are built, so the fixed insertion
                    // indexes land on the same positions.
                    RemoveHCM2010Rows();
                    SetHCM2010TWSCPedNodeRows();
                }

                viewModel.NotifyPropertyChanged("");
                
                // ItemsSource is reassigned and the cell styles refreshed after the notification,
                // so the grid shows the new values.
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                // The active cell is moved only while the grid has focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSCPedNodeForm.UpdateData");
            }
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode currentNode = null;
            // Assumed successful unless the computation below reports failure.
            _computeResult = (int) ResultKind.ResultOK;

            if (viewModel.NodeId > 0)
            {
                currentNode = viewModel.Node;

                if (currentNode != null)
                {
                    var status = InitializeDataHCM2010TWSC(currentNode);

                    // A count of 0 skips the computation. For example, a count of 4 runs it with 4
                    // lanes. A status of 1 marks the result as an error and returns early, so the
                    // recalculations below are skipped.
                    if (status != 0 && 1 == ComputationHCM2010TWSC(status, true))
                    {
                        _computeResult = (int) ResultKind.ResultError;
                        return;
                    }
                }
            }
            
            // With no node id or no node, currentNode stays null and this block is skipped.
            // Non-intersection nodes skip it as well.
            if (currentNode is CoreIntersection)
            {
                viewModel.Project.ActiveNetwork.CalcNatCycs((int)viewModel.NodeId);
                viewModel.Project.ActiveNetwork.CalcNetMOEs((int)viewModel.NodeId);
                SynNodeSModel.PerformICUCalc((CoreIntersection)currentNode);
            }

            // Controller values and the integrity check are refreshed even when no node is bound.
            viewModel.UpdateControllerValues();
            
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
        }
        
        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result = string.Empty;
            int row = 0;
            int col = 0;
            int index = 0;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            // A positive approach id only refreshes the selected cell and hides the form; no node
            // is bound and no update runs.
            if (approach_id > 0)
            {
                this.PropertyGrid.SelectedCell.RefreshValue();
                this.Hide();
                return result;
            }
            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            // The cell position returned here is not read afterwards.
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref index, ref row, ref col);
            UpdateData();
            UpdateToolBar();
            return result;
        }

        /// <summary>
        /// Left empty, so this form adds no work when it is loaded.
        /// </summary>
        protected override void Loaded()
        {
        }
    }
}
