using AdditionalClasses;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonEnums;
  
 
namespace SimCommonConstants
{
    /// <summary>
    /// Static readonly fixes only the array references; array elements stay writable, and any
    /// change is seen by every user of this class.
    /// </summary>
    public class SimCommonConstantsUnit
    {
        public static readonly int maxPriorityCall = 4;

        public static readonly int PHASE_COMMITED_TO_AMBIGUOUS = -1;
        public static readonly int maxBarrierClear = 1400;

        // Enumeration constants used to control function calls for
        // handling up or downstream processing
        public static readonly int SIM_DOWN_STREAM = 0;
        public static readonly int SIM_UP_STREAM = 1;

        public static readonly int DEFAULT_CONFLICTING_CIRCLE_LANES = 1;
        public static readonly int DEFAULT_HCM_PLATOON_RATIO = 100;
        public static readonly int DEFAULT_UPSTREAM_FILTERING_FACTOR = 100;
        public static readonly int DEFAULT_STARTUP_LOST_TIME = 20;

        // Real-Time Channelization values.  Do not change these.
        public static readonly int RT_CHANNEL_NONE = 0;
        public static readonly int RT_CHANNEL_YIELD = 1;
        public static readonly int RT_CHANNEL_MERGE = 2;
        public static readonly int RT_CHANNEL_STOP = 3;
        public static readonly int RT_CHANNEL_SIGNAL = 4;

        // Lane-Geometry alignment values.  Do not change these.
        public static readonly int LG_LEFT_ALLIGNMENT = 0;
        public static readonly int LG_RIGHT_ALLIGNMENT = 1;
        public static readonly int LG_LEFT_NO_FORK_ALLIGNMENT = 2;
        public static readonly int LG_RIGHT_NO_FORK_ALLIGNMENT = 3;

        public static readonly int NEW_APPROACH_LANES_NOT_SET = -1;

        //  Band Blocking Constants
        public static readonly int[] BLANK_PHASE_IDS_BLOCK = new int[2 * 2];

        // LightColor tables.  Do not change in any way.
        public static readonly int    
            acWhite = 0,
            acRed = 1, 
            acYellow = 2, 
            acGreen = 3, 
            acCyan = 4,
            acBlue = 5, 
            acPurple = 6, 
            acBlack = 7, 
            acDkGrey = 8,
            acMaroon = 9, 
            acOlive = 10, 
            acDkGreen = 11, 
            acTeal = 12,
            acDkBlue = 13, 
            acDkPurple = 14, 
            acGrey = 15, 
            crByLayer = -2,
            crTransparent = -1;

        /// <summary>
        /// Two rows of four; each second-row value is three times the first-row value in its
        /// column, e.g. 600 = 3 × 200.
        /// </summary>
        public static readonly int[,] LCDists = new int[,]{ { 200, 300, 200, 300 },{ 600, 900, 600, 900 } };

        /// <summary>
        /// Four entries, one per column of LCDists.
        /// </summary>
        public static readonly int[] LCDistsSpeedFactor = new int[] { 0, 30, 20, 40 };

        /// <summary>
        /// Index n gives 10^n for n from 0 to 4; index 5 or more throws IndexOutOfRangeException.
        /// </summary>
        public static readonly int[] s_Power10 = new int[] { 1, 10, 100, 1000, 10000 };

        // Diagnostics
        public static readonly int SIM_DEFAULT_DIST_BETWEEN_DETECTORS = 150;
        public static readonly int SIM_DEFAULT_DETECTOR_SIZE_FT = 6;
        public static readonly int SIM_MAX_BACK_FILE_SIZE = 250; // Max individual file size in Megazbytes
        public static readonly int SIM_MAX_TOTAL_BACK_FILES_SIZE = 500; // Max file size for all background files in memory (Megabytes)
        /// <summary>
        /// 300,000,000 still fits in an int, whose limit is about 2.1 billion.
        /// </summary>
        public static readonly int SIM_MAX_BACK_FILE_PIX_SIZE = 300000000; // Maximum number of pixels in background files
        public static readonly int MAX_FEET_PER_PIXEL = 15000; // Maximum number of feet per pixel in background files 

        public static readonly int SIM_MAX_CHANNEL_INDEX = 16;

        // Defined as maximum number of detectors a phase may have,
        // includes both common and private detectors.
        public static readonly int maxDetect = 64;

        // Defines maximum number of circle lanes for HCM Unsignalized
        public static readonly int MaxCircleLane = 4;

        public static readonly int MAX_PHASE = 32;

        /// <summary>
        /// Eighteen entries with repeated text ("Perm", "Prot", "NA", "custom"), so finding an
        /// index by name returns only the first match.
        /// </summary>
        public static readonly string[] TURN_TYPE_STRINGS = new string[]{ "Split", "Perm", "Prot", "pm+pt",
"D.Pm", "D.P+P", "NA", "custom", "Perm", "Prot", "pm+ov", "pt+ov",
"Over", "Free", "NA", "custom", "Reserved", "Reserved"};

        public static readonly int BingAppID = 2;

        public static readonly int crHand = 4;

        // Converts from an array index to the controller type.
        // This is the opposite of CONTROLLER_TYPE_TO_INDEX.
        public static readonly GrapHelpUnit.ControlTypeEnum[] INDEX_TO_CONTROLLER_TYPE = new GrapHelpUnit.ControlTypeEnum[] { (GrapHelpUnit.ControlTypeEnum.NTCIP_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.PRETIMED_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.ACTUATED_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.SEMI_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.CIRCLE_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.NONE_CONTROLLER_TYPE),
                                                                            (GrapHelpUnit.ControlTypeEnum.BEND_CONTROLLER_TYPE)
                                                                            };

        public static readonly string[] CONTROLLER_TYPE_STRINGS = new string[] {"Pretimed", "Actuated-Uncoordinated", "Semi Act-Uncoord", 
            "Actuated-Coordinated", "Unsignalized", "Roundabout", "Multiple", "None", "Bend", "Reserved"};

        /// <summary>
        /// Ten entries in the same order as CONTROLLER_TYPE_STRINGS; add or reorder both together.
        /// </summary>
        public static readonly string[] CONTROLLER_TYPE_SHORT_STRINGS = new string[] {"Pretimed", "Actd-Uncrd", "Semi Act-Uncrd", 
            "Actd-Coord", "Unsig", "Roundabout", "Multiple", "None", "Bend", "Reserved"};

        // Converts from control type to the array index.  
        // This is the opposite of INDEX_TO_CONTROLLER_TYPE.
        public static readonly short[] CONTROLLER_TYPE_TO_INDEX = new short[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 0};

        // Reference bit values
        public static readonly int CH_BIT_RED = 1;
        public static readonly int CH_BIT_YELLOW = 2;
        public static readonly int CH_BIT_GREEN = 4;
        public static readonly int CH_BIT_FLASH_RED = 8;
        public static readonly int CH_BIT_FLASH_YELLOW = 16;
        public static readonly int CH_BIT_FLASH_GREEN = 32;

        // Map to our reference control options.
        public static readonly string[] refToType = new string[]{ "Begin of Green", "Begin of Yellow", "Begin of Red", "TS2 - 1st Green", "170 style" };

        //Percentile Allocation
        public static readonly int[] SIM_PERCENTILE_ADJUSTMENT = new int[] { 0, 10, 30, 50, 70, 90, 100 };

        // Field widths and start offsets
        public static readonly int[] ldWidth = new int[] { 8, 8, 8, 10, 10, 14, 5, 4, 5, 14, 8, 8, 8, 14, 15, 15, 10, 9, 10 };
        /// <summary>
        /// Both tables have 19 entries and pair up by index. A start is generally the previous
        /// start plus the previous width, e.g. 72 = 67 + 5.
        /// </summary>
        public static readonly int[] ldStart = new int[] { 0, 8, 16, 24, 34, 44, 58, 63, 67, 72, 86, 94, 102, 110, 124, 139, 155, 165, 174 };

        // Real-Time Manual channelization settings
        public static readonly int RT_CHANNELIZED_NONE = 0;
        public static readonly int RT_CHANNELIZED_YIELD = 1;
        public static readonly int RT_CHANNELIZED_FREE = 2;
        public static readonly int RT_CHANNELIZED_STOP = 3;
        public static readonly int RT_CHANNELIZED_SIGNAL = 4;

        /// <summary>
        /// Position matches the RT_CHANNELIZED_* values 0 to 4 above, so a setting indexes its own
        /// name.
        /// </summary>
        public static readonly string[] RT_CHANNELIZED_NAMES = new string[] { "None", "Yield", "Free", "Stop", "Signal" };

        /// <summary>
        /// Mask is 2^26 - 1, covering bits 0-25; the flag below is bit 26 alone, so the two never
        /// overlap. Value &amp; OVERRIDE_DATA_MASK keeps the data, and a non-zero value &amp;
        /// OVERRIDE_DATA_FLAG marks it overridden.
        /// </summary>
        public static readonly int OVERRIDE_DATA_MASK = 67108863; //0x03FFFFFF;  /* lower 26 bits for working table */
        public static readonly int OVERRIDE_DATA_FLAG = 67108864; //0x04000000;  /* indicates working data was over-ridden */

        public static readonly int picWidth = 24, picHeight = 22;

        public static readonly int CM_RECIEVEFILE = 1123;
        public static readonly int CM_SIMULATE = 1124;
        public static readonly int CM_CHECKFORUPDATES = 1125;

        public static readonly int SIM_MIN_BING_ZOOM = 1;
        /// <summary>
        /// Valid zoom levels run from 1 through 19.
        /// </summary>
        public static readonly int SIM_MAX_BING_ZOOM = 19;

        /// <summary>
        /// Equal to int.MaxValue, so adding to it overflows. 1000 lies outside both ±90 and ±180,
        /// so it cannot be taken for a real latitude or longitude.
        /// </summary>
        public static readonly int SIM_INVALID_INTEGER = 0x7FFFFFFF,
    SIM_MAX_LATITUDE = 90,
    SIM_MAX_LONGITUDE = 180,
    SIM_INVALID_LAT_LON = 1000;

        /// <summary>
        /// Each factor is the meter factor divided by a power of ten, e.g. 100 m × 3.28084 =
        /// 328.084 ft.
        /// </summary>
        public static readonly double METER_TO_FEET = 3.28084,
    DECIMETER_TO_FEET = 0.328084,
    gSantimeterToFeet = 0.0328084,
    KILOMETER_TO_MILE = 0.62137; 

        public static readonly int FEET_IN_MILE = 5280;

        public static readonly int SECONDS_IN_HOUR = 3600;

        public static readonly int MAX_REPORT_ROW = 199;

        public static readonly int MAX_NODE_ID = 9999;

        public static readonly string SIM_FATAL_ERROR_LOG = "Fatal";
        public static readonly string SIM_ERROR_LOG = "Error";
        public static readonly string SIM_WARNING_LOG = "Warning";
        public static readonly string SIM_READ_VOLUMES_LOG = "Volumes";
        public static readonly string SIM_INFO_LOG = "Info";
        public static readonly string SIM_TIP_LOG = "Tip";

        public static readonly char SIM_TAB = '\t';
        // Things that we log on each node.
        public static readonly string SIM_NODE_LOG_TOKEN = "Nd. ";

        // Used to copy map text with Bing Map files.
        public static readonly string BING_COPYRIGHT_STRING = " ©2014 Microsoft Corporation AND ©2013 Nokia";

        public static readonly int BING_TEXT_SIZE = 8;
        public static readonly int BING_TEXT_COLOR = 0xff0000;

        public static readonly string SIM_3DVIEWER_EXE_NAME = "3DViewer12.exe";
        public static readonly string SIM_3DVIEWER_WINDOW_TITLE = "3D Viewer 12";

        // Location of ini files for passing messages to other programs.
        public static readonly string SIM_SYNCHRO_INI_FOLDER = "synchro12.ini";
        public static readonly string SIM_3DVIEWER_INI_SECTION = "3DViewer12";
        public static readonly string SIM_PROG_PATH_KEY = "ProgPath";

        // Used to validate file tags
        public static readonly string SIM_FILE_VERSION_4_TAG = "%Synchro4.0%";
        public static readonly string SIM_FILE_VERSION_6_TAG = "%Synchro6.0%";
        public static readonly string SIM_FILE_VERSION_7_TAG = "%Synchro7.0%";
        public static readonly string SIM_FILE_VERSION_9_TAG = "%Synchro9.0%";
        public static readonly string SIM_FILE_VERSION_9_1_TAG = "%Synchro9.1%";
        public static readonly string SIM_FILE_VERSION_10_1_TAG = "%Synchro10.1%";

        // The .NET bool.ToString() converts to "True" or "False".  So create constants
        // for text file compatibility.  "true" and "false" are for XML files and config
        // files and other areas we want to be lower case.
        public static readonly string SIM_TRUE_STRING = "true";
        public static readonly string SIM_FALSE_STRING = "false";
        /// <summary>
        /// 0.1 has no exact binary double form, so adding ten steps does not give exactly 1.0;
        /// compare times with a tolerance.
        /// </summary>
        public static readonly double SIM_TIME_STEP = .1;

        /// <summary>
        /// Shares -1 with PHASE_COMMITED_TO_AMBIGUOUS and NEW_APPROACH_LANES_NOT_SET, so a bare -1
        /// cannot tell them apart.
        /// </summary>
        public static readonly int FREE_PHASE_ID = -1;
        
        public static readonly int DEFAULT_SATURATION_FLOW_RATE = 1900;

        public static readonly Color SIGNAL_GREEN_COLOR = DelphiFunctions.IntToColor(5878272);
        public static readonly Color SIGNAL_YELLOW_COLOR = DelphiFunctions.IntToColor(896254);
        public static readonly Color SIGNAL_RED_COLOR = DelphiFunctions.IntToColor(5298);

        public static readonly string START_VIDEO_RECORDING_HINT = "Record Video";
        public static readonly string STOP_VIDEO_RECORDING_HINT = "Stop Video Recording";

        // This table used to define approach labels based on world points.
        public static readonly string[] APPROACH_WORLD_POINT_LABELS = new string[] { "NE", "NB", "NW", "EB", "PED", "WB", "SE", "SB", "SW" };

        // This extended array is just to safely implement a repeat of the pattern.
        public static readonly int[] APPROACH_BY_CIRCLE_ORDER = new int[] { 1, 2, 3, 6, 9, 8, 7, 4, 5, 1, 2, 3, 6, 9, 8, 7, 4, 5 };

        // Clockwise and counter clockwise travel around our 9 approach table.
        public static readonly int[] NEXT_CCW_APPROACH_ID = new int[] { 2, 3, 6, 1, 5, 9, 4, 7, 8 };
        /// <summary>
        /// Entry i holds the neighbour of approach ID i + 1, so subtract 1 from an ID before
        /// indexing. This table and NEXT_CCW_APPROACH_ID are exact inverses: CCW of 1 is 2 and CW
        /// of 2 is 1. ID 5 maps to itself in both, so edit them together.
        /// </summary>
        public static readonly int[] NEXT_CW_APPROACH_ID = new int[] { 4, 1, 2, 7, 5, 3, 8, 9, 6 };

        // Distance of each of the 9 approaches from NW, in eighths.
        public static readonly int[] APPROACH_EIGHTS_FROM_NW = new int[] { 2, 1, 0, 3, 0, 7, 4, 5, 6 };

        // Shell special folder id for the user's documents folder.
        public static readonly int CSIDL_PERSONAL = 5;

        public static readonly string RUN_KEY = "-Run";
    }
}
