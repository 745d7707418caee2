/*
 * Mirrors one movement record for the T variant of the native exchange. Inputs come first: volume,
 * pedestrians, peak-hour and growth factors, heavy-vehicle share, shared code, width, storage,
 * grade and right-turn geometry. Computed values follow: flow, conflicting flows, critical and
 * follow-up headways, one- and two-stage capacities, blocking proportions, and final delay, level
 * of service, queue length and volume-to-capacity ratio.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct HCM2010_MovementInformationT
    {
        /// <summary>
        /// Fixed 5-byte name buffers; allocate each at this length before marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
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
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationApproachRecordName;
        public double _flowRate;                         /* V_adjusted */
        public double _conflictingFlowRate;              /* V_c */
        public double _conflictingFlowRate_stage1;     /* V_c1 */
        public double _conflictingFlowRate_stage2;     /* V_c2 */
        public double _criticalHeadway;                  /* t_c */
        /// <summary>
        /// Each didUserChange flag sits right after the headway it names and marshals as one byte
        /// through I1.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadway;
        public double _criticalHeadway_stage1;         /* t_c1_3 */
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadwayStage1;
        public double _criticalHeadway_stage2;         /* t_c2_3 */
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeCriticalHeadwayStage2;
        public double _followUpHeadway;                  /* t_f */
        [MarshalAs(UnmanagedType.I1)]
        public bool didUserChangeFollowUpHeadway;
        public double _potentialCapacity;                /* c_pot */
        public double _potentialCapacity_stage1;       /* c_st1 */
        public double _potentialCapacity_stage2;       /* c_st2 */
        public double proportionTimeBlockedByPlatoon;    /* P_b */
        public double proportionTimeBlockedByPlatoon_stage1; /* P_b1 */
        public double proportionTimeBlockedByPlatoon_stage2; /* P_b2 */
        /// <summary>
        /// These two flags also marshal as single bytes, so the double fields after them start at
        /// the offsets native code expects.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool hasPropTimeBlockedBeenOverWritten;
        [MarshalAs(UnmanagedType.I1)]
        public bool isAllConflictingVolumeInPlatoon;
        /// <summary>
        /// Four capacity fields hold single, stage 1, stage 2 and two-stage results.
        /// </summary>
        public double _movementCapacity;
        public double _movementCapacity_stage1;
        public double _movementcapacity_stage2;
        public double _movementCapacity_TwoStage;
        public double delay_Movement;
        /// <summary>
        /// With the default Ansi character set, this char marshals as a single byte.
        /// </summary>
        public char LOS_Movement;
        public double QueueLength_Movement;        
        public double volumeToCapacityRatio;        
    }
}
