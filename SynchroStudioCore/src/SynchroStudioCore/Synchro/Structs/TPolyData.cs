/*
 * Packed header of four ints plus a one-byte closed flag, 17 bytes. numPts gives the point count,
 * and the points are not stored here.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TPolyData
    {
        public int layer;
        public int clr;
        public int wid;
        public int numPts;
        [MarshalAs(UnmanagedType.U1)]
        public bool bClosed;
    }
}
