/*
 * Binds PhasingPresenter to one phase of signal 1 in a fresh two-signal network and checks that
 * its setters write straight into that SynPhase. Column returns both the presenter and the phase,
 * so each test edits through one and reads back through the other. The split test shows the
 * maximum split being raised to the minimum when it is set below it.
 */
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The phasing window's columns: PhasingPresenter (SynchroStudioPresentation) edits one phase of the node's timing plan
    // (a column's ApproachId is the phase number). Times are in tenths of a second.
    public class PhasingPresenterTests
    {
        private static (PhasingPresenter p, SynPhase phase) Column(int phaseId)
        {
            var t = new TwoSignalsNetwork();
            var p = new PhasingPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = phaseId,
                Direction = DirectionEnum.LN_NONE
            };
            // The cast to SynPhase gives the asserts access to fields such as fmaxSplit.
            return (p, (SynPhase)t.Phase(1, phaseId));
        }

        [Fact]
        public void GreenAndClearanceEditsChangeThePhase()
        {
            var (p, phase) = Column(2);
            p.MinGreen = 50;
            p.Yellow = 40;
            p.AllRed = 15;
            Assert.Equal(50, phase.mPhaseMinGreen);
            Assert.Equal(40, phase.mPhaseYellowTime);
            Assert.Equal(15, phase.mPhaseAllRedtime);
            Assert.Equal(40, p.Yellow);
        }

        [Fact]
        public void MaxSplitBelowTheMinimumSplitIsRaisedToIt()
        {
            var (p, phase) = Column(4);
            p.MinSplit = 220;
            p.MaxSplit = 300;
            Assert.Equal(300, phase.fmaxSplit);

            // For example, with MinSplit at 220, a MaxSplit of 100 is below the minimum, so both
            // the stored and the shown maximum become 220.
            p.MaxSplit = 100;
            Assert.Equal(220, phase.fmaxSplit);
            Assert.Equal(220, p.MaxSplit);
        }
    }
}
