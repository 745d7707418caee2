// The map windows' background drawing on the program's drawing surface (used by the map, bitmap and print callers):
// the project's background objects (images, DXF drawings, shape files, offline Bing tiles) under the network, and
// the cached stroke styles of the pens the map window widens curves with.
using System;
using System.Collections.Generic;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Common.SupportClasses
{
    public partial class Direct2DImage
    {
        /// <summary>
        /// Stroke styles are made from the factory, not the render target, so DisposeTarget does
        /// not clear them and they outlive Resize.
        /// </summary>
        private readonly Dictionary<StrokeStyleProperties, StrokeStyle> mStrokeStyles = new Dictionary<StrokeStyleProperties, StrokeStyle>();

        // The stroke style of a pen's dash and caps, made once per surface.
        public StrokeStyle GetStrokeStyle(StrokeStyleProperties properties)
        {
            // Equal properties share one style.
            if (!mStrokeStyles.TryGetValue(properties, out StrokeStyle style))
            {
                style = new StrokeStyle(D2dFactory, properties);
                mStrokeStyles.Add(properties, style);
            }
            return style;
        }

        // The background objects of the list that are shown: drawings (DXF, shape files) as their scenes, pictures in
        // their rectangle when bitmaps are visible. Offline Bing tiles are drawn only with bShowBingTiles (the map
        // passes which Bing map is on); bUsingBing tells whether any was drawn (the copyright goes under them).
        public void PaintBackObjList(SimBackObjList list, WorldInfo wi, bool isMetric, string defaultFolder, bool bShowBingTiles,
            bool bBitmapVisible, ref bool bUsingBing, WPFBackObjectsManager manager)
        {
            // This is reset first, so the early return reports that no Bing tile was drawn.
            bUsingBing = false;
            if (list == null || manager == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                TBackObj backObj = list.GetBackObj(i);
                bool isBing = backObj.IsBing();
                // Hidden objects, and Bing tiles while Bing is off, are skipped before their
                // graphics object is fetched.
                if (backObj.mBackObjHide || (isBing && !bShowBingTiles))
                {
                    continue;
                }
                var graphics = (WPFBackgroundObject)manager.GetGraphicsObject(backObj);
                // Drawings are painted even when bitmaps are hidden; bBitmapVisible only gates
                // pictures.
                if (backObj.mBackObjType == eBackType.btDXF || backObj.mBackObjType == eBackType.btSHP)
                {
                    PaintBackObj(wi, isMetric, backObj.mBackObjFilename, graphics);
                    continue;
                }
                if (!bBitmapVisible)
                {
                    continue;
                }
                if (graphics.BackObjPicture == null)
                {
                    // The picture is loaded on first use. If the load fails, the picture stays
                    // null, the object is skipped, and the load is tried again on the next paint.
                    graphics.LoadBackObjPicture(defaultFolder);
                }
                if (graphics.BackObjPicture == null || backObj.mBackObjHide)
                {
                    continue;
                }
                // The corners are rounded to whole world units before they are converted to output
                // coordinates.
                var rect = new RawRectangleF(
                    LineCalcGraphics.WorldToOutputX(wi, (int)Math.Round(backObj.BackObjLeft)),
                    LineCalcGraphics.WorldToOutputY(wi, (int)Math.Round(backObj.BackObjTop)),
                    LineCalcGraphics.WorldToOutputX(wi, (int)Math.Round(backObj.BackObjRight)),
                    LineCalcGraphics.WorldToOutputY(wi, (int)Math.Round(backObj.BackObjBottom)));
                using (SharpDX.Direct2D1.Bitmap bitmap = WPFToDirect2DBitmap(graphics.BackObjPicture))
                {
                    D2dContext.DrawBitmap(bitmap, rect, 1f, BitmapInterpolationMode.Linear);
                }
                // This is set only after a picture was actually drawn, so Bing tiles that failed
                // to load do not count.
                bUsingBing |= isBing;
            }
        }

        // A drawing background (DXF or shape file) as its scene; read from its file the first time.
        public void PaintBackObj(WorldInfo wi, bool isMetric, string fileName, WPFBackgroundObject graphics)
        {
            if (graphics.BackObjScene == null && !string.IsNullOrEmpty(fileName))
            {
                // The readers take only isMetric, so the file name is put on the model before
                // reading.
                graphics.Model.mBackObjFilename = fileName;
                if (graphics.Model.mBackObjType == eBackType.btSHP)
                {
                    graphics.ReadBackObjFromSHP(isMetric);
                }
                else
                {
                    graphics.ReadBackObjFromDXF(isMetric);
                }
            }
            // If reading gave no scene, nothing is drawn.
            graphics.BackObjScene?.PaintScene(wi, this, 13, System.Windows.Media.Colors.Transparent);
        }
    }
}
