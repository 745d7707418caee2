/*
 * These tests check the HCM 7th signalized analysis on a four-leg signal built in a network. One
 * test compares the results SignalHCM7thSupport writes onto the signal with a hand-driven engine
 * run on the same input. Others check what the parse does with non-NEMA phasing and with an empty
 * lane group, and that the bicycle results follow the HCM formulas. Each test builds its own Model
 * and sets volumes before any analysis. The parse steps keep their per-approach arrays on the
 * session's HCM7thSignalNodeData, which both the support and the direct calls fill.
 */
using HCM7thLib;
using Newtonsoft.Json;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // HCM 7th Edition signalized analysis run from the network: SignalHCM7thSupport reads a signal's timing and
    // lane groups into HCM7th_SIGNAL_IN, runs HCM7thLib and writes the results back onto the signal.
    public class HCM7thSignalSupportTests
    {
        // One signal (node 1) with external nodes west (2), east (3), north (4) and south (5), built by the
        // Synchro network factory; phases 2 (EB) and 6 (WB) in barrier 1, 4 (NB) and 8 (SB) in barrier 2.
        internal sealed class Model
        {
            /// <summary>
            /// Each Model has a session with a new Guid, so a test's parse data is never shared
            /// with another test.
            /// </summary>
            public readonly SynchroProjectModel Session = new SynchroProjectModel(System.Guid.NewGuid());
            public readonly SynNetwork Net;
            public readonly SynSignal Sig;
            public readonly SynTimePlan Plan;
            public readonly int EB, WB, NB, SB;

            public Model(short ewSplit, short nsSplit)
            {
                Session.InitSession();
                Net = new SynNetwork(new CoreProject(Session), false);
                // A 15 min analysis period is T = 0.25 h in the delay formulas.
                Net.networkScenario.mAnalysisPeriodMins = 15;
                Net.networkScenario.mBaseSaturationFlowRate = 1900;
                Sig = (SynSignal)Net.BuildNode(eObjType.OT_SIGNAL, 1);
                Sig.mCNodePoint = new PointInfo { x = 0, y = 0 };
                // Offsets for nodes 2 to 5, in that order: west, east, north and south of the
                // signal at the origin.
                int[,] xy = { { -1000, 0 }, { 1000, 0 }, { 0, 1000 }, { 0, -1000 } };
                for (int i = 0; i < 4; i++)
                {
                    Net.BuildNode(eObjType.OT_NODE, i + 2).mCNodePoint = new PointInfo { x = xy[i, 0], y = xy[i, 1] };
                    // Links are added in both directions, so each leg has an approach into the
                    // signal and one out of it.
                    Sig.AddApproachFromNode(i + 2, 0, true);
                    Net.NetNode(i + 2).AddApproachFromNode(1, 0, true);
                }
                // Traffic arriving from the west node (2) travels east, so that approach is EB;
                // the approach from the north node (4) is SB.
                EB = Sig.FindApproachIdFromNode(2);
                WB = Sig.FindApproachIdFromNode(3);
                SB = Sig.FindApproachIdFromNode(4);
                NB = Sig.FindApproachIdFromNode(5);
                Plan = (SynTimePlan)Sig.mSignalTimePlan;
                AddPhase(2, 1, 1, ewSplit, EB);
                AddPhase(6, 2, 1, ewSplit, WB);
                AddPhase(4, 1, 2, nsSplit, NB);
                AddPhase(8, 2, 2, nsSplit, SB);
                // Ring and barrier data are rebuilt only after all four phases are registered, and
                // the cycle is set from them last. Splits are in tenths: 500 + 400 gives a 90 s
                // cycle.
                Plan.UpdRingBarrs();
                Plan.SetCYcle();
            }

            /// <summary>
            /// Creates phase id with the given split in the given ring and barrier, then assigns it
            /// to the approach's three lane groups.
            /// </summary>
            private void AddPhase(int id, int ring, int barrier, short split, int app)
            {
                var ph = (SynPhase)Net.Factory.CreatePhase(Plan.timePlanScenario, Net, id);
                ph.fmaxSplit = split;
                Plan.timePlanScenario.SetPhase(id, ph);
                Plan.timePlanScenario.mTimePlanRings[id] = ring;
                Plan.timePlanScenario.mTimePlanBarriers[id] = barrier;
                foreach (DirectionEnum d in new[] { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU, DirectionEnum.LN_RIGHT_TURN })
                {
                    // The left turn gets the phase in the second (permitted) list; the through and
                    // right groups get it in the first list.
                    if (d == DirectionEnum.LN_LEFT_TURN)
                        LG(app, d).SetPhases(new int[0], new[] { id });
                    else
                        LG(app, d).SetPhases(new[] { id }, new int[0]);
                }
            }

            public SynLaneGroup LG(int app, DirectionEnum d) => Sig.GetSSignalLaneGroup(app, d);

            public void Volumes(int app, int left, int thru, int right)
            {
                foreach (DirectionEnum d in new[] { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU, DirectionEnum.LN_RIGHT_TURN })
                {
                    // Growth and peak hour factors are set to 100 on every group of the approach,
                    // not only those with volume.
                    LG(app, d).laneGroupScenario.growthFactor = 100;
                    LG(app, d).laneGroupScenario.mPeakHourFactor = 100;
                }
                LG(app, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mLaneGroupVolume = left;
                LG(app, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = thru;
                LG(app, DirectionEnum.LN_RIGHT_TURN).laneGroupScenario.mLaneGroupVolume = right;
            }
        }

        [Fact]
        public void SignalizedAnalysis_ResultsOnTheSignalMatchTheEngine()
        {
            var m = new Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Volumes(m.WB, 60, 500, 70);
            m.Volumes(m.NB, 40, 300, 50);
            m.Volumes(m.SB, 30, 250, 40);
            SynSignal sig = m.Sig;

            // An empty string means success; the support writes its results into sig.mHCM7th
            // through the ref parameter.
            string ret = new SignalHCM7thSupport(m.Session).PerformComputation(ref sig);
            Assert.Equal(string.Empty, ret);

            // the engine run by hand on the same input
            var input = new HCM7th_SIGNAL_IN();
            // The hand run repeats the support's steps in order: clear the input, check node
            // compliance, read the signal into the input.
            new SignalHCM7thSupport(m.Session).ClearContent(ref input);
            Assert.Equal(string.Empty, HCM7th_SignalSupportNodeCompliance.CheckNodeCompliant(m.Session.HCM7thSignalNodeData, ref sig));
            Assert.Equal(string.Empty, HCM7th_SignalSupportParseData.ReadSynchroInput(m.Session.HCM7thSignalNodeData, sig, input));
            // Floats are serialized through FloatFormatConverter; the engine returns its results
            // as HCMParameters JSON.
            var engine = JsonConvert.DeserializeObject<HCMParameters>(
                new HCM7thInterface().HCM7thEdition_Signalized(JsonConvert.SerializeObject(input, new FloatFormatConverter())));

            HCM7th_Signal onNode = sig.mHCM7th;
            // Index 1 is the only intersection.
            Assert.Equal(engine.CycleLength[1], onNode.CycleLength[1]);
            // Timers 1 to 8 are NEMA phases, and k = 1 to 3 are each timer's lane groups.
            for (int t = 1; t <= 8; t++)
            {
                Assert.Equal(engine.IntApproachDelay[1, t], onNode.IntApproachDelay[1, t]);
                for (int k = 1; k <= 3; k++)
                {
                    Assert.Equal(engine.TimerGroupCapacity[1, t, k], onNode.TimerGroupCapacity[1, t, k]);
                    // Control delay on the node is the sum of uniform, incremental and
                    // initial-queue delay, compared to four decimals.
                    Assert.Equal(engine.TimerGroupUniformDelay[1, t, k] + engine.TimerGroupIncDelay[1, t, k] + engine.TimerGroupD3Delay[1, t, k],
                        onNode.TimerControlDelay(t, k), 4);
                }
            }
            // EB through (NEMA 2) read back through the network's approach id
            Assert.Equal(2, onNode.ApproachMovementToNema(m.EB, DirectionEnum.LN_THRU));
            // MovementControlDelay maps the approach id and direction to the NEMA timer before
            // reading the delay.
            float ebDelay = onNode.MovementControlDelay(m.EB, DirectionEnum.LN_THRU);
            Assert.True(ebDelay > 0);
            Assert.Equal(onNode.LOSByDelay(ebDelay), onNode.MovementLOS(m.EB, DirectionEnum.LN_THRU));
        }

        [Fact]
        public void NonNemaPhasing_GetsTheComplianceMessage()
        {
            var m = new Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Volumes(m.WB, 60, 500, 70);
            m.Volumes(m.NB, 40, 300, 50);
            m.Volumes(m.SB, 30, 250, 40);
            // phase 2 also runs the westbound through: one through phase on two approaches
            m.LG(m.WB, DirectionEnum.LN_THRU).SetPhases(new[] { 2 }, new int[0]);
            SynSignal sig = m.Sig;

            // the check HCMSignalizedComputation.PerformHCM7thComputation runs before the analysis
            Assert.Equal("HCM 7th Edition methodology does not support Non-NEMA phasing.",
                HCM7th_SignalSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(m.Session.HCM7thSignalNodeData, sig));
            // When the check fails, no analysis runs and the node delay stays 0.
            Assert.Equal(0f, sig.mHCM7th.NodeDelay());
        }
    
        // An unused lane group (no lanes, no volume, not shared) left on the EB approach beside its left, through and
        // right groups: the parse still takes the EB right-turn group as that approach's right lane group.
        [Fact]
        public void UnusedLaneGroup_DoesNotTakeTheRightGroupsPlace()
        {
            var m = new Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Volumes(m.WB, 60, 500, 70);
            m.Volumes(m.NB, 40, 300, 50);
            m.Volumes(m.SB, 30, 250, 40);
            CoreApproach eb = m.Sig.GetApproach(m.EB);
            // The extra group sits at LN_RIGHT_TURN_2 with zero lanes and no sharing, next to the
            // regular right-turn group.
            CoreLaneGroup unused = m.Net.Factory.CreateLaneGroup(eb, m.Net, (int)DirectionEnum.LN_RIGHT_TURN_2);
            unused.mLaneGroupLanesNumber = 0;
            unused.mIsSharedBySettings = false;
            eb.AssignLaneGroup(DirectionEnum.LN_RIGHT_TURN_2, unused);
            SynSignal sig = m.Sig;
            var data = m.Session.HCM7thSignalNodeData;

            Assert.Equal(string.Empty, HCM7th_SignalSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(data, sig));
            // The parse's local arrays are indexed alike, so k found for EB indexes
            // HCM7th_localRightLaneGroup too.
            int k = System.Array.FindIndex(data.HCM7th_localApproaches, a => a != null && a.mApproachId == m.EB);
            Assert.Same(m.LG(m.EB, DirectionEnum.LN_RIGHT_TURN), data.HCM7th_localRightLaneGroup[k]);
        }

        // Bicycle lane on the EB approach, 100 bicycles/h, HCM bicycle saturation flow 2000/h: capacity s g / C,
        // delay 0.5 C (1 - g/C)^2 / (1 - min(1, v/c) g/C) with g the through lane group's effective green.
        [Fact]
        public void BicycleLevelOfService_DelayAndCapacityFromTheSignalTiming()
        {
            var m = new Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Sig.GetApproach(m.EB).approachScenario.mBicycleFlowRate = 100;
            var bicycle = new HCM7th_Signal_Bicycle();

            // Parameters are read before the calculation; each step reports success with true.
            Assert.True(bicycle.ReadBikeParameters(m.Sig));
            Assert.True(bicycle.CalculateHCMBicycle(m.Sig));

            var di = new SynchroStudioCore.Synchro.Structs.DelayInfo();
            // CalcVCRatioAct fills DelayInfo, and gr10 is the through group's effective green in
            // tenths of a second.
            m.LG(m.EB, DirectionEnum.LN_THRU).CalcVCRatioAct(ref di);
            // C = 90 s, from the 50 s and 40 s splits.
            double g = di.gr10 / 10.0, C = 90;
            // For instance, g = 45 s gives c = 2000 × 45 / 90 = 1000 bicycles/h.
            double c = 2000 * g / C;
            // min(100 / c, 1) is the volume-to-capacity ratio capped at 1; with c = 1000 it is
            // 0.1.
            double d = 0.5 * C * (1 - g / C) * (1 - g / C) / (1 - System.Math.Min(100 / c, 1) * g / C);
            HCM7th_Signal_BicycleLane lane = bicycle.mBicycleLanes[m.EB];
            Assert.Equal((int)System.Math.Round(c), lane.mBicycleLaneCapacity);
            Assert.Equal(d, lane.mBicycleDelay, 2);
            // Compliance thresholds: delay over 30 s is Poor, over 10 s is Fair, otherwise Good.
            Assert.Equal(d > 30 ? "Poor" : d > 10 ? "Fair" : "Good", lane.mBicycleCompliance);
            Assert.False(string.IsNullOrEmpty(lane.mBicycleLOS));
        }
    }
}
