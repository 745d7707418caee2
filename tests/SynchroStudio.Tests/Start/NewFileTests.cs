using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.Tools;
using Xunit;

namespace SynchroStudioTests.Start
{
    // The main window's New and the start without a file (LoadedProject.clear(); ActiveNetwork.ClearAndSetDefaults()):
    // the network is emptied and takes the defaults project's settings, keeping its own id.
    public class NewFileTests
    {
        [Fact]
        public void NewFileEmptiesTheNetworkAndKeepsItsId()
        {
            SynProject project = ScenarioManagerTests.NewProject();
            SynNetwork net = project.ActiveNetwork;
            // Node 5 and the metric flag are set so that both can be seen to reset. The network id
            // is read first to check that it survives the reset.
            net.BuildNode(eObjType.OT_SIGNAL, 5);
            net.mIsMetric = true;
            Guid id = net.NetworkID;

            net.ClearAndSetDefaults();

            Assert.Null(net.NetNode(5));
            Assert.Equal(0, net.mMaxNodeId);
            // The defaults project is not metric, so the flag goes back to false.
            Assert.False(net.mIsMetric);
            Assert.Equal(id, net.NetworkID);
        }
    }
}
