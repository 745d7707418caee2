/*
 * Makes the name TviewModelScenarioManager usable across the project for this view model, which
 * wraps the current project's ScenarioManagerModel. Init has to run first, since it loads the
 * model that the other members read. Adding, copying, deleting and switching scenarios are passed
 * through to the model. Afterwards the view model raises PropertyChanged where the scenario count
 * or the active scenario may have changed, and calls the UpdateView callback from
 * SynViewModelBase. A rejected switch or delete does neither. Dispose undoes what Init set up and
 * frees the models the controller handed in.
 */
global using TviewModelScenarioManager = SynchroStudio.Synchro.ViewModels.ScenarioManagerViewModel;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// The scenario manager's view model (MVVMDefinitionsHelper's ScenarioManagerViewModel; the scenario manager
    /// window names it TviewModelScenarioManager). It shows the project's ScenarioManagerModel: the scenarios as a
    /// collection view of ScenarioModel rows, the active one, and passes the window's add, copy, delete and switch
    /// to the model, then tells the window to update.
    /// </summary>
    public class ScenarioManagerViewModel : SynViewModelBase, INotifyPropertyChanged, IDisposable
    {
        public ScenarioManagerModel modelScenarioManager { get; private set; }

        public ListCollectionView dsScenarios { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// False until Init has loaded a model, so bindings can read it safely before then.
        /// </summary>
        public bool IsMoreThanOneScenario => modelScenarioManager != null && modelScenarioManager.ProjectScenarios.Count > 1;

        public Guid ActiveScenarioID
        {
            get { return modelScenarioManager.ActiveScenarioID; }
            set
            {
                // The name is raised along with the id because it is derived from the active
                // scenario.
                if (modelScenarioManager.SetScenarioStatus(value))
                {
                    NotifyPropertyChanged(nameof(ActiveScenarioID));
                    NotifyPropertyChanged(nameof(ActiveScenarioName));
                    UpdateView();
                }
            }
        }

        public string ActiveScenarioName => modelScenarioManager.GetActiveScenarioName();

        public override void Init()
        {
            modelScenarioManager = SynchroDesktopSession.ProjectModel.CurrentProject.ScenarioManagerModel;
            // Synchronization is enabled on the collection with the model's lock before the view
            // is built over it, so WPF accepts changes made to the collection from other threads.
            BindingOperations.EnableCollectionSynchronization(modelScenarioManager.ProjectScenarios, modelScenarioManager.ProjectScenariosSyncLock);
            dsScenarios = new ListCollectionView(modelScenarioManager.ProjectScenarios);
            UpdateScenariosList();
        }

        public void UpdateScenariosList()
        {
            modelScenarioManager.UpdateScenariosList();
            NotifyPropertyChanged(nameof(IsMoreThanOneScenario));
        }

        public string GetNextScenarioNameSequence(string aScenarioName)
        {
            return modelScenarioManager.GetNextScenarioNameSequence(aScenarioName);
        }

        public Result<ScenarioModel> NewScenarioFrom(Guid aScenarioId, ScenarioMetadataModel aScenarioMetadata)
        {
            Result<ScenarioModel> result = modelScenarioManager.NewScenarioFrom(aScenarioId, aScenarioMetadata);
            NotifyPropertyChanged(nameof(IsMoreThanOneScenario));
            UpdateView();
            return result;
        }

        public Dictionary<Guid, NetworkMergeResult> CopyScenarioData(Guid aSrcScenarioID, List<Guid> aDestScenarioIDs, CopyScenarioDataOption copyOptions)
        {
            // Copying leaves the scenario count unchanged, so only the view is updated.
            Dictionary<Guid, NetworkMergeResult> results = modelScenarioManager.CopyScenarioData(aSrcScenarioID, aDestScenarioIDs, copyOptions);
            UpdateView();
            return results;
        }

        public bool DeleteScenario(Guid aScenarioID)
        {
            bool deleted = modelScenarioManager.DeleteScenario(aScenarioID);
            if (deleted)
            {
                NotifyPropertyChanged(nameof(IsMoreThanOneScenario));
                UpdateView();
            }
            return deleted;
        }

        public void NotifyPropertyChanged(string aPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aPropertyName));
        }

        public void Dispose()
        {
            // The check allows Dispose to run even when Init never did; FreeModels then disposes
            // and clears the models the controller gave.
            if (modelScenarioManager != null)
            {
                BindingOperations.DisableCollectionSynchronization(modelScenarioManager.ProjectScenarios);
            }
            dsScenarios = null;
            FreeModels();
        }
    }
}
