/*
 * Builds an editor view on request: a view ID picks a view definition, which names a form class
 * and a view-model definition, whose listed model IDs in turn name the model classes to create.
 * The three definition lists live in static fields of MVVMControllerModel, so they are shared by
 * every controller; each constructor rebuilds them and Dispose clears them. CreateFormView creates
 * the form, replaces any form at the same position in olViews, creates the view model and its
 * models through CreateModels, and only then binds and starts the view model. FFailedToLoadID
 * carries a model-load failure from CreateModels back to CreateFormView, so CreateModels must run
 * before that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Models;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.Helpers;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Views;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro
{
    public class TMVVMController : IDisposable
    {
  #region Instance variables
        /// <summary>
        /// Model IDs queued for a UI refresh; it is only read and changed here, and is also exposed
        /// through UIChangeSet.
        /// </summary>
        internal SetOf<eModelID> FUIChangeSet;
        internal Action FUpdateUICallback;
        /// <summary>
        /// Open forms; GetViewFormBaseByPosition returns the first entry at a given position, and
        /// CreateFormView keeps at most one new form per position by removing the old one first.
        /// </summary>
        public List<SynParentViewFormBase>? olViews;
        /// <summary>
        /// View model built by the latest CreateFormView call; the parameterless CreateModels adds
        /// its models to this instance.
        /// </summary>
        public SynViewModelBase? FViewModel;
        /// <summary>
        /// Definition of the latest view model; its ModelIDs set drives the parameterless
        /// CreateModels.
        /// </summary>
        public SynchroStudioCore.Synchro.Structs.TViewModelDef FViewModelDef;
        /// <summary>
        /// -1 when the latest model load succeeded, otherwise the numeric value of the model ID
        /// whose Init returned false.
        /// </summary>
        public int FFailedToLoadID;
        private bool disposedValue;
  #endregion

  #region Static methods
        static void InitViewModelDefList()
        {
            MVVMDefinitionsHelper.CreateViewModelDefList(MVVMControllerModel.listViewModelDefs);
        }

        static void InitModelDefList()
        {
            MVVMDefinitionsHelper.CreateModelDefList(MVVMControllerModel.listModelDefs);
        }
        static void InitViewDefList()
        {
            MVVMDefinitionsHelper.CreateViewDefList(MVVMControllerModel.listViewDefs);
        }

        /// <summary>
        /// Returns null when the type has neither a parameterless constructor nor one taking only a
        /// SynchroProjectModel, so callers that cast and use the result must expect that case.
        /// </summary>
        static object CreateInstance(TypeInfo aTypeInfo)
        {
            //Get the constructor that takes no parameters, and invoke it
            var constructor = aTypeInfo.GetConstructors().FirstOrDefault(x => x.GetParameters().Length == 0);
            // A parameterless constructor wins even when a project-model constructor also exists.
            if (constructor != null)
                return Activator.CreateInstance(aTypeInfo);

            //Get the constructor that takes 1 parameter of type SynchroProjectModel, and invoke it
            constructor = aTypeInfo.GetConstructors().FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(SynchroProjectModel));
            // The session's current project model is passed as the only argument.
            if (constructor != null)
                return Activator.CreateInstance(aTypeInfo, new object[] {SynchroDesktopSession.ProjectModel});

            return null;
        }

        static T CreateInstance<T>() where T : new()
        {
            return new T();
        }

        /// <summary>
        /// Calls a public static method named GetSingletonObject with no arguments; if the type has
        /// none, null is returned.
        /// </summary>
        static object GetSingletonObject(TypeInfo aTypeInfo)
        {
            object res = null;
            MethodInfo method = aTypeInfo.GetMethods().FirstOrDefault(x => x.Name == "GetSingletonObject" && x.IsStatic == true);
            if (method != null)
            {
                res = method.Invoke(null, null);
            }
            return res;
        }
  #endregion
  #region Instance methods
  //class TMVVMController
        public TMVVMController()
        {
            // The lists are replaced before being filled, so building a second controller discards
            // the definitions that earlier instances were using.
            MVVMControllerModel.listModelDefs = new List<SynchroStudioCore.Synchro.Structs.TModelDef>();
            MVVMControllerModel.listViewModelDefs = new List<SynchroStudioCore.Synchro.Structs.TViewModelDef>();
            MVVMControllerModel.listViewDefs = new List<SynchroStudioCore.Synchro.Structs.TViewDef>();
            InitModelDefList();
            InitViewModelDefList();
            InitViewDefList();
            olViews = new List<SynParentViewFormBase>();
        }

        /// <summary>
        /// If no definition matches, the result has a null ModelClass; when several match, the last
        /// one in the list wins because the loop does not stop.
        /// </summary>
        private TModelDef GetModelDefFromID(eModelID aMOdelID)
        {
                TModelDef res;
                res = new TModelDef();
                TModelDef aModelDef;
                aModelDef = new TModelDef();
                res.ModelClass = null;
                foreach (TModelDef aModelDef_loopVar in MVVMControllerModel.listModelDefs)
                {
                    aModelDef = aModelDef_loopVar;
                    if (aModelDef.ModelID == aMOdelID)
                    {
                        res = aModelDef;
                    }
                }
                return res;
        }

        private TViewModelDef GetViewModelDefFromID(eViewModelID aViewModelID)
        {
                TViewModelDef res;
                res = new TViewModelDef();
                TViewModelDef aModelDef;
                aModelDef = new TViewModelDef();
                res.ViewModelClass = null;
                foreach (TViewModelDef aModelDef_loopVar in MVVMControllerModel.listViewModelDefs)
                {
                    aModelDef = aModelDef_loopVar;
                    if (aModelDef.ViewModelID == aViewModelID)
                    {
                        res = aModelDef;
                    }
                }
                return res;
        }

        private TViewDef GetViewDefFromID(eViewId aViewID)
        {
                TViewDef res;
                res = new TViewDef();
                TViewDef aViewDef;
                aViewDef = new TViewDef();
                res.ViewClass = null;
                foreach (TViewDef aViewDef_loopVar in MVVMControllerModel.listViewDefs)
                {
                    aViewDef = aViewDef_loopVar;
                    if (aViewDef.ViewID == aViewID)
                    {
                        res = aViewDef;
                    }
                }
                return res;
        }

        /// <summary>
        /// Returns null when no form is at the position; several callers below use the result
        /// without a null check, so those need a form to be present.
        /// </summary>
        private SynParentViewFormBase? GetViewFormBaseByPosition(eViewPosition aViewPosition)
        {
                SynParentViewFormBase? res = null;
                foreach (SynParentViewFormBase olView in olViews)
                {
                    if (olView.GetPosition() == aViewPosition)
                    {
                        res = olView;
                        break;
                    }
                }
                return res;
        }

        /// <summary>
        /// Singleton models come from the type's static GetSingletonObject; other models are
        /// created new and each linked model in their ModelIDs set is created recursively and added
        /// to RequiredModels.
        /// </summary>
        private TModelBase? GetModelInstance(TModelDef aModelDef)
        {
                TModelBase aModel;
                TModelDef aLinkedModelDef;
                eModelID aLinkedModelID = 0;
                if ( aModelDef.IsSingleton )
                {
                    aModel = (TModelBase?)GetSingletonObject(aModelDef.ModelClass);
                    aModel.IsSingleton = true;
                }
                else
                {
                    aModel = (TModelBase?)CreateInstance(aModelDef.ModelClass);
                    aModel.IsSingleton = false;
                    // Walks every integer from 0 up to the highest eModelID value and tests
                    // membership; for example, with a highest value of 5 the IDs 0 to 5 are tested
                    // in order, which fixes the order of RequiredModels.
                    for(aLinkedModelID = (eModelID)Enum.GetValues(typeof(eModelID)).GetLowerBound(0); (int) aLinkedModelID <= (int)Enum.GetValues(typeof(eModelID)).Cast<eModelID>().Max(); aLinkedModelID = (eModelID) ((int) aLinkedModelID + 1 ))
                    {
                        if (aModelDef.ModelIDs.Contains(aLinkedModelID))
                        {
                            aLinkedModelDef = GetModelDefFromID(aLinkedModelID);
                            aModel.RequiredModels.Add(GetModelInstance(aLinkedModelDef));
                        }
                    }
                    
                }
                return aModel;
        }

        /// <summary>
        /// Logs a fixed error message, then raises the given message at terminate level through
        /// CommonExceptions.
        /// </summary>
        void ShowFriendlyMessageAndLog(string aMessage, string aObjectMethod)
        {

            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("ATMSIntegration", "Problems encountered while initializing the module.");
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, aMessage, aObjectMethod, TExceptionLevel.elTerminate, "Main");
            
        }
        public void AddToUpdateUIChanges(eModelID aModel)
        {
            FUIChangeSet.Include(aModel);
        }

        public void RemoveFromUpdateUIChanges(eModelID aModel)
        {
            FUIChangeSet.Exclude(aModel);
        }

        public bool IsFormOccupyingPosition(eViewPosition aViewPosition)
        {
                return GetViewFormBaseByPosition(aViewPosition) != null;
        }

        public LayoutPanel? GetFormAtPosition(eViewPosition aViewPosition)
        {
              return GetViewFormBaseByPosition(aViewPosition);
        }

        /// <summary>
        /// A form must occupy the position, or the call fails with a null reference.
        /// </summary>
        public bool FormIsControllingWidth(eViewPosition aViewPosition)
        {
                return GetViewFormBaseByPosition(aViewPosition).IsControllingWidth();
        }

        /// <summary>
        /// Disposes the form's view model when it is disposable, even if the form is not in
        /// olViews.
        /// </summary>
        public void RemoveForm(SynParentViewFormBase aFormBase)
        {
            IDisposable aDisposable = aFormBase.ViewModel as IDisposable;
            if (aDisposable != null)
            {
               aDisposable.Dispose();
            }
            if (olViews.IndexOf(aFormBase) > -1)
            {
                 olViews.Remove(aFormBase);
            }
        }
        #region IDisposable Support
        /// <summary>
        /// Clears the static definition lists as well, which affects every other controller that
        /// shares them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    olViews = null;
                    MVVMControllerModel.listModelDefs = null;
                    MVVMControllerModel.listViewModelDefs = null;
                    MVVMControllerModel.listViewDefs = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
         #endregion

        /// <summary>
        /// Each call runs the constructor once before the check, which rebuilds the shared
        /// definition lists even when an instance already exists.
        /// </summary>
        public static TMVVMController GetInstance()
        {

            new TMVVMController();
            if (MVVMControllerModel.MVVMController == null)
            {
                MVVMControllerModel.MVVMController = new TMVVMController();
            }
            return MVVMControllerModel.MVVMController;
        }

        public void SetUpdateUICallback(Action aCallback)
        {
            FUpdateUICallback = aCallback;
        }

        public void DoFormKeyDownAtPosition(eViewPosition aViewPosition, KeyEventArgs e)
        {
                GetViewFormBaseByPosition(aViewPosition).FormKeyDown(this, e);
        }

        public void CreateModels()
        {
            // Models are created in ascending ID order, and the first failure stops the loop;
            // models added before it stay on FViewModel.
            for(eModelID aModelID = (eModelID)Enum.GetValues(typeof(eModelID)).GetLowerBound(0); (int)aModelID <= (int)Enum.GetValues(typeof(eModelID)).Cast<eModelID>().Max(); aModelID = (eModelID)((int)aModelID + 1))
            {
                if (FViewModelDef.ModelIDs.Contains(aModelID))
                {
                    TModelBase aModel = GetModelInstance(GetModelDefFromID(aModelID));
                    // The ID is stored before Init so that FFailedToLoadID names this model if
                    // Init fails.
                    FFailedToLoadID = (int)aModelID;
                    if (!aModel.Init(true))
                    {
                        FFailedToLoadID = (int)aModelID;
                        return;
                    }
                    else
                    {
                        FFailedToLoadID = -1;
                        FViewModel.AddModel(aModel);
                    }
                }
            }
        }

        /// <summary>
        /// Same loading steps as the parameterless overload, but the view-model definition is found
        /// by matching the class's simple name, and models go to the given view model; if no
        /// definition matches, nothing is loaded and FFailedToLoadID is left unchanged.
        /// </summary>
        public void CreateModels(SynViewModelBase aViewModel)
        {
            TViewModelDef aModelDef;
            aModelDef = new TViewModelDef();
            bool modelFound = false;
            eModelID modelIds = 0;
            modelFound = false;
            foreach (TViewModelDef aModelDef_loopVar in MVVMControllerModel.listViewModelDefs)
            {
                aModelDef = aModelDef_loopVar;
                if (aModelDef.ViewModelClass.Name == aViewModel.GetType().Name)
                {
                    modelFound = true;
                    break;
                }
            }
            if (modelFound)
            {
                for(modelIds = (eModelID)Enum.GetValues(typeof(eModelID)).GetLowerBound(0); (int)modelIds <= (int)Enum.GetValues(typeof(eModelID)).Cast<eModelID>().Max(); modelIds = (eModelID)((int)modelIds + 1))
                {
                    if (aModelDef.ModelIDs.Contains(modelIds))
                    {
                        TModelBase aModel = GetModelInstance(GetModelDefFromID(modelIds));
                        FFailedToLoadID = (int)modelIds;
                        if (!aModel.Init(true))
                        {
                            FFailedToLoadID = (int)modelIds;
                            return;
                        }
                        else
                        {
                            FFailedToLoadID = -1;
                            aViewModel.AddModel(aModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null after a failure creating the form or view model (after raising an error) or
        /// after a model load failure; otherwise it returns the new form.
        /// </summary>
        public LayoutPanel? CreateFormView(eViewId aViewID, Panel? aParent, object aParam1, object aParam2)
        {
            // The wait cursor is reset in the finally block, so it is cleared on every return
            // path.
            Mouse.OverrideCursor = Cursors.Wait;
            LayoutPanel layoutPanel = null;
            FFailedToLoadID = -1;
            try
            {
                //Create the form
                SynParentViewFormBase aViewForm;
                TViewDef aViewDef = GetViewDefFromID(aViewID);
                try
                {
                    aViewForm = (SynParentViewFormBase)CreateInstance(aViewDef.ViewClass);
                }
                catch (Exception e)
                {
                    ShowFriendlyMessageAndLog(e.Message, "TMVVMController.CreateFormView (oView Create)");
                    return layoutPanel;
                }

                aViewForm.UpdateUICallback = this.FUpdateUICallback;
                //Check if an old form is in that location, remove it if it is

                SynParentViewFormBase? aFormToRemove = null;
                // Only the first form at the new form's position is replaced.
                foreach (SynParentViewFormBase aForm in olViews)
                {
                    if (aForm.GetPosition() == aViewForm.GetPosition())
                    {
                        aFormToRemove = aForm;
                        break;
                    }
                }
                try
                {
                    // Errors from closing the old form are ignored so that the new form can still
                    // take its place.
                    aFormToRemove?.Close();
                }
                catch (Exception)
                {
                    //Continue if error
                }

                if (aFormToRemove != null)
                {
                    olViews.Remove(aFormToRemove);
                }

                //Insert a new Form Description
                olViews.Add(aViewForm);

                //Create the View Model
                this.FViewModelDef = this.GetViewModelDefFromID(aViewDef.ViewModelID);
                // If any setup step throws, the new form is removed from olViews again before
                // returning.
                try
                {
                    this.FViewModel = (SynViewModelBase)CreateInstance(FViewModelDef.ViewModelClass);
                    this.FViewModel.SetUpdateViewCallback(new TUpdateView(aViewForm.NotifyEvent));
                    this.FViewModel.ViewParent = aParent;
                    this.FViewModel.ViewForm = aViewForm;
                    this.FViewModel.Param1 = aParam1;
                    this.FViewModel.Param2 = aParam2;
                }
                catch (Exception e)
                {
                    olViews.Remove(aViewForm);
                    ShowFriendlyMessageAndLog(e.Message, "MVVMController.CreateFormView (oViewModel Create/Setup)");
                    aViewForm = null;
                    return layoutPanel;
                }

                //Create the Models
                CreateModels();
                // On a model failure the form is dropped without raising an error here; the view
                // model is only bound and started when every model loaded.
                if (FFailedToLoadID != -1)
                {
                    olViews.Remove(aViewForm);
                    aViewForm = null;
                    return layoutPanel;
                }
                else { 
                //Initialize the Form with its View Model
                aViewForm.SetViewModel(this.FViewModel);

                //Start the View Model
                this.FViewModel.Init();
                }

                // The form is returned as the layout panel for the caller to host.
                layoutPanel = aViewForm;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            
            
            return layoutPanel;
        }

        public SetOf<eModelID> UIChangeSet
        {
            get { return FUIChangeSet; }
            set { FUIChangeSet = value; }
        }
        #endregion

    }
}
