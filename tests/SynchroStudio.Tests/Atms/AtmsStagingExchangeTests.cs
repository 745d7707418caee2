using System;
using System.Linq;
using System.Threading.Tasks;
using Synchro.ATMS.COMWrapper.Class;
using Synchro.ATMS.Integration.Model;
using SynchroStudio.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.Atms
{
    /// <summary>
    /// The ATMS views' staging model (ATMSStagingModel): a signal's timing exported from the network into a bucket, and
    /// imported back from the bucket's timing plan for a date and time.
    /// </summary>
    [Collection("ATMS")]
    public class AtmsStagingExchangeTests
    {
        private readonly AtmsServicesFixture fixture;

        public AtmsStagingExchangeTests(AtmsServicesFixture aFixture)
        {
            fixture = aFixture;
        }

        private static TwoSignalsNetwork Network(eRefPos refPos)
        {
            var network = new TwoSignalsNetwork();
            var plan = (SynTimePlan)((SynSignal)network.Net.NetNode(1)).mSignalTimePlan;
            plan.timePlanScenario.RefPos = refPos;
            plan.timePlanScenario.mRingsRefPhaseIds[1] = 2;
            return network;
        }

        [Fact(Timeout = 60000)]
        public async Task SignalTimingExportedToABucketIsImportedBackForADateAndTime()
        {
            await Task.Run(() =>
            {
                var export = new ATMSStagingModel();
                Assert.Equal(string.Empty, export.PopulateFromSynchro(Network(eRefPos.refYellow).Net, 1));

                SAIntegration integration = new SAIntegration();
                integration.Init(0, "");
                var bucket = new BucketsDataModel() { ATMSAgencyName = "Test Agency", ExchangeFolderName = "Main St" };
                Assert.True(integration.CreateBucket(bucket));
                Assert.True(integration.SubscribeToBucket(bucket.BucketId, "Test Engineer"));
                Assert.Equal("", integration.UploadFile(export.ToJSON(), "Main St & 1st Ave", "1", "AM Peak", "from Synchro", bucket.BucketId, "C-1"));

                var import = new ATMSStagingModel();
                string error = null;
                Assert.True(import.FromJSON(integration.GetStagingData(integration.GetFilesForBucket(bucket.BucketId), bucket.BucketId, "12/10/2026 08:30:00"), ref error), error);

                // The split read back is the pattern's only one (row 0; the export writes it at its split number).
                // 30 s splits of phases 2, 4 (ring 1) and 6, 8 (ring 2): cycle 60 s; phase 2 coordinated, 3.5 s yellow, offsets referenced to the yellow.
                Assert.True(import.IsCoordinated());
                Assert.Equal(60, import.Patterns_Cycle);
                Assert.Equal(1, import.Pattern_Tran_CoorPhs_Off_Ref);
                Assert.Equal(new[] { 0, 30, 0, 30, 0, 30, 0, 30 }, new[] { 0, 1, 2, 3, 4, 5, 6, 7 }.Select(p => import.Splits_Expanded_Time[0, p]));
                Assert.Equal(1, import.Splits_Expanded_Coord_Phase[0, 1]);
                Assert.Equal(3.5, import.Phase_Times_And_Options_Yel_Clr[1]);
                Assert.Equal(export.SynchroRingAndBarrier, import.SynchroRingAndBarrier);
            });
        }

        // Offsets referenced to the green's start (other than the controller's first green) cannot be exported.
        [Fact]
        public void TimingReferencedToTheGreenIsNotExported()
        {
            Assert.Equal(ATMSIntegrationModel.ErrorMsgReferenceToNotValid, new ATMSStagingModel().PopulateFromSynchro(Network(eRefPos.refGreen).Net, 1));
        }
    }
}
