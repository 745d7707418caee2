/*
 * Handles form events for the bicycle presenter. Its Presenter property casts the base class's
 * _presenter to HCM6thBicyclePresenter, so bicycle members can be reached without casting at each
 * use.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Common;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thBicycleEventHandler : PropFormEventHandler
    {
        private HCM6thBicyclePresenter Presenter => (HCM6thBicyclePresenter)_presenter;

        public HCM6thBicycleEventHandler(HCM6thBicyclePresenter presenter) : base(presenter) { }
    }
}
