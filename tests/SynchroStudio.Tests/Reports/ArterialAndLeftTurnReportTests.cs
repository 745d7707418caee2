using System;
using System.Globalization;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Reports
{
    // The values the report writer's permitted left, arterial LOS and coordinatability reports print (the writer
    // itself cannot leave the WPF project; its pieces hand these SynchroStudioCore routines the report's row image).
    public class ArterialAndLeftTurnReportTests
    {
        /// <summary>
        /// The order matches the rows DoLeftFactorReport fills. Asserts index mRowStrings by it: 0
        /// lane group, 1 cycle, 7 LT flow, 10 opposing flow, 27 fLT.
        /// </summary>
        private static readonly string[] LeftTitles =
        {
            "Lane Group", "Cycle Length (s)", "Actual Green", "Eff. Green", "Opp. Eff. Green", "Lanes", "Opp. Lanes",
            "Adj. LT Flow", "Prop Left Turns", "Prop LT Opp.", "Adj. Opp. Flow", "Total Lost Time", "LTC", "Volc", "Rpo",
            "gf", "qro", "gq", "gu", "n", "PTHo", "EL1", "PL", "fmin", "fm", "EL2", "Gdiff", "fLT"
        };

        // Supplemental Worksheet For Permitted Left Turns: the eastbound left of signal 2, permitted in phase 2
        // against the westbound 300 vph, fills one value under each of the report's 28 row titles.
        [Fact]
        public void PermittedLeftColumnPrintsTheLeftFactorUnderItsTitles()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            int eb = a.Sig(2).FindApproachIdFromNode(1);
            var left = (SynLaneGroup)a.Sig(2).GetLG(eb, DirectionEnum.LN_LEFT_TURN);
            left.mLaneGroupLanesNumber = 1;
            left.laneGroupScenario.mLaneGroupVolume = 100;
            // Permitted only, in phase 2, so CalcLeftFactor takes the permitted path.
            left.SetPhases(new int[0], new[] { 2 });
            // The out parameters carry the intermediates that are handed back to the report below.
            double flt = left.CalcLeftFactor(1.0, true, true, out LeftFactorParameters p);

            // Titles go in first. Then the section bottom, tabs and value column are set at the
            // first row, so each value lands beside its title.
            var rows = new SIM_ReportRows();
            rows.Clear();
            foreach (string title in LeftTitles)
            {
                rows.AddRowString(title);
            }
            rows.SetSectionBottom();
            rows.AddTabs6();
            rows.StartColumn();
            rows.SetCurFirstRow();
            left.DoLeftFactorReport(rows, p.PLT, p.GDiff, p.Cycle, p.VolLT, p.LTC, p.VolOp, p.LaneOp, p.LaneOpApp, p.VOCycle,
                p.Rpo, p.GActual, p.GEffective, p.Gf, p.Go, p.QRo, p.Gq, p.Gu, p.PL, p.EL1, p.FMin, p.FM, p.N, p.PropLeftOp, p.EL2, p.Flt);

            Assert.Equal(LeftTitles.Length, rows.UsedRows());
            Assert.Equal("Lane Group\u0006\u0006" + GrapHelpUnitUnit.MovementStr(eb, DirectionEnum.LN_LEFT_TURN), rows.mRowStrings[0]);
            Assert.Equal("Cycle Length (s)\u0006\u000690", rows.mRowStrings[1]);
            Assert.Equal("Adj. LT Flow\u0006\u0006100", rows.mRowStrings[7]);
            Assert.Equal("Adj. Opp. Flow\u0006\u0006300", rows.mRowStrings[10]);
            // fLT is printed with two decimals, invariant culture.
            Assert.Equal("fLT\u0006\u0006" + flt.ToString("F2", CultureInfo.InvariantCulture), rows.mRowStrings[27]);
            Assert.InRange(flt, 0.05, 0.99);
        }

        // Arterial Level of Service: the eastbound segment into signal 2 (1000 ft) and into signal 3: running time
        // from the link, the through movement's delay, and the arterial speed and LOS of class III (Exhibit 15-2).
        [Fact]
        public void ArterialSegmentsAddUpToTheArterialsSpeedAndLOS()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            int eb2 = a.Sig(2).FindApproachIdFromNode(1), eb3 = a.Sig(3).FindApproachIdFromNode(2);
            var seg = new SynTArtLOSInfo();
            var total = new SynTArtLOSInfo();
            // The total is cleared before segments are added to it.
            total.clear(false);

            seg.SetData(false, a.Sig(2), eb2, DirectionEnum.LN_THRU, 3);
            int dist = 0;
            Assert.Equal(a.Sig(2).GetTimeDistEx(eb2, ref dist, false), seg.runningTime10);
            Assert.Equal(1000, seg.distance);
            var di = new DelayInfo();
            ((SynLaneGroup)a.Thru(2, 1)).CalcLGDelays(ref di);
            // Signal delay is kept in tenths, rounded from seconds.
            Assert.Equal((int)Math.Round(di.mTotalDelay * 10), seg.signalDelay10);
            Assert.True(seg.signalDelay10 > 0);
            total.Add(seg);
            // The same seg is reused; SetData overwrites it for signal 3.
            seg.SetData(false, a.Sig(3), eb3, DirectionEnum.LN_THRU, 3);
            total.Add(seg);

            Assert.Equal(2000, total.distance);
            // Feet / 5280 gives miles and tenths / 36000 gives hours, e.g. 2000 ft = 0.38 mi.
            double speed = 2000 / 5280.0 / (total.TravelTime10() / 36000.0);
            Assert.Equal(speed, total.ArterialSpeed(), 6);
            // Class III speed thresholds, in mph.
            string expected = speed > 30 ? "A" : speed > 24 ? "B" : speed > 18 ? "C" : speed > 14 ? "D" : speed > 10 ? "E" : "F";
            Assert.Equal(expected, total.ArterialLOS());

            var rows = new SIM_ReportRows();
            rows.Clear();
            total.outputLine(rows);
            Assert.StartsWith("Total\t\tIII\u0006\u0006", rows.mRowStrings[0]);
            // Distance is printed as 0.38 mi and speed with one decimal.
            Assert.EndsWith("\u00060.38\u0006" + speed.ToString("F1", CultureInfo.InvariantCulture) + "\u0006" + expected, rows.mRowStrings[0]);
        }

        // The arterial's class (HCM 2000) from the speed its links allow, distance over travel time (tenths of a
        // second): 2 miles in 4 min is 30 mph, class III, or IV when the signals are closer than 660 ft.
        [Theory]
        [InlineData(10560, 2400, 4, 3)]
        [InlineData(10560, 2400, 20, 4)]
        [InlineData(10560, 2880, 4, 4)]
        [InlineData(10560, 1800, 4, 2)]
        [InlineData(10560, 1440, 4, 1)]
        [InlineData(10560, 0, 4, 4)]
        public void ArterialClassFollowsTheLinkSpeed(int dist, int time10, int segments, int expected)
        {
            // 10560 ft is 2 mi, and 2400 tenths is 4 min, giving 30 mph → III. Twenty segments
            // average 528 ft < 660 → IV. 2880 gives 25 mph → IV, 1800 gives 40 → II, 1440 gives 50
            // → I, and zero time gives IV.
            Assert.Equal(expected, SynTArtLOSInfo.FindArterialClass(dist, time10, segments, false));
        }

        // Coordinatability Factors at natural cycles (rptNat, the map's natural CFs pass this node and the next):
        // the link's cycle lengths are the signals' natural cycles; the current-cycle report keeps the timing's.
        [Fact]
        public void NaturalCoordinatabilityUsesTheNaturalCycles()
        {
            var a = new ArterialNetwork(new[] { 0, 800, 9000 });
            // Natural cycles must be computed for both signals before they are read.
            a.Net.CalcNatCycs(1);
            a.Net.CalcNatCycs(2);
            int east1 = a.Sig(1).FindApproachIdFromNode(2);
            int natural1 = a.Plan(1).timePlanScenario.mNaturalCycle, natural2 = a.Plan(2).timePlanScenario.mNaturalCycle;
            // 900 tenths is the timing's 90 s cycle.
            Assert.True(natural1 > 0 && natural1 < 900);

            // An empty set uses the current cycles; both flags use the natural ones.
            CoordFactorInfo current = a.Net.UpdateApproachCoordFactor(1, east1, default(SetOf<sHereOrThereEnum>));
            CoordFactorInfo natural = a.Net.UpdateApproachCoordFactor(1, east1,
                new SetOf<sHereOrThereEnum> { sHereOrThereEnum.SIM_USE_THIS_NODE, sHereOrThereEnum.SIM_USE_NEXT_NODE });

            Assert.Equal(900, current.cycleLength1);
            Assert.Equal(900, current.cycleLength2);
            Assert.Equal(new[] { natural1, natural2 }, new[] { natural.cycleLength1, natural.cycleLength2 });
            // The increase is the difference of the two natural cycles. Travel time does not
            // depend on which cycles are used.
            Assert.Equal(Math.Abs(natural1 - natural2), natural.cycleLengthIncrease);
            Assert.Equal(current.travelTime, natural.travelTime);
        }
    }
}
