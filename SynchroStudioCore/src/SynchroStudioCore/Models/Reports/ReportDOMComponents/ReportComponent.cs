/*
 * Base of the report tree. Each node names its kind and, through Accept, calls the IReportRenderer
 * method for its own type.
 */
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;

namespace SynchroStudioCore.Models.Reports.ReportDOMComponents
{
    public abstract class ReportComponent : IReportRenderable
    {
        public abstract ReportComponentType ComponentType { get; }
        public abstract void Accept(IReportRenderer renderer);
    }
}
