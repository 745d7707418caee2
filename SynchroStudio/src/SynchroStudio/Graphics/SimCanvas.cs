/*
 * Draws simulation graphics (points, lines, circles, arcs, Bezier curves, quads, polygons, vector
 * paths, text and polylines) onto a Direct2D image, taking integer world coordinates and mapping
 * them to screen pixels with the scale and origin held in a WorldInfo. Each public drawing method
 * first culls its shape with PtInBounds and returns false if it lies wholly outside the world
 * window. It then loads the shared stroke, fill or text state through SetPen, SetBrush or SetFont,
 * converts its points and issues Direct2D draw calls, returning true. Because that state lives in
 * fields, each Set* call must come just before the draw that reads it. SetROP2 stores an override
 * colour that later SetPen and SetBrush calls substitute for the caller's colour.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Linq;
using System.Windows.Media;

namespace SynchroStudio.Graphics
{
    public class SimCanvas
    {
        /// <summary>
        /// World window and scale: mWorldLeft/mWorldTop are subtracted from coordinates, the
        /// mWorldToOutputMul/mWorldToOutputDiv ratio converts lengths, and
        /// mWorldLeft/Right/Top/Bottom bound the culling test.
        /// </summary>
        internal WorldInfo mCanvasWorldInfo;
        internal Direct2DImage mCanvas;
        /// <summary>
        /// Current stroke (brush, size, style); SetPen fills these and each stroke call reads them.
        /// </summary>
        internal SharpDX.Direct2D1.Brush mCanvasPenBrush;
        internal SharpDX.Direct2D1.StrokeStyle mCanvasPenStyle;
        internal float mCanvasPenSize;
        /// <summary>
        /// Current fill brush, set by SetBrush for shapes and by SetFont for the text background.
        /// </summary>
        internal SharpDX.Direct2D1.Brush mCanvasBrush;
        internal SharpDX.Direct2D1.Brush mTextBrush;
        internal TPenMode rop;
        /// <summary>
        /// Override colour set by SetROP2; while not Transparent, SetPen and SetBrush paint in it
        /// instead of the requested colour.
        /// </summary>
        internal System.Windows.Media.Color bkErase;
        internal int nMaxSize;
        /// <summary>
        /// Copy of the last font definition applied, compared in SetFont to decide whether the
        /// cached text format must be rebuilt.
        /// </summary>
        internal D2DFontDefn fontDefn;
        internal SharpDX.DirectWrite.TextFormat hFontOld;
        /// <summary>
        /// Cached DirectWrite text format built from fontDefn; null until the first SetFont call.
        /// </summary>
        internal SharpDX.DirectWrite.TextFormat hFontCur;
        /// <summary>
        /// Converts a world x to a screen x as (x - mWorldLeft) * Mul / Div; with left 1000, Mul 1
        /// and Div 10, x 1500 gives 50.
        /// </summary>
        private int CanvasWorldToScreenX(int x)
        {
            return (DelphiFunctions.MulDiv(x - this.mCanvasWorldInfo.mWorldLeft, this.mCanvasWorldInfo.mWorldToOutputMul, this.mCanvasWorldInfo.mWorldToOutputDiv));
        }
        /// <summary>
        /// World y grows upward and screen y downward, so the offset is taken from the top: with
        /// top 2000, y 1800, Mul 1 and Div 10 the result is 20.
        /// </summary>
        private int CanvasWorldToScreenY(int y)
        {
            return (DelphiFunctions.MulDiv(this.mCanvasWorldInfo.mWorldTop - y, this.mCanvasWorldInfo.mWorldToOutputMul, this.mCanvasWorldInfo.mWorldToOutputDiv));
        }
        /// <summary>
        /// Scales a length with no origin offset; callers treat a result of 0 as smaller than a
        /// pixel and draw a single point instead.
        /// </summary>
        private int RToScreen(int r)
        {
            return (DelphiFunctions.MulDiv(r, this.mCanvasWorldInfo.mWorldToOutputMul, this.mCanvasWorldInfo.mWorldToOutputDiv));
        }
        /// <summary>
        /// Sets the stroke from a world-unit width: width times mPenScale, raised to
        /// mWorldMinWidth. A width of -1 keeps a 1-pixel stroke in the caller's colour and bypasses
        /// the override colour.
        /// </summary>
        private void SetPen(int nWidth, System.Windows.Media.Color crCol)
        {
            float fWidth = -1.0f;

            // If mPenScale is not positive, fWidth stays -1, so only the minimum width can lift
            // it.
            if (this.mCanvasWorldInfo.mPenScale > 0.0F)
            {
                fWidth = (float)nWidth * this.mCanvasWorldInfo.mPenScale;
            }

            if (fWidth < this.mCanvasWorldInfo.mWorldMinWidth)
            {
                fWidth = this.mCanvasWorldInfo.mWorldMinWidth;
            }

            this.mCanvasPenBrush = this.mCanvas.GetBrush(crCol);
            this.mCanvasPenSize = 1.0f;
            this.mCanvasPenStyle = this.mCanvas.DefaultStrokeStyle;

            // Only widths other than -1 take the override colour and the computed size.
            if (nWidth != -1)
            {
                if (this.bkErase != System.Windows.Media.Colors.Transparent)
                {
                    this.mCanvasPenBrush = this.mCanvas.GetBrush(this.bkErase);
                }
                // Math.Abs turns a negative result (from a negative width or a negative minimum)
                // into a positive stroke size; for example, width 3 with scale 0.5 gives 1.5.
                this.mCanvasPenSize = fWidth < 1.0f ? Math.Abs(fWidth) : fWidth;
            }
        }
        /// <summary>
        /// Chooses the fill brush. A transparent fill stays transparent even while an override
        /// colour is set, so outline-only shapes stay unfilled.
        /// </summary>
        private void SetBrush(System.Windows.Media.Color crCol)
        {
            if (crCol == Colors.Transparent)
            {
                this.mCanvasBrush = this.mCanvas.GetBrush(System.Windows.Media.Colors.Transparent);
                return;
            }

            if (this.bkErase != System.Windows.Media.Colors.Transparent)
            {
                this.mCanvasBrush = this.mCanvas.GetBrush(this.bkErase);
                return;
            }

            this.mCanvasBrush = this.mCanvas.GetBrush(crCol);
        }
        /// <summary>
        /// Updates the cached text format and brushes from a font definition. The format is
        /// recreated only when FontChanged reports a difference, and fontDefn is refreshed whenever
        /// any compared attribute differs.
        /// </summary>
        private void SetFont(D2DFontDefn fontd)
        {
            bool bChanged = false;

            // First use: no cached format yet, so build it and record the definition.
            if (this.hFontCur == null)
            {
                this.hFontCur = fontd.CreateFont(this.mCanvas);
                this.fontDefn.Assign(fontd);
            }
            else
            {
                bChanged = false;
                if (fontd.FontChanged(this.fontDefn))
                {
                    this.hFontCur = fontd.CreateFont(this.mCanvas);
                    bChanged = true;
                }
                if (fontd.AlignChanged(this.fontDefn))
                {
                    bChanged = true;
                }
                if (fontd.ColorChanged(this.fontDefn))
                {
                    bChanged = true;
                }
                if (fontd.BkColorChanged(this.fontDefn))
                {
                    bChanged = true;
                }
                if (bChanged)
                {
                    this.fontDefn.Assign(fontd);
                }
            }

            // The text colour is stored as an integer and converted with IntToColor.
            this.mTextBrush = this.mCanvas.GetBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(fontd.crColor));

            // This replaces mCanvasBrush, so after Text the fill brush holds the text background
            // until the next SetBrush.
            if (fontd.crBkColor != SynchroStudioCore.Common.SynchroColor.Transparent)
            {

                this.mCanvasBrush = this.mCanvas.GetBrush(fontd.crBkColor);
            }
            else
            {
                this.mCanvasBrush = this.mCanvas.GetBrush(System.Windows.Media.Colors.Transparent);
            }
        }
        /// <summary>
        /// Tests whether the bounding box of pts[st..st+nPts-1] overlaps the world window, with
        /// inclusive edges. Each flag is set if any point satisfies it, so a segment from (-50,50)
        /// to (150,50) in a window of x 0..100 and y 0..100 passes even though both ends are
        /// outside. With nPts 0 no flag is set and the result is false.
        /// </summary>
        private bool PtInBounds(PointInfo[] pts, int st, int nPts)
        {
            bool result = false;
            int i = 0;
            int count = 0;              /* result of crossing check */

            count = 0;
            for (i = st; i <= st + nPts - 1; i++)
            {
                if (pts[i].x >= this.mCanvasWorldInfo.mWorldLeft)
                {
                    count = count | 1;
                }
                if (pts[i].x <= this.mCanvasWorldInfo.mWorldRight)
                {
                    count = count | 2;
                }
                if (pts[i].y <= this.mCanvasWorldInfo.mWorldTop)
                {
                    count = count | 4;
                }
                if (pts[i].y >= this.mCanvasWorldInfo.mWorldBottom)
                {
                    count = count | 8;
                }
            }
            // All four flags are needed: some point is right of the left edge, left of the right
            // edge, below the top edge and above the bottom edge.
            if (count == 15)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Plots a one-pixel outlined square at the converted position. It takes its brush straight
        /// from color, so the override colour does not apply.
        /// </summary>
        public bool Point(ref PointInfo pt1, System.Windows.Media.Color color)
        {
            PointInfo[] pts = new PointInfo[1];
            pts[0] = pt1;

            if (!this.PtInBounds(pts, 0, 1))
            {
                return false;
            }

            int nX = CanvasWorldToScreenX(pt1.x);
            int nY = CanvasWorldToScreenY(pt1.y);
            mCanvas.D2dContext.DrawRectangle(new SharpDX.Mathematics.Interop.RawRectangleF(nX, nY, nX + 1, nY + 1), mCanvas.GetBrush(color));

            return true;
        }

        internal System.Windows.Shapes.Rectangle rctExt = new System.Windows.Shapes.Rectangle();
        // constructor
        public SimCanvas(ref WorldInfo a_wi, Direct2DImage a_canv)
        {
            // Copies the world settings before deriving the pen scale and size limits from them.
            this.mCanvasWorldInfo = a_wi;

            // If no pen scale is given, it defaults to the coordinate scale so that pen widths
            // scale like world lengths; Mul 1 and Div 10 give 0.1.
            if ((this.mCanvasWorldInfo.mPenScale == 0.0) && (this.mCanvasWorldInfo.mWorldToOutputDiv > 0))
            {
                this.mCanvasWorldInfo.mPenScale = ((float)this.mCanvasWorldInfo.mWorldToOutputMul / (float)this.mCanvasWorldInfo.mWorldToOutputDiv);
            }

            this.mCanvas = a_canv;
            rctExt.Margin = new System.Windows.Thickness(0, 0, rctExt.Margin.Right, rctExt.Margin.Bottom);

            if (this.mCanvasWorldInfo.mWorldToOutputDiv > 0)
            {
                rctExt.Width = rctExt.Margin.Right - CanvasWorldToScreenX(this.mCanvasWorldInfo.mWorldRight) + rctExt.Width;
                rctExt.Height = rctExt.Margin.Bottom - CanvasWorldToScreenY(this.mCanvasWorldInfo.mWorldBottom) + rctExt.Height;
            }

            // World length equal to 20000 screen pixels; Mul 1 and Div 10 give 200000.
            this.nMaxSize = DelphiFunctions.MulDiv(20000, this.mCanvasWorldInfo.mWorldToOutputDiv, this.mCanvasWorldInfo.mWorldToOutputMul);
            this.fontDefn = new D2DFontDefn();
            this.hFontOld = null;
            this.hFontCur = null;
            // Start with no override colour, copy pen mode and an empty font cache, so the first
            // SetFont builds the text format.
            this.bkErase = System.Windows.Media.Colors.Transparent;
            this.rop = TPenMode.pmCopy;
        }
        /// <summary>
        /// Draws the segment pts[0]–pts[1], culled by the overlap of its bounding box with the
        /// window; pts needs at least two elements.
        /// </summary>
        public bool Line(PointInfo[] pts, int width, System.Windows.Media.Color color)
        {
            SharpDX.Mathematics.Interop.RawVector2[] vectors = new SharpDX.Mathematics.Interop.RawVector2[2];

            if (!this.PtInBounds(pts, 0, 2))
            {
                return false;
            }

            this.SetPen(width, color);

            vectors[0].X = CanvasWorldToScreenX(pts[0].x);
            vectors[1].X = CanvasWorldToScreenX(pts[1].x);
            vectors[0].Y = CanvasWorldToScreenY(pts[0].y);
            vectors[1].Y = CanvasWorldToScreenY(pts[1].y);
            mCanvas.D2dContext.DrawLine(vectors[0], vectors[1], mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
            return true;
        }

        /// <summary>
        /// Draws a filled, outlined circle. A radius that scales to 0 pixels becomes a single point
        /// in the outline colour.
        /// </summary>
        public bool Circle(ref PointInfo pt1, int nRadius, int width, System.Windows.Media.Color color, System.Windows.Media.Color clFill)
        {
            PointInfo[] pts = new PointInfo[2];

            if (this.RToScreen(nRadius) == 0)
            {
                return this.Point(ref pt1, color);
            }
            else
            {
                // World bounding box: top-left is (x-r, y+r) and bottom-right is (x+r, y-r),
                // because world y grows upward.
                pts[0] = pt1;
                pts[0].x += -nRadius;
                pts[0].y += nRadius;
                pts[1] = pt1;
                pts[1].x += nRadius;
                pts[1].y += -nRadius;

                if (!this.PtInBounds(pts, 0, 2))
                {
                    return false;
                }

                // pts[0] becomes the screen top-left, and pts[1] is reused to hold the screen
                // width and height as absolute differences.
                pts[0].x = CanvasWorldToScreenX(pts[0].x);
                pts[0].y = CanvasWorldToScreenY(pts[0].y);
                pts[1].x = Math.Abs(pts[0].x - CanvasWorldToScreenX(pts[1].x));
                pts[1].y = Math.Abs(pts[0].y - CanvasWorldToScreenY(pts[1].y));

                SetPen(width, color);
                SetBrush(clFill);
                // Integer division before conversion to float, so a 7-pixel width gives radius 3.
                // The centre is the top-left plus the radius on both axes, so only the width sets
                // the size.
                float dRadius = pts[1].x / 2;
                SharpDX.Direct2D1.Ellipse ellipse = new SharpDX.Direct2D1.Ellipse(new SharpDX.Mathematics.Interop.RawVector2(pts[0].x + dRadius, pts[0].y + dRadius), dRadius, dRadius);

                // Fill first, then stroke, so the outline is drawn over the fill.
                mCanvas.D2dContext.FillEllipse(ellipse, this.mCanvasBrush);
                mCanvas.D2dContext.DrawEllipse(ellipse, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
            }

            return true;
        }
        /// <summary>
        /// Draws an arc around pt1 from pts[0] to pts[1] as a chain of straight chords. The sign of
        /// nRadius sets the direction: positive walks from the start angle to the end angle by
        /// decreasing angle, negative by increasing angle.
        /// </summary>
        public bool Arc(ref PointInfo pt1, int nRadius, int width, System.Windows.Media.Color color, PointInfo[] pts)
        {
            PointInfo[] bndpts = new PointInfo[2];
            SharpDX.Mathematics.Interop.RawVector2 ptCur = default(SharpDX.Mathematics.Interop.RawVector2);
            SharpDX.Mathematics.Interop.RawVector2 ptEnd = default(SharpDX.Mathematics.Interop.RawVector2);
            int nEntry = 0;
            int ang1 = 0;                         /* angle to pt 0 */
            int ang2 = 0;                         /* angle to pt 1 */
            int nAngle = 0;                       /* angle at pt1 */
            LineInfo ln1 = default(LineInfo);     /* Points defining line */
            LineInfo ln2 = default(LineInfo);     /* Points defining line */
            PointInfo ptStart = default(PointInfo);
            SharpDX.Mathematics.Interop.RawVector2 ptN;

            if (this.RToScreen(nRadius) == 0)
            {
                return Point(ref pt1, color);
            }

            // Bounding box of the full circle, built for either sign of the radius so that x-min
            // and y-max always go into bndpts[0].
            bndpts[0] = pt1;
            if (nRadius > 0)
            {
                bndpts[0].x += -nRadius;
                bndpts[0].y += nRadius;
                bndpts[1] = pt1;
                bndpts[1].x += nRadius;
                bndpts[1].y += -nRadius;
            }
            else if (nRadius < 0)
            {
                bndpts[0].x += nRadius;
                bndpts[0].y += -nRadius;
                bndpts[1] = pt1;
                bndpts[1].x += -nRadius;
                bndpts[1].y += nRadius;
            }
            // Both the circle's box and the two end points must overlap the window.
            if (!this.PtInBounds(bndpts, 0, 2) || !this.PtInBounds(pts, 0, 2))
            {
                return false;
            }

            SetPen(width, color);

            ptCur.X = CanvasWorldToScreenX(pts[0].x);
            ptCur.Y = CanvasWorldToScreenY(pts[0].y);
            ptEnd.X = CanvasWorldToScreenX(pts[1].x);
            ptEnd.Y = CanvasWorldToScreenY(pts[1].y);

            ptN = ptCur;

            // Angles, in integer degrees, of the lines from the centre to each end point, measured
            // in world coordinates.
            ln1.p1 = pt1;
            ln1.p2 = pts[0];
            linecalc6Unit.CalcLineInfo(ref ln1);
            ang1 = linecalc6Unit.LineAngle(ln1);
            ln2.p1 = pt1;
            ln2.p2 = pts[1];
            linecalc6Unit.CalcLineInfo(ref ln2);
            ang2 = linecalc6Unit.LineAngle(ln2);
            ptStart.x = CanvasWorldToScreenX(pt1.x);
            ptStart.y = CanvasWorldToScreenY(pt1.y);
            // From here on the radius is in screen pixels, keeping its sign.
            nRadius = RToScreen(nRadius);

            // Degrees per chord. Above 2 pixels it is 100/|r| but at least 1: 10 px gives 10°, 50
            // px gives 2°, and 101 px or more gives 1°. At 2 px the step is 60°, and at 1 px it is
            // 360°, which leaves only the final chord.
            if (Math.Abs(nRadius) > 2)
            {
                nEntry = Math.Max(1, 100 / Math.Abs(nRadius));
            }
            else if (Math.Abs(nRadius) == 2)
            {
                nEntry = 60;
            }
            else
            {
                nEntry = 360;
            }

            if (nRadius > 0)
            {
                // Shift the end angle below the start angle so that the loop can count down to it;
                // for example, with ang1 90 and ang2 0 at 10 px, chords run through 80, 70, … 10.
                if (ang2 > ang1)
                {
                    ang2 = ang2 - 360;
                }
                nAngle = ang1 - nEntry;
                while (nAngle > ang2)
                {
                    // Cos10000 and Sin10000 results are divided back by 10000 through MulDiv. The
                    // y term is negated because screen y grows downward.
                    ptCur.X = ptStart.x + DelphiFunctions.MulDiv(linecalc6Unit.Cos10000(90 - nAngle), nRadius, 10000);
                    ptCur.Y = ptStart.y + DelphiFunctions.MulDiv(-linecalc6Unit.Sin10000(90 - nAngle), nRadius, 10000);
                    mCanvas.D2dContext.DrawLine(ptN, ptCur, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
                    ptN = ptCur;
                    nAngle = nAngle - nEntry;
                }
            }
            else if (nRadius < 0)
            {
                // Mirror of the positive case: the end angle is moved above the start angle and
                // the loop counts upward.
                if (ang2 < ang1)
                {
                    ang2 = ang2 + 360;
                }
                nAngle = ang1 + nEntry;
                while (nAngle < ang2)
                {
                    ptCur.X = ptStart.x + DelphiFunctions.MulDiv(linecalc6Unit.Cos10000(90 - nAngle), -nRadius, 10000);
                    ptCur.Y = ptStart.y + DelphiFunctions.MulDiv(-linecalc6Unit.Sin10000(90 - nAngle), -nRadius, 10000);
                    mCanvas.D2dContext.DrawLine(ptN, ptCur, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
                    ptN = ptCur;
                    nAngle = nAngle + nEntry;
                }
            }
            // The last chord always ends exactly at the given end point, whatever the step size
            // left over.
            mCanvas.D2dContext.DrawLine(ptN, ptEnd, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
            return true;
        }

        /// <summary>
        /// Strokes a cubic Bezier curve from a_pts[0] to a_pts[3] with a_pts[1] and a_pts[2] as
        /// control points; a_pts needs four elements.
        /// </summary>
        public bool Bezier(PointInfo[] a_pts, int width, System.Windows.Media.Color color)
        {
            SharpDX.Mathematics.Interop.RawVector2[] v = new SharpDX.Mathematics.Interop.RawVector2[4];

            // v.GetUpperBound(0) + 1 is 4, so all four points, control points included, form the
            // culling box.
            if (!this.PtInBounds(a_pts, 0, v.GetUpperBound(0) + 1))
            {
                return false;
            }

            SetPen(width, color);
            v[0].X = CanvasWorldToScreenX(a_pts[0].x);
            v[0].Y = CanvasWorldToScreenY(a_pts[0].y);
            v[1].X = CanvasWorldToScreenX(a_pts[1].x);
            v[1].Y = CanvasWorldToScreenY(a_pts[1].y);
            v[2].X = CanvasWorldToScreenX(a_pts[2].x);
            v[2].Y = CanvasWorldToScreenY(a_pts[2].y);
            v[3].X = CanvasWorldToScreenX(a_pts[3].x);
            v[3].Y = CanvasWorldToScreenY(a_pts[3].y);

            // The path geometry and its sink are disposed after drawing through the using blocks.
            using (var geometry = new SharpDX.Direct2D1.PathGeometry(mCanvas.D2dFactory))
            {
                using (var s1 = geometry.Open())
                {
                    s1.BeginFigure(v[0], SharpDX.Direct2D1.FigureBegin.Hollow);
                    s1.AddBezier(new SharpDX.Direct2D1.BezierSegment()
                    {
                        Point1 = v[1],
                        Point2 = v[2],
                        Point3 = v[3]
                    });
                    s1.EndFigure(SharpDX.Direct2D1.FigureEnd.Open);
                    s1.Close();
                }

                mCanvas.D2dContext.DrawGeometry(geometry, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
            }

            return true;
        }

        /// <summary>
        /// Fills and strokes a four-corner shape in one colour with a one-unit pen; the override
        /// colour applies to both.
        /// </summary>
        public bool Quad(PointInfo[] pts, System.Windows.Media.Color color)
        {
            var v = new SharpDX.Mathematics.Interop.RawVector2[4];

            if (!this.PtInBounds(pts, 0, 4))
            {
                return false;
            }

            this.SetPen(1, color);
            this.SetBrush(color);

            v[0].X = CanvasWorldToScreenX(pts[0].x);
            v[0].Y = CanvasWorldToScreenY(pts[0].y);
            v[1].X = CanvasWorldToScreenX(pts[1].x);
            v[1].Y = CanvasWorldToScreenY(pts[1].y);
            // The corners are visited in the order 0, 1, 3, 2; for pts (0,0), (10,0), (0,10),
            // (10,10) this traces a square rather than a crossed shape.
            v[2].X = CanvasWorldToScreenX(pts[3].x);
            v[2].Y = CanvasWorldToScreenY(pts[3].y);
            v[3].X = CanvasWorldToScreenX(pts[2].x);
            v[3].Y = CanvasWorldToScreenY(pts[2].y);

            using (var geometry = new SharpDX.Direct2D1.PathGeometry(mCanvas.D2dFactory))
            {
                using (var s1 = geometry.Open())
                {
                    s1.BeginFigure(v[0], SharpDX.Direct2D1.FigureBegin.Filled);
                    s1.AddLines(v);
                    s1.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
                    s1.Close();
                }

                mCanvas.D2dContext.FillGeometry(geometry, this.mCanvasBrush);
                mCanvas.D2dContext.DrawGeometry(geometry, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
            }

            return true;
        }

        /// <summary>
        /// Fills and strokes a closed polygon through every element of pts, in one colour.
        /// </summary>
        public bool Polygon(PointInfo[] pts, System.Windows.Media.Color color)
        {
            SharpDX.Mathematics.Interop.RawVector2[] v = new SharpDX.Mathematics.Interop.RawVector2[pts.Length];
            int i = 0;

            // An empty array fails this test, so v[0] below is never read when there are no
            // points.
            if (!this.PtInBounds(pts, 0, pts.Length))
            {
                return false;
            }

            SetPen(1, color);
            SetBrush(color);
            for (i = 0; i < pts.Length; i++)
            {
                v[i].X = CanvasWorldToScreenX(pts[i].x);
                v[i].Y = CanvasWorldToScreenY(pts[i].y);
            }

            using (var geometry = new SharpDX.Direct2D1.PathGeometry(mCanvas.D2dFactory))
            {
                using (var s1 = geometry.Open())
                {
                    s1.BeginFigure(v[0], SharpDX.Direct2D1.FigureBegin.Filled);
                    s1.AddLines(v);
                    s1.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
                    s1.Close();
                }

                mCanvas.D2dContext.FillGeometry(geometry, this.mCanvasBrush);
                mCanvas.D2dContext.DrawGeometry(geometry, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
            }
            return true;
        }

        /// <summary>
        /// Draws a WPF path figure, rotated by _angle degrees, scaled and placed at placementPoint.
        /// An optional translator maps the point first. Culling tests only the placement point.
        /// </summary>
        public bool Path(System.Windows.Media.PathGeometry figure, PointInfo placementPoint, System.Windows.Media.Color color, double figureScale, int _angle, DTranslator translator = null)
        {
            PointInfo[] _point = new PointInfo[1];
            _point[0] = placementPoint;
            
            if (translator != null)
            {
                translator.TranslatePoints(ref _point, 1);
            }

            if (!this.PtInBounds(_point, 0, 1))
            {
                return false;
            }

            SetPen(1, color);
            SetBrush(color);

            // Pixels per figure unit: with Mul 1, Div 10 and figureScale 2 this is 0.2.
            // figureScale is a double, so the result is not truncated.
            double dScale = mCanvasWorldInfo.mWorldToOutputMul * figureScale / mCanvasWorldInfo.mWorldToOutputDiv;
            // Rotate, scale and place the figure.
            TransformGroup tg = new TransformGroup();
            // The children apply in order: rotate about the figure's origin, then scale, then move
            // to the screen position.
            tg.Children.Add(new RotateTransform(_angle));
            tg.Children.Add(new ScaleTransform(dScale, dScale));
            tg.Children.Add(new TranslateTransform(CanvasWorldToScreenX(_point[0].x), CanvasWorldToScreenY(_point[0].y)));

            var geometry = mCanvas.GetPath(figure);

            var oldTransform = mCanvas.D2dContext.Transform;

            // The translation is multiplied by the current transform's M11 and M22 scale factors
            // before the matrix is combined with that transform.
            mCanvas.D2dContext.Transform =
                SynchroStudio.Common.SupportClasses.Direct2DExtensions.Multiply(
                    new SharpDX.Mathematics.Interop.RawMatrix3x2((float)tg.Value.M11,
                                                                 (float)tg.Value.M12,
                                                                 (float)tg.Value.M21,
                                                                 (float)tg.Value.M22,
                                                                 (float)tg.Value.OffsetX * oldTransform.M11,
                                                                 (float)tg.Value.OffsetY * oldTransform.M22
                                                                 ), oldTransform);

            mCanvas.D2dContext.FillGeometry(geometry, this.mCanvasBrush);
            mCanvas.D2dContext.DrawGeometry(geometry, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
            // Restore the previous transform so that later primitives are not rotated or moved.
            mCanvas.D2dContext.Transform = oldTransform;

            return true;
        }

        /// <summary>
        /// Draws only the first count points by copying them into an array of exact length, since
        /// the other overload uses pts.Length. Array.Copy throws if count exceeds the source
        /// length.
        /// </summary>
        public bool Polygon(PointInfo[] pts, int count, System.Windows.Media.Color color)
        {
            PointInfo[] tmppts = new PointInfo[count];
            System.Array.Copy(pts, tmppts, count);
            return Polygon(tmppts, color);
        }

        /// <summary>
        /// Draws a string at pt1 with the alignment, angle and colours of fontd. fontd is taken by
        /// ref because its height is rewritten in place.
        /// </summary>
        public bool Text(ref PointInfo pt1, string szText, ref D2DFontDefn fontd)
        {
            int nWidth = 0;
            int nHeight = 0;
            PointInfo[] pts = new PointInfo[2];
            nWidth = szText.Length;
            // Rough culling half-size in world units: height times character count, as a square
            // around pt1. Height 50 and "abc" give ±150, which covers the text at any rotation.
            nHeight = fontd.nHeight * nWidth;
            pts[0].x = pt1.x - nHeight;
            pts[0].y = pt1.y - nHeight;
            pts[1].x = pt1.x + nHeight;
            pts[1].y = pt1.y + nHeight;

            if (!this.PtInBounds(pts, 0, 2))
            {
                return false;
            }

            // The caller's definition now holds the height in pixels, so it must be reset to world
            // units before it is passed again.
            fontd.nHeight = this.RToScreen(fontd.nHeight);

            // Text smaller than a pixel becomes a single point in the text colour.
            if (fontd.nHeight == 0)
            {
                return Point(ref pt1, SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(fontd.crColor));
            }

            this.SetFont(fontd);
            // Unbounded layout size, so the string is laid out on its natural extent and the
            // metrics give its true width and height.
            using (var textLayout = new SharpDX.DirectWrite.TextLayout(mCanvas.DirectWriteFactory, szText, hFontCur, float.PositiveInfinity, float.PositiveInfinity))
            {
                textLayout.TextAlignment = SharpDX.DirectWrite.TextAlignment.Leading;
                double dOffsetY, dOffsetX;
                // The high nibble chooses the vertical anchor: 16 puts pt1 at the bottom, 32 at
                // the middle and 48 at the top; any other value puts it on the first line's
                // baseline.
                switch (fontd.nAlign & 240)
                {
                    case 16:
                        dOffsetY = textLayout.Metrics.Height;
                        break;
                    case 32:
                        dOffsetY = textLayout.Metrics.Height / 2;
                        break;
                    case 48:
                        dOffsetY = 0;
                        break;
                    default:
                        dOffsetY = textLayout.GetLineMetrics()[0].Baseline;
                        break;
                }

                // The low nibble chooses the horizontal anchor: 1 centres, 2 right-aligns and 4
                // centres while also forcing the bottom anchor; others left-align. For example,
                // nAlign 33 (32 + 1) centres the text on pt1.
                switch (fontd.nAlign & 15) 
                {
                    case 1:
                        dOffsetX = textLayout.Metrics.Width / 2;
                        break;
                    case 2:
                        dOffsetX = textLayout.Metrics.Width;
                        break;
                    case 4:
                        dOffsetX = textLayout.Metrics.Width/2;
                        dOffsetY = textLayout.Metrics.Height;
                        break;
                    default:
                        dOffsetX = 0;
                        break;
                }

                TransformGroup tg = new TransformGroup();
                
                // Move the layout origin so that the chosen anchor falls on pt1, then rotate about
                // pt1 itself.
                tg.Children.Add(new TranslateTransform(CanvasWorldToScreenX(pt1.x) - dOffsetX, (CanvasWorldToScreenY(pt1.y)) - dOffsetY));
                // A RotateTransform angle turns clockwise on a y-down screen, so 360 minus nAngle
                // turns nAngle degrees the other way; nAngle 90 gives 270.
                int fontAngle = (360 - fontd.nAngle % 360);
                RotateTransform rt = new RotateTransform(fontAngle, CanvasWorldToScreenX(pt1.x), CanvasWorldToScreenY(pt1.y));
                tg.Children.Add(rt);
                var oldTransform = mCanvas.D2dContext.Transform;
                mCanvas.D2dContext.Transform = 
                    SynchroStudio.Common.SupportClasses.Direct2DExtensions.Multiply(
                        new SharpDX.Mathematics.Interop.RawMatrix3x2((float)tg.Value.M11, 
                                                                     (float)tg.Value.M12, 
                                                                     (float)tg.Value.M21, 
                                                                     (float)tg.Value.M22, 
                                                                     (float)tg.Value.OffsetX * oldTransform.M11, 
                                                                     (float)tg.Value.OffsetY * oldTransform.M22
                                                                     ), oldTransform);
                float left = 0.0f;
                float top = 0.0f;
                float right = left + textLayout.Metrics.Width;
                float bottom = top + textLayout.Metrics.Height;
                // The background box spans the layout in its own rotated coordinates and uses the
                // fill brush that SetFont just set.
                if (fontd.crBkColor != SynchroStudioCore.Common.SynchroColor.Transparent)
                {
                    mCanvas.D2dContext.FillRectangle(new SharpDX.Mathematics.Interop.RawRectangleF(left, top, right, bottom), this.mCanvasBrush);
                }
                mCanvas.D2dContext.DrawTextLayout(new SharpDX.Mathematics.Interop.RawVector2(0, 0), textLayout, this.mTextBrush);
                // Restore the previous transform so that later primitives are drawn unrotated.
                mCanvas.D2dContext.Transform = oldTransform;
            }
            return true;
        }

        /// <summary>
        /// Strokes an open polyline of nPts points. Each segment is culled on its own, and visible
        /// runs are gathered in v and drawn as separate path figures. Fewer than two points draw
        /// nothing.
        /// </summary>
        public bool Polyline(PointInfo[] pts, int nPts, int nWidth, System.Windows.Media.Color crFillColor)
        {
            SharpDX.Mathematics.Interop.RawVector2[] v = new SharpDX.Mathematics.Interop.RawVector2[SynchroStudio.Synchro.Models.SynCanvasModel.PointArraySize];
            int nEntry = 0;

            // The whole-line test rejects a polyline whose full bounding box misses the window
            // before any segment is checked.
            if (!this.PtInBounds(pts, 0, nPts))
            {
                return false;
            }

            this.SetPen(nWidth, crFillColor);
            this.SetBrush(crFillColor);

            for (int i = 0; i <= nPts - 2; i++)
                /* test if we can draw this line */
            {
                // Segment i to i+1 is off screen: draw the run gathered so far, if it has at least
                // one segment, and start a new one. With five points and segment 2→3 culled, p0–p2
                // are drawn here and p3–p4 at the end.
                if (!this.PtInBounds(pts, i, 2))
                {
                    if (nEntry > 1)
                    {
                        using (var geometry = new SharpDX.Direct2D1.PathGeometry(mCanvas.D2dFactory))
                        {
                            using (var s1 = geometry.Open())
                            {
                                s1.BeginFigure(v[0], SharpDX.Direct2D1.FigureBegin.Hollow);
                                s1.AddLines(v.Take(nEntry).ToArray());
                                s1.EndFigure(SharpDX.Direct2D1.FigureEnd.Open);
                                s1.Close();
                            }

                            mCanvas.D2dContext.DrawGeometry(geometry, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
                        }
                    }

                    nEntry = 0;
                }
                else
                {
                    /* if line is visible do most of the conversion once */
                    /* and then use simple logic on every subsequent pt. */
                    if (nEntry == 0)
                    {
                        /* must calc in world coords to ensure that */
                        /* conversion from world to screen is   */
                        /* using similiar co-ordinates to pts model */
                        v[0].X = CanvasWorldToScreenX(pts[i].x);
                        v[0].Y = CanvasWorldToScreenY(pts[i].y);
                        nEntry++;
                    }

                    v[nEntry].X = CanvasWorldToScreenX(pts[(i + 1)].x);
                    v[nEntry].Y = CanvasWorldToScreenY(pts[(i + 1)].y);

                    nEntry++;
                    // When the buffer is full, it is drawn and its last point becomes v[0], so the
                    // next batch joins without a gap.
                    if (nEntry == SynchroStudio.Synchro.Models.SynCanvasModel.PointArraySize)
                    {
                        using (var geometry = new SharpDX.Direct2D1.PathGeometry(mCanvas.D2dFactory))
                        {
                            using (var s1 = geometry.Open())
                            {
                                s1.BeginFigure(v[0], SharpDX.Direct2D1.FigureBegin.Hollow);
                                s1.AddLines(v.Take(nEntry).ToArray());
                                s1.EndFigure(SharpDX.Direct2D1.FigureEnd.Open);
                                s1.Close();
                            }

                            mCanvas.D2dContext.DrawGeometry(geometry, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
                        }
                        v[0].X = v[nEntry - 1].X;
                        v[0].Y = v[nEntry - 1].Y;
                        nEntry = 1;
                    }
                }
            }

            // Draw whatever run remains after the last segment.
            if (nEntry > 1)
            {
                using (var geometry = new SharpDX.Direct2D1.PathGeometry(mCanvas.D2dFactory))
                {
                    using (var s1 = geometry.Open())
                    {
                        s1.BeginFigure(v[0], SharpDX.Direct2D1.FigureBegin.Hollow);
                        s1.AddLines(v.Take(nEntry).ToArray());
                        s1.EndFigure(SharpDX.Direct2D1.FigureEnd.Open);
                        s1.Close();
                    }

                    mCanvas.D2dContext.DrawGeometry(geometry, mCanvasPenBrush, mCanvasPenSize, mCanvasPenStyle);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps code 13 to copy, 6 to not, 7 to xor and 10 to not-xor pen modes; other codes leave
        /// the mode unchanged. a_bk is stored in every case, and Transparent turns the colour
        /// override off.
        /// </summary>
        public void SetROP2(int rop2, System.Windows.Media.Color a_bk)
        {
            switch (rop2)
            {
                case 13:
                    this.rop = TPenMode.pmCopy;
                    break;
                case 6:
                    this.rop = TPenMode.pmNot;
                    break;
                case 7:
                    this.rop = TPenMode.pmXor;
                    break;
                case 10:
                    this.rop = TPenMode.pmNotXor;
                    break;
                default:
                    break;
            }
            this.bkErase = a_bk;

        }
    }
}
