/*
 * Code-behind for the combo cell templates, built on the DevExpress ComboBoxEdit. While a combo's
 * popup is open, the owning SynchroGridCell allows only horizontal selection moves, and closing
 * the popup restores all directions. On creation, both the editor and the
 * DisplayMemberContentControl fill their items from the ComboSynchroGridRow stored in their Tag.
 * They either bind to a field of the data or take the row's fixed ItemsSource.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace SynchroStudio.Common.UI.Controls
{
    public partial class ComboSynchroGridRowResources : ResourceDictionary
    {
        private void CellCombo_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            if (sender is ComboBoxEdit edit && edit.TemplatedParent is SynchroGridCell cell)
            {
                cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Horizontal;
            }
        }

        private void CellCombo_Initialized(object sender, EventArgs e)
        {
            if (sender is ComboBoxEdit comboBoxEdit)
            {
                this.UpdateComboValues(comboBoxEdit);
            }
        }

        private void UpdateComboValues(Control cellCombo)
        {
            // The control's Tag must hold the ComboSynchroGridRow; with any other Tag the items
            // are left untouched.
            if (cellCombo != null && cellCombo.Tag is ComboSynchroGridRow)
            {
                ComboSynchroGridRow currentRow = cellCombo.Tag as ComboSynchroGridRow;

                if (currentRow.ItemsSourceField != null)
                {
                    // ItemsSourceField takes precedence over ItemsSource. The path is resolved
                    // against the control's DataContext, so each data item can supply its own
                    // list.
                    var currentBinding = new Binding(currentRow.ItemsSourceField);
                    if (cellCombo is DisplayMemberContentControl content)
                    {
                        cellCombo.SetBinding(DisplayMemberContentControl.ItemsSourceProperty, currentBinding);
                    }
                    else if (cellCombo is ComboBoxEdit comboBoxEdit)
                    {
                        cellCombo.SetBinding(ComboBoxEdit.ItemsSourceProperty, currentBinding);
                    }
                }
                else
                {
                    if (cellCombo is DisplayMemberContentControl content)
                    {
                        // A one-time assignment; replacing the row's ItemsSource later does not
                        // reach controls that were already created.
                        content.ItemsSource = currentRow.ItemsSource;
                    }
                    else if (cellCombo is ComboBoxEdit comboBoxEdit)
                    {
                        comboBoxEdit.ItemsSource = currentRow.ItemsSource;
                    }
                }
            }
        }

        private void CellCombo_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (sender is ComboBoxEdit edit && edit.TemplatedParent is SynchroGridCell cell)
            {
                cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.All;
            }
        }

        private void CellComboContent_Initialized(object sender, EventArgs e)
        {
            if (sender is DisplayMemberContentControl contentControl)
            {
                this.UpdateComboValues(contentControl);
            }
        }
    }
}
