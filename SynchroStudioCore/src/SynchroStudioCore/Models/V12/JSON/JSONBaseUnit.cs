/*
 * Holds the JSON key under which an exported object's type code is written.
 */
using System;

namespace SynchroStudioCore.Models.V12.JSON
{
    public class JSONBaseUnitUnit
    {
        public static readonly String ObjectTypeFieldName = "ObjType";
    }
}
