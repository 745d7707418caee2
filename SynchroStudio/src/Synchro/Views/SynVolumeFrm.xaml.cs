/*
 * Shows the volume properties of one node of the active network in a property grid. FormCreate
 * connects a SynchroGridPropViewModel to this form and its DataChanged handler, builds the grid
 * and resets PropFormNodeId to 0. UpdateData later resolves the node from that id, rebuilds its
 * columns and rebinds the grid. The grid's style, validation and click handlers take the row's
 * VolumeViewModel from the event arguments and leave the decision to it or to the volume balance
 * form.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using System;
using System.Windows;
using System.ComponentModel;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynVolumeFrm.xaml
    /// </summary>
    public partial class SynVolumeFrm : PropertyForm
    {
        public const int VOLUME_ROW_INDEX = 1;
        public const int DEV_VOLUME_ROW_INDEX = 2;
        public const int ADJUSTED_FLOW_ROW_INDEX = 9;

        public SynVolumeFrm()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            TRowInfo TempRowInfo = new TRowInfo();

            base.FormCreate(Sender, e);
            this.PropertyFormViewModel = new SynchroGridPropViewModel<VolumeViewModel, PropFormGroupViewModel>(this, this.DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            this.PropertyFormViewModel.SetupColumnsFormType = eChildWindow.ChildWindowVolume;
            try
            {
                SetupGrid(PropertyGrid, true);
            }
            catch (Exception ex)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynVolumeFrm.FormCreate", TExceptionLevel.elProductFunctional, "Main");
            }
            // Runs even when SetupGrid failed, so UpdateData looks up node 0 until PropFormNodeId
            // is changed.
            this.PropFormNodeId = 0;
        }

        public void SB4Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            int i = 0;
            // Takes the third character of the sender's name, e.g. '4' for a control named SB4,
            // and converts it with dVal for GotoD. The sender must be a Control whose name has at
            // least three characters.
            i = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dVal((Sender as System.Windows.Controls.Control).Name[2].ToString());
            GotoD(i);
        }

        public void CloseBoxClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            this.SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change reruns the TIA integrity check on the whole active network.
            // Sender and e are unused, so UpdateData can pass null.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }
        
        public override void UpdateData()
        {
            try
            {
                CoreNode TempPropNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);

                // The columns are rebuilt for this node before ItemsSource and GroupItemsSource
                // are read, so the grid binds to this node's data.
                this.PropertyFormViewModel.SetupColumns(TempPropNode);
                this.DataChanged(this, null);
                PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
                this.PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();
                SetActiveCellToCurrent(false);
            }
            catch (Exception ex)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynVolumeFrm.UpdateData", TExceptionLevel.elProductFunctional, "Main");
            }
        }

        protected void PHFStyleUpdate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            VolumeViewModel vm = e.ColumnData as VolumeViewModel;

            // A row whose ColumnData is not a VolumeViewModel leaves vm null, and this line then
            // throws.
            e.IsEnabled = vm.EventHandler.DisableIfLaneGroupIsNull();
            // Read-only state and tooltip come from the same check, so a read-only cell always
            // shows the read-only tooltip.
            e.IsReadOnly = vm.EventHandler.ReadonlyIfAnalysisPeriodMinsMore30();
            e.RowData.RowTooltip = vm.EventHandler.ReadonlyIfAnalysisPeriodMinsMore30()
                ? SynConstants.PHFToolTipReadOnly
                : SynConstants.PHFToolTipEditable;
        }

        protected void DisableIfNotPrimeOrNoNextIntersection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            VolumeViewModel vm = e.ColumnData as VolumeViewModel;

            e.IsEnabled = vm.EventHandler.DisableIfNotPrimeOrNoNextIntersection();
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.ChildWindowVolumeMini;
        }

        private void Balance_Click(object sender, SynchroGridCellEventArgs e)
        {
            VolumeViewModel vm = e.ColumnData as VolumeViewModel;

            // Rows without a VolumeViewModel do nothing; otherwise a new balance form opens for
            // the row's approach.
            if (vm != null)
            {
                SynVolBalanceFrm VolBalanceFrm = new SynVolBalanceFrm();
                VolBalanceFrm.show(PropFormProject.ActiveNetwork, (SynApproach)vm.Approach, this.GetParentForm());
            }
        }

        private void BalanceOverriden(object sender, SynchroGridValueValidEventArgs e)
        {
            VolumeViewModel vm = e.ColumnData as VolumeViewModel;

            // A value counts as valid only while the row's balance is not overridden.
            e.IsValueValid = !vm.IsBalanceOverriden();
        }

    }
}
