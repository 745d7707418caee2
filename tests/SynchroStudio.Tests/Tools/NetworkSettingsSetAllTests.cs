using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioTests.Files;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The Network Settings dialog's "Set All" buttons (SynNetSettingsFrm): a network default given to the
    // intersections of the zone or, with "%any%", of the whole network.
    public class NetworkSettingsSetAllTests
    {
        // Minimum split for the through phases (soEven) of zone A: signals 1 and 3, not the left-turn phase, not zone B's signal.
        [Fact]
        public void SetAllPhasesGivesTheThroughPhasesOfTheZoneTheirMinimumSplit()
        {
            // Three signals, Sig(1) to Sig(3), with their plans reached through Plan(k).
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // Signal 1 gets a left-turn phase, 1. It is odd, so soEven must leave it alone.
            a.AddLeftPhase(1, 1, 1, 100, 11, 100);
            for (int k = 1; k <= 3; k++)
            {
                // Signal 2 goes into zone B. It is the control: a zone A setting must not reach
                // it.
                a.Sig(k).mNodeZone = k == 2 ? "B" : "A";
            }

            // Only zone A and only the even phases, so 2, 4, 6 and 8 at signals 1 and 3 are set.
            a.Net.SetAllPhases(200, ePhItem.itMinSplit, "A", new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soEven });

            Assert.All(new[] { 2, 4, 6, 8 }, p => Assert.Equal(200, a.Plan(1).GetPhaseObject(p).fminSplit));
            Assert.All(new[] { 2, 4, 6, 8 }, p => Assert.Equal(200, a.Plan(3).GetPhaseObject(p).fminSplit));
            // The phase must not already hold 200 before the call, or these two checks would prove
            // nothing.
            Assert.NotEqual(200, a.Plan(1).GetPhaseObject(1).fminSplit);
            Assert.NotEqual(200, a.Plan(2).GetPhaseObject(2).fminSplit);
        }

        // Turning speeds go to the left (soLeft) or right (soRight) lane groups only; lane and approach items of the
        // whole network ("%any%") reach every intersection.
        [Fact]
        public void SetAllLaneGroupsKeepsToTheTurnAndAnyZoneReachesEveryIntersection()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // The approach of signal 2 coming from node 1, the one the variable calls eb.
            int eb = a.Sig(2).FindApproachIdFromNode(1);

            a.Net.SetAllLnGrps(15, eLGItem.itTurnSpeed, "%any%", new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soLeft });
            // No options are given, so every lane group of the network takes the flow.
            a.Net.SetAllLnGrps(1800, eLGItem.itIdealFlow, "%any%");
            a.Net.SetAllApps(16, eAprItem.itCWWidth, "%any%");

            Assert.Equal(15, a.Sig(2).GetLG(eb, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mTurnSpeed);
            Assert.NotEqual(15, a.Sig(2).GetLG(eb, DirectionEnum.LN_RIGHT_TURN).laneGroupScenario.mTurnSpeed);
            // Every signal is checked, not just signal 2, to show "%any%" spans the whole network.
            Assert.All(new[] { 1, 2, 3 }, k => Assert.Equal(1800, a.Thru(k, 30 + k).laneGroupScenario.mIdealSatFlow));
            Assert.All(new[] { 1, 2, 3 }, k => Assert.Equal(16, a.Sig(k).GetApproach(a.Sig(k).FindApproachIdFromNode(20 + k)).CWWidth));
        }

        // The Defaults button with a file: its network settings and detector templates come in; the network keeps its nodes.
        [Fact]
        public void DefaultNetSetsLoadsTheSettingsAndTemplatesOfAFile()
        {
            // One session serves as both settings manager and defaults provider for both projects.
            var session = new ProjectFileTests.Session();
            CoreProject NewProject() => new CoreProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
            CoreProject defaults = NewProject();
            defaults.ActiveNetwork.DefWidth = 11;
            defaults.ActiveNetwork.networkScenario.mingreen = 60;
            // A template to look for by name after the load.
            defaults.ActiveNetwork.AddTemplate("Stop bar", null);
            // A fresh name in the temp folder, so runs cannot meet on the same file.
            string file = Path.Combine(Path.GetTempPath(), "defaults_" + Guid.NewGuid().ToString("N") + ".syn");
            Assert.True(defaults.SaveFile(file, file, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);
            CoreNetwork net = NewProject().ActiveNetwork;
            net.BuildNode(eObjType.OT_SIGNAL, 1);

            try
            {
                net.DefaultNetSets(file, new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.SIM_NET_DEFAULTS, SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES });
            }
            finally
            {
                // Deleted in finally, so the file goes even when the load throws.
                File.Delete(file);
            }

            Assert.Equal(11, net.DefWidth);
            Assert.Equal(60, net.networkScenario.mingreen);
            Assert.True(net.FindTemplate("Stop bar") >= 0);
            Assert.NotNull(net.NetNode(1));
        }
    }
}
