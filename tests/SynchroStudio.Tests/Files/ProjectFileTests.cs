/*
 * Checks that CoreProject saves and loads project files end to end. Each test writes a file into
 * its own temporary folder, loads it into a fresh project, and checks the nodes, lane groups and
 * timing. The file comes from CoreProject.SaveFile, from the V10 model's writer, or is written
 * byte by byte. BuildNetwork and AssertNetwork form a pair: both are passed the same volume and
 * split, so a round trip is proved when the second finds what the first set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using Xunit;
using V10 = SynchroStudioCore.Models.V10;

namespace SynchroStudioTests.Files
{
    // Saving and opening projects through CoreProject's own SaveFile and LoadFile: V12, V11 and legacy V10 files.
    public class ProjectFileTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form, 32 hex digits without hyphens, gives every test instance its own
        /// folder, so tests running side by side never share a file.
        /// </summary>
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "ProjectFileTests_" + Guid.NewGuid().ToString("N"));

        public ProjectFileTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // The session parts that the main window gives a project: settings kept in memory, no defaults project.
        private sealed class Settings : ISimSettings
        {
            /// <summary>
            /// One flat map keyed "section/key": WriteInteger("View", "Zoom", 3) stores "3" under
            /// "View/Zoom", and the typed writers all go through WriteString.
            /// </summary>
            private readonly Dictionary<string, string> FValues = new Dictionary<string, string>();
            public void WriteString(string section, string key, string value) => FValues[section + "/" + key] = value;
            public void WriteInteger(string section, string key, int value) => WriteString(section, key, value.ToString());
            public void WriteBool(string section, string key, bool value) => WriteString(section, key, value ? "1" : "0");
            public string ReadString(string section, string key, string defaultValue) => FValues.TryGetValue(section + "/" + key, out var v) ? v : defaultValue;
            /// <summary>
            /// The null default makes a missing key fail TryParse, so a missing value and a
            /// non-numeric one both give defaultValue; ReadFloat works the same way.
            /// </summary>
            public int ReadInteger(string section, string key, int defaultValue) => int.TryParse(ReadString(section, key, null), out int v) ? v : defaultValue;
            public double ReadFloat(string section, string key, double defaultValue) => double.TryParse(ReadString(section, key, null), out double v) ? v : defaultValue;
            /// <summary>
            /// Only the text "1" reads as true; a missing key falls back to the default written as
            /// "1" or "0", while a stored "true" reads as false.
            /// </summary>
            public bool ReadBool(string section, string key, bool defaultValue) => ReadString(section, key, defaultValue ? "1" : "0") == "1";
            public string[] ReadSection(string section) => Array.Empty<string>();
            public void EraseSection(string section) { }
            public bool SectionExists(string section) => false;
            public void Dispose() { }
        }

        /// <summary>
        /// Every GetSettings call returns a new empty Settings, so values written for a project are
        /// gone the next time settings are asked for.
        /// </summary>
        internal sealed class Session : ISimSettingsManager, IDefaultsProjectProvider
        {
            public ISimSettings GetSettingsForProject(CoreProject project) => new Settings();
            public ISimSettings GetSettingsForV11Network(CoreNetwork network) => new Settings();
            public ISimSettings GetSettingsForDefaults() => new Settings();
            public void ClearSettings(CoreProject project) { }
            public void ConvertVersion(SynchroProjectModel model, CoreProject project, string target, bool multipleInSource, bool multipleInTarget) { }
            public Guid DefaultNetworkID => Guid.Empty;
            public int DefaultIniFileVersion => 120;
            public Result<int> LoadDefaultsProject(CoreProject project, string user = "") => Result.Ok(0);
            public bool IsProjectDefaultsProject(CoreProject project) => false;
            public void DefaultsProjectChanged() { }
        }

        private static CoreProject NewProject()
        {
            var session = new Session();
            return new CoreProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
        }

        // Two signals 1000 ft apart (1 west, 2 east) with an external node beyond each; through volume on the
        // eastbound arterial and phases 2 and 6 in the plan of signal 1.
        private static void BuildNetwork(CoreNetwork net, int volume, short split)
        {
            // Each tuple is node type, id and x; y is 0 for all, so the nodes lie on one line: 3
            // at -1000, 1 at 0, 2 at 1000 and 4 at 2000.
            foreach (var (ot, id, x) in new[] { (eObjType.OT_SIGNAL, 1, 0), (eObjType.OT_SIGNAL, 2, 1000), (eObjType.OT_NODE, 3, -1000), (eObjType.OT_NODE, 4, 2000) })
            {
                net.BuildNode(ot, id).mCNodePoint = new PointInfo { x = x, y = 0 };
            }
            // Each pair is linked from both ends, so every link gets an approach at each of its
            // two nodes.
            foreach (var (a, b) in new[] { (1, 2), (1, 3), (2, 4) })
            {
                net.NetNode(a).AddApproachFromNode(b, 0, true);
                net.NetNode(b).AddApproachFromNode(a, 0, true);
            }
            CoreLaneGroup thru = net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            thru.laneGroupScenario.mLaneGroupVolume = volume;
            thru.mLaneGroupLanesNumber = 2;
            CoreTimePlan tp = ((CoreSignal)net.NetNode(1)).mSignalTimePlan;
            foreach (int id in new[] { 2, 6 })
            {
                // Phases 2 and 6 get the same split, but AssertNetwork checks only phase 6.
                var phase = new CorePhase(tp.timePlanScenario, tp.mTimePlanNet, id) { fmaxSplit = split };
                tp.timePlanScenario.SetPhase(id, phase);
            }
        }

        /// <summary>
        /// Checks a subset of what BuildNetwork sets; the lane count is fixed at 2 because
        /// BuildNetwork sets no other, and the plan is read through GetTimePlan where BuildNetwork
        /// wrote mSignalTimePlan.
        /// </summary>
        private static void AssertNetwork(CoreNetwork net, int volume, short split)
        {
            Assert.IsAssignableFrom<CoreSignal>(net.NetNode(1));
            Assert.IsAssignableFrom<CoreSignal>(net.NetNode(2));
            Assert.Equal(1000, net.NetNode(2).mCNodePoint.x);
            CoreLaneGroup thru = net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            Assert.Equal(volume, thru.laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(2, thru.mLaneGroupLanesNumber);
            Assert.Equal(split, ((CoreSignal)net.NetNode(1)).GetTimePlan().timePlanScenario.mTimePlanPhases[6].fmaxSplit);
        }

        [Fact]
        public void ProjectWithTwoScenariosOpensAsItWasSaved()
        {
            CoreProject project = NewProject();
            // The two networks differ (600/30 and 900/40), so scenarios that came back swapped or
            // copied over each other fail the per-index asserts below.
            BuildNetwork(project.ActiveNetwork, 600, 30);
            BuildNetwork(project.AddNewNetwork(), 900, 40);
            string file = Path.Combine(FDir, "two.syn");

            Assert.True(project.SaveFile(file, file, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);
            // Loading into a second project means only data read from the file can satisfy the
            // assertions.
            CoreProject opened = NewProject();
            Result<int> result = opened.LoadFile(file);

            Assert.True(result.Success, result.Error);
            Assert.Equal(2, opened.NetworkScenarios.Count);
            // Order must survive: index 0 holds what was built on the active network, index 1 the
            // added one.
            AssertNetwork(opened.NetworkScenarios[0], 600, 30);
            AssertNetwork(opened.NetworkScenarios[1], 900, 40);
        }

        [Fact]
        public void FileWithAnUnknownHeaderIsRefused()
        {
            string file = Path.Combine(FDir, "other.syn");
            byte[] tag = Encoding.ASCII.GetBytes("%%Synchro13.0%%");
            // The length prefix is two little-endian bytes, tag.Length (15) then 0, followed by
            // the ASCII tag; the layout is that of a real header, and only the version text is
            // unknown.
            File.WriteAllBytes(file, new[] { (byte)tag.Length, (byte)0 }.Concat(tag).ToArray());

            Result<int> result = NewProject().LoadFile(file);

            Assert.False(result.Success);
            Assert.Equal("Unrecognized file format.", result.Error);
        }

        // A V11 file as its reader expects it: the version tag, then the network's JSON (network, scenarios,
        // nodes with their approaches, lane groups and scenario data).
        [Fact]
        public void V11FileIsReadIntoTheModel()
        {
            // One GUID is the scenarioID of the network, node, approach and lane-group data; the
            // loaded network is then expected to take it as its NetworkID.
            Guid scenario = Guid.NewGuid();
            // Lanes 3 and volume 750 are checked after loading; reading the group back through
            // GetLG(4, LN_THRU) requires direction 4 to be read as the through direction.
            string lg = "{\"ObjectType\":\"OT_LG\",\"mLaneGroupNodeId\":1,\"mLaneGroupApproachId\":4,\"mLaneGroupDirection\":4,\"mLaneGroupLanesNumber\":3,"
                + "\"Scenarios\":[{\"scenarioID\":\"" + scenario + "\",\"mLaneGroupVolume\":750}]}";
            string app = "{\"ObjectType\":\"OT_APP\",\"mApproachId\":4,\"mAppDestinNodeId\":1,\"mAppSourceNodeId\":2,\"LaneGroups\":[" + lg + "],"
                + "\"Scenarios\":[{\"scenarioID\":\"" + scenario + "\"}]}";
            string node = "{\"ObjectType\":\"OT_NODE\",\"mNodeId\":1,\"mCNodePoint\":{\"x\":0,\"y\":0,\"z\":0},\"Approaches\":[" + app + "],"
                + "\"Scenarios\":[{\"scenarioID\":\"" + scenario + "\"}]}";
            string node2 = "{\"ObjectType\":\"OT_NODE\",\"mNodeId\":2,\"mCNodePoint\":{\"x\":1000,\"y\":0,\"z\":0},\"Approaches\":[],\"Scenarios\":[]}";
            string json = "{\"ObjectType\":\"OT_NET\",\"Nodes\":[" + node + "," + node2 + "],\"Scenarios\":[{\"scenarioID\":\"" + scenario + "\",\"dataTimeDisp\":1700}],\"DetectorTemplates\":[]}";
            string file = Path.Combine(FDir, "v11.syn");
            byte[] tag = Encoding.ASCII.GetBytes("%%Synchro11.0%%");
            // The JSON follows the header directly as UTF-8, with no block record or length of its
            // own.
            File.WriteAllBytes(file, new[] { (byte)tag.Length, (byte)0 }.Concat(tag).Concat(Encoding.UTF8.GetBytes(json)).ToArray());

            CoreProject project = NewProject();
            Result<int> result = project.LoadFile(file);

            Assert.True(result.Success, result.Error);
            CoreNetwork net = project.ActiveNetwork;
            Assert.Equal(scenario, net.NetworkID);
            Assert.Equal(1000, net.NetNode(2).mCNodePoint.x);
            CoreLaneGroup thru = net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            Assert.Equal(3, thru.mLaneGroupLanesNumber);
            Assert.Equal(750, thru.laneGroupScenario.mLaneGroupVolume);
        }

        // A legacy file laid out record by record by the V10 model (version tag, network record, node records
        // with their approaches and lane groups).
        [Fact]
        public void V10FileIsReadIntoTheModel()
        {
            string file = Path.Combine(FDir, "v10.syn");
            // The legacy network is saved through the V10 model's own SaveFile, so the file's
            // layout comes from that writer.
            var legacy = new V10.TCNetwork(new SynchroProjectModel(Guid.NewGuid()));
            legacy.mMaxNodeId = 2;
            legacy.netCycle = 90;
            var west = new V10.TCNode(legacy, legacy, 1) { mCNodePoint = new PointInfo { x = 0, y = 0 } };
            var east = new V10.TCNode(legacy, legacy, 2) { mCNodePoint = new PointInfo { x = 800, y = 0 } };
            legacy.nodes[1] = west;
            legacy.nodes[2] = east;
            var app = new V10.TCApproach(west, legacy, 4) { mAppSourceNodeId = 2 };
            west.mApproachs[4] = app;
            // Here the volume sits on the lane group itself, beside its node and approach ids;
            // after loading it is found on laneGroupScenario.
            var thru = new V10.TCLaneGroup(app, legacy, (int)DirectionEnum.LN_THRU)
            {
                mLaneGroupNodeId = 1, mLaneGroupApproachId = 4, mLaneGroupLanesNumber = 2, mLaneGroupVolume = 420
            };
            app.lngrps[(int)DirectionEnum.LN_THRU] = thru;
            Assert.True(legacy.SaveFile(file, file, false, 0, string.Empty).Success);

            CoreProject project = NewProject();
            Result<int> result = project.LoadFile(file);

            Assert.True(result.Success, result.Error);
            Assert.Equal(101, result.Value);
            CoreNetwork net = project.ActiveNetwork;
            Assert.Equal(800, net.NetNode(2).mCNodePoint.x);
            CoreLaneGroup lg = net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            Assert.Equal(2, lg.mLaneGroupLanesNumber);
            Assert.Equal(420, lg.laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(90, net.networkScenario.netCycle);
        }
    }
}
