/*
 * Builds and maintains a lane property grid whose distance, speed, travel time, width, storage and
 * curb radius rows depend on the network's unit system, and copies an approach's name and speed
 * along a chain of through links. FormCreate creates the view model, fills the channelized-type
 * combo list and inserts the unit rows. UpdateData rebuilds those rows when the metric flag no
 * longer matches the network, then binds the grid to the node in PropFormNodeId. Rows go in at
 * fixed positions in ascending order and come out in descending order. Each row carries a style
 * handler that must be detached when the row is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.Rendering;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;




namespace SynchroStudio.Synchro.Views
{
    public partial class SynLaneFrm
    {
        /// <summary>
        /// Unit system the unit-dependent rows were last built for; UpdateData compares it with the
        /// active network to decide whether to rebuild them.
        /// </summary>
        internal bool bMetric;

        private readonly List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public SynLaneFrm()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// Closing the form switches the main window back to the map view.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Order matters here: the view model must exist before SetupGrid and SetLaneRows touch the
        /// grid, and the project must be assigned before SetLaneRows reads its active network.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // DataChanged is handed to the view model as its change callback, so every edit
            // triggers the network integrity check.
            PropertyFormViewModel = new SynchroGridPropViewModel<LaneViewModel, LaneGroupViewModel>(this, DataChanged);

            PropFormProject = SynchroDesktopSession.ProjectModel.CurrentProject;

            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.SynLaneForm;

            try
            {
                SetupGrid(PropertyGrid, true);

                // The ArrayList comes from the form's resources and backs the channelized-type
                // combo. Each call appends all five entries again: none, yield, free, stop,
                // signal. Each display name is looked up by the same constant used as its value.
                var channelValues = Resources["ChannelizedValues"] as System.Collections.ArrayList;

                channelValues.Add(new SynchroStudioPresentation.ComboBoxStringItem
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE],
                });
                channelValues.Add(new SynchroStudioPresentation.ComboBoxStringItem
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD],
                });
                channelValues.Add(new SynchroStudioPresentation.ComboBoxStringItem
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE],
                });
                channelValues.Add(new SynchroStudioPresentation.ComboBoxStringItem
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_STOP,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_STOP],
                });
                channelValues.Add(new SynchroStudioPresentation.ComboBoxStringItem
                {
                    Value = GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL,
                    Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL],
                });

                SetLaneRows();
            }
            catch(Exception exception)
            {
                // Any failure during setup is reported as critical under this method's name. The
                // node id below is still reset because it sits outside the try block.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynLaneFrm.FormCreate", TExceptionLevel.Critical, "Main");
            }
            // Zero means no node is selected yet; UpdateData later looks up whichever node id is
            // current.
            PropFormNodeId = 0;
        }

        /// <summary>
        /// The target comes from the third character of the clicked control's name, converted
        /// through dVal and passed to GotoD. A control named "SB4" yields the string "4". A name
        /// shorter than three characters throws.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int k = 0;
            k = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            GotoD(k);
        }

        /// <summary>
        /// Copies the speed and name of approach d at node i onto the links reached by following
        /// through movements, in two passes inside one undo transaction. Pass 0 starts from the
        /// through approach found for d; pass 1 starts at d itself. Each step writes the approach
        /// and, if one exists, its reverse approach on the adjacent node, then moves to that node.
        /// </summary>
        private void splatNameSpeed(CoreNetwork net, int i, int d)
        {
            int aid, n, j, k;
            string name;
            int speed;

            n = d;
            j = i;
            CoreNode nd = net.NetNode(j);
            // Source values are read once, before any writes, so every link in both passes gets
            // the same speed and name.
            speed = nd.mApproachs[n].approachScenario.mApproachSpeed;
            name = nd.mApproachs[n].mApproachName;

            // All edits in both passes are grouped between BeginTrans and EndTrans; EndTrans is
            // called with an empty flag set.
            net.BeginTrans(true);
            for (k = 0; k <= 1; k++)
            {

                j = i;
                nd = net.NetNode(j);
                if (k == 0)
                {
                    n = d;
                    aid = nd.FindClassicThruApproachId(n);
                }
                else
                {
                    // Starting at d itself means the source approach and its reverse are also
                    // rewritten in this pass.
                    aid = d;
                }

                int loop_ctr1 = 0;
                while (aid != 0)
                {
                    int adid = nd.GetAdjacentNodeId(aid);
                    CoreNode adnd = net.NetNode(adid);
                    // Both nodes are saved for undo before either is modified.
                    net.SaveForUndo(nd.mNodeId);
                    net.SaveForUndo(adnd.mNodeId);
                    nd.mApproachs[aid].SetData(speed, eAprItem.ApproachSpeed);
                    nd.mApproachs[aid].mApproachName = name;

                    // A reverse id of 0 means the adjacent node has no opposing approach. In that
                    // case only the forward side is written, no change flags are added, and the
                    // pass stops.
                    n = nd.GetReverseApproachId(aid);
                    if (n == 0)
                        break;

                    adnd.mApproachs[n].mApproachName = name;
                    adnd.mApproachs[n].SetData(speed, eAprItem.ApproachSpeed);

                    nd.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NetworkLinksChanged, ChangeEnumsSetEnum.NetworkLinksStatusChanged });
                    adnd.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NetworkLinksChanged, ChangeEnumsSetEnum.NetworkLinksStatusChanged });

                    // Advance to the adjacent node. The next through movement is searched from the
                    // reverse approach n, which continues the chain away from the starting node.
                    j = adid;
                    nd = net.NetNode(j);

                    // get next thru movement
                    aid = nd.FindClassicThruApproachId(n);

                    // Caps each pass at 51 links. The counter reaches 51 before the test fails,
                    // which keeps a chain that loops back on itself from running forever.
                    loop_ctr1++;
                    if (loop_ctr1 > 50)
                    {
                        break;
                    }
                }

            }
            net.EndTrans(new SetOf<EFlagsEnum>());
        }

        /// <summary>
        /// Inserts the six unit-dependent rows in ascending index order, so each insertion lands at
        /// its intended position after the earlier ones. Metric and imperial variants differ in
        /// limits, decimals and labels. For example, link distance allows 0 to 36000 with one
        /// decimal in metres, but 0 to 12000 in whole feet.
        /// </summary>
        private void SetLaneRows()
        {
            bMetric = PropFormProject.ActiveNetwork.mIsMetric;
            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowDistanceIndex, new OverridableSynchroGridRow
                {
                    FieldName = "InputApproachLinkDistance",
                    Foreground = Resources["SynchroDataBlueColor"] as Brush,
                    MinValue = 0,
                    MaxValue = 36000,
                    DecimalPlaces = 1,
                    RowLabel = "Link Distance (m)",
                    RowTooltip = "Editable: Link Distance, center point to center point."
                });
            }
            else
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowDistanceIndex, new OverridableSynchroGridRow
                {
                    FieldName = "InputApproachLinkDistance",
                    Foreground = Resources["SynchroDataBlueColor"] as Brush,
                    MinValue = 0,
                    MaxValue = 12000,
                    DecimalPlaces = 0,
                    RowLabel = "Link Distance (ft)",
                    RowTooltip = "Editable: Link Distance, center point to center point."
                });
            }
            // Distance, speed and travel time all use DisableIfNotPrimeDirection to decide per
            // column whether the cell is editable; RemoveLaneRows detaches the same handler.
            PropertyGrid.Rows[SynLaneFrmUnit.RowDistanceIndex].CellUpdateStyle += DisableIfNotPrimeDirection;

            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowSpeedIndex, new DecimalSynchroGridRow
                {
                    FieldName = "ApproachSpeed",  //stores approachSpeed
                    MinValue = 20, //km/h
                    MaxValue = 120,
                    DecimalPlaces = 0,
                    RowLabel = "Link Speed (km/h)",
                    RowTooltip = "Editable: Free flow travel speed for link."
                });
            }
            else
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowSpeedIndex, new DecimalSynchroGridRow
                {
                    FieldName = "ApproachSpeed",  //stores approachSpeed
                    MinValue = 10,
                    MaxValue = 75,
                    DecimalPlaces = 0,
                    RowLabel = "Link Speed (mph)",
                    RowTooltip = "Editable: Free flow travel speed for link."
                });
            }
            PropertyGrid.Rows[SynLaneFrmUnit.RowSpeedIndex].CellUpdateStyle += DisableIfNotPrimeDirection;

            // Travel time has one definition for both unit systems, since it is always in seconds.
            PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowTravelTimeIndex, new OverridableSynchroGridRow
            {
                FieldName = "TravelTime",
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 0,
                MaxValue = 6000,//ten minutes
                DecimalPlaces = 1,
                RowLabel = "Travel Time (s)",
                RowTooltip = "Editable: Travel Time on link."
            });
            PropertyGrid.Rows[SynLaneFrmUnit.RowTravelTimeIndex].CellUpdateStyle += DisableIfNotPrimeDirection;

            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowWidthIndex, new DecimalSynchroGridRow
                {
                    FieldName = "LaneWidth",  //stores Lane Width
                    MinValue = 24,
                    MaxValue = 48,
                    DecimalPlaces = 1,
                    RowLabel = "Lane Width (m)",
                    RowTooltip = "Editable: Average lane width (2.4 m to 4.8 m)"
                });
            }
            else
            {
                // The imperial width uses a NumberSynchroGridRow with no DecimalPlaces, unlike the
                // metric DecimalSynchroGridRow with one decimal.
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowWidthIndex, new NumberSynchroGridRow
                {
                    FieldName = "LaneWidth",  //stores Lane Width
                    MinValue = 8,
                    MaxValue = 16,
                    RowLabel = "Lane Width (ft)",
                    RowTooltip = "Editable: Average lane width (8 ft to 16 ft)"
                });
            }
            PropertyGrid.Rows[SynLaneFrmUnit.RowWidthIndex].CellUpdateStyle += DisableIfLaneGroupIsNull;


            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowStorageIndex, new DecimalSynchroGridRow
                {
                    FieldName = "StorageLength",  //stores Storage Length
                    MinValue = 0,
                    MaxValue = 3000,
                    DecimalPlaces = 1,
                    RowLabel = "Storage Length (m)",
                    RowTooltip = "Editable: Storage length for turning bay, in meters"
                });
            }
            else
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowStorageIndex, new NumberSynchroGridRow
                {
                    FieldName = "StorageLength",  //stores Storage Length
                    MinValue = 0,
                    MaxValue = 1000,
                    RowLabel = "Storage Length (ft)",
                    RowTooltip = "Editable: Storage length for turning bay, in feet"
                });
            }
            // Storage length is gated by DisableIfStorageNotLeftOrRight; width is gated by
            // DisableIfLaneGroupIsNull.
            PropertyGrid.Rows[SynLaneFrmUnit.RowStorageIndex].CellUpdateStyle += DisableIfStorageNotLeftOrRight;

            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowTurnRadiusIndex, new DecimalSynchroGridRow
                {
                    FieldName = "TurnRadius",  //stores Channelized Turn Radius
                    MinValue = 45,
                    MaxValue = 750,
                    DecimalPlaces = 1,
                    RowLabel = "Curb Radius (m)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
                });
            }
            else
            {
                PropertyGrid.Rows.Insert(SynLaneFrmUnit.RowTurnRadiusIndex, new DecimalSynchroGridRow
                {
                    FieldName = "TurnRadius",  //stores Channelized Turn Radius
                    MinValue = 14,
                    MaxValue = 250,
                    DecimalPlaces = 0,
                    RowLabel = "Curb Radius (ft)",
                    RowTooltip = "Editable: Curb Radius for channelized right turns at intersection."
                });
            }
            PropertyGrid.Rows[SynLaneFrmUnit.RowTurnRadiusIndex].CellUpdateStyle += DisableIfNoRightChannel;

        }

        /// <summary>
        /// Each of these style handlers treats the column as a LaneViewModel and lets its
        /// EventHandler decide; the returned value becomes the cell's IsEnabled.
        /// </summary>
        private void DisableIfNoLGAndNotPrimeDirection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var laneViewModel = e.ColumnData as LaneViewModel;
            e.IsEnabled = laneViewModel.EventHandler.DisableIfNoLGAndNotPrimeDirection();
        }

        private void DisableIfZeroStorageLength(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var laneViewModel = e.ColumnData as LaneViewModel;
            e.IsEnabled = laneViewModel.EventHandler.DisableIfZeroStorageLength();
        }

        private void DisableIfNoPossibleTurnOnRed(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var laneViewModel = e.ColumnData as LaneViewModel;
            e.IsEnabled = laneViewModel.EventHandler.DisableIfNoPossibleTurnOnRed();
        }

        /// <summary>
        /// Attached to the curb radius row, so the radius is editable only when the lane's
        /// EventHandler reports a right channel.
        /// </summary>
        private void DisableIfNoRightChannel(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var laneViewModel = e.ColumnData as LaneViewModel;
            e.IsEnabled = laneViewModel.EventHandler.DisableIfNoRightChannel();
        }

        /// <summary>
        /// Indexes are removed highest first, so removing one row never shifts a row still waiting
        /// to be removed. Removing index 4 first would move the row at 15 down to 14. Each handler
        /// is detached before its row is removed.
        /// </summary>
        private void RemoveLaneRows()
        {
            // remove in reverse order
            PropertyGrid.Rows[SynLaneFrmUnit.RowTurnRadiusIndex].CellUpdateStyle -= DisableIfNoRightChannel;
            PropertyGrid.Rows.RemoveAt(SynLaneFrmUnit.RowTurnRadiusIndex);
            PropertyGrid.Rows[SynLaneFrmUnit.RowStorageIndex].CellUpdateStyle -= DisableIfStorageNotLeftOrRight;
            PropertyGrid.Rows.RemoveAt(SynLaneFrmUnit.RowStorageIndex);
            PropertyGrid.Rows[SynLaneFrmUnit.RowWidthIndex].CellUpdateStyle -= DisableIfLaneGroupIsNull;
            PropertyGrid.Rows.RemoveAt(SynLaneFrmUnit.RowWidthIndex);
            PropertyGrid.Rows[SynLaneFrmUnit.RowTravelTimeIndex].CellUpdateStyle -= DisableIfNotPrimeDirection;
            PropertyGrid.Rows.RemoveAt(SynLaneFrmUnit.RowTravelTimeIndex);
            PropertyGrid.Rows[SynLaneFrmUnit.RowSpeedIndex].CellUpdateStyle -= DisableIfNotPrimeDirection;
            PropertyGrid.Rows.RemoveAt(SynLaneFrmUnit.RowSpeedIndex);
            PropertyGrid.Rows[SynLaneFrmUnit.RowDistanceIndex].CellUpdateStyle -= DisableIfNotPrimeDirection;
            PropertyGrid.Rows.RemoveAt(SynLaneFrmUnit.RowDistanceIndex);
        }

        /// <summary>
        /// Identifies this form as the lane form, the same value FormCreate gives the view model
        /// for column setup.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.SynLaneForm;
        }

        public override void UpdateData()
        {
            try
            {
                // remove unit dependant rows in case the units were switched and then reapply
                if(bMetric!= PropFormProject.ActiveNetwork.mIsMetric)
                {
                    RemoveLaneRows();
                    SetLaneRows();
                }


                // Columns are rebuilt from the node currently selected in PropFormNodeId.
                CoreNode nd = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
                PropertyFormViewModel.SetupColumns(nd);

                // Runs the integrity check once directly, since no edit has triggered it yet.
                DataChanged(this, null);


                // The grid is rebound to the freshly built sources, then cell styles are refreshed
                // so every enable handler re-evaluates against the new columns.
                PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;

                PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();
                SetActiveCellToCurrent(false);
            }
            catch (Exception exception)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynLaneFrm.UpdateData", TExceptionLevel.Critical, "Main");
            }
        }

        /// <summary>
        /// Propagation runs only for lane columns. The column's approach id becomes the starting
        /// approach d for the current node.
        /// </summary>
        private void Propogate_Click(object sender, SynchroGridCellEventArgs e)
        {
            var lvm = e.ColumnData as LaneViewModel;

            if (lvm != null)
            {
                splatNameSpeed(PropFormProject.ActiveNetwork, PropFormNodeId, lvm.ApproachId);
            }

        }

        /// <summary>
        /// Both arguments are ignored; every change rechecks the whole active network.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            var diagnoser = SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel;
            diagnoser.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }
    }

    /// <summary>
    /// Fixed grid positions for the rows that SetLaneRows inserts and RemoveLaneRows removes, in
    /// ascending order. Inserting at 7, 9, 12 and 15 requires the grid to already hold enough rows,
    /// so the positions between them belong to rows not created here.
    /// </summary>
    public class SynLaneFrmUnit
    {
        // Grid Row Indexes
        public const int RowDistanceIndex = 4;
        public const int RowSpeedIndex = 5;
        public const int RowTravelTimeIndex = 7;
        public const int RowWidthIndex = 9;
        public const int RowStorageIndex = 12;
        public const int RowTurnRadiusIndex = 15;

    }



}
