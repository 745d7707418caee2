using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The HCM 7th all-way-stop window: its node presenter reads the node through HCM7th_AWSCSupport, runs the
    // all-way-stop engine and shows the intersection results; the movement and lane presenters of its grid show the
    // approach and lane results of the same run.
    public class HCM7thAWSCPresenterTests
    {
        private const int EB = FourLegNode.EB, WB = FourLegNode.WB, NB = FourLegNode.NB, SB = FourLegNode.SB;

        // AllWayStopTests' node (EB 50/200/50, WB 50/150/50, NB and SB 25/100/25, all stop) on a project's network.
        private static SynNetwork AllWayStop(bool withLegs = true)
        {
            // The error log must be set, or the non-compliance message checked below has nowhere
            // to go.
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            session.ErrorLog = new AppValidationHandler("Synchro"); // as App.Start sets it
            var net = new SynNetwork(new CoreProject(session), false);
            net.networkScenario.mAnalysisPeriodMins = 15;
            // Node 1 without approaches or movements, used for the non-compliance case.
            if (!withLegs)
            {
                net.BuildNode(eObjType.OT_UNSIG, 1);
                return net;
            }
            CoreUnsig node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, EB, 50, 200, 50);
            FourLegNode.Volumes(node, WB, 50, 150, 50);
            FourLegNode.Volumes(node, NB, 25, 100, 25);
            FourLegNode.Volumes(node, SB, 25, 100, 25);
            foreach (int app in new[] { EB, WB, NB, SB })
            {
                node.GetApproach(app).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            }
            return net;
        }

        private static HCM7thAWSCNodePresenter NodePresenter(SynNetwork net)
        {
            // Network and NodeId must be set before UpdateHCMCalcs, which reads the node through
            // them.
            var p = new HCM7thAWSCNodePresenter(new Window()) { Network = net, NodeId = 1 };
            p.UpdateHCMCalcs();
            return p;
        }

        // The engine's intersection results (10.85 s, LOS B) in a 0.25 h analysis period.
        [Fact]
        public void NodePresenter_RunsTheAnalysisAndShowsTheIntersectionResults()
        {
            HCM7thAWSCNodePresenter p = NodePresenter(AllWayStop());

            Assert.Equal("AWSC", p.HCMNodeCtrlType);
            Assert.Equal(10.85, p.HCMNodeDelay, 2);
            Assert.Equal("B", p.HCMNodeLOS);
            // The period is given in hours: 15 min / 60 = 0.25.
            Assert.Equal(0.25, p.AnalysisPeriod, 6);
        }

        // The grid of the window on the node presenter's run: the EB approach (engine index 1) and its lane
        // (approach 10.10 s; lane x = 0.419, c = 715.6 veh/h, d = 11.61 s, LOS B).
        [Fact]
        public void MovementAndLanePresenters_ShowTheApproachAndLaneResults()
        {
            SynNetwork net = AllWayStop();
            HCM7thAWSCNodePresenter node = NodePresenter(net);
            var movement = new HCM7thAWSCMovementPresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = EB, Direction = DirectionEnum.LN_LEFT_TURN, HCMInPtrAWSC = node.HCMInPtrAWSC };
            var lane = new HCM7thAWSCLanePresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = 1, IntersectionLaneId = 0, HCMInPtrAWSC = node.HCMInPtrAWSC };

            Assert.Equal("EB", movement.HCMApprData);
            Assert.Equal("WB", movement.OppApproach);
            // Built with ToString so the decimal separator follows the current culture; 11.61 s
            // shows as "11.6".
            Assert.Equal(11.6.ToString(), movement.HCMApprControlDelay);
            Assert.Equal("B", movement.HCMApprLOS);
            // x = 300 / 715.6 ≈ 0.419.
            Assert.Equal(0.419.ToString(), lane.DegUtilizationX);
            // 715.6 veh/h is shown rounded to a whole number.
            Assert.Equal("716", lane.Capacity);
            Assert.Equal(11.6.ToString(), lane.HCMControlDelay);
            Assert.Equal("B", lane.HCMLaneLOS);
            // 50 + 200 + 50: all of EB's volume is on its one shared lane.
            Assert.Equal(300, lane.VolumeLane);
        }

        // A lane the engine could not compute (negative headway) shows "+" and no LOS; a node without movements
        // gets the window's own message in the error log and the engine's non-compliance code 4.
        [Fact]
        public void UncomputedLaneAndNodeWithoutMovements()
        {
            SynNetwork net = AllWayStop();
            HCM7thAWSCNodePresenter node = NodePresenter(net);
            // A negative headway marks the lane as not computed.
            node.HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[1].lanesAtIntersection[0].initialDepartureHeadway = -1;
            var lane = new HCM7thAWSCLanePresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = 1, IntersectionLaneId = 0, HCMInPtrAWSC = node.HCMInPtrAWSC };
            Assert.Equal(CommonConstants.SYMBOL_COMPUTATION_UNDEFINED, lane.HCMControlDelay);
            Assert.Equal(CommonConstants.SYMBOL_DASH, lane.HCMLaneLOS);
            Assert.Equal(CommonConstants.SYMBOL_DASH, lane.Convergance);

            SynNetwork empty = AllWayStop(withLegs: false);
            HCM7thAWSCNodePresenter lone = NodePresenter(empty);
            // 4 is the engine's non-compliance code for a node without movements.
            Assert.Equal(4, lone.HCMInPtrAWSC.Value.isIntersectionCompliant);
            Assert.Contains(CommonConstants.HCM7TH_AWSC_NO_MOVEMENT_INFO, empty.project.ProjectModel.ErrorLog.GetErrors(CommonConstants.HCM7TH_TYP));
            // No run is made, so the delay stays 0.
            Assert.Equal(0, lone.HCMNodeDelay);
        }

        private sealed class Window : IInvokeNotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string propertyName = "") =>
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
