// A SynchroGrid row of check boxes for a boolean field; a click is written to the column object at once.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows
{
    public class CheckSynchroGridRow : SynchroGridRow
    {
        public CheckSynchroGridRow()
        {
            var check = new FrameworkElementFactory(typeof(CheckBox));
            // The TwoWay binding with the PropertyChanged trigger sends each toggle to the cell's
            // Value as it happens, rather than waiting until focus leaves the box.
            check.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(SynchroGridCell.Value))
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            check.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            check.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            CellTemplate = new ControlTemplate(typeof(SynchroGridCell)) { VisualTree = check };
            // The edit template is the display template, so the box looks and acts the same
            // whether or not the cell is being edited.
            EditCellTemplate = CellTemplate;
            IsCommitImmediately = true;
        }

        protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
        {
            // A column with no value shows an unchecked box. Otherwise a null IsChecked would show
            // the indeterminate state.
            defaultValue = false;
            handled = false;
        }
    }
}
