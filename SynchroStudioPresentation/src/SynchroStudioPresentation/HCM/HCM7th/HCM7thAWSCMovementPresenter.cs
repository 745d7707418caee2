// The HCM 7th edition's copy of HCM6thAWSCMovementPresenter, on the 7th edition's AWSC support and engine
// (SynchroStudio's HCM7thAWSCViewModel/HCM7thAWSCLaneViewModel use it).
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using System;
using System.Linq;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Movement rows of the same engine run. The General properties read and write the lane group's
    /// input data. The HCM Approach properties read approach-level results, which
    /// GetApproachInformation returns only for the row of the approach's first movement.
    /// </summary>
    public class HCM7thAWSCMovementPresenter : PropFormPresenter
    {
        #region HCM variables
        /// <summary>
        /// Filled by InitHCMDataAWSC and the engine during UpdateHCMCalcs; GetApproachInformation
        /// searches it by record name.
        /// </summary>
        public HCM7th_InStructPtrAWSC HCMInPtrAWSC = new HCM7th_InStructPtrAWSC();
        #endregion // HCM variables

        #region ** constructor
        public HCM7thAWSCMovementPresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
        }
        #endregion //constructor

        #region General
        /// <summary>
        /// Writes the lane count and the neighbouring lane groups' share flags within one
        /// BeginTrans/EndTrans pair. With no lane group, only the approach's travel-lane count is
        /// written, as value + 1, so 0 becomes 1.
        /// </summary>
        public override int LanesAndSharing
        {
            set
            {
                if (LaneGroup != null)
                {
                    bool canLTShare = false;
                    bool canRTShare = false;
                    DirectionEnum directionShareTo1 = 0;
                    DirectionEnum directionShareTo2 = 0;
                    // Returns the value stored as the lane-group lanes and sets canLTShare and
                    // canRTShare, which become the IT_SHARED flags written below.
                    int laneGroupLanesAndShareFromIndex = LGLanesAndShareFromIndex(value, ref canLTShare, ref canRTShare);

                    // Counted before BeginTrans: with too many approaches the error is logged and
                    // the setter returns, leaving the data unchanged and skipping the
                    // NotifyPropertyChanged at the end.
                    if (GetTotalNumberOfApproachesAtTheIntersection(this.Node) > SynConstants.MAX_HCM_AWSC_APPROACHES)
                    {
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_AWSC_TOO_MANY_APPROACHES);
                        return;
                    }

                    Network.BeginTrans(true);

                    LaneGroup.SetData(laneGroupLanesAndShareFromIndex, eLGItem.IT_LANE_GROUP_LANES);

                    // GetShareDirections leaves a DirectionEnum at 0 when there is no neighbour,
                    // and the matching flag write is then skipped.
                    Approach.GetShareDirections(Direction, ref directionShareTo1, ref directionShareTo2);

                    if (directionShareTo2 != 0)
                    {
                        //We dont know if LT from can be combined until after we check if LT + share to 2 is possible, so we do it here
                        Approach.lngrps[(int)directionShareTo2].SetData(System.Convert.ToInt32(canRTShare), eLGItem.IT_SHARED);
                    }

                    // canLTShare goes to the first share direction and canRTShare to the second;
                    // Convert.ToInt32 stores each flag as 1 or 0.
                    if (directionShareTo1 != 0)
                    {
                      Approach.lngrps[(int)directionShareTo1].SetData(System.Convert.ToInt32(canLTShare), eLGItem.IT_SHARED);
                    }

                    // Called before EndTrans, inside the same transaction pair as the lane and
                    // share writes.
                    SetNoThruData(value);

                    Network.EndTrans();
                }
                else
                {
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }

                // An empty property name follows the INotifyPropertyChanged convention for "all
                // properties changed", so every bound cell re-reads its value.
                NotifyPropertyChanged("");
            }
        }
        /// <summary>
        /// Read-only; the value comes from the TIA integration unit for this lane group.
        /// </summary>
        public int FutureVolume
        {
            get
            {
                if (LaneGroup != null)
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Once the analysis period reaches ANALYSIS_TIME_PHF_LIMIT minutes, the stored factor is
        /// ignored and PEAK_HOUR_FACTOR_MAX_INT is shown instead. The setter writes only when the
        /// light status allows it but notifies either way, so a refused edit is redrawn from the
        /// stored value.
        /// </summary>
        public int PHF
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (Network.networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                        return SynConstants.PEAK_HOUR_FACTOR_MAX_INT;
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
        /// <summary>
        /// Same guarded write as PHF: the growth factor is stored only when
        /// CheckAllowedForLightStatus is true, and the change notification is raised regardless.
        /// </summary>
        public int GrowthFactor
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
                    {
                        LaneGroup.SetData(value, eLGItem.itGrowth);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }
        public int AdjVol
        {
            get
            {
                if (LaneGroup != null)
                    return SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(LaneGroup);
                return 0;
            }
            set
            {
            }
        }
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
                    {
                        LaneGroup.SetData(value, eLGItem.itHeavyVehicles);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Read-only here; the lane count is changed through LanesAndSharing.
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
        #endregion // General

        #region HCM Approach
        /// <summary>
        /// Shown only on the row for which GetApproachInformation finds the approach, so each
        /// approach label appears once. ApproachId is 1-based here; 0 would give index -1.
        /// </summary>
        public string HCMApprData
        {
            get
            {
                if (Approach != null)
                {
                    if (this.GetApproachInformation() != null)
                        return GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
                }
                return string.Empty;
            }
            set
            {

            }
        }
        /// <summary>
        /// Each approach getter repeats the search in GetApproachInformation. The record names are
        /// sbyte arrays converted to strings.
        /// </summary>
        public string OppApproach
        {
            get
            {
                if (Approach != null)
                {
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                        return DelphiFunctions.SbyteArrayToString(ApproachInfo.Value.ApproachRecordName_Opposing);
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
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                        return ApproachInfo.Value.numberOfLanes_Opposing.ToString();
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
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                        return DelphiFunctions.SbyteArrayToString(ApproachInfo.Value.ApproachRecordName_conflictingLeft);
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
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                        return ApproachInfo.Value.numberOfLanes_ConflictingLeft.ToString();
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
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                        return DelphiFunctions.SbyteArrayToString(ApproachInfo.Value.ApproachRecordName_conflictingRight);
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
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                        return ApproachInfo.Value.numberOfLanes_ConflictingRight.ToString();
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
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                        return AWSCCommon.CheckForNegControlDelay(ApproachInfo.Value.controlDelay_approach, 1);
                }
                return string.Empty;
            }
            set
            {
            }
        }
        /// <summary>
        /// A negative approach delay shows "-" instead of the engine's LOS letter.
        /// </summary>
        public string HCMApprLOS
        {
            get
            {
                if (Approach != null)
                {
                    var ApproachInfo = GetApproachInformation();
                    if (ApproachInfo != null)
                    {
                        if (ApproachInfo.Value.controlDelay_approach < 0)
                        {
                            return "-";
                        }
                        else
                            return ApproachInfo.Value.levelOfService_approach.ToString();
                    }
                }
                return string.Empty;
            }
            set
            {
            }
        }

        #endregion // HCM Approach

        /// <summary>
        /// Counts the legs 1 to 9 that have both a non-zero adjacent node id and an approach
        /// object; a leg with only one of the two is not counted.
        /// </summary>
        public static int GetTotalNumberOfApproachesAtTheIntersection(TCNode @int)
        {
            int nApproaches;
            nApproaches = 0;
            for (int i = 1; i <= 9; i++)
            {
                if ((@int.GetAdjacentNodeId(i) != 0) && @int.GetApproach(i) != null)
                    nApproaches++;
            }
            return nApproaches;
        }
        /// <summary>
        /// The PHF, growth and heavy-vehicle setters write only while this returns true.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !(NetworkUnitUnit.NotAllowedForLightStatus());
        }
        /// <summary>
        /// Unlike the lane presenter, this keeps the base class's combo refresh.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();            
        }

        /// <summary>
        /// Each presenter fills its own HCMInPtrAWSC, so running the computation here does not
        /// change a lane presenter's results.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                ComputeAWSCHCMData();
            }
        }
        /// <summary>
        /// Order matters: initialize, set the analysis period, run the engine, then inspect the
        /// init result and the compliance status. The engine runs even when initialization returned
        /// FALSE; in that case the error is logged and isIntersectionCompliant is set to 4
        /// afterwards.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
            int result;
            string errorMssg = String.Empty;
            TCNode node = this.Network.NetNode(this.NodeId);

            result = CommonConstants.NOERROR;
            if (node == null)
            {
                return result;
            }
            int initStructResult = this.InitHCMDataAWSC(node);
            HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = Network.networkScenario.mAnalysisPeriodMins;
            result = HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtrAWSC.Value);
            if (initStructResult == CommonConstants.FALSE)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_AWSC_NO_MOVEMENT_INFO);
                HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else if (HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
            {
                // Status 2 is the only positive value that reaches the error log; other positive
                // values read the message and drop it.
                errorMssg = DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.errorMessage);
                if (HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
                {
                    Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, errorMssg);
                }
            }
            return result;
        }
        /// <summary>
        /// The node must be a TCIntersection or the cast throws; HCMInPtrAWSC is passed by ref so
        /// the support object can fill or replace it.
        /// </summary>
        private int InitHCMDataAWSC(TCNode int2)
        {
            int result = 0;
            var init = new HCM7th_AWSCSupport();
            try
            {
                result = init.InitializeIntersectionData((TCIntersection)int2, ref HCMInPtrAWSC);
            }
            finally
            {
                init = null;
            }
            return result;
        }

        /// <summary>
        /// The movement name is the approach label from ApproachId - 1 plus the direction label
        /// from Direction - 1. The approach is returned only when that movement sits at j = 0 in an
        /// approach whose record name matches. A match at j = 1 returns null at once without
        /// searching further, and no match also returns null. ApproachId and Direction must both be
        /// at least 1.
        /// </summary>
        public HCM7th_ApproachInformation? GetApproachInformation()
        {
            string approachLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
            string directionLabel = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)Direction - 1];
            string movementLabel = approachLabel + directionLabel;
            for (int i = 0, numberOfApproaches = HCMInPtrAWSC.Value.IntersectionInformation.numberOfApproaches; i <= numberOfApproaches - 1; i++)
            {
                var test = DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].recordName);
                if (approachLabel == test)
                {
                    // Movements are scanned only up to numberOfLanes, so a movement stored beyond
                    // that count is never matched.
                    for (int j = 0, numberOfLanes = HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes; j < numberOfLanes; j++)
                    {
                        if (DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].movementsAtIntersection[j].recordName) == movementLabel)
                        {
                            if (j == 0)
                                return HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i];
                            else
                                return null;
                        }
                    }
                }
            }
            return null;
        }
    }
}
