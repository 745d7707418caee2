/*
 * Declares three internal packed records for circles, layers and text styles, with fields placed
 * back to back. TLayerData is 2 + 4 = 6 bytes, and TStyleData is also 6 bytes because U1 marshals
 * each of its two bools as a single byte.
 */
using linecalc6;
using System;
using System.Runtime.InteropServices;

namespace SimImageFileUnit
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TCircleData
    {
        public int layer;
        public PointInfo pt;
        public PointInfo pt2;
        public int nRad;
        public int nWidth;
        public int crFill;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TLayerData
    {
        public Int16 id;
        public int color;
    }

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
