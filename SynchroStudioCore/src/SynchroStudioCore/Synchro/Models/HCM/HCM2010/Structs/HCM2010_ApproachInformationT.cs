/*
 * Mirrors one approach record for the T variant of the native exchange: counts and name, sign
 * control, median and pedestrian data, upstream and downstream signal settings, lane-by-movement
 * tables, and approach delay and level of service. It also embeds movement records, both as an
 * 8-entry array and as four named fields, and 10-entry per-lane results for capacity, delay,
 * queue, level of service and volume-to-capacity ratio.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct HCM2010_ApproachInformationT
    {
        public int numberOfLanes;
        public int numberOfMovements;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        public int signControl;
        public int median;
        public int pedVolume;
        public int twoWayLeftTurnLane;
        public int numberOfVehiclesInMedianStorage;
        /// <summary>
        /// Each single bool marked I1 marshals as one byte; without the attribute it would take
        /// four bytes and shift every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool flagDidUserOverrideNumberOfVehiclesInMedianStorage;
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
        /// <summary>
        /// These three lane tables hold 30 entries each.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.I1)]
        public bool[] table_MovementsPresentInLane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.I1)]
        public bool[] table_PrimaryMovementInLane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public double[] table_ProportionMovementInLane;
        public double controlDelay_approach;
        /// <summary>
        /// With the default Ansi character set, this char marshals as a single byte.
        /// </summary>
        public char levelOfService_approach;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public HCM2010_MovementInformationT[] movementsAtIntersection;
        /// <summary>
        /// The four named movements are separate storage after the array, not views of its slots,
        /// so writing one leaves the array unchanged.
        /// </summary>
        public HCM2010_MovementInformationT movementU;
        public HCM2010_MovementInformationT movementLeft;
        public HCM2010_MovementInformationT movementThru;
        public HCM2010_MovementInformationT movementRight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] actualCapacity_Lane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] delayMinorApproach_Lane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] queueLength_Lane;
        /// <summary>
        /// Lane levels of service are held as 10 signed bytes, the same length as the other
        /// per-lane arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public sbyte[] levelOfService_lane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] volumeToCapacityRatio;
    }
}
