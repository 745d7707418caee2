/*
 * Per-movement record nested in HCM7thApproachInformationT, both in its eight-slot array and as
 * the U, left, thru and right movements. Input fields such as lane count, volume, pedestrians,
 * geometry and destination come first. The later fields hold computed flow, conflicting flow,
 * headways, capacities, platoon blocking, delay, level of service, queue and volume-to-capacity
 * values, several split into stage-1 and stage-2 parts.
 */
using System;
using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    public struct HCM7thMovementInformationT
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        public Int32 numberOfLanes;
        public Int32 volume;
        public Int32 peds;
        public double peakHourFactor;
        public double growthFactor;
        public double proportionOfHeavyVehicles;
        public Int32 sharedCode;
        public Int32 width;
        public double storage;
        public Int32 grade;
        public Int32 rightChannelized;
        public Int32 rightRadius;
        public double trafficInSharedLane;
        public Int32 destinationNode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationApproachRecordName;


        /*These may not be the correct unit type. A few were specified as doubles in the original code. However,
         * It seems that hurdleDelay, and average queue vehicles, and maybe some others are counts. 
         */
        public double _flowRate; //b
        public double _conflictingFlowRate; //c
        public double _conflictingFlowRate_stage1;
        public double _conflictingFlowRate_stage2;
        public double _criticalHeadway; //d
        /// <summary>
        /// Each didUserChange flag is marshaled as one byte and sits right after the headway it
        /// marks, so the field order has to match the unmanaged layout.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadway;
        public double _criticalHeadway_stage1;
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadwayStage1;
        public double _criticalHeadway_stage2;
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadwayStage2;
        public double _followUpHeadway; //e
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeFollowUpHeadway;
        public double _potentialCapacity; //f
        public double _potentialCapacity_stage1;
        public double _potentialCapacity_stage2;
        public double proportionTimeBlockedByPlatoon; //g
        public double proportionTimeBlockedByPlatoon_stage1;
        public double proportionTimeBlockedByPlatoon_stage2;
        /// <summary>
        /// Marks the platoon-blocked proportions as overwritten, and is marshaled as one byte like
        /// the other flags.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool hasPropTimeBlockedBeenOverWritten;
        [MarshalAs(UnmanagedType.I1)]
        public bool isAllConflictingVolumeInPlatoon;
        /// <summary>
        /// Movement capacity keeps single-stage, stage-1, stage-2 and combined two-stage values
        /// side by side.
        /// </summary>
        public double _movementCapacity; //h
        public double _movementCapacity_stage1;
        public double _movementcapacity_stage2;
        public double _movementCapacity_TwoStage;
        public double actualCapacity; //i
        public double delay_Movement; //j
        /// <summary>
        /// A plain char field, which default structure marshaling sends across as a single ANSI
        /// byte.
        /// </summary>
        public char LOS_Movement; //k
        public double QueueLength_Movement; //l
        public double volumeToCapacityRatio; //m
    }
}
