/*
 * Describes one row of a SynchroGrid as a DependencyObject. It carries a bindable label, cell
 * templates, and alignment and font settings, plus three events that let owners decide each cell's
 * style, default value and validity. Inner rows are not drawn by a nested grid: they are spliced
 * into the grid's flat Rows list directly after the parent while IsCollapsed is false, and pulled
 * out again when it becomes true. The InnerRows collection, a snapshot of its last contents, the
 * Grid reference and IsCollapsed are the shared state every change handler reads. The parent
 * should already be in Grid.Rows before its children are inserted, since their position is
 * computed from its index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using SynchroStudioCore.Models;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows;

public class SynchroGridRow : DependencyObject
{
    /// <summary>
    /// This is declared first because static initializers run in textual order and the font
    /// defaults below read from it. It is loaded once and shared by every row.
    /// </summary>
    public static readonly ResourceDictionary StyleResources = new ResourceDictionary
    {
        Source = new Uri("/SynchroStudio;component/Common/UI/Styles/SynchroStyle.xaml", UriKind.Relative)
    };

    public static readonly DependencyProperty RowLabelProperty =
        DependencyProperty.Register("RowLabel", typeof(string), typeof(SynchroGridRow));

    public static readonly DependencyProperty RowTooltipProperty =
        DependencyProperty.Register("RowTooltip", typeof(string), typeof(SynchroGridRow));

    public static readonly DependencyProperty FieldNameProperty =
        DependencyProperty.Register("FieldName", typeof(string), typeof(SynchroGridRow));

    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SynchroGridRow), new PropertyMetadata(false));

    public static readonly DependencyProperty IsGroupRowProperty =
        DependencyProperty.Register("IsGroupRow", typeof(bool), typeof(SynchroGridRow), new PropertyMetadata(false));

    public static readonly DependencyProperty IsCommitImmediatelyProperty =
        DependencyProperty.Register("IsCommitImmediately", typeof(bool), typeof(SynchroGridRow),
            new PropertyMetadata(false));

    /// <summary>
    /// Rows start collapsed, so inner rows enter the grid only after IsCollapsed is set to false.
    /// </summary>
    public static readonly DependencyProperty IsCollapsedProperty =
        DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(SynchroGridRow),
            new PropertyMetadata(true, IsCollapsedPropertyChanged));

    public static readonly DependencyProperty CellTemplateProperty =
        DependencyProperty.Register("CellTemplate", typeof(ControlTemplate), typeof(SynchroGridRow));

    public static readonly DependencyProperty EditCellTemplateProperty =
        DependencyProperty.Register("EditCellTemplate", typeof(ControlTemplate), typeof(SynchroGridRow));

    public static readonly DependencyProperty HorizontalContentAlignmentProperty =
        DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(SynchroGridRow),
            new PropertyMetadata(HorizontalAlignment.Right));

    public static readonly DependencyProperty VerticalContentAlignmentProperty =
        DependencyProperty.Register("VerticalContentAlignment", typeof(VerticalAlignment), typeof(SynchroGridRow),
            new PropertyMetadata(VerticalAlignment.Center));

    public static readonly DependencyProperty ValueConverterProperty =
        DependencyProperty.Register("ValueConverter", typeof(IValueConverter), typeof(SynchroGridRow));

    public static readonly DependencyProperty PaddingProperty =
        DependencyProperty.Register("Padding", typeof(Thickness), typeof(SynchroGridRow),
            new PropertyMetadata(new Thickness(0, 0, 13, 0)));

    public static readonly DependencyProperty ForegroundProperty =
        DependencyProperty.Register("Foreground", typeof(Brush), typeof(SynchroGridRow),
            new PropertyMetadata(Brushes.Black));

    /// <summary>
    /// Changing this property moves the collection-changed subscription and rebuilds the row's
    /// children in the grid, as handled by InnerRowsPropertyChanged.
    /// </summary>
    public static readonly DependencyProperty InnerRowsProperty =
        DependencyProperty.Register("InnerRows", typeof(ObservableCollection<SynchroGridRow>),
            typeof(SynchroGridRow), new PropertyMetadata(null, InnerRowsPropertyChanged));

    /// <summary>
    /// The change handlers keep this in step with the InnerRows count, and UpdateRowsVisibility
    /// checks it before touching the grid.
    /// </summary>
    public static readonly DependencyProperty HasInnerRowsProperty =
        DependencyProperty.Register("HasInnerRows", typeof(bool), typeof(SynchroGridRow),
            new PropertyMetadata(false));

    /// <summary>
    /// Set to true when this row is inserted under a parent and back to false when it is removed.
    /// </summary>
    public static readonly DependencyProperty HasParentRowProperty =
        DependencyProperty.Register("HasParentRow", typeof(bool), typeof(SynchroGridRow),
            new PropertyMetadata(false));

    public static readonly DependencyProperty GridProperty =
        DependencyProperty.Register("Grid", typeof(SynchroGrid), typeof(SynchroGridRow),
            new PropertyMetadata(null, GridPropertyChanged));

    /// <summary>
    /// The default is looked up by key in StyleResources when the type is initialised, and every
    /// row that does not set its own value shares it.
    /// </summary>
    public static readonly DependencyProperty DataOverridenFontFamilyProperty =
        DependencyProperty.Register(nameof(DataOverridenFontFamily), typeof(FontFamily), typeof(SynchroGridRow),
            new PropertyMetadata(StyleResources["LatoFont"]));

    public static readonly DependencyProperty DataOverridenFontSizeProperty =
        DependencyProperty.Register(nameof(DataOverridenFontSize), typeof(double), typeof(SynchroGridRow),
            new PropertyMetadata(11.0d));

    public static readonly DependencyProperty DataOverridenFontStyleProperty =
        DependencyProperty.Register(nameof(DataOverridenFontStyle), typeof(FontStyle), typeof(SynchroGridRow),
            new PropertyMetadata(FontStyles.Normal));

    public static readonly DependencyProperty DataOverridenFontWeightProperty =
        DependencyProperty.Register(nameof(DataOverridenFontWeight), typeof(FontWeight), typeof(SynchroGridRow),
            new PropertyMetadata(FontWeights.Normal));

    /// <summary>
    /// A default value in metadata is a single instance, shared by every row that does not assign
    /// its own brush.
    /// </summary>
    public static readonly DependencyProperty DataOverridenForegroundProperty =
        DependencyProperty.Register(nameof(DataOverridenForeground), typeof(Brush), typeof(SynchroGridRow),
            new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0xde, 0x33, 0x48))));

    public static readonly DependencyProperty ReadOnlyForegroundProperty =
        DependencyProperty.Register(nameof(ReadOnlyForeground), typeof(Brush), typeof(SynchroGridRow),
            new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0x14, 0x5e, 0xd4))));

    public static readonly DependencyProperty ReadOnlyFontFamilyProperty =
        DependencyProperty.Register(nameof(ReadOnlyFontFamily), typeof(FontFamily), typeof(SynchroGridRow),
            new PropertyMetadata(StyleResources["SourceSansProFont"]));

    public static readonly DependencyProperty ReadOnlyFontSizeProperty =
        DependencyProperty.Register(nameof(ReadOnlyFontSize), typeof(double), typeof(SynchroGridRow),
            new PropertyMetadata(13d));

    public static readonly DependencyProperty ReadOnlyFontWeightProperty =
        DependencyProperty.Register(nameof(ReadOnlyFontWeight), typeof(FontWeight), typeof(SynchroGridRow),
            new PropertyMetadata(FontWeights.SemiBold));

    public static readonly DependencyProperty ReadOnlyFontStyleProperty =
        DependencyProperty.Register(nameof(ReadOnlyFontStyle), typeof(FontStyle), typeof(SynchroGridRow),
            new PropertyMetadata(FontStyles.Italic));

    public static readonly DependencyProperty TagProperty =
        DependencyProperty.Register(nameof(Tag), typeof(object), typeof(SynchroGridRow));

    /// <summary>
    /// Copy of InnerRows as of the last change. A Reset notification carries no old items, so this
    /// copy is the only record of which rows must be pulled out of the grid.
    /// </summary>
    private List<SynchroGridRow> _innerRowsSnapshot;

    public SynchroGridRow()
    {
        // Assigning through the property fires InnerRowsPropertyChanged, so every row starts
        // subscribed to its own collection with a non-null snapshot. With no Grid and no items,
        // nothing is moved.
        InnerRows = new ObservableCollection<SynchroGridRow>();
    }

    public ObservableCollection<SynchroGridRow> InnerRows
    {
        get => (ObservableCollection<SynchroGridRow>)GetValue(InnerRowsProperty);
        set => SetValue(InnerRowsProperty, value);
    }

    public bool HasInnerRows
    {
        get => (bool)GetValue(HasInnerRowsProperty);
        private set => SetValue(HasInnerRowsProperty, value);
    }

    public bool HasParentRow
    {
        get => (bool)GetValue(HasParentRowProperty);
        private set => SetValue(HasParentRowProperty, value);
    }

    public string RowLabel
    {
        get => (string)GetValue(RowLabelProperty);
        set => SetValue(RowLabelProperty, value);
    }

    public string RowTooltip
    {
        get => (string)GetValue(RowTooltipProperty);
        set => SetValue(RowTooltipProperty, value);
    }

    public string FieldName
    {
        get => (string)GetValue(FieldNameProperty);
        set => SetValue(FieldNameProperty, value);
    }

    public ControlTemplate CellTemplate
    {
        get => (ControlTemplate)GetValue(CellTemplateProperty);
        set => SetValue(CellTemplateProperty, value);
    }

    public ControlTemplate EditCellTemplate
    {
        get => (ControlTemplate)GetValue(EditCellTemplateProperty);
        set => SetValue(EditCellTemplateProperty, value);
    }

    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    public bool IsGroupRow
    {
        get => (bool)GetValue(IsGroupRowProperty);
        set => SetValue(IsGroupRowProperty, value);
    }

    public bool IsCommitImmediately
    {
        get => (bool)GetValue(IsCommitImmediatelyProperty);
        set => SetValue(IsCommitImmediatelyProperty, value);
    }

    public bool IsCollapsed
    {
        get => (bool)GetValue(IsCollapsedProperty);
        set => SetValue(IsCollapsedProperty, value);
    }

    public HorizontalAlignment HorizontalContentAlignment
    {
        get => (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty);
        set => SetValue(HorizontalContentAlignmentProperty, value);
    }

    public VerticalAlignment VerticalContentAlignment
    {
        get => (VerticalAlignment)GetValue(VerticalContentAlignmentProperty);
        set => SetValue(VerticalContentAlignmentProperty, value);
    }

    public IValueConverter ValueConverter
    {
        get => (IValueConverter)GetValue(ValueConverterProperty);
        set => SetValue(ValueConverterProperty, value);
    }

    public Thickness Padding
    {
        get => (Thickness)GetValue(PaddingProperty);
        set => SetValue(PaddingProperty, value);
    }

    public Brush Foreground
    {
        get => (Brush)GetValue(ForegroundProperty);
        set => SetValue(ForegroundProperty, value);
    }

    public SynchroGrid Grid
    {
        get => (SynchroGrid)GetValue(GridProperty); 
        set => SetValue(GridProperty, value);
    }

    public FontFamily DataOverridenFontFamily
    {
        get => (FontFamily)GetValue(DataOverridenFontFamilyProperty);
        set => SetValue(DataOverridenFontFamilyProperty, value);
    }

    public double DataOverridenFontSize
    {
        get => (double)GetValue(DataOverridenFontSizeProperty);
        set => SetValue(DataOverridenFontSizeProperty, value);
    }

    public FontStyle DataOverridenFontStyle
    {
        get => (FontStyle)GetValue(DataOverridenFontStyleProperty);
        set => SetValue(DataOverridenFontStyleProperty, value);
    }

    public FontWeight DataOverridenFontWeight
    {
        get => (FontWeight)GetValue(DataOverridenFontWeightProperty);
        set => SetValue(DataOverridenFontWeightProperty, value);
    }

    public Brush DataOverridenForeground
    {
        get => (Brush)GetValue(DataOverridenForegroundProperty);
        set => SetValue(DataOverridenForegroundProperty, value);
    }

    public Brush ReadOnlyForeground
    {
        get => (Brush)GetValue(ReadOnlyForegroundProperty);
        set => SetValue(ReadOnlyForegroundProperty, value);
    }

    public FontFamily ReadOnlyFontFamily
    {
        get => (FontFamily)GetValue(ReadOnlyFontFamilyProperty);
        set => SetValue(ReadOnlyFontFamilyProperty, value);
    }

    public double ReadOnlyFontSize
    {
        get => (double)GetValue(ReadOnlyFontSizeProperty);
        set => SetValue(ReadOnlyFontSizeProperty, value);
    }

    public FontWeight ReadOnlyFontWeight
    {
        get => (FontWeight)GetValue(ReadOnlyFontWeightProperty);
        set => SetValue(ReadOnlyFontWeightProperty, value);
    }

    public FontStyle ReadOnlyFontStyle
    {
        get => (FontStyle)GetValue(ReadOnlyFontStyleProperty);
        set => SetValue(ReadOnlyFontStyleProperty, value);
    }

    public object Tag
    {
        get => GetValue(TagProperty); 
        set => SetValue(TagProperty, value);
    }

    public event SynchroGridUpdateStyleEventHandler CellUpdateStyle;
    public event SynchroGridGetDefaultEventHandler CellGetDefaultValue;
    public event SynchroGridValueValidEventHandler CellValueValid;

    /// <summary>
    /// Detaches every handler of the three cell events. It is virtual so derived rows can clear
    /// more.
    /// </summary>
    public virtual void ClearEvents()
    {
        CellUpdateStyle = null;
        CellGetDefaultValue = null;
        CellValueValid = null;
    }

    /// <summary>
    /// With no handler, isEnabled and isReadOnly come back unchanged. Otherwise handlers start from
    /// IsEnabled true and the caller's isReadOnly, all of them share one args object so the last
    /// writer wins, and the final values are copied back.
    /// </summary>
    public virtual void PerformUpdateStyle(object sender, object columnData, ref bool isEnabled, ref bool isReadOnly)
    {
        if (CellUpdateStyle != null)
        {
            var eventArgs = new SynchroGridUpdateStyleEventArgs
            {
                ColumnData = columnData,
                IsEnabled = true,
                IsReadOnly = isReadOnly,
                RowData = this
            };

            CellUpdateStyle(sender, eventArgs);

            isEnabled = eventArgs.IsEnabled;
            isReadOnly = eventArgs.IsReadOnly;
        }
    }

    /// <summary>
    /// handled begins false. Without a handler, OnCellGetDefaultValueNull alone decides the result,
    /// and the base version marks it handled while leaving defaultValue as passed. With handlers,
    /// they may replace both the value and the flag, and then AfterCellGetDefaultValue
    /// post-processes the value.
    /// </summary>
    public void PerformGetDefaultValue(object sender, object columnData, ref object defaultValue, out bool handled)
    {
        handled = false;

        if (CellGetDefaultValue == null)
        {
            OnCellGetDefaultValueNull(columnData, ref defaultValue, ref handled);
            return;
        }

        var eventArgs = new SynchroGridGetDefaultEventArgs
        {
            ColumnData = columnData,
            DefaultValue = defaultValue,
            RowData = this,
            Handled = handled
        };

        CellGetDefaultValue(sender, eventArgs);

        defaultValue = eventArgs.DefaultValue;
        handled = eventArgs.Handled;

        AfterCellGetDefaultValue(ref defaultValue);
    }

    /// <summary>
    /// The base version does nothing, and it runs only after a CellGetDefaultValue handler has been
    /// invoked.
    /// </summary>
    protected virtual void AfterCellGetDefaultValue(ref object defaultValue)
    {
    }

    protected virtual void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
    {
        handled = true;
    }


    /// <summary>
    /// Empty hook for derived rows; no code shown here calls it.
    /// </summary>
    public virtual void OnCellDataAssigned(SynchroGridCell cell)
    {
    }

    /// <summary>
    /// Without a handler, isValueValid is left as the caller set it. With one, handlers start from
    /// true and their final verdict is copied back.
    /// </summary>
    public void PerformValueValid(object sender, object columnData, object value, ref bool isValueValid)
    {
        if (CellValueValid != null)
        {
            var eventArgs = new SynchroGridValueValidEventArgs
            {
                ColumnData = columnData,
                IsValueValid = true,
                Value = value,
                RowData = this
            };

            CellValueValid(sender, eventArgs);
            isValueValid = eventArgs.IsValueValid;
        }
    }

    /// <summary>
    /// Re-runs the visibility step only on a real change: false to true pulls inner rows out of the
    /// grid, and true to false puts them back after this row.
    /// </summary>
    private static void IsCollapsedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var row = (SynchroGridRow)d;
        var old = (bool)e.OldValue;
        var newVal = (bool)e.NewValue;

        if (old != newVal)
        {
            row.UpdateRowsVisibility();
        }
    }

    /// <summary>
    /// Moves the change subscription from the old collection to the new one, so edits to a replaced
    /// collection no longer reach the grid. HasInnerRows is set before UpdateAllInnerRows because
    /// UpdateRowsVisibility checks it. For example, if an expanded row at grid index 4 swaps three
    /// inner rows for two, the three old rows are removed and the two new ones land at indexes 5
    /// and 6. The snapshot is taken last so that it matches the new collection.
    /// </summary>
    private static void InnerRowsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var row = (SynchroGridRow)d;
        var oldCollection = e.OldValue as INotifyCollectionChanged;
        var newCollection = e.NewValue as INotifyCollectionChanged;

        if (oldCollection != null)
        {
            oldCollection.CollectionChanged -= row.InnerRowsCollectionChanged;
        }

        if (newCollection != null)
        {
            newCollection.CollectionChanged += row.InnerRowsCollectionChanged;
        }

        if (newCollection is ICollection)
        {
            row.HasInnerRows = (newCollection as ICollection).Count > 0;
        }

        row.UpdateAllInnerRows(oldCollection as IList);
        row._innerRowsSnapshot = row.InnerRows == null ? null : new List<SynchroGridRow>(row.InnerRows);
    }

    /// <summary>
    /// Only the inner rows move between grids; placing this row itself is left to the caller. The
    /// new grid receives the children only if the row is expanded and has any.
    /// </summary>
    private static void GridPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var row = (SynchroGridRow)d;
        var oldVal = e.OldValue as SynchroGrid;
        var newVal = e.NewValue as SynchroGrid;

        if (oldVal != null)
        {
            RemoveRowsFromGrid(oldVal, row.InnerRows);
        }

        if (newVal != null)
        {
            row.UpdateRowsVisibility();
        }
    }

    /// <summary>
    /// Translates collection edits into edits of Grid.Rows. Positions are offsets from this row, so
    /// an item added at InnerRows index 2 under a parent at grid index 4 is inserted at 4 + 1 + 2 =
    /// 7. HasInnerRows and the snapshot are refreshed after every action so that the next Reset
    /// knows what to remove.
    /// </summary>
    private void InnerRowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                InsertInnerRows(e.NewStartingIndex, e.NewItems);
                break;
            case NotifyCollectionChangedAction.Remove:
                RemoveRowsFromGrid(Grid, e.OldItems);
                break;
            case NotifyCollectionChangedAction.Replace:
                RemoveRowsFromGrid(Grid, e.OldItems);
                InsertInnerRows(e.NewStartingIndex, e.NewItems);
                break;
            case NotifyCollectionChangedAction.Move:
                throw new NotSupportedException("Move is not supported");
            // Reset, which Clear raises, carries no OldItems, so the snapshot taken before the
            // reset supplies the rows to remove.
            case NotifyCollectionChangedAction.Reset:
                UpdateAllInnerRows(_innerRowsSnapshot);
                break;
            default:
                break;
        }

        HasInnerRows = InnerRows.Count > 0;
        _innerRowsSnapshot = new List<SynchroGridRow>(InnerRows);
    }

    /// <summary>
    /// Removes the given old rows, or the current ones when none are given, and then reinserts them
    /// according to IsCollapsed. Removing first keeps a row from appearing twice, because
    /// InsertInnerRows does not check what is already in the grid.
    /// </summary>
    private void UpdateAllInnerRows(IList oldRows = null)
    {
        if (oldRows != null)
        {
            RemoveRowsFromGrid(Grid, oldRows);
        }
        else
        {
            RemoveRowsFromGrid(Grid, InnerRows);
        }
        UpdateRowsVisibility();
    }

    /// <summary>
    /// Does nothing for a row without inner rows. When the row is expanded, the whole collection is
    /// inserted starting right after this row, so callers must have removed those rows first or
    /// they would be duplicated.
    /// </summary>
    private void UpdateRowsVisibility()
    {
        if (HasInnerRows)
        {
            if (IsCollapsed)
            {
                RemoveRowsFromGrid(Grid, InnerRows);
            }
            else
            {
                InsertInnerRows(0, InnerRows);
            }
        }
    }

    /// <summary>
    /// index is relative to the first slot after this row and advances per row, so the rows keep
    /// their order. When the row is collapsed nothing is inserted, though the change is still
    /// recorded in the snapshot by the caller.
    /// </summary>
    private void InsertInnerRows(int index, IList rows)
    {
        if (!IsCollapsed)
        {
            index = Grid.Rows.IndexOf(this) + 1 + index;
            foreach (SynchroGridRow innerRow in rows)
            {
                innerRow.HasParentRow = true;
                Grid.Rows.Insert(index, innerRow);
                ++index;
            }
        }
    }

    /// <summary>
    /// Static so that GridPropertyChanged can clear the old grid after Grid already points to the
    /// new one. A null grid skips removal but still clears HasParentRow.
    /// </summary>
    private static void RemoveRowsFromGrid(SynchroGrid grid, IList rows)
    {
        foreach (SynchroGridRow innerRow in rows)
        {
            innerRow.HasParentRow = false;
            grid?.Rows.Remove(innerRow);
        }
    }
}
