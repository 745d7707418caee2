using System;
using System.Globalization;
using System.Windows.Controls;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// The number box of the dialogs (Delphi's TRangeEdit): an integer shown with Decimal places (a Value of 1234 with
    /// Decimal 1 reads "123.4", as RangeEditUnit.formatDecL writes it); OutputValue is the integer the text holds now
    /// (the Value when it is not a number).
    /// </summary>
    public class TRangeEdit : TextBox
    {
        private int FValue;

        public int Decimal { get; set; }

        // The range of the number (the network settings dialog sets the lengths' range by units): OutputValue keeps within it.
        public int Minimum { get; set; } = int.MinValue;
        public int Maximum { get; set; } = int.MaxValue;

        public int Value
        {
            // Reads the text, not FValue, so a number typed after the last assignment is returned.
            get => OutputValue;
            set
            {
                FValue = value;
                // FValue is kept as the answer for text that is not a number.
                Text = RangeEditUnit.formatDecL(value, Decimal);
            }
        }

        public int OutputValue
        {
            get
            {
                // The text is parsed with a point as the decimal separator in every culture. Text
                // that does not parse (for example with a comma) falls back to FValue.
                if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                {
                    // "123.45" with Decimal 1 is 1234.5, which Math.Round rounds to even, giving
                    // 1234. Clamping before the cast keeps a huge typed number from overflowing
                    // int.
                    return (int)Math.Clamp(Math.Round(number * Math.Pow(10, Decimal)), Minimum, Maximum);
                }
                return FValue;
            }
        }
    }
}
