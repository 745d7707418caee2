/*
 * Defines the export and import hooks that each converter fills in. ToJSON always writes the
 * header first and then the children into one shared object. FromJSON passes the owner through to
 * Import and always returns null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V11.Core;
using System.Runtime.CompilerServices;

namespace SynchroStudioCore.Models.V11.JSON
{
    public abstract class TJSONBaseClass
    {
        public TJSONBaseClass()
        {
        }
        /// <summary>
        /// With the default header, ObjType becomes the first property, because JObject keeps
        /// properties in insertion order.
        /// </summary>
        public JObject ToJSON(TBaseClass aObject)
        {
            JObject jsonObj=new JObject();
            ExportHeaderData(aObject,ref jsonObj);
            ExportChildren(aObject , ref jsonObj);
            return jsonObj;
		}
        /// <summary>
        /// Any reading happens only through Import's effect on aOwner. The base Import does
        /// nothing, so a converter that does not override it reads nothing.
        /// </summary>
        public TBaseClass FromJSON(JsonTextReader aJSONreader, ref TBaseClass aOwner)
        {
            Import(aJSONreader, ref aOwner);
            return null;
        }
        protected virtual void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
            // Stores the enum as its integer value, not its name.
            aJSONObject.Add(JSONBaseUnitUnit.ObjectTypeFieldName, new JValue((int)aObject.objectType()));
        }
		protected abstract void ExportChildren(TBaseClass aObject, ref JObject aJSONObject);
		protected virtual void Import(JsonTextReader aJSONTextReader, ref TBaseClass aObject)
        {
        }
    }
}
