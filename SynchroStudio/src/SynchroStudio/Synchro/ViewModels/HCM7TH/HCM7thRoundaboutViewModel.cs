/*
 * Backs the property form for a roundabout approach and its lanes under HCM 7th by forwarding
 * every property to an HCM7thRoundaboutPresenter that the constructor creates. Unlike the
 * roundabout node view model, this one lets the roundabout record be replaced as well as read. The
 * view model keeps no lane index of its own. Which lane the per-lane values describe, such as
 * capacity, delay and queue, therefore rests with the presenter. UpdateAllDynamicComboValues is
 * the only override, and it passes the combo refresh to the presenter.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thRoundaboutViewModel : PropFormViewModel
    {
        /// <summary>
        /// The cast holds because the constructor stores an HCM7thRoundaboutPresenter in
        /// _presenter.
        /// </summary>
        private HCM7thRoundaboutPresenter Presenter => (HCM7thRoundaboutPresenter)_presenter;
        public HCM7thRoundaboutEventHandler EventHandler => (HCM7thRoundaboutEventHandler)_eventHandler;
        public HCM7thRoundaboutViewModel() : base()
        {
            // The presenter is assigned first because the event handler is built from Presenter,
            // which reads _presenter.
            this._presenter = new HCM7thRoundaboutPresenter(this);
            this._eventHandler = new HCM7thRoundaboutEventHandler(Presenter);
        }

   #region State
        /// <summary>
        /// The setter hands a new record to the presenter, and the getter returns the one the
        /// presenter holds at that moment.
        /// </summary>
        public HCM7th_Roundabout HCM7thRoundabout
        {
        	set { Presenter.HCM7thRoundabout = value; }
            get { return Presenter.HCM7thRoundabout; }
        }

        /// <summary>
        /// The active network is read when this is called, so the presenter receives whichever
        /// network is open then.
        /// </summary>
        public void CreateHCM7thRoundaboutStruct()
        {
            Presenter.CreateHCM7thRoundaboutStruct(Project.ActiveNetwork);
        }


        /// <summary>
        /// The lane type is an HCM7th_RoundaboutLaneType value passed through without conversion.
        /// </summary>
        public HCM7th_RoundaboutLaneType LaneType
        {
            set { Presenter.LaneType = value; }
            get { return Presenter.LaneType; }
        }


        /// <summary>
        /// The circle geometry is held by the presenter as a RoundaboutGeometry, and this view
        /// model only reads or replaces it.
        /// </summary>
        public RoundaboutGeometry CircleNode
        {
        	set { Presenter.CircleNode = value; }
        	get { return Presenter.CircleNode; }
        }

        /// <summary>
        /// The entry, conflicting and exit lane counts are separate integers, and nothing here
        /// checks them against one another.
        /// </summary>
        public int EntryLanes
        {
            set { Presenter.EntryLanes = value; }
            get { return Presenter.EntryLanes; }
        }

        public int ConflictingLanes
        {
            set { Presenter.ConflictingLanes = value; }
            get { return Presenter.ConflictingLanes; }
        }

        public int ExitLanes
        {
            set { Presenter.ExitLanes = value; }
            get { return Presenter.ExitLanes; }
        }

        /// <summary>
        /// Adjusted volume, demand flow and the circulating and exiting flows are forwarded one by
        /// one, with no totals computed in this class.
        /// </summary>
        public int AdjVol
        {
            set { Presenter.AdjVol = value; }
            get { return Presenter.AdjVol; }
        }

        public int DemandFlowRate
        {
            set { Presenter.DemandFlowRate = value; }
            get { return Presenter.DemandFlowRate; }
        }

        public int VehCirculating
        {
            set { Presenter.VehCirculating = value; }
            get { return Presenter.VehCirculating; }
        }

        public int VehExiting
        {
            set { Presenter.VehExiting = value; }
            get { return Presenter.VehExiting; }
        }

        /// <summary>
        /// The pedestrian volume and its capacity adjustment are independent properties here, and
        /// any effect of one on the other is the presenter's.
        /// </summary>
        public int PedVolume
        {
            set { Presenter.PedVolume = value; }
            get { return Presenter.PedVolume; }
        }

        public int PedCapacityAdjustment
        {
            set { Presenter.PedCapacityAdjustment = value; }
            get { return Presenter.PedCapacityAdjustment; }
        }

        public int ApproachDelay
        {
        	set { Presenter.ApproachDelay = value; }
        	get { return Presenter.ApproachDelay; }
        }

        public string ApproachLOS
        {
            set { Presenter.ApproachLOS = value; }
            get { return Presenter.ApproachLOS; }
        }

        public string LaneName
        {
            set { Presenter.LaneName = value; }
            get { return Presenter.LaneName; }
        }

        /// <summary>
        /// Both headways are passed as Overridable values rather than plain numbers.
        /// </summary>
        public Overridable RoundaboutFollowUpHeadway
        {
            set { Presenter.RoundaboutFollowUpHeadway = value; }
            get { return Presenter.RoundaboutFollowUpHeadway; }
        }

        public Overridable RoundaboutCriticalHeadway
        {
            set { Presenter.RoundaboutCriticalHeadway = value; }
            get { return Presenter.RoundaboutCriticalHeadway; }
        }


        /// <summary>
        /// The intercept is an integer, while the slope and both factors below are doubles, so the
        /// bindings must match those types.
        /// </summary>
        public int AIntercept
        {
            set { Presenter.AIntercept = value; }
            get { return Presenter.AIntercept; }
        }

        public Double BSlope
        {
            set { Presenter.BSlope = value; }
            get { return Presenter.BSlope; }
        }
        public Double AInterceptFactor
        {
            set { Presenter.AInterceptFactor = value; }
            get { return Presenter.AInterceptFactor; }
        }

        public Double BSlopeFactor
        {
            set { Presenter.BSlopeFactor = value; }
            get { return Presenter.BSlopeFactor; }
        }

        /// <summary>
        /// The designated and assumed moves are strings as the presenter gives them.
        /// </summary>
        public string LaneDesignatedMoves
        {
            set { Presenter.LaneDesignatedMoves = value; }
            get { return Presenter.LaneDesignatedMoves; }
        }

        public string LaneAssumedMoves
        {
            set { Presenter.LaneAssumedMoves = value; }
            get { return Presenter.LaneAssumedMoves; }
        }

        /// <summary>
        /// Channelized is an integer, not a bool, so the form binds it as a number or index.
        /// </summary>
        public int Channelized
        {
            set { Presenter.Channelized = value; }
            get { return Presenter.Channelized; }
        }

        public int LaneUtilization
        {
            set { Presenter.LaneUtilization = value; }
            get { return Presenter.LaneUtilization; }
        }

        public int LanePassCarFlowRate
        {
            set { Presenter.LanePassCarFlowRate = value; }
            get { return Presenter.LanePassCarFlowRate; }
        }

        public int LanePassCarCapacity
        {
            set { Presenter.LanePassCarCapacity = value; }
            get { return Presenter.LanePassCarCapacity; }
        }

        public int EntryHVAdjustmentFactor
        {
            set { Presenter.EntryHVAdjustmentFactor = value; }
            get { return Presenter.EntryHVAdjustmentFactor; }
        }

        public int LaneVehEntryFlowRate
        {
            set { Presenter.LaneVehEntryFlowRate = value; }
            get { return Presenter.LaneVehEntryFlowRate; }
        }

        public int LaneVehCapacity
        {
            set { Presenter.LaneVehCapacity = value; }
            get { return Presenter.LaneVehCapacity; }
        }

        /// <summary>
        /// The v/c ratio is an integer here, so any scaling to a decimal ratio happens in the
        /// presenter.
        /// </summary>
        public int VolumeToCapacityRatio
        {
            set { Presenter.VolumeToCapacityRatio = value; }
            get { return Presenter.VolumeToCapacityRatio; }
        }

        public int ControlDelay
        {
            set { Presenter.ControlDelay = value; }
            get { return Presenter.ControlDelay; }
        }

        /// <summary>
        /// LOS is a string, unlike the integer delay and queue around it.
        /// </summary>
        public string LOS
        {
            set { Presenter.LOS = value; }
            get { return Presenter.LOS; }
        }

        public int Lane95PercentileQueue
        {
            set { Presenter.Lane95PercentileQueue = value; }
            get { return Presenter.Lane95PercentileQueue; }
        }


#endregion

        #region Events
        /// <summary>
        /// The override hands the combo refresh to the presenter instead of running the base class
        /// behaviour.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }
        #endregion
    }
}
