using System;
using System.Linq;
using System.Text.RegularExpressions;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.SupportClasses
{
    public static class StringExtentions
    {
        /// <summary>
        /// Ordinal comparison works on UTF-16 code units with no culture or case rules, so
        /// "B".IsLessThan("a") is true (66 &lt; 97). A null string sorts before any non-null one.
        /// </summary>
        public static bool IsLessThan(this string a, string b)
        {
            return (String.Compare(a, b, StringComparison.Ordinal) < 0);
        }

        public static bool IsGreaterThan(this string a, string b)
        {
            return (String.Compare(a, b, StringComparison.Ordinal) > 0);
        }

        public static bool IsLessThanOrEqual(this string a, string b)
        {
            return (String.Compare(a, b, StringComparison.Ordinal) <= 0);
        }


        public static bool IsGreaterThanOrEqual(this string a, string b)
        {
            return (String.Compare(a, b, StringComparison.Ordinal) >= 0);
        }

        /// <summary>
        /// The method takes in a string and returns
        /// characters in the specified portion of the string.
        /// </summary>
        /// <param name="str">The string containing characters
        /// you want to extract.</param>
        /// <param name="startIndex">Starting index in the string.</param>
        /// <param name="length">The number of characters to extract.</param>
        /// <returns>The desired set of characters.</returns>
        public static string SafeSubstring(this string str, int startIndex, int length)
        {
            // A start or length past the end never throws; it just shortens the result. For
            // example "abc".SafeSubstring(2, 5) is "c" and SafeSubstring(5, 1) is "". A null
            // string reads as empty.
            var output = (str ?? string.Empty).Skip(startIndex).Take(length).ToArray();
            
            return new string(output);
        }

        /// <summary>The characters from startIndex to the end of the string.</summary>
        public static string SafeSubstring(this string str, int startIndex)
        {
            return new string((str ?? string.Empty).Skip(startIndex).ToArray());
        }

        /// <summary>
        /// Returns the given date format string unchanged.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetDateFormat(this string str)
        {
            return str;
        }

        public static string StringReplace(this string str, string old_value, string new_value, ReplaceFlags flags = ReplaceFlags.rfNone)
        {
            // Escaping makes old_value match literally, and doubling "$" keeps new_value literal,
            // so "$1" is not read as a group reference. An empty old_value matches at every
            // position, and a null new_value throws here.
            old_value = Regex.Escape(old_value);
            new_value = new_value.Replace("$", "$$");

            // Without rfReplaceAll only the first match is replaced (count 1). rfIgnoreCase only
            // changes how matches are found.
            if (flags.HasFlag(ReplaceFlags.rfIgnoreCase) && flags.HasFlag(ReplaceFlags.rfReplaceAll))
                return new Regex(old_value, RegexOptions.IgnoreCase).Replace(str, new_value);

            else if (flags.HasFlag(ReplaceFlags.rfIgnoreCase))
                return new Regex(old_value, RegexOptions.IgnoreCase).Replace(str, new_value, 1);

            else if (flags.HasFlag(ReplaceFlags.rfReplaceAll))
                return new Regex(old_value).Replace(str, new_value);

            else // no flags
                return new Regex(old_value).Replace(str, new_value, 1);
        }
    }
}
