using SynchroStudio.Common.SupportClasses;
// using SynchroStudio.Common.UtilityClasses;
// using SynchroStudio.LogFile;
// using SynchroStudio.Synchro.Common.SupportClasses;
// using SynchroStudio.Synchro.Models.Coordination;
// using SynchroStudio.Synchro.Views.Coordination;

using SynchroStudioCore.Common.SupportClasses;
// using SynchroStudioCore.Synchro.Common.PlotClasses.Traffic;
// using SynchroStudioCore.Synchro.Common.PlotClasses.Traffic.Polygon;
// using SynchroStudioCore.Synchro.Common.PlotClasses.Traffic.Splits;
using SynchroStudioCore.Synchro.Models;
// using SynchroStudioCore.Synchro.Models.Coordination;
// using SynchroStudioCore.Synchro.Models.CoordinationData;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Holds one HCM6thCompEngineForm that is created when the type is first used and shared by
    /// every caller.
    /// </summary>
    public class HCM6thCompEngineFormUnit
    {
        public static HCM6thCompEngineForm frmHCM6thCompEngine { get; set; } = new HCM6thCompEngineForm();
    }
}
