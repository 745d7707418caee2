/*
 * Pairs a MacrosString with a ValueGetter delegate that produces a string from a given
 * ReportDocument.
 */
using SynchroStudioCore.Models.Reports.ReportDOMComponents;
using System;

namespace SynchroStudio.Synchro.Models.Reports
{
    public class ReportMacros
    {
        public string MacrosString { get; set; }
        public Func<ReportDocument, string> ValueGetter { get; set; }
    }
}
