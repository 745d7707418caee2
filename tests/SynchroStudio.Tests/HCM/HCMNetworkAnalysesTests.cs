using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // HCM analyses run from the network (issues 11, 19): the TWSC support reads an unsignalized node into the
    // engine's input, runs the engine and the results come back for the windows to show.
    public class HCMNetworkAnalysesTests
    {
        private const int EB = FourLegNode.EB, WB = FourLegNode.WB, NB = FourLegNode.NB, SB = FourLegNode.SB;

        // The node of TwoWayStopEngineTests on the network: EB/WB free, NB/SB stopped (a new leg's default), one shared lane per leg.
        private static SynNetwork TwoWayStop()
        {
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            var net = new SynNetwork(new CoreProject(session), false);
            net.networkScenario.mAnalysisPeriodMins = 15;
            CoreUnsig node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, EB, 50, 500, 100);
            FourLegNode.Volumes(node, WB, 40, 400, 60);
            FourLegNode.Volumes(node, NB, 30, 20, 100);
            FourLegNode.Volumes(node, SB, 25, 15, 50);
            node.GetApproach(EB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            node.GetApproach(WB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            return net;
        }

        [Fact]
        public void TwoWayStop_SupportReadsTheNodeAndTheEngineResultsComeBack()
        {
            SynNetwork net = TwoWayStop();
            var node = (CoreUnsig)net.NetNode(1);
            Assert.Equal(string.Empty, HCM7th_TWSCSupport.IsCurrentIntersectionTwoWayStop(node));

            var ptr = new HCM7th_InStructPtrTWSC();
            int lanes = HCM7th_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            Assert.Equal(4, lanes);
            Assert.Equal(0, HCM7th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes));

            // the same node filled by hand (TwoWayStopEngineTests' input) and run on the engine directly
            HCM7th_TWSC_IN hand = TwoWayStopEngineTests.Input<HCM7th_TWSC_IN>();
            Assert.Equal(0, HCM7thTWSCSupportUnit.HCM_TwoWayStopControl(ref hand));
            var got = ptr.Value.IntersectionInformation.minorApproach1;
            var want = hand.IntersectionInformation.minorApproach1;
            Assert.Equal(want.actualCapacity_Lane[0], got.actualCapacity_Lane[0], 3);
            Assert.Equal(want.controlDelay_approach, got.controlDelay_approach, 3);
            Assert.Equal((sbyte)'D', got.levelOfService_lane[0]);
        }
    }
}
