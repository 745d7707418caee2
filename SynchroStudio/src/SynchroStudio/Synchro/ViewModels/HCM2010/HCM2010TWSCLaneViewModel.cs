/*
 * View model behind the HCM 2010 two-way-stop-control lane form. It exposes the TWSC input record,
 * the lane being shown and that lane's computed capacity, v/c ratio, delay, LOS and
 * 95th-percentile queue. The constructor creates the lane presenter bound to this view model and
 * then an event handler bound to that presenter. Every property passes straight through to the
 * presenter.
 */
using System;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010TWSCLaneViewModel: PropFormViewModel
    {
        private HCM2010TWSCLanePresenter Presenter => (HCM2010TWSCLanePresenter) _presenter;

        public HCM2010TWSCLaneEventHandler EventHandler => (HCM2010TWSCLaneEventHandler) _eventHandler;

        public HCM2010TWSCLaneViewModel() : base()
        {

            _presenter = new HCM2010TWSCLanePresenter(this);

            // This needs the presenter assigned on the line above; the Presenter cast would
            // otherwise hand the handler null.
            _eventHandler = new HCM2010TWSCLaneEventHandler(this.Presenter);
            
        }

        /// <summary>
        /// Setting this replaces the whole TWSC input record the presenter reads from.
        /// </summary>
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC
        {
            get => Presenter.HCMInPtrTWSC;
            set => Presenter.HCMInPtrTWSC = value;
        }
        public int IntersectionLaneId
        {
            get => Presenter.IntersectionLaneId;
            set => Presenter.IntersectionLaneId = value;
        }
        public string Capacity
        {
            get => Presenter.Capacity;
            set => Presenter.Capacity = value;
        }

        public string HCMLaneVCRatio
        {
            get => Presenter.HCMLaneVCRatio;
            set => Presenter.HCMLaneVCRatio = value;
        }
        public string HCMControlDelay
        {
            get => Presenter.HCMControlDelay;
            set => Presenter.HCMControlDelay = value;
        }
        public string HCMLaneLOS
        {
            get => Presenter.HCMLaneLOS;
            set => Presenter.HCMLaneLOS = value;
        }
        public string HCM95thPercQue
        {
            get => Presenter.HCM95thPercQue;
            set => Presenter.HCM95thPercQue = value;
        }

        /// <summary>
        /// Empty override, so refreshing dynamic combos on this form does nothing.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {

        }

    }
}
