/*
 * Checks how OutputModel totals a development's trips: land-use trips fetched from the local
 * trip-generation service and summed with pass-by taken off, manually entered trips, the copying
 * of pass-by rates, and the empty land-use list of a new development. The first test signs in
 * through the fixture and builds one DevelopmentModel per land use with AddLandUse. It then
 * recalculates the offices model before the output sums all three.
 */
using System;
using System.Threading.Tasks;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Models.Requests;
using Synchro.TripGenerationData.Services.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Content;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using Xunit;

namespace SynchroStudioTests.Tia
{
    /// <summary>
    /// Land uses whose trips come from the local trip-generation service, summed into the development's trip output
    /// (entering, exiting, pass-by and the adjusted trips) as the land-use dialog does it.
    /// </summary>
    [Collection(TripGenerationCollection.Name)]
    public class TripGenerationOutputTests
    {
        /// <summary>
        /// One PM period object serves the requests and the pass-by rates, so a rate and a model
        /// name the same period.
        /// </summary>
        private static readonly TimePeriod Pm = new TimePeriod { PeriodId = "PM", PeriodName = "Weekday PM Peak Hour" };

        private readonly LocalTripGenerationFixture fixture;

        public TripGenerationOutputTests(LocalTripGenerationFixture aFixture)
        {
            fixture = aFixture;
        }

        /// <summary>
        /// Fetches one land use's PM vehicle trips with fixed edition, subcategory and setting
        /// codes, and wraps them in a rate-method model. The size goes both into the request and
        /// onto the model, and each land use gets a fresh Guid.
        /// </summary>
        private static async Task<DevelopmentModel> AddLandUse(ITripGenService service, string token, string landUseId,
            string name, string ivId, string size)
        {
            Trip trip = await service.GetTripData(token, new TripRequest
            {
                edition_id = "E1", landuse_id = landUseId, subcategory_id = "ALL", setting_id = "GU", iv_id = ivId,
                period_id = Pm.PeriodId, type_id = "VEH", size = size
            });
            return new DevelopmentModel
            {
                Period = Pm, Method = Method.Rate, Size = size, Trip = trip,
                LandUse = new LandUse(Guid.NewGuid(), landUseId, name, 1, name + " 1")
            };
        }

        [Fact]
        public async Task LandUseTripsAddUpWithPassByTakenOff()
        {
            ITripGenService service = fixture.NewService();
            string token = await fixture.SignIn(service);
            DevelopmentModel houses = await AddLandUse(service, token, "101", "Houses", "DU", "200");
            DevelopmentModel offices = await AddLandUse(service, token, "301", "Offices", "KSF", "100");
            DevelopmentModel noStudy = await AddLandUse(service, token, "102", "Flats", "KSF", "100");
            // The rate is added before the recalculation, and the assertion below shows that the
            // recalculation makes it the selected pass-by rate.
            offices.PassByRates.Add(new LandUsePassBy(offices) { TimePeriod = Pm, PassBy = 0.2, IsIncluded = true });
            offices.ReCalculateForIteData();

            var output = new OutputModel();
            output.ReCalculateForIteData(new ObservableItemCollection<DevelopmentModel> { houses, offices, noStudy });

            // Houses: 200 trips, 126 in / 74 out; offices: 150 trips, 26 in / 124 out, a fifth of the entering pass-by.
            Assert.Same(offices.PassByRates[0], offices.SelectedPassByRate);
            // Land use 102 asked by KSF reports "Not Available", so the flats add nothing: 126 +
            // 26 = 152 in and 74 + 124 = 198 out.
            Assert.Equal("Not Available", noStudy.Trip.AverageEntryTrips);
            Assert.Equal(152, output.TripsIn);
            Assert.Equal(198, output.TripsOut);
            Assert.Equal(350, output.TripsTotal);
            // A fifth of the offices' 26 entering trips is 5.2, counted as 5, and the same 5 comes
            // off the exiting side: 152 - 5 = 147, 198 - 5 = 193, 340 in all.
            Assert.Equal(5, output.PassByIn);
            Assert.Equal(5, output.PassByOut);
            Assert.Equal(147, output.AdjustIn);
            Assert.Equal(193, output.AdjustOut);
            Assert.Equal(340, output.AdjustTotal);
        }

        [Fact]
        public void ManualTripsTakePassByOffBothWays()
        {
            // 100 in and 80 out make 180. The 10 entering pass-by trips are mirrored as 10
            // exiting, so 20 come off and leave 90, 70 and 160.
            var output = new OutputModel { TripsOutManual = 80 };
            output.TripsInManual = 100;
            output.PassByInManual = 10;

            Assert.Equal(180, output.TripsTotal);
            Assert.Equal(10, output.PassByOut);
            Assert.Equal(20, output.PassByTotal);
            Assert.Equal(90, output.AdjustIn);
            Assert.Equal(70, output.AdjustOut);
            Assert.Equal(160, output.AdjustTotal);
        }

        [Fact]
        public void CopiedPassByRateGetsANewIdAndTheOriginalKeepsItsOwn()
        {
            var offices = new DevelopmentModel { Period = Pm };
            var rate = new LandUsePassBy(offices) { TimePeriod = Pm, PassBy = 0.2, IsIncluded = true };
            offices.PassByRates.Add(rate);
            Guid id = rate.PassById;
            var copy = new DevelopmentModel { Period = Pm };

            // The copy must get its own rate with a new PassById and itself as Parent, while the
            // source rate keeps its id.
            offices.CopyPassBy(copy);

            Assert.Equal(id, rate.PassById);
            Assert.NotEqual(id, copy.PassByRates[0].PassById);
            Assert.Same(copy, copy.PassByRates[0].Parent);
        }

        // A new development, before any alternative is added, has no land uses to sum.
        [Fact]
        public void NewDevelopmentHasNoLandUses()
        {
            var database = new TIAITEDatabase();
            database.SetCurrentDevelopmentId(1);

            Assert.Empty(database.GetAllLandUses());
        }
    }
}
