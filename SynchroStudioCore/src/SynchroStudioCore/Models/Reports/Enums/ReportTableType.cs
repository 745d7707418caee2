/*
 * Chooses how a report table groups its rows: by lane group, as an intersection summary, or by
 * lane.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum ReportTableType
    {
        LaneGroup,

        IntersectionSummary,

        Lane
    }

}
