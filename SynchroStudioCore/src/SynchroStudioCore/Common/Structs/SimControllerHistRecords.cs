using System;
using System.Runtime.InteropServices;
using SimHistoryUnit;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Structs
{
    // The signal controllers' history records (used by TActuatedController.Write/ReadControllerHistoryRecord,
    // TActuatedCI, TVirtualController, SimMainHelper and SimConstants.SIM_HIST_RECORD_SIZES). Packed as the
    // vehicle records beside them in the history file.

    //***************************************************************
    //    struct TPretimedHist: a pretimed node's record (the pretimed controller keeps no state to write)
    //***************************************************************
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TPretimedHist
    {
        /// <summary>
        /// The tag takes one byte (U1), so this record is 3 bytes: the tag, then the node.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mPretimedHistTag;
        public Int16 node;
    };

    //***************************************************************
    //    struct TActuatedHist: an actuated controller's state in one slice
    //***************************************************************
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TActuatedHist
    {
        /// <summary>
        /// Pack = 1 and a one-byte tag put node at offset 1 and cycleClock10 at offset 3. Any
        /// change to field order or size shifts every field after it.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mActuatedHistTag;
        public Int16 node;
        public Int16 cycleClock10;
        public Int32 cycle;
        // per ring (4)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] ActivePhase;
        /// <summary>
        /// Each per-ring array needs exactly 4 elements to marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public SByte[] NextPhase;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public TMarshalDynamicPhase[] dynPhases;
        public Byte BarrCurrent;
        public SByte BarrNext;
        // bit (p - 1) for phase p
        public Int32 calls;
        /// <summary>
        /// Uses the same bit rule as calls. Phase 3 sets bit 2 (value 4), and 32 bits cover phases
        /// 1 to 32.
        /// </summary>
        public Int32 pedCalls;
        public Int32 skipLag;
        // per phase (32)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int16[] maxSplits;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int16[] forceOffs;
        /// <summary>
        /// U1 writes one byte per Char, so recall takes 32 bytes rather than 64.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.U1)]
        public Char[] recall;
        /// <summary>
        /// Each flag is stored as one byte rather than a 4-byte BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Boolean bCoord;
        [MarshalAs(UnmanagedType.U1)]
        public Boolean bTrans;
        [MarshalAs(UnmanagedType.U1)]
        public Boolean bShort;
        public Int32 reserviceLeading;
    };

    //***************************************************************
    //    struct TActuatedCIHist: a controller-interface (or virtual) controller's channels in one slice
    //***************************************************************
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TActuatedCIHist
    {
        /// <summary>
        /// Packed size is 1 + 2 + 32 + 32 × 2 + 8 + 32 = 139 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mActuatedCIHistTag;
        public Int16 node;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] mPhasesState;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int16[] clks;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public Byte[] PedCalls;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] PhaseCalls;
    };
}
