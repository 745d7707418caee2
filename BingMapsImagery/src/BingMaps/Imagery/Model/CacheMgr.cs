using System;
using System.Drawing;
using System.IO;

namespace BingMaps.Imagery.Model
{
    /// <summary>
    /// The folder where tile images are kept and how long a kept image stays good.
    /// </summary>
    internal sealed class CacheMgr
    {
        /// <summary>
        /// One folder and one expiry are shared by every extent and client.
        /// </summary>
        private static readonly CacheMgr instance = new CacheMgr();

        private CacheMgr()
        {
            Folder = Path.Combine(Path.GetTempPath(), "BingMapsImagery");
            ExpiredDays = 180;
        }

        public static CacheMgr Instance
        {
            get { return instance; }
        }

        public string Folder { get; set; }

        public int ExpiredDays { get; set; }

        public MapTile GetCachedTile(Point tile, ImagerySet imagerySet, int zoomLevel)
        {
            // Named by set, zoom, column and row, e.g. Aerial_12_3_5.png, so tiles of different
            // sets or zooms never share a file.
            string name = string.Format("{0}_{1}_{2}_{3}.png", imagerySet, zoomLevel, tile.X, tile.Y);
            return new MapTile(tile, imagerySet, zoomLevel, Path.Combine(Folder, name));
        }

        /// <summary>
        /// The image is there and younger than ExpiredDays.
        /// </summary>
        public bool IsCached(string imageFile)
        {
            if (!File.Exists(imageFile))
            {
                return false;
            }
            // Age is taken from the last write time, which a fresh download resets. ExpiredDays of
            // zero or less makes every image count as not cached.
            return DateTime.UtcNow - File.GetLastWriteTimeUtc(imageFile) < TimeSpan.FromDays(ExpiredDays);
        }
    }
}
