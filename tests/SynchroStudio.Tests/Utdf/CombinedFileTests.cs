/*
 * Checks the combined UTDF .csv format both ways. A TwoSignalsNetwork is edited, then written with
 * TCombinedFile or saved through a project. It is then read into a second fixture or a fresh
 * project and compared field by field. Each test instance owns one temporary file path, which
 * Dispose deletes, and the missing-file test relies on nothing ever writing to that path.
 */
using System;
using System.IO;
using SynCombinedFileUnit;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.Tools;
using Xunit;

namespace SynchroStudioTests.Utdf
{
    public class CombinedFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the GUID gives every test its own path and
        /// no test can read another's file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "combined-" + Guid.NewGuid().ToString("N") + ".csv");

        public void Dispose()
        {
            // File.Delete does not throw when the file was never created, as in
            // AMissingFileIsNotRead.
            File.Delete(file);
        }

        // The combined UTDF file holds every section ([Network], [Nodes], [Links], [Lanes], [Timeplans], [Phases]);
        // the network reads it back (SynNetwork.LoadCSVFile, as SynProject opens a .csv file).
        [Fact]
        public void NetworkWrittenToACombinedFileIsReadBack()
        {
            var a = new TwoSignalsNetwork();
            CoreNode n1 = a.Net.NetNode(1);
            CoreApproach west = n1.GetApproach(n1.FindApproachIdFromNode(3));
            west.mApproachName = "Main Street";
            west.approachScenario.mApproachSpeed = 45;
            a.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 640;
            a.Phase(2, 4).mPhaseMinGreen = 70;
            a.Net.networkScenario.yellowTime = 40;

            Assert.True(new TCombinedFile(a.Net).writeFile(file));
            string text = File.ReadAllText(file);
            Assert.Contains("[Links]", text);
            Assert.Contains("[Timeplans]", text);

            // The reader fills a second fixture with the same node numbers, so the approach and
            // lane group lookups below match the ones used when writing.
            var b = new TwoSignalsNetwork();
            var result = b.Net.LoadCSVFile(file, false);

            Assert.True(result.Success);
            // The expected 8 equals the number of nodes the fixture builds.
            Assert.Equal(8, result.Value);
            CoreNode m1 = b.Net.NetNode(1);
            CoreApproach westIn = m1.GetApproach(m1.FindApproachIdFromNode(3));
            Assert.Equal("Main Street", westIn.mApproachName);
            Assert.Equal(45, westIn.approachScenario.mApproachSpeed);
            Assert.Equal(640, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(70, b.Phase(2, 4).mPhaseMinGreen);
            Assert.Equal(40, b.Net.networkScenario.yellowTime);
        }

        // Saved by the program (Save As a .csv file) and opened into an empty project as the main window opens files
        // (SynProject.LoadFile): the nodes are intersections again, with their lanes, volumes and timings.
        [Fact]
        public void CombinedFileOpensIntoAnEmptyProject()
        {
            SynProject project = ScenarioManagerTests.NewProject();
            // The fixture is built inside the project's active network with intersection 2
            // unsignalized, so the project save writes both a signal and an unsignalized node.
            var a = new TwoSignalsNetwork(false, project.ActiveNetwork);
            a.LG(1, 3, DirectionEnum.LN_THRU).SetData(2, eLGItem.IT_LANE_GROUP_LANES);
            a.LG(1, 3, DirectionEnum.LN_THRU).mLaneWidth = 11;
            a.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 640;
            a.LG(2, 1, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 420;
            var written = (SynTimePlan)a.Net.NetNode(1).GetTimePlan();
            written.timePlanScenario.mRingsRefPhaseIds[1] = 2;
            written.SetOffsetForInt(120);
            Assert.True(project.SaveFileEx(file, file, (int)FileTypeNames.ftNETx, Guid.Empty).Success);

            // A second fresh project, so nothing from the first one can reach it except through
            // the file.
            SynProject opened = ScenarioManagerTests.NewProject();
            Assert.True(opened.LoadFile(file, false, true).Success);

            CoreNode n1 = opened.ActiveNetwork.NetNode(1), n2 = opened.ActiveNetwork.NetNode(2);
            Assert.IsType<SynSignal>(n1);
            // Node types come back from the file: node 1 was built as a signal, and node 2, with
            // secondSignalized false, as an unsignalized node.
            Assert.IsType<SynUnsig>(n2);
            CoreLaneGroup eastbound = n1.GetLG(n1.FindApproachIdFromNode(3), DirectionEnum.LN_THRU);
            Assert.Equal(2, eastbound.mLaneGroupLanesNumber);
            Assert.Equal(11, eastbound.mLaneWidth);
            Assert.Equal(640, eastbound.laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(420, n2.GetLG(n2.FindApproachIdFromNode(1), DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            var plan = (SynTimePlan)n1.GetTimePlan();
            // The fixture gives every phase a 300 max split, and ring 1 holds phase 2 in barrier 1
            // and phase 4 in barrier 2, so 300 + 300 = 600.
            Assert.Equal(600, plan.timePlanScenario.mTimePlanCycle);
            Assert.Equal(300, plan.GetPhaseObject(6).fmaxSplit);
            Assert.Equal(10, plan.GetPhaseObject(6).mPhaseAllRedtime);
            Assert.Equal(40, plan.GetPhaseObject(6).mPhaseMinGreen);
            Assert.Equal(120, plan.GetTimePlanOffset());
            // Phase 4 follows phase 2 in ring 1, so its offset is phase 2's offset plus phase 2's
            // 300 split, passed through CorePhase.Modulate with the 600 cycle.
            Assert.Equal(CorePhase.Modulate(plan.GetPhaseObject(2).mPhaseOffset + 300, 600), plan.GetPhaseObject(4).mPhaseOffset);
        }

        [Fact]
        public void AMissingFileIsNotRead()
        {
            // This test never writes the file, so the path does not exist when the reader opens
            // it.
            var result = new TwoSignalsNetwork().Net.LoadCSVFile(file, true);

            Assert.False(result.Success);
        }
    }
}
