using log4net;
using Newtonsoft.Json;
using Serilog;
using SharedSynchroTypes;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.UndoManager;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace SynchroStudioCore.Synchro
{
	public class TSProject: TCProject 
	{
		public bool NotifyProjectUpdated { get; set; } = true;
		public SynchroFileLock FileLock;
		private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
		public IUndoRedoManager UndoManager;

		#region Public Methods

		public TSProject(SynchroProjectModel synchroProjectModel, bool useMainUndoRedo, bool logging = false)
			: base(synchroProjectModel, logging)
		{
			FileLock = new SynchroFileLock();
			UndoManager = !useMainUndoRedo ? (IUndoRedoManager) new DummyUndoRedoManager() : new MainUndoRedoManager(this, logging);
		}

		public override void clear()
		{
			UndoManager.Clear();
			FileLock.Unlock();
			UnsavedChanges = false;
			base.clear();
		}

		public override void SetActiveNetwork(Guid networkId)
		{
			log.Debug($"Setting active network old({ActiveNetwork.NetworkID}) new({networkId}) ");
			// The old network's screen point and scale are captured before the switch and copied
			// onto the new network below, so the view keeps its position and zoom.
			var tmpScreenPoint = ActiveNetwork.mNetworkScreenPoint;
			var tmpFeetPer4Points = ActiveNetwork.mFeetPer4Points;
			// Opening the transaction before ChangingActiveNetwork places the switch inside the
			// same undo block.
			BeginTrans(true);
			UndoManager.ChangingActiveNetwork();
			base.SetActiveNetwork(networkId);
			log.Debug("Active Network Set.");

			int iNodeId;
			// force refresh of Node and Links with new Link directions
			log.Debug("Performing load transaction for new network");

			FActiveNetwork.mNetworkScreenPoint = tmpScreenPoint;
			FActiveNetwork.mFeetPer4Points = tmpFeetPer4Points;
			// Node ids run from 1 to mMaxNodeId inclusive, and the array may hold null gaps.
			for (iNodeId = 1; iNodeId <= FActiveNetwork.mMaxNodeId; iNodeId++)
			{
				if (FActiveNetwork.nodes[iNodeId] != null)
					FActiveNetwork.nodes[iNodeId].AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLoad));
			}

			// LGCleanUp runs in a second pass, only after every node has been marked dirLoad.
			for (iNodeId = 1; iNodeId <= FActiveNetwork.mMaxNodeId; iNodeId++)
			{
				if (FActiveNetwork.nodes[iNodeId] != null)
					((TSNetwork)FActiveNetwork).LGCleanUp(iNodeId);
			}
			((TSNetwork)FActiveNetwork).CheckLinks(false);

			FActiveNetwork.networkScenario.mNetworkCurChanges +=
				new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO,
					NetworkChangeEnumsSetEnum.NET_DONT_SET_DIRTY);
			EndTrans(new SetOf<EFlagsEnum>());
			log.Debug("Completed load transaction.");
			// Format "B" gives the braced form, e.g. "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}".
			// LoadFile reads the same key back to restore the active scenario.
			ProjectModel.DatabaseTIA.ScenarioID = ActiveNetwork.NetworkID.ToString("B");
			((TSNetwork)FActiveNetwork).SetFutureVolumes(false, false);
			// The switch has already happened, so a failure to persist it is only logged.
			try
			{
				using (ISimSettings simSettings = CreateNetIniFileObject())
				{
					simSettings.WriteString("STMap60", "ActiveScenario", ActiveNetwork.NetworkID.ToString("B"));
				}
			}
			catch (Exception e)
			{
				_log?.Error("Unable to save the last active network id", e);
			}

		}

		public TSNetwork ActiveNetwork
		{
			get
			{
				return (TSNetwork)FActiveNetwork;
			}
		}

		public void AddNetwork(TSNetwork net)
		{
			base.AddNetwork(net);
		}

		public override TCNetwork AddNewNetwork()
		{
			// The new network gets logging only when this project's logger is not a NullLogger.
			var newTSNetwork = new TSNetwork(this, !(log is NullLogger));
			AddNetwork(newTSNetwork);
			log.Debug($"Added new TSNetwork to project. NetworkCount: ({NetworkScenarios.Count()}) New NetworkID({newTSNetwork.NetworkID})");
			return newTSNetwork;
		}

		public void ConvertUnits(bool toMetric)
		{
			BeginTrans(true);
			// Only networks not already in the target units are converted, so a repeated call does
			// not convert them twice.
			foreach (TSNetwork network in NetworkScenarios)
			{
				if (network.mIsMetric != toMetric)
				{
					network.ConvertUnits(toMetric);
				}
			}
			ConvertProjectUnits(toMetric);
			EndTrans(new SetOf<EFlagsEnum>());
		}

		public void ConvertProjectUnits(bool toMetric)
		{
			double FeetPerUnit;
			if (toMetric)
				FeetPerUnit = 1 / GrapHelpUnitUnit.DECIMETER_TO_FEET;
			else
				FeetPerUnit = GrapHelpUnitUnit.DECIMETER_TO_FEET;

			// Anchor points are rounded to whole units with banker's rounding, e.g. 2.5 gives 2
			// and 3.5 gives 4. Background objects below are scaled without rounding.
			if (IsOfflineBingAnchorSet())
			{
				saveBingAnchorPoint.X =
					Math.Round(Convert.ToDouble(saveBingAnchorPoint.X * FeetPerUnit), MidpointRounding.ToEven);

				saveBingAnchorPoint.Y =
					Math.Round(Convert.ToDouble(saveBingAnchorPoint.Y * FeetPerUnit), MidpointRounding.ToEven);
			}

			if (IsLiveBingAnchorSet())
			{
				LiveBingAnchorPoint.X =
					Math.Round(Convert.ToDouble(LiveBingAnchorPoint.X * FeetPerUnit), MidpointRounding.ToEven);

				LiveBingAnchorPoint.Y =
					Math.Round(Convert.ToDouble(LiveBingAnchorPoint.Y * FeetPerUnit), MidpointRounding.ToEven);
			}

			UpdateBackgroundUnits(FeetPerUnit);
			ProjectModel.NetManager.ConvertUnits(FeetPerUnit);
		}

		public void UpdateBackgroundUnits(double fact)
		{
			// An empty list opens no transaction.
			if (mNetBackObjList.Count > 0)
			{
				BeginTrans(true);
				for (var count = 0; count <= mNetBackObjList.Count - 1; count++)
				{
					var obj = mNetBackObjList.GetBackObj(count);
					obj.BackObjLeft = obj.BackObjLeft * fact;
					obj.BackObjTop = obj.BackObjTop * fact;
					obj.BackObjRight = obj.BackObjRight * fact;
					obj.BackObjBottom = obj.BackObjBottom * fact;
					obj.FeetPerPixelX = obj.FeetPerPixelX * fact;
					obj.FeetPerPixelY = obj.FeetPerPixelY * fact;
				}
				EndTrans(new SetOf<EFlagsEnum>());
			}
		}

		public Result LoadFile(string aFileName, bool aReadOnly, bool aLoadTIA)
		{
			clear();
			CommonInterfacesInit.MainView?.EnterWaitState();
			Result<int> result;
			try
			{
				_log.Info("Open File: " + aFileName);
				if (LicensingUnit.gAppMode == LicensingUnit.AppMode.am_Reader && Path.GetExtension(aFileName).ToLower() == ".csv")
				{
					return Result.Fail("This is a read-only license of Synchro.\nComma delimeted *.csv files can not be read.");
				}

				// A read-mode lock held elsewhere forces read-only, so this open never takes the
				// lock at the Lock call below.
				if (!aReadOnly && (FileLock.GetMode(aFileName) == SynchroLockMode.smRead))//make this check before we create file
				{
					aReadOnly = true;
				}

				if (Path.GetExtension(aFileName).ToLower() == ".csv")
				{
					result = ActiveNetwork.LoadCSVFile(aFileName,
						false);
				}
				else
				{
					result = LoadFile(aFileName);
				}
				// Any error text ends the load here, even if Success is set. The file lock has not
				// been taken yet, and the finally block still leaves the wait state.
				if (!String.IsNullOrEmpty(result.Error))
				{
					return new Result<int>(0, false, result.Error);
				}

				if (result.Success) // load sucessful
				{
					// create file lock because now we know it is a valid Synchro File
					if (!aReadOnly)
						FileLock.Lock(aFileName);

					if (aLoadTIA)
						ProjectModel.DatabaseTIA.DoClearTIATables(); //clear out old TIA tables in case there was no TIA

					foreach (var network in NetworkScenarios)
					{
						var tsNetwork = (TSNetwork)network;
						// Loading is not an undoable edit, so no undo is recorded here, and
						// efInUndo below keeps EndTrans from closing an undo block.
						tsNetwork.BeginTrans(false); // dont record undo yet
						//reset dirty flags for nodes
						for (var iNodeId = 1; iNodeId <= network.mMaxNodeId; iNodeId++)
						{
							if (network.nodes[iNodeId] != null)
								network.nodes[iNodeId].AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirLoad));
						}
						//recreate any planned LGs that are missing (i.e. created in old ver)
						for (var iNodeId = 1; iNodeId <= network.mMaxNodeId; iNodeId++)
						{
							if (network.nodes[iNodeId] != null)
								tsNetwork.LGCleanUp(iNodeId);
						}

						tsNetwork.CheckLinks(false); // QA Checks
						tsNetwork.mNetworkIsChanged = false; // its fresh in the eyes of the system thus not changed
						// let UI know this is a new load so it can do what it wants
						tsNetwork.networkScenario.mNetworkCurChanges =
							tsNetwork.networkScenario.mNetworkCurChanges +
							new SetOf<NetworkChangeEnumsSetEnum>
								(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD); // causes MainView to create new CATDrawWin

						tsNetwork.EndTrans(new SetOf<EFlagsEnum>(EFlagsEnum.efInUndo));
						if (aLoadTIA)
						{
							tsNetwork.ImportTIA();
							if (CommonInterfacesInit.MainView != null && CommonInterfacesInit.MainView is ISynMainView)
							{
								((ISynMainView)CommonInterfacesInit.MainView).SetTIAEnabled(true);
							}
						}

						// These run once per network inside the loop, so the undo history and
						// autosave state end up cleared after the last network.
						ClearAutoSave();
						UndoManager.Clear();

						ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(ActiveNetwork);

						tsNetwork.FInitTimeTracker = true;
						tsNetwork.coBefore10 = SynConstants.CUT_OFF_BEFORE_YELLOW;
						tsNetwork.coDuration10 = SynConstants.CUT_OFF_DURATION;
					}

					if (aLoadTIA)
						ProjectModel.DatabaseTIA.ScenarioID = FActiveNetwork.NetworkID.ToString("B");
				}
			}
			finally
			{
				CommonInterfacesInit.MainView?.ExitWaitState();
			}
			if (!result.Success && !String.IsNullOrEmpty(result.Error))
			{
				return Result.Fail(result.Error);
			}
			try
			{
				var activeScenario = string.Empty;
				using (ISimSettings simSettings = CreateNetIniFileObject())
				{
					activeScenario = simSettings.ReadString("STMap60", "ActiveScenario", string.Empty);
				}

				// The stored scenario is applied only if it parses as a GUID, differs from the
				// current one and exists in this file. Otherwise the file's own active network
				// stays.
				if (activeScenario != string.Empty && Guid.TryParse(activeScenario, out var activeGuid)
				                                   && activeGuid != ActiveNetwork.NetworkID && NetworkScenarios.Any(x => x.NetworkID == activeGuid))
					SetActiveNetwork(activeGuid);
			}
			catch (Exception e)
			{
				_log?.Error("Unable to load the last active network id", e);
			}

			return result;
		}


		// Returns the stored recovery information.
		public RecoveryInfo GetRecoveryInfo()
		{
			return ProjectModel.UserSettings.ReadRecoveryInfo();
		}


		// Attempt to load a recovered file specified by the RecoveryInfo
		public void LoadRecoveredFile(RecoveryInfo info)
		{
			var recovFileName = info.savefilename;
			var origFileName = info.filename;

			// FileName is reset after loading so that a later save goes to the original path, not
			// the autosave file.
			LoadFile(recovFileName, false, true);
			// overwrite recovery filename, in case user saves from this point.
			FileName = origFileName;
		}

		public void CopyFrom(TSProject proj)
		{
			FileName = proj.FileName;
			iniFileVersion = proj.iniFileVersion;
			bToBackup = proj.bToBackup;
			mSampleFileFlag = proj.mSampleFileFlag;
			mProjectFileVersion = proj.mProjectFileVersion;

			BackgroundMapType = proj.BackgroundMapType;
			LiveBingLabelInvisible = proj.LiveBingLabelInvisible;
			// Array.Clone copies the array but not the BingRegion elements it holds.
			BingRegions = proj.BingRegions.Clone() as BingRegion[];

			// Copy the data to the new object.
			saveBingAnchorLatLon = proj.saveBingAnchorLatLon;
			saveBingAnchorPoint = proj.saveBingAnchorPoint;
			LiveBingAnchorLatLon = proj.LiveBingAnchorLatLon;
			LiveBingAnchorPoint = proj.LiveBingAnchorPoint;

			// The background list is reassigned only when it differs from the source.
			if (mNetBackObjList.IsChanged(proj.mNetBackObjList))
				mNetBackObjList.Assign(proj.mNetBackObjList);
		}

		public bool CopyToActive(Guid networkId)
		{
			var temp = NetworkScenarios.FirstOrDefault(n => n.NetworkID == networkId);
			if (temp != null)
			{
				var prevID = FActiveNetwork;
				// Unlike SetActiveNetwork, this swap opens no transaction and records no undo. It
				// returns false when the id is unknown.
				FActiveNetwork = temp;
				ScenarioManagerModel?.OnActiveScenarioChanged(prevID.NetworkID, FActiveNetwork.NetworkID);
				return true;
			}
			else
				return false;
		}


		#endregion

		#region Protected Methods
		protected override void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					UndoManager.Dispose();
				}

				// The base class is disposed before the flag is set, and the undo manager only on
				// explicit disposal.
				base.Dispose(disposing);
				disposedValue = true;
			}
		}
		#endregion

		#region Auto Save Review

		// This is the autosave function. It is a part of the project object so that autosave can
		// occur in the middle of other project operations.
		public Result Autosave()
		{
			if (!UnsavedChanges)
				return Result.Fail();

			var origName = string.Empty;
			var newFileName = string.Empty;
			var stAuto = FileName;

			// For example, "plan.syn" autosaves to "plan.sav", while "plan.sav" autosaves to
			// "plan.sa2" so the open file is not overwritten. An unnamed project uses the relative
			// name "noname.sav".
			if (stAuto == string.Empty)
				stAuto = "noname.sav";
			else
			{
				var extension = Path.GetExtension(stAuto);
				newFileName = ".sav";
				if (extension == ".sav") //Don't overwrite the original file
					newFileName = ".sa2";
				stAuto = Path.ChangeExtension(stAuto, newFileName);     // Change the extension to the autosave one
			}

			Result aResult = SaveFile(stAuto, origName, false, 1, Guid.Empty, false);

			var info = new RecoveryInfo
			{
				filename = FileName,
				savefilename = stAuto,
				state = (int)RecoveryInfo.RecoveryStates.ST_EXIST	// The autosave file should now exist.
			};

			// The recovery entry is written whatever aResult holds.
			ProjectModel.UserSettings.WriteRecoveryInfo(info);
			return aResult;
		}
		#endregion

		/// <summary>
		/// Save as file (ex), supporting all file types.
		/// </summary>
		/// <param name="fname">fname = no extention;.</param>
		/// <param name="OrigName">origname:full fname+extention;.</param>
		/// <param name="aFileType">0= Scenario File(*.sc6), 1= Synchro10 File(*.sy6);.</param>
		/// <returns>Success or Fail.</returns>
		public Result SaveFileEx(string fname, string OrigName, int aFileType, Guid aScenarioID)
		{
			var result = Result.Fail();
			var FilesLocked = false;
			TCombinedFile CombFile = null;
			// The lock is released so SaveFile can write. It is retaken, under the new name, only
			// if it was held before and the save succeeded.
			FilesLocked = FileLock.Locked;
			FileLock.Unlock();

			_log.Info("Save File: " + fname);

			// Remove Temporary Scenarios from active network and/or file
			if (aScenarioID == Guid.Empty)
			{
				// Get the Temporary in memory Network Scenarios
				var tmpNetworkScenarios = NetworkScenarios.Where(x => x.networkScenario.TemporaryCopyOfScenario != null);

				// Process deletion
				foreach (var net in tmpNetworkScenarios)
				{
					// Check If Scenario needs to be deleted
					if (net == ActiveNetwork)
					{
						// Set a non-temporary Scenario as the active network
						var activeNet = NetworkScenarios.FirstOrDefault(x => x.networkScenario.TemporaryCopyOfScenario == null);
						ScenarioManagerModel.SetScenarioStatus(activeNet.NetworkID);
					}

					ScenarioManagerModel.DeleteScenario(net.NetworkID);
				}
			}
			else
			{
				// get scenario to save
				var saveNet = GetNetworkById(aScenarioID);

				// Don't Save If it is a temporary file
				var isTemp = saveNet.networkScenario.TemporaryCopyOfScenario != null;
				if (isTemp)
					return Result.Fail("Unable to save temporary scenario");
			}

			// CSV export writes a single network, either the active one or the chosen scenario,
			// and leaves UnsavedChanges as is.
			if (Path.GetExtension(fname).ToLower() == ".csv")
			{
				try
				{

					// Write Out the Network
					if (aScenarioID == Guid.Empty)
						CombFile = new TCombinedFile(ActiveNetwork);
					else
						CombFile = new TCombinedFile(GetNetworkById(aScenarioID));

					if (CombFile.writeFile(fname))
					{
						if (CommonInterfacesInit.MainView != null && CommonInterfacesInit.MainView is ISynMainView)
						{
							((ISynMainView)CommonInterfacesInit.MainView).WriteRecentFiles(fname);
						}

						result = Result.Ok();
					}
				}
				finally
				{
					DelphiFunctions.FreeAndNil(ref CombFile);
				}
			}
			else
			{
				result = SaveFile(fname, OrigName, true, aFileType, aScenarioID, false);
				UnsavedChanges = false;
			}

			ClearAutoSave();// clear any autorecovered files..
			if (result.Success & FilesLocked)
			{
				FileLock.Lock(fname);
			}
			return result;
		}

		public void ClearAutoSave()
		{
			var recoveryFileName = string.Empty;
			var info = ProjectModel.UserSettings.ReadRecoveryInfo();
			// The file is deleted only when recorded as existing, but the state is always written
			// back as ST_NOT_EXIST.
			if (info.state == (int)RecoveryInfo.RecoveryStates.ST_EXIST)
			{
				recoveryFileName = info.savefilename;
				// Delete the file
				if (File.Exists(recoveryFileName))
					DelphiFunctions.DeleteFile(recoveryFileName);
			}
			info.state = (int)RecoveryInfo.RecoveryStates.ST_NOT_EXIST;
			ProjectModel.UserSettings.WriteRecoveryInfo(info);
		}

		#region Transaction Methods


		// BeginTrans should be called at the beginning of any network operation.
		// State changes in the network will not have their normal effect until EndTrans is called.
		public override void BeginTrans(bool bRecordUndo)
		{
			// The depth counter lives on ProjectModel, not on this project. Undo recording starts
			// only at the outermost BeginTrans, and only for the current project.
			ProjectModel.TransInCount++;
			log.Debug($"BeginTransaction NewCount:({ProjectModel.TransInCount})");
			if ((ProjectModel.TransInCount == 1) && bRecordUndo && ReferenceEquals(this, ProjectModel.CurrentProject))
				UndoManager.BeginUndoRecord();
		}

		// EndTrans must be called after a BeginTrans has been called
		// Subsequent recalculations and internal software changes to the network will occur based on the end flags
		public override void EndTrans(SetOf<EFlagsEnum> endFlags)
		{
			int iNode;

			try
			{
				// Without a matching BeginTrans this returns at once. The return skips the
				// decrement below, so the counter never goes negative.
				if (ProjectModel.TransInCount <= 0)
					return;

				// EndTrans was called with efForceOut flag, so drop out of all nested
				// trans (when >1)
				if (endFlags.Contains(EFlagsEnum.efForceOut) && (ProjectModel.TransInCount > 1))
					ProjectModel.TransInCount = 1;

				try
				{
					// Complete Undo Block
					if ((ProjectModel.TransInCount == 1) && !endFlags.Contains(EFlagsEnum.efInUndo) && ReferenceEquals(this, ProjectModel.CurrentProject))
						UndoManager.EndUndoRecord();
				}
				catch (Exception e)
				{
					ShowError("Error", "Error encountered while recalculating network.");
					log.Error($"EndUndoRecord ({e.Message})");
				}

				try
				{
					// Recalculation runs at the outermost level, or at any depth when efRecalc is
					// set. efNoRecalc overrides both.
					if ((ProjectModel.TransInCount == 1) || endFlags.Contains(EFlagsEnum.efRecalc))
					{
						if (!endFlags.Contains(EFlagsEnum.efNoRecalc))
						{
							NetworkScenarios.ForEach(n =>
							{
								((TSNetwork)n).RecalculateNetwork(
										endFlags.Contains(
										EFlagsEnum.
											efRecalc), //do non linkedgroup calcs regardless of flag
									!(endFlags.Contains(EFlagsEnum.efNoFlows))); //let autopcehandler recalc all volumes
								log.Debug($"Post recalc nodes: ({string.Join(",", n.nodes.Where(node => node != null).Select(node => node.mNodeId.ToString()))})");
							}
							);
						}
					}
				}
				catch (Exception e)
				{
					ShowError("Error", "Error encountered while recalculating network.");
					log.Error($"EndTrans ({e.Message})");
				}

				if (ProjectModel.TransInCount == 1)
				{
					// An empty intersection means efNoRecalc is absent.
					if (((new SetOf<EFlagsEnum>(EFlagsEnum.efNoRecalc)) * endFlags) == new SetOf<EFlagsEnum>())
					{
						foreach (var network in NetworkScenarios)
						{
							// Should update on any of the file changes
							if ((network.networkScenario.mNetworkChangedFlags *
								 new SetOf<NetworkChangeEnumsSetEnum>(
										NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD,
										NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS,
										NetworkChangeEnumsSetEnum.NET_CHANGED_UNITS,
										NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO) != new SetOf<NetworkChangeEnumsSetEnum>()))
							{
								network.UpdateGeometry(false); //updatetextbuffer
							}
							else
								network.UpdateGeometryPartial();
						}

						// The UI refreshes only for the current project, without efNoUpdate, and
						// while NotifyProjectUpdated is true.
						if (ReferenceEquals(this, ProjectModel.CurrentProject) && !endFlags.Contains(EFlagsEnum.efNoUpdate) && CommonInterfacesInit.MainView != null)
						{
							var view = CommonInterfacesInit.MainView as ISynMainView;
							if (view != null && NotifyProjectUpdated)
							{
								log.Debug("Updating UI.");
								view.UpdateUI();
							}
						}
						// If any of the scenarios have a name change update the list.
						if (NetworkScenarios.Any(x => x.networkScenario.mNetworkChangedFlags.Contains(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD)))
						{
							ScenarioManagerModel.UpdateScenariosList();
						}
					}
				}
			}
			catch (Exception e)
			{
				ShowError("Error", "Error encountered while recalculating network.");
				log.Error($"EndTrans ({e.Message})");
			}

			ProjectModel.TransInCount--;
			log.Debug($"EndTransaction NewCount:({ProjectModel.TransInCount})");
			// Change flags are cleared only when the outermost transaction ends. Inner EndTrans
			// calls leave them in place for the outermost geometry pass to read.
			if (ProjectModel.TransInCount == 0) // actual end of transaction
			{
				NetworkScenarios.ForEach(n =>
				{
					n.networkScenario.mNetworkChangedFlags = new SetOf<NetworkChangeEnumsSetEnum>(); //clear dirty flags
					for (iNode = 1; iNode <= n.mMaxNodeId; iNode++)
					{
						var nodeTemp = n.nodes[iNode];
						if (nodeTemp != null)
							nodeTemp.nodeScenario.mNodeChangedFlags = new SetOf<ChangeEnumsSetEnum>();
					}
				}
				);
			}
		}

		#endregion

		#region Error Reporting

		/// <summary>
		/// Without an ISynMainView the message is dropped.
		/// </summary>
		public void ShowError(string module, string message)
		{
			var mainview = CommonInterfacesInit.MainView;
			if (mainview != null && mainview is ISynMainView)
			{
				(mainview as ISynMainView).ShowError(module, message);
			}
		}


		#endregion


		#region Undo Methods

		/// <summary>
		/// Records the given network as changing in the undo manager.
		/// </summary>
		public void SaveForUndo(TCNetwork net)
		{
			UndoManager.ChangingNetwork(net.NetworkID, EUndoType.utChanging);
		}

		#endregion
	}
}
