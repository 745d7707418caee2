/*
 * Checks the API helper's callback path against the shared ATMS services. Each message the helper
 * reports is added to a BlockingCollection, and the test takes the messages in order, each with a
 * timeout, so a missing message fails an assert instead of hanging the test.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Synchro.ATMS.Integration.Model;
using Xunit;
using SynchroAPI = Synchro.ATMS.Integration.API.Synchro;
using SynchroAPIHelper = Synchro.ATMS.Integration.API.SynchroAPIHelper;

namespace SynchroStudioTests.Atms
{
    [Collection("ATMS")]
    public class BucketNotificationTests
    {
        public BucketNotificationTests(AtmsServicesFixture aFixture)
        {
        }

        // A client that subscribes with a callback is told to refresh its subscriptions, then hears of each file
        // uploaded into the bucket (through the Service Bus topic of the bucket).
        [Fact(Timeout = 60000)]
        public async Task SubscribedClientHearsOfAFileUploadedIntoTheBucket()
        {
            await Task.Run(() =>
            {
                BlockingCollection<string> messages = new BlockingCollection<string>();
                SynchroAPIHelper api = new SynchroAPIHelper(messages.Add);
                string bucketId = api.CreateBucket(new BucketsDataModel() { ATMSAgencyName = "Test Agency", ExchangeFolderName = "Main St" });

                Assert.True(api.SubscribeToBucket(bucketId, "Test Engineer"));
                // The first message after subscribing is a refresh request, not a file notice, so
                // it has to be taken before the upload notice can be checked.
                Assert.True(messages.TryTake(out string refresh, TimeSpan.FromSeconds(10)));
                Assert.Equal("RefreshSubscriptions", refresh);

                // Guid.Parse throws FormatException if CreateBucket returned anything but a GUID
                // string.
                IntegrationFile file = new IntegrationFile() { BucketID = Guid.Parse(bucketId), IntersectionName = "Main St & 1st Ave", Data = "{}" };
                Assert.True(api.UploadFile(file, api.GetBucketByGuid(bucketId)));

                Assert.True(messages.TryTake(out string uploaded, TimeSpan.FromSeconds(20)));
                // The notice is comma-separated: the message kind, the bucket id, the id of the
                // uploaded file, and the helper's own clientId.
                Assert.Equal($"FileUploaded,{bucketId},{file.Id},{api.clientId}", uploaded);
            });
        }
    }
}
