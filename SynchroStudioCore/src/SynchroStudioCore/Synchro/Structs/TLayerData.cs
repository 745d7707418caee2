/*
 * Packed six-byte record: a short id followed directly by an int colour, with no padding.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TLayerData
    {
        public short id;
        public int color;
    }
}
