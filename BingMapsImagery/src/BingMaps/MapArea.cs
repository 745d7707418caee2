/*
 * Turns any two corners of a latitude/longitude box into its north-west and south-east corners.
 * North-west takes the larger latitude and the smaller longitude. For example, (10, 20) and (5,
 * 30), in either order or as the other diagonal, give north-west (10, 20) and south-east (5, 30).
 */
using System;
using System.Device.Location;

namespace BingMaps
{
    /// <summary>
    /// A rectangle of the earth between two corners, whichever corners they are.
    /// </summary>
    public class MapArea
    {
        private GeoCoordinate northWest;

        private GeoCoordinate southEast;

        public MapArea(GeoCoordinate p1, GeoCoordinate p2)
        {
            northWest = new GeoCoordinate(Math.Max(p1.Latitude, p2.Latitude), Math.Min(p1.Longitude, p2.Longitude));
            southEast = new GeoCoordinate(Math.Min(p1.Latitude, p2.Latitude), Math.Max(p1.Longitude, p2.Longitude));
        }

        public GeoCoordinate NorthWest
        {
            get { return northWest; }
        }

        public GeoCoordinate NorthEast
        {
            get { return new GeoCoordinate(northWest.Latitude, southEast.Longitude); }
        }

        public GeoCoordinate SouthEast
        {
            get { return southEast; }
        }
    }
}
