/*
 * Backs the property form for HCM7th TWSC pedestrian crossing data. The constructor creates an
 * HCM7thTWSCPedPresenter and an HCM7thTWSCPedEventHandler over it, and every property is a plain
 * pass-through to that presenter. The view model stores nothing and checks nothing, so ranges,
 * defaults and any recalculation of results belong to the presenter. Inputs such as flags, lengths
 * and volumes keep their own numeric or bool types, while computed values such as CWAvgPedDelay,
 * ApprLOS and PedCrossingLOS cross this layer as strings.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thTWSCPedViewModel : PropFormViewModel
    {
        new private HCM7thTWSCPedPresenter Presenter => (HCM7thTWSCPedPresenter)_presenter;

        new public HCM7thTWSCPedEventHandler EventHandler => (HCM7thTWSCPedEventHandler)_eventHandler;

        public HCM7thTWSCPedViewModel() :
          base()
        {
            // The presenter is stored before the handler is created from the Presenter property,
            // which casts _presenter.
            _presenter = new HCM7thTWSCPedPresenter(this as IInvokeNotifyPropertyChanged);
            _eventHandler = new HCM7thTWSCPedEventHandler(Presenter);
        }

        public int IntersectionLaneId
        {
            get => Presenter.IntersectionLaneId;
            set => Presenter.IntersectionLaneId = value;
        }

        /// <summary>
        /// ApprMedianPresent is a string, not a bool like the crosswalk flags that follow.
        /// </summary>
        public string ApprMedianPresent
        {
            get => Presenter.ApprMedianPresent;
            set => Presenter.ApprMedianPresent = value;
        }

        public bool CWMarked
        {
            get => Presenter.CWMarked;
            set => Presenter.CWMarked = value;
        }

        public bool CWRRFBeacon
        {
            get => Presenter.CWRRFBeacon;
            set => Presenter.CWRRFBeacon = value;
        }

        /// <summary>
        /// This view model sets the flag and KFactor independently; any link between them is up to
        /// the presenter.
        /// </summary>
        public bool KFactor_Flag
        {
            get => Presenter.KFactor_Flag;
            set => Presenter.KFactor_Flag = value;
        }

        public float KFactor
        {
            get => Presenter.KFactor;
            set => Presenter.KFactor = value;
        }

        /// <summary>
        /// This flag is paired with CWLength in the same way as KFactor_Flag with KFactor, as two
        /// separate pass-throughs.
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
        /// This is a short, so values outside -32768 to 32767 cannot be stored through this
        /// property.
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

        /// <summary>
        /// This is also a short, unlike the string-typed CWVehVol.
        /// </summary>
        public short CWPedVol
        {
            get => Presenter.CWPedVol;
            set => Presenter.CWPedVol = value;
        }

        /// <summary>
        /// This and the following properties through PedCrossingLOS are strings, and the view model
        /// passes the text on without parsing.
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

        public string AvgProbDissPeds
        {
            get => Presenter.AvgProbDissPeds;
            set => Presenter.AvgProbDissPeds = value;
        }

        public string PedCrossingLOS
        {
            get => Presenter.PedCrossingLOS;
            set => Presenter.PedCrossingLOS = value;
        }
    }
}
