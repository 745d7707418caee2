/*
 * Holds user-facing message text shown when SimTraffic video recording parameters are unset.
 */
namespace SynchroStudio.SimTraffic.Helpers
{
    public static class SimTrafficMessages
    {
        public static string VideoRecorderMissingMessage =
            "Please set video recording parameters at Transfer | Video Settings prior to recording the SimTraffic video.";
    }
}
