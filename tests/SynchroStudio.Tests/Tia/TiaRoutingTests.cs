using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using Xunit;

namespace SynchroStudioTests.Tia
{
    /// <summary>
    /// The TIA window's route map and routes (DoBuildRouteMap, DoCreateRoute) through the data module: the network's
    /// possible movements, and the route from an origin to a driveway over them.
    /// Network: signals 1 (west) and 2 (east) 1000 ft apart, external nodes 3 (west of 1), 4 (east of 2), 5/6 north and
    /// south of 1, 7/8 north and south of 2.
    /// </summary>
    public class TiaRoutingTests : IDisposable
    {
        private readonly SynchroProjectModel model = new SynchroProjectModel(Guid.NewGuid());
        private readonly TdmTIA tia;

        public TiaRoutingTests()
        {
            model.DatabaseMain = new TdmMain(model);
            model.DatabaseTIA = tia = new TdmTIA(model);
        }

        public void Dispose() => model.Dispose();

        private static CoreNetwork TwoSignals()
        {
            var net = new CoreNetwork(null);
            // Each row holds a node id followed by its x and y position.
            int[,] nodes = { { 1, 0, 0 }, { 2, 1000, 0 }, { 3, -1000, 0 }, { 4, 2000, 0 }, { 5, 0, 1000 }, { 6, 0, -1000 }, { 7, 1000, 1000 }, { 8, 1000, -1000 } };
            for (int i = 0; i < nodes.GetLength(0); i++)
                net.BuildNode(i < 2 ? eObjType.OT_SIGNAL : eObjType.OT_NODE, nodes[i, 0]).mCNodePoint = new PointInfo { x = nodes[i, 1], y = nodes[i, 2] };
            // Every link is added in both directions, so movements exist both ways through each
            // signal.
            foreach (var (a, b) in new[] { (1, 2), (1, 3), (1, 5), (1, 6), (2, 4), (2, 7), (2, 8) })
            {
                net.NetNode(a).AddApproachFromNode(b, 0, true);
                net.NetNode(b).AddApproachFromNode(a, 0, true);
            }
            return net;
        }

        [Fact]
        public void RouteFromOriginToDrivewayFollowsTheNetworksMovements()
        {
            tia.BuildPossibleMovements(TwoSignals());

            Assert.True(tia.IsMovePossible(3, 1, 2));
            Assert.True(tia.IsMovePossible(1, 2, 8));
            // Node 3 does not connect to node 2, so no movement goes from 3 through 2.
            Assert.False(tia.IsMovePossible(3, 2, 8));
            Assert.Equal(new long[] { 3, 1, 2, 8 }, tia.FindRoute(3, 8, false));
            // The reverse route is the forward path backwards.
            Assert.Equal(new long[] { 8, 2, 1, 3 }, tia.FindRoute(8, 3, false));
        }

        [Fact]
        public void NoRouteWhenTheDrivewayCannotBeReached()
        {
            tia.BuildPossibleMovements(TwoSignals());

            // Node 99 is not in the network, so FindRoute returns an empty path rather than
            // failing.
            Assert.Empty(tia.FindRoute(3, 99, false));
        }

        // A TIA file whose driveway has no Approach element (older files) still imports the driveway.
        [Fact]
        public void DrivewayWithoutApproachIsImported()
        {
            // NumberDriveways gives the count, and the driveways follow as numbered elements
            // starting from Driveway1.
            SynchroStudioCore.Synchro.Models.SynTIAXmlModel.ImportTIA(model, "<Synchro><TIA><Origins-Driveways><Driveways><NumberDriveways>1</NumberDriveways>" +
                "<Driveway1><DrivewayID>1</DrivewayID><DevID>1</DevID><NodeID>8</NodeID><DrivewayDesc>Driveway 1</DrivewayDesc></Driveway1></Driveways></Origins-Driveways></TIA></Synchro>");

            // Rows are counted straight from the SQLite table, so the check does not depend on any
            // loader.
            using var count = new Microsoft.Data.Sqlite.SqliteCommand("SELECT COUNT(*) FROM TIADriveway", model.DatabaseMain.conSqlite);
            Assert.Equal(1L, Convert.ToInt64(count.ExecuteScalar()));
        }

        // A TIA file without origins and driveways still imports the sections after them (here a route path).
        [Fact]
        public void FileWithoutOriginsAndDrivewaysImportsItsRoutePaths()
        {
            SynchroStudioCore.Synchro.Models.SynTIAXmlModel.ImportTIA(model, "<Synchro><TIA><RoutePaths><NumberRouteStops>1</NumberRouteStops>" +
                "<RoutePath1><DevID>1</DevID><RouteID>1</RouteID><NodeID>3</NodeID><RtOrder>1</RtOrder></RoutePath1></RoutePaths></TIA></Synchro>");

            using var count = new Microsoft.Data.Sqlite.SqliteCommand("SELECT COUNT(*) FROM TIARoutePaths", model.DatabaseMain.conSqlite);
            Assert.Equal(1L, Convert.ToInt64(count.ExecuteScalar()));
        }
    }
}
