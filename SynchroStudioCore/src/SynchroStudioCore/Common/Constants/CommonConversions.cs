/*
 * Holds character tables and message templates for converting between sets and strings, plus a
 * helper that turns the string form of any value into a Guid. The character arrays are built once,
 * when the class is first used, by expanding Range<char> bounds and joining them with LINQ Concat.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Constants
{
    public class CommonConversions
    {
        public static readonly int MaxSet = 0xFF;
        public static readonly int BitsPerByte = 8;
        /// <summary>
        /// ~(8 - 1) is ~7, which clears the low three bits, so ANDing a non-negative offset with it
        /// rounds down to a byte boundary; 13 becomes 8.
        /// </summary>
        public static readonly int ByteBoundaryMask = ~(BitsPerByte - 1);

        public static readonly char[] Digits = new Range<char>('0', '9').ToArray();
        public static readonly char[] HexDigits = new Range<char>('a', 'f').Concat(new Range<char>('A', 'F')).Concat(Digits).ToArray();
        public static readonly char[] CharBegin = {'#', '\''};
        public static readonly char[] AsciiChars = new Range<char>(' ', '~').ToArray();
        public static readonly char[] WhiteSpace = new Range<char>('\x0000', ' ').ToArray();   /* #0..#32 */
        public static readonly char[] Alphabetic = new char[] { '_' }.Concat(new Range<char>('a', 'z')).Concat(new Range<char>('A', 'Z')).ToArray();
        public static readonly char[] AlphaNumeric = Alphabetic.Concat(Digits).ToArray();

        public static readonly string sNotASet = "SetToString: argument must be a set type; {0} not allowed";
        public static readonly string sNotAChar = "StringToSet: Not a valid character (%.10s)";
        public static readonly string sCharOutOfRange = "StringToSet: Character #%0:d is out of range [#%1:d..#%2:d]";
        public static readonly string sInvalidSetString = "StringToSet: {0} not a valid literal for the set type";
        public static readonly string sOutOfRange = "StringToSet: %0:d is out of range [%1:d..%2:d]";

        public static readonly string sNotAnEnumeration = "Type {0} is not an enumeration";
        public static readonly string sEnumTooLarge = "Largest enumeration set supported is 64 items";





                public static Guid VarToGuid(dynamic aVariant)
        {
            Guid result;
            result = default(Guid);
            try
            {
                // The value's ToString text goes to the Guid string constructor, so any text in a
                // format that constructor accepts will parse, whatever the value's type.
                result = new Guid(aVariant.ToString());
                
            }
            catch (ArgumentException)
            {
                // A null string surfaces as ArgumentNullException, which derives from
                // ArgumentException and is caught here.
                result = Guid.Empty;
            }
            catch (FormatException)
            {
                // Malformed text also yields Guid.Empty, so callers cannot tell bad input from a
                // real empty Guid.
                result = Guid.Empty;
            }
            return result;
        }
    }
}
