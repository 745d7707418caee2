/*
 * Shared types for intersection drawing and simulation. They include node change categories, lane
 * movement and turn enumerations, signal, controller and detector kinds, record tags for
 * simulation history, and plain structs for detector settings, time plan input and map regions.
 * Only BingRegion is laid out for interop, with sequential packing and fixed-size marshaling.
 * Several enums declare a byte backing type. DetectInfo and TimePlanInput hold arrays by
 * reference, so copies of either struct share the array contents.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using AdditionalClasses;
using Microsoft.Data.Sqlite; 
using System.Collections.Concurrent;

namespace GrapHelpUnit
{
    /// <summary>
    /// Values are consecutive numbers from 0 to 16, not powers of two. Because dirVol is 0,
    /// HasFlag(dirVol) is true for any value.
    /// </summary>
    [System.Flags]
    public enum ChangeEnumsSetEnum
    {
        dirVol = 0,
        dirLane = 1,
        dirTiming = 2,
        dirAct = 3,
        dirPhase = 4,
        dirSetPhases = 5,
        dirExtFlow = 6,
        dirSetSplits = 7,
        dirStartsCycle = 8,
        dirTrivial = 9,
        dirNewInt = 10,
        dirLoad = 11,
        dirUnsig = 12,
        dirMapView = 13,
        dirSetLGs = 14,
        DIR_READ_UTDF_PHASE = 15,
        NODE_CHANGE_PED = 16
    }

    /// <summary>
    /// Backed by byte. An unchecked cast of an int above 255 wraps: for example, 266 becomes 10,
    /// which is LN_NA.
    /// </summary>
    public enum DirectionEnum : byte
    {

        LN_NONE = 0,
        LN_U_TURN = 1,
        LN_LEFT_TURN_2 = 2,
        LN_LEFT_TURN = 3,
        LN_THRU = 4,
        LN_RIGHT_TURN = 5,
        LN_RIGHT_TURN_2 = 6,
        LN_MID = 7,
        LN_EXIT = 8,
        LN_SINK = 9,
        LN_NA = 10,
    }

    public enum SIM_ActuatedPercentile
    {
        SIM_0_TH_PERCENTILE = 0,
        SIM_10_TH_PERCENTILE = 1,
        SIM_30_TH_PERCENTILE = 2,
        SIM_50_TH_PERCENTILE = 3,
        SIM_70_TH_PERCENTILE = 4,
        SIM_90_TH_PERCENTILE = 5,
        SIM_100_TH_PERCENTILE = 6,
    }

    public enum SIM_ChangeLaneDistanceType
    {
        CHANGE_LANE_MAND_DIST = 0,
        CHANGE_LANE_TRY_DIST = 1,
        CHANGE_LANE_MAND_DIST_2 = 2,
        CHANGE_LANE_TRY_DIST_2 = 3,
    }

    public enum SIM_CourseTypeEnum
    {

        SELF_COURSE = 0,

        HARD_LEFT_COURSE = 1,

        LEFT_COURSE = 2,

        SOFT_LEFT_COURSE = 3,

        THRU_COURSE = 4,

        SOFT_RIGHT_COURSE = 5,

        RIGHT_COURSE = 6,

        HARD_RIGHT_COURSE = 7,
    }

    /// <summary>
    /// Backed by byte, with members 0 to 11 only. Casting any other byte succeeds without error but
    /// matches no member, so a switch over this type needs a default case.
    /// </summary>
    public enum SIM_HistoryRecordType : byte
    {

        SIM_UNDEFINED_RECORD = 0,

        SIM_VEH_START_RECORD = 1,

        SIM_VEH_POSITION_RECORD = 2,

        SIM_VEH_LINK_RECORD = 3,

        SIM_VEH_REMOVE_RECORD = 4,

        SIM_END_SLICE_RECORD = 5,

        SIM_PRETIMED_NODE_RECORD = 6,

        SIM_ACTUATED_NODE_RECORD = 7,

        SIM_UNSIG_NODE_RECORD = 8,

        SIM_PED_LINK_RECORD = 9,

        SIM_CI_CONTROLLER_RECORD = 10,

        SIM_TOLL_PLAZA_RECORD = 11,
    }

    public enum SIM_LeftRightTypeEnum
    {

        SIM_LEFT = 0,

        SIM_RIGHT = 1,
    }

    public enum SIM_MainStreetOrientationEnum
    {

        MAIN_NORTH_SOUTH = 0,

        MAIN_EAST_WEST = 1,
    }

    public enum SIM_MovementEnum
    {

        SIM_LEFT_MOVEMENT = 0,

        SIM_THRU_MOVEMENT = 1,

        SIM_RIGHT_MOVEMENT = 2,
    }

    public struct SIM_Overridable
    {
        public int mDataAndFlag;
    }

    public enum SIM_PaintingPrinting
    {

        SIM_PAINTING = 0,

        SIM_PRINTING = 1,
    }

    public enum SIM_PedestrianDirection
    {

        SIM_LEFT_TO_RIGHT = 0,

        SIM_RIGHT_TO_LEFT = 1,
    }

    public enum SIM_PedestrianType
    {

        SIM_FIRST_PED = 0,

        SIM_LAST_PED = 1,

        SIM_READY_PED = 2,
    }

    public enum SIM_PedHoldEnum
    {

        PED_PHASE = 0,

        HOLD_PHASE = 1,
    }

    /// <summary>
    /// A zero-filled byte reads as INDICATION_GREEN, because green is the zero member and
    /// INDICATION_NA is 4.
    /// </summary>
    public enum SIM_SignalIndicationEnum : byte
    {

        INDICATION_GREEN = 0,

        INDICATION_YELLOW = 1,

        INDICATION_RED = 2,

        INDICATION_BLANK_RED = 3,

        INDICATION_NA = 4,
    }

    public enum SIM_StorageType
    {

        STORAGE_NONE = 0,

        STORAGE_LEFT = 1,

        STORAGE_THRU = 2,

        STORAGE_RIGHT = 3,
    }

    /// <summary>
    /// NONE_CONTROLLER_TYPE is 7, not 0. As a result, default(ControlTypeEnum) and any zero-filled
    /// byte read as PRETIMED_CONTROLLER_TYPE rather than none.
    /// </summary>
    public enum ControlTypeEnum : byte
    {

        PRETIMED_CONTROLLER_TYPE = 0,

        ACTUATED_CONTROLLER_TYPE = 1,

        SEMI_CONTROLLER_TYPE = 2,

        ACT_COORDINATED_CONTROLLER_TYPE = 3,

        UNSIGNALLED_CONTROLLER_TYPE = 4,

        CIRCLE_CONTROLLER_TYPE = 5,

        MULTIPLE_CONTROLLER_TYPE = 6,

        NONE_CONTROLLER_TYPE = 7,

        BEND_CONTROLLER_TYPE = 8,

        NTCIP_CONTROLLER_TYPE = 9,
    }

    /// <summary>
    /// Members are consecutive values from 0 to 8 rather than single bits. DetectInfo holds them in
    /// a SetOf&lt;sDetcTypeEnum&gt; rather than in a bare enum field.
    /// </summary>
    [System.Flags]
    public enum sDetcTypeEnum
    {

        dtCall = 0,

        dtExtend = 1,

        dtQueue = 2,

        dtVolume = 3,

        dtOccupancy = 4,

        dtYellowLock = 5,

        dtRedLock = 6,

        dtPassage = 7,

        dtAddedInitial = 8,
    }

    /// <summary>
    /// Copying a DetectInfo copies only the channels reference, so both copies read and change the
    /// same bytes. In a default instance, channels is null.
    /// </summary>
    public struct DetectInfo
    {
        public short mDetectorPosition;

        public short mDetectorSize;

        public byte[] channels;

        public SetOf<sDetcTypeEnum> mDetectorType;

        public short mDetectorExtendTicks;


        public short Delay;

        public short queue;
    }

    public enum SIM_TurnTypeEnum
    {

        SPLIT_TURN_TYPE = 0,

        PERM_TURN_TYPE = 1,

        PROT_TURN_TYPE = 2,

        PERM_PROT_TURN_TYPE = 3,

        D_PERM_TURN_TYPE = 4,

        D_PERM_PROT_TURN_TYPE = 5,

        PROHIB_TURN_TYPE = 6,

        CUSTOM_TURN_TYPE = 7,

        R_PERM_TURN_TYPE = 8,

        R_PROT_TURN_TYPE = 9,

        R_PERM_OVER_TURN_TYPE = 10,

        R_PROT_OVER_TURN_TYPE = 11,

        R_OVER_TURN_TYPE = 12,

        R_FREE_TURN_TYPE = 13,

        R_PROHIB_TURN_TYPE = 14,

        R_CUSTOM_TURN_TYPE = 15,

        L_FLASH_YELLOW_ARROW_TURN_TYPE = 16,

        R_FLASH_YELLOW_ARROW_TURN_TYPE = 17,
    }

    public enum SIM_ProtPermPhaseType
    {

        SIM_PROTECTED = 0,

        SIM_PERMITTED = 1,
    }

    /// <summary>
    /// Marshaled as one binary block in declaration order: Name, the two SIM_LatLon points,
    /// zoom_level, then the two one-byte flags. Reordering or retyping any field changes the byte
    /// layout.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BingRegion
    {
        // Pack must be set explicitely becaused bool is 1 byte some aligment goes on

        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string Name;

        /// <summary>
        /// MapPt1 follows the inline 21-character Name buffer. ByValTStr keeps room for a
        /// terminator inside SizeConst, so at most 20 characters of Name survive marshaling.
        /// </summary>
        public linecalc6.SIM_LatLon MapPt1;

        public linecalc6.SIM_LatLon MapPt2;


        public short zoom_level;

        /// <summary>
        /// I1 marshals this bool as one byte. Without it, the marshaler uses a four-byte BOOL for
        /// each flag, and the block grows by six bytes.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.I1)]
        public bool Hidden;

        [MarshalAsAttribute(UnmanagedType.I1)]
        public bool Used;
    }

    public enum eBackgroundMapType
    {
        bmtLive = 0,

        bmtOffline = 1,

        bmtNone = 2,
    }

    public enum eDataDir
    {
        dNB = 0,

        dSB = 1,

        dEB = 2,

        dWB = 3,

        dD1 = 4,

        dD2 = 5,
    }

    public enum eLaneDirs
    {
        ldL = 0,

        ldT = 1,

        ldR = 2,

        ldLT = 3,

        ldTR = 4,

        ldLTR = 5,

        ldLS = 6,

        ldTS = 7,

        ldRS = 8,

        ldLR = 9,

        ldLL = 10,

        ldRR = 11,

        ldU = 12,

        ldLLR = 13,

        ldRRU = 14,

        ldRU = 15,

        ld6 = 16,

        ld7 = 17,

        ld8 = 18,
    }
		
	/// <summary>
	/// Matches eLaneDirs by name and value only for ldL through ldRU (0 to 15). After that the
	/// numbers diverge: a numeric cast maps eLaneDirs.ld6 (16) to eLaneDirsSVG.ld3, whereas a
	/// conversion by name gives ld6 (19).
	/// </summary>
	public enum eLaneDirsSVG
    {
        ldL = 0,			   

        ldT = 1,				

        ldR = 2,				

        ldLT = 3,				

        ldTR = 4,				

        ldLTR = 5,			

        ldLS = 6,				

        ldTS = 7,				

        ldRS = 8,				

        ldLR = 9,				

        ldLL = 10,			

        ldRR = 11,			

        ldU = 12,				

        ldLLR = 13,			

        ldRRU = 14,			

        ldRU = 15,			

        ld3 = 16,			

        ld4 = 17,			

        ld5 = 18,			

        ld6 = 19,			

        ld7 = 20,			

        ld8 = 21,				

        ldL2 = 22,			

        ldR2 = 23,			
    }

    public enum eRefPos : byte
    {
        // attributes determined wrt a ref
        refGreen = 0,

        refYellow = 1,

        refRed = 2,

        // references part

        refFirstGreen = 3,

        ref170 = 4,
    }

    /// <summary>
    /// leads, splits and refPhases are arrays held by reference and start null. Nothing here ties
    /// their lengths to each other, and copying the struct shares the same arrays.
    /// </summary>
    public struct TimePlanInput
    {
        public int cycle;

        public bool[] leads;

        public int[] splits;

        public int offset;

        public int[] refPhases;

        public eRefPos refTo;

        public int clearance;
    }

    [System.Flags]
    public enum sVolAdjustsEnum
    {
        // what adjustments where made to the volumes, growth, phf, both or nothing
        VOL_ADJ_GROWTH = 0,

        VOL_ADJ_PHF = 1,
    }

    /// <summary>
    /// Because moByID is 0, HasFlag(moByID) is true for every value. The remaining members run from
    /// 1 to 5 as consecutive numbers.
    /// </summary>
    [System.Flags]
    public enum sMergeOptionsEnum
    {
        moByID = 0,

        moLane = 1,

        moVolume = 2,

        moTiming = 3,

        moScenario = 4,

        moTemplate = 5,
    }
}
