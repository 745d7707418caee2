/*
 * Binds the HCM 6th pedestrian property form to an HCM6thPedPresenter. The constructor creates the
 * presenter with this view model and then wraps it in an HCM6thPedEventHandler. From then on,
 * every property forwards its get and set to that presenter and stores nothing itself. The
 * properties cover crosswalk geometry and control, crosswalk results such as circulation area,
 * delay, score and level of service, the right corner's size, area and pedestrian volumes, vehicle
 * flows crossing the walk, and an 85th percentile vehicle speed.
 */
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thPedViewModel : PropFormViewModel
    {
        /// <summary>
        /// Casts the base class's _presenter on each access, so it gives a usable presenter only
        /// after the constructor has assigned an HCM6thPedPresenter.
        /// </summary>
        private HCM6thPedPresenter Presenter => (HCM6thPedPresenter)_presenter;
        public HCM6thPedEventHandler EventHandler => (HCM6thPedEventHandler)_eventHandler;

        public HCM6thPedViewModel()
        {
            // Created before the event handler, which receives this presenter and would otherwise
            // get null from the cast.
            _presenter = new HCM6thPedPresenter(this);
            _eventHandler = new HCM6thPedEventHandler(Presenter);
        }

        /// <summary>
        /// Gives the view direct access to the pedestrian record held by the presenter; assigning
        /// it passes a different record to the presenter's setter.
        /// </summary>
        public SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_SignalPed HCM6thPed
        {
            get => Presenter.HCM6thPed;
            set => Presenter.HCM6thPed = value;
        }

        /// <summary>
        /// Passed through in the presenter's Overridable type rather than converted to a plain
        /// number here; the other Overridable properties in this class are handled the same way.
        /// </summary>
        public SynchroStudioCore.Common.SupportClasses.Overridable CrosswalkLength
        {
            get { return Presenter.CrosswalkLength; }
            set { Presenter.CrosswalkLength = value; }
        }

        public int CrosswalkWidth
        {
            get { return Presenter.CrosswalkWidth; }
            set { Presenter.CrosswalkWidth = value; }
        }

        /// <summary>
        /// Read-only in this class: with no setter, the view can show the crossed lane value but
        /// cannot write it through this view model.
        /// </summary>
        public SynchroStudioCore.Common.SupportClasses.Overridable CrossedLanes
        {
            get { return Presenter.CrossedLanes; }
        }

        public int RTIslands
        {
            get { return Presenter.RTIslands; }
            set { Presenter.RTIslands = value; }
        }

        public int ControlType
        {
            get { return Presenter.ControlType; }
            set { Presenter.ControlType = value; }
        }

        public int Phase
        {
            get { return Presenter.Phase; }
            set { Presenter.Phase = value; }
        }

        public int EffectiveWalk
        {
            get { return Presenter.EffectiveWalk; }
            set { Presenter.EffectiveWalk = value; }
        }

        public int CrosswalkCirculationArea
        {
            get { return Presenter.CrosswalkCirculationArea; }
            set { Presenter.CrosswalkCirculationArea = value; }
        }

        /// <summary>
        /// The codes, LOS and quality-of-service values are strings, while the matching measures
        /// such as circulation area, delay and score are ints; this class converts none of them.
        /// </summary>
        public string CrosswalkCirculationCode
        {
            get { return Presenter.CrosswalkCirculationCode; }
            set { Presenter.CrosswalkCirculationCode = value; }
        }

        public int PedestrianDelay
        {
            get { return Presenter.PedestrianDelay; }
            set { Presenter.PedestrianDelay = value; }
        }

        public string PedestrianComplianceCode
        {
            get { return Presenter.PedestrianComplianceCode; }
            set { Presenter.PedestrianComplianceCode = value; }
        }

        public int PedestrianCrosswalkScore
        {
            get { return Presenter.PedestrianCrosswalkScore; }
            set { Presenter.PedestrianCrosswalkScore = value; }
        }

        public string PedestrianCrosswalkLOS
        {
            get { return Presenter.PedestrianCrosswalkLOS; }
            set { Presenter.PedestrianCrosswalkLOS = value; }
        }

        public int LeftCornerOutPedVolume
        {
            get { return Presenter.LeftCornerOutPedVolume; }
            set { Presenter.LeftCornerOutPedVolume = value; }
        }

        /// <summary>
        /// SizeA, SizeB and R are separate int inputs and RightCornerArea is its own Overridable
        /// property; nothing here derives the area from the sizes.
        /// </summary>
        public int RightCornerSizeA
        {
            get { return Presenter.RightCornerSizeA; }
            set { Presenter.RightCornerSizeA = value; }
        }

        public int RightCornerSizeB
        {
            get { return Presenter.RightCornerSizeB; }
            set { Presenter.RightCornerSizeB = value; }
        }

        public int RightCornerR
        {
            get { return Presenter.RightCornerR; }
            set { Presenter.RightCornerR = value; }
        }

        public SynchroStudioCore.Common.SupportClasses.Overridable RightCornerArea
        {
            get { return Presenter.RightCornerArea; }
            set { Presenter.RightCornerArea = value; }
        }

        public int RightCornerOutPedVolume
        {
            get { return Presenter.RightCornerOutPedVolume; }
            set { Presenter.RightCornerOutPedVolume = value; }
        }

        public int RightCornerSidewalkVolume
        {
            get { return Presenter.RightCornerSidewalkVolume; }
            set { Presenter.RightCornerSidewalkVolume = value; }
        }

        /// <summary>
        /// The three vehicle flows that cross the walk are independent ints, each read and written
        /// straight through the presenter with no checks in this class.
        /// </summary>
        public int WalkExitPermLTurnVehFlow
        {
            get { return Presenter.WalkExitPermLTurnVehFlow; }
            set { Presenter.WalkExitPermLTurnVehFlow = value; }
        }

        public int WalkExitPermRTurnVehFlow
        {
            get { return Presenter.WalkExitPermRTurnVehFlow; }
            set { Presenter.WalkExitPermRTurnVehFlow = value; }
        }

        public int WalkEnterRTORVehFlow
        {
            get { return Presenter.WalkEnterRTORVehFlow; }
            set { Presenter.WalkEnterRTORVehFlow = value; }
        }

        public int RightCornerAreaPerPed
        {
            get { return Presenter.RightCornerAreaPerPed; }
            set { Presenter.RightCornerAreaPerPed = value; }
        }

        public string RightCornerQualityOfService
        {
            get { return Presenter.RightCornerQualityOfService; }
            set { Presenter.RightCornerQualityOfService = value; }
        }

        /// <summary>
        /// The only Overridable among the vehicle-related values; like the others it goes to the
        /// presenter unchanged.
        /// </summary>
        public SynchroStudioCore.Common.SupportClasses.Overridable Veh85thPercentileSpeed
        {
            get { return Presenter.Veh85thPercentileSpeed; }
            set { Presenter.Veh85thPercentileSpeed = value; }
        }
    }
}
