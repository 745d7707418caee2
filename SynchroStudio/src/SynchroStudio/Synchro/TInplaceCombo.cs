/*
 * Edits a property sheet (TPropSheet) cell in place with a drop-down list. SetGrid must run before
 * anything else, because hiding, moving, key handling and selection handling all dereference Grid.
 * Move and UpdateLoc both go through InternalMove. It closes the drop-down, hides the combo for an
 * empty rectangle, and otherwise records padded bounds in Position and Size. Navigation, Escape,
 * Enter, Tab and some Space chords are forwarded to the grid and marked handled. A new selection
 * is posted back through Grid.PostInput unless PreventGridUpdate is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudio.Synchro
{
    public class TInplaceCombo : ComboBox
    {
        /// <summary>
        /// Owning sheet, assigned by SetGrid; it stays null until then, and every method that
        /// forwards to the grid needs it.
        /// </summary>
        internal TPropSheet Grid;
        /// <summary>
        /// Top-left corner of the bounds computed by InternalMove, after padding.
        /// </summary>
        public Point Position { get; set; }
        /// <summary>
        /// Size of the bounds computed by InternalMove; TInplaceComboItem reads its Width to size
        /// each list row.
        /// </summary>
        public Size Size { get; set; }
        /// <summary>
        /// While true, selection changes are not posted to the grid, so items can be selected from
        /// code without triggering PostInput.
        /// </summary>
        public bool PreventGridUpdate { get; set; } = false;

        public TInplaceCombo()
        {
            // Keeps SelectedItem in step with the current item of the Items collection view.
            IsSynchronizedWithCurrentItem = true;

        }

        /// <summary>
        /// Gives focus back to the grid only if this combo has it and the grid is visible, so
        /// hiding never strands keyboard focus; Hidden keeps the layout slot.
        /// </summary>
        public void Hide()
        {
            var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;

            if (source?.Handle != null && Grid.IsVisible && IsFocused == true)
            {
                Grid.Focus();
            }
            if (IsVisible)
                Visibility = Visibility.Hidden;
        }

        public void Invalidate()
        {
            var rectangle = new Rectangle();
            Grid.InvalidateVisual();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            availableSize = base.MeasureOverride(availableSize);
            return availableSize;
        }

        /// <summary>
        /// After the base arrange, each Control item is measured again against the arranged size,
        /// so TInplaceComboItem recomputes its width from the current Size.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            arrangeBounds = base.ArrangeOverride(arrangeBounds);
            foreach (var item in Items)
            {
                if (item is Control control)
                    control.Measure(arrangeBounds);
            }
            return arrangeBounds;
        }

        /// <summary>
        /// Turns a cell rectangle into combo bounds: inflated by 1,1, widened by 8 if editable or
        /// 17 if not, and at least 22 high. For example, if inflation gives a height of 20, it is
        /// raised to 22.
        /// </summary>
        private void InternalMove(Rect Loc, bool Redraw)
        {
            var NewBounds = new Rect();

            // An open drop-down is closed first so its popup does not stay at the old cell.
            if (IsDropDownOpen)
                IsDropDownOpen = false;

            // An empty Rect hides the combo and leaves Position and Size as they were.
            if (Loc.IsEmpty)
            {
                Hide();
                return;
            }

            Invalidate();

            NewBounds = Loc;
            DrawingHelper.InflateRect(ref NewBounds, 1, 1);

            if (IsEditable)
                NewBounds.Width += 8;
            else
                NewBounds.Width += 17;

            if (NewBounds.Height < 22)
                NewBounds.Height = 22;

            Position = NewBounds.TopLeft;
            Size = NewBounds.Size;

            if (Redraw)
            {
                Invalidate();
            }

            // If the grid holds focus, focus moves here so typing reaches the editor.
            if (Grid.IsFocused)
                Focus();
        }

        /// <summary>
        /// Move passes Redraw true; UpdateLoc below passes false and skips the second Invalidate.
        /// </summary>
        public void Move(Rect Loc)
        {
            InternalMove(Loc, true);
        }
        public void UpdateLoc(Rect Loc)
        {
            InternalMove(Loc, false);
        }
        public void SetGrid(TPropSheet Value)
        {
            Grid = Value;
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Marking the double click handled in the tunnelling phase keeps it from reaching
            // handlers that ignore handled events.
            e.Handled = true;
            base.OnPreviewMouseDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // eSendToParent forwards to the grid and marks the original args handled, which stops
            // the final eParentEvent call below from sending the key a second time.
            KeyDown_SendToParent eSendToParent = (ref KeyEventArgs eSendToParent) =>
            {
                Grid.CallKeyDown(eSendToParent);
                e.Handled = true;
            };

            KeyDown_ParentEvent eParentEvent = (ref KeyEventArgs eParentEvent) => Grid.CallKeyDown(eParentEvent);

            KeyDown_Ctrl Ctrl = () => Keyboard.Modifiers.HasFlag(ModifierKeys.Control);

            KeyDown_ForwardMovement ForwardMovement = () => Grid.Options.Contains(TGridOption.goTabs);

            switch (e.Key)
            {
                case Key.Prior:
                case Key.Next:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    // Paging, Home/End and arrow keys leave the combo with no modifier or with
                    // Shift. Ctrl or Alt chords such as Alt+Down skip this and reach the grid
                    // below, still unhandled.
                    if (Keyboard.Modifiers == ModifierKeys.None
                        || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        eSendToParent(ref e);
                    break;
                case Key.Escape:
                    eSendToParent(ref e);
                    break;
                case Key.Enter:
                    if (Keyboard.Modifiers == ModifierKeys.None
                        || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        eSendToParent(ref e);
                    break;
                case Key.Tab:
                    // Tab goes to the grid unless Alt is held.
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                        eSendToParent(ref e);
                    break;
                case Key.Space:
                    // Plain Space is not claimed; only Shift+Space or Ctrl+Space are sent to the
                    // grid here.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                        eSendToParent(ref e);
                    break;
            }

            // Any key not claimed above still reaches the grid once, unhandled.
            if (!e.Handled)
                eParentEvent(ref e);
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0)
            {
                var ch = e.Text[0];
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // AddedItems being empty means a selection was cleared rather than made, so nothing is
            // posted then.
            if (e.AddedItems.Count > 0 && PreventGridUpdate == false)
                Grid.PostInput();
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Every key release goes to the grid.
            Grid.CallKeyUp(e);
        }

        private delegate bool KeyDown_Ctrl();
        private delegate bool KeyDown_ForwardMovement();
        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);
        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);
    }
}
