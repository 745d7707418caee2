// The TIA window's own helpers and the handlers that its generated Connect wires (TfrmTIA). The program's seven
// pieces call them. Where the older SynTIAFrm family (on the static dmTIA module and the old TCNode/linecalc6 names)
// holds a body, it stands here on the program's names (DatabaseTIA, CoreNode, the Direct2D map panel):
// ToggleOriginDriveway, the zoom buttons, cboDevelopmentChange, SaveVolumeAjustmentsToSynchroMap, the grid edit/key
// handlers, rdoOrigins/DrivewaysClick, SetupOriginsDrivewaysCombo (clsTIA/TfrmTIA.xaml.cs); the grids'
// DataSourceRefresh handlers, GetTripDistPassBy/Inbound/Outbound, the origins-and-driveways selection handlers,
// InfoImageMouseUp (TrafficInformation/SynTIAFrm.xaml.cs); DoCreateRoute, DoFindAdjacentNodes, DoSaveManualRoute,
// DoUpdateVolumes (SynTIA/.../frmTIA.xaml.cs); DoBuildRouteMap, DoCalcRoutes, DoClearRoutePath
// (SynchroStudio/TIA/TfrmTIA.cs). The rest follows the callers and the delegates of the converted code
// (Synchro/ViewModels/TfrmTIA.xaml.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Microsoft.Data.Sqlite;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynTIAFrm;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using TIntegerValuesList = SynchroStudioCore.Common.SupportClasses.TIntegerValuesList;
using WorldInfo = SynchroStudio.Common.SupportClasses.WorldInfo;

namespace SynchroStudio.Synchro.Views.TIA
{
    public partial class TfrmTIA
    {
        /// <summary>
        /// Default false. UpdateOriginsDrivewaysSelectionProperties sets it true only when the
        /// visible origins or driveways grid has rows and every one of them is selected.
        /// </summary>
        public static readonly DependencyProperty IsAllOriginsDrivewaysSelectedProperty =
            DependencyProperty.Register(nameof(IsAllOriginsDrivewaysSelected), typeof(bool), typeof(TfrmTIA), new PropertyMetadata(false));

        /// <summary>
        /// Default true, which fits the empty selection a grid has before it first reports one.
        /// </summary>
        public static readonly DependencyProperty IsNoOriginDrivewaySelectedProperty =
            DependencyProperty.Register(nameof(IsNoOriginDrivewaySelected), typeof(bool), typeof(TfrmTIA), new PropertyMetadata(true));

        /// <summary>
        /// Each use goes through the session, so it always reaches the TIA module of the project
        /// model that is current at that moment.
        /// </summary>
        private static TdmTIA DmTIA => SynchroDesktopSession.ProjectModel.DatabaseTIA;

        #region Screen state

        // The panel of each step, by the name DoClosePanels keeps open.
        private IEnumerable<(string Name, FrameworkElement Panel)> StepPanels()
        {
            // These names are the keys that DoClosePanels compares with. "Routing" also keeps
            // pnlManual open, so a renamed step must be renamed in both places.
            yield return ("TG", pnlTripGen);
            yield return ("OD", pnlOrigin);
            yield return ("Routing", pnlRouting);
            yield return ("TripDist", pnlTripDist);
            yield return ("TripAssn", pnlTripAssn);
            yield return ("Dev", pnlManageDevelopments);
        }

        /// <summary>Hides every step's panel but the one named.</summary>
        private void DoClosePanels(string aKeep)
        {
            // An empty or unknown name matches no step, so every panel is hidden.
            // DoSelectCurrentDevelopment relies on this. Panels that are still null are skipped.
            foreach (var (name, panel) in StepPanels())
            {
                if (panel != null && name != aKeep)
                    panel.Visibility = Visibility.Hidden;
            }
            // The manual-route panel goes with the routing step. It stays visible only when
            // "Routing" is the panel kept.
            if (aKeep != "Routing" && pnlManual != null)
                pnlManual.Visibility = Visibility.Hidden;
        }

        // Why a step cannot be opened now (empty when it can): a development must be chosen, and the routing,
        // distribution and assignment steps need its origins and driveways; nothing opens while a manual route is drawn.
        private string StepBlockedReason(ExtendedButton aButton)
        {
            // The checks run in this order. An unfinished manual route blocks every button, the
            // Developments button too. That button is otherwise always allowed. Every other step
            // needs a development with an ID above 0. Example: with a development chosen, two
            // origins and no driveway, trip generation and origins stay open, but routing,
            // distribution and assignment are blocked with the origin-and-driveway message.
            if (FManualRouting)
                return "Please finish or close the manual route first.";
            if (aButton == dxDevelopments)
                return string.Empty;
            if (FCurDev.ID <= 0)
                return "Please create or select a development first.";
            if ((aButton == dxRoutingBarButton || aButton == dxVolDistBarButton || aButton == dxTripAssignBarButton)
                && (FOrigins.Count == 0 || FDriveways.Count == 0))
                return "Please define at least one origin and one driveway first.";
            return string.Empty;
        }

        /// <summary>May the step's button be pressed now? Tells the user why not.</summary>
        private bool IsStepButtonPressAllowed(ExtendedButton aButton)
        {
            // An empty reason means the step may open.
            string reason = StepBlockedReason(aButton);
            if (reason.Length == 0)
                return true;
            MessageBox.Show(reason, "TIA", MessageBoxButton.OK, MessageBoxImage.Information);
            return false;
        }

        /// <summary>The step buttons enabled as the data allows, the open step's button shown selected.</summary>
        private void DoHandleScreenGUI()
        {
            // Each button is paired with the panel it opens, so the button can be shown selected
            // when that panel is visible.
            var buttons = new[]
            {
                (dxDevelopments, (FrameworkElement)pnlManageDevelopments), (dxTGBarBtn, pnlTripGen), (dxODBarButton, pnlOrigin),
                (dxRoutingBarButton, pnlRouting), (dxVolDistBarButton, pnlTripDist), (dxTripAssignBarButton, pnlTripAssn)
            };
            foreach (var (button, panel) in buttons)
            {
                if (button == null)
                    continue;
                // Uses the same rule as IsStepButtonPressAllowed, but without the message. A
                // disabled button and a refused press therefore always agree.
                button.IsEnabled = StepBlockedReason(button).Length == 0;
                // A panel that is hidden or not yet created leaves its button unselected.
                button.Selected = panel != null && panel.Visibility == Visibility.Visible;
            }
            // Locked while a manual route is drawn, so the development cannot change under the
            // route being built.
            if (cboDevelopment != null)
                cboDevelopment.IsEnabled = !FManualRouting;
        }

        private void DoUpdateCaption(string aDevelopment)
        {
            // Example: a development named "Mall" gives "Traffic Impact Analysis - Mall". An empty
            // or null name gives the bare title.
            Title = string.IsNullOrEmpty(aDevelopment) ? "Traffic Impact Analysis" : "Traffic Impact Analysis - " + aDevelopment;
        }

        /// <summary>The map's colours and whether node numbers show, kept for the next session.</summary>
        private void DoSaveDefaults()
        {
            // CreateSubKey opens the key, or creates it when missing. If the outer key comes back
            // null, the ?. makes key null and nothing is written. Colours are stored as the
            // integers ColorToInt gives.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_TIA_COLORS))
            {
                if (key == null)
                    return;
                key.SetValue("Origin", FOriginColor.ColorToInt());
                key.SetValue("Driveway", FDrivewayColor.ColorToInt());
                key.SetValue("Route", FRouteColor.ColorToInt());
                key.SetValue("Highlight", FHighlightColor.ColorToInt());
                key.SetValue("Active", FActiveColor.ColorToInt());
                key.SetValue("Inactive", FInactiveColor.ColorToInt());
                // bool.ToString stores the text "True" or "False", not a number.
                key.SetValue("ShowNode", FShowNode.ToString());
            }
        }

        public void TimerWarningMessageTimer(object Sender, EventArgs e)
        {
            // The handler switches its own timer off, so each start of the timer gives exactly one
            // tick.
            TimerWarningMessage.IsEnabled = false;
        }

        #endregion

        #region Developments

        /// <summary>The TIA's developments in the combo box; the current one kept when it still exists, else the first.</summary>
        private void DoPopulateDevelopmentList()
        {
            // The development table is reloaded first, so the combo lists the rows as they are in
            // the database now.
            DmTIA.DatabaseTIADev.LoadTblDev();
            cboDevelopment.Items.Clear();
            ComboBoxEditItem current = null;
            foreach (DataRowView row in DmTIA.DatabaseTIADev.TblDev)
            {
                var item = new ComboBoxEditItem { Content = Convert.ToString(row["Name"]), Tag = Convert.ToInt64(row["DevID"]) };
                cboDevelopment.Items.Add(item);
                // The first item is taken at once. After that, only an item whose DevID equals
                // FCurDev.ID replaces it. Example: developments 3, 5 and 8 with FCurDev.ID 5
                // select 5. With FCurDev.ID 9, which no longer exists, they fall back to 3.
                if (current == null || (long)item.Tag == FCurDev.ID)
                    current = item;
            }
            // With no developments the ID becomes 0. StepBlockedReason treats 0 as no development
            // chosen.
            FCurDev.ID = current == null ? 0 : (long)current.Tag;
            // The combo holds the name, not the id. cboDevelopmentChange finds the item again by
            // this text and takes the first item with that name.
            cboDevelopment.EditValue = current?.Content;
        }

        /// <summary>The development's record (TIADev) into FCurDev.</summary>
        private void DoGetDevData(long aDevID)
        {
            // Searches the rows already loaded into TblDev, so LoadTblDev must have run before
            // this. When no row has aDevID, FCurDev keeps every value it had.
            foreach (DataRowView row in DmTIA.DatabaseTIADev.TblDev)
            {
                if (Convert.ToInt64(row["DevID"]) != aDevID)
                    continue;
                FCurDev.ID = aDevID;
                FCurDev.TIA_ID = Convert.ToInt64(row["TIA_ID"]);
                FCurDev.Name = Convert.ToString(row["Name"]);
                FCurDev.Desc = Convert.ToString(row["Desc"]);
                FCurDev.Owner = Convert.ToString(row["Owner"]);
                FCurDev.Designer = Convert.ToString(row["Designer"]);
                FCurDev.Engineer = Convert.ToString(row["Engineer"]);
                FCurDev.Builder = Convert.ToString(row["Builder"]);
                FCurDev.Analyst = Convert.ToString(row["Analyst"]);
                // Only x and y are read from the row; z keeps its default.
                FCurDev.P1 = new PointInfo { x = Convert.ToInt32(row["P1_X"]), y = Convert.ToInt32(row["P1_Y"]) };
                FCurDev.P2 = new PointInfo { x = Convert.ToInt32(row["P2_X"]), y = Convert.ToInt32(row["P2_Y"]) };
                FCurDev.Include = Convert.ToBoolean(row["Include"]);
                FCurDev.RouteTime = Convert.ToBoolean(row["RouteTime"]);
                FCurDev.TGFileName = Convert.ToString(row["TGFileName"]);
                FCurDev.PassBy = Convert.ToBoolean(row["TIAData_PassBy"]);
                return;
            }
        }

        /// <summary>The development's entered trip generation (TIATripGen) into the trip-generation output.</summary>
        private void DoPopulateManualTripGenerationData()
        {
            // The command object is shared and reused, so the parameters from its last run are
            // removed before new ones are added.
            DmTIA.qryGetManualTG.Parameters.Clear();
            DmTIA.qryGetManualTG.Parameters.AddWithValue("@pID", FCurDev.ID);
            DmTIA.qryGetManualTG.Parameters.AddWithValue("@pTIA_ID", DmTIA.TIAID);
            using (SqliteDataReader reader = DmTIA.qryGetManualTG.ExecuteReader())
            {
                // When the development has no entered trip generation, all three manual values are
                // reset to 0 rather than left from the previous development.
                if (!reader.Read())
                {
                    _tripGenerationOutput.OutputModel.TripsInManual = 0;
                    _tripGenerationOutput.OutputModel.TripsOutManual = 0;
                    _tripGenerationOutput.OutputModel.PassByInManual = 0;
                    return;
                }
                _tripGenerationOutput.OutputModel.TripsInManual = Convert.ToInt32(reader["InputEnterVol"]);
                _tripGenerationOutput.OutputModel.TripsOutManual = Convert.ToInt32(reader["InputExitVol"]);
                _tripGenerationOutput.OutputModel.PassByInManual = Convert.ToInt32(reader["PassByEnter"]);
            }
        }

        // Everything that hangs on the current development, read again.
        private void DoSelectCurrentDevelopment(long aDevID)
        {
            // While this flag is set, the grid edit and delete handlers return at once, so filling
            // the grids during the reload writes nothing back.
            FIsDevelopmentLoading = true;
            try
            {
                DoClosePanels(string.Empty);
                // FCurDev is read first, because the queries below take their development id and
                // name from it. FRtID is set to 0 so that the map does not draw a route of the
                // previous development.
                DoGetDevData(aDevID);
                DoPopulateManualTripGenerationData();
                DoBuildOriginList();
                DoBuildDrivewayList();
                DoSetTableFilters(aDevID);
                DoUpdateCaption(FCurDev.Name);
                FRtID = 0;
            }
            finally
            {
                // Done in finally, so the flag is cleared and the map repainted even when one of
                // the loading steps throws.
                FIsDevelopmentLoading = false;
                DoPaintTIAMap();
            }
        }

        public void cboDevelopmentChange(object Sender, RoutedEventArgs e)
        {
            // Changes made while the box is being filled (FIsBoxLoading), or a cleared box, load
            // nothing.
            if (FIsBoxLoading || cboDevelopment.EditValue == null)
                return;
            // The cursor that was in place before is kept here and restored in finally, which also
            // covers a failing load.
            Cursor tempCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            FFocusedViewChanging = true;
            try
            {
                // The item is found by its shown name. If no item has that name, the ID becomes 0
                // and the development is treated as none.
                ComboBoxEditItem selectedItem = cboDevelopment.Items.OfType<ComboBoxEditItem>()
                    .FirstOrDefault(x => Convert.ToString(x.Content) == cboDevelopment.EditValue.ToString());
                FCurDev.ID = selectedItem == null ? 0 : Convert.ToInt64(selectedItem.Tag);
                DoSelectCurrentDevelopment(FCurDev.ID);
            }
            finally
            {
                FFocusedViewChanging = false;
                DoHandleScreenGUI();
                Mouse.OverrideCursor = tempCursor;
            }
        }

        public void SaveVolumeAjustmentsToSynchroMap(object Sender, EventArgs e)
        {
            Cursor tempCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Stores the trip-generation output's entered, generated, pass-by and adjusted in,
                // out and total values for the development. The steps after it depend on these
                // values, so they must come next: compute the pass-by volume, reassign the trips
                // to routes, close the panel and repaint.
                DmTIA.InsManualTG(FCurDev.ID, _tripGenerationOutput.OutputModel.TripsIn, _tripGenerationOutput.OutputModel.TripsOut,
                    _tripGenerationOutput.OutputModel.TripsTotal, _tripGenerationOutput.OutputModel.PassByIn, _tripGenerationOutput.OutputModel.PassByOut,
                    _tripGenerationOutput.OutputModel.PassByTotal, _tripGenerationOutput.OutputModel.AdjustIn, _tripGenerationOutput.OutputModel.AdjustOut, _tripGenerationOutput.OutputModel.AdjustTotal);
                DmTIA.CalcPassByVolume(FCurDev.ID);
                DoDistributeRouteVolume();
                pnlTripGen.Visibility = Visibility.Hidden;
                DoPaintTIAMap();
            }
            finally
            {
                DoHandleScreenGUI();
                Mouse.OverrideCursor = tempCursor;
            }
        }

        #endregion

        #region Grids

        // The development's rows only, in each of the module's views.
        private static string DevFilter(long aDevID)
        {
            // A DataView RowFilter expression. Example: development 4 of TIA 2 gives "DevID = 4
            // AND TIA_ID = 2".
            return "DevID = " + aDevID + " AND TIA_ID = " + DmTIA.TIAID;
        }

        /// <summary>Reads the TIA tables and shows in each grid the development's rows only.</summary>
        private void DoSetTableFilters(long aDevID)
        {
            // All five tables are reloaded and the development's distribution and assignment
            // queries are run before the filters are set, so each view filters rows that are
            // current.
            DmTIA.LoadTblOrigin();
            DmTIA.LoadTblDriveway();
            DmTIA.LoadTblRouting();
            DmTIA.LoadTblPBDist();
            DmTIA.LoadTblPBAssn();
            DmTIA.GetTripDistInbound(aDevID);
            DmTIA.GetTripDistOutbound(aDevID);
            DmTIA.GetTripAssnInbound(aDevID);
            DmTIA.GetTripAssnOutbound(aDevID);
            foreach (DataView view in new[] { DmTIA.TblOrigin, DmTIA.TblDriveway, DmTIA.TblRouting, DmTIA.TblPBDist, DmTIA.TblPBAssn })
            {
                view.RowFilter = DevFilter(aDevID);
            }
        }

        /// <summary>The grid shows the current development's rows, none selected.</summary>
        private void DoConfDevGrid(GridControl aGrid)
        {
            // Only a DataView whose table has both DevID and TIA_ID is filtered. Any other items
            // source keeps all its rows, but its selection is still cleared.
            if (aGrid.ItemsSource is DataView view && view.Table.Columns.Contains("DevID") && view.Table.Columns.Contains("TIA_ID"))
            {
                view.RowFilter = DevFilter(FCurDev.ID);
            }
            aGrid.SelectedItems.Clear();
        }

        /// <summary>The view's rows read again (its DataSourceRefresh handler loads them).</summary>
        private void DoRefreshGrid(TableView aView)
        {
            // The refresh runs asynchronously. The view's DataSourceRefresh handler below reloads
            // the backing table.
            aView.RefreshDataSourceAsync();
        }

        /// <summary>The grid's last visible column takes the width that the others leave.</summary>
        private void DoAlignDBG(GridControl aGrid)
        {
            // Example: a grid 500 wide whose visible columns are 100, 150 and 80 wide sets the
            // last one to 500 − 24 − 250 = 226. The result never goes below 20.
            var visible = aGrid.Columns.Where(c => c.Visible).ToList();
            // Nothing happens when no column is visible or the grid has not yet been given a
            // width.
            if (visible.Count == 0 || aGrid.ActualWidth <= 0)
                return;
            double others = visible.Take(visible.Count - 1).Sum(c => c.Width);
            visible[visible.Count - 1].Width = Math.Max(20, aGrid.ActualWidth - 24 - others);
        }

        /// <summary>
        /// After the origins table is reloaded, the "all selected" and "none selected" properties
        /// are worked out again, since the rows may have changed.
        /// </summary>
        void dbgOriginsDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            DmTIA.LoadTblOrigin();
            UpdateOriginsDrivewaysSelectionProperties();
        }

        void dbgDrivewaysDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            DmTIA.LoadTblDriveway();
            UpdateOriginsDrivewaysSelectionProperties();
        }

        void dbgRoutingDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            DmTIA.LoadTblRouting();
        }

        void dbgPassByAssnDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            DmTIA.LoadTblPBAssn();
        }

        /// <summary>
        /// Both distribution handlers also show or hide the error label for their percentage total,
        /// not just reload the rows.
        /// </summary>
        void vwTripDistInbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            GetTripDistInbound();
        }

        void vwTripDistOutbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            GetTripDistOutbound();
        }

        void dbgDevDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            DmTIA.DatabaseTIADev.LoadTblDev();
        }

        /// <summary>
        /// The assignment handlers rerun the development's query rather than reloading a table.
        /// </summary>
        void vwTripAssnInbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            DmTIA.GetTripAssnInbound(FCurDev.ID);
        }

        void vwTripAssnOutbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            DmTIA.GetTripAssnOutbound(FCurDev.ID);
        }

        void dbgPassByDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            GetTripDistPassBy();
        }

        // A column's percentages add up to 100 (the grids' total summaries).
        private static bool IsHundredPercent(GridControl aGrid, GridSummaryItem aSummary)
        {
            // A missing total counts as not 100. The tolerance is 0.005. Example: a total of
            // 99.996 counts as 100, while 99.99 shows the error.
            object total = aGrid.GetTotalSummaryValue(aSummary);
            return total != null && Math.Abs(Convert.ToDouble(total) - 100.0) < 0.005;
        }

        /// <summary>The pass-by distribution rows; the error shows when their percentages do not add up to 100.</summary>
        void GetTripDistPassBy()
        {
            DmTIA.LoadTblPBDist();
            // The table is reloaded before the summary is read, so the check uses the rows as they
            // now are.
            lblTripDistPassByPercTotalError.Visibility = IsHundredPercent(dbgPassBy, dbgPassByPercInOutSummary) ? Visibility.Hidden : Visibility.Visible;
        }

        void GetTripDistInbound()
        {
            DmTIA.GetTripDistInbound(FCurDev.ID);
            lblTripDistInboundPercTotalError.Visibility = IsHundredPercent(grdTripDistInbound, grdTripDistInboundTripPercSummary) ? Visibility.Hidden : Visibility.Visible;
        }

        void GetTripDistOutbound()
        {
            DmTIA.GetTripDistOutbound(FCurDev.ID);
            lblTripDistOutboundPercTotalError.Visibility = IsHundredPercent(grdTripDistOutbound, grdTripDistOutboundTripPercSummary) ? Visibility.Hidden : Visibility.Visible;
        }

        public void dbgDrivewaysDBTableView1EditValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Edits made while a development loads are ignored. Otherwise the grid's own filling
            // would be written back to the database.
            if (FIsDevelopmentLoading)
                return;
            // The edited row is written first and then the table is reloaded, so the grid shows
            // what the database now holds.
            DmTIA.UpdateTblDriveway(((DataRowView)e.Row).Row);
            DmTIA.LoadTblDriveway();
        }

        public void dbgOriginsDBTableView1EditValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (FIsDevelopmentLoading)
                return;
            DmTIA.UpdateTblOrigin(((DataRowView)e.Row).Row);
            DmTIA.LoadTblOrigin();
        }

        public void dbgOriginsDBTableView1KeyUp(object Sender, KeyEventArgs e)
        {
            // Only a Delete key pressed with no modifier acts here.
            if (FIsDevelopmentLoading || Keyboard.Modifiers != ModifierKeys.None || e.Key != Key.Delete)
                return;
            if (!(dbgOriginsDBTableView1.Grid.SelectedItem is DataRowView row))
                return;
            // The confirmation names the origin's node (from the origin id and development), not
            // the origin id.
            long intersectionID = DoGetOriginNode(Convert.ToInt64(row["OriginID"]), FCurDev.ID);
            if (MessageBox.Show("Deleting Origin " + Convert.ToString(intersectionID) + ". Are you sure?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // The node leaves FOrigins before the row is deleted and the map repainted, so its
            // circle is no longer drawn. A node that is not in the list is left alone.
            if (FOrigins.Len() > 0 && FOrigins.IntegerValueListIndex((int)intersectionID) >= 0)
                FOrigins.RemoveAt(FOrigins.IntegerValueListIndex((int)intersectionID));
            row.Delete();
            DoPaintTIAMap();
        }

        #endregion

        #region Origins and driveways

        private long DoGetOriginNode(long aOriginID, long aDevID) => DmTIA.GetOriginNodeID(aOriginID, aDevID);

        private long DoGetDrivewayNode(long aDrivewayID, long aDevID) => DmTIA.GetDrivewayNodeID(aDrivewayID, aDevID);

        // The nodes of the current development's origins or driveways.
        private void ReadNodes(SqliteCommand aQuery, TIntegerValuesList aList)
        {
            // The list is cleared and refilled from the query. Because AddIfNew is used, a node
            // named by two rows still appears only once. @pDID takes the development and @pID the
            // TIA.
            aList.Clear();
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue("@pDID", FCurDev.ID);
            aQuery.Parameters.AddWithValue("@pID", DmTIA.TIAID);
            using (SqliteDataReader reader = aQuery.ExecuteReader())
            {
                while (reader.Read())
                    aList.AddIfNew(Convert.ToInt32(reader["NodeID"]));
            }
        }

        private void DoBuildOriginList() => ReadNodes(DmTIA.qryOriginList, FOrigins);

        private void DoBuildDrivewayList() => ReadNodes(DmTIA.qryDrivewayList, FDriveways);

        /// <summary>The origins and driveways as they were when the panel opened (its close compares them).</summary>
        private void DoMakeTempDandOList()
        {
            FTmpOrigins.Assign(FOrigins);
            FTmpDriveways.Assign(FDriveways);
        }

        // Origins are the network's external nodes; driveways any node that is not an origin.
        private void FindPossibleOriginsAndDriveways()
        {
            FPossibleOrigins.Clear();
            FPossibleDriveways.Clear();
            // Node ids start at 1. The loop stops at mMaxNodeId or at the end of the nodes array,
            // whichever comes first, so a maximum id beyond the array never indexes outside it.
            for (int i = 1; i <= FNet.mMaxNodeId && i < FNet.nodes.Length; i++)
            {
                CoreNode node = FNet.nodes[i];
                if (node == null)
                    continue;
                // Any node that is neither an intersection nor a bend may be an origin.
                if (!node.IsIntersectionOrBend())
                    FPossibleOrigins.AddIfNew(node.mNodeId);
                // A node can be in both candidate lists. For example, an external node that is not
                // yet an origin is a possible origin and also a possible driveway.
                if (FOrigins.IntegerValueListIndex(node.mNodeId) < 0)
                    FPossibleDriveways.AddIfNew(node.mNodeId);
            }
        }

        public void SetupOriginsDrivewaysCombo()
        {
            // While this flag is set, OriginsDrivewaysEditValueChanged ignores the combo changes
            // made by this method, so rebuilding the combo adds and removes nothing.
            _drivewaysOriginsComboSettingUp = true;
            try
            {
                FindPossibleOriginsAndDriveways();
                // Nodes already used by the development as an origin or as a driveway are
                // collected together, so the combo offers neither. Rows are matched by DevID
                // alone.
                var taken = new HashSet<int>();
                foreach (DataRow row in DmTIA.tblOrigin.Select("DevID=" + FCurDev.ID))
                    taken.Add(Convert.ToInt32(row["NodeID"]));
                foreach (DataRow row in DmTIA.tblDriveway.Select("DevID=" + FCurDev.ID))
                    taken.Add(Convert.ToInt32(row["NodeID"]));

                OriginsDrivewaysSelectCombo.Items.Clear();
                // The driveways radio picks the driveway candidates; anything else picks the
                // origin candidates.
                foreach (int nodeId in rdoDriveways.IsChecked == true ? FPossibleDriveways : FPossibleOrigins)
                {
                    CoreNode intersection = Network.NetNode(nodeId);
                    if (intersection != null && !taken.Contains(intersection.mNodeId))
                        OriginsDrivewaysSelectCombo.Items.Add(new OriginDrivewayViewModel { NodeID = intersection.mNodeId, Name = $"Node {intersection.mNodeId}" });
                }
                // An empty selection, so the rebuilt combo starts with nothing checked.
                OriginsDrivewaysSelectCombo.EditValue = new List<OriginDrivewayViewModel>();
            }
            finally
            {
                _drivewaysOriginsComboSettingUp = false;
            }
        }

        void UpdateOriginsDrivewaysSelectionProperties()
        {
            // When neither radio is checked, the two properties keep their values.
            GridControl grid = rdoOrigins.IsChecked == true ? dbgOrigins : rdoDriveways.IsChecked == true ? dbgDriveways : null;
            if (grid == null)
                return;
            // Example: 3 visible rows with 3 selected give all = true and none = false. An empty
            // grid gives all = false and none = true.
            IsAllOriginsDrivewaysSelected = grid.VisibleRowCount > 0 && grid.SelectedItems.Count == grid.VisibleRowCount;
            IsNoOriginDrivewaySelected = grid.SelectedItems.Count == 0;
        }

        void OriginsDrivewaysUserSelectRow(object sender, CanSelectRowEventArgs e)
        {
            // Both handlers refuse the user's own clicks, so the selection changes only from code.
            e.CanSelectRow = false;
        }

        void OriginsDrivewaysUserUnselectRow(object sender, CanUnselectRowEventArgs e)
        {
            e.CanUnselectRow = false;
        }

        void OriginsDrivewaysSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            UpdateOriginsDrivewaysSelectionProperties();
        }

        void OriginsDrivewaysEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (_drivewaysOriginsComboSettingUp)
                return;
            // The combo's value is the list of nodes picked. Each picked node is toggled into or
            // out of the development through the same checks as a map click.
            if (e.NewValue is IEnumerable<object> selectedItems)
            {
                foreach (OriginDrivewayViewModel x in selectedItems.OfType<OriginDrivewayViewModel>().ToList())
                    ToggleOriginDriveway(Network.NetNode(x.NodeID));
            }
            // The combo is rebuilt afterwards, so nodes that became origins or driveways drop out
            // of it, and the map shows the change.
            SetupOriginsDrivewaysCombo();
            DoPaintTIAMap();
        }

        public void rdoDrivewaysClick(object Sender, RoutedEventArgs e)
        {
            // The grid is filtered before it is shown. The repaint comes after the switch because
            // the circle colours and the highlighted candidates depend on which radio is checked.
            DoConfDevGrid(dbgDriveways);
            dbgOrigins.Visibility = Visibility.Collapsed;
            dbgDriveways.Visibility = Visibility.Visible;
            DoPaintTIAMap();
            SetupOriginsDrivewaysCombo();
        }

        public void rdoOriginsClick(object Sender, RoutedEventArgs e)
        {
            DoConfDevGrid(dbgOrigins);
            dbgOrigins.Visibility = Visibility.Visible;
            dbgDriveways.Visibility = Visibility.Collapsed;
            DoPaintTIAMap();
            SetupOriginsDrivewaysCombo();
        }

        // The next free origin or driveway number of the development.
        private long NextID(SqliteCommand aQuery)
        {
            // A result that is null, DBNull or 0 gives 1; any other result is used as returned.
            // Example: a query result of 4 gives 4, and no result gives 1.
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue("@pDevID", FCurDev.ID);
            aQuery.Parameters.AddWithValue("@pTIA_ID", DmTIA.TIAID);
            object id = aQuery.ExecuteScalar();
            long result = id == null || id is DBNull ? 0 : Convert.ToInt64(id);
            return result == 0 ? 1 : result;
        }

        // The id of the development's origin or driveway at the node (0 when there is none).
        private long IdAtNode(DataTable aTable, string aIdColumn, int aNodeId)
        {
            // Takes the first row of the current development at the node; 0 when there is none.
            DataRow row = aTable.Select("DevID=" + FCurDev.ID + " AND NodeID=" + aNodeId).FirstOrDefault();
            return row == null ? 0 : Convert.ToInt64(row[aIdColumn]);
        }

        // The approach by which a driveway node meets the network (its first approach with a lane group).
        private static string DropDriveway(CoreNode aNode)
        {
            // Approach slots start at 1 and the labels at 0, hence app − 1. Example: when the
            // first approach with a lane group is in slot 2, the label at index 1 is returned.
            // With no such approach the result is "NA".
            for (int app = 1; app < aNode.mApproachs.Length; app++)
            {
                if (aNode.mApproachs[app] != null && aNode.mApproachs[app].lngrps.Any(lg => lg != null))
                    return CoreApproach.APPROACH_WORLD_POINT_LABELS[app - 1];
            }
            return "NA";
        }

        private void DeleteTIAInfo(SqliteCommand aQuery, string aIdParam, long aId)
        {
            // The query gets the origin or driveway id under the given parameter name, together
            // with the current development and TIA.
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue(aIdParam, aId);
            aQuery.Parameters.AddWithValue("@DevID", FCurDev.ID);
            aQuery.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
            aQuery.ExecuteNonQuery();
        }

        /// <summary>The node picked on the map or in the combo becomes an origin or driveway, or stops being one.</summary>
        private void ToggleOriginDriveway(CoreNode intersection)
        {
            // A null node, for example an id the network does not know, changes nothing.
            if (intersection == null)
                return;
            int nodeId = intersection.mNodeId;
            // In origins mode the checks run in this order: a driveway cannot become an origin;
            // the node must be a highlighted candidate; a node that is already an origin is
            // deleted after confirmation; any other node is added under the next origin id, named
            // like "Origin 3: " plus the intersection's name. The grid and the list are reread in
            // every case, even after a refusal.
            if (rdoOrigins.IsChecked == true)
            {
                if (FDriveways.IntegerValueListIndex(nodeId) >= 0)
                    MessageBox.Show("The node you selected is currently defined as a driveway for the current development and cannot be selected as an origin at this time.");
                else if (FPossibleOrigins.IntegerValueListIndex(nodeId) < 0)
                    MessageBox.Show("Please select one of the highlighted nodes.");
                else if (FOrigins.IntegerValueListIndex(nodeId) >= 0)
                {
                    long originId = IdAtNode(DmTIA.tblOrigin, "OriginID", nodeId);
                    if (MessageBox.Show("Deleting Origin " + originId + " (Node: " + nodeId + ").  Are you sure?", "Confirmation",
                            MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        // The node leaves the in-memory list before its database rows are deleted.
                        // It is removed only when the user answers Yes.
                        FOrigins.RemoveAt(FOrigins.IntegerValueListIndex(nodeId));
                        DeleteTIAInfo(DmTIA.qryDeleteOriginTIAInfo, "@OriginID", originId);
                    }
                }
                else
                {
                    long originId = NextID(DmTIA.qryGetNextOriginID);
                    DmTIA.DoAddOrigin(originId, FCurDev.ID, nodeId, "Origin " + originId + ": " + CoreNode.GetIntersectionName(intersection), 0);
                }
                DoRefreshGrid(dbgOriginsDBTableView1);
                DoBuildOriginList();
                return;
            }
            // When neither radio is checked, the click is ignored.
            if (rdoDriveways.IsChecked != true)
                return;
            // Driveways follow the same order as origins, but a refusal returns at once, so the
            // grid and the list are not reread.
            if (FOrigins.IntegerValueListIndex(nodeId) >= 0)
            {
                MessageBox.Show("The node you selected is currently defined as an origin for the current development and cannot be selected as a driveway at this time.");
                return;
            }
            if (FPossibleDriveways.IntegerValueListIndex(nodeId) < 0)
            {
                MessageBox.Show("Please select one of the highlighted nodes.");
                return;
            }
            if (FDriveways.IntegerValueListIndex(nodeId) >= 0)
            {
                long drivewayId = IdAtNode(DmTIA.tblDriveway, "DrivewayID", nodeId);
                if (MessageBox.Show("Deleting Driveway " + drivewayId + " (Node: " + nodeId + ").  Are you sure?", "Confirmation",
                        MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    FDriveways.RemoveAt(FDriveways.IntegerValueListIndex(nodeId));
                    DeleteTIAInfo(DmTIA.qryDeleteDrivewayTIAInfo, "@DrivewayID", drivewayId);
                }
            }
            else
            {
                long drivewayId = NextID(DmTIA.qryGetNextDrivewayID);
                // The driveway records, through DropDriveway, the label of the approach by which
                // its node meets the network.
                DmTIA.DoAddDriveway(drivewayId, FCurDev.ID, nodeId, "Driveway " + drivewayId + ": " + CoreNode.GetIntersectionName(intersection), DropDriveway(intersection));
            }
            DoRefreshGrid(dbgDrivewaysDBTableView1);
            DoBuildDrivewayList();
        }

        #endregion

        #region Map

        public void ZoomAllClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomAll();
            DoPaintTIAMap();
        }

        public void ZoomScaleClick(object Sender, RoutedEventArgs e)
        {
            string unit = FNet.mIsMetric ? "Meters" : "Feet";
            // The panel's scale times 25 is shown as feet, or meters, per inch. The input is read
            // as a whole number within 50..12000 feet, or 150..36000 meters, and divided by 25 in
            // integer arithmetic. Example: 1010 feet per inch zooms to 40. Cancelling leaves the
            // map as it was.
            string val = (MapPanel1.GetScle() * 25).ToString();
            if (!this.InputQuery("Synchro Studio", "Scale Map.  Enter Number of " + unit + " per Inch", ref val))
                return;
            int dValue = GrapHelpUnitUnit.GetLong(val, 0, FNet.mIsMetric ? 150 : 50, FNet.mIsMetric ? 36000 : 12000, out _);
            MapPanel1.DoZoomScale(dValue / 25);
            DoPaintTIAMap();
        }

        public void ZoomWinClick(object Sender, RoutedEventArgs e)
        {
            // Puts the map panel into its first zoom-box state; the panel itself handles the box
            // drawn with the mouse.
            MapPanel1.SetLineStat(eLineStat.lsZoomBox1, SynTIAFrmModel.ZeroPt);
        }

        /// <summary>
        /// Every zoom the panel performs ends with the TIA overlay painted again.
        /// </summary>
        public void MapPanel1ZoomMap(object Sender, PointInfo pt, int scle)
        {
            DoPaintTIAMap();
        }

        public void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes that arrive before the window has finished loading do not paint.
            if (IsLoaded)
                DoPaintTIAMap();
        }

        // A step's panel is dragged by its header (PanelHeaderMouseDown keeps the panel and where the drag started).
        public void Window_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The panel moves by how far the mouse went since the last move, and the start point
            // is then moved along. Example: going from (100, 50) to (110, 45) adds 10 to the left
            // margin and −5 to the top. The right and bottom margins are kept.
            if (_dragElement == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Point now = e.GetPosition(this);
            Thickness m = _dragElement.Margin;
            _dragElement.Margin = new Thickness(m.Left + now.X - _dragStart.X, m.Top + now.Y - _dragStart.Y, m.Right, m.Bottom);
            _dragStart = now;
        }

        public void Window_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing any mouse button ends a drag.
            _dragElement = null;
        }

        void InfoImageMouseUp(object sender, MouseButtonEventArgs e)
        {
            InfoOverlay.PlacementTarget = InfoImage;
            InfoOverlay.IsOpen = true;
        }

        // A circle of the radius (world units) around the node, in the colour.
        private static void DrawNodeCircle(WorldInfo wi, PointInfo pt, int r, Color aColor, float aWidth)
        {
            // The pen and brush are set on the shared output handle and stay in place for whatever
            // is drawn next. DrawLinks and DrawPath therefore set their own.
            wi.mWorldOutputHandle.penColor = aColor;
            wi.mWorldOutputHandle.penSize = aWidth;
            wi.mWorldOutputHandle.brush = Colors.Transparent;
            // The top edge is y + r and the bottom y − r. Example: a point (1000, 2000) with r 45
            // gives L 955, r 1045, t 2045, b 1955.
            LineCalcGraphics.DrawWorldEllipse(wi, new RectInfo { L = pt.x - r, r = pt.x + r, t = pt.y + r, b = pt.y - r });
        }

        // The nodes of a route in their order.
        private List<long> RoutePath(long aRouteID)
        {
            var path = new List<long>();
            // The nodes come back in the order the path query returns them.
            DmTIA.qryPathList.Parameters.Clear();
            DmTIA.qryPathList.Parameters.AddWithValue("@pID", aRouteID);
            using (SqliteDataReader reader = DmTIA.qryPathList.ExecuteReader())
            {
                while (reader.Read())
                    path.Add(Convert.ToInt64(reader["NodeID"]));
            }
            return path;
        }

        // Each approach as a line from its upstream node to its node.
        private void DrawLinks(WorldInfo wi)
        {
            // Links are drawn gray, 2 wide. An approach whose source node the network cannot find
            // draws nothing.
            wi.mWorldOutputHandle.penColor = Colors.Gray;
            wi.mWorldOutputHandle.penSize = 2;
            for (int i = 1; i <= FNet.mMaxNodeId && i < FNet.nodes.Length; i++)
            {
                CoreNode node = FNet.nodes[i];
                for (int app = 1; node != null && app < node.mApproachs.Length; app++)
                {
                    CoreNode from = node.mApproachs[app] == null ? null : FNet.NetNode(node.mApproachs[app].mAppSourceNodeId);
                    if (from != null)
                        LineCalcGraphics.DrawWorldLine(wi, new LineInfo { p1 = from.mCNodePoint, p2 = node.mCNodePoint });
                }
            }
        }

        private void DrawPath(WorldInfo wi, IList<long> aPath, Color aColor, float aWidth)
        {
            wi.mWorldOutputHandle.penColor = aColor;
            wi.mWorldOutputHandle.penSize = aWidth;
            // Each pair of neighbouring nodes becomes one segment; a node that cannot be found
            // drops only the segments it touches. A path of fewer than two nodes draws nothing.
            for (int i = 1; i < aPath.Count; i++)
            {
                CoreNode a = FNet.NetNode((int)aPath[i - 1]), b = FNet.NetNode((int)aPath[i]);
                if (a != null && b != null)
                    LineCalcGraphics.DrawWorldLine(wi, new LineInfo { p1 = a.mCNodePoint, p2 = b.mCNodePoint });
            }
        }

        /// <summary>
        /// The map: the network, then the development's origins and driveways (active or not, as the open step needs
        /// them), the nodes that may be picked, the chosen route or the manual route being drawn, and the node numbers.
        /// </summary>
        private void DoPaintTIAMap()
        {
            // The _isMapPainting flag stops a repaint from starting inside another one. Painting
            // also waits until it is allowed and until the network and panel exist.
            if (!_isPaintingAllowed || _isMapPainting || FNet == null || MapPanel1 == null)
                return;
            _isMapPainting = true;
            try
            {
                WorldInfo wi = default;
                MapPanel1.SetWorldToScreenMapping(ref wi);
                Direct2DImage canvas = MapPanel1.direct2DCanvas;
                wi.mWorldOutputHandle.canvas = canvas;
                // The canvas is cleared to white, so each paint redraws the whole map.
                canvas.D2dContext.Clear(Direct2DImage.ColorToRawColor(Colors.White));
                // the network as the map window last drew it (its scene); the links alone when it has none
                if (NetManagerHelper.gNetManager?.NetworkScene != null)
                {
                    // The scene gets the mapping with its divisor and all four edges multiplied by
                    // 10.
                    WorldInfo scene = wi;
                    scene.mWorldToOutputDiv *= 10;
                    scene.mWorldLeft *= 10;
                    scene.mWorldRight *= 10;
                    scene.mWorldTop *= 10;
                    scene.mWorldBottom *= 10;
                    NetManagerHelper.gNetManager.NetworkScene.PaintScene(scene, canvas, 13, Colors.Transparent);
                }
                else
                {
                    DrawLinks(wi);
                }

                // Example: an intersection radius of 40 gives circles of 60. A radius of 0 or less
                // uses 30, giving 45. A radius of 25 gives 37.5, rounded to even as 38.
                int radius = (int)Math.Round((FNet.mInrtersectionRadius > 0 ? FNet.mInrtersectionRadius : 30) * 1.5);
                // Candidates are worked out again and highlighted only while the
                // origins-and-driveways panel is open.
                bool picking = pnlOrigin.Visibility == Visibility.Visible;
                if (picking)
                {
                    FindPossibleOriginsAndDriveways();
                    foreach (int id in rdoDriveways.IsChecked == true ? FPossibleDriveways : FPossibleOrigins)
                    {
                        CoreNode node = FNet.NetNode(id);
                        if (node != null)
                            DrawNodeCircle(wi, node.mCNodePoint, radius, FHighlightColor, 2);
                    }
                }
                foreach (int id in FOrigins)
                {
                    CoreNode node = FNet.NetNode(id);
                    if (node != null)
                        DrawNodeCircle(wi, node.mCNodePoint, radius, picking && rdoDriveways.IsChecked == true ? FInactiveColor : FOriginColor, 4);
                }
                foreach (int id in FDriveways)
                {
                    CoreNode node = FNet.NetNode(id);
                    if (node != null)
                        DrawNodeCircle(wi, node.mCNodePoint, radius, picking && rdoOrigins.IsChecked == true ? FInactiveColor : FDrivewayColor, 4);
                }

                // While a manual route is drawn, its nodes so far (none when null) are shown
                // together with circles on the nodes it may go to next. Otherwise the route chosen
                // in FRtID is drawn, if any.
                if (FManualRouting)
                {
                    DrawPath(wi, FRtNodes ?? new long[0], FRouteColor, 4);
                    foreach (int id in FPNodes)
                    {
                        CoreNode node = FNet.NetNode(id);
                        if (node != null)
                            DrawNodeCircle(wi, node.mCNodePoint, radius, FActiveColor, 3);
                    }
                }
                else if (FRtID > 0)
                {
                    DrawPath(wi, RoutePath(FRtID), FRouteColor, 4);
                }

                if (FShowNode)
                {
                    for (int i = 1; i <= FNet.mMaxNodeId && i < FNet.nodes.Length; i++)
                    {
                        CoreNode node = FNet.nodes[i];
                        if (node != null)
                            LineCalcGraphics.DrawWorldText(wi, node.mCNodePoint, node.mNodeId.ToString(), radius, Colors.Black.ColorToInt(), 1.0);
                    }
                }
                // After the draw is finished the panel is marked up to date.
                MapPanel1.FinishDraw();
                MapPanel1.Invalid = false;
            }
            finally
            {
                // The re-entrance flag is cleared in finally, so a failed paint does not block
                // every later one.
                _isMapPainting = false;
            }
        }

        #endregion

        #region Routes

        /// <summary>The network's possible movements (with their times, lengths and volumes) for routing.</summary>
        private void DoBuildRouteMap()
        {
            // FNumberMoves follows the number of movements just built.
            DmTIA.BuildPossibleMovements(FNet);
            FNumberMoves = DmTIA.PossMove.Length;
        }

        private void DoClearRoutePath(long ID)
        {
            // Removes the stored path rows of the route for the current development and TIA, so
            // that new rows can be written in their place.
            DmTIA.qryClearRoute.Parameters.Clear();
            DmTIA.qryClearRoute.Parameters.AddWithValue("@RID", ID);
            DmTIA.qryClearRoute.Parameters.AddWithValue("@pDevID", FCurDev.ID);
            DmTIA.qryClearRoute.Parameters.AddWithValue("@pTIAID", DmTIA.TIAID);
            DmTIA.qryClearRoute.ExecuteNonQuery();
        }

        private string Describe(SqliteCommand aQuery, string aIdParam, long aId)
        {
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
            aQuery.Parameters.AddWithValue("@DevId", FCurDev.ID);
            aQuery.Parameters.AddWithValue(aIdParam, aId);
            // Convert.ToString turns a null result into an empty string, so an unknown id gives an
            // empty description.
            return Convert.ToString(aQuery.ExecuteScalar());
        }

        // The first intersection (not external, not a bend) of the path from its start, or from its end.
        private long FirstIntersection(IList<long> aPath, bool aFromStart, out int aIndex)
        {
            // Nodes of type External, Bend and N/A are passed over. Example: for a path external
            // 1, bend 2, intersection 3, intersection 4, external 5, the search from the start
            // finds 3 at index 2, and from the end finds 4 at index 3. With no intersection the
            // index is −1 and the result 0.
            for (int n = 0; n < aPath.Count; n++)
            {
                int i = aFromStart ? n : aPath.Count - 1 - n;
                string typ = CoreNode.GetIntersectionType(FNet.NetNode((int)aPath[i]));
                if (typ != "External" && typ != "Bend" && typ != "N/A")
                {
                    aIndex = i;
                    return aPath[i];
                }
            }
            aIndex = -1;
            return 0;
        }

        /// <summary>
        /// The route of the development between the origin and the driveway (inbound: origin to driveway), the
        /// quickest or the shortest as the development says: its volume node (the first intersection it enters, with
        /// the volume of the movement there), its pass-by node (the intersection next to the driveway), and its path.
        /// A new route (RouteID below 1) is added; an existing one is updated.
        /// </summary>
        private void DoCreateRoute(long RouteID, long OriginID, long OriginNodeID, long DrivewayID, long DrivewayNodeID, bool Hide, bool Inbound)
        {
            RectInfo ext = default;
            int unView = 0;
            MapPanel1.FindExts(ref ext, ref unView);
            long width = ext.r - ext.L, height = ext.t - ext.b;
            // The penalty is twice the diagonal of the map's extents, rounded half to even.
            // Example: extents 3000 by 4000 have a diagonal of 5000, giving 10000.
            DmTIA.MovementPenalty = (long)Math.Round(2d * Math.Sqrt(width * width + height * height), MidpointRounding.ToEven);

            // Inbound routes are searched from the origin to the driveway, outbound ones from the
            // driveway to the origin. RouteTime chooses between the quickest and the shortest
            // route.
            long[] path = Inbound ? DmTIA.FindRoute(OriginNodeID, DrivewayNodeID, FCurDev.RouteTime)
                : DmTIA.FindRoute(DrivewayNodeID, OriginNodeID, FCurDev.RouteTime);
            // A path of fewer than three nodes writes nothing, and an existing route keeps its old
            // path.
            if (path.Length < 3)
                return;
            // Each three nodes in a row must form a possible movement. One impossible turn
            // abandons the route before anything is written.
            for (int i = 0; i + 2 < path.Length; i++)
            {
                if (!DmTIA.IsMovePossible(path[i], path[i + 1], path[i + 2]))
                    return;
            }

            // inbound: the first intersection after the origin; outbound: the last one before it
            long volNodeID = FirstIntersection(path, Inbound, out int v);
            // The volume is that of the movement through the volume node, and is 0 unless the node
            // has a neighbour on both sides. Example: with nodes 1, 2, 3, 4, 5 and the volume node
            // at index 2, the movement is 2 → 3 → 4.
            int vol = v > 0 && v < path.Length - 1 ? DmTIA.GetMovementVolume(path[v - 1], path[v], path[v + 1]) : 0;
            // This searches from the opposite end to the volume node, so it finds the intersection
            // next to the driveway in both directions.
            long pbNodeID = FirstIntersection(path, !Inbound, out _);

            long id = RouteID;
            // A new route is stored with Define 0 (worked out, not drawn by hand). It is named
            // "origin to driveway" when inbound and "driveway to origin" when outbound. GetLastID
            // must follow the insert directly to return the new route's id.
            if (id < 1)
            {
                string origin = Describe(DmTIA.qryGetOriginDesc, "@OriginID", OriginID);
                string driveway = Describe(DmTIA.qryGetDrivewayDesc, "@DrivewayID", DrivewayID);
                DmTIA.qryInsTIARoute.Parameters.Clear();
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@DevID", FCurDev.ID);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@OriginID", OriginID);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@DrivewayID", DrivewayID);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@Hide", Hide ? 1 : 0);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@Define", 0);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@Inbound", Inbound ? 1 : 0);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@Route", Inbound ? origin + " to " + driveway : driveway + " to " + origin);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@VolNodeID", volNodeID);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@Vol", vol);
                DmTIA.qryInsTIARoute.Parameters.AddWithValue("@PBNodeID", pbNodeID);
                DmTIA.qryInsTIARoute.ExecuteNonQuery();
                id = SynchroDesktopSession.ProjectModel.DatabaseMain.GetLastID();
            }
            else
            {
                // An existing route has only its volume node, pass-by node and volume updated.
                DoUpdateTIARoute(id, volNodeID, pbNodeID, vol);
            }

            // The old path rows are removed before the new ones are written, numbered 1 to n in
            // path order.
            DoClearRoutePath(id);
            for (int i = 0; i < path.Length; i++)
                InsertRouteNode(id, path[i], i + 1);
        }

        private void DoUpdateTIARoute(long ID, long Vid, long Pid, long V)
        {
            DmTIA.qryUpdateTIARoute.Parameters.Clear();
            DmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pVNode", Vid);
            DmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pPNode", Pid);
            DmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pVol", V);
            DmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pID", ID);
            DmTIA.qryUpdateTIARoute.ExecuteNonQuery();
        }

        private void InsertRouteNode(long aRouteID, long aNodeID, int aOrder)
        {
            DmTIA.qryInsRoutes.Parameters.Clear();
            DmTIA.qryInsRoutes.Parameters.AddWithValue("@DevID", FCurDev.ID);
            DmTIA.qryInsRoutes.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
            DmTIA.qryInsRoutes.Parameters.AddWithValue("@RouteID", aRouteID);
            DmTIA.qryInsRoutes.Parameters.AddWithValue("@NodeID", aNodeID);
            DmTIA.qryInsRoutes.Parameters.AddWithValue("@RtOrder", aOrder);
            DmTIA.qryInsRoutes.ExecuteNonQuery();
        }

        private void DoSaveManualRoute()
        {
            // The manual route replaces the stored path of route FRtID, so FRtID and FRtNodes must
            // both be set before this is called.
            DoClearRoutePath(FRtID);
            for (int i = 0; i < FRtNodes.Length; i++)
                InsertRouteNode(FRtID, FRtNodes[i], i + 1);
            FRouteSaved = true;
        }

        // The routes of the development: (origin, driveway, inbound) -> (route, hidden, defined by hand).
        private Dictionary<(long, long, bool), (long RouteID, bool Hide, bool Define)> ReadRoutes()
        {
            // When two rows have the same origin, driveway and direction, the later one wins.
            var routes = new Dictionary<(long, long, bool), (long, bool, bool)>();
            DmTIA.qryGetRoutesByDev.Parameters.Clear();
            DmTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pID", FCurDev.ID);
            DmTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pTID", DmTIA.TIAID);
            using (SqliteDataReader reader = DmTIA.qryGetRoutesByDev.ExecuteReader())
            {
                while (reader.Read())
                {
                    routes[(Convert.ToInt64(reader["OriginID"]), Convert.ToInt64(reader["DrivewayID"]), Convert.ToBoolean(reader["Inbound"]))] =
                        (Convert.ToInt64(reader["RouteID"]), Convert.ToBoolean(reader["Hide"]), Convert.ToBoolean(reader["Define"]));
                }
            }
            return routes;
        }

        // (id, node) of the development's origins or driveways.
        private List<(long Id, long Node)> ReadEnds(SqliteCommand aQuery, string aIdColumn)
        {
            // Each entry is the id from the named column with its node.
            var ends = new List<(long, long)>();
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue("@pID", FCurDev.ID);
            aQuery.Parameters.AddWithValue("@pTIA_ID", DmTIA.TIAID);
            using (SqliteDataReader reader = aQuery.ExecuteReader())
            {
                while (reader.Read())
                    ends.Add((Convert.ToInt64(reader[aIdColumn]), Convert.ToInt64(reader["NodeID"])));
            }
            return ends;
        }

        /// <summary>
        /// Every route of the development again, inbound and outbound between each origin and driveway; routes defined
        /// by hand are kept, the others are worked out anew (hidden ones stay hidden).
        /// </summary>
        private void DoCalcRoutes()
        {
            Cursor tmpCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The routes are read before any are deleted, so each pair's Hide flag can be
                // carried over to its new route. Routes defined by hand are neither deleted nor
                // rebuilt.
                var routes = ReadRoutes();
                foreach (var route in routes.Where(r => !r.Value.Define))
                {
                    DmTIA.qryDeleteRoute.Parameters.Clear();
                    DmTIA.qryDeleteRoute.Parameters.AddWithValue("@OriginID", route.Key.Item1);
                    DmTIA.qryDeleteRoute.Parameters.AddWithValue("@DrivewayID", route.Key.Item2);
                    DmTIA.qryDeleteRoute.Parameters.AddWithValue("@lnInbound", route.Key.Item3 ? 1 : 0);
                    DmTIA.qryDeleteRoute.Parameters.AddWithValue("@DevID", FCurDev.ID);
                    DmTIA.qryDeleteRoute.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
                    DmTIA.qryDeleteRoute.ExecuteNonQuery();
                }

                // Every origin is paired with every driveway in both directions. Example: 2
                // origins and 3 driveways give up to 12 routes. The driveway list is queried again
                // for each origin.
                foreach (var origin in ReadEnds(DmTIA.qryGetCurOrigins, "OriginID"))
                {
                    foreach (var driveway in ReadEnds(DmTIA.qryGetCurDriveways, "DrivewayID"))
                    {
                        foreach (bool inbound in new[] { true, false })
                        {
                            // A pair with no earlier route gets the default (0, false, false), so
                            // it is built and shown.
                            routes.TryGetValue((origin.Id, driveway.Id, inbound), out var old);
                            // An origin or driveway without a node (0 or less) gets no route.
                            if (old.Define || origin.Node <= 0 || driveway.Node <= 0)
                                continue;
                            DoCreateRoute(0, origin.Id, origin.Node, driveway.Id, driveway.Node, old.Hide, inbound);
                        }
                    }
                }
            }
            finally
            {
                // Run in finally, so the initial volumes are written and the routing grid reread
                // even when building a route throws.
                DmTIA.InsTIAInitialVolumes();
                DoRefreshGrid(dbgRoutingDBTableView1);
                Mouse.OverrideCursor = tmpCursor;
            }
        }

        /// <summary>The volume node and volume of each route that is not defined by hand, from its path as it now is.</summary>
        private void DoUpdateVolumes()
        {
            // Uses the same rules as DoCreateRoute, but on the stored path: the route's inbound
            // flag sets which end the volume node is searched from. Paths of fewer than three
            // nodes are left unchanged.
            foreach (var route in ReadRoutes().Where(r => !r.Value.Define))
            {
                List<long> path = RoutePath(route.Value.RouteID);
                if (path.Count < 3)
                    continue;
                long volNodeID = FirstIntersection(path, route.Key.Item3, out int v);
                int vol = v > 0 && v < path.Count - 1 ? DmTIA.GetMovementVolume(path[v - 1], path[v], path[v + 1]) : 0;
                long pbNodeID = FirstIntersection(path, !route.Key.Item3, out _);
                DoUpdateTIARoute(route.Value.RouteID, volNodeID, pbNodeID, vol);
            }
        }

        /// <summary>The nodes that the manual route may go to next from node ID (reached from Prev).</summary>
        private void DoFindAdjacentNodes(long ID, long Prev)
        {
            FPNodes.Clear();
            // At the origin or driveway node, the choices are the source nodes of its approaches
            // that are not external, plus the other end of the route; Prev is not used there.
            if (ID == FOriginNodeID || ID == FDrivewayNodeID)
            {
                long other = ID == FOriginNodeID ? FDrivewayNodeID : FOriginNodeID;
                CoreNode node = FNet.NetNode((int)ID);
                if (node == null)
                    return;
                for (int i = 1; i < node.mApproachs.Length; i++)
                {
                    if (node.mApproachs[i] == null)
                        continue;
                    long n = node.mApproachs[i].mAppSourceNodeId;
                    if (CoreNode.GetIntersectionType(FNet.NetNode((int)n)) != "External" || n == other)
                        FPNodes.AddIfNew((int)n);
                }
                return;
            }
            // Anywhere else, the choices are the ends of the possible movements that come from
            // Prev and pass through ID. An external end is allowed only when it is the route's
            // target: the driveway for inbound routes, the origin for outbound ones.
            foreach (var move in DmTIA.PossMove)
            {
                if (move.ThruNode != ID || move.FromNode != Prev)
                    continue;
                long n = move.ToNode;
                if (CoreNode.GetIntersectionType(FNet.NetNode((int)n)) != "External"
                    || (FInboundRoute && n == FDrivewayNodeID) || (!FInboundRoute && n == FOriginNodeID))
                    FPNodes.AddIfNew((int)n);
            }
        }

        #endregion

        #region Distribution and assignment

        /// <summary>The development's trips distributed again onto its routes, with the pass-by distribution.</summary>
        private void DoCalculateDistribution()
        {
            // The order matters: trips first, then the pass-by percentages worked out from the
            // routes, then the pass-by volume that uses those percentages.
            DmTIA.InsTripDist(FCurDev.ID);
            DoCalculatePassBy(FCurDev.ID);
            DmTIA.CalcPassByVolume(FCurDev.ID);
        }

        /// <summary>
        /// The pass-by percentages of the development: each driveway not omitted takes the share of the volume
        /// passing its pass-by node (the inbound routes' volumes there); equal shares when there is no volume.
        /// </summary>
        private void DoCalculatePassBy(long aDevID)
        {
            DmTIA.LoadTblPBDist();
            DmTIA.LoadTblRouting();
            DataRow[] rows = DmTIA.tblPBDist.Select("DevID = " + aDevID + " AND TIA_ID = " + DmTIA.TIAID);
            if (rows.Length == 0)
                return;
            var volumes = new Dictionary<DataRow, double>();
            foreach (DataRow row in rows)
            {
                // Omit may be stored as a bool or as a number. DBNull counts as not omitted.
                // Omitted driveways get no volume entry and end with 0%.
                if (row["Omit"] is bool omit ? omit : !(row["Omit"] is DBNull) && Convert.ToInt64(row["Omit"]) != 0)
                    continue;
                // The volume is the sum of Vol over the development's inbound routes to this
                // driveway, with DBNull counted as 0.
                volumes[row] = DmTIA.tblRouting.Select("DevID = " + aDevID + " AND TIA_ID = " + DmTIA.TIAID + " AND Inbound = 1 AND DrivewayID = " + row["DrivewayID"])
                    .Sum(r => r["Vol"] is DBNull ? 0 : Convert.ToDouble(r["Vol"]));
            }
            double total = volumes.Values.Sum();
            foreach (DataRow row in rows)
            {
                // Example: volumes of 300 and 100 plus one omitted driveway give 75, 25 and 0.
                // With no volume at all, two driveways get 50 each, and three get 33.33 after
                // rounding. If every driveway is omitted, all rows get 0.
                double pct = !volumes.ContainsKey(row) ? 0 : total > 0 ? 100.0 * volumes[row] / total : 100.0 / volumes.Count;
                row["PercInOut"] = Math.Round(pct, 2);
                DmTIA.UpdateTblPBDist(row);
            }
        }

        /// <summary>Does the development have a driveway whose routes pass an intersection (a pass-by node)?</summary>
        private bool DoPassByExists(long aDevID)
        {
            DmTIA.LoadTblRouting();
            // True as soon as any routing row of the development has a pass-by node above 0.
            return DmTIA.tblRouting.Select("DevID = " + aDevID + " AND TIA_ID = " + DmTIA.TIAID + " AND PBNodeID > 0").Length > 0;
        }

        /// <summary>The development's generated trips assigned to its routes (and its pass-by trips to its driveways).</summary>
        private void DoDistributeRouteVolume()
        {
            // The pass-by volume is worked out first, so the assignment queries that follow
            // include it.
            DmTIA.CalcPassByVolume(FCurDev.ID);
            DmTIA.GetTripAssnInbound(FCurDev.ID);
            DmTIA.GetTripAssnOutbound(FCurDev.ID);
        }

        private void DoCalcVolumesToBeSentBackToSynchro()
        {
            DmTIA.DoCalcVolumesToBeSentBackToSynchro();
        }

        /// <summary>The TIA as the scenario last saved it (the window closes without saving).</summary>
        private void RestoreTIAFromXML()
        {
            // The tables are cleared first, so the import does not add to the rows edited in this
            // session.
            DmTIA.DoClearTIATables();
            FNet.ImportTIA();
        }

        #endregion

        #region Future scenarios

        private (ExtendedRadioButton Select, TFloatEdit Rate, TFloatEdit Year)[] ScenarioRows()
        {
            // The rows are 1-based for the callers (aIndex − 1 picks a row).
            return new[] { (rdoScen1, edtG1, edtY1), (rdoScen2, edtG2, edtY2), (rdoScen3, edtG3, edtY3), (rdoScen4, edtG4, edtY4) };
        }

        /// <summary>The TIA's future scenarios in the four rows, and the selected one in the labels.</summary>
        private void DoDisplayScenarioText()
        {
            var rows = ScenarioRows();
            int n = 0;
            DmTIA.qryGetFutureInfo.Parameters.Clear();
            DmTIA.qryGetFutureInfo.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
            using (SqliteDataReader reader = DmTIA.qryGetFutureInfo.ExecuteReader())
            {
                // At most four scenarios are shown. Further rows are ignored, and rows with no
                // scenario keep what they showed before.
                while (reader.Read() && n < rows.Length)
                {
                    rows[n].Select.IsChecked = Convert.ToBoolean(reader["Selected"]);
                    rows[n].Rate.Value = Convert.ToDouble(reader["GrowthRate"]);
                    rows[n].Year.Value = Convert.ToDouble(reader["Year"]);
                    n++;
                }
            }
            double rate = 0;
            int year = 0;
            DmTIA.GetFutureScenario(ref rate, ref year);
            // Example: year 12 and rate 1.5 give "12 at 1.50% growth". A year of 0 or less gives
            // "None".
            string text = year > 0 ? year + " at " + rate.ToString("0.00") + "% growth" : "None";
            lblFutScen.Content = "Future scenario: " + text;
            lblCurSel.Content = text;
        }

        /// <summary>The scenario rows may be edited only when the future volumes are included.</summary>
        private void DoScenarioControls()
        {
            // With the checkbox cleared, the scenario editors are disabled and the
            // current-selection panel collapses.
            bool include = chkInclude.IsChecked == true;
            foreach (var (select, rate, year) in ScenarioRows())
            {
                select.IsEnabled = include;
                rate.IsEnabled = include;
                year.IsEnabled = include;
            }
            CurrentSelectionPanel.Visibility = include ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DoClearAllSelected()
        {
            // Every scenario of the TIA loses its selected flag.
            DmTIA.qryClearSelectionTIAFutureScenario.Parameters.Clear();
            DmTIA.qryClearSelectionTIAFutureScenario.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
            DmTIA.qryClearSelectionTIAFutureScenario.ExecuteNonQuery();
        }

        /// <summary>The record of the TIA's future scenario (rate, year); 0 when there is none.</summary>
        private long DoFindScenarioRecID(double aRate, int aYear)
        {
            DmTIA.qryGetFutureScenario.Parameters.Clear();
            DmTIA.qryGetFutureScenario.Parameters.AddWithValue("@Year", aYear);
            DmTIA.qryGetFutureScenario.Parameters.AddWithValue("@Rate", aRate);
            DmTIA.qryGetFutureScenario.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
            object id = DmTIA.qryGetFutureScenario.ExecuteScalar();
            // No matching scenario, whether a null or a DBNull result, gives 0.
            return id == null || id is DBNull ? 0 : Convert.ToInt64(id);
        }

        /// <summary>The growth rate of scenario row aIndex left its editor: the scenario changed, or added when new.</summary>
        private void DoHandleGrowthInput(double aOldRate, long aRecID, int aIndex)
        {
            // An unchanged rate does nothing. The row's year is truncated to whole years. A known
            // record has its rate updated, matched by the old rate and the year. A new scenario is
            // added only when the row's year is above 0.
            if (FNewRate == aOldRate)
                return;
            int year = (int)Math.Truncate(ScenarioRows()[aIndex - 1].Year.Value);
            if (aRecID > 0)
            {
                DmTIA.qryUpdRate.Parameters.Clear();
                DmTIA.qryUpdRate.Parameters.AddWithValue("@NewRate", FNewRate);
                DmTIA.qryUpdRate.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
                DmTIA.qryUpdRate.Parameters.AddWithValue("@OldRate", aOldRate);
                DmTIA.qryUpdRate.Parameters.AddWithValue("@Year", year);
                DmTIA.qryUpdRate.ExecuteNonQuery();
            }
            else if (year > 0)
            {
                DmTIA.InsFutureScenario(FNewRate, year, 0);
            }
            DoDisplayScenarioText();
        }

        /// <summary>The year of scenario row aIndex left its editor: the scenario changed, or added when new.</summary>
        private void DoHandleYearInput(int aOldYear, long aRecID, int aIndex)
        {
            // This mirrors the rate handler: an unchanged year does nothing. A known record has
            // its year updated, matched by the old year and the row's rate. A new scenario is
            // added only when the new year is above 0.
            if (FNewYear == aOldYear)
                return;
            double rate = ScenarioRows()[aIndex - 1].Rate.Value;
            if (aRecID > 0)
            {
                DmTIA.qryUpdYear.Parameters.Clear();
                DmTIA.qryUpdYear.Parameters.AddWithValue("@NewYear", FNewYear);
                DmTIA.qryUpdYear.Parameters.AddWithValue("@TIA_ID", DmTIA.TIAID);
                DmTIA.qryUpdYear.Parameters.AddWithValue("@OldYear", aOldYear);
                DmTIA.qryUpdYear.Parameters.AddWithValue("@Rate", rate);
                DmTIA.qryUpdYear.ExecuteNonQuery();
            }
            else if (FNewYear > 0)
            {
                DmTIA.InsFutureScenario(rate, FNewYear, 0);
            }
            DoDisplayScenarioText();
        }

        #endregion
    }
}
