/*
 * Shows one grid column per lane of an all-way-stop node, reading approach and lane counts from an
 * HCM6th_InStructPtrAWSC pointer supplied by the owning form. The owner calls SetLocalI with the
 * node id and pointer, then UpdateData, which lays out the columns, runs DataChanged and rebinds
 * the grid. UpdateData has no node-id guard and reads the pointer's Value, so SetLocalI must come
 * first. DataChanged recalculates cycles, MOEs and the integrity check for the node, and does
 * nothing while the node id is 0.
 */
using DevExpress.Xpf.Grid;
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
using System.Windows.Threading;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thAWSCLaneForm.xaml
    /// </summary>
    public partial class HCM6thAWSCLaneForm : PropertyForm
    {
        internal bool bMetric;

        /// <summary>
        /// Set only through SetLocalI; every lane view model receives this same pointer.
        /// </summary>
        public HCM6th_InStructPtrAWSC HCMInPtrAWSC { get; private set; }

        public HCM6thAWSCLaneForm()
        {
            this.InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            this.PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thAWSCLaneViewModel, PropFormGroupViewModel>(this, new PropertyChangedEventHandler(this.DataChanged));
            this.PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.HCM_FORM;
            SetupGrid(PropertyGrid, false);
            // While the node id is 0, SaveData and DataChanged return without doing anything,
            // until SetLocalI supplies a node.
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

        public void SB4Click(object Sender)
        {
            int intTemp = 0;
            // Uses the third character (index 2) of the sender control's name, converted by dVal,
            // as the value passed to GotoD.
            intTemp = (GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString()));
            GotoD(intTemp);
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            // Ignores its arguments and does not call the base, so this form receives its node id
            // only through SetLocalI.
            return string.Empty;
        }

        public override void SaveData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            base.SaveData();
        }

        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
        }

        public void SetLocalI(int i, HCM6th_InStructPtrAWSC hcmPtr)
        {
            PropFormNodeId = i;
            this.HCMInPtrAWSC = hcmPtr;

            // Passes the pointer to view models that already exist, so items built by an earlier
            // layout use the new pointer even before SetupColumnsLane runs.
            foreach (var item in this.PropertyFormViewModel.ItemsSource.Cast<HCM6thAWSCLaneViewModel>())
            {
                item.HCMInPtrAWSC = this.HCMInPtrAWSC;
            }
        }

        public override void UpdateData()
        {
            try
            {
                SetupColumnsLane();
                DataChanged(this, null);
                PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
                this.PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thAWSCLaneForm.UpdateData");
            }
        }

        private void SetupColumnsLane()
        {
            int i = 0;
            int j = 0;
            int intApprs = 0;
            string strAppr = string.Empty;
            int gridColumnIndex = 0;
            int intLanes = 0;

            // Columns are numbered across all approaches in order. For example, with 2 approaches
            // of 3 and 2 lanes, columns 0–2 belong to approach 0 and columns 3–4 to approach 1.
            // Column 3 is labelled with approach 1's record name plus "Ln1", because lane numbers
            // in labels start at 1.
            intApprs = HCMInPtrAWSC.Value.IntersectionInformation.numberOfApproaches;
            gridColumnIndex = 0;

            for (i = 0; i <= intApprs - 1; i++)
            {
                strAppr = DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].recordName);
                intLanes = HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes;
                for (j = 0; j <= intLanes - 1; j++)
                {
                    PropertyFormViewModel.SetupColumn(gridColumnIndex, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), i, DirectionEnum.LN_NONE, strAppr + "Ln" + Convert.ToString(j + 1), 0);
                    (PropertyFormViewModel.ItemsSource[gridColumnIndex] as HCM6thAWSCLaneViewModel).HCMInPtrAWSC = this.HCMInPtrAWSC;
                    (PropertyFormViewModel.ItemsSource[gridColumnIndex] as HCM6thAWSCLaneViewModel).IntersectionLaneId = j;
                    gridColumnIndex += 1;
                }
            }

            // Receives the count of columns filled (5 in the example above), so the view model
            // knows how many lane columns are in use.
            PropertyFormViewModel.RemoveUnusedColumns(gridColumnIndex, 0);
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            // Runs the same recalculation sequence as the owning form's DataChanged, limited to
            // the node set by SetLocalI.
            PropFormError = false;
            PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
            PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thAWSCLaneForm;
        }
    }
}
