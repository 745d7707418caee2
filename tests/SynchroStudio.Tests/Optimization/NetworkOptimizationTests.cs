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
        // Three signals (nodes 1, 2, 3) along an east-west arterial at the given x (feet), external nodes at the
        // ends (11 west, 12 east) and on the cross streets (21.. north, 31.. south), built by SynNetwork's
        // SynchroNetworkFactory. At every signal phase 2 serves eastbound, 6 westbound (barrier 1), 4 northbound
        // and 8 southbound (barrier 2); 3.5 s yellow, 0.5 s all red; offsets 0.
        private sealed class Arterial
        {
            public readonly SynNetwork Net = new SynNetwork(null, false);

            public Arterial(int[] xs, short ewSplit = 600, short nsSplit = 300)
            {
                for (int k = 0; k < 3; k++)
                {
                    Node(eObjType.OT_SIGNAL, k + 1, xs[k], 0);
                    Node(eObjType.OT_NODE, 21 + k, xs[k], 1000);
                    Node(eObjType.OT_NODE, 31 + k, xs[k], -1000);
                }
                Node(eObjType.OT_NODE, 11, xs[0] - 1000, 0);
                Node(eObjType.OT_NODE, 12, xs[2] + 1000, 0);
                Link(11, 1);
                Link(1, 2);
                Link(2, 3);
                Link(3, 12);
                for (int k = 0; k < 3; k++)
                {
                    Link(k + 1, 21 + k);
                    Link(k + 1, 31 + k);
                }
                for (int i = 1; i <= Net.mMaxNodeId; i++)
                {
                    Net.NetNode(i)?.UpdatetoVer7();
                }
                for (int k = 1; k <= 3; k++)
                {
                    var sig = Sig(k);
                    for (int d = 1; d <= 9; d++)
                    {
                        for (DirectionEnum g = DirectionEnum.LN_U_TURN; g <= DirectionEnum.LN_RIGHT_TURN_2; g++)
                        {
                            if (sig.GetLG(d, g) is CoreLaneGroup lg)
                            {
                                lg.laneGroupScenario.growthFactor = 100;
                                lg.laneGroupScenario.mPeakHourFactor = 100;
                                lg.laneGroupScenario.mHeavyVehicles = 0;
                            }
                        }
                    }
                    int west = k == 1 ? 11 : k - 1, east = k == 3 ? 12 : k + 1;
                    AddPhase(sig, 2, 1, 1, ewSplit, sig.FindApproachIdFromNode(west));
                    AddPhase(sig, 6, 2, 1, ewSplit, sig.FindApproachIdFromNode(east));
                    AddPhase(sig, 4, 1, 2, nsSplit, sig.FindApproachIdFromNode(30 + k));
                    AddPhase(sig, 8, 2, 2, nsSplit, sig.FindApproachIdFromNode(20 + k));
                    Plan(k).UpdRingBarrs();
                    Plan(k).SetCYcle();
                    Thru(k, west).laneGroupScenario.mLaneGroupVolume = 900;
                    Thru(k, east).laneGroupScenario.mLaneGroupVolume = 300;
                    Thru(k, 30 + k).laneGroupScenario.mLaneGroupVolume = 150;
                    Thru(k, 20 + k).laneGroupScenario.mLaneGroupVolume = 150;
                }
            }

            private void Node(eObjType ot, int id, int x, int y)
            {
                Net.BuildNode(ot, id).mCNodePoint = new PointInfo { x = x, y = y };
            }

            private void Link(int a, int b)
            {
                Net.NetNode(a).AddApproachFromNode(b, 0, true);
                Net.NetNode(b).AddApproachFromNode(a, 0, true);
            }

            private void AddPhase(SynSignal sig, int id, int ring, int barrier, short split, int app)
            {
                var plan = (SynTimePlan)sig.mSignalTimePlan;
                var ph = (SynPhase)Net.Factory.CreatePhase(plan.timePlanScenario, Net, id);
                ph.fmaxSplit = split;
                plan.timePlanScenario.SetPhase(id, ph);
                plan.timePlanScenario.mTimePlanRings[id] = ring;
                plan.timePlanScenario.mTimePlanBarriers[id] = barrier;
                sig.GetLG(app, DirectionEnum.LN_THRU).SetPhases(new[] { id }, new int[0]);
                sig.GetLG(app, DirectionEnum.LN_RIGHT_TURN).SetPhases(new[] { id }, new int[0]);
            }

            public SynSignal Sig(int k) => (SynSignal)Net.NetNode(k);

            public SynTimePlan Plan(int k) => (SynTimePlan)Sig(k).mSignalTimePlan;

            // The through lane group of signal k entered from node `from`.
            public CoreLaneGroup Thru(int k, int from) => Sig(k).GetLG(Sig(k).FindApproachIdFromNode(from), DirectionEnum.LN_THRU);
        }

        [Fact]
        public void SplitOptimizationGivesTheHeavierCriticalMovementTheLongerSplit()
        {
            var a = new Arterial(new[] { 0, 1000, 2000 }, 450, 450);
            SynTimePlan plan = a.Plan(2);

            plan.OptimizeSplits(900);

            int ew = plan.GetPhaseObject(2).fmaxSplit, ns = plan.GetPhaseObject(4).fmaxSplit;
            Assert.True(ew > ns, $"EB 900 vph split {ew} vs NB 150 vph split {ns}");
            Assert.Equal(900, ew + ns);
            Assert.Equal(plan.GetPhaseObject(2).fmaxSplit, plan.GetPhaseObject(6).fmaxSplit);
        }

        [Fact]
        public void NetworkOffsetOptimizationDoesNotIncreaseTheArterialsDelayOrStops()
        {
            var a = new Arterial(new[] { 0, 1000, 2000 });
            double before = a.Net.SumOfNetworkNodesDelay(string.Empty, out double stopsBefore);

            bool memo = a.Net.OptimizeOffsets(null, new AppValidationHandler(), new OptimizeOffsetsSettings
            {
                Pass1Step = CommonConstants.OffsetsPass1step[1],
                Pass2CF = 90,
                Pass3Step = 10,
            });

            double after = a.Net.SumOfNetworkNodesDelay(string.Empty, out double stopsAfter);
            Assert.False(memo);
            Assert.True(after < before, $"delay {before:F2} -> {after:F2} veh-h/h");
            Assert.True(stopsAfter <= stopsBefore, $"stops {stopsBefore:F0} -> {stopsAfter:F0} /h");
        }

        // The eastbound platoon (900 vph) needs 22.7 s from signal 2 to signal 3 (1000 ft at 30 mph): signal 3's
        // eastbound green opens about then when its offset alone is optimized (the westbound 300 vph pull a little).
        [Fact]
        public void IntersectionOffsetFollowsTheUpstreamPlatoon()
        {
            var a = new Arterial(new[] { 0, 1000, 2000 });
            double before = a.Net.NodeOffsetDelay(3, out double _);

            Assert.True(a.Net.OptIntOffset(3, 10));

            int start = a.Plan(3).GetPhaseObject(2).mPhaseOffset;
            Assert.InRange(start, 150, 260);
            Assert.True(a.Net.NodeOffsetDelay(3, out double _) < before);
        }

        [Fact]
        public void LockedTimingsAreLeftAndReported()
        {
            var a = new Arterial(new[] { 0, 1000, 2000 });
            a.Plan(2).timePlanScenario.mTimePlanIsLocked = true;
            var errors = new AppValidationHandler();

            bool memo = a.Net.OptimizeOffsets(null, errors, new OptimizeOffsetsSettings { Pass1Step = 10 });

            Assert.True(memo);
            Assert.Equal(0, a.Plan(2).GetPhaseObject(2).mPhaseOffset);
            Assert.Contains(CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE, string.Join("|", errors.GetErrors(CommonConstants.TIMINGS_LOG_TYPE)));
        }

        // Signals 1 and 2 are 800 ft apart (CF about 90), signal 3 is 8200 ft further (CF about 10).
        [Fact]
        public void PartitionSplitsTheNetworkWhereCoordinationIsNotWorthIt()
        {
            var a = new Arterial(new[] { 0, 800, 9000 });

            a.Net.PartitionNet(null, 50);
            Assert.Equal(new[] { "1", "1", "2" }, new[] { a.Sig(1).mNodeZone, a.Sig(2).mNodeZone, a.Sig(3).mNodeZone });

            a.Net.PartitionNet(null, 0);
            Assert.Equal(new[] { "1", "1", "1" }, new[] { a.Sig(1).mNodeZone, a.Sig(2).mNodeZone, a.Sig(3).mNodeZone });
        }

        [Fact]
        public void CoordinatabilityFactorFallsWithTravelTime()
        {
            var a = new Arterial(new[] { 0, 800, 9000 });
            var both = new SetOf<sHereOrThereEnum> { sHereOrThereEnum.SIM_USE_NEXT_NODE };
            int east1 = a.Sig(1).FindApproachIdFromNode(2), east2 = a.Sig(2).FindApproachIdFromNode(3);

            CoordFactorInfo near = a.Net.UpdateApproachCoordFactor(1, east1, both);
            CoordFactorInfo far = a.Net.UpdateApproachCoordFactor(2, east2, both);

            Assert.Equal(181, near.travelTime);           // 800 ft at 30 mph = 18.18 s, in whole tenths
            Assert.Equal(81, near.coordFactor1);          // 100 (80 - 18.2) / 76
            Assert.True(near.coordinatabilityFactor > 70);
            Assert.Equal(0, far.coordFactor1);
            Assert.True(far.coordinatabilityFactor <= 30);
            Assert.True(a.Net.UpdateApproachCoordFactor(1, a.Sig(1).FindApproachIdFromNode(21), both).noCoordination);
        }
    }
}
