/*
 * Static helpers: text-to-value parsing that falls back to a default, small array, dictionary and
 * string utilities, and a reflection-driven binary layout that copies an object's fields to and
 * from a byte buffer. In the layout path, GetInheritanceOrderedFields lists fields base class
 * first, and GetFieldSize sizes each field from its type and MarshalAs attributes. GetByteSize,
 * ReadByteData and WriteByteData walk that list with the same pack remainder rule. Array fields
 * recurse per dimension through ReadByteDataArray and WriteByteDataArray, and single values go
 * through GetValueFromByteData and SetValueToByteData, which accept only matching type and size
 * pairs. Numbers use BitConverter, so byte order is the machine's own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace SynchroStudioCore.Common.SupportClasses
{
    public static class DelphiFunctions
    {
        /// <summary>
        /// Disposes the object only when it is non-null, then always sets the caller's variable to
        /// null.
        /// </summary>
        public static void FreeAndNil<T>(ref T objectToFree) where T : class, IDisposable
        {
            if (objectToFree != default(T))
            {
                objectToFree.Dispose();
            }
            objectToFree = default(T);
        }

        /// <summary>
        /// Parses with the current culture; any text TryParse rejects, including null, returns def.
        /// </summary>
        public static decimal StrToCurrDef(string str, decimal def)
        {
            decimal result = 0.0M;
            result = decimal.TryParse(str, out result) ? result : def;
            return result;
        }

        public static double StrToFloatDef(string str, double def)
        {
            double result = 0.0;
            result = double.TryParse(str, out result) ? result : def;
            return result;
        }

        public static bool StrToBoolDef(string str, bool def)
        {
            bool result = false;
            result = bool.TryParse(str, out result) ? result : def;
            return result;
        }

        /// <summary>
        /// Accepts only the exact pattern day/month/year with 24-hour hours, minutes and seconds,
        /// using separators as interpreted by ci; anything else returns def.
        /// </summary>
        public static DateTime StrToDateTimeDef(string str, DateTime def, System.Globalization.CultureInfo ci)
        {
            DateTime result = new DateTime();
            result = DateTime.TryParseExact(str, "dd/MM/yyyy HH:mm:ss", ci, System.Globalization.DateTimeStyles.None, out result) ? result : def;
            return result;
        }

        /// <summary>
        /// Same as StrToDateTimeDef but with the date-only pattern day/month/year.
        /// </summary>
        public static DateTime StrToDateDef(string str, DateTime def, System.Globalization.CultureInfo ci)
        {
            DateTime result = new DateTime();
            result = DateTime.TryParseExact(str, "dd/MM/yyyy", ci, System.Globalization.DateTimeStyles.None, out result) ? result : def;
            return result;
        }

        /// <summary>
        /// NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding spaces,
        /// but not thousands separators, so "1,000" returns def.
        /// </summary>
        public static double StrToFloatDef(string str, double def, System.Globalization.CultureInfo ci)
        {
            double result = 0.0;
            result = double.TryParse(str, System.Globalization.NumberStyles.Float, ci, out result) ? result : def;
            return result;
        }

        public static int StrToIntDef(string str, int def)
        {
            int result = 0;
            result = int.TryParse(str, out result) ? result : def;
            return result;
        }

        /// <summary>
        /// Returns a new array of length count; Array.Copy throws if start plus count runs past the
        /// end of source.
        /// </summary>
        public static T[] Copy<T>(T[] source, int start, int count)
        {
            T[] dest = new T[count];
            Array.Copy(source, start, dest, 0, count);
            return dest;
        }

        /// <summary>
        /// The ref value is written even on a miss, where it becomes null.
        /// </summary>
        public static bool IntToIdent(int key, ref string value, Dictionary<int, string> dictionary)
        {
            return dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Reverse lookup: when several keys share the value, the first pair in enumeration order
        /// wins; on a miss, key is left untouched.
        /// </summary>
        public static bool IdentToInt(string value, ref int key, Dictionary<int, string> dictionary)
        {
            if (!dictionary.ContainsValue(value))
            {
                return false;
            }
            key = dictionary.First(c => c.Value == value).Key;
            return true;
        }

        /// <summary>
        /// Computes nNumber * nNumerator / nDenominator with a 64-bit product, rounding halves away
        /// from zero. It returns -1 for a zero denominator, any int.MinValue argument or a quotient
        /// above int.MaxValue. Example: (7, 3, 2) gives 21 + 1 = 22, then 22 / 2 = 11; (-7, 3, 2)
        /// gives -11.
        /// </summary>
        public static int MulDiv(int nNumber, int nNumerator, int nDenominator)
        {
            if (nDenominator == 0)
                return -1;

            if (nNumerator == 0)
                return 0;

            if (nNumber == int.MinValue || nNumerator == int.MinValue || nDenominator == int.MinValue)
                return -1;

            // The result is negative when an odd number of the three inputs are negative; the
            // arithmetic below uses absolute values.
            bool signResult = (nNumber < 0) ^ (nNumerator < 0) ^ (nDenominator < 0);
            long lnResult;
            long lnNumber = Math.Abs((long)nNumber);
            long lnNumerator = Math.Abs((long)nNumerator);
            long lnDenominator = Math.Abs((long)nDenominator);

            try
            {
                lnResult = lnNumber * lnNumerator;

                if (lnResult / lnNumerator != lnNumber)
                    return -1;

                // Adding half the denominator before the integer division rounds to nearest
                // instead of truncating.
                lnResult += lnDenominator >> 1;

                long lnBuffer = lnResult / lnDenominator;
                if (lnBuffer > int.MaxValue)
                    return -1;

                return signResult ? -(int)lnBuffer : (int)lnBuffer;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Fills the given array in place and returns that same instance.
        /// </summary>
        public static T[,] fill2DimArray<T>(T[,] array, T value)
        {
            for (int i = 0; i < array.GetLength(0); i++)
            {
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    array[i, j] = value;
                }
            }

            return array;
        }

        /// <summary>
        /// count is a number of UTF-8 bytes, not characters; for ASCII text that is the first count
        /// characters.
        /// </summary>
        public static ref string StrMove(ref string dest, string source, int count)
        {
            byte[] tmpBytes = System.Text.Encoding.UTF8.GetBytes(source).Take(count).ToArray();

            dest = System.Text.Encoding.UTF8.GetString(tmpBytes);

            return ref dest;
        }

        /// <summary>
        /// Pushes the type chain onto a stack so popping yields the root type first. Each type then
        /// adds its own public and non-public instance fields sorted by metadata token. The byte
        /// layout in this class depends on this exact order.
        /// </summary>
        public static List<FieldInfo> GetInheritanceOrderedFields(Type type)
        {
            var fieldsList = new List<FieldInfo>();
            var stack = new Stack<Type>();
            do
            {
                stack.Push(type);
                type = type.BaseType;
            } while (type != null);
            while (stack.Count > 0)
            {
                fieldsList.AddRange(stack.Pop().GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(x => x.MetadataToken));
            }
            return fieldsList;
        }

        /// <summary>
        /// Copies fields from firstFieldName up to and including lastFieldName, with the last field
        /// appended by name after the range. If firstFieldName is not found, the range is empty and
        /// only the last field is copied.
        /// </summary>
        public static void FieldsMove(object dest, object source, string firstFieldName, string lastFieldName)
        {
            foreach (FieldInfo field in GetInheritanceOrderedFields(dest.GetType()).SkipWhile(x => x.Name != firstFieldName).TakeWhile(x => x.Name != lastFieldName).Append(dest.GetType().GetField(lastFieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)).ToList())
            {
                // Array fields are copied element by element into the destination's existing
                // array, up to that array's length, so the destination keeps its own array object.
                if (field.FieldType.BaseType == typeof(Array))
                {
                    Array destArray = (Array)field.GetValue(dest);
                    Array.Copy((Array)field.GetValue(source), destArray, destArray.Length);
                    continue;
                }

                // SetOf fields are cloned. All other fields are assigned directly, so
                // reference-type fields end up shared between source and destination.
                if (field.FieldType.IsGenericType && field.FieldType.Name.Contains("SetOf`"))
                {
                    field.SetValue(dest, ((ICloneable)field.GetValue(source)).Clone());
                    continue;
                }

                field.SetValue(dest, field.GetValue(source));
            }
        }

        /// <summary>
        /// Only 1, 2, 4 and 8 byte integer kinds are supported; any other kind throws
        /// NotImplementedException.
        /// </summary>
        public static int GetUnmanagedTypeSize(UnmanagedType type)
        {
            switch (type)
            {
                case UnmanagedType.I1:
                case UnmanagedType.U1:
                    return 1;
                case UnmanagedType.I2:
                case UnmanagedType.U2:
                    return 2;
                case UnmanagedType.I4:
                case UnmanagedType.U4:
                    return 4;
                case UnmanagedType.I8:
                case UnmanagedType.U8:
                    return 8;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The size of a field follows its type and MarshalAs attributes; packedBytes is passed on
        /// only when sizing struct elements of arrays.
        /// </summary>
        public static int GetFieldSize(FieldInfo field, int pack, int packedBytes = 0)
        {
            int result = 0;
            if (field.FieldType.IsEnum)
            {
                result = Marshal.SizeOf(Enum.GetUnderlyingType(field.FieldType));
            }
            else if (field.FieldType.IsArray)
            {
                // Array fields need MarshalAs with SizeConst. The size is SizeConst times the
                // element size, which comes from ArraySubType when set, 4 for reference types, or
                // GetByteSize of the element struct.
                object[] attr = field.GetCustomAttributes(typeof(MarshalAsAttribute), false);
                if (attr.Length == 0)
                {
                    throw new ArgumentException("MarshalAsAttribute expected at Array field type");
                }
                MarshalAsAttribute marshalAsAttr = (MarshalAsAttribute)attr[0];
                int arrSize = marshalAsAttr.SizeConst;
                Type elType = field.FieldType.GetElementType();
                int elSize = 0;
                if (marshalAsAttr.ArraySubType != 0)
                {
                    elSize = GetUnmanagedTypeSize(marshalAsAttr.ArraySubType);
                }
                else if (elType.IsClass)
                {
                    elSize = 4; //IntPtr for reference type
                }
                else
                {
                    elSize = GetByteSize(elType, pack, null, null, packedBytes);
                }
                result = arrSize * elSize;
            }
            else if (field.FieldType == typeof(string))
            {
                // Strings need MarshalAs with SizeConst. Marshal.SizeOf(typeof(char)) is the
                // unmanaged char size, 1 byte under default marshaling, so this gives SizeConst
                // bytes.
                result = ((MarshalAsAttribute)field.GetCustomAttributes(typeof(MarshalAsAttribute), false)[0]).SizeConst * Marshal.SizeOf(typeof(char));
            }
            else if (field.FieldType.IsGenericType && field.FieldType.Name.Contains("SetOf`"))
            {
                Type genericArguments = field.FieldType.GetGenericArguments()[0];
                if (genericArguments.IsEnum)
                {
                    // SetOf over an enum uses one bit per enum name, rounded up to whole bytes and
                    // widened to 4 or 8. Example: 10 names need 2 bytes, 20 names need 3 and
                    // become 4, and more than 64 names throw.
                    result = (genericArguments.GetEnumNames().Count() / 8) + ((genericArguments.GetEnumNames().Count() % 8) > 0 ? 1 : 0);
                    if (result > 8)
                    {
                        throw new NotImplementedException();
                    }
                    else if (result > 4)
                    {
                        result = 8;
                    }
                    else if (result > 2)
                    {
                        result = 4;
                    }
                }
                else
                {
                    throw new NotImplementedException();
                }

            }
            else if (field.FieldType.IsClass || field.FieldType == typeof(SynchroColor))
            {
                result = 4; //For 32-bit target platform
            }
            else if (field.FieldType == typeof(bool))
            {
                // bool is stored as one byte here, matching the one-byte bool read and written
                // below.
                result = 1;
            }
            else
            {
                // For other scalars, a MarshalAs integer kind overrides the size; otherwise
                // Marshal.SizeOf of the field type is used.
                object[] attr = field.GetCustomAttributes(typeof(MarshalAsAttribute), false);
                if (attr.Length > 0)
                {
                    result = GetUnmanagedTypeSize(((MarshalAsAttribute)attr[0]).Value);
                }
                else
                {
                    result = Marshal.SizeOf(field.FieldType);
                }
            }

            return result;
        }

        /// <summary>
        /// Sums field sizes using the pack remainder rule; with names given, the range runs from
        /// the first field up to but not including the last. Example with pack 4 and fields byte,
        /// byte, int: the first byte counts 2 and sets packedBytes to 1, the second counts 1 - 1 =
        /// 0, and the int counts 4, for a total of 6.
        /// </summary>
        public static int GetByteSize(Type sourceType, int pack, string firstFieldName, string lastFieldName, int packedBytes = 0)
        {
            int byteLen = 0;
            bool reversed = false;
            List<FieldInfo> fields;
            if (firstFieldName == null || lastFieldName == null)
            {
                fields = GetInheritanceOrderedFields(sourceType).ToList();
            }
            else
            {
                fields = GetInheritanceOrderedFields(sourceType);
                // When the first name comes after the last in field order, the names are swapped
                // and the final total is negated, so the sign shows the order of the two names.
                if (fields.FindIndex((x) => { return x.Name == firstFieldName; }) > fields.FindIndex((x) => { return x.Name == lastFieldName; }))
                {
                    reversed = true;
                    string tmpStr = firstFieldName;
                    firstFieldName = lastFieldName;
                    lastFieldName = tmpStr;
                }
                fields = GetInheritanceOrderedFields(sourceType).SkipWhile((x) => { return x.Name != firstFieldName; }).TakeWhile((x) => { return x.Name != lastFieldName; }).ToList();
            }

            foreach (FieldInfo field in fields)
            {
                int fieldSize = GetFieldSize(field, pack, packedBytes);
                if (fieldSize % pack == 0)
                {
                    if (packedBytes > 0)
                    {
                        packedBytes = 0;
                    }
                }
                else
                {
                    if (packedBytes > 0)
                    {
                        fieldSize -= packedBytes;
                        packedBytes = 0;
                    }
                    else
                    {
                        packedBytes += fieldSize % pack;
                        fieldSize += packedBytes;
                    }
                }
                byteLen += fieldSize;
            }

            if (reversed) { byteLen = -byteLen; }

            return byteLen;
        }

        /// <summary>
        /// Splits dimensionSize evenly over the current dimension's length and recurses until the
        /// innermost dimension, where each element takes curDimSz bytes. Example: an int[2,3] of 24
        /// bytes gives 12 bytes per row and 4 per element, read row by row. startIndices make a
        /// dimension start at that index, shortening its length by the same amount.
        /// </summary>
        public static void ReadByteDataArray(Array array, byte[] byteData, ref int byteArrayPointer, int dimensionSize, IEnumerable<int> indices, IList<int> startIndices = null, int dimension = 0)
        {
            int startIndex = startIndices == null ? 0 : startIndices[dimension];
            int curDimLen = array.GetUpperBound(dimension) + 1 - startIndex;
            int curDimSz = dimensionSize / curDimLen;
            if (dimension + 1 < array.Rank)
            {
                for (int i = startIndex; i < curDimLen + startIndex; i++)
                {
                    ReadByteDataArray(array, byteData, ref byteArrayPointer, curDimSz, indices.Append(i), startIndices, dimension + 1);
                }
            }
            else
            {
                Type elType = array.GetType().GetElementType();
                for (int i = startIndex; i < curDimLen + startIndex; i++)
                {
                    object value = GetValueFromByteData(byteData, byteArrayPointer, elType, curDimSz);
                    // Enum elements come back as their raw integer, so they are converted to the
                    // enum type before being stored.
                    array.SetValue(elType.IsEnum ? Enum.ToObject(elType, value) : value, indices.Append(i).ToArray());
                    byteArrayPointer += curDimSz;
                }
            }

        }
        /// <summary>
        /// Decodes one value of the given type and byte size starting at byteArrayPointer; a type
        /// and size pair that matches no branch falls through to the struct marshaling path.
        /// Strings have a length byte followed by that many ASCII bytes, for example 3 followed by
        /// the bytes of "abc".
        /// </summary>
        public static object GetValueFromByteData(byte[] byteData, int byteArrayPointer, Type dataType, int fieldSize)
        {
            object result = null;
            if (dataType.IsEnum)
            {
                switch (fieldSize)
                {
                    case 1:
                        result = byteData[byteArrayPointer];
                        break;
                    case 2:
                        result = BitConverter.ToInt16(byteData, byteArrayPointer);
                        break;
                    case 4:
                        result = BitConverter.ToInt32(byteData, byteArrayPointer);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            else if (dataType == typeof(string))
            {
                int len = byteData[byteArrayPointer];
                result = Encoding.ASCII.GetString(byteData, byteArrayPointer + 1, len);
            }
            else if (dataType == typeof(byte) && fieldSize == 1)
            {
                result = byteData[byteArrayPointer];
            }
            else if (dataType == typeof(bool) && fieldSize == 1)
            {
                result = BitConverter.ToBoolean(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(short) && fieldSize == 2)
            {
                result = BitConverter.ToInt16(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(ushort) && fieldSize == 2)
            {
                result = BitConverter.ToUInt16(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(int) && fieldSize == 4)
            {
                result = BitConverter.ToInt32(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(uint) && fieldSize == 4)
            {
                result = BitConverter.ToUInt32(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(long) && fieldSize == 8)
            {
                result = BitConverter.ToInt64(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(ulong) && fieldSize == 8)
            {
                result = BitConverter.ToUInt64(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(float) && fieldSize == 4)
            {
                result = BitConverter.ToSingle(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(double) && fieldSize == 8)
            {
                result = BitConverter.ToDouble(byteData, byteArrayPointer);
            }
            else if (dataType == typeof(SynchroColor) && fieldSize == 4)
            {
                result = SynchroColor.FromIntBGR(BitConverter.ToInt32(byteData, byteArrayPointer));
            }
            else
            {
                if (dataType.IsGenericType && dataType.Name.Contains("SetOf`"))
                {
                    if (dataType.GetGenericArguments()[0].IsEnum)
                    {
                        // SetOf types must expose a public static FromInt32; the stored 1, 2 or 4
                        // bytes are read as an integer and passed to it.
                        MethodInfo setOfMtd = dataType.GetMethod("FromInt32", BindingFlags.Public | BindingFlags.Static);
                        switch (fieldSize)
                        {
                            case 1:
                                result = setOfMtd.Invoke(null, new object[] { (int)byteData[byteArrayPointer] });
                                break;
                            case 2:
                                result = setOfMtd.Invoke(null, new object[] { BitConverter.ToInt16(byteData, byteArrayPointer) });
                                break;
                            case 4:
                                result = setOfMtd.Invoke(null, new object[] { BitConverter.ToInt32(byteData, byteArrayPointer) });
                                break;
                            default:
                                throw new NotImplementedException();
                        }
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
                else
                {
                    try
                    {
                        // Any other type is copied into unmanaged memory and marshaled as a
                        // structure of fieldSize bytes.
                        IntPtr memoryPtr = Marshal.AllocHGlobal(fieldSize);
                        Marshal.Copy(byteData, byteArrayPointer, memoryPtr, fieldSize);
                        result = Marshal.PtrToStructure(memoryPtr, dataType);
                        Marshal.FreeHGlobal(memoryPtr);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Fills the destination's fields in layout order from offset 0. An unaligned field records
        /// its remainder in packedBytes. The next aligned field first skips those bytes, while the
        /// next unaligned field only clears the remainder. Example with pack 4 and fields byte then
        /// int: the byte is read at 0 and the int at 2. Reading stops silently at the first field
        /// that would run past the buffer, leaving later fields unchanged.
        /// </summary>
        public static void ReadByteData(object destination, byte[] byteData, int pack, string firstFieldName, string lastFieldName)
        {
            List<FieldInfo> fields;
            if (firstFieldName == null || lastFieldName == null)
            {
                fields = GetInheritanceOrderedFields(destination.GetType()).ToList();
            }
            else
            {
                fields = GetInheritanceOrderedFields(destination.GetType()).SkipWhile((x) => { return x.Name != firstFieldName; }).TakeWhile((x) => { return x.Name != lastFieldName; }).ToList();
            }

            int byteCounter = 0;
            int packedBytes = 0;

            foreach (FieldInfo field in fields)
            {
                int fieldSize = GetFieldSize(field, pack, packedBytes);
                if (fieldSize % pack == 0)
                {
                    if (packedBytes > 0)
                    {
                        byteCounter += packedBytes;
                        packedBytes = 0;
                    }
                }
                else
                {
                    if (packedBytes > 0)
                    {
                        packedBytes = 0;
                    }
                    else
                    {
                        packedBytes += fieldSize % pack;
                    }
                }
                if (byteCounter + fieldSize > byteData.Length) { return; }
                // The array helper advances byteCounter itself through its ref parameter.
                if (field.FieldType.IsArray)
                {
                    Array arr = (Array)field.GetValue(destination);
                    object[] attr = field.GetCustomAttributes(typeof(ArrayStartIndicesAttribute), false);
                    if (attr.Length == 0)
                    {
                        ReadByteDataArray(arr, byteData, ref byteCounter, fieldSize, new List<int>(), null);
                    }
                    else
                    {
                        ReadByteDataArray(arr, byteData, ref byteCounter, fieldSize, new List<int>(), ((ArrayStartIndicesAttribute)attr[0]).Indices);
                    }
                }
                else
                {
                    field.SetValue(destination, GetValueFromByteData(byteData, byteCounter, field.FieldType, fieldSize));
                    byteCounter += fieldSize;
                }
            }
        }

        /// <summary>
        /// Mirror of ReadByteDataArray: the same per-dimension split and order, writing each
        /// element in place of reading it.
        /// </summary>
        public static void WriteByteDataArray(Array array, byte[] byteData, ref int byteArrayPointer, int dimensionSize, IEnumerable<int> indices, IList<int> startIndices = null, int dimension = 0)
        {
            int startIndex = startIndices == null ? 0 : startIndices[dimension];
            int curDimLen = array.GetUpperBound(dimension) + 1 - startIndex;
            int curDimSz = dimensionSize / curDimLen;
            if (dimension + 1 < array.Rank)
            {
                for (int i = startIndex; i < curDimLen + startIndex; i++)
                {
                    WriteByteDataArray(array, byteData, ref byteArrayPointer, curDimSz, indices.Append(i), startIndices, dimension + 1);
                }
            }
            else
            {
                Type elType = array.GetType().GetElementType();
                for (int i = startIndex; i < curDimLen + startIndex; i++)
                {
                    SetValueToByteData(array.GetValue(indices.Append(i).ToArray()), byteData, byteArrayPointer, elType, curDimSz);
                    byteArrayPointer += curDimSz;
                }
            }

        }
        /// <summary>
        /// Encodes the value, then copies exactly fieldSize bytes to the buffer. Shorter encodings
        /// are padded with zeros and longer ones are cut off. Example: the string "abc" with
        /// fieldSize 10 writes the length byte 3, the three ASCII bytes, then six zeros.
        /// </summary>
        public static void SetValueToByteData(object value, byte[] byteData, int byteArrayPointer, Type dataType, int fieldSize)
        {
            byte[] bytes = null;
            if (dataType.IsEnum)
            {
                switch (fieldSize)
                {
                    case 1:
                        bytes = new byte[] { Convert.ToByte(value) };
                        break;
                    case 2:
                        bytes = BitConverter.GetBytes(Convert.ToInt16(value));
                        break;
                    case 4:
                        bytes = BitConverter.GetBytes(Convert.ToInt32(value));
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            else if (dataType == typeof(string))
            {
                string tmpStr = (string)value;
                bytes = new byte[tmpStr.Length + 1];
                bytes[0] = (byte)tmpStr.Length;
                Array.Copy(Encoding.ASCII.GetBytes(tmpStr), 0, bytes, 1, bytes[0]);

            }
            else if (dataType == typeof(byte) && fieldSize == 1)
            {
                bytes = new byte[] { (byte)value };
            }
            else if (dataType == typeof(bool) && fieldSize == 1)
            {
                bytes = BitConverter.GetBytes((bool)value);
            }
            else if (dataType == typeof(short) && fieldSize == 2)
            {
                bytes = BitConverter.GetBytes((short)value);
            }
            else if (dataType == typeof(ushort) && fieldSize == 2)
            {
                bytes = BitConverter.GetBytes((ushort)value);
            }
            else if (dataType == typeof(int) && fieldSize == 4)
            {
                bytes = BitConverter.GetBytes((int)value);
            }
            else if (dataType == typeof(uint) && fieldSize == 4)
            {
                bytes = BitConverter.GetBytes((uint)value);
            }
            else if (dataType == typeof(long) && fieldSize == 8)
            {
                bytes = BitConverter.GetBytes((long)value);
            }
            else if (dataType == typeof(ulong) && fieldSize == 8)
            {
                bytes = BitConverter.GetBytes((ulong)value);
            }
            else if (dataType == typeof(float) && fieldSize == 4)
            {
                bytes = BitConverter.GetBytes((float)value);
            }
            else if (dataType == typeof(double) && fieldSize == 8)
            {
                bytes = BitConverter.GetBytes((double)value);
            }
            else if (dataType == typeof(SynchroColor) && fieldSize == 4)
            {
                bytes = BitConverter.GetBytes(((SynchroColor)value).ToInt());
            }
            else
            {
                if (dataType.IsGenericType && dataType.Name.Contains("SetOf`"))
                {
                    if (dataType.GetGenericArguments()[0].IsEnum)
                    {
                        switch (fieldSize)
                        {
                            case 1:
                                // SetOf values are turned into integers through their public
                                // instance ToByte, ToInt16 or ToInt32 method, chosen by field
                                // size.
                                MethodInfo setOfMtd = dataType.GetMethod("ToByte", BindingFlags.Public | BindingFlags.Instance);
                                bytes = new byte[] { (byte)setOfMtd.Invoke(value, null) };
                                break;
                            case 2:
                                setOfMtd = dataType.GetMethod("ToInt16", BindingFlags.Public | BindingFlags.Instance);
                                bytes = BitConverter.GetBytes((short)setOfMtd.Invoke(value, null));
                                break;
                            case 4:
                                setOfMtd = dataType.GetMethod("ToInt32", BindingFlags.Public | BindingFlags.Instance);
                                bytes = BitConverter.GetBytes((int)setOfMtd.Invoke(value, null));
                                break;
                            default:
                                throw new NotImplementedException();
                        }
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
                else
                {
                    try
                    {
                        // Other types are marshaled from a structure into unmanaged memory and
                        // copied back as fieldSize bytes.
                        bytes = new byte[fieldSize];
                        IntPtr memoryPtr = Marshal.AllocHGlobal(fieldSize);
                        Marshal.StructureToPtr(value, memoryPtr, false);
                        Marshal.Copy(memoryPtr, bytes, 0, fieldSize);
                        Marshal.FreeHGlobal(memoryPtr);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }

                }
            }
            if (bytes.Length < fieldSize)
            {
                Array.Resize(ref bytes, fieldSize);
            }
            Array.Copy(bytes, 0, byteData, byteArrayPointer, fieldSize);
        }
        /// <summary>
        /// Uses the same field list and offset steps as ReadByteData, so a buffer written with a
        /// given pack and field names reads back with the same arguments.
        /// </summary>
        public static void WriteByteData(object source, byte[] byteData, int pack, string firstFieldName, string lastFieldName)
        {
            List<FieldInfo> fields;
            if (firstFieldName == null || lastFieldName == null)
            {
                fields = GetInheritanceOrderedFields(source.GetType()).ToList();
            }
            else
            {
                fields = GetInheritanceOrderedFields(source.GetType()).SkipWhile((x) => { return x.Name != firstFieldName; }).TakeWhile((x) => { return x.Name != lastFieldName; }).ToList();
            }

            int byteCounter = 0;
            int packedBytes = 0;

            foreach (FieldInfo field in fields)
            {
                int fieldSize = GetFieldSize(field, pack, packedBytes);
                if (fieldSize % pack == 0)
                {
                    if (packedBytes > 0)
                    {
                        byteCounter += packedBytes;
                        packedBytes = 0;
                    }
                }
                else
                {
                    if (packedBytes > 0)
                    {
                        packedBytes = 0;
                    }
                    else
                    {
                        packedBytes += fieldSize % pack;
                    }
                }
                if (byteCounter + fieldSize > byteData.Length) { return; }
                if (field.FieldType.IsArray)
                {
                    Array arr = (Array)field.GetValue(source);
                    object[] attr = field.GetCustomAttributes(typeof(ArrayStartIndicesAttribute), false);
                    if (attr.Length == 0)
                    {
                        WriteByteDataArray(arr, byteData, ref byteCounter, fieldSize, new List<int>(), null);
                    }
                    else
                    {
                        WriteByteDataArray(arr, byteData, ref byteCounter, fieldSize, new List<int>(), ((ArrayStartIndicesAttribute)attr[0]).Indices);
                    }
                }
                else
                {
                    SetValueToByteData(field.GetValue(source), byteData, byteCounter, field.FieldType, fieldSize);
                    byteCounter += fieldSize;
                }
            }
        }

        /// <summary>
        /// A null array gives an empty string; otherwise the whole array is converted.
        /// </summary>
        public static string SbyteArrayToString(this sbyte[] arr)
        {
            if (arr == null)
            {
                return String.Empty;
            }
            return SbyteArrayToString(arr, 0, arr.Length);
        }

        /// <summary>
        /// Stops at the first zero value or after length values, whichever comes first, casting
        /// each value directly to char.
        /// </summary>
        public static string SbyteArrayToString(this sbyte[] arr, int startIndex, int length)
        {
            StringBuilder builder = new StringBuilder();
            int index = startIndex;
            int last = startIndex + length;
            while (index < last && arr[index] != 0)
            {
                builder.Append((char)arr[index++]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Guid.Parse throws on null or badly formatted text.
        /// </summary>
        public static Guid StringToGUID(string S)
        {
            return Guid.Parse(S);
        }

        /// <summary>
        /// Returns -1 when the character does not occur.
        /// </summary>
        public static int StrRScan(string str, char chr)
        {
            return str.LastIndexOf(chr);
        }

        public static string StrPas(string str)
        {
            return new string(str.ToCharArray());
        }

        /// <summary>
        /// Accepts "1" and "0", and "true"/"false" in any case. Any other text goes to
        /// Convert.ToBoolean, which throws for unrecognised text, and a null value throws when
        /// ToLower is called.
        /// </summary>
        public static bool checkIfBool(string value)
        {
            if (value == "1")
            {
                return true;
            }
            if (value == "0")
            {
                return false;
            }
            if (value.ToLower() == "true")
            {
                return true;
            }
            if (value.ToLower() == "false")
            {
                return false;
            }
            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Path.ChangeExtension with an empty extension leaves a trailing dot, which is removed
        /// here: "a.txt" with "" becomes "a".
        /// </summary>
        public static string ChangeFileExt(string fileName, string extension)
        {
            fileName = Path.ChangeExtension(fileName, extension);
            if (fileName.Length > 0 && fileName[fileName.Length - 1] == '.')
            {
                fileName = fileName.Remove(fileName.Length - 1);
            }
            return fileName;
        }

        /// <summary>
        /// Returns false only when File.Delete throws; File.Delete does not throw for a missing
        /// file, so a missing file gives true.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
