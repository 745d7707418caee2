/*
 * Shows HCM 2010 two-way stop-controlled pedestrian data in a grid, with node-level values in a
 * hosted HCM2010TWSCPedNodeForm subform. SetNodeApproachProject runs the pedestrian analysis on
 * the node, builds three columns for each qualifying approach, and then refreshes the subform and
 * this form. The crosswalk length row is created in code in metric or English units, and
 * UpdateData rebuilds it when the network's unit setting changes. DataChanged reruns the
 * pedestrian analysis and network integrity check, unless the subform's update returns 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    /// <summary>
    /// Interaction logic for HCM2010TWSCPedForm.xaml
    /// </summary>
    public partial class HCM2010TWSCPedForm : PropertyForm
    {
        /// <summary>
        /// Keeps the rows that were inserted in code, so RemoveHCM2010TWSCPedRows can take out
        /// exactly those rows and leave the ones defined in XAML.
        /// </summary>
        List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        /// <summary>
        /// The unit mode the current crosswalk row was built for. UpdateData compares it with the
        /// network to decide whether to rebuild the row.
        /// </summary>
        internal bool bMetric;
        /// <summary>
        /// The grid position where the crosswalk length row is inserted.
        /// </summary>
        private const int RowCWLengthIndex = 2;
        /// <summary>
        /// Created in FormCreate and hosted in this form's ChildFormContainer.
        /// </summary>
        protected HCM2010TWSCPedNodeForm mHCM2010TWSCPedNodeForm;

         public HCM2010TWSCPedForm()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            var viewModel = new SynchroGridPropViewModel<HCM2010TWSCPedViewModel, PropFormGroupViewModel>(this, DataChanged);
            this.PropertyFormViewModel = viewModel;
            // PropFormProject must be assigned before SetHCM2010TWSCPedRows, because that method
            // reads the active network's unit setting.
            this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            mHCM2010TWSCPedNodeForm = new HCM2010TWSCPedNodeForm();
            mHCM2010TWSCPedNodeForm.SetOwnerForm(this, this.ChildFormContainer);
            mHCM2010TWSCPedNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM2010TWSCPedNodeForm.Focus();
            SetupGrid(this.PropertyGrid);
            SetHCM2010TWSCPedRows();
            PropFormNodeId = 0;
            PropFormApproachId = 0;
        }

        public void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Same dispatch as the lane form: the third character of the sender's Name goes through
        /// dVal and then to GotoD.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            GotoD(GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString()));
        }

        /// <summary>
        /// Clicking the vehicle tab opens the vehicle TWSC form. The tab is then unchecked so that
        /// it does not stay selected on this form.
        /// </summary>
        public void HCM2010ModeTabControlChange(object sender, RoutedEventArgs e)
        {
            if (sender == this.VehicleModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM2010TWSCForm);
            }
            if (this.VehicleModeTab != null)
                this.VehicleModeTab.IsChecked = false;
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string tempSetNodeApproachProject = string.Empty;
            int Column = 0;
            SynchroStudioCore.Models.V12.Core.CoreNode cNode;
            bool bUsePermLTPhF = false;

            // The subform receives the node id. It is shown only when approach_id is 0 or less,
            // and a collapsed subform is also skipped by SaveData.
            mHCM2010TWSCPedNodeForm.SetPropFormNodeId(node_id);
            //Only show leg-based forms, not approach- form when approach is defined
            if (approach_id > 0)
                mHCM2010TWSCPedNodeForm.Visibility = Visibility.Collapsed;
            else
                mHCM2010TWSCPedNodeForm.Visibility = System.Windows.Visibility.Visible;

            // The node is taken from the main frame's FrameNodeId, not from node_id. Its
            // pedestrian analysis runs before the columns are built.
            cNode = ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).nodes[SynMainFrmModel.frmSynchroMain.FrameNodeId];
            cNode.PerformHCM2010_TWSC_PedestrianAnalysis();

            // Approach slots 1 to 9 are checked. Only non-null approaches with mApproachUnsigType
            // 0 get columns, three each, with lane ids 0 to 2.
            for (int i = 1; i <= 9; i++)
            {
                if (cNode.mApproachs[i] != null && cNode.mApproachs[i].approachScenario.mApproachUnsigType == 0)
                {
                    for (int j = 0; j <= (3 - 1); j++)
                    {
                        PropertyFormViewModel.SetupColumn(
                            Column,
                            cNode,
                            cNode.mApproachs[i].mApproachId,
                            DirectionEnum.LN_NONE,
                            TWSCCommon.GetApproachDirection(bUsePermLTPhF ? 2:1, j, cNode),
                            -1
                        );
                        
                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCPedViewModel)).IntersectionLaneId = j;
                        Column = Column + 1;
                    }
                    
                    // After the first qualifying approach, GetApproachDirection gets 2 instead of
                    // 1. Example: if slots 2 and 5 qualify, slot 2 fills columns 0-2 with 1, and
                    // slot 5 fills columns 3-5 with 2.
                    bUsePermLTPhF = true;

                }
            }
            // Passes the number of columns just filled, so the view model can trim any extra
            // columns left from an earlier node.
            PropertyFormViewModel.RemoveUnusedColumns(Column, 0);
            // The base call comes after the columns are set up. It is followed by the subform
            // refresh and this form's UpdateData, and the method returns an empty string.
            base.SetNodeApproachProject(node_id, approach_id, project);
            mHCM2010TWSCPedNodeForm.UpdateDataTWSCPed();
            UpdateData();
            return tempSetNodeApproachProject;
        }

        /// <summary>
        /// The subform is saved only while it is visible, which means only when no approach was
        /// selected.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0) return;
            base.SaveData();
            if (this.mHCM2010TWSCPedNodeForm.Visibility == System.Windows.Visibility.Visible)
                mHCM2010TWSCPedNodeForm.SaveData();
        }

        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {}

        /// <summary>
        /// Passes the node id to the subform. If the subform's update returns 1, the pedestrian
        /// analysis and integrity check are skipped.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropFormNodeId == 0) return;   // initial check on form validity
            mHCM2010TWSCPedNodeForm.SetLocalI(PropFormNodeId);

            if(1 == this.mHCM2010TWSCPedNodeForm.UpdateDataTWSCPed()) return;
        

            ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).nodes[PropFormNodeId].PerformHCM2010_TWSC_PedestrianAnalysis();

            SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Before recalculating, rebuilds the crosswalk row if the network's metric setting has
        /// changed since the row was built. The grid binding sits after the try, so it runs even
        /// when DataChanged throws.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                //Remove Rows if the application switches from metric to English
                if (bMetric != ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).mIsMetric)
                {
                    RemoveHCM2010TWSCPedRows();
                    SetHCM2010TWSCPedRows();
                }

                DataChanged(this, null);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, @"HCM2010PedForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }

            PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
            this.PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();
        }

       /// <summary>
       /// Records the current unit mode in bMetric. The metric row accepts 0 to 3048 with one
       /// decimal place, and the English row accepts 0 to 1000 in whole numbers.
       /// </summary>
       private void SetHCM2010TWSCPedRows()
        {
            bMetric = ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).mIsMetric;
            SynchroGridRow tempCWLengthRow;
            if (bMetric)
            {
                tempCWLengthRow = new CustomOverridableSynchroGridRow()
                {
                    FieldName = "CWLength",
                    MinValue = 0,
                    MaxValue = 3048,
                    DecimalPlaces = 1,
                    RowLabel = "Crosswalk Length (m)",
                    RowTooltip = "Editable: Crosswalk Length in meters",
                    Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
                    FlagFieldName = "CrosswalkLength_Flag"
                };
            }
            else
            {
                tempCWLengthRow = new CustomOverridableSynchroGridRow()
                {
                    FieldName = "CWLength",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 0,
                    RowLabel = "Crosswalk Length (ft)",
                    RowTooltip = "Editable: Crosswalk Length in feet",
                    Foreground = this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
                    FlagFieldName = "CrosswalkLength_Flag"
                };
            }
            // Each cell's enabled state is decided per column by its view model's
            // DisableIfThruLaneId.
            tempCWLengthRow.CellUpdateStyle += DisableIfThruLaneId;

            PropertyGrid.Rows.Insert(RowCWLengthIndex, tempCWLengthRow);
            _codeCreatedRows.Add(tempCWLengthRow);
        }

        /// <summary>
        /// Detaches each row's events before removing it, then empties the list so the next
        /// SetHCM2010TWSCPedRows starts from nothing.
        /// </summary>
        private void RemoveHCM2010TWSCPedRows()
        {
            foreach (SynchroGridRow tempRow in _codeCreatedRows)
            {
                tempRow.ClearEvents();
                PropertyGrid.Rows.Remove(tempRow);
            }
            _codeCreatedRows.Clear();
        }

        protected SynchroGrid GetPropSheet()
        {
            return this.PropertyGrid;
        }
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010TWSCPedForm;
        }
        /// <summary>
        /// Enables the cell according to the column view model's EnableIfThruLaneId. The column
        /// data is cast with "as", so a column of another type yields null.
        /// </summary>
        protected void EnableIfThruLaneId(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var value = e.ColumnData as HCM2010TWSCPedViewModel;
            e.IsEnabled = value.EventHandler.EnableIfThruLaneId();
        }

        /// <summary>
        /// The counterpart attached to the crosswalk length row: the cell takes its enabled state
        /// from DisableIfThruLaneId.
        /// </summary>
        protected void DisableIfThruLaneId(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var value = e.ColumnData as HCM2010TWSCPedViewModel;
            e.IsEnabled = value.EventHandler.DisableIfThruLaneId();
        }
    }
}
