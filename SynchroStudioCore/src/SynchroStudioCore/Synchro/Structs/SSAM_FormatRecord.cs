/*
 * Packed six-byte record: a record type byte, an endianness byte, then a float version with no
 * padding.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SSAM_FormatRecord
    {
        public byte mRecordType;
        public byte mEndian;
        public float mVersion;
    }
}
