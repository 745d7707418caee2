/*
 * Event handler for the roundabout node form that adds only a typed Presenter accessor; all other
 * behaviour comes from NodeEventHandler.
 */
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public class HCM7thRoundaboutNodeEventHandler : NodeEventHandler
    {
        private HCM7thRoundaboutNodePresenter Presenter => (HCM7thRoundaboutNodePresenter)_presenter;

        public HCM7thRoundaboutNodeEventHandler(HCM7thRoundaboutNodePresenter presenter) : base(presenter)
        {
        }
    }
}
