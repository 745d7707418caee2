/*
 * Exposes one stop-controlled lane's HCM 6th results as display strings and numbers. All of them
 * are read from approach index ApproachId and lane index IntersectionLaneId of the intersection
 * record held in HCMInPtrAWSC. UpdateHCMCalcs refills that record from the network node and runs
 * the all-way-stop calculation, so the getters show current values only after it has run. Most
 * result getters hand the lane's initial departure headway to AWSCCommon.CheckForNegHeadway
 * together with the value. The Capacity getter caches a rounded capacity in CapacityVal, which the
 * v/c ratio and lane LOS getters read, so Capacity must be read first for those two to use the
 * same run's capacity.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thAWSCLanePresenter : PropFormPresenter
    {
        #region HCM variables
        /// <summary>
        /// Record shared with the calculation: InitHCMDataAWSC fills it, HCM_AllWayStopControl
        /// writes results into its Value, and the getters below read that Value.
        /// </summary>
        public HCM6th_InStructPtrAWSC HCMInPtrAWSC = new HCM6th_InStructPtrAWSC();
        /// <summary>
        /// Capacity rounded to a whole number and written only by the Capacity getter. It stays 0
        /// until that getter runs, and it keeps the last value read even after a new calculation
        /// until Capacity is read again.
        /// </summary>
        private double CapacityVal;
        #endregion // HCM variables

        #region ** constructor
        public HCM6thAWSCLanePresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
        }
        #endregion //constructor

        #region Navigation properties
        /// <summary>
        /// Lane index into lanesAtIntersection, paired with ApproachId as the approach index; both
        /// must lie within the record's approach and lane arrays.
        /// </summary>
        public int IntersectionLaneId { get; set; }
        #endregion // Navigation properties

        #region General Data
        /// <summary>
        /// Left-turn proportion is shown as a whole percentage, rounded half away from zero: a
        /// proportion of 0.125 gives 12.5, which rounds to 13 and displays as "13%".
        /// </summary>
        public string ApproachLanePercLeft
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfLeftTurningVehicles * 100, 0, MidpointRounding.AwayFromZero) + "%";
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Same percentage rounding as ApproachLanePercLeft, applied to the through proportion.
        /// </summary>
        public string ApproachLanePercThru
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfThruVehicles * 100, 0, MidpointRounding.AwayFromZero) + "%";
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Same percentage rounding, applied to the right-turn proportion.
        /// </summary>
        public string ApproachLanePercRight
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfRightTurningVehicles * 100, 0, MidpointRounding.AwayFromZero) + "%";
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the stop constant for every lane, regardless of the record.
        /// </summary>
        public string SignControl { get { return CommonConstants.STRING_STOP; } set { } }

        public int VolumeLane
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume;
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Left-turning share of the lane volume, rounded half away from zero. Each movement is
        /// rounded on its own, so the three shares need not add up to VolumeLane: a volume of 250
        /// split 0.5, 0.25 and 0.25 gives 125, 63 and 63 (62.5 rounds up), which totals 251.
        /// </summary>
        public int VolumeLaneLeft
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return (int)Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume * HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfLeftTurningVehicles, 0, MidpointRounding.AwayFromZero);
                return 0;
            }
            set
            {

            }
        }
        public int VolumeLaneThru
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return (int)Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume * HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfThruVehicles, 0, MidpointRounding.AwayFromZero);
                return 0;
            }
            set
            {

            }
        }
        public int VolumeLaneRight
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return (int)Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume * HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfRightTurningVehicles, 0, MidpointRounding.AwayFromZero);
                return 0;
            }
            set
            {

            }
        }
        /// <summary>
        /// Raw flow rate from the record; the v/c ratio and lane LOS getters round it to a whole
        /// number before dividing.
        /// </summary>
        public double LaneFlowRate
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].laneFlowRate;
                return 0;
            }
            set
            {
            }
        }

        #endregion // General Data

        #region HCM / HCS Data
        /// <summary>
        /// Approach-level value read without the lane index; AWSCCommon.GetGeometryCodeString turns
        /// GeometryGroupCode into text.
        /// </summary>
        public string GeoGroup
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return AWSCCommon.GetGeometryCodeString(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].GeometryGroupCode);
                return String.Empty;
            }
            set
            {
            }
        }

        #region 17:  degree of utilization
        public string DegUtilizationX
        {
            get
            {
                // Degree of utilisation is passed with the lane's initial departure headway and 3
                // as the third argument, as the service time and ratio columns are.
                if (HCMInPtrAWSC != null)
                    return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].degreeOfUtilization, 3, false);
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 17:  degree of utilization
        #region 18: departure headway
        public string DepartureHW
        {
            get
            {
                // Here the headway is passed both as the check value and as the value to show.
                if (HCMInPtrAWSC != null)
                    return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, 3, false);
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 18: departure headway
        #region 23: flag of convergance
        public string Convergance
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    // A negative initial departure headway is shown as "-" before the convergence
                    // flag is consulted.
                    if (HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway < 0)
                    {
                        return "-";
                    }
                    else if (!HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].flagForConvergence)
                        return CommonConstants.STRING_NO;
                    else
                        return CommonConstants.STRING_YES;
                }
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 23: flag of convergance
        #region 19: Capacity
        public string Capacity
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    // The rounded capacity is cached for HCMLaneVCRatio and HCMLaneLOS; for
                    // example, 523.6 is stored as 524. The returned text is built from the
                    // unrounded capacity with 0 as the third argument.
                    CapacityVal = Math.Round(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].capacity, 0, MidpointRounding.AwayFromZero);
                    return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].capacity, 0, false);
                }
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 19: Capacity
        #region 20: Service Time
        public string ServiceTime
        {
            get
            {
                if (HCMInPtrAWSC != null)
                    return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].serviceTime, 3, false);
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 20: Service Time
        #region 21: v/c ratio
        public string HCMLaneVCRatio
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    // Divides the rounded flow rate by the capacity cached by the Capacity getter:
                    // a flow rate of 410.4 against a cached 524 gives 410 / 524, about 0.782. A
                    // cached capacity of 0 or less skips the division, giving "-" when the headway
                    // is negative and an empty string otherwise.
                    if (CapacityVal > 0)
                        return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, Math.Round(LaneFlowRate, 0, MidpointRounding.AwayFromZero) / CapacityVal, 3, false);
                    else
                    {
                        if (HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway < 0)
                        {
                            return "-";
                        }
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 21: v/c ratio
        #region 22: Control Delay
        public string HCMControlDelay
        {
            get
            {
                // Among this class's CheckForNegHeadway calls, only this one passes true as the
                // fourth argument; the third argument is 1.
                if (HCMInPtrAWSC != null)
                    return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].controlDelay, 1, true);
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 22: Control Delay
        #region 22b: Lane LOS
        public string HCMLaneLOS
        {
            get
            {
                if (HCMInPtrAWSC != null)
                {
                    // Reading HCMControlDelay runs its getter; if that text equals the
                    // undefined-computation symbol, the lane LOS shows a dash.
                    if (HCMControlDelay == CommonConstants.SYMBOL_COMPUTATION_UNDEFINED)
                    {
                        return CommonConstants.SYMBOL_DASH;
                    }
                    else if (CapacityVal > 0)
                    {
                        // A rounded flow rate above the cached capacity forces "F" whatever the
                        // record's lane LOS says: a flow of 600 against a capacity of 550 gives
                        // 1.09, so the result is "F". A ratio of exactly 1 still uses the record's
                        // value, and a cached capacity of 0 or less gives an empty string.
                        if (Math.Round(LaneFlowRate, 0, MidpointRounding.AwayFromZero) / CapacityVal > 1)
                            return "F";
                        else
                            return HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].levelOfService_lane.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 22b: Lane LOS
        #region 23: 95th Percentile Queue
        public string HCM95thPercQue
        {
            get
            {
                // Queue length is passed with 1 as the third argument and false as the fourth.
                if (HCMInPtrAWSC != null)
                    return AWSCCommon.CheckForNegHeadway(HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway, HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].queueLength, 1, false);
                return String.Empty;
            }
            set
            {
            }
        }
        #endregion // 23: 95th Percentile Queue
        #endregion // HCM

        public override void UpdateAllDynamicComboValues()
        {
            
        }
        /// <summary>
        /// Recomputes only when Node is set; the node used in the calculation is then fetched again
        /// from the network by NodeId.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                ComputeAWSCHCMData();
            }
        }

        /// <summary>
        /// Returns the calculation's result code, or NOERROR when the network has no node for
        /// NodeId. A failed initialisation does not stop the calculation; the failure is recorded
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
            // Set after initialisation because InitHCMDataAWSC receives HCMInPtrAWSC by ref and so
            // may replace the object; writing the period earlier could put it on an object the
            // calculation no longer uses.
            HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = Network.networkScenario.mAnalysisPeriodMins;
            result = HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtrAWSC.Value);
            // An init failure logs a missing-movement error and sets isIntersectionCompliant to 4
            // after the calculation, overwriting what the calculation stored there. Otherwise, a
            // positive compliance code converts the record's message to text, and only code 2 adds
            // it to the error log.
            if (initStructResult == CommonConstants.FALSE)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_AWSC_NO_MOVEMENT_INFO);
                HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else if (HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
            {
                errorMssg = DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.errorMessage);
                if (HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
                {
                    Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, errorMssg);
                }
            }
            return result;
        }
        /// <summary>
        /// Casts the node to TCIntersection, so a node of another type raises InvalidCastException;
        /// the caller compares the returned value with CommonConstants.FALSE.
        /// </summary>
        private int InitHCMDataAWSC(TCNode int2)
        {
            int result = 0;
            var init = new HCM6th_AWSCSupport();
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
    }
}
