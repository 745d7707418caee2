/*
 * Code-behind handlers for the multiline row's cell templates. When a cell border whose child is a
 * popup is initialized, the popup is placed against the cell's right edge and opened. The text box
 * inside gets focus with all its text selected, and the cell allows no selection moves while it is
 * edited. Closing the popup clears the grid's selected cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public partial class MultilineSynchroGridRowResources : ResourceDictionary, IComponentConnector, IStyleConnector {
		void CellBorder_Initialized(object sender, System.EventArgs e) {
			Border cellBorder = sender as Border;
			if (cellBorder != null && cellBorder.Child is Popup) {
				SynchroGridCell cell = cellBorder.TemplatedParent as SynchroGridCell;
				if (cell != null) {
					Popup cellPopup = (Popup)cellBorder.Child;
					// Shifts the popup left by the amount its content is wider than the cell: a
					// 200-wide cell with a 300-wide content gives an offset of -100.
					cellPopup.HorizontalOffset = cell.ActualWidth - ((Control)cellPopup.Child).Width;
					cellPopup.IsOpen = true;
				}
			}
		}
		void CellTextBox_Initialized(object sender, System.EventArgs e) {
			TextBox cellTextBox = sender as TextBox;
			if (cellTextBox != null) {
				SynchroGridCell cell = cellTextBox.TemplatedParent as SynchroGridCell;
				if (cell != null) {
					// With no directions allowed, selection stays on this cell while the text box
					// is open.
					cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.None;
				}
				// Focus comes before SelectAll, so typing replaces the whole existing text.
				cellTextBox.Focus();
				cellTextBox.SelectAll();
			}
		}
		void CellPopup_Closed(object sender, System.EventArgs e) {
			Popup cellPopup = sender as Popup;
			if (cellPopup != null) {
				SynchroGridCell cell = cellPopup.TemplatedParent as SynchroGridCell;
				if (cell != null) {
					// Passing null leaves the grid with no selected cell once the editor popup is
					// dismissed.
					cell.Grid.SelectCell(null, true);
				}
			}
		}
	}
}
