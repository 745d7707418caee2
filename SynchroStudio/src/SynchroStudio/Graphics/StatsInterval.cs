/*
 * Resets a simulation interval record to its defaults and holds a shared fuel and emissions table
 * manager along with two interval limits.
 */
using SynchroStudioCore.Common.SupportClasses;
using StatsUnit;

namespace SynchroStudio.Graphics
{
    public class StatsInterval
    {
        static public TFuelInfoManager gFuelInfoManager { get; set; } = new TFuelInfoManager();

        public static void ClearIntvl(ref TInterval intvl)
        {
            intvl.mIntervalVolAdjusts = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.pcapLimit };
            intvl.mIntvlComment = string.Empty;
            // Times are in tenths of a second: 7 * 3600 = 25200 seconds, times 10 gives 252000.
            intvl.mIntervalStartTime = ((7 * 60 * 60) + 0) * 10;    // first interval, assumed start at 7AM
            // 900 seconds times 10 gives 9000 tenths of a second.
            intvl.mIntvlDuration = 900 * 10;                // 1/4 hr
            intvl.mIsRecordIntvl = true;
            intvl.mIntervalPercentile = 50;
            intvl.PlanID = string.Empty;
            intvl.dataTime = -1;
            intvl.mIntervalStartCondition = SynchroStudioCore.Common.SupportClasses.eStartCond.NO_INIT_QUEUE;
            intvl.randomSeed = 1;
        }
        public static readonly int MAX_INTERVAL_ID = 20;
        public static readonly int MAX_MULTI_RUN_INDEX = 200;
    }
}
