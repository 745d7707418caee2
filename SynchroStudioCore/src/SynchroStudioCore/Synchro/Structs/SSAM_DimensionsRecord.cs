/*
 * Packed record with no padding. The type and units bytes come first, then a float scale and four
 * int bounds, 22 bytes in total.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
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
}
