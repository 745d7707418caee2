/*
 * Each test builds a TwoSignalsNetwork and aims a DetectorPresenter at node 1's through lane
 * group, entered from node 3. It sets scalar properties, rebuilds the per-detector collections,
 * then writes their cells. Results are read back from the core lane group, not from the
 * presenter's cells.
 */
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The detector window's columns: DetectorPresenter (SynchroStudioPresentation) edits the detectors of one movement's lane group.
    public class DetectorPresenterTests
    {
        [Fact]
        public void DetectorEditsChangeTheLaneGroupDetectors()
        {
            var t = new TwoSignalsNetwork();
            CoreNode node = t.Net.NetNode(1);
            // The presenter finds its lane group from the network, node, approach and direction
            // set here.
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
            // The collections are rebuilt after the count changes and before any indexed cell is
            // written.
            p.UpdateCollections();
            p.DetectorPositions[1] = 120;
            p.DetectorSizes[1] = 6;

            // LaneGroup is the model object behind the presenter, so these assertions check the
            // model.
            CoreLaneGroup lg = p.LaneGroup;
            Assert.Equal(2, lg.mDetectsNumber);
            Assert.Equal(50, p.Leading);
            // FirstDetectorQueue ends up on the first detector's queue field.
            Assert.Equal(3, lg.mLaneGroupDetects[0].queue);
            Assert.Equal(120, lg.mLaneGroupDetects[1].mDetectorPosition);
            Assert.Equal(6, lg.mLaneGroupDetects[1].mDetectorSize);
        }

        // The detector type combo (DetectorTypeComboValues: 0 Extend, 1 Call, 2 Cl+Ex) writes the type it reads back.
        [Fact]
        public void DetectorTypeComboValuesRoundTrip()
        {
            var t = new TwoSignalsNetwork();
            var p = new DetectorPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = t.Net.NetNode(1).FindApproachIdFromNode(3),
                Direction = DirectionEnum.LN_THRU
            };
            // One detector for each combo value 0, 1 and 2.
            p.NumDects = 3;
            p.UpdateCollections();
            p.DetectorTypes[0] = 0;
            p.DetectorTypes[1] = 1;
            p.DetectorTypes[2] = 2;

            SetOf<sDetcTypeEnum> extend = p.LaneGroup.mLaneGroupDetects[0].mDetectorType;
            // Value 0 sets Extend and leaves Call unset.
            Assert.True(extend.Contains(sDetcTypeEnum.dtExtend) && !extend.Contains(sDetcTypeEnum.dtCall));
            // Rebuilding rereads the types from the model, which proves the round trip.
            p.UpdateCollections();
            Assert.Equal(new[] { 0, 1, 2 }, new[] { p.DetectorTypes[0], p.DetectorTypes[1], p.DetectorTypes[2] });
        }

        // A channel entry that is not a list of numbers is refused; the channels typed after it still reach the detectors.
        [Fact]
        public void ChannelsTypedAfterARefusedEntryAreKept()
        {
            // Unlike the other tests, the network here is backed by an initialized session that
            // carries an error log.
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            session.ErrorLog = new AppValidationHandler("Synchro");
            var t = new TwoSignalsNetwork(true, new SynNetwork(new CoreProject(session), false));
            var p = new DetectorPresenter(new PropFormViewModelBase())
            {
                Network = t.Net,
                NodeId = 1,
                ApproachId = t.Net.NetNode(1).FindApproachIdFromNode(3),
                Direction = DirectionEnum.LN_THRU
            };
            p.NumDects = 2;
            p.UpdateCollections();
            p.DetectorChannels[0] = "a";
            p.DetectorChannels[1] = "5";
            // Channel 5, typed after the refused "a", still lands as the second detector's first
            // channel.
            Assert.Equal(5, p.LaneGroup.mLaneGroupDetects[1].channels[0]);
        }
    }
}
