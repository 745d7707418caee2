#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioPresentation;
using SynchroStudioCore.Models.V12.Core;

#endregion

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    /// <summary>
    /// Interaction logic for HCM7thRoundaboutForm.xaml
    /// </summary>
    public partial class HCM7thRoundaboutForm : PropertyForm
    {
        /// <summary>
        /// Node-level child form. Its HCM7thRoundabout object is shared by every column set up in
        /// SetNodeApproachProject.
        /// </summary>
        public HCM7thRoundaboutNodeForm mHCM7thRoundaboutNodeForm;

        public HCM7thRoundaboutForm()
        {
            InitializeComponent();
        }

        #region Events

        #region Handle PropEnterGrid
        /// <summary>
        /// Entering the grid commits pending edits.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        #endregion
        #region Handle SB4Click
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int d;
            d = GrapHelpUnitUnit.dVal(((FrameworkElement)Sender).Name[2].ToString());
            GotoD(d);
        }

        #endregion

        #region Handle CloseBoxClick
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        #endregion

        #region Handle FormCreate
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thRoundaboutViewModel, PropFormGroupViewModel>(this, DataChanged);

            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropFormNodeId  = 0;
            PropFormApproachId = 0;

            // Fills the right-turn channelized choices in the order None, Yield, Free. The grid's
            // combo reads this resource.
            var diList = Resources["RightTurnChannelizedComboValues"] as ArrayList;
            diList.Add(new ComboBoxStringItem()
            {
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE], Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE
            });
            diList.Add(new ComboBoxStringItem()
            {
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD], Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD
            });
            diList.Add(new ComboBoxStringItem()
            {
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE], Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE
            });

            SetupGrid(PropertyGrid, false);

            mHCM7thRoundaboutNodeForm = new HCM7thRoundaboutNodeForm();
            mHCM7thRoundaboutNodeForm.SetOwnerForm(this, ChildFormContainer);

            mHCM7thRoundaboutNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM7thRoundaboutNodeForm.Focus();
            mHCM7thRoundaboutNodeForm.Visibility = Visibility.Visible;
        }

        #endregion

        #region Handle FormKeyDown

        /// <summary>
        /// Ctrl+Enter saves and is consumed without reaching the base handler. Plain Enter is
        /// forwarded as Tab. F9 moves focus between this grid and the visible child grid. A new
        /// KeyEventArgs is built because Key is read-only.
        /// </summary>
        public override void FormKeyDown(Object Sender, KeyEventArgs e)
        {
            Key k = e.Key;

            switch (e.Key)
            {
                case Key.Return:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        SaveData();
                        e.Handled = true;
                        return;
                    }

                    k = Key.Tab;
                    break;

                case Key.F9:
                    if (PropertyGrid.IsFocused)
                    {
                        if (mHCM7thRoundaboutNodeForm.Visibility == Visibility.Visible)
                        {
                            mHCM7thRoundaboutNodeForm.GetPropSheet().Focus();
                        }
                    }
                    else
                    {
                        PropertyGrid.Focus();
                    }
                    break;
            }

            //Carryover into base
            KeyEventArgs eNew = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, k);
            base.FormKeyDown(Sender, eNew);
        }

        #endregion

        #region Handle SaveData
        /// <summary>
        /// Store the data in the grid back into the appropriate structures and update the display
        /// and calculation.
        /// </summary>
        public override void SaveData()
        {
            // With no node selected, nothing is saved, not even the child form.
            if (PropFormNodeId == 0) return;

            base.SaveData();
            // The child form saves and updates only while visible.
            if (mHCM7thRoundaboutNodeForm.Visibility == Visibility.Visible)
                mHCM7thRoundaboutNodeForm.SaveData();
        }
        #endregion
        #endregion

        #region SetNodeApproachProject

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            var retStr = string.Empty;

            int approachID;
            int yExtra = 0;

            // Do this first to set the local globals.
            if (!mHCM7thRoundaboutNodeForm.HCM7thRoundabout.SetRoundaboutNode(PropFormProject.ActiveNetwork,
                node_id))
            {
                SetPropFormNodeId(0);
                return retStr;
            }

            SetPropFormNodeId(node_id);
            // Report columns 1–9 map to approach ids, and approaches the node lacks are skipped.
            // Each present approach gets three grid columns: left lane, right lane, bypass. yExtra
            // is the next column index, so 4 approaches fill columns 0–11.
            for (int i = 1; i <= 9; i++)
            {
                approachID = GrapHelpUnitUnit.ReportColumnApproachId(i);
                if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetApproach(approachID) ==
                    null) continue;

                PropertyFormViewModel.SetupColumn(yExtra, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), approachID, DirectionEnum.LN_NONE, "", -1);
                ((PropertyFormViewModel.ItemsSource[yExtra] as HCM7thRoundaboutViewModel)).LaneType = HCM7th_RoundaboutLaneType.RB_LEFT_LANE;
                ((PropertyFormViewModel.ItemsSource[yExtra] as HCM7thRoundaboutViewModel)).HCM7thRoundabout = mHCM7thRoundaboutNodeForm.HCM7thRoundabout;
                yExtra++;

                // Propagate a separate copy to enable the separate control of Circulating and Exit lane characteristics.
                PropertyFormViewModel.SetupColumn(yExtra, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), approachID, DirectionEnum.LN_NONE, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachID - 1], -1);
                ((PropertyFormViewModel.ItemsSource[yExtra] as HCM7thRoundaboutViewModel)).LaneType = HCM7th_RoundaboutLaneType.RB_RIGHT_LANE;
                ((PropertyFormViewModel.ItemsSource[yExtra] as HCM7thRoundaboutViewModel)).HCM7thRoundabout = mHCM7thRoundaboutNodeForm.HCM7thRoundabout;
                yExtra++;

                // Propagate a separate copy to enable the separate control of Circulating and Exit lane characteristics.
                PropertyFormViewModel.SetupColumn(yExtra, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), approachID, DirectionEnum.LN_NONE, "", -1);
                ((PropertyFormViewModel.ItemsSource[yExtra] as HCM7thRoundaboutViewModel)).LaneType = HCM7th_RoundaboutLaneType.RB_BYPASS_LANE;
                ((PropertyFormViewModel.ItemsSource[yExtra] as HCM7thRoundaboutViewModel)).HCM7thRoundabout = mHCM7thRoundaboutNodeForm.HCM7thRoundabout;
                yExtra++;
            }

            // Drops columns at index yExtra and beyond that were left from a previously shown node
            // with more approaches.
            PropertyFormViewModel.RemoveUnusedColumns(yExtra, 0);
            mHCM7thRoundaboutNodeForm.SetLocalI(PropFormNodeId);
            // The base call comes last, after all columns for the new node exist.
            base.SetNodeApproachProject(node_id, approach_id, project);

            return retStr;
        }

        #endregion

        #region Delegate Functions

        /// <summary>
        /// Part of the Disable Function delegate - Disable cell if it is not a Right Turn Lane
        /// </summary>
        private void DisableIfNotRightRoundLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // These delegates expect every column's data to be an HCM7thRoundaboutViewModel. The
            // returned value is used as the enabled state, so true enables the cell.
            var mHCM7thRoundAboutViewModel = e.ColumnData as HCM7thRoundaboutViewModel;
            e.IsEnabled = mHCM7thRoundAboutViewModel.EventHandler.DisableIfNotRightRoundLane();
        }


        /// <summary>
        /// Part of the Disable Function delegate - Disable cell if round-about move is none
        /// </summary>
        private void DisableIfNoneRoundMove(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var mHCM7thRoundAboutViewModel = e.ColumnData as HCM7thRoundaboutViewModel;
            e.IsEnabled = mHCM7thRoundAboutViewModel.EventHandler.DisableIfNoneRoundMove();
        }

        /// <summary>
        /// Part of the Disable Function delegate - Disable cell if it not a bypass lane
        /// </summary>
        private void DisableIfNotBypassLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var mHCM7thRoundAboutViewModel = e.ColumnData as HCM7thRoundaboutViewModel;
            e.IsEnabled = mHCM7thRoundAboutViewModel.EventHandler.DisableIfNotBypassLane();
        }

        /// <summary>
        /// Part of the Disable Function delegate - Disable cell if round about move is none or if bypass lane
        /// </summary>
        private void DisableIfBypassOrNoneRoundMove(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var mHCM7thRoundAboutViewModel = e.ColumnData as HCM7thRoundaboutViewModel;
            e.IsEnabled = mHCM7thRoundAboutViewModel.EventHandler.DisableIfBypassOrNoneRoundMove();
        }

        /// <summary>
        /// Part of the Disable Function delegate - Disable cell if approach movement is none or if control is
        /// no adjusted for bypass yield
        /// </summary>
        private void DisableIfNoneMoveOrNotBypassYield(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var mHCM7thRoundAboutViewModel = e.ColumnData as HCM7thRoundaboutViewModel;
            e.IsEnabled = mHCM7thRoundAboutViewModel.EventHandler.DisableIfNoneMoveOrNotBypassYield();
        }

        /// <summary>
        /// Part of the Disable Function delegate - Enable only is using CAV lane parameters
        /// </summary>
        protected void DisableIfUsingCAV(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var mHCM7thRoundAboutViewModel = e.ColumnData as HCM7thRoundaboutViewModel;
            e.IsEnabled = mHCM7thRoundAboutViewModel.EventHandler.DisableIfUsingCAV();
        }

        /// <summary>
        /// Part of the Disable Function delegate - Disable cell if user is not specifying CAV lane parameters
        /// </summary>
        protected void DisableIfNotUsingCAV(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var mHCM7thRoundAboutViewModel = e.ColumnData as HCM7thRoundaboutViewModel;
            e.IsEnabled = mHCM7thRoundAboutViewModel.EventHandler.DisableIfNotUsingCAV();
        }

        #endregion

        #region Data Changed

        /// <summary>
        /// A piece of project data was changed so do the appropriate update here.  Be sure to check the
        /// the data type so the appropriate adjustments can be made if necessary.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNode node;

            // Node ID is the index into the approach arrays.
            if (PropFormNodeId > 0)
            {
                node = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            }
            else
            {
                return;
            }

            // This is in Synchro 6 the case that there is an input on an unsignalized intersection.  If the node
            //  is not a RndAbout, then there is nothing to do.
            if (node is CoreUnsig && node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                var mNetNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
                mHCM7thRoundaboutNodeForm.HCM7thRoundabout.SetRoundaboutNode(PropFormProject.ActiveNetwork,
                    PropFormNodeId);
                mHCM7thRoundaboutNodeForm.HCM7thRoundabout.CalculateLegs();

                SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
            }
        }
        #endregion

        #region Update Data

        /// <summary>
        /// Simply fill any controls with data found in the appropriate project data.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                // DataChanged does not read its event args, so null is passed. A failure is
                // reported but the grid refresh below still runs.
                DataChanged(this, null);
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM7thRoundaboutForm.UpdateData",
                     TExceptionLevel.elCritical, "Main");
            }
               
            PropertyGrid.ItemsSource       = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;

            // View models are refreshed before cell styles so the enable/disable delegates see
            // current values.
            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();

            if (mHCM7thRoundaboutNodeForm.Visibility == Visibility.Visible)
            {
                mHCM7thRoundaboutNodeForm.UpdateData();
            }
        }
        #endregion

        #region PropFormType
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thRoundaboutForm;
        }
        #endregion
    }

}
