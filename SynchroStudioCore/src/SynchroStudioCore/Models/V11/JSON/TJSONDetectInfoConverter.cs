/*
 * Converter whose export writes nothing: both overrides are empty, so ToJSON returns an empty JSON
 * object without even an ObjType field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V11.Core;
using System.Runtime.CompilerServices;

namespace SynchroStudioCore.Models.V11.JSON
{
    public class TJSONDetectInfoConverter : TJSONBaseClass
    {
        public TJSONDetectInfoConverter() : base()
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
