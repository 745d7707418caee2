/*
 * Produces several report documents one at a time through awaited GetNext calls, each wrapped in a
 * Result. Reset lets the sequence start over, and Dispose releases the generator.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.ReportDOMComponents;
using System;
using System.Threading.Tasks;

namespace SynchroStudioCore.Models.Reports.Interfaces
{
    public interface IAsyncMultiReportsGenerator : IDisposable
    {
        Task<Result<ReportDocument>> GetNext();

        void Reset();
    }
}
