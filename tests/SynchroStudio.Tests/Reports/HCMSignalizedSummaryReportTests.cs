using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioTests.HCM;
using Xunit;

namespace SynchroStudioTests.Reports
{
    // The HCM 6th signalized summary and detail reports run the analysis of the signal (HCMSignalizedComputation →
    // SignalHCM6thSupport) and print the engine's arrays at the analysed period, index 1
    // (IntVolumeN[eTimePeriod.tp1, nema] in the summary, [1, nema] in the detail), and the node delay and LOS.
    public class HCMSignalizedSummaryReportTests
    {
        [Fact]
        public void Hcm6thSummary_PrintsTheAnalysedPeriod()
        {
            var m = new HCM7thSignalSupportTests.Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Volumes(m.WB, 60, 500, 70);
            m.Volumes(m.NB, 40, 300, 50);
            m.Volumes(m.SB, 30, 250, 40);
            SynSignal sig = m.Sig;
            // An empty result means the computation ran; sig is passed by ref.
            Assert.Equal(string.Empty, new SignalHCM6thSupport(m.Session).PerformComputation(ref sig));

            HCM6th_Signal engine = sig.mHCM6th;
            int nema = engine.ApproachMovementToNema(m.EB, DirectionEnum.LN_THRU);
            // The eastbound through maps to NEMA 2.
            Assert.Equal(2, nema);
            // The analysed period is index 1; index 0 stays empty.
            Assert.Equal(600f, engine.IntVolumeN[1, nema]);
            Assert.Equal(0f, engine.IntVolumeN[0, nema]);
            Assert.True(engine.NodeDelay() > 0);
            Assert.Equal(SynSignal.SignalLOS(engine.NodeDelay()), engine.LOSByDelay(engine.NodeDelay()));
        }
    }
}
