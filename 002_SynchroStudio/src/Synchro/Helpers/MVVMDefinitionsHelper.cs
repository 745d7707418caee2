using System.Collections.Generic;
using System.Reflection;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Ribbon;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Models;
using SynchroStudio.Synchro.Structs;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.Views;
using SynchroStudio.Synchro.Views.ATMS;
using SynchroStudio.Synchro.Views.Scenario;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;
using SynScenarioManagerMainFrm = SynchroStudio.Synchro.Views.Scenario.TviewScenarioManagerForm;

namespace SynchroStudio.Synchro.Helpers
{
    public class MVVMDefinitionsHelper
    {
        public static void CreateModelDefList(List<TModelDef> aModelClasses)
        {
            TModelDef ModelDef = default(TModelDef);

            ModelDef.ModelID = eModelID.synATMSIntegration;
            ModelDef.ModelClass = typeof(SynATMSIntegration).GetTypeInfo();
            ModelDef.IsSingleton = false;
            ModelDef.ModelIDs = new SetOf<eModelID>(eModelID.synNetModelFacade);
            aModelClasses.Add(ModelDef);

            ModelDef.ModelID = eModelID.scenarioManagerModel;
            ModelDef.ModelClass = typeof(ScenarioManagerModel).GetTypeInfo();
            ModelDef.IsSingleton = false;
            ModelDef.ModelIDs = new SetOf<eModelID>();
            aModelClasses.Add(ModelDef);

            ModelDef.ModelID = eModelID.synNetModelFacade;
            ModelDef.ModelClass = typeof(CoreNetworkModelFacade).GetTypeInfo();
            ModelDef.IsSingleton = true;
            ModelDef.ModelIDs = new SetOf<eModelID>();
            aModelClasses.Add(ModelDef);
        }

        public static void CreateViewModelDefList(List<TViewModelDef> aViewModelClasses)
        {
            TViewModelDef ViewModelDef = default(TViewModelDef);          

            ViewModelDef.ViewModelID = eViewModelID.synATMSImportViewModel;
            ViewModelDef.ViewModelClass = typeof(TviewModelATMSImport).GetTypeInfo();
            var ModelIDs1 = new SetOf<eModelID>(eModelID.synATMSIntegration);
            ViewModelDef.ModelIDs= ModelIDs1;
            aViewModelClasses.Add(ViewModelDef);

            ViewModelDef.ViewModelID = eViewModelID.synATMSExportViewModel;
            ViewModelDef.ViewModelClass = typeof(TviewModelATMSExport).GetTypeInfo();
            var ModelIDs2 = new SetOf<eModelID>(eModelID.synATMSIntegration);
            ViewModelDef.ModelIDs = ModelIDs2;
            aViewModelClasses.Add(ViewModelDef);

            ViewModelDef.ViewModelID = eViewModelID.synATMSManageViewModel;
            ViewModelDef.ViewModelClass = typeof(TviewModelATMSManage).GetTypeInfo();
            var ModelIDs = new SetOf<eModelID>(eModelID.synATMSIntegration);
            ViewModelDef.ModelIDs = ModelIDs;
            aViewModelClasses.Add(ViewModelDef);
            ViewModelDef.ViewModelID = eViewModelID.scenarioManagerViewModel;
            ViewModelDef.ViewModelClass = typeof(ScenarioManagerViewModel).GetTypeInfo();
            var ModelIDs3 = new SetOf<eModelID>(eModelID.scenarioManagerModel);
            ViewModelDef.ModelIDs = ModelIDs3;
            aViewModelClasses.Add(ViewModelDef);
        }

        public static void CreateViewDefList(List<TViewDef> aViewClasses)
        {
            TViewDef ViewDef = default(TViewDef);

            ViewDef.ViewID = eViewId.viewATMSImport;
            ViewDef.ViewClass = typeof(SynATMSImportFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.synATMSImportViewModel;         
            ViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(ViewDef);

            ViewDef.ViewID = eViewId.viewATMSExport;
            ViewDef.ViewClass = typeof(SynATMSExportFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.synATMSExportViewModel;
            ViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(ViewDef);

            ViewDef.ViewID = eViewId.viewATMSManage;
            ViewDef.ViewClass = typeof(SynATMSManageFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.synATMSManageViewModel;
            ViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(ViewDef);

            ViewDef.ViewID = eViewId.viewScenarioManagerMain;
            ViewDef.ViewClass = typeof(SynScenarioManagerMainFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.scenarioManagerViewModel;
            ViewDef.ViewName = "Scenario Manager";
            aViewClasses.Add(ViewDef);
        }

        public static void CloseATMSViews(string calledFrom, TMVVMController MVVMOverlayController = null)
        {
            MVVMOverlayController = TMVVMController.GetInstance();
            if (MVVMOverlayController != null)
            {
                // check if already open, and close
                if (MVVMOverlayController.IsFormOccupyingPosition(eViewPosition.vpOverlayRight))
                {
                    LayoutPanel mformToBeClosed = MVVMOverlayController.GetFormAtPosition(eViewPosition.vpOverlayRight);
                    if (calledFrom == "Node screen")
                    {
                        if (mformToBeClosed.Caption.ToString() == "viewATMSImport")
                        {
                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_ATMS_IMPORT_MESSAGE);
                            ((SynParentViewFormBase)mformToBeClosed).Close();
                        }
                    }
                    else
                    {
                        ((SynParentViewFormBase)mformToBeClosed).Close();
                    }
                }
            }
        }
    }
}
