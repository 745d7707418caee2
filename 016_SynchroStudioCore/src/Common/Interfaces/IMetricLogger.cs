using SynchroStudioCore.Common.SupportClasses;

using static SynchroStudioCore.Common.SupportClasses.SupportClass;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IMetricLogger
    {
        void DoLogMetric(TMetricType aMetricType, string aMetricName, string aMetricData, string aMetricDialogType = "None");

    }

}
