/*
 * Packed six-byte text style: an int height, then bItal and bBold, each marshalled as one byte
 * through U1.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TStyleData
    {
        public int nHeight;
        [MarshalAs(UnmanagedType.U1)]
        public bool bItal;
        [MarshalAs(UnmanagedType.U1)]
        public bool bBold;
    }
}
