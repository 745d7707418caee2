using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

/// <summary>
/// Native layout record for one movement; field order sets the native offsets, so insert or move
/// fields only in step with the native side.
/// </summary>
public struct HCM6th_MovementInformationT
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_5)]
    public sbyte[] recordName;
    public int numberOfLanes;
    public int volume;
    public int peds;

    public double peakHourFactor;
    public double growthFactor;
    public double proportionOfHeavyVehicles;
    public int sharedCode;
    public int width;
    public double storage;
    public int grade;
    public int rightChannelized;
    public int rightRadius;
    public double trafficInSharedLane;
    public int destinationNode;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_5)]
    public sbyte[] destinationApproachRecordName;

    public double _flowRate;    // amount of traffic departing from the stopline
    public double _conflictingFlowRate;
    public double _conflictingFlowRate_stage1;
    public double _conflictingFlowRate_stage2;
    public double _criticalHeadway;
    /// <summary>
    /// One-byte bool; when set, _criticalHeadway is taken as entered, per the note below.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    public bool didUserChangeCriticalHeadway;
    // Did the user change the critical headway? If the user did, we do not apply the adjustment to critical headway
    public double _criticalHeadway_stage1;
    [MarshalAs(UnmanagedType.I1)]
    public bool didUserChangeCriticalHeadwayStage1;
    public double _criticalHeadway_stage2;
    [MarshalAs(UnmanagedType.I1)]
    public bool didUserChangeCriticalHeadwayStage2;
    public double _followUpHeadway;
    [MarshalAs(UnmanagedType.I1)]
    public bool didUserChangeFollowUpHeadway;
    public double _potentialCapacity;  // amount of traffic that CAN use this lane as either a shared or exclusive lane
    public double _potentialCapacity_stage1;
    public double _potentialCapacity_stage2;
    public double proportionTimeBlockedByPlatoon;// degree to which the major stream blocks the opportunity to depart, this is an adjustment to the capacity
    public double proportionTimeBlockedByPlatoon_stage1;
    public double proportionTimeBlockedByPlatoon_stage2;// degree to which the major stream blocks the opportunity to depart, this is an adjustment to the capacity
    [MarshalAs(UnmanagedType.I1)]
    public bool hasPropTimeBlockedBeenOverWritten;
    /// <summary>
    /// Like every bool in this struct, I1 keeps it to one byte so the doubles after it stay where
    /// the native side expects.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    public bool isAllConflictingVolumeInPlatoon;

    public double _movementCapacity;
    public double _movementCapacity_stage1;
    public double _movementcapacity_stage2;
    public double _movementCapacity_TwoStage;
    public double delay_Movement;
    /// <summary>
    /// Marshals as one ANSI byte.
    /// </summary>
    public char LOS_Movement;
    public double QueueLength_Movement;
    public double volumeToCapacityRatio;
}
