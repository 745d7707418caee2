// A SynchroGrid row whose cells are buttons showing the field's text (e.g. the node window's "Optimize" and ATMS
// import/export rows); a click raises Click with the cell's column data.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows
{
    public class ButtonSynchroGridRow : SynchroGridRow
    {
        public ButtonSynchroGridRow()
        {
            var button = new FrameworkElementFactory(typeof(Button));
            // The button's caption is the templated cell's Value.
            button.SetBinding(ContentControl.ContentProperty, new Binding(nameof(SynchroGridCell.Value)) { RelativeSource = RelativeSource.TemplatedParent });
            button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CellButtonClick));
            CellTemplate = new ControlTemplate(typeof(SynchroGridCell)) { VisualTree = button };
            // Edit mode reuses the same template, so the cell looks the same in both modes.
            EditCellTemplate = CellTemplate;
            IsReadOnly = true;
        }

        public event SynchroGridCellEventHandler Click;

        private void CellButtonClick(object sender, RoutedEventArgs e)
        {
            // The sender is the Button, and its TemplatedParent is the cell. Clicks on disabled
            // cells raise nothing.
            if ((sender as FrameworkElement)?.TemplatedParent is SynchroGridCell cell && cell.IsEnabled)
            {
                Click?.Invoke(cell, new SynchroGridCellEventArgs { ColumnData = cell.ColumnData, RowData = this });
            }
        }
    }
}
