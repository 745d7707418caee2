using System;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // Two-way-stop engine steps of Module1 (SynchroStudioCore) on a small hand-made intersection, against hand-worked HCM values.
    public unsafe class TwoWayStopTests
    {
        // EB major 1: 50 L, 500 T (1 lane), 100 R sharing the curb lane; WB major 2: 40 L, 400 T, 60 R;
        // NB minor 1: 30 L, 20 T, 100 R; SB minor 2: 25 L, 15 T, 50 R; no pedestrians.
        private static HCM_TWSC_IN Intersection()
        {
            // T = 0.25 h is also the T in the delay and queue checks of the first test.
            var twsc = new HCM_TWSC_IN { lenghtOfAnalysisPeriod = 0.25, pedSpeed = 3.5 };
            twsc.majorApproach1 = Approach(50, 500, 100);
            twsc.majorApproach2 = Approach(40, 400, 60);
            twsc.minorApproach1 = Approach(30, 20, 100);
            twsc.minorApproach2 = Approach(25, 15, 50);
            return twsc;
        }

        /// <summary>
        /// Only the through movement has a lane (12 wide). The turns share it.
        /// </summary>
        private static ApproachInformation Approach(double left, double thru, double right) => new ApproachInformation
        {
            numberOfLanes = 1, numberOfMovements = 3,
            movementLeft = new MovementInformation { _flowRate = left },
            movementThru = new MovementInformation { numberOfLanes = 1, _flowRate = thru, width = 12 },
            movementRight = new MovementInformation { _flowRate = right },
        };

        [Fact]
        public void MinorRightTurn_CapacityDelayQueueAndLos()
        {
            HCM_TWSC_IN twsc = Intersection();
            // Step3 fills the conflicting flows in place through the pointer. twsc is a local, so
            // taking its address needs no pinning.
            Module1.TwoWayStopMethodology_Step3(&twsc);

            // v_c,9 = v2 / N + 0.5 v3 = 500 + 50; base t_c = 6.2 s, t_f = 3.3 s (one-lane major street)
            double vc = twsc.minorApproach1.movementRight._conflictingFlowRate;
            Assert.Equal(550.0, vc, 6);
            // The last two arguments are the near and far major lane counts, as the
            // three-far-lanes test shows. Here that is one near and one far.
            double tc = Module1.GetBaseCriticalHeadway(1, 3, 0, false, 1, 1);
            double tf = Module1.GetBaseFollowUpHeadway(1, 3, false, 1, 1);
            Assert.Equal(6.2, tc, 6);
            Assert.Equal(3.3, tf, 6);

            // c_p = v_c e^(-v_c t_c / 3600) / (1 - e^(-v_c t_f / 3600))
            double cp = vc * Math.Exp(-vc * tc / 3600) / (1 - Math.Exp(-vc * tf / 3600));
            double capacity = Module1.GetPotentialCapacityValue(vc, tc, tf);
            // The engine returns capacity in whole veh/h, hence the rounding.
            Assert.Equal(Math.Round(cp), capacity, 6);

            // d = 3600/c + 900 T [(x - 1) + sqrt((x - 1)^2 + (3600/c) x / (450 T))] + 5, x = v/c, T = 0.25 h
            double v = 100, T = 0.25, x = v / capacity;
            double delay = 3600 / capacity + 900 * T * ((x - 1) + Math.Sqrt((x - 1) * (x - 1) + 3600 / capacity * x / (450 * T))) + 5;
            Assert.Equal(delay, Module1.GetControlDelay(v, capacity, T), 2);
            // 95th-percentile queue Q95 = 900 T [(x - 1) + sqrt((x - 1)^2 + (3600/c) x / (150 T))] c / 3600
            double q95 = 900 * T * ((x - 1) + Math.Sqrt((x - 1) * (x - 1) + 3600 / capacity * x / (150 * T))) * capacity / 3600;
            Assert.Equal(q95, Module1.GetQueueLength(v, capacity, T), 2);
            // 13.0 s: LOS B (10-15 s)
            Assert.Equal((sbyte)'B', Module1.GetLevelOfServiceVehicles(Module1.GetControlDelay(v, capacity, T)));
        }

        [Fact]
        public void ConflictingFlows_TwoStagesAndRankOne()
        {
            HCM_TWSC_IN twsc = Intersection();
            Module1.TwoWayStopMethodology_Step3(&twsc);

            // v_c,7 stage I = 2 v1 + v2 + 0.5 v3, stage II = 2 v4 + v5 + 0.5 v11 + 0.5 v12
            Assert.Equal(2 * 50 + 500 + 0.5 * 100, twsc.minorApproach1.movementLeft._conflictingFlowRate_stage1, 6);
            Assert.Equal(2 * 40 + 400 + 0.5 * 15 + 0.5 * 50, twsc.minorApproach1.movementLeft._conflictingFlowRate_stage2, 6);
            // v_c,4 = v2 + v3; major through and right (rank 1) have none
            Assert.Equal(600.0, twsc.majorApproach2.movementLeft._conflictingFlowRate, 6);
            // -1 marks a rank-1 movement with no conflicting flow. The capacity function passes
            // that -1 through rather than computing a value.
            Assert.Equal(-1.0, twsc.majorApproach1.movementThru._conflictingFlowRate, 6);
            Assert.Equal(-1.0, Module1.GetPotentialCapacityValue(twsc.majorApproach1.movementThru._conflictingFlowRate, 4.1, 2.2));

            // an exclusive right-turn lane on the major street takes v3 out of v_c,9; pedestrians crossing add in
            twsc = Intersection();
            twsc.majorApproach1.movementRight.numberOfLanes = 1;
            twsc.majorApproach2.pedVolume = 30;
            twsc.minorApproach1.pedVolume = 20;
            Module1.TwoWayStopMethodology_Step3(&twsc);
            // 500 + 30 + 20: the 0.5 × 100 share of v3 is gone, and both crossing pedestrian
            // volumes are added in full.
            Assert.Equal(500.0 + 30 + 20, twsc.minorApproach1.movementRight._conflictingFlowRate, 6);
        }

        [Fact]
        public void NoConflictingFlow_PotentialCapacityIs3600OverFollowUpHeadway()
        {
            // c_p tends to 3600 / t_f as v_c goes to 0: 3600 / 3.3 = 1091 veh/h
            Assert.Equal(1091.0, Module1.GetPotentialCapacityValue(0.0, 6.2, 3.3), 6);
        }

        [Fact]
        public void MinorRightTurn_FollowUpHeadwayWithThreeFarMajorLanesOnly()
        {
            // no near major lanes, three far ones: t_f = 3.9 s, as t_c = 7.1 s is given for the same case
            Assert.Equal(7.1, Module1.GetBaseCriticalHeadway(1, 3, 0, false, 0, 3), 6);
            Assert.Equal(3.9, Module1.GetBaseFollowUpHeadway(1, 3, false, 0, 3), 6);
        }

        /// <summary>
        /// Arguments are start and length of A, start and length of B, and the cycle length, e.g. A
        /// at 10-40 s is (10, 30).
        /// </summary>
        [Fact]
        public void PlatoonOverlap_CountsTheCommonTimeOnce()
        {
            // A passes 10-40 s, B 20-30 s of a 100 s cycle: they overlap 10 s
            Assert.Equal(10.0, Module1.GetTimePlatoonsOverlapEachOther(10, 30, 20, 10, 100), 6);
            // both start at 10 s, A for 30 s and B for 20 s: they overlap 20 s
            Assert.Equal(20.0, Module1.GetTimePlatoonsOverlapEachOther(10, 30, 10, 20, 100), 6);
        }
    }
}
