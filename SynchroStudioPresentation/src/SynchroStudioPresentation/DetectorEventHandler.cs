/*
 * Supplies enable and validity checks for a detector form, reading the lane group held by its
 * DetectorPresenter.
 */
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;

namespace SynchroStudioPresentation
{
    public class DetectorEventHandler : PropFormEventHandler
    {
        private DetectorPresenter Presenter => (DetectorPresenter)_presenter;

        public DetectorEventHandler(DetectorPresenter presenter) : base(presenter)
        {
        }

        /// <summary>
        /// Returns true only when the presenter and lane group exist and detectorId is at most
        /// mDetectsNumber. For example, with 3 detectors, ids 1 to 3 give true and 4 gives false.
        /// </summary>
        public bool DisableIfNoDetectorInLane(int detectorId)
        {
            return Presenter != null && Presenter.LaneGroup != null && !(detectorId > Presenter.LaneGroup.mDetectsNumber);
        }

        public bool DisableIfNotFirstDetector(int detectorId)
        {
            // True only for id 1, and only when the lane group has at least one detector.
            return DisableIfNoDetectorInLane(detectorId) && detectorId == 1;
        }

        /// <summary>
        /// Returns false only when a lane group exists and its extend setting is not the default;
        /// with no presenter or lane group the value counts as valid.
        /// </summary>
        public bool ExtendSwitchPhaseValueValid()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                if (!Presenter.LaneGroup.IsExtendDefault()) return false;
            }

            return true;
        }
    }
}
