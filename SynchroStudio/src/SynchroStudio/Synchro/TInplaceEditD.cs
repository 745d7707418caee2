/*
 * Edits a TPropSheet cell in place as a text box, alongside TInplaceCombo. It records its bounds
 * in Position/Size and hides with Hidden. Recreate sets alignment and whether Enter makes a new
 * line from the row type of the grid's input row. Keys are routed to the grid as in TInplaceEdit2,
 * except that multi-line rows keep Enter and Up/Down, and F12 reverts the cell's override and then
 * acts as Tab. After key down, text input and key up, an overridden cell with a non-empty
 * calcedVal is recoloured: FCalcedCol while Text equals calcedVal, FOveriddenCol otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudio.Synchro
{
    public class TInplaceEditD : TextBox
    {
        internal TPropSheet Grid;
        public Point Position { get; set; }
        public Size Size { get; set; }
        /// <summary>
        /// Calculated value to compare against the typed text; empty turns the recolouring off.
        /// </summary>
        public string calcedVal = string.Empty;
        /// <summary>
        /// Marks the cell as one that can override a calculated value; recolouring happens only
        /// while this is set.
        /// </summary>
        public bool bOverride = false;
        public TInplaceEditD() : base()
        {
        }

        public void Deselect()
        {

        }

        /// <summary>
        /// Focus goes back to the grid only when the editor was visible, whether or not the editor
        /// held focus.
        /// </summary>
        public void Hide()
        {
            if (IsVisible)
            {
                Visibility = Visibility.Hidden;
                Grid.Focus();
            }
        }

        public void Invalidate()
        {
            var rectangle = new Rectangle();
            Grid.InvalidateVisual();
        }
        /// <summary>
        /// Unlike TInplaceCombo, Loc is stored without padding or a minimum height.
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
            {
                Invalidate();
            }

            if (Grid.IsFocused)
                Focus();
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
        /// Rows without row info in mRowInfos leave the current settings untouched.
        /// </summary>
        public void Recreate()
        {
            if (Grid.mRowInfos[Grid.inpRow] == null)
                return;

            switch (Grid.mRowInfos[Grid.inpRow].RowType)
            {
                case eRowType.eOptionsText:
                    TextAlignment = TextAlignment.Left;
                    AcceptsReturn = false;
                    break;
                // Scenario text is the only row type that accepts Return, which makes Enter and
                // Up/Down stay in the box in OnKeyDown.
                case eRowType.eScenarioText:
                    TextAlignment = TextAlignment.Left;
                    AcceptsReturn = true;
                    break;
                default:
                    TextAlignment = TextAlignment.Right;
                    AcceptsReturn = false;
                    break;
            }
        }
        /// <summary>
        /// Always true; the key handlers ask Grid.CanEditModify directly instead.
        /// </summary>
        protected bool EditCanModify()
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int nSelStart = 0;
            string strLeft = string.Empty;
            // Marks both the original and the passed args handled, so a substituted args object,
            // as with F12, also comes back handled.
            KeyDown_SendToParent eSendToParent = (ref KeyEventArgs eSendToParent) =>
            {
                Grid.CallKeyDown(eSendToParent);
                e.Handled = true;
                eSendToParent.Handled = true;
            };

            KeyDown_ParentEvent eParentEvent = (ref KeyEventArgs eParentEvent) => Grid.CallKeyDown(eParentEvent);

            KeyDown_ForwardMovement ForwardMovement = () => Grid.Options.Contains(TGridOption.goTabs);

            KeyDown_Ctrl Ctrl = () => Keyboard.Modifiers.HasFlag(ModifierKeys.Control);

            KeyDown_Selection Selection = () => new TSelection { StartPos = SelectionStart, EndPos = SelectionStart + SelectionLength };

            // True only for an empty selection at the end of the text; for "12.5", a caret at 4
            // qualifies but a selection 0..4 does not.
            KeyDown_RightSide RightSide = () =>
            {
                TSelection selection = Selection();
                return selection.EndPos == selection.StartPos && selection.EndPos == Text.Length;
            };

            // True only for an empty selection at position 0.
            KeyDown_LeftSide LeftSide = () =>
            {
                TSelection selection = Selection();
                return selection.StartPos == 0 && selection.EndPos == 0;
            };

            switch (e.Key)
            {
                case Key.Escape:
                case Key.Prior:
                case Key.Next:
                    eSendToParent(ref e);
                    break;
                case Key.Enter:
                    // In multi-line rows, Enter inserts "\r\n" at the caret and moves the caret
                    // past it: "ab|cd" becomes "ab\r\n|cd", caret 2 to 4. It returns before the
                    // grid sees the key and before the recolouring at the end.
                    if (AcceptsReturn && TextAlignment == TextAlignment.Left)
                    {
                        strLeft = Text;
                        nSelStart = SelectionStart;
                        strLeft = strLeft.Insert(SelectionStart + 1 - 1, "\r\n");
                        Text = strLeft;
                        SelectionStart = (nSelStart + 2);
                        return;
                    }

                    // Otherwise, Enter goes to the grid with no modifier or with Shift.
                    if (Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        eSendToParent(ref e);

                    break;
                case Key.Up:
                case Key.Down:
                    // Multi-line rows keep Up/Down so the caret can move between lines.
                    if (!(AcceptsReturn && TextAlignment == TextAlignment.Left))
                        eSendToParent(ref e);
                    break;
                case Key.Insert:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        eSendToParent(ref e);
                    else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        if (!Grid.CanEditModify())
                            e.Handled = true;
                    }

                    break;
                case Key.Left:
                    // Unlike TInplaceEdit2, this does not depend on goTabs. Shift or Ctrl always
                    // sends Left/Right to the grid; otherwise they go only at the matching edge.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Ctrl() || LeftSide())
                        eSendToParent(ref e);
                    break;
                case Key.Right:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Ctrl() || RightSide())
                        eSendToParent(ref e);
                    break;
                case Key.Home:
                    if (Ctrl() || LeftSide())
                        eSendToParent(ref e);
                    break;
                case Key.End:
                    if (Ctrl() || RightSide())
                        eSendToParent(ref e);
                    break;
                case Key.F2:
                    eParentEvent(ref e);
                    if (e.Key == Key.F2)
                    {
                        Deselect();
                        return;
                    }
                    break;
                case Key.F12: // Calculated value
                    Grid.RevertOverride(Grid.inpCol, Grid.inpRow);
                    // After the revert, a synthesized Tab is sent to the grid and replaces e, so
                    // the code below sees a handled Tab.
                    var e2 = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.Tab);
                    eSendToParent(ref e2);
                    e2.Handled = true;
                    e = e2;
                    break;
                case Key.Tab:
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                        eSendToParent(ref e);
                    break;
                case Key.Space:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                        eSendToParent(ref e);
                    break;
            }
            // Unclaimed keys reach the grid; the TextBox's own OnKeyDown is not called here.
            if (!e.Handled)
            {
                eParentEvent(ref e);
            }

            // Recolours after each key: the calculated colour while the text matches calcedVal,
            // the overridden colour once it differs.
            if (bOverride && calcedVal != string.Empty)
            {
                if (Text == calcedVal)
                {
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                }
                else
                {
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
                }
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            TSelection selection = new TSelection();
            // The grid sees each text input first; the filtering below mirrors TInplaceEdit2 but
            // runs in the bubbling phase.
            Grid.CallTextInput(e);
            if (e.Text.Length > 0)
            {
                if (new Range<char>(' ', 'ÿ').Contains(e.Text[0])
                    && !Grid.CanEditAcceptKey(e.Text[0]))
                {
                    e.Handled = true;
                    System.Media.SystemSounds.Beep.Play();
                }
                var keyval = e.Text[0];
                switch (keyval)
                {
                    case '\t':                    // Tab
                    case '\u001B':                // Escape
                        {
                            e.Handled = true;
                            break;
                        }
                    // Line feeds are swallowed, so line breaks come only from the Enter handling
                    // in OnKeyDown.
                    case '\n':                    // Line break
                        e.Handled = true;
                        break;
                    case '\r':                    // Line break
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
                        if (keyval >= ' ' && keyval <= '\xff')
                        {
                            if (!Grid.CanEditModify())
                                e.Handled = true;
                        }
                        break;
                }
            }
            // Only input not swallowed above is passed to the TextBox and ends up in Text.
            if (!e.Handled)
                base.OnTextInput(e);

            // For example, with calcedVal "10", typing "1" shows the overridden colour, and typing
            // "0" after it brings back the calculated colour.
            if (bOverride && calcedVal != string.Empty)
            {
                if (Text == calcedVal)
                {
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                }
                else
                {
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
                }
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Key releases always go to the grid; the colour is checked again so it follows any
            // text change made while the key was down.
            Grid.CallKeyUp(e);

            if (bOverride && calcedVal != string.Empty)
            {
                if (Text == calcedVal)
                {
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                }
                else
                {
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
                }
            }
        }

        private delegate bool KeyDown_Ctrl();
        private delegate bool KeyDown_ForwardMovement();
        private delegate bool KeyDown_LeftSide();
        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);
        private delegate bool KeyDown_RightSide();
        private delegate TSelection KeyDown_Selection();
        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);
    }

}
