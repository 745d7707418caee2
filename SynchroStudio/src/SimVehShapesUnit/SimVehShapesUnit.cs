/*
 * Groups the data for drawing one shape: visibility, a float line, a point array, frntSta and
 * bkSta, color, id and three bool flags.
 */
using LineCalcFloatUnit;

namespace SimVehShapesUnit
{
    public struct TDrawInfo
    {
        public bool bVisible;
        public LineInfoF li;
        public PointInfoF[] pts;
        public int frntSta;
        public int bkSta;
        public int color;
        public int id;
        public bool bLeft;
        public bool bRight;
        public bool bBreak;
    }
}
