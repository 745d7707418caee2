/*
 * Callback that draws the cell at Col and Row into a WPF DrawingContext, given its rectangle
 * geometry and a set of draw states.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    public delegate void TDrawCellEvent(Object Sender, int Col, int Row, System.Windows.Media.RectangleGeometry Rect, SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TGridDrawStateEnum> State, System.Windows.Media.DrawingContext drawingContext);
}
