/*
 * Binds SimulationPresenter to one movement of signal 1's approach from node 3 in a fresh
 * two-signal network, and returns that approach so tests can read stored values directly. One test
 * shows which edits go to the lane group (turn speed, the grid lock flag) and which go to the
 * approach (crosswalk width, a lane change distance). The other shows that Taper is stored per
 * turn bay but reads as 0 until the movement has a storage length, and reads as 0 for a through
 * movement.
 */
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The simulation settings window's columns: SimulationPresenter (SynchroStudioPresentation) edits the lane group and approach of one movement.
    public class SimulationPresenterTests
    {
        private static (SimulationPresenter p, CoreApproach app) Column(DirectionEnum direction)
        {
            var t = new TwoSignalsNetwork();
            CoreNode node = t.Net.NetNode(1);
            int approachId = node.FindApproachIdFromNode(3);
            var p = new SimulationPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = approachId,
                Direction = direction
            };
            return (p, node.mApproachs[approachId]);
        }

        [Fact]
        public void EditsReachTheLaneGroupAndTheApproach()
        {
            var (p, app) = Column(DirectionEnum.LN_THRU);
            p.TurnSpeed = 12;
            // GridLock 1 becomes the lane group's mEnterBlockedIntersection set to true, and it
            // reads back as 1.
            p.GridLock = 1;
            p.CrossWalk = 16;
            // Mand2 takes an Overridable built by OverrideData; it lands in mLaneChangeDists[2],
            // where OverridableToInt gives back 900.
            p.Mand2 = GrapHelpUnitUnit.OverrideData(900);
            CoreLaneGroup lg = app.lngrps[(int)DirectionEnum.LN_THRU];
            Assert.Equal(12, lg.laneGroupScenario.mTurnSpeed);
            Assert.True(lg.mEnterBlockedIntersection);
            Assert.Equal(16, app.CWWidth);
            Assert.Equal(900, GrapHelpUnitUnit.OverridableToInt(app.mLaneChangeDists[2]));
            Assert.Equal(1, p.GridLock);
        }

        [Fact]
        public void TaperGoesToTheTurnsBayAndShowsOnlyWithABay()
        {
            var (p, app) = Column(DirectionEnum.LN_RIGHT_TURN);
            p.Taper = 60;
            // The right turn's taper is stored in mTaper[1], but the presenter still shows 0
            // because no storage length is set yet.
            Assert.Equal(60, app.mTaper[1]);
            Assert.Equal(0, p.Taper);

            p.StorageLength = 100;
            // Once the storage length is 100, the stored taper of 60 shows.
            Assert.Equal(60, p.Taper);
            p.Direction = DirectionEnum.LN_THRU;
            // A through movement shows a taper of 0 even after the right turn has been given a
            // bay.
            Assert.Equal(0, p.Taper);
        }
    }
}
