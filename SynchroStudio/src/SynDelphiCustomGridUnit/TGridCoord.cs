/*
 * Two sequential ints X and Y; TGridRect overlays two of these.
 */
using System.Runtime.InteropServices;

namespace SynDelphiCustomGridUnit
{
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TGridCoord
    {
        public int X;
        public int Y;
    }
}
