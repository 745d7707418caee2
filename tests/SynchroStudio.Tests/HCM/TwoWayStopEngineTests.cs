using System;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The two-way stop as SynchroStudioCore calls it: HCM7thTWSCSupportUnit.HCM_TwoWayStopControl (on Linux the stand-in
    // libTWSC_HCM7th.so, which hands the struct to the engine made of Module1's steps).
    public class TwoWayStopEngineTests
    {
        // The input that HCM*_TWSCSupport.InitializeIntersectionData makes (the editions' structs share the field
        // names): EB and WB free (one through lane each, turns sharing it), NB and SB stopped (one shared lane);
        // PHF 100 %, growth 100 %, no heavy vehicles, 15-minute period.
        // EB 50 L, 500 T, 100 R; WB 40/400/60; NB 30/20/100; SB 25/15/50.
        internal static T Input<T>() where T : struct
        {
            // The struct is boxed so that FieldInfo.SetValue changes this one box and not a copy.
            // The same applies to ii, ap and mv below.
            object box = new T();
            HCM_AWSCSupportBase.Allocate(box);
            object ii = Get(box, "IntersectionInformation");
            Set(ii, "lenghtOfAnalysisPeriod", 0.25);
            Set(ii, "pedSpeed", 3.5);
            Set(ii, "numberOfApproaches", 4);
            // The index order here is NB, EB, WB, SB, which is not the EB, WB, NB, SB order of the
            // comment above. stop and vols follow the same order.
            string[] names = { "NB", "EB", "WB", "SB" };
            int[] stop = { 1, 0, 0, 1 };
            int[][] vols = { new[] { 30, 20, 100 }, new[] { 50, 500, 100 }, new[] { 40, 400, 60 }, new[] { 25, 15, 50 } };
            var aps = (Array)Get(ii, "approachesAtIntersection");
            for (int a = 0; a < 4; a++)
            {
                // GetValue hands back a boxed copy of the element. The edits reach the array only
                // through the SetValue below, and for ii only through the Set at the end.
                object ap = aps.GetValue(a);
                Name((sbyte[])Get(ap, "recordName"), names[a]);
                Set(ap, "numberOfLanes", 1);
                Set(ap, "numberOfMovements", 3);
                Set(ap, "signControl", stop[a]);
                var mvs = (Array)Get(ap, "movementsAtIntersection");
                for (int m = 0; m < 3; m++)
                {
                    object mv = mvs.GetValue(m);
                    // Movement m is named from "LTR": 0 left, 1 through, 2 right, e.g. "NBT".
                    Name((sbyte[])Get(mv, "recordName"), names[a] + "LTR"[m]);
                    // Only the through movement owns a lane. Both turns have 0 lanes, so they
                    // share the through lane.
                    Set(mv, "numberOfLanes", m == 1 ? 1 : 0);
                    Set(mv, "volume", vols[a][m]);
                    // Factors are given in percent: 100.0 means no adjustment.
                    Set(mv, "peakHourFactor", 100.0);
                    Set(mv, "growthFactor", 100.0);
                    Set(mv, "width", 12);
                    mvs.SetValue(mv, m);
                }
                aps.SetValue(ap, a);
            }
            Set(box, "IntersectionInformation", ii);
            return (T)box;
        }

        private static object Get(object box, string name) => box.GetType().GetField(name).GetValue(box);

        private static void Set(object box, string name, object value) => box.GetType().GetField(name).SetValue(box, value);

        /// <summary>
        /// Copies the chars one byte each and writes no terminator. The bytes after the text keep
        /// their value, which is zero in a freshly allocated buffer.
        /// </summary>
        private static void Name(sbyte[] target, string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                target[i] = (sbyte)text[i];
            }
        }

        // potential capacity c_p = v_c e^(-v_c t_c / 3600) / (1 - e^(-v_c t_f / 3600)), in whole veh/h as Module1 gives it
        private static double Cp(double vc, double tc, double tf) => Math.Floor(vc * Math.Exp(-vc * tc / 3600) / (1 - Math.Exp(-vc * tf / 3600)) + 0.5);

        /// <summary>
        /// Control delay for v veh/h on capacity c, with T fixed at 0.25 h to match
        /// lenghtOfAnalysisPeriod in Input. It includes the 5 s added for the stop.
        /// </summary>
        private static double Delay(double v, double c) => 3600 / c + 900 * 0.25 * (v / c - 1 + Math.Sqrt((v / c - 1) * (v / c - 1) + 3600 / c * (v / c) / (450 * 0.25))) + 5;

        [Fact]
        public void MinorApproach_SharedLaneCapacityDelayAndLos()
        {
            HCM7th_TWSC_IN twsc = Input<HCM7th_TWSC_IN>();

            // 0 is success. The refusal test below gets 2.
            Assert.Equal(0, HCM7thTWSCSupportUnit.HCM_TwoWayStopControl(ref twsc));

            var ii = twsc.IntersectionInformation;
            // major lefts (rank 2): v_c,1 = v5 + v6 = 460, v_c,4 = v2 + v3 = 600; t_c 4.1 s, t_f 2.2 s
            var eb = ii.majorApproach1;
            Assert.Equal(460.0, eb.movementLeft._conflictingFlowRate, 6);
            double c1 = Cp(460, 4.1, 2.2), c4 = Cp(600, 4.1, 2.2);
            Assert.Equal(c1, eb.movementLeft._potentialCapacity, 0);
            // NB (minor 1): right v_c,9 = v2 + 0.5 v3 = 550 (t_c 6.2, t_f 3.3, rank 2); through (rank 3) c_p × p0,1 × p0,4;
            // left (rank 4) c_p × p'(p0,1 p0,4 p0,11) × p0,12
            var nb = ii.minorApproach1;
            Assert.Equal("NB", SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(nb.recordName));
            Assert.Equal(550.0, nb.movementRight._conflictingFlowRate, 6);
            double c9 = Cp(550, 6.2, 3.3);
            // v_c,8 = 2v1 + v2 + 0.5v3 + 2v4 + v5 + v6 = 1190; v_c,11 = 2v4 + v5 + 0.5v6 + 2v1 + v2 + v3 = 1210 (t_c 6.5, t_f 4.0)
            Assert.Equal(1190.0, nb.movementThru._conflictingFlowRate, 6);
            // Probability that each major left (rank 2) is queue-free: EB left 50 on c1, WB left
            // 40 on c4.
            double p14 = (1 - 50 / c1) * (1 - 40 / c4);
            double c8 = Cp(1190, 6.5, 4.0) * p14;
            var sb = ii.minorApproach2;
            Assert.Equal(1210.0, sb.movementThru._conflictingFlowRate, 6);
            double c11 = Cp(1210, 6.5, 4.0) * p14;
            // v_c,12 is taken from the engine rather than worked by hand, so only the capacity
            // formula is checked for it.
            double c12 = Cp(sb.movementRight._conflictingFlowRate, 6.2, 3.3);
            // 15 is the SB through volume. This is p' for the NB left, before the rank-4
            // adjustment.
            double pp = p14 * (1 - 15 / c11);
            double c7 = Cp(nb.movementLeft._conflictingFlowRate, 7.1, 3.5) * (0.65 * pp - pp / (pp + 3) + 0.6 * Math.Sqrt(pp)) * (1 - 50 / c12);
            Assert.Equal(c9, nb.movementRight.actualCapacity, 3);
            Assert.Equal(c8, nb.movementThru.actualCapacity, 3);
            Assert.Equal(c7, nb.movementLeft.actualCapacity, 3);

            // shared lane: c_SH = Σv / Σ(v / c_m); control delay with T = 0.25 h (29.9 s): LOS D
            double cSH = 150 / (30 / c7 + 20 / c8 + 100 / c9);
            // 150 = 30 + 20 + 100, the NB left, through and right sharing the one lane.
            Assert.Equal(cSH, nb.actualCapacity_Lane[0], 3);
            Assert.Equal(Delay(150, cSH), nb.delayMinorApproach_Lane[0], 2);
            Assert.Equal(Delay(150, cSH), nb.controlDelay_approach, 2);
            Assert.Equal((sbyte)'D', nb.levelOfService_lane[0]);
        }

        [Fact]
        public void NodeWithoutMajorStreet_IsRefused()
        {
            HCM7th_TWSC_IN twsc = Input<HCM7th_TWSC_IN>();
            for (int a = 0; a < 4; a++)
            {
                // With all four approaches stopped there is no major street. The engine returns 2
                // and puts the reason in errorMessage.
                twsc.IntersectionInformation.approachesAtIntersection[a].signControl = 1;
            }

            Assert.Equal(2, HCM7thTWSCSupportUnit.HCM_TwoWayStopControl(ref twsc));
            Assert.Contains("two free", SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(twsc.errorMessage));
        }

        [Fact]
        public void Hcm6th_RunsTheSameEngineThroughItsOwnStruct()
        {
            HCM6th_TWSC_IN sixth = Input<HCM6th_TWSC_IN>();
            HCM7th_TWSC_IN seventh = Input<HCM7th_TWSC_IN>();

            // Both editions get the same input, so the results must match to 6 decimals.
            Assert.Equal(0, HCM6thTWSCSupportUnit.HCM_TwoWayStopControl(ref sixth));
            Assert.Equal(0, HCM7thTWSCSupportUnit.HCM_TwoWayStopControl(ref seventh));

            Assert.Equal(seventh.IntersectionInformation.minorApproach1.actualCapacity_Lane[0], sixth.IntersectionInformation.minorApproach1.actualCapacity_Lane[0], 6);
            Assert.Equal(seventh.IntersectionInformation.minorApproach1.controlDelay_approach, sixth.IntersectionInformation.minorApproach1.controlDelay_approach, 6);
            Assert.Equal(seventh.IntersectionInformation.minorApproach1.movementLeft._movementCapacity, sixth.IntersectionInformation.minorApproach1.movementLeft._movementCapacity, 6);
        }
    }
}
