/*
 * Text row that swaps in the multiline cell and edit templates after the TextSynchroGridRow
 * constructor has set the single-line ones. These templates come from one static
 * ResourceDictionary that all instances share.
 */
using System;
using System.Windows;

namespace SynchroStudio.Common.UI.Controls
{
    public class MultilineSynchroGridRow : TextSynchroGridRow
    {
        public static readonly ResourceDictionary MultilineRowResources = new ResourceDictionary() { Source = new Uri("/SynchroStudio;component/Common/UI/Controls/SynchroGridRows/MultilineSynchroGridRowResources.xaml", UriKind.Relative) };

        public MultilineSynchroGridRow() : base()
        {
            this.CellTemplate = MultilineRowResources["DefaultMultilineCellTemplate"] as System.Windows.Controls.ControlTemplate;
            this.EditCellTemplate = MultilineRowResources["DefaultMultilineEditCellTemplate"] as System.Windows.Controls.ControlTemplate;
        }
    }
}
