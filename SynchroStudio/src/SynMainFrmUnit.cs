/*
 * Part of the main window that serves the view interfaces it implements: it tracks the current
 * node, approach, arterial, zone and grid cell, and keeps ribbon buttons, the node/intersection
 * name panel, docked drawers and map child forms in step with them. Child forms live in
 * FChildForms, indexed by the eChildWindow value cast to int, with FCurrentFormType selecting the
 * active one. Viewport windows are keyed by their number as a string in the sorted FViewPorts
 * list, which also drives the viewport menu items. Recent files are kept as six registry values, a
 * process-count history is gathered for a metric, and small icons are cut from the PicSource
 * sprite sheet, optionally tinted and given alpha.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AdditionalClasses;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Microsoft.Win32;
using SynchroStudio.Synchro;

namespace SynMainFrm
{
    /// <summary>
    /// Interface logic for TfrmSynchroMain
    /// </summary>
    public partial class TfrmSynchroMain : ThemedWindow, SynMainViewInterface.ISynMainView, MainViewInterface.IMainView
    {
        #region Delegates

        /// <param name="aListItem">Current Value</param>
        /// <returns>Process Count Value</returns>
        private delegate string SaveCurrentProcessListForConcurrentUsersMetric_GetProcessCountFromListItem(string aListItem);

        /// <returns>Document Number</returns>
        private delegate int DoAddToViewport_DoGetViewportNumber();

        #endregion

        // Split button logic
        private void DoUpdateSplitButton(BarCheckItem aSender)
        {
            // Finds the group that the clicked check item belongs to and passes that group's split
            // button, the item and the field holding its state by ref to zp; only the HCM edition
            // group passes false. A sender outside every group changes no split button, but the
            // ribbon is still realigned below.
            if (aSender == dxbHCMIntDelay || aSender == dxbHCMLOSNode)
                zp(dxbHCMIntersectionResults, aSender, ref FSplitButtonHCMIntersectionResults, true);
            else if (aSender == dxbHCMVC || aSender == dxbHCMDelayApp || aSender == dxbHCMLosApp)
                zp(dxbHCMMovementResults, aSender, ref FSplitButtonHCMMovementResults, true);
            else if (aSender == dxbLinkSpeed || aSender == dxbCF || aSender == dxbNCF
                     || aSender == dxbLinkLength || aSender == dxbVolBalance || aSender == dxbLinkDistance)
                zp(dxbLink, aSender, ref FSplitButtonLink, true);
            else if (aSender == dxbLocks || aSender == dxbNodeNumbers
                     || aSender == dxbZones || aSender == dxbCyclesGI || aSender == dxbNCyclesGI || aSender == dxbDelaysGI
                     || aSender == dxbLOSInfo || aSender == dxbShowICU)
                zp(dxbNode, aSender, ref FSplitButtonNode, true);
            else if (aSender == dxbMovementArrows || aSender == dxbVolDiagBtn || aSender == dxbAdjFlow
                     || aSender == dxbSOG || aSender == dxbSOY || aSender == dxbShowSplits
                     || aSender == dxbShowVC || aSender == dxbDelayLG || aSender == dxbTextLOS || aSender == dxbPhaseBtn)
                zp(dxbLaneMovement, aSender, ref FSplitButtonLaneMovement, true);
            else if (aSender == dxbHCM7thEdition || aSender == dxbHCM6thEdition || aSender == dxbHCM2010)
                zp(dxbHCMList, aSender, ref FSplitButtonHCM, false);
            // Runs after every branch, so the ribbon layout is recomputed for the current width
            // whichever group changed.
            AlignRibbonItems(dxRibbonMain.ActualWidth);
        }

        private DevExpressHelper.TFileListController DoCreateRecentDocumentsController()
        {
            // The Tag values are assigned before the controller is built, so it sees them when it
            // takes the galleries.
            bvgcRecentDocuments.Tag = 116;
            bvgcRecentPaths.Tag = 112;
            bvgcCurrentFolder.Tag = 112;
            return new DevExpressHelper.TdxRibbonRecentDocumentsController(bvgcRecentDocuments, bvgcRecentPaths,
                bvgcCurrentFolder, bvgcSampleFiles, (ItemsControl)Resources["imgToolbarLarge"]);
        }

        private DevExpressHelper.TFileListController DoCreateSampleFilesController()
        {
            // Set before the controller is created, as for the recent-documents galleries.
            bvgcSampleFiles.Tag = 116;
            return new DevExpressHelper.TdxRibbonSampleFilesController(bvgcSampleFiles,
                (ItemsControl)Resources["imgToolbarLarge"]);
        }

        /// <summary>
        /// Keeps a history of "time|count" entries for the application's process count, adding one
        /// only when the count differs from the last recorded entry.
        /// </summary>
        private void SaveCurrentProcessListForConcurrentUsersMetric()
        {
            string previousProcessCount;
            
            TfrmSynchroMain.SaveCurrentProcessListForConcurrentUsersMetric_GetProcessCountFromListItem getProcessCountFromListItem = (string aListItem) =>
            {
                // Start of the count text: the index just past the first pipe. For "T|3" IndexOf
                // gives 1, so the text from index 2, "3", is returned; with no pipe IndexOf gives
                // -1 and the text starts at 0.
                int iPipe = aListItem.IndexOf("|") + 1;
                return aListItem.SafeSubstring(iPipe + 1 - 1, 99);
            };

            // On the first call the list is created and the previous count is empty, so the first
            // reading is always recorded.
            if (slProcessTimeList == null)
            {
                slProcessTimeList = new AdditionalClasses.TStringList();
                previousProcessCount = string.Empty;
            }
            else
            {
                // Only the last entry is compared, so a count that goes 2, 3, 2 records three
                // entries while 2, 2, 2 records one.
                previousProcessCount = getProcessCountFromListItem(Convert.ToString(slProcessTimeList.Get(slProcessTimeList.Count - 1)));
            }

            string currentProccessCount = Convert.ToString(CommonSystem.CommonSystemUnit.ProcessCount(CommonConstants
                .CommonConstantsUnit.SYNCHRO_APP_NAME + ".exe"));
            // Entries are added with a null object; only the text is used when the list is sent.
            if (slProcessTimeList.Count == 0 || currentProccessCount != previousProcessCount)
            {
                slProcessTimeList.Add(DateTime.Now.ToString(string.Empty.GetDateFormat()) + "|" + currentProccessCount, null);
            }
        }

        private void SendConcurrentUsersMetric()
        {
            // Sends the whole history as comma-separated text. It reads slProcessTimeList
            // directly, so SaveCurrentProcessListForConcurrentUsersMetric must have created the
            // list before this runs.
            MetricLogging.MetricLoggingUnit.DoLogMetric(
                MetricLogging.TMetricType.mtApplicationLaunch,
                "ConcurrentUsers",
                slProcessTimeList.CommaText,
                "None"); // add the list of process times
        }

        private bool IsSimTrafficLaunch
        {
            get => FIsSimTrafficLaunch;
            set => FIsSimTrafficLaunch = value;
        }

        private void UpdateDrawerViews()
        {
            if (MVVMOverlayController != null)
            {
                // Only acts when a form occupies the right-hand overlay position; otherwise the
                // dock container keeps its size.
                if (MVVMOverlayController.IsFormOccupyingPosition(viewBase.eViewPosition.vpRight))
                {
                    var lpDrawer = (viewBase.TViewFormBase)(object)MVVMOverlayController.GetFormAtPosition(viewBase.eViewPosition.vpRight);

                    // This is a hack. Doing this in code because the library loses track on creation
                    if (lpDrawer.OwnerForm == null)
                    {
                        // The owner and dock are attached only once, when the form has none yet.
                        lpDrawer.SetOwnerForm(this, ChildRightDock);
                    }

                    // Fills the panel's height below the overlay's top offset, so the drawer is
                    // resized each time this runs.
                    ChildRightDockContainer.Height = ChildFormPanel.ActualHeight - SynMainFrmUnit.RightOverlayFormTop;
                }
            }
        }

        private void UpdateNodeIntersectionNamePanel()
        {
            // bHasNode needs both a node and an approach; bHasNodeWithoutIntId needs a node with
            // approach 0. Together they amount to a non-zero node id.
            bool bHasNode = FFrameNodeId != 0 && FFrameApproachId != 0;
            bool bHasNodeWithoutIntId = FFrameNodeId != 0 && FFrameApproachId == 0;

            // The time-space view hides the panel; every other view shows it at the right edge of
            // the child panel.
            if (FCurrentFormType != SynChildFormUnit.eChildWindow.cwTimeSpace)
            {
                pnlNodeIntersectionBorder.Visibility = Visibility.Visible;
                // The left margin puts the panel's left edge NodeIntersectionPanelWidth in from
                // the right of ChildFormPanel, keeping the existing right and bottom margins.
                pnlNodeIntersectionBorder.Margin = new Thickness(ChildFormPanel.ActualWidth - SynMainFrmUnit.NodeIntersectionPanelWidth,
                    SynMainFrmUnit.NodeIntersectionPanelTop, pnlNodeIntersectionBorder.Margin.Right,
                    pnlNodeIntersectionBorder.Margin.Bottom);
                pnlNodeIntersection.Width = SynMainFrmUnit.NodeIntersectionPanelWidth - 2;
                pnlNodeIntersection.Height = SynMainFrmUnit.NodeIntersectionPanelHeight;
                pnlNode.Text = string.Empty;
                // The node number is shown only when no approach is selected; otherwise the text
                // stays empty.
                if (FFrameNodeId != 0 && FFrameApproachId == 0)
                {
                    pnlNode.Text = GrapHelpUnit.GrapHelpUnitUnit.dStr(FFrameNodeId);
                }

                // The intersection text changes only when the project, its active network and the
                // node for FFrameNodeId all exist; otherwise it keeps whatever it showed before.
                if (LoadedProject != null && LoadedProject.ActiveNetwork != null &&
                    LoadedProject.ActiveNetwork.NetNode(FFrameNodeId) != null)
                {
                    // Any non-zero node id takes this branch, so the multiple, arterial and none
                    // texts show only for a node id of 0 that NetNode still resolves.
                    if (bHasNodeWithoutIntId || bHasNode)
                    {
                        pnlIntersection.Text = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).GetIntName(true);
                    }
                    else if (FSelectedNodeIdList.Count > 1)
                    {
                        pnlIntersection.Text = "multiple";
                    }
                    else if (FCurrentArt != string.Empty)
                    {
                        pnlIntersection.Text = FCurrentArt;
                        // The "%any%" zone adds no zone suffix.
                        if (FCurrentZne != "%any%")
                        {
                            pnlIntersection.Text += " (Zone:" + FCurrentZne + ")";
                        }
                    }
                    else
                    {
                        pnlIntersection.Text = "No Intersection Selected";
                    }
                }
            }
            else
            {
                pnlNodeIntersectionBorder.Visibility = Visibility.Hidden;
            }
        }

        private void ATMSNotificationThreadFinished(object Sender)
        {
            // Icon changes are marshalled to the UI thread. Invoke waits for them to finish, so
            // the flag below is cleared only after the icon is updated. Sender must be a
            // TATMSNotificationThread for the cast to yield its flag.
            Dispatcher.Invoke(() =>
            {
                if ((Sender as SynATMSNotificationThread.TATMSNotificationThread).FNewFilesAvailable)
                {
                    SetATMSIconNotification();
                }
                else
                {
                    SetATMSIconNormal();
                }
            });

            // Clearing the flag marks the notification thread as finished.
            fInATMSNotificationThread = false;
        }

        private SynChildFormUnit.TChildForm GetCurrentForm()
        {
            // Returns the slot for the current form type, which may be null if that child form has
            // not been created.
            return FChildForms[(int)FCurrentFormType];
        }

        private void UpdateMapQuickAccessFrm()
        {
            if (DoGetCurFormType() == SynChildFormUnit.eChildWindow.cwMapAccess) // If Map Quick Access is shown currently
            {
                FChildForms[(int)SynChildFormUnit.eChildWindow.cwMapAccess].UpdateUI();
            }
        }

        private void ConnectMapWithQuickAccessFrm()
        {
            SynMapQuickAccessFrm.TMapQuickAccessFrm Frm =
                FChildForms[(int)SynChildFormUnit.eChildWindow.cwMapAccess] as
                    SynMapQuickAccessFrm.TMapQuickAccessFrm;
            SynMapFrm.TMapWnd map = FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap] as SynMapFrm.TMapWnd;
            if (Frm != null && map != null)
            {
                // The map's search handler is attached only if none is set, so repeated calls do
                // not replace an existing handler.
                if (Frm.OnSearch == null)
                {
                    Frm.OnSearch = map.MapQuickAccessFrmSeach;
                }
            }
        }

        private void RefreshMapWnd()
        {
            // Does nothing until the map child form exists.
            if (FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap] != null)
                ((SynMapFrm.TMapWnd)FChildForms[(int)SynChildFormUnit.eChildWindow.cwMap])
                    .PaintHighlightsAndFinishDraw();
        }

        /// <summary>
        /// Keeps a most-recent-first list in the values RecentFile1 to RecentFile6 under the
        /// "Files60" subkey and puts OpenFileName at position 1. An empty name changes nothing.
        /// </summary>
        public void DoWriteRecentFiles(string OpenFileName)
        {
            // i is where the shifting stops. It stays 6 for a new file, so the entry at 6 is
            // overwritten and dropped; for a file already in the list it becomes that file's
            // position.
            int i = 6;
            string nameTemplate;
            string Value = string.Empty;

            if (OpenFileName == string.Empty)
            {
                return;
            }

            var key1 = Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect);
            if (key1 != null) key1 = key1.CreateSubKey("Files60", true);

            for (int j = 1; j <= 6; j++)
            {
                nameTemplate = "RecentFile" + GrapHelpUnit.GrapHelpUnitUnit.dStr(j);
                if (key1 != null) Value = Convert.ToString(key1.GetValue(nameTemplate, string.Empty));
                // Names are matched without regard to case, so the same path in another case moves
                // up instead of appearing twice.
                if (string.Compare(Value, OpenFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    i = j;
                    break;
                }
            }

            // Entries are shifted down one place from i-1 to 1. Going downwards moves each value
            // before its slot is overwritten. Example: a file found at RecentFile3 gives i = 3, so
            // 2 moves to 3 and 1 moves to 2, then the file is written to 1. Empty values are not
            // copied.
            for (int j = i - 1; j >= 1; j--)
            {
                nameTemplate = "RecentFile" + GrapHelpUnit.GrapHelpUnitUnit.dStr(j);
                if (key1 != null) Value = Convert.ToString(key1.GetValue(nameTemplate, string.Empty));
                if (Value != string.Empty)
                {
                    nameTemplate = "RecentFile" + GrapHelpUnit.GrapHelpUnitUnit.dStr(j + 1);
                    if (key1 != null) key1.SetValue(nameTemplate, Value);
                }
            }

            if (key1 == null) key1 = key1.CreateSubKey("Files60", true);
            if (key1 != null) key1.SetValue("RecentFile1", OpenFileName);

            // Refreshes the recent-documents galleries from the updated values.
            DoUpdateRecentFileList(FRecentDocumentsController);
        }

        public int DoFrameScaleFactor()
        {
            // Requires a loaded project with an active network.
            return LoadedProject.ActiveNetwork.mFeetPer4Points;
        }

        public SynChildFormUnit.eChildWindow DoGetCurFormType()
        {
            return FCurrentFormType;
        }

        public void DoSetCurrentD(int aApproachID)
        {
            FFrameApproachId = aApproachID;
        }

        public int GetCurrentD()
        {
            return FFrameApproachId;
        }

        public int GetCurrentI()
        {
            return FFrameNodeId;
        }

        public void DoSetCurrentI(int aNodeId)
        {
            FFrameNodeId = aNodeId;
        }

        public string DoGetProjectFileName()
        {
            // Removes the extension by cutting its length off the file name: "Grid.abc" gives f =
            // "Grid.abc" and e = ".abc", so the first 4 characters, "Grid", are returned.
            string f = Path.GetFileName(LoadedProject.FileName);
            string e = Path.GetExtension(LoadedProject.FileName);
            return (f).SafeSubstring(0, f.Length - e.Length);
        }

        public string DoGetNetworkFilePath()
        {
            // The trailing backslash lets callers append a file name directly.
            return Path.GetDirectoryName(LoadedProject.FileName) + @"\";
        }

        public SynChildFormUnit.eChildWindow DoGetUserFormType()
        {
            return FUserFormType;
        }

        public bool DoIsChild(CommonEnumerations.eObType ot, int id, bool bDel)
        {
            // Reports no object as a child, whatever its type, id or flag.
            return false;
        }

        public bool DoNodeExists(long id)
        {
            bool result = false;

            var gCurrentNet = (SynNetworkSUnit.TSNetwork)CommonConstants.CommonConstantsUnit.gCurrentNet;
            // Scans node slots 1 to mMaxNodeId of the global current network, skipping empty
            // slots. Slot 0 is not checked, and the loop runs to the end even after a match.
            for (int i = 1; i <= gCurrentNet.mMaxNodeId; i++)
            {
                var pNode = gCurrentNet.nodes[i];
                if (pNode != null)
                {
                    if (pNode.mNodeId == id)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Opens a new viewport window for a line, numbered with the lowest free number, unless the
        /// line is degenerate or MAXVIEWPORTS viewports are already open.
        /// </summary>
        public void DoAddToViewport(linecalc6.LineInfo li)
        {
            SynViewportFrm.TfrmViewport frm;

            int iNumber = 0;

            // return document number
            TfrmSynchroMain.DoAddToViewport_DoGetViewportNumber doGetViewportNumber =
                 () =>
                    {
                        // Before any viewport exists the first number is 1.
                        if (FViewPorts == null)
                        {
                            return 1;
                        }

                        int n = 0;
                        int i = 0;
                        bool bFound;
                        // Tries "1", "2" and so on until a number is not in the list. With
                        // viewports "1" and "2", the search stops at 3; if only "2" is open, it
                        // returns 1. If every number through 5 is taken, it returns the found
                        // index plus one.
                        do
                        {
                            n++;
                            bFound = FViewPorts.Find(Convert.ToString(n), ref i);
                        } while (!(bFound == false || n > 4));

                        return bFound ? i + 1 : n;
                    };

            // A line with no width or no height opens nothing, and the menu is left as it is.
            if (li.x1 == li.x2 || li.y1 == li.y2)
            {
                return;
            }

            if (FViewPorts == null)
            {
                FViewPorts = new AdditionalClasses.TStringList();
                // The list is sorted before any Find is made on it, including the one in the
                // numbering delegate.
                FViewPorts.Sorted = true;
            }

            if (FViewPorts.Count < SynMainFrmUnit.MAXVIEWPORTS)
            {
                //=====================
                //Create a child form
                //=====================

                SynViewportFrm.TfrmViewport cFrm = new SynViewportFrm.TfrmViewport();
                // Numbering runs before the new form is added, so its own number is not yet taken.
                iNumber = doGetViewportNumber();
                frm = cFrm;

                // Stored under its number as text, the key that DoCheckViewportMenuStatus and the
                // numbering delegate look up.
                FViewPorts.AddObject(Convert.ToString(iNumber), frm);

                cFrm.Title = "View Port " + Convert.ToString(iNumber);
                cFrm.Owner = this;
                cFrm.Show();

                cFrm.AddToViewport(li);
            }
            else
            {
                string sMsg = "The maximum number of " + Convert.ToString(SynMainFrmUnit.MAXVIEWPORTS) +
                              " viewports has already been reached.";
                MessageBox.Show(sMsg);
            }

            // Runs both after a new viewport opens and after the limit message.
            DoCheckViewportMenuStatus();
        }

        /// <summary>
        /// Shows a menu item for each open viewport number from 1 to 4, and an all item if any is
        /// open. It swaps the plain viewport button for the split button when viewports exist.
        /// FViewPorts must already exist.
        /// </summary>
        public void DoCheckViewportMenuStatus()
        {
            int nIndex = 0;

            if (FViewPorts.Find(Convert.ToString(1), ref nIndex))
            {
                miViewport1.IsVisible = true;
            }
            else
            {
                miViewport1.IsVisible = false;
            }

            if (FViewPorts.Find(Convert.ToString(2), ref nIndex))
            {
                miViewport2.IsVisible = true;
            }
            else
            {
                miViewport2.IsVisible = false;
            }

            if (FViewPorts.Find(Convert.ToString(3), ref nIndex))
            {
                miViewport3.IsVisible = true;
            }
            else
            {
                miViewport3.IsVisible = false;
            }

            if (FViewPorts.Find(Convert.ToString(4), ref nIndex))
            {
                miViewport4.IsVisible = true;
            }
            else
            {
                miViewport4.IsVisible = false;
            }

            if (miViewport1.IsVisible || miViewport2.IsVisible || miViewport3.IsVisible || miViewport4.IsVisible)
            {
                miViewportAll.IsVisible = true;
            }
            else
            {
                miViewportAll.IsVisible = false;
            }

            // Exactly one of the two buttons is visible: the plain one with no viewports, the
            // split one otherwise.
            if (miViewportAll.IsVisible == false)
            {
                dxbViewPort.IsVisible = true;
                dxbViewPortSplit.IsVisible = false;
            }
            else
            {
                dxbViewPort.IsVisible = false;
                dxbViewPortSplit.IsVisible = true;
            }
        }

        public void DoClearCoords()
        {
            XCoord.Content = string.Empty;
            YCoord.Content = string.Empty;
        }

        public void DoCopyIntList(GrapHelpUnit.TIntegerValuesList intListOut)
        {
            // Cleared first, so the output ends up holding just the selected node ids in order,
            // and an empty selection leaves it empty.
            intListOut.Clear();
            if (FSelectedNodeIdList.Count > 0)
            {
                for (int i = 0; i <= FSelectedNodeIdList.Count - 1; i++)
                {
                    intListOut.AddIntegerValueToList(FSelectedNodeIdList.GetListIntegerValue(i));
                }
            }
        }

        public void DoCopyScenarioMarker(Rect ARect, DrawingContext ACanvas, int AMarkerImageIndex)
        {
            // AMarkerImageIndex picks the bitmap from the imgListScenarioMarker resource, drawn
            // scaled into ARect.
            ACanvas.DrawImage(
                (BitmapSource)((ItemsControl)Resources["imgListScenarioMarker"]).Items[AMarkerImageIndex], ARect);
        }

        public void DoCopyPic(Rect ARect, DrawingContext ACanvas, int bmpNumb, bool bCenter, AdditionalClasses.TCopyMode mode)
        {
            // A picture number of 0 or less draws nothing.
            if (bmpNumb > 0)
            {
                Rect rectOut = ARect;
                if (bCenter)
                {
                    // Centres horizontally: for a rect from 10 to 110, X becomes (100 - PIC_WIDTH)
                    // / 2 + 10. The picture is then drawn at PIC_WIDTH by PIC_HEIGHT, whatever the
                    // size of ARect.
                    rectOut.X = ((rectOut.Right - rectOut.X - SynMainFrmUnit.PIC_WIDTH) / 2) + rectOut.X;
                }

                rectOut.Width = SynMainFrmUnit.PIC_WIDTH;
                rectOut.Height = SynMainFrmUnit.PIC_HEIGHT;
                ACanvas.DrawImage(DoGetPic(bmpNumb, mode), rectOut);
            }
        }

        /// <summary>
        /// Cuts one PIC_WIDTH by PIC_HEIGHT cell from the PicSource sprite sheet. Returns null for
        /// a picture number of 0 or less, or for a mode other than the two handled.
        /// </summary>
        public BitmapSource DoGetPic(int bmpNumb, AdditionalClasses.TCopyMode mode)
        {
            BitmapSource bS = null;
            if (bmpNumb > 0)
            {
                Int32Rect cropRect;
                cropRect = new Int32Rect();
                // The tens part gives the row and the units digit the 1-based column: 23 gives row
                // 2 and column index 2, so Y = 2 * PIC_HEIGHT and X = 2 * PIC_WIDTH.
                cropRect.Y = bmpNumb / 10 * SynMainFrmUnit.PIC_HEIGHT;
                cropRect.X = ((bmpNumb % 10) - 1) * SynMainFrmUnit.PIC_WIDTH;
                cropRect.Width = SynMainFrmUnit.PIC_WIDTH;
                cropRect.Height = SynMainFrmUnit.PIC_HEIGHT;

                switch (mode)
                {
                    case AdditionalClasses.TCopyMode.cmTransparentSolid:
                        bS = new FormatConvertedBitmap(
                            new CroppedBitmap((BitmapSource)PicSource.Source, cropRect),
                            PixelFormats.Bgra32, null, 0);
                        // Four bytes per pixel in B, G, R, A order after conversion to Bgra32; the
                        // stride is PIC_WIDTH * 4.
                        int size = SynMainFrmUnit.PIC_WIDTH * SynMainFrmUnit.PIC_HEIGHT * 4;
                        byte[] converted = new byte[size];
                        ((FormatConvertedBitmap)bS).CopyPixels(converted, SynMainFrmUnit.PIC_WIDTH * 4, 0);
                        for (int i = 0; i < size; i += 4)
                        {
                            // Alpha is 255 minus the average of B, G and R, using integer
                            // division: white (255,255,255) becomes fully transparent, black
                            // becomes opaque, and (90,120,150) averages 120 and gets alpha 135.
                            converted[i + 3] = (byte)(255 - (converted[i] + converted[i + 1] + converted[i + 2]) / 3);
                        }

                        bS = BitmapSource.Create(SynMainFrmUnit.PIC_WIDTH, SynMainFrmUnit.PIC_HEIGHT, bS.DpiX, bS.DpiY, PixelFormats.Bgra32, null,
                            converted, SynMainFrmUnit.PIC_WIDTH * 4);
                        break;
                    case AdditionalClasses.TCopyMode.cmBlackness:
                        // This mode returns the cell with its pixels unchanged.
                        bS = new CroppedBitmap((BitmapSource)PicSource.Source, cropRect);
                        break;
                }
            }

            return bS;
        }

        /// <summary>
        /// Draws a sprite cell tinted with clr. Unlike DoCopyPic it has no check on bmpNumb, and
        /// the crop uses the same row and column rule as DoGetPic.
        /// </summary>
        public void DoCopyPicColored(Rect ARect, DrawingContext ACanvas, int bmpNumb, bool bCenter, Color clr,
            AdditionalClasses.TCopyMode mode)
        {
            Int32Rect cropRect;
            cropRect = new Int32Rect();
            Rect rectOut = ARect;
            if (bCenter)
            {
                rectOut.X = ((rectOut.Right - rectOut.X - SynMainFrmUnit.PIC_WIDTH) / 2) + rectOut.X;
            }

            rectOut.Width = SynMainFrmUnit.PIC_WIDTH;
            rectOut.Height = SynMainFrmUnit.PIC_HEIGHT;
            cropRect.Y = bmpNumb / 10 * SynMainFrmUnit.PIC_HEIGHT;
            cropRect.X = ((bmpNumb % 10) - 1) * SynMainFrmUnit.PIC_WIDTH;
            cropRect.Width = SynMainFrmUnit.PIC_WIDTH;
            cropRect.Height = SynMainFrmUnit.PIC_HEIGHT;

            var croppedImage = new FormatConvertedBitmap(
                new CroppedBitmap((BitmapSource)PicSource.Source, cropRect),
                PixelFormats.Bgra32, null, 0);
            int size = SynMainFrmUnit.PIC_WIDTH * SynMainFrmUnit.PIC_HEIGHT * 4;
            byte[] converted = new byte[size];
            croppedImage.CopyPixels(converted, SynMainFrmUnit.PIC_WIDTH * 4, 0);
            for (int i = 0; i < size; i += 4)
            {
                // OR-ing each channel with the colour turns black pixels into clr and leaves white
                // pixels white; R 0x10 with clr.R 0x80 gives 0x90.
                converted[i + 0] = (byte)(clr.B | converted[i + 0]);
                converted[i + 1] = (byte)(clr.G | converted[i + 1]);
                converted[i + 2] = (byte)(clr.R | converted[i + 2]);
                switch (mode)
                {
                    case AdditionalClasses.TCopyMode.cmTransparentSolid:
                        // Alpha is taken from the tinted pixel, so the colour added above also
                        // makes the pixel more transparent.
                        converted[i + 3] = (byte)(255 - (converted[i] + converted[i + 1] + converted[i + 2]) / 3);
                        break;
                    case AdditionalClasses.TCopyMode.cmBlackness:
                        converted[i + 3] =
                            (byte)(clr.A | converted[i + 3]); // bitwise or to preserve existing transparency
                        break;
                }
            }

            BitmapSource img = BitmapSource.Create(SynMainFrmUnit.PIC_WIDTH, SynMainFrmUnit.PIC_HEIGHT, croppedImage.DpiX, croppedImage.DpiY,
                PixelFormats.Bgra32, null, converted, SynMainFrmUnit.PIC_WIDTH * 4);

            ACanvas.DrawImage(img, rectOut);
        }

        public void DisableTimeTrackerButtons(bool aFileOnOff, bool aGlobalOnOff)
        {
            // Returns at once; the buttons are left as they are.
            return;
        }

        public void DoFrameSaveData()
        {
            // Saves only the active child form, and only when the global main view is set.
            if (CommonConstants.CommonConstantsUnit.MainView != null)
                FChildForms[(int)FCurrentFormType].SaveData();
        }

        public void DoGetCurrentArt(ref string art, ref string zne)
        {
            art = FCurrentArt;
            zne = FCurrentZne;
        }

        public void DoGetCurrentCell(ref int d, ref int f, ref int row)
        {
            // Returns the approach id, lane group and row of the current grid cell through the ref
            // parameters.
            d = FCurColApproachId;
            f = FCurrentColLG;
            row = FCurrentRow;
        }

        public void DoGotoArt(string art, string zne)
        {
            FCurrentArt = art;
            FCurrentZne = zne;
            if (art != string.Empty)
            {
                // An empty arterial stores the values but does not open the time-space form.
                DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwTimeSpace, 0, 0, true,
                    CommonConstants.TFormView.fvFullScreen);
            }

            // The current cell goes back to 1, 1, 1 whether or not the form was opened, and the
            // toolbar is refreshed afterwards.
            FCurColApproachId = 1;
            FCurrentColLG = 1;
            FCurrentRow = 1;
            UpdateToolbar();
        }
    }
}
