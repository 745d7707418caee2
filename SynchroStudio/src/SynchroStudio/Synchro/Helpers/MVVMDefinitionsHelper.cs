/*
 * Supplies the definition tables the MVVM controller works from, and closes the right-docked view
 * on request. The three Create methods each append fixed entries to a list the caller passes in.
 * The entries chain together by ID: views name a view-model ID, view models name the model IDs
 * they use, and models name other model IDs. CloseATMSViews stands apart: it finds the panel
 * occupying the right-hand position and closes it, with a narrower rule when the call comes from
 * the node screen.
 */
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
        /// <summary>
        /// Appends three model definitions: ATMS integration (tied to mdlNetwork), scenario manager
        /// and network. Only the network model is marked as a singleton. Calling this twice appends
        /// duplicates, since nothing checks what the list already holds.
        /// </summary>
        public static void CreateModelDefList(List<TModelDef> aModelClasses)
        {
            // TModelDef is a value type (fields are set on a default value), so each Add stores
            // its own copy and the one local can be reused. Every field is set again before each
            // Add so nothing carries over from the previous entry.
            TModelDef ModelDef = default(TModelDef);

            ModelDef.ModelID = eModelID.mdlATMSIntegration;
            ModelDef.ModelClass = typeof(SynATMSIntegration).GetTypeInfo();
            ModelDef.IsSingleton = false;
            ModelDef.ModelIDs = new SetOf<eModelID>(eModelID.mdlNetwork);
            aModelClasses.Add(ModelDef);

            ModelDef.ModelID = eModelID.mdlScenarioManager;
            ModelDef.ModelClass = typeof(ScenarioManagerModel).GetTypeInfo();
            ModelDef.IsSingleton = false;
            ModelDef.ModelIDs = new SetOf<eModelID>();
            aModelClasses.Add(ModelDef);

            ModelDef.ModelID = eModelID.mdlNetwork;
            ModelDef.ModelClass = typeof(CoreNetworkModelFacade).GetTypeInfo();
            ModelDef.IsSingleton = true;
            ModelDef.ModelIDs = new SetOf<eModelID>();
            aModelClasses.Add(ModelDef);
        }

        /// <summary>
        /// Registers four view models: the three ATMS ones all use mdlATMSIntegration and the
        /// scenario manager view model uses mdlScenarioManager. These IDs refer to entries that
        /// CreateModelDefList adds.
        /// </summary>
        public static void CreateViewModelDefList(List<TViewModelDef> aViewModelClasses)
        {
            TViewModelDef ViewModelDef = default(TViewModelDef);          

            ViewModelDef.ViewModelID = eViewModelID.vmATMSImport;
            ViewModelDef.ViewModelClass = typeof(TviewModelATMSImport).GetTypeInfo();
            var ModelIDs1 = new SetOf<eModelID>(eModelID.mdlATMSIntegration);
            ViewModelDef.ModelIDs= ModelIDs1;
            aViewModelClasses.Add(ViewModelDef);

            ViewModelDef.ViewModelID = eViewModelID.vmATMSExport;
            ViewModelDef.ViewModelClass = typeof(TviewModelATMSExport).GetTypeInfo();
            var ModelIDs2 = new SetOf<eModelID>(eModelID.mdlATMSIntegration);
            ViewModelDef.ModelIDs = ModelIDs2;
            aViewModelClasses.Add(ViewModelDef);

            ViewModelDef.ViewModelID = eViewModelID.vmATMSManage;
            ViewModelDef.ViewModelClass = typeof(TviewModelATMSManage).GetTypeInfo();
            var ModelIDs = new SetOf<eModelID>(eModelID.mdlATMSIntegration);
            ViewModelDef.ModelIDs = ModelIDs;
            aViewModelClasses.Add(ViewModelDef);
            ViewModelDef.ViewModelID = eViewModelID.vmScenarioManager;
            ViewModelDef.ViewModelClass = typeof(ScenarioManagerViewModel).GetTypeInfo();
            var ModelIDs3 = new SetOf<eModelID>(eModelID.mdlScenarioManager);
            ViewModelDef.ModelIDs = ModelIDs3;
            aViewModelClasses.Add(ViewModelDef);
        }

        /// <summary>
        /// Registers four views, each naming the view-model ID it binds to. The three ATMS views
        /// share the caption text "ATMS Int." and differ only in class, view ID and view model.
        /// </summary>
        public static void CreateViewDefList(List<TViewDef> aViewClasses)
        {
            TViewDef ViewDef = default(TViewDef);

            ViewDef.ViewID = eViewId.vATMSImport;
            ViewDef.ViewClass = typeof(SynATMSImportFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.vmATMSImport;         
            ViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(ViewDef);

            ViewDef.ViewID = eViewId.vATMSExport;
            ViewDef.ViewClass = typeof(SynATMSExportFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.vmATMSExport;
            ViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(ViewDef);

            ViewDef.ViewID = eViewId.vATMSManage;
            ViewDef.ViewClass = typeof(SynATMSManageFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.vmATMSManage;
            ViewDef.ViewName = "ATMS Int.";
            aViewClasses.Add(ViewDef);

            ViewDef.ViewID = eViewId.vScenarioManager;
            ViewDef.ViewClass = typeof(SynScenarioManagerMainFrm).GetTypeInfo();
            ViewDef.ViewModelID = eViewModelID.vmScenarioManager;
            ViewDef.ViewName = "Scenario Manager";
            aViewClasses.Add(ViewDef);
        }

        /// <summary>
        /// The controller used is the one returned by TMVVMController.GetInstance(), which replaces
        /// whatever argument was passed; with no instance nothing happens.
        /// </summary>
        public static void CloseATMSViews(string calledFrom, TMVVMController MVVMOverlayController = null)
        {
            MVVMOverlayController = TMVVMController.GetInstance();
            if (MVVMOverlayController != null)
            {
                // check if already open, and close
                if (MVVMOverlayController.IsFormOccupyingPosition(eViewPosition.vpRight))
                {
                    // Closing needs this panel to be a SynParentViewFormBase; the casts below
                    // throw InvalidCastException otherwise.
                    LayoutPanel mformToBeClosed = MVVMOverlayController.GetFormAtPosition(eViewPosition.vpRight);
                    // From the node screen, only an ATMS import panel is closed, and a
                    // timings-locked message is logged first. From any other caller, the
                    // right-hand panel is closed whatever it is. Both string comparisons are exact
                    // and case-sensitive.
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
