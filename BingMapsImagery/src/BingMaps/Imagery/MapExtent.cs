/*
 * Holds the tiles a MapSheet cuts between two corners for one imagery set and zoom level, along
 * with the grid they form. Size is that grid in pixels: for example, 3 by 2 tiles of 800 pixels
 * give 2400 by 1600.
 */
using BingMaps.Imagery.Model;
using System.Collections.Generic;
using System.Device.Location;
using System.Drawing;

namespace BingMaps.Imagery
{
    /// <summary>
    /// The tiles that cover the area between two corners at a zoom level.
    /// </summary>
    public class MapExtent : IMapTileCollection
    {
        private List<MapTile> tiles;

        private Size tileCount;

        public MapExtent(GeoCoordinate p1, GeoCoordinate p2, ImagerySet imagerySet, int zoomLevel)
        {
            MapSheet sheet = new MapSheet(p1, p2, imagerySet, zoomLevel);
            tiles = sheet.GetTiles(out tileCount);
        }

        public IEnumerable<IMapTile> Tiles
        {
            get { return tiles; }
        }

        public Size Size
        {
            get { return new Size(tileCount.Width * TileSystem.TileSize, tileCount.Height * TileSystem.TileSize); }
        }

        public Size TileCount
        {
            get { return tileCount; }
        }

        /// <summary>
        /// The same list as Tiles, typed as MapTile so ImageryClient can reach the image paths.
        /// </summary>
        internal List<MapTile> MapTiles
        {
            get { return tiles; }
        }
    }
}
