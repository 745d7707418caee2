/*
 * A WPF converter for integer grid rows of type NumberSynchroGridRow. Convert shows the value's
 * text. ConvertBack parses the edit as an int and clamps it to the row's MinValue..MaxValue,
 * playing a beep when it clamps. Empty text reverts the cell's override instead of writing a
 * value.
 */
using System;
using System.Globalization;
using System.Media;
using System.Windows;
using System.Windows.Data;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Common.UI.Converters
{
    public class NumberSynchroGridRowValueConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SynchroGridCell cell = parameter as SynchroGridCell;
            if (cell?.RowData is not NumberSynchroGridRow synchroGridRow)
                return DependencyProperty.UnsetValue;
            string stringValue = value.ToString();
            if (stringValue == string.Empty)
            {
                cell.RevertOverride();
                return DependencyProperty.UnsetValue;
            }
            // Only whole numbers are accepted, so "1.5" returns UnsetValue and the old value
            // stays. With MinValue 0 and MaxValue 100, "150" becomes 100 and beeps.
            if (Int32.TryParse(stringValue, out int intValue))
            {
                if (intValue < synchroGridRow.MinValue)
                {
                    intValue = synchroGridRow.MinValue;
                    SystemSounds.Beep.Play();
                }
                else if (intValue > synchroGridRow.MaxValue)
                {
                    intValue = synchroGridRow.MaxValue;
                    SystemSounds.Beep.Play();
                }
                return intValue;
            }
            return DependencyProperty.UnsetValue;
        }
        #endregion
    }
}
