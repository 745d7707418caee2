/*
 * Converts between latitude/longitude, pixels of the spherical Mercator map, and tile numbers.
 * Every conversion goes through the pixel space of MapSize. Tiles are 800-pixel squares of that
 * space, not 256-pixel ones.
 */
using System;
using System.Device.Location;
using System.Drawing;

namespace BingMaps
{
    /// <summary>
    /// Bing Maps pixel space (spherical Mercator, 256 * 2^zoom pixels around the world)
    /// and the tiles of TileSize pixels that the imagery library cuts it into.
    /// </summary>
    public static class TileSystem
    {
        /// <summary>
        /// CoordinateToTile and MapTile.Pixel both divide or multiply by this, so changing it
        /// changes the whole tile grid.
        /// </summary>
        public const int TileSize = 800;

        public const double EarthRadius = 6378137.0;

        public const double MaxLatitude = 85.05112878;

        public static double MapSize(int zoomLevel)
        {
            // Zoom 1 gives 512 pixels around the world; zoom 3 gives 2048.
            return 256.0 * Math.Pow(2.0, zoomLevel);
        }

        /// <summary>
        /// meter/pixel at a latitude
        /// </summary>
        public static double GroundResolution(double latitude, int zoomLevel)
        {
            latitude = Math.Min(Math.Max(latitude, -MaxLatitude), MaxLatitude);
            // At the equator and zoom 0 this is 2π · 6378137 / 256 ≈ 156543 metres per pixel,
            // halving with each zoom step.
            return Math.Cos(latitude * Math.PI / 180.0) * 2.0 * Math.PI * EarthRadius / MapSize(zoomLevel);
        }

        public static Point CoordinateToPixel(GeoCoordinate coordinate, int zoomLevel)
        {
            // Clamping keeps sinLatitude below 1, so the log stays finite near the poles.
            double latitude = Math.Min(Math.Max(coordinate.Latitude, -MaxLatitude), MaxLatitude);
            double sinLatitude = Math.Sin(latitude * Math.PI / 180.0);
            double x = (coordinate.Longitude + 180.0) / 360.0;
            double y = 0.5 - Math.Log((1.0 + sinLatitude) / (1.0 - sinLatitude)) / (4.0 * Math.PI);
            double size = MapSize(zoomLevel);
            // Clamped to size - 1 so that longitude 180 or the southern limit still lands on the
            // last pixel. For example, (0, 0) at zoom 1 gives x = y = 0.5 and pixel (256, 256).
            int px = (int)Math.Min(Math.Max(Math.Floor(x * size), 0.0), size - 1.0);
            int py = (int)Math.Min(Math.Max(Math.Floor(y * size), 0.0), size - 1.0);
            return new Point(px, py);
        }

        public static GeoCoordinate PixelToCoordinate(Point pixel, int zoomLevel)
        {
            double size = MapSize(zoomLevel);
            // Clamped to [0, size] with the end included, so a tile's right or bottom edge still
            // converts. For example, pixel (256, 256) at zoom 1 gives latitude 0, longitude 0.
            double x = Math.Min(Math.Max(pixel.X, 0.0), size) / size - 0.5;
            double y = 0.5 - Math.Min(Math.Max(pixel.Y, 0.0), size) / size;
            double latitude = 90.0 - 360.0 * Math.Atan(Math.Exp(-y * 2.0 * Math.PI)) / Math.PI;
            double longitude = 360.0 * x;
            return new GeoCoordinate(latitude, longitude);
        }

        public static Point CoordinateToTile(GeoCoordinate coordinate, int zoomLevel)
        {
            Point pixel = CoordinateToPixel(coordinate, zoomLevel);
            // Integer division: at zoom 3, pixel 1024 falls in tile 1 and pixel 799 in tile 0.
            return new Point(pixel.X / TileSize, pixel.Y / TileSize);
        }
    }
}
