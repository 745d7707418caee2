using System;
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.Reports.ReportRows
{
    /// <summary>
    /// Row computed per lane group; ValueGetter also receives a SynPhase and a ReportLaneGroupInfo
    /// after the footnote set.
    /// </summary>
    public class LaneGroupReportRow : ReportRowBase
    {
        /// <summary>
        /// This function will take a HashSet and populate it with all ReportFootNotes encountered when running the function
        /// </summary>
        public Func<HashSet<ReportFootNoteType>, SynLaneGroup, SynPhase, ReportLaneGroupInfo, string> ValueGetter;

        /// <summary>
        /// Lane-group-specific display conditions, separate from the base DisplayFlags.
        /// </summary>
        public ReportLaneGroupDisplayFlags LaneGroupDisplayFlags { get; set; }
    }
}
