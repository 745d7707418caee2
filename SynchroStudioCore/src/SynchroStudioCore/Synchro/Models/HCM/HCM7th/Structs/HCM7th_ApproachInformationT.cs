/*
 * Holds one approach for the T-suffixed record set: median and storage inputs, upstream and
 * downstream signal data, approach delay and LOS, an 8-entry movement array plus four separately
 * stored movements, and per-lane result arrays. Sizes here come from Consts_HCM rather than
 * Globals.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_ApproachInformationT
{
    public int numberOfLanes;
    public int numberOfMovements;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Consts_HCM.NUM_5)]
    public sbyte[] recordName;
    public int signControl;
    public int median;
    public int pedVolume;
    public int twoWayLeftTurnLane;
    public int numberOfVehiclesInMedianStorage;
    /// <summary>
    /// I1 booleans marshal as one byte each. Dropping the attribute would widen the field to four
    /// bytes and shift every later field.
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

    public double controlDelay_approach;
    public char levelOfService_approach;

    // Assumed movements
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public HCM7th_MovementInformationT[] movementsAtIntersection;
    /// <summary>
    /// Stored by value, apart from movementsAtIntersection, so a change to one of these four is not
    /// reflected in the array.
    /// </summary>
    public HCM7th_MovementInformationT movementU;
    public HCM7th_MovementInformationT movementLeft;
    public HCM7th_MovementInformationT movementThru;
    public HCM7th_MovementInformationT movementRight;

    /// <summary>
    /// Per-lane results use Consts_HCM.NUM_10 slots. levelOfService_lane stores one signed byte per
    /// lane rather than a char.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Consts_HCM.NUM_10)]
    public double[] actualCapacity_Lane;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Consts_HCM.NUM_10)]
    public double[] delayMinorApproach_Lane;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Consts_HCM.NUM_10)]
    public double[] queueLength_Lane;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Consts_HCM.NUM_10)]
    public sbyte[] levelOfService_lane;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Consts_HCM.NUM_10)]
    public double[] volumeToCapacityRatio;
}
