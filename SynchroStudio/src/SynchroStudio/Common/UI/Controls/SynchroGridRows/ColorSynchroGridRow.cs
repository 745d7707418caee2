/*
 * Handlers for the color row's popup color editor. While its popup is open, the owning cell allows
 * only horizontal selection moves. Once it closes, all directions are allowed again.
 */
using System.Windows;
using System.Windows.Markup;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public partial class ColorSynchroGridRowResources : ResourceDictionary, IComponentConnector, IStyleConnector {
		void CellCombo_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e) {
			DevExpress.Xpf.Editors.PopupColorEdit cellCombo = sender as DevExpress.Xpf.Editors.PopupColorEdit;
			if(cellCombo != null) {
				SynchroGridCell cell = cellCombo.TemplatedParent as SynchroGridCell;
				if (cell != null) {
					// Vertical moves stay blocked until CellCombo_PopupClosed runs.
					cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Horizontal;
				}
			}
		}

		void CellCombo_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e) {
			DevExpress.Xpf.Editors.PopupColorEdit cellCombo = sender as DevExpress.Xpf.Editors.PopupColorEdit;
			if(cellCombo != null) {
				SynchroGridCell cell = cellCombo.TemplatedParent as SynchroGridCell;
				if (cell != null) {
					// Restores full navigation whether or not a color was picked.
					cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.All;
				}
			}
		}
	}
}
