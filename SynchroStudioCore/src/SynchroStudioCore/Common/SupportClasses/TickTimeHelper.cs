namespace SynchroStudioCore.Common.SupportClasses
{
    // The time in milliseconds between two readings of CommonSystemUnit.GetTickCount64 (the data access window's
    // scan loop).
    public static class TickTimeHelper
    {
        public static ulong TickCountInterval(ulong start, ulong now)
        {
            // A reading earlier than start gives 0 instead of wrapping round the unsigned range.
            return now >= start ? now - start : 0;
        }
    }
}
