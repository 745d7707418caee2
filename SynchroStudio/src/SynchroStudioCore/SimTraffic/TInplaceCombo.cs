/*
 * Implements a drop-down editor that a TPropSheet grid places over a cell. The grid is attached
 * through SetGrid and positions the combo through Move or UpdateLoc. It also receives the keys,
 * double clicks, key releases and selection changes the combo doesn't keep. Move and UpdateLoc
 * share InternalMove, which closes the drop-down, hides the combo for an empty rectangle and
 * otherwise stores an enlarged rectangle in Position and Size. Members that touch Grid expect
 * SetGrid to have been called first, as none of them checks it for null.
 */
using System;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.SimTraffic;
using SynchroStudioCore.Common.SupportClasses;
using System.Windows.Interop;
using System.Media;

namespace SynchroStudioCore.SimTraffic
{
    public class TInplaceCombo : ComboBox
    {
        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);
        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);
        private delegate bool KeyDown_Ctrl();
        private delegate bool KeyDown_ForwardMovement();

        /// <summary>
        /// Owning grid, set by SetGrid and used for focus, repainting and forwarding input.
        /// </summary>
        internal TPropSheet Grid;


        /// <summary>
        /// Position and Size only record where the combo should sit; InternalMove writes them and
        /// TInplaceComboItem reads Size.Width to size its rows.
        /// </summary>
        public Point Position { get; set; }
        public Size Size { get; set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            availableSize = base.MeasureOverride(availableSize);

            return availableSize;
        }
        /// <summary>
        /// After the base arrange, each item that is a Control is measured again, so rows such as
        /// TInplaceComboItem pick up the current Size.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            arrangeBounds = base.ArrangeOverride(arrangeBounds);

            foreach (Object i in this.Items)
            {
                if (i is Control)
                {
                    ((Control)i).Measure(arrangeBounds);
                }
            }

            return arrangeBounds;
        }

        private void InternalMove(Rect Loc, bool Redraw)
        {
            Rect r = new Rect();
            // The drop-down is closed first on every move, including one that ends up hiding the
            // combo.
            if (this.IsDropDownOpen)
                this.IsDropDownOpen = false;

            if (Loc.IsEmpty)
            {
                Hide();
                return;
            }
            Invalidate();

            r = Loc;
            // The cell rectangle is grown, then widened by 8 when the text is editable or 17 when
            // it isn't, and its height is kept at 22 or more; e.g. an inflated height of 20
            // becomes 22.
            DrawingHelper.InflateRect(ref r, 1, 1);
            if (this.IsEditable)
                r.Width += 8;
            else
                r.Width += 17;
            if (r.Height < 22)
                r.Height = 22;
            Position = r.TopLeft;
            Size = r.Size;
            if (Redraw)
                Invalidate();
            // The combo takes focus only when the grid itself holds it, so repositioning doesn't
            // pull focus from other controls.
            if (Grid.IsFocused)
                this.Focus();
        }

        public void SetGrid(TPropSheet Value)
        {
            Grid = Value;
        }

        /// <summary>
        /// Double clicks go straight to the grid, without the ComboBox's own handling.
        /// </summary>
        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            Grid.CallDoubleClick(e);
        }
        /// <summary>
        /// Arrows, paging keys and Return go to the grid and are marked handled when no modifier or
        /// Shift is held, Escape always, Tab unless Alt is held, and Space only with Shift or Ctrl;
        /// for example, Ctrl+Left without Shift stays with the combo.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            KeyDown_SendToParent SendToParent = delegate (ref KeyEventArgs eSendToParent) { Grid.CallKeyDown(eSendToParent); e.Handled = true; };
            KeyDown_ParentEvent OnParentKeyDown = delegate (ref KeyEventArgs eParentEvent) { Grid.CallKeyDown(eParentEvent); };
            KeyDown_Ctrl Ctrl = delegate () { return Keyboard.Modifiers.HasFlag(ModifierKeys.Control); };
            KeyDown_ForwardMovement ForwardMovement = delegate () { return (!this.Grid.Options.Contains(TGridOption.goAlwaysShowEditor)); };
            switch (e.Key)
            {
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    if (Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        SendToParent(ref e);
                    break;
                case Key.Escape:
                    SendToParent(ref e);
                    break;
                case Key.Return:
                    if (Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        SendToParent(ref e);
                    break;
                case Key.Tab:
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                        SendToParent(ref e);
                    break;
                case Key.Space:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                        SendToParent(ref e);
                    break;
            }
            // Any key not yet marked handled is passed to the grid here, so each key press reaches
            // Grid.CallKeyDown at most once from this method.
            if (!e.Handled)
                OnParentKeyDown(ref e);
        }
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0)
            {
                char k = e.Text[0];
            }
        }
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Only a change that adds a selection, not one that only removes it, makes the grid
            // call PostInput.
            if (e.AddedItems.Count != 0)
            {
                Grid.PostInput();
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            Grid.CallKeyUp(e);
        }

        public TInplaceCombo()
        {
            // Keeps SelectedItem in step with the current item of the Items collection view.
            IsSynchronizedWithCurrentItem = true;
        }

        public void Hide()
        {
            IntPtr parentHandle;
            parentHandle = IntPtr.Zero;
            // The grid regains focus only when the combo is hosted in a window and the grid is
            // visible; the combo is then collapsed if it was showing.
            if (PresentationSource.FromVisual(this) is HwndSource hwnd && hwnd.Handle != null)
            {
                parentHandle = hwnd.Handle;
            }
            if (parentHandle != IntPtr.Zero && Grid.IsVisible)
            {
                Grid.Focus();
            }
            if (this.IsVisible) 
                this.Visibility = Visibility.Collapsed;
        }

        public void Invalidate()
        {
            Rectangle r = new Rectangle();
            // The combo repaints by invalidating the whole grid rather than itself.
            Grid.InvalidateVisual();
        }

        /// <summary>
        /// Move repaints again after storing the new place; UpdateLoc stores it without that second
        /// repaint.
        /// </summary>
        public void Move(Rect Loc)
        {
            InternalMove(Loc, true);
        }


        /// <summary>
        /// This hides the inherited Focus and asks for focus only when the combo doesn't already
        /// have it.
        /// </summary>
        public void Focus()
        {
            if (!this.IsFocused)
                base.Focus();
        }

        public void UpdateLoc(Rect Loc)
        {
            InternalMove(Loc, false);
        }


    }
}
