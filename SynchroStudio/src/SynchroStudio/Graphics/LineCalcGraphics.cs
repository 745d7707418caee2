/*
 * Converts world points to output pixels and draws lines, ellipses, polygons, cubic Bezier curves
 * and text on the WorldInfo's Direct2D canvas. Every shape is built in output coordinates through
 * ToOutput or the two WorldTo methods. Closed shapes go through FillAndStroke: they are filled
 * with the handle's brush when that brush has non-zero alpha, then outlined. Lines and curves are
 * only stroked with the pen colour, PenWidth and the pen style. Geometries, stroke styles and text
 * layouts are made per call and disposed before it returns.
 */
using System;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // World drawing on the program's Direct2D surface (as Syrolio's linecalc6Unit.DrawWorldLine does it for the
    // WPF canvas): world points (network units, y up) go to output pixels by (x - left) * mul / div and (top -
    // y) * mul / div, drawn with the WorldInfo's pen and fill.
    public static class LineCalcGraphics
    {
        public static float WorldToOutputX(WorldInfo wi, int x)
        {
            // The int x becomes a double before the subtraction, so large coordinates cannot
            // overflow int. For example, left 1000, mul 1 and div 4 take x 1200 to (1200 - 1000) *
            // 1 / 4 = 50.
            return (float)((x - (double)wi.mWorldLeft) * wi.mWorldToOutputMul / wi.mWorldToOutputDiv);
        }

        public static float WorldToOutputY(WorldInfo wi, int y)
        {
            // Subtracting y from top flips the axis, so a higher world point gets a smaller pixel
            // y. For example, top 5000, y 4600, mul 1 and div 4 give 400 / 4 = 100.
            return (float)((wi.mWorldTop - (double)y) * wi.mWorldToOutputMul / wi.mWorldToOutputDiv);
        }

        private static RawVector2 ToOutput(WorldInfo wi, PointInfo p)
        {
            return new RawVector2(WorldToOutputX(wi, p.x), WorldToOutputY(wi, p.y));
        }

        private static float PenWidth(WorldInfo wi)
        {
            // The stroke is never thinner than 1 pixel, mWorldMinWidth or penSize, whichever is
            // largest; min width 0.5 and penSize 3 give 3.
            return Math.Max(Math.Max(1f, wi.mWorldMinWidth), wi.mWorldOutputHandle.penSize);
        }

        private static void Stroke(WorldInfo wi, Geometry geometry)
        {
            Direct2DImage canvas = wi.mWorldOutputHandle.canvas;
            using (var style = new StrokeStyle(canvas.D2dFactory, wi.mWorldOutputHandle.penStyle))
            {
                canvas.D2dContext.DrawGeometry(geometry, canvas.GetBrush(wi.mWorldOutputHandle.penColor), PenWidth(wi), style);
            }
        }

        private static void FillAndStroke(WorldInfo wi, Geometry geometry)
        {
            Direct2DImage canvas = wi.mWorldOutputHandle.canvas;
            // A brush with zero alpha means no fill, so only the outline is drawn.
            if (wi.mWorldOutputHandle.brush.A != 0)
            {
                canvas.D2dContext.FillGeometry(geometry, canvas.GetBrush(wi.mWorldOutputHandle.brush));
            }
            Stroke(wi, geometry);
        }

        public static void DrawWorldLine(WorldInfo wi, LineInfo li)
        {
            Direct2DImage canvas = wi.mWorldOutputHandle.canvas;
            using (var style = new StrokeStyle(canvas.D2dFactory, wi.mWorldOutputHandle.penStyle))
            {
                canvas.D2dContext.DrawLine(ToOutput(wi, li.p1), ToOutput(wi, li.p2), canvas.GetBrush(wi.mWorldOutputHandle.penColor), PenWidth(wi), style);
            }
        }

        // The ellipse inside the world rectangle r (L/r, t/b with t above b).
        public static void DrawWorldEllipse(WorldInfo wi, RectInfo r)
        {
            float l = WorldToOutputX(wi, r.L), rt = WorldToOutputX(wi, r.r);
            float t = WorldToOutputY(wi, r.t), b = WorldToOutputY(wi, r.b);
            // Because of the y flip, t maps above b in pixels; Abs keeps both radii positive
            // whichever way round the sides come. For example, with left 0, top 100 and mul/div 1,
            // L 0, r 100, t 100 and b 0 give centre (50, 50) and radii 50 and 50.
            var ellipse = new Ellipse(new RawVector2((l + rt) / 2, (t + b) / 2), Math.Abs(rt - l) / 2, Math.Abs(b - t) / 2);
            using (var geometry = new EllipseGeometry(wi.mWorldOutputHandle.canvas.D2dFactory, ellipse))
            {
                FillAndStroke(wi, geometry);
            }
        }

        // A closed polygon through the points.
        public static void DrawWorldPolygon(WorldInfo wi, ref PointInfo[] pt)
        {
            // Fewer than two points draw nothing, and a null array is accepted. Two points make a
            // closed figure that collapses onto its one segment.
            if (pt == null || pt.Length < 2) return;
            using (var geometry = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory))
            {
                using (GeometrySink sink = geometry.Open())
                {
                    sink.BeginFigure(ToOutput(wi, pt[0]), FigureBegin.Filled);
                    for (int i = 1; i < pt.Length; i++) sink.AddLine(ToOutput(wi, pt[i]));
                    sink.EndFigure(FigureEnd.Closed);
                    // The sink is closed before the geometry is filled or stroked, because
                    // Direct2D will not draw a geometry whose sink is still open.
                    sink.Close();
                }
                FillAndStroke(wi, geometry);
            }
        }

        // A cubic Bezier curve: start, two control points, end.
        public static void DrawWorldBez(WorldInfo wi, ref PointInfo[] pts)
        {
            // Only pts[0] to pts[3] are used and any further points are ignored. The figure is
            // hollow and open, so it is only stroked.
            if (pts == null || pts.Length < 4) return;
            using (var geometry = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory))
            {
                using (GeometrySink sink = geometry.Open())
                {
                    sink.BeginFigure(ToOutput(wi, pts[0]), FigureBegin.Hollow);
                    sink.AddBezier(new BezierSegment { Point1 = ToOutput(wi, pts[1]), Point2 = ToOutput(wi, pts[2]), Point3 = ToOutput(wi, pts[3]) });
                    sink.EndFigure(FigureEnd.Open);
                    sink.Close();
                }
                Stroke(wi, geometry);
            }
        }

        // Text centred on the world point; size is the text height in world units, color a Delphi colour.
        public static void DrawWorldText(WorldInfo wi, PointInfo pt, string text, int size, int color, double pixelsPerDip)
        {
            Direct2DImage canvas = wi.mWorldOutputHandle.canvas;
            // The world height is scaled like a coordinate, then divided by pixelsPerDip, which is
            // floored at 0.01 so it can never be zero. For example, size 30, mul 1, div 3 and
            // pixelsPerDip 1.25 give 30 / 3 / 1.25 = 8, and the result is never below 1.
            float height = Math.Max(1f, (float)((double)size * wi.mWorldToOutputMul / wi.mWorldToOutputDiv / Math.Max(pixelsPerDip, 0.01)));
            SharpDX.DirectWrite.TextFormat font = canvas.GetFont(new FontParameters("Arial", false, false, height));
            // An unbounded layout box keeps the text on one line, so Metrics give its own width
            // and height for centring. Null text is drawn as an empty string.
            using (var layout = new SharpDX.DirectWrite.TextLayout(canvas.DirectWriteFactory, text ?? string.Empty, font, float.PositiveInfinity, float.PositiveInfinity))
            {
                RawVector2 at = ToOutput(wi, pt);
                at.X -= layout.Metrics.Width / 2;
                at.Y -= layout.Metrics.Height / 2;
                canvas.D2dContext.DrawTextLayout(at, layout, canvas.GetBrush(ColorExtensions.IntToColor(color)));
            }
        }
    }
}
