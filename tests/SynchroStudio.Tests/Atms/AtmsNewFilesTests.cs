/*
 * Checks that a timing file the ATMS posts into a subscribed bucket is reported as new, first by
 * the notification thread and then by the integration model, and stops being new once the bucket's
 * files are marked viewed. The constructor points the static SynATMSIntegration.StatusFolder at a
 * folder unique to this test instance, and Dispose deletes it, so viewed marks from other runs
 * cannot leak in. The last check uses a second model created after the first is disposed, so the
 * viewed mark has to outlast the instance that set it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Synchro.ATMS.COMWrapper.Class;
using Synchro.ATMS.Integration.Model;
using SynATMSNotificationThread;
using SynchroStudioCore.Synchro.Models;
using Xunit;

namespace SynchroStudioTests.Atms
{
    /// <summary>
    /// The main window's ATMS notification thread and the integration model behind it: a file that the ATMS posts into
    /// a subscribed exchange folder is new until the user has viewed the folder's files.
    /// </summary>
    [Collection("ATMS")]
    public class AtmsNewFilesTests : IDisposable
    {
        private readonly AtmsServicesFixture fixture;
        private readonly string statusFolder = Path.Combine(Path.GetTempPath(), "AtmsNewFilesTests_" + Guid.NewGuid().ToString("N"));

        public AtmsNewFilesTests(AtmsServicesFixture aFixture)
        {
            fixture = aFixture;
            SynATMSIntegration.StatusFolder = statusFolder;
        }

        public void Dispose()
        {
            if (Directory.Exists(statusFolder))
                Directory.Delete(statusFolder, true);
        }

        [Fact(Timeout = 60000)]
        public async Task FileTheAtmsPostsIsNewUntilItsFolderIsViewed()
        {
            // xUnit honours Timeout only for async tests, so the synchronous body runs on a worker
            // task that the test awaits.
            await Task.Run(() =>
            {
                var integration = new SAIntegration();
                integration.Init(0, "");
                var bucket = new BucketsDataModel() { ATMSAgencyName = "Test Agency", ExchangeFolderName = "Elm St" };
                Assert.True(integration.CreateBucket(bucket));
                Assert.True(integration.SubscribeToBucket(bucket.BucketId, "Test Engineer"));
                var file = new TimingFileDataModel()
                {
                    Id = Guid.NewGuid().ToString(), BucketId = bucket.BucketId, ATMSControllerId = "C-9", IntersectionName = "Elm St & 2nd Ave",
                    LastModified = DateTime.UtcNow, Active = true, CreatedByApp = "ATMS", Data = "{}"
                };
                Assert.Equal(file.Id, integration.CreateTimingFile(file));

                var thread = new TATMSNotificationThread();
                thread.Start();
                // Join blocks until the thread has ended, so the flag is read only after its run
                // is complete.
                thread.Join();
                Assert.True(thread.FNewFilesAvailable);

                using (var model = new SynATMSIntegration())
                {
                    Assert.True(model.Init(false));
                    Assert.Contains(bucket.BucketId, model.BucketsThatContainNewFiles);
                    model.SetBucketFilesAsViewed(bucket.BucketId);
                }
                using (var model = new SynATMSIntegration())
                {
                    Assert.True(model.Init(false));
                    Assert.DoesNotContain(bucket.BucketId, model.BucketsThatContainNewFiles);
                }
            });
        }
    }
}
