using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Map;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses {

    /// <summary>
    ///     TJSExtendedField: Floating Point allocated to Extended
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         A class that is used to assign floating point (double) values with a reference prototype that
    ///         holds the variable by reference to allow it to be saved and restored by a JSONSerializer.
    ///     </para>
    ///     <para>
    ///         <see cref="System.Double"/>
    ///     </para>
    /// </remarks>
    public class TJSExtendedField : TJSField {
        /// <summary>
        ///     TJSExtendedField: Constructor Initializes and Extended Field
        /// </summary>
        /// <param name="aFieldName">
        ///     string: Name of the Field in Text Format
        /// </param>
        /// <param name="aFieldKind">
        ///     TTypeKind: Kind of the field (FYI, This will be Extended)
        /// </param>
        /// <param name="aValue">
        ///     object: Reference Value that will hold the storage for Extended object
        /// </param>
        /// <param name="aRTTIType">
        ///     Type: RTTI Type of the field (FYI: This will be a reference to the type Extended)
        /// </param>
        public TJSExtendedField(string aFieldName, TTypeKind aFieldKind, object aValue, Type aRTTIType) : base(aFieldName, aFieldKind, aValue, aRTTIType) {
        }

        /// <summary>
        ///     TJSExtendedField: Constructor Initializes and Extended Field
        /// </summary>
        /// <param name="aRTTIField">
        ///     FieldInfo: RTTI Virtual Table Field that describes this object within the Object
        /// </param>
        /// <param name="aObject">
        ///     object: Object whose field we will extract an Extended value for subsequent saving
        ///     and restoring by a JSON Serializer operation
        /// </param>
        /// <param name="aRTTIType">
        ///     Type: RTTI Type of the Main Object
        /// </param>
        /// <remarks>
        ///     <para>
        ///         <see cref="System.Type"/>
        ///     </para>
        ///     <para>
        ///         <see cref="System.Reflection.FieldInfo"/>
        ///     </para>
        /// </remarks>
        public TJSExtendedField(FieldInfo aRTTIField, object aObject, Type aRTTIType) : base(aRTTIField, aObject, aRTTIType) {
        }

        /// <summary>
        ///     TJSExtendedField: Returns the RHS value of the object as a JSON Conforming Value
        /// </summary>
        /// <returns>
        ///     string: JSON representation of the contents of the Extended value.
        /// </returns>
        /// <remarks>
        ///     ToJSON overrides ToJSON in the base class (TJSField)
        /// </remarks>
        public override string ToJSON() {
            string result = String.Empty;

            // int/Int32, short/Int16 and long/Int64 are the same types, so this list holds six
            // distinct types.
            Type[] fNumericTypes =
                {
                    typeof(double),
                    typeof(decimal),
                    typeof(float),
                    typeof(int),
                    typeof(Int32),
                    typeof(short),
                    typeof(Int16),
                    typeof(long),
                    typeof(Int64)
                };

            if (fNumericTypes.Contains(Value.GetType())) {
                // Invariant culture keeps '.' as the decimal separator. For example, 1.5 is never
                // written as "1,5" under a culture that uses a decimal comma.
                result = String.Format(System.Globalization.CultureInfo.InvariantCulture, JSONRTTISerializerUnit.JSONFloatFormat, Value);
            }
            else {
                result = String.Format(JSONRTTISerializerUnit.JSONFloatFormat, 0);
            }

            return result;
        }

        /// <summary>
        ///     TJSExtendedField: Sets the LHS Referenced Extended value from a aJSONVAlue string
        /// </summary>
        /// <param name="aJSONValue">
        ///     string: JSON String Containing a Conformant Trip Value
        /// </param>
        /// <remarks>
        ///     FromJSON overrides the FromJSON method in the base class (TJSField)
        /// </remarks>
        public override void FromJSON(string aJSONValue) {
            // A null string gives 0. Only InvalidCastException is turned into 0; text that is not
            // a number raises FormatException, which reaches the caller.
            try {
                Value = Convert.ToDouble(aJSONValue);
            }
            catch (InvalidCastException) {
                Value = 0;
            }
        }

        /// <summary>
        ///     TJSExtendedField: Returns the Value of the Referenced RTTI Field for the TJSExtendedField
        /// </summary>
        /// <returns>
        ///     double: Extended Value of the TJSExtendedField RHS
        /// </returns>
        public double GetValue() {
            return fValue;
        }

        /// <summary>
        ///     TJSExtendedField: Sets the Value of the Referenced RTTI Field from the LHS
        /// </summary>
        /// <param name="aValue">
        ///     double: Value to Set to RTTI Value
        /// </param>
        public void SetValue(double aValue) {
            // ChangeType lets the double land in a field of another numeric type. For example, 2.7
            // into an int field becomes 3, while a value outside that type's range throws
            // OverflowException. With no field info, nothing is set.
            if (fRTTIField != null)
                fRTTIField.SetValue(fRTTIRefObject, Convert.ChangeType(aValue, fRTTIField.FieldType));
        }

        /// <summary>
        ///     TJSExtendedField: Value of the Extended Property for the Field
        /// </summary>
        /// <value>
        ///     double: Extended Property of the Field
        /// </value>
        /// <remarks>
        ///     <para>
        ///         <see cref="GetValue"/>
        ///     </para>
        ///     <para>
        ///         <see cref="SetValue"/>
        ///     </para>
        /// </remarks>
        public new double Value {
            // This hides the base Value with new, so code that reads through a TJSField reference
            // gets the base member, not this one.
            get => GetValue();
            set => SetValue(value);
        }
    }
}

namespace SynchroStudio.Common.SupportClasses {
    /// <summary>
    ///     TJSFieldList: JSON Serialization Field List (Implements a Custom TList?)
    /// </summary>
    /// <remarks>
    ///     This is a Simple Wrapper for TList but does construct a specific instance for locating
    ///     fields by Name and other such operations as needed.
    /// </remarks>
    public class TJSFieldList : List<object> {
        /// <summary>
        ///     TJSFieldList: Default Constructor
        /// </summary>
        public TJSFieldList() : base() { }

        /// <summary>
        ///     IndexOfFieldByName: Returns an Index into the FieldList for a Specific Field Name
        /// </summary>
        /// <param name="Name">
        ///     string: Name of the Field to Search for
        /// </param>
        /// <returns>
        ///     int: Index into the Collection of the Field (if found), else returns -1.
        /// </returns>
        /// <remarks>
        ///     The search is case sensitive. If more than one exist it only returns the
        ///     first one it finds so be careful to guard against that beforehand.
        /// </remarks>
        public int IndexOfFieldByName(string Name) {
            // Entries that are not TJSField are passed over. An empty list returns -1.
            int result = 0;
            int i = 0;

            result = -1;
            for (i = 0; i <= Count - 1; i++) {
                if (this[i] is TJSField) {
                    if((this[i] as TJSField).GetFieldName() == Name) {
                        result = i;
                        break;
                    }
                }
            }

            return result;
        }
    }
}

namespace SynchroStudio.Common.SupportClasses {

    /// <summary>
    ///     TJSIntegerField: Integer Field Implementation for JSon Serialization
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         A class that is specifically designed to provide any signed Integer image as a reference
    ///         data type internally within the JSONSerialize (because objects refer to field values through
    ///         references from RTTI).
    ///     </para>
    ///     <para>
    ///         As such this is an impure way of dealing with such things, so we have to provide +
    ///         reference wrappers and these are TJS(Short/Int/Long)(Integer/Signed/Unsigned)Fields to hold them.
    ///     </para>
    ///     <para>
    ///         This class Is an Integer Reference derived from TJSField
    ///     </para>
    ///     <para>
    ///         <see cref="System.Int32"/>
    ///     </para>
    /// </remarks>
    public class TJSIntegerField : TJSField {
        /// <summary>
        ///     TJSIntegerField: Constructor Initializes an Integer Field
        /// </summary>
        /// <param name="aFieldName">
        ///     string: Name of the Field in Text Format
        /// </param>
        /// <param name="aFieldKind">
        ///     TTypeKind: Kind of the field (FYI, This will be Integer)
        /// </param>
        /// <param name="aValue">
        ///     object: Reference Value that will hold the storage for Integer object
        /// </param>
        /// <param name="aRTTIType">
        ///     Type: RTTI Type of the field (FYI: This will be a reference to the type Integer)
        /// </param>
        public TJSIntegerField(string aFieldName, TTypeKind aFieldKind, object aValue, Type aRTTIType) : base(aFieldName, aFieldKind, aValue, aRTTIType) {
        }

        /// <summary>
        ///     TJSIntegerField: Constructor Initializes an Integer Field
        /// </summary>
        /// <param name="aRTTIField">
        ///     FieldInfo: RTTI Virtual Table Field that describes this object within the Object
        /// </param>
        /// <param name="aObject">
        ///     object: Object whose field we will extract an Integer value for subsequent saving
        ///     and restoring by a JSON Serializer operation
        /// </param>
        /// <param name="aRTTIType">
        ///     Type: RTTI Type of the Main Object
        /// </param>
        /// <remarks>
        ///     <para>
        ///         <see cref="System.Type"/>
        ///     </para>
        ///     <para>
        ///         <see cref="System.Reflection.FieldInfo"/>
        ///     </para>
        /// </remarks>
        public TJSIntegerField(FieldInfo aRTTIField, object aObject, Type aRTTIType) : base(aRTTIField, aObject, aRTTIType) {
        }

        /// <summary>
        ///     TJSIntegerField: Returns the RHS value of the object as a JSON Conforming Value
        /// </summary>
        /// <returns>
        ///     string: JSON representation of the contents of the Integer value.
        /// </returns>
        /// <remarks>
        ///     <para>
        ///         ToJSON overrides ToJSON in the base class (TJSField)
        ///     </para>
        ///     <para>
        ///         <see cref="SynchroStudio.Common.SupportClasses.TJSField.ToJSON"/>
        ///     </para>
        ///     <para>
        ///         <see cref="SynchroStudio.Common.SupportClasses.TJSIntegerField.FromJSON"/>
        ///     </para>
        /// </remarks>
        public override string ToJSON() {
            string result = String.Empty;

            // JSON value for Integer can be represented with no Int Suffix
            Type[] fNumericTypes =
                {
                    typeof(short),
                    typeof(int),
                    typeof(long),
                };

            if (fNumericTypes.Contains(Value.GetType())) {
                // Integers are written bare, without quotes or a decimal point. For example, 42
                // becomes 42.
                result = Convert.ToString(Value);
            }
            else {
                result = "0";
            }

            return result;
        }

        /// <summary>
        ///     TJSIntegerField: Sets the LHS Referenced Integer value from a aJSONVAlue string
        /// </summary>
        /// <param name="aJSONValue">
        ///     string: JSON String Containing a Conformant Trip Value
        /// </param>
        /// <remarks>
        ///     FromJSON overrides the FromJSON method in the base class (TJSField)
        /// </remarks>
        public override void FromJSON(string aJSONValue) {
            try {
                // A null string gives 0. Text such as "3.5" raises FormatException, and a number
                // outside the long range raises OverflowException. Neither of these is caught
                // here.
                Value = Convert.ToInt64(aJSONValue);
            }
            catch (InvalidCastException) {
                Value = 0;
            }
        }

        /// <summary>
        ///     TJSIntegerField: Returns the Value of the Referenced RTTI Field for the TJSIntegerField
        /// </summary>
        /// <returns>
        ///     long: Integer Value of the TJSIntegerField RHS
        /// </returns>
        public long GetValue() {
            return fValue;
        }

        /// <summary>
        ///     TJSIntegerField: Sets the Value of the Referenced RTTI Field from the LHS
        /// </summary>
        /// <param name="aValue">
        ///     long: Value to Set to RTTI Value
        /// </param>
        public void SetValue(long aValue) {
            // The long is converted to the field's own type. For example, 300 fits a short field,
            // but 40000 throws OverflowException.
            if (fRTTIField != null)
                fRTTIField.SetValue(fRTTIRefObject, Convert.ChangeType(aValue, fRTTIField.FieldType));
        }

        /// <summary>
        ///     TJSIntegerField: Value of the Integer Property for the Field
        /// </summary>
        /// <value>
        ///     long: Value of the Integer Field
        /// </value>
        /// <remarks>
        ///     <para>
        ///         <see cref="GetValue"/>
        ///     </para>
        ///     <para>
        ///         <see cref="SetValue"/>
        ///     </para>
        /// </remarks>
        public new long Value {
            get => GetValue();
            set => SetValue(value);
        }
    }

}

namespace SynchroStudio.Common.SupportClasses {
    /// <summary>
    ///     Generic Type class to deal with JSON Object (de)Serialization. Initial test
    /// </summary>
    public class TJSONConvert<T> {

        /// <summary>
        ///     TJSONConvert: Serializes a Generic TJSon Style Object Type into a JSON Serial Object.
        /// </summary>
        /// <param name="aObject">
        ///     TObject: Object to Serialize into a new JSON string
        /// </param>
        /// <returns>
        ///     string: JSON String representation of the aObject
        /// </returns>
        /// <exception cref="System.Exception"/>
        public static string SerializeObject(T aObject) {
            string result = String.Empty;
            // The field list is built when the serializer is constructed, so the JSON reflects
            // aObject's field values at that moment.
            using (TJSONSerializer aSerializer = new TJSONSerializer(aObject)) {
                result = aSerializer.DoSerializeObject();
            }

            return result;
        }

        /// <summary>
        ///     TJSONConvert: Deserializes a JSON Portrayal of a TObject as a TObject.
        /// </summary>
        /// <param name="aJSON">
        ///     string: JSON String object to Deserialize and Turn into a TObject Type
        /// </param>
        /// <param name="aObject">
        ///     TObject: Object whose fields are set from the JSON String (by reference)
        /// </param>
        /// <exception cref="System.Exception"/>
        /// <remarks>
        /// <para>
        ///     The serializer is set up on aObject and each of its supported fields that is present
        ///     in the JSON String is set in place.
        /// </para>
        /// </remarks>
        public static void DeSerializeObject(string aJSON, ref T aObject) {
            // Fields are set on the instance that was passed in. For a value-type T, that instance
            // is a boxed copy, so aObject itself is not changed.
            using (TJSONSerializer aSerializer = new TJSONSerializer(aObject)) {
                aSerializer.DoDeSerializeObject(aJSON);
            }

        }
    }
}

namespace SynchroStudio.Common.SupportClasses {

    /// <summary>
    ///     TJSONSerializer: Class that Accepts an Object Reference and Determines a FieldList
    ///     of all supported types that can be serialized and also deserialized directly from the
    ///     referenced internal fields;
    /// </summary>
    /// <remarks>
    ///     The object is passed to the constructor or set through <see cref="MainObject"/>.
    ///     In this way the implementation may find the RTTI Definition of the object's Type and work
    ///     accordingly.
    /// </remarks>
    public class TJSONSerializer : IDisposable {

        internal object fObject;
        internal TJSFieldList fJSFieldList;
        internal Type fRTTIType;

        private bool disposedValue;

        /// <summary>
        ///     TJSONSerializer: Default Constructor
        /// </summary>
        public TJSONSerializer() {
        }

        /// <summary>
        ///     SetupFieldListFromObject: Returns a Reference to a FieldList for the Object (TObject) Passed.
        /// </summary>
        /// <returns>
        ///     TJSFieldList: Reference to a List of TJS{RTTI Type}s that have been read
        /// </returns>
        private TJSFieldList SetupFieldListFromObject() {
            TJSFieldList result = null;

            // Locals
            FieldInfo fFieldInfo;
            object fFieldValue;
            TJSFieldList fFieldList = new TJSFieldList();
            try {
                // GetFields() with no flags returns only public fields, and in no guaranteed
                // order. Private fields are never serialized, and the JSON key order follows
                // whatever order reflection gives.
                for (int i = 0; i <= fRTTIType.GetFields().Length - 1; i++) {
                    fFieldInfo = fRTTIType.GetFields()[i];
                    try {
                        // A field whose value cannot be read is skipped, not reported.
                        fFieldValue = fFieldInfo.GetValue(fObject);
                    }
                    catch (Exception) {
                        continue;
                    }

                    // Determine the field type so we can decide how to serialize the field
                    switch (JSONRTTISerializerUnit.GetTypeKind(fFieldValue != null ? fFieldValue.GetType() : fFieldInfo.FieldType)) {
                        case TTypeKind.TUnknown:
                            // Every throw in this switch is caught below. A message box is shown,
                            // and the list built so far is returned, so fields after the bad one
                            // are not serialized.
                            throw new Exception("Unknown RTTI Type in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TInteger:
                            fFieldList.Add(new TJSIntegerField(fFieldInfo, fObject, fRTTIType));
                            break;
                        case TTypeKind.TChar:
                            throw new Exception("Unsupported RTTI Type (char) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TWChar:
                            throw new Exception("Unsupported RTTI Type (char) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TExtended:
                            fFieldList.Add(new TJSExtendedField(fFieldInfo, fObject, fRTTIType));
                            break;
                        case TTypeKind.TString:
                            fFieldList.Add(new TJSStringField(fFieldInfo, fObject, fRTTIType));
                            break;
                        case TTypeKind.TSet:
                            throw new Exception("Unsupported RTTI Type (set) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TWString:
                            throw new Exception("Unsupported RTTI Type (WChar) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TLString:
                            throw new Exception("Unsupported RTTI Type (LString) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TUString:
                            throw new Exception("Unsupported RTTI Type (WString) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TVariant:
                            throw new Exception("Unsupported RTTI Type (Variant) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TArray:
                            // Skip empty arrays and arrays whose elements are of an unknown type
                            if (fFieldValue == null || ((Array)fFieldValue).Length == 0 || JSONRTTISerializerUnit.GetTypeKind(((Array)fFieldValue).GetValue(0).GetType()) == TTypeKind.TUnknown)
                                break;
                            fFieldList.Add(new TJSArrayField(fFieldInfo, fObject, fRTTIType));
                            break;
                        case TTypeKind.TRecord:
                            throw new Exception("Unsupported RTTI Type (Record) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TInterface:
                            throw new Exception("Unsupported RTTI Type (Interface) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TClass:
                            // Class-kind fields are stored through the integer wrapper, the same
                            // as TInteger.
                            fFieldList.Add(new TJSIntegerField(fFieldInfo, fObject, fRTTIType));
                            break;
                        case TTypeKind.TDynArray:
                            throw new Exception("Unsupported RTTI Type (Dynamic Array) in Object " + fObject.GetType().Name + ", Field: " + fFieldInfo.Name);
                        case TTypeKind.TUStringArray:
                            fFieldList.Add(new TJSStringField(fFieldInfo, fObject, fRTTIType));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex) {
                MessageBox.Show("Exception in DoGetFieldListFromRTTI: " + ex.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            finally {
                // Assigned in finally, so the caller always gets a list, whether partial or
                // complete, and never null.
                result = fFieldList;
            }

            return result;
        }

        /// <summary>
        ///     DoGetJSONFromFieldList: Returns a JSON String for a FieldList Collection
        /// </summary>
        /// <returns>
        ///     string
        /// </returns>
        private string DoGetJSONFromFieldList() {
            // The output is JSONOpenObject, JSONLF, then per field JSONIndent, the quoted name,
            // JSONSeparator and ToJSON(), with fields joined by JSONDelimiter + JSONLF, then
            // JSONLF and JSONCloseObject. An empty list gives open, LF, LF, close.
            string result = String.Empty;
            string appendJSON_result = String.Empty;

            // Local Reference Variable
            object fField;

            // Local Function
            Action<string> DoGetJSONFromFieldList_AppendJSON = NewText => appendJSON_result += NewText;

            // Start Writing: Open Object
            DoGetJSONFromFieldList_AppendJSON(JSONRTTISerializerUnit.JSONOpenObject + JSONRTTISerializerUnit.JSONLF);

            for (int i = 0; i <= fJSFieldList.Count - 1; i++) {
                fField = fJSFieldList[i];
                // Write Delimiter
                if (i != 0) {
                    DoGetJSONFromFieldList_AppendJSON(JSONRTTISerializerUnit.JSONDelimiter + JSONRTTISerializerUnit.JSONLF);
                }

                if (fField is TJSField) {
                    // Put Field Name
                    DoGetJSONFromFieldList_AppendJSON(JSONRTTISerializerUnit.JSONIndent + JSONRTTISerializerUnit.JSONQualifier + (fField as TJSField).FieldName + JSONRTTISerializerUnit.JSONQualifier + JSONRTTISerializerUnit.JSONSeparator);
                    // Put ToJSON
                    DoGetJSONFromFieldList_AppendJSON((fField as TJSField).ToJSON());
                }
                else {
                    throw new Exception("DoGetJSONFromFieldList: Unknown Object \"" + fField.GetType().Name + "\"");
                }
            }

            // Finish Writing: Close Object
            DoGetJSONFromFieldList_AppendJSON(JSONRTTISerializerUnit.JSONLF + JSONRTTISerializerUnit.JSONCloseObject);

            result = appendJSON_result;

            return result;
        }

        /// <summary>
        ///     DoSetFieldListFromJSON: Sets the Individual fields of a fFieldList (the RHS of the JSONSerializer) from
        ///     a JSON String 
        /// </summary>
        /// <param name="aJSON">
        ///     string: JSON String Source to populate from
        /// </param>
        /// <remarks>
        /// <para>
        ///     This function takes fJSFieldList (aka) the RHS of the JSONSerializer. For each of the
        ///     fFieldList entries it looks up the value of the same name in the aJSON String and,
        ///     if present, sets it into that field.
        /// </para>
        /// </remarks>
        private void DoSetFieldListFromJSON(string aJSON) {
            JObject fJSON;

            try {
                // Text that is not valid JSON, or whose top level is not an object, throws here.
                // Nothing catches it, so it reaches the caller.
                fJSON = JObject.Parse(aJSON);
                TJSField fldEntry;
                for(int i = 0; i <= fJSFieldList.Count() - 1; i++) {
                    fldEntry = (TJSField)fJSFieldList[i];
                    // Fields missing from the JSON keep their current values, and JSON keys with
                    // no matching field are ignored. Names must match exactly.
                    if (fJSON.GetValue(fldEntry.fFieldName) == null) continue;
                    switch (fldEntry.fTypeKind) {
                        case (TTypeKind.TUnknown):
                            break;
                        case (TTypeKind.TInteger):
                            (fldEntry as TJSIntegerField).FromJSON(fJSON.GetValue(fldEntry.fFieldName).ToString());
                            break;
                        case (TTypeKind.TExtended):
                            (fldEntry as TJSExtendedField).FromJSON(fJSON.GetValue(fldEntry.fFieldName).ToString());
                            break;
                        case (TTypeKind.TString) :
                            (fldEntry as TJSStringField).FromJSON(fJSON.GetValue(fldEntry.fFieldName).ToString());
                            break;
                        case (TTypeKind.TUStringArray):
                            (fldEntry as TJSStringField).FromJSON(fJSON.GetValue(fldEntry.fFieldName).ToString());
                            break;
                        case (TTypeKind.TArray):
                            (fldEntry as TJSArrayField).DoReadArray(fldEntry.fFieldName, fObject, (JArray)fJSON.GetValue(fldEntry.fFieldName));
                            break;
                        case (TTypeKind.TClass):
                            (fldEntry as TJSIntegerField).FromJSON(fJSON.GetValue(fldEntry.fFieldName).ToString());
                            break;
                    }
                }
            }
            finally {
                fJSON = null;
            }
        }

        /// <summary>
        ///     GetMainObject: Returns what has been set as the current object (RHS of the LHS) in the serializer
        /// </summary>
        /// <returns>
        ///     object
        /// </returns>
        /// <remarks>
        ///     <para>
        ///         <see cref="SynchroStudio.Common.SupportClasses.TJSONSerializer.SetMainObject"/>
        ///     </para>
        /// </remarks>
        private object GetMainObject() {
            return fObject;
        }

        /// <summary>
        ///     SetMainObject: Sets the Main Objectog the Serializer (RHS of the LHS), represents
        ///     the Object we will Serialize into a JSON String
        /// </summary>
        /// <param name="Value">
        ///     object: Object to serialize and deserialize
        /// </param>
        /// <remarks>
        ///     <para>
        ///         <see cref="SynchroStudio.Common.SupportClasses.TJSONSerializer.GetMainObject"/>
        ///     </para>
        /// </remarks>
        private void SetMainObject(object Value) {
            // Value must not be null. The field list is rebuilt straight away from the object's
            // current field values, so each new object replaces the previous list.
            fObject = Value;
            fRTTIType = Value.GetType();
            fJSFieldList = SetupFieldListFromObject();
        }

        /// <summary>
        ///     TJSONSerializer: Constructor Accepts an optional Object (GenericType object to pass to <see cref="SetMainObject"/>
        /// </summary>
        /// <param name="aObject">
        ///     <para>
        ///         Optional -- If skipped and later configured with <see cref="SetMainObject"/>, the serializer
        ///         will construct in preparation for that task.
        ///     </para>
        ///     <para>
        ///         <see cref="SynchroStudio.Common.SupportClasses.TJSONSerializer.SetMainObject"/>
        ///     </para>
        /// </param>
        public TJSONSerializer(object aObject = null) {
            // Without an object, neither fObject nor the field list is set. MainObject must be
            // assigned before calling DoSerializeObject or DoDeSerializeObject.
            if (aObject != null) {
                MainObject = aObject;
            }
        }

        /// <summary>
        ///     Dispose Implementation
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            // Only the flag is set, since this class holds nothing to release. The using blocks in
            // TJSONConvert only bound its scope.
            if (!disposedValue) {
                disposedValue = true;
            }
        }

        public void Dispose() {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     DoSerializeObject: Serializes the current object into a JSON String
        /// </summary>
        /// <returns>
        ///     string: JSON Serialized image of the Object
        /// </returns>
        public string DoSerializeObject() {
            return DoGetJSONFromFieldList();
        }

        /// <summary>
        ///     DoDeSerializeObject: DeSerializes the JSON String object back into the current main object.
        /// </summary>
        /// <param name="aJSON">
        ///     strong: JSON String Object that can be reconstituted into its LHS value
        /// </param>
        /// <exception cref="System.Exception"/>
        public void DoDeSerializeObject(string aJSON) {
            DoSetFieldListFromJSON(aJSON);
        }

        /// <summary>
        ///     MainObject: This property can be used to both Get and Set the value of the main
        ///     object to be used by the Serializer. This can be any attainable type (object).
        /// </summary>
        /// <value>
        /// <para>
        ///     object: represents a reference to the LHS of the Serializer object
        /// </para>
        /// <para>
        ///     <see cref="GetMainObject"/>
        /// </para>
        /// <para>
        ///     <see cref="SetMainObject"/>
        /// </para>
        /// </value>
        public object MainObject {
            get => GetMainObject();
            set => SetMainObject(value);
        }

        delegate void DoGetJSONFromFieldList_AppendJSON(string NewText);

    }

}

namespace SynchroStudio.Common.SupportClasses {
    /// <summary>
    ///     TJSStringField: String Field Implementation for JSon Serialization
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         A class that is specifically designed to provide a string image as a reference
    ///         data type internally within the JSONSerialize (because objects refer to field values through
    ///         references from RTTI).
    ///     </para>
    ///     <para>
    ///         As such this is an impure way of dealing with such things, so we have to provide +
    ///         reference wrappers and these are TJS(Short/Int/Long)(Integer/Signed/Unsigned)Fields to hold them.
    ///     </para>
    ///     <para>
    ///         This class is a string Reference
    ///     </para>
    /// </remarks>
    public class TJSStringField : TJSField {
        /// <summary>
        ///     TJSStringField: Constructor Initializes and String Field
        /// </summary>
        /// <param name="aFieldName">
        ///     string: Name of the Field in Text Format
        /// </param>
        /// <param name="aFieldKind">
        ///     TTypeKind: Kind of the field (FYI, This will be String)
        /// </param>
        /// <param name="aValue">
        ///     object: Reference Value that will hold the storage for String object
        /// </param>
        /// <param name="aRTTIType">
        ///     Type: RTTI Type of the field (FYI: This will be a reference to the type String)
        /// </param>
        public TJSStringField(string aFieldName, TTypeKind aFieldKind, object aValue, Type aRTTIType) : base(aFieldName, aFieldKind, aValue, aRTTIType) {
        }

        /// <summary>
        ///     TJSStringField: Constructor Initializes and String Field
        /// </summary>
        /// <param name="aRTTIField">
        ///     FieldInfo: RTTI Virtual Table Field that describes this object within the Object
        /// </param>
        /// <param name="aObject">
        ///     object: Object whose field we will extract a String value for subsequent saving
        ///     and restoring by a JSON Serializer operation
        /// </param>
        /// <param name="aRTTIType">
        /// Type: RTTI Type of the Main Object
        /// </param>
        /// <remarks>
        /// <para>
        ///      <see cref="System.Type"/>
        /// </para>
        /// <para>
        ///      <see cref="System.Reflection.FieldInfo"/>
        /// </para>
        /// </remarks>
        public TJSStringField(FieldInfo aRTTIField, object aObject, Type aRTTIType) : base(aRTTIField, aObject, aRTTIType) {
        }

        /// <summary>
        ///     TJSStringField: Returns the RHS value of the object as a JSON Conforming String Value
        /// </summary>
        /// <returns>
        ///     string: JSON representation of the contents of the String value.
        /// </returns>
        /// <remarks>
        ///     ToJSON overrides ToJSON in the base class (TJSField)
        /// </remarks>
        public override string ToJSON() {
            string result = String.Empty;
            // A null Value concatenates as empty, giving two qualifiers with nothing between them.
            result = JSONRTTISerializerUnit.JSONQualifier + Value + JSONRTTISerializerUnit.JSONQualifier;

            return result;
        }

        /// <summary>
        ///     TJSStringField: Sets the LHS Referenced String value from a aJSONVAlue string
        /// </summary>
        /// <param name="aJSONValue">
        ///     string: JSON String Containing a Conformant Trip Value
        /// </param>
        /// <remarks>
        ///     FromJSON overrides the FromJSON method in the base class (TJSField)
        /// </remarks>
        public override void FromJSON(string aJSONValue) {
            Value = aJSONValue;
        }

        /// <summary>
        ///     TJSStringField: Returns the Value of the Referenced RTTI Field for the TJSStringField
        /// </summary>
        /// <returns>
        ///     string: String Value of the TJSStringField RHS
        /// </returns>
        public string GetValue() {
            return fValue;
        }

        /// <summary>
        ///     TJSStringField: Sets the Value of the Referenced RTTI Field from the LHS
        /// </summary>
        /// <param name="aValue">
        ///     string: Value to Set to RTTI Value
        /// </param>
        public void SetValue(string aValue ) {
            // The string is set as is, with no conversion, so the target field has to accept a
            // string.
            if (fRTTIField != null)
                fRTTIField.SetValue(fRTTIRefObject, aValue);
        }

        /// <summary>
        ///     TJSStringField: Value of the String Property for the Field
        /// </summary>
        /// <value>
        ///     string: String Property of the Field
        /// </value>
        /// <remarks>
        /// <para>
        ///     <see cref="GetValue"/>
        /// </para>
        /// <para>
        ///     <see cref="SetValue"/>
        /// </para>
        /// </remarks>
        public new string Value {
            get => GetValue();
            set => SetValue(value);
        }

    }
}
namespace SynchroStudio.Common.SupportClasses {

    /// <summary>
    ///     A Simple Extension of the MapControl Class to automatically create the Live MapTileLayer.
    /// </summary>
    public class TLiveBackgroundControl : MapControl {

        public static readonly Color MAP_CONTROL_BACKGROUND_COLOR = ColorExtensions.IntToColor(0x525B3F);
        public static readonly int MAP_READY_TIMER_INTERVAL = 100;
        /// <summary>
        /// With the 100 ms interval, the wait gives up after 1500 / 100 = 15 ticks without a load.
        /// </summary>
        public static readonly int MAP_READY_TIMER_TIME_OUT = 1500;        // 1.5 Seconds
        private WebProxy _proxy;

        /// <summary>
        /// The no-argument constructor keeps these as initialised here. With it, the layer is not
        /// added to Layers and the timer has no Elapsed handler.
        /// </summary>
        internal ImageLayer FLiveMapTileLayer = new ImageLayer();
        internal BingGeocodeDataProvider FBingMapGeoCodingDataProvider = new BingGeocodeDataProvider();
        internal System.Timers.Timer FMapTileLayerReadyTimer = new System.Timers.Timer();
        internal int FMapTileLayerReadyTimerElapsedTime = 0;

        internal TLoadEvent FOnLoad = null;
        internal TLoadTimedOutEvent FOnLoadTimedOut = null;

        /// <summary>
        ///     Default No-Args Constructor
        /// </summary>
        public TLiveBackgroundControl() { }

        /// <summary>
        ///     Default Constructor
        /// </summary>
        /// <param name="aOwner">
        ///     DependencyObject: Object that Owns this Controll (As Child Item)
        /// </param>
        /// <param name="aMapLabelVisible">
        ///     bool: Indicates whether to include Map Labels on the Live Maps
        /// </param>
        /// <param name="aUseProxy">
        ///     bool: Indicates whether to use a Web Proxy for Server works.
        /// </param>
        /// <param name="aProxyServer">
        ///     string: Name of the Proxy Server URI (AspNet, IP Address etc.).
        /// </param>
        /// <param name="aProxyPort">
        ///     int: Web Server Port (Default:80) etc.
        /// </param>
        /// <remarks>
        ///     Use this constructor to ensure the <see cref="MapLabelVisible"/> is set before assigning this as a Child.
        /// </remarks>
        public TLiveBackgroundControl(Panel aOwner, bool aMapLabelVisible, bool aUseProxy = false, string aProxyServer = "", int aProxyPort = 80) {
            // Only the geocoding provider's handler depends on aUseProxy. The tile provider's
            // handler is always attached but sets no proxy while _proxy is null.
            if (aUseProxy) {
                _proxy = new WebProxy(aProxyServer, aProxyPort);
                FBingMapGeoCodingDataProvider.WebRequest += new MapWebRequestEventHandler(BingMapDataProvider_WebRequest);
            }

            FLiveMapTileLayer = new ImageLayer();
            FLiveMapTileLayer.DataProvider = new BingMapDataProvider();
            (FLiveMapTileLayer.DataProvider as BingMapDataProvider).BingKey = "YOUR_BING_MAPS_KEY";
            (FLiveMapTileLayer.DataProvider as BingMapDataProvider).WebRequest += new MapWebRequestEventHandler(BingMapDataProvider_WebRequest);
            // Hybrid means labels shown and Road means none, the same mapping that MapLabelVisible
            // reads back.
            if (aMapLabelVisible) {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Hybrid;
            }
            else {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Road;
            }

            FBingMapGeoCodingDataProvider.BingKey = "YOUR_BING_MAPS_KEY";
            FBingMapGeoCodingDataProvider.MaxVisibleResultCount = 1;

            FMapTileLayerReadyTimer = new System.Timers.Timer();
            // The timer starts off. Only EnableAsyncWaitForLiveMapReady turns it on.
            FMapTileLayerReadyTimer.Enabled = false;
            FMapTileLayerReadyTimer.Interval = MAP_READY_TIMER_INTERVAL;
            FMapTileLayerReadyTimer.Elapsed += MapTileLayerReadyTimerHandler;
            FMapTileLayerReadyTimerElapsedTime = 0;

            Layers.Add(FLiveMapTileLayer);
        }

        private void BingMapDataProvider_WebRequest(object sender, MapWebRequestEventArgs e) {
            if (_proxy != null) {
                e.Proxy = _proxy;
            }
        }

        /// <summary>
        ///     GetMapLabelVisibility: Returns if the Map will show labels on it or just the
        ///     unlabeled placeholder in the absense of MapTileLabels
        /// </summary>
        /// <returns>
        ///     bool: Map Labels are shown (true) or not (false)
        /// </returns>
        private bool GetMapLabelVisibility() {
            // Any kind other than Hybrid reads as false.
            return ((FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind == BingMapKind.Hybrid);
        }

        /// <summary>
        ///     SetMapLabelVisibility: Sets the Visibility Of Map Labels on the Live Map
        /// </summary>
        /// <param name="aVisible">
        ///     bool: Indicates to use (true) Map Labels or not (false)
        /// </param>
        /// <remarks>
        /// Setting this property on a control that has already done an initial load of the
        /// map will cause a whole new reload of that map to occur with Map Labels. Setting this
        /// property before the initial control becomes visible will not cause the map to reload.
        /// </remarks>
        private void SetMapLabelVisibility(bool aVisible) {
            if (aVisible) {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Hybrid;
            }
            else {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Road;
            }
        }

        /// <summary>
        ///     GetMapTileLayerReady: Returns Load Status of the MapTileLayer
        /// </summary>
        /// <returns>
        ///     bool: The MapTileLayer has been loaded (true) or not (false)
        /// </returns>
        private bool GetMapTileLayerReady() {
            return FLiveMapTileLayer.IsLoaded;
        }

        /// <summary>
        ///     MapTileLayerReadyTimerHandler: Standard Event Handler for Checking MapTile Readiness Periodically
        /// </summary>
        private void MapTileLayerReadyTimerHandler(object aSender, System.Timers.ElapsedEventArgs e) {
            // System.Timers.Timer raises Elapsed on a pool thread, so the checks, the counters and
            // the events run on the control's dispatcher thread.
            Dispatcher.Invoke(() => {
            // Drops a tick that was already queued when the wait was turned off.
            if (!FMapTileLayerReadyTimer.Enabled) return;
            // This counts ticks, not wall time. Both exits turn the timer off and reset the count
            // before raising the event, so a handler can start a new wait.
            FMapTileLayerReadyTimerElapsedTime += MAP_READY_TIMER_INTERVAL;
            if (FLiveMapTileLayer.IsLoaded) {
                FMapTileLayerReadyTimer.Enabled = false;
                FMapTileLayerReadyTimerElapsedTime = 0;
                MapLoaded();
            }
            else {
                if (FMapTileLayerReadyTimerElapsedTime >= MAP_READY_TIMER_TIME_OUT) {
                    FMapTileLayerReadyTimer.Enabled = false;
                    FMapTileLayerReadyTimerElapsedTime = 0;
                    MapLoadTimedOut();
                }
            }
            });
        }

        /// <summary>
        ///     MapLoadead: Calls the OnLoad Event (if set)
        /// </summary>
        private void MapLoaded() {
            if (OnLoad != null) {
                OnLoad(this);
            }
        }

        /// <summary>
        ///     MapLoadTimedOut: Calls the OnLoadTimedOut Event (if set)
        /// </summary>
        private void MapLoadTimedOut() {
            if (OnLoadTimedOut != null) {
                OnLoadTimedOut(this);
            }
        }

        private bool CheckResponse(GeocodeRequestResult aResponse) {
            return aResponse != null && aResponse.ResultCode == RequestResultCode.Success;
        }

        /// <summary>
        /// Enables the asynchronous wait for the map to read.  Use OnLoad and OnLoadTimedOut to handle events
        /// </summary>
        /// <returns>True if the MapTileLayer was not loaded on entry</returns>
        public bool EnableAsyncWaitForLiveMapReady() {
            // If the layer is already loaded, nothing starts and OnLoad is not raised. A call made
            // while the wait is running does not reset the count.
            bool result = false;

            bool fIsLoaded = FLiveMapTileLayer.IsLoaded;
            result = !fIsLoaded;
            if (!fIsLoaded && !FMapTileLayerReadyTimer.Enabled) {
                FMapTileLayerReadyTimer.Enabled = true;
                FMapTileLayerReadyTimerElapsedTime = 0;
            }

            return result;
        }

        public void DisableAsyncWaitForLiveMapReady() {
            // Stops the wait without raising either event. The count is reset by the next Enable
            // call.
            if (FMapTileLayerReadyTimer.Enabled) {
                FMapTileLayerReadyTimer.Enabled = false;
            }
        }

        /// <summary>
        ///     MapLabelVisible: Property to determine whether the Live Map shows Map Labels
        /// </summary>
        /// <value>
        ///     bool: Indicates Labeled Map (true) Unlabeled Road Map (false)
        /// </value>
        public bool MapLabelVisible {
            get => GetMapLabelVisibility();
            set => SetMapLabelVisibility(value);
        }

        /// <summary>
        ///     MapTileLayerReady: Indicates whether the MapTileLayer has been loaded
        /// </summary>
        public bool MapTileLayerReady {
            get => GetMapTileLayerReady();
        }

        /// <summary>
        ///     OnLoad: Event called when the Live Map has been loaded
        /// </summary>
        public TLoadEvent OnLoad { 
            // This holds a single delegate, so assigning replaces any earlier handler. Null means
            // no call.
            get => FOnLoad; 
            set => FOnLoad = value; 
        }
        
        /// <summary>
        ///     OnLoadTimedOut: Event called when the Live Map did not load in time
        /// </summary>
        public TLoadTimedOutEvent OnLoadTimedOut {
            get => FOnLoadTimedOut;
            set => FOnLoadTimedOut = value;
        }

    }
}
