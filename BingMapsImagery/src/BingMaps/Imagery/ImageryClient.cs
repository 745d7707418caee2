/*
 * Fetches the tile images of a MapExtent into the shared cache folder. RunAsync starts one
 * background Run. Run creates the folder and starts a Download task for every tile at once, and a
 * semaphore sized by Connections limits how many requests are in flight. A tile that is already
 * cached and fresh is counted without a request, and so is each image written. TilesDownloaded
 * therefore climbs toward the tile count, and IsCompleted turns true when Run ends. The folder and
 * expiry settings live in CacheMgr and apply to every client in the process.
 */
using BingMaps.Imagery.Model;
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BingMaps.Imagery
{
    /// <summary>
    /// Downloads the images of an extent's tiles that are not in the cache folder (or are expired)
    /// from the Bing Maps REST imagery service, Connections at a time, in the background.
    /// </summary>
    public class ImageryClient
    {
        /// <summary>
        /// One client is shared by every instance and every download. A request that runs past 60
        /// seconds is cancelled, and its tile is skipped.
        /// </summary>
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private MapExtent extent;

        private CancellationTokenSource cancellation;

        /// <summary>
        /// Many Download tasks finish at once on pool threads, so this is changed only through
        /// Interlocked and read through Volatile.
        /// </summary>
        private int tilesDownloaded;

        private volatile bool isCompleted;

        public ImageryClient(MapExtent extent)
        {
            this.extent = extent;
            Connections = 4;
        }

        /// <summary>
        /// This is static and held by CacheMgr, so setting it changes the cache folder of every
        /// client, not just this one.
        /// </summary>
        public static string TempFolder
        {
            get { return CacheMgr.Instance.Folder; }
            set { CacheMgr.Instance.Folder = value; }
        }

        public static int ExpiredDays
        {
            get { return CacheMgr.Instance.ExpiredDays; }
            set { CacheMgr.Instance.ExpiredDays = value; }
        }

        public int Connections { get; set; }

        /// <summary>
        /// Tiles that are in the cache folder now: downloaded, or found there still good.
        /// </summary>
        public int TilesDownloaded
        {
            get { return Volatile.Read(ref tilesDownloaded); }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        /// <summary>
        /// Works once per instance; a second call throws because cancellation is already set. It
        /// returns at once, so poll IsCompleted and TilesDownloaded to follow progress.
        /// </summary>
        public void RunAsync()
        {
            if (cancellation != null)
            {
                throw new InvalidOperationException("The download has already been started.");
            }
            cancellation = new CancellationTokenSource();
            CancellationToken token = cancellation.Token;
            Task.Run(() => Run(token));
        }

        /// <summary>
        /// Does nothing before RunAsync or after the run has ended. Tiles already written stay in
        /// the cache.
        /// </summary>
        public void CancelAsync()
        {
            if (cancellation != null && !isCompleted)
            {
                cancellation.Cancel();
            }
        }

        private async Task Run(CancellationToken token)
        {
            try
            {
                Directory.CreateDirectory(TempFolder);
                // Math.Max keeps at least one slot, so a Connections of 0 or less still downloads
                // one tile at a time.
                using (SemaphoreSlim gate = new SemaphoreSlim(Math.Max(1, Connections)))
                {
                    Task[] downloads = new Task[extent.MapTiles.Count];
                    for (int i = 0; i < downloads.Length; i++)
                    {
                        // Every task is created up front, and each one waits on the gate itself,
                        // so only Connections requests run together.
                        downloads[i] = Download(extent.MapTiles[i], gate, token);
                    }
                    await Task.WhenAll(downloads).ConfigureAwait(false);
                }
            }
            finally
            {
                // Set in finally so that IsCompleted also turns true when the run is cancelled or
                // the folder cannot be created.
                isCompleted = true;
            }
        }

        private async Task Download(MapTile tile, SemaphoreSlim gate, CancellationToken token)
        {
            // A fresh cached tile is counted before it takes a slot, so it never waits behind
            // downloads.
            if (tile.Exists)
            {
                Interlocked.Increment(ref tilesDownloaded);
                return;
            }
            try
            {
                await gate.WaitAsync(token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancelled while waiting: the slot was never taken, so this returns before the
                // try whose finally releases it.
                return;
            }
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(TileUrl(tile), token).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // A failed status leaves the tile uncounted; the finally below still
                        // releases the slot.
                        return;
                    }
                    byte[] image = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    // The image is written to a side file and then moved over ImageFile. A
                    // half-written image therefore never stands at ImageFile, where Exists would
                    // take it as cached.
                    string part = tile.ImageFile + ".part";
                    await File.WriteAllBytesAsync(part, image, token).ConfigureAwait(false);
                    File.Move(part, tile.ImageFile, true);
                    Interlocked.Increment(ref tilesDownloaded);
                }
            }
            catch (HttpRequestException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (IOException)
            {
            }
            finally
            {
                // Reached only after WaitAsync has succeeded, so each release matches exactly one
                // taken slot.
                gate.Release();
            }
        }

        /// <summary>
        /// The REST static map of the tile: centred on it, as many pixels as the tile.
        /// </summary>
        internal static string TileUrl(MapTile tile)
        {
            // Invariant culture keeps a decimal point in the coordinates whatever the thread
            // culture is. For example, Aerial centred at 47.6, -122.3 at zoom 15 gives
            // .../Imagery/Map/Aerial/47.6,-122.3/15?mapSize=800,800&format=png&key=...
            return string.Format(CultureInfo.InvariantCulture,
                "{0}/Imagery/Map/{1}/{2:0.#########},{3:0.#########}/{4}?mapSize={5},{5}&format=png&key={6}",
                BingMapsSettings.RestUrl, tile.ImagerySet, tile.Center.Latitude, tile.Center.Longitude,
                tile.ZoomLevel, TileSystem.TileSize, BingMapsSettings.Key);
        }
    }
}
