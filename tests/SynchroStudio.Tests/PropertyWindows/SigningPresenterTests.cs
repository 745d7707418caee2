/*
 * Builds the two-signal network with its second node unsignalized and binds SigningPresenter to
 * the through movement of one approach, found by its upstream node id. The first test edits node
 * 2's approach from node 7 and checks that sign control, the two-way left turn lane, exit lanes
 * and critical gap reach the approach or its lane group. The second binds node 1, a signal, and
 * checks that the presenter shows empty signing values and that SigningEventHandler does not
 * disable the cell.
 */
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The signing window's columns: SigningPresenter (SynchroStudioPresentation) edits the signs, median and gaps of an unsignalized node's
    // approach (node 2 of the two-signal network, left unsignalized).
    public class SigningPresenterTests
    {
        private static (SigningPresenter p, TwoSignalsNetwork t, int app) Column(int node, int from)
        {
            var t = new TwoSignalsNetwork(secondSignalized: false);
            int app = t.Net.NetNode(node).FindApproachIdFromNode(from);
            var p = new SigningPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = node,
                ApproachId = app,
                Direction = DirectionEnum.LN_THRU
            };
            // The presenter is given the node object as well as NodeId.
            p.Node = t.Net.NetNode(node);
            return (p, t, app);
        }

        [Fact]
        public void SigningEditsReachTheApproachAndLaneGroup()
        {
            var (p, t, app) = Column(2, 7);
            var approach = t.Net.NetNode(2).GetApproach(app);
            p.SignControl = (int)SIM_UnsigAproachType.UNSIGNAL_YIELD;
            Assert.Equal(SIM_UnsigAproachType.UNSIGNAL_YIELD, approach.approachScenario.mApproachUnsigType);
            Assert.Equal((int)SIM_UnsigAproachType.UNSIGNAL_YIELD, p.SignControl);

            p.TWLTL = true;
            Assert.True(p.TWLTL);
            p.ExitLanes = 2;
            // For example, ExitLanes 2 is stored as mRoundaboutMaxExitLaneId 1, one less than the
            // count typed.
            Assert.Equal(1, approach.mRoundaboutMaxExitLaneId);
            // The Overridable value 71 must reach the lane group's FTC field unchanged.
            p.CritGap = new Overridable { mDataAndFlag = 71 };
            Assert.Equal(71, p.LaneGroup.laneGroupScenario.FTC.mDataAndFlag);
        }

        [Fact]
        public void ASignalShowsNoSigningAndNoStopResults()
        {
            var (p, _, _) = Column(1, 5);
            var rules = new SigningEventHandler(p);
            Assert.Equal(0, p.SignControl);
            Assert.False(p.TWLTL);
            // At a signal the control delay is shown as the empty string, not as a number.
            Assert.Equal(string.Empty, p.ControlDelay);
            // DisableIfSignalOrNotPrimeDir returns false for node 1's through movement, even
            // though node 1 is a signal.
            Assert.False(rules.DisableIfSignalOrNotPrimeDir());
        }
    }
}
