/*
 * Lets the user pick a video file, compressor and frame rate, stores those choices under the
 * current user's registry key, and records a WPF window into an AVI file through SharpAvi.
 * SetParams runs when OK is accepted and copies the dialog's choices into CompressionInfo, FPS and
 * FileName, which Start then reads, so Start depends on a confirmed dialog. Start opens the writer
 * and stream, allocates a bitmap and two pixel buffers, and launches a background task that calls
 * WriteVideoFrame until IsRecording turns false. Stop clears that flag, waits for the task and its
 * last pending write, then closes the file and disposes the GDI objects. Closing the window only
 * hides it, so one instance and its recording state are reused.
 */
using Microsoft.Win32;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace SynchroStudio.SimTraffic.Views
{
    /// <summary>
    /// Interaction logic for SimVideoRecorderFrm.xaml
    /// </summary>
    public partial class TSimRecorder : Window
    {
        /// <summary>
        /// Shared by the format radio handlers and the browse button; the DefaultExt set by the
        /// radio handlers is also the extension BuildFileName appends.
        /// </summary>
        public Microsoft.Win32.SaveFileDialog dlgSave = new Microsoft.Win32.SaveFileDialog();

        public TSimRecorder()
        {
            InitializeComponent();
        }

        #region PUBLIC_PROPERTIES
        /// <summary>
        /// CompressionInfo and FPS are set only by SetParams, so they stay null and 0 until OK has
        /// been accepted; Start and WriteVideoFrame depend on both.
        /// </summary>
        public CompressionInfo CompressionInfo { get; private set; }
        public int FPS { get; private set; }
        public string FileName { get; set; }
        public bool IsRecording { get; set; }
        #endregion  PUBLIC_PROPERTIES

        #region PRIVATE_AVI_VIDEO_PROPERTIES
        /// <summary>
        /// Raster operation copying the source rectangle directly to the destination
        /// </summary>
        private const uint SRCCOPY = 0x00CC0020;
        /// <summary>
        /// Internal avi video file writer
        /// </summary>
        private AviWriter _videoFile;
        /// <summary>
        /// Internal avi video stream
        /// </summary>
        private IAviVideoStream _videoStream;
        /// <summary>
        /// Used to generate video frames time sampling
        /// </summary>
        private System.Diagnostics.Stopwatch _FPSWatch;
        /// <summary>
        /// Internal copy of sim background map
        /// </summary>
        private System.Drawing.Bitmap _mapBitmap;
        /// <summary>
        /// Used to copy map bitmap into secondary pixel buffer
        /// </summary>
        private System.Drawing.Graphics _mapGraphics;
        /// <summary>
        /// Used to copy main desktop graphics into internal pixel buffer
        /// </summary>
        private System.Drawing.Graphics _windowGraphics;
        /// <summary>
        /// Handle to main map window
        /// </summary>
        private IntPtr _windowHandle;
        /// <summary>
        /// Primary pixel buffer, filled with the captured frame and passed to async write video
        /// </summary>
        private byte[] _pixelBuffer1;
        /// <summary>
        /// Secondary pixel buffer, swapped with the primary one after each written frame
        /// </summary>
        private byte[] _pixelBuffer2;
        /// <summary>
        /// Size of pixel buffer in bytes
        /// </summary>
        private int _frameByteSize;
        /// <summary>
        /// Width in pixel of video frame
        /// </summary>
        private int _frameWidth;
        /// <summary>
        /// Height in pixel of video frame
        /// </summary>
        private int _frameHeight;
        /// <summary>
        /// Background loop started by Start; Stop waits on it so that the file is closed only after
        /// the loop and its final write have finished.
        /// </summary>
        private Task _recordTask;
        /// <summary>
        /// Pending asynchronous write of the previous frame; WriteVideoFrame waits on it before
        /// queuing the next one, so at most one write is in flight.
        /// </summary>
        private Task _writeTask;
        #endregion PRIVATE_AVI_VIDEO_PROPERTIES
        #region IS_FRM_MainMenu

        /// <summary>
        /// Switching format rewrites the dialog filter and regenerates the suggested name with the
        /// new extension, replacing whatever the user had typed in edtFile.
        /// </summary>
        public void rbAVIClick(object Sender, RoutedEventArgs e)
        {
            dlgSave.DefaultExt = "avi";
            dlgSave.Filter = "Audio Video Interleave|*.avi";
            dlgSave.FilterIndex = 0;
            ShowWMVProfiles(false);
            edtFile.Text = this.BuildFileName(dlgSave.DefaultExt);
        }

        public void rbWMVClick(object Sender, RoutedEventArgs e)
        {
            dlgSave.DefaultExt = "wmv";
            dlgSave.Filter = "Windows Media Video|*.wmv";
            dlgSave.FilterIndex = 0;
            ShowWMVProfiles(true);
            edtFile.Text = this.BuildFileName(dlgSave.DefaultExt);

        }

        /// <summary>
        /// The scrollbar value is truncated to an integer for display, matching the cast SetParams
        /// applies when it reads FPS.
        /// </summary>
        public void sbFPSChange(object Sender, RoutedEventArgs e)
        {
            lblFrame.Content = Convert.ToString((int)sbFPS.Value);
        }

        /// <summary>
        /// The checks run in order, and the first failure shows a message and keeps the dialog
        /// open; a WMV profile is required only when the WMV option is checked.
        /// </summary>
        public void btnOKClick(object Sender, RoutedEventArgs e)
        {
            if (edtFile.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter a valid file name.");
                return;
            }
            if (cbVideo.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a video compressor.");
                return;
            }
            if (rbWMV.IsChecked.Value && cbWMV.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a WMV profile.");
                return;
            }
            // SetParams must run before Close so that Start sees the chosen compressor, rate and
            // file name.
            SetParams();
            // CreateSubKey opens or creates each level, and the null-conditional calls turn every
            // write into a no-op if either level yields null. FormShow reads these same three
            // values back the next time the dialog becomes visible.
            using (RegistryKey usrKey = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_VIDEOPATH))
            {
                usrKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_PATH, Path.GetDirectoryName(edtFile.Text));
                usrKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_CODEC, cbVideo.Text);
                usrKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_FPS, (int)sbFPS.Value);
            }
            Close();
        }

        public void btnCancelClick(object Sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Chooses a starting folder for the save dialog: the folder of the typed name if there is
        /// one, otherwise the folder of the network file, which falls back to the current file
        /// stored in the registry when the main view returns an empty name.
        /// </summary>
        public void btnBrowseClick(object Sender, RoutedEventArgs e)
        {
            string fileName = ((ISimMainView)CommonInterfacesInit.MainView).GetNetworkFileName();
            if (fileName == string.Empty)
            {
                using (RegistryKey stKey = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_ST6))
                {
                    fileName = Convert.ToString(stKey?.GetValue(GrapHelpUnitUnit.REGKEY_FILES_CURRENT, string.Empty));
                }
            }
            // The filter is reset to AVI here whichever format option is selected.
            dlgSave.DefaultExt = "avi";
            dlgSave.Filter = "Audio Video Interleave|*.avi";
            dlgSave.FilterIndex = 0;
            if (!string.IsNullOrEmpty(edtFile.Text.Trim()))
            {
                dlgSave.InitialDirectory = Path.GetDirectoryName(edtFile.Text);
            }
            else
            {
                dlgSave.InitialDirectory = Path.GetDirectoryName(fileName);
            }
            // Appends a trailing backslash only when the folder is non-empty and lacks one, e.g.
            // C:\Videos becomes C:\Videos\.
            if (!string.IsNullOrEmpty(dlgSave.InitialDirectory) && dlgSave.InitialDirectory[dlgSave.InitialDirectory.Length - 1] != '\\')
            {
                dlgSave.InitialDirectory += ("\\");
            }

            dlgSave.FileName = Path.GetFileName(edtFile.Text);
            // ShowDialog returns a nullable bool, and only an explicit true (Save pressed) updates
            // the edit box.
            if (dlgSave.ShowDialog(this) == true)
                edtFile.Text = dlgSave.FileName;
        }
        #endregion IS_FRM_MainMenu

        /// <summary>
        /// Calling Stop first finalises any recording already in progress, so Start can be called
        /// repeatedly on the same instance.
        /// </summary>
        public void Start(Window window, DpiScale dpi)
        {
            Stop();
            // ActualWidth and ActualHeight are device-independent units, and scaling them by the
            // DPI factor gives physical pixels, e.g. 800 x 600 at scale 1.5 gives 1200 x 900; the
            // cast truncates any fraction.
            _frameWidth = (int)(window.ActualWidth * dpi.DpiScaleX);
            _frameHeight = (int)(window.ActualHeight * dpi.DpiScaleY);
            try
            {
                FileName = SimMainHelper.GetAviFilePath(FileName);
                // Seeds the default folder and codec only when they are absent, so values saved by
                // OK are left untouched.
                using (RegistryKey usrKey = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_VIDEOPATH))
                {
                    if (usrKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_PATH) == null)
                    {
                        usrKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_PATH, CommonFolders.DefaultFilePath());
                    }
                    if (usrKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_CODEC) == null)
                    {
                        usrKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_CODEC, GrapHelpUnitUnit.CODEC_DEFAULT_MJPEG);
                    }
                    string CompressorName = usrKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_CODEC).ToString();
                }

                if (!string.IsNullOrWhiteSpace(FileName) && Path.HasExtension("*.avi"))
                {
                    //compression time
                    _videoFile = new AviWriter(FileName)
                    {
                        FramesPerSecond = FPS,
                    };
                    // Each case adds one video stream sized to the captured frame. MJpeg and Mpeg4
                    // use quality 70, and Mpeg4 also takes the frame rate and the codec that
                    // LoadCodecs offered.
                    switch (CompressionInfo.CompressionType)
                    {
                        case CompressionType.Uncompressed:
                            _videoStream = _videoFile.AddUncompressedVideoStream(_frameWidth, _frameHeight);
                            break;
                        case CompressionType.MJpeg:
                            _videoStream = _videoFile.AddMJpegWpfVideoStream(_frameWidth, _frameHeight, 70);
                            break;
                        case CompressionType.Mpeg4:
                            _videoStream = _videoFile.AddMpeg4VcmVideoStream(_frameWidth, _frameHeight, FPS, quality: 70, codec: CompressionInfo.CodecInfo.Codec);
                            break;
                        // An unsupported type shows a message and returns before IsRecording is
                        // set, so no capture loop starts.
                        default:
                            MessageBox.Show(string.Format("Compression type is not supported : {0}", CompressionInfo.CompressionType));
                            return;
                    }

                    //Main record timer
                    _FPSWatch = new System.Diagnostics.Stopwatch();
                    _FPSWatch.Start();

                    //Internal copy of main sim drawings
                    _mapBitmap = new System.Drawing.Bitmap(_frameWidth, _frameHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

                    //size in bytes of one frame in the used pixel buffers
                    this._frameByteSize = _frameWidth * _frameHeight * (PixelFormats.Pbgra32.BitsPerPixel / 8);
                    // Both buffers hold exactly one frame at 4 bytes per pixel, e.g. 1200 x 900
                    // gives 4,320,000 bytes. A 32bpp row has no padding, so this also equals the
                    // size of the locked bitmap data that WriteVideoFrame copies in one block.
                    this._pixelBuffer1 = new byte[_frameByteSize];
                    this._pixelBuffer2 = new byte[_frameByteSize];
                    _mapGraphics = System.Drawing.Graphics.FromImage(_mapBitmap);
                    // EnsureHandle creates the window's native handle if it does not exist yet,
                    // and FromHwnd wraps that handle so its device context can serve in the
                    // per-frame copy.
                    _windowHandle = new WindowInteropHelper(window).EnsureHandle();
                    _windowGraphics = System.Drawing.Graphics.FromHwnd(_windowHandle);
                    // Must be set before the task starts, otherwise the loop condition would be
                    // false at once and the task would exit without recording.
                    IsRecording = true;

                    // The loop spins continuously and relies on WriteVideoFrame returning early
                    // until one frame interval has passed; _writeTask starts completed, so the
                    // first wait inside WriteVideoFrame returns at once.
                    _recordTask = Task.Run(() =>
                    {
                        _writeTask = Task.CompletedTask;

                        while (IsRecording)
                            WriteVideoFrame();

                        // Stop waits on this task, so this final wait ensures that no write is
                        // pending when the writer is closed.
                        _writeTask.Wait();
                    });
                }
                else
                {
                    MessageBox.Show("Video file extension is not valid.");
                    Stop();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to create video file: " + ex.Message);
                Stop();
            }
        }

        /// <summary>
        /// Throttles by elapsed time. With integer division, FPS 20 gives a 50 ms interval and FPS
        /// 30 gives 33 ms, so the real rate can slightly exceed the chosen one. Restarting the
        /// stopwatch before the capture measures the interval between capture starts.
        /// </summary>
        public void WriteVideoFrame()
        {
            if (!IsRecording || this._FPSWatch.ElapsedMilliseconds < 1000 / FPS)
                return;

            this._FPSWatch.Restart();

            //first copy window content into internal bitmap
            IntPtr hdcSource = this._mapGraphics.GetHdc();
            IntPtr hdcDest = this._windowGraphics.GetHdc();

            // Copies a frame-sized rectangle from the origin of both contexts. GDI+ requires each
            // GetHdc to be matched by ReleaseHdc before the Graphics or its bitmap is used again,
            // which is why both are released before LockBits.
            DesktopExternal.BitBlt(hdcSource, 0, 0, this._frameWidth, this._frameHeight, hdcDest, 0, 0, SRCCOPY);
            this._windowGraphics.ReleaseHdc();
            this._mapGraphics.ReleaseHdc();

            //copy bitmap into primary pixel buffer
            BitmapData bmpData = _mapBitmap.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), _mapBitmap.Size),
                                                     ImageLockMode.ReadOnly,
                                                     _mapBitmap.PixelFormat);
            // Copies the whole frame in one block into the buffer that is not tied to the pending
            // write, because the previous frame's buffer was swapped out on the last call.
            Marshal.Copy(bmpData.Scan0, _pixelBuffer1, 0, _frameByteSize);
            _mapBitmap.UnlockBits(bmpData);

            //wait for write task to be completed before writing a new frame
            _writeTask.Wait();
            // Waiting first ensures that the buffer about to be refilled is never in use. Frame 1
            // fills A and queues it. Frame 2 fills B while A may still be writing, then waits for
            // A. Frame 3 can therefore reuse A.
            _writeTask = _videoStream.WriteFrameAsync(true, _pixelBuffer1, 0, _frameByteSize);

            //reverse pointers to pixel buffers
            byte[] tmp = _pixelBuffer1;
            // After the swap, _pixelBuffer1 refers to the buffer that was not passed to the
            // pending write, so the next capture can fill it.
            _pixelBuffer1 = _pixelBuffer2; _pixelBuffer2 = tmp;
        }

        /// <summary>
        /// Order matters: clearing IsRecording ends the loop, waiting on the task lets the last
        /// write finish, and only then is the file closed. Resources are released only when a
        /// writer exists, and _videoFile is cleared, so a second call does nothing further.
        /// </summary>
        public void Stop()
        {
            IsRecording = false;
            _recordTask?.Wait();

            if (_videoFile != null)
            {
                _videoFile.Close();
                _FPSWatch?.Stop();
                _videoFile = null;
                _windowGraphics?.Dispose();
                _mapGraphics?.Dispose();
                _mapBitmap?.Dispose();
            }
        }

        /// <summary>
        /// Joins path, name and extension without inserting a separator, so the path must already
        /// end with one; e.g. C:\Nets\, grid and avi give C:\Nets\grid.avi.
        /// </summary>
        private string BuildFileName(string Ext)
        {
            string Result = string.Empty;
            string oname = string.Empty;
            string path = ((ISimMainView)CommonInterfacesInit.MainView).GetNetworkFilePath();
            oname = ((ISimMainView)CommonInterfacesInit.MainView).GetNetworkFileName();
            Result = path + oname + "." + Ext;
            return Result;
        }

        /// <summary>
        /// Copies the dialog state into the properties Start reads. SelectedItem is cast with as,
        /// so an item of another type yields null.
        /// </summary>
        private void SetParams()
        {
            CompressionInfo = cbVideo.SelectedItem as CompressionInfo;
            FPS = (int)sbFPS.Value;
            FileName = edtFile.Text;
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the layout space of the profile controls reserved.
        /// </summary>
        private void ShowWMVProfiles(bool State)
        {
            if (State)
            {
                lblProfiles.Visibility = Visibility.Visible;
                cbWMV.Visibility = Visibility.Visible;
            }
            else
            {
                lblProfiles.Visibility = Visibility.Hidden;
                cbWMV.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Item order fixes the indices: MJpeg is 0 and selected by default, Uncompressed is 1, and
        /// each available MPEG-4 codec follows in the order the encoder reports them.
        /// </summary>
        public void LoadCodecs()
        {
            int i = 0;
            var list = Mpeg4VcmVideoEncoder.GetAvailableCodecs();
            cbVideo.Items.Clear();
            cbVideo.Items.Add(new CompressionInfo(CompressionType.MJpeg, null));
            cbVideo.Items.Add(new CompressionInfo(CompressionType.Uncompressed, null));
            for (i = 0; i <= list.Length - 1; i++)
            {
                cbVideo.Items.Add(new CompressionInfo(CompressionType.Mpeg4, list[i]));
            }

            cbVideo.SelectedIndex = 0;
        }

        /// <summary>
        /// Acts only when the window becomes visible: it reloads the codecs and restores the saved
        /// folder, codec and rate, using defaults for missing values.
        /// </summary>
        public void FormShow(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                string cpath = string.Empty;
                string cname = string.Empty;
                int cfps = 0;
                LoadCodecs();
                using (RegistryKey usrKey = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_VIDEOPATH))
                {
                    cpath = Convert.ToString(usrKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_PATH, CommonFolders.DefaultFilePath()));
                    cname = Convert.ToString(usrKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_CODEC, GrapHelpUnitUnit.CODEC_DEFAULT_MJPEG));
                    cfps = Convert.ToInt32(usrKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_FPS, 20));
                }

                // Matches the saved codec text against each item's DisplayName, ignoring case;
                // without a match, the MJpeg default selected by LoadCodecs stays selected.
                for (int i = 0; i < cbVideo.Items.Count; i++)
                {
                    if (((CompressionInfo)cbVideo.Items.GetItemAt(i)).DisplayName.ToUpper() == cname.ToUpper())
                    {
                        cbVideo.SelectedIndex = i;
                        break;
                    }
                }
                sbFPS.Value = cfps;
                lblFrame.Content = Convert.ToString(sbFPS.Value);
                string fileName;
                using (RegistryKey stKey = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_ST6))
                {
                    // Keeps only the stored current file's name, without folder or extension, and
                    // wraps it in a leading backslash and .avi. A current file grid.xyz gives
                    // \grid.avi, which appended to a saved folder C:\Videos yields
                    // C:\Videos\grid.avi.
                    fileName = "\\" + Path.GetFileNameWithoutExtension(Convert.ToString(stKey?.GetValue(GrapHelpUnitUnit.REGKEY_FILES_CURRENT, string.Empty))) + ".avi";
                }
                // An empty or blank saved folder falls back to the network file path from the main
                // view.
                if (string.IsNullOrWhiteSpace(cpath))
                {
                    edtFile.Text = ((ISimMainView)CommonInterfacesInit.MainView).GetNetworkFilePath() + fileName;

                }
                else
                {
                    edtFile.Text = cpath + fileName;
                }
            }
        }
        /// <summary>
        /// Cancelling the close and hiding keeps this instance alive, so each Close call in this
        /// class only hides the window, and its fields persist for the next show.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
    }
}
