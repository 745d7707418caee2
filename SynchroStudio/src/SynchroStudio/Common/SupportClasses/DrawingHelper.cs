/*
 * Holds WPF drawing helpers that work from Win32-style TextAlign, EdgesType and BorderType flags.
 * CalculateTextAlign works out where text should start inside a rectangle. TextOut fills a
 * rectangle and draws text clipped to it. DrawEdge draws two nested one-pixel bevel frames, and
 * InflateRect grows or shrinks a Rect on every side.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public static partial class DrawingHelper
    {
        public static Point CalculateTextAlign(Point offset, Rect alignRect, TextAlign alignment, FormattedText text)
        {
            Point result = new Point();
            // Baseline, right-to-left and current-position flags have no handling here, so they
            // throw instead of being ignored.
            if (alignment.HasFlag(TextAlign.TA_BASELINE) || alignment.HasFlag(TextAlign.TA_NOUPDATECP) || alignment.HasFlag(TextAlign.TA_RTLREADING) || alignment.HasFlag(TextAlign.TA_UPDATECP))
            {
                throw new NotSupportedException();
            }
            result.X = alignRect.X + offset.X;
            // Right alignment wins over center, and center applies only when left is not also set.
            // With a rect at X 10, width 100, text width 40 and offset 0, right alignment gives 70
            // and center gives 40.
            if (alignment.HasFlag(TextAlign.TA_RIGHT))
            {
                result.X += alignRect.Width - text.Width;
            }
            else if (alignment.HasFlag(TextAlign.TA_CENTER) && !alignment.HasFlag(TextAlign.TA_LEFT))
            {
                result.X += (alignRect.Width - text.Width) / 2;
            }
            // Vertical placement follows the same rule: bottom wins, and center applies only when
            // top is not set.
            result.Y = alignRect.Y + offset.Y;
            if (alignment.HasFlag(TextAlign.TA_BOTTOM))
            {
                result.Y += alignRect.Height - text.Height;
            }
            else if (alignment.HasFlag(TextAlign.TA_CENTER) && !alignment.HasFlag(TextAlign.TA_TOP))
            {
                result.Y += (alignRect.Height - text.Height) / 2;
            }
            return result;
        }

        public static void TextOut(RectangleGeometry textRect, DrawingContext canvas, Brush brush, FormattedText text, Point drawPoint)
        {
            // The clip must be pushed before drawing and popped afterwards so it does not leak
            // into later drawing. The fill comes first so the text lands on top of the background.
            canvas.PushClip(textRect);
            canvas.DrawGeometry(brush, null, textRect);
            canvas.DrawText(text, drawPoint);
            canvas.Pop();
        }

        public static void DrawEdge(DrawingContext canvas, RectangleGeometry rectGeometry, EdgesType edgesType, BorderType borderType)
        {
            // If DrawSides reports that it handled the edge, this method does nothing more.
            if (DrawSides(canvas, rectGeometry.Rect, edgesType, borderType)) return;
            // Any of these border styles throws NotSupportedException. Only the side flags and
            // BF_DIAGONAL are acted on below.
            if (borderType.HasFlag(BorderType.BDR_INNER) || borderType.HasFlag(BorderType.BDR_OUTER) || borderType.HasFlag(BorderType.BDR_RAISED) || borderType.HasFlag(BorderType.BDR_RAISEDINNER) || borderType.HasFlag(BorderType.BDR_SUNKEN))
            {
                throw new NotSupportedException();
            }
            Rect rect = rectGeometry.Rect;
            Pen panColret;
            Pen pan2Colbk;
            // The outer frame gives top and left one pen and bottom and right the other.
            // BDR_SUNKENINNER swaps which colour goes where.
            if (edgesType.HasFlag(EdgesType.BDR_SUNKENINNER))
            {
                panColret = new Pen(SystemColors.ControlLightLightBrush, 1D);
                pan2Colbk = new Pen(SystemColors.WindowFrameBrush, 1D);
            }
            else
            {
                panColret = new Pen(SystemColors.WindowFrameBrush, 1D);
                pan2Colbk = new Pen(SystemColors.ControlLightLightBrush, 1D);
            }
            if (borderType.HasFlag(BorderType.BF_TOP))
            {
                canvas.DrawLine(panColret, rect.TopLeft, rect.TopRight);
            }
            if (borderType.HasFlag(BorderType.BF_LEFT))
            {
                canvas.DrawLine(panColret, rect.TopLeft, rect.BottomLeft);
            }
            if (borderType.HasFlag(BorderType.BF_BOTTOM))
            {
                canvas.DrawLine(pan2Colbk, rect.BottomLeft, rect.BottomRight);
            }
            if (borderType.HasFlag(BorderType.BF_RIGHT))
            {
                canvas.DrawLine(pan2Colbk, rect.TopRight, rect.BottomRight);
            }
            // rect is a copy of the geometry's Rect, so shrinking it by one pixel per side only
            // moves the inner frame inward. For example, (0,0,10,10) becomes (1,1,8,8). A Rect
            // narrower than 2 would get a negative size, which WPF rejects with an exception.
            rect.X += 1;
            rect.Y += 1;
            rect.Height -= 2;
            rect.Width -= 2;
            if (edgesType.HasFlag(EdgesType.BDR_RAISEDINNER))
            {
                panColret = new Pen(SystemColors.ControlBrush, 1D);
                pan2Colbk = new Pen(SystemColors.ControlDarkBrush, 1D);
            }
            else
            {
                panColret = new Pen(SystemColors.ControlDarkBrush, 1D);
                pan2Colbk = new Pen(SystemColors.ControlBrush, 1D);
            }
            if (borderType.HasFlag(BorderType.BF_TOP))
            {
                canvas.DrawLine(panColret, rect.TopLeft, rect.TopRight);
            }
            if (borderType.HasFlag(BorderType.BF_LEFT))
            {
                canvas.DrawLine(panColret, rect.TopLeft, rect.BottomLeft);
            }
            if (borderType.HasFlag(BorderType.BF_BOTTOM))
            {
                canvas.DrawLine(pan2Colbk, rect.BottomLeft, rect.BottomRight);
            }
            if (borderType.HasFlag(BorderType.BF_RIGHT))
            {
                canvas.DrawLine(pan2Colbk, rect.TopRight, rect.BottomRight);
            }
            // Only with BF_DIAGONAL is the rect shrunk once more and written back, which changes
            // the caller's geometry. In every other case the passed geometry is left as it was.
            if (borderType.HasFlag(BorderType.BF_DIAGONAL))
            {
                rect.X += 1;
                rect.Y += 1;
                rect.Height -= 2;
                rect.Width -= 2;
                rectGeometry.Rect = rect;
            }
        }

        /// <summary>
        /// The rect grows by dx on both left and right and by dy on top and bottom. X 10, width 20
        /// with dx 2 becomes X 8, width 24. Negative values shrink it.
        /// </summary>
        public static void InflateRect(ref Rect rct, int dx, int dy)
        {
            rct.X -= dx;
            rct.Width += dx * 2;
            rct.Y -= dy;
            rct.Height += dy * 2;
        }
    }
}
