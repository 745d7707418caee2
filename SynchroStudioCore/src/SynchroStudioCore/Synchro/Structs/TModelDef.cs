/*
 * Pairs a model id with its class TypeInfo, a singleton flag and a set of related model ids.
 */
using System.Reflection;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    public struct TModelDef
    {
        public eModelID ModelID;
        public TypeInfo ModelClass;
        public bool IsSingleton;
        public SetOf<eModelID> ModelIDs;
    }
}
