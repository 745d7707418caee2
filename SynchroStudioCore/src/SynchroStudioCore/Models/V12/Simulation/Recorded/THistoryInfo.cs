using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Simulation.Recorded
{
    // The header of a SimTraffic history file (.hst, .s3d), followed by the slice offsets: THistoryManager reads and
    // writes it (the layout of the SimHistoryUnit unit's record).
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct THistoryInfo
    {
        public int netChkSum;
        public int STVersion;
        public long mHistoryBytesUsed;
        public int mHistInfoStartTime;
        public int slicesStored;
        public long StatOffset;
        public long LinkInfoOffset;
        /// <summary>
        /// histState plus the three AlignByte bytes fill one 4-byte slot, which keeps extents on a
        /// 4-byte boundary.
        /// </summary>
        public byte histState;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] AlignByte;

        public TRect extents;

        /// <summary>
        /// Marshalled as one byte, not as the four-byte Win32 BOOL that is the default.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool metric;
    }
}
