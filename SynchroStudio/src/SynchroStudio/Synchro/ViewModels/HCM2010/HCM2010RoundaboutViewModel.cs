/*
 * View model behind the HCM 2010 roundabout property form. It shows roundabout geometry, lane
 * inputs and computed results such as flow rates, capacity, delay, LOS and queue length. The
 * constructor creates the roundabout presenter bound to this view model and then an event handler
 * bound to that presenter. Each property is a plain get/set pass-through to that presenter, so the
 * view model keeps no values of its own. Apart from these, it only builds the roundabout data
 * against the active network and checks whether the current light status allows the form.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010RoundaboutViewModel: PropFormViewModel
    {
        /// <summary>
        /// Typed view of the base-class _presenter; a presenter of another type throws
        /// InvalidCastException when accessed.
        /// </summary>
        private HCM2010RoundaboutPresenter Presenter => (HCM2010RoundaboutPresenter) _presenter;

        public HCM2010RoundaboutEventHandler EventHandler => (HCM2010RoundaboutEventHandler) _eventHandler;

        public HCM2010RoundaboutViewModel() : base()
        {

            _presenter = new HCM2010RoundaboutPresenter(this);

            // This depends on _presenter being set on the line above, because Presenter reads that
            // field.
            _eventHandler = new HCM2010RoundaboutEventHandler(this.Presenter);
            
        }

        /// <summary>
        /// Unlike the node view model, this property has a setter, so a caller can swap the whole
        /// roundabout record the presenter works on.
        /// </summary>
        public SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_Roundabout HCM2010Roundabout
        {
            get => Presenter.HCM2010Roundabout;
            set => Presenter.HCM2010Roundabout = value;
        }

        #region Methods

        public void CreateHCM2010RoundaboutStruct()
        {
            // The cast to CoreNetwork throws InvalidCastException if the active network is any
            // other type.
            Presenter.CreateHCM2010RoundaboutStruct((CoreNetwork)Project.ActiveNetwork);
        }
        #endregion
        #region Properties
        /// <summary>
        /// From here on, setters write straight into the presenter with no checks at this layer, so
        /// any range or consistency rule has to be enforced there.
        /// </summary>
        public HCM2010_RoundaboutLaneType LaneType
        {
            get => Presenter.LaneType;
            set => Presenter.LaneType = value;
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
        /// <summary>
        /// The follow-up and critical headways use Overridable rather than a plain number; the
        /// other inputs and results are ints or strings.
        /// </summary>
        public Overridable RoundaboutFollowUpHeadway
        {
            get => Presenter.RoundaboutFollowUpHeadway;
            set => Presenter.RoundaboutFollowUpHeadway = value;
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
        /// <summary>
        /// The volume-to-capacity ratio is exposed as an int, like the other computed results, not
        /// as a floating-point value.
        /// </summary>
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
        /// Returns the inverse of NetworkUnitUnit.NotAllowedForLightStatus, so true means the
        /// current light status permits this form.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }
        #endregion

        /// <summary>
        /// Empty override: this form has no dynamic combo lists to refresh, so the call does
        /// nothing.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {

        }

    }
}
