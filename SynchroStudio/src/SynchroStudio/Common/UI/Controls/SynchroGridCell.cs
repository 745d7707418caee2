// One cell of a SynchroGrid, the value of one row (SynchroGridRow: field name, converter, templates, events) for
// one column data object (a column view model). The value is bound to the column object's property named by the
// row; edits are written back on CommitChanges, after the row's CellValueValid check.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Controls
{
    public class SynchroGridCell : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(SynchroGridCell));

        public static readonly DependencyProperty IsDataOverridenProperty =
            DependencyProperty.Register(nameof(IsDataOverriden), typeof(bool), typeof(SynchroGridCell),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(SynchroGridCell),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(SynchroGridCell),
                new PropertyMetadata(false, (d, e) => ((SynchroGridCell)d).UpdateTemplate()));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(SynchroGridCell),
                new PropertyMetadata(false));

        private static readonly ControlTemplate DefaultCellTemplate = CreateDefaultTemplate(false);
        private static readonly ControlTemplate DefaultEditCellTemplate = CreateDefaultTemplate(true);

        public SynchroGridCell(SynchroGrid grid, SynchroGridRow rowData, object columnData, int rowIndex, int columnIndex)
        {
            Grid = grid;
            RowData = rowData;
            ColumnData = columnData;
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            DataContext = columnData;
            Focusable = true;
            AllowedMoveSelectionDirections = CellMoveSelectionDirection.All;
            HorizontalContentAlignment = rowData.HorizontalContentAlignment;
            VerticalContentAlignment = rowData.VerticalContentAlignment;
            Padding = rowData.Padding;
            Foreground = rowData.Foreground;
            ToolTip = rowData.RowTooltip;
            BindValue();
            UpdateTemplate();
            rowData.OnCellDataAssigned(this);
        }

        public SynchroGrid Grid { get; }

        public SynchroGridRow RowData { get; }

        public object ColumnData { get; }

        public int RowIndex { get; internal set; }

        public int ColumnIndex { get; internal set; }

        /// <summary>The name of the column object's property this cell shows.</summary>
        public string Property => RowData.FieldName;

        public CellMoveSelectionDirection AllowedMoveSelectionDirections { get; set; }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool IsDataOverriden
        {
            get => (bool)GetValue(IsDataOverridenProperty);
            set => SetValue(IsDataOverridenProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        private void BindValue()
        {
            if (string.IsNullOrEmpty(RowData.FieldName) || ColumnData == null)
            {
                return;
            }

            var binding = new Binding(RowData.FieldName)
            {
                Source = ColumnData,
                Mode = RowData.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                UpdateSourceTrigger = RowData.IsCommitImmediately ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.Explicit,
                Converter = RowData.ValueConverter,
                ConverterParameter = this
            };
            SetBinding(ValueProperty, binding);
        }

        private void UpdateTemplate()
        {
            ControlTemplate template = IsEditing && !IsReadOnly
                ? RowData.EditCellTemplate ?? DefaultEditCellTemplate
                : RowData.CellTemplate ?? DefaultCellTemplate;
            if (Template != template)
            {
                Template = template;
            }
        }

        /// <summary>Reads the value again from the column object.</summary>
        public void RefreshValue()
        {
            BindingOperations.GetBindingExpression(this, ValueProperty)?.UpdateTarget();
        }

        /// <summary>
        /// Writes the edited value to the column object if the row accepts it; a refused value is replaced by the
        /// column object's own value again.
        /// </summary>
        public bool CommitChanges()
        {
            var expression = BindingOperations.GetBindingExpression(this, ValueProperty);
            if (expression == null || RowData.IsReadOnly || IsReadOnly || !IsEnabled)
            {
                IsEditing = false;
                return false;
            }

            bool isValueValid = true;
            RowData.PerformValueValid(Grid, ColumnData, Value, ref isValueValid);
            if (isValueValid)
            {
                if (ColumnData is SynchroStudio.Synchro.ViewModels.PropFormViewModelBase column)
                {
                    column.EditCell(expression.UpdateSource);   // one undo step
                }
                else
                {
                    expression.UpdateSource();
                }
            }

            expression.UpdateTarget();
            IsEditing = false;
            return isValueValid;
        }

        /// <summary>Puts the row's default value back into the column object (an overridden value is cleared).</summary>
        public void RevertOverride()
        {
            object defaultValue = null;
            RowData.PerformGetDefaultValue(Grid, ColumnData, ref defaultValue, out bool handled);
            IsDataOverriden = false;
            if (handled || ColumnData == null || string.IsNullOrEmpty(RowData.FieldName))
            {
                return;
            }

            PropertyInfo property = ColumnData.GetType().GetProperty(RowData.FieldName);
            if (property == null || !property.CanWrite || defaultValue == null)
            {
                return;
            }

            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object value;
            if (type == typeof(Overridable))
            {
                value = GrapHelpUnitUnit.IntToOverridable(Convert.ToInt32(defaultValue));
            }
            else if (type.IsInstanceOfType(defaultValue))
            {
                value = defaultValue;
            }
            else
            {
                value = Convert.ChangeType(defaultValue, type);
            }

            property.SetValue(ColumnData, value);
            RefreshValue();
        }

        /// <summary>Asks the row whether the cell is enabled and read-only for its column object.</summary>
        public void RefreshStyle()
        {
            bool isEnabled = true;
            bool isReadOnly = RowData.IsReadOnly;
            RowData.PerformUpdateStyle(Grid, ColumnData, ref isEnabled, ref isReadOnly);
            IsEnabled = isEnabled;
            IsReadOnly = isReadOnly;
            Foreground = isReadOnly ? RowData.ReadOnlyForeground : IsDataOverriden ? RowData.DataOverridenForeground : RowData.Foreground;
            UpdateTemplate();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Grid.SelectCell(this, true);
            if (e.ClickCount > 1 && IsEnabled && !IsReadOnly)
            {
                IsEditing = true;
            }
        }

        private static ControlTemplate CreateDefaultTemplate(bool edit)
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1));
            border.SetValue(Border.BorderBrushProperty, System.Windows.Media.Brushes.LightGray);
            border.SetBinding(Border.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            FrameworkElementFactory content;
            if (edit)
            {
                content = new FrameworkElementFactory(typeof(TextBox));
                content.SetBinding(TextBox.TextProperty, new Binding(nameof(Value))
                {
                    RelativeSource = RelativeSource.TemplatedParent,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }
            else
            {
                content = new FrameworkElementFactory(typeof(TextBlock));
                content.SetBinding(TextBlock.TextProperty, new Binding(nameof(Value)) { RelativeSource = RelativeSource.TemplatedParent });
                content.SetBinding(TextBlock.PaddingProperty, new Binding(nameof(Padding)) { RelativeSource = RelativeSource.TemplatedParent });
            }

            content.SetBinding(FrameworkElement.HorizontalAlignmentProperty, new Binding(nameof(HorizontalContentAlignment)) { RelativeSource = RelativeSource.TemplatedParent });
            content.SetBinding(FrameworkElement.VerticalAlignmentProperty, new Binding(nameof(VerticalContentAlignment)) { RelativeSource = RelativeSource.TemplatedParent });
            border.AppendChild(content);
            return new ControlTemplate(typeof(SynchroGridCell)) { VisualTree = border };
        }
    }
}
