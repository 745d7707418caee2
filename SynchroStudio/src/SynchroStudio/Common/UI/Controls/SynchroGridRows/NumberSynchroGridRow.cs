/*
 * An integer text row. MinValue and MaxValue default to the full Int32 range, and values pass
 * through NumberSynchroGridRowValueConverter. A null default value is replaced by MinValue and
 * left unhandled.
 */
using System;
using SynchroStudio.Common.UI.Converters;
using System.Windows;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class NumberSynchroGridRow : TextSynchroGridRow {
		public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(Int32), typeof(NumberSynchroGridRow), new PropertyMetadata(Int32.MaxValue));
		public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(Int32), typeof(NumberSynchroGridRow), new PropertyMetadata(Int32.MinValue));

		public int MaxValue {
			get => (int)GetValue(MaxValueProperty);
			set => SetValue(MaxValueProperty, value);
		}

		public int MinValue {
			get => (int)GetValue(MinValueProperty);
			set => SetValue(MinValueProperty, value);
		}

		public NumberSynchroGridRow() {
			ValueConverter = new NumberSynchroGridRowValueConverter();
		}
		protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled) {
			// With no MinValue set, a null default becomes -2147483648, not zero.
			defaultValue = MinValue;
			handled = false;
		}
	}
}
