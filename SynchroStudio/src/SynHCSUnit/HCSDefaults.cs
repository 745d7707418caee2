/*
 * Declares fixed-layout records for marshaling: inline text and shared-lane tables, all-way volume
 * and flow values, and per-movement flow, pedestrian and miscellaneous lane data. THCSUnsignal
 * nests arrays and copies of THCSUPed, THCSUFlow and THCSUMisc inside one flat block. Each
 * ByValArray field is marshaled inline at its SizeConst length, so the byte image has a fixed
 * size. Structs marked Pack = 1 carry no padding between fields.
 */
using System.Runtime.InteropServices;

namespace SynHCSUnit
{
    /// <summary>
    /// Holds three inline 31-element char arrays. Allocate each one at exactly 31 elements before
    /// marshaling, because the marshaler rejects a shorter embedded array.
    /// </summary>
    internal struct HCSSignalsExtra
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)] public char[] Intersec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)] public char[] ProjectNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)] public char[] CityState;
    }

    /// <summary>
    /// Holds two inline 12-element int arrays, each 48 bytes once marshaled.
    /// </summary>
    internal struct HCSSignalsShared
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] public int[] SharedLeft;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] public int[] SharedRight;
    }

    /// <summary>
    /// With Pack = 1, the three ints (12 bytes) are followed directly by the three doubles (24
    /// bytes), so the record is 36 bytes with no padding before PHF.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TAllWay
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public int[] volumes;
        public double PHF;
        public double FlowRate;
        public double PercentHV;
    }

    /// <summary>
    /// Three packed doubles make 24 bytes; THCSUnsignal.FlowData holds 12 of these, 288 bytes in
    /// all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUFlow
    {
        public double PHF;
        public double PropHV;
        public double FlowRate;
    }

    /// <summary>
    /// Seventeen packed ints make 68 bytes; THCSUnsignal embeds two copies, miscDataEB and
    /// miscDataWB.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUMisc
    {
        public int bLanes;
        public int SatRt;
        public int SatTh;
        public int SharedRt;
        public int SharedTh;
        public int FlaredStorage;
        public int cycle;
        public int speed;
        public int distance;
        public int PlatoonFlow;
        public int arrivalTypeL;
        public int greenL;
        public int SatFlowL;
        public int greenT;
        public int PlatoonFlowT;
        public int arrivalTypeT;
        public int SatFlowT;
    }

    /// <summary>
    /// Four packed doubles make 32 bytes; THCSUnsignal.PedData holds four of these.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUPed
    {
        public double Grade;
        public double PedLaneWidth;
        public double PedBlocked;
        public double PedSpeed;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUnsignal
    {
        /// <summary>
        /// These eighteen fields are ints rather than bools, so each takes four bytes, 72 bytes in
        /// all ahead of bLGActive.
        /// </summary>
        public int bEWFlag;
        public int bNSFlag;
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
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] public int[] bLGActive;
        /// <summary>
        /// SizeConst 4 * 3 * 3 evaluates to 36 elements stored flat; any multi-index meaning is up
        /// to the code that fills the array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 3 * 3)] public int[] bLaneUse;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 2)] public THCSUPed[] PedData;
        public double StudyInterval;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 3)] public THCSUFlow[] FlowData;
        /// <summary>
        /// These four inline chars sit between FlowData and miscDataEB. Their byte width depends on
        /// the marshaling character set, so the offsets of every later field depend on it too.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public char[] Unused3;
        public THCSUMisc miscDataEB;
        public THCSUMisc miscDataWB;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public int[] PedRate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 3)] public int[] Volume;
    }
}
