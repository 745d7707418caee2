/*
 * Handles form events for the pedestrian presenter. Its Presenter property casts the base class's
 * _presenter to HCM6thPedPresenter for typed access.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Common;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thPedEventHandler : PropFormEventHandler
    {
        private HCM6thPedPresenter Presenter => (HCM6thPedPresenter)_presenter;

        public HCM6thPedEventHandler(HCM6thPedPresenter presenter) : base(presenter) { }
    }
}
