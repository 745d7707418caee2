// The property sheet (TPropSheet) asks DrawEdge for plain lines on some sides of a cell
// (EdgesType.eLeft/eTop/eRight/eBottom) in a style (BorderType.btStyleSolid, btColorGray, btWidth1) rather than a
// Win32 3-D edge; DrawEdge hands such calls to DrawSides.
using System.Windows;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public static partial class DrawingHelper
    {
        /// <summary>
        /// The four side flags; any of them means plain lines rather than a 3-D edge.
        /// </summary>
        private const EdgesType SideEdges = EdgesType.eLeft | EdgesType.eTop | EdgesType.eRight | EdgesType.eBottom;

        /// <summary>Draws the asked sides as lines; false when the call names no side (a 3-D edge).</summary>
        private static bool DrawSides(DrawingContext canvas, Rect rect, EdgesType edgesType, BorderType borderType)
        {
            // Returning false lets DrawEdge go on to its 3-D path.
            if ((edgesType & SideEdges) == 0)
            {
                return false;
            }

            Brush brush = borderType.HasFlag(BorderType.btColorGray) ? Brushes.Gray : Brushes.Black;
            double width = borderType.HasFlag(BorderType.btWidth1) ? 1D : 2D;
            var pen = new Pen(brush, width);
            if (!borderType.HasFlag(BorderType.btStyleSolid))
            {
                pen.DashStyle = DashStyles.Dot;
            }

            // btNosideSize: the lines lie on the cell's own border, the rectangle is not shrunk for them
            if (!borderType.HasFlag(BorderType.btNosideSize))
            {
                // The lines are pulled inside by half their width: with width 2 on a cell from 0
                // to 100, they lie at 1 and 99, so the stroke stays within 0 to 100.
                rect.Inflate(-width / 2, -width / 2);
            }

            if (edgesType.HasFlag(EdgesType.eLeft))
            {
                canvas.DrawLine(pen, rect.TopLeft, rect.BottomLeft);
            }

            if (edgesType.HasFlag(EdgesType.eTop))
            {
                canvas.DrawLine(pen, rect.TopLeft, rect.TopRight);
            }

            if (edgesType.HasFlag(EdgesType.eRight))
            {
                canvas.DrawLine(pen, rect.TopRight, rect.BottomRight);
            }

            if (edgesType.HasFlag(EdgesType.eBottom))
            {
                canvas.DrawLine(pen, rect.BottomLeft, rect.BottomRight);
            }

            return true;
        }
    }
}
