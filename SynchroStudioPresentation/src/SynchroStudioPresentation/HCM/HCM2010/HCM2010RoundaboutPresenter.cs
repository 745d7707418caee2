/*
 * Exposes HCM 2010 roundabout results and editable inputs for one approach and lane of a
 * roundabout node to a property form. The model comes from CreateHCM2010RoundaboutStruct, and
 * UpdateHCMCalcs recomputes it. Every getter indexes that model by ApproachId and by LaneType
 * (taken from IntersectionLaneId), and returns 0, an empty string or a default Overridable while
 * the model is null. Leg-level values appear only on the left-lane row. Lane-level values appear
 * only for lanes that have designated moves. Editable setters write through Approach.SetData, only
 * when CheckAllowedForLightStatus passes, and then raise NotifyPropertyChanged with an empty name
 * so the form re-reads every value.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Binds one roundabout lane row of the form to the shared HCM 2010 roundabout model. Which row
    /// is shown depends on ApproachId and IntersectionLaneId, so the same model is read under
    /// different lane selections.
    /// </summary>
    public class HCM2010RoundaboutPresenter : PropFormPresenter
    {
        /// <summary>
        /// Gets or sets the hcm2010 roundabout.
        /// </summary>
        /// <value>The hcm2010 roundabout.</value>
        public HCM2010_Roundabout HCM2010Roundabout { get; set; }

        public HCM2010RoundaboutPresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
        }

        public void CreateHCM2010RoundaboutStruct(CoreNetwork network)
        {
            // Replaces any earlier model. Until this runs, HCM2010Roundabout is null and every
            // result property falls back to 0, empty or a default Overridable. UpdateHCMCalcs also
            // does nothing until then.
            HCM2010Roundabout = new HCM2010_Roundabout(network);
        }


        #region Roundabout lane properties

        /// <summary>
        /// Current intersection lane id
        /// </summary>
        public int IntersectionLaneId { get; set; }


        /// <summary>
        /// A typed view over IntersectionLaneId, so both properties share one stored value. The
        /// integer is cast with no range check and then used directly as the index into
        /// mRoundaboutLanes by the lane-level getters.
        /// </summary>
        public HCM2010_RoundaboutLaneType LaneType
        {
            get { return (HCM2010_RoundaboutLaneType)IntersectionLaneId; }
            set { IntersectionLaneId = (int)value; }
        }


        /// <summary>
        /// Gets or sets the circle node.
        /// </summary>
        /// <value>The circle node.</value>
        public RoundaboutGeometry CircleNode
        {
            get
            {
                // Yields null both when no node is selected and when the node's geometry is not a
                // RoundaboutGeometry, so ExitLanes reports 0 for non-roundabout geometry.
                return Node == null ? null : Node.geometry as RoundaboutGeometry;
            }
            // The setter discards what is assigned, so the value always comes from the node
            // geometry.
            set { }
        }


        /// <summary>
        /// Gets or sets the entry lanes number.
        /// </summary>
        /// <value>The entry lanes number.</value>
        public int EntryLanes
        {
            get
            {
                // Leg-level figures are reported once per approach, on the left-lane row only. For
                // example, the bypass or right-lane row of the same approach shows 0 here even
                // when the leg has entry lanes.
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE ? HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutEntryLanes : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the conflicting lanes number.
        /// </summary>
        /// <value>The conflicting lanes number.</value>
        public int ConflictingLanes
        {
            get
            {
                // Reads the circulating lane count from the node's approach for ApproachId. A
                // missing approach gives 0 instead of a null dereference.
                return Node != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE && Node.mApproachs[ApproachId] != null ? Node.mApproachs[ApproachId].CirculatingLanesNumber() : 0;
            }
            set
            {
                if (Approach != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Stores the complement rather than the entered count. With
                        // mCircleLanesNumber 2 and an entered value of 1, the stored item is 2 − 1
                        // = 1, and the getter then reports whatever CirculatingLanesNumber derives
                        // from it.
                        Approach.SetData(Node.mCircleLanesNumber - value, eAprItem.itConflictingCircleLanes);
                        // An empty property name prompts the form to refresh every bound property,
                        // since one edit can change many computed results.
                        NotifyPropertyChanged("");
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the exit lanes number.
        /// </summary>
        /// <value>The exit lanes number.</value>
        public int ExitLanes
        {
            // Exit lanes come from the roundabout geometry rather than the HCM model, so this
            // value can show even before the model is calculated, as long as the node geometry is
            // a roundabout.
            get { return CircleNode != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE ? CircleNode.CircleExitLanesNumber(ApproachId) : 0; }
            set { }
        }


        /// <summary>
        /// Gets or sets the adj vol value.
        /// </summary>
        /// <value>The adj vol value.</value>
        public int AdjVol
        {
            get
            {
                // Follows the same pattern as EntryLanes: a leg value for ApproachId, shown only
                // on the left-lane row. DemandFlowRate, VehCirculating, VehExiting and PedVolume
                // repeat it for other leg fields.
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE ? HCM2010Roundabout.mRoundaboutLegs[ApproachId].mLegAdjVehFlowRate : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the demand flow rate.
        /// </summary>
        /// <value>The demand flow rate.</value>
        public int DemandFlowRate
        {
            get
            {
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE ? HCM2010Roundabout.mRoundaboutLegs[ApproachId].mLegPassCarFlowRate : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the veh circulating.
        /// </summary>
        /// <value>The veh circulating.</value>
        public int VehCirculating
        {
            get
            {
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE ? HCM2010Roundabout.mRoundaboutLegs[ApproachId].mCirculatingFlowRate : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the veh exiting.
        /// </summary>
        /// <value>The veh exiting.</value>
        public int VehExiting
        {
            get
            {
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE ? HCM2010Roundabout.mRoundaboutLegs[ApproachId].mExitingFlowRate : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the roundabout follow up headway.
        /// </summary>
        /// <value>The roundabout follow up headway.</value>
        public Overridable RoundaboutFollowUpHeadway
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                      LaneType];

                    // The follow-up headway is per approach, so only the left-lane row shows it.
                    // All other rows, and a missing approach, get a default-constructed
                    // Overridable.
                    if (LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE && Approach != null)
                    {
                        return HCM2010Roundabout.GetRoundaboutFollowUpHeadway(Approach);
                    }
                }

                return new Overridable();
            }


            set
            {
                if (Approach != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Both a zero value and the SET_VALUE_TO_DEFAULT marker store an offset of
                        // 0, which returns the item to its default.
                        if (value.mDataAndFlag == 0 ||
                            value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)
                        {
                            Approach.SetData(0,
                                             eAprItem.itHCM2010RoundaboutFollowUpHeadway);
                        }
                        else
                        {
                            // Stores the difference from HCM_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY
                            // rather than the value itself. For example, entering the default plus
                            // 3 stores 3, and entering exactly the default stores 0.
                            Approach.SetData(value.OverridableToInt() - HCM_CommonConstantsBase.HCM_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY,
                                             eAprItem.itHCM2010RoundaboutFollowUpHeadway);
                        }
                    }

                    // Raised outside the light-status check. When the write is blocked, the form
                    // still re-reads the unchanged model and shows the stored value again.
                    NotifyPropertyChanged("");
                }
            }
        }


        /// <summary>
        /// Gets or sets the conflicting ped volume.
        /// </summary>
        /// <value>The conflicting ped volume.</value>
        public int PedVolume
        {
            get
            {
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE ? HCM2010Roundabout.mRoundaboutLegs[ApproachId].mPedFlowRate : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the ped capacity adjustment factor.
        /// </summary>
        /// <value>The ped capacity adjustment.</value>
        public int PedCapacityAdjustment
        {
            get
            {
                // The stored factor is scaled by 1000 and rounded half away from zero into an
                // integer for display. For example, 0.912 becomes 912.
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE
                       ? (int)Math.Round(Convert.ToDouble(HCM2010Roundabout.mRoundaboutLegs[ApproachId].mPedCapacityAdjustment * 1000f),
                                         0, MidpointRounding.AwayFromZero)
                       : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the approach delay .
        /// </summary>
        /// <value>The approach delay.</value>
        public int ApproachDelay
        {
            get
            {
                // The delay is scaled by 10 and rounded to an integer in tenths. For example,
                // 12.34 gives 123.4, which rounds to 123.
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE
                       ? (int)Math.Round(Convert.ToDouble(HCM2010Roundabout.mRoundaboutLegs[ApproachId].mApproachDelay * 10f), 0, MidpointRounding.AwayFromZero)
                       : 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the approach LOS.
        /// </summary>
        /// <value>The approach LOS.</value>
        public string ApproachLOS
        {
            get
            {
                return HCM2010Roundabout != null && LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE
                           ? HCM2010Roundabout.mRoundaboutLegs[ApproachId].mApproachLOS
                           : string.Empty;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane name.
        /// </summary>
        /// <value>The name of the lane.</value>
        public string LaneName
        {
            get
            {
                // Unlike the leg-level values, the name shows on any lane row that has designated
                // moves. It is looked up in HCM_RB_LANE_TYPE_NAME using the lane type as the
                // index.
                return HCM2010Roundabout != null && HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[
                (int)LaneType].mDesignatedMoves !=
                HCM_CommonConstantsBase.HCM_RB_NONE_MOVE
                       ? HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)LaneType]
                       : string.Empty;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane critical headway.
        /// </summary>
        /// <value>The lane critical headway.</value>
        public Overridable RoundaboutCriticalHeadway
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    // A critical headway is shown only for lanes that are in use, are not the
                    // bypass lane type and do not carry the bypass move. Every other case returns
                    // a default Overridable.
                    if (HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves !=
                        HCM_CommonConstantsBase.HCM_RB_NONE_MOVE && LaneType != HCM2010_RoundaboutLaneType.RB_BYPASS_LANE)
                    {
                        if (HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves !=
                            HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                        {
                            // The model resolves the value per approach and lane, so left and
                            // right rows of one approach can show different headways.
                            return HCM2010Roundabout.GetRoundaboutCriticalHeadway(ApproachId, LaneType);
                        }
                    }
                }

                return new Overridable();
            }


            set
            {
                if (Approach != null && HCM2010Roundabout != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Only the right and left lanes have stored items, each with its own
                        // eAprItem. Assigning on any other lane type writes nothing and raises no
                        // notification.
                        if (LaneType == HCM2010_RoundaboutLaneType.RB_RIGHT_LANE)
                        {
                            if (value.mDataAndFlag == 0 ||
                                value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)
                            {
                                Approach.SetData(0,
                                                 eAprItem.itHCM2010RoundaboutCriticalHeadwayRight);
                            }
                            else
                            {
                                // The offset is taken against the model's DefaultCriticalHeadway
                                // for this approach and the right lane. Entering exactly that
                                // default stores 0, the same as a reset.
                                Approach.SetData(value.OverridableToInt() -
                                                 HCM2010Roundabout.DefaultCriticalHeadway(ApproachId,
                                                                                          HCM2010_RoundaboutLaneType.RB_RIGHT_LANE),
                                                 eAprItem.itHCM2010RoundaboutCriticalHeadwayRight);
                            }

                            NotifyPropertyChanged("");
                            return;
                        }

                        if (LaneType == HCM2010_RoundaboutLaneType.RB_LEFT_LANE)
                        {
                            if (value.mDataAndFlag == 0 ||
                                value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)
                            {
                                Approach.SetData(0,
                                                 eAprItem.itHCM2010RoundaboutCriticalHeadwayLeft);
                            }
                            else
                            {
                                // This is the same offset scheme as the right lane, but it is
                                // measured against the left-lane default and stored under the
                                // left-lane item.
                                Approach.SetData(value.OverridableToInt() -
                                                 HCM2010Roundabout.DefaultCriticalHeadway(ApproachId,
                                                                                          HCM2010_RoundaboutLaneType.RB_LEFT_LANE),
                                                 eAprItem.itHCM2010RoundaboutCriticalHeadwayLeft);
                            }

                            NotifyPropertyChanged("");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the lane designated moves.
        /// </summary>
        /// <value>The lane designated moves.</value>
        public string LaneDesignatedMoves
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[
                    (int)LaneType];
                    byte designatedMoves = roundaboutLane.mDesignatedMoves;
                    string result = string.Empty;

                    // A bypass lane carrying the bypass move is shown simply as "R" instead of
                    // decoding its flag bits.
                    if (LaneType == HCM2010_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                    {
                        return "R";
                    }

                    // Each movement flag found in the bitmask appends a letter, always in L, T, R
                    // order. For example, a lane with the left and through bits set shows "LT". A
                    // lane with no designated moves shows an empty string.
                    if (designatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        if ((designatedMoves & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                        {
                            result += "L";
                        }

                        if ((designatedMoves & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                        {
                            result += "T";
                        }

                        if ((designatedMoves & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                        {
                            result += "R";
                        }

                        return result;
                    }
                }

                return string.Empty;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane assumed moves.
        /// </summary>
        /// <value>The lane assumed moves.</value>
        public string LaneAssumedMoves
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(
                                                                                                                            int)LaneType];
                    byte designatedMoves = roundaboutLane.mDesignatedMoves;
                    string result = string.Empty;

                    // The designated moves only decide whether the lane is in use. The letters
                    // themselves come from mAssumedMoves, in the same L, T, R order. A bypass lane
                    // gets no special "R" case here.
                    if (designatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        byte assumedMoves = roundaboutLane.mAssumedMoves;

                        if ((assumedMoves & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                        {
                            result += "L";
                        }

                        if ((assumedMoves & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                        {
                            result += "T";
                        }

                        if ((assumedMoves & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                        {
                            result += "R";
                        }

                        return result;
                    }
                }

                return string.Empty;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the bypass channelized.
        /// </summary>
        /// <value>The bypass channelized.</value>
        public int Channelized
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];
                    byte designatedMoves = roundaboutLane.mDesignatedMoves;

                    // A channel type is reported only on the bypass lane row with the bypass move.
                    // Any other row shows 0.
                    if (LaneType == HCM2010_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                    {
                        // Channel types above RT_CHANNELIZED_FREE are capped to that value for
                        // display, so no number larger than it is ever returned.
                        if (Approach != null && Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                        {
                            return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                        }

                        if (Approach != null)
                        {
                            return Approach.mRightChannelType;
                        }
                    }
                }

                return 0;
            }
            set
            {
                if (Approach != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // The raw value is written with no lane-type or range check, unlike the
                        // getter, which caps what it shows.
                        Approach.SetData(value, eAprItem.itChannel);
                        NotifyPropertyChanged("");
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the lane utilization.
        /// </summary>
        /// <value>The lane utilization.</value>
        public int LaneUtilization
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    // The lane-level getters from here to the end share this gate. A lane with no
                    // designated moves is unused and reports 0 or an empty string.
                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // The utilization ratio is scaled by 1000 and rounded half away from zero.
                        // For example, 0.473 is shown as 473.
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mLaneUtilization * 1000f),
                                               0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the pass car flow rate.
        /// </summary>
        /// <value>The pass car flow rate.</value>
        public int LanePassCarFlowRate
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        return roundaboutLane.mPasCarFlowRate;
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the pass car capacity.
        /// </summary>
        /// <value>The pass car capacity.</value>
        public int LanePassCarCapacity
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[
                    (int)LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Capacity is rounded to the nearest whole passenger car per hour, with
                        // halves rounded away from zero.
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mPasCarCapacity), 0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the entry heavy vehicle adjustment factor.
        /// </summary>
        /// <value>The entry heavy veh adjustment factor.</value>
        public int EntryHVAdjustmentFactor
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // The heavy-vehicle factor uses the same thousandths scaling as
                        // LaneUtilization. For example, 0.98 becomes 980.
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mLaneHeavyVehAdjustFactor * 1000f),
                                               0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane veh entry flow rate.
        /// </summary>
        /// <value>The lane veh entry flow rate.</value>
        public int LaneVehEntryFlowRate
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mVehFlowRate), 0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane veh capacity.
        /// </summary>
        /// <value>The lane veh capacity.</value>
        public int LaneVehCapacity
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mVehCapacity), 0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane volume-to-capacity ratio.
        /// </summary>
        /// <value>The volume-to-capacity ratio.</value>
        public int VolumeToCapacityRatio
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // The ratio is shown in thousandths. For example, a volume-to-capacity
                        // ratio of 0.85 gives 850.
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mVolumeToCapacity * 1000f),
                                               0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane delay.
        /// </summary>
        /// <value>The control delay.</value>
        public int ControlDelay
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Control delay is shown in tenths, the same scaling as ApproachDelay. For
                        // example, 8.46 gives 84.6, which rounds to 85.
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mControlDelay * 10f), 0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the los.
        /// </summary>
        /// <value>The LOS.</value>
        public string LOS
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        return roundaboutLane.mLegLaneLOS;
                    }
                }

                return string.Empty;
            }
            set { }
        }


        /// <summary>
        /// Gets or sets the lane 95 percentile queue.
        /// </summary>
        /// <value>The lane 95 percentile queue.</value>
        public int Lane95PercentileQueue
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_RoundaboutLane roundaboutLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)
                                                                                                                          LaneType];

                    if (roundaboutLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // The queue is rounded to a whole number using the same
                        // half-away-from-zero rule as the other lane values.
                        return (int)Math.Round(Convert.ToDouble(roundaboutLane.mLane95PercentileQueue), 0, MidpointRounding.AwayFromZero);
                    }
                }

                return 0;
            }
            set { }
        }


        /// <summary>
        /// Every setter in this class that writes data to the approach goes through this check
        /// first.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        #endregion

        /// <summary>
        /// Left empty: this presenter has no dynamic combo values to refresh.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }

        /// <summary>
        /// Updates the hcm calculations.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            // Rebinding to the current NodeId must come before CalculateLegs so that the legs are
            // computed for the node now selected. Without a node, or without a model from
            // CreateHCM2010RoundaboutStruct, nothing is recalculated.
            if (Node != null && HCM2010Roundabout != null)
            {
                HCM2010Roundabout.SetRoundaboutNode((CoreNetwork)Network, NodeId);
                HCM2010Roundabout.CalculateLegs();
            }
        }
    }
}
