namespace SynchroStudioCore.Synchro.Constants
{
    // The record names of the [Network] section of a combined UTDF file (TNetworkFile). TNetworkFile compares the names
    // read in lower case with these, so all but the version name are lower case.
    public static partial class SynConstants
    {
        public const string UTDF_VERSION_NAME = "UTDFVERSION";
        /// <summary>
        /// A name added here must be lower case, or the lower-cased comparison never matches.
        /// </summary>
        public const string HEAVY_VEH_LENGTH_NAME = "heavyvehlength";
        public const string CRITICAL_GAP_NAME = "criticalgap";
        public const string FOLLOW_UP_TIME_NAME = "followuptime";
        public const string STOP_THRESHOLD_SPEED_NAME = "stopthresholdspeed";
        public const string CRITICAL_MERGE_GAP_NAME = "criticalmergegap";
    }
}
