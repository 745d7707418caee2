/*
 * Node-level event handler for the pedestrian node presenter. It exposes the stored _presenter
 * through a Presenter property cast to that type.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Common;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thPedNodeEventHandler : NodeEventHandler
    {
        private HCM6thPedNodePresenter Presenter => (HCM6thPedNodePresenter)_presenter;

        public HCM6thPedNodeEventHandler(HCM6thPedNodePresenter presenter) : base(presenter) { }
    }
}
