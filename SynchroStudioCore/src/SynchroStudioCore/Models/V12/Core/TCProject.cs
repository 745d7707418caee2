/*
 * Holds a project made of one or more scenario networks, one of which is active, along with
 * project-wide background-map settings, a saved and a live map anchor, and a fixed table of ten
 * map regions. LoadFile reads the version tag at the start of a file and sends it to a legacy
 * converter, a V11 converter, or the native block reader, which clears the project and imports
 * each "project" JSON block. SaveFile mirrors this by file type and can save one chosen network by
 * making it active for the duration. BuildFieldMap registers the mapped fields for these settings.
 * The active network also drives settings section names and the simulation constants set by
 * SetupProjectConstants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Identification;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Converters;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Models.V12.Core
{
    public class TCProject : TBaseClass
    {
        /// <summary>
        /// Backing field for ActiveNetwork. The constructor sets it to a freshly added network, and
        /// clear() keeps this same instance rather than replacing it.
        /// </summary>
        protected TCNetwork FActiveNetwork;
        public SynchroProjectModel ProjectModel { get; private set; }
        public ScenarioManagerModel ScenarioManagerModel { get; private set; }
        /// <summary>
        /// Version recorded by the last load. Values below 110 make GetSimINISectionName fall back
        /// to bare section prefixes and make SaveFile run a settings conversion. A native load
        /// reports 120.
        /// </summary>
        public int iniFileVersion;
        /// <summary>
        /// Set by a native load and cleared by clear() and by the backup step in SaveFile, so only
        /// the first backup-enabled save after a load renames the existing file.
        /// </summary>
        public bool bToBackup;
        /// <summary>
        /// Set by SaveFile before each native write: the sample flag constant in sample-making
        /// mode, otherwise 0.
        /// </summary>
        public int mSampleFileFlag;
        public eBackgroundMapType BackgroundMapType;
        public bool LiveBingLabelInvisible;
        /// <summary>
        /// Background objects, read from and written to the project's settings object under the
        /// "Back70:" section.
        /// </summary>
        public SimBackObjList mNetBackObjList;
        /// <summary>
        /// Anchor written into the file. A latitude and longitude of both zero counts as unset (see
        /// IsOfflineBingAnchorSet).
        /// </summary>
        public LatLon saveBingAnchorLatLon;
        public SynchroPoint saveBingAnchorPoint;
        /// <summary>
        /// Live anchor; on a live-map save it is copied into the saved anchor when the saved anchor
        /// is unset.
        /// </summary>
        public LatLon LiveBingAnchorLatLon;
        public SynchroPoint LiveBingAnchorPoint;

        public Guid SynchroProjectSessionId => ProjectModel.ProjectSessionId;

        /// <summary>
        /// True when any scenario has pending changes. The setter uses All with a lambda that
        /// always returns true only so the assignment reaches every network; All stops at the first
        /// false, so the true return is what keeps it walking the whole list.
        /// </summary>
        public bool UnsavedChanges
        {
            get => NetworkScenarios.Any(n => n.mNetworkIsChanged);
            set => NetworkScenarios.All(n => 
            {
                n.mNetworkIsChanged = value;
                return true;
            });
        }

        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Owns every scenario network. clear() rebuilds it so that it holds only the active
        /// network.
        /// </summary>
        public List<TCNetwork> NetworkScenarios = new List<TCNetwork>();

        /// <summary>
        /// Reset to 120 before each native save.
        /// </summary>
        public int mProjectFileVersion = 120;
        /// <summary>
        /// Fixed at ten entries; BuildFieldMap, LoadV12File and SaveFile all loop over indexes 0 to
        /// 9.
        /// </summary>
        public BingRegion[] BingRegions = new BingRegion[10];

        /// <summary>
        /// Order matters here: the background list and the first network exist before the scenario
        /// manager is built, so UpdateScenariosList runs only once NetworkScenarios already holds a
        /// network and FActiveNetwork is set.
        /// </summary>
        public TCProject(SynchroProjectModel synchroProjectModel, bool logging = false) : base(logging)
        {
            ProjectModel = synchroProjectModel;
            mNetBackObjList = new SimBackObjList(synchroProjectModel);
            FActiveNetwork = AddNewNetwork();
            ScenarioManagerModel = new ScenarioManagerModel(this);
            ScenarioManagerModel.UpdateScenariosList();
        }

        public TCNetwork ActiveNetwork => FActiveNetwork;

        /// <summary>
        /// Makes the scenario with the given ID active and tells the scenario manager the old and
        /// new IDs. An unknown ID leaves the active network unchanged and sends no notification; a
        /// null manager is skipped.
        /// </summary>
        public virtual void SetActiveNetwork(Guid id)
        {
            foreach (var item in NetworkScenarios)
            {
                if (id == item.NetworkID)
                {
                    var oldActive = FActiveNetwork;
                    FActiveNetwork = item;
                    ScenarioManagerModel?.OnActiveScenarioChanged(oldActive.NetworkID, FActiveNetwork.NetworkID);
                    return;
                }
            }
        }

        /// <summary>
        /// The duplicate check is List.Contains on the object itself, not a lookup by NetworkID.
        /// Adding an instance already in the list throws.
        /// </summary>
        public virtual void AddNetwork(TCNetwork net)
        {
            if (NetworkScenarios.Contains(net))
                throw new Exception($"Network ({net.NetworkID}) already exists in collection.");
            NetworkScenarios.Add(net);
        }

        /// <summary>
        /// Creates an empty network bound to this project, registers it through AddNetwork, and
        /// logs the new count and ID at debug level.
        /// </summary>
        public virtual TCNetwork AddNewNetwork()
        {
            var newNet = new TCNetwork(this, false);
            AddNetwork(newNet);
            log.Debug($"Warning: Added new TCNetwork to project. NetworkCount: ({NetworkScenarios.Count()}) New NetworkID({newNet.NetworkID})");

            return newNet;
        }

        /// <summary>
        /// Retrieve network from project by NetworkId. If not found Null will be returned.
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        public TCNetwork GetNetworkById(Guid networkId)
        {
            foreach (var item in NetworkScenarios)
            {
                if (item.NetworkID == networkId)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Clears the caller's list, then adds one entry per network in list order: the network ID
        /// as text, with the scenario name attached as the entry's object.
        /// </summary>
        public void GetScenarioNameList(ref TStringList aScenarios)
        {
            aScenarios.Clear();
            foreach (var item in NetworkScenarios)
            {
                var network = item.networkScenario;
                aScenarios.AddObject(item.NetworkID.ToString(), network.ScenarioName);
            }
        }

        /// <summary>
        /// Extends the base mapping with the sample flag, map type, label visibility, the region
        /// table and the four anchor records, in that order.
        /// </summary>
        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(mSampleFileFlag), this));
            FieldMap.Add(new TEnumField<eBackgroundMapType>(nameof(BackgroundMapType), this));
            FieldMap.Add(new TBooleanField(nameof(LiveBingLabelInvisible), this));

            // Array field over the region table; each loop pass adds one record with the same
            // layout: a name of up to 20 characters, two latitude/longitude points, zoom level,
            // and the Hidden and Used flags.
            var bingRegionsMap = new TArrayField<BingRegion>(nameof(BingRegions), this, 0);
            FieldMap.Add(bingRegionsMap);
            for (int i = 0; i <= 9; i++)
            {
                // A null region name is replaced with an empty string before its field is mapped,
                // so every region has a non-null name once the map is built.
                if (BingRegions[i].Name == null) BingRegions[i].Name = "";
                var newBingRegion = new TRecordField($"Value", bingRegionsMap);
                bingRegionsMap.Add(newBingRegion);
                newBingRegion.Add(new TShortStringField(nameof(BingRegion.Name), newBingRegion.Value, 20));

                var latLonRecord = new TRecordField("MapPt1", newBingRegion.Value);
                newBingRegion.Add(latLonRecord);
                latLonRecord.Add(new TDoubleField("Latitude", latLonRecord.Value));
                latLonRecord.Add(new TDoubleField("Longitude", latLonRecord.Value));
                latLonRecord = new TRecordField("MapPt2", newBingRegion.Value);
                newBingRegion.Add(latLonRecord);
                latLonRecord.Add(new TDoubleField("Latitude", latLonRecord.Value));
                latLonRecord.Add(new TDoubleField("Longitude", latLonRecord.Value));
                newBingRegion.Add(new TSmallIntField(nameof(BingRegion.zoom_level), newBingRegion.Value));
                newBingRegion.Add(new TBooleanField(nameof(BingRegion.Hidden), newBingRegion.Value));
                newBingRegion.Add(new TBooleanField(nameof(BingRegion.Used), newBingRegion.Value));
            }

            // The two lat/lon anchors map Latitude and Longitude as doubles, while the two point
            // anchors below map integer X and Y.
            var newField = new TRecordField(nameof(saveBingAnchorLatLon), this);
            FieldMap.Add(newField);
            newField.Add(new TDoubleField("Latitude", newField.Value));
            newField.Add(new TDoubleField("Longitude", newField.Value));
            newField = new TRecordField(nameof(saveBingAnchorPoint), this);
            FieldMap.Add(newField);
            // Each point coordinate is mapped with two names passed together, X with _x and Y with
            // _y.
            newField.Add(new TIntegerField("X", $"_x", newField.Value));
            newField.Add(new TIntegerField("Y", $"_y", newField.Value));

            newField = new TRecordField(nameof(LiveBingAnchorLatLon), this);
            FieldMap.Add(newField);
            newField.Add(new TDoubleField("Latitude", newField.Value));
            newField.Add(new TDoubleField("Longitude", newField.Value));
            newField = new TRecordField(nameof(LiveBingAnchorPoint), this);
            FieldMap.Add(newField);
            newField.Add(new TIntegerField("X", $"_x", newField.Value));
            newField.Add(new TIntegerField("Y", $"_y", newField.Value));
        }


        public override eObjType objectType()
        {
            return eObjType.OT_PROJECT;
        }

        /// <summary>
        /// Visits the project first, then each scenario in list order; null entries are skipped.
        /// </summary>
        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
            foreach (var item in NetworkScenarios)
            {
                item?.Accept(netVisitor);
            }
        }

        /// <summary>
        /// Resets the project to a single blank scenario while keeping the active network object.
        /// Every other network is disposed, the list is replaced by a new one holding only the
        /// active network, and its scenario settings are cleared and re-initialised before the
        /// network itself is cleared. The map type returns to live and both anchors go to 0,0,
        /// which the Is...Set methods read as unset.
        /// </summary>
        public override void clear()
        {
            FileName = string.Empty;
            mSampleFileFlag = 0;
            bToBackup = false;
            foreach (var net in NetworkScenarios)
            {
                if (net != null && net != ActiveNetwork)
                    net.Dispose();
            }
            mNetBackObjList.Clear();
            BackgroundMapType = eBackgroundMapType.bmtLive;
            LiveBingLabelInvisible = false;
            ClearOfflineBingAnchor();
            ClearLiveBingAnchor();
            // Replacing the list drops the disposed networks; the active network is added back
            // after its scenario settings are reset.
            NetworkScenarios = new List<TCNetwork>();
            FActiveNetwork.networkScenario.clear();
            FActiveNetwork.networkScenario.SetInitialValues();
            NetworkScenarios.Add(FActiveNetwork);
            ActiveNetwork.clear();
        }

        /// <summary>
        /// Does nothing when there are no background objects. Otherwise clears them between
        /// BeginTrans and EndTrans and marks every scenario with the attached-DXF and bitmap change
        /// flags, so each network records that its background changed.
        /// </summary>
        public void ClearBackground()
        {
            if (mNetBackObjList.Count > 0)
            {
                BeginTrans(true);
                mNetBackObjList.Clear();
                NetworkScenarios.ForEach(x =>
                    x.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>
                    (NetworkChangeEnumsSetEnum.NET_CHANGED_ATTACHED_DXF,
                     NetworkChangeEnumsSetEnum.NET_CHANGED_BMP)));
                EndTrans(new SetOf<EFlagsEnum>());
            }
        }

        /// <summary>
        /// Removes and frees a network only when it is not the active one; asking to delete the
        /// active network is silently ignored. FreeAndNil here nulls only the parameter, not the
        /// caller's variable.
        /// </summary>
        public void DeleteInactiveNetwork(TCNetwork net)
        {
            if(net != ActiveNetwork)
            {
                NetworkScenarios.Remove(net);
                DelphiFunctions.FreeAndNil(ref net);
            }
        }

        /// <summary>
        /// Returns the loaded file's version number on success. A blank name fails with no message
        /// and a missing file fails with one; otherwise the tag from GetVersionId picks the reader:
        /// the 4, 6, 7, 9, 9.1 and 10.1 tags go through V10Converter, 11.0 through V11Converter,
        /// and 12.0 or 14.0 through LoadV12File. Any other tag fails as an unrecognized format.
        /// </summary>
        public Result<int> LoadFile(string aFileName)
        {
            if (string.IsNullOrWhiteSpace(aFileName))
                return Result.Fail<int>();

            if (!File.Exists(aFileName))
            {
                return Result.Fail<int>("File '" + aFileName + "' does not exist.");
            }

            var fileVersionResult = GetVersionId(aFileName);
            if (fileVersionResult.Success)
            {
                var fileVersionId = fileVersionResult.Value;
                if (fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_4_TAG ||
                    fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_6_TAG ||
                    fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_7_TAG ||
                    fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_9_TAG ||
                    fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_9_1_TAG ||
                    fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_10_1_TAG)
                {

                    // The converter reads the file into its own network first; ImportFromLegacy,
                    // FileName and iniFileVersion are applied only after that read succeeds, and a
                    // failed read returns its Result as is. The converter is freed in finally
                    // whether loading returns or throws.
                    var convert = new V10Converter(this);
                    try
                    {
                        var loadResult = convert.legacyNetwork.LoadFile(aFileName);
                        if (loadResult.Success)
                        {
                            convert.ImportFromLegacy();
                            FileName = aFileName;
                            iniFileVersion = loadResult.Value;
                        }

                        return loadResult;
                    }
                    finally
                    {
                        DelphiFunctions.FreeAndNil(ref convert);
                    }

                }
                else if (fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_11_0_TAG)
                {
                    // Unlike the legacy path, the version returned to the caller is the one
                    // ImportFromV11 reports, not the value from the V11 read.
                    var convert = new V11Converter(this);
                    try
                    {
                        var loadResult = convert.v11Net.LoadFile(aFileName);
                        if (loadResult.Success)
                        {
                            var version = convert.ImportFromV11();
                            FileName = aFileName;
                            iniFileVersion = version;
                            return Result.Ok<int>(version);
                        }

                        return loadResult;
                    }
                    finally
                    {
                        DelphiFunctions.FreeAndNil(ref convert);
                    }
                }
                else if (fileVersionId == GrapHelpUnitUnit.SIM_FILE_VERSION_12_0_TAG || fileVersionId == GrapHelpUnitUnit.SYN_FILE_VERSION_14_0_TAG)
                {

                    // LoadV12File reports 120 on success, and that value becomes iniFileVersion.
                    var loadResult = LoadV12File(aFileName);
                    iniFileVersion = loadResult.Value;

                    return loadResult;
                }
                else
                    return Result.Fail<int>("Unrecognized file format.");
            }
            else
            {
                return Result.Fail<int>(fileVersionResult.Error);
            }
        }

        /// <summary>
        /// Reads a native block file. The project is cleared first, then each block named "project"
        /// is imported as JSON into this object and other blocks are read past. Afterwards
        /// background objects are restored from the project's settings, the saved anchors are
        /// handed to the main view's network manager, and for an offline map with at least one used
        /// region all regions are downloaded. Returns 120 on success; any exception becomes a
        /// failed Result, and wait state and status are reset in finally.
        /// </summary>
        private Result<int> LoadV12File(string aFileName)
        {
            TSynchroFile syncF;
            TSerializedBlock block;
            bool bBingUsed;
            int i = 0;
            DBufferedFile bufS = null;
            var result = Result.Fail<int>();

            // Only an exactly empty name returns early here; LoadFile has already rejected blank
            // names.
            if (aFileName == string.Empty)
                return result;
            CommonInterfacesInit.MainView?.EnterWaitState();
            try
            {
                CommonInterfacesInit.MainView?.SetStatus("Loading File");
                // Clearing first discards the previous project's networks and settings before any
                // block is imported.
                clear();

                syncF = new TSynchroFile();
                syncF.OpenRead(aFileName);
                syncF.ReadHeader();

                // loop through data blocks
                while (!syncF.EOF())
                {
                    block = syncF.GetNextBlock();
                    if (block.Name == "project")
                    {
                        var jSonConverter = new TJSONConverter(this);
                        jSonConverter.ImportFromJSON(block.AsString);
                    }
                    block = null;
                }

                syncF.Dispose();

                FileName = aFileName;
                // Arms the one-time backup so the first backup-enabled save after this load moves
                // the existing file aside.
                bToBackup = true;

                // Background objects come from the project's settings object rather than from the
                // blocks, and that object is disposed straight after reading.
                var slInit = CreateNetIniFileObject();
                mNetBackObjList.ReadFromSTX(slInit, "Back70:");
                slInit.Dispose();

                if (CommonInterfacesInit.MainView != null)
                {
                    CommonInterfacesInit.MainView.SetStatus("Loading BING Images");
                    CommonInterfacesInit.MainView.NetManager().SetBingAnchor(saveBingAnchorLatLon);
                    CommonInterfacesInit.MainView.NetManager().SetMapAnchor(saveBingAnchorPoint);

                    bBingUsed = false;

                    // Wait state is left during the region check and download and entered again
                    // afterwards, so the ExitWaitState in finally still pairs with the
                    // EnterWaitState at the top.
                    CommonInterfacesInit.MainView?.ExitWaitState();
                    for (i = 0; i <= 9; i++)
                    {
                        if (BingRegions[i].Used)
                            bBingUsed = true;
                    }
                    // Example: with the offline map type and only region 3 marked Used, bBingUsed
                    // becomes true and all regions are downloaded; with the live map type nothing
                    // is downloaded, whatever the Used flags say.
                    if ((BackgroundMapType == eBackgroundMapType.bmtOffline) && (bBingUsed))
                    {
                        CommonInterfacesInit.MainView.BingInteraction().DownloadAllRegions(true);
                    }

                    CommonInterfacesInit.MainView.SetStatus(string.Empty);
                    CommonInterfacesInit.MainView?.EnterWaitState();
                }

                result = Result.Ok(120);

            }
            catch (Exception e)
            {
                if (bufS != null)
                {
                    bufS.Dispose();
                    bufS = null;
                    clear();
                    result = Result.Fail<int>("File Read Error " + aFileName);
                }
                else
                    result = Result.Fail<int>("File '" + aFileName + "' can't be opened or read.");
            }
            finally
            {
                CommonInterfacesInit.MainView?.ExitWaitState();
                CommonInterfacesInit.MainView?.ClearStatus();
            }
            return result;
        }

        /// <summary>
        /// Opens the file with a buffered reader and reads one string from its start as the version
        /// tag. A non-zero OpenRead result or a thrown exception produces a failed Result; the
        /// reader is disposed before each return.
        /// </summary>
        public Result<string> GetVersionId(string fileName)
        {
            DBufferedFile bufS;
            
            string fileVersionId = string.Empty;
            bufS = new DBufferedFile(ProjectModel);
            try
            {
                if (bufS.OpenRead(fileName) != 0)
                {
                    bufS.Dispose();
                    bufS = null;
                    return Result.Fail<string>("File read error.");
                }

                bufS.ReadString(ref fileVersionId);

                bufS.Dispose();
                return Result.Ok(fileVersionId);
            }
            catch (Exception)
            {
                if (bufS != null)
                {
                    bufS.Dispose();
                    bufS = null;
                    return Result.Fail<string>("File Read Error.");
                }
                else
                    return Result.Fail<string>(("File '" + fileName) + "' can't be opened or read.");
            }
        }

        /// <summary>
        /// Builds a settings section name from a prefix, which must be non-empty since its last
        /// character is read. Projects below version 110 use the prefix alone unless defaults are
        /// loading. Otherwise the name is prefix, separator and a brace-formatted network ID, the
        /// separator being "-" unless the prefix ends in "_". Example: "Timing" gives
        /// "Timing-{id}", "Phase_" gives "Phase_{id}". Loading defaults uses the defaults project's
        /// version and network ID; a normal load falls back to the bare prefix when the settings
        /// object lacks the scenario section.
        /// </summary>
        public string GetSimINISectionName(string aSectionPrefix, ISimSettings aIniFile = null, bool bLoad = false, bool bLoadDefault = false)
        {
            // Despite its name, this local holds the separator, not the returned value.
            string Result;
            char lastCharacter;
            string section = string.Empty;

            Result = string.Empty;

            if (iniFileVersion < 110 && !bLoadDefault)
                section = aSectionPrefix;
            else
            {
                lastCharacter = aSectionPrefix[aSectionPrefix.Length - 1];
                if (lastCharacter == '_')
                    Result = string.Empty;
                else
                    Result = "-";

                if (bLoad)
                {
                    if (bLoadDefault)
                    {
                        if (ProjectModel.DefaultsProjectProvider.DefaultIniFileVersion < 110)
                            section = aSectionPrefix;
                        else
                            section = aSectionPrefix + Result + ProjectModel.DefaultsProjectProvider.DefaultNetworkID.ToString("B");
                    }
                    else
                    {
                        section = aSectionPrefix + Result + ActiveNetwork.NetworkID.ToString("B");
                        if (aIniFile != null && !aIniFile.SectionExists(section))
                        { section = aSectionPrefix; }
                    }
                }
                else
                    section = aSectionPrefix + Result + ActiveNetwork.NetworkID.ToString("B");
            }

            return section;
        }

        /// <summary>
        /// Returns the largest count of intersection nodes in any single scenario, not a total.
        /// Example: scenarios with 1 and 3 intersections give 3. Max throws on an empty sequence,
        /// so at least one network must exist.
        /// </summary>
        public int CountIntersections()
        {
            return NetworkScenarios.Max(network => network.nodes.Count(node => node is TCIntersection));
        }

        /// <summary>
        /// Writes the project in the format picked by aFileType: 1, 12 and 14 write the native
        /// block file, 2 and 11 go through V11Converter, anything else through V10Converter. A
        /// non-empty aNetworkID makes that network active for the save and restores the previous
        /// one afterwards. aPartialSave skips anchor preparation, backup, the unsaved-changes reset
        /// and writing background settings. A template (.tf) fails without writing when any
        /// scenario has more than one intersection.
        /// </summary>
        public Result SaveFile(string fname, string origName, bool bAllowBackup, int aFileType, Guid aNetworkID, bool aPartialSave)
        {
            string backupName;
            TSynchroFile syncF = null;
            var result = Result.Fail();

            if (Path.GetExtension(fname).ToLower() == ".tf" && CountIntersections() > 1)
            {
                return Result.Fail("Templates may not be comprised of more than one intersection.");
            }

            // Applies to file types above 2 that are neither .sav nor partial. With no background
            // map the saved anchor and every region's Used flag are cleared; with a live map and
            // no saved anchor, the live anchor and point are copied in so the file carries a
            // location.
            if (aFileType > 2 &&
                    Path.GetExtension(fname).ToLower() != ".sav" && !aPartialSave)
            {
                if (BackgroundMapType == eBackgroundMapType.bmtNone)
                {
                    ClearOfflineBingAnchor();
                    for (int i = 0; i <= 9; i++)
                        BingRegions[i].Used = false;
                }
                else if (BackgroundMapType == eBackgroundMapType.bmtLive && !IsOfflineBingAnchorSet())
                {
                    saveBingAnchorLatLon.Latitude = LiveBingAnchorLatLon.Latitude;
                    saveBingAnchorLatLon.Longitude = LiveBingAnchorLatLon.Longitude;
                    saveBingAnchorPoint.X = LiveBingAnchorPoint.X;
                    saveBingAnchorPoint.Y = LiveBingAnchorPoint.Y;
                }
            }

            // An existing target file is moved to the backup name, deleting an older backup first,
            // and bToBackup is cleared even when no file existed. A failed move logs an error and
            // aborts the whole save before anything is written.
            if (bToBackup && bAllowBackup && !aPartialSave)
            {
                if (File.Exists(fname))
                {
                    backupName = GrapHelpUnitUnit.MakeBackupName(fname);
                    if (File.Exists(backupName))
                    {
                        DelphiFunctions.DeleteFile(backupName);
                    }

                    try
                    {
                        File.Move(fname, backupName);
                    }
                    catch (Exception)
                    {
                        ProjectModel.ErrorLog.AddError("Save", $"{fname} can not be renamed");
                        return result;
                    }
                }
                bToBackup = false;
            }
            // Stays empty unless the active network is switched below; the restore check near the
            // end relies on this.
            Guid curNetID = Guid.Empty;
            CommonInterfacesInit.MainView?.EnterWaitState();
            // The switch happens before the try block, so an exception in the save leaves the
            // requested network active.
            if (aNetworkID != Guid.Empty && aNetworkID != ActiveNetwork.NetworkID)
            {
                curNetID = ActiveNetwork.NetworkID;
                SetActiveNetwork(aNetworkID);
            }
            try
            {
                if (CommonInterfacesInit.MainView != null)
                    CommonInterfacesInit.MainView.SetStatus("Saving File");

                switch (aFileType)
                {
                    case 1:
                    case 12:
                    case 14:
                        try
                        {
                            syncF = new TSynchroFile();
                            // When the file cannot be opened for writing, the save returns the
                            // initial failed Result with no message.
                            if (!syncF.OpenWrite(fname))
                            {
                                DelphiFunctions.FreeAndNil(ref syncF);
                                return result;
                            }

                            if (LicensingUnit.gAppMode == eAppMode.amMakeSample)
                            {
                                mSampleFileFlag = NetworkUnitUnit.SIM_SAMPLE_FILE_FLAG;
                            }
                            else
                            {
                                mSampleFileFlag = 0;
                            }

                            mProjectFileVersion = 120;

                            // Types 1, 12 and 14 are all written with the 12.0 tag.
                            syncF.WriteHeader(GrapHelpUnitUnit.SIM_FILE_VERSION_12_0_TAG);

                            var block = new TSerializedBlock("project");
                            var jsonConverter = new TJSONConverter(this);
                            // Passes true when a specific network ID was given for this save.
                            block.AsString = jsonConverter.ExportToJSON(aNetworkID != Guid.Empty);
                            jsonConverter = null;
                            syncF.WriteBlock(block);
                            block = null;


                            // disposes the file stream
                            DelphiFunctions.FreeAndNil(ref syncF);

                            // bg_saveSettings
                            if (CommonInterfacesInit.MainView != null && !aPartialSave &&
                                (ActiveNetwork == CommonInterfacesInit.MainView.GetNetwork()))
                            {
                                // Reached only on a full save whose active network is the one the
                                // main view shows; the manager itself is also null-checked.
                                if (CommonInterfacesInit.MainView.NetManager() != null)
                                    CommonInterfacesInit.MainView.NetManager().SaveMapSettings();
                            }


                            // Settings are converted when saving under a different name or when
                            // the project's settings predate version 110; the call is told whether
                            // iniFileVersion is at least 110.
                            if (origName != fname
                                || iniFileVersion < 110)
                            {
                                ProjectModel.SimSettingsManager.ConvertVersion(ProjectModel, this, fname, iniFileVersion >= 110, true);
                            }

                            // don't set the project name when saving a partial file
                            if (aNetworkID == Guid.Empty)
                            {
                                // Saving to .sav or .sa2 leaves the project's file name unchanged.
                                string ext = Path.GetExtension(fname);
                                if (ext != ".sav" && ext != ".sa2")
                                    FileName = fname;
                            }

                            result = Result.Ok();
                        }
                        catch (Exception e)
                        {
                            // A non-null file object means the failure happened after opening, so
                            // it is logged and reported as a write error; otherwise it is reported
                            // as an open or create failure.
                            if (syncF != null)
                            {
                                LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType).Error($"File Write Error: {e.Message}");
                                syncF.Dispose();
                                result = Result.Fail("File Write Error " + fname);
                            }
                            else
                                result = Result.Fail(("File '" + fname + "' could not be opened or created."));
                        }
                        break;
                    case 2:
                    case 11:
                        {
                            // Exports into the converter's own network, then delegates writing to
                            // it with file type 1 and the current iniFileVersion; the converter is
                            // freed in finally.
                            var v11Converter = new V11Converter(this);
                            try
                            {
                                // for v11 files we use a different converter
                                v11Converter.ExportToV11(aNetworkID);

                                string tempTIAXML =
                                    aPartialSave ? string.Empty : SynTIAXmlModel.ExportTIAXML(ProjectModel, aNetworkID.ToString("B"));

                                result = v11Converter.v11Net.SaveFile(fname, origName, bAllowBackup, 1, aNetworkID,
                                    aPartialSave, iniFileVersion);
                            }
                            finally
                            {
                                DelphiFunctions.FreeAndNil(ref v11Converter);
                            }
                        }
                        break;
                    default:
                        {
                            // for v10 and earlier files use the older converter
                            var converter = new V10Converter(this);
                            try
                            {
                                // Exports to the converter's legacy network, builds TIA XML unless
                                // this is a partial save, and passes it with the original
                                // aFileType to the legacy writer.
                                converter.ExportToLegacy();

                                string tempTIAXML = aPartialSave ? string.Empty : SynTIAXmlModel.ExportTIAXML(ProjectModel, aNetworkID.ToString("B"));

                                result = converter.legacyNetwork.SaveFile(fname, origName, bAllowBackup, aFileType, tempTIAXML);
                            }
                            finally
                            {
                                DelphiFunctions.FreeAndNil(ref converter);
                            }
                        }
                        break;
                }

                // After a successful full save, every scenario is marked unchanged and the
                // background objects plus the active network's scene centre are written to the
                // project's settings under "Back70:".
                if (result.Success && !aPartialSave)
                {
                    UnsavedChanges = false;

                    var slInit = CreateNetIniFileObject();
                    mNetBackObjList.WriteToSTX(slInit, "Back70:");
                    slInit.WriteString("Back70:", "CenterX", ActiveNetwork.mSceneCenter.x.ToString());
                    slInit.WriteString("Back70:", "CenterY", ActiveNetwork.mSceneCenter.y.ToString());

                    slInit.Dispose();
                }

                // Restores the previously active network only when the earlier switch happened and
                // that network is not already active again.
                if (aNetworkID != Guid.Empty && aNetworkID != curNetID && curNetID != Guid.Empty &&
                    curNetID != ActiveNetwork.NetworkID)
                {
                    SetActiveNetwork(curNetID);
                }

            }
            finally
            {
                // Runs whether the save succeeded, failed or threw: saving the defaults project
                // notifies the defaults provider, and wait state and status are cleared.
                if (ProjectModel.DefaultsProjectProvider.IsProjectDefaultsProject(this))
                    ProjectModel.DefaultsProjectProvider.DefaultsProjectChanged();

                CommonInterfacesInit.MainView?.ExitWaitState();
                if (CommonInterfacesInit.MainView != null)
                    CommonInterfacesInit.MainView.ClearStatus();
            }
            return result;
        }

        /// <summary>
        /// Zeroing both coordinates is what marks the saved anchor unset; the point anchor keeps
        /// its values.
        /// </summary>
        public void ClearOfflineBingAnchor()
        {
            saveBingAnchorLatLon.Latitude = 0;
            saveBingAnchorLatLon.Longitude = 0;
        }

        /// <summary>
        /// Exactly 0,0 counts as unset, so an anchor placed at that coordinate reads as not set.
        /// </summary>
        public bool IsOfflineBingAnchorSet()
        {
            bool Result = true;
            if (((saveBingAnchorLatLon.Latitude == 0) && (saveBingAnchorLatLon.Longitude == 0)))
                Result = false;
            return Result;
        }

        /// <summary>
        /// Valid means set and within plus or minus the latitude and longitude limits; a value
        /// exactly at a limit passes, one just beyond fails.
        /// </summary>
        public bool IsOfflineBingAnchorValid()
        {
            bool Result = IsOfflineBingAnchorSet();
            if (Result)
            {
                if (((saveBingAnchorLatLon.Latitude > GrapHelpUnitUnit.SIM_MAX_LATITUDE) ||
                    (saveBingAnchorLatLon.Latitude < -GrapHelpUnitUnit.SIM_MAX_LATITUDE) ||
                    (saveBingAnchorLatLon.Longitude > GrapHelpUnitUnit.SIM_MAX_LONGITUDE) ||
                    (saveBingAnchorLatLon.Longitude < -GrapHelpUnitUnit.SIM_MAX_LONGITUDE)))
                    Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Live-anchor counterpart of ClearOfflineBingAnchor; only latitude and longitude are
        /// zeroed.
        /// </summary>
        public void ClearLiveBingAnchor()
        {
            LiveBingAnchorLatLon.Latitude = 0;
            LiveBingAnchorLatLon.Longitude = 0;
        }

        /// <summary>
        /// Same 0,0-means-unset rule as the saved anchor, applied to the live anchor.
        /// </summary>
        public bool IsLiveBingAnchorSet()
        {
            bool Result = true;
            if (((LiveBingAnchorLatLon.Latitude == 0) && (LiveBingAnchorLatLon.Longitude == 0)))
                Result = false;
            return Result;
        }

        /// <summary>
        /// Same range check as IsOfflineBingAnchorValid, applied to the live anchor.
        /// </summary>
        public bool IsLiveBingAnchorValid()
        {
            bool Result = IsLiveBingAnchorSet();
            if (Result)
            {
                if (((LiveBingAnchorLatLon.Latitude > GrapHelpUnitUnit.SIM_MAX_LATITUDE) ||
                    (LiveBingAnchorLatLon.Latitude < -GrapHelpUnitUnit.SIM_MAX_LATITUDE) ||
                    (LiveBingAnchorLatLon.Longitude > GrapHelpUnitUnit.SIM_MAX_LONGITUDE) ||
                    (LiveBingAnchorLatLon.Longitude < -GrapHelpUnitUnit.SIM_MAX_LONGITUDE)))
                    Result = false;
            }
            return Result;
        }

        #region IDisposable Support

        /// <summary>
        /// Disposes each scenario once, guarded by disposedValue, before the base class; All with a
        /// lambda returning true serves as a loop over the whole list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    NetworkScenarios.All(n =>
                    {
                        n.Dispose();
                        return true;
                    });
                }

                base.Dispose(disposing);
                disposedValue = true;
            }
        }

        #endregion

        #region Legacy members

        /// <summary>
        /// Empty in this class; ClearBackground brackets its change with these two calls, so an
        /// override can add undo or transaction handling.
        /// </summary>
        public virtual void BeginTrans(bool bRecordUndo)
        {
            ;
        }

        public virtual void EndTrans(SetOf<EFlagsEnum> endFlags)
        {
            ;
        }

        #endregion

        /// <summary>
        /// Returns the project's settings object from the settings manager; LoadV12File and
        /// SaveFile dispose it after use.
        /// </summary>
        public ISimSettings CreateNetIniFileObject()
        {
            return ProjectModel.SimSettingsManager.GetSettingsForProject(this);
        }

        /// <summary>
        /// Writes simulation constants into the project parameters, one set when the active network
        /// is metric and another otherwise, then four values shared by both. Many metric values are
        /// three times their counterparts (normal deceleration 12 against 4, minimum lane-change
        /// distance 300 against 100), but not all: AheadDist is 24000 against 800. Values are read
        /// from the active network at call time.
        /// </summary>
        public void SetupProjectConstants()
        {
            if (ActiveNetwork.mIsMetric)
            {
                ProjectModel.ProjectParameters.gVehNormalDeceleration = 12;
                ProjectModel.ProjectParameters.gVehNormalDecelPlus = 18;
                ProjectModel.ProjectParameters.gVehHardDeceleration = 24;
                ProjectModel.ProjectParameters.gVehMaxDeceleration = 36;
                ProjectModel.ProjectParameters.gAccelMax = 30;
                ProjectModel.ProjectParameters.gAccelMin = 6;

                ProjectModel.ProjectParameters.gMinLaneChangeDist = 300;
                ProjectModel.ProjectParameters.gMinLaneChangeDistAllow = 600 * 3;
                ProjectModel.ProjectParameters.AheadDist = 24000;
                ProjectModel.ProjectParameters.gMinSpeedForLaneChange = 180;
                ProjectModel.ProjectParameters.gEfficientSpeed = 1200;
                ProjectModel.ProjectParameters.followTime = 10;
                ProjectModel.ProjectParameters.gSlowSpeed = 60;
                ProjectModel.ProjectParameters.gIntervalBetweenVehs10 = 150;
                ProjectModel.ProjectParameters.gDistanceToFrontVehicleToStartMoving = 150;
                ProjectModel.ProjectParameters.gMaxLength10 = 2200;
                ProjectModel.ProjectParameters.gMinCurveRad = 480;
                ProjectModel.ProjectParameters.gCrosswalkStandardWidth = 480;
                ProjectModel.ProjectParameters.pedSetBack = 60;
                ProjectModel.ProjectParameters.normDetectSize = 180;
                ProjectModel.ProjectParameters.maxDetectSize = 3000;
                ProjectModel.ProjectParameters.maxDetectDist = 3000;
                ProjectModel.ProjectParameters.gYieldApproveDist10 = 1200;
                ProjectModel.ProjectParameters.gStopApproveDist10 = 90;
                ProjectModel.ProjectParameters.sneakDist10 = 750;
                ProjectModel.ProjectParameters.gPedOffset = 60;
                ProjectModel.ProjectParameters.backDist = 360;
                ProjectModel.ProjectParameters.gStopMovingSpeed = 300;
                ProjectModel.ProjectParameters.gStartMovingSpeed = 450;
                ProjectModel.ProjectParameters.typLength = 600;
                ProjectModel.ProjectParameters.arrowScale = 30;
                ProjectModel.ProjectParameters.mDashLength = 300;
                ProjectModel.ProjectParameters.mDashIntv = 1200;
                ProjectModel.ProjectParameters.endDist = 3000;
                ProjectModel.ProjectParameters.availableDistBehindMinLinkLength = 7500;
                // Example: an mPedSpeed of 4 gives 400 here and 40 in the non-metric branch.
                ProjectModel.ProjectParameters.gPedSpeed = ActiveNetwork.networkScenario.mPedSpeed * 100;
            }
            else
            {
                ProjectModel.ProjectParameters.gVehNormalDeceleration = 4;
                ProjectModel.ProjectParameters.gVehNormalDecelPlus = 6;
                ProjectModel.ProjectParameters.gVehHardDeceleration = 8;
                ProjectModel.ProjectParameters.gVehMaxDeceleration = 12;
                ProjectModel.ProjectParameters.gAccelMax = 10;
                ProjectModel.ProjectParameters.gAccelMin = 2;

                ProjectModel.ProjectParameters.gMinLaneChangeDist = 100;
                ProjectModel.ProjectParameters.gMinLaneChangeDistAllow = 200 * 3;
                ProjectModel.ProjectParameters.AheadDist = 800;
                ProjectModel.ProjectParameters.gMinSpeedForLaneChange = 60;
                ProjectModel.ProjectParameters.gEfficientSpeed = 400;
                ProjectModel.ProjectParameters.followTime = 10;
                ProjectModel.ProjectParameters.gSlowSpeed = 20;
                ProjectModel.ProjectParameters.gIntervalBetweenVehs10 = 50;
                ProjectModel.ProjectParameters.gDistanceToFrontVehicleToStartMoving = 50;
                ProjectModel.ProjectParameters.gMaxLength10 = 700;

                ProjectModel.ProjectParameters.gMinCurveRad = 160;
                ProjectModel.ProjectParameters.gCrosswalkStandardWidth = 160;

                ProjectModel.ProjectParameters.pedSetBack = 20;

                ProjectModel.ProjectParameters.gPedSpeed = ActiveNetwork.networkScenario.mPedSpeed * 10;

                ProjectModel.ProjectParameters.normDetectSize = 60;
                ProjectModel.ProjectParameters.maxDetectSize = 1000;
                ProjectModel.ProjectParameters.maxDetectDist = 1000;
                ProjectModel.ProjectParameters.gYieldApproveDist10 = 400;
                ProjectModel.ProjectParameters.gStopApproveDist10 = 30;
                ProjectModel.ProjectParameters.sneakDist10 = 250;
                ProjectModel.ProjectParameters.gPedOffset = 20;
                ProjectModel.ProjectParameters.backDist = 120;

                ProjectModel.ProjectParameters.gStopMovingSpeed = 100;
                ProjectModel.ProjectParameters.gStartMovingSpeed = 150;
                ProjectModel.ProjectParameters.typLength = 200;
                ProjectModel.ProjectParameters.arrowScale = 10;
                ProjectModel.ProjectParameters.mDashLength = 100;
                ProjectModel.ProjectParameters.mDashIntv = 400 * 3;
                ProjectModel.ProjectParameters.endDist = 1000;
                ProjectModel.ProjectParameters.availableDistBehindMinLinkLength = 2500;
            }

            // These four values are the same for both unit systems.
            ProjectModel.ProjectParameters.maxReactTime = 9;
            ProjectModel.ProjectParameters.gMinLaneChangeTime = 15;

            ProjectModel.ProjectParameters.pedTime = 110;
            ProjectModel.ProjectParameters.pedRightTime = 50;
        }
    }
}
