using System;
using System.Runtime.InteropServices;

namespace HCM2010AWSCNodeEdit
{
    /// <summary>
    /// Field order fixes the marshalled layout, since C# structs are laid out sequentially by
    /// default. Copying this struct copies the two array references, so the copy and the original
    /// share the same name buffers.
    /// </summary>
    [Serializable()]
    public struct HCM2010_MovementInformation
    {
        /// <summary>
        /// Exactly 5 bytes are copied inline. A four-character name such as E3L0 fills four and
        /// leaves one for a terminating zero. A managed array shorter than 5 cannot be marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;           // this is the recordName of the movement, e.g. E3L0 
        public int numberOfLanes;           // this indicates the number of lanes in the movement
        public int volume;                  // volume of vehicles approaching the intersection - veh/hour
        public double peakHourFactor;            // user given value - what percent of the hour do the vehicles arrive?
        public double growthRate;               // The percentage per year at which volumes are increasing. e.g. 5 will increase volumes 5% per year
        public int sharedCode;                 // this is always 1, not used in SIDRA
        public double trafficInSharedLane;           // Proportion of volume. Measures how the traffic proportion breaks down in a shared lane
        public int destinationNode;            // node ID of the destination connection
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationApproachRecordName;          // This record name tells us which approach does this movemnt point to

    }


    /// <summary>
    /// Pack = 4 caps alignment at 4 bytes. The 5-byte name pads to 8 and three ints follow, so
    /// peakHourFactor starts at offset 20 rather than 24. CharSet.Ansi makes each char a single
    /// byte. The unmanaged side must use the same order and packing.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct HCM2010_MovementInformationT
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;           // this is the recordName of the movement, e.g. E3L0
        public int numberOfLanes;           // this indicates the number of lanes in the movement
        public int volume;                  // volume of vehicles approaching the intersection - veh/hour
        public int peds;                   // The volume of pedestrians crossing the approach in a given hour
        public double peakHourFactor;            // user given value - what percent of the hour do the vehicles arrive?
        public double growthFactor;               // The percentage per year at which volumes are increasing. e.g. 5 will increase volumes 5% per year
        public double proportionOfHeavyVehicles;              // Percentage of heavy vehicles that belong to a movement *
        public int sharedCode;                 // this is always 1, not used in SIDRA
        public int width;                      // measured in feet, available lateral storage space that vehicles have to maneuver when encroaching the path of crossing vehicles *
        public double storage;                    //length of a movement in feet *
        public int grade;                      //measured in percentage, = rise/run * 100 *
        public int rightChannelized;           // Possible values for this are: 1 - none, 2 - channelized, 3 - OverLap *
        public int rightRadius;                // The radius of a right turn channel, measured in feet
        public double trafficInSharedLane;           // Proportion of volume. Measures how the traffic proportion breaks down in a shared lane
        public int destinationNode;            // node ID of the destination connection
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationApproachRecordName;          // This record name tells us which approach does this movemnt point to

        public double _flowRate; // computed field. This exists so that Synchro can make updates. -> The rate at which vehicles arrive at a stop bar, measured in vehicles per hour
        public double _conflictingFlowRate;// computed field The rate at which conflicting flow enters the potential conflict space
        public double _conflictingFlowRate_stage1;// computed field
        public double _conflictingFlowRate_stage2;// computed field
        public double _criticalHeadway;// computed field - Smallest gap at which drivers are willing to enter the potential conflict space * 
        /// <summary>
        /// I1 sends this flag as one byte instead of the default 4-byte BOOL. Removing it shifts
        /// every later offset. Under Pack = 4 the next double is padded up to a 4-byte boundary.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadway;
        public double _criticalHeadway_stage1;// computed field
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadwayStage1;
        public double _criticalHeadway_stage2;// computed field
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadwayStage2;
        public double _followUpHeadway;// computed field
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeFollowUpHeadway;
        public double _potentialCapacity;// computed field - the opportunity for a minor movement to cross or merge with conflicting vehicles *
        public double _potentialCapacity_stage1;// computed field
        public double _potentialCapacity_stage2;//computed field
        public double proportionTimeBlockedByPlatoon;//computed field - calculates time for minor movements to completely clear a conflict - after 2 ranch the platoon is said to start clearing * 
        public double proportionTimeBlockedByPlatoon_stage1;//computed FIeld
        public double proportionTimeBlockedByPlatoon_stage2;// computed field
        [MarshalAs(UnmanagedType.I1)]
        public bool hasPropTimeBlockedBeenOverWritten;
        [MarshalAs(UnmanagedType.I1)]
        public bool isAllConflictingVolumeInPlatoon;
        public double _movementCapacity;// computer field - this represents the values used for Control Possible Values -> Uncontrolled, Multi, 2-way, All Way Stop
        public double _movementCapacity_stage1;//computed
        public double _movementcapacity_stage2;//computed
        public double _movementCapacity_TwoStage;//computed - twostage capacity
        public double delay_Movement;//myOutput_Movement.delay - this is shown in the notes of worksheet
        /// <summary>
        /// Marshalled as one ANSI byte holding a single level-of-service letter.
        /// </summary>
        public char LOS_Movement;//myOutput_Movement.LOS
        public double QueueLength_Movement;//myOutput_Movement.queueLength
        public double volumeToCapacityRatio; //myOutput_Movement.vcRatio
    }


    /// <summary>
    /// Envelope around the intersection data. The compliance flag is a 4-byte int, not a bool. The
    /// error text has a fixed 100-byte buffer, so only that many bytes can come back.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct HCM2010_TWSC_IN
    {
        public int concernedIntersectionID;
        public int isIntersectionCompliant;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;
        public HCM2010_IntersectionInformationT IntersectionInformation;

    }
}
