/*
 * Declares one render method per report component type, each taking the concrete component so a
 * renderer handles every kind separately; components reach a renderer through
 * IReportRenderable.Accept.
 */
using SynchroStudioCore.Models.Reports.ReportDOMComponents;

namespace SynchroStudioCore.Models.Reports.Interfaces
{
    //Interface used to implement the Visitor design pattern.
    public interface IReportRenderer
    {
        void RenderReportDocument(ReportDocument reportDocument);
        void RenderVerticalTableComponent(ReportVerticalTableComponent reportVerticalTableComponent);
        void RenderFootnotes(ReportFootnotesComponent footnotes);
        void RenderValidationErrors(ReportValidationErrorsComponent validationErrorsComponent);
    }
}
