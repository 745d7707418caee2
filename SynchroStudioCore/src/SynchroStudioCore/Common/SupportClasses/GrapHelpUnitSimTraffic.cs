namespace SynchroStudioCore.Common.SupportClasses
{
    // Members that SimTraffic's helpers and windows use but no file declares: the registry key of SimTraffic's
    // files (under SimConstants.iniSect; Synchro keeps its own as "Files60"\"Current") and its current-file value.
    public partial class GrapHelpUnitUnit
    {
        /// <summary>
        /// Holds the same text as REGKEY_FILES_60; only the root section keeps SimTraffic's and
        /// Synchro's entries apart.
        /// </summary>
        public static readonly string REGKEY_FILES_ST6 = "Files60";
        public static readonly string REGKEY_FILES_CURRENT = "Current";
    }
}
