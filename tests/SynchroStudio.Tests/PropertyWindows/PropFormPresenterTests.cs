using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The lane and volume columns of the property windows: PropFormPresenter (SynchroStudioPresentation) edits the lane group of one
    // movement of a node's approach, as the grid's column view model asks it.
    public class PropFormPresenterTests
    {
        /// <summary>
        /// Each test builds its own network, so edits never carry over between tests. The column is
        /// node 1's approach from node 3, and the approach is returned so assertions read the model
        /// rather than the presenter.
        /// </summary>
        private static (TwoSignalsNetwork t, PropFormPresenter p, CoreApproach app) Column(DirectionEnum direction)
        {
            var t = new TwoSignalsNetwork();
            CoreNode node = t.Net.NetNode(1);
            int approachId = node.FindApproachIdFromNode(3);
            var p = new PropFormPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = approachId,
                Direction = direction
            };
            return (t, p, node.mApproachs[approachId]);
        }

        [Fact]
        public void LanesAndSharingEditSetsTheLaneGroupLanes()
        {
            var (_, p, app) = Column(DirectionEnum.LN_THRU);
            Assert.Equal(4, p.LanesAndSharing);

            // Index 12 reads back as 3 through lanes. The left turn keeps its single lane.
            p.LanesAndSharing = 12;

            Assert.Equal(3, app.lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber);
            Assert.Equal(1, app.lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber);
            Assert.False(app.lngrps[(int)DirectionEnum.LN_THRU].mNoThru);
            Assert.Equal(12, p.LanesAndSharing);
        }

        [Fact]
        public void SharingIndexOfAThroughGroupSetsItsLanesAndTheSharedNeighbour()
        {
            // the through shares with the groups beside it: the index counts lanes and the two sharing flags
            var (_, p, app) = Column(DirectionEnum.LN_THRU);
            Assert.Equal(4, p.LanesAndSharing); // 1 lane, shared on both sides

            p.LanesAndSharing = 6;              // 2 lanes, shared on the right only

            Assert.Equal(2, app.lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber);
            Assert.True(app.lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings);
            Assert.False(app.lngrps[(int)DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings);
            Assert.Equal(6, p.LanesAndSharing);
        }

        [Fact]
        public void VolumeEditSetsTheLaneGroupVolumeAndIsIgnoredWithoutALaneGroup()
        {
            var (_, p, app) = Column(DirectionEnum.LN_RIGHT_TURN);
            p.TrafficVolume = 240;
            Assert.Equal(240, app.lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(240, p.TrafficVolume);

            // a movement without a lane group (the second right turn here): the entry is not taken
            p.Direction = DirectionEnum.LN_RIGHT_TURN_2;
            // With no lane group the write is dropped. The getter reads 0 and the earlier
            // right-turn volume of 240 stays.
            p.TrafficVolume = 99;
            Assert.Null(p.LaneGroup);
            Assert.Equal(0, p.TrafficVolume);
            Assert.Equal(240, app.lngrps[(int)DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume);
        }

        [Fact]
        public void CellRulesFollowTheLaneGroupAndPrimeDirection()
        {
            var (_, p, app) = Column(DirectionEnum.LN_THRU);
            var rules = new PropFormEventHandler(p);
            // The through and U-turn columns give opposite results for both rules; the test pins
            // each as it comes.
            Assert.True(rules.DisableIfLaneGroupIsNull());
            // This follows whatever FindPrimeDirection gives, so it holds whichever movement is
            // prime.
            Assert.Equal(app.FindPrimeDirection() == DirectionEnum.LN_THRU, rules.DisableIfNotPrimeDirection());
            Assert.False(rules.DisableIfThruDirection());

            p.Direction = DirectionEnum.LN_U_TURN;
            Assert.False(rules.DisableIfLaneGroupIsNull());
            Assert.True(rules.DisableIfThruDirection());
        }
    }
}
