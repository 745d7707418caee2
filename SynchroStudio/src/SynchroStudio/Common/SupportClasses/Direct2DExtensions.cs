using System;
using System.Windows.Media.Imaging;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    // Direct2D helpers of the drawing (used by SimCanvas, which places figures and rotated text by composing a
    // transform with the target's current one).
    public static class Direct2DExtensions
    {
        // a then b (row vectors, as Direct2D applies its 3x2 matrices).
        public static RawMatrix3x2 Multiply(RawMatrix3x2 a, RawMatrix3x2 b)
        {
            // The product applies a first, then b. Example: a moves by (10, 0) and b scales by 2,
            // so the translation row is (20, 0): the origin goes to 10, then to 20.
            return new RawMatrix3x2(
                a.M11 * b.M11 + a.M12 * b.M21,
                a.M11 * b.M12 + a.M12 * b.M22,
                a.M21 * b.M11 + a.M22 * b.M21,
                a.M21 * b.M12 + a.M22 * b.M22,
                a.M31 * b.M11 + a.M32 * b.M21 + b.M31,
                a.M31 * b.M12 + a.M32 * b.M22 + b.M32);
        }
    
        // A picture drawn with its top-left corner at a world point, each pixel pixelSize world units wide (the bitmap
        // window shows an image in its own pixels).
        public static void DrawBitmap(WorldInfo wi, Direct2DImage image, PointInfo origin, double pixelSize, BitmapSource picture)
        {
            // With no picture, nothing is drawn.
            if (picture == null)
            {
                return;
            }
            // World y grows upward, so the bottom edge is origin.y minus the height. Sizes are
            // rounded to whole world units: 200 pixels at 1.5 units each span 300.
            var rect = new RawRectangleF(
                LineCalcGraphics.WorldToOutputX(wi, origin.x),
                LineCalcGraphics.WorldToOutputY(wi, origin.y),
                LineCalcGraphics.WorldToOutputX(wi, origin.x + (int)Math.Round(picture.PixelWidth * pixelSize)),
                LineCalcGraphics.WorldToOutputY(wi, origin.y - (int)Math.Round(picture.PixelHeight * pixelSize)));
            // A new Direct2D bitmap is made on every call and released once it has been drawn.
            using (SharpDX.Direct2D1.Bitmap bitmap = image.WPFToDirect2DBitmap(picture))
            {
                image.D2dContext.DrawBitmap(bitmap, rect, 1f, SharpDX.Direct2D1.BitmapInterpolationMode.Linear);
            }
        }
    }
}
