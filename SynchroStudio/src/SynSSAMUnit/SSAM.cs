/*
 * Declares records for a trajectory stream (format, dimensions, time step and per-vehicle state),
 * each opening with a one-byte record type.
 */
namespace SynSSAMUnit
{
    public struct SSAM_DimensionsRecord
    {
        public byte mRecordType;
        public byte mUnits;
        public float mScale;
        public int mMinX;
        public int mMinY;
        public int mMaxX;
        public int mMaxY;
    }

    public struct SSAM_FormatRecord
    {
        public byte mRecordType;
        public byte mEndian;
        public float mVersion;
    }
    /// <summary>
    /// There is no Pack setting, so marshaling aligns the float after the byte; Marshal.SizeOf
    /// therefore gives 8 bytes, not 5.
    /// </summary>
    public struct SSAM_TimeStepRecord
    {
        public byte mRecordType;
        public float mTimeStep;
    }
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
