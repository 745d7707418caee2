/*
 * Extends TDrawGrid2 with sparse text and object storage per cell: FData holds one
 * TStringSparseList per row, indexed by column, and FCols and FRows cache TStringGridStrings2
 * views of whole columns and rows, created on first use. Writes through Cells and Objects create
 * the row storage and both views, then repaint the cell at once or, between SetUpdateState(true)
 * and SetUpdateState(false), repaint the whole grid once. Edits from the inline editor are
 * bracketed by FEditUpdate so writing the value does not invalidate the editor itself. Row and
 * column moves reorder the stored data before the base grid handles them.
 */
using System;
using System.Windows.Media;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using System.Windows;
using System.Collections.Generic;

namespace SynchroStudio.Synchro
{
    public class TStringGrid2 : TDrawGrid2
    {
        // Vars
        internal TSparseList FData;
        internal TSparseList FRows;
        internal TSparseList FCols;
        /// <summary>
        /// While true, cell changes only set FNeedsUpdating instead of invalidating each cell.
        /// </summary>
        internal bool FUpdating;
        internal bool FNeedsUpdating;
        /// <summary>
        /// Nesting counter that is non-zero while SetEditText writes a value from the editor.
        /// </summary>
        internal int FEditUpdate;

        void DisableEditUpdate()
        {
            FEditUpdate++;
        }
        void EnableEditUpdate()
        {
            FEditUpdate--;
        }
        /// <summary>
        /// Picks list granularity from the grid size at construction: more than 512 columns or more
        /// than 255 rows selects spaLarge. FData and FRows share the row-based quantum and FCols
        /// uses the column-based one; lists that already exist are kept.
        /// </summary>
        void Initialize()
        {
            TSPAQuantum Quantum = TSPAQuantum.spaSmall;
            if (FCols == null)
            {
                if (ColCount > 512)
                {
                    Quantum = TSPAQuantum.spaLarge;
                }
                else
                {
                    Quantum = TSPAQuantum.spaSmall;
                }
                FCols = new TSparseList(Quantum);
            }
            if (RowCount > 255)
            {
                Quantum = TSPAQuantum.spaLarge;
            }
            else
            {
                Quantum = TSPAQuantum.spaSmall;
            }
            if (FRows == null)
                FRows = new TSparseList(Quantum);
            if (FData == null)
                FData = new TSparseList(Quantum);
        }
        void Update(int ACol, int ARow)
        {
            if (!FUpdating)
                InvalidateCell(ACol, ARow);
            else
                FNeedsUpdating = true;
            // The editor is refreshed only for the focused cell, and only when the change did not
            // come from the editor itself.
            if ((ACol == Col && ARow == Row && (FEditUpdate == 0)))
                InvalidateEditor();
        }

        public void SetUpdateState(bool Updating)
        {
            FUpdating = Updating;
            // Leaving update mode repaints the whole grid once if any change was deferred, then
            // clears the flag.
            if ((!Updating && FNeedsUpdating == true))
            {
                InvalidateGrid();
                FNeedsUpdating = false;
            }
        }

        string GetCells(int ACol, int ARow)
        {
            string Result = string.Empty;
            var Data = (TStringSparseList)FData[ARow];
            // Rows never written have no storage and read as an empty string; GetObjects returns
            // null for them in the same way.
            if (Data == null)
            {
                Result = string.Empty;
            }
            else
            {
                Result = Data[ACol];
            }
            return Result;
        }
        TStrings GetCols(int Index)
        {
            var Result = new TStrings();
            // Reading a column or row view creates and caches it if it does not exist yet.
            return EnsureColRow(Index, true);
        }
        object GetObjects(int ACol, int ARow)
        {
            object Result = new object();
            var Data = (TStringSparseList)FData[ARow];
            if (Data == null)
            {
                Result = null;
            }
            else
            {
                Result = Data.Objects[ACol].Value;
            }
            return Result;
        }
        TStrings GetRows(int Index)
        {
            var Result = new TStrings();
            return EnsureColRow(Index, false);
        }
        void SetCells(int ACol, int ARow, string Value)
        {
            // Creates the row storage if needed and registers the column and row views, then
            // repaints or defers through Update.
            EnsureDataRow(ARow)[ACol] = Value;
            EnsureColRow(ACol, true);
            EnsureColRow(ARow, false);
            Update(ACol, ARow);
        }
        void SetCols(int Index, TStrings Value)
        {
            EnsureColRow(Index, true).Assign(Value);
        }
        void SetObjects(int ACol, int ARow, object Value)
        {
            // KeyValuePair is immutable, so the pair is rebuilt with the existing key and only the
            // value replaced.
            EnsureDataRow(ARow).Objects[ACol] = new KeyValuePair<int, object> (EnsureDataRow(ARow).Objects[ACol].Key, Value);

            EnsureColRow(ACol, true);
            EnsureColRow(ARow, false);
            Update(ACol, ARow);
        }
        void SetRows(int Index, TStrings Value)
        {
            EnsureColRow(Index, false).Assign(Value);
        }
        TStringGridStrings2 EnsureColRow(int Index, bool IsCol)
        {
            TStringGridStrings2 Result;
            int IsColRow = 0;
            TSparseList IsColRowList;
            if (IsCol)
            {
                IsColRowList = FCols;
            }
            else
            {
                IsColRowList = FRows;
            }
            Result = (TStringGridStrings2)IsColRowList[Index];
            if ((Result == null))
            {
                if (IsCol)
                {
                    // Views encode their line in one signed number: column i becomes -(i + 1) and
                    // row i becomes i + 1, so column 0 is -1 and row 0 is 1, leaving 0 for a view
                    // with no line.
                    IsColRow = -Index - 1;
                }
                else
                {
                    IsColRow = Index + 1;
                }
                Result = new TStringGridStrings2(this, IsColRow);
                IsColRowList[Index] = Result;
            }
            return Result;
        }
        TStringSparseList EnsureDataRow(int ARow)
        {
            TStringSparseList Result = (TStringSparseList)FData[ARow];
            if ((Result == null))
            {
                TSPAQuantum Quantum;
                // Each row list is indexed by column, so its granularity follows the column count.
                if (ColCount > 512)
                {
                    Quantum = TSPAQuantum.spaLarge;
                }
                else
                {
                    Quantum = TSPAQuantum.spaSmall;
                }
                Result = new TStringSparseList(Quantum);
                FData[ARow] = Result;
            }
            return Result;
        }


        protected override void ColumnMoved(int FromIndex, int ToIndex)
        {
            Func<int, TStringSparseList, int> ColumnMoved_MoveColData = new Func<int, TStringSparseList, int>((Index, ARow) =>
            {
                int r = 0;
                ARow.List.Move( FromIndex,  ToIndex);
                return r;
            });

            // Only rows below RowCount that have storage are touched; in each, the entry moves
            // from FromIndex to ToIndex so cell text follows its column.
            for (int i = 0; i < RowCount; i++)
            {
                var DataRow = (TStringSparseList)FData[i];
                if (DataRow != null)
                    ColumnMoved_MoveColData(i, DataRow);
            }
            this.InvalidateVisual();
            base.ColumnMoved(FromIndex, ToIndex);
        }

        protected override void DrawCell(int ACol, int ARow, RectangleGeometry ARect, 
            SetOf<TGridDrawStateEnum> AState, DrawingContext drawingContext, Brush foregroundBrush)
        {
            Action<int, int, RectangleGeometry, SetOf<TGridDrawStateEnum>> DrawCellText = 
                (DrawCellText_ACol, 
                DrawCellText_ARow, 
                DrawCellText_ARect, 
                DrawCellText_AState) =>
            {
                string S = string.Empty;
                var formattedText = new FormattedText(
                    S = Cells[DrawCellText_ACol, DrawCellText_ARow].ToString(),
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                    FontSize, foregroundBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

                DrawingHelper.TextOut(DrawCellText_ARect, drawingContext, Brushes.Transparent, formattedText,
                    new Point(DrawCellText_ARect.Rect.X + 2, DrawCellText_ARect.Rect.Y + 2));
            };

            // Default text is drawn 2 pixels in from the cell's top-left corner, before the base
            // drawing runs.
            if (DefaultDrawing)
                DrawCellText(ACol, ARow, ARect, AState);
            
            base.DrawCell(ACol, ARow, ARect, AState, drawingContext, foregroundBrush);
        }

        public override string GetEditText(int ACol, int ARow)
        {
            string Result = string.Empty;
            Result = Cells[ACol, ARow].ToString();
            // A handler may replace the text offered to the editor through the ref argument.
            if (FOnGetEditText != null)
                FOnGetEditText(this, ACol, ARow, ref Result);
            return Result;
        }
        protected override void SetEditText(int ACol, int ARow, string value)
        {
            // The counter keeps Update from invalidating the editor while its own value is
            // written, and finally restores it even if the write throws. An unchanged value is not
            // written, so it triggers no repaint.
            DisableEditUpdate();
            try
            {
                if (value != Cells[ACol, ARow])
                    Cells[ACol, ARow] = value;
            }
            finally
            {
                EnableEditUpdate();
            }
            base.SetEditText(ACol, ARow, value);
        }

        protected override void RowMoved(int FromIndex, int ToIndex)
        {
            // Only the row's stored cell data in FData moves before the base grid handles the
            // move.
            FData.Move(FromIndex, ToIndex);
            this.InvalidateVisual();
            base.RowMoved(FromIndex, ToIndex);
        }

        #region The Rest of the functional methods.

        public TStringGrid2()
        {
            Initialize();
        }

        public DoubleIndexedProperty<int, int, string> Cells
        {
            // Each access builds a new wrapper around GetCells and SetCells, so Cells[c, r] reads
            // or writes the cell at column c, row r.
            get { return new DoubleIndexedProperty<int, int, string>(GetCells, SetCells); }
        }

        public IndexedProperty<int, TStrings> Cols
        {
            get { return new IndexedProperty<int, TStrings>(GetCols, SetCols); }
        }

        public DoubleIndexedProperty<int, int, object> Objects
        {
            get { return new DoubleIndexedProperty<int, int, object>(GetObjects, SetObjects); }
        }
        public IndexedProperty<int, TStrings> Rows
        {
            get { return new IndexedProperty<int, TStrings>(GetRows, SetRows); }
        }

        #endregion

    }
}
