/*
 * Reflection helpers for a JSON serializer. The class holds fixed text pieces for JSON layout,
 * checks that a runtime value's type matches an expected TTypeKind, and maps a .NET Type to a
 * TTypeKind. It also turns a flat element index into a comma-separated multi-dimensional index for
 * an array field. GetSignature calls GetModValue once per dimension to get each stride. No member
 * holds mutable state.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace SynchroStudio.Common.SupportClasses
{
    public class JSONRTTISerializerUnit
    {

        /// <summary>
        /// The layout strings use CRLF line breaks.
        /// </summary>
        public static readonly string JSONOpenObject = "{\r\n";
        public static readonly string JSONCloseObject = "\r\n}";

        public static readonly string JSONOpenArray = "[\r\n";
        public static readonly string JSONCloseArray = "\r\n]";

        public static readonly string JSONSeparator = ": ";
        public static readonly string JSONDelimiter = ",\r\n";
        public static readonly char JSONQualifier = '"';
        public static readonly string JSONIndent = "  ";
        public static readonly string JSONLF = string.Empty;

        public static readonly string JSONFloatFormat = "0.0#";

        /// <summary>
        /// Returns aValue unchanged when its runtime TypeCode is allowed for aFieldKind, and throws
        /// on any mismatch. Int64 is accepted for both tkNumeric and tkInstanceOf, which fits
        /// GetTypeKind mapping long to tkInstanceOf. Strings are accepted only for tkUString.
        /// </summary>
        public static object DoCheckTypeAndAssign(TTypeKind aFieldKind, dynamic aValue)
        {
            object retVal = null;
            // A null aValue fails at this call, because GetType is invoked on it.
            TypeCode typeCode = Type.GetTypeCode(aValue.GetType());  // this gives the TypeCode dynamically
            switch (typeCode)
            {
                case TypeCode.Int32:
                    {
                        if (aFieldKind == TTypeKind.tkNumeric)
                        {
                            retVal = aValue;
                        }
                        else
                        {
                            throw new Exception(string.Empty);
                        }
                        break;
                    }
                case TypeCode.Int64:
                    {
                        if (aFieldKind == TTypeKind.tkNumeric || aFieldKind == TTypeKind.tkInstanceOf)
                        {
                            retVal = aValue;
                        }
                        else
                        {
                            throw new Exception(string.Empty);
                        }
                        break;
                    }
                case TypeCode.Single:
                    {
                        if (aFieldKind == TTypeKind.tkFloat)
                        {
                            retVal = aValue;
                        }
                        else
                        {
                            throw new Exception(string.Empty);
                        }
                        break;
                    }
                case TypeCode.Double:
                    {
                        if (aFieldKind == TTypeKind.tkFloat)
                        {
                            retVal = aValue;
                        }
                        else
                        {
                            throw new Exception(string.Empty);
                        }
                        break;
                    }
                case TypeCode.String:
                    {
                        if (aFieldKind == TTypeKind.tkUString)
                        {
                            retVal = aValue;
                        }
                        else
                        {
                            throw new Exception(string.Empty);
                        }
                        break;
                    }
                default:
                    {
                        // Any other TypeCode (bool, decimal, DateTime, byte, objects) is rejected.
                        throw new Exception("Unsupported Variant Type");
                    }
            }
            return retVal;
        }


        /// <summary>
        /// Returns the product of the sizes of every dimension after dimIndex, which is the stride
        /// for that dimension. For sizes [3,4,5] and dimIndex 0 the result is 4*5=20. For the last
        /// dimension the loop does not run, so the result is 1.
        /// </summary>
        public static int GetModValue(List<int> dimensionSizes, int dimIndex)
		{
			int retVal = 0;
			int j = 0;
			retVal = 1;
			for (j = dimensionSizes.Count - 1; j >= dimIndex + 1; j += -1)
			{
				retVal = retVal * dimensionSizes[j];
			}
			return retVal;
		}


		public static string GetSignature(int index, FieldInfo f, object v)
        {
			string retVal = string.Empty;
			int nrDim = 0;
			int i = 0;
			int l = 0;
			// The field must be an array type, because GetArrayRank throws for any other type. v
			// must be the object that holds the field.
			nrDim = f.FieldType.GetArrayRank();
			List<int> maxes = [];
			for (i = 0; i <= nrDim - 1; i++)
			{
				l = ((Array)f.GetValue(v)).GetLength((int)i);
				// Each size is stored as length+1, so the strides come from length+1. For an
				// int[2,3] field, maxes is [3,4].
				maxes.Add(l + 1);
			}
			List<int> outIndexes = [];
			int divisor = 0;
			int dimension = 0;
			for (dimension = 0; dimension <= nrDim - 1; dimension++)
			{
				divisor = GetModValue(maxes, (int)dimension);
				// Integer division by the stride gives this dimension's index. Floor already
				// yields a whole number, so the Round that follows changes nothing. Worked trace
				// with maxes [3,4] and index 5: dimension 0 has divisor 4, giving 1 and remainder
				// 1; dimension 1 has divisor 1, giving 1; the result is "1,1,".
				outIndexes.Add((int)(Math.Round(Convert.ToDouble(Math.Floor(index / (double)divisor)), MidpointRounding.ToEven)));
				index = index - divisor * (int)(Math.Round(Convert.ToDouble(Math.Floor(index / (double)divisor))));
				// A negative starting index would leave a negative remainder, so it is clamped to
				// 0 for the later dimensions.
				if (index < 0)
				{
					index = 0;
				}
			}
			retVal = string.Empty;
			for (i = 0; i <= outIndexes.Count - 1; i++)
			{
				// Every index is followed by a comma, including the last one.
				retVal += Convert.ToString(outIndexes[i]) + ",";
			}
			return retVal;
		}


		public static TTypeKind GetTypeKind(Type type)
		{
			// Arrays are tested first, so an array type never reaches the IEnumerable test below.
			if (type.IsArray)
			{
				return TTypeKind.tkArray;
			}
			if (type == typeof(long) || type == typeof(ulong))  // MUST come before the int check!!
			{
				return TTypeKind.tkInstanceOf;  // We need to treat "long" as an object, so that the automatic size of it is 8 bytes, this is tricky to fix otherwise.
			}
			else if (type == typeof(byte) || type == typeof(int) || type == typeof(short) || type == typeof(sbyte) || type == typeof(uint) || type == typeof(ushort))
			{
				return TTypeKind.tkNumeric;
			}
			else if (type == typeof(char))
			{
				return TTypeKind.tkChar;
			}
			else if (type != typeof(string) && type.GetInterfaces().Contains(typeof(System.Collections.IEnumerable)))
			{
				return TTypeKind.tkEnumerated; // I used this for lists
			}
			else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
			{
				return TTypeKind.tkFloat;
			}
			else if (type == typeof(string))
			{
				return TTypeKind.tkString;
			}
			else if (type.FullName.Contains("`SetOf"))
			{
				return TTypeKind.tkSet;
			}
			else if (type == typeof(MethodInfo))
			{
				return TTypeKind.tkMethod;
			}
			else if (type.IsInterface)
			{
				return TTypeKind.tkInterface;
			}
			else if (type.IsValueType)
			{
				return TTypeKind.tkRecord;
			}
			else if (type.IsClass)
			{
				return TTypeKind.tkClass;
			}
			return TTypeKind.tkUnknown;
		}
	}
}
