/*
 * A WPF property form for viewing and editing pedestrian parameters of a network node through the
 * HCM2010_SignalPed object held by its view model. FormCreate builds a single view model inside a
 * one-item collection that serves as the SynchroGrid's ItemsSource, then inserts a walking-speed
 * row whose range depends on metric or imperial units. FormPrepare, SetNodeApproachProject and
 * SetIMulti take the node or multi-selection from the main frame and call UpdateData to rebind the
 * grid. Each view-model property change runs DataChanged, which writes the pedestrian values to
 * the node and recalculates results. FormCreate must run first, because the other members
 * dereference viewModel.
 */
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroGridRow = SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridRow;
using OverridableSynchroGridRow = SynchroStudio.Common.UI.Controls.SynchroGridRows.OverridableSynchroGridRow;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public partial class HCM2010PedNodeForm : PropertyForm
    {
        /// <summary>
        /// Grid position where the walking-speed row is inserted, so the grid must already hold at
        /// least six rows when SetHCM2010PedNodeRows runs.
        /// </summary>
        public const int HCM2010RowPedSpeedIndex = 6;

        /// <summary>
        /// Unit system that the current speed row was built for; UpdateData compares it with the
        /// network's flag and rebuilds the row when the two differ.
        /// </summary>
        private bool _bMetric = false;
        /// <summary>
        /// Holds exactly one view model so that the grid, which takes a collection as its source,
        /// binds to a single node's data.
        /// </summary>
        protected ObservableCollection<HCM2010PedNodeViewModel> viewModelItems;
        protected HCM2010PedNodeViewModel viewModel;

        public override SynProject PropFormProject
        {
            get
            {
                return viewModel.Project;
            }
            set
            {
                viewModel.Project = value;
            }
        }

        public override int PropFormNodeId
        {
            get
            {
                return viewModel.NodeId;
            }
            set
            {
                // Resolves the id through PropFormProject's active network, so Project must be set
                // before this setter is used.
                viewModel.Node = PropFormProject.ActiveNetwork.NetNode(value);
            }
        }
        public override int PropFormApproachId
        {
            get
            {
                // A node form has no approach, so this reports 0 and the setter discards any
                // value.
                return 0;
            }
            set
            {

            }
        }

        public HCM2010_SignalPed HCM2010Ped
        {
            get
            {
                return viewModel.HCM2010Ped;
            }
        }

        /// <summary>
        /// Rows added in code rather than XAML, kept so RemoveHCM2010PedNodeRows can detach and
        /// remove exactly those rows.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public HCM2010PedNodeForm()
        {
            InitializeComponent();
        }

        public void FormCreate(Object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            viewModelItems = new ObservableCollection<HCM2010PedNodeViewModel>();
            viewModel = new HCM2010PedNodeViewModel();
            viewModelItems.Add(viewModel);
            viewModel.HCM2010Ped = new HCM2010_SignalPed();

            viewModel.MultipleNodes.Clear();
            // From here on, every property change on the view model triggers DataChanged and its
            // recalculations.
            viewModel.PropertyChanged += DataChanged;

            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // SetupGrid must run before SetHCM2010PedNodeRows, whose insert at a fixed index
            // relies on the grid's existing rows.
            SetupGrid(PropertyGrid, false);
            SetHCM2010PedNodeRows();
            Panel1.Visibility = Visibility.Collapsed;
            // Node stays null until FormPrepare or SetNodeApproachProject picks one, so
            // DataChanged skips node writes until then.
            viewModel.Node = null;
        }

        protected override void FormPrepare()
        {
            viewModel.Node = PropFormProject.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();

            // Fills MultipleNodes with the main frame's selected node ids; a non-empty list sends
            // the form into multi-node mode.
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                // The main frame's current direction is passed as approach_id; a value above 0
                // makes SetNodeApproachProject hide this form.
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // The current form type is only set when this form is not hosted inside
            // HCM2010PedForm.
            if (!(OwnerForm is HCM2010PedForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            int lDir = 0;

            CoreNode node;
            if (viewModel.Node == null)
            {
                return;
            }

            // The direction comes from the third character of the clicked control's name; for
            // example, a control named "SB4" gives direction 4.
            lDir = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            node = PropFormProject.ActiveNetwork.NetNode(viewModel.NodeId);

            // Approaches
            if (lDir > 0 && node.GetAdjacentNodeId(lDir) == 0)
            {
                // A direction with no adjacent node has nothing to open.
                return;
            }

            // Exit
            if (lDir == 0)
            {
                // Direction 0 opens the user's chosen form type for the node itself.
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, lDir, true, TFormView.fvUseCurrent);
                return;
            }

            // Link
            if (lDir != 5)
            {
                // Direction 5 falls through and does nothing; the remaining directions open the
                // form for that approach.
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, lDir, true, TFormView.fvUseCurrent);
            }

        }

        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
           SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void PropEnter(Object Sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {

        }

        private void SetHCM2010PedNodeRows()
        {
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;
            SynchroGridRow rowToUse;

            // Metric speeds are limited to 0–300 with two decimals, imperial speeds to 0–100 with
            // one decimal.
            if (_bMetric)
            {
                rowToUse = new OverridableSynchroGridRow()
                {
                    FieldName = "PedSpeed",
                    MinValue = 0,
                    MaxValue = 300,
                    DecimalPlaces = 2,
                    RowLabel = "Average Ped Walking Speed (m/s)",
                    RowTooltip = "Editable: Average Ped Walking Speed (m/s)",
                    Foreground = Resources["SynchroDataBlueColor"] as Brush
                };
            }
            else
            {
                rowToUse = new OverridableSynchroGridRow()
                {
                    FieldName = "PedSpeed",
                    MinValue = 0,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RowLabel = "Average Ped Walking Speed (fps)",
                    RowTooltip = "Editable: Average Ped Walking Speed (fps)",
                    Foreground = Resources["SynchroDataBlueColor"] as Brush
                };
            }

            PropertyGrid.Rows.Insert(HCM2010RowPedSpeedIndex, rowToUse);
            _codeCreatedRows.Add(rowToUse);
        }

        private void RemoveHCM2010PedNodeRows()
        {
            foreach (var row in _codeCreatedRows)
            {
                // Events are cleared before removal so the detached row stops reacting to grid or
                // data changes.
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }

            // Emptying the list lets a following SetHCM2010PedNodeRows start from a clean set
            // without re-removing old rows.
            _codeCreatedRows.Clear();
        }

        private void SetIMulti(SynNetwork a_net)
        {
            int AC = 0;
            int AR = 0;
            int AV = 0;

            // Multi-node mode works on the selection list, so the single node is cleared first.
            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref AC, ref AR, ref AV);
            UpdateData();
            UpdateToolBar();
        }

        public SynchroGrid GetPropSheet()
        {
            return this.PropertyGrid;
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode node = null;
            // With no node selected (id 0), only the controller values are refreshed and the
            // integrity check is run.
            if (viewModel.NodeId > 0)
            {
                node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
                // Writes the edited values into the node; for a signal they are then read back so
                // the ped object reflects what the node stored.
                viewModel.HCM2010Ped.WritePedParameters(node);

                if (viewModel.Node is CoreSignal)
                {
                    CoreSignal signalized = (CoreSignal)viewModel.Node;
                    viewModel.HCM2010Ped.ReadPedParameters(signalized);
                }

                // Recalc MOEs.
                if (node is CoreIntersection)
                {
                    // Calc phases, etc. 
                    viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                    // Natural cycles are computed before the MOEs for this node, and the ICU
                    // calculation follows them.
                    viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);

                    SynNodeSModel.PerformICUCalc((CoreIntersection)node);

                    if (node is CoreUnsig)
                    {
                        // Unsignalized intersections also get the HCM calculation on top of the
                        // ICU result.
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)node);
                    }
                }
            }
            viewModel.UpdateControllerValues();

            // Runs after every edit, node or not, on the active network of the form's project.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(Int32 i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        public override String SetNodeApproachProject(Int32 node_id, Int32 approach_id, SynProject project)
        {
            String sResult = String.Empty;

            int iC = 0, iR = 0, iV = 0;

            sResult = String.Empty;
            // When hosted in HCM2010PedForm the owner drives the data, so this returns at once;
            // every path returns an empty string.
            if (OwnerForm is HCM2010PedForm)
            {
                return sResult;
            }
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            // A positive approach id means an approach was requested, which this node-level form
            // cannot show, so it commits the selected cell's value and hides.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                this.Hide();
                return sResult;
            }


            viewModel.Project = project;
            // Project is assigned before Node because the node is looked up through that project's
            // active network.
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref iC, ref iR, ref iV);

            UpdateData();
            UpdateToolBar();
            return sResult;
        }

        protected override void Loaded()
        {
        }

        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // Change row names to match units of project.
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    // Removing then re-adding swaps the speed row for one with the labels and
                    // limits of the new unit system.
                    RemoveHCM2010PedNodeRows();
                    SetHCM2010PedNodeRows();
                }

                // An empty property name tells bindings that all properties changed, refreshing
                // every grid cell.
                viewModel.NotifyPropertyChanged("");

                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception err)
            {
                // Errors in refreshing are passed on at elLogOnly level with this method's name as
                // the source.
                CommonExceptions.PrepareAndRaiseException(
                    SynchroDesktopSession.ProjectModel,
                    err.Message,
                    @"HCM2010PedNodeForm.UpdateData",
                    TExceptionLevel.elLogOnly,
                    @"Main");
            }
        }

        protected override eChildWindow PropFormType()
        {
            // Reported to the main frame from FormPrepare through DoSetCurFormType.
            return eChildWindow.cwHCM2010PedNodeForm;
        }
    }
}
