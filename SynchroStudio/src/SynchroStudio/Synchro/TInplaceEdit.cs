/*
 * Edits a TCustomGrid2 cell in place as a text box. SetGrid stores the grid in FGrid, which is
 * read through the Grid property by nearly every method. UpdateContents loads mask, text and
 * length limit for the grid's current Col/Row. Keys that leave the cell, such as Escape, paging,
 * Up/Down and Tab, are forwarded to the grid. Edits such as Delete, Shift+Insert, Backspace and
 * typed characters are allowed only while Grid.CanEditModify agrees. Characters from ' ' to 'ÿ'
 * must also pass Grid.CanEditAcceptKey.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudio.Synchro
{
    public class TInplaceEdit2: TextBox
    {
        internal TCustomGrid2 FGrid;
        internal int FClickTime;
        /// <summary>
        /// Mask for the current cell, reloaded by UpdateContents.
        /// </summary>
        internal string EditMask;

        public TInplaceEdit2() : base()
        {
        }

        public void Deselect()
        {

        }

        /// <summary>
        /// Collapsed, unlike TInplaceCombo's Hidden, so the editor gives up its layout space; focus
        /// returns to the grid only if this box had it.
        /// </summary>
        public void Hide()
        {
            if (Grid.IsVisible && IsFocused)
            {
                Grid.Focus();
            }
            Visibility = Visibility.Collapsed;
        }

        public virtual void Invalidate()
        {
            this.InvalidateVisual();
        }

        public void Move(Rect Loc)
        {
            InternalMove(Loc, true);
        }

        /// <summary>
        /// Compares against the offset from the visual parent plus the actual size; the match must
        /// be exact.
        /// </summary>
        public bool PosEqual(Rect Rect)
        {
            var offset = VisualTreeHelper.GetOffset(this);
            return Rect == new Rect(offset.X, offset.Y, ActualWidth, ActualHeight);
        }

        /// <summary>
        /// Hides UIElement.Focus, so the parent-form check applies only to calls made through this
        /// type; the base focus call runs only when the parent form is visible.
        /// </summary>
        public new virtual void Focus()
        {
            if (VisualExtensions.GetParentForm(this).IsVisible == true)
                base.Focus();
        }

        public void UpdateLoc(Rect Loc)
        {
            InternalMove(Loc, false);
        }

        /// <summary>
        /// Reports the parent form's visibility, not this box's own Visibility.
        /// </summary>
        public bool Visible()
        {
            return VisualExtensions.GetParentForm(this).IsVisible;
        }

        /// <summary>
        /// Apart from the empty-rectangle test, Loc is not used here. The box runs BoundsChanged,
        /// becomes visible, redraws if asked, then takes focus if the grid has it.
        /// </summary>
        private void InternalMove(Rect Loc, bool Redraw)
        {
            if (Loc.IsEmpty)
            {
                Hide();
                return;
            }
            BoundsChanged();
            Visibility = Visibility.Visible;

            if (Redraw)
                Invalidate();

            if (Grid.IsFocused)
                Focus();
        }

        public void SetGrid(TCustomGrid2 Value)
        {
            FGrid = Value;
        }

        private void WMPaste<T>(ref T Message)
        {
            EditCanModify();
        }

        private void WMCut<T>(ref T Message)
        {
            EditCanModify();
        }

        private void WMClear<T>(ref T Message)
        {
            EditCanModify();
        }
        /// <summary>
        /// Double clicks go to the grid, and the base handler is not called.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            Grid.CallDoubleClick(e);
        }
        protected bool EditCanModify()
        {
            return Grid.CanEditModify();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Forwards the key to the grid and marks the original args handled, which stops the
            // TextBox's own handling below.
            KeyDown_SendToParent eSendToParent = (ref KeyEventArgs eSendToParent) =>
            {
                Grid.CallKeyDown(eSendToParent);
                e.Handled = true;
            };

            KeyDown_ParentEvent eParentEvent = (ref KeyEventArgs eParentEvent) => Grid.CallKeyDown(eParentEvent);

            KeyDown_ForwardMovement ForwardMovement = () => Grid.Options.Contains(TGridOption.goTabs);

            KeyDown_Ctrl Ctrl = () => Keyboard.Modifiers.HasFlag(ModifierKeys.Control);

            KeyDown_Selection Selection = () => new TSelection();

            // True when the selection ends at the end of the text and is either empty or starts at
            // 0; for "abc", a caret at 3 or a selection 0..3 both count.
            KeyDown_RightSide RightSide = () =>
            {
                TSelection selection = Selection();
                return ((selection.StartPos == 0 || selection.EndPos == selection.StartPos)
                    && selection.EndPos == Text.Length);
            };

            // True when the selection starts at 0 and is either empty or covers the whole text.
            KeyDown_LeftSide LeftSide = () =>
            {
                TSelection selection = Selection();
                return (selection.StartPos == 0 && (selection.EndPos == 0 || selection.EndPos == Text.Length));
            };

            switch (e.Key)
            {
                case Key.Escape:
                case Key.Prior:
                case Key.Next:
                case Key.Up:
                case Key.Down:
                    eSendToParent(ref e);
                    break;
                case Key.Insert:
                    // Plain Insert goes to the grid. Shift+Insert, a paste, is swallowed when the
                    // grid forbids changes; Ctrl+Insert passes through.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        eSendToParent(ref e);
                    else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        if (!Grid.CanEditModify())
                            e.Handled = true;
                    }

                    break;
                case Key.Left:
                    // Left/Right/Home/End leave the box only when the grid has goTabs, and then
                    // only with Ctrl or at the matching edge; otherwise the TextBox moves the
                    // caret.
                    if (ForwardMovement())
                    {
                            if (Ctrl() || LeftSide())
                                eSendToParent(ref e);
                    }
                    break;
                case Key.Right:
                    if (ForwardMovement())
                    {
                        if (Ctrl() || RightSide())
                            eSendToParent(ref e);
                    }
                    break;
                case Key.Home:
                    if (ForwardMovement())
                    {
                        if (Ctrl() || LeftSide())
                            eSendToParent(ref e);
                    }
                    break;
                case Key.End:
                    if (ForwardMovement())
                    {
                        if (Ctrl() || RightSide())
                            eSendToParent(ref e);
                    }
                    break;
                case Key.F2:
                    // The grid sees F2 first; while the key is still F2, the method returns early
                    // so neither the grid nor the TextBox gets it again.
                    eParentEvent(ref e);
                    if (e.Key == Key.F2)
                    {
                        Deselect();
                        return;
                    }
                    break;
                case Key.Tab:
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                        eSendToParent(ref e);
                    break;
            }
            // Delete is swallowed whenever the grid forbids modification, whatever the switch
            // decided.
            if (e.Key == Key.Delete && !Grid.CanEditModify())
                e.Handled = true;

            // Unclaimed keys reach the grid first, then the TextBox's own key handling.
            if (!e.Handled)
            {
                eParentEvent(ref e);
                base.OnKeyDown(e);
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            TSelection selection = new TSelection();
            // The grid sees each text input before any filtering here.
            Grid.CallTextInput(e);
            if (e.Text.Length > 0)
            {
                // For example, typing 'a' when CanEditAcceptKey('a') is false beeps and marks the
                // input handled, so no character is inserted.
                if (new Range<char>(' ', 'ÿ').Contains(e.Text[0])
                    && !Grid.CanEditAcceptKey(e.Text[0]))
                {
                    e.Handled = true;
                    System.Media.SystemSounds.Beep.Play();
                }
                var keyval = e.Text[0];
                switch (keyval)
                {
                    // Tab and Escape characters are always swallowed; the OnKeyDown handler above
                    // decides what those keys do.
                    case '\t':                    // Tab
                    case '\u001B':                // Escape
                        {
                            e.Handled = true;
                            break;
                        }
                    case '\r':                    // Line break
                        // Enter toggles between selecting everything and deselecting: a selection
                        // covering the whole text is deselected, anything else becomes a
                        // select-all.
                        if (selection.StartPos == 0 && selection.EndPos == Text.Length)
                            Deselect();
                        else
                            SelectAll();
                        e.Handled = true;
                        break;
                    case '\b':                    // BackSpace
                        if (!Grid.CanEditModify())
                            e.Handled = true;
                        break;
                    default:
                        // Same ' ' to '\xff' span as the acceptance check above; printable
                        // characters also need the grid to allow modification.
                        if (keyval >= ' ' && keyval <= '\xff')
                        {
                            if (!Grid.CanEditModify())
                                e.Handled = true;
                        }
                        break;
                }
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            Grid.CallKeyUp(e);
        }

        protected virtual void BoundsChanged()
        {
            var size = new Rect(2, 2, Width - 2, Height);
        }

        /// <summary>
        /// Text is emptied, then the mask, text and limit are loaded in that order. WPF applies
        /// MaxLength only to user input, so cell text longer than the limit stays whole.
        /// </summary>
        public virtual void UpdateContents()
        {
            Text = string.Empty;
            EditMask = Grid.GetEditMask(Grid.Col, Grid.Row);
            Text = Grid.GetEditText(Grid.Col, Grid.Row);
            MaxLength = Grid.GetEditLimit();
        }

        protected TCustomGrid2 Grid => FGrid;

        private delegate bool KeyDown_Ctrl();
        private delegate bool KeyDown_ForwardMovement();
        private delegate bool KeyDown_LeftSide();
        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);
        private delegate bool KeyDown_RightSide();
        private delegate TSelection KeyDown_Selection();
        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);
    }

}
