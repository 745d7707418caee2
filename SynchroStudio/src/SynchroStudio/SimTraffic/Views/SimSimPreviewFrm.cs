/*
 * A print-preview window that shows one page image inside a root panel and lets the user change
 * page, choose a zoom and pan by dragging, by keys or by the mouse wheel. ShowPage, SendToPrint,
 * BackButtonAction and SpeedButton1Action have empty bodies here, so a derived class supplies the
 * page drawing and printing. SetPreviewImage sizes the image from the printer page and the chosen
 * zoom, and every pan path then goes through moveClientBox, which clamps or centres the image by
 * setting its margin. Form_Load restores the zoom choice and window position, sizes the image and
 * shows page 1. FormDestroy saves them under the same key.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.SimTraffic;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Views
{
    public partial class TfrmReportPreview : Window
    {
        /// <summary>
        /// True only between a mouse press on the image and its release; mouse moves pan the image
        /// only while it is set.
        /// </summary>
        internal bool bDragging;
        /// <summary>
        /// Pointer position relative to the image at the press. Subtracting it from the later
        /// position plus the margin keeps the grabbed point under the pointer.
        /// </summary>
        internal int dragX1;
        internal int dragy1;
        /// <summary>
        /// Page number read by all page navigation, with 1 as the first page.
        /// </summary>
        internal int mCurShowPage;
        /// <summary>
        /// Last page number; if it is still 0 at load it becomes 9999.
        /// </summary>
        internal int mPreviewMaxShowPage;
        internal SimNetwork mPreviewNet;
        /// <summary>
        /// Set from the zoom combo index and read by SetPreviewImage.
        /// </summary>
        internal SIM_PrintPreviewZoom mPreviewZoom;

        public TfrmReportPreview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cancel unless closed through Print (Ok) or the Back button (Abort).
        /// </summary>
        public TModalResult ModalResult { get; protected set; } = TModalResult.mrCancel;
        /// <summary>
        /// Preview scale relative to the printer's own page zoom, set by SetPreviewImage as newZoom
        /// divided by Printer.PageZoom.
        /// </summary>
        public double PageZoom { get; protected set; } = 1.0;

        public void BackButtonClick(object Sender)
        {
            BackButtonAction();
        }

        public void ClientBox_MouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            bDragging = true;
            dragX1 = (int)e.GetPosition(mReportPreviewImage).X;
            dragy1 = (int)e.GetPosition(mReportPreviewImage).Y;
            // Capture keeps move and release events coming to the image even if the pointer leaves
            // it during a drag.
            mReportPreviewImage.CaptureMouse();
        }

        public void ClientBox_MouseMove(object Sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
            if (bDragging)
            {
                // Example: press at x=50 with margin left -100; when the pointer reports x=30 the
                // new left is 30 - 100 - 50 = -120, so the image follows the pointer 20 units
                // left.
                moveClientBox(
                    (int)(e.GetPosition(mReportPreviewImage).X + mReportPreviewImage.Margin.Left - dragX1),
                    (int)(e.GetPosition(mReportPreviewImage).Y + mReportPreviewImage.Margin.Top - dragy1));
            }
        }

        public void ClientBox_MouseLeave(object Sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        public void ClientBox_MouseUp(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bDragging)
            {
                moveClientBox(
                    (int)(e.GetPosition(mReportPreviewImage).X + mReportPreviewImage.Margin.Left - dragX1),
                    (int)(e.GetPosition(mReportPreviewImage).Y + mReportPreviewImage.Margin.Top - dragy1));
                // The final position is applied before the drag flag is cleared.
                bDragging = false;
            }

            // Capture is released on every release, whether or not a drag was active.
            mReportPreviewImage.ReleaseMouseCapture();
        }

        public void FirstPage_Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            ShowPage(1);
        }

        public void FormActivate(object Sender)
        {
        }

        public void FormDestroy(object Sender, System.EventArgs e)
        {
            // Saved under the same key that Form_Load reads back.
            SynchroDesktopSession.ProjectModel.UserSettings.SetZoomSelection(GrapHelpUnitUnit.REGKEY_PREVIEW60,
                ZoomComboBox.SelectedIndex);
            this.SaveWindowPosition(GrapHelpUnitUnit.REGKEY_PREVIEW60);
        }

        public void FormMouseWheel(object Sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // The wheel is turned into synthetic PageUp or PageDown key events so it follows the
            // same scroll-then-flip rules. A zero delta counts as PageDown.
            if (e.Delta > 0)
            {
                Form_KeyDown(this, new System.Windows.Input.KeyEventArgs(Keyboard.PrimaryDevice,
                    PresentationSource.FromVisual(this), e.Timestamp,
                    System.Windows.Input.Key.PageUp));
            }
            else
            {
                Form_KeyDown(this, new System.Windows.Input.KeyEventArgs(Keyboard.PrimaryDevice,
                    PresentationSource.FromVisual(this), e.Timestamp,
                    System.Windows.Input.Key.PageDown));
            }

            e.Handled = true;
        }

        public void Form_KeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            // Starts from the current margin, so keys not listed below just reapply the clamping
            // in moveClientBox.
            int newLeft = (int)mReportPreviewImage.Margin.Left;
            int newTop = (int)mReportPreviewImage.Margin.Top;

            switch (e.Key)
            {
                case Key.PageDown:
                    // If the image bottom is still below the panel bottom, scroll up by 80% of the
                    // panel height (panel 500 scrolls by 400). Otherwise advance a page and start
                    // at its top left.
                    if (newTop + mReportPreviewImage.Height - 1 > rootPanel.ActualHeight)
                    {
                        newTop = (int)(newTop -
                                       Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.8), MidpointRounding.ToEven));
                    }
                    else if (mCurShowPage < mPreviewMaxShowPage)
                    {
                        newLeft = 0;
                        newTop = 0;
                        ShowPage(mCurShowPage + 1);
                    }

                    break;

                case Key.PageUp:
                    // If the image top is above the panel, scroll down by 80%. Otherwise go back a
                    // page with its bottom aligned to the panel bottom.
                    if (newTop < 0)
                    {
                        newTop = (int)(newTop +
                                       Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.8), MidpointRounding.ToEven));
                    }
                    else if (mCurShowPage > 1)
                    {
                        newTop = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
                        ShowPage(mCurShowPage - 1);
                    }

                    break;

                case Key.End:
                    // The view is aligned to the bottom even when the last page is already shown.
                    if (mCurShowPage < mPreviewMaxShowPage)
                    {
                        ShowPage(mPreviewMaxShowPage);
                    }

                    newTop = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
                    break;

                case Key.Home:
                    if (mCurShowPage > 1)
                    {
                        ShowPage(1);
                    }

                    newTop = 0;
                    newLeft = 0;
                    break;

                case Key.Left:
                    // Left raises the margin, moving the image right to reveal its left side, by
                    // 40% of the panel width.
                    newLeft = (int)(newLeft +
                                    Math.Round(Convert.ToDouble(rootPanel.ActualWidth * 0.4), MidpointRounding.ToEven));
                    break;

                case Key.Right:
                    newLeft = (int)(newLeft -
                                    Math.Round(Convert.ToDouble(rootPanel.ActualWidth * 0.4), MidpointRounding.ToEven));
                    break;

                case Key.Up:
                    // Works like PageUp but scrolls by 40% of the panel height.
                    if (newTop < 0)
                    {
                        newTop = (int)(newTop +
                                       Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.4), MidpointRounding.ToEven));
                    }
                    else if (mCurShowPage > 1)
                    {
                        newTop = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
                        ShowPage(mCurShowPage - 1);
                    }

                    break;

                case Key.Down:
                    // Works like PageDown but scrolls by 30%, with no one-unit tolerance on the
                    // bottom edge test.
                    if (newTop + mReportPreviewImage.Height > rootPanel.ActualHeight)
                    {
                        newTop = (int)(newTop -
                                       Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.3), MidpointRounding.ToEven));
                    }
                    else if (mCurShowPage < mPreviewMaxShowPage)
                    {
                        newLeft = 0;
                        newTop = 0;
                        ShowPage(mCurShowPage + 1);
                    }

                    break;
            }

            // Every key path ends here, so out-of-range offsets are corrected before they are
            // applied.
            moveClientBox(newLeft, newTop);
        }

        public void Form_Load(object Sender, System.Windows.RoutedEventArgs e)
        {
            bDragging = false;
            // A page count of 0 is treated as unknown, and 9999 serves as the upper bound.
            if (mPreviewMaxShowPage == 0)
                mPreviewMaxShowPage = 9999;
            ZoomComboBox.SelectedIndex =
                SynchroDesktopSession.ProjectModel.UserSettings.GetZoomSelection(GrapHelpUnitUnit.REGKEY_PREVIEW60);
            this.RestoreWindow(GrapHelpUnitUnit.REGKEY_PREVIEW60);
            // The image is sized before the first page is shown.
            SetPreviewImage();
            ShowPage(1);
        }

        public void Form_Resize(object Sender, System.Windows.RoutedEventArgs e)
        {
            // After a resize the current offset is clamped or centred again against the new panel
            // size.
            moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);
        }

        public void LastPage_Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            ShowPage(mPreviewMaxShowPage);
        }

        public void NextPage_Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            ShowPage(mCurShowPage + 1);
        }

        public void PrevPage_Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            // Guard keeps the page number at 1 or above.
            if (mCurShowPage > 1)
            {
                ShowPage(mCurShowPage - 1);
            }
        }

        public void PrintCmd_Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            SendToPrint();
            // Ok is set only after SendToPrint returns.
            ModalResult = TModalResult.mrOk;
            Close();
        }

        public void SpeedButton1Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            SpeedButton1Action();
        }

        public void ZoomComboBoxChange(object Sender, SelectionChangedEventArgs e)
        {
            // Indexes outside 0..6, such as -1 when nothing is selected, keep the previous zoom
            // but still resize and redraw.
            int index = ((ComboBox)Sender).SelectedIndex;
            if (index == 0)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_TO_HEIGHT;
            }
            else if (index == 1)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_TO_WIDTH;
            }
            else if (index == 2)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_50_PERCENT;
            }
            else if (index == 3)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_100_PERCENT;
            }
            else if (index == 4)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_150_PERCENT;
            }
            else if (index == 5)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_200_PERCENT;
            }
            else if (index == 6)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_400_PERCENT;
            }

            SetPreviewImage();
            // The current page is redrawn at the new image size.
            ShowPage(mCurShowPage);
        }
               
        protected virtual void SendToPrint()
        {
        }

        protected virtual void BackButtonAction()
        {
        }

        /// <summary>
        /// Horizontally, an image narrower than the panel is centred whatever l is asked for.
        /// Otherwise l is clamped to between panel width minus image width and 0. Example: panel
        /// 800 and image 1000 turn l=50 into 0 and l=-300 into -200.
        /// </summary>
        public void moveClientBox(int l, int t)
        {
            if (mReportPreviewImage.Width <= rootPanel.ActualWidth)
            {
                l = (int)((rootPanel.ActualWidth - mReportPreviewImage.Width) / 2.0);
            }
            else if (l > 0)
            {
                l = 0;
            }
            else if (l + mReportPreviewImage.Width < rootPanel.ActualWidth)
            {
                l = (int)(rootPanel.ActualWidth - mReportPreviewImage.Width);
            }

            // Vertically, an image that fits below the top panel is centred in the remaining
            // height: panel 600, top panel 40 and image 500 give t=30. Otherwise a t past the top
            // panel height resets to 0, and a gap below the image is closed by aligning its
            // bottom.
            if (mReportPreviewImage.Height <= rootPanel.ActualHeight - TopPanel.ActualHeight)
            {
                t = (int)((rootPanel.ActualHeight - TopPanel.ActualHeight - mReportPreviewImage.Height) / 2.0);
            }
            else if (t > TopPanel.ActualHeight)
            {
                t = 0;
            }
            else if (t + mReportPreviewImage.Height < rootPanel.ActualHeight)
            {
                t = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
            }

            // Only the left and top margins position the image.
            mReportPreviewImage.Margin = new Thickness(l, t, 0, 0);
        }

        private void SetPreviewImage()
        {
            int newPreviewWidth, newPreviewHeight;
            int pageWidth, pageHeight;
            double newZoom = 0;

            int vXdpi = PrintHelper.Printer.PrinterPageResolution.X.Value;
            int vYdpi = PrintHelper.Printer.PrinterPageResolution.Y.Value;
            var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(this);
            var physicalDpiX = dpi.PixelsPerInchX;
            var physicalDpiY = dpi.PixelsPerInchY;
            // The page size is turned into printer dots (screen units divided by screen DPI, times
            // printer DPI), with width and height swapped for landscape. Example: PageWidth 816,
            // screen 96, printer 600 gives 5100 dots.
            if (PrintHelper.Printer.PrinterPageOrientation == System.Printing.PageOrientation.Landscape)
            {
                pageHeight = (int)(PrintHelper.Printer.PageWidth / physicalDpiX * vXdpi);
                pageWidth = (int)(PrintHelper.Printer.PageHeight / physicalDpiY * vYdpi);
            }
            else
            {
                pageWidth = (int)(PrintHelper.Printer.PageWidth / physicalDpiX * vXdpi);
                pageHeight = (int)(PrintHelper.Printer.PageHeight / physicalDpiY * vYdpi);
            }

            // Converting back to screen pixels gives roughly the page's screen size again: 5100 *
            // 96 / 600 = 816, apart from truncation.
            newPreviewWidth = (int)Math.Round(pageWidth * physicalDpiX / vXdpi, MidpointRounding.ToEven);
            newPreviewHeight = (int)Math.Round(pageHeight * physicalDpiY / vYdpi, MidpointRounding.ToEven);
            if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_50_PERCENT)
            {
                newZoom = 0.5;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_100_PERCENT)
            {
                newZoom = 1;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_150_PERCENT)
            {
                newZoom = 1.5;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_200_PERCENT)
            {
                newZoom = 2;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_400_PERCENT)
            {
                newZoom = 4;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_TO_HEIGHT)
            {
                // Fit-to-height scales by the panel height minus the top panel, times
                // Printer.PageZoom, which cancels out below. Panel 700, top panel 40 and page 1056
                // give an image height of 660. If the layout size is still 0, newZoom stays 0 and
                // the image collapses to 0 by 0.
                if (newPreviewHeight > 0 && rootPanel.ActualHeight > 0)
                {
                    newZoom = (rootPanel.ActualHeight - TopPanel.Height) / newPreviewHeight *
                              PrintHelper.Printer.PageZoom;
                }
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_TO_WIDTH)
            {
                if (newPreviewWidth > 0 && rootPanel.ActualWidth > 0)
                {
                    newZoom = rootPanel.ActualWidth / newPreviewWidth * PrintHelper.Printer.PageZoom;
                }
            }

            // Dividing by Printer.PageZoom undoes the factor folded into the fit zooms, and scales
            // the fixed percentages by its inverse.
            mReportPreviewImage.Width = Math.Round(Convert.ToDouble((newZoom * newPreviewWidth) / PrintHelper.Printer.PageZoom),
                MidpointRounding.ToEven);
            mReportPreviewImage.Height =
                Math.Round(Convert.ToDouble((newZoom * newPreviewHeight) / PrintHelper.Printer.PageZoom),
                    MidpointRounding.ToEven);
           
            PageZoom = newZoom / PrintHelper.Printer.PageZoom;
            // Forces a full collection and blocks until pending finalizers have run, on every zoom
            // change and at load.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Draws a preview page background only when nDoView is positive. nDoView is a percentage
        /// of the image height: with height 1000 and nDoView 50, a 1001 by 600 white fill is drawn,
        /// then a 1000 by 500 outlined white page.
        /// </summary>
        public void SetPrintPreviewMapping(System.Windows.Media.DrawingContext canv, int nDoView)
        {
            System.Windows.Point szWorld = default;
            System.Windows.Point szViewport = default;
            szWorld.X = PrintHelper.Printer.PrinterPageResolution.X.Value;
            szWorld.Y = PrintHelper.Printer.PrinterPageResolution.Y.Value;
            szViewport.X = mReportPreviewImage.Width;
            szViewport.Y = mReportPreviewImage.Height;
            if (nDoView > 0)
            {
                canv.DrawRectangle(System.Windows.Media.Brushes.White, null,
                    new Rect(0, 0, szViewport.X + 1, DelphiFunctions.MulDiv((int)szViewport.Y, nDoView, 100) + 100));
                System.Windows.Media.Pen penshadow = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1);
                canv.DrawRectangle(System.Windows.Media.Brushes.White, penshadow,
                    new Rect(0, 0, szViewport.X, DelphiFunctions.MulDiv((int)szViewport.Y, nDoView, 100)));
            }
        }

        /// <summary>
        /// Empty here. A derived class draws the requested page.
        /// </summary>
        protected virtual void ShowPage(int newPge)
        {
        }

        protected virtual void SpeedButton1Action()
        {
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel is set explicitly, even though it is already the default result.
            ModalResult = TModalResult.mrCancel;
            Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Abort tells the caller the user chose to go back rather than cancel or print.
            ModalResult = TModalResult.mrAbort;
            this.Close();
        }
    }
}
