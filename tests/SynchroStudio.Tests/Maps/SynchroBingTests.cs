/*
 * Checks that SynchroBing downloads Bing tiles for an area from a local imagery server and writes
 * a CSV list of them. LocalBingFixture starts one server for the whole class and sets an
 * environment variable to its base URL, so the tests share both server and setting. Each test has
 * its own temporary folder for tiles and for the list file. BuildImage returns an error text,
 * which is empty on success, and the download then runs on until IsComplete reports true, so tests
 * poll before reading results. NumberTiles and MakeList rewrite the list, marking tiles already in
 * the folder as cached unless they have expired.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BingMaps;
using BingMapsServer;
using Synchro.BingMaps.Com;
using Xunit;

namespace SynchroStudioTests.Maps
{
    /// <summary>
    /// The local stand-in of the Bing REST imagery service, started once for these tests on a free
    /// loopback port (it stops by itself after two minutes), and the setting that points the code at it.
    /// </summary>
    public sealed class LocalBingFixture : IDisposable
    {
        public LocalBingFixture()
        {
            // Port 0 picks a free loopback port, and the server stops by itself after two minutes.
            Server = new LocalBingMapsServer(0, TimeSpan.FromMinutes(2));
            // Sets a process-wide variable so that every SynchroBing created afterwards talks to
            // this server.
            Environment.SetEnvironmentVariable(BingMapsSettings.RestUrlVariable, Server.BaseUrl);
        }

        public LocalBingMapsServer Server { get; }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class SynchroBingTests : IClassFixture<LocalBingFixture>, IDisposable
    {
        // Two by two tiles of 800 px at zoom 17 near Denver: the corners lie in tiles (8732, 15928) and (8733, 15929).
        private const double Lat1 = 39.6720, Lon1 = -105.0480, Lat2 = 39.6660, Lon2 = -105.0400;
        private const int Zoom = 17;

        private readonly LocalBingFixture bing;
        private readonly string folder;
        private readonly string listFile;

        public SynchroBingTests(LocalBingFixture bing)
        {
            this.bing = bing;
            folder = Path.Combine(Path.GetTempPath(), "synchro-bing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The list file sits in the same folder as the tiles, so Dispose removes both.
            listFile = Path.Combine(folder, "$binglist.csv");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void BuildImage_DownloadsTheAreaTilesAndWritesTheirList()
        {
            ISynchroBing bingTiles = new SynchroBing();
            bingTiles.SetImageTempFolder(folder);

            // The empty string means the request was accepted; the tiles are fetched after the
            // call returns, hence the wait.
            Assert.Equal("", bingTiles.BuildImage(Lat1, Lon1, Lat2, Lon2, Zoom, listFile));
            WaitUntilComplete(bingTiles);

            // The area covers 2 × 2 = 4 tiles.
            Assert.Equal(4, bingTiles.CurrentTile());
            List<string[]> rows = ReadList(out string header);
            Assert.Equal("Filename,X,Y,X2,Y2,Cached", header);
            // Rows run west to east within a tile row, then north to south.
            Assert.Equal(new[] { "Aerial_17_8732_15928.png", "Aerial_17_8733_15928.png", "Aerial_17_8732_15929.png", "Aerial_17_8733_15929.png" },
                rows.Select(r => Path.GetFileName(r[0])));
            // Freshly downloaded tiles are listed with "False" in the Cached column.
            Assert.All(rows, r => Assert.Equal("False", r[5]));
            // north-west corner of the first tile, and the corner that the four tiles share
            Assert.Equal(39.67548439359481, Number(rows[0][1]), 9);
            Assert.Equal(-105.05264282226562, Number(rows[0][2]), 9);
            Assert.Equal(39.66887792306656, Number(rows[0][3]), 9);
            Assert.Equal(-105.04405975341797, Number(rows[0][4]), 9);
            // The first tile's south-east corner is the same point as the last tile's north-west
            // corner, where all four tiles meet.
            Assert.Equal(Number(rows[0][3]), Number(rows[3][1]), 12);
            Assert.Equal(Number(rows[0][4]), Number(rows[3][2]), 12);
            foreach (string[] row in rows)
            {
                Assert.Equal(folder, Path.GetDirectoryName(row[0]));
                // Each tile is saved in the given folder as an 800 × 800 PNG.
                Assert.Equal((800, 800), PngSize(row[0]));
            }
        }

        [Fact]
        public void NumberTiles_ListsKeptTilesAsCachedUntilTheyExpire()
        {
            ISynchroBing bingTiles = new SynchroBing();
            bingTiles.SetImageTempFolder(folder);
            Assert.Equal("", bingTiles.BuildImage(Lat1, Lon1, Lat2, Lon2, Zoom, listFile));
            WaitUntilComplete(bingTiles);

            // The second listing finds all four tiles already in the folder, so each is marked
            // "True".
            Assert.Equal(4, bingTiles.NumberTiles(Lat1, Lon1, Lat2, Lon2, Zoom, listFile));
            Assert.All(ReadList(out _), r => Assert.Equal("True", r[5]));

            // An expiry of 0 days makes the kept tiles count as expired, so MakeList lists them as
            // not cached.
            bingTiles.SetExpiredDays(0);
            Assert.Equal("", bingTiles.MakeList(Lat1, Lon1, Lat2, Lon2, Zoom, listFile));
            Assert.All(ReadList(out _), r => Assert.Equal("False", r[5]));
        }

        [Fact]
        public void BuildImage_ReportsAServiceThatCannotBeReached()
        {
            ISynchroBing bingTiles = new SynchroBing();
            bingTiles.SetImageTempFolder(folder);
            int served = bing.Server.ImagesServed;
            // The server is shared by the whole class, so Available is restored in finally for the
            // other tests.
            bing.Server.Available = false;
            try
            {
                Assert.Equal("Can't connect to Bing Maps service.", bingTiles.BuildImage(Lat1, Lon1, Lat2, Lon2, Zoom, listFile));
            }
            finally
            {
                bing.Server.Available = true;
            }
            // The list still gets its four rows, but no PNG is saved and the served count is
            // unchanged.
            Assert.Equal(4, ReadList(out _).Count);
            Assert.Empty(Directory.GetFiles(folder, "*.png"));
            Assert.Equal(served, bing.Server.ImagesServed);
        }

        private static void WaitUntilComplete(ISynchroBing bingTiles)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 50 ms and fails the test after 30 s.
            while (!bingTiles.IsComplete())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "The tiles were not downloaded within 30 s.");
                Thread.Sleep(50);
            }
        }

        private List<string[]> ReadList(out string header)
        {
            string[] lines = File.ReadAllLines(listFile);
            header = lines[0];
            return lines.Skip(1).Select(l => l.Split(',')).ToList();
        }

        private static double Number(string text)
        {
            // The list uses "." decimals, so numbers are parsed with the invariant culture
            // whatever the machine's locale.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static (int, int) PngSize(string file)
        {
            // A PNG starts with an 8-byte signature followed by the IHDR chunk, whose big-endian
            // width and height sit at bytes 16–19 and 20–23.
            byte[] head = File.ReadAllBytes(file).Take(24).ToArray();
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, head.Take(4));
            return ((head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19],
                (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23]);
        }
    }
}
