/*
 * Declares scheduler enumerations for time offsets, play and record modes, scheduler state and
 * seed reasons, plus TEndInfo, a 4-byte pair of 16-bit tag and size fields.
 */
using System;

namespace SimSchedulerUnit
{
    public enum SIM_TimeOffsetEnum { OFFSET_FROM_START_TIME, OFFSET_FROM_CURRENT_TIME, OFFSET_NONE_FROM_START_TIME }

    struct TEndInfo
    {
        public short tag;
        public short size;
    };

    public enum eSchedMode { SCHEDULER_IDLE, SCHEDULER_PLAY_REC, SCHEDULER_PLAY, SCHEDULER_REV_PLAY, SCHEDULER_RECORD }

    [Flags]
    public enum sSchedStateEnum { SHED_STATE_SEEDING, SHED_STATE_REPORT_WHEN_DONE, SHED_STATE_STATICS_WHEN_DONE }

    [Flags]
    public enum sSeedReasonsEnum
    {
        srNoFile, srFileCheckSum, srVersion, srNoStats, srSeedDirty, sr3dSeedDirty, srTimeData, srFileChanged
    };
}
