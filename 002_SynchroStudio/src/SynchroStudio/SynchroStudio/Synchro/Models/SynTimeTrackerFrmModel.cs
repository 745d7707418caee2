using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.Models
{
    public class SynTimeTrackerFrmModel
    {
        public static SynTimeTrackerFrm frmTimeTracker { get; set; }
    }
}
