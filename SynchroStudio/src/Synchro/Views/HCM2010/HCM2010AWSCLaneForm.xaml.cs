/*
 * Shows one grid column per lane of every approach at a node, built from the
 * HCM2010_InStructPtrAWSC that the owning form passes in through SetLocalI. SetLocalI must come
 * before UpdateData, because SetupColumnsLane reads IntersectionInformation through that pointer.
 * The node id that SetLocalI sets is also what enables SaveData and DataChanged. UpdateData
 * rebuilds the columns, runs DataChanged to recalculate the node and run the TIA integrity check,
 * and then binds and refreshes the grid.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.HCM2010 {
    public partial class HCM2010AWSCLaneForm : PropertyForm {
        /// <summary>
        /// Set only by SetLocalI, which also gives this same pointer to every lane row view model.
        /// </summary>
        public HCM2010_InStructPtrAWSC HCMInPtrAWSC { get; private set; }

        public HCM2010AWSCLaneForm() {
            InitializeComponent();
        }

        public void FormCreate(Object Sender, EventArgs e) {
            base.FormCreate(Sender, e);

            PropertyFormViewModel = new SynchroGridPropViewModel<HCM2010AWSCLaneViewModel, PropFormGroupViewModel>(this, this.DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // Columns are set up with the parent form's type, cwHCM2010AWSCForm, while
            // PropFormType reports cwHCM2010AWSCLaneForm.
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwHCM2010AWSCForm;

            SetupGrid(this.PropertyGrid, false);

            PropFormNodeId = 0;
            PropFormApproachId = 0;
        }

        public void PropEnterGrid(object Sender) {
            SaveData();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e) {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public void SB4Click(Object Sender) {
            int i = 0;
            i = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            GotoD(i);

        }

        /// <summary>
        /// Ignores its arguments and skips the base call, so this form's node id comes only from
        /// SetLocalI.
        /// </summary>
        public override string SetNodeApproachProject(Int32 node_id, Int32 approach_id, SynProject project) {

            return string.Empty;
        }

        public override void SaveData() {
            {
                // If we don't have data then do nothing
                if (PropFormNodeId == 0) {
                    return;
                }
            }
            base.SaveData();
        }

        public override void FormKeyDown(object Sender, System.Windows.Input.KeyEventArgs e) {

        }

        public void SetLocalI(Int32 i, HCM2010_InStructPtrAWSC hcmPtr) {
            this.PropFormNodeId = i;
            this.HCMInPtrAWSC = hcmPtr;
            // Existing rows get the new pointer at once, before UpdateData rebuilds the columns.
            foreach (var t in this.PropertyFormViewModel.ItemsSource.Cast<HCM2010AWSCLaneViewModel>()) {
                t.HCMInPtrAWSC = this.HCMInPtrAWSC;
            }
        }

        public override void UpdateData() {

            try {
                // UpdateData has no node id check of its own; with id 0 the columns are still
                // built, and DataChanged then returns at once.
                SetupColumnsLane();

                this.DataChanged(this, null);
                this.PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
                this.PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
                this.PropertyFormViewModel.Refresh();
                this.PropertyGrid.RefreshCellStyles();
            }
            catch (Exception exc) {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exc.Message,
                    "HCM2010AWSCLaneForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }
        }

        // SetupColumns
        private void SetupColumnsLane() {
            // Column indexes run across all approaches, while lane numbers restart at each
            // approach. Example: approaches named A with 2 lanes and B with 3 lanes give columns 0
            // to 4, labelled ALn1, ALn2, BLn1, BLn2, BLn3, with IntersectionLaneId 0, 1, 0, 1, 2.
            int approach = 0;
            int lane = 0;
            int approachCount = 0;
            string approachName = string.Empty;
            int column = 0;
            int numLanes = 0;

            approachCount = this.HCMInPtrAWSC.Value.IntersectionInformation.numberOfApproaches;
            column = 0;
            for (approach = 0; approach <= approachCount - 1; approach++) {
                approachName = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(this.HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[approach].recordName);
                numLanes = this.HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[approach].numberOfLanes;
                for (lane = 0; lane <= numLanes - 1; lane++)
                {
                    // Each column is tied to the node and approach index with LN_NONE. The row at
                    // this index is read from ItemsSource right afterwards, so SetupColumn must
                    // leave one there.
                    PropertyFormViewModel.SetupColumn(column, ((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId), approach, DirectionEnum.LN_NONE, approachName + "Ln" + Convert.ToString(lane + 1), 0);
                    ((HCM2010AWSCLaneViewModel)PropertyFormViewModel.ItemsSource[column]).HCMInPtrAWSC = this.HCMInPtrAWSC;
                    ((HCM2010AWSCLaneViewModel)PropertyFormViewModel.ItemsSource[column]).IntersectionLaneId = lane;
                    column++;
                }
            }
            // Passes the number of columns filled, 5 in the example above, to RemoveUnusedColumns.
            PropertyFormViewModel.RemoveUnusedColumns(column, 0);
        }

        public override void DataChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // If we don't have data then do nothing
            if (PropFormNodeId == 0) {
                return;
            }
            // When this runs from the parent's DataChanged through UpdateData, the parent's
            // DataChanged repeats these same three calls afterwards.
            PropFormError = false;
            PropFormProject.ActiveNetwork.CalcNatCycs(this.PropFormNodeId);
            ((CoreNetwork)PropFormProject.ActiveNetwork).CalcNetMOEs(this.PropFormNodeId);
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        protected override eChildWindow PropFormType() {
            return eChildWindow.cwHCM2010AWSCLaneForm;
        }
    }
}
