/*
 * Converts a .NET array held in a reflected field into a flat, row-major list of per-element JSON
 * field wrappers, then builds nested JSON array text from it or writes values from a nested JArray
 * back into the array. The constructor reads the array, records its rank and dimension lengths,
 * creates one typed wrapper per element based on the first element's type kind, and maps each flat
 * index to a signature string. ToJSON recurses through the dimensions with a stack of indices and
 * finds each leaf's wrapper by matching signatures. DoReadArray walks a JArray depth-first; each
 * leaf is parsed by the wrapper at the same flat index and stored at the indices GetFlatIndices
 * derives from it. Construction must come first, because both directions depend on the flat array,
 * the map and the lengths it sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;


namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Array-typed field wrapper: the constructor takes a snapshot of the array's shape and builds
    /// its element wrappers, so a later change to the array's dimensions is not reflected in
    /// fDimlengths, fFlatArray or fFlatArrayMap.
    /// </summary>
    public class TJSArrayField : TJSField, IDisposable
    {
        // Internal Declarations
        internal TJSField[] fFlatArray;
        /// <summary>
        /// Maps each flat index to the signature that JSONRTTISerializerUnit.GetSignature returned
        /// for it; GetElement scans this map to turn an index path back into a flat index.
        /// </summary>
        internal Dictionary<int, string> fFlatArrayMap;
        /// <summary>
        /// Rank of the array, which is also the depth at which ToJSON starts its recursion.
        /// </summary>
        internal int fDimensions;
        /// <summary>
        /// Length of each dimension, stored in dimension order (entry 0 is the outermost
        /// dimension).
        /// </summary>
        internal List<int> fDimlengths;


        // Constructor
        public TJSArrayField()
        {
        }// end Constructor

        // Private Methods

        private string GetElement(int[] aIndiceSignatureList)
        {
            // Builds a signature from the given indices and returns the JSON text of the flat
            // element whose stored signature matches it.
            string vResult = Util.vbString.Empty;
            string vSignature = Util.vbString.Empty;
            int vElement = 0;
            int vIndiceIterator = 0;

            vIndiceIterator = 0;
            for (vElement = 0; vElement <= aIndiceSignatureList.Length - 1; vElement++)
            {
                // Each index is followed by a comma, including the last, so indices {1,2} give
                // "1,2,". The stored signatures must use the same format for a match to be found.
                vSignature = vSignature + System.Convert.ToString(aIndiceSignatureList[vElement]) + ",";
            }// end for

            // Linear scan over the map; vIndiceIterator keeps the key at which the loop stopped.
            foreach (int integerLoopVariable in this.fFlatArrayMap.Keys)
            {// dictionary loop

                vIndiceIterator = integerLoopVariable;

                if (System.Convert.ToString(this.fFlatArrayMap[vIndiceIterator]) == vSignature)
                {
                    break;
                }

            }// dictionary loop

            // An array with no elements has no wrappers, so indexing is refused with an exception
            // rather than an index error.
            if (this.fFlatArray.Length != 0)
            {
              vResult = this.fFlatArray[vIndiceIterator].ToJSON(); 
            }
            else
            {
                throw new System.Exception("Flat array length is 0, cannot retrieve elements (Possible un-initialized array)");
            }// end condition

            return vResult;
        }// end GetElement

        /// <summary>
        /// Recursively emits the JSON body for the dimensions below aDimensionIndex; aIndiceStack
        /// holds the indices chosen so far, with the outermost at the bottom.
        /// </summary>
        private string GetJSON(int aDimensionIndex, Stack<int> aIndiceStack)
        {
            string vResult = Util.vbString.Empty;
            int vElement = 0;
            int vIndiceIterator = 0;

            GetJSON_GetInverseIndex vGetCurrentArrayInvertedIndex = null;

            // Turns a remaining-depth count into a dimension number: total 2 and input 1 give 0,
            // and input 0 gives 1. Descending the recursion therefore walks dimensions from
            // outermost to innermost.
            vGetCurrentArrayInvertedIndex = delegate(int input, int total)
            {
                return total - 1 - input;
            };

            
            // Depth 0 means every dimension has an index on the stack, so a single element is
            // emitted.
            if (aDimensionIndex == 0)
            {

                
                // The stack top is the innermost index. A delimiter follows the element unless it
                // is the last element of the innermost dimension, so a row of 3 becomes "a,b,c".
                if (aIndiceStack.Peek() < this.fDimlengths[this.fDimlengths.Count - 1] - 1)
                {
                    // Stack.ToArray lists the most recently pushed index first, so the signature
                    // is built innermost index first.
                    vResult = GetElement(aIndiceStack.ToArray()) + JSONRTTISerializerUnit.JSONDelimiter;

                    return vResult;

                }
                else
                {
                    vResult = GetElement(aIndiceStack.ToArray());
                    return vResult;

                }// end condition

            }
            else
            {
                // else 1+ dimension

                vResult = Util.vbString.Empty;
                
                // With fDimensions 2, depth 2 iterates dimension 0 and depth 1 iterates dimension
                // 1.
                vIndiceIterator = vGetCurrentArrayInvertedIndex(aDimensionIndex - 1, this.fDimensions);
                
                // Each index is pushed before recursing and popped afterwards, so the stack always
                // matches the current path.
                for (vElement = 0; vElement <= this.fDimlengths[vIndiceIterator] - 1; vElement++)
                {

                    aIndiceStack.Push(vElement);

                    // Brackets are added only above the innermost level; the outermost pair comes
                    // from ToJSON. For a 2x3 array the result is "[[a,b,c],[d,e,f]]".
                    if (aDimensionIndex > 1)
                    {

                        if (vElement == 0)
                        {
                            vResult = vResult + JSONRTTISerializerUnit.JSONOpenArray;
                        }
                        else
                        {
                            // Sibling sub-arrays after the first are separated by a delimiter
                            // before their opening bracket.
                            vResult = vResult + JSONRTTISerializerUnit.JSONDelimiter + JSONRTTISerializerUnit.JSONOpenArray;
                        }// end condition

                    }// end condition

                    vResult = vResult + GetJSON(aDimensionIndex - 1, aIndiceStack);

                    if (aDimensionIndex > 1)
                    {
                        vResult = vResult + JSONRTTISerializerUnit.JSONCloseArray;
                    }// end condition

                    aIndiceStack.Pop();

                }// end for

                return vResult;

            }// end condition 
            


        }// end GetJSON

        /// <summary>
        /// Creates the wrapper for one array element. Integer and Int64 map to TJSIntegerField,
        /// Float to TJSExtendedField, and String and UString to TJSStringField; each is named after
        /// the array field and given this object's fRTTIType.
        /// </summary>
        private TJSField DoCreateJSFieldForType(FieldInfo aRTTIField, TTypeKind aFieldKind, object aValue)
        {
            TJSField vResult = null;

            switch (aFieldKind)
            {// switch

                // Every other listed kind throws, so an array of such elements cannot be wrapped.
                // A kind not listed reaches default and returns null.
                case TTypeKind.Unknown:
                    throw new System.Exception("DoCreateJSFieldForType: Unknown TypeKind");

                case TTypeKind.Integer:
                    vResult = new TJSIntegerField(aRTTIField.Name, aFieldKind, (dynamic)aValue, this.fRTTIType);
                    break;


                case TTypeKind.Char:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (char)");


                case TTypeKind.Enumeration:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type Enumeration");

                case TTypeKind.Float:
                    vResult = new TJSExtendedField(aRTTIField.Name, aFieldKind, (dynamic)aValue, this.fRTTIType);
                    break;

                case TTypeKind.String:
                    vResult = new TJSStringField(aRTTIField.Name, aFieldKind, (dynamic)aValue, this.fRTTIType);
                    break;

                case TTypeKind.Set:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (set)");


                case TTypeKind.Class:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Class)");


                case TTypeKind.Method:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Method)");


                case TTypeKind.WChar:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (WChar)");

                case TTypeKind.LString:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (LString)");

                case TTypeKind.WString:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (WString)");


                case TTypeKind.Variant:

                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Variant)");

                case TTypeKind.Array:

                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Array)");

                case TTypeKind.Record:

                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Record) in Object");

                case TTypeKind.Interface:

                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Interface) in Object");

                case TTypeKind.Int64:
                    vResult = new TJSIntegerField(aRTTIField.Name, aFieldKind, (dynamic)aValue, this.fRTTIType);
                    break;

                case TTypeKind.DynamicArray:

                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Dynamic Array) in Object");

                case TTypeKind.UString:
                    vResult = new TJSStringField(aRTTIField.Name, aFieldKind, (dynamic)aValue, fRTTIType);
                    break;

                case TTypeKind.ClassRef:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Class Ref)");


                case TTypeKind.Pointer:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Pointer)");


                case TTypeKind.Procedure:
                    throw new System.Exception("DoCreateJSFieldForType: Unsupported Type (Procedure)");


                default:
                    break;

            }// end switch
            
            return vResult;

        }// end DoCreateJSFieldForType

        /// <summary>
        /// Depth-first walk of a nested JArray; leaf values are written in encounter order, which
        /// for a rectangular JSON array is row-major order.
        /// </summary>
        private void DoParseJSONArray(
            string sArrayName, object aObject, object oRTTIValue,
            JArray aJSONArray, ref int iElement)
        {
            // variables
            int  nElementIndex = 0;


            for (nElementIndex = 0; nElementIndex <= aJSONArray.Count() - 1; nElementIndex++)
            {
                // Symbol is Child JSONArray
                if (aJSONArray[nElementIndex] is JArray)
                {
                    // iElement is passed by ref so the running flat index carries across nested
                    // arrays and continues after each one returns.
                    DoParseJSONArray(sArrayName, aObject, oRTTIValue, aJSONArray[nElementIndex] as JArray, ref iElement);
                }
                else
                {                    
                    DoSaveArrayToFlatDimension(oRTTIValue, iElement, aJSONArray[nElementIndex]);
                    // The counter advances only on leaf values, so nesting depth has no effect on
                    // the flat position.
                    iElement = iElement + 1;
                }// end condition                
            }// end for

        }// end DoParseJSONArray



        /// <summary>
        /// Fills the array held in the field on aObject from aJSONArray, then assigns the array
        /// back to the field.
        /// </summary>
        public void DoReadArray(string aFieldName, object aObject, JArray aJSONArray)
        {
            int vElementIndex = 0;


            object localRTTIValue = fRTTIField.GetValue(aObject);
            vElementIndex = 0;

            // Starts at flat index 0. A JSON array with more leaves than the array has elements
            // causes DoSaveArrayToFlatDimension to throw once the counter passes the last index.
            DoParseJSONArray(aFieldName, aObject, localRTTIValue, aJSONArray, ref vElementIndex);
            
            fRTTIField.SetValue(aObject, localRTTIValue);

        }// end DoReadArray

        /// <summary>
        /// Converts a row-major flat index into per-dimension indices, with the last dimension
        /// varying fastest and each lower bound added. For a 2x3 array, index 4 gives 4%3=1 and
        /// then 1%2=1, so the result is [1,1].
        /// </summary>
        private static int[] GetFlatIndices(Array aArray, int aFlatIndex)
        {
            int[] vIndices = new int[aArray.Rank];
            for (int vDim = aArray.Rank - 1; vDim >= 0; vDim--)
            {
                int vLength = aArray.GetLength(vDim);
                vIndices[vDim] = aArray.GetLowerBound(vDim) + aFlatIndex % vLength;
                aFlatIndex = aFlatIndex / vLength;
            }// end for
            return vIndices;
        }// end GetFlatIndices


        /// <summary>
        /// Parses one JSON leaf into the wrapper at flat index nElement and copies the wrapper's
        /// Value into the array at the matching indices.
        /// </summary>
        private void DoSaveArrayToFlatDimension(object oRTTIValue, int nElement, object vArrayData)
        {
            object vValue = null;

            // note Array dimensional adjustment with bound number of elements
            if (nElement >= 0 && nElement <= fFlatArray.GetUpperBound(0))
            {
                
                // The dispatch uses the wrapper's stored kind; kinds with no conversion leave both
                // the wrapper and the array slot unchanged.
                switch (fFlatArray[nElement].fTypeKind)
                {
                    case TTypeKind.Unknown:
                        break;

                    case TTypeKind.Integer:
                        ((TJSIntegerField)fFlatArray[nElement]).FromJSON(Convert.ToString((dynamic)vArrayData));
                        vValue = ((TJSIntegerField)fFlatArray[nElement]).Value;
                        ((Array)oRTTIValue).SetValue(vValue, GetFlatIndices((Array)oRTTIValue, nElement));
                        break;

                    case TTypeKind.Char:
                        break;

                    case TTypeKind.Enumeration:
                        break;

                    case TTypeKind.Float:
                        ((TJSExtendedField)fFlatArray[nElement]).FromJSON(Convert.ToString((dynamic)vArrayData));
                        vValue = ((TJSExtendedField)fFlatArray[nElement]).Value;
                        ((Array)oRTTIValue).SetValue(vValue, GetFlatIndices((Array)oRTTIValue, nElement));
                        break;


                    case TTypeKind.String:
                        ((TJSStringField)fFlatArray[nElement]).FromJSON(Convert.ToString((dynamic)vArrayData));
                        vValue = ((TJSStringField)fFlatArray[nElement]).Value;
                        ((Array)oRTTIValue).SetValue(vValue, GetFlatIndices((Array)oRTTIValue, nElement));
                        break;


                    case TTypeKind.Set:
                        break;


                    case TTypeKind.Class:
                        break;


                    case TTypeKind.Method:
                        break;


                    case TTypeKind.WChar:
                        break;

                    case TTypeKind.LString:
                        break;

                    case TTypeKind.WString:
                        break;


                    case TTypeKind.Variant:

                        break;

                    case TTypeKind.Array:

                        break;

                    case TTypeKind.Record:

                        break;

                    case TTypeKind.Interface:

                        break;

                    case TTypeKind.Int64:
                        ((TJSIntegerField)fFlatArray[nElement]).FromJSON(Convert.ToString((dynamic)vArrayData));
                        vValue = ((TJSIntegerField)fFlatArray[nElement]).Value;
                        ((Array)oRTTIValue).SetValue(vValue, GetFlatIndices((Array)oRTTIValue, nElement));
                        break;

                    case TTypeKind.DynamicArray:

                        break;

                    case TTypeKind.UString:
                        ((TJSStringField)fFlatArray[nElement]).FromJSON(Convert.ToString((dynamic)vArrayData));
                        vValue = ((TJSStringField)fFlatArray[nElement]).Value;
                        ((Array)oRTTIValue).SetValue(vValue, GetFlatIndices((Array)oRTTIValue, nElement));
                        break;

                    case TTypeKind.ClassRef:
                        break;


                    case TTypeKind.Pointer:
                        break;


                    case TTypeKind.Procedure:
                        break;


                    default:
                        break;

                }// end switch                                      

            }
            else
            {

                // Raised when the JSON array holds more leaf values than the array has elements.
                throw new System.Exception(" Array Element out of Range : " + System.Convert.ToString(nElement) );

            }// end condition

        }// end DoSaveArrayToFlatDimension



        // Public Methods

        public override string ToJSON()
        {
            string vResult = Util.vbString.Empty;

            Stack<int> vDimensionalStack = null;


            try
            {// finalization

                vDimensionalStack = new Stack<int>();

                // GetJSON returns the body without the outermost brackets, which are added here; a
                // 1D array {1,2,3} becomes "[1,2,3]".
                vResult = JSONRTTISerializerUnit.JSONOpenArray + GetJSON(fDimensions, vDimensionalStack) + JSONRTTISerializerUnit.JSONCloseArray;

            }
            finally
            {// end finalization

                vDimensionalStack = null;

            }// end finalization

            return vResult;

        }// end ToJSON


        public override void FromJSON(string aJSONValue)
        {


        }// end FromJSON


        // Construction and Destruction

        public TJSArrayField(System.Reflection.FieldInfo aRTTIField, object aObject, System.Type aRTTIType) : base(aRTTIField, aObject, aRTTIType)
        {
            // locals
            object       vRTTIValue;
            int vSignatureIndex = 0;
            TJSField vField;
            TTypeKind vType = TTypeKind.Unknown;


            // Reads the array instance currently stored in the field; its rank, lengths and
            // element values determine all state built here.
            vRTTIValue = aRTTIField.GetValue(aObject);

            // set the current array dimensions
            fDimensions = ((Array)vRTTIValue).Rank;
            fDimlengths = new System.Collections.Generic.List<int>();

            

            for (vSignatureIndex = 0; vSignatureIndex <= fDimensions - 1; vSignatureIndex++)
            {
                // Lengths are added in dimension order, which GetJSON relies on when it maps depth
                // to dimension.
                fDimlengths.Add(((Array)vRTTIValue).GetLength(vSignatureIndex));
            }// end for


            

            // Set the arrays up to contain the result of each of the numbers of each of the elements
            // Actions:  Create a Dictionary to map the signature of each element

            fFlatArrayMap = new System.Collections.Generic.Dictionary<int, string>();

            // Makes fFlatArray exactly one slot per element, in row-major order.
            System.Array.Resize<TJSField>(ref fFlatArray, (((Array)vRTTIValue).Length));
            
            // The kind comes from the first element's runtime type only, so every element gets the
            // same wrapper type. An empty array gets Unknown and no wrappers.
            vType = ((Array)vRTTIValue).Length == 0 ? TTypeKind.Unknown : JSONRTTISerializerUnit.GetTypeKind(((Array)vRTTIValue).GetValue(GetFlatIndices((Array)vRTTIValue, 0)).GetType());

            for (vSignatureIndex = 0; vSignatureIndex <= ((Array)vRTTIValue).Length - 1; vSignatureIndex++)
            {
                // Flat index i and the wrapper at slot i refer to the same element because both
                // use GetFlatIndices.
                vField = DoCreateJSFieldForType(aRTTIField, vType, ((Array)vRTTIValue).GetValue(GetFlatIndices((Array)vRTTIValue, vSignatureIndex)));

                fFlatArray[vSignatureIndex] = vField;

                // Keys are flat indices, so GetElement's signature lookup gives back the slot
                // index used in fFlatArray.
                fFlatArrayMap.Add(vSignatureIndex, JSONRTTISerializerUnit.GetSignature(vSignatureIndex, aRTTIField, vRTTIValue));
            }// end for

            
        }// end constructor

              
        /// <summary>
        /// Signature of the inverse-index helper defined inside GetJSON.
        /// </summary>
        delegate int GetJSON_GetInverseIndex(int input, int total);

        #region IDisposable Support
        /// <summary>
        /// Set once the first Dispose call has run, so later calls do nothing.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Each wrapper slot is set to null; fFlatArray itself keeps its length.
                    for (int x = this.fFlatArray.GetLowerBound(0); x <= this.fFlatArray.GetUpperBound(0); x++)
                    {
                        // Dispose of all elements in the array (or at least dereference changing objects)
                        this.fFlatArray[x] = null;

                    }// end for

                }// end condition

                disposedValue = true;
            }// end condition
        }// end dispose

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion

    }// end TJSArrayField
}
