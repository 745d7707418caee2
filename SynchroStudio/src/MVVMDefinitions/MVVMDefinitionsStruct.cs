/*
 * Identifies models, views and view models by enum and links them through definition records. A
 * view names its view model, and models and view models list the model IDs they reference.
 */
using System.Reflection;
using AdditionalClasses;

namespace MVVMDefinitions
{
    public enum eModelID
    {
        mdlATMSIntegration = 0,
        mdlNetwork = 1,
        mdlScenarioManager = 2
    }

    public enum eViewId
    {
        vATMSImport = 0,
        vATMSExport = 1,
        vATMSManage = 2,
        vScenarioManager = 3
    }

    public enum eViewModelID
    {
        vmATMSImport = 0,
        vmATMSExport = 1,
        vmATMSManage = 2,
        vmScenarioManager = 3
    }

    public struct TModelDef
    {
        public eModelID ModelID;
        public TypeInfo ModelClass;
        public bool IsSingleton;
        /// <summary>
        /// Because ModelIDs is a SetOf&lt;eModelID&gt;, one definition can reference several models
        /// at once.
        /// </summary>
        public SetOf<eModelID> ModelIDs;
    }

    public struct TViewModelDef
    {
        public eViewModelID ViewModelID;
        public TypeInfo ViewModelClass;
        public SetOf<eModelID> ModelIDs;
    }

    public struct TViewDef
    {
        public eViewId ViewID;
        public TypeInfo ViewClass;
        public eViewModelID ViewModelID;
        public string ViewName;
    }
}
