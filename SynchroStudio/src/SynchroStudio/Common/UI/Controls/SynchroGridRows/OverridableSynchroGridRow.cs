/*
 * A decimal row with its own value converter that substitutes -9999 for a null default, unscaled
 * by DecimalPlaces, and leaves it unhandled.
 */
using SynchroStudio.Common.UI.Converters;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class OverridableSynchroGridRow : DecimalSynchroGridRow {
		public OverridableSynchroGridRow() {
			ValueConverter = new OverridableSynchroGridRowValueConverter();
		}
		protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled) {
			defaultValue = -9999;
			handled = false;
		}
	}
}
