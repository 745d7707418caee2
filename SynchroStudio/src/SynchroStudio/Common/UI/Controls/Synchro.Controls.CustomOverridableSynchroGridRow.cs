/*
 * Decimal row whose cells also show an overridden flag. FlagFieldName names a property on each
 * cell's data that is bound one-way to the cell's IsDataOverriden, and assigning a new name
 * rebinds the row's cells through the grid.
 */
using System.Windows;

namespace SynchroStudio.Common.UI.Controls
{
    internal class CustomOverridableSynchroGridRow : DecimalSynchroGridRow
    {
        public static readonly DependencyProperty FlagFieldNameProperty =
            DependencyProperty.Register("FlagFieldName", typeof(string), typeof(CustomOverridableSynchroGridRow), new PropertyMetadata(null, FlagFieldNamePropertyChanged));

        public string FlagFieldName
        {
            get { return (string)GetValue(FlagFieldNameProperty); }
            set { SetValue(FlagFieldNameProperty, value); }
        }

        private static void FlagFieldNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomOverridableSynchroGridRow row = (CustomOverridableSynchroGridRow)d;
            if (row.Grid != null)
            {
                // Skipped while the row has no Grid; otherwise each cell handed over by the grid's
                // PerformRowAction is run through OnCellDataAssigned again.
                row.Grid.PerformRowAction(row, cell => row.OnCellDataAssigned(cell));
            }
        }

        public override void OnCellDataAssigned(SynchroGridCell cell)
        {
            if (this.FlagFieldName != null)
            {
                // No Source is given, so the path is resolved against the cell's DataContext.
                cell.SetBinding(SynchroGridCell.IsDataOverridenProperty, new System.Windows.Data.Binding(this.FlagFieldName)
                {
                    Mode = System.Windows.Data.BindingMode.OneWay,
                });
            }
        }

        protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
        {
            var flagProperty = this.FlagFieldName == null ? null : columnData?.GetType().GetProperty(this.FlagFieldName);
            if (flagProperty != null)
            {
                // Reflection resets the flag to false on the column data, so the property must
                // accept a bool; a null column data or a missing property skips this step.
                flagProperty.SetValue(columnData, false);
            }

            // Marked handled without assigning defaultValue, unlike the DecimalSynchroGridRow
            // version this overrides.
            handled = true;
        }
    }
}
