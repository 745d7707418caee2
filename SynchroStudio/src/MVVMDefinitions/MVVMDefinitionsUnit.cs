/*
 * Fills caller-supplied lists with the definitions that tie MVVM identifiers to concrete classes.
 * Each view names one view-model ID, each view model names the model IDs it uses, and each model
 * names its class, a singleton flag and a set of further model IDs. The three methods are
 * independent and only append. A second call adds duplicate entries, and a null list fails at the
 * first Add.
 */
namespace MVVMDefinitions {
    using System.Reflection;
    using Ispirer.AdditionalClasses;
    using Ispirer.MVVMInterface;
    using SynchroStudio;

    public class MVVMDefinitionsUnit
    {
        public static void CreateModelDefList(System.Collections.Generic.List<TModelDef> aModelClasses)
        {
            // A single TModelDef is constructed for the whole method, and after each Add its
            // fields are reassigned for the next entry.
            TModelDef lModelDef;
            AdditionalClasses.SetOf<eModelID> lModelIDs;
            lModelDef = new TModelDef();
            lModelDef.ModelID = eModelID.mdlATMSIntegration;
            lModelDef.ModelClass = typeof(modelATMSIntegration.TATMSIntegration).GetTypeInfo();
            lModelDef.IsSingleton = false;
            lModelIDs = new AdditionalClasses.SetOf<eModelID>();
            // The ATMS integration entry is the only model here whose ModelIDs set is not empty;
            // that set holds mdlNetwork.
            lModelIDs.Add(eModelID.mdlNetwork);
            lModelDef.ModelIDs = lModelIDs;
            aModelClasses.Add(lModelDef);
            lModelDef.ModelID = eModelID.mdlScenarioManager;
            lModelDef.ModelClass = typeof(modelScenarioManager.TScenarioManager).GetTypeInfo();
            lModelDef.IsSingleton = false;
            // A new empty set is assigned instead of reusing lModelIDs, which already holds
            // mdlNetwork.
            lModelDef.ModelIDs = new AdditionalClasses.SetOf<eModelID>();
            aModelClasses.Add(lModelDef);
            lModelDef.ModelID = eModelID.mdlNetwork;
            lModelDef.ModelClass = typeof(SynchroStudio.Models.TCNetworkModelFacade).GetTypeInfo();
            // The network facade is the only model marked as a singleton.
            lModelDef.IsSingleton = true;
            lModelDef.ModelIDs = new AdditionalClasses.SetOf<eModelID>();
            aModelClasses.Add(lModelDef);
        }

        public static void CreateViewModelDefList(System.Collections.Generic.List<TViewModelDef> aViewModelClasses)
        {
            TViewModelDef lViewModelDef;
            AdditionalClasses.SetOf<eModelID> lModelIDs;
            // As in CreateModelDefList, one definition object is reused, but each entry gets its
            // own newly built ModelIDs set.
            lViewModelDef = new TViewModelDef();
            lViewModelDef.ViewModelID = eViewModelID.vmATMSImport;
            lViewModelDef.ViewModelClass = typeof(viewModelATMSImport.TviewModelATMSImport).GetTypeInfo();
            lModelIDs = new AdditionalClasses.SetOf<eModelID>();
            // The ATMS import, export and manage view models all name mdlATMSIntegration, while
            // the scenario manager view model names only mdlScenarioManager.
            lModelIDs.Add(eModelID.mdlATMSIntegration);
            lViewModelDef.ModelIDs = lModelIDs;
            aViewModelClasses.Add(lViewModelDef);
            lViewModelDef.ViewModelID = eViewModelID.vmATMSExport;
            lViewModelDef.ViewModelClass = typeof(viewModelATMSExport.TviewModelATMSExport).GetTypeInfo();
            lModelIDs = new AdditionalClasses.SetOf<eModelID>();
            lModelIDs.Add(eModelID.mdlATMSIntegration);
            lViewModelDef.ModelIDs = lModelIDs;
            aViewModelClasses.Add(lViewModelDef);
            lViewModelDef.ViewModelID = eViewModelID.vmATMSManage;
            lViewModelDef.ViewModelClass = typeof(viewModelATMSManage.TviewModelATMSManage).GetTypeInfo();
            lModelIDs = new AdditionalClasses.SetOf<eModelID>();
            lModelIDs.Add(eModelID.mdlATMSIntegration);
            lViewModelDef.ModelIDs = lModelIDs;
            aViewModelClasses.Add(lViewModelDef);
            lViewModelDef.ViewModelID = eViewModelID.vmScenarioManager;
            lViewModelDef.ViewModelClass = typeof(viewModelScenarioManager.TviewModelScenarioManager).GetTypeInfo();
            lModelIDs = new AdditionalClasses.SetOf<eModelID>();
            lModelIDs.Add(eModelID.mdlScenarioManager);
            lViewModelDef.ModelIDs = lModelIDs;
            aViewModelClasses.Add(lViewModelDef);
        }

        public static void CreateViewDefList(System.Collections.Generic.List<TViewDef> aViewClasses)
        {
            TViewDef lViewDef;
            // Each view names one view-model ID, and all four IDs used here appear in
            // CreateViewModelDefList. A view therefore leads to a view model, and the view model
            // leads to its model IDs.
            lViewDef = new TViewDef();
            lViewDef.ViewID = eViewId.vATMSImport;
            lViewDef.ViewClass = typeof(viewATMSImport.TviewATMSImportForm).GetTypeInfo();
            lViewDef.ViewModelID = eViewModelID.vmATMSImport;
            // The import, export and manage views share the display name "ATMS Int.", so only
            // ViewID tells them apart.
            lViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(lViewDef);
            lViewDef.ViewID = eViewId.vATMSExport;
            lViewDef.ViewClass = typeof(viewATMSExport.TviewATMSExportForm).GetTypeInfo();
            lViewDef.ViewModelID = eViewModelID.vmATMSExport;
            lViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(lViewDef);
            lViewDef.ViewID = eViewId.vATMSManage;
            lViewDef.ViewClass = typeof(viewATMSManage.TviewATMSManageForm).GetTypeInfo();
            lViewDef.ViewModelID = eViewModelID.vmATMSManage;
            lViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(lViewDef);
            lViewDef.ViewID = eViewId.vScenarioManager;
            lViewDef.ViewClass = typeof(viewScenarioManager.TviewScenarioManagerForm).GetTypeInfo();
            lViewDef.ViewModelID = eViewModelID.vmScenarioManager;
            lViewDef.ViewName = "Scenario Manager";
            aViewClasses.Add(lViewDef);
        }
    }
}
