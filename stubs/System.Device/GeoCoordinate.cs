// Stand-in (stubs/) for System.Device.Location.GeoCoordinate of the .NET Framework assembly System.Device,
// which .NET 10 does not have. Only what the callers use (SynchroBing, the BingMapsImagery library):
// a latitude/longitude pair in degrees, checked on construction.
using System.Globalization;

namespace System.Device.Location
{
    /// <summary>
    /// Equals compares references here; the .NET Framework class compares latitude and longitude.
    /// </summary>
    public class GeoCoordinate
    {
        private readonly double latitude;
        private readonly double longitude;

        public GeoCoordinate(double latitude, double longitude)
        {
            if (double.IsNaN(latitude) || latitude < -90.0 || latitude > 90.0)
                throw new ArgumentOutOfRangeException(nameof(latitude), "Latitude must be between -90 and 90 degrees.");
            if (double.IsNaN(longitude) || longitude < -180.0 || longitude > 180.0)
                throw new ArgumentOutOfRangeException(nameof(longitude), "Longitude must be between -180 and 180 degrees.");
            this.latitude = latitude;
            this.longitude = longitude;
        }

        public double Latitude
        {
            get { return latitude; }
        }

        public double Longitude
        {
            get { return longitude; }
        }

        public override string ToString()
        {
            return latitude.ToString(CultureInfo.InvariantCulture) + ", " + longitude.ToString(CultureInfo.InvariantCulture);
        }
    }
}
