/*
 * Report node wrapping a list of validation errors for the renderer. The list is stored as given,
 * and the public setter lets it be replaced after construction. Accept calls
 * RenderValidationErrors.
 */
using System.Collections.Generic;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;

namespace SynchroStudioCore.Models.Reports.ReportDOMComponents
{
    public class ReportValidationErrorsComponent : ReportComponent
    {
        #region fields

        public override ReportComponentType ComponentType => ReportComponentType.ValidationErrors;
        public IReadOnlyList<ReportValidationError> ValidationErrors { get; set; }

        #endregion

        public ReportValidationErrorsComponent(IReadOnlyList<ReportValidationError> validationErrors)
        {
            ValidationErrors = validationErrors;
        }

        public override void Accept(IReportRenderer renderer)
        {
            renderer.RenderValidationErrors(this);
        }
    }
}
