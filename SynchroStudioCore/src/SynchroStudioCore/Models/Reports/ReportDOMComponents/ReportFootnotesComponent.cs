/*
 * Report node listing the footnote kinds raised while building a report, together with a
 * description string. The constructor keeps the caller's list by reference, so later edits to that
 * list show through Notes even though Notes is exposed read-only.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;

namespace SynchroStudioCore.Models.Reports.ReportDOMComponents
{
    public class ReportFootnotesComponent : ReportComponent
    {
        #region fields

        public override ReportComponentType ComponentType => ReportComponentType.FooterNotes;
        public IReadOnlyList<ReportFootNoteType> Notes { get; }
        public string Description { get; }

        #endregion

        public ReportFootnotesComponent(List<ReportFootNoteType> notes, string description)
        {
            Notes = notes;
            Description = description;
        }

        public override void Accept(IReportRenderer renderer)
        {
            renderer.RenderFootnotes(this);
        }
    }
}
