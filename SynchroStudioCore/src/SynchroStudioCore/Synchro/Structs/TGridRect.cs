/*
 * Uses explicit offsets to overlay four int edges with two TGridCoord corners, so the two views
 * share memory. Setting Left and Top also sets TopLeft.X and TopLeft.Y, and Right and Bottom share
 * bytes 8 to 15 with BottomRight.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct TGridRect
    {
        [FieldOffset(0)]
        public int Left ;
        [FieldOffset(4)]
        public int Top ;
        [FieldOffset(8)]
        public int Right;
        [FieldOffset(12)]
        public int Bottom;

        [FieldOffset(0)]
        public TGridCoord TopLeft;

        [FieldOffset(8)]
        public TGridCoord BottomRight;
    }
}
