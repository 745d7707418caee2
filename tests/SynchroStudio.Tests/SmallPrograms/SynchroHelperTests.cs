using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Azure.Data.Tables;
using Xunit;

namespace SynchroStudioTests.SmallPrograms
{
    /// <summary>
    /// SynchroHelper (015) run as `xvfb-run -a mono SynchroHelper.exe`, its metric cache folder set in its .config,
    /// against Azurite (started by .ci/run): metric files that the studio's TMetricSaver writes end up in the table "metrics".
    /// </summary>
    public class SynchroHelperTests
    {
        const string Storage = "UseDevelopmentStorage=true";
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(45);

        sealed class RunningHelper : IDisposable
        {
            public string Dir, CacheFolder, Log;
            public Dictionary<string, string> Env;
            Process process;

            public RunningHelper(Action<RunningHelper> beforeStart)
            {
                string dir = Dir = MonoPrograms.NewTempDir();
                string app = Path.Combine(dir, "app");
                Directory.CreateDirectory(app);
                foreach (string f in Directory.GetFiles(MonoPrograms.OutputDir("015_SynchroHelper")))
                    File.Copy(f, Path.Combine(app, Path.GetFileName(f)));

                // A user points the cache folder elsewhere by giving an absolute path in the program's .config.
                CacheFolder = Path.Combine(dir, "MetricCache");
                string config = Path.Combine(app, "SynchroHelper.exe.config");
                var doc = XDocument.Load(config);
                doc.Descendants("add").Single(e => (string)e.Attribute("key") == "AppDataMetricCacheFolder").SetAttributeValue("value", CacheFolder);
                doc.Save(config);

                string home = Path.Combine(dir, "home");
                string localAppData = Path.Combine(home, ".local", "share");
                Directory.CreateDirectory(localAppData);
                Log = localAppData + "\\Syrolio\\Synchro Studio 12\\Logs\\SynchroHelperLog.txt";

                new TableClient(Storage, "metrics").CreateIfNotExists();
                Directory.CreateDirectory(CacheFolder);
                Env = new Dictionary<string, string> { ["HOME"] = home };
                beforeStart(this);

                process = MonoPrograms.Start("xvfb-run", new[] { "-a", "mono", Path.Combine(app, "SynchroHelper.exe") }, app, Env);
                WaitFor(() => File.Exists(Log) && File.ReadAllText(Log).Contains("Starting Notification Handler"), "the helper's start");
                Thread.Sleep(500);
                Assert.False(process.HasExited, "the helper ended: " + File.ReadAllText(Log));
            }

            public void WaitFor(Func<bool> done, string what)
            {
                var watch = Stopwatch.StartNew();
                while (!done())
                {
                    if (watch.Elapsed > Wait)
                        Assert.Fail("timed out waiting for " + what + "; log: " + (File.Exists(Log) ? File.ReadAllText(Log) : "none"));
                    Thread.Sleep(250);
                }
            }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill(true);
                process.WaitForExit(10000);
                process.Dispose();
                try { Directory.Delete(Dir, true); } catch (IOException) { }
            }
        }

        /// <summary>A metric file as TMetricSaver.DoCacheMetric writes it: the metric's XML in base64, in {guid}.l.</summary>
        static string WriteMetric(string folder, string name, string data)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><MetricEntity><ProductName>Synchro Studio</ProductName><MetricType>0</MetricType>" +
                "<MetricDate>2026-05-04T13:14:15.000-07:00</MetricDate><MetricName>" + name + "</MetricName><MetricData>" + data + "</MetricData>" +
                "<LicenseInfo></LicenseInfo><HostName>HOST\\user</HostName><Build>12.0.1.5</Build><DialogType>None</DialogType></MetricEntity>";
            string path = Path.Combine(folder, Guid.NewGuid().ToString("B") + ".l");
            File.WriteAllText(path, Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)));
            return path;
        }

        static List<TableEntity> Rows(string partition) =>
            new TableClient(Storage, "metrics").Query<TableEntity>(e => e.PartitionKey == partition).ToList();

        [Fact]
        public void Helper_UploadsTheMetricFilesFoundAtStartAndThoseDroppedLater()
        {
            string name = "HelperTest " + Guid.NewGuid().ToString("N");
            string early = null;
            using var helper = new RunningHelper(h => early = WriteMetric(h.CacheFolder, name, "cached before start"));
            string late = WriteMetric(helper.CacheFolder, name, "dropped while running");

            helper.WaitFor(() => Rows(name).Count == 2, "two rows in metrics for " + name);
            var rows = Rows(name);
            Assert.Equal(new[] { "cached before start", "dropped while running" }, rows.Select(r => r.GetString("MetricData")).OrderBy(s => s));
            Assert.All(rows, r => Assert.Equal("HOST\\user", r.GetString("HostName")));
            helper.WaitFor(() => !File.Exists(early) && !File.Exists(late), "the sent files' deletion");
        }

        [Fact]
        public void Helper_RecordsAFileThatIsNotBase64AsAnInvalidMetricAndDeletesIt()
        {
            string marker = "not base64 " + Guid.NewGuid().ToString("N");
            using var helper = new RunningHelper(h => { });
            string bad = Path.Combine(helper.CacheFolder, Guid.NewGuid().ToString("B") + ".l");
            File.WriteAllText(bad, marker);

            helper.WaitFor(() => Rows("Invalid Metric").Any(r => r.GetString("MetricData").EndsWith(marker)), "an Invalid Metric row");
            var row = Rows("Invalid Metric").Single(r => r.GetString("MetricData").EndsWith(marker));
            Assert.StartsWith("Error in Base64 Decoding: ", row.GetString("MetricData"));
            Assert.False(File.Exists(bad));
        }

        /// <summary>
        /// The two ATMS cloud endpoints that Azurite does not serve, on 127.0.0.1: the CyveTro parameter service (SOAP
        /// GetParams, answering the storage and bus settings as JSON) and the Service Bus REST interface (subscriptions
        /// are accepted; each queued message is handed out once to a receive, then receives find none).
        /// </summary>
        sealed class FakeAtmsCloud : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<string> Messages = new ConcurrentQueue<string>();

            public FakeAtmsCloud()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = await listener.GetContextAsync(); } catch { return; }
                        _ = Task.Run(() => Answer(context));
                    }
                });
            }

            void Answer(HttpListenerContext context)
            {
                string method = context.Request.HttpMethod, path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                Requests.Enqueue(method + " " + path);
                int status = 404;
                string body = "", type = "text/plain";
                if (path == "/cyvetro")
                {
                    string busEndpoint = "Endpoint=" + Url + ";SharedAccessKeyName=listen;SharedAccessKey=a2V5";
                    string json = "{\"Blob\":\"" + Storage + "\",\"Table\":\"" + Storage + "\",\"ServiceBus\":\"" + busEndpoint + "\"}";
                    body = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetParamsResponse xmlns=\"http://online.syrolio.com\">" +
                        "<GetParamsResult>" + System.Security.SecurityElement.Escape(json) + "</GetParamsResult></GetParamsResponse></s:Body></s:Envelope>";
                    (status, type) = (200, "text/xml; charset=utf-8");
                }
                else if (method == "PUT" && path.Contains("/subscriptions/"))
                    status = 201;
                else if (method == "DELETE" && path.EndsWith("/messages/head"))
                {
                    if (Messages.TryDequeue(out string message)) (status, body) = (200, message);
                    else { Thread.Sleep(500); status = 204; }
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                try { context.Response.OutputStream.Write(bytes, 0, bytes.Length); context.Response.Close(); } catch (HttpListenerException) { }
            }

            public void Dispose() => listener.Close();
        }

        [Fact]
        public void Helper_SubscribesToTheUsersBucketAndMarksTheBucketsChangedOnAMessage()
        {
            string bucket = Guid.NewGuid().ToString(), client = Guid.NewGuid().ToString();
            string key = @"Software\Syrolio\SynchroATMSIntegration";
            using var cloud = new FakeAtmsCloud();
            cloud.Messages.Enqueue("FileAdded " + bucket);
            var buckets = new TableClient(Storage, "SynchroATMSBuckets");
            buckets.CreateIfNotExists();
            buckets.AddEntity(new TableEntity("agency " + client, bucket) { ["ATMSAgencyName"] = "Test agency" });
            string regTool = null;

            using var helper = new RunningHelper(h =>
            {
                h.Env["SYNCHRO_ATMS_CYVETRO_URL"] = cloud.Url + "cyvetro";
                h.Env["SYNCHRO_ATMS_TIME_URL"] = cloud.Url + "time";
                regTool = MonoPrograms.RegTool(h.Dir);
                foreach (var (name, value) in new[] { ("ClientGUID", client), ("SynchroSubscribedBuckets", bucket + "_Tester"),
                    ("NotificationsActive", "True"), ("BucketsChanged", "False") })
                    MonoPrograms.Run("mono", new[] { regTool, "set", key, name, value }, h.Dir, h.Env);
            });

            helper.WaitFor(() => cloud.Requests.Contains("PUT /" + bucket + "/subscriptions/" + client), "the subscription to the bucket");
            helper.WaitFor(() => MonoPrograms.Run("mono", new[] { regTool, "get", key }, helper.Dir, helper.Env).Contains("|BucketsChanged=True"),
                "BucketsChanged after the message; requests: " + string.Join(", ", cloud.Requests));
        }
    }
}
