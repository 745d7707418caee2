/*
 * Report node for a table with columns across and rows grouped into sections. In each section,
 * Values[j] holds the cells of Rows[j], one string per entry in Columns. ValueMaxLength is kept by
 * the builder as the length of the longest cell text.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;
using SynchroStudioCore.Models.Reports.ReportDOMComponents.VerticalTable;

namespace SynchroStudioCore.Models.Reports.ReportDOMComponents
{
    public class ReportVerticalTableComponent : ReportComponent
    {
        public override ReportComponentType ComponentType => ReportComponentType.VerticalTable;
        public ReportTableType ReportTableType { get; set; }

        public override void Accept(IReportRenderer renderer)
        {
            renderer.RenderVerticalTableComponent(this);
        }

        public List<ReportTableColumn> Columns { get; } = new List<ReportTableColumn>();
        public List<ReportTableSection> Sections { get; } = new List<ReportTableSection>();
        public int ValueMaxLength { get; set; }
    }
}
