/*
 * Shows the results of an HCM 6th-edition roundabout model for one approach and one lane row of a
 * property form, and writes back a few user-editable inputs. CreateHCM6thRoundaboutStruct builds
 * the model from a network, UpdateHCMCalcs binds it to the current NodeId and runs CalculateLegs,
 * and the getters then read leg and lane fields indexed by ApproachId and by the integer value of
 * LaneType. Approach-level values appear only on the left-lane row, so each approach shows them
 * once. Fractional results are scaled by 1000 or 10 and rounded to integers. Editable setters
 * check CheckAllowedForLightStatus, write through Approach.SetData, then raise
 * NotifyPropertyChanged.
 */
using System;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    /// <summary>
    /// One instance serves one row of the form, selected by the ApproachId from the base class and
    /// by LaneType. Getters for display-only values have empty setters, so assigning to them has no
    /// effect.
    /// </summary>
    public class HCM6thRoundaboutPresenter : PropFormPresenter
    {
        /// <summary>
        /// Null until CreateHCM6thRoundaboutStruct runs. While it is null, every result getter
        /// returns 0, an empty string or a default Overridable instead of indexing into the model.
        /// </summary>
        public HCM6th_Roundabout HCM6thRoundabout { get; set; }

        public HCM6thRoundaboutPresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Replaces any earlier model, and earlier results with it. UpdateHCMCalcs does nothing
        /// until this has been called.
        /// </summary>
        public void CreateHCM6thRoundaboutStruct(CoreNetwork network)
        {
            HCM6thRoundabout = new HCM6th_Roundabout(network);
        }

        /// <summary>
        /// Backing store for LaneType, which holds its value as the enum's integer.
        /// </summary>
        public int IntersectionLaneId
        {
            set;get;
        }

        /// <summary>
        /// The integer stored here is also used directly as the index into mRoundaboutLanes in the
        /// lane properties below. The value must therefore be a valid lane slot for the current
        /// leg.
        /// </summary>
        public HCM6th_RoundaboutLaneType LaneType
        {
            set
            {
                IntersectionLaneId = (int)value;
            }
            get
            {
                return (HCM6th_RoundaboutLaneType)IntersectionLaneId;
            }
        }

        /// <summary>
        /// Null when there is no Node, or when the node's geometry is not a RoundaboutGeometry (the
        /// as cast fails). Callers such as ExitLanes test for null instead of handling an
        /// exception.
        /// </summary>
        public RoundaboutGeometry CircleNode
        {
            get
            {
                if (Node != null)
                {
                    return Node.geometry as RoundaboutGeometry;
                }
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Approach-level value from the calculated leg. Rows other than the left lane return 0, so
        /// the number appears once per approach.
        /// </summary>
        public int EntryLanes
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutEntryLanes;
                }
                return 0;
               
            }

            set
            {
            }
        }

        /// <summary>
        /// Unlike the other approach values, the getter reads the node's approach directly, not the
        /// calculated model. It reflects the stored geometry without UpdateHCMCalcs, and it guards
        /// against a missing approach slot.
        /// </summary>
        public int ConflictingLanes
        {
            get
            {
                if (Node != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE && Node.mApproachs[ApproachId] != null)
                {
                    return Node.mApproachs[ApproachId].CirculatingLanesNumber(); 
                }
                return 0;
            }

            set
            {
                if (Approach != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE && CheckAllowedForLightStatus())
                {
                    // Stores the complement of the entered count against the circle's lane total.
                    // For example, with mCircleLanesNumber = 2, entering 2 stores 0 and entering 1
                    // stores 1. The getter then reads back through CirculatingLanesNumber.
                    Approach.SetData(Node.mCircleLanesNumber- value,eAprItem.itConflictingCircleLanes); // set by user
                    // Raised only when the write actually happened, so a blocked or non-left-lane
                    // edit fires no change notification.
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Read from the roundabout geometry, not from the calculated leg. It is 0 when the node
        /// has no RoundaboutGeometry or this is not the left-lane row.
        /// </summary>
        public int ExitLanes
        {
            get
            {
                if (CircleNode != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return CircleNode.CircleExitLanesNumber(ApproachId);
                }
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Adjusted vehicle flow rate of the whole leg, read from the last CalculateLegs run. It
        /// shows on the left-lane row only.
        /// </summary>
        public int AdjVol
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mLegAdjVehFlowRate;
                }
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Despite its name, this returns the leg's passenger-car flow rate field from the model.
        /// It is left-lane row only.
        /// </summary>
        public int DemandFlowRate
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mLegPassCarFlowRate;
                }
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Circulating flow rate the model computed in front of this leg. It is left-lane row only
        /// and 0 elsewhere.
        /// </summary>
        public int VehCirculating
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mCirculatingFlowRate;
                }
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Exiting flow rate computed for this leg. It is left-lane row only and 0 elsewhere.
        /// </summary>
        public int VehExiting
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mExitingFlowRate;
                }
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Pedestrian flow rate for the leg, as held by the model. It is left-lane row only.
        /// </summary>
        public int PedVolume
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mPedFlowRate;
                }
                return 0;
            }

            set
            {
            }
        }

        public int PedCapacityAdjustment
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    // The factor is scaled by 1000 and rounded half away from zero, so three
                    // decimals fit in an int. For example, 0.9635 becomes 963.5, which rounds to
                    // 964.
                    return (int)Math.Round((Convert.ToDouble(HCM6thRoundabout.mRoundaboutLegs[ApproachId].mPedCapacityAdjustment * 1000)), 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }

            set
            {
            }
        }

        public int ApproachDelay
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    // The delay is scaled by 10 to keep one decimal. For example, 12.35 becomes
                    // 123.5, which rounds to 124 rather than the banker's 124/123 tie rule.
                    return (int)Math.Round((Convert.ToDouble(HCM6thRoundabout.mRoundaboutLegs[ApproachId].mApproachDelay * 10)), 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Approach level of service as a string. Non-left rows and a missing model give an empty
        /// string, not null.
        /// </summary>
        public string ApproachLOS
        {
            get
            {
                if (HCM6thRoundabout != null && LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                {
                    return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mApproachLOS;
                }
                return string.Empty;
            }

            set
            {
            }
        }

        /// <summary>
        /// This check is not limited to the left-lane row. Any lane slot with designated moves
        /// shows its name from HCM_RB_LANE_TYPE_NAME, indexed by the same LaneType integer used for
        /// mRoundaboutLanes.
        /// </summary>
        public string LaneName
        {
            get
            {
                if (HCM6thRoundabout != null 
                    && HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves!= HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    return HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)LaneType];    
                }
                return string.Empty;
            }

            set
            {
            }
        }

        /// <summary>
        /// Returns the model's follow-up headway for this lane. The bypass lane is shown only when
        /// its move is the bypass move and the approach's right channel type is
        /// RT_CHANNELIZED_YIELD. Any other lane with a designated move is shown unconditionally.
        /// </summary>
        public Overridable RoundaboutFollowUpHeadway
        {
            get
            {
                if (HCM6thRoundabout != null )
                { 
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    byte move = tempLane.mDesignatedMoves;

                    // The bypass test comes first. A bypass lane carrying the bypass move never
                    // reaches the general branch, even when it is not yield-controlled; it falls
                    // through to the empty default instead.
                    if (LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE
                        && move == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                    {
                        if (Approach != null && Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                        { 
                            return HCM6thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, HCM6th_RoundaboutLaneType.RB_BYPASS_LANE);
                        }
                    }
                    else if (move != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {       
                        return HCM6thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, LaneType);
                    }
                }
                // A fresh default Overridable marks the row as having no value: no model, a lane
                // with no moves, or a bypass lane that is not yield-channelized.
                return new Overridable();
            }

            // Each lane type writes its own approach item: left, right or bypass. Any other
            // LaneType value is ignored silently. Writes are skipped when there is no Approach or
            // editing is not allowed.
            set
            {
                if (Approach != null && CheckAllowedForLightStatus())
                {
                    if (LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                    {
                        // Both a zero flag word and SET_VALUE_TO_DEFAULT are stored as 0, which
                        // the item treats as the generic value. Any other input is packed by
                        // OverridableToInt.
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)  // Generic
                        {
                            Approach.SetData(0, eAprItem.itHCM6thRoundaboutFollowUpHeadwayLeft);
                        }
                        else
                        {
                            Approach.SetData(value.OverridableToInt(), eAprItem.itHCM6thRoundaboutFollowUpHeadwayLeft);
                        }
                        NotifyPropertyChanged("");
                    }
                    else if (LaneType == HCM6th_RoundaboutLaneType.RB_RIGHT_LANE)
                    {
                        // Same default rule as the left lane, applied to the right-lane follow-up
                        // item.
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)  // Generic
                        {
                            Approach.SetData(0, eAprItem.itHCM6thRoundaboutFollowUpHeadwayRight);
                        }
                        else
                        {
                            Approach.SetData(value.OverridableToInt(), eAprItem.itHCM6thRoundaboutFollowUpHeadwayRight);
                        }
                        NotifyPropertyChanged("");
                    }
                    else if (LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE)
                    {
                        // Same default rule, applied to the bypass follow-up item.
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)  // Generic
                        {
                            Approach.SetData(0, eAprItem.itHCM6thRoundaboutFollowUpHeadwayByPass);
                        }
                        else
                        {
                            Approach.SetData(value.OverridableToInt(), eAprItem.itHCM6thRoundaboutFollowUpHeadwayByPass);
                        }
                        NotifyPropertyChanged("");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same lane-selection rules as RoundaboutFollowUpHeadway, but reads
        /// GetRoundaboutCriticalHeadway. The two columns therefore blank out for the same rows.
        /// </summary>
        public Overridable RoundaboutCriticalHeadway
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    byte move = tempLane.mDesignatedMoves;
                    if (LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE
                        && move == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                    {
                        if (Approach != null && Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                        {
                            return HCM6thRoundabout.GetRoundaboutCriticalHeadway(ApproachId, HCM6th_RoundaboutLaneType.RB_BYPASS_LANE);
                        }
                    }
                    else if (move != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                            return HCM6thRoundabout.GetRoundaboutCriticalHeadway(ApproachId, LaneType);
                    }
                }
                return new Overridable();
            }

            // Mirrors the follow-up setter, writing the three critical-headway items. It uses the
            // same 0/SET_VALUE_TO_DEFAULT rule and ignores other lane types.
            set
            {
                if (Approach != null && CheckAllowedForLightStatus())
                {
                    if (LaneType == HCM6th_RoundaboutLaneType.RB_LEFT_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)  // Generic
                        {
                            Approach.SetData(0, eAprItem.itHCM6thRoundaboutCriticalHeadwayLeft);
                        }
                        else
                        {
                            Approach.SetData(value.OverridableToInt(), eAprItem.itHCM6thRoundaboutCriticalHeadwayLeft);
                        }
                        NotifyPropertyChanged("");
                    }
                    else if (LaneType == HCM6th_RoundaboutLaneType.RB_RIGHT_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT) // Generic
                        {
                            Approach.SetData(0, eAprItem.itHCM6thRoundaboutCriticalHeadwayRight);
                        }
                        else
                        {
                            Approach.SetData(value.OverridableToInt(), eAprItem.itHCM6thRoundaboutCriticalHeadwayRight);
                        }
                        NotifyPropertyChanged("");
                    }
                    else if (LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)  // Generic
                        {
                            Approach.SetData(0, eAprItem.itHCM6thRoundaboutCriticalHeadwayByPass);
                        }
                        else
                        {
                            Approach.SetData(value.OverridableToInt(), eAprItem.itHCM6thRoundaboutCriticalHeadwayByPass);
                        }
                        NotifyPropertyChanged("");
                    }
                }            
            }
        }

        /// <summary>
        /// Builds the designated-move label from the lane's bit flags, always in L, T, R order. For
        /// example, a byte with the L and T flags set gives "LT". A bypass lane carrying the bypass
        /// move is labelled "R" without inspecting the bits.
        /// </summary>
        public string LaneDesignatedMoves
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    byte move = tempLane.mDesignatedMoves;
                    string str = string.Empty;
                   
                    if (LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE
                        && move == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                    {
                        return "R";
                    }
                    else if (move != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        if ((move & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                        {
                            str = str + "L";
                        }
                        if ((move & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                        {
                            str = str + "T";
                        }
                        if ((move & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                        {
                            str = str + "R";
                        }
                        
                        return str;
                    }
                }
                return string.Empty;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gated on the designated moves, like the other lane columns, but the letters come from
        /// mAssumedMoves. There is no bypass special case here, so the bypass row shows whatever
        /// assumed bits the model set.
        /// </summary>
        public string LaneAssumedMoves
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    byte move = tempLane.mDesignatedMoves;
                    string str = string.Empty;

                    if (move != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        byte movement = tempLane.mAssumedMoves;    
                        if ((movement & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                        {
                            str = str + "L";
                        }
                        if ((movement & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                        {
                            str = str + "T";
                        }
                        if ((movement & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                        {
                            str = str + "R";
                        }

                        return str;                   
                    }
                }
                return string.Empty;
            }

            set
            {
            }
        }

        /// <summary>
        /// Non-zero only for a bypass lane that carries the bypass move. Right channel types above
        /// RT_CHANNELIZED_FREE are reported as RT_CHANNELIZED_FREE, and lower values are returned
        /// as stored.
        /// </summary>
        public int Channelized
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    byte move = tempLane.mDesignatedMoves;
                    if (LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE
                        && move == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                    {
                        if (Approach != null && Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                        {
                            return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                        }
                        else if (Approach!=null)
                        {
                            return Approach.mRightChannelType;
                        }
                    }
                }
                return 0;
            }

            // This setter is not restricted by LaneType. An assignment from any row writes the
            // approach-wide itChannel item, provided editing is allowed.
            set
            {
                if (Approach != null && CheckAllowedForLightStatus())
                {
                    Approach.SetData(value, eAprItem.itChannel);
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Lane-level results below share one rule: they are 0 or empty when the model is missing
        /// or the lane has no designated move. That rule keeps unused lane rows blank.
        /// </summary>
        public int LaneUtilization
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // The utilization share is scaled by 1000. For example, 0.53 becomes 530.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mLaneUtilization * 1000)), 0, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public int LanePassCarFlowRate
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Returned as stored, with no rounding, unlike the capacity and flow
                        // fields nearby.
                        return tempLane.mPasCarFlowRate;
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public int LanePassCarCapacity
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Capacity is rounded half away from zero to a whole passenger car per
                        // hour figure before display.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mPasCarCapacity)), 0, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public int EntryHVAdjustmentFactor
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Heavy-vehicle factor scaled by 1000. For example, 0.9524 becomes 952.4,
                        // which rounds to 952.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mLaneHeavyVehAdjustFactor * 1000)), 0, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public int LaneVehEntryFlowRate
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Vehicle entry flow rounded to a whole number, half away from zero.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mVehFlowRate)), 0, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public int LaneVehCapacity
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Vehicle capacity rounded the same way as the entry flow.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mVehCapacity)), 0, MidpointRounding.AwayFromZero);                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public int VolumeToCapacityRatio
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // The ratio is scaled by 1000. For example, 0.8125 becomes 812.5, which
                        // rounds away from zero to 813.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mVolumeToCapacity * 1000)), 0, MidpointRounding.AwayFromZero);                   
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public int ControlDelay
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Lane delay is scaled by 10 to keep one decimal, matching ApproachDelay.
                        // For example, 8.46 becomes 84.6, which rounds to 85.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mControlDelay * 10)), 0, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        public string LOS
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Lane LOS string straight from the model. Unused lanes give an empty
                        // string.
                        return tempLane.mLegLaneLOS;
                    }
                }
                return string.Empty;
            }

            set
            {
            }
        }

        public int Lane95PercentileQueue
        {
            get
            {
                if (HCM6thRoundabout != null)
                {
                    HCM6th_RoundaboutLane tempLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (tempLane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        // Queue length rounded to a whole value, half away from zero.
                        return (int)Math.Round((Convert.ToDouble(tempLane.mLane95PercentileQueue)), 0, MidpointRounding.AwayFromZero);
                    }
                }
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Every editing setter in this class consults this before calling SetData, so a true
        /// result from NetworkUnitUnit.NotAllowedForLightStatus blocks all writes here.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// The form has no dynamic combo lists, so there is nothing to refresh.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }

        /// <summary>
        /// Does nothing until both a Node and a model exist. CreateHCM6thRoundaboutStruct must run
        /// first. The cast to CoreNetwork throws if Network is of another type.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null && HCM6thRoundabout != null)
            {
                // Binds the model to the current network and NodeId before calculating, so
                // CalculateLegs runs for the node the form is showing.
                HCM6thRoundabout.SetRoundaboutNode((CoreNetwork)Network, NodeId);
                // Refreshes the leg and lane fields that all result getters read. Values shown
                // before this call are those of the previous calculation.
                HCM6thRoundabout.CalculateLegs();
            }
        }
    }
}
