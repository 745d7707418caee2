using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.TimeSpace
{
    // The time-space diagram's flow patterns on two signals 1 (west) and 2 (east), cycle 60 s, the east-west
    // phases 2 and 6 green from 0 to 25.5 s at both: the green band of the eastbound link into 2, and the arrivals
    // there (the departures of 1's eastbound through movement over its green).
    public class GreenBandTests
    {
        private const SIM_ActuatedPercentile P50 = SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE;

        [Fact]
        public void BandIsTheGreenLessTheTravelTimeUntilTheOffsetMatchesIt()
        {
            var t = new TwoSignalsNetwork();
            CoreNode n2 = t.Net.NetNode(2);
            int d = n2.FindApproachIdFromNode(1);
            // A travel time of 10 s is 100 in tenths.
            n2.GetApproach(d).approachScenario.FTravelTime = GrapHelpUnitUnit.IntToOverridable(10);
            var band = new SynGreenFlowPattern(null);

            band.CalcBandwidth(new TArtList(t.Net), 2, d, P50, false, string.Empty, string.Empty);
            Assert.Equal(600, band.mFlowCycle);
            // The green of 255 (25.5 s) less the travel time of 100 leaves a band of 155.
            Assert.Equal(155, band.FindFlowPatternTotalVolume());
            // The band starts only once the travel time has passed, so at 5 s there is none and at
            // 10 s it has begun.
            Assert.Equal(0, band.GetFlowRateAtTime(50));
            Assert.Equal(SynGreenFlowPattern.BAND_RATE, band.GetFlowRateAtTime(100));

            // signal 2 starts its greens 10 s later: the whole green is a band
            foreach (int p in new[] { 2, 4, 6, 8 })
                t.Phase(2, p).mPhaseOffset = (short)((t.Phase(2, p).mPhaseOffset + 100) % 600);
            // Now the 10 s offset matches the travel time, so the band is the whole green of 255.
            band.CalcBandwidth(new TArtList(t.Net), 2, d, P50, true, string.Empty, string.Empty);
            Assert.Equal(255, band.FindFlowPatternTotalVolume());
        }

        [Fact]
        public void ArrivalsAreTheUpstreamQueueDischargeThenTheArrivals()
        {
            var t = new TwoSignalsNetwork();
            var thru = (SynLaneGroup)t.LG(1, 3, DirectionEnum.LN_THRU);
            // A volume of 720 veh/h against a saturation flow of 1800 veh/h.
            thru.laneGroupScenario.mLGTotalVolume = 720;
            thru.laneGroupScenario.FSatFlowRateProt = GrapHelpUnitUnit.IntToOverridable(1800);
            CoreNode n2 = t.Net.NetNode(2);
            var app = (SynApproach)n2.GetApproach(n2.FindApproachIdFromNode(1));

            var inputs = new TInpFlow(t.Net);
            bool finiteq = false;
            // FindInputs sets finiteq, so its starting value does not matter.
            inputs.FindInputs(t.Net, 0, app, DirectionEnum.LN_THRU, true, ref finiteq);
            bool upActuated = true;
            Assert.True(finiteq);
            Assert.Same(t.Net.NetNode(1), inputs.FindMax(t.Net, ref upActuated));
            // FindMax resets upActuated for node 1, so the true passed in does not survive.
            Assert.False(upActuated);

            var arr = new TFlowPattern(null);
            // The 34.5 s red queues 720 × 34.5 / 3600 = 6.9 veh. These clear at 1800 - 720 = 1080
            // veh/h net, which takes 6.9 / 1080 × 3600 = 23 s.
            inputs.GetArrivalFlow(720, P50, 600, arr, false, true, SynchroStudioCore.Synchro.Constants.SynConstants.SIM_MAX_ITER);
            // the 34.5 s red's queue leaves at 1800 veh/h for 23 s, then 720 veh/h to the end of the green
            Assert.Equal(1800, arr.GetFlowRateAtTime(0));
            Assert.Equal(720, arr.GetFlowRateAtTime(240));
            Assert.Equal(0, arr.GetFlowRateAtTime(300));
            // 1800 × 23 + 720 × 2.5 = 43200, and over the 60 s cycle that is 720 veh/h again.
            Assert.Equal(720, arr.FindAverageFlowRate());
        }
    }
}
