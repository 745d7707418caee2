/*
 * Code-behind for the volume property window. FormCreate builds the grid view model with
 * DataChanged as its change callback, binds the current project and sets up the grid. UpdateData
 * later fills the grid for the node whose id is in PropFormNodeId. Every data change reruns the
 * integrity check on the active network. The remaining handlers are grid callbacks: two set
 * per-cell enabled or read-only state from the row's VolumeViewModel event handler, one opens the
 * balance dialog, and one rejects values while the balance is overridden.
 */
using System;
using System.Windows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioPresentation;
using SynchroStudio.Presentation.PresentationUtilities;
using System.ComponentModel;


namespace SynchroStudio.Synchro.Views
{
    public partial class TVolumeWnd
    {
        #region Constants

        // row indexes for row update event handling - defined by order of
        // SetupColumns in VolumeViewModel
        public const int VOLUME_ROW_INDEX = 1;
        public const int DEV_VOLUME_ROW_INDEX = 2;
        public const int ADJUSTED_FLOW_ROW_INDEX = 9;

        #endregion

        #region Methods

        public TVolumeWnd()
        {
            InitializeComponent();
        }

        public void FormCreate(Object Sender, EventArgs e)
        {
            new TRowInfo();

            base.FormCreate(Sender, e);

            // initialize ViewModel
            ob = new SynchroGridPropViewModel<VolumeViewModel, PropFormGroupViewModel>(this, DataChanged);

            PropFormProject = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            // Columns are set up with the TSL form type, while PropFormType reports cwVolume for
            // this window.
            ob.SetupColumnsFormType = eChildWindow.TSL;

            try
            {
                SetupGrid(PropertyGrid, true);
            } catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TVolumeWnd.FormCreate", TExceptionLevel.elError, "Main");
            }

            // UpdateData looks up the node by this id, so it reads node 0 until the id is
            // reassigned.
            PropFormNodeId = 0;
        }

        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            int formIndex = 0;
            // The target index comes from the third character (index 2) of the clicked control's
            // name, so these buttons depend on their naming pattern.
            formIndex = GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString());
            GotoD(formIndex);
        }

        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            // Closing switches the property area back to the map form instead of just hiding this
            // one.
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, default(TFormView));
        }

        public override void DataChanged(Object sender, PropertyChangedEventArgs e)
        {
            // The event arguments are ignored, so callers such as UpdateData can pass null.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
        }

        public override void UpdateData()
        {
            try
            {
                var n = ((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);

                ob.SetupColumns(n);
                // Runs the integrity check once after the columns are rebuilt, even though no
                // property change was raised.
                DataChanged(this, null);

                PropertyGrid.ItemsSource = ob.ItemsSource;
                PropertyGrid.GroupItemsSource = ob.GroupItemsSource;


                ob.Refresh();

                // Styles are refreshed after binding and Refresh, so the style callbacks below see
                // the new column data.
                PropertyGrid.RefreshCellStyles();
                SetActiveCellToCurrent(false);

            } catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TVolumeWnd.UpdateData", TExceptionLevel.elError, "Main");
            }
        }

        /// <summary>
        /// This is part of the UI-specific code for this TSV window/tab.
        /// </summary>
        protected void PHFStyleUpdate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var vm = (VolumeViewModel)e.ColumnData;
            e.IsEnabled = ((PropFormEventHandler)vm.EventHandler).DisableIfLaneGroupIsNull();
            // The same check drives both read-only state and the tooltip, so the tooltip always
            // matches whether the cell is editable.
            e.IsReadOnly = vm.EventHandler.ReadonlyIfAnalysisPeriodMinsMore30();
            e.RowData.RowTooltip = vm.EventHandler.ReadonlyIfAnalysisPeriodMinsMore30() ? SynConstants.PHFToolTipReadOnly : SynConstants.PHFToolTipEditable;
        }

        protected void DisableIfNotPrimeOrNoNextIntersection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var vm = (VolumeViewModel)e.ColumnData;
            e.IsEnabled = vm.EventHandler.DisableIfNotPrimeOrNoNextIntersection();
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwVolume;
        }

        void Balance_Click(object sender, SynchroGridCellEventArgs e)
        {
            VolumeViewModel vm = e.ColumnData as VolumeViewModel;
            // Cells whose column data is not a VolumeViewModel do nothing.
            if (vm != null)
            {
                TVolumeBalance volBalance = new TVolumeBalance();
                volBalance.show(PropFormProject.ActiveNetwork, (TSApproach)vm.Approach, this.GetParentForm());
            }
        }

        void BalanceOverriden(object sender, SynchroGridValueValidEventArgs e)
        {
            VolumeViewModel vm = (VolumeViewModel)e.ColumnData;
            // A value counts as valid only while the approach's balance is not overridden.
            e.IsValueValid = vm.IsBalanceOverriden() == false;
        }

        #endregion
    }
}
