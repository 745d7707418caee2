/*
 * Top-level categories into which report types are grouped.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum ReportGroupType
    {
        #region items

        SynchroReports,
        HCMReports,
        SynchroOther,
        TrafficImpactAnalysis,
        Charts,
        TimeTracker

        #endregion
    }
}
