/*
 * Supplies the enums, selection record and event delegates for a grid of rows. Each row has a
 * type, an input mode, a cell status and a data source. Handlers receive column c and row r so
 * they can draw cells, supply strings, check ranges or report edits.
 */
using AdditionalClasses;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using MainViewInterface;

using SynSignalsBoxUnit;
using SynDefaultsUnit;
using GrapHelpUnit;

namespace SynPropUnit
{
    public enum eCellStat
    {
        csDisabled,
        csNormal,
        csOutput,
        csOverride
    }

    public enum eInputMode
    {
        imNone,
        imCombo,
        imEdit,
        imMulti,
        imComboEx,
        imComboDyn
    }

    public enum eRowDataSource
    {
        rdsNone,
        rdsNetwork,
        rdsScenario,
        rdsMixedControlType
    }

    /// <summary>
    /// Has 18 members numbered 0 to 17; riString is the default.
    /// </summary>
    public enum eRowType
    {
        riString,
        riNumber,
        riDecimal,
        riCombo,
        riOutput,
        riDisabled,
        riOverride,
        riOverDec,
        riComboEx,
        riPercentOK,
        riComboEdit,
        riComboDyn,
        riStringErr,
        riButton,
        riCheck,
        riLongString,
        riMemo,
        riColor
    }

    public enum eScenarioMarkerType
    {
        smtNone,
        smtShared,
        smtScenario,
        smtMixedControlType
    }

    internal struct TSelection
    {
        public int StartPos;
        public int EndPos;
    }

    public delegate void TCellEvent(object Sender, int c, int r, MouseButton btn);
    public delegate void TCopyMarkerEvent(object Sender, Rect rct, DrawingContext canvas, eRowDataSource aRowDataSource);
    public delegate void TCopyRectEvent(object Sender, Rect rct, DrawingContext canvas, int b);
    public delegate void TDrawCellItemEvent(DrawingContext canv, int c, int r, int itm, RectangleGeometry Rect, SetOf<TOwnerDrawState> State);
    public delegate void TGetStringsEvent(object Sender, int c, int r, TStrings strngs);
    public delegate void TGridEvent(object Sender, int c, int r, int ldata, string data);
    /// <summary>
    /// The handler sets bOK through the ref parameter, which hands its verdict on ldata back to the
    /// caller.
    /// </summary>
    public delegate void TRangeEvent(object Sender, int c, int r, int ldata, ref bool bOK);
    /// <summary>
    /// Tip is passed by ref so a handler can replace the text the caller then uses.
    /// </summary>
    public delegate void TStringEvent(object Sender, ref string Tip);
}
