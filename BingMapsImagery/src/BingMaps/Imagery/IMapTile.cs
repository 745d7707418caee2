/*
 * Describes one map tile: its screen location, pixel rectangle, scale, covered map area, image
 * file and existence, plus a Delete operation.
 */
using BingMaps.Imagery.Model;
using BingMaps;
using System.Drawing;

namespace BingMaps.Imagery
{
    public interface IMapTile
    {
        /// <summary>
        /// screen location
        /// </summary>
        Point Location { get; }
        Rectangle Pixel { get; }
        Scale Scale { get; }
        string ImageFile { get; }
        MapArea MapArea { get; }
        bool Exists { get; }
        void Delete();
    }
}
