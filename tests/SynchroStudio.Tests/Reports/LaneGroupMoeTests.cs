/*
 * Builds one four-leg signal in a bare network. It then checks what a single lane group writes
 * into the MOE report record, and which glyphs a phase gets. Build links the signal both ways to
 * four outer nodes, gives each through lane group its volume and one protected phase, then
 * rebuilds the rings and barriers and sets the cycle. The MOE test calls UpdateMoeReportInfo twice
 * on one record, so the second call's totals show adding rather than replacing. The glyph test
 * reads a phase with a lane group, one without, and one with a pedestrian hold.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynMOECalcUnit;
using Xunit;

namespace SynchroStudioTests.Reports
{
    // SynLaneGroup.UpdateMoeReportInfo, the lane group line of the MOE/arterial/comparison reports (DoCalcs totals
    // these into approaches, intersections and the network): one signal, eastbound and westbound through in
    // phases 2/6 (50 s), northbound/southbound in 4/8 (40 s), C = 90 s, 3.5 s yellow.
    public class LaneGroupMoeTests
    {
        private static SynSignal Build()
        {
            var net = new SynNetwork(null, false);
            var sig = (SynSignal)net.BuildNode(eObjType.OT_SIGNAL, 1);
            sig.mCNodePoint = new PointInfo { x = 0, y = 0 };
            // Node 2 sits at x = -1000 and nodes 3 to 5 at the other axis ends. The approach from
            // node 2 is the one given the 760 volume that the first test reads.
            int[,] xy = { { -1000, 0 }, { 1000, 0 }, { 0, 1000 }, { 0, -1000 } };
            for (int i = 0; i < 4; i++)
            {
                net.BuildNode(eObjType.OT_NODE, i + 2).mCNodePoint = new PointInfo { x = xy[i, 0], y = xy[i, 1] };
                // Each outer node gets an approach into the signal, and the signal one into it, so
                // every leg has links both ways.
                sig.AddApproachFromNode(i + 2, 0, true);
                net.NetNode(i + 2).AddApproachFromNode(1, 0, true);
            }
            var plan = (SynTimePlan)sig.mSignalTimePlan;
            int[] ids = { 2, 6, 4, 8 };
            for (int i = 0; i < 4; i++)
            {
                SynLaneGroup g = sig.GetSSignalLaneGroup(sig.FindApproachIdFromNode(i + 2), DirectionEnum.LN_THRU);
                // With growth and peak hour factor at 100 and no heavy vehicles, the report volume
                // equals the entered 760, as the first assertion checks.
                g.laneGroupScenario.growthFactor = 100;
                g.laneGroupScenario.mPeakHourFactor = 100;
                g.laneGroupScenario.mHeavyVehicles = 0;
                g.laneGroupScenario.mLaneGroupVolume = i == 0 ? 760 : 300;
                var ph = (SynPhase)net.Factory.CreatePhase(plan.timePlanScenario, net, ids[i]);
                // Splits are in tenths of a second: phases 2 and 6 get 50 s and phases 4 and 8 get
                // 40 s, so each ring sums to the 90 s cycle.
                ph.fmaxSplit = (short)(i < 2 ? 500 : 400);
                plan.timePlanScenario.SetPhase(ids[i], ph);
                // i % 2 puts phases 2 and 4 in ring 1 and phases 6 and 8 in ring 2. i / 2 puts 2
                // and 6 behind barrier 1 and 4 and 8 behind barrier 2.
                plan.timePlanScenario.mTimePlanRings[ids[i]] = i % 2 + 1;
                plan.timePlanScenario.mTimePlanBarriers[ids[i]] = i / 2 + 1;
                // The phase is the lane group's only protected phase, with no permitted one, which
                // is why its glyph later reads as not permitted.
                g.SetPhases(new[] { ids[i] }, new int[0]);
            }
            // The ring and barrier tables are rebuilt from the entries set above before SetCYcle
            // runs.
            plan.UpdRingBarrs();
            plan.SetCYcle();
            return sig;
        }

        [Fact]
        public void LaneGroupMoesFollowItsDelayStopsAndLink()
        {
            SynSignal sig = Build();
            SynLaneGroup eb = sig.GetSSignalLaneGroup(sig.FindApproachIdFromNode(2), DirectionEnum.LN_THRU);
            var moe = new TMOEReportInfo();

            eb.UpdateMoeReportInfo(moe, false, true);

            Assert.Equal(760, moe.unVolume);
            Assert.Equal(eb.HCM_Delay * 760, moe.delayPerc, 3);                 // 24.2 s/veh
            Assert.Equal(619, moe.mMOEStops);                                   // 760 (1 - 46/90) / (1 - 0.783 * 46/90) = 760 * 0.815
            // The yellow cutoff is volume times yellow over cycle: 760 × 3.5 / 90 ≈ 29.56.
            Assert.Equal(760 * 3.5 / 90, moe.yellowCutoff, 3);
            Assert.Equal(0, moe.unservedVehs);
            CoreApproach app = eb.LaneGroupApproach();
            // Distance is the approach's input link length times the volume.
            Assert.Equal(app.InputApproachLinkDistance() * 760.0, moe.dist, 3);
            Assert.True(moe.travelTime > moe.delayPerc && moe.fuel > 0);

            // the report totals: replacing (bAdd false) after a clear, adding otherwise
            eb.UpdateMoeReportInfo(moe, true, false);
            // Adding the same lane group again doubles the totals: 760 + 760 vehicles and 619 +
            // 619 stops.
            Assert.Equal(1520, moe.unVolume);
            Assert.Equal(1238, moe.mMOEStops);
        }
    
        // SynPhasesModel.TryGetPhaseGlyphs, the arrows of the splits-and-phases picture and the phase report column.
        [Fact]
        public void PhaseGlyphsAreItsLaneGroupsOrItsPedestrianHold()
        {
            SynSignal sig = Build();
            var plan = (SynTimePlan)sig.mSignalTimePlan;

            // Phase 2 serves only the eastbound through group, so one glyph comes back, together
            // with node 1, the signal.
            Assert.True(SynPhasesModel.TryGetPhaseGlyphs(plan, 0, 2, true, out var glyphs, out int node));
            PhaseGlyph g = Assert.Single(glyphs);
            Assert.False(g.Permitted);
            Assert.Equal(1, node);
            // Phase 3 has no lane group and no hold, so the lookup fails.
            Assert.False(SynPhasesModel.TryGetPhaseGlyphs(plan, 0, 3, true, out _, out _));

            // A pedestrian hold entry of 3 alone makes phase 3 return a single glyph, but only
            // when the last argument is true.
            plan.timePlanScenario.mTimePlanPedHoldPhases[1, 0] = 3;
            Assert.True(SynPhasesModel.TryGetPhaseGlyphs(plan, 0, 3, true, out glyphs, out _));
            Assert.Equal(15, Assert.Single(glyphs).GlyphId);
            Assert.False(SynPhasesModel.TryGetPhaseGlyphs(plan, 0, 3, false, out _, out _));
        }
    }
}
