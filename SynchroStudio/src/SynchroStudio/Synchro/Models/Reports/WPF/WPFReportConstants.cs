/*
 * Supplies shared static default spacings, in DIPs, and brushes for WPF report tables. The Table
 * values seed every new WPFReportTableStyle, while the DataTable and SummaryTable groups are
 * separate named brushes.
 */
using System.Windows.Media;

namespace SynchroStudio.Synchro.Models.Reports.WPF
{
    public class WPFReportConstants
    {
        #region Table

        /// <summary>
        /// Padding inside each table row: X insets the label text from the left, Y is added above
        /// and below each line, so a row is the measured font height plus 2 * Y tall.
        /// </summary>
        public static readonly int DefaultTableRowPaddingX = 5;
        public static readonly int DefaultTableRowPaddingY = 3;

        public static readonly int DefaultTableColumnXOffset = 5;
        /// <summary>
        /// Gap placed before a value column: the group offset replaces the normal offset when a
        /// column's group differs from the previous column's, e.g. 25 instead of 5 DIPs at a group
        /// boundary.
        /// </summary>
        public static readonly int DefaultTableColumnXGroupOffset = 25;

        /// <summary>
        /// Thickness of the rule drawn between two table sections.
        /// </summary>
        public static readonly int DefaultSectionSeparatorHeight = 2;

        public static readonly Brush DefaultTableHeaderBackgroundBrush = Brushes.Transparent;
        public static readonly Brush DefaultTableHeaderTextBrush = Brushes.Black;

        public static readonly Brush DefaultTableEvenRowHeaderBackgroundBrush = Brushes.Transparent;
        public static readonly Brush DefaultTableOddRowHeaderBackgroundBrush = Brushes.Transparent;

        public static readonly Brush DefaultTableEvenRowBackgroundBrush = Brushes.Transparent;
        public static readonly Brush DefaultTableOddRowBackgroundBrush = Brushes.Transparent;

        public static readonly Brush DefaultSectionSeparatorBrush = Brushes.Black;

        #endregion Table

        #region DataTable

        public static readonly Brush DataTableRowFirstBrush = new SolidColorBrush(Color.FromRgb(208, 225, 253));
        public static readonly Brush DataTableRowSecondBrush = new SolidColorBrush(Color.FromRgb(235, 243, 255));
        public static readonly Brush DataTableRowThirdBrush = Brushes.White;
        public static readonly Brush DataTableHeaderTextBrush = Brushes.White;
        public static readonly Brush DataTableHeaderBackgroundBrush = Brushes.Black;

        #endregion DataTable

        #region SummaryTable

        public static readonly Brush SummaryTableHeaderBackgroundBrush = new SolidColorBrush(Color.FromRgb(208, 225, 253));
        public static readonly Brush SummaryTableHeaderTextBrush = Brushes.Black;

        #endregion SummaryTable
    }
}
