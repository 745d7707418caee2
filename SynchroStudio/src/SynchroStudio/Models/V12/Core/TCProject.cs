/*
 * Holds a traffic network project: a list of network scenarios with one active network, Bing map
 * background settings, and the name of the file it came from. LoadFile reads the first line of a
 * file as a version tag. It then hands legacy and V11 files to converters, and reads V12 files
 * itself as serialized JSON blocks. SaveFile writes native V12 JSON or goes back through the V11
 * or V10 converters, chosen by file type. Both paths also read or write a side ini file whose path
 * is derived from FileName. Default network and ini values are loaded lazily from defaults.syn and
 * cached until a save to that file resets them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using AdditionalClasses;
using CelticWidgets.CWWizardUnit;
using CommonConfirmation;
using CommonConstants;
using DXFUnit;
using ErrorLogFrm;
using EVCDeploymentWizard;
using GrapHelpUnit;
using INetworkVisitorUnit;
using Licensing;
using linecalc6;
using ListWidgetPane;
using MappedFields;
using NetManagerUnit;
using NetworkUnit;
using SynCustMessageUnit;
using SynchroATMSInt;
using SynchroStudio.Common;
using SynchroStudio.Models.V12.Converters;
using SynchroStudio.Models.V12.Helpers;
using SynTIAXmlUnit;
using V11Converters;
using V12JSONConverter;
using static CommonConstants.CommonConstantsUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static NetworkUnit.NetworkUnitUnit;
using static SynTIAXmlUnit.SynTIAXmlUnitUnit;

namespace SynchroStudio.Models.V12.Core {
    /// <summary>
    /// Persisted through the field map built in BuildFieldMap; FActiveNetwork must always be a
    /// member of NetworkScenarios, which the constructor and clear() both maintain.
    /// </summary>
    public class TCProject : TBaseClass {
		/// <summary>
		/// Cached ini version of defaults.syn; 0 means not yet loaded, and the cache is reloaded on
		/// the next read of DefaultIniFileVersion or DefaultNetworkID.
		/// </summary>
		private int _DefaultIniFileVersion = 0;
        protected TCNetwork FActiveNetwork;
        public string FileName { get; set; } = string.Empty;
		/// <summary>
		/// Version number set by the last load. Values below 110 make GetSimINISectionName use bare
		/// section names, and make SaveFile convert the side ini file.
		/// </summary>
		public int iniFileVersion;
        /// <summary>
        /// Set true after a V12 load; the next allowed full save moves the existing file to a
        /// backup name once and then clears this flag.
        /// </summary>
        public bool bToBackup = false;
        public int mSampleFileFlag = 0;
        public int mProjectFileVersion = 120;
        public eBackgroundMapType BackgroundMapType;
        public bool LiveBingLabelInvisible;
        public SIM_LatLon saveBingAnchorLatLon;
        public System.Windows.Point saveBingAnchorPoint;
        public SIM_LatLon LiveBingAnchorLatLon;
        public System.Windows.Point LiveBingAnchorPoint;
        public List<TCNetwork> NetworkScenarios = new List<TCNetwork>();
		/// <summary>
		/// Guid.Empty means the defaults have not been cached yet.
		/// </summary>
		private Guid _DefaultNetworkID = Guid.Empty;

        /// <summary>
        /// Fixed at 10 slots: BuildFieldMap, LoadV12File and SaveFile all loop indices 0 to 9 over
        /// this array directly.
        /// </summary>
        public BingRegion[] BingRegions = new BingRegion[10];

        /// <summary>
        /// Creating one network up front keeps ActiveNetwork non-null from construction on.
        /// </summary>
        public TCProject(bool logging = false) : base(logging) {
            this.FActiveNetwork = AddNewNetwork();
        }
        public TCNetwork ActiveNetwork {
            get { return FActiveNetwork; }
        }

		public Guid DefaultNetworkID {
			get {
				CacheDefaultNetworkAndIniFile();
				return _DefaultNetworkID;
			}
			private set {
				_DefaultNetworkID = value;
			}
		}

		public int DefaultIniFileVersion {
			get {
				CacheDefaultNetworkAndIniFile();
            	return _DefaultIniFileVersion;
			}
			private set {
				_DefaultIniFileVersion = value;
			}
		}

		/// <summary>
		/// If either cached value is unset, loads defaults.syn into a temporary project and copies
		/// its active network ID and ini version. Any exception is swallowed and the values stay
		/// Empty or 0, so the next property read tries again.
		/// </summary>
		private void CacheDefaultNetworkAndIniFile() {
			if (_DefaultNetworkID == Guid.Empty || _DefaultIniFileVersion == 0) {             
				try {
					var defaultsProject = new TCProject();
					try {
						if(defaultsProject.LoadFile(SynchroCommonAppDataFolder() + @"defaults.syn").Success) {						 
							_DefaultNetworkID = defaultsProject.ActiveNetwork.NetworkID;
							_DefaultIniFileVersion = defaultsProject.iniFileVersion;
						}
					} finally {
						// The temporary project is released whether or not the load succeeded.
						DelphiFunctions.FreeAndNil(ref defaultsProject);
					}
				} catch(Exception) { } 
			}
		}

		/// <summary>
		/// Scans every scenario for a matching ID; an unknown ID leaves the active network
		/// unchanged without error.
		/// </summary>
		public virtual void SetActiveNetwork(Guid id) {
			foreach (TCNetwork net in NetworkScenarios) {
				if (id == net.NetworkID) {
					this.FActiveNetwork = net;
				}
			}
		}
		/// <summary>
		/// The duplicate check uses List.Contains on the object itself, not on NetworkID, and
		/// throws if the same network is added twice.
		/// </summary>
		public virtual void AddNetwork(TCNetwork net) {
			if (NetworkScenarios.Contains(net)) {
				throw new Exception(string.Format("Network ({0}) already exists in collection.",net.NetworkID)) ;
			}
			NetworkScenarios.Add(net);
		}

		/// <summary>
		/// The new network is created with this project as its owner before being added, so
		/// AddNetwork's duplicate check cannot fail here.
		/// </summary>
		public virtual TCNetwork AddNewNetwork() {
			var net = new TCNetwork(this);
			AddNetwork(net);
			log.Debug(string.Format("Warning: Added new TCNetwork to project. NetworkCount: ({0}) New NetworkID({1})", NetworkScenarios.Count(), net.NetworkID));				
			return net;
		}

		/// <summary>
		/// Returns null when no scenario has the given ID.
		/// </summary>
		public TCNetwork GetNetworkById(Guid networkId) {
			foreach(TCNetwork net in NetworkScenarios) {
				if (net.NetworkID == networkId) {
					return net;
				}
			}
			return null;
		}
		/// <summary>
		/// The caller's list is cleared first and then gets one entry per network, keyed by the
		/// NetworkID string with the scenario name attached as the object.
		/// </summary>
		public void GetScenarioNameList(ref TStringList aScenarios) {
			aScenarios.Clear();
			TNetworkScenario scenario;
			foreach (TCNetwork net in NetworkScenarios) {
				scenario = net.networkScenario;
				aScenarios.AddObject(net.NetworkID.ToString(), scenario.ScenarioName);                
			}
		}

		/// <summary>
		/// Registers the persisted members by name. Each BingRegions slot is mapped as a record
		/// holding a 20-character Name, two lat/lon points, zoom_level, Hidden and Used. The saved
		/// and live anchors follow as lat/lon and point records.
		/// </summary>
		protected override void BuildFieldMap() {
			base.BuildFieldMap();
			FieldMap.Add(new TIntegerField("mSampleFileFlag", this));
			FieldMap.Add(new TEnumField<eBackgroundMapType>("BackgroundMapType", this));
			FieldMap.Add(new TBooleanField("LiveBingLabelInvisible", this));
			TArrayField aBingRegions = new TArrayField<BingRegion>("BingRegions", this, 0);
			FieldMap.Add(aBingRegions);
			int jj;
			TRecordField itm;
			TRecordField recVal;
            for (jj = 0; jj <= 9; jj++) {
				// Null names are set to empty strings before mapping, so every mapped Name field
				// holds a string.
				if (BingRegions[jj].Name == null) {
					BingRegions[jj].Name = "";
				}
				itm = new TRecordField("Value", aBingRegions);
				aBingRegions.Add(itm);
				itm.Add(new TShortStringField("Name", itm.Value, 20));
				recVal = new TRecordField("MapPt1", itm.Value);
				itm.Add(recVal);
				recVal.Add(new TDoubleField("Latitude", recVal.Value));
				recVal.Add(new TDoubleField("Longitude", recVal.Value));
				recVal = new TRecordField("MapPt2", itm.Value);
				itm.Add(recVal);
				recVal.Add(new TDoubleField("Latitude", recVal.Value));
				recVal.Add(new TDoubleField("Longitude", recVal.Value));
				itm.Add(new TSmallIntField("zoom_level", itm.Value));
				itm.Add(new TBooleanField("Hidden", itm.Value));
				itm.Add(new TBooleanField("Used", itm.Value));
			}

			TRecordField saveAnchorLatLon = new TRecordField("saveBingAnchorLatLon", this);
			FieldMap.Add(saveAnchorLatLon);
			saveAnchorLatLon.Add (new TDoubleField("Latitude", saveAnchorLatLon.Value));
			saveAnchorLatLon.Add(new TDoubleField("Longitude", saveAnchorLatLon.Value));
			TRecordField recPOINT = new TRecordField("saveBingAnchorPoint", this);
			FieldMap.Add(recPOINT);
			// Point's X and Y are mapped to its backing members _x and _y.
			recPOINT.Add(new TLongIntField("X", "_x", recPOINT.Value));
			recPOINT.Add(new TLongIntField("Y", "_y", recPOINT.Value));
			TRecordField liveAnchorLatLon = new TRecordField("LiveBingAnchorLatLon", this);
			FieldMap.Add(liveAnchorLatLon);
			liveAnchorLatLon.Add(new TDoubleField("Latitude", liveAnchorLatLon.Value));
			liveAnchorLatLon.Add(new TDoubleField("Longitude", liveAnchorLatLon.Value));
			recPOINT = new TRecordField("LiveBingAnchorPoint", this);
			FieldMap.Add(recPOINT);
			recPOINT.Add(new TLongIntField("X", "_x", recPOINT.Value));
			recPOINT.Add(new TLongIntField("Y", "_y", recPOINT.Value));
		}
		public override eObjType objectType() {
			return eObjType.OT_PROJECT;
		}
		/// <summary>
		/// The project is visited first, then each non-null network in list order.
		/// </summary>
		public void Accept(TNetworkVisitorBase netVisitor) {
			netVisitor.Visit(this);
			foreach (TCNetwork net in this.NetworkScenarios) {
				if (net != null) {
					net.Accept(netVisitor);
				}
			}			
		}
		/// <summary>
		/// Disposes every network except the active one and resets file name, flags, background
		/// type and both Bing anchors. It then rebuilds the list with only the active network,
		/// whose scenario is reset and contents cleared; the active network object itself is kept.
		/// </summary>
		public override void clear() {
			this.FileName = String.Empty;
			this.mSampleFileFlag = 0;
			this.bToBackup = false;
			foreach (TCNetwork net in NetworkScenarios) {
				if (net != null & net != ActiveNetwork) {
					net.Dispose();
				}
			}
			this.BackgroundMapType = eBackgroundMapType.bmtLive;
			this.LiveBingLabelInvisible = false;
			this.ClearOfflineBingAnchor();
			this.ClearLiveBingAnchor();
			// The old list is replaced rather than emptied, so the disposed networks are simply
			// dropped.
			this.NetworkScenarios = new List<TCNetwork>();
			this.FActiveNetwork.networkScenario.clear();
			this.FActiveNetwork.networkScenario.SetInitialValues();
			this.NetworkScenarios.Add(FActiveNetwork);			
			this.ActiveNetwork.clear();
		}
		/// <summary>
		/// The active network is never deleted; passing it is silently ignored.
		/// </summary>
		public void DeleteInactiveNetwork(TCNetwork net) {
			if (net != this.ActiveNetwork) {
				NetworkScenarios.Remove(net);
				DelphiFunctions.FreeAndNil(ref net);
			}
		}
		/// <summary>
		/// Returns the loaded file version on success. Legacy tags 4 to 10.1 are imported into
		/// ActiveNetwork through V10Converter; 11.0 goes through V11Converter for the whole
		/// project; 12.0 uses LoadV12File. Failures from the converters carry an empty message.
		/// </summary>
		public Result<int> LoadFile(String aFileName) {
			if (!System.IO.File.Exists(aFileName)) {				
				return Result.Fail<int>("File '" + aFileName + "' does not exist.");
			}
			var versionIdResult = GetVersionId(aFileName);
			if (versionIdResult.Success) {
				string versionTag = versionIdResult.Value;
				if (versionTag == SIM_FILE_VERSION_4_TAG || versionTag == SIM_FILE_VERSION_6_TAG 
					|| versionTag == SIM_FILE_VERSION_7_TAG || versionTag == SIM_FILE_VERSION_9_TAG 
					|| versionTag == SIM_FILE_VERSION_9_1_TAG || versionTag == SIM_FILE_VERSION_10_1_TAG) {
					V10Converter v10Converter = new V10Converter(ActiveNetwork);
					try {
						// The legacy loader reports the file version as a positive number and
						// failure as zero or less.
						int fileVersion = v10Converter.legacyNetwork.LoadFile(aFileName);
						if (fileVersion > 0) {
							v10Converter.ImportFromLegacy();
							FileName = aFileName;
							iniFileVersion = fileVersion;
							return Result.Ok(fileVersion);
						} else {
							return Result.Fail<int>("");
						}
					} finally { DelphiFunctions.FreeAndNil(ref v10Converter); }
				} else if (versionTag == SIM_FILE_VERSION_11_0_TAG) {
					V11Converter v11Converter = new V11Converter(this);
					try {
						int fileVersion = v11Converter.v11Net.LoadFile(aFileName);
						if (fileVersion > 0) {
							// For V11 files the stored version comes from ImportFromV11, replacing
							// the one the raw load returned.
							fileVersion = v11Converter.ImportFromV11();
							FileName = aFileName;
							iniFileVersion = fileVersion;
							return Result.Ok(fileVersion);
						} else {
							return Result.Fail<int>("");
						}
					} finally { DelphiFunctions.FreeAndNil(ref v11Converter); }
				} else if (versionTag == SIM_FILE_VERSION_12_0_TAG) {
					// LoadV12File sets FileName itself, and iniFileVersion is updated even when it
					// returns 0.
					int fileVersion = LoadV12File(aFileName);					
					iniFileVersion = fileVersion;
					if (fileVersion > 0) {
						return Result.Ok(fileVersion);
					}
					return Result.Fail<int>("");
				} else {
					return Result.Fail<int>("Unrecognized file format.");					
				}
			} else {
				return Result.Fail<int>(versionIdResult.Error);
			}
		}		

		/// <summary>
		/// Returns 120 on success and 0 on an empty name or any exception. The project is cleared
		/// first, and only blocks named "project" are imported as JSON into this object. Background
		/// objects are then read from the side ini file, and with a main view the Bing anchors are
		/// applied and offline regions downloaded.
		/// </summary>
		int LoadV12File(String aFileName) {
			DXFUnit.DBufferedFile asc = null;
			int Result = 0;
			// An empty name returns before the wait cursor is set.
			if (aFileName == string.Empty) {
				return Result;
			}
			int i;
			Cursor savedCursor;
			savedCursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			try {
				if (MainView != null) {
					MainView.SetStatus("Loading File", 0);
				}
				
				// Clearing before reading makes the file replace the current project rather than
				// merge into it.
				clear();
				var syf = new TSynchroFile();
				syf.OpenRead(aFileName);
				syf.ReadHeader();
				TStringList locbuffer = new TStringList();
				while (!syf.EOF()) {
					TSerializedBlock b = syf.GetNextBlock();
					if (b.Name == "project") {
						TJSONConverter rt = new TJSONConverter(this);
						rt.ImportFromJSON(b.AsString);
					}
					b = null;
				}
				syf.Dispose();
				FileName = aFileName;
				bToBackup = true;
				Result = 120;
				// The side ini path comes from FileName, so this must follow the assignment above.
				MemIniFile ini = CreateNetIniFileObject();
				ActiveNetwork.mNetBackObjList.ReadFromSTX(ini, "Back70:");
				ini.Dispose();
				if (MainView != null)
				{
					MainView.SetStatus("Loading BING Images", 0);
					MainView.NetManager().SetBingAnchor(saveBingAnchorLatLon);
					MainView.NetManager().SetMapAnchor(saveBingAnchorPoint);
					bool hasBingRegions = false;
					// The saved cursor is shown while regions download, then the wait cursor is
					// restored for the rest of the load.
					Mouse.OverrideCursor = savedCursor;
					for (i = 0; i <= 9; i++)
					{
						if (BingRegions[i].Used)
						{
							hasBingRegions = true;
						}
					}
					// Regions are downloaded only for an offline background with at least one slot
					// marked Used.
					if (BackgroundMapType == eBackgroundMapType.bmtOffline && hasBingRegions)
					{
						MainView.BingInteraction().DownloadAllRegions(true);
					}
					MainView.SetStatus(string.Empty,0);
					Mouse.OverrideCursor = Cursors.Wait;
				}
			} catch (Exception) {
				Result = 0;
				Mouse.OverrideCursor = savedCursor;
				if (asc != null) {
					asc.Dispose();
					asc = null;
					clear();
					System.Windows.MessageBox.Show("File Read Error " + aFileName, "Warning", MessageBoxButton.OK,
						MessageBoxImage.Warning);
				} else {
					clear();
        			System.Windows.MessageBox.Show("File '" + aFileName + "' can't be opened or read.", "Warning", MessageBoxButton.OK,
        				MessageBoxImage.Warning);
				}
			} finally {
				// The cursor and status bar are restored on every path, including failure.
				Mouse.OverrideCursor = savedCursor;
				if (MainView != null)
				{
					MainView.ClearStatus();
				}
			}
			return Result;
		}

		/// <summary>
		/// Reads only the first line of the file as the version tag; a nonzero OpenRead result is
		/// treated as a read failure.
		/// </summary>
		Result<String> GetVersionId(string fileName) {
			DXFUnit.DBufferedFile asc;
			string ln = String.Empty;
			
			asc = new DBufferedFile();
			try {
				if (asc.OpenRead(fileName) != 0) {
					asc.Dispose();
					asc = null;
					return Result.Fail<string>("File read error.");
				} else {
					asc.ReadString(ref ln);
					asc.Dispose();
					return Result.Ok(ln);
				}
			} catch (System.Exception ) {
				if (asc != null) {
					asc.Dispose();
					asc = null;
					return Result.Fail<string>("File Read Error.");
				} else {
					return Result.Fail<string>("File '" + fileName + "' can't be opened or read.");
				}
			}
		}

		/// <summary>
		/// Builds an ini section name for the active network. For example, prefix "Sim" with
		/// iniFileVersion 120 gives "Sim-{guid}" in braced "B" format, and "Map_" gives
		/// "Map_{guid}" with no dash. Files below 110 give just "Sim" unless bLoadDefault is set.
		/// On load, a missing network section falls back to the bare prefix.
		/// </summary>
		public string GetSimINISectionName 
			(string aSectionPrefix, IniFile aIniFile = null, bool bLoad = false, bool bLoadDefault = false) {
			string Result = string.Empty;
			string delimiter = string.Empty;
			string netIdStr = string.Empty;
			if (iniFileVersion < 110 && !bLoadDefault) {
				Result = aSectionPrefix;
			} else {
				// The prefix must be non-empty on this path, since its last character is indexed.
				if (aSectionPrefix [aSectionPrefix.Length - 1] == '_') {
					delimiter = "";
				} else {
					delimiter = "-";
				}
				if (bLoad) {
					if (bLoadDefault) {
						// Default loads use the cached defaults.syn values, which may trigger
						// loading that file.
						if(DefaultIniFileVersion < 110) {
							Result = aSectionPrefix;
						} else {
							Result = aSectionPrefix + delimiter + DefaultNetworkID.ToString("B");
						}
					} else {
						Result = aSectionPrefix + delimiter + ActiveNetwork.NetworkID.ToString("B");
						if (aIniFile != null && !aIniFile.SectionExists(Result)) {
							// Look for old section name
							Result = aSectionPrefix;
						}
					}
				} else {
					Result = aSectionPrefix + delimiter + ActiveNetwork.NetworkID.ToString("B");
				}
			}
			return Result;
		}		
		/// <summary>
		/// Counts nodes at indices 1 to mMaxNodeId inclusive that are intersections; index 0 is not
		/// checked.
		/// </summary>
		public int CountIntersections() {
			int Result = 0;
			
			for (var jj = 1; jj <= ActiveNetwork.mMaxNodeId; jj++) {
				if (ActiveNetwork.nodes[jj] is TCIntersection) {
					Result += 1;
				}
			}
			return Result;
		}
		/// <summary>
		/// aFileType 1 writes native V12 JSON, 2 exports through V11Converter, and any other value
		/// goes through V10Converter with the type passed on. It returns false on refusal or
		/// failure. The order is: template and format checks, Bing preparation, backup, temporary
		/// switch of the active network, write, side ini update, then restoring the original
		/// network.
		/// </summary>
		public bool SaveFile(string fname, string origName, bool bAllowBackup, int aFileType
			, Guid aNetworkID, bool aPartialSave) {
			bool Result = false;
            TSynchroFile asf = null;
			string backupTIAFileName;
			int ii;
			
			if (NotAllowedForLightMessage(true)) {
				return Result;
			}
			
			// Templates (.tf) may hold at most one intersection; the message is shown only when a
			// main view exists.
			if (Path.GetExtension(fname).ToLower() == ".tf" && CountIntersections() > 1) {
				if (MainView != null)
				{
					System.Windows.MessageBox.Show("Templates may not be comprised of more than one intersection.");
				}
				return Result;
			}
			
			if (Path.GetExtension(fname).ToLower() == ".sy7" && MainView != null) {
				if(SynCustMessageUnitUnit.MessageDlgAsk
					("Saving file in Synchro 6 format will lose some new data items.\nItems include linked backgrounds, detector settings, simulation settings.\nDo you still wish to save in version 6 format?"
					        , TMsgDlgType.mtInformation, (SetOf<TMsgDlgBtn>)TMsgDlgBtn.mbOK
                            , TMsgDlgBtn.mbYes, "Save6") == MessageBoxResult.Cancel) {
					return Result;
				}
			}
			
			// Only for legacy types above 2, non-.sav files and full saves. With no background,
			// the offline anchor is cleared and every region marked unused. With a live map, an
			// unset offline anchor is copied from the live one and the user must confirm.
			if (aFileType > 2 && Path.GetExtension(fname).ToLower() != ".sav" && !aPartialSave) {
				if (BackgroundMapType == eBackgroundMapType.bmtNone) { // Background with no Bing Map
					ClearOfflineBingAnchor();
					for(ii = 0; ii <= 9; ii++) {
						this.BingRegions[ii].Used = false;
					}
					// Goes on to save v10 format
				} else if(BackgroundMapType == eBackgroundMapType.bmtLive) {  // Live Bing 
                    if (!IsOfflineBingAnchorSet()) {
						saveBingAnchorLatLon.Latitude = LiveBingAnchorLatLon.Latitude;
						saveBingAnchorLatLon.Longitude = LiveBingAnchorLatLon.Longitude;
						saveBingAnchorPoint.X = LiveBingAnchorPoint.X;
						saveBingAnchorPoint.Y = LiveBingAnchorPoint.Y;
					}
					string msg = "Live map cannot be saved in the v10 format. Continue?";
                    if (MainView != null && CommonConfirmationUnit.ShowConfirmation(MainView.GetForm(), msg) == false)
                        return Result;
				}
			}

			// An existing backup is deleted before the file is renamed to it. If the rename fails,
			// the error is logged and the save aborts. The flag is then cleared, so only the first
			// save after a load makes a backup.
			if (this.bToBackup & bAllowBackup && !aPartialSave) {
				if (File.Exists(fname)) {
					backupTIAFileName = GrapHelpUnitUnit.MakeBackupName(fname);
					if (File.Exists(backupTIAFileName)) {
						DelphiFunctions.DeleteFile(backupTIAFileName);
					}
					try {
						System.IO.File.Move(fname, backupTIAFileName);
					} catch (Exception) {
						ErrorLogFrmUnit.AddError("Save", fname + " can not be renamed");
						return Result;
					}
				}
				this.bToBackup = false;
			}
			Cursor savedCursor;
			savedCursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			Guid keep_netId = Guid.Empty;
			// A different requested network is made active for the write; keep_netId records the
			// original so it can be restored afterwards.
			if (aNetworkID != Guid.Empty && aNetworkID != ActiveNetwork.NetworkID) {
				keep_netId = ActiveNetwork.NetworkID;
				SetActiveNetwork(aNetworkID);
			}
			
			try {
				if (MainView != null)
				{
					MainView.SetStatus("Saving File", 0);
				}
				
				if (aFileType == 1) {
					try {
						asf = new TSynchroFile();
                        if (!asf.OpenWrite(fname)) {
							DelphiFunctions.FreeAndNil(ref asf);
							return Result;
						}
						// Sample mode stamps the file with the sample flag; otherwise the flag is
						// reset to 0.
						if (LicensingUnit.gAppMode == eAppMode.SampleMode) {
							this.mSampleFileFlag = SIM_SAMPLE_FILE_FLAG;
						} else {
							this.mSampleFileFlag = 0;
						}
						mProjectFileVersion = 120;
						asf.WriteHeader(SIM_FILE_VERSION_12_0_TAG);
						var blockJson = new TSerializedBlock("project");
						TJSONConverter tj = new TJSONConverter(this);
						// The exporter is told whether a specific network was requested.
						blockJson.AsString = tj.ExportToJSON((aNetworkID != Guid.Empty));
						tj = null;
						asf.WriteBlock(blockJson);
						blockJson = null;
						DelphiFunctions.FreeAndNil(ref asf);
						if (MainView != null) {
							// Map settings are saved only for a full save of the network shown in
							// the main view.
							if (!aPartialSave && ActiveNetwork == MainView.GetNetwork() && MainView.NetManager() != null) {
								MainView.NetManager().SaveMapSettings();
							}
						}

						// GetNetIniFilePath still uses the old FileName here, which is why
						// FileName is updated only further down; the old side file is converted to
						// the new .SIM path.
						if (origName != fname || iniFileVersion < 110) {
							//  Save Or SaveAs.  Old name different from new so move satellite imagery data to the new
							//  file data
							string oldSimFilePath = GetNetIniFilePath();
							if (File.Exists(oldSimFilePath)) {
								NetManagerUnitUnit.ConvertMapSettingsIniFile(oldSimFilePath
									, Path.ChangeExtension(fname, ".SIM"), iniFileVersion >= 110, true);
							}
						}
						// FileName changes only when no network was specified and the target is
						// not a .sav or .sa2 file.
						if (aNetworkID == Guid.Empty) { // allow change of file name if Network was not specified
							string extension1 = Path.GetExtension(fname);
							if (extension1 != ".sav" && extension1 != ".sa2") {
								FileName = fname;
							}
						}
						Result = true;
					} catch (System.Exception) {
						if (asf != null) {
     						asf.Dispose();
							System.Windows.MessageBox.Show("File Write Error " + fname, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
						} else {
							System.Windows.MessageBox.Show("File '" + fname + "' could not be opened or created.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
						}
						Result = false;
					}
				} else if (aFileType == 2) {
					V11Converter v11converter = new V11Converter(this);
					try {
						v11converter.ExportToV11(aNetworkID);
						string tia = (!aPartialSave) ? ExportTIAXML(ActiveNetwork.NetworkID.ToString("B")) : string.Empty;
						Result = v11converter.v11Net.SaveFile(fname, origName, bAllowBackup, 1, aNetworkID, aPartialSave, iniFileVersion);
					} finally {
						DelphiFunctions.FreeAndNil(ref v11converter);
					}
				} else {
					V10Converter v10converter = new V10Converter(ActiveNetwork);
					try {
						v10converter.ExportToLegacy();
						var tia = (!aPartialSave) ? ExportTIAXML(ActiveNetwork.NetworkID.ToString("B")) : string.Empty;
						Result = v10converter.legacyNetwork.SaveFile(fname, origName, bAllowBackup, aFileType, tia);
					} finally {
						DelphiFunctions.FreeAndNil(ref v10converter);
					}
				}
				// After a successful full save, the network is marked unchanged, and its
				// background objects and scene centre are written to the "Back70:" section of the
				// side ini file for the current FileName.
				if (Result && !aPartialSave) {
					ActiveNetwork.mNetworkIsChanged = false;
					MemIniFile ini = CreateNetIniFileObject();
					ActiveNetwork.mNetBackObjList.WriteToSTX(ini, "Back70:");
					ini.WriteString("Back70:", "CenterX",
						ActiveNetwork.mSceneCenter.x.ToString());
					ini.WriteString("Back70:", "CenterY",
						ActiveNetwork.mSceneCenter.y.ToString());
					ini.Dispose();
				}
				if (keep_netId != Guid.Empty && keep_netId != ActiveNetwork.NetworkID) {
					SetActiveNetwork(keep_netId);
				}
			} finally {
				// Saving to defaults.syn resets the cached defaults, so the next read reloads
				// them.
				if (FileName == SynchroCommonAppDataFolder() + @"defaults.syn") {                    
					DefaultNetworkID = Guid.Empty;
					DefaultIniFileVersion = 0;
				}
				Mouse.OverrideCursor = savedCursor;
				if (MainView != null)
				{
					MainView.ClearStatus();
				}
			}
			return Result;
		}

		public void ClearOfflineBingAnchor() {
			saveBingAnchorLatLon.Latitude = 0.0;
			saveBingAnchorLatLon.Longitude = 0.0;
		}

		/// <summary>
		/// Latitude and longitude both exactly 0.0 count as unset, so a real anchor at 0,0 is also
		/// treated as unset.
		/// </summary>
		public bool IsOfflineBingAnchorSet() {
			bool Result = true;
			if (saveBingAnchorLatLon.Latitude == 0.0 && saveBingAnchorLatLon.Longitude == 0.0) {
				Result = false;
			}
			return Result;
		}

		/// <summary>
		/// Valid means set and within plus or minus the maximum latitude and longitude, with the
		/// limits themselves accepted.
		/// </summary>
		public bool IsOfflineBingAnchorValid() {
			bool result = IsOfflineBingAnchorSet();
			if (result) {
				if (saveBingAnchorLatLon.Latitude > GrapHelpUnitUnit.SIM_MAX_LATITUDE ||
				    saveBingAnchorLatLon.Latitude < -GrapHelpUnitUnit.SIM_MAX_LATITUDE ||
				    saveBingAnchorLatLon.Longitude > GrapHelpUnitUnit.SIM_MAX_LONGITUDE ||
				    saveBingAnchorLatLon.Longitude < -GrapHelpUnitUnit.SIM_MAX_LONGITUDE) {
					result = false;
				}
			}
			return result;
		}

		public void ClearLiveBingAnchor() {
			LiveBingAnchorLatLon.Latitude = 0;
			LiveBingAnchorLatLon.Longitude = 0;
		}

		public bool IsLiveBingAnchorSet() {
			bool Result = true;
			if (LiveBingAnchorLatLon.Latitude == 0.0 && LiveBingAnchorLatLon.Longitude == 0.0) {
				Result = false;
			}
			return Result;
		}

		public bool IsLiveBingAnchorValid() {
			bool result = IsLiveBingAnchorSet();
			if (result) {
				if (LiveBingAnchorLatLon.Latitude > GrapHelpUnitUnit.SIM_MAX_LATITUDE ||
				    LiveBingAnchorLatLon.Latitude < -GrapHelpUnitUnit.SIM_MAX_LATITUDE ||
				    LiveBingAnchorLatLon.Longitude > GrapHelpUnitUnit.SIM_MAX_LONGITUDE ||
				    LiveBingAnchorLatLon.Longitude < -GrapHelpUnitUnit.SIM_MAX_LONGITUDE) {
					result = false;
				}
			}
			return result;
		}
		/// <summary>
		/// Disposes every network, including the active one, before the base class; All is used
		/// only to visit each element, since the lambda always returns true.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!disposedValue) {
				if (disposing) {
					this.NetworkScenarios.All(n => {
						n.Dispose();						
						return true;
					});                    
				}                
				base.Dispose(disposing);
				disposedValue = true;
            }
        }
		public virtual void BeginTrans(bool bRecordUndo) { }
		public virtual void EndTrans(SetOf<EFlagsEnum> endFlags) { }

		/// <summary>
		/// A file ending .sy6 maps to .st6 and .sy7 to .st7; any other extension maps to .sim, so
		/// "net.syn" gives "net.sim". With no file name, nofile.sim in the local app data folder is
		/// used.
		/// </summary>
		public string GetNetIniFilePath() {
			string result;
			if (FileName != string.Empty) {
				if (Path.GetExtension(FileName).ToLower() == ".sy6") {
					result = Path.ChangeExtension(FileName, ".st6");
				} else if (Path.GetExtension(FileName).ToLower() == ".sy7") {
					result = Path.ChangeExtension(FileName, ".st7");
				} else {
					result = Path.ChangeExtension(FileName, ".sim");
				}
			} else {
				result = SynchroLocalAppDataFolder() + @"nofile.sim";
			}
			return result;
		}

		/// <summary>
		/// AutoSave is enabled; LoadV12File and SaveFile dispose the returned object after use.
		/// </summary>
		public MemIniFile CreateNetIniFileObject() {
			return new MemIniFile(GetNetIniFilePath()){AutoSave = true };
		}
	}
}
