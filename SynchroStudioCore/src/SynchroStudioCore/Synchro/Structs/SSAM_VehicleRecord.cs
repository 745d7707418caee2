/*
 * Packed 42-byte vehicle record. It holds a type byte, int vehicle and link ids, a lane byte, then
 * eight floats for positions, size, speed and acceleration.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SSAM_VehicleRecord
    {
        public byte mRecordType;
        public int mVehicleID;
        public int mLinkID;
        public byte mLaneID;
        public float mFrontX;
        public float mFrontY;
        public float mRearX;
        public float mRearY;
        public float mLength;
        public float mWidth;
        public float mSpeed;
        public float mAccel;
    }
}
