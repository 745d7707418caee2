/*
 * Drives TScheduler through its intervals and modes by calling DoWork step by step. One test edits
 * the intervals of the opened project, saves them and reloads them in a second scheduler. The rest
 * build ShortSchedule, a 30-unit seeding interval and a 50-unit recorded one with no history yet.
 * They cover seeding, recording, play and reverse play, seeking, resuming, multiple runs and the
 * trajectory file. Run calls DoWork while WorkToDo holds, capped at 5 s of wall time, and returns
 * the step count, which here matches the units simulated. CountingNetwork shows the calls the
 * scheduler makes into its network and the counts that come back.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // The scheduler (SimSchedulerModel.gScheduler): the intervals of TParamWnd's "Intervals and Volumes" page, the
    // record/seed/play modes the window's buttons start, and the check sum that tells a history from an older schedule.
    [Collection("SynchroDesktopSession")]
    public class SchedulerTests
    {
        [Fact]
        public void EditedIntervalsAreSavedForTheScenarioAndScheduleTheHistory()
        {
            VehicleTypesTests.OpenProject(false);
            var scheduler = new TScheduler(SynchroDesktopSession.ProjectModel.CurrentProject);
            // A new schedule has two intervals, the first of them seeding.
            Assert.Equal(2, scheduler.mIntervalsNumber);
            Assert.Equal(1, scheduler.nSeedIntvls());

            // a second seeding interval, then 20 minutes recorded with another seed and volume data
            scheduler.mIntervalsNumber = 3;
            // Turning off the record flag of interval 1 makes it a second seeding interval, so
            // nSeedIntvls reads 2 after reload.
            scheduler.mScheduledIntervals[1].mIsRecordIntvl = false;
            scheduler.mScheduledIntervals[1].mIntvlDuration = 1200;
            scheduler.mScheduledIntervals[2].mIntvlDuration = 12000;
            scheduler.mScheduledIntervals[2].randomSeed = 7;
            scheduler.mScheduledIntervals[2].mIntervalVolAdjusts = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.vaPHF, sVolAdjustsEnum.vaGrowth };
            scheduler.bVolData = true;
            // Start times are recomputed from the new durations before saving. The seed reason is
            // then cleared, so the assertion below sees only what SaveIntervals set.
            scheduler.UpdateStartTimes();
            scheduler.clearSeedReason();
            scheduler.SaveIntervals();
            Assert.True(scheduler.sdReason.Contains(sSeedReasonsEnum.srSeedDirty));

            var loaded = new TScheduler(SynchroDesktopSession.ProjectModel.CurrentProject);
            Assert.Equal(3, loaded.mIntervalsNumber);
            Assert.Equal(2, loaded.nSeedIntvls());
            Assert.True(loaded.bVolData);
            Assert.Equal(7, loaded.mScheduledIntervals[2].randomSeed);
            Assert.True(loaded.mScheduledIntervals[2].mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaGrowth));
            // History starts after both seeding intervals: the first interval's start plus its
            // 1800 plus the new 1200. It ends 12000 later, and that start falls in interval 2.
            Assert.Equal(252000 + 1800 + 1200, loaded.GetStartHistTime());
            Assert.Equal(252000 + 1800 + 1200 + 12000, loaded.ScheduledFinishTime());
            Assert.Equal(2, loaded.IntervalAt(loaded.GetStartHistTime()));
            // The reloaded schedule has the same check sum as the one that was saved.
            Assert.Equal(loaded.CheckSum(), scheduler.CheckSum());

            // the check sum SimNetwork.SetCheckSum adds follows the schedule: a history of the old one no longer matches
            int before = loaded.CheckSum();
            loaded.mScheduledIntervals[2].randomSeed = 8;
            Assert.NotEqual(before, loaded.CheckSum());
        }

        private static TScheduler ShortSchedule()
        {
            // No project is given. The default intervals get short durations, and srNoFile marks
            // that there is no history yet, so the first record must seed.
            var scheduler = new TScheduler(null);
            scheduler.mScheduledIntervals[0].mIntvlDuration = 30;
            scheduler.mScheduledIntervals[1].mIntvlDuration = 50;
            scheduler.UpdateStartTimes();
            scheduler.SeedReason(sSeedReasonsEnum.srNoFile);
            return scheduler;
        }

        private static int Run(TScheduler scheduler)
        {
            int steps = 0;
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The 5 s wall-clock limit ends the loop if WorkToDo never turns false.
            while (scheduler.WorkToDo() && watch.ElapsedMilliseconds < 5000)
            {
                scheduler.DoWork();
                steps++;
            }
            return steps;
        }

        [Fact]
        public void RecordSeedsFirstThenRecordsToTheEndAndPlaysBack()
        {
            TScheduler scheduler = ShortSchedule();
            int start = scheduler.mScheduledIntervals[0].mIntervalStartTime;

            scheduler.StartRecordMode();
            // With srNoFile pending, Record seeds first, and bRecording stays false until seeding
            // ends.
            Assert.Equal(eSchedMode.seed, scheduler.mSchedMode);
            Assert.True(scheduler.IsSeedingOrRecording());
            Assert.False(scheduler.bRecording);
            // Thirty steps cover the 30-unit seeding interval; the scheduler then switches itself
            // to record in interval 1.
            for (int i = 0; i < 30; i++)
                scheduler.DoWork();
            Assert.Equal(eSchedMode.SCHEDULER_RECORD, scheduler.mSchedMode);
            Assert.True(scheduler.bRecording);
            Assert.Equal(1, scheduler.mCurSimulationInterval);
            // Fifty more steps record interval 1, so the history runs to start + 30 + 50.
            Assert.Equal(50, Run(scheduler));
            Assert.False(scheduler.WorkToDo());
            Assert.True(scheduler.DataAvailable());
            Assert.Equal(start + 80, scheduler.GetEndHistTime());

            // play back the last second of the history at 8x (PlayBackPanel's values: 100 = real time), then in reverse
            scheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE, 40);
            // An absolute seek counts from the history start, start + 30, so 40 lands at start +
            // 70.
            Assert.Equal(start + 70, scheduler.NetworkTime());
            scheduler.StartPlayMode(800);
            Assert.False(scheduler.IsSeedingOrRecording());
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Run(scheduler);
            // The last 10 units are one second of network time. At 8x that takes about 125 ms,
            // inside the asserted range, so playback is paced rather than instant.
            Assert.InRange(watch.ElapsedMilliseconds, 100, 1000);
            Assert.Equal(scheduler.GetEndHistTime(), scheduler.NetworkTime());
            // A relative seek moves back 10 from the history end, then reverse play runs back to
            // the history start.
            scheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_RELATIVE, -10);
            scheduler.StartReversePlayMode(800);
            Run(scheduler);
            Assert.Equal(scheduler.GetStartHistTime(), scheduler.NetworkTime());

            // erase: no history, the next record seeds again
            scheduler.CloseHistoryFile(true);
            // Erasing the history puts srNoFile back.
            Assert.False(scheduler.DataAvailable());
            Assert.True(scheduler.sdReason.Contains(sSeedReasonsEnum.srNoFile));
        }

        [Fact]
        public void SeekWhilePlayingGoesOnFromTheNewTime()
        {
            TScheduler scheduler = ShortSchedule();
            scheduler.StartRecordMode();
            Run(scheduler);
            int start = scheduler.GetStartHistTime();

            // playing at real time from the history start, the user moves the time slider near the end
            scheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE, 0);
            // Real time is 100. Seeking to 40 while playing makes the next step go on from the new
            // time.
            scheduler.StartPlayMode(100);
            scheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE, 40);
            scheduler.DoWork();
            Assert.InRange(scheduler.NetworkTime(), start + 40, start + 45);
        }

        [Fact]
        public void RecordingGoesOnFromTheHistoryEndAndSimulateWhilePlayingRecordsPastIt()
        {
            TScheduler scheduler = ShortSchedule();
            scheduler.StartRecordMode();
            // Forty steps: the 30 of seeding and 10 recorded.
            for (int i = 0; i < 40; i++)
                scheduler.DoWork();
            scheduler.StopScheduler();
            int end = scheduler.GetEndHistTime();

            // no seeding reason left: recording resumes at the end of the history
            scheduler.StartRecordMode();
            // Nothing is left to seed, so Record goes straight to recording at the end of the
            // history.
            Assert.Equal(eSchedMode.SCHEDULER_RECORD, scheduler.mSchedMode);
            Assert.Equal(end, scheduler.NetworkTime());
            scheduler.StopScheduler();

            // playing from the history start reaches its end, then simulates and records to the end of the intervals
            scheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_RELATIVE, -5);
            // Play-and-record replays the last five units, then simulates on until the history
            // reaches the scheduled finish.
            scheduler.StartPlayAndRecordMode(800);
            Run(scheduler);
            Assert.Equal(scheduler.ScheduledFinishTime(), scheduler.GetEndHistTime());

            // changed parameters that re-run (TParamWnd's timing data) start over from the first seeding interval
            scheduler.DirtySeedAndRun(true);
            Assert.Equal(eSchedMode.seed, scheduler.mSchedMode);
            Assert.Equal(scheduler.mScheduledIntervals[0].mIntervalStartTime, scheduler.NetworkTime());
        }

        [Fact]
        public void RecordMultipleSeedsAndRecordsEachRun()
        {
            TScheduler scheduler = ShortSchedule();
            // Three runs, indexed from 2 as the collected run indices show. Each run goes through
            // seeding, and the multiple-run flag is off once the work ends.
            scheduler.RecordMultiple(3, 2);
            Assert.True(scheduler.bRecordingMultiple);
            var runs = new System.Collections.Generic.List<int>();
            while (scheduler.WorkToDo())
            {
                // Each run's index is recorded once, the first time it is seen seeding.
                if (scheduler.mSchedMode == eSchedMode.seed && !runs.Contains(scheduler.mCurRunIndex))
                    runs.Add(scheduler.mCurRunIndex);
                scheduler.DoWork();
            }
            Assert.Equal(new[] { 2, 3, 4 }, runs);
            Assert.False(scheduler.bRecordingMultiple);
            Assert.True(scheduler.DataAvailable());
        }

        [Fact]
        public void RecordingWithTheSsamExportWritesTheTrajectoryFile()
        {
            VehicleTypesTests.OpenProject(false);
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "simssam-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            // The trajectory file takes the project file's folder and name with .trj, so the
            // project gets a file name inside the temp folder.
            SynchroDesktopSession.ProjectModel.CurrentProject.FileName = System.IO.Path.Combine(dir, "net.syn");
            try
            {
                TScheduler scheduler = ShortSchedule();
                scheduler.mWriteVehTrajectoryFile = true;
                scheduler.StartRecordMode();
                Run(scheduler);
                scheduler.CloseTrajectoryRecording();

                byte[] trj = System.IO.File.ReadAllBytes(System.IO.Path.Combine(dir, "net.trj"));
                // format record (type 0, 'L', version 1.04), dimensions record (type 1, feet), 50 time steps of 0.1 s
                Assert.Equal(6 + 22 + 50 * 5, trj.Length);
                // The format record is 6 bytes (type, 'L', four-byte float version) and the
                // dimensions record is 22. Each time step is 5 bytes (type 2 and a four-byte float
                // time), and the last time is 50 × 0.1 = 5.0.
                Assert.Equal(new byte[] { 0, (byte)'L' }, trj[0..2]);
                Assert.Equal(1.04f, System.BitConverter.ToSingle(trj, 2));
                Assert.Equal(new byte[] { 1, 0 }, trj[6..8]);
                Assert.Equal(2, trj[trj.Length - 5]);
                Assert.Equal(5.0f, System.BitConverter.ToSingle(trj, trj.Length - 4), 3);
            }
            finally
            {
                // The folder is deleted recursively in finally, so the trajectory file goes even
                // when an assertion fails.
                System.IO.Directory.Delete(dir, true);
            }
        }

        // the simulated network as the clock sees it: each tick one vehicle enters, every second tick one leaves
        private sealed class CountingNetwork : ISchedulerNetwork
        {
            public readonly TScheduler Scheduler;
            public int Ticks, Cleared;
            /// <summary>
            /// Each BeginInterval call is kept, in order, as its interval and clear flag.
            /// </summary>
            public readonly System.Collections.Generic.List<(int, bool)> Begun = new System.Collections.Generic.List<(int, bool)>();

            public CountingNetwork(TScheduler scheduler) { Scheduler = scheduler; }
            public void BeginInterval(int interval, bool bClear) => Begun.Add((interval, bClear));
            public void ClearVehicles() => Cleared++;
            public void EndRecording() { }
            public void ShowTime(int t) { }

            public void SimulateTick(int interval)
            {
                Ticks++;
                Scheduler.CountVehicleEntered();
                if (Ticks % 2 == 0)
                    Scheduler.CountVehicleExited();
                // Active vehicles are those entered minus those exited: after 30 ticks, 30 − 15 =
                // 15.
                Scheduler.CountVehicles(Ticks - Ticks / 2, 0, 0);
            }
        }

        [Fact]
        public void SeedingStepsTheNetworkOnTheClockAndTheStatusWindowCountsEachMinute()
        {
            TScheduler scheduler = ShortSchedule();
            var net = new CountingNetwork(scheduler);
            // The counting network is set as the scheduler's network before the counts are cleared
            // and seeding starts.
            scheduler.mSimNetwork = net;
            scheduler.ClearCountInfo();

            // a file opened without history is seeded: the seeding interval is simulated, then the scheduler waits
            scheduler.SeedNetwork();
            // Seeding clears the vehicles once, begins interval 0 and simulates 30 ticks. It then
            // begins interval 1 without clearing and waits at the history start with no data.
            Assert.Equal(30, Run(scheduler));
            Assert.Equal(30, net.Ticks);
            Assert.Equal(1, net.Cleared);
            Assert.Equal(new[] { (0, false), (1, false) }, net.Begun);
            Assert.Equal(scheduler.GetStartHistTime(), scheduler.NetworkTime());
            Assert.False(scheduler.DataAvailable());

            var ci = new NetManagerUnit.TCountInfo();
            scheduler.GetCountInfo(ref ci);
            Assert.Equal((30, 15, 15, 30, 15), (ci.entered, ci.exited, ci.active, ci.enteredMin, ci.exitedMin));
            Assert.Equal(scheduler.NetworkTime(), ci.curTime);
            // NewMinCountInfo zeroes the per-minute counts and keeps the running totals.
            scheduler.NewMinCountInfo();
            scheduler.GetCountInfo(ref ci);
            Assert.Equal((30, 0, 0), (ci.entered, ci.enteredMin, ci.exitedMin));

            // Record goes on from the seeded network: no second seeding, the recorded interval is simulated
            scheduler.StartRecordMode();
            Assert.Equal(eSchedMode.SCHEDULER_RECORD, scheduler.mSchedMode);
            // Record simulates 50 more ticks without another clear, and begins interval 1 again
            // with the clear flag set.
            Assert.Equal(50, Run(scheduler));
            Assert.Equal((80, 1), (net.Ticks, net.Cleared));
            Assert.Equal((1, true), net.Begun[2]);
            Assert.True(scheduler.DataAvailable());
        }
    }
}
