/*
 * A property-form view model for one lane group of an all-way-stop intersection. It reads inputs
 * from the project's lane group and approach, and approach-level HCM 6th results from the HCMInPtr
 * structure. The LanesAndSharing setter writes lane counts and neighbour sharing flags inside one
 * project transaction, and stops when the intersection has more than four approaches. The HV, PHF
 * and GrowthRate setters write only when CheckAllowedForLightStatus passes. The computed getters
 * all go through GetApproachInformation, so HCMInPtr must be assigned before any of them runs.
 */
using HCM6thAWSCNodeEdit;
using Synchro;
using SynchroStudio.Synchro;
using System;
using SynchroStudio.Models.V12.Core;
using GrapHelpUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using AdditionalClasses;

namespace HCM6thAWSC
{
    public class HCM6thAWSCViewModel : PropFormViewModel
    {
        
        /// <summary>
        /// Setter only. With a lane group, value is a combo index that LGLanesAndShareFromIndex
        /// decodes into a lane bitmask plus left and right sharing flags. Without one, value + 1
        /// becomes the approach's travel lanes, so index 0 stores 1 lane and index 2 stores 3.
        /// </summary>
        public override int LanesAndSharing
        {
            set
            {
                if (LaneGroup != null)
                {
                    // These flags start false, so any flag the decoder leaves unset is written as
                    // not shared.
                    bool LFShared = false;
                    bool RFShared = false;
                    DirectionEnum LeftDir = DirectionEnum.LN_NONE;
                    DirectionEnum RightDir = DirectionEnum.LN_NONE;
                    int LGwSharingBitMask = LGLanesAndShareFromIndex(value, ref LFShared, ref RFShared);
                    // The check runs before BeginTrans, so the early return opens no transaction,
                    // changes nothing and raises no property change.
                    if (HCM6thAWSCUnit.GetTotalNumberOfApproachesAtTheIntersection(Node) > 4)
                    {
                        ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstants.CommonConstantsUnit.HCM6TH_TYP, "HCM 6th Edition methodology does not support more than four approaches");
                        return;
                    }
                    // The three SetData calls below sit between BeginTrans and EndTrans so they
                    // are applied as one change; an exit between them would leave the transaction
                    // open.
                    Project.BeginTrans(true);
                    LaneGroup.SetData(LGwSharingBitMask, eLGItem.IT_LANE_GROUP_LANES);
                    // The sharing flags belong to the neighbouring lane groups on either side of
                    // this direction, not to this lane group. A side that comes back as LN_NONE
                    // has no neighbour, and its flag is skipped.
                    Approach.GetShareDirections(Direction, ref LeftDir, ref RightDir);
                    if (RightDir != DirectionEnum.LN_NONE)
                    {
                        // Convert.ToInt32 turns the bool into 1 for shared and 0 for not shared.
                        Approach.lngrps[(int)RightDir].SetData(Convert.ToInt32(RFShared), eLGItem.IT_SHARED);
                    }
                    if (LeftDir != DirectionEnum.LN_NONE)
                    {
                        Approach.lngrps[(int)LeftDir].SetData(Convert.ToInt32(LFShared), eLGItem.IT_SHARED);
                    }
                    Project.EndTrans(default(SetOf<EFlagsEnum>));
                }
                else
                {
                    // Without a lane group there is no sharing to decode, so only the approach
                    // lane count is stored.
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }
                NotifyPropertyChanged();
            }
        }

       

        /// <summary>
        /// Holds the computed HCM results that the HCM getters read; it stays null until a caller
        /// assigns it.
        /// </summary>
        public HCM6thAWSCNodeEdit.HCM6thInStructPtrAWSC HCMInPtr { get; set; } = null;

        /// <summary>
        /// Read-only in effect, because the setter discards its value. The getter returns 0 when no
        /// lane group is selected.
        /// </summary>
        public int FutureVolume
        {
            get
            {
                if (LaneGroup != null)
                    return SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Like FutureVolume, this is display-only, and the value comes from the future adjusted
        /// flow rate.
        /// </summary>
        public int AdjVol
        {
            get
            {
                if (LaneGroup != null)
                    return SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(LaneGroup);
                return 0;
            }
            set
            {

            }
        }

       

        /// <summary>
        /// When light status forbids edits, the value is dropped but the change is still raised, so
        /// bound views re-read the stored figure.
        /// </summary>
        public int HV
        {
            get
            {
                if (LaneGroup != null)
                    return LaneGroup.laneGroupScenario.mHeavyVehicles;
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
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
                    // For analysis periods of 30 minutes or more, 100 is shown regardless of the
                    // stored factor. A 60-minute period shows 100, while a 15-minute period shows
                    // mPeakHourFactor.
                    if(Project.ActiveNetwork.networkScenario.mAnalysisPeriodMins >= 30)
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
                        LaneGroup.SetData(value, eLGItem.itPhf);
                    NotifyPropertyChanged();
                }
            }
        }

        public int GrowthRate
        {
            get
            {
                if (LaneGroup != null)
                    return LaneGroup.laneGroupScenario.growthFactor;
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckAllowedForLightStatus())
                        LaneGroup.SetData(value, eLGItem.itGrowth);
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The lane count comes from the lane group; the empty setter ignores edits.
        /// </summary>
        public int NoLanes
        {
            get
            {
                if (LaneGroup != null)
                    return LaneGroup.mLaneGroupLanesNumber;
                return 0;
            }
            set
            {
            }
        }

        #region HCM Computed Values
        /// <summary>
        /// The label is returned only when GetApproachInformation finds a matching record, so lane
        /// groups without one show an empty string. ApproachId is 1-based here.
        /// </summary>
        public string HCMApprData
        {
            get
            {
                
                if (Approach != null)
                {
                    if(GetApproachInformation() != null)                   
                        return APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
                }
                return string.Empty;
            }
            set
            {

            }
        }

        public string HCMApprControlDelay
        {
            get
            {
                if (Approach != null)
                {
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();
                    if (approachInfo != null)
                        return Math.Round(approachInfo.Value.controlDelay_approach, 1, MidpointRounding.AwayFromZero).ToString();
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
                if (Approach != null)
                {
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();
                    if (approachInfo != null)
                        return approachInfo.Value.levelOfService_approach.ToString();
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public string OppApproach
        {
            get
            {
                if (Approach != null)
                {                    
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();
                    if (approachInfo != null)
                        return DelphiFunctions.SbyteArrayToString(approachInfo.Value.ApproachRecordName_Opposing);
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public string OppLanes
        {
            get
            {
                if (Approach != null)
                {
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();
                    if (approachInfo != null)
                        return approachInfo.Value.numberOfLanes_Opposing.ToString();
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public string OppLeftApproach
        {
            get
            {
                if (Approach != null)
                {
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();
                    if (approachInfo != null)
                        return DelphiFunctions.SbyteArrayToString(approachInfo.Value.ApproachRecordName_conflictingLeft);
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public string OppLeftLanes
        {
            get
            {
                if (Approach != null)
                {
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();                    
                    if (approachInfo != null)
                        return approachInfo.Value.numberOfLanes_ConflictingLeft.ToString();
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public string OppRightApproach
        {
            get
            {
                if (Approach != null)
                {
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();
                    if (approachInfo != null)
                        return DelphiFunctions.SbyteArrayToString(approachInfo.Value.ApproachRecordName_conflictingRight);
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public string OppRightLanes
        {
            get
            {
                if (Approach != null)
                {
                    HCM6thApproachInformation? approachInfo = GetApproachInformation();
                    if (approachInfo != null)                   
                        return approachInfo.Value.numberOfLanes_ConflictingRight.ToString();
                }
                return string.Empty;
            }
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// Gates every input setter in this class; it is true when NetworkUnitUnit reports the
        /// current light status does not forbid the change.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// The method builds the approach label from ApproachId - 1 and appends the direction
        /// string at (int)Direction - 1 to form the movement name. It then scans the approaches in
        /// HCMInPtr for the label and scans that approach's movements for the name. It returns the
        /// approach record only when the name is the first movement; a match at a later position
        /// returns null at once. For movements [label+A, label+B], direction A gets the record and
        /// B gets null, so only one lane group per approach shows approach results.
        /// </summary>
        public HCM6thApproachInformation? GetApproachInformation()
        {
            string line2 = APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
            string line4 = SIM_DIRECTION_STRINGS[(int)Direction - 1];
            string line3 = line2 + line4;
            for (int i = 0; i < HCMInPtr.Value.IntersectionInformation.numberOfApproaches; ++i)
            {
                string approachName = DelphiFunctions.SbyteArrayToString(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i].recordName);
                if (line2 == approachName)
                {
                    // The movement loop is bounded by the approach's numberOfLanes.
                    for (int j = 0; j < HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes; ++j)
                    {
                        string approachLaneName = DelphiFunctions.SbyteArrayToString(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i].movementsAtIntersection[j].recordName);
                        if (approachLaneName == line3)
                        {
                            if (j == 0)
                            {                                
                                return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[i];
                            }
                                
                            // If the label matched but no movement name did, the outer loop keeps
                            // scanning the remaining approaches before reaching the final null.
                            return null;
                        }
                    }
                }
            }
            return null;
        }

       
    }
}
