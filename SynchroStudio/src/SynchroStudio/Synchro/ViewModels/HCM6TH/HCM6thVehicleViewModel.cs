/*
 * Exposes one lane group's signal-timing, volume, saturation-flow, work-zone, platoon and HCM 6th
 * result fields as bindable properties. Each get and set forwards to the HCM6thVehiclePresenter
 * held in the base class's _presenter, and the view model keeps no field of its own. The
 * constructor must create that presenter before the HCM6thVehicleEventHandler, because the handler
 * is built from it. The combo lists and the two Update methods also forward to the presenter, so
 * the options shown stay in step with the presenter's data.
 */
using System.Collections.ObjectModel;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;

// The 6th-edition vehicle window's column view model, as HCM7thVehicleViewModel is for the 7th edition: each row value
// is the HCM6thVehiclePresenter's (which also checks the input), nothing computed here.
namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thVehicleViewModel : PropFormViewModel
    {
        /// <summary>
        /// The cast holds because the constructor assigns an HCM6thVehiclePresenter to _presenter.
        /// Every property below reads it through this cast.
        /// </summary>
        private HCM6thVehiclePresenter Presenter => (HCM6thVehiclePresenter)_presenter;

        public HCM6thVehicleEventHandler EventHandler => (HCM6thVehicleEventHandler)_eventHandler;

        public HCM6thVehicleViewModel()
        {
            // The presenter is created first because the event handler's constructor takes it
            // through the Presenter cast, which needs _presenter already set.
            _presenter = new HCM6thVehiclePresenter(this);
            _eventHandler = new HCM6thVehicleEventHandler(Presenter);
        }

        /// <summary>
        /// SignalNode is read-only here. The node being edited is chosen on the presenter side.
        /// </summary>
        public SynSignal SignalNode => Presenter.SignalNode;

        public int FutureVolume
        {
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }

        public int TurnType
        {
            get => Presenter.TurnType;
            set => Presenter.TurnType = value;
        }

        /// <summary>
        /// TurnType is an int, while the text choices for its combo come from this presenter list.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues => Presenter.TurnTypeComboValues;

        /// <summary>
        /// Protected and permitted phases are passed as strings, not numbers, so any parsing of
        /// several phases is the presenter's job.
        /// </summary>
        public string ProtectedPhase
        {
            get => Presenter.ProtectedPhase;
            set => Presenter.ProtectedPhase = value;
        }

        public string PermittedPhase
        {
            get => Presenter.PermittedPhase;
            set => Presenter.PermittedPhase = value;
        }

        public bool LaggingPhase
        {
            get => Presenter.LaggingPhase;
            set => Presenter.LaggingPhase = value;
        }

        public int OpposingRightTurnLaneInfluence
        {
            get => Presenter.OpposingRightTurnLaneInfluence;
            set => Presenter.OpposingRightTurnLaneInfluence = value;
        }

        public int PassageTime
        {
            get => Presenter.PassageTime;
            set => Presenter.PassageTime = value;
        }

        public int MinimumGreen
        {
            get => Presenter.MinimumGreen;
            set => Presenter.MinimumGreen = value;
        }

        public int MaximumSplit
        {
            get => Presenter.MaximumSplit;
            set => Presenter.MaximumSplit = value;
        }

        public int MaximumGreen
        {
            get => Presenter.MaximumGreen;
            set => Presenter.MaximumGreen = value;
        }

        public int YellowTime
        {
            get => Presenter.YellowTime;
            set => Presenter.YellowTime = value;
        }

        public int AllRedTime
        {
            get => Presenter.AllRedTime;
            set => Presenter.AllRedTime = value;
        }

        public int LostTimeAdjust
        {
            get => Presenter.LostTimeAdjust;
            set => Presenter.LostTimeAdjust = value;
        }

        public int StartupLostTime
        {
            get => Presenter.StartupLostTime;
            set => Presenter.StartupLostTime = value;
        }

        public int ExtensionOfEffectiveGreenTime
        {
            get => Presenter.ExtensionOfEffectiveGreenTime;
            set => Presenter.ExtensionOfEffectiveGreenTime = value;
        }

        public int WalkTime
        {
            get => Presenter.WalkTime;
            set => Presenter.WalkTime = value;
        }

        public int FlashDontWalk
        {
            get => Presenter.FlashDontWalk;
            set => Presenter.FlashDontWalk = value;
        }

        public int WalkPedClear
        {
            get => Presenter.WalkPedClear;
            set => Presenter.WalkPedClear = value;
        }

        /// <summary>
        /// RecallMode pairs with RecallComboValues below in the same way TurnType pairs with its
        /// list.
        /// </summary>
        public int RecallMode
        {
            get => Presenter.RecallMode;
            set => Presenter.RecallMode = value;
        }

        public ObservableCollection<ComboBoxStringItem> RecallComboValues => Presenter.RecallComboValues;

        public int AdjFlowRate
        {
            get => Presenter.AdjFlowRate;
            set => Presenter.AdjFlowRate = value;
        }

        public int PeakHourFactor
        {
            get => Presenter.PeakHourFactor;
            set => Presenter.PeakHourFactor = value;
        }

        public int GrowthFactor
        {
            get => Presenter.GrowthFactor;
            set => Presenter.GrowthFactor = value;
        }

        public int AdjNumberOfLanes
        {
            get => Presenter.AdjNumberOfLanes;
            set => Presenter.AdjNumberOfLanes = value;
        }

        public int PedestrianVolume
        {
            get => Presenter.PedestrianVolume;
            set => Presenter.PedestrianVolume = value;
        }

        public int BicycleVolume
        {
            get => Presenter.BicycleVolume;
            set => Presenter.BicycleVolume = value;
        }

        public int RTORVolume
        {
            get => Presenter.RTORVolume;
            set => Presenter.RTORVolume = value;
        }

        /// <summary>
        /// IdealSatdFlow, TotalApproachLaneWidth, LanesOpenDuringWorkZone and HCMPlatoonRatio use
        /// Overridable instead of a plain number. The presenter's Overridable object is returned
        /// and accepted as it is.
        /// </summary>
        public Overridable IdealSatdFlow
        {
            get => Presenter.IdealSatdFlow;
            set => Presenter.IdealSatdFlow = value;
        }

        public int PercHeavyVeh
        {
            get => Presenter.PercHeavyVeh;
            set => Presenter.PercHeavyVeh = value;
        }

        public int LaneUtilAdjFactor
        {
            get => Presenter.LaneUtilAdjFactor;
            set => Presenter.LaneUtilAdjFactor = value;
        }

        public int LaneWidth
        {
            get => Presenter.LaneWidth;
            set => Presenter.LaneWidth = value;
        }

        /// <summary>
        /// ParkingPresent and ParkingManeuvers are separate presenter values. Setting one does not
        /// change the other here.
        /// </summary>
        public bool ParkingPresent
        {
            get => Presenter.ParkingPresent;
            set => Presenter.ParkingPresent = value;
        }

        public int ParkingManeuvers
        {
            get => Presenter.ParkingManeuvers;
            set => Presenter.ParkingManeuvers = value;
        }

        public int BusStoppingRate
        {
            get => Presenter.BusStoppingRate;
            set => Presenter.BusStoppingRate = value;
        }

        /// <summary>
        /// WorkZoneOnApproach is a plain flag. The work-zone width and lane count that go with it
        /// are the Overridable properties below.
        /// </summary>
        public bool WorkZoneOnApproach
        {
            get => Presenter.WorkZoneOnApproach;
            set => Presenter.WorkZoneOnApproach = value;
        }

        public Overridable TotalApproachLaneWidth
        {
            get => Presenter.TotalApproachLaneWidth;
            set => Presenter.TotalApproachLaneWidth = value;
        }

        public Overridable LanesOpenDuringWorkZone
        {
            get => Presenter.LanesOpenDuringWorkZone;
            set => Presenter.LanesOpenDuringWorkZone = value;
        }

        /// <summary>
        /// This list is rebuilt by UpdateLanesOpenDuringWorkzoneComboValues, not by any setter in
        /// this class.
        /// </summary>
        public ObservableCollection<int> LanesDuringWorkzoneComboValues => Presenter.LanesDuringWorkzoneComboValues;

        public Overridable HCMPlatoonRatio
        {
            get => Presenter.HCMPlatoonRatio;
            set => Presenter.HCMPlatoonRatio = value;
        }

        public int HCMUpstreamFilteringFactor
        {
            get => Presenter.HCMUpstreamFilteringFactor;
            set => Presenter.HCMUpstreamFilteringFactor = value;
        }

        public int InitialQueue
        {
            get => Presenter.InitialQueue;
            set => Presenter.InitialQueue = value;
        }

        /// <summary>
        /// The include flag and the UnsignalizedMovementDelay value are forwarded separately, so
        /// whether the delay is counted is decided by the presenter.
        /// </summary>
        public bool UnsigDelayChooseToInclude
        {
            get => Presenter.UnsigDelayChooseToInclude;
            set => Presenter.UnsigDelayChooseToInclude = value;
        }

        public int UnsignalizedMovementDelay
        {
            get => Presenter.UnsignalizedMovementDelay;
            set => Presenter.UnsignalizedMovementDelay = value;
        }

        public int RightTurnChannelized
        {
            get => Presenter.RightTurnChannelized;
            set => Presenter.RightTurnChannelized = value;
        }

        /// <summary>
        /// The HCM result fields (capacity, v/c, lane group and approach delay and LOS) have
        /// setters too. They are forwarded to the presenter like the inputs.
        /// </summary>
        public int HCM6thCapacity
        {
            get => Presenter.HCM6thCapacity;
            set => Presenter.HCM6thCapacity = value;
        }

        public int HCMVolumeByCapacity
        {
            get => Presenter.HCMVolumeByCapacity;
            set => Presenter.HCMVolumeByCapacity = value;
        }

        public int HCMLaneGroupDelay
        {
            get => Presenter.HCMLaneGroupDelay;
            set => Presenter.HCMLaneGroupDelay = value;
        }

        public string HCMLaneGroupLOS
        {
            get => Presenter.HCMLaneGroupLOS;
            set => Presenter.HCMLaneGroupLOS = value;
        }

        public int HCMApproachDelay
        {
            get => Presenter.HCMApproachDelay;
            set => Presenter.HCMApproachDelay = value;
        }

        public string HCMApproachLOS
        {
            get => Presenter.HCMApproachLOS;
            set => Presenter.HCMApproachLOS = value;
        }

        /// <summary>
        /// A method rather than a property, so the width is read from the presenter only when a
        /// caller asks for it.
        /// </summary>
        public double GetApproachWidth() => Presenter.GetApproachWidth();

        /// <summary>
        /// Overrides the base class hook so the base can ask for every dynamic combo list at once.
        /// The work is the presenter's.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }

        /// <summary>
        /// Refreshes only the work-zone lane list, for callers that need just that list and not the
        /// full UpdateAllDynamicComboValues.
        /// </summary>
        public void UpdateLanesOpenDuringWorkzoneComboValues()
        {
            Presenter.UpdateLanesOpenDuringWorkzoneComboValues();
        }
    }
}
