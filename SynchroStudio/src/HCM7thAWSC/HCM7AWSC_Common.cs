/*
 * Backs an editing form for one lane group and its approach at an all-way-stop intersection
 * analysed with the HCM 7th Edition method. Input edits (lanes and sharing, heavy vehicles, peak
 * hour factor, growth) are written through LaneGroup.SetData; the last three are written only when
 * CheckAllowedForLightStatus allows it. Approach results, and the opposing and conflicting
 * approach data, are read from HCMInPtr through GetApproachInformation, which searches again on
 * every property read. Getters fall back to 0 or an empty string when LaneGroup or Approach is
 * null, and the setters of display-only values do nothing.
 */
using System;
using SynchroStudio.Synchro;
using DevExpress.Mvvm;
using SynchroStudio.Models;
using SynchroStudio.Models.V12.Core;
using AdditionalClasses;
using HCM7thAWSCNodeEdit;
using GrapHelpUnit;
using SynTIAIntegrationDM;
using SynchroStudio.Models.V12.Controls;

namespace HCM7thAWSC
{
    public class HCM7thAWSCViewModel : PropFormViewModel
    {
        /// <summary>
        /// Input and result structure of the analysis, read through Value. GetApproachInformation
        /// dereferences it without a null check, so it must be assigned before any approach result
        /// property is read while Approach is set.
        /// </summary>
        public HCM7thInStructPtrAWSC HCMInPtr {  get; set; }

        /// <summary>
        /// The value is a list index that LGLanesAndShareFromIndex decodes into a lane count and
        /// two sharing flags; only the setter is overridden here.
        /// </summary>
        public override int LanesAndSharing 
        { 
            set
            {
                if (LaneGroup != null)
                {
                    bool shareLeft = false, shareThru = false;
                    DirectionEnum leftDirSharedFlag = DirectionEnum.LN_NONE, rightDirSharedFlag = DirectionEnum.LN_NONE;

                    int newLanesValue = LGLanesAndShareFromIndex(value, ref shareLeft, ref shareThru);

                    // More than four approaches is rejected before anything is written: the error
                    // is logged and the setter returns without raising NotifyPropertyChanged.
                    if (HCM7thAWSCUnit.GetTotalNumberOfApproachesAtTheIntersection(Node) > 4)
                    {
                        ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstants.CommonConstantsUnit.HCM7TH_TYP, "HCM 7th Edition methodology does not support more than four approaches");
                        return;
                    }

                    // The lane count and both neighbouring share flags are written between
                    // BeginTrans and EndTrans, so the three writes form one transaction.
                    Project.BeginTrans(true);
                    LaneGroup.SetData(newLanesValue, eLGItem.IT_LANE_GROUP_LANES);
                    {
                        // GetShareDirections gives the lane-group directions to the left and right
                        // of Direction; LN_NONE means there is no such neighbour, and that
                        // neighbour's flag is left untouched.
                        Approach.GetShareDirections(Direction, ref leftDirSharedFlag, ref rightDirSharedFlag);
                        // The right-side neighbour receives shareThru and the left-side one
                        // receives shareLeft, each stored as 0 or 1.
                        if (rightDirSharedFlag != DirectionEnum.LN_NONE)
                            Approach.lngrps[(int)rightDirSharedFlag].SetData(Convert.ToInt32(shareThru), eLGItem.IT_SHARED);

                        if (leftDirSharedFlag != DirectionEnum.LN_NONE)
                            Approach.lngrps[(int)leftDirSharedFlag].SetData(Convert.ToInt32(shareLeft), eLGItem.IT_SHARED);
                    }
                    Project.EndTrans();
                }
                else
                {
                    // Without a lane group, the index is stored on the approach as travel lanes
                    // plus one; for example, index 2 stores 3.
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Computed by SynTIAIntegrationDMUnit from the lane group on each read; the empty setter
        /// discards writes from the binding.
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
            set { }
        }

        /// <summary>
        /// Same pattern as FutureVolume, but for the future adjusted flow rate.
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
            set { }
        }

        /// <summary>
        /// Heavy vehicles are written only when CheckAllowedForLightStatus passes; the notification
        /// is raised even when the write is refused, so bound controls re-read the stored value.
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

        public int PHF
        {
            get
            {
                if (LaneGroup != null)
                {
                    // With an analysis period of 30 minutes or more, the displayed PHF is fixed at
                    // 100 while the stored value is left alone; for example, 15 minutes shows the
                    // stored factor and 60 shows 100.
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
        /// The growth factor follows the same gated write and notification as HV.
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
        /// Display-only lane count of the lane group; the setter ignores writes.
        /// </summary>
        public int NoLanes
        {
            get 
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mLaneGroupLanesNumber;
                }
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Shows the approach label only when GetApproachInformation finds a record, which happens
        /// just for the movement listed first on the approach; ApproachId is 1-based here.
        /// </summary>
        public string HCMApprData
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        return GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
                    }
                }
                return String.Empty;
            }
            set { }
        }
        public String HCMApprControlDelay
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        // Approach control delay is rounded to one decimal with midpoints away
                        // from zero; for example, 12.25 becomes 12.3.
                        return Math.Round(info.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        public String HCMApprLOS
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        return info.Value.levelOfService_approach.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        public String OppApproach
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        // Record names are stored as sbyte arrays and converted to text for
                        // display.
                        return DelphiFunctions.SbyteArrayToString(info.Value.ApproachRecordName_Opposing);
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }


        public String OppLanes
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        return info.Value.numberOfLanes_Opposing.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        public String OppLeftApproach
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        return DelphiFunctions.SbyteArrayToString(info.Value.ApproachRecordName_conflictingLeft);
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        public String OppLeftLanes
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        return info.Value.numberOfLanes_ConflictingLeft.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        public String OppRightApproach
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        return DelphiFunctions.SbyteArrayToString(info.Value.ApproachRecordName_conflictingRight);
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }
        public String OppRightLanes
        {
            get
            {
                if (Approach != null)
                {
                    HCM7thApproachInformation? info = GetApproachInformation();
                    if (info != null)
                    {
                        return info.Value.numberOfLanes_ConflictingRight.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// True unless NetworkUnitUnit.NotAllowedForLightStatus reports that edits are blocked;
        /// gates the HV, PHF and GrowthRate setters.
        /// </summary>
        public Boolean CheckAllowedForLightStatus()
        {
            return (!NetworkUnitUnit.NotAllowedForLightStatus());
        }

        /// <summary>
        /// Finds the approach record for the current approach and movement. The approach label
        /// (ApproachId is 1-based) and the movement string (Direction is 1-based) are joined into a
        /// key; for example, label A and movement M give AM.
        /// </summary>
        public HCM7thApproachInformation? GetApproachInformation()
        {
            var appr = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
            var movt = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)Direction - 1];
            string searchPattern = appr + movt;
            var nAppr = HCMInPtr.Value.IntersectionInformation.numberOfApproaches;
            for (int i = 0; i < nAppr; i++)
            {
                // Approaches are matched by record name against the label alone; the joined key is
                // then sought among that approach's movement records.
                if (appr == DelphiFunctions.SbyteArrayToString(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i].recordName))
                {
                    // The movement scan is bounded by the approach's numberOfLanes count.
                    int nMvts = HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes;
                    for (int j = 0; j < nMvts; j++)
                    {
                        if (DelphiFunctions.SbyteArrayToString(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i].movementsAtIntersection[j].recordName) == searchPattern)
                        {
                            // Only a match in the first movement slot returns the approach record.
                            // A match further down returns null, so approach results appear once
                            // per approach rather than on every movement's row.
                            if (j == 0)
                            {
                                return (HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i]);
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            // No matching approach or movement also yields null, and the callers then show an
            // empty string.
            return null;
        }
    }
}
