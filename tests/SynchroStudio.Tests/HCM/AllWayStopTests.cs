using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The all-way stop as the program calls it: HCM7th_AWSCSupport builds the engine input from the node,
    // HCM7thAWSCSupportUnit.HCM_AllWayStopControl runs the engine (on Linux the stand-in libAWSC_HCM7th.so).
    public class AllWayStopTests
    {
        private const int EB = FourLegNode.EB, NB = FourLegNode.NB;

        // Node 1 is an all-way stop with one shared lane a leg: EB 50 L, 200 T, 50 R; WB 50/150/50;
        // NB and SB 25/100/25; PHF 1.00, 15-minute analysis period.
        private static CoreNetwork AllWayStop()
        {
            var net = new CoreNetwork(null);
            net.networkScenario.mAnalysisPeriodMins = 15;
            CoreUnsig node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, EB, 50, 200, 50);
            FourLegNode.Volumes(node, FourLegNode.WB, 50, 150, 50);
            FourLegNode.Volumes(node, NB, 25, 100, 25);
            FourLegNode.Volumes(node, FourLegNode.SB, 25, 100, 25);
            foreach (int app in new[] { EB, FourLegNode.WB, NB, FourLegNode.SB })
            {
                node.GetApproach(app).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            }
            return net;
        }

        [Fact]
        public void FourLegAllWayStop_ThroughTheSupportAndTheEngine()
        {
            CoreNetwork net = AllWayStop();
            CoreNode node = net.NetNode(1);
            Assert.True(HCM7th_AWSCSupport.IsCurrentIntersectionAllWayStop(node));

            HCM7th_InStructPtrAWSC ptr = null;
            Assert.Equal(4, new HCM7th_AWSCSupport().InitializeIntersectionData(node, ref ptr));
            var eb = ptr.Value.IntersectionInformation.approachesAtIntersection[1];
            Assert.Equal("EB", DelphiFunctions.SbyteArrayToString(eb.recordName));
            Assert.Equal("WB", DelphiFunctions.SbyteArrayToString(eb.ApproachRecordName_Opposing));
            Assert.Equal("SB", DelphiFunctions.SbyteArrayToString(eb.ApproachRecordName_conflictingLeft));
            Assert.Equal("NB", DelphiFunctions.SbyteArrayToString(eb.ApproachRecordName_conflictingRight));
            Assert.Equal("EBL", DelphiFunctions.SbyteArrayToString(eb.movementsAtIntersection[0].recordName));

            Assert.Equal(0, HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref ptr.Value));

            // EB lane: 300 veh/h, h_adj = 0.2 × 50/300 - 0.6 × 50/300; h_d converges with the opposing and
            // conflicting degrees of utilization to 5.031 s, x = 300 × 5.031 / 3600 = 0.419, c = 715.6 veh/h,
            // t_s = h_d - 2.0, d = t_s + 900T[(x-1) + sqrt((x-1)^2 + h_d x/(450T))] + 5 = 11.61 s: LOS B;
            // intersection 10.85 s: LOS B
            var info = ptr.Value.IntersectionInformation;
            var lane = info.approachesAtIntersection[1].lanesAtIntersection[0];
            Assert.Equal(5.031, lane.computedDepartureHeadway, 3);
            Assert.Equal(0.419, lane.degreeOfUtilization, 3);
            Assert.Equal(715.6, lane.capacity, 1);
            Assert.Equal(11.61, lane.controlDelay, 2);
            Assert.Equal('B', lane.levelOfService_lane);
            Assert.Equal(2.08, lane.queueLength, 2);
            Assert.Equal(10.10, info.approachesAtIntersection[0].controlDelay_approach, 2);
            Assert.Equal(10.85, info.controlDelay_intersection, 2);
            Assert.Equal('B', info.levelOfService_intersection);
        }

        [Fact]
        public void NodeWithoutStopsIsNoAllWayStopAndEmptyNodeIsRefused()
        {
            CoreNetwork net = AllWayStop();
            CoreNode node = net.NetNode(1);
            node.GetApproach(EB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            Assert.False(HCM7th_AWSCSupport.IsCurrentIntersectionAllWayStop(node));

            var empty = new CoreNetwork(null);
            CoreNode lone = empty.BuildNode(eObjType.OT_UNSIG, 1);
            HCM7th_InStructPtrAWSC ptr = null;
            Assert.Equal(0, new HCM7th_AWSCSupport().InitializeIntersectionData(lone, ref ptr));
            Assert.Equal(2, HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref ptr.Value));
            Assert.Equal(2, ptr.Value.isIntersectionCompliant);
            Assert.Contains("no approach", DelphiFunctions.SbyteArrayToString(ptr.Value.errorMessage));
        }
    }
}
