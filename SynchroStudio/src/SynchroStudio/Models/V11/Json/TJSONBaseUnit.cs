/*
 * Builds a Newtonsoft JObject for a model object in fixed steps. ToJSON creates an empty object
 * and calls ExportHeaderData, then the subclass's ExportChildren adds its own fields. The base
 * header stores the object's type under the shared "ObjType" key from JSONBaseUnitUnit.
 */
using System;
using System.Windows.Ink;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GrapHelpUnit;
using SignGlobalUnit;
using SynchroStudio.Models.V11.Core;

namespace SynchroStudio.Models.V11.Json
{
    public abstract class TJSONBaseClass
    {
        protected abstract void ExportChildren(SynchroStudio.Models.V11.Core.TBaseClass aObject, ref JObject aJSONObject);

        public TJSONBaseClass()
        {
        }
        /// <summary>
        /// The header goes in before the children, so the type field comes first in property order.
        /// JObject.Add throws if a child later reuses a key that is already present.
        /// </summary>
        public JObject ToJSON(TBaseClass aObject)
        {
            JObject lJSONObject = new JObject();
            ExportHeaderData(aObject, ref lJSONObject);
            ExportChildren(aObject, ref lJSONObject);

            return lJSONObject;
        }

        public TBaseClass FromJSON(JsonTextReader aJSONreader, ref TBaseClass aOwner)
        {
            Import(aJSONreader, ref aOwner);

            return null;
        }

        /// <summary>
        /// Writes the header fields of the exported object.
        /// </summary>
        /// <param name="aObject">Object being exported</param>
        /// <param name="aJSONObject">Json object being exported to</param>
        protected virtual void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
            // The type enum is stored as its integer value, not its name.
            aJSONObject.Add(JSONBaseUnitUnit.ObjectTypeFieldName, new JValue((int)aObject.objectType()));
        }

        protected virtual void Import(JsonTextReader aJSONTextReader, ref TBaseClass aObject)
        {
        }
    }

    public class JSONBaseUnitUnit
    {
        public JSONBaseUnitUnit() { }

        public static readonly string ObjectTypeFieldName = "ObjType";
    }
}
