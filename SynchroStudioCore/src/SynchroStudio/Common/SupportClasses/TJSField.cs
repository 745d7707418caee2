using System;
using System.Reflection;
using Newtonsoft.Json;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// TJSField: one field of the JSON RTTI serializer (used by its subclasses TJSIntegerField,
    /// TJSExtendedField, TJSStringField, TJSArrayField and TJSONSerializer).
    /// </summary>
    /// <remarks>
    /// A field is either bound to a field of an object (FieldInfo and the object: its value is read and
    /// written there) or holds a value of its own (an array element). The subclasses turn the value into its
    /// JSON text and back; the base writes and reads any value with Json.NET.
    /// </remarks>
    public class TJSField
    {
        internal string fFieldName = string.Empty;
        internal TTypeKind fTypeKind;
        internal FieldInfo fRTTIField;
        internal object fRTTIRefObject;
        internal Type fRTTIType;
        private object FHeldValue;

        public TJSField()
        {
        }

        public TJSField(string aFieldName, TTypeKind aFieldKind, object aValue, Type aRTTIType)
        {
            fFieldName = aFieldName;
            fTypeKind = aFieldKind;
            FHeldValue = aValue;
            fRTTIType = aRTTIType;
        }

        public TJSField(FieldInfo aRTTIField, object aObject, Type aRTTIType)
        {
            fRTTIField = aRTTIField;
            fRTTIRefObject = aObject;
            fRTTIType = aRTTIType;
            fFieldName = aRTTIField.Name;
            object value = aRTTIField.GetValue(aObject);
            // A null value gives tkUnknown, since it has no runtime type. The kind comes from the
            // value's runtime type rather than the field's declared type, and it is not recomputed
            // when the value changes later.
            fTypeKind = value == null ? TTypeKind.tkUnknown : JSONTypeKind(value.GetType());
        }

        // The value: the bound object's field, else the value held.
        internal dynamic fValue => fRTTIField != null ? fRTTIField.GetValue(fRTTIRefObject) : FHeldValue;

        public string FieldName => fFieldName;

        public string GetFieldName()
        {
            return fFieldName;
        }

        public object Value
        {
            get => fValue;
            set
            {
                if (fRTTIField != null)
                {
                    // For a struct object the field is set on the boxed instance held in
                    // fRTTIRefObject, not on any copy the caller has.
                    fRTTIField.SetValue(fRTTIRefObject, value);
                }
                else
                {
                    FHeldValue = value;
                }
            }
        }

        public virtual string ToJSON()
        {
            return JsonConvert.SerializeObject(Value);
        }

        public virtual void FromJSON(string aJSONValue)
        {
            // A bound field deserializes to its declared type, and a held value to its current
            // runtime type. A held null falls back to object, so Json.NET returns its untyped
            // result, e.g. a JObject for a JSON object.
            Type target = fRTTIField?.FieldType ?? Value?.GetType() ?? typeof(object);
            Value = JsonConvert.DeserializeObject(aJSONValue, target);
        }

        private static TTypeKind JSONTypeKind(Type type)
        {
            if (type.IsArray)
            {
                return TTypeKind.tkArray;
            }
            if (type == typeof(long) || type == typeof(ulong))
            {
                return TTypeKind.tkInt64;
            }
            if (type.IsEnum)
            {
                return TTypeKind.tkEnumeration;
            }
            if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint))
            {
                return TTypeKind.tkInteger;
            }
            if (type == typeof(char))
            {
                return TTypeKind.tkWChar;
            }
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
            {
                return TTypeKind.tkFloat;
            }
            if (type == typeof(string))
            {
                return TTypeKind.tkUString;
            }
            // bool, DateTime and any other struct not matched above come out as tkRecord.
            if (type.IsValueType)
            {
                return TTypeKind.tkRecord;
            }
            return type.IsClass ? TTypeKind.tkClass : TTypeKind.tkUnknown;
        }
    }
}
