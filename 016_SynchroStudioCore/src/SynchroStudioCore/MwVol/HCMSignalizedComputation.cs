using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudio.Synchro.Models
{
    // The HCM signalized analysis of one signal as the map's node information, the report writers and the HCM windows
    // run it (declared nowhere; written from its callers): the edition's support class reads the signal, runs the
    // engine and leaves the results on the signal (mHCM6th / mHCM7th). The answer is the reason the analysis could
    // not run, empty when it ran; with bShowErr the reason also goes to the project's error log.
    public static class HCMSignalizedComputation
    {
        public static string PerformHCM6thComputation(ref SynSignal signal, bool bShowErr)
        {
            var model = ProjectModelOf(signal);
            string err = new SignalHCM6thSupport(model).PerformComputation(ref signal);
            return Answer(model, "HCM 6th", err, bShowErr);
        }

        public static string PerformHCM7thComputation(ref SynSignal signal, bool bShowErr)
        {
            var model = ProjectModelOf(signal);
            string err = new SignalHCM7thSupport(model).PerformComputation(ref signal);
            return Answer(model, "HCM 7th", err, bShowErr);
        }

        private static SynchroStudioCore.Models.SynchroProjectModel ProjectModelOf(SynSignal signal)
        {
            return (signal.mNodeNet as CoreNetwork)?.project?.ProjectModel;
        }

        private static string Answer(SynchroStudioCore.Models.SynchroProjectModel model, string edition, string err, bool bShowErr)
        {
            if (string.IsNullOrEmpty(err))
            {
                return string.Empty;
            }
            if (bShowErr)
            {
                model?.ErrorLog?.AddError(edition, err);
            }
            return err;
        }
    }
}
