using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Geographic math of the map: lat/lon of a network point from the map anchor (the network point
    /// whose lat/lon is known), on the same sphere as GrapHelpUnitUnit.GetDistanceToAnchor.
    /// Network Y grows to the north and X to the east.
    /// </summary>
    public class TGeoMath
    {
        public const double EarthRadiusMeters = 6371000.0;

        public const double MetersPerFoot = 0.3048;

        public static double DegreeToRadian(double aDegree)
        {
            return aDegree * Math.PI / 180.0;
        }

        private static double RadianToDegree(double aRadian)
        {
            return aRadian * 180.0 / Math.PI;
        }

        public static double FeetToMeters(double aFeet)
        {
            return aFeet * MetersPerFoot;
        }

        private static double MetersPerUnit(TMeasureUnit aUnit)
        {
            switch (aUnit)
            {
                case TMeasureUnit.muImperialFt: return MetersPerFoot;
                case TMeasureUnit.muMetricKm: return 1000.0;
                case TMeasureUnit.muMetricM: return 1.0;
                case TMeasureUnit.muMetricDm: return 0.1;
                case TMeasureUnit.muMetricCm: return 0.01;
                default: throw new ArgumentOutOfRangeException(nameof(aUnit));
            }
        }

        /// <summary>
        /// The lat/lon of network point (aX, aY), given that network point (aAnchorX, aAnchorY) lies at aAnchor.
        /// </summary>
        public static LatLon DestLatLon(LatLon aAnchor, double aAnchorX, double aAnchorY, double aX, double aY, TMeasureUnit aUnit)
        {
            LatLon result = default(LatLon);
            double meters = MetersPerUnit(aUnit);
            // Y grows to the north and X to the east. For example, 1000 ft north is 304.8 m, which
            // is 304.8 / 6371000 rad, about 0.00274 degrees of latitude.
            double north = (aY - aAnchorY) * meters;
            double east = (aX - aAnchorX) * meters;

            result.Latitude = aAnchor.Latitude + RadianToDegree(north / EarthRadiusMeters);
            // Past a pole the latitude is held at ±90 rather than carried over it.
            if (result.Latitude > 90.0)
            {
                result.Latitude = 90.0;
            }
            else if (result.Latitude < -90.0)
            {
                result.Latitude = -90.0;
            }

            // Inverse haversine: the longitude change over which `east` meters span between the
            // anchor's latitude and the result's. On the equator, 1000 m east gives about 0.00899
            // degrees.
            double cosLats = Math.Cos(DegreeToRadian(aAnchor.Latitude)) * Math.Cos(DegreeToRadian(result.Latitude));
            // At a pole cosLats is 0 (or just below it from rounding); the longitude then stays
            // the anchor's, and the division by zero is avoided.
            double halfLon = cosLats <= 0.0 ? 0.0 : Math.Sin(east / (2.0 * EarthRadiusMeters)) / Math.Sqrt(cosLats);
            // Near a pole the east distance can exceed what the parallel allows. Clamping keeps
            // Asin defined and caps the change at 180 degrees.
            halfLon = Math.Max(-1.0, Math.Min(1.0, halfLon));
            double lon = aAnchor.Longitude + RadianToDegree(2.0 * Math.Asin(halfLon));
            // Brings the longitude back into -180..180.
            while (lon > 180.0)
            {
                lon -= 360.0;
            }
            while (lon < -180.0)
            {
                lon += 360.0;
            }
            result.Longitude = lon;
            return result;
        }
    }
}
