/*
 * Backs the HCM 2010 vehicle property form for one lane group, wrapping a vehicle presenter for
 * data binding. The constructor creates the presenter around this view model and then the event
 * handler around the presenter. After that, each property forwards to the presenter. TrafficVolume
 * is the one setter with logic: it drops edits while no lane group is set, and for the rightmost
 * group of the approach it refuses a volume below the RTOR volume with an error box. Turn-type and
 * recall combo lists come from the presenter, and UpdateAllDynamicComboValues asks the presenter
 * to refresh them.
 */
using Microsoft.Extensions.DependencyInjection;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using SynchroStudioCore.Synchro;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using DevExpress.Xpf.Core.Native;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    /// <summary>
    /// The ViewModel for the PropFormView form. Follows MVVM pattern
    /// Calls Presenter functions
    /// Updates View
    /// </summary>
    public class HCM2010VehicleViewModel : PropFormViewModel
    {
        #region properties
        // only want to call Presenter functions
        private new HCM2010VehiclePresenter Presenter => (HCM2010VehiclePresenter)_presenter;
        /// <summary>
        /// Hides the base EventHandler with one typed to the vehicle handler. The cast yields null
        /// while the base field is unset, and throws InvalidCastException if it holds another
        /// handler type.
        /// </summary>
        public new HCM2010VehicleEventHandler EventHandler => (HCM2010VehicleEventHandler)_eventHandler;
        #endregion

        #region constructor
        /// <summary>
        /// The presenter must be assigned first, because the Presenter getter that feeds the
        /// handler's constructor casts _presenter. With the order reversed, the handler would
        /// receive null.
        /// </summary>
        public HCM2010VehicleViewModel()
        {
            _presenter = new HCM2010VehiclePresenter(this);
            _eventHandler = new HCM2010VehicleEventHandler(Presenter);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The signal node is read-only here; the binding can read it but cannot replace it.
        /// </summary>
        public SynSignal SignalNode => Presenter.SignalNode;
        #region TrafficVolume
        /// <summary>
        /// Overrides the base property so that edits pass a guard before they reach the presenter.
        /// The getter has no guard and always returns the presenter's value.
        /// </summary>
        public override int TrafficVolume
        {
            get => Presenter.TrafficVolume;
            set
            {
                // With no lane group, the new value is dropped silently: the presenter keeps its
                // old volume and no message appears.
                if (LaneGroup != null)
                {
                    // Only the rightmost lane group of the approach is compared with RTORVolume,
                    // read from the presenter at this moment. Example: with RTORVolume 50,
                    // entering 40 on the rightmost group is refused, while 50 or 60 is stored; 40
                    // on any other group is stored. The test uses the presenter's LaneGroup cast
                    // to SynLaneGroup, and that cast throws if the group is of another type.
                    if (Presenter.IsCurrentLaneGroupRightMost(Approach, (SynLaneGroup)Presenter.LaneGroup) &&
                        value < RTORVolume)
                    {
                        // The modal box blocks the setter until the user closes it. The setter
                        // then returns without storing anything.
                        MessageBox.Show(CommonConstants.MSG_HCM_VOL_LESS_THAN_RTOR, "Error",
                            MessageBoxButton.OK, MessageBoxImage.Stop);
                        return;
                    }
                    // This line is reached only when a lane group exists and the RTOR test has
                    // passed or did not apply.
                    Presenter.TrafficVolume = value;
                }
            }
        }
        #endregion

        #region FutureVolume
        /// <summary>
        /// FutureVolume is forwarded without the RTOR test that TrafficVolume applies.
        /// </summary>
        public int FutureVolume
        {
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }
        #endregion

        #region TurnType
        /// <summary>
        /// TurnType is an int paired with TurnTypeComboValues. The view model does no mapping
        /// between the number and a combo item.
        /// </summary>
        public int TurnType
        {
            get => Presenter.TurnType;
            set => Presenter.TurnType = value;
        }
        #endregion

        #region TurnTypeComboValues
        /// <summary>
        /// There is no setter; the list is whatever collection the presenter exposes at the time of
        /// the read, and the view model keeps no copy.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues => Presenter.TurnTypeComboValues;
        #endregion

        #region ProtectedPhase
        /// <summary>
        /// Phases are exchanged as strings, not ints. Any text passes through untouched, and
        /// parsing is left to the presenter.
        /// </summary>
        public string ProtectedPhase
        {
            get => Presenter.ProtectedPhase;
            set => Presenter.ProtectedPhase = value;
        }
        #endregion

        #region PermittedPhase
        public string PermittedPhase
        {
            get => Presenter.PermittedPhase;
            set => Presenter.PermittedPhase = value;
        }
        #endregion

        #region LaggingPhase
        /// <summary>
        /// LaggingPhase is the one bool among the phase settings and is forwarded as is.
        /// </summary>
        public bool LaggingPhase
        {
            get => Presenter.LaggingPhase;
            set => Presenter.LaggingPhase = value;
        }
        #endregion

        #region OpposingRightTurnLaneInfluence
        public int OpposingRightTurnLaneInfluence
        {
            get => Presenter.OpposingRightTurnLaneInfluence;
            set => Presenter.OpposingRightTurnLaneInfluence = value;
        }
        #endregion

        #region PassageTime
        /// <summary>
        /// The timing fields from PassageTime to FlashDontWalk are ints forwarded with no range
        /// check in this class. Any limits on them are applied, if at all, by the presenter.
        /// </summary>
        public int PassageTime
        {
            get => Presenter.PassageTime;
            set => Presenter.PassageTime = value;
        }
        #endregion

        #region MinimumGreen
        public int MinimumGreen
        {
            get => Presenter.MinimumGreen;
            set => Presenter.MinimumGreen = value;
        }
        #endregion

        #region MaximumSplit
        public int MaximumSplit
        {
            get => Presenter.MaximumSplit;
            set => Presenter.MaximumSplit = value;
        }
        #endregion

        #region MaximumGreen
        public int MaximumGreen
        {
            get => Presenter.MaximumGreen;
            set => Presenter.MaximumGreen = value;
        }
        #endregion

        #region YellowTime
        public int YellowTime
        {
            get => Presenter.YellowTime;
            set => Presenter.YellowTime = value;
        }
        #endregion

        #region AllRedTime
        public int AllRedTime
        {
            get => Presenter.AllRedTime;
            set => Presenter.AllRedTime = value;
        }
        #endregion

        #region LostTimeAdjust
        public int LostTimeAdjust
        {
            get => Presenter.LostTimeAdjust;
            set => Presenter.LostTimeAdjust = value;
        }
        #endregion

        #region StartupLostTime
        public int StartupLostTime
        {
            get => Presenter.StartupLostTime;
            set => Presenter.StartupLostTime = value;
        }
        #endregion
        #region ExtensionOfEffectiveGreenTime
        public int ExtensionOfEffectiveGreenTime
        {
            get => Presenter.ExtensionOfEffectiveGreenTime;
            set => Presenter.ExtensionOfEffectiveGreenTime = value;
        }
        #endregion

        #region WalkTime
        public int WalkTime
        {
            get => Presenter.WalkTime;
            set => Presenter.WalkTime = value;
        }
        #endregion

        #region FlashDontWalk
        public int FlashDontWalk
        {
            get => Presenter.FlashDontWalk;
            set => Presenter.FlashDontWalk = value;
        }
        #endregion

        #region WalkPedClear
        /// <summary>
        /// WalkPedClear is an Overridable, like IdealSatdFlow, LaneUtilAdjFactor and
        /// HCMPlatoonRatio. It is passed as a whole object, and the view model never looks inside
        /// it.
        /// </summary>
        public Overridable WalkPedClear
        {
            get => Presenter.WalkPedClear;
            set => Presenter.WalkPedClear = value;
        }
        #endregion


        #region RecallMode
        /// <summary>
        /// RecallMode is an int paired with RecallComboValues below, the same arrangement as
        /// TurnType.
        /// </summary>
        public int RecallMode
        {
            get => Presenter.RecallMode;
            set => Presenter.RecallMode = value;
        }
        #endregion

        #region RecallComboValues
        public ObservableCollection<ComboBoxStringItem> RecallComboValues => Presenter.RecallComboValues;
        #endregion

        #region DualEntry
        public bool DualEntry
        {
            get => Presenter.DualEntry;
            set => Presenter.DualEntry = value;
        }
        #endregion

        #region AdjFlowRate
        /// <summary>
        /// AdjFlowRate and AdjNumberOfLanes have setters like the plain inputs, so the binding can
        /// write to them. Whether a written value is kept is up to the presenter.
        /// </summary>
        public int AdjFlowRate
        {
            get => Presenter.AdjFlowRate;
            set => Presenter.AdjFlowRate = value;
        }
        #endregion

        #region PeakHourFactor
        public int PeakHourFactor
        {
            get => Presenter.PeakHourFactor;
            set => Presenter.PeakHourFactor = value;
        }
        #endregion

        #region GrowthFactor
        public int GrowthFactor
        {
            get => Presenter.GrowthFactor;
            set => Presenter.GrowthFactor = value;
        }
        #endregion

        #region AdjNumberOfLanes
        public int AdjNumberOfLanes
        {
            get => Presenter.AdjNumberOfLanes;
            set => Presenter.AdjNumberOfLanes = value;
        }
        #endregion
        
        #region PedestrianVolume
        public int PedestrianVolume
        {
            get => Presenter.PedestrianVolume;
            set => Presenter.PedestrianVolume = value;
        }
        #endregion

        #region BicycleVolume
        public int BicycleVolume
        {
            get => Presenter.BicycleVolume;
            set => Presenter.BicycleVolume = value;
        }
        #endregion

        #region RTORVolume
        /// <summary>
        /// Changing RTORVolume does not re-check TrafficVolume, because the rightmost-group rule
        /// runs only when TrafficVolume itself is edited. Example: with a volume of 40, raising
        /// RTOR from 30 to 60 is accepted here.
        /// </summary>
        public int RTORVolume
        {
            get => Presenter.RTORVolume;
            set => Presenter.RTORVolume = value;
        }
        #endregion
        #region IdealSatdFlow
        public Overridable IdealSatdFlow
        {
            get => Presenter.IdealSatdFlow;
            set => Presenter.IdealSatdFlow = value;
        }
        #endregion

        #region PercHeavyVeh
        public int PercHeavyVeh
        {
            get => Presenter.PercHeavyVeh;
            set => Presenter.PercHeavyVeh = value;
        }
        #endregion

        #region LaneUtilAdjFactor
        public Overridable LaneUtilAdjFactor
        {
            get => Presenter.LaneUtilAdjFactor;
            set => Presenter.LaneUtilAdjFactor = value;
        }
        #endregion

        #region LaneWidth
        public int LaneWidth {
            get => Presenter.LaneWidth;
            set => Presenter.LaneWidth = value;
        }
        #endregion

        #region Bay
        public int Bay
        {
            get => Presenter.Bay;
            set => Presenter.Bay = value;
        }
        #endregion

        #region LeadingDetectorSize
        /// <summary>
        /// LeadingDetectorSize is the one string among the lane geometry and detector inputs. The
        /// view model passes its text through unchanged.
        /// </summary>
        public string LeadingDetectorSize
        {
            get => Presenter.LeadingDetectorSize;
            set => Presenter.LeadingDetectorSize = value;
        }
        #endregion

        #region Speed
        public int Speed
        {
            get => Presenter.Speed;
            set => Presenter.Speed = value;
        }
        #endregion

        #region ParkingPresent
        /// <summary>
        /// The parking flag and ParkingManeuvers are separate properties. Nothing here clears or
        /// ignores the maneuvers when ParkingPresent is false.
        /// </summary>
        public bool ParkingPresent
        {
            get => Presenter.ParkingPresent;
            set => Presenter.ParkingPresent = value;
        }
        #endregion

        #region ParkingManeuvers
        public int ParkingManeuvers
        {
            get => Presenter.ParkingManeuvers;
            set => Presenter.ParkingManeuvers = value;
        }
        #endregion
        #region BusStoppingRate
        public int BusStoppingRate
        {
            get => Presenter.BusStoppingRate;
            set => Presenter.BusStoppingRate = value;
        }
        #endregion
        #region HCMPlatoonRatio
        public Overridable HCMPlatoonRatio
        {
            get => Presenter.HCMPlatoonRatio;
            set => Presenter.HCMPlatoonRatio = value;
        }
        #endregion

        #region HCMUpstreamFilteringFactor
        public int HCMUpstreamFilteringFactor
        {
            get => Presenter.HCMUpstreamFilteringFactor;
            set => Presenter.HCMUpstreamFilteringFactor = value;
        }
        #endregion

        #region InitialQueue
        public int InitialQueue
        {
            get => Presenter.InitialQueue;
            set => Presenter.InitialQueue = value;
        }
        #endregion

        #region ReceivingLanes
        public int ReceivingLanes
        {
            get => Presenter.ReceivingLanes;
            set => Presenter.ReceivingLanes = value;
        }
        #endregion

        #region HCM2010Capacity
        /// <summary>
        /// The result fields from HCM2010Capacity to HCMApproachLOS keep setters. Capacity,
        /// HCMVolumeByCapacity and the delays are ints, so any fractional part is lost before the
        /// view sees it, while the two LOS fields are strings.
        /// </summary>
        public int HCM2010Capacity
        {
            get => Presenter.HCM2010Capacity;
            set => Presenter.HCM2010Capacity = value;
        }
        #endregion
        #region HCMVolumeByCapacity
        public int HCMVolumeByCapacity
        {
            get => Presenter.HCMVolumeByCapacity;
            set => Presenter.HCMVolumeByCapacity = value;
        }
        #endregion


        #region HCMLaneGroupDelay
        public int HCMLaneGroupDelay
        {
            get => Presenter.HCMLaneGroupDelay;
            set => Presenter.HCMLaneGroupDelay = value;
        }
        #endregion

        #region HCMLaneGroupLOS
        public string HCMLaneGroupLOS
        {
            get => Presenter.HCMLaneGroupLOS;
            set => Presenter.HCMLaneGroupLOS = value;
        }
        #endregion

        #region HCMApproachDelay
        public int HCMApproachDelay
        {
            get => Presenter.HCMApproachDelay;
            set => Presenter.HCMApproachDelay = value;
        }
        #endregion

        #region HCMApproachLOS
        public string HCMApproachLOS
        {
            get => Presenter.HCMApproachLOS;
            set => Presenter.HCMApproachLOS = value;
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Overrides the base hook and delegates it wholly to the presenter, which supplies
        /// TurnTypeComboValues and RecallComboValues.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }

        #endregion
    }
}
