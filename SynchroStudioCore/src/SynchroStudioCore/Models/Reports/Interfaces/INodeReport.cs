/*
 * A report DOM generator bound to one CoreNode, which can be set after creation.
 */
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.Reports.Interfaces
{
    public interface INodeReport : IReportDOMGenerator
    {
        CoreNode Node { get; set; }
    }
}
