/*
 * A text row for decimal numbers. It keeps limits, decimal places, rounding mode and display
 * format as dependency properties, and converts cell values with
 * DecimalSynchroGridRowValueConverter. FloatFormatString turns FloatFormat and DecimalPlaces into
 * a .NET numeric format string. Default values arrive as scaled integers and are divided by
 * 10^DecimalPlaces, and a null default becomes MinValue scaled the same way.
 */
using System;
using SynchroStudio.Common.UI.Converters;
using System.Windows;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class DecimalSynchroGridRow : TextSynchroGridRow {
		public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(Int32), typeof(DecimalSynchroGridRow), new PropertyMetadata(Int32.MaxValue));
		public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(Int32), typeof(DecimalSynchroGridRow), new PropertyMetadata(Int32.MinValue));
		public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(Int32), typeof(DecimalSynchroGridRow), new PropertyMetadata(0));
		public static readonly DependencyProperty RoundTypeProperty = DependencyProperty.Register("RoundType", typeof(RoundType), typeof(DecimalSynchroGridRow), new PropertyMetadata(RoundType.None));
		public static readonly DependencyProperty FloatFormatProperty = DependencyProperty.Register("FloatFormat", typeof(FloatFormat), typeof(DecimalSynchroGridRow), new PropertyMetadata(FloatFormat.Fixed));
		public int MaxValue {
			get => (int)GetValue(MaxValueProperty);
			set => SetValue(MaxValueProperty, value);
		}

		public int MinValue {
			get => (int)GetValue(MinValueProperty);
			set => SetValue(MinValueProperty, value);
		}

		public int DecimalPlaces {
			get => (int)GetValue(DecimalPlacesProperty);
			set => SetValue(DecimalPlacesProperty, value);
		}

		public RoundType RoundType {
			get => (RoundType)GetValue(RoundTypeProperty);
			set => SetValue(RoundTypeProperty, value);
		}

		public FloatFormat FloatFormat {
			get => (FloatFormat)GetValue(FloatFormatProperty);
			set => SetValue(FloatFormatProperty, value);
		}

		public string FloatFormatString {
			get {
				switch(FloatFormat) {
					case FloatFormat.Fixed:
						// DecimalPlaces 2 gives "F2", so 3.14159 shows as 3.14.
						return string.Format("F{0}", DecimalPlaces);
					case FloatFormat.Exponential: {
						// DecimalPlaces 3 builds "0.0" + "00" + "e0" = "0.000e0". With 0 or 1
						// places the loop does not run, giving "0.0e0", so at least one decimal is
						// always shown.
						string sciFormat = "0.0";
						for(int i = 1; i < DecimalPlaces; i++) {
							sciFormat += "0";
						}
						sciFormat += "e0";
						return sciFormat;
					}
				}
				// Any other FloatFormat value yields an empty format, which is the general format.
				return string.Empty;
			}
		}

		public DecimalSynchroGridRow() {
			ValueConverter = new DecimalSynchroGridRowValueConverter();
		}

		protected override void AfterCellGetDefaultValue(ref object defaultValue) {
			if (DecimalPlaces != 0) {
				// Default 12345 with DecimalPlaces 2 becomes 123.45, now a double. With 0 places
				// the value is left as it came.
				defaultValue = Convert.ToInt32(defaultValue) / Math.Pow(10, DecimalPlaces);
			}
		}

		protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled) {
			if (DecimalPlaces != 0) {
				// MinValue -500 with 2 places gives -5. The unset default Int32.MinValue gives
				// -21474836.48.
				defaultValue = MinValue / Math.Pow(10, DecimalPlaces);
			} else {
				defaultValue = MinValue;
			}
			// Reports the default as not handled.
			handled = false;
		}
	}
}
