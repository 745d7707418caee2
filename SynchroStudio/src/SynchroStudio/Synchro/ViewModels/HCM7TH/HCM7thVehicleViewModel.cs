/*
 * Backs the HCM 7th vehicle property form, which covers signalized lane groups and unsignalized
 * movements in a single view model over an HCM7thVehiclePresenter. The constructor builds the
 * presenter with this view model and then an event handler over that presenter. Both are kept in
 * base-class fields and recast on access. Most properties are plain pass-throughs to the
 * presenter. Several setters guard their input first, rejecting it with a message box when it
 * breaks a rule: traffic volume, total work zone width, lanes open during the work zone and
 * unsignalized delay. A rejected value is never written to the presenter. Some of these setters
 * also return early when the presenter reports locked timings or a light status that disallows
 * edits. Read-only members expose computed CAV and lane width factors.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    /// <summary>
    /// ViewModel for HCM 7th Edition vehicle properties.
    /// Combines intersection and unsignalized intersection properties for vehicle-based HCM 7th calculations.
    /// Exposes presentation layer properties to WPF views via data binding.
    /// </summary>
    public class HCM7thVehicleViewModel : PropFormViewModel
    {
        #region Private Properties

        /// <summary>
        /// Cast from the base-class field each time it is used, so it works only once the
        /// constructor has assigned _presenter.
        /// </summary>
        private HCM7thVehiclePresenter Presenter => (HCM7thVehiclePresenter)_presenter;

        public HCM7thVehicleEventHandler EventHandler => (HCM7thVehicleEventHandler)_eventHandler;

        #endregion

        #region Constructor

        public HCM7thVehicleViewModel()
        {
            // Created before the event handler because the handler receives Presenter, which reads
            // this field.
            _presenter = new HCM7thVehiclePresenter(this);
            _eventHandler = new HCM7thVehicleEventHandler(Presenter);
        }

        #endregion

        #region Signal Node

        /// <summary>
        /// Read-only; the signal node is supplied by the presenter and cannot be replaced through
        /// this view model.
        /// </summary>
        public SynSignal SignalNode => Presenter.SignalNode;

        #endregion

        #region TrafficVolumeData (Intersection)

        public override int TrafficVolume
        {
            get => Presenter.TrafficVolume;
            set
            {
                // With no lane group selected, the new volume is discarded without a message.
                if (LaneGroup != null)
                {
                    // For the rightmost lane group, volume may not fall below the
                    // right-turn-on-red volume. Example: with RTORVolume 50, entering 40 shows the
                    // error and keeps the old volume, while 50 or 60 is stored.
                    if (Presenter.IsLaneGroupRightMost() && value < RTORVolume)
                    {
                        MessageBox.Show(CommonConstants.MSG_HCM_VOL_LESS_THAN_RTOR, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    Presenter.TrafficVolume = value;
                }
            }
        }

        /// <summary>
        /// Future volume for HCM calculations.
        /// </summary>
        public int FutureVolume
        {
            // Unlike TrafficVolume, future volume has no lane group or RTOR check here and goes
            // straight to the presenter.
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }

        #endregion

        #region LaneGroupData (Intersection)

        public int TurnType
        {
            get => Presenter.TurnType;
            set => Presenter.TurnType = value;
        }

        /// <summary>
        /// The turn type choices come from the presenter; the selected index in TurnType is matched
        /// against this list by the bound view.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues => Presenter.TurnTypeComboValues;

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

        #endregion

        #region PhaseData (Intersection)

        /// <summary>
        /// The phase timing values below are plain ints forwarded to the presenter, with no range
        /// checks or lock checks in this class.
        /// </summary>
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

        public int RecallMode
        {
            get => Presenter.RecallMode;
            set => Presenter.RecallMode = value;
        }

        /// <summary>
        /// Holds the choices for RecallMode and is supplied by the presenter.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> RecallComboValues => Presenter.RecallComboValues;

        #endregion

        #region SaturationFlowRateData (Intersection)

        /// <summary>
        /// The saturation flow inputs below pass through unchanged; this class does not validate
        /// them.
        /// </summary>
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

        /// <summary>
        /// TrafficVolume compares against this value when the lane group is rightmost, so lowering
        /// RTOR volume can allow a smaller traffic volume to be accepted.
        /// </summary>
        public int RTORVolume
        {
            get => Presenter.RTORVolume;
            set => Presenter.RTORVolume = value;
        }

        public Overridable IdealSatdFlow
        {
            get => Presenter.IdealSatdFlow;
            set => Presenter.IdealSatdFlow = value;
        }

        /// <summary>
        /// CAV base saturation flow rate.
        /// </summary>
        public int CAVBaseSatFlow => Presenter.CAVBaseSatFlow;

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
        /// Read-only, unlike LaneWidth above; the view can show the factor but not set it.
        /// </summary>
        public float LaneWidthAdjFactor => Presenter.LaneWidthAdjFactor;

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
        /// CAV protected left turn lane adjustment factor.
        /// </summary>
        public float CAVProtLeftTurnLaneAdj => Presenter.CAVProtLeftTurnLaneAdj;

        /// <summary>
        /// CAV permitted left turn lane adjustment factor.
        /// </summary>
        public float CAVPermLeftTurnLaneAdj => Presenter.CAVPermLeftTurnLaneAdj;

        #endregion

        #region WorkZone (Intersection)

        public bool WorkZoneOnApproach
        {
            get => Presenter.WorkZoneOnApproach;
            set => Presenter.WorkZoneOnApproach = value;
        }

        public Overridable TotalApproachLaneWidth
        {
            get => Presenter.TotalApproachLaneWidth;
            set
            {
                // Edits are ignored while the presenter reports timings locked, and also when no
                // lane group is selected.
                if (Presenter.CheckTimingsLocked()) return;
                if (LaneGroup != null)
                {
                    GrapHelpUnitUnit.OverridableToInt(value);
                    // The width is capped by GetApproachWidth. Example: with an approach width of
                    // 36, a value of 36 is stored, while 40 shows the information message and is
                    // not saved.
                    if (GrapHelpUnitUnit.OverridableToInt(value) <= Presenter.GetApproachWidth())
                    {
                        Presenter.TotalApproachLaneWidth = value;
                    }
                    else
                    {
                        MessageBox.Show("Total work zone approach width cannot exceed present approach width.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        public Overridable LanesOpenDuringWorkZone
        {
            get => Presenter.LanesOpenDuringWorkZone;
            set
            {
                // Returns without a message when timings are locked or the presenter disallows
                // changes for the current light status.
                if (Presenter.CheckTimingsLocked() || !Presenter.CheckAllowedForLightStatus()) return;
                if (LaneGroup != null)
                {
                    int lanes = GrapHelpUnitUnit.OverridableToInt(value);
                    // The 0 to 4 range check runs before the lane-count check. Example: 5 gives
                    // the range message; 3 on a group with mLaneGroupLanesNumber of 2 gives the
                    // available-lanes message; 2 is stored.
                    if (lanes < 0 || lanes > 4)
                    {
                        MessageBox.Show("Lanes open during work zone must be between 0 and 4.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else if (lanes <= LaneGroup.mLaneGroupLanesNumber)
                    {
                        Presenter.LanesOpenDuringWorkZone = value;
                    }
                    else
                    {
                        MessageBox.Show("There are only " + Convert.ToString(LaneGroup.mLaneGroupLanesNumber) + " lanes available in this lane group.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// The choice list for lanes open during the work zone;
        /// UpdateLanesOpenDuringWorkzoneComboValues asks the presenter to rebuild it.
        /// </summary>
        public ObservableCollection<int> LanesDuringWorkzoneComboValues => Presenter.LanesDuringWorkzoneComboValues;

        #endregion

        #region HCM (Intersection)

        /// <summary>
        /// The HCM platoon ratio, upstream filtering factor and initial queue pass through without
        /// checks in this class.
        /// </summary>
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

        #endregion

        #region UnsignalizedMovement (Unsignalized Intersection)

        /// <summary>
        /// Whether the unsignalized movement delay is chosen to be included.
        /// </summary>
        public bool UnsigDelayChooseToInclude
        {
            get => Presenter.UnsigDelayChooseToInclude;
            set => Presenter.UnsigDelayChooseToInclude = value;
        }

        /// <summary>
        /// Unsignalized movement delay for this movement, in hundredths of a second.
        /// </summary>
        public int UnsignalizedMovementDelay
        {
            get => Presenter.UnsignalizedMovementDelay;
            set
            {
                // Both the timing-lock and light-status guards must pass before the lane group and
                // range checks run; otherwise the value is dropped silently.
                if (Presenter.CheckTimingsLocked() || !Presenter.CheckAllowedForLightStatus()) return;
                if (LaneGroup != null)
                {
                    // The value is divided by 100.0 before comparing against 60. Example: 6000
                    // gives 60.0 and is stored; 6001 gives 60.01 and is rejected, and any negative
                    // value is rejected as well.
                    if (value < 0 || value / 100.0 > 60)
                    {
                        MessageBox.Show("Unsignalized Movement Delay must be between 0 and 60", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        Presenter.UnsignalizedMovementDelay = value;
                    }
                }
            }
        }

        public int RightTurnChannelized
        {
            get => Presenter.RightTurnChannelized;
            set => Presenter.RightTurnChannelized = value;
        }

        /// <summary>
        /// The capacity, volume-to-capacity, delay and LOS results below are writable here and
        /// forwarded unchanged to the presenter.
        /// </summary>
        public int HCM7thCapacity
        {
            get => Presenter.HCM7thCapacity;
            set => Presenter.HCM7thCapacity = value;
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

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the same presenter value that caps TotalApproachLaneWidth, so views can show the
        /// limit the setter enforces.
        /// </summary>
        public double GetApproachWidth() => Presenter.GetApproachWidth();

        /// <summary>
        /// Overrides the base refresh and delegates the rebuild of every dynamic choice list to the
        /// presenter.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }

        /// <summary>
        /// Rebuilds only the list behind LanesDuringWorkzoneComboValues through the presenter.
        /// </summary>
        public void UpdateLanesOpenDuringWorkzoneComboValues()
        {
            Presenter.UpdateLanesOpenDuringWorkzoneComboValues();
        }

        #endregion
    }
}
