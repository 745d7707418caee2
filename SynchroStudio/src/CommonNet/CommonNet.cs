/*
 * Holds one IP geolocation result. A default instance has null strings and zero latitude and
 * longitude.
 */
namespace CommonNet
{
    public struct TGeoLocationIP
    {
        public string IP;

        public string City;

        public string Region;

        public string RegionCode;

        public string Country;

        public string ContinentCode;

        public string Postal;

        public double Latitude;

        public double Longitude;
    }
}
