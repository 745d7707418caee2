/*
 * Event handler for the all-way-stop movement form; Presenter casts the base handler's presenter
 * reference to HCM2010AWSCMovementPresenter.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010AWSCMovementEventHandler : PropFormEventHandler
    {
        private HCM2010AWSCMovementPresenter Presenter => (HCM2010AWSCMovementPresenter)_presenter;
        public HCM2010AWSCMovementEventHandler(HCM2010AWSCMovementPresenter presenter)
            : base(presenter)
        {
        }
    }
}
