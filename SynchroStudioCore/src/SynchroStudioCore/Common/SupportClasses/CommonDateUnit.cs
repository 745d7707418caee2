using System;
using System.Globalization;

namespace SynchroStudioCore.Common.SupportClasses
{
    // Dates in the licence unit's standard form, MM/dd/yyyy.
    public static class CommonDateUnit
    {
        /// <summary>
        /// In a format string, '/' stands for the culture's date separator. The current-culture
        /// pass therefore reads the culture's own separator, and the invariant pass reads slashes.
        /// </summary>
        public const string StandardDateFormat = "MM/dd/yyyy";

        /// <summary>The date of a MM/dd/yyyy string; DateTime.MinValue when the string is not one.</summary>
        public static DateTime StandardStringToDate(string dateStr)
        {
            // Written with the culture's date separator (DateTime.ToString), so read with it, else with '/'.
            if (DateTime.TryParseExact(dateStr, StandardDateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date) ||
                DateTime.TryParseExact(dateStr, StandardDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            // Null or empty input fails both parses and ends here.
            return DateTime.MinValue;
        }
    }
}
