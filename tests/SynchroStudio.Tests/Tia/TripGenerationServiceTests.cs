/*
 * Tests the trip-generation client against a local server that one fixture starts and every test
 * in the collection shares. The fixture's constructor starts the server, then puts its API address
 * in the process environment under HttpClientHelper.ServiceUrlSetting, so each service made by
 * NewService afterwards reaches that server. The data test signs in for a token, then goes from
 * edition to group, land use, detail and trip, each request taking the token and the ids from the
 * previous answer. Dispose stops the server when the collection is finished.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Models.Requests;
using Synchro.TripGenerationData.Services;
using Synchro.TripGenerationData.Services.Interfaces;
using TripGenerationServer;
using Xunit;

namespace SynchroStudioTests.Tia
{
    /// <summary>
    /// The local stand-in of the trip-generation web service, started once for these tests on a free loopback port
    /// (it stops by itself after two minutes), and the setting that points the program's client at it.
    /// </summary>
    public sealed class LocalTripGenerationFixture : IDisposable
    {
        public const string User = "analyst";
        public const string Password = "secret-pass";

        public LocalTripGenerationFixture()
        {
            Server = new LocalTripGenerationServer(0, User, Password, TimeSpan.FromMinutes(2));
            // Set only after the server exists, because ApiUrl is read from it.
            Environment.SetEnvironmentVariable(HttpClientHelper.ServiceUrlSetting, Server.ApiUrl);
        }

        public LocalTripGenerationServer Server { get; }

        /// <summary>The client as the studio makes it (TripGenerationViewModel): the address comes from the setting.</summary>
        public ITripGenService NewService() => new TripGenService(new HttpClientHelper());

        public async Task<string> SignIn(ITripGenService service)
        {
            TokenModel model = await service.GetToken(new TokenRequest { userName = User, passWord = Password });
            // Login is null when the credentials are refused, as the sign-in test shows, so this
            // helper expects the fixture's own user and password.
            return model.Login.AccessToken;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>The tests that use the local service share one server (the setting is one for the process).</summary>
    [CollectionDefinition(Name)]
    public class TripGenerationCollection : ICollectionFixture<LocalTripGenerationFixture>
    {
        public const string Name = "Local trip-generation service";
    }

    [Collection(TripGenerationCollection.Name)]
    public class TripGenerationServiceTests
    {
        private readonly LocalTripGenerationFixture fixture;

        public TripGenerationServiceTests(LocalTripGenerationFixture aFixture)
        {
            fixture = aFixture;
        }

        [Fact]
        public async Task LandUseTripsComeFromTheServiceThroughTheLists()
        {
            ITripGenService service = fixture.NewService();
            string token = await fixture.SignIn(service);

            // The first edition's id is used for every later request in this test.
            Edition edition = (await service.GetEditionData(token)).First();
            Group residential = (await service.GetGroupData(token, edition.EditionId)).Single(g => g.GroupName == "Residential");
            LandUses houses = (await service.GetLandUseData(token, edition.EditionId, residential.GroupId))
                .Single(l => l.LandUseName == "Houses");
            Landuse detail = await service.GetLandUseDetailData(token, edition.EditionId, houses.LandUseId);
            // The PM study gives the subcategory, setting, iv, period and type ids that the trip
            // request needs.
            Study pm = detail.Studies.Single(s => s.PeriodId == "PM");

            Trip trip = await service.GetTripData(token, new TripRequest
            {
                edition_id = edition.EditionId, landuse_id = houses.LandUseId, subcategory_id = pm.SubcategoryId,
                setting_id = pm.SettingId, iv_id = pm.IvId, period_id = pm.PeriodId, type_id = pm.TypeId, size = "200"
            });

            // 200 dwelling units at 1.00 trip each, 63 % entering; the fitted curve Ln(T) = 0.95 Ln(X) + 0.25.
            Assert.Equal("200", trip.AverageTrips);
            // 200 trips at 63 % entering gives 126 entering, and the remaining 200 − 126 = 74 are
            // exiting.
            Assert.Equal("126", trip.AverageEntryTrips);
            Assert.Equal("74", trip.AverageExitTrips);
            // Ln(200) ≈ 5.298, times 0.95 is 5.033, plus 0.25 is 5.283, and e^5.283 ≈ 197.03, so
            // this rounds to 197.
            int fitted = (int)Math.Round(Math.Exp(0.95 * Math.Log(200) + 0.25), MidpointRounding.AwayFromZero);
            Assert.Equal(fitted.ToString(), trip.FittedTrips);
            // Only the sum of the fitted entering and exiting trips is checked, not how they are
            // split.
            Assert.Equal(fitted, int.Parse(trip.FittedEntryTrips) + int.Parse(trip.FittedExitTrips));
            Assert.Equal("20", pm.DatarangeLow);
        }

        [Fact]
        public async Task SignInAndRequestsWithoutAValidTokenAreRefused()
        {
            ITripGenService service = fixture.NewService();

            TokenModel refused = await service.GetToken(new TokenRequest { userName = LocalTripGenerationFixture.User, passWord = "wrong" });
            Assert.Null(refused.Login);
            // A bad token gives an empty list rather than an exception, and a null token gives a
            // null detail.
            Assert.Empty(await service.GetEditionData("not-a-token"));
            Assert.Null(await service.GetLandUseDetailData(null, "E1", "101"));
        }

        [Fact]
        public async Task RefusedRequestIsLoggedToTheTraceListeners()
        {
            var written = new StringWriter();
            var listener = new TextWriterTraceListener(written);
            // Trace.Listeners is shared by the whole process, so the listener is removed in
            // finally to keep other tests' output out of it.
            Trace.Listeners.Add(listener);
            try
            {
                await fixture.NewService().GetEditionData("not-a-token");
                // The flush moves buffered text into the StringWriter before it is read.
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            // The logged message names the request and the HTTP status that refused it.
            Assert.Contains("editions answered 401", written.ToString());
        }
    }
}
