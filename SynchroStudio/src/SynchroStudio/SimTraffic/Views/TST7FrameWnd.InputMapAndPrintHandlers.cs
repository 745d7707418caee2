/*
 * Handles keyboard, mouse-wheel, resize and menu or toolbar commands for the simulation frame
 * window, and prints the map either straight to the printer or into a preview page. Most handlers
 * pass the action on to three collaborators: the map panel (MapPanel1) for view modes and zoom,
 * the shared scheduler (SimSchedulerModel.gScheduler) for stopping, seeking and recording, and the
 * playback panel for speed and transport. Printing starts in PrintWindow1Click, which calls
 * PrintMapWindow with no arguments. That opens a setup dialog loop, which either prints directly
 * or opens a preview window. The preview window then calls PrintMapWindow back with a
 * DrawingContext to render each preview page.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudio.SimTraffic.Models;
using SimIntersectionFrm;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using AntialiasMode = SharpDX.Direct2D1.AntialiasMode;
using RenderTarget = SharpDX.Direct2D1.RenderTarget;

namespace SynchroStudio.SimTraffic.Views
{
    public partial class TST7FrameWnd : ThemedWindow, ISimMainSubView, ISimMainView, IMainView
    {
        /// <summary>
        /// When the playback panel's time control has keyboard focus, PageUp, PageDown, Home and
        /// End are left to that control: the method returns before the map panel or the switch
        /// below sees them. All other keys go to the map panel first, then to the switch.
        /// </summary>
        public void FormKeyDown(object Sender, KeyEventArgs e)
        {
            if (_playbackPanel.TimeCtl.IsKeyboardFocused)
            {
                if ((e.Key == Key.Prior) || (e.Key == Key.Next) ||
                    (e.Key == Key.Home) || (e.Key == Key.End))
                {
                    return;
                }
            }
            // CheckKeyDown takes the event args by ref, so the map panel may replace the args
            // object that the switch below reads.
            MapPanel1.CheckKeyDown(Sender, ref e);
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape puts the map panel back into its ready line state, which leaves pan,
                    // zoom-box or copy mode.
                    MapPanel1.SetLineStat(eLineStat.lsReady, SimMainHelper.zeroPt);

                    break;
                // F2 and the unmodified or modified 0 key both stop the scheduler.
                case Key.F2:
                case Key.D0:
                    SimSchedulerModel.gScheduler.StopScheduler();
                    break;
                case Key.F3:
                    break;
                case Key.F4:
                    break;
                case Key.F5:
                    SimSchedulerModel.gScheduler.StartPlayAndRecordMode(
                        SimSchedulerModel.gScheduler.mTicksPerPlayDecaSecond);
                    break;
                case Key.F6:
                    // When the demo-licence check reports that recording is not allowed, F6 does
                    // nothing.
                    if (CommonLicensingUnit.NoRecordingForDemoMessage())
                    {
                        break;
                    }
                    // Both the 2D and the 3D history are made writable and then truncated at the
                    // current network time. The simulation interval is then reset to the
                    // scheduler's seed-interval count, the frame is repainted, and playback seeks
                    // 5 ahead relative to the current time.
                    SimSchedulerModel.gScheduler.mHistoryManager.SwitchHistToReadOnlyMode(
                        false);
                    SimSchedulerModel.gScheduler.m3DHistoryManager.SwitchHistToReadOnlyMode(
                        false);
                    SimSchedulerModel.gScheduler.mHistoryManager.Truncate(
                        NetManagerHelper.gNetManager.NetworkTime());
                    SimSchedulerModel.gScheduler.m3DHistoryManager.Truncate(
                        NetManagerHelper.gNetManager.NetworkTime());
                    SimSchedulerModel.gScheduler.mCurSimulationInterval =
                        SimSchedulerModel.gScheduler.nSeedIntvls();
                    PaintDynamic(100, true);
                    SimSchedulerModel.gScheduler.SeekSchedulerTime(
                        SIM_TimeOffsetEnum.SIM_TIME_OFFSET_RELATIVE, 5);

                    break;
                case Key.F7:
                    break;
                case Key.F8:
                    IntSelBtnClick(this, null);
                    break;
                case Key.O:
                    // The modifier test uses a bit mask, so Ctrl+Shift+O also opens a file. Only
                    // the Ctrl combinations for O, C and D mark the key as handled.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        OpenBtnClick(this, null);
                        e.Handled = true;
                    }

                    break;
                case Key.C:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        // Ctrl+C puts the map panel into copy mode rather than copying anything
                        // directly.
                        MapPanel1.SetLineStat(eLineStat.lsCopyMode, SimMainHelper.zeroPt);
                        e.Handled = true;
                    }

                    break;
                case Key.D:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        EraseBtnClick(this, null);
                        e.Handled = true;
                    }

                    break;
                // W and S act whatever modifiers are held, and they always mark the key as
                // handled.
                case Key.W:
                    ZoomWinClick(this, null);
                    e.Handled = true;
                    break;
                case Key.S:
                    ZoomScaleClick(this, null);
                    e.Handled = true;
                    break;
                // Digit keys set the playback speed. Unmodified 1, 2, 4 and 8 select speeds 7, 8,
                // 9 and 10. With Shift held they select 3, 2, 1 and 0. Ctrl alone does nothing,
                // while Ctrl+Shift behaves like Shift.
                case Key.D1:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        _playbackPanel.SetSpeed(7);
                    }
                    else
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                        {
                            _playbackPanel.SetSpeed(3);
                        }
                    }

                    break;
                case Key.D2:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        _playbackPanel.SetSpeed(8);
                    }
                    else
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                        {
                            _playbackPanel.SetSpeed(2);
                        }
                    }

                    break;
                case Key.D4:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        _playbackPanel.SetSpeed(9);
                    }
                    else
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                        {
                            _playbackPanel.SetSpeed(1);
                        }
                    }

                    break;
                // The digits 3, 5, 6 and 7, like F3, F4 and F7, are explicitly ignored.
                case Key.D3:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                    break;
                case Key.D8:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        _playbackPanel.SetSpeed(10);
                    }
                    else
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                        {
                            _playbackPanel.SetSpeed(0);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Punctuation keys drive playback. Comma and period reuse the playback panel's rewind and
        /// fast-forward handlers. Minus and plus seek 5 back or forward relative to the current
        /// time, and tilde stops the scheduler.
        /// </summary>
        public void FormKeyPress(object Sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.OemComma:
                    _playbackPanel.RewindClick(this, null);
                    break;
                case Key.OemPeriod:
                    _playbackPanel.FFClick(this, null);
                    break;
                case Key.OemMinus:
                    SimSchedulerModel.gScheduler.SeekSchedulerTime(
                        SIM_TimeOffsetEnum.SIM_TIME_OFFSET_RELATIVE, -5);
                    break;
                case Key.OemTilde:
                    SimSchedulerModel.gScheduler.StopScheduler();
                    break;
                case Key.OemPlus:
                    SimSchedulerModel.gScheduler.SeekSchedulerTime(
                        SIM_TimeOffsetEnum.SIM_TIME_OFFSET_RELATIVE, 5);
                    break;
            }
        }

        public void FormMouseWheel(object Sender, MouseWheelEventArgs e)
        {
            // A negative wheel delta zooms out. Any other delta, zero included, zooms in. Setting
            // Handled keeps the wheel event from reaching other elements.
            if (e.Delta < 0)
            {
                MapPanel1.ZoomOutClick(Sender);
            }
            else
            {
                MapPanel1.ZoomInClick(Sender);
            }

            e.Handled = true;
        }

        private void FormSizeChanged(object Sender, SizeChangedEventArgs e)
        {
            // Passes the new size on, so FormResize can also be called directly with a size of the
            // caller's choosing.
            FormResize(Sender, e.NewSize);
        }

        /// <summary>
        /// Lays out the map panel, its background image and the info list box. While the window is
        /// hidden the call is skipped, unless Sender is null; a null sender forces the layout
        /// anyway.
        /// </summary>
        public void FormResize(object Sender, Size NewSize)
        {
            if (!(IsVisible) && (Sender != null))
            {
                return;
            }

            // The map height is the window height minus the time panel and the bar manager. For
            // example, 800 - 60 - 40 gives 700.
            MapPanel1.Height = NewSize.Height - pnlTime.Height - dxBarMgr.ActualHeight;
            mMapBackgroundImage.Height = NewSize.Height - pnlTime.Height - dxBarMgr.ActualHeight;
            MapPanel1.Width = NewSize.Width;

            if (ListBox1.IsVisible)
            {
                // The list box height starts at 4 and adds each row's height, measured with the
                // list box's Tag converted to an integer. For example, three rows of 200 give 604.
                int sum = 4;
                for (int i = 0; i <= ListBox1.Items.Count - 1; i++)
                {
                    sum += ((TInfoBoxRow) (ListBox1.Items[i])).GetHeight(Convert.ToInt32(ListBox1.Tag));
                }

                // When the rows do not fit the map height, the list is clamped to that height and
                // fixed at 287 wide, and the background image is narrowed by the list width. In
                // the 604 example with a map height of 500, the list becomes 500 high. The map
                // panel keeps the full window width in both cases.
                if (sum > MapPanel1.Height)
                {
                    sum = (int) MapPanel1.Height;
                    ListBox1.Width = 287;
                    mMapBackgroundImage.Width = NewSize.Width - SimMainFrmUnit.ST7FrameWnd.ListBox1.Width;
                }
                else
                {
                    MapPanel1.Width = NewSize.Width;
                    mMapBackgroundImage.Width = NewSize.Width;
                }

                ListBox1.Height = sum;
                // The left margin right-aligns the list box with a 2-pixel gap. With a window
                // width of 1200 and a list width of 287, the left margin becomes 911.
                ListBox1.Margin = new Thickness(NewSize.Width - (ListBox1.Width + 2), ListBox1.Margin.Top,
                    ListBox1.Margin.Right, ListBox1.Margin.Bottom);
            }
            else
            {
                MapPanel1.Width = NewSize.Width;
                mMapBackgroundImage.Width = NewSize.Width;
            }
        }

        /// <summary>
        /// The hand tool toggles: in pan mode it returns to ready, and in any other mode it
        /// switches to pan.
        /// </summary>
        public void HandToolClick(object Sender, RoutedEventArgs e)
        {
            if (MapPanel1.LineStat == eLineStat.lsPan)
            {
                MapPanel1.SetLineStat(eLineStat.lsReady, SimMainHelper.zeroPt);
            }
            else
            {
                MapPanel1.SetLineStat(eLineStat.lsPan, SimMainHelper.zeroPt);
            }
        }

        public void IntSelBtnClick(object Sender, RoutedEventArgs e)
        {
            // The intersection selector opens without blocking. It is owned by this window and
            // shown relative to the window that is currently active, or null when no window is
            // active.
            TfrmSimIntSel f = new TfrmSimIntSel();
            f.Owner = this;
            f.Show(Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive));
        }

        public void LicenseKey1Click(object Sender, RoutedEventArgs e)
        {
            AppRegAPI.ShowRegistrationInfoDialog();
        }

        public void ListBox1KeyDown(object Sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    // SelectedIndex is -1 when no row is selected, so Delete removes a row only
                    // when one is actually selected.
                    int o = ListBox1.SelectedIndex;
                    if (o >= 0)
                    {
                        removeListItem(o);
                    }

                    break;
            }
        }

        /// <summary>
        /// Recomputes the network extents and returns them through the ref rectangle, each
        /// multiplied by 10. For example, an mNetMinX of -250 gives r.L = -2500. Top takes the
        /// maximum Y and bottom the minimum Y.
        /// </summary>
        public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
        {
            var network = (CoreNetwork) FrameSNet();
            network.FindExts();
            r.L = network.mNetMinX * 10; // x-value
            r.r = network.mNetMaxX * 10;
            r.t = network.mNetMaxY * 10; // y-value
            r.b = network.mNetMinY * 10;
            // unView is 200000 for metric networks and 80000 otherwise.
            if (network.mIsMetric)
            {
                unView = 200000;
            }
            else
            {
                unView = 80000;
            }
        }

        public void
            MapPanel1MouseDown(object Sender, eLineStat ls, MouseButton e, PointInfo pt, Point devPt)
        {
            // A right click behaves like the hand-tool button and toggles pan mode. A left click
            // reaches the scheduler only while the map is in ready mode, and the point is passed
            // by ref so the scheduler can change it. Other buttons and modes are ignored.
            if (e == MouseButton.Right)
            {
                HandToolClick(Sender, null);
            }
            else if (e == MouseButton.Left && ls == eLineStat.lsReady)
            {
                SimSchedulerModel.gScheduler.MouseDown(ref pt);
            }
        }

        public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, Color clr, bool bSetStat)
        {
            // The status text and colour are forwarded to the frame's status bar before the tool
            // buttons are synchronised.
            SimMainFrmUnit.ST7FrameWnd.SetStatus(stat, ColorExtensions.ColorToInt(clr));

            if (ls == eLineStat.lsZoomBox1 || ls == eLineStat.lsZoomBox2)
            {
                dxbZoomWin.IsChecked = true;
            }
            else
            {
                dxbZoomWin.IsChecked = false;
            }

            // Final button state: zoom-box modes check the zoom button and leave the hand button
            // as it was. Pan modes check the hand button, while the zoom button stays unchecked
            // from the test above. Every other mode unchecks both buttons.
            switch (ls)
            {
                case eLineStat.lsZoomBox1:
                case eLineStat.lsZoomBox2:
                    dxbZoomWin.IsChecked = true;
                    break;
                case eLineStat.lsPan:
                case eLineStat.lsPanDrag:
                    dxbHand.IsChecked = true;
                    break;
                default:
                    dxbHand.IsChecked = false;
                    dxbZoomWin.IsChecked = false;
                    break;
            }
        }

        public void MapPanel1ZoomMap(object Sender, PointInfo pt, int scle)
        {
            // The map panel reports the new scale factor and screen reference point. The
            // background is rebuilt first, then the moving layer is redrawn at the scheduler's
            // current interpolation value, so vehicles are drawn over the updated background.
            mFrameScaleFactor = scle;
            ptScreen10 = pt;
            FillBack();
            PaintDynamic(SimSchedulerModel.gScheduler.m_interplt, false);
        }

        public void MapSettings1Click(object Sender, RoutedEventArgs e)
        {
            TfrmSimMapSettings mapSettingsForm = new TfrmSimMapSettings();
            _log.Info("SimTraffic - Map Settings");
            // Nothing changes when the settings dialog returns false. On acceptance the scheduler
            // is stopped and its scene rebuilt before anything is repainted.
            if (mapSettingsForm.Show(this, FrameSNet()))
            {
                SimSchedulerModel.gScheduler.StopScheduler();
                mSchedulerScene = SimSchedulerModel.gScheduler.MakeSchedulerScene();
                bool bKeepVehProfile = false;
                // The state is taken before repainting, so the second PaintDynamic(100, true) runs
                // only when a vehicle scene already existed.
                if (mVehiclesScene != null)
                {
                    bKeepVehProfile = true;
                }

                FillBack();
                PaintDynamic(0, false);
                if (bKeepVehProfile)
                {
                    PaintDynamic(100, true);
                }
            }
        }

        public void
            mCreateVehTrajectoryFileMenuClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Toggles whether the scheduler writes a vehicle trajectory file and mirrors the new
            // value into the export menu's check mark.
            SimSchedulerModel.gScheduler.mWriteVehTrajectoryFile =
                !(SimSchedulerModel.gScheduler.mWriteVehTrajectoryFile);
            miSSAMExport.IsChecked = SimSchedulerModel.gScheduler.mWriteVehTrajectoryFile;
        }

        public void miVideoRecParamscClick(object Sender, RoutedEventArgs e)
        {
            // Video settings open only when the loaded project has a file name. With an empty
            // name, a message is shown and the method returns.
            if (((CoreNetwork) FrameSNet()).project.FileName == string.Empty)
            {
                MessageBox.Show("Please open a valid Synchro file.");
                return;
            }

            _log.Info("SimTraffic - Transfer - Video Settings");
            ClearStatus();
            SimMainFrmUnit.VR.Show();
        }

        public void mRecord3DSpeedButtonClick(object Sender, RoutedEventArgs e)
        {
            // Flips the 3D recording flag; SetCreate3DGraphicsFile then applies the new value.
            mRecord3dMenuIsOn = !mRecord3dMenuIsOn;
            SetCreate3DGraphicsFile();
        }

        public void mruClick(object Sender, RoutedEventArgs e)
        {
        }

        public void NoGraphics1Click(object Sender, RoutedEventArgs e)
        {
            clearMapDisplay();
        }

        public void OpenBtnClick(object Sender, RoutedEventArgs e)
        {
            // The dialog starts from the current project file. When there is none, it starts in
            // the sample files folder.
            OpenDialog1.FileName = ((CoreNetwork) FrameSNet()).project.FileName;
            if (OpenDialog1.FileName == string.Empty)
            {
                OpenDialog1.InitialDirectory = CommonFolders.SampleFilesFolder();
            }

            // A cancelled or closed dialog gives null or false, and GetValueOrDefault turns both
            // into false, so nothing is opened.
            if (!OpenDialog1.ShowDialog(this).GetValueOrDefault())
            {
                return;
            }

            _log.Info("SimTraffic - Open File: " + OpenDialog1.FileName);
            // The playing state goes to OpenFile by ref, so OpenFile may change it, and the
            // playback panel is updated with the result. The file is added to the recent-documents
            // list only after OpenFile returns.
            bool isPlay = _playbackPanel.IsPlaying;
            OpenFile(OpenDialog1.FileName, false, ref isPlay, "");
            _playbackPanel.IsPlaying = isPlay;
            FRecentDocumentsController.Add(OpenDialog1.FileName);
        }

        public void ParamWnd(object Sender, RoutedEventArgs e)
        {
            // The scheduler is stopped before the calibration window opens. The window's starting
            // page depends on which menu item sent the click: vehicles 0, drivers 1, intervals and
            // volumes 2, and any other sender, including null, 3.
            SimSchedulerModel.gScheduler.StopScheduler();
            var calibs = new TParamWnd(this, (CoreNetwork) FrameSNet());
            calibs.Owner = this;
            int mode;
            if (Sender == miVehParams)
            {
                _log.Info("SimTraffic - Calibration - Vehicles");
                mode = 0;
            }
            else if (Sender == miDriverParams)
            {
                _log.Info("SimTraffic - Calibration - Drivers");
                mode = 1;
            }
            else if (Sender == miIntervalsandVolumes)
            {
                _log.Info("SimTraffic - Calibration - Intervals & Volumes");
                mode = 2;
            }
            else
            {
                _log.Info("SimTraffic - Calibration - UTDF Options");
                mode = 3;
            }

            calibs.show(mode);
        }

        public void PrinterSetup1Click(object Sender, RoutedEventArgs e)
        {
            PrintHelper.PrintSetup(this);
        }

        /// <summary>
        /// Serves two callers. With a preview_image, it renders one page into that DrawingContext
        /// for the preview window. With preview_image null, it prints for real: through the setup
        /// dialog when preview_print_info is null, or directly with the given print info otherwise.
        /// The window title is swapped for the map caption while printing. The title, enabled
        /// state, status and cursor are restored after the try/catch, so the restore also runs
        /// after a caught exception.
        /// </summary>
        public void
            PrintMapWindow(DrawingContext preview_image, TPrintInfo preview_print_info)
        {
            var printer = new TPrinterObject();
            var drawWorldMapPrint = new WorldInfo();
            var calculationWorldInfo = new WorldInfo();
            string oldCaption = string.Empty;
            string strDate = string.Empty;
            bool isPrintMapForm = false;
            bool isShowMapFormPrintSetupDlg = false;
            printer = new TPrinterObject();
            _log.Info("SimTraffic - Print Window");
            try
            {
                // The demo-licence check returns before the title is changed, so skipping the
                // restore code leaves nothing altered.
                if (CommonLicensingUnit.NoRecordingForDemoMessage())
                {
                    return;
                }

                oldCaption = Title;
                Title = GetMapFormCaption();
                // The description text is printed in the page decoration together with the frame's
                // Title, which at this point holds the map caption.
                strDate = GetMapFormDescription();
                if (preview_image != null)
                {
                    printer.SetPrintLayout(SimMainFrmUnit.ST7FrameWnd);
                    printer.mPrintInfo.Assign(preview_print_info);
                    // The DPI scale is the printer resolution divided by 96. For example, a 600
                    // dpi printer gives 6.25.
                    var previewDpi = new DpiScale(
                        PrintHelper.Printer.PrinterPageResolution.X.Value / 96d,
                        PrintHelper.Printer.PrinterPageResolution.Y.Value / 96d);
                    using (var printImage = new Direct2DImage(previewDpi, printer.PageDIPSize.X,
                               printer.PageDIPSize.Y, false))
                    {
                        // Fills drawWorldMapPrint through ref. It maps the map panel's current
                        // view onto the printer page and uses the Direct2D image as its output
                        // canvas.
                        SetWorldInfoScreenToPrint(new WorldInfoCanvas
                            {
                                canvas = printImage
                            }, PrintHelper.Printer.PrinterPageResolution, MapPanel1.mMapPanelImage, printer,
                            ref drawWorldMapPrint);
                        // The preview is clipped to the printed world rectangle, converted into
                        // output coordinates.
                        preview_image.PushClip(new RectangleGeometry(new Rect(
                            LineCalcGraphics.WorldToOutputX(drawWorldMapPrint,
                                drawWorldMapPrint.mWorldLeft),
                            LineCalcGraphics.WorldToOutputY(drawWorldMapPrint,
                                drawWorldMapPrint.mWorldTop),
                            LineCalcGraphics.WorldToOutputX(drawWorldMapPrint,
                                drawWorldMapPrint.mWorldRight),
                            LineCalcGraphics.WorldToOutputY(drawWorldMapPrint,
                                drawWorldMapPrint.mWorldBottom))));

                        // The live background is drawn before the map so the map appears on top of
                        // it.
                        if (MapPanel1.LiveBackgroundEnabled)
                        {
                            PrintLiveBackground(drawWorldMapPrint.mWorldOutputHandle.canvas, drawWorldMapPrint,
                                printer);
                        }

                        // The map transform is a uniform scale of mul/div followed by a move to
                        // the print rectangle's origin. For example, mul 3 and div 2 give a scale
                        // of 1.5.
                        PrintMap(drawWorldMapPrint.mWorldOutputHandle.canvas, drawWorldMapPrint, printer,
                            new RawMatrix3x2
                            (
                                (float) drawWorldMapPrint.mWorldToOutputMul /
                                (float) drawWorldMapPrint.mWorldToOutputDiv,
                                0, 0,
                                (float) drawWorldMapPrint.mWorldToOutputMul /
                                (float) drawWorldMapPrint.mWorldToOutputDiv,
                                (float) printer.mImagePrintRect.X, (float) printer.mImagePrintRect.Y
                            ));
                        if (mIsUsingBing)
                        {
                            PrintBingCopyrights(drawWorldMapPrint.mWorldOutputHandle.canvas, printer);
                        }

                        // The Direct2D drawing is finished before the image is read and drawn onto
                        // the printer canvas.
                        drawWorldMapPrint.mWorldOutputHandle.canvas.FinishDraw();
                        PrintHelper.Printer.Canvas.DrawImage(
                            drawWorldMapPrint.mWorldOutputHandle.canvas.CanvasImage,
                            new Rect(printer.mImagePrintRect.X, printer.mImagePrintRect.Y,
                                printer.mImagePrintRect.Width,
                                printer.mImagePrintRect.Height));

                        PrintHelper.Printer.Canvas.Pop();
                        // Page decoration goes onto the preview context, which Close then ends.
                        printer.PrintPageDecoration(preview_image,
                            SimMainFrmUnit.ST7FrameWnd.Title, strDate,
                            PrintHelper.Printer.PrinterPageResolution.X.Value / 96d);

                        preview_image.Close();
                    }
                }
                else
                {
                    isPrintMapForm = false;
                    // Without print info, the setup dialog is shown in a loop. The loop repeats
                    // only when the preview window returns true. A cancelled setup or a printer
                    // that fails validation ends the loop with nothing printed.
                    if (preview_print_info == null)
                    {
                        isShowMapFormPrintSetupDlg = true;
                        while (isShowMapFormPrintSetupDlg)
                        {
                            isShowMapFormPrintSetupDlg = false;
                            TfrmPrintingSetup calibs =
                                new TfrmPrintingSetup(this, MapPanel1);
                            if (
                                calibs.ShowPrintingSetup(false,
                                    FrameSNet(),
                                    ref printer.mPrintInfo))
                            {
                                if (PrintHelper.Printer
                                        .ValidatePrinter())
                                {
                                    if (calibs.mIsPrintPreview)
                                    {
                                        SimPrintWindowPreview
                                            calibs2 =
                                                new
                                                    SimPrintWindowPreview(
                                                        SimMainFrmUnit
                                                            .ST7FrameWnd);
                                        // The preview window renders its pages by calling this
                                        // method back with its own DrawingContext.
                                        calibs2.mShowPageCallback
                                            = PrintMapWindow;
                                        isShowMapFormPrintSetupDlg =
                                            calibs2
                                                .ShowPrintWindowPreview(
                                                    calibs
                                                        .mPrintingSetupPrintInfo,
                                                    FrameSNet()
                                                );
                                    }
                                    else
                                    {
                                        isPrintMapForm = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Given print info skips every dialog and prints directly.
                        printer.mPrintInfo.Assign(preview_print_info);
                        isPrintMapForm = true;
                    }

                    if (isPrintMapForm)
                    {
                        // The frame is disabled and shows a wait cursor while printing. The inner
                        // finally resets the cursor even if drawing or printing throws.
                        SimMainFrmUnit.ST7FrameWnd.IsEnabled = false;
                        SimMainFrmUnit.ST7FrameWnd.SetStatus("Printing Map", 0);
                        Mouse.OverrideCursor = Cursors.Wait;
                        try
                        {
                            PrintHelper.Printer.BeginDoc();
                            var printDpi = new DpiScale(
                                PrintHelper.Printer.PrinterPageResolution.X.Value / 96d,
                                PrintHelper.Printer.PrinterPageResolution.Y.Value / 96d);
                            printer.SetPrintLayout(SimMainFrmUnit.ST7FrameWnd);
                            using (var printImage = new Direct2DImage(printDpi, printer.PageDIPSize.X,
                                       printer.PageDIPSize.Y, true))
                            {
                                SetWorldInfoScreenToPrint(new WorldInfoCanvas
                                    {
                                        canvas = printImage
                                    }, PrintHelper.Printer.PrinterPageResolution, MapPanel1.mMapPanelImage,
                                    printer, ref drawWorldMapPrint);
                                // Copies the print world settings into calculationWorldInfo. In
                                // this branch PrintMap uses that copy, while the live background
                                // still uses drawWorldMapPrint.
                                PrintWorldInfoToCanvasWorlInfo(drawWorldMapPrint, ref calculationWorldInfo);
                                var canvas = drawWorldMapPrint.mWorldOutputHandle.canvas;
                                RenderTarget d2dContext = canvas.D2dContext;
                                // The original transform is saved so that both the transform and
                                // the clip can be undone before the page decoration is drawn.
                                RawMatrix3x2 oldTransform = d2dContext.Transform;
                                // Clips all map content to the image print rectangle, with
                                // per-primitive antialiasing on the clip edges.
                                d2dContext.PushAxisAlignedClip(new RawRectangleF(
                                        (float) printer.mImagePrintRect.X, (float) printer.mImagePrintRect.Y,
                                        (float) printer.mImagePrintRect.Right, (float) printer.mImagePrintRect.Bottom),
                                    AntialiasMode.PerPrimitive);
                                // Translates to the print rectangle's origin so the live
                                // background is placed inside the image area.
                                d2dContext.Transform = new RawMatrix3x2(1, 0, 0, 1,
                                    (float) printer.mImagePrintRect.X, (float) printer.mImagePrintRect.Y);
                                if (MapPanel1.LiveBackgroundEnabled)
                                {
                                    PrintLiveBackground(canvas, drawWorldMapPrint, printer);
                                }

                                PrintMap(canvas, calculationWorldInfo, printer,
                                    new RawMatrix3x2
                                    (
                                        (float) drawWorldMapPrint.mWorldToOutputMul /
                                        (float) drawWorldMapPrint.mWorldToOutputDiv,
                                        0, 0,
                                        (float) drawWorldMapPrint.mWorldToOutputMul /
                                        (float) drawWorldMapPrint.mWorldToOutputDiv,
                                        (float) printer.mImagePrintRect.X, (float) printer.mImagePrintRect.Y
                                    ));
                                d2dContext.Transform = new RawMatrix3x2(1, 0, 0, 1,
                                    (float) printer.mImagePrintRect.X, -(float) printer.mImagePrintRect.Y);
                                if (mIsUsingBing)
                                {
                                    PrintBingCopyrights(canvas, printer);
                                }

                                // The transform is restored and the clip popped first, so the
                                // decoration can draw anywhere on the page.
                                d2dContext.Transform = oldTransform;
                                d2dContext.PopAxisAlignedClip();
                                canvas.PrintPageDecorationD2D(SimMainFrmUnit.ST7FrameWnd.Title, strDate,
                                    PrintHelper.Printer.PrinterPageResolution.X.Value / 96d, printer);
                                // The canvas drawing is finished before the page is sent to the
                                // printer.
                                canvas.FinishDraw();
                                try
                                {
                                    // Sends the page to the named printer queue. The job name is
                                    // the network file name plus " - Screen Print", and the job
                                    // includes the current print ticket's XML and the page size in
                                    // DIPs. An IOException shows the printer's error message; any
                                    // other exception reaches the outer catch.
                                    canvas.Print(PrintHelper.Printer.PrinterQueue.FullName,
                                        SimMainFrmUnit.ST7FrameWnd.GetNetworkFileName() + " - Screen Print",
                                        PrintHelper.Printer.PrinterTicket.GetXmlStream().ToArray(),
                                        (float) printer.PageDIPSize.X, (float) printer.PageDIPSize.Y);
                                }
                                catch (IOException)
                                {
                                    MessageBox.Show(PrintHelper.Printer.PrintErrorMessage,
                                        PrintHelper.Printer.PrintErrorCaption, MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                                }
                            }
                        }
                        finally
                        {
                            Mouse.OverrideCursor = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and passed to the common exception handler at critical
                // level. Execution then continues to the restore code below.
                _log.Info("SimTraffic - Print Window exception: " + e.Message);
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,
                    e.Message,
                    "TST7FrameWnd.PrintMapWindow",
                    TExceptionLevel.elCritical, "Main");
            }

            // Restores the frame after every path that gets past the licence check, the preview
            // callback path included.
            SimMainFrmUnit.ST7FrameWnd.IsEnabled = true;
            SimMainFrmUnit.ST7FrameWnd.SetStatus(string.Empty, 0);
            Mouse.OverrideCursor = null;
            Title = oldCaption;
        }

        public void PrintWindow1Click(object Sender, EventArgs e)
        {
            try
            {
                // Passing null for both arguments starts the interactive setup and print path. Any
                // exception that leaves PrintMapWindow is logged here and its message shown to the
                // user.
                PrintMapWindow(null, null);
            }
            catch (Exception ex)
            {
                _log.Info("SimTraffic Print exception: " + ex.Message);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
