/*
 * Presents the values of one movement, meaning one approach and direction of a node, for a two-way
 * stop analysis on a property form built on PropFormPresenter. Getters read either stored scenario
 * data from the lane group, approach and network, or analysis results held in HCMInPtrTWSC. Result
 * records are found by matching the approach's label against four record names and then picking
 * the movement record by direction. Setters write through SetData when CheckAllowedForLightStatus
 * allows it, then raise a change notification. UpdateHCMCalcs fills HCMInPtrTWSC: it initializes
 * intersection data first and then passes the returned lane count to the computation call.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using System;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Form presenter for a single movement row; most properties return 0, an empty string or a
    /// default Overridable when the lane group, approach or matching result record is missing.
    /// </summary>
    public class HCM2010TWSCMovementPresenter : PropFormPresenter
    {
        #region Variables

        /// <summary>
        /// Shared analysis structure: InitializeDataHCM2010TWSC and ComputationHCM2010TWSC pass it
        /// by ref, so either call may replace the instance, and every result getter reads through
        /// its Value.
        /// </summary>
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC = new HCM2010_InStructPtrTWSC();

        #endregion Variables

        #region Construction and Destruction

        /// <summary>
        /// Creates a new instance of HCM2010TWSCMovementPresenter.
        /// </summary>
        public HCM2010TWSCMovementPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        #endregion Construction and Destruction

        #region Properies

        /// <summary>
        /// Write-only property whose value is a combined index for lane count and sharing. With a
        /// lane group it checks the new count against MAX_HCM_TWSC_LANES and then writes lanes and
        /// sharing flags inside one transaction; without a lane group it stores value + 1 as the
        /// approach's travel lanes.
        /// </summary>
        public override int LanesAndSharing
        {
            set
            {
                if (base.LaneGroup != null)
                {
                    // LGLanesAndShareFromIndex turns the index into a lane count and fills both
                    // sharing flags by ref; the flags are later applied to the neighbouring shared
                    // and opposite lane groups.
                    bool laneShareFlagData = false, laneShareFlagThru = false; int nNewLanes = this.LGLanesAndShareFromIndex(value, ref laneShareFlagData, ref laneShareFlagThru);

                    // Approaches of the free type limit only the through movement's own lane
                    // count; every other unsignalized type limits the total count over the whole
                    // approach.
                    if (this.Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                    {
                        if (this.Direction == DirectionEnum.LN_THRU && nNewLanes > SynConstants.MAX_HCM_TWSC_LANES)
                        {
                            this.Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM_TWSC_MAJOR_STREET_THRU_LANE_COUNT);
                            // A rejected count logs an error and returns before the transaction
                            // starts, so nothing is written and no change notification is raised.
                            return;
                        }
                    }
                    else
                    {
                        // TWSC_MINOR_STREET

                        int nPrevLanes = HCMGetPreviousNumberOfLanes(this.Node, this.ApproachId, this.Direction);
                        // The stored count for this direction is read before anything is written,
                        // so it still holds the old value used in the total below.
                        nNewLanes = this.LGLanesAndShareFromIndex(value, ref laneShareFlagData, ref laneShareFlagThru);
                        // The total swaps this movement's old count for the new one. Example: an
                        // approach total of 3 with this movement at 1 and a new count of 2 gives 3
                        // - 1 + 2 = 4, which is then compared with MAX_HCM_TWSC_LANES.
                        int nTotalLane = HCMGetTotalLanesAtApproach(this.Node, this.ApproachId) - nPrevLanes + nNewLanes;

                        if (nTotalLane > SynConstants.MAX_HCM_TWSC_LANES)
                        {
                            this.Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM_TWSC_MINOR_STREET_LANE_COUNT);
                            return;
                        }
                    }

                    // The lane count, both sharing flags and the no-thru data are all written
                    // between BeginTrans and EndTrans.
                    this.Network.BeginTrans(true);

                    this.LaneGroup.SetData(nNewLanes, eLGItem.IT_LANE_GROUP_LANES);

                    // GetShareDirections fills the directions next to this one whose lane groups
                    // carry a sharing flag; LN_NONE means there is no such neighbour, and that
                    // flag write is skipped.
                    DirectionEnum oppositeShareDirection = DirectionEnum.LN_NONE, sharedShareDirection = DirectionEnum.LN_NONE; this.Approach.GetShareDirections(this.Direction, ref sharedShareDirection, ref oppositeShareDirection);

                    if (sharedShareDirection != DirectionEnum.LN_NONE)
                    {
                        // The shared neighbour's flag comes from laneShareFlagData and is stored
                        // as 0 or 1 through Convert.ToInt32.
                        this.Approach.lngrps[(int)sharedShareDirection].SetData(Convert.ToInt32(laneShareFlagData), eLGItem.IT_SHARED);
                    }

                    if (oppositeShareDirection != DirectionEnum.LN_NONE)
                    {
                        // The opposite neighbour's flag comes from laneShareFlagThru, stored the
                        // same way.
                        this.Approach.lngrps[(int)oppositeShareDirection].SetData(Convert.ToInt32(laneShareFlagThru), eLGItem.IT_SHARED);
                    }

                    // Applied after the lane count and sharing flags and still inside the
                    // transaction.
                    this.SetNoThruData(value);

                    this.Network.EndTrans();
                }
                else
                {
                    // Without a lane group the index is stored with an offset of one; for example,
                    // value 0 stores 1 travel lane.
                    this.Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }

                // Reached by both branches; only the early returns after a rejected lane count
                // skip it.
                this.NotifyPropertyChanged("");
            }
        }

        public int FutureVolume
        {
            get
            {
                // Future volume is computed by the TIA integration unit from the lane group; with
                // no lane group it is 0.
                return this.LaneGroup == null ? 0 : SynTIAIntegrationDMUnit.GetFutureVolume(this.LaneGroup);
            }
            set
            {

            }
        }

        // 4. ConfPed
        public int ConfPed
        {
            get
            {
                // Conflicting pedestrians are reported for non-through movements only; through
                // movements and missing lane groups give 0.
                if (this.LaneGroup == null || this.Direction == DirectionEnum.LN_THRU) return 0;
                return this.LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
            }
            set
            {

            }
        }

        // 5. Sign Control
        public string SignControl
        {
            get
            {
                // The label table is indexed by the integer value of the approach's unsignalized
                // type, so its order must follow that enum.
                return this.Approach == null ? string.Empty :
                       CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)this.Approach.approachScenario.mApproachUnsigType];
            }
            set
            {

            }
        }

        // 8. Storage
        public int Storage
        {
            get
            {
                // A storage length is returned only when this direction's storage type is left or
                // right and that side has at least one storage lane; every other case gives 0.
                if (this.Approach == null) return 0;
                SIM_StorageType setback = this.Approach.StorageType(this.Direction);
                if (setback == SIM_StorageType.STORAGE_LEFT || setback == SIM_StorageType.STORAGE_RIGHT)
                {
                    SIM_LeftRightTypeEnum leftright;

                    if (setback == SIM_StorageType.STORAGE_LEFT)
                        leftright = SIM_LeftRightTypeEnum.SIM_LEFT;
                    else
                        leftright = SIM_LeftRightTypeEnum.SIM_RIGHT;

                    // mFStorageLanes and mStorageLength are both indexed by the left/right enum
                    // value chosen above.
                    if (this.Approach.mFStorageLanes[(int)leftright] >= 1)
                        return this.Approach.mStorageLength[(int)leftright];
                }
                return 0;
            }
            set
            {

            }
        }

        // 13. HCM Med_St
        public int MedianStorageNumber
        {
            get
            {
                // Median storage is an approach-level value, so it appears only on the prime
                // direction row of a stop-controlled approach.
                if (this.Approach == null || this.Approach.approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_STOP ||
                    this.Direction != this.Approach.FindPrimeDirection())
                    return 0;

                // The value from the analysis record matched to this approach takes priority; the
                // stored scenario value is the fallback when no record name matches.
                if (this.HCMInPtrTWSC != null)
                {
                    HCM2010_ApproachInformationT? info = this.GetMajorMinorApproachInfo();
                    if (info != null)
                    {
                        return info.Value.numberOfVehiclesInMedianStorage;
                    }
                }

                return GrapHelpUnitUnit.OverridableToInt(this.Approach.approachScenario.mHCM2010NumberOfVehiclesInMedianStorage);
            }
            set
            {
                // The setter requires a lane group even though it writes approach data.
                if (this.LaneGroup != null)
                {
                    // When CheckAllowedForLightStatus is false nothing is stored, but the change
                    // notification below still runs.
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.Approach.SetData(value, eAprItem.itHCM2010NumberVehiclesInMedianStorage);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        // 14. Network Grade
        public int Grade
        {
            get
            {
                // Grade is approach-level, so only the prime direction row shows it; other rows
                // and missing approaches give 0.
                return (this.Approach == null || this.Direction != this.Approach.FindPrimeDirection()) ?
                    0 : this.Approach.mGrade;
            }
            set
            {

            }
        }

        // 21. PHF
        public int PHF
        {
            get
            {
                if (this.LaneGroup == null)
                    return 0;
                // Once the network's analysis period reaches ANALYSIS_TIME_PHF_LIMIT,
                // PEAK_HOUR_FACTOR_MAX_INT is shown in place of the stored factor; below that
                // limit the lane group's own peak hour factor is returned.
                return this.Network.networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT ? SynConstants.PEAK_HOUR_FACTOR_MAX_INT : this.LaneGroup.laneGroupScenario.mPeakHourFactor;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    // This gate and the notification that follows work the same way as in
                    // MedianStorageNumber.
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(value, eLGItem.itPhf);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        // 22. Growth Factor
        public int GrowthFactor
        {
            get
            {
                // Growth factor is read directly from the lane group scenario; with no lane group
                // it is 0.
                return this.LaneGroup == null ? 0 : this.LaneGroup.laneGroupScenario.growthFactor;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(value, eLGItem.itGrowth);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        // 24. Adj Vol
        public int AdjVol
        {
            get
            {
                // Adjusted flow rate comes from the TIA integration unit and is 0 without a lane
                // group.
                return this.LaneGroup == null ? 0 : SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(this.LaneGroup);
            }
            set
            {

            }
        }

        // 26. HV
        public int HV
        {
            get
            {
                // Heavy vehicle value is read directly from the lane group scenario.
                return this.LaneGroup == null ? 0 : this.LaneGroup.laneGroupScenario.mHeavyVehicles;
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        // 29. Channelized
        public int Channelized
        {
            get
            {
                // Only the approach's rightmost direction reports channelization; other rows give
                // 0. At a TCUnsig node whose unsignalized type is CIRCLE_CONTROLLER_TYPE, a
                // channel type above RT_CHANNELIZED_FREE is capped to RT_CHANNELIZED_FREE;
                // otherwise the approach's right channel type is returned as stored.
                return this.LaneGroup == null ? 0 : (this.Node.mApproachs[this.ApproachId].FindRightestDirection() == this.Direction ?
                    ((this.Node is TCUnsig && this.Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE && this.Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE)) ?
                    GrapHelpUnitUnit.RT_CHANNELIZED_FREE :
                    this.Node.mApproachs[this.ApproachId].mRightChannelType) : 0);
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        // The channel type belongs to the approach, so editing it on any direction
                        // row changes the same approach item.
                        this.Approach.SetData(value, eAprItem.itChannel);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        // 35. Turn Radius, SP
        public int TurnRadius
        {
            get
            {
                // Curb radius is shown only on the rightmost direction row, and only when the
                // approach has a right channel; every other case gives 0.
                return (this.LaneGroup != null
                        ? (this.Node.mApproachs[this.ApproachId].FindRightestDirection() == this.Direction &&
                           this.Node.mApproachs[this.ApproachId].HasRightChannel() ? this.Node.mApproachs[this.ApproachId].RightRadius : 0)
                        : 0
                    );
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        // Writes the approach's curb radius item; the getter shows it only under
                        // the conditions above.
                        this.Approach.SetData(value, eAprItem.itCurbRadius);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        #region HCM TWSC Data
        // Intersection Info
        public string HCMApprData
        {
            get
            {
                // The approach label appears on the prime direction row only. ApproachId is offset
                // by one into the label table, so approach 1 reads label 0.
                return this.LaneGroup == null || this.Direction != this.Approach.FindPrimeDirection() ? string.Empty :
                    GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];
            }
            set
            {

            }
        }

        public string MajorMinor
        {
            get
            {
                // The approach label is compared with each record name, converted from its sbyte
                // array, in the order major 1, major 2, minor 1, minor 2. The first match decides
                // the result, and no match gives an empty string.
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null && this.Direction == this.Approach.FindPrimeDirection())
                {
                    string currApproachName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];

                    if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                        return CommonConstants.HCM_TWSC_MAJOR_1;
                    if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                        return CommonConstants.HCM_TWSC_MAJOR_2;
                    if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                        return CommonConstants.HCM_TWSC_MINOR_1;
                    if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                        return CommonConstants.HCM_TWSC_MINOR_2;
                }

                return string.Empty;
            }
            set
            {

            }
        }

        // Movement Info
        public double ConfFlowRate
        {
            get
            {
                // A negative value in the movement record is treated as not available and shown as
                // 0.
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    if (info != null && info.Value._conflictingFlowRate >= 0)
                    {
                        return info.Value._conflictingFlowRate;
                    }
                }
                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Editable critical headway for the movement.
        /// </summary>
        public Overridable CriticalHeadway
        {
            get
            {
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    // The record's critical headway only gates whether a value is shown; the
                    // number displayed is the lane group's scenario value times 10, rounded away
                    // from zero, so 7.25 gives 72.5 and then 73. With the user-changed flag set,
                    // the number is wrapped by OverrideData; otherwise it goes straight into
                    // mDataAndFlag.
                    if (info != null && info.Value._criticalHeadway >= 0) return this.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway
                                ? GrapHelpUnitUnit.OverrideData((int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadway * 10, 0, MidpointRounding.AwayFromZero))
                                : new Overridable() { mDataAndFlag = (int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadway * 10, 0, MidpointRounding.AwayFromZero) };
                }
                // A default Overridable is returned when there is no lane group, no matching
                // record or a negative record value.
                return new Overridable();
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        // The Overridable is turned into an int by OverridableToInt and passed to
                        // SetData under the critical headway item.
                        this.LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010CriticalHeadway);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        public Overridable CriticalHeadwayStage1
        {
            get
            {
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    // Same pattern as CriticalHeadway, but gated by the record's stage 1 headway
                    // and using the stage 1 flag and stored value.
                    if (info != null && info.Value._criticalHeadway_stage1 >= 0) return this.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1
                                ? GrapHelpUnitUnit.OverrideData((int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1 * 10, 0, MidpointRounding.AwayFromZero))
                                : new Overridable() { mDataAndFlag = (int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1 * 10, 0, MidpointRounding.AwayFromZero) };
                }
                return new Overridable();
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010CriticalHeadwayStage1);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        public Overridable CriticalHeadwayStage2
        {
            get
            {
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    // Same pattern as CriticalHeadway, but gated by the record's stage 2 headway
                    // and using the stage 2 flag and stored value.
                    if (info != null && info.Value._criticalHeadway_stage2 >= 0) return this.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2
                                ? GrapHelpUnitUnit.OverrideData((int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2 * 10, 0, MidpointRounding.AwayFromZero))
                                : new Overridable() { mDataAndFlag = (int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2 * 10, 0, MidpointRounding.AwayFromZero) };
                }
                return new Overridable();
            }
            set
            {

                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010CriticalHeadwayStage2);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        public Overridable FollowUpHW
        {
            get
            {
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    if (info != null && info.Value._followUpHeadway >= 0)
                    {
                        // Same scaling and override choice as CriticalHeadway, driven by the
                        // follow-up headway flag and stored value.
                        return this.LaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway
                                ? GrapHelpUnitUnit.OverrideData(
                           (int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway * 10, 0, MidpointRounding.AwayFromZero))
                                : new Overridable() { mDataAndFlag = (int)Math.Round(this.LaneGroup.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway * 10, 0, MidpointRounding.AwayFromZero) };
                    }
                }
                return new Overridable();
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itHCM2010FollowUpHeadway);
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Potential capacity is returned as text so that a status symbol can be placed in front of
        /// the number.
        /// </summary>
        public string PotCapacity
        {
            get
            {
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    if (info != null && info.Value._potentialCapacity >= 0)
                    {
                        // The capacity is rounded to a whole number before it is compared with the
                        // flow rate. Example: 399.5 rounds to 400, and with a flow rate of 420 the
                        // result is the exceeds-capacity symbol, a space, then 400.
                        double intValue = Math.Round(info.Value._potentialCapacity, 0, MidpointRounding.AwayFromZero);

                        // The flow check comes first, so when both conditions hold only the
                        // exceeds-capacity symbol is shown.
                        if (intValue < info.Value._flowRate)
                        {
                            return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + " " + intValue.ToString();
                        }
                        else if (info.Value.isAllConflictingVolumeInPlatoon)
                        {

                            return CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + " " + intValue.ToString();
                        }
                        else
                        {
                            return intValue.ToString();
                        }
                    }
                }

                return string.Empty;
            }
            set
            {

            }
        }

        public Overridable TimeBlockedByPlatoon
        {
            get
            {
                // Platoon blockage is shown only when the intersection analysis includes an
                // upstream signal.
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null && this.HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    if (info != null)
                    {
                        // The proportion is turned into a rounded percent; for example, 0.237
                        // becomes 23.7 and then 24.
                        double doubleValue = Math.Round(info.Value.proportionTimeBlockedByPlatoon * 100, 0, MidpointRounding.AwayFromZero);

                        // A value that has been overwritten is always marked as override, even
                        // when it is 0.
                        if (info.Value.hasPropTimeBlockedBeenOverWritten)
                        {
                            return GrapHelpUnitUnit.OverrideData((int)doubleValue);
                        }
                        else
                        {
                            // A plain 0 gives a default Overridable, and a positive percent is
                            // stored without the override marking. A negative percent matches
                            // neither branch and falls through to the default return below.
                            if (doubleValue == 0)
                            {
                                return new Overridable();
                            }
                            else if (doubleValue > 0)
                            {
                                return new Overridable() { mDataAndFlag = (int)doubleValue };
                            }
                        }
                    }
                }

                return new Overridable();
            }
            set
            {
                if (this.LaneGroup != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        // The user-changed flag is set before the range check, so it stays true
                        // even when the entry is clamped.
                        this.LaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue = true;
                        // The entry is converted to an int, then to a string, then parsed back as
                        // a double for the range checks.
                        string dataStr = GrapHelpUnitUnit.OverridableToInt(value).ToString();
                        // Clamps the entry to the range 0 to MAX_TWSC_PLATOON_RATIO and always
                        // stores it as an override. A value equal to the maximum takes this first
                        // branch, negatives store 0 and larger values store the maximum. The
                        // scenario field is assigned directly rather than through SetData.
                        if (GrapHelpUnitUnit.StrToDouble(dataStr) >= 0 && GrapHelpUnitUnit.StrToDouble(dataStr) <= SynConstants.MAX_TWSC_PLATOON_RATIO)
                        {
                            this.LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio =
                                    GrapHelpUnitUnit.OverrideData((int)Math.Round(GrapHelpUnitUnit.StrToDouble(dataStr), MidpointRounding.AwayFromZero));
                        }
                        else if (GrapHelpUnitUnit.StrToDouble(dataStr) < 0)
                        {
                            this.LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(0);
                        }
                        else if (GrapHelpUnitUnit.StrToDouble(dataStr) >= SynConstants.MAX_TWSC_PLATOON_RATIO)
                        {
                            this.LaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(SynConstants.MAX_TWSC_PLATOON_RATIO);
                        }
                    }

                    this.NotifyPropertyChanged("");
                }
            }
        }

        public string MoveCapacity
        {
            get
            {
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    if (info != null && info.Value._movementCapacity >= 0)
                    {
                        double intValue = Math.Round(info.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);

                        // Same rounding and symbol order as PotCapacity, but here both symbols are
                        // joined to the number without a space.
                        if (intValue < info.Value._flowRate)
                        {
                            return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + intValue.ToString();
                        }
                        else if (info.Value.isAllConflictingVolumeInPlatoon)
                        {
                            return CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + intValue.ToString();
                        }
                        else
                        {
                            return intValue.ToString();
                        }
                    }
                }

                return string.Empty;
            }
            set
            {

            }
        }

        public string MoveCapacityTwoStage
        {
            get
            {
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null)
                {
                    HCM2010_MovementInformationT? info = this.GetMajorMinorMovementInfo();
                    if (info != null && info.Value._movementCapacity_TwoStage >= 0)
                    {
                        // Uses the two-stage movement capacity with the same rounding and the same
                        // check order as PotCapacity.
                        double intValue = Math.Round(info.Value._movementCapacity_TwoStage, 0, MidpointRounding.AwayFromZero);

                        if (intValue < info.Value._flowRate)
                        {
                            // In this property the exceeds-capacity symbol is followed by a space,
                            // while the platoon symbol below is not.
                            return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + " " + intValue.ToString();
                        }
                        else if (info.Value.isAllConflictingVolumeInPlatoon)
                        {

                            return CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + intValue.ToString();
                        }
                        else
                        {
                            return intValue.ToString();
                        }
                    }
                }

                return string.Empty;
            }
            set
            {

            }
        }
        #endregion

        #region Approach Info
        public string HCMApprControlDelay
        {
            get
            {
                // Approach delay appears on the prime direction row only, taken from the approach
                // record whose name matches.
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null && this.Direction == this.Approach.FindPrimeDirection())
                {
                    HCM2010_ApproachInformationT? info = this.GetMajorMinorApproachInfo();
                    if (info != null)
                    {
                        // The codes -2 and -1 are mapped to the exceeds-capacity and undefined
                        // symbols. A delay above 300 gets its symbol, a space and the value; any
                        // other delay is rounded to one decimal away from zero, so 45.75 gives
                        // 45.8.
                        if (info.Value.controlDelay_approach == -2)
                        {
                            return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
                        }
                        else if (info.Value.controlDelay_approach == -1)
                        {
                            return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
                        }
                        else if (info.Value.controlDelay_approach > 300)
                        {
                            return CommonConstants.SYMBOL_DELAY_EXCEEDS_300_SECONDS + " " + Math.Round(info.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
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

        public string HCMApprLOS
        {
            get
            {
                // Only the two minor approach records supply an approach level of service; a major
                // approach returns an empty string even when its name matches.
                if (this.LaneGroup != null && this.HCMInPtrTWSC != null && this.Direction == this.Approach.FindPrimeDirection())
                {
                    string currApproachName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];
                    if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                        return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.levelOfService_approach.ToString();
                    if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                        return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.levelOfService_approach.ToString();
                }

                return string.Empty;
            }
            set
            {

            }
        }
        #endregion
        #endregion Properies

        #region Functions

        /// <summary>
        /// Matches this approach's label against the four record names in the same order as
        /// MajorMinor and returns a copy of the matching approach record, or null when none
        /// matches. It reads HCMInPtrTWSC.Value without a null check of its own, so callers test
        /// HCMInPtrTWSC first, as the getters here do.
        /// </summary>
        public HCM2010_ApproachInformationT? GetMajorMinorApproachInfo()
        {
            string currApproachName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[this.ApproachId - 1];
            if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                return this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                return this.HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            if (currApproachName == DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                return this.HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            return null;
        }

        /// <summary>
        /// Finds this approach's record, then turns Direction into a name through
        /// SIM_DIRECTION_STRINGS, where direction 1 reads index 0. That name is compared with the
        /// U-turn, left, through and right names; any other direction, or no matching approach,
        /// gives null.
        /// </summary>
        public HCM2010_MovementInformationT? GetMajorMinorMovementInfo()
        {
            HCM2010_ApproachInformationT? info = this.GetMajorMinorApproachInfo();
            if (info != null)
            {
                string currMovementName = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)this.Direction - 1];
                if (currMovementName == CommonConstants.LANE_MOVEMENT_U_TURN)
                    return info.Value.movementU;
                if (currMovementName == CommonConstants.LANE_MOVEMENT_LEFT)
                    return info.Value.movementLeft;
                if (currMovementName == CommonConstants.LANE_MOVEMENT_THRU)
                    return info.Value.movementThru;
                if (currMovementName == CommonConstants.LANE_MOVEMENT_RIGHT)
                    return info.Value.movementRight;
            }
            return null;
        }

        /// <summary>
        /// Inverts NetworkUnitUnit.NotAllowedForLightStatus. Every setter here except
        /// LanesAndSharing stores its value only when this returns true.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();
        }

        /// <summary>
        /// Refreshes the analysis results. Initialization must run first, because it fills
        /// HCMInPtrTWSC and returns the lane count that the computation needs. Without a node
        /// nothing happens.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (this.Node != null)
            {
                int totalLaneCount = this.InitializeDataHCM2010TWSC(this.Node);
                this.ComputationHCM2010TWSC(totalLaneCount);
            }
        }
        private int InitializeDataHCM2010TWSC(TCNode currentNode)
        {
            int returnValue = 0;

            try
            {
                // If this throws, the exception is reported through PrepareAndRaiseException and
                // the lane count stays 0, so the computation that follows logs its no-movement
                // error.
                returnValue = HCM2010_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref this.HCMInPtrTWSC);
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(this.Network.project.ProjectModel, e.Message, "HCM2010TWSCMovementPresenter.InitializeDataHCM2010TWSC", TExceptionLevel.elError, "Main");
            }

            return returnValue;
        }

        private int ComputationHCM2010TWSC(int totalLaneCount, bool bShowError = true)
        {
            int returnValue = 0;
            // With bShowError set, a lane count of 0 logs the no-movement error and skips the
            // call. With bShowError cleared, the call is made even when the count is 0.
            if (totalLaneCount == 0 && bShowError)
            {
                this.Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_TWSC_NO_MOVEMENT_INFO);
                return returnValue;
            }
            // The node is looked up again by NodeId from the network rather than taken from
            // this.Node.
            TCNode pNode = this.Network.NetNode(this.NodeId);

            try
            {
                // A failure is reported the same way as in initialization and leaves returnValue
                // at 0.
                returnValue = HCM2010_TWSCSupport.CallTwoWayStopDLL((TCIntersection)pNode, ref this.HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(this.Network.project.ProjectModel, e.Message, "HCM2010TWSCMovementPresenter.ComputationHCM2010TWSC", TExceptionLevel.elError, "Main");
            }

            // A return value of 1 logs the error message text from the analysis structure; any
            // other value is simply passed back.
            if (returnValue == 1 && bShowError)
            {
                this.Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.errorMessage));
                return returnValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the lane count of this approach and direction's lane group as currently stored,
        /// which is the count from before any new value is written. It is 0 when the adjacent node
        /// id is 0, when there is no approach object or when there is no lane group.
        /// </summary>
        internal static int HCMGetPreviousNumberOfLanes(TCNode node, int approachId, DirectionEnum direction)
        {
            int laneCount = 0;

            if (node.GetAdjacentNodeId(approachId) != 0 && node.GetApproach(approachId) != null)
            {
                TCLaneGroup laneGroup = (TSLaneGroup)node.GetLG(approachId, direction);
                if (laneGroup != null)
                {
                    laneCount += laneGroup.mLaneGroupLanesNumber;
                }
            }

            return laneCount;
        }

        /// <summary>
        /// Sums stored lane counts over all lane groups of the approach, with the same 0 rules as
        /// HCMGetPreviousNumberOfLanes.
        /// </summary>
        internal static int HCMGetTotalLanesAtApproach(TCNode node, int approachId)
        {
            int laneCount = 0;

            if (node.GetAdjacentNodeId(approachId) != 0 && node.GetApproach(approachId) != null)
            {
                // Visits each direction from the first one after LN_NONE up to two past LN_THRU; a
                // direction without a lane group adds nothing.
                for (DirectionEnum direction = DirectionEnum.LN_NONE + 1; direction <= DirectionEnum.LN_THRU + 2; direction++)
                {
                    TCLaneGroup laneGroup = (TSLaneGroup)node.GetLG(approachId, direction);
                    if (laneGroup != null)
                    {
                        laneCount += laneGroup.mLaneGroupLanesNumber;
                    }
                }
            }

            return laneCount;
        }
        #endregion Functions
    }
}
