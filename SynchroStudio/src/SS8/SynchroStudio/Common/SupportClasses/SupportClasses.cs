/*
 * Wraps a WPF DrawingGroup in a small value type that exposes it through the settable Canvas
 * property.
 */
using SynchroStudioCore.Common.SupportClasses;
using System.Windows;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
    public struct DrawingCanvas
    {
        public DrawingGroup Canvas { get; set; }

        public DrawingCanvas(DrawingGroup canvas)
        {
            Canvas = canvas;
        }
    }

}
