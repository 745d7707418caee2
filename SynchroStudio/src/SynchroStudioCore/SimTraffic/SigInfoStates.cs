namespace SynchroStudioCore.SimTraffic
{
    // The states the signal info box (TSigInfo) colours, as TSigInfo and the controllers' GetSigStat use them.

    /// <summary>A controller-interface channel's colour (TActStat.ciState: the channel state of TActuatedCI).</summary>
    public enum SIM_PhaseColor
    {
        Green = 0,
        Yellow = 1,
        Red = 2
    }

    /// <summary>A ring's phase indication in TActStat.ind (TActuatedController.GetSigStat: green, yellow, red, off).</summary>
    public enum SIM_PhaseIndication
    {
        /// <summary>
        /// Explicit numbers keep each member's value fixed if members are reordered.
        /// </summary>
        Remainder = 0,
        GapOut = 1,
        ExtendedGapOut = 2,
        MaxOut = 3
    }
}
