/*
 * Converts primitive values and rectangular arrays of them to JSON text, and reads JSON back into
 * public fields by reflection; each value is described by a TDataType and a comma-separated list
 * of dimension lengths. Writing runs GetJSONFromVar, then GetJSON (recursing once per dimension),
 * then GetSingleElement and GetJSONFormattedData, with a Stack of indices carrying the current
 * position through the recursion. Reading runs SetJSONToVar, then DoParseJSONArray (recursing per
 * nested JArray, with a List as the index path) and SetDataFromJSONStringToArray, or
 * SetDataFromJSONString for scalars. Float and double values use the "R" format and invariant
 * culture on both sides.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class JSONManualSerializerUnit
    {
        /// <summary>
        /// Layout pieces joined into the output; the bracket strings carry CRLF, so each nested
        /// array starts and ends on its own line.
        /// </summary>
        public static readonly string JSONOpenObject = "{\r\n";
        public static readonly string JSONCloseObject = "\r\n}";
        public static readonly string JSONOpenArray = "[\r\n";
        public static readonly string JSONCloseArray = "\r\n]";
        public static readonly string JSONSeparator = ": ";
        public static readonly char JSONDelimiter = ',';
        public static readonly char JSONQualifier = '"';
        public static readonly string JSONIndent = "  ";
        public static readonly string JSONLF = String.Empty;
        public static readonly string JSONFloatFormat = "R";

        /// <summary>
        /// Fixed byte sizes per type, with strings counted as 4; types outside the switch give 0,
        /// whereas GetTypeSizeFromDataType gives -1 and uses the runtime's marshal sizes.
        /// </summary>
        public static int GetSizeForType(TDataType aDataType)
        {
            int GetSizeForType = 0;

            switch (aDataType)
            {
                case TDataType.jdtInteger:
                    GetSizeForType = 4;
                    break;
                case TDataType.jdtSmallInt:
                    GetSizeForType = 2;
                    break;
                case TDataType.jdtSingle:
                    GetSizeForType = 4;
                    break;
                case TDataType.jdtDouble:
                    GetSizeForType = 8;
                    break;
                case TDataType.jdtString:
                    GetSizeForType = 4;
                    break;
                case TDataType.jdtBoolean:
                    GetSizeForType = Marshal.SizeOf(typeof(Boolean));
                    break;
            }

            return GetSizeForType;
        }

        /// <summary>
        /// Every numeric type gets a boxed int 0, so callers go through ToString and a
        /// type-specific parse, as DoParseJSONArray does: "0" becomes Convert.ToInt16("0") for
        /// jdtSmallInt. Unboxing the result directly as short, float or double would throw. Types
        /// outside the switch also give 0.
        /// </summary>
        public static Object GetDefaultValueForType(TDataType aDataType)
        {
            Object GetDefaultValueForType = 0;

            switch (aDataType)
            { 
                case TDataType.jdtInteger:
                    GetDefaultValueForType = 0;
                    break;
                case TDataType.jdtSmallInt:
                    GetDefaultValueForType = 0;
                    break;
                case TDataType.jdtSingle:
                    GetDefaultValueForType = 0;
                    break;
                case TDataType.jdtDouble:
                    GetDefaultValueForType = 0;
                    break;
                case TDataType.jdtString:
                    GetDefaultValueForType = string.Empty;
                    break;
                case TDataType.jdtBoolean:
                    GetDefaultValueForType = false;
                    break;
            }

            return GetDefaultValueForType;
        }

        public static string GetJSONFormattedData(object aPointer, TDataType aDataType)
        {
            string GetJSONFormattedData = string.Empty;
            string data = string.Empty;

            switch (aDataType)
            {
                case TDataType.jdtInteger:
                    GetJSONFormattedData = Convert.ToString(Convert.ToInt32(aPointer));
                    break;
                case TDataType.jdtSmallInt:
                    // Unboxing cast: aPointer must be a boxed Int16 exactly, and a boxed int
                    // throws InvalidCastException, unlike the Convert path used for jdtInteger.
                    GetJSONFormattedData = Convert.ToString((Int16)(aPointer));
                    break;
                case TDataType.jdtSingle:
                    // The "R" format with invariant culture gives round-trip text with a '.'
                    // separator on any locale, e.g. 0.1f gives "0.1". As with the short case,
                    // aPointer must be a boxed float or double.
                    GetJSONFormattedData = ((float)(aPointer)).ToString(JSONFloatFormat, CultureInfo.InvariantCulture);
                    break;
                case TDataType.jdtDouble:
                    GetJSONFormattedData = ((double)(aPointer)).ToString(JSONFloatFormat, CultureInfo.InvariantCulture);
                    break;
                case TDataType.jdtString:
                    GetJSONFormattedData = Convert.ToString(JSONQualifier) + Convert.ToString(aPointer) + Convert.ToString(JSONQualifier);
                    break;
                case TDataType.jdtBoolean:
                    if (Convert.ToBoolean(aPointer))
                        data = "true";
                    else
                        data = "false";
                    // Booleans are written as quoted JSON strings such as "true", not as literals;
                    // reading them back still works because Convert.ToBoolean parses that text.
                    GetJSONFormattedData = Convert.ToString(JSONQualifier) + data + Convert.ToString(JSONQualifier);
                    break;
            }

            // Types outside the switch produce an empty string.
            return GetJSONFormattedData;
        }

        public static string GetSingleElement(Object aStartPointer, Stack<int> aIndiceStack, TDataType aDataType)
        {
            // A Stack enumerates newest-first, so Reverse restores push order, outermost dimension
            // first, as Array.GetValue expects: pushing 1 then 2 enumerates as [2,1] and reverses
            // to element [1,2]. The stack depth must equal the array's rank.
            return (GetJSONFormattedData( ((Array)(aStartPointer)).GetValue( aIndiceStack.Reverse().ToArray()), aDataType));
        }

        delegate int GetJSON_GetInverseIndex(int input, int total);
        /// <summary>
        /// Recursively writes an array's contents without the outermost brackets, which
        /// GetJSONFromVar adds. aDimensionIndex counts the dimensions still to expand, starting at
        /// fDimlengths.Count. Each level pushes its loop index onto aIndiceStack and pops it
        /// afterwards, so at depth 0 the stack holds one full index.
        /// </summary>
        public static string GetJSON(Object aArrayStartPointer, int aDimensionIndex, Stack<System.Int32> aIndiceStack, TStringList fDimlengths, TDataType aDataType)
        {
            string Result = string.Empty;
            int GetInverseIndex = 0;
            int total;
            int i;

            GetJSON_GetInverseIndex jGetJSON_GetInverseIndex = null;
            // Maps the remaining-dimension count to a position in fDimlengths. With 3 dimensions,
            // aDimensionIndex 3 gives (3-1)-2 = 0, the outermost length, and aDimensionIndex 1
            // gives 2, the innermost.
            jGetJSON_GetInverseIndex = (input, count) => (((count - 1) - (input)));

            // Termination condition for recursion
            if (aDimensionIndex == 0)
            {
                // The top of the stack is the innermost index, so a comma follows every element
                // except the last one along the last dimension: with an innermost length of 3,
                // indices 0 and 1 get "," and index 2 does not.
                if (Convert.ToInt32(aIndiceStack.Peek()) < (Convert.ToInt32(fDimlengths.Get(fDimlengths.Count - 1)) ) - 1)
                {
                    Result = GetSingleElement(aArrayStartPointer, aIndiceStack, aDataType) + JSONDelimiter;
                    return Result;
                }
                else
                {
                    Result = GetSingleElement(aArrayStartPointer, aIndiceStack, aDataType);
                    return Result;
                }
            }

            Result = string.Empty;

            GetInverseIndex = jGetJSON_GetInverseIndex(aDimensionIndex - 1, fDimlengths.Count);

            total = Convert.ToInt32(fDimlengths.Get(GetInverseIndex));

            // A zero length skips the loop and leaves this level's content empty.
            for (i = 0; i <= total - 1; i++)
            {
                aIndiceStack.Push(i);

                // Only levels above the innermost wrap each child in brackets and put a comma
                // before every child after the first. For dimensions "2,3" the outer level emits
                // "[\r\n" + "a,b,c" + "\r\n]", then "," and the second row likewise.
                if (aDimensionIndex > 1)
                {
                    if (i == 0)
                        Result = Result + JSONOpenArray;
                    else
                        Result = Result + JSONDelimiter + JSONOpenArray;
                }


                Result = Result + GetJSON(aArrayStartPointer, aDimensionIndex - 1, aIndiceStack, fDimlengths, aDataType);

                if (aDimensionIndex > 1)
                {
                    Result = Result + JSONCloseArray;
                }
                

                // Popping restores the stack for the caller's next sibling index.
                aIndiceStack.Pop();
            }

            return Result;
        }
        public static string GetJSONFromVar(Object aDataStartPointer, string aDimensionDefinition, TDataType aDataType)
        {
            string GetJSONFromVar = string.Empty;

            Stack<Int32> aIndiceStack = null;
            TStringList lDimLengths = null;

            // An empty definition means a scalar, which is formatted on its own without brackets.
            if (aDimensionDefinition == string.Empty)
            {
                GetJSONFromVar = GetJSONFormattedData(aDataStartPointer, aDataType);
            }
            else
            {
                aIndiceStack = new Stack<System.Int32>();
                try
                {
                    lDimLengths = new TStringList();
                    try
                    {
                        // The code reads each entry of lDimLengths as the length of one dimension,
                        // outermost first, and the entry count as the rank.
                        lDimLengths.CommaText = aDimensionDefinition;

                        GetJSONFromVar = JSONOpenArray + GetJSON(aDataStartPointer, lDimLengths.Count, aIndiceStack, lDimLengths, aDataType) + JSONCloseArray;
                    }
                    finally
                    {
                        lDimLengths = null;
                    }
                }
                finally
                {
                    aIndiceStack = null;
                }
            }
            return GetJSONFromVar;
        }
        /// <summary>
        /// Parses aData by type and stores it into field on aDataStartPointer through reflection.
        /// The parsed CLR type must match the field's type, e.g. jdtSmallInt needs a short field.
        /// Types outside the switch change nothing.
        /// </summary>
        public static void SetDataFromJSONString(Object aDataStartPointer, FieldInfo field, TDataType aDataType, string aData)
        {
            switch (aDataType)
            {
                case TDataType.jdtInteger:
                    field.SetValue(aDataStartPointer, Convert.ToInt32(aData));
                    break;
                case TDataType.jdtSmallInt:
                    field.SetValue(aDataStartPointer, Convert.ToInt16(aData));
                    break;
                case TDataType.jdtSingle:
                    field.SetValue(aDataStartPointer, Convert.ToSingle(aData, CultureInfo.InvariantCulture));
                    break;
                case TDataType.jdtDouble:
                    field.SetValue(aDataStartPointer, Convert.ToDouble(aData, CultureInfo.InvariantCulture));
                    break;
                case TDataType.jdtString:
                    field.SetValue(aDataStartPointer, aData);
                    break;
                case TDataType.jdtBoolean:
                    field.SetValue(aDataStartPointer, Convert.ToBoolean(aData));
                    break;
            }
        }

        /// <summary>
        /// Uses the same parsing as SetDataFromJSONString but writes one array element. indices
        /// needs one entry per rank of the array, each within its bounds.
        /// </summary>
        public static void SetDataFromJSONStringToArray(Array aDataStartPointer, int[] indices, TDataType aDataType, string aData)
        {
            switch (aDataType)
            {
                case TDataType.jdtInteger:
                    aDataStartPointer.SetValue(Convert.ToInt32(aData), indices);
                    break;
                case TDataType.jdtSmallInt:
                    aDataStartPointer.SetValue(Convert.ToInt16(aData), indices);
                    break;
                case TDataType.jdtSingle:
                    aDataStartPointer.SetValue(Convert.ToSingle(aData, CultureInfo.InvariantCulture), indices);
                    break;
                case TDataType.jdtDouble:
                    aDataStartPointer.SetValue(Convert.ToDouble(aData, CultureInfo.InvariantCulture), indices);
                    break;
                case TDataType.jdtString:
                    aDataStartPointer.SetValue(aData, indices);
                    break;
                case TDataType.jdtBoolean:
                    aDataStartPointer.SetValue(Convert.ToBoolean(aData), indices);
                    break;
            }
        }

        /// <summary>
        /// The string size is the pointer size of the running process, 4 or 8; types outside the
        /// switch return -1.
        /// </summary>
        public static int GetTypeSizeFromDataType(TDataType aDataType)
        {
            int GetTypeSizeFromDataType = 0;
            switch (aDataType)
            {
                case TDataType.jdtInteger:
                    GetTypeSizeFromDataType = Marshal.SizeOf(typeof(Int32));
                    break;
                case TDataType.jdtSmallInt:
                    GetTypeSizeFromDataType = Marshal.SizeOf(typeof(Int16));
                    break;
                case TDataType.jdtSingle:
                    GetTypeSizeFromDataType = Marshal.SizeOf(typeof(float));
                    break;
                case TDataType.jdtDouble:
                    GetTypeSizeFromDataType = Marshal.SizeOf(typeof(double));
                    break;
                case TDataType.jdtString:
                    GetTypeSizeFromDataType = IntPtr.Size;
                    break;
                case TDataType.jdtBoolean:
                    GetTypeSizeFromDataType = Marshal.SizeOf(typeof(bool));
                    break;
                default:
                    GetTypeSizeFromDataType = -1;
                    break;
            }
            return GetTypeSizeFromDataType;
        }
        /// <summary>
        /// Fills an existing multi-dimensional array, held in the public field aName, from nested
        /// JSON arrays. aArrayIndices is the path of positions in the enclosing arrays: it grows
        /// before descending and shrinks after, so at a leaf Append(i) yields the full index, e.g.
        /// path [1] with i 2 sets element [1,2]. The array is never resized, so the JSON nesting
        /// depth must match its rank and its counts must fit its bounds.
        /// </summary>
        public static void DoParseJSONArray(Object targetObject, string aName, TDataType aDataType, List<Int32> aArrayIndices, JArray aJSONArray)
        {
            int i = 0;
            FieldInfo field;

            field = targetObject.GetType().GetField(aName);
            System.Array TargetField;

            TargetField = (System.Array)field.GetValue(targetObject);

            for (i = 0; i <= aJSONArray.Count - 1; i++)                                                                                                                                   
            {
                if (aJSONArray[i] is JArray)                                                                                                           // found array, go a level deeper
                {
                    aArrayIndices.Add(i);
                    DoParseJSONArray(targetObject, aName, aDataType, aArrayIndices, (JArray)aJSONArray[i]);
                    aArrayIndices.RemoveAt(aArrayIndices.Count-1);
                }
                else
                {
                    // A JSON null writes the type's default through its text form, "0", "" or
                    // "False", which the parser turns back into 0, an empty string or false.
                    if (aJSONArray[i].ToObject<Object>() == null)
                    {
                        SetDataFromJSONStringToArray(TargetField, aArrayIndices.Append(i).ToArray(), aDataType, GetDefaultValueForType(aDataType).ToString());
                    }
                    else
                    { 
                    // Convert.ToString renders the token's value with invariant culture; for a
                    // JSON string token this is the text without quotes.
                    SetDataFromJSONStringToArray(TargetField, aArrayIndices.Append(i).ToArray(), aDataType, Convert.ToString(aJSONArray[i], CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the JSON property aName into the field of the same name on targetObject, as a
        /// scalar when aDimensionDefinition is empty and as an array otherwise. A JSON null leaves
        /// a scalar field unchanged, and a null or empty array leaves the target array untouched.
        /// The property is expected to be present in aJSONObject.
        /// </summary>
        public static void SetJSONToVar(Object targetObject, object field, string aName, string aDimensionDefinition, TDataType aDataType, JObject aJSONObject)
        {
            if (aDimensionDefinition == string.Empty)
            {
                if (aJSONObject.GetValue(aName).ToObject<Object>() != null)
                {
                    SetDataFromJSONString(targetObject, targetObject.GetType().GetField(aName), aDataType, Convert.ToString(aJSONObject.GetValue(aName), CultureInfo.InvariantCulture));
                }
            }
            else
            {
                JArray aJArray = aJSONObject.GetValue(aName).ToObject<JArray>();
                if (aJArray != null)
                {
                    if (aJArray.HasValues)
                        DoParseJSONArray(targetObject, aName, aDataType, new List<System.Int32>(), aJArray.ToObject<JArray>());
                }
            }
        }
    }
}
