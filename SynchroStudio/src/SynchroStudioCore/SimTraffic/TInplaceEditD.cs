/*
 * Implements the text editor a TPropSheet grid places over a cell. Ordinary typing and caret moves
 * stay inside the text box, while cell navigation, commit and cancel keys go to the grid. Recreate
 * sets alignment and multi-line entry from the grid's current row type, and OnKeyDown relies on
 * that setting to tell memo rows from single-line rows. When an override is in effect, the
 * foreground colour after key down, text input and key up shows whether the text still equals the
 * calculated value. SetGrid must be called before use, since the members reach Grid without
 * checking it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using System.Media;

namespace SynchroStudioCore.SimTraffic
{
    public class TInplaceEditD : System.Windows.Controls.TextBox
    {
        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);
        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);
        private delegate bool KeyDown_Ctrl();
        private delegate bool KeyDown_ForwardMovement();
        private delegate bool KeyDown_RightSide();
        private delegate bool KeyDown_LeftSide();
        private delegate TSelection KeyDown_Selection();

        internal TPropSheet Grid;

        /// <summary>
        /// calcedVal holds the calculated value to compare against and bOverride turns the
        /// colouring on; while calcedVal is empty the colour is left as it is.
        /// </summary>
        public string calcedVal = string.Empty;
        public bool bOverride = false;

        public Point Position { get; set; }
        public Size Size { get; set; }

        public TInplaceEditD()
        {

        }
        public void Deselect()
        {
        }

        /// <summary>
        /// Unlike TInplaceCombo, the rectangle is stored as given, with no inflation and no minimum
        /// height.
        /// </summary>
        private void InternalMove(Rect Loc, bool Redraw)
        {
            if (Loc.IsEmpty)
            {
                Hide();
                return;
            }
            Invalidate();
            Position = Loc.TopLeft;
            Size = Loc.Size;
            if (Redraw)
                Invalidate();
            if (Grid.IsFocused)
                    this.Focus();
        }

        /// <summary>
        /// Focus returns to the grid only when the editor was visible and is being collapsed.
        /// </summary>
        public void Hide()
        {
            if (this.IsVisible)
            {
                this.Visibility = Visibility.Collapsed;
                Grid.Focus();
            }
        }

        public void Invalidate()
        {
            Rectangle r = new Rectangle();
            Grid.InvalidateVisual();
        }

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

        /// <summary>
        /// Long strings become left-aligned single-line text, memos are left-aligned and accept
        /// Return, and every other row type is right-aligned single-line; nothing changes when the
        /// current row has no row info.
        /// </summary>
        public void Recreate()
        {
            if (Grid.mRowInfos[Grid.inpRow] == null) return;
            switch (Grid.mRowInfos[Grid.inpRow].RowType)
            {
                case eRowType.riLongString:
                    TextAlignment = TextAlignment.Left;
                    AcceptsReturn = false;
                    break;
                case eRowType.riMemo:
                    TextAlignment = TextAlignment.Left;
                    AcceptsReturn = true;
                    break;
                default:
                    TextAlignment = TextAlignment.Right;
                    AcceptsReturn = false;
                    break;
            }
        }
        
        protected bool EditCanModify()
        {
            return true;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // SendToParent forwards the event to the grid and marks both the original and the
            // forwarded event handled, which stops the trailing forward below from sending the key
            // a second time.
            KeyDown_SendToParent SendToParent = delegate (ref KeyEventArgs eSendToParent) { Grid.CallKeyDown(eSendToParent); e.Handled = true; eSendToParent.Handled = true; };
            KeyDown_ParentEvent OnParentKeyDown = delegate (ref KeyEventArgs eParentEvent) { Grid.CallKeyDown(eParentEvent); };
            KeyDown_Ctrl Ctrl = delegate () { return Keyboard.Modifiers.HasFlag(ModifierKeys.Control); };
            KeyDown_ForwardMovement ForwardMovement = delegate () { return (!this.Grid.Options.Contains(TGridOption.goAlwaysShowEditor)); };
            KeyDown_Selection Selection = delegate() { return new TSelection(); };
            // RightSide and LeftSide hold when nothing is selected and the caret is at the end or
            // the start of the text; e.g. with text "abc" the caret must be at 3 for RightSide.
            KeyDown_RightSide RightSide = delegate () { return SelectionLength == 0 && SelectionStart == Text.Length; };
            KeyDown_LeftSide LeftSide = delegate () { return SelectionStart == 0 && SelectionLength == 0; };
            switch (e.Key)
            {
                case Key.Escape:
                case Key.PageUp:
                case Key.PageDown:
                    SendToParent(ref e);
                    break;
                // In a memo row, one that accepts Return and is left-aligned, Return inserts CR LF
                // at the caret and moves the caret past both characters, so caret 3 becomes 5. It
                // then returns before the grid forwarding or the colouring code runs.
                case Key.Return:
                    if (AcceptsReturn && TextAlignment == TextAlignment.Left)
                    {
                        string s = this.Text;
                        int i = this.SelectionStart;
                        s = s.Insert(SelectionStart + 1 - 1, "\r\n");
                        Text = s;
                        SelectionStart = i + 2;
                        return;
                    }
                    if (Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        SendToParent(ref e);
                    break;
                case Key.Up:
                case Key.Down:
                    // Up and Down move the caret within a memo and move between cells for any
                    // other row.
                    if (!AcceptsReturn || TextAlignment != TextAlignment.Left)
                        SendToParent(ref e);
                    break;
                // Insert alone goes to the grid; Shift+Insert is swallowed when the grid won't
                // allow the text to change.
                case Key.Insert:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        SendToParent(ref e);
                    else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && !this.Grid.CanEditModify())
                        e.Handled = true;
                    break;
                case Key.Left:
                    // Left leaves the text box when Shift or Ctrl is held, or when the caret
                    // already sits at the start with nothing selected; otherwise it moves the
                    // caret. Right mirrors this at the end of the text.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Ctrl() || LeftSide())
                        SendToParent(ref e);
                    break;
                case Key.Right:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Ctrl() || RightSide())
                        SendToParent(ref e);
                    break;
                case Key.Home:
                    // Home and End go to the grid when Ctrl is held or the caret is already at
                    // that end.
                    if (Ctrl() || LeftSide()) SendToParent(ref e);
                    break;
                case Key.End:
                    if (Ctrl() || RightSide()) SendToParent(ref e);
                    break;
                case Key.F2:
                    // F2 is offered to the grid first; while the key is still F2 the method
                    // returns before the trailing forward and the colour refresh.
                    OnParentKeyDown(ref e);
                    if (e.Key == Key.F2)
                    {
                        Deselect();
                        return;
                    }
                    break;
                case Key.F12:
                    // F12 reverts the override on the current input cell, then sends the grid a
                    // Tab built from the same keyboard device, source and time stamp. e is
                    // replaced by that Tab, which SendToParent has marked handled, so the trailing
                    // forward is skipped.
                    Grid.RevertOverride(Grid.inpCol, Grid.inpRow);

                    KeyEventArgs fakeTab = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.Tab);
                    SendToParent(ref fakeTab);
                    e = fakeTab;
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
            if (!e.Handled)
                OnParentKeyDown(ref e);
            // With an override active, text equal to calcedVal is shown in the grid's calculated
            // colour and any other text in its overridden colour.
            if (bOverride && (calcedVal != string.Empty))
            {
                if (this.Text == calcedVal)
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                else
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
            }
        }
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            TSelection r = new TSelection();
            // The grid sees each text input before any of the checks below.
            Grid.CallTextInput(e);
            if (e.Text.Length > 0)
            {
                // A character within the range from space to 255 that the grid rejects is stopped
                // with a beep.
                if (new SynchroStudioCore.Common.SupportClasses.Range<char>(' ', (char)255).Contains(e.Text[0]) &&
                    !Grid.CanEditAcceptKey(e.Text[0]))
                {
                    e.Handled = true;
                    SystemSounds.Beep.Play();
                }
                switch (e.Text[0])
                {
                    // Tab, Escape (27) and line feed are never inserted as text.
                    case '\t':
                    case (char)27:
                        e.Handled = true;
                        break;
                    case '\n':
                        e.Handled = true;
                        break;
                    // A carriage return is always marked handled, so it never reaches the TextBox
                    // as text; memo line breaks come from OnKeyDown instead.
                    case '\r':
                        if (r.StartPos == 0 && r.EndPos == this.Text.Length)
                        {
                            this.Deselect();
                        }
                        else
                        {
                            this.SelectAll();
                        }
                        e.Handled = true;
                        break;
                    // Backspace (8), and below it any printable character, is blocked when the
                    // grid doesn't allow changes.
                    case (char)8:
                        if (!Grid.CanEditModify())
                        {
                            e.Handled = true;
                        }
                        break;
                    default:
                        if (e.Text[0] >= ' ' && e.Text[0] <= 255)
                        {
                            if (!Grid.CanEditModify())
                            {
                                e.Handled = true;
                            }
                        }
                        break;
                }
            }
            // Only input that passed every check goes on to the TextBox.
            if (!e.Handled)
                base.OnTextInput(e);
            if (bOverride && (calcedVal != string.Empty))
            {
                if (this.Text == calcedVal)
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                else
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Key releases always go to the grid, and the override colour is then checked again
            // against the current text.
            Grid.CallKeyUp(e);
            if (bOverride && (calcedVal != string.Empty))
            {
                if (this.Text == calcedVal)
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                else
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
            }
        }
    }
}
