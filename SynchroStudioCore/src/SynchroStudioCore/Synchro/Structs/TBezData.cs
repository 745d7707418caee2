/*
 * Packed Bezier drawing record. The layer, colour and width ints come first, then an inline
 * PointInfo array that is marshalled at exactly four elements.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TBezData
    {
        public int layer;
        public int clr;
        public int wid;
        //numPts have been hard-coded to 4
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public PointInfo[] a_pts;
    };
}
