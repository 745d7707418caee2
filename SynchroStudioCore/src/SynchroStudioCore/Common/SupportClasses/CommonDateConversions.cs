using System;
using System.Globalization;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Dates as the TIA XML writes them (SynTIAXmlModel.ExportTIAXML), in a form its import reads back with the
    /// invariant culture.
    /// </summary>
    public static class CommonDateConversions
    {
        public static string StandardDateToString(DateTime aDate, bool aWithTime)
        {
            // The invariant culture keeps '-' and ':' as separators in every locale. HH gives a
            // 24-hour clock, so the import reads the text back unchanged.
            return aDate.ToString(aWithTime ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        // A date read from a data file (UTDF volumes, network settings): the form above or month/day/year;
        // DateTime.MinValue when it does not read.
        public static DateTime StandardStringToDate(string s)
        {
            // Formats must match exactly. A time without seconds fails, and "M/d/yy" places
            // two-digit years by the invariant calendar's century rule. Null or blank input yields
            // MinValue.
            string[] formats = { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "M/d/yyyy", "M/d/yy" };
            if (DateTime.TryParseExact((s ?? string.Empty).Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
            {
                return d;
            }
            return DateTime.MinValue;
        }
    }
}
