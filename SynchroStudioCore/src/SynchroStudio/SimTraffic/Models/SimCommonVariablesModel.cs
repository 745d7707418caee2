namespace SynchroStudio.SimTraffic.Models
{
    // State SimTraffic's window and play-back panel share: a play-back button was pressed (and when, in ms ticks),
    // so the window's idle loop leaves its timer off meanwhile.
    public static class SimCommonVariablesModel
    {
        public static bool IsPlaybackButtonPressed { get; set; }

        /// <summary>
        /// Unsigned, so subtract it only from a later tick; subtracting a later tick from an
        /// earlier one wraps to a huge value.
        /// </summary>
        public static ulong pressedTime { get; set; }
    }
}
