/*
 * Provides the in-place editors of a TPropSheet property grid: a combo box whose items are
 * owner-drawn and a single- or multi-line text box. Both editors hold a Grid reference that
 * SetGrid must set before any move, key, selection or render call, because those paths dereference
 * it. Move and UpdateLoc only record a Position and Size and hide the editor when given an empty
 * rectangle. Keyboard events go to the grid through CallKeyDown and CallKeyUp, and the editor
 * keeps only the keys that act inside its own text or list. The combo notifies the grid through
 * PostInput when its selection changes. The text editor checks typed characters against the grid's
 * CanEditAcceptKey and CanEditModify, and colours its text to show whether it still equals a
 * calculated value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using Newtonsoft.Json.Serialization;
using SynDelphiCustomGridUnit;



namespace SynPropUnit
{
    public class TInplaceCombo : ComboBox
    {
        /// <summary>
        /// Owning grid, set through SetGrid; it receives forwarded keys, focus, selection
        /// notifications and invalidation.
        /// </summary>
        internal TPropSheet Grid;
        /// <summary>
        /// When true, selection changes in the list do not call Grid.PostInput.
        /// </summary>
        public bool PreventGridUpdate { get; set; }


        /// <summary>
        /// Placement computed by InternalMove; it is only stored here and is not applied to the
        /// control's own layout.
        /// </summary>
        public Point Position { get; set; }
        /// <summary>
        /// Also read by TInplaceComboItem.MeasureOverride, which sizes each item's width from it.
        /// </summary>
        public Size Size { get; set; }

        private delegate bool KeyDown_ForwardMovement();
        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);
        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);
        private delegate bool KeyDown_Ctrl();

        protected override Size MeasureOverride(System.Windows.Size availableSize)
        {
            availableSize = base.MeasureOverride(availableSize);
            return availableSize;
        }

        /// <summary>
        /// After the base arrange, measures each item that is a Control (such as TInplaceComboItem)
        /// against the arranged bounds, so item sizes follow the combo's current size.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            arrangeBounds = base.ArrangeOverride(arrangeBounds);
            foreach (object item in Items)
            {

                if (item is Control)
                {
                    ((Control)item).Measure(arrangeBounds);
                }
            }
            return arrangeBounds;
        }

        /// <summary>
        /// Shared by Move and UpdateLoc. An open drop-down is closed first so it is not left
        /// hanging at the old spot. An empty rectangle hides the editor instead of moving it.
        /// Otherwise the rectangle is inflated by 1 through the helper, then widened by 8 when
        /// editable or 17 when not, and its height is raised to at least 22, so an inflated height
        /// of 20 becomes 22.
        /// </summary>
        private void InternalMove(Rect Loc, bool Redraw)
        {
            Rect newLoc = new Rect();
            if (this.IsDropDownOpen)
            {
                IsDropDownOpen = false;
            }

            if (Loc.IsEmpty)
            {
                Hide();
                return;
            }

            this.Invalidate();

            newLoc = Loc;
            AdditionalClasses.DrawingHelper.InflateRect(ref newLoc, 1, 1);
            if (IsEditable)
            {
                newLoc.Width += 8;
            }
            else
            {
                newLoc.Width += 17;
            }

            if (newLoc.Height < 22)
            {
                newLoc.Height = 22;
            }

            Position = newLoc.TopLeft;
            Size = newLoc.Size;

            if (Redraw)
            {
                this.Invalidate();
            }

            // Focus follows the grid: the editor takes focus only if the grid had it.
            if (Grid.IsFocused)
            {
                Focus();
            }
        }
        public void SetGrid(TPropSheet Value)
        {
            Grid = Value;
        }

        /// <summary>
        /// Marking the double click handled before the base call keeps the combo's own double-click
        /// handling from acting on it.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseDoubleClick(e);
        }
        /// <summary>
        /// The base handler is not called, so the ComboBox's own key handling does not run here.
        /// SendToParent passes the key to the grid and marks the event handled. Navigation, Enter,
        /// Escape, Tab without Alt, and Space with Shift or Ctrl are sent this way. Any key not
        /// sent, unless it arrived already handled, is still passed to the grid by ParentEvent
        /// without marking it, so the grid sees such a key once.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            KeyDown_SendToParent SendToParent = null;
            SendToParent = (ref KeyEventArgs eSendToParent) =>
            {
                Grid.CallKeyDown(eSendToParent);
                e.Handled = true;
            };
            KeyDown_ParentEvent ParentEvent = null;
            ParentEvent = (ref KeyEventArgs eParentEvent) =>
            {
                Grid.CallKeyDown(eParentEvent);
            };
            KeyDown_Ctrl Ctrl = () => Keyboard.Modifiers.HasFlag(ModifierKeys.Control);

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
                    // Arrows and paging keys go to the grid only without modifiers or with Shift;
                    // with Ctrl or Alt alone they fall through to ParentEvent at the end.
                    if (Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.Escape:
                    SendToParent(ref e);
                    break;
                case Key.Enter: //Return
                    if (Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.Tab:
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.Space:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.F2:
                    break;
                case Key.Pause:
                    break;
                case Key.Capital:
                    break;
                case Key.KanaMode:
                    break;
                case Key.JunjaMode:
                    break;
                case Key.FinalMode:
                    break;
                case Key.HanjaMode:
                    break;
                case Key.ImeConvert:
                    break;
                case Key.ImeNonConvert:
                    break;
                case Key.ImeAccept:
                    break;
                case Key.ImeModeChange:
                    break;
                default:
                    break;
            }

            if (!e.Handled)
            {
                ParentEvent(ref e);
            }
        }

        /// <summary>
        /// The base handler is not called, so typed text is not passed on to the ComboBox's own
        /// text handling.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0)
            {
            }
        }
        /// <summary>
        /// Only selections that add an item notify the grid; a change that only removes the
        /// selection does not call PostInput.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if ((e.AddedItems.Count > 0) && !PreventGridUpdate)
            {
                Grid.PostInput();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Grid.CallKeyUp(e);
        }





        /// <summary>
        /// Keeps SelectedItem in step with the current item of the bound items view.
        /// </summary>
        public TInplaceCombo()
        {
            this.IsSynchronizedWithCurrentItem = true;
        }
        /// <summary>
        /// Moves focus back to the grid first, but only if this editor has it and the grid is
        /// visible, so hiding the focused editor does not leave focus on a hidden control.
        /// </summary>
        public void Hide()
        {
            HwndSource temp = PresentationSource.FromVisual(this) as HwndSource;
            if (temp != null && (temp.Handle != (IntPtr)0xFFFF)
                && Grid.IsVisible && IsFocused)
            {
                Grid.Focus();
            }
            if (IsVisible)
            {
                Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Repaints by invalidating the whole grid's visual rather than the editor itself.
        /// </summary>
        public void Invalidate()
        {
            Rectangle garbage = new Rectangle();

            Grid.InvalidateVisual();
        }
        /// <summary>
        /// Moves the editor and invalidates the grid again afterwards.
        /// </summary>
        public void Move(Rect Loc)
        {
            InternalMove(Loc, true);
        }
        /// <summary>
        /// Same as Move but with no second invalidation.
        /// </summary>
        public void UpdateLoc(Rect Loc)
        {
            InternalMove(Loc, false);
        }

    }

    /// <summary>
    /// Fixed-height list entry that draws itself, either through the grid's cell-drawing callback
    /// or as plain text.
    /// </summary>
    public class TInplaceComboItem : Control
    {
        public Object Content { get; set; }
        public TInplaceComboItem()
        {
            Height = 16;
        }

        /// <summary>
        /// Height is always the item's own Height (16 by default). When the item has a parent, that
        /// parent is cast to TInplaceCombo, so any other parent type throws here; the width is the
        /// combo's stored width less 30, kept positive by Math.Abs, so 120 gives 90 and 20 gives
        /// 10.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size size = base.MeasureOverride(availableSize);
            size.Height = Height;
            if (Parent != null)
            {
                TInplaceCombo combo = (TInplaceCombo)Parent;
                size.Width = Math.Abs(combo.Size.Width - 30);
            }
            return size;
        }

        protected override Size ArrangeOverride(Size availableSize)
        {
            return availableSize;
        }
        /// <summary>
        /// Draws nothing unless the parent is a TInplaceCombo.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            TInplaceCombo combo = Parent as TInplaceCombo;
            if (combo != null)
            {
                RectangleGeometry cRect = new RectangleGeometry(new Rect(RenderSize));
                var drawState = new AdditionalClasses.SetOf<AdditionalClasses.TOwnerDrawState>();
                // Passes the item's list position to the callback so the grid can tell which
                // choice is being drawn.
                int Index = combo.Items.IndexOf(this);
                if (this == combo.SelectedItem)
                {
                    drawState.Include(AdditionalClasses.TOwnerDrawState.odSelected);
                }
                // A grid-supplied FOnDrawCell takes over all drawing, given the editor's current
                // cell (inpCol, inpRow), the item index, the item rectangle and whether it is
                // selected.
                if (combo.Grid.FOnDrawCell != null)
                {
                    combo.Grid.FOnDrawCell(drawingContext, combo.Grid.inpCol, combo.Grid.inpRow, Index, cRect, drawState);
                }
                else
                {

                    drawingContext.DrawGeometry(Background, null, cRect);
                    // Default drawing fills the background and writes Content as text,
                    // left-aligned and vertically centred with a 2-unit left offset.
                    if (Index < combo.Items.Count)
                    {
                        FormattedText desc = new FormattedText(Content.ToString(), System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                            FontSize, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                        Point pos = AdditionalClasses.DrawingHelper.CalculateTextAlign(new Point(2, 0), cRect.Rect, AdditionalClasses.TextAlign.fLeft | AdditionalClasses.TextAlign.fVerticalCenter, desc);
                        AdditionalClasses.DrawingHelper.TextOut(cRect, drawingContext, this.Background, desc, pos);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Text in-place editor for grid cells; bOverride and calcedVal drive the colouring that shows
    /// whether the text still equals a calculated value.
    /// </summary>
    public class TInplaceEditD : TextBox
    {
        internal TPropSheet Grid;
        /// <summary>
        /// When true and calcedVal is not empty, key and text events recolour the text: FCalcedCol
        /// when Text equals calcedVal, FOveriddenCol otherwise.
        /// </summary>
        public bool bOverride;
        public Point Position { get; set; }
        public Size Size { get; set; }
        public string calcedVal = string.Empty;

        private delegate bool KeyDown_ForwardMovement();
        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);
        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);
        private delegate bool KeyDown_Ctrl();
        private delegate TSelection KeyDown_Selection();
        private delegate bool KeyDown_RightSide();
        private delegate bool KeyDown_LeftSide();


        /// <summary>
        /// Unlike the combo version, keeps the rectangle unchanged, with no inflation, width
        /// padding or minimum height.
        /// </summary>
        private void InternalMove(Rect Loc, bool Redraw)
        {
            if (Loc.IsEmpty)
            {
                Hide();
                return;
            }

            this.Invalidate();

            Position = Loc.TopLeft;
            Size = Loc.Size;

            if (Redraw)
            {
                this.Invalidate();
            }

            if (Grid.IsFocused)
            {
                Focus();
            }

        }

        public void SetGrid(TPropSheet Value)
        {
            Grid = Value;
        }
        /// <summary>
        /// Sets alignment and Enter behaviour from the current input row's type: long strings and
        /// memos are left-aligned, only memos accept Return, and every other type is right-aligned.
        /// A null row info leaves the settings as they are.
        /// </summary>
        public void Recreate()
        {
            if (Grid.mRowInfos[Grid.inpRow] == null)
            {
                return;
            }
            switch (Grid.mRowInfos[Grid.inpRow].RowType)
            {
                case eRowType.riLongString:
                    TextAlignment = System.Windows.TextAlignment.Left;
                    AcceptsReturn = false;
                    break;
                case eRowType.riMemo:
                    TextAlignment = System.Windows.TextAlignment.Left;
                    AcceptsReturn = true;
                    break;
                default:
                    TextAlignment = System.Windows.TextAlignment.Right;
                    AcceptsReturn = false;
                    break;
            }
        }

        protected bool EditCanModify()
        {
            return true;
        }

        /// <summary>
        /// The base handler is not called. Keys the editor can use itself stay local: arrows move
        /// inside the text unless the caret sits at an edge, and Up and Down stay local in a memo.
        /// The rest go to the grid through SendToParent, which marks the event handled. Any key not
        /// handled that way reaches the grid through ParentEvent, and then the override colour is
        /// refreshed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            int pos = 0;
            string temp = string.Empty;
            KeyDown_SendToParent SendToParent = null;
            SendToParent = (ref KeyEventArgs eSendToParent) =>
            {
                Grid.CallKeyDown(eSendToParent);
                e.Handled = true;
            };
            KeyDown_ParentEvent ParentEvent = null;
            ParentEvent = (ref KeyEventArgs eParentEvent) =>
            {
                Grid.CallKeyDown(eParentEvent);
            };
            KeyDown_Ctrl Ctrl = () => Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            KeyDown_Selection Selection = null;
            // The current selection as start and end offsets into Text.
            Selection = () => new TSelection { StartPos = SelectionStart, EndPos = SelectionStart + SelectionLength };
            KeyDown_RightSide RightSide = () =>
            {
                TSelection selection = Selection();
                // True only with no selection and the caret after the last character, for example
                // caret 3 in "abc".
                return (selection.EndPos == selection.StartPos) && (selection.EndPos == Text.Length);
            };
            KeyDown_LeftSide LeftSide = () =>
            {
                TSelection selection = Selection();
                // True only with no selection and the caret before the first character.
                return (selection.StartPos == 0) && (selection.EndPos == 0);
            };
            switch (e.Key)
            {
                case Key.Escape:
                case Key.PageUp:
                case Key.PageDown:
                    SendToParent(ref e);
                    break;
                case Key.Enter: //Return
                    // A memo (left-aligned and accepting Return) inserts a line break at the caret
                    // instead of passing Enter on: "ab" with the caret at 1 becomes "a\r\nb" with
                    // the caret at 3. The return skips both the grid call and the recolouring.
                    if (AcceptsReturn && (TextAlignment == System.Windows.TextAlignment.Left))
                    {
                        temp = Text;
                        pos = SelectionStart;
                        temp = temp.Insert((SelectionStart + 1) - 1, "\r\n");
                        Text = temp;
                        SelectionStart = pos + 2;
                        return;
                    }
                    else
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        {
                            SendToParent(ref e);
                        }
                    }
                    break;
                case Key.Up:
                case Key.Down:
                    // Left-aligned multi-line text keeps Up and Down for moving between lines; any
                    // other editor passes them to the grid.
                    if (!(AcceptsReturn && TextAlignment == System.Windows.TextAlignment.Left))
                    {
                        SendToParent(ref e);
                    }
                    break;
                // Plain Insert goes to the grid. Shift+Insert is kept here but marked handled when
                // the grid forbids changes, so the paste does not reach the text.
                case Key.Insert:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        SendToParent(ref e);
                    }
                    else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        if (!Grid.CanEditModify())
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                case Key.Left:
                    // Left goes to the grid with Shift or Ctrl, or when the caret is already at
                    // the start; otherwise it moves the caret within the text.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Ctrl() || LeftSide())
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.Right:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Ctrl() || RightSide())
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.Home:
                    if (Ctrl() || LeftSide())
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.End:
                    if (Ctrl() || RightSide())
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.F2:
                    ParentEvent(ref e);
                    if (e.Key == Key.F2)
                    {
                        Deselect();
                        return;
                    }
                    break;
                // F12 restores the cell's non-overridden value through the grid, then sends the
                // grid a Tab built from the same keyboard device and timestamp. The handled Tab
                // event replaces e, so ParentEvent is skipped below.
                case Key.F12:
                    Grid.RevertOverride(Grid.inpCol, Grid.inpRow);
                    KeyEventArgs eSendToParent = new KeyEventArgs(e.KeyboardDevice, e.InputSource, (int)e.Timestamp, Key.Tab);
                    SendToParent(ref eSendToParent);
                    eSendToParent.Handled = true;
                    e = eSendToParent;
                    break;
                case Key.Tab:
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                    {
                        SendToParent(ref e);
                    }
                    break;
                case Key.Space:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        SendToParent(ref e);
                    }
                    break;
            }

            if (!e.Handled)
            {
                ParentEvent(ref e);
            }

            if (bOverride == true && calcedVal != string.Empty)
            {
                if (Text == calcedVal)
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                else
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
            }
        }

        /// <summary>
        /// The grid sees the text first through CallTextInput. Characters from 0x20 to 0xFF that
        /// the grid will not accept are blocked with a beep. Tab, line feed and Escape are always
        /// swallowed. Backspace and characters from 32 to 255 are blocked when the grid forbids
        /// changes. Only unblocked input reaches the TextBox, and the override colour is refreshed
        /// afterwards.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            TSelection saveSel = default(TSelection);
            this.Grid.CallTextInput(e);
            if (e.Text.Length > 0)
            {
                if (new AdditionalClasses.Range<char>((char)0x20, (char)0xFF).Contains(e.Text[0]))
                {
                    if (!Grid.CanEditAcceptKey(e.Text[0]))
                    {
                        e.Handled = true;
                        System.Media.SystemSounds.Beep.Play();
                    }
                }
                switch (e.Text[0])
                {
                    case '\t':
                        e.Handled = true;
                        break;
                    case '\n':
                        e.Handled = true;
                        break;
                    case (char)13:
                        if (saveSel.StartPos == 0 && saveSel.EndPos == Text.Length)
                        {
                            Deselect();
                        }
                        else
                        {
                            SelectAll();
                        }
                        e.Handled = true;
                        break;
                    case (char)8:
                        if (!Grid.CanEditModify())
                        {
                            e.Handled = true;
                        }
                        break;
                    case (char)27:
                        e.Handled = true;
                        break;
                    default:
                        if ((e.Text[0] >= ((char)32)) && (e.Text[0] <= ((char)255)))
                        {
                            if (!Grid.CanEditModify())
                            {
                                e.Handled = true;
                            }
                        }
                        break;
                }
            }
            if (!e.Handled)
            {
                base.OnTextInput(e);
            }
            if (bOverride == true && calcedVal != string.Empty)
            {
                if (Text == calcedVal)
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                else
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
            }

        }

        /// <summary>
        /// Passes the key release to the grid, then refreshes the override colour as the other
        /// input handlers do.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            Grid.CallKeyUp(e);
            if (bOverride == true && calcedVal != string.Empty)
            {
                if (Text == calcedVal)
                    Foreground = new SolidColorBrush(Grid.FCalcedCol);
                else
                    Foreground = new SolidColorBrush(Grid.FOveriddenCol);
            }
        }

        public TInplaceEditD()
        {

        }
        public void Deselect()
        {
        }
        /// <summary>
        /// Returns focus to the grid, but only when the editor was visible.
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
            Rectangle garbage = new Rectangle();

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
    }

    /// <summary>
    /// Holds the static bInPost flag, which is shared by every user of this type.
    /// </summary>
    public class SynPropUnitUnit
    {
        public static bool bInPost { get; set; }

        public SynPropUnitUnit()
        {
        }
    }
}
