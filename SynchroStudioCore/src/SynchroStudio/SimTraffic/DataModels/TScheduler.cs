using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.IO;
using System.Threading;
using SynchroStudioCore.Synchro.Structs;
using StatsUnit;

namespace SynchroStudio.SimTraffic.DataModels
{
    // SimTraffic's scheduler, SimSchedulerModel.gScheduler, used by THistoryManager (multiple runs, seeding reasons,
    // controller interface). It stands in SynchroStudioCore because its members need no WPF; the history manager it holds
    // (mHistoryManager) is SynchroStudio's. It is SimTraffic's network manager (the window's NetManager answers the scheduler;
    // the map canvas reads its vehicle colours and layers), so it derives from TNetworkManager.
    public partial class TScheduler : TNetworkManager, ICheckSummable
    {
        // the simulation's intervals (TParamWnd's "Intervals and Volumes" page): the first ones seed the network, the
        // others are recorded; each starts where the one before it ends. Times in 0.1 s.
        public TInterval[] mScheduledIntervals = new TInterval[StatsInterval.MAX_INTERVAL_ID + 1];
        /// <summary>
        /// 1..MAX_INTERVAL_ID after LoadIntervals; the array has one entry more.
        /// </summary>
        public int mIntervalsNumber;
        public int mCurSimulationInterval;

        // volume and timing data (UTDF) the intervals take their volumes and plans from
        public bool bVolData;
        public bool bTimeData;
        public string dataFile = string.Empty;
        public TVolumeStyle volStyle;
        public double dataDate;
        public string dataTimeFile = string.Empty;
        public string defPlanID = string.Empty;

        // the scenario's settings: "Intervals7_" holds the number of intervals and the data options, "Intervals7_N"
        // the interval N (0-based), both suffixed with the scenario as ScenarioManagerModel copies them
        private const string INTERVALS_SECTION = "Intervals7_";

        // what the scheduler is doing: idle, seeding the network, recording, playing the history (forward, reverse,
        // or playing and recording past the end of the history)
        public eSchedMode mSchedMode = eSchedMode.SCHEDULER_IDLE;
        public SetOf<sSchedStateEnum> mSchedState = new SetOf<sSchedStateEnum>();
        public bool bRecording;
        // play speed: network ticks (0.1 s) played in ten seconds, 100 = real time (PlayBackPanel's speeds 12 = 1/8x ..
        // 200 = 2x, forward and reverse)
        public int mTicksPerPlayDecaSecond = INITIAL_PLAY_TICKS;
        private const int INITIAL_PLAY_TICKS = 100;
        /// <summary>
        /// Fastest first; GetSpd's indexes depend on this order.
        /// </summary>
        private static readonly int[] PLAY_SPEEDS = { 200, 100, 50, 25, 12 };
        // the play clock: playing shows the network time that the elapsed real time reaches at the play speed
        private readonly System.Diagnostics.Stopwatch mPlayClock = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// The network time at the clock's last restart; playing shows it plus or minus the ticks
        /// played since.
        /// </summary>
        private int mPlayStartTime;
        // SSAM trajectory export (miSSAMExport): while recording, the network goes to "<network file>.trj" in SSAM's
        // binary trajectory format: a format and a dimensions record (network extents, feet or meters), then per tick a
        // time-step record (seconds from the history start) followed by the vehicle records of that tick.
        public bool mWriteVehTrajectoryFile;
        public string mTrajectoryFileName = string.Empty;
        /// <summary>
        /// Null while no file is open; OpenTrajectoryRecording opens at most one at a time.
        /// </summary>
        private FileStream mTrajectoryFile;
        public bool mToRecord3d;
        public bool mFileIsReady;

        // the worker threads (TSimulateThread, TUpdateGapTimesThread) wait for a start event and answer with a done event
        public readonly AutoResetEvent mStartSimulateEvent = new AutoResetEvent(false);
        public readonly AutoResetEvent mDoneSimulateEvent = new AutoResetEvent(false);
        public readonly AutoResetEvent mStartCycleEvent = new AutoResetEvent(false);
        public readonly AutoResetEvent mDoneCycleEvent = new AutoResetEvent(false);

        // the network's time in 0.1 s (from midnight) and the end of what is recorded so far
        private int mNetworkTime;
        /// <summary>
        /// -1: nothing recorded.
        /// </summary>
        private int mRecordedEndTime = -1;

        // the project the window opened (TST7FrameWnd.FormCreate); none: the session's current project
        private readonly CoreProject mProject;

        public TScheduler(CoreProject project) : base(project)
        {
            mProject = project;
            // A scheduler without a project starts from the default intervals, even when the
            // session has a project.
            LoadIntervals(project == null);
        }

        private CoreProject Project()
        {
            return mProject ?? SynchroDesktopSession.ProjectModel.CurrentProject;
        }

        public CoreNetwork GetNet()
        {
            return Project()?.ActiveNetwork;
        }

        // the window has no history file (a new or just opened network): nothing recorded, seed before recording
        public void SetForNoFile()
        {
            StopScheduler();
            mRecordedEndTime = -1;
            mFileIsReady = false;
            // Back at the first interval's start, with interval 0's volumes and plan.
            mNetworkTime = mScheduledIntervals[0].mIntervalStartTime;
            EnterInterval(0);
            SeedReason(sSeedReasonsEnum.srNoFile);
        }

        // recording several runs (RecordMultiple): each run writes its own history file, numbered by mCurRunIndex
        public bool bRecordingMultiple;
        public int mCurRunIndex;
        private int mLastRunIndex;

        // why the network has to be seeded again before it is recorded
        public SetOf<sSeedReasonsEnum> sdReason = new SetOf<sSeedReasonsEnum>();

        // the controller interface's configuration (TCIOptions, SimCIActuateConfigHelper): records of nodes 1..256
        public TCICOnfig mSchedulerCIConfig = new TCICOnfig { mCIConfigRecords = new TCIConfigRecord[257] };

        public void SeedReason(SetOf<sSeedReasonsEnum> reasons)
        {
            // A union: reasons add up until clearSeedReason.
            sdReason = sdReason + reasons;
        }

        public bool IsCIActive()
        {
            return mSchedulerCIConfig.mIsCIActive;
        }
    
        // Reads the intervals of the active scenario; bDefaults (or no network) gives the two default intervals:
        // 3 minutes of seeding, then 10 minutes recorded.
        public void LoadIntervals(bool bDefaults)
        {
            CoreProject project = Project();
            bool bLoad = !bDefaults && project != null && project.ActiveNetwork != null;
            // Opened only when settings are read; the finally disposes it on every path.
            ISimSettings ini = bLoad ? project.CreateNetIniFileObject() : null;
            try
            {
                string sect = bLoad ? project.GetSimINISectionName(INTERVALS_SECTION, ini, true, false) : string.Empty;
                mIntervalsNumber = bLoad ? ini.ReadInteger(sect, "Number", 2) : 2;
                // Kept within 1..MAX_INTERVAL_ID, whatever the settings hold.
                if (mIntervalsNumber < 1)
                    mIntervalsNumber = 1;
                if (mIntervalsNumber > StatsInterval.MAX_INTERVAL_ID)
                    mIntervalsNumber = StatsInterval.MAX_INTERVAL_ID;

                // Everything is cleared, then the defaults for intervals 0 and 1 are set before
                // reading, so missing keys fall back to them; 180 * 10 ticks is 3 minutes.
                for (int i = 0; i <= StatsInterval.MAX_INTERVAL_ID; i++)
                    StatsInterval.ClearIntvl(ref mScheduledIntervals[i]);
                mScheduledIntervals[0].mIsRecordIntvl = false;
                mScheduledIntervals[0].mIntvlDuration = 180 * 10;
                mScheduledIntervals[1].mIntvlDuration = 600 * 10;

                bVolData = bLoad && ini.ReadBool(sect, "VolData", false);
                bTimeData = bLoad && ini.ReadBool(sect, "TimeData", false);
                dataFile = bLoad ? ini.ReadString(sect, "VolFile", string.Empty) : string.Empty;
                volStyle = bLoad ? (TVolumeStyle)ini.ReadInteger(sect, "VolStyle", 0) : TVolumeStyle.vsCSV;
                dataDate = bLoad ? ini.ReadFloat(sect, "VolDate", 0) : 0;
                dataTimeFile = bLoad ? ini.ReadString(sect, "TimingFile", string.Empty) : string.Empty;
                defPlanID = bLoad ? ini.ReadString(sect, "PlanID", string.Empty) : string.Empty;

                for (int i = 0; bLoad && i < mIntervalsNumber; i++)
                {
                    // The scenario's section when it has one, else the base section.
                    string iSect = project.GetSimINISectionName(INTERVALS_SECTION + GrapHelpUnitUnit.dStr(i), ini, true, false);
                    if (!ini.SectionExists(iSect))
                        iSect = INTERVALS_SECTION + GrapHelpUnitUnit.dStr(i);
                    ref TInterval intvl = ref mScheduledIntervals[i];
                    intvl.mIntvlComment = ini.ReadString(iSect, "Comment", intvl.mIntvlComment);
                    intvl.mIntvlDuration = ini.ReadInteger(iSect, "Duration", intvl.mIntvlDuration);
                    intvl.mIsRecordIntvl = ini.ReadBool(iSect, "Record", intvl.mIsRecordIntvl);
                    intvl.mIntervalPercentile = ini.ReadInteger(iSect, "Percentile", intvl.mIntervalPercentile);
                    intvl.PlanID = ini.ReadString(iSect, "PlanID", intvl.PlanID);
                    intvl.dataTime = ini.ReadInteger(iSect, "DataTime", intvl.dataTime);
                    intvl.mIntervalVolAdjusts = SetOf<sVolAdjustsEnum>.FromInt32(ini.ReadInteger(iSect, "VolAdjusts", intvl.mIntervalVolAdjusts.ToInt32()));
                    intvl.mIntervalStartCondition = (eStartCond)ini.ReadInteger(iSect, "StartCond", (int)intvl.mIntervalStartCondition);
                    intvl.randomSeed = ini.ReadInteger(iSect, "Seed", intvl.randomSeed);
                    // Only interval 0's start is read; UpdateStartTimes derives the others.
                    if (i == 0)
                        intvl.mIntervalStartTime = ini.ReadInteger(iSect, "Start", intvl.mIntervalStartTime);
                }
            }
            finally
            {
                ini?.Dispose();
            }
            UpdateStartTimes();
        }

        // Writes the intervals and the data options to the active scenario's sections.
        public void SaveIntervals()
        {
            CoreProject project = Project();
            using (ISimSettings ini = project.CreateNetIniFileObject())
            {
                string sect = project.GetSimINISectionName(INTERVALS_SECTION, ini, false, false);
                ini.WriteInteger(sect, "Number", mIntervalsNumber);
                ini.WriteBool(sect, "VolData", bVolData);
                ini.WriteBool(sect, "TimeData", bTimeData);
                ini.WriteString(sect, "VolFile", dataFile ?? string.Empty);
                ini.WriteInteger(sect, "VolStyle", (int)volStyle);
                ini.WriteString(sect, "VolDate", dataDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                ini.WriteString(sect, "TimingFile", dataTimeFile ?? string.Empty);
                ini.WriteString(sect, "PlanID", defPlanID ?? string.Empty);
                for (int i = 0; i < mIntervalsNumber; i++)
                {
                    string iSect = project.GetSimINISectionName(INTERVALS_SECTION + GrapHelpUnitUnit.dStr(i), ini, false, false);
                    TInterval intvl = mScheduledIntervals[i];
                    ini.WriteString(iSect, "Comment", intvl.mIntvlComment ?? string.Empty);
                    // Every start is written, though only interval 0's is read back.
                    ini.WriteInteger(iSect, "Start", intvl.mIntervalStartTime);
                    ini.WriteInteger(iSect, "Duration", intvl.mIntvlDuration);
                    ini.WriteBool(iSect, "Record", intvl.mIsRecordIntvl);
                    ini.WriteInteger(iSect, "Percentile", intvl.mIntervalPercentile);
                    ini.WriteString(iSect, "PlanID", intvl.PlanID ?? string.Empty);
                    ini.WriteInteger(iSect, "DataTime", intvl.dataTime);
                    ini.WriteInteger(iSect, "VolAdjusts", intvl.mIntervalVolAdjusts.ToInt32());
                    ini.WriteInteger(iSect, "StartCond", (int)intvl.mIntervalStartCondition);
                    ini.WriteInteger(iSect, "Seed", intvl.randomSeed);
                }
            }
            // Saved intervals invalidate the history: DataAvailable is false until the network is
            // seeded again.
            sdReason = sdReason + sSeedReasonsEnum.srSeedDirty;
        }

        // each interval starts where the one before it ends (TParamWnd keeps them so while editing)
        public void UpdateStartTimes()
        {
            // Interval 0 at 0 for 1800 ticks puts interval 1 at 1800; 6000 ticks more end the run
            // at 7800.
            for (int i = 1; i < mIntervalsNumber; i++)
                mScheduledIntervals[i].mIntervalStartTime = mScheduledIntervals[i - 1].mIntervalStartTime + mScheduledIntervals[i - 1].mIntvlDuration;
        }

        // the seeding intervals: those before the first recorded one (the index of the first recorded interval)
        public int nSeedIntvls()
        {
            int i = 0;
            // Stops at the last interval, so with none recorded the last one counts as the first
            // recorded; the result is 0..mIntervalsNumber - 1.
            while (i < mIntervalsNumber - 1 && !mScheduledIntervals[i].mIsRecordIntvl)
                i++;
            return i;
        }

        // the network time the history starts at (the first recorded interval) and the end of the last interval
        public int GetStartHistTime()
        {
            return mScheduledIntervals[nSeedIntvls()].mIntervalStartTime;
        }

        public int ScheduledFinishTime()
        {
            TInterval last = mScheduledIntervals[mIntervalsNumber - 1];
            return last.mIntervalStartTime + last.mIntvlDuration;
        }

        // the interval that holds network time t (0.1 s); the last one past its end
        public int IntervalAt(int t)
        {
            int i = 0;
            // A boundary belongs to the later interval: with the defaults 0..1799 is 0, and 1800
            // and anything past 7800 are 1.
            while (i < mIntervalsNumber - 1 && t >= mScheduledIntervals[i].mIntervalStartTime + mScheduledIntervals[i].mIntvlDuration)
                i++;
            return i;
        }

        public int NetworkTime()
        {
            return mNetworkTime;
        }

        public bool IsSeedingOrRecording()
        {
            return mSchedMode == eSchedMode.seed || mSchedMode == eSchedMode.SCHEDULER_RECORD || mSchedMode == eSchedMode.SCHEDULER_PLAY_REC;
        }

        public bool WorkToDo()
        {
            return mSchedMode != eSchedMode.SCHEDULER_IDLE;
        }

        // true when a recorded history covers the recorded intervals (the map can be played back)
        public bool DataAvailable()
        {
            // Strictly past the history start: an end equal to it means nothing has been recorded.
            return mRecordedEndTime > GetStartHistTime() && sdReason == new SetOf<sSeedReasonsEnum>();
        }

        // the end of the recorded history (the start of the recorded intervals while nothing is recorded)
        public int GetEndHistTime()
        {
            return mRecordedEndTime < 0 ? GetStartHistTime() : mRecordedEndTime;
        }

        // Record: a network that needs seeding (sdReason) is seeded first, through the seeding intervals, then the
        // recorded intervals follow; else recording goes on from the end of the history.
        public void StartRecordMode()
        {
            // Seeding starts over at interval 0 with no vehicles and drops the history; without
            // seeding intervals recording starts at once.
            if (sdReason != new SetOf<sSeedReasonsEnum>() || mRecordedEndTime < 0)
            {
                mRecordedEndTime = -1;
                mNetworkTime = mScheduledIntervals[0].mIntervalStartTime;
                mSimNetwork?.ClearVehicles();
                StartInterval(0);
                mSchedMode = eSchedMode.seed;
                bRecording = false;
                if (nSeedIntvls() == 0)
                    EndSeeding();
            }
            else
            {
                // Otherwise the network goes on from the end of the history, in the interval that
                // holds it.
                mNetworkTime = mRecordedEndTime;
                StartInterval(IntervalAt(mNetworkTime));
                mSchedMode = eSchedMode.SCHEDULER_RECORD;
                bRecording = true;
                OpenTrajectoryRecording();
            }
        }

        // Record numRuns runs numbered from firstRun (TRecordMult): each run is seeded and recorded on its own, into the
        // history file THistoryManager names with mCurRunIndex; the next run starts when one reaches the end
        public void RecordMultiple(int numRuns, int firstRun)
        {
            if (numRuns < 1)
                return;
            StopScheduler();
            bRecordingMultiple = true;
            mCurRunIndex = firstRun;
            // Inclusive: 3 runs from 5 record runs 5, 6 and 7.
            mLastRunIndex = firstRun + numRuns - 1;
            // Every run is seeded, so it does not go on from the run before it.
            SeedReason(sSeedReasonsEnum.srSeedDirty);
            StartRecordMode();
        }

        // the parameters changed (TParamWnd): the network has to be seeded again; bReRun records it again now (timing data)
        public void DirtySeedAndRun(bool bReRun)
        {
            SeedReason(sSeedReasonsEnum.srSeedDirty);
            if (bReRun)
            {
                StopScheduler();
                StartRecordMode();
            }
        }

        // Play the history from the current time; ticks is the play speed (ticks per tenth of a second shown)
        public void StartPlayMode(int ticks)
        {
            // Each start rebases the play clock on the current time, so a change of speed does not
            // jump the time shown.
            mTicksPerPlayDecaSecond = ticks;
            mSchedMode = eSchedMode.SCHEDULER_PLAY;
            bRecording = false;
            mPlayStartTime = mNetworkTime;
            mPlayClock.Restart();
        }

        public void StartReversePlayMode(int ticks)
        {
            mTicksPerPlayDecaSecond = ticks;
            mSchedMode = eSchedMode.SCHEDULER_REV_PLAY;
            bRecording = false;
            mPlayStartTime = mNetworkTime;
            mPlayClock.Restart();
        }

        // Play the history and, at its end, go on simulating and recording ("simulate while playing")
        public void StartPlayAndRecordMode(int ticks)
        {
            mTicksPerPlayDecaSecond = ticks;
            mSchedMode = eSchedMode.SCHEDULER_PLAY_REC;
            bRecording = false;
            mPlayStartTime = mNetworkTime;
            mPlayClock.Restart();
        }

        // stops whatever runs; a multiple-run recording stopped is over
        public void StopScheduler()
        {
            mSchedMode = eSchedMode.SCHEDULER_IDLE;
            bRecording = false;
            bRecordingMultiple = false;
            // Clears bRecordingMultiple as well; DoWork saves the next-run decision before calling
            // this.
            mSchedState = new SetOf<sSchedStateEnum>();
        }

        // the network enters interval i: its volumes, plan and seed apply from here on
        private void EnterInterval(int i)
        {
            mCurSimulationInterval = i;
        }

        // One step of the scheduler: seeding and recording advance the network one tick (0.1 s), playing shows the time
        // the play clock has reached at the play speed. Interval boundaries start the next interval; the end of the seeding intervals
        // starts the recording; recording stops at the end of the last interval, playing at the ends of the history.
        public void DoWork()
        {
            switch (mSchedMode)
            {
                case eSchedMode.seed:
                case eSchedMode.SCHEDULER_RECORD:
                    // The time advances before the tick, and the recorded end is the new time.
                    mNetworkTime++;
                    mSimNetwork?.SimulateTick(mCurSimulationInterval);
                    if (bRecording)
                    {
                        mRecordedEndTime = mNetworkTime;
                        WriteTrajectoryTimeStep();
                    }
                    int i = IntervalAt(mNetworkTime);
                    if (i != mCurSimulationInterval)
                    {
                        StartInterval(i);
                        // Reaching the first recorded interval ends the seeding and starts the
                        // recording.
                        if (mSchedMode == eSchedMode.seed && i >= nSeedIntvls())
                            EndSeeding();
                    }
                    if (mNetworkTime >= ScheduledFinishTime())
                    {
                        if (bRecording)
                            mSimNetwork?.EndRecording();
                        // Taken before StopScheduler clears bRecordingMultiple, which is then set
                        // again for the next run.
                        bool nextRun = bRecordingMultiple && mCurRunIndex < mLastRunIndex;
                        StopScheduler();
                        if (nextRun)
                        {
                            bRecordingMultiple = true;
                            mCurRunIndex++;
                            SeedReason(sSeedReasonsEnum.srSeedDirty);
                            StartRecordMode();
                        }
                    }
                    break;
                case eSchedMode.SCHEDULER_PLAY:
                case eSchedMode.SCHEDULER_PLAY_REC:
                    // Computed from the clock rather than added, so irregular calls do not make
                    // the time drift.
                    mNetworkTime = mPlayStartTime + PlayedTicks();
                    if (mNetworkTime >= GetEndHistTime())
                    {
                        mNetworkTime = GetEndHistTime();
                        // Only play-and-record goes on at the end of the history, and only while
                        // the schedule has time left.
                        if (mSchedMode == eSchedMode.SCHEDULER_PLAY_REC && mNetworkTime < ScheduledFinishTime())
                        {
                            mSchedMode = eSchedMode.SCHEDULER_RECORD;
                            bRecording = true;
                            OpenTrajectoryRecording();
                        }
                        else
                            StopScheduler();
                    }
                    ShowNetworkTime();
                    break;
                case eSchedMode.SCHEDULER_REV_PLAY:
                    mNetworkTime = mPlayStartTime - PlayedTicks();
                    if (mNetworkTime <= GetStartHistTime())
                    {
                        mNetworkTime = GetStartHistTime();
                        StopScheduler();
                    }
                    ShowNetworkTime();
                    break;
            }
        }

        private int PlayedTicks()
        {
            // 5000 ms at 100 is 50 ticks (5 s), at 200 it is 100 ticks; the division rounds down.
            return (int)(mPlayClock.ElapsedMilliseconds * mTicksPerPlayDecaSecond / 10000);
        }

        // the play speed the history is opened with: real time
        public void SetInitialPlayTicks()
        {
            mTicksPerPlayDecaSecond = INITIAL_PLAY_TICKS;
        }

        // PlayBackPanel's speed list for the current mode: reverse 1/8x..2x (0..4), pause (5), 2x..1/8x (6..10)
        public int GetSpd()
        {
            // Forward 1x is 5 + 1 + 1 = 7, reverse 1x is 5 - 1 - 1 = 3; unknown speeds, other
            // modes included, give 5 (pause).
            int i = System.Array.IndexOf(PLAY_SPEEDS, mTicksPerPlayDecaSecond);
            if (i < 0 || (mSchedMode != eSchedMode.SCHEDULER_PLAY && mSchedMode != eSchedMode.SCHEDULER_REV_PLAY))
                return PLAY_SPEEDS.Length;
            return mSchedMode == eSchedMode.SCHEDULER_REV_PLAY ? PLAY_SPEEDS.Length - 1 - i : PLAY_SPEEDS.Length + 1 + i;
        }

        private void EndSeeding()
        {
            // The reasons are cleared even when EndSeedOnly stops here.
            clearSeedReason();
            if (EndSeedOnly())
                return;
            mSchedMode = eSchedMode.SCHEDULER_RECORD;
            bRecording = true;
            // The history starts at the end of seeding.
            mRecordedEndTime = mNetworkTime;
            OpenTrajectoryRecording();
        }

        private void OpenTrajectoryRecording()
        {
            CoreProject project = Project();
            // Opened only when the export is on, no file is open and the project has a file name.
            if (!mWriteVehTrajectoryFile || mTrajectoryFile != null || project == null || string.IsNullOrEmpty(project.FileName))
                return;
            CoreNetwork net = project.ActiveNetwork;
            // The extents are refreshed before the dimensions record reads them.
            net.FindExts();
            mTrajectoryFileName = project.FileName.ChangeFileExt(".trj");
            // FileMode.Create replaces any file of that name.
            mTrajectoryFile = new FileStream(mTrajectoryFileName, FileMode.Create, FileAccess.Write);
            mTrajectoryFile.WriteMarshalableObject(new SSAM_FormatRecord
            {
                mRecordType = 0, mEndian = (byte)(BitConverter.IsLittleEndian ? 'L' : 'B'), mVersion = 1.04f
            });
            mTrajectoryFile.WriteMarshalableObject(new SSAM_DimensionsRecord
            {
                mRecordType = 1, mUnits = (byte)(net.mIsMetric ? 1 : 0), mScale = 1.0f,
                mMinX = net.mNetMinX, mMinY = net.mNetMinY, mMaxX = net.mNetMaxX, mMaxY = net.mNetMaxY
            });
        }

        private void WriteTrajectoryTimeStep()
        {
            if (mTrajectoryFile == null)
                return;
            // Seconds from the history start: time 1850 with the history at 1800 is 5.0.
            mTrajectoryFile.WriteMarshalableObject(new SSAM_TimeStepRecord
            {
                mRecordType = 2, mTimeStep = (mNetworkTime - GetStartHistTime()) / 10.0f
            });
        }

        // the trajectory file is complete (the SSAM menu item is turned off, the report is made or the window closes)
        public void CloseTrajectoryRecording()
        {
            if (mTrajectoryFile == null)
                return;
            mTrajectoryFile.Dispose();
            mTrajectoryFile = null;
        }

        // Move the play time: offset from the history start (absolute) or from the current time, within the history
        public void SeekSchedulerTime(SIM_TimeOffsetEnum offsetFrom, int t)
        {
            int newTime = offsetFrom == SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE ? GetStartHistTime() + t : mNetworkTime + t;
            // Kept within the history: 200 past the start of a history that ends 100 past it lands
            // on the end.
            mNetworkTime = Math.Max(GetStartHistTime(), Math.Min(GetEndHistTime(), newTime));
            // Rebased so playing goes on from the new time.
            mPlayStartTime = mNetworkTime;
            mPlayClock.Restart();
            EnterInterval(IntervalAt(mNetworkTime));
            ShowNetworkTime();
        }

        // the recorded history is gone (erase): the network has to be seeded again
        public void CloseHistoryFile(bool erase)
        {
            StopScheduler();
            if (erase)
            {
                mRecordedEndTime = -1;
                SeedReason(sSeedReasonsEnum.srNoFile);
            }
        }

        public void clearSeedReason()
        {
            sdReason = new SetOf<sSeedReasonsEnum>();
        }

        // what a recorded history depends on besides the network (SimNetwork.SetCheckSum): the intervals and data options
        public int CheckSum()
        {
            // Each interval is weighted by its position (i + 1), so the same intervals in another
            // order sum differently as a rule.
            int sum = mIntervalsNumber + (bVolData ? 3 : 0) + (bTimeData ? 5 : 0);
            for (int i = 0; i < mIntervalsNumber; i++)
            {
                TInterval intvl = mScheduledIntervals[i];
                sum += (i + 1) * (intvl.mIntervalStartTime + 7 * intvl.mIntvlDuration + (intvl.mIsRecordIntvl ? 11 : 0)
                    + 13 * intvl.mIntervalPercentile + 17 * intvl.mIntervalVolAdjusts.ToInt32() + 19 * (int)intvl.mIntervalStartCondition
                    + 23 * intvl.randomSeed + 29 * intvl.dataTime);
            }
            return sum;
        }
    }
}
