/*
 * Extends the core project with a file lock, undo recording, unit conversion and file loading and
 * saving with autosave recovery. Edits run inside BeginTrans/EndTrans pairs that share a nesting
 * counter on ProjectModel. Only the outermost EndTrans closes the undo record, recalculates every
 * network, rebuilds geometry and refreshes the view. Change flags are cleared once the counter
 * returns to zero. LoadFile clears the project, loads and prepares each network, then switches to
 * the scenario id that SetActiveNetwork stored in the network ini file. Autosave writes a recovery
 * copy and records it in user settings; ClearAutoSave deletes that copy and resets the record.
 */
using SynCombinedFileUnit;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.UndoManager;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SynchroStudioCore.Synchro
{
    public class SynProject : SynchroStudioCore.Models.V12.Core.CoreProject
    {
        /// <summary>
        /// Taken by LoadFile unless the file opens read-only, released by clear, and released and
        /// possibly retaken by SaveFileEx.
        /// </summary>
        public SynchroFileLock FileLock;
        public IUndoRedoManager UndoManager;
        /// <summary>
        /// When false, the outermost EndTrans skips view.UpdateUI but still rebuilds geometry.
        /// </summary>
        public bool NotifyProjectUpdated { get; set; } = true;

        /// <summary>
        /// Logger for this type, used for file and ini messages; debug tracing goes through the
        /// inherited log instead.
        /// </summary>
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        #region SCProject
        public SynProject(SynchroProjectModel synchroProjectModel, bool useMainUndoRedo, bool logging = false) : base(synchroProjectModel, logging)
        {
            FileLock = new SynchroFileLock();
            // The dummy manager lets every undo call below run unchanged when this project should
            // not record history.
            this.UndoManager = useMainUndoRedo ? (IUndoRedoManager)new MainUndoRedoManager(this, logging) : (IUndoRedoManager)new DummyUndoRedoManager();
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Drops undo history, releases the lock and resets the unsaved flag before the base class
        /// empties the project.
        /// </summary>
        public override void clear()
        {
            this.UndoManager.Clear();
            this.FileLock.Unlock();
            this.UnsavedChanges = false;
            base.clear();
        }

        public override void SetActiveNetwork(Guid networkId)
        {
            // The outgoing network's screen point and scale are captured so the incoming network
            // opens at the same view position and zoom.
            this.log.Debug($"Setting active network old({this.ActiveNetwork.NetworkID}) new({networkId}) ");
            var pnt = this.ActiveNetwork.mNetworkScreenPoint;
            var feetPer = this.ActiveNetwork.mFeetPer4Points;

            // Records undo and notifies the undo manager before the switch, so the change of
            // active network sits inside one transaction.
            this.BeginTrans(true);
            this.UndoManager.ChangingActiveNetwork();
            base.SetActiveNetwork(networkId);
            this.log.Debug("Active Network Set.");

            int i = 0;
            this.log.Debug("Performing load transaction for new network");
            this.FActiveNetwork.mNetworkScreenPoint = pnt;
            this.FActiveNetwork.mFeetPer4Points = feetPer;
            // Node ids run from 1 to mMaxNodeId and unused slots hold null, so each slot is
            // checked.
            for (i = 1; i <= this.FActiveNetwork.mMaxNodeId; i++)
            {
                if (this.FActiveNetwork.nodes[i] != null)
                {
                    this.FActiveNetwork.nodes[i].AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLoad });
                }
            }

            // Cleanup runs in a second pass, only after every node carries the dirLoad change.
            for (i = 1; i <= this.FActiveNetwork.mMaxNodeId; i++)
            {
                if (this.FActiveNetwork.nodes[i] != null)
                    ((SynNetwork)this.FActiveNetwork).LGCleanUp(i);
            }

            ((SynNetwork)this.FActiveNetwork).CheckLinks(false);
            // The + operator merges the two flags into the scenario's current change set without
            // dropping the ones already there.
            this.FActiveNetwork.networkScenario.mNetworkCurChanges = this.FActiveNetwork.networkScenario.mNetworkCurChanges
                + new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO, NetworkChangeEnumsSetEnum.NET_DONT_SET_DIRTY };
            // With no flags, an outermost EndTrans closes the undo record, recalculates all
            // networks with flows and rebuilds geometry.
            this.EndTrans(default);
            this.log.Debug("Completed load transaction.");

            // The "B" format writes the GUID in braces, the same form stored in the ini file below
            // and parsed back by LoadFile.
            this.ProjectModel.DatabaseTIA.ScenarioID = ActiveNetwork.NetworkID.ToString("B");
            ((SynNetwork)this.FActiveNetwork).SetFutureVolumes(false, false);

            // Saving the active id is best effort: a failure is logged and the switch still
            // stands.
            try
            {
                using (ISimSettings ini = this.CreateNetIniFileObject())
                {
                    ini.WriteString("STMap60", "ActiveScenario", this.ActiveNetwork.NetworkID.ToString("B"));
                }
            }
            catch (Exception ex)
            {
                this._log?.Error("Unable to save the last active network id", ex);
            }
        }

        /// <summary>
        /// The cast throws if the active network is not a SynNetwork.
        /// </summary>
        public SynNetwork ActiveNetwork => (SynNetwork)this.FActiveNetwork;

        public void AddNetwork(SynNetwork net)
        {
            base.AddNetwork(net);
        }

        public override SynchroStudioCore.Models.V12.Core.CoreNetwork AddNewNetwork()
        {
            // The new network logs only when this project's logger is not a NullLogger.
            var network = new SynNetwork(this, !(log is NullLogger));
            this.AddNetwork(network);
            this.log.Debug($"Added new SynNetwork to project. NetworkCount: ({this.NetworkScenarios.Count()}) New NetworkID({network.NetworkID})");
            return network;
        }

        /// <summary>
        /// Networks already in the target units are skipped, but the project-level values below are
        /// scaled on every call.
        /// </summary>
        public void ConvertUnits(bool toMetric)
        {
            this.BeginTrans(true);
            foreach (SynNetwork net in this.NetworkScenarios)
            {
                if (net.mIsMetric != toMetric)
                {
                    net.ConvertUnits(toMetric);
                }
            }
            ConvertProjectUnits(toMetric);
            this.EndTrans(default);
        }
        
        public void ConvertProjectUnits(bool toMetric)
        {
            // Going to metric divides by DECIMETER_TO_FEET, going back multiplies by it, so a
            // round trip restores the values up to rounding.
            double factor;
            if (toMetric)
            {
                factor = 1 / GrapHelpUnitUnit.DECIMETER_TO_FEET;
            }
            else
            {
                factor = GrapHelpUnitUnit.DECIMETER_TO_FEET;
            }
            if (this.IsOfflineBingAnchorSet())
            {
                // Anchor points are integers, so the scaled value is rounded half to even: 2.5
                // becomes 2 and 3.5 becomes 4.
                this.saveBingAnchorPoint.X = (int)Math.Round(Convert.ToDouble(this.saveBingAnchorPoint.X * factor),MidpointRounding.ToEven);
                this.saveBingAnchorPoint.Y = (int)Math.Round(Convert.ToDouble(this.saveBingAnchorPoint.Y * factor),MidpointRounding.ToEven);
            }

            if (this.IsLiveBingAnchorSet())
            {
                this.LiveBingAnchorPoint.X = (int)Math.Round(Convert.ToDouble(this.LiveBingAnchorPoint.X * factor),MidpointRounding.ToEven);
                this.LiveBingAnchorPoint.Y = (int)Math.Round(Convert.ToDouble(this.LiveBingAnchorPoint.Y * factor),MidpointRounding.ToEven);
            }

            this.UpdateBackgroundUnits(factor);
            this.ProjectModel.NetManager.ConvertUnits(factor);
        }

        /// <summary>
        /// Scales each background object's edges and feet-per-pixel by the same factor; the
        /// transaction is opened only when the list is not empty.
        /// </summary>
        public void UpdateBackgroundUnits(double fact)
        {
            if (this.mNetBackObjList.Count > 0)
            {
                BeginTrans(true);
                for (int i = 0; i <= this.mNetBackObjList.Count - 1; i++)
                {
                    TBackObj backObj = this.mNetBackObjList.GetBackObj(i);
                    backObj.BackObjLeft = backObj.BackObjLeft * fact;
                    backObj.BackObjTop = backObj.BackObjTop * fact;
                    backObj.BackObjRight = backObj.BackObjRight * fact;
                    backObj.BackObjBottom = backObj.BackObjBottom * fact;
                    backObj.FeetPerPixelX = backObj.FeetPerPixelX * fact;
                    backObj.FeetPerPixelY = backObj.FeetPerPixelY * fact;
                }
                this.EndTrans(default);
            }
        }

        /// <summary>
        /// Returns a failure for blocked or failed loads; on success it locks the file, prepares
        /// every network and may switch to the last stored active scenario.
        /// </summary>
        public Result LoadFile(string aFileName, bool aReadOnly, bool aLoadTIA)
        {
            this.clear();
            CommonInterfacesInit.MainView?.EnterWaitState();
            Result<int> retVal;
            try
            {
                this._log.Info("Open File: " + aFileName);
                // This return happens before any lock is taken, and the finally block still leaves
                // the wait state.
                if (LicensingUnit.gAppMode == eAppMode.amLight && Path.GetExtension(aFileName).ToLower() == ".csv")
                {
                    return Result.Fail("This is a read-only license of Synchro.\nComma delimeted *.csv files can not be read.");
                }
                // If the lock can only give read access, the file is treated as read-only and no
                // lock is taken after loading.
                if (!aReadOnly && FileLock.GetMode(aFileName) == FileAccessMode.famRead)
                {
                    aReadOnly = true;
                }
                if (Path.GetExtension(aFileName).ToLower() == ".csv")
                {
                    retVal = this.ActiveNetwork.LoadCSVFile(aFileName, false);
                }
                else
                {
                    retVal = this.LoadFile(aFileName);
                }

                // A non-empty error message makes the load fail even if Success is set.
                if (!string.IsNullOrEmpty(retVal.Error))
                {
                    return new Result<int>(0, false, retVal.Error);
                }

                if (retVal.Success)
                {
                    if (!aReadOnly)
                    {
                        FileLock.Lock(aFileName);
                    }
                    if (aLoadTIA)
                    {
                        this.ProjectModel.DatabaseTIA.DoClearTIATables();
                    }
                    // Each network gets its own load transaction without undo recording: nodes are
                    // marked dirLoad, cleaned up, links checked, the changed flag cleared and a
                    // new-or-old change added.
                    foreach (SynNetwork net in this.NetworkScenarios)
                    {
                        net.BeginTrans(false);

                        for (int i = 1; i <= net.mMaxNodeId; i++)
                        {
                            if (net.nodes[i] != null)
                            {
                                net.nodes[i].AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLoad });
                            }
                        }
                        for (int i = 1; i <= net.mMaxNodeId; i++)
                        {
                            if (net.nodes[i] != null)
                            {
                                net.LGCleanUp(i);
                            }
                        }
                        net.CheckLinks(false);
                        net.mNetworkIsChanged = false;
                        net.networkScenario.mNetworkCurChanges = net.networkScenario.mNetworkCurChanges + new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD };
                        net.EndTrans(new SetOf<EFlagsEnum> { EFlagsEnum.efInUndo });
                        if (aLoadTIA)
                        {
                            net.ImportTIA();
                            if (CommonInterfacesInit.MainView is ISynMainView view)
                            {
                                view.SetTIAEnabled(true);
                            }
                        }
                        // These run once per network, so autosave state and undo history are
                        // cleared after each one is prepared.
                        ClearAutoSave();
                        this.UndoManager.Clear();

                        // The integrity check is given the active network on every pass, not the
                        // network being prepared.
                        this.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.ActiveNetwork);

                        // Resets the time tracker and the two cut-off values to fixed constants
                        // for each loaded network.
                        net.FInitTimeTracker = true;
                        net.coBefore10 = SynConstants.CUT_OFF_BEFORE_YELLOW;
                        net.coDuration10 = SynConstants.CUT_OFF_DURATION;
                    }
                    // Runs after the loop, so the TIA scenario id matches the network that is
                    // active once loading ends.
                    if (aLoadTIA)
                    {
                        this.ProjectModel.DatabaseTIA.ScenarioID = this.FActiveNetwork.NetworkID.ToString("B");
                    }
                }
            }
            finally
            {
                CommonInterfacesInit.MainView?.ExitWaitState();
            }

            if (!retVal.Success && !string.IsNullOrEmpty(retVal.Error))
            {
                return Result.Fail(retVal.Error);
            }
            #region try to set active scenario

            // Switches only when the stored text parses as a GUID, differs from the current active
            // id and matches an existing network; any error is logged and the load still succeeds.
            try
            {
                //Set if last active network
                var lastActiveScenario = string.Empty;

                using (ISimSettings ini = this.CreateNetIniFileObject())
                {
                    lastActiveScenario = ini.ReadString("STMap60", "ActiveScenario", string.Empty);
                }

                if (lastActiveScenario != string.Empty && Guid.TryParse(lastActiveScenario, out var activeGuid)
                    && activeGuid != ActiveNetwork.NetworkID && NetworkScenarios.Any(x => x.NetworkID == activeGuid))
                {
                    this.SetActiveNetwork(activeGuid);
                }
            }
            catch (Exception ex)
            {
                this._log?.Error("Unable to load the last active network id", ex);
            }



            #endregion

            return retVal;

        }

        public RecoveryInfo GetRecoveryInfo()
        {
            return ProjectModel.UserSettings.ReadRecoveryInfo();
        }
        /// <summary>
        /// On success LoadFile calls ClearAutoSave, which resets the recovery record and deletes
        /// the file just read; FileName is then pointed back at the original path.
        /// </summary>
        public void LoadRecoveredFile(RecoveryInfo info)
        {
            var savename = info.savefilename;
            var origname = info.filename;
            var loadResult = LoadFile(savename, false, true);
            if (!loadResult.Success)
            {
                ShowError("Error", "Unable to load the recovered file.");
                return;
            }
            FileName = origname;
        }
        /// <summary>
        /// Copies file and map settings but not networks; the Bing region array is cloned shallowly
        /// and the background list is reassigned only when it differs.
        /// </summary>
        public void CopyFrom(SynProject proj)
        {
            FileName = proj.FileName;
            iniFileVersion = proj.iniFileVersion;
            bToBackup = proj.bToBackup;
            mSampleFileFlag = proj.mSampleFileFlag;
            mProjectFileVersion = proj.mProjectFileVersion;
            BackgroundMapType = proj.BackgroundMapType;
            LiveBingLabelInvisible = proj.LiveBingLabelInvisible;
            BingRegions = proj.BingRegions.Clone() as BingRegion[];
            saveBingAnchorLatLon = proj.saveBingAnchorLatLon;
            saveBingAnchorPoint = proj.saveBingAnchorPoint;
            LiveBingAnchorLatLon = proj.LiveBingAnchorLatLon;
            LiveBingAnchorPoint = proj.LiveBingAnchorPoint;
            if (this.mNetBackObjList.IsChanged(proj.mNetBackObjList))
            {
                this.mNetBackObjList.Assign(proj.mNetBackObjList);
            }
        }

        /// <summary>
        /// Swaps the active reference and notifies the scenario manager without SetActiveNetwork's
        /// transaction, node reload or ini write; an unknown id returns false.
        /// </summary>
        public bool CopyToActive(Guid networkId)
        {
            var network = this.NetworkScenarios.FirstOrDefault(n => n.NetworkID == networkId);
            if (network != null)
            {
                var oldActiveNetwork = this.FActiveNetwork;
                this.FActiveNetwork = network;
                this.ScenarioManagerModel?.OnActiveScenarioChanged(oldActiveNetwork.NetworkID, this.FActiveNetwork.NetworkID);
                return true;
            }
            return false;
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// The undo manager is disposed only on an explicit dispose, and the base runs once because
        /// disposedValue guards repeat calls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.UndoManager.Dispose();
                }

                base.Dispose(disposing);
                disposedValue = true;
            }
        }
        #endregion

        #region SCProject.pas

        /// <summary>
        /// With no unsaved changes it returns a failure and writes nothing.
        /// </summary>
        public Result Autosave()
        {
            var filename = string.Empty;
            var savename = String.Empty;

            if (!this.UnsavedChanges)
            {
                return Result.Fail();
            }

            // Unnamed projects save as "noname.sav"; "plan.abc" becomes "plan.sav", and a file
            // already ending in .sav autosaves to .sa2 so it is not overwritten.
            savename = this.FileName;
            if (savename == String.Empty)
            {
                savename = "noname.sav";
            }
            else
            {
                var ext = Path.GetExtension(savename);
                filename = ".sav";
                if (ext == ".sav")
                {
                    filename = ".sa2";
                }
                savename = Path.ChangeExtension(savename, filename);
            }
            var result = SaveFile(savename, string.Empty, false, 1, Guid.Empty, false);
            // The recovery record is written with state 1 whatever the save result, pointing at
            // both the real and the autosave names.
            ProjectModel.UserSettings.WriteRecoveryInfo(
                new RecoveryInfo { filename = FileName, savefilename = savename, state = 1 });

            return result;
        }
        /// <summary>
        /// The lock is released for the write and retaken on the new name only if it was held and
        /// the save succeeded.
        /// </summary>
        public Result SaveFileEx(string fname, string OrigName, int aFileType, Guid aScenarioID)
        {
            Result retVal = Result.Fail();
            TCombinedFile f = null;
            bool isLocked = false;
            isLocked = FileLock.Locked;
            FileLock.Unlock();
            this._log.Info("Save File: " + fname);
            // A CSV save writes a single network, the active one or the one with the given id, and
            // leaves UnsavedChanges as it was.
            if (Path.GetExtension(fname).ToLower() == ".csv")
            {
                try
                {
                    if (aScenarioID == Guid.Empty)
                        f = new TCombinedFile(ActiveNetwork);
                    else
                        f = new TCombinedFile(GetNetworkById(aScenarioID));
                    if (f.writeFile(fname))
                    {
                        if (CommonInterfacesInit.MainView != null && CommonInterfacesInit.MainView is ISynMainView view)
                        {
                            view.WriteRecentFiles(fname);
                        }
                        retVal = Result.Ok();
                    }
                }
                finally
                {
                    // Releases and nulls the writer even when writeFile throws.
                    DelphiFunctions.FreeAndNil(ref f);
                }
            }
            else
            {
                retVal = SaveFile(fname, OrigName, true, aFileType, aScenarioID, false);
                if (retVal.Success)
                {
                    UnsavedChanges = false;
                }
            }

            if (retVal.Success)
            {
                ClearAutoSave();
            }

            if (retVal.Success && isLocked)
            {
                FileLock.Lock(fname);
            }
            return retVal;
        }

        /// <summary>
        /// The autosave file is deleted only when the record says one exists, but the record is
        /// always written back with state 0.
        /// </summary>
        public void ClearAutoSave()
        {
            var savename = string.Empty;
            var rec = ProjectModel.UserSettings.ReadRecoveryInfo();
            if (rec.state == 1)
            {
                savename = rec.savefilename;
                if (File.Exists(savename))
                {
                    DelphiFunctions.DeleteFile(savename);
                }
            }
            rec.state = 0;
            ProjectModel.UserSettings.WriteRecoveryInfo(rec);
        }
        /// <summary>
        /// The counter lives on ProjectModel, so nesting is shared by every project it holds; only
        /// the outermost call on the current project starts an undo record.
        /// </summary>
        public override void BeginTrans(bool bRecordUndo)
        {
            ProjectModel.TransInCount++;
            this.log.Debug($"BeginTransaction NewCount:({ProjectModel.TransInCount})");

            if (ProjectModel.TransInCount == 1 && bRecordUndo && this == ProjectModel.CurrentProject)
            {
                UndoManager.BeginUndoRecord();
            }
        }
        /// <summary>
        /// Ends one nesting level; most work runs only at the outermost level, and flags are
        /// cleared when the counter reaches zero.
        /// </summary>
        public override void EndTrans(SetOf<EFlagsEnum> endFlags)
        {
            int i = 0;
            try
            {
                // An unmatched call returns here before the decrement, so the counter never drops
                // below zero.
                if (ProjectModel.TransInCount <= 0)
                {
                    return;
                }
                // Collapses nesting so this call acts as outermost: a count of 3 becomes 1, then
                // the decrement below brings it to 0.
                if (endFlags.Contains(EFlagsEnum.efForceOut))
                {
                    if (ProjectModel.TransInCount > 1)
                    {
                        ProjectModel.TransInCount = 1;
                    }
                }
                try
                {
                    // efInUndo leaves the undo record open, for example during LoadFile's
                    // per-network transactions.
                    if (ProjectModel.TransInCount == 1 && !endFlags.Contains(EFlagsEnum.efInUndo)
                        && this == ProjectModel.CurrentProject)
                        UndoManager.EndUndoRecord();
                }
                catch (Exception e)
                {
                    ShowError("Error", "Error encountered while recalculating network.");
                    log.Error("EndUndoRecord (" + e.Message + ")");
                }

                try
                {
                    // efRecalc forces a recalculation at any depth, efNoRecalc suppresses it, and
                    // efNoFlows passes false for the flow argument.
                    if (ProjectModel.TransInCount == 1 || endFlags.Contains(EFlagsEnum.efRecalc))
                    {
                        if (!endFlags.Contains(EFlagsEnum.efNoRecalc))
                        {
                            NetworkScenarios.ForEach(n =>
                            {
                                ((SynNetwork)n).RecalculateNetwork(endFlags.Contains(EFlagsEnum.efRecalc), !endFlags.Contains(EFlagsEnum.efNoFlows));
                                log.Debug($"Post recalc nodes: ({string.Join(",", n.nodes.Where(node => node != null).Select(node => node.mNodeId.ToString()))})");
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    ShowError("Error", "Error encountered while recalculating network.");
                    log.Error("EndTrans (" + e.Message + ")");
                }

                if (ProjectModel.TransInCount == 1)
                {
                    // The intersection is empty only when efNoRecalc is absent, so that flag also
                    // skips geometry and view updates.
                    var flags = new SetOf<EFlagsEnum> { EFlagsEnum.efNoRecalc } * endFlags;
                    if (flags == default)
                    {
                        foreach (var n in NetworkScenarios)
                        {
                            // Any of these four structural changes triggers a full geometry
                            // rebuild; otherwise only the partial update runs.
                            var changeFlags = n.networkScenario.mNetworkChangedFlags
                            * new SetOf<NetworkChangeEnumsSetEnum>
                            {
                                NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD
                            , NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS
                            , NetworkChangeEnumsSetEnum.NET_CHANGED_UNITS
                            , NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO
                            };
                            if (changeFlags != default)
                            {
                                n.UpdateGeometry(false);
                            }
                            else
                            {
                                n.UpdateGeometryPartial();
                            }
                        }

                        if (this == ProjectModel.CurrentProject && !endFlags.Contains(EFlagsEnum.efNoUpdate) && CommonInterfacesInit.MainView != null)
                        {
                            if (CommonInterfacesInit.MainView is ISynMainView view && NotifyProjectUpdated)
                            {
                                log.Debug("Updating UI.");
                                view.UpdateUI();
                            }
                        }
                        // The scenario list is refreshed only when some network was added or
                        // reloaded in this transaction.
                        if (this.NetworkScenarios.Any(x => x.networkScenario.mNetworkChangedFlags.Contains(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD)))
                        {
                            this.ScenarioManagerModel.UpdateScenariosList();
                        }
                    }

                }
            }
            catch (Exception e)
            {
                ShowError("Error", "Error encountered while recalculating network.");
                log.Error("EndTrans (" + e.Message + ")");
            }

            // Errors above are caught and shown, so the counter is still decremented after a
            // failed recalculation.
            ProjectModel.TransInCount--;
            this.log.Debug($"EndTransaction NewCount:({ProjectModel.TransInCount})");
            // Change flags build up across nested transactions and are cleared only after the
            // outermost one finishes.
            if (ProjectModel.TransInCount == 0)
            {
                NetworkScenarios.ForEach(n =>
                {
                    n.networkScenario.mNetworkChangedFlags = default;

                    for (i = 1; i <= n.mMaxNodeId; i++)
                    {
                        var node = n.nodes[i];
                        if (node != null)
                        {
                            node.nodeScenario.mNodeChangedFlags = default;
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Does nothing when there is no main view or it is not an ISynMainView.
        /// </summary>
        public void ShowError(string module, string message)
        {
            var view = CommonInterfacesInit.MainView;
            if (view != null && view is ISynMainView synView)
            {
                (view as ISynMainView).ShowError(module, message);
            }
        }

        /// <summary>
        /// Tells the undo manager the network is about to change, so its current state can be
        /// captured before the edit.
        /// </summary>
        public void SaveForUndo(SynchroStudioCore.Models.V12.Core.CoreNetwork net)
        {
            UndoManager.ChangingNetwork(net.NetworkID, EUndoType.utChanging);
        }
        #endregion
    }
}
