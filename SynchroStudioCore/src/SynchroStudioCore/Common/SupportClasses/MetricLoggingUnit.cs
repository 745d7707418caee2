/*
 * Holds process-wide metric settings: an enable switch that starts true and a logger that stays
 * null until assigned.
 */
using SynchroStudioCore.Common.Interfaces;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class MetricLoggingUnit
    {
        public static bool bMetricsEnabled { get; set; } = true;
        public static IMetricLogger MetricLogger { get; set; } = null;
    }
}
