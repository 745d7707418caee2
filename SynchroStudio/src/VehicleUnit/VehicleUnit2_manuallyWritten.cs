/*
 * Defines value types for a simulated vehicle: tuning parameters per driver type, a vehicle's
 * run-time status, a set of bit flags, and a byte-packed record laid out for unmanaged marshaling.
 * TVehStat types its flags as eVehFlags, while TVehicle3D keeps them as a plain int.
 */
using System;
using System.Runtime.InteropServices;

namespace VehicleUnit
{
    /// <summary>
    /// SIM_VEH_NONE is 0, so a default-initialized value means no neighbor.
    /// </summary>
    public enum SIM_NeighborVehType
    {
        SIM_VEH_NONE,
        SIM_VEH_AHEAD,
        SIM_VEH_RIGHT,
        SIM_VEH_LEFT
    }


    public struct TDriverTypeInfo
    {
        public int AvgLaneChangeTime;
        public int begMark;
        public int endMark;
        public int gapFactor;
        public int greenReact10;
        public int headway0;
        public int headway20;
        public int headway50;
        public int headway80;
        public int LaneChangeVariance;
        public int mandFactor;
        public int mQueueDiffForDesiredLaneChange;
        public int mQueueDiffForMandatLaneChange;
        public int PositFactor;
        public int speedFactor100;
        public double yellowDecel;
        public int yellowReact10;
        public double yieldDecel;
    }

    /// <summary>
    /// Both array fields are references, so copying a TVehStat shares the same bApproved and
    /// turns_array arrays instead of duplicating them.
    /// </summary>
    public struct TVehStat
    {
        public bool[] bApproved;
        public double dist;
        public int driverType;
        public int lane;
        public int mDestLane;
        public double mVehAccel;
        public eVehFlags mVehFlags;
        public double mVehSpeed;
        public int node;
        public int payment;
        public GrapHelpUnit.DirectionEnum[] turns_array;
        public int upNode;
        public int vehType;
    }

    /// <summary>
    /// Each member is a distinct power of two, so members combine with | and are tested with &amp;;
    /// for example, VF_LEFT_SIG | VF_LN_QUEUE is 2049.
    /// </summary>
    [Flags]
    public enum eVehFlags
    {
        VF_LEFT_SIG = 1,
        VF_RIGHT_SIG = 2,
        VF_WAIT_SNEAK = 4,

        VF_APPROVED_0 = 8,
        VF_APPROVED_1 = 16,
        VF_APPROVED_2 = 32,
        VF_APPROVED_3 = 64,

        VF_COND_APPROVED_0 = 128,
        VF_COND_APPROVED_1 = 256,
        VF_COND_APPROVED_2 = 512,
        VF_COND_APPROVED_3 = 1024,

        VF_LN_QUEUE = 2048,

        VF_MERGE_LEFT = 4096,
        VF_MERGE_RIGHT = 8192,
        VF_LC_MAND = 16384,
        VF_LC_ANTIC = 32768,

        VF_LANE_CALCED = 65536,

        VF_BREAK = 131072,

        /// <summary>
        /// The suffix is the bit position counted from one: VF_19 is 262144, which is 2 to the
        /// 18th, the nineteenth bit.
        /// </summary>
        VF_19 = 262144,
        VF_20 = 524288,
        VF_21 = 1048576,
        VF_22 = 2097152,
        VF_23 = 4194304,
        VF_24 = 8388608,
        VF_25 = 16777216
    }

    /// <summary>
    /// Pack = 1 removes padding, so the fields sit back to back in declared order: flags starts at
    /// offset 23, and the scalar fields fill 31 bytes before the arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicle3D
    {
        public short mVehicle3DTag;
        public short size;
        public short id;
        public byte vehType;
        public byte driverType;
        public byte payment;
        public short node;
        public short upNode;
        public short speed3d;
        public short accel10;
        public short width;
        public short length;
        public byte lane;
        public byte destLane;
        public int flags;
        public int color;
        /// <summary>
        /// With SizeConst 2, the two PointInfoF values are marshaled inline in the record rather
        /// than through a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]public LineCalcFloatUnit.PointInfoF[] mVehFrontRearAxles;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]public LineCalcFloatUnit.PointInfoF[] mPrevFrontRearAxles;
    }
}
