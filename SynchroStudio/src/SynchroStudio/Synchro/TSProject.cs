/*
 * Adds file locking, undo recording, autosave recovery and nested edit transactions on top of the
 * base project. BeginTrans and EndTrans share a global nesting counter: the outermost pair opens
 * and closes an undo record, recalculates every network, refreshes the UI and, once the count
 * drops to zero, clears all change flags. LoadFile and SetActiveNetwork run each network through a
 * load pass inside such a transaction. Autosave writes a side copy and records it under the
 * registry "recovery" key, which CheckRecovery and ClearAutoSave later read and reset.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using SynchroStudio.Common;
using SynchroStudio.Synchro.UndoManager;
using SynchroStudio.Models.V12.Core;
using AdditionalClasses;
using System.Windows.Input;
using SynNetworkSUnit;
namespace SynchroStudio.Synchro {
	public class TSProject : TCProject, IDisposable {
		/// <summary>
		/// The undo manager gets this project, so it can record and restore the project's networks.
		/// </summary>
		public TSProject(bool logging = false) : base(logging) {
			FileLock = new SynchroFileLock();
			UndoManager = new TUndoManager(this, logging);
		}


	    public SynchroFileLock FileLock;
		public TUndoManager UndoManager;

		private bool mUnsavedChanges = false;

		/// <summary>
		/// Reads true if any network is flagged as changed or the project flag is set; the setter
		/// pushes the same value to every network.
		/// </summary>
		public bool UnsavedChanges {
			get => NetworkScenarios.Any(n => n.mNetworkIsChanged) || mUnsavedChanges;
			set {
				// All is used only to visit each network; the lambda returns true so All never
				// stops early.
				NetworkScenarios.All(n => {
					n.mNetworkIsChanged = value;
					return true;
				});
				mUnsavedChanges = value;
			}
		}
		/// <summary>
		/// Undo history is dropped and the file lock released before the base clears the networks,
		/// so no lock or undo entry outlives the old data.
		/// </summary>
		public override void clear() {
			UndoManager.Clear();
			FileLock.Unlock();
			mUnsavedChanges = false;
			base.clear();
		}

		/// <summary>
		/// Switches networks inside an undo-recording transaction, carrying the old network's
		/// screen point and scale over to the new one so the view does not jump.
		/// </summary>
		public override void SetActiveNetwork(Guid networkId) {
			log.Debug($"Setting active network old({ActiveNetwork.NetworkID}) new({networkId}) ");
			linecalc6.PointInfo2D tmpNetworkScreenPoint = ActiveNetwork.mNetworkScreenPoint;
			short tmpFeetPer4Points = ActiveNetwork.mFeetPer4Points;

			BeginTrans(true);
			// Called before the base switch so the undo manager sees the network that is being
			// left.
			UndoManager.ChangingActiveNetwork();
			base.SetActiveNetwork(networkId);
			log.Debug("Active Network Set.");
			log.Debug("Performing load transaction for new network");
			FActiveNetwork.mNetworkScreenPoint = tmpNetworkScreenPoint;
			FActiveNetwork.mFeetPer4Points = tmpFeetPer4Points;
			// Node slots run from 1 to mMaxNodeId and may be null; every node is marked with the
			// load change before the second pass cleans any of them up.
			for (int i = 1; i <= FActiveNetwork.mMaxNodeId; i++) {
				if (FActiveNetwork.nodes[i] != null) {
					FActiveNetwork.nodes[i].AddToNodeCurrentChanges(GrapHelpUnit.ChangeEnumsSetEnum.dirLoad);
				}
			}
			for (int i = 1; i <= FActiveNetwork.mMaxNodeId; i++) {
				if (FActiveNetwork.nodes[i] != null) {
					ActiveNetwork.LGCleanUp(i);
				}
			}


			ActiveNetwork.CheckLinks();
			// These flags are added before EndTrans so the outermost end of the transaction sees
			// them.
			FActiveNetwork.networkScenario.mNetworkCurChanges += new SetOf<CommonConstants.NetworkChangeEnumsSetEnum>{
				CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO,
				CommonConstants.NetworkChangeEnumsSetEnum.NET_DONT_SET_DIRTY
			};
			EndTrans();
			log.Debug("Completed load transaction.");
			// Set after EndTrans, in braced GUID form ("B" gives "{xxxxxxxx-...}").
			SynTIADM.SynTIADMUnit.dmTIA.ScenarioID = ActiveNetwork.NetworkID.ToString("B");
			ActiveNetwork.SetFutureVolumes();
		}

		public TSNetwork ActiveNetwork => (TSNetwork)FActiveNetwork;
		public void AddNetwork(TSNetwork net) {
			base.AddNetwork(net);
		}
		public override TCNetwork AddNewNetwork() {
			// The new network logs only when this project's logger is not a NullLogger.
			var newNet = new TSNetwork(this, !(log is global::Common.Logging.NullLogger));
			AddNetwork(newNet);
			log.Debug($"Added new TSNetwork to project. NetworkCount: ({NetworkScenarios.Count()}) New NetworkID({newNet.NetworkID})");
			return newNet;
		}
		/// <summary>
		/// Clears the project, then loads CSV or native files with a wait cursor that is restored
		/// in finally; the Lite-mode and declined-open paths return from inside the try, so the
		/// error box at the end does not show them a second time.
		/// </summary>
		public Result LoadFile(string aFileName, bool aReadOnly, bool aLoadTIA) {
			clear();
			MVVMControllerUnit.TMVVMController.GetInstance().FreeViews();
			Result<int> Result;
			var originalCursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			try {
				if (Licensing.LicensingUnit.gAppMode == Licensing.eAppMode.emLite && Path.GetExtension(aFileName).ToLower() == ".csv") {
					var errStr = ("This is a read-only license of Synchro.\n"
						+ "Comma delimeted *.csv files can not be read.");
					if (CommonConstants.CommonConstantsUnit.MainView != null) {
						MessageBox.Show(errStr);
					}
					return Common.Result.Fail(errStr);
				}

				// A deny-all lock on a writable open asks the user; Cancel fails the load, OK
				// downgrades it to read-only.
				if (!aReadOnly && FileLock.GetMode(aFileName) == TSFileOpenMode.fomDenyAll) {
					if (CommonConstants.CommonConstantsUnit.MainView != null && SynCustMessageUnit.SynCustMessageUnitUnit.MessageDlgAsk("File can not be opened for exclusive use.\nIt may be in use by someone else or marked read-only.\nDo you want to open the file as read-only?", TMsgDlgType.mtInformation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "OpenRead") == MessageBoxResult.Cancel) {
						return Common.Result.Fail("Exclusive open declined.");
					}
					aReadOnly = true;
				}
				if (Path.GetExtension(aFileName).ToLower() == ".csv") {
					Result = ActiveNetwork.LoadCSVFile(aFileName);
				} else {
					try {
						// Any exception from the native loader becomes an "Unrecognized file
						// format." failure instead of escaping.
						Result = LoadFile(aFileName);
					} catch {
						Result = new Result<int>(0, false, "Unrecognized file format.");
					}
				}
				if (Result.Success) {
					// Read-only opens never take the lock, which later makes FileModeSaveCheck ask
					// before saving.
					if (!aReadOnly) {
						FileLock.Lock(aFileName);
					}
					SynTIADM.SynTIADMUnit.dmTIA.DoClearTIATables();
					// Each network gets the same load pass as SetActiveNetwork, but it ends with
					// efInUndo so no undo record is made, and mNetworkIsChanged is reset so a
					// freshly loaded file does not count as unsaved.
					foreach (var network in NetworkScenarios) {
						var ssNet = (TSNetwork)network;
						ssNet.BeginTrans(false);
						for (int i = 1; i <= network.mMaxNodeId; i++) {
							if (network.nodes[i] != null) {
								network.nodes[i].AddToNodeCurrentChanges(GrapHelpUnit.ChangeEnumsSetEnum.dirLoad);
							}
						}
						for (int i = 1; i <= network.mMaxNodeId; i++) {
							if (network.nodes[i] != null) {
								ssNet.LGCleanUp(i);
							}
						}

						ssNet.CheckLinks();
						ssNet.mNetworkIsChanged = false;
						ssNet.networkScenario.mNetworkCurChanges += CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD;
						ssNet.EndTrans(EFlagsEnum.efInUndo);
						if (aLoadTIA) {
							// ScenarioID is pointed at each network before its TIA import and
							// future volumes, so the data lands on the right scenario; the import
							// runs only when the stored XML is non-empty.
							if (ssNet.networkScenario.TIAXML != string.Empty) {
								SynTIADM.SynTIADMUnit.dmTIA.ScenarioID = ssNet.NetworkID.ToString("B");
								SynTIAXmlUnit.SynTIAXmlUnitUnit.ImportTIA(ssNet.networkScenario.TIAXML);
							}
							SynTIADM.SynTIADMUnit.dmTIA.ScenarioID = ssNet.NetworkID.ToString("B");
							ssNet.SetFutureVolumes(true, false);
							if (CommonConstants.CommonConstantsUnit.MainView != null && CommonConstants.CommonConstantsUnit.MainView is SynMainViewInterface.ISynMainView) {
								(CommonConstants.CommonConstantsUnit.MainView as SynMainViewInterface.ISynMainView).SetTIAEnabled(true);
							}
						}
						ClearAutoSave();
						UndoManager.Clear();
						SynTIAIntegrityThreadUnit.SynTIAIntegrityThreadUnitUnit.TIAIntegrityCheck();
						ssNet.FInitTimeTracker = true;
					}
					// The loop leaves ScenarioID on the last network, so it is reset to the active
					// one.
					if (aLoadTIA) {
						SynTIADM.SynTIADMUnit.dmTIA.ScenarioID = this.FActiveNetwork.NetworkID.ToString("B");
					}
				}
			} finally { Mouse.OverrideCursor = originalCursor; }
			// An error box appears only for a failure that carries text.
			if (!Result.Success && !String.IsNullOrEmpty(Result.Error)) {
				MessageBox.Show(Result.Error);
			}
			return Result;
		}
		/// <summary>
		/// When the stored state is 1, offers to load the autosave copy ("savefilename") and then
		/// sets FileName back to the original name, so later saves go to the original path. The
		/// state is reset to 0 whatever the answer, and the key is closed in finally.
		/// </summary>
		public bool CheckRecovery() {
			bool Result = false;
			string fullFilename = String.Empty;
			string filename = String.Empty;
			Result = false;

			var regSect = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect).CreateSubKey("recovery", true);
			try {
				if (regSect!=null && Convert.ToInt32(regSect.GetValue("state", 0))==1) {
					filename = Convert.ToString(regSect.GetValue("filename", string.Empty));
					if (MessageBox.Show(("Synchro was not closed properly.  Filename " + filename + " was not saved, would you like to recover this file?"), "Error", MessageBoxButton.YesNo, MessageBoxImage.Hand)==MessageBoxResult.Yes) {
						fullFilename = Convert.ToString(regSect.GetValue("savefilename", string.Empty));
						filename = Convert.ToString(regSect.GetValue("filename", string.Empty));
						if (LoadFile(fullFilename, false, true).Success) {
							FileName = filename;
							Result = true;
						}
					}
					if (regSect == null) 	{
						regSect = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect).CreateSubKey("recovery", true);
					}
					regSect.SetValue("state", 0, Microsoft.Win32.RegistryValueKind.DWord);
				}
			} finally {
				if (regSect != null) {
					regSect.Close();
				}
			}
			return Result;
		}

		/// <summary>
		/// Returns true at once when the file lock is held; otherwise the user must confirm with
		/// OK.
		/// </summary>
		public bool FileModeSaveCheck() {
			if (FileLock.Locked) {
				return true;
			}

			var multiUserString = ("This file was not opened with write privileges.\n"
				+ "It may have been modified by another user.\n"
				+ "Do you want to save anyways?");
			if (SynCustMessageUnit.SynCustMessageUnitUnit.MessageDlgAsk(multiUserString, TMsgDlgType.mtWarning, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "SaveRead") == MessageBoxResult.Cancel) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies only file-level settings, not networks.
		/// </summary>
		public void CopyFrom(TSProject proj) {
			FileName = proj.FileName;
			iniFileVersion = proj.iniFileVersion;
			bToBackup = proj.bToBackup;
			mSampleFileFlag = proj.mSampleFileFlag;
			mProjectFileVersion = proj.mProjectFileVersion;
		}
		/// <summary>
		/// Unlike SetActiveNetwork, this sets the active network directly, with no transaction,
		/// undo or view carry-over; it returns false when the ID is not found.
		/// </summary>
		public bool CopyToActive( Guid networkId)
		{
			TCNetwork copyntwk = NetworkScenarios.FirstOrDefault(n => n.NetworkID == networkId);
			if (copyntwk != null)
			{
				FActiveNetwork = copyntwk;
				return true;
			}
			return false;
		}
		#region IDisposable Support
		/// <summary>
		/// disposedValue makes repeat calls no-ops; the undo manager is disposed only on an
		/// explicit dispose, while the base is always called.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!disposedValue) {
				if (disposing) {
					UndoManager.Dispose();
				}
				base.Dispose(disposing);
				disposedValue = true;
			}
		}
		#endregion
		/// <summary>
		/// Skipped in light mode and when nothing is unsaved. An unnamed project saves to
		/// noname.sav; otherwise the extension becomes .sav, or .sa2 when the file already is .sav,
		/// so the copy never overwrites the project (plan.syn → plan.sav, plan.sav → plan.sa2).
		/// </summary>
		public void Autosave() {
			var reg = default(Microsoft.Win32.RegistryKey);
			var baseFilename = string.Empty;
			var finalFilename = string.Empty;
			if (NetworkUnitUnit.NotAllowedForLightMessage(false)) {
				return;
			}
			if (!UnsavedChanges) {
				return;
			}
			finalFilename = FileName;
			if (finalFilename == string.Empty) {
				finalFilename = "noname.sav";
			} else {
				var extension = Path.GetExtension(finalFilename);
				baseFilename = ".sav";
				if (extension == ".sav") {
					baseFilename = ".sa2";
				}
				finalFilename = Path.ChangeExtension(finalFilename, baseFilename);
			}
			SaveFile(finalFilename, string.Empty, false, 1, Guid.Empty, false);
			reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect).CreateSubKey("recovery",true);
			if (reg == null) {
				reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect).CreateSubKey("recovery",true);
			}
			// These three values are what CheckRecovery and ClearAutoSave read back: the original
			// name, the autosave path and state 1.
			reg.SetValue("filename", FileName, Microsoft.Win32.RegistryValueKind.String);
			reg.SetValue("savefilename", finalFilename, Microsoft.Win32.RegistryValueKind.String);
			reg.SetValue("state", 1, Microsoft.Win32.RegistryValueKind.DWord);
			reg.Close();
		}
		/// <summary>
		/// Remembers whether the lock was held and releases it so the target can be written. CSV
		/// saves need confirmation, write only the active network and leave UnsavedChanges as is,
		/// while native saves clear it on success. Either way the autosave copy is removed.
		/// </summary>
		public bool SaveFileEx(string fname, string OrigName, bool bAskWrite, int aFileType, Guid aScenarioID) {
			bool Result = false;
			SynCombinedFileUnit.TCombinedFile file = null;
			var fileLockLocked = false;
			Result = false;
			if (NetworkUnitUnit.NotAllowedForLightMessage(true)) {
				return Result;
			}
			fileLockLocked = FileLock.Locked;
			if (bAskWrite && !FileModeSaveCheck()) {
				return Result;
			}
			FileLock.Unlock();
			if (Path.GetExtension(fname).ToLower() == ".csv") {
				Result = false;
				if (SynCustMessageUnit.SynCustMessageUnitUnit.MessageDlgAsk("Saving file in CSV format will lose some data items.\nCSV format is intended for sharing data with other software.\nDo you still wish to save in CSV format?", TMsgDlgType.mtInformation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "SaveCSV") == MessageBoxResult.OK) {
					try 	{
						file = new SynCombinedFileUnit.TCombinedFile(ActiveNetwork);
						if (file.writeFile(fname) && CommonConstants.CommonConstantsUnit.MainView != null &&  CommonConstants.CommonConstantsUnit.MainView is SynMainViewInterface.ISynMainView) {
							(CommonConstants.CommonConstantsUnit.MainView as SynMainViewInterface.ISynMainView).WriteRecentFiles(fname);
						}
					}  finally	{
						DelphiFunctions.FreeAndNil( ref file);
					}
				}
			} else {
				Result = SaveFile(fname, OrigName, true, aFileType, aScenarioID);
				if (Result) {
					UnsavedChanges = false;
				}
			}

			ClearAutoSave();

			// A previously held lock is taken again on the new name after a successful save,
			// otherwise on the current FileName.
			if ( Result & fileLockLocked)  {
				FileLock.Lock(fname);
			} else if (fileLockLocked) {
				FileLock.Lock(FileName);
			}
			return Result;
		}
		/// <summary>
		/// Deletes the autosave file only when state is 1, then always writes state 0.
		/// </summary>
		public void ClearAutoSave() {
			string fname = string.Empty;
			Microsoft.Win32.RegistryKey reg = null;
			reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect).CreateSubKey("recovery", true);
			if (reg != null && Convert.ToInt32(reg.GetValue("state", 0)) == 1) {
				fname = Convert.ToString(reg.GetValue("savefilename", string.Empty));
				if (File.Exists(fname)) {
					DelphiFunctions.DeleteFile(fname);
				}
			}
			if (reg == null)  {
				reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect,true).CreateSubKey("recovery", true);
            }
			reg.SetValue("state", 0, Microsoft.Win32.RegistryValueKind.DWord);
			reg.Close();
		}
		/// <summary>
		/// The nesting counter is global, so nested calls from any project share it; only the
		/// outermost call (count 1) starts an undo record, and only for the current project.
		/// </summary>
		public override void BeginTrans(bool bRecordUndo) {
			SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount += 1;
			log.Debug($"BeginTransaction NewCount:({SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount})");
			if (SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount == 1) {
				if (bRecordUndo && this == CommonConstants.CommonConstantsUnit.gCurrentProject) {
					UndoManager.BeginUndoRecord();
				}
			}
		}
		/// <summary>
		/// Without a matching BeginTrans (count ≤ 0) this returns before the decrement, so the
		/// counter never goes negative. Each stage below catches its own errors, so the decrement
		/// always runs once the check is passed.
		/// </summary>
		public override void EndTrans(SetOf<EFlagsEnum> endFlags) {
			TCNode node;
			int i;
			try {
				if (SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount <= 0) {
					return;
				}
				// efForceOut collapses any nesting to 1, so this call acts as the outermost end.
				if (endFlags.Contains(EFlagsEnum.efForceOut) && SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount > 1) {
					SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount = 1;
				}
				try {
					// efInUndo, which the load pass uses, closes the transaction without ending an
					// undo record.
					if (SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount == 1 && !endFlags.Contains(EFlagsEnum.efInUndo) && this == CommonConstants.CommonConstantsUnit.gCurrentProject) {
						UndoManager.EndUndoRecord();
					}
				} catch (Exception e) {

					ShowError("Error", "Error encountered while recalculating network.");
					log.Error($"EndUndoRecord ({e.Message})");
				}
				try {
					// Recalculation runs at the outermost level or at any depth with efRecalc,
					// unless efNoRecalc is given; flows are recalculated unless efNoFlows is set.
					if ((SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount == 1) || endFlags.Contains(EFlagsEnum.efRecalc)) {
						if (!endFlags.Contains(EFlagsEnum.efNoRecalc)) {
							NetworkScenarios.ForEach((TCNetwork n) => {
								((TSNetwork)n).RecalculateNetwork(endFlags.Contains(EFlagsEnum.efRecalc), !endFlags.Contains(EFlagsEnum.efNoFlows));
								log.Debug($"Post recalc nodes: ({string.Join(",", n.nodes.Where(nd => nd != null).Select(nd => nd.mNodeId.ToString()))})");
							});
						}
					}
				} catch (Exception e) {
					ShowError("Error", "Error encountered while recalculating network.");
					log.Error($"EndTrans ({e.Message})");
				}
				if (SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount == 1) {
					// An empty intersection means neither efNoRecalc nor efNoUpdate was passed, so
					// the UI is refreshed.
					if ((new SetOf<EFlagsEnum> { EFlagsEnum.efNoRecalc, EFlagsEnum.efNoUpdate } * endFlags) == new SetOf<EFlagsEnum>()) {

						if (CommonConstants.CommonConstantsUnit.MainView != null && CommonConstants.CommonConstantsUnit.MainView is SynMainViewInterface.ISynMainView) {
							log.Debug($"Updating UI.");
							(CommonConstants.CommonConstantsUnit.MainView as SynMainViewInterface.ISynMainView).UpdateUI();
						}
					}
				}
			} catch (Exception e) {
				ShowError("Error", "Error encountered while recalculating network.");
				log.Error($"EndTrans ({e.Message})");
			}
			SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount -= 1;
			log.Debug($"EndTransaction NewCount:({SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount})");
			// Back at zero, every network's and node's change flags are reset, so the next
			// transaction starts with a clean set.
			if (SynNetworkSUnit.SynNetworkSUnitUnit.gTransInCount == 0) {
				NetworkScenarios.ForEach((TCNetwork n) => {
					n.networkScenario.mNetworkChangedFlags = new SetOf<CommonConstants.NetworkChangeEnumsSetEnum>();
					for (i = 1; i <= n.mMaxNodeId; i++) {
						node = n.nodes[i];
						if (node != null) {
							node.nodeScenario.mNodeChangedFlags = new SetOf<GrapHelpUnit.ChangeEnumsSetEnum>();
						}
					}
				});
			}
		}
		/// <summary>
		/// Does nothing when no main view exists, such as during headless runs.
		/// </summary>
		public void ShowError(string module, string message) {
			var mainView = CommonConstants.CommonConstantsUnit.MainView as SynMainViewInterface.ISynMainView;
			if (mainView != null) {
				mainView.ShowError(module, message);
			}
		}

		/// <summary>
		/// Stores the network's state as a "changing" undo entry.
		/// </summary>
		public void SaveForUndo(TCNetwork net) {
			this.UndoManager.ChangingNetwork(net.NetworkID, EUndoType.utChanging);
		}
	}
}
