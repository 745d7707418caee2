/*
 * Serves a roundabout property form by passing every property, read or written, to an
 * HCM6thRoundaboutPresenter, so the view model holds no values of its own. The constructor builds
 * the presenter around this view model and then gives that presenter to an
 * HCM6thRoundaboutEventHandler, so both work on one shared presenter. CreateHCM6thRoundaboutStruct
 * hands the project's active network to the presenter. CheckAllowedForLightStatus inverts a check
 * made through NetworkUnitUnit. The presenter has to exist before any property is used, and the
 * constructor sees to that.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioPresentation.HCM.HCM6th;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thRoundaboutViewModel : PropFormViewModel
    {
        /// <summary>
        /// Casts the inherited _presenter again on each access instead of caching it. If _presenter
        /// held another presenter type, the cast would throw InvalidCastException, and before the
        /// constructor assigns it this returns null.
        /// </summary>
        private HCM6thRoundaboutPresenter Presenter => (HCM6thRoundaboutPresenter) _presenter;

        /// <summary>
        /// Applies the same on-access cast as Presenter, here to the inherited _eventHandler. It
        /// returns the handler created in the constructor.
        /// </summary>
        public HCM6thRoundaboutEventHandler EventHandler => (HCM6thRoundaboutEventHandler) _eventHandler;

        public HCM6thRoundaboutViewModel()
        {
            // The presenter is created first because the next line reads it through Presenter.
            // Swapping the two lines would give the event handler null.
            _presenter = new HCM6thRoundaboutPresenter(this);
            _eventHandler = new HCM6thRoundaboutEventHandler(Presenter);

        }

        /// <summary>
        /// Setting this replaces the roundabout object held by the presenter, since the view model
        /// keeps no field for it.
        /// </summary>
        public HCM6th_Roundabout HCM6thRoundabout
        {
            get => Presenter.HCM6thRoundabout;
            set => Presenter.HCM6thRoundabout = value;
        }
        public HCM6th_RoundaboutLaneType LaneType
        {
            get => Presenter.LaneType;
            set => Presenter.LaneType = value;
        }

        /// <summary>
        /// The active network is cast to CoreNetwork before it reaches the presenter. An active
        /// network of any other type makes this throw InvalidCastException, and the presenter is
        /// never called.
        /// </summary>
        public void CreateHCM6thRoundaboutStruct()
        {
            Presenter.CreateHCM6thRoundaboutStruct((CoreNetwork) Project.ActiveNetwork);
        }

        public RoundaboutGeometry CircleNode
        {
            get => Presenter.CircleNode;
            set => Presenter.CircleNode = value;
        }

        public int EntryLanes
        {
            get => Presenter.EntryLanes;
            set => Presenter.EntryLanes = value;
        }

        public int ConflictingLanes
        {
            get => Presenter.ConflictingLanes;
            set => Presenter.ConflictingLanes = value;
        }

        public int ExitLanes
        {
            get => Presenter.ExitLanes;
            set => Presenter.ExitLanes = value;
        }

        public int AdjVol
        {
            get => Presenter.AdjVol;
            set => Presenter.AdjVol = value;
        }

        public int DemandFlowRate
        {
            get => Presenter.DemandFlowRate;
            set => Presenter.DemandFlowRate = value;
        }

        public int VehCirculating
        {
            get => Presenter.VehCirculating;
            set => Presenter.VehCirculating = value;
        }

        public int VehExiting
        {
            get => Presenter.VehExiting;
            set => Presenter.VehExiting = value;
        }

        public int PedVolume
        {
            get => Presenter.PedVolume;
            set => Presenter.PedVolume = value;
        }

        public int PedCapacityAdjustment
        {
            get => Presenter.PedCapacityAdjustment;
            set => Presenter.PedCapacityAdjustment = value;
        }

        public int ApproachDelay
        {
            get => Presenter.ApproachDelay;
            set => Presenter.ApproachDelay = value;
        }

        public string ApproachLOS
        {
            get => Presenter.ApproachLOS;
            set => Presenter.ApproachLOS = value;
        }

        public string LaneName
        {
            get => Presenter.LaneName;
            set => Presenter.LaneName = value;
        }

        public Overridable RoundaboutFollowUpHeadway
        {
            get => Presenter.RoundaboutFollowUpHeadway;
            set => Presenter.RoundaboutFollowUpHeadway = value;
        }

        public Overridable RoundaboutCriticalHeadway
        {
            get => Presenter.RoundaboutCriticalHeadway;
            set => Presenter.RoundaboutCriticalHeadway = value;
        }

        public string LaneDesignatedMoves
        {
            get => Presenter.LaneDesignatedMoves;
            set => Presenter.LaneDesignatedMoves = value;
        }

        public string LaneAssumedMoves
        {
            get => Presenter.LaneAssumedMoves;
            set => Presenter.LaneAssumedMoves = value;
        }

        public int Channelized
        {
            get => Presenter.Channelized;
            set => Presenter.Channelized = value;
        }

        public int LaneUtilization
        {
            get => Presenter.LaneUtilization;
            set => Presenter.LaneUtilization = value;
        }

        public int LanePassCarFlowRate
        {
            get => Presenter.LanePassCarFlowRate;
            set => Presenter.LanePassCarFlowRate = value;
        }

        public int LanePassCarCapacity
        {
            get => Presenter.LanePassCarCapacity;
            set => Presenter.LanePassCarCapacity = value;
        }

        public int EntryHVAdjustmentFactor
        {
            get => Presenter.EntryHVAdjustmentFactor;
            set => Presenter.EntryHVAdjustmentFactor = value;
        }

        public int LaneVehEntryFlowRate
        {
            get => Presenter.LaneVehEntryFlowRate;
            set => Presenter.LaneVehEntryFlowRate = value;
        }

        public int LaneVehCapacity
        {
            get => Presenter.LaneVehCapacity;
            set => Presenter.LaneVehCapacity = value;
        }

        public int VolumeToCapacityRatio
        {
            get => Presenter.VolumeToCapacityRatio;
            set => Presenter.VolumeToCapacityRatio = value;
        }

        public int ControlDelay
        {
            get => Presenter.ControlDelay;
            set => Presenter.ControlDelay = value;
        }

        public string LOS
        {
            get => Presenter.LOS;
            set => Presenter.LOS = value;
        }

        public int Lane95PercentileQueue
        {
            get => Presenter.Lane95PercentileQueue;
            set => Presenter.Lane95PercentileQueue = value;
        }

        /// <summary>
        /// Returns the negation of NetworkUnitUnit.NotAllowedForLightStatus(), so true means that
        /// check did not flag the unit. No presenter state takes part.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// Left empty, so refreshing dynamic combo values on this form changes nothing. The
        /// HCM6thTWSCPedViewModel forwards the same call to its presenter.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            
        }
    }
}
