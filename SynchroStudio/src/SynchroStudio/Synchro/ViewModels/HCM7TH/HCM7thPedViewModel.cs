/*
 * Exposes the fields of one HCM 7th signalized pedestrian crosswalk record to a property form by
 * forwarding every get and set to an HCM7thPedPresenter that the constructor creates. The view
 * model stores no values of its own. Each read returns the presenter's current value and each
 * write is handed straight on, so any checks or recalculation happen in the presenter. The
 * properties cover the record itself, the crosswalk, its left and right corners, and vehicle flows
 * across the walk.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thPedViewModel : PropFormViewModel
    {
        /// <summary>
        /// The cast runs on every read and holds because the constructor stores an
        /// HCM7thPedPresenter in _presenter.
        /// </summary>
        private HCM7thPedPresenter Presenter => (HCM7thPedPresenter)_presenter;
        public HCM7thPedEventHandler EventHandler => (HCM7thPedEventHandler)_eventHandler;
        public HCM7thPedViewModel() : base()
        {
            // The presenter is assigned first because the event handler is built from Presenter,
            // which reads _presenter; in the other order the handler would get null.
            this._presenter = new HCM7thPedPresenter(this);
            this._eventHandler = new HCM7thPedEventHandler(Presenter);
        }

        #region State
        /// <summary>
        /// The record lives on the presenter: assigning it here hands the presenter a new record,
        /// and reading it returns the one the presenter currently holds.
        /// </summary>
        public HCM7th_SignalPed HCM7thPed
        {
            set { Presenter.HCM7thPed = value; }
            get { return Presenter.HCM7thPed; }
        }

        /// <summary>
        /// Crosswalk length is passed as an Overridable, unlike the plain integer width below, and
        /// the view model hands it on without unwrapping it.
        /// </summary>
        public Overridable CrosswalkLength
        {
            set { Presenter.CrosswalkLength = value; }
            get { return Presenter.CrosswalkLength; }
        }

        public int CrosswalkWidth
        {
            set { Presenter.CrosswalkWidth = value; }
            get { return Presenter.CrosswalkWidth; }
        }

        /// <summary>
        /// There is no setter, so the form can show crossed lanes here but cannot change them.
        /// </summary>
        public Overridable CrossedLanes => Presenter.CrossedLanes;

        public int RTIslands
        {
            set { Presenter.RTIslands = value; }
            get { return Presenter.RTIslands; }
        }

        /// <summary>
        /// Control type and phase are plain integers here, and any mapping to names or phase
        /// numbers happens in the presenter.
        /// </summary>
        public int ControlType
        {
            set { Presenter.ControlType = value; }
            get { return Presenter.ControlType; }
        }

        public int Phase
        {
            set { Presenter.Phase = value; }
            get { return Presenter.Phase; }
        }

        public int EffectiveWalk
        {
            set { Presenter.EffectiveWalk = value; }
            get { return Presenter.EffectiveWalk; }
        }

        public int CrosswalkCirculationArea
        {
            set { Presenter.CrosswalkCirculationArea = value; }
            get { return Presenter.CrosswalkCirculationArea; }
        }

        /// <summary>
        /// The circulation code, compliance code and crosswalk LOS are strings exactly as the
        /// presenter supplies them, and no formatting happens here.
        /// </summary>
        public string CrosswalkCirculationCode
        {
            set { Presenter.CrosswalkCirculationCode = value; }
            get { return Presenter.CrosswalkCirculationCode; }
        }

        public int PedestrianDelay
        {
            set { Presenter.PedestrianDelay = value; }
            get { return Presenter.PedestrianDelay; }
        }

        public string PedestrianComplianceCode
        {
            set { Presenter.PedestrianComplianceCode = value; }
            get { return Presenter.PedestrianComplianceCode; }
        }

        /// <summary>
        /// The integer score and the LOS string are separate properties, and nothing in this class
        /// derives one from the other.
        /// </summary>
        public int PedestrianCrosswalkScore
        {
            set { Presenter.PedestrianCrosswalkScore = value; }
            get { return Presenter.PedestrianCrosswalkScore; }
        }

        public string PedestrianCrosswalkLOS
        {
            set { Presenter.PedestrianCrosswalkLOS = value; }
            get { return Presenter.PedestrianCrosswalkLOS; }
        }

        public int LeftCornerOutPedVolume
        {
            set { Presenter.LeftCornerOutPedVolume = value; }
            get { return Presenter.LeftCornerOutPedVolume; }
        }

        /// <summary>
        /// Corner sizes A and B, radius R and RightCornerArea are forwarded independently, and
        /// nothing here ties the area to A, B or R, so any link between them lies in the presenter.
        /// </summary>
        public int RightCornerSizeA
        {
            set { Presenter.RightCornerSizeA = value; }
            get { return Presenter.RightCornerSizeA; }
        }

        public int RightCornerSizeB
        {
            set { Presenter.RightCornerSizeB = value; }
            get { return Presenter.RightCornerSizeB; }
        }

        public int RightCornerR
        {
            set { Presenter.RightCornerR = value; }
            get { return Presenter.RightCornerR; }
        }

        public Overridable RightCornerArea
        {
            set { Presenter.RightCornerArea = value; }
            get { return Presenter.RightCornerArea; }
        }

        public int RightCornerOutPedVolume
        {
            set { Presenter.RightCornerOutPedVolume = value; }
            get { return Presenter.RightCornerOutPedVolume; }
        }

        public int RightCornerSidewalkVolume
        {
            set { Presenter.RightCornerSidewalkVolume = value; }
            get { return Presenter.RightCornerSidewalkVolume; }
        }

        /// <summary>
        /// The three vehicle flows that cross the walk are forwarded one by one, with no combined
        /// total kept here.
        /// </summary>
        public int WalkExitPermLTurnVehFlow
        {
            set { Presenter.WalkExitPermLTurnVehFlow = value; }
            get { return Presenter.WalkExitPermLTurnVehFlow; }
        }

        public int WalkExitPermRTurnVehFlow
        {
            set { Presenter.WalkExitPermRTurnVehFlow = value; }
            get { return Presenter.WalkExitPermRTurnVehFlow; }
        }

        public int WalkEnterRTORVehFlow
        {
            set { Presenter.WalkEnterRTORVehFlow = value; }
            get { return Presenter.WalkEnterRTORVehFlow; }
        }

        /// <summary>
        /// Area per pedestrian is an integer, while the quality of service beside it is a string.
        /// </summary>
        public int RightCornerAreaPerPed
        {
            set { Presenter.RightCornerAreaPerPed = value; }
            get { return Presenter.RightCornerAreaPerPed; }
        }


        public string RightCornerQualityOfService
        {
            set { Presenter.RightCornerQualityOfService = value; }
            get { return Presenter.RightCornerQualityOfService; }
        }

        /// <summary>
        /// The 85th percentile speed is passed as an Overridable, like crosswalk length and corner
        /// area.
        /// </summary>
        public Overridable Veh85thPercentileSpeed
        {
            set { Presenter.Veh85thPercentileSpeed = value; }
            get { return Presenter.Veh85thPercentileSpeed; }
        }

        #endregion

    }
}
