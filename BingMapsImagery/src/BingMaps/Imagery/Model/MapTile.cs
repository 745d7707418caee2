/*
 * Describes one square tile by its column and row in the TileSystem grid. Its pixel rectangle,
 * centre, corners and scale are all derived from that position. The image path is fixed at
 * construction. Exists and Delete act on that file, and CacheMgr's expiry decides whether it
 * counts as fresh.
 */
using System.Device.Location;
using System.Drawing;
using System.IO;

namespace BingMaps.Imagery.Model
{
    /// <summary>
    /// One tile of a map sheet: TileSystem.TileSize pixels square, its image in the cache folder.
    /// </summary>
    internal class MapTile : IMapTile
    {
        private Point tile;

        private ImagerySet imagerySet;

        private int zoomLevel;

        private string imageFile;

        public MapTile(Point tile, ImagerySet imagerySet, int zoomLevel, string imageFile)
        {
            this.tile = tile;
            this.imagerySet = imagerySet;
            this.zoomLevel = zoomLevel;
            this.imageFile = imageFile;
        }

        /// <summary>
        /// screen location
        /// </summary>
        public Point Location { get; set; }

        public ImagerySet ImagerySet
        {
            get { return imagerySet; }
        }

        public int ZoomLevel
        {
            get { return zoomLevel; }
        }

        public Rectangle Pixel
        {
            // For example, tile (2, 1) covers pixels 1600 to 2400 across and 800 to 1600 down.
            get { return new Rectangle(tile.X * TileSystem.TileSize, tile.Y * TileSystem.TileSize, TileSystem.TileSize, TileSystem.TileSize); }
        }

        public GeoCoordinate Center
        {
            get
            {
                Rectangle pixel = Pixel;
                // For tile (2, 1) the centre pixel is (2000, 1200), which is then turned back into
                // latitude and longitude.
                return TileSystem.PixelToCoordinate(new Point(pixel.X + pixel.Width / 2, pixel.Y + pixel.Height / 2), zoomLevel);
            }
        }

        public Scale Scale
        {
            // Metres per pixel at the centre latitude, so the scale differs from tile to tile at
            // one zoom level.
            get { return new Scale(TileSystem.GroundResolution(Center.Latitude, zoomLevel)); }
        }

        public string ImageFile
        {
            get { return imageFile; }
        }

        public MapArea MapArea
        {
            get
            {
                Rectangle pixel = Pixel;
                // Right and Bottom lie one pixel past the tile, on the next tile's edge, so
                // neighbouring tiles share their borders.
                return new MapArea(TileSystem.PixelToCoordinate(pixel.Location, zoomLevel),
                    TileSystem.PixelToCoordinate(new Point(pixel.Right, pixel.Bottom), zoomLevel));
            }
        }

        public bool Exists
        {
            // Counts a fresh cache file only: an image older than ExpiredDays counts as missing
            // and is fetched again.
            get { return CacheMgr.Instance.IsCached(imageFile); }
        }

        public void Delete()
        {
            if (File.Exists(imageFile))
            {
                File.Delete(imageFile);
            }
        }
    }
}
