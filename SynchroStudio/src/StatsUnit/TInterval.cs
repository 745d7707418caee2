/*
 * Describes one interval: comment text, start time and duration, record flag, percentile, plan ID,
 * data time, a set of volume adjustments, a start condition and a random seed.
 */
using AdditionalClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace StatsUnit
{
    public struct TInterval
    {
        public string mIntvlComment;
        public int mIntervalStartTime;
        public int mIntvlDuration;
        public bool mIsRecordIntvl;
        public int mIntervalPercentile;
        public string PlanID;
        public int dataTime;
        public SetOf<sVolAdjustsEnum> mIntervalVolAdjusts;
        public eStartCond mIntervalStartCondition;
        public int randomSeed;

    }
}
