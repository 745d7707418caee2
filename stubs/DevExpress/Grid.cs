// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// DevExpress.Xpf.Grid: the data grid, its table and card views, columns, row data and event arguments.
// Rows are addressed by row handle; here a row handle is the row's index in ItemsSource (no grouping).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Imitates the DevExpress WPF data grid so the code that uses it compiles. GridControl
    /// re-reads its rows from ItemsSource on every call, so a row handle, a list index and a
    /// visible index all name the same row. The views raise their events only from the methods
    /// shown here, such as ValidateFocusedRow, SelectRow and RaiseCellValueChanged. Grouping,
    /// editors and group expansion are mostly reduced to moving focus, setting flags or raising
    /// events.
    /// </summary>
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew,
        KeepOld,
        RemoveOld
    }

    public enum MultiSelectMode
    {
        None,
        Row,
        MultipleRow,
        Cell
    }

    public enum GridViewNavigationStyle
    {
        None,
        Row,
        Cell
    }

    public enum ExceptionMode
    {
        DisplayError,
        ThrowException,
        NoAction,
        Ignore
    }

    public enum IndicatorState
    {
        None,
        Focused,
        Changed,
        NewItemRow,
        Error
    }

    // Event handlers and arguments -------------------------------------------------------------------------

    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);

    public class CurrentItemChangedEventArgs : RoutedEventArgs
    {
        public CurrentItemChangedEventArgs(object source, object oldItem, object newItem)
            : base(null, source)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }
        public object NewItem { get; }
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }
        public object NewItem { get; }
    }

    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);

    public class RowEventArgs : RoutedEventArgs
    {
        public RowEventArgs(int rowHandle, object row)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; }
        public object Row { get; }
    }

    /// <summary>A cell's value: its row, the field name (Property) and the value.</summary>
    public class CellValue
    {
        public CellValue(object row, string property, object value)
        {
            Row = row;
            Property = property;
            Value = value;
        }

        public object Row { get; }
        public string Property { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CellValueChangedEventArgs : RowEventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, object row, GridColumn column, object value, object oldValue)
            : base(rowHandle, row)
        {
            Column = column;
            Value = value;
            OldValue = oldValue;
            Cell = new CellValue(row, column?.FieldName, value);
        }

        public GridColumn Column { get; }
        public CellValue Cell { get; }
        public object Value { get; }
        public object OldValue { get; }
    }

    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    /// <summary>ShowGridMenu: setting Handled keeps the grid's own menu closed.</summary>
    public class GridMenuEventArgs : RoutedEventArgs
    {
    }

    public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);

    /// <summary>ValidateRow: the handler reads Value (the row) and sets IsValid and ErrorContent.</summary>
    public class GridRowValidationEventArgs : RoutedEventArgs
    {
        public GridRowValidationEventArgs(int rowHandle, object value)
        {
            RowHandle = rowHandle;
            Value = value;
            IsValid = true;
        }

        public int RowHandle { get; }
        public object Row { get { return Value; } }
        public object Value { get; }
        public bool IsValid { get; set; }
        public object ErrorContent { get; set; }
    }

    public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);

    public class GridCellValidationEventArgs : GridRowValidationEventArgs
    {
        public GridCellValidationEventArgs(int rowHandle, CellValue cell, object value)
            : base(rowHandle, value)
        {
            Cell = cell;
        }

        public CellValue Cell { get; }
    }

    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    /// <summary>InvalidRowException: the handler chooses what to do with a row that failed validation.</summary>
    public class InvalidRowExceptionEventArgs : RowEventArgs
    {
        public InvalidRowExceptionEventArgs(int rowHandle, object row, string errorText)
            : base(rowHandle, row)
        {
            ErrorText = errorText;
            ExceptionMode = ExceptionMode.DisplayError;
        }

        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; }
    }

    public delegate void CanSelectRowEventHandler(object sender, CanSelectRowEventArgs e);

    public class CanSelectRowEventArgs : RowEventArgs
    {
        public CanSelectRowEventArgs(int rowHandle, object row)
            : base(rowHandle, row)
        {
            CanSelectRow = true;
        }

        public bool CanSelectRow { get; set; }
    }

    public delegate void CanUnselectRowEventHandler(object sender, CanUnselectRowEventArgs e);

    public class CanUnselectRowEventArgs : RowEventArgs
    {
        public CanUnselectRowEventArgs(int rowHandle, object row)
            : base(rowHandle, row)
        {
            CanUnselectRow = true;
        }

        public bool CanUnselectRow { get; set; }
    }

    public class DataSourceRefreshEventArgs : EventArgs
    {
    }

    // Row data ---------------------------------------------------------------------------------------------

    public class RowHandle
    {
        public RowHandle(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    /// <summary>What a row's template binds to: the row object and its handle.</summary>
    public class RowData : DependencyObject
    {
        public static readonly DependencyProperty RowProperty =
            DependencyProperty.Register(nameof(Row), typeof(object), typeof(RowData));

        public RowData(DataViewBase view, int rowHandle, object row)
        {
            View = view;
            RowHandle = new RowHandle(rowHandle);
            Row = row;
        }

        public DataViewBase View { get; }
        public RowHandle RowHandle { get; }

        public object Row
        {
            get { return GetValue(RowProperty); }
            set { SetValue(RowProperty, value); }
        }
    }

    /// <summary>A card of a CardView.</summary>
    public class CardData : RowData
    {
        public CardData(CardView view, int rowHandle, object row)
            : base(view, rowHandle, row)
        {
        }

        public bool IsExpanded
        {
            get { return ((CardView)View).IsCardExpanded(RowHandle.Value); }
        }
    }

    /// <summary>What an editing cell's template binds to: the cell value and its row.</summary>
    public class EditGridCellData : DependencyObject
    {
        public EditGridCellData(RowData rowData, object value)
        {
            RowData = rowData;
            Value = value;
        }

        public RowData RowData { get; }
        public object Row { get { return RowData?.Row; } }
        public object Value { get; set; }
    }

    // Columns ----------------------------------------------------------------------------------------------

    /// <summary>A column: header, width and visibility.</summary>
    public abstract class BaseColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register(nameof(Visible), typeof(bool), typeof(BaseColumn), new PropertyMetadata(true));
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(object), typeof(BaseColumn));
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register(nameof(Width), typeof(double), typeof(BaseColumn), new PropertyMetadata(double.NaN));

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public DataTemplate HeaderTemplate { get; set; }
    }

    /// <summary>A column bound to FieldName of the rows.</summary>
    public abstract class ColumnBase : BaseColumn
    {
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.Register(nameof(FieldName), typeof(string), typeof(ColumnBase));
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register(nameof(ReadOnly), typeof(bool), typeof(ColumnBase));

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public DataTemplate CellTemplate { get; set; }
        public BaseEditSettings EditSettings { get; set; }
    }

    public class GridColumn : ColumnBase
    {
        public static readonly DependencyProperty GroupIndexProperty =
            DependencyProperty.Register(nameof(GroupIndex), typeof(int), typeof(GridColumn), new PropertyMetadata(-1));
        public static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.Register(nameof(SortOrder), typeof(ColumnSortOrder), typeof(GridColumn), new PropertyMetadata(ColumnSortOrder.None));

        public int GroupIndex
        {
            get { return (int)GetValue(GroupIndexProperty); }
            set { SetValue(GroupIndexProperty, value); }
        }

        public ColumnSortOrder SortOrder
        {
            get { return (ColumnSortOrder)GetValue(SortOrderProperty); }
            set { SetValue(SortOrderProperty, value); }
        }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (var column in this)
                    if (column.FieldName == fieldName)
                        return column;
                return null;
            }
        }
    }

    public class GridSummaryItem : FrameworkContentElement
    {
        public string FieldName { get; set; }
    }

    // Grid control -----------------------------------------------------------------------------------------

    /// <summary>The base of the data controls: items, selection and the focused row.</summary>
    public abstract class DataControlBase : Control
    {
        public const int InvalidRowHandle = int.MinValue;

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(DataControlBase), new PropertyMetadata(null, OnItemsSourceChanged));
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));
        public static readonly DependencyProperty CurrentItemProperty =
            DependencyProperty.Register(nameof(CurrentItem), typeof(object), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentItemChanged));

        protected DataControlBase()
        {
            SelectedItems = new ObservableCollection<object>();
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public object CurrentItem
        {
            get { return GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        public ObservableCollection<object> SelectedItems { get; }

        public MultiSelectMode SelectionMode { get; set; }

        public event CurrentItemChangedEventHandler CurrentItemChanged;
        public event SelectedItemChangedEventHandler SelectedItemChanged;
        public event GridSelectionChangedEventHandler SelectionChanged;

        /// <summary>The rows of ItemsSource, in order.</summary>
        protected IList<object> Rows()
        {
            var rows = new List<object>();
            var source = ItemsSource as IEnumerable;
            if (source != null)
                foreach (object row in source)
                    rows.Add(row);
            return rows;
        }

        /// <summary>
        /// Counts every item of ItemsSource, rebuilt on each read; DevExpress counts only the rows
        /// left after filtering and also counts group rows.
        /// </summary>
        public int VisibleRowCount
        {
            get { return Rows().Count; }
        }

        public object GetRow(int rowHandle)
        {
            var rows = Rows();
            return rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;
        }

        public int GetRowHandleByListIndex(int listIndex)
        {
            return listIndex >= 0 && listIndex < Rows().Count ? listIndex : InvalidRowHandle;
        }

        /// <summary>
        /// Returns the visible index unchanged, within the list-index range check, unlike
        /// DevExpress, where sorting and filtering make a visible index and a row handle differ.
        /// </summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex)
        {
            return GetRowHandleByListIndex(visibleIndex);
        }

        public object GetRowByListIndex(int listIndex)
        {
            return GetRow(GetRowHandleByListIndex(listIndex));
        }

        public void SelectItem(int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row != null && !SelectedItems.Contains(row))
            {
                SelectedItems.Add(row);
                SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
            }
        }

        public void UnselectAll()
        {
            SelectedItems.Clear();
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            control.SelectedItems.Clear();
            control.CurrentItem = control.GetRow(0);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            control.SelectedItemChanged?.Invoke(control, new SelectedItemChangedEventArgs(e.OldValue, e.NewValue));
            if (e.NewValue != null)
                control.CurrentItem = e.NewValue;
        }

        private static void OnCurrentItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            control.CurrentItemChanged?.Invoke(control, new CurrentItemChangedEventArgs(control, e.OldValue, e.NewValue));
        }
    }

    /// <summary>The grid: columns, a view (TableView or CardView) and the rows of ItemsSource.</summary>
    public partial class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register(nameof(View), typeof(DataViewBase), typeof(GridControl), new PropertyMetadata(null, OnViewChanged));

        public GridControl()
        {
            Columns = new GridColumnCollection();
            View = new TableView();
        }

        public GridColumnCollection Columns { get; }

        public DataViewBase View
        {
            get { return (DataViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }

        public event RowEventHandler GroupRowExpanded;

        public object GetFocusedRow()
        {
            return View == null ? CurrentItem : GetRow(View.FocusedRowHandle);
        }

        /// <summary>Without grouping no handle is a group row.</summary>
        public bool IsGroupRowHandle(int rowHandle)
        {
            return rowHandle < 0 && rowHandle != InvalidRowHandle;
        }

        /// <summary>The handle of the first row whose column value equals value, or InvalidRowHandle.</summary>
        public int FindRowByValue(ColumnBase column, object value)
        {
            var rows = Rows();
            for (int i = 0; i < rows.Count; i++)
                if (Equals(GetCellValue(rows[i], column.FieldName), value))
                    return i;
            return InvalidRowHandle;
        }

        /// <summary>The value of a row's field: a DataRowView column or a property of the row object.</summary>
        public static object GetCellValue(object row, string fieldName)
        {
            // Static here and taking the row object itself; DevExpress's GridControl.GetCellValue
            // takes a row handle and reads the value through the grid. A DataRowView without that
            // column, or a row type without a public property of that name, gives null.
            if (row == null || string.IsNullOrEmpty(fieldName))
                return null;
            var dataRow = row as System.Data.DataRowView;
            if (dataRow != null)
                return dataRow.Row.Table.Columns.Contains(fieldName) ? dataRow[fieldName] : null;
            var property = row.GetType().GetProperty(fieldName);
            return property?.GetValue(row);
        }

        /// <summary>
        /// Returns the data row at index -rowHandle - 1 (handle -1 gives row 0, handle -3 gives row
        /// 2), not the grouped column's value that DevExpress returns for a group row.
        /// </summary>
        public object GetGroupRowValue(int rowHandle)
        {
            return IsGroupRowHandle(rowHandle) ? GetRow(-rowHandle - 1) : null;
        }

        /// <summary>
        /// Collapses nothing and only moves focus from a negative handle to row 0, where DevExpress
        /// collapses every group row.
        /// </summary>
        public void CollapseAllGroups()
        {
            if (View != null && IsGroupRowHandle(View.FocusedRowHandle))
                View.FocusedRowHandle = 0;
        }

        /// <summary>
        /// Expands nothing and only raises GroupRowExpanded with the row from GetGroupRowValue,
        /// where DevExpress expands the group row before raising the event.
        /// </summary>
        public void ExpandGroupRow(int rowHandle)
        {
            GroupRowExpanded?.Invoke(this, new RowEventArgs(rowHandle, GetGroupRowValue(rowHandle)));
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = e.NewValue as DataViewBase;
            if (view != null)
                view.Grid = (GridControl)d;
        }
    }

    // Views ------------------------------------------------------------------------------------------------

    /// <summary>A view of a grid: the focused row, editing and the grid menu.</summary>
    public abstract class DataViewBase : Control
    {
        public static readonly DependencyProperty FocusedRowHandleProperty =
            DependencyProperty.Register(nameof(FocusedRowHandle), typeof(int), typeof(DataViewBase), new PropertyMetadata(0, OnFocusedRowHandleChanged));
        public static readonly DependencyProperty AllowEditingProperty =
            DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));

        public GridControl Grid { get; internal set; }

        public int FocusedRowHandle
        {
            get { return (int)GetValue(FocusedRowHandleProperty); }
            set { SetValue(FocusedRowHandleProperty, value); }
        }

        public bool AllowEditing
        {
            get { return (bool)GetValue(AllowEditingProperty); }
            set { SetValue(AllowEditingProperty, value); }
        }

        public GridViewNavigationStyle NavigationStyle { get; set; }
        public bool IsEditing { get; private set; }

        public event GridMenuEventHandler ShowGridMenu;
        public event CellValueChangedEventHandler CellValueChanged;
        public event EventHandler<DataSourceRefreshEventArgs> DataSourceRefresh;

        /// <summary>
        /// Opens no editor and only sets IsEditing to AllowEditing, where DevExpress activates the
        /// editor of the focused cell.
        /// </summary>
        public void ShowEditor()
        {
            IsEditing = AllowEditing;
        }

        /// <summary>Ends the edit of the focused cell; true when nothing was left unsaved.</summary>
        public bool CommitEditing()
        {
            // Runs no validation and posts no edited value, so it always returns true; DevExpress
            // validates the edited cell and returns false when validation fails.
            IsEditing = false;
            return true;
        }

        /// <summary>Tells a cell change to the CellValueChanged handlers.</summary>
        public void RaiseCellValueChanged(GridColumn column, object value, object oldValue)
        {
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(FocusedRowHandle, Grid?.GetRow(FocusedRowHandle), column, value, oldValue));
        }

        /// <summary>Opens the grid menu unless a ShowGridMenu handler handles it.</summary>
        public bool RaiseShowGridMenu()
        {
            var args = new GridMenuEventArgs();
            ShowGridMenu?.Invoke(this, args);
            return !args.Handled;
        }

        /// <summary>Re-reads ItemsSource and tells the DataSourceRefresh handlers.</summary>
        public Task RefreshDataSourceAsync()
        {
            if (Grid != null)
            {
                object source = Grid.ItemsSource;
                Grid.ItemsSource = null;
                Grid.ItemsSource = source;
            }
            DataSourceRefresh?.Invoke(this, new DataSourceRefreshEventArgs());
            return Task.CompletedTask;
        }

        private static void OnFocusedRowHandleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (DataViewBase)d;
            if (view.Grid != null)
                view.Grid.CurrentItem = view.Grid.GetRow((int)e.NewValue);
        }
    }

    /// <summary>A grid view: group panel, row validation and row selection rules.</summary>
    public abstract class GridViewBase : DataViewBase
    {
        public bool ShowGroupPanel { get; set; } = true;

        public event GridRowValidationEventHandler ValidateRow;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event CanSelectRowEventHandler CanSelectRow;
        public event CanUnselectRowEventHandler CanUnselectRow;

        /// <summary>Validates the focused row; when a handler rejects it, InvalidRowException decides what follows.</summary>
        public bool ValidateFocusedRow()
        {
            object row = Grid?.GetRow(FocusedRowHandle);
            var args = new GridRowValidationEventArgs(FocusedRowHandle, row);
            ValidateRow?.Invoke(this, args);
            if (args.IsValid)
                return true;
            var exception = new InvalidRowExceptionEventArgs(FocusedRowHandle, row, Convert.ToString(args.ErrorContent));
            InvalidRowException?.Invoke(this, exception);
            return exception.ExceptionMode == ExceptionMode.Ignore;
        }

        /// <summary>Selects the row when the CanSelectRow handlers allow it.</summary>
        public void SelectRow(int rowHandle)
        {
            var args = new CanSelectRowEventArgs(rowHandle, Grid?.GetRow(rowHandle));
            CanSelectRow?.Invoke(this, args);
            if (args.CanSelectRow)
                Grid?.SelectItem(rowHandle);
        }

        /// <summary>Unselects the row when the CanUnselectRow handlers allow it.</summary>
        public void UnselectRow(int rowHandle)
        {
            var args = new CanUnselectRowEventArgs(rowHandle, Grid?.GetRow(rowHandle));
            CanUnselectRow?.Invoke(this, args);
            if (args.CanUnselectRow && Grid != null)
                Grid.SelectedItems.Remove(args.Row);
        }
    }

    /// <summary>The grid as a table of rows and columns.</summary>
    public partial class TableView : GridViewBase
    {
        public Style CellStyle { get; set; }
        public Style ColumnHeaderStyle { get; set; }
        public Style RowStyle { get; set; }
        public DataTemplate GroupValueTemplate { get; set; }
        public double IndicatorWidth { get; set; }
        public bool ShowHorizontalLines { get; set; } = true;
        public bool AutoWidth { get; set; }
    }

    /// <summary>The grid as cards that expand and collapse.</summary>
    public class CardView : GridViewBase
    {
        private readonly HashSet<int> collapsed = new HashSet<int>();

        public DataTemplate CardHeaderTemplate { get; set; }

        public bool IsCardExpanded(int rowHandle)
        {
            return !collapsed.Contains(rowHandle);
        }

        public void ExpandCard(int rowHandle)
        {
            collapsed.Remove(rowHandle);
        }

        public void CollapseCard(int rowHandle)
        {
            collapsed.Add(rowHandle);
        }

        public void ExpandAllCards()
        {
            collapsed.Clear();
        }

        public void CollapseAllCards()
        {
            if (Grid == null)
                return;
            for (int i = 0; i < Grid.VisibleRowCount; i++)
                collapsed.Add(i);
        }

        /// <summary>Moves the focus to a row.</summary>
        public void MoveFocusedRow(int visibleIndex)
        {
            FocusedRowHandle = Grid == null ? visibleIndex : Grid.GetRowHandleByVisibleIndex(visibleIndex);
        }
    }

    // Visual parts that styles target ---------------------------------------------------------------------

    public class RowControl : Control
    {
    }

    public class LightweightCellEditor : Control
    {
    }

    public class BaseGridHeader : ContentControl
    {
    }
}
