/*
 * One-way binding converter that turns a login flag into a Visibility value, with an optional
 * "Inverse" parameter that swaps the result.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace SynchroStudio.Converter
{
    public class LoginVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value counts as logged out. Any other value is cast to bool.
            bool isLogin = value != null && (bool)value;

            // Handle the inverse parameter gracefully
            if (parameter != null && parameter.ToString().Equals("Inverse", StringComparison.OrdinalIgnoreCase))
            {
                // When inverted, a logged-in user collapses the element and a logged-out user sees
                // it.
                return isLogin ? Visibility.Collapsed : Visibility.Visible;
            }

            return isLogin ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back from Visibility is not supported, so bindings that use this
            // converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
