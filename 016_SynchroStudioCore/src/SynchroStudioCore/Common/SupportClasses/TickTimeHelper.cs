namespace SynchroStudioCore.Common.SupportClasses
{
    // mw-tools (issue 20), written from its callers (the data access window's scan loop; declared nowhere): the time
    // in milliseconds between two readings of CommonSystemUnit.GetTickCount64.
    public static class TickTimeHelper
    {
        public static ulong TickCountInterval(ulong start, ulong now)
        {
            return now >= start ? now - start : 0;
        }
    }
}
