/*
 * Holds the name of the JSON property in which exported objects record their numeric object type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Models.V11.Core;

namespace SynchroStudioCore.Models.V11.JSON
{
    public class JSONBaseUnitUnit
    {
        public static readonly string ObjectTypeFieldName = "ObjType";
    }
}
