/*
 * A WPF property form that shows one all-way-stop intersection's HCM 2010 inputs and results in a
 * SynchroGrid. FormCreate must run first: it builds the single view model, binds it as the grid's
 * one-item source, routes its PropertyChanged events to DataChanged, and inserts the coordinate
 * and result rows in code. FormPrepare, SetNodeApproachProject and SetIMulti pick the node or
 * multi-selection from the main window and then call UpdateData, which rebuilds the code-made rows
 * when the unit system has changed and refreshes the grid. Each view-model change reruns the HCM
 * computation and the dependent network recalculations.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;


using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.ViewModels.HCM2010;

using SynchroStudioCore;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public partial class HCM2010AWSCNodeForm : PropertyForm
    {
        /// <summary>
        /// Positions in PropertyGrid.Rows where the code-made rows go. SetHCM2010AWSCNodeRows
        /// inserts them in ascending order, so each index already counts the rows inserted before
        /// it. Changing the order of the inserts would shift every later row.
        /// </summary>
        new public const int HCM2010RowXCoordinateIndex = 2;
        new public const int HCM2010RowYCoordinateIndex = 3;
        new public const int HCM2010RowZCoordinateIndex = 4;
        new public const int HCM2010RowHCMNodeCtrlTypeIndex = 8;
        new public const int HCM2010RowHCMNodeDelayIndex = 9;
        new public const int HCM2010RowHCMNodeLOSIndex = 10;
        new public const int HCM2010RowAnalysisPeriodIndex = 11;

        /// <summary>
        /// Unit system the current code-made rows were built for. UpdateData compares it with the
        /// network's setting to decide whether to rebuild them.
        /// </summary>
        private bool _bMetric = false;

        /// <summary>
        /// One-item collection that holds viewModel, because the grid's ItemsSource needs a
        /// collection.
        /// </summary>
        protected ObservableCollection<HCM2010AWSCNodeViewModel> viewModelItems;

        protected HCM2010AWSCNodeViewModel viewModel;
        /// <summary>
        /// These forwarding properties dereference viewModel, so they fail until FormCreate has
        /// created it.
        /// </summary>
        public override SynProject PropFormProject { get => viewModel.Project; set => viewModel.Project = value; }
        /// <summary>
        /// The setter looks up the node in PropFormProject's active network, so the project must be
        /// set before the node id.
        /// </summary>
        public override int PropFormNodeId { get => viewModel.NodeId;  set => viewModel.Node = PropFormProject.ActiveNetwork.NetNode(value); }
        /// <summary>
        /// This form has no approach: reads always give 0 and writes are ignored.
        /// </summary>
        public override int PropFormApproachId { get => 0; set { } }
        /// <summary>
        /// Returned by ref so callers change the view model's own input structure, not a copy.
        /// </summary>
        public ref SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers.HCM2010_InStructPtrAWSC HCMInPtrAWSC => ref viewModel.HCMInPtrAWSC;

        /// <summary>
        /// Only the rows created in code are tracked here, so RemoveHCM2010Rows can take them out
        /// and leave the rest of the grid alone.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public HCM2010AWSCNodeForm()
        {
            InitializeComponent();
        }

        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            // Closing the form sends the main window back to the map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        protected override void FormPrepare()
        {
            // The node comes from the main window's current index. When several nodes are
            // selected, the multi-node path replaces the single-node setup.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            if (viewModel.MultipleNodes.Count > 0)
                SetIMulti((SynNetwork)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentNet);
            else
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject);
            // When this form is hosted inside HCM2010AWSCForm, the main window's current form type
            // is left to the host.
            if (!(OwnerForm is HCM2010AWSCForm))
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(this.PropFormType());
        }

        protected override void OnOwnerChanged()
        {
            this.PropertyGrid.Title = "HCM 2010 Intersection";
        }

        public void FormCreate(Object Sender, EventArgs e)
        {
            // Order matters here. The view model and its Project must exist before
            // SetHCM2010AWSCNodeRows, because that method reads the project's metric flag.
            base.FormCreate(Sender, e);

            viewModelItems = new ObservableCollection<HCM2010AWSCNodeViewModel>();
            viewModel = new HCM2010AWSCNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();
            viewModel.PropertyChanged += new PropertyChangedEventHandler(DataChanged);
            viewModel.Project = (SynProject)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject;
            SetupGrid(PropertyGrid, false);
            SetHCM2010AWSCNodeRows();

            Panel1.Visibility = Visibility.Collapsed;
            // No node is shown until FormPrepare or SetNodeApproachProject selects one.
            viewModel.Node = null;
        }

        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            CoreNode a_node;
            if (viewModel.NodeId == 0)
                return;
            // The approach number is the third character of the clicked control's name, converted
            // with dVal. For example, a name ending in "0" opens the node's own form, and one
            // ending in "3" opens approach 3.
            int junk = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            a_node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
            // An approach with no adjacent node has nothing to open.
            if (junk > 0 && a_node.GetAdjacentNodeId(junk) == 0)
                return;
            if (junk == 0) //Node
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, junk, true, TFormView.fvUseCurrent);
            else
                if (junk != 5) //Node 5 is free, don't allow click
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, junk, true, TFormView.fvUseCurrent);
        }

        /// <summary>
        /// Builds the HCM input for the current node, runs the all-way-stop computation by ref, and
        /// returns its result. It returns 0 without computing when the node is not found.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
            int result = 0;
            string errorMessage = string.Empty;

            CoreNode node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

            if (node == null)
                return result;

            int setupSuccessful = this.InitHCMDataAWSC(node);
            // Set after initialization, so the scenario's analysis period in minutes is the value
            // the computation receives.
            viewModel.HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = viewModel.Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins;

            // The computation still runs when setup failed. Its compliance result is then
            // overwritten with 4 just below.
            result = HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref viewModel.HCMInPtrAWSC.Value);

            if (setupSuccessful == 0)
            {//very likely here is that the user is changing Intersection type to be AWSC while there is no connection
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_AWSC_NO_MOVEMENT_INFO);
                viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else if (viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
            {
                errorMessage = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrAWSC.Value.errorMessage);
                // A compliance value of 2 logs the message returned by the computation and closes
                // the form to the map view. Other positive values leave the form open and log
                // nothing.
                if (viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, errorMessage);
                    this.CloseBoxClick(this, null);
                }
            }
            return result;
        }

        /// <summary>
        /// The node is cast to CoreIntersection, so passing any other node type throws
        /// InvalidCastException. A return value of 0 is treated by ComputeAWSCHCMData as a failed
        /// setup.
        /// </summary>
        private int InitHCMDataAWSC(CoreNode @int)
        {
            int result = 0;
            HCM2010_AWSCSupport hCM2010_AWSCSupportInitData = new HCM2010_AWSCSupport();
            try
            {
                result = hCM2010_AWSCSupportInitData.InitializeIntersectionData((CoreIntersection)@int, ref this.viewModel.HCMInPtrAWSC);
            }
            finally
            {
                hCM2010_AWSCSupportInitData = null;
            }

            return result;
        }

        /// <summary>
        /// Multi-selection mode: clears the single node, reloads the selected node list from the
        /// main window, takes the project from the given network, and then refreshes the grid and
        /// toolbar.
        /// </summary>
        void SetIMulti(SynNetwork a_net)
        {
            int r = 0;
            int c = 0;
            int c_old = 0;

            this.viewModel.Node = null;

            this.viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(this.viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            this.viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref c_old, ref r, ref c);
            this.UpdateData();
            this.UpdateToolBar();
        }

        /// <summary>
        /// Inserts the coordinate rows and the read-only result rows. Coordinates show one decimal
        /// in meters or none in feet, with the same coordinate limits in both unit systems.
        /// </summary>
        private void SetHCM2010AWSCNodeRows()
        {
            // Recorded so UpdateData can detect a later switch between metric and feet.
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow newSynchroGridRowTemp;
            if (_bMetric)
            {
                newSynchroGridRowTemp = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010AWSCNodeViewModel.XCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "X East (m):",
                    RowTooltip = "Editable: X Coordinate or East, meters"
                };
            }
            else
            {
                newSynchroGridRowTemp = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010AWSCNodeViewModel.XCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces=0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowXCoordinateIndex, newSynchroGridRowTemp);
            _codeCreatedRows.Add(newSynchroGridRowTemp);

            if (_bMetric)
            {
                newSynchroGridRowTemp = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010AWSCNodeViewModel.YCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Y North (m):",
                    RowTooltip = "Editable: Y Coordinate or North, meters"
                };
            }
            else
            {
                newSynchroGridRowTemp = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010AWSCNodeViewModel.YCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces=0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowYCoordinateIndex, newSynchroGridRowTemp);
            _codeCreatedRows.Add(newSynchroGridRowTemp);

            if (_bMetric)
            {
                newSynchroGridRowTemp = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010AWSCNodeViewModel.ZCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Z Elevation (m):",
                    RowTooltip = "Editable: Z Coordinate or elevation, meters"
                };
            }
            else
            {
                newSynchroGridRowTemp = new DecimalSynchroGridRow()
                {
                    FieldName = nameof(HCM2010AWSCNodeViewModel.ZCoordinate),
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces=0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet"
                };
            }
            PropertyGrid.Rows.Insert(HCM2010RowZCoordinateIndex, newSynchroGridRowTemp);
            _codeCreatedRows.Add(newSynchroGridRowTemp);

            // The result rows are read-only and use the form's data color resource. The `as` cast
            // leaves Foreground null if that resource is not a Brush.
            newSynchroGridRowTemp = new TextSynchroGridRow()
            {
                FieldName = nameof(HCM2010AWSCNodeViewModel.HCMNodeCtrlType),
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Control Type",
                RowTooltip = "Read-only: HCM Control Type",
                Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };
            PropertyGrid.Rows.Insert(HCM2010RowHCMNodeCtrlTypeIndex, newSynchroGridRowTemp);
            _codeCreatedRows.Add(newSynchroGridRowTemp);

            newSynchroGridRowTemp = new DecimalSynchroGridRow()
            {
                FieldName = nameof(HCM2010AWSCNodeViewModel.HCMNodeDelay),
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = 1,
                RoundType = RoundType.Rounded,
                RowLabel = "HCM Intersection Delay (s/veh)",
                RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
                Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };

            PropertyGrid.Rows.Insert(HCM2010RowHCMNodeDelayIndex, newSynchroGridRowTemp);
            _codeCreatedRows.Add(newSynchroGridRowTemp);

            newSynchroGridRowTemp = new TextSynchroGridRow()
            {
                FieldName = nameof(HCM2010AWSCNodeViewModel.HCMNodeLOS),
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Intersection LOS",
                RowTooltip = "Read-only: HCM Intersection LOS",
                Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };
            // Whether the LOS cell is enabled is decided again on every style refresh by
            // DisableIfNoControlDelay.
            newSynchroGridRowTemp.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNoControlDelay);

            PropertyGrid.Rows.Insert(HCM2010RowHCMNodeLOSIndex, newSynchroGridRowTemp);
            _codeCreatedRows.Add(newSynchroGridRowTemp);

            newSynchroGridRowTemp = new DecimalSynchroGridRow()
            {
                FieldName = nameof(HCM2010AWSCNodeViewModel.AnalysisPeriod),
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 100,
                DecimalPlaces = 2,
                RoundType = RoundType.Rounded,
                RowLabel = "Analysis Period (h)",
                RowTooltip = "Read-only: Analysis Period (h)",
                Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };

            PropertyGrid.Rows.Insert(HCM2010RowAnalysisPeriodIndex, newSynchroGridRowTemp);
            _codeCreatedRows.Add(newSynchroGridRowTemp);
        }

        private void RemoveHCM2010Rows()
        {
            // Handlers are cleared before each row is removed, so discarded rows stop reacting to
            // events.
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            // The list is emptied so the next SetHCM2010AWSCNodeRows call starts tracking from
            // scratch.
            _codeCreatedRows.Clear();
        }

        protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // Expects the row's data item to be the node view model. That view model's handler
            // decides whether the LOS cell is enabled.
            HCM2010AWSCNodeViewModel nodeViewModel = (e.ColumnData) as HCM2010AWSCNodeViewModel;
            e.IsEnabled = nodeViewModel.EventHandler.DisableIfNoControlDelay();
        }

        public SynchroGrid GetPropSheet()
        {
            return this.PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010AWSCForm;
        }

        /// <summary>
        /// Wrapper that always returns 1 after refreshing.
        /// </summary>
        public int UpdateDataAWSC()
        {
            UpdateData();
            return 1;
        }

        public override void UpdateData()
        {
            try
            {
                viewModel.Project = this.PropFormProject;
                // Units changed since the rows were built: the rows are removed and rebuilt with
                // the new labels and decimal places before rebinding.
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM2010Rows();
                    SetHCM2010AWSCNodeRows();
                }
                // A change notification is raised on the view model before it is rebound and the
                // cell styles are refreshed.
                viewModel.NotifyPropertyChanged("");
                this.PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through the session's exception handler at critical level
                // instead of being rethrown to the caller.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010AWSCNodeForm.UpdateData", TExceptionLevel.elCritical, "Main");
            }
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode node = null;
            // The HCM result is recomputed first, so the network recalculations below see the
            // updated input structure.
            int ret = this.ComputeAWSCHCMData();    

            // A node id of 0 leaves node null, which skips the intersection recalculations.
            if (viewModel.NodeId > 0)
                node = viewModel.Node;

            if (node is CoreIntersection)
            {
                // For an intersection, natural cycles, network measures and the ICU calculation
                // are redone for this node only.
                viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId); //calc arcmoe for green correction
                SynNodeSModel.PerformICUCalc((CoreIntersection)node);
            }
            
            viewModel.UpdateControllerValues();
            
            // Each change ends with an integrity check of the whole active network.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Selects a node by index in the current project's active network without refreshing the
        /// grid.
        /// </summary>
        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Every path returns an empty string. When hosted inside HCM2010AWSCForm, the call does
        /// nothing.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string r = string.Empty;
            int c = 0;
            int c_old = 0;
            int r_old = 0;

            if (OwnerForm is HCM2010AWSCForm)
            {
                return r;
            }

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            // A positive approach id does not apply to this node-level form: the selected cell is
            // refreshed and the form is hidden.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();

                Hide();
                return r;
            }

            // The project is set before the node because the node lookup goes through the
            // project's active network.
            this.viewModel.Project = project;
            this.viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref r_old, ref c, ref c_old);
            this.UpdateData();
            this.UpdateToolBar();

            return r;
        }

        /// <summary>
        /// Override left empty: loading needs no extra work here.
        /// </summary>
        protected override void Loaded()
        {

        }

    }
}
