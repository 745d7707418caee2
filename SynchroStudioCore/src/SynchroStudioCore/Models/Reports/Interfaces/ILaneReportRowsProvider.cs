/*
 * Extends the node row provider with lane table rows, offered both as an ordered read-only list
 * and as a read-only map keyed by ReportRowType, one row per key.
 */
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.ReportRows;
using System.Collections.Generic;

namespace SynchroStudioCore.Models.Reports.Interfaces
{
    public interface ILaneReportRowsProvider : INodeReportRowsProvider
    {
        IReadOnlyList<LaneReportRow> LaneTableRowsList { get; }

        IReadOnlyDictionary<ReportRowType, LaneReportRow> LaneTableRowsMap { get; }
    }
}
