/*
 * Holds a V11 network: nodes by id, detector templates, scenarios, and map settings mapped as
 * fields on the network itself. LoadFile checks the version tag and reads the rest of the file as
 * JSON in blocks. It empties the network with clear and then lets TJSONConverter rebuild it.
 * SaveFile first sets the current scenario id. It then exports the JSON and writes the tag
 * followed by the JSON in blocks. Every scenario dictionary made here reads CurrentScenarioID
 * through a lambda, so the value it sees is the one current at the time of use.
 */
using SynchroStudioCore.Common.SupportClasses;
using BaseClass = SynchroStudioCore.Models.V12.Core.BaseClass;
using CoreNode = SynchroStudioCore.Models.V12.Core.CoreNode;
using CoreIntersection = SynchroStudioCore.Models.V12.Core.CoreIntersection;
using CoreSignal = SynchroStudioCore.Models.V12.Core.CoreSignal;
using CoreUnsig = SynchroStudioCore.Models.V12.Core.CoreUnsig;
using CoreBend = SynchroStudioCore.Models.V12.Core.CoreBend;
using CoreApproach = SynchroStudioCore.Models.V12.Core.CoreApproach;
using CoreLaneGroup = SynchroStudioCore.Models.V12.Core.CoreLaneGroup;
using CoreTimePlan = SynchroStudioCore.Models.V12.Core.CoreTimePlan;
using CorePhase = SynchroStudioCore.Models.V12.Core.CorePhase;
using CoreDetectTemplate = SynchroStudioCore.Models.V12.Core.CoreDetectTemplate;
using CoreNetwork = SynchroStudioCore.Models.V12.Core.CoreNetwork;
using SynchroStudioCore.Models.V12.Interfaces;
using System;
using System.IO;
using System.Text;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Models.V11.Scenario;

namespace SynchroStudioCore.Models.V11.Core
{
    // The V11 network: nodes, detector templates, the network's scenarios and the map settings that V11 kept on
    // the network. A V11 file is the version tag (a DBufferedFile string) followed by the network as the JSON of
    // TJSONConverter.
    public class TCNetwork : TBaseClass
    {
        // The classes of the object types, indexed by (object type - 2).
        public static readonly Type[] classrefs =
        {
            typeof(TCNetwork), typeof(TCNode), typeof(TCIntersection), typeof(TCApproach), typeof(TCLaneGroup),
            typeof(TCBend), typeof(TCSignal), typeof(TCUnsig), typeof(TCPhase), typeof(TCTimePlan), typeof(TCDetectTemplate)
        };

        public const int MAX_DETECT_TEMPLATES = 100;
        /// <summary>
        /// Block size for copying JSON in both directions. Example: 70000 bytes move as 32000,
        /// 32000 and 6000.
        /// </summary>
        private const int FILE_CHUNK = 32000;

        /// <summary>
        /// Indexed by node id, from 0 to MAX_NODE_ID. NetNode checks the range before indexing.
        /// </summary>
        public TCNode[] nodes = new TCNode[GrapHelpUnitUnit.MAX_NODE_ID + 1];
        public TCDetectTemplate[] detectTemplates = new TCDetectTemplate[MAX_DETECT_TEMPLATES];
        public TScenarioDictionary<TNetworkScenario> scenarios;
        public Guid CurrentScenarioID;

        public eBackgroundMapType BackgroundMapType;
        public bool LiveBingLabelInvisible;
        public BingRegion[] BingRegions = new BingRegion[10];
        public LatLon saveBingAnchorLatLon;
        public SynchroPoint saveBingAnchorPoint;
        public LatLon LiveBingAnchorLatLon;
        public SynchroPoint LiveBingAnchorPoint;

        private readonly SynchroProjectModel FProjectModel;

        public TCNetwork(SynchroProjectModel aProjectModel) : base(null, null, new CoreNetwork(null))
        {
            FProjectModel = aProjectModel;
            // The network's own scenario entries use this network as both owner and net.
            scenarios = new TScenarioDictionary<TNetworkScenario>(() => new TNetworkScenario(this, this), () => CurrentScenarioID);
        }

        public override eObjType objectType()
        {
            return eObjType.OT_NET;
        }

        // The scenario dictionary of an object of this network: it holds an entry for each scenario of the network.
        public TScenarioDictionary<T> NewScenarios<T>(Func<T> aCreate) where T : TScenarioBase
        {
            // Looking up each of the network's scenario ids fills the new dictionary with entries
            // for them.
            var result = new TScenarioDictionary<T>(aCreate, () => CurrentScenarioID);
            foreach (Guid id in scenarios.DictKeys)
            {
                result.Lookup(id);
            }
            return result;
        }

        public void SetCurrentScenarioID(Guid aScenarioID)
        {
            CurrentScenarioID = aScenarioID;
        }

        public TCNode NetNode(int node_id)
        {
            // Returns null for an out-of-range id, negative ones included, instead of throwing.
            return node_id >= 0 && node_id < nodes.Length ? nodes[node_id] : null;
        }

        // A template read from a file takes the first free slot.
        public void SetTemplate(TCDetectTemplate template)
        {
            // IndexOf finds the first null slot. When all 100 slots are full, i is -1 and the
            // template is not stored.
            int i = Array.IndexOf(detectTemplates, null);
            if (i >= 0)
            {
                detectTemplates[i] = template;
            }
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            // The map settings are added after the record's fields from base.BuildFieldMap.
            FieldMap.Add(new TEnumField<eBackgroundMapType>(nameof(BackgroundMapType), this));
            FieldMap.Add(new TBooleanField(nameof(LiveBingLabelInvisible), this));
            var regions = new TArrayField<BingRegion>(nameof(BingRegions), this, 0);
            FieldMap.Add(regions);
            // A record field is added for each of the 10 regions. A null name is replaced by an
            // empty string before the name field is mapped.
            for (int index = 0; index < BingRegions.Length; index++)
            {
                if (BingRegions[index].Name == null)
                {
                    BingRegions[index].Name = string.Empty;
                }
                var region = new TRecordField("Value", regions);
                regions.Add(region);
                region.Add(new TShortStringField("Name", region.Value, 20));
                AddLatLon(region, "MapPt1", region.Value);
                AddLatLon(region, "MapPt2", region.Value);
                region.Add(new TSmallIntField("zoom_level", region.Value));
                region.Add(new TBooleanField("Hidden", region.Value));
                region.Add(new TBooleanField("Used", region.Value));
            }
            // Both anchors are mapped as a Latitude/Longitude record followed by an X/Y point
            // record.
            AddLatLon(FieldMap, nameof(saveBingAnchorLatLon), this);
            AddPoint(nameof(saveBingAnchorPoint));
            AddLatLon(FieldMap, nameof(LiveBingAnchorLatLon), this);
            AddPoint(nameof(LiveBingAnchorPoint));
        }

        private static void AddLatLon(TMultiMappedField aParent, string aName, object aOwner)
        {
            var record = new TRecordField(aName, aOwner);
            aParent.Add(record);
            record.Add(new TDoubleField("Latitude", record.Value));
            record.Add(new TDoubleField("Longitude", record.Value));
        }

        private void AddPoint(string aName)
        {
            var record = new TRecordField(aName, this);
            FieldMap.Add(record);
            record.Add(new TIntegerField("X", "_x", record.Value));
            record.Add(new TIntegerField("Y", "_y", record.Value));
        }

        public void clear()
        {
            // Each node and template is disposed before its slot is cleared, and then the
            // scenarios are emptied. LoadFile and Dispose both rely on this.
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i]?.Dispose();
                nodes[i] = null;
            }
            for (int i = 0; i < detectTemplates.Length; i++)
            {
                detectTemplates[i]?.Dispose();
                detectTemplates[i] = null;
            }
            scenarios.empty();
        }

        // Reads a V11 file; the value is the settings version that a V11 network starts from.
        public Result<int> LoadFile(string aFileName)
        {
            var bf = new DBufferedFile(FProjectModel);
            try
            {
                // A nonzero return from OpenRead means failure. No state has changed at this
                // point.
                if (bf.OpenRead(aFileName) != 0)
                {
                    return Result.Fail<int>("File read error.");
                }
                string tag = string.Empty;
                bf.ReadString(ref tag);
                // Any tag other than the exact 11.0 tag is rejected before the network is touched.
                if (tag != GrapHelpUnitUnit.SIM_FILE_VERSION_11_0_TAG)
                {
                    return Result.Fail<int>("Unrecognized file format.");
                }
                var json = new MemoryStream();
                byte[] chunk = new byte[FILE_CHUNK];
                int n;
                // Blocks are appended until Read returns 0 or the file reports EOF. The EOF check
                // runs after the write, so the last partial block is kept.
                while ((n = bf.Read(ref chunk, FILE_CHUNK)) > 0)
                {
                    json.Write(chunk, 0, n);
                    if (bf.IsEOF())
                    {
                        break;
                    }
                }
                // The network is emptied only after the tag check and the full read have
                // succeeded.
                clear();
                new TJSONConverter(this).ImportFromJSON(Encoding.UTF8.GetString(json.ToArray()));
                return Result.Ok(110);
            }
            catch (Exception)
            {
                // Any exception, including one from the JSON import, becomes a failure result. The
                // finally block disposes bf on every path.
                return Result.Fail<int>("File Read Error.");
            }
            finally
            {
                bf.Dispose();
            }
        }

        // Writes the network as a V11 file: all its scenarios, or for a partial save only the one of aNetworkID.
        public Result SaveFile(string fname, string origName, bool bAllowBackup, int aFileType, Guid aNetworkID, bool aPartialSave, int iniFileVersion)
        {
            if (bAllowBackup && File.Exists(fname))
            {
                // The backup is made before anything else and overwrites any earlier backup.
                File.Copy(fname, GrapHelpUnitUnit.MakeBackupName(fname), true);
            }
            SetCurrentScenarioID(aNetworkID);
            // The JSON is built in full before the file is opened. An exception here is not caught
            // by the handlers below.
            byte[] json = Encoding.UTF8.GetBytes(new TJSONConverter(this).ExportToJSON(aPartialSave));
            var bf = new DBufferedFile(FProjectModel);
            try
            {
                if (bf.OpenWrite(fname) != 0)
                {
                    return Result.Fail("File '" + fname + "' could not be opened or created.");
                }
                bf.WriteStr(GrapHelpUnitUnit.SIM_FILE_VERSION_11_0_TAG);
                // Example: 70000 bytes are written as 32000, 32000 and 6000. Empty JSON writes
                // only the tag.
                for (int pos = 0; pos < json.Length; pos += FILE_CHUNK)
                {
                    int n = Math.Min(FILE_CHUNK, json.Length - pos);
                    byte[] chunk = new byte[n];
                    Array.Copy(json, pos, chunk, 0, n);
                    bf.Write(chunk, n);
                }
                return Result.Ok();
            }
            catch (IOException)
            {
                // Only IOException is turned into a failure result. Other exceptions propagate,
                // though bf is still disposed.
                return Result.Fail("File Write Error " + fname);
            }
            finally
            {
                bf.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                // Disposing the network disposes its nodes and templates and empties its
                // scenarios.
                clear();
            }
            base.Dispose(disposing);
        }
    }
}
