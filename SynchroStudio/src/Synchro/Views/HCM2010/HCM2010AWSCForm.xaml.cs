/*
 * Edits one node's settings in a property grid and hosts two child forms: a node form in
 * ChildFormContainer1 and a lane form in ChildFormContainer2. A node id of 0 means no data, so
 * saving, updating and change handling return early until the base class sets a node. DataChanged
 * refreshes the node form and then passes that form's HCMInPtrAWSC to the lane form and refreshes
 * it. It then recalculates the node through CalcNatCycs and CalcNetMOEs and runs the TIA integrity
 * check on the active network.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.HCM2010 {
    public partial class HCM2010AWSCForm : PropertyForm {
        /// <summary>
        /// FormCreate creates this field, and SaveData, DataChanged and UpdateData read it, so
        /// FormCreate must run before any of them.
        /// </summary>
        internal HCM2010AWSCNodeForm mHCM2010AWSCNodeForm;
        protected HCM2010AWSCLaneForm mHCM2010AWSCLaneForm;

        public HCM2010AWSCForm() {
            InitializeComponent();
        }

        public void CloseBoxClick(Object Sender, RoutedEventArgs e) {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public void FormCreate(Object Sender, EventArgs e) {
            base.FormCreate(Sender, e);

            PropertyFormViewModel = new SynchroGridPropViewModel<HCM2010AWSCViewModel, PropFormGroupViewModel>(this, this.DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwHCM2010AWSCForm;

            this.mHCM2010AWSCNodeForm = new HCM2010AWSCNodeForm();
            this.mHCM2010AWSCNodeForm.SetOwnerForm(this, this.ChildFormContainer1);
            this.mHCM2010AWSCNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            this.mHCM2010AWSCNodeForm.Focus();

            this.mHCM2010AWSCLaneForm = new HCM2010AWSCLaneForm();
            this.mHCM2010AWSCLaneForm.SetOwnerForm(this, this.ChildFormContainer2);
            this.mHCM2010AWSCLaneForm.VerticalAlignment = VerticalAlignment.Bottom;
            // Keeps the lane form's right and bottom margins but sets its left and top margins to
            // zero.
            this.mHCM2010AWSCLaneForm.Margin = new Thickness(0, 0, this.mHCM2010AWSCLaneForm.Margin.Right, this.mHCM2010AWSCLaneForm.Margin.Bottom);
            this.mHCM2010AWSCLaneForm.Focus();

            // Both ids start at 0, so the early returns in SaveData, DataChanged and UpdateData
            // apply until a node is chosen.
            this.PropFormNodeId = 0;
            this.PropFormApproachId = 0;
            this.SetupGrid(this.PropertyGrid, true);
        }

        public void PropEnterGrid(Object Sender) {
            this.SaveData();
        }

        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            int i = 0;
            // The third character of the clicked control's name goes through dVal and becomes the
            // target of GotoD, so that name needs at least three characters.
            i = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            this.GotoD(i);
        }

        public override void FormKeyDown(Object Sender, System.Windows.Input.KeyEventArgs e) {
        }

        public override void SaveData() {
            // If we don't have data then do nothing
            if (PropFormNodeId == 0) {
                return;
            }
            base.SaveData();
            // The node form saves only while visible, and SetNodeApproachProject makes it visible
            // only when approach_id is 0 or less.
            if (this.mHCM2010AWSCNodeForm.Visibility == Visibility.Visible) {
                this.mHCM2010AWSCNodeForm.SaveData();
            }
        }
        public override string SetNodeApproachProject(Int32 node_id, Int32 approach_id, SynProject project) {

            string result = string.Empty;
            // A positive approach_id hides both child forms, and 0 or a negative id shows them.
            // Visibility is set before the base call, and the method always returns an empty
            // string.
            if (approach_id > 0) {
                mHCM2010AWSCNodeForm.Visibility = Visibility.Collapsed;
                mHCM2010AWSCLaneForm.Visibility = Visibility.Collapsed;
            }
            else {
                mHCM2010AWSCNodeForm.Visibility = Visibility.Visible;
                mHCM2010AWSCLaneForm.Visibility = Visibility.Visible;
            }


            base.SetNodeApproachProject(node_id, approach_id, project);

            return result;
        }

        protected SynchroGrid GetPropSheet() {
            return this.PropertyGrid;
        }

        protected override eChildWindow PropFormType() {
            return eChildWindow.cwHCM2010AWSCForm;
        }

        public override void DataChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // If we don't have data then do nothing
            if (PropFormNodeId == 0) {
                return;
            }
            // The node form is refreshed first, so the HCMInPtrAWSC it holds is the one handed to
            // the lane form, whose UpdateData builds its lane columns from that pointer.
            this.mHCM2010AWSCNodeForm.SetLocalI(this.PropFormNodeId);
            this.mHCM2010AWSCNodeForm.UpdateDataAWSC();
            this.mHCM2010AWSCLaneForm.SetLocalI(this.PropFormNodeId, this.mHCM2010AWSCNodeForm.HCMInPtrAWSC);
            this.mHCM2010AWSCLaneForm.UpdateData();
            PropFormError = false;
            PropFormProject.ActiveNetwork.CalcNatCycs(this.PropFormNodeId);
            ((CoreNetwork)PropFormProject.ActiveNetwork).CalcNetMOEs(this.PropFormNodeId);
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public override void UpdateData() {
            // if we don't have data then do nothing
            if (PropFormNodeId == 0) {
                return;
            }
            CoreNode nn = ((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
            try {

                this.PropertyFormViewModel.SetupColumns(nn);
                // Each row view model gets the pointer the node form holds at this moment, before
                // the DataChanged call below refreshes the node form.
                foreach (HCM2010AWSCViewModel t in this.PropertyFormViewModel.ItemsSource.Cast<HCM2010AWSCViewModel>()) {
                    t.HCMInPtrAWSC = this.mHCM2010AWSCNodeForm.HCMInPtrAWSC;
                }
                // DataChanged runs before ItemsSource and GroupItemsSource are bound, so the grid
                // is bound after the child refresh and recalculation.
                this.DataChanged(this, null);
                this.PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
                this.PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
                this.PropertyFormViewModel.Refresh();
                this.PropertyGrid.RefreshCellStyles();
            }
            catch (Exception exc) {
                // Any failure while building or binding the grid is passed on at level elLogOnly,
                // tagged with this method's name, and is not rethrown here.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exc.Message,
                    "HCM2010AWSCForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }

        }
    }
}
