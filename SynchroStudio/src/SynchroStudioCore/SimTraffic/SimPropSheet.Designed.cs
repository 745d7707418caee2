/*
 * Turns a string grid into a property sheet whose rows each have a type (text, number, override,
 * combo, check box, colour, button, output and others) and whose cells each have a state (normal,
 * override, disabled, output). Typed values enter through SetCellLong and SetCellString; the type
 * of the current row picks one of three in-place editors in UpdateInput. PostInput reads the
 * editor back, checks and clamps the value, writes the cell and raises OnPostChange for the owner.
 * The nSetup counter, changed through SettingUp, holds back editor updates, tips and posting while
 * the grid is being filled or while a mouse click is handled. DrawCell paints each cell from the
 * row type, the cell state and owner callbacks for pictures and owner-drawn combos.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro;
using SynchroStudio.Synchro.Views;
using SimPropUnit;
using SynDelphiCustomGridUnit;
using SynchroStudio.Presentation.PresentationUtilities;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;
using static SynchroStudio.Common.SupportClasses.ColorExtensions;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;
using eCellStat = SynchroStudioCore.Common.SupportClasses.eCellStat;
using eRowType = SynchroStudioCore.Common.SupportClasses.eRowType;
using TGridDrawInfo = SynDelphiCustomGridUnit.TGridDrawInfo;
using eInputMode = SynchroStudioCore.Common.SupportClasses.eInputMode;

namespace SynchroStudioCore.SimTraffic;
#pragma warning disable CS0472

public partial class TPropSheet : TStringGrid2
{
    #region Fields

    /// <summary>
    /// When false, DrawCell paints header cells silver and all other cells white, and ignores the
    /// row colours.
    /// </summary>
    internal bool bColor;
    internal Color FCalcedCol;
    internal Color FDisabledCol;
    internal Color FEvenRowCol;
    /// <summary>
    /// Focus flag set through the HasFocus setter; the HasFocus getter also checks the owner window
    /// and the child editors.
    /// </summary>
    internal bool FHasFocus;
    /// <summary>
    /// Shared by riCombo rows, which take their items from the row's ComboValues, and riComboDyn
    /// rows, which fetch items through OnGetStrings.
    /// </summary>
    internal TInplaceCombo FInplaceCombo;
    /// <summary>
    /// Editor for riComboEx rows; it holds numbered items, and OnDrawCell paints the values in the
    /// grid.
    /// </summary>
    internal TInplaceCombo FInplaceComboOD;
    /// <summary>
    /// Text editor for all typed-in row types; UpdateInput sets its alignment, colour and size per
    /// row type.
    /// </summary>
    internal TInplaceEditD FInplaceEdit;
    internal TCopyRectEvent FOnCopyPic;

    internal TStringEvent FOnDisplayTip;
    internal TDrawCellItemEvent FOnDrawCell;
    internal TNotifyEvent FOnEnterGrid;
    internal TGetStringsEvent FOnGetStrings;
    internal TRangeEvent FOnIsInRange;
    internal TCellEvent FOnMouseClick;
    internal TGridEvent FOnPostChange;
    internal TGridEvent FOnRevert;
    internal Color FOutputCol;
    internal Color FOveriddenCol;
    /// <summary>
    /// Extra height added to header row 0 for column pictures; always set through PicHeight so the
    /// row height follows.
    /// </summary>
    internal int FPicHeight;
    internal Color FRowZeroCol;
    /// <summary>
    /// Column of the cell the active editor was loaded from. PostInput writes here rather than to
    /// Col, because Col may already point at the newly selected cell.
    /// </summary>
    internal int inpCol;
    /// <summary>
    /// Row of the cell the active editor was loaded from; it pairs with inpCol.
    /// </summary>
    internal int inpRow;

    /// <summary>
    /// Which editor is active: imEdit, imCombo, imComboDyn or imComboEx, or imNone and imMulti when
    /// no editor is shown.
    /// </summary>
    internal eInputMode InputMode;
    /// <summary>
    /// Nesting counter for SettingUp. While above zero, UpdateInput and DisplayTip return at once
    /// and SelectionMoved skips PostInput.
    /// </summary>
    internal int nSetup;
    #endregion

    #region Protected fields

    protected int mFirstApproachId;
    protected int mLastApproachId;
    /// <summary>
    /// Row that holds a long string; zero or less means none, and InvalidateFirstLongString then
    /// does nothing.
    /// </summary>
    protected int mLongStringRow;
    /// <summary>
    /// Per column: X is how far a long-string edit area extends left of the cell, Y how far it
    /// reaches right of the cell's left edge. GetLongStringEditRect reads both.
    /// </summary>
    protected Point[] mStringCellStretch = new Point[CommonConstants.PROP_SHEET_MAX_COL + 1];
    /// <summary>
    /// Cell state indexed [column, row], with one extra slot per dimension so that the max index is
    /// valid.
    /// </summary>
    public eCellStat[,] mCellState = new eCellStat[CommonConstants.PROP_SHEET_MAX_COL + 1, CommonConstants.PROP_SHEET_MAX_ROW + 1];
    /// <summary>
    /// Column metadata indexed by column; slots stay null until SetColInfo fills them, and DrawCell
    /// skips columns whose slot is null.
    /// </summary>
    public TColInfo[] mColInfos = new TColInfo[CommonConstants.PROP_SHEET_MAX_COL + 1];
    /// <summary>
    /// Row metadata indexed by row (type, limits, combo values, label, picture, tip); DrawCell
    /// skips rows whose slot is null.
    /// </summary>
    public TRowInfo[] mRowInfos = new TRowInfo[CommonConstants.PROP_SHEET_MAX_ROW + 1];
    /// <summary>
    /// Read by DoesHaveFocus once FHasFocus is true, so it needs to be assigned before the focus
    /// flag is set.
    /// </summary>
    public Window ownerWnd;

    #endregion

    #region Constructor

    /// <summary>
    /// Sets up the grid options (column and row sizing and moving, tabbing, clipping) and the
    /// header colours. Creates the three in-place editors, registers each as a visual and logical
    /// child, adds it to _visualChilds and hides it, so that only UpdateInput shows one. Row 0 is
    /// sized to the default row height plus the picture height. The first editor setup is left to
    /// the Loaded handler.
    /// </summary>
    public TPropSheet() // Create
    {
        ownerWnd = null;
        nSetup = 0;

        RowZeroCol = IntToColor(CommonConstants.GRID_HEADER_COLOR);
        EvenRowCol = IntToColor(CommonConstants.GRID_EVEN_ROW_COLOR);

        SetOf<TGridOption> options = new SetOf<TGridOption>();
        options.Add(TGridOption.goColMoving);
        options.Add(TGridOption.goColSizing);
        options.Add(TGridOption.goRowSizing);
        options.Add(TGridOption.goRowMoving);
        options.Add(TGridOption.goTabs);
        options.Add(TGridOption.goColClipping);
        Options = options;

        FInplaceEdit = new TInplaceEditD() { Name = "FInplaceEdit" };
        AddVisualChild(FInplaceEdit);
        AddLogicalChild(FInplaceEdit);
        FInplaceEdit.SetGrid(this);
        _visualChilds.Add(FInplaceEdit);
        FInplaceEdit.Hide();

        FInplaceCombo = new TInplaceCombo() { Name = "FInplaceCombo" };
        AddVisualChild(FInplaceCombo);
        AddLogicalChild(FInplaceCombo);
        _visualChilds.Add(FInplaceCombo);
        FInplaceCombo.SetGrid(this);
        FInplaceCombo.Hide();

        FInplaceComboOD = new TInplaceCombo() { Name = "FInplaceComboOD" };
        AddVisualChild(FInplaceComboOD);
        AddLogicalChild(FInplaceComboOD);
        _visualChilds.Add(FInplaceComboOD);
        FInplaceComboOD.SetGrid(this);
        FInplaceComboOD.Hide();

        DefaultRowHeight = 18;
        // PicHeight is still zero here, so row 0 starts at 18; the PicHeight setter later sets it
        // again.
        RowHeights[0] = DefaultRowHeight + PicHeight;

        Color = Colors.White;
        GridLineWidth = 1;
        Ctl3D = false;

        bColor = true;

        Loaded += TPropSheet_Loaded;
    }

    /// <summary>
    /// Runs the first UpdateInput once the control is in a visual tree, so that the focus and
    /// window checks inside it have a presentation source. The owner-drawn combo's index is cleared
    /// and set back so that the same selection is applied again after loading.
    /// </summary>
    private void TPropSheet_Loaded(object sender, RoutedEventArgs e)
    {
        UpdateInput();
        var inplComboODin = FInplaceComboOD.SelectedIndex;
        FInplaceComboOD.SelectedItem = null;
        FInplaceComboOD.SelectedIndex = inplComboODin;
        InvalidateVisual();
    }

    #endregion

    #region Layout

    /// <summary>
    /// Measures the three in-place editors with the size the base grid reports, because they are
    /// children of the grid rather than its cells.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        availableSize = base.MeasureOverride(availableSize);
        FInplaceEdit.Measure(availableSize);
        FInplaceCombo.Measure(availableSize);
        FInplaceComboOD.Measure(availableSize);
        return availableSize;
    }

    /// <summary>
    /// Places each in-place editor at the Position and Size that its Move or UpdateLoc calls gave
    /// it, not at a layout slot, so that it stays over its cell.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeBounds)
    {
        arrangeBounds = base.ArrangeOverride(arrangeBounds);
        FInplaceEdit.Arrange(new Rect(FInplaceEdit.Position, FInplaceEdit.Size));
        FInplaceCombo.Arrange(new Rect(FInplaceCombo.Position, FInplaceCombo.Size));
        FInplaceComboOD.Arrange(new Rect(FInplaceComboOD.Position, FInplaceComboOD.Size));
        return arrangeBounds;
    }

    #endregion

    #region Input

    /// <summary>
    /// Shows, loads and places the editor for the current cell, or hides them all. A selection of
    /// more than one cell gives imMulti, and a cell that is neither normal nor override gives
    /// imNone; otherwise the row type picks the editor. Every editor other than the chosen one is
    /// hidden at the end, and inpCol and inpRow are set to Col and Row. Any text typed into the
    /// editor but not posted is replaced by the cell text, which is how CancelInput discards an
    /// edit.
    /// </summary>
    private void UpdateInput()
    {
        var index = 0;
        var extraWidth = 0;
        var editText = string.Empty;
        Rect rc = new Rect();
        TGridRect sel = new TGridRect();
        if (nSetup > 0)
        {
            return;
        }

        if (DesignerProperties.GetIsInDesignMode(this))
        {
            return;
        }

        // A selection with different top and bottom rows or left and right columns counts as
        // multi-cell, and no editor is shown for it.
        sel = GetSelection();
        if (sel.Top != sel.Bottom || sel.Left != sel.Right)
        {
            InputMode = eInputMode.imMulti;
            var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            // Focus is taken back only when the grid's window handle is visible, its parent form
            // is enabled and the grid has focus; the same check guards the imNone branch.
            if (hwndSource != null && DesktopExternal.IsWindowVisible(hwndSource.Handle) && VisualExtensions.GetParentForm(this).IsEnabled && HasFocus)
            {
                Focus();
            }
        }
        else if (mCellState[Col, Row] != eCellStat.csNormal && mCellState[Col, Row] != eCellStat.csOverride)
        {
            InputMode = eInputMode.imNone;
            var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null && DesktopExternal.IsWindowVisible(hwndSource.Handle) && VisualExtensions.GetParentForm(this).IsEnabled && HasFocus)
            {
                Focus();
            }
        }
        else
        {
            switch (mRowInfos[Row].RowType)
            {
                case eRowType.riString:
                case eRowType.riNumber:
                case eRowType.riDecimal:
                case eRowType.riOverride:
                case eRowType.riOverDec:
                case eRowType.riPercentOK:
                case eRowType.riStringErr:
                case eRowType.riLongString:
                case eRowType.riMemo:
                    // Editable text and number rows: the editor is recreated when its alignment or
                    // its AcceptsReturn setting does not fit the row type, with memo rows needing
                    // left alignment and AcceptsReturn.
                    inpCol = Col;
                    inpRow = Row;
                    InputMode = eInputMode.imEdit;
                    if (FInplaceEdit.TextAlignment != TextAlignment.Right)
                    {
                        FInplaceEdit.Recreate();
                    }

                    switch (mRowInfos[Row].RowType)
                    {
                        case eRowType.riLongString:
                            if (FInplaceEdit.AcceptsReturn && FInplaceEdit.TextAlignment == TextAlignment.Right)
                            {
                                FInplaceEdit.Recreate();
                            }

                            break;
                        case eRowType.riMemo:
                            if (!FInplaceEdit.AcceptsReturn || FInplaceEdit.TextAlignment != TextAlignment.Left)
                            {
                                FInplaceEdit.Recreate();
                            }

                            break;
                        default:
                            if (FInplaceEdit.TextAlignment != TextAlignment.Right)
                            {
                                FInplaceEdit.Recreate();
                            }

                            break;
                    }

                    // Override, override-decimal and error-string rows mark the editor as
                    // overridable. An overridden cell is shown in the overridden colour with no
                    // calculated value. Otherwise the calculated colour is used and the current
                    // text is stored as calcedVal, which PostInput compares against to skip
                    // posting an unchanged value.
                    if (mRowInfos[Row].RowType == eRowType.riOverride || mRowInfos[Row].RowType == eRowType.riOverDec || mRowInfos[Row].RowType == eRowType.riStringErr)
                    {
                        FInplaceEdit.bOverride = true;
                        if (mCellState[Col, Row] == eCellStat.csOverride)
                        {
                            FInplaceEdit.Foreground = new SolidColorBrush(FOveriddenCol);
                            FInplaceEdit.calcedVal = string.Empty;
                        }
                        else
                        {
                            FInplaceEdit.Foreground = new SolidColorBrush(FCalcedCol);
                            FInplaceEdit.calcedVal = GetEditText(Col, Row);
                        }
                    }
                    else
                    {
                        FInplaceEdit.Foreground = SystemColors.WindowTextBrush;
                        FInplaceEdit.bOverride = false;
                    }

                    FInplaceEdit.Text = GetEditText(Col, Row);
                    FInplaceEdit.SelectAll();
                    // Long strings edit in the stretched area from GetLongStringEditRect instead
                    // of the cell rectangle.
                    if (mRowInfos[Row].RowType == eRowType.riLongString)
                    {
                        rc = GetLongStringEditRect(Col, Row);
                        FInplaceEdit.Move(rc);
                    }
                    else if (mRowInfos[Row].RowType == eRowType.riMemo)
                    {
                        // The memo editor is twice as wide and three times as tall as the cell.
                        // For example, a cell at X 100 with width 60 and height 18 gives width 120
                        // and height 54; if the right edge passes the control width, the box is
                        // shifted left by the overflow.
                        rc = CellRect(Col, Row);
                        extraWidth = (int)(rc.Right - rc.X);
                        rc.Width += extraWidth;
                        rc.Height += (rc.Bottom - rc.Y) * 2;
                        if (rc.Right > RenderSize.Width)
                        {
                            rc.X = rc.X - (rc.Right - RenderSize.Width);
                        }

                        FInplaceEdit.Move(rc);
                    }
                    else
                    {
                        FInplaceEdit.Move(CellRect(Col, Row));
                    }

                    FInplaceEdit.Visibility = Visibility.Visible;
                    if (HasFocus && Focusable)
                    {
                        FInplaceEdit.Focus();
                    }

                    break;

                case eRowType.riComboDyn:
                    // Items are fetched again from OnGetStrings only when the cell or the mode has
                    // changed, so that returning to the same dynamic combo keeps its list.
                    if (inpRow != Row || inpCol != Col || InputMode != eInputMode.imComboDyn)
                    {
                        FInplaceCombo.Items.Clear();
                        if (FOnGetStrings != null)
                        {
                            TStrings strings = new TStrings();
                            FOnGetStrings(this, Col, Row, strings);
                            foreach (Note note in strings)
                            {
                                FInplaceCombo.Items.Add(note.str);
                            }
                        }
                    }

                    InputMode = eInputMode.imComboDyn;
                    inpCol = Col;
                    inpRow = Row;
                    editText = GetEditText(Col, Row);
                    // The index is cleared first, so that text matching no item leaves nothing
                    // selected while the combo still shows the cell text.
                    FInplaceCombo.SelectedIndex = -1;
                    FInplaceCombo.Text = editText;
                    for (index = 0; index <= FInplaceCombo.Items.Count - 1; index++)
                    {
                        if (FInplaceCombo.Items[index].ToString() == editText)
                        {
                            FInplaceCombo.SelectedIndex = index;
                            break;
                        }
                    }

                    rc = CellRect(Col, Row);
                    FInplaceCombo.Move(rc);
                    FInplaceCombo.Visibility = Visibility.Visible;
                    if (HasFocus && Focusable)
                    {
                        FInplaceCombo.Focus();
                    }

                    break;

                case eRowType.riCombo:
                    // The list is rebuilt only when the row or the mode changes, because every
                    // column of a riCombo row shares the same ComboValues; the first lMax entries
                    // are used as items.
                    if (inpRow != Row || InputMode != eInputMode.imCombo)
                    {
                        FInplaceCombo.Items.Clear();
                        for (index = 0; index <= mRowInfos[Row].lMax - 1; index++)
                        {
                            FInplaceCombo.Items.Add(mRowInfos[Row].ComboValues[index]);
                        }
                    }

                    InputMode = eInputMode.imCombo;
                    inpCol = Col;
                    inpRow = Row;
                    editText = GetEditText(Col, Row);
                    // Selects the first entry equal to the cell text; when nothing matches, the
                    // index left from earlier use stays in place.
                    for (index = 0; index <= mRowInfos[Row].lMax - 1; index++)
                    {
                        if (mRowInfos[Row].ComboValues[index] == editText)
                        {
                            FInplaceCombo.SelectedIndex = index;
                            break;
                        }
                    }

                    rc = CellRect(Col, Row);
                    FInplaceCombo.Move(rc);
                    FInplaceCombo.Visibility = Visibility.Visible;
                    if (HasFocus && Focusable)
                    {
                        FInplaceCombo.Focus();
                    }

                    break;

                case eRowType.riComboEx:
                    // The number of choices can differ per column, so the list is rebuilt whenever
                    // the item count differs from ComboEXChoices for this column. Items are
                    // numbered 0 to count minus 1.
                    if (FInplaceComboOD.Items.Count != mRowInfos[Row].ComboEXChoices[Col])
                    {
                        FInplaceComboOD.Items.Clear();
                        for (index = 0; index <= mRowInfos[Row].ComboEXChoices[Col] - 1; index++)
                        {
                            TInplaceComboItem itm = new TInplaceComboItem();
                            itm.Content = dStr(index);
                            FInplaceComboOD.Items.Add(itm);
                        }
                    }

                    InputMode = eInputMode.imComboEx;
                    inpCol = Col;
                    inpRow = Row;
                    editText = GetEditText(Col, Row);
                    // The cell value is used as the item index, limited to the last item; for
                    // example, with 5 items and a cell value of 7, index 4 is selected.
                    FInplaceComboOD.SelectedIndex = Math.Min(FInplaceComboOD.Items.Count - 1, dVal(editText));
                    rc = CellRect(Col, Row);
                    FInplaceComboOD.Move(rc);
                    FInplaceComboOD.Visibility = Visibility.Visible;
                    if (HasFocus && Focusable)
                    {
                        FInplaceComboOD.Focus();
                    }

                    break;

                // Output, button, check box and colour rows have no editor; buttons, check boxes
                // and colours respond to Space and mouse release instead.
                case eRowType.riOutput:
                case eRowType.riButton:
                case eRowType.riCheck:
                case eRowType.riColor:
                    InputMode = eInputMode.imNone;
                    if (HasFocus && Focusable)
                    {
                        Focus();
                    }

                    break;
            }
        }

        if (InputMode != eInputMode.imEdit)
        {
            FInplaceEdit.Hide();
        }

        if (InputMode != eInputMode.imCombo && InputMode != eInputMode.imComboDyn)
        {
            FInplaceCombo.Hide();
        }

        if (InputMode != eInputMode.imComboEx)
        {
            FInplaceComboOD.Hide();
        }

        inpCol = Col;
        inpRow = Row;
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// A cell is editable only if its state is normal or override, its row is neither output nor
    /// disabled, and it is not in header row 0 or label column 0. The checks return false in that
    /// order.
    /// </summary>
    protected override bool CellEditable(int c, int r)
    {
        var editable = false;
        if (mCellState[c, r] != eCellStat.csNormal && mCellState[c, r] != eCellStat.csOverride)
        {
            return editable;
        }

        var rowType = mRowInfos[r].RowType;
        if (rowType == eRowType.riOutput || rowType == eRowType.riDisabled)
        {
            return editable;
        }

        if (r == 0)
        {
            return editable;
        }

        if (c == 0)
        {
            return editable;
        }

        editable = true;
        return editable;
    }

    protected override void ColWidthsChanged()
    {
        base.ColWidthsChanged();
    }

    /// <summary>
    /// Creates an extra combo registered as a child of the grid in the same way as the editors in
    /// the constructor; it is not stored in any field.
    /// </summary>
    protected virtual TInplaceCombo CreateCombo()
    {
        var result = new TInplaceCombo();
        AddVisualChild(result);
        AddLogicalChild(result);
        _visualChilds.Add(result);
        return result;
    }

    /// <summary>
    /// Raises OnDisplayTip for the current data row when the grid has focus and no setup is under
    /// way. The row's RowTip is passed by reference, so the handler can read it or replace it.
    /// </summary>
    protected void DisplayTip()
    {
        if (nSetup > 0)
        {
            return;
        }

        if (!HasFocus)
        {
            return;
        }

        if (FOnDisplayTip != null && Row > 0)
        {
            FOnDisplayTip(this, ref mRowInfos[Row].RowTip);
        }
    }

    /// <summary>
    /// True only when the focus flag is set, the owner window is active and the grid or one of its
    /// three editors has keyboard focus. ownerWnd is read only after FHasFocus passes.
    /// </summary>
    protected bool DoesHaveFocus()
    {
        return FHasFocus && ownerWnd.IsActive && (IsFocused || FInplaceCombo.IsFocused || FInplaceComboOD.IsFocused || FInplaceEdit.IsFocused);
    }

    /// <summary>
    /// Paints one cell. It picks a background brush, then a foreground by cell state and row type,
    /// then the content (text, check box, colour swatch, button or owner-drawn combo item), then
    /// header labels and pictures, then the separator lines. Cells whose row or column info is
    /// still null are skipped.
    /// </summary>
    protected override void DrawCell(int ACol, int ARow, RectangleGeometry ARect, SetOf<TGridDrawStateEnum> AState, DrawingContext drawingContext, Brush foregroundBrush)
    {
        var bReplaceColor = false;
        var onlyBottomLine = false;
        var Text = string.Empty;
        SetOf<TOwnerDrawState> ownerDrawState = new SetOf<TOwnerDrawState>();
        var determined = false;
        Rect rc;
        Pen myPen = null;
        Brush brush = null;
        // Draws the outer Text variable as it stands at call time, so Text has to be set before
        // each call. Data cells of rows other than button, check box, long string and memo are
        // right-aligned 2 px in from the right. Buttons are left-aligned, long strings are drawn
        // across their stretched area, and column 0 is indented past the scenario marker.
        DrawCell_DrawCellText DrawCellText = delegate (int DrawCellText_ACol, int DrawCellText_ARow, RectangleGeometry DrawCellText_ARect, SetOf<TGridDrawStateEnum> DrawCellText_AState)
        {
            var allowScale = false;
            allowScale = false;
            if (DrawCellText_ARow > 0 && DrawCellText_ACol > 0)
            {
                allowScale = true;
                switch (mRowInfos[DrawCellText_ARow].RowType)
                {
                    case eRowType.riButton:
                    case eRowType.riCheck:
                    case eRowType.riLongString:
                    case eRowType.riMemo:
                        allowScale = false;
                        break;
                }
            }

            var tmpStr = new FormattedText(Text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, foregroundBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

            if (mRowInfos[DrawCellText_ARow].RowType == eRowType.riButton && DrawCellText_ACol > 0)
            {
                var point = DrawingHelper.CalculateTextAlign(new Point(2, 0), DrawCellText_ARect.Rect, TextAlign.TA_LEFT | TextAlign.TA_CENTER, tmpStr);
                DrawingHelper.TextOut(DrawCellText_ARect, drawingContext, brush, tmpStr, point);
                return;
            }

            if (allowScale)
            {
                var point = DrawingHelper.CalculateTextAlign(new Point(-2, 2), DrawCellText_ARect.Rect, TextAlign.TA_RIGHT | TextAlign.TA_CENTER, tmpStr);
                DrawingHelper.TextOut(DrawCellText_ARect, drawingContext, brush, tmpStr, point);
                return;
            }

            if (DrawCellText_ACol > 0 && mRowInfos[DrawCellText_ARow].RowType == eRowType.riLongString)
            {
                var tmpRect = new RectangleGeometry(GetLongStringEditRect(DrawCellText_ACol, DrawCellText_ARow));
                var point = DrawingHelper.CalculateTextAlign(new Point(2, 2), tmpRect.Rect, TextAlign.TA_LEFT | TextAlign.TA_CENTER, tmpStr);
                DrawingHelper.TextOut(tmpRect, drawingContext, brush, tmpStr, point);
                return;
            }

            if (DrawCellText_ACol == 0)
            {
                var point = DrawingHelper.CalculateTextAlign(new Point(2 + CommonConstants.SCENARIO_MARKER_WIDTH, 2), DrawCellText_ARect.Rect, TextAlign.TA_LEFT | TextAlign.TA_CENTER, tmpStr);
                DrawingHelper.TextOut(DrawCellText_ARect, drawingContext, brush, tmpStr, point);
            }
            else
            {
                var point = DrawingHelper.CalculateTextAlign(new Point(2, 2), DrawCellText_ARect.Rect, TextAlign.TA_LEFT | TextAlign.TA_CENTER, tmpStr);
                DrawingHelper.TextOut(DrawCellText_ARect, drawingContext, brush, tmpStr, point);
            }
        };

        if (DesignerProperties.GetIsInDesignMode(this))
        {
            return;
        }

        if (ARow > 0 && mRowInfos[ARow] == null) return;
        if (ACol > 0 && mColInfos[ACol] == null) return;
        // Background brush: header cells silver and all others white when bColor is off; otherwise
        // row 0 uses the header colour, odd rows are white and even rows use EvenRowCol, so row 3
        // is white and row 4 tinted. A selected cell keeps a null brush unless its row is a button
        // row.
        if (!AState.Contains(TGridDrawStateEnum.gdSelected) || mRowInfos[ARow].RowType == eRowType.riButton)
        {
            if (!bColor)
            {
                if (ARow * ACol == 0)
                {
                    brush = Brushes.Silver;
                }
                else
                {
                    brush = Brushes.White;
                }
            }
            else if (ARow == 0)
            {
                brush = new SolidColorBrush(FRowZeroCol);
            }
            else if ((ARow & 1) == 1)
            {
                brush = Brushes.White;
            }
            else
            {
                brush = new SolidColorBrush(FEvenRowCol);
            }
        }

        bReplaceColor = false;
        if (ARow > 0 && ACol > 0)
        {
            // Button, check box and colour cells take this branch even when selected, because
            // their look does not depend on selection.
            if (!AState.Contains(TGridDrawStateEnum.gdSelected) || mRowInfos[ARow].RowType == eRowType.riButton || mRowInfos[ARow].RowType == eRowType.riCheck || mRowInfos[ARow].RowType == eRowType.riColor)
            {
                if (mCellState[ACol, ARow] == eCellStat.csDisabled)
                {
                    // Disabled check box and colour cells get only the background; bReplaceColor
                    // stops text from being drawn over them. A disabled button with a caption is
                    // drawn with a light fill, gray text and a gray edge.
                    switch (mRowInfos[ARow].RowType)
                    {
                        case eRowType.riCheck:
                        case eRowType.riColor:
                            drawingContext.DrawGeometry(brush, null, ARect);
                            bReplaceColor = true;
                            break;
                        case eRowType.riButton:
                            if (Cells[ACol, ARow] != string.Empty)
                            {
                                brush = new SolidColorBrush(IntToColor(16776176));
                                foregroundBrush = new SolidColorBrush(IntToColor(8421504));
                                DrawingHelper.DrawEdge(drawingContext, ARect, EdgesType.eLeft | EdgesType.eTop | EdgesType.eRight,
                                    BorderType.btStyleSolid | BorderType.btColorGray | BorderType.btWidth1 | BorderType.btNosideSize);
                            }

                            break;
                    }
                }
                else if (mCellState[ACol, ARow] == eCellStat.csOutput)
                {
                    foregroundBrush = new SolidColorBrush(FCalcedCol);
                }
                else
                {
                    // Foreground by row type: output rows use the calculated colour. Overridable
                    // rows use the overridden colour when the cell is in the override state and
                    // the calculated colour otherwise; error-string rows use the overridden colour
                    // only when overridden.
                    switch (mRowInfos[ARow].RowType)
                    {
                        case eRowType.riOutput:
                            foregroundBrush = new SolidColorBrush(FCalcedCol);
                            break;
                        case eRowType.riButton:
                            brush = SystemColors.ControlBrush;
                            if (mCellState[ACol, ARow] == eCellStat.csOverride)
                            {
                                foregroundBrush = new SolidColorBrush(FOveriddenCol);
                            }
                            else
                            {
                                foregroundBrush = new SolidColorBrush(Colors.Black);
                            }

                            DrawingHelper.DrawEdge(drawingContext, ARect, EdgesType.eLeft | EdgesType.eTop | EdgesType.eRight,
                                BorderType.btStyleSolid | BorderType.btColorGray | BorderType.btWidth1 | BorderType.btNosideSize);
                            break;
                        case eRowType.riColor:
                        {
                            // The cell text holds the colour as an integer, which is turned into
                            // the swatch fill.
                            brush = new SolidColorBrush(IntToColor(dVal(Cells[ACol, ARow])));
                            DrawingHelper.DrawEdge(drawingContext, ARect, EdgesType.eLeft | EdgesType.eTop | EdgesType.eRight,
                                BorderType.btStyleSolid | BorderType.btColorGray | BorderType.btWidth1 | BorderType.btNosideSize);

                            drawingContext.DrawGeometry(brush, null, ARect);

                            bReplaceColor = true;
                            break;
                        }

                        case eRowType.riCheck:
                        {
                            // The check box square is inset 3 px at the top and 2 px at the bottom
                            // and centred across the cell, with equal width and height. For
                            // example, a cell spanning X 100 to 160 at Y 0 with height 18 gives a
                            // 13-px square at X 122.5, Y 3.
                            myPen = new Pen(new SolidColorBrush(IntToColor(0x404000)), 1);
                            drawingContext.DrawGeometry(brush, null, ARect);
                            rc = ARect.Rect;
                            rc.Y += 3;
                            rc.Height -= 5;
                            rc.X = (ARect.Rect.X + ARect.Rect.Right) / 2 - (rc.Bottom - rc.Y) / 2 - 1;
                            rc.Width = rc.Height;
                            drawingContext.DrawRectangle(null, myPen, rc);
                            // A value of 1 draws a green tick as two line segments; a value above
                            // 1 draws a smaller inner square.
                            if (dVal(Cells[ACol, ARow]) == 1)
                            {
                                myPen = new Pen(new SolidColorBrush(IntToColor(0xC000)), 2);
                                var startPoint = new Point(rc.X + 5, rc.Bottom - 4);
                                drawingContext.DrawLine(myPen, new Point(rc.X + 2, rc.Y + 5), startPoint);
                                drawingContext.DrawLine(myPen, startPoint, new Point(rc.Right - 3, rc.Y + 3));
                            }
                            else if (dVal(Cells[ACol, ARow]) > 1)
                            {
                                rc.Y += 2;
                                rc.Height -= 2;
                                rc.X += 2;
                                rc.Width -= 2;
                                brush = Brushes.Gray;
                                drawingContext.DrawRectangle(null, myPen, rc);
                            }

                            bReplaceColor = true;
                            break;
                        }

                        case eRowType.riOverride:
                        case eRowType.riOverDec:
                            if (mCellState[ACol, ARow] == eCellStat.csOverride)
                            {
                                foregroundBrush = new SolidColorBrush(FOveriddenCol);
                            }
                            else
                            {
                                foregroundBrush = new SolidColorBrush(FCalcedCol);
                            }

                            break;
                        case eRowType.riStringErr:
                            if (mCellState[ACol, ARow] == eCellStat.csOverride)
                            {
                                foregroundBrush = new SolidColorBrush(FOveriddenCol);
                            }
                            else
                            {
                                foregroundBrush = SystemColors.WindowTextBrush;
                            }

                            break;
                        default:
                            foregroundBrush = SystemColors.WindowTextBrush;
                            break;
                    }

                    // For rows with bMinMaxRed, the cell value is passed to OnIsInRange. If the
                    // handler clears the flag, the text is drawn in the overridden colour. Without
                    // a handler the flag stays true and the colour is left unchanged.
                    if (mRowInfos[ARow].bMinMaxRed)
                    {
                        determined = true;
                        if (FOnIsInRange != null)
                        {
                            FOnIsInRange(this, ACol, ARow, GetLong(Cells[ACol, ARow], mRowInfos[ARow].nDecimals, -2147483647, int.MaxValue, out var tmpBool), ref determined);
                        }

                        if (!determined)
                        {
                            foregroundBrush = new SolidColorBrush(FOveriddenCol);
                        }
                    }
                }
            }

            Text = Cells[ACol, ARow];
            // riComboEx cells are painted by OnDrawCell with the cell value as the item index and
            // the grid's selected and focused states given as owner-draw flags; when no handler is
            // set, nothing is drawn.
            if (mRowInfos[ARow].RowType == eRowType.riComboEx)
            {
                if (FOnDrawCell != null)
                {
                    ownerDrawState = new SetOf<TOwnerDrawState>();
                    if (AState.Contains(TGridDrawStateEnum.gdSelected))
                    {
                        ownerDrawState = ownerDrawState + new SetOf<TOwnerDrawState> { TOwnerDrawState.odSelected };
                    }

                    if (AState.Contains(TGridDrawStateEnum.gdFocused))
                    {
                        ownerDrawState = ownerDrawState + new SetOf<TOwnerDrawState> { TOwnerDrawState.odFocused };
                    }

                    FOnDrawCell(drawingContext, ACol, ARow, dVal(Text), ARect, ownerDrawState);
                }
            }
            else if (!bReplaceColor)
            {
                DrawCellText(ACol, ARow, ARect, AState);
            }

            // Disabled cells get a short gray dash 5 to 15 px in from the right edge at
            // mid-height, except buttons that carry a caption.
            if (mCellState[ACol, ARow] == eCellStat.csDisabled)
            {
                if (mRowInfos[ARow].RowType != eRowType.riButton || !(Cells[ACol, ARow] != string.Empty))
                {
                    myPen = new Pen(Brushes.Gray, 1);
                    drawingContext.DrawLine(myPen, new Point(ARect.Rect.Right - 5, (ARect.Rect.Y + ARect.Rect.Bottom) / 2), new Point(ARect.Rect.Right - 15, (ARect.Rect.Y + ARect.Rect.Bottom) / 2));
                }
            }
        }

        if (ARow == 0)
        {
            if (ACol == 0)
            {
                // The corner cell's text is centred in both directions by adding half of the spare
                // width and height to the aligned point.
                Text = Cells[0, 0];
                var tmpStr = new FormattedText(Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, foregroundBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                var point = DrawingHelper.CalculateTextAlign(new Point(0, 0), ARect.Rect, TextAlign.TA_LEFT | TextAlign.TA_CENTER, tmpStr);
                point.X += (ARect.Rect.Right + ARect.Rect.X - tmpStr.Width) / 2;
                point.Y += (ARect.Rect.Y + ARect.Rect.Bottom - tmpStr.Height) / 2;
                DrawingHelper.TextOut(ARect, drawingContext, brush, tmpStr, point);
            }
            else
            {
                // Column headers draw the label along the bottom, raised by PicHeight plus 1, then
                // ask OnCopyPic to draw the column picture into the header rectangle.
                Text = mColInfos[ACol].mColLabel;
                var tmpStr = new FormattedText(Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, foregroundBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                var point = DrawingHelper.CalculateTextAlign(new Point(0, PicHeight + 1), ARect.Rect, TextAlign.TA_BOTTOM | TextAlign.TA_CENTER, tmpStr);
                DrawingHelper.TextOut(ARect, drawingContext, brush, tmpStr, point);
                FOnCopyPic?.Invoke(this, ARect.Rect, drawingContext, mColInfos[ACol].mColPictureId);
            }
        }
        else
        {
            if (ACol == 0)
            {
                Text = mRowInfos[ARow].RowLabel;
                DrawCellText(ACol, ARow, ARect, AState);
                // A picNumb of zero or more draws that picture in the rightmost picWidth pixels of
                // the label cell.
                if (mRowInfos[ARow].picNumb >= 0)
                {
                    if (FOnCopyPic != null)
                    {
                        rc = new Rect(ARect.Rect.Right - CommonConstants.picWidth, ARect.Rect.Y, CommonConstants.picWidth, ARect.Rect.Height);
                        FOnCopyPic(this, rc, drawingContext, mRowInfos[ARow].picNumb);
                    }
                }

                // A picNumb of -2 draws the previous row's picture over a rectangle that starts
                // one row higher and spans both rows, so one picture covers two labels.
                if (mRowInfos[ARow].picNumb == -2)
                {
                    if (FOnCopyPic != null)
                    {
                        rc = new Rect(ARect.Rect.Right - CommonConstants.picWidth, ARect.Rect.Y - RowHeights[ARow - 1] - 1, CommonConstants.picWidth, ARect.Rect.Height + RowHeights[ARow - 1] - 1);
                        FOnCopyPic(this, rc, drawingContext, mRowInfos[ARow - 1].picNumb);
                    }
                }
            }
        }

        // A vertical line is drawn on the right edge unless this data column and the next one
        // share an approach id. For example, if columns 3 and 4 both have approach 2, no line
        // separates them. Lines are black in headers and gray elsewhere.
        determined = true;
        if (ACol >= 1 && ACol < ColCount - 1)
        {
            if (mColInfos[ACol].mColApproachId == mColInfos[ACol + 1].mColApproachId)
            {
                determined = false;
            }
        }

        if (determined)
        {
            if (ACol == 0 || ARow == 0)
            {
                myPen = new Pen(Brushes.Black, 1);
            }
            else
            {
                myPen = new Pen(new SolidColorBrush(IntToColor(0x808080)), 1);
            }

            drawingContext.DrawLine(myPen, new Point(ARect.Rect.Right, ARect.Rect.Y), new Point(ARect.Rect.Right, ARect.Rect.Bottom));
        }

        if (GridLineWidth == 0)
        {
            if (ARow == 0)
            {
                myPen = new Pen(Brushes.Black, 1);
            }
            else
            {
                myPen = new Pen(new SolidColorBrush(IntToColor(0x808080)), 1);
            }

            drawingContext.DrawLine(myPen, new Point(ARect.Rect.X, ARect.Rect.Bottom - 1), new Point(ARect.Rect.Right, ARect.Rect.Bottom - 1));
        }
    }

    protected void InvalidateFirstLongString(TGridDrawInfo DrawInfo)
    {
        if (mLongStringRow <= 0) return;
        // Works only when the long-string row lies within the visible run of rows given by
        // DrawInfo.
        if (DrawInfo.Vert.FirstGridCell > mLongStringRow || mLongStringRow >= DrawInfo.Vert.FirstGridCell + DrawInfo.Vert.GridCellCount)
        {
            return;
        }

        GetLongStringEditRect(DrawInfo.Horz.FirstGridCell, mLongStringRow);
    }

    /// <summary>
    /// Builds the long-string area from the cell rectangle: it starts stretch.X left of the cell
    /// and ends stretch.Y right of the cell's left edge. For example, a cell at X 200 with a
    /// stretch of (150, 300) gives X 50 and width 450. The left edge is then kept to the right of
    /// the label column.
    /// </summary>
    protected Rect GetLongStringEditRect(int string_col, int string_row)
    {
        Rect result = new Rect();
        result = CellRect(string_col, string_row);
        var iGoto = result.X + mStringCellStretch[string_col].Y;
        result.X -= mStringCellStretch[string_col].X;
        result.Width = Math.Abs(result.X - iGoto);

        if (result.X < ColWidths[0])
        {
            result.X = ColWidths[0];
        }

        if (result.Right > RenderSize.Width)
        {
            result.Width = result.Right - RenderSize.Width + result.Width;
        }

        return result;
    }

    /// <summary>
    /// Sends an accepted value to the owner: the column, the row, the value as an integer (a
    /// number, a combo index or a colour) and as text.
    /// </summary>
    protected void PostChange(int c, int r, int lval, string str)
    {
        if (FOnPostChange != null)
        {
            FOnPostChange(this, c, r, lval, str);
        }
    }

    /// <summary>
    /// Asks the owner to drop the override at this cell; the value passed is 0 and the text is
    /// empty.
    /// </summary>
    public void RevertOverride(int c, int r)
    {
        if (FOnRevert != null)
        {
            FOnRevert(this, c, r, 0, string.Empty);
        }
    }

    protected override void RowHeightsChanged()
    {
        base.RowHeightsChanged();
    }

    /// <summary>
    /// Posts the edit of the cell that was just left, unless setup is under way, then lets the base
    /// grid finish the move. After that, the editor is loaded for the new cell and its tip is
    /// shown; PostInput uses inpCol and inpRow because Col and Row may already point at the new
    /// cell.
    /// </summary>
    protected override void SelectionMoved(TGridRect OldSel)
    {
        if (nSetup == 0)
        {
            PostInput();
        }

        base.SelectionMoved(OldSel);
        UpdateInput();
        DisplayTip();
    }

    /// <summary>
    /// Changes the header row height along with the value, e.g. a picture height of 32 makes row 0
    /// 18 + 32 = 50 px tall.
    /// </summary>
    protected void SetPicHeight(int h)
    {
        FPicHeight = h;
        RowHeights[0] = DefaultRowHeight + PicHeight;
    }

    /// <summary>
    /// After a scroll, the active editor is moved to the new on-screen rectangle of its cell, or to
    /// the stretched area for long strings.
    /// </summary>
    protected override void TopLeftChanged(TGridDrawInfo DrawInfo)
    {
        switch (InputMode)
        {
            case eInputMode.imEdit:
                if (mRowInfos[Row].RowType == eRowType.riLongString)
                {
                    FInplaceEdit.UpdateLoc(GetLongStringEditRect(Col, Row));
                }
                else
                {
                    FInplaceEdit.UpdateLoc(CellRect(Col, Row));
                }
                break;
            
            case eInputMode.imCombo:
                FInplaceCombo.UpdateLoc(CellRect(Col, Row));
                break;
            
            case eInputMode.imComboDyn:
                FInplaceCombo.UpdateLoc(CellRect(Col, Row));
                break;
            
            case eInputMode.imComboEx:
                FInplaceComboOD.UpdateLoc(CellRect(Col, Row));
                break;
        }

        InvalidateFirstLongString(DrawInfo);
    }

    /// <summary>
    /// Before a scroll, the active editor is invalidated so it is repainted at its new place.
    /// </summary>
    protected override void TopLeftChanging()
    {
        switch (InputMode)
        {
            case eInputMode.imEdit:
                FInplaceEdit.Invalidate();
                break;
            
            case eInputMode.imCombo:
                FInplaceCombo.Invalidate();
                break;
            
            case eInputMode.imComboDyn:
                FInplaceCombo.Invalidate();
                break;
            
            case eInputMode.imComboEx:
                FInplaceComboOD.Invalidate();
                break;
        }
    }

    protected TInplaceCombo InplaceCombo
    {
        get { return FInplaceCombo; }
    }

    #endregion
    /// <summary>
    /// Discards typed text: UpdateInput loads the editor again from the cell without posting.
    /// </summary>
    public void CancelInput()
    {
        UpdateInput();
    }

    public bool IsSettingUp()
    {
        return nSetup > 0;
    }

    /// <summary>
    /// Return is turned into Tab, so it moves to the next cell the way Tab does. Escape cancels the
    /// edit. Space acts on button, check box and colour rows. On long-string rows, Tab, Left and
    /// Right can step several columns at once.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        int previousApproachId;
        int denoughtTimesMustLoopThrough;
        int currentApproachId;
        int doesntrun;
        int loopCount;
        switch (e.Key)
        {
            case Key.Return:
                base.OnKeyDown(new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.Tab));
                break;
            
            case Key.Escape:
                CancelInput();
                break;
            
            case Key.Tab:
            case Key.Left:
            case Key.Right:
                // On long-string rows the base move is repeated while the column keeps the same
                // approach id. It stops when the column direction comes back to the starting value
                // or when it is the same as after the last step. If the first move already reaches
                // a new approach, no repeat happens.
                if (mRowInfos[Row].RowType == eRowType.riLongString)
                {
                    previousApproachId = mColInfos[Col].mColApproachId;
                    denoughtTimesMustLoopThrough = mColInfos[Col].mColDirection;
                    
                    base.OnKeyDown(e);
                    
                    currentApproachId = mColInfos[Col].mColApproachId;
                    doesntrun = mColInfos[Col].mColDirection;
                    loopCount = doesntrun;

                    while (currentApproachId == previousApproachId)
                    {
                        if (doesntrun == denoughtTimesMustLoopThrough)
                        {
                            break;
                        }

                        base.OnKeyDown(e);

                        currentApproachId = mColInfos[Col].mColApproachId;
                        doesntrun = mColInfos[Col].mColDirection;
                        if (doesntrun == loopCount) break;
                        loopCount = doesntrun;
                    }
                }
                else
                {
                    base.OnKeyDown(e);
                }

                break;
            
            case Key.Space:
                if (mRowInfos[Row].RowType == eRowType.riButton)
                {
                    if (mCellState[Col, Row] != eCellStat.csDisabled)
                    {
                        PostChange(Col, Row, 0, string.Empty);
                    }
                }
                else if (mRowInfos[Row].RowType == eRowType.riCheck)
                {
                    if (mCellState[Col, Row] != eCellStat.csDisabled)
                    {
                        // Toggles the check box: a value of 0 becomes 1, and any other value
                        // becomes 0. The new value is posted as both integer and text.
                        var tmpBool = dVal(Cells[Col, Row]) == 0;
                        PostChange(Col, Row, Convert.ToInt32(tmpBool), dStr(Convert.ToInt32(tmpBool)));
                    }
                }
                else if (mRowInfos[Row].RowType == eRowType.riColor)
                {
                    if (mCellState[Col, Row] != eCellStat.csDisabled)
                    {
                        SelectColor(Col, Row);
                    }
                }

                break;
            
            default:
                base.OnKeyDown(e);
                break;
        }
    }

    /// <summary>
    /// After a scroll moves the view, the current row and column are pulled back into the view: a
    /// cell above or left of it moves to the top row or left column, and one below or right of it
    /// moves to the last fully visible cell.
    /// </summary>
    protected override void ModifyScrollBar(ScrollBar ScrollBar, ScrollEventType ScrollCode, double Pos)
    {
        TGridDrawInfo DI = new TGridDrawInfo();
        base.ModifyScrollBar(ScrollBar, ScrollCode, Pos);
        if (nSetup == 0)
        {
            CalcDrawInfo(ref DI);
            if (Row < TopRow)
            {
                Row = TopRow;
            }
            else if (Row > DI.Vert.LastFullVisibleCell)
            {
                Row = DI.Vert.LastFullVisibleCell;
            }

            if (Col < LeftCol)
            {
                Col = LeftCol;
            }
            else
            {
                if (Col > DI.Horz.LastFullVisibleCell)
                {
                    Col = DI.Horz.LastFullVisibleCell;
                }
            }
        }
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        TGridCoord coord = new TGridCoord();
        TGridRect sel = new TGridRect();
        // A single left click on a header selects a range and returns without posting. The corner
        // selects every data row and column, a row label selects that whole row, and a column
        // header selects that whole column. The previous current cell is invalidated so it is
        // repainted.
        if (!DesignerProperties.GetIsInDesignMode(this) && e.ChangedButton == MouseButton.Left && e.ClickCount != 2)
        {
            coord = MouseCoord((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y);
            if (coord.X < FixedCols)
            {
                if (coord.Y < FixedRows)
                {
                    sel.Top = RowCount - 1;
                    sel.Bottom = 1;
                    sel.Left = ColCount - 1;
                    sel.Right = 1;
                    InvalidateCell(Col, Row);
                    Selection = sel;
                    return;
                }
                else
                {
                    sel.Left = ColCount - 1;
                    sel.Right = 1;
                    sel.Top = coord.Y;
                    sel.Bottom = coord.Y;
                    InvalidateCell(Col, Row);
                    Selection = sel;
                    return;
                }
            }
            else if (coord.Y < FixedRows)
            {
                sel.Top = RowCount - 1;
                sel.Bottom = 1;
                sel.Left = coord.X;
                sel.Right = coord.X;
                InvalidateCell(Col, Row);
                Selection = sel;
                return;
            }
        }

        // Any pending edit is posted before the base grid changes the selection.
        PostInput();

        // Outside double clicks, OnEnterGrid is raised and the base handling runs inside
        // SettingUp. The editor updates caused by the selection change are therefore held back,
        // and SettingUp(false) runs UpdateInput and the tip once. Exceptions from the base handler
        // are written to the project error log, so the counter is still decreased.
        if (!(e.ChangedButton == MouseButton.Left && e.ClickCount == 2))
        {
            FOnEnterGrid?.Invoke(this);
            SettingUp(true);
            try
            {
                base.OnMouseDown(e);
            }
            catch (Exception exception)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Exception", exception.Message);
            }

            SettingUp(false);
        }
    }

    /// <summary>
    /// Buttons, check boxes and colours act on a single left-button release over a data cell whose
    /// state is not disabled. OnMouseClick is then raised for any non-double click with the grid
    /// coordinates under the pointer, including header cells.
    /// </summary>
    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
        var tf = false;
        TGridCoord coord = new TGridCoord();
        base.OnMouseUp(e);

        if (!DesignerProperties.GetIsInDesignMode(this) && e.ChangedButton == MouseButton.Left && e.ClickCount != 2)
        {
            coord = MouseCoord((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y);
            if (coord.X >= FixedCols && coord.Y >= FixedRows)
            {
                switch (mRowInfos[coord.Y].RowType)
                {
                    case eRowType.riButton:
                        if (mCellState[coord.X, coord.Y] != eCellStat.csDisabled)
                        {
                            PostChange(coord.X, coord.Y, 0, string.Empty);
                        }

                        break;
                    
                    case eRowType.riCheck:
                        if (mCellState[coord.X, coord.Y] != eCellStat.csDisabled)
                        {
                            tf = dVal(Cells[coord.X, coord.Y]) == 0;
                            PostChange(Col, Row, Convert.ToInt32(tf), dStr(Convert.ToInt32(tf)));
                        }

                        break;
                    case eRowType.riColor:
                        if (mCellState[coord.X, coord.Y] != eCellStat.csDisabled)
                        {
                            SelectColor(coord.X, coord.Y);
                        }

                        break;
                }
            }
        }

        if (!DesignerProperties.GetIsInDesignMode(this) && e.ClickCount != 2)
        {
            coord = MouseCoord((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y);
            FOnMouseClick?.Invoke(this, coord.X, coord.Y, e.ChangedButton);
        }
    }

    /// <summary>
    /// Reads the active editor and commits its value to the cell at inpCol and inpRow, raising
    /// OnPostChange only when the text differs. The bInPost flag stops the re-entry that handlers
    /// or focus changes could cause, and every return path after it is set clears it again. Nothing
    /// is posted in imNone or imMulti.
    /// </summary>
    public void PostInput()
    {
        string s1 = string.Empty;
        var opt = 0;
        if (SimPropModel.bInPost)
        {
            return;
        }

        if (InputMode == eInputMode.imNone || InputMode == eInputMode.imMulti)
        {
            return;
        }

        SimPropModel.bInPost = true;
        if (InputMode == eInputMode.imEdit)
        {
            s1 = FInplaceEdit.Text;
            opt = 0;
            switch (mRowInfos[inpRow].RowType)
            {
                case eRowType.riString:
                case eRowType.riStringErr:
                case eRowType.riLongString:
                case eRowType.riMemo:
                    // Text longer than lMax is cut to its first lMax characters and a beep plays;
                    // for example, with lMax 10, 14 typed characters keep the first 10.
                    if (s1.Length > mRowInfos[inpRow].lMax)
                    {
                        s1 = s1.Remove(mRowInfos[inpRow].lMax + 1 - 1, s1.Length - mRowInfos[inpRow].lMax);
                        System.Media.SystemSounds.Beep.Play();
                    }

                    opt = 0;
                    break;
                case eRowType.riNumber:
                case eRowType.riDecimal:
                case eRowType.riOverride:
                case eRowType.riOverDec:
                case eRowType.riPercentOK:
                    // Clearing a number cell on a bMinMaxRed row, or clearing an override row,
                    // reverts the override instead of posting a value.
                    if (mRowInfos[inpRow].bMinMaxRed && s1 == string.Empty)
                    {
                        RevertOverride(inpCol, inpRow);
                        SimPropModel.bInPost = false;
                        return;
                    }

                    if (mRowInfos[inpRow].RowType == eRowType.riOverride || mRowInfos[inpRow].RowType == eRowType.riOverDec)
                    {
                        if (s1 == string.Empty)
                        {
                            RevertOverride(inpCol, inpRow);
                            SimPropModel.bInPost = false;
                            return;
                        }

                        // An override cell left at the calculated value that UpdateInput stored is
                        // not posted, so it does not become an override.
                        if (s1 == Convert.ToString(FInplaceEdit.calcedVal))
                        {
                            SimPropModel.bInPost = false;
                            return;
                        }
                    }

                    // The text is parsed with the row's decimals and limits, a beep plays on a
                    // parse error, and the result is clamped to lMin and lMax with a beep; for
                    // example, with lMax 100 an entry giving 150 becomes 100. Every type except
                    // riPercentOK is then formatted back from the clamped number.
                    opt = GetLong(s1, mRowInfos[inpRow].nDecimals, mRowInfos[inpRow].lMin, mRowInfos[inpRow].lMax, out var errors);
                    if (errors)
                    {
                        System.Media.SystemSounds.Beep.Play();
                    }

                    if (opt > mRowInfos[inpRow].lMax)
                    {
                        opt = mRowInfos[inpRow].lMax;
                        System.Media.SystemSounds.Beep.Play();
                    }
                    else if (opt < mRowInfos[inpRow].lMin)
                    {
                        opt = mRowInfos[inpRow].lMin;
                        System.Media.SystemSounds.Beep.Play();
                    }

                    if (mRowInfos[inpRow].RowType != eRowType.riPercentOK)
                    {
                        s1 = formatDecL(opt, mRowInfos[inpRow].nDecimals);
                    }

                    // When the formatted value equals the current cell text, nothing is posted;
                    // only the editor shows the formatted text.
                    if (s1 == GetEditText(inpCol, inpRow))
                    {
                        SimPropModel.bInPost = false;
                        FInplaceEdit.Text = s1;
                        return;
                    }

                    break;
            }

            if (s1 != Cells[inpCol, inpRow])
            {
                Cells[inpCol, inpRow] = s1;
                PostChange(inpCol, inpRow, opt, s1);
            }
        }

        if (InputMode == eInputMode.imCombo)
        {
            // Fixed combos post the selected index as the integer value; dynamic combos post 0
            // with the text.
            s1 = FInplaceCombo.Text;
            if (s1 != Cells[inpCol, inpRow])
            {
                Cells[inpCol, inpRow] = s1;
                opt = FInplaceCombo.SelectedIndex;
                PostChange(inpCol, inpRow, opt, s1);
            }
        }

        if (InputMode == eInputMode.imComboDyn)
        {
            s1 = FInplaceCombo.Text;
            if (s1 != Cells[inpCol, inpRow])
            {
                Cells[inpCol, inpRow] = s1;
                PostChange(inpCol, inpRow, 0, s1);
            }
        }

        if (InputMode == eInputMode.imComboEx)
        {
            s1 = FInplaceComboOD.Text;
            if (s1 != Cells[inpCol, inpRow])
            {
                Cells[inpCol, inpRow] = s1;
                opt = FInplaceComboOD.SelectedIndex;
                PostChange(inpCol, inpRow, opt, s1);
            }
        }

        SimPropModel.bInPost = false;
    }

    /// <summary>
    /// Opens the colour picker to the right of the cell, centred on the cell top. If it would pass
    /// the right edge of the primary screen, it opens to the left of the cell. When the picker
    /// returns true, the chosen colour is stored as an integer in the cell and posted.
    /// </summary>
    public void SelectColor(int Col, int Row)
    {
        Rect rc = new Rect();
        Point pt = new Point();
        SynColorSelFrm ColorSelFrm = new SynColorSelFrm();
        ColorSelFrm = new SynColorSelFrm();
        var tmpColor = IntToColor(dVal(Cells[Col, Row]));
        rc = CellRect(Col, Row);
        ColorSelFrm.SetGridOrdering(TGridOrdering.go13x24);
        pt.X = rc.Right;
        pt.Y = rc.Y - ColorSelFrm.Height / 2;
        pt = PointToScreen(pt);
        if (pt.X + ColorSelFrm.Width > SystemParameters.PrimaryScreenWidth)
        {
            pt.X = rc.X - ColorSelFrm.Width;
            pt.Y = rc.Y - ColorSelFrm.Height / 2;
            pt = PointToScreen(pt);
        }

        if (ColorSelFrm.Show2(ref tmpColor, TGridOrdering.go13x24, pt))
        {
            Cells[Col, Row] = dStr(ColorExtensions.ColorToInt(tmpColor));
            PostChange(Col, Row, ColorExtensions.ColorToInt(tmpColor), Cells[Col, Row]);
        }

        ColorSelFrm = null;
    }

    /// <summary>
    /// Stores an integer value as cell text, formatted by the row type. A disabled or output state
    /// overrides the row type, so disabled cells become empty and output cells are formatted as
    /// decimals. The cell is refreshed when the text changed, the row has bMinMaxRed, or the state
    /// changed. The editor is loaded again if it is showing this cell.
    /// </summary>
    public void SetCellLong(int c, int r, int ldata, eCellStat cellStat)
    {
        bool bChanged = false;
        eRowType tType = 0;
        string str = string.Empty;
        tType = mRowInfos[r].RowType;
        bChanged = !(mCellState[c, r] == cellStat);
        mCellState[c, r] = cellStat;
        if (cellStat == eCellStat.csDisabled)
        {
            tType = eRowType.riDisabled;
        }
        else if (cellStat == eCellStat.csOutput)
        {
            tType = eRowType.riOutput;
        }

        switch (tType)
        {
            case eRowType.riNumber:
            case eRowType.riCheck:
            case eRowType.riColor:
                str = dStr(ldata);
                break;
            
            case eRowType.riDecimal:
            case eRowType.riPercentOK:
                str = formatDecL(ldata, mRowInfos[r].nDecimals);
                break;
            
            case eRowType.riOverride:
            case eRowType.riOverDec:
                // Override rows hold an Overridable value packed in the integer; the cell becomes
                // csOverride when the value is marked overridden or that state was asked for, and
                // csNormal otherwise.
                Overridable ov = IntToOverridable(ldata);
                str = formatDecL(OverridableToInt(ov), mRowInfos[r].nDecimals);
                if (DataIsOverridden(ov) || cellStat == eCellStat.csOverride)
                {
                    mCellState[c, r] = eCellStat.csOverride;
                }
                else
                {
                    mCellState[c, r] = eCellStat.csNormal;
                }

                break;
            
            case eRowType.riCombo:
                // riCombo values are indices into the row's ComboValues, and the matching text is
                // stored.
                str = mRowInfos[r].ComboValues[ldata];
                break;
            
            case eRowType.riComboEx:
                str = dStr(ldata);
                break;
            
            case eRowType.riOutput:
                str = formatDecL(ldata, mRowInfos[r].nDecimals);
                break;
            
            case eRowType.riDisabled:
                str = string.Empty;
                break;
        }

        if ((Cells[c, r] != str || mRowInfos[r].bMinMaxRed) | bChanged)
        {
            Cells[c, r] = str;
            if (nSetup == 0 && InputMode != eInputMode.imNone)
            {
                if (r == inpRow)
                {
                    if (c == inpCol)
                    {
                        UpdateInput();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the text and state as given, with no formatting, and loads the editor again if it is
    /// showing this cell.
    /// </summary>
    public void SetCellString(int c, int r, string strData, eCellStat cellStat)
    {
        string str = string.Empty;
        mCellState[c, r] = cellStat;
        str = strData;
        Cells[c, r] = str;
        if (nSetup == 0 && InputMode != eInputMode.imNone)
        {
            if (r == inpRow)
            {
                if (c == inpCol)
                {
                    UpdateInput();
                }
            }
        }
    }

    /// <summary>
    /// Replaces the column info and repaints the column header only when the slot was empty or the
    /// label, picture id or back colour changed.
    /// </summary>
    public void SetColInfo(TColInfo colinfo, int Col)
    {
        var mustRefreshCol = false;
        mustRefreshCol = false;
        if (mColInfos[Col] == null)
        {
            mustRefreshCol = true;
        }
        else if (mColInfos[Col].mColLabel != colinfo.mColLabel)
        {
            mustRefreshCol = true;
        }
        else if (mColInfos[Col].mColPictureId != colinfo.mColPictureId)
        {
            mustRefreshCol = true;
        }
        else if (mColInfos[Col].mColBackColor != colinfo.mColBackColor)
        {
            mustRefreshCol = true;
        }

        mColInfos[Col] = null;
        mColInfos[Col] = colinfo;
        if (mustRefreshCol)
        {
            InvalidateCell(Col, 0);
        }
    }

    /// <summary>
    /// Replaces the row info and repaints its label cell. If the fixed combo is open on this row,
    /// its items are rebuilt from the new ComboValues and the selection is set to the entry
    /// matching the cell text, or to the last entry if none matches. An open owner-drawn combo is
    /// rebuilt with the new number of choices for its column.
    /// </summary>
    public void SetRowInfo(TRowInfo rowinfo, int Row)
    {
        int i = 0;
        mRowInfos[Row] = null;
        mRowInfos[Row] = rowinfo;
        InvalidateCell(0, Row);
        if (inpRow == Row && InputMode == eInputMode.imCombo)
        {
            FInplaceCombo.Items.Clear();
            for (i = 0; i <= mRowInfos[Row].lMax - 1; i++)
            {
                FInplaceCombo.Items.Add(mRowInfos[Row].ComboValues[i]);
            }

            FInplaceCombo.SelectedIndex = mRowInfos[Row].lMax - 1;

            for (i = 0; i <= mRowInfos[Row].lMax - 1; i++)
            {
                if (mRowInfos[Row].ComboValues[i] == GetEditText(Col, Row))
                {
                    FInplaceCombo.SelectedIndex = i;
                    break;
                }
            }
        }

        if (inpRow == Row && InputMode == eInputMode.imComboEx)
        {
            FInplaceComboOD.Items.Clear();
            for (i = 0; i <= mRowInfos[Row].ComboEXChoices[inpCol] - 1; i++)
            {
                TInplaceComboItem itm = new TInplaceComboItem();
                itm.Content = dStr(i);
                FInplaceComboOD.Items.Add(itm);
            }
        }
    }

    /// <summary>
    /// Calls must be paired, with true before and false after, because the counter nests. When it
    /// drops back to zero, the editor is brought up to date and the tip is shown if the parent form
    /// is visible.
    /// </summary>
    public void SettingUp(bool bIn)
    {
        if (bIn)
        {
            nSetup = nSetup + 1;
        }
        else
        {
            nSetup = nSetup - 1;
        }

        if (nSetup == 0)
        {
            UpdateInput();
            if (VisualExtensions.GetParentForm(this)?.IsVisible ?? false)
            {
                DisplayTip();
            }
        }
    }

    public TInplaceCombo InplaceComboOD
    {
        get { return FInplaceComboOD; }
    }

    public Color CalcedCol
    {
        get { return FCalcedCol; }
        set { FCalcedCol = value; }
    }

    public Color DisabledColor
    {
        get { return FDisabledCol; }
        set { FDisabledCol = value; }
    }

    public Color EvenRowCol
    {
        get { return FEvenRowCol; }
        set { FEvenRowCol = value; }
    }

    /// <summary>
    /// Reading uses DoesHaveFocus, which also checks the owner window and the editors; writing sets
    /// only the stored flag.
    /// </summary>
    public bool HasFocus
    {
        get { return DoesHaveFocus(); }
        set { FHasFocus = value; }
    }

    public TCopyRectEvent OnCopyPic
    {
        get { return FOnCopyPic; }
        set { FOnCopyPic = value; }
    }

    public TStringEvent OnDisplayTip
    {
        get { return FOnDisplayTip; }
        set { FOnDisplayTip = value; }
    }

    public TDrawCellItemEvent OnDrawCell
    {
        get { return FOnDrawCell; }
        set { FOnDrawCell = value; }
    }

    public TNotifyEvent OnEnterGrid
    {
        get { return FOnEnterGrid; }
        set { FOnEnterGrid = value; }
    }

    public TGetStringsEvent OnGetStrings
    {
        get { return FOnGetStrings; }
        set { FOnGetStrings = value; }
    }

    public TRangeEvent OnIsInRange
    {
        get { return FOnIsInRange; }
        set { FOnIsInRange = value; }
    }

    public object OnKeyPress { get; set; }

    public TCellEvent OnMouseClick
    {
        get { return FOnMouseClick; }
        set { FOnMouseClick = value; }
    }

    public TGridEvent OnPostChange
    {
        get { return FOnPostChange; }
        set { FOnPostChange = value; }
    }

    public TGridEvent OnRevert
    {
        get { return FOnRevert; }
        set { FOnRevert = value; }
    }

    public Color OutputColor
    {
        get { return FOutputCol; }
        set { FOutputCol = value; }
    }

    public Color OveriddenCol
    {
        get { return FOveriddenCol; }
        set { FOveriddenCol = value; }
    }

    /// <summary>
    /// Setting this also resizes header row 0 through SetPicHeight.
    /// </summary>
    public int PicHeight
    {
        get { return FPicHeight; }
        set { SetPicHeight(value); }
    }

    public Color RowZeroCol
    {
        get { return FRowZeroCol; }
        set { FRowZeroCol = value; }
    }

    /// <summary>
    /// Signature of the local text-drawing routine in DrawCell; it takes column, row, cell
    /// rectangle and draw state.
    /// </summary>
    private delegate void DrawCell_DrawCellText(int DrawCellText_ACol, int DrawCellText_ARow, RectangleGeometry DrawCellText_ARect, SetOf<TGridDrawStateEnum> DrawCellText_AState);
}
#pragma warning restore CS0472
