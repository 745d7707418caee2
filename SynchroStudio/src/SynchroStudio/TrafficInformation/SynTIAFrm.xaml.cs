/*
 * Handlers for the traffic information assessment window. Grid refresh handlers reload their
 * tables through the shared data modules, and the trip distribution loaders show or hide a warning
 * label depending on whether a percentage total reaches 100. Origin and driveway check editors
 * drive the grid selection, and the header checks and selection flags follow from that selection.
 * Route buttons change a routing row's Hide or Define state, update the bOmitOrManual and
 * bRoutingChanged flags, and repaint the map. Several steps depend on shared fields such as
 * FCurDev and the guard flags _drivewaysOriginsUncheckedFromCode and
 * _drivewaysOriginsComboSettingUp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Bars;
using Microsoft.Data.Sqlite;
using SynchroStudio.Common.Models;
using SynchroStudio.ViewModels.TrafficInformation;
namespace SynTIAFrm
{
    /// <summary>
    /// Provides Traffic Information Assessment
    /// </summary>
    public partial class TfrmTIA : Window
    {
        #region DataControldelegates
        // These are used to refresh grids when a corresponding filter or search has changed.
        void dbgDrivewaysDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            // The driveway table is reloaded before the selection flags are recomputed, because a
            // reload can change VisibleRowCount and the selected rows.
            SynTIADM.SynTIADMUnit.dmTIA.LoadTblDriveway();
            UpdateOriginsDrivewaysSelectionProperties();
        }

        void dbgRoutingDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            SynTIADM.SynTIADMUnit.dmTIA.LoadTblRouting();
        }

        void dbgPassByAssnDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            SynTIADM.SynTIADMUnit.dmTIA.LoadTblPBAssn();
        }

        void vwTripDistInbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            // This goes through GetTripDistInbound rather than the data module directly, so the
            // 100% warning label is re-evaluated after every refresh.
            GetTripDistInbound();
        }

        void vwTripDistOutbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            GetTripDistOutbound();
        }

        void dbgDevDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            SynTIADevelopmentDM.SynTIADevelopmentDMUnit.dmTIADev.LoadTblDev();
        }

        void vwTripAssnInbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            // The reload is filtered by FCurDev.ID, so a current development must be set before
            // this grid refreshes.
            SynTIADM.SynTIADMUnit.dmTIA.GetTripAssnInbound(FCurDev.ID);
        }

        void vwTripAssnOutbound_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            SynTIADM.SynTIADMUnit.dmTIA.GetTripAssnOutbound(FCurDev.ID);
        }

        void dbgPassByDBTableView1_DataSourceRefresh(object sender, DataSourceRefreshEventArgs e)
        {
            GetTripDistPassBy();
        }

        void UpdateOriginsDrivewaysSelectionProperties()
        {
            // Only the branch for the checked radio button runs; if neither is checked, both
            // properties keep their previous values.
            if (rdoOrigins.IsChecked == true)
            {
                // With 5 visible rows and 5 selected, this gives all = true and none = false; with
                // 0 visible rows, all stays false even though 0 == 0, and none is true.
                IsAllOriginsDrivewaysSelected = dbgOrigins.VisibleRowCount > 0 && dbgOrigins.SelectedItems.Count == dbgOrigins.VisibleRowCount;
                IsNoOriginDrivewaySelected = dbgOrigins.SelectedItems.Count == 0;
            }

            if (rdoDriveways.IsChecked == true)
            {
                IsAllOriginsDrivewaysSelected = dbgDriveways.VisibleRowCount > 0 && dbgDriveways.SelectedItems.Count == dbgDriveways.VisibleRowCount;
                IsNoOriginDrivewaySelected = dbgDriveways.SelectedItems.Count == 0;
            }
        }

        /// <summary>
        /// Gets PassBy disribution records
        /// </summary>
        void GetTripDistPassBy()
        {
            // The pass-by table is reloaded before the check, so the summary total reflects the
            // fresh rows.
            SynTIADM.SynTIADMUnit.dmTIA.LoadTblPBDist();
            // show error if sum of percent inbound and outbound don't equal 100
            if (string.Format("{0:##0.00}", dbgPassBy.GetTotalSummaryValue(dbgPassByPercInOutSummary)) ==
                (100).ToString() + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "00")
                lblTripDistPassByPercTotalError.Visibility = Visibility.Hidden;
            else
                lblTripDistPassByPercTotalError.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Gets Trip Distribution Inbound records
        /// </summary>
        void GetTripDistInbound()
        {
            // The same two-decimal text comparison as the pass-by check, applied to the inbound
            // percentages of the current development.
            SynTIADM.SynTIADMUnit.dmTIA.GetTripDistInbound(FCurDev.ID);
            // show error if sum of percent inbound don't equal 100
            if (string.Format("{0:##0.00}", grdTripDistInbound.GetTotalSummaryValue(grdTripDistInboundTripPercSummary)) ==
                (100).ToString() + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "00")
                lblTripDistInboundPercTotalError.Visibility = Visibility.Hidden;
            else
                lblTripDistInboundPercTotalError.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Gets Trip Distribution Outbound records
        /// </summary>
        void GetTripDistOutbound()
        {
            // The outbound counterpart of GetTripDistInbound, using the outbound grid's summary
            // and label.
            SynTIADM.SynTIADMUnit.dmTIA.GetTripDistOutbound(FCurDev.ID);
            // show error if sum of percent outbound don't equal 100
            if (string.Format("{0:##0.00}", grdTripDistOutbound.GetTotalSummaryValue(grdTripDistOutboundTripPercSummary)) ==
                (100).ToString() + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "00")
                lblTripDistOutboundPercTotalError.Visibility = Visibility.Hidden;
            else
                lblTripDistOutboundPercTotalError.Visibility = Visibility.Visible;
        }

        #endregion DataControldelegates

        #region External Events
        // When the panel size changes, these are used to resize the map as needed.
        void MapPanel1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The resize is always passed to the map panel, but the repaint is skipped until the
            // window has loaded, since SizeChanged can fire during initial layout.
            MapPanel1.Resize(sender, e);
            if (this.IsLoaded)
                DoPaintTIAMap();
        }
        #endregion External Events

        #region Click events
        void ManageDevelopmentsCloseClick(object sender, EventArgs e)
        {
            // hides the panel
            pnlManageDevelopments.Visibility = Visibility.Hidden;

            // the method is tied to the close button on the screen. Make sure form refreshes on screen as needed.
            try
            {
                // Both flags stay raised only while the list is repopulated, and the inner finally
                // lowers them even if DoPopulateDevelopmentList throws.
                FIsBoxLoading = true;
                FFocusedViewChanging = true;
                try
                {
                    DoPopulateDevelopmentList();
                }
                finally
                {
                    FIsBoxLoading = false;
                    FFocusedViewChanging = false;
                }

                // With no developments left, the selection is cleared; with developments but
                // nothing chosen, the last item is picked. For example, with 3 items,
                // Items[2].Content becomes the EditValue.
                if (cboDevelopment.Items.Count == 0)
                {
                    cboDevelopment.EditValue = null;
                }
                else if (cboDevelopment.EditValue == null)
                {
                    object devValue = (cboDevelopment.Items[cboDevelopment.Items.Count - 1] as ComboBoxEditItem).Content;
                    cboDevelopment.EditValue = devValue;
                }
            }
            finally
            {
                // adjust the form settings as needed
                DoHandleScreenGUI();
            }
        }

        // Show the TIAActions button popup window.
        void TIAActionsClick(object sender, RoutedEventArgs e)
        {
            // The popup is anchored to the button that raised the click.
            TIAActionsPopup.ShowPopup((FrameworkElement)sender);
        }

        // Show the TIAMap popup window.
        void TIAMapSettingsClick(object sender, RoutedEventArgs e)
        {
            TIAMapPopup.ShowPopup((FrameworkElement)sender);
        }
        #endregion Click events

        #region Future volume Information Events
        void InfoImageMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The placement target is set before opening, so the overlay appears next to the info
            // image.
            InfoOverlay.PlacementTarget = InfoImage;
            InfoOverlay.IsOpen = true;
        }

        void FutureVolumeInfoCloseClick(object sender, RoutedEventArgs e)
        {
            InfoOverlay.IsOpen = false;
        }

        #endregion

        #region Origins and Driveways
        /// <summary>
        /// Handles deletion of an Origin. Repaints the map and refreshes the origins and driveways combo.
        /// </summary>
        void DeleteOriginClick(object sender, RoutedEventArgs e)
        {
            // The row is found through the button's DataContext, the grid cell data and its Row.
            // Any missing link gives null, and the click then does nothing.
            DataRowView dataRow = ((sender as Control)?.DataContext as EditGridCellData)?.Row as DataRowView;
            if (dataRow != null)
            {
                DeleteOrigin(dataRow.Row);

                // After the deletion, the map is repainted and the combo rebuilt, so neither still
                // shows the removed origin.
                DoPaintTIAMap();

                SetupOriginsDrivewaysCombo();
            }
        }

        void DeleteDrivewayClick(object sender, RoutedEventArgs e)
        {
            DataRowView dataRow = ((sender as Control)?.DataContext as EditGridCellData)?.Row as DataRowView;
            if (dataRow != null)
            {
                DeleteDriveway(dataRow.Row);

                DoPaintTIAMap();

                SetupOriginsDrivewaysCombo();
            }
        }

        void EditOriginDescriptionClick(object sender, RoutedEventArgs e)
        {
            // The description column is made current first, because ShowEditor opens the editor on
            // the focused cell.
            dbgOrigins.CurrentColumn = dbgOriginsDBTableView1OriginDesc;
            dbgOrigins.View.ShowEditor();
        }

        void EditDrivewayDescriptionClick(object sender, RoutedEventArgs e)
        {
            dbgDriveways.CurrentColumn = dbgDrivewaysDBTableView1DrivewayDesc;
            dbgDriveways.View.ShowEditor();
        }

        void OriginCheckToggled(object sender, RoutedEventArgs e)
        {
            if (((sender as CheckEdit)?.DataContext as EditGridCellData)?.RowData is RowData rowData)
            {
                if ((sender as CheckEdit)?.IsChecked == true)
                {
                    // Checking a row's box selects that row by its handle.
                    dbgOrigins.SelectItem(rowData.RowHandle.Value);
                }
                else
                {
                    // The flag is raised around UnselectItem so that the header handler, which
                    // sees the header uncheck once not every row is selected, skips UnselectAll
                    // and leaves the other rows selected.
                    _drivewaysOriginsUncheckedFromCode = true;
                    dbgOrigins.UnselectItem(rowData.RowHandle.Value);
                    _drivewaysOriginsUncheckedFromCode = false;
                }
            }
        }

        void DrivewayCheckToggled(object sender, RoutedEventArgs e)
        {
            if (((sender as CheckEdit)?.DataContext as EditGridCellData)?.RowData is RowData rowData)
            {
                if ((sender as CheckEdit)?.IsChecked == true)
                {
                    dbgDriveways.SelectItem(rowData.RowHandle.Value);
                }
                else
                {
                    // The same guard as for origins, so unchecking one driveway does not clear all
                    // driveway selections through the header handler.
                    _drivewaysOriginsUncheckedFromCode = true;
                    dbgDriveways.UnselectItem(rowData.RowHandle.Value);
                    _drivewaysOriginsUncheckedFromCode = false;
                }
            }
        }

        void OriginHeaderCheckToggled(object sender, RoutedEventArgs e)
        {
            // Acts only while the Origins radio is checked. A checked header selects every row,
            // and an unchecked header clears them, unless the uncheck came from a single-row
            // toggle.
            if (rdoOrigins.IsChecked == true)
            {
                if (sender is CheckEdit checkEdit)
                {
                    if (checkEdit.IsChecked == true)
                    {
                        dbgOrigins.SelectAll();
                    }
                    else if (!_drivewaysOriginsUncheckedFromCode)
                    {
                        dbgOrigins.UnselectAll();
                    }
                }
                // Leaving Handled false lets the routed event keep travelling after the selection
                // change.
                e.Handled = false;
            }
        }

        void DrivewayHeaderCheckToggled(object sender, RoutedEventArgs e)
        {
            // Mirrors the origin header logic for the driveways grid and acts only while the
            // Driveways radio is checked.
            if (rdoDriveways.IsChecked == true)
            {
                if (sender is CheckEdit checkEdit)
                {
                    if (checkEdit.IsChecked == true)
                    {
                        dbgDriveways.SelectAll();
                    }
                    else if (!_drivewaysOriginsUncheckedFromCode)
                    {
                        dbgDriveways.UnselectAll();
                    }
                }
            }
        }

        void OriginsDrivewaysUserSelectRow(object sender, CanSelectRowEventArgs e)
        {
            // Every row-selection request reaching this handler is refused, so selection changes
            // come from the check-editor handlers' calls.
            e.CanSelectRow = false;
        }

        void OriginsDrivewaysUserUnselectRow(object sender, CanUnselectRowEventArgs e)
        {
            e.CanUnselectRow = false;
        }

        void OriginsDrivewaysSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // The header check flags are recomputed after every selection change, whatever its
            // source.
            UpdateOriginsDrivewaysSelectionProperties();
        }

        void OriginsDrivewaysEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Returns early while SetupOriginsDrivewaysCombo is rebuilding the items, so setting
            // them in code does not toggle nodes back.
            if (_drivewaysOriginsComboSettingUp)
                return;

            if (e.NewValue is IEnumerable<object> selectedItems)
            {
                // Each item in the new combo value toggles its network node by NodeID; afterwards
                // the combo is rebuilt and the map repainted.
                foreach (OriginDrivewayViewModel x in selectedItems)
                {
                    ToggleOriginDriveway(Network.NetNode(x.NodeID));
                }
            }

            SetupOriginsDrivewaysCombo();

            DoPaintTIAMap();
        }

        #endregion

        #region Routes
        // Handles Omit action.  Informs drawing map with bOmitOrManual value as needed.
        void OmitRouteClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the routing row it acts on.
            if ((sender as Control)?.Tag is DataRowView row && row.Row != null)
            {
                DoHandleRoutingAction(row, r =>
                {
                    // Once the action has run, a hidden route sets both flags and a shown route
                    // clears both. The inner checks only avoid writing a value that is already
                    // there. The map is repainted in either case.
                    if (Convert.ToBoolean(r["Hide"]))
                    {
                        if (!bOmitOrManual)
                            bOmitOrManual = true;
                        if (!bRoutingChanged)
                            bRoutingChanged = true;
                    }
                    else
                    {
                        if (bOmitOrManual)
                            bOmitOrManual = false;
                        if (bRoutingChanged)
                            bRoutingChanged = false;
                    }

                    DoPaintTIAMap();
                });
            }
        }

        /// <summary>
        /// Handles a manual route reset to default.
        /// </summary>
        void ResetRouteClick(object sender, RoutedEventArgs e)
        {
            // Acts only on rows that are currently manual, and Define is cleared before the row is
            // passed to the routing action.
            if ((sender as Control)?.Tag is DataRowView row && 
                row.Row != null && 
                Convert.ToBoolean(row["Define"]) is true)
            {
                row["Define"] = false;

                DoHandleRoutingAction(row, r =>
                {
                    // With Define now false, both flags are set and ToggleManualDefine reverts the
                    // route to its default.
                    if (!Convert.ToBoolean(r["Define"]))
                    {
                        if (!bOmitOrManual)
                            bOmitOrManual = true;
                        if (!bRoutingChanged)
                            bRoutingChanged = true;

                        ToggleManualDefine(r);
                    }
                });
            }
        }

        /// <summary>
        /// Handles defining a new manual route
        /// </summary>
        void EditRouteClick(object sender, RoutedEventArgs e)
        {
            if ((sender as Control)?.Tag is DataRowView row && row.Row != null)
            {
                // Define is captured before this click sets it, so the callback branches on the
                // prior state. If it was false, the row is marked manual here and the callback
                // clears the flags and calls ToggleManualDefine. If it was true, the stored manual
                // route is loaded for editing.
                bool currentManualValue = Convert.ToBoolean(row["Define"]);
                if (currentManualValue is false)
                {
                    row["Define"] = true;
                }

                DoHandleRoutingAction(row, r =>
                {
                    if (currentManualValue)
                    {
                        SqliteDataReader reader = null;

                        // Nothing is queried or painted while a development is still loading.
                        if (FIsDevelopmentLoading)
                            return;

                        // FRtID keeps the route ID for the query and for EditManualRoute.
                        FRtID = Convert.ToInt64(r["RouteID"]);

                        // The shared command's parameters are cleared first, because it is reused
                        // and adding the same names again would duplicate them.
                        SynTIADM.SynTIADMUnit.dmTIA.qryIsRouteManual.Parameters.Clear();
                        SynTIADM.SynTIADMUnit.dmTIA.qryIsRouteManual.Parameters.AddWithValue("@pID", FRtID);
                        SynTIADM.SynTIADMUnit.dmTIA.qryIsRouteManual.Parameters.AddWithValue("@pDevID", (FCurDev.ID));
                        SynTIADM.SynTIADMUnit.dmTIA.qryIsRouteManual.Parameters.AddWithValue("@pTIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
                        reader = SynTIADM.SynTIADMUnit.dmTIA.qryIsRouteManual.ExecuteReader();

                        // Only the first returned row is read. If it is marked manual, the reader
                        // is passed by reference to EditManualRoute, the manual panel is shown and
                        // FManualRouting is set.
                        if (reader.HasRows)
                        {
                            reader.Read();

                            if (Convert.ToBoolean(reader["Define"]))
                            {
                                EditManualRoute(FRtID, ref reader);

                                pnlManual.Visibility = Visibility.Visible;
                                FManualRouting = true;
                            }
                        }
                        // The reader is closed before the repaint, whether or not a row was found.
                        reader.Close();
                        DoPaintTIAMap();
                    }
                    else
                    {
                        // A row that was not manual clears both flags and goes through
                        // ToggleManualDefine instead of opening the editor.
                        if (bOmitOrManual)
                            bOmitOrManual = false;
                        if (bRoutingChanged)
                            bRoutingChanged = false;
                        ToggleManualDefine(r);
                    }
                });
            }
        }
        #endregion
    }
}
