/*
 * Sets up the form's startup state, handles its keyboard, mouse-wheel and pan-tool input, and
 * supplies the map panel with the network extents. FormCreate defines four local steps: loading
 * colours and a node flag from the registry, sizing the panels, checking stored data against the
 * current network, and clearing distribution totals. It then binds the grids to the session's TIA
 * database tables and builds the working lists and the selected development's data. Painting stays
 * off through all of this and is switched back on in a finally block. The data check deletes
 * origins and driveways whose nodes have left the network, and collects route and volume
 * mismatches into a dialog that is shown only when there are messages.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for TfrmTIA.xaml
    /// </summary>
    public partial class TfrmTIA
    {
        public void FormCreate(
                object Sender,
                RoutedEventArgs e)
        {
            // Painting stays blocked while grids, lists and colours are still half set up; the
            // finally block at the end turns it back on.
            _isPaintingAllowed = false;
            int intFieldValue;
            string strFieldValue = string.Empty;
            FormCreate_GetDefaults getDefaults = null;
            // Each colour, and the ShowNode flag, comes from its own registry value and falls back
            // to a fixed default when that value is missing; a whole key that is null gets the
            // same defaults. A stored value that Convert.ToInt32 cannot read throws out of
            // FormCreate.
            getDefaults = () =>
                {
                    // CreateSubKey opens the key or creates it if it is missing, so on a first run
                    // the key exists but holds no values, and every colour takes its default.
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_TIA_COLORS))
                    {
                        if (key != null)
                        {
                            if (key.GetValue("Origin") != null)
                            {
                                // The registry holds the colour as an integer, which IntToColor
                                // turns back into a Color.
                                FOriginColor = ColorExtensions.IntToColor(Convert.ToInt32(key.GetValue("Origin")));
                            }
                            else
                            {
                                FOriginColor = Colors.Yellow;
                            }
                            if (key.GetValue("Driveway") != null)
                            {
                                FDrivewayColor = ColorExtensions.IntToColor(Convert.ToInt32(key.GetValue("Driveway")));
                            }
                            else
                            {
                                FDrivewayColor = Colors.SkyBlue;
                            }
                            if (key.GetValue("Route") != null)
                            {
                                FRouteColor = ColorExtensions.IntToColor(Convert.ToInt32(key.GetValue("Route")));
                            }
                            else
                            {
                                FRouteColor = Colors.Purple;
                            }
                            if (key.GetValue("Highlight") != null)
                            {
                                FHighlightColor = ColorExtensions.IntToColor(Convert.ToInt32(key.GetValue("Highlight")));
                            }
                            else
                            {
                                FHighlightColor = CommonConstants.TEMP_BLUE_COLOR.ToWindowsMediaColor();
                            }
                            if (key.GetValue("Active") != null)
                            {
                                FActiveColor = ColorExtensions.IntToColor(Convert.ToInt32(key.GetValue("Active")));
                            }
                            else
                            {
                                FActiveColor = Colors.SkyBlue;
                            }
                            if (key.GetValue("Inactive") != null)
                            {
                                FInactiveColor = ColorExtensions.IntToColor(Convert.ToInt32(key.GetValue("Inactive")));
                            }
                            else
                            {
                                FInactiveColor = Colors.Silver;
                            }
                            if (key.GetValue("ShowNode") != null)
                            {
                                // The flag is stored as text and parsed by checkIfBool, not read
                                // as a registry number.
                                FShowNode = DelphiFunctions.checkIfBool(key.GetValue("ShowNode").ToString());
                            }
                            else
                            {
                                FShowNode = false;
                            }
                        }
                        else
                        {
                            FOriginColor = Colors.Yellow;
                            FDrivewayColor = Colors.SkyBlue;
                            FRouteColor = Colors.Purple;
                            FHighlightColor = CommonConstants.TEMP_BLUE_COLOR.ToWindowsMediaColor();
                            FActiveColor = Colors.SkyBlue;
                            FInactiveColor = Colors.Silver;
                            FShowNode = false;
                        }
                    }

                    // This runs after every field has been set, so DoSaveDefaults sees the
                    // resolved colours, including any defaults just filled in.
                    DoSaveDefaults();
                };
            FormCreate_SetupPanels setupPanels = null;
            // Every panel starts hidden at the same margin, with its own fixed size. Some grid
            // columns are sized as shares of a measured width.
            setupPanels = () =>
                {
                    #region pnlTripGen setup

                    pnlTripGen.Visibility = Visibility.Hidden;

                    #endregion

                    #region pnlOrigin setup

                    pnlOrigin.Margin = new Thickness(1, 47, 0, 0);
                    pnlOrigin.Height = 590;
                    pnlOrigin.Width = 460;
                    pnlOrigin.Visibility = Visibility.Hidden;
                    // Columns take 26% and 61% of the grid's width less 24; for a 424-wide grid
                    // that is 400, giving widths of 104 and 244.
                    intFieldValue = ((int)dbgOrigins.ActualWidth - 24);
                    dbgOriginsDBTableView1OriginID.Width =
                        Math.Round(Convert.ToDouble(intFieldValue * 0.26));
                    dbgOriginsDBTableView1OriginDesc.Width =
                        Math.Round(Convert.ToDouble(intFieldValue * 0.61));
                    intFieldValue = ((int)dbgOrigins.ActualWidth - 24);
                    dbgDrivewaysDBTableView1DrivewayID.Width =
                        Math.Round(Convert.ToDouble(intFieldValue * 0.26));
                    dbgDrivewaysDBTableView1DrivewayDesc.Width =
                        Math.Round(Convert.ToDouble(intFieldValue * 0.61));

                    #endregion

                    #region pnlRouting setup

                    pnlRouting.Margin = new Thickness(1, 47, 0, 0);
                    pnlRouting.Height = 590;
                    pnlRouting.Width = 595;
                    pnlRouting.Visibility = Visibility.Hidden;

                    #endregion

                    #region pnlTripDist setup

                    pnlTripDist.Margin = new Thickness(1, 47, 0, 0);
                    pnlTripDist.Height = 760;
                    pnlTripDist.Width = 595;
                    pnlTripDist.Visibility = Visibility.Hidden;

                    #endregion

                    #region pnlTripAssn setup

                    pnlTripAssn.Margin = new Thickness(1, 47, 0, 0);
                    pnlTripAssn.Height = 900;
                    pnlTripAssn.Width = 595;
                    pnlTripAssn.Visibility = Visibility.Hidden;
                    // The device grid splits whatever width the left sub-panel and a 30 margin
                    // leave over, 75/25; for 595 - 165 - 30 = 400 this gives 300 and 100.
                    intFieldValue = (int)(pnlTripAssn.ActualWidth - pnlAssnSMLeft.ActualWidth - 30);
                    dbgDevDBTableView1.Grid.Columns[0].Width = Math.Round(Convert.ToDouble(intFieldValue * 0.75));
                    dbgDevDBTableView1.Grid.Columns[1].Width = Math.Round(Convert.ToDouble(intFieldValue * 0.25));

                    #endregion
                };
            FormCreate_CheckTIA checkTIA = null;
            // Checks the stored data against the network now loaded. For each development of this
            // TIA it removes origins and driveways whose node has gone and flags routes that can
            // no longer be driven. It then flags approach volumes that differ from the current
            // lane-group volumes, and collects every finding as a line in the info dialog.
            checkTIA = () =>
                {
                    #region checkTIA det local variables

                    bool blnMoveOk;
                    int intDevIndex;
                    string strMsg = string.Empty;

                    #endregion

                    #region qryGetDevIDList execute

                    // The lists grow one element per row read, and the row count left in
                    // intFieldValue becomes the number of developments.
                    List<long> lstDevID = new List<long>();
                    List<string> lstCurDevName = new List<string>();
                    DirectionEnum eGrpIndex = DirectionEnum.LN_NONE;
                    eGrpIndex = DirectionEnum.LN_NONE;
                    // Parameters are cleared before being added because the same command object is
                    // reused on every call.
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.DatabaseTIADev.qryGetDevIDList.Parameters.Clear();
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.DatabaseTIADev.qryGetDevIDList.Parameters
                        .AddWithValue("@pID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                    SqliteDataReader qryTemp = SynchroDesktopSession.ProjectModel.DatabaseTIA.DatabaseTIADev.qryGetDevIDList.ExecuteReader();
                    intFieldValue = 0;
                    while (qryTemp.Read())
                    {
                        lstDevID.Add(0);
                        lstCurDevName.Add(null);
                        lstDevID[intFieldValue] = Convert.ToInt64(qryTemp["DevID"]);
                        intFieldValue++;
                    }
                    qryTemp.Close();

                    #endregion

                    // Setup Form
                    int intDevCount = intFieldValue;
                    // The dialog is filled during the checks and shown at the end only if it has
                    // at least one message.
                    SynTIAInfoFrm frm = new SynTIAInfoFrm
                    {
                        Owner = this
                    };
                    frm.lbInfo.Items.Clear();

                    #region FindAllandDeleteInvalidOrigins

                    // Delete Origins whose Nodes are no longer in Synchro File
                    for (intDevIndex = 0; intDevIndex <= intDevCount - 1; intDevIndex++)
                    {
                        long intDevID = lstDevID[intDevIndex];
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryOriginList.Parameters.Clear();
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryOriginList.Parameters.AddWithValue("@pDID", intDevID);
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryOriginList.Parameters.AddWithValue("@pID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                        qryTemp = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryOriginList.ExecuteReader();
                        while (qryTemp.Read())
                        {
                            long intNode = Convert.ToInt64(qryTemp["NodeID"]);
                            long intOriginID = Convert.ToInt64(qryTemp["OriginID"]);
                            // NetNode returns an object only for a node that still exists, so rows
                            // that are still valid are skipped; only orphaned origins are reported
                            // and deleted.
                            if (SynchroDesktopSession.ProjectModel.CurrentNet.NetNode((int)intNode) != null) continue;
                            strFieldValue = "Node " + Convert.ToString(intNode);
                            // The "Node n" prefix is padded with spaces to 14 characters so
                            // messages line up in the list; "Node 12" (7 characters) gets 7
                            // spaces.
                            while (strFieldValue.Length < 14)
                            {
                                strFieldValue += " ";
                            }
                            strFieldValue = strFieldValue + "Origin " + Convert.ToString(intOriginID) + " no longer exists in Synchro map.";
                            frm.lbInfo.Items.Add(new ListBoxItem { Content = strFieldValue });
                            // The origin is deleted by node ID, not by origin ID.
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.DeleteOrigin(intNode);
                        }
                        qryTemp.Close();
                    }

                    #endregion

                    #region FindAllandDeleteInvalidDrivewayss

                    // Delete Driveways whose Nodes are no longer in Synchro File
                    for (intDevIndex = 0; intDevIndex <= intDevCount - 1; intDevIndex++)
                    {
                        long intDevID = lstDevID[intDevIndex];
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryDrivewayList.Parameters.Clear();
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryDrivewayList.Parameters.AddWithValue("@pDID", intDevID);
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryDrivewayList.Parameters.AddWithValue("@pID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                        qryTemp = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryDrivewayList.ExecuteReader();
                        while (qryTemp.Read())
                        {
                            long intNode = Convert.ToInt64(qryTemp["NodeID"]);
                            long intDrvwyID = Convert.ToInt64(qryTemp["DrivewayID"]);
                            if (SynchroDesktopSession.ProjectModel.CurrentNet.NetNode((int)intNode) != null) continue;
                            strFieldValue = "Node " + Convert.ToString(intNode);
                            while (strFieldValue.Length < 14)
                            {
                                strFieldValue += " ";
                            }
                            strFieldValue = strFieldValue + "Driveway " + Convert.ToString(intDrvwyID) + " no longer exists in Synchro map.";
                            frm.lbInfo.Items.Add(strFieldValue);
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.DeleteDriveway(intNode);
                        }
                        qryTemp.Close();
                    }

                    #endregion

                    #region FindAllInvalidRoutes

                    // List Routes whose movements are no longer possible
                    for (intDevIndex = 0; intDevIndex <= intDevCount - 1; intDevIndex++)
                    {
                        long intDevID = lstDevID[intDevIndex];
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetRoutesByDev.Parameters.Clear();
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pTID",
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                        SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pID", intDevID);
                        qryTemp = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetRoutesByDev.ExecuteReader();
                        while (qryTemp.Read())
                        {
                            // Each route's ordered node path is loaded first, and then every three
                            // consecutive nodes are tested as one movement.
                            long intRouteID = Convert.ToInt64(qryTemp["RouteID"]);
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.qryPathList.Parameters.Clear();
                            SynchroDesktopSession.ProjectModel.DatabaseTIA.qryPathList.Parameters.AddWithValue("@pID", intRouteID);
                            SqliteDataReader qryTemp2 = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryPathList.ExecuteReader();
                            List<long> intRouteNode = new List<long>();
                            intRouteNode.Clear();
                            intFieldValue = 0;
                            while (qryTemp2.Read())
                            {
                                intRouteNode.Add(0);
                                intRouteNode[intFieldValue] = Convert.ToInt64(qryTemp2["NodeID"]);
                                intFieldValue++;
                            }
                            qryTemp2.Close();
                            int intTotNodes = intFieldValue;
                            blnMoveOk = true;
                            // A path needs at least three nodes to form one movement, so a path of
                            // two nodes or fewer is always flagged.
                            if (intTotNodes <= 2)
                            {
                                blnMoveOk = false;
                            }
                            else
                            {
                                // For nodes A,B,C,D the loop runs to Count-3 = 1 and tests (A,B,C)
                                // and (B,C,D); any failing triple marks the route bad.
                                for (intFieldValue = 0; intFieldValue <= intRouteNode.Count - 3; intFieldValue++)
                                {
                                    if (DoIsMovePossible(intRouteNode[intFieldValue], intRouteNode[intFieldValue + 1], intRouteNode[intFieldValue + 2]) != false)
                                    {
                                        continue;
                                    }
                                    blnMoveOk = false;
                                }
                            }
                            if (blnMoveOk)
                            {
                                continue;
                            }
                            strFieldValue = string.Empty;
                            if (intRouteNode.Count > 0)
                            {
                                // The route is labelled by its first and last nodes; for an empty
                                // path the label is left out and only the advice text is shown.
                                strFieldValue = "Route " + Convert.ToString(intRouteNode[0]) + "-" + Convert.ToString(intRouteNode[intTotNodes - 1]) + " ";
                            }
                            strFieldValue += "Movements allowed or nodes have changed. Recalculate routes.";
                            frm.lbInfo.Items.Add(strFieldValue);
                        }
                        qryTemp.Close();
                    }

                    #endregion

                    #region VolumeChange

                    // Compares the initial per-movement volumes stored for each approach with the
                    // lane-group volumes in the current network.
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryVw_CheckVolume.Parameters.Clear();
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryVw_CheckVolume.Parameters.AddWithValue("@TIA_ID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                    qryTemp = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryVw_CheckVolume.ExecuteReader();
                    SynNetwork mNet = (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet;
                    while (qryTemp.Read())
                    {
                        long intNode = Convert.ToInt32(qryTemp["NodeID"]);
                        int intApprID = Convert.ToInt32(qryTemp["ApprID"]);
                        // The array has seven slots, and index 0 is not used, so slots 1 to 6 line
                        // up with the loop counter and the switch below.
                        int[] intVolFromTIA = new int[6 + 1];
                        intVolFromTIA[1] = Convert.ToInt32(qryTemp["UTurnInitial"]);
                        intVolFromTIA[2] = Convert.ToInt32(qryTemp["L2Initial"]);
                        intVolFromTIA[3] = Convert.ToInt32(qryTemp["LeftInitial"]);
                        intVolFromTIA[4] = Convert.ToInt32(qryTemp["ThruInitial"]);
                        intVolFromTIA[5] = Convert.ToInt32(qryTemp["RightInitial"]);
                        intVolFromTIA[6] = Convert.ToInt32(qryTemp["R2Initial"]);
                        CoreApproach curAppr = mNet.GetApprch((int)intNode, intApprID);
                        // Approaches no longer in the network are skipped here without a message.
                        if (curAppr == null) continue;
                        // Each counter value picks one lane-group direction: 1 U-turn, 2 second
                        // left, 3 left, 4 through, 5 right, 6 second right.
                        for (intFieldValue = 1; intFieldValue <= 6; intFieldValue++)
                        {
                            switch (intFieldValue)
                            {
                                case 1:
                                    eGrpIndex = DirectionEnum.LN_U_TURN;
                                    break;
                                case 2:
                                    eGrpIndex = DirectionEnum.LN_LEFT_TURN_2;
                                    break;
                                case 3:
                                    eGrpIndex = DirectionEnum.LN_LEFT_TURN;
                                    break;
                                case 4:
                                    eGrpIndex = DirectionEnum.LN_THRU;
                                    break;
                                case 5:
                                    eGrpIndex = DirectionEnum.LN_RIGHT_TURN;
                                    break;
                                case 6:
                                    eGrpIndex = DirectionEnum.LN_RIGHT_TURN_2;
                                    break;
                            }
                            int intSynchroVol = intVolFromTIA[intFieldValue];
                            // A movement with no lane group on this approach is not compared.
                            if (curAppr.lngrps[(int)eGrpIndex] == null)
                                continue;
                            int intCurSynVol = curAppr.lngrps[(int)eGrpIndex].laneGroupScenario.mLaneGroupVolume;
                            // One message is added for each movement that differs, so one node can
                            // appear several times.
                            if (intSynchroVol == intCurSynVol) continue;
                            strFieldValue = "Node " + Convert.ToString(intNode);
                            while (strFieldValue.Length < 14)
                            {
                                strFieldValue += " ";
                            }
                            strFieldValue += "Synchro volume that determine distribution percentages have changed.";
                            frm.lbInfo.Items.Add(strFieldValue);
                        }
                    }
                    qryTemp.Close();

                    // show form
                    if (frm.lbInfo.Items.Count > 0)
                    {
                        // The dialog is queued on the dispatcher, so it opens after FormCreate
                        // returns and the form has finished its setup.
                        this.Dispatcher.InvokeAsync(() =>
                        {
                            Cursor cur = Mouse.OverrideCursor;
                            // The override cursor is cleared while the modal dialog is open and
                            // put back once it closes.
                            Mouse.OverrideCursor = null;
                            frm.ShowDialog();
                            frm = null;
                            Mouse.OverrideCursor = cur;
                        });
                    }
                    #endregion
                };
            FormCreate_ClearDistTotals clearTotals = null;
            // Resets the network in/out totals and the per-direction inbound and outbound volumes
            // for all eight compass directions.
            clearTotals = () =>
                {
                    #region ClearDistTotals

                    FNetIn = 0;
                    FNetOut = 0;
                    FVolInNE = 0;
                    FVolInN = 0;
                    FVolInNW = 0;
                    FVolInE = 0;
                    FVolInW = 0;
                    FVolInSE = 0;
                    FVolInS = 0;
                    FVolInSW = 0;
                    FVolOutNE = 0;
                    FVolOutN = 0;
                    FVolOutNW = 0;
                    FVolOutE = 0;
                    FVolOutW = 0;
                    FVolOutSE = 0;
                    FVolOutS = 0;
                    FVolOutSW = 0;
                    FPBNet = 0;

                    #endregion
                };
            try
            {
                // The grids are bound straight to the session's table objects, so grid edits work
                // on the shared TIA data.
                dbgOrigins.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblOrigin;
                dbgDriveways.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblDriveway;
                dbgRouting.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblRouting;
                dbgPassBy.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblPBDist;
                grdTripDistInbound.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblTripDistInbound;
                grdTripDistOutbound.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblTripDistOutbound;
                dbgPassByAssn.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblPBAssn;
                dbgDev.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.DatabaseTIADev.TblDev;
                grdTripAssnInbound.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblTripAssnInbound;
                grdTripAssnOutbound.ItemsSource = SynchroDesktopSession.ProjectModel.DatabaseTIA.TblTripAssnOutbound;

                // These flags mark the form as loading; FIsBoxLoading and FFocusedViewChanging are
                // cleared in the finally block.
                FIsDevelopmentLoading = true;
                FIsBoxLoading = true;
                FFocusedViewChanging = true;
                FSave = false;

                // Panels are laid out before any data is loaded into them.
                setupPanels.Invoke();

                #region setup array

                // Fresh lists replace any earlier ones, so reopening the form does not carry over
                // nodes, origins or driveways.
                FNodes = new TIntegerValuesList();
                FOrigins = new TIntegerValuesList();
                FDriveways = new TIntegerValuesList();
                FPossibleOrigins = new TIntegerValuesList();
                FPossibleDriveways = new TIntegerValuesList();
                FPNodes = new TIntegerValuesList();
                FTmpOrigins = new TIntegerValuesList();
                FTmpDriveways = new TIntegerValuesList();

                #endregion

                strFieldValue = string.Empty;
                // The ID is reset before the development list is filled, so a positive ID
                // afterwards means a development was selected while the list was filled.
                FCurDev.ID = 0;
                DoPopulateDevelopmentList();
                DoPopulateManualTripGenerationData();

                if (FCurDev.ID > 0L)
                {
                    // Origin and driveway lists are built only after DoGetDevData has loaded the
                    // selected development.
                    DoGetDevData(FCurDev.ID);
                    DoBuildOriginList();
                    DoBuildDrivewayList();
                    // The caption uses the development combo box's current value, or an empty
                    // string when no development is selected.
                    DoUpdateCaption(cboDevelopment.EditValue.ToString());
                }
                else
                {
                    DoUpdateCaption("");
                }

                FRtOrder = 0;
                FRtID = 0;
                FOriginSelect = 0;
                FDrivewaySelect = 0;
                FNumberMoves = 0;
                // Resizing to FNumberMoves, which is zero, leaves the possible-move array empty
                // until moves are computed again.
                Array.Resize(ref SynchroDesktopSession.ProjectModel.DatabaseTIA.PossMove, FNumberMoves);
                DoBuildRouteMap();
                FManualRouting = false;
                // The defaults are loaded before the colour editors are set, so the editors show
                // the registry or default values.
                getDefaults.Invoke();
                dxBarCCOrigin.EditValue = FOriginColor;
                dxBarCCDriveway.EditValue = FDrivewayColor;
                dxBarCCRoute.EditValue = FRouteColor;
                dxBarCCHighLight.EditValue = FHighlightColor;
                dxBarCCActive.EditValue = FActiveColor;
                dxBarCCInactive.EditValue = FInactiveColor;
                cxBarCBShowNode.EditValue = FShowNode;
                clearTotals.Invoke();
                FTotalIn = 0;
                FTotalOut = 0;
                FMultiplier = 100;
                // Array.Resize keeps any existing elements, so the nine pass-by slots (0 to 8) are
                // also zeroed one by one.
                Array.Resize(ref FPBVol, 9);
                for (intFieldValue = 0; intFieldValue <= 8; intFieldValue++)
                {
                    FPBVol[intFieldValue] = 0;
                }
                FPBNet = 0;
                FTotNetVol = 0;
                FCurrentRate = 0.0d;
                FCurrentYear = 0;
                FNewRate = 0.0d;
                FNewYear = 0;
                FOne = 1;
                // The data check runs last, after the lists, route map and development data have
                // been built.
                checkTIA.Invoke();
            }
            finally
            {
                // These steps run even when setup throws: painting is turned back on, the map is
                // painted, the screen controls are refreshed and the cursor override is removed.
                _isPaintingAllowed = true;
                DoPaintTIAMap();
                DoHandleScreenGUI();
                FIsBoxLoading = false;
                FFocusedViewChanging = false;
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Ctrl+F2 hides the trip generation panel; no other keys are handled here.
        /// </summary>
        public void FormKeyDown(
            object Sender,
            System.Windows.Input.KeyEventArgs e)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) &&
                e.Key == System.Windows.Input.Key.F2)
            {
                pnlTripGen.Visibility = Visibility.Hidden;
            }
        }

        public void FormMouseWheel(
            object Sender,
            System.Windows.Input.MouseWheelEventArgs e)
        {
            // A negative wheel delta, from scrolling toward the user, zooms out; a delta of zero
            // or more zooms in.
            if (e.Delta < 0) //zoom out
            {
                MapPanel1.ZoomOutClick(Sender);
            }
            else //zoom in
            {
                MapPanel1.ZoomInClick(Sender);
            }

            // Marking the event handled stops the wheel from also scrolling a parent control.
            e.Handled = true;
        }

        public void HandToolClick(
            object Sender,
            RoutedEventArgs e)
        {
            // The hand tool switches between ready and pan; from any other line state it returns
            // to ready.
            if (MapPanel1.LineStat == eLineStat.lsReady)
            {
                MapPanel1.SetLineStat(eLineStat.lsPan, SynTIAFrmModel.ZeroPt);
            }
            else
            {
                MapPanel1.SetLineStat(eLineStat.lsReady, SynTIAFrmModel.ZeroPt);
            }
        }

        /// <summary>
        /// Called by the map panel to get the area to show: the network's extents fill the
        /// rectangle, and the view size depends on the unit system.
        /// </summary>
        public void MapPanel1FindExts(
            object Sender,
            ref RectInfo r,
            ref int unView)
        {
            //  FindNetExtants
            FNet.FindExts();
            // Extents are recomputed first so the bounds reflect the current nodes.
            r.L = FNet.mNetMinX;
            r.r = FNet.mNetMaxX;
            // Top takes the largest Y and bottom the smallest, so Y grows upward in this
            // rectangle.
            r.t = FNet.mNetMaxY;
            r.b = FNet.mNetMinY;
            // The view size is chosen only by the metric flag: 20000 for metric networks, 8000
            // otherwise.
            if (FNet.mIsMetric)
            {
                unView = 20000;
            }
            else
            {
                unView = 8000;
            }
        }
    }
}
