/*
 * Pairs a BackgroundEffect with the DrawingGroup it applies to, as a value type copied on
 * assignment.
 */
using System.Windows.Media;

using Syrolio.Effects;

namespace linecalc6
{
    public struct DrawingCanvas
    {
        public BackgroundEffect Effect { get; set; }
        public DrawingGroup Canvas { get; set; }

        public DrawingCanvas(BackgroundEffect effect, DrawingGroup canvas)
        {
            Effect = effect;
            Canvas = canvas;
        }
    }
}
