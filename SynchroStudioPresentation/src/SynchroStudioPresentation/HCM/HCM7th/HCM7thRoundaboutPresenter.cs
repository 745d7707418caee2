/*
 * Presents one lane row of an HCM 7th roundabout analysis as bindable properties.
 * CreateHCM7thRoundaboutStruct builds an HCM7th_Roundabout model. Each getter indexes that model
 * by the inherited ApproachId and by the lane index in IntersectionLaneId. Leg-wide values appear
 * only on the RB_LEFT_LANE row, and per-lane values appear only when the lane has designated
 * moves; every other row gets 0, 1.0 or an empty string. The few writable properties store edits
 * on the inherited Approach through SetData, gated by CheckAllowedForLightStatus, and then raise a
 * change notification. UpdateHCMCalcs points the model at the current node and recalculates its
 * legs.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using static SynchroStudioCore.Synchro.Constants.SynConstants;

namespace SynchroStudioPresentation.HCM.HCM7th;

/// <summary>
/// Node, Approach, ApproachId, NodeId, Network and NotifyPropertyChanged are inherited from
/// PropFormPresenter. Most properties below have empty setters, so assignments to them are ignored
/// and they behave as read-only.
/// </summary>
public class HCM7thRoundaboutPresenter : PropFormPresenter
{
    public HCM7thRoundaboutPresenter(IInvokeNotifyPropertyChanged parent) : base(parent){}

    /// <summary>
    /// Stays null until CreateHCM7thRoundaboutStruct runs. Every getter that reads it checks for
    /// null first and falls back to 0, 1.0, an empty string or default.
    /// </summary>
    public SynchroStudioCore.Synchro.Models.HCM.HCM7th.HCM7th_Roundabout HCM7thRoundabout { get; set; }

    public void CreateHCM7thRoundaboutStruct(TCNetwork network)
    {
        // Replaces any earlier model outright. No leg calculation happens here; that runs only in
        // UpdateHCMCalcs.
        HCM7thRoundabout = new SynchroStudioCore.Synchro.Models.HCM.HCM7th.HCM7th_Roundabout(network);
    }
    

    /// <summary>
    /// Raw lane slot within the leg. It is cast to HCM7th_RoundaboutLaneType and also used directly
    /// as the index into mRoundaboutLanes, so it must stay within that array's bounds or the
    /// getters throw.
    /// </summary>
    public int IntersectionLaneId { get; set; }

    /// <summary>
    /// Typed view over IntersectionLaneId: both share the same backing value, so setting either
    /// changes the other.
    /// </summary>
    public HCM7th_RoundaboutLaneType LaneType
    {
        get => (HCM7th_RoundaboutLaneType)IntersectionLaneId;
        set => IntersectionLaneId = (int)value;
    }

    /// <summary>
    /// The as cast yields null when there is no node or when the node's geometry is not
    /// RoundaboutGeometry, and ExitLanes then reports 0. Assignments are ignored.
    /// </summary>
    public RoundaboutGeometry CircleNode
    {
        get => Node?.geometry as RoundaboutGeometry;     
        set
        {
        }
    }


    /// <summary>
    /// Like every leg-wide value below, this is returned only on the RB_LEFT_LANE row; other lane
    /// rows of the same leg show 0. ApproachId indexes mRoundaboutLegs directly, so it must be a
    /// valid leg index.
    /// </summary>
    public int EntryLanes
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
                return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutEntryLanes;
            return 0;
        }
        set{}
    }

    public int ConflictingLanes
    {
        get
        {
            // Read from the node's approach rather than from HCM7thRoundabout, so it has a value
            // even before the model is created. It is 0 when that approach slot is null.
            if (Node != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE && Node.mApproachs[ApproachId] != null)
                return Node.mApproachs[ApproachId].CirculatingLanesNumber();
            return 0;
        }
        // The entered value is converted before storage and is only stored on the RB_LEFT_LANE
        // row.
        set
        {
            if (Approach != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {
                if (CheckAllowedForLightStatus())
                {
                    // Stores the circle lane count minus the entered value under
                    // itConflictingCircleLanes. For example, 2 circle lanes and an entry of 1
                    // stores 1, and an entry of 2 stores 0.
                    Approach.SetData(Node.mCircleLanesNumber - value, eAprItem.itConflictingCircleLanes);
                }

                // Fires even when the light-status check blocked the write. An empty property name
                // tells bindings that all properties changed, so views re-read the stored value.
                NotifyPropertyChanged("");
            }
        }
    }

    public int ExitLanes
    {
        get
        {
            // Comes from the roundabout geometry, not the HCM model, so it does not depend on
            // CreateHCM7thRoundaboutStruct having run.
            if (CircleNode != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {
                return CircleNode.CircleExitLanesNumber(ApproachId);
            }
            return 0;
        }
        set{}
    }

    /// <summary>
    /// This and the following leg-wide flow values are integer fields returned as stored, with no
    /// scaling or rounding.
    /// </summary>
    public int AdjVol
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {
                return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mLegAdjVehFlowRate;
            }
            return 0;
        }
        set{}
    }

    public int DemandFlowRate
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {
                return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mLegPassCarFlowRate;
            }
            return 0;
        }
        set{}
    }

    public int VehCirculating
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {
                return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mCirculatingFlowRate;
            }
            return 0;
        }
        set{}
    }
    public int VehExiting
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {
                return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mExitingFlowRate;
            }
            return 0;
        }
        set{}
    }

    public int PedVolume
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {
                return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mPedFlowRate;
            }
            return 0;
        }
        set{}
    }

    /// <summary>
    /// Returned in thousandths, rounded half away from zero. For example, 0.9876 becomes 987.6 and
    /// then 988.
    /// </summary>
    public int PedCapacityAdjustment
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {            
                return (int)Math.Round(Convert.ToDouble(HCM7thRoundabout.mRoundaboutLegs[ApproachId].mPedCapacityAdjustment * 1000.0F), 0, MidpointRounding.AwayFromZero);
            }

            return 0;
        }

        set { }
    }

    public int ApproachDelay
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {            
                // Returned in tenths, rounded half away from zero. For example, 12.34 becomes
                // 123.4 and then 123.
                return (int)Math.Round(Convert.ToDouble(HCM7thRoundabout.mRoundaboutLegs[ApproachId].mApproachDelay * 10.0F), 0, MidpointRounding.AwayFromZero);
            }

            return 0;
        }

        set { }
    }
    public string ApproachLOS
    {
        get
        {
            if (HCM7thRoundabout != null && LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
            {            
                // Passed through as stored. Rows other than RB_LEFT_LANE get an empty string
                // instead.
                return HCM7thRoundabout.mRoundaboutLegs[ApproachId].mApproachLOS;
            }

            return string.Empty;
        }
        set { }
    }

    public string LaneName
    {
        get
        {
            // Not limited to the left-lane row: any lane with designated moves shows its name. The
            // name is looked up in HCM_RB_LANE_TYPE_NAME by lane index, so that table must cover
            // every index used.
            if (HCM7thRoundabout != null && HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
            {
                return HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)LaneType];
            }
            return string.Empty;
        }
        set { }
    }

    public Overridable RoundaboutFollowUpHeadway
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                // A bypass lane whose moves equal HCM_RB_BYPASS_MOVE is shown only when the
                // approach's right channel type is RT_CHANNELIZED_YIELD; otherwise it falls
                // through to default. A bypass lane with any other non-none moves takes the else
                // branch like an ordinary lane.
                var moves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;

                if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                {
                    if (Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                    {
                        return HCM7thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, HCM7th_RoundaboutLaneType.RB_BYPASS_LANE);
                    }

                }
                else if ( moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    return HCM7thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, LaneType);
                }
            }

            return default;
        }

        // Each lane type writes to its own approach item: right, left or bypass. Any other lane
        // type stores nothing, yet still notifies.
        set
        {
            if (Approach != null)
            {
                if (CheckAllowedForLightStatus())
                {
                    if (LaneType == HCM7th_RoundaboutLaneType.RB_RIGHT_LANE)
                    {
                        // An input whose mDataAndFlag is 0 or SET_VALUE_TO_DEFAULT stores 0. Any
                        // other input is packed into an int by OverridableToInt.
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SET_VALUE_TO_DEFAULT)
                        {
                            Approach.SetData(0, eAprItem.itHCM7thRoundaboutFollowUpHeadwayRight);
                        }
                        else
                        {
                            Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM7thRoundaboutFollowUpHeadwayRight);
                        }
                    }
                    else if (LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SET_VALUE_TO_DEFAULT)
                        {
                            Approach.SetData(0, eAprItem.itHCM7thRoundaboutFollowUpHeadwayLeft);
                        }
                        else
                        {                         
                            Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM7thRoundaboutFollowUpHeadwayLeft);
                        }
                    }
                    else if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SET_VALUE_TO_DEFAULT)
                        {
                            Approach.SetData(0, eAprItem.itHCM7thRoundaboutFollowUpHeadwayByPass);
                        }
                        else
                        {                         
                            Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM7thRoundaboutFollowUpHeadwayByPass);
                        }
                    }
                }
                // Raised whenever Approach exists, whether or not the light-status check allowed
                // the write.
                NotifyPropertyChanged("");
            }
        }
    }
    public Overridable RoundaboutCriticalHeadway
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                // Uses the same visibility rules as RoundaboutFollowUpHeadway, including the
                // RT_CHANNELIZED_YIELD requirement for a bypass lane.
                var moves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;
  
                if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                {
                    if (Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                    {
                        return  HCM7thRoundabout.GetRoundaboutCriticalHeadway(ApproachId,HCM7th_RoundaboutLaneType.RB_BYPASS_LANE);
                    }   

                }
                else if ( moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    return HCM7thRoundabout.GetRoundaboutCriticalHeadway(ApproachId,LaneType);
                }
            }
            return default;
        }
        
        // Mirrors the follow-up headway setter, writing to the critical-headway right, left and
        // bypass items instead.
        set
        {
            if (Approach != null)
            {
                if (CheckAllowedForLightStatus())
                {
                    if (LaneType == HCM7th_RoundaboutLaneType.RB_RIGHT_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SET_VALUE_TO_DEFAULT)
                        {
                            Approach.SetData(0, eAprItem.itHCM7thRoundaboutCriticalHeadwayRight);
                        }
                        else
                        {
                            Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM7thRoundaboutCriticalHeadwayRight);
                        }
                    }
                    else if (LaneType == HCM7th_RoundaboutLaneType.RB_LEFT_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SET_VALUE_TO_DEFAULT)
                        {
                            Approach.SetData(0, eAprItem.itHCM7thRoundaboutCriticalHeadwayLeft);
                        }
                        else
                        {
                            Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM7thRoundaboutCriticalHeadwayLeft);
                        }
                    }
                    else if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE)
                    {
                        if (value.mDataAndFlag == 0 || value.mDataAndFlag == SET_VALUE_TO_DEFAULT)
                        {
                            Approach.SetData(0, eAprItem.itHCM7thRoundaboutCriticalHeadwayByPass);
                        }
                        else
                        {
                            Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM7thRoundaboutCriticalHeadwayByPass);
                        }
                    }
                }
                NotifyPropertyChanged("");
            }
        }
    }

    public int AIntercept
    {
        get
        {
            if (HCM7thRoundabout == null) return 0;
            // The lane is fetched before the moves test, so an out-of-range ApproachId or lane
            // index throws even on hidden rows.
            var lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
            var moves =lane.mDesignatedMoves; 
            if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
            {
                if (Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                {
                    // Rounded to a whole number, half away from zero. For example, 1379.5 gives
                    // 1380 and 1379.4 gives 1379.
                    return (int)Math.Round(lane.AIntercept, 0, MidpointRounding.AwayFromZero);
                }

            }
            else if ( moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
            {
                // Gives the same rounding for ordinary lanes with designated moves. Lanes with no
                // moves, and bypass lanes that are not yield-controlled, get 0.
                return (int)Math.Round(lane.AIntercept, 0, MidpointRounding.AwayFromZero);
            }
            return 0;
        }
        set
        {
        }
    }

    public double BSlope
    {
        get
        {
            if (HCM7thRoundabout == null) return 0.0;
            HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
            var moves =lane.mDesignatedMoves;
            if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
            {
                if (Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                {
                    // Unlike AIntercept, the slope is returned unrounded as a double.
                    return  lane.BSlope;
                }

            }
            else if ( moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
            {
                return lane.BSlope;
            }          
            return 0.0;
        } 
        set
        {
        }
    }

    public double AInterceptFactor
    {
        get
        {
            // Falls back to 1.0, not 0, when the model is missing, and again at the end for hidden
            // lanes. BSlopeFactor does the same.
            if (HCM7thRoundabout == null) return 1.0;
            HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
            var moves =lane.mDesignatedMoves;
            if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
            {
                if (Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                {
                    return  lane.AInterceptFac;
                }

            }
            else if ( moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE )
            {
                return lane.AInterceptFac;
            }          
            return 1.0;
        } 
        set
        {
        }
    }

    public double BSlopeFactor
    {
        get
        {
            // Same bypass and yield gating as AIntercept; the factor is returned unrounded.
            if (HCM7thRoundabout == null) return 1.0;
            HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
            var moves =lane.mDesignatedMoves;
            if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
            {
                if (Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                {
                    return  lane.BSlopeFac;
                }

            }
            else if (moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE )
            {
                return lane.BSlopeFac;
            }          
            return 1.0;
        } 
        set
        {
        }
    }

    public string LaneDesignatedMoves
    {
        get
        {
            if (HCM7thRoundabout != null)
            {
                var moves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;
                string str = string.Empty;
                // A bypass lane carrying HCM_RB_BYPASS_MOVE is shown as "R" without testing the
                // move bits, and unlike the numeric getters it does not check the channel type.
                if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                {
                    return "R";
                }

                // Letters are added in L, T, R order for each set bit. For example, the left and
                // through bits together give "LT", and all three give "LTR".
                if (moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    if ((moves & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                    {
                        str += "L";
                    }

                    if ((moves & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                    {
                        str += "T";
                    }

                    if ((moves & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                    {
                        str += "R";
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
    
    public string LaneAssumedMoves
    {
        get
        {
            if (HCM7thRoundabout != null)
            {
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
                var moves = lane.mDesignatedMoves;
                string str = String.Empty;
                // Whether the row shows anything depends on the designated moves, but the letters
                // come from mAssumedMoves. If designated moves exist but no assumed bit is set,
                // the result is an empty string. There is no bypass special case here.
                if (moves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    var assumed = lane.mAssumedMoves;
                    if ((assumed & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                    {
                        str += "L";
                    }

                    if ((assumed & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                    {
                        str += "T";
                    }

                    if ((assumed & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                    {
                        str += "R";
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
    
    public int Channelized
    {
        get
        {
            if (HCM7thRoundabout != null)
            {
                var moves = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;
                // Only a bypass lane carrying HCM_RB_BYPASS_MOVE reports a channel type; every
                // other row gets 0.
                if (LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE && moves == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                {
                    // Any stored channel type above RT_CHANNELIZED_FREE is clamped down to
                    // RT_CHANNELIZED_FREE on read.
                    if (Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                    {
                        return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                    }
                    return Approach.mRightChannelType;

                }
            }
            return 0;
        }
        // The entered value is stored unchanged under itChannel. The clamp applied on read is not
        // used here, and no lane type is checked, so any row can set the approach's channel.
        set
        {
            if (Approach != null)
            {
                if (CheckAllowedForLightStatus())
                {
                    Approach.SetData(value, eAprItem.itChannel);
                }

                NotifyPropertyChanged("");
            }
        }
    }
  

    public int LaneUtilization
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // Returned in thousandths, rounded half away from zero. For example, a
                    // utilization of 0.5 gives 500.
                    return (int) Math.Round( Convert.ToDouble(lane.mLaneUtilization * 1000.0f), 0,
                        MidpointRounding.AwayFromZero);
                }
            }

            return 0;
        }
        set { }
    }

    public int LanePassCarFlowRate
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // The lane's integer flow rate is returned as stored.
                    return lane.mPasCarFlowRate;
                }
            }

            return 0;
        }
        set { }
    }
    public int LanePassCarCapacity
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // The capacity is rounded to a whole number, half away from zero, before
                    // returning.
                    return (int)Math.Round( Convert.ToDouble(lane.mPasCarCapacity), 0,
                        MidpointRounding.AwayFromZero);
                }
            }

            return 0;
        }
        set { }
    } 
    
    public int EntryHVAdjustmentFactor
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // Returned in thousandths, the same way as LaneUtilization. For example, 0.98
                    // gives 980.
                    return (int) Math.Round( Convert.ToDouble(lane.mLaneHeavyVehAdjustFactor * 1000.0f), 0,
                        MidpointRounding.AwayFromZero);
                }
            }

            return 0;
        }
        set { }
    }   
    
    public int LaneVehEntryFlowRate
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    return (int) Math.Round( Convert.ToDouble(lane.mVehFlowRate), 0,
                        MidpointRounding.AwayFromZero); 
                }
            }

            return 0;
        }
        set { }
    }

    public int LaneVehCapacity
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    return (int) Math.Round( Convert.ToDouble(lane.mVehCapacity), 0,
                        MidpointRounding.AwayFromZero); 
                }
            }

            return 0;
        }
        set { }
    }

    public int VolumeToCapacityRatio
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // Returned in thousandths. For example, a ratio of 0.85 gives 850.
                    return (int) Math.Round(  Convert.ToDouble(lane.mVolumeToCapacity * 1000.0f), 0,
                        MidpointRounding.AwayFromZero); 
                }
            }

            return 0;
        }
        set { }
    }    

    public int ControlDelay
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                HCM7th_RoundaboutLane lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // Returned in tenths. For example, 23.46 becomes 234.6 and then 235.
                    return (int) Math.Round( Convert.ToDouble(lane.mControlDelay * 10.0F), 0,
                        MidpointRounding.AwayFromZero); 
                }
            }

            return 0;
        }
        set { }
    }

    public string LOS
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                var lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // Returned as stored. Lanes with no designated moves get an empty string.
                    return lane.mLegLaneLOS; 
                }
            }

            return string.Empty;
        }
        set { }
    }
    
    public int Lane95PercentileQueue
    {
        get
        {
            if (HCM7thRoundabout != null)
            { 
                var lane = HCM7thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int) LaneType];
                if (lane.mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    // The queue is rounded to a whole number, half away from zero.
                    return (int) Math.Round( Convert.ToDouble(lane.mLane95PercentileQueue), 0, MidpointRounding.AwayFromZero);
                }
            }

            return 0;
        }
        set { }
    }

    /// <summary>
    /// Inverts NetworkUnitUnit.NotAllowedForLightStatus. Each setter that writes to Approach calls
    /// this first and skips SetData when it returns false.
    /// </summary>
    public bool CheckAllowedForLightStatus()
    {
        return !NetworkUnitUnit.NotAllowedForLightStatus();
    }

    public override void UpdateAllDynamicComboValues()
    {
    }

    /// <summary>
    /// Runs only when both a node and a model exist. SetRoundaboutNode points the model at NodeId
    /// before CalculateLegs runs. The cast throws InvalidCastException if Network is non-null and
    /// not a TCNetwork.
    /// </summary>
    public void UpdateHCMCalcs()
    {
        if (Node != null && HCM7thRoundabout != null)
        {
            HCM7thRoundabout.SetRoundaboutNode((TCNetwork) Network, NodeId);
            HCM7thRoundabout.CalculateLegs();
        }
    }
}
