using SynchroStudio.SimTraffic.DataModels;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // The scheduler's intervals (TParamWnd's "Intervals and Volumes" page): seeding and recorded intervals of the
    // scenario, the recorded history's time span, and the check sum that tells a history from an older schedule.
    [Collection("SynchroDesktopSession")]
    public class SchedulerIntervalsTests
    {
        [Fact]
        public void EditedIntervalsAreSavedForTheScenarioAndScheduleTheHistory()
        {
            VehicleTypesTests.OpenProject(false);
            var scheduler = new TScheduler();
            scheduler.LoadIntervals(false);
            Assert.Equal(2, scheduler.mIntervalsNumber);
            Assert.Equal(1, scheduler.nSeedIntvls());

            // a second seeding interval, then 20 minutes recorded with another seed and volume data
            scheduler.mIntervalsNumber = 3;
            scheduler.mScheduledIntervals[1].mIsRecordIntvl = false;
            scheduler.mScheduledIntervals[1].mIntvlDuration = 1200;
            scheduler.mScheduledIntervals[2].mIntvlDuration = 12000;
            scheduler.mScheduledIntervals[2].randomSeed = 7;
            scheduler.mScheduledIntervals[2].mIntervalVolAdjusts = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.vaPHF, sVolAdjustsEnum.vaGrowth };
            scheduler.bVolData = true;
            scheduler.UpdateStartTimes();
            scheduler.clearSeedReason();
            scheduler.SaveIntervals();
            Assert.True(scheduler.sdReason.Contains(sSeedReasonsEnum.srSeedDirty));

            var loaded = new TScheduler();
            loaded.LoadIntervals(false);
            Assert.Equal(3, loaded.mIntervalsNumber);
            Assert.Equal(2, loaded.nSeedIntvls());
            Assert.True(loaded.bVolData);
            Assert.Equal(7, loaded.mScheduledIntervals[2].randomSeed);
            Assert.True(loaded.mScheduledIntervals[2].mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaGrowth));
            Assert.Equal(252000 + 1800 + 1200, loaded.GetStartHistTime());
            Assert.Equal(252000 + 1800 + 1200 + 12000, loaded.ScheduledFinishTime());
            Assert.Equal(2, loaded.IntervalAt(loaded.GetStartHistTime()));
            Assert.Equal(loaded.CheckSum(), scheduler.CheckSum());

            // the check sum SimNetwork.SetCheckSum adds follows the schedule: a history of the old one no longer matches
            int before = loaded.CheckSum();
            loaded.mScheduledIntervals[2].randomSeed = 8;
            Assert.NotEqual(before, loaded.CheckSum());
        }
    }
}
