/*
 * Pairs a view id with its class TypeInfo, a view-model id and a name. A using alias pins TypeInfo
 * to System.Reflection.
 */
using System.Reflection;
using SynchroStudioCore.Common.SupportClasses;
using TypeInfo = System.Reflection.TypeInfo;

namespace SynchroStudioCore.Synchro.Structs
{
    public struct TViewDef
    {
        public eViewId ViewID;
        public TypeInfo ViewClass;
        public eViewModelID ViewModelID;
        public string ViewName;
    }
}
