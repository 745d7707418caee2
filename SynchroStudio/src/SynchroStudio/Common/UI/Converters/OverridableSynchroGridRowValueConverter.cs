/*
 * A WPF converter for cells bound to an Overridable value. Convert sets the cell's IsDataOverriden
 * flag from the value, then shows the value as an int formatted with the row's DecimalPlaces, or 0
 * places when the row is not a DecimalSynchroGridRow. ConvertBack turns the edited text back into
 * an Overridable through GetLong and IntToOverridable. Empty text reverts the override.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Converters
{
    public class OverridableSynchroGridRowValueConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SynchroGridCell cell = parameter as SynchroGridCell;
            // The row may be null. Both directions then fall back to 0 decimal places, and
            // ConvertBack also uses the full Int32 range.
            DecimalSynchroGridRow? synchroGridRow = cell?.RowData as DecimalSynchroGridRow;
            if (value is Overridable overridable)
            {
                // The override flag is set as a side effect of every conversion, so the cell's
                // marking follows the value each time the binding refreshes.
                if (GrapHelpUnitUnit.DataIsOverridden(overridable))
                {
                    if (cell != null)
                    {
                        cell.IsDataOverriden = true;
                    }
                }
                else
                {
                    if (cell != null)
                    {
                        cell.IsDataOverriden = false;
                    }
                }

                if (synchroGridRow is not null)
                    return GrapHelpUnitUnit.formatDecL(GrapHelpUnitUnit.OverridableToInt(overridable),
                        synchroGridRow.DecimalPlaces);
                return GrapHelpUnitUnit.formatDecL(GrapHelpUnitUnit.OverridableToInt(overridable), 0);
            }
            // A value that is not an Overridable yields UnsetValue, and the cell flag is left
            // unchanged.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SynchroGridCell cell = parameter as SynchroGridCell;
            DecimalSynchroGridRow? synchroGridRow = cell?.RowData as DecimalSynchroGridRow;
            string stringValue = value.ToString();
            if (stringValue == string.Empty)
            {
                // Unlike the other converters, a missing cell is tolerated here. Empty text then
                // just returns UnsetValue.
                cell?.RevertOverride();
                return DependencyProperty.UnsetValue;
            }
            // This parse only checks that the text is numeric. GetLong receives the original
            // string, not tempValue.
            if (Double.TryParse(stringValue, out double tempValue))
            {
                Overridable newValue;
                bool outRangeFlag;
                if (synchroGridRow is not null)
                    newValue = GrapHelpUnitUnit.IntToOverridable(GrapHelpUnitUnit.GetLong(stringValue,
                        synchroGridRow.DecimalPlaces, synchroGridRow.MinValue, synchroGridRow.MaxValue,
                        out outRangeFlag));
                else
                    newValue = GrapHelpUnitUnit.IntToOverridable(GrapHelpUnitUnit.GetLong(stringValue, 0, Int32.MinValue,
                        Int32.MaxValue, out outRangeFlag));
                // The converted value is returned whether or not it was out of range. The flag
                // only adds the beep.
                if (outRangeFlag)
                {
                    System.Media.SystemSounds.Beep.Play();
                }
                return newValue;
            }
            return DependencyProperty.UnsetValue;
        }
        #endregion
    }
}
