/*
 * Drives PhaseTemplatePresenter rows over a two-signal network and reads the results back from the
 * network's template phase ids. The reads go through node 1's GetTemplateMovementPhaseId or
 * straight from the mTemplateMovementPhaseIds array. A presenter is bound by Network, ApproachId
 * and Direction, and its NSPhase and EWPhase setters pick the main street orientation. The first
 * test checks that left and through rows write their own entries; the second checks that a right
 * turn row ignores the edit.
 */
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The phase templates window's rows: PhaseTemplatePresenter (SynchroStudioPresentation) edits the network's template phase of a movement
    // (left or through of an approach) for a north-south and an east-west main street; new signals take it.
    public class PhaseTemplatePresenterTests
    {
        [Fact]
        public void CellEditsChangeTheNetworksPhaseTemplate()
        {
            var net = new TwoSignalsNetwork().Net;
            // Both rows share approach 4 and differ only in movement, so each edit must land in
            // its own movement's slot.
            var left = new PhaseTemplatePresenter(new PropFormViewModelBase()) { Network = net, ApproachId = 4, Direction = DirectionEnum.LN_LEFT_TURN };
            var thru = new PhaseTemplatePresenter(new PropFormViewModelBase()) { Network = net, ApproachId = 4, Direction = DirectionEnum.LN_THRU };
            left.NSPhase = 7;
            thru.EWPhase = 6;

            CoreNode node = net.NetNode(1);
            // The value is read through node 1, showing the edit went into the network's template
            // that nodes consult and not only into the presenter.
            Assert.Equal(7, node.GetTemplateMovementPhaseId(SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH, 4, SIM_MovementEnum.SIM_LEFT_MOVEMENT));
            Assert.Equal(6, node.GetTemplateMovementPhaseId(SIM_MainStreetOrientationEnum.MAIN_EAST_WEST, 4, SIM_MovementEnum.SIM_THRU_MOVEMENT));
            Assert.Equal(7, left.NSPhase);
        }

        [Fact]
        public void OtherMovementsKeepTheTemplate()
        {
            var net = new TwoSignalsNetwork().Net;
            // The raw slot [0, 4, 2] is captured before the edit and compared after it, so any
            // write by the right turn row would show.
            int before = net.mTemplateMovementPhaseIds[0, 4, 2];
            var right = new PhaseTemplatePresenter(new PropFormViewModelBase()) { Network = net, ApproachId = 4, Direction = DirectionEnum.LN_RIGHT_TURN };
            right.NSPhase = 3;

            // The right turn row reads 0 rather than the 3 just typed: its setter does not take
            // the value.
            Assert.Equal(0, right.NSPhase);
            Assert.Equal(before, net.mTemplateMovementPhaseIds[0, 4, 2]);
        }
    }
}
