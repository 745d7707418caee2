/*
 * Exposes a set of tiles with their overall size and per-axis tile count.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BingMaps.Imagery
{
    public interface IMapTileCollection
    {
        IEnumerable<IMapTile> Tiles { get; }
        Size Size { get; }
        Size TileCount { get; }
    }
}
