using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.Tools;
using Xunit;

namespace SynchroStudioTests.Start
{
    // The main window's Save Part (SavePart1Click: LoadedProject.ActiveNetwork.SavePartFile(file, selected nodes, type)).
    public class SavePartTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temporary folder.
        /// Dispose deletes that folder and everything in it.
        /// </summary>
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "SavePartTests_" + Guid.NewGuid().ToString("N"));

        public SavePartTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // The file holds the selected intersections and, as an external node, the one next to them; the network keeps
        // all of its nodes. Nothing selected saves nothing.
        [Fact]
        public void SelectedIntersectionsAreSavedWithTheirNeighboursAsExternalNodes()
        {
            SynProject project = ScenarioManagerTests.NewProject();
            SynNetwork net = project.ActiveNetwork;
            // Three signals stand 1000 apart on the x axis and are linked 1-2 and 2-3 in both
            // directions.
            for (int id = 1; id <= 3; id++)
                net.BuildNode(eObjType.OT_SIGNAL, id).mCNodePoint = new PointInfo { x = id * 1000, y = 0 };
            for (int id = 1; id < 3; id++)
            {
                net.NetNode(id).AddApproachFromNode(id + 1, 0, true);
                net.NetNode(id + 1).AddApproachFromNode(id, 0, true);
            }
            string file = Path.Combine(FDir, "part.syn");

            // Only signals 1 and 2 are selected. Node 3 is written only because it is the
            // neighbour of signal 2.
            Result saved = net.SavePartFile(file, new TIntegerValuesList { 1, 2 }, (int)FileTypeNames.ftNETx);

            Assert.True(saved.Success, saved.Error);
            // Saving a part must not remove the unselected node from the source network.
            Assert.NotNull(net.NetNode(3));
            SynProject part = ScenarioManagerTests.NewProject();
            Assert.True(part.LoadFile(file).Success);
            Assert.NotNull(part.ActiveNetwork.NetNode(1));
            Assert.NotNull(part.ActiveNetwork.NetNode(2));
            // Node 3 is present in the saved file but only as an external node, not as an
            // intersection.
            Assert.False(part.ActiveNetwork.NetNode(3).IsIntersection());
            // An empty selection must return a failed Result.
            Assert.False(net.SavePartFile(Path.Combine(FDir, "none.syn"), new TIntegerValuesList(), (int)FileTypeNames.ftNETx).Success);
        }

        // Save Part of signals 1 and 2 (V12 and Synchro 10.1): signal 2's approach from signal 1 keeps its lane
        // groups and volumes; signal 3 and the nodes beyond it are external or gone.
        [Theory]
        [InlineData((int)FileTypeNames.ftNETx)]
        [InlineData(3)]
        public void SavedPartKeepsTheLaneGroupsOfItsIntersections(int fileType)
        {
            SynProject project = SynchroStudioTests.Files.MainWindowFileTests.Build();
            string file = Path.Combine(FDir, "part.syn");

            Result saved = project.ActiveNetwork.SavePartFile(file, new TIntegerValuesList { 1, 2 }, fileType);

            Assert.True(saved.Success, saved.Error);
            SynProject part = ScenarioManagerTests.NewProject();
            Assert.True(part.LoadFile(file, false, true).Success);
            CoreNode n2 = part.ActiveNetwork.NetNode(2);
            CoreLaneGroup eastbound = n2.GetLG(n2.FindApproachIdFromNode(1), DirectionEnum.LN_THRU);
            Assert.Equal(2, eastbound.mLaneGroupLanesNumber);
            // The expected lane counts and volumes come from the network that
            // MainWindowFileTests.Build sets up.
            Assert.Equal(201, eastbound.laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(203, n2.GetLG(n2.FindApproachIdFromNode(3), DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.False(part.ActiveNetwork.NetNode(3).IsIntersection());
            // Node 12 lies beyond node 3, so it is not written to the part file at all.
            Assert.Null(part.ActiveNetwork.NetNode(12));
        }
    }
}
