using System;
using System.Linq;
using System.Reflection;
using SynchroStudioCore.Common.Constants;


namespace SynchroStudioCore.Common.SupportClasses
{
    public class TConversions
    {
        public TConversions()
        {
        }

        /// <summary>
        /// Method takes in a string and returns an enum.
        /// </summary>
        /// <typeparam name="T">Type(enum) to be converted to.</typeparam>
        /// <param name="s">String to be converted.</param>
        /// <returns>Value of enum specified.</returns>
        public static T StringToEnumeration<T>(string s)
        {
            T Result;
            var TypeInfo = (TypeInfo)typeof(T);
            if (TypeInfo.IsEnum)
                Result = (T)Enum.Parse(TypeInfo, s);
            else
                throw new Exception(String.Format(CommonConversions.sNotAnEnumeration, TypeInfo.Name));

            return Result;
        }

        /// <summary>
        /// Method takes in an enum and converts it to a string.
        /// </summary>
        /// <typeparam name="T">Type(enum) to be converted from.</typeparam>
        /// <param name="Value"></param>
        /// <returns>String value of enumeration.</returns>
        public static string EnumerationToString<T>(T Value)
        {
            string Result = string.Empty;
            TypeInfo TypeInfo = (TypeInfo)typeof(T);
            if (TypeInfo.IsEnum)
                Result = Enum.GetName(TypeInfo, Value);
            else
                throw new Exception(String.Format(CommonConversions.sNotAnEnumeration, TypeInfo.Name));

            return Result;
        }

        /// <summary>
        /// Converts item flags to their string representation.
        /// </summary>
        /// <typeparam name="TEnum">Flag-enumeration type.</typeparam>
        /// <param name="Value">The value to convert.</param>
        /// <returns>The string representation.</returns>
        public static string SetToString<TEnum>(SetOf<TEnum> Value) where TEnum : Enum
        {
            // The Enum constraint still admits System.Enum itself, which fails this check.
            if (!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException("TEnum is not of Enum type");
            }

            return Value.ToString();
        }

        /// <summary>
        /// Converts string representation to flags item.
        /// </summary>
        /// <typeparam name="TEnum">Flag-enumeration type.</typeparam>
        /// <param name="s">The value to convert.</param>
        /// <returns>The corresponding item.</returns>
        public static SetOf<TEnum> StringToSet<TEnum>(string s) where TEnum : Enum
        {
            var enumType = typeof(TEnum);
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("TEnum is not of Enum type");
            }

            var Result = new SetOf<TEnum>();
            // Accepts the bracketed list form: "[A,B]" gives "A" and "B", and "[]" or "" gives an
            // empty set. Every leading '[' and trailing ']' is stripped. A null string throws.
            var parts = s.TrimStart('[').TrimEnd(']').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Enum.Parse is case-sensitive here, allows spaces around a name and throws on an
            // unknown one.
            Result.Include(parts.Select(x => (TEnum)Enum.Parse(enumType, x)));

            return Result;
        }
    }
}
