/*
 * Provides reflection-based helpers for writing and reading JSON by hand, which rest on a separate
 * serializer type. A field list finds fields by name. A generic converter creates a serializer for
 * each call and disposes it. A static unit holds the text pieces used to build JSON output, maps
 * .NET types to type kinds, checks whether a value fits a field kind, and turns a flat array
 * position into per-dimension indices.
 */
#region using directives

using AdditionalClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Effects;

#endregion

namespace JSONRTTISerializer
{
    /// <summary>
    /// Holds serializer field entries as plain objects, so entries of other types can sit among the
    /// TJSField items.
    /// </summary>
    public class TJSFieldList : List<object>
    {
        public TJSFieldList() { }

        /// <summary>
        /// Returns the position of the first TJSField whose name matches exactly (case-sensitive),
        /// or -1 if none matches; entries that are not TJSField, including null, are skipped.
        /// </summary>
        public int IndexOfFieldByName(string Name)
        {
            int result = 0;
            int i = 0;
            result = -1;
            for (i = 0; i <= this.Count() - 1; i++)
            {
                if (this[i] is TJSField)
                {
                    if ((this[i] as TJSField).GetFieldName() != Name)
                        continue;
                    result = i;
                    break;
                }
            }
            return result;
        }

    }

    public class TJSONConvert<T>
    {
        public TJSONConvert() { }

        /// <summary>
        /// The serializer is disposed in the finally block, so it is released even when
        /// serialization throws; the exception still reaches the caller.
        /// </summary>
        public static string SerializeObject(T aObject)
        {
            string result = string.Empty;
            TJSONSerializer JSONObjectSerializer = new TJSONSerializer();
            try
            {
                result = JSONObjectSerializer.DoSerializeObject();
            }
            finally
            {
                JSONObjectSerializer.Dispose();
            }
            return result;
        }

        /// <summary>
        /// As with SerializeObject, a new serializer is created for each call and disposed even if
        /// parsing fails.
        /// </summary>
        public static void DeSerializeObject(string aJSON, ref T aObject)
        {
            TJSONSerializer JSONObjectSerializer = new TJSONSerializer();
            try
            {
                JSONObjectSerializer.DoDeSerializeObject(aJSON);
            }
            finally
            {
                JSONObjectSerializer.Dispose();
            }
        }
    }

    public class JSONRTTISerializerUnit
    {
        public static readonly string JSONOpenObject = "{\r\n";

        public static readonly string JSONCloseObject = "\r\n}";

        public static readonly string JSONOpenArray = "[\r\n";

        public static readonly string JSONCloseArray = "\r\n]";

        public static readonly string JSONSeparator = @": ";

        /// <summary>
        /// Ends one member or element and starts a new line, so pieces are joined as value,
        /// delimiter, next value.
        /// </summary>
        public static readonly string JSONDelimiter = ",\r\n";

        public static readonly char JSONQualifier = '"';

        public static readonly string JSONIndent = @"  ";

        public static readonly string JSONLF = string.Empty;

        /// <summary>
        /// Custom numeric format that always shows one decimal digit and at most two, so 2 is
        /// written as "2.0" and 1.237 as "1.24".
        /// </summary>
        public static readonly string JSONFloatFormat = @"0.0#";

        /// <summary>
        /// Returns aValue unchanged when its runtime type fits aFieldKind. Int32 fits only
        /// tkInteger; Int64 fits tkInteger or tkInt64; Single and Double fit tkFloat; String fits
        /// tkUString. Any other pairing throws an Exception with an empty message. A null value has
        /// type code Empty and, like any other type, throws "Unsupported Variant Type".
        /// </summary>
        public static object DoCheckTypeAndAssign(AdditionalClasses.TTypeKind aFieldKind, object aValue)
        {
            object result = null;
            if (Convert.GetTypeCode(aValue) == TypeCode.Int32)
            {
                if ((aFieldKind == AdditionalClasses.TTypeKind.tkInteger))
                    result = aValue;
                else
                    throw new Exception(string.Empty);
            }
            else if (Convert.GetTypeCode(aValue) == TypeCode.Int64)
            {
                if (((aFieldKind == AdditionalClasses.TTypeKind.tkInteger) ||
                    (aFieldKind == AdditionalClasses.TTypeKind.tkInt64)))
                    result = aValue;
                else
                    throw new Exception(string.Empty);
            }
            else if ((Convert.GetTypeCode(aValue) == TypeCode.Single) ||
                (Convert.GetTypeCode(aValue) == TypeCode.Double))
            {
                if ((aFieldKind == AdditionalClasses.TTypeKind.tkFloat))
                    result = aValue;
                else
                    throw new Exception(string.Empty);
            }
            else if ((Convert.GetTypeCode(aValue) == TypeCode.String))
            {
                if ((aFieldKind == AdditionalClasses.TTypeKind.tkUString))
                    result = aValue;
                else
                    throw new Exception(string.Empty);
            }
            else
                throw new System.Exception("Unsupported Variant Type");
            return result;
        }

        /// <summary>
        /// Multiplies the sizes of all dimensions after dimIndex, giving the number of elements one
        /// step in that dimension spans in row-major order; for sizes [2,3,4] it returns 12 at
        /// index 0, 4 at index 1 and 1 at the last index.
        /// </summary>
        public static int GetModValue(System.Collections.Generic.List<int> dimensionSizes, int dimIndex)
        {
            int result = 0;
            int i = 0;
            result = 1;
            for (i = dimensionSizes.Count - 1; i >= (dimIndex + 1); i--)
            {
                result = result * dimensionSizes[i];
            }
            return result;
        }

        /// <summary>
        /// Converts a flat row-major element index of the array held in field f of object v into
        /// its per-dimension indices, each followed by a comma. For sizes [2,3,4] and index 17,
        /// dimension 0 gives 17/12 = 1 with remainder 5, dimension 1 gives 5/4 = 1 with remainder
        /// 1, and dimension 2 gives 1, so the result is "1,1,1,".
        /// </summary>
        public static string GetSignature(int index, FieldInfo f, object v)
        {
            string result = string.Empty;
            int rank = 0;
            int dimensionSize = 0;
            int i = 0;
            int dimIndex = 0;
            List<int> dimensionSizes, resOrder;
            int j = 0;
            int modValue = 0;
            rank = f.FieldType.GetArrayRank();
            dimensionSizes = new List<int>();
            for (i = 0; i <= rank - 1; i++)
            {
                dimensionSize = ((Array)f.GetValue(v)).GetLength(i);
                dimensionSizes.Add(dimensionSize);
            }
            resOrder = new List<int>();
            for (j = 0; j <= rank - 1; j++)
            {
                modValue = GetModValue(dimensionSizes, j);
                resOrder.Add((int)(Math.Round(Convert.ToDouble(Math.Floor((double)(index) / modValue)), MidpointRounding.ToEven)));
                // Keeps only the remainder within the current dimension; the next pass divides it
                // by the smaller span of the following dimension.
                index = index - (modValue * (int)Math.Round(Convert.ToDouble(Math.Floor((double)(index) / modValue))));
                if (index < 0)
                {
                    index = 0;
                }
            }
            result = string.Empty;
            for (j = 0; j <= resOrder.Count - 1; j++)
            {
                result = result + Convert.ToString(resOrder[j]) + @",";
            }
            return result;
        }

        /// <summary>
        /// The order of checks matters. Arrays are tested before the IEnumerable check, so they map
        /// to tkArray. String is excluded there because it implements IEnumerable, so it reaches
        /// tkString. Any other value type not listed, such as bool or an enum, ends as tkRecord.
        /// </summary>
        public static TTypeKind GetTypeKind(System.Type type)
        {
            if (type.IsArray)
                return TTypeKind.tkArray;
            else if ((type == typeof(long)) || (type == typeof(ulong)))
                return TTypeKind.tkInt64;
            else if ((type == typeof(byte)) || (type == typeof(int)) || (type == typeof(short)) || (type == typeof(sbyte)) ||
                (type == typeof(uint)) || (type == typeof(ushort)))
                return TTypeKind.tkInteger;
            else if (type == typeof(char))
                return TTypeKind.tkChar;
            else if ((type != typeof(string)) && type.GetInterfaces().Contains(typeof(System.Collections.IEnumerable)))
                return TTypeKind.tkEnumeration;
            else if ((type == typeof(float)) || (type == typeof(double)) || (type == typeof(decimal)))
                return TTypeKind.tkFloat;
            else if (type == typeof(string))
                return TTypeKind.tkString;
            else if (type.FullName.Contains("`SetOf"))
                return TTypeKind.tkSet;
            else if (type == typeof(System.Reflection.MethodInfo))
                return TTypeKind.tkMethod;
            else if (type.IsInterface)
                return TTypeKind.tkInterface;
            else if (type.IsValueType)
                return TTypeKind.tkRecord;
            else if (type.IsClass)
                return TTypeKind.tkClass;
            else
                return TTypeKind.tkUnknown;
        }
    }
}
