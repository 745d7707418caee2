/*
 * Both export hooks are empty, so ToJSON returns an empty JObject for any detector-info object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudio.Models.V12.Core;

namespace SynchroStudio.Models.V12.Json
{
	public class TJSONDetectInfoConverter: TJSONBaseClass
	{
		public TJSONDetectInfoConverter()
		{
		}

		protected override void ExportHeaderData( TBaseClass aObject, ref JObject aJSONObject )
		{
			// nothing to do
		}

		protected override void ExportChildren( TBaseClass aObject, ref JObject aJSONObject )
		{
			// nothing to do
		}
	}
}
