/*
 * Defines point, line and station records. The line uses explicit offsets so that some of its
 * fields are two names for the same storage.
 */
using System.Runtime.InteropServices;

namespace LineCalcFloatUnit
{
    [StructLayout(LayoutKind.Explicit)]
	public struct LineInfoF
	{
        [FieldOffset(0)]
        public double x1;
        [FieldOffset(8)]
        public double y1;
        [FieldOffset(16)]
        public double z1;

        [FieldOffset(24)]
        public double x2;
        [FieldOffset(32)]
        public double y2;
        [FieldOffset(40)]
        public double z2;

        [FieldOffset(48)]
        public double delX;
        [FieldOffset(56)]
        public double delY;
        [FieldOffset(64)]
        public double delZ;
        [FieldOffset(72)]
        public double length;
        [FieldOffset(80)]
        public double length3d;

        //for using ineer movement round() function
        [FieldOffset(0)]
        public PointInfoF p1;
        /// <summary>
        /// p2 overlays x2, y2 and z2 at offset 24, just as p1 overlays x1, y1 and z1 at offset 0,
        /// so writing either view changes the other.
        /// </summary>
        [FieldOffset(24)]
        public PointInfoF p2;

        /// <summary>
        /// The b fields share offsets 48 through 80 with delX through length3d, so each is another
        /// name for the same double.
        /// </summary>
        [FieldOffset(48)]
        public double delXb;
        [FieldOffset(56)]
        public double delYb;
        [FieldOffset(64)]
        public double delZb;
        [FieldOffset(72)]
        public double lengthb;
        [FieldOffset(80)]
        public double length3db;

    };

    public struct PointInfoF
	{
        public double x, y, z;
    };

    public struct StationInfoF
    {
        public double station;
        public double offset;
    };
}
