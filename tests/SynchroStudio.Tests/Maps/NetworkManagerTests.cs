using System;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioTests.SimTraffic;
using Xunit;

namespace SynchroStudioTests.Maps
{
    // The network manager (gNetManager): the map settings of the network drawn and the link labels' placement.
    public class NetworkManagerTests
    {
        /// <summary>
        /// The session is both settings manager and defaults provider, so the settings file written
        /// is the session's Ini.
        /// </summary>
        private static CoreProject NewProject(VehicleTypesTests.Session session, bool metric)
        {
            var project = new CoreProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
            // This is set before any TNetworkManager is made, since the manager takes its
            // unit-scaled defaults when it is constructed.
            project.ActiveNetwork.mIsMetric = metric;
            return project;
        }

        // The map settings window's OK: the settings go to the project's settings file under the scenario's
        // section and a manager made for the project later (the map window opening again) reads them back.
        [Fact]
        public void MapSettingsAreSavedForTheScenarioAndReadBack()
        {
            var session = new VehicleTypesTests.Session();
            CoreProject project = NewProject(session, false);
            var manager = new TNetworkManager(project);
            // One setting of each kind is changed: a colour, a size, a visibility flag, the radius
            // and the zoom.
            manager.mNetTerrainItemsColors[0, 3] = 0x123456;
            manager.mNetTerrainItemsSizes[4] = 3.5;
            manager.mNetTerrainItemsVisible[6] = false;
            manager.IntRad = 40;
            manager.mBingMapZoomLevel = SIM_BingMapZoomEnum.BING_ZOOM_HIGH;

            manager.SaveMapSettings();
            // A new manager on the same project must read the saved section back.
            var reopened = new TNetworkManager(project);

            // The section name is "STMap60-" plus the network id in braces ("B" format).
            Assert.True(session.Ini.SectionExists("STMap60-" + project.ActiveNetwork.NetworkID.ToString("B")));
            Assert.Equal(0x123456, reopened.mNetTerrainItemsColors[0, 3]);
            Assert.Equal(3.5, reopened.mNetTerrainItemsSizes[4]);
            Assert.False(reopened.mNetTerrainItemsVisible[6]);
            Assert.Equal(40, reopened.IntRad);
            Assert.Equal(SIM_BingMapZoomEnum.BING_ZOOM_HIGH, reopened.mBingMapZoomLevel);
        }

        // Defaults are given in feet: a metric network (decimeters) gets them scaled; the classic colours change
        // the colours only.
        [Fact]
        public void DefaultsFollowTheNetworkUnitsAndClassicColoursKeepTheSizes()
        {
            var feet = new TNetworkManager(NewProject(new VehicleTypesTests.Session(), false));
            var metric = new TNetworkManager(NewProject(new VehicleTypesTests.Session(), true));
            // The radius is rounded once scaled, the sizes are not. For example, 40 ft gives
            // round(121.92) = 122 dm.
            Assert.Equal(Math.Round(feet.IntRad / 0.328084), metric.IntRad);
            Assert.Equal(feet.mNetTerrainItemsSizes[4] / 0.328084, metric.mNetTerrainItemsSizes[4], 9);

            // Set beforehand so the assert shows the classic colours leave sizes alone.
            metric.mNetTerrainItemsSizes[4] = 7;
            metric.LoadClassicMapColorSettingsFromConstants();
            Assert.Equal(0xFFFFFF, metric.mNetTerrainItemsColors[0, 0]);
            Assert.Equal(7, metric.mNetTerrainItemsSizes[4]);
        }

        // The map's link menu: the street name goes over/under the link or is hidden, kept on the link's approach;
        // a link that is not there is passed over.
        [Fact]
        public void LinkLabelPlacementIsKeptOnTheApproach()
        {
            CoreProject project = NewProject(new VehicleTypesTests.Session(), false);
            CoreNetwork net = project.ActiveNetwork;
            net.BuildNode(eObjType.OT_NODE, 1).mCNodePoint = new PointInfo { x = 0, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 2).mCNodePoint = new PointInfo { x = 1000, y = 0 };
            net.NetNode(1).AddApproachFromNode(2, 0, true);
            // AddApproachFromNode gives no index, so the first approach slot that is not null is
            // the new link.
            int appr = Array.FindIndex(net.NetNode(1).mApproachs, a => a != null);
            var manager = new TNetworkManager(project);

            manager.SwitchStreetNameOverLink(1, appr);
            manager.SetLinkNameRelStation(1, appr, 0.25);
            manager.HideStreetName(1, appr);
            // Node 7 does not exist. The call must be passed over without throwing.
            manager.HideStreetName(7, appr);

            CoreApproach a = net.NetNode(1).mApproachs[appr];
            Assert.True(a.StreetNameOverLink());
            Assert.Equal(0.25, a.StreetNameRelStation());
            Assert.True(a.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_STREET_NAME));
            // The changes mark the manager dirty.
            Assert.True(manager.bDirty);
        }
    }
}
