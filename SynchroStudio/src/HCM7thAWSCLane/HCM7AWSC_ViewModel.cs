/*
 * Exposes the HCM 7th Edition all-way-stop results for one lane of one approach, read from
 * HCMInPtr. ApproachId and IntersectionLaneId index approachesAtIntersection and
 * lanesAtIntersection directly, so both must lie within the bounds of the loaded structure. Most
 * values pass straight through; turn volumes, percentages, the v/c ratio and the lane LOS are
 * derived here. When HCMInPtr is null, the data-backed getters return 0 or an empty string, and
 * every setter discards writes.
 */
using System;
using SynchroStudio.Synchro;
using HCM7thAWSCNodeEdit;
using DevExpress.Xpf.Core;
using DevExpress.Mvvm;
using GrapHelpUnit;
using SynTIAIntegrationDM;

namespace HCM7thAWSCLane
{
    /// <summary>
    /// Each getter reads HCMInPtr.Value afresh, so values follow whatever structure is assigned at
    /// read time.
    /// </summary>
    public class HCM7thAWSCLaneViewModel : PropFormViewModel
    {
        public HCM7thInStructPtrAWSC HCMInPtr {  get; set; }
        /// <summary>
        /// Zero-based index into lanesAtIntersection of the approach selected by ApproachId.
        /// </summary>
        public int IntersectionLaneId {  get; set; }
        public String ApproachLanePercLeft
        {
            get
            {
                if (HCMInPtr != null)
                {
                    // The proportion is scaled to a percentage and rounded to a whole number with
                    // midpoints away from zero; for example, 0.375 gives 37.5, then "38%".
                    return (Math.Round(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfLeftTurningVehicles*100, 0, MidpointRounding.AwayFromZero)).ToString()+"%";
                }
                return String.Empty;
            }
            set
            {
            }
        }

        public String ApproachLanePercThru
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return (Math.Round(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfThruVehicles * 100, 0, MidpointRounding.AwayFromZero)).ToString()+"%";
                }
                return String.Empty;
            }
            set
            {
            }
        }

        public String ApproachLanePercRight
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return (Math.Round(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfRightTurningVehicles * 100, 0, MidpointRounding.AwayFromZero)).ToString()+"%";
                }
                return String.Empty;
            }
            set
            {
            }
        }
        public String SignControl
        {
            get
            {
                // The same constant for every lane; no data is consulted.
                return "Stop";
            }
            set
            {

            }
        }

        public int VolumeLane
        {
            get
            {
                if (HCMInPtr != null)
                {
                    // The cast truncates toward zero, so 123.9 gives 123; the turn volumes below
                    // round instead.
                    return (int)(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume);
                }
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Each turn volume is rounded on its own, so left, through and right may not add up to
        /// VolumeLane.
        /// </summary>
        public int VolumeLaneLeft
        {
            get
            {
                if (HCMInPtr != null)
                {
                    // Lane volume times the left-turn proportion, rounded away from zero; for
                    // example, 130 × 0.25 = 32.5 gives 33.
                    return (int)Math.Round(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume * HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfLeftTurningVehicles,0,MidpointRounding.AwayFromZero);
                }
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
                if (HCMInPtr != null)
                {
                    return (int)Math.Round(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume * HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfThruVehicles,0,MidpointRounding.AwayFromZero);
                }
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
                if (HCMInPtr != null)
                {
                    return (int)Math.Round(HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].volume * HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].proportionOfRightTurningVehicles, 0, MidpointRounding.AwayFromZero);
                }
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Unrounded here; HCMLaneVCRatio rounds it to a whole number before use.
        /// </summary>
        public double LaneFlowRate
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].laneFlowRate;
                }
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Comes from the approach record, so every lane of an approach shows the same geometry
        /// group.
        /// </summary>
        public String GeoGroup
        {
            get 
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].GeometryGroupCode.ToString();
                }
                return String.Empty;
            }
            set { }
        }

        public double DegUtilizationX
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].degreeOfUtilization;
                }
                return 0.0;
            }
            set
            {

            }
        }

        public double DepartureHW
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].initialDepartureHeadway;
                }
                return 0.0;
            }
            set 
            {
            }
        }

        public string Convegance
        {
            get
            {
                if (HCMInPtr != null)
                {
                    // The convergence flag is shown as Yes or No; the result is empty only when
                    // there is no data.
                    if (HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].flagForConvergence)
                    {
                        return "Yes";
                    }
                    return "No";
                }
                return String.Empty;
            }
            set 
            {

            }
        }

        /// <summary>
        /// Also serves as the positive-value guard in HCMLaneVCRatio and HCMLaneLOS.
        /// </summary>
        public double Capacity
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].capacity;
                }
                return 0.0;
            }
            set
            {

            }
        }

        public double ServiceTime
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].serviceTime;
                }
                return 0.0;
            }
            set 
            {

            }
        }

        /// <summary>
        /// The flow rate is rounded to a whole number before division; for example, 449.5 becomes
        /// 450, and with capacity 500 the ratio is 0.9. A capacity of zero or less returns 0.0
        /// instead of dividing.
        /// </summary>
        public double HCMLaneVCRatio
        {
            get
            {
                if (HCMInPtr != null)
                {
                    if (Capacity > 0.0)
                    {
                        return Math.Round(LaneFlowRate, 0,MidpointRounding.AwayFromZero) / Capacity;
                    }
                }
                return 0.0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Lane control delay passed through without rounding.
        /// </summary>
        public double HCMControlDelay
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].controlDelay;
                }
                return 0.0;
            }
            set
            {
            }
        }

        /// <summary>
        /// A v/c ratio above 1.0 forces F over the stored lane LOS; for example, flow 520.4 rounds
        /// to 520, and capacity 500 gives 1.04. A ratio of exactly 1.0 still uses the stored grade,
        /// and a capacity that is not positive yields an empty string.
        /// </summary>
        public String HCMLaneLOS
        {
            get
            {
                if (HCMInPtr != null)
                {
                    if (Capacity > 0.0)
                    {
                        if (HCMLaneVCRatio > 1.0)
                        {
                            return "F";
                        }
                        return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].levelOfService_lane.ToString();
                    }
                }
                return String.Empty;
            }
            set
            {
            }
         }

        /// <summary>
        /// The queueLength value is passed through without rounding or conversion.
        /// </summary>
        public double HCM95thPercQue
        {
            get
            {
                if (HCMInPtr != null)
                {
                    return HCMInPtr.Value.IntersectionInformation.approachesAtIntersection[ApproachId].lanesAtIntersection[IntersectionLaneId].queueLength;
                }
                return 0.0;
            }
            set
            {
            }
        }


        /// <summary>
        /// Left empty, so this form refreshes no dynamic combo values.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }
    }
}
