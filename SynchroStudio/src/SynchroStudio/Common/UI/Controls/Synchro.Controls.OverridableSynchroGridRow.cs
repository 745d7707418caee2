/*
 * Grid row for SIM_Overridable values, shown with the decimal places of a DecimalSynchroGridRow.
 * Convert reads the overridden state through DataIsOverridden, writes it onto the SynchroGridCell
 * given as parameter, and formats the value's int form. ConvertBack turns numeric text back into
 * an overridable through GetLong and IntToOverridable. When the cell's row is not a
 * DecimalSynchroGridRow, zero decimal places and the full int range are used.
 */
using System;
using System.Windows;
using GrapHelpUnit;

namespace SynchroStudio.Common.UI.Controls
{
    public class OverridableSynchroGridRowValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var cell = parameter as SynchroGridCell;
            DecimalSynchroGridRow row = cell?.RowData as DecimalSynchroGridRow;

            if (value is GrapHelpUnit.SIM_Overridable)
            {
                SIM_Overridable sim = (SIM_Overridable)value;
                // Convert has a side effect: it sets the cell's IsDataOverriden, so for any
                // SIM_Overridable value the cell must be passed as the converter parameter.
                if (GrapHelpUnitUnit.DataIsOverridden(sim))
                {
                    cell.IsDataOverriden = true;
                }
                else
                {
                    cell.IsDataOverriden = false;
                }

                if (row != null)
                {
                    return GrapHelpUnitUnit.formatDecL(GrapHelpUnitUnit.OverridableToInt(sim), row.DecimalPlaces);
                }
                else
                {
                    return GrapHelpUnitUnit.formatDecL(GrapHelpUnitUnit.OverridableToInt(sim), 0);
                }
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DecimalSynchroGridRow row = (parameter as SynchroGridCell)?.RowData as DecimalSynchroGridRow;
            double convertedIntValue;
            // The double parse only checks that the text is numeric; GetLong receives the original
            // string.
            if (double.TryParse(value.ToString(), out convertedIntValue))
            {
                if (row != null)
                {
                    return GrapHelpUnitUnit.IntToOverridable(GrapHelpUnitUnit.GetLong(value.ToString(), row.DecimalPlaces, row.MinValue, row.MaxValue, true));
                }
                else
                {
                    // With no decimal row, GetLong is given 0 places and the full int range as its
                    // limits.
                    return GrapHelpUnitUnit.IntToOverridable(GrapHelpUnitUnit.GetLong(value.ToString(), 0, int.MinValue, int.MaxValue, true));
                }
            }
            return DependencyProperty.UnsetValue;
        }
    }

    public class OverridableSynchroGridRow : DecimalSynchroGridRow
    {
        public OverridableSynchroGridRow()
        {
            this.ValueConverter = new OverridableSynchroGridRowValueConverter();
        }

        protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
        {
            defaultValue = -9999;
            handled = false;
            return;
        }
    }
}
