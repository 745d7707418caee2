/*
 * Holds a traffic project as a list of network scenarios, one of them active, plus project-wide
 * background-map settings, and moves that project to and from disk. LoadFile reads a version tag
 * from the start of the file and routes it either to a legacy converter (V10 or V11) or to the
 * native V12 reader, which parses JSON blocks and then reads background objects from the project's
 * settings store. SaveFile does the reverse: it picks a writer from the file type, can make one
 * backup per load, and can temporarily switch the active network so that a single scenario is
 * written. clear(), the Bing anchor helpers and GetSimINISectionName share iniFileVersion, the
 * anchors and ActiveNetwork, so the order of calls in load and save matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Converters;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Models.V12.Core
{
    public class CoreProject : BaseClass, ICoreProject
    {
        #region Properties
        /// <summary>
        /// Backing field for ActiveNetwork. It is set by the constructor and never null after
        /// construction, and it must always be an element of NetworkScenarios; clear() keeps this
        /// network and discards the others.
        /// </summary>
        protected CoreNetwork FActiveNetwork;
        /// <summary>
        /// Version of the settings layout of the loaded file. Values below 110 make
        /// GetSimINISectionName return plain section prefixes instead of prefixes suffixed with a
        /// network GUID.
        /// </summary>
        public int iniFileVersion;
        /// <summary>
        /// Set to true by a successful V12 load and reset after SaveFile renames the existing file
        /// to its backup name, so at most one backup is made per load.
        /// </summary>
        public bool bToBackup;
        /// <summary>
        /// Written as SIM_SAMPLE_FILE_FLAG or 0 at each native save, depending on the application
        /// mode.
        /// </summary>
        public int mSampleFileFlag;
        public eBackgroundMapType BackgroundMapType;
        public bool LiveBingLabelInvisible;
        public SimBackObjList mNetBackObjList;
        /// <summary>
        /// Saved (offline) map anchor. A latitude and longitude of exactly 0,0 means "not set"; see
        /// IsOfflineBingAnchorSet.
        /// </summary>
        public LatLon saveBingAnchorLatLon;
        public SynchroPoint saveBingAnchorPoint;
        /// <summary>
        /// Live-map anchor. SaveFile copies it into the saved anchor when the map type is live and
        /// no saved anchor exists.
        /// </summary>
        public LatLon LiveBingAnchorLatLon;
        public SynchroPoint LiveBingAnchorPoint;
        public Guid SynchroProjectSessionId
        {
            get
            {
                return ProjectModel.ProjectSessionId;
            }
        }

        public SynchroProjectModel ProjectModel { get; private set; }

        public ScenarioManagerModel ScenarioManagerModel { get; private set; }

        public bool UnsavedChanges
        {
            // True as soon as any one scenario reports a change.
            get => NetworkScenarios.Any(n => n.mNetworkIsChanged);
            // All() is used only as a loop: the lambda always returns true, so every scenario gets
            // the new flag and the boolean result is thrown away.
            set => NetworkScenarios.All(n => { n.mNetworkIsChanged = value; return true; });
        }

        /// <summary>
        /// Holds every scenario of the project. The constructor and clear() both leave at least one
        /// entry, which CountIntersections relies on.
        /// </summary>
        public List<CoreNetwork> NetworkScenarios = new List<CoreNetwork>();
        public string FileName { get; set; } = String.Empty;
        /// <summary>
        /// Native file version; SaveFile resets it to 120 on each native write, matching the
        /// Ok(120) that LoadV12File returns.
        /// </summary>
        public int mProjectFileVersion = 120;
        /// <summary>
        /// Fixed set of ten map regions; BuildFieldMap, LoadV12File and SaveFile all loop over
        /// indexes 0 to 9.
        /// </summary>
        public BingRegion[] BingRegions = new BingRegion[10];
        #endregion
        #region Methods

        /// <summary>
        /// Order matters here. The background list needs the project model, and the first network
        /// is added before the scenario manager is created, so UpdateScenariosList runs against a
        /// non-empty NetworkScenarios and FActiveNetwork is never null.
        /// </summary>
        public CoreProject(SynchroProjectModel synchroProjectModel, bool logging = false) : base(logging)
        {
            ProjectModel = synchroProjectModel;
            mNetBackObjList = new SimBackObjList(synchroProjectModel);
            FActiveNetwork = AddNewNetwork();
            ScenarioManagerModel = new ScenarioManagerModel(this);
            ScenarioManagerModel.UpdateScenariosList();
        }

        public CoreNetwork ActiveNetwork
        {
            get => FActiveNetwork;
        }

        /// <summary>
        /// Makes the scenario with the given ID active and tells the scenario manager the old and
        /// new IDs. An unknown ID leaves the active network unchanged and raises no error.
        /// </summary>
        public virtual void SetActiveNetwork(Guid id)
        {
            foreach (var net in NetworkScenarios)
            {
                if (id == net.NetworkID)
                {
                    var oldNetwork = FActiveNetwork;
                    FActiveNetwork = net;
                    // The null-conditional skips the notification while no scenario manager
                    // exists.
                    ScenarioManagerModel?.OnActiveScenarioChanged(oldNetwork.NetworkID, FActiveNetwork.NetworkID);
                    return;
                }
            }
        }

        /// <summary>
        /// Contains uses the network's equality, so adding the same instance twice throws. Nothing
        /// else is checked, such as duplicate NetworkIDs on distinct instances.
        /// </summary>
        public virtual void AddNetwork(CoreNetwork net)
        {
            if (NetworkScenarios.Contains(net))
            {
                throw new Exception($"Network ({ net.NetworkID }) already exists in collection.");
            }
            NetworkScenarios.Add(net);
        }

        /// <summary>
        /// Creates a scenario bound to this project and appends it. It does not make the new
        /// scenario active.
        /// </summary>
        public virtual CoreNetwork AddNewNetwork()
        {
            CoreNetwork network = new CoreNetwork(this);
            AddNetwork(network);
            log.Debug($"Warning: Added new CoreNetwork to project. NetworkCount: ({ NetworkScenarios.Count() }) New NetworkID({ network.NetworkID })");
            return network;
        }

        /// <summary>
        /// Linear search by ID; returns null when no scenario matches.
        /// </summary>
        public CoreNetwork GetNetworkById(Guid networkId)
        {
            foreach (var network in NetworkScenarios)
            {
                if (network.NetworkID == networkId)
                {
                    return network;
                }
            }
            return null;
        }

        /// <summary>
        /// Refills the caller's list in NetworkScenarios order, pairing each network ID string with
        /// its scenario name. Whatever the list held before is cleared first.
        /// </summary>
        public void GetScenarioNameList(ref TStringList aScenarios)
        {
            TNetworkScenario scenario;
            aScenarios.Clear();

            foreach (var network in NetworkScenarios)
            {
                scenario = network.networkScenario;
                aScenarios.AddObject(network.NetworkID.ToString(), scenario.ScenarioName);
            };
        }

        /// <summary>
        /// Registers the project's persisted fields after the base class fields. Each entry binds a
        /// field name to a member of this object, or of a parent record, with a fixed type and, for
        /// strings, a fixed length.
        /// </summary>
        protected override void BuildFieldMap()
        {
            TRecordField LRecordField, LSubRecord;
            TArrayField LArrayField;

            base.BuildFieldMap();

            // Project specific settings
            FieldMap.Add(new TIntegerField("mSampleFileFlag", this));
            FieldMap.Add(new TEnumField<eBackgroundMapType>("BackgroundMapType", this));
            FieldMap.Add(new TBooleanField("LiveBingLabelInvisible", this));

            // Bing Map regions
            LArrayField = new TArrayField<BingRegion>("BingRegions", this, 0);
            FieldMap.Add(LArrayField);
            // One record per region, ten in total: a name of at most 20 characters, two corner
            // points as latitude/longitude pairs, a zoom level and the Hidden/Used flags.
            for (int index = 0; index <= 9; index++)
            {
                // Null names become empty strings before the short-string field is bound to them.
                if (BingRegions[index].Name == null) { BingRegions[index].Name = ""; }
                LRecordField = new TRecordField("Value", LArrayField);
                LArrayField.Add(LRecordField);
                LRecordField.Add(new TShortStringField("Name", LRecordField.Value, 20));
                LSubRecord = new TRecordField("MapPt1", LRecordField.Value);
                LRecordField.Add(LSubRecord);
                LSubRecord.Add(new TDoubleField("Latitude", LSubRecord.Value));
                LSubRecord.Add(new TDoubleField("Longitude", LSubRecord.Value));

                LSubRecord = new TRecordField("MapPt2", LRecordField.Value);
                LRecordField.Add(LSubRecord);
                LSubRecord.Add(new TDoubleField("Latitude", LSubRecord.Value));
                LSubRecord.Add(new TDoubleField("Longitude", LSubRecord.Value));

                LRecordField.Add(new TSmallIntField("zoom_level", LRecordField.Value));

                LRecordField.Add(new TBooleanField("Hidden", LRecordField.Value));
                LRecordField.Add(new TBooleanField("Used", LRecordField.Value));
            }

            // The anchors are mapped as records. Lat/lon anchors hold two doubles, and point
            // anchors bind the names X and Y to the members _x and _y.
            LRecordField = new TRecordField("saveBingAnchorLatLon", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TDoubleField("Latitude", LRecordField.Value));
            LRecordField.Add(new TDoubleField("Longitude", LRecordField.Value));

            LRecordField = new TRecordField("saveBingAnchorPoint", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("X", "_x", LRecordField.Value));
            LRecordField.Add(new TIntegerField("Y", "_y", LRecordField.Value));

            LRecordField = new TRecordField("LiveBingAnchorLatLon", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TDoubleField("Latitude", LRecordField.Value));
            LRecordField.Add(new TDoubleField("Longitude", LRecordField.Value));

            LRecordField = new TRecordField("LiveBingAnchorPoint", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("X", "_x", LRecordField.Value));
            LRecordField.Add(new TIntegerField("Y", "_y", LRecordField.Value));
        }

        /// <summary>
        /// Returns the type of object this is.
        /// </summary>
        /// <returns></returns>
        public override eObjType objectType() => eObjType.OT_PROJECT;

        /// <summary>
        /// Visits the project itself first, then hands the visitor to each non-null scenario in
        /// list order.
        /// </summary>
        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);

            foreach(var network in NetworkScenarios)
            {
                if (network != null)
                {
                    network.Accept(netVisitor);
                }
            }
        }

        /// <summary>
        /// Resets the project to a single empty scenario while keeping the same active network
        /// instance, so references to ActiveNetwork held elsewhere stay valid.
        /// </summary>
        public override void clear()
        {
            FileName = string.Empty;
            mSampleFileFlag = 0;
            bToBackup = false;

            // Every scenario except the active one is disposed before the list is replaced, so
            // only the active network survives.
            foreach(var network in NetworkScenarios)
            {
                if (network != null & !Object.ReferenceEquals(network, ActiveNetwork))
                {
                    network.Dispose();
                }
            }
            mNetBackObjList.Clear();

            BackgroundMapType = eBackgroundMapType.bmtLive;
            LiveBingLabelInvisible = false;

            ClearOfflineBingAnchor();
            ClearLiveBingAnchor();

            // A new list replaces the old one rather than clearing it. The active network is then
            // re-added as its only element.
            NetworkScenarios = new List<CoreNetwork>();

            // The active scenario's own scenario data is reset and given its initial values before
            // the network itself is cleared.
            FActiveNetwork.networkScenario.clear();
            FActiveNetwork.networkScenario.SetInitialValues();

            NetworkScenarios.Add(FActiveNetwork);
            ActiveNetwork.clear();
        }

        /// <summary>
        /// Does nothing when there are no background objects. Otherwise it clears them inside a
        /// transaction and flags every scenario with the attached-DXF and bitmap change kinds.
        /// </summary>
        public void ClearBackground()
        {
            if (mNetBackObjList.Count > 0)
            {
                BeginTrans(true);
                mNetBackObjList.Clear();
                NetworkScenarios.ForEach(x => x.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>() { NetworkChangeEnumsSetEnum.NET_CHANGED_ATTACHED_DXF, NetworkChangeEnumsSetEnum.NET_CHANGED_BMP }));
                EndTrans(new SetOf<EFlagsEnum>());
            }
        }

        /// <summary>
        /// Removes and frees the given scenario unless it is the active one; passing the active
        /// network does nothing. FreeAndNil only clears the local parameter, not the caller's
        /// reference.
        /// </summary>
        public void DeleteInactiveNetwork(CoreNetwork net)
        {
            // Make sure isn't active network
            if (!ReferenceEquals(net, ActiveNetwork))
            {
                NetworkScenarios.Remove(net);
                DelphiFunctions.FreeAndNil(ref net);
            }
        }

        /// <summary>
        /// Returns the loaded file's version as an int. A blank name fails with a null error
        /// message, and a missing file fails with a message naming it.
        /// </summary>
        public Result<int> LoadFile(string aFileName)
        {
            if (string.IsNullOrWhiteSpace(aFileName))
            {
                return Result.Fail<int>(null);
            }

            if (!File.Exists(aFileName))
            {
                return Result.Fail<int>($"File '{aFileName}' does not exist.");
            }

            Result<int> LResult;

            // Reads the version tag string stored at the start of the file; the tag decides which
            // reader is used.
            Result<string> LVersionResult = GetVersionId(aFileName);
            if (LVersionResult.Success)
            {
                var LVersion = LVersionResult.Value;

                // Versions 4 through 10.1 all go through the V10 converter: its legacy network
                // loads the file, and on success the data is imported into this project.
                if
                (
                    (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_4_TAG)
                    ||
                    (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_6_TAG)
                    ||
                    (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_7_TAG)
                    ||
                    (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_9_TAG)
                    ||
                    (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_9_1_TAG)
                    ||
                    (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_10_1_TAG)
                )
                {
                    var LConverter = new V10Converter(this);
                    try
                    {
                        LResult = LConverter.legacyNetwork.LoadFile(aFileName);
                        if (LResult.Success)
                        {
                            LConverter.ImportFromLegacy();
                            FileName = aFileName;
                            // For legacy files the loader's own return value becomes
                            // iniFileVersion.
                            iniFileVersion = LResult.Value;
                        }
                        return LResult;
                    }
                    finally
                    {
                        // The converter is freed on every path, including the early return of the
                        // result.
                        DelphiFunctions.FreeAndNil(ref LConverter);
                    }
                }
                else if (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_11_0_TAG)
                {
                    // V11 files are read by the V11 converter's network. On success, the version
                    // returned by ImportFromV11, not the loader's value, becomes both
                    // iniFileVersion and the result.
                    var LConverter = new V11Converter(this);
                    try
                    {
                        LResult = LConverter.v11Net.LoadFile(aFileName);
                        if (LResult.Success)
                        {
                            var LInitVersion = LConverter.ImportFromV11();
                            FileName = aFileName;
                            iniFileVersion = LInitVersion;
                            return Result.Ok(LInitVersion);
                        }
                        return LResult;
                    }
                    finally
                    {
                        DelphiFunctions.FreeAndNil(ref LConverter);
                    }
                }
                else if (LVersion == GrapHelpUnitUnit.SIM_FILE_VERSION_12_0_TAG)
                {
                    // Native files are read directly. Their result value of 120 is at least 110,
                    // so later section names carry the network GUID.
                    LResult = LoadV12File(aFileName);
                    iniFileVersion = LResult.Value;
                    return LResult;
                }
                else
                {
                    // A readable tag that matches none of the known versions is rejected.
                    return Result.Fail<int>("Unrecognized file format.");
                }
            }
            else
            {
                return Result.Fail<int>(LVersionResult.Error);
            }
        }

        /// <summary>
        /// Reads a native V12 file. It replaces the current project via clear(), imports the single
        /// "project" JSON block, and then restores background objects and map anchors. Any
        /// exception becomes a failed Result.
        /// </summary>
        private Result<int> LoadV12File(string aFileName)
        {
            TSynchroFile LFile;
            TSerializedBlock LBlock;
            TStringList LScenarioNames;
            TJSONConverter LConverterJSON;
            bool LRegionsExist;
            int I = 0;

            DBufferedFile LFileTemp = null;
            Result<int> LResult = Result.Fail<int>(null);

            // Only an exactly empty name is rejected here; LoadFile has already rejected blank
            // names.
            if (aFileName == string.Empty) { return LResult; }

            CommonInterfacesInit.MainView?.EnterWaitState();
            try
            {
                if (CommonInterfacesInit.MainView != null)
                    CommonInterfacesInit.MainView.SetStatus("Loading File", 0);

                // Current content is discarded before reading, so a failed read leaves a cleared
                // project, not the previous one.
                clear();

                LFile = new TSynchroFile();
                LFile.OpenRead(aFileName);
                LFile.ReadHeader();

                LScenarioNames = new TStringList();
                // Every block is read to the end of the file, but only the block named "project"
                // is imported; blocks with other names are skipped.
                while (!LFile.EOF())
                {
                    LBlock = LFile.GetNextBlock();
                    if (LBlock.Name == "project")
                    {
                        LConverterJSON = new TJSONConverter(this);
                        LConverterJSON.ImportFromJSON(LBlock.AsString);
                    }

                    LBlock = null;
                }

                LFile.Dispose();

                FileName = aFileName;
                bToBackup = true;

                // Load Background
                var LNetIniFileObject = CreateNetIniFileObject();

                mNetBackObjList.ReadFromSTX(LNetIniFileObject, "Back70:");
                LNetIniFileObject.Dispose();

                if (CommonInterfacesInit.MainView != null)
                {
                    CommonInterfacesInit.MainView.SetStatus("Loading BING Images", 0);
                    // The loaded saved anchor is pushed to the view's net manager before any
                    // region is downloaded.
                    CommonInterfacesInit.MainView.NetManager().SetBingAnchor(saveBingAnchorLatLon);
                    CommonInterfacesInit.MainView.NetManager().SetMapAnchor(saveBingAnchorPoint);

                    LRegionsExist = false;
                    // The wait state is left for the region check and download and entered again
                    // afterwards. That keeps the enter/exit calls balanced with the ExitWaitState
                    // in the finally block.
                    CommonInterfacesInit.MainView?.ExitWaitState();
                    // Only regions flagged Used count. Example: if just BingRegions[3].Used is
                    // true and the map type is offline, all regions are downloaded.
                    for (I = 0; I <= 9; I++)
                    {
                        if (BingRegions[I].Used)
                        {
                            LRegionsExist = true;
                        }
                    }

                    if (BackgroundMapType == eBackgroundMapType.bmtOffline && LRegionsExist)
                    {
                        CommonInterfacesInit.MainView.BingInteraction().DownloadAllRegions(true);
                    }
                    CommonInterfacesInit.MainView.SetStatus(String.Empty, 0);
                    CommonInterfacesInit.MainView?.EnterWaitState();
                }

                // Success always reports version 120, whatever header the file had.
                LResult = Result.Ok(120);
            }
            catch (Exception)
            {
                // Errors are reported through the Result, with a message that includes the file
                // name, rather than thrown to the caller.
                if (LFileTemp != null)
                {
                    LFileTemp.Dispose();
                    LFileTemp = null;
                    clear();
                    LResult = Result.Fail<int>("File Read Error " + aFileName);
                }
                else
                {
                    LResult = Result.Fail<int>("File '" + aFileName + "' can't be opened or read.");
                }
            }
            finally
            {
                // Runs on success and failure alike, restoring the view's wait state and clearing
                // the status text.
                CommonInterfacesInit.MainView?.ExitWaitState();
                if (CommonInterfacesInit.MainView != null)
                    CommonInterfacesInit.MainView.ClearStatus();
            }

            return LResult;
        }

        /// <summary>
        /// Opens the file and returns the first string read from it. A non-zero OpenRead result or
        /// any exception gives a failed Result instead of an exception.
        /// </summary>
        public Result<string> GetVersionId(string fileName)
        {
            DBufferedFile LFile;
            string LVersion = string.Empty;

            LFile = new DBufferedFile(ProjectModel);
            try
            {
                if (LFile.OpenRead(fileName) != 0)
                {
                    LFile.Dispose();
                    LFile = null;
                    return Result.Fail<string>("File read error.");
                }

                LFile.ReadString(ref LVersion);

                LFile.Dispose();
                return Result.Ok(LVersion);
            }
            catch (Exception)
            {
                if (LFile != null)
                {
                    LFile.Dispose();
                    LFile = null;
                    return Result.Fail<string>("File Read Error.");
                }
                else
                {
                    return Result.Fail<string>("File '" + fileName + "' can't be opened or read.");
                }
            }
        }

        /// <summary>
        /// Builds the proper INI section branch name for the active network using the
        /// passed in section prefix, formatted to fit the appropriate file version.
        /// </summary>
        /// <param name="aSectionPrefix">A main section prefix, old file version simple section prefix.</param>
        /// <param name="aIniFile">The ini file that will be checked for existance.</param>
        /// <param name="bLoad">Indicates a load operation when True.</param>
        /// <param name="bLoadDefault">Indicateds a load defaults operation when True.</param>
        /// <returns></returns>
        public string GetSimINISectionName(string aSectionPrefix, ISimSettings aIniFile = null, bool bLoad = false, bool bLoadDefault = false)
        {
            // Worked example: prefix "Net" with iniFileVersion 120 on a save gives "Net-" followed
            // by the active ID in braces ("B" format). Prefix "Net_" gives "Net_{...}" with no
            // added separator. With iniFileVersion 100, and not loading defaults, the result is
            // just "Net".
            string LResultIni = string.Empty;
            string LResultDat = string.Empty;
            string LSep = string.Empty;

            if ((iniFileVersion < 110) && !bLoadDefault)
            {
                LResultIni = aSectionPrefix;
            }
            else
            {
                // Reads the last character, so a non-empty prefix is required whenever this branch
                // is reached.
                if (aSectionPrefix[aSectionPrefix.Length - 1] != '_')
                {
                    LSep = "-"; // Add dash to prefix if missing
                }
                else
                {
                    LSep = String.Empty; // Dash already exists no separator needed
                }

                // Figure out ini file section name
                if (bLoad)
                {
                    if (bLoadDefault)
                    {
                        // When loading defaults, the defaults project's own settings version and
                        // network ID decide the name, not this project's.
                        if (ProjectModel.DefaultsProjectProvider.DefaultIniFileVersion < 110)
                        {
                            LResultIni = aSectionPrefix;
                        }
                        else
                        {
                            LResultIni = aSectionPrefix + LSep + ProjectModel.DefaultsProjectProvider.DefaultNetworkID.ToString("B");
                        }
                    }
                    else
                    {
                        LResultIni = aSectionPrefix + LSep + ActiveNetwork.NetworkID.ToString("B");
                        // When loading and the given settings store lacks the GUID-suffixed
                        // section, the plain prefix is returned as a fallback. Without a store,
                        // the suffixed name is returned unchecked.
                        if ((aIniFile != null) && !aIniFile.SectionExists(LResultIni))
                        {
                            LResultIni = aSectionPrefix;
                        }
                    }
                }
                else
                {
                    // Saves always use the suffixed name of the active network.
                    LResultIni = aSectionPrefix + LSep + ActiveNetwork.NetworkID.ToString("B");
                }
            }
            return LResultIni;
        }

        /// <summary>
        /// Returns the largest intersection count found in any single scenario, not a total.
        /// Example: scenarios with 1 and 3 intersections give 3. Max throws on an empty list, so at
        /// least one scenario must exist.
        /// </summary>
        public int CountIntersections()
        {
            int LMaxIntersectionCount =
                NetworkScenarios.Max(network =>
                    network.nodes.Count(node => node is CoreIntersection));

            return LMaxIntersectionCount;
        }

        /// <summary>
        /// aNetworkID of Guid.Empty indicates all networks should be written.  If the network ID is sent in
        /// then the Active network will be set to the network with that ID while the save operation
        /// is completed.  Once complete, the Active network will be restored to the way it was.
        /// </summary>
        /// <param name="fname"></param>
        /// <param name="origName"></param>
        /// <param name="bAllowBackup"></param>
        /// <param name="aFileType"></param>
        /// <param name="aNetworkID"></param>
        /// <param name="aPartialSave"></param>
        /// <returns></returns>
        public Result SaveFile(string fname, string origName, bool bAllowBackup, int aFileType, Guid aNetworkID, bool aPartialSave)
        {
            string LBackupName;
            string LXmlData;
            TSynchroFile LFile = null;
            TJSONConverter LConverterJSON;
            TSerializedBlock LDataBlock;
            V10Converter LConverterV10;
            Guid LSavedNetworkID = Guid.Empty;
            string LFileExtension;
            Result Result = Result.Fail();

            // A ".tf" target (case-insensitive) is refused when any one scenario has more than one
            // intersection.
            if (Path.GetExtension(fname).ToLower() == ".tf" && (CountIntersections() > 1))
            {
                return Result.Fail("Templates may not be comprised of more than one intersection.");
            }

            // Background-map fixes apply only to full saves of file types above ftSTA_V2 and not
            // to ".sav" targets. With no map, the saved anchor is zeroed and all ten regions are
            // marked unused. With a live map, the live anchor is copied into the saved anchor
            // unless a saved anchor already exists.
            if ((aFileType > (int)FileTypeNames.ftSTA_V2) && (Path.GetExtension(fname).ToLower() != ".sav") && !aPartialSave)
            {
                switch (BackgroundMapType)
                {
                    case eBackgroundMapType.bmtNone:
                        ClearOfflineBingAnchor();

                        for (int i = 0; i < 10; i++)
                        {
                            BingRegions[i].Used = false;
                        }
                        break;
                    case eBackgroundMapType.bmtLive:
                        if (!IsOfflineBingAnchorSet())
                        {
                            saveBingAnchorLatLon.Latitude = LiveBingAnchorLatLon.Latitude;
                            saveBingAnchorLatLon.Longitude = LiveBingAnchorLatLon.Longitude;

                            saveBingAnchorPoint.X = LiveBingAnchorPoint.X;
                            saveBingAnchorPoint.Y = LiveBingAnchorPoint.Y;
                        }
                        break;
                    default:
                        break;
                }

            }

            // If a file is being saved over an existing file, the existing
            // file is first renamed to a backup name.
            if (bToBackup && bAllowBackup && !aPartialSave)
            {
                if (File.Exists(fname))
                {
                    LBackupName = GrapHelpUnitUnit.MakeBackupName(fname);

                    if (File.Exists(LBackupName))
                    {
                        DelphiFunctions.DeleteFile(LBackupName);
                    }

                    try
                    {
                        File.Move(fname, LBackupName);
                    }
                    catch (Exception)
                    {
                        ProjectModel.ErrorLog.AddError("Save", fname + " can not be renamed");
                        // A failed rename stops the save with the initial failed Result and logs
                        // an error. This happens before the wait state is entered.
                        return Result;
                    }
                }
                bToBackup = false;
            }

            CommonInterfacesInit.MainView?.EnterWaitState();

            // To save one scenario, that scenario is made active for the rest of the save. The
            // previous active ID is remembered; it stays Guid.Empty when no switch happens.
            if ((aNetworkID != Guid.Empty) && (aNetworkID != ActiveNetwork.NetworkID))
            {
                LSavedNetworkID = ActiveNetwork.NetworkID;
                SetActiveNetwork(aNetworkID);
            }

            try
            {
                if (CommonInterfacesInit.MainView != null)
                    CommonInterfacesInit.MainView.SetStatus("Saving File", 0);

                switch ((FileTypeNames)aFileType)
                {
                    // Native V12 formats: a version-12 header followed by one "project" block of
                    // JSON. The JSON export is told whether a single network was requested.
                    case FileTypeNames.ftNETx:
                    case FileTypeNames.ftTSIT:
                    case FileTypeNames.ftTRAN:
                        LFile = null;

                        try
                        {
                            LFile = new TSynchroFile();

                            if (LFile.OpenWrite(fname) != true)
                            {
                                // Returning here still runs the outer finally, which exits the
                                // wait state and clears the status.
                                DelphiFunctions.FreeAndNil(ref LFile);
                                return Result;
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

                            LFile.WriteHeader(GrapHelpUnitUnit.SIM_FILE_VERSION_12_0_TAG);
                            LDataBlock = new TSerializedBlock("project");
                            LConverterJSON = new TJSONConverter(this);
                            LDataBlock.AsString = LConverterJSON.ExportToJSON(aNetworkID != Guid.Empty);
                            LConverterJSON = null;
                            LFile.WriteBlock(LDataBlock);
                            LDataBlock = null;

                            DelphiFunctions.FreeAndNil(ref LFile);

                            // Map settings are saved only for a full save when the active network
                            // is the one the main view shows.
                            if ((CommonInterfacesInit.MainView != null) && !aPartialSave && (ActiveNetwork == CommonInterfacesInit.MainView.GetNetwork()) && (CommonInterfacesInit.MainView.NetManager() != null))
                            {
                                CommonInterfacesInit.MainView.NetManager().SaveMapSettings();
                            }

                            // The settings store is converted when saving under a new name or when
                            // it still uses the pre-110 layout. The flag tells the converter which
                            // layout the source uses.
                            if ((origName != fname) || (iniFileVersion < 110))
                            {
                                // Convert .ini file
                                ProjectModel.SimSettingsManager.ConvertVersion(ProjectModel, this, fname, (iniFileVersion >= 110), true);
                            }

                            // FileName follows the target only when all networks were saved and
                            // the target is not a ".sav"/".sa2" backup.
                            if (aNetworkID == Guid.Empty)
                            {
                                LFileExtension = Path.GetExtension(fname);
                                if ((LFileExtension != ".sav") && (LFileExtension != ".sa2"))
                                {
                                    FileName = fname;
                                }
                            }

                            Result = Result.Ok();
                        }

                        catch (Exception LException)
                        {
                            if (LFile != null)
                            {
                                log.Error($"File Write Error: {LException.Message}");

                                LFile.Dispose();
                                Result = Result.Fail("File Write Error " + fname);
                            }
                            else
                            {
                                Result = Result.Fail("File '" + fname + "' could not be opened or created.");
                            }
                        }

                        break;

                    case FileTypeNames.ftSTA_V2:
                    case FileTypeNames.ftNET5:
                        // V11
                        var LConverterV11 = new V11Converter(this);
                        try
                        {
                            LConverterV11.ExportToV11(ActiveNetwork.NetworkID);
                            LXmlData = aPartialSave ? string.Empty : SynTIAXmlModel.ExportTIAXML(ProjectModel, aNetworkID.ToString("B"));
                            Result = LConverterV11.v11Net.SaveFile(fname, origName, bAllowBackup, (int)FileTypeNames.ftNETx, aNetworkID, aPartialSave, iniFileVersion);
                        }
                        finally
                        {
                            DelphiFunctions.FreeAndNil(ref LConverterV11);
                        }
                        break;

                    default:
                        // V10
                        LConverterV10 = new V10Converter(this);
                        try
                        {
                            LConverterV10.ExportToLegacy();
                            if (!aPartialSave)
                            {
                                LXmlData = SynTIAXmlModel.ExportTIAXML(ProjectModel, aNetworkID.ToString("B"));
                            }
                            else
                            {
                                LXmlData = String.Empty;
                            }

                            Result = LConverterV10.legacyNetwork.SaveFile(fname, origName, bAllowBackup, aFileType, LXmlData);
                        }
                        finally
                        {
                            DelphiFunctions.FreeAndNil(ref LConverterV10);
                        }
                        break;
                }

                if (Result.Success)
                {
                    // Only mark the project as saved for a regular
                    // save, not for a backup (.sav, .sa2)
                    LFileExtension = Path.GetExtension(fname);
                    if ((LFileExtension != ".sav") && (LFileExtension != ".sa2"))
                    {
                        UnsavedChanges = false;
                    }

                    // After a successful save, background objects and the active scene centre are
                    // written to the "Back70:" section that LoadV12File reads back.
                    ISimSettings LNetIniFileObject = CreateNetIniFileObject();
                    mNetBackObjList.WriteToSTX(LNetIniFileObject, "Back70:");
                    LNetIniFileObject.WriteString("Back70:", "CenterX", ActiveNetwork.mSceneCenter.x.ToString());
                    LNetIniFileObject.WriteString("Back70:", "CenterY", ActiveNetwork.mSceneCenter.y.ToString());
                    LNetIniFileObject.Dispose();
                }

                // Restores the previously active scenario only when the save switched away from
                // it. LSavedNetworkID is non-empty only in that case.
                if ((aNetworkID != Guid.Empty) && (aNetworkID != LSavedNetworkID) && (LSavedNetworkID != Guid.Empty) && (LSavedNetworkID != ActiveNetwork.NetworkID))
                {
                    SetActiveNetwork(LSavedNetworkID);
                }

            }
            finally
            {
                // If this project is the defaults project, the defaults provider is told it
                // changed, even when the save failed.
                if (ProjectModel.DefaultsProjectProvider.IsProjectDefaultsProject(this))
                {
                    ProjectModel.DefaultsProjectProvider.DefaultsProjectChanged();
                }

                CommonInterfacesInit.MainView?.ExitWaitState();
                if (CommonInterfacesInit.MainView != null)
                    CommonInterfacesInit.MainView.ClearStatus();
            }

            return Result;
        }

        /// <summary>
        /// Zeroing both coordinates is how "no saved anchor" is represented; IsOfflineBingAnchorSet
        /// tests for exactly 0,0.
        /// </summary>
        public void ClearOfflineBingAnchor()
        {
            saveBingAnchorLatLon.Latitude = 0.0;
            saveBingAnchorLatLon.Longitude = 0.0;
        }

        /// <summary>
        /// Only the exact pair 0,0 counts as unset. Example: latitude 0 with longitude 5 is treated
        /// as set.
        /// </summary>
        public bool IsOfflineBingAnchorSet()
        {
            bool LResult = true;

            if ((saveBingAnchorLatLon.Latitude == 0.0) && (saveBingAnchorLatLon.Longitude == 0.0))
            {
                LResult = false;
            }
            return LResult;
        }

        /// <summary>
        /// A set anchor is valid when both coordinates lie within plus or minus SIM_MAX_LATITUDE
        /// and SIM_MAX_LONGITUDE, bounds included. An unset anchor is never valid.
        /// </summary>
        public bool IsOfflineBingAnchorValid()
        {
            bool LResult = IsOfflineBingAnchorSet();
            if (LResult)
            {
                if
                (
                    (saveBingAnchorLatLon.Latitude > GrapHelpUnitUnit.SIM_MAX_LATITUDE)
                    ||
                    (saveBingAnchorLatLon.Latitude < -GrapHelpUnitUnit.SIM_MAX_LATITUDE)
                    ||
                    (saveBingAnchorLatLon.Longitude > GrapHelpUnitUnit.SIM_MAX_LONGITUDE)
                    ||
                    (saveBingAnchorLatLon.Longitude < -GrapHelpUnitUnit.SIM_MAX_LONGITUDE)
                )
                {
                    LResult = false;
                }
            }
            return LResult;
        }

        public void ClearLiveBingAnchor()
        {
            LiveBingAnchorLatLon.Latitude = 0.0;
            LiveBingAnchorLatLon.Longitude = 0.0;
        }

        /// <summary>
        /// Same 0,0 test as the saved anchor, applied to the live anchor.
        /// </summary>
        public bool IsLiveBingAnchorSet()
        {
            bool LResult = true;

            if ((LiveBingAnchorLatLon.Latitude == 0.0) && (LiveBingAnchorLatLon.Longitude == 0.0))
            {
                LResult = false;
            }
            return LResult;
        }

        /// <summary>
        /// Same range test as IsOfflineBingAnchorValid, applied to the live anchor.
        /// </summary>
        public bool IsLiveBingAnchorValid()
        {
            bool LResult = IsLiveBingAnchorSet();
            if (LResult)
            {
                if
                (
                    (LiveBingAnchorLatLon.Latitude > GrapHelpUnitUnit.SIM_MAX_LATITUDE)
                    ||
                    (LiveBingAnchorLatLon.Latitude < -GrapHelpUnitUnit.SIM_MAX_LATITUDE)
                    ||
                    (LiveBingAnchorLatLon.Longitude > GrapHelpUnitUnit.SIM_MAX_LONGITUDE)
                    ||
                    (LiveBingAnchorLatLon.Longitude < -GrapHelpUnitUnit.SIM_MAX_LONGITUDE)
                )
                {
                    LResult = false;
                }
            }
            return LResult;
        }


        #region IDisposable Support
        /// <summary>
        /// Disposes every scenario exactly once, the active one included. The All lambda always
        /// returns true, so the iteration never stops early. Later calls are ignored through
        /// disposedValue.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dispose of NetworkScenarios
                    NetworkScenarios.All(n => { n.Dispose(); return true; });
                }

                base.Dispose(disposing);

                disposedValue = true;
            }
        }
        #endregion

        /// <summary>
        /// Empty here; ClearBackground brackets its change with these two calls, so subclasses can
        /// hook transactions and undo.
        /// </summary>
        public virtual void BeginTrans(bool bRecordUndo) { }

        public virtual void EndTrans(SetOf<EFlagsEnum> endFlags) { }


        /// <summary>
        /// Returns the ISimSettings (TIniFile replacement) object for main (GUID/non versioned)
        /// network-specific settings.
        /// </summary>
        /// <returns>Returns the active network parameters</returns>
        public ISimSettings CreateNetIniFileObject()
        {
            // Each call returns a new settings object from the project model; callers in this
            // class dispose it after use.
            return ProjectModel.SimSettingsManager.GetSettingsForProject(this);
        }

        /// <summary>
        /// Fills the shared project parameters for the active network's unit system. Most metric
        /// values are three times their imperial counterparts, for example 12 vs 4 or 300 vs 100.
        /// AheadDist is thirty times larger (24000 vs 800), followTime is 10 in both, and
        /// pedestrian speed is the scenario's mPedSpeed times 100 vs times 10.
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
                ProjectModel.ProjectParameters.gMinLaneChangeDistAllow = 1800;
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
                ProjectModel.ProjectParameters.gMinLaneChangeDistAllow = 600;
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
                ProjectModel.ProjectParameters.mDashIntv = 400;
                ProjectModel.ProjectParameters.endDist = 1000;
                ProjectModel.ProjectParameters.availableDistBehindMinLinkLength = 2500;
            }

            // These four values do not depend on the unit system and are set after either branch.
            ProjectModel.ProjectParameters.maxReactTime = 9;
            ProjectModel.ProjectParameters.gMinLaneChangeTime = 15;
            ProjectModel.ProjectParameters.pedTime = 110;
            ProjectModel.ProjectParameters.pedRightTime = 50;
        }

        #endregion
    }
}
