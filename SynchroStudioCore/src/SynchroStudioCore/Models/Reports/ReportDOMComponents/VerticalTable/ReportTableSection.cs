/*
 * One block of table rows. Rows and Values are parallel lists: Values[j] holds the cells for
 * Rows[j].
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;

namespace SynchroStudioCore.Models.Reports.ReportDOMComponents.VerticalTable
{
    public class ReportTableSection
    {
        public List<ReportRowType> Rows { get; } = new List<ReportRowType>();
        public List<List<string>> Values { get; } = new List<List<string>>();
    }
}
