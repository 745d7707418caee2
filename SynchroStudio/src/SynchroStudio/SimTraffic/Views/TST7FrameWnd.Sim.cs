// Members of SimTraffic's window that its six pieces call and none of them holds: opening a file, the recent files
// of the backstage, the map layers (background, static MOE graphics, vehicles), the vehicle information list, 3D
// and video recording switches, help.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Models;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;

namespace SynchroStudio.SimTraffic.Views
{
    public partial class TST7FrameWnd
    {
        // Opens a network file (and scenario) in the window; aPlaying tells whether the history plays on.
        public void OpenFile(string aFileName, bool aQuickReplace, ref bool aPlaying, string aFileNetworkID)
        {
            var open = new FileOpenContext { owner = this, fileName = aFileName ?? string.Empty, bQuickReplace = aQuickReplace };
            EnterWaitState();
            try
            {
                open.DoOpenFile(open.fileName, aQuickReplace, ref aPlaying, aFileNetworkID ?? string.Empty);
            }
            finally
            {
                // The wait state always ends. UpdateCaption runs only when opening did not throw.
                ExitWaitState();
            }
            UpdateCaption();
        }

        // The backstage's Browse: a Synchro file chosen in a folder (the recent folder clicked, else the open file's).
        public void OpenNetworkFile(object Sender, string aFolder)
        {
            string current = FrameSNet()?.project.FileName ?? string.Empty;
            // The folder is the one clicked, else the open file's folder, else the sample files
            // folder.
            OpenDialog1.InitialDirectory = aFolder != string.Empty ? aFolder
                : current != string.Empty ? Path.GetDirectoryName(current) : CommonFolders.SampleFilesFolder();
            if (!OpenDialog1.ShowDialog(this).GetValueOrDefault())
            {
                return;
            }

            _log.Info("SimTraffic - Open File: " + OpenDialog1.FileName);
            // The playing state goes through OpenFile and back to the playback panel.
            bool isPlaying = _playbackPanel.IsPlaying;
            OpenFile(OpenDialog1.FileName, false, ref isPlaying, string.Empty);
            _playbackPanel.IsPlaying = isPlaying;
            SimTrafficRibbonBackstageView.IsOpen = false;
        }

        // The backstage's recent documents, paths and current folder.
        private TFileListController DoCreateRecentDocumentsController()
        {
            bvgcRecentDocuments.Tag = 0;
            bvgcRecentPaths.Tag = 0;
            bvgcCurrentFolder.Tag = 0;
            var glyphs = new ItemsControl();
            glyphs.Items.Add(new DrawingImage());
            return new TdxRibbonRecentDocumentsController(bvgcRecentDocuments, bvgcRecentPaths, bvgcCurrentFolder,
                bvgcSampleFiles, glyphs);
        }

        // The recent files SimTraffic keeps (its "Files60" section, newest last read, so added first).
        public void UpdateFileMenu(TFileListController aController)
        {
            List<string> files = ReadRecentFiles();
            // Slot 1 holds the newest file, so files are added oldest first and the newest is
            // added last.
            for (int i = files.Count - 1; i >= 0; i--)
            {
                aController.Add(files[i]);
            }
        }

        // A file opened goes to the top of the recent files.
        public void WriteRecentFiles(string OpenFileName)
        {
            if (string.IsNullOrEmpty(OpenFileName))
            {
                return;
            }

            List<string> files = ReadRecentFiles();
            // A path already listed, in any letter case, moves to the top instead of being listed
            // twice.
            files.RemoveAll(f => string.Equals(f, OpenFileName, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, OpenFileName);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_ST6))
            {
                // The list never shrinks between reading and writing, so every slot read before is
                // overwritten. When it already held MAX_RECENT_FILES_SAVED entries and the file is
                // new, the oldest falls off.
                for (int i = 1; i <= CommonConstants.MAX_RECENT_FILES_SAVED && i <= files.Count; i++)
                {
                    key?.SetValue(GrapHelpUnitUnit.REGKEY_FILES_RECENT + GrapHelpUnitUnit.dStr(i), files[i - 1]);
                }
            }
            FRecentDocumentsController?.Add(OpenFileName);
        }

        private static List<string> ReadRecentFiles()
        {
            var files = new List<string>();
            // CreateSubKey creates the keys when they are missing, even for a read.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_ST6))
            {
                for (int i = 1; i <= CommonConstants.MAX_RECENT_FILES_SAVED; i++)
                {
                    string file = Convert.ToString(key?.GetValue(GrapHelpUnitUnit.REGKEY_FILES_RECENT + GrapHelpUnitUnit.dStr(i), string.Empty));
                    // Empty slots are skipped, so gaps in the registry close up in the list.
                    if (file != string.Empty)
                    {
                        files.Add(file);
                    }
                }
            }
            return files;
        }

        // The network's SimTraffic settings (the .sim file beside the network file) copied for the scenario's history
        // ("<file>-<scenario>.sim"), so that a history is played back with the settings it was recorded with.
        public void CopySimFile()
        {
            string fileName = FrameSNet()?.project.FileName ?? string.Empty;
            if (fileName == string.Empty)
            {
                return;
            }

            // The copy is named from the history's scenario file name plus ".sim".
            string copyName = SimSchedulerModel.gScheduler.mHistoryManager.MakeScenarioFileName(fileName) + ".sim";
            using (ISimSettings settings = ((CoreProject)FrameProject).CreateNetIniFileObject())
            using (var copy = new IniSimSettings(copyName))
            {
                (settings as IniSimSettings)?.CopyTo(copy);
            }
        }

        // The static background: the scheduler's network scene and the static MOE graphics over it.
        public void FillBack()
        {
            if (bDisablePaint || FrameSNet() == null)
            {
                return;
            }

            var wi = new WorldInfo();
            MapPanel1.SetWorldInfoToScreen(ref wi);
            Direct2DImage canvas = wi.mWorldOutputHandle.canvas;
            // The clear is transparent while a Bing map is used, so the live map shows through the
            // background.
            canvas.D2dContext.Clear(new RawColor4(1f, 1f, 1f, mIsUsingBing ? 0f : 1f));
            mSchedulerScene?.PaintScene(wi, canvas, 13, Colors.Transparent);
            mTerrainScene?.PaintScene(wi, canvas, 13, Colors.Transparent);
            // Drawing is finished before the snapshot and begun again after it, so the canvas
            // stays ready for the next paint. The frozen copy is what the image shows.
            canvas.FinishDraw();
            mMapBackgroundImage.Source = (BitmapSource)canvas.CanvasImage.GetAsFrozen();
            canvas.BeginDraw();
        }

        // The window's picture: the background and the vehicles drawn last.
        public void PaintMap()
        {
            if (bDisablePaint)
            {
                return;
            }

            PicSource.Source = mVehiclesScene;
            PicSource.Width = MapPanel1.Width;
            PicSource.Height = MapPanel1.Height;
        }

        // The vehicles at the play time (interpolated intrp % of the way to the next tick).
        public void PaintDynamic(int intrp, bool clearDisplay)
        {
            _canvas?.PaintDynamic(intrp, clearDisplay);
        }

        // No static MOE graphics: the plain map again.
        public void clearMapDisplay()
        {
            mapDisplay = eMapDisplay.mdNormal;
            // -1: no static MOE graphic is chosen.
            ivDisplay = -1;
            mTerrainScene = null;
            FillBack();
            PaintMap();
        }

        // The vehicle and signal information boxes (TInfoBoxRow) listed beside the map.
        public void removeListItem(int i)
        {
            // i must be a valid index; RemoveAt throws otherwise.
            ListBox1.Items.RemoveAt(i);
            if (ListBox1.Items.Count == 0)
            {
                gl_Info = null;
                ListBox1.Visibility = Visibility.Collapsed;
            }
            // The layout is refitted, since an empty list is collapsed.
            FormResize(this, rootPanel.RenderSize);
        }

        public void ClearList()
        {
            ListBox1.Items.Clear();
            gl_Info = null;
            ListBox1.Visibility = Visibility.Collapsed;
        }

        // The boxes show the play time's state: drawn again.
        public void Updatelist()
        {
            foreach (object row in ListBox1.Items)
            {
                ((TInfoBoxRow)row).InvalidateVisual();
            }
        }

        // Create 3D Graphics File: the scheduler writes the .s3d history while recording; the switch is kept.
        public void SetCreate3DGraphicsFile()
        {
            SimSchedulerModel.gScheduler.mToRecord3d = mRecord3dMenuIsOn;
            if (mRecord3dMenuIsOn)
            {
                SimSchedulerModel.gScheduler.SeedReason(new SetOf<sSeedReasonsEnum> { sSeedReasonsEnum.sr3dSeedDirty });
            }
            // The handler is detached while the value is set, so setting it does not re-enter the
            // button's click.
            dxbCreate3DFile.EditValueChanged -= mRecord3DSpeedButtonClick;
            dxbCreate3DFile.EditValue = mRecord3dMenuIsOn;
            dxbCreate3DFile.EditValueChanged += mRecord3DSpeedButtonClick;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIONS6))
            {
                // The switch is kept as the string "1" or "0".
                key?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_RECORD3D, mRecord3dMenuIsOn ? "1" : "0");
            }
        }

        // Record Video: the recorder (its settings from Video Settings) captures the window until Stop Video.
        public void DoShowRecordVideoState(bool aRecord)
        {
            if (aRecord)
            {
                if (FrameSNet() == null || FrameSNet().project.FileName == string.Empty)
                {
                    MessageBox.Show("Please open a valid Synchro file.");
                    dxbRecordVideo.IsChecked = false;
                    return;
                }
                // The Video Settings dialog is shown only when no compression is chosen. If it is
                // still none afterwards, the dialog was left without one and recording is not
                // started.
                if (SimMainFrmUnit.VR.CompressionInfo == null)
                {
                    SimMainFrmUnit.VR.ShowDialog();
                }
                if (SimMainFrmUnit.VR.CompressionInfo == null)
                {
                    dxbRecordVideo.IsChecked = false;
                    return;
                }
                SimMainFrmUnit.VR.Start(this, VisualTreeHelper.GetDpi(this));
            }
            else
            {
                SimMainFrmUnit.VR.Stop();
            }

            // The buttons follow the recorder's actual state, for example when Start did not begin
            // recording.
            dxbRecordVideo.IsChecked = SimMainFrmUnit.VR.IsRecording;
            dxbStopVideo.IsChecked = !SimMainFrmUnit.VR.IsRecording;
            SetStatus(SimMainFrmUnit.VR.IsRecording ? "Recording video: " + SimMainFrmUnit.VR.FileName : string.Empty, 0);
        }

        // Reports can be written once the recorded intervals hold data.
        public bool CanPrintReport()
        {
            // While seeding or recording, only the status line says why. A missing data check
            // after that gets a message box.
            if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
            {
                SetStatus("Reports available after recording", 0);
                return false;
            }
            if (!SimSchedulerModel.gScheduler.DataAvailable())
            {
                MessageBox.Show("To create reports, MOE data for all intervals must be recorded. Click Record first.",
                    SimNetworksModel.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }
            return true;
        }

        // Help: the user guide (the topic ids of the old help file have no pages of their own).
        public void AppHelp(int aCommand, int aData, ref bool aCallHelp)
        {
            // aCallHelp is set to false because help is opened here.
            aCallHelp = false;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(CommonConstants.USER_GUIDE_URL) { UseShellExecute = true });
        }
    }
}
