// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// DevExpress.Xpf.Map: the map control, its image/vector/information layers, map items (pushpins, polygons)
// and the Bing providers. No map service is reached: the Bing search providers answer that the service
// is unavailable, and the tile provider draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace DevExpress.Xpf.Map
{
    // Coordinates -----------------------------------------------------------------------------------------

    public abstract class CoordPoint
    {
    }

    /// <summary>A geographic point (degrees).</summary>
    public class GeoPoint : CoordPoint
    {
        public GeoPoint()
        {
        }

        public GeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}", Latitude, Longitude);
        }
    }

    public class CoordPointCollection : Collection<CoordPoint>
    {
    }

    // Map items -------------------------------------------------------------------------------------------

    public class MapDependencyObjectCollectionBase<T> : ObservableCollection<T>
    {
    }

    /// <summary>An item drawn on a vector layer; it takes mouse events like any content element.</summary>
    public abstract class MapItem : FrameworkContentElement
    {
        public MapItem()
        {
            Attributes = new MapItemAttributeCollection();
        }

        public MapItemAttributeCollection Attributes { get; }
        public bool Visible { get; set; } = true;
    }

    public class MapItemCollection : MapDependencyObjectCollectionBase<MapItem>
    {
    }

    /// <summary>A named value attached to a map item (used by title patterns such as {Name}).</summary>
    public class MapItemAttribute
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class MapItemAttributeCollection : Collection<MapItemAttribute>
    {
    }

    public class StrokeStyle
    {
        public double Thickness { get; set; } = 1;
    }

    /// <summary>How a shape's title is written: Pattern (e.g. {Name}) and Template.</summary>
    public class ShapeTitleOptions
    {
        public string Pattern { get; set; }
        public DataTemplate Template { get; set; }
        public bool Visible { get; set; } = true;
    }

    public abstract class MapShape : MapItem
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public StrokeStyle StrokeStyle { get; set; }
        public Brush HighlightFill { get; set; }
        public Brush HighlightStroke { get; set; }
        public StrokeStyle HighlightStrokeStyle { get; set; }
        public ShapeTitleOptions TitleOptions { get; set; }
    }

    public class MapPolygon : MapShape
    {
        public MapPolygon()
        {
            Points = new CoordPointCollection();
        }

        public CoordPointCollection Points { get; set; }
    }

    public class MapPushpin : MapItem
    {
        public GeoPoint Location { get; set; }
        public Brush Brush { get; set; }
        public DataTemplate MarkerTemplate { get; set; }
    }

    // Data of vector layers -------------------------------------------------------------------------------

    public abstract class MapDataAdapterBase : DependencyObject
    {
        /// <summary>The items the layer shows.</summary>
        public abstract IEnumerable<MapItem> DisplayItems { get; }
    }

    /// <summary>Map items kept in memory.</summary>
    [ContentProperty(nameof(Items))]
    public class MapItemStorage : MapDataAdapterBase
    {
        public MapItemStorage()
        {
            Items = new MapItemCollection();
        }

        public MapItemCollection Items { get; }

        public override IEnumerable<MapItem> DisplayItems
        {
            get { return Items.Where(i => i.Visible); }
        }
    }

    // Layers ----------------------------------------------------------------------------------------------

    /// <summary>A layer of a map; it converts between screen and geographic points with its map's view.</summary>
    public abstract class MapLayerBase : Control
    {
        internal MapControl Map { get; set; }

        public Point GeoToScreenPoint(GeoPoint point)
        {
            return Map == null ? new Point() : Map.GeoToScreen(point);
        }

        public GeoPoint ScreenToGeoPoint(Point point)
        {
            return Map == null ? new GeoPoint() : Map.ScreenToGeo(point);
        }
    }

    public class ViewportChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void ViewportChangedEventHandler(object sender, ViewportChangedEventArgs e);

    /// <summary>A layer of map items (Data).</summary>
    public class VectorLayer : MapLayerBase
    {
        public VectorLayer()
        {
            SelectedItems = new ObservableCollection<object>();
        }

        public MapDataAdapterBase Data { get; set; }
        public ObservableCollection<object> SelectedItems { get; }

        public event ViewportChangedEventHandler ViewportChanged;

        internal void RaiseViewportChanged()
        {
            ViewportChanged?.Invoke(this, new ViewportChangedEventArgs());
        }
    }

    /// <summary>A layer of map tiles from DataProvider.</summary>
    public class ImageLayer : MapLayerBase
    {
        public MapDataProviderBase DataProvider { get; set; }
    }

    /// <summary>A layer that shows the results of a search or geocode provider.</summary>
    public class InformationLayer : MapLayerBase
    {
        public InformationDataProviderBase DataProvider { get; set; }
    }

    public class LayerCollection : ObservableCollection<MapLayerBase>
    {
    }

    // Providers -------------------------------------------------------------------------------------------

    public delegate void MapWebRequestEventHandler(object sender, MapWebRequestEventArgs e);

    /// <summary>Raised before a provider calls its web service; the handler may set a proxy.</summary>
    public class MapWebRequestEventArgs : EventArgs
    {
        public MapWebRequestEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
        public IWebProxy Proxy { get; set; }
    }

    public enum BingMapKind
    {
        Area,
        Road,
        Hybrid
    }

    public abstract class MapDataProviderBase : DependencyObject
    {
    }

    /// <summary>Bing map tiles (Kind) for an image layer; choosing a kind asks for its imagery (WebRequest).</summary>
    public class BingMapDataProvider : MapDataProviderBase
    {
        private BingMapKind kind;

        public string BingKey { get; set; }

        public BingMapKind Kind
        {
            get { return kind; }
            set
            {
                kind = value;
                WebRequest?.Invoke(this, new MapWebRequestEventArgs(new Uri("https://dev.virtualearth.net/REST/v1/Imagery/Metadata/" + value)));
            }
        }

        public event MapWebRequestEventHandler WebRequest;
    }

    public enum RequestResultCode
    {
        Success,
        BadRequest,
        ServerError,
        Timeout,
        Unavailable
    }

    public class LocationInformation
    {
        public LocationInformation(GeoPoint location, string displayName)
        {
            Location = location;
            DisplayName = displayName;
        }

        public GeoPoint Location { get; }
        public string DisplayName { get; }
    }

    public class RequestResultBase
    {
        public RequestResultBase(RequestResultCode resultCode, string faultReason)
        {
            ResultCode = resultCode;
            FaultReason = faultReason;
        }

        public RequestResultCode ResultCode { get; }
        public string FaultReason { get; }
    }

    public class GeocodeRequestResult : RequestResultBase
    {
        public GeocodeRequestResult(RequestResultCode resultCode, string faultReason, IList<LocationInformation> locations)
            : base(resultCode, faultReason)
        {
            Locations = locations;
        }

        public IList<LocationInformation> Locations { get; }
    }

    public class SearchRequestResult : RequestResultBase
    {
        public SearchRequestResult(RequestResultCode resultCode, string faultReason, IList<LocationInformation> searchResults)
            : base(resultCode, faultReason)
        {
            SearchResults = searchResults;
        }

        public IList<LocationInformation> SearchResults { get; }
    }

    public class SearchCompletedEventArgs : EventArgs
    {
        public SearchCompletedEventArgs(SearchRequestResult requestResult)
        {
            RequestResult = requestResult;
        }

        public SearchRequestResult RequestResult { get; }
    }

    public class BingSearchCompletedEventArgs : SearchCompletedEventArgs
    {
        public BingSearchCompletedEventArgs(SearchRequestResult requestResult)
            : base(requestResult)
        {
        }
    }

    public delegate void BingSearchCompletedEventHandler(object sender, BingSearchCompletedEventArgs e);

    /// <summary>A provider that asks a web service; no service is reached from this stand-in.</summary>
    public abstract class InformationDataProviderBase : DependencyObject
    {
        private bool busy;

        public string BingKey { get; set; }
        public int MaxVisibleResultCount { get; set; } = 10;

        public event MapWebRequestEventHandler WebRequest;

        /// <summary>Stops the request in progress.</summary>
        public void Cancel()
        {
            busy = false;
        }

        protected void StartRequest(string query)
        {
            busy = true;
            WebRequest?.Invoke(this, new MapWebRequestEventArgs(new Uri("https://dev.virtualearth.net/REST/v1/Locations?q=" + Uri.EscapeDataString(query ?? string.Empty))));
        }

        protected bool EndRequest()
        {
            bool wasBusy = busy;
            busy = false;
            return wasBusy;
        }
    }

    /// <summary>Bing location search: SearchCompleted tells that the service is unavailable here.</summary>
    public class BingSearchDataProvider : InformationDataProviderBase
    {
        public event BingSearchCompletedEventHandler SearchCompleted;

        /// <summary>
        /// Search finishes before it returns here: SearchCompleted is raised synchronously with an
        /// Unavailable result and an empty list, whereas the real provider sends its request to the
        /// Bing service and raises SearchCompleted later, when the answer arrives.
        /// </summary>
        public void Search(string keywords)
        {
            StartRequest(keywords);
            if (EndRequest())
                SearchCompleted?.Invoke(this, new BingSearchCompletedEventArgs(
                    new SearchRequestResult(RequestResultCode.Unavailable, "No map service is reachable from this stand-in.", new List<LocationInformation>())));
        }
    }

    /// <summary>Bing geocoding (reverse lookup of a point).</summary>
    public class BingGeocodeDataProvider : InformationDataProviderBase
    {
    }

    // Map control -----------------------------------------------------------------------------------------

    /// <summary>Visibility of one of the map's navigation panels.</summary>
    public abstract class MapNavigationElementOptions
    {
        public bool Visible { get; set; } = true;
    }

    public class ScrollButtonsOptions : MapNavigationElementOptions
    {
    }

    public class ZoomTrackbarOptions : MapNavigationElementOptions
    {
    }

    public class CoordinatesPanelOptions : MapNavigationElementOptions
    {
    }

    public class ScalePanelOptions : MapNavigationElementOptions
    {
    }

    /// <summary>
    /// The map: layers, center point and zoom level (Web Mercator: 256 pixels for the world at level 0).
    /// </summary>
    [ContentProperty(nameof(Layers))]
    public partial class MapControl : Control
    {
        public const double MinZoomLevel = 1;
        public const double MaxZoomLevel = 20;

        private double zoomLevel = MinZoomLevel;

        public MapControl()
        {
            Layers = new LayerCollection();
            Layers.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                    foreach (MapLayerBase layer in e.NewItems)
                        layer.Map = this;
            };
            CenterPoint = new GeoPoint();
            ScrollButtonsOptions = new ScrollButtonsOptions();
            ZoomTrackbarOptions = new ZoomTrackbarOptions();
            CoordinatesPanelOptions = new CoordinatesPanelOptions();
            ScalePanelOptions = new ScalePanelOptions();
        }

        public LayerCollection Layers { get; }
        /// <summary>
        /// Setting CenterPoint raises no ViewportChanged in this stub; only ZoomLevel does, while
        /// the real map raises it whenever its viewport moves, scrolling included.
        /// </summary>
        public GeoPoint CenterPoint { get; set; }
        public bool EnableScrolling { get; set; } = true;
        public ScrollButtonsOptions ScrollButtonsOptions { get; set; }
        public ZoomTrackbarOptions ZoomTrackbarOptions { get; set; }
        public CoordinatesPanelOptions CoordinatesPanelOptions { get; set; }
        public ScalePanelOptions ScalePanelOptions { get; set; }

        public double ZoomLevel
        {
            get { return zoomLevel; }
            set
            {
                zoomLevel = Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, value));
                foreach (var layer in Layers.OfType<VectorLayer>())
                    layer.RaiseViewportChanged();
            }
        }

        public void Zoom(double zoomLevel)
        {
            ZoomLevel = zoomLevel;
        }

        /// <summary>Centers the map on the region between two corners and picks the largest zoom level that shows it.</summary>
        public void ZoomToRegion(GeoPoint topLeft, GeoPoint bottomRight, bool animated, double margin)
        {
            CenterPoint = new GeoPoint((topLeft.Latitude + bottomRight.Latitude) / 2, (topLeft.Longitude + bottomRight.Longitude) / 2);
            double width = ActualWidth > 0 ? ActualWidth : 256;
            double height = ActualHeight > 0 ? ActualHeight : 256;
            double level = MaxZoomLevel;
            while (level > MinZoomLevel)
            {
                Point a = Project(topLeft, level);
                Point b = Project(bottomRight, level);
                if (Math.Abs(b.X - a.X) * (1 + margin) <= width && Math.Abs(b.Y - a.Y) * (1 + margin) <= height)
                    break;
                level--;
            }
            ZoomLevel = level;
        }

        internal Point GeoToScreen(GeoPoint point)
        {
            Point p = Project(point, ZoomLevel);
            Point c = Project(CenterPoint, ZoomLevel);
            return new Point(p.X - c.X + ActualWidth / 2, p.Y - c.Y + ActualHeight / 2);
        }

        internal GeoPoint ScreenToGeo(Point point)
        {
            Point c = Project(CenterPoint, ZoomLevel);
            return Unproject(new Point(point.X - ActualWidth / 2 + c.X, point.Y - ActualHeight / 2 + c.Y), ZoomLevel);
        }

        private static Point Project(GeoPoint point, double level)
        {
            double size = 256 * Math.Pow(2, level);
            double lat = Math.Max(-85.05112878, Math.Min(85.05112878, point.Latitude)) * Math.PI / 180;
            double x = (point.Longitude + 180) / 360 * size;
            double y = (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * size;
            return new Point(x, y);
        }

        private static GeoPoint Unproject(Point point, double level)
        {
            double size = 256 * Math.Pow(2, level);
            double longitude = point.X / size * 360 - 180;
            double n = Math.PI * (1 - 2 * point.Y / size);
            double latitude = Math.Atan(Math.Sinh(n)) * 180 / Math.PI;
            return new GeoPoint(latitude, longitude);
        }
    }
}

// The map panel ------------------------------------------------------------
namespace DevExpress.Xpf.Map
{
    public partial class MapControl
    {
        /// <summary>Whether zoom and scroll are animated (springs); the stand-in moves at once either way.</summary>
        public bool UseSprings { get; set; } = true;
    }
}
