/*
 * Serves as the base for converters between core model objects and JSON. ToJSON fixes the order: a
 * new JObject gets header data first, then children from the subclass. Import is the read hook
 * that FromJSON calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudio.Models.V12.Core;

namespace SynchroStudio.Models.V12.Json
{
	public abstract class TJSONBaseClass
	{
		protected abstract void ExportChildren( TBaseClass aObject, ref JObject aJSONObject );

		public TJSONBaseClass()
		{
		}

		public JObject ToJSON( TBaseClass aObject )
		{
			JObject jsonObject = new JObject();
			ExportHeaderData( aObject, ref jsonObject );
			ExportChildren( aObject, ref jsonObject );
			return jsonObject;
		}

		public TBaseClass FromJSON( JsonTextReader aJSONreader, ref TBaseClass aOwner )
		{
			Import( aJSONreader, ref aOwner );
			return null;
		}

		protected virtual void ExportHeaderData( TBaseClass aObject, ref JObject aJSONObject )
		{
			// Stores the object type as its integer enum value under ObjType; subclasses that
			// override this without calling base leave the field out.
			aJSONObject.Add( JSONBaseUnitUnit.ObjectTypeFieldName, new JValue( (int)aObject.objectType() ) );
		}

		protected virtual void Import( JsonTextReader aJSONTextReader, ref TBaseClass aObject )
		{
		}
	}
}
