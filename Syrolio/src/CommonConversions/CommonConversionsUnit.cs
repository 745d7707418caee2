/*
 * Supplies shared character tables and message templates for set and string conversions, plus a
 * helper that parses any object's text as a Guid. The tables are built once, when the type loads,
 * by unioning character ranges, which also drops duplicates.
 */
using System;
using Syrolio.Properties;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using AdditionalClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace CommonConversions
{
//============================================================
public class CommonConversionsUnit {

    public static readonly int MaxSet = 255;
    public static readonly int BitsPerByte = 8;
    /// <summary>
    /// ~(8-1) is ~7, which clears the low three bits, so n &amp; ByteBoundaryMask rounds n down to
    /// a multiple of 8; for example, 13 gives 8.
    /// </summary>
    public static readonly int ByteBoundaryMask = ~(BitsPerByte-1);
    public static readonly char[] Digits = new char[] {}.Union( new Range<char>('0', '9') ).ToArray();
    /// <summary>
    /// Union keeps first-seen order, so the array lists lowercase letters, then uppercase letters,
    /// then digits.
    /// </summary>
    public static readonly char[] HexDigits = new char[] {}.Union( new Range<char>('a', 'f') ).Union( new Range<char>('A', 'F') ).Union(Digits).ToArray();
    public static readonly char[] CharBegin = { '#', '\'' };
    public static readonly char[] AsciiChars = new char[] {}.Union( new Range<char>(' ', '~') ).ToArray();
    public static readonly char[] WhiteSpace = new char[] {}.Union( new Range<char>('\0', ' ') ).ToArray();
    public static readonly char[] Alphabetic = new char[] { '_' }.Union( new Range<char>('a', 'z') ).Union( new Range<char>('A', 'Z') ).ToArray();
    public static readonly char[] AlphaNumeric = Alphabetic.Union(Digits).ToArray();
    public static readonly string sNotASet = "SetToString: argument must be a set type; {0} not allowed";
    public static readonly string sNotAChar = "StringToSet: Not a valid character (%.10s)";
    public static readonly string sCharOutOfRange = "StringToSet: Character #%0:d is out of range [#%1:d..#%2:d]";
    public static readonly string sInvalidSetString = "StringToSet: {0} not a valid literal for the set type";
    public static readonly string sOutOfRange = "StringToSet: %0:d is out of range [%1:d..%2:d]";
    public static readonly string sNotAnEnumeration = "Type {0} is not an enumeration";
    public static readonly string sEnumTooLarge = "Largest enumeration set supported is 64 items";

    /// <summary>
    /// A null aVariant raises NullReferenceException on the ToString call, and neither handler
    /// below catches it.
    /// </summary>
    public static Guid VarToGuid(object aVariant)
    {
        Guid b;
        try {
            b = new Guid(aVariant.ToString());
        } catch (ArgumentException) {
            b = Guid.Empty;
        } catch (FormatException) {
            b = Guid.Empty;
        }
        return b;
    }

}

}
