using System.Collections.Generic;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;
using Xunit;

namespace SynchroStudioTests.Core
{
    public class SynchroModelTests
    {
        // One signal (node 1) with external nodes to the west (2), east (3), north (4) and south (5), one lane
        // per movement, built by SynNetwork's SynchroNetworkFactory. Phases 2 (eastbound) and 6 (westbound)
        // run in barrier 1, 4 (northbound) and 8 (southbound) in barrier 2; 3.5 s yellow, 0.5 s all red.
        private sealed class Model
        {
            public readonly SynNetwork Net = new SynNetwork(null, false);
            public readonly SynSignal Sig;
            public readonly SynTimePlan Plan;
            public readonly int EB, WB, NB, SB;

            public Model(short ewSplit, short nsSplit)
            {
                Sig = (SynSignal)Net.BuildNode(eObjType.OT_SIGNAL, 1);
                Sig.mCNodePoint = new PointInfo { x = 0, y = 0 };
                // Row i places node i + 2: 2 west, 3 east, 4 north and 5 south, each 1000 ft from
                // the signal at the origin.
                int[,] xy = { { -1000, 0 }, { 1000, 0 }, { 0, 1000 }, { 0, -1000 } };
                for (int i = 0; i < 4; i++)
                {
                    Net.BuildNode(eObjType.OT_NODE, i + 2).mCNodePoint = new PointInfo { x = xy[i, 0], y = xy[i, 1] };
                    // Approaches go both ways so that each leg is a two-way link; the external
                    // nodes need their own approach back from the signal.
                    Sig.AddApproachFromNode(i + 2, 0, true);
                    Net.NetNode(i + 2).AddApproachFromNode(1, 0, true);
                }
                // An approach is named by the node its traffic comes from, so traffic from the
                // west node runs eastbound and traffic from the north node runs southbound.
                EB = Sig.FindApproachIdFromNode(2);
                WB = Sig.FindApproachIdFromNode(3);
                SB = Sig.FindApproachIdFromNode(4);
                NB = Sig.FindApproachIdFromNode(5);
                // GetLG gives null for movements the approach lacks. Growth and peak hour factors
                // of 100 and no heavy vehicles let the expected numbers use the volumes as given
                // and 1900 vph per lane.
                for (int d = 1; d <= 9; d++)
                {
                    for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                    {
                        CoreLaneGroup g = Sig.GetLG(d, lg);
                        if (g != null)
                        {
                            g.laneGroupScenario.growthFactor = 100;
                            g.laneGroupScenario.mPeakHourFactor = 100;
                            g.laneGroupScenario.mHeavyVehicles = 0;
                        }
                    }
                }
                Plan = (SynTimePlan)Sig.mSignalTimePlan;
                AddPhase(2, 1, 1, ewSplit, EB);
                AddPhase(6, 2, 1, ewSplit, WB);
                AddPhase(4, 1, 2, nsSplit, NB);
                AddPhase(8, 2, 2, nsSplit, SB);
                // The ring and barrier tables must be rebuilt from the arrays set in AddPhase
                // before the cycle is summed. With splits of 500 and 400 tenths the cycle is 90 s.
                Plan.UpdRingBarrs();
                Plan.SetCYcle();
            }

            /// <summary>
            /// Splits are in tenths of a second. A through phase also serves that approach's right
            /// turn as protected, while a left phase serves only its own lane group.
            /// </summary>
            public void AddPhase(int id, int ring, int barrier, short split, int thruApproach, DirectionEnum served = DirectionEnum.LN_THRU)
            {
                // The phase comes from the network's factory so it can be cast to SynPhase; a
                // CorePhase would fail the cast.
                var ph = (SynPhase)Net.Factory.CreatePhase(Plan.timePlanScenario, Net, id);
                ph.fmaxSplit = split;
                Plan.timePlanScenario.SetPhase(id, ph);
                Plan.timePlanScenario.mTimePlanRings[id] = ring;
                Plan.timePlanScenario.mTimePlanBarriers[id] = barrier;
                // The first array lists protected phases and the second lists permitted ones.
                LG(thruApproach, served).SetPhases(new[] { id }, new int[0]);
                if (served == DirectionEnum.LN_THRU)
                {
                    LG(thruApproach, DirectionEnum.LN_RIGHT_TURN).SetPhases(new[] { id }, new int[0]);
                }
            }

            public SynLaneGroup LG(int app, DirectionEnum d) => Sig.GetSSignalLaneGroup(app, d);

            public void Volumes(int eb, int wb, int nb, int sb)
            {
                LG(EB, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = eb;
                LG(WB, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = wb;
                LG(NB, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = nb;
                LG(SB, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = sb;
            }
        }

        // s = 1900 vph per lane (12 ft, no heavy vehicles, flat; 0.85 for the exclusive right turn),
        // g = split - 4 s, c = s g / C, x = v / c; C = 50 + 40 = 90 s.
        [Fact]
        public void LaneGroupVCRatiosFollowSaturatedFlowAndGreen()
        {
            var m = new Model(500, 400);
            m.Volumes(760, 570, 380, 190);
            // The exclusive right turn gets its own capacity from the 0.85 right-turn factor: 1900
            // * 0.85 = 1615 vph.
            m.LG(m.EB, DirectionEnum.LN_RIGHT_TURN).laneGroupScenario.mLaneGroupVolume = 170;
            var di = new DelayInfo();

            m.LG(m.EB, DirectionEnum.LN_THRU).CalcVCRatioAct(ref di);
            // Green and cycle are in tenths: 46 s of green and a 90 s cycle.
            Assert.Equal(460, di.gr10);
            Assert.Equal(900, di.cyc10);
            Assert.Equal(971, di.cap);                  // 1900 * 46 / 90 = 971.1
            Assert.Equal(0.783, di.x, 3);               // 760 / 971

            m.LG(m.EB, DirectionEnum.LN_RIGHT_TURN).CalcVCRatioAct(ref di);
            Assert.Equal(825, di.cap);                  // 1615 * 46 / 90 = 825.4
            Assert.Equal(0.206, di.x, 3);               // 170 / 825

            m.LG(m.SB, DirectionEnum.LN_THRU).CalcVCRatioAct(ref di);
            Assert.Equal(760, di.cap);                  // 1900 * 36 / 90
            Assert.Equal(0.25, di.x, 3);

            // The highest x of all lane groups wins. The others are WB 570 / 971 = 0.587, NB 380 /
            // 760 = 0.5, SB 0.25 and the EB right 0.206.
            Assert.Equal(0.783, m.Plan.findMaxVC(), 3);
        }

        // HCM delay of the eastbound through: d1 = 0.5 * 90 (1 - 46/90)^2 / (1 - 0.783 * 46/90) = 17.93 s,
        // d2 = 900 * 0.25 [(x - 1) + sqrt((x - 1)^2 + 8 * 0.5 x / (971 * 0.25))] = 6.27 s. The other
        // throughs: 17.96, 22.59, 18.79 s; weighted by volume the intersection has 21.5 s/veh, LOS C.
        [Fact]
        public void SignalDelayAndLevelOfService()
        {
            var m = new Model(500, 400);
            m.Volumes(760, 570, 380, 190);
            double delay = 0;

            // GetIntLOS also fills HCM_Delay1 and HCM_Delay2 on each lane group, and the next
            // asserts read them.
            string los = m.Sig.GetIntLOS(ref delay);

            SynLaneGroup eb = m.LG(m.EB, DirectionEnum.LN_THRU);
            Assert.Equal(17.93, eb.HCM_Delay1, 2);
            Assert.Equal(6.27, eb.HCM_Delay2, 2);
            Assert.Equal(21.47, delay, 2);
            Assert.Equal("C", los);
        }

        // Eastbound left, 100 vph in its own lane, permitted in phase 2 against 570 vph westbound on 2 lanes
        // (through and right): C = 90 s, g = go = 46 s, tl = 4 s. vo C per lane = 7.125, qro = 1 - 46/90,
        // gq = 7.125 qro / (0.5 - 7.125 (1 - qro) / 46) - 4 = 4.277, gu = 41.72, EL1 = 1800 / (1400 - 570),
        // fLT = fm = (gu / g) / (1 + (EL1 - 1)) = 0.418; s = 1900 * 0.418 = 795, c = 795 * 46 / 90 = 406.
        [Fact]
        public void PermittedLeftTurnFactorFollowsTheOpposingFlow()
        {
            var m = new Model(500, 400);
            m.Volumes(760, 570, 380, 190);
            SynLaneGroup left = m.LG(m.EB, DirectionEnum.LN_LEFT_TURN);
            // The left has no protected phase, so its factor comes only from the permitted phase
            // and the opposing westbound flow.
            left.SetPhases(new int[0], new[] { 2 });
            left.laneGroupScenario.mLaneGroupVolume = 100;

            double flt = left.CalcLeftFactor(1.0, false, false, out LeftFactorParameters p);
            Assert.Equal(0.418, flt, 3);
            Assert.Equal(4.277, p.Gq, 3);
            Assert.Equal(2.169, p.EL1, 3);

            var di = new DelayInfo();
            left.CalcVCRatioAct(ref di);
            Assert.Equal(795, left.HCM_SatFlow[1]);
            Assert.Equal(406, di.cap);
            // The westbound left has no phase at all, so the factor is 0 and no parameters are
            // given back.
            Assert.Equal(0, m.LG(m.WB, DirectionEnum.LN_LEFT_TURN).CalcLeftFactor(0.5, false, false, out p));
            Assert.Null(p);                             // no permitted phase
        }

        // Eastbound left permitted in phase 7, which the plan does not have: the left factor stays the default
        // 0.95 and the capacity is computed.
        [Fact]
        public void PermittedLeftTurnInAPhaseNotInThePlanKeepsTheDefaultFactor()
        {
            var m = new Model(500, 400);
            m.Volumes(760, 570, 380, 190);
            SynLaneGroup left = m.LG(m.EB, DirectionEnum.LN_LEFT_TURN);
            // Phase 7 was never added to the plan, so there is no opposing phase to derive a
            // factor from.
            left.SetPhases(new int[0], new[] { 7 });
            left.laneGroupScenario.mLaneGroupVolume = 100;

            left.CalcSatFlows();

            Assert.Equal(0.95, left.HCM_fLT[1], 3);
        }

        // An unsignalized node turned into a signal gets NEMA phasing from the template (main street north-
        // south: legs 2 and 8 in phases 2 and 6, legs 4 and 6 in 4 and 8; lefts permitted), 20 s splits.
        [Fact]
        public void ChangingTheControlTypeSwapsSignalAndUnsignalized()
        {
            var net = new SynNetwork(null, false);
            CoreNode uns = net.BuildNode(eObjType.OT_UNSIG, 1);
            Assert.IsType<SynUnsig>(uns);
            int[,] xy = { { -1000, 0 }, { 1000, 0 }, { 0, 1000 }, { 0, -1000 } };
            for (int i = 0; i < 4; i++)
            {
                net.BuildNode(eObjType.OT_NODE, i + 2).mCNodePoint = new PointInfo { x = xy[i, 0], y = xy[i, 1] };
                uns.AddApproachFromNode(i + 2, 0, true);
            }
            int eb = uns.FindApproachIdFromNode(2);

            // The node object is replaced under the same id. Any reference held to the old
            // unsignalized node is stale after this call.
            var sig = (SynSignal)net.ChangeNodeControlType(1, ControlTypeEnum.ACTUATED_CONTROLLER_TYPE, false);
            Assert.Same(sig, net.NetNode(1));
            // With the template's main street north-south, the eastbound through is a side-street
            // movement in phase 4 and its left is permitted there.
            Assert.Equal(4, sig.GetLG(eb, DirectionEnum.LN_THRU).PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED));
            Assert.Equal(4, sig.GetLG(eb, DirectionEnum.LN_LEFT_TURN).PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED));
            Assert.Equal(2, sig.GetLG(2, DirectionEnum.LN_THRU).PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED));
            // 400 tenths: two barriers of one 20 s split each.
            Assert.Equal(400, sig.mSignalTimePlan.timePlanScenario.mTimePlanCycle);
            Assert.Equal(ControlTypeEnum.ACTUATED_CONTROLLER_TYPE, sig.GetControlType());

            // The side street becomes the main street, so the eastbound through moves to phase 2.
            sig.SwitchMainStreetOrientation(SIM_MainStreetOrientationEnum.MAIN_EAST_WEST);
            Assert.Equal(2, sig.GetLG(eb, DirectionEnum.LN_THRU).PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED));

            CoreNode back = net.ChangeNodeControlType(1, ControlTypeEnum.CIRCLE_CONTROLLER_TYPE, false);
            Assert.IsType<SynUnsig>(back);
            Assert.Equal(ControlTypeEnum.CIRCLE_CONTROLLER_TYPE, back.GetControlType());
            // Going back to an unsignalized control keeps the approach's 3 lanes.
            Assert.Equal(3, back.GetApproach(eb).ApproachLanesNumber());
        }

        // Two-way stop: east-west free (400 + 300 vph), northbound stopped, 100 vph through. vc = 700,
        // tc = 6.5 s, tf = 4.0 s: c = 700 e^(-700*6.5/3600) / (1 - e^(-700*4/3600)) = 365.9 vph, x = 0.273,
        // delay = 3600/c + 900 T [(x-1) + sqrt((x-1)^2 + (3600/c) x / (450 T))] + 5 = 18.5 s.
        [Fact]
        public void TwoWayStopCapacityAndDelayOfTheMinorStreet()
        {
            var net = new SynNetwork(null, false);
            var uns = (SynUnsig)net.BuildNode(eObjType.OT_UNSIG, 1);
            int[,] xy = { { -1000, 0 }, { 1000, 0 }, { 0, 1000 }, { 0, -1000 } };
            for (int i = 0; i < 4; i++)
            {
                net.BuildNode(eObjType.OT_NODE, i + 2).mCNodePoint = new PointInfo { x = xy[i, 0], y = xy[i, 1] };
                uns.AddApproachFromNode(i + 2, 0, true);
            }
            int eb = uns.FindApproachIdFromNode(2), wb = uns.FindApproachIdFromNode(3);
            int sb = uns.FindApproachIdFromNode(4), nb = uns.FindApproachIdFromNode(5);
            foreach (int d in new[] { eb, wb, sb, nb })
            {
                foreach (CoreLaneGroup g in uns.GetApproach(d).lngrps)
                {
                    if (g != null)
                    {
                        g.laneGroupScenario.growthFactor = 100;
                        g.laneGroupScenario.mPeakHourFactor = 100;
                        g.laneGroupScenario.mHeavyVehicles = 0;
                    }
                }
            }
            // East-west runs free and north-south stops. Only the northbound through carries
            // stopped volume; the southbound stop leg is empty.
            uns.GetApproach(eb).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            uns.GetApproach(wb).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            uns.GetApproach(nb).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            uns.GetApproach(sb).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            uns.GetLG(eb, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 400;
            uns.GetLG(wb, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 300;
            uns.GetLG(nb, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 100;

            // The conflicting flow vc is the sum of the two free throughs: 400 + 300 = 700 vph.
            uns.RecalcStage1(0);

            SynLaneGroup minor = uns.GetSSignalLaneGroup(nb, DirectionEnum.LN_THRU);
            Assert.Equal(700, minor.UNS_Vc);
            Assert.Equal(365.9, minor.UNS_cM, 1);
            Assert.Equal(18.5, minor.UNS_Delay, 1);
            Assert.Equal(18.5, ((SynApproach)uns.GetApproach(nb)).mUnsigApproachDelay, 1);
            // Free approaches carry no stop delay.
            Assert.Equal(0, ((SynApproach)uns.GetApproach(eb)).mUnsigApproachDelay);
        }

        // Rings 1 (1: 12.5 s, 2: 37.5 s) and 2 (5: 12 s, 6: 38 s) in barrier 1, 4 and 8 (40 s) in barrier 2.
        // Intervals start at 0, 12, 12.5 and 50 s: 0-12 s phases 1+5, green 8 s (phase 5's 4 s clearance);
        // 12-12.5 s cannot be shown in one ring (-3.5 s of green) and is joined to it; 12.5-50 s phases 2+6,
        // green 33.5 s; 50-90 s phases 4+8, green 36 s.
        [Fact]
        public void SignalIntervalsForSingleRingTiming()
        {
            var m = new Model(500, 400);
            // Ring 1 gets phase 1 (westbound left, 12.5 s) and ring 2 gets phase 5 (eastbound
            // left, 12 s). With 37.5 s and 38 s for phases 2 and 6, both rings fill barrier 1's 50
            // s.
            m.AddPhase(1, 1, 1, 125, m.WB, DirectionEnum.LN_LEFT_TURN);
            m.AddPhase(5, 2, 1, 120, m.EB, DirectionEnum.LN_LEFT_TURN);
            m.Plan.GetPhaseObject(2).fmaxSplit = 375;
            m.Plan.GetPhaseObject(6).fmaxSplit = 380;
            m.Plan.UpdRingBarrs();
            m.Plan.SetCYcle();
            // Rings end at different times (12 s and 12.5 s), so the run has four interval starts:
            // 0, 12, 12.5 and 50 s.
            var sigs = new TSigIntervals();

            m.Sig.CalcSigIntervals(ref sigs, false);
            Assert.Equal(4, sigs.mSigIntervalsNumber);
            Assert.Equal(8, sigs.GetNextSigIntervalGreenSeconds(0));
            Assert.Equal(36, sigs.GetNextSigIntervalGreenSeconds(3));

            // It returns true only when it joined an interval. A second call finds nothing left
            // that is too short and returns false.
            Assert.True(sigs.SquashSigIntervals());
            Assert.Equal(3, sigs.mSigIntervalsNumber);
            // The joined interval lists phase 6, which starts at 12 s in ring 2, together with 1
            // and 5.
            Assert.Equal(new[] { 1, 5, 6 }, sigs.mSigIntervals[0].mGreenPhases.ToArray());
            // Tenths: 33.5 s of green for phases 2 and 6.
            Assert.Equal(335, sigs.mSigIntervals[1].mGreen10);
            Assert.False(sigs.SquashSigIntervals());
        }

        // Eastbound through, 1700 vph with 16 s of green in a 90 s cycle: 1700 * 74 / 3600 = 34.9 vehicles
        // arrive on red, the 95th percentile 34.9 + 1.645 sqrt(34.9) = 44.7, 1117 ft at 25 ft each, more
        // than the 1000 ft link.
        [Fact]
        public void QueueLongerThanTheLinkIsLogged()
        {
            // A split of 200 tenths leaves 16 s of green after the 4 s clearance, so 74 s of red
            // in the 90 s cycle.
            var m = new Model(200, 700);
            m.Volumes(1700, 0, 0, 0);
            var log = new AppValidationHandler();
            var errors = new List<AppErrorModel>();
            // Errors are collected from the event. The westbound through has no volume and must
            // log nothing, which leaves exactly one error.
            log.ErrorAdded += errors.Add;

            m.LG(m.EB, DirectionEnum.LN_THRU).BlockingErrors(log);
            m.LG(m.WB, DirectionEnum.LN_THRU).BlockingErrors(log);

            AppErrorModel e = Assert.Single(errors);
            Assert.Equal(120, e.ErrorId);
            Assert.Equal(1, e.NodeId);
        }

        // Reference times V / s * 120 + 4: EB 52, WB 40, NB 28, SB 16 (the NB left, 19 vph, is held to its
        // minimum green plus lost time, 8 s, and does not change the north-south time). ICU = (52 + 28) / 120.
        [Fact]
        public void IcuOfTheIntersectionAndItsLevelOfService()
        {
            var m = new Model(500, 400);
            m.Volumes(760, 570, 380, 190);
            m.LG(m.EB, DirectionEnum.LN_RIGHT_TURN).laneGroupScenario.mLaneGroupVolume = 170;
            // 19 vph gives a reference time of 5.263 s, below the 8 s minimum, so the minimum
            // holds.
            m.LG(m.NB, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mLaneGroupVolume = 19;

            // ICU = 80 / 120 = 0.6667, inside band C.
            double icu = SynNodeSModel.PerformICUCalc(m.Sig);

            Assert.Equal(52.0, m.LG(m.EB, DirectionEnum.LN_THRU).ICUProtAdjRef, 3);
            Assert.Equal(16.632, m.LG(m.EB, DirectionEnum.LN_RIGHT_TURN).ICUProtRefTime, 3);  // 170/1615*120 + 4
            Assert.Equal(5.263, m.LG(m.NB, DirectionEnum.LN_LEFT_TURN).ICUProtRefTime, 3);     // 19/1805*120 + 4
            Assert.Equal(8.0, m.LG(m.NB, DirectionEnum.LN_LEFT_TURN).ICUProtAdjRef, 3);
            Assert.Equal(32.632, m.Sig.ICURightTimeSum[m.EB, (int)DirectionEnum.LN_RIGHT_TURN], 3);  // + SB through 16
            Assert.Equal(80.0, m.Sig.ICUCombined, 3);
            Assert.Equal(0.6667, icu, 4);
            Assert.Equal(icu, m.Sig.ICUTotal);
            Assert.Equal("C", SynNodeSModel.ICULos(m.Sig.ICUTotal));
        }

        /// <summary>
        /// Pairs across each band edge: A ends at 0.55, 1.00 is F, and G covers up to but not
        /// including 1.10.
        /// </summary>
        [Theory]
        [InlineData(0.55, "A")]
        [InlineData(0.56, "B")]
        [InlineData(1.00, "F")]
        [InlineData(1.09, "G")]
        [InlineData(1.10, "H")]
        public void IcuLevelOfServiceBands(double icu, string los)
        {
            Assert.Equal(los, SynNodeSModel.ICULos(icu));
        }

        // v/s: EB .4 (phase 2), WB .3 (6), WB left 95/1805 = .0526 (5, before 6 in ring 2), NB .2 (4), SB .1 (8).
        // Barrier 1 = 4 + (90 - 8) * .4 / .6 = 58.7 -> 59 s, barrier 2 = 31 s. Ring 2 of barrier 1:
        // phase 5 = 4 + (59 - 8) * .0526 / .3526 = 11.6 -> 12 s, phase 6 = 47 s.
        [Fact]
        public void SplitsAreOptimizedByCriticalFlowRatios()
        {
            var m = new Model(200, 200);
            // Phase 5 (westbound left) joins ring 2 of barrier 1 ahead of phase 6. The ring tables
            // are rebuilt before optimizing, and the cycle comes from OptimizeSplits.
            m.AddPhase(5, 2, 1, 200, m.WB, DirectionEnum.LN_LEFT_TURN);
            m.Plan.UpdRingBarrs();
            m.Volumes(760, 570, 380, 190);
            m.LG(m.WB, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mLaneGroupVolume = 95;

            // 900 tenths: a 90 s cycle. The starting 200 splits are all replaced.
            m.Plan.OptimizeSplits(900);

            Assert.Equal(590, m.Plan.GetMaxSplit(2));
            Assert.Equal(120, m.Plan.GetMaxSplit(5));
            Assert.Equal(470, m.Plan.GetMaxSplit(6));
            Assert.Equal(310, m.Plan.GetMaxSplit(4));
            Assert.Equal(310, m.Plan.GetMaxSplit(8));
            Assert.Equal(900, m.Plan.timePlanScenario.mTimePlanCycle);
            // Offsets are the phase start times in the cycle, in tenths: phase 4 starts after
            // barrier 1 (59 s) and phase 6 after phase 5 (12 s).
            Assert.Equal(590, m.Plan.GetPhaseObject(4).mPhaseOffset);
            Assert.Equal(120, m.Plan.GetPhaseObject(6).mPhaseOffset);
        }

        [Fact]
        public void MinimumSplitsHoldWhenFlowIsLow()
        {
            var m = new Model(200, 200);
            // With only the eastbound through loaded, the north-south flow ratio is 0, so phase 4
            // keeps its minimum.
            m.Volumes(1520, 0, 0, 0);
            m.Plan.OptimizeSplits(600);
            Assert.Equal(80, m.Plan.GetMaxSplit(4));  // the 8 s minimum split; barrier 1 takes the rest
            Assert.Equal(520, m.Plan.GetMaxSplit(2));
        }
    }
}
