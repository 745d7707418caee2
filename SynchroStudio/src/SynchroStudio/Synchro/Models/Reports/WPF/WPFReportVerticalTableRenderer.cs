/*
 * Lays out a ReportVerticalTableComponent onto the pages owned by WPFReportRenderer: a
 * title-and-column-header band, then one line per row with a label column followed by
 * right-aligned values. Column widths come from measuring strings of zeros, and the number of
 * value columns per page is fixed up front; when a row passes that count it continues at the same
 * Y on the next vertical page, reused or added through AddPage(true). When the cursor nears the
 * page bottom a new horizontal page is added and the header redrawn. The renderer's cursor is read
 * at the start and its Y written back at the end.
 */
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.ReportDOMComponents;
using SynchroStudioCore.Models.Reports.ReportDOMComponents.VerticalTable;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Models.Reports.WPF
{
    /// <summary>
    /// Keeps per-call layout state in fields, so each RenderVerticalTableComponent call overwrites
    /// it and one instance draws one table at a time.
    /// </summary>
    public class WPFReportVerticalTableRenderer
    {
        private int _columnXGroupOffset;
        private int _columnXOffset;

        private int _rowPaddingX;
        private int _rowPaddingY;

        private int _sectionSeparatorHeight;

        private Brush _evenRowHeaderBackgroundBrush;
        private Brush _oddRowHeaderBackgroundBrush;

        private Brush _evenRowBackgroundBrush;
        private Brush _oddRowBackgroundBrush;

        private Brush _headerBackgroundBrush;
        private Brush _headerTextBrush;

        private Brush _sectionSeparatorBrush;

        /// <summary>
        /// The widths of these sample strings fix the label-column and value-column widths; their
        /// text itself is never drawn.
        /// </summary>
        private FormattedText _rowHeaderSizeMeasureText;
        private FormattedText _columnSizeMeasureText;

        private WPFReportPage _currentPage;
        private Point _currentTopLeft;

        /// <summary>
        /// Index into the current horizontal page's vertical page list; each row and each header
        /// starts at 0.
        /// </summary>
        private int _currentVerticalPage;

        /// <summary>
        /// Number of value columns that fit across one page after the label column.
        /// </summary>
        private int _columnsPerPage;

        private WPFReportRenderer _reportRenderer;
        
        public WPFReportVerticalTableRenderer(WPFReportRenderer renderContext)
        {
            _reportRenderer = renderContext;
        }
        
        public void RenderVerticalTableComponent(ReportVerticalTableComponent tableComponent)
        {
            // Rows are flattened only to count them and to build labels; a table with no rows
            // returns before any drawing, leaving the renderer's cursor unchanged.
            var allRows = tableComponent.Sections.SelectMany(x => x.Rows).ToList();
            if (allRows.Count == 0) {  return; }

            // Copies the style for this table type into fields so the drawing loops below read
            // them directly.
            _columnXGroupOffset = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableColumnXGroupOffset;
            _columnXOffset = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableColumnXOffset;
            _rowPaddingX = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableRowPaddingX;
            _rowPaddingY = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableRowPaddingY;

            _evenRowHeaderBackgroundBrush = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableEvenRowHeaderBackgroundBrush;
            _oddRowHeaderBackgroundBrush = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableOddRowHeaderBackgroundBrush;
            _evenRowBackgroundBrush = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableEvenRowBackgroundBrush;
            _oddRowBackgroundBrush = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableOddRowBackgroundBrush;

            _headerBackgroundBrush = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableHeaderBackgroundBrush;
            _headerTextBrush = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].TableHeaderTextBrush;

            _sectionSeparatorHeight = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].SectionSeparatorHeight;
            _sectionSeparatorBrush = WPFReportStyles.TableStylesMapping[tableComponent.ReportTableType].SectionSeparatorBrush;
            
            // A value column is as wide as ValueMaxLength zeros in the report font, e.g. 6 gives
            // the width of "000000".
            _columnSizeMeasureText = new FormattedText(new string('0', tableComponent.ValueMaxLength), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _reportRenderer.ReportStyle.Font, Math.Abs(_reportRenderer.ReportStyle.FontSize), Brushes.Black, _reportRenderer.ReportStyle.PixelsPerDip);

            // Labels are built in flattened order, so rows[rowIndex] matches the running rowIndex
            // used in the drawing loop across all sections.
            var rows = allRows.Select(x => MessageConstants.FormatReportRowName(SynchroDesktopSession.ProjectModel.CurrentNet, MessageConstants.ReportRowTypeStrings[x])).ToList();
            // The label column must also hold the table title, which DrawTableHeader draws in the
            // same column, so the longer of the two lengths is measured.
            var rowHeaderMaxLength = Math.Max(rows.Max(x => x.Length), MessageConstants.ReportTableTypeStrings[tableComponent.ReportTableType].Length);
            _rowHeaderSizeMeasureText = new FormattedText(new string('0', rowHeaderMaxLength), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _reportRenderer.ReportStyle.Font, Math.Abs(_reportRenderer.ReportStyle.FontSize), Brushes.Black, _reportRenderer.ReportStyle.PixelsPerDip);

            var groupsCount = tableComponent.Columns.Select(x => x.ColumnGroup).Distinct().Count();
            // Width left after the label column and both X paddings, divided by column width plus
            // the average gap. E.g. printable width 800, label 200, padding 5 leaves 590; 10
            // columns in 2 groups give (2 * 25 + 8 * 5) / 10 = 9 by integer division, so with a
            // 48-wide column 590 / 57 = 10.35, truncated to 10 columns per page.
            _columnsPerPage = (int)((((_reportRenderer.ReportStyle.PrintableAreaWidth - _rowHeaderSizeMeasureText.Width)) - (_rowPaddingX * 2)) / (_columnSizeMeasureText.Width + ((groupsCount * _columnXGroupOffset + (tableComponent.Columns.Count - groupsCount) * _columnXOffset) / tableComponent.Columns.Count)));

            _currentVerticalPage = 0;
            // Drawing starts on vertical page 0 of whichever horizontal page the renderer is on.
            _currentPage = _reportRenderer.Pages[_reportRenderer.CurrentHorizontalPage][_currentVerticalPage];
            
            _currentTopLeft = _reportRenderer.CurrentTopLeft;

            if (_currentTopLeft.Y > (_reportRenderer.ReportStyle.PrintableAreaHeight - _reportRenderer.ReportStyle.Margin.Bottom - _reportRenderer.ReportStyle.FontSizeMeasured.Height))
            {
                _currentPage = _reportRenderer.AddPage(false);
                _currentTopLeft = _reportRenderer.CurrentTopLeft;
            }

            // DrawTableHeader advances _currentTopLeft.Y by one header line and may leave
            // _currentPage on a later vertical page.
            DrawTableHeader(tableComponent);

            // Returns to vertical page 0, where the first block of columns of every row is drawn.
            _currentPage = _reportRenderer.Pages[_reportRenderer.CurrentHorizontalPage][_currentVerticalPage];

            string currentColumnGroup = null;

            FormattedText text = null;
            var rowIndex = 0;
            
            for (var rowSectionIndex = 0; rowSectionIndex < tableComponent.Sections.Count; rowSectionIndex++)
            {
                for (var rowIndexInSection = 0; rowIndexInSection < tableComponent.Sections[rowSectionIndex].Rows.Count; rowIndexInSection++)
                {
                    // Same bottom check for each row; a row that would not fit moves to a new
                    // horizontal page and the header is repeated there.
                    if (_currentTopLeft.Y > (_reportRenderer.ReportStyle.PrintableAreaHeight - _reportRenderer.ReportStyle.Margin.Bottom - _reportRenderer.ReportStyle.FontSizeMeasured.Height))
                    {
                        _currentPage = _reportRenderer.AddPage(false);
                        _currentTopLeft = _reportRenderer.CurrentTopLeft;
                        DrawTableHeader(tableComponent);
                    }

                    _currentPage = _reportRenderer.Pages[_reportRenderer.CurrentHorizontalPage][_currentVerticalPage];
                    // Each row starts at the renderer's X on vertical page 0 with a fresh group
                    // and column count.
                    currentColumnGroup = null;
                    _currentTopLeft.X = _reportRenderer.CurrentTopLeft.X;
                    var columns = 0;
                    // Set again after every page switch so the label and row background are drawn
                    // on each vertical page a row spans.
                    var firstRowInSectionGroup = true;

                    for (var columnIndex = 0; columnIndex < tableComponent.Columns.Count; columnIndex++)
                    {
                        // Column limit for this page reached: continue the row at the content left
                        // edge of the next vertical page, keeping Y so it lines up with the same
                        // row on page 0.
                        if (columns == _columnsPerPage)
                        {
                            firstRowInSectionGroup = true;
                            columns = 0;
                            _currentTopLeft.X = _reportRenderer.GetPageContentTopLeft().X;
                            _currentVerticalPage++;
                            if (_currentVerticalPage < _reportRenderer.Pages[_reportRenderer.CurrentHorizontalPage].Count)
                            {
                                _currentPage = _reportRenderer.Pages[_reportRenderer.CurrentHorizontalPage][_currentVerticalPage];
                            }
                            else
                            {
                                _currentPage = _reportRenderer.AddPage(true);
                            }
                        }

                        // The row background starts at the label's right edge and spans
                        // PrintableAreaWidth minus the label width; row height is the measured
                        // line plus top and bottom padding.
                        if (firstRowInSectionGroup)
                        {
                            //row header background
                            _currentPage.PageContext.DrawRectangle(rowIndex % 2 == 0 ? _evenRowHeaderBackgroundBrush : _oddRowHeaderBackgroundBrush, null, new Rect(_currentTopLeft, new Size(_rowHeaderSizeMeasureText.Width, _reportRenderer.ReportStyle.FontSizeMeasured.Height + _rowPaddingY * 2)));

                            //row background
                            _currentPage.PageContext.DrawRectangle(rowIndex % 2 == 0 ? _evenRowBackgroundBrush : _oddRowBackgroundBrush, null, new Rect(new Point(_currentTopLeft.X + _rowHeaderSizeMeasureText.Width, _currentTopLeft.Y), new Size(_reportRenderer.ReportStyle.PrintableAreaWidth - _rowHeaderSizeMeasureText.Width, _reportRenderer.ReportStyle.FontSizeMeasured.Height + _rowPaddingY * 2)));
                            
                            //row header text
                            text = new FormattedText(rows[rowIndex], CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _reportRenderer.ReportStyle.Font, Math.Abs(_reportRenderer.ReportStyle.FontSize), Brushes.Black, _reportRenderer.ReportStyle.PixelsPerDip);
                            _currentPage.PageContext.DrawText(text, new Point(_currentTopLeft.X + _rowPaddingX, _currentTopLeft.Y + _rowPaddingY));
                            _currentTopLeft.X += _rowHeaderSizeMeasureText.Width;
                            currentColumnGroup = null;
                            firstRowInSectionGroup = false;
                        }
                                            
                        // The wider group gap goes only between two columns of different groups;
                        // the first column after a label gets the normal gap because
                        // currentColumnGroup was reset to null.
                        if (currentColumnGroup != null && !tableComponent.Columns[columnIndex].ColumnGroup.Equals(currentColumnGroup))
                        {
                            _currentTopLeft.X += _columnXGroupOffset;
                        }
                        else
                        {
                            _currentTopLeft.X += _columnXOffset;
                        }

                        currentColumnGroup = tableComponent.Columns[columnIndex].ColumnGroup;

                        //row text
                        text = new FormattedText(tableComponent.Sections[rowSectionIndex].Values[rowIndexInSection][columnIndex], CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _reportRenderer.ReportStyle.Font, Math.Abs(_reportRenderer.ReportStyle.FontSize), Brushes.Black, _reportRenderer.ReportStyle.PixelsPerDip);
                        // Values are read by row position within the section and by column index,
                        // so each section needs a value for every row and every column.
                        text.TextAlignment = TextAlignment.Right;
                        // Right-aligned text ends at its origin, so X is moved to the column's
                        // right edge first; values thus line up under the right-aligned column
                        // headers.
                        _currentTopLeft.X += _columnSizeMeasureText.Width;
                        _currentPage.PageContext.DrawText(text, new Point(_currentTopLeft.X, _currentTopLeft.Y + _rowPaddingY));
                        columns++;
                    }
                    // The next row restarts on vertical page 0.
                    _currentVerticalPage = 0;
                    // Advance by one row height: measured line plus padding above and below.
                    _currentTopLeft.Y += _reportRenderer.ReportStyle.FontSizeMeasured.Height + _rowPaddingY * 2;
                    rowIndex++;
                }

                // A separator follows a section only if it had rows and is not the last section;
                // it is drawn across the full printable width on _currentPage, the page the
                // section's last row finished on.
                if (tableComponent.Sections[rowSectionIndex].Rows.Count > 0 && rowSectionIndex < tableComponent.Sections.Count - 1)
                {
                    _currentPage.PageContext.DrawRectangle(_sectionSeparatorBrush, null, new Rect(new Point(_reportRenderer.CurrentTopLeft.X, _currentTopLeft.Y), new Size(_reportRenderer.ReportStyle.PrintableAreaWidth, _sectionSeparatorHeight)));
                    _currentTopLeft.Y += _sectionSeparatorHeight;
                }
            }

            // ControlsYOffset leaves space before the next component; only Y is written back, the
            // renderer's X is kept.
            _currentTopLeft.Y += _reportRenderer.ReportStyle.ControlsYOffset;
            _reportRenderer.CurrentTopLeft = new Point(_reportRenderer.CurrentTopLeft.X, _currentTopLeft.Y);
        }

        /// <summary>
        /// Draws the title band and the bold, right-aligned column headers with the same column
        /// split and gaps as the rows, so headers line up with values; the title sits in the label
        /// column on each vertical page the header spans. It tracks pages with a local index and
        /// leaves the cursor one line lower.
        /// </summary>
        private void DrawTableHeader(ReportVerticalTableComponent tableComponent)
        {            
            var firstColumnInGroup = true;
            var columns = 0;
            var currentColumnGroup = (string)null;
            var currentPageIndex = 0;

            FormattedText text = null;

            foreach (var column in tableComponent.Columns)
            {
                // Same page split as the row loop: the next column block goes to the next vertical
                // page, reusing pages that already exist.
                if(columns == _columnsPerPage)
                {
                    firstColumnInGroup = true;
                    columns = 0;
                    _currentTopLeft.X = _reportRenderer.GetPageContentTopLeft().X;
                    currentPageIndex++;
                    if (currentPageIndex < _reportRenderer.Pages[_reportRenderer.CurrentHorizontalPage].Count)
                    {
                        _currentPage = _reportRenderer.Pages[_reportRenderer.CurrentHorizontalPage][currentPageIndex];
                    }
                    else
                    {
                        _currentPage = _reportRenderer.AddPage(true);
                    }
                }

                // The header band spans the printable width from the current X, and the title
                // takes the label column's width.
                if (firstColumnInGroup)
                {
                    // header background
                    _currentPage.PageContext.DrawRectangle(_headerBackgroundBrush, null, new Rect(_currentTopLeft, new Size(_reportRenderer.ReportStyle.PrintableAreaWidth, _reportRenderer.ReportStyle.FontSizeMeasured.Height + _rowPaddingY * 2)));

                    // header text
                    text = new FormattedText(MessageConstants.ReportTableTypeStrings[tableComponent.ReportTableType], CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _reportRenderer.ReportStyle.Font, Math.Abs(_reportRenderer.ReportStyle.FontSize), _headerTextBrush, _reportRenderer.ReportStyle.PixelsPerDip);
                    text.SetFontWeight(FontWeights.Bold);
                    _currentPage.PageContext.DrawText(text, new Point(_currentTopLeft.X + _rowPaddingX, _currentTopLeft.Y + _rowPaddingY));
                    _currentTopLeft.X += _rowHeaderSizeMeasureText.Width;
                    currentColumnGroup = null;
                    firstColumnInGroup = false;
                }
                
                if (currentColumnGroup != null && !column.ColumnGroup.Equals(currentColumnGroup))
                {
                    _currentTopLeft.X += _columnXGroupOffset;
                }
                else
                {
                    _currentTopLeft.X += _columnXOffset;
                }

                currentColumnGroup = column.ColumnGroup;

                // column header text
                text = new FormattedText(column.ColumnHeader, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _reportRenderer.ReportStyle.Font, Math.Abs(_reportRenderer.ReportStyle.FontSize), _headerTextBrush, _reportRenderer.ReportStyle.PixelsPerDip);
                text.SetFontWeight(FontWeights.Bold);
                text.TextAlignment = TextAlignment.Right;
                _currentTopLeft.X += _columnSizeMeasureText.Width;
                _currentPage.PageContext.DrawText(text, new Point(_currentTopLeft.X, _currentTopLeft.Y + _rowPaddingY));

                columns++;
            }
            // Header height matches a data row: measured line plus padding above and below.
            _currentTopLeft.Y += _reportRenderer.ReportStyle.FontSizeMeasured.Height + _rowPaddingY * 2;
            _currentVerticalPage = 0;
        }
    }
}
