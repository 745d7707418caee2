// Stand-in (stubs/) for the trip-generation web service, which cannot be reached from here.
// A small HTTP server on a loopback port (127.0.0.1) that answers from the small table of rates it holds (rates.csv):
//   POST /api/token {userName, passWord}         -> {Login: {AccessToken, ExpiresAt}} for the account it was started
//                                                  with, 401 for any other
//   GET  /api/shorttoken                         -> {Token} (a token for a page address)
//   GET  /api/editions                           -> [{EditionId, EditionName}]
//   GET  /api/editions/{e}/groups                -> [{GroupId, GroupName}]
//   GET  /api/editions/{e}/groups/{g}/landuses   -> [{LandUseId, LandUseName}]
//   GET  /api/editions/{e}/landuses/{code}       -> {LandUseId, LandUseName, GroupId, Studies: [...]}, 404 if none
//   POST /api/trips {edition_id, landuse_id, ...} -> the trips by average rate and fitted curve, 404 if no such study
//   GET  /api/printpreview?...&token=            -> an HTML page with the rate statistics and the fitted curve
// Every request but the sign-in needs "Authorization: Bearer <token>" (the page: token= in its address), else 401.
// It stops by itself after its lifetime. Point the studio at it with the setting SYNCHRO_TRIPGEN_URL = ApiUrl.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TripGenerationServer
{
    public sealed class LocalTripGenerationServer : IDisposable
    {
        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);
        private static readonly TimeSpan ShortTokenLifetime = TimeSpan.FromMinutes(10);

        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly ConcurrentDictionary<string, DateTime> tokens = new ConcurrentDictionary<string, DateTime>();
        private readonly ConcurrentDictionary<string, DateTime> shortTokens = new ConcurrentDictionary<string, DateTime>();
        private readonly string userName;
        private readonly string password;
        private int tripRequests;

        /// <summary>
        /// Listens on 127.0.0.1 (port 0: a free port) for the one account userName/password, and stops by itself
        /// after lifetime.
        /// </summary>
        public LocalTripGenerationServer(int port, string userName, string password, TimeSpan lifetime)
        {
            this.userName = userName;
            this.password = password;
            Table = RateTable.Load();
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            listener.Start();
            stop.CancelAfter(lifetime);
            stop.Token.Register(() => listener.Close());
            Task.Run(AcceptLoop);
        }

        public int Port { get; }

        /// <summary>The address of the service's API (the value of the setting SYNCHRO_TRIPGEN_URL).</summary>
        public string ApiUrl
        {
            get { return "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture) + "/api/"; }
        }

        public RateTable Table { get; }

        /// <summary>The number of trip requests answered (with trips or 404).</summary>
        public int TripRequests
        {
            get { return Volatile.Read(ref tripRequests); }
        }

        public void Dispose()
        {
            stop.Cancel();
        }

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (stop.IsCancellationRequested)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            int status = 200;
            string contentType = "application/json";
            string body;
            try
            {
                body = Answer(context.Request, ref status, ref contentType);
            }
            catch (Exception e) when (e is JsonException || e is FormatException)
            {
                status = 400;
                body = JsonConvert.SerializeObject(new { error = e.Message });
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private string Answer(HttpListenerRequest request, ref int status, ref string contentType)
        {
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (path.Length < 2 || path[0] != "api")
            {
                status = 404;
                return Error("no such resource");
            }

            if (request.HttpMethod == "POST" && path.Length == 2 && path[1] == "token")
            {
                JObject signIn = JObject.Parse(ReadBody(request));
                if ((string)signIn["userName"] != userName || (string)signIn["passWord"] != password || userName == null)
                {
                    status = 401;
                    return Error("the user name or the password is wrong");
                }
                string token = NewToken();
                DateTime expiresAt = DateTime.UtcNow + TokenLifetime;
                tokens[token] = expiresAt;
                return JsonConvert.SerializeObject(new { Login = new { AccessToken = token, ExpiresAt = expiresAt } });
            }

            if (request.HttpMethod == "GET" && path.Length == 2 && path[1] == "printpreview")
            {
                string pageToken = request.QueryString["token"];
                if (!IsValid(shortTokens, pageToken) && !IsValid(tokens, pageToken))
                {
                    status = 401;
                    return Error("no valid token");
                }
                RateRow page = Find(request.QueryString["edition_id"], request.QueryString["landuse_id"],
                    request.QueryString["subcategory_id"], request.QueryString["setting_id"],
                    request.QueryString["period_id"], request.QueryString["type_id"], request.QueryString["iv_id"]);
                if (page == null)
                {
                    status = 404;
                    return Error("no study for this land use, setting, period, trip type and variable");
                }
                contentType = "text/html";
                return PrintPreview(page);
            }

            string authorization = request.Headers["Authorization"] ?? string.Empty;
            string bearer = authorization.StartsWith("Bearer ", StringComparison.Ordinal) ? authorization.Substring(7) : null;
            if (!IsValid(tokens, bearer))
            {
                status = 401;
                return Error("no valid token");
            }

            if (request.HttpMethod == "GET" && path.Length == 2 && path[1] == "shorttoken")
            {
                string shortToken = NewToken().Substring(0, 12);
                shortTokens[shortToken] = DateTime.UtcNow + ShortTokenLifetime;
                return JsonConvert.SerializeObject(new { Token = shortToken });
            }

            if (request.HttpMethod == "GET" && path[1] == "editions")
            {
                if (path.Length == 2)
                {
                    return Json(Table.Rows.GroupBy(r => r.EditionId)
                        .Select(g => new { EditionId = g.Key, EditionName = g.First().EditionName }));
                }
                var edition = Table.Rows.Where(r => r.EditionId == path[2]).ToList();
                if (path.Length == 4 && path[3] == "groups")
                {
                    return Json(edition.GroupBy(r => r.GroupId)
                        .Select(g => new { GroupId = g.Key, GroupName = g.First().GroupName }));
                }
                if (path.Length == 6 && path[3] == "groups" && path[5] == "landuses")
                {
                    return Json(edition.Where(r => r.GroupId == path[4]).GroupBy(r => r.LandUseId)
                        .Select(g => new { LandUseId = g.Key, LandUseName = g.First().LandUseName }));
                }
                if (path.Length == 5 && path[3] == "landuses")
                {
                    var studies = edition.Where(r => r.LandUseId == path[4]).ToList();
                    if (studies.Count == 0)
                    {
                        status = 404;
                        return Error("no such land use");
                    }
                    return Json(new
                    {
                        LandUseId = studies[0].LandUseId, LandUseName = studies[0].LandUseName, GroupId = studies[0].GroupId,
                        Studies = studies.Select(s => new
                        {
                            s.SubcategoryId, s.SubcategoryName, s.SettingId, s.SettingName, s.PeriodId, s.PeriodName,
                            s.TypeId, s.TypeName, s.IvId, s.IvName,
                            DatarangeLow = s.RangeLow.ToString(CultureInfo.InvariantCulture),
                            DatarangeHigh = s.RangeHigh.ToString(CultureInfo.InvariantCulture)
                        })
                    });
                }
            }

            if (request.HttpMethod == "POST" && path.Length == 2 && path[1] == "trips")
            {
                Interlocked.Increment(ref tripRequests);
                JObject trip = JObject.Parse(ReadBody(request));
                RateRow row = Find((string)trip["edition_id"], (string)trip["landuse_id"], (string)trip["subcategory_id"],
                    (string)trip["setting_id"], (string)trip["period_id"], (string)trip["type_id"], (string)trip["iv_id"]);
                if (row == null)
                {
                    status = 404;
                    return Error("no study for this land use, setting, period, trip type and variable");
                }
                double size = double.Parse((string)trip["size"] ?? string.Empty, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (size < 0)
                {
                    status = 400;
                    return Error("the size is negative");
                }
                return Json(Trips(row, size));
            }

            status = 404;
            return Error("no such resource");
        }

        /// <summary>
        /// The trips at the given size: total by the average rate and by the fitted curve (rounded), the entering share
        /// of it (rounded) and the rest exiting; "Not Available" where the curve has no value.
        /// </summary>
        public static object Trips(RateRow row, double size)
        {
            const string notAvailable = "Not Available";
            int averageTrips = (int)Math.Round(row.AverageRate * size, MidpointRounding.AwayFromZero);
            int averageEntry = (int)Math.Round(averageTrips * row.EntryPercent / 100.0, MidpointRounding.AwayFromZero);
            double? fitted = row.FittedTrips(size);
            int fittedTrips = fitted.HasValue ? (int)Math.Round(Math.Max(0, fitted.Value), MidpointRounding.AwayFromZero) : 0;
            int fittedEntry = (int)Math.Round(fittedTrips * row.EntryPercent / 100.0, MidpointRounding.AwayFromZero);
            string Count(int value) => value.ToString(CultureInfo.InvariantCulture);
            return new
            {
                AverageRate = RateRow.Format(row.AverageRate),
                AverageTrips = Count(averageTrips),
                AverageEntryTrips = Count(averageEntry),
                AverageExitTrips = Count(averageTrips - averageEntry),
                FittedType = fitted.HasValue ? row.FittedType : notAvailable,
                FittedTrips = fitted.HasValue ? Count(fittedTrips) : notAvailable,
                FittedEntryTrips = fitted.HasValue ? Count(fittedEntry) : notAvailable,
                FittedExitTrips = fitted.HasValue ? Count(fittedTrips - fittedEntry) : notAvailable,
                EntryDistribution = row.EntryPercent.ToString("0", CultureInfo.InvariantCulture) + "% entering",
                ExitDistribution = (100 - row.EntryPercent).ToString("0", CultureInfo.InvariantCulture) + "% exiting"
            };
        }

        private static string PrintPreview(RateRow row)
        {
            string average = ((row.RangeLow + row.RangeHigh) / 2.0).ToString("0", CultureInfo.InvariantCulture);
            string legend = "<text>Study Site</text><text>Average Rate</text>"
                + (row.HasEquation
                    ? "<text>Fitted Curve Equation: " + WebUtility.HtmlEncode(row.Equation) + "</text><text>R2= "
                      + RateRow.Format(row.R2) + "</text>"
                    : string.Empty);
            return "<html><head><title>" + WebUtility.HtmlEncode(row.LandUseId + " " + row.LandUseName) + "</title></head><body>"
                + "<h1>" + WebUtility.HtmlEncode(row.LandUseName + " (" + row.LandUseId + ")") + "</h1>"
                + "<p>" + WebUtility.HtmlEncode(row.PeriodName + ", " + row.SettingName + ", " + row.TypeName) + "</p>"
                + "<table>"
                + "<tr><td>Average Rate</td><td id=\"txtAvgRateValue\">" + RateRow.Format(row.AverageRate) + "</td></tr>"
                + "<tr><td>Range of Rates</td><td id=\"txtRangeOfRateValue\">" + RateRow.Format(row.RateLow) + " - "
                + RateRow.Format(row.RateHigh) + "</td></tr>"
                + "<tr><td>Standard Deviation</td><td id=\"txtStdDeviationValue\">" + RateRow.Format(row.StdDeviation) + "</td></tr>"
                + "<tr><td id=\"txtAvgNumberKey\">Avg. Num. of " + WebUtility.HtmlEncode(row.IvName) + "</td>"
                + "<td id=\"txtAvgNumberValue\">" + average + "</td></tr>"
                + "<tr><td>Number of Studies</td><td id=\"txtNumberOfStudiesValue\">"
                + row.Studies.ToString(CultureInfo.InvariantCulture) + "</td></tr>"
                + "</table>"
                + "<svg class=\"legends\"><svg><g>" + legend + "</g></svg></svg>"
                + "</body></html>";
        }

        private RateRow Find(string editionId, string landUseId, string subcategoryId, string settingId, string periodId,
            string typeId, string ivId)
        {
            return Table.Find(editionId, landUseId, subcategoryId, settingId, periodId, typeId, ivId);
        }

        private static bool IsValid(ConcurrentDictionary<string, DateTime> issued, string token)
        {
            return token != null && issued.TryGetValue(token, out DateTime expiresAt) && expiresAt > DateTime.UtcNow;
        }

        private static string NewToken() => Guid.NewGuid().ToString("N");

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string Json(object value) => JsonConvert.SerializeObject(value);

        private static string Error(string message) => JsonConvert.SerializeObject(new { error = message });
    }
}
