/*
 * A WPF value converter for grid cells whose row is a DecimalSynchroGridRow. The bound cell comes
 * in as the converter parameter. Convert turns an int, double or float value into display text
 * using the row's DecimalPlaces, RoundType and FloatFormatString. ConvertBack parses the edited
 * text back into the target type. Int and string targets go through GrapHelpUnitUnit.GetLong,
 * which is given the row's limits. Double and float targets are clamped to MinValue and MaxValue
 * scaled down by 10^DecimalPlaces. Empty text undoes the cell's override instead of writing a
 * value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudioCore.Common.SupportClasses;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Common.UI.Converters
{
    public class DecimalSynchroGridRowValueConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter has to be the SynchroGridCell itself, and its RowData has to be a
            // DecimalSynchroGridRow. In any other case UnsetValue is returned, so the binding
            // falls back rather than showing text.
            if (parameter is not SynchroGridCell cell)
                return DependencyProperty.UnsetValue; ;
            if (cell.RowData is not DecimalSynchroGridRow synchroGridRow)
                return DependencyProperty.UnsetValue;

            // An int value is formatted by formatDecL with the row's DecimalPlaces. The same path
            // is used further down for any other value whose text parses as an int.
            if (value is int intValue)
            {
                return GrapHelpUnitUnit.formatDecL(intValue, synchroGridRow.DecimalPlaces);
            }
            if (value is double doubleValue)
            {
                // Rounded and RoundedFormatted round midpoints away from zero. With DecimalPlaces
                // 0, 2.5 becomes 3, not the banker's 2. RoundedFormatted then applies
                // FloatFormatString. None formats the unrounded value, and an unknown RoundType
                // gives an empty string.
                switch (synchroGridRow.RoundType)
                {
                    case RoundType.Rounded:
                        return Math.Round(doubleValue, synchroGridRow.DecimalPlaces, MidpointRounding.AwayFromZero).ToString();
                    case RoundType.RoundedFormatted:
                        return Math.Round(doubleValue, synchroGridRow.DecimalPlaces, MidpointRounding.AwayFromZero).ToString(synchroGridRow.FloatFormatString);
                    case RoundType.None:
                        return doubleValue.ToString(synchroGridRow.FloatFormatString);
                    default:
                        return string.Empty;
                }
            }
            // Math.Round has no float overload here, so the float is widened to double before it
            // is rounded.
            if (value is float floatValue)
            {
                switch (synchroGridRow.RoundType)
                {
                    case RoundType.Rounded:
                        return Math.Round(floatValue, synchroGridRow.DecimalPlaces, MidpointRounding.AwayFromZero).ToString();
                    case RoundType.RoundedFormatted:
                        return Math.Round(floatValue, synchroGridRow.DecimalPlaces, MidpointRounding.AwayFromZero).ToString(synchroGridRow.FloatFormatString);
                    case RoundType.None:
                        return floatValue.ToString(synchroGridRow.FloatFormatString);
                    default:
                        return string.Empty;
                }
            }

            if (Int32.TryParse(value.ToString(), out int tempValue))
            {
                return GrapHelpUnitUnit.formatDecL(tempValue, synchroGridRow.DecimalPlaces);
            }
            // A value that is not numeric is shown as its own text.
            return value.ToString();
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SynchroGridCell cell = parameter as SynchroGridCell;
            if (cell?.RowData is not DecimalSynchroGridRow synchroGridRow)
                return DependencyProperty.UnsetValue;
            string stringValue = value.ToString();
            // Clearing the cell means "remove the override". RevertOverride is called, and
            // UnsetValue keeps the source from being written.
            if (stringValue == string.Empty)
            {
                cell.RevertOverride();
                return DependencyProperty.UnsetValue;
            }
            // Text that does not parse as a double falls through to UnsetValue, and the source
            // keeps its old value.
            if (double.TryParse(stringValue, out double doubleValue))
            {
                if (targetType == typeof(int) || targetType == typeof(string))
                {
                    // GetLong receives the row's DecimalPlaces and range. If it sets outRangeFlag,
                    // a beep is played, and the returned int is still used.
                    int newValue = GrapHelpUnitUnit.GetLong(stringValue, synchroGridRow.DecimalPlaces, synchroGridRow.MinValue, synchroGridRow.MaxValue, out bool outRangeFlag);
                    if (outRangeFlag)
                    {
                        System.Media.SystemSounds.Beep.Play();
                    }
                    if (targetType == typeof(string))
                    {
                        return newValue.ToString();
                    }
                    return newValue;
                }
                else
                {
                    // MinValue and MaxValue are in scaled integer units. With DecimalPlaces 2 and
                    // MaxValue 1500, the factor is 100 and the limit is 15.0, so entering 20
                    // stores 15. No beep is played on this path.
                    double factor = Math.Pow(10.0, synchroGridRow.DecimalPlaces);
                    double maxValue = synchroGridRow.MaxValue / factor;
                    double minValue = synchroGridRow.MinValue / factor;
                    if (doubleValue > maxValue)
                    {
                        doubleValue = maxValue;
                    }
                    else if (doubleValue < minValue)
                    {
                        doubleValue = minValue;
                    }
                    if (targetType == typeof(double))
                    {
                        return doubleValue;
                    }
                    // A target type other than double or float reaches the final UnsetValue.
                    if (targetType == typeof(float))
                    {
                        return (float)doubleValue;
                    }
                }
            }
            return DependencyProperty.UnsetValue;
        }
        #endregion
    }
}
