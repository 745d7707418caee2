/*
 * Per-lane record for the HCM 7th-edition control delay work, laid out with marshaling attributes
 * so it can cross into unmanaged code. It holds the lane's name and destination approach as fixed
 * buffers, its flow and turning mix, then headway, utilization, capacity, delay, level of service
 * and queue values.
 */
using System;
using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    public struct HCM7thLaneInformation
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        public Int32 destinationNodeID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationNodeApproachName;
        public double laneFlowRate;
        public Int32 volume;
        public double proportionOfLeftTurningVehicles;
        public double proportionOfRightTurningVehicles;
        public double proportionOfThruVehicles;
        public double proportionOfHeavyVehicles;
        public double initialDepartureHeadway;
        /// <summary>
        /// Marshaled as a single byte rather than the default four-byte Win32 BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool flagForConvergence;
        public double saturationHeadwayAdjustment;
        public double computedDepartureHeadway;
        public double degreeOfUtilization;
        public double capacity;
        public double serviceTime;
        public double controlDelay;
        public char levelOfService_lane;
        public double queueLength;

    }
}
