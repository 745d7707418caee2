/*
 * Code-behind for the text cell resource dictionary that controls when arrow keys may leave an
 * editing text box for a neighbouring cell. Both handlers find the SynchroGridCell that templates
 * the box and set which move directions it allows. Up and Down are always allowed, while Left and
 * Right are allowed only when the caret sits at the matching edge of the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows
{
    public partial class TextSynchroGridRowResources : ResourceDictionary
    {
        private void CellTextBox_Initialized(object sender, System.EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                var parentCell = textBox.TemplatedParent as SynchroGridCell;
                if (parentCell != null)
                {
                    // The cell starts with only vertical moves allowed.
                    parentCell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Up | CellMoveSelectionDirection.Down;
                }

                // Focusing and selecting all text on creation means the first keystroke replaces
                // the whole value.
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// This handler runs before the TextBox handles the key, so CaretIndex is still the
        /// position before the move. With the caret at 1, a first Left moves it to 0 without
        /// leaving the cell, and only a second Left adds Left to the allowed set.
        /// </summary>
        private void CellTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                var parentCell = textBox.TemplatedParent as SynchroGridCell;
                if (parentCell != null)
                {
                    // The set is reset on every key so that a direction opened by an earlier key
                    // does not carry over.
                    parentCell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Up | CellMoveSelectionDirection.Down;
                    switch (e.Key)
                    {
                        case Key.Left:
                        case Key.Home:
                            if (textBox.CaretIndex == 0)
                            {
                                parentCell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Up | CellMoveSelectionDirection.Down | CellMoveSelectionDirection.Left;
                            }
                            break;
                        case Key.Right:
                        case Key.End:
                            // Fully selected text, as left by Initialized, also lets Right leave
                            // the cell at once.
                            if (textBox.CaretIndex == textBox.Text.Length
                                || textBox.SelectedText.Length == textBox.Text.Length)
                            {
                                parentCell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Up | CellMoveSelectionDirection.Down | CellMoveSelectionDirection.Right;
                            }
                            break;
                        case Key.Up:
                        default:
                            break;
                    }
                }
            }
        }
    }
}
