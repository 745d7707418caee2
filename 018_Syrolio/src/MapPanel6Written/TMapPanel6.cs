// Written for issue 14 (declared nowhere): the map panel of 018 (UMapPanel6), base of TLiveBackgroundMapPanel.
// Only what its callers use: one drawing canvas per raster effect (the effects mimic GDI's R2_NOT,
// R2_XORPEN and R2_NOTXORPEN over the background), shown above the panel's other children;
// the XOR drawing of a rubber-band line; Resize, which starts the drawings over for the new size.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using linecalc6;
using Syrolio.Effects;
using static linecalc6.linecalc6Unit;

namespace MapPanel6
{
    public class TMapPanel6 : Canvas
    {
        public readonly Dictionary<DrawingEffect, DrawingCanvas> canvases = new Dictionary<DrawingEffect, DrawingCanvas>();

        public TMapPanel6()
        {
            ClipToBounds = true;
            AddCanvas(DrawingEffect.None, null);
            AddCanvas(DrawingEffect.NotXorPen, new R2NotXorPenEffect());
            AddCanvas(DrawingEffect.XorPen, new R2XorPenEffect());
            AddCanvas(DrawingEffect.Not, new R2NotEffect());
        }

        private void AddCanvas(DrawingEffect aKind, BackgroundEffect aEffect)
        {
            var drawing = new DrawingGroup();
            var host = new Image { Source = new DrawingImage(drawing), Stretch = Stretch.None, IsHitTestVisible = false };
            if (aEffect != null)
            {
                host.Effect = aEffect;
            }
            Children.Add(host);
            canvases[aKind] = new DrawingCanvas(aEffect, drawing);
        }

        /// <summary>The panel's size changed: what was drawn for the old size is cleared.</summary>
        public virtual void Resize(object sender, SizeChangedEventArgs e)
        {
            foreach (DrawingCanvas canvas in canvases.Values)
            {
                canvas.Canvas.Children.Clear();
            }
        }

        /// <summary>Draws a line in XOR (NOT XOR pen) mode: drawn twice, it is gone.</summary>
        public virtual void DrawLineXOR2(WorldInfo wi, LineInfo li, int wid)
        {
            wid = (int)Math.Round((double)(wid * wi.mWorldToOutputMul) / wi.mWorldToOutputDiv, MidpointRounding.ToEven);
            if (wid <= 0)
                wid = 1;

            wi.mWorldOutputHandle.pen = new Pen(Brushes.Black, wid);
            wi.mWorldOutputHandle.canvas = canvases[DrawingEffect.NotXorPen];

            DrawWorldLine(wi, li);
        }
    }
}
