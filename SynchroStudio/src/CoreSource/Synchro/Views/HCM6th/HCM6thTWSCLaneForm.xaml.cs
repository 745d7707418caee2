/*
 * Presents per-lane HCM 6th edition two-way stop-control data for one node in a horizontal
 * property grid. It builds one column per major-approach movement and one per minor-approach lane.
 * SetLocalI must supply the node id and the HCM input pointer before UpdateData, because
 * SetupColumnsLane reads the intersection layout through that pointer. SaveData and DataChanged do
 * nothing while the node id is zero. UpdateData rebuilds the columns, recomputes cycles and
 * measures of effectiveness for the node through DataChanged, runs the integrity check, then
 * rebinds and restyles the grid. Every column view model is handed the same pointer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM6th;

using SynchroStudioCore;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thTWSCLaneForm.xaml
    /// </summary>
    public partial class HCM6thTWSCLaneForm : PropertyForm
    {
        /// <summary>
        /// Gets the pointer for updating the Lane data
        /// </summary>
        public HCM6th_InStructPtrTWSC HCMInPtrTWSC { get; private set; }

        public HCM6thTWSCLaneForm()
        {
            // Loads the XAML-defined controls such as PropertyGrid, which FormCreate and every
            // later method use.
            this.InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
                        
            // The view model is given DataChanged as its callback, so cell edits lead into the
            // recalculation path of this form.
            this.PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thTWSCLaneViewModel, PropFormGroupViewModel>(this, this.DataChanged);
            // The cast requires the session's current project to be a SynProject; any other type
            // throws InvalidCastException here.
            this.PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            this.PropertyFormViewModel.SetupColumnsFormType = eChildWindow.LaneForm;
            // Setup Variables
            this.SetupGrid(this.PropertyGrid, isVertical: false);
                                                
            // Zero means no node is loaded; SaveData and DataChanged return early until SetLocalI
            // sets a real id.
            this.PropFormNodeId = 0;
            this.PropFormApproachId = 0;
        }

        /// <summary>
        /// Called if Grid is modified and we'd like to apply the changes
        /// WARNING: slow.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            // Goes through SaveData, so nothing is written while no node is loaded.
            this.SaveData();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            
            // Closing the form switches the main window back to the map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        public void SB4Click(object Sender)
        {
            // Takes the third character of the sender control's name (index 2), converts it with
            // dVal and navigates there with GotoD; a name shorter than three characters throws
            // IndexOutOfRangeException.
            this.GotoD(GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString()));
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            // Returns no error message and changes nothing; the node id and pointer arrive through
            // SetLocalI instead.
            return string.Empty;
        }

        public override void SaveData()
        {
            // With no node loaded there is nothing to write back, so the base save is skipped.
            if (this.PropFormNodeId == 0) return;
            base.SaveData();
        }

        /// <summary>
        /// Empty override, so key presses get no form-specific handling.
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Stores the node id and pointer, and pushes the pointer to every column view model that
        /// already exists; columns created later by SetupColumnsLane are given it there.
        /// </summary>
        public void SetLocalI(int i, HCM6th_InStructPtrTWSC hcmPtr)
        {
            this.PropFormNodeId = i;
            this.HCMInPtrTWSC = hcmPtr;

            foreach (var viewModel in this.PropertyFormViewModel.ItemsSource.Cast<HCM6thTWSCLaneViewModel>())
            {
                viewModel.HCMInPtrTWSC = this.HCMInPtrTWSC;
            }
        }
        public override void UpdateData()
        {
            try
            {
                // Columns must be rebuilt before DataChanged so the recalculation and the later
                // styling see the current lane layout.
                this.SetupColumnsLane();
                // Null event args mean no single property is named; DataChanged recomputes the
                // whole node either way.
                this.DataChanged(this, null);
                //Needs to be done after last datachange so we get enabled/disabled correct.
                this.PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
                this.PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
                this.PropertyFormViewModel.Refresh();
                this.PropertyGrid.RefreshCellStyles();
            }
            catch (Exception ex)
            {
                // Any failure while rebuilding is reported as an error through the project's
                // exception channel instead of reaching the caller.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thTWSCLaneForm.UpdateData", TExceptionLevel.elError, "Main");
            }
        }

        void SetupColumnsLane()
        {
            // numberOfApproaches bounds the loop; zero approaches leaves columnCount at 0, so
            // RemoveUnusedColumns clears every column.
            var approachCount = HCMInPtrTWSC.Value.IntersectionInformation.numberOfApproaches;
            int numberOfLanesOrMovements, columnCount = 0;

            for (int i = 0; i < approachCount; i++)
            {
                string asbstr = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[i].recordName);

                // Names are compared as strings converted from the sbyte arrays, so a match needs
                // identical stored names; an approach matching none of the four adds no columns.
                if (asbstr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                {
                    numberOfLanesOrMovements = HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.numberOfMovements;
                    bool isLeftTurnShared = false;
                    for (int jmove = 0; jmove <= numberOfLanesOrMovements - 1; jmove++)
                    {
                        // When the third byte of the movement's record name equals 85,
                        // isLeftTurnShared is set and stays set for the rest of this approach,
                        // dropping the +1 lane id offset; such a movement with zero or fewer lanes
                        // gets no column.
                        if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[jmove].recordName[2] == 85)
                        {
                            isLeftTurnShared = true;
                            if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[jmove].numberOfLanes <= 0)
                            {
                                continue;
                            }
                        }
                        String movementName = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[jmove].recordName);
                        // SetupColumn prepares the column at this index for the node and approach
                        // index i; the view model at that index then gets the pointer and its lane
                        // id.
                        this.PropertyFormViewModel.SetupColumn(columnCount, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId), i, DirectionEnum.LN_NONE, movementName, 0);
                        ((this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel)).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        ((this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel)).IntersectionLaneId = jmove + ((!isLeftTurnShared) ? 1 : 0);
                        // Only movements that produced a column advance the index, so skipped
                        // movements leave no gaps.
                        columnCount++;
                    }
                }

                if (asbstr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                {
                    numberOfLanesOrMovements = HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.numberOfMovements;
                    bool isLeftTurnShared = false;
                    for (int jmove = 0; jmove <= numberOfLanesOrMovements - 1; jmove++)
                    {
                        if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[jmove].recordName[2] == 85)
                        {
                            isLeftTurnShared = true;
                            if (HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[jmove].numberOfLanes <= 0)
                            {
                                continue;
                            }
                        }
                        String movementName = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[jmove].recordName);
                        this.PropertyFormViewModel.SetupColumn(columnCount, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId), i, DirectionEnum.LN_NONE, movementName, 0);
                        (this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        (this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel).IntersectionLaneId = jmove + ((!isLeftTurnShared) ? 1 : 0);
                        columnCount++;
                    }
                }

                if (asbstr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                {
                    // Minor approaches loop over the lane count rather than the movement count,
                    // and their lane ids start at 0.
                    numberOfLanesOrMovements = HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.numberOfLanes;

                    for (int k = 0; k <= numberOfLanesOrMovements - 1; k++)
                    {
                        String movementName = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.movementsAtIntersection[k].recordName);
                        // Label example: lane k = 0 of an approach named by asbstr becomes asbstr
                        // followed by "Ln1".
                        this.PropertyFormViewModel.SetupColumn(columnCount, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId), i, DirectionEnum.LN_NONE, $"{asbstr}Ln{k+1}", 0);
                        (this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        (this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel).IntersectionLaneId = k;
                        columnCount++;
                    }
                }

                if (asbstr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                {
                    numberOfLanesOrMovements = HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.numberOfLanes;
                    for (int k = 0; k <= numberOfLanesOrMovements - 1; k++)
                    {
                        String movementName = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.movementsAtIntersection[k].recordName);
                        this.PropertyFormViewModel.SetupColumn(columnCount, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId), i, DirectionEnum.LN_NONE, $"{asbstr}Ln{k + 1}", 0);
                        (this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel).HCMInPtrTWSC = this.HCMInPtrTWSC;
                        (this.PropertyFormViewModel.ItemsSource[columnCount] as HCM6thTWSCLaneViewModel).IntersectionLaneId = k;
                        columnCount++;
                    }
                }
            }

            // Drops any columns at index columnCount and above left from an earlier, larger
            // layout.
            this.PropertyFormViewModel.RemoveUnusedColumns(columnCount, 0);
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Without a node id there is nothing to recalculate.
            if (this.PropFormNodeId == 0) return;

            this.PropFormError = false;
            // Natural cycles are calculated before the node's measures of effectiveness, and the
            // integrity check runs on those results last.
            this.PropFormProject.ActiveNetwork.CalcNatCycs(this.PropFormNodeId);
            ((CoreNetwork)this.PropFormProject.ActiveNetwork).CalcNetMOEs(this.PropFormNodeId);
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
        }

        protected SynchroGrid GetPropSheet()
        {
            return this.PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            // Identifies this form type to the shared PropertyForm machinery.
            return eChildWindow.cwHCM6thTWSCLaneForm;
        }
    }
}
