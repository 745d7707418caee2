// Direct2DImage: the program's drawing surface (used by the map panel, the map, report and SimTraffic pictures,
// Scene.PaintScene and SimCanvas). A renderer: the callers draw through Direct2D with SharpDX (the served NuGet
// packages SharpDX/SharpDX.Direct2D1); here D2dContext is a render target over a WIC bitmap (Direct2D's software
// path, no Direct3D device), and FinishDraw copies its pixels into CanvasImage, the WPF bitmap the panel or the print
// preview shows. Effects (rubber bands, selections) are drawn on the same target between BeginDrawEffects and
// FinishDrawEffects. Direct2D is Windows' own: like WPF it compiles here and runs on Windows.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PathGeometry = SharpDX.Direct2D1.PathGeometry;
using SolidColorBrush = SharpDX.Direct2D1.SolidColorBrush;
using PathFigure = System.Windows.Media.PathFigure;
using PathSegment = System.Windows.Media.PathSegment;
using PolyLineSegment = System.Windows.Media.PolyLineSegment;
using LineSegment = System.Windows.Media.LineSegment;
using System.Windows.Media.Imaging;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using D2DBitmap = SharpDX.Direct2D1.Bitmap;
using D2DFactory = SharpDX.Direct2D1.Factory;
using DWriteFactory = SharpDX.DirectWrite.Factory;
using TextFormat = SharpDX.DirectWrite.TextFormat;
using WicBitmap = SharpDX.WIC.Bitmap;
using WicFactory = SharpDX.WIC.ImagingFactory;

namespace SynchroStudio.Common.SupportClasses
{
    public partial class Direct2DImage : IDisposable
    {
        /// <summary>
        /// Brushes belong to the render target, so DisposeTarget releases and clears them.
        /// </summary>
        private readonly Dictionary<System.Windows.Media.Color, SolidColorBrush> mBrushes = new Dictionary<System.Windows.Media.Color, SolidColorBrush>();
        /// <summary>
        /// Text formats belong to the DirectWrite factory and are kept across Resize.
        /// </summary>
        private readonly Dictionary<FontParameters, TextFormat> mFonts = new Dictionary<FontParameters, TextFormat>();
        private WicFactory mWicFactory;
        private WicBitmap mWicBitmap;
        /// <summary>
        /// This pairs BeginDraw with EndDraw; Direct2D rejects a second BeginDraw or an EndDraw
        /// without one.
        /// </summary>
        private bool mDrawing;

        public D2DFactory D2dFactory { get; private set; }
        public DWriteFactory DirectWriteFactory { get; private set; }
        public RenderTarget D2dContext { get; private set; }
        public StrokeStyle DefaultStrokeStyle { get; private set; }
        // What the surface shows once drawn (FinishDraw).
        public WriteableBitmap CanvasImage { get; private set; }
        public DpiScale Dpi { get; private set; }
        public bool IsForPrinting { get; private set; }
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        // width/height in device-independent pixels; the surface has dpi times as many pixels. Drawing starts at once.
        public Direct2DImage(DpiScale dpi, double width, double height, bool forPrinting)
        {
            Dpi = dpi;
            IsForPrinting = forPrinting;
            // a Direct2D 1.1 factory: its WIC render target is also a device context (bitmaps of type Bitmap1)
            D2dFactory = new SharpDX.Direct2D1.Factory1();
            DirectWriteFactory = new DWriteFactory();
            mWicFactory = new WicFactory();
            // Round caps and joins. The style is made from the factory, so it survives Resize.
            DefaultStrokeStyle = new StrokeStyle(D2dFactory, new StrokeStyleProperties { StartCap = CapStyle.Round, EndCap = CapStyle.Round, LineJoin = LineJoin.Round });
            Resize(width, height);
        }

        // A new surface of the given size (the panel resized); what was drawn is dropped.
        public void Resize(double width, double height)
        {
            // An open drawing is ended before the target it belongs to is released.
            if (mDrawing)
            {
                D2dContext.EndDraw();
                mDrawing = false;
            }
            DisposeTarget();
            // Pixel sizes round up: 100.2 DIP at scale 1.5 is 151 pixels. The minimum of 1 keeps a
            // zero-sized panel valid.
            PixelWidth = Math.Max(1, (int)Math.Ceiling(width * Dpi.DpiScaleX));
            PixelHeight = Math.Max(1, (int)Math.Ceiling(height * Dpi.DpiScaleY));
            // Premultiplied BGRA matches the Pbgra32 of CanvasImage, so FinishDraw copies bytes
            // without conversion.
            mWicBitmap = new WicBitmap(mWicFactory, PixelWidth, PixelHeight, SharpDX.WIC.PixelFormat.Format32bppPBGRA, SharpDX.WIC.BitmapCreateCacheOption.CacheOnLoad);
            // At 96 times the scale, callers draw in DIPs: at scale 1.5 the target is 144 DPI, and
            // 100 DIP is 150 pixels.
            var props = new RenderTargetProperties(RenderTargetType.Default,
                new SharpDX.Direct2D1.PixelFormat(SharpDX.DXGI.Format.B8G8R8A8_UNorm, SharpDX.Direct2D1.AlphaMode.Premultiplied),
                (float)(96 * Dpi.DpiScaleX), (float)(96 * Dpi.DpiScaleY), RenderTargetUsage.None, FeatureLevel.Level_DEFAULT);
            D2dContext = new WicRenderTarget(D2dFactory, mWicBitmap, props);
            CanvasImage = new WriteableBitmap(PixelWidth, PixelHeight, 96 * Dpi.DpiScaleX, 96 * Dpi.DpiScaleY, PixelFormats.Pbgra32, null);
            BeginDraw();
        }

        public void BeginDraw()
        {
            // Calling it while already drawing does nothing.
            if (mDrawing) return;
            D2dContext.BeginDraw();
            mDrawing = true;
        }

        // Ends the drawing and shows it: the target's pixels go to CanvasImage.
        public void FinishDraw()
        {
            // Without an open drawing this does nothing, and CanvasImage keeps its last picture.
            if (!mDrawing) return;
            D2dContext.EndDraw();
            mDrawing = false;
            // The back buffer may be written only while locked; Unlock in finally is always
            // reached. The dirty rect covers the whole bitmap, so WPF redraws all of it.
            CanvasImage.Lock();
            try
            {
                mWicBitmap.CopyPixels(CanvasImage.BackBufferStride, CanvasImage.BackBuffer, CanvasImage.BackBufferStride * PixelHeight);
                CanvasImage.AddDirtyRect(new Int32Rect(0, 0, PixelWidth, PixelHeight));
            }
            finally
            {
                CanvasImage.Unlock();
            }
        }

        // Effects are drawn over what the surface holds and shown at once.
        public void BeginDrawEffects()
        {
            // Nothing is cleared, so effects land on top of what the target already holds.
            BeginDraw();
        }

        public void FinishDrawEffects()
        {
            FinishDraw();
        }

        public SharpDX.Direct2D1.Brush GetBrush(System.Windows.Media.Color color)
        {
            if (!mBrushes.TryGetValue(color, out SolidColorBrush brush))
            {
                // A brush is made on the current target and keyed by colour; Resize drops it.
                brush = new SolidColorBrush(D2dContext, ColorToRawColor(color));
                mBrushes[color] = brush;
            }
            return brush;
        }

        public SharpDX.Direct2D1.Brush GetBrush(SynchroStudioCore.Common.SynchroColor color)
        {
            // The same ARGB value shares the WPF colour's cached brush.
            return GetBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        public TextFormat GetFont(FontParameters font)
        {
            if (!mFonts.TryGetValue(font, out TextFormat format))
            {
                // An empty family becomes Arial. The format is cached under the parameters as
                // given.
                format = new TextFormat(DirectWriteFactory, string.IsNullOrEmpty(font.FontFamily) ? "Arial" : font.FontFamily,
                    font.FontWeight, font.FontStyle, font.FontSize);
                mFonts[font] = format;
            }
            return format;
        }

        // A WPF path figure as a Direct2D geometry (same points, same fill rule).
        public PathGeometry GetPath(System.Windows.Media.PathGeometry figure)
        {
            // A new geometry is made on every call and is not cached; the caller disposes it.
            var geometry = new PathGeometry(D2dFactory);
            using (GeometrySink sink = geometry.Open())
            {
                // Nonzero maps to Winding, EvenOdd to Alternate.
                sink.SetFillMode(figure.FillRule == System.Windows.Media.FillRule.Nonzero ? FillMode.Winding : FillMode.Alternate);
                // Flattening turns curves and arcs into line segments, the only kinds the loop
                // below converts.
                System.Windows.Media.PathGeometry flat = figure.GetFlattenedPathGeometry();
                foreach (PathFigure f in flat.Figures)
                {
                    sink.BeginFigure(ToVector(f.StartPoint), f.IsFilled ? FigureBegin.Filled : FigureBegin.Hollow);
                    foreach (PathSegment segment in f.Segments)
                    {
                        if (segment is PolyLineSegment poly)
                        {
                            foreach (System.Windows.Point p in poly.Points) sink.AddLine(ToVector(p));
                        }
                        else if (segment is LineSegment line)
                        {
                            sink.AddLine(ToVector(line.Point));
                        }
                    }
                    sink.EndFigure(f.IsClosed ? FigureEnd.Closed : FigureEnd.Open);
                }
                sink.Close();
            }
            return geometry;
        }

        // A WPF image (Bing logo, background picture) as a bitmap of this target.
        public Bitmap1 WPFToDirect2DBitmap(BitmapSource source)
        {
            // Any WPF format is converted to premultiplied BGRA at 4 bytes per pixel: a
            // 100-pixel-wide image has a stride of 400.
            var converted = new FormatConvertedBitmap(source, PixelFormats.Pbgra32, null, 0);
            int stride = converted.PixelWidth * 4;
            byte[] pixels = new byte[stride * converted.PixelHeight];
            converted.CopyPixels(pixels, stride, 0);
            using (var data = SharpDX.DataStream.Create(pixels, true, false))
            {
                // The device context is released after use; the returned Bitmap1 is the caller's
                // to dispose.
                using (var deviceContext = D2dContext.QueryInterface<DeviceContext>())
                {
                    return new Bitmap1(deviceContext, new SharpDX.Size2(converted.PixelWidth, converted.PixelHeight), data, stride,
                        new BitmapProperties1(new SharpDX.Direct2D1.PixelFormat(SharpDX.DXGI.Format.B8G8R8A8_UNorm, SharpDX.Direct2D1.AlphaMode.Premultiplied)));
                }
            }
        }

        public static RawColor4 ColorToRawColor(System.Windows.Media.Color color)
        {
            // Bytes become 0 to 1: 255 gives 1.0, and 128 gives 0.502.
            return new RawColor4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }

        private static RawVector2 ToVector(System.Windows.Point p)
        {
            return new RawVector2((float)p.X, (float)p.Y);
        }

        /// <summary>
        /// This releases only what is bound to the render target; fonts, stroke styles and
        /// factories stay.
        /// </summary>
        private void DisposeTarget()
        {
            foreach (SolidColorBrush b in mBrushes.Values) b.Dispose();
            mBrushes.Clear();
            D2dContext?.Dispose();
            D2dContext = null;
            mWicBitmap?.Dispose();
            mWicBitmap = null;
        }

        public void Dispose()
        {
            if (mDrawing && D2dContext != null)
            {
                D2dContext.EndDraw();
                mDrawing = false;
            }
            DisposeTarget();
            // Target-bound resources go first, the factories they were made from last.
            foreach (TextFormat f in mFonts.Values) f.Dispose();
            mFonts.Clear();
            DefaultStrokeStyle?.Dispose();
            DirectWriteFactory?.Dispose();
            D2dFactory?.Dispose();
            mWicFactory?.Dispose();
        }
    }
}
