/*
 * Packed text drawing record. It holds seven ints for layer, colour, style, height, angle,
 * alignment and back colour, then a PointInfo position.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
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
    };
}
