/*
 * Backs one movement row of a two-way stop-controlled (TWSC) intersection grid for HCM 6th edition
 * analysis. Each getter reads either the node, approach and lane-group scenario data or the
 * computed results held in HCMInPtrTWSC. Each setter writes through SetData and then raises a
 * change notification for every property. UpdateHCMCalcs must run before the result columns have
 * anything to show: it fills HCMInPtrTWSC from the intersection and then runs the two-way stop
 * computation on it. Result lookups find the approach record whose name matches this approach's
 * world-point label, then pick the movement record for the row's direction.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.DataModels.TIA;
using System;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    /// <summary>
    /// One instance per movement row; the node, approach, lane group and direction come from the
    /// PropFormPresenter base.
    /// </summary>
    public class HCM6thTWSCMovementPresenter : PropFormPresenter
    {        
        /// <summary>
        /// Input and result structure for the TWSC computation that all result getters read from.
        /// InitializeDataHCM6thTWSC and ComputationHCM6thTWSC fill it by ref. Until UpdateHCMCalcs
        /// has run, the record names in it need not match any approach, so lookups return null and
        /// the result columns stay empty.
        /// </summary>
        public HCM6th_InStructPtrTWSC HCMInPtrTWSC = new HCM6th_InStructPtrTWSC();

        public HCM6thTWSCMovementPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
           
        }

        #region ObservedProps

        /// <summary>
        /// Setter only. The incoming value is a combo index that LGLanesAndShareFromIndex decodes
        /// into a lane count plus two sharing flags for the neighbouring directions. If a lane
        /// limit check fails, an error is logged and the setter returns before any data is written
        /// or any notification is raised.
        /// </summary>
        public override int LanesAndSharing            
        {
            set
            {
				// Lane count of this direction's lane group on the approach. It returns 0 when the
				// approach has no adjacent node, when the approach is missing, or when the
				// direction has no lane group.
				int DoGetPreviousNumberOfLanes(TCNode lclNode, int lclApproachId, DirectionEnum direction)
				{
					int result = 0;
					string lclWorldPointName = string.Empty;

					if (!lclNode.GetAdjacentNodeId(lclApproachId).Equals(0) && lclNode.GetApproach(lclApproachId) != null)
					{
						// This label is computed here but is not used in the result.
						lclWorldPointName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[lclApproachId - 1];

						result = 0;
						TCLaneGroup lclLaneGroup = lclNode.GetLG(lclApproachId, direction);
						if (lclLaneGroup != null) {
							result = result + lclLaneGroup.mLaneGroupLanesNumber;
						}
					}
					return result;
				}

				// Sums lanes over every direction from LN_U_TURN to LN_RIGHT_TURN_2. The loop
				// relies on those enum values being contiguous and in that order. It returns 0 for
				// an approach that has no adjacent node.
				int GetTotalLanesAtApproach(TCNode lclNode, int lclApproachId)
				{
					int result = 0;
					TCLaneGroup lclLaneGroup;
					DirectionEnum lclDir = DirectionEnum.LN_NONE; //init

					if (!lclNode.GetAdjacentNodeId(lclApproachId).Equals(0) && lclNode.GetApproach(lclApproachId) != null)
					{
						result = 0;

						for (lclDir = DirectionEnum.LN_U_TURN; lclDir <= DirectionEnum.LN_RIGHT_TURN_2; ++lclDir)
						{
							lclLaneGroup = lclNode.GetLG(lclApproachId, lclDir);

							if (lclLaneGroup != null)
								result = result + lclLaneGroup.mLaneGroupLanesNumber;
						}
					}
					return result;
				}

				DirectionEnum lclDir1DirectionSharing = DirectionEnum.LN_NONE;
                DirectionEnum lclDir2DirectionSharing = DirectionEnum.LN_NONE;
				int lclLanesAndShare = 0;
				bool lclDir1Sharing = false;
				bool lclDir2Sharing = false;

				int lclPreviousNumberOfLanes = 0;
				int lclNewNumberOfLanes = 0;

				if (LaneGroup != null)
				{
					// The decoded lane count is the value actually written. The ref flags say
					// whether the two neighbouring directions share this group's lanes.
					lclLanesAndShare = LGLanesAndShareFromIndex(value, ref lclDir2Sharing, ref lclDir1Sharing);

					// On a free (uncontrolled) approach, only the through movement is limited, and
					// it is checked against its own count. Other directions on such an approach
					// are not checked.
					if (Approach.approachScenario.mApproachUnsigType.Equals(SIM_UnsigAproachType.UNSIGNAL_FREE)) {
                        if (Direction.Equals(DirectionEnum.LN_THRU) && lclLanesAndShare > SynConstants.MAX_HCM_TWSC_LANES) {
                            Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM_TWSC_MAJOR_STREET_THRU_LANE_COUNT); //Major Street has too many Thru Lanes
                            return;
                        }
                    }
                    else
                    {
						// On controlled approaches, the whole approach is checked by replacing
						// this direction's old count with the new one. Example: a left group of 1
						// and a thru group of 1 give a total of 2. Changing thru from 1 to 2 gives
						// 2 + (2 − 1) = 3, which is then compared with MAX_HCM_TWSC_LANES.
						lclPreviousNumberOfLanes = DoGetPreviousNumberOfLanes(Node, ApproachId, Direction);

						lclNewNumberOfLanes = LGLanesAndShareFromIndex(value, ref lclDir2Sharing, ref lclDir1Sharing);

						if ((GetTotalLanesAtApproach(Node, ApproachId) + (lclNewNumberOfLanes - lclPreviousNumberOfLanes)) > SynConstants.MAX_HCM_TWSC_LANES)
                        {
                            Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM_TWSC_MINOR_STREET_LANE_COUNT);// Total Approach lanes exceeds HCM TWSC analysis limit
                            return;
                        }
                    }


                    // The lane count, both sharing flags and the no-thru data are written between
                    // BeginTrans and EndTrans, so they form a single change.
                    Network.BeginTrans();

					LaneGroup.SetData(lclLanesAndShare, eLGItem.IT_LANE_GROUP_LANES);

					// Finds which neighbouring directions can share with this one. Either may come
					// back as LN_NONE, and those are skipped. Each flag goes to the lane group at
					// the index of its direction.
					Approach.GetShareDirections(Direction, ref lclDir2DirectionSharing, ref lclDir1DirectionSharing);

                    if (!lclDir1DirectionSharing.Equals(DirectionEnum.LN_NONE))
                        Approach.lngrps[Convert.ToInt32(lclDir1DirectionSharing)].SetData(Convert.ToInt32(lclDir1Sharing), eLGItem.IT_SHARED);

                    if (!lclDir2DirectionSharing.Equals(DirectionEnum.LN_NONE))
                        Approach.lngrps[Convert.ToInt32(lclDir2DirectionSharing)].SetData(Convert.ToInt32(lclDir2Sharing), eLGItem.IT_SHARED);

                    SetNoThruData(value);

                    Network.EndTrans();
                }
                else
                {
                    // With no lane group, the value is treated as a zero-based index into travel
                    // lanes: index 0 stores 1 lane.
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }
				// Lane and sharing changes alter other rows of the approach, so an empty property
				// name tells the view to refresh everything.
				NotifyPropertyChanged(""); //All movements can change so notify all!
			}
        }

		/// <summary>
		/// Read-only column: future volume computed from the lane group, or 0 when the row has no
		/// lane group. The empty setters on this and the other display columns let the grid bind
		/// them without writing anything.
		/// </summary>
		public int FutureVolume
        {
            get
            {
                if (LaneGroup != null)
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                else
                    return 0;
            }

            set
            {
                //No code to set this value!
            }
        }

        /// <summary>
        /// Conflicting pedestrians are shown for turning rows only. Through rows and rows without a
        /// lane group show 0.
        /// </summary>
        public int ConfPed
        {
            get
            {
                if (LaneGroup != null && !Direction.Equals(DirectionEnum.LN_THRU))
                    return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                else
                    return 0;
            }

            set
            {
                //No code to set this value!
            }
        }

        /// <summary>
        /// Maps the approach's unsignalized control type to its display text by using the enum
        /// value as an index into UNSIGNAL_TYPE_STRINGS.
        /// </summary>
        public string SignControl
        {
            get
            {
                if (Approach != null)
                    return CommonConstants.UNSIGNAL_TYPE_STRINGS[Convert.ToInt32(Approach.approachScenario.mApproachUnsigType)];
                else
                    return string.Empty;
            }

            set
            {
                //No code to set this value!
            }
        }

        /// <summary>
        /// Shows storage length only when the approach's storage for this direction is on the left
        /// or right side. That side must also have at least one storage lane. In every other case
        /// the result is 0.
        /// </summary>
        public int Storage
        {
            get
            {
                if (Approach != null)
                {
                    SIM_StorageType lclApproachStorageType = Approach.StorageType(Direction);
                    if (lclApproachStorageType.Equals(SIM_StorageType.STORAGE_LEFT) || lclApproachStorageType.Equals(SIM_StorageType.STORAGE_RIGHT))
                    {
                        SIM_LeftRightTypeEnum lrDirection;
                        // The left/right enum value indexes both mFStorageLanes and
                        // mStorageLength, so the lane check and the returned length refer to the
                        // same side.
                        if (lclApproachStorageType.Equals(SIM_StorageType.STORAGE_LEFT))
                            lrDirection = SIM_LeftRightTypeEnum.SIM_LEFT;
                        else
                            lrDirection = SIM_LeftRightTypeEnum.SIM_RIGHT;

                        if (Approach.mFStorageLanes[Convert.ToInt32(lrDirection)] >= 1)
                            return Approach.mStorageLength[Convert.ToInt32(lrDirection)];
                    }
                }
                return 0;
            }

            set
            {
                //No code to set this value!
            }
        }

        /// <summary>
        /// Shown only on the prime-direction row of a stop-controlled approach, so the value
        /// appears once per approach.
        /// </summary>
        public int MedianStorageNumber
        {
            get
            {
                if (Approach != null)
                {
                    if (Approach.approachScenario.mApproachUnsigType.Equals(SIM_UnsigAproachType.UNSIGNAL_STOP) 
						&& Direction.Equals(Approach.FindPrimeDirection()))
                    {
						if (HCMInPtrTWSC != null) {

							// The computed value from the last TWSC run takes precedence. If this
							// approach has no matching record, the stored scenario value, which
							// may be overridden, is shown instead.
							HCM6thApproachInformationT? lclApproachInfoPtr = GetMajorMinorApproachInfo();

							if (lclApproachInfoPtr.HasValue) {
								return lclApproachInfoPtr.Value.numberOfVehiclesInMedianStorage;
							}
						}

						return GrapHelpUnitUnit.OverridableToInt(Approach.approachScenario.mHCM6thNumberOfVehiclesInMedianStorage);
                    }
                    else
                    {
                        return 0;
                    }
                }
                return 0;
            }

            // The notification is raised even when light status blocks the write, so the grid
            // falls back to the stored value.
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        Approach.SetData(value, eAprItem.itHCM6thNumberVehiclesInMedianStorage);

					NotifyPropertyChanged("");
				}
            }
        }

		/// <summary>
		/// Grade is an approach value, so it is shown only on the prime-direction row and the other
		/// rows show 0.
		/// </summary>
		public int Grade
		{
			get
			{
				if (Approach != null && Direction.Equals(Approach.FindPrimeDirection()))
					return Approach.mGrade;
				else
					return 0;
			}
			// Not Settable in this grid
			set
			{
				//No code to set this value!
			}
		}

        /// <summary>
        /// When the analysis period is at least ANALYSIS_TIME_PHF_LIMIT minutes, the peak hour
        /// factor is fixed at its maximum. The stored factor is ignored in that case, although the
        /// setter still writes it.
        /// </summary>
        public int PHF
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (Network.networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                        return SynConstants.PEAK_HOUR_FACTOR_MAX_INT;
                    else
                        return LaneGroup.laneGroupScenario.mPeakHourFactor;
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(value, eLGItem.itPhf);

					NotifyPropertyChanged("");
				}
			}
		}

        public int GrowthFactor
        {
            get
            {
                if (LaneGroup != null)
                    return LaneGroup.laneGroupScenario.growthFactor;
                else
                    return 0;
            }

            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(value, eLGItem.itGrowth);

					NotifyPropertyChanged("");
				}
			}
        }

        /// <summary>
        /// Read-only future adjusted flow rate for the lane group, or 0 when there is none.
        /// </summary>
        public int AdjVol
        {
            get
            {
                if (LaneGroup != null)
                    return SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(LaneGroup);
                else
                    return 0;
            }

            set
            {
                //No code to set this value!
            }
        }

        /// <summary>
        /// Heavy-vehicle value stored on the lane group. Edits go through SetData only when light
        /// status allows them.
        /// </summary>
        public int HV
        {
            get
            {
                if (LaneGroup != null)
                    return LaneGroup.laneGroupScenario.mHeavyVehicles;
                else
                    return 0;
            }

            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
						LaneGroup.SetData(value, eLGItem.itHeavyVehicles);

					NotifyPropertyChanged("");
				}
			}
        }

        /// <summary>
        /// Right-turn channelization is shown only on the approach's rightmost-direction row. At an
        /// unsignalized node of circle control type, any stored value above RT_CHANNELIZED_FREE is
        /// displayed as RT_CHANNELIZED_FREE. The stored value itself is left unchanged.
        /// </summary>
        public int Channelized
        {

            get
            {
                if (LaneGroup != null && (Node.mApproachs[ApproachId].FindRightestDirection() == Direction))
                {
                    if ((Node is TCUnsig) && (Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE) && (Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE)))
                        return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                    else
                        return Node.mApproachs[ApproachId].mRightChannelType;
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        Approach.SetData(value, eAprItem.itChannel);

                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Curb radius is shown only on the rightmost-direction row, and only when the approach has
        /// a right channel.
        /// </summary>
        public int TurnRadius
        {

            get
            {
                if (LaneGroup != null && (Node.mApproachs[ApproachId].FindRightestDirection() == Direction) && (Node.mApproachs[ApproachId].HasRightChannel()))
                    return Node.mApproachs[ApproachId].RightRadius;
                else
                    return 0;
            }

            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        Approach.SetData(value, eAprItem.itCurbRadius);

					NotifyPropertyChanged("");
				}
			}
        }

        /// <summary>
        /// Shows the approach's world-point label on the prime-direction row. ApproachId is
        /// one-based, so approach 1 uses label index 0.
        /// </summary>
        public string HCMApprData
        {
            get
            {
                if (LaneGroup != null && Direction.Equals(Approach.FindPrimeDirection()))
                    return (GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1]);
                else
                    return string.Empty;
            }
            set
            {
                ////No code to set this value!
            }
        }

        /// <summary>
        /// Tells which of the four approach records in the TWSC structure this approach is, by
        /// comparing its label with each record name in turn. If no name matches, the result is an
        /// empty string.
        /// </summary>
        public string MajorMinor
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && Direction.Equals(Approach.FindPrimeDirection()))
                {
					string lWorldPt = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
					if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName)))
                        return CommonConstants.HCM_TWSC_MAJOR_1;
                    else if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName)))
                        return CommonConstants.HCM_TWSC_MAJOR_2;
                    else if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName)))
                        return CommonConstants.HCM_TWSC_MINOR_1;
                    else if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName)))
                        return CommonConstants.HCM_TWSC_MINOR_2;
                }
                return string.Empty;
            }
            set
            {
                ////No code to set this value!
            }
        }
        
        /// <summary>
        /// Negative conflicting flow rates from the computation are shown as 0, as is a missing
        /// movement record.
        /// </summary>
        public double ConfFlowRate
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();

					if (lclMovementInfoPtr.HasValue && lclMovementInfoPtr.Value._conflictingFlowRate >= 0)
					{						
						return lclMovementInfoPtr.Value._conflictingFlowRate;
					}

					return 0.0;
				}
                else
                {
                    return 0.0;
                }
            }
            set
            {
                ////No code to set this value!
            }
        }

        /// <summary>
        /// The value shown comes from the lane-group scenario, not from the movement record. The
        /// record only decides whether anything is shown: it must exist and hold a non-negative
        /// headway. The value is scaled by ten and rounded away from zero, so 6.45 s becomes 64.5
        /// and then 65.
        /// </summary>
        public Overridable CriticalHeadway
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();

					if (lclMovementInfoPtr.HasValue && lclMovementInfoPtr.Value._criticalHeadway >= 0)
					{
						Overridable lOverrRes;

						//Overridable lMovementInfoPtr._criticalHeadway needs to be multiplied by 10
						if (LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway)
						{
							lOverrRes = GrapHelpUnitUnit.OverrideData((int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadway * 10), 0, MidpointRounding.AwayFromZero));
						}
						else
						{
							lOverrRes.mDataAndFlag = (int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadway * 10), 0, MidpointRounding.AwayFromZero);
						}

						return lOverrRes;
					}
				}
				return new Overridable();
			}
            // The incoming Overridable is converted to an int before being stored, so the tenths
            // scaling from the getter is left to SetData.
            set
            {
				if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thCriticalHeadway);

					NotifyPropertyChanged("");
				}
			}
        }

        /// <summary>
        /// Same scaling and override marking as CriticalHeadway, applied to the first stage of a
        /// two-stage crossing. It is gated on the computed stage-1 headway being non-negative.
        /// </summary>
        public Overridable CriticalHeadwayStage1
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();
					if (lclMovementInfoPtr.HasValue && lclMovementInfoPtr.Value._criticalHeadway_stage1 >= 0)
					{
						Overridable lOverrRes;
						if (LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1)
						{
							lOverrRes = GrapHelpUnitUnit.OverrideData((int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1 * 10), 0, MidpointRounding.AwayFromZero));
						}
						else
						{
							lOverrRes.mDataAndFlag = (int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1 * 10), 0, MidpointRounding.AwayFromZero);
						}

						return lOverrRes;
					}
					else
					{
						return new Overridable();
					}

				}
				return new Overridable();
			}
            set
            {
				if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thCriticalHeadwayStage1);

					NotifyPropertyChanged("");
				}
            }
        }

        /// <summary>
        /// Same as the stage-1 column, applied to the second stage of a two-stage crossing.
        /// </summary>
        public Overridable CriticalHeadwayStage2
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();

					if (lclMovementInfoPtr.HasValue && lclMovementInfoPtr.Value._criticalHeadway_stage2 >= 0)
					{
						Overridable lOverrRes;
						if (LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2)
						{
							lOverrRes = GrapHelpUnitUnit.OverrideData((int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2 * 10), 0, MidpointRounding.AwayFromZero));
						}
						else
						{
							lOverrRes.mDataAndFlag = (int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2 * 10), 0, MidpointRounding.AwayFromZero);
						}
						return lOverrRes;
					}
				}
				return new Overridable();
			}
            set
            {
				if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thCriticalHeadwayStage2);

					NotifyPropertyChanged("");
				}
            }
        }

        /// <summary>
        /// Follow-up headway is shown in tenths of a second, like the critical headways, and
        /// user-changed values are marked as overrides.
        /// </summary>
        public Overridable FollowUpHW
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM6th_MovementInformationT? lMovementInfoPtr = GetMajorMinorMovementInfo();
                    if (lMovementInfoPtr.HasValue && lMovementInfoPtr.Value._followUpHeadway >= 0)
                    {
                        Overridable lOverrRes;
                        if (LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway)
                        {
                            lOverrRes = GrapHelpUnitUnit.OverrideData((int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway * 10), 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            lOverrRes.mDataAndFlag = (int)Math.Round((LaneGroup.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway * 10), 0, MidpointRounding.AwayFromZero);
                        }

                        return lOverrRes;
                    }
                }

                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thFollowUpHeadway);

                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Potential capacity rounded to a whole number, away from zero. When the rounded capacity
        /// is below the movement's flow rate, the exceeds-capacity symbol is prefixed. Example:
        /// 449.5 rounds to 450, and with a flow of 460 the column shows the symbol followed by 450.
        /// Otherwise, if all conflicting volume is in a platoon, the platoon symbol is prefixed.
        /// </summary>
        public string PotCapacity
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();

					if (lclMovementInfoPtr.HasValue && lclMovementInfoPtr.Value._potentialCapacity >= 0)
					{
						double lclPotCapacity = Math.Round(lclMovementInfoPtr.Value._potentialCapacity, 0, MidpointRounding.AwayFromZero);

						if (lclPotCapacity < lclMovementInfoPtr.Value._flowRate)
						{
							return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + lclPotCapacity.ToString();
						}
						else if (lclMovementInfoPtr.Value.isAllConflictingVolumeInPlatoon)
						{
							return CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + lclPotCapacity.ToString();
						}
						else
						{
							return lclPotCapacity.ToString();
						}
					}
				}
                return string.Empty;
            }

            set
            {
                ////No code to set this value!
            }
        }

        /// <summary>
        /// Only shown when the analysis includes an upstream signal. The computed proportion is
        /// shown as a whole percentage, so 0.237 becomes 23.7 and then 24.
        /// </summary>
        public Overridable TimeBlockedByPlatoon
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();

					if (lclMovementInfoPtr.HasValue)
					{
						double lcldProportionTimeBlocked = Math.Round((lclMovementInfoPtr.Value.proportionTimeBlockedByPlatoon * 100), 0, MidpointRounding.AwayFromZero);

						// A proportion marked as overwritten is returned as an override. A zero
						// proportion gives an empty Overridable, and so does a negative one,
						// because it matches no branch.
						if (lclMovementInfoPtr.Value.hasPropTimeBlockedBeenOverWritten)
						{
							return GrapHelpUnitUnit.OverrideData((int)lcldProportionTimeBlocked);
						}
						else if (lcldProportionTimeBlocked == 0.0)
						{
							return new Overridable
							{

							};
						}
						else if (lcldProportionTimeBlocked > 0) {
							return new Overridable {
								mDataAndFlag = (int)lcldProportionTimeBlocked
							};
						}
					}
				}
				return new Overridable
				{
					//Empty
				};
			}
            // Sets the user-changed flag, then clamps the value to the range 0 to
            // MAX_TWSC_PLATOON_RATIO and stores it as an override. For example, −5 is stored as 0.
            // The value goes through an int-to-string-to-double round trip before the range
            // checks.
            set
            {
				if (LaneGroup != null)
                {
					if (CheckAllowedForLightStatus()) {

						LaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue = true;

						string lclDataAsString = GrapHelpUnitUnit.OverridableToInt(value).ToString();

						if (GrapHelpUnitUnit.StrToDouble(lclDataAsString) >= 0 && GrapHelpUnitUnit.StrToDouble(lclDataAsString) <= SynConstants.MAX_TWSC_PLATOON_RATIO)
						{
							LaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData((int)Math.Round(GrapHelpUnitUnit.StrToDouble(lclDataAsString), MidpointRounding.AwayFromZero));
						}
						else if (GrapHelpUnitUnit.StrToDouble(lclDataAsString) < 0)
						{
							LaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(0);
						}
						else if (GrapHelpUnitUnit.StrToDouble(lclDataAsString) >= SynConstants.MAX_TWSC_PLATOON_RATIO)
						{
							LaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(SynConstants.MAX_TWSC_PLATOON_RATIO);
						}
					}

					NotifyPropertyChanged("");
				}
			}
        }

        /// <summary>
        /// Movement capacity, formatted by the same rules as PotCapacity: rounded, then prefixed by
        /// the exceeds-capacity or platoon symbol.
        /// </summary>
        public string MoveCapacity
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();

					if (lclMovementInfoPtr.HasValue && lclMovementInfoPtr.Value._movementCapacity >= 0)
					{
						double lclMoveCapacity = Math.Round(lclMovementInfoPtr.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);

						if (lclMoveCapacity < lclMovementInfoPtr.Value._flowRate)
						{
							return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + lclMoveCapacity.ToString();
						}
						else if (lclMovementInfoPtr.Value.isAllConflictingVolumeInPlatoon)
						{
							return CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + lclMoveCapacity.ToString();
						}
						else
						{
							return lclMoveCapacity.ToString();
						}
					}
					return string.Empty;
				}
				return string.Empty;
            }

            set
            {
                ////No code to set this value!
            }
        }

        /// <summary>
        /// Two-stage movement capacity. When capacity is below flow rate, a space separates the
        /// exceeds-capacity symbol from the number. In the all-in-platoon case, the
        /// computation-undefined symbol is used instead of the platoon symbol.
        /// </summary>
        public string MoveCapacityTwoStage
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
					HCM6th_MovementInformationT? lclMovementInfoPtr = GetMajorMinorMovementInfo();

					if (lclMovementInfoPtr.HasValue && lclMovementInfoPtr.Value._movementCapacity_TwoStage >= 0)
					{
						double lclMoveCapacity = Math.Round(lclMovementInfoPtr.Value._movementCapacity_TwoStage, 0, MidpointRounding.AwayFromZero);

						if (lclMoveCapacity < lclMovementInfoPtr.Value._flowRate)
						{
							return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + " " + lclMoveCapacity.ToString();
						}
						else if (lclMovementInfoPtr.Value.isAllConflictingVolumeInPlatoon)
						{
							return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED + lclMoveCapacity.ToString();
						}
						else
						{
							return lclMoveCapacity.ToString();
						}

					}
					return string.Empty;
				}
				return string.Empty;
            }

            set
            {
                ////No code to set this value!
            }
        }

        /// <summary>
        /// Approach control delay, shown on the prime-direction row only. The computation encodes
        /// −2.0 as exceeds capacity and −1.0 as undefined. Delays above 300 s get a prefix and are
        /// rounded to one decimal, so 312.46 is shown as the symbol, a space, and 312.5.
        /// </summary>
        public string HCMApprControlDelay
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && Direction.Equals(Approach.FindPrimeDirection()))
                {
					HCM6thApproachInformationT? lclApproachInfoPtr = GetMajorMinorApproachInfo();
					
					if (lclApproachInfoPtr.HasValue)
					{
						if (lclApproachInfoPtr.Value.controlDelay_approach.Equals(-2.0))
							return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
						else if (lclApproachInfoPtr.Value.controlDelay_approach.Equals(-1.0))
							return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
						else if (lclApproachInfoPtr.Value.controlDelay_approach > 300)
							return (CommonConstants.SYMBOL_DELAY_EXCEEDS_300_SECONDS + " " + Math.Round(lclApproachInfoPtr.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero)).ToString();
						else
							return Math.Round(lclApproachInfoPtr.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
					}
					return string.Empty;
                }
                return string.Empty;
            }

            set
            {
                ////No code to set this value!
            }
        }

        /// <summary>
        /// Level of service is reported only for the two minor approaches. Major approaches match
        /// neither record and show an empty string.
        /// </summary>
        public string HCMApprLOS
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && Direction.Equals(Approach.FindPrimeDirection()))
                {
					//Minor Approach Gets Values
					string lclWorldPointName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];

					if (lclWorldPointName.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName)))
					{
						return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.levelOfService_approach.ToString();
					}
					else if (lclWorldPointName.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName)))
					{
						return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.levelOfService_approach.ToString();
					}
					return string.Empty;

				}
                return string.Empty;
            }

            set
            {
                ////No code to set this value!
            }        
        }
        #endregion //End of ObservedProps

		#region Support Methods
		/// <summary>
		/// Returns the approach record whose record name equals this approach's world-point label.
		/// Matches are tried in the order major 1, major 2, minor 1, minor 2, and the result is
		/// null when none match. HCMInPtrTWSC.Value is read without a null check, so the callers
		/// test HCMInPtrTWSC first.
		/// </summary>
		public HCM6thApproachInformationT? GetMajorMinorApproachInfo()
        {
            string lWorldPt = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];

            if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName)))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName)))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }
            else if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName)))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (lWorldPt.Equals(DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName)))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }

            //Default if none of the above are true
            return null;
        }

        /// <summary>
        /// Narrows the approach record to the movement for this row. The direction's enum value
        /// minus one indexes SIM_DIRECTION_STRINGS. Only U-turn, left, thru and right names are
        /// matched, so any other direction returns null.
        /// </summary>
        public HCM6th_MovementInformationT? GetMajorMinorMovementInfo()
        {
            HCM6thApproachInformationT? lApprInfoPtr = GetMajorMinorApproachInfo();
            if (lApprInfoPtr.HasValue)
            {
                //Check which direction and return the correct movement info
                string lDirName = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[Convert.ToInt32(Direction) - 1];

                if (lDirName == CommonConstants.LANE_MOVEMENT_U_TURN)
                {
                    return lApprInfoPtr.Value.movementU;
                }
                else if (lDirName == CommonConstants.LANE_MOVEMENT_LEFT)
                {
                    return lApprInfoPtr.Value.movementLeft;
                }
                else if (lDirName == CommonConstants.LANE_MOVEMENT_THRU)
                {
                    return lApprInfoPtr.Value.movementThru;
                }
                else if (lDirName == CommonConstants.LANE_MOVEMENT_RIGHT)
                {
                    return lApprInfoPtr.Value.movementRight;
                }
            }

            return null;
        }

        /// <summary>
        /// Edits go through only when NetworkUnitUnit reports that the current light status allows
        /// them. Every setter in this presenter tests this before writing.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        #endregion

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
             base.UpdateAllDynamicComboValues();
        }

        #region HCM DLL  TWSC

        //For updating in the Analysis Output page
        public void UpdateHCMCalcs()
        {
            // Initialization must come first: it fills HCMInPtrTWSC and returns the lane count
            // that the computation checks and passes on. With no node, nothing is recomputed and
            // the previous results remain.
            if (Node != null)
            {

                int lclTotalLaneCount = InitializeDataHCM6thTWSC(Node);

                ComputationHCM6thTWSC(lclTotalLaneCount, true);//Not frozen time so should be fine
            }
        }

        /// <summary>
        /// Copies the intersection data into HCMInPtrTWSC by ref and returns the total lane count.
        /// The node must be a TCIntersection, because of the cast. On an exception, the error is
        /// raised through CommonExceptions and 0 is returned. The computation then reports no
        /// movement information.
        /// </summary>
        private int InitializeDataHCM6thTWSC(TCNode currentNode)
        {
            int result = 0;

            try
            {
                result = SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(Network.project.ProjectModel, ex.Message, "HCM6thTWSCMovementPresenter.InitializeDataHCM6thTWSC", TExceptionLevel.elError, "Main");
            }

            return result;
        }

        /// <summary>
        /// Runs the two-way stop computation on the filled structure. With a lane count of 0 and
        /// bShowError set, an error is logged and the computation is skipped. When bShowError is
        /// false, the computation runs anyway. A result of 1 means the computation failed, and its
        /// error message is read from the structure.
        /// </summary>
        private int ComputationHCM6thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int result = 0;
            if (totalLaneCount == 0 && bShowError == true)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_TWSC_NO_MOVEMENT_INFO);
                return result;
            }

            // The node is looked up again by NodeId for the call, rather than using the Node
            // property directly.
            TCNode thisNode = Network.NetNode(NodeId);

            try
            {
                result = SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_TWSCSupport.CallTwoWayStopDLL((TCIntersection)thisNode, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(Network.project.ProjectModel, ex.Message, "HCM6thTWSCMovementPresenter.ComputationHCM6thTWSC", TExceptionLevel.elError, "Main");
            }

            // The failure message is only logged when bShowError is set. Either way the raw result
            // code is returned.
            if (result == 1 && bShowError == true)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.errorMessage));
                return result;
            }

            return result;
        }


        #endregion

    }
}
