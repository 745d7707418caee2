/*
 * Both directions walk the field map with a visitor. Export collects the fields' current values
 * into a new JObject, and import writes the given JSON's values into the fields.
 */
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.MappedFields.Visitor;

namespace SynchroStudioCore.Common.MappedFields
{
    // Writes an object's field map to JSON and reads it back.
    public static class MapPersist
    {
        public static JObject MapToJSON(TObjectField aFieldMap)
        {
            var visitor = new TExportJSONMappedFieldVisitor();
            aFieldMap.Accept(visitor);
            // The visitor's root object holds the finished export once Accept has walked the whole
            // map.
            return visitor.BasejsonObject;
        }

        public static void JSONToMap(TObjectField aFieldMap, JObject aJSONObject)
        {
            var visitor = new TImportJSONMappedFieldVisitor(aJSONObject);
            aFieldMap.Accept(visitor);
        }
    }
}
