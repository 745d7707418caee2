using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // HCM analyses run from the network: the TWSC support reads an unsignalized node into the engine's input,
    // runs the engine and the results come back for the windows to show.
    public class HCMNetworkAnalysesTests
    {
        private const int EB = FourLegNode.EB, WB = FourLegNode.WB, NB = FourLegNode.NB, SB = FourLegNode.SB;

        // The node of TwoWayStopEngineTests on the network: EB/WB free, NB/SB stopped (a new leg's default), one shared lane per leg.
        private static SynNetwork TwoWayStop()
        {
            var session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            var net = new SynNetwork(new CoreProject(session), false);
            // 15 min is the T = 0.25 h of the hand calculations.
            net.networkScenario.mAnalysisPeriodMins = 15;
            CoreUnsig node = FourLegNode.Build(net);
            FourLegNode.Volumes(node, EB, 50, 500, 100);
            FourLegNode.Volumes(node, WB, 40, 400, 60);
            FourLegNode.Volumes(node, NB, 30, 20, 100);
            FourLegNode.Volumes(node, SB, 25, 15, 50);
            // NB and SB keep the stop control of a new leg, so only EB and WB need setting to make
            // a two-way stop.
            node.GetApproach(EB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            node.GetApproach(WB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            return net;
        }

        // The two-way-stop window: the node's input read by the support and run (as the node presenter's
        // UpdateHCMCalcs does), shown by the movement presenter of the NB row against the engine run on the same
        // node filled by hand (TwoWayStopEngineTests' input).
        [Fact]
        public void TwoWayStop_MovementPresenterShowsTheEngineResults()
        {
            SynNetwork net = TwoWayStop();
            var node = (CoreUnsig)net.NetNode(1);
            // An empty message means the support accepts the node as a two-way stop; any text is
            // its reason for refusing.
            Assert.Equal(string.Empty, HCM7th_TWSCSupport.IsCurrentIntersectionTwoWayStop(node));
            var ptr = new HCM7th_InStructPtrTWSC();
            // The return value is the lane count: one shared lane on each of the four legs.
            int lanes = HCM7th_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            Assert.Equal(4, lanes);
            // 0 is the engine's success code; the results are written into ptr.
            Assert.Equal(0, HCM7th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes));

            // The presenter reads the run's results from ptr, so ptr is handed over after the run.
            var p = new HCM7thTWSCMovementPresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = NB, Direction = DirectionEnum.LN_THRU, HCMInPtrTWSC = ptr };

            HCM7th_TWSC_IN hand = TwoWayStopEngineTests.Input<HCM7th_TWSC_IN>();
            // The engine is run directly on TwoWayStopEngineTests' hand-filled input; this is the
            // reference the network run must match.
            Assert.Equal(0, HCM7thTWSCSupportUnit.HCM_TwoWayStopControl(ref hand));
            var want = hand.IntersectionInformation.minorApproach1;
            // The window shows the delay rounded to one decimal, with halves rounded away from
            // zero.
            Assert.Equal(System.Math.Round(want.controlDelay_approach, 1, System.MidpointRounding.AwayFromZero).ToString(), p.HCMApprControlDelay);
            Assert.Equal(want.levelOfService_approach.ToString(), p.HCMApprLOS);
            // Equal capacities show the support read the node into the same input as the
            // hand-filled one.
            Assert.Equal(want.actualCapacity_Lane[0], ptr.Value.IntersectionInformation.minorApproach1.actualCapacity_Lane[0], 3);
        }

        // The TWSC window's critical headway typed by the user (tenths of a second) is the engine's for that movement
        // on the next run; the default (0) gives the engine's own back.
        [Fact]
        public void TwoWayStop_UserCriticalHeadwayReachesTheEngine()
        {
            SynNetwork net = TwoWayStop();
            var node = (CoreUnsig)net.NetNode(1);
            var ptr = new HCM7th_InStructPtrTWSC();
            int lanes = HCM7th_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            Assert.Equal(0, HCM7th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes));
            var p = new HCM7thTWSCMovementPresenter(new Window())
                { Network = net, NodeId = 1, ApproachId = NB, Direction = DirectionEnum.LN_THRU, HCMInPtrTWSC = ptr };
            // This is the engine's own critical headway in tenths of a second; adding 10 below is
            // 1.0 s more.
            int engineDefault = p.CriticalHeadway.mDataAndFlag;
            double delay = ptr.Value.IntersectionInformation.minorApproach1.controlDelay_approach;

            p.CriticalHeadway = GrapHelpUnitUnit.OverrideData(engineDefault + 10);
            // Setting the override alone changes nothing in ptr. The input has to be read again
            // and the engine run again.
            lanes = HCM7th_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            Assert.Equal(0, HCM7th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes));
            // The presenter is handed the new results.
            p.HCMInPtrTWSC = ptr;

            Assert.Equal(engineDefault + 10, GrapHelpUnitUnit.OverridableToInt(p.CriticalHeadway));
            Assert.True(GrapHelpUnitUnit.DataIsOverridden(p.CriticalHeadway));
            // A longer critical headway lowers capacity, so the delay must rise.
            Assert.True(ptr.Value.IntersectionInformation.minorApproach1.controlDelay_approach > delay);
        }

        // A node with stop signs on every leg is no two-way stop: the support's own message, and no results.
        [Fact]
        public void TwoWayStop_AllWayStopNodeGetsTheComplianceMessage()
        {
            SynNetwork net = TwoWayStop();
            var node = (CoreUnsig)net.NetNode(1);
            // With EB and WB stopped as well, all four legs stop.
            node.GetApproach(EB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            node.GetApproach(WB).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;

            Assert.Equal("HCM 7th research does not support the number of Free / Stop approaches.",
                HCM7th_TWSCSupport.IsCurrentIntersectionTwoWayStop(node));
        }

        // How the TWSC windows and reports mark the engine's special results (HCM2010_TWSCSupport on the values
        // CommonConstants gives them): -2 volume exceeds capacity, -1 not applicable, below 0 not computed, over 300 s.
        [Fact]
        public void TwoWayStop_ResultSymbols()
        {
            bool notes = false;
            // -2 reads as "~" and sets the footnote flag.
            Assert.Equal("~", SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_TWSCSupport.PrefixSymbols_Delay(ref notes, -2));
            Assert.True(notes);
            notes = false;
            // notes was cleared just before, so this shows -1 leaves the flag unset.
            Assert.Equal("-", SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_TWSCSupport.PrefixSymbols_Delay(ref notes, -1));
            Assert.False(notes);
            // Any other negative value reads as "+"; notes is not checked here.
            Assert.Equal("+", SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_TWSCSupport.PrefixSymbols_Delay(ref notes, -5));
            // A delay over 300 s gets "$" and one decimal, so 312.46 reads as 312.5.
            Assert.Equal("$ 312.5", SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_TWSCSupport.PrefixSymbols_Delay(ref notes, 312.46));
            // The 150 is shown with "~" because 200 exceeds it.
            Assert.Equal("~ 150", SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_TWSCSupport.PrefixSymbols_Capacity(ref notes, 150, 200));
        }

        // The window's parent: the presenters tell it a value changed.
        private sealed class Window : IInvokeNotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string propertyName = "") =>
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        // The roundabout window: the node's HCM7th_Roundabout (run as the node presenter's UpdateHCMCalcs runs it)
        // handed to the lane presenter of each approach row, which shows its delay (tenths) and LOS.
        [Fact]
        public void Roundabout_LanePresenterShowsTheEngineResults()
        {
            SynNetwork net = TwoWayStop();
            var node = (CoreUnsig)net.NetNode(1);
            // The node is turned into a roundabout with one circulating lane; the legs, volumes
            // and controls of TwoWayStop stay.
            node.UNS_IntType = eUnsigType.uCircle;
            node.mCircleLanesNumber = 1;

            var p = new HCM7thRoundaboutPresenter(new Window()) { Network = net, NodeId = 1, ApproachId = NB };
            p.LaneType = HCM7th_RoundaboutLaneType.RB_LEFT_LANE;
            // The presenter's own HCM7th_Roundabout is built, the node set and the legs computed
            // before the presenter shows anything.
            p.CreateHCM7thRoundaboutStruct(net);
            Assert.True(p.HCM7thRoundabout.SetRoundaboutNode(net, 1));
            p.HCM7thRoundabout.CalculateLegs();

            // A second, independent run on the same node gives the expected values.
            var engine = new HCM7th_Roundabout(net);
            engine.SetRoundaboutNode(net, 1);
            engine.CalculateLegs();
            // Lane 0 of the NB leg is the left lane that this presenter row shows.
            HCM7th_RoundaboutLane lane = engine.mRoundaboutLegs[NB].mRoundaboutLanes[0];
            // Delay is in tenths of a second, with halves rounded away from zero.
            Assert.Equal((int)System.Math.Round(lane.mControlDelay * 10.0, System.MidpointRounding.AwayFromZero), p.ControlDelay);
            Assert.Equal(lane.mLegLaneLOS, p.LOS);
            Assert.Equal(engine.mRoundaboutLegs[NB].mApproachLOS, p.ApproachLOS);
            Assert.Equal("Left", p.LaneName);
            // the bypass row of a leg without a bypass lane shows nothing
            p.LaneType = HCM7th_RoundaboutLaneType.RB_BYPASS_LANE;
            Assert.Equal(string.Empty, p.LaneName);
            Assert.Equal(0, p.ControlDelay);
        }

        // The roundabout window's critical headway typed by the user (ms) is the analysis' headway for that entry lane;
        // the default (0) gives the capacity model's back.
        [Fact]
        public void Roundabout_TypedCriticalHeadwayIsTheAnalysisHeadway()
        {
            SynNetwork net = TwoWayStop();
            var node = (CoreUnsig)net.NetNode(1);
            node.UNS_IntType = eUnsigType.uCircle;
            node.mCircleLanesNumber = 1;
            var p = new HCM7thRoundaboutPresenter(new Window()) { Network = net, NodeId = 1, ApproachId = NB };
            p.LaneType = HCM7th_RoundaboutLaneType.RB_LEFT_LANE;
            p.CreateHCM7thRoundaboutStruct(net);
            Assert.True(p.HCM7thRoundabout.SetRoundaboutNode(net, 1));
            p.HCM7thRoundabout.CalculateLegs();
            // This is the model's critical headway in ms; adding 1000 below is 1 s more.
            int modelTc = p.RoundaboutCriticalHeadway.mDataAndFlag;
            int delay = p.ControlDelay;

            p.RoundaboutCriticalHeadway = GrapHelpUnitUnit.OverrideData(modelTc + 1000);
            // The legs are computed again so the override is used.
            p.HCM7thRoundabout.CalculateLegs();
            Assert.Equal(modelTc + 1000, GrapHelpUnitUnit.OverridableToInt(p.RoundaboutCriticalHeadway));
            Assert.True(GrapHelpUnitUnit.DataIsOverridden(p.RoundaboutCriticalHeadway));
            Assert.True(p.ControlDelay > delay);

            // A default Overridable (0) drops the override.
            p.RoundaboutCriticalHeadway = new Overridable();
            p.HCM7thRoundabout.CalculateLegs();
            // After recomputation the model's own headway is back.
            Assert.Equal(modelTc, p.RoundaboutCriticalHeadway.mDataAndFlag);
        }

        // Signal 1 of the optimization tests' arterial in a project's network: pretimed, phases 2/6 50 s and 4/8 40 s,
        // 3.5 s yellow + 0.5 s all red (max greens 46/36 s, cycle 90 s); EB left (permitted in phase 2), through and
        // right 50/600/80 veh/h, one lane each, base saturation flow 1900 veh/h.
        private static SynSignal ArterialSignal(out SynchroProjectModel session, out int eb)
        {
            session = new SynchroProjectModel(System.Guid.NewGuid());
            session.InitSession();
            var net = new SynNetwork(new CoreProject(session), false);
            net.networkScenario.mAnalysisPeriodMins = 15;
            // 1900 veh/h is the s that EbThrough takes.
            net.networkScenario.mBaseSaturationFlowRate = 1900;
            // Splits of 500 and 400 are the 50 s and 40 s phases, in tenths of a second.
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 }, 500, 400, net);
            SynSignal sig = a.Sig(1);
            // EB is the approach from node 11.
            eb = sig.FindApproachIdFromNode(11);
            // There is no protected phase; the left is permitted in phase 2, the EB through's
            // phase.
            sig.GetLG(eb, DirectionEnum.LN_LEFT_TURN).SetPhases(new int[0], new[] { 2 });
            sig.GetLG(eb, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mLaneGroupVolume = 50;
            a.Thru(1, 11).laneGroupScenario.mLaneGroupVolume = 600;
            sig.GetLG(eb, DirectionEnum.LN_RIGHT_TURN).laneGroupScenario.mLaneGroupVolume = 80;
            return sig;
        }

        // The EB through lane group by hand: one 1900 veh/h lane, g = 46 - l1 + e = 46 s, C = 90 s, v = 600 veh/h, T = 0.25 h
        // (c = 971 veh/h, d1 = 15.7 s, d2 = 2.9 s, LOS B).
        private static readonly (double d1, double d2, double c) EbThrough = HCM7thSignalizedTests.HandDelay(600, 1, 1900, 46, 90, 0.25);

        // The HCM 7th signalized analysis (as HCMSignalizedComputation.PerformHCM7thComputation runs it) on a pretimed
        // signal: the engine's cycle is the plan's and the EB through delay is the HCM one by hand.
        [Fact]
        public void Signalized7th_PretimedSignalRunsAtThePlanCycle()
        {
            SynSignal sig = ArterialSignal(out SynchroProjectModel session, out int eb);
            // Identification runs before the computation, as in PerformHCM7thComputation; empty
            // text is success.
            Assert.Equal(string.Empty, HCM7th_SignalSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(session.HCM7thSignalNodeData, sig));
            Assert.Equal(string.Empty, new SignalHCM7thSupport(session).PerformComputation(ref sig));

            // The signal is pretimed, so the engine runs at the plan's cycle of 50 + 40 = 90 s.
            Assert.Equal(90f, sig.mHCM7th.CycleLength[1], 2);
            Assert.Equal(EbThrough.c, sig.mHCM7th.TimerGroupCapacity[1, 2, 2], 0);
            Assert.Equal(EbThrough.d1, sig.mHCM7th.TimerGroupUniformDelay[1, 2, 2], 1);
            // Control delay is d1 + d2 alone, as there is no initial queue and arrivals are
            // random: 15.7 + 2.9 = 18.6 s.
            Assert.Equal(EbThrough.d1 + EbThrough.d2, sig.mHCM7th.MovementControlDelay(eb, DirectionEnum.LN_THRU), 1);
        }

        // The HCM 6th signalized analysis (PerformHCM6thComputation: identification, then the support) on the same signal.
        [Fact]
        public void Signalized6th_PretimedSignalRunsAtThePlanCycle()
        {
            SynSignal sig = ArterialSignal(out SynchroProjectModel session, out _);
            Assert.Equal(string.Empty, SignalHCM6thSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(session.HCM6thSignalNodeData, sig));
            Assert.Equal(string.Empty, new SignalHCM6thSupport(session).PerformComputation(ref sig));

            Assert.Equal(90f, sig.mHCM6th.CycleLength[1], 2);
            // The 6th-edition engine must give the same hand delay to one decimal.
            Assert.Equal(EbThrough.d1 + EbThrough.d2, sig.mHCM6th.GetControlDelay(2), 1);
        }

        // The HCM 2010 signalized analysis (PerformHCM2010Computation) through SIGNAL_HCM2010 on the same signal.
        [Fact]
        public void Signalized2010_PretimedSignalIsComputed()
        {
            SynSignal sig = ArterialSignal(out SynchroProjectModel session, out _);
            Assert.Equal(string.Empty, HCM2010_SignalSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(session.HCM2010SignalNodeData, sig));
            // The 2010 support takes the node data as an argument, not from the session.
            Assert.Equal(string.Empty, new SignalHCM2010Support().PerformComputation(session.HCM2010SignalNodeData, ref sig));

            Assert.Equal(90f, sig.mHCM2010.CycleLength[1], 2);
            // The 2010 results are checked term by term, d1 and d2 separately.
            Assert.Equal(EbThrough.d1, sig.mHCM2010.TimerGroupUniformDelay[1, 2, 2], 1);
            Assert.Equal(EbThrough.d2, sig.mHCM2010.TimerGroupIncDelay[1, 2, 2], 1);
        }

        // The signal of HCM7thSignalSupportTests (EB/WB 500, NB/SB 400 splits) with its volumes.
        private static HCM7thSignalSupportTests.Model Signal()
        {
            var m = new HCM7thSignalSupportTests.Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Volumes(m.WB, 60, 500, 70);
            m.Volumes(m.NB, 40, 300, 50);
            m.Volumes(m.SB, 30, 250, 40);
            return m;
        }

        // The signalized (vehicle) window: SignalHCM7thSupport runs the signal (as HCMSignalizedComputation does),
        // the EB through row's presenter shows the lane group delay (tenths) and LOS that the engine wrote on the signal.
        [Fact]
        public void Signalized_VehiclePresenterShowsTheEngineResults()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            SynSignal sig = m.Sig;
            // The presenter shows results the run wrote on the signal, so the run comes first.
            Assert.Equal(string.Empty, new SignalHCM7thSupport(m.Session).PerformComputation(ref sig));

            var p = new HCM7thVehiclePresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.EB, Direction = DirectionEnum.LN_THRU };
            float delay = sig.mHCM7th.MovementControlDelay(m.EB, DirectionEnum.LN_THRU);
            Assert.True(delay > 0);
            // The window shows tenths, with halves rounded away from zero.
            Assert.Equal((int)System.Math.Round(10f * delay, System.MidpointRounding.AwayFromZero), p.HCMLaneGroupDelay);
            // The LOS is compared with the one for the rounded delay the window shows.
            Assert.Equal(sig.mHCM7th.LOSByDelay(p.HCMLaneGroupDelay / 10f), p.HCMLaneGroupLOS);
        }

        // The vehicle window's lane group inputs typed by the user (platoon ratio x100, start-up lost time in tenths,
        // initial queue) are what the next analysis takes for that movement (the traffic-characteristics reader).
        [Fact]
        public void Signalized_VehicleWindowInputsReachTheEngine()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            SynSignal sig = m.Sig;
            var support = new SignalHCM7thSupport(m.Session);
            Assert.Equal(string.Empty, support.PerformComputation(ref sig));
            var p = new HCM7thVehiclePresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.EB, Direction = DirectionEnum.LN_THRU };
            // 100 is the default platoon ratio of 1.00, in hundredths.
            Assert.Equal(100, p.HCMPlatoonRatio.mDataAndFlag);
            int delay = p.HCMLaneGroupDelay;

            // 150 is a ratio of 1.5, 30 is 3.0 s and 5 is vehicles; the asserts below check each.
            p.HCMPlatoonRatio = GrapHelpUnitUnit.OverrideData(150);
            p.StartupLostTime = 30;
            p.InitialQueue = 5;
            // The same support runs again, so the typed values must be read on this run.
            Assert.Equal(string.Empty, support.PerformComputation(ref sig));

            // The engine's arrays are indexed by NEMA movement, not by approach and direction.
            int nema = sig.mHCM7th.ApproachMovementToNema(m.EB, DirectionEnum.LN_THRU);
            Assert.Equal(1.5f, sig.mHCM7th.IntPlatoonRatioN[1, nema], 3);
            Assert.Equal(3f, sig.mHCM7th.IntStartUpLostTimeN[1, nema], 3);
            Assert.Equal(5f, sig.mHCM7th.IntInitialQueN[1, nema], 3);
            Assert.Equal(150, GrapHelpUnitUnit.OverridableToInt(p.HCMPlatoonRatio));
            Assert.True(GrapHelpUnitUnit.DataIsOverridden(p.HCMPlatoonRatio));
            Assert.Equal(30, p.StartupLostTime);
            // The changed inputs must show in the lane group delay.
            Assert.NotEqual(delay, p.HCMLaneGroupDelay);
        }

        // The vehicle window's total work-zone approach width typed on a metric network (tenths of metres) is kept in
        // feet, and the window shows it again as typed.
        [Fact]
        public void Signalized_MetricWorkZoneWidthIsKeptInFeet()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            m.Net.mIsMetric = true;
            var p = new HCM7thVehiclePresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.EB, Direction = DirectionEnum.LN_THRU };
            p.Approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach = true;
            // On a metric network the window's width is in tenths of metres.
            int width = (int)p.GetApproachWidth();

            // Typing back the same width must store it in feet and still read as typed.
            p.TotalApproachLaneWidth = GrapHelpUnitUnit.OverrideData(width);

            Assert.Equal(width * GrapHelpUnitUnit.DECIMETER_TO_FEET, p.Approach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet, 3);
            Assert.Equal(width, GrapHelpUnitUnit.OverridableToInt(p.TotalApproachLaneWidth));
        }

        // The pedestrian window on a signal: HCM pedestrian delay at the crosswalk, d_p = (C - g_walk)^2 / (2 C).
        [Fact]
        public void Pedestrian_PresenterRunsTheAnalysisAndShowsTheDelay()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            // pretimed pedestrian signals, walk 7 s on every phase (effective walk 7 s + 4 s into the flashing don't walk)
            m.Sig.GetApproach(m.NB).approachScenario.mCrosswalkControlType = (byte)HCM_CommonConstantsBase.HCM_PED_PRETIMED;
            foreach (int id in new[] { 2, 4, 6, 8 })
                m.Plan.timePlanScenario.mTimePlanPhases[id].mWalkTime = 70;
            var p = new HCM7thPedPresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.NB };
            p.HCM7thPed = new HCM7th_SignalPed();
            p.UpdateHCMCalcs();

            // The plan's cycle is in tenths of a second.
            double cycle = m.Plan.timePlanScenario.mTimePlanCycle / 10.0;
            double walk = p.EffectiveWalk / 10.0;
            Assert.Equal(11.0, walk);
            // For example, a 90 s cycle would give 79^2 / 180 = 34.7 s.
            double delay = (cycle - walk) * (cycle - walk) / (2 * cycle);
            Assert.Equal((int)System.Math.Round(delay * 10, System.MidpointRounding.AwayFromZero), p.PedestrianDelay);
            // the crosswalk LOS the window shows is the analysis' own for the same signal
            var engine = new HCM7th_SignalPed();
            engine.CalculateHCMPed(m.Sig);
            // A non-empty LOS keeps the equality below from passing on two empty texts.
            Assert.False(string.IsNullOrEmpty(p.PedestrianCrosswalkLOS));
            Assert.Equal(engine.mCrosswalks[m.NB].mPedestrianCrosswalkLOS.ToString(), p.PedestrianCrosswalkLOS);
        }

        // A metric network with no crosswalk width stored yet: the analysis stores the stop-bar width in feet, so the
        // next analysis finds the same crosswalk length (tenths of metres) as the first.
        [Fact]
        public void Pedestrian_MetricCrosswalkLengthIsTheSameOnTheNextRun()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            m.Net.mIsMetric = true;
            // Two separate engines: the first run stores the width on the signal, and the second
            // reads what was stored.
            var first = new HCM7th_SignalPed();
            first.CalculateHCMPed(m.Sig);
            var second = new HCM7th_SignalPed();
            second.CalculateHCMPed(m.Sig);
            Assert.Equal(GrapHelpUnitUnit.OverridableToInt(first.mCrosswalks[m.NB].mCrosswalkLength),
                GrapHelpUnitUnit.OverridableToInt(second.mCrosswalks[m.NB].mCrosswalkLength));
        }

        // A metric network with no crosswalk width: the analysis takes the default width, 12 ft, as in a network in feet.
        [Fact]
        public void Pedestrian_MetricDefaultCrosswalkWidthIsTwelveFeet()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            m.Net.mIsMetric = true;
            var engine = new HCM7th_SignalPed();
            engine.CalculateHCMPed(m.Sig);
            Assert.Equal(12.0, engine.mCrosswalks[m.NB].mCrosswalkWidth / 10.0 * GrapHelpUnitUnit.DECIMETER_TO_FEET, 1);
        }

        // The bicycle window on a signal: the presenter reads the signal's bicycle lane (EB, 100 bicycles/h) and
        // runs HCM7th_Signal_Bicycle; it shows the capacity, delay and LOS of that analysis run on the same signal.
        [Fact]
        public void Bicycle_PresenterRunsTheAnalysisAndShowsTheEngineResults()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            m.Sig.GetApproach(m.EB).approachScenario.mBicycleFlowRate = 100;
            // The presenter is given its own HCM7th_Signal_Bicycle instance to run.
            var p = new HCM7thBicyclePresenter(new Window())
                { Network = m.Net, NodeId = 1, ApproachId = m.EB, HCM7thBicycle = new HCM7th_Signal_Bicycle() };
            p.UpdateHCMCalcs();

            var engine = new HCM7th_Signal_Bicycle();
            // The bicycle parameters are read from the signal before the calculation.
            Assert.True(engine.ReadBikeParameters(m.Sig));
            Assert.True(engine.CalculateHCMBicycle(m.Sig));
            HCM7th_Signal_BicycleLane lane = engine.mBicycleLanes[m.EB];
            Assert.Equal(100, p.BicycleFlowRate);
            // A positive delay keeps the equalities below from passing on an empty run.
            Assert.True(lane.mBicycleDelay > 0);
            Assert.Equal(lane.mBicycleLaneCapacity, p.BicycleLaneCapacity);
            Assert.Equal(lane.mBicycleDelay, p.BicycleDelay);
            Assert.Equal(lane.mBicycleLOS, p.BicycleLOS);
            Assert.Equal(lane.mBicycleCompliance, p.BicycleCompliance);
        }

        // The pedestrian window: a number of crossed lanes typed over the computed one is kept as the user's.
        [Fact]
        public void Pedestrian_TypedCrossedLanesAreKept()
        {
            HCM7thSignalSupportTests.Model m = Signal();
            var p = new HCM7thPedPresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.NB };
            p.HCM7thPed = new HCM7th_SignalPed();
            p.UpdateHCMCalcs();
            // 5 crossed lanes are typed over the value computed by the first run.
            p.CrossedLanes = GrapHelpUnitUnit.IntToOverridable(5);
            Assert.Equal(5, GrapHelpUnitUnit.OverridableToInt(p.CrossedLanes));
            Assert.True(GrapHelpUnitUnit.DataIsOverridden(p.CrossedLanes));
        }
    }
}
