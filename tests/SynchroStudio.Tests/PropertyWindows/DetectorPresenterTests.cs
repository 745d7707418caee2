using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The detector window's columns: DetectorPresenter (017) edits the detectors of one movement's lane group.
    public class DetectorPresenterTests
    {
        [Fact]
        public void DetectorEditsChangeTheLaneGroupDetectors()
        {
            var t = new TwoSignalsNetwork();
            CoreNode node = t.Net.NetNode(1);
            var p = new DetectorPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = node.FindApproachIdFromNode(3),
                Direction = DirectionEnum.LN_THRU
            };
            p.NumDects = 2;
            p.Leading = 50;
            p.FirstDetectorQueue = 3;
            p.UpdateCollections();
            p.DetectorPositions[1] = 120;
            p.DetectorSizes[1] = 6;

            CoreLaneGroup lg = p.LaneGroup;
            Assert.Equal(2, lg.mDetectsNumber);
            Assert.Equal(50, p.Leading);
            Assert.Equal(3, lg.mLaneGroupDetects[0].queue);
            Assert.Equal(120, lg.mLaneGroupDetects[1].mDetectorPosition);
            Assert.Equal(6, lg.mLaneGroupDetects[1].mDetectorSize);
        }
    }
}
