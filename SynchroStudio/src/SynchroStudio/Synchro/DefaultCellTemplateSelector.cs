/*
 * Picks a grid cell's template from its row. A VerticalRow that has its own CellTemplate uses it;
 * otherwise the base DataTemplateSelector's choice is returned.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Synchro;

public class DefaultCellTemplateSelector : DataTemplateSelector
{
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        var cell = (EditGridCellData)item;

        var row = (VerticalRow)cell.RowData.Row;
        if (row == null || row.CellTemplate == null)
            return base.SelectTemplate(item, container);

        return row.CellTemplate;
    }
}
