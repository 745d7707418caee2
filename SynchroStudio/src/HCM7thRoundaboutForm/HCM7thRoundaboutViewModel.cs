/*
 * Presents one lane row of one approach from a computed HCM7thRoundabout result. It reads the leg
 * and lane data from the HCM7thRoundabout result object, and lane counts from the circle node held
 * by the global network manager. ApproachId picks the leg in mRoundaboutLegs, and LaneType picks
 * the lane in that leg's mRoundaboutLanes. Leg-wide figures appear only on the RB_RIGHT_LANE row,
 * and lane figures only when the lane's designated moves differ from HCM7th_RB_NONE_MOVE; other
 * rows show 0, an empty string, 1 or a default SIM_Overridable. Several fractional results are
 * scaled by 10 or 1000 and rounded away from zero to integers. The editable inputs write through
 * Approach.SetData only when CheckAllowedForLightStatus passes, and then raise
 * NotifyPropertyChanged.
 */
using System;
using SynchroStudio.Synchro;
using CircleUnit;
using NetManagerUnit;
using GrapHelpUnit;

using HCM7thRoundabout;
using SynchroStudio.Models.V12.Core;
using static HCM7thRoundabout.HCM7thRoundaboutUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;

namespace HCM7thRoundaboutForm
{
    /// <summary>
    /// Each instance is one row: HCM7thRoundabout and LaneType are set on it, and together with
    /// ApproachId they choose the leg and lane that every getter below indexes.
    /// </summary>
    public class HCM7thRoundaboutViewModel : PropFormViewModel
    {
        /// <summary>
        /// Computed result for the whole roundabout; when it is null, the guarded getters fall back
        /// to 0, String.Empty or a default SIM_Overridable instead of indexing mRoundaboutLegs.
        /// </summary>
        public HCM7th_SIM_HCM7thRoundabout HCM7thRoundabout { get; set; }
        /// <summary>
        /// Cast to Int32, this indexes both mRoundaboutLanes and HCM7th_RB_LANE_TYPE_NAME; the
        /// RB_RIGHT_LANE value also decides which row carries the leg-wide figures.
        /// </summary>
        public HCM7th_SIM_RoundaboutLaneType LaneType { get; set; }

        /// <summary>
        /// Looks the node up in the global gNetManager.mNodes by Node.mNodeId; the as cast yields
        /// null when that node is not a TCircle, and null is also returned when Node itself is
        /// null.
        /// </summary>
        public TCircle CircleNode
        {
            get
            {
                if (Node != null)
                    return NetManagerUnitUnit.gNetManager.mNodes[(Int32)Node.mNodeId] as TCircle;
                else
                    return null;
            }
        }

        public Int32 ExitLanes
        {
            get
            {
                if (CircleNode != null)
                {
                    // Leg-wide counts are returned only on the right-lane row, so a leg's totals
                    // appear on one row instead of being repeated on every lane row of the same
                    // approach.
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return CircleNode.CircleExitLanesNumber(ApproachId);
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Unlike the exit and conflicting counts, which come from the circle node, the entry lane
        /// count is read from the computed roundabout leg, so it is 0 until HCM7thRoundabout is
        /// set.
        /// </summary>
        public Int32 EntryLanes
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutEntryLanes;                        
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Reads the circulating lane count that the circle node reports for this approach; it is 0
        /// when the node is not a TCircle or the row is not the right lane.
        /// </summary>
        public Int32 ConflictingLanes
        {
            get
            {
                if (CircleNode != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return CircleNode.CirculatingLanesNumber(ApproachId);
                }

                return 0;
            }
            // Only the right-lane row accepts an edit; on any other row, or with no Approach, the
            // assignment does nothing and raises no notification.
            set
            {
                if (Approach != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    {
                        if (CheckAllowedForLightStatus())
                        {
                            // The stored item is the circle's lane count minus the entered value:
                            // with mCircleLanesNumber 3 and an entered value of 1, the number 2 is
                            // written to itConflictingCircleLanes.
                            Approach.SetData(Node.mCircleLanesNumber - value, eAprItem.itConflictingCircleLanes);                            
                        }
                        // Raised even when CheckAllowedForLightStatus refused the write, so a
                        // binding that re-reads the getter shows the value actually held rather
                        // than the rejected entry.
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Leg's mLegAdjVehFlowRate, shown on the right-lane row only and returned as stored,
        /// without scaling.
        /// </summary>
        public Int32 AdjVol
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mLegAdjVehFlowRate;
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Returns the leg's mLegPassCarFlowRate as stored; other rows and a missing result give 0.
        /// </summary>
        public Int32 DemandFlowRate
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mLegPassCarFlowRate;
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Leg's mCirculatingFlowRate, shown only on the right-lane row.
        /// </summary>
        public Int32 VehCirculating
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mCirculatingFlowRate;                        
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Leg's mExitingFlowRate, shown only on the right-lane row.
        /// </summary>
        public Int32 VehExiting
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mExitingFlowRate;                    
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Leg's mPedFlowRate, shown only on the right-lane row.
        /// </summary>
        public Int32 PedVolume
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mPedFlowRate;                        
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 PedCapacityAdjustment
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    // Scaled to thousandths before rounding away from zero: a factor of 0.5625
                    // becomes 562.5 and then 563.
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return (Int32)(Math.Round(Convert.ToDouble(HCM7thRoundabout.mRoundaboutLegs[ApproachId].mPedCapacityAdjustment * 1000), MidpointRounding.AwayFromZero));
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 ApproachDelay
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    // Kept to one decimal place by scaling by 10: a delay of 8.25 becomes 82.5 and
                    // rounds away from zero to 83.
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return (Int32)(Math.Round(Convert.ToDouble(HCM7thRoundabout.mRoundaboutLegs[ApproachId].mApproachDelay * 10), MidpointRounding.AwayFromZero));
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Leg's mApproachLOS text; rows other than the right lane and a missing result give
        /// String.Empty rather than null.
        /// </summary>
        public String ApproachLOS
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mApproachLOS;
                }

                return String.Empty;
            }
            set
            {
                
            }
        }

        public String LaneName
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    // Shown for any lane type, not only the right lane, provided the lane's
                    // designated moves differ from HCM7th_RB_NONE_MOVE; the name is taken from
                    // HCM7th_RB_LANE_TYPE_NAME at the lane type's numeric value.
                    if (HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType].mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                        return HCM7th_RB_LANE_TYPE_NAME[(Int32)LaneType];
                }

                return String.Empty;
            }
            set
            {
                
            }
        }

        public String LaneDesignatedMoves
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    Byte designatedMoves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType].mDesignatedMoves;
                    String moves = String.Empty;
                        
                    // A bypass lane carrying exactly HCM7th_RB_BYPASS_MOVE is shown as R alone,
                    // without testing the individual move bits.
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                    {
                        return "R";
                    }
                    else
                    {
                        // Every other lane, including a bypass lane whose moves are not exactly
                        // HCM7th_RB_BYPASS_MOVE, is spelled from its move bits.
                        if (designatedMoves != HCM7th_RB_NONE_MOVE)
                        {
                            // Letters are appended in the fixed order L, T, R, so a lane with both
                            // the L and T bits set reads LT regardless of which bit is higher.
                            if ((designatedMoves & HCM7th_RB_L_MOVE) != 0)
                                moves += "L";
                            if ((designatedMoves & HCM7th_RB_T_MOVE) != 0)
                                moves += "T";
                            if ((designatedMoves & HCM7th_RB_R_MOVE) != 0)
                                moves += "R";
                            return moves;
                        }
                    }
                }

                return String.Empty;
            }
            set
            {
                
            }
        }

        public String LaneAssumedMoves
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    Byte designatedMoves = curLane.mDesignatedMoves;
                    String moves = String.Empty;

                    // The gate tests the designated moves, but the letters come from
                    // mAssumedMoves, so a lane with designated moves and no assumed bits yields an
                    // empty string.
                    if (designatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        Byte assumedMoves = curLane.mAssumedMoves;
                        if ((assumedMoves & HCM7th_RB_L_MOVE) != 0)
                            moves += "L";
                        if ((assumedMoves & HCM7th_RB_T_MOVE) != 0)
                            moves += "T";
                        if ((assumedMoves & HCM7th_RB_R_MOVE) != 0)
                            moves += "R";
                        return moves;
                    }
                }

                return String.Empty;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Reports the right-turn channel type only on a bypass lane carrying
        /// HCM7th_RB_BYPASS_MOVE; every other row reads 0.
        /// </summary>
        public Int32 Channelized
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    Byte designatedMoves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType].mDesignatedMoves;
                
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                    {
                        // Channel types above RT_CHANNELIZED_FREE are clamped down to it, so the
                        // getter never returns a value larger than RT_CHANNELIZED_FREE.
                        if (Approach.mRightChannelType > Convert.ToByte(RT_CHANNELIZED_FREE))
                            return RT_CHANNELIZED_FREE;
                        else
                            return Approach.mRightChannelType;
                    }
                }

                return 0;
            }
            // Unlike the getter, the setter does not check the lane type, so an edit on any row
            // writes the value into itChannel for the whole approach.
            set
            {
                if (Approach != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        Approach.SetData(value, eAprItem.itChannel);                    
                    }
                    // As in the other editable properties, the notification follows even a refused
                    // write.
                    NotifyPropertyChanged();                    
                }
            }
        }

        public Int32 LaneUtilization
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE) {                    
                        // Lane utilization in thousandths, rounded away from zero; 0 when the lane
                        // has no designated moves.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mLaneUtilization * 1000), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Returns the computed follow-up headway for this lane, or a default SIM_Overridable when
        /// the lane does not apply or HCM7thRoundabout is null.
        /// </summary>
        public SIM_Overridable RoundaboutFollowUpHeadway
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    Byte designatedMoves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType].mDesignatedMoves;

                    // A bypass lane carrying the bypass move has a headway only when the
                    // approach's right channel type equals RT_CHANNELIZED_YIELD; for any other
                    // channel type this branch returns nothing and the default at the end is used.
                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                    {
                        if (Approach.mRightChannelType == Convert.ToByte(RT_CHANNELIZED_YIELD))
                        {
                            return HCM7thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE);
                        }
                    }
                    else if (designatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Any other lane with designated moves, including a bypass lane whose
                        // moves are not exactly HCM7th_RB_BYPASS_MOVE, asks for the headway by its
                        // own lane type.
                        return HCM7thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, LaneType);
                    }
                }

                return new SIM_Overridable();
            }
            set
            {
                if (Approach != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Each lane type writes to its own approach item; a lane type other than
                        // left, right or bypass writes nothing, though the notification is still
                        // raised.
                        if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_LEFT_LANE)
                        {
                            // An mDataAndFlag of 0 or -9999 stores 0 directly; any other value is
                            // passed through OverridableToInt before being stored.
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM7thRoundaboutFollowUpHeadwayLeft);
                            else
                                Approach.SetData(OverridableToInt(value), eAprItem.itHCM7thRoundaboutFollowUpHeadwayLeft);
                        }
                        else if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM7thRoundaboutFollowUpHeadwayRight);
                            else
                                Approach.SetData(OverridableToInt(value), eAprItem.itHCM7thRoundaboutFollowUpHeadwayRight);
                        }
                        else if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM7thRoundaboutFollowUpHeadwayByPass);
                            else
                                Approach.SetData(OverridableToInt(value), eAprItem.itHCM7thRoundaboutFollowUpHeadwayByPass);
                        }
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Follows the same rules as RoundaboutFollowUpHeadway, asking GetRoundaboutCriticalHeadway
        /// instead: the bypass lane needs RT_CHANNELIZED_YIELD, other lanes need designated moves.
        /// </summary>
        public SIM_Overridable RoundaboutCriticalHeadway
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    Byte designatedMoves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType].mDesignatedMoves;

                    if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                    {
                        if (Approach.mRightChannelType == Convert.ToByte(RT_CHANNELIZED_YIELD))
                        {
                            return HCM7thRoundabout.GetRoundaboutCriticalHeadway(ApproachId, HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE);
                        }
                    }
                    else if (designatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        return HCM7thRoundabout.GetRoundaboutCriticalHeadway(ApproachId, LaneType);
                    }
                }

                return new SIM_Overridable();
            }
            set
            {
                if (Approach != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Same lane-type mapping as the follow-up headway setter, onto the three
                        // critical headway items, with 0 and -9999 stored as 0.
                        if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_LEFT_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM7thRoundaboutCriticalHeadwayLeft);
                            else
                                Approach.SetData(OverridableToInt(value), eAprItem.itHCM7thRoundaboutCriticalHeadwayLeft);
                        }
                        else if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM7thRoundaboutCriticalHeadwayRight);
                            else
                                Approach.SetData(OverridableToInt(value), eAprItem.itHCM7thRoundaboutCriticalHeadwayRight);
                        }
                        else if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM7thRoundaboutCriticalHeadwayByPass);
                            else
                                Approach.SetData(OverridableToInt(value), eAprItem.itHCM7thRoundaboutCriticalHeadwayByPass);
                        }
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public Int32 AIntercept
        {
            get
            {
                // Reads the lane without first checking HCM7thRoundabout, so it relies on the
                // result object being present when this property is read.
                HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                Byte designatedMoves = curLane.mDesignatedMoves;

                if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                {
                    if (Approach.mRightChannelType == Convert.ToByte(RT_CHANNELIZED_YIELD))
                    {
                        // Rounded to a whole number with halves away from zero, so an intercept of
                        // 1380.5 is returned as 1381.
                        return (Int32)Math.Round(curLane.AIntercept, MidpointRounding.AwayFromZero);
                    }
                }
                else if (designatedMoves != HCM7th_RB_NONE_MOVE)
                {
                    return (Int32)Math.Round(curLane.AIntercept, MidpointRounding.AwayFromZero);
                }

                // Rows that do not apply report 1 rather than 0, unlike the result properties
                // above.
                return 1;
            }
        }

        /// <summary>
        /// Returns the lane's BSlope unrounded under the same bypass-yield and designated-move
        /// rules as AIntercept; rows that do not apply report 1.0.
        /// </summary>
        public Double BSlope
        {
            get
            {
                HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                Byte designatedMoves = curLane.mDesignatedMoves;

                if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                {
                    if (Approach.mRightChannelType == Convert.ToByte(RT_CHANNELIZED_YIELD))
                    {
                        return curLane.BSlope;
                    }
                }
                else if (designatedMoves != HCM7th_RB_NONE_MOVE)
                {
                    return curLane.BSlope;
                }

                return 1.0;
            }
        }

        /// <summary>
        /// Returns the lane's AInterceptFac under the same bypass-yield and designated-move rules,
        /// defaulting to 1.0.
        /// </summary>
        public Double AInterceptFactor
        {
            get
            {
                HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                Byte designatedMoves = curLane.mDesignatedMoves;

                if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                {
                    if (Approach.mRightChannelType == Convert.ToByte(RT_CHANNELIZED_YIELD))
                    {
                        return curLane.AInterceptFac;
                    }
                }
                else if (designatedMoves != HCM7th_RB_NONE_MOVE)
                {
                    return curLane.AInterceptFac;
                }

                return 1.0;
            }
        }

        /// <summary>
        /// Returns the lane's BSlopeFac under the same rules, defaulting to 1.0 for rows that do
        /// not apply.
        /// </summary>
        public Double BSlopeFactor
        {
            get
            {
                HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                Byte designatedMoves = curLane.mDesignatedMoves;

                if (LaneType == HCM7th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM7th_RB_BYPASS_MOVE)
                {
                    if (Approach.mRightChannelType == Convert.ToByte(RT_CHANNELIZED_YIELD))
                    {
                        return curLane.BSlopeFac;
                    }
                }
                else if (designatedMoves != HCM7th_RB_NONE_MOVE)
                {
                    return curLane.BSlopeFac;
                }

                return 1.0;
            }
        }

        /// <summary>
        /// Lane mPasCarFlowRate returned as stored, without scaling or rounding; 0 when the lane
        /// has no designated moves.
        /// </summary>
        public Int32 LanePassCarFlowRate
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        return curLane.mPasCarFlowRate;
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 EntryHVAdjustmentFactor
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Heavy-vehicle factor in thousandths, rounded away from zero: a factor of
                        // 0.9 reads 900.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 LanePassCarCapacity
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Capacity is rounded to a whole number with halves away from zero and no
                        // scaling: 612.5 becomes 613.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mPasCarCapacity), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 LaneVehEntryFlowRate
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Vehicle entry flow mVehFlowRate, rounded to a whole number the same way
                        // as the capacities.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mVehFlowRate), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 LaneVehCapacity
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Lane mVehCapacity, rounded to a whole number with halves away from zero.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mVehCapacity), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 VolumeToCapacityRatio
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Ratio in thousandths: a volume-to-capacity ratio of 0.75 becomes 750,
                        // and 1.2345 becomes 1234.5, which rounds to 1235.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        public Int32 ControlDelay
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Control delay in tenths, rounded away from zero: a delay of 12.5 becomes
                        // 125.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mControlDelay * 10), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        public String LOS
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Lane mLegLaneLOS text, or String.Empty when the lane has no designated
                        // moves or the result is missing.
                        return curLane.mLegLaneLOS;
                    }
                }

                return String.Empty;
            }
            set
            {
                
            }
        }

        public Int32 Lane95PercentileQueue
        {
            get
            {
                if (HCM7thRoundabout != null)
                {
                    HCM7th_SIM_RoundaboutLane curLane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(Int32)LaneType];
                    if (curLane.mDesignatedMoves != HCM7th_RB_NONE_MOVE)
                    {
                        // Lane mLane95PercentileQueue rounded to a whole number with halves away
                        // from zero.
                        return (Int32)(Math.Round(Convert.ToDouble(curLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero));
                    }
                }

                return 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Gate used by every setter here: it returns the negation of
        /// NetworkUnitUnit.NotAllowedForLightStatus, so a false result leaves Approach unchanged
        /// while the setters still raise their notifications.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return false;
            }
            else
            {
                return true;
            }
        } 
        
        /// <summary>
        /// Overridden with an empty body, so calling it on this view model changes nothing.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }
    }
}
