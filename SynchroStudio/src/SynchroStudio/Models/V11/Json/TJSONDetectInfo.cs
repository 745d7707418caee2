/*
 * Converts detector info, but overrides both the header step and the children step with empty
 * bodies. ToJSON therefore returns an empty object with no ObjType field.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GrapHelpUnit;
using SignGlobalUnit;
using SynchroStudio.Models.V11.Core;
using SynchroStudio.Models.V11.Input;

namespace SynchroStudio.Models.V11.Json
{
    public class TJSONDetectInfoConverter : TJSONBaseClass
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
