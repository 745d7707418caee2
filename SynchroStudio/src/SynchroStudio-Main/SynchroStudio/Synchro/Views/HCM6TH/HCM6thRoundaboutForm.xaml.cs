/*
 * Edits HCM 6th-edition roundabout data for one node, using a grid of lane columns plus an
 * embedded child form for the node-level roundabout settings. FormCreate must run first: it builds
 * the grid view model, fills the channelized right-turn combo choices and creates the child form
 * that every other method uses. SetNodeApproachProject binds the form to a node only when the
 * child form's roundabout object accepts it; otherwise the node id stays 0, which makes SaveData
 * and DataChanged do nothing. Grid edits call DataChanged, which recomputes the roundabout legs
 * and reruns the network integrity check. UpdateData then refreshes the grid and the child form.
 */
namespace SynchroStudio.Synchro.Views.HCM6TH
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using Common.SupportClasses;
    using Common.UI.Controls;
    using Graphics;
    using Synchro.ViewModels;
    using Synchro.ViewModels.HCM6TH;
    using SynchroStudio.Common.UI.Controls.SynchroGridRows;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Models.V12.Core;
    using SynchroStudioCore.Synchro;
    using SynchroStudioCore.Synchro.Models.HCM;


    public partial class HCM6thRoundaboutForm : PropertyForm
    {
        internal bool bMetric;
        /// <summary>
        /// Created in FormCreate and used unchecked by the key, save, bind and update methods, so
        /// none of them may run before FormCreate.
        /// </summary>
        public HCM6thRoundaboutNodeForm mHCM6thRoundaboutNodeForm;

        public HCM6thRoundaboutForm() { this.InitializeComponent(); }

        /// <summary>
        /// Closing this form switches the main window back to the map view.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e) { SynMainFrmModel.frmSynchroMain.OpenMapView(); }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // DataChanged is handed to the view model as its change callback, so each grid edit
            // triggers the roundabout recalculation.
            this.PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thRoundaboutViewModel, PropFormGroupViewModel>(this, this.DataChanged);

            this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // Node id 0 means no roundabout is bound; SaveData and DataChanged both return early
            // in that state.
            this.PropFormNodeId = 0;
            this.PropFormApproachId = 0;
            // Fills the combo list declared in the form's XAML resources with three channelization
            // choices; each display name is looked up from the names table by the same constant
            // that becomes the stored value.
            var rtComboValues = this.Resources["RightTurnChannelizedComboValues"] as System.Collections.ArrayList;
            rtComboValues.Add(new SynchroStudioPresentation.ComboBoxStringItem { Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE], Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE });
            rtComboValues.Add(new SynchroStudioPresentation.ComboBoxStringItem { Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD], Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD });
            rtComboValues.Add(new SynchroStudioPresentation.ComboBoxStringItem { Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE], Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE });
            // The grid is set up after the combo list is filled, so the channelized cells can show
            // these choices.
            this.SetupGrid(this.PropertyGrid, false);

            this.mHCM6thRoundaboutNodeForm = new HCM6thRoundaboutNodeForm();
            // Hosts the node form inside this form's ChildFormContainer, with this form as its
            // owner.
            this.mHCM6thRoundaboutNodeForm.SetOwnerForm(this, this.ChildFormContainer);
            this.mHCM6thRoundaboutNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            this.mHCM6thRoundaboutNodeForm.Focus();
            this.mHCM6thRoundaboutNodeForm.Visibility = System.Windows.Visibility.Visible;
        }

        public void PropEnterGrid(object Sender)
        {
            // Moving into the grid saves pending edits first.
            this.SaveData();
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            // Takes the character at index 2 of the clicked control's name as the target for
            // GotoD; for example, a control named "SB4" yields "4".
            this.GotoD(GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString()));
        }

        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
            Key newKey;
            newKey = e.Key;
            // Ctrl+Enter saves and consumes the key. A plain Enter is turned into Tab below, so it
            // moves to the next cell instead.
            if (e.Key == Key.Return)
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    this.SaveData();
                    e.Handled = true;
                    return;
                }

                newKey = Key.Tab;
            }
            else if (e.Key == Key.F9)
            {
                // F9 switches focus between the grid and the child form's property sheet; the
                // sheet gets focus only while the child form is visible.
                if (this.PropertyGrid.IsFocused)
                {
                    if (this.mHCM6thRoundaboutNodeForm.Visibility == System.Windows.Visibility.Visible)
                    {
                        this.mHCM6thRoundaboutNodeForm.GetPropSheet().Focus();
                    }
                }
                else
                {
                    this.PropertyGrid.Focus();
                }
            }

            // The base handler gets a new event carrying the translated key; keys other than Enter
            // pass through unchanged.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, newKey));
        }

        public override void SaveData()
        {
            if (this.PropFormNodeId == 0)
            {
                return;
            }

            base.SaveData();

            // Node-level data is saved only while the child form is shown.
            if (this.mHCM6thRoundaboutNodeForm.Visibility == System.Windows.Visibility.Visible)
            {
                this.mHCM6thRoundaboutNodeForm.SaveData();
            }
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            // No action text is set here, so the method always returns an empty string.
            string sAction = string.Empty;
            int RV_APP_ID;
            int iSpace = 0;
            // A false result means the node cannot be used as a roundabout, so the form is unbound
            // (node id 0).
            if (this.mHCM6thRoundaboutNodeForm.HCM6thRoundabout.SetRoundaboutNode(this.PropFormProject.ActiveNetwork, node_id))
            {
                this.SetPropFormNodeId(node_id);
                // Report columns 1 to 9 are mapped to approach ids, and only approaches present on
                // the node get columns. Each one gets three consecutive columns: right lane, left
                // lane and bypass lane. For example, a node with two approaches ends with iSpace =
                // 6, using columns 0 to 5.
                for (int iR = 1; iR <= 9; iR++)
                {
                    RV_APP_ID = GrapHelpUnitUnit.ReportColumnApproachId(iR);
                    if (this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId).GetApproach(RV_APP_ID) != null)
                    {
                        this.PropertyFormViewModel.SetupColumn(iSpace, this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId), RV_APP_ID, DirectionEnum.LN_NONE, string.Empty, -1);
                        (this.PropertyFormViewModel.ItemsSource[iSpace] as HCM6thRoundaboutViewModel).LaneType = HCM6th_RoundaboutLaneType.RB_RIGHT_LANE;
                        (this.PropertyFormViewModel.ItemsSource[iSpace] as HCM6thRoundaboutViewModel).HCM6thRoundabout = this.mHCM6thRoundaboutNodeForm.HCM6thRoundabout;
                        iSpace++;
                        // Only the middle (left-lane) column carries the approach's label, indexed
                        // by id minus 1, so approach ids are treated as starting at 1.
                        this.PropertyFormViewModel.SetupColumn(iSpace, this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId), RV_APP_ID, DirectionEnum.LN_NONE, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[RV_APP_ID - 1], -1);
                        (this.PropertyFormViewModel.ItemsSource[iSpace] as HCM6thRoundaboutViewModel).LaneType = HCM6th_RoundaboutLaneType.RB_LEFT_LANE;
                        (this.PropertyFormViewModel.ItemsSource[iSpace] as HCM6thRoundaboutViewModel).HCM6thRoundabout = this.mHCM6thRoundaboutNodeForm.HCM6thRoundabout;
                        iSpace++;
                        this.PropertyFormViewModel.SetupColumn(iSpace, this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId), RV_APP_ID, DirectionEnum.LN_NONE, string.Empty, -1);
                        (this.PropertyFormViewModel.ItemsSource[iSpace] as HCM6thRoundaboutViewModel).LaneType = HCM6th_RoundaboutLaneType.RB_BYPASS_LANE;
                        (this.PropertyFormViewModel.ItemsSource[iSpace] as HCM6thRoundaboutViewModel).HCM6thRoundabout = this.mHCM6thRoundaboutNodeForm.HCM6thRoundabout;
                        iSpace++;
                    }
                }

                // Drops columns left over from a previously bound node that had more approaches.
                this.PropertyFormViewModel.RemoveUnusedColumns(iSpace, 0);

                this.mHCM6thRoundaboutNodeForm.SetLocalI(this.PropFormNodeId);
                // The child form is pointed at the node before the base class binds the rest.
                base.SetNodeApproachProject(node_id, approach_id, project);
            }
            else
            {
                this.SetPropFormNodeId(0);
            }

            return sAction;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thRoundaboutForm;
        }

        /// <summary>
        /// Grid style callbacks: each reads the column's view model and lets its EventHandler
        /// decide whether the cell is editable for that lane type and movement.
        /// </summary>
        private void DisableIfNotRightRoundLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var item = e.ColumnData as HCM6thRoundaboutViewModel;
            e.IsEnabled = item.EventHandler.DisableIfNotRightRoundLane();
        }

        private void DisableIfNoneRoundMove(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var item = e.ColumnData as HCM6thRoundaboutViewModel;
            e.IsEnabled = item.EventHandler.DisableIfNoneRoundMove();
        }

        private void DisableIfNotBypassLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var item = e.ColumnData as HCM6thRoundaboutViewModel;
            e.IsEnabled = item.EventHandler.DisableIfNotBypassLane();
        }

        private void DisableIfBypassOrNoneRoundMove(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var item = e.ColumnData as HCM6thRoundaboutViewModel;
            e.IsEnabled = item.EventHandler.DisableIfBypassOrNoneRoundMove();
        }

        /// <summary>
        /// Follows the same pattern, but the rule itself lives in the view model's event handler.
        /// </summary>
        private void DisableIfNoneMoveOrNotBypassYield(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var item = e.ColumnData as HCM6thRoundaboutViewModel;
            e.IsEnabled = item.EventHandler.DisableIfNoneMoveOrNotBypassYield();
        }

        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CoreNode coreNode = null;
            CoreUnsig coreUnsig;
            // Nothing is recalculated while no node is bound.
            if (this.PropFormNodeId > 0)
            {
                coreNode = this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId);
            }
            else
            {
                return;
            }

            coreUnsig = coreNode as CoreUnsig;
            // Only unsignalized nodes whose scenario uses the circle controller type are treated
            // as roundabouts; any other node leaves the data unchanged.
            if (coreUnsig == null || coreUnsig.nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                return;
            }

            var node = this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId);
            // The roundabout is re-bound to the current network before CalculateLegs, so the legs
            // reflect the latest edits.
            this.mHCM6thRoundaboutNodeForm.HCM6thRoundabout.SetRoundaboutNode(this.PropFormProject.ActiveNetwork, this.PropFormNodeId);
            this.mHCM6thRoundaboutNodeForm.HCM6thRoundabout.CalculateLegs();
            // Reruns the integrity check on the whole active network after the recalculation.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
        }

        public override void UpdateData()
        {
            // A failure in the recalculation is reported through the common exception path and is
            // not rethrown, so the grid refresh below still runs. The null event args are never
            // read by DataChanged.
            try
            {
                DataChanged(this, null);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(
                    SynchroDesktopSession.ProjectModel,
                    ex.Message,
                    "HCM6thRoundaboutForm.UpdateData",
                    TExceptionLevel.elError,
                    "Main");
            }

            // Re-binds the grid to the view model's columns, which may have been rebuilt by
            // SetNodeApproachProject.
            this.PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
            this.PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;

            this.PropertyFormViewModel.Refresh();
            // Restyling after Refresh re-evaluates the enable callbacks against the refreshed
            // values.
            this.PropertyGrid.RefreshCellStyles();

            // The child form is refreshed only while it is visible.
            if (this.mHCM6thRoundaboutNodeForm.Visibility == System.Windows.Visibility.Visible)
            {
                this.mHCM6thRoundaboutNodeForm.UpdateData();
            }
        }
    }
}
