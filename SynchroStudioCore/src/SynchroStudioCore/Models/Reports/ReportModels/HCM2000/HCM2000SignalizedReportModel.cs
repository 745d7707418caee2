/*
 * Row lists for the HCM 2000 signalized intersection report, which SynchroTableReportBase
 * consumes. The lane-group table is split into four row groups, while the intersection summary
 * uses one. The property initializers run per instance, so report objects do not share lists. The
 * constructor only forwards the rows provider.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;

namespace SynchroStudioCore.Models.Reports.ReportModels.HCM2000
{
    /// <summary>
    /// Derives from SynchroTableReportBase and overrides only its two row-list properties.
    /// </summary>
    public class HCM2000SignalizedReportModel : SynchroTableReportBase
    {
        /// <summary>
        /// The groups, in order: lane setup and saturation-flow factors; volume adjustments and
        /// friction inputs such as peds, bikes, heavy vehicles, buses and parking; phasing and
        /// actuated green times; capacity, ratios, delay and level of service.
        /// </summary>
        public override IReadOnlyList<IReadOnlyList<ReportRowType>> LaneGroupTableRowsList { get; }

            = new List<IReadOnlyList<ReportRowType>>
            {
                new List<ReportRowType>
                {
                    // Left-turn factor and saturated flow are each listed twice, protected then
                    // permitted. The last group splits the v/s ratio rows the same way.
                    ReportRowType.LaneConfiguration,
                    ReportRowType.TrafficVolume,
                    ReportRowType.FutureVolume,
                    ReportRowType.IdealFlow,
                    ReportRowType.LaneWidth,
                    ReportRowType.Grade,
                    ReportRowType.TotalLostTime,
                    ReportRowType.LaneUtilFactor,
                    ReportRowType.HCM2000RightPedBikeFactor,
                    ReportRowType.HCM2000LeftPedBikeFactor,
                    ReportRowType.HCM2000RightTurnFactor,
                    ReportRowType.HCM2000LeftTurnFactorProtected,
                    ReportRowType.HCM2000SaturatedFlowProtected,
                    ReportRowType.HCM2000LeftTurnFactorPermitted,
                    ReportRowType.HCM2000SaturatedFlowPermitted
                },
                new List<ReportRowType>
                {
                    ReportRowType.PeakHourFactor,
                    ReportRowType.GrowthFactor,
                    ReportRowType.AdjFlow,
                    ReportRowType.HCM2000RTORReduction,
                    ReportRowType.HCM2000LaneGroupFlow,
                    ReportRowType.ConflictingPeds,
                    ReportRowType.ConflictingBikes,
                    ReportRowType.HeavyVehicles,
                    ReportRowType.BusBlockages,
                    ReportRowType.Parking
                },
                new List<ReportRowType>
                {
                    ReportRowType.TurnType,
                    ReportRowType.ProtectedPhases,
                    ReportRowType.PermittedPhases,
                    ReportRowType.HCM2000ActuatedGreen,
                    ReportRowType.HCM2000ActuatedEffectGreen,
                    ReportRowType.HCM2000ActuatedGCRatio,
                    ReportRowType.ClearanceTime,
                    ReportRowType.VehicleExtension
                },
                new List<ReportRowType>
                {
                    ReportRowType.HCM2000LaneGroupCapacity,
                    ReportRowType.HCM2000VSRatioProtected,
                    ReportRowType.HCM2000VSRatioPermitted,
                    ReportRowType.HCM2000VCRatio,
                    ReportRowType.HCM2000UniformDelay,
                    ReportRowType.HCM2000ProgressionFactor,
                    ReportRowType.HCM2000IncrementalDelay,
                    ReportRowType.HCM2000LaneGroupDelay,
                    ReportRowType.HCM2000LaneGroupLevelOfService,
                    ReportRowType.HCM2000SignalizedApproachDelay,
                    ReportRowType.HCM2000SignalizedApproachLevelOfService
                }
            };

        /// <summary>
        /// Intersection summary: HCM 2000 delay, level of service and v/c ratio, then actuated
        /// cycle and lost time, then the capacity utilization rows and the analysis period.
        /// </summary>
        public override IReadOnlyList<IReadOnlyList<ReportRowType>> IntersectionSummaryTableRowsList { get; }
            = new List<IReadOnlyList<ReportRowType>>
            {
                new List<ReportRowType>
                {
                    ReportRowType.HCM2000IntersectionDelay,
                    ReportRowType.HCM2000IntersectionLevelOfService,
                    ReportRowType.HCM2000IntersectionVCRatio,
                    ReportRowType.HCM2000ActuatedCycle,
                    ReportRowType.HCM2000SumOfLostTime,
                    ReportRowType.IntersectionCapacityUtilization,
                    ReportRowType.ICULOS,
                    ReportRowType.AnalysisPeriod
                }
            };

        /// <summary>
        /// Only forwards the provider; all row data comes from the property initializers above.
        /// </summary>
        public HCM2000SignalizedReportModel(INodeReportRowsProvider rowsProvider) : base(rowsProvider)
        {
        }
    }
}
