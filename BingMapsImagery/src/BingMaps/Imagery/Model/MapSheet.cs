/*
 * Builds the grid of tiles that covers a geographic area at a given zoom level and imagery set.
 * The area comes either from two corner coordinates or from a center coordinate plus a pixel size.
 * GetTiles turns the area's corners into tile indices and fetches each tile from CacheMgr. It then
 * gives each tile a screen location relative to the grid's top-left tile. Scale stores metres per
 * pixel for each axis and converts them to feet.
 */
using BingMaps;
using System.Collections.Generic;
using System.Device.Location;
using System.Drawing;

namespace BingMaps.Imagery.Model
{
    internal class MapSheet
    {
        private MapArea entireArea;

        private int zoomLevel;

        private ImagerySet imagerySet;

        public MapSheet(
            GeoCoordinate p1,
            GeoCoordinate p2,
            ImagerySet imagerySet,
            int zoomLevel)
        {
            entireArea = new MapArea(p1, p2);
            
            this.imagerySet = imagerySet;
            this.zoomLevel = zoomLevel;
        }

        public MapSheet(
            GeoCoordinate center,
            Size size,
            ImagerySet imagerySet,
            int zoomLevel)
        {
            // Moves to global pixel space at this zoom so the size can be applied in pixels;
            // integer halving means a width of 257 extends 128 pixels each side.
            Point p = TileSystem.CoordinateToPixel(center, zoomLevel);
            Point pUperLeft = new Point(p.X - size.Width / 2, p.Y - size.Height / 2);
            Point pBottomRight = new Point(p.X + size.Width / 2, p.Y + size.Height / 2);

            GeoCoordinate gcUperLeft = TileSystem.PixelToCoordinate(pUperLeft, zoomLevel);
            GeoCoordinate gcBottomRight = TileSystem.PixelToCoordinate(pBottomRight, zoomLevel);

            entireArea = new MapArea(gcUperLeft, gcBottomRight);

            this.imagerySet = imagerySet;
            this.zoomLevel = zoomLevel;
        }
        
        public List<MapTile> GetTiles(out Size tileCount)
        {
            // Three corners suffice: the columns run from NorthWest to NorthEast, and the rows run
            // from NorthWest down to SouthEast.
            Point pUperLeft = TileSystem.CoordinateToTile(entireArea.NorthWest, zoomLevel);
            Point pUperRight = TileSystem.CoordinateToTile(entireArea.NorthEast, zoomLevel);
            Point pBottomRight = TileSystem.CoordinateToTile(entireArea.SouthEast, zoomLevel);

            List<MapTile> tiles = new List<MapTile>();

            int ii = 0, jj = 0;
            // Rows form the outer loop, so the list is row-major, matching tileCount.
            for (int i = pUperLeft.Y; i <= pBottomRight.Y; i++)
            {
                for (int j = pUperLeft.X; j <= pUperRight.X; j++)
                {
                    Point point = new Point(j, i);

                    MapTile tile = CacheMgr.Instance.GetCachedTile(point, imagerySet, zoomLevel);
                    // Position comes from the grid offset, not the tile index; the second row,
                    // third column gets (2*TileSize, 1*TileSize).
                    tile.Location = new Point(jj * TileSystem.TileSize, ii * TileSystem.TileSize);

                    tiles.Add(tile);

                    jj++;
                }
                jj = 0;
                ii++;
            }

            tileCount = new Size();
            // Bounds are inclusive, so tile columns 5 to 7 give a width of 3.
            tileCount.Height = pBottomRight.Y - pUperLeft.Y + 1;
            tileCount.Width = pUperRight.X - pUperLeft.X + 1;

            return tiles;
        }
    }

    public class Scale
    {
        private double x;

        private double y;

        /// <summary>
        /// mater/pixel
        /// </summary>
        internal Scale(double scale)
        {
            x = scale;
            y = scale;
        }

        /// <summary>
        /// mater/pixel
        /// </summary>
        internal Scale(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double X
        {
            get { return x; }
        }

        public double Y
        {
            get { return y; }
        }

        /// <summary>
        /// foot/pixel
        /// </summary>
        public double FootPerPixelX
        {
            // 0.3048 metres make a foot, so 0.6096 m/pixel becomes 2 ft/pixel.
            get { return x / 0.3048; }
        }

        /// <summary>
        /// foot/pixel
        /// </summary>
        public double FootPerPixelY
        {
            get { return y / 0.3048; }
        }

        public override string ToString()
        {
            return string.Format("x=*{0},y=*{1}", x, y);
        }
    }
}
