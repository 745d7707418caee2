/*
 * A decimal row whose cells show an overridden state taken from a property named by FlagFieldName.
 * Setting that name rebinds every cell of the row through the grid. A null default sets that flag
 * property on the column data to false and reports the default as handled.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows
{
	class CustomOverridableSynchroGridRow : DecimalSynchroGridRow
	{
		public static readonly DependencyProperty FlagFieldNameProperty = DependencyProperty.Register("FlagFieldName", typeof(string), typeof(CustomOverridableSynchroGridRow), new PropertyMetadata(null, FlagFieldNamePropertyChanged));

		public string FlagFieldName
		{
			get => (string)GetValue(FlagFieldNameProperty);
			set => SetValue(FlagFieldNameProperty, value);
		}
		static void FlagFieldNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var row = (CustomOverridableSynchroGridRow)d;
			// If the row has no grid yet, nothing is rebound here; cells are bound later through
			// OnCellDataAssigned.
			row.Grid?.PerformRowAction(row, cell => row.OnCellDataAssigned(cell));
		}
		public override void OnCellDataAssigned(SynchroGridCell cell)
		{
			// The binding is OneWay, so the cell never writes back into the flag.
			if(FlagFieldName != null)
				cell.SetBinding(SynchroGridCell.IsDataOverridenProperty, new Binding(FlagFieldName) { Mode = BindingMode.OneWay });
		}
		protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
		{
			// Reflection lookup; null data or a missing property skips the reset.
			var propInfo = FlagFieldName != null ? columnData?.GetType().GetProperty(FlagFieldName) : null;
			if(propInfo != null)
				propInfo.SetValue(columnData, false);

			// Handled is set even when no flag was reset, unlike the base class, which leaves it
			// false.
			handled = true;
		}
	}
}
