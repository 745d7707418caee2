using SynchroStudioCore.Common.SupportClasses;

// TMetricType is declared in SynchroStudioCore.Common.SupportClasses itself (no SupportClass holder)

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IMetricLogger
    {
        /// <summary>
        /// Without a dialog type, the logged value is the text "None".
        /// </summary>
        void DoLogMetric(TMetricType aMetricType, string aMetricName, string aMetricData, string aMetricDialogType = "None");

    }

}
