/*
 * Window where the user picks an output file, a compressor and a frame rate, which are saved under
 * the current user's registry key, and which records another window into an AVI file. The OK
 * button copies the controls into CompressionInfo, FPS and FileName through SetParams, and Start
 * reads those properties, so they must be set before Start runs. Start opens the writer and starts
 * a background loop. The loop copies the window's pixels into a bitmap at the chosen rate and
 * passes them to the video stream. Stop ends the loop, waits for it, and releases the writer and
 * the drawing objects. Closing the window only hides it, so the same instance can be shown again.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using Synchro10;

namespace SimVideoRecorderFrm
{
    public partial class TSimRecorder : Window
    {
        /// <summary>
        /// GDI raster-operation code that makes BitBlt in WriteVideoFrame do a plain copy of the
        /// source pixels.
        /// </summary>
        private const uint SRCCOPY = 0x00CC0020;

        private AviWriter _videoFile;
        private IAviVideoStream _videoStream;
        private Stopwatch _FPSWatch;
        private System.Drawing.Bitmap _mapBitmap;
        private System.Drawing.Graphics _mapGraphics;
        private System.Drawing.Graphics _windowGraphics;
        private IntPtr _windowHandle;
        /// <summary>
        /// Two frame buffers that are swapped after each write, so a capture can fill one while the
        /// stream may still be writing the other.
        /// </summary>
        private byte[] _pixelBuffer1;
        private byte[] _pixelBuffer2;
        private int _frameByteSize;
        private int _frameWidth;
        private int _frameHeight;
        /// <summary>
        /// Background capture loop started by Start; Stop waits on it.
        /// </summary>
        private Task _recordTask;
        /// <summary>
        /// Pending asynchronous frame write; at most one write is in flight at a time.
        /// </summary>
        private Task _writeTask;

        public CompressionInfo CompressionInfo { get; private set; }
        public int FPS { get; private set; }
        public string FileName { get; set; }
        public SaveFileDialog dlgSave = new SaveFileDialog();
        public bool IsRecording { get; set; }
        public TSimRecorder()
        {
            InitializeComponent();
        }

        public void Start(Window window, DpiScale dpi)
        {
            // Ends and closes any recording already running before the new objects are created.
            Stop();
            // Scales the window's device-independent size to pixels, e.g. 800 units wide at
            // DpiScaleX 1.25 gives 1000 pixels; the cast drops any fraction.
            _frameWidth = (int)(window.ActualWidth * dpi.DpiScaleX);
            _frameHeight = (int)(window.ActualHeight * dpi.DpiScaleY);
            try
            {
                // FileName, FPS and CompressionInfo come from SetParams. A null CompressionInfo
                // throws on the switch and ends up in the catch below.
                _videoFile = new AviWriter(FileName) { FramesPerSecond = FPS };
                switch (CompressionInfo.CompressionType)
                {
                    case CompressionType.Uncompressed:
                        _videoStream = EncodingStreamFactory.AddUncompressedVideoStream(_videoFile, _frameWidth, _frameHeight);
                        break;
                    case CompressionType.MJpeg:
                        _videoStream = EncodingStreamFactory.AddMJpegWpfVideoStream(_videoFile, _frameWidth, _frameHeight, 70);
                        break;
                    case CompressionType.Mpeg4:
                        _videoStream = EncodingStreamFactory.AddMpeg4VcmVideoStream(_videoFile, _frameWidth, _frameHeight, FPS, 0, 70, CompressionInfo.CodecInfo.Codec, false);
                        break;
                    default:
                        // Any other enum value aborts through the catch below, which also cleans
                        // up the writer already created.
                        throw new NotSupportedException("Compression type is not supported");
                }
                _FPSWatch = new Stopwatch();
                _FPSWatch.Start();
                // A 32-bit bitmap has a stride of width × 4 with no row padding, so its pixels
                // form one contiguous block of _frameByteSize bytes that WriteVideoFrame copies in
                // a single call.
                _mapBitmap = new System.Drawing.Bitmap(_frameWidth, _frameHeight, PixelFormat.Format32bppPArgb);
                // Pbgra32 is 32 bits, or 4 bytes, per pixel; e.g. 1000 × 750 gives 3,000,000
                // bytes.
                _frameByteSize = _frameWidth * _frameHeight * (System.Windows.Media.PixelFormats.Pbgra32.BitsPerPixel / 8);
                _pixelBuffer1 = new byte[_frameByteSize];
                _pixelBuffer2 = new byte[_frameByteSize];
                _mapGraphics = System.Drawing.Graphics.FromImage(_mapBitmap);
                // EnsureHandle creates the native handle if the window has none yet, so FromHwnd
                // receives a real HWND.
                _windowHandle = new WindowInteropHelper(window).EnsureHandle();
                _windowGraphics = System.Drawing.Graphics.FromHwnd(_windowHandle);
                // Must be set before the task starts, or the loop would exit at once.
                IsRecording = true;
                _recordTask = Task.Run(() =>
                {
                    // Starts with a completed task so the first Wait in WriteVideoFrame returns
                    // immediately.
                    _writeTask = Task.CompletedTask;
                    // The loop spins without sleeping; WriteVideoFrame skips calls until a frame
                    // interval has passed.
                    while (IsRecording)
                    {
                        WriteVideoFrame();
                    }
                    // Waits for the last frame write so that Stop closes the file only after every
                    // write has finished.
                    _writeTask.Wait();
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to create video file: " + ex.Message);
                // Releases whatever was created before the failure.
                Stop();
            }
        }

        public void WriteVideoFrame()
        {
            // The interval uses integer division: FPS 20 gives 50 ms, and FPS 30 gives 33 ms.
            // IsRecording is checked again because Stop may clear it between loop passes.
            if (IsRecording && _FPSWatch.ElapsedMilliseconds >= 1000 / FPS)
            {
                _FPSWatch.Restart();
                // Each device context is held only around BitBlt and released before LockBits,
                // since a GDI+ object can't be used while its HDC is out.
                IntPtr mapDC = _mapGraphics.GetHdc();
                IntPtr windowDC = _windowGraphics.GetHdc();
                // Copies the frame-sized area at the window's top-left corner into the bitmap.
                AdditionalClasses.External.BitBlt(mapDC, 0, 0, _frameWidth, _frameHeight, windowDC, 0, 0, SRCCOPY);
                _windowGraphics.ReleaseHdc();
                _mapGraphics.ReleaseHdc();
                BitmapData bits = _mapBitmap.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), _mapBitmap.Size), ImageLockMode.ReadOnly, _mapBitmap.PixelFormat);
                // Fills the buffer that the previous write was not given.
                Marshal.Copy(bits.Scan0, _pixelBuffer1, 0, _frameByteSize);
                _mapBitmap.UnlockBits(bits);
                // Waits for the previous write, which uses the other buffer, before starting the
                // next one.
                _writeTask.Wait();
                _writeTask = _videoStream.WriteFrameAsync(true, _pixelBuffer1, 0, _frameByteSize);
                // After the swap, the buffer just submitted becomes _pixelBuffer2 and the next
                // capture fills the other buffer.
                byte[] swap = _pixelBuffer1;
                _pixelBuffer1 = _pixelBuffer2;
                _pixelBuffer2 = swap;
            }
        }

        public void Stop()
        {
            // Clearing the flag ends the loop, and Wait blocks until the loop has finished its
            // last write.
            IsRecording = false;
            _recordTask?.Wait();
            // When no file is open, as after an earlier Stop or before any Start, the cleanup
            // below is skipped.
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
        /// Switches the dialog to AVI, hides the WMV profile controls and rebuilds the file name
        /// with the new extension.
        /// </summary>
        public void rbAVIClick(object Sender, RoutedEventArgs e)
        {
            dlgSave.DefaultExt = "avi";
            dlgSave.Filter = "Audio Video Interleave|*.avi";
            dlgSave.FilterIndex = 0;
            ShowWMVProfiles(false);
            edtFile.Text = BuildFileName(dlgSave.DefaultExt);
        }

        public void rbWMVClick(object Sender, RoutedEventArgs e)
        {
            dlgSave.DefaultExt = "wmv";
            dlgSave.Filter = "Windows Media Video|*.wmv";
            dlgSave.FilterIndex = 0;
            ShowWMVProfiles(true);
            edtFile.Text = BuildFileName(dlgSave.DefaultExt);
        }
        
        public void sbFPSChange(object Sender, RoutedEventArgs e)
        {
            lblFrame.Content = Convert.ToString((int)sbFPS.Value);
        }

        /// <summary>
        /// Validates the fields, copies them into the properties Start reads, stores them in the
        /// registry, then hides the window through Window_Closing.
        /// </summary>
        public void btnOKClick(object Sender, RoutedEventArgs e)
        {
            RegistryKey key = null;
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
            SetParams();
            // CreateSubKey opens the key if it already exists; the second call runs only if the
            // first returned null.
            key = Registry.CurrentUser.CreateSubKey(SimNetworksUnit.SimNetworksUnitUnit.iniSect).CreateSubKey("VideoPath", true);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(SimNetworksUnit.SimNetworksUnitUnit.iniSect).CreateSubKey("VideoPath", true);
            }
            try
            {
                key.SetValue("Path", edtFile.Text);
                // Stores the combo box text; FormShow matches it against each item's DisplayName.
                key.SetValue("Codec", cbVideo.Text);
                key.SetValue("FPS", (int)sbFPS.Value);
            }
            finally
            {
                key = null;
            }
            Close();
        }

        public void btnCancelClick(object Sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Always resets the filter to AVI. The starting folder is taken from the current file text
        /// or, if that is empty, from the network file path.
        /// </summary>
        public void btnBrowseClick(object Sender, RoutedEventArgs e)
        {
            dlgSave.DefaultExt = "avi";
            dlgSave.Filter = "Audio Video Interleave|*.avi";
            dlgSave.FilterIndex = 0;
            if (!string.IsNullOrEmpty(edtFile.Text.Trim()))
            {
                dlgSave.InitialDirectory = Path.GetDirectoryName(edtFile.Text);
            }
            else
            {
                dlgSave.InitialDirectory = SimMainFrm.SimMainFrmUnit.ST7FrameWnd.GetNetworkFilePath();
            }
            // Adds a trailing backslash when the folder doesn't end with one.
            if (!string.IsNullOrEmpty(dlgSave.InitialDirectory) && dlgSave.InitialDirectory[dlgSave.InitialDirectory.Length - 1] != '\\')
            {
                dlgSave.InitialDirectory += "\\";
            }
            dlgSave.FileName = Path.GetFileName(edtFile.Text);
            // ShowDialog returns bool?, so comparing with true treats cancel and null alike.
            if (dlgSave.ShowDialog(this) == true)
            {
                edtFile.Text = dlgSave.FileName;
            }
        }

        /// <summary>
        /// Runs on every visibility change, but acts only when the window is shown. It reloads the
        /// codec list and restores the saved settings, which default to an empty path, "MJpeg" and
        /// 20 fps.
        /// </summary>
        public void FormShow(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                RegistryKey key = null;
                string path = string.Empty;
                string codec = string.Empty;
                int fps = 0;
                LoadCodecs();
                key = Registry.CurrentUser.CreateSubKey(SimNetworksUnit.SimNetworksUnitUnit.iniSect).CreateSubKey("VideoPath");
                try
                {
                    path = Convert.ToString(key.GetValue("Path", string.Empty));
                    codec = Convert.ToString(key.GetValue("Codec", "MJpeg"));
                    fps = Convert.ToInt32(key.GetValue("FPS", 20));
                }
                finally
                {
                    key = null;
                }
                // Selects the first item whose DisplayName equals the saved codec. If none
                // matches, the first item set by LoadCodecs stays selected. The default "MJpeg"
                // matches the MJpeg entry, whose DisplayName is the enum name.
                for (int i = 0; i < cbVideo.Items.Count; i++)
                {
                    if (((CompressionInfo)cbVideo.Items.GetItemAt(i)).DisplayName == codec)
                    {
                        cbVideo.SelectedIndex = i;
                        break;
                    }
                }
                sbFPS.Value = fps;
                lblFrame.Content = Convert.ToString(sbFPS.Value);
                // With no saved path, the name is built from the network file path and name plus
                // ".avi".
                if (path == string.Empty)
                {
                    edtFile.Text = SimMainFrm.SimMainFrmUnit.ST7FrameWnd.GetNetworkFilePath() + SimMainFrm.SimMainFrmUnit.ST7FrameWnd.GetNetworkFileName() + ".avi";
                    return;
                }
                edtFile.Text = path;
            }
        }

        /// <summary>
        /// Joins the network file path, the network file name and the extension; e.g. Ext "wmv"
        /// gives path + name + ".wmv".
        /// </summary>
        private string BuildFileName(string Ext)
        {
            string Result = string.Empty;
            string FilePath = string.Empty;
            string FileName = string.Empty;
            //get the path excluding the network name
            FilePath = SimMainFrm.SimMainFrmUnit.ST7FrameWnd.GetNetworkFilePath();
            FileName = SimMainFrm.SimMainFrmUnit.ST7FrameWnd.GetNetworkFileName();

            Result = FilePath + FileName + "." + Ext;
            return Result;
        }

        /// <summary>
        /// The slider value is truncated to an int for FPS.
        /// </summary>
        private void SetParams()
        {
            CompressionInfo = cbVideo.SelectedItem as CompressionInfo;
            FPS = (int)sbFPS.Value;
            FileName = edtFile.Text;
        }

        private void ShowWMVProfiles(bool State)
        {
            if (State)
            {
                lblProfiles.Visibility = Visibility.Visible;
                cbWMV.Visibility = Visibility.Visible;
                return;
            }
            lblProfiles.Visibility = Visibility.Hidden;
            cbWMV.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns the text before the last backslash, without it: "C:\v\a.avi" gives "C:\v". Needs
        /// at least one backslash, because an iDot of -1 makes Substring throw.
        /// </summary>
        private string GetFilePath(string FileName)
        {
            string NFPath = string.Empty;
            int iDot = 0;
            int iLength = 0;
            iLength = FileName.Length;
            iDot = FileName.LastIndexOf('\\');
            NFPath = FileName.Substring(0, iLength - (iLength - iDot));
            return NFPath;
        }

        /// <summary>
        /// Returns the text from the last backslash on, keeping it: "C:\v\a.avi" gives "\a.avi".
        /// Also needs a backslash in the input.
        /// </summary>
        private string GetFileName(string FileName)
        {
            string NFPath = string.Empty;
            int iDot = 0;
            int iLength = 0;
            iLength = FileName.Length;
            iDot = FileName.LastIndexOf('\\');
            NFPath = FileName.Substring(FileName.Length - (iLength - iDot));
            return NFPath;
        }

        /// <summary>
        /// Lists MJpeg, then Uncompressed, then one Mpeg4 entry per codec from GetAvailableCodecs,
        /// and selects the first entry.
        /// </summary>
        public void LoadCodecs()
        {
            int i = 0;
            CodecInfo[] codecs = Mpeg4VcmVideoEncoder.GetAvailableCodecs();
            cbVideo.Items.Clear();
            cbVideo.Items.Add(new CompressionInfo(CompressionType.MJpeg, null));
            cbVideo.Items.Add(new CompressionInfo(CompressionType.Uncompressed, null));
            for (i = 0; i <= codecs.Length - 1; i++)
            {
                cbVideo.Items.Add(new CompressionInfo(CompressionType.Mpeg4, codecs[i]));
            }
            cbVideo.SelectedIndex = 0;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close and hiding keeps this instance usable, so later Close calls
            // only hide the window.
            e.Cancel = true;
            Hide();
        }
    }
}
