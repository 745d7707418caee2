/*
 * Turns a double binding value into a top-only margin equal to the value minus the number passed
 * as the converter parameter; converting back is not supported.
 */
using System;
using System.Windows.Data;
using DevExpress.Xpf.Core;

namespace CommonExceptionsFrm
{
    public class ButtonBottomThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double bottomValue;
            if (value is double && double.TryParse(parameter.ToString(), out bottomValue))
            {
                // A value of 40 with parameter "12" gives Thickness(0, 28, 0, 0).
                return new System.Windows.Thickness(0, (double)value - bottomValue, 0, 0);
            }
            // A value that is not a double, or a parameter that won't parse, gives a zero margin.
            return new System.Windows.Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
