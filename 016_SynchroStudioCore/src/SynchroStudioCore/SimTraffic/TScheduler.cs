using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using StatsUnit;

namespace SynchroStudio.SimTraffic.DataModels
{
    // SimTraffic's scheduler, SimSchedulerModel.gScheduler (declared nowhere in the first commit). Written from its
    // callers in the build: THistoryManager (multiple runs, seeding reasons, controller interface). In 016 while its
    // members need no WPF; it joins 002 with the history manager it holds (mHistoryManager).
    public class TScheduler : ICheckSummable
    {
        // the simulation's intervals (TParamWnd's "Intervals and Volumes" page): the first ones seed the network, the
        // others are recorded; each starts where the one before it ends. Times in 0.1 s.
        public TInterval[] mScheduledIntervals = new TInterval[MAX_INTERVAL_ID + 1];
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
        // StatsInterval.MAX_INTERVAL_ID (StatsInterval holds the fuel tables, which need the engine's types)
        public const int MAX_INTERVAL_ID = 20;

        public TScheduler()
        {
            LoadIntervals(true);
        }

        // recording several runs (RecordMultiple): each run writes its own history file, numbered by mCurRunIndex
        public bool bRecordingMultiple;
        public int mCurRunIndex;

        // why the network has to be seeded again before it is recorded
        public SetOf<sSeedReasonsEnum> sdReason = new SetOf<sSeedReasonsEnum>();

        // the controller interface's configuration (TCIOptions, SimCIActuateConfigHelper): records of nodes 1..256
        public TCICOnfig mSchedulerCIConfig = new TCICOnfig { mCIConfigRecords = new TCIConfigRecord[257] };

        public void SeedReason(SetOf<sSeedReasonsEnum> reasons)
        {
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
            CoreProject project = SynchroDesktopSession.ProjectModel.CurrentProject;
            bool bLoad = !bDefaults && project != null && project.ActiveNetwork != null;
            ISimSettings ini = bLoad ? project.CreateNetIniFileObject() : null;
            try
            {
                string sect = bLoad ? project.GetSimINISectionName(INTERVALS_SECTION, ini, true, false) : string.Empty;
                mIntervalsNumber = bLoad ? ini.ReadInteger(sect, "Number", 2) : 2;
                if (mIntervalsNumber < 1)
                    mIntervalsNumber = 1;
                if (mIntervalsNumber > MAX_INTERVAL_ID)
                    mIntervalsNumber = MAX_INTERVAL_ID;

                for (int i = 0; i <= MAX_INTERVAL_ID; i++)
                    ClearIntvl(ref mScheduledIntervals[i]);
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
            CoreProject project = SynchroDesktopSession.ProjectModel.CurrentProject;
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
            sdReason = sdReason + sSeedReasonsEnum.srSeedDirty;
        }

        // an interval's defaults, as StatsInterval.ClearIntvl sets them: 15 minutes from 7 AM, recorded, 50th percentile
        private static void ClearIntvl(ref TInterval intvl)
        {
            intvl.mIntervalVolAdjusts = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.pcapLimit };
            intvl.mIntvlComment = string.Empty;
            intvl.mIntervalStartTime = 7 * 60 * 60 * 10;
            intvl.mIntvlDuration = 900 * 10;
            intvl.mIsRecordIntvl = true;
            intvl.mIntervalPercentile = 50;
            intvl.PlanID = string.Empty;
            intvl.dataTime = -1;
            intvl.mIntervalStartCondition = eStartCond.NO_INIT_QUEUE;
            intvl.randomSeed = 1;
        }

        // each interval starts where the one before it ends (TParamWnd keeps them so while editing)
        public void UpdateStartTimes()
        {
            for (int i = 1; i < mIntervalsNumber; i++)
                mScheduledIntervals[i].mIntervalStartTime = mScheduledIntervals[i - 1].mIntervalStartTime + mScheduledIntervals[i - 1].mIntvlDuration;
        }

        // the seeding intervals: those before the first recorded one (the index of the first recorded interval)
        public int nSeedIntvls()
        {
            int i = 0;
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
            while (i < mIntervalsNumber - 1 && t >= mScheduledIntervals[i].mIntervalStartTime + mScheduledIntervals[i].mIntvlDuration)
                i++;
            return i;
        }

        public void clearSeedReason()
        {
            sdReason = new SetOf<sSeedReasonsEnum>();
        }

        // what a recorded history depends on besides the network (SimNetwork.SetCheckSum): the intervals and data options
        public int CheckSum()
        {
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
