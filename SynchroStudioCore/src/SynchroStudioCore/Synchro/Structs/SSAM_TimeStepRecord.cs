/*
 * Packed five-byte record: a type byte followed directly by a float time step.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SSAM_TimeStepRecord
    {
        public byte mRecordType;
        public float mTimeStep;
    }
}
