using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // Merging a file into the network (SynNetwork.MergeFile, as the merge dialog and the templates call it).
    public class MergeFileTests : IDisposable
    {
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "MergeFileTests_" + Guid.NewGuid().ToString("N"));

        public MergeFileTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // Nodes along an east-west street (id, x), signals first, each joined to the next.
        private static void Street(CoreNetwork net, params (eObjType ot, int id, int x)[] nodes)
        {
            foreach (var (ot, id, x) in nodes)
            {
                net.BuildNode(ot, id).mCNodePoint = new PointInfo { x = x, y = 0 };
            }
            for (int i = 0; i + 1 < nodes.Length; i++)
            {
                net.NetNode(nodes[i].id).AddApproachFromNode(nodes[i + 1].id, 0, true);
                net.NetNode(nodes[i + 1].id).AddApproachFromNode(nodes[i].id, 0, true);
            }
        }

        // A template of one intersection (node 7), offered by its scenario (the merge dialog's list) and merged onto
        // node 2 of the network: the template's node is renumbered 2 and its eastbound lanes and volume land on the
        // network's node 2; node 1 keeps its own. The merge is undone as one step. A file that cannot be read
        // merges nothing.
        [Fact]
        public void TemplateIsRenumberedOntoTheChosenIntersection()
        {
            SynProject template = ScenarioManagerTests.NewProject();
            Street(template.ActiveNetwork, (eObjType.OT_NODE, 8, -1000), (eObjType.OT_SIGNAL, 7, 0), (eObjType.OT_NODE, 9, 1000));
            CoreLaneGroup eb = template.ActiveNetwork.NetNode(7).GetLG(4, DirectionEnum.LN_THRU);
            eb.mLaneGroupLanesNumber = 3;
            eb.laneGroupScenario.mLaneGroupVolume = 750;
            string file = Path.Combine(FDir, "template.syn");
            Assert.True(template.SaveFile(file, file, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);

            SynProject project = ScenarioManagerTests.NewProject(undo: true);
            SynNetwork net = project.ActiveNetwork;
            Street(net, (eObjType.OT_NODE, 3, -1000), (eObjType.OT_SIGNAL, 1, 0), (eObjType.OT_SIGNAL, 2, 1000), (eObjType.OT_NODE, 4, 2000));
            net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 300;
            var opts = new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moTemplate, sMergeOptionsEnum.moLane, sMergeOptionsEnum.moVolume };
            var scenarios = new TStringList();
            net.GetScenarioListFromNetworkFile(file, ref scenarios);
            Assert.Equal(template.ActiveNetwork.NetworkID.ToString(), scenarios.Names[0]);

            NetworkMergeResult result = net.MergeFile(file, opts, Guid.Empty, 2, 0);

            Assert.True(result.Success);
            CoreLaneGroup merged = net.NetNode(2).GetLG(4, DirectionEnum.LN_THRU);
            Assert.Equal(3, merged.mLaneGroupLanesNumber);
            Assert.Equal(750, merged.laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(300, net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Null(net.NetNode(7));

            project.UndoManager.PerformUndo();
            Assert.Equal(0, net.NetNode(2).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);

            string bad = Path.Combine(FDir, "bad.syn");
            File.WriteAllText(bad, "no network");
            Assert.False(net.MergeFile(bad, opts, Guid.Empty, 1, 0).Success);
            Assert.Equal(300, net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
        }
    }
}
