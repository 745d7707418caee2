/*
 * Packed circle drawing record. It holds a layer, two PointInfo points, then radius, width and
 * fill colour as ints.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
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
    };
}
