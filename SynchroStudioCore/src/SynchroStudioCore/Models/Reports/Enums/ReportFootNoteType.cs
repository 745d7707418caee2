/*
 * Footnote markers that row value getters can add to a per-report set while the tables are being
 * filled.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum ReportFootNoteType
    {
        UserOverridenValue,
        PhaseConflictDetected,
        DefactoLeftLane,
        DefactoRightLane,
        VolumeExceedsCapacity50th,
        VolumeExceedsCapacity95th,
        VolumeMetered95th,
        CriticalLaneGroup,
        ZeroRoundingValue,
        CrossingFlowOutOfBounds
    }
}
