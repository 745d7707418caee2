using SynchroStudio.Synchro.Views.TIA;

namespace SynchroStudio.Synchro.Views
{
    // The report setup unit's global (SynReportSetupFrm's): the TIA report window that the setup window creates when it
    // opens, prints or previews the driveway and impacted-intersection reports with, and closes when it closes.
    public static class SynReportSetupFrmUnit
    {
        /// <summary>
        /// A single static slot: each setup window that creates a report window overwrites this
        /// reference, so only the most recent one is reachable here.
        /// </summary>
        public static TfrmTIAReport frmTIAReports;
    }
}
