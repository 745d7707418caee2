/*
 * Feeds hand-built vehicle ticks into TIntvlStatInfo and checks the counters and sums it builds
 * from them. It then averages two runs with AddRun and divide. Run(n) sends one vehicle through in
 * order: an entering tick at half its maximum speed covering 10 of distance, then n ticks at zero
 * speed where only the first flags a stop, then an exiting tick like the first that also leaves
 * the network. The second test adds one record's penalties into an empty total.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using StatsUnit;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // A lane's interval statistics (TIntvlStatInfo): the vehicles' ticks counted into entries, exits, distance, time,
    // delays and stops, and several runs averaged (multiple-run reports).
    [Collection("SynchroDesktopSession")]
    public class IntervalStatisticsTests
    {
        private static TIntvlStatInfo Run(int stoppedTicks)
        {
            VehicleTypesTests.OpenProject(false);
            // below this speed a vehicle is stopped (CoreProject.SetupProjectConstants' value in feet)
            SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed = 300;
            double maxSpeed = 1600;
            var si = new TIntvlStatInfo();
            si.IncrementIntvlVehicleNumber(true);

            // Half the maximum speed counts as half a tick of speed delay. Run(1) therefore gives
            // 0.5 + 1 + 0.5 = 2.0 and Run(2) gives 0.5 + 2 + 0.5 = 3.0.
            var tick = new TVehStatInfo { tickJustEntered = true, tickVehCurSpeed = maxSpeed / 2, tickVehMaxSpeed = maxSpeed, tickMovedDistance = 10 };
            si.AddVehStatInfo(ref tick);
            for (int i = 0; i < stoppedTicks; i++)
            {
                // Current speed stays at its default of zero. tickAddStop is set only on the first
                // of these ticks, which keeps the stop count at 1 however long the vehicle waits.
                tick = new TVehStatInfo { tickAddStop = i == 0, tickVehMaxSpeed = maxSpeed };
                si.AddVehStatInfo(ref tick);
            }
            tick = new TVehStatInfo { tickExitLink = true, tickExitNet = true, tickVehCurSpeed = maxSpeed / 2, tickVehMaxSpeed = maxSpeed, tickMovedDistance = 10 };
            si.AddVehStatInfo(ref tick);
            return si;
        }

        [Fact]
        public void VehicleTicksAreCountedAndRunsAveraged()
        {
            TIntvlStatInfo first = Run(1);
            Assert.Equal(0, first.mWaitingToEnterVehsNumber);
            Assert.Equal(1, first.mEnteredNetVehNumber);
            Assert.Equal(1, first.mExitedVehsNumber);
            Assert.Equal(0, first.mCurVehsNumber);
            Assert.Equal(20, first.mIntvlDist);
            // One entering, one stopped and one exiting tick make 3 ticks of time.
            Assert.Equal(3, first.mIntvlTime);
            Assert.Equal(2.0, first.mIntvlMaxSpeedDelay, 6);
            Assert.Equal(1, first.mIntvlStopDelay);
            Assert.Equal(1, first.stops);

            var total = new TIntvlStatInfo();
            total.AddRun(first);
            total.AddRun(Run(2));
            // Dividing the summed runs by 2 gives (3 + 4) / 2 = 3.5 of time, (2 + 3) / 2 = 2.5 of
            // speed delay and (1 + 2) / 2 = 1.5 of stop delay. Stops and network exits are 1 in
            // each run, so they stay 1.
            total.divide(2);
            Assert.Equal(3.5, total.mIntvlTime);
            Assert.Equal(2.5, total.mIntvlMaxSpeedDelay, 6);
            Assert.Equal(1.5, total.mIntvlStopDelay);
            Assert.Equal(1, total.stops);
            Assert.Equal(1, total.mExitedNetVehNumber);
        }

        // A lane's statistics added into a total (AddIntvlStatInfoVal) count its storage and upstream penalties once.
        [Fact]
        public void AddedStatisticsCountThePenaltiesOnce()
        {
            var lane = new TIntvlStatInfo { storePenalty = 2, upPenalty = 3 };
            var total = new TIntvlStatInfo();
            total.AddIntvlStatInfoVal(lane, true);
            Assert.Equal(2, total.storePenalty);
            Assert.Equal(3, total.upPenalty);
        }
    }
}
