using System;
using System.Windows;
using System.Windows.Controls;
using AdditionalClasses;
using SynchroStudio.Models.ProtocolString;
using SynNetworkSUnit;

namespace SynPreviewFrm
{
  /// <summary>
  /// This is the base class for the print preview classes. It handles
  /// all common preview functionality.
  /// </summary>
  
  public partial class TReportPreview : Window
  {
    /// <summary>
    /// Stays mrCancel unless a button sets it, so closing the window any other way reads as cancel.
    /// </summary>
    public TModalResult ModalResult { get; protected set; } = TModalResult.mrCancel;
    /// <summary>
    /// Scale that ShowPage applies before drawing a page; SetPreviewImage sets it, and it stays 1.0
    /// until then.
    /// </summary>
    public double PageZoom { get; protected set; } = 1.0;

    /// <summary>
    /// Stores whether we are dragging the preview by grabbing w/ the mouse
    /// </summary>
    internal bool bDragging;
    
    
    /// <summary>
    /// Ordered pair that stores where we grabbed the screen
    /// </summary>
    internal int dragX1;
    
    
    /// <summary>
    /// Grab point in the image's own coordinates, paired with dragX1.
    /// </summary>
    internal int dragy1;
    
    
    /// <summary>
    /// Current page in the preview
    /// </summary>
    internal int mCurShowPage;
    
    
    /// <summary>
    /// The maximum possible page #
    /// </summary>
    internal int mPreviewMaxShowPage;
    
    
    /// <summary>
    /// The synchro network we are showing
    /// </summary>
    internal TSNetwork mPreviewNet;
    
    
    /// <summary>
    /// Controls printable area
    /// </summary>
    internal SIM_PrintPreviewZoom mPreviewZoom;
    
    
    /// <summary>
    /// Sets up things not handled by Visual J++
    /// </summary>
    public TReportPreview()
    {
      InitializeComponent();
    }
    
    #region " Event Hooks"
    
    /// <summary>
    /// Event that runs the back action.
    /// </summary>
    public void BackButtonClick(System.Object Sender, RoutedEventArgs e)
    {
      BackButtonAction();
    }
    
    /// <summary>
    /// Event that sets that we are dragging if we are grabbing the clientbox
    /// with the mouse.
    /// </summary>
    public void ClientBox_MouseDown(System.Object Sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      bDragging = true;
      // Taken relative to the image, so adding its current margin back later keeps the grabbed
      // spot under the cursor.
      dragX1 = (int)e.GetPosition(mReportPreviewImage).X;
      dragy1 = (int)e.GetPosition(mReportPreviewImage).Y;
    }
    
    /// <summary>
    /// Event that moves the the clientbox to its new position
    /// </summary>
    public void ClientBox_MouseMove(System.Object Sender, System.Windows.Input.MouseEventArgs e)
    {
      // Show that we are on the printable area
      System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
      // The hand cursor is set on every move, not just while dragging; ClientBox_MouseLeave clears
      // it.
      if (bDragging)
      {
        // New margin = cursor in image + old margin - grab point; grabbed at x 30 with left margin
        // -100, cursor now at x 50 gives -80, so the page moves right 20. moveClientBox then
        // clamps it.
        moveClientBox((int)(e.GetPosition(mReportPreviewImage).X + mReportPreviewImage.Margin.Left - dragX1), (int)(e.GetPosition(mReportPreviewImage).Y + mReportPreviewImage.Margin.Top - dragy1));
      }
    }
    
    /// <summary>
    /// This kicks the cursor back to the arrow when it's not hovering the
    /// printable area.
    /// </summary>
    public void ClientBox_MouseLeave(System.Object Sender, System.Windows.Input.MouseEventArgs e)
    {
      // Tell the user we are no longer on the printable area
      System.Windows.Input.Mouse.OverrideCursor = null;
    }
    
    /// <summary>
    /// Event that sets that we are no longer dragging the preview
    /// </summary>
    public void ClientBox_MouseUp(System.Object Sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (bDragging)
      {
        moveClientBox((int)(e.GetPosition(mReportPreviewImage).X + mReportPreviewImage.Margin.Left - dragX1), (int)(e.GetPosition(mReportPreviewImage).Y + mReportPreviewImage.Margin.Top - dragy1));
        bDragging = false;
      }
    }
    
    /// <summary>
    /// Event that draws the first page
    /// </summary>
    public void FirstPage_Click(System.Object Sender, RoutedEventArgs e)
    {
      ShowPage(1);
    }
    
    /// <summary>
    /// Sets the form up when it gets the focus.
    /// </summary>
    public void FormActivate(System.Object Sender, RoutedEventArgs e)
    {
    }
    
    /// <summary>
    /// Event for destroying the form, and cleaning up resources.
    /// </summary>
    public void FormDestroy(System.Object Sender, RoutedEventArgs e)
    {
    }
    
    /// <summary>
    /// Wheel up maps to Prior and wheel down to Next, so scrolling reuses the keyboard's 80% page
    /// steps.
    /// </summary>
    public void FormMouseWheel(System.Object Sender, System.Windows.Input.MouseWheelEventArgs e)
    {
      System.Windows.Input.Key k;
      
      if (e.Delta > 0)
        k = System.Windows.Input.Key.Prior;
      else
        k = System.Windows.Input.Key.Next;
      
      // Form_KeyDown reads only e.Key; the device, source and timestamp just satisfy the
      // constructor.
      Form_KeyDown(this, new System.Windows.Input.KeyEventArgs(
        System.Windows.Input.Keyboard.PrimaryDevice,
        System.Windows.PresentationSource.FromVisual(this),
        e.Timestamp, k));

      // Marked handled so the wheel event goes no further once it has been turned into a page
      // step.
      e.Handled = true;
    }
    
    /// <summary>
    /// Event for keying down, which handles most of the direction etc.
    /// </summary>
    public void Form_KeyDown(System.Object Sender, System.Windows.Input.KeyEventArgs e)
    {
      // Works on copies of the image margin; every branch edits these and the final moveClientBox
      // clamps them.
      int tmpL = (int)(mReportPreviewImage.Margin.Left);
      int tmpT = (int)(mReportPreviewImage.Margin.Top);
      
      switch (e.Key)
      {
        // Steps 80% of the panel height while the page bottom is still more than a pixel below the
        // panel, e.g. 400 for a 500 high panel; otherwise moves to the next page at its top-left.
        case System.Windows.Input.Key.Next:
          // Print down one page
          if (tmpT + mReportPreviewImage.Height - 1 > rootPanel.ActualHeight)
          {
            // Within a page
            
            tmpT = (int)(tmpT - Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.8), MidpointRounding.ToEven));
          }
          else if (mCurShowPage < mPreviewMaxShowPage)
          {
            // We are on the bounds of a page, print the next down
            tmpL = 0;
            tmpT = 0;
            ShowPage(mCurShowPage + 1);
          }
          
          break;
        case System.Windows.Input.Key.Prior:
          // Print one page up
          if (tmpT < 0)
          {
            tmpT = (int)(tmpT + Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.8), MidpointRounding.ToEven));
          }
          else if (mCurShowPage > 1)
          {
            // The previous page opens bottom-aligned: a 1200 high image in a 500 high panel gets
            // top -700.
            tmpT = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
            ShowPage(mCurShowPage - 1);
          }
          
          break;
        case System.Windows.Input.Key.End:
          if (mCurShowPage < mPreviewMaxShowPage)
          {
            ShowPage(mPreviewMaxShowPage);
          }
          
          // Bottom-aligns even when already on the last page.
          tmpT = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
          break;
        case System.Windows.Input.Key.Home:
          if (mCurShowPage > 1)
          {
            ShowPage(1);
          }
          
          tmpT = 0;
          tmpL = 0;
          break;
        // Left and Right step 40% of the panel width, e.g. 320 for 800; Left raises the margin so
        // the content moves right.
        case System.Windows.Input.Key.Left:
          // Print one page left
          tmpL = (int)(tmpL + Math.Round(Convert.ToDouble(rootPanel.ActualWidth * 0.4), MidpointRounding.ToEven));
          break;
        case System.Windows.Input.Key.Right:
          // Print one page right
          tmpL = (int)(tmpL - Math.Round(Convert.ToDouble(rootPanel.ActualWidth * 0.4), MidpointRounding.ToEven));
          break;
        // Up steps 40% of the height and Down only 30%; at a page edge both change page as Prior
        // and Next do.
        case System.Windows.Input.Key.Up:
          // Shift printable area up
          if (tmpT < 0)
          {
            tmpT = (int)(tmpT + Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.4), MidpointRounding.ToEven));
          }
          else if (mCurShowPage > 1)
          {
            tmpT = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
            ShowPage(mCurShowPage - 1);
          }
          
          break;
        case System.Windows.Input.Key.Down:
          // Shift printable down
          if (tmpT + mReportPreviewImage.Height > rootPanel.ActualHeight)
          {
            tmpT = (int)(tmpT - Math.Round(Convert.ToDouble(rootPanel.ActualHeight * 0.3), MidpointRounding.ToEven));
          }
          else if (mCurShowPage < mPreviewMaxShowPage)
          {
            tmpL = 0;
            tmpT = 0;
            ShowPage(mCurShowPage + 1);
          }
          
          break;
      }
      
      // Every key, handled or not, ends here, so the current margin is re-clamped even for keys
      // with no case.
      moveClientBox(tmpL, tmpT);
    }

    /// <summary>
    /// Sets up parameters that are sketchy if they are set up between new and show.
    /// </summary>
    public void Form_Load(System.Object Sender, RoutedEventArgs e)
    {
      bDragging = false;
      mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_150_PERCENT;
      // Index 4 is the entry ZoomComboBoxChange maps to ZOOM_150_PERCENT; keep the two in step
      // with the line above.
      ZoomComboBox.SelectedIndex = 4;
      // Zero means no page count was given, so 9999 acts as an open bound until
      // SIM_ReportPreview.ShowPage finds the real last page.
      if (mPreviewMaxShowPage == 0)
        mPreviewMaxShowPage = 9999;
      // Must run before ShowPage, which sizes its drawing from the image Width and Height and
      // scales by PageZoom.
      SetPreviewImage();
      ShowPage(1);
    }
    
    /// <summary>
    /// Moves clientbox to the correct area when resizing occurs
    /// </summary>
    public void Form_Resize(System.Object Sender, EventArgs e)
    {
      // Re-clamps the current margin against the new panel size.
      moveClientBox((int)(mReportPreviewImage.Margin.Left), (int)(mReportPreviewImage.Margin.Top));
    }
    
    public void LastPage_Click(System.Object Sender, RoutedEventArgs e)
    {
      // With the 9999 bound, SIM_ReportPreview.ShowPage lowers the count and redraws the real last
      // page.
      ShowPage(mPreviewMaxShowPage);
    }
    
    public void NextPage_Click(System.Object Sender, RoutedEventArgs e)
    {
      // No bound check here; ShowPage disables NextPage on the last page.
      ShowPage(mCurShowPage + 1);
    }
    
    /// <summary>
    /// The following events print the next/prev/first/last page and handle
    /// enabling or disabling those options.
    /// </summary>
    public void PrevPage_Click(System.Object Sender, RoutedEventArgs e)
    {
      if (mCurShowPage > 1)
      {
        ShowPage(mCurShowPage - 1);
      }
    }
    
    /// <summary>
    /// Sends the output to the printer and closes the preview.
    /// </summary>
    public void PrintCmd_Click(System.Object Sender, RoutedEventArgs e)
    {
      // SendToPrint runs before the result is set, so if it throws the window stays open with the
      // old result.
      SendToPrint();
      ModalResult = TModalResult.mrPrint;
      Close();
    }
    
    /// <summary>
    /// Event used to test different things.
    /// </summary>
    public void SpeedButton1Click(System.Object Sender, RoutedEventArgs e)
    {
      SpeedButton1Action();
    }
    
    #endregion

    #region " Auxillary functions"

    /// <summary>
    /// This sets up the zoom level based on the selected index of the ZoomComboBox
    /// </summary>
    public void ZoomComboBoxChange(System.Object Sender, SelectionChangedEventArgs e)
    {
      // Assumes the sender is a ComboBox. Indexes outside 0 to 6, such as -1 when the selection is
      // cleared, keep the old zoom but still redraw.
      int SelectedIndex = ((ComboBox)Sender).SelectedIndex;
      // Take the selected index and convert it to a printzoom value
      if (SelectedIndex == 0)
      {
        mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_TO_HEIGHT;
      }
      // Zoom to fit only instead of zoom to fit width (so scrolling down doesnt scroll back up the left)
      else if (SelectedIndex == 1)
      {
        mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_TO_WIDTH;
      }
      else if (SelectedIndex == 2)
      {
        mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_50_PERCENT;
      }
      else if (SelectedIndex == 3)
      {
        mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_100_PERCENT;
      }
      else if (SelectedIndex == 4)
      {
        mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_150_PERCENT;
      }
      else if (SelectedIndex == 5)
      {
        mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_200_PERCENT;
      }
      else if (SelectedIndex == 6)
      {
        mPreviewZoom = SIM_PrintPreviewZoom.ZOOM_400_PERCENT;
      }

      // Resize first, then redraw the same page at the new scale.
      SetPreviewImage();
      ShowPage(mCurShowPage);
    }
    
    /// <summary>
    /// Sets up the mPreviewPrintInfo variable for printing
    /// </summary>
    protected virtual void SendToPrint()
    {
    }
    
    /// <summary>
    /// Moves the display area wrt the top left hand corner
    /// </summary>
    public void moveClientBox(int l, int t)
    {
      // This does the lower bound limits on where the printable area can be
      if (mReportPreviewImage.Width <= rootPanel.ActualWidth)
      {
        // A narrower image is centred, e.g. 600 wide in 800 gives left 100; a wider one is kept
        // from leaving a gap on either side.
        l = (int)((rootPanel.ActualWidth - mReportPreviewImage.Width) / 2);
      }
      else if (l > 0)
      {
        l = 0;
      }
      else if (l + mReportPreviewImage.Width < rootPanel.ActualWidth)
      {
        l = (int)(rootPanel.ActualWidth - mReportPreviewImage.Width);
      }
      
      // Fit and centring use the height below TopPanel: 450 high in 700 minus 50 gives top 100.
      if (mReportPreviewImage.Height <= rootPanel.ActualHeight - TopPanel.ActualHeight)
      {
        t = (int)((rootPanel.ActualHeight - TopPanel.ActualHeight - mReportPreviewImage.Height) / 2);
      }
      else if (t > TopPanel.ActualHeight)
      {
        t = 0;
      }
      else if (t + mReportPreviewImage.Height < rootPanel.ActualHeight)
      {
        t = (int)(rootPanel.ActualHeight - mReportPreviewImage.Height);
      }
      
      // This moves the printable area, then repaints
      mReportPreviewImage.Margin = new Thickness(l, t, 0, 0);
    }
    
    /// <summary>
    /// Set up left and top points (zoom*canvaswidth/height )+ clientbox margins 'media the new area
    /// to move the thign to
    /// </summary>
    private void SetPreviewImage()
    {
      int nScrnPxWidth = 0, nScrnPxHeight = 0, nPrntPxWidth = 0, nPrntPxHeight = 0;
      // txWidth, txHeight: Windows ticket X and Y resolution in pixels/inch,
      // for example, 300 and 300.
      int txWidth = PrintHelper.Printer.PrinterTicket.PageResolution.X.Value, txHeight = PrintHelper.Printer.PrinterTicket.PageResolution.Y.Value;
      // pixelsPerInch: The number of logical pixels per logical inch;
      // for example, 96 and 96.
      double pixelsPerInch = System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerInchX, pixelsPerInchY = System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerInchY;

      // Stays 0 for fit modes when the page size is 0, which makes the image 0 by 0 and PageZoom
      // 0.
      double printPreviewZoom = 0.0;
      
      // Get the current page dimensions (in printer setting: 2.7 inch x 3.28, but, printer setting order is wrong)
      if (PrintHelper.Printer.PrinterTicket.PageOrientation == System.Printing.PageOrientation.Landscape)
      {
        // Use inverted values for landscape.
        nPrntPxWidth = (int)(PrintHelper.Printer.PageWidth / pixelsPerInch * txWidth);
        nPrntPxHeight = (int)(PrintHelper.Printer.PageHeight / pixelsPerInchY * txHeight);
      }
      else
      {
        // Portrait stores the sizes swapped, and the two rounded lines below swap them back. For
        // an 816 by 1056 page at 96 per inch on a 300 dpi printer this gives 2550 and 3300 dots,
        // then 816 by 1056 again; truncation can lose a pixel.
        nPrntPxHeight = (int)(PrintHelper.Printer.PageWidth / pixelsPerInch * txWidth);
        nPrntPxWidth = (int)(PrintHelper.Printer.PageHeight / pixelsPerInchY * txHeight);
      }
      
      {
        // Get window size on the display.
        nScrnPxWidth = (int)SystemParameters.PrimaryScreenWidth;
        nScrnPxHeight = (int)SystemParameters.PrimaryScreenHeight;
        
        // Calculate pixel values; zoom size.
        int nPrntPgWidthPx = (int)Math.Round(nPrntPxHeight * pixelsPerInch / txWidth, MidpointRounding.ToEven);
        int nPrntPgHeightPx = (int)Math.Round(nPrntPxWidth * pixelsPerInchY / txHeight, MidpointRounding.ToEven);

        // Image size = zoom × page size / Printer.PageZoom, e.g. 1224 by 1584 at 150% when
        // Printer.PageZoom is 1. PageZoom is set to that same ratio, so ShowPage's scale fills
        // exactly the image.
        if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_50_PERCENT)
        {
          printPreviewZoom = 0.5;
        }
        else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_100_PERCENT)
        {
          printPreviewZoom = 1.0;
        }
        else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_150_PERCENT)
        {
          printPreviewZoom = 1.5;
        }
        else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_200_PERCENT)
        {
          printPreviewZoom = 2.0;
        }
        else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_400_PERCENT)
        {
          printPreviewZoom = 4.0;
        }
        else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_TO_HEIGHT)
        {
          // ZOOM_TO_HEIGHT
          if (nPrntPgHeightPx > 0)
          {
            // Printer.PageZoom is multiplied in here and divided out again in the image size; 900
            // available for a 1056 page gives zoom about 0.85 and a 900 high image.
            printPreviewZoom = ((rootPanel.ActualHeight - TopPanel.Height) / (double)((nPrntPgHeightPx))) * PrintHelper.Printer.PageZoom;
          }
        }
        else if (mPreviewZoom == SIM_PrintPreviewZoom.ZOOM_TO_WIDTH)
        {
          // zoom to width
          if (nPrntPgWidthPx > 0)
          {
            printPreviewZoom = ((rootPanel.ActualWidth) / (double)((nPrntPgWidthPx))) * PrintHelper.Printer.PageZoom;
          }
        }
        
        ((FrameworkElement)mReportPreviewImage).Width = Math.Round(Convert.ToDouble((printPreviewZoom * (double)(nPrntPgWidthPx)) / PrintHelper.Printer.PageZoom), MidpointRounding.ToEven);
        ((FrameworkElement)mReportPreviewImage).Height = Math.Round(Convert.ToDouble((printPreviewZoom * (double)(nPrntPgHeightPx)) / PrintHelper.Printer.PageZoom), MidpointRounding.ToEven);
        
        // Track zoom
        PageZoom = printPreviewZoom / PrintHelper.Printer.PageZoom;

        //Disposer may take a while, try forcing it
        GC.Collect();
        // Blocks the UI thread until pending finalizers finish, on every load and zoom change.
        GC.WaitForPendingFinalizers();
      }

    }

    /// <summary>
    /// nDoView acts as a percentage, passed to MulDiv with 100; at zero or below nothing is drawn,
    /// and ShowPage passes 0.
    /// </summary>
    protected void SetPrintPreviewMapping(System.Windows.Media.DrawingContext canv, int nDoView)
    {
      System.Windows.Point ViewExt = new System.Windows.Point();
      System.Windows.Point WindowExt = new System.Windows.Point();

      ViewExt.X = PrintHelper.Printer.PrinterTicket.PageResolution.X.Value;
      ViewExt.Y = PrintHelper.Printer.PrinterTicket.PageResolution.Y.Value;

      if (nDoView > 0)
      {
        canv.DrawRectangle(System.Windows.Media.Brushes.White, null, new Rect(0, 0, WindowExt.X + 1, DelphiFunctions.MulDiv((int)(WindowExt.Y), nDoView, 100) + 100));

        System.Windows.Media.Pen p = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1);
        canv.DrawRectangle(System.Windows.Media.Brushes.White, p, new Rect(0, 0, WindowExt.X, DelphiFunctions.MulDiv((int)(WindowExt.Y), nDoView, 100)));
      }
    }

    #endregion

    #region " Things that are probably overridden"

    #region " Event stubs"

    /// <summary>
    /// Event that sends the output back to the reportinfo form
    /// </summary>
    protected virtual void BackButtonAction()
    {
    }
    
    /// <summary>
    /// Event that goes directly to a certain page #.
    /// </summary>
    protected virtual void ShowPage(int newPge)
    {
    }
    
    /// <summary>
    /// Does something.  Needs to be overridden to do anything fun.
    /// </summary>
    protected virtual void SpeedButton1Action()
    {
    }
    #endregion

    #endregion

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
      ModalResult = TModalResult.mrCancel;
      Close();
    }

    private void BackButton_Click(object sender, RoutedEventArgs e)
    {
      // mrBack is the only result for which ShowReportPreview returns true.
      ModalResult = TModalResult.mrBack;
      Close();
    }
  }
  
  
  /// <summary>
  /// This takes care of changing reportinfo over report data and other things.
  /// </summary>
  public class SIM_ReportPreview : TReportPreview
  {
    internal SynReportUnit.TReportInfo reportInfo = new SynReportUnit.TReportInfo();
    internal SynReportUnit.TReportWriter reportWriter = new SynReportUnit.TReportWriter();
    
    
    /// <summary>
    /// Creates the report preview.
    /// </summary>
    public SIM_ReportPreview() : base()
    {
    }


    /// <summary>
    /// This can be called and the preview will be shown
    /// </summary>
    public bool ShowReportPreview(SynReportUnit.TReportInfo a_reportInfo, TSNetwork a_net)
    {
      // True only when closed with Back; print and cancel both give false.
      bool ShowReportPreviewRet = default;
      ShowReportPreviewRet = false;
      mPreviewNet = a_net;
      reportInfo = a_reportInfo;
      // The writer is built in preview mode before ShowDialog, because Form_Load draws page 1
      // while the dialog is opening.
      reportWriter = new SynReportUnit.TReportWriter(ref a_reportInfo, mPreviewNet);
      reportWriter.DoSetPreview(true);
      ShowDialog();
      
      if (ModalResult == TModalResult.mrBack)
      {
        ShowReportPreviewRet = true;
      }
      
      // The writer is disposed after ShowDialog, so each instance can show its preview only once.
      reportWriter.Dispose();
      Close();
      return ShowReportPreviewRet;
    }

    /// <summary>
    /// Display the Page number page of the preview
    /// </summary>
    protected override void ShowPage(int newPge)
    {
      System.Windows.Rect r = new Rect();
      int prevPage = 0;
      
      // The writer is told the page before mCurShowPage changes, and the check at the end compares
      // against newPge.
      reportWriter.DoSetPreviewPage(newPge);
      mCurShowPage = newPge;
      
      System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
      
      System.Windows.Media.DrawingContext currDC = drawingVisual.RenderOpen();
      
      // White background in image units, drawn before the zoom transform.
      currDC.DrawRectangle(System.Windows.Media.Brushes.White, null, new System.Windows.Rect(0, 0, mReportPreviewImage.Width, mReportPreviewImage.Height));
      SetPrintPreviewMapping(currDC, 0);

      // Rendering runs inside a network transaction that EndTrans closes with efInUndo after any
      // recursive call below.
      mPreviewNet.BeginTrans(false);
      
      try
      {
        // Scales page units to image units; the Pop must pair with this push.
        currDC.PushTransform(new System.Windows.Media.ScaleTransform(PageZoom, PageZoom));
        reportWriter.DoRunReport(string.Empty, currDC);
        currDC.Pop();
      }
      catch (Exception ex)
      {
        CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "SIM_ReportPreview.ShowPage", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
      }

      System.Windows.Media.Brush b = System.Windows.Media.Brushes.Black;
      r.X = 0;
      r.Y = 0;
      r.Width = mReportPreviewImage.Width;
      r.Height = mReportPreviewImage.Height;
      // The border is drawn after the Pop, so it is 1 unit wide at any zoom.
      currDC.DrawRectangle(null, new System.Windows.Media.Pen(b, 1), r);

      mReportPreviewImage.InvalidateVisual();
      moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);
      
      // Finds the page count: if the writer stopped at or before the requested page and below the
      // current bound, that page is the last. Asking for 9999 when it reports 7 sets the bound to
      // 7 and draws page 7.
      prevPage = reportWriter.DoCurOutputPage();
      if (prevPage <= mCurShowPage && prevPage < mPreviewMaxShowPage)
      {
        mPreviewMaxShowPage = prevPage;
        if (mCurShowPage != mPreviewMaxShowPage)
        {
          ShowPage(mPreviewMaxShowPage);
        }
      }
      
      SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum> flags = default(SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>);
      flags.Add(SynchroStudio.Models.V12.Core.EFlagsEnum.efInUndo);
      mPreviewNet.EndTrans(flags);
      
      NextPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
      LastPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
      FirstPage.IsEnabled = mCurShowPage > 1;
      PrevPage.IsEnabled = mCurShowPage > 1;

      // Closing the context commits the drawing; the Visual is assigned only after this.
      currDC.Close();

      // After a recursive redraw mCurShowPage no longer equals newPge, so this outer drawing is
      // dropped and the inner page stays.
      if (mCurShowPage == newPge)
        mReportPreviewImage.Visual = drawingVisual;
    }
    
    protected override void SpeedButton1Action()
    {
      UserControl tmpForm = new UserControl();
      string s = string.Empty;
      int i = 0;
      
      s = @"d:\docs\EXAMPLE.emf";
      DelphiFunctions.DeleteFile(s);
      
      i = 1;
      while (System.IO.File.Exists(s))
      {
        s = @"d:\docs\example " + GrapHelpUnit.GrapHelpUnitUnit.dStr(i) + ".emf";
        DelphiFunctions.DeleteFile(s);
        i = i + 1;
      }
      
      tmpForm = new UserControl();
      
      var hRgn = IntPtr.Zero;
    }

    /// <summary>
    /// Preview mode is cleared before the run, which gets no drawing context, and stays cleared
    /// afterwards.
    /// </summary>
    protected override void SendToPrint()
    {
      reportWriter.DoSetPreview(false);
      reportWriter.DoRunReport(string.Empty, null);
    }
  }
  
  
  /// <summary>
  /// This is the print preview for the printer windows because
  /// the SIM_PopupPreview requires a reportInfo before opening up
  /// to show.  Uses the SIM_CallBackFunction type.
  /// </summary>
  
  public class SIM_PrintWindowPreview : TReportPreview
  {
    /// <summary>
    /// When the person clicks print, this function will be called.
    /// This must not be null
    /// </summary>
    public SIM_PrintWindowPreviewCallback mShowPageCallback;
    
    public SynPrintConUnit.TPrintInfo mPreviewPrintInfo = new SynPrintConUnit.TPrintInfo();
    
    
    /// <summary>
    /// Initilaizes the stuff for the preview page
    /// </summary>
    public SIM_PrintWindowPreview() : base()
    {
    }
    
    public SIM_PrintWindowPreview(System.Windows.Controls.Control AOwner) : base()
    {
      mPreviewPrintInfo = new SynPrintConUnit.TPrintInfo();
    }

    /// <summary>
    /// Displays the preview based on the parameters passed
    /// </summary>
    public bool ShowPrintWindowPreview(SynPrintConUnit.TPrintInfo print_info, TSNetwork a_net)
    {
      bool ShowPrintWindowPreviewRet = default;
      ShowPrintWindowPreviewRet = false;
      mPreviewNet = a_net;
      // Filled with Assign, so ShowPage's mPageToShow writes go to this form's own object.
      mPreviewPrintInfo.Assign(print_info);
      // A nonzero count stops Form_Load from using 9999; this class never lowers the count
      // afterwards.
      mPreviewMaxShowPage = print_info.mPagesFitOn;
      if (ShowDialog() == true)
      {
        ShowPrintWindowPreviewRet = true;
      }
      
      Close();
      return ShowPrintWindowPreviewRet;
    }
    
    /// <summary>
    /// The back action does nothing for the print window preview.
    /// </summary>
    protected override void BackButtonAction()
    {
    }

    /// <summary>
    /// Calls the showpage callback .Invoke with the correct parameters
    /// </summary>
    protected override void SendToPrint()
    {
      // The callback gets a null context here and the preview context from ShowPage, so it must
      // handle both.
      if (mShowPageCallback != null)
      {
        mShowPageCallback.Invoke(null, mPreviewPrintInfo);
      }
    }
    
    /// <summary>
    /// calls the mshowpagecallback when a new page is loaded.  Sets up the variables.
    /// </summary>
    protected override void ShowPage(int newPge)
    {
      // With no callback only the white page and border are drawn.
      Rect r = new Rect();
      mCurShowPage = newPge;
      mPreviewPrintInfo.mPageToShow = mCurShowPage;
      var drawingVisual = new System.Windows.Media.DrawingVisual();
      System.Windows.Media.DrawingContext currDC = drawingVisual.RenderOpen();
      System.Windows.Media.Brush b = System.Windows.Media.Brushes.White;
      currDC.DrawRectangle(b, null, new System.Windows.Rect(0, 0, mReportPreviewImage.Width, mReportPreviewImage.Height));
      mPreviewNet.BeginTrans(false);
      try
      {
        if (mShowPageCallback != null)
        {
          currDC.PushTransform(new System.Windows.Media.ScaleTransform(PageZoom, PageZoom));
          mShowPageCallback.Invoke(currDC, mPreviewPrintInfo);
          currDC.Pop();
        }
      }
      catch (Exception ex)
      {
        CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "SIM_PrintWindowPreview.ShowPage", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
      }


      b = System.Windows.Media.Brushes.Black;
      r.X = 0;
      r.Y = 0;
      r.Width = mReportPreviewImage.Width;
      r.Height = mReportPreviewImage.Height;
      currDC.DrawRectangle(null, new System.Windows.Media.Pen(b, 1), r);
      mReportPreviewImage.InvalidateVisual();
      moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);
      SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum> flags = default(SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>);
      flags.Add(SynchroStudio.Models.V12.Core.EFlagsEnum.efInUndo);
      mPreviewNet.EndTrans(flags);
      NextPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
      LastPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
      FirstPage.IsEnabled = mCurShowPage > 1;
      PrevPage.IsEnabled = mCurShowPage > 1;
      currDC.Close();
      mReportPreviewImage.Visual = drawingVisual;
    }
  }
}
