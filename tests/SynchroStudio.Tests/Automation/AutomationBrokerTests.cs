using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SynchroStudio.Automation;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using Xunit;

namespace SynchroStudioTests.Automation
{
    /// <summary>
    /// This class shares the "SynchroDesktopSession" collection with the other tests of the static
    /// ProjectModel. They therefore never run in parallel while the static constructor and
    /// CurrentProject change it.
    /// </summary>
    [Collection("SynchroDesktopSession")]
    public class AutomationBrokerTests
    {
        // The session services that App.Main gives the session model (registry/ini there): settings in memory here.
        internal sealed class UserSettings : IUserSettings
        {
            /// <summary>
            /// Only recovery info is kept, in memory. Every other member throws
            /// NotSupportedException, so a test that reaches one fails instead of reading a
            /// default.
            /// </summary>
            private RecoveryInfo FRecovery;
            public RecoveryInfo ReadRecoveryInfo() => FRecovery;
            public void WriteRecoveryInfo(RecoveryInfo info) => FRecovery = info;
            public bool IsProxyEnabled() => throw new NotSupportedException();
            public string GetProxyServer() => throw new NotSupportedException();
            public int GetProxyPort() => throw new NotSupportedException();
            public bool IsCustomProxyEnabled() => throw new NotSupportedException();
            public string GetCustomProxyServer() => throw new NotSupportedException();
            public int GetCustomProxyPort() => throw new NotSupportedException();
            public void WriteBytes(ref byte[] Bytes, ulong RootKey, string Key, string Value) => throw new NotSupportedException();
            public bool ReadBytes(ref byte[] Bytes, ulong RootKey, string Key, string Value) => throw new NotSupportedException();
            public int GetZoomSelection(string strn) => throw new NotSupportedException();
            public void SetZoomSelection(string strn, int zoomSelect) => throw new NotSupportedException();
            public string GetLicenseKey(string aProductRegistryKey) => throw new NotSupportedException();
            public string GetRegisteredSynchroName() => throw new NotSupportedException();
            public void VersionCheck(bool respondOK) => throw new NotSupportedException();
            public void WriteSimReportSettings(CoreNetwork net, SimReportSettings settings) => throw new NotSupportedException();
            public void WriteSynNetworkSettings(TimeSpaceSettings settings) => throw new NotSupportedException();
            public TimeSpaceSettings ReadSynNetworkSettings(TimeSpaceSettings current) => throw new NotSupportedException();
        }

        /// <summary>
        /// This runs once, before the first test of this class, and wires the process-wide
        /// ProjectModel. One Session object serves as both the sim settings manager and the
        /// defaults provider.
        /// </summary>
        static AutomationBrokerTests()
        {
            var session = new SynchroStudioTests.Files.ProjectFileTests.Session();
            SynchroDesktopSession.ProjectModel.SimSettingsManager = session;
            SynchroDesktopSession.ProjectModel.DefaultsProjectProvider = session;
            SynchroDesktopSession.ProjectModel.UserSettings = new UserSettings();
        }

        // Runs the actions as App.Main does for /AUTOMATION:"file" (the file's text) and returns what the broker printed.
        private static string Run(string actions)
        {
            var printed = new StringWriter();
            TextWriter console = Console.Out;
            // Console.SetOut is process-wide, so anything else that writes to the console during
            // Execute also lands in the captured text.
            Console.SetOut(printed);
            try
            {
                new AutomationBroker().Execute(actions);
            }
            finally
            {
                // This is restored in finally so that a throwing Execute doesn't leave Console.Out
                // pointing at the writer.
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        [Fact]
        public void LoadsASavedProjectExportsItsNetworkAndListsTheActions()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string synFile = Path.Combine(dir, "small.syn");
            string netFile = Path.Combine(dir, "small.json");
            string actionsFile = Path.Combine(dir, "actions.txt");

            // A signal (1) between two external nodes, 450 vehicles going through from the west.
            var saved = new SynProject(SynchroDesktopSession.ProjectModel, false);
            CoreNetwork net = saved.ActiveNetwork;
            net.BuildNode(eObjType.OT_SIGNAL, 1).mCNodePoint = new PointInfo { x = 0, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 2).mCNodePoint = new PointInfo { x = -1000, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 3).mCNodePoint = new PointInfo { x = 1000, y = 0 };
            foreach (int other in new[] { 2, 3 })
            {
                net.NetNode(1).AddApproachFromNode(other, 0, true);
                net.NetNode(other).AddApproachFromNode(1, 0, true);
            }
            CoreApproach fromWest = net.NetNode(1).GetApproach(net.NetNode(1).FindApproachIdFromNode(2));
            fromWest.lngrps[(int)DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume = 450;
            Assert.True(saved.SaveFile(synFile, synFile, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);

            // A fresh project replaces the current one, so the saved network can reach the export
            // only through the LoadFile action.
            SynchroDesktopSession.ProjectModel.CurrentProject = new SynProject(SynchroDesktopSession.ProjectModel, true, false);
            string automationFile = Path.Combine(dir, "actions.json");
            File.WriteAllText(automationFile, new JArray(
                new JObject { ["Name"] = "LoadFile", ["Properties"] = new JObject { ["SynchroFile"] = synFile } },
                new JObject { ["Name"] = "ExportNetwork", ["Properties"] = new JObject { ["OutFile"] = netFile } },
                new JObject { ["Name"] = "AvailableActions", ["Properties"] = new JObject { ["OutFile"] = actionsFile } }).ToString());
            // The broker is given the file's text, not its path.
            string printed = Run(File.ReadAllText(automationFile));

            // Each of the three actions prints "Completed." once. Splitting on it gives one more
            // piece than there are occurrences, hence the minus one.
            Assert.Equal(3, printed.Split("Completed.").Length - 1);
            JToken network = JObject.Parse(File.ReadAllText(netFile))["Networks"][0];
            Assert.Equal(new[] { 1, 2, 3 }, network["Nodes"].Select(n => (int)n["mNodeId"]).OrderBy(id => id));
            // Zero volumes are dropped, so only the 450 on the west through lane group may remain.
            int[] volumes = network.SelectTokens("Nodes[*].Approaches[*].LaneGroups[*].Scenario.mLaneGroupVolume")
                .Select(v => (int)v).Where(v => v != 0).ToArray();
            Assert.Equal(new[] { 450 }, volumes);
            string listed = File.ReadAllText(actionsFile);
            // The doubled braces in the interpolated string produce a single literal "{".
            foreach (string name in new[] { "LoadFile", "ExportNetwork", "AvailableActions" })
                Assert.Contains($"Example: {{Name: {name}", listed);
        }

        [Fact]
        public void AnActionWithAnUnknownNameGetsTheBrokersMessage()
        {
            // The expected text must match the broker's message exactly as printed.
            Assert.Contains("No automation handler avaiable for action: Fly.", Run("[{Name: 'Fly'}]"));
        }

        [Fact]
        public void ActionsThatAreNotAJsonArrayAreRefused()
        {
            // A single object that isn't wrapped in an array is refused with this message.
            Assert.Contains("Invalid actions json array.", Run("{Name: 'LoadFile'}"));
        }
    }
}
