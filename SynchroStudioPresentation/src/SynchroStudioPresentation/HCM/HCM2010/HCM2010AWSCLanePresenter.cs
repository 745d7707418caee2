/*
 * Exposes one lane of an all-way-stop intersection's HCM 2010 results to a property form, as
 * display strings and numbers. UpdateHCMCalcs fills the shared input struct from the network node
 * and sets the analysis period. It then calls HCM_AllWayStopControl on that struct by reference
 * and logs any problems. Every getter reads
 * approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId] back from the same
 * struct, and all setters discard writes. Capacity caches a rounded capacity that the v/c ratio
 * and level-of-service getters divide by, so Capacity must be read before them to reflect the
 * latest run.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010AWSCLanePresenter : PropFormPresenter
    {
        /// <summary>
        /// Input and result struct shared by the calculation and every getter. The DLL call writes
        /// its results into Value, so the getters show whatever the last ComputeAWSCHCMData left
        /// there. It is created at construction, so the null checks below only matter if it is
        /// reassigned, for example through the ref passed to InitializeIntersectionData.
        /// </summary>
        public HCM2010_InStructPtrAWSC HCMInPtrAWSC = new HCM2010_InStructPtrAWSC();

        public HCM2010AWSCLanePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }
        
        #region Presenter Properties

        /// <summary>
        /// Index of the lane within lanesAtIntersection of the approach picked by ApproachId; every
        /// lane getter uses both indices.
        /// </summary>
        public int IntersectionLaneId { get; set; }

		/// <summary>
		/// Left-turn share as a whole percentage: the proportion is scaled by 100 and rounded half
		/// away from zero, so 0.125 gives 12.5, then 13, shown as "13%". The thru and right getters
		/// below do the same with their own proportions.
		/// </summary>
		public string ApproachLanePercLeft
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return Math.Round(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .proportionOfLeftTurningVehicles * 100, 0, MidpointRounding.AwayFromZero) + "%";
                }
                return String.Empty;
            }
            set { }
        }

        public string ApproachLanePercThru
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return Math.Round(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .proportionOfThruVehicles * 100, 0, MidpointRounding.AwayFromZero) + "%";
                }
                return String.Empty;
            }
            set { }
        }
        
        public string ApproachLanePercRight
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return Math.Round(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .proportionOfRightTurningVehicles * 100, 0, MidpointRounding.AwayFromZero) + "%";
                }
                return String.Empty;
            }
            set { }
        }
        
        /// <summary>
        /// Constant; shows STRING_STOP whatever the lane, and writes are ignored.
        /// </summary>
        public string SignControl
        {
            get
            {
                return CommonConstants.STRING_STOP;
            }
            set { }
        }
        
        /// <summary>
        /// Total lane volume as stored by the calculation, used as the base for the per-movement
        /// volumes below.
        /// </summary>
        public int VolumeLane
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId]
                            .lanesAtIntersection[IntersectionLaneId].volume;
                }
                return 0;
            }
            set { }
        }

        /// <summary>
        /// Lane volume times left-turn proportion, rounded half away from zero and cast to int: 250
        /// × 0.25 = 62.5 gives 63. Each movement is rounded on its own, so with 0.25/0.25/0.5 on
        /// 250 vehicles left, thru and right sum to 251 rather than VolumeLane.
        /// </summary>
        public int VolumeLaneLeft
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return (int)Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume
                        * HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfLeftTurningVehicles, 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }

        public int VolumeLaneThru
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return (int)Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume
                        * HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfThruVehicles, 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }

        public int VolumeLaneRight
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return (int)Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume
                        * HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfRightTurningVehicles, 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set { }
        }

        /// <summary>
        /// Unrounded flow rate; HCMLaneVCRatio and HCMLaneLOS round it to a whole number before
        /// dividing by the cached capacity.
        /// </summary>
        public double LaneFlowRate
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                        .laneFlowRate;
                }
                return 0d;
            }
            set { }
        }
        
        /// <summary>
        /// The geometry group is read per approach, so every lane of one approach shows the same
        /// code string.
        /// </summary>
        public string GeoGroup
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return AWSCCommon.GetGeometryCodeString(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].GeometryGroupCode);
                }
                return String.Empty;
            }
            set { }
        }

        /// <summary>
        /// This and the later result getters each hand the lane's initial departure headway to
        /// CheckForNegHeadway, together with the value to show and a decimal count (3 here). The
        /// same headway value therefore governs how every lane result is displayed.
        /// </summary>
        public string DegUtilizationX
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return AWSCCommon.CheckForNegHeadway(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .initialDepartureHeadway,
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .degreeOfUtilization, 3, false);                
                }
                return String.Empty;
            }
            set { }
        }
        
        /// <summary>
        /// Passes the headway both as the value checked and as the value shown.
        /// </summary>
        public string DepartureHW
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return AWSCCommon.CheckForNegHeadway(
                                HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                                    .initialDepartureHeadway,
                                HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                                    .initialDepartureHeadway, 3, false);
                }
                return String.Empty;
            }
            set { }
        }

        /// <summary>
        /// Shows "-" when the initial departure headway is negative, and otherwise Yes or No from
        /// the convergence flag. The sign test comes first, so for such a lane the flag is not
        /// shown.
        /// </summary>
        public string Convergance
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    if (HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                        .initialDepartureHeadway < 0)
                    {
                        return "-";
                    }
                    return HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                               .flagForConvergence ? CommonConstants.STRING_YES : CommonConstants.STRING_NO;
                }
                return String.Empty;
            }
            set { }
        }

        /// <summary>
        /// Lane capacity rounded half away from zero, refreshed only when the Capacity getter runs.
        /// It stays 0 until then, which sends HCMLaneVCRatio and HCMLaneLOS to their non-division
        /// branches.
        /// </summary>
        private double CapacityVal;

        public string Capacity
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    // The rounded capacity is cached before formatting; the string returned below
                    // is built from the unrounded capacity with 0 decimals.
                    CapacityVal = Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId]
                            .lanesAtIntersection[IntersectionLaneId].capacity, 0, MidpointRounding.AwayFromZero);
                    return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId]
                            .lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId]
                            .lanesAtIntersection[IntersectionLaneId].capacity, 0, false);
                }
                return String.Empty;
            }
            set { }
        }
        
        public string ServiceTime
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return AWSCCommon.CheckForNegHeadway(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .initialDepartureHeadway,
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .serviceTime, 3, false);
                }
                return String.Empty;
            }
            set { }
        }

        /// <summary>
        /// Volume-to-capacity ratio from the whole-number flow rate over the cached capacity: a
        /// flow of 412.6 rounds to 413, and a capacity of 500 gives 0.826, shown with 3 decimals.
        /// With no positive cached capacity it returns "-" for a negative headway and an empty
        /// string otherwise.
        /// </summary>
        public string HCMLaneVCRatio
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    if (CapacityVal > 0)
                    {
                    return AWSCCommon.CheckForNegHeadway(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .initialDepartureHeadway,
                                Math.Round(LaneFlowRate, 0, MidpointRounding.AwayFromZero) / CapacityVal, 3, false);
                    }
                    if (HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .initialDepartureHeadway < 0)
                    {
                        return "-";
                    }
                }
                return String.Empty;
            }
            set { }
        }

        /// <summary>
        /// Control delay with 1 decimal. HCMLaneLOS compares this string with
        /// SYMBOL_COMPUTATION_UNDEFINED, so it reads this getter on every call.
        /// </summary>
        public string HCMControlDelay
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return AWSCCommon.CheckForNegHeadway(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                                .initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                                .controlDelay, 1, true);
                }
                return String.Empty;
            }
            set { }
        }

        /// <summary>
        /// Returns a dash when the control delay string is the undefined symbol, and "F" when the
        /// rounded flow over the cached capacity exceeds 1 (520 / 500 = 1.04). Otherwise it returns
        /// the lane's computed level. With no positive cached capacity it yields an empty string,
        /// even when the struct holds a level.
        /// </summary>
        public string HCMLaneLOS
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    if (HCMControlDelay == CommonConstants.SYMBOL_COMPUTATION_UNDEFINED)
                    {
                        return CommonConstants.SYMBOL_DASH;
                    }
                    if (CapacityVal > 0)
                    {
                    return Math.Round(LaneFlowRate, 0, MidpointRounding.AwayFromZero)/CapacityVal > 1
                        ? "F"
                        : HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                            .levelOfService_lane.ToString();
                    }
                }
                return String.Empty;
            }
            set { }
        }

        /// <summary>
        /// 95th percentile queue taken from queueLength, with 1 decimal, subject to the same
        /// headway check.
        /// </summary>
        public string HCM95thPercQue
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    return AWSCCommon.CheckForNegHeadway(
                        HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                                .initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId]
                                .queueLength, 1, false);
                }
                return String.Empty;
            }
            set { }
        }

        #endregion
        
        #region Override

        /// <summary>
        /// Empty override, so the base implementation is not run for this presenter.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// Recalculation entry point; it does nothing without a node and discards the code returned
        /// by ComputeAWSCHCMData.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                ComputeAWSCHCMData();
            }
        }

        /// <summary>
        /// Steps run in a fixed order: look up the node by NodeId, fill the input struct, set the
        /// analysis period, call the DLL on the struct in place, then log. Returns the DLL's code,
        /// or 0 when the node is not found.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
	        //variables
	        int result;
	        string hcmErrorMessage = string.Empty;

	        result = 0;

            // A node missing from the network ends the calculation with no DLL run and no log
            // entry.
            TCNode pUseNode = ((TCNetwork)Network).NetNode(NodeId);
            if (pUseNode == null)
            {
                return result;
            }
	        //Setup Hcm Data Input
            int res = InitHCMDataAWSC(pUseNode);

	        // Written after initialization, so the period from the network scenario is in the
	        // struct when the DLL reads it.
	        HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((TCNetwork)Network).networkScenario.mAnalysisPeriodMins;

        	//run DLL
	        result = HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtrAWSC.Value);

            // The DLL runs even when initialization returned 0. In that case a fixed no-movement
            // message is logged and isIntersectionCompliant is then set to 4, replacing what the
            // DLL stored. Otherwise any positive compliance code reads the DLL's message from its
            // sbyte buffer, but only code 2 writes it to the error log.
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
        /// Fills HCMInPtrAWSC from the node through a fresh helper; the node must be a
        /// TCIntersection or the cast throws InvalidCastException. The field is passed by ref, so
        /// the helper can replace the wrapper itself. A result of 0 makes ComputeAWSCHCMData log
        /// missing movement information.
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
        #endregion  
    }
}
