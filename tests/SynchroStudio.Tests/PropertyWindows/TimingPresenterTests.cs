using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The timing window's columns: TimingPresenter (SynchroStudioPresentation) shows and edits the phases of one movement of a signal
    // (times in tenths of a second).
    public class TimingPresenterTests
    {
        private static (TimingPresenter p, TwoSignalsNetwork t) Column(DirectionEnum direction)
        {
            var t = new TwoSignalsNetwork();
            var p = new TimingPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = t.Net.NetNode(1).FindApproachIdFromNode(3),
                Direction = direction
            };
            return (p, t);
        }

        [Fact]
        public void PhaseEditsReachTheMovementsPrimePhase()
        {
            var (p, t) = Column(DirectionEnum.LN_THRU);
            // In this network the eastbound through is protected in phase 2.
            Assert.Equal("2", p.ProtectedPhase);
            p.MinGreen = 60;
            p.Yellow = 40;
            Assert.Equal(60, t.Phase(1, 2).mPhaseMinGreen);
            Assert.Equal(40, t.Phase(1, 2).mPhaseYellowTime);

            // the movement moved to phase 4: its rows now show and edit phase 4
            p.ProtectedPhase = "4";
            // Changing ProtectedPhase rewrites the lane group's protected phase. Later rows then
            // edit phase 4, and phase 2 keeps its all-red of 10.
            Assert.Equal(4, t.LG(1, 3, DirectionEnum.LN_THRU).PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED));
            p.AllRed = 20;
            Assert.Equal(20, t.Phase(1, 4).mPhaseAllRedtime);
            Assert.Equal(10, t.Phase(1, 2).mPhaseAllRedtime);
        }

        [Fact]
        public void SplitMinimaFollowGreenAndClearanceAndAMovementWithoutPhaseHasNone()
        {
            var (p, _) = Column(DirectionEnum.LN_THRU);
            var rules = new TimingEventHandler(p);
            p.MinSplit = 120;
            // With clearance counted, the minimum is 40 + 35 + 10 = 85 tenths. Without it, the
            // typed min split of 120 is returned.
            Assert.Equal(40 + 35 + 10, p.GetMin(true));
            Assert.Equal(120, p.GetMin(false));
            // The text is in seconds, so 8.0 falls below 8.5 and 9.0 does not.
            Assert.False(rules.MinSplitValueValid("8.0"));
            Assert.True(rules.MinSplitValueValid("9.0"));

            // a left turn with no phase: no phase object, no phase rows
            p.Direction = DirectionEnum.LN_LEFT_TURN;
            int swap = 0, prime = 0;
            // The ref arguments must be initialized. A movement with no phase gives no phase
            // object, and its phase rows read 0.
            Assert.Null(p.GetPhaseObject(ref swap, ref prime));
            Assert.Equal(0, p.MinGreen);
            Assert.False(rules.DisableIfNoPrimePhase());
        }
    }
}
