using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// The map anchor: the network point (X, Y, in network units) that lies at Latitude/Longitude.
    /// Not set while its lat/lon is 0, 0 (as the project's Bing anchors).
    /// </summary>
    public class TAnchorPoint
    {
        // network units: decimeters when metric, feet otherwise (GrapHelpUnitUnit.DECIMETER_TO_FEET)
        private const double DECIMETER_TO_FEET = 0.328084;

        public TAnchorPoint()
        {
            Clear();
        }

        public TAnchorPoint(int aX, int aY, double aLatitude, double aLongitude)
        {
            SetPoint(aX, aY);
            SetLatLon(aLatitude, aLongitude);
        }

        public int X { get; private set; }

        public int Y { get; private set; }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public void SetPoint(int aX, int aY)
        {
            X = aX;
            Y = aY;
        }

        public void SetLatLon(double aLatitude, double aLongitude)
        {
            Latitude = aLatitude;
            Longitude = aLongitude;
        }

        public void SetLatLon(LatLon aLatLon)
        {
            SetLatLon(aLatLon.Latitude, aLatLon.Longitude);
        }

        public bool IsSet()
        {
            // Only the lat/lon decides this. A point at network 0, 0 with a real lat/lon counts as
            // set, and an anchor placed exactly at lat/lon 0, 0 counts as unset.
            return !(Latitude == 0.0 && Longitude == 0.0);
        }

        public void Clear()
        {
            X = 0;
            Y = 0;
            Latitude = 0.0;
            Longitude = 0.0;
        }

        /// <summary>
        /// The network changes units: the anchor's network point is scaled to the new units.
        /// </summary>
        public void ConvertUnits(bool aToMetric)
        {
            if (!IsSet())
            {
                return;
            }
            // Each call rounds to whole units, so a round trip can move the point. For example,
            // 100 ft goes to 304.8, stored as 305 dm, and back to 100 ft; but 1 dm goes to 0 ft
            // and stays 0.
            double fact = aToMetric ? 1.0 / DECIMETER_TO_FEET : DECIMETER_TO_FEET;
            X = (int)Math.Round(X * fact, MidpointRounding.ToEven);
            Y = (int)Math.Round(Y * fact, MidpointRounding.ToEven);
        }
    }
}
