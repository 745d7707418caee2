using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Models.Requests;
using Synchro.TripGenerationData.Services.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;
using Xunit;

namespace SynchroStudioTests.Tia
{
    /// <summary>
    /// A development on a small network, through the session's TIA data module: its trips from the local trip-generation
    /// service, distributed onto its routes between two origins and its driveway, assigned, and the volumes that it adds
    /// to the impacted intersection.
    /// Network: signal 1 with an origin west (node 10, its EB approach 4), an origin east (node 11, WB approach 6) and the
    /// development's driveway south (node 20, NB approach 2).
    /// </summary>
    [Collection(TripGenerationCollection.Name)]
    public class TripDistributionTests : IDisposable
    {
        private readonly LocalTripGenerationFixture fixture;
        private readonly SynchroProjectModel model = new SynchroProjectModel(Guid.NewGuid());
        private readonly TdmTIA tia;
        private readonly long devId;
        private readonly SynNetwork net;

        public TripDistributionTests(LocalTripGenerationFixture aFixture)
        {
            fixture = aFixture;
            model.DatabaseMain = new TdmMain(model);
            model.DatabaseTIA = tia = new TdmTIA(model);
            tia.ScenarioID = Guid.NewGuid().ToString("B");
            string result = string.Empty;
            devId = tia.DatabaseTIADev.SaveDev(new TDevelopment { TIA_ID = tia.TIAID, Name = "Houses", Include = true, ODate = DateTime.Today, ADate = DateTime.Today }, ref result);
            // The ids 10, 11 and 20 are network nodes, so the route map can find the origins and
            // the driveway at signal 1.
            tia.DoAddOrigin(1, devId, 10, "West", 0);
            tia.DoAddOrigin(2, devId, 11, "East", 0);
            tia.DoAddDriveway(1, devId, 20, "Driveway 1", "NB");
            // The window's route map (DoBuildRouteMap): the movements of the network at signal 1.
            tia.BuildPossibleMovements(net = SmallNetwork(model));
        }

        public void Dispose() => model.Dispose();

        private static SynNetwork SmallNetwork(SynchroProjectModel model)
        {
            var net = new SynNetwork(new CoreProject(model), false);
            int[,] nodes = { { 1, 0, 0 }, { 10, -1000, 0 }, { 11, 1000, 0 }, { 20, 0, -1000 } };
            for (int i = 0; i < nodes.GetLength(0); i++)
                net.BuildNode(i == 0 ? eObjType.OT_SIGNAL : eObjType.OT_NODE, nodes[i, 0]).mCNodePoint = new PointInfo { x = nodes[i, 1], y = nodes[i, 2] };
            // Each outer node is linked to signal 1 in both directions.
            foreach (int node in new[] { 10, 11, 20 })
            {
                net.NetNode(1).AddApproachFromNode(node, 0, true);
                net.NetNode(node).AddApproachFromNode(1, 0, true);
            }
            return net;
        }

        // As the window's DoCreateRoute saves a route: the route, then its path node by node.
        private void AddRoute(long originId, bool inbound, int vol, bool hide, params long[] path)
        {
            var q = tia.qryInsTIARoute;
            q.Parameters.Clear();
            // Both the volume node and the pass-by node are signal 1, the only intersection.
            foreach (var (name, value) in new (string, object)[] { ("@DevID", devId), ("@TIA_ID", tia.TIAID), ("@OriginID", originId), ("@DrivewayID", 1),
                ("@Route", string.Join(",", path)), ("@Hide", hide), ("@Define", false), ("@Inbound", inbound), ("@VolNodeID", 1), ("@Vol", vol), ("@PBNodeID", 1) })
                q.Parameters.AddWithValue(name, value);
            q.ExecuteNonQuery();
            // GetLastID is read straight after the insert so that the path rows belong to this
            // route.
            long routeId = model.DatabaseMain.GetLastID();
            for (int i = 0; i < path.Length; i++)
            {
                tia.qryInsRoutes.Parameters.Clear();
                tia.qryInsRoutes.Parameters.AddWithValue("@DevID", devId);
                tia.qryInsRoutes.Parameters.AddWithValue("@TIA_ID", tia.TIAID);
                tia.qryInsRoutes.Parameters.AddWithValue("@RouteID", routeId);
                tia.qryInsRoutes.Parameters.AddWithValue("@NodeID", path[i]);
                // RtOrder counts from 0 in path order.
                tia.qryInsRoutes.Parameters.AddWithValue("@RtOrder", i);
                tia.qryInsRoutes.ExecuteNonQuery();
            }
        }

        private List<object[]> Rows(string sql)
        {
            var rows = new List<object[]>();
            using var cmd = new SqliteCommand(sql, model.DatabaseMain.conSqlite);
            // Every column is read as an object, so the assertions compare the values as text or
            // convert them to long.
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows;
        }

        [Fact]
        public async Task GeneratedTripsAreDistributedOntoTheRoutesAndAddedToTheImpactedIntersection()
        {
            ITripGenService service = fixture.NewService();
            string token = await fixture.SignIn(service);
            Trip trip = await service.GetTripData(token, new TripRequest
            {
                edition_id = "E1", landuse_id = "101", subcategory_id = "ALL", setting_id = "GU", iv_id = "DU",
                period_id = "PM", type_id = "VEH", size = "200"
            });
            var output = new OutputModel();
            output.ReCalculateForIteData(new ObservableItemCollection<DevelopmentModel>
            {
                new DevelopmentModel { Period = new TimePeriod { PeriodId = "PM" }, Method = Method.Rate, Size = "200", Trip = trip, LandUse = new LandUse(Guid.NewGuid(), "101", "Houses", 1, "Houses 1") }
            });
            // As the window saves the land-use dialog's output (clsTIA TfrmTIA): 126 entering, 74 exiting.
            tia.InsManualTG(devId, output.TripsIn, output.TripsOut, output.TripsTotal, output.PassByIn, output.PassByOut,
                output.PassByTotal, output.AdjustIn, output.AdjustOut, output.AdjustTotal);
            // The inbound volumes of 200 and 100 split the entering trips two to one. The outbound
            // volumes of 50 and 50 split the exiting trips evenly.
            AddRoute(1, true, 200, false, 10, 1, 20);
            AddRoute(2, true, 100, false, 11, 1, 20);
            AddRoute(1, false, 50, false, 20, 1, 10);
            AddRoute(2, false, 50, false, 20, 1, 11);

            tia.InsTripDist(devId);
            tia.CalcPassByVolume(devId);
            tia.DoCalcVolumesToBeSentBackToSynchro();

            // Entering trips two to one by the inbound routes' volumes, exiting trips half and half.
            Assert.Equal(new long[] { 84, 42, 37, 37 }, Rows("SELECT Volume FROM TIATripAssn ORDER BY RouteID").ConvertAll(r => Convert.ToInt64(r[0])));
            // Node, approach, left, through, right.
            Assert.Equal(new[] { "1 2 37 0 37", "1 4 0 0 84", "1 6 42 0 0" },
                Rows("SELECT NodeID, ApprID, LeftTIA, ThruTIA, RightTIA FROM TIATotalVolume ORDER BY ApprID").ConvertAll(r => string.Join(" ", r)));

            // As the window closes (FormCloseQuery): the volumes go back to the network's lane groups.
            net.SetFutureVolumes(true, false);
            // Lane groups are indexed by the DirectionEnum value of the movement.
            int Added(int appr, DirectionEnum move) => net.NetNode(1).mApproachs[appr].lngrps[(int)move].laneGroupScenario.iTIADevelopmentVolume;
            // No route goes straight through on approach 4, so its through lane group adds
            // nothing.
            Assert.Equal(new[] { 37, 37, 84, 42, 0 }, new[] { Added(2, DirectionEnum.LN_LEFT_TURN), Added(2, DirectionEnum.LN_RIGHT_TURN),
                Added(4, DirectionEnum.LN_RIGHT_TURN), Added(6, DirectionEnum.LN_LEFT_TURN), Added(4, DirectionEnum.LN_THRU) });
        }

        // The window's pass-by grid: the entering pass-by trips go to the driveways by their share; an omitted one gets none.
        [Fact]
        public void PassByTripsGoToTheDrivewaysNotOmittedByTheirShare()
        {
            tia.DoAddDriveway(2, devId, 21, "Driveway 2", "EB");
            // The arguments are 100 in, 80 out and 180 total; 20 in, 20 out and 40 total pass-by;
            // then 80 in, 60 out and 140 total adjusted.
            tia.InsManualTG(devId, 100, 80, 180, 20, 20, 40, 80, 60, 140);
            tia.InsTripDist(devId);
            // The table gets one row per driveway. Each row is edited and written back through
            // UpdateTblPBDist.
            tia.LoadTblPBDist();
            foreach (DataRowView row in tia.TblPBDist)
            {
                bool first = Convert.ToInt32(row["DrivewayID"]) == 1;
                row["PercInOut"] = first ? 75 : 25;
                row["Omit"] = !first;
                tia.UpdateTblPBDist(row.Row);
            }

            tia.CalcPassByVolume(devId);

            // Driveway 1 gets 75% of the 20 entering pass-by trips, which is 15, on its NB
            // approach 2. The omitted driveway 2 gets no row at all.
            Assert.Equal(new[] { "1 20 2 NB 15" }, Rows("SELECT DrivewayID, NodeID, ApprID, Direction, Volume FROM TIAPassByAssn").ConvertAll(r => string.Join(" ", r)));
        }
    }
}
