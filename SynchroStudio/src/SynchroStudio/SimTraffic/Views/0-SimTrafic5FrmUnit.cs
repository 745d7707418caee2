/*
 * Event handlers for the main simulation window: ribbon, menu, timer and startup code that drive
 * one shared global scheduler (SimSchedulerModel.gScheduler) and the map panel. Most actions first
 * ask the scheduler whether it is seeding or recording, and return early so they do not disturb a
 * run in progress. FormCreate builds the project, scheduler and canvas, restores options from the
 * registry, and opens the starting file. It then starts the loops that advance the simulation: a
 * background task steps seeding and recording, Timer2 steps playback every 100 ms, and Timer1
 * repaints the normal map every 700 ms. A static-graphics request made while data is missing is
 * parked in mdPending/ivPending until recording ends.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.Models;
using SynchroStudio.Presentation.PresentationUtilities;
using File = System.IO.File;

namespace SynchroStudio.SimTraffic.Views;

public partial class TST7FrameWnd : ThemedWindow, ISimMainSubView, ISimMainView, IMainView, IComponentConnector
{
    /// <summary>
    /// Starts a recording run unless one is already seeding or recording, so a second click cannot
    /// restart it; CopySimFile runs only after StartRecordMode returns without throwing.
    /// </summary>
    public void RecordBtnClick(object Sender, RoutedEventArgs e)
    {
        try
        {
            if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
            {
                return;
            }

            SimSchedulerModel.gScheduler.StartRecordMode();
            CopySimFile();
        }
        catch (SimHistoryLoadException ex)
        {
            SimMainHelper.ProcessHistoryException(ex);
        }
    }

    public void RecordMultiClick(object Sender, RoutedEventArgs e)
    {
        try
        {
            // Owner is set so the multi-run dialog stays tied to this window.
            var tRecordMult = new TRecordMult
            {
                Owner = this
            };
            tRecordMult.Show(this);
        }
        catch (SimHistoryLoadException ex)
        {
            SimMainHelper.ProcessHistoryException(ex);
        }
    }

    /// <summary>
    /// Asks for a static display mode and interval, then takes one of three paths. If recording is
    /// in progress, the request is parked. If MOE data is missing, it offers to record and parks
    /// the request. If the data is already available, it displays at once. Choosing the normal mode
    /// or cancelling the dialog clears any static display.
    /// </summary>
    public void ShowStaticGraphics1Click(object Sender, RoutedEventArgs ev)
    {
        var ivDisplayData = 0;
        eMapDisplay mdDisplayData = 0;
        var tStaticWnd = new TStaticWnd();
        tStaticWnd.Owner = this;
        {
            // The dialog edits copies of the current mode and interval through ref, so the
            // window's own values change only along the paths below.
            mdDisplayData = mapDisplay;

            ivDisplayData = ivDisplay;
            if (tStaticWnd.Show(ref mdDisplayData, ref ivDisplayData) && mdDisplayData != eMapDisplay.mdNormal)
            {
                if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
                {
                    // Adding ssRecordEOS to the scheduler's state set flags that the end of the
                    // current recording should be reported; the requested mode is stored in
                    // mdPending/ivPending so it can be applied then.
                    var recordEOS = new SetOf<sSchedStateEnum>();
                    recordEOS.Add(sSchedStateEnum.ssRecordEOS);
                    SimSchedulerModel.gScheduler.mSchedState += recordEOS;
                    SetStatus("Static Graphics available after recording", ColorExtensions.ColorToInt(Colors.Black));
                    mdPending = mdDisplayData;
                    ivPending = ivDisplayData;
                }
                else if (!SimSchedulerModel.gScheduler.DataAvailable())
                {
                    string Text = "To show static graphics, MOE data for all intervals must be recorded.  Click OK to record data now?";
                    TMsgDlgType DlgType = TMsgDlgType.mtConfirmation;

                    var Buttons = new SetOf<TMsgDlgBtn>();
                    Buttons.Add(TMsgDlgBtn.mbOK);
                    Buttons.Add(TMsgDlgBtn.mbCancel);
                    {
                        // Only an OK answer starts recording; any other result restores the normal
                        // map.
                        if (SimCustMessageUnitUnit.MessageDlgAsk(Text, DlgType, Buttons, 0, "StaticRecord") ==
                            MessageBoxResult.OK)
                        {
                            try
                            {
                                // The pending values and the ssRecordEOS flag are set before
                                // StartRecordMode, so they are already in place when the recording
                                // it starts reaches its end.
                                mdPending = mdDisplayData;
                                ivPending = ivDisplayData;
                                var recordEOS = new SetOf<sSchedStateEnum>();
                                recordEOS.Add(sSchedStateEnum.ssRecordEOS);
                                SimSchedulerModel.gScheduler.mSchedState += recordEOS;

                                SetStatus("Static Graphics available after recording", ColorExtensions.ColorToInt(Colors.Black));

                                SimSchedulerModel.gScheduler.StartRecordMode();
                            }
                            catch (SimHistoryLoadException ex)
                            {
                                SimMainHelper.ProcessHistoryException(ex);
                            }
                        }
                        else
                        {
                            FillBack();
                            clearMapDisplay();
                        }

                    }
                }
                else
                {
                    // Data for every interval exists, so the static display is drawn immediately
                    // from the pending values.
                    mdPending = mdDisplayData;
                    ivPending = ivDisplayData;
                    FillBack();
                    doMapDisplay();
                }
            }
            else
            {
                FillBack();
                clearMapDisplay();
            }
        }
    }

    /// <summary>
    /// Opens the current scenario in the external 3D viewer. If a viewer window is already open, it
    /// hands over the project file name. Otherwise it starts the viewer with the scenario's .s3d
    /// file. Failures are written to the project error log rather than thrown.
    /// </summary>
    public void SimViewClick(object Sender, RoutedEventArgs e)
    {
        IntPtr atom;
        IntPtr sendReturn;
        IntPtr windowHandle;
        var strProgPath = string.Empty;
        var strPath = string.Empty;
        if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("3D Viewer", "Wait for recording to finish.");
            return;
        }

        // The scheduler is stopped before the viewer is opened, so playback does not keep running
        // behind it.
        SimSchedulerModel.gScheduler.StopScheduler();

        var activeNet = (CoreNetwork)FrameSNet();
        // An empty file name means no saved project exists, so there is no scenario name to derive
        // the .s3d path from.
        if (activeNet.project.FileName == string.Empty)
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("SimTraffic",
                "Please create a simulation before launching 3D Viewer.");
            return;
        }

        strPath = SimSchedulerModel.gScheduler.mHistoryManager.MakeScenarioFileName(activeNet.project.FileName) +
                  ".s3d";

        if (!File.Exists(strPath))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("3D Viewer",
                "3D Graphics file not found. Select Animate->Create 3D Graphics File to generate.");
            return;
        }

        // CreateSubKey opens the key or creates it if absent; a missing value reads as the empty
        // string, which selects the default path below.
        using (var iniKey = Microsoft.Win32.Registry.CurrentUser
                   .CreateSubKey(SimConstants.iniSect)
                   ?.CreateSubKey(SimConstants.SIM_3DVIEWER_INI_SECTION))
        {
            strProgPath = Convert.ToString(iniKey?.GetValue(SimConstants.SIM_PROG_PATH_KEY, string.Empty));
        }

        if (strProgPath == string.Empty)
        {
            // Falls back to the viewer executable beside this application's own base directory.
            strProgPath = AppDomain.CurrentDomain.BaseDirectory +
                          "\\" + SimConstants.SIM_3DVIEWER_EXE_NAME;
        }

        _log.Info("SimTraffic - Transfer - launched 3DViewer - file: " + strProgPath);

        var appHandle = SimMainHelper.FindWindowEx(SimConstants.SIM_3DVIEWER_WINDOW_TITLE);
        if (appHandle != IntPtr.Zero)
        {
            // The file name travels to the running viewer as a global atom, and the atom handle is
            // sent in the message's lParam. The message id 1123 is one the viewer is expected to
            // handle.
            atom = DesktopExternal.GlobalAddAtomA(activeNet.project.FileName);
            sendReturn = DesktopExternal.SendMessage(appHandle, 1123u, IntPtr.Zero,
                atom);
            // A reply of 0 is reported as a failure; a reply of 1 brings the viewer window to the
            // front. Any other reply is ignored.
            if (sendReturn.ToInt32() == 0)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("3D Viewer", "Trouble starting 3D Viewer");
            }
            else if (sendReturn.ToInt32() == 1)
            {
                windowHandle = SimMainHelper.FindWindowEx("3D Viewer");
                if (windowHandle != IntPtr.Zero)
                {
                    DesktopExternal.SetForegroundWindow(windowHandle);
                }
            }

            // SendMessage returns only after the viewer has handled the message, so the atom can
            // be released right afterwards.
            DesktopExternal.GlobalDeleteAtom(atom);
        }
        else
        {
            try
            {
                // The .s3d path is wrapped in quotes so a path containing spaces reaches the
                // viewer as a single argument.
                Process.Start(strProgPath, "\"" + strPath + "\"");
            }
            catch
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("3D Viewer", "Trouble starting 3D Viewer");
                _log.Info("Trouble starting 3D Viewer: " + strProgPath);
            }
        }
    }

    public void Support1Click(object Sender, RoutedEventArgs e)
    {
        AppRegAPI.LaunchSupportURL();
    }

    /// <summary>
    /// Starts play-and-record at the scheduler's current playback rate, unless a seeding or
    /// recording run is already active; the playback panel is switched to its playing state to
    /// match.
    /// </summary>
    public void SyncPlayClick(object Sender, RoutedEventArgs e)
    {
        if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
        {
            return;
        }

        SimSchedulerModel.gScheduler.StartPlayAndRecordMode(SimSchedulerModel.gScheduler.mTicksPerPlayDecaSecond);
        _playbackPanel.SetPlayPause(true);
    }

    /// <summary>
    /// Repaints only when the plain animated map is shown and the window is visible;
    /// static-graphics modes draw through other paths.
    /// </summary>
    public void Timer1Timer(object Sender, EventArgs e)
    {
        if (mapDisplay == eMapDisplay.mdNormal && IsVisible)
        {
            PaintDynamic(100, true);
        }
    }

    /// <summary>
    /// Converts the wall-clock time since the last tick into whole 100 ms simulation steps and runs
    /// AppIdle once per step. For example, 350 ms rounds to even to 4 steps, 250 ms gives 2, and a
    /// 5000 ms gap (50 steps) is clamped to 25. The first call, with lastTick at 0, runs a single
    /// step.
    /// </summary>
    public void Timer2Timer(object Sender)
    {
        long steps = 0;
        int i = 0;
        var maxSteps = 0;
        maxSteps = 25;
        var tickCount = CommonSystemUnit.GetTickCount64();
        if (lastTick == 0uL)
        {
            steps = 1L;
        }
        else
        {
            steps = (long)Math.Round((double)(tickCount - lastTick) / 100.0, MidpointRounding.ToEven);
        }

        // lastTick is reset in both branches, so time beyond the 25-step cap is dropped and not
        // carried into the next tick; after a long stall, playback does not try to catch up.
        if (steps > maxSteps)
        {
            steps = maxSteps;
            lastTick = tickCount;
        }
        else
        {
            lastTick = tickCount;
        }

        for (i = 1; i <= steps; i++)
        {
            AppIdle();
        }
    }

    public void ZoomAllClick(object Sender, RoutedEventArgs e)
    {
        MapPanel1.ZoomAll();
    }

    public void ZoomInClick(object Sender, RoutedEventArgs e)
    {
        MapPanel1.ZoomInClick(Sender);
    }

    public void ZoomOutClick(object Sender, RoutedEventArgs e)
    {
        MapPanel1.ZoomOutClick(Sender);
    }

    public void ZoomPrevClick(object Sender, RoutedEventArgs e)
    {
        MapPanel1.ZoomPrevClick(Sender);
    }

    /// <summary>
    /// Shows the map scale as a user-editable number derived from the frame scale factor, then
    /// applies the entered value. It converts by ×5/2 on the way out and ×2/5 on the way back, with
    /// integer division. For example, a factor of 400 shows 1000 and turns back into 400. A factor
    /// of 7 shows 17, which turns back into 6.
    /// </summary>
    public void ZoomScaleClick(object Sender, RoutedEventArgs e)
    {
        var strScale = string.Empty;
        var lScale = 0;
        bool ret;

        if (((CoreNetwork)FrameSNet()).mIsMetric)
        {
            lScale = (mFrameScaleFactor * 5) / 2;
            strScale = GrapHelpUnitUnit.formatDecL(lScale, 1);
            if (this.GetParentForm().InputQuery(SimNetworksModel.AppTitle,
                    "Scale Map.  Enter Number of Meters per Inch", ref strScale, false))
            {
                // The metric branch formats and parses with one decimal place and passes 15 and
                // 36000 to GetLong; the other branch uses no decimals and passes 5 and 12000.
                lScale = GrapHelpUnitUnit.GetLong(strScale, 1, 15, 36000, out ret);
                MapPanel1.DoZoomScale((lScale * 2) / 5);
            }
        }
        else
        {
            lScale = (mFrameScaleFactor * 5) / 2;
            strScale = GrapHelpUnitUnit.formatDecL(lScale, 0);
            if (this.GetParentForm().InputQuery(SimNetworksModel.AppTitle,
                    "Scale Map.  Enter Number of Meters per Inch", ref strScale, false))
            {
                lScale = GrapHelpUnitUnit.GetLong(strScale, 0, 5, 12000, out ret);
                MapPanel1.DoZoomScale((lScale * 2) / 5);
            }
        }
    }

    public void ZoomWinClick(object Sender, RoutedEventArgs e)
    {
        // Puts the map panel into the first step of a drag-to-zoom box; the box itself is
        // completed by the panel's own mouse handling.
        MapPanel1.SetLineStat(eLineStat.lsZoomBox1, SimMainHelper.zeroPt);
    }

    /// <summary>
    /// Startup sequence. It must run before any other handler, because it creates the global
    /// scheduler, the canvas, the project and the database models that they all use.
    /// </summary>
    public void FormCreate(object Sender, RoutedEventArgs e)
    {
        SynSplashFrmUnit.frmSplash.Owner = this;
        SynSplashFrmUnit.frmSplash.Topmost = false;
        // Support validity is read here and read again near the end of the method, after the file
        // has been opened.
        FIsSupportValid = CommonLicensingUnit.GetIsSupportValid();
        miSupport.IsEnabled = IsSupportValid;
        dxbCheckUpdates.IsEnabled = IsSupportValid;
        // The database models are created on the window's dispatcher thread.
        this.Dispatcher.Invoke(() => 
        {
             SynchroDesktopSession.ProjectModel.DatabaseMain = new TdmMain(SynchroDesktopSession.ProjectModel);
             SynchroDesktopSession.ProjectModel.DatabaseSynOpt = new SynMOEModel(SynchroDesktopSession.ProjectModel);
        });
        // Timer1 is created here but not started; the idle repaint is switched on and off
        // elsewhere.
        Timer1 = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 700), DispatcherPriority.Normal, Timer1Timer,
            Dispatcher.CurrentDispatcher);
        RectInfo r = default;

        _ = Cursors.Arrow;
        var strFile = string.Empty;
        CommonInterfacesInit.MainView = this;

        bDisablePaint = true;


        Title = SimNetworksModel.AppTitle;


        SynSplashFrmUnit.frmSplash.Topmost = true;
        SynSplashFrmUnit.frmSplash.Visibility = Visibility.Visible;

        SimOptModel.DmSimOptModel = new TdmSimOptModel();
        bDisablePaint = true;
        // A ribbon layout saved when the window last closed is restored if one exists.
        if (File.Exists(CommonFolders.SynchroCommonDocumentsFolder() + "SimTrafficRibbon.xml")) // saved at the last close
            dxRibbonMain.RestoreLayout(CommonFolders.SynchroCommonDocumentsFolder() + "SimTrafficRibbon.xml");
        {

            FrameProject = new SimProject(SynchroDesktopSession.ProjectModel);

            SynchroDesktopSession.ProjectModel.CurrentProject = (CoreProject)FrameProject;

            BingInteractionFrmUnit.frmBing =
                new TfrmBing(FrameProject.ActiveNetwork, this);
            
            // Any earlier scheduler is disposed before it is replaced, so only one global instance
            // is live.
            if (SimSchedulerModel.gScheduler != null)
            {
                SimSchedulerModel.gScheduler.Dispose();
            }

            SimSchedulerModel.gScheduler = new TScheduler((CoreProject)((CoreNetwork)FrameSNet()).project);

            _canvas = new SimMapCanvas(SimSchedulerModel.gScheduler);
            // A status window left over from a previous session is closed and cleared.
            if (SimstatusFrmUnit.frmSimStatusWnd != null)
            {
                SimstatusFrmUnit.frmSimStatusWnd.Close();
                SimstatusFrmUnit.frmSimStatusWnd = null;
            }
            if (mVideoRecorderSettings != null)
            {
                mVideoRecorderSettings = null;
            }

            mVideoRecorderSettings = new TmVideoRecorderSettings();

            mSchedulerScene = null;
            mVehiclesScene = null;
            mTerrainScene = null;
            SimCommonVariablesModel.IsPlaybackButtonPressed = false;
            var cursorStreamInfo =
                Application.GetResourceStream(new Uri("pack://application:,,,/Cursors/cur105.cur"));
            {
                App.CustomCursors[CommonConstants.CR_HAND] = new Cursor(cursorStreamInfo.Stream);
            }

            UpdateFileMenu(FRecentDocumentsController);
            // The built-in proxy setting takes priority over the custom one. An error from either
            // is logged and shown, but startup continues.
            if (SynchroDesktopSession.ProjectModel.UserSettings.IsProxyEnabled())
            {
                var error = MapPanel1.SetProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetProxyServer(),
                    SynchroDesktopSession.ProjectModel.UserSettings.GetProxyPort());
                if (error != null)
                {
                    log.Error(CommonConstants.MSG_TYPE_PROXY_SETTINGS + error);
                    MessageBox.Show(error);
                }
            }
            else if (SynchroDesktopSession.ProjectModel.UserSettings.IsCustomProxyEnabled())
            {
                var error = MapPanel1.SetProxy(
                    SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyServer(),
                    SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyPort());
                if (error != null)
                {
                    log.Error(CommonConstants.MSG_TYPE_CUSTOM_PROXY_SETTINGS + error);
                    MessageBox.Show(CommonConstants.MSG_TYPE_CUSTOM_PROXY_SETTINGS + error);
                }
            }

            {

                mapDisplay = eMapDisplay.mdNormal;
                ivDisplay = -1;
                spdDrag = false;
                mUnusedSimtrafficFrameCanvas = new System.Windows.Controls.UserControl();
                ((CoreNetwork)FrameSNet()).FindExts();
                // Map coordinates are handed to the panel in tenths: feet-per-4-points, the screen
                // point and the network extents are each multiplied by 10.
                mFrameScaleFactor = ((CoreNetwork)FrameSNet()).mFeetPer4Points * 10;
                ptScreen10.x = ((CoreNetwork)FrameSNet()).mNetworkScreenPoint.x * 10;
                ptScreen10.y = ((CoreNetwork)FrameSNet()).mNetworkScreenPoint.y * 10;
                MapPanel1.SetPos(ptScreen10, mFrameScaleFactor);
                r.L = ((CoreNetwork)FrameSNet()).mNetMinX * 10;
                r.r = ((CoreNetwork)FrameSNet()).mNetMaxX * 10;
                // Top takes the maximum Y and bottom the minimum Y, because map Y grows upward.
                r.t = ((CoreNetwork)FrameSNet()).mNetMaxY * 10;
                r.b = ((CoreNetwork)FrameSNet()).mNetMinY * 10;
                MapPanel1.SetRange(r);

                _playbackPanel.TimeCtlUpdating = false;

                mBingLabelPicture = new BitmapImage(new Uri( "pack://application:,,,/Images/bing.bmp"));
                mBingLogoPicture = new BitmapImage(new Uri("pack://application:,,,/Images/bing_logo.bmp"));
                mIsUsingBing = false;

                // The scheduler is put into its no-file state before the real file is opened
                // below.
                SimSchedulerModel.gScheduler.SetForNoFile();

                mFrameScaleFactor = ((CoreNetwork)FrameSNet()).mFeetPer4Points * 10;
                bInPlay = false;
                lastTick = 0;

                using (var iniKey = Microsoft.Win32.Registry.CurrentUser
                           .CreateSubKey(SimConstants.iniSect)
                           ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIONS6))
                {
                    // Stored options read as "1" for on; a missing value defaults to "0", which is
                    // off.
                    mContinuousPlay = (string)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_CONTINUOUS_PLAY, "0") ==
                                      "1";
                    // The change handler is detached while the stored value is loaded, so
                    // restoring the setting does not run ContinuousPlay1Click as if the user had
                    // clicked it; the same pattern is used for the 3D-file button below.
                    miContinuousPlay.EditValueChanged -= ContinuousPlay1Click;
                    miContinuousPlay.EditValue = mContinuousPlay;
                    miContinuousPlay.EditValueChanged += ContinuousPlay1Click;
                    mRecord3dMenuIsOn = (string)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_RECORD3D, "0") == "1";
                }

                SimSchedulerModel.gScheduler.mToRecord3d = mRecord3dMenuIsOn;

                dxbCreate3DFile.EditValueChanged -= mRecord3DSpeedButtonClick;
                dxbCreate3DFile.EditValue = mRecord3dMenuIsOn;
                dxbCreate3DFile.EditValueChanged += mRecord3DSpeedButtonClick;
                miSSAMExport.IsChecked = SimSchedulerModel.gScheduler.mWriteVehTrajectoryFile;
                // A file named on the command line wins; otherwise the last opened file is read
                // from the registry, and the current project's file name is used when no entry
                // exists.
                strFile = SimMainHelper.sFileFromParameters;
                if (strFile == string.Empty)
                {
                    using (var iniKeyFile = Microsoft.Win32.Registry.CurrentUser
                               .CreateSubKey(SimConstants.iniSect)
                               ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_ST6))
                    {
                        strFile = Convert.ToString(
                            iniKeyFile?.GetValue(GrapHelpUnitUnit.REGKEY_FILES_CURRENT,
                                ((CoreNetwork)FrameSNet()).project.FileName));
                    }
                }

                this._playbackPanel.IsPlaying = false;
                SynSplashFrmUnit.frmSplash.Hide();

                var isPlaying = _playbackPanel.IsPlaying;
                // OpenFile may change the playing flag through the ref argument, and the panel is
                // synced to the result.
                OpenFile(strFile, false, ref isPlaying, SimMainHelper.sScenarioFromParameters);
                _playbackPanel.IsPlaying = isPlaying;
                _playbackPanel.SetPlayPause(_playbackPanel.IsPlaying);

                AppRegAPI.CheckForUpdates(0);

                lastTick = 0;
                FTmpBingAnchorPoint.Clear();
                {
                    // Layout is sized once now from the current render size, and once more after
                    // the dispatcher queue has drained, when the final size is known.
                    FormResize(null, rootPanel.RenderSize);

                    mSchedulerScene = SimSchedulerModel.gScheduler.MakeSchedulerScene();
                }
                SimMainFrmUnit.VR = new TSimRecorder { Owner = this };
            }
            FillBack();
            PaintMap();
            
            bIsRunComboLoading = true;
            dxRibbonHome.IsVisible = true;
            FRecentDocumentsController = DoCreateRecentDocumentsController();
            UpdateFileMenu(FRecentDocumentsController);
            bIsRunComboLoading = false;
            FIsSupportValid = CommonLicensingUnit.GetIsSupportValid();
            miSupport.IsEnabled = IsSupportValid;
            dxbCheckUpdates.IsEnabled = IsSupportValid;
            Dispatcher.InvokeAsync(() => { FormResize(this, rootPanel.RenderSize); });

            // AppIdleEvent is run each time the UI dispatcher runs out of queued work.
            Dispatcher.Hooks.DispatcherInactive += AppIdleEvent;

            _appIdleTaskCancellationToken = new CancellationTokenSource();
            // Background loop: while a seeding or recording run is active, it calls AppIdle as
            // fast as it can. It checks the cancellation token after each pass, so cancelling
            // _appIdleTaskCancellationToken stops it.
            _appIdleTask = Task.Run(() =>
            {
                do
                {
                    if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
                    {
                        AppIdle();
                    }
                } while (!_appIdleTaskCancellationToken.Token.IsCancellationRequested);
            }, _appIdleTaskCancellationToken.Token);
            // play-back (play, reverse play, the step buttons) steps on Timer2 as seeding and recording step on the task
            // above, and is drawn while AppIdle keeps the idle repaint (Timer1) off
            Timer2 = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 100), DispatcherPriority.Normal, (sender, args) =>
            {
                // Playback ticks are skipped during seeding or recording, so Timer2 and the
                // background task never step the scheduler at the same time.
                if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
                    return;
                Timer2Timer(sender);
                // When Timer1 is off, Timer2 paints the frame itself through Timer1Timer.
                if (!Timer1.IsEnabled)
                    Timer1Timer(sender, args);
            }, Dispatcher.CurrentDispatcher);
            // The saved window position and size are restored last, after the content has been
            // built.
            ApplicationExtensions.RestoreWindow(this, GrapHelpUnitUnit.REGKEY_SIMTRAF60);
        }
        SynchoSuiteVersion.Content = "v12.3.2.25";
    }

    public void dxRibbonMainHelpButtonClick()
    {
        var bCustom = false;
        AppHelp(0, 0, ref bCustom);
    }

    /// <summary>
    /// Demo licences are stopped before any setup. Playback speed is set to 5 before the report
    /// setup dialog opens for the current network.
    /// </summary>
    public void dxbReportHeaderClick(object Sender, RoutedEventArgs e)
    {
        if (CommonLicensingUnit.NotAllowedForDemoMessage())
        {
            return;
        }

        if (CanPrintReport())
        {
            _playbackPanel.SetSpeed(5);
            var tfrmSimReportSetup = new TfrmSimReportSetup();
            tfrmSimReportSetup.Owner = this;
            tfrmSimReportSetup.Show(0, FrameSNet(), true);
        }
    }

    /// <summary>
    /// Switches backstage panes to match the checked location item. Recent documents shows its own
    /// pane; Computer or Browse shows the recent-paths pane. Browse also opens the file picker, so
    /// one click can both switch the pane and start a browse.
    /// </summary>
    public void bvgcLocationsItemClick(object Sender, GalleryItemEventArgs e)
    {
        if (bvgcLocationsRecentDocumentsItem.IsChecked)
        {
            gbRecentDocumentsPane.Visibility = Visibility.Visible;
            gbRecentDocumentsPane.Background = Brushes.White;
            gbRecentPathsPane.Visibility = Visibility.Collapsed;
            gbRecentPathsPane.Background = Brushes.Transparent;
            gbSampleFilesPane.Visibility = Visibility.Collapsed;
            gbSampleFilesPane.Background = Brushes.Transparent;
        }

        if (bvgcLocationsComputerItem.IsChecked || bvgcLocationsBrowse.IsChecked)
        {
            gbRecentPathsPane.Visibility = Visibility.Visible;
            gbRecentPathsPane.Background = Brushes.White;
            gbRecentDocumentsPane.Visibility = Visibility.Collapsed;
            gbSampleFilesPane.Visibility = Visibility.Collapsed;
            gbSampleFilesPane.Background = Brushes.Transparent;
        }

        if (bvgcLocationsBrowse.IsChecked)
        {
            OpenNetworkFile(Sender, string.Empty);
        }
    }

    public void bvgcRecentPathsItemClick(object Sender, GalleryItemEventArgs e)
    {
        // The gallery item's hint holds the folder to open in the picker.
        OpenNetworkFile(Sender, e.Item.Hint.ToString());
    }

    /// <summary>
    /// The item's hint holds the file path. The playing flag goes through OpenFile by ref and is
    /// written back to the panel, then the caption is refreshed and the backstage view is closed.
    /// </summary>
    public void bvgcRecentDocumentsItemClick(object Sender, GalleryItemEventArgs e)
    {
        var isOpened = _playbackPanel.IsPlaying;
        OpenFile(e.Item.Hint.ToString(), false, ref isOpened, "");
        _playbackPanel.IsPlaying = isOpened;
        UpdateCaption();
        SimTrafficRibbonBackstageView.IsOpen = false;
    }

    public void btnBrowsePathClick(object Sender, RoutedEventArgs e)
    {
        OpenNetworkFile(Sender, string.Empty);
    }


    public void dxbStopVideoClick(object Sender, RoutedEventArgs e)
    {
        DoShowRecordVideoState(false);
    }

    public void btnExitClick(object Sender, RoutedEventArgs e)
    {
        Close();
    }

    public void dxbCloseClick(object Sender, RoutedEventArgs e)
    {
        Close();
    }

    public void dxbExitClick(object Sender, RoutedEventArgs e)
    {
        Close();
    }

    public void dxbHelpClick(object Sender, RoutedEventArgs e)
    {
        // Help opens in the system's default handler for the help URL.
        Process.Start(CommonConstants.HELP_URL);
    }
}
