/*
 * Backs an editable grid row for one lane group (one approach and one movement direction) in an
 * unsignalized-intersection analysis, exposing stored inputs and HCM6th results as bindable
 * properties. Getters read approach and lane-group scenario data directly, or, when HCMInPtrTWSC
 * holds a result record, find this approach by matching its compass label against the record names
 * of the two major and two minor approaches, then pick the movement by its direction letter.
 * Setters other than LanesAndSharing write through SetData only when CheckAllowedForLightStatus
 * passes, then call NotifyPropertyChanged so the view re-reads the getter. Many result rows appear
 * only on the approach's prime-direction row, and several are formatted as strings with prefix
 * markers.
 */
using System;
using System.Windows.Controls;

using SynchroStudio.Synchro;
using GrapHelpUnit;
using HCM6thAWSCNodeEdit;
using SynchroStudio.Models.V12.Core;
using CommonConstants;
using CommonEnumerations;
using AdditionalClasses;
using SynTIAIntegrationDM;

namespace HCM6thTWSC
{
    /// <summary>
    /// Reads LaneGroup, Approach, Node, ApproachId, Direction and Project, none of which are
    /// declared or assigned in this class. Each getter first tests LaneGroup or Approach for null
    /// and falls back to 0, an empty string or a default SIM_Overridable.
    /// </summary>
    public class HCM6thTWSCViewModel : PropFormViewModel
    {
        /// <summary>
        /// Result record from the last analysis, or null when none is attached; every result-based
        /// getter tests it before calling GetMajorMinorApproachInfo, which reads its Value without
        /// a check.
        /// </summary>
        public HCM6thInStructPtrTWSC HCMInPtrTWSC { get; set; }

        /// <summary>
        /// The value is a combined lane-count-and-sharing index from the view, not a plain lane
        /// count; only the set accessor is overridden, so reads go to the inherited getter.
        /// </summary>
        public override int LanesAndSharing
        {
            set 
            {
                // Gives the lane count currently stored on this approach's lane group for one
                // direction, or 0 when the approach has no adjacent node id, no approach object or
                // no lane group for that direction; it is the before figure, so the minor-approach
                // check counts only the change.
                int DoGetPreviousNumberOfLanes(TCNode node, int approachId, DirectionEnum direction)
                {
                    int lanes = 0;
                    if (node.GetAdjacentNodeId(approachId) != 0 && node.GetApproach(approachId) != null)
                    {
                        TCLaneGroup laneGroup = (SynApproachsUnit.TSLaneGroup)node.GetLG(approachId, direction);
                        if (laneGroup != null)
                        {
                            lanes += laneGroup.mLaneGroupLanesNumber;
                        }
                    }
                    return lanes;
                }

                // Sums lane counts over directions starting at LN_U_TURN while the enum's integer
                // value is at most 6, skipping directions without a lane group; returns 0 under
                // the same missing-approach conditions as the helper above.
                int GetTotalLanesAtApproach(TCNode node, int approachId)
                {
                    int lanes = 0;
                    if (node.GetAdjacentNodeId(approachId) != 0 && node.GetApproach(approachId) != null)
                    {
                        for (DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_U_TURN; (int)dir <= 6; dir++)
                        {
                            TCLaneGroup laneGroup = (SynApproachsUnit.TSLaneGroup)node.GetLG(approachId, dir);
                            if (laneGroup != null)
                            {
                                lanes += laneGroup.mLaneGroupLanesNumber;
                            }
                        }
                    }
                    return lanes;
                }

                // dirShared and dirRight receive the neighbouring directions whose shared flags
                // this edit controls; each is used below only if GetShareDirections leaves it
                // non-zero.
                DirectionEnum dirShared = GrapHelpUnit.DirectionEnum.LN_NONE;
                DirectionEnum dirRight = GrapHelpUnit.DirectionEnum.LN_NONE;
                int defaultLaneValue = 0;
                bool isShared = false;
                bool isSharedRight = false;
                int newNumber = 0;
                int oldNumber = 0;

                // Without a lane group, the index goes straight to the approach's travel-lane item
                // shifted up by one, so index 0 is stored as 1 and index 2 as 3; no lane limit
                // check or transaction applies on this path.
                if (LaneGroup == null)
                {
                    this.Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }
                else 
                {
                    // LGLanesAndShareFromIndex decodes the index into a lane count and fills both
                    // sharing flags by reference.
                    defaultLaneValue = LGLanesAndShareFromIndex(value, ref isSharedRight, ref isShared);
                    // The limit check depends on the approach's unsignalized type: type 0 caps
                    // only a through lane group at 3 lanes, while any other type caps the whole
                    // approach at 3 lanes.
                    if ((int)this.Approach.approachScenario.mApproachUnsigType == 0)
                    {
                        if (Direction == GrapHelpUnit.DirectionEnum.LN_THRU && defaultLaneValue > 3)
                        {
                            ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstantsUnit.HCM6TH_TYP, "Research does not support more than 3 through lanes at a major street approach");
                            // Returning here skips the write, the transaction and
                            // NotifyPropertyChanged; the logged error is the only feedback.
                            return;
                        }
                    }
                    else
                    {
                        // The projected total is the current approach total plus this group's
                        // change: with 2 lanes at the approach, 1 in this group and a new count of
                        // 2, the total is 2 + (2 - 1) = 3 and passes, while a new count of 3 gives
                        // 4 and is rejected.
                        oldNumber = DoGetPreviousNumberOfLanes(this.Node, this.ApproachId, this.Direction);
                        newNumber = LGLanesAndShareFromIndex(value, ref isSharedRight, ref isShared);
                        if (GetTotalLanesAtApproach(this.Node, this.ApproachId) + (newNumber - oldNumber) > 3)
                        {
                            ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstantsUnit.HCM6TH_TYP, "Research does not support more than 3 lanes at an minor street approach");
                            return;
                        }
                    }
                    // Both limit returns come before BeginTrans, so on normal flow each
                    // transaction opened here reaches EndTrans; the lane count and the neighbours'
                    // shared flags are written inside the same bracket.
                    Project.BeginTrans(true);
                    this.LaneGroup.SetData(defaultLaneValue, eLGItem.IT_LANE_GROUP_LANES);
                    // The IT_SHARED flags live on the lane groups of the neighbouring directions
                    // named by GetShareDirections, not on this lane group.
                    Approach.GetShareDirections(Direction, ref dirRight, ref dirShared);
                    if ((int)dirShared != 0)
                    {
                        // lngrps is indexed by the direction's integer value, and Convert.ToInt32
                        // stores the sharing flag as 1 or 0.
                        this.Approach.lngrps[(int)dirShared].SetData(Convert.ToInt32(isShared), eLGItem.IT_SHARED);
                    }
                    if ((int)dirRight != 0)
                    {
                        this.Approach.lngrps[(int)dirRight].SetData(Convert.ToInt32(isSharedRight), eLGItem.IT_SHARED);
                    }
                    Project.EndTrans();
                }
                // Runs after either branch, so the view also refreshes after the travel-lane path.
                NotifyPropertyChanged(); 
            }
        }
        /// <summary>
        /// Display-only: the empty setter discards assignments, and the value is the integration
        /// unit's future volume for this lane group, or 0 without one.
        /// </summary>
        public int FutureVolume
        {
            get{
                if(this.LaneGroup != null){
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }
                return 0;
            }
            set{}
        }
        /// <summary>
        /// Display-only like FutureVolume, using the integration unit's future adjusted flow rate.
        /// </summary>
        public int AdjVol
        {
            get{
                if(this.LaneGroup != null){
                    return SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(LaneGroup);
                }
                return 0;
            }
            set{}
        }
        /// <summary>
        /// Indexes HCM6th_UNSIGNAL_TYPE_STRINGS by the approach's unsignalized type value, so that
        /// table needs an entry for every type value an approach can hold.
        /// </summary>
        public string SignControl
        {
            get 
            {
                if(this.Approach != null)
                {
                    return HCM6thTWSCUnit.HCM6th_UNSIGNAL_TYPE_STRINGS[(int)this.Approach.approachScenario.mApproachUnsigType];
                }
                return String.Empty;
            }
            set {}
        }
        /// <summary>
        /// Reports a storage length only for a left or right storage bay that has at least one
        /// storage lane; other storage types, bays with zero lanes and a null approach all give 0.
        /// </summary>
        public int Storage 
        {
            get
            {
                if (this.Approach != null)
                {
                    SIM_StorageType storageType = this.Approach.StorageType(this.Direction);
                    if (storageType == SIM_StorageType.STORAGE_LEFT || storageType == SIM_StorageType.STORAGE_RIGHT)
                    {
                        // The chosen SIM_LEFT or SIM_RIGHT value indexes both mFStorageLanes and
                        // mStorageLength, so the lane count and length come from the same side.
                        SIM_LeftRightTypeEnum lr;
                        if (storageType == SIM_StorageType.STORAGE_LEFT)
                        {
                            lr = SIM_LeftRightTypeEnum.SIM_LEFT;
                        }
                        else
                        {
                            lr = SIM_LeftRightTypeEnum.SIM_RIGHT;
                        }
                        if(GrapHelpUnitUnit.OverridableToInt(this.Approach.mFStorageLanes[(int)lr]) >= 1)
                        {
                            return this.Approach.mStorageLength[(int)lr];
                        }
                    }
                }
                return 0;
            }
            set{}
        }
        public int MedianStorageNumber 
        {
            // Filled only on the prime-direction row of an UNSIGNAL_STOP approach. When a result
            // record exists and names this approach, the analysed median storage count is shown;
            // otherwise the stored input, read through OverridableToInt, is shown.
            get
            {
                if (this.Approach != null)
                {
                    if (this.Approach.approachScenario.mApproachUnsigType == CommonEnumerations.SIM_UnsigAproachType.UNSIGNAL_STOP && this.Direction == this.Approach.FindPrimeDirection())
                    {
                        if (this.HCMInPtrTWSC != null)
                        {
                            HCM6thApproachInformationT? approachInfo = GetMajorMinorApproachInfo();
                            if (approachInfo != null)
                            {
                                return ((HCM6thApproachInformationT)approachInfo).numberOfVehiclesInMedianStorage;
                            }
                        }
                        return GrapHelpUnitUnit.OverridableToInt(this.Approach.approachScenario.mHCM6thNumberOfVehiclesInMedianStorage);
                    }
                }
                return 0;
            }
            // Guarded by LaneGroup but written to the approach. When the light status forbids
            // edits the write is skipped, yet NotifyPropertyChanged still runs so the view
            // re-reads the stored value; with no lane group nothing happens.
            set 
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.Approach.SetData(value, eAprItem.itHCM6thNumberVehiclesInMedianStorage);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Grade is an approach-level value, so only the prime-direction row shows it and every
        /// other row shows 0.
        /// </summary>
        public int Grade
        {
            get
            {
                if (this.Approach != null)
                {
                    if (this.Direction == this.Approach.FindPrimeDirection())
                    {
                        return this.Approach.mGrade;
                    }
                }
                return 0;
            }
            set {}
        }
        /// <summary>
        /// The setter follows the same rule as the other editable rows: write only when the light
        /// status allows it, notify whenever a lane group exists.
        /// </summary>
        public int HV
        {
            get
            {
                if (this.LaneGroup != null)
                {
                    return this.LaneGroup.laneGroupScenario.mHeavyVehicles;
                }
                return 0;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        public int PHF
        {
            get
            {
                if (this.LaneGroup != null)
                {
                    // Once the network's analysis period is 30 minutes or longer, 100 is reported
                    // in place of the stored peak hour factor; shorter periods show the stored
                    // value. The setter still stores whatever is entered.
                    if (Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins >= 30)
                    {
                        return 100;
                    }
                    return this.LaneGroup.laneGroupScenario.mPeakHourFactor;
                }
                return 0;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(value, eLGItem.itPhf);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Reads and writes the lane group's growthFactor through itGrowth, under the same
        /// light-status rule as HV.
        /// </summary>
        public int GrowthRate
        {
            get
            {
                if (this.LaneGroup != null)
                {
                    return this.LaneGroup.laneGroupScenario.growthFactor;
                }
                return 0;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(value, eLGItem.itGrowth);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Through lane groups always show 0; other directions show the stored
        /// mLaneGroupConflictPeds value. The empty setter makes the row read-only.
        /// </summary>
        public int ConfPed
        {
            get
            {
                if (this.LaneGroup != null && Direction != GrapHelpUnit.DirectionEnum.LN_THRU)
                {
                    return this.LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                }
                return 0;
            }
            set {}
        }
        /// <summary>
        /// Returns the "Major 1", "Major 2", "Minor 1" or "Minor 2" designation for the approach.
        /// </summary>
        public string MajorMinor
        {
            // Matching is by text: the approach label from APPROACH_WORLD_POINT_LABELS, indexed by
            // the 1-based ApproachId, is compared in order with each approach record's recordName
            // converted from its sbyte array. The first match wins; no match, a non-prime row or a
            // missing result record gives an empty string.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        if (this.Direction == this.Approach.FindPrimeDirection())
                        {
                            string approach = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];
                            if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                            {
                                return "Major 1";
                            }
                            else if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                            {
                                return "Major 2";
                            }
                            else if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                            {
                                return "Minor 1";
                            }
                            else if(approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                            {
                                return "Minor 2";
                            }
                        }
                    }
                }
                return String.Empty;
            }
            set {}
        }
        /// <summary>
        /// This will return the approach label for the prime direction of the approach.
        /// </summary>
        public string HCMApprData
        {
            // Needs only a lane group and the prime direction, not a result record, so the label
            // shows before any analysis has run.
            get 
            {
                if (this.LaneGroup != null)
                {
                    if (this.Direction == this.Approach.FindPrimeDirection())
                    {
                        return GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];
                    }
                }
                return String.Empty;
            }
            set {}
        }
        /// <summary>
        /// This will return the approach control delay.
        /// </summary>
        public string HCMApprControlDelay
        {
            // Sentinel delays -2.0 and -1.0 map to the markers "~" and "+", and delays above 300
            // get a "$ " prefix. Otherwise the delay is rounded to one decimal with midpoints away
            // from zero, for example 12.75 becomes 12.8.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        if (this.Direction == this.Approach.FindPrimeDirection())
                        {
                            HCM6thApproachInformationT? approachInfo = GetMajorMinorApproachInfo();
                            if(approachInfo != null)
                            {
                                if (approachInfo.Value.controlDelay_approach == -2.0)
                                {
                                    return "~";
                                }
                                else if(approachInfo.Value.controlDelay_approach == -1.0)
                                {
                                    return "+";
                                }
                                else if(approachInfo.Value.controlDelay_approach > 300.0)
                                {
                                    return "$ " + Math.Round(approachInfo.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
                                }
                                return Math.Round(approachInfo.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
                            }
                        }
                    }
                }
                return String.Empty;
            }
            set{}
        }
        /// <summary>
        /// This will return the level of service.
        /// </summary>
        public string HCMApprLOS
        {
            // Only the two minor approaches get a level of service here; a major approach or an
            // unmatched label yields an empty string, even though GetMajorMinorApproachInfo would
            // find the major records.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        if (this.Direction == this.Approach.FindPrimeDirection())
                        {
                            string approach = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];
                            if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                            {
                                return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.levelOfService_approach.ToString();
                            }
                            else if(approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                            {
                                return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.levelOfService_approach.ToString();
                            }
                        }
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }
        /// <summary>
        /// This will return the appropriate conflicting flow rate value
        /// </summary>
        public double ConfFlowRate
        {
            // A negative conflicting flow rate in the results shows as 0.0, the same as having no
            // result record or no matching movement.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._conflictingFlowRate >= 0.0)
                            {
                                return ((HCM6thMovementInformationT)movementInfo)._conflictingFlowRate;
                            }
                        }
                    }
                }
                return 0.0;
            }
            set{}
        }
        /// <summary>
        /// This will return the critical headway value
        /// </summary>
        public SIM_Overridable CriticalHeadway
        {
            // The result's _criticalHeadway only decides whether a value is shown; the number
            // itself is the lane group's stored mHCM6thTWSC_CriticalHeadway times 10, rounded away
            // from zero, so 6.25 becomes 63. When the user changed it, OverrideData marks it as
            // overridden; otherwise only mDataAndFlag is set.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._criticalHeadway >= 0.0)
                            {
                                SIM_Overridable tempHeadway;
                                if (this.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway)
                                {
                                    tempHeadway = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadway * 10.0), 0, MidpointRounding.AwayFromZero));
                                }
                                else
                                {
                                    tempHeadway.mDataAndFlag = (int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadway * 10.0), 0, MidpointRounding.AwayFromZero);
                                }
                                return tempHeadway;
                            }
                        }
                    }
                }
                return new SIM_Overridable();
            }
            // OverridableToInt reduces the edited overridable to its integer before SetData stores
            // it under itHCM6thCriticalHeadway.
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thCriticalHeadway);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// This will return the critical headway stage 1 value
        /// </summary>
        public SIM_Overridable CriticalHeadwayStage1
        {
            // Same gating, scaling by 10 and override marking as CriticalHeadway, using the stage
            // 1 result, the stored stage 1 value and its own user-changed flag.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._criticalHeadway_stage1 >= 0.0)
                            {
                                SIM_Overridable tempHeadway;
                                if (this.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1)
                                {
                                    tempHeadway = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1 * 10.0), 0, MidpointRounding.AwayFromZero));
                                }
                                else
                                {
                                    tempHeadway.mDataAndFlag = (int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1 * 10.0), 0, MidpointRounding.AwayFromZero);
                                }
                                return tempHeadway;
                            }
                        }
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thCriticalHeadwayStage1);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// This will return the critical headway stage 2 value
        /// </summary>
        public SIM_Overridable CriticalHeadwayStage2
        {
            // Same as CriticalHeadwayStage1 but for stage 2, with its own result field, stored
            // value and user-changed flag.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._criticalHeadway_stage2 >= 0.0)
                            {
                                SIM_Overridable tempHeadway;
                                if (this.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2)
                                {
                                    tempHeadway = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2 * 10.0), 0, MidpointRounding.AwayFromZero));
                                }
                                else
                                {
                                    tempHeadway.mDataAndFlag = (int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2 * 10.0), 0, MidpointRounding.AwayFromZero);
                                }
                                return tempHeadway;
                            }
                        }
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thCriticalHeadwayStage2);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// This will return the follow up headway value
        /// </summary>
        public SIM_Overridable FollowUpHW
        {
            // Same gating, scaling by 10 and override marking as CriticalHeadway, applied to the
            // follow-up headway fields.
            get{
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._followUpHeadway >= 0.0)
                            {
                                SIM_Overridable tempHeadway;
                                if (this.LaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway)
                                {
                                    tempHeadway = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway * 10.0), 0, MidpointRounding.AwayFromZero));
                                }
                                else
                                {
                                    tempHeadway.mDataAndFlag = (int)Math.Round((this.LaneGroup.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway * 10.0), 0, MidpointRounding.AwayFromZero);
                                }
                                return tempHeadway;
                            }
                        }
                    }
                }
                return new SIM_Overridable();
            }
            set {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM6thFollowUpHeadway);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        public string PotCapacity
        {
            // Capacity is rounded to a whole number away from zero: 449.5 becomes 450, and with a
            // flow rate of 480 it shows "~ 450". Otherwise "*" marks
            // isAllConflictingVolumeInPlatoon; the flow-rate test runs first, so a movement
            // meeting both shows only "~ ".
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._potentialCapacity >= 0.0)
                            {
                                double potCap = Math.Round(((HCM6thMovementInformationT)movementInfo)._potentialCapacity, 0, MidpointRounding.AwayFromZero);
                                if (potCap < ((HCM6thMovementInformationT)movementInfo)._flowRate)
                                {
                                    return "~ " + potCap.ToString();
                                }
                                else if (((HCM6thMovementInformationT)movementInfo).isAllConflictingVolumeInPlatoon)
                                {
                                    return "*" + potCap.ToString();
                                }
                                return potCap.ToString();
                            }
                        }
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }
        public SIM_Overridable TimeBlockedByPlatoon
        {
            // Shown only when the results include the upstream signal. The proportion becomes a
            // whole percentage, for example 0.25 gives 25; an overwritten value is marked through
            // OverrideData, a zero or negative one gives a default SIM_Overridable, and a positive
            // one is returned unmarked.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (this.HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis)
                            {
                                double blockedByPlatoon = Math.Round((((HCM6thMovementInformationT)movementInfo).proportionTimeBlockedByPlatoon * 100.0), 0, MidpointRounding.AwayFromZero);
                                if (((HCM6thMovementInformationT)movementInfo).hasPropTimeBlockedBeenOverWritten)
                                {
                                    return GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)blockedByPlatoon);
                                }else{
                                    if(blockedByPlatoon == 0.0)
                                    {
                                        return new SIM_Overridable();

                                    }else if(blockedByPlatoon > 0.0){
                                        SIM_Overridable tempBlockedByPlatoon = new SIM_Overridable();
                                        tempBlockedByPlatoon.mDataAndFlag = (int)blockedByPlatoon;
                                        return tempBlockedByPlatoon;
                                    }
                                }
                            }
                        }
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                // Sets mHCM6thFlagDidUserChangeValue before any range test. The integer from
                // OverridableToInt is formatted and parsed back by StrToDouble, clamped to 0
                // through 100, and stored as overridden directly on the scenario, not through
                // SetData: -5 stores 0 and 130 stores 100.
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue = true;
                        string strTemp = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value).ToString();
                        if (GrapHelpUnit.GrapHelpUnitUnit.StrToDouble(strTemp) >= 0.0 && GrapHelpUnit.GrapHelpUnitUnit.StrToDouble(strTemp) <= 100.0)
                        {
                            this.LaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round(GrapHelpUnit.GrapHelpUnitUnit.StrToDouble(strTemp), 0, MidpointRounding.AwayFromZero));
                        }else if (GrapHelpUnit.GrapHelpUnitUnit.StrToDouble(strTemp) < 0.0)
                        {
                            this.LaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(0);
                        }
                        else if (GrapHelpUnit.GrapHelpUnitUnit.StrToDouble(strTemp) >= 100.0)
                        {
                            this.LaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(100);
                        }
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        public string MoveCapacity
        {
            // Same rounding and markers as PotCapacity, applied to _movementCapacity, except that
            // the below-flow marker here is "~" with no following space.
            get 
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._movementCapacity >= 0.0)
                            {
                                double moveCap = Math.Round(((HCM6thMovementInformationT)movementInfo)._movementCapacity, 0, MidpointRounding.AwayFromZero);
                                if (moveCap < ((HCM6thMovementInformationT)movementInfo)._flowRate)
                                {
                                    return "~" + moveCap.ToString();
                                }
                                else if (((HCM6thMovementInformationT)movementInfo).isAllConflictingVolumeInPlatoon)
                                {
                                    return "*" + moveCap.ToString();
                                }
                                return moveCap.ToString();
                            }
                        }
                    }
                }
                return String.Empty;
            }
            set{}
        }
        public string MoveCapacityTwoStage
        {
            // Same as PotCapacity for _movementCapacity_TwoStage, including the "~ " marker with a
            // trailing space.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.HCMInPtrTWSC != null)
                    {
                        HCM6thMovementInformationT? movementInfo = GetMajorMinorMovementInfo();
                        if (movementInfo != null)
                        {
                            if (((HCM6thMovementInformationT)movementInfo)._movementCapacity_TwoStage >= 0.0)
                            {
                                double moveCap = Math.Round(((HCM6thMovementInformationT)movementInfo)._movementCapacity_TwoStage, 0, MidpointRounding.AwayFromZero);
                                if (moveCap < ((HCM6thMovementInformationT)movementInfo)._flowRate)
                                {
                                    return "~ " + moveCap.ToString();
                                }
                                else if (((HCM6thMovementInformationT)movementInfo).isAllConflictingVolumeInPlatoon)
                                {
                                    return "*" + moveCap.ToString();
                                }
                                return moveCap.ToString();
                            }
                        }
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }
        public int Channelized
        {
            // Only the rightmost-direction row shows the right-turn channel type. On a TCUnsig
            // node of CIRCLE_CONTROLLER_TYPE, a stored type above RT_CHANNELIZED_FREE is reported
            // as RT_CHANNELIZED_FREE without changing the stored value.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.Node.mApproachs[this.ApproachId].FindRightestDirection() == this.Direction)
                    {
                        if (this.Node is TCUnsig && (this.Node as TCUnsig).nodeScenario.mUnsigNodeType == GrapHelpUnit.ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                        {
                            if (this.Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                            {
                                return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                            }
                        }
                        return this.Node.mApproachs[this.ApproachId].mRightChannelType;
                    }
                }
                return 0;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.Approach.SetData(value, eAprItem.itChannel);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        public int TurnRadius
        {
            // Reports RightRadius only on the rightmost-direction row of an approach with a right
            // channel; every other row shows 0.
            get
            {
                if (this.LaneGroup != null)
                {
                    if (this.Node.mApproachs[this.ApproachId].FindRightestDirection() == this.Direction)
                    {
                        if (this.Node.mApproachs[this.ApproachId].HasRightChannel())
                        {
                            return this.Node.mApproachs[this.ApproachId].RightRadius;
                        }
                    }
                }
                return 0;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.Approach.SetData(value, eAprItem.itCurbRadius);
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Check if editing is allowed for the current light status
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            // Inverts the network unit's light-status test; every setter except LanesAndSharing
            // calls it before writing.
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }
        /// <summary>
        /// This will get the major or minor approach information.
        /// </summary>
        public HCM6thApproachInformationT? GetMajorMinorApproachInfo()
        {
            // Reads HCMInPtrTWSC.Value without a null check, so callers must test HCMInPtrTWSC
            // first, as the properties here do. Checks major 1, major 2, minor 1 and minor 2 in
            // that order and returns a copy of the first record whose name equals this approach's
            // label, or null.
            string approach = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];
            if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
            {
                return this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
            {
                return this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }
            else if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
            {
                return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (approach == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
            {
                return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2; 
            }
            return null;
        }
        /// <summary>
        /// This will get the major or minor movement information.
        /// </summary>
        /// <returns>HCM6thMovementInformationT?</returns>
        public HCM6thMovementInformationT? GetMajorMinorMovementInfo()
        {
            // Resolves the approach record first, so a missing approach match also gives null
            // here.
            HCM6thApproachInformationT? approachInfo = GetMajorMinorApproachInfo();
            if (approachInfo != null)
            {
                // The direction's integer value minus one indexes SIM_DIRECTION_STRINGS; only the
                // letters U, L, T and R map to a movement record, and any other letter falls
                // through to null.
                string movDirection = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)this.Direction - 1];
                if (movDirection == "U")
                {
                    return ((HCM6thApproachInformationT)approachInfo).movementU;
                }
                else if (movDirection == "L")
                {
                    return ((HCM6thApproachInformationT)approachInfo).movementLeft;
                }
                else if (movDirection == "T")
                {
                    return ((HCM6thApproachInformationT)approachInfo).movementThru;
                }
                else if (movDirection == "R")
                {
                    return ((HCM6thApproachInformationT)approachInfo).movementRight;
                }
            }
            return null;
        }
    }
}
