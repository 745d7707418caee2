/*
 * Converter for detection info whose export writes nothing. Both overrides are empty, so unlike
 * the base class it omits even the type-code header.
 */
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.JSON
{
    public class TJSONDetectInfoConverter :TJSONBaseClass
    {
        public TJSONDetectInfoConverter()
        {

        }
        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {

        }
        protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {
        }
    }
}
