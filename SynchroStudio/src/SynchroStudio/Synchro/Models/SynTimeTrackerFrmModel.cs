/*
 * Keeps one static reference to the time tracker form, shared process-wide.
 */
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.Models
{
    public class SynTimeTrackerFrmModel
    {
        public static Views.SynTimeTrackerFrm frmTimeTracker { get; set; }
    }
}
