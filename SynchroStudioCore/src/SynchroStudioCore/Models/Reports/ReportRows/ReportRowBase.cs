using SynchroStudioCore.Models.Reports.Enums;

namespace SynchroStudioCore.Models.Reports.ReportRows
{
    /// <summary>
    /// Shared settings for every row kind; each subclass adds a ValueGetter whose arguments match
    /// its scope.
    /// </summary>
    public abstract class ReportRowBase
    {
        public ReportRowType RowType { get; set; }

        /// <summary>
        /// Is used to conditionally display the row
        /// </summary>
        public ReportRowDisplayFlags DisplayFlags { get; set; }

        /// <summary>
        /// Is used to conditionally skip reporting the row
        /// </summary>
        public ReportRowSkipFlags SkipFlags { get; set; }
    }
}
