/*
 * Turns numbers into report text with the invariant culture, so the decimal separator does not
 * depend on the user's locale. OverridableToString renders an Overridable's integer as fixed-point
 * text and marks user-overridden values with a footnote.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;

namespace SynchroStudioCore.Models.Reports
{
    public class SynchroReportsHelper
    {
        /// <summary>
        ///     Adds decimal separator for report output
        /// </summary>
        public static string OverridableToString(HashSet<ReportFootNoteType> footerFlags, Overridable value, int decimalPlaces)
        {
            string notes;
            // The footnote type is added to the caller's set so the report footer can list it.
            // Because it is a set, adding the same type again changes nothing.
            if (value.DataIsOverridden())
            {
                notes = SynchroReportsMapping.FootNotesSpecialCharacters[ReportFootNoteType.UserOverridenValue];
                footerFlags.Add(ReportFootNoteType.UserOverridenValue);
            }
            else
                notes = string.Empty;

            var num = Convert.ToString(value.OverridableToInt());
            // Left-pads with zeros so at least one digit stays before the separator. For example,
            // value 5 with two places becomes "005", then "0.05".
            if (num.Length < decimalPlaces + 1)
                num = "000000".SafeSubstring(0, decimalPlaces + 1 - num.Length) + num;

            // insert a decimal separator decimalPlaces digits from the right
            if (decimalPlaces > 0)
                num = num.Insert(num.Length - decimalPlaces, NumberFormatInfo.InvariantInfo.NumberDecimalSeparator);

            return notes + num;
        }



        public static string ToStringDouble(double value, int decimalPlaces)
        {
            return value.ToString(string.Format("F{0}", decimalPlaces), CultureInfo.InvariantCulture);
        }

        public static string ToStringDoubleWithErrorCheck(double value, int decimalPlaces)
        {
            // Only the exact value 9999.0 returns the error string; every other value is formatted
            // as in ToStringDouble.
            if (value == 9999.0)
                return ReportConstants.ErrString;

            return value.ToString(string.Format("F{0}", decimalPlaces), CultureInfo.InvariantCulture);
        }
    }
}
