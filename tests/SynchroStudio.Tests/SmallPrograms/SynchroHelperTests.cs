/*
 * Starts a copy of the built SynchroHelper under Mono, with a rewritten cache folder and a private
 * HOME. It waits for its start line in the log and then checks what reaches Azure table storage.
 * RunningHelper owns the process and temp folder, and its callback lets a test seed files or
 * settings before launch. The notification test seeds Mono registry values through the regtool and
 * points the helper at stub services via environment variables. It then watches the stub Service
 * Bus and the registry for the helper's reaction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Azure.Data.Tables;
using Synchro.ATMS.Integration.Actions;
using Synchro.ATMS.Integration.Model;
using SynchroStudioTests.Atms;
using Xunit;

namespace SynchroStudioTests.SmallPrograms
{
    /// <summary>
    /// SynchroHelper run as `xvfb-run -a mono SynchroHelper.exe`, its metric cache folder set in its .config,
    /// against Azurite (started by .ci/run): metric files that the studio's TMetricSaver writes end up in the table "metrics".
    /// </summary>
    public class SynchroHelperTests
    {
        /// <summary>
        /// This connection string targets the local storage emulator.
        /// </summary>
        const string Storage = "UseDevelopmentStorage=true";
        /// <summary>
        /// Wait is the upper bound for every WaitFor poll.
        /// </summary>
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(45);

        /// <summary>
        /// The constructor copies the helper's build output, edits its config and prepares the
        /// folders and table. It runs the callback, starts the process, waits for the start line,
        /// then checks the process is still alive. Dispose kills and cleans up.
        /// </summary>
        internal sealed class RunningHelper : IDisposable
        {
            public string Dir, CacheFolder, Log;
            public Dictionary<string, string> Env;
            Process process;

            public RunningHelper(Action<RunningHelper> beforeStart)
            {
                string dir = Dir = MonoPrograms.NewTempDir();
                string app = Path.Combine(dir, "app");
                Directory.CreateDirectory(app);
                foreach (string f in Directory.GetFiles(MonoPrograms.OutputDir("SynchroHelper")))
                    File.Copy(f, Path.Combine(app, Path.GetFileName(f)));

                // A user points the cache folder elsewhere by giving an absolute path in the program's .config.
                CacheFolder = Path.Combine(dir, "MetricCache");
                string config = Path.Combine(app, "SynchroHelper.exe.config");
                var doc = XDocument.Load(config);
                // Single throws unless the config has exactly one add element with this key.
                doc.Descendants("add").Single(e => (string)e.Attribute("key") == "AppDataMetricCacheFolder").SetAttributeValue("value", CacheFolder);
                doc.Save(config);

                string home = Path.Combine(dir, "home");
                string localAppData = Path.Combine(home, ".local", "share");
                Directory.CreateDirectory(localAppData);
                Log = localAppData + "\\Syrolio\\Synchro Studio 12\\Logs\\SynchroHelperLog.txt";

                // The table is created before the helper starts, so the helper's writes and the
                // test's queries find it.
                new TableClient(Storage, "metrics").CreateIfNotExists();
                Directory.CreateDirectory(CacheFolder);
                Env = new Dictionary<string, string> { ["HOME"] = home };
                // The callback runs after the folders and Env exist but before launch. Files it
                // writes are present at start, and Env changes reach the process.
                beforeStart(this);

                // xvfb-run -a gives Mono a virtual display on a free server number.
                process = MonoPrograms.Start("xvfb-run", new[] { "-a", "mono", Path.Combine(app, "SynchroHelper.exe") }, app, Env);
                WaitFor(() => File.Exists(Log) && File.ReadAllText(Log).Contains("Starting Notification Handler"), "the helper's start");
                // The extra half second lets an early exit after the start line show up before
                // HasExited is checked.
                Thread.Sleep(500);
                Assert.False(process.HasExited, "the helper ended: " + File.ReadAllText(Log));
            }

            public string RegTool() => MonoPrograms.RegTool(Dir);

            /// <summary>
            /// Polls every 250 ms. After Wait, the test fails with the log text, or "none" if the
            /// log does not exist.
            /// </summary>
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
                // The whole process tree is killed if still running. A folder that cannot be
                // deleted is left behind rather than failing the test.
                if (!process.HasExited) process.Kill(true);
                process.WaitForExit(10000);
                process.Dispose();
                try { Directory.Delete(Dir, true); } catch (IOException) { }
            }
        }

        /// <summary>A metric file as TMetricSaver.DoCacheMetric writes it: the metric's XML in base64, in {guid}.l.</summary>
        static string WriteMetric(string folder, string name, string data)
        {
            // The metric name is also the partition that Rows queries, so each test can pick out
            // only its own rows.
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><MetricEntity><ProductName>Synchro Studio</ProductName><MetricType>0</MetricType>" +
                "<MetricDate>2026-05-04T13:14:15.000-07:00</MetricDate><MetricName>" + name + "</MetricName><MetricData>" + data + "</MetricData>" +
                "<LicenseInfo></LicenseInfo><HostName>HOST\\user</HostName><Build>12.0.1.5</Build><DialogType>None</DialogType></MetricEntity>";
            // The "B" format puts the Guid in braces, giving names like {…}.l.
            string path = Path.Combine(folder, Guid.NewGuid().ToString("B") + ".l");
            File.WriteAllText(path, Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)));
            return path;
        }

        /// <summary>
        /// Each call opens a new client and reads the whole partition.
        /// </summary>
        static List<TableEntity> Rows(string partition) =>
            new TableClient(Storage, "metrics").Query<TableEntity>(e => e.PartitionKey == partition).ToList();

        [Fact]
        public void Helper_UploadsTheMetricFilesFoundAtStartAndThoseDroppedLater()
        {
            // A fresh Guid in the name keeps this run's rows apart from earlier runs in the same
            // table.
            string name = "HelperTest " + Guid.NewGuid().ToString("N");
            string early = null;
            // The early file is written in the callback, before the process starts; the late one
            // after it is running.
            using var helper = new RunningHelper(h => early = WriteMetric(h.CacheFolder, name, "cached before start"));
            string late = WriteMetric(helper.CacheFolder, name, "dropped while running");

            // the watcher may hand one write on twice (its Changed events are not serialized): count the files' data
            helper.WaitFor(() => Rows(name).Select(r => r.GetString("MetricData")).Distinct().Count() == 2, "two metrics in metrics for " + name);
            var rows = Rows(name);
            // Distinct folds the duplicate rows the watcher may produce.
            Assert.Equal(new[] { "cached before start", "dropped while running" }, rows.Select(r => r.GetString("MetricData")).Distinct().OrderBy(s => s));
            Assert.All(rows, r => Assert.Equal("HOST\\user", r.GetString("HostName")));
            // The helper deletes each file after sending it.
            helper.WaitFor(() => !File.Exists(early) && !File.Exists(late), "the sent files' deletion");
        }

        [Fact]
        public void Helper_RecordsAFileThatIsNotBase64AsAnInvalidMetricAndDeletesIt()
        {
            string marker = "not base64 " + Guid.NewGuid().ToString("N");
            using var helper = new RunningHelper(h => { });
            string bad = Path.Combine(helper.CacheFolder, Guid.NewGuid().ToString("B") + ".l");
            File.WriteAllText(bad, marker);

            // The Invalid Metric partition collects rows from every run, so only rows ending with
            // this test's marker count.
            helper.WaitFor(() => Rows("Invalid Metric").Any(r => r.GetString("MetricData").EndsWith(marker)), "an Invalid Metric row");
            var rows = Rows("Invalid Metric").Where(r => r.GetString("MetricData").EndsWith(marker)).ToList();
            Assert.All(rows, row => Assert.StartsWith("Error in Base64 Decoding: ", row.GetString("MetricData")));
            // The test expects the bad file to be gone by the time its row is visible.
            Assert.False(File.Exists(bad));
        }
    }

    /// <summary>
    /// SynchroHelper's notification handler with the ATMS stand-ins of stubs/AtmsServices (CyveTro, time server,
    /// Service Bus) and Azurite: the user's settings are in the helper's Mono registry, as the studio leaves them.
    /// </summary>
    [Collection("ATMS")]
    public class SynchroHelperNotificationTests
    {
        /// <summary>
        /// The fixture comes from the ATMS collection and provides the stub CyveTro, time and
        /// Service Bus services.
        /// </summary>
        readonly AtmsServicesFixture fixture;

        public SynchroHelperNotificationTests(AtmsServicesFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Helper_SubscribesToTheUsersBucketAndMarksTheBucketsChangedOnAMessage()
        {
            const string key = @"Software\Syrolio\SynchroATMSIntegration";
            string bucket = Guid.NewGuid().ToString(), client = Guid.NewGuid().ToString();
            // The bucket row's partition carries the client Guid that the helper later finds in
            // its registry.
            new TableActions().CreateBucket(new IntegrationBucket(bucket) { PartitionKey = "agency " + client, ATMSName = "Test agency" });
            var agency = new ServiceBusActions(Guid.NewGuid().ToString(), null, false);
            agency.CreateTopic(bucket);
            string regTool = null;

            using var helper = new SynchroHelperTests.RunningHelper(h =>
            {
                // These variables are set before launch, so the helper's ATMS calls go to the
                // stubs.
                h.Env["SYNCHRO_ATMS_CYVETRO_URL"] = fixture.Services.CyveTro.Url;
                h.Env["SYNCHRO_ATMS_TIME_URL"] = fixture.Services.TimeServer.Url;
                regTool = h.RegTool();
                // The registry values are written into the helper's own HOME before it starts, so
                // it reads them at startup.
                foreach (var (name, value) in new[] { ("ClientGUID", client), ("SynchroSubscribedBuckets", bucket + "_Tester"),
                    ("NotificationsActive", "True"), ("BucketsChanged", "False") })
                    MonoPrograms.Run("mono", new[] { regTool, "set", key, name, value }, h.Dir, h.Env);
            });
            Func<string> registry = () => MonoPrograms.Run("mono", new[] { regTool, "get", key }, helper.Dir, helper.Env);

            // Done when the stub's topic for the bucket lists a subscription named after the
            // client Guid.
            helper.WaitFor(() => fixture.Services.ServiceBus.Topics.TryGetValue(bucket, out string[] names) && names.Contains(client),
                "the helper's subscription to the bucket");
            // BucketsChanged must still be False after subscribing, so only the message can set it
            // to True.
            Assert.Contains("|BucketsChanged=False", registry());
            Assert.True(agency.SendMessage(bucket, "FileAdded"));
            helper.WaitFor(() => registry().Contains("|BucketsChanged=True"), "BucketsChanged after the message");
        }
    }
}
