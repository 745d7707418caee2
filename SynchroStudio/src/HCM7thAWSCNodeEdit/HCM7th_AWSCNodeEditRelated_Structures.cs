using System;
using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    /// <summary>
    /// A separate type from HCM6thAWSCNodeEdit.FormType. The names and values match, but neither
    /// converts to the other without a cast through int.
    /// </summary>
    public enum FormType
    {
        AWSC = 0,
        TWSC = 1,
        TWSCPed = 2
    };

    /// <summary>
    /// Same fields in the same order as HCM6thMovementInformation, yet a distinct type.
    /// </summary>
    [Serializable()]
    public struct HCM7thMovementInformation
    {
        /// <summary>
        /// Exactly 5 bytes inline. A four-character name such as E3L0 leaves one byte for a
        /// terminating zero.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;           // this is the Movement name for the nth movement, e.g. E3L0
        public int numberOfLanes;                                                   // this indicates the number of lanes in the movement
        public int volume;                                                          // volume of vehicles approaching the intersection - veh/hour
        public double peakHourFactor;                                               // user given value - what percent of the hour do the vehicles arrive?
        public double growthRate;                                                   // The percentage per year at which volumes are increasing. e.g. 5 will increase volumes 5% per year
        public int sharedCode;                                                      // this is always 1, not used in SIDRA
        public double trafficInSharedLane;                                          // Proportion of volume. Measures how the traffic proportion breaks down in a shared lane
        public int destinationNode;                                                 // node ID of the destination connection
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationApproachRecordName;          // This record name tells us which approach does this movemnt point to

    }
    /// <summary>
    /// Each array must be allocated to at least its SizeConst before marshalling. Copying the
    /// struct shares those arrays.
    /// </summary>
    [Serializable()]
    public struct HCM7thApproachInformation
    {
        public int numberOfLanes;                                           // THe below two fields are used for the TWSC intersection, the below comments explain the TWSC case
        public int numberOfMovements;
        //TWSC Commenting
        //DESC: A string array of approach record names which have a turning movement commin from them into the current approach instance
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        /// <summary>
        /// Values 0 to 3. A default instance holds 0.
        /// </summary>
        public int signControl;                                            // Possible values for this: 0 - uncontrolled, 1 - 2way stop, 2 - 4way stop, 3 - yield
        /// <summary>
        /// Numbering 0 to 7 as documented here, the same scheme as HCM6thGeometryGroupCode.
        /// </summary>
        public int GeometryGroupCode;                                       // Geometry Group Code. Possible values for this are: 0 - GeometryGroup1, 1 - GeometryGroup2, 2 - GeometryGroup3a, 3 - GeometryGroup3b, 4 - GeometryGroup4a, 5 - GeometryGroup4b, 6 - GeometryGroup5, 7 - GeometryGroup6
        public double controlDelay_approach;                                // The average control delay, measured in seconds per vehicle
        public char levelOfService_approach;                                // The level of service on the approach, a value from A to F

        // additional fields for the TwowayStop-Yield intersection
        public int numberOfLanes_Opposing;                                  // Number of lanes at the Opposing Approach
        public int numberOfLanes_ConflictingLeft;                           // Number of lanes at the Conflicting left Approach
        public int numberOfLanes_ConflictingRight;                          // Number of lanes at the Conflicting right Approach
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] ApproachRecordName_Opposing;                                // This is the record name of the approach which will act as the Opposing Approach for this @thisApproach for this intersection - N2E, etc.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] ApproachRecordName_conflictingLeft;                       // This indicates the Name of the approach which will act as the conflicting left approach for this @thisApproach-IntersectionInformation.approachesAtIntersection[@currentApproachIndex] for this intersection - E1E0, etc.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] ApproachRecordName_conflictingRight;                      // This indicates the Name of the approach which will act as the conflicting right approach for this @thisApproach-IntersectionInformation.approachesAtIntersection[@currentApproachIndex] for this intersection - E1E0, etc.

        /// <summary>
        /// I1 makes each flag one byte, 8 bytes in total. Sized 8 like movementsAtIntersection.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.I1)]
        public bool[] table_DoMovementsExistAtApproach;                     // something in the @currentApproach at want_Lookup_Movement_Number has one
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] table_SharedCode;                                      // shared code
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] table_NumberOfLanes;                                   // number of lanes in a movement
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public double[] table_PeakHourFactor;                               // peak hour factor in a movement
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public double[] table_GrowthRate;                                   // growth rate in a movement
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public double[] table_TrafficInSharedLane;                          // what portion of the volume is in the movement
        /// <summary>
        /// 10 * 8 = 80 one-byte flags, pairing the 10 lanes with the 8 movement slots. The
        /// flattening order must match on both sides.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 8, ArraySubType = UnmanagedType.I1)]
        public bool[] table_Relationship_Movement_Lane;                     // indicates if movement exists in a specific lane
        /// <summary>
        /// 80 doubles in the same 10-by-8 shape as the flags above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 8)]
        public double[] table_Volumes_Movement_Lane;                        // indicates if movement exists in a specific lane
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 8, ArraySubType = UnmanagedType.I1)]
        public bool[] table_PrimaryMovement_Lane;                           // indicates whether this is a primary movement in a lane


        /// <summary>
        /// 40 bytes = 8 names × 5 bytes, the same width as recordName.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public sbyte[] sortedApproachesRecordNames;         // This is the sorted array of movement record Names

        /// <summary>
        /// Eight movement structs inline, each needing its own 5-byte arrays allocated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public HCM7thMovementInformation[] movementsAtIntersection;             // Stores the information related to the movements atIntersection; first this array holds information as stored in the Synchro file; later in __allInputsInitializationChecker( the _Flowrate, _hasperceivedDelayBeenBypassed... variables are determined for each movement belonging to the ith approach - sbyte(dot)dll

        /// <summary>
        /// Ten lane structs inline, matching the lane dimension of the 10 * 8 tables.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM7thLaneInformation[] lanesAtIntersection;        // this holds the information of the lane
    }
}
