using System;

namespace SynDelphiCustomGridUnit
{
    public delegate void TDrawCellEvent(Object Sender, int Col, int Row, System.Windows.Media.RectangleGeometry Rect, AdditionalClasses.SetOf<TGridDrawStateEnum> State, System.Windows.Media.DrawingContext drawingContext);
}
