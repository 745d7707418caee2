/*
 * Three checks on HCM6thLib: a JSON run whose lane-group capacity and delays match a hand
 * calculation, the block-time step run on a bare HCM object, and bad input returned as an error
 * string.
 */
using HCM6thLib;
using HCM7thLib;
using Newtonsoft.Json;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // HCM 6th-edition signalized engine (HCM6thLib, on HCM7thLib) through HCM6thInterface, the call of SynchroStudioCore SignalHCM6thSupport.
    public class HCM6thSignalizedTests
    {
        [Fact]
        public void PretimedThroughMovements_DelayPerLaneGroup()
        {
            string output = new HCM6thInterface().HCM6thEdition_Signalized(JsonConvert.SerializeObject(HCM7thSignalizedTests.TwoPhaseIntersection(600f, 900f)));
            // Errors come back inside the output string, so it is searched for the prefix before
            // being parsed.
            Assert.DoesNotContain("Error in HCM6th Library", output);
            HCMParameters r = JsonConvert.DeserializeObject<HCMParameters>(output);

            var nb = HCM7thSignalizedTests.HandDelay(900, 2, 1800, 26, 60, 0.25);
            // Capacity is compared to 0 decimal places, the two delays to 1.
            Assert.Equal(nb.c, r.TimerGroupCapacity[1, 4, 2], 0);
            Assert.Equal(nb.d1, r.TimerGroupUniformDelay[1, 4, 2], 1);
            Assert.Equal(nb.d2, r.TimerGroupIncDelay[1, 4, 2], 1);
        }

        [Fact]
        public void BlockTime_OfASegmentWithTwoAccessPoints()
        {
            // segment 1 with two access points, C = 60 s: left turns queue at the second one during the first 15 s
            var hcm = new HCM6thLib.HCM { NbrSegments = 1, MaxPlatoonHdwy = 3.6f };
            hcm.CycleLength[1] = 60f;
            hcm.NbrAccessPoints[1] = 2;
            hcm.AcPtArrivalFlowRateT = new float[2, 3, 3, 60];
            hcm.AcPtLanesH = new float[2, 3, 13];
            hcm.AcPtPortionTimeBlockedH = new float[2, 3, 13];
            hcm.AcPtLanesH[1, 2, 2] = 1f;
            for (int t = 0; t < 15; t++)
                hcm.AcPtArrivalFlowRateT[1, 1, 2, t] = 1f;

            hcm.ComputeBlockTime();

            // 15 of the 60 time entries carry flow, so the second access point is blocked 15 / 60
            // = 0.25 of the time, while the first stays at 0.
            Assert.Equal(0.25f, hcm.AcPtPortionTimeBlockedH[1, 2, 4], 4);
            Assert.Equal(0f, hcm.AcPtPortionTimeBlockedH[1, 1, 4], 4);
        }

        [Fact]
        public void InvalidInput_IsReportedAsSixthEditionError()
        {
            HCMParameters p = HCM7thSignalizedTests.TwoPhaseIntersection(600f, 900f);
            // A zero analysis period comes back as a single message with the library prefix.
            p.AnalysisTime = 0f;
            Assert.Equal("Error in HCM6th Library (HCM6thLib.dll): Analysis period duration must be greater than 0.",
                new HCM6thInterface().HCM6thEdition_Signalized(JsonConvert.SerializeObject(p)));
        }
    }
}
