// Stand-in (stubs/) for the Bing Maps REST imagery service, which cannot be reached from here.
// A small HTTP server on a loopback port that answers
//   GET /REST/v1/Imagery/Map/{imagerySet}/{latitude},{longitude}/{zoomLevel}?mapSize=W,H (or ms=W,H)&key=...
// with a plain PNG of W x H pixels (a blank placeholder picture, not an aerial photo).
// A request without a key is refused (401), as the service does; the key's value is not checked
// (there is no real key here). Available = false makes it answer 503, like a service that is down.
// Point the code at it with the setting SYNCHRO_BING_REST_URL = BaseUrl.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BingMapsServer
{
    public sealed class LocalBingMapsServer : IDisposable
    {
        public const string RestPath = "/REST/v1";

        private const int MaxImageSide = 2000;

        private readonly TcpListener listener;

        private readonly CancellationTokenSource stop = new CancellationTokenSource();

        private int imagesServed;

        /// <summary>
        /// Listens on 127.0.0.1 (port 0: a free port) and stops by itself after lifetime.
        /// </summary>
        public LocalBingMapsServer(int port, TimeSpan lifetime)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Available = true;
            stop.CancelAfter(lifetime);
            stop.Token.Register(() => listener.Stop());
            Task.Run(AcceptLoop);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture) + RestPath; }
        }

        public bool Available { get; set; }

        public int ImagesServed
        {
            get { return Volatile.Read(ref imagesServed); }
        }

        public void Dispose()
        {
            stop.Cancel();
        }

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stop.Token).ConfigureAwait(false);
                }
                catch (Exception) when (stop.IsCancellationRequested)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string requestLine = await ReadHead(stream).ConfigureAwait(false);
                    if (requestLine == null)
                    {
                        return;
                    }
                    int status;
                    string contentType;
                    byte[] body = Answer(requestLine, out status, out contentType);
                    string head = "HTTP/1.1 " + status.ToString(CultureInfo.InvariantCulture) + " " + Reason(status) + "\r\n"
                        + "Content-Type: " + contentType + "\r\n"
                        + "Content-Length: " + body.Length.ToString(CultureInfo.InvariantCulture) + "\r\n"
                        + "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    await stream.WriteAsync(headBytes, 0, headBytes.Length).ConfigureAwait(false);
                    await stream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>
        /// Reads up to the blank line that ends the request head; returns its first line.
        /// </summary>
        private static async Task<string> ReadHead(NetworkStream stream)
        {
            StringBuilder head = new StringBuilder();
            byte[] one = new byte[1];
            while (head.Length < 16384)
            {
                int read = await stream.ReadAsync(one, 0, 1).ConfigureAwait(false);
                if (read == 0)
                {
                    return null;
                }
                head.Append((char)one[0]);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                {
                    string text = head.ToString();
                    return text.Substring(0, text.IndexOf("\r\n", StringComparison.Ordinal));
                }
            }
            return null;
        }

        private byte[] Answer(string requestLine, out int status, out string contentType)
        {
            contentType = "text/plain";
            string[] parts = requestLine.Split(' ');
            if (parts.Length < 2 || parts[0] != "GET")
            {
                status = 405;
                return Encoding.ASCII.GetBytes("Only GET is served.");
            }
            if (!Available)
            {
                status = 503;
                return Encoding.ASCII.GetBytes("The service is not available.");
            }
            string target = parts[1];
            int queryStart = target.IndexOf('?');
            string path = queryStart < 0 ? target : target.Substring(0, queryStart);
            Dictionary<string, string> query = ParseQuery(queryStart < 0 ? "" : target.Substring(queryStart + 1));

            // Only the centre-point-and-zoom form of the address is matched. Other forms the Bing
            // Maps imagery service accepts, such as a map area given in the query, get 404 here.
            string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            // REST, v1, Imagery, Map, {set}, {lat},{lon}, {zoom}
            if (segments.Length != 7 || segments[0] != "REST" || segments[1] != "v1" || segments[2] != "Imagery" || segments[3] != "Map")
            {
                status = 404;
                return Encoding.ASCII.GetBytes("Not found.");
            }
            string key;
            if (!query.TryGetValue("key", out key) || key.Length == 0)
            {
                status = 401;
                return Encoding.ASCII.GetBytes("A key is required.");
            }
            double latitude, longitude;
            int zoom;
            string[] point = segments[5].Split(',');
            if (point.Length != 2
                || !double.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude)
                || latitude < -90 || latitude > 90 || longitude < -180 || longitude > 180
                || !int.TryParse(segments[6], NumberStyles.Integer, CultureInfo.InvariantCulture, out zoom)
                || zoom < 1 || zoom > 21)
            {
                status = 400;
                return Encoding.ASCII.GetBytes("Bad centre point or zoom level.");
            }
            string size;
            int width = 350, height = 350;
            if (query.TryGetValue("mapSize", out size) || query.TryGetValue("ms", out size))
            {
                string[] wh = size.Split(',');
                // Any size from 1x1 up to 2000x2000 is accepted here. The Bing Maps service takes
                // widths from 80 to 2000 and heights from 80 to 1500 pixels.
                if (wh.Length != 2
                    || !int.TryParse(wh[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
                    || !int.TryParse(wh[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out height)
                    || width < 1 || height < 1 || width > MaxImageSide || height > MaxImageSide)
                {
                    status = 400;
                    return Encoding.ASCII.GetBytes("Bad map size.");
                }
            }
            status = 200;
            contentType = "image/png";
            Interlocked.Increment(ref imagesServed);
            return PngImage.Solid(width, height, 0x5A, 0x78, 0x4B);
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                result[name] = value;
            }
            return result;
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                default: return "Service Unavailable";
            }
        }
    }
}
