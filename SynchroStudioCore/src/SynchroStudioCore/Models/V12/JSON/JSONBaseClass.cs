/*
 * Base for converters that turn model objects into JSON. ToJSON builds a fresh JObject by writing
 * the header first and then the subclass's children, and reading delegates to an overridable
 * Import step.
 */
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Models.V12.Core;
using Newtonsoft.Json;

namespace SynchroStudioCore.Models.V12.JSON
{
    public abstract class TJSONBaseClass
    {
        public TJSONBaseClass()
        {

        }
        public JObject ToJSON(TBaseClass aObject)
        {
            JObject JSONObject = new JObject();
            ExportHeaderData(aObject, ref JSONObject);
            ExportChildren(aObject, ref JSONObject);
            return JSONObject;
        }
        /// <summary>
        /// Always returns null, so any imported result has to reach the caller through aOwner,
        /// which Import receives by reference.
        /// </summary>
        public TBaseClass FromJSON(JsonTextReader aJSONreader, ref TBaseClass aOwner)
        {
            Import(aJSONreader, ref aOwner);
            return null;
        }
        protected virtual void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
            // Stores the objectType() enum as its integer value under the shared field name, so a
            // reader must map the number back to the enum.
            aJSONObject.Add(JSONBaseUnitUnit.ObjectTypeFieldName, new JValue((int)aObject.objectType()));
        }
        protected abstract void ExportChildren(TBaseClass aObject, ref JObject aJSONObject);
        protected virtual void Import(JsonTextReader aJSONTextReader, ref TBaseClass aObject)
        {

        }
    }
}
