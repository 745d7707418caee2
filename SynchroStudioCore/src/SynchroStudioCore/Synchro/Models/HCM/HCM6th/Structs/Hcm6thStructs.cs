/*
 * Declares sequential-layout structs exchanged with native code for HCM 6th TWSC approaches and
 * AWSC input. The approach record combines a lane-by-movement table, embedded movement structs and
 * 10-entry per-lane result arrays. The input wrapper pairs an intersection id and compliance int
 * with a 100-byte error buffer and an embedded intersection block. Field order and sizes fix the
 * native offsets.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs
{

    // Structure that holds information about approaches at TWSC intersections
    public struct HCM6thApproachInformationT
    {
        public int numberOfLanes;
        public int numberOfMovements;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        public int signControl;
        public int median;
        public int pedVolume;
        public int twoWayLeftTurnLane;

        // Median Storage variable
        public int numberOfVehiclesInMedianStorage;
        /// <summary>
        /// I1 marshals each bool as one byte; without it a bool would take four bytes and shift
        /// every later offset.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool flagDidUserOverrideNumberOfVehiclesInMedianStorage;

        // Upstream Signal variables
        [MarshalAs(UnmanagedType.I1)]
        public bool isUpstreamSignalPresent;
        [MarshalAs(UnmanagedType.I1)]
        public bool isDownstreamSignalPresent;
        public double lengthOfUpstreamSignalSegment;
        public double speedOfUpstreamSignalSegment;
        public double cycleLengthOfUpstreamSignal;
        public int numberOfVehiclesInPlatoon;
        [MarshalAs(UnmanagedType.I1)]
        public bool doesUpstreamRefPhasePointToNode;
        public double offsetCoordinatedUpstreamPhase;

        // The Table Info
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = 6 * 5 * 1)]
        public bool[] table_MovementsPresentInLane;

        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = 6 * 5 * 1)]
        public bool[] table_PrimaryMovementInLane;

        /// <summary>
        /// The same 6 × 5 grid holds doubles: 30 × 8 = 240 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6 * 5)]
        public double[] table_ProportionMovementInLane;
        public double controlDelay_approach;
        public System.Char levelOfService_approach;

        // Movement Information of Approach
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public HCM6th_MovementInformationT[] movementsAtIntersection;

        public HCM6th_MovementInformationT movementU;
        public HCM6th_MovementInformationT movementLeft;
        public HCM6th_MovementInformationT movementThru;
        public HCM6th_MovementInformationT movementRight;

        // Lane Info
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
    }

    // Structure that holds AWSC input data
    public struct HCM6th_AWSC_IN
    {
        public int concernedIntersectionID;
        public int isIntersectionCompliant;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;
        /// <summary>
        /// Embedded by value after the 100-byte error buffer, so its layout is part of this
        /// struct's layout.
        /// </summary>
        public HCM6th_IntersectionInformation IntersectionInformation;
    }
};
