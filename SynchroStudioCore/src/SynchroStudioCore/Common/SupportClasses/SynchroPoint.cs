namespace SynchroStudioCore.Common.SupportClasses
{
    // A point in world units (feet or meters times ten), as the project stores its anchors.
    public struct SynchroPoint
    {
        // _x/_y: the member names the project file's field maps bind (TIntegerField("X", "_x", ...)).
        private int _x;
        private int _y;

        public int X { get => _x; set => _x = value; }
        public int Y { get => _y; set => _y = value; }

        public SynchroPoint(int x, int y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Both casts copy X and Y unchanged, with no unit or scale conversion.
        /// </summary>
        public static explicit operator TPoint(SynchroPoint p) => new TPoint(p.X, p.Y);
        public static explicit operator SynchroPoint(TPoint p) => new SynchroPoint(p.X, p.Y);
    }

    // The point record of the legacy (V10) binary layout.
    public struct TPoint
    {
        /// <summary>
        /// When marshalled, the fields are laid out in declaration order, X then Y, so reordering
        /// them changes the binary record.
        /// </summary>
        public int X;
        public int Y;

        public TPoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
