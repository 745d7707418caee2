/*
 * Gathers application-wide values as static members: fixed limits, labels, packed colors and
 * lookup tables, plus shared mutable state such as the main view, the current project and
 * simulation settings that start at zero. The folder methods join the product folder name, and
 * then a sub-folder, onto base folders from CommonFoldersUnit. Each one adds a trailing backslash
 * so its result can be extended by plain concatenation. initialization creates the two local base
 * folders on disk, while the other path methods only compute strings. gCurrentNet reads the active
 * network through gCurrentProject, so it stays null until a project is assigned.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Map.Native;
using AdditionalClasses;
using CommonFolders;
using MainViewInterface;
using SynchroStudio.Models.V12.Interfaces;
using SynchroStudio.Models.V12.Core;

namespace CommonConstants
{
    public class CommonConstantsUnit
    {
        /// <summary>
        /// These are const, unlike the static readonly fields below, so their values are copied
        /// into every calling assembly; changing them means rebuilding those callers.
        /// </summary>
        public const int WAIT_TOP_LINK_LANE_ID = -1;
        public const int WAIT_MID_LINK_LANE_ID = -2;

        /// <summary>
        /// Shared global that stays null until some caller assigns it; every reader sees the same
        /// instance.
        /// </summary>
        public static IMainView MainView { get; set; }

        /// <summary>
        /// Returns null when no project is set, otherwise casts gCurrentProject to TCProject, so a
        /// project of any other IBase implementation makes this getter throw InvalidCastException.
        /// </summary>
        public static IBase gCurrentNet
        {
            get
            {
                if (gCurrentProject == null)
                    return null;
                return ((TCProject)gCurrentProject).ActiveNetwork;
            }
            set
            {
            }
        }

        /// <summary>
        /// Backing state for gCurrentNet; null means no project is open.
        /// </summary>
        public static IBase gCurrentProject { get; set; }

        /// <summary>
        /// Rounds half away from zero before comparing with NOT_DEFINED (int.MinValue), so values
        /// near the marker also count: -2147483648.4 and -2147483647.5 both round to -2147483648
        /// and return true, while -2147483647.4 rounds to -2147483647 and returns false.
        /// </summary>
        public static bool IsNotDefined(double aInput)
        {
            return Math.Round(aInput, MidpointRounding.AwayFromZero) == NOT_DEFINED;
        }

        /// <summary>
        /// These limits are static readonly rather than const, so they are read from this class at
        /// run time and cannot be used in switch case labels or attribute arguments.
        /// </summary>
        public static readonly int histVersion = 73;
        public static readonly int wrBufSize = 200000;
        public static readonly int cWrBufLeft = 5000;
        public static readonly int cWrBufIncr = 6000;
        public static readonly int rdBufSize = 100000;
        public static readonly int cReadAllowed = 2000;
        public static readonly int cRdBufIncr = 50000;

        public static readonly int ALL_NODES = 0;
        public static readonly int PHASE_COMMITED_TO_AMBIGUOUS = -1;


        /*********************MAX & MIN CONSTANTS**************************/
        public static readonly int SLICES_MAX_NUMBER = 720 * 4 * 60;

        public static readonly int DECSECONDS_PER_SLICE = 5;
        public static readonly int MAX_VEH_ROUTE_STEP = 10;

        public static readonly int maxDetect = 64;
        /******add horizontal constants for LssTimForm****/
        public static readonly int CM_RECIEVEFILE = 1123;
        /// <summary>
        /// Command ids continue the run started by CM_RECIEVEFILE: 1123, 1124, 1125.
        /// </summary>
        public static readonly int CM_SIMULATE = 1124;
        public static readonly int CM_CHECKFORUPDATES = 1125;
        public static readonly int picWidth = 24;
        public static readonly int picHeight = 22;

        public static readonly int SIM_MAX_LANE_ID = 31;

        public static readonly string HELP_URL = "https://www.vendor.example/synchro-help-v11.html/";
        public static readonly string SYNCHRO_STUDIO_NAME = "Synchro Studio 12";
        public static readonly string SAMPLEFILES_FOLDER = "Sample Files";
        public static readonly string SYNCHRO_APP_NAME = "SynchroStudio";
        public static readonly string SYNCHRO_NEW_FILE_NAME = "noname.sav";
        public static readonly string EXTERNAL_LOG_WEBSITE = "online.vendor.example";
        public static readonly string EXCEPTION_LOG_FOLDER = "Logs";
        public static readonly string EXCEPTION_LOG_FILENAME = "ErrorLog.txt";
        public static readonly int EXCEPTION_LOG_MAX_SIZE = 500000; //bytes
        public static readonly char EXCEPTION_LOG_DELIMITER = '\t';
        public static readonly string EXCEPTION_LOG_SERVICE = @"/ExceptionLogging/DoLogException.asp?";
        public static readonly string BING_CACHE_FOLDER = "BingCache";

        /// <summary>
        /// Joins the base folder and the product name by plain concatenation, so the base must
        /// already end in a separator. A backslash is added only when the joined string lacks one,
        /// and indexing the last character cannot fail because the name is not empty. Example:
        /// D:\Shared\ gives D:\Shared\Synchro Studio 12\. The base folder call runs up to four
        /// times per call.
        /// </summary>
        public static string SynchroCommonDocumentsFolder()
        {
            if ((CommonFoldersUnit.TWCommonDocumentsFolder() + SYNCHRO_STUDIO_NAME)[(CommonFoldersUnit.TWCommonDocumentsFolder() + SYNCHRO_STUDIO_NAME).Length - 1] != '\\')
                return CommonFoldersUnit.TWCommonDocumentsFolder() + SYNCHRO_STUDIO_NAME + '\\';
            return CommonFoldersUnit.TWCommonDocumentsFolder() + SYNCHRO_STUDIO_NAME;
        }
        /// <summary>
        /// Same pattern over the local documents base; DefaultFilePath returns this result, and
        /// initialization creates the folder.
        /// </summary>
        public static string SynchroLocalDocumentsFolder()
        {
            if ((CommonFoldersUnit.TWLocalDocumentsFolder() + SYNCHRO_STUDIO_NAME)[(CommonFoldersUnit.TWLocalDocumentsFolder() + SYNCHRO_STUDIO_NAME).Length - 1] != '\\')
                return CommonFoldersUnit.TWLocalDocumentsFolder() + SYNCHRO_STUDIO_NAME + '\\';
            return CommonFoldersUnit.TWLocalDocumentsFolder() + SYNCHRO_STUDIO_NAME;
        }

        /// <summary>
        /// Returns a literal rather than building on EXTERNAL_LOG_WEBSITE or HELP_URL, so editing
        /// those fields leaves this result unchanged.
        /// </summary>
        public static string GetUserGuideURL()
        {
            return "https://online.vendor.example/synchro/SynchroUserGuideV12.asp";
        }

        /// <summary>
        /// Same trailing-backslash pattern over the common application-data base; nothing in this
        /// class creates this folder.
        /// </summary>
        public static string SynchroCommonAppDataFolder()
        {
            if ((CommonFoldersUnit.TWCommonAppDataFolder() + SYNCHRO_STUDIO_NAME)[(CommonFoldersUnit.TWCommonAppDataFolder() + SYNCHRO_STUDIO_NAME).Length - 1] != '\\')
                return CommonFoldersUnit.TWCommonAppDataFolder() + SYNCHRO_STUDIO_NAME + '\\';
            return CommonFoldersUnit.TWCommonAppDataFolder() + SYNCHRO_STUDIO_NAME;
        }
        /// <summary>
        /// Local application-data root; BingCacheFolder and LogFolder both build on it, and
        /// initialization creates it.
        /// </summary>
        public static string SynchroLocalAppDataFolder()
        {
            if ((CommonFoldersUnit.TWLocalAppDataFolder() + SYNCHRO_STUDIO_NAME)[(CommonFoldersUnit.TWLocalAppDataFolder() + SYNCHRO_STUDIO_NAME).Length - 1] != '\\')
                return CommonFoldersUnit.TWLocalAppDataFolder() + SYNCHRO_STUDIO_NAME + '\\';
            return CommonFoldersUnit.TWLocalAppDataFolder() + SYNCHRO_STUDIO_NAME;
        }
        /// <summary>
        /// Builds on SynchroCommonDocumentsFolder, whose result already ends in a backslash, so
        /// D:\Shared\Synchro Studio 12\ plus Sample Files becomes D:\Shared\Synchro Studio
        /// 12\Sample Files\. The parent method is called up to four times.
        /// </summary>
        public static string SampleFilesFolder()
        {
            if ((SynchroCommonDocumentsFolder() + SAMPLEFILES_FOLDER)[(SynchroCommonDocumentsFolder() + SAMPLEFILES_FOLDER).Length - 1] != '\\')
                return SynchroCommonDocumentsFolder() + SAMPLEFILES_FOLDER + '\\';
            return SynchroCommonDocumentsFolder() + SAMPLEFILES_FOLDER;
        }
        /// <summary>
        /// Only the path is built; this method does not create the cache directory.
        /// </summary>
        public static string BingCacheFolder()
        {
            if ((SynchroLocalAppDataFolder() + BING_CACHE_FOLDER)[(SynchroLocalAppDataFolder() + BING_CACHE_FOLDER).Length - 1] != '\\')
                return SynchroLocalAppDataFolder() + BING_CACHE_FOLDER + '\\';
            return SynchroLocalAppDataFolder() + BING_CACHE_FOLDER;
        }
        public static string DefaultFilePath()
        {
            return SynchroLocalDocumentsFolder();
        }
        /// <summary>
        /// The result always ends in a backslash, so EXCEPTION_LOG_FILENAME can be appended to it
        /// directly.
        /// </summary>
        public static string LogFolder()
        {
            if ((SynchroLocalAppDataFolder() + EXCEPTION_LOG_FOLDER)[(SynchroLocalAppDataFolder() + EXCEPTION_LOG_FOLDER).Length - 1] != '\\')
                return SynchroLocalAppDataFolder() + EXCEPTION_LOG_FOLDER + '\\';
            return SynchroLocalAppDataFolder() + EXCEPTION_LOG_FOLDER;
        }
        /// <summary>
        /// Directory.CreateDirectory creates any missing parent folders and does nothing if the
        /// folder already exists, so repeated calls are harmless. Only these two roots are created,
        /// not the log, cache or sample sub-folders.
        /// </summary>
        public static void initialization()
        {
            // Make sure folders exist
            System.IO.Directory.CreateDirectory(SynchroLocalDocumentsFolder());
            System.IO.Directory.CreateDirectory(SynchroLocalAppDataFolder());
        }

        public static readonly int PROP_SHEET_MAX_COMBO = 50;
        public static readonly int PROP_SHEET_MAX_COL = 44;
        public static readonly int PROP_SHEET_MAX_ROW = 80;

        /// <summary>
        /// Fifty ascending values at indices 0 to 49, from 0.000 to 2.330; any index outside that
        /// range throws IndexOutOfRangeException. The array reference is readonly, but callers can
        /// still overwrite its elements.
        /// </summary>
        public static readonly float[] ZTable =
    { 0.000F,
0.025F,
0.050F,
0.075F,
0.100F,
0.126F,
0.151F,
0.177F,
0.203F,
0.227F,
0.253F,
0.279F,
0.305F,
0.332F,
0.358F,
0.385F,
0.413F,
0.440F,
0.467F,
0.495F,
0.525F,
0.553F,
0.583F,
0.613F,
0.643F,
0.675F,
0.706F,
0.739F,
0.779F,
0.803F,
0.842F,
0.876F,
0.915F,
0.955F,
0.995F,
1.036F,
1.080F,
1.127F,
1.175F,
1.226F,
1.282F,
1.341F,
1.405F,
1.475F,
1.555F,
1.645F,
1.751F,
1.881F,
2.054F,
2.330F };

        public static readonly int SERVER_NOT_FOUND = -32767;
        public static readonly string REGISTRY_PRODUCT_KEY = "SynchroPlusSimTraffic10";

        public static readonly double DEFAULT_US_LATITUDE = 39.8097343;
        public static readonly double DEFAULT_US_LONGITUDE = -98.5556199;
        public static readonly int STOP_YIELD_SIGN_COLOR = 5298;
        /// <summary>
        /// Colors stored as int pack three bytes as first * 65536 + second * 256 + third, the same
        /// layout DFontDefn builds from B, G and R; here all three bytes are 255, giving 0xFFFFFF.
        /// </summary>
        public static readonly int INFO_LABEL_SIGNALIZED_BACKGROUND_COLOR = (255 * 65536) + (255 * 256) + 255;
        /// <summary>
        /// Same value as GRID_EVEN_ROW_COLOR, because 0xE5, 0xD5 and 0xB1 are 229, 213 and 177.
        /// </summary>
        public static readonly int INFO_LABEL_UNSIG_BACKGROUND_COLOR = (0xE5 * 65536) + (0xD5 * 256) + 0xB1;

        public static readonly int GRID_HEADER_COLOR = (0xC9 * 65536) + (0xB3 * 256) + 0x80;
        public static readonly int GRID_EVEN_ROW_COLOR = (229 * 65536) + (213 * 256) + 177;
        /// <summary>
        /// Unlike the packed int colors around it, this is a WPF Color, so code that uses it with
        /// the even-row color needs a conversion.
        /// </summary>
        public static readonly Color GRID_ODD_ROW_COLOR = Colors.White;

        public static readonly Color TEMP_BLUE_COLOR = Colors.Blue;

        /// <summary>
        /// The header and even-row colors here hold the same value, and both border colors below
        /// are 0xDDDDDD.
        /// </summary>
        public static readonly int GRID_HEADER_COLOR_2 = (0xA8 * 65536) + (0xEB * 256) + 0xFF;
        public static readonly int GRID_EVEN_ROW_COLOR_2 = (0xA8 * 65536) + (0xEB * 256) + 0xFF;
        public static readonly int GRID_HEADER_BORDER_COLOR = (0xDD * 65536) + (0xDD * 256) + 0xDD;
        public static readonly int GRID_ROW_BORDER_COLOR = (0xDD * 65536) + (0xDD * 256) + 0xDD;
        public static readonly int GridHeaderFontColor = 0;
        public static readonly int GridHeaderFontSize = 10;
        public static readonly string GridHeaderFontName = "Microsoft Sans Serif";

        public static readonly int GridDetailFontSize = 8;
        public static readonly string GridDetailFontName = "Microsoft Sans Serif";

        /// <summary>
        /// Same expressions as SIGNAL_GREEN_COLOR, SIGNAL_YELLOW_COLOR and SIGNAL_RED_COLOR, but
        /// kept in separate fields, so changing one set leaves the other unchanged.
        /// </summary>
        public static readonly int TIMING_PIC_GREEN_COLOR = (89 * 65536) + (178 * 256);
        public static readonly int TIMING_PIC_YELLOW_COLOR = (13 * 65536) + (172 * 256) + 254;
        public static readonly int TIMING_PIC_RED_COLOR = (0 * 65536) + (20 * 256) + 178;

        public static readonly int gSignHeight = 200;


        public static readonly int maxPriorityCall = 4;


        public static readonly string HCM2010_TYP = "HCM 2010";
        public static readonly string HCM6TH_TYP = "HCM 6th ";
        public static readonly string HCM7TH_TYP = "HCM 7th ";

        /// <summary>
        /// The HCM 2010, 6th and 7th limits hold identical numbers in separate fields, so each
        /// edition can be adjusted on its own.
        /// </summary>
        public static readonly int HCM2010_MAX_FLOW_RATE = 9999;
        public static readonly int HCM2010_MAX_CAPACITY = 9999;
        public static readonly int HCM2010_MIN_CAPACITY = 1;
        public static readonly int HCM2010_MAX_APP_DELAY = 99999;

        public static readonly int HCM6th_MAX_FLOW_RATE = 9999;
        public static readonly int HCM6th_MAX_CAPACITY = 9999;
        public static readonly int HCM6th_MIN_CAPACITY = 1;
        public static readonly int HCM6th_MAX_APP_DELAY = 99999;
        public static readonly int HCM7th_MAX_FLOW_RATE = 9999;
        public static readonly int HCM7th_MAX_CAPACITY = 9999;
        public static readonly int HCM7th_MIN_CAPACITY = 1;
        public static readonly int HCM7th_MAX_APP_DELAY = 99999;

        public static readonly int MINIMUM_WIDTH_OF_MEDIAN_REFUGE_ISLAND = 5;
        public static readonly int MINIMUM_WIDTH_OF_MEDIAN_REFUGE_ISLAND_HCM7TH = 6;
        /// <summary>
        /// Equals int.MinValue; IsNotDefined compares against it after rounding.
        /// </summary>
        public static readonly int NOT_DEFINED = -2147483648;

        public static readonly float HCM7th_DEFAULT_KFACTOR = (float)0.08;

        //DELAY_MAX_VALUE: this value is the Maximum possible approach delay value.
        //For example if one of the lanes in a Network is CLOSED. this is the value of one of the approaches of the node,
        //making the sum of them to end up so great which loses its meaning.We used this value to make the average delay equal to 9999.
        public static readonly int DELAY_MIN_VALUE = 0;
        public static readonly int DELAY_MAX_VALUE = 1000;
        public static readonly int APPROACH_DELAY_ERROR_VALUE = 9999;
        public static readonly int gMaxLaneCurveId = 32;

        public static readonly int NO_DESTINATION_LANE_ID = -1;
        public static readonly int NO_DESTINATION_CURVE_ID = -1;

        /*SIM TRAFIFIC */
        public static readonly char SIM_TAB = '\t';
        public static readonly string SIM_FATAL_ERROR_LOG = "Fatal";
        public static readonly string SIM_ERROR_LOG = "Error";
        public static readonly string SIM_WARNING_LOG = "Warning";
        public static readonly string SIM_READ_VOLUMES_LOG = "Volumes";
        public static readonly string SIM_INFO_LOG = "Info";
        public static readonly string SIM_TIP_LOG = "Tip";
        public static readonly string SIM_NODE_LOG_TOKEN = "Nd. ";

        /// <summary>
        /// Shared mutable simulation settings that all start at zero; nothing in this class assigns
        /// them, so they stay zero until other code sets them.
        /// </summary>
        public static int AheadDist { get; set; } = 0;
        public static int arrowScale { get; set; } = 0;
        public static int backDist { get; set; } = 0;
        public static int endDist { get; set; } = 0;
        public static int followTime { get; set; } = 0;
        public static double gAccelMax { get; set; } = 0;
        public static double gAccelMin { get; set; } = 0;
        public static int gCrosswalkStandardWidth { get; set; } = 0;
        public static int gDistanceToFrontVehicleToStartMoving { get; set; } = 0;
        public static double gEfficientSpeed { get; set; } = 0;
        public static int gIntervalBetweenVehs10 { get; set; } = 0;
        public static bool gIsSimTrafficLaunch { get; set; } = false;
        public static int gMaxLength10 { get; set; } = 0;
        public static int gMinCurveRad { get; set; } = 0;
        public static int gMinLaneChangeDist { get; set; } = 0;
        public static int gMinLaneChangeDistAllow { get; set; } = 0;
        public static int gMinLaneChangeTime { get; set; } = 0;
        public static double gMinSpeedForLaneChange { get; set; } = 0;
        public static int gPedOffset { get; set; } = 0;
        public static double gPedSpeed { get; set; } = 0;
        public static double gSlowSpeed { get; set; } = 0;
        public static double gStartMovingSpeed { get; set; } = 0;
        public static int gStopApproveDist10 { get; set; } = 0;
        public static double gStopMovingSpeed { get; set; } = 0;
        public static double gVehHardDeceleration { get; set; } = 0;
        public static double gVehMaxDeceleration { get; set; } = 0;
        public static double gVehNormalDeceleration { get; set; } = 0;
        public static double gVehNormalDecelPlus { get; set; } = 0;
        public static int gYieldApproveDist10 { get; set; } = 0;
        public static int maxDetectDist { get; set; } = 0;
        public static int maxDetectSize { get; set; } = 0;
        public static int maxReactTime { get; set; } = 0;
        public static int mDashIntv { get; set; } = 0; //measurement in d(tenth)ft
        public static int mDashLength { get; set; } = 0; //measurement in d(tenth)ft
        public static int normDetectSize { get; set; } = 0;
        public static int pedRightTime { get; set; } = 0;
        public static int pedSetBack { get; set; } = 0;
        public static int pedTime { get; set; } = 0;
        public static int sneakDist10 { get; set; } = 0;
        public static int typLength { get; set; } = 0;

        /// <summary>
        /// Cursor ids 1 to 8 are distinct; crHand further down repeats the value 4 of CR_HAND.
        /// </summary>
        public static readonly int CR_ADD_LINK = 1;
        public static readonly int CR_MOVE = 2;
        public static readonly int CR_SPLITTER = 3;
        public static readonly int CR_HAND = 4;
        public static readonly int CR_OFFSET = 5;
        public static readonly int CR_UP_DOWN = 6;
        public static readonly int CR_LAG_SWAP = 7;
        public static readonly int CR_LOCATION_PIN = 8;
   
        public static readonly int maxBarrierClear = 1400; //barrierClear is 3 digit integer, 1-seconds, 400-division from the seconds*100
        #region signalization variables
        /*SIGNAL_GREEN_COLOR should be transparent but if the backround of the picture
    is transparent it will not be printed as black, so Pens and brushes are used for the signals   */
        public static readonly int SIGNAL_GREEN_COLOR = (89 * 65536) + (178 * 256);
        public static readonly int SIGNAL_YELLOW_COLOR = (13 * 65536) + (172 * 256) + 254;
        public static readonly int SIGNAL_RED_COLOR = (0 * 65536) + (20 * 256) + 178;
        #endregion

        // Constant for searching on Bing
        public static readonly int BingAppID = 2;
        /// <summary>
        /// Same value as CR_HAND.
        /// </summary>
        public static readonly int crHand = 4;
        public static readonly string START_VIDEO_RECORDING_HINT = "Record Video";
        public static readonly string STOP_VIDEO_RECORDING_HINT = "Stop Video Recording";
        /// <summary>
        /// The two literals are joined into one string, and the leading space of the second part
        /// separates the sentences.
        /// </summary>
        public static readonly string ExceptionSaveMessage = "Synchro encountered an unexpected error during this session."+
            " Please save this file as a different name to preserve data integrity. Your existing file will not be modified and is still available.";



		public static readonly int MAX_FILES = 100;
        public static readonly int MAX_ARTERIAL = 199;

        // CrystalReportStufff
        public static readonly string CRYSTAL_REPORT_FILE_NAME = "Reports/crystal_report.txt";
        public static readonly string CRYSTAL_REPORT_PARSER = "SyncroCR_Parses.exe";
        /// <summary>
        /// alignments and gridlocks have four entries each; detectTypes also has four, with an
        /// empty first entry, so index 0 displays as blank.
        /// </summary>
        public static readonly string[] alignments = { "Left", "Right", "L NA", "R NA" };
        public static readonly string[] gridlocks = { "No", "Yes", "1 veh", "2 veh" };
        public static readonly string[] detectTypes = { "", "Call", "Extend", "Cl+Ex" };
        /// <summary>
        /// Both term-code arrays have ten entries in the same order, so one index selects the long
        /// and short label of the same code; a new code must be added to both arrays at the same
        /// position.
        /// </summary>
        public static readonly string[] TTermCodes = { "Skip", "Min", "Gap Out", "Simul. Gap", "Hold", "Max Out", "Ped", "Max Recall", "Dwell", "Coordinated" };
        public static readonly string[] TTermCodesShort = {  "Skip", "Min", "Gap", "SGap", "Hold", "Max", "Ped", "MaxR", "Dwell", "Coord" };
        public static readonly string[] UNSIGNAL_TYPE_STRINGS = { "Free", "Stop", "Yield" };
        /// <summary>
        /// Right channel types run from 0 to 4, with NONE at 0.
        /// </summary>
        public static readonly int RIGHT_CHANNEL_TYPE_NONE = 0;
        public static readonly int RIGHT_CHANNEL_TYPE_YEILD = 1;
        public static readonly int RIGHT_CHANNEL_TYPE_MERGE = 2;
        public static readonly int RIGHT_CHANNEL_TYPE_STOP = 3;
        public static readonly int RIGHT_CHANNEL_TYPE_SIGNALIZED = 4;

        public static readonly int SCENARIO_MARKER_WIDTH = 16;
        public static readonly int SCENARIO_MARKER_HEIGHT = 16;
        public static readonly int MARKER_NETWORK_IMG_INDEX = 0;
        public static readonly int MARKER_SCENARIO_IMG_INDEX = 1;
        public static readonly int MARKER_MIXED_IMG_INDEX = 2;
        /// <summary>
        /// Packs to 70 * 65536 + 115 * 256 + 33 = 4616993.
        /// </summary>
        public static readonly int SYNCHRO_GREEN = 70 * 65536 + 115 * 256 + 33;

        /// <summary>
        /// Eight entries, each built from a packed int through DelphiFunctions.IntToColor; any
        /// index past 7 throws.
        /// </summary>
        public static readonly Color[] DEFAULT_SCENARIO_PALETTE =
		{
			DelphiFunctions.IntToColor( 204*65536 + 255*256 + 230 ),
			DelphiFunctions.IntToColor( 255*65536 + 255*256 + 204 ),
			DelphiFunctions.IntToColor( 255*65536 + 204*256 + 230 ),
			DelphiFunctions.IntToColor( 204*65536 + 204*256 + 255 ),
			DelphiFunctions.IntToColor( 217*65536 + 255*256 + 204 ),
			DelphiFunctions.IntToColor( 255*65536 + 217*256 + 204 ),
			DelphiFunctions.IntToColor( 242*65536 + 204*256 + 255 ),
			DelphiFunctions.IntToColor( 204*65536 + 242*256 + 255 )
		};

        /// <summary>
        /// Static field initializers run in textual order, so this copies SYNCHRO_GREEN only
        /// because that field is declared above it; if it were moved below, this field would read
        /// 0.
        /// </summary>
        public static readonly int SCENARIO_NO_COLOR = SYNCHRO_GREEN;

    }

}
