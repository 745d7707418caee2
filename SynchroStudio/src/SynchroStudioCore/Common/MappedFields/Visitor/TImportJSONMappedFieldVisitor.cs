/*
 * Copies values from a JSON object into a tree of mapped fields during a visitor traversal.
 * jsonValueStack holds the token matching the current container: the root object pushes
 * basejsonObject, nested objects and records push the child object under their name, and arrays
 * push the named array. Scalar fields read from the top token by name; when the top is an array,
 * they take its first element and remove it, so array elements are consumed in order. Container
 * postVisits pop and, inside an array, drop the element just processed. GetJSON returns an empty
 * string.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

using SynchroStudioCore.Common.MappedFields.Types;
namespace SynchroStudioCore.Common.MappedFields.Visitor
{
    public class TImportJSONMappedFieldVisitor : TMappedFieldVisitor
    {
        #region Attributes
        /// <summary>
        /// Created only by the JObject constructor; after the parameterless constructor it stays
        /// null, and every Visit then throws NullReferenceException on Peek.
        /// </summary>
        public Stack<JToken> jsonValueStack;

        #endregion
        #region Constructors and destructors
        /// <summary>
        /// Replaced by the constructor argument and pushed only when a TObjectField is visited on
        /// an empty stack.
        /// </summary>
        public JObject basejsonObject = new JObject();

        public TImportJSONMappedFieldVisitor() { }

        public override bool Visit(TRecordField aField)
        {
            JObject jsonValue = new JObject();
            // Inside an array, the next element is entered; PushNextSubArrayItem does not remove
            // it, postVisit does.
            if (jsonValueStack.Peek() is JArray)
            {
                PushNextSubArrayItem();
            }
            else
            {
                // A missing key puts a null entry on the stack; scalar reads below it then find
                // null and store default values.
                jsonValue = jsonValueStack.Peek().Value<JObject>(aField.Name);
                jsonValueStack.Push(jsonValue?.ToObject<JToken>());
            }
            return true;
        }

        public override bool Visit(TArrayField aField)
        {
            if (jsonValueStack.Peek() is JArray)
            {
                PushNextSubArrayItem();
            }
            else
            {
                var jsonArray = jsonValueStack.Peek().Value<JArray>(aField.Name);
                // A missing array returns false without pushing anything.
                if (jsonArray != null)
                {
                    jsonValueStack.Push(jsonArray.ToObject<JToken>());
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        public override bool Visit(TObjectField aField)
        {
            // An empty stack means this is the root object, which maps to basejsonObject.
            if (jsonValueStack.Count > 0)
            {
                if (jsonValueStack.Peek() is JArray)
                {
                    PushNextSubArrayItem();
                }
                else
                {
                    jsonValueStack.Push(jsonValueStack.Peek().Value<JObject>(aField.Name)?.ToObject<JToken>());
                }
            }
            else
            {
                jsonValueStack.Push(basejsonObject);
            }
            return true;
        }

        public override bool Visit(TStringField aField)
        {
            string tmpValue ;
            GetValueAs<string>(out tmpValue, aField.Name);

            // A missing or null key stores an empty string, not null.
            if (tmpValue == null)
            {
                tmpValue = string.Empty;
            }
            (aField as TStringField).PValue = tmpValue;

            return true;
        }
        public override bool Visit(TBase64StringField aField)
        {
            string tmpValue;
            GetValueAs<string>(out tmpValue, aField.Name);

            // The JSON text is Base64-decoded by PValue; a missing key stores empty text, which
            // decodes to empty.
            if (tmpValue == null)
            {
                tmpValue = string.Empty;
            }
            (aField as TBase64StringField).PValue = tmpValue;

            return true;
        }
        public override bool Visit(TLongIntField aField)
        {
            // The current value read here is always overwritten, because GetValueAs assigns its
            // out parameter on every path; a missing key therefore stores 0. The other numeric and
            // boolean overloads follow the same pattern.
            int tmpValue = (aField as TLongIntField).PValue;
            GetValueAs<int>(out tmpValue, aField.Name);
            aField.PValue = tmpValue;

            return true;
        }
        public override bool Visit(TSmallIntField aField)
        {
            Int16 tmpValue = (aField as TSmallIntField).PValue;
            GetValueAs<Int16>(out tmpValue, aField.Name);
            (aField as TSmallIntField).PValue = tmpValue;

            return true;
        }

        public override bool Visit(TWordField aField)
        {
            UInt16 tmpValue = (aField as TWordField ).PValue;
            GetValueAs<UInt16>(out tmpValue, aField.Name);
            (aField as TWordField).PValue = tmpValue;

            return true;
        }

        public override bool Visit(TBooleanField aField)
        {
            bool tmpValue = (aField as TBooleanField).PValue;
            GetValueAs<bool>(out tmpValue, aField.Name);
            (aField as TBooleanField).PValue = tmpValue;

            return true;
        }

        public override bool Visit(TIntegerField aField)
        {
            int tmpValue = (aField as TIntegerField ).PValue;
            GetValueAs<int>(out tmpValue, aField.Name);
            (aField as TIntegerField).PValue = tmpValue;

            return true;
        }
        public override bool Visit(TByteField aField)
        {
            Byte tmpValue = (aField as TByteField).PValue;
            GetValueAs<Byte>(out tmpValue, aField.Name);
            (aField as TByteField).PValue = tmpValue;

            return true;
        }

        public override bool Visit(TShortStringField aField)
        {
            string tmpValue;
            GetValueAs<string>(out tmpValue, aField.Name);
            if (tmpValue == null)
            {
                tmpValue = string.Empty;
            }
            (aField as TShortStringField).PValue = tmpValue;

            return true;
        }

        public override bool Visit(TDoubleField aField)
        {
            double tmpValue = (aField as TDoubleField).PValue;
            GetValueAs<double>(out tmpValue, aField.Name);
            (aField as TDoubleField).PValue = tmpValue;

            return true;
        }

        public override bool Visit(TSingleField aField)
        {
            float tmpValue = (aField as TSingleField).PValue;
            GetValueAs<float>(out tmpValue, aField.Name);
            (aField as TSingleField).PValue = tmpValue;

            return true;
        }

        public override bool Visit(TStringifiedField aField)
        {
            string tmpValue;
            GetValueAs<string>(out tmpValue, aField.Name);
            // GUID and enum-set fields parse the text in SetString; a missing key passes an empty
            // string, which TGUIDField turns into Guid.Empty.
            if (tmpValue == null)
            {
                tmpValue = string.Empty;
            }
            (aField as TStringifiedField).SetString(tmpValue);

            return true;
        }

        #endregion
        /// <summary>
        /// After the pop, the top is the parent; if that is an array, its first element, the one
        /// just read, is removed. Unlike the object overload, this Peek has no count check, so a
        /// record or array at the root throws InvalidOperationException.
        /// </summary>
        public override bool postVisit(TRecordField aField) { jsonValueStack.Pop();  if (jsonValueStack.Peek() is JArray) { (jsonValueStack.Peek() as JArray).RemoveAt(0); } return true; }
        public override bool postVisit(TArrayField aField) { jsonValueStack.Pop();   if (jsonValueStack.Peek() is JArray) { (jsonValueStack.Peek() as JArray).RemoveAt(0); } return true; }
        /// <summary>
        /// The count check lets the root object pop basejsonObject and finish with an empty stack.
        /// </summary>
        public override bool postVisit(TObjectField aField) { jsonValueStack.Pop(); if (jsonValueStack.Count > 0 && (jsonValueStack.Peek() is JArray)) { (jsonValueStack.Peek() as JArray).RemoveAt(0); } return true; }

        /// <summary>
        /// Example: with top {"id": 7} and aName "id", aOut becomes 7; with top [1, 2, 3], aOut
        /// becomes 1 and the array becomes [2, 3]. A missing key or a null top leaves default(T),
        /// such as 0 or null.
        /// </summary>
        public void GetValueAs<T>(out T aOut,string aName="")
        {
            aOut = default(T);
            if (jsonValueStack.Peek() is JArray)
            {
                aOut = ((JArray)jsonValueStack.Peek()).First.Value<T>();

                ((JArray)jsonValueStack.Peek()).RemoveAt(0);
            }
            else
            {
                if(jsonValueStack.Peek() != null)
                    aOut = jsonValueStack.Peek().Value<T>(aName);
            }
         }

        public void PushNextSubArrayItem()
        {
            // Requires a non-empty array on top; the element stays in the array until the matching
            // postVisit removes it.
            var jsonValue = (jsonValueStack.Peek() as JArray).First;
            jsonValueStack.Push(jsonValue.ToObject<JToken>());
        }

        /// <summary>
        /// The only constructor that creates the stack.
        /// </summary>
        public TImportJSONMappedFieldVisitor(JObject aJSONObject)
        {
            basejsonObject = aJSONObject;
            this.jsonValueStack = new Stack<JToken>();
        }

        public string GetJSON()
        {
            // Always empty: import produces no JSON.
            return string.Empty ;
        }
    }
}
