/*
 * Lists the top-level report families, from Synchro reports and each HCM edition to phases,
 * capacity, factor, traffic impact, trip generation, actuated chart and time tracker reports.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum ReportType
    {
        SynchroReports,

        HCM7th,

        HCM6th,

        HCM2010,

        HCM2000,

        Phases,

        MeasuresOfEffectiveness,

        ScenarioComparison,

        ArterialLevelOfService,

        IntersectionCapacityUtilization,

        PermittedLeftFactors,

        CoordinatabilityFactors,

        TrafficImpactAnalysis,

        TripGeneration,

        ChartActuated,

        TimeTracker
    }

}
