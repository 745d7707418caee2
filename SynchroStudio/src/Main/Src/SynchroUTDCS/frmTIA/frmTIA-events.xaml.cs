/*
 * Handles the TIA form's button, radio, grid and tab events. Route choices and pass-by flags are
 * written through parameterized dmTIA queries, and the form's shared route state (FRtID, FRtNodes,
 * FManualRouting, FRouteSaved, FOriginNodeID, FDrivewayNodeID) is kept in step with the grid
 * selection before DoPaintTIAMap is called. A manual route goes through these steps:
 * ToggleManualDefine seeds FRtNodes and lbxManualRoutes with one start node, spbBackClick trims
 * both by one entry, and spbSaveRouteClick or spdManualCloseClick ends the session.
 * FFocusedViewChanging and FIsDevelopmentLoading stop selection handlers from acting while tabs
 * switch or data loads, and the panel-close handlers run DoHandleScreenGUI in finally blocks.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using CommonExceptionsUnit;
using DevExpress.Xpf.Grid;
using Microsoft.Data.Sqlite;
using SynchroStudio.Models.V12.Core;
using static SynTIADM.SynTIADMUnit;

namespace SynTIAFrm
{
    partial class TfrmTIA
    {
        #region ButtonEvents

        /// <summary>
        /// Switches one routing grid row between manual definition and automatic creation, chosen
        /// by its Define column. Convert throws InvalidCastException if any of the six read columns
        /// holds DBNull, so the row must be fully populated.
        /// </summary>
        private void ToggleManualDefine(DataRow row)
        {
            bool hide = false;
            bool inband = false;
            long originID = 0;
            long drivewayID = 0;
            // FRtID is set before branching so both branches, and later handlers such as
            // spdManualCloseClick, work on this route.
            this.FRtID = Convert.ToInt64(row["RouteID"]);
            bool isDefined = Convert.ToBoolean(row["Define"]);
            hide = Convert.ToBoolean(row["Hide"]);
            inband = Convert.ToBoolean(row["Inbound"]);
            originID = Convert.ToInt64(row["OriginID"]);
            drivewayID = Convert.ToInt64(row["DrivewayID"]);
            // Define true starts a manual session. The panel is shown, the save button starts
            // disabled, and the stored path, FPNodes and the node list are cleared so the user
            // builds the route from scratch.
            if (isDefined)
            {
                this.FOriginNodeID = this.DoGetOriginNode(originID, FCurDev.ID);
                this.FDrivewayNodeID = this.DoGetDrivewayNode(drivewayID, FCurDev.ID);
                pnlManual.Visibility = Visibility.Visible;
                lblManual.Content = "Select highlighted intersections to establish the route.";
                spbSaveRoute.IsEnabled = false;
                FManualRouting = true;
                this.DoClearRoutePath(this.FRtID);
                FPNodes.Clear();
                lbxManualRoutes.Items.Clear();
                this.FInboundRoute = inband;
                // Inbound routes start at the origin node, outbound ones at the driveway node.
                // FRtNodes is cut to length 1 and the list gets one entry, so both hold the same
                // count; spbBackClick depends on that match.
                if (inband)
                {
                    var nodeFrom = FNet.NetNode(Convert.ToInt32(FOriginNodeID));
                    lbxManualRoutes.Items.Add(new RouteNodeViewModel() { NodeID = Convert.ToInt32(FOriginNodeID), StreetName = TCNode.GetIntersectionName(nodeFrom) });
                    Array.Resize(ref FRtNodes, 1);
                    this.FRtNodes[0] = FOriginNodeID;
                    // A previous-node argument of 0 means no node precedes the start; spbBackClick
                    // passes 0 the same way when only the start remains.
                    this.DoFindAdjacentNodes(FOriginNodeID, 0);
                }
                else
                {
                    var nodeFrom = FNet.NetNode(Convert.ToInt32(FDrivewayNodeID));
                    lbxManualRoutes.Items.Add(new RouteNodeViewModel() { NodeID = Convert.ToInt32(FDrivewayNodeID), StreetName = TCNode.GetIntersectionName(nodeFrom) });
                    Array.Resize(ref FRtNodes, 1);
                    this.FRtNodes[0] = FDrivewayNodeID;
                    this.DoFindAdjacentNodes(FDrivewayNodeID, 0);
                }
                this.DoPaintTIAMap();
                // Left false so that spdManualCloseClick offers to save before closing.
                this.FRouteSaved = false;
            }
            else
            {
                // Define false leaves manual mode. Node IDs are looked up again and the route is
                // rebuilt automatically with DoCreateRoute.
                this.FManualRouting = false;
                pnlManual.Visibility = Visibility.Hidden;
                FPNodes.Clear();
                this.FOriginNodeID = DoGetOriginNode(originID, FCurDev.ID);
                this.FDrivewayNodeID = DoGetDrivewayNode(drivewayID, FCurDev.ID);
                // The ID/node pairs swap places with direction: inbound passes origin first and
                // driveway second, outbound the reverse. The first pair is always the end the
                // manual branch starts from.
                if (inband)
                {
                    this.DoCreateRoute(FRtID, originID, this.FOriginNodeID, drivewayID, this.FDrivewayNodeID, hide, inband);
                }
                else
                {
                    this.DoCreateRoute(FRtID, drivewayID, this.FDrivewayNodeID, originID, this.FOriginNodeID, hide, inband);
                }
                DoPaintTIAMap();
            }
        }

        /// <summary>
        /// Selects the quickest (time-based) routing for the current device, stores RouteTime = 1,
        /// then runs DoBuildRouteMap, DoCalcRoutes and DoPaintTIAMap in that order. bRoutingChanged
        /// makes spdRtCloseClick run DoCalculateDistribution later.
        /// </summary>
        public void rdoQuickestClick(object Sender, RoutedEventArgs e)
        {
            bRoutingChanged = true;
            // The previous override cursor is kept and restored in finally, so the wait cursor is
            // cleared even if a rebuild step throws.
            Cursor cr = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The in-memory flag is changed before the database write, so it holds the new
                // value even when the query fails.
                this.FCurDev.RouteTime = true;
                try
                {
                    dmTIA.qryUpdateRouteTime.Parameters.Clear();
                    dmTIA.qryUpdateRouteTime.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                    dmTIA.qryUpdateRouteTime.Parameters.AddWithValue("@DevID", this.FCurDev.ID);
                    dmTIA.qryUpdateRouteTime.Parameters.AddWithValue("@RouteTime", 1);
                    dmTIA.qryUpdateRouteTime.ExecuteNonQuery();
                }
                catch (Exception Excp)
                {
                    // Query errors go to PrepareAndRaiseException; if that call returns, the route
                    // rebuild below still runs.
                    CommonExceptionsUnitUnit.PrepareAndRaiseException(Excp.Message, "TfrmTIA.rdoQuickestClick", TExceptionLevel.elCritical, "Main");
                }
                DoBuildRouteMap();
                DoCalcRoutes();
                this.DoPaintTIAMap();
            }
            finally
            {
                Mouse.OverrideCursor = cr;
            }
        }

        /// <summary>
        /// Mirror of rdoQuickestClick for shortest routing: RouteTime becomes false and the stored
        /// value is 0, followed by the same rebuild sequence.
        /// </summary>
        public void rdoShortestClick(object Sender, RoutedEventArgs e)
        {
            bRoutingChanged = true;
            Cursor cr = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                this.FCurDev.RouteTime = false;
                try
                {
                    dmTIA.qryUpdateRouteTime.Parameters.Clear();
                    dmTIA.qryUpdateRouteTime.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                    dmTIA.qryUpdateRouteTime.Parameters.AddWithValue("@DevID", this.FCurDev.ID);
                    dmTIA.qryUpdateRouteTime.Parameters.AddWithValue("@RouteTime", 0);
                    dmTIA.qryUpdateRouteTime.ExecuteNonQuery();
                }
                catch (Exception Excp)
                {
                    CommonExceptionsUnitUnit.PrepareAndRaiseException(Excp.Message, "TfrmTIA.rdoShortestClick", TExceptionLevel.elCritical, "Main");
                }
                DoBuildRouteMap();
                DoCalcRoutes();
                this.DoPaintTIAMap();
            }
            finally
            {
                Mouse.OverrideCursor = cr;
            }
        }

        /// <summary>
        /// Removes the last node of the manual route and recomputes the choices from the new end.
        /// Example with list and FRtNodes both [A,B,C]: C is removed, the array shrinks to [A,B],
        /// newLastNode = B and preLastToLastNode = A, so DoFindAdjacentNodes(B, A) runs.
        /// </summary>
        public void spbBackClick(object Sender, RoutedEventArgs e)
        {
            int items = 0;
            int preLastNode = 0;
            int preLastNode2 = 0;
            long newLastNode = 0;
            long preLastToLastNode = 0;
            items = this.lbxManualRoutes.Items.Count;
            // With two entries the array shrinks to [A], preLastNode2 becomes -1, and 0 is passed
            // as the previous node.
            if (items > 1)
            {
                lbxManualRoutes.Items.RemoveAt((items - 1));
                Array.Resize(ref this.FRtNodes, items - 1);
                preLastNode = (items - 2);
                preLastNode2 = (items - 3);
                newLastNode = this.FRtNodes[preLastNode];
                if (preLastNode2 < 0)
                {
                    preLastToLastNode = 0;
                }
                else
                {
                    preLastToLastNode = this.FRtNodes[preLastNode2];
                }
                this.lblManual.Content = "Select highlighted intersections to establish the route.";
            }
            else
            {
                // A single entry is the start node; it stays, and adjacency is recomputed from it
                // with no previous node.
                MessageBox.Show(@"The route origin cannot be deleted.");
                newLastNode = this.FRtNodes[(this.FRtNodes.Length - 1)];
                preLastToLastNode = 0;
            }
            this.DoFindAdjacentNodes(newLastNode, preLastToLastNode);
            // Any change invalidates completion and saved state, so save is disabled and
            // FRouteSaved is cleared.
            this.spbSaveRoute.IsEnabled = false;
            this.DoPaintTIAMap();
            this.FRouteSaved = false;
        }

        /// <summary>
        /// Saves the manual route, leaves manual mode and re-enables the routing panel. FRtID is
        /// re-read from the grid's selected row when one exists, otherwise it keeps its value.
        /// </summary>
        public void spbSaveRouteClick(object Sender, RoutedEventArgs e)
        {
            this.DoSaveManualRoute();
            pnlManual.Visibility = Visibility.Hidden;
            this.FManualRouting = false;
            if (dbgRouting.SelectedItem as DataRowView != null)
                this.FRtID = Convert.ToInt64((dbgRouting.SelectedItem as DataRowView)["RouteID"]);
            this.pnlRouting.IsEnabled = true;
            this.DoPaintTIAMap();
        }

        /// <summary>
        /// Closes the manual-route panel. A route counts as complete when the last entry of
        /// FRtNodes equals FDrivewayNodeID. Complete routes may be saved, and then the session
        /// state is reset. Incomplete routes, after confirmation, are reset to automatic in the
        /// database and rebuilt. Answering No leaves the panel open. DoHandleScreenGUI runs in
        /// every case.
        /// </summary>
        public void spdManualCloseClick(object Sender, RoutedEventArgs e)
        {
            long originID = 0;
            long drivewayID = 0;
            long curID = 0;
            bool hide = false;
            bool inband = false;
            try
            {
                if (this.FRtNodes[(this.FRtNodes.Length - 1)] == this.FDrivewayNodeID)
                {
                    // The save prompt appears only if nothing was saved since the last edit.
                    if (!this.FRouteSaved)
                    {
                        if (MessageBox.Show("Do you wish to save your manual route?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            DoSaveManualRoute();
                        }
                    }
                    pnlManual.Visibility = Visibility.Hidden;
                    lbxManualRoutes.Items.Clear();
                    DoPaintTIAMap();
                    // FRtID and FRtOrder are zeroed, so no route stays current after a completed
                    // session.
                    FNodes.Clear();
                    FRtOrder = 0;
                    FRtID = 0;
                    FManualRouting = false;
                    pnlRouting.IsEnabled = true;
                    DoPaintTIAMap();
                }
                else
                {
                    if (MessageBox.Show("The current manual route is not fully defined. Exiting now will reset this route to be automatically defined.  Do you wish to exit now?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The Define reset targets the grid's focused row. The route details read
                        // below come from FRtID, so both must refer to the same route.
                        curID = Convert.ToInt64((dbgRoutingDBTableView1.Grid.GetFocusedRow() as DataRowView).Row["RouteID"]);
                        try
                        {
                            dmTIA.qryUpdateDefineTIARouting.Parameters.Clear();
                            dmTIA.qryUpdateDefineTIARouting.Parameters.AddWithValue("@RouteID", curID);
                            dmTIA.qryUpdateDefineTIARouting.ExecuteNonQuery();
                        }
                        catch (Exception Excp)
                        {
                            CommonExceptionsUnitUnit.PrepareAndRaiseException(Excp.Message, "TfrmTIA.spdManualCloseClick", TExceptionLevel.elCritical, "Main");
                        }
                        DoRefreshGrid(this.dbgRoutingDBTableView1);
                        // The pending routing-change flag is consumed here and group footers are
                        // hidden. bOmitOrManual is cleared as well.
                        if (this.bRoutingChanged)
                        {
                            this.bRoutingChanged = false;
                            this.dbgRoutingDBTableView1.ShowGroupFooters = false;
                        }
                        if (this.bOmitOrManual)
                        {
                            this.bOmitOrManual = false;
                        }
                        pnlManual.Visibility = Visibility.Hidden;
                        lbxManualRoutes.Items.Clear();
                        FManualRouting = false;
                        pnlRouting.IsEnabled = true;
                        FPNodes.Clear();
                        dmTIA.qryGetRouteByID.Parameters.Clear();
                        dmTIA.qryGetRouteByID.Parameters.AddWithValue("@pID", this.FRtID);
                        // Only the first returned row is read. OriginID, DrivewayID, Hide and
                        // Inbound are taken from it, and the reader is closed before DoCreateRoute
                        // runs.
                        SqliteDataReader dsRoute = dmTIA.qryGetRouteByID.ExecuteReader();
                        dsRoute.Read();
                        originID = Convert.ToInt64(dsRoute["OriginID"]);
                        this.FOriginNodeID = dmTIA.GetOriginNodeID(originID, FCurDev.ID);
                        drivewayID = Convert.ToInt64(dsRoute["DrivewayID"]);
                        this.FDrivewayNodeID = dmTIA.GetDrivewayNodeID(drivewayID, FCurDev.ID);
                        hide = Convert.ToBoolean(dsRoute["Hide"]);
                        inband = Convert.ToBoolean(dsRoute["Inbound"]);
                        dsRoute.Close();
                        // Same argument order as ToggleManualDefine: inbound passes origin first,
                        // outbound passes driveway first.
                        if (inband)
                        {
                            DoCreateRoute(FRtID, originID, FOriginNodeID, drivewayID, FDrivewayNodeID, hide, inband);
                        }
                        else
                        {
                            DoCreateRoute(FRtID, drivewayID, FDrivewayNodeID, originID, FOriginNodeID, hide, inband);
                        }
                        this.dbgRoutingDBTableView1.RefreshDataSourceAsync();
                        DoPaintTIAMap();
                    }
                }
            }
            finally
            {
                DoHandleScreenGUI();
            }
        }

        /// <summary>
        /// Stores the device's routing method from the quickest radio button, hides the routing
        /// panel, and recalculates distribution only if routing changed. IsChecked.Value throws if
        /// IsChecked is null. Query errors are not caught here, but the finally block still runs
        /// DoHandleScreenGUI.
        /// </summary>
        public void spdRtCloseClick(object Sender, RoutedEventArgs e)
        {
            Action<long, bool> saveDevRouteMethodMethod = null;

            saveDevRouteMethodMethod =
              (long ID, bool method) =>
                {
                    dmTIA.qryUpdateDevRouteMethod.Parameters.Clear();
                    dmTIA.qryUpdateDevRouteMethod.Parameters.AddWithValue("@pID", ID);
                    dmTIA.qryUpdateDevRouteMethod.Parameters.AddWithValue("@pRT", method);
                    dmTIA.qryUpdateDevRouteMethod.ExecuteNonQuery();
                };

            try
            {
                if (rdoQuickest.IsChecked.Value)
                {
                    saveDevRouteMethodMethod(this.FCurDev.ID, true);
                }
                else
                {
                    saveDevRouteMethodMethod(this.FCurDev.ID, false);
                }
                pnlRouting.Visibility = Visibility.Hidden;
                DoPaintTIAMap();
                // bRoutingChanged is set by the quickest and shortest handlers; it is not cleared
                // here.
                if (bRoutingChanged)
                {
                    DoCalculateDistribution();
                }
            }
            finally
            {
                DoHandleScreenGUI();
            }
        }

        /// <summary>
        /// The order matters. The manual close runs first and leaves pnlManual visible when the
        /// user declines to exit, so the second check then skips closing the routing panel. Both
        /// callees ignore their event arguments, so null is passed.
        /// </summary>
        public void RoutingCloseClick(object Sender, RoutedEventArgs e)
        {
            if (pnlManual.IsVisible)
            {
                spdManualCloseClick(this, null);
            }
            if (!pnlManual.IsVisible)
            {
                spdRtCloseClick(this, null);
            }
        }

        /// <summary>
        /// Sizes the routing columns from the grid width and filters the routing DataView to the
        /// current device, TIA and direction. Example: ActualWidth 1024 gives sWidth 1000 and
        /// widths 120, 150, 560 and 170, which sum to sWidth. MidpointRounding.ToEven rounds exact
        /// halves to the even whole number.
        /// </summary>
        public void RoutingViewChanged(object Sender, RoutedEventArgs e)
        {
            if (this.pnlRouting.IsLoaded)
            {
                string routing_filter = string.Empty;
                int sWidth = 0;
                sWidth = (int)(this.dbgRouting.ActualWidth - 24);
                dbgRoutingTableOrigin.Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.12)), MidpointRounding.ToEven));
                dbgRoutingTableDriveway.Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.15)), MidpointRounding.ToEven));
                dbgRoutingTableRoute.Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.56)), MidpointRounding.ToEven));
                dbgRoutingTableActions.Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.17)), MidpointRounding.ToEven));
                // RowFilter uses DataView expression syntax, in which single quotes inside a
                // literal are doubled. For DevID 7 and TIAID 3 the filter starts "DevID = '7' AND
                // TIA_ID = '3' ".
                routing_filter = "DevID = " + "'" + Convert.ToString(this.FCurDev.ID).Replace("'", "''") + "'" + " AND TIA_ID = " + "'" + Convert.ToString(dmTIA.TIAID).Replace("'", "''") + "'" + " ";
                if (Sender == InboundRoutingTab)
                {
                    this.InboundRoutingTab.IsChecked = true;
                    this.OutboundRoutingTab.IsChecked = false;
                    routing_filter = routing_filter + "AND Inbound = " + 1 + " ";
                }
                else if (Sender == OutboundRoutingTab)
                {
                    this.InboundRoutingTab.IsChecked = false;
                    this.OutboundRoutingTab.IsChecked = true;
                    routing_filter = routing_filter + "AND Inbound = " + 0 + " ";
                }
                else
                {
                    dbgRoutingTableRoute.Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.78)), MidpointRounding.ToEven));
                    dbgRoutingTableActions.Visible = false;
                }
                if (dbgRouting.ItemsSource is DataView dataViewRouting)
                    dataViewRouting.RowFilter = routing_filter;
                // On a non-empty view, selection is cleared and the focus handler is called with a
                // null item. That handler selects the first row and takes FRtID from it.
                if (dbgRouting.ItemsSource is DataView dataViewRouting2 && dataViewRouting2.Count > 0)
                {
                    dbgRouting.SelectedItems.Clear();
                    vwSharedFocusedRecordChanged(dbgRouting, new CurrentItemChangedEventArgs(dbgRouting, null, null));
                    DoPaintTIAMap();
                }
            }
        }

        /// <summary>
        /// Saves an edited trip percentage for the selected row of whichever trip-distribution view
        /// is active, then recalculates pass-by volume before refreshing. A selected row must
        /// exist, or the RecID lookup throws.
        /// </summary>
        public void colTripDistSharedTripPercPropertiesEditValueChanged(object Sender, CellValueChangedEventArgs e)
        {
            TableView tv = null;
            long distID = 0;
            if (InboundTripDistTab.IsChecked.GetValueOrDefault() == true)
            {
                tv = vwTripDistInbound;
            }
            else
            {
                tv = vwTripDistOutbound;
            }
            distID = Convert.ToInt64((tv.Grid.SelectedItem as DataRowView).Row["RecID"]);
            dmTIA.UpdateTripDistTripPerc(distID, System.Convert.ToDouble(e.Value));
            dmTIA.CalcPassByVolume(FCurDev.ID);
            tv.RefreshDataSourceAsync();
        }

        /// <summary>
        /// Convert.ToBoolean returns false for a null EditValue. The setting is saved through
        /// DoSaveDefaults before the map is repainted.
        /// </summary>
        public void cxBarCBShowNodePropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            this.FShowNode = Convert.ToBoolean(cxBarCBShowNode.EditValue);
            DoSaveDefaults();
            DoPaintTIAMap();
        }

        #endregion

        #region GridViewEvents

        /// <summary>
        /// Skipped while the development loads. Otherwise it runs the in/out percentage sum query
        /// for the current device, then refreshes the pass-by group summaries.
        /// </summary>
        public void dbgPassByDBTableView1DataControllerSummaryAfterSummary()
        {
            if (FIsDevelopmentLoading)
                return;
            try
            {
                dmTIA.qryGetSumOfPercInOut.Parameters.Clear();
                dmTIA.qryGetSumOfPercInOut.Parameters.AddWithValue("@DevId", FCurDev.ID);
                dmTIA.qryGetSumOfPercInOut.ExecuteScalar();
                dbgPassBy.UpdateGroupSummary();
            }
            catch (Exception Excp)
            {
                CommonExceptionsUnitUnit.PrepareAndRaiseException(Excp.Message, "TfrmTIA.dbgPassByDBTableView1DataControllerSummaryAfterSummary", TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// The edited row is written first, so GetTripDistPassBy and CalcPassByVolume see the new
        /// value.
        /// </summary>
        public void dbgPassByDBTableView1EditValueChanged(object Sender, CellValueChangedEventArgs e)
        {
            if (FIsDevelopmentLoading)
                return;
            dmTIA.UpdateTblPBDist((e.Row as DataRowView).Row);
            GetTripDistPassBy();
            dmTIA.CalcPassByVolume(this.FCurDev.ID);
        }

        /// <summary>
        /// Sets pass-by columns 0, 4, 5, 6 and 7 to 15%, 50%, 12%, 14% and 9% of the width minus
        /// 24, which totals 100%; other columns keep their widths. Example: width 424 gives 400,
        /// then 60, 200, 48, 56 and 36.
        /// </summary>
        public void dbgPassByResize(object Sender, SizeChangedEventArgs e)
        {
            int sWidth = 0;
            sWidth = (int)(e.NewSize.Width - 24);
            dbgPassByDBTableView1.Grid.Columns[0].Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.15)), MidpointRounding.ToEven));
            dbgPassByDBTableView1.Grid.Columns[4].Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.5)), MidpointRounding.ToEven));
            dbgPassByDBTableView1.Grid.Columns[5].Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.12)), MidpointRounding.ToEven));
            dbgPassByDBTableView1.Grid.Columns[6].Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.14)), MidpointRounding.ToEven));
            dbgPassByDBTableView1.Grid.Columns[7].Width = Convert.ToDouble(Math.Round(Convert.ToDouble((sWidth * 0.09)), MidpointRounding.ToEven));
        }

        #endregion

        #region Tags
        /// <summary>
        /// Shows one trip-distribution grid and hides the other. Any sender other than the inbound
        /// tab selects outbound.
        /// </summary>
        public void TripDistributionViewChanged(object Sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                // While this flag is true, vwSharedFocusedRecordChanged returns at once, so
                // selection events raised by the switch cannot change FRtID. It is reset in
                // finally even if the switch throws.
                this.FFocusedViewChanging = true;
                try
                {
                    if (Sender == InboundTripDistTab)
                    {
                        this.InboundTripDistTab.IsChecked = true;
                        this.OutboundTripDistTab.IsChecked = false;
                        this.TripDistInboundGridContainer.Visibility = Visibility.Visible;
                        this.TripDistOutboundGridContainer.Visibility = Visibility.Hidden;

                        SetInboundOutboundView(this.vwTripDistInbound);
                    }
                    else
                    {
                        this.InboundTripDistTab.IsChecked = false;
                        this.OutboundTripDistTab.IsChecked = true;
                        this.TripDistInboundGridContainer.Visibility = Visibility.Hidden;
                        this.TripDistOutboundGridContainer.Visibility = Visibility.Visible;

                        SetInboundOutboundView(this.vwTripDistOutbound);
                    }
                }
                finally
                {
                    this.FFocusedViewChanging = false;
                }
            }
        }

        /// <summary>
        /// Same tab-switch pattern as TripDistributionViewChanged, applied to the trip-assignment
        /// grids.
        /// </summary>
        public void TripAssignmentViewChanged(object Sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                this.FFocusedViewChanging = true;
                try
                {
                    if (Sender == InboundTripAssignTab)
                    {
                        this.InboundTripAssignTab.IsChecked = true;
                        this.OutboundTripAssignTab.IsChecked = false;
                        this.TripAssignInboundGridContainer.Visibility = Visibility.Visible;
                        this.TripAssignOutboundGridContainer.Visibility = Visibility.Hidden;

                        SetInboundOutboundView(this.vwTripAssnInbound);
                    }
                    else
                    {
                        this.InboundTripAssignTab.IsChecked = false;
                        this.OutboundTripAssignTab.IsChecked = true;
                        this.TripAssignInboundGridContainer.Visibility = Visibility.Hidden;
                        this.TripAssignOutboundGridContainer.Visibility = Visibility.Visible;

                        SetInboundOutboundView(this.vwTripAssnOutbound);
                    }
                }
                finally
                {
                    this.FFocusedViewChanging = false;
                }
            }
        }
        /// <summary>
        /// Makes the given view's selected route current. FRtID stays -1 when there is no row or
        /// the row is detached or deleted, since reading fields of a deleted DataRow throws.
        /// </summary>
        public void SetInboundOutboundView(TableView oView)
        {
            FRtID = -1;
            DataRowView drvRow = null;
            drvRow = (oView.Grid.SelectedItem as DataRowView);
            if (drvRow == null || drvRow.Row.RowState == DataRowState.Detached || drvRow.Row.RowState == DataRowState.Deleted)
            {
                DoPaintTIAMap();
                return;
            }
            FRtID = Convert.ToInt64(drvRow.Row["RouteID"]);
            DoPaintTIAMap();
        }

        /// <summary>
        /// On a left press, stores the element named by the sender's Tag as _dragElement and the
        /// press point relative to the window as _dragStart. A sender or Tag that is not a
        /// FrameworkElement gives a null _dragElement.
        /// </summary>
        public void PanelHeaderMouseDown(object Sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                var element = (Sender as FrameworkElement)?.Tag as FrameworkElement;
                _dragElement = element;
                _dragStart = e.GetPosition(this);
            }
        }

        /// <summary>
        /// Turns pass-by off: stores PassBy = 0 for the device, hides the pass-by grid and zeroes
        /// FPNodes' companion total FPBNet.
        /// </summary>
        public void rdoPBNClick(object Sender, RoutedEventArgs e)
        {
            FCurDev.PassBy = false;
            try
            {
                dmTIA.qryUpdatePassByTIADev.Parameters.Clear();
                dmTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                dmTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@DevID", this.FCurDev.ID);
                dmTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@PassBy", 0);
                dmTIA.qryUpdatePassByTIADev.ExecuteNonQuery();
            }
            catch (Exception Excp)
            {
                CommonExceptionsUnitUnit.PrepareAndRaiseException(Excp.Message, "TfrmTIA.rdoPBNClick", TExceptionLevel.elCritical, "Main");
            }
            this.dbgPassByPanel.Visibility = Visibility.Hidden;
            this.FPBNet = 0;
        }

        /// <summary>
        /// Turns pass-by on and stores PassBy = 1. If DoPassByExists finds no pass-by routes for
        /// the device, the radio buttons revert to No and the grid stays hidden; otherwise the grid
        /// is shown and refreshed.
        /// </summary>
        public void rdoPBYClick(object Sender, RoutedEventArgs e)
        {
            FCurDev.PassBy = true;
            try
            {
                dmTIA.qryUpdatePassByTIADev.Parameters.Clear();
                dmTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                dmTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@DevID", this.FCurDev.ID);
                dmTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@PassBy", 1);
                dmTIA.qryUpdatePassByTIADev.ExecuteNonQuery();
            }
            catch (Exception Excp)
            {
                CommonExceptionsUnitUnit.PrepareAndRaiseException(Excp.Message, "TfrmTIA.rdoPBYClick", TExceptionLevel.elCritical, "Main");
            }
            if (!DoPassByExists(FCurDev.ID))
            {
                //add prompt for removal from trip generation
                if (_tripGenerationOutput.OutputModel.PassByIn > 0 && MessageBox.Show(@"There are no valid routes available for pass-by calculation.  Do you wish to remove pass-by volume from Trip Generation?", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    _tripGenerationOutput.OutputModel.PassByInManual = 0;
                    dmTIA.InsManualTG(FCurDev.ID, _tripGenerationOutput.OutputModel.TripsIn, _tripGenerationOutput.OutputModel.TripsOut, _tripGenerationOutput.OutputModel.TripsTotal, _tripGenerationOutput.OutputModel.PassByIn, _tripGenerationOutput.OutputModel.PassByOut, _tripGenerationOutput.OutputModel.PassByTotal, _tripGenerationOutput.OutputModel.AdjustIn, _tripGenerationOutput.OutputModel.AdjustOut, _tripGenerationOutput.OutputModel.AdjustTotal);
                }
                this.rdoPBY.IsChecked = false;
                this.rdoPBN.IsChecked = true;
                return;
            }
            this.dbgPassByPanel.Visibility = Visibility.Visible;
            DoRefreshGrid(this.dbgPassByDBTableView1);
        }

        /// <summary>
        /// Hides the trip-distribution panel and repaints; DoHandleScreenGUI runs in finally even
        /// if painting throws.
        /// </summary>
        public void spdTripDistCloseClick(object Sender, RoutedEventArgs e)
        {
            try
            {
                pnlTripDist.Visibility = Visibility.Hidden;
                DoPaintTIAMap();
            }
            finally
            {
                DoHandleScreenGUI();
            }
        }

        /// <summary>
        /// Shared focused-row handler for the routing and trip grids. Sender must be a GridControl
        /// with a TableView and a DataView source, or the casts throw. FRtID is set to -1 first and
        /// replaced only when a row is found.
        /// </summary>
        public void vwSharedFocusedRecordChanged(object Sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null || e.NewItem is DataRowView)
            {
                if (FFocusedViewChanging || FIsDevelopmentLoading)
                    return;
                TableView tv = null;
                tv = (TableView)((GridControl)Sender).View;

                this.FRtID = -1;

                // A null new item on a non-empty view selects the first row and makes its route
                // current. The null branch below then repaints and returns.
                if (e.NewItem == null && ((DataView)tv.Grid.ItemsSource).Count > 0)
                {
                    tv.Grid.SelectItem(tv.Grid.GetRowHandleByListIndex(0));
                    this.FRtID = Convert.ToInt64((tv.Grid.GetRowByListIndex(0)as DataRowView).Row["RouteID"]);
                }

                if (e.NewItem == null)
                {
                    DoPaintTIAMap();
                    return;
                }

                this.FRtID = Convert.ToInt64((e.NewItem as DataRowView).Row["RouteID"]);
                DoPaintTIAMap();
            }
            
        }

        /// <summary>
        /// Stops in demo mode. Otherwise volumes are updated before distribution is recalculated,
        /// the current route is cleared, and the table filters are reapplied for the device.
        /// </summary>
        public void btnRecalcDistClick(object Sender, RoutedEventArgs e)
        {
            if (NetworkUnitUnit.NotAllowedForDemoMessage())
                return;
            DoUpdateVolumes();
            DoCalculateDistribution();
            this.FRtID = 0;
            DoSetTableFilters(this.FCurDev.ID);
            DoPaintTIAMap();
        }

        /// <summary>
        /// FSave is set before Close() so it is already true while the form closes.
        /// </summary>
        public void btnSaveCloseClick(object Sender, RoutedEventArgs e)
        {
            this.FSave = true;
            this.Close();
        }

        #endregion
    }
}
