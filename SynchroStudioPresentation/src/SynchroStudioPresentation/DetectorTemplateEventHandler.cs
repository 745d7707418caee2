/*
 * Supplies enable checks for a detector-template form, reading the template that the presenter's
 * TemplateId selects in Network.detectTemplates.
 */
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.ImpExpNodeData;
using SynchroStudioCore.ImpExpLaneGroupData;
using SynchroStudioCore.ImpExpTimeplanData;
using SynchroStudioCore.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;

namespace SynchroStudioPresentation
{
    public class DetectorTemplateEventHandler : PropFormEventHandlerBase
    {
        private DetectorTemplatePresenter Presenter => (DetectorTemplatePresenter)_presenter;

        public DetectorTemplateEventHandler(DetectorTemplatePresenter presenter) : base(presenter)
        {
        }

        public bool DisableIfNoDetectorInTemplate(int detectorId)
        {
            // True only when detectorId is at most the selected template's mDetectsNumber.
            // TemplateId is used directly as the array index, so it must be in range.
            return Presenter != null && !(detectorId > Presenter.Network.detectTemplates[Presenter.TemplateId].mDetectsNumber);
        }

        public bool DisableIfNotFirstDetector(int detectorId)
        {
            // True only for id 1 when the selected template has at least one detector.
            return DisableIfNoDetectorInTemplate(detectorId) && detectorId == 1;
        }

    }
}
