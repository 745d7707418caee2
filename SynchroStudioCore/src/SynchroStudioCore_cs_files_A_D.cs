/*
 * Defines fixed-layout record structs and enumerations. Most structs in the Structs namespace use
 * Pack = 1, so marshalling writes their fields back to back with no padding. The sizes given below
 * are these marshalled sizes, which a binary stream with this layout must match. Each history
 * record starts with a one-byte SIM_HistoryRecordType tag field. Enum values are either explicit
 * bit masks or ordinals counted from 0 in declaration order, including some Flags enums that have
 * no explicit values.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Structs {
    public struct TSelection {
        public int StartPos;
        public int EndPos;
    }

    /// <summary>
    /// Marshals to 5 bytes: mObjectType as one byte, then length and strLength as shorts at offsets
    /// 1 and 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSerializeInfo {
        [MarshalAs(UnmanagedType.U1)]
        public eObjType mObjectType;
        public short length;
        public short strLength;
    }

    /// <summary>
    /// Marshals to 6 bytes: nHeight followed by each bool as a single byte instead of the default
    /// 4-byte Win32 BOOL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TStyleData {
        public int nHeight;
        [MarshalAs(UnmanagedType.U1)]
        public bool bItal;
        [MarshalAs(UnmanagedType.U1)]
        public bool bBold;
    }

    /// <summary>
    /// Seven ints followed by a PointInfo make 28 + 12 = 40 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTextData {
        public int layer;
        public int clr;
        public int Sty;
        public int ht;
        public int ang;
        public int align;
        public int backColor;
        public PointInfo pt;
    }

    /// <summary>
    /// 1 + 2 + 1 + 1 + 2 + 8 + 8 + 4 + 4 = 31 bytes. With Pack = 1 the doubles sit at the unaligned
    /// offsets 7 and 15.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTollVehicleNode {
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mTollVehicleNodeTag;
        public short node;
        public byte link;
        public byte lane;
        public short vehID;
        public double vehDist;
        public double speedCurrent;
        public int delayCurrent;
        public int timeStopped;
    }

    /// <summary>
    /// The tag, the short node and one byte give 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TUnsigHist {
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mUnsigHistTag;
        public short node;
        public byte mUnsigHistCurApproachToApprove;
    }

    /// <summary>
    /// Marshals to 24 bytes, with payment at offset 13 and dest at offsets 14 to 23.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleBeginLink {
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mVehicleBeginLinkTag;
        public short vehID;
        public int createTime;
        public short vehType;
        public short nodeId;
        public byte linkId;
        public byte lastLinkId;
        public byte payment;
        /// <summary>
        /// dest is marshalled inline as exactly 10 bytes, so a managed array shorter than 10 makes
        /// marshalling throw; allocate it as new byte[10] first.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.U1)]
        public byte[] dest;
    }

    /// <summary>
    /// The record is 46 bytes, with dist at 3, laneChoice at 27, laneChangeTime at 34 and flags at
    /// 42. mHistCurveId and waitTime are signed bytes, limited to -128 to 127.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehiclePositionNode {
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mVehiclePositionNodeTag;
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

    /// <summary>
    /// These records carry only the tag and a vehicle id, 3 bytes each.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleRemove {
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mVehicleRemoveTag;
        public short vehID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TVehicleStartNode {
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType mVehicleStartNodeTag;
        public short vehID;
    }

    /// <summary>
    /// The record is 36 bytes: isStopped marshals as one byte at offset 3, so maxSpeed starts at 4
    /// and prevVehId ends the record at 34.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VehInitialStateRecord {
        [MarshalAs(UnmanagedType.U1)]
        public SIM_HistoryRecordType vehInitialStateRecordTag;
        public short vehicleId;
        [MarshalAs(UnmanagedType.U1)]
        public bool isStopped;
        public double maxSpeed;
        public int optionalLaneChangeTimer;
        public int prevNodeId;
        public int prevLinkId;
        public double prevVehSpeed;
        public short nextVehId;
        public short prevVehId;
    }

    /// <summary>
    /// Pack = 2, not 1, so each one-byte field (bActive, recall, bHit) is followed by a pad byte.
    /// maxGreen starts at 2, avgGreen at 12 and numGreens at 18, and the record is 42 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct tPhaseStatistics {
        [MarshalAs(UnmanagedType.U1)]
        public bool bActive;
        public int maxGreen;
        public int minGreen;
        [MarshalAs(UnmanagedType.U1)]
        public SIM_RecallTypeEnum recall;
        public int avgGreen;
        [MarshalAs(UnmanagedType.U1)]
        public bool bHit;
        public int numGreens;
        public int numMaxed;
        public int numMined;
        public int numPeded;
        public int numSkipped;
        public int totGreen;
    }

    public struct tRecordPhase {
        public bool bInRecord;
        public int stTime;
        public sActTermCodeEnum tc;
    }
}

namespace SynchroStudioCore.Common.SupportClasses {
    /// <summary>
    /// AWSC_ERROR_NONE is 0, so a zero-initialized result reads as no error.
    /// </summary>
    public enum AWSCRetCodes {
        AWSC_ERROR_NONE = 0,
        AWSC_NON_STANDARD_INTERSECTION = 1,
        AWSC_ERROR_NOT_COMPLIANT = 2,
        AWSC_ERROR_NEG_DEP_HEADWAY = 3,
        AWSC_ZERO_LANE_COUNT = 4
    }

    /// <summary>
    /// Packed to 2-byte boundaries, the struct is 58 bytes: Name takes 0 to 20, a pad byte follows,
    /// MapPt1 starts at 22, MapPt2 at 38, zoom_level at 54, and Hidden and Used take one byte each
    /// at 56 and 57.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BingRegion {
        /// <summary>
        /// Name is marshalled inline in 21 slots, the last used by the terminator, so at most 20
        /// characters survive and longer names are cut.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string Name;
        public LatLon MapPt1;
        public LatLon MapPt2;
        public short zoom_level;
        [MarshalAs(UnmanagedType.I1)]
        public bool Hidden;
        [MarshalAs(UnmanagedType.I1)]
        public bool Used;
    }


    /// <summary>
    /// The BF_ bits occupy 0x1 to 0x200, the bt bits 0x1000 to 0x8000 and the BDR bits 0x10000
    /// upward, so the three groups combine without collision. BF_RECT works out to 0x10 | 0x200 |
    /// 0x80 | 0x2 = 0x292.
    /// </summary>
    [Flags]
    public enum BorderType {
        BF_ADJUST = 0x1,
        BF_BOTTOM = 0x2,
        BF_DIAGONAL = 0x4,
        BF_FLAT = 0x8,
        BF_LEFT = 0x10,
        BF_MIDDLE = 0x20,
        BF_MONO = 0x40,
        BF_RIGHT = 0x80,
        BF_SOFT = 0x100,
        BF_TOP = 0x200,
        BF_BOTTOMLEFT = BF_BOTTOM | BF_LEFT,
        BF_BOTTOMRIGHT = BF_BOTTOM | BF_RIGHT,
        BF_RECT = (BF_LEFT | BF_TOP | BF_RIGHT | BF_BOTTOM),
        BF_TOPLEFT = BF_TOP | BF_LEFT,
        BF_TOPRIGHT = BF_TOP | BF_RIGHT,
        // The line style of the property sheet's plain sides (see EdgesType.eLeft...)
        btStyleSolid = 0x1000, btColorGray = 0x2000, btWidth1 = 0x4000, btNosideSize = 0x8000,
        // and the 3-D edge kinds when a caller gives them as border flags (DrawingHelper.DrawEdge refuses them)
        BDR_OUTER = 0x10000, BDR_INNER = 0x20000, BDR_RAISED = 0x40000, BDR_SUNKEN = 0x80000, BDR_RAISEDINNER = 0x100000
    }

    /// <summary>
    /// All is 15, Vertical is 3 and Horizontal is 12, so one AND tests a whole axis.
    /// </summary>
    [Flags]
    public enum CellMoveSelectionDirection {
        None = 0, Up = 1, Down = 2, Left = 4, Right = 8, Vertical = Up | Down, Horizontal = Left | Right, All = Up | Down | Left | Right
    }

    /// <summary>
    /// The members have no explicit values, so they number from 0 (dirVol) to 19
    /// (NODE_DATA_IS_CHANGED) in declaration order.
    /// </summary>
    [Flags]
    public enum ChangeEnumsSetEnum {
        dirVol,
        dirLane,
        dirTiming,
        dirSigning,
        dirAct,
        dirPhase,
        dirSetPhases,
        dirExtFlow,
        dirSetSplits,
        dirStartsCycle,
        dirTrivial,
        dirNewInt,
        dirLoad,
        dirUnsig,
        dirMapView,
        dirSetLGs,
        DIR_READ_UTDF_PHASE,
        NODE_CHANGE_PED,
        NODE_CHANGE_BICYCLE,
        NODE_DATA_IS_CHANGED
    }

    public enum CompressionType {
        MJpeg = 0, Mpeg4 = 1,
        Uncompressed = 2
    }

    /// <summary>
    /// Stored as one byte, with ordinals from 0 (PRETIMED_CONTROLLER_TYPE) to 9
    /// (NTCIP_CONTROLLER_TYPE); inserting a member renumbers the later ones.
    /// </summary>
    public enum ControlTypeEnum : byte {
        PRETIMED_CONTROLLER_TYPE,
        ACTUATED_CONTROLLER_TYPE,
        SEMI_CONTROLLER_TYPE,
        ACT_COORDINATED_CONTROLLER_TYPE,
        UNSIGNALLED_CONTROLLER_TYPE,
        CIRCLE_CONTROLLER_TYPE,
        MULTIPLE_CONTROLLER_TYPE,
        NONE_CONTROLLER_TYPE,
        BEND_CONTROLLER_TYPE,
        NTCIP_CONTROLLER_TYPE
    }

    /// <summary>
    /// The values are single bits, so Timings | Volumes | NetSettings | Geometry is 15.
    /// </summary>
    [Flags]
    public enum CopyScenarioDataOption {
        Timings = 1,
        Volumes = 2,
        NetSettings = 4,
        Geometry = 8,
        // The scenario manager's "no data chosen"
        None = 0
    }
    public enum DBFFieldType {
        FTString, FTInteger,
        FTDouble, FTInvalid
    }

    /// <summary>
    /// Ordinals run from 0 (dspropLOGCHANGES) to 27 (dspropANSICODEPAGE) in declaration order.
    /// </summary>
    public enum DSProps {
        dspropLOGCHANGES,
        dspropREADONLY,
        dspropNOOFCHANGES,
        dspropCONSTRAINTS_DISABLED,
        dspropDSISPARTIAL,
        dspropRECORDSINDS,
        dspropAUTOINC_DISABLED,
        dspropISDELTA,
        dspropDONTINCLMETADATA,
        dspropINCLBLOBSINDELTA,
        dspropGETSAVEPOINT,
        dspropCOMPRESSARRAYS,
        dspropMD_SEMANTICS,
        dspropFIELD_FULLNAME,
        dspropFIELDID_FORNAME,
        dspropFIELDID_FORPARENT,
        dspropCHANGEINDEX_VIEW,
        dspropGETUNIQUEINDEX,
        dspropREMOTE_UPDATEMODE,
        dspropXML_STREAMMODE,
        dspropDISABLEDELETES,
        dspropDISABLEINSERTS,
        dspropDISABLEEDITS,
        dspropDISABLESTRINGTRIM,
        dspropDATAHASCHANGED,
        dspropUTF8METADATA,
        dspropUTF8ERRORMSG,
        dspropANSICODEPAGE
    }

    public enum DelayInfoType {
        Initial, New, UpdateOverallBest, OptimizationsMinDelayScore
    }
    /// <summary>
    /// Stored as one byte: LN_NONE is 0, LN_LEFT_TURN 3, LN_THRU 4, LN_RIGHT_TURN 5 and LN_NA 10.
    /// </summary>
    public enum DirectionEnum : byte {
        LN_NONE, LN_U_TURN, LN_LEFT_TURN_2, LN_LEFT_TURN, LN_THRU, LN_RIGHT_TURN, LN_RIGHT_TURN_2, LN_MID, LN_EXIT, LN_SINK, LN_NA
    }

    /// <summary>
    /// The members have no explicit values, so they run from efRecalc 0 to efInUndo 5.
    /// </summary>
    [Flags]
    public enum EFlagsEnum {
        efRecalc,
        efForceOut,
        efNoRecalc,
        efNoUpdate,
        efNoFlows,
        efInUndo
    }

    public enum EUndoType {
        utChanging, utAdding, utDeleting
    }

    /// <summary>
    /// The composite edges are unions of inner and outer bits: EDGE_BUMP = 4 | 2 = 6, EDGE_ETCHED =
    /// 9, EDGE_RAISED = 5 and EDGE_SUNKEN = 10. BDR_RAISEDINNER here is 0x1, while BorderType's
    /// member of that name is 0x100000, so a cast between the two enums does not carry it over.
    /// </summary>
    [Flags]
    public enum EdgesType {
        BDR_RAISEDINNER = 0x1,
        BDR_SUNKENINNER = 0x2,
        BDR_RAISEDOUTER = 0x4,
        BDR_SUNKENOUTER = 0x8,
        EDGE_BUMP = BDR_RAISEDOUTER | BDR_SUNKENINNER,
        EDGE_ETCHED = BDR_RAISEDINNER | BDR_SUNKENOUTER,
        EDGE_RAISED = BDR_RAISEDOUTER | BDR_RAISEDINNER,
        EDGE_SUNKEN = BDR_SUNKENOUTER | BDR_SUNKENINNER,
        // The property sheet draws plain lines on these sides of a cell (DrawingHelper.DrawSides)
        eLeft = 0x100, eTop = 0x200, eRight = 0x400, eBottom = 0x800
    }

    public enum FileAccessMode {
        famRead = 0, famWrite = 1
    }
}
