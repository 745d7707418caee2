/*
 * Declares fixed-layout value types that mirror binary records: history entries for pedestrians,
 * vehicles, toll nodes and unsignalized nodes, drawing primitives (arcs, Bézier curves, lines,
 * polylines, text, images), a serialization header, and actuated-controller data. Most carry Pack
 * = 1, so fields sit back to back with no padding and the marshaled size is the plain sum of field
 * sizes. Each history record starts with a one-byte SIM_HistoryRecordType tag, marshaled as U1,
 * ahead of its payload. No methods appear here.
 */
using GrapHelpUnit;
using linecalc6;
using System;
using System.Runtime.InteropServices;
using SynchroStudio.Models.V12.Core;

namespace SimCommonRecords
{
    /// <summary>
    /// Packed size is 16 bytes: 1-byte tag, 2-byte node, 1-byte link and six 2-byte positions.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SIM_PedestrianRecord
    {
        [MarshalAs(UnmanagedType.U1)] public SIM_HistoryRecordType mLinkPedNodeTag;

        public short node;
        public byte link;

        /// <summary>
        /// ByValArray embeds exactly six 2-byte elements inside the record instead of a pointer, so
        /// SizeConst fixes the array length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I2, SizeConst = 6)]
        public UInt16[] pedPosns;
    };

    /// <summary>
    /// With no StructLayout attribute the default sequential layout applies; the three 64-byte
    /// arrays sit inline after the six ints, 24 + 192 = 216 bytes.
    /// </summary>
    public struct TActuatedCIData
    {
        public int port;
        public int id;
        public int typ;
        public int map;
        public int active;
        public int thread_Active;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] mChannelsState;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] phaseCall;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] pedCall;
    };

    /// <summary>
    /// The three PointInfo values follow the four ints; their size comes from PointInfo's own
    /// layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TArcData
    {
        public int layer;
        public int clr;
        public int wid;
        public int rad;
        public PointInfo ptCent;
        public PointInfo pt1;
        public PointInfo pt2;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TBezData
    {
        public int layer;
        public int clr;
        public int wid;

        /// <summary>
        /// Four PointInfo values are embedded inline; a Bézier segment with four points is cubic.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public linecalc6.PointInfo[] a_pts;
    };

    /// <summary>
    /// mCIConfigRecords has no MarshalAs attribute, so its length is whatever array is assigned,
    /// unlike the fixed-size arrays in the packed records.
    /// </summary>
    public struct TCICOnfig
    {
        public bool mIsCIActive;
        public bool mIsRealTime;
        public TCIConfigRecord[] mCIConfigRecords;
    };

    public struct TCIConfigRecord
    {
        public int mCINodeId;
        public int mCIType;
        public int mCIMap;
    };

    /// <summary>
    /// Packed to 4 bytes, two 16-bit fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TImageData
    {
        public Int16 objectType;
        public Int16 size;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLineData
    {
        public int layer;
        public int clr;
        public int wid;

        /// <summary>
        /// Two PointInfo values, the endpoints, are embedded inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public linecalc6.PointInfo[] a_pts;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TPolyData
    {
        public int layer;
        public int clr;
        public int wid;
        public int numPts;
        /// <summary>
        /// U1 marshals the bool as one byte instead of the default four-byte BOOL, so the packed
        /// record is 4 × 4 + 1 = 17 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public bool bClosed;
    };

    /// <summary>
    /// Packed header of 5 bytes: a one-byte object type, then two 16-bit lengths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSerializeInfo
    {
        [MarshalAs(UnmanagedType.U1)] public eObjType mObjectType;
        public Int16 length;
        public Int16 strLength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTextData
    {
        public int layer;
        public int clr;
        public int Sty;
        public int ht;
        public int ang;
        public int align;
        public int backColor;
        public PointInfo pt;
    };

    /// <summary>
    /// Packed size is 1 + 2 + 1 + 1 + 2 + 8 + 8 + 4 + 4 = 31 bytes; the doubles land on unaligned
    /// offsets because Pack = 1 removes padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTollVehicleNode
    {
        [MarshalAs(UnmanagedType.U1)] public SIM_HistoryRecordType mTollVehicleNodeTag;

        public short node;
        public byte link;
        public byte lane;
        public short vehID;
        public double vehDist;
        public double speedCurrent;
        public int delayCurrent;
        public int timeStopped;
    };

    /// <summary>
    /// Packed to 4 bytes; the same-named struct in SimHistoryUnit uses Pack = 2 and so marshals to
    /// a different size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TUnsigHist
    {
        [MarshalAs(UnmanagedType.U1)] public SIM_HistoryRecordType mUnsigHistTag;

        public short node;
        public byte mUnsigHistCurApproachToApprove;
    };

    /// <summary>
    /// Packed size is 1 + 2 + 4 + 2 + 2 + 1 + 1 + 1 = 14 bytes plus the 10-byte dest array, 24 in
    /// all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleBeginLink
    {
        [MarshalAs(UnmanagedType.U1)] public SIM_HistoryRecordType mVehicleBeginLinkTag;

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

    /// <summary>
    /// Packed size is 1 + 2 + 8 + 8 + 8 + 1 + 1 + 4 + 1 + 8 + 4 = 46 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehiclePositionNode
    {
        [MarshalAs(UnmanagedType.U1)] public SIM_HistoryRecordType mVehiclePositionNodeTag;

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
    };

    /// <summary>
    /// Three bytes, the tag plus a 16-bit vehicle id; TVehicleStartNode below has the identical
    /// layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleRemove
    {
        [MarshalAs(UnmanagedType.U1)] public SIM_HistoryRecordType mVehicleRemoveTag;

        public short vehID;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleStartNode
    {
        [MarshalAs(UnmanagedType.U1)] public SIM_HistoryRecordType mVehicleStartNodeTag;

        public short vehID;
    };
}
