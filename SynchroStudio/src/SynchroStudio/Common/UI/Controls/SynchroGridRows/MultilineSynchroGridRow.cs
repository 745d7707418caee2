/*
 * A text row that swaps in multiline display and edit templates from a static resource dictionary
 * shared by every instance. Its code-behind, MultilineSynchroGridRowResources, opens the editor
 * popup and focuses its text box.
 */
using System;
using System.Windows;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class MultilineSynchroGridRow : TextSynchroGridRow {
		public static readonly ResourceDictionary MultilineRowResources = new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Common/UI/Controls/SynchroGridRows/MultilineSynchroGridRowResources.xaml", UriKind.Relative) };
		public MultilineSynchroGridRow() {
			CellTemplate = MultilineRowResources["DefaultMultilineCellTemplate"] as System.Windows.Controls.ControlTemplate;
			EditCellTemplate = MultilineRowResources["DefaultMultilineEditCellTemplate"] as System.Windows.Controls.ControlTemplate;
		}
	}
}
