/*
 * Keeps a width per column and a height per row in two lists sized to ColCount and RowCount, plus
 * three coordinates (current cell, anchor, first scrolled cell) that every change of counts or
 * fixed cells pulls back into the non-fixed range. Geometry is recomputed on demand: CalcAxis
 * walks the extents from the fixed cells to TopLeft to see what fits, and CellRect, MouseCoord,
 * the scroll bar ranges, ScrollIntoView and OnRender all rest on the same sum of cell extent plus
 * grid line width. Mouse, key and scroll bar moves all go through MoveCurrent or MoveTopLeft,
 * which call the subclass hooks around each state change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

namespace SynDelphiCustomGridUnit
{
    /// <summary>
    /// The cell grid under TDrawGrid2/TStringGrid2 (the Delphi-style grid of the property sheets): a WPF control that
    /// lays out columns and rows (fixed ones at the top/left, the rest scrolled by TopRow/LeftCol), draws each visible
    /// cell through DrawCell, keeps the current cell and the selection, moves them with the mouse and the keyboard,
    /// and tells its subclasses through the Delphi hooks (SelectCell, SelectionMoved, TopLeftChanging/Changed,
    /// ColWidthsChanged, RowHeightsChanged, ModifyScrollBar). Subclasses add their inplace editors to _visualChilds.
    /// </summary>
    public abstract class TCustomGrid2 : Control
    {
        /// <summary>
        /// Children that WPF sees; the constructor adds both scroll bars before any subclass code
        /// runs, and subclasses append their editors after them.
        /// </summary>
        protected readonly List<UIElement> _visualChilds = new List<UIElement>();

        /// <summary>
        /// Counts include the fixed cells. The setters keep FFixedCols below FColCount and
        /// FFixedRows below FRowCount, so at least one scrollable column and row always remain.
        /// </summary>
        private int FColCount = 5;
        private int FRowCount = 5;
        private int FFixedCols = 1;
        private int FFixedRows = 1;
        private int FDefaultColWidth = 64;
        private int FDefaultRowHeight = 24;
        /// <summary>
        /// Added to every cell's extent in all geometry sums: with the default of 1, a 64-wide
        /// column takes 65 pixels along the axis.
        /// </summary>
        private int FGridLineWidth = 1;
        /// <summary>
        /// Entry i is the width of column i; ResizeAxis keeps Count equal to FColCount, which every
        /// index into the list in the geometry code relies on.
        /// </summary>
        private readonly List<int> FColWidths = new List<int>();
        private readonly List<int> FRowHeights = new List<int>();
        /// <summary>
        /// Current cell and anchor are opposite corners of the selection; FTopLeft is the first
        /// non-fixed column and row shown. ClampPositions keeps all three within [fixed count,
        /// count - 1] on each axis.
        /// </summary>
        private TGridCoord FCurrent;
        private TGridCoord FAnchor;
        private TGridCoord FTopLeft;
        private SetOf<TGridOption> FOptions;
        private readonly ScrollBar FVertScrollBar;
        private readonly ScrollBar FHorzScrollBar;

        protected TCustomGrid2()
        {
            Focusable = true;
            FocusVisualStyle = null;
            // All three positions start at the first non-fixed cell, (1, 1) with the defaults.
            FCurrent.X = FFixedCols;
            FCurrent.Y = FFixedRows;
            FAnchor = FCurrent;
            FTopLeft = FCurrent;
            // Default options draw all four kinds of lines and allow range selection; editing,
            // tabs, row selection and column clipping stay off until Options is set.
            FOptions = new SetOf<TGridOption>(TGridOption.goFixedVertLine, TGridOption.goFixedHorzLine, TGridOption.goVertLine,
                TGridOption.goHorzLine, TGridOption.goRangeSelect);
            FVertScrollBar = CreateScrollBar(Orientation.Vertical);
            FHorzScrollBar = CreateScrollBar(Orientation.Horizontal);
            // Fills both lists with default extents: five entries of 64 and five of 24.
            ResizeAxis(FColWidths, FColCount, FDefaultColWidth);
            ResizeAxis(FRowHeights, FRowCount, FDefaultRowHeight);
        }

        #region Layout of the visual children

        protected override int VisualChildrenCount => _visualChilds.Count;

        protected override Visual GetVisualChild(int index) => _visualChilds[index];

        private ScrollBar CreateScrollBar(Orientation orientation)
        {
            // Bar values are cell indices, not pixels, so a LargeChange of 1 makes a click in the
            // track move by one cell.
            var bar = new ScrollBar { Orientation = orientation, Minimum = 0, SmallChange = 1, LargeChange = 1 };
            // Every scroll event, whatever its type, is passed on with the bar's proposed value.
            bar.Scroll += (sender, e) => ModifyScrollBar((ScrollBar)sender, e.ScrollEventType, e.NewValue);
            // The bar must be both registered with AddVisualChild and in _visualChilds, since the
            // two overrides below answer WPF from the list.
            AddVisualChild(bar);
            _visualChilds.Add(bar);
            return bar;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            FVertScrollBar.Measure(availableSize);
            FHorzScrollBar.Measure(availableSize);
            // In an unbounded direction the desired size is the full extent of all cells with
            // their lines; otherwise the grid takes all the space offered.
            var width = double.IsInfinity(availableSize.Width) ? AxisExtent(FColWidths, FColCount) : availableSize.Width;
            var height = double.IsInfinity(availableSize.Height) ? AxisExtent(FRowHeights, FRowCount) : availableSize.Height;
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var barWidth = SystemParameters.VerticalScrollBarWidth;
            var barHeight = SystemParameters.HorizontalScrollBarHeight;
            // Ranges and visibility are set from the size being arranged before the bars are
            // placed, so a bar collapsed here is given an empty rectangle.
            UpdateScrollBars(arrangeBounds);
            // The vertical bar runs down the right edge and stops above the horizontal bar's
            // height; each coordinate is kept at zero or more for a very small control.
            FVertScrollBar.Arrange(FVertScrollBar.Visibility == Visibility.Visible
                ? new Rect(Math.Max(0, arrangeBounds.Width - barWidth), 0, barWidth, Math.Max(0, arrangeBounds.Height - barHeight))
                : new Rect());
            FHorzScrollBar.Arrange(FHorzScrollBar.Visibility == Visibility.Visible
                ? new Rect(0, Math.Max(0, arrangeBounds.Height - barHeight), Math.Max(0, arrangeBounds.Width - barWidth), barHeight)
                : new Rect());
            return arrangeBounds;
        }

        private void UpdateScrollBars(Size size)
        {
            var info = new TGridDrawInfo();
            CalcDrawInfoXY(ref info, size.Width, size.Height);
            // Maximum is the largest TopRow that still fills the view to its end; Minimum is the
            // first non-fixed row, so the bar never scrolls into the fixed rows.
            var maxTop = MaxTopLeft(FRowHeights, FRowCount, FFixedRows, info.Vert);
            var maxLeft = MaxTopLeft(FColWidths, FColCount, FFixedCols, info.Horz);
            FVertScrollBar.Minimum = FFixedRows;
            FVertScrollBar.Maximum = maxTop;
            FVertScrollBar.Value = FTopLeft.Y;
            // A bar shows only when scrolling is possible, that is when the largest top position
            // is past the first scrollable cell.
            FVertScrollBar.Visibility = maxTop > FFixedRows ? Visibility.Visible : Visibility.Collapsed;
            FHorzScrollBar.Minimum = FFixedCols;
            FHorzScrollBar.Maximum = maxLeft;
            FHorzScrollBar.Value = FTopLeft.X;
            FHorzScrollBar.Visibility = maxLeft > FFixedCols ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>The last first-scrolled cell that still fills the client area to the end of the axis.</summary>
        private static int MaxTopLeft(List<int> extents, int count, int fixedCount, TGridAxisDrawInfo axis)
        {
            var result = count - 1;
            var room = axis.GridBoundary - axis.FixedBoundary;
            var used = 0;
            while (result > fixedCount)
            {
                used += extents[result] + axis.EffectiveLineWidth;
                if (used > room)
                {
                    return Math.Min(count - 1, result + 1);
                }

                result--;
            }

            return Math.Max(fixedCount, result);
        }

        #endregion

        #region Columns, rows and their extents

        /// <summary>
        /// Pads with the default extent or trims from the end, so existing cells keep their sizes
        /// and new ones get the default; shrinking from 7 to 5 drops entries 5 and 6.
        /// </summary>
        private static void ResizeAxis(List<int> extents, int count, int defaultExtent)
        {
            while (extents.Count < count)
            {
                extents.Add(defaultExtent);
            }

            if (extents.Count > count)
            {
                extents.RemoveRange(count, extents.Count - count);
            }
        }

        private int AxisExtent(List<int> extents, int count)
        {
            var result = 0;
            for (var i = 0; i < count; i++)
            {
                result += extents[i] + FGridLineWidth;
            }

            return result;
        }

        public int ColCount
        {
            get => FColCount;
            set
            {
                // At least one column always remains; 0 or a negative count becomes 1.
                if (value < 1)
                {
                    value = 1;
                }

                if (value == FColCount)
                {
                    return;
                }

                FColCount = value;
                ResizeAxis(FColWidths, FColCount, FDefaultColWidth);
                // With ColCount 1 this leaves no fixed columns, so column 0 becomes the scrollable
                // one.
                if (FFixedCols >= FColCount)
                {
                    FFixedCols = FColCount - 1;
                }

                // Current cell, anchor and top-left may now lie past the last column; they are
                // pulled back before the hook repaints and re-arranges.
                ClampPositions();
                ColWidthsChanged();
            }
        }

        public int RowCount
        {
            get => FRowCount;
            set
            {
                if (value < 1)
                {
                    value = 1;
                }

                if (value == FRowCount)
                {
                    return;
                }

                FRowCount = value;
                ResizeAxis(FRowHeights, FRowCount, FDefaultRowHeight);
                // Same rule as for columns: the fixed rows stay below the row count.
                if (FFixedRows >= FRowCount)
                {
                    FFixedRows = FRowCount - 1;
                }

                ClampPositions();
                RowHeightsChanged();
            }
        }

        public int FixedCols
        {
            get => FFixedCols;
            set
            {
                // Clamped to [0, ColCount - 1]; FixedCols 9 on a five-column grid gives 4.
                // ClampPositions then moves any position that became fixed to the first scrollable
                // column.
                FFixedCols = Math.Max(0, Math.Min(value, FColCount - 1));
                ClampPositions();
                InvalidateGrid();
            }
        }

        public int FixedRows
        {
            get => FFixedRows;
            set
            {
                FFixedRows = Math.Max(0, Math.Min(value, FRowCount - 1));
                ClampPositions();
                InvalidateGrid();
            }
        }

        /// <summary>Width given to every column that has not been sized by itself.</summary>
        public int DefaultColWidth
        {
            get => FDefaultColWidth;
            set
            {
                // The loop sets every existing entry to the new value; columns added later by
                // ColCount get it through ResizeAxis.
                FDefaultColWidth = value;
                for (var i = 0; i < FColWidths.Count; i++)
                {
                    FColWidths[i] = value;
                }

                ColWidthsChanged();
            }
        }

        /// <summary>Height given to every row that has not been sized by itself.</summary>
        public int DefaultRowHeight
        {
            get => FDefaultRowHeight;
            set
            {
                FDefaultRowHeight = value;
                for (var i = 0; i < FRowHeights.Count; i++)
                {
                    FRowHeights[i] = value;
                }

                RowHeightsChanged();
            }
        }

        /// <summary>
        /// Each access builds a fresh IndexedProperty whose lambdas index the list directly, so an
        /// index outside [0, ColCount - 1] throws. Setting an unchanged width skips the hook and
        /// the repaint.
        /// </summary>
        public IndexedProperty<int, int> ColWidths => new IndexedProperty<int, int>(
            index => FColWidths[index],
            (index, value) =>
            {
                if (FColWidths[index] == value)
                {
                    return;
                }

                FColWidths[index] = value;
                ColWidthsChanged();
            });

        /// <summary>
        /// Same as ColWidths, for row heights and RowHeightsChanged.
        /// </summary>
        public IndexedProperty<int, int> RowHeights => new IndexedProperty<int, int>(
            index => FRowHeights[index],
            (index, value) =>
            {
                if (FRowHeights[index] == value)
                {
                    return;
                }

                FRowHeights[index] = value;
                RowHeightsChanged();
            });

        public int GridLineWidth
        {
            get => FGridLineWidth;
            set
            {
                // Negative widths become 0, which also makes OnRender draw no lines at all.
                FGridLineWidth = Math.Max(0, value);
                InvalidateGrid();
            }
        }

        public SetOf<TGridOption> Options
        {
            get => FOptions;
            set
            {
                FOptions = value;
                // With whole-row selection only rows matter, so the anchor row is collapsed onto
                // the current row; GetSelection then spans the columns.
                if (FOptions.Contains(TGridOption.goRowSelect))
                {
                    FAnchor.Y = FCurrent.Y;
                }

                InvalidateGrid();
            }
        }

        /// <summary>Background of the cells (the grid's Delphi Color).</summary>
        public Color Color
        {
            // Reads back white when Background is not a solid brush.
            get => Background is SolidColorBrush brush ? brush.Color : Colors.White;
            set => Background = new SolidColorBrush(value);
        }

        /// <summary>Sunken 3-D border (Delphi Ctl3D): a flat grid draws a single line around itself.</summary>
        public bool Ctl3D
        {
            // Reads as 3-D when the left border is thicker than 1, matching the 2 or 1 the setter
            // writes.
            get => BorderThickness.Left > 1;
            set => BorderThickness = new Thickness(value ? 2 : 1);
        }

        /// <summary>When set, DrawCell paints the cell's text before the subclass draws.</summary>
        public bool DefaultDrawing { get; set; } = true;

        /// <summary>
        /// Pulls each coordinate into [fixed count, count - 1] on its axis without calling any
        /// hook; after RowCount drops to 3, a current row of 7 becomes 2.
        /// </summary>
        private void ClampPositions()
        {
            FCurrent.X = Math.Max(FFixedCols, Math.Min(FCurrent.X, FColCount - 1));
            FCurrent.Y = Math.Max(FFixedRows, Math.Min(FCurrent.Y, FRowCount - 1));
            FAnchor.X = Math.Max(FFixedCols, Math.Min(FAnchor.X, FColCount - 1));
            FAnchor.Y = Math.Max(FFixedRows, Math.Min(FAnchor.Y, FRowCount - 1));
            FTopLeft.X = Math.Max(FFixedCols, Math.Min(FTopLeft.X, FColCount - 1));
            FTopLeft.Y = Math.Max(FFixedRows, Math.Min(FTopLeft.Y, FRowCount - 1));
        }

        #endregion

        #region Current cell, selection, scrolling

        public int Col
        {
            get => FCurrent.X;
            // Setting Col or Row collapses the anchor onto the new cell and goes through
            // MoveCurrent, so SelectCell can refuse it and the grid scrolls to it.
            set => FocusCell(value, FCurrent.Y, true);
        }

        public int Row
        {
            get => FCurrent.Y;
            set => FocusCell(FCurrent.X, value, true);
        }

        public int TopRow
        {
            get => FTopLeft.Y;
            // Scrolls without moving the current cell; MoveTopLeft clamps the value.
            set => MoveTopLeft(FTopLeft.X, value);
        }

        public int LeftCol
        {
            get => FTopLeft.X;
            set => MoveTopLeft(value, FTopLeft.Y);
        }

        public TGridRect Selection
        {
            get => GetSelection();
            set
            {
                var oldSel = GetSelection();
                // Left/Top become the anchor and Right/Bottom the current cell, each clamped;
                // unlike MoveCurrent this neither asks SelectCell nor scrolls.
                FAnchor.X = Math.Max(FFixedCols, Math.Min(value.Left, FColCount - 1));
                FAnchor.Y = Math.Max(FFixedRows, Math.Min(value.Top, FRowCount - 1));
                FCurrent.X = Math.Max(FFixedCols, Math.Min(value.Right, FColCount - 1));
                FCurrent.Y = Math.Max(FFixedRows, Math.Min(value.Bottom, FRowCount - 1));
                SelectionMoved(oldSel);
            }
        }

        /// <summary>The selected block, ordered (Left &lt;= Right, Top &lt;= Bottom).</summary>
        public TGridRect GetSelection()
        {
            var result = new TGridRect();
            // Example: anchor (3, 5) and current (1, 2) give Left 1, Right 3, Top 2, Bottom 5.
            result.Left = Math.Min(FAnchor.X, FCurrent.X);
            result.Right = Math.Max(FAnchor.X, FCurrent.X);
            result.Top = Math.Min(FAnchor.Y, FCurrent.Y);
            result.Bottom = Math.Max(FAnchor.Y, FCurrent.Y);
            // Row selection spans every non-fixed column whatever the anchor and current columns
            // are.
            if (FOptions.Contains(TGridOption.goRowSelect))
            {
                result.Left = FFixedCols;
                result.Right = FColCount - 1;
            }

            return result;
        }

        /// <summary>Moves the current cell when SelectCell lets it; extends the selection when asked.</summary>
        protected void MoveCurrent(int ACol, int ARow, bool MoveAnchor)
        {
            // Clamped first, so SelectCell only ever sees a non-fixed cell inside the grid.
            ACol = Math.Max(FFixedCols, Math.Min(ACol, FColCount - 1));
            ARow = Math.Max(FFixedRows, Math.Min(ARow, FRowCount - 1));
            // A refusal leaves current cell, anchor, scroll position and painting untouched.
            if (!SelectCell(ACol, ARow))
            {
                return;
            }

            // Taken before the change so SelectionMoved receives the block as it was.
            var oldSel = GetSelection();
            FCurrent.X = ACol;
            FCurrent.Y = ARow;
            // Without range selection the anchor always follows, so the selection stays a single
            // cell.
            if (MoveAnchor || !FOptions.Contains(TGridOption.goRangeSelect))
            {
                FAnchor = FCurrent;
            }

            // Scrolls before the hook, so a subclass handling SelectionMoved sees the final
            // top-left.
            ScrollIntoView(ACol, ARow);
            SelectionMoved(oldSel);
        }

        public void FocusCell(int ACol, int ARow, bool MoveAnchor)
        {
            MoveCurrent(ACol, ARow, MoveAnchor);
        }

        private void ScrollIntoView(int ACol, int ARow)
        {
            // Based on the current top-left: a cell before it becomes the new first cell, and a
            // cell past the last fully visible one is placed at the end of the view.
            var info = new TGridDrawInfo();
            CalcDrawInfo(ref info);
            var left = FTopLeft.X;
            var top = FTopLeft.Y;
            if (ACol < left)
            {
                left = ACol;
            }
            else if (ACol > info.Horz.LastFullVisibleCell)
            {
                left = FirstToShow(FColWidths, ACol, FFixedCols, info.Horz);
            }

            if (ARow < top)
            {
                top = ARow;
            }
            else if (ARow > info.Vert.LastFullVisibleCell)
            {
                top = FirstToShow(FRowHeights, ARow, FFixedRows, info.Vert);
            }

            MoveTopLeft(left, top);
        }

        /// <summary>The first scrolled cell that shows the cell <paramref name="last"/> whole at the end of the client area.</summary>
        private static int FirstToShow(List<int> extents, int last, int fixedCount, TGridAxisDrawInfo axis)
        {
            var room = axis.GridBoundary - axis.FixedBoundary;
            var used = extents[last] + axis.EffectiveLineWidth;
            var result = last;
            while (result > fixedCount && used + extents[result - 1] + axis.EffectiveLineWidth <= room)
            {
                result--;
                used += extents[result] + axis.EffectiveLineWidth;
            }

            return result;
        }

        private void MoveTopLeft(int ALeft, int ATop)
        {
            // Clamped into the scrollable range; an unchanged position returns early, so neither
            // hook fires.
            ALeft = Math.Max(FFixedCols, Math.Min(ALeft, FColCount - 1));
            ATop = Math.Max(FFixedRows, Math.Min(ATop, FRowCount - 1));
            if (ALeft == FTopLeft.X && ATop == FTopLeft.Y)
            {
                return;
            }

            // TopLeftChanging runs with the old position and TopLeftChanged with the new one and
            // freshly computed axis information.
            TopLeftChanging();
            FTopLeft.X = ALeft;
            FTopLeft.Y = ATop;
            var info = new TGridDrawInfo();
            CalcDrawInfo(ref info);
            TopLeftChanged(info);
        }

        #endregion

        #region Geometry

        /// <summary>Fills the axis information of both directions for the control's current size.</summary>
        protected void CalcDrawInfo(ref TGridDrawInfo DrawInfo)
        {
            // Space left after visible scroll bars; a collapsed bar takes no room.
            var width = RenderSize.Width - (FVertScrollBar.Visibility == Visibility.Visible ? SystemParameters.VerticalScrollBarWidth : 0);
            var height = RenderSize.Height - (FHorzScrollBar.Visibility == Visibility.Visible ? SystemParameters.HorizontalScrollBarHeight : 0);
            CalcDrawInfoXY(ref DrawInfo, width, height);
        }

        private void CalcDrawInfoXY(ref TGridDrawInfo DrawInfo, double UseWidth, double UseHeight)
        {
            // The int casts drop fractional pixels.
            DrawInfo.Horz = CalcAxis(FColWidths, FColCount, FFixedCols, FTopLeft.X, (int)UseWidth);
            DrawInfo.Vert = CalcAxis(FRowHeights, FRowCount, FFixedRows, FTopLeft.Y, (int)UseHeight);
        }

        private TGridAxisDrawInfo CalcAxis(List<int> extents, int count, int fixedCount, int firstGridCell, int gridExtent)
        {
            var axis = new TGridAxisDrawInfo();
            axis.EffectiveLineWidth = FGridLineWidth;
            axis.GridExtent = gridExtent;
            axis.FixedCellCount = fixedCount;
            axis.FirstGridCell = firstGridCell;
            // Indexes the live extent list, so a reader of the info sees later size changes.
            axis.GetExtent = index => extents[index];
            // FixedBoundary is the total of the fixed cells with their lines.
            var boundary = 0;
            for (var i = 0; i < fixedCount; i++)
            {
                boundary += extents[i] + FGridLineWidth;
            }

            axis.FixedBoundary = boundary;
            axis.FullVisBoundary = boundary;
            // If not even the first scrolled cell fits whole, LastFullVisibleCell still names it.
            axis.LastFullVisibleCell = firstGridCell;
            var cell = firstGridCell;
            while (cell < count && boundary < gridExtent)
            {
                boundary += extents[cell] + FGridLineWidth;
                if (boundary <= gridExtent)
                {
                    axis.FullVisBoundary = boundary;
                    axis.LastFullVisibleCell = cell;
                }

                cell++;
            }

            axis.GridBoundary = Math.Min(boundary, gridExtent);
            axis.GridCellCount = cell - firstGridCell;
            return axis;
        }

        /// <summary>Start of a cell along an axis, or -1 when the cell is scrolled out of view.</summary>
        private int CellStart(List<int> extents, int index, int fixedCount, int first)
        {
            var start = 0;
            if (index < fixedCount)
            {
                for (var i = 0; i < index; i++)
                {
                    start += extents[i] + FGridLineWidth;
                }

                return start;
            }

            // Cells scrolled off before first get -1; cells past the end of the view still get a
            // start, beyond the client width.
            if (index < first)
            {
                return -1;
            }

            for (var i = 0; i < fixedCount; i++)
            {
                start += extents[i] + FGridLineWidth;
            }

            for (var i = first; i < index; i++)
            {
                start += extents[i] + FGridLineWidth;
            }

            return start;
        }

        /// <summary>Client rectangle of a cell; a zero rectangle at the origin when the cell is not in view (as Delphi's).</summary>
        public Rect CellRect(int ACol, int ARow)
        {
            // Out-of-range and scrolled-off cells give a zero-size rectangle; callers test its
            // Width or Height.
            if (ACol < 0 || ARow < 0 || ACol >= FColCount || ARow >= FRowCount)
            {
                return new Rect();
            }

            var x = CellStart(FColWidths, ACol, FFixedCols, FTopLeft.X);
            var y = CellStart(FRowHeights, ARow, FFixedRows, FTopLeft.Y);
            if (x < 0 || y < 0)
            {
                return new Rect();
            }

            // Width and height leave out the grid line, which DrawGridLines draws just past the
            // right and bottom edges.
            return new Rect(x, y, FColWidths[ACol], FRowHeights[ARow]);
        }

        /// <summary>The cell under a client point; -1 along an axis past the last cell.</summary>
        public TGridCoord MouseCoord(int X, int Y)
        {
            var result = new TGridCoord();
            result.X = AxisCoord(FColWidths, FColCount, FFixedCols, FTopLeft.X, X);
            result.Y = AxisCoord(FRowHeights, FRowCount, FFixedRows, FTopLeft.Y, Y);
            return result;
        }

        private int AxisCoord(List<int> extents, int count, int fixedCount, int first, int position)
        {
            if (position < 0)
            {
                return -1;
            }

            var boundary = 0;
            for (var i = 0; i < fixedCount; i++)
            {
                boundary += extents[i] + FGridLineWidth;
                if (position < boundary)
                {
                    return i;
                }
            }

            // Scrolled cells are tested from the top-left on, so cells scrolled off before it can
            // never be hit.
            for (var i = first; i < count; i++)
            {
                boundary += extents[i] + FGridLineWidth;
                if (position < boundary)
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion

        #region Drawing

        public void InvalidateCell(int ACol, int ARow)
        {
            // InvalidateVisual repaints the whole control; the cell test only avoids it for cells
            // out of view.
            if (CellRect(ACol, ARow).Width > 0)
            {
                InvalidateVisual();
            }
        }

        public void InvalidateGrid()
        {
            // Re-arranges too, so the scroll bar ranges follow changes of counts, extents or fixed
            // cells.
            InvalidateArrange();
            InvalidateVisual();
        }

        /// <summary>The text of the current cell changed: repaint so the cell and its editor agree.</summary>
        public void InvalidateEditor()
        {
            // Repaints only while the current cell is in view.
            InvalidateCell(FCurrent.X, FCurrent.Y);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var info = new TGridDrawInfo();
            CalcDrawInfo(ref info);
            drawingContext.DrawRectangle(Background ?? Brushes.White, null, new Rect(RenderSize));
            var sel = GetSelection();
            var foreground = Foreground ?? Brushes.Black;
            // Both pens are null when the line width is 0, and DrawGridLines then draws nothing.
            var linePen = FGridLineWidth > 0 ? new Pen(Brushes.Silver, FGridLineWidth) : null;
            var fixedPen = FGridLineWidth > 0 ? new Pen(Brushes.Black, FGridLineWidth) : null;
            // Rows and columns are the fixed ones followed by the scrolled ones from TopLeft up to
            // and including a partly visible last cell.
            foreach (var row in VisibleCells(FFixedRows, FTopLeft.Y, info.Vert.FirstGridCell + info.Vert.GridCellCount))
            {
                foreach (var col in VisibleCells(FFixedCols, FTopLeft.X, info.Horz.FirstGridCell + info.Horz.GridCellCount))
                {
                    var rect = CellRect(col, row);
                    // Skips zero-size rectangles, as given for cells out of view or with a zero
                    // extent.
                    if (rect.Width <= 0 || rect.Height <= 0)
                    {
                        continue;
                    }

                    var state = new SetOf<TGridDrawStateEnum>();
                    var isFixed = col < FFixedCols || row < FFixedRows;
                    // Fixed cells never get the selected or focused state.
                    if (isFixed)
                    {
                        state.Add(TGridDrawStateEnum.gdFixed);
                    }
                    else
                    {
                        if (col >= sel.Left && col <= sel.Right && row >= sel.Top && row <= sel.Bottom)
                        {
                            state.Add(TGridDrawStateEnum.gdSelected);
                        }

                        if (col == FCurrent.X && row == FCurrent.Y)
                        {
                            state.Add(TGridDrawStateEnum.gdFocused);
                        }
                    }

                    var geometry = new RectangleGeometry(rect);
                    // The highlight fill goes to selected cells other than the focused one, which
                    // keeps the normal background and foreground.
                    if (state.Contains(TGridDrawStateEnum.gdSelected) && !state.Contains(TGridDrawStateEnum.gdFocused))
                    {
                        drawingContext.DrawGeometry(SystemColors.HighlightBrush, null, geometry);
                    }

                    // With goColClipping the subclass's drawing is clipped to the cell; otherwise
                    // it is not clipped.
                    var clip = FOptions.Contains(TGridOption.goColClipping);
                    if (clip)
                    {
                        drawingContext.PushClip(geometry);
                    }

                    DrawCell(col, row, geometry, state, drawingContext,
                        state.Contains(TGridDrawStateEnum.gdSelected) && !state.Contains(TGridDrawStateEnum.gdFocused) ? SystemColors.HighlightTextBrush : foreground);
                    if (clip)
                    {
                        drawingContext.Pop();
                    }

                    // Lines are drawn after the cell so its drawing cannot cover them; fixed cells
                    // use a black pen, the rest silver.
                    DrawGridLines(drawingContext, rect, isFixed ? fixedPen : linePen, isFixed);
                }
            }
        }

        private static IEnumerable<int> VisibleCells(int fixedCount, int first, int end)
        {
            for (var i = 0; i < fixedCount; i++)
            {
                yield return i;
            }

            for (var i = first; i < end; i++)
            {
                yield return i;
            }
        }

        private void DrawGridLines(DrawingContext drawingContext, Rect rect, Pen pen, bool isFixed)
        {
            if (pen == null)
            {
                return;
            }

            // Lines are centred half a line width past the right and bottom edges, filling the gap
            // that every geometry sum reserves; each cell draws only its own right and bottom
            // lines.
            var half = FGridLineWidth / 2.0;
            if (FOptions.Contains(isFixed ? TGridOption.goFixedVertLine : TGridOption.goVertLine))
            {
                drawingContext.DrawLine(pen, new Point(rect.Right + half, rect.Top), new Point(rect.Right + half, rect.Bottom + FGridLineWidth));
            }

            if (FOptions.Contains(isFixed ? TGridOption.goFixedHorzLine : TGridOption.goHorzLine))
            {
                drawingContext.DrawLine(pen, new Point(rect.Left, rect.Bottom + half), new Point(rect.Right + FGridLineWidth, rect.Bottom + half));
            }
        }

        #endregion

        #region Mouse and keyboard

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus is taken on any button, so keyboard navigation works after a click.
            if (!IsKeyboardFocusWithin)
            {
                Focus();
            }

            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var position = e.GetPosition(this);
            var coord = MouseCoord((int)position.X, (int)position.Y);
            // Clicks on fixed cells or past the last cell (-1) are ignored.
            if (coord.X < FFixedCols || coord.Y < FFixedRows)
            {
                return;
            }

            // Shift keeps the anchor and so extends the selection; MoveCurrent still collapses it
            // when goRangeSelect is off.
            MoveCurrent(coord.X, coord.Y, !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
            e.Handled = true;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // Three rows per event, in the wheel's direction only: a positive delta scrolls up by
            // 3 whatever its size.
            MoveTopLeft(FTopLeft.X, FTopLeft.Y - Math.Sign(e.Delta) * 3);
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var info = new TGridDrawInfo();
            CalcDrawInfo(ref info);
            var shift = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
            var ctrl = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            // The anchor stays only for Shift with range selection; Tab sets it again below.
            var moveAnchor = !(shift && FOptions.Contains(TGridOption.goRangeSelect));
            var col = FCurrent.X;
            var row = FCurrent.Y;
            // A page is the distance from the top row to the last fully visible row, at least 1:
            // TopRow 1 and LastFullVisibleCell 10 give 9.
            var pageRows = Math.Max(1, info.Vert.LastFullVisibleCell - FTopLeft.Y);
            switch (e.Key)
            {
                case Key.Up:
                    row--;
                    break;
                case Key.Down:
                    row++;
                    break;
                case Key.Left:
                    col--;
                    break;
                case Key.Right:
                    col++;
                    break;
                case Key.PageUp:
                    row -= pageRows;
                    break;
                case Key.PageDown:
                    row += pageRows;
                    break;
                case Key.Home:
                    // Home goes to the first scrollable column, and with Ctrl also to the first
                    // scrollable row; End likewise to the last.
                    col = FFixedCols;
                    if (ctrl)
                    {
                        row = FFixedRows;
                    }

                    break;
                case Key.End:
                    col = FColCount - 1;
                    if (ctrl)
                    {
                        row = FRowCount - 1;
                    }

                    break;
                case Key.Tab:
                    // Without goTabs, Tab is left unhandled for the rest of WPF to process.
                    if (!FOptions.Contains(TGridOption.goTabs))
                    {
                        return;
                    }

                    moveAnchor = true;
                    // Tab wraps to the previous or next row at the row ends; past the first or
                    // last scrollable row the key is left unhandled.
                    if (shift)
                    {
                        col--;
                        if (col < FFixedCols)
                        {
                            col = FColCount - 1;
                            row--;
                        }
                    }
                    else
                    {
                        col++;
                        if (col >= FColCount)
                        {
                            col = FFixedCols;
                            row++;
                        }
                    }

                    if (row < FFixedRows || row >= FRowCount)
                    {
                        return;
                    }

                    break;
                default:
                    return;
            }

            // Targets past the edges from arrows and paging are clamped inside MoveCurrent, so Up
            // on the first scrollable row stays on it.
            MoveCurrent(col, row, moveAnchor);
            e.Handled = true;
        }

        /// <summary>Keys typed in an inplace editor that the grid handles (arrows, tab, paging).</summary>
        public void CallKeyDown(KeyEventArgs e)
        {
            // Editors forward keys here so the grid's navigation runs as if the grid itself had
            // focus.
            OnKeyDown(e);
        }

        public void CallKeyUp(KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        public void CallTextInput(TextCompositionEventArgs e)
        {
            OnTextInput(e);
        }

        public void CallDoubleClick(MouseButtonEventArgs e)
        {
            OnMouseDoubleClick(e);
        }

        #endregion

        #region Editing

        /// <summary>Whether the cell's value may be typed over: an editing grid, outside the fixed cells.</summary>
        protected virtual bool CellEditable(int c, int r)
        {
            return FOptions.Contains(TGridOption.goEditing) && c >= FFixedCols && r >= FFixedRows;
        }

        public bool CanEditModify()
        {
            return CellEditable(FCurrent.X, FCurrent.Y);
        }

        public bool CanEditAcceptKey(char Key)
        {
            // Control characters such as Backspace or Enter are never accepted as typed keys.
            return CellEditable(FCurrent.X, FCurrent.Y) && !char.IsControl(Key);
        }

        /// <summary>Most characters the inplace editor takes (0: no limit).</summary>
        public virtual int GetEditLimit()
        {
            return 0;
        }

        public abstract string GetEditMask(int ACol, int ARow);

        public abstract string GetEditText(int ACol, int ARow);

        protected abstract void SetEditText(int ACol, int ARow, string Value);

        #endregion

        #region Hooks of the subclasses

        /// <summary>
        /// The grid has already filled the highlight for a selected cell, and it draws the lines
        /// afterwards; foregroundBrush is the highlight text brush for such cells.
        /// </summary>
        protected abstract void DrawCell(int ACol, int ARow, RectangleGeometry ARect, SetOf<TGridDrawStateEnum> AState, DrawingContext drawingContext, Brush foregroundBrush);

        /// <summary>
        /// Returning false vetoes a move of the current cell from mouse, keys, Col or Row; the
        /// Selection setter does not ask.
        /// </summary>
        protected abstract bool SelectCell(int ACol, int ARow);

        protected abstract void ColumnMoved(int FromIndex, int ToIndex);

        protected abstract void RowMoved(int FromIndex, int ToIndex);

        /// <summary>
        /// The default hooks only repaint; an override replaces that unless it calls the base.
        /// </summary>
        protected virtual void SelectionMoved(TGridRect OldSel)
        {
            InvalidateVisual();
        }

        protected virtual void TopLeftChanging()
        {
            InvalidateVisual();
        }

        protected virtual void TopLeftChanged(TGridDrawInfo DrawInfo)
        {
            // Keeps both bars on the new position when the scroll came from keys, the mouse wheel
            // or properties.
            FVertScrollBar.Value = FTopLeft.Y;
            FHorzScrollBar.Value = FTopLeft.X;
            InvalidateVisual();
        }

        protected virtual void ColWidthsChanged()
        {
            InvalidateGrid();
        }

        protected virtual void RowHeightsChanged()
        {
            InvalidateGrid();
        }

        /// <summary>A scroll bar moved: scroll the grid to its new position.</summary>
        protected virtual void ModifyScrollBar(ScrollBar ScrollBar, ScrollEventType ScrollCode, double Pos)
        {
            // Bar values are cell indices; rounding picks the nearest one and MoveTopLeft clamps
            // it. Every scroll event type, thumb dragging included, scrolls at once.
            var position = (int)Math.Round(Pos);
            if (ScrollBar.Orientation == Orientation.Vertical)
            {
                MoveTopLeft(FTopLeft.X, position);
            }
            else
            {
                MoveTopLeft(position, FTopLeft.Y);
            }
        }

        #endregion
    }
}
