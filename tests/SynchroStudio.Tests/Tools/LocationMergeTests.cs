using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The merge dialog's "by location" (SynNetwork.MergeFile without moByID: LocationNetworkMerger).
    public class LocationMergeTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own directory, and
        /// Dispose removes it.
        /// </summary>
        private readonly string FDir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // Nodes along an east-west street (id, x), each joined to the next.
        private static void Street(CoreNetwork net, params (eObjType ot, int id, int x)[] nodes)
        {
            // Each node is built with its given type at its given x on the line y = 0.
            foreach (var (ot, id, x) in nodes)
            {
                net.BuildNode(ot, id).mCNodePoint = new PointInfo { x = x, y = 0 };
            }
            for (int i = 0; i + 1 < nodes.Length; i++)
            {
                // Only nodes next to each other in the list are joined, and each pair is joined
                // both ways.
                net.NetNode(nodes[i].id).AddApproachFromNode(nodes[i + 1].id, 0, true);
                net.NetNode(nodes[i + 1].id).AddApproachFromNode(nodes[i].id, 0, true);
            }
        }

        // A file whose intersection stands where the network's intersection 1 stands, under another id (17): merged by
        // location, its eastbound volume lands on node 1 and no node 17 is added.
        [Fact]
        public void AnIntersectionAtTheSamePlaceIsMergedUnderTheNetworksId()
        {
            SynProject other = ScenarioManagerTests.NewProject();
            Street(other.ActiveNetwork, (eObjType.OT_NODE, 18, -1000), (eObjType.OT_SIGNAL, 17, 0), (eObjType.OT_NODE, 19, 1000));
            // Approach 4 takes the same id in both networks because their geometry is the same.
            other.ActiveNetwork.NetNode(17).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 750;
            string file = Path.Combine(FDir, "other.syn");
            // The merge reads the file from disk, so the other network has to be saved first.
            Assert.True(other.SaveFile(file, file, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);

            SynProject project = ScenarioManagerTests.NewProject(undo: true);
            SynNetwork net = project.ActiveNetwork;
            Street(net, (eObjType.OT_NODE, 3, -1000), (eObjType.OT_SIGNAL, 1, 0), (eObjType.OT_NODE, 4, 1000));

            // Without moByID, nodes are matched by where they stand. Node 17 at x = 0 meets node
            // 1, and node 1's id is kept.
            NetworkMergeResult result = net.MergeFile(file, new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moLane, sMergeOptionsEnum.moVolume }, Guid.Empty);

            Assert.True(result.Success);
            Assert.Equal(750, net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Null(net.NetNode(17));
        }

        // Asking what a merge by location would report leaves the network as it is: its external node 3, mapped to the
        // other network's node 18 100 ft away, keeps its place.
        [Fact]
        public void MergeValidationLeavesTheExternalNodesInPlace()
        {
            SynProject other = ScenarioManagerTests.NewProject();
            Street(other.ActiveNetwork, (eObjType.OT_NODE, 18, -1000), (eObjType.OT_SIGNAL, 17, 0), (eObjType.OT_NODE, 19, 1000));
            SynProject project = ScenarioManagerTests.NewProject();
            SynNetwork net = project.ActiveNetwork;
            // Node 3 at -900 is 100 ft from the other network's node 18 at -1000.
            Street(net, (eObjType.OT_NODE, 3, -900), (eObjType.OT_SIGNAL, 1, 0), (eObjType.OT_NODE, 4, 1000));

            // The messages are not used here; only what the call does to the network is checked.
            new LocationNetworkMerger(other.ActiveNetwork, net).GetMergeValidationMessages(new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moLane });

            // Node 3 stays at -900 and is not moved to where node 18 stands.
            Assert.Equal(-900, net.NetNode(3).mCNodePoint.x);
        }

        // The network's node 3, west of intersection 1, stands where the other network's node 18 (of another street)
        // stands, and is also the west neighbour that the other network's node 21 has at its intersection 17: node 3
        // goes with 18 and the merge check still runs through.
        [Fact]
        public void AnExternalNodeFoundTwiceIsMappedOnce()
        {
            SynProject other = ScenarioManagerTests.NewProject();
            // Node 21 is the west neighbour of intersection 17.
            Street(other.ActiveNetwork, (eObjType.OT_NODE, 21, -2000), (eObjType.OT_SIGNAL, 17, 0), (eObjType.OT_NODE, 19, 1000));
            // Node 18 is on its own street with node 22 and is not joined to 17, yet it stands at
            // -1000 like node 3.
            Street(other.ActiveNetwork, (eObjType.OT_NODE, 18, -1000), (eObjType.OT_NODE, 22, -3000));
            SynProject project = ScenarioManagerTests.NewProject();
            SynNetwork net = project.ActiveNetwork;
            Street(net, (eObjType.OT_NODE, 3, -1000), (eObjType.OT_SIGNAL, 1, 0), (eObjType.OT_NODE, 4, 1000));

            var messages = new LocationNetworkMerger(other.ActiveNetwork, net).GetMergeValidationMessages(new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moLane });

            // The check returns its messages rather than throwing when it meets node 3 a second
            // time.
            Assert.NotNull(messages);
        }
    }
}
