/*
 * Code-behind handlers for the multiline row's cell templates. When the edit TextBox is created,
 * it locks the owning SynchroGridCell's selection moves and takes focus with all text selected.
 * When a template Border wrapping a Popup is created, it right-aligns that popup to the cell and
 * opens it. When the popup closes, it calls the grid's SelectCell with null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Common.UI.Controls
{
    public partial class MultilineSynchroGridRowResources : ResourceDictionary
    {
        private void CellTextBox_Initialized(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                SynchroGridCell cell = textBox.TemplatedParent as SynchroGridCell;
                if (cell != null)
                {
                    // None, unlike the single-line row's Vertical, so no arrow key is allowed to
                    // move the selection out of this cell.
                    cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.None;
                }
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void CellBorder_Initialized(object sender, EventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                if (border.Child is System.Windows.Controls.Primitives.Popup)
                {
                    SynchroGridCell cell = border.TemplatedParent as SynchroGridCell;
                    if (cell != null)
                    {
                        System.Windows.Controls.Primitives.Popup popup = (System.Windows.Controls.Primitives.Popup)border.Child;
                        // Puts the popup's right edge on the cell's right edge; e.g. a cell 200
                        // wide with a child 150 wide gives an offset of 50. The child must be a
                        // Control with an explicit Width.
                        popup.HorizontalOffset = cell.ActualWidth - ((Control)popup.Child).Width;
                        popup.IsOpen = true;
                    }
                }
            }
        }

        private void CellPopup_Closed(object sender, EventArgs e)
        {
            System.Windows.Controls.Primitives.Popup popup = sender as System.Windows.Controls.Primitives.Popup;
            if (popup != null)
            {
                SynchroGridCell cell = popup.TemplatedParent as SynchroGridCell;
                if (cell != null)
                {
                    cell.Grid.SelectCell(null, true);
                }
            }
        }        
    }
}
