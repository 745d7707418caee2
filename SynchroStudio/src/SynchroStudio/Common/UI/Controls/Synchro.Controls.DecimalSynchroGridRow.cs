/*
 * Numeric grid row that keeps values as scaled integers and shows them with a set number of
 * decimal places. DecimalSynchroGridRow carries the limits, decimal places, rounding mode and
 * float format as dependency properties, and installs DecimalSynchroGridRowValueConverter. The
 * converter reads those settings back from the row of the SynchroGridCell passed as its parameter.
 * Convert turns cell values into display text, and ConvertBack turns edited text back into the
 * target type, either through GetLong or by clamping against the scaled limits.
 */
using System;
using System.Windows;
using GrapHelpUnit;

namespace SynchroStudio.Common.UI.Controls
{
    public class DecimalSynchroGridRowValueConverter : System.Windows.Data.IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Without a cell parameter whose RowData is a DecimalSynchroGridRow, no settings are
            // known, and UnsetValue is returned.
            DecimalSynchroGridRow row = (parameter as SynchroGridCell)?.RowData as DecimalSynchroGridRow;
            if (row != null)
            {
                if (value is int)
                {
                    int intValue = (int)value;
                    return GrapHelpUnitUnit.formatDecL(intValue, row.DecimalPlaces);
                }
                else if (value is double)
                {
                    double doubleValue = (double)value;
                    switch(row.RoundType)
                    {
                        case RoundType.Rounded:
                            // AwayFromZero sends midpoints outward; e.g. 2.5 with 0 places gives
                            // 3, and -2.5 gives -3. This ToString uses the current culture's
                            // default format, not FloatFormatString. Math.Round needs
                            // DecimalPlaces between 0 and 15.
                            return Math.Round(doubleValue, row.DecimalPlaces, MidpointRounding.AwayFromZero).ToString();
                        case RoundType.RoundedFormatted:
                            return Math.Round(doubleValue, row.DecimalPlaces, MidpointRounding.AwayFromZero).ToString(row.FloatFormatString);
                        case RoundType.None:
                            return doubleValue.ToString(row.FloatFormatString);
                        default:
                            return string.Empty;
                    }
                }
                else if (value is float)
                {
                    float floatValue = (float)value;
                    switch (row.RoundType)
                    {
                        case RoundType.Rounded:
                            return Math.Round((double)floatValue, row.DecimalPlaces, MidpointRounding.AwayFromZero).ToString();
                        case RoundType.RoundedFormatted:
                            return Math.Round((double)floatValue, row.DecimalPlaces, MidpointRounding.AwayFromZero).ToString(row.FloatFormatString);
                        case RoundType.None:
                            return floatValue.ToString(row.FloatFormatString);
                        default:
                            return string.Empty;
                    }
                }
                else
                {
                    int convertedIntValue;
                    // Other types, such as strings, are tried as integer text: "1234" goes through
                    // formatDecL like an int, while "12.5" or "abc" is shown unchanged.
                    if (int.TryParse(value.ToString(), out convertedIntValue))
                    {
                        return GrapHelpUnitUnit.formatDecL(convertedIntValue, row.DecimalPlaces);
                    }
                    else
                    {
                        return value.ToString();
                    }
                }
            }
            return DependencyProperty.UnsetValue;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DecimalSynchroGridRow row = (parameter as SynchroGridCell)?.RowData as DecimalSynchroGridRow;
            double doubleValue;
            // The double parse only checks that the text is numeric; the int branch below re-reads
            // the original text.
            if (row != null && double.TryParse(value.ToString(), out doubleValue))
            {                
                if (targetType == typeof(int) || targetType == typeof(string))
                {
                    // Int and string targets go through GetLong with the original text, the row's
                    // DecimalPlaces and its scaled limits, and the long result is cast to int.
                    int returnIntValue = (int)GrapHelpUnit.GrapHelpUnitUnit.GetLong(value.ToString(), row.DecimalPlaces, row.MinValue, row.MaxValue, true);

                    if (targetType == typeof(string))
                    {
                        return returnIntValue.ToString();
                    }
                    else
                    {
                        return returnIntValue;
                    }
                }
                else
                {
                    // The limits are in scaled units; e.g. MaxValue 10000 with 2 DecimalPlaces
                    // gives a max of 100.0, so an entry of 150.5 is stored as 100.0.
                    double scale = Math.Pow(10, row.DecimalPlaces);
                    double max = row.MaxValue / scale;
                    double min = row.MinValue / scale;
                    if (doubleValue > max)
                    {
                        doubleValue = max;
                    }
                    else if (doubleValue < min)
                    {
                        doubleValue = min;
                    }

                    // Only double and float targets get a value here; any other target type falls
                    // through to UnsetValue.
                    if (targetType == typeof(double))
                    {
                        return doubleValue;
                    }
                    else if (targetType == typeof(float))
                    {
                        return (float)doubleValue;
                    }
                }
            }
            return DependencyProperty.UnsetValue;
        }
    }

    public class DecimalSynchroGridRow : TextSynchroGridRow
    {
        /// <summary>
        /// MaxValue and MinValue default to the full int range and are held in scaled units, as
        /// ConvertBack's division shows.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(DecimalSynchroGridRow), new PropertyMetadata(int.MaxValue));

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(DecimalSynchroGridRow), new PropertyMetadata(int.MinValue));

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(DecimalSynchroGridRow), new PropertyMetadata(0));

        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        public static readonly DependencyProperty RoundTypeProperty =
            DependencyProperty.Register("RoundType", typeof(RoundType), typeof(DecimalSynchroGridRow), new PropertyMetadata(RoundType.None));

        public RoundType RoundType
        {
            get { return (RoundType)GetValue(RoundTypeProperty); }
            set { SetValue(RoundTypeProperty, value); }
        }

        public static readonly DependencyProperty FloatFormatProperty =
            DependencyProperty.Register("FloatFormat", typeof(FloatFormat), typeof(DecimalSynchroGridRow), new PropertyMetadata(FloatFormat.Fixed));

        public FloatFormat FloatFormat
        {
            get { return (FloatFormat)GetValue(FloatFormatProperty); }
            set { SetValue(FloatFormatProperty, value); }
        }

        /// <summary>
        /// Builds a .NET numeric format string from FloatFormat and DecimalPlaces. Fixed with 2
        /// places gives "F2". Exponential with 3 places gives "0.000e0", and with 0 or 1 places
        /// still gives "0.0e0", because the loop adds one zero only for each place beyond the
        /// first.
        /// </summary>
        public string FloatFormatString
        {
            get
            {
                switch (this.FloatFormat)
                {
                    case FloatFormat.Fixed:
                        return "F" + this.DecimalPlaces;
                    case FloatFormat.Exponential:
                        string exponential = "0.0";
                        for (int i = 1; i < this.DecimalPlaces; i++)
                        {
                            exponential += "0";
                        }
                        exponential += "e0";
                        return exponential;
                    default:
                        return string.Empty;
                }
            }
        }

        public DecimalSynchroGridRow()
        {
            // Runs after the TextSynchroGridRow constructor, so cells keep the text templates but
            // convert through DecimalSynchroGridRowValueConverter.
            this.ValueConverter = new DecimalSynchroGridRowValueConverter();
        }

        protected override void AfterCellGetDefaultValue(ref object defaultValue)
        {
            // A scaled default such as 1234 with 2 DecimalPlaces becomes the double 12.34; with 0
            // places the default is left as it is, in whatever type it had.
            if (DecimalPlaces != 0)
            {
                defaultValue = Convert.ToInt32(defaultValue) / Math.Pow(10, DecimalPlaces);
            }
        }

        protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
        {
            if (DecimalPlaces != 0)
            {
                // With no data, the default is MinValue in display units; e.g. MinValue 500 with 2
                // DecimalPlaces gives 5.0. With 0 places it stays the int MinValue, which is
                // int.MinValue unless set.
                defaultValue = (double)MinValue / Math.Pow(10, DecimalPlaces);
            }
            else
            {
                defaultValue = (int)MinValue;
            }
            handled = false;
            return;
        }
    }
}
