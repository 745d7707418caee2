namespace SynchroStudioCore.Common.SupportClasses
{
    // The registry keys and values of Synchro's settings under HKCU\<SynConstants.INISect> (declared nowhere in the
    // source; the names are those that the older copies of the same code write literally).
    public partial class GrapHelpUnitUnit
    {
        public const string REGKEY_FILES_60 = "Files60";      // its value REGKEY_FILES_CURRENT: GrapHelpUnitSimTraffic.cs
        public const string REGKEY_FILES_RECENT = "RecentFile";
        public const string REGKEY_OPTIONS6 = "Options6";
        public const string REGKEY_OPTIONS6_AUTOSAVE = "AutoSave";
        public const string REGKEY_POSITION60 = "Position60";
        public const string REGKEY_PARAMS70 = "Params70";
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
        // A window's place: its state (ApplicationExtensions.RestoreWindow reads "State"), left, top, width, height.
        public const string REGKEY_WINPOS_STATE = "State";
        public const string REGKEY_WINPOS_X = "Left";
        public const string REGKEY_WINPOS_Y = "Top";
        public const string REGKEY_WINPOS_W = "Width";
        public const string REGKEY_WINPOS_H = "Height";
    }
}
