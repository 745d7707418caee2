using SharpDX.Direct2D1;

namespace SynchroStudio.Common.SupportClasses
{
    // The program's world-to-output mapping (used by the Direct2D design of Syrolio's linecalc6.WorldInfo): world x/y
    // (network units, y up) of the output's edges, the scale mul/div (output pixels per world unit), the smallest pen
    // width, the pen scale, and what is drawn with.
    public struct WorldInfo
    {
        public int mWorldLeft;
        public int mWorldTop;
        public int mWorldRight;
        public int mWorldBottom;
        public int mWorldToOutputMul;
        public int mWorldToOutputDiv;
        public WorldInfoCanvas mWorldOutputHandle;
        public float mWorldMinWidth;
        public float mPenScale;
    }

    // The surface and the current pen (colour, width in pixels, dash and caps) and fill colour.
    public struct WorldInfoCanvas
    {
        public Direct2DImage canvas;
        public System.Windows.Media.Color penColor;
        public float penSize;
        public StrokeStyleProperties penStyle;
        public System.Windows.Media.Color brush;
    }
}
