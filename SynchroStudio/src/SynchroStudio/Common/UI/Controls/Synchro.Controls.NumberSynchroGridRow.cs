/*
 * Integer grid row that shows values as plain text. On edit, it parses the text as an int and
 * clamps it into the row's MinValue to MaxValue range, beeping whenever clamping happens. The
 * converter finds the limits through the SynchroGridCell passed as its parameter. The row installs
 * that converter and defaults empty cells to MinValue.
 */
using System;
using System.Windows;
using GrapHelpUnit;

namespace SynchroStudio.Common.UI.Controls
{
    public class NumberSynchroGridRowValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            NumberSynchroGridRow row = (parameter as SynchroGridCell)?.RowData as NumberSynchroGridRow;
            int intValue;
            // Only whole-number text parses, so "12.5", or a missing row, yields UnsetValue and
            // skips clamping.
            if (row != null && int.TryParse(value.ToString(), out intValue))
            {
                // E.g. with MinValue 0 and MaxValue 100, "250" becomes 100 and "-3" becomes 0,
                // each with a beep; in-range values pass silently.
                if (intValue < row.MinValue)
                {
                    intValue = row.MinValue;
                    System.Media.SystemSounds.Beep.Play();
                }
                else if (intValue > row.MaxValue)
                {
                    intValue = row.MaxValue;
                    System.Media.SystemSounds.Beep.Play();
                }

                return intValue;
            }
            return DependencyProperty.UnsetValue;
        }
    }

    public class NumberSynchroGridRow : TextSynchroGridRow
    {
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(NumberSynchroGridRow), new PropertyMetadata(int.MaxValue));

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(NumberSynchroGridRow), new PropertyMetadata(int.MinValue));

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public NumberSynchroGridRow()
        {
            this.ValueConverter = new NumberSynchroGridRowValueConverter();
        }

        protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
        {
            // Unless MinValue is set, an empty cell defaults to int.MinValue.
            defaultValue = (int)MinValue;
            handled = false;
            return;
        }
    }
}
