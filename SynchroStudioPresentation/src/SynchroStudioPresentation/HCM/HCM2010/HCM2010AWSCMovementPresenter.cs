/*
 * Backs the movement property form of an all-way-stop intersection. Editable lane-group inputs
 * such as lanes and sharing, peak hour factor, growth and heavy vehicles are written through
 * SetData on the lane group. Read-only approach results come from the HCM 2010 struct.
 * UpdateHCMCalcs fills that struct from the network node and runs the all-way-stop routine on it.
 * GetApproachInformation then finds this movement's approach record by name, and each approach
 * getter calls it anew. Setters raise a change for all properties, so the form re-reads everything
 * after an edit.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010AWSCMovementPresenter : PropFormPresenter
    {
        /// <summary>
        /// Shared input and result struct, refreshed only by UpdateHCMCalcs; the approach getters
        /// search it on each read.
        /// </summary>
        public HCM2010_InStructPtrAWSC HCMInPtrAWSC = new HCM2010_InStructPtrAWSC();

        public HCM2010AWSCMovementPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        #region Presentation of TCModel Data

        /// <summary>
        /// Value is a combo index. With a lane group, it is decoded into a lane-group code and two
        /// sharing flags, and the new layout is applied inside one network transaction. Without a
        /// lane group, it sets the approach's travel lanes to value + 1, so index 0 means one lane.
        /// </summary>
        public override int LanesAndSharing
        {
            set 
			{
				if (LaneGroup != null)
				{
					bool that = false;
					bool thisLeft = false;
					DirectionEnum thisDir = DirectionEnum.LN_NONE;
					DirectionEnum shareDir = DirectionEnum.LN_NONE;
					int lgCode = LGLanesAndShareFromIndex(value, ref that, ref thisLeft);

                    // Checked before BeginTrans, so refusing an intersection with more than
                    // MAX_HCM_AWSC_APPROACHES approaches leaves no open transaction; the return
                    // also skips the change notification below.
                    if (GetTotalNumberOfApproachesAtTheIntersection(Node) > SynConstants.MAX_HCM_AWSC_APPROACHES)
                    {
                        ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_AWSC_TOO_MANY_APPROACHES);
                        return;
                    }
					((TCNetwork)Network).BeginTrans(true);
					LaneGroup.SetData(lgCode, eLGItem.IT_LANE_GROUP_LANES);
					// Finds the lane groups that share with this direction on either side; LN_NONE
					// means there is none, and that side is left untouched.
					Approach.GetShareDirections(Direction,  ref thisDir,  ref shareDir);
					if (shareDir != DirectionEnum.LN_NONE)
						{
						// The shared-side group gets thisLeft and the this-side group gets that,
						// each converted to 1 or 0 for IT_SHARED.
						Approach.lngrps[(int)shareDir].SetData(Convert.ToInt32(thisLeft), eLGItem.IT_SHARED);
						}
				   
					if (thisDir != DirectionEnum.LN_NONE)
						{
						Approach.lngrps[(int)thisDir].SetData(System.Convert.ToInt32(that), eLGItem.IT_SHARED);
						}
            
					// Runs inside the transaction, after the lane count and sharing flags are set.
					SetNoThruData(value);
					((TCNetwork)Network).EndTrans();
					}
				else
					{
					Approach.SetData((value + 1), eAprItem.IT_TRAVEL_LANES);
					}
                // An empty property name reports every property as changed, so the form refreshes
                // all bound fields.
                NotifyPropertyChanged(""); 
			}
        }
     
        /// <summary>
        /// Read from the TIA integration helper; writes are ignored.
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
            {
            }
        }
		
		/// <summary>
		/// When the analysis period reaches ANALYSIS_TIME_PHF_LIMIT minutes, the stored factor is
		/// ignored and PEAK_HOUR_FACTOR_MAX_INT is shown instead; without a lane group the value is
		/// 0.
		/// </summary>
		public int PHF
        {
            get
            {
                if (LaneGroup != null)
                {
                    if (((TCNetwork)Network).networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        return SynConstants.PEAK_HOUR_FACTOR_MAX_INT;
                    }
                    return LaneGroup.laneGroupScenario.mPeakHourFactor;
                }
                return 0;
            }
            // Applied only when CheckAllowedForLightStatus allows it, but the notification is
            // raised either way, so a refused edit is redrawn from the unchanged stored value.
            // GrowthFactor and HV follow the same pattern.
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
        /// Future adjusted flow rate, from the same helper as FutureVolume; writes are ignored.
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
            {
            }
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
        /// Lane count of the lane group; writes are ignored, and LanesAndSharing is the property
        /// that changes the lanes.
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
        #endregion
        #region Convenience methods
        
        /// <summary>
        /// Label at APPROACH_WORLD_POINT_LABELS[ApproachId - 1], shown only when the struct holds a
        /// matching record; ApproachId 1 reads the first label.
        /// </summary>
        public string HCMApprData
        {
            get
            {
                if (Approach != null)
                {
                    if (GetApproachInformation().HasValue)
                    {
                        return GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId-1];
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// This and the getters below each run GetApproachInformation again and read one field of
        /// the returned copy; names are converted from the struct's sbyte buffers.
        /// </summary>
        public string OppApproach
        {
            get
            {
                if (Approach != null)
                {
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        return DelphiFunctions.SbyteArrayToString(data.Value.ApproachRecordName_Opposing);
                    }
                }
                return String.Empty;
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
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        return data.Value.numberOfLanes_Opposing.ToString();
                    }
                }
                return String.Empty;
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
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        return DelphiFunctions.SbyteArrayToString(data.Value.ApproachRecordName_conflictingLeft);
                    }
                }
                return String.Empty;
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
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        return data.Value.numberOfLanes_ConflictingLeft.ToString();
                    }
                }
                return String.Empty;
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
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        return DelphiFunctions.SbyteArrayToString(data.Value.ApproachRecordName_conflictingRight);
                    }
                }
                return String.Empty;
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
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        return data.Value.numberOfLanes_ConflictingRight.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Approach delay with 1 decimal, formatted through CheckForNegControlDelay.
        /// </summary>
        public string HCMApprControlDelay
        {
            get
            {
                if (Approach != null)
                {
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        return AWSCCommon.CheckForNegControlDelay(data.Value.controlDelay_approach, 1);
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// A negative approach control delay shows "-" instead of the stored level of service.
        /// </summary>
        public string HCMApprLOS
        {
            get
            {
                if (Approach != null)
                {
                    var data = GetApproachInformation();
                    if (data.HasValue)
                    {
                        if (data.Value.controlDelay_approach < 0)
                        {
                            return "-";
                        }
                        return data.Value.levelOfService_approach.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }
        
        #endregion

        /// <summary>
        /// Counts the approach slots 1 through 9 that have both a non-zero adjacent node id and an
        /// approach object; a slot with only one of these is not counted. It dereferences intsec,
        /// so a null node throws NullReferenceException.
        /// </summary>
        public static int GetTotalNumberOfApproachesAtTheIntersection(TCNode intsec)
        {
            int result = 0;
            for (int i = 1; i <= 9; i++)
            {
                if (intsec.GetAdjacentNodeId(i) != 0 && intsec.GetApproach(i) != null)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// True unless NotAllowedForLightStatus reports otherwise; it gates every input setter
        /// here.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        #region Override

        /// <summary>
        /// Defers entirely to the base implementation.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();
        }

        #endregion
        #region Methods

        /// <summary>
        /// Recalculates into this presenter's own struct; does nothing without a node and discards
        /// the returned code.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                ComputeAWSCHCMData();
            }
        }

        /// <summary>
        /// Looks up the node, fills the struct, writes the analysis period, runs the DLL in place
        /// and logs. If initialization returned 0, it logs missing movement information and sets
        /// isIntersectionCompliant to 4 after the DLL has run. Otherwise a positive code reads the
        /// DLL's message, and only code 2 logs it. Returns the DLL code, or 0 when the node is
        /// missing.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
	        //variables
	        int result;
	        string hcmErrorMessage = String.Empty;

	        result = 0;

            TCNode pUseNode = ((TCNetwork)Network).NetNode(NodeId);
            if (pUseNode == null)
            {
                return result;
            }
	        //Setup Hcm Data Input
            int res = InitHCMDataAWSC(pUseNode);

	        HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((TCNetwork)Network).networkScenario.mAnalysisPeriodMins;

        	//run DLL
	        result = HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtrAWSC.Value);

            if (res == 0)
            {
                ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_AWSC_NO_MOVEMENT_INFO);
                HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else if (HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
            {
                hcmErrorMessage = DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.errorMessage);

                if (HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
                {
                    ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, hcmErrorMessage);
                }
            }
            return result;
        }
        
        /// <summary>
        /// A new helper per call fills the struct; the node must be a TCIntersection or the cast
        /// throws, and the ref argument lets the helper replace the wrapper.
        /// </summary>
        private int InitHCMDataAWSC(TCNode intsec)
        {
            int result;
            var awsc = new HCM2010_AWSCSupport();
            try
            {
                result = awsc.InitializeIntersectionData((TCIntersection)intsec, ref HCMInPtrAWSC);
            }
            finally
            {
                awsc = null;
            }
            return result;
        }

        /// <summary>
        /// Builds the key as approach label plus direction string and finds the approach whose
        /// recordName equals the label. It then compares that approach's movement names for the
        /// key. The approach is returned only when the match is the first movement (j == 0); a
        /// match at a later slot yields null, and a failed scan moves on to the next approach. The
        /// result is a copy of the struct, so changing it leaves HCMInPtrAWSC untouched.
        /// </summary>
        public HCM2010_ApproachInformation? GetApproachInformation()
        {
            // Both tables are indexed at one less than ApproachId and the integer value of
            // Direction, so a value of 1 maps to index 0.
            string approachname = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
            string dirname = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)Direction - 1];
            string searchmatch = approachname + dirname;

            int num_apps = HCMInPtrAWSC.Value.IntersectionInformation.numberOfApproaches;
            for (int i = 0; i <= num_apps - 1; i++)
            {
                var record_name = DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.IntersectionInformation.
                    approachesAtIntersection[i].recordName);
                if (approachname == record_name)
                {
                    // The loop bound is the approach's lane count, so only that many movement
                    // records are compared.
                    for (int j = 0, j_max = HCMInPtrAWSC.Value.IntersectionInformation.
                        approachesAtIntersection[i].numberOfLanes; j < j_max; j++)
                    {
                        if (DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.IntersectionInformation.
                        approachesAtIntersection[i].movementsAtIntersection[j].recordName) == searchmatch)
                        {
                            if (j == 0)
                            {
                                return HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i];
                            }
                            return null;
                        }
                    }
                }
            }

            return null;
        }
        #endregion        
    }
}
