/*
 * A lane property form that shows per-approach lane data for one node in a grid backed by a
 * SynchroGridPropViewModel. FormCreate builds the view model, fills the channelization combo list
 * and inserts the rows whose labels and ranges depend on the unit system. UpdateData rebuilds
 * those rows when the network's metric flag no longer matches bMetric, then loads columns for the
 * node in PropFormNodeId and rebinds the grid. Each inserted row gets a CellUpdateStyle handler
 * that decides whether a cell is editable, and RemoveLaneRows detaches the same handlers. The
 * propagate action copies an approach's speed and name along its thru chain inside one undoable
 * transaction.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynLaneFrm.xaml
    /// </summary>
    public partial class TLaneWnd : PropertyForm
    {
        /// <summary>
        /// Unit system the inserted rows were built for. UpdateData compares it with the network's
        /// current flag and rebuilds the rows when they differ, so labels such as "(m)" versus
        /// "(ft)" and ranges such as 0–36000 versus 0–12000 follow the network.
        /// </summary>
        internal bool bMetric;
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public TLaneWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes cwNone to the main form's DoOpenPropertyForm instead of closing this window
        /// directly, so the main form decides which property form, if any, is shown.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNone);
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            // DataChanged is handed to the view model as its change callback, so changes it
            // reports run the integrity check in DataChanged.
            ob = new SynchroGridPropViewModel<LaneViewModel, LaneGroupViewModel>(this, DataChanged);

            PropFormProject = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            ob.SetupColumnsFormType = eChildWindow.EPT_CLASSIC_LANE;

            try
            {

                // SetLaneRows inserts at fixed positions among the rows the grid already holds, so
                // it runs only after the grid is set up.
                this.SetupGrid(this.PropertyGrid, true);
                // The ChannelizedValues resource is an ArrayList feeding the channelization combo.
                // Five options are appended in the order none, yield, free, stop, signal, and each
                // pairs its constant with its display name taken from RT_CHANNELIZED_NAMES.
                var resourceDict = this.Resources["ChannelizedValues"] as ArrayList;
                resourceDict.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE] });
                resourceDict.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD] });
                resourceDict.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE] });
                resourceDict.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_STOP, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_STOP] });
                resourceDict.Add(new ComboBoxStringItem() { Value = GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL, Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL] });

                SetLaneRows();
            }
            catch (Exception ex)
            {
                // A failure while building the grid is reported at critical level through the
                // project's exception channel rather than rethrown here, and the reset of
                // PropFormNodeId below still runs.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TLaneWnd.FormCreate", TExceptionLevel.elCritical, "Main");
            }

            // So we want to reselect the data when showing. No need to reselect at opening
            PropFormNodeId = 0;
        }

        public void SB4Click(Object Sender, RoutedEventArgs e)
        {//when you click the button next to intersection name, open SynPropFrm

            int tmpVal = 0;

            // The sender must be a Control whose Name has at least three characters. Its third
            // character (index 2) is converted with dVal, and the resulting number is handed to
            // GotoD.
            tmpVal = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            GotoD(tmpVal);
        }

        /// <summary>
        /// Copies the speed and name of approach d on node i to the approaches along its thru
        /// chain, and to their reverse approaches on neighbouring nodes, in two passes through node
        /// i.
        /// </summary>
        private void splatNameSpeed(TCNetwork net, int i, int d)
        {
            TCNode r;
            int gd = 0;
            int nThruApproachId = 0;
            string sApproachName = string.Empty;
            int approachNodeId = 0;
            TCNode approachNode;
            int spd = 0;
            int approachId = 0;
            int newApproachId;

            approachId = d;
            approachNodeId = i;
            // Speed and name are read once, before the loop, so every approach touched below
            // receives these same values even as approachNode and approachId are reassigned.
            approachNode = net.NetNode(approachNodeId);
            spd = approachNode.mApproachs[approachId].approachScenario.mApproachSpeed;
            sApproachName = approachNode.mApproachs[approachId].mApproachName;

            // All edits share one transaction that ends at EndTrans, and each touched node is
            // saved for undo first, so the whole propagation is a single undoable change.
            net.BeginTrans(true);
            // approach and opposing thru approach
            for (nThruApproachId = 0; nThruApproachId <= 1; nThruApproachId++)
            {
                // Each pass restarts at node i. Pass 0 begins at the approach that
                // FindClassicThruApproachId returns for d, and pass 1 begins at d itself, so the
                // walk leaves the node in both directions.
                approachNodeId = i;
                approachNode = net.NetNode(approachNodeId);
                if (nThruApproachId == 0)
                {
                    approachId = d;
                    gd = approachNode.FindClassicThruApproachId(approachId);
                }
                else
                    gd = d;

                // Caps each pass at 51 steps: the break fires when guardCount reaches 51. Without
                // it, a thru chain that closes on itself would never reach gd == 0.
                var guardCount = 0;
                while (gd != 0)
                {
                    // GetAdjacentNodeId gives the node at the far end of approach gd. Both ends
                    // are saved for undo before either one is modified.
                    newApproachId = approachNode.GetAdjacentNodeId(gd);
                    r = net.NetNode(newApproachId);

                    net.SaveForUndo(approachNode.mNodeId);
                    net.SaveForUndo(r.mNodeId);

                    approachNode.mApproachs[gd].SetData(spd, eAprItem.itSpeed);
                    approachNode.mApproachs[gd].mApproachName = sApproachName;

                    // The reverse approach is the same link seen from the neighbouring node. When
                    // there is none (0), the pass ends after only the near side has been written.
                    approachId = approachNode.GetReverseApproachId(gd);
                    if (approachId == 0)
                        break;
                    r.mApproachs[approachId].mApproachName = sApproachName;
                    r.mApproachs[approachId].SetData(spd, eAprItem.itSpeed);

                    approachNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane, ChangeEnumsSetEnum.dirMapView });
                    r.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane, ChangeEnumsSetEnum.dirMapView });

                    // Steps to the neighbour and continues with its thru approach opposite the
                    // link just arrived on. A result of 0 ends the pass at the end of the thru
                    // chain.
                    approachNodeId = newApproachId;
                    approachNode = net.NetNode(approachNodeId);
                    gd = approachNode.FindClassicThruApproachId(approachId);

                    guardCount++;
                    if (guardCount > 50)
                        break;
                }
            }
            net.EndTrans();
        }

        /// <summary>
        /// Inserts the six unit-dependent rows in ascending index order, so each index is the row's
        /// final position. For example, inserting at 4 and then 5 puts link speed right after link
        /// distance and moves the markup row that was at 4 to 6, so travel time at 7 lands after
        /// it. RemoveLaneRows relies on these exact positions.
        /// </summary>
        private void SetLaneRows()
        {
            //Estimated Link Distance
            bMetric = PropFormProject.ActiveNetwork.mIsMetric; // store for switching

            if (PropFormProject.ActiveNetwork.mIsMetric)
                this.PropertyGrid.Rows.Insert(4, new OverridableSynchroGridRow()
                {
                    FieldName = "InputApproachLinkDistance",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                    MinValue = 0,
                    MaxValue = 36000,
                    DecimalPlaces = 1,
                    RowLabel = "Link Distance (m)",
                    RowTooltip = "Link Distance, center point to center point."

                });
            else
                this.PropertyGrid.Rows.Insert(4, new OverridableSynchroGridRow()
                {
                    FieldName = "InputApproachLinkDistance",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                    MinValue = 0,
                    MaxValue = 12000,
                    DecimalPlaces = 0,
                    RowLabel = "Link Distance (ft)",
                    RowTooltip = "Link Distance, center point to center point."
                });

            // Link distance, speed and travel time (rows 4, 5 and 7) share the same
            // prime-direction check for editability.
            PropertyGrid.Rows[4].CellUpdateStyle += DisableIfNotPrimeDirection; // need to make sure we handle the event

            if (PropFormProject.ActiveNetwork.mIsMetric)
                this.PropertyGrid.Rows.Insert(5, new DecimalSynchroGridRow()
                {
                    FieldName = "ApproachSpeed",
                    MinValue = 20,
                    MaxValue = 120,
                    DecimalPlaces = 0,
                    RowLabel = "Link Speed (km/h)",
                    RowTooltip = "Free flow travel speed for link."
                });
            else
                this.PropertyGrid.Rows.Insert(5, new DecimalSynchroGridRow()
                {
                    FieldName = "ApproachSpeed",
                    MinValue = 10,
                    MaxValue = 75,
                    DecimalPlaces = 0,
                    RowLabel = "Link Speed (mph)",
                    RowTooltip = "Free flow travel speed for link."
                });

            PropertyGrid.Rows[5].CellUpdateStyle += DisableIfNotPrimeDirection; // need to make sure we handle the event

            //Travel Time (seconds)
            this.PropertyGrid.Rows.Insert(7, new OverridableSynchroGridRow()
            {
                FieldName = "TravelTime",
                Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 0,
                MaxValue = 6000,
                DecimalPlaces = 1,
                RowLabel = "Travel Time (s)",
                RowTooltip = "Travel Time on link."
            });

            PropertyGrid.Rows[7].CellUpdateStyle += DisableIfNotPrimeDirection; // need to make sure we handle the event

            //LaneWidth
            if (PropFormProject.ActiveNetwork.mIsMetric)
                this.PropertyGrid.Rows.Insert(9, new DecimalSynchroGridRow() { FieldName = "LaneWidth", MinValue = 24, MaxValue = 48, DecimalPlaces = 1, RowLabel = "Lane Width (m)", RowTooltip = "Average lane width (2.4 m to 4.8 m)" });
            else
                this.PropertyGrid.Rows.Insert(9, new NumberSynchroGridRow() { FieldName = "LaneWidth", MinValue = 8, MaxValue = 16, RowLabel = "Lane Width (ft)", RowTooltip = "Average lane width (8 ft to 16 ft)" });

            // The feet variants of lane width and storage length use whole-number rows, while the
            // metre variants use decimal rows with one place.
            PropertyGrid.Rows[9].CellUpdateStyle += DisableIfLaneGroupIsNull;

            //StorageLength

            if (PropFormProject.ActiveNetwork.mIsMetric)
                this.PropertyGrid.Rows.Insert(12, new DecimalSynchroGridRow() { FieldName = "StorageLength", MinValue = 0, MaxValue = 3000, DecimalPlaces = 1, RowLabel = "Storage Length (m)", RowTooltip = "Storage length for turning bay, in meters" });
            else
                this.PropertyGrid.Rows.Insert(12, new NumberSynchroGridRow() { FieldName = "StorageLength", MinValue = 0, MaxValue = 1000, RowLabel = "Storage Length (ft)", RowTooltip = "Storage length for turning bay, in feet" });

            PropertyGrid.Rows[12].CellUpdateStyle += DisableIfStorageNotLeftOrRight;

            //TurnRadius

            if (PropFormProject.ActiveNetwork.mIsMetric)
                this.PropertyGrid.Rows.Insert(15, new DecimalSynchroGridRow() { FieldName = "TurnRadius", MinValue = 45, MaxValue = 750, DecimalPlaces = 1, RowLabel = "Curb Radius (m)", RowTooltip = "Curb Radius for channelized right turns at intersection." });
            else
                this.PropertyGrid.Rows.Insert(15, new DecimalSynchroGridRow() { FieldName = "TurnRadius", MinValue = 14, MaxValue = 250, DecimalPlaces = 0, RowLabel = "Curb Radius (ft)", RowTooltip = "Curb Radius for channelized right turns at intersection." });

            PropertyGrid.Rows[15].CellUpdateStyle += DisableIfNoRightChannel; // need to make sure we handle the event

        }

        /// <summary>
        /// The bool from the lane view model's EventHandler is assigned to IsEnabled as is, so true
        /// keeps the cell editable despite the "Disable" name. The four handlers below differ only
        /// in which check they call.
        /// </summary>
        private void DisableIfNoLGAndNotPrimeDirection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var rd = e.ColumnData as LaneViewModel;
            e.IsEnabled = rd.EventHandler.DisableIfNoLGAndNotPrimeDirection();
        }

        private void DisableIfZeroStorageLength(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var rd = e.ColumnData as LaneViewModel;
            e.IsEnabled = rd.EventHandler.DisableIfZeroStorageLength();
        }

        private void DisableIfNoPossibleTurnOnRed(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var rd = e.ColumnData as LaneViewModel;
            e.IsEnabled = rd.EventHandler.DisableIfNoPossibleTurnOnRed();
        }

        private void DisableIfNoRightChannel(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var rd = e.ColumnData as LaneViewModel;
            e.IsEnabled = rd.EventHandler.DisableIfNoRightChannel();
        }


        /// <summary>
        /// Removes rows in descending index order (15, 12, 9, 7, 5, 4), so no removal shifts a row
        /// still to be removed, which undoes SetLaneRows exactly. Each handler is detached before
        /// its row goes, matching the one attached there.
        /// </summary>
        private void RemoveLaneRows()
        {
            this.PropertyGrid.Rows[15].CellUpdateStyle -= DisableIfNoRightChannel;
            this.PropertyGrid.Rows.RemoveAt(15);

            this.PropertyGrid.Rows[12].CellUpdateStyle -= DisableIfStorageNotLeftOrRight;
            this.PropertyGrid.Rows.RemoveAt(12);

            this.PropertyGrid.Rows[9].CellUpdateStyle -= DisableIfLaneGroupIsNull;
            this.PropertyGrid.Rows.RemoveAt(9);

            this.PropertyGrid.Rows[7].CellUpdateStyle -= DisableIfNotPrimeDirection;
            this.PropertyGrid.Rows.RemoveAt(7);

            this.PropertyGrid.Rows[5].CellUpdateStyle -= DisableIfNotPrimeDirection;
            this.PropertyGrid.Rows.RemoveAt(5);

            this.PropertyGrid.Rows[4].CellUpdateStyle -= DisableIfNotPrimeDirection;
            this.PropertyGrid.Rows.RemoveAt(4);
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwLane;
        }

        public override void UpdateData()
        {
            try
            {
                //need to deal with english/metric unit change here
                if (this.bMetric != PropFormProject.ActiveNetwork.mIsMetric) //the network has changed
                {
                    // Removing before re-adding keeps the row count fixed. Adding alone would
                    // insert a second set of rows and shift the markup rows again.
                    RemoveLaneRows();
                    SetLaneRows();
                }
                // The node is looked up afresh on each call from PropFormNodeId, which FormCreate
                // set to 0.
                TCNode myNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
                //When users click on the graph - we want to show the data for the newly selected intersection, but only if thats the same network.

                ob.SetupColumns(myNode);
                // Runs the integrity check once, with no event args, before the grid is rebound.
                DataChanged(this, null);

                // Both sources are reassigned after SetupColumns so the grid shows the columns and
                // lane-group headers of the node just loaded.
                PropertyGrid.ItemsSource = ob.ItemsSource;
                PropertyGrid.GroupItemsSource = ob.GroupItemsSource;
                ob.Refresh();
                // Cell styles are refreshed only after the new data is bound, so the enable checks
                // see the current columns.
                PropertyGrid.RefreshCellStyles();

                SetActiveCellToCurrent();
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "TLaneWnd.UpdateData", TExceptionLevel.elCritical, "Main");
            }
        }

        private void Propogate_Click(object sender, SynchroGridCellEventArgs e)
        {
            var rd = e.ColumnData as LaneViewModel; //indicates the "object" the cell is bound to in the source data
            if (rd != null) // this would only occur with the lane group rows, that have no bindings
            {
                // Propagation starts from the clicked column's approach on the node currently
                // shown.
                splatNameSpeed(PropFormProject.ActiveNetwork, PropFormNodeId, rd.ApproachId);
            }
        }

        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores sender and e, so the null args passed from UpdateData are harmless. Each
            // call re-runs the integrity check on the whole active network.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }
    }
}
