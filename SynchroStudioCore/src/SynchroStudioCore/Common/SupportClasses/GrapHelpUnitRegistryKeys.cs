/*
 * Names only, with no logic: every member here is a compile-time string constant, and the prefix
 * of each identifier groups it with a key, as with REGKEY_OPTIONS6 ("Options6") and
 * REGKEY_OPTIONS6_AUTOSAVE ("AutoSave"). Because they are const, their text is copied into each
 * caller at compile time. Editing one makes the code use a different registry name, so values
 * already stored under the old name are left behind.
 */
namespace SynchroStudioCore.Common.SupportClasses
{
    // The registry keys and values of Synchro's settings under HKCU\<SynConstants.INISect> (the names that the
    // older copies of the same code write literally).
    public partial class GrapHelpUnitUnit
    {
        /// <summary>
        /// Holds the same text as REGKEY_FILES_ST6 in the SimTraffic partial, but the two are
        /// separate constants, so changing one leaves the other at "Files60".
        /// </summary>
        public const string REGKEY_FILES_60 = "Files60";      // its value REGKEY_FILES_CURRENT: GrapHelpUnitSimTraffic.cs
        public const string REGKEY_FILES_RECENT = "RecentFile";
        public const string REGKEY_OPTIONS6 = "Options6";
        public const string REGKEY_OPTIONS6_AUTOSAVE = "AutoSave";
        public const string REGKEY_POSITION60 = "Position60";
        public const string REGKEY_PARAMS70 = "Params70";
        /// <summary>
        /// Registry names are case-insensitive on Windows, so this lowercase "recovery" names the
        /// same key as "Recovery". The same holds for lowercase value names such as "filename" and
        /// "select".
        /// </summary>
        public const string REGKEY_RECOVERY = "recovery";
        public const string REGKEY_RECOVERY_FILENAME = "filename";
        public const string REGKEY_RECOVERY_SAVEFN = "savefilename";
        public const string REGKEY_RECOVERY_STATE = "state";
        public const string REGKEY_MERGE60 = "Merge60";
        public const string REGKEY_MERGE60_TEMPLATE = "Template";
        public const string REGKEY_OPTIMIZE50 = "Optimize50";
        public const string REGKEY_OPTIMIZE50_OPTLVL = "OptLevel";
        public const string REGKEY_OPTIMIZE50_USEWGT = "UseWeight";
        public const string REGKEY_OPTIMIZE60 = "Optimize60";
        public const string REGKEY_CYCLE_OPT60 = "CycleOpt60";
        public const string REGKEY_CYCLE_OPT60_OPTREFPHASE = "optRefPhase";
        public const string REGKEY_CYCLE_OPT60_OPTPHASEWEIGHT = "optPhaseWeight";
        public const string REGKEY_CYCLE_OPT60_OPTNOWEIGHT = "optNoWeight";
        public const string REGKEY_LIST_INT60 = "ListInt60";
        public const string REGKEY_ASK6 = "Ask6";
        public const string REGKEY_RUNS60 = "Runs60";
        public const string REGKEY_VIDEOPATH = "VideoPath";
        public const string REGKEY_PROXY_ENABLE = "ProxyEnable";
        public const string REGKEY_PROXY_SERVER = "ProxyServer";
        // Names that no copy writes literally, in the same style (the value named after its key).
        public const string REGKEY_ACTIVITY_LOG = "ActivityLog";
        public const string REGKEY_ASK6_REALIGN = "Realign";
        public const string REGKEY_CUSTOM_PROXY = "CustomProxy";
        /// <summary>
        /// Differs from REGKEY_CYCLE_OPT60_OPTREFPHASE ("optRefPhase") only in its prefix, so the
        /// two are distinct value names.
        /// </summary>
        public const string REGKEY_CYCLE_OPT60_EDREFPHASE = "edtRefPhase";
        public const string REGKEY_CYCLE_OPT60_HALF = "Half";
        public const string REGKEY_CYCLE_OPT60_INCREMENT = "Incr";
        public const string REGKEY_CYCLE_OPT60_MAXCYCLES = "MaxCyc";
        public const string REGKEY_CYCLE_OPT60_MINCYCLES = "MinCyc";
        public const string REGKEY_CYCLE_OPT60_OFFSETS = "offsets";
        public const string REGKEY_CYCLE_OPT60_PRESERVE = "Preserve";
        public const string REGKEY_CYCLE_OPT60_SEQ = "Sequence";
        public const string REGKEY_CYCLE_OPT60_UNCOORD = "Uncoord";
        public const string REGKEY_INI_INIT = "IniInit";
        public const string REGKEY_INI_INIT_DONE = "Done";
        public const string REGKEY_LIST_INT60_SELECT = "select";
        /// <summary>
        /// Same text as REGKEY_REPORT_ST50_OPTIONS; they stay distinct entries only while they are
        /// read under different keys, "Merge60" and "ReportST50".
        /// </summary>
        public const string REGKEY_MERGE60_OPTIONS = "Options";
        public const string REGKEY_NET_TS6 = "NetTS6";
        public const string REGKEY_NET_TS6_ISTRACKER = "IsTracker";
        public const string REGKEY_NET_TS6_TSCOLOR = "TSColor";
        /// <summary>
        /// The six colour names are built by constant concatenation at compile time, giving
        /// "TSColor0" to "TSColor5". Code that needs index i forms the same string as
        /// REGKEY_NET_TS6_TSCOLOR + i.
        /// </summary>
        public const string REGKEY_NET_TS6_TSCOLOR0 = REGKEY_NET_TS6_TSCOLOR + "0";
        public const string REGKEY_NET_TS6_TSCOLOR1 = REGKEY_NET_TS6_TSCOLOR + "1";
        public const string REGKEY_NET_TS6_TSCOLOR2 = REGKEY_NET_TS6_TSCOLOR + "2";
        public const string REGKEY_NET_TS6_TSCOLOR3 = REGKEY_NET_TS6_TSCOLOR + "3";
        public const string REGKEY_NET_TS6_TSCOLOR4 = REGKEY_NET_TS6_TSCOLOR + "4";
        public const string REGKEY_NET_TS6_TSCOLOR5 = REGKEY_NET_TS6_TSCOLOR + "5";
        public const string REGKEY_NET_TS6_TSHORZ = "TSHorz";
        public const string REGKEY_NET_TS6_TSOPTIONS = "TSOptions";
        public const string REGKEY_NET_TS6_TSVERT = "TSVert";
        public const string REGKEY_OPTIMIZE60_PARTITION = "Partition";
        public const string REGKEY_OPTIONS6_CONTINUOUS_PLAY = "ContinuousPlay";
        public const string REGKEY_OPTIONS6_RECORD3D = "Record3D";
        public const string REGKEY_PREVIEW60 = "Preview60";
        public const string REGKEY_PREVIEW60_ZOOM = "Zoom";
        public const string REGKEY_PROG_PATH = "ProgPath";
        public const string REGKEY_REPORT_ST50 = "ReportST50";
        public const string REGKEY_REPORT_ST50_OPTIONS = "Options";
        public const string REGKEY_REPORT_ST50_SECTION = "section";
        public const string REGKEY_RUNS60_FIRST = "first";
        public const string REGKEY_RUNS60_NUMBER = "number";
        public const string REGKEY_SIMTRAF60 = "SimTraf60";
        public const string REGKEY_SIMTRAF_ERROR_LOG = "SimTrafErrorLog";
        public const string REGKEY_SYNCHRO12 = "Synchro12";
        public const string REGKEY_SYNCHRO_ERROR_LOG = "SynchroErrorLog";
        /// <summary>
        /// The backslash makes this a two-level path, key Colors inside key TIA, when it is handed
        /// to RegistryKey.OpenSubKey or CreateSubKey, which accept such paths.
        /// </summary>
        public const string REGKEY_TIA_COLORS = @"TIA\Colors";
        public const string REGKEY_VIDEOPATH_CODEC = "Codec";
        public const string REGKEY_VIDEOPATH_FPS = "FPS";
        public const string REGKEY_VIDEOPATH_PATH = "Path";
        // The codec that videos of the 3D view are recorded with when none is chosen (Motion JPEG's FourCC).
        public const string CODEC_DEFAULT_MJPEG = "MJPG";
        // A window's place: its state (ApplicationExtensions.RestoreWindow reads "State"), left, top, width, height.
        public const string REGKEY_WINPOS_STATE = "State";
        public const string REGKEY_WINPOS_X = "Left";
        public const string REGKEY_WINPOS_Y = "Top";
        public const string REGKEY_WINPOS_W = "Width";
        public const string REGKEY_WINPOS_H = "Height";
    }
}
