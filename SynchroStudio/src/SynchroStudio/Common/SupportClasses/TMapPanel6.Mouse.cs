// The map panel's mouse. The panel runs its own tools (zoom window, hand, rubber band) and hands every other
// click to its owner (OnMapMouseDown) with the tool state the owner set (add link, move node, transform map,
// curve points...). While a line or box follows the mouse, the drawing is put back as it was before the tool
// started and the owner draws its rubber band over it (OnXORHighlights; the panel draws the boxes itself), then
// the status line (OnLineStatus) and the coordinates (OnShowCoords). SetLineStat tells the owner the new state
// (OnSetStatus: its tool buttons and status text).
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpDX.Mathematics.Interop;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public partial class TMapPanel6
    {
        /// <summary>
        /// Gets every click the panel's own tools don't take: any button, the current LineStat, the
        /// world point and the panel point.
        /// </summary>
        public TMapMouseDownEvent OnMapMouseDown;
        public TLineStatusEvent OnLineStatus;
        public TXORHighlightsEvent OnXORHighlights;
        public TOnRubberEvent OnRubber;
        public TSetStatusEvent OnSetStatus;
        public TShowCoordsEvent OnShowCoords;
        public THotSpotEvent OnCheckHotSpot;
        // A double click with no tool (the map window opens the selection's properties).
        public Action<object> OnMapDblClick;

        // The drawing as it was when a line or box tool started (put back under the rubber band as it moves).
        private BitmapSource mUnderRubber;
        /// <summary>
        /// The last mouse point of a hand drag, in panel pixels, not world units, because the world
        /// under the mouse moves as the view pans.
        /// </summary>
        private Point mPanFrom;

        // The states in which a line or box follows the mouse from mLineStart.
        private static bool IsDragState(eLineStat ls)
        {
            switch (ls)
            {
                case eLineStat.lsAddLink2:
                case eLineStat.lsMove2:
                case eLineStat.lsSetCurve1:
                case eLineStat.lsSetCurve2:
                case eLineStat.lsMoveStreetName:
                case eLineStat.lsMoveVolDiagram:
                case eLineStat.lsZoomBox2:
                case eLineStat.lsRubberBand:
                case eLineStat.lsRubberBand2:
                case eLineStat.lsDevBox2:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The box states are drawn by the panel itself (PaintHighlights), never by the owner's
        /// OnXORHighlights.
        /// </summary>
        private static bool IsBoxState(eLineStat ls)
        {
            return ls == eLineStat.lsZoomBox2 || ls == eLineStat.lsRubberBand || ls == eLineStat.lsRubberBand2 || ls == eLineStat.lsDevBox2;
        }

        /// <summary>
        /// The text sent with OnSetStatus. States not listed here send an empty string.
        /// </summary>
        private static string StatusText(eLineStat ls)
        {
            switch (ls)
            {
                case eLineStat.lsAddInt: return "Click where the node goes.";
                case eLineStat.lsAddLink: return "Add Link: click the link's first point.";
                case eLineStat.lsAddLink2: return "Add Link: click the link's end point.";
                case eLineStat.lsMove1:
                case eLineStat.lsMove1b: return "Move Node: click the node to move.";
                case eLineStat.lsMove2: return "Move Node: click the node's new place.";
                case eLineStat.lsTrans1: return "Transform Map: click the point to move.";
                case eLineStat.lsZoomBox1: return "Zoom Window: drag a box around the area to show.";
                case eLineStat.lsPan:
                case eLineStat.lsPanDrag: return "Hand: drag the map.";
                case eLineStat.lsSetCurve1:
                case eLineStat.lsSetCurve2: return "Click the curve's new point.";
                case eLineStat.lsMoveStreetName: return "Click the street name's new place.";
                case eLineStat.lsMoveVolDiagram: return "Click the diagram's new place.";
                default: return string.Empty;
            }
        }

        // SetLineStat's end: a drag tool keeps the drawing to put back; a finished one puts it back; the owner is told.
        private void LineStatChanged(bool wasDragging)
        {
            bool dragging = IsDragState(LineStat);
            if (dragging && !wasDragging)
            {
                // Taken before anything of the tool is drawn, so the copy holds the map alone.
                mUnderRubber = direct2DCanvas?.CanvasImage?.Clone();
            }
            else if (!dragging && wasDragging)
            {
                // Put the clean drawing back and show it before the copy is dropped, or the last
                // rubber band would stay on screen.
                RestoreUnderRubber();
                FinishDraw();
                mUnderRubber = null;
            }
            string stat = StatusText(LineStat);
            OnSetStatus?.Invoke(this, LineStat, stat, Colors.Black, true);
        }

        // The view moved or zoomed: the owner draws the map anew (OnZoomMap). During a drag tool that drawing, without the
        // rubber band, is what the band is drawn over from now on.
        private bool mRepaintingUnderRubber;

        /// <summary>
        /// While the owner repaints during a drag, PaintHighlights draws nothing. The copy taken
        /// afterwards is then the new view without a band. finally clears the flag even if the
        /// owner throws.
        /// </summary>
        private void ZoomMapChanged(PointInfo pt, int scle)
        {
            bool dragging = IsDragState(LineStat);
            mRepaintingUnderRubber = dragging;
            try
            {
                OnZoomMap?.Invoke(this, pt, scle);
            }
            finally
            {
                mRepaintingUnderRubber = false;
            }
            if (dragging)
            {
                mUnderRubber = direct2DCanvas?.CanvasImage?.Clone();
            }
        }

        private void RestoreUnderRubber()
        {
            if (mUnderRubber == null || direct2DCanvas == null) return;
            direct2DCanvas.BeginDraw();
            // The copy may have transparent parts; drawn over the old band without a clear, those
            // parts would let the band show through.
            direct2DCanvas.D2dContext.Clear(new RawColor4(0f, 0f, 0f, 0f));
            using (var bitmap = direct2DCanvas.WPFToDirect2DBitmap(mUnderRubber))
            {
                // over the whole target (its size in DIPs: the bitmap's pixels at the screen's DPI)
                var size = direct2DCanvas.D2dContext.Size;
                // NearestNeighbor puts the copy back pixel for pixel, with no smoothing.
                direct2DCanvas.D2dContext.DrawBitmap(bitmap, new RawRectangleF(0f, 0f, size.Width, size.Height), 1f,
                    SharpDX.Direct2D1.BitmapInterpolationMode.NearestNeighbor);
            }
        }

        /// <summary>
        /// Rounds to whole network units, e.g. at mScle 4 with mPos (1000, 2000) and a 400 px high
        /// panel, pixel (10, 50) gives (1010, 2350).
        /// </summary>
        private PointInfo WorldPoint(Point devPt)
        {
            DPToLogPt(ref devPt);
            return new PointInfo { x = (int)Math.Round(devPt.X), y = (int)Math.Round(devPt.Y) };
        }

        private LineInfo LineTo(PointInfo pt)
        {
            LineInfo li = new LineInfo { p1 = mLineStart, p2 = pt };
            linecalc6Unit.CalcLineInfo(ref li);
            return li;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            Point devPt = e.GetPosition(this);
            PointInfo pt = WorldPoint(devPt);
            Focus();
            // Marked before the owner is called, so the click never bubbles to the panel's
            // parents.
            e.Handled = true;
            if (e.ChangedButton == MouseButton.Left)
            {
                // the drag tools follow the mouse outside the panel (a right click may open the owner's menu instead)
                CaptureMouse();
                switch (LineStat)
                {
                    case eLineStat.lsZoomBox1:
                        SetLineStat(eLineStat.lsZoomBox2, pt);
                        return;
                    case eLineStat.lsPan:
                        // SetLineStat also makes pt mLineStart, but the hand works from mPanFrom.
                        mPanFrom = devPt;
                        SetLineStat(eLineStat.lsPanDrag, pt);
                        return;
                    case eLineStat.lsDevBox1:
                        SetLineStat(eLineStat.lsDevBox2, pt);
                        return;
                    case eLineStat.lsReady:
                    case eLineStat.lsHotSpot:
                        // Without a double-click handler, the second click reaches the owner as an
                        // ordinary click with ClickCount 2.
                        if (e.ClickCount == 2 && OnMapDblClick != null)
                        {
                            OnMapDblClick(this);
                            return;
                        }
                        break;
                }
            }
            // Right clicks and every other tool state get here. A left click has captured the
            // mouse either way.
            OnMapMouseDown?.Invoke(this, LineStat, e.ChangedButton, pt, devPt);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point devPt = e.GetPosition(this);
            PointInfo pt = WorldPoint(devPt);
            OnShowCoords?.Invoke(this, pt);
            switch (LineStat)
            {
                case eLineStat.lsPanDrag:
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        // the world under the mouse stays under it
                        int dx = DelphiFunctions.MulDiv((int)Math.Round(mPanFrom.X - devPt.X), mScle, 4);
                        int dy = DelphiFunctions.MulDiv((int)Math.Round(devPt.Y - mPanFrom.Y), mScle, 4);
                        mPanFrom = devPt;
                        if (dx != 0 || dy != 0)
                        {
                            PointInfo c = Center();
                            // Each step is a ZoomTo, so it pushes a Zoom Previous view and, at the
                            // same scale, raises OnNetworkPanning.
                            ZoomTo(new PointInfo { x = c.x + dx, y = c.y + dy }, mScle);
                        }
                    }
                    return;
                case eLineStat.lsReady:
                case eLineStat.lsHotSpot:
                    if (OnCheckHotSpot != null)
                    {
                        // The owner is asked from lsReady each time. It returns lsHotSpot over a
                        // hot spot, with its status text.
                        eLineStat ls = eLineStat.lsReady;
                        string stat = string.Empty;
                        OnCheckHotSpot(this, pt, ref ls, false, ref stat);
                        // Only on a change, so the cursor and status are not reset on every move.
                        if (ls != LineStat)
                        {
                            // Set directly, not through SetLineStat: neither state drags, so
                            // mLineStart and the drawing copy stay as they are.
                            LineStat = ls;
                            Cursor = ls == eLineStat.lsHotSpot ? Cursors.Hand : null;
                            OnSetStatus?.Invoke(this, ls, stat, Colors.Black, true);
                        }
                    }
                    return;
            }
            if (!IsDragState(LineStat)) return;

            LineInfo li = LineTo(pt);
            WorldInfo wi = new WorldInfo();
            SetWorldToScreenMapping(ref wi);
            // Each move starts from the clean copy, so the band from the last move is gone before
            // the new one is drawn.
            RestoreUnderRubber();
            if (IsBoxState(LineStat) || OnXORHighlights == null)
            {
                PaintHighlights(wi);
            }
            else
            {
                OnXORHighlights(this, wi, LineStat, li);
            }
            OnLineStatus?.Invoke(this, wi, LineStat, li);
            FinishDraw();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // Released for any button. Capture is only taken for the left one.
            ReleaseMouseCapture();
            if (e.ChangedButton != MouseButton.Left) return;
            PointInfo pt = WorldPoint(e.GetPosition(this));
            switch (LineStat)
            {
                case eLineStat.lsPanDrag:
                    SetLineStat(eLineStat.lsPan, pt);
                    break;
                case eLineStat.lsZoomBox2:
                    // Saved first, because SetLineStat overwrites mLineStart with pt.
                    PointInfo from = mLineStart;
                    SetLineStat(eLineStat.lsReady, pt);
                    ZoomToBox(from, pt);
                    break;
                case eLineStat.lsRubberBand:
                case eLineStat.lsRubberBand2:
                case eLineStat.lsDevBox2:
                    LineInfo li = LineTo(pt);
                    // With a handler, the state is left to the owner. Without one, the band just
                    // ends.
                    if (OnRubber != null)
                    {
                        OnRubber(this, li);
                    }
                    else
                    {
                        SetLineStat(eLineStat.lsReady, pt);
                    }
                    break;
            }
        }

        // The box's area fills the view; a box of a few pixels (a click) zooms in twice on the point.
        private void ZoomToBox(PointInfo p1, PointInfo p2)
        {
            int w = Math.Abs(p2.x - p1.x), h = Math.Abs(p2.y - p1.y);
            // Four pixels in world units, e.g. 8 units at mScle 8.
            int fewPixels = DelphiFunctions.MulDiv(4, mScle, 4);
            if (w <= fewPixels && h <= fewPixels)
            {
                ZoomTo(p2, Math.Max(MIN_SCLE, mScle / 2));
                return;
            }
            // The larger side fits. E.g. a box 2000 units wide in an 800 px panel gives 2000 * 4 /
            // 800 = 10.
            int scle = Math.Max(DelphiFunctions.MulDiv(w, 4, (int)Math.Max(1, ActualWidth)),
                DelphiFunctions.MulDiv(h, 4, (int)Math.Max(1, ActualHeight)));
            ZoomTo(new PointInfo { x = (p1.x + p2.x) / 2, y = (p1.y + p2.y) / 2 }, Math.Max(MIN_SCLE, scle));
        }
    }
}
