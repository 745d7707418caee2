using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using SynchroStudioPresentation.HCM.HCM6th;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The HCM 6th/2010 unsignalized windows: what the user types in a window's presenter reaches the analysis,
    // and the window shows the analysis' answer.
    public class HCMUnsignalizedWindowsTests
    {
        private const int EB = FourLegNode.EB, WB = FourLegNode.WB, NB = FourLegNode.NB, SB = FourLegNode.SB;

        // Four legs, EB/WB free, NB/SB stopped, one shared lane each.
        private static SynNetwork Node(out CoreUnsig node)
        {
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            var net = new SynNetwork(new CoreProject(session), false);
            // The delay formulas take the analysis period as T; 15 minutes makes T = 0.25 h.
            net.networkScenario.mAnalysisPeriodMins = 15;
            node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, EB, 50, 500, 100);
            FourLegNode.Volumes(node, WB, 40, 400, 60);
            FourLegNode.Volumes(node, NB, 30, 20, 100);
            FourLegNode.Volumes(node, SB, 25, 15, 50);
            // Only the EB/WB major street is made free; NB and SB are the approaches these tests
            // treat as stopped.
            node.GetApproach(EB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            node.GetApproach(WB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            return net;
        }

        /// <summary>
        /// Presenters raise their change notices through an IInvokeNotifyPropertyChanged; this one
        /// only forwards them, and nothing subscribes in these tests.
        /// </summary>
        private sealed class Window : IInvokeNotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string propertyName = "") =>
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        // The 2010 roundabout window's left-lane row on a node that is not a roundabout: no exit lanes to show.
        [Fact]
        public void Roundabout2010_NodeWithoutRoundaboutShowsNoExitLanes()
        {
            SynNetwork net = Node(out _);
            var p = new HCM2010RoundaboutPresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = NB, LaneType = HCM2010_RoundaboutLaneType.RB_LEFT_LANE };

            Assert.Equal(0, p.ExitLanes);
        }

        // The 2010 roundabout window: the entry lane's critical headway shows the default of the 2010 capacity model;
        // a headway the user types is kept as ms over that default and the analysis runs with it (shown as the
        // user's); the window's default clears it.
        [Fact]
        public void Roundabout2010_TypedCriticalHeadwayIsTheAnalysisHeadway()
        {
            SynNetwork net = Node(out CoreUnsig node);
            // The node has to be a roundabout before the struct is set up, since SetRoundaboutNode
            // refuses any other node type.
            node.UNS_IntType = eUnsigType.uCircle;
            node.mCircleLanesNumber = 1;
            var p = new HCM2010RoundaboutPresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = NB, LaneType = HCM2010_RoundaboutLaneType.RB_LEFT_LANE };
            p.CreateHCM2010RoundaboutStruct(net);
            Assert.True(p.HCM2010Roundabout.SetRoundaboutNode(net, 1));
            // The legs must be calculated before the default headway or the approach delay can be
            // read.
            p.HCM2010Roundabout.CalculateLegs();

            // Headways are whole milliseconds, so 5193 stands for 5.193 s.
            int defaultTc = p.HCM2010Roundabout.DefaultCriticalHeadway(NB, HCM2010_RoundaboutLaneType.RB_LEFT_LANE);
            Assert.Equal(5193, defaultTc); // one lane facing one: 3600 * 1.0e-3 + (3600 / 1130) / 2 s
            Assert.Equal(defaultTc, p.RoundaboutCriticalHeadway.OverridableToInt());
            Assert.False(p.RoundaboutCriticalHeadway.DataIsOverridden());
            // Kept so the next run can be shown to use the typed headway rather than the default.
            double delay = p.HCM2010Roundabout.mRoundaboutLegs[NB].mApproachDelay;

            p.RoundaboutCriticalHeadway = GrapHelpUnitUnit.OverrideData(6000);
            // The approach keeps only the offset from the default: 6000 - 5193 = 807 ms.
            Assert.Equal(6000 - defaultTc, node.GetApproach(NB).approachScenario.mHCM2010RoundaboutCriticalHeadwayLeft);
            // Without a new run, the presenter and the leg still hold the default's results.
            p.HCM2010Roundabout.CalculateLegs();
            Assert.Equal(6000, p.RoundaboutCriticalHeadway.OverridableToInt());
            Assert.True(p.RoundaboutCriticalHeadway.DataIsOverridden());
            // A longer critical headway lowers the entry capacity, so the delay rises.
            Assert.True(p.HCM2010Roundabout.mRoundaboutLegs[NB].mApproachDelay > delay);

            // A value marked SET_VALUE_TO_DEFAULT drops the stored offset and falls back to the
            // model default.
            p.RoundaboutCriticalHeadway = new Overridable { mDataAndFlag = SynConstants.SET_VALUE_TO_DEFAULT };
            p.HCM2010Roundabout.CalculateLegs();
            Assert.Equal(defaultTc, p.RoundaboutCriticalHeadway.OverridableToInt());
            Assert.False(p.RoundaboutCriticalHeadway.DataIsOverridden());
        }

        // The 6th two-way stop window: the median storage typed on the stopped approach goes to the engine as the
        // user's, and the window shows the value the analysis ran with.
        [Fact]
        public void TwoWayStop6th_TypedMedianStorageReachesTheEngine()
        {
            SynNetwork net = Node(out CoreUnsig node);
            var p = new HCM6thTWSCMovementPresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = NB, Direction = node.GetApproach(NB).FindPrimeDirection() };
            // Typing into the presenter writes straight to the approach and marks the value as the
            // user's.
            p.MedianStorageNumber = 2;
            Assert.True(node.GetApproach(NB).approachScenario.mHCM6thNumberOfVehiclesInMedianStorage.DataIsOverridden());

            var ptr = new SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers.HCM6th_InStructPtrTWSC();
            // The engine call needs the lane count returned here, so both work on the same ptr.
            int lanes = HCM6th_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            Assert.Contains(ptr.Value.IntersectionInformation.approachesAtIntersection,
                a => a.flagDidUserOverrideNumberOfVehiclesInMedianStorage && a.numberOfVehiclesInMedianStorage == 2);
            // The engine returns 0 when it ran; ptr's results are read only after that.
            Assert.Equal(0, HCM6th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes));
            // The presenter reads what it shows from ptr, so it gets ptr only after the engine has
            // filled it.
            p.HCMInPtrTWSC = ptr;
            Assert.Equal(2, p.MedianStorageNumber);
        }

        // The 2010 two-way stop window: the stopped NB approach's row shows the delay and LOS that the 2010 analysis
        // gives that approach; a free approach's row shows none.
        [Fact]
        public void TwoWayStop2010_MovementPresenterShowsTheApproachResults()
        {
            SynNetwork net = Node(out CoreUnsig node);
            var ptr = new SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers.HCM2010_InStructPtrTWSC();
            int lanes = HCM2010_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            Assert.Equal(0, HCM2010_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes));
            var info = ptr.Value.IntersectionInformation;
            // NB is one of the engine's two minor approaches, found by its record name; the label
            // array is zero-based, hence NB - 1.
            var nb = new[] { info.minorApproach1, info.minorApproach2 }
                .Single(a => DelphiFunctions.SbyteArrayToString(a.recordName) == GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[NB - 1]);
            Assert.True(nb.controlDelay_approach > 0);

            var p = new HCM2010TWSCMovementPresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = NB, Direction = node.GetApproach(NB).FindPrimeDirection(), HCMInPtrTWSC = ptr };
            // The presenter shows the delay to one decimal, rounding halves away from zero.
            Assert.Equal(System.Math.Round(nb.controlDelay_approach, 1, System.MidpointRounding.AwayFromZero).ToString(), p.HCMApprControlDelay);
            Assert.Equal(nb.levelOfService_approach.ToString(), p.HCMApprLOS);

            p.ApproachId = EB;
            p.Direction = node.GetApproach(EB).FindPrimeDirection();
            Assert.Equal(string.Empty, p.HCMApprLOS);
        }
    }
}
