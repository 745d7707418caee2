/*
 * Packages a node's validation errors into a report document made of one validation-errors
 * component.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;
using SynchroStudioCore.Models.Reports.ReportDOMComponents;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.Reports.ReportModels
{
    public class ErrorReportModel : INodeReport, IReportDOMGenerator
    {
        public CoreNode Node { get; set; }

        public List<ReportValidationError> ValidationErrors { get; set; }

        public ReportDocument GenerateReport(ReportConfiguration reportConfiguration)
        {
            // The collection initializer calls Add on the ReportComponents list that
            // ReportDocument already holds, so that list must exist after construction.
            return new ReportDocument
            {
                ReportComponents =
                {
                    new ReportValidationErrorsComponent(ValidationErrors)
                }
            };
        }
    }
}
