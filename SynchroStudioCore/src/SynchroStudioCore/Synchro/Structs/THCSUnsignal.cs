/*
 * Flat, packed record for native interop. It holds int flags, fixed arrays sized in multiples of 3
 * and 4, nested Ped, flow and misc blocks, then rates and volumes. Allocate every array at its
 * declared SizeConst before marshalling so the offsets match.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    //-----------------------------------------------------------------------------
    //	CNetwork::hcsUnsignalized ->  CUnsignal->GetIntersectionData()
    //-----------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUnsignal
    {
        /// <summary>
        /// The b-prefixed members are four-byte ints, so these eighteen fill bytes 0 to 71.
        /// </summary>
        public int bEWFlag; // bEW;
        public int bNSFlag; // bNS;
        public int bWBSignal;
        public int bNBFlareRt;
        public int bEBSignal;
        public int bSBFlareRt;
        public int bChanneledRight1;
        public int bNoMedian;
        public int bPedActive1;
        public int bChanneledRight2;
        public int bRaised;
        public int bPedActive2;
        public int bChanneledRight3;
        public int bTWLTL;
        public int bPedActive3;
        public int bChanneledRight4;
        public int bUnused2;
        public int bPedActive4;

        /// <summary>
        /// Twelve ints starting at byte 72.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3 * 4)]
        public int[] bLGActive;

        /// <summary>
        /// 3 * 4 * 3 = 36 ints, 144 bytes, starting at byte 120.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3 * 4 * 3)]
        public int[] bLaneUse;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] // maximum is 4 since assumes 4 approches
        public THCSUPed[] PedData;

        public double StudyInterval;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3 * 4)]
        public THCSUFlow[] FlowData;

        /// <summary>
        /// Starts at byte 688. Under the default ANSI char set these four chars take four bytes, so
        /// miscDataEB begins at byte 692.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] // align phase data on four bytes
        public char[] Unused3; 

        public THCSUMisc miscDataEB;
        public THCSUMisc miscDataWB; // second set for two way stop controlled

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] // assume maximum is 4 approaches
        public int[] PedRate;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3 * 4)]  // assume no graph lanes
        public int[] Volume;
    };
}
