/*
 * Hosts the SimTraffic main window and turns ribbon and menu actions into calls on the shared
 * scheduler (SimSchedulerModel.gScheduler), its history managers and the dialogs that work on the
 * network returned by FrameSNet(). The constructor builds the XAML tree, hooks the playback panel
 * and applies the registered theme. AppIdle does the scheduler's pending work and turns Timer1 off
 * while it works and back on when nothing is left. Picking a run in the run combo opens that run's
 * history file, seeds the network when the file has no statistics, and replays it from time zero.
 * FormClose stops the idle task before it closes history and trajectory files, disposes the
 * scheduler and saves the window position, the current file name and the ribbon layout.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Ribbon;
using DevExpress.XtraReports.UI;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using CommonConstants = SynchroStudioCore.Common.Constants.CommonConstants;

#nullable enable

namespace SynchroStudio.SimTraffic.Views;

public partial class TST7FrameWnd : ThemedWindow, ISimMainSubView, ISimMainView, IMainView, IComponentConnector
{
    private bool bDisablePaint;

    internal bool bInPlay;

    private bool bIsRunComboLoading;

    private int dispTime;

    private BitmapImage glyStop;

    private BitmapImage glyPlay;

    private BitmapImage glyRPlay;

    private BitmapImage glyRecPlay;

    private int ivDisplay;

    private int ivPending;

    private ulong lastTick;

    private eMapDisplay mapDisplay;

    private eMapDisplay mdPending;

    private BitmapImage mBingLabelPicture;

    private BitmapImage mBingLogoPicture;

    private bool mIsUsingBing;

    private Scene mSchedulerScene;

    private Scene mTerrainScene;

    private double mTIAFutureYears;

    private double mTIAGrowthRate;

    private UserControl mUnusedSimtrafficFrameCanvas;

    private BitmapSource mVehiclesScene;

    private TmVideoRecorderSettings mVideoRecorderSettings;

    internal bool spdDrag;

    private BaseClass FrameProject;

    private bool FIsSupportValid;

    private Cursor? _savedCursor;
    private SimMapCanvas? _canvas;
    private PlayBackPanel _playbackPanel;
    /// <summary>
    /// Readonly, so the same instance is exposed through TmpBingAnchorPoint for the window's whole
    /// life; FormClose empties it rather than replacing it.
    /// </summary>
    private readonly TAnchorPoint FTmpBingAnchorPoint = new();

    /// <summary>
    /// Idle task that FormClose cancels through _appIdleTaskCancellationToken and then waits on,
    /// pumping the dispatcher, until it leaves the Running state.
    /// </summary>
    private Task _appIdleTask;

    private CancellationTokenSource _appIdleTaskCancellationToken;

    /// <summary>
    /// Hides an inherited member named log and is named after the App type, unlike _log below,
    /// which is named after this class.
    /// </summary>
    private new readonly ILog log = LogManager.GetLogger(typeof(App));

    private bool _mContinuousPlay;

    private bool _mRecord3dMenuIsOn;

    private bool _miSSAMExportIsChecked;
    private string[] Scenarios { get; set; }

    /// <summary>
    /// Toggled by ContinuousPlay1Click, which also stores it under the Options6 registry key as "1"
    /// or "0".
    /// </summary>
    public bool mContinuousPlay {
        get
        {
            return _mContinuousPlay;
        }
        set
        {
            _mContinuousPlay = value;
        }
    }

    /// <summary>
    /// Flipped by Create3DGraphicsFile1Click just before SetCreate3DGraphicsFile applies it.
    /// </summary>
    public bool mRecord3dMenuIsOn {
        get
        {
            return _mRecord3dMenuIsOn;
        }
        set
        {
            _mRecord3dMenuIsOn = value;
        }
    }

    public bool miSSAMExportIsChecked {
        get
        {
            return _miSSAMExportIsChecked;
        }
        set
        {
            _miSSAMExportIsChecked = value;
        }
    }

    public short FileType;

    public int mCurVideoFrameTick;

    public RenderTargetBitmap mVideoBitmap;

    /// <summary>
    /// Refreshed from the licensing check in CheckforUpdates1Click, which also uses it to enable
    /// the support and update items.
    /// </summary>
    public bool IsSupportValid => FIsSupportValid;

    private PointInfo ptScreen10;

    public double TIAFutureYears {
        get
        {
            return mTIAFutureYears;
        }
        set
        {
            mTIAFutureYears = value;
        }
    }

    public double TIAGrowthRate {
        get
        {
            return mTIAGrowthRate;
        }
        set
        {
            mTIAGrowthRate = value;
        }
    }

    public TAnchorPoint TmpBingAnchorPoint => FTmpBingAnchorPoint;

    private int mFrameScaleFactor;

    private TFileListController FRecentDocumentsController = new TFileListController();

    /// <summary>
    /// Turned off by AppIdle while the scheduler does work and turned back on once no work is
    /// pending and the playback button is not pressed.
    /// </summary>
    private DispatcherTimer Timer1 = new DispatcherTimer();

    private DispatcherTimer Timer2 = new DispatcherTimer();

    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    /// Only accepts an existing file in an existing folder; the filter shows both .syn and .sy7
    /// files, and "syn" is appended when no extension is typed.
    /// </summary>
    private readonly OpenFileDialog OpenDialog1 = new OpenFileDialog
    {
        DefaultExt = "syn", 
        Filter = "Synchro Files|*.syn;*.sy7", 
        FilterIndex = 0, 
        ShowReadOnly = false, 
        CheckPathExists = true, 
        CheckFileExists = true
    };

    public TST7FrameWnd()
    {
        // Has to run first, because the PlayBackPanel resource and dxRibbonMain come from the
        // XAML; the null-forgiving cast assumes that resource exists.
        InitializeComponent();
        _playbackPanel = (Resources["PlayBackPanel"] as PlayBackPanel)!;
        _playbackPanel.ResumePlay += () => FillBack();
        UpdateScenarioDropdown();
        Theme theme = new Theme("SynchroTheme")
        {
            AssemblyName = CommonConstants.THEME_ASSEMBLY_NAME
        };
        // The theme is registered before it is applied to the ribbon and the window.
        Theme.RegisterTheme(theme);
        ThemeManager.SetTheme(dxRibbonMain, theme);
        ThemeManager.SetTheme(this, theme);
    }

    public void About1Click(object? Sender, RoutedEventArgs e)
    {
        AppRegAPI.ShowAboutDialog();
    }

    public void AppIdleEvent(object? Sender, EventArgs? e)
    {
        // Skips idle work while the scheduler is seeding or recording.
        if (!SimSchedulerModel.gScheduler.IsSeedingOrRecording())
        {
            AppIdle();
        }
    }

    /// <summary>
    /// Every UI access goes through Dispatcher.Invoke, so this can run on a thread other than the
    /// window's. Any exception is passed to CommonExceptions, tagged with this method's name, and
    /// is not rethrown here.
    /// </summary>
    public void AppIdle()
    {
        try
        {
            if (SimDatalistUnitUnit.DataAcc != null)
            {
                Dispatcher.Invoke(delegate
                {
                    SimDatalistUnitUnit.DataAcc.ContinueScan();
                });
            }
            if (SimSchedulerModel.gScheduler != null && SimSchedulerModel.gScheduler.WorkToDo())
            {
                Dispatcher.Invoke(() => Timer1.IsEnabled = false);
                SimSchedulerModel.gScheduler.DoWork();
                // Sleep(0) gives up the rest of the thread's time slice after each batch of
                // scheduler work.
                Thread.Sleep(0);
            }

            if (SimSchedulerModel.gScheduler != null && SimSchedulerModel.gScheduler.mSchedMode == eSchedMode.seed)
            {
                Dispatcher.Invoke(delegate { _playbackPanel.SetPlayPause(true); });
            }

            // Timer1 comes back on only when the scheduler has no work left and the playback
            // button is not pressed.
            if (SimSchedulerModel.gScheduler != null && !SimSchedulerModel.gScheduler.WorkToDo() && !SimCommonVariablesModel.IsPlaybackButtonPressed && !SimSchedulerModel.gScheduler.WorkToDo() && !SimCommonVariablesModel.IsPlaybackButtonPressed)
            {
                Dispatcher.Invoke(() => Timer1.IsEnabled = true);
            }
        }
        catch (Exception ex)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TST7FrameWnd.AppIdle");
        }
    }

    public void CheckForErrors1Click(object? Sender, RoutedEventArgs e)
    {
        SimSchedulerModel.gScheduler.StopScheduler();
        SimErrorMemoWnd simErrorMemoWnd = SimErrorMemoWnd.InitErrorCheckWindow(this, "SimTraffic: Check For Errors");
        // The fatal-errors line is added only when the check returns false; the finished line
        // below is added in every case.
        if (!simErrorMemoWnd.ErrorCheck.CheckSimtrafficForErrors((CoreNetwork)FrameSNet()))
        {
            simErrorMemoWnd.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0, "There were fatal errors.");
        }
        simErrorMemoWnd.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0, "Checking Simtraffic for errors is finished.");
        // The error window's position is restored from the SimTraffic error-log registry key.
        simErrorMemoWnd.RestoreWindow(GrapHelpUnitUnit.REGKEY_SIMTRAF_ERROR_LOG);
    }

    public void CheckforUpdates1Click(object? Sender, RoutedEventArgs e)
    {
        AppRegAPI.CheckForUpdates(1);
        FIsSupportValid = CommonLicensingUnit.GetIsSupportValid();
        miSupport.IsEnabled = IsSupportValid;
        dxbCheckUpdates.IsEnabled = IsSupportValid;
    }

    public void CIOptions1Click(object? Sender, RoutedEventArgs e)
    {
        SimSchedulerModel.gScheduler.StopScheduler();
        TCIOptions tCIOptions = new TCIOptions
        {
            Owner = this
        };
        tCIOptions.Show(FrameSNet());
    }

    public void RunComboChange(object? Sender, RoutedEventArgs e)
    {
        try
        {
            // Returns early before the window is loaded, or while bIsRunComboLoading is set, so
            // the combo being filled does not start loading a run.
            if (!IsLoaded || bIsRunComboLoading)
            {
                return;
            }
            if (dxbComboUp.EditValue == null)
            {
                // With no selection the first run is chosen; an empty list leaves nothing to open.
                if (((ComboBoxEditSettings)dxbComboUp.EditSettings).Items.Count > 0)
                {
                    dxbComboUp.EditValue = ((ComboBoxEditSettings)dxbComboUp.EditSettings).Items[0];
                }
                else
                {
                    return;
                }
            }

            // Without a project file name, no scenario or history file name can be built.
            if (FrameSNet().project.FileName == string.Empty)
            {
                return;
            }
            string mScenarioName = SimSchedulerModel.gScheduler.mHistoryManager.MakeScenarioFileName(FrameSNet().project.FileName);
            int mRunNumber = 0;
            // Empty text means run 0; otherwise the text is converted, so "3" opens
            // MakeHistoryFileName(scenario, 3).
            if (dxbComboUp.EditValue.ToString() == string.Empty)
            {
                mRunNumber = 0;
            }
            else
            {
                mRunNumber = Convert.ToInt32(dxbComboUp.EditValue);
            }
            string fileName = SimSchedulerModel.gScheduler.mHistoryManager.MakeHistoryFileName(mScenarioName, mRunNumber);
            // Scheduling and any trajectory recording are stopped before the history file is
            // opened for reading.
            SimSchedulerModel.gScheduler.StopScheduler();
            SimSchedulerModel.gScheduler.CloseTrajectoryRecording();
            SimSchedulerModel.gScheduler.mHistoryManager.OpenHistoryFile(SIM_FileMode.SIM_READ_FILE, fileName);
            // A history file without statistics makes the network seed again, and the sim file is
            // then copied.
            if (!SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState.Contains(sHistStateEnum.HIST_STATS))
            {
                SimSchedulerModel.gScheduler.SeedNetwork();
                CopySimFile();
            }
            if (!SimSchedulerModel.gScheduler.IsSeedingOrRecording())
            {
                // When not seeding or recording, playback restarts from absolute time 0.
                SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE, 0);
                _playbackPanel.PlayClick();
            }
        }
        catch (SimHistoryLoadException ex)
        {
            // Only history-load failures are handled here; other exceptions reach the caller.
            SimMainHelper.ProcessHistoryException(ex);
        }
    }

    public void Contents1Click(object? Sender, RoutedEventArgs e)
    {
        Process.Start(CommonConstants.USER_GUIDE_URL);
    }

    public void ContinuousPlay1Click(object? Sender, RoutedEventArgs e)
    {
        mContinuousPlay = !mContinuousPlay;
        // The handler is removed while EditValue is set, so the assignment cannot raise this
        // handler again and flip the flag back.
        miContinuousPlay.EditValueChanged -= ContinuousPlay1Click;
        miContinuousPlay.EditValue = mContinuousPlay;
        miContinuousPlay.EditValueChanged += ContinuousPlay1Click;
        using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIONS6);
        // If the registry key cannot be created or opened, the toggle stays in memory but is not
        // saved.
        if (registryKey == null)
        {
            return;
        }
        registryKey.SetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_CONTINUOUS_PLAY, mContinuousPlay ? "1" : "0");
    }

    public void Create3DGraphicsFile1Click(object? Sender, RoutedEventArgs e)
    {
        mRecord3dMenuIsOn = !mRecord3dMenuIsOn;
        SetCreate3DGraphicsFile();
    }

    public void CreateReport1Click(object? Sender, EventArgs e)
    {
        // Goes on only when the demo-license check returns false.
        if (!CommonLicensingUnit.NotAllowedForDemoMessage())
        {
            _log.Info("SimTraffic - Create Reports");
            if (CanPrintReport())
            {
                // Playback speed is set to 5 before the report setup dialog opens.
                _playbackPanel.SetSpeed(5);
                TfrmSimReportSetup tfrmSimReportSetup = new TfrmSimReportSetup
                {
                    Owner = this
                };
                tfrmSimReportSetup.Show(0, FrameSNet());
            }
        }
    }

    public void dxbRecordVideoClick(object? Sender, RoutedEventArgs e)
    {
        try
        {
            DoShowRecordVideoState(true);
        }
        catch (Exception exception)
        {
            // Any failure is logged and the record button is unchecked again.
            _log.Error(exception.Message);
            dxbRecordVideo.IsChecked = false;
        }
    }

    public void EraseBtnClick(object? Sender, RoutedEventArgs e)
    {
        if (!CommonLicensingUnit.NoRecordingForDemoMessage())
        {
            SimSchedulerModel.gScheduler.StopScheduler();
            // After the history file is closed (with true), the run combo is filled again to
            // reflect it.
            SimSchedulerModel.gScheduler.CloseHistoryFile(true);
            FillRunCombo();
        }
    }

    public void Exit1Click(object? Sender, EventArgs e)
    {
        // The backstage view is closed before the window closes.
        SimTrafficRibbonBackstageView.IsOpen = false;
        Close();
    }

    public void FormActivate(object? Sender)
    {
        MapPanel1.SetLineStat(eLineStat.lsReady, SimMainHelper.zeroPt);
    }

    public void FormClose(object? Sender, CancelEventArgs e)
    {
        _appIdleTaskCancellationToken.Cancel();
        // Busy-waits while pumping dispatcher events, so the idle task is no longer running when
        // the scheduler and history managers it uses are closed and disposed below.
        while (_appIdleTask.Status == TaskStatus.Running)
        {
            Application.Current.DoEvents();
        }
        ClearList();
        // Both the 2D and 3D history managers are closed, then trajectory recording.
        SimSchedulerModel.gScheduler.mHistoryManager.CloseHistoryFile();
        SimSchedulerModel.gScheduler.m3DHistoryManager.CloseHistoryFile();
        SimSchedulerModel.gScheduler.CloseTrajectoryRecording();
        mSchedulerScene = null;
        mTerrainScene = null;
        // Window position and current file are saved only when the light-license check, called
        // with false, returns false.
        if (!CommonLicensingUnit.NotAllowedForLightMessage(false))
        {
            this.SaveWindowPosition(GrapHelpUnitUnit.REGKEY_SIMTRAF60);
            using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_ST6);
            if (registryKey != null)
            {
                // FrameSNet() is read here, before FrameProject is released and the scheduler
                // disposed below.
                registryKey.SetValue(GrapHelpUnitUnit.REGKEY_FILES_CURRENT, FrameSNet().project.FileName);
            }
        }
        if (SimMainFrmUnit.VR != null)
        {
            SimMainFrmUnit.VR = null;
        }
        if (FrameProject != null)
        {
            DelphiFunctions.FreeAndNil(ref FrameProject);
        }
        if (SimSchedulerModel.gScheduler != null)
        {
            SimSchedulerModel.gScheduler.Dispose();
        }

        ErrorWindowReference.ErrorActivityLogWindow?.CloseError();
        if (glyStop != null)
        {
            glyStop = null;
        }
        if (glyPlay != null)
        {
            glyPlay = null;
        }
        if (glyRPlay != null)
        {
            glyRPlay = null;
        }
        if (glyRecPlay != null)
        {
            glyRecPlay = null;
        }
        if (mUnusedSimtrafficFrameCanvas != null)
        {
            mUnusedSimtrafficFrameCanvas = null;
        }
        if (SimOptModel.DmSimOptModel != null)
        {
            SimOptModel.DmSimOptModel = null;
        }
        // Detaches the idle handler from the current dispatcher's DispatcherInactive hook, so it
        // no longer runs after close.
        Dispatcher.CurrentDispatcher.Hooks.DispatcherInactive -= AppIdleEvent;
        Timer2.Stop();
        FTmpBingAnchorPoint.Clear();
        CommonInterfacesInit.MainView = null;
        // The ribbon layout is written as SimTrafficRibbon.xml in the common documents folder.
        dxRibbonMain.SaveLayout(SynchroStudio.Common.SupportClasses.CommonFolders.SynchroCommonDocumentsFolder() + "SimTrafficRibbon.xml");
    }
}
