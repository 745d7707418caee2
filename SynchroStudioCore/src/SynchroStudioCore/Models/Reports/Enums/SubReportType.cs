/*
 * Lists the sections a report can contain, grouped by family. Synchro sections come first, then
 * signalized, unsignalized and roundabout sections for each HCM edition, then measures of
 * effectiveness, scenario comparison, traffic impact, actuated charts and single-section families.
 * Some names repeat ReportType or ReportTableType members, such as Phases, PermittedLeftFactors
 * and IntersectionSummary. They are still distinct types, so a value of one cannot be assigned to
 * or compared with the other without a cast.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum SubReportType
    {
        IntersectionSummary,

        Lanes,

        Volumes,

        Timings,

        Phasings,

        LevelOfServiceInfo,

        SimulationSettings,

        Queues,

        StopsFuelsEmissions,

        /// <summary>
        /// HCM7th, HCM6th and HCM2010 each have the same eight sections in the same order.
        /// HCM7thSignalizedSummary is 9, HCM6thSignalizedSummary 17 and HCM2010SignalizedSummary
        /// 25, eight apart, while HCM2000 has only four sections starting at 33.
        /// </summary>
        HCM7thSignalizedSummary,

        HCM7thSignalizedDetail,

        HCM7thSignalizedPedestrian,

        HCM7thSignalizedBicycle,

        HCM7thUnsignalizedAWSC,

        HCM7thUnsignalizedTWSC,

        HCM7thUnsignalizedTWSCPedestrian,

        HCM7thRoundabout,

        HCM6thSignalizedSummary,

        HCM6thSignalizedDetail,

        HCM6thSignalizedPedestrian,

        HCM6thSignalizedBicycle,

        HCM6thUnsignalizedAWSC,

        HCM6thUnsignalizedTWSC,

        HCM6thUnsignalizedTWSCPedestrian,

        HCM6thRoundabout,

        HCM2010SignalizedSummary,

        HCM2010SignalizedDetail,

        HCM2010SignalizedPedestrian,

        HCM2010SignalizedBicycle,

        HCM2010UnsignalizedAWSC,

        HCM2010UnsignalizedTWSC,

        HCM2010UnsignalizedTWSCPedestrian,

        HCM2010Roundabout,

        HCM2000Signalized,

        HCM2000UnsignalizedAWSC,

        HCM2000UnsignalizedTWSC,

        HCM2000Roundabout,

        MeasuresOfEffectivenessSummaryIntersection,

        MeasuresOfEffectivenessSummaryArterial,

        MeasuresOfEffectivenessDetailIntersection,

        MeasuresOfEffectivenessDetailArterial,

        ScenarioComparisonInformation,

        ScenarioComparisonSummaryIntersection,

        ScenarioComparisonSummaryArterial,

        ScenarioComparisonDetailIntersection,

        ScenarioComparisonDetailArterial,

        TIADistribution,

        TIAImpactedIntersections,

        ActuatedGreenBars,

        ActuatedGreenBarsWithStarts,

        ActuatedDetails,

        Phases,

        ArterialLevelOfService,

        IntersectionCapacityUtilizationSignalized,

        IntersectionCapacityUtilizationDiamond,

        PermittedLeftFactors,

        CoordinatabilityFactorsCurrent,

        CoordinatabilityFactorsNatural
    }

}
