/*
 * Edits pedestrian parameters for one network node through a property grid bound to a one-item
 * view model collection. FormCreate builds the view model, hooks its PropertyChanged to
 * DataChanged, and inserts a unit-dependent walking-speed row. FormPrepare then reads the current
 * node or multi-node selection from the main frame and routes to SetIMulti or
 * SetNodeApproachProject, both of which end in UpdateData. UpdateData rebuilds the speed row when
 * the network's metric flag has changed, then rebinds and refreshes the grid. Each edit runs
 * through DataChanged, which writes the parameters to the node, reads them back for signals, and
 * reruns the network calculations.
 */
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thPedNodeForm.xaml
    /// </summary>
    public partial class HCM6thPedNodeForm : PropertyForm
    {
        //Property Row Ints
        public const int HCM6thRowPedSpeedIndex = 6;

        /// <summary>
        /// Unit system the speed row was built for; UpdateData compares it with the network's flag
        /// to decide whether the row must be rebuilt.
        /// </summary>
        private bool _bMetric;

        /// <summary>
        /// Holds only the single view model, because the grid's ItemsSource takes a collection.
        /// </summary>
        protected ObservableCollection<HCM6thPedNodeViewModel> viewModelItems;
        protected HCM6thPedNodeViewModel viewModel;

        /// <summary>
        /// Only rows inserted from code are tracked here, so removal leaves the grid's other rows
        /// untouched.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        public override SynProject PropFormProject
        {
            // Delegates to the view model, so it needs FormCreate to have run first.
            get { return viewModel.Project; }
            set { viewModel.Project = value; }
        }

        public override int PropFormNodeId
        {
            get { return viewModel.NodeId; }
            // Looks the node up by id in the active network, so the project must already be set.
            set { viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value); }
        }

        public override int PropFormApproachId
        {
            // The form works at node level: the approach is always 0 and assigned values are
            // ignored.
            get { return 0; }
            set { }
        }

        public HCM6th_SignalPed HCM6thPed
        {
            // Yields null when the view model's pedestrian object is not an HCM6th_SignalPed.
            get { return viewModel.HCM6thPed as HCM6th_SignalPed; }
        }
        public HCM6thPedNodeForm()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // all form initializations should be done here

            viewModelItems = new ObservableCollection<HCM6thPedNodeViewModel>();
            viewModel = new HCM6thPedNodeViewModel();
            viewModelItems.Add(viewModel);
            // Fresh parameter object that DataChanged writes to and reads from the node.
            viewModel.HCM6thPed = new HCM6th_SignalPed();
            viewModel.MultipleNodes.Clear();
            viewModel.PropertyChanged += DataChanged;
            viewModel.Project = SynchroDesktopSession.ProjectModel.CurrentProject as SynProject;

            // The grid must be set up before the speed row is inserted, because the insert targets
            // position 6 of its existing rows.
            SetupGrid(PropertyGrid, false);
            SetHCM6thPedNodeRows();

            Panel1.Visibility = Visibility.Collapsed;

            // No node is selected until FormPrepare picks one.
            viewModel.Node = null;
        }

        protected override void FormPrepare()
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            // Copies the main frame's selected node ids; a non-empty list selects the multi-node
            // path below.
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti(SynchroDesktopSession.ProjectModel.CurrentNet as SynNetwork);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(),
                    SynchroDesktopSession.ProjectModel.CurrentProject as SynProject);
            }

            // When hosted by HCM6thPedForm, the main frame's current form type is left unchanged.
            if (!(OwnerForm is HCM6thPedForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            CoreNode nodeSel;
            int intI = 0;

            if (viewModel.Node == null)
            {
                return;
            }

            // The third character of the sender control's name is parsed by dVal into a direction
            // index; for example, a control named "SB2" gives 2.
            intI = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            nodeSel = viewModel.Node;
            if (intI > 0)
            {
                // An adjacent id of 0 means there is no neighbour on that side, so nothing opens.
                if (nodeSel.GetAdjacentNodeId(intI) == 0)
                {
                    return;
                }
            }

            // Index 0 and every nonzero index except 5 reopen the user's form type for this node
            // with that index; index 5 does nothing.
            if (intI == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(
                                            SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                                            viewModel.NodeId,
                                            intI,
                                            true,
                                            TFormView.fvUseCurrent);
            }
            else if (intI != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(
                                            SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                                            viewModel.NodeId,
                                            intI,
                                            true,
                                            TFormView.fvUseCurrent);
            }
        }

        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void PropEnter(object Sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }

        private void SetHCM6thPedNodeRows()
        {
            // Records the unit system used to build the row, for the later comparison in
            // UpdateData.
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow row;

            // Metric speeds take 0–300 with two decimals, while imperial speeds take 0–100 with
            // one decimal.
            if (_bMetric)
            {
                // m/s
                row = new OverridableSynchroGridRow
                {
                    FieldName = "PedSpeed",
                    MinValue = 0,
                    MaxValue = 300,
                    DecimalPlaces = 2,
                    RowLabel = "Average Ped Walking Speed (m/s)",
                    RowTooltip = "Editable: Average Ped Walking Speed (m/s)",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };
            }
            else
            {
                // f/s
                row = new OverridableSynchroGridRow
                {
                    FieldName = "PedSpeed",
                    MinValue = 0,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RowLabel = "Average Ped Walking Speed (fps)",
                    RowTooltip = "Editable: Average Ped Walking Speed (fps)",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };
            }

            // Position 6 puts the speed row at a fixed place among the grid's rows.
            PropertyGrid.Rows.Insert(HCM6thRowPedSpeedIndex, row);
            _codeCreatedRows.Add(row);
        }

        private void RemoveHCM6thPedNodeRows()
        {
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                // Handlers are detached before removal so the discarded row no longer reacts to
                // events.
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        private void SetIMulti(SynNetwork a_net)
        {
            int intCol = 0;
            int intRow = 0;
            int intIni = 0;

            // Drops the single node, then reloads the multi-node selection from the main frame.
            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();

            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            viewModel.Project = a_net.project as SynProject;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref intCol, ref intRow, ref intIni);
            UpdateData();
            UpdateToolBar();
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode nodeCore = null;
            
            // A NodeId of 0 or less means no node is selected; then only the controller refresh
            // and the integrity check below run.
            if (viewModel.NodeId > 0)
            {
                nodeCore = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

                // The edited values are written to the node first, so the read-back for signals
                // sees the stored result.
                HCM6thPed.WritePedParameters(nodeCore);

                if (viewModel.Node is CoreSignal)
                {
                    CoreSignal snNode = (CoreSignal)viewModel.Node;
                    HCM6thPed.ReadPedParameters(snNode);
                }
                // Intersections recompute natural cycles, MOEs and ICU, and unsignalized ones also
                // get the HCM calculation.
                if (nodeCore is SynchroStudioCore.Models.V12.Core.CoreIntersection)
                {
                    viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                    viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
                    SynNodeSModel.PerformICUCalc((SynchroStudioCore.Models.V12.Core.CoreIntersection)nodeCore);
                    if (nodeCore is SynchroStudioCore.Models.V12.Core.CoreUnsig)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc((SynchroStudioCore.Models.V12.Core.CoreUnsig)nodeCore);
                    }
                }
            }

            viewModel.UpdateControllerValues();

            // The integrity check on the active network runs after every change, whether or not a
            // node is selected.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string strValidate = string.Empty;
            int intCol = 0, intRow = 0;
            int intIni = 0;

            strValidate = string.Empty;

            // When owned by HCM6thPedForm, the method returns the empty validation string without
            // loading anything.
            if (OwnerForm is HCM6thPedForm) return strValidate;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            // A positive approach id does not fit this node-level form, so the selected cell is
            // refreshed and the form hides.
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return strValidate;
            }

            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref intCol, ref intRow, ref intIni);
            UpdateData();
            UpdateToolBar();
            return strValidate;
        }

        protected override void Loaded()
        {
        }


        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // A unit change since the last build swaps the speed row for one with the matching
                // range, precision and label.
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM6thPedNodeRows();
                    SetHCM6thPedNodeRows();
                }
                // The view model is notified before the grid is rebound, so the refreshed cells
                // show current values.
                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();

                // The active cell is reset only when the grid already has focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported through the common exception handler at error level,
                // tagged with this method's name.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thPedNodeForm.UpdateData",
                    TExceptionLevel.elError, "Main");
            }
        }

        protected override eChildWindow PropFormType()
        {
            // Identifier that FormPrepare passes to the main frame as the current form type.
            return eChildWindow.cwHCM6thPedNodeForm;
        }
    }
}
