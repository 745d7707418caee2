namespace SynchroStudioCore.Common.SupportClasses
{
    // Members that the report windows and the ExportReports action use but no file declares: the settings
    // section of the Synchro reports (under GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER) and its display value.
    public partial class GrapHelpUnitUnit
    {
        /// <summary>
        /// These are static readonly, not const, so they are read at run time and callers pick up a
        /// changed name without rebuilding.
        /// </summary>
        public static readonly string REGKEY_REPORT70 = "Report70";
        public static readonly string REGKEY_REPORT70_DISPLAY = "Display";
    }
}
