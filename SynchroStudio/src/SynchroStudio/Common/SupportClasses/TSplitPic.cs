/*
 * Draws the rings of a timing plan as rows of phase boxes, scaled so the plan's cycle spans the
 * picture's width, and lets the user edit that plan with the mouse. In a window each paint renders
 * to a bitmap that replaces the Image's source; in a report it draws straight onto the supplied
 * DrawingContext. The mouse handlers share the drag fields: MouseDown picks the phase and where it
 * sits in the plan, MouseMove resizes its split and repaints, and MouseUp swaps phases when
 * SwapDown is on. SetTimePlan must come before any painting or mouse input, because every method
 * does nothing while tp is null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Common.SupportClasses
{
    // Arrow sizes of the splits-and-phases picture (SynSplitPicModel): the timing windows, the HCM windows and
    // the reports.
    public enum SplitPicDrawMode
    {
        LargeArrows,
        SmallArrows,
        Report
    }

    // The splits-and-phases picture (used by the timing/phasing windows, the HCM vehicle windows and the report's
    // "Splits and Phases" block). One row per ring of the timing plan; each phase is a box from its start to its
    // start plus its split, with its movement arrows, its number and its split in seconds. In a window the picture
    // is an Image: dragging the right edge of a phase changes its split (whole seconds, not below the minimum
    // split), and with Ctrl held (SwapDown) dropping a phase on another of the same ring and barrier swaps their
    // order. In a report it draws into the print context's canvas.
    public class TSplitPic
    {
        /// <summary>
        /// Height of one ring's row in pixels in a window; RowHeightReport is the report's height,
        /// chosen through RowHei by bPrint.
        /// </summary>
        private const int RowHeight = 40;
        private const int RowHeightReport = 24;
        /// <summary>
        /// Pixels around a phase's right end that count as its edge; HitPhase also accepts clicks
        /// up to this far past the box's end.
        /// </summary>
        private const int EdgeGrab = 4;

        private readonly CoreNetwork net;
        private readonly Image img;
        /// <summary>
        /// The plan being shown and edited; the drag fields below are set by MouseDown and read by
        /// MouseMove and MouseUp.
        /// </summary>
        private SynTimePlan tp;
        private bool bColor = true;
        private bool bSwap;
        private int dragPhase;
        /// <summary>
        /// Slot of the dragged phase in mTimePlaneBarRingPosPhases, kept so MouseUp can write the
        /// swapped phase back into it.
        /// </summary>
        private int dragBar, dragRing, dragPos;
        private bool dragging;

        /// <summary>
        /// Picks the report row height and the Report arrow mode.
        /// </summary>
        public bool bPrint;
        public int wid;
        public int hei;
        public DrawingContext drawCanv;

        /// <summary>
        /// tp is still null here, so resize only takes the width and draws nothing.
        /// </summary>
        public TSplitPic(CoreNetwork a_net, Image a_img)
        {
            net = a_net;
            img = a_img;
            resize();
        }

        public TSplitPic(CoreNetwork a_net, DrawingContext canv, int a_wid, int a_hei)
        {
            net = a_net;
            drawCanv = canv;
            wid = a_wid;
            hei = a_hei;
        }

        public void SetTimePlan(SynTimePlan a_tp)
        {
            // The picture is not redrawn here; clearing dragging keeps a drag begun on the
            // previous plan from carrying over.
            tp = a_tp;
            dragging = false;
        }

        // Takes the width of the image's box and draws again.
        public void resize()
        {
            if (img == null)
            {
                return;
            }
            FrameworkElement box = img.Parent as FrameworkElement ?? img;
            // The parent's width is used once it is laid out, otherwise the image's own; the
            // minimum of 1 keeps the drawing scale above zero.
            wid = Math.Max(1, (int)(box.ActualWidth > 0 ? box.ActualWidth : img.ActualWidth));
            if (tp != null)
            {
                PaintSplitPic(tp, bColor, false, false);
            }
        }

        private int RowHei => bPrint ? RowHeightReport : RowHeight;

        /// <summary>
        /// Cycle in tenths of a second; a cycle of zero or less falls back to CalcPhaseStarts'
        /// result, floored at 1 so the scale's division never divides by zero.
        /// </summary>
        private int Cycle10(SynTimePlan a_tp)
        {
            int cyc = a_tp.timePlanScenario.mTimePlanCycle;
            return cyc > 0 ? cyc : Math.Max(1, a_tp.CalcPhaseStarts());
        }

        /// <summary>
        /// A ring counts as used when any of its 16 barrier and position slots holds an id that
        /// GetCPhaseObject resolves.
        /// </summary>
        private bool RingUsed(SynTimePlan a_tp, int r)
        {
            for (int bar = 1; bar <= 4; bar++)
            {
                for (int pos = 1; pos <= 4; pos++)
                {
                    if (a_tp.GetCPhaseObject(a_tp.timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos]) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // The height of the picture for the plan's rings.
        public void MeasureSizeForTimeplan(SynTimePlan a_tp)
        {
            int rings = 0;
            if (a_tp != null)
            {
                for (int r = 1; r <= 4; r++)
                {
                    if (RingUsed(a_tp, r))
                    {
                        rings++;
                    }
                }
            }
            // At least one row, so a missing plan still gives a blank picture one row tall; two
            // used rings in a window give 80 pixels.
            hei = Math.Max(1, rings) * RowHei;
        }

        // Draws the plan (nothing but the size with bMeasureOnly; an empty picture for no plan). bSmall draws
        // the small arrows.
        public void PaintSplitPic(SynTimePlan a_tp, bool a_bColor, bool bSmall, bool bMeasureOnly)
        {
            bColor = a_bColor;
            // Measured first so hei is already right for the white background and the bitmap size
            // below.
            MeasureSizeForTimeplan(a_tp);
            if (bMeasureOnly)
            {
                return;
            }
            if (img == null)
            {
                // Report path: no background, and nothing at all without both a canvas and a plan.
                if (drawCanv != null && a_tp != null)
                {
                    Draw(drawCanv, a_tp, bSmall);
                }
                return;
            }
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, wid, hei));
                if (a_tp != null)
                {
                    Draw(dc, a_tp, bSmall);
                }
            }
            // Rendered at 96 dpi so one drawing unit is one pixel; a new bitmap replaces the
            // source on every paint.
            var bmp = new RenderTargetBitmap(Math.Max(1, wid), Math.Max(1, hei), 96, 96, PixelFormats.Pbgra32);
            bmp.Render(visual);
            img.Source = bmp;
        }

        private void Draw(DrawingContext dc, SynTimePlan a_tp, bool bSmall)
        {
            // bPrint overrides bSmall: a report always uses the Report arrows.
            SplitPicDrawMode mode = bPrint ? SplitPicDrawMode.Report : bSmall ? SplitPicDrawMode.SmallArrows : SplitPicDrawMode.LargeArrows;
            int arrow = SynSplitPicModel.GetArrowSize(mode);
            double fontSize = bPrint ? SynSplitPicModel.SplitPicFontSizeReport : SynSplitPicModel.SplitPicFontSize;
            a_tp.CalcPhaseStarts();
            // Pixels per tenth of a second: a width of 400 and a cycle of 800 (80 s) give 0.5.
            double scale = wid / (double)Cycle10(a_tp);
            var pen = new Pen(Brushes.Black, 1);
            int row = 0;
            for (int r = 1; r <= 4; r++)
            {
                if (!RingUsed(a_tp, r))
                {
                    continue;
                }
                // Rows are packed, so an unused ring leaves no gap and the row number can differ
                // from the ring number; HitPhase counts rows the same way.
                int y = row * RowHei;
                for (int bar = 1; bar <= 4; bar++)
                {
                    for (int pos = 1; pos <= 4; pos++)
                    {
                        int p = a_tp.timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos];
                        CorePhase ph = a_tp.GetCPhaseObject(p);
                        if (ph == null)
                        {
                            continue;
                        }
                        // With scale 0.5, a phase starting at 200 with a split of 200 becomes a
                        // box from x 100 that is 100 pixels wide.
                        var box = new Rect(ph.mPhaseOffset * scale, y, Math.Max(1, ph.fmaxSplit * scale), RowHei - 1);
                        // Only in colour mode is the phase being dragged highlighted.
                        Brush fill = bColor && p == dragPhase && dragging ? Brushes.LightYellow : Brushes.White;
                        dc.DrawRectangle(fill, pen, box);
                        SynSplitPicModel.DrawPhasePicGeometries(a_tp, 0, p, dc, (int)box.X + 2, y + (RowHei - arrow) / 2, true, mode);
                        // Split is in tenths: 235 reads "Ø2  23.5 s", and "0.#" turns 200 into "20
                        // s".
                        string label = "\u00D8" + p.ToString(CultureInfo.InvariantCulture) + "  " +
                            (ph.fmaxSplit / 10.0).ToString("0.#", CultureInfo.InvariantCulture) + " s";
                        var text = new FormattedText(label, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                            SynSplitPicModel.SplitPicTypeFace ?? new Typeface("Segoe UI"), fontSize, Brushes.Black, 1.0);
                        dc.DrawText(text, new Point(box.X + arrow + 4, y + (RowHei - text.Height) / 2));
                    }
                }
                row++;
            }
        }

        // The phase under (x, y), and its barrier, ring and position; whether (x, y) is on its right edge.
        private int HitPhase(int x, int y, out int bar, out int ring, out int pos, out bool onEdge)
        {
            bar = ring = pos = 0;
            onEdge = false;
            if (tp == null)
            {
                return 0;
            }
            double scale = wid / (double)Cycle10(tp);
            int row = 0;
            for (int r = 1; r <= 4; r++)
            {
                if (!RingUsed(tp, r))
                {
                    continue;
                }
                if (y >= row * RowHei && y < (row + 1) * RowHei)
                {
                    for (int b = 1; b <= 4; b++)
                    {
                        for (int ps = 1; ps <= 4; ps++)
                        {
                            int p = tp.timePlanScenario.mTimePlaneBarRingPosPhases[b, r, ps];
                            CorePhase ph = tp.GetCPhaseObject(p);
                            if (ph == null)
                            {
                                continue;
                            }
                            double x0 = ph.mPhaseOffset * scale;
                            double x1 = (ph.mPhaseOffset + ph.fmaxSplit) * scale;
                            if (x >= x0 && x <= x1 + EdgeGrab)
                            {
                                bar = b;
                                ring = r;
                                pos = ps;
                                onEdge = x >= x1 - EdgeGrab;
                                return p;
                            }
                        }
                    }
                }
                row++;
            }
            return 0;
        }

        public void MouseDown(MouseButton button, int x, int y)
        {
            if (button != MouseButton.Left || tp == null)
            {
                return;
            }
            dragPhase = HitPhase(x, y, out dragBar, out dragRing, out dragPos, out bool onEdge);
            // A drag starts only on a phase's right edge, or anywhere on a phase while swapping is
            // on.
            dragging = dragPhase != 0 && (onEdge || bSwap);
        }

        public void MouseMove(int x, int y)
        {
            if (img != null)
            {
                // The cursor follows hover even when no drag is under way.
                HitPhase(x, y, out _, out _, out _, out bool onEdge);
                img.Cursor = dragging || onEdge ? (bSwap ? Cursors.Hand : Cursors.SizeWE) : null;
            }
            // Only split drags act while moving; a swap waits for MouseUp.
            if (!dragging || bSwap || tp == null)
            {
                return;
            }
            CorePhase ph = tp.GetCPhaseObject(dragPhase);
            if (ph == null)
            {
                return;
            }
            double scale = wid / (double)Cycle10(tp);
            // The pointer's time minus the phase start, rounded to whole seconds: x 210 at scale
            // 0.5 is 420, minus an offset of 200 gives 220, so the split is 220 (22 s).
            int split = (int)Math.Round((x / scale - ph.mPhaseOffset) / 10.0) * 10;
            // The split never drops below the phase's minimum split or 10 tenths (1 s).
            split = Math.Max(split, Math.Max((int)ph.fminSplit, 10));
            // SetCYcle and the repaint run only when the rounded split changes.
            if (split != ph.fmaxSplit)
            {
                ph.fmaxSplit = (short)split;
                tp.SetCYcle();
                PaintSplitPic(tp, bColor, false, false);
            }
        }

        public void MouseUp(MouseButton button, int x, int y)
        {
            // Any other button, or a release without a drag, only clears the drag.
            if (button != MouseButton.Left || !dragging || tp == null)
            {
                dragging = false;
                return;
            }
            dragging = false;
            if (bSwap)
            {
                int p = HitPhase(x, y, out int bar, out int ring, out int pos, out _);
                // Swaps only two different phases of the same barrier and ring; seq is the plan's
                // own array, so the plan changes in place.
                if (p != 0 && p != dragPhase && bar == dragBar && ring == dragRing)
                {
                    int[,,] seq = tp.timePlanScenario.mTimePlaneBarRingPosPhases;
                    seq[bar, ring, pos] = dragPhase;
                    seq[dragBar, dragRing, dragPos] = p;
                    tp.SetCYcle();
                }
            }
            // Repaints in every case so the drag highlight is cleared.
            PaintSplitPic(tp, bColor, false, false);
        }

        public void MouseLeave()
        {
            // While dragging, the cursor is kept even outside the image.
            if (img != null && !dragging)
            {
                img.Cursor = null;
            }
        }

        // Ctrl down (true) or up (false): dragging then swaps phases instead of changing splits.
        public void SwapDown(bool down)
        {
            // Turning swapping on during a split drag stops the resizing, and the release is then
            // treated as a swap.
            bSwap = down;
            if (img != null)
            {
                img.Cursor = down ? Cursors.Hand : null;
            }
        }
    }
}
