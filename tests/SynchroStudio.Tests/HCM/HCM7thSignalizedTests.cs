using System;
using HCM7thLib;
using Newtonsoft.Json;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // HCM 7th-edition signalized engine (HCM7thLib) run through HCM7thInterface on a small hand-made intersection.
    public class HCM7thSignalizedTests
    {
        // Two-phase pretimed intersection: phase 2 (EB) and phase 6 (WB) in one barrier, 4 (SB) and 8 (NB) in
        // the other; through movements only, 2 lanes each, s = 1800 veh/h/ln, random arrivals (platoon ratio 1).
        // Green 26 s + 4 s intergreen on each phase, l1 = e = 2 s: g = 26 s, C = 60 s.
        internal static HCMParameters TwoPhaseIntersection(float ebVolume, float nbVolume)
        {
            var p = new HCMParameters
            {
                iChapt = 18, AnalysisTime = 0.25f, SatFlowRate = 1900f, maxIterations = 5, NbrIntersections = 1, MultiPeriod = 1,
                Sneakers = 2f, LeftTurnEquivalency = 1.05f, RightTurnEquivalency = 1.18f, CriticalLeftTurnGap = 4.5f,
                FollowUpLeftTurnGap_excl = 2.5f, QueLengthPercent = 95f, StoredCarLength = 25f, StoredTruckLength = 45f,
                // the nine fields HCM7th_SIGNAL_IN lacks, at the values its ToHCMText writes
                RightTurnSpeed = 20f, StoredVehLength = 25f, MaxBayLength = 250, MinPlatoonHdwy = 1.5f, MaxPlatoonHdwy = 3.6f,
                CriticalGapMajorLeft = 4.1f, FollowUpTimeMajorLeft = 2.2f, AcPtDecelRate = 6.7f, AcPtRightTurnEquivalency = 2.2f,
            };
            var phases = new (int phase, int left, int thru, int right, float volume)[] { (2, 5, 2, 12, ebVolume), (6, 1, 6, 16, ebVolume), (4, 7, 4, 14, nbVolume), (8, 3, 8, 18, nbVolume) };
            foreach (var (phase, left, thru, right, volume) in phases)
            {
                p.PhaseLeftModeN[1, phase] = "Perm.";
                p.PhaseSequenceN[1, phase] = "";
                p.PhaseMaxGreenN[1, phase] = 26f;
                p.PhaseMinGreenN[1, phase] = 5f;
                p.PhaseIntergreenN[1, phase] = 4f;
                p.PhaseYellowN[1, phase] = 3f;
                p.PhaseRedClearN[1, phase] = 1f;
                p.PhasePassTimeN[1, phase] = 2f;
                p.PhaseRecall2MaxN[1, phase] = 1;
                p.TimerPhaseAssign[1, phase, 0] = phase;
                p.TimerPhaseAssign[1, phase, 1] = left;
                p.TimerPhaseAssign[1, phase, 2] = thru;
                p.TimerPhaseAssign[1, phase, 3] = right;
                foreach (int m in new[] { left, thru, right })
                {
                    p.IntSatFlowN[1, m] = 1800f;
                    p.IntLaneUseFactorN[1, m] = 1f;
                    p.IntStartUpLostTimeN[1, m] = 2f;
                    p.IntEndUseN[1, m] = 2f;
                    p.IntPlatoonRatioN[1, m] = 1f;
                    p.IntFilterFactorN[1, m] = 1f;
                    p.IntSpillbackFactorN[1, m] = 1f;
                    p.IntMidSegCapFactorN[1, m] = 1f;
                    p.IntLaneGradeHVAreaFactorsN[1, m] = 1f;
                    p.IntPedBikeSatFlowAdjN[1, m] = 1f;
                    p.IntParkBusSatFlowAdjN[1, m] = 1f;
                    p.IntRightLaneInfluenceN[1, m] = "No";
                    p.IntParkingPresenceN[1, m] = "No";
                }
                p.IntLanesN[1, thru] = 2;
                p.IntVolumeN[1, thru] = volume;
            }
            return p;
        }

        private static HCMParameters Run(HCMParameters input)
        {
            string output = new HCM7thInterface().HCM7thEdition_Signalized(JsonConvert.SerializeObject(input));
            Assert.DoesNotContain("Error in HCM7th Library", output);
            return JsonConvert.DeserializeObject<HCMParameters>(output);
        }

        private static string Los(double delay) => delay <= 10 ? "A" : delay <= 20 ? "B" : delay <= 35 ? "C" : delay <= 55 ? "D" : delay <= 80 ? "E" : "F";

        // HCM uniform delay d1 = 0.5 C (1 - g/C)^2 / (1 - min(1, X) g/C), incremental delay
        // d2 = 900 T [(X - 1) + sqrt((X - 1)^2 + 8 k I X / (c T))] with k = 0.5 (recall to max), I = 1.
        internal static (double d1, double d2, double c) HandDelay(double v, double lanes, double s, double g, double C, double T)
        {
            double c = s * lanes * g / C;
            double X = v / c;
            double d1 = 0.5 * C * Math.Pow(1 - g / C, 2) / (1 - Math.Min(1, X) * g / C);
            double d2 = 900 * T * ((X - 1) + Math.Sqrt(Math.Pow(X - 1, 2) + 8 * 0.5 * 1 * X / (c * T)));
            return (d1, d2, c);
        }

        [Fact]
        public void PretimedThroughMovements_DelayAndLosPerLaneGroup()
        {
            HCMParameters r = Run(TwoPhaseIntersection(600f, 900f));

            Assert.Equal(60f, r.CycleLength[1], 2);
            var eb = HandDelay(600, 2, 1800, 26, 60, 0.25);   // X = 0.385
            var nb = HandDelay(900, 2, 1800, 26, 60, 0.25);   // X = 0.577
            Assert.Equal(eb.c, r.TimerGroupCapacity[1, 2, 2], 0);
            Assert.Equal(eb.d1, r.TimerGroupUniformDelay[1, 2, 2], 1);
            Assert.Equal(eb.d2, r.TimerGroupIncDelay[1, 2, 2], 1);
            Assert.Equal(nb.d1, r.TimerGroupUniformDelay[1, 4, 2], 1);
            Assert.Equal(nb.d2, r.TimerGroupIncDelay[1, 4, 2], 1);
            Assert.Equal(0f, r.TimerGroupD3Delay[1, 4, 2], 3);
            // uniform stops h = (1 - g/C) / (1 - X g/C) per vehicle; back of queue = vehicles stopped per cycle per lane
            Assert.Equal((1 - 26.0 / 60) / (1 - 600 / eb.c * 26 / 60), r.TimerGroupUniformStops[1, 2, 2], 2);
            Assert.Equal(600.0 / 2 / 3600 * 60 * (1 - 26.0 / 60) / (1 - 600 / eb.c * 26 / 60), r.TimerGroupUniformQueue[1, 2, 2], 1);
            // approach delay and its level of service (HCM signalized thresholds 10/20/35/55/80 s)
            Assert.Equal(eb.d1 + eb.d2, r.IntApproachDelay[1, 2], 1);
            Assert.Equal("B", Los(r.IntApproachDelay[1, 2]));
            Assert.Equal("B", Los(r.IntApproachDelay[1, 4]));
        }

        [Fact]
        public void SharedThroughRightLane_UsesSharedLaneSaturationFlow()
        {
            // EB: one lane shared by 400 through and 100 right turns, protected ("--") phase: lane group T+R
            HCMParameters p = TwoPhaseIntersection(600f, 900f);
            p.PhaseLeftModeN[1, 2] = "--";
            p.IntLanesN[1, 2] = 1;
            p.IntVolumeN[1, 2] = 400f;
            p.IntVolumeN[1, 12] = 100f;
            HCMParameters r = Run(p);

            // s_sh = s / (1 + P_R (E_R - 1)), P_R = 0.2, E_R = 1.18
            double sShared = 1800 / (1 + 0.2 * (1.18 - 1));
            var eb = HandDelay(500, 1, sShared, 26, 60, 0.25);
            Assert.Equal("T+R", r.TimerGroupAssignedLanes[1, 2, 3]);
            Assert.Equal(eb.c, r.TimerGroupCapacity[1, 2, 3], 0);
            Assert.Equal(eb.d1, r.TimerGroupUniformDelay[1, 2, 3], 1);
            Assert.Equal(eb.d2, r.TimerGroupIncDelay[1, 2, 3], 1);
        }

        [Fact]
        public void SharedThroughRightLaneBesideThroughLane_ThroughGroupHasTheParkingAdjustment()
        {
            // EB: two lanes, the right one shared by the 100 right turns; parking and buses cut the saturation flow by 10 %
            HCMParameters p = TwoPhaseIntersection(600f, 900f);
            p.PhaseLeftModeN[1, 2] = "--";
            p.IntVolumeN[1, 2] = 800f;
            p.IntVolumeN[1, 12] = 100f;
            p.IntParkBusSatFlowAdjN[1, 2] = 0.9f;
            p.IntParkBusSatFlowAdjN[1, 12] = 0.9f;
            HCMParameters r = Run(p);

            Assert.Equal("T", r.TimerGroupAssignedLanes[1, 2, 2]);
            Assert.Equal(1800 * 0.9, r.TimerGroupSatFlow[1, 2, 2], 0);
            Assert.Equal(1800 * 0.9 * 26 / 60, r.TimerGroupCapacity[1, 2, 2], 0);
        }

        [Fact]
        public void InitialQueue_AddsInitialQueueDelayAndSaturatedUniformDelay()
        {
            // 20 vehicles wait on the EB through lanes at the start: they clear in t_A = Q_b / (c - v)
            HCMParameters p = TwoPhaseIntersection(600f, 900f);
            p.IntInitialQueN[1, 2] = 20f;
            HCMParameters r = Run(p);

            var eb = HandDelay(600, 2, 1800, 26, 60, 0.25);
            double tA = 20 / (eb.c - 600);
            // d3 = 3600 / (v T) [t_A Q_b / 2 - Q_b^2 / (2 c)]
            double d3 = 3600 / (600 * 0.25) * (tA * 20 / 2 - 20.0 * 20 / (2 * eb.c));
            // d1 = d_s t_A / T + d_u (1 - t_A / T), saturated d_s = 0.5 C (1 - g/C)
            double d1 = 0.5 * 60 * (1 - 26.0 / 60) * tA / 0.25 + eb.d1 * (1 - tA / 0.25);
            Assert.Equal(d3, r.TimerGroupD3Delay[1, 2, 2], 2);
            Assert.Equal(d1, r.TimerGroupUniformDelay[1, 2, 2], 2);
        }

        [Fact]
        public void SpillbackCheck_ComputesEverySegmentOfAStreet()
        {
            // a street of three intersections (segments 1 and 2): the engine's arrays sized for them, as the studio hands them over
            var hcm = new HCM7thLib.HCM();
            foreach (var field in typeof(HCM7thLib.HCM).GetFields())
            {
                if (field.GetValue(hcm) is Array a && a.GetLength(0) == 2)
                {
                    int[] lengths = new int[a.Rank];
                    for (int d = 0; d < a.Rank; d++)
                        lengths[d] = d == 0 ? 4 : a.GetLength(d);
                    field.SetValue(hcm, Array.CreateInstance(a.GetType().GetElementType(), lengths));
                }
            }
            hcm.NbrSegments = 2;
            hcm.StoredCarLength = 25f;
            for (int i = 1; i <= 3; i++)
            {
                hcm.CycleLength[i] = 60f;
                foreach (int m in new[] { 1, 2, 5, 6, 12, 16 })
                {
                    hcm.IntLanesN[i, m] = 1;
                    hcm.IntVolumeN[i, m] = 300f;
                    hcm.IntCapacityN[i, m] = 600f;
                }
            }
            for (int seg = 1; seg <= 2; seg++)
            {
                hcm.SegThruLanes[seg, 1] = hcm.SegThruLanes[seg, 2] = 1;
                hcm.SegAdjustedLength[seg, 1] = hcm.SegAdjustedLength[seg, 2] = 1000f;
            }
            // EB through at the third intersection 300 veh/h over capacity: 1000 ft / 25 ft = 40 vehicles fill segment 2 in 40 / 300 h
            hcm.IntVolumeN[3, 2] = 900f;

            hcm.SpillbackCheck();

            Assert.Equal(40f / 300f, hcm.SegSpillbackTimeN[2, 2], 4);
            Assert.Equal(40f / 300f, hcm.ControllingTime, 4);
        }

        [Fact]
        public void InvalidInput_IsReportedNotLooped()
        {
            HCMParameters p = TwoPhaseIntersection(600f, 900f);
            p.maxIterations = 0;
            Assert.Equal("Error in HCM7th Library (HCM7thLib.dll): Number of iterations must be at least 1.",
                new HCM7thInterface().HCM7thEdition_Signalized(JsonConvert.SerializeObject(p)));

            p = TwoPhaseIntersection(600f, 900f);
            p.PhaseLeftModeN[1, 4] = "Free";
            Assert.StartsWith("Error in HCM7th Library", new HCM7thInterface().HCM7thEdition_Signalized(JsonConvert.SerializeObject(p)));
        }

        [Fact]
        public void ActuatedCoordination_ShorterCoordinatedCycle_ShortensTheReferencePhases()
        {
            // the 60 s cycle coordinated at 50 s: the reference phases 2 and 6 give up the 10 s
            HCMParameters p = TwoPhaseIntersection(600f, 900f);
            p.IsActCoord = 1;
            p.ActCoordCycleLength = 50;
            p.RefPhase[0] = 2;
            p.RefPhase[1] = 6;
            HCMParameters r = Run(p);

            Assert.Equal(50f, r.CycleLength[1], 2);
            Assert.Equal(20f, r.TimerDuration[1, 2], 2);
            Assert.Equal(20f, r.TimerDuration[1, 6], 2);
            Assert.Equal(50f, r.TimerDuration[1, 2] + r.TimerDuration[1, 4], 2);
        }
    }
}
