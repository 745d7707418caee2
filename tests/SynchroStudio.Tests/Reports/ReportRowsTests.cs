using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Reports
{
    // The row/column image the report writers fill (SIM_ReportRows, base of TReportImage/TSReportImage), in the order
    // the writers use it: row titles as the first column, then one column per lane group or approach.
    public class ReportRowsTests
    {
        [Fact]
        public void TitlesThenColumnsMakeOneMarkedLinePerRow()
        {
            var rows = new SIM_ReportRows();
            // Clear before building so the image starts with no rows or columns.
            rows.Clear();
            rows.NoColumnHeader();
            rows.StartNewSection();
            rows.AddRowString("Traffic Volume (vph)");
            rows.AddRowString("v/c Ratio");
            rows.SetSectionBottom();
            rows.FinishFirstColumn();

            foreach (var (volume, vc) in new[] { (120, 0.456), (340, 9999d) })
            {
                rows.StartColumn();
                // Each column starts again at the section's first row, so its values line up with
                // the titles.
                rows.SetCurFirstRow();
                rows.AddRowInteger(volume);
                // Two decimals: 0.456 prints as 0.46.
                rows.AddRowFloatErr(vc, 2);
            }

            Assert.Equal(2, rows.UsedRows());
            Assert.Equal("Traffic Volume (vph)\u0006\u0006120\u0006340", rows.mRowStrings[0]);
            // a value the engine could not compute (9999) prints as Err
            Assert.Equal("v/c Ratio\u0006\u00060.46\u0006Err", rows.mRowStrings[1]);
        }
    }
}
