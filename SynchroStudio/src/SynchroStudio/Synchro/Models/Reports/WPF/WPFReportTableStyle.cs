/*
 * Per-table-type layout and brush settings, each defaulting to the matching WPFReportConstants
 * value; WPFReportVerticalTableRenderer copies them from WPFReportStyles.TableStylesMapping by
 * ReportTableType before drawing a table.
 */
using System.Windows.Media;

namespace SynchroStudio.Synchro.Models.Reports.WPF
{
    public class WPFReportTableStyle
    {
        public int TableRowPaddingX { get; set; } = WPFReportConstants.DefaultTableRowPaddingX;
        public int TableRowPaddingY { get; set; } = WPFReportConstants.DefaultTableRowPaddingY;

        public int TableColumnXOffset { get; set; } = WPFReportConstants.DefaultTableColumnXOffset;
        public int TableColumnXGroupOffset { get; set; } = WPFReportConstants.DefaultTableColumnXGroupOffset;

        public int SectionSeparatorHeight { get; set; } = WPFReportConstants.DefaultSectionSeparatorHeight;

        /// <summary>
        /// Header brushes paint the title band behind the header line and the bold title and
        /// column-header text.
        /// </summary>
        public Brush TableHeaderBackgroundBrush { get; set; } = WPFReportConstants.DefaultTableHeaderBackgroundBrush;
        public Brush TableHeaderTextBrush { get; set; } = WPFReportConstants.DefaultTableHeaderTextBrush;

        /// <summary>
        /// The even/odd choice follows a row counter that runs across all sections of a table, so
        /// banding does not restart at a new section.
        /// </summary>
        public Brush TableEvenRowHeaderBackgroundBrush { get; set; } = WPFReportConstants.DefaultTableEvenRowHeaderBackgroundBrush;
        public Brush TableOddRowHeaderBackgroundBrush { get; set; } = WPFReportConstants.DefaultTableOddRowHeaderBackgroundBrush;

        public Brush TableEvenRowBackgroundBrush { get; set; } = WPFReportConstants.DefaultTableEvenRowBackgroundBrush;
        public Brush TableOddRowBackgroundBrush { get; set; } = WPFReportConstants.DefaultTableOddRowBackgroundBrush;

        public Brush SectionSeparatorBrush { get; set; } = WPFReportConstants.DefaultSectionSeparatorBrush;
    }
}
