using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The volume window's columns: VolumePresenter (SynchroStudioPresentation) edits a movement's volume and factors and shows the flow they
    // give (two-signal network, signal 1's eastbound through movement).
    public class VolumePresenterTests
    {
        private static (VolumePresenter p, TwoSignalsNetwork t) Column()
        {
            var t = new TwoSignalsNetwork();
            var p = new VolumePresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = t.Net.NetNode(1).FindApproachIdFromNode(3),
                Direction = DirectionEnum.LN_THRU
            };
            return (p, t);
        }

        [Fact]
        public void VolumeAndFactorsGiveTheAdjustedFlow()
        {
            var (p, t) = Column();
            p.TrafficVolume = 900;
            p.PeakHourFactor = 90;
            p.GrowthFactor = 110;
            p.ConflictingBicycles = 12;
            Assert.Equal(12, p.LaneGroup.laneGroupScenario.mLGConflictingBicycles);
            // 900 × 1.10 / 0.90 = 1100.
            Assert.Equal(1100, p.AdjustedFlow);

            // over a 30 minute analysis period the peak hour factor is not applied, nor edited
            t.Net.networkScenario.mAnalysisPeriodMins = 60;
            // At 60 minutes only growth applies: 900 × 1.10 = 990.
            Assert.Equal(990, p.AdjustedFlow);
            Assert.True(new VolumeEventHandler(p).ReadonlyIfAnalysisPeriodMinsMore30());
        }

        [Fact]
        public void ABalanceIsOverriddenOnlyByWeightsOtherThanTheDefault()
        {
            var (p, _) = Column();
            Assert.False(p.IsBalanceOverriden());
            // A lane group weight of 100 still counts as the default, while a sink weight of 50
            // marks the balance as overridden.
            p.LaneGroup.laneGroupScenario.wtFact[2] = 100;
            Assert.False(p.IsBalanceOverriden());
            p.Approach.approachScenario.sinkWtFact[2] = 50;
            Assert.True(p.IsBalanceOverriden());
        }
    }
}
