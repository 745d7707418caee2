/*
 * Presents HCM 2010 roundabout analysis results for one approach and one lane row to a bound form.
 * Every getter reads from HCM2010Roundabout: leg values come from mRoundaboutLegs[ApproachId], and
 * lane values come from mRoundaboutLanes[(int)LaneType]. Leg-level figures appear only on the
 * right-lane row, and lane figures only when that lane has designated moves, so other rows show 0
 * or empty text. Fractional results are scaled to integers for display. Only three setters do
 * anything: conflicting lanes, channelization and the two headways. Each writes through
 * Approach.SetData, but only when the light status allows edits, and then raises
 * NotifyPropertyChanged.
 */
using CircleUnit;
using GrapHelpUnit;
using HCM2010Roundabout;
using NetManagerUnit;
using SynchroStudio.CreatedByIspiler;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.TimeControl;
using SynchroStudio.Synchro;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Printing.IndexedProperties;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using static HCM2010Roundabout.HCM2010RoundaboutUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;

namespace HCM2010RoundaboutForm
{
    /// <summary>
    /// Callers set HCM2010Roundabout and LaneType before binding. ApproachId must be a valid index
    /// into mRoundaboutLegs, and (int)LaneType a valid index into mRoundaboutLanes, because most
    /// getters index both arrays without bounds checks.
    /// </summary>
    public class HCM2010RoundaboutViewModel : PropFormViewModel
    {
        /// <summary>
        /// HCM2010Roundabout
        /// </summary>
        public HCM2010_SIM_HCM2010Roundabout HCM2010Roundabout { get; set; }
        /// <summary>
        /// Lane Type
        /// </summary>
        public HCM2010_SIM_RoundaboutLaneType LaneType { get; set; }
        /// <summary>
        /// Circle Node
        /// </summary>
        public TCircle CircleNode
        {
            // Looks up the node in the global network by Node.mNodeId on every access, with no
            // caching. The as-cast yields null when the node is not a TCircle, and the null-check
            // on Node also yields null, so dependent getters fall back to 0.
            get
            {
                if (Node != null)
                    return NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[Node.mNodeId] as TCircle;
                else
                    return null;
            }
        }
        /// <summary>
        /// Exit Lanes
        /// </summary>
        public int ExitLanes
        {
            get
            {
                // Leg-level values are shown once per approach, on the right-lane row only; the
                // other lane rows and a missing circle node produce 0.
                if (CircleNode != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return CircleNode.CircleExitLanesNumber(ApproachId);
                else
                    return 0;
            }
            // The empty setter makes the property writable for two-way binding, but any value
            // written to it is discarded. The same pattern applies to every other empty setter in
            // this class.
            set { }
        }
        /// <summary>
        /// Entry Lanes
        /// </summary>
        public int EntryLanes
        {
            get
            {
                // The entry lane count comes from the analysis result for this leg, not from the
                // circle node used by ExitLanes and ConflictingLanes.
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutEntryLanes;
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Conflicting Lanes
        /// </summary>
        public int ConflictingLanes
        {
            get
            {
                if (CircleNode != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return CircleNode.CirculatingLanesNumber(ApproachId);
                else
                    return 0;
            }
            // The value entered is the number of conflicting lanes, but the approach stores the
            // circle lane count minus that value. For example, with Node.mCircleLanesNumber = 2
            // and an entry of 1, SetData receives 1. Only the right-lane row accepts edits.
            set
            {
                if (Approach != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                {
                    if (CheckAllowedForLightStatus())
                        Approach.SetData(Node.mCircleLanesNumber - value, eAprItem.itConflictingCircleLanes);
                    // Raised whether or not the write was allowed, so bound controls re-read the
                    // getter and show what is actually stored.
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Adj Vol
        /// </summary>
        public int AdjVol
        {
            get
            {
                // Each leg figure below is passed through unchanged from the matching field on the
                // analysis leg: adjusted vehicle flow, passenger-car flow, circulating flow,
                // exiting flow and pedestrian flow.
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return HCM2010Roundabout.mRoundaboutLegs[ApproachId].mLegAdjVehFlowRate;
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Demand Flow Rate
        /// </summary>
        public int DemandFlowRate
        {
            get
            {
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return HCM2010Roundabout.mRoundaboutLegs[ApproachId].mLegPassCarFlowRate;
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Veh Circulating
        /// </summary>
        public int VehCirculating
        {
            get
            {
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return HCM2010Roundabout.mRoundaboutLegs[ApproachId].mCirculatingFlowRate;
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Veh Exiting
        /// </summary>
        public int VehExiting
        {
            get
            {
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return HCM2010Roundabout.mRoundaboutLegs[ApproachId].mExitingFlowRate;
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Ped Volume
        /// </summary>
        public int PedVolume
        {
            get
            {
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return HCM2010Roundabout.mRoundaboutLegs[ApproachId].mPedFlowRate;
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Ped Capacity Adjustment
        /// </summary>
        public int PedCapacityAdjustment
        {
            get
            {
                // The factor is multiplied by 1000 and rounded half away from zero to give an
                // integer. For example, 0.0625 becomes 62.5, which becomes 63.
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return (int)Math.Round(Convert.ToDouble(HCM2010Roundabout.mRoundaboutLegs[ApproachId].mPedCapacityAdjustment * 1000F), MidpointRounding.AwayFromZero);
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Approach Delay
        /// </summary>
        public int ApproachDelay
        {
            get
            {
                // Delay is kept to one decimal place as an integer, ten times its value. For
                // example, 12.25 becomes 122.5, which rounds away from zero to 123.
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return (int)Math.Round(Convert.ToDouble(HCM2010Roundabout.mRoundaboutLegs[ApproachId].mApproachDelay * 10F), MidpointRounding.AwayFromZero);
                else
                    return 0;
            }
            set { }
        }
        /// <summary>
        /// Approach LOS
        /// </summary>
        public string ApproachLOS
        {
            get
            {
                // Non-right-lane rows and a missing analysis object return an empty string, not a
                // level-of-service letter.
                if (HCM2010Roundabout != null && LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                    return HCM2010Roundabout.mRoundaboutLegs[ApproachId].mApproachLOS;
                else
                    return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Lane Name
        /// </summary>
        public string LaneName
        {
            get
            {
                // Unlike the leg values, the lane name appears for any lane type that has
                // designated moves. The name is taken from HCM2010_RB_LANE_TYPE_NAME at index
                // (int)LaneType.
                if (HCM2010Roundabout != null && HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                    return HCM2010_RB_LANE_TYPE_NAME[(int)LaneType];
                else
                    return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Lane Designated Moves
        /// </summary>
        public string LaneDesignatedMoves
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    byte designatedMoves = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;
                    string rStr = string.Empty;
                    // A bypass lane whose moves equal HCM2010_RB_BYPASS_MOVE exactly is shown as
                    // "R" straight away, without testing the individual move bits.
                    if (LaneType == HCM2010_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM2010_RB_BYPASS_MOVE)
                        return "R";
                    if (designatedMoves != HCM2010_RB_NONE_MOVE)
                    {
                        // Bits are tested in the fixed order L, T, R, so a lane with the left and
                        // through bits set reads "LT" whatever order the bits were set in.
                        if ((designatedMoves & HCM2010_RB_L_MOVE) != 0)
                            rStr += "L";
                        if ((designatedMoves & HCM2010_RB_T_MOVE) != 0)
                            rStr += "T";
                        if ((designatedMoves & HCM2010_RB_R_MOVE) != 0)
                            rStr += "R";
                        return rStr;
                    }
                   
                }
                // Also reached when the analysis object is null or the lane has
                // HCM2010_RB_NONE_MOVE.
                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Lane Assumed Moves
        /// </summary>
        public string LaneAssumedMoves
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    // Whether the row is shown depends on the designated moves, but the text is
                    // built from mAssumedMoves. A lane with no designated moves therefore shows
                    // nothing, even if assumed moves are set.
                    HCM2010_SIM_RoundaboutLane ConflictLane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    byte designatedMoves = ConflictLane.mDesignatedMoves;
                    string rStr = string.Empty;
                    if (designatedMoves != HCM2010_RB_NONE_MOVE)
                    {
                        byte AssumedMoves = ConflictLane.mAssumedMoves;
                        if ((AssumedMoves & HCM2010_RB_L_MOVE) != 0)
                            rStr += "L";
                        if ((AssumedMoves & HCM2010_RB_T_MOVE) != 0)
                            rStr += "T";
                        if ((AssumedMoves & HCM2010_RB_R_MOVE) != 0)
                            rStr += "R";
                        return rStr;
                    }
                }
                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Channelized
        /// </summary>
        public int Channelized
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    byte designatedMoves = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;
                    if (LaneType == HCM2010_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves == HCM2010_RB_BYPASS_MOVE)
                    {
                        // Only a bypass lane carrying the bypass move reports channelization. Any
                        // stored channel type above RT_CHANNELIZED_FREE is capped at that value
                        // for display, and every other row reports 0.
                        if (Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                            return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                        else
                            return Approach.mRightChannelType;
                    }
                }
                return 0;
            }
            set
            {
                // The write goes to the approach's itChannel item whatever LaneType this row has.
                // The getter only shows the result on the bypass row.
                if (Approach != null)
                {
                    if (CheckAllowedForLightStatus())
                        Approach.SetData(value, eAprItem.itChannel);
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Lane Utilization
        /// </summary>
        public int LaneUtilization
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mLaneUtilization * 1000F), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Follow Up Headway
        /// </summary>
        public SIM_Overridable RoundaboutFollowUpHeadway
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    // Only the right-lane row gets a computed follow-up headway, which the
                    // analysis derives from the approach. Other rows get a default-constructed
                    // SIM_Overridable.
                    if (LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        return HCM2010Roundabout.GetRoundaboutFollowUpHeadway(Approach);
                }
                return new SIM_Overridable();
            }
            set
            {
                if (Approach != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // An mDataAndFlag of 0 or -9999 clears the stored adjustment to 0. Any
                        // other value is stored as an offset from
                        // HCM2010_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY, so an entry equal to the
                        // default also stores 0.
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                            Approach.SetData(0, eAprItem.itHCM2010RoundaboutFollowUpHeadway);
                        else
                            Approach.SetData(OverridableToInt(value) - HCM2010_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY, eAprItem.itHCM2010RoundaboutFollowUpHeadway);
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Roundabout Critical Headway
        /// </summary>
        public SIM_Overridable RoundaboutCriticalHeadway
        {
            get
            {
                if (HCM2010Roundabout != null)
                {                    
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    byte designatedMoves = Lane.mDesignatedMoves;
                    // A critical headway is returned only for a lane that has designated moves, is
                    // not the bypass lane, and does not carry exactly the bypass move. Other rows
                    // get an empty SIM_Overridable.
                    if (designatedMoves != HCM2010_RB_NONE_MOVE && LaneType != HCM2010_SIM_RoundaboutLaneType.RB_BYPASS_LANE && designatedMoves != HCM2010_RB_BYPASS_MOVE)
                        return HCM2010Roundabout.GetRoundaboutCriticalHeadway(ApproachId, LaneType);
                }
                return new SIM_Overridable();
            }
            set
            {
                // The analysis object must be present because the stored offset is computed
                // against its DefaultCriticalHeadway for this approach.
                if (Approach != null && HCM2010Roundabout != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Left and right lanes are stored in separate approach items, each as an
                        // offset from that lane's own default. Any other lane type writes nothing,
                        // though the change notification still fires.
                        if (LaneType == HCM2010_SIM_RoundaboutLaneType.RB_LEFT_LANE)
                        {
                            // As with the follow-up headway, 0 or -9999 resets the offset to 0 so
                            // the lane falls back to its default.
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM2010RoundaboutCriticalHeadwayLeft);
                            else
                                Approach.SetData(OverridableToInt(value) - HCM2010Roundabout.DefaultCriticalHeadway(ApproachId, HCM2010_SIM_RoundaboutLaneType.RB_LEFT_LANE), eAprItem.itHCM2010RoundaboutCriticalHeadwayLeft);
                        }
                        else if (LaneType == HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999)
                                Approach.SetData(0, eAprItem.itHCM2010RoundaboutCriticalHeadwayRight);
                            else
                                Approach.SetData(OverridableToInt(value) - HCM2010Roundabout.DefaultCriticalHeadway(ApproachId, HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE), eAprItem.itHCM2010RoundaboutCriticalHeadwayRight);
                        }
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Lane Pass-Car Flow Rate
        /// </summary>
        public int LanePassCarFlowRate
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    // The lane result getters from here on all return 0, or an empty string for
                    // LOS, when the analysis is missing or the lane has no designated moves.
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return Lane.mPasCarFlowRate;
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Entry HV Adjustment Factor
        /// </summary>
        public int EntryHVAdjustmentFactor
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mLaneHeavyVehAdjustFactor * 1000F), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Lane Pass-Car Capacity
        /// </summary>
        public int LanePassCarCapacity
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mPasCarCapacity), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Lane Veh Entry Flow Rate
        /// </summary>
        public int LaneVehEntryFlowRate
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mVehFlowRate), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Lane Veh Capacity
        /// </summary>
        public int LaneVehCapacity
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mVehCapacity), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Volume to Capacity Ratio
        /// </summary>
        public int VolumeToCapacityRatio
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mVolumeToCapacity * 1000F), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Control Delay
        /// </summary>
        public int ControlDelay
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mControlDelay * 10F), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Level Of Service
        /// </summary>
        public string LOS
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return Lane.mLegLaneLOS;
                }
                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// 95% Queue
        /// </summary>
        public int Lane95PercentileQueue
        {
            get
            {
                if (HCM2010Roundabout != null)
                {
                    HCM2010_SIM_RoundaboutLane Lane = HCM2010Roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                    if (Lane.mDesignatedMoves != HCM2010_RB_NONE_MOVE)
                        return (int)Math.Round(Convert.ToDouble(Lane.mLane95PercentileQueue), MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Light Status 
        /// </summary>
        /// <returns></returns>
        public bool CheckAllowedForLightStatus()
        {
            // Every active setter calls this before SetData. When
            // NetworkUnitUnit.NotAllowedForLightStatus() returns true, edits are skipped, but the
            // change notification still fires.
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }
        /// <summary>
        /// Has no dynamic combo lists to refresh, so the override does nothing.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            
        }
    }
}
