using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SynchroStudioCore.Models
{
    /// <summary>
    /// The Scenario Manager model. Used to communicate data to and from the UI
    /// This class contains the list of scenarios and their metadata, in ScenarioModel objects
    /// It also contains functions called from the scenario manager dialogue to update and interact with the project Scenario model
    /// </summary>
    public class ScenarioManagerModel
    {
        /// <summary>
        /// This is a read-only view over _projectScenarios, so adds, removes and clears made here
        /// raise change notifications to anyone observing this collection.
        /// </summary>
        public ReadOnlyObservableCollection<ScenarioModel> ProjectScenarios { get; }
        public TCProject ParentProject { get; }

        /// <summary>
        /// Both directions go straight to the project; no active ID is cached in this class.
        /// </summary>
        public Guid ActiveScenarioID
        {
            get
            {
                return ParentProject.ActiveNetwork.NetworkID;
            }
            set
            {
                ParentProject.SetActiveNetwork(value);
            }
        }

        private ObservableCollection<ScenarioModel> _projectScenarios = new ObservableCollection<ScenarioModel>();
        /// <summary>
        /// Every add, remove and clear of _projectScenarios in this class happens while holding
        /// this object, so callers can lock on it to see the list in a consistent state.
        /// </summary>
        public object ProjectScenariosSyncLock { get; } = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentProject"></param>
        public ScenarioManagerModel(TCProject parentProject)
        {
            ParentProject = parentProject;
            ProjectScenarios = new ReadOnlyObservableCollection<ScenarioModel>(_projectScenarios);
        }

        /// <summary>
        /// Updates the project scenarios list due to scenario changes in the network scenarios
        /// </summary>
        public void UpdateScenariosList()
        {
            lock (ProjectScenariosSyncLock)
            {
                // The list is rebuilt from scratch, so ScenarioModel objects handed out earlier
                // are no longer in it. AddScenarioToList takes the same lock again, which C# lock
                // allows on the same thread.
                _projectScenarios.Clear();

                foreach(TCNetwork scenarioNetwork in ParentProject.NetworkScenarios)
                {
                    AddScenarioToList(scenarioNetwork);
                }
            }
        }

        /// <summary>
        /// Updates the metadata for the scenario that was active and for the scenario that is now active.
        /// Should be called when the active scenario changes
        /// </summary>
        /// <param name="oldActiveScenario"></param>
        /// <param name="newActiveScenario"></param>
        internal void OnActiveScenarioChanged(Guid oldActiveScenario, Guid newActiveScenario)
        {
            // The old scenario is cleared before the new one is set, so passing the same ID twice
            // leaves that scenario active. An ID that is not in the list is skipped without error.
            var activeScenarioMetadata = _projectScenarios.FirstOrDefault(x => x.ScenarioId == oldActiveScenario)?.ScenarioMetadata;
            if(activeScenarioMetadata != null)
            {
                // This metadata is no longer active
                activeScenarioMetadata.IsActive = false;
            }


            var newActiveScenarioMetadata = _projectScenarios.FirstOrDefault(x => x.ScenarioId == newActiveScenario)?.ScenarioMetadata;
            if (newActiveScenarioMetadata != null)
            {
                newActiveScenarioMetadata.IsActive = true;
            }
        }

        /// <summary>
        /// Updates the information of a project scenario with new data
        /// </summary>
        /// <param name="updatedModel"></param>
        /// <returns></returns>
        public bool UpdateScenarioInfo(ScenarioModel updatedModel)
        {
            bool success = false;
            try
            {
                DateTime d;

                // Every header field below is changed inside this one transaction.
                ParentProject.BeginTrans(true);

                // Changing network menu header
                TSNetwork network = (TSNetwork)ParentProject.GetNetworkById(updatedModel.ScenarioId);
                network.ChangingScenarioHeader();

                var networkScenario = ParentProject.GetNetworkById(updatedModel.ScenarioId).networkScenario;

                networkScenario.ScenarioName = updatedModel.ScenarioMetadata.Name;
                networkScenario.FileDesc = updatedModel.ScenarioMetadata.Description;
                networkScenario.altern = updatedModel.ScenarioMetadata.Alternative;
                networkScenario.dataTiming = updatedModel.ScenarioMetadata.TimingPlan;
                d = updatedModel.ScenarioMetadata.DataDateTime;
                networkScenario.DataDate = d.Date;
                // ToOADate gives days since the OLE Automation epoch, with the time of day as a
                // fraction. Truncating keeps only the day count, so 45000.75 becomes 45000.
                networkScenario.dataDateDisp = (int)Math.Truncate(d.ToOADate());
                // AddScenarioToList reads this back as a number of minutes added to DataDate, so
                // DataDate and dataTime together must describe the same moment.
                networkScenario.dataTime = GrapHelpUnitUnit.MinutesOfDay(d);
                networkScenario.dataTimeDisp = networkScenario.dataTime;
                networkScenario.analyst = updatedModel.ScenarioMetadata.Analyst;
                // Only scenario metadata changed, so EndTrans is asked not to recalculate and not
                // to update.
                ParentProject.EndTrans(new SetOf<EFlagsEnum>() { EFlagsEnum.efNoRecalc, EFlagsEnum.efNoUpdate });

                network.mNetworkIsChanged = true;

                lock(ProjectScenariosSyncLock)
                {
                    var scenarioModelToUpdate = _projectScenarios.FirstOrDefault(x => x.ScenarioId == updatedModel.ScenarioId);
                    if (scenarioModelToUpdate != null)
                    {
                        // The new values are copied into the existing list object rather than
                        // replacing it, so views bound to that model see the change. If the ID is
                        // not in the list, the network header has still been changed but the
                        // method returns false.
                        updatedModel.ScenarioMetadata.CopyTo(scenarioModelToUpdate.ScenarioMetadata);


                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                throw ex;
            }

            return success;
        }

        /// <summary>
        /// Creates a new scenario from an existing one and returns the new scenario model 
        /// The new scenario is not the active scenario in the project - change this with SetActiveNetwork() after calling this function
        /// </summary>
        /// <param name="aNetworkId"></param>
        /// <param name="newScenarioMetadata"></param>
        /// <returns></returns>
        public Result<ScenarioModel> NewScenarioFrom(Guid aNetworkId, ScenarioMetadataModel newScenarioMetadata)
        {
            try
            {
                TCNetwork sourceNetwork = ParentProject.GetNetworkById(aNetworkId);

                // To create the calcs, a Commit must be performed, so create a transaction
                ((TSProject)ParentProject).BeginTrans(true);

                // The copy is made inside the transaction opened above, so EndTrans commits the
                // new network together with its calculations.
                TCNetwork newNetwork = ParentProject.AddNewNetwork();
                newNetwork.Assign(sourceNetwork, ParentProject);
                // The new ID is set after Assign so that nothing copied from the source can
                // overwrite it. The undo record and the ini section copy below both use this new
                // ID.
                newNetwork.NetworkID = Guid.NewGuid();

                // Copies the timing plans of the scenario. Synchro has it's own circumstance that creates new timing plans for a new scenario. We need to emulate that
                ((TSNetwork)newNetwork).CopyScenarioTIA(sourceNetwork);

                var networkScenario = newNetwork.networkScenario;

                networkScenario.ScenarioName = newScenarioMetadata.Name;
                networkScenario.FileDesc = newScenarioMetadata.Description;
                networkScenario.DataDate = newScenarioMetadata.DataDateTime.Date;
                networkScenario.dataDateDisp = (int)Math.Truncate(newScenarioMetadata.DataDateTime.ToOADate());
                networkScenario.dataTime = GrapHelpUnitUnit.MinutesOfDay(newScenarioMetadata.DataDateTime);
                networkScenario.dataTimeDisp = networkScenario.dataTime;
                networkScenario.altern = newScenarioMetadata.Alternative;
                networkScenario.dataTiming = newScenarioMetadata.TimingPlan;
                networkScenario.analyst = newScenarioMetadata.Analyst;

                // DeleteScenario leaves temporary copies out when deciding whether a scenario is
                // the last one.
                networkScenario.TemporaryCopyOfScenario = newScenarioMetadata.TemporaryCopyOfScenario;

                ((TSProject)ParentProject).UndoManager.ChangingNetwork(newNetwork.NetworkID, EUndoType.utAdding);

                // Commit transaction by EndTrans (no changes to actual project file)
                ((TSProject)ParentProject).EndTrans(default(SetOf<EFlagsEnum>));

                // This project has now been modified
                ((TSProject)ParentProject).UnsavedChanges = true;

                // Ini sections are copied after the transaction has ended, and they are keyed by
                // the new network ID.
                CopyNetIniFileSections(aNetworkId, newNetwork.NetworkID);
                

                // The new scenario is added to the list last. Failures are thrown rather than
                // returned as a failed Result.
                return Result.Ok(AddScenarioToList(newNetwork));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes a project scenario if it's not the active scenario and there is more than one scenario (excluding temp copies of scenario)
        /// </summary>
        /// <param name="aScenarioID"></param>
        /// <returns></returns>
        public bool DeleteScenario(Guid aScenarioID)
        {
            bool success = false;

            try
            {
                // Get the indicated network
                TCNetwork toDeleteNetwork = ParentProject.GetNetworkById(aScenarioID);

                // Ensure we're not trying to delete the active scenario, or the only scenario (and no copies of the scenario!)
                if ((toDeleteNetwork == ParentProject.ActiveNetwork) ||
                    (ParentProject.NetworkScenarios.Where(x => !x.networkScenario.TemporaryCopyOfScenario.HasValue).Count() == 1 && !toDeleteNetwork.networkScenario.TemporaryCopyOfScenario.HasValue))
                {
                    // Deletion is refused for the active scenario, and for the last scenario that
                    // is not a temporary copy. A temporary copy can be deleted whenever it is not
                    // active.
                    return false;
                }

                TSProject parentProject = (TSProject)ParentProject;

                // This will operate similar to DeleteNetworkTIM -- perform a deleting operation. 
                ((TSProject)ParentProject).BeginTrans(true);

                // The undo record is taken before the network is removed, while the ID still
                // resolves.
                parentProject.UndoManager.ChangingNetwork(aScenarioID, EUndoType.utDeleting);

                ParentProject.DeleteInactiveNetwork(toDeleteNetwork);

                ((TSProject)ParentProject).EndTrans(default(SetOf<EFlagsEnum>));

                parentProject.UnsavedChanges = true;

                // Ini sections are cleared only after the project change, so a refused delete
                // never touches them.
                DeleteNetIniFileSections(aScenarioID);

                // If the ID is missing from the list, the network has still been deleted but the
                // method returns false.
                lock (ProjectScenariosSyncLock)
                {
                    var scenarioToRemove = _projectScenarios.FirstOrDefault(x => x.ScenarioId == aScenarioID);
                    if (scenarioToRemove != null)
                    {
                        _projectScenarios.Remove(scenarioToRemove);
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return success;
        }

        /// <summary>
        /// Applies scenario copy options to the destination scenarios from a source scenario
        /// </summary>
        /// <param name="aSrcScenarioID"></param>
        /// <param name="aDestScenarioIDs"></param>
        /// <param name="copyOptions"></param>
        /// <returns>Returns a dictionary with scenario ID keys and merge result values</returns>
        public Dictionary<Guid, NetworkMergeResult> CopyScenarioData(Guid aSrcScenarioID, List<Guid> aDestScenarioIDs, CopyScenarioDataOption copyOptions)
        {
            Dictionary<Guid, NetworkMergeResult> mergeResultsDictionary = new Dictionary<Guid, NetworkMergeResult>();

            try
            {
                TSProject parentProject = (TSProject)ParentProject;
                
                // The source network is looked up once and merged into each destination in the
                // order given, all inside a single transaction.
                TSNetwork fromNetwork = (TSNetwork)parentProject.GetNetworkById(aSrcScenarioID);
                parentProject.BeginTrans(true);

                foreach (Guid scenarioID in aDestScenarioIDs)
                {
                    TSNetwork toNetwork = (TSNetwork)parentProject.GetNetworkById(scenarioID);
                    SetOf<sMergeOptionsEnum> mergeOptions = default(SetOf<sMergeOptionsEnum>);

                    mergeOptions += sMergeOptionsEnum.moScenarioManager;
                    if (copyOptions.HasFlag(CopyScenarioDataOption.Geometry))
                        mergeOptions += sMergeOptionsEnum.moLane;
                    if (copyOptions.HasFlag(CopyScenarioDataOption.Timings))
                        mergeOptions += sMergeOptionsEnum.moTiming;
                    if (copyOptions.HasFlag(CopyScenarioDataOption.Volumes))
                        mergeOptions += sMergeOptionsEnum.moVolume;

                    if (mergeOptions != default(SetOf<sMergeOptionsEnum>))
                    {
                        // Dictionary.Add throws if the same destination ID appears twice in
                        // aDestScenarioIDs.
                        mergeResultsDictionary.Add(toNetwork.NetworkID, toNetwork.MergeNet(fromNetwork, mergeOptions, 0, 0));
                    }

                    // This is performed after the merge because it also sets calcsToDo
                    if (copyOptions.HasFlag(CopyScenarioDataOption.NetSettings))
                    {
                        parentProject.SaveForUndo(toNetwork);
                        toNetwork.AddToNetworkCurChanges(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        CopyScenarioNetworkSettings(fromNetwork, toNetwork);
                    }
                }
                
                if(aDestScenarioIDs.Contains(ActiveScenarioID))
                {
                    // This copy has changed network calcs - do not need to do recalcs though, the EndTrans call handles that
                    parentProject.EndTrans(default(SetOf<EFlagsEnum>));
                }
                else
                {
                    // This copy did not change calcs - still call EndTrans to finalize the copy, but do not request a calculation - not needed
                    parentProject.EndTrans(new SetOf<EFlagsEnum>() { EFlagsEnum.efNoUpdate });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return mergeResultsDictionary;
        }

        /// <summary>
        /// Performs a validation of the scenario copy operations and returns any messasges at the scenario level
        /// </summary>
        /// <param name="aSrcScenarioID"></param>
        /// <param name="aDestScenarioIDs"></param>
        /// <param name="copyOptions"></param>
        /// <returns>List of NetworkMergeMessageModel</returns>
        public List<NetworkMergeMessageModel> GetCopyScenarioDataValidationMessages(Guid aSrcScenarioID, List<Guid> aDestScenarioIDs, CopyScenarioDataOption copyOptions)
        {
            // The option mapping here must stay the same as in CopyScenarioData so that validation
            // describes the copy that would run. No transaction is opened here.
            List<NetworkMergeMessageModel> mergeMessages = new List<NetworkMergeMessageModel>();
            try
            {
                TSProject parentProject = (TSProject)ParentProject;

                TSNetwork fromNetwork = (TSNetwork)parentProject.GetNetworkById(aSrcScenarioID);

                foreach (Guid scenarioID in aDestScenarioIDs)
                {
                    TSNetwork toNetwork = (TSNetwork)parentProject.GetNetworkById(scenarioID);
                    SetOf<sMergeOptionsEnum> mergeOptions = default(SetOf<sMergeOptionsEnum>);

                    mergeOptions += sMergeOptionsEnum.moScenarioManager;
                    if (copyOptions.HasFlag(CopyScenarioDataOption.Geometry))
                        mergeOptions += sMergeOptionsEnum.moLane;
                    if (copyOptions.HasFlag(CopyScenarioDataOption.Timings))
                        mergeOptions += sMergeOptionsEnum.moTiming;
                    if (copyOptions.HasFlag(CopyScenarioDataOption.Volumes))
                        mergeOptions += sMergeOptionsEnum.moVolume;

                    if (mergeOptions != default(SetOf<sMergeOptionsEnum>))
                    {
                        mergeMessages.AddRange(toNetwork.GetMergeValidationMessages(fromNetwork, mergeOptions, 0, 0));
                    }
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return mergeMessages;
        }

        /// <summary>
        /// Scenarios share some settings - copies these obscure settings from source network to destination network 
        /// </summary>
        internal static void CopyScenarioNetworkSettings(TCNetwork source, TCNetwork dest)
        {
            // These are assigned field by field, so a new network-wide setting is only carried
            // between scenarios once it is added to this list.
            dest.crNode = source.crNode;
            dest.crNodeU = source.crNodeU;
            dest.htNames = source.htNames;
            dest.bShowNames = source.bShowNames;
            dest.widLink = source.widLink;
            dest.mInrtersectionRadius = source.mInrtersectionRadius;
            dest.radIntU = source.radIntU;
            dest.mTimeSpaceHorzScale = source.mTimeSpaceHorzScale;
            dest.mTimeSpaceVertScale = source.mTimeSpaceVertScale;
            dest.TSPercent = source.TSPercent;
            dest.crTSFlow = source.crTSFlow;
            dest.mFeetPer4Points = source.mFeetPer4Points;
            dest.mNetworkScreenPoint = source.mNetworkScreenPoint;
            dest.mIsMetric = source.mIsMetric;
            dest.TSShowOptions = source.TSShowOptions;
            dest.coBefore10 = source.coBefore10;
            dest.coDuration10 = source.coDuration10;
            dest.defNoRTOR = source.defNoRTOR;
            dest.mDefaultMainStreetOrientation = source.mDefaultMainStreetOrientation;
            dest.mTemplateMovementPhaseIds = source.mTemplateMovementPhaseIds;
            dest.htDiagNames = source.htDiagNames;
            dest.lenArrows = source.lenArrows;
            dest.mMapLinkInfoType = source.mMapLinkInfoType;
            dest.mMapNodeInfoType = source.mMapNodeInfoType;
            dest.mMapDiagramType = source.mMapDiagramType;
            dest.printerMem = source.printerMem;
            dest.DefWidth = source.DefWidth;
            dest.crNames = source.crNames;
            dest.crLink = source.crLink;
            dest.crDiag = source.crDiag;
            dest.refCycle = source.refCycle;
            dest.mCAVProportion = source.mCAVProportion;
            dest.mVehLength = source.mVehLength;
            dest.defInhibit = source.defInhibit;
            dest.defYield = source.defYield;
            dest.defLostTimeAdjust = source.defLostTimeAdjust;
            dest.defCross = source.defCross;
            dest.defTaper = source.defTaper;
            dest.mDefEnterBlockedIntersection = source.mDefEnterBlockedIntersection;
            dest.mHeavyVehLenCoeffAdd = source.mHeavyVehLenCoeffAdd;
            dest.mHeavyVehEquivalencyFactorDiff = source.mHeavyVehEquivalencyFactorDiff;

            dest.mCriticalGapDiff = source.mCriticalGapDiff;
            dest.mFollowUpTimeDiff = source.mFollowUpTimeDiff;
            dest.mFollowUpTimeDiff_shared = source.mFollowUpTimeDiff_shared;
            dest.mStopThresholdSpeedDiff = source.mStopThresholdSpeedDiff;
            dest.mCriticalMergeGapDiff = source.mCriticalMergeGapDiff;
            dest.FTimeTrackerDisabled = source.FTimeTrackerDisabled;

            dest.mEmissionsImperialCO = source.mEmissionsImperialCO;
            dest.mEmissionsImperialNOX = source.mEmissionsImperialNOX;
            dest.mEmissionsImperialVOC = source.mEmissionsImperialVOC;
            dest.mEmissionsMetricCO = source.mEmissionsMetricCO;
            dest.mEmissionsMetricNOX = source.mEmissionsMetricNOX;
            dest.mEmissionsMetricVOC = source.mEmissionsMetricVOC;

            dest.DefaultPhaseWeightDelay = source.DefaultPhaseWeightDelay;
            
            dest.bDefaultCBD = source.bDefaultCBD;
            dest.bDefaultAdjParking = source.bDefaultAdjParking;
            dest.bDistReport = source.bDistReport;
            dest.bImpacted = source.bImpacted;
            dest.bScenarioInclude = source.bScenarioInclude;

            // We don't want to change scenario-specific metadata, so export to a header and re-assign the metadata
            NetworkScenarioHeader nsHeader = dest.networkScenario.ExportScenarioHeader();
            dest.networkScenario.Assign(source.networkScenario);
            // This must come after Assign; reversed, Assign would replace the destination's name,
            // date and analyst with the source's.
            dest.networkScenario.AssignScenarioHeader(nsHeader);
        }

        /// <summary>
        /// Returns the current scenario name
        /// </summary>
        /// <returns></returns>
        public string GetActiveScenarioName()
        {
            // Returns an empty string when the active network has no entry in the list, for
            // example before UpdateScenariosList has run.
            return ProjectScenarios.FirstOrDefault(x => x.ScenarioId == ParentProject.ActiveNetwork.NetworkID)?.ScenarioMetadata?.Name ?? string.Empty;
        }

        /// <summary>
        /// Returns a flag indicating if the network is active scenario or not
        /// </summary>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public bool GetScenarioStatus(Guid scenarioId)
        {
            return (scenarioId == ParentProject.ActiveNetwork.NetworkID ? true : false);
        }

        /// <summary>
        /// Changes the active scenario passed by ID as the flag
        /// </summary>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public bool SetScenarioStatus(Guid scenarioId)
        {
            bool success = false;

            // Does nothing and returns false when the ID is already active. Any other ID is passed
            // to SetActiveNetwork as it is.
            if (scenarioId != ParentProject.ActiveNetwork.NetworkID)
            {
                ParentProject.SetActiveNetwork(scenarioId);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Splits a trailing number off the provided scenario name and returns the base name followed by
        /// one more than the highest number found among the scenarios that share that base name.
        /// </summary>
        /// <param name="aScenarioName"></param>
        /// <returns></returns>
        public string GetNextScenarioNameSequence(string aScenarioName)
        {
            string result = string.Empty;
            TNetworkScenario checkScenario;
            int seqValue;
            int currentSeqValue;
            string baseName;
            int i;
            string testString;

            // Seek back in the scenario name to find a space. Once we find a space, there are two possibilities - there's a number on the end, or not
            // - If there's a number at the end - base name = what precedes that space
            // - If there's not a number at the end, base name = the whole scenario name
            baseName = aScenarioName;
            // Only the last space in the name is examined. "Base 3" gives the base "Base", "A 2 3"
            // gives "A 2", and "Main St" stays whole. A null name throws at Length.
            i = aScenarioName.Length;
            while (i >= 1)
            {
                if (aScenarioName[i - 1] == ' ')
                {
                    if(!int.TryParse(aScenarioName.SafeSubstring(i + 1 - 1, aScenarioName.Length - i + 1).Trim(), out seqValue))
                    {
                        // No valid sequence number at the end of this name, it's not broken up as a name plus sequence number
                        break;
                    }
                    else
                    {
                        // Break scenario name up into the name component, and the sequence number
                        baseName = aScenarioName.SafeSubstring(0, i - 1);
                        break;
                    }
                }
                i--;
            }

            // Seek through the names of all the scenarios. Any scenarios that match the base pattern breaks out the seq number and compares.
            // We're looking for the maximum value, then we'll add one to it.
            // If we never find a value that matches the pattern, the result becomes the base pattern with a value of 1 
            // result will look like: "<base_name> <value + 1>"
            seqValue = 0;
            // All scenarios are scanned, temporary copies included, and the base match ignores
            // case. With "Base 3" and "base 12" present the result is "Base 13"; with no numbered
            // match it is "Base 1".
            foreach (TCNetwork scenarioNetwork in ParentProject.NetworkScenarios)
            {
                checkScenario = scenarioNetwork.networkScenario;
                if (checkScenario.ScenarioName.SafeSubstring(0, baseName.Length).ToUpper() == baseName.ToUpper())
                {
                    // Matches the base - check the suffix for numbers
                    testString = checkScenario.ScenarioName.SafeSubstring(baseName.Length + 2 - 1, checkScenario.ScenarioName.Length).Trim();
                    // Suffixes longer than seven characters are ignored. Negative suffixes parse,
                    // but they never lower the maximum below zero.
                    if (testString.Length <= 7 && testString.Length > 0 && int.TryParse(testString, out currentSeqValue))
                    {
                        seqValue = Math.Max(currentSeqValue, seqValue);
                    }
                }
            }

            result = baseName + " " + Convert.ToString(seqValue + 1);

            return result;
        }

        /// <summary>
        /// Copies the map setting and sim parameters values supporting scenarios from one scenario to another. If any settings exist for the source scenario, 
        /// they will be copied as-is to the destination scenario - otherwise the base settings are copied
        /// </summary>
        /// <param name="aSrcScenarioID"></param>
        /// <param name="aDestScenarioID"></param>
        public void CopyNetIniFileSections(Guid aSrcScenarioID, Guid aDestScenarioID)
        {
            try
            {
                // Map settings and simulation parameters for both scenarios are read from and
                // written to this one settings object.
                ISimSettings stxFile = ParentProject.CreateNetIniFileObject();

                CopyMapSettings(stxFile, aSrcScenarioID, aDestScenarioID);
                CopySimParameters(stxFile, aSrcScenarioID, aDestScenarioID);

                stxFile.Dispose();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(ParentProject.ProjectModel, ex.Message, "ScenatioManager.CopyNetIniFileSections", TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// Deletes the map setting and sim parameters values supporting scenarios for a particular scenario. If a section doesn't exist
        /// in the config file, it is not deleted
        /// </summary>
        /// <param name="aScenarioID"></param>
        public void DeleteNetIniFileSections(Guid aScenarioID)
        {
            try
            {
                ISimSettings stxFile = ParentProject.CreateNetIniFileObject();

                DeleteMapSettings(stxFile, aScenarioID);
                DeleteSimParameters(stxFile, aScenarioID);

                stxFile.Dispose();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(ParentProject.ProjectModel, ex.Message, "ScenatioManager.DeleteNetIniFileSections", TExceptionLevel.elCritical, "Main");
            }
        }

        public void CopyMapSettings(ISimSettings aStxFile, Guid aSrcScenarioID, Guid aDestScenarioID)
        {

            // A per-scenario section name is the base name, a hyphen and the ID in "B" format,
            // which is braced and 38 characters long.
            CopyScenarioOrDefaultIniSection(aStxFile, "STMap60-" + aSrcScenarioID.ToString("B"), "STMap60-" + aDestScenarioID.ToString("B"), "STMap60");
        }

        public void CopyScenarioOrDefaultIniSection(ISimSettings aStxFile, string sourceSection, string destSection, string defaultSection)
        {
            // Falls back to the base section when the scenario has no section of its own. If
            // neither exists, nothing is written.
            if(aStxFile.SectionExists(sourceSection))
            {
                CopyNetIniFileSection(aStxFile, sourceSection, destSection);
            }
            else
            {
                CopyNetIniFileSection(aStxFile, defaultSection, destSection);
            }
        }

        public void DeleteMapSettings(ISimSettings aStxFile, Guid aScenarioID)
        {
            DeleteNetIniFileSection(aStxFile, "STMap60-" + aScenarioID.ToString("B"));
        }

        public void CopySimParameters(ISimSettings aStxFile, Guid aSrcScenarioID, Guid aDestScenarioID)
        {
            int intervalCount;
            int i;
            string iniSection = string.Empty;

            iniSection = "Intervals7_" + aSrcScenarioID.ToString("B");

            // Interval sections are copied only when the source has its own interval count
            // section. Otherwise the destination gets no interval sections.
            if(aStxFile.SectionExists(iniSection))
            {
                // Intervals are in a scenario section
                // Copy the scenario record of the number of intervals
                CopyScenarioOrDefaultIniSection(aStxFile, iniSection, "Intervals7_" + aDestScenarioID.ToString("B"), "Intervals7_");

                // A missing Number reads as 2. A count of zero or less copies no interval
                // sections.
                intervalCount = aStxFile.ReadInteger(iniSection, "Number", 2);

                for (i = 0; i <= intervalCount - 1; i++)
                {
                    // If the interval that we're copying doesn't have a section in the source scenario, copy the base section
                    CopyScenarioOrDefaultIniSection(aStxFile, "Intervals7_" + GrapHelpUnitUnit.dStr(i) + "-" + aSrcScenarioID.ToString("B"), "Intervals7_" + GrapHelpUnitUnit.dStr(i) + "-" + aDestScenarioID.ToString("B"), "Intervals7_" + GrapHelpUnitUnit.dStr(i));
                }
            }

            CopyScenarioOrDefaultIniSection(aStxFile, "Drivers60-" + aSrcScenarioID.ToString("B"), "Drivers60-" + aDestScenarioID.ToString("B"), "Drivers60");
            CopyScenarioOrDefaultIniSection(aStxFile, "DriversM60-" + aSrcScenarioID.ToString("B"), "DriversM60-" + aDestScenarioID.ToString("B"), "DriversM60");
            CopyScenarioOrDefaultIniSection(aStxFile, "Vehicles60-" + aSrcScenarioID.ToString("B"), "Vehicles60-" + aDestScenarioID.ToString("B"), "Vehicles60");
            CopyScenarioOrDefaultIniSection(aStxFile, "VehiclesM60-" + aSrcScenarioID.ToString("B"), "VehiclesM60-" + aDestScenarioID.ToString("B"), "VehiclesM60");
        }

        public void DeleteSimParameters(ISimSettings aStxFile, Guid aScenarioID)
        {
            int intervalCount;
            int i;
            string iniSection = string.Empty;

            iniSection = "Intervals7_" + aScenarioID.ToString("B");

            if (aStxFile.SectionExists(iniSection))
            {
                // Intervals are in a scenario section
                
                intervalCount = aStxFile.ReadInteger(iniSection, "Number", 2);

                // Number was read before its section is erased below; a missing Number gives 2,
                // the same default the copy uses.
                for (i = 0; i <= intervalCount - 1; i++)
                {
                    // Delete the scenario section of each interval
                    DeleteNetIniFileSection(aStxFile, "Intervals7_" + GrapHelpUnitUnit.dStr(i) + "-" + aScenarioID.ToString("B"));
                }

                // At the end, as with base settings, delete the interval count config file entry - otherwise it will try to read the entry otherwise
                DeleteNetIniFileSection(aStxFile, "Intervals7_" + aScenarioID.ToString("B")); 
            }

            DeleteNetIniFileSection(aStxFile, "Drivers60-" + aScenarioID.ToString("B"));
            DeleteNetIniFileSection(aStxFile, "DriversM60-" + aScenarioID.ToString("B"));
            DeleteNetIniFileSection(aStxFile, "Vehicles60-" + aScenarioID.ToString("B"));
            DeleteNetIniFileSection(aStxFile, "VehiclesM60-" + aScenarioID.ToString("B"));
        }

        /// <summary>
        /// Reads a section from one config section and copies to another
        /// </summary>
        /// <param name="aStxFile"></param>
        /// <param name="aSrcSection"></param>
        /// <param name="aDestSection"></param>
        public void CopyNetIniFileSection(ISimSettings aStxFile, string aSrcSection, string aDestSection)
        {
            TStringList srcSectionItems = null;
            string key = string.Empty;
            string values = string.Empty;
            int i;

            if (aStxFile.SectionExists(aSrcSection))
            {
                srcSectionItems = new TStringList();

                // Values are written on top of the destination section without clearing it first,
                // so destination keys that the source lacks are kept.
                srcSectionItems.DelimitedText = string.Join(",", aStxFile.ReadSection(aSrcSection));

                for (i = 0; i <= srcSectionItems.Count - 1; i++)
                {
                    key = srcSectionItems.Names[i];
                    values = srcSectionItems.Values[key];

                    aStxFile.WriteString(aDestSection, key, values);
                }
            }
        }

        /// <summary>
        /// Erases a section from the config file
        /// </summary>
        /// <param name="aStxFile"></param>
        /// <param name="aSection"></param>
        public void DeleteNetIniFileSection(ISimSettings aStxFile, string aSection)
        {
            // Erasing a section that does not exist is a no-op here.
            if(aStxFile.SectionExists(aSection))
            {
                aStxFile.EraseSection(aSection);
            }
        }

        private ScenarioModel AddScenarioToList(TCNetwork scenarioNetwork)
        {
            // UpdateScenariosList calls this while already holding the same lock; re-entry on the
            // same thread is allowed.
            lock(ProjectScenariosSyncLock)
            {
                var networkScenario = scenarioNetwork.networkScenario;

                // DataDateTime is DataDate plus dataTime minutes, so a dataTime of 450 gives
                // 07:30. IsActive compares against the project's active network at the moment of
                // the call.
                var scenarioModel = new ScenarioModel()
                {
                    ScenarioId = scenarioNetwork.NetworkID,
                    ScenarioMetadata = new ScenarioMetadataModel()
                    {

                        Name = networkScenario.ScenarioName,
                        Description = networkScenario.FileDesc,
                        Alternative = networkScenario.altern,
                        TimingPlan = networkScenario.dataTiming,
                        DataDateTime = networkScenario.DataDate.AddMinutes(networkScenario.dataTime),
                        Analyst = networkScenario.analyst,

                        TemporaryCopyOfScenario = networkScenario.TemporaryCopyOfScenario,

                        IsActive = scenarioNetwork == ParentProject.ActiveNetwork,
                    },
                };

                _projectScenarios.Add(scenarioModel);

                return scenarioModel;
            }
        }
    }
}
