/*
 * Column builds a TwoSignalsNetwork and a LanePresenter on node 1's approach from node 3 for one
 * direction. It also returns that approach, so each test can compare presenter edits with the
 * model.
 */
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The lane window's columns: LanePresenter (SynchroStudioPresentation) edits the approach and lane group of one movement.
    public class LanePresenterTests
    {
        private static (LanePresenter p, CoreApproach app) Column(DirectionEnum direction)
        {
            var t = new TwoSignalsNetwork();
            CoreNode node = t.Net.NetNode(1);
            int approachId = node.FindApproachIdFromNode(3);
            var p = new LanePresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = approachId,
                Direction = direction
            };
            // This is the same approach object the presenter edits.
            return (p, node.mApproachs[approachId]);
        }

        [Fact]
        public void SpeedAndGradeEditsChangeTheApproach()
        {
            var (p, app) = Column(DirectionEnum.LN_THRU);
            p.ApproachSpeed = 45;
            p.Grade = -2;
            Assert.Equal(45, app.approachScenario.mApproachSpeed);
            // Speed is stored on the approach scenario, but grade on the approach itself.
            Assert.Equal(-2, app.mGrade);
            Assert.Equal(45, p.ApproachSpeed);
        }

        [Fact]
        public void StorageLengthGoesToTheLeftOrRightBayAndEnablesItsCells()
        {
            var (p, app) = Column(DirectionEnum.LN_LEFT_TURN);
            var rules = new LaneEventHandler(p);
            // Before any storage length is set, the rule returns false.
            Assert.False(rules.DisableIfZeroStorageLength());

            p.StorageLength = 150;
            p.Direction = DirectionEnum.LN_RIGHT_TURN;
            // The same StorageLength property now writes the right bay, because the direction
            // changed.
            p.StorageLength = 80;

            // Index 0 holds the left bay and index 1 the right bay.
            Assert.Equal(150, app.mStorageLength[0]);
            Assert.Equal(80, app.mStorageLength[1]);
            p.Direction = DirectionEnum.LN_LEFT_TURN;
            Assert.Equal(150, p.StorageLength);
            // After the left bay gets 150, the rule returns true.
            Assert.True(rules.DisableIfZeroStorageLength());

            // the through movement has no bay: its storage cell shows 0 and stays disabled
            p.Direction = DirectionEnum.LN_THRU;
            Assert.Equal(0, p.StorageLength);
            Assert.False(rules.DisableIfZeroStorageLength());
        }
    }
}
