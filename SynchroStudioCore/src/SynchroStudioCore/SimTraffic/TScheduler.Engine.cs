using System;
using NetManagerUnit;
using StatsUnit;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.DataModels
{
    // The simulated network the scheduler steps: SynchroStudio's graphical nodes, links and vehicles, which MakeNetwork builds
    // and attaches (TScheduler.mSimNetwork). The scheduler's clock (DoWork) drives it: each seeding or recording tick
    // simulates it, each interval begins on it, playing shows the recorded slice of the network time.
    public interface ISchedulerNetwork
    {
        // the interval's volumes and plans apply; bClear: its statistics start empty (the first recorded interval)
        void BeginInterval(int interval, bool bClear);

        // one tick (0.1 s) of the network: traffic enters, the vehicles move, the controllers run; while recording the
        // slice of the tick is written to the history
        void SimulateTick(int interval);

        // playing: the network as the history recorded it at network time t
        void ShowTime(int t);

        // a new seeding starts on an empty network
        void ClearVehicles();

        // the recording reached the end of the last interval: the history is complete
        void EndRecording();
    }

    // The engine part of the scheduler (used by the status window's count info, TParamWnd's
    // BeginSchedulerSimulationInterval, the window's SeedNetwork, the map canvas's m_interplt, the vehicles' and links'
    // random numbers): what needs no SynchroStudio type. MakeNetwork, UpdateNetwork, MouseDown and the vehicle array are SynchroStudio's
    // (SynchroStudio/SimTraffic/SchedulerEngine.cs).
    public partial class TScheduler
    {
        // the network the clock steps (null until MakeNetwork)
        public ISchedulerNetwork mSimNetwork;

        // the painting's position between two ticks (0..100: per cent of the tick drawn), set by the map canvas
        public int m_interplt;

        // the status window's counts: vehicles in the network, entered and exited (in all and in the current minute),
        // waiting to enter, stopped
        private TCountInfo mCountInfo;

        // the run's random numbers: each interval starts them again with its seed (TInterval.randomSeed), so that a
        // run with the same seeds is repeated
        private Random mRandom = new Random(0);

        /// <summary>
        /// Every count, including the current minute's, starts again from zero.
        /// </summary>
        public void ClearCountInfo()
        {
            mCountInfo = new TCountInfo();
        }

        public void GetCountInfo(ref TCountInfo ci)
        {
            // curTime is filled in on each read, so the status window sees the clock at the moment
            // it asks, not when a count last changed.
            ci = mCountInfo;
            ci.curTime = mNetworkTime;
        }

        // the status window shows a minute's entries and exits, then starts the next minute
        public void NewMinCountInfo()
        {
            mCountInfo.enteredMin = 0;
            mCountInfo.exitedMin = 0;
        }

        // the network counts its vehicles each tick: entered, exited, and those in the network, waiting and stopped
        public void CountVehicleEntered()
        {
            // Each entry counts in the run total and in the current minute; NewMinCountInfo clears
            // only the minute's.
            mCountInfo.entered++;
            mCountInfo.enteredMin++;
        }

        public void CountVehicleExited()
        {
            mCountInfo.exited++;
            mCountInfo.exitedMin++;
        }

        public void CountVehicles(int active, int waiting, int stopped)
        {
            // These are overwritten, not added: the network reports its current totals each tick.
            mCountInfo.active = active;
            mCountInfo.mCountInfoWaiting = waiting;
            mCountInfo.stopped = stopped;
        }

        // The current interval begins (again) on the network: its volumes and plan (TParamWnd after the intervals are
        // edited), bClear its statistics start empty, bNewSeed the random numbers start again with its seed.
        public void BeginSchedulerSimulationInterval(bool bClear, bool bNewSeed)
        {
            // The same seed gives the same sequence of random3600 and random36000 draws, so a
            // rerun from the interval's start repeats. Without bNewSeed the sequence goes on from
            // where it stood.
            if (bNewSeed)
                mRandom = new Random(mScheduledIntervals[mCurSimulationInterval].randomSeed);
            // Before MakeNetwork there is no network, and only the seed is reset.
            mSimNetwork?.BeginInterval(mCurSimulationInterval, bClear);
        }

        // the clock enters interval i: at its start the random numbers start again with its seed, and the first recorded
        // interval starts the statistics (unless a seeding stops there)
        private void StartInterval(int i)
        {
            EnterInterval(i);
            // Entering an interval part way through keeps the running random sequence; only its
            // exact start time reseeds.
            bool atStart = mNetworkTime == mScheduledIntervals[i].mIntervalStartTime;
            // Index nSeedIntvls() is the first recorded interval. For example, with 2 seeding
            // intervals, interval 2 entered at its start time clears the statistics, unless a
            // seeding is still running.
            bool recordStart = atStart && i == nSeedIntvls() && !mSchedState.Contains(sSchedStateEnum.SHED_STATE_SEEDING);
            BeginSchedulerSimulationInterval(recordStart, atStart);
        }

        // Seeds the network (a file opened without a history, or one that no longer fits): the seeding intervals are
        // simulated on an empty network, then the scheduler stops at the start of the history, ready to record.
        public void SeedNetwork()
        {
            // The scheduler stops first, and -1 marks that nothing is recorded.
            StopScheduler();
            mRecordedEndTime = -1;
            mNetworkTime = mScheduledIntervals[0].mIntervalStartTime;
            // The vehicles are cleared before StartInterval, so interval 0 begins on an empty
            // network.
            mSimNetwork?.ClearVehicles();
            // The network time equals interval 0's start, so it reseeds. SEEDING is not yet added
            // to the state, so with no seeding intervals interval 0 also clears the statistics.
            StartInterval(0);
            mSchedMode = eSchedMode.seed;
            bRecording = false;
            mSchedState = mSchedState + sSchedStateEnum.SHED_STATE_SEEDING;
            // With no seeding intervals the seeding ends at once.
            if (nSeedIntvls() == 0)
                EndSeeding();
        }

        // the end of a seeding that records nothing: recording goes on from here
        private bool EndSeedOnly()
        {
            // Returns false, and changes nothing, when no seeding is running.
            if (!mSchedState.Contains(sSchedStateEnum.SHED_STATE_SEEDING))
                return false;
            // The history counts as recorded up to the time where the seeding stopped.
            mRecordedEndTime = mNetworkTime;
            StopScheduler();
            return true;
        }

        // a history opened from file: recorded up to endTime; the network stands at the history's start
        public void SetRecordedHistory(int endTime)
        {
            mRecordedEndTime = endTime;
            mNetworkTime = GetStartHistTime();
            // The interval is found from the time, since the history may start after interval 0.
            EnterInterval(IntervalAt(mNetworkTime));
        }

        private void ShowNetworkTime()
        {
            mSimNetwork?.ShowTime(mNetworkTime);
        }

        // uniform random numbers of the run: 0..3599 (a turn diced per 3600), 0..35999 (per tick: an hourly volume
        // of vehicles or pedestrians enters with probability volume / 36000)
        public int random3600()
        {
            return mRandom.Next(3600);
        }

        public int random36000()
        {
            // One tick is 0.1 s, so an hour has 36000 ticks. A volume of 720 per hour enters with
            // probability 720 / 36000 = 0.02 per tick, which is about 720 in the hour.
            return mRandom.Next(36000);
        }

        public TInterval GetCurIntvl()
        {
            // mCurSimulationInterval must be a valid index into mScheduledIntervals.
            return mScheduledIntervals[mCurSimulationInterval];
        }
    }

}

namespace SynchroStudio.Graphics
{
    using SynchroStudio.SimTraffic.DataModels;

    // The run state as the graphical network reads it through NetManagerHelper.gNetManager (the scheduler while
    // SimTraffic runs; another network manager, as Synchro's map's, runs nothing: time 0, not recording, no interval).
    public static class SchedulerRunState
    {
        /// <summary>
        /// Each member falls back when the manager is not a TScheduler, so callers need no type
        /// test.
        /// </summary>
        extension(TNetworkManager manager)
        {
            public int NetworkTime()
            {
                return (manager as TScheduler)?.NetworkTime() ?? 0;
            }

            public bool bRecording => (manager as TScheduler)?.bRecording ?? false;

            public int nSeedIntvls()
            {
                return (manager as TScheduler)?.nSeedIntvls() ?? 0;
            }

            public int random3600()
            {
                // Without a scheduler the draws come from Random.Shared and do not repeat with any
                // interval's seed.
                return (manager as TScheduler)?.random3600() ?? Random.Shared.Next(3600);
            }

            public int random36000()
            {
                return (manager as TScheduler)?.random36000() ?? Random.Shared.Next(36000);
            }

            public TInterval GetCurIntvl()
            {
                // Without a scheduler this is TInterval's default.
                return (manager as TScheduler)?.GetCurIntvl() ?? default(TInterval);
            }
        }
    }
}
