/*
 * Root node of a generated report: metadata plus an ordered list of child components such as
 * tables and footnotes. Accept passes only this root to RenderReportDocument and does not visit
 * ReportComponents itself.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;

namespace SynchroStudioCore.Models.Reports.ReportDOMComponents
{
    public class ReportDocument : ReportComponent
    {
        #region fields

        public override ReportComponentType ComponentType => ReportComponentType.ReportDocument;
        public ReportMetadata ReportMetadata { get; }

        public override void Accept(IReportRenderer renderer)
        {
            renderer.RenderReportDocument(this);
        }

        public List<ReportComponent> ReportComponents { get; } = new List<ReportComponent>();

        #endregion
    }
}
