using System;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using Synchro.ATMS.COMWrapper.Class;
using Synchro.ATMS.Integration.API;
using Synchro.ATMS.Integration.Model;
using Xunit;

namespace SynchroStudioTests.Atms
{
    /// <summary>
    /// Tests in the "ATMS" collection run one at a time, not in parallel with each other.
    /// </summary>
    [Collection("ATMS")]
    public class SAIntegrationTests
    {
        private readonly AtmsServicesFixture fixture;

        public SAIntegrationTests(AtmsServicesFixture aFixture)
        {
            fixture = aFixture;
        }

        /// <summary>
        /// Every test builds and initializes its own wrapper before making any service call on it.
        /// </summary>
        private static SAIntegration InitializedWrapper()
        {
            SAIntegration integration = new SAIntegration();
            integration.Init(0, "");
            return integration;
        }

        /// <summary>
        /// Both calls are asserted, so a failing service stops the test here. BucketId is read only
        /// after CreateBucket has run.
        /// </summary>
        private static string NewSubscribedBucket(SAIntegration integration)
        {
            BucketsDataModel bucket = new BucketsDataModel() { ATMSAgencyName = "Test Agency", ExchangeFolderName = "Main St" };
            Assert.True(integration.CreateBucket(bucket));
            Assert.True(integration.SubscribeToBucket(bucket.BucketId, "Test Engineer"));
            return bucket.BucketId;
        }

        // The ATMS posts a controller's timing plan into the bucket; Synchro reads back the staging data of the
        // pattern that the advanced schedule runs at a given date and time.
        [Fact(Timeout = 60000)]
        public async Task TimingPlanUploadedToABucketIsReadBackAsStagingForADateAndTime()
        {
            // xUnit enforces Timeout only on async tests, so the blocking wrapper calls run inside
            // Task.Run to keep the 60 s limit.
            await Task.Run(() =>
            {
                SAIntegration integration = InitializedWrapper();
                string bucketId = NewSubscribedBucket(integration);
                string timingPlan = new DataContractAccess() { FTimingPlan = AtmsTimingPlans.TwoPatternIntersection() }.ToJson();
                TimingFileDataModel timingFile = new TimingFileDataModel()
                {
                    Id = Guid.NewGuid().ToString(), BucketId = bucketId, ATMSControllerId = "C-17", IntersectionName = "Main St & 1st Ave",
                    LastModified = DateTime.UtcNow, Active = true, CreatedByApp = "ATMS", Data = timingPlan
                };

                // CreateTimingFile is expected to keep the Id chosen here and return it.
                Assert.Equal(timingFile.Id, integration.CreateTimingFile(timingFile));
                Assert.True(integration.UploadFileToS3(timingFile, bucketId));

                // With a single file in the bucket, GetFilesForBucket returns just that file's id.
                Assert.Equal(timingFile.Id, integration.GetFilesForBucket(bucketId));
                Assert.Contains(bucketId, integration.GetBucketGUIDAgencyList());
                Assert.Equal("Main St & 1st Ave", integration.GetAllFilesMetadataByBucketId(bucketId).Single().IntersectionName);

                // Thursday morning: day plan 1, action 1, pattern 1
                SynchroIntermediate weekday = JsonConvert.DeserializeObject<SynchroIntermediate>(
                    integration.GetStagingData(timingFile.Id, bucketId, "12/10/2026 08:30:00"));
                Assert.Equal(1, weekday.Patterns_Number);
                Assert.Equal(90, weekday.Patterns_Cycle);
                Assert.Equal(25, weekday.Splits_Expanded_Time[0, 1]);
                Assert.Equal(new[] { 1, 2 }, new[] { weekday.SynchroRingAndBarrier[0, 0, 0], weekday.SynchroRingAndBarrier[0, 0, 1] });

                // Saturday: day plan 2, pattern 2
                SynchroIntermediate weekend = JsonConvert.DeserializeObject<SynchroIntermediate>(
                    integration.GetStagingData(timingFile.Id, bucketId, "12/12/2026 08:30:00"));
                Assert.Equal(2, weekend.Patterns_Number);
                Assert.Equal(100, weekend.Patterns_Cycle);
                // The test takes an empty string to mean no validation message.
                Assert.Equal("", integration.ValidateStagingData(timingFile.Id, bucketId, "12/12/2026 08:30:00"));
            });
        }

        // Synchro uploads its timing of the intersection; the bucket then holds it as an ATMS timing plan.
        [Fact(Timeout = 60000)]
        public async Task SynchroTimingUploadedThroughTheWrapperIsStoredAsATimingPlan()
        {
            await Task.Run(() =>
            {
                SAIntegration integration = InitializedWrapper();
                string bucketId = NewSubscribedBucket(integration);
                // As with ValidateStagingData, an empty string is the expected result of a
                // successful upload.
                Assert.Equal("", integration.UploadFile(AtmsTimingPlans.SynchroUploadData(), "Main St & 1st Ave", "17", "AM Peak", "from Synchro", bucketId, "C-17"));

                string uploadedId = integration.GetFilesForBucket(bucketId);
                // The stored data is read with SynchroAPIHelper by the id that GetFilesForBucket
                // returns, and the checks below run on that parsed plan.
                DataContractAccess uploaded = new DataContractAccess(new SynchroAPIHelper().GetFileData(uploadedId));
                Assert.Equal(90, uploaded.FTimingPlan.Patterns["TABLE1"].Single().Cycle);
                Assert.Equal(new int?[] { 1, 2, 3, 4 }, new[] { uploaded.FTimingPlan.Ring_Sequences["TABLE1"][0].Ring_P1, uploaded.FTimingPlan.Ring_Sequences["TABLE1"][0].Ring_P2, uploaded.FTimingPlan.Ring_Sequences["TABLE1"][0].Ring_P3, uploaded.FTimingPlan.Ring_Sequences["TABLE1"][0].Ring_P4 });
                Assert.Equal(25, uploaded.FTimingPlan.Splits_Expanded["TABLE1"].Single(s => s.SPLIT_EXPANDED == 2).Time);
                Assert.Equal("Main St & 1st Ave", integration.GetAllFilesMetadataByBucketId(bucketId).Single().IntersectionName);
            });
        }
    }
}
