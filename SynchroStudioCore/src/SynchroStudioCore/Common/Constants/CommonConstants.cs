/*
 * Collects shared settings in one part of the partial CommonConstants class: sentinel and wildcard
 * values, limits for HCM, simulation history and property sheets, integer colors, UI and log
 * strings, position-ordered label tables, block-offset search lists and small enums for
 * two-way-stop calculations. The only behaviour is IsNotDefined, which rounds a double and
 * compares it with the NOT_DEFINED sentinel declared further down. Four fields are const and are
 * copied into callers at compile time. The rest are static readonly and are set once, in textual
 * order, during type initialization, which matters where one field copies another.
 */
using System;

namespace SynchroStudioCore.Common.Constants
{
    public partial class CommonConstants
    {
        /// <summary>
        /// WAIT_TOP_LINK_LANE_ID shares -1 with NO_DESTINATION_LANE_ID and NO_DESTINATION_CURVE_ID
        /// further down, so a bare comparison with -1 cannot tell these meanings apart. Being
        /// const, these four values are baked into calling code, so changing one needs callers
        /// rebuilt.
        /// </summary>
        public const int WAIT_TOP_LINK_LANE_ID = -1;
        public const int WAIT_MID_LINK_LANE_ID = -2;
        public const int ALL_APPROACHES = 0;
        public const int MIN_ELEVATION = -600000;

        /// <summary>
        /// Rounds to the nearest whole number, with halves going away from zero, then compares with
        /// NOT_DEFINED (Int32.MinValue) widened to double. Inputs from just above -2147483648.5 up
        /// to -2147483647.5 count as undefined: -2147483647.5 rounds to -2147483648 and returns
        /// true, while -2147483648.5 rounds to -2147483649 and returns false. NaN rounds to NaN,
        /// which equals nothing, so it returns false. NOT_DEFINED is read at call time, after type
        /// initialization, so its later declaration does not matter here.
        /// </summary>
        public static bool IsNotDefined(double aInput)
        {
            return Math.Round(aInput, MidpointRounding.AwayFromZero) == NOT_DEFINED;
        }

        public static readonly SynchroColor TEMP_BLUE_COLOR = SynchroColor.Blue;
        public static readonly int MAX_FEET_PER_PIXEL = 15000;
        public static readonly string NotAvailable = "Not Available";

        public static readonly string THEME_ASSEMBLY_NAME = "DevExpress.Xpf.Themes.SynchroTheme.v23.1";

        public static readonly string MSG_TYPE_PROXY_SETTINGS = "Proxy Settings: ";
        public static readonly string MSG_TYPE_CUSTOM_PROXY_SETTINGS = "Custom Proxy Settings: ";
        public static readonly string MSG_INVALID_PROXY_SERVER = "A proxy is enabled but the proxy server IP address has not been defined. Bing maps may not function as expected.";
        /// <summary>
        /// The $ prefix has no placeholders, so this stays a fixed string; braces added to its text
        /// would become interpolation holes.
        /// </summary>
        public static readonly string MSG_INVALID_PROXY_PORT = $"A proxy is enabled but the proxy port has not been defined or is invalid (must be greater than or equal to zero). Bing maps may not function as expected.";
        public static readonly string TIMINGS_LOG_TYPE = "Timings";
        public static readonly string TIMINGS_LOCKED_VALUE_MESSAGE = "Timings locked, value can't be changed.";
        public static readonly string TIMINGS_LOCKED_OPTIMIZATION_MESSAGE = "Timings locked, optimization can't be performed.";
        public static readonly string TIMINGS_LOCKED_ATMS_IMPORT_MESSAGE = "Timings locked, ATMS timings can't be imported.";
        public static readonly string TIMINGS_LOCKED_TEMPLATES_MESSAGE = "Timings locked, templates can't be set.";
        public static readonly string TIMINGS_LOCKED_CLUSTERS_MESSAGE = "Timings locked, clusters can't be set.";
        public static readonly string TIMINGS_LOCKED_RING_BARRIER_MESSAGE = "Timings locked, rings and barriers can't be set.";
        public static readonly string HCM_TWSC_MAJOR_STREET_THRU_LANE_COUNT = "Research does not support more than 3 through lanes at a major street approach.";
        public static readonly string HCM_TWSC_MINOR_STREET_LANE_COUNT = "Research does not support more than 3 lanes at a minor street approach.";
        public static readonly string MSG_HCM_VOL_LESS_THAN_RTOR = "The volume of the right movement cannot be less than the right turn on red volume.";
        public static readonly string MSG_HCM_RTOR_FOR_RIGHTMOST_ONLY = "Right turn on red volume can only be set for rightmost movement.";
        /// <summary>
        /// Both cycle-length bounds are ints in the scaled units the _X10 suffix names, so a value
        /// must be scaled the same way before it is compared with them. An unscaled value would be
        /// off by a factor of ten against 40 and 4990.
        /// </summary>
        public static readonly int HCM_CYCLE_LENGTH_MIN_X10 = 40;
        public static readonly int HCM_CYCLE_LENGTH_MAX_X10 = 4990;
        public static readonly string HCM_CYCLE_LENGTH_EXCEEDED_MESSAGE = "Cycle length is greater than currently supported by computation.";



        public static readonly int MAX_RECENT_FILES_SAVED = 6;

        public static readonly int ALL_NODES = 0;
        public static readonly int PHASE_COMMITED_TO_AMBIGUOUS = -1;

        public static readonly string MSG_SIM_HST_FILE_NOT_VALID = "History file is not valid. The simulation will not continue until there is a valid recording";
        public static readonly string MSG_TYPE_WARNING = "Warning";

        public static readonly int histVersion = 124;
        public static readonly int wrBufSize = 200000;
        public static readonly int cWrBufLeft = 5000;
        public static readonly int cWrBufIncr = 6000;
        public static readonly int rdBufSize = 100000;
        public static readonly int cReadAllowed = 2000;
        public static readonly int cRdBufIncr = 50000;
        /// <summary>
        /// A full run of slices covers 172800 × 5 = 864000 decseconds, a product that still fits
        /// easily in an int.
        /// </summary>
        public static readonly int SLICES_MAX_NUMBER = 172800;
        public static readonly int DECSECONDS_PER_SLICE = 5;
        public static readonly int MAX_VEH_ROUTE_STEP = 10;
        public static readonly int maxDetect = 64;
        /// <summary>
        /// The three CM_ ids are consecutive, 1123 to 1125, and must stay distinct from each other
        /// for any comparison against them to pick one.
        /// </summary>
        public static readonly int CM_RECIEVEFILE = 1123;
        public static readonly int CM_SIMULATE = 1124;
        public static readonly int CM_CHECKFORUPDATES = 1125;
        public static readonly int picWidth = 24;
        public static readonly int picHeight = 22;
        public static readonly int SIM_MAX_LANE_ID = 31;
        public static readonly string HELP_URL = "https://online.vendor.example/synchro/SynchroHelpv12.asp";
        public static readonly string USER_GUIDE_URL = "https://online.vendor.example/synchro/SynchroUserGuideV12.asp";

        public static readonly string SYNCHRO_APP_NAME = "SynchroStudio";
        public static readonly string SYNCHRO_NEW_FILE_NAME = "noname.sav";

        public static readonly string EXTERNAL_LOG_WEBSITE = "online.vendor.example";
        public static readonly int PROP_SHEET_MAX_COMBO = 50;
        public static readonly int PROP_SHEET_MAX_COL = 44;
        public static readonly int PROP_SHEET_MAX_ROW = 80;
        /// <summary>
        /// ZTable holds 50 floats rising from 0.000 to 2.330 without ever decreasing. Index lookups
        /// must stay within 0 to 49, and a search over it can rely on the sorted order.
        /// </summary>
        public static readonly float[] ZTable = new float[] { (float)0.000000, (float)0.025000, (float)0.050000, (float)0.075000, (float)0.100000,(float) 0.126000,(float) 0.151000, (float)0.177000, (float)0.203000,(float)0.227000,(float) 0.253000,(float)0.279000, (float)0.305000, (float)0.332000,(float)0.358000, (float)0.385000, (float)0.413000, (float)0.440000, (float)0.467000, (float)0.495000, (float)0.525000, (float)0.553000, (float)0.583000, (float)0.613000, (float)0.643000,(float)0.675000,(float) 0.706000,(float)0.739000,(float) 0.779000,(float)0.803000,(float) 0.842000,(float)0.876000,(float) 0.915000,(float) 0.955000,(float) 0.995000, (float)1.036000,(float) 1.080000, (float)1.127000,(float) 1.175000, (float)1.226000,(float) 1.282000,(float) 1.341000,(float) 1.405000,(float) 1.475000,(float) 1.555000,(float) 1.645000, (float)1.751000, (float)1.881000,(float) 2.054000, (float)2.330000 };
        public static readonly int SERVER_NOT_FOUND = -32767;

        public static readonly string REGISTRY_PRODUCT_KEY = "SynchroPlusSimTraffic10";

        public static readonly double DEFAULT_US_LATITUDE = 39.8097343;
        public static readonly double DEFAULT_US_LONGITUDE = -98.5556199;
        public static readonly int PREVIEW_ZOOM_DEFAULT_SELECT = 4;

        /// <summary>
        /// Several colors repeat one integer: STOP_YIELD_SIGN_COLOR, TIMING_PIC_RED_COLOR and
        /// SIGNAL_RED_COLOR are all 5298, and INFO_LABEL_UNSIG_BACKGROUND_COLOR equals
        /// GRID_EVEN_ROW_COLOR. Each is its own field, so editing one does not change the others.
        /// </summary>
        public static readonly int STOP_YIELD_SIGN_COLOR = 5298;
        public static readonly int INFO_LABEL_SIGNALIZED_BACKGROUND_COLOR = 16777215;
        public static readonly int INFO_LABEL_UNSIG_BACKGROUND_COLOR = 15062449;
        public static readonly int GRID_HEADER_COLOR = 13218688;
        public static readonly int GRID_EVEN_ROW_COLOR = 15062449;
        public static readonly int GRID_HEADER_COLOR_2 = 11070463;
        public static readonly int GRID_EVEN_ROW_COLOR_2 = 11070463;
        public static readonly int GRID_HEADER_BORDER_COLOR = 14540253;
        public static readonly int GRID_ROW_BORDER_COLOR = 14540253;
        public static readonly int GridHeaderFontColor = 0;
        public static readonly int GridHeaderFontSize = 10;
        public static readonly string GridHeaderFontName = "Microsoft Sans Serif";
        public static readonly int GridDetailFontSize = 8;
        public static readonly string GridDetailFontName = "Microsoft Sans Serif";

        /// <summary>
        /// These three match SIGNAL_GREEN_COLOR, SIGNAL_YELLOW_COLOR and SIGNAL_RED_COLOR value for
        /// value, but they are separate fields, so both sets must be edited to keep them alike.
        /// </summary>
        public static readonly int TIMING_PIC_GREEN_COLOR = 5878272;
        public static readonly int TIMING_PIC_YELLOW_COLOR = 896254;
        public static readonly int TIMING_PIC_RED_COLOR = 5298;
        public static readonly int gSignHeight = 200;
        public static readonly int maxPriorityCall = 4;
        public static readonly string STRING_YES = "Yes";
        public static readonly string STRING_NO = "No";
        public static readonly string STRING_STOP = "Stop";

        /// <summary>
        /// The four movement letters follow the same U, L, T, R order as TWSCLaneId values 0 to 3,
        /// so a table indexed by that enum can be filled in this order.
        /// </summary>
        public static readonly string LANE_MOVEMENT_U_TURN = "U";
        public static readonly string LANE_MOVEMENT_LEFT = "L";
        public static readonly string LANE_MOVEMENT_THRU = "T";
        public static readonly string LANE_MOVEMENT_RIGHT = "R";
        public static readonly string HCM_TWSC_MAJOR_1 = "Major 1";
        public static readonly string HCM_TWSC_MAJOR_2 = "Major 2";
        public static readonly string HCM_TWSC_MINOR_1 = "Minor 1";
        public static readonly string HCM_TWSC_MINOR_2 = "Minor 2";

        /// <summary>
        /// HCM6TH_TYP and HCM7TH_TYP end with a space and HCM2010_TYP does not, so exact string
        /// comparisons and concatenations must keep that trailing space as written.
        /// </summary>
        public static readonly string HCM2010_TYP = "HCM 2010";
        public static readonly string HCM6TH_TYP = "HCM 6th ";
        public static readonly string HCM7TH_TYP = "HCM 7th ";
        public static readonly string HCM7TH_GRID_VEHICLE_TITLE = "HCM 7th Vehicle Mode";
        public static readonly string HCM6TH_GRID_VEHICLE_TITLE = "HCM 6th Vehicle Mode";
        public static readonly string HCM2010_GRID_VEHICLE_TITLE = "HCM 2010 Vehicle Mode";
        
        public static readonly string HCM_NODE_CONTROL_TYPE_AWSC = "AWSC";
        public static readonly string HCM_NODE_CONTROL_TYPE_TWSC = "TWSC";

        public static readonly string HCM7TH_AWSC_NO_MOVEMENT_INFO = "No movement information to run AWSC HCM 7th Edition methodology.";
        public static readonly string HCM7TH_TWSC_NO_MOVEMENT_INFO = "No movement information to run TWSC HCM 7th Edition methodology.";
        public static readonly string HCM6TH_AWSC_NO_MOVEMENT_INFO = "No movement information to run AWSC HCM 6th Edition methodology.";
        public static readonly string HCM6TH_TWSC_NO_MOVEMENT_INFO = "No movement information to run TWSC HCM 6th Edition methodology.";
        public static readonly string HCM2010_AWSC_NO_MOVEMENT_INFO = "No movement information to run AWSC HCM 2010 Edition methodology.";
        public static readonly string HCM2010_TWSC_NO_MOVEMENT_INFO = "No movement information to run TWSC HCM 2010 Edition methodology.";

        public static readonly string HCM7TH_AWSC_TOO_MANY_APPROACHES = "HCM 7th Edition methodology does not support more than four approaches.";
        public static readonly string HCM6TH_AWSC_TOO_MANY_APPROACHES = "HCM 6th Edition methodology does not support more than four approaches.";
        public static readonly string HCM2010_AWSC_TOO_MANY_APPROACHES = "HCM 2010 Edition methodology does not support more than four approaches.";

        public static readonly string SYMBOL_VOLUME_EXCEEDS_CAPACITY = "~";
        public static readonly string SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON = "*";
        public static readonly string SYMBOL_DELAY_EXCEEDS_300_SECONDS = "$";
        public static readonly string SYMBOL_COMPUTATION_UNDEFINED = "+";
        public static readonly string SYMBOL_DASH = "-";
        /// <summary>
        /// This is a double, so dividing by it keeps fractions: 90 / SECONDS_IN_MINUTE gives 1.5,
        /// where dividing by an int 60 would give 1.
        /// </summary>
        public static readonly double SECONDS_IN_MINUTE = 60;


        /// <summary>
        /// The 2010, 6th and 7th edition limits are separate fields with identical values. In each
        /// edition the approach-delay cap is 99999, while the TWSC cap is 9999, ten times smaller.
        /// </summary>
        public static readonly int HCM2010_MAX_FLOW_RATE = 9999;
        public static readonly int HCM2010_MAX_CAPACITY = 9999;
        public static readonly int HCM2010_MIN_CAPACITY = 1;
        public static readonly int HCM2010_MAX_APP_DELAY = 99999;
        public static readonly int HCM2010_MAX_APP_DELAY_TWSC = 9999;

        public static readonly int HCM6th_MAX_FLOW_RATE = 9999;
        public static readonly int HCM6th_MAX_CAPACITY = 9999;
        public static readonly int HCM6th_MIN_CAPACITY = 1;
        public static readonly int HCM6th_MAX_APP_DELAY = 99999;
        public static readonly int HCM6th_MAX_APP_DELAY_TWSC = 9999;

        public static readonly int HCM7th_MAX_FLOW_RATE = 9999;
        public static readonly int HCM7th_MAX_CAPACITY = 9999;
        public static readonly int HCM7th_MIN_CAPACITY = 1;
        public static readonly int HCM7th_MAX_APP_DELAY = 99999;
        public static readonly int HCM7th_MAX_APP_DELAY_TWSC = 9999;


        public static readonly int MINIMUM_WIDTH_OF_MEDIAN_REFUGE_ISLAND = 5;

        //HCM 7th changed it from 5 to 6
        public static readonly int MINIMUM_WIDTH_OF_MEDIAN_REFUGE_ISLAND_HCM7TH = 6;

        /// <summary>
        /// NOT_DEFINED is static readonly rather than const, so it cannot appear as a case label or
        /// a default parameter value. It is Int32.MinValue, which has no positive counterpart:
        /// negating it in unchecked code yields the same value, and in checked code it throws
        /// OverflowException.
        /// </summary>
        public static readonly int NOT_DEFINED = Int32.MinValue;
        /// <summary>
        /// Stored as float: widened to double it reads about 0.0799999982, not exactly 0.08, which
        /// shows up in equality tests against a double 0.08.
        /// </summary>
        public static readonly float HCM7th_DEFAULT_KFACTOR = 0.08f;
        public static readonly int DELAY_MIN_VALUE = 0;
        public static readonly int DELAY_MAX_VALUE = 1000;
        /// <summary>
        /// APPROACH_DELAY_ERROR_VALUE (9999) sits far above DELAY_MAX_VALUE (1000) and equals each
        /// edition's MAX_APP_DELAY_TWSC, so a delay of 9999 does not by itself show which of these
        /// produced it.
        /// </summary>
        public static readonly int APPROACH_DELAY_ERROR_VALUE = 9999;

        #region Simulation constants

        public static readonly int gMaxLaneCurveId = 32; // the largest possible value for Lanes_t

        public static readonly int NO_DESTINATION_LANE_ID = -1;
        public static readonly int NO_DESTINATION_CURVE_ID = -1;

        /// <summary>
        /// SIM_TAB is a char, not a string, so it fits char overloads such as String.Split(char).
        /// </summary>
        public static readonly char SIM_TAB = '\t';

        public static readonly string SIM_FATAL_ERROR_LOG = "Fatal";
        public static readonly string SIM_ERROR_LOG = "Error";
        public static readonly string SIM_WARNING_LOG = "Warning";
        public static readonly string SIM_READ_VOLUMES_LOG = "Volumes";
        public static readonly string SIM_INFO_LOG = "Info";
        public static readonly string SIM_TIP_LOG = "Tip";

        public static readonly string SIM_NODE_LOG_TOKEN = "Nd. ";

        #endregion

        #region Location Editor
        /// <summary>
        /// The CR_ codes run 1 to 8 with no zero. CR_HAND and crHand further down are both 4 but
        /// are separate fields, so editing one leaves the other unchanged.
        /// </summary>
        public static readonly int CR_ADD_LINK = 1;
        public static readonly int CR_MOVE = 2;
        public static readonly int CR_SPLITTER = 3;
        public static readonly int CR_HAND = 4;
        public static readonly int CR_OFFSET = 5;
        public static readonly int CR_UP_DOWN = 6;
        public static readonly int CR_LAG_SWAP = 7;
        public static readonly int CR_LOCATION_PIN = 8;
        #endregion

        public static readonly int maxBarrierClear = 1400;

        public static readonly int SIGNAL_GREEN_COLOR = 5878272;
        public static readonly int SIGNAL_YELLOW_COLOR = 896254;
        public static readonly int SIGNAL_RED_COLOR = 5298;

        public static readonly int BingAppID = 2;

        public static readonly int crHand = 4;

        //Video Recording Buttons
        public static readonly string START_VIDEO_RECORDING_HINT = "Record Video";
        public static readonly string STOP_VIDEO_RECORDING_HINT = "Stop Video Recording";

        public static readonly string ExceptionSaveMessage = "Synchro encountered an unexpected error during this session. Please save this file as a different name to preserve data integrity. Your existing file will not be modified and is still available.";
        public static readonly int MAX_FILES = 100;
        public static readonly int MAX_ARTERIAL = 199;

        // Crystal Report Constants
        public static readonly string CRYSTAL_REPORT_FILE_NAME = "Reports/crystal_report.txt";

        // File name for Crystal Reports file parser executable
        public static readonly string CRYSTAL_REPORT_PARSER = "SyncroCR_Parses.exe";

        /// <summary>
        /// Each table's text is tied to its position, for example gridlocks[2] is "1 veh", so
        /// reordering entries changes what each index maps to. readonly fixes only the array
        /// reference, so the elements can still be overwritten.
        /// </summary>
        public static readonly string[] alignments = { "Left", "Right", "L NA", "R NA" };
        public static readonly string[] gridlocks = { "No", "Yes", "1 veh", "2 veh" };
        public static readonly string[] detectTypes = { "", "Call", "Extend", "Cl+Ex" };
        /// <summary>
        /// TTermCodes and TTermCodesShort both hold ten entries in the same order, so one index
        /// gives a long and a short form of one label: index 2 is "Gap Out" and "Gap", and index 9
        /// is "Coordinated" and "Coord".
        /// </summary>
        public static readonly string[] TTermCodes = { "Skip", "Min", "Gap Out", "Simul. Gap", "Hold", "Max Out", "Ped", "Max Recall", "Dwell", "Coordinated" };
        public static readonly string[] TTermCodesShort = { "Skip", "Min", "Gap", "SGap", "Hold", "Max", "Ped", "MaxR", "Dwell", "Coord" };

        // Unsignalized data
        public static readonly string[] UNSIGNAL_TYPE_STRINGS = { "Free", "Stop", "Yield" };
        public static readonly string[] MEDIAN_STORAGE_STRINGS = { "0", "1", "2" };
        public static readonly string[] YEILD_POINT_TYPE_STRINGS = { "Single", "Flexible", "By Phase" };

        public static readonly string[] COORDINATION_MODE_STRINGS = { "Fixed", "Float", "Custom" };

        /// <summary>
        /// The right-channel types run 0 to 4, with NONE at 0, so an int field that was never
        /// assigned reads as NONE.
        /// </summary>
        public static readonly int RIGHT_CHANNEL_TYPE_NONE = 0;
        public static readonly int RIGHT_CHANNEL_TYPE_YEILD = 1;
        public static readonly int RIGHT_CHANNEL_TYPE_MERGE = 2;
        public static readonly int RIGHT_CHANNEL_TYPE_STOP = 3;
        public static readonly int RIGHT_CHANNEL_TYPE_SIGNALIZED = 4;
        public static readonly int NO_DESIRED_OFFSET = -1;

        //Scenario Specific Constants
        public static readonly int SCENARIO_MARKER_WIDTH = 16;
        public static readonly int SCENARIO_MARKER_HEIGHT = 16;

        //Right Legend Images
        public static readonly int MARKER_NETWORK_IMG_INDEX = 0;
        public static readonly int MARKER_SCENARIO_IMG_INDEX = 1;
        public static readonly int MARKER_MIXED_IMG_INDEX = 2;
        public static readonly int SYNCHRO_GREEN = 4616993;

        /// <summary>
        /// Eight colors are built through SynchroColor.FromIntBGR during type initialization; an
        /// index outside 0 to 7 throws IndexOutOfRangeException.
        /// </summary>
        public static readonly SynchroColor[] DEFAULT_SCENARIO_PALETTE=new SynchroColor[] { SynchroColor.FromIntBGR(13434854),
            SynchroColor.FromIntBGR(16777164),
            SynchroColor.FromIntBGR(16764134),
            SynchroColor.FromIntBGR(13421823),
            SynchroColor.FromIntBGR(14286796),
            SynchroColor.FromIntBGR(16767436),
            SynchroColor.FromIntBGR(15912191),
            SynchroColor.FromIntBGR(13431551)
        };
        /// <summary>
        /// Copies SYNCHRO_GREEN while the type initializes. This works because static readonly
        /// initializers run in textual order and SYNCHRO_GREEN's initializer appears above in this
        /// file; moving SYNCHRO_GREEN below would leave this field at 0.
        /// </summary>
        public static readonly int SCENARIO_NO_COLOR = SYNCHRO_GREEN; // Default

        #region SynchroStudio Service Calls Constants

        public static readonly string SynchroSupportMessage = "Error occurred, please try again and if issue persists please contact Synchro team.";
        public static readonly string SynchroTripGenerationSupportMessage = "Error occurred in Trip Generation, please try again and if issue persists please contact Synchro team.";

        #endregion

        #region Undo Model Constants

        public static readonly int MAX_UNDO = 100;

        #endregion

        #region Metric Logging

        public static readonly string METRIC_LOG_SERVICE = "/MetricLog/DoLogXMLMetric.asp";
        public static readonly string METRIC_CACHE_FOLDER = "MetricCache";
        public static readonly int METRIC_FILE_LIMIT = 1000;

        #endregion


        #region Block offset parameters
        public static readonly int PHASE_BLOCK_MIN_INDEX = 1;
        /// <summary>
        /// The six offset lists that follow are all six entries long, so one index addresses each
        /// of them alike. For example, index 4 gives steps 40, 20 and 10 and centers 90 and 70
        /// across the passes. Where a pass step is 0, as at indexes 0 and 1 of OffsetsPass3step,
        /// the matching center entry is 0 too.
        /// </summary>
        public static readonly int PHASE_BLOCK_MAX_INDEX = 4;
        // offset increment values for 1st pass
        public static readonly System.Collections.Generic.IReadOnlyList<int> OffsetsPass1step = new[] { 40, 10, 40, 20, 40, 10 };
        // offset search left or right for block for second pass
        public static readonly System.Collections.Generic.IReadOnlyList<bool> OffsetsPass1LdLg = new[] { true, true, true, true, true, true };
        // offset center first pass, if turned off only one way
        public static readonly System.Collections.Generic.IReadOnlyList<int> OffsetsPass2CF = new[] { 0, 0, 90, 90, 90, 90 };
        // offset step for second pass
        public static readonly System.Collections.Generic.IReadOnlyList<int> OffsetsPass3step = new[] { 0, 0, 10, 10, 20, 10 };
        // offset search left or right 2nd pass
        public static readonly System.Collections.Generic.IReadOnlyList<bool> OffsetsPass3LdLg = new[] { true, true, false, true, false, true };
        // offset center second pass section 3
        public static readonly System.Collections.Generic.IReadOnlyList<int> OffsetsPass4CF = new[] { 0, 0, 0, 0, 70, 70 };
        // offset 3rd pass step 
        public static readonly System.Collections.Generic.IReadOnlyList<int> OffsetsPass5step = new[] { 0, 0, 0, 0, 10, 10 };
        // offset search left or right 3rd pass
        public static readonly System.Collections.Generic.IReadOnlyList<bool> OffsetsPass5LdLg = new[] { true, true, true, true, true, true };
        #endregion

        public enum TWSCLaneId
        {
            UTurn = 0,
            Left = 1,
            Thru = 2,
            Right = 3
        }

        /// <summary>
        /// Major2 is 4, one past TWSCLaneId's largest value of 3. So Major1 plus a lane id gives 0
        /// to 3 and Major2 plus a lane id gives 4 to 7, with no overlap.
        /// </summary>
        public enum TWSCMajorLaneId
        {
            Major1 = 0,
            Major2 = 4
        }

        /// <summary>
        /// Column ids start at 1; TWSCCommon.GetApproachDirection returns a label only for Column1.
        /// </summary>
        public enum TWSCPedColumnId
        {
            Column1 = 1,
            Column2 = 2
        }

        /// <summary>
        /// These values are one-based: GetApproachDirection subtracts one to index its list, so
        /// FirstFreeApproach reads entry 0.
        /// </summary>
        public enum TWSCPedFreeApproachNo
        {
            FirstFreeApproach = 1,
            SecondFreeApproach = 2
        }

        /// <summary>
        /// Pedestrian lane ids leave out the U-turn, so each value is one less than the TWSCLaneId
        /// of the same movement: Left is 0 here and 1 there.
        /// </summary>
        public enum TWSCPedLaneId
        {
            Left = 0,
            Thru = 1,
            Right = 2
        }

        /// <summary>
        /// Only TWSC_ABNORMAL_TERM is negative, so a result below zero separates abnormal ends from
        /// the non-negative outcomes.
        /// </summary>
        public enum TWSCCalcReturn
        {
            TWSC_ABNORMAL_TERM = -1,
            TWSC_ERROR_NONE = 0,
            TWSC_ERROR_NOT_COMPLIANT = 1,
            TWSC_DELAY_EXCEEDS_THRESHOLD = 2
        }
    }
}
