using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.HCM;
using Xunit;

namespace SynchroStudioTests.Reports
{
    // What the HCM 2000 signalized report (rptHCMSig, bt.WriteHcmLanesReport) prints of a signal: it runs
    // SynSignal.CalcHCMDelay and HCMfindCritVCs, then prints each lane group's delay, the critical lane groups
    // ("c"), the control delay, the v/c ratio SumVS C / (C - L), the cycle and the lost time.
    public class HCM2000SignalizedReportTests
    {
        [Fact]
        public void Computation_GivesVolumeWeightedDelayAndCriticalLaneGroupsPerBarrier()
        {
            var m = new HCM7thSignalSupportTests.Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Volumes(m.WB, 60, 500, 70);
            m.Volumes(m.NB, 40, 300, 50);
            m.Volumes(m.SB, 30, 250, 40);

            // Called in the order the report uses: delays first, then the critical v/c search.
            m.Sig.CalcHCMDelay();
            m.Sig.HCMfindCritVCs();

            var groups = new[] { m.EB, m.WB, m.NB, m.SB }
                .SelectMany(a => new[] { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU, DirectionEnum.LN_RIGHT_TURN }.Select(d => m.LG(a, d)))
                .Where(lg => lg.mLaneGroupLanesNumber > 0).ToList();
            Assert.NotEmpty(groups);
            // Volume-weighted mean of the lane group delays.
            double weighted = groups.Sum(lg => lg.HCM_Delay * lg.HCM_Volume) / groups.Sum(lg => lg.HCM_Volume);
            Assert.True(m.Sig.mSignal_HCM_Delay > 0);
            Assert.Equal(weighted, m.Sig.mSignal_HCM_Delay, 6);
            Assert.Equal(90.0, m.Sig.mSignal_HCM_Cycle);

            // one critical lane group per barrier (EB/WB in barrier 1, NB/SB in barrier 2), their v/s summed
            Assert.True(m.Sig.mSignal_HCM_SumVS > 0 && m.Sig.mSignal_HCM_Lost > 0);
            // At least one group in each barrier is flagged critical in either ring.
            Assert.Contains(new[] { m.EB, m.WB }.SelectMany(a => groups.Where(lg => lg.SLaneGroupSApproach() == m.Sig.GetApproach(a))), lg => lg.critLG[0] || lg.critLG[1]);
            Assert.Contains(new[] { m.NB, m.SB }.SelectMany(a => groups.Where(lg => lg.SLaneGroupSApproach() == m.Sig.GetApproach(a))), lg => lg.critLG[0] || lg.critLG[1]);
            // GetIntLOS takes the delay by ref; its LOS must match SignalLOS of the signal delay.
            Assert.Equal(SynSignal.SignalLOS(m.Sig.mSignal_HCM_Delay), m.Sig.GetIntLOS(ref weighted));
        }
    }
}
