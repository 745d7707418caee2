/*
 * Defines the map panel's interaction states and the event signatures through which it reports
 * mouse actions, zooming, panning, status text, coordinates and highlight drawing. An eLineStat
 * value names the current step of a mouse operation and is passed to several handlers.
 */
using comboup;
using Syrolio.Properties;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using linecalc6;
using Syrolio.Effects;

namespace MapPanel6
{
    public enum eLineStat {
        lsReady,
        lsMove1,
        lsMove2,
        lsAddInt,
        lsAddLink,
        lsAddLink2,
        lsTrans1,
        lsAddLinkb,
        lsMove1b,
        lsZoomBox1,
        lsZoomBox2,
        lsRubberBand,
        lsRubberBand2,
        lsHotSpot,
        lsMoveDiagram,
        lsMovingDiagram,
        lsGunshot,
        lsSetCurve1,
        lsSetCurve2,
        lsCurvePoint,
        lsPan,
        lsPanDrag,
        lsMoveStreetName,
        lsMoveVolDiagram,
        lsDevBox1,
        lsDevBox2
    }
    /// <summary>
    /// The rectangle and unView are passed by ref, so the handler writes the extents back for the
    /// sender to use.
    /// </summary>
    public delegate void TFindExtsEvent(Object Sender, ref linecalc6.RectInfo r, ref int unView);
    /// <summary>
    /// The state and the status text are both passed by ref, so the handler can move the panel to
    /// another eLineStat step and replace the message.
    /// </summary>
    public delegate void THotStopEvent(Object Sender, linecalc6.PointInfo pt, ref eLineStat ls, Boolean bOff, ref String stat);
    /// <summary>
    /// Handlers receive the world-coordinate point and the device point together, so they do not
    /// need to convert between the two.
    /// </summary>
    public delegate void TMapMouseDownEvent(Object Sender, eLineStat ls, MouseButton Button, linecalc6.PointInfo pt, System.Windows.Point devPt);
    public delegate void TNetworkPanningEvent(object aSender, int aDx, int aDy);
    public delegate void TOnRubberEvent(Object Sender, linecalc6.LineInfo liAdding);
    public delegate void TSetStatusEvent(Object Sender, eLineStat ls, String stat, System.Windows.Media.Color clr, Boolean bSetStat);
    public delegate void TShowCoordsEvent(Object Sender, linecalc6.PointInfo pt);
    public delegate void TXORHighlightsEvent(Object Sender, linecalc6.WorldInfo wi, eLineStat ls, linecalc6.LineInfo liAdding);
    public delegate void TZoomMapEvent(Object Sender, linecalc6.PointInfo pt, Int32 scle);
}
