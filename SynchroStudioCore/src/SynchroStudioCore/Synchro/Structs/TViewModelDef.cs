/*
 * Pairs a view-model id with its class TypeInfo and the set of model ids linked to it.
 */
using System.Reflection;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    public struct TViewModelDef
    {
        public eViewModelID ViewModelID;
        public TypeInfo ViewModelClass;
        public SetOf<eModelID> ModelIDs;
    }
}
