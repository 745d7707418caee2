/*
 * Drives the property grid for one HCM 2010 roundabout node, bound to a one-item collection that
 * holds the view model. FormCreate builds the view model, wires its PropertyChanged to DataChanged
 * and inserts the coordinate, radius and speed rows, whose units depend on the network.
 * FormPrepare reads the main frame's current node and selection, then goes to SetIMulti when
 * several nodes are selected or to SetNodeApproachProject for a single node. Both paths end in
 * UpdateData, which rebuilds the rows if the network's units changed and then refreshes the grid.
 * Each property change reported by the view model runs DataChanged, which recalculates the node's
 * results and runs a TIA integrity check.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Helpers;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public partial class HCM2010RoundaboutNodeForm : PropertyForm
    {
        /// <summary>
        /// Records whether the code-created rows were built as metric; UpdateData compares it with
        /// the network's mIsMetric to decide whether to rebuild them.
        /// </summary>
        private bool _bMetric;
        /// <summary>
        /// Holds only viewModel, so the grid, using this as its ItemsSource, shows a single record.
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<HCM2010RoundaboutNodeViewModel> viewModelItems;
        protected HCM2010RoundaboutNodeViewModel viewModel;

        /// <summary>
        /// Grid positions where SetHCM2010RoundaboutNodeRows inserts its rows. The inserts run in
        /// ascending order, so each index counts the rows inserted before it: Y at 3 lands right
        /// after X at 2, and InRadius at 11 already includes all three coordinate rows. Reordering
        /// the inserts or changing the markup rows shifts these positions.
        /// </summary>
        public const int HCM2010RowXCoordinateIndex = 2;
        public const int HCM2010RowYCoordinateIndex = 3;
        public const int HCM2010RowZCoordinateIndex = 4;
        public const int HCM2010RowInRadiusIndex = 11;
        public const int HCM2010RowOutRadiusIndex = 12;
        public const int HCM2010RowSpeedIndex = 14;

        public override SynchroStudioCore.Synchro.SynProject PropFormProject
        {
            get { return viewModel.Project; }
            set { viewModel.Project = value; }
        }

        public override int PropFormNodeId
        {
            get { return viewModel.NodeId; }
            set { viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(value); }
        }

        /// <summary>
        /// The form works at node level only, so the approach id always reads 0 and writes are
        /// ignored.
        /// </summary>
        public override int PropFormApproachId
        {
            get { return 0; }
            set { return; }
        }

        public HCM2010_Roundabout HCM2010Roundabout
        {
            get
            {
                return viewModel.HCM2010Roundabout;
            }
        }

        /// <summary>
        /// Rows added in code rather than in markup; they are kept so that
        /// RemoveHCM2010RoundaboutNodeRows can take out exactly these before the rows are rebuilt
        /// for other units.
        /// </summary>
        List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public HCM2010RoundaboutNodeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model must already have a project and a roundabout structure before SetupGrid
        /// and the row inserts run. DataChanged is wired before any node is chosen. Node is left
        /// null until FormPrepare or SetNodeApproachProject picks one.
        /// </summary>
        public void FormCreate(object Sender, System.EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new System.Collections.ObjectModel.ObservableCollection<HCM2010RoundaboutNodeViewModel>();
            viewModel = new HCM2010RoundaboutNodeViewModel();
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            viewModel.CreateHCM2010RoundaboutStruct();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();

            viewModel.PropertyChanged += DataChanged;

            SetupGrid(PropertyGrid, false);

            SetHCM2010RoundaboutNodeRows();

            Panel1.Visibility = Visibility.Collapsed;

            viewModel.Node = null;
        }

        /// <summary>
        /// Loads the main frame's current node, copies its multi-selection into MultipleNodes and
        /// clears the frame's coordinate state, then refreshes through the multi-node or
        /// single-node path.
        /// </summary>
        protected override void FormPrepare()
        {
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            // Any entry in the copied selection means a multi-node edit; otherwise the single node
            // is loaded together with the frame's current direction.
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject((int)viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // When embedded in HCM2010RoundaboutForm, the main frame's current form type is left
            // to that owner.
            if (!(OwnerForm is HCM2010RoundaboutForm))
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(this.PropFormType());
        }

        /// <summary>
        /// Navigation button handler: opens the user's chosen property form for this node at the
        /// direction encoded in the button's name.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            CoreNode pNode;
            int Dir = 0;

            if (viewModel.Node == null)
                return;

            // The direction comes from the third character of the clicked control's Name, so these
            // buttons must keep that digit in that position.
            Dir = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            pNode = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(viewModel.NodeId);

            // A direction with no adjacent node leads nowhere, so nothing opens.
            if (Dir > 0 && pNode.GetAdjacentNodeId(Dir) == 0)
                return;

            // Dir 0 and every value other than 5 make the same call, and Dir 5 does nothing.
            if (Dir == 0)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, Dir, true, TFormView.fvUseCurrent);
            else if (Dir != 5)
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, Dir, true, TFormView.fvUseCurrent);
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Keyboard focus entering the property sheet is ignored.
        /// </summary>
        private void PropEnter(object Sender, KeyboardFocusChangedEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Inserts six unit-dependent rows for the X, Y and Z coordinates, the inside and outside
        /// radius and the circle speed, and records each one in _codeCreatedRows. Calling it again
        /// without RemoveHCM2010RoundaboutNodeRows first would duplicate them.
        /// </summary>
        private void SetHCM2010RoundaboutNodeRows()
        {
            // Cached so that UpdateData can tell when the network's units no longer match these
            // rows.
            _bMetric = ((CoreNetwork)viewModel.Project.ActiveNetwork).mIsMetric;
            SynchroGridRow row;

            // Metric coordinates get one decimal place and feet get whole numbers; both use the
            // same coordinate limits.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "X East (m):",
                    RowTooltip = "Editable: X Coordinate or East, meters"
                };
            }
            else             {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowXCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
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
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowYCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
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
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowZCoordinateIndex, row);
            _codeCreatedRows.Add(row);

            // Radius limits are 20–900 in metric and 6–300 in imperial.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "InRadius",
                    MinValue = 20,
                    MaxValue = 900,
                    DecimalPlaces = 1,
                    RowLabel = "Inside Radius (m):",
                    RowTooltip = "Editable: Inside Radius of roundabout, meters"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "InRadius",
                    MinValue = 6,
                    MaxValue = 300,
                    DecimalPlaces = 0,
                    RowLabel = "Inside Radius (ft):",
                    RowTooltip = "Editable: Inside Radius of roundabout, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowInRadiusIndex, row);
            _codeCreatedRows.Add(row);

            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "OutRadius",
                    MinValue = 20,
                    MaxValue = 900,
                    DecimalPlaces = 1,
                    RowLabel = "Outside Radius (m):",
                    RowTooltip = "Editable: Outside Radius of roundabout, meters"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "OutRadius",
                    MinValue = 6,
                    MaxValue = 300,
                    DecimalPlaces = 0,
                    RowLabel = "Outside Radius (ft):",
                    RowTooltip = "Editable: Outside Radius of roundabout, feet"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowOutRadiusIndex, row);
            _codeCreatedRows.Add(row);

            // Circle speed is limited to 10–90 km/h in metric and 5–50 mph in imperial.
            if (_bMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "Speed",
                    MinValue = 10,
                    MaxValue = 90,
                    DecimalPlaces = 0,
                    RowLabel = "Circle Speed (km/h):",
                    RowTooltip = "Editable: Traffic Speed in Circle (km/h)"
                };
            }
            else
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "Speed",
                    MinValue = 5,
                    MaxValue = 50,
                    DecimalPlaces = 0,
                    RowLabel = "Circle Speed (mph):",
                    RowTooltip = "Editable: Traffic Speed in Circle (mph)"
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowSpeedIndex, row);
            _codeCreatedRows.Add(row);
        }

        /// <summary>
        /// Detaches and removes every row listed in _codeCreatedRows, then empties the list, so a
        /// second call removes nothing more.
        /// </summary>
        private void RemoveHCM2010RoundaboutNodeRows()
        {
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Multi-selection path: clears the single node, re-reads the frame's selection into
        /// MultipleNodes, takes the project from the given network and refreshes the grid and
        /// toolbar.
        /// </summary>
        private void SetIMulti(SynchroStudioCore.Synchro.SynNetwork a_net)
        {
            int X = 0, Y = 0, C = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)((CoreNetwork)a_net).project;

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref C, ref X, ref Y);
            UpdateData();
            UpdateToolBar();
        }

        /// <summary>
        /// Switches the form to node i of the active network without refreshing the grid.
        /// </summary>
        public void SetLocalI(int i)
        {
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(i);
        }

        /// <summary>
        /// Always returns an empty message. It does nothing when the form is embedded in
        /// HCM2010RoundaboutForm.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            string message = string.Empty;
            int X = 0, Y = 0, C = 0;

            if (OwnerForm is HCM2010RoundaboutForm)
                return message;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            // A positive approach id cannot be shown on this node-level form, so the edited cell
            // is refreshed and the form is hidden without loading anything.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();

                this.Hide();

                return message;
            }

            // The project is set before the node, because the node is looked up in that project's
            // active network.
            viewModel.Project = project;
            viewModel.Node = ((CoreNetwork)viewModel.Project.ActiveNetwork).NetNode(node_id);

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref C, ref X, ref Y);
            UpdateData();
            UpdateToolBar();

            return message;
        }

        /// <summary>
        /// Refreshes everything the grid shows from the current project and node.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                // need to make sure the project is up to date
                viewModel.Project = PropFormProject;

                // Units changed since the rows were built, for example a switch to metric, so the
                // rows are rebuilt with new labels, decimals and limits.
                if (_bMetric != ((CoreNetwork)viewModel.Project.ActiveNetwork).mIsMetric)
                {
                    RemoveHCM2010RoundaboutNodeRows();
                    SetHCM2010RoundaboutNodeRows();
                }

                // An empty property name is the INotifyPropertyChanged convention for "every
                // property changed", so all bound cells read their values again.
                viewModel.NotifyPropertyChanged("");

                PropertyGrid.ItemsSource = viewModelItems;

                PropertyGrid.RefreshCellStyles();
                // The active cell is reset only while the grid has focus, so a background refresh
                // does not take focus away.
                if (PropertyGrid.IsFocused)
                    SetActiveCellToCurrent(false);
            }
            catch (System.Exception Ex)
            {
                // Failures are reported through the project model at error level and then
                // swallowed, leaving the grid as it was.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, Ex.Message, "HCM2010RoundaboutNodeForm.UpdateData", TExceptionLevel.elError, "Main");
                return;
            }
        }

        /// <summary>
        /// Recalculates results after each change to the view model. Node id 0 or below means no
        /// node is loaded, so only the integrity check runs.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ((int)viewModel.NodeId > 0)
            {
                CoreNode Node;
                CoreNetwork network = ((CoreNetwork)viewModel.Project.ActiveNetwork);
                Node = network.NetNode((int)viewModel.NodeId);

                // Only intersections are recalculated, in this order: natural cycles, network MOEs
                // for the node, ICU, and then the HCM unsignalized calculation if the node is a
                // CoreUnsig.
                if (Node is CoreIntersection)
                {
                    viewModel.Project.ActiveNetwork.CalcNatCycs((int)viewModel.NodeId);
                    network.CalcNetMOEs((int)viewModel.NodeId);
                    SynNodeSModel.PerformICUCalc((CoreIntersection)Node);
                    if (Node is CoreUnsig)
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)Node);
                }
            }
            // Do TIA integrity check
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Hides the base GetPropSheet with new, so only callers typed as this form get
        /// PropertyGrid from it.
        /// </summary>
        public new SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        /// <summary>
        /// The form type that FormPrepare passes to the main frame when the form is not embedded.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010RoundaboutNodeForm;
        }

        /// <summary>
        /// Nothing extra is needed when the form loads; setup happens in FormCreate and
        /// FormPrepare.
        /// </summary>
        protected override void Loaded()
        {
        }

        /// <summary>
        /// Rejects a cell value whose text is exactly "Error"; null values and all other values
        /// pass.
        /// </summary>
        private void ICUValueValid(object sender, SynchroGridValueValidEventArgs e)
        {
            if (e.Value != null && e.Value.ToString() == "Error")
            {
                e.IsValueValid = false;
            }
        }
    }
}
