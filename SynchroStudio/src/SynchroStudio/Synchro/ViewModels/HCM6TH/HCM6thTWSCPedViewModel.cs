/*
 * Serves a property form by passing each crosswalk and approach property, read or written, to an
 * HCM6thTWSCPedPresenter, and keeps no state of its own. The constructor creates the presenter
 * around this view model and gives it to an HCM6thTWSCPedEventHandler, so both share one
 * presenter. UpdateAllDynamicComboValues is also passed on to that presenter.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thTWSCPedViewModel: PropFormViewModel
    {
        /// <summary>
        /// Casts the inherited _presenter on each read. Because of the order of steps in the
        /// constructor, it is already set when the event handler is built.
        /// </summary>
        private HCM6thTWSCPedPresenter Presenter => (HCM6thTWSCPedPresenter) _presenter;
        public HCM6thTWSCPedEventHandler EventHandler => (HCM6thTWSCPedEventHandler) _eventHandler;
        public HCM6thTWSCPedViewModel()
        {
            // This must come before the handler is created, since the handler receives Presenter,
            // which would be null if _presenter were not yet assigned.
            _presenter = new HCM6thTWSCPedPresenter(this);
            _eventHandler = new HCM6thTWSCPedEventHandler(Presenter);

        }
        public int IntersectionLaneId
        {
            get => Presenter.IntersectionLaneId;
            set => Presenter.IntersectionLaneId = value;
        }
        public string ApprMedianPresent
        {
            get => Presenter.ApprMedianPresent;
            set => Presenter.ApprMedianPresent = value;
        }

        public bool CrosswalkLength_Flag
        {
            get => Presenter.CrosswalkLength_Flag;
            set => Presenter.CrosswalkLength_Flag = value;
        }

        public int CWLength
        {
            get => Presenter.CWLength;
            set => Presenter.CWLength = value;
        }

        public string CWLanes
        {
            get => Presenter.CWLanes;
            set => Presenter.CWLanes = value;
        }
        public string CWVehVol
        {
            get => Presenter.CWVehVol;
            set => Presenter.CWVehVol = value;
        }

        /// <summary>
        /// CWYieldRate and CWPedVol are short rather than int, so bindings to them carry the
        /// narrower range of -32768 to 32767.
        /// </summary>
        public short CWYieldRate
        {
            get => Presenter.CWYieldRate;
            set => Presenter.CWYieldRate = value;
        }
        public bool CWPedPlatooning
        {
            get => Presenter.CWPedPlatooning;
            set => Presenter.CWPedPlatooning = value;
        }

        public short CWPedVol
        {
            get => Presenter.CWPedVol;
            set => Presenter.CWPedVol = value;
        }

        public string CWGroupCritHdwy
        {
            get => Presenter.CWGroupCritHdwy;
            set => Presenter.CWGroupCritHdwy = value;
        }

        public string CWCritHdwy
        {
            get => Presenter.CWCritHdwy;
            set => Presenter.CWCritHdwy = value;
        }

        public string CWProbBlockedLane
        {
            get => Presenter.CWProbBlockedLane;
            set => Presenter.CWProbBlockedLane = value;
        }

        public string CWDelayForAdqGap
        {
            get => Presenter.CWDelayForAdqGap;
            set => Presenter.CWDelayForAdqGap = value;
        }
        public string CWProbDelayedCrossing
        {
            get => Presenter.CWProbDelayedCrossing;
            set => Presenter.CWProbDelayedCrossing = value;
        }

        public string CWAvgPedDelay
        {
            get => Presenter.CWAvgPedDelay;
            set => Presenter.CWAvgPedDelay = value;
        }
        public string ApprTotalDelay
        {
            get => Presenter.ApprTotalDelay;
            set => Presenter.ApprTotalDelay = value;
        }

        public string ApprLOS
        {
            get => Presenter.ApprLOS;
            set => Presenter.ApprLOS = value;
        }

        /// <summary>
        /// The presenter is treated as PropFormPresenterBase to call that type's
        /// UpdateAllDynamicComboValues. The view model adds no logic of its own to the refresh.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            ((PropFormPresenterBase) Presenter).UpdateAllDynamicComboValues();
        }
    }
}
