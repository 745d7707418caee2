/*
 * Runs on the core model two steps the main window drives. The first is one intersection-offset
 * pass on node 3 of a three-signal arterial, either finished or cancelled. The second is the
 * stop-control classification of a four-leg unsignalized crossing. Both offset tests expect the
 * network's optimization state to be ioOpt after the pass, whatever happened, since that is what
 * ends the calling loop. The crossing helper builds the node, its four neighbours and legs in both
 * directions, then runs UpdatetoVer7 on each node before any check reads the approaches.
 */
using System.ComponentModel;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Start
{
    // What the main window's handlers run on the model: Optimize > Intersection Offset (IntOpt1Click's worker loop over
    // SynTimePlan.RunIntOffsetOpt2) and the stop-control check before an HCM window opens (THCMUnsigAnalysis).
    public class MainWindowModelTests
    {
        [Fact]
        public void IntersectionOffsetStepMovesTheOffsetAndEndsTheLoop()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // The pass starts from ioIncr, and the assert below expects it to leave ioOpt.
            a.Net.mNetOptimizationState = SIM_NetOptimizationState.ioIncr;
            // The node's delay at its current offset is the baseline; the out value is discarded.
            double before = a.Net.NodeOffsetDelay(3, out double _);

            // This worker is never cancelled, so the pass runs to its end.
            a.Plan(3).RunIntOffsetOpt2(new BackgroundWorker { WorkerReportsProgress = true }, 0);

            // A lower delay afterwards shows that the pass moved the offset to one with less
            // delay.
            Assert.True(a.Net.NodeOffsetDelay(3, out double _) < before);
            Assert.Equal(SIM_NetOptimizationState.ioOpt, a.Net.mNetOptimizationState);
        }

        [Fact]
        public void CancelledIntersectionOffsetStepLeavesTheTimingAndEndsTheLoop()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            // Cancellation is requested before the pass starts. BackgroundWorker throws on
            // CancelAsync unless WorkerSupportsCancellation is set.
            worker.CancelAsync();
            int offset = a.Plan(3).GetTimePlanOffset();

            a.Plan(3).RunIntOffsetOpt2(worker, 0);

            // An unchanged offset shows that a cancelled pass leaves the timing alone, yet the
            // state still ends at ioOpt.
            Assert.Equal(offset, a.Plan(3).GetTimePlanOffset());
            Assert.Equal(SIM_NetOptimizationState.ioOpt, a.Net.mNetOptimizationState);
        }

        // An unsignalized node 1 with legs to nodes 2 (north), 3 (south), 4 (east), 5 (west).
        private static CoreUnsig Crossing(SynNetwork net)
        {
            net.BuildNode(eObjType.OT_UNSIG, 1).mCNodePoint = new PointInfo { x = 0, y = 0 };
            // Each row gives the coordinates of node 2, 3, 4 or 5 in turn: north, south, east and
            // west of node 1, each 1000 away.
            int[,] at = { { 0, 1000 }, { 0, -1000 }, { 1000, 0 }, { -1000, 0 } };
            for (int k = 0; k < 4; k++)
            {
                net.BuildNode(eObjType.OT_NODE, k + 2).mCNodePoint = new PointInfo { x = at[k, 0], y = at[k, 1] };
                // Each leg is added from both ends, so node 1 gets an approach from every
                // neighbour and each neighbour gets one from node 1.
                net.NetNode(1).AddApproachFromNode(k + 2, 0, true);
                net.NetNode(k + 2).AddApproachFromNode(1, 0, true);
            }
            // Ids from 1 to mMaxNodeId are visited, and the null-conditional call skips any id
            // that has no node.
            for (int i = 1; i <= net.mMaxNodeId; i++)
            {
                net.NetNode(i)?.UpdatetoVer7();
            }
            return (CoreUnsig)net.NetNode(1);
        }

        [Fact]
        public void StopControlCheckTellsAllWayFromTwoWayStops()
        {
            var net = new SynNetwork(null, false);
            CoreUnsig node = Crossing(net);
            var analysis = new THCMUnsigAnalysis();
            // Approach slots 1 to 9 are scanned and empty slots skipped, so only the four legs
            // built by the helper are set to stop.
            for (int d = 1; d <= 9; d++)
            {
                if (node.mApproachs[d] != null)
                    node.mApproachs[d].approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            }

            // With every leg on stop, the check reports all-way and sets UNS_IntType to uAllWay,
            // and the default lanes pass the lane check.
            Assert.True(analysis.IsAllWayCheck(node));
            Assert.Equal(eUnsigType.uAllWay, node.UNS_IntType);
            Assert.True(analysis.CheckLaneCount(node));

            // Freeing the east and west legs leaves north and south on stop, which the check
            // classes as a two-way north-south stop.
            node.mApproachs[node.FindApproachIdFromNode(4)].approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            node.mApproachs[node.FindApproachIdFromNode(5)].approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;

            Assert.False(analysis.IsAllWayCheck(node));
            Assert.Equal(eUnsigType.u2WayNS, node.UNS_IntType);
        }

        [Fact]
        public void NodeWithoutLanesHasNoMovementToAnalyse()
        {
            var net = new SynNetwork(null, false);
            CoreUnsig node = Crossing(net);
            for (int d = 1; d <= 9; d++)
            {
                // A missing approach is replaced by an empty lane-group array, so the loop simply
                // skips it.
                foreach (CoreLaneGroup lg in node.mApproachs[d]?.lngrps ?? new CoreLaneGroup[0])
                {
                    if (lg != null)
                        lg.mLaneGroupLanesNumber = 0;
                }
            }

            // With zero lanes in every lane group, there is no movement to analyse and the lane
            // check returns false.
            Assert.False(new THCMUnsigAnalysis().CheckLaneCount(node));
        }
    }
}
