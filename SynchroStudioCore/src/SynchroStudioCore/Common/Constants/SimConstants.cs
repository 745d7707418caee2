/*
 * Shared numeric codes, unit factors and lookup tables for the traffic simulation, its reports,
 * its signal controllers and its recorded history. Every member is static readonly, so values are
 * fixed when the class is first touched; for arrays only the reference is fixed, and the elements
 * stay writable. Many tables are read by position and come in parallel sets that must keep the
 * same length and order. Examples are the approach tables, the controller type tables, the report
 * titles and units, and the ldStart/ldWidth pair.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;

namespace SynchroStudioCore.Common.Constants
{
    public class SimConstants
    {
        public static readonly int maxPriorityCall = 4;
        /// <summary>
        /// Shares the value -1 with FREE_PHASE_ID and NEW_APPROACH_LANES_NOT_SET, so these
        /// sentinels are told apart only by where they are used.
        /// </summary>
        public static readonly int PHASE_COMMITED_TO_AMBIGUOUS = -1;
        public static readonly int maxBarrierClear = 1400;
        public static readonly int SIM_DOWN_STREAM = 0;
        public static readonly int SIM_UP_STREAM = 1;
        public static readonly int DEFAULT_CONFLICTING_CIRCLE_LANES = 1;
        public static readonly int DEFAULT_HCM_PLATOON_RATIO = 100;
        public static readonly int DEFAULT_UPSTREAM_FILTERING_FACTOR = 100;
        public static readonly int DEFAULT_STARTUP_LOST_TIME = 20;
        /// <summary>
        /// These channel codes run from 0 to 4 with merge at 2; the RT_CHANNELIZED set below uses 2
        /// for free, and RT_CHANNELIZED_NAMES follows that second set.
        /// </summary>
        public static readonly int RT_CHANNEL_NONE = 0;
        public static readonly int RT_CHANNEL_YIELD = 1;
        public static readonly int RT_CHANNEL_MERGE = 2;
        public static readonly int RT_CHANNEL_STOP = 3;
        public static readonly int RT_CHANNEL_SIGNAL = 4;
        /// <summary>
        /// The four alignment codes 0 to 3 pair left and right, each with and without a fork.
        /// </summary>
        public static readonly int LG_LEFT_ALLIGNMENT = 0;
        public static readonly int LG_RIGHT_ALLIGNMENT = 1;
        public static readonly int LG_LEFT_NO_FORK_ALLIGNMENT = 2;
        public static readonly int LG_RIGHT_NO_FORK_ALLIGNMENT = 3;
        public static readonly int NEW_APPROACH_LANES_NOT_SET = -1;
        /// <summary>
        /// Four zero entries in one shared array; readonly fixes only the reference, so a write to
        /// an element is seen by every user of the field.
        /// </summary>
        public static readonly int[] BLANK_PHASE_IDS_BLOCK = new int[4];

        //Left Change Distanc, Right Change Distance
        //(The [0,0] and [0,2] values are swapped) from ["50mphCityPassing"]=300, ["35mphCitySpeedChange"]=200, ["70mphRuralPassing"]=600, ["55mphRuralSpeedChange"]=900
        //We are only using 55mphRuralSpeedChange I am aware that the other speed settings are wrong.
        public static readonly int[,] LCDists = new int[,]
           {
                {200, 300, 200, 300},
                {600, 900, 600, 900}
            };
        /// <summary>
        /// One factor for each column of LCDists, which has four columns in each of its two rows.
        /// </summary>
        public static readonly int[] LCDistsSpeedFactor = {0, 30, 20, 40};

        // default dist between detector
        public static readonly int SIM_DEFAULT_DIST_BETWEEN_DETECTORS = 150;
        // default detector size in ft (middle box) and each side
        public static readonly int SIM_DEFAULT_DETECTOR_SIZE_FT = 6;
        // Max back file size
        public static readonly int SIM_MAX_BACK_FILE_SIZE = 250;
        public static readonly int SIM_MAX_TOTAL_BACK_FILES_SIZE = 500;
        public static readonly int SIM_MAX_BACK_FILE_PIX_SIZE = 300000000;
        public static readonly int MAX_FEET_PER_PIXEL = 15000;
        public static readonly int SIM_MAX_CHANNEL_INDEX = 16;
        public static readonly int maxDetect = 64;
        public static readonly int MaxCircleLane = 4;

        public static readonly int acWhite = 0;
        public static readonly int acRed = 1;
        public static readonly int acYellow = 2;
        public static readonly int acGreen = 3;
        public static readonly int acCyan = 4;
        public static readonly int acBlue = 5;
        public static readonly int acPurple = 6;
        public static readonly int acBlack = 7;
        public static readonly int acDkGrey = 8;
        public static readonly int acMaroon = 9;
        public static readonly int acOlive = 10;
        public static readonly int acDkGreen = 11;
        public static readonly int acTeal = 12;
        public static readonly int acDkBlue = 13;
        public static readonly int acDkPurple = 14;
        public static readonly int acGrey = 15;
        /// <summary>
        /// The two special colour codes are negative, below the 0 to 15 palette codes above, so
        /// they cannot collide with a palette entry.
        /// </summary>
        public static readonly int crByLayer = -2;
        public static readonly int crTransparent = -1;


        /// <summary>
        /// Entry n holds 10 to the power n for n from 0 to 4; an index of 5 or more is out of
        /// range.
        /// </summary>
        public static readonly int[] s_Power10 = new int[] { 1, 10, 100, 1000, 10000 };

        public static readonly string BING_COPYRIGHT_STRING = " ©2014 Microsoft Corporation AND ©2013 Nokia";
        public static readonly int BING_TEXT_SIZE = 8;
        public static readonly int BING_TEXT_COLOR = 0xFF0000;

        public static readonly string SIM_3DVIEWER_EXE_NAME = "3DViewer12.exe";
        public static readonly string SIM_3DVIEWER_WINDOW_TITLE = "3D Viewer 12";
        public static readonly string SIM_SYNCHRO_INI_FOLDER = "synchro12.ini";
        public static readonly string SIM_3DVIEWER_INI_SECTION = "3DViewer12";
        public static readonly string SIM_PROG_PATH_KEY = "ProgPath";

        public static readonly string SIM_FILE_VERSION_4_TAG = "%Synchro4.0%";
        public static readonly string SIM_FILE_VERSION_6_TAG = "%Synchro6.0%";
        public static readonly string SIM_FILE_VERSION_7_TAG = "%Synchro7.0%";
        public static readonly string SIM_FILE_VERSION_9_TAG = "%Synchro9.0%";
        public static readonly string SIM_FILE_VERSION_9_1_TAG = "%Synchro9.1%";
        public static readonly string SIM_FILE_VERSION_10_1_TAG = "%Synchro10.1%";

        public static readonly string SIM_TRUE_STRING = "true";
        public static readonly string SIM_FALSE_STRING = "false";

        /// <summary>
        /// A tenth of a second per step gives ten steps per simulated second.
        /// </summary>
        public static readonly double SIM_TIME_STEP = 0.1;
        public static readonly int FREE_PHASE_ID = -1;

        public static readonly int DEFAULT_SATURATION_FLOW_RATE = 1900;

        // used for Find target in the network
        public static readonly int SIM_INVALID_INTEGER = int.MaxValue;

        public static readonly int SIM_MAX_LATITUDE = 90;
        public static readonly int SIM_MAX_LONGITUDE = 180;
        /// <summary>
        /// 1000 exceeds both the latitude limit of 90 and the longitude limit of 180, so it cannot
        /// be taken for a real coordinate.
        /// </summary>
        public static readonly int SIM_INVALID_LAT_LON = 1000;

        // units conversion
        public static readonly double METER_TO_FEET = 3.28084;
        /// <summary>
        /// The decimeter and centimeter factors are METER_TO_FEET divided by 10 and by 100.
        /// </summary>
        public static readonly double DECIMETER_TO_FEET = 0.328084;
        public static readonly double CENTIMETER_TO_FEET = 0.0328084;
        public static readonly double KILOMETER_TO_MILE = 0.621371;
        public static readonly int FEET_IN_MILE = 5280;
        /// <summary>
        /// Together with FEET_IN_MILE this converts speeds: 1 mph is 5280 / 3600, about 1.467 ft/s.
        /// </summary>
        public static readonly int SECONDS_IN_HOUR = 3600;
        public static readonly int MAX_REPORT_ROW = 199;
        /// <summary>
        /// The largest id that fits in four decimal digits.
        /// </summary>
        public static readonly int MAX_NODE_ID = 9999;
        public static readonly int SIM_MIN_BING_ZOOM = 1;
        public static readonly int SIM_MAX_BING_ZOOM = 19;

        /// <summary>
        /// Nine labels; entry 4, the fifth, is PED, which is also the approach that the CW and CCW
        /// tables map to itself.
        /// </summary>
        public static readonly string[] APPROACH_WORLD_POINT_LABELS =
            new string[] { "NE", "NB", "NW", "EB", "PED", "WB", "SE", "SB", "SW" };
        /// <summary>
        /// The eight outer approaches in ring order 1, 2, 3, 6, 9, 8, 7, 4, then 5, written twice
        /// so that nine entries read from any start in the first half stay inside the 18-entry
        /// array.
        /// </summary>
        public static readonly int[] APPROACH_BY_CIRCLE_ORDER =
            new[] { 1, 2, 3, 6, 9, 8, 7, 4, 5, 1, 2, 3, 6, 9, 8, 7, 4, 5 };
        /// <summary>
        /// Indexed by approach minus one: approach 1 gives 2, 2 gives 3 and 3 gives 6, following
        /// the ring order above, and 5 gives itself.
        /// </summary>
        public static readonly int[] NEXT_CCW_APPROACH_ID = new[] { 2, 3, 6, 1, 5, 9, 4, 7, 8 };
        /// <summary>
        /// The inverse of NEXT_CCW_APPROACH_ID: 2 gives 1 here where 1 gives 2 there, so one step
        /// each way returns to the starting approach.
        /// </summary>
        public static readonly int[] NEXT_CW_APPROACH_ID = new[] { 4, 1, 2, 7, 5, 3, 8, 9, 6 };

        //'  Approach           NE  NB  NW
        //'  Direction:  NW  NE  SE  SW
        //'  Zero-based  0   1   2   3
        //'  One-based   1   2   3   4

        public static readonly int[] APPROACH_EIGHTS_FROM_NW = new[] { 2, 1, 0, 3, 0, 7, 4, 5, 6 };
        /// <summary>
        /// Ten names. For positions 0 to 8, CONTROLLER_TYPE_TO_INDEX gives the position plus one,
        /// and INDEX_TO_CONTROLLER_TYPE at that index is the matching type; for example, position
        /// 0, 'Pretimed', leads to index 1, PRETIMED_CONTROLLER_TYPE. CONTROLLER_TYPE_SHORT_STRINGS
        /// keeps the same order.
        /// </summary>
        public static readonly string[] CONTROLLER_TYPE_STRINGS = new[]
        {
            "Pretimed", "Actuated-Uncoordinated", "Semi Act-Uncoord", "Actuated-Coordinated", "Unsignalized", "Roundabout", "Multiple", "None", "Bend", "Reserved"
        };
        // Same as _STRING, but shorter so that it fits.
        public static readonly string[] CONTROLLER_TYPE_SHORT_STRINGS = new[]
        {
            "Pretimed", "Actd-Uncrd", "Semi Act-Uncrd", "Actd-Coord", "Unsig", "Roundabout", "Multiple", "None", "Bend", "Reserved"
        };
        //The index that corresponds to a phase type
        public static readonly short[] CONTROLLER_TYPE_TO_INDEX = new short[]
        {
            1, 2, 3, 4, 5, 6, 7, 8, 9, 0
        };
        //The phase type that corresponds to a given index
        public static readonly ControlTypeEnum[] INDEX_TO_CONTROLLER_TYPE = new[]
        {
            ControlTypeEnum.NTCIP_CONTROLLER_TYPE,
            ControlTypeEnum.PRETIMED_CONTROLLER_TYPE,
            ControlTypeEnum.ACTUATED_CONTROLLER_TYPE,
            ControlTypeEnum.SEMI_CONTROLLER_TYPE,
            ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE,
            ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE,
            ControlTypeEnum.CIRCLE_CONTROLLER_TYPE,
            ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE,
            ControlTypeEnum.NONE_CONTROLLER_TYPE,
            ControlTypeEnum.BEND_CONTROLLER_TYPE
        };
        /// <summary>
        /// Each channel state is a distinct power of two, so states combine with bitwise OR and are
        /// tested with AND; steady red with flashing yellow is 1 | 16 = 17.
        /// </summary>
        public static readonly int CH_BIT_RED = 1;
        public static readonly int CH_BIT_YELLOW = 2;
        public static readonly int CH_BIT_GREEN = 4;
        public static readonly int CH_BIT_FLASH_RED = 8;
        public static readonly int CH_BIT_FLASH_YELLOW = 16;
        public static readonly int CH_BIT_FLASH_GREEN = 32;
        public static readonly string[] refToType = new[] {
            "Begin of Green", "Begin of Yellow", "Begin of Red", "TS2 - 1st Green", "170 style"
        };
        public static readonly int MAX_PHASE = 32;

        public static readonly string[] TURN_TYPE_STRINGS = new[] {
          "Split",
          "Perm",
          "Prot",
          "pm+pt",
          "D.Pm",
          "D.P+P",
         "NA",
             "custom",
           "Perm",
           "Prot",
           "pm+ov",
           "pt+ov",
           "Over",
        "Free",
        "NA",
            "custom",
            "Reserved",
            "Reserved"
         };

        /// <summary>
        /// Seven percentile levels, running from 0 to 100.
        /// </summary>
        public static readonly int[] SIM_PERCENTILE_ADJUSTMENT = { 0, 10, 30, 50, 70, 90, 100 };

        /// <summary>
        /// Paired with ldStart by index: entry i starts at ldStart[i] and is ldWidth[i] wide. For
        /// example, entry 3 starts at 24, is 10 wide, and ends just before entry 4 at 34.
        /// </summary>
        public static readonly int[] ldWidth = new[]
          {
           8, 8, 8, 10, 10, 14, 5, 4, 5, 14, 8, 8, 8, 14, 15, 15, 10, 9, 10
          };
        /// <summary>
        /// Both arrays have 19 entries; adding or removing one in either array shifts every later
        /// pairing.
        /// </summary>
        public static readonly int[] ldStart = new[]
          {
          0, 8, 16, 24, 34, 44, 58, 63, 67, 72, 86, 94, 102, 110, 124, 139, 155, 165, 174
          };
        public static readonly int RT_CHANNELIZED_NONE = 0;
        public static readonly int RT_CHANNELIZED_YIELD = 1;
        public static readonly int RT_CHANNELIZED_FREE = 2;
        public static readonly int RT_CHANNELIZED_STOP = 3;
        public static readonly int RT_CHANNELIZED_SIGNAL = 4;
        /// <summary>
        /// Indexed by the RT_CHANNELIZED_* values 0 to 4.
        /// </summary>
        public static readonly string[] RT_CHANNELIZED_NAMES = new[] { "None", "Yield", "Free", "Stop", "Signal" };

        // >= 2^26, 1 bit for each item
        public static readonly int OVERRIDE_DATA_MASK = 67108863;
        /// <summary>
        /// The mask is 2^26 - 1, the low 26 bits, and the flag is bit 26 just above it; value &amp;
        /// OVERRIDE_DATA_MASK drops the flag, so 67108864 | 5 = 67108869 masks back to 5.
        /// </summary>
        public static readonly int OVERRIDE_DATA_FLAG = 67108864; // 2 ^ 26
        public static readonly int picWidth = 24;
        public static readonly int picHeight = 22;
        public static readonly int BingAppID = 2;
        public static readonly int crHand = 4;

        //Need to be same as in simulation3dview.frm
        public static readonly string START_VIDEO_RECORDING_HINT = "Record Video";
        public static readonly string STOP_VIDEO_RECORDING_HINT = "Stop Video Recording";

        //3Dviewer need to subclass synchro mdi window to get this messages. 
        //The number corresponds to the command ID inside the menus
        public static readonly int CM_RECIEVEFILE = 1123;
        public static readonly int CM_SIMULATE = 1124;
        public static readonly int CM_CHECKFORUPDATES = 1125;
        public static readonly string RUN_KEY = "-Run";

        /// <summary>
        /// Eight metric titles; column i of mdUnits gives the unit for mdTitles[i] in either row,
        /// so column 3 is 'kph' in row 0 and 'mph' in row 1.
        /// </summary>
        public static readonly string[] mdTitles =
          {
            "Delays / Vehicle", "Stopped Delay / Vehicle", "Stops / Vehicle", "Speed", "Fuel Efficiency",
            "Blocking Queues", "External Backlog", "Queue Lengths"
          };
        public static readonly string[,] mdUnits =
          {
            //Note change the change the Report.SIM_METRIC_SPEED_LEGENDS if changed attributes here
            {
            "seconds", "seconds", "# Stops / Veh", "kph",
            "km/l", "% of time blocked", "Vehicles", "Queue Type"
            },

            {
            "seconds", "seconds", "# Stops / Veh", "mph",
            "mpg", "% of time blocked", "Vehicles", "Queue Type"
            }
          };
        /// <summary>
        /// Six delay buckets, whereas the stop, speed, fuel, queue and backlog tables below each
        /// have seven.
        /// </summary>
        public static readonly string[] mdDelayRanges =
          {
            "<= 10", "10 to 20", "20 to 35", "35 to 55",
            "55 to 80", "> 80"
          };
        public static readonly string[] mdStopDelayRanges =
          {
            "<= 8", "8 to 15", "15 to 27", "27 to 42",
            "41 to 62", "> 62"
          };
        public static readonly string[] mdStopRanges = {
            "< 0.1", "0.1 to 0.2", "0.2 to 0.3", "0.3 to 0.5",
            "0.5 to 0.7", "0.7 to 1.0", ">= 1.0"
            };
        /// <summary>
        /// Two rows of seven labels each, running from the highest value down to the lowest, as in
        /// mdFuelRanges.
        /// </summary>
        public static readonly string[,] mdSpeedRanges =
          {
            {
            ">= 60", "45 to 60", "30 to 45", "20 to 30",
            "10 to 20", "5 to 10", "< 5"
            },

            {
            ">= 40", "30 to 40", "20 to 30", "15 to 20",
            "10 to 15", "5 to 10", "< 5"
            }
          };
        public static readonly string[,] mdFuelRanges =
          {
            {
            ">= 15", "10 to 15", "8 to 10", "6 to 8",
            "4 to 6", "2 to 4", "< 2"
            },

            {
            ">= 30", "25 to 30", "20 to 25", "15 to 20",
            "10 to 15", "5 to 10", "< 5"
            }
        };
        public static readonly string[] mdQueueRanges =
          {
            "< 1%", "1 to 5%", "5 to 10%", "10 to 20%",
            "20 to 30%", "30 to 50%", "> 50%"
          };
        public static readonly string[] mdBackLogRanges =
          {
            "0", "1 to 10", "11 to 20", "21 to 50",
            "51 to 100", "101 to 200", "> 200"
          };
        /// <summary>
        /// Labels sit only at the odd positions 1, 3 and 5; the even positions hold empty strings.
        /// </summary>
        public static readonly string[] mdQueueLabels =
          {
          string.Empty, "Average", string.Empty, "95th Percentile", string.Empty, "Max Observed", string.Empty
            };

        /// <summary>
        /// Entry 0 is 'Default', and entry n is the text of n for n from 1 to 10.
        /// </summary>
        public static readonly string[] mapstr =
           {
            "Default", "1", "2", "3", "4", "5",
            "6", "7", "8", "9", "10"
        };
        /// <summary>
        /// Marshal.SizeOf returns the unmanaged, marshaled byte size of each struct and is computed
        /// once when the class initializes; the entries follow the history record types by
        /// position, so their order must match that of the types.
        /// </summary>
        public static readonly int[] SIM_HIST_RECORD_SIZES =
        {
            //These were all hard coded sizes perviously added 2 for 2 bytes char
            //HistType
            //The initial size that can be determined statically it is expected that
            //The read or write will then read the array size which could be larger than two and then resize the
            //stream.
            2,
            Marshal.SizeOf(typeof(TVehicleStartNode)),
            Marshal.SizeOf(typeof(TVehiclePositionNode)),
            Marshal.SizeOf(typeof(TVehicleBeginLink)),
            Marshal.SizeOf(typeof(TVehicleRemove)),
            1 , //record record pass phase always just this one value
            Marshal.SizeOf(typeof(TPretimedHist)),
                Marshal.SizeOf(typeof(TActuatedHist)),
                Marshal.SizeOf(typeof(TUnsigHist)),
                Marshal.SizeOf(typeof(SimPedestrianRecord)),
                Marshal.SizeOf(typeof(TActuatedCIHist)),
                Marshal.SizeOf(typeof(TTollVehicleNode)),
                Marshal.SizeOf(typeof(VehInitialStateRecord)),
                Marshal.SizeOf(typeof(SignalInitialStateRecord))

        };
        /// <summary>
        /// Read from GrapHelpUnitUnit when this class initializes, not from this class's own
        /// SIM_SYNCHRO_INI_FOLDER.
        /// </summary>
        public static readonly string iniSect = GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER;

        public static readonly string SIM_DATA_LABLE__ALL = "All";
        public static readonly string[] LaneCodes = { "U", "<", "L", "T", "R", ">" };
        public static readonly int maxArt = 29;
        public static readonly int maxFiles = 200;
        public static readonly int SIM_RECORD_REPAINT_TICKS = 1000;

        //This is the recoded with of 25 seconds from main_form.frm.
        public static readonly int SIM_PLAY_REPAINT_TICKS = 50;

        /// <summary>
        /// 7,200,000 milliseconds is 2 × 3600 × 1000, which is two hours.
        /// </summary>
        public static readonly int gTwoHours = 7200000;
        /// <summary>
        /// Entry 0 is empty, so index 0 shows no recall text.
        /// </summary>
        public static readonly string[] recallstr = { string.Empty, "Min", "Ped", "Max", "Crd", "CMin" };
        /// <summary>
        /// Positions 6 and 9 hold empty strings.
        /// </summary>
        public static readonly string[] turnStr = {
            "U", "L2", "Left", "Thru", "Right", "R2", string.Empty, "Exit", "Sink", string.Empty
        };

        /// <summary>
        /// All four sizes have a 4:3 aspect ratio.
        /// </summary>
        public static readonly SimVideoResolution[] SIM_VIDEO_RESOLUTIONS =
        {
            new SimVideoResolution { mVideoWidth = 320, mVideoHeight = 240 },
            new SimVideoResolution { mVideoWidth = 640, mVideoHeight = 480 },
            new SimVideoResolution { mVideoWidth = 800, mVideoHeight = 600 },
            new SimVideoResolution { mVideoWidth = 1024, mVideoHeight = 768 }
        };

        /// <summary>
        /// The speed doubles at each step, from half speed up to eight times.
        /// </summary>
        public static readonly double[] SIM_VIDEO_PLAY_SPEED = { 0.5, 1.0, 2.0, 4.0, 8.0 };

        // consts used by traffic controller 
        public static readonly string VC_COLUMN_DIVIDER = "\t";
        /// <summary>
        /// With the tab divider, these produce tab-separated lines ended by CR LF.
        /// </summary>
        public static readonly string VC_LINE_END = "\r\n";

        public static readonly int VC_CHANNEL_TYPE_NONE = 0;
        public static readonly int VC_CHANNEL_TYPE_PHASE = 1;
        public static readonly int VC_CHANNEL_TYPE_PED = 2;
        public static readonly int VC_CHANNEL_TYPE_OVERLAP = 3;

        public static readonly int VC_OVERLAP_TYPE_NONE = 0;
        public static readonly int VC_OVERLAP_TYPE_PROTECTED = 1;

        public static readonly int VC_MAX_SIGNAL_HEADS = 48;        // max # of signal heads 1 - P16.16
        public static readonly int VC_MAX_CHANNELS_NUMBER = 16;     // max # of vehicle channels 
        public static readonly int VC_MAX_PHASE_NUMBER = 16;        // max phase # of a vehicle channel
        public static readonly int VC_MAX_OVERLAPS_NUMBER = 16;     // max # of overlaps
        public static readonly int VC_RING_PHASE_NUMBER = 16;       // # of phases in a ring. Used in Reports.frm
        public static readonly int VC_MAX_COMP_PHASE_NUMBER = 8;    // # of VC_MAX_COMP_PHASE_NUMBER phases in 1 comparison ring.
        public static readonly int MAX_VC_CROSSWALK_ID = 9;

        public static readonly int SIM_MAX_LANE_GROUP_INDEX = 54;

        /// <summary>
        /// Entry i is 1 shifted left by i, for i from 0 to 15.
        /// </summary>
        public static readonly int[] bits16 =
        {
        0x1, 0x2, 0x4, 0x8, 0x10, 0x20, 0x40, 0x80, 0x100, 0x200, 0x400, 0x800, 0x1000, 0x2000, 0x4000, 0x8000
      };
    }
}
