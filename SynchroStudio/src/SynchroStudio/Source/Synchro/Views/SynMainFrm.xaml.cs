/*
 * Ribbon, backstage and timer handlers for the main window, each turning a click into an action on
 * the loaded project or its active network. Most handlers log the action with the selected node id
 * (FFrameNodeId) and the active scenario name, then hand off to DoShowPropForm, OpenProjectFile,
 * the map window (SynMapFrmModel.gMapWnd) or the ATMS overlay controller. Selection state shared
 * with the rest of the class (FFrameNodeId, FFrameApproachId, FSelectedNodeIdList,
 * _selectedHCMType) decides which form opens or whether the handler does anything. Handlers that
 * launch Warrants or SimTraffic first save through DoSynchroFileSave and stop when it returns
 * false. The HCM 6th and 7th handlers apply the same validation chain before opening a signal,
 * roundabout, all-way-stop or two-way-stop analysis form.
 */
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Dialogs;
using DevExpress.Xpf.Ribbon;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Helpers;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Views;
using SynchroStudio.Synchro.Views.ATMS;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using Synchro.TripGenerationData.Models;
using WinForms = System.Windows.Forms;
using SynCombinedFileUnit;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    ///     Interaction logic for SynMainFrm.xaml
    /// </summary>
    public partial class SynMainFrm : ThemedWindow, ISynMainView, IMainView
    {
        public void SigningBtnClick(object Sender, ItemClickEventArgs e)
        {
            _log.Info("Signing Settings - node: " + FFrameNodeId + " scenario: " +
                           LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
            DoShowPropForm(eChildWindow.cwSigning);
        }

        public void TimeSpaceOptionsClick(object Sender, ItemClickEventArgs e)
        {
            _log.Info("Time Space Diagram - node: " + FFrameNodeId + " scenario: " +
                           LoadedProject.ActiveNetwork.networkScenario.ScenarioName);

            // Show is given whichever application window is currently active as its owner
            // argument, or null when none is active, along with the active network to edit.
            var locationForm = new SynScaleFrm { Owner = this };
            locationForm.Show(Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive), LoadedProject.ActiveNetwork);
        }

        public void TimeSpBtnClick(object Sender, ItemClickEventArgs e)
        {
            // Opens the time-space form through the generic property-form path, keeping the
            // current form view.
            DoOpenPropertyForm(eChildWindow.cwTimeSpace, -1, 0, true, TFormView.fvUseCurrent);
        }

        public void tmrTimeTrackerTimer(object Sender, EventArgs e)
        {
            // isResume is false while the resume button is checked, and the flag is passed to both
            // formatters so the session and total times are computed the same way.
            var isResume = true;
            if (dxbResumeTimeTracker.IsChecked.Value) isResume = false;

            // The label is only refreshed while the tracker form exists; otherwise the last text
            // stays. It shows session time, a slash, then total time.
            if (SynTimeTrackerFrmModel.frmTimeTracker != null)
                dxbTimeTrackerLabel.Content = SynTimeTrackerFrmModel.frmTimeTracker.DoSessionTimeToStr(isResume) +
                                              " / " +
                                              SynTimeTrackerFrmModel.frmTimeTracker.DoTotalTimeToStr(isResume);
        }

        public void tmWarnTimer(object Sender, EventArgs e)
        {
            // Each tick flips the warning panel between Visible and Hidden, so it blinks. Hidden
            // rather than Collapsed keeps its layout space, so nothing around it shifts.
            pnlWarning.Visibility = pnlWarning.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
        }

        public void Undo1Click(object Sender, ItemClickEventArgs e)
        {
            // The unit setting is read before the undo runs, so UpdateAnchorAndUnitsRadios
            // receives the value from before the change.
            var isMetric = LoadedProject.ActiveNetwork.mIsMetric;

            _log.Info("Undo");

            LoadedProject.UndoManager.PerformUndo();
            // The TIA integrity check is rerun because the undo may have restored a different
            // network state.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(LoadedProject.ActiveNetwork);
            UpdateAnchorAndUnitsRadios(isMetric);
        }

        public void VirtualControllerBtnClick(object Sender, ItemClickEventArgs e)
        {
            DoShowPropForm(eChildWindow.cwVirtualController);
        }

        public void VolBtnClick(object Sender, ItemClickEventArgs e)
        {
            _log.Info("Volume Settings - node: " + FFrameNodeId + " scenario: " +
                           LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
            DoShowPropForm(eChildWindow.cwVolume);
        }

        public void WarrantsClick(object Sender, ItemClickEventArgs e)
        {
            // SW_SHOWNORMAL is the standard Win32 show-window value. The message number is sent to
            // an already running Warrants window, together with a global atom that carries the
            // file name.
            const int SW_SHOWNORMAL = 1;
            const uint WM_WARRANTS_PARAM = 1124;

            string fName;
            string fLocnWarrants, s, strErrMessage = string.Empty;
            short fid;

            _log.Info("Transfer - Warrants launched");

            // Stops at once when licensing does not allow this action.
            if (CommonLicensingUnit.NotAllowedForLightMessage(true)) return;

            // Confirmation is only asked for when there are unsaved changes; Cancel aborts before
            // anything is written.
            if (LoadedProject.UnsavedChanges)
                if (SynCustMessage.MessageDlgAsk("OK to Save File\nFile will be saved for use with Warrants.",
                        TMsgDlgType.mtConfirmation, new[] { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "SaveST") ==
                    MessageBoxResult.Cancel)
                    return;

            // The save runs even with no unsaved changes; a false result aborts before the CSV is
            // produced.
            if (DoSynchroFileSave(true, null) == false) return;

            var fCombinedFile = new TCombinedFile(LoadedProject.ActiveNetwork);
            try
            {
                fName = LoadedProject.FileName;
                // The CSV takes the project's path with the extension swapped, case-insensitively.
                // For example "D:\\Net.SYN" becomes "D:\\Net.csv".
                fName = fName.StringReplace(".syn", ".csv", ReplaceFlags.rfIgnoreCase);

                fCombinedFile.writeFile(fName);

                // CreateSubKey opens the key under the current user hive, or creates it if
                // missing. A missing value reads as the empty default, and Convert.ToString turns
                // null into an empty string.
                using (var key = Registry.CurrentUser
                    .CreateSubKey(GrapHelpUnitUnit.SIM_SYROLIO_V10_REGISTRY_FOLDER)
                    ?.CreateSubKey(GrapHelpUnitUnit.SIM_WARRANTS_INI_SECTION)
                )
                {
                    fLocnWarrants = Convert.ToString(
                        key?.GetValue(GrapHelpUnitUnit.REGKEY_PROG_PATH, string.Empty)
                    );
                }

                // When no path is registered, the executable is expected next to the running
                // assembly.
                if (fLocnWarrants == string.Empty)
                    fLocnWarrants = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" +
                                    GrapHelpUnitUnit.SIM_WARRANTS_EXE_NAME;

                // A running instance is found by its window title. If found, it is reused rather
                // than started again.
                var handle = ApplicationExtensions.FindWindowEx(GrapHelpUnitUnit.SIM_WARRANTS_WINDOW_TITLE);
                if (handle != IntPtr.Zero)
                {
                    DesktopExternal.ShowWindow(handle, SW_SHOWNORMAL);
                    DesktopExternal.SetForegroundWindow(handle);
                    s = fName;
                    // The file name goes into the global atom table, and the atom id travels as
                    // the message's lParam for the other process to look up. A zero return from
                    // SendMessage is logged as a failure.
                    fid = DesktopExternal.GlobalAddAtom(s);

                    if (DesktopExternal.SendMessage(handle, WM_WARRANTS_PARAM,
                            IntPtr.Zero, (IntPtr)fid) == IntPtr.Zero)
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Warrants 10",
                            "Failure running Warrants 10.");
                }
                else
                {
                    // The quoted program path is written to the error log before the launch is
                    // attempted.
                    var arg = "\"" + fLocnWarrants + "\"";
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Warrants 10", arg);

                    try
                    {
                        // Quotes keep a file path with spaces as a single command-line argument.
                        s = "\"" + fName + "\"";
                        Process.Start(fLocnWarrants, s);
                    }
                    catch (FileNotFoundException)
                    {
                        strErrMessage = "Error: The specified file or path was not found.";
                    }
                    catch (Win32Exception e1)
                    {
                        // Win32 error codes are mapped to readable messages: 2 is file not found,
                        // 3 is path not found and 11 is a bad executable format. Any code not
                        // listed gets the generic failure text.
                        var iErrorCode = e1.NativeErrorCode;

                        if (iErrorCode == 0)
                            strErrMessage = "Error: The system is out of memory or resources.";
                        else if (iErrorCode == 11)
                            strErrMessage =
                                "Error: The .EXE file is invalid (non-Win32 .EXE or error in .EXE image).";
                        else if (iErrorCode == 2)
                            strErrMessage = "Error: The specified file was not found.";
                        else if (iErrorCode == 3)
                            strErrMessage = "Error: The specified path was not found.";
                        else
                            strErrMessage = "Failure starting Warrants 10.";
                    }

                    // Only logs when one of the catch blocks set a message; a successful start
                    // leaves strErrMessage empty.
                    if (strErrMessage != string.Empty)
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Warrants 10",
                            strErrMessage);
                }
            }
            finally
            {
                // The combined-file writer is closed and disposed whether or not writing or
                // launching succeeded.
                fCombinedFile.Close();
                fCombinedFile.Dispose();
            }
        }


        public void WarrantsEvaluation1Click(object Sender, RoutedEventArgs e)
        {
            // Passes null event args; WarrantsClick only uses the sender.
            WarrantsClick(Sender, null);
        }

        public void ZoomScaleClick(object Sender, RoutedEventArgs e)
        {
            SynMapFrmModel.gMapWnd.ZoomScaleClick(Sender);
        }

        /// <summary>
        /// Precedence makes the second test (node selected and no approach) OR (more than one node
        /// selected). A selected node plus approach deletes a link. For example, FFrameNodeId 0
        /// with two nodes in the list deletes nodes, and no selection does nothing.
        /// </summary>
        public void dxbDeleteNodeOrLinkClick(object Sender, RoutedEventArgs e)
        {
            if (FFrameNodeId != 0 && FFrameApproachId != 0)
            {
                SynMapFrmModel.gMapWnd.mDeleteLinkButtonClick(Sender, e);
                SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(LoadedProject.ActiveNetwork);
            }
            else if (FFrameNodeId != 0 && FFrameApproachId == 0 || FSelectedNodeIdList.Count > 1)
            {
                SynMapFrmModel.gMapWnd.mDeleteNodeButtonClick(Sender, e);
                SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(LoadedProject.ActiveNetwork);
            }
        }

        public void dxbHelpClick(object Sender, RoutedEventArgs e)
        {
            // UseShellExecute is needed for Process.Start to hand a URL to the default browser on
            // .NET Core and later.
            Process.Start(new ProcessStartInfo(CommonConstants.HELP_URL) { UseShellExecute = true });
        }

        public void bvgcRecentDocumentsItemClick(object Sender, GalleryItemEventArgs e)
        {
            // The gallery item's Hint is used as the file to reopen, and the backstage view closes
            // afterwards.
            MRU1Click(e.Item.Hint.ToString());
            SynchroRibbonMainBackstageView.IsOpen = false;
        }

        public void btnBrowsePathClick(object Sender, RoutedEventArgs e)
        {
            OpenProjectFile(Sender, string.Empty);
        }

        public void bvgcLocationsItemClick(object Sender, GalleryItemEventArgs e)
        {
            // Each checked location shows its pane on a white background and hides the others.
            // Browse shares the recent-paths pane with Computer and then also opens the file
            // dialog.
            if (bvgcLocationsRecentDocumentsItem.IsChecked)
            {
                gbRecentDocumentsPane.Visibility = Visibility.Visible;
                gbRecentDocumentsPane.Background = Brushes.White;
                gbRecentPathsPane.Visibility = Visibility.Hidden;
                gbRecentPathsPane.Background = Brushes.Transparent;
                gbSampleFilesPane.Visibility = Visibility.Hidden;
                gbSampleFilesPane.Background = Brushes.Transparent;
            }

            if (bvgcLocationsComputerItem.IsChecked || bvgcLocationsBrowse.IsChecked)
            {
                gbRecentPathsPane.Visibility = Visibility.Visible;
                gbRecentPathsPane.Background = Brushes.White;
                gbRecentDocumentsPane.Visibility = Visibility.Hidden;
                gbSampleFilesPane.Visibility = Visibility.Hidden;
                gbSampleFilesPane.Background = Brushes.Transparent;
            }

            if (bvgcLocationsSampleFiles.IsChecked)
            {
                gbSampleFilesPane.Visibility = Visibility.Visible;
                gbSampleFilesPane.Background = Brushes.White;
                gbRecentDocumentsPane.Visibility = Visibility.Hidden;
                gbRecentDocumentsPane.Background = Brushes.Transparent;
                gbRecentPathsPane.Visibility = Visibility.Hidden;
                gbRecentPathsPane.Background = Brushes.Transparent;
            }

            if (bvgcLocationsBrowse.IsChecked) OpenProjectFile(Sender, string.Empty);
        }

        public void bvgcRecentPathsItemClick(object Sender, GalleryItemEventArgs e)
        {
            // The clicked recent path, taken from the item's Hint, is given to OpenProjectFile as
            // its starting location.
            OpenProjectFile(Sender, e.Item.Hint.ToString());
        }

        public void HCMListClick(object Sender, ItemClickEventArgs e)
        {
            isScenarioActivated = false;
            OpenSelectedHCMWindow();
        }


        public void OpenSelectedHCMWindow()
        {
            // The edition chosen earlier selects the loader; a value outside the three cases opens
            // nothing.
            switch (_selectedHCMType)
            {
                case HCMType.HCM7th:
                    _log.Info("HCM 7th - node: " + FFrameNodeId + " scenario: " +
                                   LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
                    actionLoadHCM7thExecute();
                    break;
                case HCMType.HCM6th:
                    _log.Info("HCM 6th - node: " + FFrameNodeId + " scenario: " +
                                   LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
                    actionLoadHCM6thExecute();
                    break;
                case HCMType.HCM2010:
                    _log.Info("HCM 2010 - node: " + FFrameNodeId + " scenario: " +
                                   LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
                    actionLoadHCM2010Execute();
                    break;
            }

            // The HCM list button is unchecked after every dispatch so it does not stay toggled.
            dxbHCMList.IsChecked = false;
        }

        /// <summary>
        /// Chooses the HCM 6th form from the selected node's type. Signals go straight to the
        /// vehicle form, roundabouts must pass validation first, and unsignalized nodes go through
        /// sign and lane checks. Any other node type, or no selected node, opens nothing.
        /// </summary>
        public void actionLoadHCM6thExecute()
        {
            CoreNode fNode;
            var isAnalysisSet = string.Empty;
            var fDlg = new THCMUnsigAnalysis();

            fNode = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
            if (fNode == null) return;

            if (fNode is SynSignal)
            {
                DoShowPropForm(eChildWindow.cwHCM6thVehicleForm);
            }
            else if (fNode is CoreUnsig && fNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                var roundabout = new HCM6th_Roundabout(LoadedProject.ActiveNetwork);
                // When SetRoundaboutNode returns false, nothing is shown and no error is logged.
                if (roundabout.SetRoundaboutNode(LoadedProject.ActiveNetwork, fNode.mNodeId))
                {
                    var logMsg = roundabout.IsValidHCMRoundabout((CoreUnsig)fNode);
                    // A non-empty message from the validity check is the reason the roundabout
                    // does not qualify; it is logged and the form stays closed.
                    if (logMsg != string.Empty)
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, logMsg);
                        return;
                    }

                    DoShowPropForm(eChildWindow.cwHCM6thRoundaboutForm);
                }
            }
            else if (fNode is CoreUnsig && fNode.nodeScenario.mUnsigNodeType ==
                     ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE)
            {
                // IsAllWayCheck is called for its effect on UNS_IntType, which the checks that
                // follow read, so it must run first.
                fDlg.IsAllWayCheck((CoreUnsig)fNode);
                if (((CoreUnsig)fNode).UNS_IntType == eUnsigType.uTooMany ||
                    ((CoreUnsig)fNode).UNS_IntType == eUnsigType.uInvalidSign)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                        "Not compliant with HCM 6th Edition AWSC/TWSC: " + isAnalysisSet);
                    return;
                }

                // A failed lane-count check means movement data is missing, and the analysis is
                // refused.
                if (!fDlg.CheckLaneCount((CoreUnsig)fNode))
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                        "HCM 6th Edition AWSC requires movement information to run analysis.");
                    return;
                }

                // All-way stop opens the AWSC form; any other remaining type falls through to the
                // TWSC form.
                if (((CoreUnsig)fNode).UNS_IntType == eUnsigType.uAllWay)
                {
                    DoShowPropForm(eChildWindow.cwHCM6thAWSCForm);
                }
                else
                {
                    // Only the TWSC path wraps the form opening. Its exceptions go through
                    // PrepareAndRaiseException with this context string.
                    try
                    {
                        DoShowPropForm(eChildWindow.cwHCM6thTWSCForm);
                    }
                    catch (Exception e1)
                    {
                        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e1.Message,
                            "DoShowPropForm(cwHCM6thTWSCForm) in actionLoadHCM6thExecute", TExceptionLevel.elError, "Main");
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the HCM 6th loader, but uses 7th edition roundabout checks,
        /// forms and error-log type.
        /// </summary>
        public void actionLoadHCM7thExecute()
        {
            CoreNode fNode;
            var isAnalysisSet = string.Empty;
            var fDlg = new THCMUnsigAnalysis();

            fNode = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
            if (fNode == null) return;

            if (fNode is SynSignal)
            {
                DoShowPropForm(eChildWindow.cwHCM7thVehicleForm);
            }
            else if (fNode is CoreUnsig && fNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                var roundabout = new HCM7th_Roundabout(LoadedProject.ActiveNetwork);
                if (roundabout.SetRoundaboutNode(LoadedProject.ActiveNetwork, fNode.mNodeId))
                {
                    var logMsg = roundabout.IsValidHCMRoundabout((CoreUnsig)fNode);
                    if (logMsg != string.Empty)
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, logMsg);
                        return;
                    }

                    DoShowPropForm(eChildWindow.cwHCM7thRoundaboutForm);
                }
            }
            else if (fNode is CoreUnsig && fNode.nodeScenario.mUnsigNodeType ==
                     ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE)
            {
                // Sets UNS_IntType, which the rejection and AWSC/TWSC checks below depend on.
                fDlg.IsAllWayCheck((CoreUnsig)fNode);
                if (((CoreUnsig)fNode).UNS_IntType == eUnsigType.uTooMany ||
                    ((CoreUnsig)fNode).UNS_IntType == eUnsigType.uInvalidSign)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP,
                        "Not compliant with HCM 7th Edition AWSC/TWSC: " + isAnalysisSet);
                    return;
                }

                if (!fDlg.CheckLaneCount((CoreUnsig)fNode))
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP,
                        "HCM 7th Edition AWSC requires movement information to run analysis.");
                    return;
                }

                if (((CoreUnsig)fNode).UNS_IntType == eUnsigType.uAllWay)
                {
                    DoShowPropForm(eChildWindow.cwHCM7thAWSCForm);
                }
                else
                {
                    try
                    {
                        DoShowPropForm(eChildWindow.cwHCM7thTWSCForm);
                    }
                    catch (Exception e1)
                    {
                        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e1.Message,
                            "DoShowPropForm(cwHCM7thTWSCForm) in actionLoadHCM7thExecute", TExceptionLevel.elError, "Main");
                    }
                }
            }
        }

        public void miOpenClick(object Sender, ItemClickEventArgs e)
        {
            OpenProjectFile(Sender, string.Empty);
        }

        public void dxbViewportClick(object Sender, ItemClickEventArgs e)
        {
            SynMapFrmModel.gMapWnd.sbViewportClick(Sender);
        }

        public void dxbHelpUserGuideClick(object Sender, ItemClickEventArgs e)
        {
            Process.Start(new ProcessStartInfo(CommonConstants.USER_GUIDE_URL) { UseShellExecute = true });
        }


        /// <summary>
        /// Backstage print entry that forwards to the ribbon handler, which in turn calls
        /// PrintWindow1Click.
        /// </summary>
        private void BackstagedxbPrintWindowClick(object Sender, EventArgs e)
        {
            dxbPrintWindowClick(Sender, null);
        }

        public void dxbPrintWindowClick(object Sender, ItemClickEventArgs e)
        {
            PrintWindow1Click(Sender, null);
        }

        public void miOpenCombinedClick(object Sender, ItemClickEventArgs e)
        {
            // Same open path as miOpenClick; only the log entry differs.
            _log.Info("UTDF - Open Combined");
            OpenProjectFile(Sender, string.Empty);
        }

        public void tmrConcurrentUserCheckTimer(object Sender, EventArgs e)
        {
        }

        public void dxbATMSClick(object Sender, ItemClickEventArgs e)
        {
            SetATMSIconNormal();
        }

        public void actionATMSImportExecute(object Sender, ItemClickEventArgs e)
        {
            _log.Info("ATMS Import");

            // Short-circuit evaluation means NetNode is only looked up when a node is selected.
            // The import needs that node to be an intersection.
            if (FFrameNodeId != 0 && LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).IsIntersection())
            {
                var node = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);

                // A signal with a locked time plan refuses the import and logs the locked-timings
                // message instead.
                if (node is CoreSignal && node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE,
                        CommonConstants.TIMINGS_LOCKED_ATMS_IMPORT_MESSAGE);
                    return;
                }

                SetupATMSForms("Ribbon Bar", eViewId.vATMSImport, null);
            }
            else
            {
                MessageBox.Show("Please select an intersection.");
            }
        }


        public void actionATMSExportExecute(object Sender, ItemClickEventArgs e)
        {
            _log.Info("ATMS Export");

            // Export has the intersection test but not the locked-plan test, since it does not
            // change timings.
            if (FFrameNodeId != 0 && LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).IsIntersection())
            {
                SetupATMSForms("Ribbon Bar", eViewId.vATMSExport, null);
            }
            else
            {
                MessageBox.Show("Please select an intersection.");
            }
        }

        public void actionATMSManageExecute(object Sender, ItemClickEventArgs e)
        {
            _log.Info("ATMS Manage Exchange Folders");
            SetupATMSForms("Ribbon Bar", eViewId.vATMSManage, null);
        }

        public void UpdateUIATMSCallback()
        {
            // The flag stops a nested UpdateUI if the callback fires again while UpdateUI is
            // running.
            if (!_isATMSUIUpdating)
            {
                _isATMSUIUpdating = true;
                UpdateUI();
                _isATMSUIUpdating = false;
            }
        }

        /// <summary>
        /// The Manage view opens with no selection needed. Import and export need a selected
        /// signalized node. A non-signal logs an error and closes open ATMS views, and with no node
        /// selected nothing happens.
        /// </summary>
        public void SetupATMSForms(string clickedFromScreen, eViewId formToOpen, string bucketId = null)
        {
            // The overlay controller is fetched on each call and stored in the field, which
            // dxbScenarioManagerClick also uses.
            MVVMOverlayController = TMVVMController.GetInstance();
            if (formToOpen == eViewId.vATMSManage)
            {
                // Registers the guarded callback and the ATMS model id, so changes to ATMS data
                // refresh this window's UI.
                MVVMOverlayController.SetUpdateUICallback(UpdateUIATMSCallback);
                MVVMOverlayController.AddToUpdateUIChanges(eModelID.mdlATMSIntegration);
                MVVMOverlayController.CreateFormView(formToOpen, ChildFormPanel, clickedFromScreen, bucketId);
            }
            else
            {
                if (FFrameNodeId != 0)
                {
                    if (LoadedProject.ActiveNetwork.NetNode(FFrameNodeId) is CoreSignal)
                    {
                        MVVMOverlayController.SetUpdateUICallback(UpdateUIATMSCallback);
                        MVVMOverlayController.AddToUpdateUIChanges(eModelID.mdlATMSIntegration);
                        MVVMOverlayController.CreateFormView(formToOpen, ChildFormPanel, clickedFromScreen, bucketId);
                    }
                    else
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("ATMS",
                            "Node is not signalized.");
                        MVVMDefinitionsHelper.CloseATMSViews("Control Type", MVVMOverlayController);
                    }
                }
            }
        }

        public void actionFlushNetworkExecute(object Sender, EventArgs e)
        {
            // Open child forms are hidden and frame data saved first, so pending edits reach the
            // network before it is written.
            DoHideChildWindows();
            DoFrameSaveData();

            // TIA tables are cleared and the TIA button disabled before the save. A cancelled save
            // returns with the tables already cleared.
            SynchroDesktopSession.ProjectModel.DatabaseTIA.DoClearTIATables();
            SynMainFrmModel.frmSynchroMain.dxbTIA.IsEnabled = false;

            if (!DoSynchroFileSave(false, null)) return;

            // After a successful save, the project is cleared and the network reset to defaults.
            // Then the caption and network toolbar are refreshed.
            LoadedProject.clear();
            LoadedProject.ActiveNetwork.ClearAndSetDefaults();
            DoUpdateCaption();
            DoUpdateNetworkToolbar();
        }

        public void actionLoadSimTrafficExecute(object Sender, RoutedEventArgs e)
        {
            _log.Info("SimTraffic launched from Synchro - scenario: " + LoadedProject.ActiveNetwork.networkScenario.ScenarioName);

            // The wait cursor is restored in finally, including on the early return when the save
            // is declined.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (!DoSynchroFileSave(false, null)) return;

                // Relaunches this same executable in SimTraffic mode. The network id in "B" format
                // is a braced GUID, giving, for example, SIMTRAFFIC /SCENARIO:{guid}
                // "D:\\Net.syn". The quotes keep a path with spaces intact.
                var args = "SIMTRAFFIC" + 
                           " /SCENARIO:" + LoadedProject.ActiveNetwork.NetworkID.ToString("B") +
                           " \"" + LoadedProject.FileName +  "\"";
                Process.Start(Environment.ProcessPath, args);

            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        public void dxbScenarioManagerClick(object Sender, ItemClickEventArgs e)
        {
            _log.Info("Scenario Manager");
            // Uses the controller field as already assigned; it does not call GetInstance here.
            MVVMOverlayController.CreateFormView(eViewId.vScenarioManager, ChildFormPanel, "Ribbon Bar", null);
        }

        public void BackstagedxlbSaveScenarioClick(object Sender, EventArgs e)
        {
            dxlbSaveScenarioClick(Sender, null);
        }

        public void dxlbSaveScenarioClick(object Sender, ItemClickEventArgs e)
        {
            _log.Info("Save Scenario " + LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
            // Saves as the current network's id, with the flag set to true and an empty string as
            // the last argument.
            SaveAs(this, ((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet).NetworkID, true, string.Empty);
        }
    }
}
