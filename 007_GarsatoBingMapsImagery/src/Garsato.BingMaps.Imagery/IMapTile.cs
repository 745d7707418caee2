using Garsato.BingMaps.Imagery.Model;
using Garsato.BingMaps.Model;
using System.Drawing;

namespace Garsato.BingMaps.Imagery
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
