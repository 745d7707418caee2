using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // A SimTraffic project: its network is a SimNetwork whose objects come from SimTrafficNetworkFactory.
    public class SimNetworkTests
    {
        // The session parts that the main window gives a project: settings kept in memory, no defaults project.
        private sealed class Settings : ISimSettings
        {
            private readonly Dictionary<string, string> FValues = new Dictionary<string, string>();
            public void WriteString(string section, string key, string value) => FValues[section + "/" + key] = value;
            public void WriteInteger(string section, string key, int value) => WriteString(section, key, value.ToString());
            public void WriteBool(string section, string key, bool value) => WriteString(section, key, value ? "1" : "0");
            public string ReadString(string section, string key, string defaultValue) => FValues.TryGetValue(section + "/" + key, out var v) ? v : defaultValue;
            public int ReadInteger(string section, string key, int defaultValue) => int.TryParse(ReadString(section, key, null), out int v) ? v : defaultValue;
            public double ReadFloat(string section, string key, double defaultValue) => double.TryParse(ReadString(section, key, null), out double v) ? v : defaultValue;
            public bool ReadBool(string section, string key, bool defaultValue) => ReadString(section, key, defaultValue ? "1" : "0") == "1";
            public string[] ReadSection(string section) => Array.Empty<string>();
            public void EraseSection(string section) { }
            public bool SectionExists(string section) => false;
            public void Dispose() { }
        }

        private sealed class Session : ISimSettingsManager, IDefaultsProjectProvider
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

        [Fact]
        public void ActivatingTheNetworkGrowsTheVolumesToTheFutureYearAndBacksThemUp()
        {
            var session = new Session();
            var project = new SimProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
            SimNetwork net = project.ActiveNetwork;
            net.BuildNode(eObjType.OT_SIGNAL, 1).mCNodePoint = new PointInfo { x = 0, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 2).mCNodePoint = new PointInfo { x = 1000, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 3).mCNodePoint = new PointInfo { x = -1000, y = 0 };
            foreach (int b in new[] { 2, 3 })
            {
                net.NetNode(1).AddApproachFromNode(b, 0, true);
                net.NetNode(b).AddApproachFromNode(1, 0, true);
            }
            CoreLaneGroup thru = net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            thru.laneGroupScenario.mLaneGroupVolume = 500;
            net.networkScenario.FTIAGrowthRate = 10;
            net.networkScenario.FTIAFutureYears = 2;

            project.SetActiveNetwork(net.NetworkID);

            Assert.IsType<SimSignal>(net.NetNode(1));
            Assert.IsType<SimTimePlan>(net.NetNode(1).GetTimePlan());
            Assert.Equal(605, thru.laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(605, thru.volumeBackStore);
        }
    }
}
