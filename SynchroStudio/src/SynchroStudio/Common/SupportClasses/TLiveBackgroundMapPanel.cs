/*
 * Map panel that can host a live tile map control as its bottom child, kept the same size as the
 * panel. It also renders that map to bitmaps. Proxy settings from SetProxy are passed to the
 * control's constructor, so they affect the background only if set before the first
 * EnableLiveBackground. Later changes reach only the off-screen maps built by
 * RenderLiveMapAsBitmap. Disabling hides the control without destroying it, so re-enabling reuses
 * it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Map;
using LiveBackgroundControl;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class TLiveBackgroundMapPanel : TMapPanel6
    {
        #region Class Constants

        // Rendering image with bing maps tile layer is async process.
        // In order to render bitmap (in BuildLiveBackground for instance) we need to wait until tile layer is ready.
        // We wait with interval until timeout. If tile layer still not ready - timeout passed - bitmap will not be rendered
        //
        // NOTE: this constants may need to be adjusted in the future depending on PC/network performance
        public static readonly int HIDDEN_MAP_RENDERING_TIMEOUT = 1000 * 4;  // 4 sec
        /// <summary>
        /// With a 4000 ms timeout, this allows at most about 40 readiness checks.
        /// </summary>
        public static readonly int HIDDEN_MAP_RENDERING_INTERVAL = 100;      // 0.1 sec

        #endregion

        #region Instance Variables

        internal TLiveBackgroundControl FLiveBackground;
        /// <summary>
        /// Tracked apart from FLiveBackground being non-null, because a disabled background keeps
        /// its control and only hides it.
        /// </summary>
        internal bool FLiveBackgroundEnabled;
        /// <summary>
        /// The last size applied, compared in Resize to skip repeated layout work. The double size
        /// is truncated to an int.
        /// </summary>
        internal int FPrevClientWidth;
        internal int FPrevClientHeight;

        // Proxy server parameters (applicable to Live background only as it uses MS Virtual Earth dll directly)
        internal bool FUseProxy;
        internal string FProxyServer = string.Empty;
        internal int FProxyPort;

        #endregion

        public TLiveBackgroundMapPanel()
        {
            FLiveBackgroundEnabled = false;
            FUseProxy = false;
            SizeChanged += Resize;
        }

        #region Helper Methods

        void SetLiveBackgroundLabelVisible(bool aLiveBackgroundLabelVisible)
        {
            if (!FLiveBackgroundEnabled)
                return;

            // Ignored while the background is disabled.
            FLiveBackground.MapLabelVisible = aLiveBackgroundLabelVisible;
        }

        #endregion

        #region Nocolor Resize

        public override void Resize(object sender, SizeChangedEventArgs e)
        {
            base.Resize(sender, e);
            if (FLiveBackground != null)
            {
                if ((FPrevClientWidth != e.NewSize.Width) || (FPrevClientHeight != e.NewSize.Height))
                {
                    // Uses the panel's Width and Height properties rather than e.NewSize.
                    FLiveBackground.Width = Width;
                    FLiveBackground.Height = Height;
                    // Zeroes the left and top margins so the map is anchored at the panel's
                    // top-left, keeping its right and bottom margins.
                    FLiveBackground.Margin = new Thickness(0, 0, FLiveBackground.Margin.Right, FLiveBackground.Margin.Bottom);
                    FPrevClientWidth = (Int32)e.NewSize.Width;
                    FPrevClientHeight = (Int32)e.NewSize.Height;
                }
            }
        }

        #endregion

        #region Override Methods

        public override void DrawLineXOR2(WorldInfo wi, LineInfo li, Int32 wid)
        {
            // Adjust the line size 
            wid = (int)Math.Round((wid * wi.mWorldToOutputMul / (double)wi.mWorldToOutputDiv) * 0.875, MidpointRounding.ToEven);
            if (wid <= 0)
                wid = 1;

            // Draw the line
            wi.mWorldOutputHandle.penColor = Colors.Red;
            wi.mWorldOutputHandle.penSize = wid;
            try
            {
                // The finally block always calls FinishDrawEffects, even if drawing the line
                // throws.
                direct2DCanvas.BeginDrawEffects();
                wi.mWorldOutputHandle.canvas = direct2DCanvas;
                SynchroStudio.Graphics.LineCalcGraphics.DrawWorldLine(wi, li);
            }
            finally
            {
                direct2DCanvas.FinishDrawEffects();
            }
        }

        #endregion

        #region Live Background Methods

        public void EnableLiveBackground(bool aLiveBackgroundLabelVisible)
        {
            // Repeat calls do nothing once the background is enabled.
            if (FLiveBackgroundEnabled)
                return;

            if (FLiveBackground == null)
            {
                try
                {
                    FLiveBackground = new TLiveBackgroundControl(this, aLiveBackgroundLabelVisible, FUseProxy, FProxyServer, FProxyPort);
                    // Index 0 puts the map beneath the panel's other children.
                    Children.Insert(0, FLiveBackground);

                    // Hides the map's scale, zoom, scroll and coordinate overlays so only the map
                    // imagery shows.
                    FLiveBackground.ScalePanelOptions = new ScalePanelOptions();
                    FLiveBackground.ScalePanelOptions.Visible = false;
                    FLiveBackground.ZoomTrackbarOptions = new ZoomTrackbarOptions();
                    FLiveBackground.ZoomTrackbarOptions.Visible = false;
                    FLiveBackground.ScrollButtonsOptions = new ScrollButtonsOptions();
                    FLiveBackground.ScrollButtonsOptions.Visible = false;
                    FLiveBackground.CoordinatesPanelOptions = new CoordinatesPanelOptions();
                    FLiveBackground.CoordinatesPanelOptions.Visible = false;

                    FLiveBackground.UseSprings = false;//make it less jumpy.
                }
                catch (Exception)
                {
                    // If construction or setup throws, the method returns and the enabled flag
                    // stays false.
                    return;
                }

                FLiveBackground.Width = Width;
                FLiveBackground.Height = Height;
                FLiveBackground.Margin = new Thickness(0, 0, FLiveBackground.Margin.Right, FLiveBackground.Margin.Bottom);
                FPrevClientWidth = (Int32)Width;
                FPrevClientHeight = (Int32)Height;
            }

            FLiveBackgroundEnabled = true;
            FLiveBackground.Visibility = Visibility.Visible;
        }

        public void DisableLiveBackground()
        {
            if (!FLiveBackgroundEnabled)
                return;

            if (FLiveBackground != null)
            {
                // Clears the load callbacks so that a hidden map no longer reports loads or
                // timeouts.
                FLiveBackground.OnLoad = null;
                FLiveBackground.OnLoadTimedOut = null;
                FLiveBackground.Visibility = Visibility.Hidden;
            }

            FLiveBackgroundEnabled = false;
        }

        public string SetProxy(string aProxyServer, Int32 aProxyPort = 80)
        {
            // Cleared first, so invalid input leaves the proxy off. The stored server and port are
            // kept.
            FUseProxy = false;
            if (string.IsNullOrWhiteSpace(aProxyServer))
                return CommonConstants.MSG_INVALID_PROXY_SERVER;

            if (aProxyPort <= 0)
                return CommonConstants.MSG_INVALID_PROXY_PORT;

            FUseProxy = true;
            FProxyServer = aProxyServer;
            FProxyPort = aProxyPort;

            // An empty string signals success. Otherwise the caller receives the matching error
            // message.
            return string.Empty;
        }

        public BitmapSource CreateBitmapFromLiveBackground(Int32 aWidth, Int32 aHeight)
        {
            RenderTargetBitmap result = null;

            // Returns null when the background is disabled.
            if (!LiveBackgroundEnabled)
                return result;

            var dpiInfo = VisualTreeHelper.GetDpi(FLiveBackground);
            // Renders the visible control at the requested pixel size and the monitor's DPI, with
            // no scaling for the DPI.
            result = new RenderTargetBitmap(aWidth, aHeight, dpiInfo.PixelsPerInchX, dpiInfo.PixelsPerInchY, PixelFormats.Pbgra32);
            result.Render(FLiveBackground);

            return result;
        }

        public BitmapSource RenderLiveMapAsBitmap(Int32 aWidth, Int32 aHeight, bool aLiveBackgroundLabelVisible)
        {
            RenderTargetBitmap result = null;

            // Returns null when the background is disabled. Enabled implies FLiveBackground
            // exists, which is needed for the center and zoom below.
            if (!LiveBackgroundEnabled)
                return result;

            // Create a map placed off-screen in the visual tree, so that its tile layer loads.
            // This map has the same center and zoom level as live background
            var hiddenMap = new TLiveBackgroundControl(this, aLiveBackgroundLabelVisible, FUseProxy, FProxyServer, FProxyPort);
            hiddenMap.Width = aWidth;  // This is a trick for bing maps to start create tiles in advance
            hiddenMap.Height = aHeight;// Clear bing maps bug with do not rendering tiles if map is currently not visible
            // The negative left and top margins push the map outside the panel's visible area
            // while keeping it in the visual tree.
            hiddenMap.Margin = new Thickness(-aWidth, -aHeight, hiddenMap.Margin.Top, hiddenMap.Margin.Bottom);
            hiddenMap.CenterPoint = this.FLiveBackground.CenterPoint;
            hiddenMap.ZoomLevel = this.FLiveBackground.ZoomLevel;
            Children.Insert(0, hiddenMap);

            var start = DateTime.Now;
            // Blocks the calling thread. DoEvents is called between 100 ms sleeps while it waits
            // for MapTileLayerReady, for up to 4 seconds.
            while (!hiddenMap.MapTileLayerReady && (DateTime.Now - start).TotalMilliseconds < HIDDEN_MAP_RENDERING_TIMEOUT)
            {
                System.Windows.Application.Current.DoEvents();                
                System.Threading.Thread.Sleep(HIDDEN_MAP_RENDERING_INTERVAL);
            }            

            if (hiddenMap.MapTileLayerReady)
            {
                var dpiInfo = VisualTreeHelper.GetDpi(hiddenMap);
                // The pixel size is scaled by the DPI factor. For example, 800x600 at 150% gives a
                // 1200x900 bitmap.
                result = new RenderTargetBitmap((int)(aWidth * dpiInfo.DpiScaleX), (int)(aHeight * dpiInfo.DpiScaleY), dpiInfo.PixelsPerInchX, dpiInfo.PixelsPerInchY, PixelFormats.Pbgra32);
                result.Render(hiddenMap);
            }

            // The hidden map is removed whether or not rendering happened. On timeout, the result
            // stays null.
            Children.Remove(hiddenMap);
            hiddenMap = null;
            return result;
        }
        #endregion

        #region Properties
        public TLiveBackgroundControl LiveBackground 
        {
            get
            {
                return FLiveBackground;
            }
        }

        public bool LiveBackgroundEnabled
        {
            get
            {
                return FLiveBackgroundEnabled;
            }
        }
        /// <summary>
        /// Write-only property. It has an effect only while the background is enabled.
        /// </summary>
        public bool LiveBackgroundLabelVisible
        {
            set
            {
                SetLiveBackgroundLabelVisible(value);
            }
        }

        #endregion
    }
}
