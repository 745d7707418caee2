using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using DevExpress.Xpf.Grid;
using SynchroStudio.Synchro.ViewModels;

namespace SynchroStudio.Synchro.Views.ATMS
{
    /// <summary>
    /// A grid turned on its side (used by the ATMS import view and VerticalControl): each field of the records in
    /// ItemsSource is a row (VerticalRow, named after the field, with its label and cell template), each record a
    /// column (VerticalColumn). The rows follow the fields of the current source; RefreshData builds the rows and the
    /// columns again (after a row was collapsed or expanded).
    /// </summary>
    public class VerticalGridControl : GridControl
    {
        private readonly VerticalRowsCollection FRows = new VerticalRowsCollection();
        private object FRowsSource;

        /// <summary>The rows of the grid, one per field of the records in ItemsSource.</summary>
        public new VerticalRowsCollection Rows
        {
            get
            {
                // Rows are rebuilt only when ItemsSource is a different object from the one they
                // were built from; changes inside the same source need an explicit RefreshData. A
                // rebuild drops any RowSettings or CellTemplate set before it.
                if (!ReferenceEquals(FRowsSource, ItemsSource))
                {
                    RefreshData();
                }
                return FRows;
            }
        }

        public void RefreshData()
        {
            FRowsSource = ItemsSource;
            FRows.Clear();
            foreach (string field in FieldNames(ItemsSource))
            {
                FRows.Add(new VerticalRow(this) { RowName = field, RowSettings = new TGridColumn { fLabel = field, fIsReadOnly = true } });
            }
            Columns.Clear();
            // Counts by walking the whole source; a null or non-enumerable source gives no
            // columns.
            int count = (ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
            for (int i = 0; i < count; i++)
            {
                // Column i binds to the i-th record through the indexer path "[i]" and is headed i
                // + 1, so the first record shows as 1.
                Columns.Add(new VerticalColumn { FieldName = "[" + i + "]", Header = (i + 1).ToString(), ColumnSettings = new TGridRow() });
            }
        }

        // The fields of the records: a data view's columns, else the properties of the first record.
        private static string[] FieldNames(object aSource)
        {
            if (aSource is DataView view)
            {
                return view.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            }
            // A source that is not a DataView and has no records gives no rows. A DataView gives
            // its columns even when it has no records.
            object first = (aSource as IEnumerable)?.Cast<object>().FirstOrDefault();
            return first == null ? new string[0]
                : TypeDescriptor.GetProperties(first).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
        }
    }
}
