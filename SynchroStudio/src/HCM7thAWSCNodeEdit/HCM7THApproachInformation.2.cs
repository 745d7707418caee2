using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    public struct HCM7thApproachInformation
    {
        public Int32 numberOfLanes; //!< Count of lanes on the approach.
        public Int32 numberOfMovements; //!< Number of unique movements in the lane configuration.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName; //!< Template/Setup leg name. "SouthApp", etc
        public Int32 signControl; //!< If this is a signal controlled intersection, 1 == yes, 0 == no.
        public Int32 median; //!< Yes or no median on this approach.
        public Int32 pedVolume; //!< Pedestrian volume crossing this approach (probably to the right of this approach?)
        public Int32 twoWayLeftTurnLane; //!< Does this approach have a two-way left turn lane. 1 == yes, 0 == no.
        public Int32 numberOfVehiclesInMedianStorage; //!< Number of vehicles that can be in a TWLTL lane.
        [MarshalAs(UnmanagedType.I1)]
        public bool flagDidUserOverrideNumberOfVehiclesInMedianStorage; //!< Has the user overridden the numberOfVehiclesInMedianStorage?
        [MarshalAs(UnmanagedType.I1)]
        public bool isUpstreamSignalPresent; //!< Could there be an upstream platoon for this approach?
        [MarshalAs(UnmanagedType.I1)]
        public bool isDownstreamSignalPresent; //!< Is there a downstream signal using the next approach in the default angle order.?
        public double lengthOfUpstreamSignalSegment; //!< This is the default distance between adjacent intersections. Can be Measured from UTDF stopbar to UTDF stopbar.
        public double speedOfUpstreamSignalSegment; //!< This is the average speed of the link that connects the upstream signal to this node.
        public double cycleLengthOfUpstreamSignal; //!< This is the cycle length of the signals.
        public Int32 numberOfVehiclesInPlatoon; //!< Count of the predicted number of vehicles in a platoon (count of vehicles as well as vehicles for this approach).
        [MarshalAs(UnmanagedType.I1)]
        public bool doesUpstreamRefPhasePointToNode; //!< Is the reference phase for the signal pointed at this node.
        public double offsetCoordinatedUpstreamPhase; //!< Common offset naming convention is 0A to 9F in phases. So 2F is offset 29, and 1B is offset 16, and 4A is offset 34.
        public double controlDelay_approach;
        public char levelOfService_approach;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public HCM7thMovementInformation[] movementsAtIntersection;
        public HCM7thMovementInformation movementU;
        public HCM7thMovementInformation movementLeft;
        public HCM7thMovementInformation movementThru;
        public HCM7thMovementInformation movementRight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] actualCapacity_Lane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] delayMinorApproach_Lane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] queueLength_Lane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public sbyte[] levelOfService_lane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] volumeToCapacityRatio;
    };
}
