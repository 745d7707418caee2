/*
 * Shows and edits HCM 7th edition pedestrian parameters for one intersection node, or for a
 * multi-node selection, in a property grid. FormCreate builds the single view model and binds its
 * PropertyChanged to DataChanged, and it must run before anything else because every other member
 * reads viewModel. FormPrepare then asks the main frame for the current node and selection and
 * routes to SetIMulti or SetNodeApproachProject, both ending in UpdateData. Each edit reaches
 * DataChanged, which writes the parameters into the node, recalculates that node's results and
 * finally runs the TIA integrity check.
 */
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public partial class HCM7thPedNodeForm : PropertyForm
    {
        /// <summary>
        /// Position in PropertyGrid.Rows where the code-built walking speed row is inserted among
        /// the existing rows.
        /// </summary>
        public const int HCM7thRowPedSpeedIndex = 6; // Ped Speed row
        /// <summary>
        /// Unit system the current walking speed row was built for; UpdateData compares it with the
        /// network to decide whether to rebuild the row.
        /// </summary>
        private bool _bMetric;

        // Public Access to underlying viewModel Synchro Project
        public override SynProject PropFormProject
        {
            get => viewModel.Project;
            set => viewModel.Project = value;
        }

        // Public Access to underlying viewModel Synchro Node Id
        public override int PropFormNodeId
        {
            get => viewModel.NodeId;
            // The id is resolved through Project's active network, so Project must be assigned
            // before this setter runs.
            set => viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
        }

        /// <summary>
        /// This form has no approach: the getter always returns 0 and the setter ignores the value.
        /// </summary>
        public override int PropFormApproachId
        {
            get => 0;
            set { }
        }

        // Public Access to underlying viewModel pedestrian parameters
        public HCM7th_SignalPed HCM7thPed => viewModel.HCM7thPed;

        /// <summary>
        /// Rows added from code, tracked so they can be detached and removed when the unit system
        /// changes.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        /// <summary>
        /// The grid's ItemsSource is this collection, holding only the one view model.
        /// </summary>
        protected ObservableCollection<HCM7thPedNodeViewModel> viewModelItems;
        protected HCM7thPedNodeViewModel viewModel;

        public HCM7thPedNodeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Node is set to null at the end, so no node is bound until FormPrepare or
        /// SetNodeApproachProject picks one.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            viewModelItems = new ObservableCollection<HCM7thPedNodeViewModel>();
            viewModel = new HCM7thPedNodeViewModel();
            viewModelItems.Add(viewModel);
            viewModel.HCM7thPed = new HCM7th_SignalPed();
            viewModel.MultipleNodes.Clear();
            viewModel.PropertyChanged += DataChanged;

            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            SetupGrid(PropertyGrid, false);
            SetHCM7thPedNodeRows();
            Panel1.Visibility = Visibility.Collapsed;
            viewModel.Node = null;
        }

        /// <summary>
        /// A non-empty selection list from the main frame takes the multi-node path, which clears
        /// Node again. Otherwise the current direction is passed as the approach id, and a positive
        /// value makes SetNodeApproachProject hide the form instead of loading the node.
        /// </summary>
        protected override void FormPrepare()
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes); // list object
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            if (viewModel.MultipleNodes.Count > 0)
            {
                //multiple nodes selected
                SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // When embedded in HCM7thPedForm, the main frame's current form type is left
            // unchanged.
            if (!(OwnerForm is HCM7thPedForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        /// <summary>
        /// Moves the form to a neighbouring node or approach, chosen by the clicked control. A
        /// non-zero direction with no adjacent node does nothing, and direction 5 does nothing
        /// either. Direction 0 and the other directions reopen the user's form type for this node
        /// and that direction.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            CoreNode node;
            int dir = 0;

            if (viewModel.Node == null)
            {
                return;
            }

            // The direction comes from the third character of the sender's name, so the control
            // name needs at least three characters.
            dir = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            node = viewModel.Node;

            if (dir > 0 && node.GetAdjacentNodeId(dir) == 0)
            {
                return;
            }

            if (dir == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                    viewModel.NodeId, dir, true, TFormView.fvUseCurrent);
            }
            else if (dir != 5)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
                    viewModel.NodeId, dir, true, TFormView.fvUseCurrent);
            }
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void PropEnter(object Sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Metric networks get a row limited to 0–300 with two decimals in m/s. Other networks get
        /// 0–100 with one decimal in fps. Both bind the same PedSpeed field.
        /// </summary>
        private void SetHCM7thPedNodeRows()
        {
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow pedSpeed;
            if (_bMetric)
            {
                pedSpeed = new OverridableSynchroGridRow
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
                pedSpeed = new OverridableSynchroGridRow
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
            PropertyGrid.Rows.Insert(HCM7thRowPedSpeedIndex, pedSpeed);
            _codeCreatedRows.Add(pedSpeed);
        }

        private void RemoveHCM7thPedNodeRows()
        {
            foreach (var synchroGridRow in _codeCreatedRows)
            {
                // Events are cleared before removal so the discarded row no longer reacts to the
                // grid.
                synchroGridRow.ClearEvents();
                PropertyGrid.Rows.Remove(synchroGridRow);
            }
            // Emptied so a later rebuild does not try to remove the same rows again.
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Clears the single node and reloads the selection list from the main frame. The project
        /// is taken from the given network before the grid is refreshed.
        /// </summary>
        private void SetIMulti(SynNetwork a_net)
        {
            int col = 0;
            int row = 0;
            int dir = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            // Resize form
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            viewModel.Project = (SynProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref col, ref row, ref dir);
            UpdateData();
            UpdateToolBar();
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        /// <summary>
        /// Node work runs only when NodeId is positive. Parameters are written into the node, then
        /// read back for signals so the view model shows the stored values. For intersections,
        /// natural cycles, MOEs and ICU are recalculated for that node, plus the HCM unsignalized
        /// calculation for unsignalized nodes.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode node = null;

            if (viewModel.NodeId > 0)
            {
                node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
                viewModel.HCM7thPed.WritePedParameters(node);

                if (node is CoreSignal signalized)
                {
                    viewModel.HCM7thPed.ReadPedParameters(signalized);
                }

                if (node is CoreIntersection)
                {
                    viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                    viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);

                    // Calc ICU Capacity
                    SynNodeSModel.PerformICUCalc((CoreIntersection)node);

                    // perform operation on unsignal node
                    if (node is CoreUnsig)
                    {
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)node);
                    }
                }
            }

            // Controller values and the TIA check run even when no node is bound.
            viewModel.UpdateControllerValues();

            // Check for TIA Integrity
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Returns an empty string on every path. When hosted inside HCM7thPedForm it does nothing.
        /// A positive approach id refreshes the selected cell and hides the form.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result = string.Empty;
            int col, row, dir;
            col = 0;
            row = 0;
            dir = 0;

            if (OwnerForm is HCM7thPedForm)
            {
                return result;
            }

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                Hide();
                return result;
            }

            // Project is set before Node because the node lookup goes through Project's active
            // network.
            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref col, ref row, ref dir);
            UpdateData();
            UpdateToolBar();
            return result;
        }

        protected override void Loaded()
        {
        }

        /// <summary>
        /// Failures here are logged only, so the form stays open after an error.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                // For example, if the row was built for fps and the network is now metric, the old
                // row is removed and the m/s row is inserted at index 6.
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
                {
                    RemoveHCM7thPedNodeRows();
                    SetHCM7thPedNodeRows();
                }

                // An empty property name tells bindings that every property changed, so all cells
                // re-read the view model.
                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                
                PropertyGrid.RefreshCellStyles();
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM7thPedNodeForm.UpdateData",
                    TExceptionLevel.elLogOnly, "Main");
            }
        }

        /// <summary>
        /// Identifies this form to the main frame, which FormPrepare uses when it sets the current
        /// form type.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thPedNodeForm;
        }
    }
}
