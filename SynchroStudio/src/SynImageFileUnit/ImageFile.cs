/*
 * Declares packed records that describe drawing primitives (arcs, Bézier curves, circles, lines,
 * polylines and text), plus layer and text-style entries. Each shape record opens with layer. The
 * arc, Bézier, line and polyline records follow it with clr and wid, then their PointInfo
 * coordinates. Pack = 1 removes padding, so each record's marshaled size is the exact sum of its
 * field sizes.
 */
using System.Runtime.InteropServices;
using linecalc6;

namespace SynImageFileUnit
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TArcData
    {
        public int layer;
        public int clr;
        public int wid;
        public int rad;
        public PointInfo ptCent;
        public PointInfo pt1;
        public PointInfo pt2;
    }
    ;
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TBezData
    {
        public int layer;
        public int clr;
        public int wid;
        /// <summary>
        /// Holds exactly four points inline; allocate the array with four elements before
        /// marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public PointInfo[] a_pts;//[ 0..3] of TPointInfo;
    }
    ;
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
    /// <summary>
    /// Has no StructLayout attribute, so default sequential layout applies; its two shorts marshal
    /// to four bytes.
    /// </summary>
    public struct TImageData
    {
        public short objectType;
        public short size;
    }
    ;
    /// <summary>
    /// With Pack = 1 the short is followed directly by the int, giving six bytes rather than eight.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TLayerData
    {
        public short id;
        public int color;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLineData
    {
        public int layer;
        public int clr;
        public int wid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public PointInfo[] a_pts;//[ 0..1] of TPointInfo;
    }
    ;
    /// <summary>
    /// Carries only the point count and the closed flag, not the points themselves; bClosed
    /// marshals as one byte, so the record is 17 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TPolyData
    {
        public int layer;
        public int clr;
        public int wid;
        public int numPts;
        [MarshalAs(UnmanagedType.U1)] public bool bClosed;
    }
    ;
    /// <summary>
    /// The two one-byte bools after the int make a six-byte record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TStyleData
    {
        public int nHeight;
        [MarshalAs(UnmanagedType.U1)] public bool bItal;
        [MarshalAs(UnmanagedType.U1)] public bool bBold;
    }
    ;
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTextData
    {
        public int layer;
        public int clr;
        public int Sty;
        public int ht;
        public int ang;
        public int align;
        public int backColor;
        public PointInfo pt;
    }
    ;
}
