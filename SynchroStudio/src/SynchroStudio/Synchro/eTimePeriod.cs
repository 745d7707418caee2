namespace SynchroStudio.Synchro;

// The analysis period that the HCM 6th signalized summary reads the engine's per-period arrays at
// (IntInitialQueN[eTimePeriod.tp1, nema] ...). The engine keeps the analysed period at index 1, as the other
// editions' report routines read it (IntInitialQueN[1, nema]).
internal static class eTimePeriod
{
    /// <summary>
    /// Must stay 1 to read the same analysed-period slot as the other editions' reports.
    /// </summary>
    internal const int tp1 = 1;
}
