/*
 * Provides an in-place text editor for grid cells and two grid layers built on TCustomGrid2.
 * TInplaceEdit2 is a TextBox bound to its grid through SetGrid; it forwards navigation keys, text
 * input, key-up and double-click to the grid and asks the grid whether the cell may change or
 * accept a character. TDrawGrid2 routes the grid's overridable hooks (cell drawing, edit mask and
 * text, cell selection, row and column moves, top-left change) to optional delegate properties.
 * TStringGrid2 keeps cell strings and objects in sparse lists indexed by row and then column.
 * TStringGridStrings2 exposes one row or one column of that store as a TStrings, chosen by the
 * sign of its index.
 */
using AdditionalClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using static SynDelphiCustomGridUnit.TStringGridStrings2;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro;
using SynchroStudio.Presentation.PresentationUtilities;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

namespace SynDelphiCustomGridUnit
{
    /// <summary>
    /// Almost every member reads Grid, so SetGrid must be called before the editor is shown or
    /// receives input.
    /// </summary>
    public class TInplaceEdit2 : TextBox
    {

        /// <summary>
        /// Holds the grid passed to SetGrid and is read through the Grid property; it stays null
        /// until SetGrid runs.
        /// </summary>
        internal TCustomGrid2 FGrid;
        internal int FClickTime;
        internal string EditMask;

        /// <summary>
        /// An empty rectangle means the editor should not be shown, so it hands focus back to the
        /// grid instead of moving. Move passes Redraw true and UpdateLoc passes false. Focus is
        /// taken back only when the grid itself has focus, so a move never steals focus from
        /// another control.
        /// </summary>
        private void InternalMove(Rect Loc, bool Redraw)
        {
            if (Loc.IsEmpty)
            {
                Hide();
                return;
            }
            BoundsChanged();
            if (Redraw)
                Invalidate();


            if (Grid.IsFocused)
                Focus();
        }

        public void SetGrid(TCustomGrid2 Value)
        {
            FGrid = Value;
        }

        /// <summary>
        /// The base handler is not called, so a double-click in the editor goes only to the grid's
        /// double-click handling.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            Grid.CallDoubleClick(e);
        }

        void WMPaste<T>(ref T Message)
        {
            EditCanModify();
        }

        void WMCut<T>(ref T Message)
        {
            EditCanModify();
        }

        void WMClear<T>(ref T Message)
        {
            EditCanModify();
        }

        /// <summary>
        /// Returns the grid's answer on whether the current cell's text may be changed; the key
        /// handlers below use the same check to block editing keys.
        /// </summary>
        protected bool EditCanModify()
        {
            return Grid.CanEditModify();
        }

        private delegate void KeyDown_SendToParent(ref KeyEventArgs e);

        private delegate bool KeyDown_ForwardMovement();

        private delegate void KeyDown_ParentEvent(ref KeyEventArgs e);

        private delegate bool KeyDown_Ctrl();

        private delegate TSelection KeyDown_Selection();

        private delegate bool KeyDown_RightSide();

        private delegate bool KeyDown_LeftSide();

        /// <summary>
        /// Decides for each key whether the grid or the TextBox handles it. Escape, PageUp,
        /// PageDown, Up and Down always go to the grid and are marked handled, so the caret never
        /// moves for them. Left and Home, or Right and End, go to the grid only when the editor is
        /// always shown and either Ctrl is held or the caret is already at that edge of the text.
        /// In every other case they stay with the TextBox and move the caret within the text.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Marks the outer event handled after forwarding, which makes the shared tail below
            // skip both ParentEvent and the base TextBox handler, so the grid does not get the key
            // a second time.
            void SendToParent(ref KeyEventArgs eSendToParent)
            {
                Grid.CallKeyDown(eSendToParent);
                e.Handled = true;
            }

            /*This determines if we are dealing with arrow key movement or editing within the text box*/
            bool ForwardMovement()
            {
                return Grid.Options.Contains(TGridOption.goAlwaysShowEditor);
            }

            // Forwards without setting Handled, so the TextBox still processes the key afterwards.
            void ParentEvent(ref KeyEventArgs eParentEvent)
            {
                Grid.CallKeyDown(eParentEvent);
            }

            bool Ctrl()
            {
                return Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            }

            TSelection Selection() => default;

            // True when the selection ends at the end of the text and is either empty or starts at
            // 0. With Text "abc", a caret at 3 (start 3, end 3) or a full selection (start 0, end
            // 3) qualifies; a caret at 2 does not.
            bool RightSide()
            {
                var r = Selection();
                return ((r.StartPos == 0 || r.EndPos == r.StartPos) && r.EndPos == Text.Length);
            }

            // True for a caret at 0 or for a selection covering the whole text. Because a full
            // selection passes both tests, an arrow key in either direction leaves the cell when
            // all text is highlighted.
            bool LeftSide()
            {
                var r = Selection();
                return (r.StartPos == 0 && (r.EndPos == 0 || r.EndPos == Text.Length));
            }

            switch (e.Key)
            {
                case var @case when @case == Key.Escape || @case == Key.PageUp || @case == Key.PageDown || @case == Key.Up || @case == Key.Down:
                    {
                        SendToParent(ref e);
                        break;
                    }

                // Insert with no modifier goes to the grid. Shift+Insert is the paste shortcut, so
                // it is swallowed when the grid refuses modification.
                case Key.Insert:
                    {
                        if (Keyboard.Modifiers == 0)
                        {
                            SendToParent(ref e);
                        }
                        else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                        {
                            if (!Grid.CanEditModify())
                                e.Handled = true;
                        }

                        break;
                    }

                case Key.Left:
                    {
                        if (ForwardMovement())
                        {
                            if (Ctrl() || LeftSide())
                            {
                                SendToParent(ref e);
                            }
                        }

                        break;
                    }

                case Key.Right:
                    {
                        if (ForwardMovement())
                        {
                            if (Ctrl() || RightSide())
                            {
                                SendToParent(ref e);
                            }
                        }

                        break;
                    }

                case Key.Home:
                    {
                        if (ForwardMovement())
                        {
                            if (Ctrl() || LeftSide())
                            {
                                SendToParent(ref e);
                            }
                        }

                        break;
                    }

                case Key.End:
                    {
                        if (ForwardMovement())
                        {
                            if (Ctrl() || RightSide())
                            {
                                SendToParent(ref e);
                            }
                        }

                        break;
                    }

                // The grid sees F2 first. When this branch returns, both the Delete check and the
                // base TextBox handler are skipped for F2.
                case Key.F2:
                    {
                        ParentEvent(ref e);

                        if (e.Key == Key.F2) // if F2 is ignored by subclasses
                        {
                            Deselect();
                            return;
                        }

                        break;
                    }
                // Tab moves between cells through the grid. Alt+Tab is left unhandled so the
                // combination is not taken by the grid.
                case Key.Tab:
                    {
                        if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                        {
                            SendToParent(ref e);
                        }

                        break;
                    }

                // These keys get no special routing and fall through to the shared tail below,
                // like any unlisted key.
                case Key.ImeConvert:
                case Key.ImeNonConvert:
                case Key.ImeAccept:
                case Key.ImeModeChange:
                case Key.Space:
                case Key.Select:
                case Key.Print:
                case Key.Execute:
                case Key.Snapshot:
                    {
                        break;
                    }
            }

            // handle grid likewise
            if (e.Key == Key.Delete)
            {
                if (!Grid.CanEditModify())
                    e.Handled = true;
            }

            // Any key not yet handled reaches the grid once through ParentEvent and then the
            // TextBox. A Left press with the editor not always shown, for example, notifies the
            // grid and still moves the caret.
            if (!e.Handled)
            {
                ParentEvent(ref e);

                // send to inherited handler
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// The grid sees every text input first. Setting Handled during this preview event keeps
        /// the TextBox from inserting the text. Characters from space to 'ÿ' (0x20 to 0xFF) are
        /// refused with a beep when the grid rejects that key. Tab and Escape are always swallowed.
        /// Enter is swallowed and switches between deselected and whole-text selection. Backspace
        /// and printable characters are blocked when the grid disallows modification.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            TSelection Selection = default;
            Grid.CallTextInput(e);
            if (e.Text.Length > 0)
            {
                // extended char handling
                if (new Range<char>(' ', 'ÿ').Contains(e.Text[0]))
                {
                    // Only this rejection beeps. A character that passes here can still be blocked
                    // silently by the default branch when the cell cannot be modified.
                    if (!Grid.CanEditAcceptKey(e.Text[0]))
                    {
                        e.Handled = true;
                        SystemSounds.Beep.Play();
                    }
                }

                switch (e.Text[0])
                {
                    case var @case when @case == '\t' || @case == '\x1B': // tab or escape
                        {
                            e.Handled = true;
                            break;
                        }

                    case '\r': // carriage return
                        {
                            if (Selection.StartPos == 0 & Selection.EndPos == Text.Length)
                            {
                                Deselect();
                            }
                            else
                            {
                                SelectAll(); // change mode to highlight all text in grid cell
                            }

                            e.Handled = true;
                            break;
                        }

                    case '\x08': // backspace
                        {
                            // dead keys issue...
                            if (!Grid.CanEditModify())
                            {
                                e.Handled = true;
                            }

                            break;
                        }

                    default:
                        {
                            if (e.Text[0] >= ' ' & e.Text[0] <= 'ÿ') // ASCII, chars can be entered and will appear in the text field
                            {
                                if (!Grid.CanEditModify())
                                {
                                    e.Handled = true;
                                }
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Key-up goes only to the grid; the base TextBox handler is not called.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {

            Grid.CallKeyUp(e);
        }

        protected virtual void BoundsChanged()
        {
            var r = new Rect(2, 2, this.Width - 2, this.Height);
        }

        /// <summary>
        /// Loads the editor from the grid's current Col and Row. The text is cleared first, then
        /// the mask is fetched, then the new text, then the length limit.
        /// </summary>
        public virtual void UpdateContents()
        {
            Text = string.Empty;
            EditMask = Grid.GetEditMask(Grid.Col, Grid.Row);
            Text = Grid.GetEditText(Grid.Col, Grid.Row);
            MaxLength = Grid.GetEditLimit();
        }

        /// <summary>
        /// Read-only access to FGrid, so it is null until SetGrid has run.
        /// </summary>
        protected TCustomGrid2 Grid => FGrid;

        public TInplaceEdit2()
        {

        }

        public void Deselect()
        {
        }

        /// <summary>
        /// Only returns focus to the grid, and only when the grid is visible and the editor holds
        /// focus. It does not change the editor's own Visibility.
        /// </summary>
        public void Hide()
        {
            if (Grid.IsVisible && this.IsFocused)
            {
                Grid.Focus();
            }
        }

        public virtual void Invalidate()
        {
            InvalidateVisual();
        }

        public void Move(Rect Loc)
        {
            InternalMove(Loc, true);
        }

        /// <summary>
        /// Compares the given rectangle with the editor's offset from its visual parent and its
        /// rendered size. An editor that has not been laid out yet has zero actual size.
        /// </summary>
        public bool PosEqual(Rect Rect) => Rect == new Rect(VisualTreeHelper.GetOffset(this).X, VisualTreeHelper.GetOffset(this).Y, this.ActualWidth, this.ActualHeight);


        /// <summary>
        /// Declared with the same name as UIElement.Focus, which it hides. It focuses only when the
        /// window returned by GetParentForm is visible.
        /// </summary>
        public virtual void Focus()
        {
            if (this.GetParentForm().IsVisible)
                base.Focus();
        }

        public void UpdateLoc(Rect Loc)
        {
            InternalMove(Loc, false);
        }

        /// <summary>
        /// Reports whether the containing window is visible, not whether the editor itself is
        /// shown.
        /// </summary>
        public bool Visible() => this.GetParentForm().IsVisible;
    }

    /// <summary>
    /// Each overridden grid hook calls the matching delegate when one is assigned; otherwise it
    /// falls back to a default: nothing drawn, an empty mask or text, and selection allowed.
    /// </summary>
    public class TDrawGrid2 : TCustomGrid2
    {

        /// <summary>
        /// These fields back the typed event properties below. Subclasses such as TStringGrid2 read
        /// them directly.
        /// </summary>
        internal TMovedEvent FOnColumnMoved;
        internal TDrawCellEvent FOnDrawCell;
        internal TGetEditEvent FOnGetEditMask;
        internal TGetEditEvent FOnGetEditText;
        internal TMovedEvent FOnRowMoved;
        internal TSelectCellEvent FOnSelectCell;
        internal TSetEditEvent FOnSetEditText;
        internal TNotifyEvent FOnTopLeftChanged;

        protected override void ColumnMoved(int FromIndex, int ToIndex)
        {
            if (FOnColumnMoved != null)
                FOnColumnMoved(this, FromIndex, ToIndex);
        }

        /// <summary>
        /// Only the OnDrawCell delegate paints here. It receives the drawing context but not
        /// foregroundBrush, and nothing is drawn when the delegate is unassigned.
        /// </summary>
        protected override void DrawCell(int ACol, int ARow, RectangleGeometry ARect, SetOf<TGridDrawStateEnum> AState, DrawingContext drawingContext, Brush foregroundBrush)
        {
            if (FOnDrawCell != null)
            {
                FOnDrawCell(this, ACol, ARow, ARect, AState,drawingContext);
            }
        }

        /// <summary>
        /// Starts from an empty string that the handler can replace through its ref parameter, so
        /// an unassigned handler yields no mask.
        /// </summary>
        public override string GetEditMask(int ACol, int ARow)
        {
            string result = string.Empty;
            {
                result = string.Empty;
                if (FOnGetEditMask != null)
                {
                    FOnGetEditMask(this, ACol, ARow, ref result);
                }
            }
            return result;
        }

        public override string GetEditText(int ACol, int ARow)
        {
            string result = string.Empty;
            {
                result = string.Empty;
                if (FOnGetEditText != null)
                {
                    FOnGetEditText(this, ACol, ARow, ref result);
                }
            }
            return result;
        }

        protected override void RowMoved(int FromIndex, int ToIndex)
        {
            if (FOnRowMoved != null)
                FOnRowMoved(this, FromIndex, ToIndex);
        }

        /// <summary>
        /// Selection is allowed by default. An OnSelectCell handler can veto it by setting the ref
        /// result to false.
        /// </summary>
        protected override bool SelectCell(int ACol, int ARow)
        {
            bool result = false;
            {
                result = true;
                if (FOnSelectCell != null)
                {
                    FOnSelectCell(this, ACol, ARow, ref result);
                }
            }
            return result;
        }

        protected override void SetEditText(int ACol, int ARow, string Value)
        {
            if (FOnSetEditText != null)
            {
                FOnSetEditText(this, ACol, ARow, Value);
            }
        }

        /// <summary>
        /// The base grid update runs before subscribers are notified, so a handler sees the new
        /// top-left state.
        /// </summary>
        protected override void TopLeftChanged(TGridDrawInfo DrawInfo)
        {
            base.TopLeftChanged(DrawInfo);
            if (FOnTopLeftChanged != null)                FOnTopLeftChanged(this);
        }

        public Rect CellRect(int ACol, int ARow)
        {
            return base.CellRect(ACol, ARow);
        }

        /// <summary>
        /// Converts a point into grid coordinates through MouseCoord; X of the result is the column
        /// and Y is the row.
        /// </summary>
        public void MouseToCell(int X, int Y, ref int ACol, ref int ARow)
        {
            TGridCoord Coord = default;
            Coord = MouseCoord(X, Y);
            ACol = Coord.X;
            ARow = Coord.Y;
        }
        /// <summary>
        /// These object-typed properties are plain auto-properties with no behavior attached in
        /// this class.
        /// </summary>
        public object Canvas { get; set; }
        public object Align { get; set; }
        public object BorderStyle { get; set; }
        public object DragCursor { get; set; }
        public object DragMode { get; set; }
        public object Enabled { get; set; }
        public object Font { get; set; }
        public object ParentCtl3D { get; set; }
        public object ParentFont { get; set; }
        public object ParentShowHint { get; set; }
        public object PopupMenu { get; set; }
        public object ScrollBars { get; set; }
        public object ShowHint { get; set; }
        public object TabOrder { get; set; }
        public object Visible { get; set; }
        public object OnClick { get; set; }
        public TMovedEvent OnColumnMoved
        {
            get
            {
                return FOnColumnMoved;
            }

            set
            {
                FOnColumnMoved = value;
            }
        }

        public object OnDblClick { get; set; }
        public object OnDragDrop { get; set; }
        public TDrawCellEvent OnDrawCell
        {
            get
            {
                return FOnDrawCell;
            }

            set
            {
                FOnDrawCell = value;
            }
        }

        public object OnEndDrag { get; set; }
        public object OnEnter { get; set; }
        public object OnExit { get; set; }
        public TGetEditEvent OnGetEditMask
        {
            get
            {
                return FOnGetEditMask;
            }

            set
            {
                FOnGetEditMask = value;
            }
        }

        public TGetEditEvent OnGetEditText
        {
            get
            {
                return FOnGetEditText;
            }

            set
            {
                FOnGetEditText = value;
            }
        }

        public TMovedEvent OnRowMoved
        {
            get
            {
                return FOnRowMoved;
            }

            set
            {
                FOnRowMoved = value;
            }
        }

        public TSelectCellEvent OnSelectCell
        {
            get
            {
                return FOnSelectCell;
            }

            set
            {
                FOnSelectCell = value;
            }
        }

        public TSetEditEvent OnSetEditText
        {
            get
            {
                return FOnSetEditText;
            }

            set
            {
                FOnSetEditText = value;
            }
        }

        public object OnStartDrag { get; set; }
        public TNotifyEvent OnTopLeftChanged
        {
            get
            {
                return FOnTopLeftChanged;
            }

            set
            {
                FOnTopLeftChanged = value;
            }
        }


        public TDrawGrid2()
        {

        }
    }

    /// <summary>
    /// Stores text per cell. FData maps a row index to a TStringSparseList indexed by column, and
    /// rows never written to have no list. FRows and FCols cache TStringGridStrings2 views created
    /// on demand.
    /// </summary>
    public class TStringGrid2 : TDrawGrid2
    {

        internal TSparseList FData;
        internal TSparseList FRows;
        internal TSparseList FCols;
        /// <summary>
        /// FUpdating defers repaints while a batch of changes is in progress, and FNeedsUpdating
        /// remembers that one was skipped. FEditUpdate is a nesting counter that stays above zero
        /// while SetEditText writes the editor's text back.
        /// </summary>
        internal bool FUpdating;
        internal bool FNeedsUpdating;
        internal int FEditUpdate;

        private void DisableEditUpdate()
        {

            FEditUpdate = FEditUpdate + 1;
        }

        private void EnableEditUpdate()
        {

            FEditUpdate = FEditUpdate - 1;
        }

        /// <summary>
        /// Picks the sparse-list quantum from the grid size. Column views use the large quantum
        /// above 512 columns; row views and cell data use it above 255 rows. With 300 rows and 10
        /// columns, FCols is small while FRows and FData are large. The constructor calls this, so
        /// the counts at construction decide.
        /// </summary>
        private void Initialize()
        {
            TSPAQuantum Quantum = TSPAQuantum.SPASmall;
            if (FCols == null)
            {
                if (this.ColCount > 512)
                {
                    Quantum = TSPAQuantum.SPALarge;
                }
                else
                {
                    Quantum = TSPAQuantum.SPASmall;
                }

                FCols = new TSparseList(Quantum);
            }

            if (this.RowCount > 255)
            {
                Quantum = TSPAQuantum.SPALarge;
            }
            else
            {
                Quantum = TSPAQuantum.SPASmall;
            }

            if (FRows == null)
            {
                FRows = new TSparseList(Quantum);
            }

            if (FData == null)
            {
                FData = new TSparseList(Quantum);
            }
        }

        /// <summary>
        /// Repaints just the changed cell, or only flags it while an update batch is open. The
        /// editor is refreshed when the changed cell is the current one, except during SetEditText,
        /// where the editor is itself the source of the value.
        /// </summary>
        private void Update(int ACol, int ARow)
        {
            if (!FUpdating)
            {
                this.InvalidateCell(ACol, ARow);
            }
            else
                FNeedsUpdating = true;

            if (ACol == this.Col && ARow == this.Row && FEditUpdate == 0)
                InvalidateEditor();
        }

        /// <summary>
        /// Closing a batch repaints the whole grid once, and only if some change was deferred while
        /// it was open.
        /// </summary>
        public void SetUpdateState(bool Updating)
        {
            FUpdating = Updating;

            if (!Updating && FNeedsUpdating)
            {
                this.InvalidateGrid();
                FNeedsUpdating = false;
            }
        }

        /// <summary>
        /// Rows never written to have no list, so their cells read as empty strings.
        /// </summary>
        private string GetCells(int ACol, int ARow)
        {
            string result = string.Empty;
            TStringSparseList ARowStr = default;
            ARowStr = (TStringSparseList)FData[ARow];
            if (ARowStr == null)
                result = string.Empty;
            else
                result = ARowStr[ACol];

            return result;
        }

        private TStrings GetCols(int Index)
        {
            TStrings result = default;
            result = new TStrings();
            result = EnsureColRow(Index, true);

            return result;
        }

        /// <summary>
        /// A missing row yields null. Otherwise it returns the Value part of the key/value pair
        /// stored for the column.
        /// </summary>
        private object GetObjects(int ACol, int ARow)
        {
            object result = new object();
            TStringSparseList ARowStr = default;

            ARowStr = (TStringSparseList)FData[ARow];
            if (ARowStr == null)
                result = null;
            else
                result = ARowStr.Objects[ACol].Value;
            return result;
        }

        private TStrings GetRows(int Index)
        {
            TStrings result = default;
            result = new TStrings();
            result = EnsureColRow(Index, false);
            return result;
        }

        /// <summary>
        /// Creates the row's list when needed and stores the string. It then makes sure the row and
        /// column views exist, and finally repaints or defers through Update.
        /// </summary>
        private void SetCells(int ACol, int ARow, string Value)
        {
            ((TStrings)EnsureDataRow(ARow))[ACol] = Value;
            EnsureColRow(ACol, true);
            EnsureColRow(ARow, false);
            Update(ACol, ARow);
        }

        private void SetCols(int Index, TStrings Value)
        {
            EnsureColRow(Index, true).Assign(Value);
        }

        /// <summary>
        /// Keeps the Key already stored at that position and replaces only the Value with the new
        /// object.
        /// </summary>
        private void SetObjects(int ACol, int ARow, System.Object Value)
        {
            ((TStrings)EnsureDataRow(ARow)).Objects[ACol] = new KeyValuePair<int, object>(((TStrings)EnsureDataRow(ARow)).Objects[ACol].Key, Value);
            EnsureColRow(ACol, true);
            EnsureColRow(ARow, false);
            Update(ACol, ARow);
        }

        private void SetRows(int Index, TStrings Value)
        {
            EnsureColRow(Index, false).Assign(Value);
        }

        /// <summary>
        /// Returns the cached view for a row or column, creating and caching it on first use. Its
        /// tag encodes the direction so that 0 is never used: column Index becomes -Index-1 and row
        /// Index becomes Index+1. Column 0 gives -1, column 3 gives -4, and row 0 gives 1.
        /// TStringGridStrings2.CalcXY reverses this.
        /// </summary>
        private TStringGridStrings2 EnsureColRow(int Index, bool IsCol)
        {
            TStringGridStrings2 result = default;
            int Tag = 0;
            TSparseList AParent = default;
            if (IsCol)
            {
                AParent = FCols;
            }
            else
            {
                AParent = FRows;
            }

            result = (TStringGridStrings2)AParent[Index];
            if (result == null)
            {

                if (IsCol)
                {
                    Tag = -Index - 1;
                }
                else
                {
                    Tag = Index + 1;
                }
                result = new TStringGridStrings2(this, Tag);
                AParent[Index] = result;
            }
            return result;
        }

        /// <summary>
        /// A data row spans the columns, so its quantum follows ColCount at the moment the row is
        /// first created; an existing row keeps the quantum it was created with.
        /// </summary>
        private object EnsureDataRow(int ARow)
        {
            object result = (TStringSparseList)FData[ARow];

            if (result == null)
            {
                TSPAQuantum Quantum;
                if (this.ColCount > 512)
                    Quantum = TSPAQuantum.SPALarge;
                else
                    Quantum = TSPAQuantum.SPASmall;

                result = new TStringSparseList(Quantum);
                FData[ARow] = result;
            }

            return result;
        }



        #region PUBLIC / PRIVATE

        private delegate int ColumnMoved_MoveColData(int Index, TStringSparseList ARow);

        private delegate int Destroy_FreeItem(int TheIndex, object TheItem);

        /// <summary>
        /// Moves the column entry inside every row that has data, for rows 0 to RowCount-1. It then
        /// repaints and calls the base class, which raises OnColumnMoved once the data is already
        /// in place.
        /// </summary>
        protected override void ColumnMoved(int FromIndex, int ToIndex)
        {
            int MoveColData(int Index, TStringSparseList ARow)
            {
                ARow.List.Move(FromIndex, ToIndex);
                return 0;
            }
            for (int I = 0; I < this.RowCount; I++)
            {
                TStringSparseList ARowStr = (TStringSparseList)FData[I];
                if (ARowStr != null)
                    MoveColData(I, ARowStr);
            }
            this.InvalidateVisual();
            base.ColumnMoved(FromIndex, ToIndex);
        }
        private delegate void DrawCell_DrawCellText(int DrawCellText_ACol, int DrawCellText_ARow, RectangleGeometry DrawCellText_ARect, SetOf<TGridDrawStateEnum> DrawCellText_AState);

        /// <summary>
        /// With DefaultDrawing on, the cell string is drawn 2 pixels in from the cell's top-left
        /// corner. The base call then runs the OnDrawCell handler, so custom drawing lands on top
        /// of the default text.
        /// </summary>
        protected override void DrawCell(int ACol, int ARow, RectangleGeometry ARect, SetOf<TGridDrawStateEnum> AState, DrawingContext drawingContext, Brush foregroundBrush)
        {
            DrawCell_DrawCellText DrawCellText = null;
            DrawCellText = (DrawCellText_ACol, DrawCellText_ARow, DrawCellText_ARect, DrawCellText_AState) =>
            {
                string TextToDraw = string.Empty;
                var txt = new FormattedText(this.Cells[DrawCellText_ACol, DrawCellText_ARow].ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, foregroundBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                DrawingHelper.TextOut(DrawCellText_ARect, drawingContext, Brushes.Transparent, txt, new Point(DrawCellText_ARect.Rect.X + 2, DrawCellText_ARect.Rect.Y + 2));
            };
            if (DefaultDrawing)
            {
                DrawCellText(ACol, ARow, ARect, AState);
            }

            base.DrawCell(ACol, ARow, ARect, AState, drawingContext, foregroundBrush);
        }

        /// <summary>
        /// Starts from the stored cell string; an OnGetEditText handler may replace it through the
        /// ref parameter.
        /// </summary>
        public override string GetEditText(int ACol, int ARow)
        {
            string result = string.Empty;
            result = Cells[ACol, ARow];
            if (FOnGetEditText != null)
                FOnGetEditText(this, ACol, ARow, ref result);

            return result;
        }

        /// <summary>
        /// Raising FEditUpdate keeps Update from refreshing the editor that supplied this value.
        /// The finally block keeps the counter balanced if the write throws. An unchanged value is
        /// not written, which avoids a repaint. OnSetEditText is then raised through the base class
        /// with the value.
        /// </summary>
        protected override void SetEditText(int ACol, int ARow, string Value)
        {
            DisableEditUpdate();
            try
            {
                if (Value != Cells[ACol, ARow])
                {
                    Cells[ACol, ARow] = Value;
                }
            }
            finally
            {
                EnableEditUpdate();
            }
            base.SetEditText(ACol, ARow, Value);
        }

        /// <summary>
        /// Moves the row's entry in the cell store, repaints, and then raises OnRowMoved through
        /// the base class.
        /// </summary>
        protected override void RowMoved(int FromIndex, int ToIndex)
        {
            FData.Move(FromIndex, ToIndex);
            InvalidateVisual();
            base.RowMoved(FromIndex, ToIndex);
        }

        public TStringGrid2()
        {
            Initialize();
        }

        /// <summary>
        /// Each access builds a new wrapper: reads go through GetCells and writes through SetCells,
        /// so every write repaints or defers.
        /// </summary>
        public DoubleIndexedProperty<int, int, string> Cells => new DoubleIndexedProperty<int, int, string>((ACol, ARow) => GetCells(ACol, ARow), (ACol, ARow, value) => SetCells(ACol, ARow, value));

        /// <summary>
        /// Reading a column or row view creates and caches it if absent. Assigning one copies the
        /// source into the existing view rather than replacing it.
        /// </summary>
        public IndexedProperty<int, TStrings> Cols => new IndexedProperty<int, TStrings>((Index) => GetCols(Index), (Index, value) => SetCols(Index, value));

        public DoubleIndexedProperty<int, int, object> Objects => new DoubleIndexedProperty<int, int, object>((ACol, ARow) => GetObjects(ACol, ARow), (ACol, ARow, value) => SetObjects(ACol, ARow, value));

        public IndexedProperty<int, TStrings> Rows => new IndexedProperty<int, TStrings>((Index) => GetRows(Index), (Index, value) => SetRows(Index, value));

        #endregion
    }

    /// <summary>
    /// A TStrings view over one row or one column of a TStringGrid2. FIndex greater than 0 selects
    /// row FIndex-1, less than 0 selects column -FIndex-1, and 0 is an empty view. Reads and writes
    /// go through the grid's Cells and Objects, so repaint and editor refresh apply.
    /// </summary>
    public class TStringGridStrings2 : TStrings
    {

        internal TStringGrid2 FGrid;
        internal int FIndex;
        public TStringGridStrings2()
        {
        }

        /// <summary>
        /// Maps a position in the view to grid coordinates. FIndex 3 is row 2, so Index 5 gives
        /// X=5, Y=2. FIndex -4 is column 3, so Index 5 gives X=3, Y=5. FIndex 0 gives -1, -1.
        /// </summary>
        private void CalcXY(int Index, ref int X, ref int Y)
        {
            if (FIndex == 0)
            {
                X = -1;
                Y = -1;
                return;
            }
            else if (FIndex > 0)
            {
                X = Index;
                Y = FIndex - 1;
                return;
            }
            else
            {
                X = -FIndex - 1;
                Y = Index;
                return;
            }
        }

        /// <summary>
        /// X is negative only for an FIndex of 0, which reads as an empty string.
        /// </summary>
        public override string Get(int Index)
        {
            string result = string.Empty;
            int X = 0;
            int Y = 0;
            CalcXY(Index, ref X, ref Y);
            if (X < 0)
                result = string.Empty;
            else
                result = FGrid.Cells[X, Y];
            return result;
        }

        /// <summary>
        /// A row view has one entry per column and a column view one per row, so the count follows
        /// the grid's current size.
        /// </summary>
        public override int GetCount()
        {
            int result = 0;
            if (FIndex == 0)
                result = 0;
            else if (FIndex > 0)
                result = FGrid.ColCount;
            else
                result = FGrid.RowCount;
            return result;
        }

        public override object GetObject(int Index)
        {
            object result = new object();
            int X = 0;
            int Y = 0;
            CalcXY(Index, ref X, ref Y);
            if (X < 0)
                result = null;
            else
                result = FGrid.Objects[X, Y];
            return result;
        }

        public override void Put(int Index, string S)
        {
            int X;
            int Y;
            X = 0;
            Y = 0;
            CalcXY(Index, ref X, ref Y);
            FGrid.Cells[X, Y] = S;
        }

        public override void PutObject(int Index, object AObject)
        {
            int X;
            int Y;
            X = 0;
            Y = 0;
            CalcXY(Index, ref X, ref Y);
            FGrid.Objects[X, Y] = AObject;
        }

        /// <summary>
        /// Forwards to the grid so that a BeginUpdate/EndUpdate pair wraps many cell writes in a
        /// single repaint.
        /// </summary>
        protected void SetUpdateState(bool Updating)
        {
            FGrid.SetUpdateState(Updating);
        }

        /// <summary>
        /// The view's length is fixed, so Add fills the first empty slot instead of appending and
        /// returns -1 when every slot is taken. With slots "a", "", "c", it writes slot 1 and
        /// returns 1.
        /// </summary>
        public int Add(string S)
        {
            int result = 0;
            result = 0;
            while (result <= this.Count - 1)
            {
                if (base[result] == string.Empty)
                {
                    base[result] = S;
                    return result;
                }
                result++;
            }
            return -1;
        }

        private delegate int Clear_BlankStr(int TheIndex, object TheItem);

        /// <summary>
        /// A row view blanks the stored row list directly, which skips SetCells and so neither
        /// repaints nor refreshes the editor. A column view blanks each position from the last to
        /// the first through the indexer. An FIndex of 0 changes nothing.
        /// </summary>
        public override void Clear()
        {
            int BlankStr(int TheIndex, object TheItem)
            {
                base[TheIndex] = string.Empty;
                return 0;
            }

            TStringSparseList ARowStr = default;
            int I = 0;
            if (FIndex > 0)
            {
                ARowStr = (TStringSparseList)FGrid.FData[FIndex - 1];
                if (ARowStr != null)
                {
                    for (int i = 0; i < ARowStr.List.Count; i++)
                    {
                        ARowStr.List[i] = string.Empty;
                    }

                }
            }
            else if (FIndex < 0)
            {
                I = this.Count - 1;
                while (I >= 0)
                {
                    base[I] = string.Empty;
                    I--;
                }
            }
        }

        public TStringGridStrings2(TStringGrid2 AGrid, int AIndex)
        {
            FGrid = AGrid;
            FIndex = AIndex;
        }

        /// <summary>
        /// Copies the strings and object values up to the shorter of the two lengths, inside one
        /// update batch. Extra source items are ignored. With a 10-item source and a row view of 5
        /// columns, indices 0 to 4 are copied. A source that is not a TStrings is ignored.
        /// </summary>
        public override void Assign(object Source)
        {
            int I;
            int MaxIndex;
            if (Source is TStrings)
            {
                BeginUpdate();
                MaxIndex = ((TStrings)Source).Count - 1;
                if (MaxIndex >= Count)
                    MaxIndex = Count - 1;

                try
                {
                    I = 0;
                    while (I <= MaxIndex)
                    {
                        this.Put(I, ((TStrings)Source)[I]);
                        this.PutObject(I, ((TStrings)Source).Objects[I].Value);

                        I++;
                    }

                }
                finally
                {
                    EndUpdate();
                }

                return;
            }
        }



        /// <summary>
        /// A view's length is tied to the grid's ColCount or RowCount, so insert and remove go to
        /// InvalidOp instead of changing the count.
        /// </summary>
        public void Remove(int Index)
        {
            SynDelphiCustomGridUnitUnit.InvalidOp("Cannot insert or delete rows from grid");
        }

        public override void Insert(int Index, string S)
        {
            SynDelphiCustomGridUnitUnit.InvalidOp("Cannot insert or delete rows from grid");
        }
    }
}
