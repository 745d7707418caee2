/*
 * Checks TFlowPattern's rate, timing, volume and pulse queries on a hand-built pattern timed in
 * tenths of a second, before and after DoubleCyc.
 */
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;
using Xunit;

namespace SynchroStudioTests.TimeSpace
{
    // The flow pattern that TPathList walks: a 60 s cycle whose green discharges 1800 veh/h from 20 s to 50 s.
    public class FlowPatternTests
    {
        [Fact]
        public void GreenPulseOfOneCycleAndItsDouble()
        {
            var pattern = new TFlowPattern(null);
            pattern.ClearFlowPattern(600);
            pattern.mFlowIntervals[1] = new TFlowInterval { mIntervalStartTime = 200, mIntervalVehFlowRate = 1800 };
            pattern.mFlowIntervals[2] = new TFlowInterval { mIntervalStartTime = 500, mIntervalVehFlowRate = 0 };
            pattern.mFlowIntervalsNumber = 3;

            // 250 falls in the 200 to 500 green. From 650, which is 50 into the next cycle, the
            // next higher start is 200 + 600 = 800. 1800 veh/h for 30 s is 15 vehicles, or 900
            // veh/h over 60 s.
            Assert.Equal(1800, pattern.GetFlowRateAtTime(250));
            Assert.Equal(800, pattern.NextIntervalHigherStartTime(650));
            Assert.Equal(15, pattern.FindFlowPatternTotalVolume());
            Assert.Equal(900, pattern.FindAverageFlowRate());
            Assert.Equal((200, 500, -1), (pattern.FindBeginPulse(), pattern.FindEndPulse(), pattern.Find2ndEndPulse()));

            // Doubling makes a 1200 cycle whose second green ends at 500 + 600 = 1100 and covers
            // time 900.
            pattern.DoubleCyc();
            Assert.Equal((1200, 1100, 1800), (pattern.mFlowCycle, pattern.Find2ndEndPulse(), pattern.GetFlowRateAtTime(900)));
        }
    }
}
