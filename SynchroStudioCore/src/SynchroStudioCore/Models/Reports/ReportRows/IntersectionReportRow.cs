using System;
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.Reports.ReportRows
{
    /// <summary>
    /// Row computed per CoreNode; ValueGetter gets the footnote set, the node, then a
    /// ReportNodeInfo.
    /// </summary>
    public class IntersectionReportRow : ReportRowBase
    {
        /// <summary>
        /// This function will take a HashSet and populate it with all ReportFootNotes encountered when running the function
        /// </summary>
        public Func<HashSet<ReportFootNoteType>, CoreNode, ReportNodeInfo, string> ValueGetter;
    }
}
