using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // HCM roundabouts (HCM_RoundaboutBase and its editions) on a single-lane, four-leg roundabout,
    // against hand-worked HCM values (T = 0.25 h, PHF 1.00, no heavy vehicles unless said).
    public class RoundaboutTests
    {
        private const int EB = FourLegNode.EB, WB = FourLegNode.WB, NB = FourLegNode.NB, SB = FourLegNode.SB;

        // Node 1 is the roundabout (one circulating lane); each leg has one entry lane (L, T and R share it).
        // EB 50 L, 300 T, 100 R; WB 200 L, 300 T, 50 R; SB 100 L, 250 T, 50 R; NB 50 L, 250 T, 100 R.
        private static CoreNetwork Roundabout()
        {
            // A bare network with no session is enough for the roundabout classes here.
            var net = new CoreNetwork(null);
            CoreUnsig rb = FourLegNode.Build(net);
            rb.UNS_IntType = eUnsigType.uCircle;
            rb.mCircleLanesNumber = 1;
            FourLegNode.Volumes(rb, EB, 50, 300, 100);
            FourLegNode.Volumes(rb, WB, 200, 300, 50);
            FourLegNode.Volumes(rb, SB, 100, 250, 50);
            FourLegNode.Volumes(rb, NB, 50, 250, 100);
            return net;
        }

        /// <summary>
        /// Fails the test at once if node 1 is not taken as a roundabout.
        /// </summary>
        private static HCM7th_Roundabout Calculate7th(CoreNetwork net)
        {
            var rb = new HCM7th_Roundabout(net);
            Assert.True(rb.SetRoundaboutNode(net, 1));
            rb.CalculateLegs();
            return rb;
        }

        [Fact]
        public void SingleLaneRoundabout_EntryCapacityDelayAndLos()
        {
            CoreNetwork net = Roundabout();
            // Node 2 lies on node 1's EB approach; the circulating and exiting flows below rest on
            // that layout.
            Assert.Equal(EB, net.NetNode(1).FindApproachIdFromNode(2));
            // An empty message means the node is one the method covers.
            Assert.Equal(string.Empty, new HCM7th_Roundabout(net).IsValidHCMRoundabout((CoreUnsig)net.NetNode(1)));

            HCM7th_Roundabout rb = Calculate7th(net);
            HCM7th_RoundaboutLeg eb = rb.mRoundaboutLegs[EB];
            HCM7th_RoundaboutLane lane = eb.mRoundaboutLanes[0];

            // v_c,EB = v_WB,L + v_SB,T + v_SB,L = 200 + 250 + 100; exiting west: WB T + SB R + NB L = 300 + 50 + 50
            Assert.Equal(1, eb.mRoundaboutEntryLanes);
            // 50 L + 300 T + 100 R; with no heavy vehicles and PHF 1.00, passenger cars equal
            // vehicles.
            Assert.Equal(450, eb.mLegPassCarFlowRate);
            Assert.Equal(550, eb.mCirculatingFlowRate);
            Assert.Equal(400, eb.mExitingFlowRate);
            // t_f = 3600/1380 = 2.609 s, t_c = 3600 × 1.02e-3 + t_f/2 = 4.976 s
            Assert.Equal(2609, rb.GetRoundaboutFollowUpHeadway(EB, HCM7th_RoundaboutLaneType.RB_LEFT_LANE).mDataAndFlag);
            Assert.Equal(4976, rb.GetRoundaboutCriticalHeadway(EB, HCM7th_RoundaboutLaneType.RB_LEFT_LANE).mDataAndFlag);
            // c = 1380 e^(-1.02e-3 × 550) = 787.5 pc/h; x = 450 / 787.5 = 0.571
            Assert.Equal(1380.0, lane.AIntercept, 6);
            Assert.Equal(1.02e-3, lane.BSlope, 9);
            Assert.Equal(787.48, lane.mPasCarCapacity, 2);
            Assert.Equal(0.5714, lane.mVolumeToCapacity, 4);
            // d = 3600/c + 900T[x - 1 + sqrt((x - 1)^2 + (3600/c)x/(450T))] + 5 min(x, 1) = 13.34 s: LOS B
            Assert.Equal(13.34, lane.mControlDelay, 2);
            Assert.Equal("B", lane.mLegLaneLOS);
            // Q95 = 900T[x - 1 + sqrt((1 - x)^2 + (3600/c)x/(150T))](c/3600) = 3.68 veh
            Assert.Equal(3.68, lane.mLane95PercentileQueue, 2);
            Assert.Equal(13.34, eb.mApproachDelay, 2);
            Assert.Equal("B", eb.mApproachLOS);

            // NB: v_c = 300 + 50 + 100 = 450, c = 872.0, d = 9.87 s (LOS A); WB: v_c = 350, d = 11.39 s; SB: v_c = 550,
            // d = 11.73 s; intersection = flow-weighted 11.62 s (LOS B); largest v/c 0.571 (EB).
            Assert.Equal("A", rb.mRoundaboutLegs[NB].mApproachLOS);
            Assert.Equal(9.87, rb.mRoundaboutLegs[NB].mApproachDelay, 2);
            Assert.Equal(11.62, rb.mRoundaboutDelay, 2);
            Assert.Equal("B", rb.mRoundaboutLOS);
            Assert.Equal(0.5714, rb.mMaxVolumeToCapacityRatio, 4);
        }

        [Fact]
        public void Hcm2010_UsesItsOwnCapacityModel()
        {
            CoreNetwork net = Roundabout();
            var rb = new HCM2010_Roundabout(net);
            Assert.True(rb.SetRoundaboutNode(net, 1));
            rb.CalculateLegs();

            // c = 1130 e^(-1.0e-3 × 550) = 652.0 pc/h; t_f = 3.186 s, t_c = 5.193 s; d = 20.35 s: LOS C
            var lane = rb.mRoundaboutLegs[EB].mRoundaboutLanes[0];
            Assert.Equal(651.95, lane.mPasCarCapacity, 2);
            // This overload takes the approach itself rather than an id and a lane type.
            Assert.Equal(3186, rb.GetRoundaboutFollowUpHeadway(net.NetNode(1).GetApproach(EB)).mDataAndFlag);
            Assert.Equal(5193, rb.GetRoundaboutCriticalHeadway(EB, HCM2010_RoundaboutLaneType.RB_LEFT_LANE).mDataAndFlag);
            Assert.Equal(20.35, lane.mControlDelay, 2);
            Assert.Equal("C", lane.mLegLaneLOS);
        }

        [Fact]
        public void UserHeadways_SetTheCapacityCoefficients()
        {
            CoreNetwork net = Roundabout();
            TApproachScenario s = net.NetNode(1).GetApproach(EB).approachScenario;
            // Headways are in ms: 3.0 s follow-up and 5.0 s critical, taken as the user's values.
            s.mHCM7thRoundaboutFollowUpHeadwayLeft = 3000;
            s.mHCM7thRoundaboutCriticalHeadwayLeft = 5000;

            HCM7th_Roundabout rb = Calculate7th(net);
            var lane = rb.mRoundaboutLegs[EB].mRoundaboutLanes[0];

            // A = 3600/3.0 = 1200, B = (5.0 - 3.0/2)/3600; c = 1200 e^(-B × 550) = 703.0 pc/h
            Assert.Equal(1200.0, lane.AIntercept, 6);
            // B = (5.0 - 3.0 / 2) / 3600 = 3.5 / 3600.
            Assert.Equal(3.5 / 3600, lane.BSlope, 9);
            Assert.Equal(703.00, lane.mPasCarCapacity, 2);
            Overridable tf = rb.GetRoundaboutFollowUpHeadway(EB, HCM7th_RoundaboutLaneType.RB_LEFT_LANE);
            // A headway set on the approach comes back flagged as overridden.
            Assert.True(CoreApproach.IsOverridden(tf));
            Assert.Equal(3000, CoreApproach.OverridableToInt(tf));
        }

        [Fact]
        public void PedestriansAndHeavyVehicles_ReduceTheEntryCapacity()
        {
            CoreNetwork net = Roundabout();
            CoreApproach app = net.NetNode(1).GetApproach(EB);
            // 100 pedestrians/h cross the EB leg, against 550 pc/h circulating.
            app.approachScenario.mPedVolumeCrossingLeg = 100;
            foreach (DirectionEnum d in new[] { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU, DirectionEnum.LN_RIGHT_TURN })
            {
                // L, T and R share the one entry lane, so all three get 10 % heavy vehicles.
                app.lngrps[(int)d].laneGroupScenario.mHeavyVehicles = 10;
            }

            var leg = Calculate7th(net).mRoundaboutLegs[EB];
            var lane = leg.mRoundaboutLanes[0];

            // f_ped = (1119.5 - 0.715 × 550 - 0.644 × 100 + 0.00073 × 550 × 100) / 1068.6 = 0.657;
            // f_HV = 1 / (1 + 0.10 (2 - 1)) = 0.909; 495 pc/h; c = 787.5 × 0.909 × 0.657 = 470.3 veh/h, x = 0.957
            Assert.Equal(0.6569, leg.mPedCapacityAdjustment, 4);
            Assert.Equal(0.9091, lane.mLaneHeavyVehAdjustFactor, 4);
            // 450 veh/h / 0.909 = 495 pc/h; the adjusted flow stays in vehicles.
            Assert.Equal(495, leg.mLegPassCarFlowRate);
            Assert.Equal(450, leg.mLegAdjVehFlowRate);
            Assert.Equal(470.29, lane.mVehCapacity, 2);
            // x = 450 / 470.29 = 0.957, close to capacity, which is why the delay is about 61 s
            // and LOS F.
            Assert.Equal(0.9568, lane.mVolumeToCapacity, 4);
            Assert.Equal(60.96, lane.mControlDelay, 2);
            Assert.Equal("F", lane.mLegLaneLOS);
        }

        [Fact]
        public void TwoLaneEntryWithExclusiveLeft_SplitsTheFlowsByLane()
        {
            CoreNetwork net = Roundabout();
            CoreNode node = net.NetNode(1);
            node.mCircleLanesNumber = 2;
            // One exclusive left lane beside the shared TR lane makes two entry lanes.
            node.GetLG(EB, DirectionEnum.LN_LEFT_TURN).mLaneGroupLanesNumber = 1;

            var leg = Calculate7th(net).mRoundaboutLegs[EB];

            // L-TR: the left lane takes the 50 lefts, the right lane 300 T + 100 R; two circulating lanes:
            // left lane 1350 e^(-0.92e-3 × 550), right lane 1420 e^(-0.85e-3 × 550)
            Assert.Equal(2, leg.mRoundaboutEntryLanes);
            Assert.Equal(HCM7th_RoundaboutApproachCase.RB_L_TR_CASE, leg.mRoundaboutApproachCase);
            Assert.Equal(HCM_CommonConstantsBase.HCM_RB_L_MOVE, leg.mRoundaboutLanes[0].mDesignatedMoves);
            Assert.Equal(50, leg.mRoundaboutLanes[0].mPasCarFlowRate);
            Assert.Equal(400, leg.mRoundaboutLanes[1].mPasCarFlowRate);
            // The right lane carries 400 of the leg's 450: 400 / 450 = 0.889.
            Assert.Equal(0.889, leg.mRoundaboutLanes[1].mLaneUtilization, 3);
            Assert.Equal(1350 * System.Math.Exp(-0.92e-3 * 550), leg.mRoundaboutLanes[0].mPasCarCapacity, 2);
            Assert.Equal(1420 * System.Math.Exp(-0.85e-3 * 550), leg.mRoundaboutLanes[1].mPasCarCapacity, 2);
        }

        // EB's 100 rights leave by a free-flow bypass lane: they have no delay of their own, so the intersection delay
        // weighs each approach's delay by the flow in its entry lanes (EB 350, not 450).
        [Fact]
        public void FreeFlowBypass_IsLeftOutOfTheIntersectionDelayWeights()
        {
            CoreNetwork net = Roundabout();
            net.NetNode(1).GetLG(EB, DirectionEnum.LN_RIGHT_TURN).mLaneGroupLanesNumber = 1;
            net.NetNode(1).GetApproach(EB).mRightChannelType = 2;

            HCM7th_Roundabout rb = Calculate7th(net);

            // The bypass rights still count in the leg's flow (450); only the entry lanes leave
            // them out.
            Assert.Equal(450, rb.mRoundaboutLegs[EB].mLegAdjVehFlowRate);
            double delayFlow = 0, flow = 0;
            // Entry-lane flows: EB 50 + 300, WB 200 + 300 + 50, NB 50 + 250 + 100, SB 100 + 250 +
            // 50.
            foreach (var (app, entryFlow) in new[] { (EB, 350), (WB, 550), (NB, 400), (SB, 400) })
            {
                HCM7th_RoundaboutLeg leg = rb.mRoundaboutLegs[app];
                double legFlow = 0;
                foreach (HCM7th_RoundaboutLane lane in leg.mRoundaboutLanes)
                {
                    legFlow += lane.mVehFlowRate;
                }
                Assert.Equal(entryFlow, legFlow, 3);
                delayFlow += leg.mApproachDelay * legFlow;
                flow += legFlow;
            }
            // The intersection delay is the mean of the approach delays, weighted by entry-lane
            // flow.
            Assert.Equal(delayFlow / flow, rb.mRoundaboutDelay, 3);
        }

        [Fact]
        public void IsValidHCMRoundabout_RejectsWhatTheMethodDoesNotCover()
        {
            CoreNetwork net = Roundabout();
            var node = (CoreUnsig)net.NetNode(1);
            var rb = new HCM7th_Roundabout(net);

            // Three through lanes make three entry lanes.
            node.GetLG(EB, DirectionEnum.LN_THRU).mLaneGroupLanesNumber = 3;
            Assert.Contains("more than 2 entry lanes", rb.IsValidHCMRoundabout(node));

            // Put back, so the next message comes only from the circulating lanes.
            node.GetLG(EB, DirectionEnum.LN_THRU).mLaneGroupLanesNumber = 1;
            node.mCircleLanesNumber = 3;
            Assert.Contains("more than 2 circulating lanes", rb.IsValidHCMRoundabout(node));

            // A two-way stop node is not a roundabout: SetRoundaboutNode refuses it and the check
            // says why.
            node.UNS_IntType = eUnsigType.u2WayNS;
            Assert.False(rb.SetRoundaboutNode(net, 1));
            Assert.Contains("not a roundabout", rb.IsValidHCMRoundabout(node));
        }
    }
}
