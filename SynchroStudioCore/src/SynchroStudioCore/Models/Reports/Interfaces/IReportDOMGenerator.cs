using SynchroStudioCore.Models.Reports.ReportDOMComponents;

namespace SynchroStudioCore.Models.Reports.Interfaces
{
    //Interface used to handle the differences between operational and planning reports.
    public interface IReportDOMGenerator
    {
        /// <summary>
        /// Builds the whole ReportDocument from one configuration; IReportRenderer then walks the
        /// result.
        /// </summary>
        ReportDocument GenerateReport(ReportConfiguration reportConfiguration);
    }
}
