/*
 * Declares the integer geometry value types used by the map code: 3D points, lines, rectangles,
 * station/offset pairs, world-to-output scaling with drawing targets, and a drawing-effect choice.
 * LineInfo and RectInfo use explicit layout, so their two coordinate triples can also be read as
 * two PointInfo values that occupy the same bytes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace linecalc6 {
    public enum DrawingEffect { None, NotXorPen, XorPen, Not }
    public struct SIM_LatLon {
        public double Latitude;
        public double Longitude;
    }
    [StructLayout(LayoutKind.Explicit)]
    public struct LineInfo {
        [FieldOffset(0)]
        public Int32 x1;
        [FieldOffset(4)]
        public Int32 y1;
        [FieldOffset(8)]
        public Int32 z1;
        [FieldOffset(12)]
        public Int32 x2;
        [FieldOffset(16)]
        public Int32 y2;
        [FieldOffset(20)]
        public Int32 z2;
        [FieldOffset(24)]
        public Int32 delX;
        [FieldOffset(28)]
        public Int32 delY;
        [FieldOffset(32)]
        public Int32 delZ;
        [FieldOffset(36)]
        public Int32 length;
        [FieldOffset(40)]
        public Int32 length3d;

        /// <summary>
        /// p1 overlays x1, y1 and z1, and p2 at offset 12 overlays x2, y2 and z2, so writing p1.x
        /// changes x1 and the reverse.
        /// </summary>
        [FieldOffset(0)]
        public PointInfo p1;
        [FieldOffset(12)]
        public PointInfo p2;

        /// <summary>
        /// Each b-suffixed field shares storage with the field at the same offset above, so delXb
        /// and delX are the same value.
        /// </summary>
        [FieldOffset(24)]
        public Int32 delXb;
        [FieldOffset(28)]
        public Int32 delYb;
        [FieldOffset(32)]
        public Int32 delZb;
        [FieldOffset(36)]
        public Int32 lengthb;
        [FieldOffset(40)]
        public Int32 length3db;
    }
    /// <summary>
    /// The field order and the 12-byte size must stay unchanged, because LineInfo and RectInfo
    /// overlay PointInfo at offsets 0 and 12.
    /// </summary>
    public struct PointInfo {
        public Int32 x;
        public Int32 y;
        public Int32 z;
    }
    public struct PointInfo2D {
        public Int32 x;
        public Int32 y;
    }
    [StructLayout(LayoutKind.Explicit)]
    public struct RectInfo {
        [FieldOffset(0)]
        public Int32 L;
        [FieldOffset(4)]
        public Int32 t;
        [FieldOffset(8)]
        public Int32 z1;
        [FieldOffset(12)]
        public Int32 r;
        [FieldOffset(16)]
        public Int32 b;
        [FieldOffset(20)]
        public Int32 z2;

        /// <summary>
        /// L, t and z1 alias p1, and r, b and z2 alias p2 at offset 12.
        /// </summary>
        [FieldOffset(0)]
        public PointInfo p1;
        [FieldOffset(12)]
        public PointInfo p2;
    }
    public struct StationInfo {
        public Int32 station;
        public Int32 offset;
    }
    public struct WorldInfo {
        public Int32 mWorldLeft;
        public Int32 mWorldTop;
        public Int32 mWorldRight;
        public Int32 mWorldBottom;

        public Int32 mWorldToOutputMul;
        public Int32 mWorldToOutputDiv;
        public WorldInfoCanvas mWorldOutputHandle;
        public Int32 mWorldMinWidth;
    }
    public struct WorldInfoCanvas {
        public System.Windows.Media.Brush brush;
        public System.Windows.Media.Pen pen;
        public DrawingCanvas canvas;
    }
}
