/*
 * Declares plain data types: enumerations and structs with no methods. The geometry-group,
 * approach-case and lane-type enums come in three edition-specific copies with the same names in
 * the same order. Because each copy is a separate type, a value from one edition needs a cast
 * before it can be used as another. LineInfo and LineInfoF use explicit field offsets, so the same
 * bytes can be read either as separate coordinates or as two point structs.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.SupportClasses {
    public enum FloatFormat { Fixed, Exponential }
    /// <summary>
    /// The explicit values 0 to 2 pin each member's number, so reordering the names does not change
    /// what a stored integer means.
    /// </summary>
    public enum FormType { AWSC = 0, TWSC = 1, TWSCPed = 2 }

    /// <summary>
    /// The HCM2010, 6th and 7th geometry-group enums list identical names in identical order, so a
    /// cast through int maps each member to its namesake; for example, GeometryGroup3a is 2 in all
    /// three.
    /// </summary>
    public enum HCM2010_GeometryGroupCode {
        GeometryGroup1,
        GeometryGroup2,
        GeometryGroup3a,
        GeometryGroup3b,
        GeometryGroup4a,
        GeometryGroup4b,
        GeometryGroup5,
        GeometryGroup6
    }

    /// <summary>
    /// The members take ordinals 0 to 4 in declaration order, so RB_NONE_CASE is 0 and is the value
    /// of a zero-initialized field.
    /// </summary>
    public enum HCM2010_RoundaboutApproachCase {
        RB_NONE_CASE, RB_L_TR_CASE, RB_LT_TR_CASE, RB_L_LTR_CASE, RB_LTR_R_CASE
    }

    public enum HCM2010_RoundaboutLaneType {
        RB_LEFT_LANE,
        RB_RIGHT_LANE,
        RB_BYPASS_LANE
    }
    public enum HCM6thGeometryGroupCode {
        GeometryGroup1,
        GeometryGroup2,
        GeometryGroup3a,
        GeometryGroup3b,
        GeometryGroup4a,
        GeometryGroup4b,
        GeometryGroup5,
        GeometryGroup6
    }

    public enum HCM6th_RoundaboutApproachCase {
        RB_NONE_CASE, RB_L_TR_CASE, RB_LT_TR_CASE, RB_L_LTR_CASE, RB_LTR_R_CASE
    }

    public enum HCM6th_RoundaboutLaneType {
        RB_LEFT_LANE,
        RB_RIGHT_LANE,
        RB_BYPASS_LANE
    }
    public enum HCM7thGeometryGroupCode {
        GeometryGroup1,
        GeometryGroup2,
        GeometryGroup3a,
        GeometryGroup3b,
        GeometryGroup4a,
        GeometryGroup4b,
        GeometryGroup5,
        GeometryGroup6
    }

    public enum HCM7th_RoundaboutApproachCase {
        RB_NONE_CASE, RB_L_TR_CASE, RB_LT_TR_CASE, RB_L_LTR_CASE, RB_LTR_R_CASE
    }

    public enum HCM7th_RoundaboutLaneType {
        RB_LEFT_LANE,
        RB_RIGHT_LANE,
        RB_BYPASS_LANE
    }
    /// <summary>
    /// HCM7th is declared first, so it is 0 and a zero-initialized HCMType reads as HCM7th; HCM2010
    /// is 2.
    /// </summary>
    public enum HCMType { HCM7th, HCM6th, HCM2010 }
    public enum HcmMovementType { HCM_MAJOR, HCM_MINOR, HCM_NA }

    public enum HcmTypeCode {
        NON_COMPLIANT = 0,
        SIGNAL = 1,
        AWSC = 2,
        TWSC = 3,
        ROUND_ABOUT = 4
    }

    public enum IniTokenType {
        SemicolonComment, NumberComment, Data
    }


    public struct LatLon {
        public double Latitude;
        public double Longitude;
    }

    /// <summary>
    /// The struct spans 44 bytes. p1 occupies the same 12 bytes as x1, y1 and z1, and p2 the same
    /// 12 as x2, y2 and z2, because PointInfo is three ints in x, y, z order. Writing p2.y
    /// therefore changes y2, and the reverse.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LineInfo {
        [FieldOffset(0)]
        public int x1;

        [FieldOffset(4)]
        public int y1;

        [FieldOffset(8)]
        public int z1;

        [FieldOffset(12)]
        public int x2;

        [FieldOffset(16)]
        public int y2;

        [FieldOffset(20)]
        public int z2;

        [FieldOffset(24)]
        public int delX;

        [FieldOffset(28)]
        public int delY;

        [FieldOffset(32)]
        public int delZ;

        [FieldOffset(36)]
        public int length;

        [FieldOffset(40)]
        public int length3d;

        [FieldOffset(0)]
        public PointInfo p1;

        [FieldOffset(12)]
        public PointInfo p2;

        /// <summary>
        /// The b-suffixed fields share offsets 24 to 40 with delX, delY, delZ, length and length3d,
        /// so each pair is one storage slot under two names. Nothing here computes them, so they
        /// hold whatever the writer stored.
        /// </summary>
        [FieldOffset(24)]
        public int delXb;

        [FieldOffset(28)]
        public int delYb;

        [FieldOffset(32)]
        public int delZb;

        [FieldOffset(36)]
        public int lengthb;

        [FieldOffset(40)]
        public int length3db;
    }

    /// <summary>
    /// This is the same overlay as LineInfo but with 8-byte doubles, so every offset doubles. p2
    /// starts at 24 over x2, y2 and z2, and the struct spans 88 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LineInfoF {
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

        [FieldOffset(0)]
        public PointInfoF p1;

        [FieldOffset(24)]
        public PointInfoF p2;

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
    }
    public struct LinkedList {
        public ListNode mFirstListItem;
        public ListNode mLastListItem;
    }
}
