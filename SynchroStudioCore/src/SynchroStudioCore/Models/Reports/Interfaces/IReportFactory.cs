using SynchroStudioCore.Models.Reports.Enums;

namespace SynchroStudioCore.Models.Reports.Interfaces
{
    //Factory for creating instances of IReportDOMGenerator based on the report type to handle the differences between operational and planning reports.
    public interface IReportFactory
    {
        /// <summary>
        /// Callers get a generator by ReportType instead of constructing one themselves.
        /// </summary>
        IReportDOMGenerator CreateReportGenerator(ReportType reportType);
    }
}
