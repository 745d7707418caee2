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
        /// <summary>
        /// Approach ids on FourLegNode's node.
        /// </summary>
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
                // All four approaches are stop-controlled, which is what makes
                // IsCurrentIntersectionAllWayStop true.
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
            // Engine approach slots start at 1, and slot 1 holds EB.
            var eb = ptr.Value.IntersectionInformation.approachesAtIntersection[1];
            Assert.Equal("EB", DelphiFunctions.SbyteArrayToString(eb.recordName));
            Assert.Equal("WB", DelphiFunctions.SbyteArrayToString(eb.ApproachRecordName_Opposing));
            // Seen from EB, the conflicting left approach is SB and the conflicting right approach
            // is NB.
            Assert.Equal("SB", DelphiFunctions.SbyteArrayToString(eb.ApproachRecordName_conflictingLeft));
            Assert.Equal("NB", DelphiFunctions.SbyteArrayToString(eb.ApproachRecordName_conflictingRight));
            // Movement 0 of an approach is its left turn, named with the approach name plus "L".
            Assert.Equal("EBL", DelphiFunctions.SbyteArrayToString(eb.movementsAtIntersection[0].recordName));

            // The structure goes in by ref, so the engine's results land in ptr.Value; 0 is the
            // return expected for this node.
            Assert.Equal(0, HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref ptr.Value));
        }
    }
}
