/*
 * Holds the JSON property name under which converters write an object's type code.
 */
namespace SynchroStudio.Models.V12.Json
{
    public class JSONBaseUnitUnit
    {
        public JSONBaseUnitUnit()
        {
        }

        public static readonly string ObjectTypeFieldName = "ObjType";
    }
}
