/*
 * Implements part of the main window's view interface and its ribbon and drawing helpers. The
 * window keeps shared state that other views read and change through these methods: the child form
 * array indexed by the current form type, the current node, approach, artery, zone and grid cell,
 * the remembered split button choices, and the sorted list of open viewports. Ribbon clicks flow
 * in through the split button helpers and the UTDF handler, which saves the active form and the
 * project before opening the data dialog. Drawing helpers cut fixed-size cells out of one source
 * image, then recolour them or set their transparency.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;
using SynATMSNotificationThread;


namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynMainFrm.xaml
    /// </summary>
    public partial class SynMainFrm : ThemedWindow, ISynMainView
    {
        /// <summary>
        /// Sender must be a BarButtonItem whose Tag converts to an integer; that value both picks
        /// the log line and tells CallUp which data operation to run. The licensing check, the save
        /// of the child form and the file save all come first, and any of them can end the click
        /// early.
        /// </summary>
        private void UTDFItemClickHelper(object Sender)
        {
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            // Pushes the active child form's edits into the project so the file save below writes
            // them.
            DoFrameSaveData();
            // A false result stops the click, so the data dialog never opens on a project that
            // failed to save.
            if (!DoSynchroFileSave( false, null))
            {
                return;
            }

            // The data list window is created once and then reused; setting Owner keeps it tied to
            // this window.
            if (SynDataListFrmUnit.DataAcc == null)
            {
                SynDataListFrmUnit.DataAcc = new SynDataListFrm();
                SynDataListFrmUnit.DataAcc.Owner = this;
            }

            // A Tag outside 0 to 5 logs nothing here but is still handed to CallUp below.
            switch (Convert.ToInt32(((BarButtonItem)Sender).Tag))
            {
                case 0:
                    _log.Info("UTDF Read Volumes");
                    break;
                case 1:
                    _log.Info("UTDF Write Volumes");
                    break;
                case 2:
                    _log.Info("UTDF Timing");
                    break;
                case 3:
                    _log.Info("UTDF Phasing");
                    break;
                case 4:
                    _log.Info("UTDF Lane");
                    break;
                case 5:
                    _log.Info("UTDF Layout");
                    break;
            }

            SynDataListFrmUnit.DataAcc.CallUp(LoadedProject, Convert.ToInt32(((BarButtonItem)Sender).Tag));
        }

        /// <summary>
        /// Resets the split button group that aSender belongs to: it clears or restores the
        /// remembered choice and puts back the group's default icons. Senders outside every group
        /// only trigger the relayout at the end.
        /// </summary>
        private void DoSetSplitButtonDefault(Object aSender)
        {
            // An index of -1 removes the small glyph and switches to a small, text-less style, or
            // uses the transparent large icon; other values index the toolbar image lists. Items
            // that are not BarSplitCheckItem are left untouched.
            DoSetSplitButtonDefault_DoSetSplitButton dosetsplithelper = delegate (BarButtonItem aSplitButton, int aImageIndex, int aLargeImageIndex)
                {
                    BarSplitCheckItem split;
                    split = aSplitButton as BarSplitCheckItem;
                    if (split !=null)
                    {
                        if (aImageIndex == -1)
                        {
                            split.Glyph = null;
                            split.RibbonStyle = RibbonItemStyles.SmallWithoutText;
                        }
                        else
                        {
                            split.Glyph = (BitmapImage)((ItemsControl)Resources["imgToolbar"]).Items[aImageIndex];
                        }
                        if (aLargeImageIndex == -1)
                        {
                            split.LargeGlyph = _largeTransparentIcon;
                        }
                        else
                        {
                            split.LargeGlyph = (BitmapImage)((ItemsControl)Resources["imgToolbarLarge"]).Items[aLargeImageIndex];
                        }
                        split.IsChecked = false;
                    }
                };
            // The link group and the node and lane movement groups lose their remembered choice
            // and show no icon.
            if (aSender == dxbLink || aSender == dxbLinkNone)
            {
                FSplitButtonLink = null;
                dosetsplithelper(dxbLink, -1, -1);
            }
            else if (aSender == dxbNode || aSender == dxbNodeNone ||
                     aSender == dxbHCMIntersectionResults ||
                     aSender == dxbHCMIntNone)
            {
                // The node group and the HCM intersection results group are reset together,
                // whichever of the four senders arrived, so both always return to their defaults
                // at the same time.
                FSplitButtonNode = null;
                dosetsplithelper(dxbNode, -1, -1);
                FSplitButtonHCMIntersectionResults = null;
                dosetsplithelper(dxbHCMIntersectionResults, 73, 73);
            }
            else if (aSender == dxbLaneMovement || aSender == dxbLaneMovementNone ||
                     aSender == dxbHCMMovementResults || aSender == dxbHCMMvmtNone)
            {
                // In the same way, the lane movement and HCM movement results groups are always
                // reset as a pair.
                FSplitButtonLaneMovement = null;
                dosetsplithelper(dxbLaneMovement, -1, -1);
                FSplitButtonHCMMovementResults = null;
                dosetsplithelper(dxbHCMMovementResults, 74, 74);
            }
            else if (aSender == dxbHCMList)
            {
                // Unlike the other groups, the HCM edition list falls back to the 7th edition item
                // rather than to no choice.
                FSplitButtonHCM = dxbHCM7thEdition;
                dosetsplithelper(dxbHCMList, 123, 123);
            }
            // The glyph and style changes can alter item widths, so the ribbon is laid out again
            // at its current width.
            AlignRibbonItems(dxRibbonMain.ActualWidth);
        }

        /// <summary>
        /// Maps a checked item to its parent split button and to the field that remembers that
        /// button's choice. The field is passed by ref so SetSplitButtonSelection can store the new
        /// choice. The last argument is false only for the HCM edition list. An item that belongs
        /// to no group just triggers a relayout.
        /// </summary>
        private void DoUpdateSplitButton(BarCheckItem aSender)
        {
            if (aSender == dxbHCMIntDelay || aSender == dxbHCMLOSNode)
            {
                SetSplitButtonSelection(dxbHCMIntersectionResults, aSender, ref FSplitButtonHCMIntersectionResults, true);
            }
            else if (aSender == dxbHCMVC || aSender == dxbHCMDelayApp ||
                     aSender == dxbHCMLosApp)
            {
                SetSplitButtonSelection(dxbHCMMovementResults, aSender, ref FSplitButtonHCMMovementResults, true);
            }
            else if ((aSender == dxbLinkSpeed) || (aSender == dxbCF) ||
                     (aSender == dxbNCF) || (aSender == dxbLinkLength) ||
                     (aSender == dxbVolBalance) || (aSender == dxbVolBalanceByType) ||
                     (aSender == dxbLinkDistance))
            {
                SetSplitButtonSelection(dxbLink, aSender, ref FSplitButtonLink, true);
            }
            else if ((aSender == dxbLocks) || (aSender == dxbNodeNumbers) ||
                     (aSender == dxbZones) || (aSender == dxbCyclesGI) ||
                     (aSender == dxbNCyclesGI) || (aSender == dxbDelaysGI) ||
                     (aSender == dxbLOSInfo) || (aSender == dxbShowICU))
            {
                SetSplitButtonSelection(dxbNode, aSender, ref FSplitButtonNode, true);
            }
            else if ((aSender == dxbMovementArrows) || (aSender == dxbVolDiagBtn) ||
                     (aSender == dxbDevVolBtn)||(aSender == dxbAdjFlow)||
                     (aSender == dxbSOG) || (aSender == dxbSOY) ||
                     (aSender == dxbShowSplits) || (aSender == dxbShowVC) ||
                     (aSender == dxbDelayLG) || (aSender == dxbTextLOS) ||
                     (aSender == dxbPhaseBtn) || (aSender == dxbDSTMovementBtn))
            {
                SetSplitButtonSelection(dxbLaneMovement, aSender, ref FSplitButtonLaneMovement, true);
            }
            else if ((aSender == dxbHCM7thEdition) || (aSender == dxbHCM6thEdition) ||
                     (aSender == dxbHCM2010))
            {
                SetSplitButtonSelection(dxbHCMList, aSender, ref FSplitButtonHCM, false);
            }

            AlignRibbonItems(dxRibbonMain.ActualWidth);
        }

        /// <summary>
        /// Tags are set on the three gallery containers before the controller is built. The
        /// controller receives all four galleries, including the sample files gallery, together
        /// with the large image list.
        /// </summary>
        private TFileListController DoCreateRecentDocumentsController()
        {
            bvgcRecentDocuments.Tag = 116;
            bvgcRecentPaths.Tag = 112;
            bvgcCurrentFolder.Tag = 112;

            return new TdxRibbonRecentDocumentsController(
                bvgcRecentDocuments,
                bvgcRecentPaths,
                bvgcCurrentFolder,
                bvgcSampleFiles,
                (ItemsControl)Resources["imgToolbarLarge"]);
        }

        /// <summary>
        /// The sample files controller gets only its own gallery, with the same Tag value as the
        /// recent documents gallery, and the large image list.
        /// </summary>
        private TFileListController DoCreateSampleFilesController()
        {
            bvgcSampleFiles.Tag = 116;

            return new TdxRibbonSampleFilesController(
                bvgcSampleFiles,
                (ItemsControl)Resources["imgToolbarLarge"]);
        }

        /// <summary>
        /// Records a concurrent-use sample as "timestamp|count", using the number of running
        /// processes with the application's name. A new entry is added only when the list is empty
        /// or the count differs from the last entry's count. For example, if the last entry ends in
        /// "|2" and 2 processes run now, nothing is added; if 3 run, a new "…|3" entry is appended.
        /// </summary>
        private void SaveCurrentProcessListForConcurrentUsersMetric()
        {
            string lastConcurrentProcessInformation;
            SaveCurrentProcessListForConcurrentUsersMetric_GetProcessCountFromListItem getprocesscountfromlistitem = delegate (string aListItem)
                {
                    // Takes the text after the first "|", up to 99 characters; without a "|",
                    // IndexOf returns -1, so the whole string is used.
                    int index = aListItem.IndexOf("|") + 1;
                    return aListItem.SafeSubstring(index + 1 - 1, 99);
                };

            // On the first call the list is created and no previous count exists, and the Count ==
            // 0 test below makes sure the first sample is always stored.
            if (slProcessTimeList == null)
            {
                slProcessTimeList = new TStringList();
                lastConcurrentProcessInformation = string.Empty;
            }
            else
            {
                lastConcurrentProcessInformation =
                    getprocesscountfromlistitem(Convert.ToString(slProcessTimeList.Get(slProcessTimeList.Count - 1)));
            }

            string processCount = Convert.ToString(CommonSystemUnit.ProcessCount(CommonConstants.SYNCHRO_APP_NAME));
            if (slProcessTimeList.Count == 0 || processCount != lastConcurrentProcessInformation)
            {
                slProcessTimeList.Add(DateTime.Now.ToString(StringExtentions.GetDateFormat(string.Empty)) + "|" + processCount);
            }
        }
        private bool IsSimTrafficLaunch
        {
            get
            {
                return FIsSimTrafficLaunch;
            }

            set
            {
                FIsSimTrafficLaunch = value;
            }
        }

        /// <summary>
        /// Acts only when the overlay controller has a form docked at the right position. The form
        /// is cast to SynParentViewFormBase, given ChildRightDock as its owner if it has none yet,
        /// and its container is sized to the child panel height minus the fixed top offset.
        /// </summary>
        private void UpdateDrawerViews()
        {
            if (MVVMOverlayController != null && MVVMOverlayController.IsFormOccupyingPosition(eViewPosition.vpRight))
            {   
                LayoutPanel formAtRightDrawer = MVVMOverlayController.GetFormAtPosition(eViewPosition.vpRight);

                if (((SynParentViewFormBase)formAtRightDrawer).OwnerForm == null)
                {
                    ((SynParentViewFormBase)formAtRightDrawer).SetOwnerForm(null, ChildRightDock);
                }

                ChildRightDockContainer.Height = ChildFormPanel.ActualHeight - SynConstants.RightOverlayFormTop;
            }
        }

        /// <summary>
        /// Hides the panel on the satellite map. Otherwise it pins the panel to the right edge of
        /// the child form panel and fills in its labels. The node label shows only when a node is
        /// current without an approach. The intersection label is chosen in this order: the current
        /// node's name, "multiple" when more than one node is selected, the current artery plus
        /// zone unless the zone is "%any%", and finally a placeholder.
        /// </summary>
        private void UpdateNodeIntersectionNamePanel()
        {
            // Together, hasApproach and hasNode cover exactly the case FFrameNodeId != 0, so the
            // first branch below fires whenever any node is current.
            var hasApproach = FFrameNodeId != 0 && FFrameApproachId != 0;
            var hasNode = FFrameNodeId != 0 && FFrameApproachId == 0;
            if (FCurrentFormType != eChildWindow.FRM_MAP_SATELLITE)
            {
                pnlNodeIntersectionBorder.Visibility = Visibility.Visible;
                pnlNodeIntersectionBorder.Margin = new Thickness(
                    ChildFormPanel.ActualWidth - SynConstants.NodeIntersectionPanelWidth,
                    SynConstants.NodeIntersectionPanelTop,
                    pnlNodeIntersectionBorder.Margin.Right,
                    pnlNodeIntersectionBorder.Margin.Bottom);
                pnlNodeIntersection.Width = SynConstants.NodeIntersectionPanelWidth - 2;
                pnlNodeIntersection.Height = SynConstants.NodeIntersectionPanelHeight;

                pnlNode.Text = string.Empty;
                if (FFrameNodeId != 0 && FFrameApproachId == 0)
                {
                    pnlNode.Text = FFrameNodeId.dStr();
                }

                // When there is no project, no active network or no node for FFrameNodeId (for
                // example when the id is 0), pnlIntersection keeps whatever text it had before.
                if (LoadedProject != null && LoadedProject.ActiveNetwork != null && LoadedProject.ActiveNetwork.NetNode(FFrameNodeId) != null)
                {
                    if ((hasNode) | (hasApproach))
                    {
                        pnlIntersection.Text = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).GetIntName(true);
                    }
                    else if(FSelectedNodeIdList.Count > 1)
                    {
                        pnlIntersection.Text = "multiple";
                    }
                    else if (FCurrentArt != string.Empty)
                    {
                        pnlIntersection.Text = FCurrentArt;
                        if (FCurrentZne != "%any%")
                        {
                            pnlIntersection.Text += $" (Zone:{FCurrentZne})";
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

        /// <summary>
        /// Runs when the notification thread ends. Dispatcher.Invoke is synchronous, so the icon is
        /// already updated on the UI thread before the busy flag is cleared to let the next check
        /// start. Sender must be a TATMSNotificationThread.
        /// </summary>
        private void ATMSNotificationThreadFinished(object Sender)
        {
            // if we dont force this to be done executed on the main thread,
            // we get cross threaded operations led to catastrophic failures.
            Dispatcher.Invoke(() =>
            {
                if ((Sender as TATMSNotificationThread).FNewFilesAvailable)
                {
                    SetATMSIconNotification();
                }
                else
                {
                    SetATMSIconNormal();
                }
            });
            fInATMSNotificationThread = false;
        }

        /// <summary>
        /// Indexes the child form array by the enum value of the current form type; the entry can
        /// be null if that form was never created.
        /// </summary>
        private SynParentChildForm GetCurrentForm()
        {
            return FChildForms[(int)FCurrentFormType];
        }

        /// <summary>
        /// Refreshes the quick access form only when it is the current form, so a hidden form is
        /// not redrawn.
        /// </summary>
        private void UpdateMapQuickAccessFrm()
        {
            if (DoGetCurFormType() == eChildWindow.cwMapAccess)
            {
                FChildForms[(int)eChildWindow.cwMapAccess].UpdateUI();
            }
        }

        /// <summary>
        /// Wires the quick access search to the map form only when both forms exist and no handler
        /// is set yet, so repeated calls never replace an existing handler.
        /// </summary>
        private void ConnectMapWithQuickAccessFrm()
        {
            SynMapQuickAccessFrm SynMapQuickAccessFrmObj = FChildForms[(int)eChildWindow.cwMapAccess] as SynMapQuickAccessFrm;
            SynMapFrm SynMapFormObj = FChildForms[(int)eChildWindow.cwMap] as SynMapFrm;

            if (SynMapQuickAccessFrmObj != null && SynMapFormObj != null && SynMapQuickAccessFrmObj.OnSearch == null)
            {
                SynMapQuickAccessFrmObj.OnSearch = new TSearchEvent(SynMapFormObj.MapQuickAccessFrmSeach);
            }
        }

        /// <summary>
        /// Does nothing until the map form has been created.
        /// </summary>
        private void RefreshMapWnd()
        {
            if (FChildForms[(int)eChildWindow.cwMap] != null)
            {
                ((SynMapFrm)FChildForms[(int)eChildWindow.cwMap]).PaintHighlightsAndFinishDraw();
            }
        }

        /// <summary>
        /// Keeps a most-recently-used list in the current user's registry, one value per slot from
        /// 1 to MAX_RECENT_FILES_SAVED. If the file is already listed, only the slots above it
        /// shift down. If it is not listed, index stays at the maximum, every slot shifts down and
        /// the last one drops off. The file then goes into slot 1. For example, with the file in
        /// slot 3, slot 2 moves to 3, slot 1 moves to 2 and the file is written to slot 1.
        /// </summary>
        public void DoWriteRecentFiles(string OpenFileName)
        {
            int index = CommonConstants.MAX_RECENT_FILES_SAVED;

            if (OpenFileName == string.Empty)
            {
                return;
            }

            string keyName;
            string lastFileName;
            using (var cu = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynConstants.INISect))
                using (var reg_key_files = cu?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_60))
                {

                    for (int i = 1;
                        i <= CommonConstants.MAX_RECENT_FILES_SAVED;
                        i++)
                    {
                        keyName = GrapHelpUnitUnit.REGKEY_FILES_RECENT + GrapHelpUnitUnit.dStr(i);
                        lastFileName = Convert.ToString(reg_key_files?.GetValue(keyName, string.Empty));

                        // The match ignores case, so the same path typed with different capitals
                        // does not create a second entry.
                        if (string.Compare(lastFileName, OpenFileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            index = i;
                            break;
                        }
                    }

                    // Works from the bottom slot upward so that each value is copied before the
                    // slot above it overwrites it; empty slots are skipped, so blanks are never
                    // pushed down.
                    for (int i = index - 1; i >= 1; i--)
                    {
                        keyName = GrapHelpUnitUnit.REGKEY_FILES_RECENT + GrapHelpUnitUnit.dStr(i);
                        lastFileName = Convert.ToString(reg_key_files?.GetValue(keyName, string.Empty));

                        if (!string.IsNullOrEmpty(lastFileName))
                        {
                            keyName = GrapHelpUnitUnit.REGKEY_FILES_RECENT + GrapHelpUnitUnit.dStr(i + 1);
                            reg_key_files?.SetValue(keyName, lastFileName);
                        }
                    }

                    reg_key_files?.SetValue("RecentFile1", OpenFileName);
                }

            // The ribbon list is rebuilt from the registry values just written.
            DoUpdateRecentFileList(FRecentDocumentsController);
        }

        /// <summary>
        /// Needs a loaded project with an active network; neither is checked for null here.
        /// </summary>
        public int DoFrameScaleFactor()
        {
            return LoadedProject.ActiveNetwork.mFeetPer4Points;
        }

        public eChildWindow DoGetCurFormType()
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

        /// <summary>
        /// Removes the extension by length from the bare file name, so "C:\data\Demo.abc" gives
        /// "Demo".
        /// </summary>
        public string DoGetProjectFileName()
        {
            var lName = Path.GetFileName(LoadedProject.FileName);
            var tmpExtention = Path.GetExtension(LoadedProject.FileName);
            return lName.SafeSubstring(0, lName.Length - tmpExtention.Length);
        }

        /// <summary>
        /// The trailing backslash lets callers append a file name directly.
        /// </summary>
        public string DoGetNetworkFilePath()
        {
            return Path.GetDirectoryName(LoadedProject.FileName) + "\\";   
        }

        public eChildWindow DoGetUserFormType()
        {
            return FUserFormType;
        }

        public bool DoIsChild(eObType ot, int id, bool bDel)
        {
            return false;
        }

        /// <summary>
        /// Opens a new viewport window for a line dragged on the map, up to MAXVIEWPORTS windows.
        /// Each window is stored in the sorted FViewPorts list under its number as a string.
        /// </summary>
        public void DoAddToViewport(LineInfo li)
        {
            int viewportnum = 0;
            SynViewportFrm viewportcement;

            // Returns the lowest number from 1 to MAXVIEWPORTS that has no entry yet; with
            // viewports 1 and 3 open it returns 2.
            DoAddToViewport_DoGetViewportNumber dogetviewportnumber = delegate ()
                {
                    var tmp = 0;
                    for (int i = 1; i <= SynConstants.MAXVIEWPORTS; i++)
                    {
                        if (!FViewPorts.Find(Convert.ToString(i), ref tmp))
                        {
                            return i;
                        }
                    }
                    return 0;
                };

            // a straight line was selected with the mouse.
            if (li.x1 == li.x2 || li.y1 == li.y2)
            {
                return;
            }

            if (FViewPorts == null)
            {
                FViewPorts = new TStringList();
                FViewPorts.Sorted = true;
            }

            // Because this count check comes first, the helper always finds a free number here and
            // its 0 result is never used.
            if (FViewPorts.Count < SynConstants.MAXVIEWPORTS)
            {
                var viewport = new SynViewportFrm();
                viewportnum = dogetviewportnumber();
                viewportcement = viewport;
                FViewPorts.AddObject(Convert.ToString(viewportnum), viewportcement);

                viewport.Title = "View Port " + Convert.ToString(viewportnum);
                viewport.Owner = this;
                viewport.Show();
                viewport.AddToViewport(li);
            }
            else
            {
                _log.Error("The maximum number of " + Convert.ToString(SynConstants.MAXVIEWPORTS) +
                          " viewports has already been reached.");
                MessageBox.Show("The maximum number of " + Convert.ToString(SynConstants.MAXVIEWPORTS) +
                                " viewports has already been reached.");
            }

            // The viewport menu is refreshed in both branches, so it matches the list even after a
            // refusal.
            DoCheckViewportMenuStatus();
        }

        /// <summary>
        /// Shows a menu item for each viewport numbered 1 to 4 that exists, and the "all" item when
        /// any of them exists. The plain viewport button shows when none are open, and the split
        /// button otherwise. FViewPorts must already exist.
        /// </summary>
        public void DoCheckViewportMenuStatus()
        {
            var viewportIndex = 0;
            
            miViewport1.IsVisible = FViewPorts.Find(Convert.ToString(1), ref viewportIndex);
            miViewport2.IsVisible = FViewPorts.Find(Convert.ToString(2), ref viewportIndex);
            miViewport3.IsVisible = FViewPorts.Find(Convert.ToString(3), ref viewportIndex);
            miViewport4.IsVisible = FViewPorts.Find(Convert.ToString(4), ref viewportIndex);

            if (miViewport1.IsVisible || miViewport2.IsVisible ||
                miViewport3.IsVisible || miViewport4.IsVisible)
            {
                miViewportAll.IsVisible = true;
            }
            else
            {
                miViewportAll.IsVisible = false;
            }

            if (!miViewportAll.IsVisible)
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

        /// <summary>
        /// The output list is cleared first, so the caller ends up with exactly the current
        /// selection, or an empty list when nothing is selected.
        /// </summary>
        public void DoCopyIntList(TIntegerValuesList intListOut)
        {
            intListOut.Clear();

            if (FSelectedNodeIdList.Count > 0)
            {
                for (int i = 0; i <= FSelectedNodeIdList.Count - 1; i++)
                {
                    intListOut.AddIntegerValueToList(FSelectedNodeIdList.GetListIntegerValue(i));
                }
            }
        }

        /// <summary>
        /// The marker image at the given index is scaled to fill ARect.
        /// </summary>
        public void DoCopyScenarioMarker(Rect ARect, DrawingContext ACanvas, int AMarkerImageIndex)
        {
            ACanvas.DrawImage(
                (BitmapSource)((ItemsControl)Resources["imgListScenarioMarker"]).Items[AMarkerImageIndex],
                ARect);
        }

        /// <summary>
        /// Numbers of zero or below draw nothing. The picture is always drawn at PIC_WIDTH by
        /// PIC_HEIGHT from ARect's top-left corner. When bCenter is set, X moves right by half the
        /// spare width; for example, a rect 100 wide moves right by (100 - PIC_WIDTH) / 2.
        /// </summary>
        public void DoCopyPic(Rect ARect, DrawingContext ACanvas, int bmpNumb, bool bCenter, TCopyMode mode)
        {
            if (bmpNumb > 0)
            {
                var lRect = ARect;
                if (bCenter)
                {
                    lRect.X = (lRect.Right - lRect.X - SynConstants.PIC_WIDTH)/2 + lRect.X;
                }

                lRect.Width = SynConstants.PIC_WIDTH;
                lRect.Height = SynConstants.PIC_HEIGHT;

                ACanvas.DrawImage(DoGetPic(bmpNumb, mode), lRect);
            }
        }

        /// <summary>
        /// The source image is a grid of fixed-size cells: the row is bmpNumb / 10 and the column
        /// is the last digit minus 1, so 23 selects row 2, column 1. Numbers of zero or below, or
        /// modes other than the two handled, return null.
        /// </summary>
        public BitmapSource DoGetPic(int bmpNumb, TCopyMode mode)
        {
            BitmapSource tmpResult = null;

            if (bmpNumb > 0)
            {
                Int32Rect lRect = new Int32Rect();
                lRect.Y = bmpNumb / 10 * SynConstants.PIC_HEIGHT;
                lRect.X = ((bmpNumb % 10) - 1) * SynConstants.PIC_WIDTH;
                lRect.Width = SynConstants.PIC_WIDTH;
                lRect.Height = SynConstants.PIC_HEIGHT;

                switch (mode)
                {
                    // Converts the cell to Bgra32 and sets each pixel's alpha to 255 minus the
                    // average of its B, G and R bytes. White (255,255,255) becomes fully
                    // transparent, black fully opaque, and grey 128 gets alpha 127.
                    case TCopyMode.cmBlackness:
                        tmpResult = new FormatConvertedBitmap(new CroppedBitmap((BitmapSource)PicSource.Source, lRect), PixelFormats.Bgra32, null, 0);
                        int picLength = SynConstants.PIC_WIDTH * SynConstants.PIC_HEIGHT * 4;
                        byte[] pixelBuffer = new Byte[picLength];
                        tmpResult.CopyPixels(pixelBuffer,
                            SynConstants.PIC_WIDTH * 4, //If you read a look at the MSDN to the CopyPixels Method you will see whats expected! 
                            0); //Start from Pixel[0]

                        for (int x = 0; x < picLength; x += 4)
                        {
                            pixelBuffer[x + 3] = (byte)(255 - (pixelBuffer[x] + pixelBuffer[x + 1] + pixelBuffer[x + 2]) / 3);
                        }

                        tmpResult = BitmapSource.Create(SynConstants.PIC_WIDTH, SynConstants.PIC_HEIGHT, tmpResult.DpiX, tmpResult.DpiY,
                                                        PixelFormats.Bgra32, null, pixelBuffer, SynConstants.PIC_WIDTH * 4);
                        break;
                    // In this mode the cropped cell is returned with its pixels unchanged.
                    case TCopyMode.cmSrcInvert:
                        tmpResult = new CroppedBitmap((BitmapSource)PicSource.Source, lRect);
                        break;
                }
            }

            return tmpResult;
        }

        /// <summary>
        /// Crops and places the cell the same way as DoCopyPic, but without the bmpNumb &gt; 0
        /// check, then tints it by ORing the colour into each channel. Black pixels take the colour
        /// fully, and channels already at 255 stay at 255.
        /// </summary>
        public void DoCopyPicColored(Rect ARect, DrawingContext ACanvas, int bmpNumb, bool bCenter, System.Windows.Media.Color clr, TCopyMode mode)
        {
            Int32Rect picRect = new Int32Rect();

            var lRect = ARect;
            if (bCenter)
            {
                lRect.X = (lRect.Right - lRect.X - SynConstants.PIC_WIDTH) / 2 + lRect.X;
            }

            lRect.Width = SynConstants.PIC_WIDTH;
            lRect.Height = SynConstants.PIC_HEIGHT;

            picRect.Y = bmpNumb / 10 * SynConstants.PIC_HEIGHT;
            picRect.X = ((bmpNumb % 10) - 1) * SynConstants.PIC_WIDTH;
            picRect.Width = SynConstants.PIC_WIDTH;
            picRect.Height = SynConstants.PIC_HEIGHT;

            BitmapSource imageToDraw = new FormatConvertedBitmap(new CroppedBitmap((BitmapSource)PicSource.Source, picRect), PixelFormats.Bgra32, null, 0);
            int picLength = SynConstants.PIC_WIDTH * SynConstants.PIC_HEIGHT * 4;
            byte[] pixelBuffer = new Byte[picLength];
            imageToDraw.CopyPixels(pixelBuffer,
                SynConstants.PIC_WIDTH * 4,
                0); //Start from Pixel[0]

            for (int x = 0; x < picLength; x += 4)
            {
                pixelBuffer[x] |= clr.B; // [0]
                pixelBuffer[x + 1] |= clr.G;// [1]
                pixelBuffer[x + 2] |= clr.R; // [2]

                // The alpha comes from the average of the tinted channels: a black pixel tinted
                // pure red (B 0, G 0, R 255) averages 85, giving alpha 170. Any other mode leaves
                // alpha as it was.
                if (mode == TCopyMode.cmBlackness)
                {
                    pixelBuffer[x + 3] = (byte)(255 - (pixelBuffer[x] + pixelBuffer[x + 1] + pixelBuffer[x + 2]) / 3); // [3]
                }
                else if (mode == TCopyMode.cmSrcInvert)
                {
                    // ORing clr.A can only raise alpha, so an opaque tint colour makes every pixel
                    // opaque.
                    pixelBuffer[x + 3] |= clr.A; // [3]
                }
            }

            imageToDraw = BitmapSource.Create(SynConstants.PIC_WIDTH, SynConstants.PIC_HEIGHT, imageToDraw.DpiX, imageToDraw.DpiY,
                                               PixelFormats.Bgra32, null, pixelBuffer, SynConstants.PIC_WIDTH * 4);

            ACanvas.DrawImage(imageToDraw, lRect);
        }

        public void DisableTimeTrackerButtons(bool aFileOnOff, bool aGlobalOnOff)
        {
        }

        /// <summary>
        /// Both time tracker calls go to the single shared time tracker form.
        /// </summary>
        public bool DoOpenTimeTracker(string proj_file_name)
        {
            return SynTimeTrackerFrmModel.frmTimeTracker.DoOpenTimeTracker(proj_file_name);
        }

        public void DoCloseTimeTracker()
        {
            SynTimeTrackerFrmModel.frmTimeTracker.DoCloseTimeTracker();
        }

        /// <summary>
        /// Saves only when the main view has been registered and the current child form exists, so
        /// it is harmless during startup.
        /// </summary>
        public void DoFrameSaveData()
        {
            if (CommonInterfacesInit.MainView != null && FChildForms[(int)FCurrentFormType] != null)
            {
                FChildForms[(int)FCurrentFormType].SaveData();
            }
        }

        public void DoGetCurrentArt(ref string art, ref string zne)
        {
            art = FCurrentArt;
            zne = FCurrentZne;
        }

        /// <summary>
        /// Returns the current grid cell through the ref parameters; DoGotoArt resets these values
        /// to 1.
        /// </summary>
        public void DoGetCurrentCell(ref int approachId, ref int laneGroupDirection, ref int row)
        {
            approachId = FCurColApproachId;
            laneGroupDirection = FCurrentColLG;
            row = FCurrentRow;
        }

        /// <summary>
        /// Stores the artery and zone for later lookups such as the intersection panel. The map
        /// opens only for a non-empty artery. The current cell is reset to 1, 1, 1 in every case
        /// before the toolbar is refreshed.
        /// </summary>
        public void DoGotoArt(string art, string zne)
        {
            FCurrentArt = art;
            FCurrentZne = zne;

            if (art != string.Empty)
            {
                DoOpenPropertyForm(eChildWindow.cwMap, 0, 0, true, TFormView.fvUseCurrent);
            }

            FCurColApproachId = 1;
            FCurrentColLG = 1;
            FCurrentRow = 1;

            UpdateToolbar();
        }
    }
}
