/*
 * Edits HCM 6th all-way-stop settings for one node in a property grid and hosts two child forms: a
 * node form in ChildFormContainer1 and a lane form in ChildFormContainer2. FormCreate builds the
 * view model and both children and leaves the node id at 0, so SaveData, DataChanged and
 * UpdateData return early until a node is set. UpdateData rebuilds the columns and calls
 * DataChanged, which refreshes the node form, hands its HCMInPtrAWSC to the lane form, refreshes
 * that form, and recalculates cycles, MOEs and the integrity check. Selecting an approach hides
 * both children.
 */
using DevExpress.Data;
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thAWSCForm.xaml
    /// </summary>
    public partial class HCM6thAWSCForm : PropertyForm
    {
        /// <summary>
        /// Created in FormCreate; the node form's HCMInPtrAWSC is the pointer shared with the lane
        /// form and with this grid's view models.
        /// </summary>
        internal HCM6thAWSCNodeForm mHCM6thAWSCNodeForm;
        protected HCM6thAWSCLaneForm mHCM6thAWSCLaneForm;

        public HCM6thAWSCForm()
        {
            this.InitializeComponent();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // DataChanged is passed as the change handler, so an edit in the grid runs the same
            // refresh and recalculation path that UpdateData triggers.
            this.PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thAWSCViewModel, PropFormGroupViewModel>(this, new PropertyChangedEventHandler(this.DataChanged));
            this.PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.HCM_FORM;
            this.mHCM6thAWSCNodeForm = new HCM6thAWSCNodeForm();
            this.mHCM6thAWSCNodeForm.SetOwnerForm(this, this.ChildFormContainer1);
            this.mHCM6thAWSCNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            this.mHCM6thAWSCNodeForm.Focus();
            this.mHCM6thAWSCLaneForm = new HCM6thAWSCLaneForm();
            this.mHCM6thAWSCLaneForm.SetOwnerForm(this, this.ChildFormContainer2);
            this.mHCM6thAWSCLaneForm.VerticalAlignment = VerticalAlignment.Bottom;
            // Sets the lane form's left and top margins to zero and keeps its right and bottom
            // margins.
            this.mHCM6thAWSCLaneForm.Margin = new Thickness(0, 0, this.mHCM6thAWSCLaneForm.Margin.Right, this.mHCM6thAWSCLaneForm.Margin.Bottom);
            this.mHCM6thAWSCLaneForm.Focus();
            PropFormNodeId = 0;
            PropFormApproachId = 0;

            SetupGrid(PropertyGrid, true);
        }

        public void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            // Uses the third character (index 2) of the sender control's name, converted by dVal,
            // as the value passed to GotoD.
            GotoD(GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString()));
        }

        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
        }

        public override void SaveData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            base.SaveData();
            // The node form is visible only when no approach is selected (see
            // SetNodeApproachProject), so its data is saved only in that case.
            if (mHCM6thAWSCNodeForm.Visibility == Visibility.Visible)
            {
                mHCM6thAWSCNodeForm.SaveData();
            }
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            string Function_result = string.Empty;
            // An approach id above 0 collapses both child forms, and 0 or below shows them. The
            // method always returns an empty string.
            if (approach_id > 0)
            {
                this.mHCM6thAWSCNodeForm.Visibility = Visibility.Collapsed;
                this.mHCM6thAWSCLaneForm.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.mHCM6thAWSCNodeForm.Visibility = Visibility.Visible;
                this.mHCM6thAWSCLaneForm.Visibility = Visibility.Visible;
            }
            base.SetNodeApproachProject(node_id, approach_id, project);
            return Function_result;
        }

        protected SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thAWSCForm;
        }

        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            // The node form is pointed at the node and refreshed before the lane form reads its
            // HCMInPtrAWSC, so the lane form gets the pointer as it stands after that refresh.
            // SetLocalI must also precede the lane form's UpdateData, because UpdateData reads
            // that pointer to lay out its columns.
            mHCM6thAWSCNodeForm.SetLocalI(PropFormNodeId);
            mHCM6thAWSCNodeForm.UpdateDataAWSC();
            mHCM6thAWSCLaneForm.SetLocalI(PropFormNodeId, mHCM6thAWSCNodeForm.HCMInPtrAWSC);
            mHCM6thAWSCLaneForm.UpdateData();
            PropFormError = false;
            // Cycles and MOEs are recalculated only for this node; the integrity check that
            // follows runs over the whole active network.
            PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public override void UpdateData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            CoreNode localNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            try
            {
                PropertyFormViewModel.SetupColumns(localNode);

                // Each grid view model receives the node form's pointer as it stands before
                // DataChanged refreshes the node form.
                foreach (var item in this.PropertyFormViewModel.ItemsSource.Cast<HCM6thAWSCViewModel>())
                {
                    item.HCMInPtrAWSC = this.mHCM6thAWSCNodeForm.HCMInPtrAWSC;
                }

                // Called with null event args; rebinding and restyling the grid happen only after
                // the child forms and calculations are refreshed.
                DataChanged(this, null);
                PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
                this.PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();
            }
            catch (Exception ex)
            {
                // The exception's message is passed, together with this method's name, to the
                // shared exception helper.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thAWSCForm.UpdateData");
            }
        }
    }
}
