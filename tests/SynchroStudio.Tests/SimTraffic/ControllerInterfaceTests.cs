/*
 * Writes a controller-interface configuration into the opened project's current network with
 * SaveCIConfig, then reads it into a fresh configuration with LoadCIConfig. The first test
 * round-trips one node record and the active flag, and also finds that flag as "1" in the
 * session's ini values. The second test saves twice and shows three things: a later save replaces
 * earlier records, real time can load without the active flag, and an empty configuration clears
 * both flags. Each test opens the project first, since the helper works on the project model's
 * current network.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // SimTraffic's controller-interface options (TCIOptions): the mapping of nodes to controllers is kept in the
    // network's settings and read back when the scheduler opens the network.
    [Collection("SynchroDesktopSession")]
    public class ControllerInterfaceTests
    {
        /// <summary>
        /// Every configuration gets a 257-entry record array, so the indices the tests use exist.
        /// Entries left unset load back with node ID 0.
        /// </summary>
        private static TCICOnfig NewConfig() => new TCICOnfig { mCIConfigRecords = new TCIConfigRecord[257] };

        [Fact]
        public void TheNodeMappingIsSavedWithTheNetworkAndLoadedBack()
        {
            VehicleTypesTests.Session session = VehicleTypesTests.OpenProject(false);
            CoreNetwork net = SynchroDesktopSession.ProjectModel.CurrentNet;
            TCICOnfig saved = NewConfig();
            saved.mIsCIActive = true;
            saved.mCIConfigRecords[1] = new TCIConfigRecord { mCINodeId = 3, mCIType = 2, mCIMap = 7 };
            SimCIActuateConfigHelper.SaveCIConfig(net, saved);

            TCICOnfig loaded = NewConfig();
            // Loading goes into a new configuration, so each asserted value comes from the saved
            // network and not from the object that was saved.
            SimCIActuateConfigHelper.LoadCIConfig(net, ref loaded);

            Assert.True(loaded.mIsCIActive);
            Assert.Equal(3, loaded.mCIConfigRecords[1].mCINodeId);
            Assert.Equal(2, loaded.mCIConfigRecords[1].mCIType);
            Assert.Equal(7, loaded.mCIConfigRecords[1].mCIMap);
            Assert.Equal(0, loaded.mCIConfigRecords[2].mCINodeId);
            Assert.Equal("1", session.Ini.Values[SimCIActuateConfigHelper.CIConfigSectionName + "/active"]);
        }

        [Fact]
        public void ActiveModesAndUnmappedRecordsOnResave()
        {
            VehicleTypesTests.OpenProject(false);
            CoreNetwork net = SynchroDesktopSession.ProjectModel.CurrentNet;
            TCICOnfig config = NewConfig();
            config.mCIConfigRecords[5] = new TCIConfigRecord { mCINodeId = 9 };
            SimCIActuateConfigHelper.SaveCIConfig(net, config);
            // Record 5 is cleared and the configuration saved again. The reload shows node 9 gone,
            // so a save does not merge with the previous one.
            config.mCIConfigRecords[5] = default;
            config.mIsRealTime = true;
            SimCIActuateConfigHelper.SaveCIConfig(net, config);

            TCICOnfig loaded = NewConfig();
            SimCIActuateConfigHelper.LoadCIConfig(net, ref loaded);

            // real time without the interface (2); the erased section forgets node 9
            Assert.False(loaded.mIsCIActive);
            Assert.True(loaded.mIsRealTime);
            Assert.Equal(0, loaded.mCIConfigRecords[5].mCINodeId);

            // An empty configuration saved over the network turns off both the interface and
            // real-time mode on the next load.
            SimCIActuateConfigHelper.SaveCIConfig(net, NewConfig());
            SimCIActuateConfigHelper.LoadCIConfig(net, ref loaded);
            Assert.False(loaded.mIsCIActive || loaded.mIsRealTime);
        }
    }
}
