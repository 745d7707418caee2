using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioPresentation;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The node presenter of every HCM node window: its UpdateDelays runs the node's ICU and, on an
    // unsignalized node, SynUnsignalCalcHelper.PerformHCMCalc (the 7th edition's AWSC/TWSC supports and
    // engines); its boxes show the node's delay, LOS, v/c and ICU.
    public class NodePresenterTests
    {
        private const int EB = FourLegNode.EB, WB = FourLegNode.WB, NB = FourLegNode.NB, SB = FourLegNode.SB;

        /// <summary>
        /// ewSign goes to EB and WB only; NB and SB always stop, so UNSIGNAL_STOP gives an all-way
        /// stop and UNSIGNAL_FREE a two-way stop.
        /// </summary>
        private static SynNetwork Network(SIM_UnsigAproachType ewSign)
        {
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            var net = new SynNetwork(new CoreProject(session), false);
            net.networkScenario.mAnalysisPeriodMins = 15;
            CoreUnsig node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, EB, 50, 200, 50);
            FourLegNode.Volumes(node, WB, 50, 150, 50);
            FourLegNode.Volumes(node, NB, 25, 100, 25);
            FourLegNode.Volumes(node, SB, 25, 100, 25);
            foreach (int app in new[] { EB, WB })
            {
                node.GetApproach(app).approachScenario.mApproachUnsigType = ewSign;
            }
            foreach (int app in new[] { NB, SB })
            {
                node.GetApproach(app).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            }
            return net;
        }

        private static NodePresenter Presenter(SynNetwork net)
        {
            var p = new NodePresenter(new Window()) { Network = net, NodeId = 1 };
            // The boxes show what UpdateDelays stored, so it has to run before any of them is
            // read.
            p.UpdateDelays();
            return p;
        }

        // An all-way stop: the intersection delay and LOS of the all-way-stop engine (10.85 s,
        // LOS B) and the largest degree of utilization as the node's v/c.
        [Fact]
        public void AllWayStop_PresenterShowsTheEngineDelayLosAndVC()
        {
            SynNetwork net = Network(SIM_UnsigAproachType.UNSIGNAL_STOP);
            NodePresenter p = Presenter(net);

            Assert.Equal(10.85, ((CoreUnsig)net.NetNode(1)).mNodeDelay, 2);
            // The node keeps the full delay; the box shows it to one decimal.
            Assert.Equal("10.9", p.IntDelay);
            Assert.Equal("B", p.IntLOS);
            // The v/c box shows two decimals.
            Assert.Equal("0.42", p.MaxVC);
        }

        // A two-way stop: the node's delay is the two-way-stop engine's intersection delay for the same node, each
        // approach gets the engine's approach delay; the free approaches' LOS letters come from the node delay.
        [Fact]
        public void TwoWayStop_PresenterShowsTheEngineDelay()
        {
            SynNetwork net = Network(SIM_UnsigAproachType.UNSIGNAL_FREE);
            NodePresenter p = Presenter(net);
            var node = (CoreUnsig)net.NetNode(1);

            // The engine is run again on the same node, apart from the presenter, so that its
            // answer can be compared.
            var ptr = new HCM7th_InStructPtrTWSC();
            int lanes = HCM7th_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            Assert.Equal(0, HCM7th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes));
            var info = ptr.Value.IntersectionInformation;
            Assert.True(info.controlDelay_intersection > 0);
            // The stored node delay must match the engine's to six decimals.
            Assert.Equal(info.controlDelay_intersection, node.mNodeDelay, 6);
            Assert.Equal(GrapHelpUnitUnit.FormatFloatE(info.controlDelay_intersection, 1), p.IntDelay);
            // The node's LOS letter comes from the unsignalized thresholds applied to the engine's
            // delay.
            Assert.Equal(SynReportUnit.SynReportUnitUnit.DoHCMUnsLos(info.controlDelay_intersection), p.IntLOS);
            Assert.True(((SynApproach)node.GetApproach(NB)).mUnsigApproachDelay > 0);
        }

        // A node that no HCM unsignalized analysis takes (a roundabout): no delay, no LOS.
        [Fact]
        public void RoundaboutNode_ShowsNoUnsignalizedDelay()
        {
            SynNetwork net = Network(SIM_UnsigAproachType.UNSIGNAL_STOP);
            var node = (CoreUnsig)net.NetNode(1);
            // The type changes before Presenter is built, because its UpdateDelays has to see a
            // roundabout.
            node.UNS_IntType = eUnsigType.uCircle;
            NodePresenter p = Presenter(net);

            // No unsignalized analysis ran, so the stored delays stay at zero.
            Assert.Equal(0, node.mNodeDelay);
            Assert.Equal(string.Empty, p.IntDelay);
            Assert.Equal(string.Empty, p.IntLOS);
            Assert.Equal(0, ((SynApproach)node.GetApproach(NB)).mUnsigApproachDelay);
        }

        // The HCM 7th-edition signalized node window on an all-way stop: no signalized delay or LOS to show.
        [Fact]
        public void HCM7thVehicleNodePresenter_OnUnsignalizedNode_ShowsNoDelay()
        {
            SynNetwork net = Network(SIM_UnsigAproachType.UNSIGNAL_STOP);
            var p = new SynchroStudioPresentation.HCM.HCM7th.HCM7thVehicleNodePresenter(new Window()) { Network = net, NodeId = 1 };

            Assert.Equal(0, p.HCMNodeDelay);
            Assert.Equal(string.Empty, p.HCMNodeLOS);
        }

        // The node window on a plain (bend) node: it has no time plan and no stop control, so no delay and LOS.
        [Fact]
        public void PlainNode_HasNoDelayAndLos()
        {
            SynNetwork net = Network(SIM_UnsigAproachType.UNSIGNAL_STOP);
            // Node 2 is the far end of the EB leg, not node 1.
            var p = new NodePresenter(new Window()) { Network = net, NodeId = 2 };
            Assert.False(new NodeEventHandler(p).DisableDelayAndLos());
        }

        // The 2010 pedestrian node window with two signals selected: the elderly share typed goes to both signals,
        // and each keeps its own upgrade slope.
        [Fact]
        public void HCM2010PedNode_EachSelectedSignalGetsTheTypedValue()
        {
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            var net = new SynNetwork(new CoreProject(session), false);
            CoreNode a = net.BuildNode(eObjType.OT_SIGNAL, 1);
            CoreNode b = net.BuildNode(eObjType.OT_SIGNAL, 2);
            // The two slopes differ, so a value copied from one signal to the other would show.
            a.nodeScenario.mCrosswalkUpgradeSlopePercent = 5;
            b.nodeScenario.mCrosswalkUpgradeSlopePercent = 12;
            var p = new SynchroStudioPresentation.HCM.HCM2010.HCM2010PedNodePresenter(new Window())
                { Network = net, HCM2010Ped = new SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_SignalPed() };
            // The typed value goes to every node id in this list.
            p.MultipleNodes.AddIntegerValueToList(1);
            p.MultipleNodes.AddIntegerValueToList(2);

            p.ElderlyPeds = 25;

            Assert.Equal(25, a.nodeScenario.mCrosswalkElderlyPedPercent);
            Assert.Equal(25, b.nodeScenario.mCrosswalkElderlyPedPercent);
            Assert.Equal(5, a.nodeScenario.mCrosswalkUpgradeSlopePercent);
            Assert.Equal(12, b.nodeScenario.mCrosswalkUpgradeSlopePercent);
        }

        // The HCM 7th-edition signalized node window: a change of "use base saturation flow rate" is one undo step.
        [Fact]
        public void HCM7thVehicleNodePresenter_UseBaseSatFlowRateChangeIsUndone()
        {
            // The project is made with undo on, so the change is recorded as a step.
            SynProject project = SynchroStudioTests.Tools.ScenarioManagerTests.NewProject(undo: true);
            var net = new SynchroStudioTests.Utdf.TwoSignalsNetwork(net: project.ActiveNetwork).Net;
            bool before = net.networkScenario.mUseBaseSatFlowRate;
            var p = new SynchroStudioPresentation.HCM.HCM7th.HCM7thVehicleNodePresenter(new Window()) { Network = net, NodeId = 1 };
            p.UseBaseSatFlowRate = !before;
            Assert.Equal(!before, p.UseBaseSatFlowRate);

            project.UndoManager.PerformUndo();
            // Read through the project's active network, the one the undo step acts on.
            Assert.Equal(before, project.ActiveNetwork.networkScenario.mUseBaseSatFlowRate);
        }

        private sealed class Window : IInvokeNotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string propertyName = "") =>
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
