using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioTests.HCM;
using Xunit;

namespace SynchroStudioTests.Reports
{
    // The HCM 6th roundabout report (rptHCM6thRoundaboutDetail, DoCreateReportHCM6thRoundabout) runs HCM6th_Roundabout
    // and prints each entry lane's follow-up and critical headways (GetRoundabout*Headway), capacity, v/c and delay. A
    // follow-up headway typed in the HCM 6th roundabout window (mHCM6thRoundaboutFollowUpHeadwayLeft) is the printed
    // headway and the one the capacity is computed with.
    public class HCM6thRoundaboutReportTests
    {
        [Fact]
        public void TypedFollowUpHeadway_IsPrintedAndSetsTheCapacity()
        {
            var net = new CoreNetwork(null);
            CoreUnsig node = FourLegNode.Build(net);
            node.UNS_IntType = eUnsigType.uCircle;
            node.mCircleLanesNumber = 1;
            FourLegNode.Volumes(node, FourLegNode.EB, 50, 300, 100);
            FourLegNode.Volumes(node, FourLegNode.WB, 200, 300, 50);
            FourLegNode.Volumes(node, FourLegNode.SB, 100, 250, 50);
            FourLegNode.Volumes(node, FourLegNode.NB, 50, 250, 100);
            // Headways are in thousandths of a second, so 3000 is 3.0 s.
            node.GetApproach(FourLegNode.EB).approachScenario.mHCM6thRoundaboutFollowUpHeadwayLeft = 3000;

            var rb = new HCM6th_Roundabout(net);
            // An empty message means the node passes the roundabout checks.
            Assert.Equal(string.Empty, rb.IsValidHCMRoundabout(node));
            Assert.True(rb.SetRoundaboutNode(net, 1));
            // Capacities and delays are filled only by CalculateLegs.
            rb.CalculateLegs();

            Overridable tf = rb.GetRoundaboutFollowUpHeadway(FourLegNode.EB, HCM6th_RoundaboutLaneType.RB_LEFT_LANE);
            Assert.Equal(3000, CoreApproach.OverridableToInt(tf));
            Assert.True(CoreApproach.IsOverridden(tf));
            // c = (3600 / t_f) e^(-((t_c - t_f / 2) / 3600) v_c), with the printed headways and the circulating flow past
            // EB (v_c = 550 pc/h)
            double tc = CoreApproach.OverridableToInt(rb.GetRoundaboutCriticalHeadway(FourLegNode.EB, HCM6th_RoundaboutLaneType.RB_LEFT_LANE)) / 1000.0;
            HCM6th_RoundaboutLane lane = rb.mRoundaboutLegs[FourLegNode.EB].mRoundaboutLanes[0];
            // 3600 / 3.0 = 1200 veh/h at zero circulating flow, then the exponent with t_f / 2 =
            // 1.5 s; checked to whole units.
            Assert.Equal(3600 / 3.0 * System.Math.Exp(-(tc - 1.5) / 3600 * 550), lane.mPasCarCapacity, 0);
            Assert.True(lane.mControlDelay > 0);
            Assert.False(string.IsNullOrEmpty(rb.mRoundaboutLOS));
        }
    }
}
