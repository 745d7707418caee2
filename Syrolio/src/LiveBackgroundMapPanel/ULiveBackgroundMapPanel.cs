/*
 * Extends the TMapPanel6 drawing panel with an optional live map background hosted as a
 * TLiveBackgroundControl child. EnableLiveBackground creates that control once and inserts it
 * beneath the panel's other children with its on-map controls hidden; later calls only make it
 * visible again. DisableLiveBackground collapses the control and drops its load callbacks but
 * keeps the instance, and Resize keeps the control the same size as the panel. Two methods render
 * the map to a bitmap: one draws the visible control directly, the other builds a temporary hidden
 * map at the requested size, waits for its tiles and renders that. Proxy settings from SetProxy
 * are read whenever a map control is constructed.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using linecalc6;
using MapPanel6;
using LiveBackgroundControl;
using DevExpress.Xpf.Map;

using static linecalc6.linecalc6Unit;

using AdditionalClasses;

namespace LiveBackgroundMapPanel
{
    public class TLiveBackgroundMapPanel : MapPanel6.TMapPanel6
    {
        internal string FProxyServer = string.Empty;
        /// <summary>
        /// Last size applied to the background, which Resize compares against to skip work when the
        /// size has not changed.
        /// </summary>
        internal int FPrevClientWidth;
        internal int FPrevClientHeight;

        internal LiveBackgroundControl.TLiveBackgroundControl FLiveBackground;
        internal bool FLiveBackgroundEnabled;
        internal bool FUseProxy;
        internal int FProxyPort;

        public TLiveBackgroundMapPanel() : base()
        {
            FLiveBackgroundEnabled = false;
            FUseProxy = false;
            this.SizeChanged += new SizeChangedEventHandler(Resize);
        }
        /// <summary>
        /// Ignored while the background is disabled; the value is not kept for a later
        /// EnableLiveBackground.
        /// </summary>
        private void SetLiveBackgroundLabelVisible(bool aLiveBackgroundLabelVisible)
        {
            if (FLiveBackgroundEnabled) 
            {
                FLiveBackground.MapLabelVisible = aLiveBackgroundLabelVisible;
            }
        }
        /// <summary>
        /// The base resize runs first, and the background is handled only once it exists. It takes
        /// the panel's Width and Height, and its left and top margins are zeroed while right and
        /// bottom are kept, which pins it to the panel's top-left corner.
        /// </summary>
        public override void Resize(object sender, SizeChangedEventArgs e)
        {
            var NewWidth  = (int) e.NewSize.Width;
            var NewHeight = (int) e.NewSize.Height;

            base.Resize(sender, e);

            if (this.FLiveBackground != null) 
            {
                if (FPrevClientWidth != e.NewSize.Width || FPrevClientHeight != e.NewSize.Height)
                {
                    FLiveBackground.Width = this.Width;
                    FLiveBackground.Height = this.Height;
                    FLiveBackground.Margin = new System.Windows.Thickness(0, 0, FLiveBackground.Margin.Right, FLiveBackground.Margin.Bottom);

                    FPrevClientWidth = NewWidth;
                    FPrevClientHeight = NewHeight;
                }
            }
        }
        public override void DrawLineXOR2(WorldInfo wi, LineInfo li, int wid)
        {
            // Scales the width from world to output units, narrows it to 87.5 percent and rounds
            // half to even, with a floor of 1. For example, wid 4 with a multiplier of 1 and a
            // divisor of 2 gives 4 / 2 * 0.875 = 1.75, which rounds to 2; wid 1 at 1:1 gives
            // 0.875, which rounds to 1.
            wid = (int) Math.Round((double) (wid * wi.mWorldToOutputMul) / wi.mWorldToOutputDiv * 0.875, MidpointRounding.ToEven);
            if (wid <= 0)
                wid = 1;

            // A black pen and the canvas registered for DrawingEffect.Not are set on wi's output
            // handle, and then DrawWorldLine is called with that same wi.
            wi.mWorldOutputHandle.pen    = new Pen((Brush) Brushes.Black, wid);
            wi.mWorldOutputHandle.canvas = canvases[DrawingEffect.Not];

            DrawWorldLine(wi, li);
        }
        /// <summary>
        /// Does nothing if the background is already enabled. If creating the control throws, the
        /// method returns without enabling the background.
        /// </summary>
        public void EnableLiveBackground(bool aLiveBackgroundLabelVisible)
        {
            string msg = string.Empty;

            if (FLiveBackgroundEnabled)
                return;

            if (FLiveBackground == null) 
            {
                try 
                {
                    FLiveBackground = new TLiveBackgroundControl(this, aLiveBackgroundLabelVisible, FUseProxy, FProxyServer, FProxyPort);
                    // Inserted at index 0 so it comes first in the panel's child order and renders
                    // beneath the existing drawing.
                    this.Children.Insert(0, FLiveBackground);
                    // Hides the scale panel, zoom trackbar, scroll buttons and coordinates panel
                    // and turns UseSprings off, leaving a bare map.
                    FLiveBackground.ScalePanelOptions = new ScalePanelOptions();
                    FLiveBackground.ScalePanelOptions.Visible = false;
                    FLiveBackground.ZoomTrackbarOptions = new ZoomTrackbarOptions();
                    FLiveBackground.ZoomTrackbarOptions.Visible = false;
                    FLiveBackground.ScrollButtonsOptions = new ScrollButtonsOptions();
                    FLiveBackground.ScrollButtonsOptions.Visible = false;
                    FLiveBackground.CoordinatesPanelOptions = new CoordinatesPanelOptions();
                    FLiveBackground.CoordinatesPanelOptions.Visible = false;
                    FLiveBackground.UseSprings = false;
                }
                catch (Exception e)
                {
                    msg = e.Message;
                    return ;
                }
                
                FLiveBackground.Width = this.Width;
                FLiveBackground.Height = this.Height;
                FLiveBackground.Margin = new System.Windows.Thickness(0, 0, FLiveBackground.Margin.Right, FLiveBackground.Margin.Bottom);

                // Seeds the size Resize compares against, so a later resize to the same size does
                // nothing.
                FPrevClientWidth = (int) this.Width;
                FPrevClientHeight = (int) this.Height;
            }
            FLiveBackgroundEnabled = true;
            FLiveBackground.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Clearing the callbacks means a wait still in progress no longer reaches earlier
        /// subscribers. The control stays in Children and is only collapsed.
        /// </summary>
        public void DisableLiveBackground()
        {
            if (!FLiveBackgroundEnabled)
                return;

            if (FLiveBackground != null) 
            {
                FLiveBackground.OnLoad = null;
                FLiveBackground.OnLoadTimedOut = null;
                FLiveBackground.Visibility = System.Windows.Visibility.Collapsed;
            }

            FLiveBackgroundEnabled = false;
        }

        /// <summary>
        /// Affects only map controls created afterwards: the visible background uses these values
        /// when it is first created, and RenderLiveMapAsBitmap uses them on every call.
        /// </summary>
        public void SetProxy(string aProxyServer, int aProxyPort = 80) 
        {
            FUseProxy = true;
            FProxyServer = aProxyServer;
            FProxyPort = aProxyPort;
        }

        /// <summary>
        /// Returns null when the background is disabled. aWidth and aHeight are used directly as
        /// pixel counts at the control's DPI, without the DPI scaling that RenderLiveMapAsBitmap
        /// applies.
        /// </summary>
        public BitmapSource CreateBitmapFromLiveBackground(int aWidth, int aHeight)
        {
            RenderTargetBitmap Result = null;
            if (LiveBackgroundEnabled) 
            {
                var DPI = VisualTreeHelper.GetDpi(FLiveBackground);

                Result = new RenderTargetBitmap(aWidth, aHeight, DPI.PixelsPerInchX, DPI.PixelsPerInchY, PixelFormats.Pbgra32);
                Result.Render(FLiveBackground);
            }
            return Result;
        }

        /// <summary>
        /// Returns null when the background is disabled or when the hidden map's tiles are not
        /// ready before the timeout.
        /// </summary>
        public BitmapSource RenderLiveMapAsBitmap(int aWidth, int aHeight, bool aLiveBackgroundLabelVisible)
        {
            RenderTargetBitmap Result = null;

            DateTime TimeoutStartTime;

            if (LiveBackgroundEnabled) 
            {
                do 
                {
                    // A fresh control is built on each call and given the visible map's center and
                    // zoom, so its size can differ from the on-screen background. The negative
                    // left and top margins shift it up and left by its own size.
                    var AHiddenMap = new TLiveBackgroundControl(this, aLiveBackgroundLabelVisible, FUseProxy, FProxyServer, FProxyPort);

                    AHiddenMap.Width = aWidth;
                    AHiddenMap.Height = aHeight;
                    AHiddenMap.Margin = new System.Windows.Thickness(-aWidth, -aHeight, AHiddenMap.Margin.Top, AHiddenMap.Margin.Bottom);
                    AHiddenMap.CenterPoint = FLiveBackground.CenterPoint;
                    AHiddenMap.ZoomLevel = FLiveBackground.ZoomLevel;
                    this.Children.Insert(0, AHiddenMap);

                    TimeoutStartTime = DateTime.Now;

                    // Blocks the calling thread, calling DoEvents and then sleeping
                    // HIDDEN_MAP_RENDERING_INTERVAL ms between checks, for at most
                    // HIDDEN_MAP_RENDERING_TIMEOUT ms of wall-clock time.
                    while (!AHiddenMap.MapTileLayerReady && (DateTime.Now - TimeoutStartTime).TotalMilliseconds < HIDDEN_MAP_RENDERING_TIMEOUT) 
                    {
                        Application.Current.DoEvents();
                        System.Threading.Thread.Sleep(HIDDEN_MAP_RENDERING_INTERVAL);
                    }
                    if (AHiddenMap.MapTileLayerReady) 
                    {
                        var DPI = VisualTreeHelper.GetDpi(AHiddenMap);

                        // The bitmap size is the requested size scaled by DPI: 800 x 600 at a
                        // DpiScale of 1.5 becomes 1200 x 900 pixels at 144 pixels per inch.
                        Result = new RenderTargetBitmap(
                                                        (int) Math.Round(aWidth  * DPI.DpiScaleX), 
                                                        (int) Math.Round(aHeight * DPI.DpiScaleY), 
                                                        DPI.PixelsPerInchX, 
                                                        DPI.PixelsPerInchY, 
                                                        PixelFormats.Pbgra32);
                        Result.Render(AHiddenMap);
                    }
                    // The hidden map is removed whether or not rendering succeeded.
                    this.Children.Remove(AHiddenMap);
                    AHiddenMap = null;
                }
                while(false);
            }

            return Result;

        }

        /// <summary>
        /// Null until EnableLiveBackground first creates the control.
        /// </summary>
        public LiveBackgroundControl.TLiveBackgroundControl LiveBackground  { get { return FLiveBackground; } }
        public bool LiveBackgroundEnabled { get => FLiveBackgroundEnabled; }
        public bool LiveBackgroundLabelVisible { set => SetLiveBackgroundLabelVisible(value); }

        /// <summary>
        /// Milliseconds. The hidden-map wait is measured with DateTime.Now, unlike the tick-counted
        /// wait in TLiveBackgroundControl.
        /// </summary>
        public static readonly int HIDDEN_MAP_RENDERING_TIMEOUT  = 4000;
        public static readonly int HIDDEN_MAP_RENDERING_INTERVAL = 100;
    }
    public class LiveBackgroundMapPanelUnit
    {
    }
}
