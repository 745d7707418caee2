using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    // Conversions that the main window calls as extension methods: a number as GrapHelpUnitUnit.dStr writes it,
    // and a scenario id of the command line (/SCENARIO:{guid}) as a Guid.
    public static class ConversionExtensions
    {
        public static string dStr(this int valu)
        {
            return GrapHelpUnitUnit.dStr(valu);
        }

        /// <summary>The Guid a string holds, with or without braces; Guid.Empty when it holds none.</summary>
        public static Guid StringToGUID(this string text)
        {
            // TryParse accepts the plain, braced, parenthesised and 32-digit forms. Trim drops
            // surrounding blanks, and null gives Guid.Empty.
            return Guid.TryParse(text?.Trim(), out Guid guid) ? guid : Guid.Empty;
        }
    }
}
