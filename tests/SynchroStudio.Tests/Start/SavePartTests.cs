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
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "SavePartTests_" + Guid.NewGuid().ToString("N"));

        public SavePartTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // The file holds the selected intersections only; the network keeps all of its nodes. Nothing selected saves
        // nothing.
        [Fact]
        public void SelectedIntersectionsAreSavedAlone()
        {
            SynProject project = ScenarioManagerTests.NewProject();
            SynNetwork net = project.ActiveNetwork;
            for (int id = 1; id <= 3; id++)
                net.BuildNode(eObjType.OT_SIGNAL, id).mCNodePoint = new PointInfo { x = id * 1000, y = 0 };
            for (int id = 1; id < 3; id++)
            {
                net.NetNode(id).AddApproachFromNode(id + 1, 0, true);
                net.NetNode(id + 1).AddApproachFromNode(id, 0, true);
            }
            string file = Path.Combine(FDir, "part.syn");

            Result saved = net.SavePartFile(file, new TIntegerValuesList { 1, 2 }, (int)FileTypeNames.ftNETx);

            Assert.True(saved.Success, saved.Error);
            Assert.NotNull(net.NetNode(3));
            SynProject part = ScenarioManagerTests.NewProject();
            Assert.True(part.LoadFile(file).Success);
            Assert.NotNull(part.ActiveNetwork.NetNode(1));
            Assert.NotNull(part.ActiveNetwork.NetNode(2));
            Assert.Null(part.ActiveNetwork.NetNode(3));
            Assert.False(net.SavePartFile(Path.Combine(FDir, "none.syn"), new TIntegerValuesList(), (int)FileTypeNames.ftNETx).Success);
        }
    }
}
