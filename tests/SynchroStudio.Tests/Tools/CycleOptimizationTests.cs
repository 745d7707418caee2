using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.Optimization;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The network cycle length optimization (SynNetwork.OptimizeCycles, findCycle2, UpdatePlans, as the
    // cycle length dialog runs them) on the three-signal arterial.
    public class CycleOptimizationTests
    {
        /// <summary>
        /// A range of 50 to 120 s in steps of 10 gives (120 - 50) / 10 + 1 = 8 cycles to try.
        /// </summary>
        private static OptimizeCyclesData Settings(int allowUnCoord) => new OptimizeCyclesData
        {
            OptCycleWndMinCyc = 50,
            OptCycleWndMaxCyc = 120,
            OptCycleWndIncrCyc = 10,
            AllowUnCoordFactor = allowUnCoord,
            OptCycleWndCurZone = SynNetwork.ANY_ZONE,
            TimePlansBackup = new TNetNodesTimePlans()
        };

        private static double Score(SynNetwork net)
        {
            double delay = net.SumOfNetworkNodesDelay(string.Empty, out double stops);
            // This is the weighting that MOEDelayScore is compared against: delay × 3600 plus 10
            // per stop.
            return delay * 3600 + 10 * stops;
        }

        private static short ChooseCycle(SynNetwork net, OptimizeCyclesData data)
        {
            // The trials leave the last cycle tried in the plans, so the original timing is put
            // back before choosing.
            net.RestoreNetNodesTimePlans(data.TimePlansBackup);
            // One slot per zone, filled with the index of the trial chosen for that zone.
            var opt = new int[data.CyclesOptInfos[0].mCicleOptimizeZonesNumber];
            // Only the trials actually run are passed on, not the whole arrays.
            var infos = data.CyclesOptInfos[..data.Iteration];
            net.findCycle2(infos, opt, SynNetwork.ANY_ZONE);
            Assert.True(net.UpdatePlans(opt, infos, data.OptimizedNetTimePlans[..data.Iteration], SynNetwork.ANY_ZONE));
            // The plan stores the cycle × 10, so 90 s is 900.
            return (short)(infos[opt[0]].mBaseZoneInfo.mMOECycleLength * 10);
        }

        // Every cycle of the range is tried; the one kept has the lowest delay score, all signals run it, and
        // the arterial's delay score is not higher than with the timing it had (90 s, offsets 0).
        [Fact]
        public void NetworkCycleOptimizationKeepsTheCycleWithTheLeastDelay()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            double before = Score(a.Net);
            OptimizeCyclesData data = Settings(0);

            a.Net.OptimizeCycles(null, data);
            // Eight trials, one for each cycle from 50 to 120 s.
            Assert.Equal(8, data.Iteration);
            short cycle = ChooseCycle(a.Net, data);

            for (int k = 1; k <= 3; k++)
            {
                Assert.Equal(cycle, a.Plan(k).timePlanScenario.mTimePlanCycle);
            }
            for (int it = 0; it < data.Iteration; it++)
            {
                // No tried cycle scores better than the one kept.
                Assert.True(data.CyclesOptInfos[it].mBaseZoneInfo.MOEDelayScore() >= Score(a.Net) - 5);  // stops counted whole
            }
            Assert.True(Score(a.Net) <= before + 1e-6);
        }

        // A signal far down the arterial (coordinatability below the allowed factor) runs its own natural
        // cycle; the two close ones run the network cycle.
        [Fact]
        public void FarSignalRunsUncoordinatedAtItsNaturalCycle()
        {
            var a = new ArterialNetwork(new[] { 0, 800, 9000 });
            // With a factor of 50, the signal at 9000 is too far from the others to be
            // coordinated.
            OptimizeCyclesData data = Settings(50);

            a.Net.OptimizeCycles(null, data);
            short cycle = ChooseCycle(a.Net, data);

            // NodesMoeType is indexed by node id.
            Assert.Equal(SIM_NodeMOEType.isUncoord, data.NodesMoeType[3]);
            Assert.Equal(a.Plan(3).timePlanScenario.mNaturalCycle, a.Plan(3).timePlanScenario.mTimePlanCycle);
            Assert.Equal(cycle, a.Plan(1).timePlanScenario.mTimePlanCycle);
            Assert.Equal(cycle, a.Plan(2).timePlanScenario.mTimePlanCycle);
        }
    }
}
