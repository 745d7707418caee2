using BingMaps;
using BingMaps.Imagery;
using System;
using System.Device.Location;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace Synchro.BingMaps.Com
{
    /// <summary>
    ///  [Class] SynchroBing is a class who helps you downloads Bing Imagery.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class SynchroBing : ISynchroBing
    {
        /// <summary>
        /// Static, so all SynchroBing instances share the client of the latest BuildImage or
        /// MakeList; until one of them runs it is null and CurrentTile, IsComplete and Cancel fail.
        /// </summary>
        static ImageryClient client;

        /// <summary>
        /// It will check your network for you.
        /// </summary>
        /// <returns></returns>
        public static bool CheckForInternetConnection()
        {
            // Any failure to open TestUrl counts as no connection, not only a network fault.
            try
            {
                using (var client = new WebClient())
                {
                    using (var stream = client.OpenRead(TestUrl))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// [Method] BuildImage is a method who help you build image. 
        /// Please note the x1 y1 is the UpperLeft of the bounds, the x2 y2 is the LowerRight of the bounds.
        /// Please note what 'Earth latitude' has to between 90 and -90, 'Earth longitude' has to between 180 and -180.
        /// </summary>
        /// <param name="x1">Earth latitude for point X1</param>
        /// <param name="y1">Earth longitude for point Y1</param>
        /// <param name="x2">Earth latitude for point X2</param>
        /// <param name="y2">Earth longitude for point Y2</param>
        /// <param name="zoomLevel">Zoom level</param>
        /// <param name="fileName">Full file path</param>
        /// <returns>If Success return an empty string, otherwise return exception log</returns>
        public string BuildImage(double x1, double y1, double x2, double y2, int zoomLevel, string fileName)
        {
            string rtt = "";
            var coord1 = new GeoCoordinate(x1, y1);
            var coord2 = new GeoCoordinate(x2, y2);
            MapExtent extent = new MapExtent(coord1, coord2, ImagerySet.Aerial, zoomLevel);

            try
            {
                // Replaces any earlier client; nothing here cancels a download the old one may
                // still be running.
                client = new ImageryClient(extent);
                client.Connections = 20;
                // The tile list is written before the connection check, so it exists even when the
                // download is refused.
                ToSynchro(fileName, extent);

                if (!CheckForInternetConnection())
                {
                    rtt = "Can't connect to Bing Maps service.";
                }
                else
                {
                    // Starts the download and returns at once; callers poll CurrentTile and
                    // IsComplete for progress.
                    client.RunAsync();
                }

                return rtt;
            }
            catch (WebException er)
            {
                return er.Message;
            }
            catch (Exception er)
            {
                return er.Message;
            }
        }

        /// <summary>
        /// [Method] MakeList is a method who help you make a list.
        /// Please note the x1 y1 is the UpperLeft of the bounds, the x2 y2 is the LowerRight of the bounds.
        /// Please note what 'Earth latitude' has to between 90 and -90, 'Earth longitude' has to between 180 and -180.
        /// </summary>
        /// <param name="x1">Earth latitude for point X1</param>
        /// <param name="y1">Earth longitude for point Y1</param>
        /// <param name="x2">Earth latitude for point X2</param>
        /// <param name="y2">Earth longitude for point Y2</param>
        /// <param name="zoomLevel">Zoom level</param>
        /// <param name="fileName">Full file path</param>
        /// <returns>If Success return an empty string, otherwise return exception log</returns>
        public string MakeList(double x1, double y1, double x2, double y2, int zoomLevel, string fileName)
        {
            var coord1 = new GeoCoordinate(x1, y1);
            var coord2 = new GeoCoordinate(x2, y2);
            MapExtent extent = new MapExtent(coord1, coord2, ImagerySet.Aerial, zoomLevel);

            try
            {
                // Same setup as BuildImage but nothing is downloaded; the shared client is still
                // replaced, so progress calls now refer to this extent.
                client = new ImageryClient(extent);
                client.Connections = 20;
                ToSynchro(fileName, extent);

                return "";
            }
            catch (WebException er)
            {
                return er.Message;
            }
            catch (Exception er)
            {
                return er.Message;
            }
        }

        /// <summary>
        /// Writes one CSV row per tile and overwrites any file at path. X and Y are the north-west
        /// latitude and longitude, X2 and Y2 the south-east ones; Cached is the tile's Exists flag.
        /// </summary>
        public void ToSynchro(string path, MapExtent extent)
        {
            using (StreamWriter file = new StreamWriter(path))
            {
                file.WriteLine("Filename,X,Y,X2,Y2,Cached");

                foreach (var tile in extent.Tiles)
                {
                    MapArea area = tile.MapArea;
                    // Invariant format keeps '.' as the decimal separator, so a comma never splits
                    // a coordinate column.
                    string m = $"{tile.ImageFile},{area.NorthWest.Latitude.ToString(Const.nfi)}"
                            + $",{area.NorthWest.Longitude.ToString(Const.nfi)},{area.SouthEast.Latitude.ToString(Const.nfi)}"
                            + $",{area.SouthEast.Longitude.ToString(Const.nfi)}"
                            + $",{tile.Exists}";

                    file.WriteLine(m);
                }
            }
        }

        /// <summary>
        /// [Method] TotalTileCount is a method who help you summarize total tile.
        /// </summary>
        /// <param name="extent"></param>
        /// <returns>Total tile</returns>
        public static int TotalTileCount(MapExtent extent)
        {
            return extent.Tiles.Count();
        }

        /// <summary>
        /// [Method] CurrentTile is a method who help you about progress success ratio.
        /// </summary>
        /// <returns>Total success tile</returns>
        public int CurrentTile()
        {
            return client.TilesDownloaded;
        }

        /// <summary>
        /// [Method] IsComplete is a method who help you check this process is complete or not.
        /// </summary>
        /// <returns></returns>
        public bool IsComplete()
        {
            return client.IsCompleted;
        }

        /// <summary>
        /// [Method] Cancel is a method who help you attempt to cancel the task.
        /// </summary>
        /// <returns></returns>
        public bool Cancel()
        {
            bool returnValue = false;
            client.CancelAsync();
            return returnValue;
        }

        /// <summary>
        /// [Method] SetExpiredDays is a method who help you setting picture expired days. If expire, Library will automatically re-download picture.
        /// Please note default expired days : 180 days.
        /// </summary>
        /// <param name="value"></param>
        public void SetExpiredDays(int value)
        {
            // Static setting, so it applies to every client in the process.
            ImageryClient.ExpiredDays = value;
        }

        public void SetImageTempFolder(string path)
        {
            ImageryClient.TempFolder = path;
            // Resets ExpiredDays to 180, so SetExpiredDays must be called after this or its value
            // is lost.
            ImageryClient.ExpiredDays = 180;
        }

        /// <summary>
        /// Writes the tile list too but leaves client unchanged, so progress calls still refer to
        /// the last BuildImage or MakeList.
        /// </summary>
        public int NumberTiles(double x1, double y1, double x2, double y2, int zoomLevel, string fileName)
        {
            var coord1 = new GeoCoordinate(x1, y1);
            var coord2 = new GeoCoordinate(x2, y2);
            MapExtent extent = new MapExtent(coord1, coord2, ImagerySet.Aerial, zoomLevel);

            ToSynchro(fileName, extent);

            // Enumerates the tiles a second time, after ToSynchro.
            return TotalTileCount(extent);
        }

        // Test Bing Maps connection url
        private static string TestUrl = BingMapsSettings.RestUrl + "/Imagery/Map/Aerial/39.6746586193304,-105.05156993866/19?ms=50,50&key=YOUR_BING_MAPS_KEY&s=1";
    }
}
