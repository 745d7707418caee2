/*
 * Converts a network time-of-day plus a calendar date into whole seconds since the Unix epoch.
 */
using System;

namespace SynchroStudio.Common.SupportClasses
{
    public static class TimeUtils
    {
        public static readonly long EpochTicks = new DateTime(1970, 1, 1).Ticks;
        public const double NETWORK_TIME_TO_OA_TIME_DIVIDER = 864000.0;

        public static int NetworkDateTimeToUnixEpoch(int networkTime, DateTime networkDate)
        {
            // Dividing by 864000 treats networkTime as tenths of a second within a day: 432000
            // gives 0.5, which is 12:00. Only that time of day is added to networkDate before the
            // ticks are turned into seconds.
            var dateTime = DateTime.FromOADate(networkTime / NETWORK_TIME_TO_OA_TIME_DIVIDER);
            dateTime = networkDate.Add(dateTime.TimeOfDay);
            return (int)((dateTime.Ticks - EpochTicks) / TimeSpan.TicksPerSecond);
        }
    }
}
