using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.Core
{
    public class NetworkModelTests
    {
        // Two signals 1000 ft apart on an east-west arterial (1 west, 2 east), each with external nodes on
        // its other three legs, linked both ways with one lane per movement.
        private static CoreNetwork TwoSignals()
        {
            var net = new CoreNetwork(null);
            Node(net, eObjType.OT_SIGNAL, 1, 0, 0);
            Node(net, eObjType.OT_SIGNAL, 2, 1000, 0);
            Node(net, eObjType.OT_NODE, 3, -1000, 0);
            Node(net, eObjType.OT_NODE, 4, 2000, 0);
            Node(net, eObjType.OT_NODE, 5, 0, 1000);
            Node(net, eObjType.OT_NODE, 6, 0, -1000);
            Node(net, eObjType.OT_NODE, 7, 1000, 1000);
            Node(net, eObjType.OT_NODE, 8, 1000, -1000);
            Link(net, 1, 2);
            Link(net, 1, 3);
            Link(net, 1, 5);
            Link(net, 1, 6);
            Link(net, 2, 4);
            Link(net, 2, 7);
            Link(net, 2, 8);
            return net;
        }

        private static void Node(CoreNetwork net, eObjType ot, int id, int x, int y)
        {
            net.BuildNode(ot, id).mCNodePoint = new PointInfo { x = x, y = y };
        }

        /// <summary>
        /// Each link adds an approach at both ends, so every leg can be walked in either direction.
        /// </summary>
        private static void Link(CoreNetwork net, int a, int b)
        {
            net.NetNode(a).AddApproachFromNode(b, 0, true);
            net.NetNode(b).AddApproachFromNode(a, 0, true);
        }

        // Phases 2 and 6 (east-west) in barrier 1, 4 and 8 (north-south) in barrier 2, rings 1 and 2.
        private static CoreTimePlan Plan(CoreSignal sig, short ewSplit, short nsSplit)
        {
            // The signal's own time plan is filled in place and returned; no copy is made.
            CoreTimePlan tp = sig.mSignalTimePlan;
            int[] ids = { 2, 6, 4, 8 };
            for (int i = 0; i < ids.Length; i++)
            {
                var ph = new CorePhase(tp.timePlanScenario, tp.mTimePlanNet, ids[i]);
                ph.fmaxSplit = i < 2 ? ewSplit : nsSplit;
                tp.timePlanScenario.SetPhase(ids[i], ph);
                // With ids {2, 6, 4, 8}, i % 2 + 1 gives rings 1, 2, 1, 2 and i / 2 + 1 gives
                // barriers 1, 1, 2, 2. The first two ids get ewSplit.
                tp.timePlanScenario.mTimePlanRings[ids[i]] = i % 2 + 1;
                tp.timePlanScenario.mTimePlanBarriers[ids[i]] = i / 2 + 1;
            }
            // Rings and barriers are set before this call. The position table checked elsewhere,
            // e.g. [2, 1, 1] = 4, is read only after it.
            tp.UpdRingBarrs();
            return tp;
        }

        [Fact]
        public void LinkedSignalsGetPairedApproachesAndLaneGroups()
        {
            CoreNetwork net = TwoSignals();
            CoreNode west = net.NetNode(1);
            CoreNode east = net.NetNode(2);

            // Approach ids follow direction: node 2 lies on approach 6 of node 1, and node 1 on
            // approach 4 of node 2.
            Assert.Equal(6, west.FindApproachIdFromNode(2));
            Assert.Equal(4, east.FindApproachIdFromNode(1));
            Assert.Equal(4, west.GetReverseApproachId(6));
            Assert.Same(west.GetApproach(6), east.GetApproach(4).ReverseApp());
            // The node coordinates are 1000 apart, which gives the 1000 link distance.
            Assert.Equal(1000, east.GetApproach(4).InputApproachLinkDistance());

            CoreApproach eb = east.GetApproach(4);
            // There is one lane each for left, through and right.
            Assert.Equal(3, eb.ApproachLanesNumber());
            Assert.Equal(6, eb.lngrps[(int)DirectionEnum.LN_THRU].mDestinationApproachId);
            Assert.Equal(2, eb.lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mDestinationApproachId);
            Assert.Equal(8, eb.lngrps[(int)DirectionEnum.LN_LEFT_TURN].mDestinationApproachId);
            // The through destination is the far end of the link: node 4 at x = 2000.
            Assert.Equal(4, eb.lngrps[(int)DirectionEnum.LN_THRU].mDestinationNodeId);
            Assert.Equal(DirectionEnum.LN_THRU, eb.FindMainDirection());

            // The stem of a T has no through movement: it turns left or right.
            net.NetNode(2).RemoveApproachFromNode(7);
            // Lane groups are rebuilt after the leg is removed, so the stem's groups reflect the
            // T.
            net.NetNode(2).UpdateLaneGroups();
            CoreApproach stem = net.NetNode(2).GetApproach(2);
            Assert.Null(stem.lngrps[(int)DirectionEnum.LN_THRU]);
            Assert.Equal(6, stem.lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mDestinationApproachId);
            Assert.Equal(4, stem.lngrps[(int)DirectionEnum.LN_LEFT_TURN].mDestinationApproachId);
        }

        [Fact]
        public void NextIntersectionIsFoundAcrossBendsButNotExternals()
        {
            var net = new CoreNetwork(null);
            Node(net, eObjType.OT_SIGNAL, 1, 0, 0);
            Node(net, eObjType.OT_BEND, 9, 500, 400);
            Node(net, eObjType.OT_SIGNAL, 2, 1000, 0);
            Node(net, eObjType.OT_NODE, 3, -1000, 0);
            Link(net, 1, 9);
            Link(net, 9, 2);
            Link(net, 1, 3);

            CoreNode west = net.NetNode(1);
            int rev = 0;
            // rev comes back as the approach id at the intersection reached, here node 2's
            // approach towards the bend.
            Assert.Equal(2, west.FindNextIntersection(west.FindApproachIdFromNode(9), ref rev, false));
            Assert.Equal(net.NetNode(2).FindApproachIdFromNode(9), rev);
            // An external node isn't an intersection, so the result is 0.
            Assert.Equal(0, west.FindNextIntersection(west.FindApproachIdFromNode(3), ref rev, false));

            // 640 ft to the bend and 640 ft on, at 30 mph: 14.5 s a link.
            int dist = 0;
            // Each link is 640 ft (500 by 400), so dist is 1280. The time is in tenths of a
            // second: 145 per link, 290 in all.
            Assert.Equal(290, west.GetTimeDistEx(west.FindApproachIdFromNode(9), ref dist, false));
            Assert.Equal(1280, dist);

            int leg = net.NetNode(9).FindApproachIdFromNode(2);
            // The leg is passed by ref and comes back as node 2's approach towards the bend.
            Assert.Same(net.NetNode(2), net.FindBendFirstIntersection(9, ref leg));
            Assert.Equal(net.NetNode(2).FindApproachIdFromNode(9), leg);
        }

        [Fact]
        public void VolumesAddUpAlongTheLink()
        {
            CoreNetwork net = TwoSignals();
            CoreNode west = net.NetNode(1);
            // Into the arterial towards node 2: through from the west leg, left from the south leg, right from the north leg.
            west.GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 600;
            west.GetLG(2, DirectionEnum.LN_RIGHT_TURN).laneGroupScenario.mLaneGroupVolume = 100;
            west.GetLG(8, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mLaneGroupVolume = 50;
            west.GetLG(4, DirectionEnum.LN_LEFT_TURN).laneGroupScenario.mLaneGroupVolume = 80;
            foreach (DirectionEnum d in new[] { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU, DirectionEnum.LN_RIGHT_TURN })
            {
                west.GetLG(4, d).laneGroupScenario.growthFactor = 100;
                west.GetLG(2, d).laneGroupScenario.growthFactor = 100;
                west.GetLG(8, d).laneGroupScenario.growthFactor = 100;
            }
            CoreLaneGroup thru = west.GetLG(4, DirectionEnum.LN_THRU);
            // With PHF 80 the through becomes 600 / 0.80 = 750. The left becomes 80 / 0.92 ≈
            // 86.96, which rounds to 87.
            thru.laneGroupScenario.mPeakHourFactor = 80;

            // Entry into node 2 from the west is 600 through + 100 + 50 turning onto the link =
            // 750. The 80 left from approach 4 goes elsewhere, and growthFactor 100 leaves the
            // volumes unchanged.
            Assert.Equal(750, net.NetNode(2).GetApproach(4).ApproachEntryVolume(false));
            // This sums the approach's own lane groups: 600 through + 80 left = 680.
            Assert.Equal(680, west.GetApproach(4).ApproachExitVolume(false));
            // PHF 0.80 on the through, the default 0.92 on the left.
            Assert.Equal(750 + 87, west.GetApproach(4).ApproachExitVolume(true));
        }

        [Fact]
        public void PhaseStartsMakeTheCycleAndLeadLagSwaps()
        {
            CoreNetwork net = TwoSignals();
            CoreTimePlan tp = Plan((CoreSignal)net.NetNode(1), 300, 200);

            // The cycle is the sum of the barriers: 300 (phases 2/6) + 200 (phases 4/8) = 500.
            // Phase 4 starts when barrier 2 does, at 300.
            Assert.Equal(500, tp.CalcPhaseStarts());
            Assert.Equal(0, tp.GetCPhaseObject(6).mPhaseOffset);
            Assert.Equal(300, tp.GetCPhaseObject(4).mPhaseOffset);
            Assert.Equal(160, tp.MinimumCycle());
            Assert.Equal(260, tp.GetCPhaseObject(2).GetGreen());
            Assert.Equal(2, tp.GetFirstPhase());

            // A left-turn phase 1 ahead of 2 in ring 1 leads; swapping makes it lag.
            var ph1 = new CorePhase(tp.timePlanScenario, net, 1) { fmaxSplit = 100 };
            tp.timePlanScenario.SetPhase(1, ph1);
            tp.timePlanScenario.mTimePlanRings[1] = 1;
            tp.timePlanScenario.mTimePlanBarriers[1] = 1;
            tp.timePlanScenario.mTimePlanPhasePosn[2] = 1;
            // UpdRingBarrs is run again after changing the ring, barrier and position.
            tp.UpdRingBarrs();
            Assert.Equal(2, tp.SwappedPositionPhaseId(1));
            Assert.False(tp.GetLagging(1));
            tp.SetLagging(1, true);
            Assert.True(tp.GetLagging(1));
            // Ring 1 now holds 100 + 300 in barrier 1, so the cycle grows to 400 + 200 = 600. Once
            // lagging, phase 1 starts after phase 2's 300.
            Assert.Equal(600, tp.CalcPhaseStarts());
            Assert.Equal(300, tp.GetCPhaseObject(1).mPhaseOffset);
            // Ring 2 is shorter in barrier 1: phase 6 is extended to the barrier.
            Assert.Equal(400, tp.GetCPhaseObject(6).mExtendedSplit);
        }

        [Fact]
        public void PlanOffsetFollowsTheReferencePhase()
        {
            CoreNetwork net = TwoSignals();
            CoreTimePlan tp = Plan((CoreSignal)net.NetNode(1), 300, 200);
            tp.timePlanScenario.RefPos = eRefPos.refGreen;
            // With a green reference on phases 4 and 8, offset 150 puts phase 4 at 150 and phase 2
            // at 150 + 200 = 350.
            tp.SetTimePlan(new TimePlanInput { cycle = 500, offset = 150, refPhases = new[] { 0, 4, 8, 0, 0 } });

            Assert.Equal(150, tp.GetTimePlanOffset());
            Assert.Equal(150, tp.GetCPhaseObject(4).mPhaseOffset);
            Assert.Equal(350, tp.GetCPhaseObject(2).mPhaseOffset);
            Assert.False(tp.IsIntCompatCycle(100));
        }

        [Fact]
        public void RenumberingANodeUpdatesNeighboursAndPlan()
        {
            CoreNetwork net = TwoSignals();
            // The new id comes first and the old id second. Neighbours, lane group destinations
            // and the time plan follow the change, and mMaxNodeId rises to 20.
            net.ChangeNetNodeId(20, 2);

            Assert.Null(net.NetNode(2));
            Assert.Equal(20, net.NetNode(20).mNodeId);
            Assert.Equal(20, net.NetNode(1).GetAdjacentNodeId(6));
            Assert.Equal(20, net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).mDestinationNodeId);
            Assert.True(((CoreSignal)net.NetNode(20)).mSignalTimePlan.iSNodePart(20));
            Assert.Equal(20, net.mMaxNodeId);

            // Id 1 is already in use, and node 20 is still there afterwards.
            net.ChangeNetNodeId(1, 20);
            Assert.NotNull(net.NetNode(20));

            // A merge renumbering table moves the link ends and the lane group destinations.
            var mri = new TMergeRenumInfo();
            // The table maps only node 20, so the approach from node 3 keeps its source.
            mri.newNde[20] = 120;
            mri.bReplace[20] = true;
            CoreApproach app = net.NetNode(1).GetApproach(4);
            app.updateAdjs(mri);
            Assert.Equal(3, app.mAppSourceNodeId);
            net.NetNode(1).GetApproach(6).updateAdjs(mri);
            Assert.Equal(120, net.NetNode(1).GetApproach(6).mAppSourceNodeId);
            Assert.Equal(120, net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).mDestinationNodeId);
        }

        [Fact]
        public void DuplicatedNetworkHoldsItsOwnCopies()
        {
            CoreNetwork net = TwoSignals();
            CoreLaneGroup thru = net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            thru.laneGroupScenario.mLaneGroupVolume = 400;
            CoreDetectTemplate tmp = net.AddTemplate("Thru", null);
            tmp.SetDefault(DirectionEnum.LN_THRU);
            thru.SetDetectsFromTemplate(tmp);
            // The channel is edited after the template is applied, and the copy must keep that
            // edit.
            thru.mLaneGroupDetects[1].channels[0] = 7;
            // Phase starts are computed before duplicating, so the copy has offsets to compare.
            Plan((CoreSignal)net.NetNode(1), 300, 200).CalcPhaseStarts();
            CoreNetwork copy = net.Duplicate(null);

            CoreLaneGroup lg = copy.NetNode(1).GetLG(4, DirectionEnum.LN_THRU);
            Assert.Equal(400, lg.laneGroupScenario.mLaneGroupVolume);
            // Changing the copy must leave the original's 400 untouched.
            lg.laneGroupScenario.mLaneGroupVolume = 10;
            Assert.Equal(400, net.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(6, copy.NetNode(1).FindApproachIdFromNode(2));
            Assert.Equal(2, lg.mDetectsNumber);
            Assert.Equal(94, lg.mLaneGroupDetects[1].mDetectorPosition);
            Assert.Equal(7, lg.mLaneGroupDetects[1].channels[0]);
            Assert.Equal(100, lg.mLeadingDetectorPositionPlusSize);
            CoreTimePlan tp = ((CoreSignal)copy.NetNode(1)).mSignalTimePlan;
            Assert.NotSame(((CoreSignal)net.NetNode(1)).mSignalTimePlan, tp);
            Assert.Equal(300, tp.GetCPhaseObject(4).mPhaseOffset);
            Assert.Equal(4, tp.timePlanScenario.mTimePlaneBarRingPosPhases[2, 1, 1]);
            Assert.True(tp.iSNodePart(1));
        }

        [Fact]
        public void MergeCopiesVolumesAndStopsAtDifferentGeometry()
        {
            CoreNetwork target = TwoSignals();
            // The source starts as an exact copy; only its node 2 then loses the leg to node 7.
            CoreNetwork source = target.Duplicate(null);
            source.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 900;
            source.NetNode(2).RemoveApproachFromNode(7);

            var result = target.MergeNet(source, new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moVolume }, 0, 0);

            Assert.Equal(900, target.NetNode(1).GetLG(4, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            // Node 1's volume merges, yet the result reports failure for node 2. The target's node
            // 2 keeps its leg (approach 8).
            Assert.False(result.Success);
            Assert.Contains(result.MergeMessages, m => m.IntersectionId == 2 && m.Message == SynchroStudioCore.Synchro.Models.NetworkMergeMessageType.GeometriesDiffer);
            Assert.NotNull(target.NetNode(2).GetApproach(8));
        }

        [Fact]
        public void MergeOfTimingGivesTheNodeTheSourcePlanWithItsCoordination()
        {
            CoreNetwork target = TwoSignals();
            CoreNetwork source = target.Duplicate(null);
            var west = (CoreSignal)source.NetNode(1);
            var east = (CoreSignal)source.NetNode(2);
            CoreTimePlan plan = Plan(west, 300, 200);
            plan.SetCoordinationmode(eCoordinationMode.cmFloat);
            // in the source one controller runs both signals
            plan.AddRef(2);
            // Node 2 joins the shared plan and leaves its own plan before the assignment.
            east.mSignalTimePlan.RemoveRef(2);
            east.mSignalTimePlan = plan;

            target.MergeNet(source, new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moTiming }, 0, 0);

            CoreTimePlan tp = ((CoreSignal)target.NetNode(1)).mSignalTimePlan;
            Assert.Equal(300, tp.GetCPhaseObject(2).fmaxSplit);
            Assert.Equal(eCoordinationMode.cmFloat, tp.GetCoordinationMode());
            // Only node 1 belongs to the merged plan, though the source plan covered nodes 1 and
            // 2.
            Assert.Equal(1, tp.FNodeCount);
            Assert.True(tp.iSNodePart(1));
        }

        [Fact]
        public void SplittingASignalOffASharedPlanKeepsTheCoordinationAndLeavesTheMaster()
        {
            CoreNetwork net = TwoSignals();
            var east = (CoreSignal)net.NetNode(2);
            CoreTimePlan shared = Plan((CoreSignal)net.NetNode(1), 300, 200);
            shared.AddRef(2);
            east.mSignalTimePlan.RemoveRef(2);
            east.mSignalTimePlan = shared;
            shared.SetCoordinationmode(eCoordinationMode.cmFloat);
            shared.mFirstNodeIsMaster = true;

            // MakeUnique assigns the new plan to the signal. The coordination mode is copied, but
            // the master flag stays with the shared plan.
            CoreTimePlan own = shared.MakeUnique(2);

            Assert.Same(own, east.mSignalTimePlan);
            Assert.Equal(eCoordinationMode.cmFloat, own.GetCoordinationMode());
            Assert.False(own.mFirstNodeIsMaster);
            Assert.True(shared.mFirstNodeIsMaster);
        }

        [Fact]
        public void TwoWayStopPedestrianDelayFollowsTheGapModel()
        {
            CoreNetwork net = TwoSignals();
            CoreApproach app = net.NetNode(2).GetApproach(4);
            CoreLaneGroup thru = app.lngrps[(int)DirectionEnum.LN_THRU];
            thru.laneGroupScenario.mLaneGroupVolume = 600;
            // PHF 100 and growth 100 keep the 600 as given.
            thru.laneGroupScenario.mPeakHourFactor = 100;
            thru.laneGroupScenario.growthFactor = 100;

            app.PerformHCM7th_TWSC_PedestrianAnalysis();

            // Six lanes of 12 ft crossed at 3.5 ft/s plus 3 s; 600 veh/h over the two through lanes.
            var s = app.approachScenario;
            Assert.Equal(72, app.GetHCM7thTWSCMainCrossWalkLength());
            // Worked: tc = 72 / 3.5 + 3 ≈ 23.57 s and v ≈ 0.167 veh/s.
            Assert.Equal(72 / 3.5 + 3, s.iHCM7thTWSCMainCriticalHeadway, 3);
            double v = 600 / 3600.0, tc = 72 / 3.5 + 3;
            // v / 2 is the flow in each of the two through lanes. This gives pd ≈ 0.98 and dgd ≈
            // 275 s, so the average delay is about 270 s.
            double pd = 1 - System.Math.Pow(System.Math.Exp(-tc * v / 2), 2);
            double dgd = (System.Math.Exp(v * tc) - v * tc - 1) / v;
            Assert.Equal(pd, s.iHCM7thTWSCMainProbDelayedCrossing, 3);
            Assert.Equal(pd * dgd, s.iHCM7thTWSCMainAvgPedDelay, 1);

            // Motorists that always yield cut the delay.
            app.SetHCM7thTWSCMainYieldRate(100);
            app.PerformHCM7th_TWSC_PedestrianAnalysis();
            Assert.True(s.iHCM7thTWSCMainAvgPedDelay < pd * dgd / 2);
        }

        [Fact]
        public void TwoWayStopCrossingWithAMedianTakesTheEnteringThenTheLeavingVolume()
        {
            CoreNetwork net = TwoSignals();
            CoreApproach app = net.NetNode(2).GetApproach(4);
            // 600 veh/h enter node 2 from the west, 300 leave it westwards
            CoreLaneGroup entering = app.lngrps[(int)DirectionEnum.LN_THRU];
            CoreLaneGroup leaving = net.NetNode(2).GetLG(6, DirectionEnum.LN_THRU);
            entering.laneGroupScenario.mLaneGroupVolume = 600;
            leaving.laneGroupScenario.mLaneGroupVolume = 300;
            foreach (CoreLaneGroup lg in new[] { entering, leaving })
            {
                lg.laneGroupScenario.mPeakHourFactor = 100;
                lg.laneGroupScenario.growthFactor = 100;
            }
            // With a median the main crossing takes the entering 600 and the additional crossing
            // the leaving 300.
            app.approachScenario.bHCM7thTWSCMedianPresent = true;

            Assert.Equal(600, app.GetHCM7thTWSCMainCrosswalkVehicularVolumeCrossed());
            Assert.Equal(300, app.GetHCM7thTWSCAdditionalCrosswalkVehicularVolumeCrossed());
        }

        [Fact]
        public void UnsignalizedControlFollowsTheSigns()
        {
            var net = new CoreNetwork(null);
            Node(net, eObjType.OT_UNSIG, 1, 0, 0);
            Node(net, eObjType.OT_NODE, 2, -1000, 0);
            Node(net, eObjType.OT_NODE, 3, 1000, 0);
            Node(net, eObjType.OT_NODE, 4, 0, 1000);
            Node(net, eObjType.OT_NODE, 5, 0, -1000);
            for (int i = 2; i <= 5; i++)
            {
                Link(net, 1, i);
            }
            var unsig = (CoreUnsig)net.NetNode(1);

            // RecalcStage1 has to run again after each sign change to update UNS_IntType. With no
            // leg set free, the type is all-way.
            unsig.RecalcStage1(1);
            Assert.Equal(eUnsigType.uAllWay, unsig.UNS_IntType);

            unsig.GetApproach(4).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            // Freeing the opposite legs 4 and 6 gives a two-way type. Freeing a third leg gives
            // uInvalidSign.
            unsig.GetApproach(6).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            unsig.RecalcStage1(1);
            Assert.Equal(eUnsigType.u2WayNS, unsig.UNS_IntType);

            unsig.GetApproach(8).approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_FREE;
            unsig.RecalcStage1(1);
            Assert.Equal(eUnsigType.uInvalidSign, unsig.UNS_IntType);
        }
    }
}
