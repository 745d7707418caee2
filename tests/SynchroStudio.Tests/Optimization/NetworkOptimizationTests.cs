using System.Collections.Generic;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.Optimization;
using Xunit;

namespace SynchroStudioTests.Optimization
{
    public class NetworkOptimizationTests
    {
        [Fact]
        public void SplitOptimizationGivesTheHeavierCriticalMovementTheLongerSplit()
        {
            // Both barriers start at 450, so the ring totals 900 and any difference between the
            // splits comes from the optimization.
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 }, 450, 450);
            SynTimePlan plan = a.Plan(2);

            plan.OptimizeSplits(900);

            int ew = plan.GetPhaseObject(2).fmaxSplit, ns = plan.GetPhaseObject(4).fmaxSplit;
            Assert.True(ew > ns, $"EB 900 vph split {ew} vs NB 150 vph split {ns}");
            // Ring 1 holds only phases 2 and 4, so their splits fill the 900 cycle.
            Assert.Equal(900, ew + ns);
            // Phases 2 and 6 share barrier 1 on opposite rings and end with the same split.
            Assert.Equal(plan.GetPhaseObject(2).fmaxSplit, plan.GetPhaseObject(6).fmaxSplit);
        }

        // Optimize > Intersection Cycle Length (cycleOptClick): the splits optimized for the natural cycle, the
        // shortest cycle (5 s steps) at which no movement exceeds v/c 0.9.
        [Fact]
        public void IntersectionCycleOptimizationUsesTheNaturalCycle()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // Eastbound at signal 2 raised from 900 to 1300 vph, which sets its natural cycle.
            a.Thru(2, 1).laneGroupScenario.mLaneGroupVolume = 1300;
            SynTimePlan plan = a.Plan(2);

            a.Net.CalcNatCycs(2);
            int natural = plan.timePlanScenario.mNaturalCycle;
            // CalcNatCycs only computes the natural cycle: the cycle and splits stay as built.
            Assert.Equal(900, plan.timePlanScenario.mTimePlanCycle);
            Assert.Equal(600, plan.GetPhaseObject(2).fmaxSplit);

            // One step below the natural cycle the target v/c is exceeded, so the natural cycle is
            // the shortest that meets it.
            plan.OptimizeSplits(natural - SynNetwork.NATURAL_CYCLE_STEP10);
            Assert.True(plan.findMaxVC() > SynNetwork.NATURAL_CYCLE_TARGET_VC);
            plan.OptimizeSplits(natural);
            Assert.True(plan.findMaxVC() <= SynNetwork.NATURAL_CYCLE_TARGET_VC);
            // OptimizeSplits also sets the plan's cycle to the length it is given.
            Assert.Equal(natural, plan.timePlanScenario.mTimePlanCycle);
        }

        [Fact]
        public void NetworkOffsetOptimizationDoesNotIncreaseTheArterialsDelayOrStops()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            double before = a.Net.SumOfNetworkNodesDelay(string.Empty, out double stopsBefore);

            bool memo = a.Net.OptimizeOffsets(null, new AppValidationHandler(), new OptimizeOffsetsSettings
            {
                Pass1Step = CommonConstants.OffsetsPass1step[1],
                Pass2CF = 70,
                Pass3Step = 10,
            });

            double after = a.Net.SumOfNetworkNodesDelay(string.Empty, out double stopsAfter);
            // False here, where no plan is locked; LockedTimingsAreLeftAndReported gets true when
            // one is.
            Assert.False(memo);
            Assert.True(after < before, $"delay {before:F2} -> {after:F2} veh-h/h");
            // Stops may stay the same; only delay must fall.
            Assert.True(stopsAfter <= stopsBefore, $"stops {stopsBefore:F0} -> {stopsAfter:F0} /h");
        }

        // The eastbound platoon (900 vph) needs 22.7 s from signal 2 to signal 3 (1000 ft at 30 mph): signal 3's
        // eastbound green opens about then when its offset alone is optimized (the westbound 300 vph pull a little).
        [Fact]
        public void IntersectionOffsetFollowsTheUpstreamPlatoon()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            double before = a.Net.NodeOffsetDelay(3, out double _);

            Assert.True(a.Net.OptIntOffset(3, 10));

            int start = a.Plan(3).GetPhaseObject(2).mPhaseOffset;
            // mPhaseOffset is in tenths: a window of 15 s to 26 s around the 22.7 s travel time.
            Assert.InRange(start, 150, 260);
            Assert.True(a.Net.NodeOffsetDelay(3, out double _) < before);
        }

        // Signal 2 gets leading lefts (phase 1 westbound, 5 eastbound, 12 s each) and its barrier 1 starts 23 s
        // into the cycle, when both arterial platoons arrive (22.7 s from signals 1 and 3): the through phases
        // then do better leading. The swap is kept, the barrier keeps its start, and a second pass changes nothing.
        [Fact]
        public void LeadLagOrderFollowsTheArrivingPlatoons()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // Phase 1, ring 1, 12 s, serves the left from node 3 (westbound), and phase 5, ring 2,
            // the left from node 1 (eastbound), 100 vph each; phases 2 and 6 drop to 480.
            a.AddLeftPhase(2, 1, 1, 120, 3, 100);
            a.AddLeftPhase(2, 5, 2, 120, 1, 100);
            SynTimePlan plan = a.Plan(2);
            // Shifts signal 2's whole plan by 23 s, so barrier 1 starts at 230.
            plan.SetOffsetForInt(plan.GetTimePlanOffset() + 230);
            double before = a.Net.SumOfNetworkNodesDelay();

            Assert.True(a.Net.OptLeadLag(2));

            double after = a.Net.SumOfNetworkNodesDelay();
            Assert.True(after < before, $"{before:F3} -> {after:F3}");
            Assert.True(plan.GetLagging(1) && plan.GetLagging(5));
            // The through phases still start at 230 after the swap, now leading.
            Assert.Equal(230, plan.GetPhaseObject(2).mPhaseOffset);
            Assert.Equal(230, plan.GetPhaseObject(6).mPhaseOffset);
            // A second pass finds no better order and reports no change.
            Assert.False(a.Net.OptLeadLag(2));
            Assert.Equal(after, a.Net.SumOfNetworkNodesDelay());
        }

        [Fact]
        public void LockedTimingsAreLeftAndReported()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            a.Plan(2).timePlanScenario.mTimePlanIsLocked = true;
            var errors = new AppValidationHandler();

            bool memo = a.Net.OptimizeOffsets(null, errors, new OptimizeOffsetsSettings { Pass1Step = 10 });

            Assert.True(memo);
            // The locked plan keeps the zero offset it was built with.
            Assert.Equal(0, a.Plan(2).GetPhaseObject(2).mPhaseOffset);
            // The log's messages are joined, so the locked-timings message may be anywhere among
            // them.
            Assert.Contains(CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE, string.Join("|", errors.GetErrors(CommonConstants.TIMINGS_LOG_TYPE)));
        }

        // Signals 1 and 2 in zone A form a cluster; signal 2 is locked and keeps its offset in the cluster pass.
        [Fact]
        public void LockedTimingsAreLeftInTheClusterPass()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            a.Sig(1).mNodeZone = a.Sig(2).mNodeZone = "A";
            a.Sig(3).mNodeZone = "B";
            a.Plan(2).timePlanScenario.mTimePlanIsLocked = true;

            a.Net.OptimizeOffsets(null, new AppValidationHandler(), new OptimizeOffsetsSettings { Zone = "A", Pass1Step = 10, Pass2CF = 1 });

            Assert.Equal(0, a.Plan(2).GetTimePlanOffset());
            Assert.Equal(0, a.Plan(2).GetPhaseObject(2).mPhaseOffset);
        }

        // Signals 1 and 2 are 800 ft apart (CF about 90), signal 3 is 8200 ft further (CF about 10).
        [Fact]
        public void PartitionSplitsTheNetworkWhereCoordinationIsNotWorthIt()
        {
            var a = new ArterialNetwork(new[] { 0, 800, 9000 });

            // With threshold 50, the link of factor about 90 keeps signals 1 and 2 together and
            // the one of about 10 splits off signal 3; zones are numbered from "1".
            a.Net.PartitionNet(null, 50);
            Assert.Equal(new[] { "1", "1", "2" }, new[] { a.Sig(1).mNodeZone, a.Sig(2).mNodeZone, a.Sig(3).mNodeZone });

            // Threshold 0 keeps every signal in one zone.
            a.Net.PartitionNet(null, 0);
            Assert.Equal(new[] { "1", "1", "1" }, new[] { a.Sig(1).mNodeZone, a.Sig(2).mNodeZone, a.Sig(3).mNodeZone });
        }

        [Fact]
        public void CoordinatabilityFactorFallsWithTravelTime()
        {
            var a = new ArterialNetwork(new[] { 0, 800, 9000 });
            var both = new SetOf<sHereOrThereEnum> { sHereOrThereEnum.SIM_USE_NEXT_NODE };
            int east1 = a.Sig(1).FindApproachIdFromNode(2), east2 = a.Sig(2).FindApproachIdFromNode(3);

            CoordFactorInfo near = a.Net.UpdateApproachCoordFactor(1, east1, both);
            CoordFactorInfo far = a.Net.UpdateApproachCoordFactor(2, east2, both);

            Assert.Equal(181, near.travelTime);           // 800 ft at 30 mph = 18.18 s, in whole tenths
            Assert.Equal(81, near.coordFactor1);          // 100 (80 - 18.2) / 76
            Assert.True(near.coordinatabilityFactor > 70);
            // 8200 ft at 30 mph takes 186.4 s, and 100 (80 - 186.4) / 76 is negative, so the
            // factor is 0.
            Assert.Equal(0, far.coordFactor1);
            Assert.True(far.coordinatabilityFactor <= 30);
            // The north leg ends at external node 21, not a signal, so it has nothing to
            // coordinate with.
            Assert.True(a.Net.UpdateApproachCoordFactor(1, a.Sig(1).FindApproachIdFromNode(21), both).noCoordination);
        }
    }
}
