// The program's map panel (TMapPanel6, used by the map, viewport, anchor, bitmap, time-cluster and report
// windows). Syrolio's MapPanel6.TMapPanel6 is the older design drawing with WPF drawing groups; this one shows a
// Direct2D surface (direct2DCanvas) in an Image (mMapPanelImage). The view: the world point at the panel's
// lower-left corner (network units, y up) and the scale in world units per 4 pixels (Synchro's "feet per 4
// points", mFeetPer4Points); zooming keeps the centre; the previous views are kept for Zoom Previous.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// The owner may replace r (which starts as mRange) and set unView, the smallest view size in
    /// world units.
    /// </summary>
    public delegate void TFindExtsEvent(object Sender, ref RectInfo r, ref int unView);

    /// <summary>
    /// pt is the new centre, scle the new scale.
    /// </summary>
    public delegate void TZoomMapEvent(object Sender, PointInfo pt, int scle);

    // The view moved at the same scale by (aDx, aDy) pixels (MapPanel6.TNetworkPanningEvent of the older design).
    public delegate void TNetworkPanningEvent(object aSender, int aDx, int aDy);

    // The panel's mouse events to its owner (the Delphi panel's OnMouseDown, OnLineStatus, OnXORHighlights, OnRubber,
    // OnSetStatus, OnShowCoords, OnHotSpot, as the map, anchor, bitmap and viewport windows write their handlers):
    // world points in network units, devPt in the panel's pixels.
    public delegate void TMapMouseDownEvent(object Sender, eLineStat ls, MouseButton Button, PointInfo pt, Point devPt);
    public delegate void TLineStatusEvent(object Sender, WorldInfo wi, eLineStat ls, LineInfo li);
    public delegate void TXORHighlightsEvent(object Sender, WorldInfo wi, eLineStat ls, LineInfo liAdding);
    public delegate void TOnRubberEvent(object Sender, LineInfo liAdding);
    public delegate void TSetStatusEvent(object Sender, eLineStat ls, string stat, Color clr, bool bSetStat);
    public delegate void TShowCoordsEvent(object Sender, PointInfo pt);
    public delegate void THotSpotEvent(object Sender, PointInfo pt, ref eLineStat ls, bool bOff, ref string stat);

    public partial class TMapPanel6 : Canvas
    {
        /// <summary>
        /// SetPos and ZoomTo clamp every scale to this range. A scale of 4 is one world unit per
        /// pixel.
        /// </summary>
        public const int MIN_SCLE = 1;
        public const int MAX_SCLE = 1000000;

        private PointInfo mPos;
        private int mScle = 4;
        private RectInfo mRange;
        /// <summary>
        /// Each ZoomTo pushes the view it leaves; ZoomPrevClick pops one.
        /// </summary>
        private readonly Stack<KeyValuePair<PointInfo, int>> mPrevViews = new Stack<KeyValuePair<PointInfo, int>>();

        public Direct2DImage direct2DCanvas;
        public Image mMapPanelImage;
        // The drawing no longer matches the network or the view: the owner paints again.
        public bool Invalid = true;
        /// <summary>
        /// Changed through SetLineStat, except for the hover switch between lsReady and lsHotSpot
        /// in OnMouseMove.
        /// </summary>
        public eLineStat LineStat { get; private set; }
        // Where the current line/rubber band started (world).
        public PointInfo mLineStart;
        public TFindExtsEvent OnFindExts;
        public TZoomMapEvent OnZoomMap;
        // The view was panned (same scale): the owner moves what it shows under the network (the live map).
        public TNetworkPanningEvent OnNetworkPanning;

        public TMapPanel6()
        {
            ClipToBounds = true;
            Background = Brushes.Transparent;
            mMapPanelImage = new Image { Stretch = Stretch.None, IsHitTestVisible = false };
            Children.Add(mMapPanelImage);
            // a surface from the start (1x1 until the panel is laid out), so the owner can paint before its first size
            direct2DCanvas = new Direct2DImage(new DpiScale(1, 1), 1, 1, false);
            LineStat = eLineStat.lsReady;
            SizeChanged += Resize;
        }

        private DpiScale Dpi => VisualTreeHelper.GetDpi(this);

        // The panel's size changed: a surface of the new size, drawn again.
        public virtual void Resize(object sender, SizeChangedEventArgs e)
        {
            // At least 1 pixel, so the surface never has a zero size before layout or when
            // collapsed.
            double w = Math.Max(1, ActualWidth), h = Math.Max(1, ActualHeight);
            DpiScale dpi = Dpi;
            // A new DPI needs a new surface; for a new size, the old one is resized.
            if (dpi.DpiScaleX != direct2DCanvas.Dpi.DpiScaleX || dpi.DpiScaleY != direct2DCanvas.Dpi.DpiScaleY)
            {
                direct2DCanvas.Dispose();
                direct2DCanvas = new Direct2DImage(dpi, w, h, false);
            }
            else
            {
                direct2DCanvas.Resize(w, h);
            }
            mMapPanelImage.Width = w;
            mMapPanelImage.Height = h;
            Invalid = true;
        }

        // Shows what was drawn on the surface; the next drawing starts at once.
        public void FinishDraw()
        {
            if (direct2DCanvas == null) return;
            direct2DCanvas.FinishDraw();
            mMapPanelImage.Source = direct2DCanvas.CanvasImage;
            direct2DCanvas.BeginDraw();
        }

        public int GetScle()
        {
            return mScle;
        }

        // The world point at the lower-left corner and the scale (world units per 4 pixels).
        public void SetPos(PointInfo pt, int scle)
        {
            mPos = pt;
            // Sets the lower-left corner, not the centre. It neither pushes a previous view nor
            // raises OnZoomMap.
            mScle = Math.Min(MAX_SCLE, Math.Max(MIN_SCLE, scle));
            Invalid = true;
        }

        // The network's extent: Zoom All shows it.
        public void SetRange(RectInfo r)
        {
            mRange = r;
        }

        /// <summary>
        /// E.g. an 800 px panel at mScle 8 is 1600 world units wide.
        /// </summary>
        private int WidthInWorld => DelphiFunctions.MulDiv((int)Math.Max(1, ActualWidth), mScle, 4);
        private int HeightInWorld => DelphiFunctions.MulDiv((int)Math.Max(1, ActualHeight), mScle, 4);

        private PointInfo Center()
        {
            return new PointInfo { x = mPos.x + WidthInWorld / 2, y = mPos.y + HeightInWorld / 2 };
        }

        // The view centred on pt at the scale; the view before is kept for Zoom Previous.
        private void ZoomTo(PointInfo pt, int scle)
        {
            // Pushed before the scale is clamped, even when the view does not change.
            mPrevViews.Push(new KeyValuePair<PointInfo, int>(mPos, mScle));
            scle = Math.Min(MAX_SCLE, Math.Max(MIN_SCLE, scle));
            PointInfo oldPos = mPos;
            bool sameScale = scle == mScle;
            mScle = scle;
            // Worked out after mScle is set, because WidthInWorld and HeightInWorld use the new
            // scale.
            mPos = new PointInfo { x = pt.x - WidthInWorld / 2, y = pt.y - HeightInWorld / 2 };
            Invalid = true;
            // The owner repaints (OnZoomMap) before it hears of the pan.
            ZoomMapChanged(pt, scle);
            if (sameScale && (oldPos.x != mPos.x || oldPos.y != mPos.y))
            {
                // world units to pixels (y down on the screen)
                OnNetworkPanning?.Invoke(this, DelphiFunctions.MulDiv(oldPos.x - mPos.x, 4, mScle), DelphiFunctions.MulDiv(mPos.y - oldPos.y, 4, mScle));
            }
        }

        public void ZoomCenter(PointInfo pt)
        {
            ZoomTo(pt, mScle);
        }

        public void DoZoomScale(int scle)
        {
            ZoomTo(Center(), scle);
        }

        public void DoZoomIn()
        {
            // Halves the scale with a floor of 1, e.g. 5 becomes 2.
            ZoomTo(Center(), Math.Max(MIN_SCLE, mScle / 2));
        }

        public void DoZoomOut()
        {
            // ZoomTo clamps the doubled scale to MAX_SCLE.
            ZoomTo(Center(), mScle * 2);
        }

        public void ZoomInClick(object Sender)
        {
            DoZoomIn();
        }

        public void ZoomOutClick(object Sender)
        {
            DoZoomOut();
        }

        public void ZoomPrevClick(object Sender)
        {
            // With no previous view, nothing happens.
            if (mPrevViews.Count == 0) return;
            KeyValuePair<PointInfo, int> prev = mPrevViews.Pop();
            // Restored without pushing the current view and without OnNetworkPanning, even at the
            // same scale.
            mPos = prev.Key;
            mScle = prev.Value;
            Invalid = true;
            ZoomMapChanged(Center(), mScle);
        }

        // The owner's extent of what is shown and the smallest view (world units).
        public void FindExts(ref RectInfo r, ref int unView)
        {
            r = mRange;
            OnFindExts?.Invoke(this, ref r, ref unView);
        }

        // The whole network, with a margin, at least unView wide.
        public void ZoomAll()
        {
            RectInfo r = mRange;
            int unView = 0;
            FindExts(ref r, ref unView);
            // The owner's extent becomes the range for the next Zoom All.
            mRange = r;
            int w = Math.Max(Math.Abs(r.r - r.L), unView), h = Math.Max(Math.Abs(r.t - r.b), unView);
            int scle = Math.Max(DelphiFunctions.MulDiv(w, 4, (int)Math.Max(1, ActualWidth)), DelphiFunctions.MulDiv(h, 4, (int)Math.Max(1, ActualHeight)));
            // A 10% margin, plus 1 so the scale is never 0. E.g. 4000 units in 800 px gives 20,
            // then 23. An empty extent with unView 0 gives scale 1.
            ZoomTo(new PointInfo { x = (r.L + r.r) / 2, y = (r.t + r.b) / 2 }, scle * 11 / 10 + 1);
        }

        // World to this panel's pixels: mul/div = 4/scle, the top edge at the lower-left y plus the height.
        public void SetWorldToScreenMapping(ref WorldInfo wi)
        {
            wi.mWorldToOutputMul = 4;
            wi.mWorldToOutputDiv = mScle;
            wi.mWorldLeft = mPos.x;
            wi.mWorldBottom = mPos.y;
            wi.mWorldRight = mPos.x + WidthInWorld;
            wi.mWorldTop = mPos.y + HeightInWorld;
            wi.mWorldMinWidth = 1;
            // The pen widths follow the zoom, e.g. half width at mScle 8.
            wi.mPenScale = 4f / mScle;
            wi.mWorldOutputHandle.canvas = direct2DCanvas;
        }

        public void SetWorldInfoToScreen(ref WorldInfo wi)
        {
            SetWorldToScreenMapping(ref wi);
        }

        // A point of the panel (device-independent pixels) as a world point, in place.
        public void DPToLogPt(ref Point pt)
        {
            // E.g. at mScle 8 with mPos (0, 0) and a 400 px high panel (800 units), pixel (100,
            // 100) gives world (200, 600).
            pt = new Point(mPos.x + pt.X * mScle / 4.0, mPos.y + HeightInWorld - pt.Y * mScle / 4.0);
        }

        // The same for a panel point held as a PointInfo (the map window's click point).
        public void DPToLogPt(ref PointInfo pt)
        {
            Point p = new Point(pt.x, pt.y);
            DPToLogPt(ref p);
            pt.x = (int)Math.Round(p.X);
            pt.y = (int)Math.Round(p.Y);
        }

        // The world point under the mouse.
        public void GetPoint(ref PointInfo pt)
        {
            Point p = Mouse.GetPosition(this);
            DPToLogPt(ref p);
            pt.x = (int)Math.Round(p.X);
            pt.y = (int)Math.Round(p.Y);
        }

        public void SetLineStat(eLineStat aStat, PointInfo pt)
        {
            // Read before LineStat changes, because LineStatChanged compares the old drag state
            // with the new one.
            bool wasDragging = IsDragState(LineStat);
            LineStat = aStat;
            // Set on every change, including back to lsReady.
            mLineStart = pt;
            Cursor = aStat == eLineStat.lsPan || aStat == eLineStat.lsPanDrag ? Cursors.Hand
                : aStat == eLineStat.lsReady ? null : Cursors.Cross;
            LineStatChanged(wasDragging);
        }

        // The rubber-band line of an edit (add link, move node) drawn over the map; wid is the line's width in world
        // units. The live-background panel draws it in its own colour.
        public virtual void DrawLineXOR2(WorldInfo wi, LineInfo li, int wid)
        {
            // World width to pixels, at least 1 so the line still shows when zoomed out. E.g.
            // width 20 at mScle 8 gives 10 pixels.
            wid = Math.Max(1, DelphiFunctions.MulDiv(wid, wi.mWorldToOutputMul, Math.Max(1, wi.mWorldToOutputDiv)));
            wi.mWorldOutputHandle.penColor = Colors.Black;
            wi.mWorldOutputHandle.penSize = wid;
            wi.mWorldOutputHandle.canvas = direct2DCanvas;
            try
            {
                direct2DCanvas.BeginDrawEffects();
                SynchroStudio.Graphics.LineCalcGraphics.DrawWorldLine(wi, li);
            }
            finally
            {
                // The effects pass is closed even if the drawing throws.
                direct2DCanvas.FinishDrawEffects();
            }
        }

        // The panel's own highlights over the drawing: the rubber band of the current edit (from where the line
        // started to the mouse) or the box being dragged (zoom/selection box), in the map's effect colour.
        public void PaintHighlights(WorldInfo wi)
        {
            if (mRepaintingUnderRubber) return;
            PointInfo pt = new PointInfo();
            // The mouse position now, read from Mouse, not a point passed in.
            GetPoint(ref pt);
            LineInfo li = new LineInfo();
            switch (LineStat)
            {
                case eLineStat.lsAddLink2:
                case eLineStat.lsMove2:
                case eLineStat.lsTrans1:
                case eLineStat.lsSetCurve2:
                    li.p1 = mLineStart;
                    li.p2 = pt;
                    linecalc6Unit.CalcLineInfo(ref li);
                    DrawLineXOR2(wi, li, 1);
                    break;
                case eLineStat.lsZoomBox2:
                case eLineStat.lsRubberBand2:
                case eLineStat.lsDevBox2:
                    // The corners go round the box, so each side joins two corners in turn; (i +
                    // 1) % 4 closes the last side back to mLineStart.
                    PointInfo[] corners =
                    {
                        mLineStart, new PointInfo { x = pt.x, y = mLineStart.y }, pt, new PointInfo { x = mLineStart.x, y = pt.y }
                    };
                    for (int i = 0; i < 4; i++)
                    {
                        li.p1 = corners[i];
                        li.p2 = corners[(i + 1) % 4];
                        linecalc6Unit.CalcLineInfo(ref li);
                        DrawLineXOR2(wi, li, 1);
                    }
                    break;
            }
        }

        // A point of the panel on the screen, in the device-independent pixels of a popup with the given DPI
        // (where the map's node and link menus open).
        public Point DPIPointToScreen(Point pt, DpiScale popupDpi)
        {
            Point screen = PointToScreen(pt);
            // PointToScreen gives device pixels. E.g. 1500 at a popup scale of 1.5 gives 1000.
            return new Point(screen.X / popupDpi.DpiScaleX, screen.Y / popupDpi.DpiScaleY);
        }

        // Arrow keys scroll a quarter of the view, +/- zoom; handled keys are marked.
        public void CheckKeyDown(object Sender, ref KeyEventArgs e)
        {
            int dx = 0, dy = 0;
            switch (e.Key)
            {
                // A quarter of the view, e.g. 400 units in a view 1600 units wide.
                case Key.Left: dx = -WidthInWorld / 4; break;
                case Key.Right: dx = WidthInWorld / 4; break;
                case Key.Up: dy = HeightInWorld / 4; break;
                case Key.Down: dy = -HeightInWorld / 4; break;
                case Key.Add: case Key.OemPlus: DoZoomIn(); e.Handled = true; return;
                case Key.Subtract: case Key.OemMinus: DoZoomOut(); e.Handled = true; return;
                // Ends any tool and keeps mLineStart.
                case Key.Escape: SetLineStat(eLineStat.lsReady, mLineStart); e.Handled = true; return;
                default: return;
            }
            PointInfo c = Center();
            ZoomTo(new PointInfo { x = c.x + dx, y = c.y + dy }, mScle);
            e.Handled = true;
        }
    }
}
