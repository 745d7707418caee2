/*
 * Partial form code for the TIA screen. It maintains a development's origin and driveway nodes,
 * edits them by map clicks and grids, and drives the map zoom, development switching,
 * trip-generation saving and route recalculation. The in-memory node-id lists FOrigins and
 * FDriveways are kept alongside the dmTIA tables, and FPossibleOrigins and FPossibleDriveways
 * limit which nodes may be picked. Most grid handlers return at once while FIsDevelopmentLoading
 * is set. Edits go through a write-then-reload pattern, dmTIA.UpdateTbl* followed by
 * dmTIA.LoadTbl*. Origin or driveway changes lead to rerouting through DoCalcRoutes and then
 * DoCalculateDistribution.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MapPanel6;
using linecalc6;
using Synchro.Analytics;
using SynchroDataAccess;
using SynchroStudio.Common.Core;
using SynchroStudio.Common.UI.Accelerator;
using SynchroStudio.Common.UI.Interfaces;
using SynchroStudio.Common.UI.ListItems;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.TIA;
using SynchroStudio.Tools;
using SynchroStudio.ViewModels.TIA;
using SynchroStudio.ViewModels.Views;
using SynchroStudio.Views;
using SynchroStudio.Views.MapView;
using SynchroStudio.Views.TIAView;
using SynTIADevelopmentDM;
using SynTIAFuncSUnit;
using SynTIADM;
using SynTIARtePlanUnit;
using SynTIATDevPlanUnit;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using GrapHelpUnit;
using SynNetworkSUnit;
using SynExportImportSUnit;
using SynchroStudio.Reports;
using Synchro.Reports;
using System.Windows.Media;
using Synchro.Reports.Common;
using SynchroStudio.Reports.Common;
using System.Windows.Controls.Primitives;
using System.Drawing.Drawing2D;
using SynchroATMSDataAccess;
using SynchroDataAccess.TIA;
using SynchroTrafSignalPlanGraphFrm;
using SynFrame.DataProvider;
using SynchroStudio.Properties;
using SynchroStudio.Views.LottData;
using SynNetworkEntityType = SynNetworkSUnit.TNetworkEntityType;
using Syrolio.SynchroCore.Core.Interfaces;
using Color = System.Windows.Media.Color;
using SynchroStudio.Tools.Reports;
using log4net;
using log4net.Repository.Hierarchy;
using static SynTIADM.SynTIADMUnit;

namespace SynTIAFrm
{
    public partial class TfrmTIA
    {
        /// <summary>
        /// Handles a click on a map node while the origin panel is open. With rdoOrigins checked,
        /// the node is rejected if it is a driveway or not a candidate, removed after confirmation
        /// if it is already an origin, and otherwise added as a new origin. The driveway block
        /// below follows the same pattern for rdoDriveways. The origin block does not return, so
        /// the driveway check still runs afterwards.
        /// </summary>
        private void ToggleOriginDriveway(TCNode intersection)
        {
            // Zero ids and an empty driveway name are the defaults; each branch fills in only the
            // values it needs.
            long drivewayId = 0;
            long originId = 0;
            string driveway = string.Empty;
            if (rdoOrigins.IsChecked == true)
            {
                // IntegerValueListIndex gives a negative index when the node is absent, so ">= 0"
                // means "already in the list". A node cannot be both an origin and a driveway of
                // the same development.
                if (FDriveways.IntegerValueListIndex(intersection.mNodeId) >= 0)
                    MessageBox.Show(
                        @"The node you selected is currently defined as a driveway for the current development and cannot be selected as an origin at this time.");
                else if (FPossibleOrigins.IntegerValueListIndex(intersection.mNodeId) < 0)
                    MessageBox.Show("Please select one of the highlighted nodes.");
                else if (FOrigins.IntegerValueListIndex(intersection.mNodeId) >= 0)
                {
                    // The origin id is looked up before the prompt so the confirmation can show
                    // both the origin id and the node id.
                    originId = dmTIA.OriginID(intersection.mNodeId, FCurDev.ID);
                    if (MessageBox.Show("Deleting Origin " + Convert.ToString(originId) + " (Node: " +
                                        Convert.ToString(intersection.mNodeId) + ").  Are you sure?", "Confirmation",
                            MessageBoxButton.YesNo, MessageBoxImage.Asterisk) ==
                        MessageBoxResult.Yes)
                    {
                        // The node leaves the in-memory list before its stored origin data is
                        // deleted, so the list and the data module both lose the node.
                        FOrigins.RemoveAt(FOrigins.IntegerValueListIndex(intersection.mNodeId));
                        dmTIA.DeleteOriginTIAInfo(originId, FCurDev.ID);
                    }

                    // Grid refresh and list rebuild run whether the user answered Yes or No.
                    DoRefreshGrid((TableView)dbgOriginsDBTableView1);
                    DoBuildOriginList();
                }
                else
                {
                    // The shared command keeps its parameters between calls, so they are cleared
                    // before the two values are added again.
                    dmTIA.qryGetNextOriginID.Parameters.Clear();
                    dmTIA.qryGetNextOriginID.Parameters.AddWithValue("@pDevID", FCurDev.ID);
                    dmTIA.qryGetNextOriginID.Parameters.AddWithValue(@"@pTIA_ID", dmTIA.TIAID);

                    var localqryGetNextOriginID = dmTIA.qryGetNextOriginID.ExecuteReader();
                    // Only the first row is read; its ID column supplies the new origin id.
                    localqryGetNextOriginID.Read();
                    if (localqryGetNextOriginID.IsDBNull(localqryGetNextOriginID.GetOrdinal("ID")))
                        originId = 0;
                    else
                        originId = Convert.ToInt32(localqryGetNextOriginID["ID"]);
                    // A NULL or zero ID becomes 1, so a development with no usable value gets
                    // origin 1. A returned 5 is used as-is.
                    if (originId == 0)
                        originId = 1;
                    // The reader is closed before DoAddOrigin runs, so the shared command's reader
                    // is not left open.
                    localqryGetNextOriginID.Close();

                    // The origin row is stored with the node's TIA intersection object built for
                    // this id and the "Origin" role, and 0 as the last argument.
                    dmTIA.DoAddOrigin(originId, FCurDev.ID, intersection.mNodeId,
                        SynchroStudio.Models.V12.Core.TCNode.GetTIAIntersection(intersection, originId, "Origin"), 0);
                    DoRefreshGrid((TableView)dbgOriginsDBTableView1);
                    DoBuildOriginList();
                }
            }

            // The driveway logic runs only when the driveway radio is checked; otherwise the
            // method ends here.
            if (rdoDriveways.IsChecked != true)
                return;
            // This is the mirror of the origin check: a node already used as an origin cannot
            // become a driveway.
            if (FOrigins.IntegerValueListIndex(intersection.mNodeId) >= 0)
            {
                MessageBox.Show(
                    @"The node you selected is currently defined as an origin for the current development and cannot be selected as a driveway at this time.");
                return;
            }

            // Only highlighted candidate nodes are accepted. These early returns also skip the
            // grid refresh at the end.
            if (FPossibleDriveways.IntegerValueListIndex(intersection.mNodeId) < 0)
            {
                MessageBox.Show(@"Please select one of the highlighted nodes.");
                return;
            }

            if (FDriveways.IntegerValueListIndex(intersection.mNodeId) >= 0)
            {
                // The driveway id is fetched first so the prompt can name it.
                drivewayId = dmTIA.DrivewayID(intersection.mNodeId, FCurDev.ID);
                if (MessageBox.Show(@"Deleting Driveway " + Convert.ToString(drivewayId) + " (Node: " +
                                    Convert.ToString(intersection.mNodeId) + ").  Are you sure?",
                        "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    FDriveways.RemoveAt(FDriveways.IntegerValueListIndex(intersection.mNodeId));
                    dmTIA.DeleteDrivewayTIAInfo(drivewayId, FCurDev.ID);
                }
            }
            else
            {
                // DropDriveway may fill the driveway name through the ref argument before the new
                // id is queried.
                DropDriveway(intersection, ref driveway);
                dmTIA.qryGetNextDrivewayID.Parameters.Clear();
                dmTIA.qryGetNextDrivewayID.Parameters.AddWithValue("@pDevID", FCurDev.ID);
                dmTIA.qryGetNextDrivewayID.Parameters.AddWithValue(@"@pTIA_ID", dmTIA.TIAID);
                var localqryGetNextDrivewayID = dmTIA.qryGetNextDrivewayID.ExecuteReader();
                localqryGetNextDrivewayID.Read();
                if (localqryGetNextDrivewayID.IsDBNull(localqryGetNextDrivewayID.GetOrdinal("ID")))
                    drivewayId = 0;
                else
                    drivewayId = Convert.ToInt32(localqryGetNextDrivewayID["ID"]);

                // The id is chosen the same way as for origins: NULL or 0 gives driveway 1.
                if (drivewayId == 0)
                    drivewayId = 1;
                localqryGetNextDrivewayID.Close();
                // An empty name is stored as "NA".
                if (driveway == string.Empty)
                    driveway = "NA";
                dmTIA.DoAddDriveway(drivewayId, FCurDev.ID, intersection.mNodeId,
                    SynchroStudio.Models.V12.Core.TCNode.GetTIAIntersection(intersection, drivewayId, "Driveway"),
                    driveway);
            }

            // The refresh runs after both the delete path (even when the user answered No) and the
            // add path.
            DoRefreshGrid((TableView)dbgDrivewaysDBTableView1);
            DoBuildDrivewayList();
        }



        /// <summary>
        /// Only the line status matters here. The two delete-node states select the hand tool, and
        /// every other state clears it. The text, colour and flag arguments are ignored.
        /// </summary>
        public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, Color clr, bool bSetStat)
        {
            switch (ls)
            {
                case eLineStat.lsDeleteOriginNodes:
                case eLineStat.lsDeleteDrivewayNodes:
                    btnHandTool.IsSelected = true;
                    break;
                default:
                    btnHandTool.IsSelected = false;
                    break;
            }
        }

        /// <summary>
        /// Any zoom on the map panel triggers a full TIA overlay repaint at the new scale.
        /// </summary>
        public void MapPanel1ZoomMap(object Sender, PointInfo pt, int scle)
        {
            DoPaintTIAMap();
        }

        /// <summary>
        /// The timer disables itself on its first tick, so each start gives a single delayed tick.
        /// </summary>
        public void TimerWarningMessageTimer(object Sender, EventArgs e)
        {
            TimerWarningMessage.IsEnabled = false;
        }

        public void ZoomAllClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomAll();
        }

        public void ZoomInBtnClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomInClick(Sender);
        }

        public void ZoomOutBtnClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomOutClick(Sender);
        }

        /// <summary>
        /// Lets the user type a map scale in units per inch. Metric networks use meters with one
        /// decimal; others use feet with no decimals. The panel's scale value is multiplied by 25
        /// for display, and the entered value is divided by 25 on the way back.
        /// </summary>
        public void ZoomScaleClick(object Sender, RoutedEventArgs e)
        {
            var val = string.Empty;
            int dValue;
            if (FNet.mIsMetric)
            {
                // Example: a panel scale of 40 is shown as 1000.
                dValue = MapPanel1.GetScle() * 25;
                val = GrapHelpUnitUnit.formatDecL(dValue, 1);
                if (AdditionalClasses.DelphiFunctions.InputQuery(this, SynNetworkSUnitUnit.AppTitle(),
                    "Scale Map.  Enter Number of Meters per Inch",
                    ref val, false))
                {
                    dValue = GrapHelpUnitUnit.GetLong(val, 1, 150, 36000, false);
                    // The division is integer division, so an entry of 1010 becomes 1010 / 25 = 40
                    // and the remainder is dropped.
                    MapPanel1.DoZoomScale(dValue / 25);
                }
            }
            else
            {
                dValue = MapPanel1.GetScle() * 25;
                val = GrapHelpUnitUnit.formatDecL(dValue, 0);
                if (AdditionalClasses.DelphiFunctions.InputQuery(this, SynNetworkSUnitUnit.AppTitle(), "Scale Map.  Enter Number of Feet per Inch",
                    ref val, false))
                {
                    // The feet path passes different limits to GetLong but divides by 25 in the
                    // same way.
                    dValue = GrapHelpUnitUnit.GetLong(val, 0, 50, 12000, false);
                    MapPanel1.DoZoomScale(dValue / 25);
                }
            }
        }

        public void ZoomWinClick(object Sender, RoutedEventArgs e)
        {
            // Puts the map panel into the lsZoomingPan line state, passing the zero point.
            MapPanel1.SetLineStat(eLineStat.lsZoomingPan, SynTIAFrmUnit.ZeroPt);
        }

        /// <summary>
        /// Switches the screen to the development chosen in the combo. The handler does nothing
        /// while the combo is being filled (FIsBoxLoading). It shows a wait cursor and raises
        /// FFocusedViewChanging during the switch.
        /// </summary>
        public void cboDevelopmentChange(object Sender, RoutedEventArgs e)
        {
            ComboBoxEditItem selectedItem = null;
            var string1st = string.Empty;
            int i;
            var tempCursor = Cursors.Arrow;

            if (FIsBoxLoading)
                return;

            tempCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            // The finally block resets FFocusedViewChanging, refreshes the GUI and restores the
            // previous cursor, even if the switch throws.
            FFocusedViewChanging = true;
            try
            {
                // Items are matched by their displayed text, not by tag; the tag then supplies the
                // development id.
                selectedItem = cboDevelopment.Items.Cast<ComboBoxEditItem>().FirstOrDefault(x => x.Content.ToString() == cboDevelopment.EditValue.ToString());
                if (selectedItem == null)
                    FCurDev.ID = 0;
                else
                    FCurDev.ID = Convert.ToInt64(selectedItem.Tag);

                string1st = cboDevelopment.EditValue.ToString();
                // When no item text matched, FCurDev.ID is 0 here, so the loop reselects whichever
                // item carries tag 0, if any.
                if (selectedItem != null)
                    FCurDev.ID = Convert.ToInt64(selectedItem.Tag);
                else
                    for (i = 0; i <= cboDevelopment.Items.Count - 1; i++)
                        if (FCurDev.ID == Convert.ToInt64(((ComboBoxEditItem)cboDevelopment.Items[i]).Tag))
                            cboDevelopment.EditValue = ((ComboBoxEditItem)cboDevelopment.Items[i]).Content;

                // The development is loaded by id. This runs with id 0 when nothing matched.
                DoSelectCurrentDevelopment(FCurDev.ID);
            }
            finally
            {
                FFocusedViewChanging = false;
                DoHandleScreenGUI();
                Mouse.OverrideCursor = tempCursor;
            }
        }

        /// <summary>
        /// Only a left-button press records the trip generation panel and the press point, in form
        /// coordinates, as the drag start.
        /// </summary>
        public void pnlTripGenMouseDown(object Sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                _dragElement = (FrameworkElement)Sender;
                _dragStart = e.GetPosition(this);
            }
        }

        /// <summary>
        /// Stores the trip generation output (trips, pass-by and adjustment values for in, out and
        /// total) as the development's manual figures. It then calculates pass-by volume,
        /// distributes route volume, hides the panel and repaints the map.
        /// </summary>
        public void SaveVolumeAjustmentsToSynchroMap(object Sender, EventArgs e)
        {
            var tempCursor = Cursors.Arrow;
            tempCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                dmTIA.InsManualTG(FCurDev.ID, _tripGenerationOutput.OutputModel.TripsIn, _tripGenerationOutput.OutputModel.TripsOut,
                    _tripGenerationOutput.OutputModel.TripsTotal, _tripGenerationOutput.OutputModel.PassByIn, _tripGenerationOutput.OutputModel.PassByOut,
                    _tripGenerationOutput.OutputModel.PassByTotal, _tripGenerationOutput.OutputModel.AdjustIn, _tripGenerationOutput.OutputModel.AdjustOut, _tripGenerationOutput.OutputModel.AdjustTotal);
                dmTIA.CalcPassByVolume(FCurDev.ID);
                DoDistributeRouteVolume();
                pnlTripGen.Visibility = Visibility.Hidden;
                DoPaintTIAMap();
            }
            finally
            {
                // The finally block restores the GUI state and cursor even if a calculation fails.
                DoHandleScreenGUI();
                Mouse.OverrideCursor = tempCursor;
            }
        }

        /// <summary>
        /// Each driveway cell edit is written to the store and the table is reloaded at once. This
        /// is skipped while a development loads, so filling the grid does not write rows back.
        /// </summary>
        public void dbgDrivewaysDBTableView1EditValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (FIsDevelopmentLoading)
                return;

            dmTIA.UpdateTblDriveway(((DataRowView)e.Row).Row);
            dmTIA.LoadTblDriveway();
        }

        /// <summary>
        /// Origin grid edits follow the same write-then-reload rule as the driveway grid.
        /// </summary>
        public void dbgOriginsDBTableView1EditValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (FIsDevelopmentLoading)
                return;

            dmTIA.UpdateTblOrigin(((DataRowView)e.Row).Row);
            dmTIA.LoadTblOrigin();
        }

        /// <summary>
        /// A plain Delete key (no modifiers) on the origins grid removes the selected origin after
        /// confirmation. Column 0 of the selected row is read as the origin id.
        /// </summary>
        public void dbgOriginsDBTableView1KeyUp(object Sender, KeyEventArgs e)
        {
            long intersectionID;
            long originID;
            if (FIsDevelopmentLoading)
                return;

            if (Keyboard.Modifiers == ModifierKeys.None && e.Key == Key.Delete)
            {
                if (((DataControlBase)dbgOriginsDBTableView1.Grid).SelectedItem == null)
                    return;
                originID = Convert.ToInt64(((DataRowView)((DataControlBase)dbgOriginsDBTableView1.Grid).SelectedItem)[0]);
                intersectionID = DoGetOriginNode(originID, FCurDev.ID);
                if (MessageBox.Show(@"Deleting Origin " + Convert.ToString(intersectionID) + @". Are you sure?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                    MessageBoxResult.Yes)
                {
                    // The list is touched only when it has entries. The node is removed from
                    // FOrigins, and the grid row is marked deleted through its DataRowView.
                    if (FOrigins.Len() > 0)
                        FOrigins.RemoveAt(FOrigins.IntegerValueListIndex((int)intersectionID));
                    ((DataRowView)((DataControlBase)dbgOriginsDBTableView1.Grid).SelectedItem).Delete();
                    DoPaintTIAMap();
                }
            }
        }

        /// <summary>
        /// Switches the panel to driveway mode: the driveways grid is configured and shown, the
        /// origins grid is collapsed, and the selection combo is rebuilt for driveway candidates.
        /// </summary>
        public void rdoDrivewaysClick(object Sender, RoutedEventArgs e)
        {
            DoPaintTIAMap();
            DoConfDevGrid(dbgDriveways);
            dbgOrigins.Visibility = Visibility.Collapsed;
            dbgDriveways.Visibility = Visibility.Visible;
            DoPaintTIAMap();
            SetupOriginsDrivewaysCombo();
        }

        /// <summary>
        /// This is the origin-mode twin of rdoDrivewaysClick, with the grids swapped.
        /// </summary>
        public void rdoOriginsClick(object Sender, RoutedEventArgs e)
        {
            DoPaintTIAMap();
            DoConfDevGrid(dbgOrigins);
            dbgOrigins.Visibility = Visibility.Visible;
            dbgDriveways.Visibility = Visibility.Collapsed;
            DoPaintTIAMap();
            SetupOriginsDrivewaysCombo();
        }

        /// <summary>
        /// Rebuilds the multi-select combo with candidate nodes that are neither an origin nor a
        /// driveway of the current development. _drivewaysOriginsComboSettingUp is raised while the
        /// items are replaced and lowered at the end.
        /// </summary>
        public void SetupOriginsDrivewaysCombo()
        {
            _drivewaysOriginsComboSettingUp = true;

            // Both dictionaries map node id to origin or driveway id. Dictionary.Add throws if the
            // same node appears twice in one table for this development.
            var existingOrigins = new Dictionary<int, int>();
            var existingDriveways = new Dictionary<int, int>();
            var checkedItems = new List<OriginDrivewayViewModel>();

            OriginsDrivewaysSelectCombo.Items.Clear();

            // The filter is a DataTable.Select expression, for example "DevID=3" for development
            // 3.
            var originRows = dmTIA.tblOrigin.Select("DevID=" + FCurDev.ID);
            foreach (var origin in originRows)
                existingOrigins.Add(Convert.ToInt32(origin["NodeId"]), Convert.ToInt32(origin["OriginID"]));
            var drivewayRows = dmTIA.tblDriveway.Select("DevID=" + FCurDev.ID);
            foreach (var driveway in drivewayRows)
                existingDriveways.Add(Convert.ToInt32(driveway["NodeId"]), Convert.ToInt32(driveway["DrivewayID"]));

            if (rdoDriveways.IsChecked == true)
            {
                OriginsDrivewaysSelectCombo.NullText = @"Select Driveways";
                // Candidates come from FPossibleDriveways; nodes the network cannot resolve (null)
                // are skipped.
                foreach (int nodeId in FPossibleDriveways)
                {
                    var intersection = Network.NetNode(nodeId);
                    if (intersection != null && !existingOrigins.ContainsKey((int)intersection.mNodeId) && !existingDriveways.ContainsKey((int)intersection.mNodeId))
                        OriginsDrivewaysSelectCombo.Items.Add(new OriginDrivewayViewModel() { NodeID = intersection.mNodeId, Name = $@"Node {intersection.mNodeId}" });
                }
            }
            else
            {
                OriginsDrivewaysSelectCombo.NullText = @"Select Origins";
                // In origin mode, candidates come from FPossibleOrigins and are filtered the same
                // way.
                foreach (int nodeId in FPossibleOrigins)
                {
                    var intersection = Network.NetNode(nodeId);
                    if (intersection != null && !existingDriveways.ContainsKey((int)intersection.mNodeId) && !existingOrigins.ContainsKey((int)intersection.mNodeId))
                        OriginsDrivewaysSelectCombo.Items.Add(new OriginDrivewayViewModel() { NodeID = intersection.mNodeId, Name = $@"Node {intersection.mNodeId}" });
                }
            }

            // checkedItems is never filled, so the combo starts with nothing checked.
            OriginsDrivewaysSelectCombo.EditValue = checkedItems;
            _drivewaysOriginsComboSettingUp = false;
        }

        /// <summary>
        /// Closes the origin and driveway panel. Both radios are unchecked and the map is
        /// repainted. If the lists differ from the FTmpOrigins and FTmpDriveways snapshots, the
        /// development's routing is deleted and routes and distribution are recalculated. The user
        /// is then warned if either list is empty.
        /// </summary>
        public void spdOriginCloseClick(object Sender, RoutedEventArgs e)
        {
            int i;
            int node;
            var tempCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                rdoOrigins.IsChecked = false;
                rdoDriveways.IsChecked = false;
                pnlOrigin.Visibility = Visibility.Hidden;
                DoPaintTIAMap();
                var modified = false;
                // Different counts already mean the lists were modified.
                if (FOrigins.Len() != FTmpOrigins.Len() || FDriveways.Len() != FTmpDriveways.Len())
                    modified = true;
                if (!modified)
                {
                    // With equal counts, any current node missing from the snapshot means a
                    // change. Example: snapshot {10, 12} and current {10, 14} have the same count,
                    // but 14 is not in the snapshot, so modified is set.
                    i = 0;
                    while (i <= FOrigins.Len() - 1)
                    {
                        node = FOrigins.GetListIntegerValue(i);
                        if (FTmpOrigins.IntegerValueListIndex(node) < 0)
                            modified = true;
                        i = i + 1;
                    }

                    i = 0;
                    while (i <= FDriveways.Len() - 1)
                    {
                        node = FDriveways.GetListIntegerValue(i);
                        if (FTmpDriveways.IntegerValueListIndex(node) < 0)
                            modified = true;
                        i = i + 1;
                    }
                }

                if (modified)
                {
                    // Old routing is deleted first. Routes are then recalculated before
                    // distribution.
                    dmTIA.DelRouting(FCurDev.ID);
                    DoCalcRoutes();
                    DoCalculateDistribution();
                }

                // The warnings only inform the user; the panel is already closed either way.
                if (FOrigins.Count <= 0)
                    MessageBox.Show(
                        @"No origins have been defined for this TIA.  Please define at least one origin prior to proceeding.");
                if (FDriveways.Count <= 0)
                    MessageBox.Show(
                        @"No driveways have been defined for this TIA.  Please define at least one driveway prior to proceeding.");
            }
            finally
            {
                DoHandleScreenGUI();
                Mouse.OverrideCursor = tempCursor;
            }
        }

        /// <summary>
        /// Deletes the origins or driveways selected in the visible grid. One row gets its own
        /// confirmation. Several rows get a single prompt and are then deleted without further
        /// prompts. Declining clears the selection. The combo is rebuilt at the end so freed nodes
        /// appear again as candidates.
        /// </summary>
        public void spdOriginDeleteClick(object Sender, RoutedEventArgs e)
        {
            string message;
            if (NetworkUnitUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            if (rdoOrigins.IsChecked == true)
            {
                var selectedRows = ((GridControl)dbgOrigins).SelectedItems.Cast<DataRowView>().ToList();
                // FOriginSelect holds the selection count only during this block and is reset to 0
                // afterwards.
                FOriginSelect = selectedRows.Count;
                if (FOriginSelect == 1)
                {
                    DeleteOrigin(selectedRows[0].Row, true);
                    DoPaintTIAMap();
                }
                else if (FOriginSelect > 1)
                {
                    // The prompt wording depends on IsAllOriginsDrivewaysSelected.
                    if (IsAllOriginsDrivewaysSelected)
                        message = @"Deleting all Origins. Are you sure?";
                    else
                        message = @"Deleting multiple Origins. Are you sure?";
                    if (MessageBox.Show(message, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) ==
                        MessageBoxResult.Yes)
                    {
                        // Rows are passed with displayConfirmation false because the user already
                        // confirmed the whole batch.
                        for (var i = 0; i <= selectedRows.Count - 1; i++)
                            DeleteOrigin(selectedRows[i].Row, false);
                    }
                    else
                    {
                        dbgOrigins.SelectedItems.Clear();
                    }

                    DoPaintTIAMap();
                }
                else
                {
                    MessageBox.Show(@"Please select at least one origin to delete.", @"Error", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }

                FOriginSelect = 0;
            }

            // The driveway branch mirrors the origin branch with its own count field,
            // FDrivewaySelect.
            if (rdoDriveways.IsChecked == true)
            {
                var selectedRows = ((GridControl)dbgDriveways).SelectedItems.Cast<DataRowView>().ToList();
                FDrivewaySelect = selectedRows.Count;
                if (FDrivewaySelect == 1)
                {
                    DeleteDriveway(selectedRows[0].Row, true);
                    DoPaintTIAMap();
                }
                else if (FDrivewaySelect > 1)
                {
                    if (IsAllOriginsDrivewaysSelected)
                        message = @"Deleting all Driveways. Are you sure?";
                    else
                        message = @"Deleting multiple Driveways. Are you sure?";
                    if (MessageBox.Show(message, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) ==
                        MessageBoxResult.Yes)
                    {
                        for (var i = 0; i <= selectedRows.Count - 1; i++)
                            DeleteDriveway(selectedRows[i].Row, false);
                    }
                    else
                    {
                        dbgDriveways.SelectedItems.Clear();
                    }

                    DoPaintTIAMap();
                }
                else
                {
                    MessageBox.Show(@"Please select at least one driveway to delete.", @"Error", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }

                FDrivewaySelect = 0;
            }

            SetupOriginsDrivewaysCombo();
        }

        /// <summary>
        /// Removes one origin row. The node id is resolved from the row's OriginID so the node can
        /// be taken out of FOrigins. The row is then removed from tblOrigin. With
        /// displayConfirmation false no prompt appears. A declined prompt clears the grid
        /// selection.
        /// </summary>
        public void DeleteOrigin(DataRow gridOriginRow, bool displayConfirmation)
        {
            var intersectionId = DoGetOriginNode(Convert.ToInt64(gridOriginRow["OriginID"]), FCurDev.ID);
            var message = "Deleting Origin " + Convert.ToString(gridOriginRow["OriginID"]) + " (Node: " +
                          Convert.ToString(intersectionId) + ").  Are you sure?";
            if (!displayConfirmation || MessageBox.Show(message, "Confirmation", MessageBoxButton.YesNo,
                    MessageBoxImage.Asterisk) ==
                MessageBoxResult.Yes)
            {
                // The list lookup uses the node id; the guard only skips an empty list.
                if (FOrigins.Len() > 0)
                    FOrigins.RemoveAt(FOrigins.IntegerValueListIndex((int)intersectionId));
                dmTIA.tblOrigin.Rows.Remove(gridOriginRow);
            }
            else
            {
                ((GridControl)dbgOrigins).SelectedItems.Clear();
            }
        }

        /// <summary>
        /// This is the driveway counterpart of DeleteOrigin: the node id comes from the row's
        /// DrivewayID, and the row leaves tblDriveway.
        /// </summary>
        public void DeleteDriveway(DataRow gridDrivewayRow, bool displayConfirmation)
        {
            var intersectionId = DoGetDrivewayNode(Convert.ToInt64(gridDrivewayRow["DrivewayID"]), FCurDev.ID);
            var message = "Deleting Driveway " + Convert.ToString(gridDrivewayRow["DrivewayID"]) + " (Node: " +
                          Convert.ToString(intersectionId) + ").  Are you sure?";
            if (!displayConfirmation || MessageBox.Show(message, "Confirmation", MessageBoxButton.YesNo,
                    MessageBoxImage.Asterisk) ==
                MessageBoxResult.Yes)
            {
                if (FDriveways.Len() > 0)
                    FDriveways.RemoveAt(FDriveways.IntegerValueListIndex((int)intersectionId));
                dmTIA.tblDriveway.Rows.Remove(gridDrivewayRow);
            }
            else
            {
                ((GridControl)dbgDriveways).SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Recalculates routes and then distribution with a wait cursor. It then remembers the
        /// focused routing row's RouteID in FRtID and repaints the map.
        /// </summary>
        public void btnReCalcClick(object Sender, RoutedEventArgs e)
        {
            var tempCursor = Cursors.Arrow;
            if (NetworkUnitUnit.NotAllowedForLightMessage(true))
                return;

            tempCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            // Pumping pending UI messages lets the wait cursor appear before the long calculation
            // starts.
            AdditionalClasses.ApplicationExtensions.DoEvents(Application.Current);
            try
            {
                DoCalcRoutes();
                DoCalculateDistribution();
                var localFocusedRowData = (RowData)dbgRoutingDBTableView1.FocusedRowData;
                // FRtID changes only when the focused row exists; otherwise it keeps its previous
                // value.
                if (localFocusedRowData.Row != null)
                {
                    FRtID = Convert.ToInt64(((DataRowView)localFocusedRowData.Row)["RouteID"]);
                }

                DoPaintTIAMap();
            }
            finally
            {
                Mouse.OverrideCursor = tempCursor;
            }
        }

        /// <summary>
        /// Applies an edit action to a routing grid row. The row is saved, the routing table is
        /// reloaded, the row is found again by its RouteID key and passed to the action. The grid
        /// selection is then pointed at the new row's view, and group footers follow bOmitOrManual.
        /// Nothing happens while a development loads or when the demo check blocks it.
        /// </summary>
        public void DoHandleRoutingAction(DataRowView actionRow, Action<DataRow> action)
        {
            if (FIsDevelopmentLoading) return;
            if (NetworkUnitUnit.NotAllowedForDemoMessage()) return;

            DataRow modifiedRow = actionRow.Row;
            if (action != null)
            {
                // Saving the row and then finding it after the update because the table row
                // might have been replaced by the FillBy() and DataGridView.Column.DefaultValue
                //  weren't restored correctly when the table is refilled, which was crashing the app
                var routeId = modifiedRow["RouteID"];
                dmTIA.UpdateTblRouting(actionRow.Row);
               
                dmTIA.LoadTblRouting();
                // Rows.Find searches by the table's primary key, so RouteID must be that key. If
                // no row matches, the action receives null.
                modifiedRow = dmTIA.TblRouting.Table.Rows.Find(routeId);
                action(modifiedRow);
            }

            // restore selection to new row
            if (dbgRouting.SelectedItem != null)
            {
                // The grid selection is matched by DataRow reference, so it lands on the reloaded
                // row and not on the stale one.
                var newSelectedRow = dmTIA.TblRouting.Cast<DataRowView>().FirstOrDefault(x => x.Row == modifiedRow);
                dbgRouting.SelectedItem = newSelectedRow;
            }

            // Group footers are shown only when bOmitOrManual is set.
            if (bOmitOrManual)
            {
                dbgRoutingDBTableView1.ShowGroupFooters = true;
            }
            else
            {
                dbgRoutingDBTableView1.ShowGroupFooters = false;
            }
        }
    }
}
