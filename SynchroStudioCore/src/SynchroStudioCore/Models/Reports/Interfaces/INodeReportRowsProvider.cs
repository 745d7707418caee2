/*
 * Exposes the lane group table rows and the intersection summary table rows, each both as a
 * read-only list and as a read-only map keyed by ReportRowType.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.ReportRows;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.Reports.Interfaces
{
    public interface INodeReportRowsProvider
    {
        IReadOnlyList<LaneGroupReportRow> LaneGroupTableRowsList { get; }
        IReadOnlyList<IntersectionReportRow> IntersectionSummaryTableRowsList { get; }

        /// <summary>
        /// A map holds at most one row per ReportRowType.
        /// </summary>
        IReadOnlyDictionary<ReportRowType, LaneGroupReportRow> LaneGroupTableRowsMap { get; }
        IReadOnlyDictionary<ReportRowType, IntersectionReportRow> IntersectionSummaryTableRowsMap { get; }
    }
}
