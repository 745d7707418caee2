using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // The 3D history record of one vehicle (TVehicle.GetVehicle3DRecord): the program's copy of the old VehicleUnit
    // layer's packed record ('V' tag, size without the tag and size fields, front and rear axles now and one slice ago).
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
        /// Two points held inline each, front axle then rear; with Pack = 1 nothing pads the byte
        /// fields, so the field order and types fix the record's layout byte for byte.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public PointInfoF[] mVehFrontRearAxles;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public PointInfoF[] mPrevFrontRearAxles;
    }
}
