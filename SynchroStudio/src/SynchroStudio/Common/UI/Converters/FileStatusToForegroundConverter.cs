/*
 * A multi-value converter that picks the foreground brush for a file row. It reads an int status,
 * a string and the row's IndicatorState from the bound values, and takes a "true"/"false"
 * converter parameter that turns status coloring on or off.
 */
using DevExpress.Xpf.Grid;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SynchroStudio.Common.UI.Converters
{
    public class FileStatusToForegroundConverter : IMultiValueConverter
    {
        /// <summary>
        /// One shared static brush is reused for every highlighted row rather than a new brush
        /// being made per call.
        /// </summary>
        public static readonly Brush BlueBrush = new SolidColorBrush(Color.FromRgb(60, 108, 132));

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // All three values must have the expected types and the parameter must parse as a
            // bool. Otherwise the result is black.
            if (values[0] is int && values[1] is string && values[2] is IndicatorState && bool.TryParse(parameter.ToString(), out bool showColors))
            {
                // Focused rows are always black.
                if ((IndicatorState)values[2] != IndicatorState.Focused)
                {
                    int value = (int)values[0];
                    string stringValue = values[1].ToString();
                    // The text "Synchro" gives light gray even when showColors is false, and takes
                    // precedence over any status.
                    if (stringValue == "Synchro")
                    {
                        return Brushes.LightGray;
                    }
                    if (showColors)
                    {
                        // Only BASELINE and OPTIMIZED get the blue brush. Every other status stays
                        // black.
                        if (value == (int)JobFileStatus.BASELINE ||
                            value == (int)JobFileStatus.OPTIMIZED)
                        {
                            return FileStatusToForegroundConverter.BlueBrush;
                        }
                    }
                }
            }
            return Brushes.Black;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
