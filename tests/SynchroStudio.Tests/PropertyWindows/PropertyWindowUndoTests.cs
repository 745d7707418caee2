using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioTests.Tools;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // Edits in the lane and phasing windows are undone as Edit > Undo does it (the main window's
    // Undo1Click: the project's UndoManager.PerformUndo): the grid writes each cell through the column's
    // PropFormPresenterBase.EditCell, one undo step per cell. Two-signal network in a project that keeps undo;
    // columns of signal 1's eastbound approach (times in tenths of a second).
    public class PropertyWindowUndoTests
    {
        /// <summary>
        /// Field initializers run before the constructor, so the project with undo exists when FNet
        /// is built on its active network.
        /// </summary>
        private readonly SynProject FProject = ScenarioManagerTests.NewProject(undo: true);
        private readonly TwoSignalsNetwork FNet;

        public PropertyWindowUndoTests()
        {
            // Building on the project's own network puts the edits where its UndoManager records
            // them.
            FNet = new TwoSignalsNetwork(net: FProject.ActiveNetwork);
        }

        private T Column<T>(T p, DirectionEnum direction) where T : PropFormPresenter
        {
            p.Network = FNet.Net;
            p.NodeId = 1;
            p.ApproachId = FNet.Net.NetNode(1).FindApproachIdFromNode(3);
            p.Direction = direction;
            return p;
        }

        // The lane window: lanes and speed edited, the last edit undone alone, then the first.
        [Fact]
        public void LaneEditsAreUndoneOneCellAtATime()
        {
            var p = Column(new LanePresenter(new PropFormViewModelBase()), DirectionEnum.LN_THRU);
            int speed = p.ApproachSpeed;
            // Each EditCell is its own undo step, so the first PerformUndo restores only the speed
            // and the second restores the lanes.
            p.EditCell(() => p.LanesAndSharing = 12);
            p.EditCell(() => p.ApproachSpeed = speed + 10);
            Assert.Equal(3, FNet.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupLanesNumber);

            FProject.UndoManager.PerformUndo();
            Assert.Equal(speed, p.ApproachSpeed);
            Assert.Equal(3, FNet.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupLanesNumber);
            FProject.UndoManager.PerformUndo();
            // Back to the network's original single through lane.
            Assert.Equal(1, FNet.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupLanesNumber);

        }

        // The phasing window's maximum split below the minimum is raised to it; the corrected entry is undone.
        [Fact]
        public void CorrectedPhasingEditIsUndone()
        {
            var p = new PhasingPresenter(new PropFormViewModelBase()) { Network = FNet.Net, NodeId = 1, ApproachId = 4, Direction = DirectionEnum.LN_NONE };
            p.EditCell(() => p.MinSplit = 220);
            // Max split 100 is below the min of 220, so 220 is stored.
            p.EditCell(() => p.MaxSplit = 100);
            Assert.Equal(220, ((SynPhase)FNet.Phase(1, 4)).fmaxSplit);

            FProject.UndoManager.PerformUndo();
            // One undo reverts the corrected entry to 300, the value before the edit.
            Assert.Equal(300, ((SynPhase)FNet.Phase(1, 4)).fmaxSplit);
        }
    }
}
