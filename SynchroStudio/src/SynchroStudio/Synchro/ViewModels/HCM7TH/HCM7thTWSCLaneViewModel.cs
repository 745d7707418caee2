/*
 * Backs the property form for one TWSC lane under HCM 7th by forwarding each property to an
 * HCM7thTWSCLanePresenter that the constructor creates. The input record and the intersection lane
 * ID are set through it, and the lane results are carried as strings.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;

using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;

using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;


namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thTWSCLaneViewModel: PropFormViewModel
    {
        /// <summary>
        /// The cast holds because the constructor stores an HCM7thTWSCLanePresenter in _presenter.
        /// </summary>
        private HCM7thTWSCLanePresenter Presenter => (HCM7thTWSCLanePresenter) _presenter;
        public HCM7thTWSCLaneEventHandler EventHandler => (HCM7thTWSCLaneEventHandler) _eventHandler;
        public HCM7thTWSCLaneViewModel() : base()
        {
            // The presenter must be assigned before the event handler is built, because Presenter
            // reads _presenter.
            this._presenter = new HCM7thTWSCLanePresenter(this);
            this._eventHandler = new HCM7thTWSCLaneEventHandler(Presenter);
        }

        #region State

        /// <summary>
        /// The input record lives on the presenter, and this property only hands it over or reads
        /// it back.
        /// </summary>
        public HCM7th_InStructPtrTWSC HCMInPtrTWSC
        {
            set { Presenter.HCMInPtrTWSC = value; }
            get { return Presenter.HCMInPtrTWSC; }
        }

        /// <summary>
        /// The lane ID is forwarded unchecked, so any range check happens in the presenter.
        /// </summary>
        public int IntersectionLaneId
        {
            set { Presenter.IntersectionLaneId = value; }
            get { return Presenter.IntersectionLaneId; }
        }


        /// <summary>
        /// Capacity, v/c ratio, control delay, LOS and 95th percentile queue are all strings, so
        /// any formatting of the numbers is done by the presenter.
        /// </summary>
        public string Capacity
        {
            get { return Presenter.Capacity; }
            set { Presenter.Capacity = value; }
        }

        public string HCMLaneVCRatio
        {
            set { Presenter.HCMLaneVCRatio = value; }
            get { return Presenter.HCMLaneVCRatio; }
        }

        public string HCMControlDelay
        {
            set { Presenter.HCMControlDelay = value; }
            get { return Presenter.HCMControlDelay; }
        }

        public string HCMLaneLOS
        {
            set { Presenter.HCMLaneLOS = value; }
            get { return Presenter.HCMLaneLOS; }
        }

        public string HCM95thPercQue
        {
            set { Presenter.HCM95thPercQue = value; }
            get { return Presenter.HCM95thPercQue; }
        }

        /// <summary>
        /// The empty override means a combo refresh on this form does nothing.
        /// </summary>
        public override void UpdateAllDynamicComboValues() { }
#endregion

    }
}
