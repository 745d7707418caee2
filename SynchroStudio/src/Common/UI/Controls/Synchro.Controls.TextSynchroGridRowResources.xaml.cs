/*
 * Code-behind for the single-line text cell templates, deciding which arrow-key moves the owning
 * SynchroGridCell may make while its TextBox is edited. On creation only vertical moves are
 * allowed, and the box takes focus with all text selected. Each key press resets this to vertical
 * and then allows one horizontal way out, but only when the caret already sits at that edge of the
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Common.UI.Controls
{
    public partial class TextSynchroGridRowResources : ResourceDictionary
    {
        private void CellTextBox_Initialized(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                SynchroGridCell cell = textBox.TemplatedParent as SynchroGridCell;
                if (cell != null)
                {
                    cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Vertical;
                }
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void CellTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                SynchroGridCell cell = textBox.TemplatedParent as SynchroGridCell;
                if (cell != null)
                {
                    // Reset on every key press so that a Left or Right allowance from an earlier
                    // press does not linger.
                    cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Vertical;
                    switch (e.Key)
                    {
                        case System.Windows.Input.Key.Left:
                            if (textBox.CaretIndex == 0)
                            {
                                cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Up | CellMoveSelectionDirection.Down | CellMoveSelectionDirection.Left;
                            }
                            break;
                        case System.Windows.Input.Key.Right:
                            // Right is let through when the caret is at the end of the text or
                            // when the whole text is selected; e.g. for "abc", a caret index of 3
                            // qualifies.
                            if (textBox.CaretIndex == textBox.Text.Length || textBox.SelectedText.Length == textBox.Text.Length)
                            {
                                cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Up | CellMoveSelectionDirection.Down | CellMoveSelectionDirection.Right;
                            }
                            break;
                    };
                }
            }
        }
    }
}
