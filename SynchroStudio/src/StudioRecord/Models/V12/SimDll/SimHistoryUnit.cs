/*
 * Declares simulation history data: per-phase dynamic state with combinable bit flags, a history
 * file header, and vehicle and unsignalized-node records that begin with a one-byte
 * SIM_HistoryRecordType tag. StructLayout fixes each layout so marshaled byte offsets stay stable:
 * the header uses Pack = 4, the unsignalized record Pack = 2, and the vehicle records Pack = 1.
 * The vehicle records match the same-named types in SimCommonRecords field for field.
 */
using AdditionalClasses;
using GrapHelpUnit;
using System;
using System.Runtime.InteropServices;

namespace SimHistoryUnit
{
    /// <summary>
    /// Each member is a distinct bit, so states combine with |; for example dpPedCall | dpGapOut is
    /// 1 + 32 = 33, and a single state is tested with a mask or HasFlag.
    /// </summary>
    [Flags]
    public enum SIM_DynamicPhaseStateEnum
    {
        dpPedCall = 1 << 0,
        dpVehCall = 1 << 1,
        dpSkipLag = 1 << 2,
        dpDone = 1 << 3,
        dpDoingPed = 1 << 4,
        dpGapOut = 1 << 5,
        dpYield = 1 << 6,
        dpDelayCall = 1 << 7
    }

    /// <summary>
    /// No StructLayout is given, so the default sequential layout applies; mPhaseState can hold any
    /// combination of the flags above.
    /// </summary>
    public struct TDynamicPhase
    {
        public SIM_DynamicPhaseStateEnum mPhaseState;
        public short GapTimer10;
        public short mPhaseExtendTicks;
        public short mPhaseDelayTicks;
        public short nGreenTime10;
        public short nMaxTimer10;
        public short nPedTimer10;
        public SIM_SignalIndicationEnum mSignalIndication;
    }

    /// <summary>
    /// With Pack = 4 the fields fall at offsets 0, 4, 8 (long), 16, 20, 24, 32 and 40 for
    /// histState; AlignByte fills 41 to 43 so extents begins at offset 44.
    /// </summary>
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
        public byte histState;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] AlignByte;

        public TRect extents;

        /// <summary>
        /// I1 marshals the bool as a single byte instead of the four-byte default.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool metric;
    }

    /// <summary>
    /// Pack = 2 puts node at offset 2 after the one-byte tag and the final byte at 4, rounding the
    /// size up to 6 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TUnsigHist
    {
        [MarshalAs(UnmanagedType.U1)]
        public GrapHelpUnit.SIM_HistoryRecordType mUnsigHistTag;

        public short node;
        public byte mUnsigHistCurApproachToApprove;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleBeginLink
    {
        [MarshalAs(UnmanagedType.U1)]
        public GrapHelpUnit.SIM_HistoryRecordType mVehicleBeginLinkTag;

        public short vehID;
        public int createTime;
        public short vehType;
        public short nodeId;
        public byte linkId;
        public byte lastLinkId;
        public byte payment;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 10)]
        public byte[] dest;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehiclePositionNode
    {
        [MarshalAs(UnmanagedType.U1)]
        public GrapHelpUnit.SIM_HistoryRecordType mVehiclePositionNodeTag;

        public short vehID;
        public double dist;
        public double laneOffset;
        public double speed;
        public byte laneChoice;
        public sbyte mHistCurveId;
        public int greenReact;
        public sbyte waitTime;
        public double laneChangeTime;
        public int flags;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleRemove
    {
        [MarshalAs(UnmanagedType.U1)]
        public GrapHelpUnit.SIM_HistoryRecordType mVehicleRemoveTag;

        public short vehID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleStartNode
    {
        [MarshalAs(UnmanagedType.U1)]
        public GrapHelpUnit.SIM_HistoryRecordType mVehicleStartNodeTag;

        public short vehID;
    }
}
