/*
 * Builds the property-form view of one movement at a two-way stop-controlled (TWSC) intersection,
 * covering both the inputs and the computed results. Most input getters read the lane group,
 * approach or node model directly. Result getters look the approach up in the results held by
 * HCMInPtrTWSC: they match the approach's label against each major or minor approach's record
 * name, then choose the movement record by Direction. Editable setters write through SetData only
 * when CheckAllowedForLightStatus passes, and they raise NotifyPropertyChanged even when the write
 * is skipped. Properties with empty setters are display-only. The LanesAndSharing setter checks
 * lane-count limits before it writes the lane count and the shared flags inside a transaction.
 */
using System;
using AdditionalClasses;
using SynchroStudio.Models.V12;
using SynchroStudio.Models.V12.Core;
using GrapHelpUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static CommonConstants.CommonConstantsUnit;
using ErrorLogFrm;
using HCM2010AWSCNodeEdit;
using CommonEnumerations;
using SynApproachsUnit;
using static HCM2010TWSC.HCM2010TWSCUnit;
using SynTIAIntegrationDM;
using SynchroStudio.Synchro;

namespace HCM2010TWSC
{
    /// <summary>
    /// The current movement is identified by Node, ApproachId, Direction and their Approach and
    /// LaneGroup objects. Most getters return 0 or an empty string when LaneGroup or Approach is
    /// null, so the form shows blanks rather than failing.
    /// </summary>
    public class HCM2010TWSCViewModel : PropFormViewModel
    {
        #region Page Collapse -- HCM2010_InStructPtrAWSC
        /// <summary>
        /// Nullable results structure read through .Value. Every result getter checks it for null
        /// before calling GetMajorMinorApproachInfo or GetMajorMinorMovementInfo, because those
        /// helpers dereference it without checking.
        /// </summary>
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC {get; set;}
        #endregion Page Collapse -- HCM2010_InStructPtrAWSC

        #region Peak Hour Volumes 
        /// <summary>
        /// The assigned value is a combined list index. LGLanesAndShareFromIndex decodes it into a
        /// lane count plus forward and back shared flags, except when there is no lane group; in
        /// that case the index is written directly as the approach's travel-lane count.
        /// </summary>
        public override int LanesAndSharing
        {
            set 
            {
                // Returns the lane count the lane group for ADir has before the edit. It returns 0
                // when the approach has no adjacent node, no approach object or no lane group in
                // that direction.
                int DoGetPreviousNumberOfLanes(TCNode ANode, int AApproachId, DirectionEnum ADir)
                {
                    int LGNumberOfLanes = 0;
                    string szTemp = string.Empty;
                    LGNumberOfLanes = 0;
                    if (ANode.GetAdjacentNodeId(AApproachId) != 0 && ANode.GetApproach(AApproachId) != null)
                    {
                        szTemp = APPROACH_WORLD_POINT_LABELS[AApproachId - 1];
                        LGNumberOfLanes = 0;
                        TCLaneGroup LG = (TSLaneGroup)ANode.GetLG(AApproachId, ADir);
                        if (LG != null)
                        {
                            LGNumberOfLanes += LG.mLaneGroupLanesNumber;
                        }
                    }
                    return LGNumberOfLanes;
                }

                // Adds up the lanes of every lane group on the approach by walking the enum from
                // LN_U_TURN to LN_RIGHT. For example, left 1, through 2 and right 0 gives 3. It
                // returns 0 when the approach has no adjacent node or no approach object.
                int GetTotalLanesAtApproach(TCNode ANode, int AApproachId)
                {
                    int LGNumberOfLanes = 0;
                    TCLaneGroup LG;
                    DirectionEnum ADir = DirectionEnum.LN_NONE;
                    LGNumberOfLanes = 0;
                    if (ANode.GetAdjacentNodeId(AApproachId) != 0 && ANode.GetApproach(AApproachId) != null)
                    {
                        LGNumberOfLanes = 0;
                        for (ADir = DirectionEnum.LN_U_TURN; ADir <= DirectionEnum.LN_RIGHT; ADir++)
                        {
                            LG = (TSLaneGroup)ANode.GetLG(AApproachId, ADir);
                            if (LG != null)
                            {
                                LGNumberOfLanes += LG.mLaneGroupLanesNumber;
                            }
                        }
                    }
                    return LGNumberOfLanes;
                }

                // GetShareDirections fills these two with the neighbouring directions that can
                // share lanes with this one. LN_NONE means there is no neighbour on that side.
                DirectionEnum ForwardPocketDir = DirectionEnum.LN_NONE;
                DirectionEnum BackPocketDir = DirectionEnum.LN_NONE;
                int localNumberOfLanes = 0;
                bool localForwardShared = false;
                bool localBackShared = false;
                if (LaneGroup == null)
                {
                    // Without a lane group, the index is stored shifted by one. For example, index
                    // 0 stores 1 travel lane and index 2 stores 3.
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }
                else
                {
                    int LGNumberOfLanes = 0;
                    // Decodes the index into the new lane count and fills both shared flags by
                    // reference.
                    localNumberOfLanes = LGLanesAndShareFromIndex(value, ref localForwardShared, ref localBackShared);
                    // Limitation doesn't allow more than 3 lanes for through movements
                    if (Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_CROSSING)
                    {
                        // On a crossing approach, only a through lane group is limited, and only
                        // its own lane count is compared with 3. Other directions on that approach
                        // pass without a limit check.
                        if (Direction == DirectionEnum.LN_THRU && localNumberOfLanes > 3)
                        {
                            // The error is logged and the setter returns before the transaction
                            // starts, so nothing is written and no property change is raised.
                            ErrorLogFrmUnit.AddError(HCM2010_TYP, "Research does not support more than 3 through lanes at a major street approach");
                            return;
                        }
                    }
                    else
                    {
                        // For every approach type other than UNSIGNAL_CROSSING, the limit applies
                        // to the whole approach. The projected total is the current approach
                        // total, minus this group's old lanes, plus its new lanes. Example: left
                        // 1, through 1 and right 1 give a total of 3; changing through to 2 gives
                        // 3 + (2 - 1) = 4, which is rejected.
                        LGNumberOfLanes = DoGetPreviousNumberOfLanes(Node, ApproachId, Direction);
                        int localNumberOfLanesAsWritten = LGLanesAndShareFromIndex(value, ref localForwardShared, ref localBackShared);
                        if (GetTotalLanesAtApproach(Node, ApproachId) + (localNumberOfLanesAsWritten - LGNumberOfLanes) > 3)
                        {
                            ErrorLogFrmUnit.AddError(HCM2010_TYP, "Research does not support more than 3 lanes at an minor street approach");
                            return;
                        }
                    }
                    // The transaction opened here is closed by EndTrans after the lane count and
                    // both neighbour shared flags are written, so the three writes go through as
                    // one change.
                    Project.BeginTrans(true);
                    LaneGroup.SetData(localNumberOfLanes, eLGItem.IT_LANE_GROUP_LANES);
                    // The flags are applied crosswise. The lane group in the forward pocket
                    // direction receives the back-shared flag, and the lane group in the back
                    // pocket direction receives the forward-shared flag. A side whose direction is
                    // LN_NONE is left unchanged.
                    Approach.GetShareDirections(Direction, ref BackPocketDir, ref ForwardPocketDir);
                    if (ForwardPocketDir != DirectionEnum.LN_NONE)
                    {
                        Approach.lngrps[(int)ForwardPocketDir].SetData(Convert.ToInt32(localBackShared), eLGItem.IT_SHARED);
                    }
                    if (BackPocketDir != DirectionEnum.LN_NONE)
                    {
                        Approach.lngrps[(int)BackPocketDir].SetData(Convert.ToInt32(localForwardShared), eLGItem.IT_SHARED);
                    }
                    Project.EndTrans();
                }
                // Reached after either the approach-only write or the transaction. It is not
                // reached on either rejected path.
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Display-only. The value comes from the integration unit for the current lane group, and
        /// the empty setter discards any value the form binds back.
        /// </summary>
        public int FutureVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }
                return 0;
            }
            set
            { }
        }
        #endregion Peak Hour Volumes 

        #region General1
        /// <summary>
        /// Display-only adjusted flow rate taken from the integration unit. It is 0 when there is
        /// no lane group.
        /// </summary>
        public int AdjVol
        {
            get
            {
                if (LaneGroup != null)
                {
                    return SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(LaneGroup);
                }
                return 0;
            }
            set
            { }
        }

        /// <summary>
        /// Uses the approach's unsignalized control type, taken as an integer, as the index into
        /// the label table.
        /// </summary>
        public string SignControl
        {
            get
            {
                if (Approach != null)
                {
                    return HCM2010_UNSIGNAL_TYPE_STRINGS[(int)Approach.approachScenario.mApproachUnsigType];
                }
                return string.Empty;
            }
            set
            { }
        }

        /// <summary>
        /// Shows storage length only when the movement's storage type is left or right and that
        /// side has at least one storage lane. Example: left storage with 0 left storage lanes
        /// shows 0, not the stored length.
        /// </summary>
        public int Storage
        {
            get
            {
                SIM_StorageType SType;
                SIM_LeftRightTypeEnum LRType;
                if (Approach != null)
                {
                    SType = Approach.StorageType(Direction);
                    if (SType == SIM_StorageType.STORAGE_LEFT || SType == SIM_StorageType.STORAGE_RIGHT)
                    {
                        if (SType == SIM_StorageType.STORAGE_LEFT)
                        {
                            LRType = SIM_LeftRightTypeEnum.SIM_LEFT;
                        }
                        else
                        {
                            LRType = SIM_LeftRightTypeEnum.SIM_RIGHT;
                        }
                        // The enum value of LRType selects the same side in both the storage-lane
                        // array and the storage-length array.
                        if (GrapHelpUnitUnit.OverridableToInt(Approach.mFStorageLanes[(int)LRType]) >= 1)
                        {
                            return Approach.mStorageLength[(int)LRType];
                        }
                    }
                }
                return 0;
            }
            set
            { }
        }

        /// <summary>
        /// Shown only on the prime-direction row of a stop-controlled approach, so each approach
        /// displays it once. A matching computed result takes precedence over the value stored on
        /// the approach.
        /// </summary>
        public int MedianStorageNumber
        {
            get
            {
                if (Approach != null)
                {
                    if (Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP && Direction == Approach.FindPrimeDirection())
                    {
                        if (HCMInPtrTWSC != null)
                        {
                            // This is null when the approach label matches no major or minor
                            // record. The getter then falls back to the approach's own stored
                            // value.
                            HCM2010_ApproachInformationT? aInfo = GetMajorMinorApproachInfo();
                            if (aInfo != null)
                            {
                                return aInfo.Value.numberOfVehiclesInMedianStorage;
                            }
                        }
                        return GrapHelpUnitUnit.OverridableToInt(Approach.approachScenario.mHCM2010NumberOfVehiclesInMedianStorage);
                    }
                }
                return 0;
            }
            set
            {
                // The setter requires a lane group, but it writes the value onto the approach.
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        Approach.SetData(value, eAprItem.itHCM2010NumberVehiclesInMedianStorage);
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Display-only. Only the approach's prime-direction row shows the grade; every other row
        /// shows 0.
        /// </summary>
        public int Grade
        {
            get
            {
                if (Approach != null && Direction == Approach.FindPrimeDirection())
                {
                    return Approach.mGrade;
                }
                return 0;
            }
            set
            { }
        }

        /// <summary>
        /// Heavy-vehicle value for the lane group. In the setter, the write happens only when
        /// editing is allowed, but the notification is always raised so the form can reread the
        /// stored value.
        /// </summary>
        public int HV
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.laneGroupScenario.mHeavyVehicles;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Peak-hour factor in the integer form the model stores. Whenever the network analysis
        /// period is 30 minutes or longer, the getter returns a fixed 100 instead of the stored
        /// value. Example: 60 minutes shows 100 and 15 minutes shows the lane group's value. The
        /// setter still writes in both cases.
        /// </summary>
        public int PHF
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins >= 30)
                    {
                        return 100;
                    }
                    return LaneGroup.laneGroupScenario.mPeakHourFactor;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(value, eLGItem.itPhf);
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Growth factor of the lane group. Its setter follows the same guarded write-then-notify
        /// pattern as HV.
        /// </summary>
        public int GrowthRate
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.laneGroupScenario.growthFactor;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(value, eLGItem.itGrowth);
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Display-only conflicting pedestrian count for the lane group.
        /// </summary>
        public int ConfPed
        {
            get
            {
                if (LaneGroup != null && Direction != DirectionEnum.LN_THRU) //Per restrictions in the UI, when a unique value is not present this setting will show as "0"
                {
                    return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                }
                return 0;
            }
            set
            { }
        }

        /// <summary>
        /// Labels the approach by the first results record whose name matches, checked in the order
        /// major 1, major 2, minor 1, minor 2. It is empty for rows other than the prime direction,
        /// when no results are loaded, or when no record matches.
        /// </summary>
        public string MajorMinor
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && (Direction == Approach.FindPrimeDirection()))
                {
                    // ApproachId counts from 1 and the label table from 0, so approach 1 reads the
                    // first label. The same label string is what the results records store as
                    // their names.
                    string szTemp = APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
                    if (szTemp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                    {
                        return "Major 1";
                    }
                    else if (szTemp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                    {
                        return "Major 2";
                    }
                    else if (szTemp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                    {
                        return "Minor 1";
                    }
                    else if (szTemp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                    {
                        return "Minor 2";
                    }
                }
                return string.Empty;
            }
            set
            { }
        }
        #endregion General1

        #region General -- Page Collapse
        /// <summary>
        /// Display-only approach label, shown only on the prime-direction row of the approach.
        /// </summary>
        public string HCMApprData
        {
            get
            {
                if (LaneGroup != null && Direction == Approach.FindPrimeDirection())
                {
                    return APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
                }
                return string.Empty;
            }
            set
            {
            }
        }
        //============================================================
        // Returns the control delay of the approach entered into the calculations
        public string HCMApprControlDelay
        {
            get
            {
                // Only the prime-direction row shows the approach delay. Two negative values are
                // markers: -2.0 shows "~" and -1.0 shows "+". Real delays are rounded to one
                // decimal, and "$ " is prefixed above 300. Examples: 18.04 shows "18" and 312.46
                // shows "$ 312.5".
                if (LaneGroup != null && HCMInPtrTWSC != null && (Direction == Approach.FindPrimeDirection()))
                {
                    HCM2010_ApproachInformationT? info = GetMajorMinorApproachInfo();
                    if (info != null)
                    {
                        if (info.Value.controlDelay_approach == -2.0)
                        {
                            return "~";
                        }
                        else if (info.Value.controlDelay_approach == -1.0)
                        {
                            return "+";
                        }
                        else if (info.Value.controlDelay_approach > 300.0)
                        {
                            return "$ " + Math.Round(info.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            return Math.Round(info.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }
        //============================================================
        // Returns the Level of Service of the approach entered into the calculations
        public string HCMApprLOS
        {
            get
            {
                // Only minor approaches report a level of service here. A major approach, or a
                // label that matches neither minor record, shows an empty string.
                if (LaneGroup != null && HCMInPtrTWSC != null && (Direction == Approach.FindPrimeDirection()))
                {
                    string szTemp = APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
                    if (szTemp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                    {
                        return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.levelOfService_approach.ToString();
                    }
                    else if (szTemp == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                    {
                        return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.levelOfService_approach.ToString();
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }
        //============================================================
        // Returns the conlfflicting flow rate of the movement entered into the calculations
        public double ConfFlowRate
        {
            get
            {
                // A negative result is treated as absent and shown as 0.0, as is a missing
                // approach or movement record.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._conflictingFlowRate >= 0.0)
                    {
                        return info.Value._conflictingFlowRate;
                    }
                }
                return 0.0;
            }
            set
            {
            }
        }
        //============================================================
        // Returns the critial headway of the movement entered into the calculations
        public SIM_Overridable CriticalHeadway
        {
            get
            {
                // The results record only decides whether a value is shown; a negative critical
                // headway hides it. The displayed value comes from the lane group's stored
                // headway, scaled to tenths and rounded, for example 7.1 gives 71. When the
                // user-changed flag is set, the value is wrapped by OverrideData so it is marked
                // as user-entered. Otherwise only mDataAndFlag is set.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._criticalHeadway >= 0.0)
                    {
                        SIM_Overridable data;
                        if (LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway)
                        {
                            data = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadway * 10.0, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            data.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadway * 10.0, 0, MidpointRounding.AwayFromZero);
                        }
                        return data;
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // The override wrapper is reduced to its integer before it is stored,
                        // using the same tenths integer the getter produces.
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010CriticalHeadway);
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        //============================================================
        // Returns the critial headway of the movement entered into the calculations for stage 1
        public SIM_Overridable CriticalHeadwayStage1
        {
            get
            {
                // Same pattern as CriticalHeadway, but it uses the stage-1 result to decide
                // visibility and the stage-1 stored value and user-changed flag.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._criticalHeadway_stage1 >= 0.0)
                    {
                        SIM_Overridable data;
                        if (LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1)
                        {
                            data = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1 * 10.0, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            data.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1 * 10.0, 0, MidpointRounding.AwayFromZero);
                        }
                        return data;
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010CriticalHeadwayStage1);
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        //============================================================
        // Returns the critial headway of the movement entered into the calculations for stage 2
        public SIM_Overridable CriticalHeadwayStage2
        {
            get
            {
                // Same pattern as CriticalHeadway, but it uses the stage-2 result, the stage-2
                // stored headway and the stage-2 user-changed flag.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._criticalHeadway_stage2 >= 0.0)
                    {
                        SIM_Overridable data;
                        if (LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2)
                        {
                            data = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2 * 10.0, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            data.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2 * 10.0, 0, MidpointRounding.AwayFromZero);
                        }
                        return data;
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010CriticalHeadwayStage2);
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        //============================================================
        // Returns the follow up headway of the movement entered into the calculations
        public SIM_Overridable FollowUpHW
        {
            get
            {
                // Follow-up headway, handled like CriticalHeadway: the result's follow-up headway
                // decides visibility, and the stored value in tenths with its own user-changed
                // flag is displayed.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._followUpHeadway >= 0.0)
                    {
                        SIM_Overridable data;
                        if (LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway)
                        {
                            data = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway * 10.0, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            data.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway * 10.0, 0, MidpointRounding.AwayFromZero);
                        }
                        return data;
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010FollowUpHeadway);
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        //============================================================
        // Returns the potential capacity of the movement entered into the calculations
        public string PotCapacity
        {
            get
            {
                // Potential capacity is rounded to a whole number. It gets the prefix "~ " when it
                // is below the movement's flow rate, otherwise "*" when all conflicting volume is
                // in a platoon. Example: capacity 449.6 and flow 500 show "~ 450". A negative
                // capacity shows nothing.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._potentialCapacity >= 0.0)
                    {
                        double t = Math.Round(info.Value._potentialCapacity, 0, MidpointRounding.AwayFromZero);
                        if (t < info.Value._flowRate)
                        {//Indicates capacity might constrain performance
                            return "~ " + t.ToString();
                        }
                        else if (info.Value.isAllConflictingVolumeInPlatoon)
                        {//Indicates platoon ratio for LTCAP is 1.0, indicating all conflicting flows are in a platoon
                            return "*" + t.ToString();
                        }
                        else
                        {
                            return t.ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }
        // Returns the blockage time of a movement
        public SIM_Overridable TimeBlockedByPlatoon
        {
            get
            {
                // Shown only when the results include an upstream signal. The blocked proportion
                // is turned into a rounded percentage, for example 0.237 gives 24. An overwritten
                // value is returned marked as an override. Zero is returned blank, and a negative
                // value falls through to the blank default.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis == true)
                    {
                        double result = Math.Round(info.Value.proportionTimeBlockedByPlatoon * 100, 0, MidpointRounding.AwayFromZero);

                        //This handles the instances of when LGC(left) passes to the auxillary and switches the flag from the computed to user entered
                        if (info.Value.hasPropTimeBlockedBeenOverWritten)
                        {
                            return GrapHelpUnitUnit.OverrideData((int)result);
                        }

                        //This stops results of zero from populating the UI
                        else if (result == 0.0)
                        {
                            return new SIM_Overridable();
                        }
                        else if (result > 0.0)
                        {
                            return new SIM_Overridable() { mDataAndFlag = (int)result };
                        }
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    // The user-changed flag is set before the range check, so it is set on every
                    // allowed write. The value travels to StrToDouble as a string and is clamped
                    // to 0 to 100. Example: -5 stores 0, 150 stores 100 and 40 stores 40, each
                    // marked as an override.
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue = true;
                        string s = GrapHelpUnitUnit.OverridableToInt(value).ToString();
                        if (StrToDouble(s) >= 0.0 && StrToDouble(s) <= 100.0)
                        {
                            LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData((int)Math.Round(StrToDouble(s), MidpointRounding.AwayFromZero));
                        }
                        else if (StrToDouble(s) < 0.0)
                        {
                            LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(0);
                        }
                        else if (StrToDouble(s) >= 100.0)
                        {
                            LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(100);
                        }
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        //============================================================
        // Returns the capacity of a movement
        public string MoveCapacity
        {
            get
            {
                // Movement capacity, formatted like PotCapacity except that the under-capacity
                // prefix is "~" with no trailing space. Example: capacity 300.4 and flow 320 show
                // "~300".
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._movementCapacity >= 0.0)
                    {
                        double t = Math.Round(info.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);
                        if (t < info.Value._flowRate)
                        {//Indicates capacity might constrain performance
                            return "~" + t.ToString();
                        }
                        else if (info.Value.isAllConflictingVolumeInPlatoon)
                        {//Indicates platoon ratio for LTCAP is 1.0, indicating all conflicting flows are in a platoon
                            return "*" + t.ToString();
                        }
                        else
                        {
                            return t.ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }
        //============================================================
        // Returns the capacity of a movement
        public string MoveCapacityTwoStage
        {
            get
            {
                // Two-stage movement capacity, formatted like PotCapacity, including the "~ "
                // prefix with a space. A negative two-stage capacity shows nothing.
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = GetMajorMinorMovementInfo();
                    if (info != null && info.Value._movementCapacity_TwoStage >= 0.0)
                    {
                        double t = Math.Round(info.Value._movementCapacity_TwoStage, 0, MidpointRounding.AwayFromZero);
                        if (t < info.Value._flowRate)
                        {//Indicates capacity might constrain performance
                            return "~ " + t.ToString();
                        }
                        else if (info.Value.isAllConflictingVolumeInPlatoon)
                        {//Indicates platoon ratio for LTCAP is 1.0, indicating all conflicting flows are in a platoon
                            return "*" + t.ToString();
                        }
                        else
                        {
                            return t.ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }
        #endregion General -- Page Collapse

        #region General -- HCM2010 Sidebar
        /// <summary>
        /// Shown only on the rightmost direction of the approach. On a TCUnsig node of circle
        /// controller type, any channel type above RT_CHANNELIZED_FREE is shown as
        /// RT_CHANNELIZED_FREE. Otherwise the approach's stored channel type is returned unchanged.
        /// </summary>
        public int Channelized
        {
            get
            {
                if (LaneGroup != null && Node.mApproachs[ApproachId].FindRightestDirection() == Direction)
                {
                    if (Node is TCUnsig && Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                                        && Approach.mRightChannelType > Convert.ToByte(RT_CHANNELIZED_FREE))
                    {
                        return RT_CHANNELIZED_FREE;
                    }
                    return Node.mApproachs[ApproachId].mRightChannelType;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        Approach.SetData(value, eAprItem.itChannel);
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int TurnRadius
        {
            get
            {
                // The radius is shown only on the rightmost direction and only when the approach
                // has a right channel; every other row shows 0.
                if (LaneGroup != null && Node.mApproachs[ApproachId].FindRightestDirection() == Direction &&
                    Node.mApproachs[ApproachId].HasRightChannel())
                {
                    return Node.mApproachs[ApproachId].RightRadius;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        Approach.SetData(value, eAprItem.itCurbRadius);
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion General -- HCM2010 Sidebar

        #region General -- Local Functions
        //=========================================================================
        // Local Function to check if data can be edited or not
        public bool CheckAllowedForLightStatus()
        {
            // Negates NetworkUnitUnit.NotAllowedForLightStatus. Every editable setter here calls
            // it before writing, and when it returns false the write is skipped.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return false;
            }

            return true;
        }

        //============================================================
        /// <summary>
        /// Gets the approach of an input lane group
        /// </summary>
        public HCM2010_ApproachInformationT? GetMajorMinorApproachInfo()
        {
            // Precondition: HCMInPtrTWSC must not be null, because its Value is read directly. The
            // approach label is compared with the major 1, major 2, minor 1 and minor 2 record
            // names in that order, and the first match is returned. If nothing matches, the result
            // is null.
            string majorMinor = APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
            if (majorMinor == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (majorMinor == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }
            else if (majorMinor == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (majorMinor == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }
            return null;
        }

        //============================================================
        /// <summary>
        /// Gets the movement type a lane group is associated with
        /// </summary>
        public HCM2010_MovementInformationT? GetMajorMinorMovementInfo()
        {
            // Builds on GetMajorMinorApproachInfo and then picks the movement record by the
            // direction's one-letter string, which is looked up at Direction minus one. Example: a
            // direction whose string is "T" returns movementThru. Any string other than U, L, T or
            // R, or an unmatched approach, gives null.
            HCM2010_ApproachInformationT? info = GetMajorMinorApproachInfo();
            if (info != null)
            {
                string movement = SIM_DIRECTION_STRINGS[(int)Direction - 1];
                if (movement == "U")
                {
                    return info.Value.movementU;
                }
                else if (movement == "L")
                {
                    return info.Value.movementLeft;
                }
                else if (movement == "T")
                {
                    return info.Value.movementThru;
                }
                else if (movement == "R")
                {
                    return info.Value.movementRight;
                }
            }
            return null;
        }
        #endregion
    }
}
