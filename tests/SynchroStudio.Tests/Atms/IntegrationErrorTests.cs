using System;
using System.Threading.Tasks;
using Synchro.ATMS.COMWrapper.Class;
using Synchro.ATMS.Integration.API;
using Synchro.ATMS.Integration.Model;
using Xunit;

namespace SynchroStudioTests.Atms
{
    [Collection("ATMS")]
    public class IntegrationErrorTests
    {
        private readonly AtmsServicesFixture fixture;

        public IntegrationErrorTests(AtmsServicesFixture aFixture)
        {
            fixture = aFixture;
        }

        [Fact(Timeout = 60000)]
        public async Task UploadToABucketThatDoesNotExistGetsTheBucketError()
        {
            await Task.Run(() =>
            {
                SAIntegration integration = new SAIntegration();
                integration.Init(0, "");
                string missingBucket = Guid.NewGuid().ToString();

                Assert.Equal("Bucket doesn't exist", integration.UploadFile(AtmsTimingPlans.SynchroUploadData(), "Main St", "17", "AM", "", missingBucket, "C-17"));

                Synchro.ATMS.Integration.API.Synchro api = new Synchro.ATMS.Integration.API.Synchro(null);
                IntegrationFile file = new IntegrationFile() { BucketID = Guid.Parse(missingBucket), Data = "{}" };
                Exception error = Assert.Throws<Exception>(() => api.UploadFile(file, new IntegrationBucket(missingBucket)));
                Assert.Equal(Common.ExceptionMessageUploadBucketDoesntExist, error.Message);
            });
        }

        [Fact(Timeout = 60000)]
        public async Task SystemClockFarFromTheTimeServerStopsTheApi()
        {
            await Task.Run(() =>
            {
                fixture.Services.TimeServer.Offset = TimeSpan.FromMinutes(20);
                try
                {
                    Exception error = Assert.Throws<Exception>(() => new Synchro.ATMS.Integration.API.Synchro(null));
                    Assert.Equal(Common.ExceptionMessageSystemClockDriftExceedsThreshold, error.Message);
                }
                finally
                {
                    fixture.Services.TimeServer.Offset = TimeSpan.Zero;
                }
            });
        }
    }
}
