/*
 * Node-level event handler for the bicycle node presenter. Apart from the constructor, its only
 * member is a Presenter property that casts the stored _presenter to that presenter type.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thBicycleNodeEventHandler : NodeEventHandler
    {
        private HCM6thBicycleNodePresenter Presenter => (HCM6thBicycleNodePresenter)_presenter;

        public HCM6thBicycleNodeEventHandler(HCM6thBicycleNodePresenter presenter) : base(presenter) { }
    }
}
