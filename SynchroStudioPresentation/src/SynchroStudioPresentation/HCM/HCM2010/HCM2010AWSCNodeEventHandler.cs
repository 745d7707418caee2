/*
 * Event handler for the all-way-stop node form, exposing the base handler's presenter cast to
 * HCM2010AWSCNodePresenter through Presenter.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public partial class HCM2010AWSCNodeEventHandler : NodeEventHandler
    {
        private HCM2010AWSCNodePresenter Presenter => (HCM2010AWSCNodePresenter)_presenter;

        public HCM2010AWSCNodeEventHandler(HCM2010AWSCNodePresenter presenter)
            : base(presenter)
        {
        }
    }
}
