/*
 * Packed line drawing record. The layer, colour and width ints come first, then an inline
 * PointInfo array that is marshalled at exactly two elements.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLineData
    {
        public int layer;
        public int clr;
        public int wid;
        //number of point have been hard-coded to 2
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public PointInfo[] a_pts;
    };
}
