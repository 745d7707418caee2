/*
 * Title and scenario text shown with a report. These are freely settable strings with no checks,
 * and any property left unset stays null. Date and time are kept as preformatted strings, not
 * DateTime values.
 */
namespace SynchroStudioCore.Models.Reports.ReportDOMComponents
{
    public class ReportMetadata
    {
        public string ReportMainTitle { get; set; }
        public string ReportSecondaryTitle { get; set; }

        #region reportScenarioData

        public string ReportFileName { get; set; }
        public string ReportFileNameShort { get; set; }
        public string ReportScenarioName { get; set; }
        public string ReportScenarioDescription { get; set; }
        public string ReportScenarioAlternative { get; set; }
        public string ReportScenarioAnalyst { get; set; }
        public string ReportScenarioDate { get; set; }
        public string ReportScenarioTime { get; set; }
        public string ReportScenarioTimingPlan { get; set; }

        #endregion
    }
}
