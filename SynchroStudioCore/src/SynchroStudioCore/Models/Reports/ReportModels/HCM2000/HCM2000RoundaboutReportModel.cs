/*
 * Declares which report rows an HCM 2000 roundabout report offers, and leaves report building to
 * SynchroTableReportBase. Each property is a list of row groups; this model has one group for the
 * lane-group table and one for the intersection summary. Each instance builds its own lists from
 * these initializers.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;

namespace SynchroStudioCore.Models.Reports.ReportModels.HCM2000
{
    public class HCM2000RoundaboutReportModel : SynchroTableReportBase
    {
        #region fields

        /// <summary>
        /// Lane-group rows run from channelized right turns and volumes, through flow rates and
        /// crossing volume, to capacity and v/c ratio for the high and low cases.
        /// </summary>
        public override IReadOnlyList<IReadOnlyList<ReportRowType>> LaneGroupTableRowsList { get; }

            = new List<IReadOnlyList<ReportRowType>>
            {
                new List<ReportRowType>
                {
                    ReportRowType.RightTurnChannelized,
                    ReportRowType.TrafficVolume,
                    ReportRowType.FutureVolume,
                    ReportRowType.PeakHourFactor,
                    ReportRowType.HCM2000HourlyFlowRate,
                    ReportRowType.HCM2000ApproachVolume,
                    ReportRowType.HCM2000CrossingVolume,
                    ReportRowType.HCM2000HighCapacity,
                    ReportRowType.HCM2000HighVCRatio,
                    ReportRowType.HCM2000LowCapacity,
                    ReportRowType.HCM2000LowVCRatio
                }
            };

        /// <summary>
        /// Summary rows: the highest v/c ratio for the high and low cases, then intersection
        /// capacity utilization and its level of service.
        /// </summary>
        public override IReadOnlyList<IReadOnlyList<ReportRowType>> IntersectionSummaryTableRowsList { get; }

            = new List<IReadOnlyList<ReportRowType>>
            {
                new List<ReportRowType>
                {
                    ReportRowType.HCM2000MaxVCRatioHigh,
                    ReportRowType.HCM2000MaxVCRatioLow,
                    ReportRowType.IntersectionCapacityUtilization,
                    ReportRowType.ICULOS
                }
            };

        #endregion

        /// <summary>
        /// Passes the rows provider straight to the base; this class adds no state of its own.
        /// </summary>
        public HCM2000RoundaboutReportModel(INodeReportRowsProvider rowsProvider) : base(rowsProvider)
        {
        }
    }
}
