/*
 * Part of the SimTraffic main window that keeps its UI in step with the active project network. It
 * sets the caption, fills the scenario dropdown and the run-number combo, and forwards playback
 * time, speed and status to the playback panel and status label. It also repaints the map from
 * static and vehicle scenes and switches the wait cursor. Most public members wrap their work in
 * Dispatcher.Invoke, so the simulation scheduler can call them from other threads. Network access
 * always goes through FrameProject's ActiveNetwork, so those members need a loaded project.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Xpf.Editors.Settings;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.SimTraffic.ViewModels;
using SynchroStudioCore.Common;
using SynchroStudioCore;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using BaseClass = SynchroStudioCore.Models.V12.Core.BaseClass;
using Size = System.Windows.Size;
using Application = System.Windows.Application;
using Color = System.Drawing.Color;
using Brush = System.Drawing.Brush;
using Point = System.Drawing.Point;
using MessageBox = System.Windows.MessageBox;
using RadioButton = System.Windows.Controls.RadioButton;
using Label = System.Windows.Controls.Label;
using eMapDisplay = SynchroStudioCore.Common.SupportClasses.eMapDisplay;
using Network = SynchroStudioCore.Models.V12.Core.CoreNetwork;
using System.Windows.Input;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using SynchroStudio.SimTraffic.Interfaces;

namespace SynchroStudio.SimTraffic.Views
{
    /// <summary>
    /// Interaction logic for SimMainFrm.xaml
    /// </summary>
    public partial class TST7FrameWnd: DevExpress.Xpf.Core.ThemedWindow, ISimMainSubView
    {
        private void UpdateCaption()
        {
            string FileTitle = string.Empty;
            int MaxTitleLen = 0;
            // The caption carries the file name only when the project has one, and that name is
            // also recorded in the recent-files list on every caption update. For a 130-character
            // path, Remove(9, 30) keeps the first 9 and last 91 characters, and inserting "..."
            // gives 103 characters.
            if (FrameSNet().project.FileName != string.Empty)
            {
                MaxTitleLen = 100;
                FileTitle = FrameSNet().project.FileName;
                if (FileTitle.Length > MaxTitleLen)
                {
                    FileTitle = FileTitle.Remove(9, FileTitle.Length - MaxTitleLen);
                    FileTitle = FileTitle.Insert(9, "...");
                }

                // The "Sample" label needs both the sample application mode and a project flagged
                // as a SimTraffic sample file.
                if (LicensingUnit.gAppMode == eAppMode.Sample &&
                    FrameCNet().project.mSampleFileFlag == NetworkUnitUnit.SIM_SAMPLE_FILE_FLAG)
                {
                    Title = $"{SimNetworksModel.AppTitle} Sample - {FileTitle}";
                }
                else
                {
                    Title = $"{SimNetworksModel.AppTitle} - {FileTitle}";
                }

                WriteRecentFiles(FrameSNet().project.FileName);
            }
            else
            {
                Title = SimNetworksModel.AppTitle;
            }
        }

        private Network FrameCNet()
        {
            return ((SimProject)FrameProject).ActiveNetwork;
        }

        void UpdateScenarioDropdown()
        {
            if (FrameProject != null)
            {
                // Scenario names are sorted before they replace the combo items, so the dropdown
                // is alphabetical whatever order the network returns them in.
                Scenarios = ScenarioDropDownHelper.UpdateScenarioDropdown(FrameCNet()).ToArray();
                Array.Sort(Scenarios);
                if (Scenarios != null && Scenarios.Any())
                {
                    if (SimScenarioCombo.Items.Count > 0)
                    {
                        SimScenarioCombo.Items.Clear();
                    }

                    SimScenarioCombo.Items.AddRange(Scenarios);
                }

                // The edit value is set to the active scenario's name even when the list was not
                // refilled; the change handler below ignores a name that is already active.
                simscenarioComboBox.EditValue = FrameCNet().project.ActiveNetwork.networkScenario.ScenarioName;
            }
        }

        /// <summary>
        /// Returns null when no project is loaded; otherwise the active network is cast to
        /// SimNetwork.
        /// </summary>
        public SimNetwork FrameSNet()
        {
            if (GetNetwork() != null) return (SimNetwork) GetNetwork();

            return null;
        }

        public BaseClass GetNetwork()
        {
            if (FrameProject != null)
            {
                return ((SimProject) FrameProject).ActiveNetwork;
            }

            return null;
        }

        public int FrameScaleFactor()
        {
            return mFrameScaleFactor;
        }

        public int GetCurrentD()
        {
            return 0;
        }

        public string GetNetworkFileName()
        {
            var networkName = string.Empty;
            var realExt = string.Empty;
            var shortName = string.Empty;
            return shortName.SafeSubstring(0, shortName.Length - realExt.Length);
        }

        public string GetNetworkFilePath()
        {
            var networkName = string.Empty;
            return Path.GetDirectoryName(FrameSNet().project.FileName);
        }

        /// <summary>
        /// Reports whether any info-box row refers to the given object. Returns false without
        /// checking while the list box is hidden. With bDel set, the first matching row is removed
        /// and the method returns at once; otherwise every row is scanned.
        /// </summary>
        public bool IsChild(eObType ot, int id, bool bDel)
        {
            var isChild = false;


            if (!ListBox1.IsVisible) return isChild;

            for (var i = 0; i <= ListBox1.Items.Count - 1; i++)
            {
                if (((TInfoBoxRow) ListBox1.Items[i]).IsChild(ot, id))
                {
                    isChild = true;
                    if (bDel)
                    {
                        removeListItem(i);
                        return isChild;
                    }
                }
            }

            return isChild;
        }


        public double VideoRecordSpeed()
        {
            // The selected index of the recorder's speed combo is used directly as a position in
            // the play-speed table, so a selection must exist.
            return SimConstants.SIM_VIDEO_PLAY_SPEED[SimMainFrmUnit.ST7FrameWnd.mVideoRecorderSettings.VideoSpeedComboBox.SelectedIndex];
        }

        public TInfoBoxRow gl_Info { get; set; }

        /// <summary>
        /// Remembers the row in gl_Info, then adds and selects it and shows the list box if it was
        /// hidden. It re-runs the layout with the root panel's current size so the newly visible
        /// list gets space, then focuses it.
        /// </summary>
        public void AddInfoLine(TInfoBoxRow frm)
        {
            gl_Info = frm;
            var iIdx = ListBox1.Items.Add(frm);
            ListBox1.SelectedIndex = iIdx;

            if (!ListBox1.IsVisible)
            {
                ListBox1.Visibility = Visibility.Visible;
            }

            FormResize(this, rootPanel.RenderSize);
            ListBox1.Focus();
        }

        public void ClearStatus()
        {
            // Invoke at Send priority blocks the calling thread until the label is cleared, so
            // status changes land in call order.
            Dispatcher.Invoke(() => { return lblRecordingStatus.Content = string.Empty; },
                DispatcherPriority.Send);
        }


        public void DisplayPlayTime(int tCur)
        {
            // The time is stored in dispTime on the UI thread as well as being shown, so the
            // stored value matches what the panel displays.
            Dispatcher.Invoke(() =>
            {
                dispTime = tCur;
                _playbackPanel.DisplayPlayTime(tCur);
            });
        }

        public void SetPauseComboIndex()
        {
            Dispatcher.Invoke(() => { _playbackPanel.SetPauseComboIndex(); });
        }

        public void DisplaySpeed()
        {
            Dispatcher.Invoke(() => { _playbackPanel.DisplaySpeed(); });
        }

        public TMultiRunFileList HMFileListDialog()
        {
            // The dialog is owned by the main frame and starts with an empty file list; the caller
            // fills and shows it.
            var hmdlg = new TMultiRunFileList {Owner = SimMainFrmUnit.ST7FrameWnd};
            hmdlg.MultiRunsFileListBox.Items.Clear();
            return hmdlg;
        }

        public void doMapDisplay()
        {
            Dispatcher.Invoke(() =>
            {
                // The scheduler is stopped before the static scene is rebuilt. The pending display
                // mode and pending iv value are committed first, so DrawStatics draws with the
                // newly chosen settings into a fresh Scene.
                SimSchedulerModel.gScheduler.StopScheduler();

                mapDisplay = mdPending;
                ivDisplay = ivPending;

                mTerrainScene = null;
                mTerrainScene = new Scene();

                NetManagerHelper.gNetManager.DrawStatics(mTerrainScene, mapDisplay, ivDisplay, false);
                PaintMap();
            });
        }

        /// <summary>
        /// Collects history runs as name/path pairs from files named base + RUN_KEY + run + ".hst",
        /// where base comes from the scenario file name. A file "&lt;base&gt;&lt;RUN_KEY&gt;12.hst"
        /// loses its extension and the first iBaseLen + RUN_KEY.Length characters, leaving "12".
        /// </summary>
        public void GetAvailableRunFiles(ref SynchroStudioCore.Common.SupportClasses.TStrings runFiles)
        {
            var namePart = string.Empty;
            string shortName;
            int iBaseLen;

            var fileName = SimSchedulerModel.gScheduler.mHistoryManager.MakeScenarioFileName(
                Path.ChangeExtension(FrameSNet().project.FileName, string.Empty));
            // An empty scenario name means there is nothing to search, so runFiles is left
            // unchanged.
            if (fileName == string.Empty) return;

            iBaseLen = Path.GetFileName(fileName).Length;
            var (path, dot) = FileOperationsUnit.SplitPath(fileName + SimConstants.RUN_KEY + "*.hst");
            try
            {
                foreach (var hstfile in Directory.EnumerateFiles(path, dot))
                {
                    shortName = DelphiFunctions.ChangeFileExt(Path.GetFileName(hstfile), string.Empty);
                    namePart = shortName.Remove(0, iBaseLen + SimConstants.RUN_KEY.Length);
                    // A file named exactly base + RUN_KEY leaves an empty remainder and is
                    // skipped.
                    if (namePart != string.Empty)
                    {
                        try
                        {
                            // A backslash is appended to the directory only when it does not
                            // already end in one. A failure here skips just this file.
                            runFiles.AddPair(namePart, (Path.GetDirectoryName(fileName)[Path.GetDirectoryName(fileName).Length - 1] == '\\' ? Path.GetDirectoryName(fileName) : Path.GetDirectoryName(fileName) + "\\") + Path.GetFileName(hstfile));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the run combo with a leading blank entry followed by the run numbers.
        /// bIsRunComboLoading stays true while the items change and is reset on both exit paths.
        /// </summary>
        public void FillRunCombo()
        {
            Dispatcher.Invoke(() =>
            {
                var runnums = new int[0];
                bIsRunComboLoading = true;
                dxbComboUpSettings.Items.Clear();
                dxbComboUpSettings.Items.Add("");

                if (SimSchedulerModel.gScheduler.mHistoryManager.MakeScenarioFileName(
                        Path.ChangeExtension(FrameSNet().project.FileName, string.Empty)) == string.Empty)
                {
                    bIsRunComboLoading = false;
                    return;
                }

                SynchroStudioCore.Common.SupportClasses.TStrings runFiles = new SynchroStudioCore.Common.SupportClasses.TStringList();
                GetAvailableRunFiles(ref runFiles);

                for (var i = 0; i <= runFiles.Count - 1; i++)
                {
                    Array.Resize(ref runnums, runnums.Length + 1);
                    // Each run name is converted with Convert.ToInt32, so every name must be
                    // numeric.
                    runnums[runnums.Length - 1] = Convert.ToInt32(runFiles.Names[i]);
                }

                // The sort is numeric, so runs "10", "2" and "1" are listed as 1, 2, 10 rather
                // than in text order.
                Array.Sort(runnums);
                for (var i = 0; i <= runnums.Length - 1; i++)
                {
                    dxbComboUpSettings.Items.Add(Convert.ToString(runnums[i]));
                }

                runFiles = null;

                // After the list is rebuilt, the selection is set to the history manager's current
                // run number.
                dxbComboUp.EditValue = SimSchedulerModel.gScheduler.mHistoryManager.GetRunNumber("");
                bIsRunComboLoading = false;
            });
        }

        public void SaveAs1Click(object Sender)
        {
        }

        public void SetStatus(string cap, int col)
        {
            Dispatcher.Invoke(() => { return lblRecordingStatus.Content = cap; }, DispatcherPriority.Send);
        }

        public void StopSimView()
        {
            Dispatcher.Invoke(() =>
            {
                var svHwnd = default(IntPtr);
                // When a window is found, the message is sent with SendMessage, which waits until
                // that window has handled it. No window means nothing is sent.
                svHwnd = SimMainHelper.FindWindowEx("SimView");
                if (svHwnd != IntPtr.Zero)
                {
                    DesktopExternal.SendMessage(svHwnd, DesktopExternal.WM_USER + 100, IntPtr.Zero, IntPtr.Zero);
                }
            });
        }

        public void UpdateChildren()
        {
            Updatelist();
        }


        public void UpdatePaintMap(BitmapSource veh_scene, bool clearDisplay)
        {
            // The display is cleared first only when the caller asks for it and the map is not in
            // normal mode. The new vehicle bitmap then replaces the old one before repainting.
            if (clearDisplay && mapDisplay != eMapDisplay.mdNormal) clearMapDisplay();

            mVehiclesScene = veh_scene;
            PaintMap();
        }

        public void ZoomToInt(int i)
        {
            var pt = default(SynchroStudioCore.Common.SupportClasses.PointInfo);
            // The node's coordinates are multiplied by 10 before centering; a node at (120, -45)
            // centers on (1200, -450).
            pt.x = FrameSNet().NetNode(i).mCNodePoint.x * 10;
            pt.y = FrameSNet().NetNode(i).mCNodePoint.y * 10;
            MapPanel1.ZoomCenter(pt);
        }

        public Window GetForm()
        {
            return this;
        }


        public void ResetHistoryForScenario()
        {
            // The run combo is refilled for the new scenario before the scheduler rebuilds its
            // network.
            FillRunCombo();
            SimSchedulerModel.gScheduler.MakeNetwork();
        }

        public void SetActiveNetwork(Guid aScenarioID)
        {
            var isPlaying = _playbackPanel.IsPlaying;
            // Switching scenario reopens the project file with the scenario ID in braces format
            // ("B"). The playing flag is passed by reference so OpenFile can change it, and the
            // result is written back to the panel.
            OpenFile(((CoreProject) FrameProject).FileName, false, ref isPlaying,
                $"{aScenarioID:B}");
            _playbackPanel.IsPlaying = isPlaying;
        }

        public SynchroPoint GetScreenPoint10()
        {
            return new SynchroPoint {X = ptScreen10.x, Y = ptScreen10.y};;
        }

        public int GetScaleFactor()
        {
            return FrameScaleFactor();
        }


        public INetManager NetManager()
        {
            return SimSchedulerModel.gScheduler;
        }

        public IBingInteraction BingInteraction()
        {
            return BingInteractionFrmUnit.frmBing;
        }

        private void MapPanel1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var source = new BitmapImage();
            // The background image is resized to the panel and given an empty bitmap. Background
            // and map are redrawn only when a network is loaded.
            mMapBackgroundImage.Width = MapPanel1.Width;
            mMapBackgroundImage.Height = MapPanel1.Height;
            mMapBackgroundImage.Source = source;
            if (FrameSNet() != null)
            {
                FillBack();
                PaintMap();
                
                // The dropdown refresh is queued rather than run inline, so it happens after the
                // current size-change handling.
                Dispatcher.InvokeAsync(UpdateScenarioDropdown);
            }
        }

        private void ScenarioComboBox_OnEditValueChanged(object sender, RoutedEventArgs e)
        {
            if (CommonInterfacesInit.MainView != null)
            {
                var currentProject = SynchroDesktopSession.ProjectModel.CurrentProject;
                // The scenario is looked up by the name now shown in the combo. A name with no
                // match gives null, and nothing happens.
                var activeNet = FrameSNet().project.NetworkScenarios.FirstOrDefault(x => x.networkScenario.ScenarioName == (string)((DevExpress.Xpf.Bars.BarEditItem)e.OriginalSource).EditValue);

                // Picking the already active scenario does nothing. This also covers the refresh
                // in UpdateScenarioDropdown, which sets the combo to the current name.
                if (activeNet != null && activeNet != currentProject.ActiveNetwork)
                {
                    CommonInterfacesInit.MainView.SetActiveNetwork(activeNet.NetworkID);
                }
            }
        }

        public SimTrafficValidationProcessor GetErrorCheck(string title)
        {
            return SimErrorMemoWnd.InitErrorCheckWindow(this, title, "", true).ErrorCheck;
        }

        public void EnterWaitState()
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    // The previous cursor is saved only on the first entry and never as Wait.
                    // Nested calls therefore keep the original cursor.
                    if (_savedCursor == null && System.Windows.Input.Mouse.OverrideCursor != Cursors.Wait)
                        _savedCursor = System.Windows.Input.Mouse.OverrideCursor;
                    
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                }, DispatcherPriority.Send);
        }

        public void ExitWaitState()
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    // One exit restores the saved cursor and clears it, however many times the
                    // wait state was entered.
                    System.Windows.Input.Mouse.OverrideCursor = _savedCursor;
                    
                    _savedCursor = null;
                }, DispatcherPriority.Send);
        }
        
        /// <summary>
        /// Before the network is cleared, it flushes the history file if the scheduler runs this
        /// network. If this is the desktop's current network and it has a file name, the view and
        /// network zoom state is saved to the network's ini file. The licensing check gates only
        /// this saving and flushing.
        /// </summary>
        private void ClearNet(SimNetwork net)
        {
            ISimSettings v_ini = null;

            if (!CommonLicensingUnit.NotAllowedForVersionMessage(false))
            {
                if (SimSchedulerModel.gScheduler != null && SimSchedulerModel.gScheduler.GetNet() == net)
                    SimSchedulerModel.gScheduler.mHistoryManager.FlushFile();

                if (CommonInterfacesInit.MainView != null && net == SynchroDesktopSession.ProjectModel.CurrentNet &&
                    net.project.FileName != string.Empty)
                {
                    v_ini = null;
                    try
                    {
                        v_ini = net.project.CreateNetIniFileObject();
                        if (CommonInterfacesInit.MainView != null && CommonInterfacesInit.MainView is ISimMainView)
                        {
                            // X, Y and SCALE hold the view's ×10 screen point and scale factor;
                            // X0, Y0 and SCALE0 hold the network's own screen point and
                            // feet-per-4-points value.
                            v_ini.WriteInteger("ST Zoom", "X",
                                ((ISimMainView) CommonInterfacesInit.MainView).GetScreenPoint10().X);
                            v_ini.WriteInteger("ST Zoom", "Y",
                                ((ISimMainView) CommonInterfacesInit.MainView).GetScreenPoint10().Y);
                            v_ini.WriteInteger("ST Zoom", "SCALE",
                                ((ISimMainView) CommonInterfacesInit.MainView).GetScaleFactor());
                            v_ini.WriteInteger("ST Zoom", "X0", net.mNetworkScreenPoint.x);
                            v_ini.WriteInteger("ST Zoom", "Y0", net.mNetworkScreenPoint.y);
                            v_ini.WriteInteger("ST Zoom", "SCALE0", net.mFeetPer4Points);
                        }
                    }
                    catch (Exception e)
                    {
                        // A write failure is reported through the common exception path at error
                        // level, naming "SynNetwork.clear" as its source.
                        CommonExceptions.PrepareAndRaiseException(
                            SynchroDesktopSession.ProjectModel, e.Message, 
                            "SynNetwork.clear", TExceptionLevel.elError, "Main");
                    }

                    (v_ini as IDisposable)?.Dispose();
                }
            }

            // The network is cleared in every case, whatever the licensing check returned.
            net.clear();
        }
    }
}
