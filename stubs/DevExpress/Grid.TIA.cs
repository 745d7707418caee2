// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// The grid and check-box members that the TIA window (TfrmTIA) uses: total summaries (the sum of a column over the grid's rows), the focused row's data, the cell-changing event, group footers, and a check edit's Checked/Unchecked events.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Grid;

namespace DevExpress.Xpf.Grid
{
    public partial class GridControl
    {
        /// <summary>The grid's total summaries (each the sum of its column).</summary>
        public ObservableCollection<GridSummaryItem> TotalSummary { get; } = new ObservableCollection<GridSummaryItem>();

        /// <summary>The sum of the item's column over the grid's rows (null when the item has no column).</summary>
        public object GetTotalSummaryValue(GridSummaryItem item)
        {
            if (item == null || string.IsNullOrEmpty(item.FieldName) || !(ItemsSource is IEnumerable rows))
                return null;
            decimal sum = 0m;
            foreach (object row in rows)
            {
                object value = GetCellValue(row, item.FieldName);
                if (value != null && !(value is DBNull))
                    sum += Convert.ToDecimal(value);
            }
            return sum;
        }

        /// <summary>Shows the summaries again (they are worked out when read).</summary>
        public void UpdateGroupSummary()
        {
            InvalidateVisual();
        }
    }

    public partial class TableView
    {
        /// <summary>Raised before an edited cell's value is taken; a handler setting Handled keeps the old value.</summary>
        public event CellValueChangedEventHandler CellValueChanging;

        public bool ShowGroupFooters { get; set; }

        /// <summary>The focused row's data (its handle and row object).</summary>
        public RowData FocusedRowData
        {
            get { return new RowData(this, FocusedRowHandle, Grid?.GetRow(FocusedRowHandle)); }
        }

        /// <summary>Ends the cell's editing, keeping its value.</summary>
        public void CloseEditor()
        {
            CommitEditing();
        }
    }
}

namespace DevExpress.Xpf.Editors
{
    public partial class CheckEdit
    {
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public CheckEdit()
        {
            EditValueChanged += (sender, e) =>
            {
                if (e.NewValue as bool? == true)
                    Checked?.Invoke(this, new RoutedEventArgs());
                else
                    Unchecked?.Invoke(this, new RoutedEventArgs());
            };
        }
    }
}
