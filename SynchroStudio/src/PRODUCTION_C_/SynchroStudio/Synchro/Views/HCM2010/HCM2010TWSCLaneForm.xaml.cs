/*
 * Shows one grid column per lane or movement of a two-way stop-controlled intersection, built from
 * the HCM 2010 intersection data behind an HCM2010_InStructPtrTWSC pointer. FormCreate builds the
 * view model and grid but leaves the node id at 0, and at 0 SaveData and DataChanged do nothing.
 * SetLocalI then supplies the node id and pointer. UpdateData builds the columns from the
 * pointer's approaches, runs DataChanged to recalculate the node and check the network, and then
 * binds the grid. The pointer is shared: the form and every column view model hold the same
 * reference.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    /// <summary>
    /// Interaction logic for HCM2010TWSCLaneForm.xaml
    /// </summary>
    public partial class HCM2010TWSCLaneForm : PropertyForm
    {
        /// <summary>
        /// Set only through SetLocalI. SetupColumnsLane reads it, so it must be set before
        /// UpdateData runs.
        /// </summary>
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC { get; private set; }
        public HCM2010TWSCLaneForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The node and approach ids are reset to 0 here, and the guards in SaveData and
        /// DataChanged read 0 as "no intersection chosen yet".
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // DataChanged is handed to the grid view model along with the form, so the view model
            // holds the recalculation routine below.
            var viewModel = new SynchroGridPropViewModel<HCM2010TWSCLaneViewModel, PropFormGroupViewModel>(this, DataChanged);
            this.PropertyFormViewModel = viewModel;
            this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            this.PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwLane;
            SetupGrid(this.PropertyGrid);

            PropFormNodeId = 0;
            PropFormApproachId = 0;
            //We wait until update is called to form our columns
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
        /// The third character (index 2) of the clicked control's Name goes through dVal, and the
        /// result is passed to GotoD. A Name shorter than three characters throws here.
        /// </summary>
        public void SB4Click(object Sender)
        {
            GotoD(GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString()));
        }

        /// <summary>
        /// Returns an empty string and does not call the base method. In this form the node id
        /// comes only from SetLocalI.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            return string.Empty;
        }
        /// <summary>
        /// Nothing is saved until SetLocalI has given the form a non-zero node id.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0) return;
            base.SaveData();
        }

        /// <summary>
        /// The empty body means the base FormKeyDown handling is not run for this form.
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {}

        /// <summary>
        /// Stores the node id and pointer, then copies the pointer onto the columns that already
        /// exist. Columns created later get it one by one in SetupColumnsLane.
        /// </summary>
        public void SetLocalI(int i, HCM2010_InStructPtrTWSC hcmPtr)
        {
            PropFormNodeId = i;
            HCMInPtrTWSC = hcmPtr;

            var vms = this.PropertyFormViewModel.ItemsSource.Cast<HCM2010TWSCLaneViewModel>();
            foreach (var vm in vms)
            {
                vm.HCMInPtrTWSC = this.HCMInPtrTWSC;
            }
        }

        /// <summary>
        /// Columns are built first, so the recalculation in DataChanged and the binding that
        /// follows both see the current set of columns.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                this.SetupColumnsLane();
                this.DataChanged(this, null);

                PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
                this.PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();
            }
            catch (Exception ex)
            {
                // An exception is only logged. Because the binding lines sit inside the try, the
                // grid then keeps its previous sources.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, @"HCM2010TWSCLaneForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }
        }

        /// <summary>
        /// Walks the intersection's approaches in order and compares each name with the four named
        /// approaches. The four checks are independent, so a name equal to more than one of them
        /// adds columns from each. One running Column index fills the view model's columns left to
        /// right.
        /// </summary>
        private void SetupColumnsLane()
        {
            int Column = 0;
            // With zero approaches the loop does not run, Column stays 0, and RemoveUnusedColumns
            // gets 0.
            int NumberOfApproaches = HCMInPtrTWSC.Value.IntersectionInformation.numberOfApproaches;
            int tNumber = 0;
            String temp;
            String movement;
           
            // i is the approach's position in approachesAtIntersection, and it is passed to
            // SetupColumn as the approach argument.
            for(int i = 0;i<=NumberOfApproaches-1;i++)
            {
                temp = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[i].recordName);
                if (temp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                {
                    tNumber = HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.numberOfMovements;
                    bool lefthand = false;
                    for(int j = 0;j<=tNumber-1;j++)
                    {
                        // Index 2 of the raw record name is tested for 'U'. Once such a movement
                        // is seen, lefthand stays true for the rest of this approach, and the lane
                        // ids after it drop by one.
                        if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[j].recordName[2] == 'U')
                        {
                            lefthand = true;
                            // A 'U' movement with no lanes gets no column and does not advance
                            // Column. Example: movements U (0 lanes), L, T, R produce three
                            // columns with lane ids 1, 2, 3. Without the U they also get 1, 2, 3.
                            // If the U has lanes, the ids are 0, 1, 2, 3.
                            if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[j].numberOfLanes <= 0) continue;
                        }
                        //To try and find the lane configuration, we must look up the approach and get which one we just queried
                        movement = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[j].recordName);
                        // The node is looked up by PropFormNodeId, and the movement's own record
                        // name becomes the column title.
                        PropertyFormViewModel.SetupColumn(
                            Column,
                            ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).NetNode(PropFormNodeId),
                            i,
                            DirectionEnum.LN_NONE,
                            movement,
                            0
                        );

                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).IntersectionLaneId = j+ (lefthand ? 0 : 1);
                        // Advances only after a column is set up, so Column always equals the
                        // number of columns filled so far.
                        Column = Column + 1;
                    }
                }
                // Same as the first major approach; lefthand starts false again here.
                if (temp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                {
                    tNumber = HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.numberOfMovements;
                    bool lefthand = false;
                    for (int j = 0; j <= tNumber - 1; j++)
                    {
                        if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[j].recordName[2] == 'U')
                        {
                            lefthand = true;
                            if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[j].numberOfLanes <= 0) continue;
                        }
                        //To try and find the lane configuration, we must look up the approach and get which one we just queried
                        movement = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[j].recordName);
                        PropertyFormViewModel.SetupColumn(
                            Column,
                            ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).NetNode(PropFormNodeId),
                            i,
                            DirectionEnum.LN_NONE,
                            movement,
                            0
                        );

                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).IntersectionLaneId = j+ (lefthand ? 0 : 1);
                        Column = Column + 1;
                    }
                }
                // Minor approaches get one column per lane rather than per movement, with lane ids
                // starting at 0.
                if (temp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                {
                    tNumber = HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.numberOfLanes;
                    for(int j = 0;j<=tNumber-1;j++)
                    {
                        //To try and find the lane configuration, we must look up the approach and get which one we just queried
                        movement = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.movementsAtIntersection[j].recordName);
                        // The header is the approach name plus "Ln" and a 1-based number. An
                        // approach named "A" with 2 lanes gives "ALn1" (lane id 0) and "ALn2"
                        // (lane id 1).
                        PropertyFormViewModel.SetupColumn(
                            Column,
                            ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).NetNode(PropFormNodeId),
                            i,
                            DirectionEnum.LN_NONE,
                            //Title: We except it to be shorter based on the parents intentions
                            //Desired behavior indicated that we should not use the "From-Right Ln 2" formatting of header
                            temp + "Ln" + (Convert.ToString(j + 1)),
                            0
                        );

                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).IntersectionLaneId = j;
                        Column = Column + 1;
                    }
                }
                // Same as the first minor approach, reading minorApproach2's lane count and
                // movements.
                if (temp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                {
                    tNumber = HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.numberOfLanes ;
                    for(int j = 0;j<=tNumber-1;j++)
                    {
                        //To try and find the lane configuration, we must look up the approach and get which one we just queried
                        movement = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.movementsAtIntersection[j].recordName);
                        PropertyFormViewModel.SetupColumn(
                            Column,
                            ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).NetNode(PropFormNodeId),
                            i,
                            DirectionEnum.LN_NONE,
                            //Title: We except it to be shorter based on the parents intentions
                            //Desired behavior indicated that we should not use the "From-Right Ln 2" formatting of header
                            temp + "Ln" + (Convert.ToString(j + 1)),
                            0
                        );



                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        ((PropertyFormViewModel.ItemsSource[Column] as HCM2010TWSCLaneViewModel)).IntersectionLaneId = j;
                        Column = Column + 1;
                    }
                }
            }
            // Passes the number of columns just filled, so the view model can trim columns beyond
            // them that were left from an earlier setup.
            PropertyFormViewModel.RemoveUnusedColumns(Column, 0);
        }

        /// <summary>
        /// Runs whenever the view model reports a change, and once from UpdateData with null
        /// arguments.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropFormNodeId == 0) return;   // initial check on form validity

            // The error flag is cleared before recalculating so that the result reflects only the
            // new values.
            PropFormError = false;//Clear the error state, since we want to re-evaluate given this new value
            // Natural cycles are calculated before the node's MOEs. After that the integrity check
            // runs over the whole active network, not just this node.
            PropFormProject.ActiveNetwork.CalcNatCycs( PropFormNodeId );
            ((SynchroStudioCore.Models.V12.Core.CoreNetwork)(PropFormProject.ActiveNetwork)).CalcNetMOEs(PropFormNodeId);
            SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Returns the form's property grid.
        /// </summary>
        protected SynchroGrid GetPropSheet()
        {
            return this.PropertyGrid;
        }
        /// <summary>
        /// Identifies this form to the main frame as the HCM 2010 TWSC lane form.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010TWSCLaneForm;
        }
    }
}
