/*
 * Event handlers and helpers for the TIA window cover origin and driveway deletion, switching
 * routes between automatic and manual definition, choosing the route method, filtering the routing
 * grid, and editing trip-distribution and pass-by values. Most handlers first pass a licensing
 * check or skip work while FIsDevelopmentLoading is set. They then change the in-memory node lists
 * (FOrigins, FDriveways, FRtNodes, FPNodes) and the DatabaseTIA tables or queries, and finish by
 * recalculating and calling DoPaintTIAMap. FCurDev, FRtID, FManualRouting, FRouteSaved,
 * bRoutingChanged and bOmitOrManual are shared across handlers. Manual routing runs in order:
 * ToggleManualDefine seeds FRtNodes with the start node, spbBackClick trims it, and
 * spbSaveRouteClick or spdManualCloseClick ends the session.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using log4net;

using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;

using SynchroStudio.Common.SupportClasses;

using Synchro.TripGenerationData;
using SynTIAFrm;


using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views.TIA
{
	public partial class TfrmTIA : Window
    {


        /// <summary>
        /// Deletes the selected origins, the selected driveways, or both, depending on which radio
        /// button is checked. For a single row, the per-row prompt inside DeleteOrigin or
        /// DeleteDriveway is the only confirmation. For several rows, one group prompt is shown and
        /// each row is then deleted without further prompts. The origin/driveway combo is rebuilt
        /// on every path past the license check.
        /// </summary>
        public void spdOriginDeleteClick(object Sender, RoutedEventArgs e)
        {
            string strMessage = string.Empty;
            int loopCounter = 0;
            //Check the license key
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            // GetValueOrDefault treats a null (indeterminate) radio state as unchecked.
            if (rdoOrigins.IsChecked.GetValueOrDefault())
            {
                //Get the origins
                var selectedOriginRows = dbgOrigins.SelectedItems.Cast<DataRowView>().ToList();

                // FOriginSelect holds the selection count only while this handler runs and is
                // reset to 0 once the origin branch finishes.
                FOriginSelect = selectedOriginRows.Count;

                // One selected row: passing true lets DeleteOrigin show its own "Deleting Origin N
                // (Node: M)" prompt instead of a group prompt.
                if (FOriginSelect == 1)
                {
                    //Find the origin and delete it
                    DeleteOrigin(selectedOriginRows[0].Row, true);
                    DoPaintTIAMap();

                }
                else if (FOriginSelect > 1)
                {
                    // IsAllOriginsDrivewaysSelected only changes the wording of the prompt, not
                    // what gets deleted.
                    if (IsAllOriginsDrivewaysSelected)
                        strMessage = "Deleting all Origins. Are you sure?";
                    else
                        strMessage = "Deleting multiple Origins. Are you sure?";
                    // A single Yes here confirms every selected row, so each one is deleted with
                    // displayConfirmation false.
                    if (MessageBox.Show(strMessage, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        loopCounter = 0;
                        // The loop walks the list captured before any deletion, so removing rows
                        // from tblOrigin does not shift the remaining items; with three rows
                        // selected it visits indexes 0, 1 and 2.
                        while (loopCounter <= selectedOriginRows.Count - 1)
                        {
                            //Find the origin and delete it
                            DeleteOrigin(selectedOriginRows[loopCounter].Row, false);
                            loopCounter += 1;
                        }
                    }
                    else
                    {
                        // On No, nothing is deleted and the selection is cleared; the map is still
                        // repainted below.
                        dbgOrigins.SelectedItems.Clear();
                    }

                    DoPaintTIAMap();

                }
                else
                {
                    // No row is selected, so nothing is deleted and an error box is shown.
                    strMessage = "Please select at least one origin to delete.";
                    MessageBox.Show(strMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                }
                FOriginSelect = 0;
            }

            // This is a separate if, not an else, so the driveway branch is evaluated even after
            // the origin branch has run.
            if (rdoDriveways.IsChecked.GetValueOrDefault())
            {
                var selectedDrivewayRows = dbgDriveways.SelectedItems.Cast<DataRowView>().ToList();

                // FDrivewaySelect mirrors FOriginSelect: it is set from the selection count and
                // reset to 0 at the end of this branch.
                FDrivewaySelect = selectedDrivewayRows.Count;

                if (FDrivewaySelect == 1)
                {
                    //find the driveway and delete it
                    DeleteDriveway(selectedDrivewayRows[0].Row, true);
                    DoPaintTIAMap();
                }
                else if (FDrivewaySelect > 1)
                {
                    if (IsAllOriginsDrivewaysSelected)
                        strMessage = "Deleting all Driveways. Are you sure?";
                    else
                        strMessage = "Deleting multiple Driveways. Are you sure?";
                    if (MessageBox.Show(strMessage, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        loopCounter = 0;
                        // As with origins, the loop indexes the pre-captured list, so deleting
                        // table rows does not disturb the iteration.
                        while (loopCounter <= selectedDrivewayRows.Count - 1)
                        {
                            //Find the driveway and delete it
                            DeleteDriveway(selectedDrivewayRows[loopCounter].Row, false);
                            loopCounter += 1;
                        }
                    }
                    else
                    {
                        dbgDriveways.SelectedItems.Clear();
                    }

                    DoPaintTIAMap();
                }
                else
                {
                    strMessage = "Please select at least one driveway to delete.";
                    MessageBox.Show(strMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                }
                FDrivewaySelect = 0;
            }

            // Runs after both branches, whether or not anything was actually deleted.
            SetupOriginsDrivewaysCombo();

        }


        /// <summary>
        /// Resolves the origin's node in the current development before prompting, because the node
        /// ID appears in the message. For example, OriginID 4 on node 120 gives "Deleting Origin 4
        /// (Node: 120).  Are you sure?". On confirmation, the node leaves FOrigins and the row
        /// leaves tblOrigin; on refusal, only the grid selection is cleared.
        /// </summary>
        public void DeleteOrigin(DataRow gridOriginRow, bool displayConfirmation)
        {
            long nodeID = DoGetOriginNode(Convert.ToInt64(gridOriginRow["OriginID"]), FCurDev.ID);

            string confirmationMessage = "Deleting Origin " + Convert.ToString(gridOriginRow["OriginID"]) + " (Node: " +
                Convert.ToString(nodeID) + ").  Are you sure?";


            // Short-circuit: when displayConfirmation is false, the message box is never shown and
            // the deletion proceeds.
            if (!displayConfirmation ||
                MessageBox.Show(confirmationMessage, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                //Find the node in the origin array and remove it
                if (FOrigins.Len() > 0)
                {
                    // FOrigins is searched by node value with the long node ID cast to int, and
                    // only when the list is non-empty.
                    FOrigins.RemoveAt(FOrigins.IntegerValueListIndex((int)nodeID));
                }

                // Removing the DataRow from tblOrigin takes it out of the table that the origins
                // grid rows come from.
                SynchroDesktopSession.ProjectModel.DatabaseTIA.tblOrigin.Rows.Remove(gridOriginRow);


            }
            else
            {
                dbgOrigins.SelectedItems.Clear();
            }
        }


        /// <summary>
        /// Mirrors DeleteOrigin for driveways, using DoGetDrivewayNode, FDriveways and tblDriveway.
        /// </summary>
        public void DeleteDriveway(DataRow gridDrivewayRow, bool displayConfirmation)
        {
            long nodeID = DoGetDrivewayNode(Convert.ToInt64(gridDrivewayRow["DrivewayID"]), FCurDev.ID);

            string confirmationMessage = "Deleting Driveway " + Convert.ToString(gridDrivewayRow["DrivewayID"]) + " (Node: " +
                Convert.ToString(nodeID) + ").  Are you sure?";

            if (!displayConfirmation ||
                MessageBox.Show(confirmationMessage, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                if (FDriveways.Len() > 0)
                {
                    // The driveway node is located by value in FDriveways, with the long node ID
                    // cast to int.
                    FDriveways.RemoveAt(FDriveways.IntegerValueListIndex((int)nodeID));
                }

                SynchroDesktopSession.ProjectModel.DatabaseTIA.tblDriveway.Rows.Remove(gridDrivewayRow);


            }
            else
            {
                dbgDriveways.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Recalculates routes and then the distribution under a wait cursor, keeps the focused
        /// route's ID in FRtID, and repaints the map.
        /// </summary>
        public void btnReCalcClick(object Sender, RoutedEventArgs e)
        {
            Cursor tmpCursor = Cursors.Arrow;
            RowData row = null;
            //Check the license key
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            // Saves the current override cursor, which may be null, so the finally block can
            // restore exactly what was there before.
            tmpCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            // DoEvents lets the wait cursor appear before the long recalculation blocks the UI
            // thread.
            Application.Current.DoEvents();

            try
            {

                DoCalcRoutes();
                DoCalculateDistribution();

                row = dbgRoutingDBTableView1.FocusedRowData;

                // row.Row is null when no routing row is focused; FRtID then keeps its previous
                // value.
                if (row.Row != null)
                {
                    FRtID = Convert.ToInt64(((DataRowView)row.Row)["RouteID"]);
                }

                DoPaintTIAMap();
            }
            finally
            {
                // Restored in finally, so an exception during recalculation does not leave the
                // wait cursor stuck.
                Mouse.OverrideCursor = tmpCursor;
            }

        }

        /// <summary>
        /// Does nothing while a development is loading or in demo mode. With an action, it writes
        /// the edited row to the database, reloads TblRouting, and finds the fresh row by RouteID
        /// before invoking the action. The reload replaces the row objects, so the old row
        /// reference cannot be used afterwards.
        /// </summary>
        public void DoHandleRoutingAction(DataRowView actionRow, Action<DataRow> action)
        {
            if (FIsDevelopmentLoading) return;

            if (CommonLicensingUnit.NotAllowedForDemoMessage()) return;

            // With a null action, newRow remains the caller's row and is used only for reselection
            // below.
            DataRow newRow = actionRow.Row;

            if (action != null)
            {
                // The key is read before the reload so the same route can be found again in the
                // new table.
                var tableId = newRow["RouteID"];

                SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdateTblRouting(actionRow.Row);
                // relaod TblRouting
                SynchroDesktopSession.ProjectModel.DatabaseTIA.LoadTblRouting();

                // Rows.Find looks up by primary key and returns null when no row with this RouteID
                // exists after the reload.
                newRow = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblRouting.Table.Rows.Find(tableId);


                action.Invoke(newRow);
            }

            if (dbgRouting.SelectedItem != null)
            {
                // Reselects the DataRowView that wraps the new row so the grid selection survives
                // the reload.
                var newSelectedItem = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblRouting.Cast<DataRowView>().FirstOrDefault(x => x.Row == newRow);
                dbgRouting.SelectedItem = newSelectedItem;
            }

            // Group footers are shown only while bOmitOrManual is set.
            if (bOmitOrManual)
                dbgRoutingDBTableView1.ShowGroupFooters = true;
            else
                dbgRoutingDBTableView1.ShowGroupFooters = false;

        }

        /// <summary>
        /// Reads the route row and sets FRtID. When Define is true, it enters manual routing: the
        /// path is cleared and seeded with the start node, and that node's neighbours are found for
        /// selection. When Define is false, it leaves manual mode and rebuilds the route
        /// automatically with DoCreateRoute.
        /// </summary>
        private void ToggleManualDefine(DataRow row)
        {
            bool hide = false;
            bool inbound = false;
            long originID = 0;
            long drivewayID = 0;


            FRtID = Convert.ToInt64(row["RouteID"]);
            bool Define = Convert.ToBoolean(row["Define"]);
            hide = Convert.ToBoolean(row["Hide"]);
            inbound = Convert.ToBoolean(row["Inbound"]);
            originID = Convert.ToInt64(row["OriginID"]);
            drivewayID = Convert.ToInt64(row["DrivewayID"]);

            if (Define)
            {

                // The endpoint node IDs are resolved for the current development and kept in
                // FOriginNodeID and FDrivewayNodeID for later steps.
                FOriginNodeID = DoGetOriginNode(originID, FCurDev.ID);
                FDrivewayNodeID = DoGetDrivewayNode(drivewayID, FCurDev.ID);

                pnlManual.Visibility = Visibility.Visible;
                lblManual.Content = "Select highlighted intersections to establish the route.";

                // Save starts disabled for a new manual route; spbBackClick also disables it after
                // every step back.
                spbSaveRoute.IsEnabled = false;
                FManualRouting = true;

                DoClearRoutePath(FRtID);

                //Added 02/08/11 to clear the path for editing
                FPNodes.Clear();

                //Added 02/09/11 to clear the manual route listing box
                lbxManualRoutes.Items.Clear();

                // FInboundRoute records the direction, which decides whether the path starts at
                // the origin or at the driveway.
                FInboundRoute = inbound;

                // An inbound path starts at the origin node. FRtNodes is reset to one element
                // holding that node, and the listbox gets the matching first entry, so both start
                // with one item.
                if (inbound)
                {
                    CoreNode nod = FNet.NetNode((int)FOriginNodeID);
                    lbxManualRoutes.Items.Add(new RouteNodeViewModel() { NodeID = (int)FOriginNodeID, StreetName = CoreNode.GetIntersectionName(nod) });
                    System.Array.Resize(ref FRtNodes, 1);                    
                    FRtNodes[0] = FOriginNodeID;
                    // 0 as the second argument means there is no previous node, the same value
                    // spbBackClick passes when only the start node remains.
                    DoFindAdjacentNodes(FOriginNodeID, 0);

                }
                else
                {
                    // An outbound path starts at the driveway node instead.
                    CoreNode nod = FNet.NetNode((int)FDrivewayNodeID);
                    lbxManualRoutes.Items.Add(new RouteNodeViewModel() { NodeID =(int) FDrivewayNodeID, StreetName = CoreNode.GetIntersectionName(nod) });
                    System.Array.Resize(ref FRtNodes, 1);
                    FRtNodes[0] = FDrivewayNodeID;
                    DoFindAdjacentNodes(FDrivewayNodeID, 0);
                }


                DoPaintTIAMap();
                // A new manual path is unsaved until DoSaveManualRoute runs.
                FRouteSaved = false;
            }
            else
            {
                FManualRouting = false;

                pnlManual.Visibility = Visibility.Hidden;
                FPNodes.Clear();

                FOriginNodeID = DoGetOriginNode(originID, FCurDev.ID);
                FDrivewayNodeID = DoGetDrivewayNode(drivewayID, FCurDev.ID);

                // DoCreateRoute takes the start pair first and the end pair second: inbound runs
                // origin to driveway, outbound runs driveway to origin.
                if (inbound)
                {
                    DoCreateRoute(FRtID, originID, FOriginNodeID, drivewayID, FDrivewayNodeID, hide, inbound);
                }
                else
                {
                    DoCreateRoute(FRtID, drivewayID, FDrivewayNodeID, originID, FOriginNodeID, hide, inbound);
                }

                DoPaintTIAMap();
            }

        }

        /// <summary>
        /// Switches the current development to quickest routing: it sets RouteTime, stores 1
        /// through qryUpdateRouteTime, then rebuilds the route map, recalculates routes and
        /// repaints. bRoutingChanged tells spdRtCloseClick to recalculate the distribution when the
        /// panel closes.
        /// </summary>
        public void rdoQuickestClick(object Sender, RoutedEventArgs e)
        {
            bRoutingChanged = true;

            var pPrevCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {

                FCurDev.RouteTime = true;

                try
                {
                    // Parameters are cleared first because the shared query object is reused by
                    // both route-method handlers.
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.Clear();
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.AddWithValue("@TIA_ID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.AddWithValue("@DevID", FCurDev.ID);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.AddWithValue("@RouteTime", 1);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Database errors are passed to PrepareAndRaiseException with this method's
                    // name; the outer finally still restores the cursor.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmTIA.rdoQuickestClick");
                }

                DoBuildRouteMap();
                DoCalcRoutes();
                DoPaintTIAMap();
            }
            finally
            {
                Mouse.OverrideCursor = pPrevCursor;
            }

        }

        /// <summary>
        /// Same as rdoQuickestClick but stores RouteTime false, written as 0.
        /// </summary>
        public void rdoShortestClick(object Sender, RoutedEventArgs e)
        {
            bRoutingChanged = true;

            var pPrevCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                FCurDev.RouteTime = false;


                try
                {
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.Clear();
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.AddWithValue("@TIA_ID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.AddWithValue("@DevID", FCurDev.ID);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.Parameters.AddWithValue("@RouteTime", 0);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateRouteTime.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmTIA.rdoShortestClick");
                }

                DoBuildRouteMap();
                DoCalcRoutes();
                DoPaintTIAMap();
            }
            finally
            {
                Mouse.OverrideCursor = pPrevCursor;
            }

        }
        
        /// <summary>
        /// Removes the last node of the manual path. The listbox count n is used as the FRtNodes
        /// length, since both are seeded with one entry. For n = 4, item 3 is removed, FRtNodes
        /// shrinks to 3, lngBefore = FRtNodes[2] and lngOneMore = FRtNodes[1]. For n = 2, j is -1,
        /// so lngOneMore is 0. For n = 1, the start node is kept and its neighbours are found
        /// again.
        /// </summary>
        public void spbBackClick(object Sender, RoutedEventArgs e)
        {
            int n;
            int i;
            int j;
            long lngBefore;
            long lngOneMore;

            n = lbxManualRoutes.Items.Count;

            if (n > 1)
            {
                lbxManualRoutes.Items.RemoveAt(n - 1);
                System.Array.Resize(ref FRtNodes, n - 1);
                i = n - 2;
                j = n - 3;
                lngBefore = FRtNodes[i];

                if (j < 0)
                {
                    lngOneMore = 0;
                }
                else
                {
                    lngOneMore = FRtNodes[j];
                }

                lblManual.Content = "Select highlighted intersections to establish the route.";
            }
            else
            {
                MessageBox.Show("The route origin cannot be deleted.");
                lngBefore = FRtNodes[FRtNodes.Length - 1];
                lngOneMore = 0;
            }

            // Recomputes the selectable neighbours from the new last node, passing the node before
            // it (or 0).
            DoFindAdjacentNodes(lngBefore, lngOneMore);
            // After any step back, the route can no longer be saved until it is rebuilt.
            spbSaveRoute.IsEnabled = false;
            DoPaintTIAMap();
            FRouteSaved = false;
        }

        /// <summary>
        /// Saves the manual route, hides the manual panel, leaves manual mode, takes FRtID from the
        /// selected routing row when there is one, and re-enables the routing panel.
        /// </summary>
        public void spbSaveRouteClick(object Sender, RoutedEventArgs e)
        {
            DoSaveManualRoute();
            pnlManual.Visibility = Visibility.Hidden;

            FManualRouting = false;
            if (dbgRouting.SelectedItem != null)
            {
                FRtID = Convert.ToInt64(((DataRowView)dbgRouting.SelectedItem)["RouteID"]);

            }

            pnlRouting.IsEnabled = true;
            DoPaintTIAMap();
        }

        /// <summary>
        /// The path counts as complete when its last node equals FDrivewayNodeID. In that case the
        /// user is offered a save if it is unsaved, and the manual state is reset. Otherwise,
        /// confirming the exit reverts the focused route to automatic definition, reloads the route
        /// by FRtID, and rebuilds it with DoCreateRoute.
        /// </summary>
        public void spdManualCloseClick(object Sender, RoutedEventArgs e)
        {
            long OrigIntID;
            long routeID;
            long DIntID;
            bool isHide;
            bool isInbound;


            OrigIntID = 0;



            try
            {
                if (FRtNodes[FRtNodes.Length - 1] == FDrivewayNodeID)
                {
                    // The save prompt appears only when FRouteSaved is false.
                    if (!FRouteSaved &&
                        MessageBox.Show("Do you wish to save your manual route?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        DoSaveManualRoute();
                    }

                    pnlManual.Visibility = Visibility.Hidden;
                    lbxManualRoutes.Items.Clear();
                    DoPaintTIAMap();

                    // Resetting FRtOrder and FRtID to 0 leaves no route selected for the next
                    // repaint.
                    FNodes.Clear();
                    FRtOrder = 0;
                    FRtID = 0;
                    FManualRouting = false;
                    pnlRouting.IsEnabled = true;
                    DoPaintTIAMap();
                }
                else
                {
                    // Answering No leaves the manual panel visible, which RoutingCloseClick relies
                    // on to keep the routing panel open.
                    if (MessageBox.Show("The current manual route is not fully defined. Exiting now will reset this route to be automatically defined.  Do you wish to exit now?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The RouteID of the focused grid row is the one written back as
                        // automatically defined.
                        routeID = Convert.ToInt64(((DataRowView)((GridViewBase)dbgRoutingDBTableView1).Grid.GetFocusedRow()).Row["RouteID"]);

                        try
                        {
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateDefineTIARouting.Parameters.Clear();
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateDefineTIARouting.Parameters.AddWithValue("@RouteID", routeID);
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateDefineTIARouting.ExecuteNonQuery();
                        }
                        catch(Exception ex)
                        {
                            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmTIA.spdManualCloseClick");
                        }

                        // The grid is refreshed so the route's changed Define state is shown.
                        DoRefreshGrid(dbgRoutingDBTableView1);


                        // Clears the route-method change flag and hides the group footers.
                        if (bRoutingChanged)
                        {
                            bRoutingChanged = false;
                            dbgRoutingDBTableView1.ShowGroupFooters = false;
                        }

                        if (bOmitOrManual)
                            bOmitOrManual = false;

                        pnlManual.Visibility = Visibility.Hidden;
                        lbxManualRoutes.Items.Clear();

                        FManualRouting = false;
                        pnlRouting.IsEnabled = true;

                        FPNodes.Clear();

                        // Reloads the route's origin, driveway, Hide and Inbound values so the
                        // automatic path can be rebuilt, resolving both nodes for the current
                        // development.
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetRouteByID.Parameters.Clear();
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetRouteByID.Parameters.AddWithValue("@pID", FRtID);

                        using (var tmpRoutesRows = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetRouteByID.ExecuteReader())
                        {
                            // Only the first row returned by the reader is used.
                            tmpRoutesRows.Read();

                            OrigIntID = Convert.ToInt64(tmpRoutesRows["OriginID"]);
                            FOriginNodeID = SynchroDesktopSession.ProjectModel.DatabaseTIA.GetOriginNodeID(OrigIntID, FCurDev.ID);
                            DIntID = Convert.ToInt64(tmpRoutesRows["DrivewayID"]);
                            FDrivewayNodeID = SynchroDesktopSession.ProjectModel.DatabaseTIA.GetDrivewayNodeID(DIntID, FCurDev.ID);
                            isHide = Convert.ToBoolean(tmpRoutesRows["Hide"]);
                            isInbound = Convert.ToBoolean(tmpRoutesRows["Inbound"]);

                        }

                        // Same start/end ordering as ToggleManualDefine: inbound runs origin to
                        // driveway, outbound runs driveway to origin.
                        if (isInbound)
                        {
                            DoCreateRoute(FRtID, OrigIntID, FOriginNodeID, DIntID, FDrivewayNodeID, isHide, isInbound);
                        }
                        else
                        {
                            DoCreateRoute(FRtID, DIntID, FDrivewayNodeID, OrigIntID, FOriginNodeID, isHide, isInbound);
                        }

                        dbgRoutingDBTableView1.RefreshDataSourceAsync();
                        DoPaintTIAMap();
                    }
                }
            }
            finally
            {
                // Runs in finally, so the screen state is refreshed whichever branch ran and even
                // when an exception escapes.
                DoHandleScreenGUI();
            }


        }

        /// <summary>
        /// Stores the chosen route method for the current development, with true for quickest. It
        /// then hides the routing panel, repaints, and recalculates the distribution only when a
        /// route-method handler set bRoutingChanged. The flag is not cleared here.
        /// </summary>
        public void spdRtCloseClick(object Sender, RoutedEventArgs e)
        {
            void spdRtCloseClick_SaveDevRouteMethod(long ID, bool Method)
            {
                SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateDevRouteMethod.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateDevRouteMethod.Parameters.AddWithValue("@pID", ID);
                SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateDevRouteMethod.Parameters.AddWithValue("@pRT", Method);
                SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdateDevRouteMethod.ExecuteNonQuery();
            };

            try
            {
                // Get the route method
                if (rdoQuickest.IsChecked.Value)
                {
                    spdRtCloseClick_SaveDevRouteMethod(FCurDev.ID, true);
                }
                else
                {
                    spdRtCloseClick_SaveDevRouteMethod(FCurDev.ID, false);
                }

                pnlRouting.Visibility = Visibility.Hidden;
                DoPaintTIAMap();

                // GR Routes must be updated if the route method changes
                if (bRoutingChanged)
                    DoCalculateDistribution();
            }
            finally
            {
                DoHandleScreenGUI();
            }

        }

    

        /// <summary>
        /// If the manual panel is open, the manual-close logic runs first. The routing panel is
        /// then closed only if the manual panel has become hidden, so declining to exit an
        /// incomplete manual route keeps both panels open.
        /// </summary>
        public void RoutingCloseClick(object Sender, RoutedEventArgs e)
        {
            if (pnlManual.IsVisible)
                spdManualCloseClick(this,null);
            if (!pnlManual.IsVisible)
                spdRtCloseClick(this,null);

        }

        /// <summary>
        /// Runs only once the routing panel is loaded. It sizes the routing columns from the grid
        /// width and filters the routing view by development, TIA and, for the direction tabs, the
        /// Inbound flag.
        /// </summary>
        public void RoutingViewChanged(object Sender, RoutedEventArgs e)
        {

            if (pnlRouting.IsLoaded)
            {
                string OriRoute = string.Empty;
                int W;

                // W is the grid width minus 24. For an ActualWidth of 824, W is 800, giving column
                // widths of 96, 120, 448 and 136, which add up to 800.
                W = (int)(dbgRouting.ActualWidth - 24);

                dbgRoutingTableOrigin.Width = Math.Round(Convert.ToDouble(W * 0.12), MidpointRounding.ToEven);
                dbgRoutingTableDriveway.Width = Math.Round(Convert.ToDouble(W * 0.15), MidpointRounding.ToEven);
                dbgRoutingTableRoute.Width = Math.Round(Convert.ToDouble(W * 0.56), MidpointRounding.ToEven);
                dbgRoutingTableActions.Width = Math.Round(Convert.ToDouble(W * 0.17), MidpointRounding.ToEven);

                // Values are quoted and single quotes are doubled, as DataView RowFilter syntax
                // requires. For example, DevID 7 and TIAID 2 give "DevID = '7' AND TIA_ID = '2' ",
                // and the trailing space lets the Inbound clause be appended.
                OriRoute = "DevID = '" + Convert.ToString(FCurDev.ID).Replace("'", "''") + "' AND TIA_ID = '" + Convert.ToString(SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID).Replace("'", "''") + "' ";

                // The two direction tabs are kept mutually exclusive by setting both IsChecked
                // values here.
                if (Sender == InboundRoutingTab)
                {
                    InboundRoutingTab.IsChecked = true;
                    OutboundRoutingTab.IsChecked = false;
                    OriRoute = OriRoute + "AND Inbound = 1 ";
                }
                else if (Sender == OutboundRoutingTab)
                {
                    InboundRoutingTab.IsChecked = false;
                    OutboundRoutingTab.IsChecked = true;
                    OriRoute = OriRoute + "AND Inbound = 0 ";
                }
                else
                {
                    // Any other sender gets no direction filter. The route column widens to 78% of
                    // W (624 when W is 800) and the actions column is hidden.
                    dbgRoutingTableRoute.Width = Math.Round(Convert.ToDouble(W * 0.78), MidpointRounding.ToEven);
                    dbgRoutingTableActions.Visible = false;
                }

                ((DataView)dbgRouting.ItemsSource).RowFilter = OriRoute;

                // Only when the filter leaves rows: the selection is cleared, the focused-record
                // handler is called with null items to resync the dependent state, and the map is
                // repainted.
                if (((DataView)dbgRouting.ItemsSource).Count > 0)
                {
                    dbgRouting.SelectedItems.Clear();
                    vwSharedFocusedRecordChanged(dbgRouting, new CurrentItemChangedEventArgs(dbgRouting, null, null));
                    DoPaintTIAMap();

                }

            }

        }

        /// <summary>
        /// Writes the edited trip percentage for the active direction's view, recalculates the
        /// pass-by volume for the current development, and refreshes that view.
        /// </summary>
        public void colTripDistSharedTripPercPropertiesEditValueChanged(object Sender, CellValueChangedEventArgs e)
        {
            TableView sView;

            if (InboundTripDistTab.IsChecked.GetValueOrDefault())
            {
                sView = vwTripDistInbound;
            }
            else
            {
                sView = vwTripDistOutbound;
            }


            // The record ID comes from the grid's selected row, not from e.Row.
            long recId = Convert.ToInt64(((DataRowView)sView.Grid.SelectedItem).Row["RecID"]);
            
            SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdateTripDistTripPerc(recId, Convert.ToDouble(e.Value));
            SynchroDesktopSession.ProjectModel.DatabaseTIA.CalcPassByVolume(FCurDev.ID);
            sView.RefreshDataSourceAsync();

        }

        /// <summary>
        /// Stores the Show Node setting, saves it as a default, and repaints the map so nodes are
        /// shown or hidden.
        /// </summary>
        public void cxBarCBShowNodePropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            FShowNode = Convert.ToBoolean(cxBarCBShowNode.EditValue);
            DoSaveDefaults();
            DoPaintTIAMap();

        }

        /// <summary>
        /// Skipped while a development is loading. It runs qryGetSumOfPercInOut for the current
        /// development and then updates the pass-by group summaries; errors are reported under this
        /// method's name.
        /// </summary>
        public void dbgPassByDBTableView1DataControllerSummaryAfterSummary()
        {
            if (FIsDevelopmentLoading)
                return;

            try
            {
                SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetSumOfPercInOut.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetSumOfPercInOut.Parameters.AddWithValue("@DevId", FCurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetSumOfPercInOut.ExecuteScalar();

                dbgPassBy.UpdateGroupSummary();

            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmTIA.dbgPassByDBTableView1DataControllerSummaryAfterSummary");
            }
        }

        /// <summary>
        /// Skipped while a development is loading. The edited pass-by row is written first, then
        /// the trip-distribution pass-by data is fetched, and finally the pass-by volume for the
        /// current development is recalculated.
        /// </summary>
        public void dbgPassByDBTableView1EditValueChanged(object Sender, CellValueChangedEventArgs e)
        {
            if (FIsDevelopmentLoading)
                return;


            SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdateTblPBDist(((DataRowView)e.Row).Row);
            GetTripDistPassBy();
            SynchroDesktopSession.ProjectModel.DatabaseTIA.CalcPassByVolume(FCurDev.ID);

        }
    }
}
