/*
 * Wraps a DevExpress MapControl that shows a Bing tile layer as a live background and reports
 * through OnLoad or OnLoadTimedOut whether that layer finished loading. The full constructor
 * builds the tile and geocoding providers, routes their web requests through an optional proxy and
 * adds the tile layer. A caller starts a wait with EnableAsyncWaitForLiveMapReady. A
 * System.Timers.Timer then checks the layer's IsLoaded flag on the UI thread every 100 ms until it
 * loads or 1500 ms of ticks have been counted. The timer stops itself before raising one of the
 * two callbacks.
 */
using System;
using linecalc6;

using Syrolio;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AdditionalClasses;
using System.Xml.Schema;
using System.Threading;
using System.Net;
using System.Timers;
using System.Linq.Expressions;

using DevExpress.Xpf.Map;


using Newtonsoft.Json.Linq;


namespace LiveBackgroundControl
{
    public class TLiveBackgroundControl : DevExpress.Xpf.Map.MapControl
    {
        internal ImageLayer FLiveMapTileLayer = new ImageLayer();
        internal BingGeocodeDataProvider FBingMapGeoCodingDataProvider = new BingGeocodeDataProvider();
        internal System.Timers.Timer FMapTileLayerReadyTimer = new System.Timers.Timer();
        /// <summary>
        /// Milliseconds counted from timer ticks, not wall-clock time: each handled tick adds
        /// MAP_READY_TIMER_INTERVAL. It is reset to 0 when a wait starts or ends.
        /// </summary>
        internal int FMapTileLayerReadyTimerElapsedTime;
        internal TLoadEvent FOnLoad;
        internal TLoadTimedOutEvent FOnLoadTimedOut;

        /// <summary>
        /// Polling interval and give-up limit in milliseconds. With 100 and 1500 the counter
        /// reaches 1500 on the fifteenth tick that finds the layer not loaded, and that tick raises
        /// the timeout.
        /// </summary>
        public static readonly int MAP_READY_TIMER_INTERVAL  = 100;
        public static readonly int MAP_READY_TIMER_TIME_OUT  = 1500;
        public static readonly Color MAP_CONTROL_BACKGROUND_COLOR = DelphiFunctions.IntToColor(0x525B3F);

        WebProxy _proxy = null;
        /// <summary>
        /// Applies the stored proxy to each outgoing provider request; with no proxy configured the
        /// request is left unchanged.
        /// </summary>
        private void BingMapDataProvider_WebRequest(object sender, MapWebRequestEventArgs e)
        {
            if (_proxy != null)
            {
                e.Proxy = _proxy;
            }
        }

        /// <summary>
        /// Label visibility is carried by the tile provider's Kind: Hybrid means labels shown, Area
        /// means labels hidden.
        /// </summary>
        private bool GetMapLabelVisibility()
        {
            return (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind == BingMapKind.Hybrid;
        }

        private void SetMapLabelVisibility(bool aVisible)
        {
            if (aVisible)
            {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Hybrid;
            }
            else
            {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Area;
            }
        }

        private bool GetMapTileLayerReady()
        {
            return FLiveMapTileLayer.IsLoaded;
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so the handler re-posts itself to the UI
        /// dispatcher before touching the layer or raising callbacks.
        /// </summary>
        private void MapTileLayerReadyTimerHandler(object aSender, ElapsedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Rechecked on the UI thread so that a tick queued before the timer was
                    // disabled neither advances the counter nor raises a second result.
                    if (FMapTileLayerReadyTimer.Enabled)
                    {
                        MapTileLayerReadyTimerHandler(aSender, e);
                    }
                }));
                return;
            }
            FMapTileLayerReadyTimerElapsedTime = FMapTileLayerReadyTimerElapsedTime + MAP_READY_TIMER_INTERVAL;
            // The timer is stopped and the counter reset before the callback runs, so a callback
            // that starts a new wait begins again from zero.
            if (FLiveMapTileLayer.IsLoaded) 
            {
                FMapTileLayerReadyTimer.Enabled = false;
                FMapTileLayerReadyTimerElapsedTime = 0;
                MapLoaded();
            }
            else 
            {
                if (FMapTileLayerReadyTimerElapsedTime >= MAP_READY_TIMER_TIME_OUT) 
                {
                    FMapTileLayerReadyTimer.Enabled = false;
                    FMapTileLayerReadyTimerElapsedTime = 0;
                    MapLoadTimedOut();
                }
            }

        }

        private void MapLoaded()
        {
            if (OnLoad != null)
            {
                OnLoad(this);
            }            
        }
        private void MapLoadTimedOut()
        {
            if (OnLoadTimedOut != null)
            {
                OnLoadTimedOut(this);
            }
        }

        /// <summary>
        /// True only for a non-null result whose ResultCode is Success.
        /// </summary>
        private bool CheckResponse(GeocodeRequestResult aResponse)
        {
            return aResponse != null && aResponse.ResultCode == RequestResultCode.Success;
        }

        public TLiveBackgroundControl() : base() { }

        /// <summary>
        /// The geocoding provider gets the proxy handler only when aUseProxy is set, while the tile
        /// provider always gets it; the handler does nothing without a proxy. The layer and timer
        /// created by the field initializers are replaced here, and the timer stays disabled until
        /// a wait is requested.
        /// </summary>
        public TLiveBackgroundControl(System.Windows.Controls.Panel aOwner, bool aMapLabelVisible, bool aUseProxy = false, string aProxyServer = "", int aProxyPort = 80) : base()
        {
            if (aUseProxy)        
            {
                _proxy = new WebProxy(aProxyServer, aProxyPort);
                FBingMapGeoCodingDataProvider.WebRequest += new MapWebRequestEventHandler(BingMapDataProvider_WebRequest);
            }
            FLiveMapTileLayer = new ImageLayer();
            FLiveMapTileLayer.DataProvider = new BingMapDataProvider();
            (FLiveMapTileLayer.DataProvider as BingMapDataProvider).BingKey = "YOUR_BING_MAPS_KEY";
            (FLiveMapTileLayer.DataProvider as BingMapDataProvider).WebRequest += new MapWebRequestEventHandler(BingMapDataProvider_WebRequest);
            if (aMapLabelVisible)
            {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Hybrid;
            } else {
                (FLiveMapTileLayer.DataProvider as BingMapDataProvider).Kind = BingMapKind.Area;                
            }

            FBingMapGeoCodingDataProvider.BingKey = "YOUR_BING_MAPS_KEY";
            // Geocoding requests return at most one visible result.
            FBingMapGeoCodingDataProvider.MaxVisibleResultCount = 1;

            FMapTileLayerReadyTimer = new System.Timers.Timer();
            FMapTileLayerReadyTimer.Enabled = false;
            FMapTileLayerReadyTimer.Interval = MAP_READY_TIMER_INTERVAL;
            FMapTileLayerReadyTimer.Elapsed += new ElapsedEventHandler(MapTileLayerReadyTimerHandler);
            FMapTileLayerReadyTimerElapsedTime = 0;

            Layers.Add(FLiveMapTileLayer);            
        }

        /// <summary>
        /// Returns true when the caller should expect OnLoad or OnLoadTimedOut, and false when the
        /// layer is already loaded, in which case neither callback fires. If a wait is already
        /// running it carries on and its counter is not reset.
        /// </summary>
        public bool EnableAsyncWaitForLiveMapReady()
        {
            bool Result = false;

            bool LoadedAlready = FLiveMapTileLayer.IsLoaded;                
            Result = !LoadedAlready;
            if ((!LoadedAlready) && !FMapTileLayerReadyTimer.Enabled)
            {
                FMapTileLayerReadyTimer.Enabled = true;
                FMapTileLayerReadyTimerElapsedTime = 0;
            }
            return Result;
        }
        /// <summary>
        /// Stops polling without raising either callback. The counter is left as it is until the
        /// next EnableAsyncWaitForLiveMapReady resets it.
        /// </summary>
        public void DisableAsyncWaitForLiveMapReady()
        {
            if (FMapTileLayerReadyTimer.Enabled)
            {
                FMapTileLayerReadyTimer.Enabled = false;
            }
        }

        public bool MapLabelVisible { get => GetMapLabelVisibility(); set => SetMapLabelVisibility(value); }
        public bool MapTileLayerReady { get => GetMapTileLayerReady(); }
        public TLoadEvent OnLoad { get => FOnLoad; set => FOnLoad = value; }
        public TLoadTimedOutEvent OnLoadTimedOut { get => FOnLoadTimedOut; set => FOnLoadTimedOut = value; }
    }
}
