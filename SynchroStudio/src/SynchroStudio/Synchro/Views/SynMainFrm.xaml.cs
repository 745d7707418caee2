/*
 * Part of the main window: ribbon and toolbar handlers, the HCM 2010 analysis dispatch, and the
 * window's start and shutdown sequence. Most map commands are passed straight to the map window
 * held in SynMapFrmModel.gMapWnd, and the time tracker buttons drive
 * SynTimeTrackerFrmModel.frmTimeTracker. FormCreate shows the splash and starts a BackgroundWorker
 * whose FormCreateBackground runs each setup step on the UI thread through Dispatcher.Invoke,
 * reporting progress 1 to 10. FormCloseQuery saves the project and can cancel the close, and
 * FormDestroy releases shared references. FormDestroy writes the current file name to the
 * registry, and FormCreateBackground reads it back at the next start when no file was given on the
 * command line.
 */
using DevExpress.Mvvm;
using DevExpress.Printing.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Ribbon;
using DevExpress.XtraPrinting;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Win32;
using Newtonsoft.Json;
using Synchro.BingMaps.Com;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Views.HCM6TH;
using SynchroStudio.Synchro.Views.HCM7TH;
using SynchroStudio.Synchro.Views.TIA;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    ///     Interaction logic for SynMainFrm.xaml
    /// </summary>
    public partial class SynMainFrm : ISynMainView
    {
        /// <summary>
        /// Chooses an HCM 2010 form from the node selected in the frame (FFrameNodeId). Signals,
        /// roundabouts (CIRCLE_CONTROLLER_TYPE) and unsignalized nodes
        /// (UNSIGNALLED_CONTROLLER_TYPE) are each checked first. A failed check goes to the project
        /// error log, and only a passing node opens its property form. Any other node type does
        /// nothing.
        /// </summary>
        public void actionLoadHCM2010Execute()
        {
            CoreNode thisNode;
            var LoadLog = string.Empty;
            var analysis = new THCMUnsigAnalysis();

            // NetNode can return null when the id is not in the active network, and in that case
            // the method returns without logging anything.
            thisNode = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);

            if (thisNode == null)
            {
                return;
            }

            if (thisNode is SynSignal)
            {
                var thisSignal = (SynSignal)thisNode;
                // The signal is passed by ref to the computation, and an empty returned log means
                // success, so only then is the vehicle form shown.
                LoadLog = HCMSignalizedComputation.PerformHCM2010Computation(ref thisSignal, true);
                if (LoadLog != string.Empty)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, LoadLog);
                }
                else
                {
                    DoShowPropForm(eChildWindow.cwHCM2010VehicleForm);
                }
            }
            else if ((thisNode is CoreUnsig) && (thisNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE))
            {
                var roundabout = new HCM2010_Roundabout(LoadedProject.ActiveNetwork);
                // If SetRoundaboutNode fails, nothing is logged or shown. IsValidHCMRoundabout
                // returns an empty string when the roundabout passes.
                if (roundabout.SetRoundaboutNode(LoadedProject.ActiveNetwork, thisNode.mNodeId))
                {
                    var Check = roundabout.IsValidHCMRoundabout((CoreUnsig)thisNode);
                    if (Check != string.Empty)
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, Check);
                    else
                        DoShowPropForm(eChildWindow.cwHCM2010RoundaboutForm);
                }
            }
            else if ((thisNode is CoreUnsig) && (thisNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE))
            {
                // The all-way check runs before UNS_IntType is tested below, so the type compared
                // here is the one present after that check.
                analysis.IsAllWayCheck((CoreUnsig)thisNode);
                if ((((CoreUnsig)thisNode).UNS_IntType == eUnsigType.uInvalidSign) ||
                    (((CoreUnsig)thisNode).UNS_IntType == eUnsigType.uTooMany))
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP,
                        "Not compliant with HCM 2010 AWSC/TWSC: " + LoadLog);
                    return;
                }
                // A node with an acceptable sign type but no usable lane or movement data is also
                // rejected and logged.
                if (!analysis.CheckLaneCount((CoreUnsig)thisNode))
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP,
                        "No movement information to compute AWSC HCM 2010");
                    return;
                }
                // An all-way stop opens the AWSC form, and every other valid unsignalized type
                // opens the TWSC form.
                if (((CoreUnsig)thisNode).UNS_IntType == eUnsigType.uAllWay)
                {
                    DoShowPropForm(eChildWindow.cwHCM2010AWSCForm);
                }
                else
                {
                    DoShowPropForm(eChildWindow.cwHCM2010TWSCForm);
                }
            }
        }

        public void dxbLinkNamecClick(object Sender, RoutedEventArgs e)
        {
            // Logs the active scenario name before handing the click to the map window.
            _log.Info("Link Settings by Link Name click - scenario: " +
                LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
            SynMapFrmModel.gMapWnd.LinkNameClick(Sender, e);
        }

        public void dxbMoveNodecClick(object Sender, RoutedEventArgs e)
        {
            SynMapFrmModel.gMapWnd.MoveNodeClick(Sender, e);
            // After the map window handles the move, the TIA integrity check is run again on the
            // active network.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(
                LoadedProject.ActiveNetwork);
        }

        public void dxbPauseTimeTrackercClick(object Sender, ItemClickEventArgs e)
        {
            // Pause and resume are kept as a mutually exclusive pair of checked buttons, and the
            // resume handler below sets the opposite states.
            dxbResumeTimeTracker.IsChecked = false;
            dxbPauseTimeTracker.IsChecked = true;
            SynTimeTrackerFrmModel.frmTimeTracker.DoPauseTimeTracker();
        }

        public void dxbRecordTimeTrackercClick(object Sender, ItemClickEventArgs e)
        {
            // DoOpenTimeTracker returns false when the tracker cannot be opened for the current
            // file, and then tracking stays as it was. On success the network's disabled flag is
            // cleared, the buttons are enabled and recording resumes.
            if (SynTimeTrackerFrmModel.frmTimeTracker.DoOpenTimeTracker(LoadedProject.FileName))
            {                
                LoadedProject.ActiveNetwork.FTimeTrackerDisabled = false;
                DoDisableTimeTrackerButtons(true, true);
                SynTimeTrackerFrmModel.frmTimeTracker.DoResumeTimeTracker();
            }
        }

        public void dxbResumeTimeTrackervClick(object Sender, ItemClickEventArgs e)
        {
            dxbResumeTimeTracker.IsChecked = true;
            dxbPauseTimeTracker.IsChecked = false;
            SynTimeTrackerFrmModel.frmTimeTracker.DoResumeTimeTracker();
        }
        /// <summary>
        /// Opens the TIA dialog modally for the active network while the main window is hidden. The
        /// finally block brings the window and cursor back even if building or showing the dialog
        /// throws. frmTIA stays null if the constructor fails, hence the null check.
        /// </summary>
        public void dxbTIAcClick(object Sender, RoutedEventArgs e)
        {
            TfrmTIA frmTIA = null;
            _log.Info("TIA Opened");
            var SaveCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The "B" format writes the network GUID in braces, e.g.
                // {00000000-0000-0000-0000-000000000000}, and this is the scenario key the TIA
                // database is given.
                SynchroDesktopSession.ProjectModel.DatabaseTIA.ScenarioID = LoadedProject.ActiveNetwork.NetworkID.ToString("B");
                frmTIA = new TfrmTIA { Owner = this, Network = LoadedProject.ActiveNetwork };
                Visibility = Visibility.Hidden;
                frmTIA.ShowDialog();
            }
            finally
            {
                if (frmTIA != null)
                {
                    frmTIA.Close();
                }
                Visibility = Visibility.Visible;
                Mouse.OverrideCursor = SaveCursor;
                // Pumps pending UI work so the main window is visible again before focus is
                // requested.
                Application.Current.DoEvents();
                Focus();
            }
        }
        public void dxbAnchorMapClick(object Sender, RoutedEventArgs e)
        {
            // Flips the anchored flag, then tells the map form in FChildForms[1] to switch mode.
            // The pattern match skips that call when slot 1 holds no SynMapFrm.
            IsMapAnchored = !IsMapAnchored;
            if (FChildForms[1] is SynMapFrm frm)
            {
                frm.MapQuickAccessFrmModeChange(IsMapAnchored);
            }
        }

        public void dxbTransformMapvClick(object Sender, RoutedEventArgs e)
        {
            SynMapFrmModel.gMapWnd.TranslateClick(Sender, e);
        }

        public void dxbZoomAllcClick(object Sender, ItemClickEventArgs e)
        {
            var network = LoadedProject.ActiveNetwork;
            // Before zooming to all, the map centre is reset to the X and Y of the first options
            // layer. This assumes OptionsLayers has at least one entry of type OptionsLayerList.
            LoadedProject.ActiveNetwork.networkScenario.MapCenterX = ((OptionsLayerList)network.networkScenario.DynamicLayerList.OptionsLayers[0]).X;
            LoadedProject.ActiveNetwork.networkScenario.MapCenterY = ((OptionsLayerList)network.networkScenario.DynamicLayerList.OptionsLayers[0]).Y;
            SynMapFrmModel.gMapWnd.ZoomAllClick(Sender);
        }

        public void dxbZoomInvClick(object Sender, ItemClickEventArgs e)
        {
            SynMapFrmModel.gMapWnd.ZoomInBtnClick(Sender);
        }

        public void dxbZoomOutcClick(object Sender, ItemClickEventArgs e)
        {
            SynMapFrmModel.gMapWnd.ZoomOutBtnClick(Sender);
        }

        public void dxbZoomScalecClick(object Sender, ItemClickEventArgs e)
        {
            SynMapFrmModel.gMapWnd.ZoomScaleClick(Sender);
        }

        public void dxbZoomWincClick(object Sender, ItemClickEventArgs e)
        {
            SynMapFrmModel.gMapWnd.ZoomWinClick(Sender);
        }

        public void EditEastWest1Click(object Sender, ItemClickEventArgs e)
        {
            // Pending frame data is saved first so the phase template editor sees current values.
            // The editor is opened modeless, owned by this window.
            DoFrameSaveData();

            var frmPhaseEditor = new SynPhaseTempFrm { Owner = this };
            frmPhaseEditor.Show();
        }

        public void ActivityLogClick(object Sender, ItemClickEventArgs e)
        {
            ErrorWindowReference.DisplayActivityLog();
        }

        private void BackstageExit1Click(object Sender, EventArgs e)
        {
            // Backstage exit has no ribbon event args, so null is passed on to Exit1Click.
            Exit1Click(Sender, null);
        }

        public void Exit1Click(object Sender, ItemClickEventArgs e)
        {
            // Saves the frame data before Close, which is the same order FormCloseQuery uses.
            DoFrameSaveData();
            Close();
        }
        /// <summary>
        /// Close-time save and cleanup, skipped entirely when IsSimTrafficLaunch is set. If
        /// DoSynchroFileSave returns false, the close is cancelled and cleanup stops after the
        /// window position is saved. On success the autosave is cleared.
        /// </summary>
        public void FormCloseQuery(object Sender, CancelEventArgs e)
        {
            if (!IsSimTrafficLaunch)
            {
                DoFrameSaveData();
                if (!DoSynchroFileSave(false))
                {
                    e.Cancel = true;
                }
                else
                {
                    LoadedProject.ClearAutoSave();
                }
                // Copies the cancel flag so the local helper can take it by ref without touching
                // e.Cancel.
                bool cancel = e.Cancel;
                // The local function ignores both of its parameters and discards the result of
                // deleting this process's app data directory.
                bool DoDeleteAppDataDirectoryWithProcessID(object source, ref bool cancelClose) => SynchroDesktopSession.DeleteAppDataDirectoryWithProcessID(false);
                // The window position is saved even when the close is cancelled, because this runs
                // before the cancel check.
                this.SaveWindowPosition(GrapHelpUnitUnit.REGKEY_POSITION60);
                if (cancel)
                {
                    return;
                }
                DoDeleteAppDataDirectoryWithProcessID(Sender, ref cancel);
                
                if (SynTimeTrackerFrmModel.frmTimeTracker != null)
                {
                    SynTimeTrackerFrmModel.frmTimeTracker.DoCloseTimeTracker();
                }

                // Child windows are hidden before the ribbon layout is saved.
                DoHideChildWindows();
                if (!cancel)
                {
                    // The ribbon layout goes to SynchroRibbon.xml in the common documents folder,
                    // and FormCreateBackground restores it from there at startup.
                    dxRibbonMain.SaveLayout(SynchroStudio.Common.SupportClasses.CommonFolders.SynchroCommonDocumentsFolder() + "SynchroRibbon.xml");
                }
            }
        }

        /// <summary>
        /// Disables the window until FormCreateBackground sets IsEnabled back to true at its end.
        /// The splash progress bar maximum of 10 matches the last ReportProgress value. The worker
        /// is created on the UI thread, so ProgressChanged reaches the splash on that thread.
        /// </summary>
        public void FormCreate(object sender, RoutedEventArgs e)
        {
            IsEnabled = false;
            SynSplashFrmUnit.frmSplash.Owner = this;
            SynSplashFrmUnit.frmSplash.Topmost = false;
            SynSplashFrmUnit.frmSplash.Visibility = Visibility.Visible;

            SynSplashFrmUnit.frmSplash.pb.Maximum = 10;

            var CreateBackgroundWorker = new BackgroundWorker { WorkerReportsProgress = true };
            CreateBackgroundWorker.DoWork += FormCreateBackground;
            CreateBackgroundWorker.ProgressChanged += SynSplashFrmUnit.frmSplash.UpdateProgressBar;
            CreateBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. Each block is sent to the UI thread with Dispatcher.Invoke,
        /// which waits for it to finish, so steps run in order and each ReportProgress follows the
        /// work before it. Values set inside a block, such as recoveryFileCount or inistring, can
        /// be read on the worker thread after the Invoke returns.
        /// </summary>
        public void FormCreateBackground(object sender, DoWorkEventArgs e)
        {
            var bw = sender as BackgroundWorker;
            var savecursor = Cursors.Arrow;
            var commd = string.Empty;
            var inistring = string.Empty;
            var filePathAsInput = string.Empty;

            Dispatcher.Invoke((Action)(() =>
            {

                CheckForUpdates(false);

                dxRibbonMain.SelectedPage = dxRibbonMainHome;

                fInATMSNotificationThread = false;

                dtDateTimeOpened = DateTime.Now;

                // This inner Invoke is already on the dispatcher thread, so it runs inline and the
                // main database exists before the next statement.
                Dispatcher.Invoke(() => SynchroDesktopSession.ProjectModel.DatabaseMain = new TdmMain(SynchroDesktopSession.ProjectModel));

                if (SynMainFrmModel.sFileFromParameters != string.Empty)
                {
                    filePathAsInput = SynMainFrmModel.sFileFromParameters;
                }

                // Registers this window as the shared main view before any project is created.
                ISynMainView mainView = this;
                CommonInterfacesInit.MainView = mainView;

                UpdateScenarioDropdown();
            }), DispatcherPriority.Background);
            bw.ReportProgress(1);

            Dispatcher.Invoke((Action)(() =>
            {
                SynTimeTrackerFrmModel.frmTimeTracker = new SynTimeTrackerFrm();

                SynchroDesktopSession.ProjectModel.DatabaseSynOpt = new SynMOEModel(SynchroDesktopSession.ProjectModel);

                SynLoadDefaultsFrmUnit.gLoadDefaultsDlg = new SynLoadDefaultsFrm();

                SynchroDesktopSession.ProjectModel.DatabaseTIA = new TdmTIA(SynchroDesktopSession.ProjectModel);

                // Restores the ribbon layout only if a previous close wrote the file.
                if (File.Exists(SynchroStudio.Common.SupportClasses.CommonFolders.SynchroCommonDocumentsFolder() + "SynchroRibbon.xml")) // saved at the last close
                    dxRibbonMain.RestoreLayout(SynchroStudio.Common.SupportClasses.CommonFolders.SynchroCommonDocumentsFolder() + "SynchroRibbon.xml");
            }), DispatcherPriority.Background);
            bw.ReportProgress(2);

            // These are plain field assignments made on the worker thread between dispatcher
            // calls.
            FCurrentFormType = default(eChildWindow);
            FUserFormType = eChildWindow.wEditUserForm;
            bw.ReportProgress(3);

            FSelectedNodeIdList = new TIntegerValuesList();
            bw.ReportProgress(4);


            Dispatcher.Invoke((Action)(() =>
            {
                // The project must exist before the Bing form, which is given its active network,
                // and before it is published as the session's current project.
                LoadedProject = new SynProject(SynchroDesktopSession.ProjectModel, true, false);
                BingInteractionFrmUnit.frmBing = new TfrmBing(LoadedProject.ActiveNetwork, this);

                SynchroDesktopSession.ProjectModel.CurrentProject = LoadedProject;

                FTmpBingAnchorPoint.Clear();
                FBackgroundLiveMapOffType = eBackgroundMapType.bmtNone;
            }), DispatcherPriority.Background);
            bw.ReportProgress(5);

            Dispatcher.Invoke((Action)(() =>
            {
                FCurrentRow = 1;
                FCurColApproachId = 1;
                FCurrentColLG = 4;

                // AppIdle runs each time the dispatcher's queue goes idle, for as long as the
                // window lives.
                Dispatcher.Hooks.DispatcherInactive += AppIdle;

                DoUpdateCaption();
                dxbVirtualController.IsEnabled = false;

                // Sorted, with duplicates ignored and case ignored: adding "Map" and then "map"
                // keeps one entry.
                FBarVisibleList = new TStringList();
                FBarVisibleList.Sorted = true;
                FBarVisibleList.Duplicates = TStrings.Duplicate.dupIgnore;
                FBarVisibleList.CaseSensitive = false;
                FFileType = 1;
            }), DispatcherPriority.Background);
            bw.ReportProgress(6);

            Dispatcher.Invoke((Action)(() => { FLastFolder = CommonFolders.DefaultFilePath(); }), DispatcherPriority.Background);
            bw.ReportProgress(7);

            Dispatcher.Invoke((Action)(() =>
            {
                // Fixed size, centred on the splash. Example: a splash with Left 800 and Width 600
                // gives Left = 800 + 300 - 701.5 = 398.5. RestoreWindow at the end can still
                // replace this with a saved position.
                Height = 779;
                Width = 1403;
                Left = SynSplashFrmUnit.frmSplash.Left + (SynSplashFrmUnit.frmSplash.Width / 2.0) -
                       (Width / 2.0);
                Top = SynSplashFrmUnit.frmSplash.Top + (SynSplashFrmUnit.frmSplash.Height / 2.0) -
                      (Height / 2.0);
            }), DispatcherPriority.Background);
            bw.ReportProgress(8);

            var recoveryFileCount = 0;
            Dispatcher.Invoke((Action)(() =>
            {
                FRecentDocumentsController = DoCreateRecentDocumentsController();
                FSampleFilesController = DoCreateSampleFilesController();

                DoUpdateRecentFileList(FRecentDocumentsController);
                DoUpdateUserOptions();
                DoUpdateSampleFilesList(FSampleFilesController);

                ChildFormPanel.Visibility = Visibility.Visible;
                // The map is opened as a side panel before any file loads.
                DoOpenPropertyForm(eChildWindow.cwMap, 0, 0, false, TFormView.fvSidePanel);

                // The time tracker stays uninitialised unless a load path below sets this back to
                // true.
                LoadedProject.ActiveNetwork.InitTimeTracker = false;

                var RecoverInfo = LoadedProject.GetRecoveryInfo();
                // State 1 marks a file left unsaved by an improper shutdown. It is loaded only if
                // the user answers Yes and the load validation passes.
                if (RecoverInfo.state == 1)
                {
                    if (MessageBox.Show(
                        "Synchro was not closed properly.  Filename " + RecoverInfo.filename +
                        " was not saved, would you like to recover this file?", "Error", MessageBoxButton.YesNo,
                        MessageBoxImage.Hand) == MessageBoxResult.Yes)
                    {
                        _log.Error("Synchro was not closed properly. File " + RecoverInfo.filename + " being recovered");
                        if (ShowLoadValidationMessages(LoadedProject, RecoverInfo.savefilename))
                        {
                            LoadedProject.LoadRecoveredFile(RecoverInfo);
                            recoveryFileCount++;
                        }
                    }
                }
            }), DispatcherPriority.Background);
            // A recovered file takes priority: the command line file and the last registry file
            // are then not loaded.
            if (recoveryFileCount != 0)
            {
                Dispatcher.Invoke((Action)(() => { DoUpdateNetworkToolbar(); }), DispatcherPriority.Background);
            }
            else
            {
            
                if (SynMainFrmModel.sFileFromParameters != string.Empty)
                {
                    bw.ReportProgress(9);
                    Dispatcher.Invoke((Action)(() =>
                    {
                        commd = SynMainFrmModel.sFileFromParameters;
                        // Relative command line paths are resolved against the process's current
                        // directory.
                        commd = Path.GetFullPath(commd);
                        if (ShowLoadValidationMessages(LoadedProject, commd))
                        {
                            var result = LoadedProject.LoadFile(commd, false, true);
                            // A failed load with a null Error is not logged or shown.
                            if (!result.Success)
                            {
                                if (result.Error != null)
                                {
                                    _log.Error("File load error from command line " + result.Error);
                                    MessageBox.Show(result.Error, "File Load Error", MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                                }
                            }
                        }

                        // The scenario from the parameters is applied after the load attempt,
                        // whether or not that load succeeded.
                        if (SynMainFrmModel.sScenarioFromParameters != string.Empty)
                        {
                            LoadedProject.SetActiveNetwork(SynMainFrmModel.sScenarioFromParameters.StringToGUID());
                        }

                        LoadedProject.ActiveNetwork.InitTimeTracker = true;
                        DoUpdateCaption();
                        DoUpdateNetworkToolbar();
                    }), DispatcherPriority.Background);
                }
                else
                {
                    bw.ReportProgress(9);
                    Dispatcher.Invoke((Action)(() =>
                    {
                        // CreateSubKey opens the key, or creates it if missing. When the value is
                        // absent, Convert.ToString of null gives an empty string, which leads to
                        // the defaults branch below.
                        using (var MyReg = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_60))
                            inistring = Convert.ToString(MyReg?.GetValue(GrapHelpUnitUnit.REGKEY_FILES_CURRENT));

                        if (inistring != string.Empty)
                        {
                            if (ShowLoadValidationMessages(LoadedProject, inistring))
                            {
                                var result = LoadedProject.LoadFile(inistring, false, true);
                                if (!result.Success)
                                {
                                    if (result.Error != null)
                                    {
                                        _log.Error("File load error from current " + result.Error);
                                        MessageBox.Show(result.Error, "File Load Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }
                                }
                            }

                            LoadedProject.ActiveNetwork.InitTimeTracker = true;
                            DoUpdateCaption();
                            DoUpdateNetworkToolbar();
                        }
                        else
                        {
                            // With no last file recorded, the network starts from defaults and the
                            // time tracker stays off.
                            LoadedProject.ActiveNetwork.ClearAndSetDefaults();
                            DoUpdateNetworkToolbar();
                        }
                    }), DispatcherPriority.Background);

                }
            }

            Dispatcher.Invoke((Action)(() =>
            {
                // Only the file-loading branches set InitTimeTracker to true. After a recovery or
                // a fresh default network the tracker is not started.
                if (SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.InitTimeTracker)
                    SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.doInitTimeTracker(
                        SynMainFrmModel.frmSynchroMain.LoadedProject.FileName);
            }), DispatcherPriority.Background);

            bw.ReportProgress(10);

            Dispatcher.Invoke((Action)(() =>
            {
                // The handler is detached while the checkbox is set from the tracker's global
                // state, so this setting does not run it, and it is attached again afterwards.
                miDisableTimeTracker.EditValueChanged -= miDisableTimeTrackerPropertiesEditValueChanged;
                miDisableTimeTracker.EditValue = !SynTimeTrackerFrmModel.frmTimeTracker.IsGlobalDisabled;
                miDisableTimeTracker.EditValueChanged += miDisableTimeTrackerPropertiesEditValueChanged;

                pnlWarning.Visibility = Visibility.Visible;
                SynSplashFrmUnit.frmSplash.Hide();
                SynchoSuiteVersion.Content =
                    $"v{ApplicationVersion.MajorVersion}.{ApplicationVersion.MinorVersion}.{ApplicationVersion.BuildVersion}.{ApplicationVersion.SubBuildVersion}";
                // Marks setup complete and re-enables the window disabled in FormCreate. The saved
                // position from the registry is then restored.
                _isFormInitialized = true;
                IsEnabled = true;
                this.RestoreWindow(GrapHelpUnitUnit.REGKEY_POSITION60);
                Application.Current.DoEvents();
                Focus();

                dxbVirtualController.IsVisible = false;
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Final teardown. Most of it is skipped for a SimTraffic launch, but the main database
        /// connection and the two file list controllers are released in every case.
        /// </summary>
        public void FormDestroy(object sender, EventArgs e)
        {
            if (!IsSimTrafficLaunch)
            {
                if (FATMSNotificationThread != null)
                {
                    FATMSNotificationThread = null;
                }

                if (SynDevPanelFrmUnit.DevPanelFrm != null)
                {
                    SynDevPanelFrmUnit.DevPanelFrm = null;
                }

                slProcessTimeList = null;

                if (FViewPorts != null)
                {
                    FViewPorts = null;
                }

                // Stores the current file name in the registry, where FormCreateBackground reads
                // it as the file to open at the next start.
                using (var MyReg = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_60))
                {
                    MyReg?.SetValue(GrapHelpUnitUnit.REGKEY_FILES_CURRENT, LoadedProject.FileName);
                }

                this.SaveWindowPosition(GrapHelpUnitUnit.REGKEY_POSITION60);

                FSelectedNodeIdList = null;
                ChildFormPanel = null;

                // The active network is disposed only after its file name has been written.
                LoadedProject.ActiveNetwork.Dispose();

                // Clears the shared references to this window so nothing keeps using it after
                // destruction.
                SynMainFrmModel.frmSynchroMain = null;
                CommonInterfacesInit.MainView = null;

                FBarVisibleList.Clear();
                FBarVisibleList = null;

                if (SynTimeTrackerFrmModel.frmTimeTracker != null)
                {
                    SynTimeTrackerFrmModel.frmTimeTracker = null;
                }

                if (HCM6thCompEngineFormUnit.frmHCM6thCompEngine != null)
                {
                    HCM6thCompEngineFormUnit.frmHCM6thCompEngine = null;
                }

                if (HCM7thCompEngineFormUnit.frmHCM7thCompEngine != null)
                {
                    HCM7thCompEngineFormUnit.frmHCM7thCompEngine = null;
                }
            }

            // Closes the SQLite connection of the main database created during startup before
            // dropping the reference.
            if (SynchroDesktopSession.ProjectModel.DatabaseMain != null)
            {
                SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite.Close();
                SynchroDesktopSession.ProjectModel.DatabaseMain = null;
            }


            if (FRecentDocumentsController != null)
            {
                FRecentDocumentsController = null;
            }

            if (FSampleFilesController != null)
            {
                FSampleFilesController = null;
            }
        }
    }
}
