/*
 * A print-preview window that shows one page at a time in the image mReportPreviewImage and lets
 * the user move through pages, pan over a page and change the zoom. Keys, the mouse wheel, toolbar
 * buttons and mouse dragging all change the image's Margin, and moveClientBox clamps every such
 * change to the panel. SetPreviewImage sizes the image from the printer page and the screen DPI
 * for the chosen zoom mode and must run before ShowPage, so a page is always drawn at its current
 * size. Rendering, printing and the extra buttons go through protected virtual hooks that are
 * empty here. Form_Load restores the zoom index and window position, and FormDestroy saves them
 * under the same key.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;

using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynPreviewFrm : Window
    {
        /// <summary>
        /// True from the moment a mouse button is pressed on the image until it is released; mouse
        /// moves pan the image only while it is set.
        /// </summary>
        internal bool bDragging;
        /// <summary>
        /// The point, in the image's own coordinates, where the drag began; it is kept under the
        /// cursor while dragging.
        /// </summary>
        internal int dragX1;
        internal int dragy1;
        /// <summary>
        /// One-based number of the page on show; the navigation code compares it with 1 and with
        /// mPreviewMaxShowPage.
        /// </summary>
        internal int mCurShowPage;
        /// <summary>
        /// Highest page number that navigation allows; Form_Load replaces 0 with 9999 so that
        /// next-page moves are not blocked at page 1.
        /// </summary>
        internal int mPreviewMaxShowPage;
        internal SynNetwork mPreviewNet;
        internal SIM_PrintPreviewZoom mPreviewZoom;

        /// <summary>
        /// Starts as Cancel; closing is Ok after printing, Retry after Back and Cancel after
        /// Cancel.
        /// </summary>
        public TModalResult ModalResult { get; protected set; } = TModalResult.mrCancel;
        /// <summary>
        /// The preview scale divided by the printer's PageZoom, set by SetPreviewImage.
        /// </summary>
        public double PageZoom { get; protected set; } = 1.0;

        public SynPreviewFrm()
        {
            InitializeComponent();
        }

        public void BackButtonClick(object Sender, RoutedEventArgs e)
        {
            BackButtonAction();
        }

        public void ClientBox_MouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            bDragging = true;
            dragX1 = (int)e.GetPosition(mReportPreviewImage).X;
            dragy1 = (int)e.GetPosition(mReportPreviewImage).Y;
            // Capturing the mouse makes move and up events reach the image even when the pointer
            // leaves it during a drag.
            mReportPreviewImage.CaptureMouse();
        }

        public void ClientBox_MouseMove(object Sender, System.Windows.Input.MouseEventArgs e)
        {
            // Check For Dragging
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
            if (bDragging)
            {
                // Pointer position in the image plus the current margin is the pointer position in
                // the parent, and taking away the grab offset keeps the grabbed point under the
                // cursor. Example: grabbed at x=50 with margin -100, pointer now at image x=80
                // gives 80-100-50=-70, which moves the image 30 right.
                moveClientBox(
                 (int)(e.GetPosition(mReportPreviewImage).X + mReportPreviewImage.Margin.Left - dragX1),
                 (int)(e.GetPosition(mReportPreviewImage).Y + mReportPreviewImage.Margin.Top - dragy1));
            }
        }


        public void ClientBox_MouseLeave(object Sender, System.Windows.Input.MouseEventArgs e)
        {
            // Mouse.OverrideCursor applies to the whole application, so the hand cursor set on
            // move is cleared here.
            System.Windows.Input.Mouse.OverrideCursor = null;
        }


        public void ClientBox_MouseUp(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
           
            if (bDragging)
            {
                moveClientBox(
                    (int)(e.GetPosition(mReportPreviewImage).X + mReportPreviewImage.Margin.Left - dragX1),
                    (int)(e.GetPosition(mReportPreviewImage).Y + mReportPreviewImage.Margin.Top - dragy1));
                bDragging = false;
            }

            // Capture is released even when no drag was under way.
            mReportPreviewImage.ReleaseMouseCapture();
        }

        public void FirstPage_Click(object Sender, RoutedEventArgs e)
        {
            ShowPage(1);
        }

        public void FormDestroy(object Sender, EventArgs e)
        {
            // Uses the same key that Form_Load reads, so the zoom and window position come back on
            // the next open.
            SynchroDesktopSession.ProjectModel.UserSettings.SetZoomSelection(GrapHelpUnitUnit.REGKEY_PREVIEW60, ZoomComboBox.SelectedIndex);
            this.SaveWindowPosition(GrapHelpUnitUnit.REGKEY_PREVIEW60);
        }

        public void FormMouseWheel(object Sender, MouseWheelEventArgs e)
        {
            // Wheel up acts as Page Up and wheel down, or a zero delta, as Page Down, so both
            // share one navigation path; Handled stops the wheel event from going on to other
            // elements.
            if (e.Delta > 0)
            {
                KeyEventArgs keyEventArgs = new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(this), e.Timestamp, Key.Prior);
                this.Form_KeyDown(this, keyEventArgs);
            }
            else
            {
                KeyEventArgs keyEventArgs = new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(this), e.Timestamp, Key.Next);

                Form_KeyDown(this, keyEventArgs);
            }
            e.Handled = true;
        }

        public void Form_KeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            // Starts from the current margin, where a negative top means the page is scrolled
            // down; each case changes l or t and moveClientBox then clamps the result.
            int l = (int)mReportPreviewImage.Margin.Left;
            int t = (int)mReportPreviewImage.Margin.Top;
            switch (e.Key)
            {
                case Key.Next:
                    // While the page bottom is still below the view it scrolls up by 80% of the
                    // panel height (a 500-pixel panel gives 400); otherwise it opens the next page
                    // at top-left.
                    if (t + mReportPreviewImage.Height - 1 > rootPanel.ActualHeight)
                    {
                        // On the Same Page, Move up
                        t = (int)(t - Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.8), MidpointRounding.ToEven));
                    }
                    else
                    {
                        // On next Page Top
                        if (mCurShowPage < mPreviewMaxShowPage)
                        {
                            l = 0; t = 0;
                            ShowPage(mCurShowPage + 1);
                        }
                    }
                    break;
                case Key.Prior:
                    // A negative top means part of the page is hidden above, so it scrolls down;
                    // at the top it opens the previous page and shows its bottom.
                    if (t < 0)
                    {
                        // On the Same Page, Move down
                        t = (int)(t + Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.8), MidpointRounding.ToEven));
                    }
                    else
                    {
                        // On Previous Page 
                        if (mCurShowPage > 1)
                        {
                            // Panel height minus image height is negative when the page is taller
                            // than the view, which aligns the page bottom with the panel bottom.
                            t = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
                            ShowPage(mCurShowPage - 1);
                        }
                    }
                    break;
                case Key.End:

                    // On Last Page
                    if (mCurShowPage < mPreviewMaxShowPage)
                    {
                        ShowPage(mPreviewMaxShowPage);
                    }

                    // Shows the bottom of the last page.
                    t = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
                    break;
                case Key.Home:

                    // On First Page
                    if (mCurShowPage > 1)
                    {
                        ShowPage(1);
                    }

                    t = 0; l = 0;
                    break;
                case Key.Left:
                    // Move left
                    l = (int)(l + Math.Round(Convert.ToDouble(rootPanel.ActualWidth * 0.4), MidpointRounding.ToEven));
                    break;
                case Key.Right:
                    // Move Right
                    l = (int)(l - Math.Round(Convert.ToDouble(rootPanel.ActualWidth * 0.4), MidpointRounding.ToEven));
                    break;
                case Key.Up:
                    // Like Page Up but with a 40% step.
                    if (t < 0)
                    {
                        // Move down on the Same Page
                        t = (int)(t + Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.4), MidpointRounding.ToEven));
                    }
                    else
                    {
                        // On previous Page Bottom
                        if (mCurShowPage > 1)
                        {
                            t = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
                            ShowPage(mCurShowPage - 1);
                        }
                    }
                    break;
                case Key.Down:
                    // Like Page Down but with a 30% step.
                    if (t + mReportPreviewImage.Height > rootPanel.ActualHeight)
                    {
                        // move up on the Same Page
                        t = (int)(t - Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.3), MidpointRounding.ToEven));
                    }
                    else
                    {
                        //  on next Page  Top
                        if (mCurShowPage < mPreviewMaxShowPage)
                        {
                            l = 0; t = 0;
                            ShowPage(mCurShowPage + 1);
                        }
                    }
                    break;
            }
            // Runs in every case, including keys not handled above, so the margin is always
            // clamped.
            moveClientBox(l, t);
        }

        public void Form_Load(object Sender, RoutedEventArgs e)
        {
            // ################################## Reset ######################################
            bDragging = false;
            if (mPreviewMaxShowPage == 0)
                mPreviewMaxShowPage = 9999;

            // The zoom index is restored before SetPreviewImage so that the first page is sized
            // for it.
            ZoomComboBox.SelectedIndex = SynchroDesktopSession.ProjectModel.UserSettings.GetZoomSelection(GrapHelpUnitUnit.REGKEY_PREVIEW60);
            this.RestoreWindow(GrapHelpUnitUnit.REGKEY_PREVIEW60);
            SetPreviewImage();
            ShowPage(1);
        }

        public void Form_Resize(object Sender, EventArgs e)
        {
            // Re-clamps the current margin to the new panel size; the image size is not worked out
            // again here.
            moveClientBox((int)(this.mReportPreviewImage.Margin.Left), (int)(this.mReportPreviewImage.Margin.Top));
        }

        public void LastPage_Click(object Sender, RoutedEventArgs e)
        {
            ShowPage(SetTotal());
        }

        /// <summary>
        /// Calls ShowPageForTotal for each page from 2 up to mPreviewMaxShowPage and returns the
        /// last number reached, which is mPreviewMaxShowPage, or 1 when that is 1 or less.
        /// </summary>
        private int SetTotal()
        {
            int min = 1;
            while (min < mPreviewMaxShowPage)
            {
                if (min == mPreviewMaxShowPage)
                {
                    return min;
                }
                min++;
                ShowPageForTotal(min);
            }
            return min;
        }

        public void NextPage_Click(object Sender, RoutedEventArgs e)
        {
            ShowPage(mCurShowPage + 1);
        }

        public void PrevPage_Click(object Sender, RoutedEventArgs e)
        {
            if (mCurShowPage > 1)
            {
                ShowPage(mCurShowPage - 1);
            }
        }

        public void PrintCmd_Click(object Sender, RoutedEventArgs e)
        {
            // The print hook runs before the result is set and the window closes.
            SendToPrint();
            ModalResult = TModalResult.mrOk;
            this.Close();
        }

        public void SpeedButton1Click(object Sender, RoutedEventArgs e)
        {
            SpeedButton1Action();
        }

        public void ZoomComboBoxChange(object Sender, SelectionChangedEventArgs e)
        {
            int curSel = ((ComboBox)Sender).SelectedIndex;
            // Indexes 0 to 6 map in order to fit-height, fit-width, 50%, 100%, 150%, 200% and
            // 400%; any other index leaves the mode as it was.
            if (curSel == 0)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_TO_HEIGHT;
            }
            else if (curSel == 1)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_TO_WIDTH;
            }
            else if (curSel == 2)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_50_PERCENT;
            }
            else if (curSel == 3)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_100_PERCENT;
            }
            else if (curSel == 4)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_150_PERCENT;
            }
            else if (curSel == 5)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_200_PERCENT;
            }
            else if (curSel == 6)
            {
                mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_400_PERCENT;
            }

            // Resizes the image first, then draws the current page again at the new size.
            SetPreviewImage();
            ShowPage(mCurShowPage);
        }

        protected virtual void SendToPrint()
        {
        }

        public void moveClientBox(int l, int t)
        {
            // A page narrower than the panel is centred. A wider one is clamped so its left edge
            // is never right of 0 and its right edge never left of the panel edge: with panel 800
            // and image 1000, l stays within -200..0.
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

            // Vertically the free space is the panel height minus TopPanel. A page that fits is
            // centred in it; otherwise a top below TopPanel's height snaps to 0 and a gap under
            // the page aligns its bottom with the panel.
            if (mReportPreviewImage.Height <= (rootPanel.ActualHeight - TopPanel.ActualHeight))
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
            mReportPreviewImage.Margin = new Thickness(l, t, 0, 0);
        }

        private void SetPreviewImage()
        {
            // =============================================================================
            // # Set Image Size
            int nPrevAutoWidth;
            int nPrevAutoHeight;
            double nPreviewScale;

            // Printer dots per inch and screen pixels per inch are used to convert the page
            // between device and screen units.
            int res_x = SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PrinterPageResolution.X.Value;
            int res_y = SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PrinterPageResolution.Y.Value;
            DpiScale dpi = VisualTreeHelper.GetDpi(this);
            double logpix_x = dpi.PixelsPerInchX;
            double logpix_y = dpi.PixelsPerInchY;


            int page_width;
            int page_height;
            if (SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PrinterPageOrientation == PageOrientation.Landscape)
            {
                // Page size divided by screen DPI times printer resolution gives printer dots: 816
                // / 96 * 600 = 5100. The landscape and portrait branches give page_width and
                // page_height swapped values.
                page_width = (int)(SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageWidth / logpix_x * res_x);
                page_height = (int)(SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageHeight / logpix_y * res_y);
            }
            else
            {
                page_height = (int)(SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageWidth / logpix_x * res_x);
                page_width = (int)(SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageHeight / logpix_y * res_y);
            }

            // Converts back to screen pixels (5100 * 96 / 600 = 816), the auto width coming from
            // page_height and the auto height from page_width.
            nPrevAutoWidth = (int)Math.Round(page_height * logpix_x / res_x, MidpointRounding.ToEven);
            nPrevAutoHeight = (int)Math.Round(page_width * logpix_y / res_y, MidpointRounding.ToEven);

            // Stays 0 when a fit mode has no panel size yet, which makes the image 0 by 0.
            nPreviewScale = 0;

            if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_50_PERCENT)
            {
                nPreviewScale = 0.5;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_100_PERCENT)
            {
                nPreviewScale = 1;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_150_PERCENT)
            {
                nPreviewScale = 1.5;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_200_PERCENT)
            {
                nPreviewScale = 2;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_400_PERCENT)
            {
                nPreviewScale = 4;
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_TO_HEIGHT)
            {
                if (nPrevAutoHeight > 0 && rootPanel.ActualHeight > 0)
                {
                    // PageZoom is multiplied in here and divided out again below, so the image
                    // height equals the free height. Example: free height 600 and auto height 1056
                    // give a scale of about 0.568, and the height becomes 600.
                    nPreviewScale = ((rootPanel.ActualHeight - TopPanel.Height) / nPrevAutoHeight) * SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageZoom;
                }
            }
            else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_TO_WIDTH)
            {
                if (nPrevAutoWidth > 0 && rootPanel.ActualWidth > 0)
                {
                    // Same as fit-height but uses the full panel width, with no TopPanel taken
                    // off.
                    nPreviewScale = (rootPanel.ActualWidth / nPrevAutoWidth) * SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageZoom;
                }
            }
            mReportPreviewImage.Width = (Math.Round(Convert.ToDouble(nPreviewScale * nPrevAutoWidth / SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageZoom), MidpointRounding.ToEven));
            mReportPreviewImage.Height = (Math.Round(Convert.ToDouble(nPreviewScale * nPrevAutoHeight / SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageZoom), MidpointRounding.ToEven));
            // Stored for the page-drawing hooks so they can scale their output to the image.
            PageZoom = (nPreviewScale / SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PageZoom);

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Empty here; the Back button handler calls it and a subclass can override it.
        /// </summary>
        protected virtual void BackButtonAction()
        {
        }

        /// <summary>
        /// Empty here; callers rely on it to draw page newPge into the image and to update
        /// mCurShowPage.
        /// </summary>
        protected virtual void ShowPage(int newPge)
        {
        }
        /// <summary>
        /// Empty here; SetTotal calls it once for each page while it walks to the last page.
        /// </summary>
        protected virtual void ShowPageForTotal(int newPge)
        {
        }

        protected virtual void SpeedButton1Action()
        {
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = TModalResult.mrCancel;
            this.Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Retry tells the caller that Back was chosen rather than Cancel or Print.
            ModalResult = TModalResult.mrRetry;
            this.Close();
        }
    }
}
