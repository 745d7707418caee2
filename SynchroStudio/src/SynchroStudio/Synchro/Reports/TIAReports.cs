using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace SynchroStudio.Synchro.Reports
{
    // The TIA reports that TfrmTIAReport fills and shows (designer reports in the original). Both have the seven
    // header texts Text1..Text7 (the report header's lines).
    public static class TIAReportParameters
    {
        /// <summary>
        /// Adds the header parameters Text1 to Text7, each starting as an empty string. A second
        /// call on the same report would add another set with the same names.
        /// </summary>
        public static void AddHeaderTexts(XtraReport aReport)
        {
            for (int i = 1; i <= 7; i++)
            {
                aReport.Parameters.Add(new Parameter { Name = "Text" + i, Value = string.Empty });
            }
        }
    }

    /// <summary>Driveways of the included developments (band DrivewaysBand), each with its trips per origin (band ViewTripsBand).</summary>
    public class DrivewayReport : XtraReport
    {
        public DrivewayReport()
        {
            Name = nameof(DrivewayReport);
            TIAReportParameters.AddHeaderTexts(this);
            // ViewTripsBand is nested inside DrivewaysBand, so the trips repeat under each
            // driveway rather than once for the report.
            var driveways = new DetailReportBand { Name = "DrivewaysBand" };
            driveways.Bands.Add(new DetailReportBand { Name = "ViewTripsBand" });
            Bands.Add(driveways);
        }
    }

    /// <summary>The impacted intersections (its data: the nodes of the routes that are neither origins nor driveways).</summary>
    public class ImpactedReport : XtraReport
    {
        public ImpactedReport()
        {
            Name = nameof(ImpactedReport);
            TIAReportParameters.AddHeaderTexts(this);
        }
    }
}
