/*
 * Checks the data behind the TIA reports against the single desktop session. The collection turns
 * off parallel runs, so tests that share the session run one at a time. Each test swaps fresh main
 * and TIA data modules into the session's model and restores the previous ones on dispose. A
 * helper adds a development with manual trips, two origins, a driveway and four routes, then runs
 * trip distribution and the pass-by step. The test adds one included and one excluded development,
 * then reads the driveway, trip and impacted-intersection data.
 */
using System;
using System.Linq;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.DataModels.TIA;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.Tia
{
    /// <summary>The studio's session (SynchroDesktopSession) is one for the process: these tests run alone.</summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class DesktopSessionCollection
    {
        /// <summary>
        /// The same constant is used by the definition and by every Collection attribute that joins
        /// a test class to it.
        /// </summary>
        public const string Name = "Desktop session TIA";
    }

    /// <summary>
    /// The data of the TIA reports (TfrmTIAReport): the driveways of the included developments with the trips of each
    /// origin, and the impacted intersections. A development on two signals: origins at nodes 3 (west of 1) and 4 (east
    /// of 2), its driveway at node 7 (north of 2); a second development is not included.
    /// </summary>
    [Collection(DesktopSessionCollection.Name)]
    public class TiaReportTests : IDisposable
    {
        /// <summary>
        /// This is the session's single model rather than a new one, which is why these tests
        /// cannot run in parallel.
        /// </summary>
        private readonly SynchroProjectModel model = SynchroDesktopSession.ProjectModel;
        private readonly TdmMain oldMain;
        private readonly TdmTIA oldTia;
        private readonly TdmTIA tia;

        public TiaReportTests()
        {
            // The session's current modules are kept so that Dispose can put them back.
            oldMain = model.DatabaseMain;
            oldTia = model.DatabaseTIA;
            model.DatabaseMain = new TdmMain(model);
            model.DatabaseTIA = tia = new TdmTIA(model);
            tia.ScenarioID = Guid.NewGuid().ToString("B");
        }

        public void Dispose()
        {
            // Only the fresh modules are disposed; the model belongs to the session and stays
            // alive.
            tia.Dispose();
            model.DatabaseMain.Dispose();
            model.DatabaseMain = oldMain;
            model.DatabaseTIA = oldTia;
        }

        private long AddDevelopment(string name, bool include, int enter, int exit)
        {
            string result = string.Empty;
            long dev = tia.DatabaseTIADev.SaveDev(new TDevelopment { TIA_ID = tia.TIAID, Name = name, Include = include, ODate = DateTime.Today, ADate = DateTime.Today }, ref result);
            // Arguments follow the order entering, exiting, total; then pass-by in, out and total,
            // all zero here; then the adjusted three, equal to the unadjusted ones.
            tia.InsManualTG(dev, enter, exit, enter + exit, 0, 0, 0, enter, exit, enter + exit);
            tia.DoAddOrigin(1, dev, 3, "West", 0);
            tia.DoAddOrigin(2, dev, 4, "East", 0);
            tia.DoAddDriveway(1, dev, 7, name + " driveway", "SB");
            // The inbound routes carry 300 from origin 1 through nodes 1 and 2, and 100 from
            // origin 2 through node 2. Each outbound route carries 50.
            AddRoute(dev, 1, true, 300, 3, 1, 2, 7);
            AddRoute(dev, 2, true, 100, 4, 2, 7);
            AddRoute(dev, 1, false, 50, 7, 2, 1, 3);
            AddRoute(dev, 2, false, 50, 7, 2, 4);
            // Distribution runs only after the routes are stored, because the trips are shared out
            // by route volume.
            tia.InsTripDist(dev);
            tia.CalcPassByVolume(dev);
            return dev;
        }

        private void AddRoute(long dev, long originId, bool inbound, int vol, params long[] path)
        {
            tia.InsXMLRoutes(originId, 1, dev, path[1], 0, string.Join(",", path), vol, false, false, inbound);
            // GetLastID, read straight after the insert, supplies the route's id for each of its
            // path rows.
            long routeId = model.DatabaseMain.GetLastID();
            for (int i = 0; i < path.Length; i++)
            {
                // The same command is reused for every node, so its parameters are cleared each
                // time; RtOrder is the node's zero-based position in the path.
                tia.qryInsRoutes.Parameters.Clear();
                foreach (var (name, value) in new (string, object)[] { ("@DevID", dev), ("@TIA_ID", tia.TIAID), ("@RouteID", routeId), ("@NodeID", path[i]), ("@RtOrder", i) })
                    tia.qryInsRoutes.Parameters.AddWithValue(name, value);
                tia.qryInsRoutes.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ReportsShowTheIncludedDevelopmentsDrivewayTripsAndImpactedIntersections()
        {
            var network = new TwoSignalsNetwork();
            // These approach names on the two signals become the impacted intersections' names.
            foreach (var (node, from, street) in new[] { (1, 3, "Main St"), (1, 5, "1st Ave"), (2, 4, "Main St"), (2, 7, "2nd Ave") })
                network.Net.NetNode(node).mApproachs[network.Net.NetNode(node).FindApproachIdFromNode(from)].mApproachName = street;
            // Houses has 100 entering and 60 exiting trips. The inbound volumes 300 and 100 split
            // the entering trips into 75 and 25, and the two outbound routes of 50 split the
            // exiting trips into 30 each.
            long houses = AddDevelopment("Houses", true, 100, 60);
            // The excluded development must not appear in the driveway or trip data.
            AddDevelopment("Offices", false, 80, 20);

            Driveway driveway = Assert.Single(new DrivewayReportDataProvider().GetDriveways());
            Assert.Equal((houses, "Houses driveway", 7, "SB"), (driveway.DevID, driveway.DrivewayDesc, driveway.NodeID, driveway.Approach));
            // Entering trips three to one, exiting trips half and half, by the routes' volumes.
            Assert.Equal(new[] { "1 75.00 75 50.00 30", "2 25.00 25 50.00 30" }, new ViewTripReportDataProvider().GetViewTrips().Where(t => t.DevID == houses)
                .OrderBy(t => t.OriginID).Select(t => $"{t.OriginID} {t.InDisp:F2} {t.VolIn} {t.OutDisp:F2} {t.VolOut}"));

            var impacted = new ImpactedReportDataProvider(network.Net).Nodes;
            // Nodes 1 and 2, the signals the routes cross, are listed by id.
            Assert.Equal(new[] { 1, 2 }, impacted.Select(n => n.NodeID));
            // The approach names are joined with " & "; the test sorts them, so their order is not
            // checked.
            Assert.Equal(new[] { "1st Ave", "Main St" }, impacted[0].Name.Split(" & ").OrderBy(s => s));
            Assert.Equal(new[] { "2nd Ave", "Main St" }, impacted[1].Name.Split(" & ").OrderBy(s => s));
        }
    }
}
