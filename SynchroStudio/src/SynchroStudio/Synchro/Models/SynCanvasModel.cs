using System.Windows.Controls;
using System.Windows.Shapes;

namespace SynchroStudio.Synchro.Models
{
    public class SynCanvasModel
    {
        public static readonly int PointArraySize = 50;
        /// <summary> rectangle offset by given x, y
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public static void OffsetRect(ref Rectangle rct, int x, int y)
        {
            // Canvas.GetTop and GetLeft return NaN when no position was set, so a rectangle
            // without a position stays at NaN after the offset.
            Canvas.SetTop(rct, Canvas.GetTop(rct) + y);
            Canvas.SetLeft(rct, Canvas.GetLeft(rct) + x);
        }
    }
}
