namespace SynchroStudioCore.Common.SupportClasses
{
    // A point in world units (feet or meters times ten), as the project stores its anchors.
    public struct SynchroPoint
    {
        public int X;
        public int Y;

        public SynchroPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static explicit operator TPoint(SynchroPoint p) => new TPoint(p.X, p.Y);
        public static explicit operator SynchroPoint(TPoint p) => new SynchroPoint(p.X, p.Y);
    }

    // The point record of the legacy (V10) binary layout.
    public struct TPoint
    {
        public int X;
        public int Y;

        public TPoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
