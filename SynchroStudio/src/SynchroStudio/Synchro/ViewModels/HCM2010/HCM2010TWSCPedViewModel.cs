/*
 * View model behind the HCM 2010 two-way-stop-control pedestrian crossing form. It carries
 * crosswalk inputs such as length, lanes, vehicle volume, yield rate, platooning and pedestrian
 * volume, along with computed headways, blocking probability, delays and approach LOS. The
 * constructor creates the pedestrian presenter bound to this view model and then an event handler
 * bound to that presenter. Every property forwards to that presenter unchanged. Unlike the lane
 * and roundabout forms, it passes combo refreshes on to the presenter.
 */
using System;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010TWSCPedViewModel: PropFormViewModel
    {
        private HCM2010TWSCPedPresenter Presenter => (HCM2010TWSCPedPresenter) _presenter;

        public HCM2010TWSCPedEventHandler EventHandler => (HCM2010TWSCPedEventHandler) _eventHandler;

        public HCM2010TWSCPedViewModel() : base()
        {

            _presenter = new HCM2010TWSCPedPresenter(this);

            // The presenter has to exist before this line, because Presenter casts the _presenter
            // field that the previous line sets.
            _eventHandler = new HCM2010TWSCPedEventHandler(this.Presenter);
            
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
        /// <summary>
        /// The flag and CWLength are separate pass-throughs; this view model does not tie one to
        /// the other.
        /// </summary>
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
        /// Yield rate and pedestrian volume are shorts, not ints, so values above 32767 cannot be
        /// held at this layer.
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
        /// <summary>
        /// The computed results from here down are strings, so the presenter decides their
        /// formatting and rounding.
        /// </summary>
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
        /// Casts to PropFormPresenterBase so the base presenter's refresh is the one called. This
        /// view model keeps no combo state of its own.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            ((PropFormPresenterBase)Presenter).UpdateAllDynamicComboValues();
        }
    }
}
