/*
 * Packed arc drawing record. It holds four ints for layer, colour, width and radius, then three
 * PointInfo points: ptCent, pt1 and pt2.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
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
    };
}
