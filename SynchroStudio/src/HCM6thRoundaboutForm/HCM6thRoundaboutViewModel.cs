/*
 * Exposes, for one roundabout approach (ApproachId) and one lane slot (LaneType), the results held
 * in an HCM6th roundabout computation, plus a few inputs that are written back to the approach.
 * Leg-wide values are returned only on the right-lane slot, and lane values only when that lane
 * has designated moves; otherwise the getters give 0 or an empty string. Fractional results are
 * scaled by 10 or 1000 and rounded away from zero, so the form works with integers. The writable
 * setters call Approach.SetData only when CheckAllowedForLightStatus passes, then raise change
 * notification. Node, Approach and ApproachId are inherited from PropFormViewModel.
 */
using HCM6thRoundabout;
using Synchro;
using Synchro.ObservationMeasurements;
using SynchroStudio.Synchro;
using SynchroStudio.Models.V12.Core;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GrapHelpUnit;
using CircleUnit;
using System.Resources;
using System.Runtime.Remoting;
using NetManagerUnit;
using DevExpress.Xpf.Core;
using Synchro.UnifiedCommands.ConcreteCommands.CommandGroups.DataEntryCommands;

namespace HCM6thRoundaboutForm
{
	public class HCM6thRoundaboutViewModel : PropFormViewModel
	{
		/// <summary>
		/// Computed roundabout whose mRoundaboutLegs is indexed by ApproachId. While it is null,
		/// every getter that reads it returns 0, an empty string or a default SIM_Overridable.
		/// </summary>
		public HCM6th_SIM_HCM6thRoundabout HCM6thRoundabout { get; set; }

		public HCM6thRoundaboutViewModel()
		{ }

		/// <summary>
		/// Selects the lane slot. Cast to int, it indexes both mRoundaboutLanes and
		/// HCM6th_RB_LANE_TYPE_NAME. Leg-level properties answer only for RB_RIGHT_LANE, so leg
		/// totals appear once, on the right-lane row.
		/// </summary>
		public HCM6th_SIM_RoundaboutLaneType LaneType { get; set; }

		/// <summary>
		/// Resolved on each read from the global network manager by Node.mNodeId. Because of the
		/// "as" cast, the result is null when Node is null or the node is not a TCircle.
		/// </summary>
		public TCircle CircleNode
		{
			get
			{
				if(Node != null)
				{
					return NetManagerUnitUnit.gNetManager.mNodes[Node.mNodeId] as TCircle;
				}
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
				// The exit lane count comes from the circle geometry, not from the computed
				// roundabout, so it is available even before HCM6thRoundabout is set.
				if(CircleNode != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
				{
					return CircleNode.CircleExitLanesNumber(ApproachId);
				}
				return 0;
			}
			// Empty setter: values assigned through a binding are discarded, and the displayed
			// value always comes back from the getter. The other empty setters in this class
			// behave the same way.
			set
			{
			}
		}

		/// <summary>
		/// Entry Lanes
		/// </summary>
		public int EntryLanes
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
				{
					// Entry lanes come from the computed leg, while exit and conflicting lanes
					// come from the circle node.
					return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutEntryLanes;
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// ConflictingLanes
		/// </summary>
		public int ConflictingLanes
		{
			get
			{
				if(CircleNode != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
				{
					return CircleNode.CirculatingLanesNumber(ApproachId);
				}

				return 0;
			}
			set
			{
				// Only the right-lane row accepts this edit, matching the getter, which shows a
				// value only on that row.
				if(Approach != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
				{
                    if (CheckAllowedForLightStatus())
                    {
                        // The stored item is the node's circle lane count minus the entered value.
                        // For example, with mCircleLanesNumber 2 and an entered 1, SetData
                        // receives 1 for itConflictingCircleLanes.
                        Approach.SetData((Node.mCircleLanesNumber - value), eAprItem.itConflictingCircleLanes);
                    }
                    // Notification is raised even when the light-status check blocks the write, so
                    // the binding re-reads the getter and shows the unchanged value.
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
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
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
		/// Demand Flow Rate
		/// </summary>
		public int DemandFlowRate
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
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
		/// Veh Circulating
		/// </summary>
		public int VehCirculating
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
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
		/// Veh Exiting
		/// </summary>
		public int VehExiting
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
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
		/// PedVolume
		/// </summary>
		public int PedVolume
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
				{
					return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mPedFlowRate;
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Pad Capacity Adjustment
		/// </summary>
		public int PedCapacityAdjustment
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
				{
					// Fixed point with three decimals: an adjustment of 0.9876 becomes 987.6 and
					// rounds to 988.
					return (int)Math.Round(Convert.ToDouble(HCM6thRoundabout.mRoundaboutLegs[ApproachId].mPedCapacityAdjustment * 1000), MidpointRounding.AwayFromZero);
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Approach Delay
		/// </summary>
		public int ApproachDelay
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
				{
					// Fixed point with one decimal: a delay of 8.25 becomes 82.5 and rounds away
					// from zero to 83.
					return (int)Math.Round(Convert.ToDouble(HCM6thRoundabout.mRoundaboutLegs[ApproachId].mApproachDelay * 10), MidpointRounding.AwayFromZero);
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Approach LOS
		/// </summary>
		public string ApproachLOS
		{
			get
			{
				if(HCM6thRoundabout != null && LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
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
		/// Lane Name
		/// </summary>
		public string LaneName
		{
			get
			{
				// Unlike the leg-level properties, this applies to every lane type. A lane whose
				// designated moves equal HCM6th_RB_NONE_MOVE gets no name.
				if(HCM6thRoundabout != null && HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
				{
					return HCM6thRoundaboutUnit.HCM6th_RB_LANE_TYPE_NAME[(int)LaneType];
				}
				return string.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Designated Moves
		/// </summary>
		public string LaneDesignatedMoves
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					byte tempMoves = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;
					string LaneMoves = string.Empty;

					// A bypass lane carrying the bypass move is shown as "R" directly, without
					// decoding its bits.
					if(LaneType == HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && tempMoves == HCM6thRoundaboutUnit.HCM6th_RB_BYPASS_MOVE)
					{
						return "R";
					}
					else if(tempMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// Bit flags are decoded in the fixed order L, T, R. A lane with the left
						// and through flags set gives "LT".
						if((tempMoves & HCM6thRoundaboutUnit.HCM6th_RB_L_MOVE) != 0)
						{
							LaneMoves += "L";
						}
						if((tempMoves & HCM6thRoundaboutUnit.HCM6th_RB_T_MOVE) != 0)
						{
							LaneMoves += "T";
						}
						if((tempMoves & HCM6thRoundaboutUnit.HCM6th_RB_R_MOVE) != 0)
						{
							LaneMoves += "R";
						}
						return LaneMoves;
					}
				}
				return string.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Lane Assumed Moves
		/// </summary>
		public string LaneAssumedMoves
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane AssumedLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					byte tempMoves = AssumedLane.mDesignatedMoves;
					string LaneMoves = string.Empty;

					// The gate is on designated moves, not assumed moves. A lane with no
					// designated moves shows an empty string even if assumed bits are set.
					if(tempMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						byte tempAssumedMoves = AssumedLane.mAssumedMoves;

						// Same L, T, R decoding as LaneDesignatedMoves, but applied to
						// mAssumedMoves.
						if((tempAssumedMoves & HCM6thRoundaboutUnit.HCM6th_RB_L_MOVE) != 0)
						{
							LaneMoves += "L";
						}
						if((tempAssumedMoves & HCM6thRoundaboutUnit.HCM6th_RB_T_MOVE) != 0)
						{
							LaneMoves += "T";
						}
						if((tempAssumedMoves & HCM6thRoundaboutUnit.HCM6th_RB_R_MOVE) != 0)
						{
							LaneMoves += "R";
						}
						return LaneMoves;
					}
				}
				return string.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Channelized
		/// </summary>
		public int Channelized
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					byte tempMoves = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;

					// Only a bypass lane carrying the bypass move reports a channel type; every
					// other lane returns 0.
					if(LaneType == HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && tempMoves == HCM6thRoundaboutUnit.HCM6th_RB_BYPASS_MOVE)
					{
						if(Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
						{//src converts right channelized free to right channelized stop and this viewmodel will pull the lane from the approach.
							return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
						}
						else
						{
							return Approach.mRightChannelType;
						}
					}
				}
				return 0;
			}
			set
			{
				// Unlike ConflictingLanes, this setter accepts a value on any lane row and writes
				// it to the approach's itChannel item.
				if(Approach != null) {
                    if (CheckAllowedForLightStatus()) {
                        Approach.SetData(value, eAprItem.itChannel);
                    }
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
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// Utilization is scaled by 1000: 0.47 shows as 470.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mLaneUtilization * 1000), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Follow Up Headway
		/// </summary>
		public SIM_Overridable RoundaboutFollowUpHeadway
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					byte tempMoves = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;

					// A bypass lane has a follow-up headway only when its approach's right channel
					// type equals RT_CHANNELIZED_YIELD. Any other channel type falls through to
					// the default SIM_Overridable.
					if(LaneType == HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && tempMoves == HCM6thRoundaboutUnit.HCM6th_RB_BYPASS_MOVE)
					{
						if(Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
						{
							return HCM6thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE);
						}
					}
					else if(tempMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						return HCM6thRoundabout.GetRoundaboutFollowUpHeadway(ApproachId, LaneType);
					}
				}
				// A default SIM_Overridable stands for "no value" on lanes without moves.
				return new SIM_Overridable();
			}
			set
			{
				if (Approach != null)
				{
                    if (CheckAllowedForLightStatus()) {
                        // Each lane slot writes to its own approach item (Left, Right or ByPass).
                        // Any other LaneType writes nothing, but notification is still raised.
                        if (LaneType == HCM6th_SIM_RoundaboutLaneType.RB_LEFT_LANE) {
                            // An mDataAndFlag of 0 or -9999 is stored as 0. Any other value is
                            // packed with GrapHelpUnitUnit.OverridableToInt before being stored.
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999) {
                                Approach.SetData(0, eAprItem.itHCM6thRoundaboutFollowUpHeadwayLeft);
                            } else {
                                Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM6thRoundaboutFollowUpHeadwayLeft);
                            }
                        }
                        else if (LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999) {
                                Approach.SetData(0, eAprItem.itHCM6thRoundaboutFollowUpHeadwayRight);
                            } else {
                                Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM6thRoundaboutFollowUpHeadwayRight);
                            }
                        }
                        else if (LaneType == HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999) {
                                Approach.SetData(0, eAprItem.itHCM6thRoundaboutFollowUpHeadwayByPass);
                            } else {
                                Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM6thRoundaboutFollowUpHeadwayByPass);
                            }
                        }
                    }
                    NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Critical Headway
		/// </summary>
		public SIM_Overridable RoundaboutCriticalHeadway
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					byte tempMoves = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves;
					// Same gating as RoundaboutFollowUpHeadway: bypass rows need the yield channel
					// type, and other rows need designated moves.
					if(LaneType == HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE && tempMoves == HCM6thRoundaboutUnit.HCM6th_RB_BYPASS_MOVE)
					{
						if(Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
						{
							return HCM6thRoundabout.GetRoundaboutCriticalHeadway(ApproachId, HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE);
						}
					}
					else if(tempMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						return HCM6thRoundabout.GetRoundaboutCriticalHeadway(ApproachId, LaneType);
					}
				}
				return new SIM_Overridable();
			}
			set
			{
				if (Approach != null)
				{
                    if (CheckAllowedForLightStatus()) {
                        // Mirrors the follow-up headway setter, using the critical-headway
                        // approach items for each lane slot.
                        if (LaneType == HCM6th_SIM_RoundaboutLaneType.RB_LEFT_LANE) {
                            // 0 and -9999 collapse to a stored 0, exactly as in the follow-up
                            // headway setter.
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999) {
                                Approach.SetData(0, eAprItem.itHCM6thRoundaboutCriticalHeadwayLeft);
                            } else {
                                Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM6thRoundaboutCriticalHeadwayLeft);
                            }

                        }
                        else if (LaneType == HCM6th_SIM_RoundaboutLaneType.RB_RIGHT_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999) {
                                Approach.SetData(0, eAprItem.itHCM6thRoundaboutCriticalHeadwayRight);
                            } else {
                                Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM6thRoundaboutCriticalHeadwayRight);
                            }

                        }
                        else if (LaneType == HCM6th_SIM_RoundaboutLaneType.RB_BYPASS_LANE)
                        {
                            if (value.mDataAndFlag == 0 || value.mDataAndFlag == -9999) {
                                Approach.SetData(0, eAprItem.itHCM6thRoundaboutCriticalHeadwayByPass);
                            } else {
                                Approach.SetData(GrapHelpUnitUnit.OverridableToInt(value), eAprItem.itHCM6thRoundaboutCriticalHeadwayByPass);
                            }
                        }
                    }
                    NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Lane Passenger Car CFR
		/// </summary>
		public int LanePassCarFlowRate
		{
			get
			{
				if(HCM6thRoundabout != null && HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
				{
					// Returned as stored, with no scaling or rounding, unlike the neighbouring
					// lane properties.
					return HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType].mPasCarFlowRate;
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Entry HV Adjustment Factor
		/// </summary>
		public int EntryHVAdjustmentFactor
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// Heavy-vehicle factor is scaled by 1000: 0.952 shows as 952.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mLaneHeavyVehAdjustFactor * 1000), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Lane Passenger Car Capacity
		/// </summary>
		public int LanePassCarCapacity
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// Capacity is only rounded to a whole number, not scaled.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mPasCarCapacity), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Lane Veh Entry Flow Rate
		/// </summary>
		public int LaneVehEntryFlowRate
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// The vehicle flow rate is rounded to a whole number, away from zero on
						// .5.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mVehFlowRate), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Lane Veh Capacity
		/// </summary>
		public int LaneVehCapacity
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// Vehicle capacity is rounded the same way as passenger-car capacity,
						// unscaled.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Volume To Capacity Ratio
		/// </summary>
		public int VolumeToCapacityRatio
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// The ratio is scaled by 1000, so 0.85 shows as 850. A value above 1 gives
						// more than 1000.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mVolumeToCapacity * 1000), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}


		/// <summary>
		/// Control Delay
		/// </summary>
		public int ControlDelay
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// Lane delay uses the same one-decimal scaling as ApproachDelay: 15.5
						// becomes 155.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mControlDelay * 10), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// LOS
		/// </summary>
		public string LOS
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// Returned as stored for lanes with moves; lanes without moves show an
						// empty string.
						return RoundaboutLane.mLegLaneLOS;
					}
				}
				return string.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// 95% Queue (ft)
		/// </summary>
		public int Lane95PercentileQueue
		{
			get
			{
				if(HCM6thRoundabout != null)
				{
					HCM6th_SIM_RoundaboutLane RoundaboutLane = HCM6thRoundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[(int)LaneType];
					if(RoundaboutLane.mDesignatedMoves != HCM6thRoundaboutUnit.HCM6th_RB_NONE_MOVE)
					{
						// The 95th-percentile queue is rounded to a whole number without scaling.
						return (int)Math.Round(Convert.ToDouble(RoundaboutLane.mLane95PercentileQueue), MidpointRounding.AwayFromZero);
					}
				}
				return 0;
			}
			set
			{
			}
		}

        /// <summary>
        /// Negates NetworkUnitUnit.NotAllowedForLightStatus. Every writing setter here consults it
        /// before calling Approach.SetData.
        /// </summary>
        public bool CheckAllowedForLightStatus() {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// This form has no dynamic combo values to rebuild, so the override returns at once.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            return;
        }
    }
}
