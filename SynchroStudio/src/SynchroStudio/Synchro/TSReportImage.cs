/*
 * Adds pictures to a tabular report: movement or phase glyphs above the columns,
 * lane-configuration cells in one chosen row, and a splits-and-phases diagram after another chosen
 * row. The caller supplies the node, timing plan and color flag through SetReportImageNode, and
 * sets the row markers and flags as fields. clear switches every picture off and turns color on.
 * PrintReportLine sends each row to text or picture output by comparing it with laneConfigRow and
 * nSplitPicRow, and ReportHeightInLines adds lines for the pictures so paging accounts for them.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudio.Synchro
{
  public class TSReportImage : TReportImage
  {
    internal bool bColor;
    public CoreNode @int;
    public SynTimePlan tp;
    /// <summary>
    /// Row whose text is replaced by lane pictures; clear sets it to -1, so no row matches.
    /// </summary>
    public int laneConfigRow;
    public bool bDoColumnPic;
    /// <summary>
    /// The split diagram follows row nSplitPicRow - 1, so a value of 5 puts it after row 4.
    /// </summary>
    public int nSplitPicRow;
    public bool bPhaseReport;
    /// <summary>
    /// Heading glyph bitmap, cleared and redrawn for each column.
    /// </summary>
    internal RenderTargetBitmap bmpIcon = new RenderTargetBitmap(SynConstants.PIC_WIDTH, SynConstants.PIC_HEIGHT, 96.0, 96.0, PixelFormats.Pbgra32);
    /// <summary>
    /// Lane cell bitmap, 32 wide and half the height of the main window's lane picture source,
    /// which is read when this object is created.
    /// </summary>
    internal RenderTargetBitmap bmpIcon2 = new RenderTargetBitmap(32, (int) (SynMainFrmModel.frmSynchroMain.LanePicSource.Height / 2.0), 96.0, 96.0, PixelFormats.Pbgra32);

    /// <summary>
    /// Fills tab slots 1..numbTabs with one picture per column starting at leftCol, then prints the
    /// row label after them.
    /// </summary>
    private void LanePics(SynchroStudio.Common.SupportClasses.TPrintContext pc, int leftCol)
    {
      DirectionEnum ApproachToExplore1 = new DirectionEnum();
      DirectionEnum ApproachToExplore2 = new DirectionEnum();
      CoreApproach coreApproach;
      SynLaneGroup sLaneGroup;
      int destnation;
      DirectionEnum direction;
      int Id;
      bool AHowShareLeft = false;
      bool AHowShareRight = false;
      int count = 0;
      DrawingVisual visual = new DrawingVisual();
      // Stops at whichever comes first, the last report column or the last tab slot on the page.
      for (int Index = leftCol; Index <= this.mReportImageColNum - 1 && Index - leftCol < pc.numbTabs; ++Index)
      {
        destnation = this.mReportColumnAppId[Index];
        direction = this.mReportColumnDir[Index];
        Id = this.mReportColumnParam[Index];
        SolidColorBrush white = Brushes.White;
        this.bmpIcon2.Clear();
        Rect Size = new Rect(0.0, 0.0, this.bmpIcon2.Width, this.bmpIcon2.Height);
        DrawingContext drawingContext = visual.RenderOpen();
        drawingContext.DrawRectangle((Brush) white, (Pen) null, Size);
        // Column ids below 10 are lane groups; 10 marks a pedestrian or hold column.
        if (destnation < 10)
        {
          sLaneGroup = (SynLaneGroup) ((CoreNetwork) this.net).NetNode(this.mReportColumnNodeId[Index]).GetLG(destnation, direction);
          // A column without a lane group gets no picture and no tab output.
          if (sLaneGroup == null)
            continue;
          coreApproach = sLaneGroup.SLaneGroupSApproach();
          count = sLaneGroup.mLaneGroupLanesNumber;
          // Finds the neighbouring movements that can share lanes with this one; a side counts as
          // shared only if that neighbour's lane group is shared by settings.
          sLaneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref ApproachToExplore1, ref ApproachToExplore2);
          AHowShareLeft = false;
          AHowShareRight = false;
          if (ApproachToExplore2 != 0 && coreApproach.lngrps[(int) ApproachToExplore2].mIsSharedBySettings)
            AHowShareRight = true;
          if (ApproachToExplore1 != 0 && coreApproach.lngrps[(int) ApproachToExplore1].mIsSharedBySettings)
            AHowShareLeft = true;
          // A single through lane shared on both sides but marked mNoThru is drawn as a right turn
          // that shares only to the left.
          if (direction == DirectionEnum.LN_THRU && count == 1 && AHowShareLeft && AHowShareRight && sLaneGroup.mNoThru)
          {
            AHowShareRight = false;
            direction = DirectionEnum.LN_RIGHT_TURN;
          }
          LaneGroupDrawHelper.DrawLGLanesCell((int) this.bmpIcon2.Width, 0, (BitmapSource) SynMainFrmModel.frmSynchroMain.LanePicSource.Source, drawingContext, false, direction, count, AHowShareLeft, AHowShareRight);
          drawingContext.Close();
          this.bmpIcon2.Render((Visual) visual);
        }
        else if (destnation == 10)
        {
          Uri uri1;
          // Row 0 of the pedestrian hold phases is tested first, so a phase in both rows gets the
          // pedestrian icon. A phase in neither row gets no picture.
          if (ApproachUnitUnit.BlockHasPhase(Id, this.tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow<int>(0)))
            uri1 = new Uri("pack://application:,,,/Images/icon-ped-report.png");
          else if (ApproachUnitUnit.BlockHasPhase(Id, this.tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow<int>(1)))
          {
            uri1 = new Uri("pack://application:,,,/Images/icon-hold-report.png");
          }
          else
          {
            continue;
          }
          BitmapImage image = new BitmapImage(uri1);
          drawingContext.DrawImage((ImageSource) image, new Rect(0.0, 0.0, this.bmpIcon2.Width, this.bmpIcon2.Height));
          drawingContext.Close();
          this.bmpIcon2.Render((Visual) visual);
        }
        pc.PrintContextBitmap(Index - leftCol + 1, this.bmpIcon2.ToBitmapImage(), false, pc.FontScaling);
        if (Index - leftCol == pc.numbTabs - 1)
          break;
      }
      pc.PrintLine("Lane Configurations");
    }

    public TSReportImage(CoreNetwork a_net)
      : base((BaseClass) a_net)
    {
    }

    public override void clear()
    {
      base.clear();
      this.bPhaseReport = false;
      this.bDoColumnPic = false;
      this.nSplitPicRow = -1;
      this.laneConfigRow = -1;
      this.bColor = true;
    }

    public override void PicHeadings(TPrintContext pc, int leftCol)
    {
      if (!pc.DoesBitmaps() || !this.bDoColumnPic)
        return;
      DrawingVisual visual = new DrawingVisual();
      // Unlike LanePics, this loop is bounded only by the column count, with the tab limit
      // enforced by the break below.
      for (int Index = leftCol; Index <= this.mReportImageColNum - 1; ++Index)
      {
        int destnation = this.mReportColumnAppId[Index];
        DirectionEnum direction = this.mReportColumnDir[Index];
        this.bmpIcon.Clear();
        DrawingContext drawingContext = visual.RenderOpen();
        int Id;
        if (this.bPhaseReport)
        {
          // In a phase report the column id is itself the phase number.
          Id = destnation;
          SynSplitPicModel.DrawPhasePic((SynTimePlan) this.@int.GetTimePlan(), 0, Id, drawingContext, 0, 0, 0, true);
        }
        else if (destnation >= 10 || this.@int.GetLG(destnation, direction) != null)
        {
          if (destnation < 10)
          {
            Id = GrapHelpUnitUnit.MovementBmpGlyphId(destnation, this.@int.GetLG(destnation, direction).mDestinationApproachId);
          }
          else
          {
            Id = 35;
          }
          SynMainFrmModel.frmSynchroMain.DoCopyPic(new Rect(0.0, 0.0, (double) SynConstants.PIC_WIDTH, (double) SynConstants.PIC_HEIGHT), drawingContext, Id, false, TCopyMode.cmSrcCopy);
        }
        drawingContext.Close();
        this.bmpIcon.Render((Visual) visual);
        // The line ends at the last column or the last tab. The vertical scale is pulled halfway
        // toward 1, so a FontScaling.Y of 2.0 becomes 1.5.
        pc.PrintContextBitmap(Index - leftCol + 1, this.bmpIcon.ToBitmapImage(), Index == this.mReportImageColNum - 1 || Index - leftCol == pc.numbTabs - 1, new Point(pc.FontScaling.X, pc.FontScaling.Y - (pc.FontScaling.Y - 1.0) * 0.5));
        if (Index - leftCol == pc.numbTabs - 1)
          break;
      }
    }

    private void ReportSplitPic(TPrintContext pc)
    {
      if (!pc.DoesBitmaps())
        return;
      DpiScale dpi = VisualTreeHelper.GetDpi((Visual) SynMainFrmModel.frmSynchroMain);
      // Converts the context width to 96-per-inch units; for example, 1200 pixels at 600 per inch
      // gives 192.
      int a_wid = DelphiFunctions.MulDiv(pc.mPrintContextWidth, 96, (int) pc.mOutputPixelsPerLogInch.X);
      // The diagram height is 0.9 inch at the main window's vertical DPI.
      TSplitPic tsplitPic = new TSplitPic((SynNetwork) SynchroDesktopSession.ProjectModel.CurrentNet, pc.mOutputCanvas, a_wid, (int) Math.Round(0.9 * dpi.PixelsPerInchY, MidpointRounding.ToEven));
      tsplitPic.bPrint = true;
      tsplitPic.MeasureSizeForTimeplan(this.tp);
      tsplitPic.MeasureSizeForTimeplan(this.tp);
      // MulDiv multiplies and divides by the same value, so this reserves hei / text height + 2
      // lines; a height of 300 with 30-pixel text reserves 12.
      pc.NewPageForLines(DelphiFunctions.MulDiv(tsplitPic.hei, (int) pc.mOutputPixelsPerLogInch.Y, (int) pc.mOutputPixelsPerLogInch.Y) / pc.mPrintContextTextHeight + 2);
      tsplitPic.drawCanv = pc.mOutputCanvas;
      pc.SetCharFormat(this.rf.FontNames[0], -20 * this.rf.FontSizes[0], this.rf.FontStyle[0], FontWeights.Bold, this.rf.FontStretches[0]);
      pc.PrintLine("Splits and Phases:     " + this.@int.GetIntNameEx(true));
      pc.PrintContextVisual(0, true, (Action<DrawingContext>) (canvas =>
      {
        tsplitPic.drawCanv = canvas;
        // The full paint and the border are drawn only when printing is allowed or for the page
        // just before the current preview page. Other pages are painted with the last flag set.
        if (pc.AllowToPrint() || pc.mCurOutputPage == pc.mCurPreviewPage - 1)
        {
          tsplitPic.PaintSplitPic(this.tp, this.bColor, true, false);
          Pen pen = new Pen((Brush) Brushes.Black, 1.0);
          canvas.DrawRectangle((Brush) null, pen, new Rect(0.0, 0.0, (double) tsplitPic.wid, (double) tsplitPic.hei));
        }
        else
          tsplitPic.PaintSplitPic(this.tp, this.bColor, true, true);
      }), tsplitPic.wid, tsplitPic.hei);
    }

    public override void PrintReportLine(
      TPrintContext pc,
      eRptAlign text_align,
      int r,
      int leftCol)
    {
      // The lane row becomes pictures only when bitmaps are supported; otherwise it prints as text
      // through the final branch.
      if (r == this.laneConfigRow && pc.DoesBitmaps())
        this.LanePics(pc, leftCol);
      else if (r == this.nSplitPicRow - 1)
      {
        base.PrintReportLine(pc, text_align, r, leftCol);
        // The diagram is attached only to the leftmost column block, so a report split across
        // pages draws it once, and only when a timing plan is set.
        if (leftCol != 0 || this.tp == null || !pc.DoesBitmaps())
          return;
        // The blank lines before and after separate the diagram from the table.
        pc.PrintLine(string.Empty, eRptAlign.RPT_NOWRAP);
        this.ReportSplitPic(pc);
        pc.PrintLine(string.Empty, eRptAlign.RPT_NOWRAP);
      }
      else
        base.PrintReportLine(pc, text_align, r, leftCol);
    }

    public override int ReportHeightInLines(TPrintContext pc)
    {
      int num = base.ReportHeightInLines(pc);
      // These are the extra lines for the split diagram and the heading glyph row; they only count
      // when bitmaps are supported.
      if (pc.DoesBitmaps() && this.nSplitPicRow >= 0)
        num += 6;
      if (pc.DoesBitmaps() && this.bDoColumnPic)
        num += 3;
      return num;
    }

    public void SetReportImageNode(CoreNode a_int, SynTimePlan a_tp, bool a_bColor)
    {
      this.@int = a_int;
      this.tp = a_tp;
      this.bColor = a_bColor;
    }
  }
}
