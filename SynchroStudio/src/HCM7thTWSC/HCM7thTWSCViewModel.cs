/*
 * A property-grid view model for one lane group (or one approach) of a two-way stop-controlled
 * node. Input properties read from the lane-group and approach scenario data. Their setters write
 * back through SetData only when CheckAllowedForLightStatus passes, and then call
 * NotifyPropertyChanged. Result properties read from HCMInPtrTWSC and stay empty or zero until it
 * is assigned. They go through GetMajorMinorApproachInfo, which matches this approach's label
 * against four approach records, and then GetMajorMinorMovementInfo, which picks the movement by
 * direction letter. Properties with empty setters ignore writes from the grid.
 */
using CommonConstants;
using CommonEnumerations;
using ErrorLogFrm;
using GrapHelpUnit;
using HCM7thAWSCNodeEdit;
using SynchroStudio.Synchro;
using System;
using AdditionalClasses;
using SynApproachsUnit;
using SynTIAIntegrationDM;
using SynchroStudio.Models.V12.Core;

namespace HCM7thTWSC
{
	public class HCM7thTWSCViewModel : PropFormViewModel
	{
		/// <summary>
		/// Analysis output for the node. While it is null, every result property falls back to
		/// zero, an empty string or a default SIM_Overridable, and MedianStorageNumber uses the
		/// stored scenario value instead.
		/// </summary>
		public HCM7thInStructPtrTWSC HCMInPtrTWSC
		{
			get; set;
		}

		/// <summary>
		/// The value is a list index, not a lane count. With a lane group it is decoded by
		/// LGLanesAndShareFromIndex into a lane count and two sharing flags. Without a lane group
		/// it is stored as the approach's travel lanes plus one, so index 0 means 1 lane.
		/// </summary>
		public override int LanesAndSharing {
			set {

				// Shared by both local functions below through the closure. It only carries the
				// lane group between calls and holds no state of its own.
				TSLaneGroup dummyLG = null;
				GrapHelpUnit.DirectionEnum previousShareDir, newShareDir;
				previousShareDir = GrapHelpUnit.DirectionEnum.LN_NONE;
				newShareDir = GrapHelpUnit.DirectionEnum.LN_NONE;

				// Returns the current lane count of the lane group in one direction. It returns 0
				// when the approach has no adjacent node, has no approach object, or has no lane
				// group in that direction.
				int DoGetPreviousNumberOfLanes(TCNode cn, int APROACH_ID, GrapHelpUnit.DirectionEnum Dir) {
					int Tot = 0;

					Tot = 0;
					if ( (cn.GetAdjacentNodeId(APROACH_ID) != 0) && (cn.GetApproach(APROACH_ID) != null) )
					{
						dummyLG = (TSLaneGroup)cn.GetLG(APROACH_ID, Dir);
						Tot = 0;
						if ( dummyLG != null ) Tot += dummyLG.mLaneGroupLanesNumber;
					}
					return Tot;
				}

				// Sums lanes over every direction from LN_U_TURN through LN_RIGHT by stepping the
				// enum as a byte. This relies on those enum values being contiguous and in that
				// order.
				int GetTotalLanesAtApproach(TCNode cn, int APROACH_ID) {
					int Tot;
					Tot = 0;
					if ( (cn.GetAdjacentNodeId(APROACH_ID) != 0) && (cn.GetApproach(APROACH_ID) != null) )
					{
						Tot = 0;

						GrapHelpUnit.DirectionEnum Dir = GrapHelpUnit.DirectionEnum.LN_U_TURN;
						while( Dir <= DirectionEnum.LN_RIGHT )
						{
							dummyLG = (TSLaneGroup)cn.GetLG(APROACH_ID, Dir);
							if ( dummyLG != null ) Tot += dummyLG.mLaneGroupLanesNumber;
							Dir = (DirectionEnum)( (byte)Dir + 1 );
						}
					}
					return Tot;
				}

				if ( LaneGroup != null )
				{
					int iNewNumber = 0;
					bool bCheckRTCStatus, bCheckTHRUStatus;
					bCheckRTCStatus = false;
					bCheckTHRUStatus = false;
					int Tot = 0;
					int iPreviousNumber = 0;
					
					// bCheckRTCStatus and bCheckTHRUStatus are outputs of the decoding. They are
					// used below as the share flags for the neighbouring lane groups.
					iNewNumber = LGLanesAndShareFromIndex(value, ref bCheckRTCStatus, ref bCheckTHRUStatus);

					// Limiting through lanes to three for a major approach
					if ((SIM_UnsigAproachType)Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE) // if it is a major approach 
					{
						if ((Direction == DirectionEnum.LN_THRU) && (iNewNumber > 3))   // if thru has more than 3 lanes, not allowed 
						{
							// Rejected changes return before BeginTrans, so nothing is written and
							// NotifyPropertyChanged is not raised.
							ErrorLogFrmUnit.AddError(CommonConstantsUnit.HCM7TH_TYP, "Research does not support more than 3 through lanes at a major street approach");
							return;	//exit
						}
					}
					else // Maximum number of lanes per approach for minor approach not allowed to go beyond 3
					{	
						// The projected approach total is the current total minus this group's
						// current lanes plus the new count. Example: left 1, thru 1, right 1 gives
						// Tot 3; raising thru to 2 gives 3 + (2 - 1) = 4, which is more than 3 and
						// is refused. Dropping right to 0 gives 2, which is allowed.
						iPreviousNumber = DoGetPreviousNumberOfLanes(Node, ApproachId, Direction);
						iNewNumber = LGLanesAndShareFromIndex(value, ref bCheckRTCStatus, ref bCheckTHRUStatus);

						Tot = GetTotalLanesAtApproach(Node, ApproachId);

						if ( Tot + (iNewNumber - iPreviousNumber) > 3 )  // if the approach has more than 3 lanes, not allowed 
						{ 
							ErrorLogFrmUnit.AddError(CommonConstantsUnit.HCM7TH_TYP, "Research does not support more than 3 lanes at an minor street approach");  
							return; //exit
						}
					}

					// The lane count and both share-flag updates are grouped inside one
					// BeginTrans/EndTrans pair. No exit path lies between the two calls.
					Project.BeginTrans(true);

					LaneGroup.SetData(iNewNumber, eLGItem.IT_LANE_GROUP_LANES);

					// Fills the neighbouring directions that share with this one. The through flag
					// goes to previousShareDir and the RTC flag to newShareDir. LN_NONE means
					// there is no neighbour, and that write is skipped.
					Approach.GetShareDirections(Direction, ref newShareDir, ref previousShareDir);
					if ( previousShareDir != GrapHelpUnit.DirectionEnum.LN_NONE )
					{
						// lngrps is indexed by the direction's byte value. Convert.ToInt32 turns
						// the flag into 1 or 0.
						Approach.lngrps[(byte)previousShareDir].SetData(Convert.ToInt32(bCheckTHRUStatus), eLGItem.IT_SHARED);
					}
					if ( newShareDir != GrapHelpUnit.DirectionEnum.LN_NONE )
					{
						Approach.lngrps[(byte)newShareDir].SetData(Convert.ToInt32(bCheckRTCStatus), eLGItem.IT_SHARED);
					}
					Project.EndTrans(default(SetOf<EFlagsEnum>));
				}
				else
				{
					Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
				}
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Read-only in effect. The value comes from the integration unit for the lane group and is
		/// 0 when there is no lane group.
		/// </summary>
		public int FutureVolume {
			get {
				if ( LaneGroup != null )
				{
					return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
				}
				return 0;
			}
			set {
			}
		}

		public int AdjVol {
			get {
				if ( LaneGroup != null )
				{
					return SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(LaneGroup);
				}
				return 0;
			}
			set {
			}
		}

		/// <summary>
		/// Indexes the type string table with the approach's unsignalized type byte. It returns an
		/// empty string when there is no approach.
		/// </summary>
		public string SignControl {
			get {
				if ( Approach != null )
				{
					return HCM7thTWSCUnit.HCM7th_UNSIGNAL_TYPE_STRINGS[(byte)Approach.approachScenario.mApproachUnsigType];
				}
				return string.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// Gives a storage length only when this direction uses left or right storage and that side
		/// has at least one storage lane. Every other case returns 0.
		/// </summary>
		public int Storage {
			get {
				if ( Approach != null )
				{
					SIM_StorageType StType = Approach.StorageType(Direction);
					if ( StType == SIM_StorageType.STORAGE_LEFT || StType == SIM_StorageType.STORAGE_RIGHT )
					{
						SIM_LeftRightTypeEnum CurAprType;
						if ( StType == SIM_StorageType.STORAGE_LEFT )
							CurAprType = SIM_LeftRightTypeEnum.SIM_LEFT;
						else
							CurAprType = SIM_LeftRightTypeEnum.SIM_RIGHT;

						if ( GrapHelpUnitUnit.OverridableToInt(Approach.mFStorageLanes[(byte)CurAprType]) >= 1 )
						{
							return Approach.mStorageLength[(byte)CurAprType];
						}
					}
				}
				return 0;
			}
			set {
			}
		}

		/// <summary>
		/// Shown only for stop-controlled approaches on the row whose Direction equals
		/// FindPrimeDirection. The analysis record's count is preferred, and the stored scenario
		/// value is used when there are no results or no matching record.
		/// </summary>
		public int MedianStorageNumber {
			get {
				if ( Approach != null && (SIM_UnsigAproachType)Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP )
				{
					if ( Direction == Approach.FindPrimeDirection() )
					{
						if ( HCMInPtrTWSC != null )
						{
							HCM7thApproachInformationT? info = GetMajorMinorApproachInfo();

							if ( info != null )
							{
								return info.Value.numberOfVehiclesInMedianStorage;
							}
						}

						return GrapHelpUnitUnit.OverridableToInt(Approach.approachScenario.mHCM7thNumberOfVehiclesInMedianStorage);
					}
				}
				return 0;
			}
			// The setter checks LaneGroup even though it writes to the approach.
			set {
				if ( LaneGroup != null )
				{
					// NotifyPropertyChanged is raised even when the write is refused, so a bound
					// view re-reads and shows the unchanged stored value.
					if ( CheckAllowedForLightStatus() )
					{
						Approach.SetData(value, eAprItem.itHCM7thNumberVehiclesInMedianStorage);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Approach-level value. It is non-zero only on the row whose Direction equals
		/// FindPrimeDirection.
		/// </summary>
		public int Grade {
			get {
				if ( Approach != null && Direction == Approach.FindPrimeDirection() )
				{
					return Approach.mGrade;
				}
				return 0;
			}
			set {
			}
		}

		public int HV {
			get {
				if ( LaneGroup != null )
				{
					return LaneGroup.laneGroupScenario.mHeavyVehicles;
				}
				return 0;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// When the network analysis period is 30 minutes or longer, the getter reports 100
		/// whatever factor is stored. The setter still writes the stored factor.
		/// </summary>
		public int PHF {
			get {
				if ( LaneGroup != null )
				{
					if ( Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins >= 30 )
					{
						return 100;
					}
					return LaneGroup.laneGroupScenario.mPeakHourFactor;
				}
				return 0;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.SetData(value, eLGItem.itPhf);
					}
					NotifyPropertyChanged();
				}
			}
		}

		public int GrowthRate {
			get {
				if ( LaneGroup != null )
				{
					return LaneGroup.laneGroupScenario.growthFactor;
				}
				return 0;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.SetData(value, eLGItem.itGrowth);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Always 0 for the through movement, even if the lane group stores a value.
		/// </summary>
		public int ConfPed {
			get {
				if ( (LaneGroup != null) && Direction != DirectionEnum.LN_THRU )
				{
					return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
				}
				return 0;
			}

			set {
			}
		}

		/// <summary>
		/// Labels the approach by comparing its world-point label with the record names of the four
		/// approach records; the first match wins. ApproachId is used 1-based, hence the -1. No
		/// match gives an empty string.
		/// </summary>
		public string MajorMinor {
			get {
				if ( LaneGroup != null &&
				     HCMInPtrTWSC != null &&
				     Direction == Approach.FindPrimeDirection() )
				{
					string ApproachStr = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
					if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
					{ return "Major 1"; }
					if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
					{ return "Major 2"; }
					if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
					{ return "Minor 1"; }
					if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
					{ return "Minor 2"; }
				}
				return string.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// Needs no analysis results, only a lane group and the prime-direction row.
		/// </summary>
		public string HCMApprData {
			get {
				if ( LaneGroup != null &&
				     Direction == Approach.FindPrimeDirection() )
				{
					return GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
				}

				return string.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// The result codes map as follows: -2 becomes "~", -1 becomes "+", and values above 300
		/// get a "$ " prefix. Everything else is rounded to one decimal away from zero. Example:
		/// 312.46 becomes "$ 312.5" and 12.25 becomes "12.3".
		/// </summary>
		public string HCMApprControlDelay {
			get {
				if ( LaneGroup != null &&
				     HCMInPtrTWSC != null &&
				     Direction == Approach.FindPrimeDirection() )
				{
					HCM7thApproachInformationT? info = GetMajorMinorApproachInfo();
					if ( info != null )
					{
						if ( info.Value.controlDelay_approach == -2 )
						{
							return "~";
						}
						if ( info.Value.controlDelay_approach == -1 )
						{
							return "+";
						}
						if ( info.Value.controlDelay_approach > 300 )
						{
							return "$ " + Math.Round(info.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero);
						}
						else
						{	//regular gridcell format
							return Math.Round(info.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
						}
					}
				}

				return string.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// Only the two minor approach records supply a level of service. Major approaches and
		/// unmatched labels return an empty string.
		/// </summary>
		public string HCMApprLOS {
			get {
				if ( LaneGroup != null &&
				     HCMInPtrTWSC != null &&
				     Direction == Approach.FindPrimeDirection() )
				{
					string ApproachStr = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
					
					if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
					{
						return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.levelOfService_approach.ToString();
					}
					if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
					{
						return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.levelOfService_approach.ToString();
					}
				}
				return string.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// A negative result is treated as unavailable and reported as 0.
		/// </summary>
		public double ConfFlowRate {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._conflictingFlowRate >= 0 )
					{
						return movinfo.Value._conflictingFlowRate;
					}

				}
				return 0;
			}
			set {
			}
		}

		/// <summary>
		/// The result's _criticalHeadway only decides whether a value is shown. The value itself is
		/// the lane group's stored headway times 10, rounded away from zero, e.g. 7.1 becomes 71.
		/// It is wrapped with OverrideData when the user changed it, and otherwise set as plain
		/// data.
		/// </summary>
		public SIM_Overridable CriticalHeadway {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._criticalHeadway >= 0 )
					{
						SIM_Overridable returnValue;

						if ( LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadway )
						{
							returnValue = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadway*10, 0, MidpointRounding.AwayFromZero));
						}
						else
						{
							returnValue.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadway*10, 0, MidpointRounding.AwayFromZero);
						}

						return returnValue;
					}
				}

				SIM_Overridable defaultValue = default(SIM_Overridable);
				return defaultValue;
			}
			// The overridable value is flattened with OverridableToInt before storage, so any
			// override flag it carries travels in the integer.
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM7thCriticalHeadway);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Same pattern as CriticalHeadway, for stage 1. Availability comes from
		/// _criticalHeadway_stage1, and the value from the stored stage-1 headway times 10.
		/// </summary>
		public SIM_Overridable CriticalHeadwayStage1 {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._criticalHeadway_stage1 >= 0 )
					{
						SIM_Overridable returnValue;

						if ( LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage1 )
						{
							returnValue = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage1*10, 0, MidpointRounding.AwayFromZero));
						}
						else
						{
							returnValue.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage1*10, 0, MidpointRounding.AwayFromZero);
						}
						
						return returnValue;
					}
				}

				SIM_Overridable defaultValue = default(SIM_Overridable);
				return defaultValue;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM7thCriticalHeadwayStage1);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Same pattern as CriticalHeadway, for stage 2, keyed on _criticalHeadway_stage2.
		/// </summary>
		public SIM_Overridable CriticalHeadwayStage2 {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._criticalHeadway_stage2 >= 0 )
					{
						SIM_Overridable returnValue;

						if ( LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage2 )
						{
							returnValue = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage2*10, 0, MidpointRounding.AwayFromZero));
						}
						else
						{
							returnValue.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage2*10, 0, MidpointRounding.AwayFromZero);
						}
						
						return returnValue;
					}
				}

				SIM_Overridable defaultValue = default(SIM_Overridable);
				return defaultValue;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM7thCriticalHeadwayStage2);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Same pattern as CriticalHeadway, for the follow-up headway, keyed on _followUpHeadway.
		/// </summary>
		public SIM_Overridable FollowUpHW {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._followUpHeadway >= 0 )
					{
						SIM_Overridable returnValue;

						if ( LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedFollowUpHeadway )
						{
							returnValue = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_FollowUpHeadway*10, 0, MidpointRounding.AwayFromZero));
						}
						else
						{
							returnValue.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_FollowUpHeadway*10, 0, MidpointRounding.AwayFromZero);
						}

						return returnValue;
					}
				}

				SIM_Overridable defaultValue = default(SIM_Overridable);
				return defaultValue;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM7thFollowUpHeadway);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Rounds to a whole number. The "~ " prefix is checked first and applies when capacity is
		/// below the flow rate; otherwise "*" applies when all conflicting volume is in a platoon.
		/// Example: 412.5 with a flow rate of 450 gives "~ 413".
		/// </summary>
		public string PotCapacity {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._potentialCapacity >= 0 )
					{
						double value = Math.Round(movinfo.Value._potentialCapacity, 0, MidpointRounding.AwayFromZero);

						if ( value < movinfo.Value._flowRate )
						{
							return "~ " + value;
						}
						if ( movinfo.Value.isAllConflictingVolumeInPlatoon )
						{
							return "*" + value;
						}

						return value.ToString();
					}
				}

				return string.Empty;
			}
			set { }
		}

		/// <summary>
		/// Has a value only when the analysis includes an upstream signal. The proportion is scaled
		/// to a whole percent, e.g. 0.236 becomes 24. It is flagged as overridden when the result
		/// says it was overwritten. Zero, or a negative value that is not overwritten, gives an
		/// empty SIM_Overridable.
		/// </summary>
		public SIM_Overridable TimeBlockedByPlatoon {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();
					if ( movinfo != null && HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis )
					{
						double value = Math.Round(movinfo.Value.proportionTimeBlockedByPlatoon*100, 0, MidpointRounding.AwayFromZero);

						if ( movinfo.Value.hasPropTimeBlockedBeenOverWritten )
						{
							return GrapHelpUnitUnit.OverrideData((int)value);
						}
						else
						{
							if ( value == 0 )
							{
								return new SIM_Overridable();
							}
							else if ( value > 0 )
							{
								return new SIM_Overridable{ mDataAndFlag = (int)value};
							}
						}
					}
				}

				return new SIM_Overridable();
			}
			// Marks the lane group as user-changed before validating. The value then goes integer,
			// string, double, and is clamped to 0–100 before being stored as an override. Example:
			// 130 is stored as 100 and -5 as 0.
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						LaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue = true;
						string tval = Convert.ToString(GrapHelpUnitUnit.OverridableToInt(value));
						if ( ((GrapHelpUnitUnit.StrToDouble(tval) >= 0.0) && (GrapHelpUnitUnit.StrToDouble(tval) <= 100.0)) )
						{
							LaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData((int)Math.Round(GrapHelpUnitUnit.StrToDouble(tval), MidpointRounding.AwayFromZero));

						}
						else if ( GrapHelpUnitUnit.StrToDouble(tval) < 0.0 )
						{
							LaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(0);
						}
						else if ( GrapHelpUnitUnit.StrToDouble(tval) >= 100.0 )
						{
							LaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(100);
						}
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Same rules as PotCapacity for the movement capacity, but the "~" prefix has no space.
		/// </summary>
		public string MoveCapacity {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._movementCapacity >= 0 )
					{
						double value = Math.Round(movinfo.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);

						if ( value < movinfo.Value._flowRate )
						{
							return "~" + value;
						}
						if ( movinfo.Value.isAllConflictingVolumeInPlatoon )
						{
							return "*" + value;
						}

						return value.ToString();
					}
				}

				return string.Empty;
			}
			set { }
		}

		/// <summary>
		/// Two-stage capacity with the PotCapacity prefix rules, including the "~ " with a space.
		/// </summary>
		public string MoveCapacityTwoStage {
			get {
				if ( LaneGroup != null && HCMInPtrTWSC != null )
				{
					HCM7thMovementInformationT? movinfo = GetMajorMinorMovementInfo();

					if ( movinfo != null && movinfo.Value._movementCapacity_TwoStage >= 0 )
					{
						double value = Math.Round(movinfo.Value._movementCapacity_TwoStage, 0, MidpointRounding.AwayFromZero);

						if ( value < movinfo.Value._flowRate )
						{
							return "~ " + value;
						}
						if ( movinfo.Value.isAllConflictingVolumeInPlatoon )
						{
							return "*" + value;
						}

						return value.ToString();
					}
				}

				return string.Empty;
			}
			set { }
		}

		/// <summary>
		/// Only the rightmost direction's row shows the right-channel type. When the node is a
		/// TCUnsig whose type is CIRCLE_CONTROLLER_TYPE, any type above RT_CHANNELIZED_FREE is
		/// reported as RT_CHANNELIZED_FREE.
		/// </summary>
		public int Channelized {
			get {
				if ( LaneGroup != null && Node.mApproachs[ApproachId].FindRightestDirection() == Direction )
				{
					if ( Node is TCUnsig && ((TCUnsig)Node).nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE &&
					     Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE) )
					{
						return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
					}

					return Node.mApproachs[ApproachId].mRightChannelType;
				}

				return 0;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{ 
						Approach.SetData(value, eAprItem.itChannel);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Non-zero only on the rightmost direction's row, and only when the approach has a right
		/// channel.
		/// </summary>
		public int TurnRadius {
			get {
				if ( LaneGroup != null && Node.mApproachs[ApproachId].FindRightestDirection() == Direction && Node.mApproachs[ApproachId].HasRightChannel() )
				{
					return Node.mApproachs[ApproachId].RightRadius;
				}

				return 0;
			}
			set {
				if ( LaneGroup != null )
				{
					if ( CheckAllowedForLightStatus() )
					{
						Approach.SetData(value, eAprItem.itCurbRadius);
					}
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Every editable setter in this class gates its write on this check. A refused write still
		/// raises the change notification.
		/// </summary>
		public bool CheckAllowedForLightStatus()
		{
			return !NetworkUnitUnit.NotAllowedForLightStatus();
		}

		/// <summary>
		/// Dereferences HCMInPtrTWSC.Value without a null check, so callers test HCMInPtrTWSC
		/// first. It checks major 1, major 2, minor 1, then minor 2, and returns null when no
		/// record name matches.
		/// </summary>
		public HCM7thApproachInformationT? GetMajorMinorApproachInfo()
		{
			string ApproachStr = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
			if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
			{ return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1; }
			if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
			{ return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2; }
			if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
			{ return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1; }
			if (ApproachStr == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
			{ return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2; }

			return null;
		}

		/// <summary>
		/// Direction is used 1-based to index SIM_DIRECTION_STRINGS. Only the letters U, L, T and R
		/// map to a movement; any other string, or no approach match, gives null.
		/// </summary>
		public HCM7thMovementInformationT? GetMajorMinorMovementInfo()
		{
			HCM7thApproachInformationT? appinfo = GetMajorMinorApproachInfo();

			if ( appinfo != null )
			{
				string DirString = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)Direction - 1];

				if ( DirString == "U" )
				{
					return appinfo.Value.movementU;
				}
				else if ( DirString == "L" )
				{
					return appinfo.Value.movementLeft;
				}
				else if ( DirString == "T" )
				{
					return appinfo.Value.movementThru;
				}
				else if ( DirString == "R" )
				{
					return appinfo.Value.movementRight;
				}
			}

			return null;
		}
	}
}
