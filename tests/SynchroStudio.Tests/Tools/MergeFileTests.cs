using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // Merging a file into the network (SynNetwork.MergeFile, as the merge dialog and the templates call it).
    public class MergeFileTests : IDisposable
    {
        /// <summary>
        /// A directory unique to each test instance, removed by Dispose.
        /// </summary>
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "MergeFileTests_" + Guid.NewGuid().ToString("N"));

        public MergeFileTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // A template intersection: signal 7 with four legs (to nodes 8 west, 9 east, 40 north, 41 south), the
        // geometry of the arterial's signals.
        private static void Crossing(CoreNetwork net)
        {
            // Legs 1000 ft long, matching the spacing of the arterial's signals.
            net.BuildNode(eObjType.OT_SIGNAL, 7).mCNodePoint = new PointInfo { x = 0, y = 0 };
            foreach (var (id, x, y) in new[] { (8, -1000, 0), (9, 1000, 0), (40, 0, 1000), (41, 0, -1000) })
            {
                net.BuildNode(eObjType.OT_NODE, id).mCNodePoint = new PointInfo { x = x, y = y };
                net.NetNode(7).AddApproachFromNode(id, 0, true);
                net.NetNode(id).AddApproachFromNode(7, 0, true);
            }
        }

        // A template of one four-leg intersection (node 7), offered by its scenario (the merge dialog's list) and
        // merged onto signal 2 of the three-signal arterial: the template's node is renumbered 2 and its eastbound
        // lanes and volume land on the arterial's signal 2; signal 1 keeps its own. The merge is undone as one step.
        // A file that cannot be read merges nothing.
        [Fact]
        public void TemplateIsRenumberedOntoTheChosenIntersection()
        {
            SynProject template = ScenarioManagerTests.NewProject();
            Crossing(template.ActiveNetwork);
            CoreNode t = template.ActiveNetwork.NetNode(7);
            // The eastbound through lane group is the one on the approach from node 8, the west
            // leg.
            CoreLaneGroup eb = t.GetLG(t.FindApproachIdFromNode(8), DirectionEnum.LN_THRU);
            eb.mLaneGroupLanesNumber = 3;
            eb.laneGroupScenario.mLaneGroupVolume = 750;
            string file = Path.Combine(FDir, "template.syn");
            Assert.True(template.SaveFile(file, file, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);

            SynProject project = ScenarioManagerTests.NewProject(undo: true);
            SynNetwork net = project.ActiveNetwork;
            // The arterial is built into the project's own network, so the merge and its undo act
            // on it.
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 }, net: net);
            var opts = new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moTemplate, sMergeOptionsEnum.moLane, sMergeOptionsEnum.moVolume };
            var scenarios = new TStringList();
            net.GetScenarioListFromNetworkFile(file, ref scenarios);
            // A saved network file lists its scenarios under the network ids as strings.
            Assert.Equal(template.ActiveNetwork.NetworkID.ToString(), scenarios.Names[0]);

            // The template is merged onto node 2.
            NetworkMergeResult result = net.MergeFile(file, opts, Guid.Empty, 2, 0);

            Assert.True(result.Success);
            Assert.Equal(3, a.Thru(2, 1).mLaneGroupLanesNumber);
            Assert.Equal(750, a.Thru(2, 1).laneGroupScenario.mLaneGroupVolume);
            // Signal 1 keeps the 900 the arterial was built with.
            Assert.Equal(900, a.Thru(1, 11).laneGroupScenario.mLaneGroupVolume);
            Assert.Null(net.NetNode(7));

            // One undo reverses the whole merge.
            project.UndoManager.PerformUndo();
            Assert.Equal(900, a.Thru(2, 1).laneGroupScenario.mLaneGroupVolume);

            string bad = Path.Combine(FDir, "bad.syn");
            File.WriteAllText(bad, "no network");
            // The unreadable file fails to merge, and signal 1's volume is left as it was.
            Assert.False(net.MergeFile(bad, opts, Guid.Empty, 1, 0).Success);
            Assert.Equal(900, a.Thru(1, 11).laneGroupScenario.mLaneGroupVolume);
        }
    }
}
