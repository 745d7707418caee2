/*
 * Builds a JSON document from a tree of mapped fields during a visitor traversal. Object, record
 * and array fields push a new empty container on jsonObjectStack in Visit, then pop it in
 * postVisit and add it under their name to the container below. Scalar fields add a JValue to the
 * container on top. The traversal must visit a container's children between its Visit and its
 * postVisit. The outermost object or record becomes BasejsonObject, which GetJSON serializes.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using SynchroStudioCore.Common.MappedFields.Types;
namespace SynchroStudioCore.Common.MappedFields.Visitor
{
    public class TExportJSONMappedFieldVisitor : TMappedFieldVisitor
    {
        #region Attributes
        /// <summary>
        /// Starts empty, so GetJSON called before any traversal returns "{}".
        /// </summary>
        public JObject BasejsonObject= new JObject();
        public Stack<JToken> jsonObjectStack = new Stack<JToken>();
        #endregion

        #region Constructors and destructors

        public TExportJSONMappedFieldVisitor()
        {

            jsonObjectStack = new Stack<JToken>();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Integer types are widened to long before wrapping, so they become JSON integers.
        /// </summary>
        public override bool Visit(TLongIntField aField) { AddToParent(new JValue((long)aField.PValue), aField.Name); return true; }
        public override bool Visit(TRecordField aField) { var tmp = new JObject(); jsonObjectStack.Push(tmp); return true; }
        public override bool Visit(TArrayField aField) { var tmp = new JArray(); jsonObjectStack.Push(tmp); return true; }
        /// <summary>
        /// Example: for an object whose children are a string field name = "A" and an integer field
        /// id = 7, this pushes {}. The two Visits add "name": "A" and "id": 7, and postVisit pops
        /// onto an empty stack, so BasejsonObject becomes {"name": "A", "id": 7}.
        /// </summary>
        public override bool Visit(TObjectField aField) { var tmp = new JObject(); jsonObjectStack.Push(tmp); return true; }
        public override bool Visit(TStringField aField) { AddToParent(new JValue(aField.PValue), aField.Name); return true; }
        public override bool Visit(TBase64StringField aField) { AddToParent(new JValue(aField.PValue), aField.Name); return true; }
        public override bool Visit(TSmallIntField aField) { AddToParent(new JValue((long)aField.PValue), aField.Name); return true; }
        public override bool Visit(TWordField aField) { AddToParent(new JValue((long)aField.PValue), aField.Name); return true; }
        public override bool Visit(TBooleanField aField) { AddToParent(new JValue(aField.PValue), aField.Name); return true; }
        public override bool Visit(TIntegerField aField) { AddToParent(new JValue((long)aField.PValue), aField.Name); return true; }
        public override bool Visit(TByteField aField) { AddToParent(new JValue((long)aField.PValue), aField.Name); return true; }
        public override bool Visit(TShortStringField aField) { AddToParent(new JValue( aField.PValue), aField.Name); return true; }
        public override bool Visit(TDoubleField aField) { AddToParent(new JValue( aField.PValue), aField.Name); return true; }
        public override bool Visit(TSingleField aField) { AddToParent(new JValue(aField.PValue), aField.Name); return true; }

        /// <summary>
        /// GUID and enum-set fields arrive here and are written as the text from GetString.
        /// </summary>
        public override bool Visit(TStringifiedField aField) { AddToParent(new JValue(aField.GetString()), aField.Name); return true; }

        /// <summary>
        /// The pop comes after all children were added; an empty stack afterwards means this record
        /// was the root.
        /// </summary>
        public override bool postVisit(TRecordField aField)
        {
            JObject jsonValue = (JObject)jsonObjectStack.Pop();
            if (jsonObjectStack.Count > 0)
            {
                AddToParent(jsonValue, aField.Name);
            }
            else
            {
                BasejsonObject = (jsonValue as JObject);
            }
            return true;
        }

        /// <summary>
        /// Unlike objects and records, an array is always added to a parent, so an array cannot be
        /// the root; an empty stack makes Peek throw InvalidOperationException.
        /// </summary>
        public override bool postVisit(TArrayField aField)
        {
            JToken jsonValue = jsonObjectStack.Pop();
            AddToParent(jsonValue, aField.Name);
            return true;
        }

        public override bool postVisit(TObjectField aField)
        {
            JObject jsonValue = (JObject)jsonObjectStack.Pop();
            if (jsonObjectStack.Count > 0)
            {
                AddToParent(jsonValue, aField.Name);
            }
            else
            {
                BasejsonObject = (jsonValue as JObject);
            }

            return true;
        }

        /// <summary>
        /// Inside an array the name is ignored and the value is appended; in an object, a second
        /// value under the same name throws ArgumentException.
        /// </summary>
        private void AddToParent(JToken JsonValue, string aFieldName)
        {
            {
                var jsonParent = jsonObjectStack.Peek();
                if (jsonParent is JArray)
                {
                    (jsonParent as JArray).Add(JsonValue);
                    return;
                }

                (jsonParent as JObject).Add(aFieldName, JsonValue);
            }

        }

        public string GetJSON()
        {
            string tmpStr = string.Empty;

            // JToken.ToString writes indented JSON.
            tmpStr = BasejsonObject.ToString();

            return tmpStr;
        }
        #endregion
    }
}
