// Written for issue 14 (declared nowhere): the drawing member of 018's linecalc6 unit that the map panel
// calls (`using static linecalc6.linecalc6Unit`); the coordinate geometry is 016's linecalc6Unit.
using System.Windows;
using System.Windows.Media;

namespace linecalc6
{
    public static class linecalc6Unit
    {
        /// <summary>Draws a world line (network units) on the output canvas of wi with its pen.</summary>
        public static void DrawWorldLine(WorldInfo wi, LineInfo li)
        {
            using (DrawingContext dc = wi.mWorldOutputHandle.canvas.Canvas.Append())
            {
                dc.DrawLine(wi.mWorldOutputHandle.pen,
                    new Point(WorldToOutputX(wi, li.x1), WorldToOutputY(wi, li.y1)),
                    new Point(WorldToOutputX(wi, li.x2), WorldToOutputY(wi, li.y2)));
            }
        }

        private static double WorldToOutputX(WorldInfo wi, int x)
        {
            return (double)(x - wi.mWorldLeft) * wi.mWorldToOutputMul / wi.mWorldToOutputDiv;
        }

        private static double WorldToOutputY(WorldInfo wi, int y)
        {
            return (double)(wi.mWorldTop - y) * wi.mWorldToOutputMul / wi.mWorldToOutputDiv;
        }
    }
}
