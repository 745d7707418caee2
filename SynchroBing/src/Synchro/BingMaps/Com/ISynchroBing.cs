/*
 * Declares the operations for tiling a latitude/longitude box at a zoom level, writing its tile
 * list to a file, starting the download, and then polling or cancelling its progress.
 */
namespace Synchro.BingMaps.Com
{
    /// <summary>
    /// [Interface]
    /// </summary>
    public interface ISynchroBing
    {
        /// <summary>
        /// SynchroBing returns an empty string once the download has started; otherwise it returns
        /// an error message.
        /// </summary>
        string BuildImage(double x1, double y1, double x2, double y2, int zoomLevel, string fileName);

        string MakeList(double x1, double y1, double x2, double y2, int zoomLevel, string fileName);

        int NumberTiles(double x1, double y1, double x2, double y2, int zoomLevel, string fileName);

        void SetImageTempFolder(string path);

        int CurrentTile();

        bool IsComplete();

        bool Cancel();

        void SetExpiredDays(int value);
    }
}
