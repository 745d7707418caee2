using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Constants;
using Xunit;

namespace SynchroStudioTests.Reports
{
    // The lanes/volumes/timings row table (SynReportUnitUnit, read by the report writer as SynConstants.SIM_REPORT_ROW_INFO):
    // a row prints when its options meet the report's options (DoSetupRows), and the writer's DoAddData fills it by
    // its index.
    public class ReportRowTableTests
    {
        /// <summary>
        /// The labels of the rows that print for a report with these options: only rows 0 to drLast
        /// count, and a row prints when its option set and the report's share at least one option
        /// (the set product is not empty).
        /// </summary>
        private static string[] RowsOf(params TReportOptionsEnum[] options)
        {
            var reportOptions = new SetOf<TReportOptionsEnum>(options);
            return SynConstants.SIM_REPORT_ROW_INFO
                .Take(SynConstants.drLast + 1)
                .Where(row => (row.opts * reportOptions) != default(SetOf<TReportOptionsEnum>))
                .Select(row => row.lbl)
                .ToArray();
        }

        [Fact]
        public void ReportOptionsChooseTheRowsThatPrint()
        {
            string[] lanes = RowsOf(TReportOptionsEnum.irLaneInputs);
            // Lane rows keep their table order, so the first four labels pin that order; the
            // trailing spaces are part of the labels.
            Assert.Equal(new[] { "Lane Group", "Lane Configurations", "Ideal Flow (vphpl)", "Lane Width " }, lanes.Take(4));
            Assert.Contains("Link Distance ", lanes);
            Assert.DoesNotContain("Traffic Volume (vph)", lanes);

            string[] volumes = RowsOf(TReportOptionsEnum.irVolumeInputs, TReportOptionsEnum.irVolumeOutputs);
            Assert.Contains("Traffic Volume (vph)", volumes);
            Assert.Contains("Lane Group Flow (vph)", volumes);
            Assert.DoesNotContain("Lane Width ", volumes);

            // the rows the writer's DoAddData fills by number
            Assert.Equal("Queue Length 50th ", SynConstants.SIM_REPORT_ROW_INFO[121].lbl);
            // drLast is the last row RowsOf takes (Take(drLast + 1) includes it).
            Assert.Equal("Sign Control", SynConstants.SIM_REPORT_ROW_INFO[SynConstants.drLast].lbl);
        }

        [Fact]
        public void WithoutSkipUnusedOnlyDetectorRowsWaitForTheirDetector()
        {
            // DoRunReport: without irSkipUnused the skip set is TSkips; a row prints when its skip options meet it, so
            // only the rows of detectors 1 to 5 still need the detector itself (DoFindRelevantRows)
            string[] waiting = SynConstants.SIM_REPORT_ROW_INFO
                .Where(row => row.rSkipOpts != default(SetOf<TRowSkipOptionsEnum>)
                              && (row.rSkipOpts * SynConstants.TSkips) == default(SetOf<TRowSkipOptionsEnum>))
                .Select(row => row.lbl)
                .ToArray();
            // Changing a row's skip options changes this count: any row whose skip set misses
            // TSkips joins the waiting rows.
            Assert.Equal(27, waiting.Length);
            Assert.All(waiting, label => Assert.StartsWith("Detector ", label));
            // TReportTitles is indexed by the report type.
            Assert.Equal("Lanes and Geometrics", SynConstants.TReportTitles[(int)TReportType.rptInt2]);
        }
    }
}
