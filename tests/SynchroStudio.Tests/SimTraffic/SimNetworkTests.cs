/*
 * Builds a small SimTraffic network in code and activates it, checking that activation grows lane
 * volumes by the future-year growth settings and copies the grown volume into the backup field.
 * The same Session object serves as both the settings manager and the defaults provider.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // A SimTraffic project: its network is a SimNetwork whose objects come from SimTrafficNetworkFactory.
    public class SimNetworkTests
    {
        [Fact]
        public void ActivatingTheNetworkGrowsTheVolumesToTheFutureYearAndBacksThemUp()
        {
            var session = new SynchroStudioTests.Files.ProjectFileTests.Session();
            var project = new SimProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
            SimNetwork net = project.ActiveNetwork;
            // Signal 1 sits at the origin, with plain nodes 1000 units to either side on the x
            // axis.
            net.BuildNode(eObjType.OT_SIGNAL, 1).mCNodePoint = new PointInfo { x = 0, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 2).mCNodePoint = new PointInfo { x = 1000, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 3).mCNodePoint = new PointInfo { x = -1000, y = 0 };
            foreach (int b in new[] { 2, 3 })
            {
                // Each link is added from both ends, so every node gets an approach toward its
                // neighbour.
                net.NetNode(1).AddApproachFromNode(b, 0, true);
                net.NetNode(b).AddApproachFromNode(1, 0, true);
            }
            CoreLaneGroup thru = net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            thru.laneGroupScenario.mLaneGroupVolume = 500;
            net.networkScenario.FTIAGrowthRate = 10;
            net.networkScenario.FTIAFutureYears = 2;

            // The active network's own ID is passed here, and the activation this triggers is what
            // applies the growth.
            project.SetActiveNetwork(net.NetworkID);

            Assert.IsType<SimSignal>(net.NetNode(1));
            Assert.IsType<SimTimePlan>(net.NetNode(1).GetTimePlan());
            // At 10% for 2 years, compounded: 500 → 550 → 605. Simple growth would give 600.
            Assert.Equal(605, thru.laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(605, thru.volumeBackStore);
        }
    }
}
