/*
 * Declares the shared enums, two small structs and one event delegate that the rest of the program
 * uses as field indexes, record tags, grid row numbers, signal states, report options and dialog
 * codes. None of these declarations hold logic; what they fix is numbering, so a value that is
 * stored, used as an index or cast from an int keeps its meaning only while each explicit number
 * stays where it is. Several enums follow arithmetic layouts, such as blocks of eight per
 * direction or X, Y and Z triples, so an index can be computed rather than named. The [Flags]
 * enums here number their members consecutively from 0, not as single bits.
 */
using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Column indexes 0 to 184 with no gaps. From faNBU at 6, the eight direction prefixes in the
    /// order NB, SB, EB, WB, NE, NW, SE, SW each get a block of eight slots in the suffix order U,
    /// L2, L, T, R, R2, PD, BS. A slot is therefore 6 + 8 × direction + suffix: for EB (direction
    /// 2) and T (suffix 3) that is 6 + 16 + 3 = 25, faEBT.
    /// </summary>
    public enum SIM_FieldEnum
    {
        faComment = 0,
        faDATE = 1,
        faTime = 2,
        faPlanID = 3,
        faRecordName = 4,
        faIntID = 5,
        faNBU = 6,
        faNBL2 = 7,
        faNBL = 8,
        faNBT = 9,
        faNBR = 10,
        faNBR2 = 11,
        faNBPD = 12,
        faNBBS = 13,
        faSBU = 14,
        faSBL2 = 15,
        faSBL = 16,
        faSBT = 17,
        faSBR = 18,
        faSBR2 = 19,
        faSBPD = 20,
        faSBBS = 21,
        faEBU = 22,
        faEBL2 = 23,
        faEBL = 24,
        faEBT = 25,
        faEBR = 26,
        faEBR2 = 27,
        faEBPD = 28,
        faEBBS = 29,
        faWBU = 30,
        faWBL2 = 31,
        faWBL = 32,
        faWBT = 33,
        faWBR = 34,
        faWBR2 = 35,
        faWBPD = 36,
        faWBBS = 37,
        faNEU = 38,
        faNEL2 = 39,
        faNEL = 40,
        faNET = 41,
        faNER = 42,
        faNER2 = 43,
        faNEPD = 44,
        faNEBS = 45,
        faNWU = 46,
        faNWL2 = 47,
        faNWL = 48,
        faNWT = 49,
        faNWR = 50,
        faNWR2 = 51,
        faNWPD = 52,
        faNWBS = 53,
        faSEU = 54,
        faSEL2 = 55,
        faSEL = 56,
        faSET = 57,
        faSER = 58,
        faSER2 = 59,
        faSEPD = 60,
        faSEBS = 61,
        faSWU = 62,
        faSWL2 = 63,
        faSWL = 64,
        faSWT = 65,
        faSWR = 66,
        faSWR2 = 67,
        faSWPD = 68,
        faSWBS = 69,
        /// <summary>
        /// faS1 to faS32 take 70 to 101, so faSn is 69 + n; faS32 is 69 + 32 = 101.
        /// </summary>
        faS1 = 70,
        faS2 = 71,
        faS3 = 72,
        faS4 = 73,
        faS5 = 74,
        faS6 = 75,
        faS7 = 76,
        faS8 = 77,
        faS9 = 78,
        faS10 = 79,
        faS11 = 80,
        faS12 = 81,
        faS13 = 82,
        faS14 = 83,
        faS15 = 84,
        faS16 = 85,
        faS17 = 86,
        faS18 = 87,
        faS19 = 88,
        faS20 = 89,
        faS21 = 90,
        faS22 = 91,
        faS23 = 92,
        faS24 = 93,
        faS25 = 94,
        faS26 = 95,
        faS27 = 96,
        faS28 = 97,
        faS29 = 98,
        faS30 = 99,
        faS31 = 100,
        faS32 = 101,
        faCL = 102,
        faOff = 103,
        faLd = 104,
        faREF = 105,
        faClr = 106,
        /// <summary>
        /// faDn is 106 + n, from faD1 at 107 to faD32 at 138. These follow the five single fields
        /// faCL to faClr at 102 to 106.
        /// </summary>
        faD1 = 107,
        faD2 = 108,
        faD3 = 109,
        faD4 = 110,
        faD5 = 111,
        faD6 = 112,
        faD7 = 113,
        faD8 = 114,
        faD9 = 115,
        faD10 = 116,
        faD11 = 117,
        faD12 = 118,
        faD13 = 119,
        faD14 = 120,
        faD15 = 121,
        faD16 = 122,
        faD17 = 123,
        faD18 = 124,
        faD19 = 125,
        faD20 = 126,
        faD21 = 127,
        faD22 = 128,
        faD23 = 129,
        faD24 = 130,
        faD25 = 131,
        faD26 = 132,
        faD27 = 133,
        faD28 = 134,
        faD29 = 135,
        faD30 = 136,
        faD31 = 137,
        faD32 = 138,
        faStart = 139,
        faEnd = 140,
        faDays = 141,
        faData0 = 142,
        faIntName = 143,
        faNodeType = 144,
        faX = 145,
        faY = 146,
        faZ = 147,
        faDescription = 148,
        faCBD = 149,
        /// <summary>
        /// Three more per-direction blocks of eight follow: Int at 150, Name at 158 and the bare
        /// prefixes at 166. Each uses the same N, S, E, W, NE, NW, SE, SW order, so for direction d
        /// the three indexes are 150 + d, 158 + d and 166 + d; for W (d = 3) that gives faWInt 153,
        /// faWName 161 and FAWB 169.
        /// </summary>
        faNInt = 150,
        faSInt = 151,
        faEInt = 152,
        faWInt = 153,
        faNEInt = 154,
        faNWInt = 155,
        faSEInt = 156,
        faSWInt = 157,
        faNName = 158,
        faSName = 159,
        faEName = 160,
        faWName = 161,
        faNEName = 162,
        faNWName = 163,
        faSEName = 164,
        faSWName = 165,
        faNB = 166,
        faSB = 167,
        /// <summary>
        /// FAEB and FAWB are upper case, unlike their neighbours, so a case-sensitive lookup by
        /// member name has to use them exactly as written.
        /// </summary>
        FAEB = 168,
        FAWB = 169,
        faNE = 170,
        faNW = 171,
        faSE = 172,
        faSW = 173,
        faInsideRadius = 174,
        faOutsideRadius = 175,
        faRoundaboutLanes = 176,
        faCircleSpeed = 177,
        faPedMovement = 178,
        faHoldMovement = 179,
        faNote = 180,
        faRunDate = 181,
        faRunTime = 182,
        faWeight = 183,
        /// <summary>
        /// faSneakersPerCycle is the highest value, 184, so an array indexed by this enum needs 185
        /// entries.
        /// </summary>
        faSneakersPerCycle = 184
    }

    /// <summary>
    /// Indexes 0 to 184 with no gaps. The first ten name single fields, then come five
    /// Position/Size pairs at 10 to 19, then X, Y, Z triples for numbered points.
    /// </summary>
    public enum SIM_FieldEnumPD
    {
        faRecID_PD = 0,
        faFileName_PD = 1,
        faRecordName_PD = 2,
        faIntID_PD = 3,
        faSrcNode_PD = 4,
        faDesNode_PD = 5,
        faApproach_PD = 6,
        faLane_PD = 7,
        faNodeType_PD = 8,
        faNumber_PD = 9,
        /// <summary>
        /// Position k is 8 + 2k and Size k is 9 + 2k; for k = 3 that gives faPosition3_PD 14 and
        /// faSize3_PD 15.
        /// </summary>
        faPosition1_PD = 10,
        faSize1_PD = 11,
        faPosition2_PD = 12,
        faSize2_PD = 13,
        faPosition3_PD = 14,
        faSize3_PD = 15,
        faPosition4_PD = 16,
        faSize4_PD = 17,
        faPosition5_PD = 18,
        faSize5_PD = 19,
        /// <summary>
        /// Point k starts at 20 + 3k with X, followed by Y at 21 + 3k and Z at 22 + 3k. Point 54
        /// gives 182, 183 and 184, so the triples cover 55 points, 0 to 54.
        /// </summary>
        faX0_PD = 20,
        faY0_PD = 21,
        faZ0_PD = 22,
        faX1_PD = 23,
        faY1_PD = 24,
        faZ1_PD = 25,
        faX2_PD = 26,
        faY2_PD = 27,
        faZ2_PD = 28,
        faX3_PD = 29,
        faY3_PD = 30,
        faZ3_PD = 31,
        faX4_PD = 32,
        faY4_PD = 33,
        faZ4_PD = 34,
        faX5_PD = 35,
        faY5_PD = 36,
        faZ5_PD = 37,
        faX6_PD = 38,
        faY6_PD = 39,
        faZ6_PD = 40,
        faX7_PD = 41,
        faY7_PD = 42,
        faZ7_PD = 43,
        faX8_PD = 44,
        faY8_PD = 45,
        faZ8_PD = 46,
        faX9_PD = 47,
        faY9_PD = 48,
        faZ9_PD = 49,
        faX10_PD = 50,
        faY10_PD = 51,
        faZ10_PD = 52,
        faX11_PD = 53,
        faY11_PD = 54,
        faZ11_PD = 55,
        faX12_PD = 56,
        faY12_PD = 57,
        faZ12_PD = 58,
        faX13_PD = 59,
        faY13_PD = 60,
        faZ13_PD = 61,
        faX14_PD = 62,
        faY14_PD = 63,
        faZ14_PD = 64,
        faX15_PD = 65,
        faY15_PD = 66,
        faZ15_PD = 67,
        faX16_PD = 68,
        faY16_PD = 69,
        faZ16_PD = 70,
        faX17_PD = 71,
        faY17_PD = 72,
        faZ17_PD = 73,
        faX18_PD = 74,
        faY18_PD = 75,
        faZ18_PD = 76,
        faX19_PD = 77,
        faY19_PD = 78,
        faZ19_PD = 79,
        faX20_PD = 80,
        faY20_PD = 81,
        faZ20_PD = 82,
        faX21_PD = 83,
        faY21_PD = 84,
        faZ21_PD = 85,
        faX22_PD = 86,
        faY22_PD = 87,
        faZ22_PD = 88,
        faX23_PD = 89,
        faY23_PD = 90,
        faZ23_PD = 91,
        faX24_PD = 92,
        faY24_PD = 93,
        faZ24_PD = 94,
        faX25_PD = 95,
        faY25_PD = 96,
        faZ25_PD = 97,
        faX26_PD = 98,
        faY26_PD = 99,
        faZ26_PD = 100,
        faX27_PD = 101,
        faY27_PD = 102,
        faZ27_PD = 103,
        faX28_PD = 104,
        faY28_PD = 105,
        faZ28_PD = 106,
        faX29_PD = 107,
        faY29_PD = 108,
        faZ29_PD = 109,
        faX30_PD = 110,
        faY30_PD = 111,
        faZ30_PD = 112,
        faX31_PD = 113,
        faY31_PD = 114,
        faZ31_PD = 115,
        faX32_PD = 116,
        faY32_PD = 117,
        faZ32_PD = 118,
        faX33_PD = 119,
        faY33_PD = 120,
        faZ33_PD = 121,
        faX34_PD = 122,
        faY34_PD = 123,
        faZ34_PD = 124,
        faX35_PD = 125,
        faY35_PD = 126,
        faZ35_PD = 127,
        faX36_PD = 128,
        faY36_PD = 129,
        faZ36_PD = 130,
        faX37_PD = 131,
        faY37_PD = 132,
        faZ37_PD = 133,
        faX38_PD = 134,
        faY38_PD = 135,
        faZ38_PD = 136,
        faX39_PD = 137,
        faY39_PD = 138,
        faZ39_PD = 139,
        faX40_PD = 140,
        faY40_PD = 141,
        faZ40_PD = 142,
        faX41_PD = 143,
        faY41_PD = 144,
        faZ41_PD = 145,
        faX42_PD = 146,
        faY42_PD = 147,
        faZ42_PD = 148,
        faX43_PD = 149,
        faY43_PD = 150,
        faZ43_PD = 151,
        faX44_PD = 152,
        faY44_PD = 153,
        faZ44_PD = 154,
        faX45_PD = 155,
        faY45_PD = 156,
        faZ45_PD = 157,
        faX46_PD = 158,
        faY46_PD = 159,
        faZ46_PD = 160,
        faX47_PD = 161,
        faY47_PD = 162,
        faZ47_PD = 163,
        faX48_PD = 164,
        faY48_PD = 165,
        faZ48_PD = 166,
        faX49_PD = 167,
        faY49_PD = 168,
        faZ49_PD = 169,
        faX50_PD = 170,
        faY50_PD = 171,
        faZ50_PD = 172,
        faX51_PD = 173,
        faY51_PD = 174,
        faZ51_PD = 175,
        faX52_PD = 176,
        faY52_PD = 177,
        faZ52_PD = 178,
        faX53_PD = 179,
        faY53_PD = 180,
        faZ53_PD = 181,
        faX54_PD = 182,
        faY54_PD = 183,
        faZ54_PD = 184
    }

    public enum SIM_FileMode
    {
        /// <summary>
        /// Write is 0, so a field of this type left at its default means write, not read.
        /// </summary>
        SIM_WRITE_FILE = 0,
        SIM_READ_FILE = 1
    }

    /// <summary>
    /// Stored in one byte. SIM_UNDEFINED_RECORD is 0, the value that a zeroed byte or a default
    /// field takes, and 1 to 13 name the other record types; a cast from any other byte still
    /// succeeds but matches no member.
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
        SIM_VEH_INIT_STATE_RECORD = 12,
        SIM_NODE_INIT_STATE_RECORD = 13
    }

    public enum SIM_LastUndoAction
    {
        /// <summary>
        /// LAST_ACTION_NONE is 0 and so is the default state.
        /// </summary>
        LAST_ACTION_NONE = 0,
        LAST_ACTION_UNDO = 1,
        LAST_ACTION_REDO = 2
    }

    public enum SIM_LeftRightTypeEnum
    {
        SIM_LEFT = 0,
        SIM_RIGHT = 1
    }

    public enum SIM_MainStreetOrientationEnum
    {
        MAIN_NORTH_SOUTH = 0,
        MAIN_EAST_WEST = 1
    }

    /// <summary>
    /// Left, thru and right are 0, 1 and 2; TNorthSouthEastWestValue uses the same order inside
    /// each approach.
    /// </summary>
    public enum SIM_MovementEnum
    {
        SIM_LEFT_MOVEMENT = 0,
        SIM_THRU_MOVEMENT = 1,
        SIM_RIGHT_MOVEMENT = 2
    }

    public enum SIM_NeighborVehType
    {
        SIM_VEH_NONE = 0,       // No vehicle
        SIM_VEH_AHEAD = 1,      // Neighbor straight ahead
        SIM_VEH_RIGHT = 2,      // Neighbor to the right
        SIM_VEH_LEFT = 3,       // Neighbor to the left
    }

    public enum SIM_NetOptimizationState
    {
        ioOff = 0,
        ioIncr = 1,
        ioOpt = 2
    }

    public enum SIM_NodeMOEType
    {
        isNormal = 0,
        isUncoord = 1,
        isHalf = 2,
        isOther = 3,
        isLockedOther = 4
    }

    public enum SIM_PaintingPrinting
    {
        SIM_PAINTING = 0,
        SIM_PRINTING = 1
    }

    public enum SIM_PedHoldEnum
    {
        PED_PHASE = 0,
        HOLD_PHASE = 1
    }

    public enum SIM_PedestrianDirection
    {
        SIM_LEFT_TO_RIGHT = 0,
        SIM_RIGHT_TO_LEFT = 1
    }

    public enum SIM_PedestrianType
    {
        SIM_FIRST_PED = 0,
        SIM_LAST_PED = 1,
        SIM_READY_PED = 2
    }

    public enum SIM_PhaseBlocksCompareEnum
    {
        EXACT_PHASE_VALUES = 0,
        EQUAL_PHASE_VALUES = 1,
        NO_INTERSECTION_PHASE = 2,
        PHASE_1_EXTRA_VALUE = 3,
        PHASE_2_EXTRA_VALUE = 4,
        PHASES_1_2_EXTRA_VALUE = 5
    }

    public enum SIM_PrimarySecondaryTypeEnum
    {
        SIM_PRIMARY = 0,
        SIM_SECONDARY = 1
    }

    /// <summary>
    /// The two fit modes sit at 0 and 1, then the fixed percentages 50 to 400 take 2 to 6 in rising
    /// order.
    /// </summary>
    public enum SIM_PrintPreviewZoom
    {
        ZOOM_TO_HEIGHT = 0,
        ZOOM_TO_WIDTH = 1,
        ZOOM_50_PERCENT = 2,
        ZOOM_100_PERCENT = 3,
        ZOOM_150_PERCENT = 4,
        ZOOM_200_PERCENT = 5,
        ZOOM_400_PERCENT = 6
    }

    /// <summary>
    /// Values rise from NONE_PRIORITY at 0 to SNEAK_LEFT_RED_PRIORITY at 5, so a numeric comparison
    /// ranks them in the declared order.
    /// </summary>
    public enum SIM_PriorityEnum
    {
        NONE_PRIORITY = 0,
        RTOR_PRIORITY = 1,
        MINOR_PRIORITY = 2,
        MAIN_LEFT_PRIORITY = 3,
        MAIN_PRIORITY = 4,
        SNEAK_LEFT_RED_PRIORITY = 5
    }

    public enum SIM_ProtPermPhaseType
    {
        SIM_PROTECTED = 0,
        SIM_PERMITTED = 1
    }

    /// <summary>
    /// Byte-sized like SIM_HistoryRecordType; NO_RECALL is 0 and so the default.
    /// </summary>
    public enum SIM_RecallTypeEnum : byte
    {
        NO_RECALL = 0,
        MIN_RECALL = 1,
        PED_RECALL = 2,
        MAX_RECALL = 3,
        COORD_RECALL = 4,
        COORD_MIN_RECALL = 5,
        VERIED_RECALL = 6
    }

    public enum SIM_ReferenceSign
    {
        SIM_NO_REF_SIGN = 0,
        SIM_PLUS_REF_SIGN = 1,
        SIM_MINUS_REF_SIGN = 2
    }

    /// <summary>
    /// Red is 0 and green is 2 here, the reverse of SIM_SignalIndicationEnum, where green is 0 and
    /// red is 2. A direct cast turns BULB_RED into INDICATION_GREEN, so a conversion between the
    /// two has to map by name.
    /// </summary>
    public enum SIM_SignalBulbColorEnum
    {
        BULB_RED = 0,
        BULB_YELLOW = 1,
        BULB_GREEN = 2,
        BULB_BLACK = 3
    }

    /// <summary>
    /// The three right-hand types mirror the three left-hand ones four places later: PERM_LEFT 1 to
    /// PERM_RIGHT 5, FYA 2 to 6 and plain 3 to 7, with THRU_BULB_TYPE at 4 between them.
    /// </summary>
    public enum SIM_SignalBulbType
    {
        BALL_BULB_TYPE = 0,
        PERM_LEFT_BULB_TYPE = 1,
        FYA_LEFT_BULB_TYPE = 2,
        LEFT_BULB_TYPE = 3,
        THRU_BULB_TYPE = 4,
        PERM_RIGHT_BULB_TYPE = 5,
        FYA_RIGHT_BULB_TYPE = 6,
        RIGHT_BULB_TYPE = 7
    }

    /// <summary>
    /// ROW_SIGNAL_HEAD_EMPTY_LAST is 7, which equals the count of rows before it.
    /// </summary>
    public enum SIM_SignalHeadsRowEnum
    {
        ROW_SIGNAL_HEAD_ID = 0,
        ROW_SIGNAL_HEAD_MOVES = 1,
        ROW_SIGNAL_HEAD_NODE_ID = 2,
        ROW_SIGNAL_HEAD_TYPE = 3,
        ROW_SIGNAL_HEAD_IS_SHOWN = 4,
        ROW_SIGNAL_HEAD_CHANNEL_1 = 5,
        ROW_SIGNAL_HEAD_CHANNEL_2 = 6,
        ROW_SIGNAL_HEAD_EMPTY_LAST = 7
    }

    /// <summary>
    /// Byte-sized; green is 0 and so the default, and INDICATION_NA at 4 is the highest value.
    /// </summary>
    public enum SIM_SignalIndicationEnum : byte
    {
        INDICATION_GREEN = 0,
        INDICATION_YELLOW = 1,
        INDICATION_RED = 2,
        INDICATION_BLANK_RED = 3,
        INDICATION_NA = 4
    }

    public enum SIM_SignalsArmType
    {
        SIM_STANDARD_SIGNALS_ARM = 0,
        SIM_PORKCHOP_SIGNALS_ARM = 1
    }

    /// <summary>
    /// Each right-hand box type sits six places after its left-hand match: PERMITED_LEFT 3 to
    /// PERMITED_RIGHT 9, and FYA_LEFT 8 to FYA_RIGHT 14. LAST_BOX_TYPE at 15 is one past the last
    /// and equals the 15 values from 0 to 14.
    /// </summary>
    public enum SIM_SignalsBoxType
    {
        EMPTY_BOX_TYPE = 0,
        PROTECTED_BOX_TYPE = 1,
        THRU_BOX_TYPE = 2,
        PERMITED_LEFT_BOX_TYPE = 3,
        PROTECTED_LEFT_BOX_TYPE = 4,
        PROT_THRU_PROT_LEFT_BOX_TYPE = 5,
        PROT_THRU_PERM_LEFT_BOX_TYPE = 6,
        PROT_PERM_LEFT_BOX_TYPE = 7,
        FYA_LEFT_BOX_TYPE = 8,
        PERMITED_RIGHT_BOX_TYPE = 9,
        PROTECTED_RIGHT_BOX_TYPE = 10,
        PROT_THRU_PROT_RIGHT_BOX_TYPE = 11,
        PROT_THRU_PERM_RIGHT_BOX_TYPE = 12,
        PROT_PERM_RIGHT_BOX_TYPE = 13,
        FYA_RIGHT_BOX_TYPE = 14,
        LAST_BOX_TYPE = 15
    }

    /// <summary>
    /// Marked [Flags], but the members take consecutive values from 0 rather than single bits, so |
    /// merges them into other members. For example, BEND_STAT_TYPE | UNSIG_STAT_TYPE is 1 | 2 = 3,
    /// which is SIG_STAT_TYPE, and EXT_STAT_TYPE at 0 changes nothing in any |.
    /// </summary>
    [Flags]
    public enum SIM_StatTypeEnumSetEnum
    {
        EXT_STAT_TYPE = 0,
        BEND_STAT_TYPE = 1,
        UNSIG_STAT_TYPE = 2,
        SIG_STAT_TYPE = 3,
        MULTI_STAT_TYPE = 4,
        NODE_NUM_STAT_TYPE = 5,
        eAdd = 6,
        eOnlyWarmup = 7
    }

    public enum SIM_StationOffsetEnum
    {
        SIM_STATION = 0,
        SIM_OFFSET = 1
    }

    public enum SIM_StorageType
    {
        STORAGE_NONE = 0,
        STORAGE_LEFT = 1,
        STORAGE_THRU = 2,
        STORAGE_RIGHT = 3
    }

    public enum SIM_TimeOffsetEnum
    {
        OFFSET_FROM_START_TIME = 0,
        OFFSET_FROM_CURRENT_TIME = 1,
        OFFSET_NONE_FROM_START_TIME = 2,
        SIM_TIME_OFFSET_ABSOLUTE = 3,
        SIM_TIME_OFFSET_RELATIVE = 4
    }

    /// <summary>
    /// Each permitted state sits three places after its protected match: PROT_GREEN 1 to PERM_GREEN
    /// 4, and PROT_RED 3 to PERM_RED 6. NA is 0 and STOP is 7.
    /// </summary>
    public enum SIM_TrafficSignalEnum
    {
        NA_TRAFFIC_SIGNAL = 0,
        PROT_GREEN_TRAFFIC_SIGNAL = 1,
        PROT_YELLOW_TRAFFIC_SIGNAL = 2,
        PROT_RED_TRAFFIC_SIGNAL = 3,
        PERM_GREEN_TRAFFIC_SIGNAL = 4,
        PERM_YELLOW_TRAFFIC_SIGNAL = 5,
        PERM_RED_TRAFFIC_SIGNAL = 6,
        STOP_TRAFFIC_SIGNAL = 7
    }

    /// <summary>
    /// The unprefixed types take 0 to 7 and the R_ types take 8 to 14. The L_ and R_
    /// flashing-yellow-arrow types come after both groups at 15 and 16, so the R_ types do not form
    /// one range: a test for 8 to 14 misses R_FLASH_YELLOW_ARROW_TURN_TYPE.
    /// </summary>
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
        R_PROT_TURN_TYPE = 8,
        R_PERM_OVER_TURN_TYPE = 9,
        R_PROT_OVER_TURN_TYPE = 10,
        R_OVER_TURN_TYPE = 11,
        R_FREE_TURN_TYPE = 12,
        R_PROHIB_TURN_TYPE = 13,
        R_CUSTOM_TURN_TYPE = 14,
        L_FLASH_YELLOW_ARROW_TURN_TYPE = 15,
        R_FLASH_YELLOW_ARROW_TURN_TYPE = 16
    }

    /// <summary>
    /// Byte-sized; UNSIGNAL_FREE is 0 and so the default.
    /// </summary>
    public enum SIM_UnsigAproachType : byte
    {
        UNSIGNAL_FREE = 0,
        UNSIGNAL_STOP = 1,
        UNSIGNAL_YIELD = 2
    }

    /// <summary>
    /// Row numbers 0 to 32 with no gaps. Divider rows at 19, 23 and 28 separate the phase rows (1
    /// to 18), ring rows (20 to 22), overlap rows (24 to 27) and channel rows (29 to 31).
    /// rowLastEmpty at 32 equals the count of rows before it.
    /// </summary>
    public enum SIM_VirtualControllerRowEnum
    {
        rowTitle = 0,
        rowPhaseId = 1,
        rowMinGreen = 2,
        rowMinSplit = 3,
        rowMaxSplit = 4,
        rowYellow = 5,
        rowAllRed = 6,
        rowLagging = 7,
        rowPhaseWeightDelay = 8,
        rowMaxExt = 9,
        rowMinExt = 10,
        rowTimeBefore = 11,
        rowTimeTo = 12,
        rowRecall = 13,
        rowWalk = 14,
        rowDontWalk = 15,
        rowDualEntry = 16,
        rowInhibitMax = 17,
        rowPhaseCompatibility = 18,
        rowPhasesDivider = 19,
        rowRingPlace = 20,
        rowRing1Phase = 21,
        rowRing2Phase = 22,
        rowRingDivider = 23,
        rowOverlapId = 24,
        rowOverlapType = 25,
        rowIncludedPhases = 26,
        rowModifierPhases = 27,
        rowOverlapsDivider = 28,
        rowChannelId = 29,
        rowChannelType = 30,
        rowChannelSource = 31,
        rowLastEmpty = 32
    }

    /// <summary>
    /// A value type of two ints. A default StationInfo has station and offset both 0, and assigning
    /// one copies both fields.
    /// </summary>
    public struct StationInfo
    {
        public int station;
        public int offset;
    }

    /// <summary>
    /// The numbers skip 2, so a cast from 2 gives no named member. The values line up with the
    /// Windows message-box button styles, as SynchroMessageImage and SynchroMessageResult line up
    /// with its icon and result codes.
    /// </summary>
    public enum SynchroMessageButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4
    }

    public enum SynchroMessageImage
    {
        /// <summary>
        /// The members are declared out of numeric order (Question 32 comes before Error 16); only
        /// the numbers matter, and they step by 16.
        /// </summary>
        None = 0,
        Question = 32,
        Error = 16,
        Warning = 48,
        Information = 64
    }

    public enum SynchroMessageResult
    {
        /// <summary>
        /// These carry the same numbers as the matching TModalResult members: OK and mrOk are 1,
        /// Cancel 2, Yes 6 and No 7. A cast between the two types therefore keeps the meaning for
        /// these four.
        /// </summary>
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }

    public enum TActReport
    {
        arSplit = 0,
        arStart = 1,
        arDetail = 2
    }

    public enum TAppWindowState
    {
        awsShown = 0,
        awsMinimized = 1,
        awsMaximized = 2,
        awsHidden = 3
    }

    public enum TColInputType
    {
        /// <summary>
        /// itNone is 0 and so the default input type.
        /// </summary>
        itNone = 0,
        itCombo = 1,
        itEdit = 2,
        itCheck = 3
    }

    /// <summary>
    /// Numbered consecutively like SIM_StatTypeEnumSetEnum, so csReading | csWriting gives 3, which
    /// is the value of csDestroying.
    /// </summary>
    [Flags]
    public enum TComponentState
    {
        csLoading = 0,
        csReading = 1,
        csWriting = 2,
        csDestroying = 3,
        csDesigning = 4,
        csAncestor = 5,
        csUpdating = 6,
        csFixups = 7,
        csFreeNotification = 8,
        csInline = 9,
        csDesignInstance = 10
    }

    public enum TCopyMode
    {
        /// <summary>
        /// cmBlackness to cmWhiteness take 0 to 14 in alphabetical order, so each value is a
        /// position in that list, not a raster-operation code.
        /// </summary>
        cmBlackness = 0,
        cmDstInvert = 1,
        cmMergeCopy = 2,
        cmMergePaint = 3,
        cmNotSrcCopy = 4,
        cmNotSrcErase = 5,
        cmPatCopy = 6,
        cmPatInvert = 7,
        cmPatPaint = 8,
        cmSrcAnd = 9,
        cmSrcCopy = 10,
        cmSrcErase = 11,
        cmSrcInvert = 12,
        cmSrcPaint = 13,
        cmWhiteness = 14,
        // the splits-and-phases picture's modes (SynSplitPicModel): the picture's black or white marks only
        BlackRectOnly = 15,
        WhiteRectOnly = 16,
    }

    public enum TCustomButton
    {
        cbActivate = 0,
        cbSaveAs = 1,
        cbDelete = 2
    }

    public enum TDataType
    {
        jdtInteger = 0,
        jdtSmallInt = 1,
        jdtString = 2,
        jdtDouble = 3,
        jdtSingle = 4,
        jdtBoolean = 5
    }

    public enum TEditState
    {
        esNew = 0,
        esEdit = 1,
        esShowList = 2
    }

    public enum TExceptionLevel
    {
        /// <summary>
        /// Values run from elTerminate at 0 to elLogOnly at 3, so a &lt; comparison orders them as
        /// declared, and GE_3_ERROR at 4 sorts after elLogOnly.
        /// </summary>
        elTerminate = 0,
        elCritical = 1,
        elError = 2,
        elLogOnly = 3,
        // The main window's level of its own (its names of the other levels are set right at the call sites:
        // the exception log prints the level's name).
        GE_3_ERROR = 4
    }

    public enum TFieldType
    {
        /// <summary>
        /// There are 49 members, 0 to 48, with no gaps; ftUnknown is 0 and so the default.
        /// </summary>
        ftUnknown = 0,
        ftString = 1,
        ftSmallint = 2,
        ftInteger = 3,
        ftWord = 4,
        ftBoolean = 5,
        ftFloat = 6,
        ftCurrency = 7,
        ftBCD = 8,
        ftDate = 9,
        ftTime = 10,
        ftDateTime = 11,
        ftBytes = 12,
        ftVarBytes = 13,
        ftAutoInc = 14,
        ftBlob = 15,
        ftMemo = 16,
        ftGraphic = 17,
        ftFmtMemo = 18,
        ftParadoxOle = 19,
        ftDBaseOle = 20,
        ftTypedBinary = 21,
        ftCursor = 22,
        ftFixedChar = 23,
        ftWideString = 24,
        ftLargeInt = 25,
        ftADT = 26,
        ftArray = 27,
        ftReference = 28,
        ftDataSet = 29,
        ftOraBlob = 30,
        ftOraClob = 31,
        ftVariant = 32,
        ftInterface = 33,
        ftIDispatch = 34,
        ftGuid = 35,
        ftTimeStamp = 36,
        ftFMTBcd = 37,
        ftFixedWideChar = 38,
        ftWideMemo = 39,
        ftOraTimeStamp = 40,
        ftOraInterval = 41,
        ftLongWord = 42,
        ftShortint = 43,
        ftByte = 44,
        ftExtended = 45,
        ftConnection = 46,
        ftParams = 47,
        ftStream = 48
    }

    public enum TFilterOperator
    {
        foEqual = 0,
        foNotEqual = 1
    }

    /// <summary>
    /// Consecutive values again: fnSuper95 | fnDefactoLeft is 1 | 2 = 3, which is fnDefactoRight.
    /// </summary>
    [Flags]
    public enum TFootNotesEnum
    {
        fnSuper50 = 0,
        fnSuper95 = 1,
        fnDefactoLeft = 2,
        fnDefactoRight = 3,
        fnOverride = 4,
        fnMultiVC = 5,
        fnConflict = 6,
        fnMetered = 7,
        fnZeroRoundingValue = 8
    }

    public enum TFormView
    {
        fvUseCurrent = 0,
        fvSidePanel = 1,
        fvFullScreen = 2
    }

    /// <summary>
    /// There are 25 members, 0 to 24. Past the three named options, each placeholder's number is
    /// its value plus one (go4 = 3, go25 = 24), the same shape as TMOEReportDetailEnum and
    /// TMOEReportOptionsEnum.
    /// </summary>
    [Flags]
    public enum TGraphOptionsEnum
    {
        goShading = 0,
        goHLines = 1,
        goVLines = 2,
        go4 = 3,
        go5 = 4,
        go6 = 5,
        go7 = 6,
        go8 = 7,
        go9 = 8,
        go10 = 9,
        go11 = 10,
        go12 = 11,
        go13 = 12,
        go14 = 13,
        go15 = 14,
        go16 = 15,
        go17 = 16,
        go18 = 17,
        go19 = 18,
        go20 = 19,
        go21 = 20,
        go22 = 21,
        go23 = 22,
        go24 = 23,
        go25 = 24
    }

    /// <summary>
    /// gdSelected is 0, so it changes nothing in an |, and gdFocused | gdFixed is 3, which no
    /// member names.
    /// </summary>
    [Flags]
    public enum TGridDrawStateEnum
    {
        gdSelected = 0,
        gdFocused = 1,
        gdFixed = 2
    }

    /// <summary>
    /// Not [Flags]: these are 16 positions from 0 to 15.
    /// </summary>
    public enum TGridOption
    {
        goFixedVertLine = 0,
        goFixedHorzLine = 1,
        goVertLine = 2,
        goHorzLine = 3,
        goRangeSelect = 4,
        goDrawFocusSelected = 5,
        goRowSizing = 6,
        goColSizing = 7,
        goRowMoving = 8,
        goColMoving = 9,
        goEditing = 10,
        goTabs = 11,
        goRowSelect = 12,
        goAlwaysShowEditor = 13,
        goThumbTracking = 14,
        // The property sheet's option: each cell's drawing is clipped to it
        goColClipping = 15
    }

    public enum TGridOrdering
    {
        go8x2 = 0,
        go8x6 = 1,
        go13x24 = 2,
        go25x48 = 3
    }

    /// <summary>
    /// sdRight | sdUp gives 3, which is sdDown.
    /// </summary>
    [Flags]
    public enum TGridScrollDirectionEnum
    {
        sdLeft = 0,
        sdRight = 1,
        sdUp = 2,
        sdDown = 3
    }

    public enum TGridState
    {
        gsNormal = 0,
        gsSelecting = 1,
        gsRowSizing = 2,
        gsColSizing = 3,
        gsRowMoving = 4,
        gsColMoving = 5
    }

    public enum TIntegrationResultMessageType
    {
        irmError = 0,
        irmWarning = 1,
        irmDetail = 2
    }

    public enum TLineFormat
    {
        lfNone = 0,
        lfSpace = 1,
        lfLine = 2,
        lfLineBold = 3,
        lf10Space = 4,
        lf50Space = 5,
        lfNewSection = 6,
        lfNewSection1 = 7,
        lfNewSection2 = 8,
        lfNoShade = 9
    }

    public enum TMOELevel
    {
        mlLG = 0,
        mlApp = 1,
        mlArt = 2,
        mlNetwork = 3,
        mlFilesArt = 4,
        mlFilesNet = 5
    }

    /// <summary>
    /// Five named levels take 0 to 4, then placeholders run to 24, each numbered one above its
    /// value (dr6 = 5, drpt25 = 24).
    /// </summary>
    [Flags]
    public enum TMOEReportDetailEnum
    {
        rdLaneGroup = 0,
        rdApproach = 1,
        rdIntersection = 2,
        rdArterial = 3,
        rdNetwork = 4,
        dr6 = 5,
        dr7 = 6,
        dr8 = 7,
        dr9 = 8,
        dr10 = 9,
        dr11 = 10,
        dr12 = 11,
        dr13 = 12,
        dr14 = 13,
        dr15 = 14,
        dr16 = 15,
        drpt17 = 16,
        drpt18 = 17,
        drpt19 = 18,
        drpt20 = 19,
        drpt21 = 20,
        drpt22 = 21,
        drpt23 = 22,
        drpt24 = 23,
        drpt25 = 24
    }

    /// <summary>
    /// Eleven named options take 0 to 10, then placeholders run from mr12 = 11 to mrpt25 = 24.
    /// mtTotalDelays at 3 carries mt where its neighbours carry mr, so a search for the mr prefix
    /// misses it.
    /// </summary>
    [Flags]
    public enum TMOEReportOptionsEnum
    {
        mrControlDelay = 0,
        mrBlockDelay = 1,
        mrTotalDelaysVehicle = 2,
        mtTotalDelays = 3,
        mrStopsVehicle = 4,
        mrStops = 5,
        mrAvgSpeed = 6,
        mrFuelConsumption = 7,
        mrEmissions = 8,
        mrUnservedVehicles = 9,
        mrYellowCutoff = 10,
        mr12 = 11,
        mr13 = 12,
        mr14 = 13,
        mr15 = 14,
        mr16 = 15,
        mrpt17 = 16,
        mrpt18 = 17,
        mrpt19 = 18,
        mrpt20 = 19,
        mrpt21 = 20,
        mrpt22 = 21,
        mrpt23 = 22,
        mrpt24 = 23,
        mrpt25 = 24
    }

    /// <summary>
    /// In a default instance name is null, length is 0 and bRt and bTxt are false; tUsed and tReqd
    /// share one declaration and take whatever default SetOf&lt;TTableType&gt; has.
    /// </summary>
    public struct TMasterFieldDefn
    {
        public string name;
        public SetOf<TTableType> tUsed, tReqd;
        public int length;
        public bool bRt, bTxt;
    }

    public enum TMeasureUnit
    {
        /// <summary>
        /// Imperial feet is 0 and so the default. The metric units run from km at 1 down to cm at
        /// 4, each step a factor of 10 except km to m, which is 1000.
        /// </summary>
        muImperialFt = 0,
        muMetricKm = 1,
        muMetricM = 2,
        muMetricDm = 3,
        muMetricCm = 4
    }
    public enum TMetricType
    {
        mtUsage = 0,
        mtException = 1
    }

    public enum TModalResult
    {
        /// <summary>
        /// mrNone through mrYesToAll take 0 to 14 with no gaps; the last two members extend the
        /// range to 16.
        /// </summary>
        mrNone = 0,
        mrOk = 1,
        mrCancel = 2,
        mrAbort = 3,
        mrRetry = 4,
        mrIgnore = 5,
        mrYes = 6,
        mrNo = 7,
        mrClose = 8,
        mrHelp = 9,
        mrTryAgain = 10,
        mrContinue = 11,
        mrAll = 12,
        mrNoToAll = 13,
        mrYesToAll = 14,
        // SimTraffic's printing setup closed with Preview, or switched to the time-space print
        mrPrintPreview = 15,
        mrSwitchToTS = 16
    }

    /// <summary>
    /// Buttons are numbered from mbYes at 0, unlike TModalResult, where mrYes is 6, so a button
    /// cannot be cast to the result it produces; mbOK is 2 here but mrOk is 1.
    /// </summary>
    public enum TMsgDlgBtn
    {
        mbYes = 0,
        mbNo = 1,
        mbOK = 2,
        mbCancel = 3,
        mbAbort = 4,
        mbRetry = 5,
        mbIgnore = 6,
        mbAll = 7,
        mbNoToAll = 8,
        mbYesToAll = 9,
        mbClose = 10,
        mbHelp = 11
    }

    public enum TMsgDlgType
    {
        /// <summary>
        /// mtWarning is 0 and so the default dialog type.
        /// </summary>
        mtWarning = 0,
        mtError = 1,
        mtInformation = 2,
        mtConfirmation = 3,
        mtCustom = 4
    }

    /// <summary>
    /// Twelve values in blocks of three, with the approaches in the order E, W, N, S and, inside
    /// each, left, thru, right as in SIM_MovementEnum. Each value is therefore 3 × approach +
    /// movement: NT is 3 × 2 + 1 = 7. This approach order differs from the N, S, E, W order of
    /// SIM_FieldEnum.
    /// </summary>
    public enum TNorthSouthEastWestValue
    {
        EL = 0,
        ET = 1,
        ER = 2,
        WL = 3,
        WT = 4,
        WR = 5,
        NL = 6,
        NT = 7,
        NR = 8,
        SL = 9,
        ST = 10,
        SR = 11
    }

    /// <summary>
    /// An event handler shape that takes only the sender, with no event data and no return value;
    /// any method of the form void M(object) fits it.
    /// </summary>
    public delegate void TNotifyEvent(object Sender);
}
