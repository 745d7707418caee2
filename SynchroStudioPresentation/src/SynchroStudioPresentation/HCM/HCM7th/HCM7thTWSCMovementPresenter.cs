/*
 * Binds one lane group of a two-way stop-controlled node to a property form for the HCM 7th
 * two-way stop analysis. Input properties write through SetData on the lane group or the approach,
 * and result properties read the intersection structure held in HCMInPtrTWSC. UpdateHCMCalcs must
 * fill that structure before result properties can find anything: it first loads it from the
 * node's data and then runs the two-way stop computation. Results are located by matching the
 * approach's compass label against the record names of two major and two minor approaches, then
 * choosing the movement record from the lane group direction. Setters other than LanesAndSharing
 * write only when the light status check allows it, yet still raise a change notification whenever
 * a lane group is selected.
 */
using System;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Each property reads Node, Approach, LaneGroup, Direction, ApproachId and NodeId, which come
    /// from the base presenter's current selection, so values follow the selected row.
    /// </summary>
    public class HCM7thTWSCMovementPresenter : PropFormPresenter
    {
        /// <summary>
        /// Input and output structure for the two-way stop computation. InitializeDataHCM7thTWSC
        /// and ComputationHCM7thTWSC pass it by ref so the support routines can fill or replace it,
        /// and every result getter reads IntersectionInformation from its Value. Result getters
        /// test it for null first, because GetMajorMinorApproachInfo and GetMajorMinorMovementInfo
        /// read it without a check.
        /// </summary>
        public HCM7th_InStructPtrTWSC HCMInPtrTWSC = new HCM7th_InStructPtrTWSC();

        public HCM7thTWSCMovementPresenter(IInvokeNotifyPropertyChanged parent): base(parent)
        {
        }

        /// <summary>
        /// Takes a lanes-and-sharing index from the form and decodes it into a lane count plus left
        /// and right share flags. It checks the two-way stop lane limits and then writes everything
        /// in one transaction. With no lane group selected, the index is stored as the approach's
        /// travel lane count instead.
        /// </summary>
        public override int LanesAndSharing
        {
            set
            {
                // Lanes currently stored for one direction on the approach, before the edit is
                // applied. Returns 0 when the approach has no adjacent node, has no approach
                // object, or has no lane group for that direction.
                int DoGetPreviousNumberOfLanes(TCNode node, int approachIndex, DirectionEnum laneDirection)
                {
                    int laneCount = 0;
                    if (node.GetAdjacentNodeId(approachIndex) != 0 && node.GetApproach(approachIndex) != null)
                    {
                        TCLaneGroup laneGroup = (TSLaneGroup)node.GetLG(approachIndex, laneDirection);
                        if (laneGroup != null)
                        {
                            laneCount += laneGroup.mLaneGroupLanesNumber;
                        }
                    }
                    return laneCount;
                }

                // Lanes currently stored on the whole approach, summed over every direction; 0
                // under the same missing-approach conditions as the helper above.
                int GetTotalLanesAtApproach(TCNode node, int approachIndex)
                {
                    int laneCount = 0;
                    if (node.GetAdjacentNodeId(approachIndex) != 0 && node.GetApproach(approachIndex) != null)
                    {
                        // Steps through the directions by incrementing the enum from LN_U_TURN to
                        // LN_RIGHT_TURN_2, so it relies on those members being consecutive;
                        // directions without a lane group add nothing.
                        for (DirectionEnum laneDirection = DirectionEnum.LN_U_TURN; laneDirection <= DirectionEnum.LN_RIGHT_TURN_2; laneDirection++)
                        {
                            TCLaneGroup laneGroup = (TSLaneGroup)node.GetLG(approachIndex, laneDirection);
                            if (laneGroup != null)
                            {
                                laneCount += laneGroup.mLaneGroupLanesNumber;
                            }
                        }
                    }
                    return laneCount;
                }

                #region General set up before branch has been made
                DirectionEnum primeDirection = DirectionEnum.LN_NONE;
                DirectionEnum secondaryDirection = DirectionEnum.LN_NONE;
                int numLanes = 0;
                bool tfShareLeft = false;
                bool tfShareRight = false;
                int prevNumLanes = 0;
                int newNumLanes = 0;
                #endregion // General set up before branch has been made

                #region Apply lanes and sharing
                if (LaneGroup != null)
                {
                    // The lane count is the return value, and the two share flags are set by ref;
                    // the flags are applied later on both the major-street and minor-street paths.
                    numLanes = LGLanesAndShareFromIndex(value, ref tfShareRight, ref tfShareLeft);
                    // A free-flow approach is treated as the major street; any other unsignalized
                    // type takes the minor-street branch.
                    if (Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE) // Major street approach
                    {
                        // On the major street only the through lane group's own count is compared
                        // with the limit; turning lane groups there are not checked.
                        if (Direction == DirectionEnum.LN_THRU && numLanes > SynConstants.MAX_HCM_TWSC_LANES)
                        {
                            // Too many through lanes on the major street
                            Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM_TWSC_MAJOR_STREET_THRU_LANE_COUNT);
                            // Returning here, before BeginTrans, leaves the model untouched and
                            // skips the change notification.
                            return;
                        }
                    }
                    else
                    {
                        // The minor-street limit applies to the whole approach: the projected
                        // total is the current total plus the change for this direction. Example:
                        // left 1 and through 1 give a total of 2; raising through from 1 to 2
                        // projects 2 + (2 - 1) = 3, which is then compared with
                        // MAX_HCM_TWSC_LANES.
                        prevNumLanes = DoGetPreviousNumberOfLanes(Node, ApproachId, Direction);
                        newNumLanes = LGLanesAndShareFromIndex(value, ref tfShareRight, ref tfShareLeft);
                        if (GetTotalLanesAtApproach(Node, ApproachId) + (newNumLanes - prevNumLanes) > SynConstants.MAX_HCM_TWSC_LANES)
                        {
                            // Too many lanes on the minor approach
                            Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM_TWSC_MINOR_STREET_LANE_COUNT);
                            return;
                        }
                    }
                    // The lane count, share flags and no-through data are written between
                    // BeginTrans and EndTrans so they form one transaction. Every rejection path
                    // has already returned, so no transaction is left open.
                    Network.BeginTrans(true);

                    LaneGroup.SetData(numLanes, eLGItem.IT_LANE_GROUP_LANES);
                    // GetShareDirections fills the neighbouring directions by ref, and its
                    // argument order puts secondaryDirection before primeDirection. A side with no
                    // neighbour comes back as LN_NONE and is skipped below.
                    Approach.GetShareDirections(Direction, ref secondaryDirection, ref primeDirection);
                    if (primeDirection != DirectionEnum.LN_NONE)
                    {
                        // The left share flag goes to the prime neighbour and the right share flag
                        // to the secondary neighbour, each stored as 1 or 0.
                        Approach.lngrps[(int)primeDirection].SetData(Convert.ToInt32(tfShareLeft), eLGItem.IT_SHARED);
                    }
                    if (secondaryDirection != DirectionEnum.LN_NONE)
                    {
                        Approach.lngrps[(int)secondaryDirection].SetData(Convert.ToInt32(tfShareRight), eLGItem.IT_SHARED);
                    }
                    // Receives the raw form index rather than the decoded lane count.
                    SetNoThruData(value);

                    Network.EndTrans();
                }
                else
                {
                    // The stored count is the index plus one, so index 0 stores 1 and index 2
                    // stores 3.
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }
                // Reached after either branch once the value has been accepted.
                NotifyPropertyChanged("");
                #endregion // Apply lanes and sharing
            }
        }

        /// <summary>
        /// Read-only future volume for the lane group, taken from the TIA integration unit; reads 0
        /// with no lane group, and assignments are discarded.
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
            { return; }
        }
        
        /// <summary>
        /// Conflicting pedestrians are shown only for lane groups other than through; a through
        /// lane group reads 0. Assignments are discarded.
        /// </summary>
        public int ConfPed
        {
            get
            {
                if (LaneGroup != null && Direction != DirectionEnum.LN_THRU)
                {
                    return LaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                }
                return 0;
            }

            set
            { return; }
        }

        /// <summary>
        /// Text for the approach's unsignalized control type, found by using the enum's numeric
        /// value as an index into UNSIGNAL_TYPE_STRINGS.
        /// </summary>
        public string SignControl
        {
            get
            {
                if (Approach != null)
                {
                    return CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)Approach.approachScenario.mApproachUnsigType];
                }
                return String.Empty;
            }

            set
            { return; }
        }

        /// <summary>
        /// Storage length is shown only when this direction's storage is on the left or right side
        /// and that side has at least one storage lane; every other case reads 0.
        /// </summary>
        public int Storage
        {
            get
            {
                if (Approach != null)
                {
                    SIM_StorageType storageType = Approach.StorageType(Direction);
                    if ((storageType == SIM_StorageType.STORAGE_LEFT) || (storageType == SIM_StorageType.STORAGE_RIGHT))
                    {
                        SIM_LeftRightTypeEnum typeEnum;
                        if (storageType == SIM_StorageType.STORAGE_LEFT)
                            typeEnum = SIM_LeftRightTypeEnum.SIM_LEFT;
                        else
                            typeEnum = SIM_LeftRightTypeEnum.SIM_RIGHT;

                        // The storage-lane and storage-length arrays share one index, taken from
                        // the numeric value of SIM_LEFT or SIM_RIGHT.
                        if (Approach.mFStorageLanes[(int)typeEnum] >= 1)
                        {
                                return Approach.mStorageLength[(int)typeEnum];
                        }
                    }
                }
                return 0;
            }

            set
            { return; }
        }

        /// <summary>
        /// Vehicles that can wait in the median, shown once per stop-controlled approach, on the
        /// row of its prime direction. A value from the approach result record takes precedence;
        /// without a matching record, the stored scenario value is shown.
        /// </summary>
        public int MedianStorageNumber
        {
            get
            {
                if (Approach != null && Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP && Direction == Approach.FindPrimeDirection())
                {
                    // GetMajorMinorApproachInfo reads HCMInPtrTWSC.Value directly, so this null
                    // check guards it.
                    if (HCMInPtrTWSC != null)
                    {
                        HCM7th_ApproachInformationT? nullApproachInfo = GetMajorMinorApproachInfo();
                        if (nullApproachInfo != null)
                        {
                            return nullApproachInfo.Value.numberOfVehiclesInMedianStorage;
                        }
                    }
                    
                    // Fallback when no result record's name matches this approach's label.
                    return Approach.approachScenario.mHCM7thNumberOfVehiclesInMedianStorage.OverridableToInt();
                }
                return 0;
            }

            set
            {
                // Editing requires a selected lane group, while the value itself is written to the
                // approach.
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        Approach.SetData(value, eAprItem.itHCM7thNumberVehiclesInMedianStorage);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Grade belongs to the approach, so it appears only on the prime direction's row, and
        /// other rows read 0; assignments are discarded.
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
            {
                return;
            }
        }

        /// <summary>
        /// Peak hour factor as an integer. When the analysis period reaches ANALYSIS_TIME_PHF_LIMIT
        /// minutes, the getter reports PEAK_HOUR_FACTOR_MAX_INT whatever is stored, although the
        /// setter still writes the entered value.
        /// </summary>
        public int PHF
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (Network.networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        return SynConstants.PEAK_HOUR_FACTOR_MAX_INT;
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
                    NotifyPropertyChanged("");
                }
            }
        }

        public int GrowthFactor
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
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Adjusted flow rate for the future volume, computed by the TIA integration unit from the
        /// lane group; read-only.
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
            { return; }
        }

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
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Right-turn channelization type, shown only on the approach's rightmost direction row. On
        /// a TCUnsig node of circle controller type, any channel type above RT_CHANNELIZED_FREE is
        /// reported as RT_CHANNELIZED_FREE, and the stored value is left as it is.
        /// </summary>
        public int Channelized
        {
            get
            {
                if (LaneGroup != null && Node.mApproachs[ApproachId].FindRightestDirection() == Direction)
                {
                    if (Node is TCUnsig && Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE &&
                        Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                    {
                        return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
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
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Curb radius of the right channel, shown only on the rightmost direction row and only
        /// when the approach has a right channel; otherwise 0.
        /// </summary>
        public int TurnRadius
        {
            get
            {
                if (
                    (
                    (LaneGroup != null)
                    && (Node.mApproachs[ApproachId].FindRightestDirection() == Direction)
                    )
                    && Node.mApproachs[ApproachId].HasRightChannel())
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
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Compass label of the approach, shown only on the prime direction's row. ApproachId is
        /// one-based, so approach 1 reads the first label.
        /// </summary>
        public String HCMApprData
        {
            get
            {
                if (LaneGroup != null && Direction == Approach.FindPrimeDirection())
                {
                    return GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];   
                }
                return String.Empty;
            }  

            set
            { return; }
        }

        /// <summary>
        /// Tells whether this approach is major 1, major 2, minor 1 or minor 2 by comparing its
        /// compass label with the record names stored in the structure. They are tested in that
        /// order and the first match wins; with no match the result is an empty string.
        /// </summary>
        public String MajorMinor
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && Direction == Approach.FindPrimeDirection())
                {
                    string DOTApproachLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];

                    if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
                    {
                        return CommonConstants.HCM_TWSC_MAJOR_1;
                    }
                    else if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
                    {
                        return CommonConstants.HCM_TWSC_MAJOR_2;
                    }
                    else if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                    {
                        return CommonConstants.HCM_TWSC_MINOR_1;
                    }
                    else if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                    {
                        return CommonConstants.HCM_TWSC_MINOR_2;
                    }
                }
                return String.Empty;
            }

            set
            { return; }
        }

        /// <summary>
        /// Conflicting flow rate from the movement result record; a negative value or a missing
        /// record is shown as 0.
        /// </summary>
        public double ConfFlowRate
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._conflictingFlowRate >= 0)
                    {
                        return movementInfoStruct.Value._conflictingFlowRate;
                    }
                }
                return 0;
            }
            set
            {
                return;
            }
        }
        
        /// <summary>
        /// The result field only decides whether a value is shown; the displayed number comes from
        /// the lane group scenario, scaled by 10 and rounded away from zero, so 6.25 seconds
        /// becomes 62.5 and then 63. When the user-changed flag is set, OverrideData wraps the
        /// number to mark it as overridden; otherwise it goes into mDataAndFlag unmarked. A missing
        /// record or a negative result gives a default Overridable.
        /// </summary>
        public Overridable CriticalHeadway
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._criticalHeadway >= 0)
                    {
                        Overridable retVal;
                        if (LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadway == true)
                        {
                            retVal = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadway * 10, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            retVal.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadway * 10, 0, MidpointRounding.AwayFromZero);
                        }
                        return retVal;
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(value.OverridableToInt(), eLGItem.itHCM7thCriticalHeadway);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Follows the CriticalHeadway pattern for the first-stage headway. The stage 1 result
        /// gates display, the stored stage 1 value times 10 is shown, and it is marked overridden
        /// when its own user-changed flag is set.
        /// </summary>
        public Overridable CriticalHeadwayStage1
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._criticalHeadway_stage1 >= 0)
                    {
                        Overridable retVal;
                        if (LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage1 == true)
                        {
                            retVal = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage1 * 10, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            retVal.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage1 * 10, 0, MidpointRounding.AwayFromZero);
                        }
                        return retVal;
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(value.OverridableToInt(), eLGItem.itHCM7thCriticalHeadwayStage1);
                    }
                    NotifyPropertyChanged("");
                }       
            }
        }
        
        /// <summary>
        /// Follows the CriticalHeadway pattern for the second-stage headway, with its own result
        /// field, stored value and user-changed flag.
        /// </summary>
        public Overridable CriticalHeadwayStage2
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._criticalHeadway_stage2 >= 0)
                    {
                        Overridable retVal;
                        if (LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage2 == true)
                        {
                            retVal = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage2 * 10, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            retVal.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage2 * 10, 0, MidpointRounding.AwayFromZero);                            
                        }
                        return retVal;
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(value.OverridableToInt(), eLGItem.itHCM7thCriticalHeadwayStage2);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Follows the CriticalHeadway pattern for the follow-up headway, with its own result
        /// field, stored value and user-changed flag.
        /// </summary>
        public Overridable FollowUpHW
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._followUpHeadway >= 0)
                    {
                        Overridable retVal;
                        if (LaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedFollowUpHeadway == true)
                        {
                            retVal = GrapHelpUnitUnit.OverrideData((int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_FollowUpHeadway * 10, 0, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            retVal.mDataAndFlag = (int)Math.Round(LaneGroup.laneGroupScenario.mHCM7thTWSC_FollowUpHeadway * 10, 0, MidpointRounding.AwayFromZero);
                        }
                        return retVal;
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        LaneGroup.SetData(value.OverridableToInt(), eLGItem.itHCM7thFollowUpHeadway);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }
        
        /// <summary>
        /// Potential capacity as text, rounded to a whole number away from zero. If the rounded
        /// capacity is below the movement's flow rate, it is prefixed with the
        /// volume-exceeds-capacity symbol and a space. Otherwise, when all conflicting volume is in
        /// a platoon, it is prefixed with the platoon symbol.
        /// </summary>
        public String PotCapacity
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._potentialCapacity >= 0)
                    {
                        // Example: 412.5 rounds to 413, and with a flow rate of 450 the text
                        // becomes the volume symbol, a space and 413.
                        double roundedCapacity = Math.Round(movementInfoStruct.Value._potentialCapacity, 0, MidpointRounding.AwayFromZero);
                        if (roundedCapacity < movementInfoStruct.Value._flowRate)
                        {
                            return (CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + " " + roundedCapacity.ToString());
                        }
                        else if (movementInfoStruct.Value.isAllConflictingVolumeInPlatoon == true)
                        {
                            return (CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + roundedCapacity.ToString());
                        }
                        else
                        {
                            return (roundedCapacity.ToString());
                        }
                    }
                }
                return String.Empty;
            }
            set
            {
                return;
            }
        }
        
        /// <summary>
        /// Share of time blocked by platoons, shown as a percentage and only when the analysis
        /// includes an upstream signal: 0.237 becomes 23.7 and then 24. A value reported as
        /// overwritten is marked overridden. Otherwise a positive value is shown plain, and zero or
        /// a negative value gives a default Overridable.
        /// </summary>
        public Overridable TimeBlockedByPlatoon
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    if (movementInfoStruct != null && HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis == true)
                    {
                        // display the propotion time blocked for each lane group
                        double temp = Math.Round(movementInfoStruct.Value.proportionTimeBlockedByPlatoon * 100, 0, MidpointRounding.AwayFromZero);
                        
                        
                        // if this platoon ratio is overridden by user, it is shown as overridden.
                        if (movementInfoStruct.Value.hasPropTimeBlockedBeenOverWritten)
                        {
                            return GrapHelpUnitUnit.OverrideData((int)temp);
                        }
                        else 
                        {
                            // is it defined and allowed?
                            if (temp > 0)
                            {
                                Overridable retVal = new Overridable();
                                retVal.mDataAndFlag = (int)temp;
                                return retVal;
                            }
                            // or equal to 0?
                            if(temp == 0)
                            {
                                return new Overridable();
                            }
                        }
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus() == true)
                    {
                        // The user-changed flag is set before the range check, so it is raised
                        // even when the entry falls outside the range.
                        LaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue = true;
                        string strVal = value.OverridableToInt().ToString();
                        // the cell has valid number range.
                        if (!(strVal.StrToDouble() < 0) && !(strVal.StrToDouble() > SynConstants.MAX_TWSC_PLATOON_RATIO))
                        {
                            LaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio 
                                = GrapHelpUnitUnit.OverrideData((int)Math.Round(strVal.StrToDouble(), MidpointRounding.AwayFromZero));
                        }
                        // we need to send default value to dll in this case, not the text behind.
                        else if (strVal.StrToDouble() < 0)
                        {
                            LaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio
                                = GrapHelpUnitUnit.OverrideData(0);
                        }
                        else if (strVal.StrToDouble() >= SynConstants.MAX_TWSC_PLATOON_RATIO)
                        {
                            LaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio
                               = GrapHelpUnitUnit.OverrideData(SynConstants.MAX_TWSC_PLATOON_RATIO);
                        }
                    }
                    NotifyPropertyChanged("");
                }
            }
        }
        
        /// <summary>
        /// Movement capacity text, built like PotCapacity except that no space follows the
        /// volume-exceeds-capacity symbol.
        /// </summary>
        public String MoveCapacity
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._movementCapacity >= 0)
                    {
                        double roundedCapacity = Math.Round(movementInfoStruct.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);
                        if (roundedCapacity < movementInfoStruct.Value._flowRate)
                        {
                            return (CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + roundedCapacity.ToString());
                        }
                        else if (movementInfoStruct.Value.isAllConflictingVolumeInPlatoon)
                        {
                            return (CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + roundedCapacity.ToString());
                        }
                        else
                        {
                            return (roundedCapacity.ToString());
                        }
                    }
                }
                return String.Empty;
            }
            set
            {
                return;
            }
        }
        
        /// <summary>
        /// Two-stage movement capacity, rounded and prefixed the same way as MoveCapacity.
        /// </summary>
        public String MoveCapacityTwoStage
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null)
                {
                    HCM7th_MovementInformationT? movementInfoStruct = GetMajorMinorMovementInfo();
                    
                    if (movementInfoStruct != null && movementInfoStruct.Value._movementCapacity_TwoStage >= 0)
                    {
                        double roundedCapacity = Math.Round(movementInfoStruct.Value._movementCapacity_TwoStage, 0, MidpointRounding.AwayFromZero);
                        if (roundedCapacity < movementInfoStruct.Value._flowRate)
                        {
                            return (CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + roundedCapacity.ToString());
                        }
                        else if (movementInfoStruct.Value.isAllConflictingVolumeInPlatoon)
                        {
                            return (CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + roundedCapacity.ToString());
                        }
                        else
                        {
                            return (roundedCapacity.ToString());
                        }
                    }
                }
                return String.Empty;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Approach control delay, shown once per approach on the prime direction's row. The
        /// special values are checked first: -2 shows the volume-exceeds-capacity symbol and -1 the
        /// undefined symbol. Delays above 300 get a prefix symbol and a space, so 312.46 reads as
        /// the symbol, then 312.5. Other values are rounded to one decimal.
        /// </summary>
        public String HCMApprControlDelay
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && Direction == Approach.FindPrimeDirection())
                {
                    HCM7th_ApproachInformationT? approachInfoStruct = GetMajorMinorApproachInfo();
                    if (approachInfoStruct != null)
                    {
                        if (approachInfoStruct.Value.controlDelay_approach == -2)
                        {
                            return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
                        }
                        if (approachInfoStruct.Value.controlDelay_approach == -1)
                        {
                            return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
                        }
                        if (approachInfoStruct.Value.controlDelay_approach > 300)
                        {
                            return (CommonConstants.SYMBOL_DELAY_EXCEEDS_300_SECONDS + " " + Math.Round(approachInfoStruct.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString());
                        }
                        return Math.Round(approachInfoStruct.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
                    }
                }
                return String.Empty;
            }
            set
            { return; }
        }

        /// <summary>
        /// Level of service is shown only for the two minor approaches; rows on major approaches
        /// read empty.
        /// </summary>
        public String HCMApprLOS
        {
            get
            {
                if (LaneGroup != null && HCMInPtrTWSC != null && Direction == Approach.FindPrimeDirection())
                {
                    string DOTApproachLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
                    if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
                    {
                        return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.levelOfService_approach.ToString();
                    }
                    else if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
                    {
                        return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.levelOfService_approach.ToString();
                    }
                }
                return String.Empty;
            }  

            set
            { return; }
        }

        /// <summary>
        /// Finds the approach result record whose name equals this approach's compass label,
        /// testing major 1, major 2, minor 1 and minor 2 in turn, and returns null when none
        /// matches. It reads HCMInPtrTWSC.Value without a null check, so callers test the field
        /// first.
        /// </summary>
        public HCM7th_ApproachInformationT? GetMajorMinorApproachInfo()
        {
            string DOTApproachLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
            
            if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }
            else if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (DOTApproachLabel == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }
            
            return null;
        }

        /// <summary>
        /// Picks the movement record within the matched approach by turning the lane group
        /// direction into its movement string. Only the U-turn, left, through and right strings map
        /// to a record; any other direction, or an approach with no match, gives null.
        /// </summary>
        public HCM7th_MovementInformationT? GetMajorMinorMovementInfo()
        {
            HCM7th_ApproachInformationT? nullApproachResult = GetMajorMinorApproachInfo();
            if (nullApproachResult != null)
            {
                // The direction's numeric value is one-based here, so enum value 1 reads the first
                // string.
                string DOTMovementString = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)Direction - 1];
                if (DOTMovementString == CommonConstants.LANE_MOVEMENT_U_TURN)
                {
                    return nullApproachResult.Value.movementU;
                }
                else if (DOTMovementString == CommonConstants.LANE_MOVEMENT_LEFT)
                {
                    return nullApproachResult.Value.movementLeft;
                }
                else if (DOTMovementString == CommonConstants.LANE_MOVEMENT_THRU)
                {
                    return nullApproachResult.Value.movementThru;
                }
                else if (DOTMovementString == CommonConstants.LANE_MOVEMENT_RIGHT)
                {
                    return nullApproachResult.Value.movementRight;
                }
            }
            return null;            
        }

        /// <summary>
        /// True when NetworkUnitUnit.NotAllowedForLightStatus reports false; setters use it to skip
        /// the write while still raising the notification.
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
        /// Refreshes the structure that the result properties read. Initialisation fills
        /// HCMInPtrTWSC from the node and returns the lane count the computation needs, so the two
        /// calls must run in this order. Nothing happens when no node is selected.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                int lanesAtCurrentSelectedNode = InitializeDataHCM7thTWSC(Node);
                ComputationHCM7thTWSC(lanesAtCurrentSelectedNode);                    
            }
        }

        #region HCM Calculation
        /// <summary>
        /// Casts the node to TCIntersection and lets the support routine fill HCMInPtrTWSC. An
        /// exception is passed to CommonExceptions.PrepareAndRaiseException at critical level. If
        /// control comes back, the count stays 0, which the computation then reports as missing
        /// movement information.
        /// </summary>
        private int InitializeDataHCM7thTWSC(TCNode currentNode)
        {
            int totalLaneCount = 0;
            try
            {
                totalLaneCount = HCM7th_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref HCMInPtrTWSC);
            }
            catch (Exception e)
            {                
                CommonExceptions.PrepareAndRaiseException(Network.project.ProjectModel, e.Message, "HCM7thTWSCMovementPresenter.InitializeDataHCM7thTWSC", TExceptionLevel.elCritical, "Main");
            }
                        
            return totalLaneCount;
        }

        /// <summary>
        /// Runs the two-way stop computation and returns the call's result. With zero lanes and
        /// bShowError set, it logs the missing-movement error and returns 0 without calling the
        /// computation; with bShowError cleared it goes ahead anyway.
        /// </summary>
        private int ComputationHCM7thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int dllCallRetVal = 0;
            if (totalLaneCount == 0 & bShowError)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_TWSC_NO_MOVEMENT_INFO);
                return dllCallRetVal;
            }

            // The node is fetched again by NodeId rather than reusing the node passed to
            // initialisation.
            TCNode currentNode = Network.NetNode(NodeId);
            
            try
            {
                 // An exception leaves dllCallRetVal at 0, so no computation error text is logged
                 // after it.
                 dllCallRetVal = HCM7th_TWSCSupport.CallTwoWayStopDLL((TCIntersection)currentNode, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception e)
            {                
                CommonExceptions.PrepareAndRaiseException(Network.project.ProjectModel, e.Message, "HCM7thTWSCMovementPresenter.ComputationHCM7thTWSC", TExceptionLevel.elCritical, "Main");               
            }

            // Only a result of 1 is treated as a computation error here, and its text is read from
            // the errorMessage field the computation left in HCMInPtrTWSC; other results are
            // returned without logging.
            if (dllCallRetVal == 1 & bShowError) {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.errorMessage));
                return dllCallRetVal;
            }

            return dllCallRetVal;            
        }
        #endregion // HCM Calculation

    }
}
