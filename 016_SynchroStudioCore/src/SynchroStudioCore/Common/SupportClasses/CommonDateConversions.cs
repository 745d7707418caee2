using System;
using System.Globalization;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    ///   Dates in the files and reports in one standard form (month/day/year), whatever the regional settings.
    /// </summary>
    public static class CommonDateConversions
    {
        private static readonly string[] DateFormats = { "M/d/yyyy", "M/d/yy", "M-d-yyyy", "yyyy-M-d", "M/d/yyyy H:mm", "M/d/yyyy h:mm tt" };

        // the date of a string in the standard form; an unreadable string gives DateTime.MinValue
        public static DateTime StandardStringToDate(string s)
        {
            s = (s ?? string.Empty).Trim();
            if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime d))
            {
                return d;
            }
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d))
            {
                return d;
            }
            return DateTime.MinValue;
        }

        // the date in the standard form; with bLong the month by name
        public static string StandardDateToString(DateTime d, bool bLong)
        {
            return d.ToString(bLong ? "MMMM d, yyyy" : "MM/dd/yyyy", CultureInfo.InvariantCulture);
        }
    }
}
