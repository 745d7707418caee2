/*
 * Header text for one table column, plus the group label that the column belongs to.
 */
namespace SynchroStudioCore.Models.Reports.ReportDOMComponents.VerticalTable
{
    public class ReportTableColumn
    {
        #region fields

        public string ColumnHeader { get; set; }
        public string ColumnGroup { get; set; }

        #endregion
    }
}
