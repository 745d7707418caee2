/*
 * Renders shapes given in integer world coordinates into a WPF DrawingGroup by appending
 * GeometryDrawings to it: points, lines, circles, arcs, Béziers, filled quads and polygons,
 * polylines and text. Most draw methods follow the same steps. They reject the shape if PtInBounds
 * fails, rebuild the shared pen and brush through SetPen, SetBrush or SetFont, map each coordinate
 * through the WorldInfo scale, and add the geometry. Mapping flips y, so world y grows upward
 * while output y grows downward. SetROP2 stores an erase colour that, while not transparent, can
 * override the colours SetPen and SetBrush would use, so it must be set before the draws it should
 * affect.
 */
namespace SynchroStudio.Synchro {
    using SynchroStudio.Common.SupportClasses;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using LineInfo = SynchroStudioCore.Common.SupportClasses.LineInfo;
    using LineCalcUnit = SynchroStudioCore.Common.SupportClasses.linecalc6Unit;
    using PointInfo = SynchroStudioCore.Common.SupportClasses.PointInfo;
    public class SynCanvas {
        /// <summary>
        /// World window edges and the output scale factors; every coordinate conversion and bounds
        /// test reads them.
        /// </summary>
        internal WorldInfo mCanvasWorldInfo;
        /// <summary>
        /// Drawing target; each successful draw appends one or more GeometryDrawings, and later
        /// children paint over earlier ones.
        /// </summary>
        internal DrawingGroup mCanvas;
        /// <summary>
        /// Current pen and fill, rebuilt by SetPen, SetBrush and SetFont before a draw. Arc uses
        /// mCanvasBrush without resetting it, so it gets whatever brush the previous call left.
        /// </summary>
        internal Pen mCanvasPen;
        internal Brush mCanvasBrush;
        internal Brush mTextBrush;
        internal Rectangle rctExt = new Rectangle();
        internal SynchroStudioCore.Common.SupportClasses.TPenMode rop;
        internal System.Windows.Media.Color bkErase;
        internal int nMaxSize;
        /// <summary>
        /// Last font definition applied by SetFont, compared against each new request to decide
        /// whether the cached typeface is still valid.
        /// </summary>
        internal DFontDefn fontDefn;
        internal Typeface hFontOld;
        /// <summary>
        /// Typeface built from fontDefn; it is null until the first SetFont call and is recreated
        /// only when the font itself changes.
        /// </summary>
        internal Typeface hFontCur;
        /// <summary>
        /// Convert from World coordinates to Output coordinates(x direction)
        /// </summary>
        /// <returns>Output X coordinate</returns>
        int CanvasWorldToScreenX(int x) {
            // Offset from the left edge, then scaled by Mul/Div. For example, with mWorldLeft 100,
            // Mul 1 and Div 2, world x 300 maps to (300-100)*1/2 = 100.
            return SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(x - this.mCanvasWorldInfo.mWorldLeft, this.mCanvasWorldInfo.mWorldToOutputMul,
                                                                         this.mCanvasWorldInfo.mWorldToOutputDiv);
        }

        /// <summary>
        /// Convert from World coordinates to Output coordinates (y direction)
        /// </summary>
        int CanvasWorldToScreenY(int y) {
            // Subtracts from the top edge rather than adding, so a larger world y gives a smaller
            // output y. With mWorldTop 500 and scale 1, world y 480 maps to 20.
            return SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(this.mCanvasWorldInfo.mWorldTop - y, this.mCanvasWorldInfo.mWorldToOutputMul,
                                                                         this.mCanvasWorldInfo.mWorldToOutputDiv);
        }

        /// <summary>
        /// Convert a Radius/height/distance from World coordinates to Output
        /// </summary>
        int RToScreen(int r) {
            // Scales a length only, without any origin offset, so it is also used to test whether
            // a radius or font height collapses to zero on output.
            return SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(r, this.mCanvasWorldInfo.mWorldToOutputMul, this.mCanvasWorldInfo.mWorldToOutputDiv);
        }

        /// <summary>
        /// Set the Output Pen with width and color, and associated scaling info
        /// </summary>
        void SetPen(int nWidth, System.Windows.Media.Color crCol) {
            // Stays -1 when Div is not positive, and is then lifted to mWorldMinWidth by the clamp
            // below.
            Single width = -1;
            if (this.mCanvasWorldInfo.mWorldToOutputDiv > 0) {
                // Scales the world width by the same Mul/Div ratio used for coordinates. With
                // nWidth 6, Mul 1 and Div 3, width becomes 2.
                width = (Single)nWidth * this.mCanvasWorldInfo.mWorldToOutputMul / (Single)this.mCanvasWorldInfo.mWorldToOutputDiv;
            }
            if (width < this.mCanvasWorldInfo.mWorldMinWidth) {
                width = this.mCanvasWorldInfo.mWorldMinWidth;
            }
            // Round caps make short or zero-length segments show as dots. The thickness stays 1
            // when nWidth is -1, which is how Quad and Polygon call this.
            this.mCanvasPen = new Pen(new SolidColorBrush(crCol), 1);
            this.mCanvasPen.StartLineCap = PenLineCap.Round;
            this.mCanvasPen.EndLineCap = PenLineCap.Round;
            if (nWidth != -1) {
                this.mCanvasPen.DashStyle = DashStyles.Solid;
                // A non-transparent erase colour, set by SetROP2, replaces the requested stroke
                // colour, but only for real widths, not the -1 case.
                if (bkErase != System.Windows.Media.Colors.Transparent) {
                    this.mCanvasPen.Brush = new SolidColorBrush(bkErase);
                }
                // Only negative widths below 1 are changed here. A positive width under 1 is kept
                // as it is.
                if (width < 1)
                    width = Math.Abs(width);
                this.mCanvasPen.Thickness = width;
            }
        }

        /// <summary>
        /// Set the Output Brush with color
        /// </summary>
        void SetBrush(System.Windows.Media.Color crCol) {
            // Transparent fill is checked first, so an unfilled shape stays unfilled even while an
            // erase colour is active.
            if (crCol == System.Windows.Media.Colors.Transparent) {
                this.mCanvasBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            } else if (bkErase != System.Windows.Media.Colors.Transparent) {
                this.mCanvasBrush = new SolidColorBrush(bkErase);
            } else {
                this.mCanvasBrush = new SolidColorBrush(crCol);
            }
        }

        /// <summary>
        /// Set the Output font from a DFontDefn
        /// </summary>
        void SetFont(DFontDefn fontd) {
            bool bSetAll = false;

            // First call: there is nothing to compare against, so build the typeface and record
            // the definition.
            if (this.hFontCur == null) {
                this.hFontCur = fontd.CreateFont();
                this.fontDefn.Assign(fontd);
            } else {
                bSetAll = false;
                // Only a font change needs a new typeface. Alignment and colour changes just
                // refresh the stored definition so later comparisons use the new values.
                if (fontd.FontChanged(this.fontDefn)) {
                    this.hFontCur = fontd.CreateFont();
                    bSetAll = true;
                }
                if (fontd.AlignChanged(this.fontDefn)) {
                    bSetAll = true;
                }
                if (fontd.ColorChanged(this.fontDefn)) {
                    bSetAll = true;
                }
                if (fontd.BkColorChanged(this.fontDefn)) {
                    bSetAll = true;
                }
                if (bSetAll) {
                    this.fontDefn.Assign(fontd);
                }
            }
            // Brushes are rebuilt from fontd on every call, whatever the comparisons found. This
            // overwrites mCanvasBrush, which Text uses for the background box.
            mTextBrush = new SolidColorBrush(fontd.crColor.IntToColor());
            if (fontd.crBkColor != SynchroStudioCore.Common.SynchroColor.Transparent) {
                mCanvasBrush = new SolidColorBrush(fontd.crBkColor.ToWindowsMediaColor());
            } else {
                mCanvasBrush = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Check the given Points against the mWorldWindow.  Returns True if any are inside.
        /// </summary>
        bool PtInBounds(PointInfo[] pts, int st, int nPts) {
            // Collects one bit per window edge that some point satisfies: 1 for at or right of
            // left, 2 for at or left of right, 4 for at or below top, and 8 for at or above
            // bottom. It returns true only when all four bits are set across the whole set of
            // points. This is a bounding-box overlap test, not a check that a point lies inside.
            // With a window x range of 0..100 and y range of 0..50, the points (-10,5) and (200,5)
            // pass even though neither is inside. An nPts of 0 always fails.
            bool result = false;
            int i = 0;
            int n = 0;

            result = false;
            n = 0;
            // Reads pts[st] through pts[st+nPts-1], so the caller must supply at least that many
            // entries.
            for (i = st; i <= st + nPts - 1; i++) {
                if (pts[i].x >= this.mCanvasWorldInfo.mWorldLeft) {
                    n = n | 1;
                }
                if (pts[i].x <= this.mCanvasWorldInfo.mWorldRight) {
                    n = n | 2;
                }
                if (pts[i].y <= this.mCanvasWorldInfo.mWorldTop) {
                    n = n | 4;
                }
                if (pts[i].y >= this.mCanvasWorldInfo.mWorldBottom) {
                    n = n | 8;
                }
            }
            if (n == 15) {
                result = true;
            }
            return result;
        }
        bool Point(ref PointInfo pt1, System.Windows.Media.Color color) {
            // Draws a single output pixel as a filled 1×1 rectangle with no pen. Circle, Arc and
            // Text fall back to it when their size scales to zero.
            if (!this.PtInBounds(new PointInfo[] { pt1 }, 0, 1)) {
                return false;
            }

            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing( new SolidColorBrush(color),null,
                                        new System.Windows.Media.RectangleGeometry(
                                            new Rect(CanvasWorldToScreenX(pt1.x), CanvasWorldToScreenY(pt1.y), 1, 1))));
            return true;
        }



        public SynCanvas() {
        }

        public SynCanvas(ref WorldInfo a_wi, DrawingGroup a_canv) {
            this.mCanvasWorldInfo = a_wi;
            this.mCanvas = a_canv;
            this.rctExt.Margin = new Thickness(0, 0, rctExt.Margin.Right, rctExt.Margin.Bottom);
            if (this.mCanvasWorldInfo.mWorldToOutputDiv > 0) {
                // Only computed when Div is positive, which is also the case where the coordinate
                // scale is meaningful.
                this.rctExt.Width = rctExt.Margin.Right - CanvasWorldToScreenX(mCanvasWorldInfo.mWorldRight) + rctExt.Width;
                this.rctExt.Height = rctExt.Margin.Bottom - CanvasWorldToScreenY(this.mCanvasWorldInfo.mWorldBottom) + rctExt.Height;
            }
            // Inverse of RToScreen: the world length that maps to 20000 output units. With Mul 1
            // and Div 10 this is 200000.
            this.nMaxSize = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(20000, this.mCanvasWorldInfo.mWorldToOutputDiv, this.mCanvasWorldInfo.mWorldToOutputMul);
            this.fontDefn = new DFontDefn();
            hFontOld = null;
            hFontCur = null;
            // Starts with no erase colour and copy mode, so SetPen and SetBrush use the requested
            // colours until SetROP2 changes this.
            bkErase = System.Windows.Media.Colors.Transparent;
            rop = SynchroStudioCore.Common.SupportClasses.TPenMode.pmCopy;
        }
        public bool Line(PointInfo[] pts, int width, System.Windows.Media.Color color) {
            bool result = false;
            System.Windows.Point[] nodes = new System.Windows.Point[]{ new System.Windows.Point(), new System.Windows.Point() };

            result = false;
            // Uses only pts[0] and pts[1]. The line is dropped, and false returned, when their
            // bounding box misses the window.
            if (!PtInBounds(pts, 0, 2)) {
                return result;
            }

            SetPen(width, color);

            nodes[0].X = CanvasWorldToScreenX(pts[0].x);
            nodes[1].X = CanvasWorldToScreenX(pts[1].x);
            nodes[0].Y = CanvasWorldToScreenY(pts[0].y);
            nodes[1].Y = CanvasWorldToScreenY(pts[1].y);

            // The fill brush is passed but a LineGeometry has no area, so only mCanvasPen shows.
            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(
                new SolidColorBrush(color), this.mCanvasPen,
                new System.Windows.Media.LineGeometry(nodes[0], nodes[1])));
            result = true;
            return result;
        }
        public bool Circle(ref PointInfo pt1, int nRadius, int width, System.Windows.Media.Color color, System.Windows.Media.Color clFill) {
            PointInfo[] pts = new PointInfo[2];
            // A radius that rounds to zero on output is drawn as one point instead of a degenerate
            // ellipse.
            if (RToScreen(nRadius) == 0) {
                return Point(ref pt1, color);
            }
            // Builds the world bounding square: top-left (x-r, y+r) and bottom-right (x+r, y-r),
            // with y growing upward.
            pts[0] = pt1;
            pts[0].x += -nRadius;
            pts[0].y += nRadius;
            pts[1] = pt1;
            pts[1].x += nRadius;
            pts[1].y += -nRadius;
            if (!PtInBounds(pts, 0, 2)) {
                return false;
            }

            pts[0].x = CanvasWorldToScreenX(pts[0].x);
            pts[0].y = CanvasWorldToScreenY(pts[0].y);
            // Reuses pts[1] to hold width and height as screen distances from the mapped top-left.
            // With centre (0,0), radius 10, left and top 0 and scale 1, pts[0] becomes (-10,-10)
            // and the size becomes 20×20.
            pts[1].x = Math.Abs(pts[0].x - CanvasWorldToScreenX(pts[1].x));
            pts[1].y = Math.Abs(pts[0].y - CanvasWorldToScreenY(pts[1].y));

            SetPen(width, color);
            SetBrush(clFill);
            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(this.mCanvasBrush, this.mCanvasPen,
                    new System.Windows.Media.EllipseGeometry(new Rect(pts[0].x, pts[0].y, pts[1].x, pts[1].y))));
            return true;
        }
        public bool Arc(ref PointInfo pt1, int nRadius, int width, System.Windows.Media.Color color, PointInfo[] pts) {
            PointInfo[] polyPts = new PointInfo[3];
            System.Windows.Point p1 = new System.Windows.Point();
            System.Windows.Point p2 = new System.Windows.Point();
            int angDif = 0;
            int startAngle = 0;
            int angle = 0;
            int origin = 0;
            LineInfo l1 = new LineInfo();
            LineInfo l2 = new LineInfo();
            PointInfo dc = new PointInfo();
            // pts[0] is the arc start and pts[1] its end; both are expected to lie on the circle
            // around pt1. The sign of nRadius selects the sweep direction.
            if (RToScreen(nRadius) == 0) {
                return Point(ref pt1, color);
            }
            polyPts[0] = pt1;
            polyPts[0].x += -nRadius;
            polyPts[0].y += nRadius;
            polyPts[1] = pt1;
            polyPts[1].x += nRadius;
            polyPts[1].y += -nRadius;
            if (!PtInBounds(polyPts, 0, 2)) {
                return false;
            }

            var g = new System.Windows.Media.GeometryGroup();
            System.Windows.Point lastP = new System.Windows.Point();

            SetPen(width, color);

            p1.X = CanvasWorldToScreenX(pts[0].x);
            p1.Y = CanvasWorldToScreenY(pts[0].y);
            p2.X = CanvasWorldToScreenX(pts[1].x);
            p2.Y = CanvasWorldToScreenY(pts[1].y);
            // The chain of segments starts at the exact mapped start point, so rounding in the
            // steps cannot move the arc's ends.
            lastP = p1;
            l1.p1 = pt1;
            l1.p2 = pts[0];
            SynchroStudioCore.Common.SupportClasses.linecalc6Unit.CalcLineInfo(ref l1);
            // origin is the angle from the centre to the start point, and angle is the angle to
            // the end point. Both come from LineAngle and are compared against 360 below, so they
            // are treated as degrees.
            origin = SynchroStudioCore.Common.SupportClasses.linecalc6Unit.LineAngle(l1);
            l2.p1 = pt1;
            l2.p2 = pts[1];
            SynchroStudioCore.Common.SupportClasses.linecalc6Unit.CalcLineInfo(ref l2);
            angle = SynchroStudioCore.Common.SupportClasses.linecalc6Unit.LineAngle(l2);
            dc.x = CanvasWorldToScreenX(pt1.x);
            dc.y = CanvasWorldToScreenY(pt1.y);
            // From here on, nRadius holds the screen radius, keeping its sign.
            nRadius = RToScreen(nRadius);
            // The step shrinks as the radius grows. A screen radius of 25 gives 100/25 = 4
            // degrees, and 200 gives Max(1, 0) = 1. A radius of 2 gives 60 degrees. A radius of 1
            // gives 360, which leaves only the final chord.
            if (Math.Abs(nRadius) > 2) {
                angDif = Math.Max(1, 100 / Math.Abs(nRadius));
            } else if (Math.Abs(nRadius) == 2) {
                angDif = 60;
            } else {
                angDif = 360;
            }
            if (nRadius > 0) {
                // Positive radius sweeps toward decreasing angles. If the end angle is above the
                // start, it is shifted down by 360 so the loop can reach it. For example, origin
                // 10 and end 350 become a sweep from 10 down to -10.
                if (angle > origin) {
                    angle -= 360;
                }
                startAngle = origin - angDif;
                while (startAngle > angle) {
                    // The MulDiv by 10000 removes the scale of the Cos10000 and Sin10000 results.
                    // Using 90 minus the angle gives x offset = sin(a)·r and y offset = -cos(a)·r.
                    // On screen, a = 0 points straight up and a = 90 points right.
                    p1.X = dc.x + SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(SynchroStudioCore.Common.SupportClasses.linecalc6Unit.Cos10000(90 - startAngle), nRadius, 10000);
                    p1.Y = dc.y + SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(-(SynchroStudioCore.Common.SupportClasses.linecalc6Unit.Sin10000(90 - startAngle)), nRadius, 10000);
                    g.Children.Add(new System.Windows.Media.LineGeometry(lastP, p1));
                    lastP = p1;
                    startAngle -= angDif;
                }
            } else if (nRadius < 0) {
                // Negative radius mirrors the sweep direction: the end angle is raised by 360 when
                // it is below the start, the loop steps upward, and -nRadius supplies the positive
                // length.
                if (angle < origin) {
                    angle += 360;
                }
                startAngle = origin + angDif;
                while (startAngle < angle) {
                    p1.X = dc.x + SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(SynchroStudioCore.Common.SupportClasses.linecalc6Unit.Cos10000(90 - startAngle), -nRadius, 10000);
                    p1.Y = dc.y + SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(-(SynchroStudioCore.Common.SupportClasses.linecalc6Unit.Sin10000(90 - startAngle)), -nRadius, 10000);
                    g.Children.Add(new System.Windows.Media.LineGeometry(lastP, p1));
                    lastP = p1;
                    startAngle += angDif;
                }
            }
            // The last segment always goes to the exact mapped end point, closing any partial step
            // left by the loop. When start and end angles are equal, the loop runs zero times and
            // only this chord is added.
            g.Children.Add(new System.Windows.Media.LineGeometry(lastP, p2));

            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(this.mCanvasBrush, this.mCanvasPen, g));
            return true;
        }


        public bool Bezier(PointInfo[] a_pts, int width, System.Windows.Media.Color color) {
            bool result = false;
            System.Windows.Point[] pts = new System.Windows.Point[]{ new System.Windows.Point(), new System.Windows.Point(), new System.Windows.Point(),
                                                                                 new System.Windows.Point()};
            result = false;
            // Needs at least four entries in a_pts: start, two control points and end. The bounds
            // test covers all four, control points included.
            if (!PtInBounds(a_pts, 0, pts.GetUpperBound(0) + 1)) {
                return result;
            }

            SetPen(width, color);

            pts[0].X = CanvasWorldToScreenX(a_pts[0].x);
            pts[0].Y = CanvasWorldToScreenY(a_pts[0].y);
            pts[1].X = CanvasWorldToScreenX(a_pts[1].x);
            pts[1].Y = CanvasWorldToScreenY(a_pts[1].y);
            pts[2].X = CanvasWorldToScreenX(a_pts[2].x);
            pts[2].Y = CanvasWorldToScreenY(a_pts[2].y);
            pts[3].X = CanvasWorldToScreenX(a_pts[3].x);
            pts[3].Y = CanvasWorldToScreenY(a_pts[3].y);

            var sgeom = new System.Windows.Media.StreamGeometry();
            using (var stream = sgeom.Open()) {
                // The figure is neither filled nor closed, and the fill brush is null, so only the
                // stroked curve is drawn.
                stream.BeginFigure(pts[0], false, false);
                stream.BezierTo(pts[1], pts[2], pts[3], true, false);
            }
            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(null, this.mCanvasPen, sgeom));

            result = true;
            return result;
        }
        public bool Quad(PointInfo[] pts, Color color) {
            bool result = false;
            System.Windows.Point[] nodes = new System.Windows.Point[]{ new System.Windows.Point(), new System.Windows.Point(), new System.Windows.Point(),
                                                                                 new System.Windows.Point()};
            result = false;
            if (!PtInBounds(pts, 0, 4)) {
                return result;
            }

            // Width -1 keeps a 1-unit pen and skips the erase-colour override on the stroke, while
            // SetBrush still applies it to the fill.
            SetPen(-1, color);
            SetBrush(color);

            nodes[0].X = CanvasWorldToScreenX(pts[0].x);
            nodes[0].Y = CanvasWorldToScreenY(pts[0].y);
            nodes[1].X = CanvasWorldToScreenX(pts[1].x);
            nodes[1].Y = CanvasWorldToScreenY(pts[1].y);
            // Input points 2 and 3 are swapped when building the outline, so pts[0], pts[1],
            // pts[3], pts[2] is the order that goes round the quad's edge.
            nodes[2].X = CanvasWorldToScreenX(pts[3].x);
            nodes[2].Y = CanvasWorldToScreenY(pts[3].y);
            nodes[3].X = CanvasWorldToScreenX(pts[2].x);
            nodes[3].Y = CanvasWorldToScreenY(pts[2].y);

            var sgeom = new System.Windows.Media.StreamGeometry();
            using (var stream = sgeom.Open()) {
                // The figure is filled and closed. The segments added by PolyLineTo are not
                // stroked. nodes[0] appears again as the first target, which adds a zero-length
                // segment.
                stream.BeginFigure(nodes[0], true, true);
                stream.PolyLineTo(nodes, false, false );
            }
            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(this.mCanvasBrush, this.mCanvasPen, sgeom));
            result = true;
            return result;
        }
        public bool Polygon(PointInfo[] pts, Color color) {
            bool result = false;
            // One output point per input entry. An empty array fails PtInBounds first, so nodes[0]
            // is never read on empty input.
            System.Windows.Point[] nodes = new System.Windows.Point[pts.GetUpperBound(0) + 1];
            int i = 0;
            result = false;
            if (!PtInBounds(pts, 0, pts.GetUpperBound(0) + 1)) {
                return result;
            }

            SetPen(-1, color);
            SetBrush(color);

            for (i = 0; i <= pts.GetUpperBound(0); i++) {
                nodes[i].X = CanvasWorldToScreenX(pts[i].x);
                nodes[i].Y = CanvasWorldToScreenY(pts[i].y);
            }

            var sgeom = new System.Windows.Media.StreamGeometry();
            using (var stream = sgeom.Open()) {
                stream.BeginFigure(nodes[0], true, true);
                stream.PolyLineTo(nodes, false, false);
            }
            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(this.mCanvasBrush, this.mCanvasPen, sgeom));
            result = true;
            return result;
        }
        public bool Text(ref PointInfo pt1, string szText, ref DFontDefn fontd) {
            bool result = false;
            int len = 0;
            int l = 0;
            PointInfo[] pts = new PointInfo[2];
            len = szText.Length;
            // Uses a square with half-side nHeight × character count, in world units, around pt1
            // as a rough extent for the bounds test before any text is measured.
            l = fontd.nHeight * len;
            pts[0].x = pt1.x - l;
            pts[0].y = pt1.y - l;
            pts[1].x = pt1.x + l;
            pts[1].y = pt1.y + l;
            if (!PtInBounds(pts, 0, 2)) {
                return false;
            }

            // Writes the screen height back into the caller's DFontDefn through the ref parameter,
            // so the caller keeps the scaled value after return.
            fontd.nHeight = RToScreen(fontd.nHeight);
            if (fontd.nHeight == 0) {
                // A height that scales to zero draws one point in the text colour instead of the
                // text.
                return Point(ref pt1, fontd.crColor.IntToColor());
            }
            SetFont(fontd);
            // The em size is the screen height, and pixels-per-dip is fixed at 1, so output units
            // are used directly as device units.
            var ft = new System.Windows.Media.FormattedText(szText, System.Globalization.CultureInfo.CurrentCulture,
                                                                 System.Windows.FlowDirection.LeftToRight, this.hFontCur, fontd.nHeight, this.mTextBrush, 1);

            double dy;
            // The high nibble of nAlign picks the vertical anchor, given as dy, the distance the
            // text is lifted above pt1. 0x10 lifts it by the full height so pt1 sits at the
            // bottom. 0x20 lifts it by half the height. 0x30 leaves pt1 at the top. Any other
            // value puts pt1 on the baseline.
            switch (fontd.nAlign & 0xf0) {
            case 0x10:
                dy = ft.Height;
                break;
            case 0x20:
                dy = ft.Height/2;
                break;
            case 0x30:
                dy = 0;
                break;
            default:
                dy = ft.Baseline;
                break;
            }
            // The low nibble picks horizontal alignment relative to the build origin: 1 and 4 both
            // centre, 2 right-aligns, and anything else left-aligns.
            switch (fontd.nAlign & 0xf) { 
            case 0x1:
                ft.TextAlignment = System.Windows.TextAlignment.Center;
                break;
            case 0x2:
                ft.TextAlignment = System.Windows.TextAlignment.Right;
                break;
            case 0x4:
                ft.TextAlignment = System.Windows.TextAlignment.Center;
                break;
            default:
                ft.TextAlignment= System.Windows.TextAlignment.Left;
                break;
            }

            var sgeom = ft.BuildGeometry(new Point());
            // RotateTransform turns clockwise on screen, so 360 minus the angle gives a
            // counterclockwise turn. An nAngle of 90 becomes 270 degrees clockwise, which equals
            // 90 degrees counterclockwise.
            var nAngle = 360 - fontd.nAngle % 360;
            var tgroup = new System.Windows.Media.TransformGroup();
            // Translation is applied before rotation, and the rotation pivots on the mapped anchor
            // point, so the text turns about pt1 and not about its own corner.
            tgroup.Children.Add(new System.Windows.Media.TranslateTransform(CanvasWorldToScreenX(pt1.x), CanvasWorldToScreenY(pt1.y) - dy));
            var tRot = new System.Windows.Media.RotateTransform(nAngle, CanvasWorldToScreenX(pt1.x), CanvasWorldToScreenY(pt1.y));
            tgroup.Children.Add(tRot);
            sgeom.Transform = tgroup;

            // The background box is added before the glyphs so the text paints over it. It is
            // sized to the formatted text and centred on the glyph bounds.
            if (fontd.crBkColor != SynchroStudioCore.Common.SynchroColor.Transparent) {
                this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(mCanvasBrush, null,
                    new System.Windows.Media.RectangleGeometry(new Rect(sgeom.Bounds.X - (ft.Width - sgeom.Bounds.Width) / 2,  sgeom.Bounds.Y - (ft.Height - sgeom.Bounds.Height) / 2, ft.Width, ft.Height)) { Transform = tRot }));
            }
            this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(mTextBrush, null, sgeom));

            result = true;
            return result;
        }

        public bool Polyline(PointInfo[] pts, int nPts, int nWidth, System.Windows.Media.Color crFillColor) {
            // Fixed buffer of PointArraySize output points. A run that fills it is flushed as its
            // own drawing.
            System.Windows.Point[] nodes = new System.Windows.Point[SynchroStudio.Synchro.Models.SynCanvasModel.PointArraySize - 1 + 1];
            int nnPts = 0;
            int i = 0;
            // The whole point set must touch the window. After that, each segment is tested on its
            // own.
            if (!PtInBounds(pts, 0, nPts)) {
                return false;
            }

            SetPen(nWidth, crFillColor);
            SetBrush(crFillColor);

            nnPts = 0;
            // Walks each segment from pts[i] to pts[i+1]. With fewer than two points the loop does
            // not run and nothing is drawn, yet true is still returned.
            for (i = 0; i <= nPts - 2; i++) {
                // A segment outside the window ends the current run. Runs of at least two points
                // are drawn first, so gaps appear only where segments leave the window.
                if (!PtInBounds(pts, i, 2)) {
                    if (nnPts > 1) {
                        var sgeom = new System.Windows.Media.StreamGeometry();
                        using (var stream = sgeom.Open()) {
                            stream.BeginFigure(nodes[0], false, false);
                            stream.PolyLineTo(nodes.Take(nnPts).ToArray(), true, false);
                        }
                        this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(null, this.mCanvasPen, sgeom));
                    }
                    nnPts = 0;
                } else {
                    // A new run starts with the mapped start of its first in-bounds segment. After
                    // that, only each segment's end point is appended.
                    if (nnPts == 0) {
                        nodes[0].X = CanvasWorldToScreenX(pts[i].x);
                        nodes[0].Y = CanvasWorldToScreenY(pts[i].y);
                        nnPts = nnPts + 1;
                    }
                    nodes[nnPts].X = CanvasWorldToScreenX(pts[i + 1].x);
                    nodes[nnPts].Y = CanvasWorldToScreenY(pts[i + 1].y);
                    nnPts = nnPts + 1;
                    // When the buffer is full, the run is drawn and the last point is carried over
                    // as the first point of the next run, so consecutive chunks join without a
                    // gap.
                    if (nnPts == SynchroStudio.Synchro.Models.SynCanvasModel.PointArraySize) {
                        var sgeom = new System.Windows.Media.StreamGeometry();
                        using (var stream = sgeom.Open()) {
                            stream.BeginFigure(nodes[0], false, false);
                            stream.PolyLineTo(nodes.Take(nnPts).ToArray(), true, false);
                        }
                        this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(null, this.mCanvasPen, sgeom));
                        nodes[0].X = nodes[nnPts - 1].X;
                        nodes[0].Y = nodes[nnPts - 1].Y;
                        nnPts = 1;
                    }
                }
            }
            // Draws whatever run is still open after the last segment.
            if (nnPts > 1) {
                var sgeom = new System.Windows.Media.StreamGeometry();
                using (var stream = sgeom.Open()) {
                    stream.BeginFigure(nodes[0], false, false);
                    stream.PolyLineTo(nodes.Take(nnPts).ToArray(), true, false);
                }
                this.mCanvas.Children.Add(new System.Windows.Media.GeometryDrawing(null, this.mCanvasPen, sgeom));
            }
            return true;
        }
        public void SetROP2(int rop2, System.Windows.Media.Color a_bk) {
            // Codes 6, 13, 7 and 10 select the pen modes. Any other code leaves rop as it was.
            switch (rop2) {
            case 6:
                rop = SynchroStudioCore.Common.SupportClasses.TPenMode.pmNot;
                break;
            case 13:
                rop = SynchroStudioCore.Common.SupportClasses.TPenMode.pmCopy;
                break;
            case 7:
                rop = SynchroStudioCore.Common.SupportClasses.TPenMode.pmXor;
                break;
            case 10:
                rop = SynchroStudioCore.Common.SupportClasses.TPenMode.pmNotXor;
                break;
            }
            // Always stored, whatever the code. A non-transparent colour makes SetPen and SetBrush
            // use it instead of the requested colours, and Transparent turns that override off.
            this.bkErase = a_bk;
        }
    }
}
